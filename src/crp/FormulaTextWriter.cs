using System;
using System.Collections;
using System.Globalization;
using System.Text;
using App.Charting.Expressions;
using App.Spreadsheet;
using App.Spreadsheet3;
using Config2;
using Conversion;
using Evaluation2;
using vk;

namespace crp
{
	/// <summary>
	/// Writes formulas as text, the inverse of the formula parser: formula bytes are turned into a
	/// FormulaNode tree (ExpressionDecoder for the older token layout, FormulaTokenParser for the
	/// newer one) and the tree is written out. Operators and functions are written by the names
	/// the decoders give their nodes; references in A1 form, or in R1C1 form relative to the
	/// given cell. The pieces of reference text (the absolute markers, the sheet separator, the
	/// range separator and the quotes around a sheet name) are the strings the formula functions
	/// use for the same pieces. This class writes the older layout in A1 form; the subclasses
	/// choose the layout and the form.
	/// </summary>
	internal class FormulaTextWriter
	{
		protected Runtime2.Workbook2 workbook;

		private bool newerLayout;

		private bool rowColumnStyle;

		/// <summary>The texts already written for cell formula bytes.</summary>
		private Hashtable cellTexts = new Hashtable();

		/// <summary>The texts of defined names, by name index.</summary>
		private Hashtable nameTexts = new Hashtable();

		internal FormulaTextWriter(Runtime2.Workbook2 workbook) : this(workbook, false, false)
		{
		}

		protected FormulaTextWriter(Runtime2.Workbook2 workbook, bool newerLayout, bool rowColumnStyle)
		{
			this.workbook = workbook;
			this.newerLayout = newerLayout;
			this.rowColumnStyle = rowColumnStyle;
		}

		/// <summary>
		/// Forgets the name texts, so names changed since are read again.
		/// </summary>
		internal void ClearNameTexts()
		{
			nameTexts.Clear();
		}

		/// <summary>
		/// Forgets every text written so far.
		/// </summary>
		internal void ClearAllTexts()
		{
			nameTexts.Clear();
			cellTexts.Clear();
		}

		/// <summary>
		/// The formula of a cell as text, with the leading '='. A cell whose formula has no bytes
		/// gives the formula text it keeps.
		/// </summary>
		internal string GetCellFormulaText(Cell cell)
		{
			byte[] bytes = cell.GetFormulaBytes();
			if (bytes == null)
			{
				return cell.GetFormulaText();
			}
			string text = (string)cellTexts[bytes];
			if (text != null)
			{
				return text;
			}
			FormulaNode node = newerLayout ? new Spreadsheet.Formulas2.FormulaTokenParser(workbook).ParseTokens(cell, null, -1) : new ExpressionDecoding.ExpressionDecoder(workbook).DecodeExpression(cell, null, -1);
			StringBuilder builder = new StringBuilder();
			WriteFormulaTree(builder, node, cell.GetRow(), cell.GetColumn(), true);
			text = builder.ToString();
			cellTexts[bytes] = text;
			return text;
		}

		/// <summary>
		/// Formula bytes as text. With index -1 the bytes start with their token length; otherwise
		/// the tokens start at index and take length bytes, or run to the end of data when length
		/// is -1. Relative references are resolved against row and column; withEquals puts '=' in
		/// front.
		/// </summary>
		internal string FormulaBytesToText(int index, int length, byte[] data, int row, int column, bool withEquals)
		{
			if (data == null)
			{
				return null;
			}
			FormulaNode node;
			if (index == -1)
			{
				node = Parse(data, -1);
			}
			else
			{
				if (length == -1 || index + length > data.Length)
				{
					length = data.Length - index;
				}
				byte[] tokens = new byte[length];
				Array.Copy(data, index, tokens, 0, length);
				node = Parse(tokens, 0);
			}
			StringBuilder builder = new StringBuilder();
			WriteFormulaTree(builder, node, row, column, withEquals);
			return builder.ToString();
		}

		private FormulaNode Parse(byte[] data, int start)
		{
			if (newerLayout)
			{
				return new Spreadsheet.Formulas2.FormulaTokenParser(workbook).ParseTokens(null, data, start);
			}
			return new ExpressionDecoding.ExpressionDecoder(workbook).DecodeExpression(null, data, start);
		}

		/// <summary>
		/// Writes a formula tree into builder.
		/// </summary>
		internal void WriteFormulaTree(StringBuilder builder, FormulaNode node, int row, int column, bool withEquals)
		{
			if (withEquals)
			{
				builder.Append('=');
			}
			if (node != null)
			{
				WriteNode(builder, node, row, column);
			}
		}

