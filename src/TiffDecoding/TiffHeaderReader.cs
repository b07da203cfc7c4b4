/*
 * Reads the TIFF header and the first image file directory from a ByteReader, keeping the image
 * size, resolution and the tags that describe its pixel layout. IsSupportedLayout then accepts
 * only certain combinations of photometric interpretation, bit depth, compression, planar
 * configuration and resolution unit, grouped as bilevel, grayscale, palette, RGB or CMYK. Every
 * offset read from the file is added to the stream position at construction, so a TIFF embedded in
 * a larger stream still resolves.
 */
using System.Drawing.Imaging;
namespace TiffDecoding
{
	internal class TiffHeaderReader
	{
		/// <summary>
		/// Base for every file offset; recorded before any read.
		/// </summary>
		private readonly long startPosition;
		private uint width;
		private uint height;
		private double xResolution;
		private double yResolution;
		private jw.TiffPhotometricInterpretation photometric;
		private btv.TiffResolutionUnit resolutionUnit;
		private bcw.ImageCodec compression;
		private bj.TiffPlanarConfiguration planarConfiguration;
		private sf.TiffInkSet inkSet;
		private ushort samplesPerPixel;
		private ushort numberOfInks;
		private ushort[] bitsPerSample;
		/// <summary>
		/// Reads the first directory of the TIFF held in data.
		/// </summary>
		public TiffHeaderReader(byte[] data) : this(new cmd.ByteReader(new System.IO.MemoryStream(data ?? new byte[0])))
		{
		}
		/// <summary>
		/// Defaults are set before ReadHeader so they remain for any tag the directory lacks.
		/// </summary>
		public TiffHeaderReader(cmd.ByteReader reader)
		{
			photometric = jw.TiffPhotometricInterpretation.Unknown;
			resolutionUnit = btv.TiffResolutionUnit.Inch;
			compression = bcw.ImageCodec.None;
			planarConfiguration = bj.TiffPlanarConfiguration.Chunky;
			inkSet = sf.TiffInkSet.Cmyk;
			samplesPerPixel = 1;
			numberOfInks = 4;
			bitsPerSample = new ushort[1];
			startPosition = reader.InnerStream().Position;
			this.ReadHeader(reader);
		}
		private void ReadHeader(cmd.ByteReader reader)
		{
			short byteOrder = reader.ReadInt16();
			// Only this exact value selects big-endian; any other value, invalid ones included, is
			// treated as little-endian.
			bool bigEndian = (int)byteOrder == 19789;
			ushort magic = TiffHeaderReader.ReadShort(reader, bigEndian);
			if (magic != 42)
			{
				// A wrong magic number stops reading and leaves every field at its default.
				return;
			}
			uint offset = TiffHeaderReader.ReadLong(reader, bigEndian);
			reader.InnerStream().Position = this.startPosition + (long)((ulong)offset);
			ushort entryCount = TiffHeaderReader.ReadShort(reader, bigEndian);
			// Each directory entry is 12 bytes (tag, type, count, four-byte value field), so the
			// next entry's position is computed up front and restored at the top of each pass,
			// whatever the last tag read.
			long entryPosition = reader.InnerStream().Position;
			for (int i = 0; i < (int)entryCount; i++)
			{
				reader.InnerStream().Position = entryPosition;
				entryPosition += 12L;
				ushort tag = TiffHeaderReader.ReadShort(reader, bigEndian);
				ushort fieldType = TiffHeaderReader.ReadShort(reader, bigEndian);
				uint count = TiffHeaderReader.ReadLong(reader, bigEndian);
				// Types 1 and 2 hold a byte per value, type 3 two bytes, type 4 four and type 5
				// eight, so these are the cases whose data exceeds the four-byte field and is
				// reached through an offset.
				if (((fieldType == 1 || fieldType == 2) && count > 4u) || (fieldType == 3 && count > 2u) || (fieldType == 4 && count > 1u) || fieldType == 5)
				{
					uint valueOffset = TiffHeaderReader.ReadLong(reader, bigEndian);
					reader.InnerStream().Position = this.startPosition + (long)((ulong)valueOffset);
				}
				uint tagId = (uint)tag;
				if (tagId <= 277u)
				{
					if (tagId <= 258u)
					{
						if (tagId == 256u)
						{
							// Width may be stored as a short or a long; type 3 is read as a short
							// and any other type as a long.
							this.width = ((fieldType == 3) ? ((uint)TiffHeaderReader.ReadShort(reader, bigEndian)) : TiffHeaderReader.ReadLong(reader, bigEndian));
							continue;
						}
						if (tagId == 257u)
						{
							this.height = ((fieldType == 3) ? ((uint)TiffHeaderReader.ReadShort(reader, bigEndian)) : TiffHeaderReader.ReadLong(reader, bigEndian));
							continue;
						}
						if (tagId == 258u)
						{
							// With count 3 the three shorts lie at the value offset; with count 2
							// or fewer they lie inside the entry.
							this.bitsPerSample = TiffHeaderReader.ReadShortArray(reader, bigEndian, count);
							continue;
						}
					}
					else
					{
						if (tagId == 259u)
						{
							// The cast assumes bcw.ImageCodec values equal the numbers stored in
							// the file.
							this.compression = (bcw.ImageCodec)TiffHeaderReader.ReadShort(reader, bigEndian);
							continue;
						}
						if (tagId == 262u)
						{
							this.photometric = (jw.TiffPhotometricInterpretation)TiffHeaderReader.ReadShort(reader, bigEndian);
							continue;
						}
						if (tagId == 277u)
						{
							this.samplesPerPixel = TiffHeaderReader.ReadShort(reader, bigEndian);
							continue;
						}
					}
				}
				else if (tagId <= 296u)
				{
					if (tagId == 282u)
					{
						this.xResolution = TiffHeaderReader.ReadRational(reader, bigEndian);
						continue;
					}
					if (tagId == 283u)
					{
						this.yResolution = TiffHeaderReader.ReadRational(reader, bigEndian);
						continue;
					}
					if (tagId == 284u)
					{
						this.planarConfiguration = (bj.TiffPlanarConfiguration)TiffHeaderReader.ReadShort(reader, bigEndian);
						continue;
					}
					if (tagId == 296u)
					{
						this.resolutionUnit = (btv.TiffResolutionUnit)TiffHeaderReader.ReadShort(reader, bigEndian);
						continue;
					}
				}
				else
				{
					if (tagId == 332u)
					{
						this.inkSet = (sf.TiffInkSet)TiffHeaderReader.ReadShort(reader, bigEndian);
						continue;
					}
					if (tagId == 333u)
					{
						// Tag 333 is consumed without storing anything.
						continue;
					}
					if (tagId == 334u)
					{
						this.numberOfInks = TiffHeaderReader.ReadShort(reader, bigEndian);
						continue;
					}
				}
			}
		}
		private static ushort ReadShort(cmd.ByteReader reader, bool bigEndian)
		{
			ushort result = reader.ReadUInt16();
			if (!bigEndian)
			{
				result = ByteOrder.ByteOrderConverter.SwapUInt16(result);
			}
			return result;
		}
		private static uint ReadLong(cmd.ByteReader reader, bool bigEndian)
		{
			uint result = reader.ReadUInt32();
			if (!bigEndian)
			{
				result = ByteOrder.ByteOrderConverter.SwapUInt32(result);
			}
			return result;
		}
		private static ushort[] ReadShortArray(cmd.ByteReader reader, bool bigEndian, uint count)
		{
			System.IO.Stream stream = reader.InnerStream();
			long available = stream.Length - stream.Position;
			// Checks the remaining length before allocating, so a huge count throws
			// EndOfStreamException instead of allocating a large array.
			if ((long)count * 2L > available)
			{
				throw new System.IO.EndOfStreamException();
			}
			ushort[] values = new ushort[count];
			for (int i = 0; i < values.Length; i++)
			{
				values[i] = TiffHeaderReader.ReadShort(reader, bigEndian);
			}
			return values;
		}
		private static double ReadRational(cmd.ByteReader reader, bool bigEndian)
		{
			uint numerator = TiffHeaderReader.ReadLong(reader, bigEndian);
			uint denominator = TiffHeaderReader.ReadLong(reader, bigEndian);
			// Integer division happens before the conversion to double: 300/1 gives 300, 1/2 gives
			// 0, and a zero denominator gives 0.
			return (double)((denominator != 0u) ? (numerator / denominator) : 0u);
		}
		[System.Runtime.CompilerServices.SpecialName]
	public bool IsSupportedLayout()
		{
			// A file with resolution unit Inch, photometric Rgb, chunky planes, bits {8,8,8}, 3
			// samples and Lzw compression passes through IsRgb.
			return (this.resolutionUnit == btv.TiffResolutionUnit.None || this.resolutionUnit == btv.TiffResolutionUnit.Inch || this.resolutionUnit == btv.TiffResolutionUnit.Centimeter) && (this.IsBilevel() || this.IsGrayscale() || this.IsPalette() || this.IsRgb() || this.IsCmyk());
		}
		[System.Runtime.CompilerServices.SpecialName]
        private bool IsBilevel()
		{
			// A bit depth of 0 is accepted because the default bitsPerSample array holds a single
			// 0 when the tag is absent.
			return (this.photometric == jw.TiffPhotometricInterpretation.WhiteIsZero || this.photometric == jw.TiffPhotometricInterpretation.BlackIsZero) && (this.bitsPerSample[0] == 0 || this.bitsPerSample[0] == 1) && (this.compression == bcw.ImageCodec.None || this.compression == bcw.ImageCodec.Rle || this.compression == bcw.ImageCodec.Ccitt3 || this.compression == bcw.ImageCodec.Ccitt4 || this.compression == bcw.ImageCodec.Lzw || this.compression == bcw.ImageCodec.PackBits);
		}
		[System.Runtime.CompilerServices.SpecialName]
		private bool IsGrayscale()
		{
			return (this.photometric == jw.TiffPhotometricInterpretation.WhiteIsZero || this.photometric == jw.TiffPhotometricInterpretation.BlackIsZero) && (this.bitsPerSample[0] == 4 || this.bitsPerSample[0] == 8 || this.bitsPerSample[0] == 16) && (this.compression == bcw.ImageCodec.None || this.compression == bcw.ImageCodec.Rle || this.compression == bcw.ImageCodec.PackBits);
		}
		[System.Runtime.CompilerServices.SpecialName]
		private bool IsPalette()
		{
			return this.photometric == jw.TiffPhotometricInterpretation.Palette && (this.bitsPerSample[0] == 1 || this.bitsPerSample[0] == 4 || this.bitsPerSample[0] == 8) && (this.compression == bcw.ImageCodec.None || this.compression == bcw.ImageCodec.Lzw || this.compression == bcw.ImageCodec.PackBits);
		}
		[System.Runtime.CompilerServices.SpecialName]
		private bool IsRgb()
		{
			// There must be one bit-depth entry per sample, and HasUniformSampleDepth must pass.
			return this.photometric == jw.TiffPhotometricInterpretation.Rgb && this.planarConfiguration == bj.TiffPlanarConfiguration.Chunky && (int)this.bitsPerSample.Length == this.samplesPerPixel && this.HasUniformSampleDepth() && (this.compression == bcw.ImageCodec.None || this.compression == bcw.ImageCodec.Lzw || this.compression == bcw.ImageCodec.Jpeg || this.compression == bcw.ImageCodec.PackBits);
		}
		[System.Runtime.CompilerServices.SpecialName]
		private bool IsCmyk()
		{
			return this.photometric == jw.TiffPhotometricInterpretation.Separated && this.planarConfiguration == bj.TiffPlanarConfiguration.Chunky && this.inkSet == sf.TiffInkSet.Cmyk && this.numberOfInks == 4 && (int)this.bitsPerSample.Length == this.samplesPerPixel && this.HasUniformSampleDepth() && (this.compression == bcw.ImageCodec.None || this.compression == bcw.ImageCodec.Lzw || this.compression == bcw.ImageCodec.Jpeg || this.compression == bcw.ImageCodec.PackBits);
		}
		[System.Runtime.CompilerServices.SpecialName]
		private bool HasUniformSampleDepth()
		{
			// The first depth must be 8 or 16, and every other depth must equal it: {8,8,8}
			// passes, while {8,8,16} and {1} fail.
			bool flag = this.bitsPerSample[0] == 8 || this.bitsPerSample[0] == 16;
			for (int i = 1; i < (int)this.bitsPerSample.Length; i++)
			{
				flag &= (this.bitsPerSample[i] == this.bitsPerSample[0]);
			}
			return flag;
		}
	}
}
