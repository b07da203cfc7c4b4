/*
 * Buffers a PDF stream's content in memory and later writes it out as one indirect object. Callers
 * fill the buffer through the Write* helpers, which all forward to one PdfWriter over the same
 * MemoryStream. WriteObject then picks the plain or the encrypted path from the settings. Both
 * paths can run the buffer through the lazily created StreamFilter, write the dictionary with
 * /Length (and /Length1 when asked), and copy the bytes between stream and endstream. The plain
 * path disposes the buffer, so the content must be complete first and the object can be written
 * only once.
 */
using System.Drawing.Drawing2D;
using System.IO;
using adq;
using aqw;
using awn;
using bfu;
using Config2;
using Markup2;
using Pdf.Filters;
using Pdf.Security;
using Pdf.Writers;

#pragma warning disable 1591

namespace Frames
{
	internal class StreamObject : NodeBase
	{
		/// <summary>
		/// Holds the unencoded content. /Length1 reports its size, and a plain write disposes it
		/// and sets it to null.
		/// </summary>
		private MemoryStream buffer;

		private PdfWriter writer;

		/// <summary>
		/// When true, the dictionary also gets /Length1 with the unfiltered byte count, next to
		/// /Length for the encoded bytes.
		/// </summary>
		private readonly bool writeLength1;

		private StreamFilter filter;

		public StreamObject(IDocumentContext document)
			: this(document, writeLength1: false)
		{
        }

		public StreamObject(IDocumentContext document, bool writeLength1)
			: base(document)
		{
            this.writeLength1 = writeLength1;
			buffer = new MemoryStream();
			writer = new PdfWriter(buffer);
		}

		internal Stream GetStream()
		{
			return buffer;
		}

		internal void WriteRaw(string text)
		{
			writer.WriteRaw(text);
		}

		internal void WriteFormat(string format, object value)
		{
			writer.WriteFormat(format, value);
		}

		public void WriteLine(string text)
		{
			writer.WriteLine(text);
		}

		internal void WriteLineFormat(string format, object value)
		{
			writer.WriteLineFormat(format, value);
		}

		internal void WriteLineFormat(string format, object value, object value2)
		{
			writer.WriteLineFormat(format, value, value2);
		}

		internal void WriteOperator(string text)
		{
			writer.WriteOperator(text);
		}

		internal void WriteOperatorFormat(string format, object value)
		{
			writer.WriteOperatorFormat(format, value);
		}

		internal void WriteOperatorFormat(string format, object value, object value2)
		{
			writer.WriteOperatorFormat(format, value, value2);
		}

		internal void WriteBytes(byte[] bytes, int offset, int count)
		{
			writer.WriteBytes(bytes, offset, count);
		}

		internal void WriteByte(byte value)
		{
			writer.WriteByte(value);
		}

		internal void WriteTransformOperator(float m11, float m12, float m21, float m22, float dx, float dy, string op)
		{
			// The result is the six formatted matrix numbers, then op, then the literal cm, as one
			// line ended with CRLF by WriteOperator.
			string format = "{0} {1} {2} {3} {4} {5} {6} cm";
			object[] obj = new object[7]
			{
				PdfWriter.FormatNumber(m11),
				PdfWriter.FormatNumber(m12),
				PdfWriter.FormatNumber(m21),
				PdfWriter.FormatNumber(m22),
				PdfWriter.FormatNumber(dx),
				PdfWriter.FormatNumber(dy),
				op
			};
			WriteOperator(string.Format(format, obj));
		}

		internal void WriteTransformArray(float[] elements, string op)
		{
			// Needs at least six elements, read as m11, m12, m21, m22, dx, dy. A shorter array
			// throws IndexOutOfRangeException.
			WriteTransformOperator(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5], op);
		}

		internal void WriteTransformMatrix(Matrix matrix, string op)
		{
			WriteTransformArray(matrix.Elements, op);
		}

		internal void WriteEscapedText(string text)
		{
			writer.WriteEscapedText(text);
		}

		internal void WriteEscapedBytes(byte[] bytes)
		{
			writer.WriteEscapedBytes(bytes);
		}

		[Flag(true)]
		internal virtual void WriteHeaderExtras(ContentWriter output)
		{
		}

		public void WriteStreamObject(ContentWriter output)
		{
            if (FeatureFlags.atbg(13300))
            {
                // With no filter the raw buffer is written as is. With one, Encode returns a new
                // stream and the buffer stays unencoded for /Length1.
                MemoryStream stream = buffer;
                if (GetFilter() != null)
                {
                    stream = GetFilter().Encode(buffer);
                }
                output.BeginObject(this);
                output.BeginDictionary();
                WriteHeaderExtras(output);
                // /Length must be the size of the bytes written after stream, so it is taken from
                // the encoded stream and not from the buffer.
                output.WriteNameNumber("/Length", stream.Length);
                if (writeLength1)
                {
                    output.WriteNameNumber("/Length1", buffer.Length);
                }
                if (GetFilter() != null)
                {
                    GetFilter().WriteFilterEntry(output);
                }
                output.EndDictionary();
                output.WriteRaw("stream\r\n");
                // MemoryStream.WriteTo copies the whole contents whatever the Position is, so
                // where the content writer left the position does not matter.
                stream.WriteTo(output.GetStream());
                output.WriteRaw("\r\nendstream\r\nendobj\r\n");
                output.EndObject();
                buffer.Dispose();
                stream.Dispose();
                // After this the buffer is gone, so any later Write* call or a second
                // WriteStreamObject fails.
                buffer = null;
            }
		}

		public void WriteEncryptedStreamObject(ContentWriter output)
		{
            if (FeatureFlags.atbg(13304))
            {
                MemoryStream stream = buffer;
                if (GetFilter() != null)
                {
                    stream = GetFilter().Encode(buffer);
                }
                output.BeginObject(this);
                output.BeginDictionary();
                WriteHeaderExtras(output);
                // The encryption below keeps the byte count, so /Length taken before it still
                // matches the written data.
                output.WriteNameNumber("/Length", stream.Length);
                if (writeLength1)
                {
                    output.WriteNameNumber("/Length1", buffer.Length);
                }
                if (GetFilter() != null)
                {
                    GetFilter().WriteFilterEntry(output);
                }
                output.EndDictionary();
                output.WriteRaw("stream\r\n");
                EncryptionDictionary encryption = aeid.GetEncryption();
                // The object key depends on this object's number. It must be prepared before
                // EncryptStream, because EncryptStream resets the cipher from that key.
                encryption.PrepareObjectKey(this);
                encryption.EncryptStream(stream);
                stream.WriteTo(output.GetStream());
                output.WriteRaw("\r\nendstream\r\nendobj\r\n");
                output.EndObject();
            }
		}

		public override void WriteObject(ContentWriter output)
		{
            if (aeid.GetSettings().GetStorage() != null)
			{
				WriteEncryptedStreamObject(output);
			}
			else
			{
				WriteStreamObject(output);
			}
		}

		protected virtual bool UseEncryption()
		{
			return false;
		}

		protected StreamFilter GetFilter()
		{
            if (filter == null)
			{
				// GetColorMode decides which configured mode applies. The connection level is only
				// handed on by Create to the Extension format.
				filter = StreamFilter.Create(GetColorMode(), aeid.GetSettings().GetConnectionLevel());
			}
			return filter;
		}

		private ColorMode GetColorMode()
		{
			// A subclass returning true takes the mode from GetImageFilter instead of GetStreamFilter.
			if (UseEncryption())
			{
				return aeid.GetSettings().GetImageFilter();
			}
			return aeid.GetSettings().GetStreamFilter();
		}
	}
}
