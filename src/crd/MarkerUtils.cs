using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace crd
{
	/// <summary>
	/// Helpers of the smart-marker filler: name and option parsing, formula placement, and data
	/// sources over object collections.
	/// </summary>
	internal static class MarkerUtils
	{
		/// <summary>True for a value that counts as empty: null, DBNull or an empty string.</summary>
		internal static bool IsEmptyValue(object value)
		{
			if (value == null || value is DBNull)
				return true;
			string text = value as string;
			return text != null && text.Length == 0;
		}

		/// <summary>
		/// A table, column or property name as written in a marker: trimmed, and without the
		/// square brackets that let a name hold dots.
		/// </summary>
		internal static string TrimName(string name)
		{
			if (name == null)
				return null;
			name = name.Trim();
			if (name.Length >= 2 && name[0] == '[' && name[name.Length - 1] == ']')
				name = name.Substring(1, name.Length - 2);
			return name;
		}

		/// <summary>The index of the column called name, ignoring case, or -1.</summary>
		internal static int IndexOfColumn(string[] columns, string name)
		{
			if (columns == null || name == null)
				return -1;
			for (int i = 0; i < columns.Length; i++)
			{
				if (string.Compare(columns[i], name, true, CultureInfo.InvariantCulture) == 0)
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Splits a subtotal reference "table.column(name:value,name:value)" into the reference
		/// followed by its attributes. Commas inside double quotes do not split.
		/// </summary>
		internal static string[] SplitSubtotalReference(string text)
		{
			int open = text.IndexOf('(');
			if (open == -1 || text[text.Length - 1] != ')')
				return new string[] { text.Trim() };
			ArrayList parts = new ArrayList();
			parts.Add(text.Substring(0, open).Trim());
			StringBuilder current = new StringBuilder();
			bool quoted = false;
			for (int i = open + 1; i < text.Length - 1; i++)
			{
				char c = text[i];
				if (c == '"')
					quoted = !quoted;
				if (c == ',' && !quoted)
				{
					parts.Add(current.ToString().Trim());
					current.Length = 0;
					continue;
				}
				current.Append(c);
			}
			if (current.Length > 0)
				parts.Add(current.ToString().Trim());
			return (string[])parts.ToArray(typeof(string));
		}

		/// <summary>
		/// Places a marker formula at a cell: every "{n}" becomes the 1-based number of the row n
		/// rows from row (so "{0}" is the row itself and "{-1}" the row above it). Other text is
		/// kept as it is.
		/// </summary>
		internal static string PlaceRowFormula(string formula, int row, int column)
		{
			if (formula == null)
				return null;
			StringBuilder result = new StringBuilder();
			int i = 0;
			while (i < formula.Length)
			{
				int close = formula[i] == '{' ? formula.IndexOf('}', i + 1) : -1;
				int offset;
				if (close != -1 && int.TryParse(formula.Substring(i + 1, close - i - 1), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out offset))
				{
					result.Append((row + offset + 1).ToString(CultureInfo.InvariantCulture));
					i = close + 1;
					continue;
				}
				result.Append(formula[i]);
				i++;
			}
			return result.ToString();
		}

		/// <summary>
		/// Places a custom subtotal formula over the data rows of a group: every "{}" in it
		/// becomes the range from (firstRow, firstColumn) to (lastRow, lastColumn), with absolute
		/// rows and columns when absolute is set.
		/// </summary>
		internal static string PlaceSubtotalFormula(string formula, bool absolute, int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			string range = Address(firstRow, firstColumn, absolute) + ":" + Address(lastRow, lastColumn, absolute);
			return formula.Replace("{}", range);
		}

		private static string Address(int row, int column, bool absolute)
		{
			string address = App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(row, column);
			if (!absolute)
				return address;
			int digits = 0;
			while (digits < address.Length && !char.IsDigit(address[digits]))
				digits++;
			return "$" + address.Substring(0, digits) + "$" + address.Substring(digits);
		}

		/// <summary>
		/// A length in pixels at dpi: a number followed by px (the default), pt, in, cm or mm.
		/// Text that is not a number gives 0.
		/// </summary>
		internal static int ParseLength(string text, float dpi)
		{
			text = text.Trim().ToLowerInvariant();
			double factor = 1.0;
			if (text.EndsWith("px"))
				text = text.Substring(0, text.Length - 2);
			else if (text.EndsWith("pt"))
			{
				factor = dpi / 72.0;
				text = text.Substring(0, text.Length - 2);
			}
			else if (text.EndsWith("in"))
			{
				factor = dpi;
				text = text.Substring(0, text.Length - 2);
			}
			else if (text.EndsWith("cm"))
			{
				factor = dpi / 2.54;
				text = text.Substring(0, text.Length - 2);
			}
			else if (text.EndsWith("mm"))
			{
				factor = dpi / 25.4;
				text = text.Substring(0, text.Length - 2);
			}
			double value;
			if (!double.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
				return 0;
			return (int)(value * factor + 0.5);
		}

		/// <summary>
		/// A data source over a collection of objects: each object is a record and the public
		/// properties of the first one's type are the columns.
		/// </summary>
		internal static bmb.DataCursor CreateObjectSource(ICollection items)
		{
			return new App.Data.Reflection.ReflectionDataReader(items);
		}
	}
}
