/*
 * Static helpers for formula handling. They split and scan reference text while honouring quotes,
 * turn sheet and workbook references into index sets backed by the workbook's external link and
 * external sheet tables, and coerce evaluated values into numbers, dates, booleans or text.
 * ResolveReference is the entry point for references; it may call ResolveExternalReference, which
 * calls FindLinkedSheetRange, and both can append entries to the workbook's tables, so resolving a
 * reference can change the workbook. The value helpers accept scalars, double[][] matrices, flat
 * arrays and arrays of arrays, and pick the shape from the first element. Most of them pass an
 * ErrorValue input back unchanged and route scalars through ConvertToDouble.
 */
using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using anj;
using apk;
using App.Charting.Expressions;
using App.Spreadsheet;
using App.Spreadsheet3;
using apt;
using Arrays;
using Config2;
using ayp;
using Errors2;
using bcm;
using bme;
using bvo;
using cet;
using Evaluation2;
using Codes3;
using Links2;
using Conversions2;
using vk;
using wx;

namespace App.Formulas3
{
	/// <summary>
	/// Has no fields and every member is static; the reference helpers write to the workbook
	/// objects passed to them, not to shared state here.
	/// </summary>
	internal class FormulaHelpers
	{
		/// <summary>
		/// Splits text on separator, treating each single-quoted run as one unit so separators
		/// inside it do not split; the quotes stay in the parts. For "'a,b',c" with ',' the opening
		/// quote is appended, the inner loop copies a, comma, b and the closing quote, and the
		/// outer i++ moves to the real comma, giving "'a,b'" and "c". A doubled quote as in 'it''s'
		/// closes a run and at once reopens it, so that text stays whole.
		/// </summary>
		internal static string[] SplitQuoted(string text, char separator)
		{
			// Without any quote the library split gives the same parts; an empty string yields one
			// empty part.
			if (text.IndexOf('\'') == -1)
			{
				return text.Split(new char[]
				{
					separator
				});
			}
			char[] chars = text.ToCharArray();
			ArrayList parts = new ArrayList();
			StringBuilder current = new StringBuilder(chars.Length);
			for (int i = 0; i < chars.Length; i++)
			{
				if (chars[i] == separator)
				{
					parts.Add(current.ToString());
					current = new StringBuilder(chars.Length);
				}
				else if (chars[i] == '\'')
				{
					current.Append(chars[i]);
					// Moves past the opening quote. The inner loop copies up to and including the
					// closing quote and leaves i on it, so the outer i++ resumes after it. An
					// unclosed quote swallows the rest of the text, separators included.
					i++;
					while (i < chars.Length)
					{
						current.Append(chars[i]);
						if (chars[i] == '\'')
						{
							break;
						}
						i++;
					}
				}
				else
				{
					current.Append(chars[i]);
				}
			}
			// The last part is always added, so n separators give n + 1 parts and a trailing
			// separator gives an empty final part.
			parts.Add(current.ToString());
			string[] result = new string[parts.Count];
			for (int j = 0; j < parts.Count; j++)
			{
				result[j] = (string)parts[j];
			}
			return result;
		}

		/// <summary>
		/// Returns a new string in which each occurrence of the first configured token is replaced
		/// by the second; the caller's string is unchanged because strings are immutable.
		/// </summary>
		internal static string ReplaceDelimiters(string text)
		{
			text = text.Replace(FeatureFlags.atbh(315932), FeatureFlags.atbh(315938));
			return text;
		}

		/// <summary>
		/// Returns the index of the last separator outside single- or double-quoted spans, or -1.
		/// When the backward scan meets a quote, it jumps to the matching quote of the same kind,
		/// so a separator inside that span is ignored. For "Sheet!'a!b'" and '!' the scan hits the
		/// quote at 10, skips back to the quote at 6 and returns 5.
		/// </summary>
		internal static int LastUnquotedIndexOf(string text, char separator)
		{
			int i = text.Length - 1;
			while (i >= 0)
			{
				char c = text[i];
				if (c == '"' || c == '\'')
				{
					// The span ends only at the same character, so a single quote inside a
					// double-quoted span is passed over.
					char quote = text[i];
					i--;
					while (i >= 0)
					{
						if (text[i] == quote)
						{
							break;
						}
						i--;
					}
					// Steps past the opening quote. With no matching quote, the inner scan runs to
					// the start and the method returns -1.
					i--;
					continue;
				}
				if (text[i] == separator)
				{
					return i;
				}
				i--;
			}
			return -1;
		}

		/// <summary>
		/// Strips one pair of surrounding single quotes and replaces a configured sequence inside
		/// the name; names not wrapped at both ends come back unchanged. name must be non-empty
		/// because name[0] throws on an empty string, and ResolveReference checks this before
		/// calling.
		/// </summary>
		internal static string UnquoteName(string name)
		{
			if (name[0] == '\'' && name[name.Length - 1] == '\'')
			{
				name = name.Substring(1, name.Length - 2);
				name = name.Replace(FeatureFlags.atbh(315946), FeatureFlags.atbh(315954));
			}
			return name;
		}

		/// <summary>
		/// Resolves the text before a cell address to a four-element array: external sheet entry
		/// index, book index, first sheet and last sheet, with -1 for sheet bounds the chosen
		/// branch does not fill. Cases are tried in order: empty text, two configured whole-book
		/// names, a cache hit, a bracketed workbook, a sheet range in this workbook, and finally a
		/// lookup that treats the whole text as a book name. Several branches append to the
		/// external sheet table, so later calls find the entries made by earlier ones.
		/// </summary>
		internal static int[] ResolveReference(afe.Workbook2 workbook, string reference)
		{
			// The self reference comes straight from the link table and skips every other step,
			// including unquoting.
			if (reference.Length == 0)
			{
				return workbook.ExternalLinks().GetSelfReference(workbook);
			}
			reference = FormulaHelpers.UnquoteName(reference);
			int firstSheet = -1;
			int lastSheet = -1;
			// Starts as this workbook's own book index; only the bracket branch and the final
			// lookup replace it.
			int externIndex = workbook.GetBookIndex();
			int refIndex = -1;
			string upperReference = reference.ToUpper();
			// Uses 65535 for both sheet bounds of this workbook's span, distinct from the 65534
			// used by the external lookups; the sheet elements of the result stay -1.
			if (reference == FeatureFlags.atbh(315960) || reference == FeatureFlags.atbh(315972))
			{
				firstSheet = (lastSheet = -1);
				// IndexOfSpan returns -1 when no entry exists, and AppendSpan then adds one. The same
				// lookup-then-add pattern is used for sheet ranges.
				refIndex = workbook.ExternalSheets().IndexOfSpan(externIndex, 65535, 65535);
				if (refIndex == -1)
				{
					refIndex = workbook.ExternalSheets().AppendSpan((ushort)externIndex, 65535, 65535);
				}
				return new int[]
				{
					refIndex,
					externIndex,
					firstSheet,
					lastSheet
				};
			}
			// The cache is keyed by the upper-cased text. It holds int arrays whose element 0
			// serves as both sheet bounds and element 1 as the entry index, so a hit always
			// describes a single sheet.
			object cached = workbook.GetCache()[upperReference];
			if (cached != null)
			{
				int[] indices = (int[])cached;
				firstSheet = (lastSheet = indices[0]);
				refIndex = indices[1];
				return new int[]
				{
					refIndex,
					externIndex,
					firstSheet,
					lastSheet
				};
			}
			// Uses the last '[' and the last ']'. With text before the bracket, that prefix and
			// the bracketed name are joined: "C:\dir\[Book.xls]Sheet1" gives book
			// "C:\dir\Book.xls" and sheet text "Sheet1". With the bracket first,
			// "[Book.xls]Sheet1" gives "Book.xls". Sheet bounds stay -1 in this branch.
			int bracketIndex = reference.LastIndexOf('[');
			if (bracketIndex != -1)
			{
				string bookName = null;
				int closeIndex = reference.LastIndexOf(']');
				if (bracketIndex != 0)
				{
					bookName = reference.Substring(0, bracketIndex) + reference.Substring(bracketIndex + 1, closeIndex - bracketIndex - 1);
				}
				else
				{
					bookName = reference.Substring(1, closeIndex - 1);
				}
				reference = reference.Substring(closeIndex + 1);
				int[] external = FormulaHelpers.ResolveExternalReference(workbook, bookName, reference, true);
				externIndex = external[0];
				refIndex = external[1];
				return new int[]
				{
					refIndex,
					externIndex,
					firstSheet,
					lastSheet
				};
			}
			int colonIndex = reference.IndexOf(FeatureFlags.atbh(315986));
			firstSheet = (lastSheet = -1);
			bool foundFirst = false;
			// A range is taken only when something follows the separator and that character is not
			// a slash or backslash; path-like text after it goes to the final lookup instead. The
			// names are split on ':' from the upper-cased text, so matching ignores case.
			if (colonIndex != -1 && colonIndex + 1 < reference.Length && reference[colonIndex + 1] != '\\' && reference[colonIndex + 1] != '/')
			{
				string[] sheetNames = upperReference.Split(new char[]
				{
					':'
				});
				// Anything other than exactly two names, such as "A:B:C", is rejected.
				if (sheetNames.Length != 2)
				{
					throw new FormulaException(ErrorCode.Formula, FeatureFlags.atbh(315992));
				}
				bool foundLast = false;
				// The scan records the first name's sheet and stops at the first sheet matching
				// the second name, so the range must follow sheet order. If the second name is met
				// first, the first name is never seen and the range is rejected.
				for (int i = 0; i < workbook.Count; i++)
				{
					string sheetName = workbook.GetSheet(i).Name().ToUpper();
					if (sheetName == sheetNames[0])
					{
						foundFirst = true;
						firstSheet = i;
					}
					else if (sheetName == sheetNames[1])
					{
						foundLast = true;
						lastSheet = i;
						break;
					}
				}
				// For sheets JAN (0), FEB (1) and MAR (2), "Jan:Mar" gives bounds 0 and 2, and the
				// span (book, 0, 2) is appended only when IndexOfSpan finds no existing entry.
				if (foundFirst && foundLast && lastSheet >= firstSheet)
				{
					refIndex = workbook.ExternalSheets().IndexOfSpan(externIndex, firstSheet, lastSheet);
					if (refIndex == -1)
					{
						refIndex = workbook.ExternalSheets().AppendSpan((ushort)externIndex, (ushort)firstSheet, (ushort)lastSheet);
					}
					return new int[]
					{
						refIndex,
						externIndex,
						firstSheet,
						lastSheet
					};
				}
				throw new FormulaException(ErrorCode.Formula, FeatureFlags.atbh(316028));
			}
			// With neither a bracket nor a range, the whole text is looked up as a book name with
			// no sheet part, and the sheet bounds stay -1.
			int[] local = FormulaHelpers.ResolveExternalReference(workbook, reference, null, false);
			externIndex = local[0];
			refIndex = local[1];
			return new int[]
			{
				refIndex,
				externIndex,
				firstSheet,
				lastSheet
			};
		}

