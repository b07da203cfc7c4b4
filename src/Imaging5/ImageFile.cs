/*
 * Turns an image file's bytes into a stored picture and writes that picture into binary records,
 * then reads such records back. LoadImage probes the format and pixel size through ReadImageInfo
 * and keeps JPEG and PNG bytes as they are. It compresses EMF, WMF and PICT data, and re-encodes
 * GIF and any other format to PNG. It then hashes the payload into Info.Identifier. WriteHeader,
 * BuildRecord and ReadHeader share one field layout that ImageHeader.HeaderSize measures.
 * ImageHeader reads its owner's FormatCode to choose that layout, so FormatCode must be set before
 * any size or layout decision. PictureItem holds either such an ImageFile or a preset DataFormat,
 * with color or grayscale settings and a quality value.
 */
using System;

using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

using aok;
using bel;
using cdv;
using cre;
using e;
using xa;
using BinaryParsing;
using Codes3;
using Errors2;
using GraphicsUtilities;
using Headers2;
using ImageIO;
using Imaging5;
using Metadata7;
using Metafiles;
using Metrics;
using Metrics2;
using PngWriter;
using TextStyling;
using Transforms;

namespace Imaging5
{

internal class ImageFile : System.Object
{
	/// <summary>
	/// Type code for the picture. It is written into the high bits of WriteHeader's first word, and
	/// the header's IsExtended reads it to choose the layout (2, 3 and 4 use the extended one).
	/// </summary>
	private byte formatCode;

	private PictureData info;

	/// <summary>
	/// Created with this file as owner, so its layout follows this file's FormatCode.
	/// </summary>
	private ImageHeader header;

	private int width;

	private int height;

	private int dpi;

	/// <summary>
	/// The one resolution is used for both axes; LoadImage sets every other field from the bytes.
	/// </summary>
	internal ImageFile(byte[] data, int resolution)
	{
		formatCode = 5;
		LoadImage(data, resolution, resolution);
	}

	/// <summary>
	/// Starts with no payload, so RecordSize reads 36 and TotalLength reads 0 until a payload is
	/// set.
	/// </summary>
	internal ImageFile()
	{
		formatCode = 5;
		dpi = 96;
		
		info = new PictureData();
		header = new ImageHeader(this);
	}

	/// <summary>
	/// Needs a payload: codes 0, 1, 32 and 255 are decoded through GDI+ to learn their format, and
	/// without a payload the answer is Bmp.
	/// </summary>
	public ImageFormat FileFormat
	{
		get
		{
			if(this.Header != null && this.Header.Payload != null)
			{
				switch(FormatCode)
				{
					case 253 :
						return ImageFormat.Gif;
					case 252 : 
					case 254 :
						return(ImageFormat.Bmp);
					case 0:
					case 1:				
					case 32:
					case 255:
						return  DetectRawFormat(this.Header.Payload);
					case 2:
						return ImageFormat.Emf;
					case 3:
						return ImageFormat.Wmf;
					case 4:
						return ImageFormat.Emf;
					case 5:
						return ImageFormat.Jpeg;
					case 6:
						return ImageFormat.Png;
					case 7:
						return  ImageFormat.Bmp;
					default:
						return  ImageFormat.Bmp;
				}

			}
			else
				return ImageFormat.Bmp;
		}
	}

	/// <summary>
	/// Rebuilds a standalone file. Raw formats come back as stored; metafiles get a placeable
	/// header built from Width, Height, Dpi and the header signature; code 7 gets a 14-byte bitmap
	/// file header. Any other code gives null.
	/// </summary>
	internal byte[] ExportBytes
	{
		get
		{
			if(this.Header.Payload == null)
				return null;

			switch(this.FormatCode)
			{
				case 0:
				case 1:
				case 5:
				case 6:
				case 32:
				case 252:
				case 253:
				case 254:
				case 255:
					return this.Header.Payload;
				case 2:
					return MetafileCodec.AddPlaceableHeader(false, false, this.Width, this.Height, this.Dpi, this.Header.Payload, this.Header.signature);
				case 3:
					return MetafileCodec.AddPlaceableHeader(true, false, this.Width, this.Height, this.Dpi, this.Header.Payload, this.Header.signature);
				case 4:
					return MetafileCodec.AddPlaceableHeader(false, true, this.Width, this.Height, this.Dpi, this.Header.Payload, this.Header.signature);
				case 7:
					return WrapAsBitmap(this.Header.Payload);
				default:
					return null;
			}
		}
	}

