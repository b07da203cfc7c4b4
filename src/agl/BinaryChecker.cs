namespace agl
{
	/// <summary>
	/// Checks and builds the token bytes of the short formulas that objects and validations keep
	/// (a linked cell, a source range, a list), in the token layout of the workbook's format.
	/// </summary>
	internal static class BinaryChecker
	{
		/// <summary>
		/// True when the formula at offset is one whole string constant (a literal list); -1 reads
		/// past the length prefix.
		/// </summary>
		internal static bool IsStringConstant(Runtime2.Workbook2 workbook, byte[] data, int offset)
		{
			return Serialization2.PayloadCodec.WriteFlagAt(workbook, data, offset, false)
				&& !Serialization2.PayloadCodec.WriteFlagAt(workbook, data, offset, true);
		}

		/// <summary>
		/// Encodes a reference (or, with allowNames, a defined name) given as text on the sheet;
		/// success is false when the text is neither.
		/// </summary>
		internal static byte[] EncodeReference(Runtime2.Workbook2 workbook, int sheetIndex, string text, bool use3D, bool allowNames, bool useNameRecord, out bool success)
		{
			if (workbook.GetWorkbook().IsModernLayout())
			{
				return Formulas.References.ReferenceEncoder.EncodeOperand(workbook, sheetIndex, text, use3D, allowNames, useNameRecord, out success);
			}
			return ul.TextUtilities.EncodeReferenceToken(workbook, sheetIndex, text, use3D, allowNames, useNameRecord, out success);
		}

		internal static byte[] TryEncode(Runtime2.Workbook2 workbook, int sheetIndex, string text, bool use3D, bool allowNames, bool useNameRecord, out bool success)
		{
			return EncodeReference(workbook, sheetIndex, text, use3D, allowNames, useNameRecord, out success);
		}
	}
}
