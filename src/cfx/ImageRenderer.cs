using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace cfx
{
	/// <summary>
	/// Re-encodes a picture for the PDF image object (ImageRecording.ImageRecorder): as zlib-deflated
	/// 8-bit RGB rows for /FlateDecode, or through the System.Drawing encoder for /DCTDecode.
	/// </summary>
	internal static class ImageRenderer
	{
		/// <summary>
		/// Writes the pixels top row first, three bytes (R, G, B) a pixel with alpha dropped, as a
		/// zlib stream (the 2-byte header, the deflated data and the Adler-32 of the pixels).
		/// </summary>
		internal static void WriteCompressed(Image image, Stream stream, cbx.CompressionLevel level)
		{
			if (image == null) throw new ArgumentNullException(nameof(image));
			if (stream == null) throw new ArgumentNullException(nameof(stream));
			byte[] pixels = ReadRgb(image);
			System.IO.Compression.CompressionLevel frameworkLevel = (int)level >= 9
				? System.IO.Compression.CompressionLevel.Optimal
				: ((int)level <= 0 ? System.IO.Compression.CompressionLevel.NoCompression : System.IO.Compression.CompressionLevel.Optimal);
			stream.WriteByte(0x78);
			stream.WriteByte(0x9C);
			using (System.IO.Compression.DeflateStream deflate = new System.IO.Compression.DeflateStream(stream, frameworkLevel, true))
			{
				deflate.Write(pixels, 0, pixels.Length);
			}
			uint adler = Adler32(pixels);
			stream.WriteByte((byte)(adler >> 24));
			stream.WriteByte((byte)(adler >> 16));
			stream.WriteByte((byte)(adler >> 8));
			stream.WriteByte((byte)adler);
		}

		/// <summary>
		/// Writes the picture in the codec's file format. JPEG is the only one System.Drawing
		/// encodes here; JPEG 2000 is not available and throws NotSupportedException.
		/// </summary>
		internal static void WriteEncoded(Image image, Stream stream, bcw.ImageCodec codec, bool keepAlpha)
		{
			if (image == null) throw new ArgumentNullException(nameof(image));
			if (stream == null) throw new ArgumentNullException(nameof(stream));
			if (codec != bcw.ImageCodec.Jpeg)
			{
				throw new NotSupportedException("Only JPEG re-encoding is available for PDF images.");
			}
			// JPEG has no alpha: draw the picture on white first.
			using (Bitmap flat = new Bitmap(image.Width, image.Height, PixelFormat.Format24bppRgb))
			{
				using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(flat))
				{
					graphics.Clear(Color.White);
					graphics.DrawImage(image, 0, 0, image.Width, image.Height);
				}
				flat.Save(stream, ImageFormat.Jpeg);
			}
		}

		private static byte[] ReadRgb(Image image)
		{
			int width = image.Width;
			int height = image.Height;
			byte[] result = new byte[width * height * 3];
			using (Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb))
			{
				using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
				{
					graphics.Clear(Color.White);
					graphics.DrawImage(image, 0, 0, width, height);
				}
				BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
				try
				{
					byte[] row = new byte[Math.Abs(data.Stride)];
					for (int y = 0; y < height; y++)
					{
						System.Runtime.InteropServices.Marshal.Copy(IntPtr.Add(data.Scan0, y * data.Stride), row, 0, row.Length);
						int target = y * width * 3;
						for (int x = 0; x < width; x++)
						{
							// GDI+ stores 24-bit pixels as B, G, R.
							result[target + x * 3] = row[x * 3 + 2];
							result[target + x * 3 + 1] = row[x * 3 + 1];
							result[target + x * 3 + 2] = row[x * 3];
						}
					}
				}
				finally
				{
					bitmap.UnlockBits(data);
				}
			}
			return result;
		}

		private static uint Adler32(byte[] data)
		{
			uint a = 1;
			uint b = 0;
			for (int i = 0; i < data.Length; i++)
			{
				a = (a + data[i]) % 65521u;
				b = (b + a) % 65521u;
			}
			return (b << 16) | a;
		}
	}
}
