/*
 * Returns a Bitmap's raw pixel rows, top row first, by encoding it as BMP in memory and copying
 * out the pixel array.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
namespace BitmapExport {
	class BmpConverter { // Extracts raw bitmap pixel rows

		internal static void GetPixelBytes(Bitmap bitmap, out byte[] pixels, out int stride) {
			MemoryStream stream = new MemoryStream();
			bitmap.Save(stream, ImageFormat.Bmp);
			stream.Position = 0;
			BinaryReader reader = new BinaryReader(stream);
			reader.ReadBytes(2);
			int fileSize = reader.ReadInt32();
			reader.ReadBytes(4);
			int pixelOffset = reader.ReadInt32();
			reader.ReadInt32(); reader.ReadInt32(); reader.ReadInt32();
			reader.ReadInt16(); reader.ReadInt16();
			reader.ReadInt32(); reader.ReadInt32(); reader.ReadInt32();
			reader.ReadInt32(); reader.ReadInt32(); reader.ReadInt32();
			stream.Position = pixelOffset;
			pixels = new byte[fileSize - pixelOffset];
			// Stride includes row padding, so 120 pixel bytes over 10 rows gives 12.
			stride = pixels.Length / bitmap.Height;
			// BMP stores rows bottom-up, so each row is copied to its mirrored position.
			for (var row = bitmap.Height - 1; row >= 0; row--)
				stream.Read(pixels, row * stride, stride);
			stream.Close();
			stream = null;
		}
	}
}
