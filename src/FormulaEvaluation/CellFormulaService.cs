/*
 * Turns formula text into encoded bytes on cells, and turns those bytes back into trees or text,
 * using one of two decoders and one of two text writers depending on the workbook's layout. Text
 * is parsed by the shared parser and encoded by the image encoder. Shared and array formulas keep
 * their full encoding in a definition that spans their region, while the anchor cell stores only a
 * short header. Several entry points run only when a given atbg flag is set, or only when it is
 * clear, and return early otherwise. Failures are rethrown as FormulaException with the cell
 * address or the formula text in the message.
 */
using System;
using App.Charting.Expressions;
using App.Recoding;
using App.Records2;
using App.Rendering2;
using App.Transcoding;
using Config2;
using ayp;
using Errors2;
using bcm;
using bsf;
using cet;
using Debugging;
using Drawing2;
using Evaluation2;
using ExpressionDecoding;
using ExpressionParsing;
using Geometry3;
using Codes3;
using Spreadsheet.Formulas2;
using Spreadsheet.Formulas4;
using Spreadsheet5;
using vk;


namespace FormulaEvaluation
{
	internal class CellFormulaService
	{
		internal ImageEncoder Evaluator()
		{
			return encoder;
		}


		/// <summary>
		/// Copies or transcodes formula bytes between two workbooks' reference modes. With equal
		/// modes the whole array is copied, and offset, length and flags are ignored. Legacy to
		/// current encodes the given slice, and current to legacy decodes from offset. Any other
		/// pair of modes, null data, or a set atbg(13420) flag gives null.
		/// </summary>
		internal static byte[] ConvertValue(afe.Workbook2 source, afe.Workbook2 target, byte[] data, int offset, int length, int flags)
		{
			byte[] array = null;
			if (FeatureFlags.atbg(13420)) return array;
			if (data == null) return null;
			array = null;
			if (source.GetWorkbook().GetReferenceMode() == target.GetWorkbook().GetReferenceMode())
			{
				array = new byte[data.Length];
				Array.Copy(data, 0, array, 0, data.Length);
				return array;
			}
			switch (source.GetWorkbook().GetReferenceMode())
			{
			case ValueKind.Legacy:
				if (target.GetWorkbook().GetReferenceMode() == ValueKind.Current)
				{
					array = Transcoder.Encode(data, offset, length, flags, false);
				}
				break;
			case ValueKind.Current:
				switch (target.GetWorkbook().GetReferenceMode())
				{
				case ValueKind.Legacy:
					array = BlockTranscoder.Decode(data, offset);
					break;
				}
				break;
			}
			return array;
		}


		internal CellFormulaService(afe.Workbook2 workbook)
		{
			fs.Bootstrap.SLV0fFIsptsZtjvFft17();
			this.workbook = workbook;
			parser = new ExpressionParser(this.workbook);
			encoder = new ImageEncoder(this.workbook);
			decoder = new ExpressionDecoder(this.workbook);
			tokenParser = new FormulaTokenParser(this.workbook);
		}


		internal byte[] SerializeFormula(string formula, out string name, Cell cell)
		{
			FormulaNode node = null;
			if (FeatureFlags.atbg(13424))
			{
				name = null;
			}
			else
			{
				if (formula[0] != '=') throw new FormulaException(ErrorCode.FormulaError, FeatureFlags.atbh(263580));
				node = ParseFormula(formula);
				// Only a bare operand is accepted; it is relabelled as a defined name so that its
				// name can be read back.
				if (node.GetNodeKind() != NodeKind.Operand) throw new FormulaException(ErrorCode.FormulaError, FeatureFlags.atbh(263632));
				node.SetNodeKind(NodeKind.DefinedName);
				name = node.GetName();
			}
			byte[] array = encoder.EncodeRows(node, workbook, cell, 0, 0, 0, BorderStyle2.Thin, ArgumentClass.Cell, false);
			// The result is five bytes longer than the encoding. Byte 0 is set to 57, bytes 1 to 6
			// stay zero, and the encoded bytes from index 2 onward start at index 7. A 10-byte
			// encoding therefore gives 15 bytes, with source bytes 2..9 at 7..14.
			byte[] array2 = new byte[array.Length + 5];
			array2[0] = 57;
			Array.Copy(array, 2, array2, 7, array.Length - 2);
			return array2;
		}


		internal bool IsReady()
		{
			return encoder.IsAlternateMode();
		}