		private void WriteNode(StringBuilder builder, FormulaNode node, int row, int column)
		{
			ArrayList children = node.GetChildren();
			byte[] data = node.GetData();
			switch (node.GetNodeKind())
			{
				case NodeKind.Operator:
				{
					byte code = data != null && data.Length > 0 ? data[0] : (byte)0;
					if (code == 0x15)
					{
						builder.Append('(');
						WriteChild(builder, children, 0, row, column);
						builder.Append(')');
					}
					else if (code == 0x12 || code == 0x13)
					{
						builder.Append(node.GetName());
						WriteChild(builder, children, 0, row, column);
					}
					else if (code == 0x14)
					{
						WriteChild(builder, children, 0, row, column);
						builder.Append(node.GetName());
					}
					else
					{
						WriteChild(builder, children, 0, row, column);
						builder.Append(node.GetName());
						WriteChild(builder, children, 1, row, column);
					}
					return;
				}
				case NodeKind.Function:
				case NodeKind.Name:
				case NodeKind.Macro:
					builder.Append(node.displayName != null ? node.displayName : node.GetName());
					builder.Append('(');
					if (children != null)
					{
						for (int index = 0; index < children.Count; index++)
						{
							if (index > 0)
							{
								builder.Append(',');
							}
							WriteChild(builder, children, index, row, column);
						}
					}
					builder.Append(')');
					return;
				case NodeKind.Missing:
					return;
			}
			if (data == null || data.Length == 0)
			{
				// A node of the text parser keeps its operand as text.
				builder.Append(node.GetName());
				return;
			}
			WriteOperand(builder, node, data, row, column);
		}

		private void WriteChild(StringBuilder builder, ArrayList children, int index, int row, int column)
		{
			if (children != null && index < children.Count && children[index] is FormulaNode)
			{
				WriteNode(builder, (FormulaNode)children[index], row, column);
			}
		}

		private void WriteOperand(StringBuilder builder, FormulaNode node, byte[] data, int row, int column)
		{
			byte code = data[0];
			int kind = code < 0x20 ? code : (code & 0x1F) | 0x20;
			switch (kind)
			{
				case 0x17:
					WriteText(builder, data);
					return;
				case 0x18:
					WriteExtended(builder, data, row, column);
					return;
				case 0x1C:
					builder.Append(EnumConverter.ByteErrorText(data[1]));
					return;
				case 0x1D:
					builder.Append((data[1] != 0 ? bool.TrueString : bool.FalseString).ToUpperInvariant());
					return;
				case 0x1E:
					builder.Append(BitConverter.ToUInt16(data, 1).ToString(CultureInfo.InvariantCulture));
					return;
				case 0x1F:
					builder.Append(BitConverter.ToDouble(data, 1).ToString("R", CultureInfo.InvariantCulture));
					return;
				case 0x20:
					WriteArray(builder, node);
					return;
				case 0x23:
					builder.Append(NameText(newerLayout ? BitConverter.ToInt32(data, 1) : BitConverter.ToUInt16(data, 1)));
					return;
				case 0x39:
					WriteExternalName(builder, data);
					return;
				case 0x24:
				case 0x2C:
					WriteCell(builder, data, 1, row, column, kind == 0x2C);
					return;
				case 0x25:
				case 0x2D:
					WriteArea(builder, data, 1, row, column, kind == 0x2D);
					return;
				case 0x3A:
					WriteSheet(builder, BitConverter.ToUInt16(data, 1));
					WriteCell(builder, data, 3, row, column, false);
					return;
				case 0x3B:
					WriteSheet(builder, BitConverter.ToUInt16(data, 1));
					WriteArea(builder, data, 3, row, column, false);
					return;
				case 0x3C:
				case 0x3D:
					WriteSheet(builder, BitConverter.ToUInt16(data, 1));
					builder.Append(EnumConverter.ByteErrorText(0x17));
					return;
				case 0x2A:
				case 0x2B:
					builder.Append(EnumConverter.ByteErrorText(0x17));
					return;
			}
			builder.Append(node.GetName());
		}

		private void WriteText(StringBuilder builder, byte[] data)
		{
			string text;
			if (newerLayout)
			{
				text = Encoding.Unicode.GetString(data, 3, BitConverter.ToUInt16(data, 1) * 2);
			}
			else if ((data[2] & 0x01) == 0)
			{
				text = Encoding.ASCII.GetString(data, 3, data[1]);
			}
			else
			{
				text = Encoding.Unicode.GetString(data, 3, data[1] * 2);
			}
			builder.Append('"');
			builder.Append(text.Replace("\"", "\"\""));
			builder.Append('"');
		}

