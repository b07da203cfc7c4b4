/*
 * Turns formula text into a tree of FormulaNode objects. Parse walks the characters once and
 * collects plain text such as numbers, names and references in a StringBuilder. It hands that text
 * to a FormulaTokenList whenever an operator, separator or bracket ends it. Quoted text, bracketed
 * parts and error literals are copied whole by helper readers; each returns the index of its last
 * consumed character, and the caller's for loop then steps past it. An opening parenthesis
 * recurses into ParseFunction, which builds each comma-separated argument separately, a brace goes
 * to ParseArray, and each finished token list is split by BuildTree and ReduceByPrecedence, with
 * malformed text raising FormulaException with the Syntax code.
 */
using System;
using System.Text;
using System.Collections;

using App.Charting.Expressions;
using App.Tables;
using Codes3;
using Config2;
using Errors2;
using FormulaTokens2;
using Runtime2;
using Runtime3;
using vk;


namespace ExpressionParsing
{

	/// <summary>
	/// Holds a workbook only so that IsReservedAhead can look up defined names. Other parsing state
	/// lives in locals, so one instance can parse several strings in turn.
	/// </summary>
	internal class ExpressionParser
	{
	
		/// <summary>
		/// Shared syntax-error text, set once by the static constructor and used by the throws that
		/// give no more specific message.
		/// </summary>
		private static string invalidFormulaMessage;

		private Workbook2 workbook;

		
		/// <summary>
		/// Calls Runtime3.Bootstrap before storing the workbook that IsReservedAhead queries.
		/// </summary>
		internal ExpressionParser(Workbook2 workbook)
		{
			Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
			this.workbook = workbook;
		}
		
