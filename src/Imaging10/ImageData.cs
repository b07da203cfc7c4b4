/*
 * Wraps a GDI+ Bitmap together with the format it was loaded in, and encodes it as JPEG, PNG or
 * TIFF. Each constructor attaches a bitmap, and the format is read from its RawFormat at that
 * moment. Disposing releases the bitmap, after which calls that use it fail.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Imaging10
{
	internal class ImageData : IDisposable
	{
		private Bitmap bitmap;

		private xa.ImageKind format;

		public ImageData(int width, int height)
		{
			Attach(ImageIO.ImageFormats2.CreateBitmap32(width, height));
		}

		public ImageData(byte[] data)
		{
			Attach(new Bitmap(new MemoryStream(data)));
		}

		public ImageData(TextureBrush brush)
		{
			Attach((Bitmap)brush.Image);
		}

		private void Attach(Bitmap image)
		{
			bitmap = image;
			format = ImageIO.ImageFormats2.FormatFromImageFormat(bitmap.RawFormat);
		}

		public void Dispose()
		{
			ReleaseBitmap();
			GC.SuppressFinalize(this);
		}

		public void ReleaseBitmap()
		{
			// A second call finds the field null and does nothing.
			if (bitmap != null)
			{
				bitmap.Dispose();
				bitmap = null;
			}
		}

		public xa.ImageKind Format()
		{
			return format;
		}

		public void PutPixel(int x, int y, Color color)
		{
			bitmap.SetPixel(x, y, color);
		}

		public void SaveTo(Stream stream, xa.ImageKind kind)
		{
			switch (kind)
			{
				case xa.ImageKind.Jpeg:
					// JPEG written through SaveTo always uses quality 80, while SaveJpeg takes the
					// quality from the caller.
					WriteJpeg(bitmap, stream, 80);
					return;
				case xa.ImageKind.Png:
					WritePng(bitmap, stream);
					return;
				// Any kind other than JPEG, PNG or TIFF throws.
				default:
					throw new InvalidOperationException("Cannot encode image to the specified image format");
				case xa.ImageKind.Tiff:
					WriteTiff(bitmap, stream, bcw.ImageCodec.Color256, false);
					return;
			}
		}

		public void SaveJpeg(Stream stream, int quality)
		{
			WriteJpeg(bitmap, stream, quality);
		}

		private static void WritePng(Bitmap image, Stream stream)
		{
			image.Save(stream, ImageFormat.Png);
		}

		private static void WriteJpeg(Bitmap image, Stream stream, int quality)
		{
			ImageCodec3.ImageRenderer.SaveJpeg(image, stream, quality);
		}

		private static void WriteTiff(Bitmap image, Stream stream, bcw.ImageCodec codec, bool flag)
		{
			ImageCodec3.ImageRenderer.SaveTiff(image, stream, codec, flag);
		}
	}
}
