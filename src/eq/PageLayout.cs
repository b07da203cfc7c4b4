namespace eq
{
	/// <summary>
	/// A named page layout read from a document's style part. Lengths are in inches; a length
	/// the part does not give stays NaN and a paper size it does not give stays 0, and Apply
	/// leaves the page setup's own value there.
	/// </summary>
	internal class PageLayout
	{
		internal string Name;
		internal double Width = double.NaN;
		internal double Height = double.NaN;
		internal int PaperSize;
		internal ki.ColorMode PrintColorMode = ki.ColorMode.Color;
		internal double TopMargin = double.NaN;
		internal double LeftMargin = double.NaN;
		internal double BottomMargin = double.NaN;
		internal double RightMargin = double.NaN;
		internal double HeaderHeight = double.NaN;
		internal double FooterHeight = double.NaN;
		internal double HeaderMargin = double.NaN;
		internal double FooterMargin = double.NaN;
		internal int FirstPageNumber = 1;
		internal bool ContinuePageNumbering = true;
		internal bool ScaleByPercent = true;
		internal double ScalePercent = 100.0;
		internal int FitToPagesWide;
		internal int FitToPagesTall;
		internal bool CenterHorizontally;
		internal bool CenterVertically;
		internal bool PrintHeadings;
		internal bool PrintGridlines;
		internal bool PrintComments;

		/// <summary>
		/// True until a print option names an object kind to print.
		/// </summary>
		internal bool DraftQuality = true;

		/// <summary>
		/// Restricted for across-then-down, Default for the usual down-then-across order.
		/// </summary>
		internal cpu.AccessLevel PageOrder = cpu.AccessLevel.Default;

		/// <summary>
		/// Sets PaperSize to the size code nearest to Width by Height (inches).
		/// </summary>
		internal void UpdatePaperSize()
		{
			if (double.IsNaN(Width) || double.IsNaN(Height))
			{
				return;
			}
			PaperSize = (int)App.Spreadsheet.WorkbookUtilities.LookupSizeCode(Width, Height);
		}

		/// <summary>
		/// Copies the layout into a sheet's page setup.
		/// </summary>
		internal void Apply(App.Printing.PageSetup setup)
		{
			if (PaperSize > 0)
			{
				setup.SetPaperSize((cja.PaperSize)PaperSize);
			}
			setup.SetColorMode(PrintColorMode);
			if (!double.IsNaN(TopMargin))
			{
				setup.SetTopMarginInches(TopMargin);
			}
			if (!double.IsNaN(LeftMargin))
			{
				setup.SetLeftMarginInches(LeftMargin);
			}
			if (!double.IsNaN(BottomMargin))
			{
				setup.SetBottomMarginInches(BottomMargin);
			}
			if (!double.IsNaN(RightMargin))
			{
				setup.SetRightMarginInches(RightMargin);
			}
			if (!double.IsNaN(HeaderMargin))
			{
				setup.SetHeaderMarginInches(HeaderMargin);
			}
			if (!double.IsNaN(FooterMargin))
			{
				setup.SetFooterMarginInches(FooterMargin);
			}
			if (!ContinuePageNumbering)
			{
				setup.SetFirstPageNumber(FirstPageNumber);
			}
			if (ScaleByPercent)
			{
				int scale = (int)(ScalePercent + 0.5);
				if (scale >= 10 && scale <= 400)
				{
					setup.SetScale(scale);
				}
			}
			else
			{
				setup.SetFitToPagesWide(FitToPagesWide);
				setup.SetFitToPagesTall(FitToPagesTall);
			}
			setup.SetCenterHorizontally(CenterHorizontally);
			setup.SetCenterVertically(CenterVertically);
			setup.SetPrintRowColHeadings(PrintHeadings);
			setup.SetPrintGridlines(PrintGridlines);
			setup.SetPrintDraft(DraftQuality);
			if (PrintComments)
			{
				setup.SetPrintComments(qg.FontStyleKind.AtEnd);
			}
			setup.SetPageOrder(PageOrder == cpu.AccessLevel.Restricted ? rv.LineStyle.OverThenDown : rv.LineStyle.DownThenOver);
		}
	}
}
