// The images qq, ie, cut, key and bg are blank placeholders: the program's own art is not in this
// repository.

namespace ExcelCutter.Properties {
	/// <summary>
	/// A strongly-typed resource class for the images in Resources.resx.
	/// </summary>
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class Resources {
		private static global::System.Resources.ResourceManager resourceMan;
		private static global::System.Globalization.CultureInfo resourceCulture;

		internal Resources() {
		}

		internal static global::System.Resources.ResourceManager ResourceManager {
			get {
				if (object.ReferenceEquals(resourceMan, null)) {
					resourceMan = new global::System.Resources.ResourceManager("ExcelCutter.Properties.Resources", typeof(Resources).Assembly);
				}
				return resourceMan;
			}
		}

		internal static global::System.Globalization.CultureInfo Culture {
			get { return resourceCulture; }
			set { resourceCulture = value; }
		}

		internal static global::System.Drawing.Bitmap bg => (global::System.Drawing.Bitmap)ResourceManager.GetObject("bg", resourceCulture);

		internal static global::System.Drawing.Bitmap cut => (global::System.Drawing.Bitmap)ResourceManager.GetObject("cut", resourceCulture);

		internal static global::System.Drawing.Bitmap ie => (global::System.Drawing.Bitmap)ResourceManager.GetObject("ie", resourceCulture);

		internal static global::System.Drawing.Bitmap key => (global::System.Drawing.Bitmap)ResourceManager.GetObject("key", resourceCulture);

		internal static global::System.Drawing.Bitmap qq => (global::System.Drawing.Bitmap)ResourceManager.GetObject("qq", resourceCulture);
	}
}
