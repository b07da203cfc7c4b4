using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace arv {
	/// <summary>
	/// Turns a rendered page into a one-bit black-and-white bitmap.
	/// </summary>
	internal static class BitmapConverter {
		/// <summary>
		/// Pixels whose red + green + blue exceed 500 (and transparent ones) become white, all
		/// others black. The resolution is kept. Null gives null.
		/// </summary>
		internal static Bitmap ToMonochrome(Bitmap image) {
			if (image == null)
				return null;
			Bitmap source = image;
			if (image.PixelFormat != PixelFormat.Format32bppArgb) {
				source = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
				source.SetResolution(image.HorizontalResolution, image.VerticalResolution);
				using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(source))
					g.DrawImageUnscaled(image, 0, 0);
			}
			int width = source.Width;
			int height = source.Height;
			BitmapData sourceData = source.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			byte[] pixels = new byte[sourceData.Stride * height];
			Marshal.Copy(sourceData.Scan0, pixels, 0, pixels.Length);
			int sourceStride = sourceData.Stride;
			source.UnlockBits(sourceData);
			Bitmap result = new Bitmap(width, height, PixelFormat.Format1bppIndexed);
			result.SetResolution(image.HorizontalResolution, image.VerticalResolution);
			BitmapData targetData = result.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);
			byte[] bits = new byte[targetData.Stride * height];
			for (int y = 0; y < height; y++) {
				for (int x = 0; x < width; x++) {
					int i = y * sourceStride + x * 4;
					// Memory order is blue, green, red, alpha; index 1 of the palette is white.
					bool white = pixels[i + 3] == 0 || pixels[i] + pixels[i + 1] + pixels[i + 2] > 500;
					if (white)
						bits[y * targetData.Stride + (x >> 3)] |= (byte)(0x80 >> (x & 7));
				}
			}
			Marshal.Copy(bits, 0, targetData.Scan0, bits.Length);
			result.UnlockBits(targetData);
			if (!ReferenceEquals(source, image))
				source.Dispose();
			return result;
		}
	}
}
