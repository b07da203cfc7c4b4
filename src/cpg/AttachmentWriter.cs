using System;
using System.Text;

namespace cpg
{
	/// <summary>
	/// Writes one custom property of a sheet, a name with a text value (BIGNAME, 0x418): the
	/// name as a unicode string and the value as UTF-16 text, the part past one record in
	/// continuation records (0x43C).
	/// </summary>
	internal class AttachmentWriter
	{
		private const int MaxRecord = 8224;

		private byte[] data;

		internal AttachmentWriter(byq.AttachmentData attachment)
		{
			byte[] name = bma.ConditionRecord.UnicodeString(attachment.GetName());
			byte[] value = attachment.GetValue() == null ? new byte[0] : Encoding.Unicode.GetBytes(attachment.GetValue());
			this.data = new byte[name.Length + value.Length];
			Array.Copy(name, 0, this.data, 0, name.Length);
			Array.Copy(value, 0, this.data, name.Length, value.Length);
		}

		/// <summary>
		/// Each record starts with its type and four header bytes (the type again and zero
		/// flags); the first carries up to 8220 bytes of the name and value, each continuation
		/// the next 8220.
		/// </summary>
		internal void Write(BinaryIo.ByteStreamWriter writer)
		{
			int offset = 0;
			ushort type = 0x418;
			do
			{
				int length = Math.Min(this.data.Length - offset, MaxRecord - 4);
				writer.WriteUInt16(type);
				writer.WriteUInt16((ushort)(4 + length));
				writer.WriteUInt16(type);
				writer.WriteUInt16(0);
				writer.WriteBytesRange(this.data, offset, length);
				offset += length;
				type = 0x43C;
			}
			while (offset < this.data.Length);
		}
	}
}
