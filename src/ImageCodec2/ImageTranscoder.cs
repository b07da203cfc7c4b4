/*
 * Prepares image bytes for embedding. Transcode returns JPEG, PNG and TIFF data unchanged when a
 * structural check on the bytes passes. Otherwise it decodes the bytes into an ImageData and
 * re-encodes them through ReencodeImage. If any of these steps throws, Transcode returns the bytes
 * from ResourceLoader.ReadResourceBytes instead of passing the exception on.
 */
using System.IO;
using Imaging10;

namespace ImageCodec2
{
	internal class ImageTranscoder
	{
		private ImageTranscoder()
		{
		}

		internal static byte[] Transcode(byte[] data)
		{
			try
			{
				if (CanPassThrough(data))
				{
					return data;
				}
				using (ImageData image = new ImageData(data))
				{
					return ReencodeImage(image);
				}
			}
			catch
			{
				return Resources.ResourceLoader.ReadResourceBytes();
			}
		}

		internal static byte[] ReencodeImage(ImageData image)
		{
			MemoryStream stream = new MemoryStream();
			// JPEG, PNG and TIFF keep their format, BMP becomes PNG, and every other format
			// becomes a JPEG at quality 100.
			switch (image.Format())
			{
				case xa.ImageKind.Jpeg:
				case xa.ImageKind.Png:
				case xa.ImageKind.Tiff:
					image.SaveTo(stream, image.Format());
					break;
				case xa.ImageKind.Bmp:
					image.SaveTo(stream, xa.ImageKind.Png);
					break;
				default:
					image.SaveJpeg(stream, 100);
					break;
			}
			return aqh.StreamHelper.ReadAllBytes(stream, false);
		}

		private static bool CanPassThrough(byte[] data)
		{
			// Only formats that have a check below can pass through, and each check reads the
			// data's structure rather than trusting the detected format.
			switch (ImageIO.ImageFormats2.DetectFormat(data))
			{
				case xa.ImageKind.Jpeg:
					return IsJpegStream(data);
				case xa.ImageKind.Png:
					return IsRiffImage(data);
				case xa.ImageKind.Tiff:
					return IsDecodableByFez(data);
				default:
					return false;
			}
		}

		internal static bool IsJpegStream(byte[] data)
		{
			using (MemoryStream stream = new MemoryStream(data))
			{
				cmd.ByteReader reader = new cmd.ByteReader(stream);
				// The first two bytes are skipped and markers are read one at a time; each segment
				// that does not end the loop is skipped by its length field, less the two length
				// bytes already read.
				reader.ReadUInt16();
				ushort marker = reader.ReadUInt16();
				// Returns true as soon as one of the listed markers comes up, and false once a
				// marker that stops the loop is reached first.
				while ((marker & 0xFFF0u) != 65472 || marker == 65476 || marker == 65484)
				{
					switch (marker)
					{
						case 65504:
						case 65505:
						case 65506:
						case 65517:
						case 65518:
							return true;
					}
					ushort length = reader.ReadUInt16();
					stream.Seek(length - 2, SeekOrigin.Current);
					marker = reader.ReadUInt16();
				}
			}
			return false;
		}

		internal static bool IsRiffImage(byte[] data)
		{
			using (MemoryStream stream = new MemoryStream(data))
			{
				cmd.ByteReader reader = new cmd.ByteReader(stream);
				// Chunks start after the 8-byte signature; each is a length, a 4-character type,
				// the data and 4 trailing bytes, hence the skip of length + 4.
				stream.Position = 8L;
				string firstChunk = "";
				string lastChunk = "";
				bool isFirst = true;
				while (stream.Position <= stream.Length - 8)
				{
					uint length = reader.ReadUInt32();
					string chunkType = new string(reader.ReadCharArray(4));
					if (isFirst)
					{
						firstChunk = chunkType;
						isFirst = false;
					}
					lastChunk = chunkType;
					stream.Seek(length + 4, SeekOrigin.Current);
				}
				// Passes only when the first chunk read is IHDR and the last one read is IEND.
				return firstChunk == "IHDR" && lastChunk == "IEND";
			}
		}

		internal static bool IsDecodableByFez(byte[] data)
		{
			TiffDecoding.TiffHeaderReader reader = new TiffDecoding.TiffHeaderReader(data);
			return reader.IsSupportedLayout();
		}
	}
}