		/// <summary>
		/// Finds or creates the link and span for a book and optional sheet text, and returns {book
		/// index, entry index}, the reverse of the first two elements ResolveReference returns.
		/// This workbook is matched first, then existing links, and only then is a new external
		/// link appended, so the link and sheet tables can grow on any call.
		/// </summary>
		private static int[] ResolveExternalReference(afe.Workbook2 workbook, string bookName, string sheetRange, bool isExternal)
		{
			int externIndex = 0;
			int refIndex = 0;
			EntryList2 links = workbook.ExternalLinks();
			// The own-file check uses EndsWith on the raw name, so a bare file name matches this
			// workbook's full path. The result then points at this workbook's 65534 span, and any
			// sheet text is not used.
			if (workbook.GetWorkbook().GetFilePath() != null && workbook.GetWorkbook().GetFilePath().EndsWith(bookName))
			{
				externIndex = workbook.GetBookIndex();
				refIndex = workbook.ExternalSheets().FindOrCreateSpan(externIndex, 65534, 65534, true);
				return new int[]
				{
					externIndex,
					refIndex
				};
			}
			// Link entries are compared against the encoded form, so the name is encoded only
			// after the own-file check.
			bookName = LinkTarget.EncodePath(bookName, Alignment.None);
			bool found = false;
			if (links != null)
			{
				// A name that reads as a number is used directly as the link index.
				// FindLinkedSheetRange then compares the link's path with itself, so its path
				// check passes and a range is always returned.
				if (WorkbookUtilities.IsLocalizedNumber(bookName))
				{
					externIndex = int.Parse(bookName);
					LinkTarget target = links.GetLink(externIndex);
					int[] range = FormulaHelpers.FindLinkedSheetRange(workbook, target, target.EncodedPath, sheetRange, externIndex);
					found = range != null;
					if (found)
					{
						refIndex = workbook.ExternalSheets().FindOrCreateSpan(externIndex, range[0], range[1], true);
					}
				}
				else
				{
					// Only links whose IsKindZero flag is set are compared, and the first one
					// whose path matches is used.
					for (int i = 0; i < links.Count; i++)
					{
						LinkTarget target = links.GetLink(i);
						if (target.IsKindZero)
						{
							int[] range = FormulaHelpers.FindLinkedSheetRange(workbook, target, bookName, sheetRange, i);
							found = range != null;
							if (found)
							{
								externIndex = i;
								refIndex = workbook.ExternalSheets().FindOrCreateSpan(i, range[0], range[1], true);
								break;
							}
						}
					}
				}
			}
			if (!found)
			{
				// When the workbook has no link table yet, one is created with an internal entry
				// first, so in that case the new external link lands at index 1.
				if (workbook.ExternalLinks() == null)
				{
					workbook.SetExternalLinks(new EntryList2());
					LinkTarget selfLink = new LinkTarget();
					selfLink.Kind = NameScope.Internal;
					workbook.ExternalLinks().Add(selfLink);
				}
				LinkTarget newLink = new LinkTarget();
				newLink.Kind = NameScope.External;
				newLink.EncodedPath = bookName;
				// The new link's index equals the count before Add, which is the same value as the
				// Count - 1 used for its spans below.
				externIndex = workbook.ExternalLinks().Count;
				workbook.ExternalLinks().Add(newLink);
				// With sheet text, that text becomes the new link's only name and the span points
				// at its sheet 0. Without it, the link gets a configured default name and a 65534
				// span.
				if (sheetRange != null && !(sheetRange == ""))
				{
					newLink.Names = new string[]
					{
						sheetRange
					};
					refIndex = workbook.ExternalSheets().AppendSpan((ushort)(workbook.ExternalLinks().Count - 1), 0, 0);
				}
				else
				{
					newLink.Names = new string[]
					{
						FeatureFlags.atbh(316064)
					};
					refIndex = workbook.ExternalSheets().AppendSpan((ushort)(workbook.ExternalLinks().Count - 1), 65534, 65534);
				}
			}
			return new int[]
			{
				externIndex,
				refIndex
			};
		}

