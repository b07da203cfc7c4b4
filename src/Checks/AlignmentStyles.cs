using System;
using System.Text;

namespace Checks
{
	/// <summary>
	/// Text forms of the entry option, session mode, sheet visibility and machine kind enums as
	/// the project readers and writers use them, and the reader of a record name. These enums have
	/// no text table here, so their text is the member name; it parses back to the same value,
	/// and unknown or null text gives the value 0.
	/// </summary>
	internal static class AlignmentStyles
	{
		internal static string GetStyleName(Types.EntryOptions style) => style.ToString();

		internal static Types.EntryOptions ParseStyle(string text) => ParseMemberName<Types.EntryOptions>(text);

		/// <summary>
		/// True when no option is set (the value 0).
		/// </summary>
		internal static bool IsEmpty(Types.EntryOptions style) => style == 0;

		/// <summary>
		/// True when a filter type is set, the opposite of IsEmpty.
		/// </summary>
		internal static bool IsNotEmpty(Types.EntryOptions style) => style != 0;

		internal static string GetModeName(ck.OverloadKind mode) => mode.ToString();

		internal static ck.OverloadKind ParseMode(string text) => ParseMemberName<ck.OverloadKind>(text);

		internal static string GetKindName(bko.CellKind kind) => kind.ToString();

		internal static string GetVisibilityName(ami.PivotStyleKind kind) => kind.ToString();

		internal static ami.PivotStyleKind ParseVisibility(string text) => ParseMemberName<ami.PivotStyleKind>(text);

		/// <summary>
		/// Reads a record string of length characters at offset and moves offset past it. The
		/// first byte holds the options: with bit 0 set the characters are UTF-16LE, else one
		/// byte each.
		/// </summary>
		internal static string ReadRecordString(ref int offset, int length, byte[] record)
		{
			bool wide = (record[offset] & 1) != 0;
			offset++;
			string text;
			if (wide)
			{
				text = Encoding.Unicode.GetString(record, offset, length * 2);
				offset += length * 2;
			}
			else
			{
				char[] chars = new char[length];
				for (int i = 0; i < length; i++)
				{
					chars[i] = (char)record[offset + i];
				}
				text = new string(chars);
				offset += length;
			}
			return text;
		}

		private static T ParseMemberName<T>(string text) where T : struct
		{
			T value;
			if (text != null && Enum.IsDefined(typeof(T), text) && Enum.TryParse<T>(text, false, out value))
			{
				return value;
			}
			return default(T);
		}
	}
}
