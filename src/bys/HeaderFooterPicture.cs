using System.Drawing;
using System.IO;

namespace bys
{
	/// <summary>
	/// A picture on a header or footer line: the image data and its size in points, standing on
	/// the line's baseline.
	/// </summary>
	internal class HeaderFooterPicture
	{
		private MemoryStream image;

		private SizeF size;

		internal HeaderFooterPicture(MemoryStream image, SizeF size)
		{
			this.image = image;
			this.size = size;
		}

		internal float Width
		{
			get { return size.Width; }
		}

		internal float Height
		{
			get { return size.Height; }
		}

		/// <summary>
		/// Adds the picture to the group with its bottom-left corner at (x, baseline). An empty
		/// stream (no picture found) draws nothing.
		/// </summary>
		internal void Draw(zw.DrawingGroup group, float x, float baseline)
		{
			if (image == null || image.Length == 0)
				return;
			image.Seek(0L, SeekOrigin.Begin);
			group.AddChild(Images.ImageElement.FromStream(new PointF(x, baseline - size.Height), size, image));
		}
	}
}
