namespace App.Columns
{
	/// <summary>
	/// One input cell of a data table as the project reader finds it: the reference it was given
	/// by (mit; Source), the range it resolves to (miu; Range) and the range used for its values
	/// (miv; AltSource), the prefix of an external book (miw), whether it was named without a
	/// sheet (mix; IsRangeHidden) and the alias it was reached through (miy; Label).
	/// </summary>
	internal class ColumnDescriptor
	{
		internal Reference mit;
		internal global::Ranges2.Range2 miu;
		internal global::Ranges2.Range2 miv;
		internal string miw;
		internal bool mix;
		internal string miy;
		private global::Spreadsheet.DataTable2 table;

		internal ColumnDescriptor(global::Spreadsheet.DataTable2 table, global::Spreadsheet3.Sheet sheet, string reference)
		{
			this.table = table;
			this.mit = new Reference(sheet == null ? null : sheet.GetName(), reference);
		}

		internal global::Spreadsheet.DataTable2 Table
		{
			get { return this.table; }
		}

		internal Reference Source
		{
			get { return this.mit; }
		}

		internal global::Ranges2.Range2 Range
		{
			get { return this.miu; }
		}

		internal global::Ranges2.Range2 AltSource
		{
			get { return this.miv; }
		}

		internal bool IsRangeHidden
		{
			get { return this.mix; }
		}

		internal string Label
		{
			get { return this.miy; }
		}

		/// <summary>
		/// A cell reference as written: an A1 address or a defined name, and the sheet it is on
		/// (null for none).
		/// </summary>
		internal class Reference
		{
			private static readonly System.Text.RegularExpressions.Regex AddressPattern = new System.Text.RegularExpressions.Regex(@"^\$?[A-Za-z]{1,3}\$?[0-9]+(:\$?[A-Za-z]{1,3}\$?[0-9]+)?$");

			private string sheetName;
			private string text;

			internal Reference(string sheetName, string text)
			{
				this.sheetName = sheetName;
				this.text = text;
			}

			/// <summary>
			/// The defined name the reference was given by, or null when it is an address.
			/// </summary>
			internal string GetName()
			{
				if (this.text == null || AddressPattern.IsMatch(this.text))
				{
					return null;
				}
				return this.text;
			}

			/// <summary>
			/// The reference as written.
			/// </summary>
			internal string GetAddress()
			{
				return this.text;
			}

			/// <summary>
			/// Puts the reference on another sheet.
			/// </summary>
			internal void Rename(string sheetName)
			{
				this.sheetName = sheetName;
			}
		}
	}
}