	internal void LoadImage(byte[] data, int horizontalDpi, int verticalDpi)
	{
		// First read whole file
		int			doLength = data.Length;
		// One stream serves the probe and the branches below: ReadImageInfo leaves its position
		// where the metafile branch starts reading.
		MemoryStream	inputStream = new MemoryStream(data);
		
		// Test type and resolution
		int[] imageInfo = ReadImageInfo(inputStream, horizontalDpi, verticalDpi);
		byte		code = (byte) imageInfo[0];
		int metWidth = imageInfo[1];
		int metHeight = imageInfo[2];

		switch(code)
		{
		// GIF is re-encoded to PNG, so the stored code becomes 6.
		case 253:
			code = 6;
			
			MemoryStream	convertedStream	= new MemoryStream();
			Bitmap			gifBitmap	= (Bitmap) System.Drawing.Image.FromStream(inputStream);
			
			// imageInfo[4] is 0 when the probe found 96 dpi or failed, so the size is then taken
			// again from the converted PNG.
			if(imageInfo[4] == 0) gifBitmap.SetResolution(96f, 96f);

			gifBitmap.Save(convertedStream, ImageFormat.Png);
			gifBitmap.Dispose();

			if(imageInfo[4] == 0)
			{
				byte[]	pngData = convertedStream.ToArray();
				ScaledRect	pngSize	= ImageFormats2.ReadPngInfo(pngData);
				
				// For example, a scaled width of 144 at 96 dpi gives 144 * 96 / 72 + 0.5 = 192.5,
				// truncated to 192.
				metWidth = (int)((double)pngSize.ScaledWidth() * (double) horizontalDpi / 72 + 0.5);
				metHeight= (int)((double)pngSize.ScaledHeight() * (double) verticalDpi / 72 + 0.5);
			}

			convertedStream.Position = 0;

			MemoryStream	outputStream	= new MemoryStream();
			// The chunk writer gets the original GIF bytes and reads the chunks of the converted
			// PNG; what it writes to outputStream becomes the payload.
			PngChunkWriter	chunkWriter	= new PngChunkWriter(data, outputStream);
			chunkWriter.ReadChunks(convertedStream);
			convertedStream.Close();

			data	= outputStream.ToArray();
			outputStream.Close();
			break;
		case 2:
		case 3:
		case 4:
			// Reads from the current position to the end, so a WMF with the 22-byte placeable
			// header, where the probe left the stream at 22, is stored without that header before
			// compression.
			doLength = (int)(inputStream.Length - inputStream.Position);
			data = new byte[doLength];
			inputStream.Read(data, 0, data.Length);
			data	= MetafileCodec.Compress(data);
			break;
		case 5:
		case 6:
			// The probe left the stream at 0, so the whole JPEG or PNG file is kept.
			data = new byte[(int)inputStream.Length];
			inputStream.Read(data, 0, data.Length);
			break;
		default:
			// Every other code, including BMP (254) and a failed probe (1), is re-encoded to PNG
			// through GDI+.
			code = 6;
			
			MemoryStream	pngStream		= new MemoryStream();
			Bitmap			bitmap		= (Bitmap) System.Drawing.Image.FromStream(inputStream);
			
			if(imageInfo[4] == 0) bitmap.SetResolution(96f, 96f);

			bitmap.Save(pngStream, ImageFormat.Png);
			bitmap.Dispose();

			data = pngStream.ToArray();

			if(imageInfo[4] == 0)
			{
				ScaledRect pngInfo = ImageFormats2.ReadPngInfo(data);
				
				metWidth	= (int)((double)pngInfo.ScaledWidth() * (double) horizontalDpi / 72 + 0.5);
				metHeight	= (int)((double)pngInfo.ScaledHeight() * (double) verticalDpi / 72 + 0.5);
			}
			pngStream.Close();
			break;
		}

		// The result becomes Info.Identifier, from which WriteHeader and BuildRecord copy 16 bytes.
		byte[] hash = ByteTransformer.TransformBytes(data);
		// The one code goes into FormatCode and both Info format bytes, which WriteHeader writes
		// at bytes 8 and 9.
		info = new PictureData();
		info.Identifier		= hash;
		formatCode		= code;
		info.WindowsFormat	= code;
		info.MacFormat	= code;
		header		= new ImageHeader(this);
		header.Payload	= data;
		dpi		= imageInfo[3];

		height		= metHeight;
		width		= metWidth;
		dpi		= imageInfo[3];
	}