		/// <summary>
		/// Returns the {first, last} positions within target's Names for sheetRange, or null when
		/// target's path differs from path, compared ignoring case. An unknown single name, or a
		/// range where neither name matches, is added to target and given its own span here.
		/// </summary>
		private static int[] FindLinkedSheetRange(afe.Workbook2 workbook, LinkTarget target, string path, string sheetRange, int externIndex)
		{
			int firstSheet = 0;
			int lastSheet = 0;
			if (string.Compare(target.EncodedPath, path, true) != 0)
			{
				return null;
			}
			bool found = false;
			// With no sheet part, this uses the workbook-level entry and creates it only when FindOrAddSingle
			// reports -1.
			if (sheetRange == null || sheetRange == "")
			{
				int existing = workbook.ExternalSheets().FindOrAddSingle((ushort)externIndex, 65534);
				if (existing == -1)
				{
					workbook.ExternalSheets().AppendSpan((ushort)externIndex, 65534, 65534);
				}
				firstSheet = (lastSheet = 65534);
				return new int[]
				{
					firstSheet,
					lastSheet
				};
			}
			// Upper-cased once so the comparisons below ignore case; this upper-cased text is also
			// what gets stored if the name must be added.
			sheetRange = sheetRange.ToUpper();
			if (sheetRange.IndexOf(':') != -1)
			{
				string[] sheetNames = sheetRange.Split(new char[]
				{
					':'
				});
				// The loop checks every name without stopping, so with duplicated names the last
				// match sets the bound, and found turns true as soon as either name matches.
				for (int i = 0; i < target.Names.Length; i++)
				{
					if (target.Names[i].ToUpper() == sheetNames[0].ToUpper())
					{
						firstSheet = i;
						found = true;
					}
					if (target.Names[i].ToUpper() == sheetNames[1].ToUpper())
					{
						lastSheet = i;
						found = true;
					}
				}
			}
			else
			{
				for (int j = 0; j < target.Names.Length; j++)
				{
					if (target.Names[j].ToUpper() == sheetRange.ToUpper())
					{
						firstSheet = (lastSheet = j);
						found = true;
						break;
					}
				}
			}
			// The new name's position is taken as the last index of Names after AddName, and a
			// single-sheet span for it is appended to the sheet table.
			if (!found)
			{
				target.AddName(sheetRange);
				firstSheet = (lastSheet = target.Names.Length - 1);
				workbook.ExternalSheets().AppendSpan((ushort)externIndex, (ushort)firstSheet, (ushort)lastSheet);
			}
			return new int[]
			{
				firstSheet,
				lastSheet
			};
		}

		/// <summary>
		/// Returns true when text holds any of the listed characters, space included, or when every
		/// character is a digit. "123" gives true through the digit count, "Sales" gives false, "A
		/// B" gives true at the space, and an empty string gives true because zero digits equals
		/// zero length.
		/// </summary>
		public static bool ContainsFormulaOperator(string text)
		{
			int digitCount = 0;
			for (int i = 0; i < text.Length; i++)
			{
				switch (text[i])
				{
				case ' ':
				case '!':
				case '#':
				case '$':
				case '%':
				case '&':
				case '\'':
				case '(':
				case ')':
				case '+':
				case ',':
				case '-':
				case '<':
				case '=':
				case '>':
				case '@':
				case '\\':
				case '{':
				case '|':
				case '}':
				case '~':
					return true;
				case '0':
				case '1':
				case '2':
				case '3':
				case '4':
				case '5':
				case '6':
				case '7':
				case '8':
				case '9':
					digitCount++;
					break;
				}
			}
			return digitCount == text.Length;
		}

		/// <summary>
		/// Decides whether node sits where its parent expects a plain value. A node with no parent,
		/// or whose parent is neither a function nor an operator, counts as true, and an operator
		/// parent gives false. For a function parent, the first data byte selects where the 16-bit
		/// function id is read, and the child's position is checked against the argument types from
		/// GetCodeSequence.
		/// </summary>
		internal static bool IsCellInSharedRange(FormulaNode node)
		{
			FormulaNode parent = node.GetParent();
			if (parent == null)
			{
				return true;
			}
			if (parent.GetNodeKind() != NodeKind.Function && parent.GetNodeKind() != NodeKind.Operator)
			{
				return true;
			}
			if (parent.GetNodeKind() != NodeKind.Function)
			{
				return false;
			}
			// Finds the child's position by reference. If node is not among the children,
			// childIndex ends equal to the child count and the trailing-argument rule below
			// applies.
			int childIndex = 0;
			while (childIndex < parent.GetChildren().Count && parent.GetChildren()[childIndex] != (object)node)
			{
				childIndex++;
			}
			int functionId = -1;
			// Only the six listed first bytes carry an id: for 33, 65 and 97 it starts at offset
			// 1, and for 34, 66 and 98 at offset 2. Any other byte gives false.
			switch (parent.GetData()[0])
			{
			case 33:
			case 65:
			case 97:
				functionId = (int)BitConverter.ToUInt16(parent.GetData(), 1);
				break;
			case 34:
			case 66:
			case 98:
				functionId = (int)BitConverter.ToUInt16(parent.GetData(), 2);
				break;
			default:
				return false;
			}
			// With ArgumentClass.Default, ids 1 and 28 take their default sequences here. Ids that
			// GetCodeSequence does not list return null and count as false.
			BorderStyle2[] argumentTypes = FormulaHelpers.GetCodeSequence(functionId, ArgumentClass.Default);
			if (argumentTypes == null)
			{
				return false;
			}
			// Positions past the end reuse the last type, so extra trailing arguments follow it:
			// with {Reference, Value}, child 4 is checked against Value and gives true.
			if (childIndex >= argumentTypes.Length)
			{
				return argumentTypes[argumentTypes.Length - 1] == BorderStyle2.Value;
			}
			return argumentTypes[childIndex] == BorderStyle2.Value;
		}

		/// <summary>
		/// Boxes each double into a new object matrix of the same shape; null rows stay null and
		/// each row keeps its own length.
		/// </summary>
		internal static object[][] CopyToObjectMatrix(double[][] source)
		{
			object[][] result = new object[source.Length][];
			for (int i = 0; i < source.Length; i++)
			{
				if (source[i] == null)
				{
					continue;
				}
				result[i] = new object[source[i].Length];
				for (int j = 0; j < source[i].Length; j++)
				{
					result[i][j] = source[i][j];
				}
			}
			return result;
		}

		/// <summary>
		/// Coerces one value to a boxed double for summing-style use. Null counts as 0 and errors
		/// pass through, and with ignoreText both strings and booleans count as 0. Text is parsed
		/// as a formatted number first, then tried as a date if it matches a configured pattern,
		/// with the serial computed under the workbook's 1904 setting; anything else gives
		/// ErrorValue.Value. Matrices and arrays are summed rather than rejected.
		/// </summary>
		internal static object ConvertToNumber(agw.Workbook2 workbook, object value, bool ignoreText)
		{
			if (value == null)
			{
				return 0.0;
			}
			if (value is ErrorValue)
			{
				return value;
			}
			switch (Type.GetTypeCode(value.GetType()))
			{
			case TypeCode.Int32:
				return (double)((int)value);
			case TypeCode.Double:
				return (double)value;
			case TypeCode.String:
			{
				if (ignoreText)
				{
					return 0.0;
				}
				string text = (string)value;
				if (WorkbookUtilities.IsFormattedNumber(text))
				{
					return double.Parse(text);
				}
				string datePattern = FeatureFlags.atbh(316080);
				// DateTime.Parse uses the current culture. If text matches the pattern but still
				// fails to parse, the exception is swallowed and the result falls through to
				// ErrorValue.Value.
				if (Regex.IsMatch(text, datePattern, RegexOptions.IgnoreCase))
				{
					try
					{
						DateTime dateTime = DateTime.Parse(text);
						return SpreadsheetUtils.DateToDouble(dateTime, workbook.GetSettings().Is1904DateSystem());
					}
					catch
					{
					}
				}
				return ErrorValue.Value;
			}
			case TypeCode.DateTime:
				return SpreadsheetUtils.DateToDouble((DateTime)value, workbook.GetSettings().Is1904DateSystem());
			case TypeCode.Int16:
				return (double)((short)value);
			case TypeCode.Boolean:
				if (!ignoreText && (bool)value)
				{
					return 1.0;
				}
				return 0.0;
			default:
				// Sums every cell, taking the column count from row 0, so row 0 must be non-null
				// and each non-null row at least that long. {{1, 2}, {3, 4}} gives 10.
				if (value is double[][])
				{
					double sum = 0.0;
					double[][] matrix = (double[][])value;
					int columnCount = matrix[0].Length;
					for (int i = 0; i < matrix.Length; i++)
					{
						if (matrix[i] != null)
						{
							for (int j = 0; j < columnCount; j++)
							{
								sum += matrix[i][j];
							}
						}
					}
					return sum;
				}
				// Adds doubles at the top level and one level down and ignores other items, so
				// {1.0, "x", {2.0, true}} gives 3. Any other type gives 0.
				if (value is Array)
				{
					double total = 0.0;
					foreach (object item in (Array)value)
					{
						if (item is double)
						{
							total += (double)item;
						}
						else if (item is Array)
						{
							foreach (object inner in (Array)item)
							{
								if (inner is double)
								{
									total += (double)inner;
								}
							}
						}
					}
					return total;
				}
				return 0.0;
			}
		}

