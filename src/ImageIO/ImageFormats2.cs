/*
 * Detects image formats from their leading bytes, reads each detected kind's pixel size and
 * resolution, wraps raw DIB data into BMP files, and renders or saves System.Drawing images; a
 * second class tests path strings and percent-escapes them. Detection runs a fixed sequence of
 * byte-pattern predicates, and ReadImageInfo switches on the returned kind to pick a header
 * reader. The readers return Metrics.ScaledRect values. When a file gives no resolution they fall
 * back to the shared static DefaultResolution, except the JPEG path, which uses a literal 96. The
 * JPEG reader walks segments and hands two marker types to helpers that advance the same stream,
 * so each helper has to leave the position at its segment's end. UriEscaper decides whether a path
 * needs escaping by checking special characters and % sequences, then replaces each listed
 * character with a %XX form.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

namespace ImageIO
{
    using Graphics = System.Drawing.Graphics;
    using a;
    using ByteUtils;
    using cej;
    using Measurement2;
    using xa;
    /// <summary>
    /// Every member is static apart from the private constructor, and DefaultResolution is the only
    /// state.
    /// </summary>
    internal class ImageFormats2
    {
        private ImageFormats2() => Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();

        /// <summary>
        /// Rewinds to 0, copies up to 64 bytes into a zeroed buffer and rewinds again, so the
        /// stream must be seekable and is left at its start for the caller. A short stream, or a
        /// Read that returns fewer bytes, leaves the tail zero. That keeps every predicate in
        /// bounds, since none reads past byte 44.
        /// </summary>
        public static ImageKind DetectFormatFromStream(Stream stream)
        {
            stream.Position = 0L;
            var header = new byte[64];
            stream.Read(header, 0, header.Length);
            stream.Position = 0L;
            return DetectFormat(header);
        }

        /// <summary>
        /// The predicates run in a fixed order and the first match wins, so moving a check changes
        /// the result for data that matches two patterns. IsIcon and IsPlaceableWmf both map to
        /// Wmf, and IsTiffCompressed maps to Pict. An array too short for the reads a predicate
        /// reaches throws EndOfStreamException from BinaryReader rather than giving Unknown.
        /// </summary>
        public static ImageKind DetectFormat(byte[] data)
        {
            if (IsIcon(data)) return ImageKind.Wmf;
            if (IsPlaceableWmf(data)) return ImageKind.Wmf;
            if (IsEmf(data)) return ImageKind.Emf;
            if (IsJpeg(data)) return ImageKind.Jpeg;
            if (IsPng(data)) return ImageKind.Png;
            if (IsBmp(data)) return ImageKind.Bmp;
            if (IsTiffCompressed(data)) return ImageKind.Pict;
            if (IsGif(data)) return ImageKind.Gif;
            if (IsTiff(data)) return ImageKind.Tiff;
            return ImageKind.Unknown;
        }

        /// <summary>
        /// Kinds with no case, including Unknown, throw InvalidOperationException. Each returned
        /// name comes from a Config2.FeatureFlags.atbh lookup keyed by the number shown.
        /// </summary>
        public static string FormatName(ImageKind kind)
        {
            {
                switch (kind)
                {
                default:
                    throw new InvalidOperationException(Config2.FeatureFlags.atbh(232078));
                case ImageKind.Emf:
                    return Config2.FeatureFlags.atbh(232154);
                case ImageKind.Wmf:
                    return Config2.FeatureFlags.atbh(232164);
                case ImageKind.Pict:
                    return Config2.FeatureFlags.atbh(232174);
                case ImageKind.Jpeg:
                    return Config2.FeatureFlags.atbh(232186);
                case ImageKind.Png:
                    return Config2.FeatureFlags.atbh(232198);
                case ImageKind.Bmp:
                    return Config2.FeatureFlags.atbh(232208);
                case ImageKind.Gif:
                    return Config2.FeatureFlags.atbh(232218);
                case ImageKind.Tiff:
                    return Config2.FeatureFlags.atbh(232228);
                }
            }
        }

        /// <summary>
        /// Compares against each well-known ImageFormat in turn with Equals. A format with no entry
        /// here, such as Icon, gives Unknown.
        /// </summary>
        public static ImageKind FormatFromImageFormat(ImageFormat format)
        {
            if (format.Equals(ImageFormat.Jpeg)) return ImageKind.Jpeg;
            if (format.Equals(ImageFormat.Png)) return ImageKind.Png;
            if (format.Equals(ImageFormat.Emf)) return ImageKind.Emf;
            if (format.Equals(ImageFormat.Wmf)) return ImageKind.Wmf;
            if (format.Equals(ImageFormat.Bmp)) return ImageKind.Bmp;
            if (format.Equals(ImageFormat.Gif)) return ImageKind.Gif;
            if (format.Equals(ImageFormat.Tiff)) return ImageKind.Tiff;
            return ImageKind.Unknown;
        }

        /// <summary>
        /// Detects the kind from the same bytes it then parses, so data that no predicate matches
        /// gets the 100 by 100 default from ReadImageInfo.
        /// </summary>
        public static Metrics.ScaledRect LoadImageInfo(byte[] data) => ReadImageInfo(data, DetectFormat(data));

        /// <summary>
        /// Tiff and Unknown have no reader and fall to a 100 by 100 rectangle at DefaultResolution.
        /// Emf goes to ReadPlaceableWmfInfo, and Wmf goes to ReadMetafileInfo.
        /// </summary>
        public static Metrics.ScaledRect ReadImageInfo(byte[] data, ImageKind kind)
        {
            {
                switch (kind)
                {
                default:
                    return Metrics.ScaledRect.CreateWithDpi(100, 100, ImageFormats2.DefaultResolution, ImageFormats2.DefaultResolution);
                case ImageKind.Emf:
                    return ReadPlaceableWmfInfo(data);
                case ImageKind.Wmf:
                    return ReadMetafileInfo(data);
                case ImageKind.Pict:
                    return ReadBoundsInfo(data);
                case ImageKind.Jpeg:
                    return ReadJpegInfo(data);
                case ImageKind.Png:
                    return ReadPngInfo(data);
                case ImageKind.Bmp:
                    return ReadBmpInfo(data);
                case ImageKind.Gif:
                    return ReadGifInfo(data);
                }
            }
        }

        /// <summary>
        /// Reads the first two bytes as a little-endian Int16 and accepts 18761 or 19789. The value
        /// 19789 is also the big-endian flag tested in ReadExifResolution.
        /// </summary>
        public static bool IsTiff(byte[] data)
        {
            using (MemoryStream stream = new MemoryStream(data))
            {
                var reader = new BinaryReader(stream);
                var byteOrder = (int)reader.ReadInt16();
                return byteOrder == 18761 || byteOrder == 19789;
            }
        }

        /// <summary>
        /// Only the first two bytes are examined: as a little-endian UInt16 they must equal 55551.
        /// Nothing after them is checked.
        /// </summary>
        public static bool IsJpeg(byte[] data)
        {
            using (MemoryStream stream = new MemoryStream(data))
            {
                var reader = new BinaryReader(stream);
                uint signature = reader.ReadUInt16();
                if (signature != 55551U) return false;
                return true;
            }
        }

        /// <summary>
        /// Two little-endian UInt32 reads cover the first eight bytes, and both must match. When
        /// the first fails, the second is never read.
        /// </summary>
        public static bool IsPng(byte[] data)
        {
            using (MemoryStream stream = new MemoryStream(data))
            {
                var reader = new BinaryReader(stream);
                uint signature = reader.ReadUInt32();
                if (signature != 1196314761U) return false;
                uint trailer = reader.ReadUInt32();
                if (trailer != 169478669U) return false;
                return true;
            }
        }

        /// <summary>
        /// Walks the fixed header fields in order and rejects at the first mismatch. A zero file
        /// size skips the offset test; otherwise an offset past the size fails, for example size
        /// 100 with offset 120. A header size of 12 consumes one UInt32 for the dimensions, 16 or
        /// more consumes two Int32 fields, and any other value fails. Planes must be 1, and the bit
        /// count must be one of six values.
        /// </summary>
        public static bool IsBmp(byte[] data)
        {
            using (var stream = new MemoryStream(data))
            {
                var reader = new BinaryReader(stream);
                uint signature = reader.ReadUInt16();
                if (signature != 19778U) return false;
                uint fileSize = reader.ReadUInt32();
                reader.ReadUInt32();
                uint pixelOffset = reader.ReadUInt32();
                if (fileSize != 0U && pixelOffset > fileSize) return false;
                uint headerSize = reader.ReadUInt32();
                bool isCoreHeader;
                if (!(isCoreHeader = headerSize == 12U) && headerSize < 16U) return false;
                if (isCoreHeader) reader.ReadUInt32();
                else
                {
                    reader.ReadInt32();
                    reader.ReadInt32();
                }

                uint planes = reader.ReadUInt16();
                if (planes != 1U) return false;
                uint bitCount = reader.ReadUInt16();
                switch (bitCount)
                {
                case 1U:
                case 4U:
                case 8U:
                case 16U:
                case 24U:
                case 32U:
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Masking the little-endian Int32 with 16777215 keeps only bytes 0 to 2. The fourth byte
        /// is read but ignored, yet the data still needs at least four bytes.
        /// </summary>
        public static bool IsGif(byte[] data)
        {
            using (MemoryStream stream = new MemoryStream(data))
            {
                var reader = new BinaryReader(stream);
                var signature = reader.ReadInt32() & 16777215;
                return signature == 4606279;
            }
        }

        /// <summary>
        /// Ignores bytes 0 to 9 and passes bytes 10 and 11 through SwapUInt16. A result of 273
        /// matches at once, while 17 also needs the swapped bytes 12 and 13 to equal 767. Because
        /// the leading bytes are never checked, its place in DetectFormat's order decides which
        /// formats take precedence over it.
        /// </summary>
        public static bool IsTiffCompressed(byte[] data)
        {
            using (MemoryStream stream = new MemoryStream(data))
            {
                var reader = new BinaryReader(stream);
                reader.ReadUInt16();
                reader.ReadUInt16();
                reader.ReadUInt16();
                reader.ReadUInt16();
                reader.ReadUInt16();
                var version = ConversionHelper.SwapUInt16(reader.ReadUInt16());
                if (version == 273) return true;
                if (version == 17)
                {
                    var versionExtension = ConversionHelper.SwapUInt16(reader.ReadUInt16());
                    if (versionExtension == 767) return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Accepts a first Int16 of 0 or 1 followed by 9, then skips twelve bytes and requires the
        /// Int16 at offset 16 to be zero. Any other first value returns after only two bytes.
        /// DetectFormat reports a match as Wmf.
        /// </summary>
        public static bool IsIcon(byte[] data)
        {
            using (MemoryStream stream = new MemoryStream(data))
            {
                var reader = new BinaryReader(stream);
                var kind = reader.ReadInt16();
                switch (kind)
                {
                case 0:
                case 1:
                    var headerWords = reader.ReadInt16();
                    if (headerWords != 9) return false;
                    reader.ReadInt16();
                    reader.ReadInt32();
                    reader.ReadInt16();
                    reader.ReadInt32();
                    var reserved = reader.ReadInt16();
                    if (reserved != 0) return false;
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// The first UInt32 must equal 2596720087 and the next Int16 must be zero, so a match reads
        /// six bytes.
        /// </summary>
        public static bool IsPlaceableWmf(byte[] data)
        {
            using (MemoryStream stream = new MemoryStream(data))
            {
                var reader = new BinaryReader(stream);
                uint signature = reader.ReadUInt32();
                if (signature != 2596720087U) return false;
                var handle = (int)reader.ReadInt16();
                if (handle != 0) return false;
                return true;
            }
        }

        /// <summary>
        /// The UInt32 at offset 0 must be 1 and the one at offset 40 must equal 1179469088. The
        /// seek skips the bytes in between unchecked, so once the first test passes the data needs
        /// 44 bytes.
        /// </summary>
        public static bool IsEmf(byte[] data)
        {
            using (MemoryStream stream = new MemoryStream(data))
            {
                var reader = new BinaryReader(stream);
                uint recordType = reader.ReadUInt32();
                if (recordType != 1U) return false;
                reader.BaseStream.Position = 40L;
                uint signature = reader.ReadUInt32();
                if (signature != 1179469088U) return false;
                return true;
            }
        }

        /// <summary>
        /// Returns None for data IsEmf rejects. Otherwise the UInt32 at offset 4 is used as an
        /// absolute position to jump to, and only a record type of 70 there is examined further.
        /// The code skips two Int32 fields and compares the third to 726027589; on a match the next
        /// UInt16 must be 16385. Bit 0 of the UInt16 after that picks EmfPlusDual over EmfPlusOnly;
        /// for example, flags 3 has bit 0 set. Every failed test gives EmfOnly.
        /// </summary>
        public static MeasurementUnit ClassifyEmfSignature(byte[] data)
        {
            if (IsEmf(data))
            {
                using (MemoryStream stream = new MemoryStream(data))
                {
                    var reader = new BinaryReader(stream);
                    reader.ReadUInt32();
                    uint headerSize = reader.ReadUInt32();
                    reader.BaseStream.Position = headerSize;
                    uint recordType = reader.ReadUInt32();
                    if (recordType != 70U) return MeasurementUnit.EmfOnly;
                    reader.ReadInt32();
                    reader.ReadInt32();
                    var identifier = reader.ReadInt32();
                    if (identifier == 726027589)
                    {
                        var plusRecordType = reader.ReadUInt16();
                        if (plusRecordType != 16385) return MeasurementUnit.EmfOnly;
                        var flags = reader.ReadUInt16();
                        if ((flags & 1) == 1) return MeasurementUnit.EmfPlusDual;
                        return MeasurementUnit.EmfPlusOnly;
                    }

                    return MeasurementUnit.EmfOnly;
                }
            }

            return MeasurementUnit.None;
        }

        /// <summary>
        /// Treats the whole array as a DIB starting at position 0 and puts a 14-byte file header in
        /// front of it.
        /// </summary>
        public static byte[] WrapAsBmpFile(byte[] data)
        {
            using (MemoryStream stream = new MemoryStream(data))
            {
                var reader = new BinaryReader(stream);
                return BuildBmpFile(reader, data.Length);
            }
        }

        /// <summary>
        /// Copies length bytes from the reader's current position into a buffer 14 bytes longer,
        /// placed after a file header. For example, length 1000 gives a 1014-byte buffer with
        /// FileSize 1014. PixelOffset is 54, which is 14 plus 40, plus the color table size from
        /// the parsed header. If the stream holds fewer than length bytes, the rest of the buffer
        /// stays zero.
        /// </summary>
        private static byte[] BuildBmpFile(BinaryReader reader, int length)
        {
            var start = (int)reader.BaseStream.Position;
            var dibHeader = new DibHeaderReader();
            dibHeader.Read(reader);
            // Rewind so the DIB header that Read just consumed is copied into the output after the
            // 14-byte file header.
            reader.BaseStream.Position = start;
            var buffer = new byte[14 + length];
            using (MemoryStream output = new MemoryStream(buffer))
            {
                var writer = new BinaryWriter(output);
                var fileHeader = new BmpFileHeader();
                fileHeader.FileSize = (uint)(14 + length);
                fileHeader.PixelOffset = (uint)(54 + dibHeader.GetColorTableSize());
                fileHeader.Write(writer);
                // Flush pushes the header into the array before the DIB bytes are read in at
                // offset 14, directly after it.
                writer.Flush();
                reader.Read(buffer, 14, length);
                return buffer;
            }
        }

        /// <summary>
        /// Rebuilds a BMP from a DIB whose pixels start pixelOffset bytes after the header's start.
        /// The output is the file header, the header as rewritten by dibHeader.Write, the palette,
        /// then pixelLength pixel bytes. Any bytes between the palette's end and start +
        /// pixelOffset are not copied. For example, a 1024-byte palette gives headerLength 1064,
        /// PixelOffset 1078 and a buffer of 1078 + pixelLength bytes.
        /// </summary>
        public static byte[] ReadDibWithPadding(BinaryReader reader, int pixelOffset, int pixelLength)
        {
            var start = (int)reader.BaseStream.Position;
            var dibHeader = new DibHeaderReader();
            dibHeader.Read(reader);
            var paletteLength = dibHeader.GetColorTableSize();
            // Rejects a negative palette size, or one larger than the bytes left after the header,
            // before ReadBytes allocates it.
            if (paletteLength < 0 || paletteLength > reader.BaseStream.Length - reader.BaseStream.Position) throw new InvalidDataException();
            var headerLength = 40 + paletteLength;
            // The sum starts from 14L, so it is computed in long and compared with int.MaxValue
            // before the int-sized buffer is allocated. Negative offsets or lengths also fail
            // here.
            if (pixelOffset < 0 || pixelLength < 0 || 14L + headerLength + pixelLength > int.MaxValue) throw new InvalidDataException();
            var palette = reader.ReadBytes(paletteLength);
            // pixelOffset counts from where the header began, not from the position after the
            // palette.
            reader.BaseStream.Position = start + pixelOffset;
            var buffer = new byte[14 + headerLength + pixelLength];
            using (var output = new MemoryStream(buffer))
            {
                var writer = new BinaryWriter(output);
                var fileHeader = new BmpFileHeader();
                fileHeader.FileSize = (uint)(14 + headerLength + pixelLength);
                fileHeader.PixelOffset = (uint)(14 + headerLength);
                fileHeader.Write(writer);
                dibHeader.Write(writer);
                writer.Write(palette);
                writer.Flush();
                // Pixels land directly after the palette; if the stream ends early, the remaining
                // bytes stay zero.
                reader.Read(buffer, 14 + headerLength, pixelLength);
                return buffer;
            }
        }

        /// <summary>
        /// The MemoryStream is left open because an image from Image.FromStream needs its stream
        /// for its lifetime. Unlike TryLoadBitmapWithPadding, a DIB that cannot be decoded makes
        /// FromStream throw.
        /// </summary>
        public static Bitmap LoadBitmapFromDib(BinaryReader reader, int length)
        {
            var stream = new MemoryStream(BuildBmpFile(reader, length));
            return (Bitmap)Image.FromStream(stream);
        }

        /// <summary>
        /// Only decoding failures are swallowed into a null result. InvalidDataException from
        /// ReadDibWithPadding still propagates, because that call is outside the try.
        /// </summary>
        public static Bitmap TryLoadBitmapWithPadding(BinaryReader reader, int pixelOffset, int pixelLength)
        {
            var stream = new MemoryStream(ReadDibWithPadding(reader, pixelOffset, pixelLength));
            Bitmap bitmap = null;
            try
            {
                bitmap = (Bitmap)Image.FromStream(stream);
            }
            catch
            {
            }

            return bitmap;
        }

        /// <summary>
        /// Skips the 14-byte file header and reads the DIB header. Pixels per meter are divided by
        /// 39.37007874015748, the number of inches in a meter, so 3780 gives about 96.01 dpi. A
        /// zero on either axis falls back to DefaultResolution for that axis.
        /// </summary>
        public static Metrics.ScaledRect ReadBmpInfo(byte[] data)
        {
            using (MemoryStream stream = new MemoryStream(data))
            {
                stream.Position = 14L;
                var reader = new BinaryReader(stream);
                var dibHeader = new DibHeaderReader();
                dibHeader.Read(reader);
                var info = Metrics.ScaledRect.CreateWithDpi(dibHeader.Width, dibHeader.Height, dibHeader.XPelsPerMeter / 39.37007874015748d, dibHeader.YPelsPerMeter / 39.37007874015748d);
                if (info.HorizontalDpi() == 0.0) info.SetHorizontalDpi(ImageFormats2.DefaultResolution);
                if (info.VerticalDpi() == 0.0) info.SetVerticalDpi(ImageFormats2.DefaultResolution);
                return info;
            }
        }

        /// <summary>
        /// Width and height are the little-endian UInt16 values at offsets 6 and 8. No resolution
        /// is read, so both axes use DefaultResolution.
        /// </summary>
        public static Metrics.ScaledRect ReadGifInfo(byte[] data)
        {
            using (MemoryStream stream = new MemoryStream(data))
            {
                stream.Position = 6L;
                var reader = new BinaryReader(stream);
                var width = reader.ReadUInt16();
                var height = reader.ReadUInt16();
                return Metrics.ScaledRect.CreateWithDpi(width, height, ImageFormats2.DefaultResolution, ImageFormats2.DefaultResolution);
            }
        }

        /// <summary>
        /// Starts after the 8 bytes IsPng checks and walks chunks. Each chunk is a big-endian
        /// length, a four-character type, the data and four more bytes, so skipping chunkLength + 4
        /// after the type reaches the next chunk; length 13, for example, skips 17 bytes. The walk
        /// ends at the end of the data, when a skip would pass the end, or after either of two
        /// terminating chunk types. Fields not found keep their values from CreateDefault.
        /// </summary>
        public static Metrics.ScaledRect ReadPngInfo(byte[] data)
        {
            var info = Metrics.ScaledRect.CreateDefault();
            using (MemoryStream stream = new MemoryStream(data))
            {
                var reader = new ByteReader(stream);
                stream.Position = 8L;
                var done = false;
                while (!done)
                {
                    if (stream.Position >= stream.Length) break;
                    var chunkLength = reader.ReadUInt32BigEndian();
                    var chunkType = new string(reader.ReadAsciiChars(4));
                    if (chunkType == Config2.FeatureFlags.atbh(232238))
                    {
                        info.SetWidth(reader.ReadInt32BigEndian());
                        info.SetHeight(reader.ReadInt32BigEndian());
                        // Seeks back over the 8 bytes just read, so the shared chunkLength + 4
                        // skip below still lands on the next chunk.
                        stream.Seek(-8L, SeekOrigin.Current);
                    }
                    else if (chunkType == Config2.FeatureFlags.atbh(232250))
                    {
                        var pixelsPerUnitX = reader.ReadUInt32BigEndian();
                        var pixelsPerUnitY = reader.ReadUInt32BigEndian();
                        var unit = reader.ReadByte();
                        // Only unit value 1 is converted, by dividing pixels per meter by 39.37;
                        // for example, 2835 gives about 72.0 dpi. Any other unit keeps the
                        // defaults.
                        if (unit == 1)
                        {
                            info.SetHorizontalDpi(pixelsPerUnitX / 39.37007874015748);
                            info.SetVerticalDpi(pixelsPerUnitY / 39.37007874015748);
                        }

                        // The walk ends with this chunk: the skip below still runs, but the loop
                        // exits right after it.
                        done = true;
                    }
                    else if (chunkType == Config2.FeatureFlags.atbh(232262))
                    {
                        done = true;
                    }

                    // The comparison is done in long against the bytes remaining, so a length near
                    // uint.MaxValue ends the walk instead of seeking past the end.
                    if (chunkLength + 4L > stream.Length - stream.Position) break;
                    stream.Seek(chunkLength + 4L, SeekOrigin.Current);
                }

                return info;
            }
        }

        /// <summary>
        /// Skips the first two bytes, then reads markers and either handles or skips segments until
        /// a marker ends the loop. (marker &amp; 65520) == 65472 holds for markers 65472 to 65487.
        /// Of those, 65476 and 65484 keep the loop going, so the other fourteen stop it. From the
        /// stopping marker the code skips three bytes and reads height, then width, as big-endian
        /// UInt16 values. A missing resolution becomes a literal 96, not DefaultResolution.
        /// </summary>
        public static Metrics.ScaledRect ReadJpegInfo(byte[] data)
        {
            using (MemoryStream stream = new MemoryStream(data))
            {
                var info = Metrics.ScaledRect.CreateDefault();
                var reader = new ByteReader(stream);
                reader.ReadUInt16BigEndian();
                var marker = reader.ReadUInt16BigEndian();
                while ((marker & 65520) != 65472 || marker == 65476 || marker == 65484)
                {
                    // When no helper handled the marker, the big-endian length, which counts its
                    // own two bytes, drives the skip; for example, length 16 skips 14 more bytes.
                    if (!ReadJpegSegment(marker, reader, info))
                    {
                        var segmentLength = reader.ReadUInt16BigEndian();
                        stream.Seek(segmentLength - 2, SeekOrigin.Current);
                    }

                    marker = reader.ReadUInt16BigEndian();
                }

                if (info.HorizontalDpi() == 0.0) info.SetHorizontalDpi(96.0);
                if (info.VerticalDpi() == 0.0) info.SetVerticalDpi(96.0);
                stream.Seek(3L, SeekOrigin.Current);
                info.SetHeight(reader.ReadUInt16BigEndian());
                info.SetWidth(reader.ReadUInt16BigEndian());
                return info;
            }
        }

        /// <summary>
        /// Sends 65504 to ReadJfifDensity and 65505 to ReadExifResolution and returns true for
        /// both. That tells ReadJpegInfo not to skip the segment itself, so the helper alone
        /// decides where the next marker is read.
        /// </summary>
        private static bool ReadJpegSegment(ushort marker, ByteReader reader, Metrics.ScaledRect info)
        {
            if (marker == 65504)
            {
                ReadJfifDensity(reader, info);
                return true;
            }

            if (marker == 65505)
            {
                ReadExifResolution(reader, info);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns without reading when atbg(7764) is true. Otherwise it reads the length, skips 7
        /// bytes, then reads a unit byte and two big-endian densities: 14 bytes counting the
        /// length, so seeking by segmentLength - 14 reaches the segment end. Units 1 are used as
        /// dpi and units 2 are multiplied by 2.54, so 118 becomes 299.72. Units 0 or any other
        /// value change nothing before the 96 fallback.
        /// </summary>
        private static void ReadJfifDensity(ByteReader reader, Metrics.ScaledRect info)
        {
            if (Config2.FeatureFlags.atbg(7764)) return;
            var segmentLength = reader.ReadUInt16BigEndian();
            reader.GetStream().Seek(7L, SeekOrigin.Current);
            var units = reader.ReadByte();
            var densityX = reader.ReadUInt16BigEndian();
            var densityY = reader.ReadUInt16BigEndian();
            switch (units)
            {
            case 1:
                info.SetHorizontalDpi(densityX);
                info.SetVerticalDpi(densityY);
                break;
            case 2:
                info.SetHorizontalDpi(densityX * 2.54);
                info.SetVerticalDpi(densityY * 2.54);
                break;
            case 0:
                break;
            }

            if (info.HorizontalDpi() == 0.0) info.SetHorizontalDpi(96.0);
            if (info.VerticalDpi() == 0.0) info.SetVerticalDpi(96.0);
            reader.GetStream().Seek(segmentLength - 14, SeekOrigin.Current);
        }

        /// <summary>
        /// Does anything only when atbg(7768) is true. After checking a six-character identifier
        /// prefix, it reads a byte-order value (19789 means big-endian), an ignored UInt16 and the
        /// UInt32 offset of the entry list. Seeking by ifdOffset - 8 reaches tiffStart + ifdOffset
        /// when those three reads took 8 bytes. Whatever it finds, it finishes at segmentStart +
        /// segmentLength, the same end ReadJpegInfo's own skip would reach.
        /// </summary>
        private static void ReadExifResolution(ByteReader reader, Metrics.ScaledRect info)
        {
            if (Config2.FeatureFlags.atbg(7768))
            {
                var segmentStart = reader.GetStream().Position;
                var segmentLength = reader.ReadUInt16BigEndian();
                var identifier = new string(reader.ReadAsciiChars(6));
                if (identifier.StartsWith(Config2.FeatureFlags.atbh(232274)))
                {
                    long tiffStart = reader.GetStream().Position;
                    var byteOrder = reader.ReadByteOrderMark();
                    var bigEndian = byteOrder == 19789;
                    ReadUInt16Ordered(reader, bigEndian);
                    var ifdOffset = ReadUInt32Ordered(reader, bigEndian);
                    // An offset below 8 would point back before the current position. HasBytes
                    // confirms the two bytes of the entry count exist.
                    if (ifdOffset >= 8U && HasBytes(reader, tiffStart + ifdOffset, 2L))
                    {
                        reader.GetStream().Seek(ifdOffset - 8L, SeekOrigin.Current);
                        var entryCount = ReadUInt16Ordered(reader, bigEndian);
                        // Each entry is four reads of 2 + 2 + 4 + 4 = 12 bytes in the file's byte
                        // order, and only tags 282 and 283 are used. Their last field is an offset
                        // from tiffStart to an 8-byte value that HasBytes checks first; for
                        // example, valueOffset 100 reads tiffStart + 100 through tiffStart + 107.
                        for (var entry = 0; entry < entryCount; entry++)
                        {
                            var tag = ReadUInt16Ordered(reader, bigEndian);
                            ReadUInt16Ordered(reader, bigEndian);
                            ReadUInt32Ordered(reader, bigEndian);
                            var valueOffset = ReadUInt32Ordered(reader, bigEndian);
                            if (tag == 282 && HasBytes(reader, tiffStart + valueOffset, 8L)) info.SetHorizontalDpi(ReadRational(reader, tiffStart + valueOffset, bigEndian));
                            if (tag == 283 && HasBytes(reader, tiffStart + valueOffset, 8L)) info.SetVerticalDpi(ReadRational(reader, tiffStart + valueOffset, bigEndian));
                        }
                    }
                }

                reader.GetStream().Position = segmentStart + segmentLength;
            }
        }

        /// <summary>
        /// True when count bytes starting at the absolute offset lie inside the stream. In a
        /// 96-byte stream, offset 88 with count 8 passes and offset 89 fails.
        /// </summary>
        private static bool HasBytes(ByteReader reader, long offset, long count) => offset >= 0 && offset + count <= reader.GetStream().Length;

        /// <summary>
        /// Saves and restores the position so the caller's entry loop carries on where it was. The
        /// two UInt32 values are divided as doubles, so 300 over 1 gives 300.0, and a zero
        /// denominator yields infinity or NaN rather than an exception.
        /// </summary>
        private static double ReadRational(ByteReader reader, long offset, bool bigEndian)
        {
            var position = reader.GetStream().Position;
            reader.GetStream().Position = offset;
            var numerator = ReadUInt32Ordered(reader, bigEndian);
            var denominator = ReadUInt32Ordered(reader, bigEndian);
            reader.GetStream().Position = position;
            return (double)numerator / denominator;
        }

        /// <summary>
        /// SwapUInt16 is applied only for little-endian data. afps values are returned unchanged when
        /// bigEndian is true.
        /// </summary>
        private static ushort ReadUInt16Ordered(ByteReader reader, bool bigEndian)
        {
            var value = reader.ReadUInt16BigEndian();
            if (!bigEndian) value = ConversionHelper.SwapUInt16(value);
            return value;
        }

        /// <summary>
        /// Same rule as ReadUInt16Ordered for four bytes: read big-endian, then pass through
        /// SwapUInt32 when the data is little-endian.
        /// </summary>
        private static uint ReadUInt32Ordered(ByteReader reader, bool bigEndian)
        {
            var value = reader.ReadUInt32BigEndian();
            if (!bigEndian) value = ConversionHelper.SwapUInt32(value);
            return value;
        }

        /// <summary>
        /// Data matching the icon pattern is read by IconImageReader. Placeable data takes its
        /// bounds and units per inch from WmfHeader, and falls back to ReadIconInfo only when width
        /// and height are both zero or negative; one positive dimension keeps the bounds. Data
        /// matching neither pattern throws.
        /// </summary>
        public static Metrics.ScaledRect ReadMetafileInfo(byte[] data)
        {
            if (IsIcon(data)) return ReadIconInfo(data);
            if (IsPlaceableWmf(data))
            {
                using (var ms = new MemoryStream(data))
                {
                    var reader = new BinaryReader(ms);
                    var head = new WmfHeader();
                    head.Read(reader);
                    var cro = Metrics.ScaledRect.CreateFromBounds(head.GetBounds().Left, head.GetBounds().Top, head.GetBounds().Right, head.GetBounds().Bottom, head.GetUnitsPerInch(), head.GetUnitsPerInch());
                    if (cro.Width() <= 0 && cro.Height() <= 0)
                        return ReadIconInfo(data);
                    return cro;
                }
            }

            throw new InvalidOperationException(Config2.FeatureFlags.atbh(232286));
        }

        /// <summary>
        /// The int casts truncate width and height, so 31.9 becomes 31. The resolutions pass
        /// through unchanged.
        /// </summary>
        private static Metrics.ScaledRect ReadIconInfo(byte[] data)
        {
            var iconReader = new IconImageReader(data);
            return Metrics.ScaledRect.CreateWithDpi((int)iconReader.GetSize().Width, (int)iconReader.GetSize().Height, iconReader.GetDpiX(), iconReader.GetDpiY());
        }

        /// <summary>
        /// Each bound is rounded up with Math.Ceiling before the int cast, so 10.2 becomes 11 and
        /// -3.7 becomes -3.
        /// </summary>
        public static Metrics.ScaledRect ReadPlaceableWmfInfo(byte[] data)
        {
            using (var stream = new MemoryStream(data))
            {
                var reader = new BinaryReader(stream);
                var header = new PlaceableWmfHeader();
                header.Read(reader);
                int left = (int)Math.Ceiling(header.GetBounds().Left);
                int top = (int)Math.Ceiling(header.GetBounds().Top);
                int right = (int)Math.Ceiling(header.GetBounds().Right);
                int bottom = (int)Math.Ceiling(header.GetBounds().Bottom);
                return Metrics.ScaledRect.CreateFromBounds(left, top, right, bottom, header.GetHorizontalDpi(), header.GetVerticalDpi());
            }
        }

        /// <summary>
        /// The first UInt16 is skipped. Width and height are the differences right - left and
        /// bottom - top passed through PointsToRoundedEmu, and the raw bounds are passed alongside
        /// them.
        /// </summary>
        public static Metrics.ScaledRect ReadBoundsInfo(byte[] data)
        {
            using (var stream = new MemoryStream(data))
            {
                var reader = new BinaryReader(stream);
                reader.ReadUInt16();
                // The fields come in the order top, left, bottom, right, each passed through SwapUInt16.
                int top = ConversionHelper.SwapUInt16(reader.ReadUInt16());
                int left = ConversionHelper.SwapUInt16(reader.ReadUInt16());
                int bottom = ConversionHelper.SwapUInt16(reader.ReadUInt16());
                int right = ConversionHelper.SwapUInt16(reader.ReadUInt16());
                var width = UnitConverter.PointsToRoundedEmu(right - left);
                var height = UnitConverter.PointsToRoundedEmu(bottom - top);
                return Metrics.ScaledRect.CreateFromBoundsScaled(left, top, right, bottom, width, height);
            }
        }

        /// <summary>
        /// Creates a 32-bit ARGB bitmap stamped with DefaultResolution. The copy helpers overwrite
        /// that with the source's resolution.
        /// </summary>
        public static Bitmap CreateBitmap32(int width, int height)
        {
            var bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            bitmap.SetResolution(ImageFormats2.DefaultResolution, ImageFormats2.DefaultResolution);
            return bitmap;
        }

        /// <summary>
        /// Flattens the image onto white: the copy is cleared to white before drawing, so
        /// transparent source pixels come out white. The source's resolution is copied first, which
        /// keeps DrawImage(source, 0, 0), a call that scales by resolution, at one source pixel per
        /// copy pixel.
        /// </summary>
        internal static Bitmap CloneAsBitmap(Bitmap source)
        {
            var copy = CreateBitmap32(source.Width, source.Height);
            copy.SetResolution(source.HorizontalResolution, source.VerticalResolution);
            var graphics = Graphics.FromImage(copy);
            graphics.Clear(Color.White);
            graphics.DrawImage(source, 0, 0);
            return copy;
        }

        /// <summary>
        /// Flattens onto white the same way as CloneAsBitmap, then saves as BMP. The temporary
        /// bitmap and Graphics are disposed before returning, and the output stream is left open
        /// for the caller.
        /// </summary>
        [Markup2.FlagAttribute(true)]
        internal static void SaveAsBmp(Image image, Stream output)
        {
            using (var bitmap = CreateBitmap32(image.Width, image.Height))
            {
                bitmap.SetResolution(image.HorizontalResolution, image.VerticalResolution);
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(Color.White);
                    graphics.DrawImage(image, 0, 0);
                }

                bitmap.Save(output, ImageFormat.Bmp);
            }
        }

        /// <summary>
        /// No Clear is done, so pixels the image does not cover stay transparent in the PNG. The
        /// save runs while the Graphics is still open, inside its using block.
        /// </summary>
        [Markup2.FlagAttribute(true)]
        internal static void SaveAsPng(Image image, Stream output)
        {
            using (var bitmap = CreateBitmap32(image.Width, image.Height))
            {
                bitmap.MakeTransparent();
                bitmap.SetResolution(image.HorizontalResolution, image.VerticalResolution);
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    graphics.DrawImage(image, 0, 0);
                    bitmap.Save(output, ImageFormat.Png);
                }
            }
        }

        /// <summary>
        /// Linear search over the installed encoders using an exact, case-sensitive string
        /// comparison. The first match wins, and null means no encoder has that MIME type.
        /// </summary>
        public static ImageCodecInfo FindEncoder(string mimeType)
        {
            var encoders = ImageCodecInfo.GetImageEncoders();
            for (var index = 0; index < encoders.Length; index++)
            {
                if (encoders[index].MimeType == mimeType) return encoders[index];
            }

            return null;
        }

        /// <summary>
        /// Passes a single quality parameter, as a long. The MIME type comes from an atbh lookup,
        /// and whatever FindEncoder returns, null included, goes straight to Image.Save.
        /// </summary>
        [Markup2.FlagAttribute(true)]
        public static void SaveAsJpeg(Image image, Stream output, long quality)
        {
            var qualityParameter = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
            var codec = FindEncoder(Config2.FeatureFlags.atbh(232334));
            var parameters = new EncoderParameters(1);
            parameters.Param[0] = qualityParameter;
            image.Save(output, codec, parameters);
        }

        /// <summary>
        /// Same white flattening and resolution copy as CloneAsBitmap, but returned as an Image and
        /// drawn through the Point overload.
        /// </summary>
        public static Image CloneAsImage(Image source)
        {
            var copy = CreateBitmap32(source.Width, source.Height);
            copy.SetResolution(source.HorizontalResolution, source.VerticalResolution);
            var graphics = Graphics.FromImage(copy);
            graphics.Clear(Color.White);
            graphics.DrawImage(source, new Point(0, 0));
            return copy;
        }

        /// <summary>
        /// The result keeps the source's width and height; scale only selects the rendering
        /// quality. Unless atbg(7772) is true, scale is clamped to the range 0.5 to 1: 0.3 becomes
        /// 0.5 and uses nearest-neighbor, 2 becomes 1 and uses bicubic, and 0.75 stays and uses
        /// bilinear. The 24-bit target has no alpha channel. The source is disposed before
        /// returning, so callers hand over ownership and get a new bitmap back.
        /// </summary>
        public static Bitmap ResizeBitmap(Bitmap source, double scale)
        {
            Bitmap resized = null;
            Graphics graphics = null;
            if (!Config2.FeatureFlags.atbg(7772))
            {
                scale = scale > 1d ? 1d : scale;
                scale = scale < 0.5 ? 0.5 : scale;
                resized = new Bitmap(source.Width, source.Height, PixelFormat.Format24bppRgb);
                graphics = Graphics.FromImage(resized);
            }

            if (scale == 0.5)
            {
                graphics.CompositingQuality = CompositingQuality.HighSpeed;
                graphics.SmoothingMode = SmoothingMode.HighSpeed;
                graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
            }
            else if (scale == 1d)
            {
                graphics.CompositingQuality = CompositingQuality.HighQuality;
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            }
            else
            {
                graphics.CompositingQuality = CompositingQuality.HighQuality;
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                graphics.InterpolationMode = InterpolationMode.HighQualityBilinear;
            }

            var bounds = new Rectangle(0, 0, source.Width, source.Height);
            graphics.DrawImage(source, bounds);
            // Copies the result before disposing graphics and resized, since the returned bitmap
            // has to outlive both.
            var result = new Bitmap(resized);
            graphics.Dispose();
            resized.Dispose();
            source.Dispose();
            return result;
        }

        /// <summary>
        /// Unlike CreateBitmap32, no resolution is set, so the bitmap keeps whatever its
        /// constructor gives it.
        /// </summary>
        public static Bitmap NewBitmap32(int width, int height) => new Bitmap(width, height, PixelFormat.Format32bppArgb);

        /// <summary>
        /// Shared, writable fallback resolution used by the readers and CreateBitmap32. The static
        /// constructor sets it to 96, and any later write changes every fallback that follows.
        /// </summary>
        public static float DefaultResolution;

        static ImageFormats2()
        {
            Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
            DefaultResolution = 96f;
        }
    }
}

namespace UriPaths
{
    using ByteUtils;
    /// <summary>
    /// Only static helpers. HexDigits is the single field and is filled once, in the static
    /// constructor.
    /// </summary>
    internal class UriEscaper
    {
        /// <summary>
        /// Uppercase digits indexed by nibble value, so escapes come out in uppercase; for example,
        /// 10 maps to 'A'.
        /// </summary>
        private static readonly char[] HexDigits;

        private UriEscaper() => Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();

        /// <summary>
        /// The test is greater than 0, not 0 or more, so a match at the very start of the path does
        /// not count.
        /// </summary>
        public static bool ContainsScheme(string path) => path.IndexOf(Config2.FeatureFlags.atbh(232358)) > 0;

        /// <summary>
        /// True for a drive path; otherwise the UNC test decides.
        /// </summary>
        public static bool IsRooted(string path)
        {
            if (!IsDrivePath(path)) return IsUncPath(path);
            return true;
        }

        /// <summary>
        /// Needs at least three characters: a letter, a colon and a backslash. C: on its own, or
        /// C:/x with a forward slash, returns false.
        /// </summary>
        public static bool IsDrivePath(string path)
        {
            if (path.Length > 2 && IsAsciiLetter(path[0]) && path[1] == ':') return path[2] == '\\';
            return false;
        }

        public static bool IsUncPath(string path) => path.StartsWith(Config2.FeatureFlags.atbh(232366));

        /// <summary>
        /// ASCII only; accented and other Unicode letters return false.
        /// </summary>
        private static bool IsAsciiLetter(char value)
        {
            if (value >= 'a' && value <= 'z') return true;
            if (value >= 'A') return value <= 'Z';
            return false;
        }

        /// <summary>
        /// The separator is one of two atbh strings, chosen by whether basePath contains a third.
        /// When basePath already ends with that separator, it is not added again.
        /// </summary>
        public static string CombinePath(string basePath, string relativePath)
        {
            // When basePath fails IsNonEmpty, relativePath is returned unchanged.
            if (!ConversionHelper.IsNonEmpty(basePath)) return relativePath;
            string separator;
            if (basePath.IndexOf(Config2.FeatureFlags.atbh(232374)) != -1) separator = Config2.FeatureFlags.atbh(232380);
            else separator = Config2.FeatureFlags.atbh(232386);
            if (basePath.EndsWith(separator)) return basePath + relativePath;
            return basePath + separator + relativePath;
        }

        public static bool IsFileScheme(string path) => path.StartsWith(Config2.FeatureFlags.atbh(232392));

        /// <summary>
        /// Returns the same string instance when RequiresEscaping is false.
        /// </summary>
        public static string EscapeIfNeeded(string path)
        {
            if (!RequiresEscaping(path)) return path;
            return EscapeChars(path);
        }

        /// <summary>
        /// Each character found in the atbh(232398) set becomes a three-character %XX sequence, and
        /// every other character is copied unchanged; an empty path gives an empty string.
        /// </summary>
        public static string EscapeChars(string path)
        {
            var builder = new StringBuilder();
            for (var index = 0; index < path.Length; index++)
            {
                var current = path[index];
                if (ShouldEscape(current))
                    builder.Append(EscapeChar(current));
                else
                    builder.Append(current);
            }

            return builder.ToString();
        }

        private static bool ShouldEscape(char value) => Config2.FeatureFlags.atbh(232398).IndexOf(value) >= 0;

        /// <summary>
        /// Has two modes, chosen by atbg(7776). When it is true, a path of three or more characters
        /// whose first three are not an accepted escape needs escaping at once, and the scan then
        /// starts at index 1. Otherwise, empty input and drive or UNC paths return false
        /// immediately, and any character from the atbh(232426) set returns true. Both modes then
        /// test each % that has at least two characters after it, so a%zz is true. A % in the last
        /// two positions is never examined.
        /// </summary>
        private static bool RequiresEscaping(string path)
        {
            var index = 0;
            if (Config2.FeatureFlags.atbg(7776))
            {
                if (path.Length > 2 && !IsKnownEscape(path.Substring(0, 3))) return true;
                index = 1;
            }
            else
            {
                if (!ConversionHelper.IsNonEmpty(path)) return false;
                if (IsDrivePath(path) || IsUncPath(path)) return false;
                if (path.IndexOfAny(Config2.FeatureFlags.atbh(232426).ToCharArray()) >= 0) return true;
            }

            for (; index < path.Length; index++)
            {
                if (path[index] == '%' && index + 2 < path.Length && !IsKnownEscape(path.Substring(index, 3))) return true;
            }

            return false;
        }

        /// <summary>
        /// Accepts only a % followed by two hex digits whose decoded character appears in the
        /// atbh(232452) set. A well-formed escape for a character outside that set counts as
        /// unknown.
        /// </summary>
        private static bool IsKnownEscape(string sequence)
        {
            if (sequence.Length == 3 && sequence[0] == '%' && ConversionHelper.IsHexDigit(sequence[1]) && ConversionHelper.IsHexDigit(sequence[2]))
            {
                if (Config2.FeatureFlags.atbh(232452).IndexOf(DecodeEscape(sequence)) < 0) return false;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Combines the two digit values as high * 16 + low; for example, 4 and 10 give 74.
        /// </summary>
        private static char DecodeEscape(string sequence) => (char)(ConversionHelper.HexValue(sequence[1]) * 16 + ConversionHelper.HexValue(sequence[2]));

        /// <summary>
        /// Uses only the low eight bits: the high nibble of the low byte and the low nibble each
        /// index HexDigits. A space (32) therefore becomes %20, and characters above 255 lose their
        /// upper bits.
        /// </summary>
        private static string EscapeChar(char value)
        {
            var builder = new StringBuilder(3);
            // Setting Length to 3 fills the builder with '\0' characters, so the indexer can then
            // write all three positions.
            builder.Length = 3;
            builder[0] = '%';
            builder[1] = HexDigits[(value & 240) >> 4];
            builder[2] = HexDigits[value & 15];
            return builder.ToString();
        }

        static UriEscaper()
        {
            Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
            HexDigits = new[]
            {
                '0',
                '1',
                '2',
                '3',
                '4',
                '5',
                '6',
                '7',
                '8',
                '9',
                'A',
                'B',
                'C',
                'D',
                'E',
                'F'
            };
        }
    }
}