		/// <summary>
		/// A reference to a table column is written as the area it covers.
		/// </summary>
		private void WriteExtended(StringBuilder builder, byte[] data, int row, int column)
		{
			if (data[1] == 0x1D)
			{
				// An operand of the calculation source: an item of a calculated item's field or a
				// field of a pivot cache, by index.
				int index = BitConverter.ToInt32(data, 2);
				object source = workbook.GetCalculationSource();
				string name = null;
				if (source is App.Formulas.Formula)
				{
					name = ((App.Formulas.Formula)source).GetOperandName(index);
				}
				else if (source is Spreadsheet.DataTable2)
				{
					name = ((Spreadsheet.DataTable2)source).GetHeaderText(index);
				}
				builder.Append(name != null ? name : EnumConverter.ByteErrorText(0x17));
				return;
			}
			int[] area = data[1] == 0x19 ? bjd.ArrayFormulaReader.ResolveTableColumnReference(workbook, data, 0, row, column) : null;
			if (area == null)
			{
				builder.Append(EnumConverter.ByteErrorText(0x17));
				return;
			}
			WriteSheet(builder, area[0]);
			WriteAddress(builder, area[1], area[2], true, true, row, column);
			if (area[3] != area[1] || area[4] != area[2])
			{
				builder.Append(FeatureFlags.atbh(522096));
				WriteAddress(builder, area[3], area[4], true, true, row, column);
			}
		}

		private void WriteArray(StringBuilder builder, FormulaNode node)
		{
			builder.Append('{');
			object[][] rows = node.GetChildren() != null && node.GetChildren().Count > 0 ? node.GetChildren()[0] as object[][] : null;
			if (rows != null)
			{
				for (int r = 0; r < rows.Length; r++)
				{
					if (r > 0)
					{
						builder.Append(';');
					}
					for (int c = 0; c < rows[r].Length; c++)
					{
						if (c > 0)
						{
							builder.Append(',');
						}
						object value = rows[r][c];
						if (value is string)
						{
							builder.Append('"').Append(((string)value).Replace("\"", "\"\"")).Append('"');
						}
						else if (value is bool)
						{
							builder.Append(((bool)value ? bool.TrueString : bool.FalseString).ToUpperInvariant());
						}
						else if (value is double)
						{
							builder.Append(((double)value).ToString("R", CultureInfo.InvariantCulture));
						}
						else if (value is bcm.ErrorValue)
						{
							builder.Append(EnumConverter.ErrorCodeText((bcm.ErrorValue)value));
						}
					}
				}
			}
			builder.Append('}');
		}

		/// <summary>
		/// The text of a defined name; the stored index counts from 1.
		/// </summary>
		private string NameText(int index)
		{
			object text = nameTexts[index];
			if (text == null)
			{
				text = workbook.GetNamedItems().GetAt(index - 1).GetSpeciesName();
				nameTexts[index] = text;
			}
			return (string)text;
		}

		/// <summary>
		/// A name of another book (or an add-in function) is written with its book's sheet prefix.
		/// </summary>
		private void WriteExternalName(StringBuilder builder, byte[] data)
		{
			int reference = BitConverter.ToUInt16(data, 1);
			int nameIndex = newerLayout ? BitConverter.ToInt32(data, 3) : BitConverter.ToUInt16(data, 3);
			int bookIndex = workbook.ExternalSheets().GetSheetAt(reference);
			Links2.LinkTarget link = workbook.ExternalLinks().GetLink(bookIndex);
			if (bookIndex != workbook.GetBookIndex() && !link.IsKindTwo)
			{
				WriteSheet(builder, reference);
			}
			if (nameIndex >= 1 && nameIndex <= link.Items.Count)
			{
				builder.Append(((id.NameEntry)link.Items[nameIndex - 1]).GetName());
			}
		}

		/// <summary>
		/// The book and sheet prefix of a 3-D reference, from the extern sheet entry.
		/// </summary>
		private void WriteSheet(StringBuilder builder, int reference)
		{
			int bookIndex;
			string[] names = Spreadsheet.Formulas3.FormulaTokenReader.ReadSheetNames(workbook, reference, out bookIndex);
			string prefix = names[1];
			if (names[0] != null)
			{
				prefix = "[" + names[0] + "]" + prefix;
			}
			if (prefix != null && WorkbookUtilities.HasSpecialReferenceChars(prefix))
			{
				prefix = FeatureFlags.atbh(348766) + prefix + FeatureFlags.atbh(348772);
			}
			builder.Append(prefix);
			builder.Append(FeatureFlags.atbh(348790));
		}

