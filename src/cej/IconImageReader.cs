using System;
using System.Collections;
using System.Drawing;
using System.IO;
using a;
using Objects;

namespace cej {
	/// <summary>
	/// Reads a Windows metafile (plain or placeable) or an enhanced metafile into its list of
	/// records, with the size and resolution its header gives.
	/// </summary>
	internal class IconImageReader {
		/// <summary>
		/// First four bytes of a placeable Windows metafile.
		/// </summary>
		private const uint PlaceableKey = 0x9AC6CDD7;

		/// <summary>
		/// " EMF", the signature of an enhanced-metafile header at offset 40.
		/// </summary>
		private const uint EmfSignature = 0x464D4520;

		private readonly ArrayList records = new ArrayList();

		private MeasurementUnit kind = MeasurementUnit.None;

		private RectangleF bounds;

		private float dpiX = 96f;

		private float dpiY = 96f;

		internal IconImageReader(byte[] data) {
			using (BinaryReader reader = new BinaryReader(new MemoryStream(data))) {
				if (data.Length >= 44 && BitConverter.ToUInt32(data, 0) == 1u && BitConverter.ToUInt32(data, 40) == EmfSignature)
					ReadEnhanced(reader, data);
				else
					ReadWindows(reader, data);
			}
		}

		private void ReadWindows(BinaryReader reader, byte[] data) {
			if (data.Length >= 22 && BitConverter.ToUInt32(data, 0) == PlaceableKey) {
				reader.ReadUInt32();
				reader.ReadUInt16();
				short left = reader.ReadInt16();
				short top = reader.ReadInt16();
				short right = reader.ReadInt16();
				short bottom = reader.ReadInt16();
				ushort unitsPerInch = reader.ReadUInt16();
				reader.ReadUInt32();
				reader.ReadUInt16();
				bounds = new RectangleF(left, top, right - left, bottom - top);
				if (unitsPerInch != 0)
					dpiX = dpiY = unitsPerInch;
				kind = MeasurementUnit.Dpi;
			}
			// The 18-byte header: type, header size, version, file size, object count, largest
			// record, unused.
			reader.ReadBytes(18);
			while (reader.BaseStream.Position + 6 <= reader.BaseStream.Length) {
				EmbeddedChunk record = new EmbeddedChunk();
				record.ReadHeader(reader);
				if (record.IsNull())
					break;
				records.Add(record);
				// Function 0 is the end-of-file record.
				if ((int)record.GetChunkKind() == 0)
					break;
			}
		}

		private void ReadEnhanced(BinaryReader reader, byte[] data) {
			byte[] header = reader.ReadBytes(88);
			reader.BaseStream.Position = 0;
			int boundsLeft = BitConverter.ToInt32(header, 8);
			int boundsTop = BitConverter.ToInt32(header, 12);
			int boundsRight = BitConverter.ToInt32(header, 16);
			int boundsBottom = BitConverter.ToInt32(header, 20);
			bounds = new RectangleF(boundsLeft, boundsTop, boundsRight - boundsLeft, boundsBottom - boundsTop);
			// Device size in pixels and in millimetres give the resolution.
			int devicePixelsX = BitConverter.ToInt32(header, 72);
			int devicePixelsY = BitConverter.ToInt32(header, 76);
			int deviceMillimetersX = BitConverter.ToInt32(header, 80);
			int deviceMillimetersY = BitConverter.ToInt32(header, 84);
			if (deviceMillimetersX > 0)
				dpiX = devicePixelsX * 25.4f / deviceMillimetersX;
			if (deviceMillimetersY > 0)
				dpiY = devicePixelsY * 25.4f / deviceMillimetersY;
			kind = ImageIO.ImageFormats2.ClassifyEmfSignature(data);
			while (reader.BaseStream.Position < reader.BaseStream.Length) {
				EmbeddedChunk record = new EmbeddedChunk();
				record.ReadChunk(reader);
				if (record.IsNull())
					break;
				records.Add(record);
				if (record.GetChunkKind() == RecordType.EndOfFile)
					break;
			}
		}

		/// <summary>
		/// Width and height of the picture, in its own units.
		/// </summary>
		internal SizeF GetSize() {
			return bounds.Size;
		}

		/// <summary>
		/// The picture's rectangle in its own units; its location is the origin of the drawing.
		/// </summary>
		internal RectangleF GetBounds() {
			return bounds;
		}

		/// <summary>
		/// Horizontal resolution, in units per inch.
		/// </summary>
		internal float GetDpiX() {
			return dpiX;
		}

		/// <summary>
		/// Vertical resolution, in units per inch.
		/// </summary>
		internal float GetDpiY() {
			return dpiY;
		}

		internal MeasurementUnit GetKind() {
			return kind;
		}

		/// <summary>
		/// An enhanced metafile with GDI records only.
		/// </summary>
		internal bool IsEmfOnly() {
			return kind == MeasurementUnit.EmfOnly;
		}

		/// <summary>
		/// An enhanced metafile with EMF+ records only.
		/// </summary>
		internal bool IsEmfPlusOnly() {
			return kind == MeasurementUnit.EmfPlusOnly;
		}

		/// <summary>
		/// An enhanced metafile with both kinds of records.
		/// </summary>
		internal bool IsEmfPlusDual() {
			return kind == MeasurementUnit.EmfPlusDual;
		}

		internal int GetRecordCount() {
			return records.Count;
		}

		internal EmbeddedChunk GetRecord(int index) {
			return (EmbeddedChunk)records[index];
		}
	}
}