		internal byte[] EvaluateToBytes(string formula, int row, int column, ArgumentClass argumentClass, BorderStyle2 style, bool first, bool relative)
		{
			byte[] result;
			try
			{
				FormulaNode node = ParseFormula(formula);
				// No cell is given. The type byte is 1 when first is true and 0 otherwise, and any
				// failure is wrapped together with the formula text.
				result = encoder.EncodeRows(node, workbook, null, row, column, first ? ((byte)1) : ((byte)0), style, argumentClass, relative);
			}
			catch (Exception ex)
			{
				throw new FormulaException(ErrorCode.FormulaError, ex.Message + FeatureFlags.atbh(263684) + formula + FeatureFlags.atbh(263690));
			}
			return result;
		}


		internal void SetFormula(Cell cell, string formula, byte type, bool keepSource)
		{
			// Runs only when atbg(13428) is set. The leading '=' is optional here, but an empty
			// string throws from the index check before the try block.
			if (!FeatureFlags.atbg(13428)) return;
			int start = 1;
			if (formula[0] != '=') start = 0;
			try
			{
				FormulaNode node = parser.Parse(formula, start);
				byte[] data = encoder.EncodeRows(node, workbook, cell, cell.GetRow(), cell.GetColumn(), type, BorderStyle2.Thin, ArgumentClass.Cell, true);
				FormulaEntry entry = new FormulaEntry(formula, data, null);
				if (!keepSource)
				{
					entry.sourceName = null;
				}
				cell.SetFormulaData(entry);
			}
			catch (Exception ex)
			{
				// On failure the cell keeps the formula text with no encoded data before the
				// exception is raised.
				FormulaEntry failedEntry = new FormulaEntry(formula, null, null);
				cell.SetValueKeepFormula(failedEntry);
				string[] parts = new string[7];
				parts[0] = FeatureFlags.atbh(263698);
				parts[1] = cell.GetAddress();
				parts[2] = FeatureFlags.atbh(263732);
				parts[3] = ex.Message;
				parts[4] = FeatureFlags.atbh(263738);
				parts[5] = cell.GetFormulaText();
				parts[6] = FeatureFlags.atbh(263744);
				throw new FormulaException(ErrorCode.FormulaError, string.Concat(parts));
			}
		}


		internal byte[] ComputeFormulaBytes(Cell cell, string formula, byte type)
		{
			// Unlike SetFormula, this requires the '=' and only returns the bytes, leaving the
			// cell unchanged.
			if (formula[0] != '=') throw new FormulaException(ErrorCode.FormulaError, FeatureFlags.atbh(263752) + cell.GetFormulaText() + FeatureFlags.atbh(263790));
			byte[] result;
			try
			{
				FormulaNode node = ParseFormula(formula);
				result = encoder.EncodeRows(node, workbook, cell, cell.GetRow(), cell.GetColumn(), type, BorderStyle2.Thin, ArgumentClass.Cell, true);
			}
			catch (Exception ex)
			{
				string[] parts = new string[7];
				parts[0] = FeatureFlags.atbh(263798);
				parts[1] = cell.GetAddress();
				parts[2] = FeatureFlags.atbh(263832);
				parts[3] = ex.Message;
				parts[4] = FeatureFlags.atbh(263838);
				parts[5] = cell.GetFormulaText();
				parts[6] = FeatureFlags.atbh(263844);
				throw new FormulaException(ErrorCode.FormulaError, string.Concat(parts));
			}
			return result;
		}


		internal void SetSharedFormula(Cell cell, string formula, int rows, int columns)
		{
			if (!FeatureFlags.atbg(13432)) return;
			if (formula[0] != '=') throw new FormulaException(ErrorCode.FormulaError, FeatureFlags.atbh(263852) + formula + FeatureFlags.atbh(263890));
			FormulaNode node = ParseFormula(formula);
			byte[] data = encoder.EncodeRows(node, workbook, cell, 0, 0, 0, BorderStyle2.Thin, ArgumentClass.Shared, true);
			// The region spans rows by columns from the anchor. For example, anchor row 4 and
			// column 2 with rows 3 and columns 2 covers rows 4..6 and columns 2..3.
			Extent extent = new Extent
			{
				RowStart = cell.GetRow(),
				ColumnStart = cell.GetColumn(),
				RowEnd = cell.GetRow() + rows - 1,
				ColumnEnd = cell.GetColumn() + columns - 1
			};
			SurfaceBuffer definition = new SurfaceBuffer(extent, true, data);
			// The cell's own data becomes a header built from the anchor row and column; the full
			// encoding lives only in the attached definition.
			data = encoder.BuildHeader(1, cell.GetRow(), cell.GetColumn());
			FormulaEntry entry = new FormulaEntry(formula, data, null);
			entry.SetSharedDefinition(definition);
			cell.SetFormulaData(entry);
		}


		internal FormulaNode ParseFormula(string formula)
		{
			int start = 1;
			// Skips a leading '=' when present; an empty string throws IndexOutOfRangeException.
			if (formula[0] != '=') start = 0;
			return parser.Parse(formula, start);
		}


