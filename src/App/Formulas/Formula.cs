using System;

namespace App.Formulas
{
	/// <summary>
	/// A calculated item of a pivot cache field: its formula text, the bytes it compiles to, the
	/// index of the field it belongs to (kept as its sheet index) and its position among the
	/// field's items (Ordinal). While it is compiled or written out it is the workbook's
	/// calculation source (Runtime2.Workbook2.method_2()), so a name in the formula stands for
	/// another item of the same field and is encoded by that item's index.
	/// </summary>
	internal class Formula
	{
		private global::Spreadsheet.DataTable2 table;

		private global::Sessions.TreeItem item;

		private int fieldIndex;

		private string sourceText;

		internal int Ordinal;

		internal App.Options3.CellOptions Options;

		internal app.SegmentList Functions;

		internal byte[] compiledBytes;

		internal Formula(global::Spreadsheet.DataTable2 table)
		{
			this.table = table;
		}

		internal Formula(global::Spreadsheet.DataTable2 table, global::Sessions.TreeItem item, string name, string formula, Axes2.AxisKind kind, int ordinal)
		{
			this.table = table;
			this.item = item;
			this.sourceText = formula;
			this.Ordinal = ordinal;
		}

		internal int GetSheetIndex()
		{
			return this.fieldIndex;
		}

		internal void SetSheetIndex(int index)
		{
			this.fieldIndex = index;
		}

		internal string GetSourceText()
		{
			return this.sourceText;
		}

		internal void SetSourceText(string text)
		{
			this.sourceText = text;
		}

		/// <summary>
		/// Compiles the formula text for the field with the given index.
		/// </summary>
		internal void Compile(int index, string text)
		{
			this.fieldIndex = index;
			this.sourceText = text;
			Runtime2.Workbook2 book = this.table.Host.Owner;
			object previous = book.GetCalculationSource();
			book.SetCalculationSource(this);
			try
			{
				this.compiledBytes = book.GetFormulaService().EvaluateToBytes(text, 0, 0, ayp.ArgumentClass.Name, cet.BorderStyle2.Value, false, true);
			}
			finally
			{
				book.SetCalculationSource(previous);
			}
		}

		/// <summary>
		/// The formula text the compiled bytes stand for, or the source text while there are none.
		/// </summary>
		internal string Evaluate()
		{
			if (this.compiledBytes == null)
			{
				return this.sourceText;
			}
			Runtime2.Workbook2 book = this.table.Host.Owner;
			crp.FormulaTextWriter writer = book.GetWorkbook().IsModernLayout() ? new bmq.ModernFormulaWriter(book) : new crp.FormulaTextWriter(book);
			object previous = book.GetCalculationSource();
			book.SetCalculationSource(this);
			try
			{
				return writer.FormulaBytesToText(-1, -1, this.compiledBytes, 0, 0, true);
			}
			finally
			{
				book.SetCalculationSource(previous);
			}
		}

		/// <summary>
		/// The index of the field's item with the given name (case ignored, surrounding quotes
		/// removed), or -1.
		/// </summary>
		internal int FindOperandIndex(string name)
		{
			System.Collections.ArrayList items = Items();
			if (items == null || name == null)
			{
				return -1;
			}
			if (name.Length > 1 && name[0] == '\'' && name[name.Length - 1] == '\'')
			{
				name = name.Substring(1, name.Length - 2);
			}
			for (int index = 0; index < items.Count; index++)
			{
				App.Data3.NamedValue value = items[index] as App.Data3.NamedValue;
				if (value != null && value.Value != null && string.Compare(value.Value.ToString(), name, true) == 0)
				{
					return index;
				}
			}
			return -1;
		}

		/// <summary>
		/// The name of the field's item with the given index, or null.
		/// </summary>
		internal string GetOperandName(int index)
		{
			System.Collections.ArrayList items = Items();
			if (items == null || index < 0 || index >= items.Count)
			{
				return null;
			}
			App.Data3.NamedValue value = items[index] as App.Data3.NamedValue;
			return value == null || value.Value == null ? null : value.Value.ToString();
		}

		/// <summary>
		/// The shared items of the field the formula belongs to.
		/// </summary>
		private System.Collections.ArrayList Items()
		{
			zj.CellData field = null;
			if (this.item != null)
			{
				field = this.item.Source;
			}
			else if (this.table.Headers != null && this.fieldIndex >= 0 && this.fieldIndex < this.table.Headers.Count)
			{
				field = (zj.CellData)this.table.Headers[this.fieldIndex];
			}
			return field == null ? null : field.sharedItems;
		}
	}
}
