using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace wt
{
	/// <summary>
	/// The common body of the two chart data references (afq.ModernRenderer, aal.LegacyRenderer):
	/// a formula held as compiled bytes (length-prefixed tokens, as the chart records store them)
	/// or a literal (a text, a number or an array of constants), the kind of reference it is, and
	/// the values cached from it. Cell references are resolved through Workbook.Tokens.RefToken
	/// and read from the referenced sheet.
	/// </summary>
	internal abstract class ChartReference : ControlEntry
	{
		protected Runtime2.Workbook2 workbook;
		protected Spreadsheet3.Sheet sheet;
		/// <summary>The compiled formula ([length:2][tokens]), or null for a literal.</summary>
		protected byte[] formula;
		/// <summary>The source text of a literal reference; null for a formula.</summary>
		protected string literalText;
		/// <summary>The cached values (raw values: numbers, strings, ...), or null.</summary>
		protected ArrayList cachedValues;
		protected rx.FormulaTokenKind tokenKind;
		/// <summary>True when cachedValues were read from the cells (RefreshCache).</summary>
		protected bool valuesComputed;

		protected ChartReference(Runtime2.Workbook2 workbook, Spreadsheet3.Sheet sheet)
		{
			this.workbook = workbook;
			this.sheet = sheet;
			this.tokenKind = rx.FormulaTokenKind.None;
		}

		protected ChartReference(Runtime2.Workbook2 workbook, Spreadsheet3.Sheet sheet, string text) : this(workbook, sheet)
		{
			this.SetFormulaText(text);
		}

		/// <summary>
		/// Takes everything from another reference (the conversion between the two kinds).
		/// </summary>
		protected void CopyState(ChartReference source)
		{
			this.formula = source.formula == null ? null : (byte[])source.formula.Clone();
			this.literalText = source.literalText;
			this.cachedValues = source.cachedValues == null ? null : new ArrayList(source.cachedValues);
			this.tokenKind = source.tokenKind;
			this.valuesComputed = source.valuesComputed;
		}

		#region Formula text

		/// <summary>
		/// Reads a reference written as text: a quoted text, a number, an array of constants in
		/// braces, or a formula (a cell, an area or a name) that is compiled for the workbook.
		/// A leading "=" is dropped.
		/// </summary>
		protected void SetFormulaText(string text)
		{
			this.formula = null;
			this.literalText = null;
			this.cachedValues = null;
			this.valuesComputed = false;
			this.tokenKind = rx.FormulaTokenKind.None;
			if (text == null)
				return;
			string source = text.Trim();
			if (source.StartsWith("="))
				source = source.Substring(1).Trim();
			if (source.Length == 0)
				return;
			if (source.Length >= 2 && source[0] == '"' && source[source.Length - 1] == '"')
			{
				string value = source.Substring(1, source.Length - 2).Replace("\"\"", "\"");
				this.literalText = value;
				this.cachedValues = new ArrayList();
				this.cachedValues.Add(value);
				this.tokenKind = rx.FormulaTokenKind.Literal;
				return;
			}
			if (source[0] == '{')
			{
				this.literalText = source;
				this.cachedValues = ParseArray(source);
				this.tokenKind = rx.FormulaTokenKind.ExpressionList;
				return;
			}
			double number;
			if (double.TryParse(source, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
			{
				this.literalText = source;
				this.cachedValues = new ArrayList();
				this.cachedValues.Add(number);
				this.tokenKind = rx.FormulaTokenKind.Number;
				return;
			}
			Workbook.Tokens.RefToken token = new Workbook.Tokens.RefToken(this.sheet);
			token.SetFormula(source);
			this.formula = token.FormulaBytes;
			this.tokenKind = KindOf(this.formula);
		}

		/// <summary>
		/// The values of an array constant: items split by ',' and ';', quoted items as text,
		/// TRUE/FALSE as booleans, other items as numbers when they parse.
		/// </summary>
		private static ArrayList ParseArray(string source)
		{
			ArrayList values = new ArrayList();
			string body = source.Substring(1);
			if (body.EndsWith("}"))
				body = body.Substring(0, body.Length - 1);
			StringBuilder item = new StringBuilder();
			bool quoted = false;
			for (int i = 0; i <= body.Length; i++)
			{
				char c = i < body.Length ? body[i] : ',';
				if (c == '"')
				{
					if (quoted && i + 1 < body.Length && body[i + 1] == '"')
					{
						item.Append('"');
						i++;
						continue;
					}
					quoted = !quoted;
					item.Append(c);
					continue;
				}
				if (!quoted && (c == ',' || c == ';'))
				{
					values.Add(ParseArrayItem(item.ToString().Trim()));
					item.Length = 0;
					continue;
				}
				item.Append(c);
			}
			return values;
		}

		private static object ParseArrayItem(string item)
		{
			if (item.Length >= 2 && item[0] == '"' && item[item.Length - 1] == '"')
				return item.Substring(1, item.Length - 2);
			if (string.Compare(item, "TRUE", StringComparison.OrdinalIgnoreCase) == 0)
				return true;
			if (string.Compare(item, "FALSE", StringComparison.OrdinalIgnoreCase) == 0)
				return false;
			double number;
			if (double.TryParse(item, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
				return number;
			return item;
		}

		/// <summary>
		/// The kind of a compiled reference from its first token, as the chart record reader
		/// decides it: a name, a single 3-D cell, a single 3-D area, or any other expression.
		/// </summary>
		private static rx.FormulaTokenKind KindOf(byte[] formula)
		{
			if (formula == null || formula.Length < 3)
				return rx.FormulaTokenKind.None;
			int length = BitConverter.ToUInt16(formula, 0);
			switch (formula[2])
			{
				case 57:
				case 89:
				case 121:
					return rx.FormulaTokenKind.Name;
				case 58:
				case 60:
				case 90:
				case 92:
				case 122:
				case 124:
					return length == 7 ? rx.FormulaTokenKind.CellReference : rx.FormulaTokenKind.Expression;
				case 59:
				case 61:
				case 91:
				case 93:
				case 123:
				case 125:
					return length == 11 ? rx.FormulaTokenKind.RangeReference : rx.FormulaTokenKind.Expression;
			}
			return rx.FormulaTokenKind.Expression;
		}

		#endregion

		#region Resolving the referenced cells

		/// <summary>
		/// The referenced sheet and area, or false when the formula does not name cells of a sheet
		/// of this workbook.
		/// </summary>
		private bool Resolve(out Spreadsheet3.Sheet target, out int firstRow, out int firstColumn, out int lastRow, out int lastColumn)
		{
			target = null;
			firstRow = firstColumn = lastRow = lastColumn = -1;
			if (this.formula == null || this.sheet == null)
				return false;
			Workbook.Tokens.RefToken token = new Workbook.Tokens.RefToken(this.sheet);
			token.FormulaBytes = this.formula;
			try
			{
				token.ResolveFormula();
			}
			catch (Exception)
			{
				return false;
			}
			if (token.SheetRef == null)
				return false;
			target = this.workbook.FindSheet(token.SheetRef);
			if (target == null)
				return false;
			firstRow = Math.Min(token.FirstRow, token.LastRow);
			lastRow = Math.Max(token.FirstRow, token.LastRow);
			firstColumn = Math.Min(token.FirstCol, token.LastCol);
			lastColumn = Math.Max(token.FirstCol, token.LastCol);
			return firstRow >= 0 && firstColumn >= 0;
		}

		/// <summary>
		/// One value of a cell: its value, kind, number format and format index. A missing cell
		/// gives an empty value.
		/// </summary>
		private static cos.SeriesValue ReadCell(Spreadsheet5.Worksheet2 cells, int row, int column)
		{
			Evaluation2.Cell cell = cells.FindCell(row, column);
			if (cell == null)
			{
				cos.SeriesValue empty = new cos.SeriesValue(null, 0, null);
				empty.kind = Cells4.CellKind.Null;
				return empty;
			}
			Formatting3.CellStyle style = cell.GetStyle();
			cos.SeriesValue value = new cos.SeriesValue(cell.GetValueForFormat(), style == null ? 0 : style.NumberFormatIndex(), style == null ? null : style.NumberFormat());
			value.kind = cell.GetValueKind();
			value.isCustom = style != null && style.NumberFormat() != null;
			return value;
		}

		/// <summary>
		/// The referenced cells as levels: the columns of an area taller than wide (one value per
		/// row each), otherwise its rows (one value per column each). The first level is the
		/// outermost, the last the innermost.
		/// </summary>
		private ArrayList ReadLevels()
		{
			Spreadsheet3.Sheet target;
			int firstRow, firstColumn, lastRow, lastColumn;
			if (!this.Resolve(out target, out firstRow, out firstColumn, out lastRow, out lastColumn))
				return null;
			Spreadsheet5.Worksheet2 cells = target.SheetData();
			ArrayList levels = new ArrayList();
			bool byColumns = lastRow - firstRow >= lastColumn - firstColumn;
			if (byColumns)
			{
				for (int column = firstColumn; column <= lastColumn; column++)
				{
					ArrayList level = new ArrayList();
					for (int row = firstRow; row <= lastRow; row++)
						level.Add(ReadCell(cells, row, column));
					levels.Add(level);
				}
			}
			else
			{
				for (int row = firstRow; row <= lastRow; row++)
				{
					ArrayList level = new ArrayList();
					for (int column = firstColumn; column <= lastColumn; column++)
						level.Add(ReadCell(cells, row, column));
					levels.Add(level);
				}
			}
			return levels;
		}

		/// <summary>
		/// The cached values as series values; a cached text of several lines (a multi-level
		/// category) gives its last line.
		/// </summary>
		private static ArrayList ToSeriesValues(ArrayList values)
		{
			if (values == null)
				return null;
			ArrayList result = new ArrayList(values.Count);
			for (int i = 0; i < values.Count; i++)
			{
				object raw = values[i];
				if (raw is cos.SeriesValue)
				{
					result.Add(raw);
					continue;
				}
				if (raw is string && ((string)raw).IndexOf('\n') != -1)
				{
					string[] lines = ((string)raw).Split('\n');
					raw = lines[lines.Length - 1];
				}
				result.Add(ToSeriesValue(raw));
			}
			return result;
		}

		private static cos.SeriesValue ToSeriesValue(object raw)
		{
			cos.SeriesValue value = new cos.SeriesValue(raw, 0, null);
			if (raw == null)
				value.kind = Cells4.CellKind.Null;
			else if (raw is string)
				value.kind = Cells4.CellKind.String;
			else if (raw is bool)
				value.kind = Cells4.CellKind.Boolean;
			else if (raw is DateTime)
				value.kind = Cells4.CellKind.DateTime;
			else
				value.kind = Cells4.CellKind.Number;
			return value;
		}

		/// <summary>
		/// The cached values split into levels: a text of n lines gives one value on each of n
		/// levels, its first line on the innermost (last) level.
		/// </summary>
		private static ArrayList SplitCachedLevels(ArrayList values, out int levelCount)
		{
			levelCount = 1;
			for (int i = 0; i < values.Count; i++)
			{
				string text = values[i] as string;
				if (text != null)
					levelCount = Math.Max(levelCount, text.Split('\n').Length);
			}
			ArrayList levels = new ArrayList(levelCount);
			for (int level = 0; level < levelCount; level++)
				levels.Add(new ArrayList(values.Count));
			for (int i = 0; i < values.Count; i++)
			{
				string text = values[i] as string;
				string[] lines = text == null ? null : text.Split('\n');
				for (int level = 0; level < levelCount; level++)
				{
					int part = levelCount - 1 - level;
					object raw;
					if (lines == null)
						raw = level == levelCount - 1 ? values[i] : null;
					else
						raw = part < lines.Length ? lines[part] : null;
					((ArrayList)levels[level]).Add(ToSeriesValue(raw));
				}
			}
			return levels;
		}

		#endregion

		#region ControlEntry

		public bool imethod_0()
		{
			return this.valuesComputed;
		}

		public bool imethod_1()
		{
			ArrayList levels = this.ReadLevels();
			if (levels != null)
				return levels.Count > 1 && ((ArrayList)levels[0]).Count > 1;
			if (this.cachedValues != null)
				for (int i = 0; i < this.cachedValues.Count; i++)
				{
					string text = this.cachedValues[i] as string;
					if (text != null && text.IndexOf('\n') != -1)
						return true;
				}
			return false;
		}

		public bool IsMultiLevel()
		{
			return this.imethod_1();
		}

		public ArrayList imethod_2()
		{
			return this.cachedValues;
		}

		public void imethod_3(ArrayList values)
		{
			this.cachedValues = values;
			this.valuesComputed = false;
		}

		public byte[] imethod_4()
		{
			return this.formula;
		}

		public void imethod_5(byte[] formula)
		{
			this.formula = formula;
			this.literalText = null;
		}

		public void Load(byte[] formula)
		{
			this.imethod_5(formula);
		}

		public byte[] ToBytes()
		{
			return this.imethod_4();
		}

		/// <summary>
		/// Several levels (each a list) when multiLevel is set and the reference has them, else
		/// one flat list; levels tells which.
		/// </summary>
		public ArrayList imethod_7(bool multiLevel, bool useCachedData, ref int levels)
		{
			levels = 1;
			if (!useCachedData)
			{
				ArrayList read = this.ReadLevels();
				if (read != null && read.Count > 0)
				{
					if (multiLevel && read.Count > 1)
					{
						levels = read.Count;
						return read;
					}
					return (ArrayList)read[read.Count - 1];
				}
			}
			if (this.cachedValues == null)
				return null;
			if (multiLevel)
			{
				int levelCount;
				ArrayList split = SplitCachedLevels(this.cachedValues, out levelCount);
				if (levelCount > 1)
				{
					levels = levelCount;
					return split;
				}
			}
			return ToSeriesValues(this.cachedValues);
		}

		public ArrayList GetCategoryLevels(bool multiLevel, bool useCachedData, ref int levels)
		{
			return this.imethod_7(multiLevel, useCachedData, ref levels);
		}

		/// <summary>
		/// The values (the innermost level of an area) from the cells, or from the cache when
		/// useCachedData is set or the cells can't be read.
		/// </summary>
		public ArrayList imethod_8(bool numbersOnly, bool useCachedData, ref bool usedCache)
		{
			usedCache = false;
			if (!useCachedData)
			{
				ArrayList read = this.ReadLevels();
				if (read != null && read.Count > 0)
					return (ArrayList)read[read.Count - 1];
			}
			usedCache = true;
			return ToSeriesValues(this.cachedValues);
		}

		public ArrayList GetValues(bool numbersOnly, bool useCachedData, ref bool usedCache)
		{
			return this.imethod_8(numbersOnly, useCachedData, ref usedCache);
		}

		/// <summary>
		/// The reference as formula text (the literal as written for a literal).
		/// </summary>
		public string imethod_9()
		{
			if (this.formula != null)
			{
				Workbook.Tokens.RefToken token = new Workbook.Tokens.RefToken(this.sheet);
				token.FormulaBytes = this.formula;
				return token.GetFormula();
			}
			if (this.literalText != null)
				return this.tokenKind == rx.FormulaTokenKind.Literal ? "\"" + this.literalText.Replace("\"", "\"\"") + "\"" : this.literalText;
			return "";
		}

		public string Values
		{
			get { return this.imethod_9(); }
		}

		/// <summary>
		/// The text the reference shows: the shown text of the referenced cells (separated by
		/// spaces), or the literal or cached values.
		/// </summary>
		public string GetText()
		{
			if (this.tokenKind == rx.FormulaTokenKind.Literal)
				return this.literalText;
			Spreadsheet3.Sheet target;
			int firstRow, firstColumn, lastRow, lastColumn;
			StringBuilder text = new StringBuilder();
			if (this.Resolve(out target, out firstRow, out firstColumn, out lastRow, out lastColumn))
			{
				Spreadsheet5.Worksheet2 cells = target.SheetData();
				for (int row = firstRow; row <= lastRow; row++)
					for (int column = firstColumn; column <= lastColumn; column++)
					{
						Evaluation2.Cell cell = cells.FindCell(row, column);
						if (text.Length > 0)
							text.Append(' ');
						if (cell != null)
							text.Append(cell.GetFormattedText());
					}
				return text.ToString();
			}
			if (this.cachedValues == null)
				return null;
			for (int i = 0; i < this.cachedValues.Count; i++)
			{
				if (i > 0)
					text.Append(' ');
				object value = this.cachedValues[i];
				if (value is cos.SeriesValue)
					value = ((cos.SeriesValue)value).value;
				if (value != null)
					text.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
			}
			return text.ToString();
		}

		public void imethod_10(out int firstSheet, out int lastSheet)
		{
			Spreadsheet3.Sheet target;
			int firstRow, firstColumn, lastRow, lastColumn;
			if (this.Resolve(out target, out firstRow, out firstColumn, out lastRow, out lastColumn))
				firstSheet = lastSheet = target.SheetIndex();
			else
				firstSheet = lastSheet = this.sheet == null ? -1 : this.sheet.SheetIndex();
		}

		public int imethod_11()
		{
			bool usedCache = false;
			ArrayList values = this.imethod_8(false, false, ref usedCache);
			return values == null ? 0 : values.Count;
		}

		public int GetCount()
		{
			return this.imethod_11();
		}

		public Ranges2.Range2 imethod_12()
		{
			Spreadsheet3.Sheet target;
			int firstRow, firstColumn, lastRow, lastColumn;
			if (!this.Resolve(out target, out firstRow, out firstColumn, out lastRow, out lastColumn))
				return null;
			return new Ranges2.Range2(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1, target.SheetData());
		}

		public rx.FormulaTokenKind imethod_13()
		{
			return this.tokenKind;
		}

		public rx.FormulaTokenKind GetTokenKind()
		{
			return this.tokenKind;
		}

		public void imethod_14(rx.FormulaTokenKind kind)
		{
			this.tokenKind = kind;
		}

		public void SetTokenKind(rx.FormulaTokenKind kind)
		{
			this.tokenKind = kind;
		}

		public bool IsSingleValue()
		{
			return this.imethod_11() == 1;
		}

		/// <summary>
		/// Takes the reference of source. Within one workbook the compiled formula is kept (a
		/// chart reference names its sheets); from another workbook it is compiled again from its
		/// text, so the sheet names are looked up in this workbook.
		/// </summary>
		public void CopyFrom(ControlEntry source, int sourceSheet, Display2.DisplayState state)
		{
			ChartReference other = source as ChartReference;
			this.tokenKind = source.imethod_13();
			this.cachedValues = source.imethod_2() == null ? null : new ArrayList(source.imethod_2());
			this.valuesComputed = source.imethod_0();
			this.literalText = other == null ? null : other.literalText;
			byte[] bytes = source.imethod_4();
			if (bytes == null)
			{
				this.formula = null;
				return;
			}
			if (other == null || other.workbook == this.workbook)
			{
				this.formula = (byte[])bytes.Clone();
				return;
			}
			Workbook.Tokens.RefToken token = new Workbook.Tokens.RefToken(this.sheet);
			token.SetFormula(source.imethod_9());
			this.formula = token.FormulaBytes;
		}

		public bool IsEmpty()
		{
			return this.formula == null && this.literalText == null && (this.cachedValues == null || this.cachedValues.Count == 0);
		}

		public bool IsVisible
		{
			get { return !this.IsEmpty(); }
		}

		public int StartRow
		{
			get
			{
				Spreadsheet3.Sheet target;
				int firstRow, firstColumn, lastRow, lastColumn;
				this.Resolve(out target, out firstRow, out firstColumn, out lastRow, out lastColumn);
				return firstRow;
			}
		}

		public int StartColumn
		{
			get
			{
				Spreadsheet3.Sheet target;
				int firstRow, firstColumn, lastRow, lastColumn;
				this.Resolve(out target, out firstRow, out firstColumn, out lastRow, out lastColumn);
				return firstColumn;
			}
		}

		public int EndRow
		{
			get
			{
				Spreadsheet3.Sheet target;
				int firstRow, firstColumn, lastRow, lastColumn;
				this.Resolve(out target, out firstRow, out firstColumn, out lastRow, out lastColumn);
				return lastRow;
			}
		}

		public int EndColumn
		{
			get
			{
				Spreadsheet3.Sheet target;
				int firstRow, firstColumn, lastRow, lastColumn;
				this.Resolve(out target, out firstRow, out firstColumn, out lastRow, out lastColumn);
				return lastColumn;
			}
		}

		/// <summary>
		/// Reads the values again from the referenced cells into the cache; a reference that names
		/// no cells keeps its cache.
		/// </summary>
		public void RefreshCache()
		{
			ArrayList read = this.ReadLevels();
			if (read == null || read.Count == 0)
				return;
			ArrayList inner = (ArrayList)read[read.Count - 1];
			ArrayList values = new ArrayList(inner.Count);
			for (int i = 0; i < inner.Count; i++)
				values.Add(((cos.SeriesValue)inner[i]).value);
			this.cachedValues = values;
			this.valuesComputed = true;
		}

		#endregion
	}
}