		/// <summary>
		/// Scans text from position to its end and returns the root node, or null when no token was
		/// produced, as for text of only spaces. The space and exponent checks still read
		/// characters before position.
		/// </summary>
		internal FormulaNode Parse(string text, int position)
		{
			FormulaTokenList tokens = new FormulaTokenList();
			char[] chars = text.ToCharArray();
			StringBuilder buffer = new StringBuilder();
			for (; position < chars.Length; position++)
			{
				switch (chars[position])
				{
					case ' ':
					{
						// Collapses a run of spaces; next ends on the first non-space or on
						// chars.Length.
						int next = position + 1;
						while (next < chars.Length && chars[next] == ' ')
						{
							next++;
						}

						// A space run becomes a token only when text sits on both sides, as in 'A1
						// B1'. Next to an operator character, a parenthesis, or at either end it
						// is dropped, and position = next - 1 lets the loop resume on the first
						// non-space.
						bool separated = position == 0 || IsOperatorBoundary(chars[position - 1]) || next == chars.Length || IsOperatorBoundary(chars[next]);
						if (!separated)
						{
							tokens.AppendRawToken(buffer, FeatureFlags.atbh(538104), 15, null);
						}

						position = next - 1;
						break;
					}

					case '"':
						position = ReadDoubleQuoted(chars, buffer, position);
						break;

					case '#':
						// '#' starts an error literal only at the beginning of a token; inside
						// text such as a name it is kept as an ordinary character.
						if (buffer.Length == 0)
						{
							position = ReadErrorLiteral(buffer, chars, position);
						}
						else
						{
							buffer.Append(chars[position]);
						}
						break;

					case '%':
						// A false result from AppendText is turned into a syntax error.
						if (!tokens.AppendText(buffer))
						{
							throw new FormulaException(ErrorCode.Syntax, invalidFormulaMessage);
						}
						break;

					case '&':
						tokens.AppendRawToken(buffer, FeatureFlags.atbh(538110), 2, ByteCodes.Code8);
						break;

					case '\'':
						position = ReadSingleQuoted(chars, buffer, position);
						break;

					case '(':
					{
						// The text gathered so far becomes the function name, and ParseFunction
						// returns the index of the matching ')', so the whole call is inserted as
						// a single node.
						FormulaNode function = new FormulaNode();
						position = ParseFunction(function, buffer, chars, position);
						tokens.InsertNode(function);
						break;
					}

					case '*':
						tokens.AppendRawToken(buffer, FeatureFlags.atbh(538116), 4, ByteCodes.Code5);
						break;

					case '+':
						// In a number such as 1E+5 the '+' is dropped, leaving 1E5 in the buffer;
						// elsewhere it becomes a token.
						if (!IsExponentSign(chars, position))
						{
							tokens.AppendToken(buffer, FeatureFlags.atbh(538122), true);
						}
						break;

					case ',':
						tokens.AppendRawToken(buffer, FeatureFlags.atbh(538128), 9, null);
						break;

					case '-':
						// An exponent '-' stays part of the number, so 2e-3 reaches the token list
						// as one piece of text.
						if (IsExponentSign(chars, position))
						{
							buffer.Append(chars[position]);
						}
						else
						{
							tokens.AppendToken(buffer, FeatureFlags.atbh(538134), false);
						}
						break;

					case '/':
						tokens.AppendRawToken(buffer, FeatureFlags.atbh(538140), 4, ByteCodes.Code6);
						break;

					case ':':
						// A colon after some text stays inside it, as in A1:B2, unless
						// IsReservedAhead says what follows makes it an operator. With no text
						// before it, it is always an operator token.
						if (buffer.Length != 0 && !IsReservedAhead(chars, position, buffer))
						{
							buffer.Append(chars[position]);
						}
						else
						{
							tokens.AppendRawToken(buffer, FeatureFlags.atbh(538146), 17, null);
						}
						break;

					case '<':
						// A '<' as the very last character adds no token.
						if (position + 1 == chars.Length)
						{
							break;
						}

						// The two-character forms '<=' and '<>' consume their second character by
						// advancing position.
						switch (chars[position + 1])
						{
							case '=':
								tokens.AppendRawToken(buffer, FeatureFlags.atbh(538158), 1, ByteCodes.Code10);
								position++;
								break;

							case '>':
								tokens.AppendRawToken(buffer, FeatureFlags.atbh(538166), 1, ByteCodes.Code14);
								position++;
								break;

							default:
								tokens.AppendRawToken(buffer, FeatureFlags.atbh(538152), 1, ByteCodes.Code9);
								break;
						}
						break;

					case '=':
						tokens.AppendRawToken(buffer, FeatureFlags.atbh(538174), 1, ByteCodes.Code11);
						break;

					case '>':
						// '>=' is read as one operator; otherwise a lone '>'.
						if (position + 1 != chars.Length && chars[position + 1] == '=')
						{
							tokens.AppendRawToken(buffer, FeatureFlags.atbh(538180), 1, ByteCodes.Code12);
							position++;
						}
						else
						{
							tokens.AppendRawToken(buffer, FeatureFlags.atbh(538188), 1, ByteCodes.Code13);
						}
						break;

					case '\n':
					case '\r':
						break;

					case '{':
					{
						// An array constant must start a token; text directly before '{' is a
						// syntax error.
						if (buffer.Length != 0)
						{
							throw new FormulaException(ErrorCode.Syntax, invalidFormulaMessage);
						}

						FormulaNode array = new FormulaNode();
						position = ParseArray(array, chars, position);
						tokens.InsertNode(array);
						break;
					}

					case '^':
						tokens.AppendRawToken(buffer, FeatureFlags.atbh(538194), 5, ByteCodes.Code7);
						break;

					case '[':
						// Bracketed text is copied into the buffer as part of the current token,
						// nested brackets included.
						position = ReadBracketed(buffer, chars, position);
						break;

					default:
						buffer.Append(chars[position]);
						break;
				}
			}
			
			// Text left after the last operator still has to become a token before the tree is
			// built.
			if (buffer.Length != 0)
			{
				tokens.FlushText(buffer);
			}

			return BuildTree(tokens);
		}

		/// <summary>
		/// Characters that end an operand, so a space next to one of them is not a token.
		/// Parentheses count, but quotes, square brackets and braces do not.
		/// </summary>
		private static bool IsOperatorBoundary(char value)
		{
			switch (value)
			{
				case ' ':
				case '%':
				case '&':
				case '(':
				case ')':
				case '*':
				case '+':
				case ',':
				case '-':
				case '/':
				case ':':
				case '<':
				case '=':
				case '>':
				case '^':
					return true;

				default:
					return false;
			}
		}
		