	/// <summary>
	/// Returns five values: [0] type code, [1] and [2] width and height in pixels at the given dpi,
	/// [3] horizontal dpi, [4] 0 when that dpi is 96 and 1 otherwise. On any exception it returns
	/// code 1 with zeros and leaves the stream where it is.
	/// </summary>
	internal static int[] ReadImageInfo(Stream stream, int horizontalDpi, int verticalDpi)
	{
		int[] ret		= new int[5];
		ret[0]		= 1;

		byte[] fileData = null;

		ImageKind kind;
		ScaledRect size;

		try
		{
			// Read whole file
			fileData	= new byte[(int)stream.Length];
			stream.Read(fileData, 0, fileData.Length);
			
			// Test and get pic format
			kind		= ImageFormats2.DetectFormat(fileData);
			size 	= ImageFormats2.LoadImageInfo(fileData);

			// Map image types
			switch(kind)
			{
			case ImageKind.Unknown:
				ret[0] 		= 1;
				break;
			case ImageKind.Emf:
				ret[0] 		= 2;
				break;
			case ImageKind.Wmf:
				ret[0] 		= 3;
				break;
			case ImageKind.Pict:
				ret[0] 		= 4;
				break;
			case ImageKind.Jpeg:
				ret[0] 		= 5;
				break;
			case ImageKind.Png:
				ret[0] 		= 6;
				break;
			case ImageKind.Bmp:
				ret[0] 		= 254;
				break;
			case ImageKind.Gif:
				ret[0] 		= 253;
				break;
			case ImageKind.Tiff:
				ret[0] 		= 1;
				break;
			}

			// ScaledWidth and ScaledHeight are scaled by dpi / 72 and rounded half up.
			ret[1]		= (int)((double)size.ScaledWidth() * (double) horizontalDpi / 72 + 0.5);
			ret[2]		= (int)((double)size.ScaledHeight() * (double) verticalDpi / 72 + 0.5);
			ret[3]		= (int)(size.HorizontalDpi());
			ret[4]		= ret[3]==96 ? 0 : 1;
		}
		catch (Exception)
		{
			return ret;
		}

		// With a seekable stream, a WMF that starts with the four bytes checked below is left at
		// 22, past that header. A WMF without them and every other type go back to 0.
		if(stream.CanSeek)
			if(ret[0] == 3)
				// If the file is WMF, check APM header
				//
				// The first four bytes of the file will be 0xD7, 0xCD, 0xC6, and 0x9A, and used to identify the file as being in the Aldus
				// Metafile (APM) format.  These four bytes are followed by an 18-byte header.
				if(fileData != null)
				if(BitConverter.ToInt32(fileData, 0) == unchecked((int) 0x9AC6CDD7))
					stream.Seek(22, System.IO.SeekOrigin.Begin);
				else
					stream.Seek(0, System.IO.SeekOrigin.Begin);
			else
				stream.Seek(22, System.IO.SeekOrigin.Begin);
			else
				stream.Seek(0, System.IO.SeekOrigin.Begin);

		return ret;
	}

	/// <summary>
	/// Lets GDI+ decode the whole payload just to read its RawFormat.
	/// </summary>
	internal static ImageFormat DetectRawFormat(byte[] data)
	{
		MemoryStream	ims	= new MemoryStream(data);
		Image			ori	= Image.FromStream(ims);

		return ori.RawFormat;
	}
	
	
	/// <summary>
	/// Payload already starting with "BM" is a bitmap file and is returned unchanged. Otherwise it
	/// is treated as a DIB and gets a 14-byte file header put in front.
	/// </summary>
	internal static byte[] WrapAsBitmap(byte[] data)
	{
		if(data[0] == 0x42 && data[1] == 0x4D)
			return data;
		else
		{
			try
			{
				// Reads an int at offset 20 only to test that at least 24 bytes exist; shorter
				// data is returned unchanged.
				BitConverter.ToInt32(data, 20);
			}
			catch
			{
				return data;
			}

			int headerSize = BitConverter.ToInt32(data, 0);
			int bitCount = BitConverter.ToInt16(data, 14);
			// The colors-used field at 32 is read only when present; 0 with 1 to 8 bits per pixel
			// means the full palette of 2^bitCount entries.
			int colors = data.Length >= 36 ? BitConverter.ToInt32(data, 32) : 0;
			if(colors == 0 && bitCount > 0 && bitCount <= 8)
				colors = 1 << bitCount;
			// For example, an 8-bit DIB with a 40-byte header and no color count: 256 colors, so
			// 14 + 40 + 256 * 4 = 1078.
			int pixelOffset = 14 + headerSize + colors * 4;
			// A 40-byte header with compression value 3 is followed by three 4-byte color masks,
			// adding 12.
			if(headerSize == 40 && BitConverter.ToInt32(data, 16) == 3)
				pixelOffset += 12;

			byte[] bitmapData = new byte[data.Length+14];

			// File header
			bitmapData[0]		= 0x42;
			bitmapData[1]		= 0x4D;
			// Bytes 2 to 5 hold the full file size, the 14 new bytes included; bytes 6 to 9 stay
			// zero.
			Array.Copy(BitConverter.GetBytes(bitmapData.Length),	0, bitmapData, 2, 4);
			Array.Copy(BitConverter.GetBytes((uint)pixelOffset),	0, bitmapData, 10, 4);
			
			Array.Copy(data, 0, bitmapData, 14, data.Length);
			
			return bitmapData;
		}
	}

