using System;
using System.Collections;
using System.Text;
using App.Charting.Expressions;
using Config2;
using Conversion;
using Evaluation2;
using ExpressionDecoding;
using vk;

namespace Spreadsheet.Formulas2
{
	/// <summary>
	/// Turns formula bytes of the newer token layout (the package formats) into a FormulaNode tree,
	/// as ExpressionDecoder does for the older layout. The layouts differ in their operand tokens:
	/// rows take 4 bytes and columns 2 (14 bits and the two relative flags), names 4 bytes, text a
	/// 2-byte length and UTF-16 characters, and the formula starts with a 4-byte token length
	/// followed, after the tokens, by a 4-byte length of the extra data (array values). Operators,
	/// function calls and attribute tokens have the same form in both, so those go through
	/// ExpressionDecoder, which also gives them their names. Every node keeps its token bytes as
	/// data, in the newer layout.
	/// </summary>
	internal class FormulaTokenParser
	{
		private Runtime2.Workbook2 host;

		private ExpressionDecoder functions;

		private bool decodingSharedFormula;

		/// <summary>
		/// Set when the last formula parsed calls a defined name that is no built-in function.
		/// </summary>
		internal bool HasSpecialFunction;

		internal FormulaTokenParser(Runtime2.Workbook2 workbook)
		{
			this.host = workbook;
			this.functions = new ExpressionDecoder(workbook);
		}

		/// <summary>
		/// Parses the formula of a cell (data null), formula bytes that start with their 4-byte
		/// token length (start -1), or bare tokens from start to the end of data.
		/// </summary>
		internal FormulaNode ParseTokens(Cell cell, byte[] data, int start)
		{
			int end;
			int extra;
			HasSpecialFunction = false;
			functions.HasSpecialFunction = false;
			if (data == null || start == -1)
			{
				if (data == null)
				{
					data = cell.GetFormulaBytes();
				}
				int length = BitConverter.ToInt32(data, 0);
				start = 4;
				end = 4 + length;
				// The extra data follows the tokens and its own 4-byte length.
				extra = end + 4;
			}
			else
			{
				end = data.Length;
				extra = data.Length;
			}
			ArrayList expression = new ArrayList();
			FormulaNode node = null;
			int ptr = start;
			while (ptr < end)
			{
				byte code = data[ptr];
				switch (code)
				{
					case 0x01:
					case 0x02:
						return ParseSharedFormula(cell, data, ptr);
					case 0x03:
					case 0x04:
					case 0x05:
					case 0x06:
					case 0x07:
					case 0x08:
					case 0x09:
					case 0x0A:
					case 0x0B:
					case 0x0C:
					case 0x0D:
					case 0x0E:
					case 0x0F:
					case 0x10:
					case 0x11:
						if (expression.Count < 2)
						{
							return null;
						}
						node = NewNode(data, ptr, 1);
						node.SetName(FeatureFlags.atbh(OperatorNameId(code)));
						functions.Common_Function(node, expression);
						expression.Add(node);
						ptr++;
						break;
					case 0x12:
						// A unary plus leaves its operand as it is.
						ptr++;
						break;
					case 0x13:
					case 0x14:
					case 0x15:
					{
						if (expression.Count < 1)
						{
							return null;
						}
						node = NewNode(data, ptr, 1);
						node.SetName(FeatureFlags.atbh(OperatorNameId(code)));
						node.SetNodeKind(NodeKind.Operator);
						FormulaNode operand = (FormulaNode)expression[expression.Count - 1];
						operand.SetParent(node);
						node.SetChildren(new ArrayList());
						node.GetChildren().Add(operand);
						expression[expression.Count - 1] = node;
						ptr++;
						break;
					}
					case 0x16:
						node = NewNode(data, ptr, 1);
						node.SetNodeKind(NodeKind.Missing);
						expression.Add(node);
						ptr++;
						break;
					case 0x17:
					{
						int size = 3 + BitConverter.ToUInt16(data, ptr + 1) * 2;
						node = NewNode(data, ptr, size);
						expression.Add(node);
						ptr += size;
						break;
					}
					case 0x18:
					{
						int size = data[ptr + 1] == 0x19 ? 14 : (data[ptr + 1] == 0x1D || data[ptr + 1] == 0x07 ? 6 : 1);
						if (size > 1)
						{
							node = NewNode(data, ptr, size);
							expression.Add(node);
						}
						ptr += size;
						break;
					}
					case 0x19:
						if (data[ptr + 1] <= 2)
						{
							ptr += 4;
							break;
						}
						node = functions.Optional(data, ref ptr, expression, cell);
						if (node == null)
						{
							break;
						}
						if (ptr >= end && node.GetName() == FeatureFlags.atbh(517774))
						{
							return (FormulaNode)expression[expression.Count - 1];
						}
						if (node.GetName() == FeatureFlags.atbh(517760))
						{
							break;
						}
						expression.Add(node);
						break;
					case 0x1C:
					case 0x1D:
						node = NewNode(data, ptr, 2);
						expression.Add(node);
						ptr += 2;
						break;
					case 0x1E:
						node = NewNode(data, ptr, 3);
						expression.Add(node);
						ptr += 3;
						break;
					case 0x1F:
						node = NewNode(data, ptr, 9);
						expression.Add(node);
						ptr += 9;
						break;
					case 0x20:
					case 0x40:
					case 0x60:
						node = NewNode(data, ptr, 15);
						node.SetName(FeatureFlags.atbh(517766));
						ReadArray(node, data, ref extra);
						expression.Add(node);
						ptr += 15;
						break;
					case 0x21:
					case 0x41:
					case 0x61:
						node = functions.FuncVar(data, ptr, expression, cell);
						if (node == null)
						{
							return null;
						}
						node.SetData(Copy(data, ptr, 3));
						ptr += 3;
						break;
					case 0x22:
					case 0x42:
					case 0x62:
						node = functions.Func(data, ptr, expression, cell);
						if (node == null)
						{
							return null;
						}
						node.SetData(Copy(data, ptr, 4));
						if (functions.HasSpecialFunction)
						{
							HasSpecialFunction = true;
						}
						ptr += 4;
						break;
					case 0x26:
					case 0x46:
					case 0x66:
					case 0x27:
					case 0x47:
					case 0x67:
					case 0x28:
					case 0x48:
					case 0x68:
						// The area tokens of a reference subexpression carry no value of their own;
						// the subexpression that follows is parsed as usual.
						ptr += 7;
						break;
					case 0x29:
					case 0x49:
					case 0x69:
						ptr += 3;
						break;
					default:
					{
						int size = OperandSize(code);
						if (size == 0)
						{
							return null;
						}
						node = NewNode(data, ptr, size);
						expression.Add(node);
						ptr += size;
						break;
					}
				}
			}
			if (expression.Count == 0)
			{
				return node;
			}
			return (FormulaNode)expression[expression.Count - 1];
		}