		/// <summary>
		/// Reads the row and column field of a cell token at offset. In a relative token (the form
		/// of shared formulas) the relative parts are offsets from row and column.
		/// </summary>
		private void ReadCell(byte[] data, int rowOffset, int columnOffset, int row, int column, bool relativeToken, out int cellRow, out int cellColumn, out bool rowAbsolute, out bool columnAbsolute)
		{
			int field = BitConverter.ToUInt16(data, columnOffset);
			rowAbsolute = (field & 0x8000) == 0;
			columnAbsolute = (field & 0x4000) == 0;
			if (newerLayout)
			{
				cellRow = BitConverter.ToInt32(data, rowOffset);
				cellColumn = field & 0x3FFF;
				if (relativeToken && !columnAbsolute && (cellColumn & 0x2000) != 0)
				{
					cellColumn -= 0x4000;
				}
			}
			else
			{
				cellRow = BitConverter.ToUInt16(data, rowOffset);
				cellColumn = field & 0xFF;
				if (relativeToken)
				{
					if (!rowAbsolute)
					{
						cellRow = (short)cellRow;
					}
					if (!columnAbsolute)
					{
						cellColumn = (sbyte)cellColumn;
					}
				}
			}
			if (relativeToken)
			{
				if (!rowAbsolute)
				{
					cellRow += row;
				}
				if (!columnAbsolute)
				{
					cellColumn += column;
				}
			}
		}

		private void WriteCell(StringBuilder builder, byte[] data, int offset, int row, int column, bool relativeToken)
		{
			int cellRow;
			int cellColumn;
			bool rowAbsolute;
			bool columnAbsolute;
			ReadCell(data, offset, offset + (newerLayout ? 4 : 2), row, column, relativeToken, out cellRow, out cellColumn, out rowAbsolute, out columnAbsolute);
			WriteAddress(builder, cellRow, cellColumn, rowAbsolute, columnAbsolute, row, column);
		}

		private void WriteArea(StringBuilder builder, byte[] data, int offset, int row, int column, bool relativeToken)
		{
			int rowSize = newerLayout ? 4 : 2;
			int firstRow;
			int firstColumn;
			int lastRow;
			int lastColumn;
			bool firstRowAbsolute;
			bool firstColumnAbsolute;
			bool lastRowAbsolute;
			bool lastColumnAbsolute;
			ReadCell(data, offset, offset + 2 * rowSize, row, column, relativeToken, out firstRow, out firstColumn, out firstRowAbsolute, out firstColumnAbsolute);
			ReadCell(data, offset + rowSize, offset + 2 * rowSize + 2, row, column, relativeToken, out lastRow, out lastColumn, out lastRowAbsolute, out lastColumnAbsolute);
			int maxRow = newerLayout ? 1048575 : 65535;
			int maxColumn = newerLayout ? 16383 : 255;
			if (!rowColumnStyle && firstColumn == 0 && lastColumn == maxColumn)
			{
				// Whole rows: the row numbers alone.
				WriteRow(builder, firstRow, firstRowAbsolute);
				builder.Append(FeatureFlags.atbh(522096));
				WriteRow(builder, lastRow, lastRowAbsolute);
				return;
			}
			if (!rowColumnStyle && firstRow == 0 && lastRow == maxRow)
			{
				// Whole columns: the column letters alone.
				WriteColumn(builder, firstColumn, firstColumnAbsolute);
				builder.Append(FeatureFlags.atbh(522096));
				WriteColumn(builder, lastColumn, lastColumnAbsolute);
				return;
			}
			WriteAddress(builder, firstRow, firstColumn, firstRowAbsolute, firstColumnAbsolute, row, column);
			builder.Append(FeatureFlags.atbh(522096));
			WriteAddress(builder, lastRow, lastColumn, lastRowAbsolute, lastColumnAbsolute, row, column);
		}

		private void WriteRow(StringBuilder builder, int cellRow, bool absolute)
		{
			if (absolute)
			{
				builder.Append(FeatureFlags.atbh(348778));
			}
			builder.Append(cellRow + 1);
		}

		private void WriteColumn(StringBuilder builder, int cellColumn, bool absolute)
		{
			if (absolute)
			{
				builder.Append(FeatureFlags.atbh(348784));
			}
			builder.Append(SpreadsheetUtils.ToColumnLetters(cellColumn));
		}

		/// <summary>
		/// One cell address: A1 with the absolute markers, or R1C1 where a relative part is the
		/// offset from the formula cell in brackets.
		/// </summary>
		private void WriteAddress(StringBuilder builder, int cellRow, int cellColumn, bool rowAbsolute, bool columnAbsolute, int row, int column)
		{
			if (rowColumnStyle)
			{
				builder.Append('R');
				if (rowAbsolute)
				{
					builder.Append(cellRow + 1);
				}
				else if (cellRow != row)
				{
					builder.Append('[').Append(cellRow - row).Append(']');
				}
				builder.Append('C');
				if (columnAbsolute)
				{
					builder.Append(cellColumn + 1);
				}
				else if (cellColumn != column)
				{
					builder.Append('[').Append(cellColumn - column).Append(']');
				}
				return;
			}
			WriteColumn(builder, cellColumn, columnAbsolute);
			WriteRow(builder, cellRow, rowAbsolute);
		}
	}
}