	/// <summary>
	/// Header bytes are duplicated through ImageHeader.CopyFrom, and Info is copied through CopyFrom.
	/// </summary>
	internal void CopyFrom(ImageFile source)
	{
		// The new header gets this file as owner before copying, so its layout follows the copied
		// FormatCode.
		info = new PictureData();
		info.CopyFrom(source.Info);
		formatCode = source.formatCode;
		dpi = source.dpi;

		header = new ImageHeader(this);
		header.CopyFrom(source.header);

		height = source.height;
		width = source.width;
	}

	/// <summary>
	/// The value WriteHeader stores at bytes 4 to 7: 36 bytes of entry fields, plus an 8-byte
	/// record header and TotalLength when a payload exists.
	/// </summary>
	internal uint PayloadSize
	{
		get
		{
			uint length = this.header.TotalLength;
			if(length != 0)
				return length + 8 + 36;
			else
				return 36;
		}
	}

	/// <summary>
	/// WriteHeader writes 8 + RecordSize bytes into its buffer, so the buffer must hold at least
	/// that many.
	/// </summary>
	internal int RecordSize
	{
		get
		{
			if(this.Header.Payload == null)
				return 36;
			else
				return header.HeaderSize + 8 + 36;
		}
	}

	/// <summary>
	/// Writes an 8-byte record header and 36 bytes of entry fields. When a payload exists it then
	/// writes the embedded record's 8-byte header and HeaderSize bytes of header fields, but not
	/// the payload itself.
	/// </summary>
	internal void WriteHeader(byte[] buffer)
	{
		ushort	word = 2;

		// Low 4 bits hold 2 and the type code sits above them: code 6 gives 0x62.
		word	= (ushort)((ushort)2 | (ushort)(this.formatCode << 4));

		Array.Copy(BitConverter.GetBytes(word),	0, 
			buffer, 0, 2);

		buffer[2]	= 0x07;
		buffer[3]	= 0xF0;

		uint totalLength = this.Header.TotalLength;

		if(totalLength == 0)
			Array.Copy(BitConverter.GetBytes(totalLength+36), 0,
				buffer, 4, 4);
		else
			Array.Copy(BitConverter.GetBytes(totalLength+8+36), 0,
				buffer, 4, 4);

		int offset	= 8;
		
		buffer[offset]		= this.info.WindowsFormat;
		buffer[offset+1]	= this.info.MacFormat;
		offset += 2;
		
		// Info.Identifier must hold at least 16 bytes, or this copy throws.
		System.Array.Copy(this.info.Identifier, 0, 
			buffer, 10, 16);
		offset += 16;
		Array.Copy(BitConverter.GetBytes(this.info.Tag), 0,
			buffer, 26, 2);
		// Bytes 28 to 31 hold the size of the embedded record: its 8-byte header plus TotalLength.
		Array.Copy(BitConverter.GetBytes(totalLength+8), 0,
			buffer, 28, 4);
		// Bytes 36 to 39 and 42 to 43 are not written, so they keep whatever the caller's buffer
		// held.
		Array.Copy(BitConverter.GetBytes(this.info.ReferenceCount), 0,
			buffer, 32, 4);
		buffer[40] = this.info.NameLength;
		
		buffer[41] = 0x00;
		offset		= 44;

		// With no payload the write ends after byte 41.
		if(this.Header.Payload == null)
			return;

		// The embedded record header: Code in the high 12 bits, TagValue, then TotalLength, the
		// same as BuildRecord writes.
		word = (ushort)((ushort)this.Header.Code << 4);
		Array.Copy(BitConverter.GetBytes(word), 0,
			buffer, offset, 2);

		word = this.Header.TagValue;
		Array.Copy(BitConverter.GetBytes(word), 0,
			buffer, offset+2, 2);

		Array.Copy(BitConverter.GetBytes(totalLength), 0,
			buffer, offset+4, 4);
		
		offset+=8;

		if(this.header.ExtraData != null)
		{
			Array.Copy(this.header.ExtraData, 0,
				buffer, offset, this.header.ExtraData.Length);
			offset += this.header.ExtraData.Length;
		}

		Array.Copy(this.info.Identifier, 0,
			buffer, offset, 16);
		offset += 16;

		if(this.Header.IsExtended)
		{
			Array.Copy(BitConverter.GetBytes(this.Header.signature), 0,
				buffer, offset, 4);

			offset += 4;

			// Bounds rectangle: left and top are 0, right and bottom are the extents.
			Array.Copy(BitConverter.GetBytes(0), 0,
				buffer, offset, 4);
			Array.Copy(BitConverter.GetBytes(0), 0,
				buffer, offset+4, 4);
			
			int	extent = Width;
			// For WMF the extents are scaled from 96 dpi to the stored dpi: Width 200 at 144 dpi
			// gives 200 * 144 / 96 = 300.
			if(this.FormatCode == 3 && this.dpi != 96)
				extent = (int)(extent * this.dpi / 96f + 0.5);

			Array.Copy(BitConverter.GetBytes(extent), 0,
				buffer, offset+8, 4);
			extent = Height;
			if(this.FormatCode == 3 && this.dpi != 96)
				extent = (int)(extent * this.dpi / 96f + 0.5);

			Array.Copy(BitConverter.GetBytes(extent), 0,
				buffer, offset+12, 4);
			offset += 16;

			// The size is written in 914400 units per inch, taking Width as pixels at 96 dpi: a
			// Width of 96 gives 914400.
			extent = (int)((float) Width / 96 * 914400 + 0.5);
			Array.Copy(BitConverter.GetBytes(extent), 0,
				buffer, offset, 4);
			extent = (int)((float) Height / 96 * 914400 + 0.5);
			Array.Copy(BitConverter.GetBytes(extent), 0,
				buffer, offset+4, 4);
			offset += 8;

			int payloadLength = this.Header.Payload.Length;
			Array.Copy(BitConverter.GetBytes(payloadLength), 0, 
				buffer, offset, 4);
			offset += 4;
			
			buffer[offset] = this.Header.flagsLow;
			buffer[offset+1] = this.Header.flagsHigh;
			offset += 2;
		}
		else
		{
			// The non-extended layout ends with the single trailer byte after the identifier.
			buffer[offset] = this.Header.trailerByte;
			offset ++;
		}
	}