		/// <summary>
		/// True when the sign follows an E or e that itself follows a digit, as at index 2 in 2e-3.
		/// The position - 1 &gt; 0 test needs position to be at least 2, so chars[position - 2] is
		/// in range. Only one digit before the E is checked, so text like X1E-2 also matches.
		/// </summary>
		private static bool IsExponentSign(char[] chars, int position)
		{
			if (position - 1 > 0)
			{
				if (chars[position - 1] == 'E' || chars[position - 1] == 'e')
				{
					return char.IsDigit(chars[position - 2]);
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// Copies from the opening '[' through its matching ']' into buffer and returns that
		/// closing index. depth counts nesting, so [a[b]] ends at its last character, not at the
		/// first ']'. Quoted parts go through the quote readers, so brackets inside quotes are not
		/// counted. Without a match the rest is copied and chars.Length is returned, which also
		/// ends the caller's loop.
		/// </summary>
		private int ReadBracketed(StringBuilder buffer, char[] chars, int position)
		{
			int depth = 1;
			buffer.Append(chars[position]);
			position++;
			for (; position < chars.Length; position++)
			{
				switch (chars[position])
				{
					case '[':
						buffer.Append(chars[position]);
						depth++;
						break;

					case ']':
						buffer.Append(chars[position]);
						depth--;
						if (depth == 0)
						{
							return position;
						}
						break;

					case '\'':
						position = ReadSingleQuoted(chars, buffer, position);
						break;

					case '"':
						position = ReadDoubleQuoted(chars, buffer, position);
						break;

					default:
						buffer.Append(chars[position]);
						break;
				}
			}
			
			return position;
		}

		/// <summary>
		/// Returns '\0' past the end, so the fixed-length lookaheads below need no range checks.
		/// </summary>
		private static char CharAt(char[] chars, int index)
		{
			return index < chars.Length ? chars[index] : '\0';
		}
		
		/// <summary>
		/// Matches a fixed set of spellings after the '#' at position, appends the
		/// FeatureFlags.atbh value for that spelling, and returns the index of its last character.
		/// Any other text after '#' is a syntax error. A spelling cut short by the end of input is
		/// also an error, since CharAt then yields '\0'.
		/// </summary>
		private int ReadErrorLiteral(StringBuilder buffer, char[] chars, int position)
		{
			switch (CharAt(chars, position + 1))
			{
				case 'D':
					if (CharAt(chars, position + 2) == 'I' && CharAt(chars, position + 3) == 'V' && CharAt(chars, position + 4) == '/' && CharAt(chars, position + 5) == '0' && CharAt(chars, position + 6) == '!')
					{
						buffer.Append(FeatureFlags.atbh(538258));
						return position + 6;
					}
					break;

				case 'N':
					// Three spellings share the 'N' prefix, so the third character picks which one
					// to check.
					switch (CharAt(chars, position + 2))
					{
						case 'U':
							if (CharAt(chars, position + 3) == 'L' && CharAt(chars, position + 4) == 'L' && CharAt(chars, position + 5) == '!')
							{
								buffer.Append(FeatureFlags.atbh(538200));
								return position + 5;
							}

							if (CharAt(chars, position + 3) == 'M' && CharAt(chars, position + 4) == '!')
							{
								buffer.Append(FeatureFlags.atbh(538216));
								return position + 4;
							}
							break;

						case 'A':
							if (CharAt(chars, position + 3) == 'M' && CharAt(chars, position + 4) == 'E' && CharAt(chars, position + 5) == '?')
							{
								buffer.Append(FeatureFlags.atbh(538230));
								return position + 5;
							}
							break;

						case '/':
							if (CharAt(chars, position + 3) == 'A')
							{
								buffer.Append(FeatureFlags.atbh(538246));
								return position + 3;
							}
							break;
					}
					break;

				case 'V':
					if (CharAt(chars, position + 2) == 'A' && CharAt(chars, position + 3) == 'L' && CharAt(chars, position + 4) == 'U' && CharAt(chars, position + 5) == 'E' && CharAt(chars, position + 6) == '!')
					{
						buffer.Append(FeatureFlags.atbh(538276));
						return position + 6;
					}
					break;

				case 'R':
					if (CharAt(chars, position + 2) == 'E' && CharAt(chars, position + 3) == 'F' && CharAt(chars, position + 4) == '!')
					{
						buffer.Append(FeatureFlags.atbh(538294));
						return position + 4;
					}
					break;
			}

			throw new FormulaException(ErrorCode.Syntax, invalidFormulaMessage);
		}
		
		/// <summary>
		/// Reads an array constant from the '{' at position into node and returns the index of the
		/// closing '}'. Every row must match the first row's width: {1,2;3,4} gives two rows of
		/// two, while {1,2;3} is rejected. Each cell keeps its raw text as the name of a Value node
		/// whose parent is the array node; the text is not parsed as an expression.
		/// </summary>
		private int ParseArray(FormulaNode node, char[] chars, int position)
		{
			ArrayList rows = new ArrayList();
			position = ReadArrayRows(rows, chars, position);
			// -1 means no row has been measured yet.
			int width = -1;
			for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
			{
				ArrayList row = (ArrayList) rows[rowIndex];
				if (width == -1)
				{
					width = row.Count;
				}
				else if (row.Count != width)
				{
					throw new FormulaException(ErrorCode.Syntax, FeatureFlags.atbh(538316));
				}
			}

			node.SetName(FeatureFlags.atbh(538308));
			node.SetNodeKind(NodeKind.Array);
			FormulaNode[][] cells = new FormulaNode[rows.Count][];
			for (int rowIndex = 0; rowIndex < cells.Length; rowIndex++)
			{
				ArrayList row = (ArrayList) rows[rowIndex];
				cells[rowIndex] = new FormulaNode[row.Count];
				for (int column = 0; column < row.Count; column++)
				{
					string value = (string) row[column];
					FormulaNode cell = new FormulaNode();
					cell.SetParent(node);
					cell.SetName(value);
					cell.SetNodeKind(NodeKind.Value);
					cells[rowIndex][column] = cell;
				}
			}

			node.AddGroup(cells);
			return position;
		}
		
		/// <summary>
		/// Splits the text after '{' into rows at ';' and cells at ','. The first row is added
		/// before scanning, so {} still yields one row with one empty cell. Line breaks are
		/// dropped, quotes keep their delimiters, spaces stay in the cell text, and an unclosed
		/// array returns chars.Length.
		/// </summary>
		private int ReadArrayRows(ArrayList rows, char[] chars, int position)
		{
			ArrayList row = new ArrayList();
			rows.Add(row);
			StringBuilder cell = new StringBuilder();
			position++;
			for (; position < chars.Length; position++)
			{
				switch (chars[position])
				{
					case '}':
						row.Add(cell.ToString());
						// The cell builder is reused, so it is emptied after each cell.
						cell.Remove(0, cell.Length);
						return position;

					case ';':
						row.Add(cell.ToString());
						cell.Remove(0, cell.Length);
						row = new ArrayList();
						rows.Add(row);
						break;

					case ',':
						row.Add(cell.ToString());
						cell.Remove(0, cell.Length);
						break;

					case '\r':
					case '\n':
						break;

					case '\'':
						position = ReadSingleQuoted(chars, cell, position);
						break;

					case '"':
						position = ReadDoubleQuoted(chars, cell, position);
						break;

					default:
						cell.Append(chars[position]);
						break;
				}
			}
			
			return position;
		}
		
		/// <summary>
		/// Parses the part that starts at the '(' at position and returns the index of its ')'.
		/// With no preceding text the node is a Group; otherwise it is a Function named in upper
		/// case, with the original spelling in displayName. The name buffer belongs to the caller
		/// and is cleared here. Each comma-separated argument becomes its own child subtree.
		/// </summary>
		private int ParseFunction(FormulaNode node, StringBuilder name, char[] chars, int position)
		{
			if (name.Length == 0)
			{
				node.SetName(FeatureFlags.atbh(538350));
				node.SetNodeKind(NodeKind.Group);
			}
			else
			{
				node.SetNodeKind(NodeKind.Function);
				node.SetName(name.ToString().ToUpperInvariant());
				node.displayName = name.ToString();
				name.Remove(0, name.Length);
			}
			
			FormulaTokenList tokens = new FormulaTokenList();
			StringBuilder buffer = new StringBuilder();
			// skipped counts whitespace consumed since lastSeparator, the index of the '(' or of
			// the last ','. Together they tell whether an argument slot is empty.
			int skipped = 0;
			int lastSeparator = position;
			position++;
			for (; position < chars.Length; position++)
			{
				switch (chars[position])
				{
					case ' ':
					{
						int spaceAt = position;
						int back = position - 1;
						// Line breaks just before the space are pulled into the run by moving
						// position back, so they count toward skipped.
						while (back >= 0 && (chars[back] == '\r' || chars[back] == '\n'))
						{
							back--;
							position--;
						}

						int next = spaceAt + 1;
						while (next < chars.Length && (chars[next] == ' ' || chars[next] == '\r' || chars[next] == '\n'))
						{
							next++;
						}

						// For '(\n ,' with '(' at 0: the space at 2 moves position back to 1 and
						// next becomes 3, so skipped gets 2. Then 0 + 2 + 1 equals the comma's
						// index 3, and the comma is seen as closing an empty argument.
						skipped += next - position;
						bool separated = position == 0 || IsOperatorBoundary(chars[position - 1]) || next == chars.Length || IsOperatorBoundary(chars[next]);
						if (!separated)
						{
							tokens.AppendRawToken(buffer, FeatureFlags.atbh(538358), 15, null);
						}

						position = next - 1;
						break;
					}

					case '"':
						position = ReadDoubleQuoted(chars, buffer, position);
						break;

					case '#':
						if (buffer.Length == 0)
						{
							position = ReadErrorLiteral(buffer, chars, position);
						}
						else
						{
							buffer.Append(chars[position]);
						}
						break;

					case '%':
						if (!tokens.AppendText(buffer))
						{
							throw new FormulaException(ErrorCode.Syntax, invalidFormulaMessage);
						}
						break;

					case '&':
						tokens.AppendRawToken(buffer, FeatureFlags.atbh(538364), 2, ByteCodes.Code8);
						break;

					case '\'':
						position = ReadSingleQuoted(chars, buffer, position);
						break;

					case '(':
					{
						FormulaNode inner = new FormulaNode();
						position = ParseFunction(inner, buffer, chars, position);
						tokens.InsertNode(inner);
						break;
					}

					case '*':
						tokens.AppendRawToken(buffer, FeatureFlags.atbh(538370), 4, ByteCodes.Code5);
						break;

					case '+':
						if (!IsExponentSign(chars, position))
						{
							tokens.AppendToken(buffer, FeatureFlags.atbh(538376), true);
						}
						break;

					case ',':
						// An argument with no text directly after the previous separator, apart
						// from skipped whitespace, becomes an empty Value child: F(,1) gets an
						// empty first child.
						if (buffer.Length == 0 && lastSeparator + skipped + 1 == position)
						{
							FormulaNode empty = new FormulaNode();
							empty.SetNodeKind(NodeKind.Value);
							node.AddChild(empty);
						}
						else
						{
							if (buffer.Length != 0)
							{
								tokens.FlushText(buffer);
							}

							// tokens is reused for the next argument, so it is cleared once built
							// into a child.
							if (tokens.Count != 0)
							{
								node.AddChild(BuildTree(tokens));
								tokens.Clear();
							}
						}

						lastSeparator = position;
						skipped = 0;
						break;

					case '-':
						if (IsExponentSign(chars, position))
						{
							buffer.Append(chars[position]);
						}
						else
						{
							tokens.AppendToken(buffer, FeatureFlags.atbh(538382), false);
						}
						break;

					case '/':
						tokens.AppendRawToken(buffer, FeatureFlags.atbh(538388), 4, ByteCodes.Code6);
						break;

					case ':':
						if (buffer.Length != 0 && !IsReservedAhead(chars, position, buffer))
						{
							buffer.Append(chars[position]);
						}
						else
						{
							tokens.AppendRawToken(buffer, FeatureFlags.atbh(538394), 17, null);
						}
						break;

					case '<':
						if (position + 1 == chars.Length)
						{
							break;
						}

						switch (chars[position + 1])
						{
							case '=':
								tokens.AppendRawToken(buffer, FeatureFlags.atbh(538406), 1, ByteCodes.Code10);
								position++;
								break;

							case '>':
								tokens.AppendRawToken(buffer, FeatureFlags.atbh(538414), 1, ByteCodes.Code14);
								position++;
								break;

							default:
								tokens.AppendRawToken(buffer, FeatureFlags.atbh(538400), 1, ByteCodes.Code9);
								break;
						}
						break;

					case '=':
						tokens.AppendRawToken(buffer, FeatureFlags.atbh(538422), 1, ByteCodes.Code11);
						break;

					case '>':
						if (position + 1 != chars.Length && chars[position + 1] == '=')
						{
							tokens.AppendRawToken(buffer, FeatureFlags.atbh(538428), 1, ByteCodes.Code12);
							position++;
						}
						else
						{
							tokens.AppendRawToken(buffer, FeatureFlags.atbh(538436), 1, ByteCodes.Code13);
						}
						break;

					case '\n':
					case '\r':
						break;

					// The closing parenthesis flushes the last argument. A trailing empty slot, as
					// in F(1,), adds an empty Value child. F() adds no child, because its slot
					// follows '(' and not ','.
					case ')':
						if (buffer.Length != 0)
						{
							tokens.FlushText(buffer);
						}
						else if (lastSeparator + skipped + 1 == position && chars[lastSeparator] == ',')
						{
							FormulaNode empty = new FormulaNode();
							empty.SetNodeKind(NodeKind.Value);
							node.AddChild(empty);
							if (node.GetNodeKind() == NodeKind.Group && node.GetChildren().Count == 1)
							{
								node.SetNodeKind(NodeKind.Value);
							}

							return position;
						}

						if (tokens.Count != 0)
						{
							node.AddChild(BuildTree(tokens));
						}

						// A Group holding one child, such as (1+2), is marked Value instead.
						if (node.GetNodeKind() == NodeKind.Group && node.GetChildren().Count == 1)
						{
							node.SetNodeKind(NodeKind.Value);
						}

						return position;

					case '{':
					{
						if (buffer.Length != 0)
						{
							throw new FormulaException(ErrorCode.Syntax, invalidFormulaMessage);
						}

						FormulaNode array = new FormulaNode();
						position = ParseArray(array, chars, position);
						tokens.InsertNode(array);
						break;
					}

					case '^':
						tokens.AppendRawToken(buffer, FeatureFlags.atbh(538442), 5, ByteCodes.Code7);
						break;

					case '[':
						position = ReadBracketed(buffer, chars, position);
						break;

					default:
						buffer.Append(chars[position]);
						break;
				}
			}

			// Reached only when no ')' closes the part; the same Group check applies and
			// chars.Length is returned.
			if (node.GetNodeKind() == NodeKind.Group && node.GetChildren().Count == 1)
			{
				node.SetNodeKind(NodeKind.Value);
			}

			return position;
		}

		/// <summary>
		/// Decides whether the colon at position, after the text in buffer, is an operator (true)
		/// rather than part of that text. It scans over ordinary characters. An operator, space,
		/// ')' or brace first gives false, and a '"', '(' or another ':' gives true. At '!' or a
		/// single quote it is true only when the upper-cased buffer is not a defined name of the
		/// workbook. Reaching the end gives false, so A1:B2 stays one piece of text.
		/// </summary>
		internal bool IsReservedAhead(char[] chars, int position, StringBuilder buffer)
		{
			position++;
			for (; position < chars.Length; position++)
			{
				switch (chars[position])
				{
					case ' ':
					case '%':
					case '&':
					case ')':
					case '*':
					case '+':
					case ',':
					case '-':
					case '/':
					case '<':
					case '=':
					case '>':
					case '^':
					case '{':
					case '}':
						return false;

					case '!':
					case '\'':
						return workbook.GetDefinedNames()[buffer.ToString().ToUpper()] == null;

					case '"':
					case '(':
					case ':':
						return true;
				}
			}

			return false;
		}
		
		/// <summary>
		/// Copies a single-quoted part, both quotes included, into buffer and returns the closing
		/// index. A doubled quote is copied as two characters and does not end the part, so 'it''s'
		/// is read whole. An unclosed part copies the rest and returns chars.Length without an
		/// error.
		/// </summary>
		internal int ReadSingleQuoted(char[] chars, StringBuilder buffer, int position)
		{
			buffer.Append(chars[position]);
			position++;
			for (; position < chars.Length; position++)
			{
				buffer.Append(chars[position]);
				if (chars[position] != '\'')
				{
					continue;
				}
				
				if (position + 1 == chars.Length || chars[position + 1] != '\'')
				{
					break;
				}
				buffer.Append(chars[position + 1]);
				
				position++;
			}
			
			return position;
		}
		
		/// <summary>
		/// Works like ReadSingleQuoted, but a doubled quote leaves only one '"' in buffer, because
		/// the extra increment skips the second. An unclosed string reaches chars.Length and raises
		/// a syntax error, and so does one whose last two characters are a doubled quote.
		/// </summary>
		internal int ReadDoubleQuoted(char[] chars, StringBuilder buffer, int position)
		{
			buffer.Append(chars[position]);
			position++;
			for (; position < chars.Length; position++)
			{
				buffer.Append(chars[position]);
				if (chars[position] != '"')
				{
					continue;
				}
				
				if (position + 1 == chars.Length || chars[position + 1] != '"')
				{
					break;
				}
				
				position++;
			}
			
			if (position == chars.Length)
			{
				throw new FormulaException(ErrorCode.Syntax, invalidFormulaMessage);
			}
			
			return position;
		}
		
		/// <summary>
		/// No tokens gives null and one token is returned as is. Longer lists are copied into an
		/// array and split by ReduceByPrecedence, starting with 1 as the hint.
		/// </summary>
		internal FormulaNode BuildTree(FormulaTokenList tokens)
		{
			switch (tokens.Count)
			{
				case 0:
					return null;
				
				case 1:
					return tokens[0];

				default:
					FormulaNode[] nodes = new FormulaNode[tokens.Count];
					for (int index = 0; index < nodes.Length; index++)
					{
						nodes[index] = tokens[index];
					}

					return ReduceByPrecedence(nodes, 0, nodes.Length - 1, 1);
			}
		}
		
		/// <summary>
		/// Picks the root operator of nodes[first..last] and recurses on each side. The scan runs
		/// right to left and keeps the Operator node with the smallest index, the rightmost one on
		/// ties, so [a, -, b, -, c] with equal values becomes (a-b)-c. An index equal to the
		/// precedence hint ends the scan at once. For [a, op4, b, op2, c], with the numbers as
		/// index values, op2 wins and the left side splits at op4, giving op2(op4(a, b), c). A
		/// range without an operator yields its first node.
		/// </summary>
		internal FormulaNode ReduceByPrecedence(FormulaNode[] nodes, int first, int last, int precedence)
		{
			int lowest = 255;
			int split = -1;
			for (int index = last; index >= first; index--)
			{
				FormulaNode candidate = nodes[index];
				if (candidate.GetNodeKind() != NodeKind.Operator)
				{
					continue;
				}

				if (candidate.index == precedence)
				{
					lowest = precedence;
					split = index;
					break;
				}

				if (candidate.index < lowest)
				{
					lowest = candidate.index;
					split = index;
				}
			}
			
			if (split != -1)
			{
				FormulaNode root = nodes[split];
				// A side with a single node is added directly; a longer side is reduced with the
				// chosen value as the new hint.
				if (split - 1 == first)
				{
					root.AddChild(nodes[split - 1]);
				}
				else
				{
					root.AddChild(ReduceByPrecedence(nodes, first, split - 1, lowest));
				}
				
				if (split + 1 == last)
				{
					root.AddChild(nodes[split + 1]);
				}
				else
				{
					root.AddChild(ReduceByPrecedence(nodes, split + 1, last, lowest));
				}
				
				return root;
			}
			
			return nodes[first];
		}
		
		/// <summary>
		/// Loads the shared syntax-error text once per type, after the same bootstrap call as the
		/// instance constructor.
		/// </summary>
		static ExpressionParser()
		{
			Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
			invalidFormulaMessage = FeatureFlags.atbh(538448);
		}
	}
	
}
