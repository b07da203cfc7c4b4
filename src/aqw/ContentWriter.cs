using System.Collections;
using System.Globalization;
using System.IO;
using awn;
using Pdf.Writers;

namespace aqw {
	/// <summary>
	/// Writes the objects of one PDF document: the syntax writer of PdfWriter plus the object
	/// bookkeeping, so that every object written between BeginObject and EndObject gets its offset in the
	/// cross-reference table that WriteCrossReferenceTable writes last.
	/// </summary>
	internal class ContentWriter : PdfWriter {
		/// <summary>
		/// Byte offset of each object written so far, by object number.
		/// </summary>
		private readonly Hashtable offsets = new Hashtable();

		private int highestObject;

		public ContentWriter(Stream stream)
			: base(stream) {
		}

		/// <summary>
		/// Starts the object of the given node and notes where it starts.
		/// </summary>
		public void BeginObject(NodeBase node) {
			int number = node.GetObjectNumber();
			offsets[number] = GetStream().Position;
			if (number > highestObject)
				highestObject = number;
			WriteRaw(number.ToString(CultureInfo.InvariantCulture));
			WriteRaw(" 0 obj\r\n");
		}

		public void EndObject() {
			WriteRaw("\r\nendobj\r\n");
		}

		/// <summary>
		/// The /Size of the trailer: one more than the highest object number written.
		/// </summary>
		public int GetTrailerSize() {
			return highestObject + 1;
		}

		/// <summary>
		/// Writes the cross-reference table for objects 0 to the highest one written and returns
		/// the offset it starts at. Numbers that were never written are listed as free.
		/// </summary>
		public int WriteCrossReferenceTable() {
			long start = GetStream().Position;
			WriteRaw("xref\r\n");
			WriteRaw("0 " + GetTrailerSize().ToString(CultureInfo.InvariantCulture) + "\r\n");
			WriteRaw("0000000000 65535 f\r\n");
			for (int number = 1; number <= highestObject; number++) {
				if (offsets.ContainsKey(number))
					WriteRaw(((long)offsets[number]).ToString("D10", CultureInfo.InvariantCulture) + " 00000 n\r\n");
				else
					WriteRaw("0000000000 65535 f\r\n");
			}
			return (int)start;
		}

		public void WriteRawByte(int value) {
			WriteByte((byte)value);
		}
	}
}
