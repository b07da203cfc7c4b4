/*
 * Saves System.Drawing images through GDI+ encoders. SaveJpeg sets a quality level; SaveTiff sets
 * a compression codec and can add a multi-frame flag. When the codec is Rle, Ccitt3 or Ccitt4 and
 * the image isn't 1 bpp, SaveTiff first makes a 1 bpp copy: it draws into a 32 bpp ARGB bitmap if
 * needed, then thresholds brightness. The static CompressionMap, filled once in the static
 * constructor, turns codec values into GDI+ compression values.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
namespace ImageCodec3
{
	internal class ImageRenderer
	{
		/// <summary>
		/// Holds only the five codecs added below; for any other codec the lookup yields null and
		/// the cast in GetEncoderValue throws.
		/// </summary>
		private static readonly Hashtable CompressionMap;
		/// <summary>
		/// Private constructor, since every member is static.
		/// </summary>
		private ImageRenderer()
		{
		}
		public static void SaveJpeg(System.Drawing.Image image, System.IO.Stream output, int quality)
		{
			System.Drawing.Imaging.ImageCodecInfo imageCodecInfo = ImageRenderer.GetEncoder(System.Drawing.Imaging.ImageFormat.Jpeg);
			System.Drawing.Imaging.EncoderParameters encoderParameters = new System.Drawing.Imaging.EncoderParameters(1);
			// The Quality encoder parameter takes its value as a long.
			encoderParameters.Param[0] = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality);
			image.Save(output, imageCodecInfo, encoderParameters);
		}
		public static Imaging9.ImageSaveOptions SaveTiff(System.Drawing.Image image, System.IO.Stream output, bcw.ImageCodec codec, bool multiFrame)
		{
			// The cast to Bitmap throws InvalidCastException for any image that isn't a Bitmap.
			if (ImageRenderer.IsCcittCompression(codec) && image.PixelFormat != System.Drawing.Imaging.PixelFormat.Format1bppIndexed)
			{
				image = ImageRenderer.ConvertToMonochrome((System.Drawing.Bitmap)image);
			}
			System.Drawing.Imaging.EncoderParameters encoderParameters = ImageRenderer.CreateEncoderParameters(codec, multiFrame);
			System.Drawing.Imaging.ImageCodecInfo imageCodecInfo = ImageRenderer.GetEncoder(System.Drawing.Imaging.ImageFormat.Tiff);
			image.Save(output, imageCodecInfo, encoderParameters);
			// The options record the image actually saved, which is the monochrome copy when a
			// conversion took place.
			Imaging9.ImageSaveOptions options = default(Imaging9.ImageSaveOptions);
			options.SetImage(image);
			options.SetFormat(codec);
			options.SetEncoderParameters(encoderParameters);
			return options;
		}
		private static System.Drawing.Bitmap ConvertTo32bpp(System.Drawing.Bitmap image)
		{
			System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(image.Width, image.Height);
			// Matching the resolution makes DrawImage at a point copy pixel for pixel rather than
			// rescale by DPI.
			bitmap.SetResolution(image.HorizontalResolution, image.VerticalResolution);
			System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap);
			graphics.DrawImage(image, new System.Drawing.Point(0, 0));
			return bitmap;
		}
		private static System.Drawing.Bitmap ConvertToMonochrome(System.Drawing.Bitmap image)
		{
			// The loop below reads 4 bytes per pixel in blue, green, red, alpha order, which is
			// the layout of Format32bppArgb.
			if (image.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb)
			{
				image = ImageRenderer.ConvertTo32bpp(image);
			}
			System.Drawing.Imaging.BitmapData sourceData = image.LockBits(new System.Drawing.Rectangle(0, 0, image.Width, image.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, image.PixelFormat);
			System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(sourceData.Width, image.Height, System.Drawing.Imaging.PixelFormat.Format1bppIndexed);
			bitmap.SetResolution(image.HorizontalResolution, image.VerticalResolution);
			System.Drawing.Imaging.BitmapData targetData = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height), System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format1bppIndexed);
			int bitIndex = 0;
			// Bytes in each target row beyond the packed pixels: width 10 uses 2 bytes, so a
			// stride of 4 leaves 2.
			int rowPadding = targetData.Stride - (targetData.Width + 7) / 8;
			int length = sourceData.Stride * sourceData.Height;
			byte[] source = new byte[length];
			System.Runtime.InteropServices.Marshal.Copy(sourceData.Scan0, source, 0, length);
			image.UnlockBits(sourceData);
			length = targetData.Stride * targetData.Height;
			byte[] target = new byte[length];
			// Target bytes are copied in first so that the padding bytes keep their values when
			// the array is written back.
			System.Runtime.InteropServices.Marshal.Copy(targetData.Scan0, target, 0, length);
			int targetIndex = 0;
			int sourceIndex = 0;
			int y = 0;
			while (y < sourceData.Height)
			{
				byte bits = 0;
				int x = 0;
				while (x < sourceData.Width)
				{
					// Source rows need no padding skip, because a 32 bpp row is exactly width*4
					// bytes.
					byte blue = source[sourceIndex++];
					byte green = source[sourceIndex++];
					byte red = source[sourceIndex++];
					byte alpha = source[sourceIndex++];
					System.Drawing.Color color = System.Drawing.Color.FromArgb((int)alpha, (int)red, (int)green, (int)blue);
					// Pixels brighter than 0.5 set their bit; GetBrightness ignores alpha.
					if (color.GetBrightness() > 0.5f)
					{
						// Bits fill from the most significant end, so the leftmost pixel of each
						// byte is bit 7.
						bits |= (byte)(128 >> bitIndex);
					}
					bitIndex++;
					x++;
					if (bitIndex == 8)
					{
						target[targetIndex++] = bits;
						bitIndex = 0;
						bits = 0;
					}
				}
				// Flushes a partial byte at row end: with width 10, the last 2 pixels land in bits
				// 7 and 6 of the row's second byte.
				if (bitIndex != 0)
				{
					target[targetIndex++] = bits;
					bitIndex = 0;
				}
				// Padding is skipped after every row but the last, so targetIndex never runs past
				// the array.
				if (y < sourceData.Height - 1)
				{
					targetIndex += rowPadding;
				}
				y++;
			}
			System.Runtime.InteropServices.Marshal.Copy(target, 0, targetData.Scan0, length);
			bitmap.UnlockBits(targetData);
			return bitmap;
		}
		private static System.Drawing.Imaging.EncoderParameters CreateEncoderParameters(bcw.ImageCodec codec, bool multiFrame)
		{
			System.Drawing.Imaging.EncoderParameter encoderParameter = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Compression, (long)((int)ImageRenderer.GetEncoderValue(codec)));
			// Multi-frame output adds a SaveFlag parameter ahead of the compression parameter.
			if (multiFrame)
			{
				return new System.Drawing.Imaging.EncoderParameters(2)
				{
					Param = 
					{
						[0] = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, 18L),
						[1] = encoderParameter
					}
				};
			}
			// The parameterless EncoderParameters has a single slot.
			return new System.Drawing.Imaging.EncoderParameters
			{
				Param = 
				{
					[0] = encoderParameter
				}
			};
		}
		private static System.Drawing.Imaging.EncoderValue GetEncoderValue(bcw.ImageCodec codec)
		{
			return (System.Drawing.Imaging.EncoderValue)ImageRenderer.CompressionMap[codec];
		}
		/// <summary>
		/// Searches the installed encoders for one whose FormatID matches the format's Guid, and
		/// throws ArgumentException when none matches.
		/// </summary>
		private static System.Drawing.Imaging.ImageCodecInfo GetEncoder(System.Drawing.Imaging.ImageFormat format)
		{
			System.Drawing.Imaging.ImageCodecInfo[] imageEncoders = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
			for (int i = 0; i < imageEncoders.Length; i++)
			{
				if (imageEncoders[i].FormatID == format.Guid)
				{
					return imageEncoders[i];
				}
			}
			throw new System.ArgumentException("Could not find Image encoder: '" + format +
				"'");
		}
		/// <summary>
		/// True for the three codecs that make SaveTiff convert the image to 1 bpp first.
		/// </summary>
		private static bool IsCcittCompression(bcw.ImageCodec codec)
		{
			switch (codec)
			{
			case bcw.ImageCodec.Rle:
			case bcw.ImageCodec.Ccitt3:
			case bcw.ImageCodec.Ccitt4:
				return true;
			default:
				return false;
			}
		}
		static ImageRenderer()
		{
			ImageRenderer.CompressionMap = new System.Collections.Hashtable();
			ImageRenderer.CompressionMap.Add(bcw.ImageCodec.None, System.Drawing.Imaging.EncoderValue.CompressionNone);
			ImageRenderer.CompressionMap.Add(bcw.ImageCodec.Rle, System.Drawing.Imaging.EncoderValue.CompressionRle);
			ImageRenderer.CompressionMap.Add(bcw.ImageCodec.Lzw, System.Drawing.Imaging.EncoderValue.CompressionLZW);
			ImageRenderer.CompressionMap.Add(bcw.ImageCodec.Ccitt3, System.Drawing.Imaging.EncoderValue.CompressionCCITT3);
			ImageRenderer.CompressionMap.Add(bcw.ImageCodec.Ccitt4, System.Drawing.Imaging.EncoderValue.CompressionCCITT4);
		}
	}
}
