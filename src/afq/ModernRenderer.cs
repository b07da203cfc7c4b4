namespace afq
{
	/// <summary>
	/// A chart data reference of a workbook in the newer file format (Factories.RendererFactory
	/// picks it when the workbook's format flag is set). ToLegacy gives the same reference for the
	/// older format.
	/// </summary>
	internal class ModernRenderer : wt.ChartReference
	{
		internal ModernRenderer(Runtime2.Workbook2 workbook, Spreadsheet3.Sheet sheet) : base(workbook, sheet)
		{
		}

		internal ModernRenderer(Runtime2.Workbook2 workbook, Spreadsheet3.Sheet sheet, string text) : base(workbook, sheet, text)
		{
		}

		/// <summary>
		/// The same reference as an older-format reference (aal.LegacyRenderer).
		/// </summary>
		internal wt.ControlEntry ToLegacy()
		{
			aal.LegacyRenderer legacy = new aal.LegacyRenderer(this.workbook, this.sheet);
			legacy.TakeFrom(this);
			return legacy;
		}

		internal void TakeFrom(wt.ChartReference source)
		{
			this.CopyState(source);
		}
	}
}
