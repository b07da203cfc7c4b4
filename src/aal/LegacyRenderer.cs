namespace aal
{
	/// <summary>
	/// A chart data reference of a workbook in the older file format (Factories.RendererFactory
	/// picks it when the workbook's format flag is not set). ToModern gives the same reference for the
	/// newer format.
	/// </summary>
	internal class LegacyRenderer : wt.ChartReference
	{
		internal LegacyRenderer(Runtime2.Workbook2 workbook, Spreadsheet3.Sheet sheet) : base(workbook, sheet)
		{
		}

		internal LegacyRenderer(Runtime2.Workbook2 workbook, Spreadsheet3.Sheet sheet, string text) : base(workbook, sheet, text)
		{
		}

		/// <summary>
		/// The same reference as a newer-format reference (afq.ModernRenderer).
		/// </summary>
		internal wt.ControlEntry ToModern()
		{
			afq.ModernRenderer modern = new afq.ModernRenderer(this.workbook, this.sheet);
			modern.TakeFrom(this);
			return modern;
		}

		internal void TakeFrom(wt.ChartReference source)
		{
			this.CopyState(source);
		}
	}
}