		/// <summary>
		/// Shapes a value as a double matrix. A double[][] comes back as the same object. A flat
		/// array becomes one row and an array of arrays keeps its rows, with non-double items left
		/// as 0. A scalar becomes a 1x1 matrix through ConvertToDouble, and an error or unparsable
		/// text becomes 0 rather than being reported, so "abc" gives {{0}}.
		/// </summary>
		internal static double[][] ToNumberMatrix(object value, bool date1904)
		{
			if (value is double[][])
			{
				return (double[][])value;
			}
			double[][] result;
			if (value is Array)
			{
				object first = ((Array)value).GetValue(0);
				// The first element decides the shape, so the array must be non-empty: GetValue(0)
				// on an empty array throws.
				if (!(first is Array))
				{
					Array row = (Array)value;
					int length = row.Length;
					result = new double[1][];
					result[0] = new double[length];
					for (int i = 0; i < length; i++)
					{
						object item = row.GetValue(i);
						if (item is double)
						{
							result[0][i] = (double)item;
						}
					}
				}
				else
				{
					// The column count comes from row 0. Each later row must have at least that
					// many items, and extra items are dropped.
					Array rows = (Array)value;
					Array row = (Array)first;
					int rowCount = rows.Length;
					int columnCount = row.Length;
					result = new double[rowCount][];
					for (int j = 0; j < rowCount; j++)
					{
						result[j] = new double[columnCount];
						row = (Array)rows.GetValue(j);
						for (int k = 0; k < columnCount; k++)
						{
							object item = row.GetValue(k);
							if (item is double)
							{
								result[j][k] = (double)item;
							}
						}
					}
				}
			}
			else
			{
				result = new double[1][];
				object number = FormulaHelpers.ConvertToDouble(value, date1904);
				if (number is double)
				{
					result[0] = new double[]
					{
						(double)number
					};
				}
				else
				{
					result[0] = new double[1];
				}
			}
			return result;
		}

		/// <summary>
		/// Works like ToNumberMatrix, but null returns null and errors from the value or from text
		/// conversion are returned instead of becoming 0. A flat array is cast to double[] and
		/// wrapped as the only row, so it must already be a double array. A double[][] input comes
		/// back as the same object.
		/// </summary>
		internal static object ToNumberArray(object value, bool date1904)
		{
			if (value == null)
			{
				return null;
			}
			if (value is ErrorValue)
			{
				return value;
			}
			if (value is double[][])
			{
				return value;
			}
			double[][] result;
			if (!(value is Array))
			{
				object number = FormulaHelpers.ConvertToDouble(value, date1904);
				if (number is ErrorValue)
				{
					return number;
				}
				result = new double[1][];
				result[0] = new double[]
				{
					(double)number
				};
				return result;
			}
			// As elsewhere, the first element picks the shape and the array must be non-empty.
			// Rows are read to row 0's length, and non-double items stay 0.
			object first = ((Array)value).GetValue(0);
			if (first is Array)
			{
				Array rows = (Array)value;
				Array row = (Array)first;
				int rowCount = rows.Length;
				int columnCount = row.Length;
				result = new double[rowCount][];
				for (int i = 0; i < rowCount; i++)
				{
					result[i] = new double[columnCount];
					row = (Array)rows.GetValue(i);
					for (int j = 0; j < columnCount; j++)
					{
						object item = row.GetValue(j);
						if (item is double)
						{
							result[i][j] = (double)item;
						}
					}
				}
				return result;
			}
			result = new double[1][];
			result[0] = (double[])value;
			return result;
		}

		/// <summary>
		/// Lines up two operands and returns an object array holding two equal-length double
		/// arrays, built from the positions where both sides hold doubles. Scalars are wrapped as
		/// 1x1, a null operand gives null, and an error operand is returned with the first operand
		/// checked first. Shape mismatches give ErrorValue.NotAvailable. For {{1, "x", 3}} and {{4,
		/// 5, null}} only position 0 qualifies, giving [1] and [4].
		/// </summary>
		internal static object CollectNumericPairs(object first, object second, CalcContext context)
		{
			if (first == null)
			{
				return null;
			}
			if (first is ErrorValue)
			{
				return first;
			}
			object[][] left;
			if (first is object[][])
			{
				left = (object[][])first;
			}
			else
			{
				left = new object[1][];
				left[0] = new object[]
				{
					first
				};
			}
			if (second == null)
			{
				return null;
			}
			if (second is ErrorValue)
			{
				return second;
			}
			object[][] right;
			if (second is object[][])
			{
				right = (object[][])second;
			}
			else
			{
				right = new object[1][];
				right[0] = new object[]
				{
					second
				};
			}
			// The column count from left's row 0 is used for every row. A one-row left turns a
			// one-column right into a row, so {{1, 2, 3}} with {{4}, {5}, {6}} becomes {{4, 5,
			// 6}}. A one-column left turns a one-row right into a column, and then the lengths
			// must agree or the result is not available.
			int rowCount = left.Length;
			int columnCount = left[0].Length;
			if (rowCount == 1)
			{
				if (right.Length != 1 && right[0].Length == 1)
				{
					object[][] transposed = new object[1][];
					transposed[0] = new object[right.Length];
					for (int i = 0; i < right.Length; i++)
					{
						if (right[i] != null)
						{
							transposed[0][i] = right[i][0];
						}
					}
					right = transposed;
				}
			}
			else if (right.Length == 1 && left[0].Length == 1)
			{
				if (right[0].Length != rowCount)
				{
					return ErrorValue.NotAvailable;
				}
				object[][] column = new object[rowCount][];
				for (int j = 0; j < rowCount; j++)
				{
					column[j] = new object[]
					{
						right[0][j]
					};
				}
				right = column;
			}
			// After reshaping, both row counts and both first-row lengths must match.
			if (left.Length == right.Length)
			{
				if (left[0].Length != right[0].Length)
				{
					return ErrorValue.NotAvailable;
				}
				ArrayList leftValues = new ArrayList();
				ArrayList rightValues = new ArrayList();
				for (int k = 0; k < rowCount; k++)
				{
					if (left[k] != null && right[k] != null)
					{
						for (int l = 0; l < columnCount; l++)
						{
							// Positions where either side is null are skipped before the error
							// check, so an error paired with a blank is ignored.
							if (left[k][l] != null && right[k][l] != null)
							{
								// An error in a compared pair ends the scan at once, with the left
								// side's error checked first. Pairs of other types, such as text,
								// are dropped without an error.
								if (left[k][l] is ErrorValue)
								{
									return left[k][l];
								}
								if (right[k][l] is ErrorValue)
								{
									return right[k][l];
								}
								if (left[k][l] is double && right[k][l] is double)
								{
									leftValues.Add(left[k][l]);
									rightValues.Add(right[k][l]);
								}
							}
						}
					}
				}
				double[] leftNumbers = new double[leftValues.Count];
				double[] rightNumbers = new double[rightValues.Count];
				for (int m = 0; m < leftValues.Count; m++)
				{
					leftNumbers[m] = (double)leftValues[m];
					rightNumbers[m] = (double)rightValues[m];
				}
				return new object[]
				{
					leftNumbers,
					rightNumbers
				};
			}
			return ErrorValue.NotAvailable;
		}

