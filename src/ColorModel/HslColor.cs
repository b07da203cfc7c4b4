/*
 * Holds a hue, saturation and lightness triple; the constructor and setters clamp hue to 0..360
 * and the other two to 0..1, so 400 becomes 360 and -0.2 becomes 0.
 */
namespace ColorModel {
	internal class HslColor {
		internal static readonly HslColor Zero;
		double hue;
		double saturation;
		double lightness;

		// 构造函数
		internal HslColor() {
			hue = 0; saturation = 0; lightness = 0;
		}

		internal HslColor(double h, double s, double l) {
			hue = h > 360d ? 360d : h < 0d ? 0d : h;
			saturation = s > 1d ? 1d : s < 0d ? 0d : s;
			lightness = l > 1d ? 1d : l < 0d ? 0d : l;
		}

		// 属性
		internal double Hue {
			get { return hue; }
			set { hue = value > 360d ? 360d : value < 0d ? 0d : value; }
		}

		internal double Saturation {
			get { return saturation; }
			set { saturation = value > 1d ? 1d : value < 0d ? 0d : value; }
		}

		internal double Lightness {
			get { return lightness; }
			set { lightness = value > 1d ? 1d : value < 0d ? 0d : value; }
		}

		public override int GetHashCode() {
			// XOR of the three components, so equal components always give equal hashes.
			return Hue.GetHashCode() ^ Saturation.GetHashCode() ^ Lightness.GetHashCode();
		}
		// 静态
		static HslColor() {
			Zero = new HslColor();
		}
	}
}