		internal void SetArrayFormula(Cell cell, string formula, int rows, int columns)
		{
			// Skipped when atbg(13436) is set, which is the opposite test to SetSharedFormula. The
			// '=' check sits outside the try block, so that error is thrown unwrapped.
			if (FeatureFlags.atbg(13436)) return;
			if (formula[0] != '=') throw new FormulaException(ErrorCode.FormulaError, FeatureFlags.atbh(263898) + formula + FeatureFlags.atbh(263936));
			try
			{
				FormulaNode node = ParseFormula(formula);
				byte[] data = encoder.EncodeRows(node, workbook, cell, cell.GetRow(), cell.GetColumn(), 1, BorderStyle2.Thin, ArgumentClass.Cell, true);
				Extent extent = new Extent
				{
					RowStart = cell.GetRow(),
					ColumnStart = cell.GetColumn(),
					RowEnd = cell.GetRow() + rows - 1,
					ColumnEnd = cell.GetColumn() + columns - 1
				};
				SurfaceBuffer definition = new SurfaceBuffer(extent, false, data);
				data = encoder.BuildHeader(1, cell.GetRow(), cell.GetColumn());
				FormulaEntry entry = new FormulaEntry(formula, data, null);
				entry.SetSharedDefinition(definition);
				cell.SetFormulaData(entry);
			}
			catch (Exception ex)
			{
				string[] parts = new string[7];
				parts[0] = FeatureFlags.atbh(263944);
				parts[1] = cell.GetAddress();
				parts[2] = FeatureFlags.atbh(263978);
				parts[3] = ex.Message;
				parts[4] = FeatureFlags.atbh(263984);
				parts[5] = formula;
				parts[6] = FeatureFlags.atbh(263990);
				throw new FormulaException(ErrorCode.FormulaError, string.Concat(parts));
			}
		}


		internal FormulaNode ResolveSharedFormula(PokemonRecord record, Cell cell)
		{
			// Stored bytes take priority and are decoded with length -1. Otherwise the decoded
			// text is parsed and encoded with the name argument class, and only the tree is
			// returned; the encoded bytes are dropped.
			if (record.GetRawData() != null)
			{
				return BuildFormula(cell, record.GetRawData(), -1);
			}
			FormulaNode node = ParseFormula(record.GetDecodedText());
			encoder.EncodeRows(node, workbook, null, 0, 0, 0, BorderStyle2.Thin, ArgumentClass.Name, true);
			return node;
		}


		/// <summary>
		/// The formula tree of a cell, as GetCellFormula gives it.
		/// </summary>
		internal FormulaNode ParseFormula(Cell cell)
		{
			return GetCellFormula(cell);
		}


		/// <summary>
		/// Same as ReadCellAddress: the anchor row and column a shared or array formula's header
		/// points at.
		/// </summary>
		internal void ReadAnchorCell(byte[] buffer, out int row, out int column)
		{
			ReadCellAddress(buffer, out row, out column);
		}


		/// <summary>
		/// Formula bytes as text (see crp.FormulaTextWriter.FormulaBytesToText): from index, or after the token length when index
		/// is -1, with relative references resolved against row and column.
		/// </summary>
		internal string FormulaToText(int index, byte[] data, int row, int column, bool withEquals)
		{
			// Created on first use and then kept, so the writer matches the layout at the time of
			// that first call.
			if (writer == null)
			{
				writer = workbook.GetWorkbook().IsModernLayout() ? new bmq.ModernFormulaWriter(workbook) : new crp.FormulaTextWriter(workbook);
			}
			return writer.FormulaBytesToText(index, -1, data, row, column, withEquals);
		}


		internal FormulaNode GetCellFormula(Cell cell)
		{
			// A cell without formula bytes cannot be turned into a tree, so this throws with the
			// cell's address and stored formula text.
			if (cell.GetFormulaBytes() == null)
			{
				string[] parts = new string[5];
				parts[0] = FeatureFlags.atbh(263998);
				parts[1] = cell.GetAddress();
				parts[2] = FeatureFlags.atbh(264058);
				parts[3] = cell.GetFormulaText();
				parts[4] = FeatureFlags.atbh(264066);
				throw new FormulaException(ErrorCode.FormulaError, string.Concat(parts));
			}
			return BuildFormula(cell, null, -1);
		}


		internal FormulaNode BuildFormula(Cell cell, byte[] data, int length)
		{
			if (workbook.GetWorkbook().IsModernLayout())
			{
				return tokenParser.ParseTokens(cell, data, length);
			}
			return decoder.DecodeExpression(cell, data, length);
		}


		internal bool HasValue()
		{
			if (workbook.GetWorkbook().IsModernLayout())
			{
				return tokenParser.HasSpecialFunction;
			}
			return decoder.HasSpecialFunction;
		}