		/// <summary>
		/// Flattens a value to a double array in row-major order, or returns the first error found.
		/// Scalars go through ConvertToDouble and a flat array is cast to double[] as is. In nested
		/// arrays non-double items stay 0, and an error item is returned unless skipErrors is set.
		/// </summary>
		internal static object FlattenToNumbers(object value, Cell cell, bool date1904, bool skipErrors)
		{
			if (value is ErrorValue)
			{
				return value;
			}
			if (value is double[][])
			{
				// Slots follow row 0's column count, and a null row leaves its slots at 0. {{1,
				// 2}, {3, 4}} gives [1, 2, 3, 4].
				double[][] matrix = (double[][])value;
				int columnCount = matrix[0].Length;
				double[] flat = new double[matrix.Length * columnCount];
				for (int k = 0; k < matrix.Length; k++)
				{
					if (matrix[k] != null)
					{
						for (int l = 0; l < matrix[k].Length; l++)
						{
							flat[k * columnCount + l] = matrix[k][l];
						}
					}
				}
				return flat;
			}
			if (!(value is Array))
			{
				object number = FormulaHelpers.ConvertToDouble(value, date1904);
				if (number is ErrorValue)
				{
					return number;
				}
				double[] single = new double[1];
				single[0] = (double)number;
				return single;
			}
			// The first element decides the shape, so the array must be non-empty.
			object first = ((Array)value).GetValue(0);
			if (!(first is Array))
			{
				return (double[])value;
			}
			Array rows = (Array)value;
			Array row = (Array)first;
			int rowCount = rows.Length;
			int rowLength = row.Length;
			double[] result = new double[rowCount * rowLength];
			// For nested arrays each row is read to row 0's length. With skipErrors set, an error
			// item leaves its slot at 0 and the scan goes on.
			for (int i = 0; i < rowCount; i++)
			{
				row = (Array)rows.GetValue(i);
				for (int j = 0; j < rowLength; j++)
				{
					object item = row.GetValue(j);
					if (item is double)
					{
						result[i * rowLength + j] = (double)item;
					}
					else if (item is ErrorValue && !skipErrors)
					{
						return item;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Appends numbers from value to the caller's list and returns null. It returns an error
		/// without adding anything when value itself is an error or a scalar fails conversion.
		/// Matrix cells in non-null rows are all added. Nested arrays add only their double items
		/// and skip text, blanks and errors alike. A flat array is cast to double[].
		/// </summary>
		internal static object AppendNumericValues(ArrayList values, object value, Cell cell, bool date1904)
		{
			if (value is ErrorValue)
			{
				return value;
			}
			if (value is double[][])
			{
				double[][] matrix = (double[][])value;
				int columnCount = matrix[0].Length;
				for (int i = 0; i < matrix.Length; i++)
				{
					if (matrix[i] != null)
					{
						for (int j = 0; j < columnCount; j++)
						{
							values.Add(matrix[i][j]);
						}
					}
				}
				return null;
			}
			// An array is split by its first element, so it must be non-empty.
			if (value is Array)
			{
				object first = ((Array)value).GetValue(0);
				if (first is Array)
				{
					Array rows = (Array)value;
					Array row = (Array)first;
					int rowCount = rows.Length;
					int rowLength = row.Length;
					for (int k = 0; k < rowCount; k++)
					{
						row = (Array)rows.GetValue(k);
						for (int l = 0; l < rowLength; l++)
						{
							object item = row.GetValue(l);
							if (item is double)
							{
								values.Add(item);
							}
						}
					}
				}
				else
				{
					double[] numbers = (double[])value;
					for (int m = 0; m < numbers.Length; m++)
					{
						values.Add(numbers[m]);
					}
				}
			}
			else
			{
				object number = FormulaHelpers.ConvertToDouble(value, date1904);
				if (number is ErrorValue)
				{
					return number;
				}
				values.Add(number);
			}
			return null;
		}

		/// <summary>
		/// Appends numbers from value to values and returns null, or returns an error. The skip
		/// flags apply only to items of an array of arrays: blanks, errors and text become 0 unless
		/// skipped, booleans become 1 or 0 unless skipped, and dates become serials. Matrices and
		/// flat double arrays are added whole, and a scalar goes through ConvertToDouble, so text
		/// there is parsed rather than skipped. For row {2, "a", true, null} with skipText and
		/// skipBlanks set and skipBooleans clear, 2 and 1 are added.
		/// </summary>
		internal static object AppendConvertedValues(ArrayList values, object value, Cell cell, bool skipBooleans, bool skipText, bool skipBlanks, bool skipErrors, bool date1904, bool continueOnError)
		{
			if (value is ErrorValue)
			{
				return value;
			}
			if (value is double[][])
			{
				double[][] matrix = (double[][])value;
				int columnCount = matrix[0].Length;
				for (int i = 0; i < matrix.Length; i++)
				{
					if (matrix[i] != null)
					{
						for (int j = 0; j < columnCount; j++)
						{
							values.Add(matrix[i][j]);
						}
					}
				}
				return null;
			}
			if (value is Array)
			{
				object first = ((Array)value).GetValue(0);
				if (first is Array)
				{
					Array rows = (Array)value;
					Array row = (Array)first;
					int rowCount = rows.Length;
					int rowLength = row.Length;
					for (int k = 0; k < rowCount; k++)
					{
						row = (Array)rows.GetValue(k);
						for (int l = 0; l < rowLength; l++)
						{
							object item = row.GetValue(l);
							if (item == null)
							{
								if (!skipBlanks)
								{
									values.Add(0.0);
								}
							}
							else if (item is ErrorValue)
							{
								// An error item adds 0 unless skipErrors is set, then ends the
								// call unless continueOnError is set; items added before it stay
								// in the list.
								if (!skipErrors)
								{
									values.Add(0.0);
								}
								if (!continueOnError)
								{
									return item;
								}
							}
							else
							{
								// Only the listed type codes add anything; other types, Int16
								// among them, are passed over.
								switch (Type.GetTypeCode(item.GetType()))
								{
								case TypeCode.Int32:
									values.Add((double)((int)item));
									break;
								case TypeCode.Double:
									values.Add(item);
									break;
								case TypeCode.String:
									if (!skipText)
									{
										values.Add(0.0);
									}
									break;
								case TypeCode.Boolean:
									if (!skipBooleans)
									{
										values.Add(((bool)item) ? 1.0 : 0.0);
									}
									break;
								case TypeCode.DateTime:
									values.Add(SpreadsheetUtils.DateToDouble((DateTime)item, date1904));
									break;
								}
							}
						}
					}
				}
				else
				{
					double[] numbers = (double[])value;
					for (int m = 0; m < numbers.Length; m++)
					{
						values.Add(numbers[m]);
					}
				}
			}
			else
			{
				object number = FormulaHelpers.ConvertToDouble(value, date1904);
				if (number is ErrorValue)
				{
					return number;
				}
				values.Add(number);
			}
			return null;
		}

		/// <summary>
		/// Converts a value to a DateTime array, using the 1904 flag for each serial, or returns
		/// the first error. Matrix cells and flat double arrays convert directly; null matrix rows
		/// leave default DateTime entries, and a flat array must be double[].
		/// </summary>
		internal static object ToDateArray(object value, Cell cell, bool date1904)
		{
			if (value is ErrorValue)
			{
				return value;
			}
			if (value is double[][])
			{
				double[][] matrix = (double[][])value;
				int columnCount = matrix[0].Length;
				DateTime[] dates = new DateTime[matrix.Length * columnCount];
				for (int i = 0; i < matrix.Length; i++)
				{
					if (matrix[i] != null)
					{
						for (int j = 0; j < columnCount; j++)
						{
							dates[i * columnCount + j] = SpreadsheetUtils.DoubleToDate(matrix[i][j], date1904);
						}
					}
				}
				return dates;
			}
			if (value is Array)
			{
				object first = ((Array)value).GetValue(0);
				if (first is Array)
				{
					Array rows = (Array)value;
					Array row = (Array)first;
					int rowCount = rows.Length;
					int rowLength = row.Length;
					DateTime[] result = new DateTime[rowCount * rowLength];
					for (int k = 0; k < rowCount; k++)
					{
						row = (Array)rows.GetValue(k);
						for (int l = 0; l < rowLength; l++)
						{
							// Nested items go through ConvertToDouble, so text, booleans and
							// blanks are coerced first, and the first item that fails ends the
							// call with its error.
							object number = FormulaHelpers.ConvertToDouble(row.GetValue(l), date1904);
							if (number is ErrorValue)
							{
								return number;
							}
							result[k * rowLength + l] = SpreadsheetUtils.DoubleToDate((double)number, date1904);
						}
					}
					return result;
				}
				double[] numbers = (double[])value;
				DateTime[] rowDates = new DateTime[numbers.Length];
				for (int m = 0; m < numbers.Length; m++)
				{
					rowDates[m] = SpreadsheetUtils.DoubleToDate(numbers[m], date1904);
				}
				return rowDates;
			}
			else
			{
				object number = FormulaHelpers.ConvertToDouble(value, date1904);
				if (number is ErrorValue)
				{
					return number;
				}
				return new DateTime[]
				{
					SpreadsheetUtils.DoubleToDate((double)number, date1904)
				};
			}
		}

		/// <summary>
		/// Splits text on commas that lie outside single-quoted runs, where a doubled quote inside
		/// a run counts as an escaped quote: "'it''s',x" gives "'it''s'" and "x". Unlike
		/// SplitQuoted, quoted text with no unquoted comma returns null. Text without any quote
		/// always gets an array from the library split, even for a single part.
		/// </summary>
		internal static string[] SplitCommaList(string text)
		{
			if (text.IndexOf('\'') == -1)
			{
				return text.Split(new char[]
				{
					','
				});
			}
			ArrayList parts = new ArrayList();
			char[] chars = text.ToCharArray();
			bool inQuotes = false;
			int startIndex = 0;
			for (int i = 0; i < chars.Length; i++)
			{
				char c = chars[i];
				if (c == '\'')
				{
					// Inside quotes, '' skips the second quote and keeps the state, so the run
					// does not close.
					if (inQuotes && i + 1 < chars.Length && chars[i + 1] == '\'')
					{
						i++;
						continue;
					}
					inQuotes = !inQuotes;
				}
				if (!inQuotes && c == ',')
				{
					parts.Add(new string(chars, startIndex, i - startIndex));
					startIndex = i + 1;
				}
			}
			// No split took place, so null is returned instead of a one-element array.
			if (parts.Count == 0)
			{
				return null;
			}
			parts.Add(new string(chars, startIndex, chars.Length - startIndex));
			string[] result = new string[parts.Count];
			for (int j = 0; j < parts.Count; j++)
			{
				result[j] = (string)parts[j];
			}
			return result;
		}

		/// <summary>
		/// Coerces a value to a boolean. Null is false, errors pass through, and numbers and date
		/// serials are true when non-zero. Text and every other type, Int32 included, return
		/// configured values instead of a computed result.
		/// </summary>
		internal static object ToBooleanValue(object value, bool date1904)
		{
			if (value == null)
			{
				return false;
			}
			if (value is ErrorValue)
			{
				return value;
			}
			switch (Type.GetTypeCode(value.GetType()))
			{
			case TypeCode.Boolean:
				return (bool)value;
			case TypeCode.Double:
				return (double)value != 0.0;
			case TypeCode.DateTime:
				return SpreadsheetUtils.DateToDouble((DateTime)value, date1904) != 0.0;
			case TypeCode.String:
				return FeatureFlags.atbh(316364);
			default:
				return FeatureFlags.atbh(316346);
			}
		}

		/// <summary>
		/// Tests a byte against six ranges: 35–47, 57–61, 67–79, 89–93, 99–111 and 121–125. The
		/// second pair is the first pair shifted by 32, and the third pair is the first shifted by
		/// 64. A byte such as 48 or 62 falls in a gap and gives false.
		/// </summary>
		internal static bool IsSeparatorToken(byte token)
		{
			return (token >= 35 && token <= 47)
				|| (token >= 57 && token <= 61)
				|| (token >= 67 && token <= 79)
				|| (token >= 89 && token <= 93)
				|| (token >= 99 && token <= 111)
				|| (token >= 121 && token <= 125);
		}

		/// <summary>
		/// Converts a value to a number rounded down with Math.Floor, which goes toward negative
		/// infinity, so -2.5 gives -3 and 2.9 gives 2. Null is 0, errors pass through, dates use
		/// their serial and booleans give 1 or 0. Text must read as a formatted number or it gives
		/// ErrorValue.Value. Arrays are handed to ArrayHelpers.ApplyConversion.
		/// </summary>
		internal static object ToFlooredNumber(object value, bool date1904)
		{
			if (value == null)
			{
				return 0.0;
			}
			if (value is ErrorValue)
			{
				return value;
			}
			switch (Type.GetTypeCode(value.GetType()))
			{
			case TypeCode.Double:
				return Math.Floor((double)value);
			case TypeCode.DateTime:
				return Math.Floor(SpreadsheetUtils.DateToDouble((DateTime)value, date1904));
			case TypeCode.String:
			{
				string text = (string)value;
				if (WorkbookUtilities.IsFormattedNumber(text))
				{
					try
					{
						double number = double.Parse(text);
						return Math.Floor(number);
					}
					catch
					{
						return ErrorValue.Value;
					}
				}
				return ErrorValue.Value;
			}
			case TypeCode.Boolean:
				if ((bool)value)
				{
					return 1.0;
				}
				return 0.0;
			default:
				if (value is Array)
				{
					return ArrayHelpers.ApplyConversion(value, date1904);
				}
				return ErrorValue.Value;
			}
		}

		/// <summary>
		/// Succeeds only for a one-element array whose element is itself a one-element array: for
		/// {{5}} it sets element to 5. Otherwise element is left as passed. The outer element is
		/// cast to Array, so it must be one.
		/// </summary>
		internal static bool TryGetSingleElement(Array array, ref object element)
		{
			if (array.Length != 1)
			{
				return false;
			}
			Array inner = (Array)array.GetValue(0);
			if (inner.Length != 1)
			{
				return false;
			}
			element = inner.GetValue(0);
			return true;
		}

		/// <summary>
		/// Maps 252 to Array, 1 to Reference and every other code to Value.
		/// </summary>
		internal static BorderStyle2 MapCodeToType(int code, ArgumentClass argumentClass)
		{
			switch (code)
			{
			case 252:
				return BorderStyle2.Array;
			case 1:
				return BorderStyle2.Reference;
			}
			return BorderStyle2.Value;
		}

		/// <summary>
		/// Returns the argument type sequence for a function id; IsCellInSharedRange uses it to
		/// check a child's position. Most ids share one of four sequences from BuiltinFunctionInfo,
		/// and a few get explicit arrays built here. Ids not listed return null, which callers must
		/// handle.
		/// </summary>
		internal static BorderStyle2[] GetCodeSequence(int code, ArgumentClass argumentClass)
		{
			switch (code)
			{
			case 0:
			case 4:
			case 5:
			case 6:
			case 7:
			case 8:
			case 9:
			case 12:
			case 36:
			case 37:
			case 40:
			case 41:
			case 42:
			case 43:
			case 44:
			case 45:
			case 46:
			case 47:
			case 75:
			case 76:
			case 77:
			case 105:
			case 130:
			case 131:
			case 169:
			case 183:
			case 191:
			case 193:
			case 194:
			case 195:
			case 196:
			case 199:
			case 227:
			case 235:
			case 269:
			case 318:
			case 319:
			case 320:
			case 321:
			case 322:
			case 323:
			case 347:
			case 360:
			case 361:
			case 362:
			case 363:
			case 364:
			case 365:
			case 366:
			case 367:
				return BuiltinFunctionInfo.ampw;
			case 2:
			case 3:
			case 13:
			case 14:
			case 15:
			case 16:
			case 17:
			case 18:
			case 20:
			case 21:
			case 22:
			case 23:
			case 24:
			case 25:
			case 26:
			case 27:
			case 30:
			case 31:
			case 32:
			case 33:
			case 38:
			case 39:
			case 48:
			case 56:
			case 57:
			case 58:
			case 59:
			case 60:
			case 65:
			case 66:
			case 67:
			case 68:
			case 69:
			case 70:
			case 71:
			case 72:
			case 73:
			case 82:
			case 86:
			case 97:
			case 98:
			case 99:
			case 109:
			case 111:
			case 112:
			case 113:
			case 114:
			case 115:
			case 116:
			case 117:
			case 118:
			case 119:
			case 120:
			case 121:
			case 124:
			case 126:
			case 127:
			case 128:
			case 129:
			case 140:
			case 141:
			case 142:
			case 143:
			case 144:
			case 148:
			case 162:
			case 167:
			case 168:
			case 184:
			case 192:
			case 197:
			case 198:
			case 204:
			case 205:
			case 206:
			case 207:
			case 208:
			case 209:
			case 210:
			case 211:
			case 212:
			case 213:
			case 214:
			case 215:
			case 219:
			case 220:
			case 222:
			case 229:
			case 230:
			case 231:
			case 232:
			case 233:
			case 234:
			case 244:
			case 247:
			case 261:
			case 270:
			case 271:
			case 272:
			case 273:
			case 274:
			case 275:
			case 276:
			case 277:
			case 278:
			case 279:
			case 280:
			case 281:
			case 282:
			case 283:
			case 284:
			case 285:
			case 286:
			case 287:
			case 288:
			case 289:
			case 290:
			case 291:
			case 292:
			case 293:
			case 294:
			case 295:
			case 296:
			case 297:
			case 298:
			case 299:
			case 300:
			case 301:
			case 302:
			case 332:
			case 336:
			case 337:
			case 342:
			case 343:
			case 350:
			case 351:
			case 352:
			case 353:
			case 354:
			case 359:
				return BuiltinFunctionInfo.ampv;
			case 11:
			case 64:
			case 100:
			case 125:
			case 344:
				return BuiltinFunctionInfo.amqb;
			case 29:
			case 61:
			case 62:
			case 78:
			case 324:
			case 325:
			case 326:
			case 327:
			case 328:
			case 329:
			case 331:
			case 346:
				return BuiltinFunctionInfo.ampz;
			case 83:
			case 163:
			case 164:
			case 165:
			case 228:
			case 252:
			case 303:
			case 304:
			case 305:
			case 306:
			case 307:
			case 308:
			case 310:
			case 311:
			case 312:
			case 313:
			case 314:
			case 315:
			case 330:
				return BuiltinFunctionInfo.ampx;
			// Ids 1 and 28 are the only ones whose sequence depends on argumentClass. The Array
			// class gets an explicit two-element sequence, and any other class gets the amqb
			// sequence.
			case 1:
				if (argumentClass == ArgumentClass.Array)
				{
					return new BorderStyle2[]
					{
						BorderStyle2.Array,
						BorderStyle2.Reference
					};
				}
				return BuiltinFunctionInfo.amqb;
			case 28:
				if (argumentClass == ArgumentClass.Array)
				{
					return new BorderStyle2[]
					{
						BorderStyle2.Value,
						BorderStyle2.Array
					};
				}
				return BuiltinFunctionInfo.amqb;
			case 49:
			case 51:
				return new BorderStyle2[]
				{
					BorderStyle2.Reference,
					BorderStyle2.Reference,
					BorderStyle2.Value
				};
			case 50:
			case 52:
				return new BorderStyle2[]
				{
					BorderStyle2.Reference,
					BorderStyle2.Reference,
					BorderStyle2.Reference,
					BorderStyle2.Value
				};
			case 101:
			case 102:
				return new BorderStyle2[]
				{
					BorderStyle2.Value,
					BorderStyle2.Reference,
					BorderStyle2.Reference,
					BorderStyle2.Value
				};
			case 216:
				return new BorderStyle2[]
				{
					BorderStyle2.Value,
					BorderStyle2.Reference,
					BorderStyle2.Value
				};
			case 309:
				return new BorderStyle2[]
				{
					BorderStyle2.Value,
					BorderStyle2.Array
				};
			case 316:
			case 317:
				return new BorderStyle2[]
				{
					BorderStyle2.Array,
					BorderStyle2.Array,
					BorderStyle2.Value
				};
			case 345:
				return new BorderStyle2[]
				{
					BorderStyle2.Reference,
					BorderStyle2.Value,
					BorderStyle2.Reference
				};
			default:
				return null;
			}
		}

		/// <summary>
		/// Returns an error unchanged, maps true and false to two configured strings, and uses
		/// ToString for anything else. value must be non-null because GetType is called on it.
		/// </summary>
		internal static object ToDisplayText(object value)
		{
			if (value is ErrorValue)
			{
				return value;
			}
			if (Type.GetTypeCode(value.GetType()) == TypeCode.Boolean)
			{
				if ((bool)value)
				{
					return FeatureFlags.atbh(316382);
				}
				return FeatureFlags.atbh(316394);
			}
			return value.ToString();
		}

		/// <summary>
		/// A variant of ConvertToDouble that also takes a language id. Strings lose a trailing %
		/// (scaling by 0.01) and then a leading currency sign, so "$12%" strips to "12" and gives
		/// 0.12. For German, a configured local pattern is tried as a date before number parsing.
		/// Then come formatted numbers and a second configured date pattern, and the scale also
		/// applies to parsed dates.
		/// </summary>
		internal static object ConvertToNumberLoose(object value, bool date1904, LanguageId language)
		{
			if (value == null)
			{
				return 0.0;
			}
			if (value is ErrorValue)
			{
				return value;
			}
			switch (Type.GetTypeCode(value.GetType()))
			{
			case TypeCode.Int32:
				return (double)((int)value);
			case TypeCode.Double:
				return (double)value;
			case TypeCode.DateTime:
				return SpreadsheetUtils.DateToDouble((DateTime)value, date1904);
			case TypeCode.Int16:
				return (double)((short)value);
			case TypeCode.String:
			{
				string text = (string)value;
				double multiplier = 1.0;
				if (text.Length > 0 && text[text.Length - 1] == '%')
				{
					text = text.Substring(0, text.Length - 1).Trim();
					multiplier = 0.01;
				}
				if (text.Length > 0)
				{
					switch (text[0])
					{
					case '$':
					case '€':
					case '￡':
					case '￥':
						text = text.Substring(1).Trim();
						break;
					}
				}
				// The local date attempt comes before number parsing, so for German only, text
				// that matches both is read as a date. Parse failures are swallowed and the next
				// step is tried.
				if (language == LanguageId.German)
				{
					string localPattern = FeatureFlags.atbh(316408);
					if (Regex.IsMatch(text, localPattern, RegexOptions.IgnoreCase))
					{
						try
						{
							DateTime dateTime = DateTime.Parse(text);
							return SpreadsheetUtils.DateToDouble(dateTime, date1904) * multiplier;
						}
						catch
						{
						}
					}
				}
				if (WorkbookUtilities.IsFormattedNumber(text))
				{
					return double.Parse(text) * multiplier;
				}
				string datePattern = FeatureFlags.atbh(316798);
				if (Regex.IsMatch(text, datePattern, RegexOptions.IgnoreCase))
				{
					try
					{
						DateTime parsedDate = DateTime.Parse(text);
						return SpreadsheetUtils.DateToDouble(parsedDate, date1904) * multiplier;
					}
					catch
					{
					}
				}
				return ErrorValue.Value;
			}
			case TypeCode.Boolean:
				if ((bool)value)
				{
					return 1.0;
				}
				return 0.0;
			default:
				if (value is double[][])
				{
					double[][] matrix = (double[][])value;
					if (matrix.Length == 1 && matrix[0].Length == 1)
					{
						return matrix[0][0];
					}
					return ErrorValue.Value;
				}
				// A single wrapped element is converted with ConvertToDouble, so the
				// language-specific step does not apply to it.
				if (value is Array)
				{
					object element = null;
					if (FormulaHelpers.TryGetSingleElement((Array)value, ref element))
					{
						return FormulaHelpers.ConvertToDouble(element, date1904);
					}
				}
				return ErrorValue.Value;
			}
		}

		/// <summary>
		/// Main scalar coercion used by most helpers here. Ints and shorts become doubles, dates
		/// become serials under the 1904 flag, booleans become 1 or 0, null becomes 0, and errors
		/// pass through. A 1x1 matrix or a {{x}} array yields its single value, converted
		/// recursively in the array case; larger ones give ErrorValue.Value.
		/// </summary>
		internal static object ConvertToDouble(object value, bool date1904)
		{
			if (value == null)
			{
				return 0.0;
			}
			if (value is ErrorValue)
			{
				return value;
			}
			switch (Type.GetTypeCode(value.GetType()))
			{
			case TypeCode.Int32:
				return (double)((int)value);
			case TypeCode.Double:
				return (double)value;
			case TypeCode.DateTime:
				return SpreadsheetUtils.DateToDouble((DateTime)value, date1904);
			case TypeCode.Int16:
				return (double)((short)value);
			case TypeCode.String:
			{
				string text = (string)value;
				double multiplier = 1.0;
				// A trailing % is removed together with the spaces before it and scales the result
				// by 0.01; one leading $, €, ￡ or ￥ is removed next. "$ 50%" gives 0.5.
				if (text.Length > 0 && text[text.Length - 1] == '%')
				{
					text = text.Substring(0, text.Length - 1).Trim();
					multiplier = 0.01;
				}
				if (text.Length > 0)
				{
					switch (text[0])
					{
					case '$':
					case '€':
					case '￡':
					case '￥':
						text = text.Substring(1).Trim();
						break;
					}
				}
				if (WorkbookUtilities.IsFormattedNumber(text))
				{
					return double.Parse(text) * multiplier;
				}
				// The pattern test uses the trimmed text while DateTime.Parse gets the text as is;
				// a failed parse falls through to ErrorValue.Value.
				if (WorkbookUtilities.MatchesPattern(text.Trim()))
				{
					try
					{
						DateTime dateTime = DateTime.Parse(text);
						return SpreadsheetUtils.DateToDouble(dateTime, date1904) * multiplier;
					}
					catch
					{
					}
				}
				return ErrorValue.Value;
			}
			case TypeCode.Boolean:
				if ((bool)value)
				{
					return 1.0;
				}
				return 0.0;
			default:
				if (value is double[][])
				{
					double[][] matrix = (double[][])value;
					if (matrix.Length == 1 && matrix[0].Length == 1)
					{
						return matrix[0][0];
					}
					return ErrorValue.Value;
				}
				if (value is Array)
				{
					object element = null;
					if (FormulaHelpers.TryGetSingleElement((Array)value, ref element))
					{
						return FormulaHelpers.ConvertToDouble(element, date1904);
					}
				}
				return ErrorValue.Value;
			}
		}

		/// <summary>
		/// A lighter coercion: text always counts as 0 without parsing, and arrays and other
		/// unlisted types also give 0. An ErrorValue input is the only result that is not a number.
		/// </summary>
		internal static object ConvertScalarToNumber(object value, bool date1904)
		{
			if (value == null)
			{
				return 0.0;
			}
			if (value is ErrorValue)
			{
				return value;
			}
			switch (Type.GetTypeCode(value.GetType()))
			{
			case TypeCode.Boolean:
				if ((bool)value)
				{
					return 1.0;
				}
				return 0.0;
			case TypeCode.Int32:
				return (double)((int)value);
			case TypeCode.Double:
				return (double)value;
			case TypeCode.String:
				return 0.0;
			case TypeCode.DateTime:
				return SpreadsheetUtils.DateToDouble((DateTime)value, date1904);
			case TypeCode.Int16:
				return (double)((short)value);
			default:
				return 0.0;
			}
		}

		/// <summary>
		/// Reduces a value to one piece of text. Null gives an empty string and errors pass
		/// through. A matrix yields the text of its first cell whatever its size. An array must
		/// hold a single element, unwrapped up to two levels, or the result is ErrorValue.Value:
		/// {{"x"}} gives "x" and {{1, 2}} gives the error. A null single element is also an error.
		/// </summary>
		internal static object ToScalarText(object value)
		{
			if (value == null)
			{
				return "";
			}
			if (value is ErrorValue)
			{
				return value;
			}
			if (value is double[][])
			{
				double[][] matrix = (double[][])value;
				return matrix[0][0].ToString();
			}
			// An empty array reaches GetValue(0) and throws, so arrays must be non-empty.
			if (value is Array)
			{
				Array array = (Array)value;
				if (array.Length > 1)
				{
					return ErrorValue.Value;
				}
				value = array.GetValue(0);
				if (value is Array)
				{
					array = (Array)value;
					if (array.Length > 1)
					{
						return ErrorValue.Value;
					}
					value = array.GetValue(0);
				}
				if (value == null)
				{
					return ErrorValue.Value;
				}
			}
			// Booleans map to configured strings, with the first one used for false.
			if (Type.GetTypeCode(value.GetType()) == TypeCode.Boolean)
			{
				if (!(bool)value)
				{
					return FeatureFlags.atbh(317188);
				}
				return FeatureFlags.atbh(317202);
			}
			return value.ToString();
		}

		internal static int ToIntegerIndex(agw.Workbook2 workbook, object value, bool oneBased)
		{
			int index = -1;
			if (value is double)
			{
				index = (int)ValueConverter.ToDouble(value);
			}
			else if (value is int)
			{
				index = (int)value;
			}
			if (oneBased)
			{
				index--;
			}
			return index;
		}

		/// <summary>
		/// Appends the text of each non-null item of value to values, reading one or two levels
		/// deep. A value that is not an array is added as the object itself, without ToString, and
		/// null adds nothing.
		/// </summary>
		internal static void AppendFlattenedStrings(ArrayList values, object value)
		{
			if (value == null)
			{
				return;
			}
			if (value is Array)
			{
				Array array = (Array)value;
				for (int i = 0; i < array.Length; i++)
				{
					object item = array.GetValue(i);
					if (item != null)
					{
						if (item is Array)
						{
							Array inner = (Array)item;
							for (int j = 0; j < inner.Length; j++)
							{
								object innerItem = inner.GetValue(j);
								if (innerItem != null)
								{
									values.Add(innerItem.ToString());
								}
							}
						}
						else
						{
							values.Add(item.ToString());
						}
					}
				}
			}
			else
			{
				values.Add(value);
			}
		}

		/// <summary>
		/// Appends every item of value to values as is, nulls included, flattening one level when
		/// the first element is an array; in that case every element must be an array. A scalar is
		/// added whole and null adds nothing. An empty array throws at GetValue(0).
		/// </summary>
		internal static void AppendFlattenedValues(ArrayList values, object value)
		{
			if (value == null)
			{
				return;
			}
			if (value is Array)
			{
				Array array = (Array)value;
				object first = array.GetValue(0);
				if (first is Array)
				{
					for (int i = 0; i < array.Length; i++)
					{
						Array inner = (Array)array.GetValue(i);
						for (int j = 0; j < inner.Length; j++)
						{
							values.Add(inner.GetValue(j));
						}
					}
					return;
				}
				for (int k = 0; k < array.Length; k++)
				{
					values.Add(array.GetValue(k));
				}
				return;
			}
			else
			{
				values.Add(value);
			}
		}

		/// <summary>
		/// Parses an A1-style address into a zero-based row and column. The text must start with a
		/// letter and end with a digit. Letters read as base 26 with A as 1, and the rest must
		/// parse as an int. "ab12" upper-cases to "AB12": A gives 1 and B gives 1 * 26 + 2 = 28, so
		/// the column is 27 and the row 11. The result is true only within 1,048,576 rows and
		/// 16,384 columns.
		/// </summary>
		internal static bool TryParseCellReference(string reference, out int row, out int column)
		{
			column = 0;
			row = 0;
			if (reference != null && reference.Length > 0)
			{
				if (char.IsLetter(reference, 0))
				{
					if (char.IsDigit(reference, reference.Length - 1))
					{
						reference = reference.ToUpper();
						column = 0;
						int i = 0;
						while (i < reference.Length && char.IsLetter(reference[i]))
						{
							column = column * 26 + (int)reference[i] - 65 + 1;
							i++;
						}
						if (column > 0)
						{
							column--;
						}
						// Text such as "A1B2" makes int.Parse fail and the method returns false;
						// column has already been set by then.
						try
						{
							row = int.Parse(reference.Substring(i));
							if (row > 0)
							{
								row--;
							}
						}
						catch (Exception)
						{
							return false;
						}
						return row <= 1048575 && column <= 16383;
					}
				}
			}
			return false;
		}
	}
}