	/// <summary>
	/// Builds the embedded record as one array: an 8-byte header, the same fields WriteHeader
	/// writes after byte 44, then the payload. Its length is TotalLength + 8, that is 8 +
	/// HeaderSize + payload length.
	/// </summary>
	internal byte[] BuildRecord
	{
		get
		{
			byte[]		record = null;
			int	offset;
			uint totalLength = this.Header.TotalLength;

			record	= new byte[totalLength + 8];
			offset	= 0;

			ushort	word = (ushort)((ushort)this.Header.Code << 4);
			Array.Copy(BitConverter.GetBytes(word), 0,
				record, offset, 2);

			word = this.Header.TagValue;
			Array.Copy(BitConverter.GetBytes(word), 0,
				record, offset+2, 2);

			Array.Copy(BitConverter.GetBytes(totalLength), 0,
				record, offset+4, 4);
			
			offset+=8;

			if(this.header.ExtraData != null)
			{
				Array.Copy(this.header.ExtraData, 0,
					record, offset, this.header.ExtraData.Length);
				offset += this.header.ExtraData.Length;
			}

			Array.Copy(this.info.Identifier, 0,
				record, offset, 16);
			offset += 16;

			if(this.Header.IsExtended)
			{
				Array.Copy(BitConverter.GetBytes(this.Header.signature), 0,
					record, offset, 4);

				offset += 4;

				Array.Copy(BitConverter.GetBytes(0), 0,
					record, offset, 4);
				Array.Copy(BitConverter.GetBytes(0), 0,
					record, offset+4, 4);
				
				int	extent = Width;
				if(this.FormatCode == 3 && this.dpi != 96)
					extent = (int)(extent * this.dpi / 96f + 0.5);

				Array.Copy(BitConverter.GetBytes(extent), 0,
					record, offset+8, 4);
				extent = Height;
				if(this.FormatCode == 3 && this.dpi != 96)
					extent = (int)(extent * this.dpi / 96f + 0.5);

				Array.Copy(BitConverter.GetBytes(extent), 0,
					record, offset+12, 4);
				offset += 16;

				extent = (int)((float) Width / 96 * 914400 + 0.5);
				Array.Copy(BitConverter.GetBytes(extent), 0,
					record, offset, 4);
				extent = (int)((float) Height / 96 * 914400 + 0.5);
				Array.Copy(BitConverter.GetBytes(extent), 0,
					record, offset+4, 4);
				offset += 8;

				int payloadLength = this.Header.Payload.Length;
				Array.Copy(BitConverter.GetBytes(payloadLength), 0, 
					record, offset, 4);
				offset += 4;
				
				record[offset] = this.Header.flagsLow;
				record[offset+1] = this.Header.flagsHigh;
				offset += 2;
			}
			else
			{
				record[offset] = this.Header.trailerByte;
				offset ++;
			}

			if(this.Header.Payload != null)
				System.Array.Copy(this.Header.Payload, 0,
					record, offset, this.Header.Payload.Length);

			return record;
		}
	}
	