		internal bool HasRecordType(byte recordType, byte[] buffer)
		{
			if (workbook.GetWorkbook().IsModernLayout())
			{
				// Modern buffers need at least five bytes: a 32-bit value equal to 7 in bytes 0..3
				// and the record type in byte 4. Legacy buffers need byte 0 equal to 5 and the
				// record type in byte 2.
				int num = BitConverter.ToInt32(buffer, 0);
				return num == 7 && buffer[4] == recordType;
			}
			return buffer[0] == 5 && buffer[2] == recordType;
		}


		internal void ReadCellAddress(byte[] buffer, out int index, out int length)
		{
			if (workbook.GetWorkbook().IsModernLayout())
			{
				// The modern layout reads a 32-bit value at offset 5 and a value via
				// ReadUInt14Value at offset 9. The legacy layout reads a 16-bit value at offset 3
				// and one byte at offset 5, so legacy buffers need at least six bytes.
				index = (int)BitConverter.ToUInt32(buffer, 5);
				length = (int)DebugHelpers.ReadUInt14Value(buffer, 9);
				return;
			}
			index = (int)BitConverter.ToUInt16(buffer, 3);
			length = (int)buffer[5];
		}


		internal static void FillRangeValues(object values, Cell cell)
		{
			// Runs only when atbg(13440) is set. It fills the cell's formula region, and every
			// write uses type 2.
			if (!FeatureFlags.atbg(13440)) return;
			Extent extent = cell.GetFormulaInfo().GetRegion();
			Worksheet2 sheet = cell.GetSheet();
			Cell target;
			// A null result fills the whole region with the not-available error, and a non-array
			// value is repeated in every cell.
			if (values == null)
			{
				for (int row = extent.RowStart; row <= extent.RowEnd; row++)
				{
					for (int column = extent.ColumnStart; column <= extent.ColumnEnd; column++)
					{
						target = sheet.ResolveCell(row, column, false);
						target.SetValueWithType(ErrorValue.NotAvailable, 2);
					}
				}
				return;
			}
			if (!(values is Array))
			{
				for (int row = extent.RowStart; row <= extent.RowEnd; row++)
				{
					for (int column = extent.ColumnStart; column <= extent.ColumnEnd; column++)
					{
						target = sheet.ResolveCell(row, column, false);
						target.SetValueWithType(values, 2);
					}
				}
				return;
			}
			// An array is read as rows of row arrays matched by position. Extra rows or columns
			// are dropped, and missing ones become not-available. For a 3 by 3 region and
			// {{1,2},{3,4,5,6}}, row one gets 1, 2, N/A, row two gets 3, 4, 5, and row three is
			// all N/A.
			Array rows = (Array)values;
			for (int m = 0; m < rows.Length; m++)
			{
				if (extent.RowStart + m > extent.RowEnd)
				{
					break;
				}
				int rowIndex = extent.RowStart + m;
				object rowValue = rows.GetValue(m);
				if (rowValue == null)
				{
					for (int column = extent.ColumnStart; column <= extent.ColumnEnd; column++)
					{
						target = sheet.ResolveCell(rowIndex, column, false);
						target.SetValueWithType(ErrorValue.NotAvailable, 2);
					}
				}
				else if (rowValue is Array)
				{
					// Reached only for array rows; a row item that is neither null nor an array
					// writes nothing to that row.
					Array columns = (Array)rowValue;
					for (int n = 0; n < columns.Length; n++)
					{
						if (extent.ColumnStart + n > extent.ColumnEnd)
						{
							break;
						}
						target = sheet.ResolveCell(rowIndex, extent.ColumnStart + n, false);
						object value = columns.GetValue(n);
						target.SetValueWithType(value, 2);
					}
					if (extent.ColumnEnd - extent.ColumnStart + 1 > columns.Length)
					{
						for (int column = extent.ColumnStart + columns.Length; column <= extent.ColumnEnd; column++)
						{
							target = sheet.ResolveCell(rowIndex, column, false);
							target.SetValueWithType(ErrorValue.NotAvailable, 2);
						}
					}
				}
			}
			if (rows.Length < extent.RowEnd - extent.RowStart + 1)
			{
				for (int row = extent.RowStart + rows.Length; row <= extent.RowEnd; row++)
				{
					for (int column = extent.ColumnStart; column <= extent.ColumnEnd; column++)
					{
						target = sheet.ResolveCell(row, column, false);
						target.SetValueWithType(ErrorValue.NotAvailable, 2);
					}
				}
			}
		}


		private afe.Workbook2 workbook;


		private ImageEncoder encoder;


		private ExpressionParser parser;


		private ExpressionDecoder decoder;


		private FormulaTokenParser tokenParser;


		private crp.FormulaTextWriter writer;
	}
}
