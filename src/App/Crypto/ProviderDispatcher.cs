/*
 * Forwards each formula-token operation to one of two implementations, FormulaTokenReader or
 * FormulaTokenCodec, chosen by IsModernLayout() on the workbook that GetWorkbook() returns. The
 * class holds no state. Every method reads the workbook afresh, so the route can differ between
 * calls if that flag changes. Methods that read token bytes and methods that build them follow the
 * same two-way pattern.
 */
using Spreadsheet.Formulas3;
using Workbook.Ptg;
using Workbook.Tokens;
using App.Records2;
using Geometry3;
using Runtime2;


namespace App.Crypto
{
	/// <summary>
	/// Each method calls FormulaTokenReader when dataFmt.GetWorkbook().method_24() is true and
	/// FormulaTokenCodec otherwise, passing the arguments through unchanged. The check runs on
	/// every call.
	/// </summary>
	internal class ProviderDispatcher
	{
		internal static bool VerifyBlock(Workbook2 dataFmt, byte[] bytes, int rowId)
		{
			// VerifyBlock alone screens out null bytes, answering false before the workbook is
			// consulted; the other methods hand null bytes on to the chosen implementation.
			if (bytes == null)
			{
				return false;
			}
			if (dataFmt.GetWorkbook().IsModernLayout())
			{
				return FormulaTokenReader.IsReferenceToken(bytes, rowId);
			}
			return FormulaTokenCodec.IsSingleRefToken(bytes, rowId);
		}
		
		
		internal static int[] ComputeRegions(Workbook2 dataFmt, byte[] bytes, int rowId, bool isMulti, int newLineID, int exceptCharID)
		{
			if (dataFmt.GetWorkbook().IsModernLayout())
			{
				return FormulaTokenReader.ParseReferenceToken(dataFmt, bytes, rowId, isMulti, newLineID, exceptCharID);
			}
			return FormulaTokenCodec.ParseArea(dataFmt, bytes, rowId, isMulti, newLineID, exceptCharID);
		}
		
		
		internal static bool ValidateEntry(Workbook2 dataFmt, RefToken token, byte[] bytes, int rowId)
		{
			if (dataFmt.GetWorkbook().IsModernLayout())
			{
				return FormulaTokenReader.TryReadReference(dataFmt, token, bytes, rowId);
			}
			return FormulaTokenCodec.ParseRefToken(dataFmt, token, bytes, rowId);
		}
		
		
		/// <summary>
		/// containsNonParsedValues is always assigned, since each branch passes it on as the
		/// callee's out argument.
		/// </summary>
		internal static Extent ReadEntry(Workbook2 dataFmt, byte[] bytes, int rowId, int newLineID, int exceptCharID, out bool containsNonParsedValues)
		{
			if (dataFmt.GetWorkbook().IsModernLayout())
			{
				return FormulaTokenReader.ReadCellArea(dataFmt, bytes, rowId, newLineID, exceptCharID, out containsNonParsedValues);
			}
			return FormulaTokenCodec.ParseRangeToken(dataFmt, bytes, rowId, newLineID, exceptCharID, out containsNonParsedValues);
		}
		
		
		internal static void ResolveNames(PokemonRecord record, bool isSimPlex, out string monoplexSideStr, out string antichaSideStr)
		{
			// The workbook comes from the record's container here, since ResolveNames receives no
			// workbook argument.
			Workbook2 dataFmt = record.GetContainer();
			if (dataFmt.GetWorkbook().IsModernLayout())
			{
				FormulaTokenReader.CollectReferences(record, isSimPlex, out monoplexSideStr, out antichaSideStr);
				return;
			}
			FormulaTokenCodec.SplitReferences(record, isSimPlex, out monoplexSideStr, out antichaSideStr);
		}
		
		
		/// <summary>
		/// Both branches produce the byte array from id and extent; nothing is read from an
		/// existing buffer here.
		/// </summary>
		internal static byte[] ReadBlob(Workbook2 dataFmt, int id, Extent extent)
		{
			if (dataFmt.GetWorkbook().IsModernLayout())
			{
				return FormulaTokenReader.EncodeReference(dataFmt, id, extent);
			}
			return FormulaTokenCodec.BuildRefToken(dataFmt, id, extent);
		}
		
		
		internal static byte[] ReadNamedBlob(Workbook2 dataFmt, int id, string msgStr)
		{
			if (dataFmt.GetWorkbook().IsModernLayout())
			{
				return FormulaTokenReader.EncodeFormulaBytes(dataFmt, id, msgStr);
			}
			return FormulaTokenCodec.BuildFormulaToken(dataFmt, id, msgStr);
		}
	}
}