	/// <summary>
	/// Parses an embedded record as BuildRecord writes it. It replaces the info and header, takes
	/// every byte after the header fields as the payload, and derives the identifier and size from
	/// them.
	/// </summary>
	internal void ReadHeader(byte[] data, int resolution)
	{
		this.dpi = resolution;
		this.info = new PictureData();
		this.header = new ImageHeader(this);

		int						offset	= 0;
		ImageHeader	target = header;
		
		// Drops the low 4 bits of the first word, the inverse of the shift in BuildRecord.
		target.Code = (short) ((ushort)BitConverter.ToUInt16(data,offset)>>4);
		target.TagValue = BitConverter.ToUInt16(data,offset+2);

		// Codes not listed leave FormatCode as it was, 5 on a new file. This must run before
		// IsExtended is read, because IsExtended depends on FormatCode.
		switch(target.Code)
		{
			case 0x046a:
			case 0x046b:
				FormatCode = 5;
				break;

			case 0x03d4:
			case 0x03d5:
				FormatCode = 2;
				break;

			case 0x0216:
			case 0x0217:
				FormatCode = 3;
				break;

			case 0x07A8:
			case 0x07A9:
				FormatCode = 7;
				break;

			case 0x06E8:
			case 0x06E9:
				FormatCode = 6;
				break;

			case 0x0542:
			case 0x0543:
				FormatCode = 4;
				break;
		}

		offset+=8;

		// Within each pair the odd code marks a record with an extra 16-byte block.
		bool hasExtraData = false;
		switch(this.FormatCode)
		{
			case 0x02:
				hasExtraData = (target.Code ^ 0x03d4) == 1;
				break;
			case 0x03:
				hasExtraData = (target.Code ^ 0x0216) == 1;
				break;
			case 0x04:
				hasExtraData = (target.Code ^ 0x0542) == 1;
				break;
			case 0x05:
				hasExtraData = (target.Code ^ 0x046a) == 1;
				break;
			case 0x06:
				hasExtraData = (target.Code ^ 0x06E8) == 1;
				break;
			case 0x07:
				hasExtraData = (target.Code ^ 0x07A8) == 1;
				break;
		}

		if(target.IsExtended)
		{
			if(hasExtraData)
			{
				target.ExtraData = new byte[16];
				Array.Copy(data, offset, target.ExtraData, 0, 16);
				offset += 16;
			}

			// Skips the 16 stored bytes. Info.Identifier is recomputed from the payload below rather
			// than read from here.
			offset += 16;
			
			target.signature	= BitConverter.ToInt32(data, offset);
			offset += 4;

			// Bounding rect
			int boundsWidth = BitConverter.ToInt32(data, offset+8) - BitConverter.ToInt32(data, offset);
			offset += 16;

			// Object size
			Width = (int) ((double)BitConverter.ToInt32(data, offset+0) * (double)resolution / 914400 + 0.5);
			Height = (int) ((double)BitConverter.ToInt32(data, offset+4) * (double)resolution / 914400 + 0.5);
			
			// Recovers the stored dpi from the scaled bounds: a bounds width of 300 over a Width
			// of 200 gives 144.
			if(this.FormatCode == 0x03 && Width != 0)
				this.Dpi = boundsWidth * 96 / Width;
			
			offset += 8;
			// The stored payload length is skipped; the payload length comes from what remains of
			// data.
			offset += 4;

			target.flagsLow =	data[offset];
			target.flagsHigh =	data[offset+1];
			offset += 2;
		}
		else
		{
			if(hasExtraData)
			{
				target.ExtraData = new byte[16];
				Array.Copy(data, offset, target.ExtraData, 0, 16);
				offset += 16;
			}
			
			// The trailer byte follows the 16 identifier bytes, which are skipped.
			target.trailerByte =	data[offset+16];
			offset += 16+1;
		}

		int	payloadLength	= data.Length - offset;
		target.Payload = new byte[payloadLength];
		Array.Copy(data, offset, target.Payload, 0, payloadLength);
		
		byte[] hash = ByteTransformer.TransformBytes(target.Payload);
		this.Info.Identifier	= hash;

		if(!this.Header.IsExtended)
		{
			switch(FormatCode)
			{
				case 0x07:
					// Code 7 payloads are DIBs, whose width and height fields sit at offsets 4 and
					// 8.
					Width = BitConverter.ToInt32(target.Payload, 4);
					Height = BitConverter.ToInt32(target.Payload, 8);
					break;
				default:
					try
					{
						// A failure here is swallowed and leaves Width and Height as they were.
						int[] size = GraphicsHelper.GetImageSize(this.FormatCode == 0xfe, target.Payload, resolution);

						Width = size[0];
						Height = size[1];
					}
					catch
					{}
					break;
			}
		}
	}

	internal ImageHeader Header
	{
		get { return header; }
	}

	/// <summary>
	/// The picture as a file (ExportBytes).
	/// </summary>
	internal byte[] GetExportBytes()
	{
		return ExportBytes;
	}

	internal PictureData Info
	{
		get { return info; }
	}