		/// <summary>
		/// The bytes of an operand token with a fixed size in the newer layout, or 0 for a code
		/// that is no such token.
		/// </summary>
		private static int OperandSize(byte code)
		{
			switch (code < 0x20 ? code : (code & 0x1F) | 0x20)
			{
				case 0x23:
					return 5;
				case 0x24:
				case 0x2A:
				case 0x2C:
				case 0x39:
					return 7;
				case 0x25:
				case 0x2B:
				case 0x2D:
					return 13;
				case 0x3A:
				case 0x3C:
					return 9;
				case 0x3B:
				case 0x3D:
					return 15;
				default:
					return 0;
			}
		}

		/// <summary>
		/// The name of an operator node, the same text ExpressionDecoder gives it.
		/// </summary>
		private static int OperatorNameId(byte code)
		{
			switch (code)
			{
				case 0x03: return 517644;
				case 0x04: return 517650;
				case 0x05: return 517656;
				case 0x06: return 517662;
				case 0x07: return 517668;
				case 0x08: return 517674;
				case 0x09: return 517680;
				case 0x0A: return 517686;
				case 0x0B: return 517694;
				case 0x0C: return 517700;
				case 0x0D: return 517708;
				case 0x0E: return 517714;
				case 0x0F: return 517722;
				case 0x10: return 517728;
				case 0x11: return 517734;
				case 0x13: return 517740;
				case 0x14: return 517746;
				default: return 517752;
			}
		}

		private FormulaNode NewNode(byte[] data, int ptr, int size)
		{
			FormulaNode node = new FormulaNode(this.host);
			node.SetData(Copy(data, ptr, size));
			return node;
		}

		private static byte[] Copy(byte[] data, int ptr, int size)
		{
			byte[] copy = new byte[size];
			Array.Copy(data, ptr, copy, 0, size);
			return copy;
		}

		/// <summary>
		/// A shared or table formula token: the formula of the cell it points at is parsed in its
		/// place, once (a shared formula never points further).
		/// </summary>
		private FormulaNode ParseSharedFormula(Cell cell, byte[] data, int ptr)
		{
			int row = BitConverter.ToInt32(data, ptr + 1);
			int column = BitConverter.ToUInt16(data, ptr + 5);
			Cell anchor;
			if (cell.GetRow() == row && cell.GetColumn() == column)
			{
				anchor = cell;
			}
			else
			{
				anchor = cell.GetSheet().ResolveCell(row, column, false);
			}
			if (anchor.GetFormulaInfo() == null || decodingSharedFormula)
			{
				return null;
			}
			decodingSharedFormula = true;
			try
			{
				return ParseTokens(cell, anchor.GetFormulaInfo().GetData(), -1);
			}
			finally
			{
				decodingSharedFormula = false;
			}
		}

		/// <summary>
		/// Reads the values of an array constant from the extra data at pos: the column and row
		/// counts (4 bytes each), then each value row by row, a type byte first: 0 a number (8
		/// bytes), 1 text (2-byte length, UTF-16), 2 a boolean (1 byte), 4 an error code (1 byte and
		/// 3 unused). The node's one child is the grid of values, as ExpressionDecoder gives it.
		/// </summary>
		private static void ReadArray(FormulaNode node, byte[] data, ref int pos)
		{
			node.SetChildren(new ArrayList());
			if (pos + 8 > data.Length)
			{
				return;
			}
			int columns = BitConverter.ToInt32(data, pos);
			int rows = BitConverter.ToInt32(data, pos + 4);
			pos += 8;
			object[][] values = new object[rows][];
			node.GetChildren().Add(values);
			for (int row = 0; row < rows; row++)
			{
				values[row] = new object[columns];
				for (int column = 0; column < columns; column++)
				{
					switch (data[pos])
					{
						case 0x00:
							values[row][column] = BitConverter.ToDouble(data, pos + 1);
							pos += 9;
							break;
						case 0x01:
						{
							int length = BitConverter.ToUInt16(data, pos + 1);
							values[row][column] = Encoding.Unicode.GetString(data, pos + 3, length * 2);
							pos += 3 + length * 2;
							break;
						}
						case 0x02:
							values[row][column] = data[pos + 1] == 0x01;
							pos += 2;
							break;
						case 0x04:
							values[row][column] = EnumConverter.ToErrorCode(data[pos + 1]);
							pos += 5;
							break;
						default:
							pos++;
							break;
					}
				}
			}
		}
	}
}
