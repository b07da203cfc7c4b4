namespace Layout5
{
	using Metadata7;
	using ArabicShaping;
	using Config2;
	using aya;
	using rv;
	using System.Collections;
	using System.Drawing;
	using System.IO;

	/// <summary>
	/// Lines stack vertically. The total width is the widest line and the height is the sum.
	/// </summary>
	internal class LineLayout
	{
		protected ArrayList blocks;

		protected zw.DrawingGroup graphics;

		protected cks.PageItem fontMetrics;

		protected SizeF size;

		protected RectangleF bounds;

		public double[] pointToMmConversionRates;

		public LineStyle horizontalAlignment;

		public LineStyle verticalAlignment;

		private Workbook2 workbook;

		/// <summary>
		/// One section of a page's header (position Top) or footer (position Bottom), placed left,
		/// centre or right by alignment. Its area runs between the page's left and right margins,
		/// and from the header margin to the top margin (from the bottom margin to the footer
		/// margin for a footer), in points on the page; text and pictures scale with the page. It
		/// starts with one empty line.
		/// </summary>
		internal LineLayout(zw.DrawingGroup group, cks.PageItem pageItem, App.Printing.PageSetup pageSetup, LineStyle alignment, LineStyle position, Workbook2 workbook)
		{
			graphics = group;
			fontMetrics = pageItem;
			pointToMmConversionRates = pageItem.Scale;
			horizontalAlignment = alignment;
			verticalAlignment = position;
			this.workbook = workbook;
			float pageWidth = (float)(pageItem.PaperWidth * 72.0);
			float pageHeight = (float)(pageItem.PaperHeight * 72.0);
			float left = (float)(pageSetup.GetLeftMarginInches() * 72.0);
			float right = pageWidth - (float)(pageSetup.GetRightMarginInches() * 72.0);
			float top;
			float bottom;
			if (position == LineStyle.Bottom)
			{
				top = pageHeight - (float)(pageSetup.GetBottomMarginInches() * 72.0);
				bottom = pageHeight - (float)(pageSetup.GetFooterMarginInches() * 72.0);
			}
			else
			{
				top = (float)(pageSetup.GetHeaderMarginInches() * 72.0);
				bottom = (float)(pageSetup.GetTopMarginInches() * 72.0);
			}
			bounds = new RectangleF(left, top, right - left, bottom - top);
			blocks = new ArrayList();
			AddLine();
		}

		/// <summary>
		/// The section's area on the page, in points.
		/// </summary>
		internal RectangleF Bounds
		{
			get { return bounds; }
		}

		public void AddLine()
		{
			blocks.Add(new cbn.HeaderFooterLine());
		}

		private SizeF getBlocksSize()
		{
			SizeF result = SizeF.Empty;
			foreach (cbn.HeaderFooterLine item in blocks)
			{
				if (result.Width < item.Width)
				{
					result.Width = item.Width;
				}
				result.Height += item.Height;
			}
			return result;
		}

		public void AddText(EntryItem entryItem)
		{
			if (FeatureFlags.atbg(14036))
			{
				return;
			}
			// Runs go into the last line, so AddLine must have been called first.
			cbn.HeaderFooterLine obj = (cbn.HeaderFooterLine)blocks[blocks.Count - 1];
			// Arabic text is split into runs, each forced to one fixed font name.
			if (crf.ArabicShaper.HasArabic(entryItem.pqg))
			{
				rn.TextBlock textBlock = new rn.TextBlock();
				ArrayList arrayList = textBlock.GetRuns(entryItem);
				foreach (EntryItem item in arrayList)
				{
					item.pqh.SetFontName(FeatureFlags.atbh(298296));
					obj.Add(new aes.HeaderFooterTextRun(item));
				}
				// The size is recomputed after every addition so PositionLines sees current
				// totals.
				size = getBlocksSize();
				return;
			}
			obj.Add(new aes.HeaderFooterTextRun(entryItem));
			size = getBlocksSize();
		}

		public void AddImage(MemoryStream imageStream, SizeF imageSize)
		{
			cbn.HeaderFooterLine obj = (cbn.HeaderFooterLine)blocks[blocks.Count - 1];
			obj.Add(new bys.HeaderFooterPicture(imageStream, imageSize));
			size = getBlocksSize();
		}

		public void PositionLines()
		{
			if (FeatureFlags.atbg(14040))
			{
				return;
			}
			float num = 0f;
			float num2 = 0f;
			// Top alignment starts 1 below the top. Bottom alignment ends the last line at
			// bounds.Bottom, and any other alignment starts at 0.
			LineStyle vertical = verticalAlignment;
			if (vertical != LineStyle.Bottom)
			{
				if (vertical == LineStyle.Top)
				{
					num2 = bounds.Top + 1f;
				}
			}
			else
			{
				num2 = bounds.Bottom - size.Height;
			}
			foreach (cbn.HeaderFooterLine block in blocks)
			{
				// Left and right keep a 2-unit inset. For center with left 10, width 100 and a
				// 40-wide line, x = 10 + 50 - 20 = 40.
				switch (horizontalAlignment)
				{
				case LineStyle.Left:
					num = bounds.Left + 2f;
					break;
				case LineStyle.Right:
					num = bounds.Right - block.Width - 2f;
					break;
				case LineStyle.Center:
					num = bounds.Left + (bounds.Width / 2f - block.Width / 2f);
					break;
				}
				block.Draw(ref graphics, new PointF(num, num2));
				num2 += block.Height;
			}
		}
	}
}