	/// <summary>
	/// Returns the payload hash, not the image bytes; PictureItem matches it against preset
	/// textures.
	/// </summary>
	internal byte[] Data
	{
		get { return this.info.Identifier; }
	}

	/// <summary>
	/// BumpRevision, BumpSequence and AddReference make the same increment; WriteHeader stores the
	/// count at bytes 32 to 35.
	/// </summary>
	internal void BumpRevision()
	{
		Info.ReferenceCount++;
	}

	internal void BumpSequence()
	{
		Info.ReferenceCount++;
	}

	/// <summary>
	/// One more shape uses this picture: the store entry's reference count goes up.
	/// </summary>
	internal void AddReference()
	{
		Info.ReferenceCount++;
	}

	internal int Width
	{
		get { return width; }
		set { width = value; }
	}

	internal int Height
	{
		get { return height; }
		set { height = value; }
	}

	/// <summary>
	/// Height and Width in pixels, under the names the page setup sizes header pictures by.
	/// </summary>
	internal int GetHeight()
	{
		return Height;
	}

	internal int GetWidth()
	{
		return Width;
	}

	internal int Dpi
	{
		get { return dpi; }
		set { dpi = value; }
	}

	internal byte FormatCode
	{
		get { return formatCode; }
		set { formatCode = value; }
	}
}
}

namespace Pictures2
{


/// <summary>
/// A picture fill. It holds either a loaded ImageFile or a preset DataFormat whose bytes come from
/// TableReader, plus either color settings (TextStyle) or grayscale settings (PlotMetrics), and a
/// quality value.
/// </summary>
[ComVisible(true)]
public class PictureItem : System.Object
{
	private object owner;
	
	private Workbook2 workbook;
	
	private DataFormat format;
	
	internal ImageFile image;

	private object settings;
	
	internal String name;
	
	internal PictureMode surface;

	/// <summary>
	/// Stored as loss percent times 1000.
	/// </summary>
	private int quality;

	internal PictureItem(object owner, Workbook2 workbook)
	{
		name	= "";
		// 100000 is a loss of 100, which Quality reads as 0.
		quality = 100000;
		this.workbook	= workbook;
		this.owner	= owner;

		settings = new TextStyle();
	}

	internal ImageFile Image
	{
		get
		{
			// A preset with no loaded image is parsed from its resource bytes on first use, at the
			// workbook's dpi.
			if(image == null && format != DataFormat.None)
			{
				image = new ImageFile();
				image.ReadHeader(TableReader.GetResourceBytes(this.format), workbook.Worksheets().GetDpi());
			}

			return image;
		}
		set
		{
			// Setting an image first clears the preset, then looks for one that matches the new
			// image.
			image = value;
			format = DataFormat.None;
			if(value != null)
				if(value.Header != null)
				{
					format = DetectFormat(value);
				}
		}
	}

	/// <summary>
	/// Tries the trailer byte first. The default 0xFF, and any value above 23, maps to None; in
	/// that case the payload hash is matched against preset textures.
	/// </summary>
	internal static DataFormat DetectFormat(ImageFile file)
	{
		DataFormat	result	= DataFormat.None;

		if(file.Header != null)
			result = FormatFromCode(file.Header.trailerByte);

		if(result != DataFormat.None)
			return result;

		byte[] data = file.Data;
		if(data != null)
			return EmbeddedData.FindPresetTexture(data);

		return result;
	}

	internal static DataFormat FormatFromCode(byte code)
	{
		switch(code)
		{
		case 0:
			return DataFormat.Preset13;
		case 1:
			return DataFormat.Preset3;
		case 2:
			return DataFormat.Preset5;
		case 3:
			return DataFormat.Preset23;
		case 4:
			return DataFormat.Preset21;
		case 5:
			return DataFormat.Preset12;
		case 6:
			return DataFormat.Preset6;
		case 7:
			return DataFormat.Preset18;
		case 8:
			return DataFormat.Preset8;
		case 9:
			return DataFormat.Preset22;
		case 10:
			return DataFormat.Preset2;
		case 11:
			return DataFormat.Preset7;
		case 12:
			return DataFormat.Preset10;
		case 13:
			return DataFormat.Preset17;
		case 14:
			return DataFormat.Preset14;
		case 15:
			return DataFormat.Preset19;
		case 16:
			return DataFormat.Preset0;
		case 17:
			return DataFormat.Preset15;
		case 18:
			return DataFormat.Preset16;
		case 19:
			return DataFormat.Preset1;
		case 20:
			return DataFormat.Preset4;
		case 21:
			return DataFormat.Preset20;
		case 22:
			return DataFormat.Preset11;
		case 23:
			return DataFormat.Preset9;
		default:
			return DataFormat.None;
		}
	}

	internal byte[] RawData
	{
		get
		{
			// With no image, a preset gives its resource bytes and no preset gives null; a loaded
			// image gives its embedded record.
			if(image == null)
				if(this.format != DataFormat.None)
				return TableReader.GetResourceBytes(this.format);
			else
				return null;
			else
				return image.BuildRecord;
		}
	}

	public DataFormat Format
	{
		get
		{
			return this.format;
		}
		set
		{
			// Dropping the image makes Image reload from the new preset's resource bytes.
			format = value;
			image = null;
		}
	}

	public byte[] ExportBytes
	{
		get
		{
			ImageFile file = Image;
			if(file == null)
				return null;
			else
				return file.ExportBytes;
		}
	}

	public void Load(byte[] data)
	{
		// The stored format is the preset whose hash matches the loaded bytes, or None.
		image = new ImageFile(data, workbook.Worksheets().GetDpi());
		byte[] bytes = image.Data;
		if(bytes != null)
			format = EmbeddedData.FindPresetTexture(bytes);
		else
			format = DataFormat.None;
	}

	/// <summary>
	/// True while the settings object is a PlotMetrics. Switching replaces the settings with a
	/// fresh object, so earlier values are lost. Turning it on does nothing unless the current
	/// settings are a TextStyle.
	/// </summary>
	internal bool UsesGrayscale
	{
		get
		{
			return settings is PlotMetrics;
		}
		set
		{
			if(value)
			{
				if(!(settings is TextStyle))
					return;

				settings = new PlotMetrics();
				return;
			}

			if(settings is PlotMetrics)
				settings = new TextStyle();
		}
	}

	public TextStyle ColorSettings
	{
		get
		{
			if(UsesGrayscale)
				return null;
			else
				return (TextStyle) settings;
		}
		set
		{
			settings = value;
		}
	}

	internal TextStyle GetColorSettings()
	{
		if(UsesGrayscale)

			return null;

		else

			return ((TextStyle) settings);
	}

	public PlotMetrics GrayscaleSettings
	{
		get
		{
			if(UsesGrayscale)

				return (PlotMetrics) settings;

			else

				return null;
		}
		set
		{
			settings = value;
		}
	}

	public AccentKind ColorMode
	{
		get
		{
			if(ColorSettings == null)
				return AccentKind.None;
			else
				return(ColorSettings.GetFontFace());
		}
		set
		{
			// Setting a color value while grayscale is active swaps in a fresh TextStyle first.
			if(ColorSettings == null)
				settings = new TextStyle();

			ColorSettings.SetFontFace(value);
		}
	}

	public double ColorIntensity
	{
		get
		{
			// 100 is returned when no color settings exist.
			if(ColorSettings == null)
				return 100;
			else
				return(ColorSettings.GetScale());
		}
		set
		{
			if(ColorSettings == null)
				settings = new TextStyle();

			ColorSettings.SetScale(value);
		}
	}

	internal int QualityScaled
	{
		get { return quality; }
		set { quality = value; }
	}

	internal int LossPercent
	{
		// Integer division: 25500 reads as 25.
		get { return quality/1000; }
		set { quality = value * 1000; }
	}

	public double Quality
	{
		get
		{
			// For example, a loss of 25 reads as 0.75.
			return Math.Round((100 - LossPercent) / 100.0, 2);
		}
		set
		{
			if(value < 0 || value > 1)
				throw new FormulaException(ErrorCode.ArgumentOutOfRange, "For green");

			// 0.75 gives a loss of 100 - 75 = 25, stored as 25000.
			int loss = 100 - (int)(value * 100);
			LossPercent = loss;
		}
	}

	// The names the fill wrappers use for the same parts.
	internal byte[] GetImageData()
	{
		return ExportBytes;
	}

	internal void SetImageData(byte[] data)
	{
		Load(data);
	}

	internal String TextureName
	{
		get { return name; }
		set { name = value; }
	}

	internal PictureMode PictureMode
	{
		get { return surface; }
		set { surface = value; }
	}

	internal DataFormat GetImageFormat()
	{
		return Format;
	}

	/// <summary>
	/// Quality reads 0 by default, which is an opaque picture: it is the fill's transparency.
	/// </summary>
	internal double GetTransparency()
	{
		return Quality;
	}

	internal void SetTransparency(double value)
	{
		Quality = value;
	}

	internal TextStyle GetTextStyle()
	{
		return GetColorSettings();
	}

	internal void CopyFrom(PictureItem source)
	{
		// The ImageFile is shared, not copied, so both items point at one object. The settings are
		// copied into a fresh object of the same kind.
		image = source.image;
		format = source.format;

		quality = source.quality;

		if(source.settings is PlotMetrics)
		{
			settings = new PlotMetrics();
			((PlotMetrics) settings).CopyFrom(source.GrayscaleSettings);
		}
		else
		{
			settings = new TextStyle();
			((TextStyle) settings).CopyFrom(source.ColorSettings);
		}
	}
}
}
