/*
 * Builds the header and footer text lines for one printed page of a sheet. BuildLabels stores the
 * sheet and its page setup in fields, then calls BuildSection twice: first with isHeader set, then
 * with it cleared, so the same code serves both bands. BuildSection picks the left, center and
 * right texts for the page and counts the ones that remain. It hands them, with alignment keys and
 * optional widths, to LayoutSections. LayoutSections makes a LineLayout for each section, runs its
 * text through a RenderContext that shares one render cache, and positions the lines.
 */
namespace Charting10
{
	internal class LabelBuilder
	{
		internal LabelBuilder(Metadata7.Workbook2 workbook, Charting2.ChartRenderer renderer)
		{
			this.workbook = workbook;
			// The cache is created once here and passed to every RenderContext this builder makes,
			// across all pages and both bands.
			this.renderCache = new System.Collections.Hashtable();
			this.renderer = renderer;
		}

		internal void BuildLabels(Spreadsheet3.Sheet sheet, int pageNumber, int pageCount, cks.PageItem pageItem)
		{
			this.sheet = sheet;
			this.pageSetup = this.sheet.ActiveRows();
			// For a chart sheet, the page setup of its first window replaces the one obtained from
			// ActiveRows.
			if (sheet.Kind() == agc.ChunkKind.Chart)
			{
				this.pageSetup = this.sheet.Windows().GetWindowAt(0).GetPageSetup();
			}
			// BuildSection and LayoutSections read isHeader from the field instead of taking a
			// parameter, so it must be set before each call; the header band is always built
			// before the footer.
			this.isHeader = true;
			this.BuildSection(pageNumber, pageCount, pageItem);
			this.isHeader = false;
			this.BuildSection(pageNumber, pageCount, pageItem);
		}

		private void BuildSection(int pageNumber, int pageCount, cks.PageItem pageItem)
		{
			// A set feature flag skips this band entirely, so nothing is laid out for it.
			if (Config2.FeatureFlags.atbg(17572))
			{
				return;
			}
			string left = "";
			string center = "";
			string right = "";
			string[] keys = null;
			string[] widths = null;
			int count = 0;
			// The tests run in order, so page 1 is first checked against GetFlagBit2. With
			// GetFlagBit1 set, page 4 takes the second branch, and an odd page such as 3 falls to
			// the plain header or footer texts.
			if (this.pageSetup.GetFlagBit2() && pageNumber == 1)
			{
				if (this.isHeader)
				{
					left = this.pageSetup.GetEvenPageFooterSectionText(0);
					center = this.pageSetup.GetEvenPageFooterSectionText(1);
					right = this.pageSetup.GetEvenPageFooterSectionText(2);
				}
				else
				{
					left = this.pageSetup.GetEvenPageHeaderSectionText(0);
					center = this.pageSetup.GetEvenPageHeaderSectionText(1);
					right = this.pageSetup.GetEvenPageHeaderSectionText(2);
				}
			}
			else if (this.pageSetup.GetFlagBit1() && pageNumber % 2 == 0)
			{
				if (this.isHeader)
				{
					left = this.pageSetup.GetFirstPageHeaderSectionText(0);
					center = this.pageSetup.GetFirstPageHeaderSectionText(1);
					right = this.pageSetup.GetFirstPageHeaderSectionText(2);
				}
				else
				{
					left = this.pageSetup.GetFirstPageFooterSectionText(0);
					center = this.pageSetup.GetFirstPageFooterSectionText(1);
					right = this.pageSetup.GetFirstPageFooterSectionText(2);
				}
			}
			else if (this.isHeader)
			{
				left = this.pageSetup.GetHeaderSectionText(0);
				center = this.pageSetup.GetHeaderSectionText(1);
				right = this.pageSetup.GetHeaderSectionText(2);
			}
			else
			{
				left = this.pageSetup.GetFooterSectionText(0);
				center = this.pageSetup.GetFooterSectionText(1);
				right = this.pageSetup.GetFooterSectionText(2);
			}
			// count ends as the number of sections that still hold text, and it decides which
			// layout is used below.
			if (left != null)
			{
				if (left.Length >= 2 && 0 >= left.Length)
				{
					left = null;
				}
				if (left != null)
				{
					count++;
				}
			}
			if (center != null)
			{
				if (center.Length >= 2 && 0 >= center.Length)
				{
					center = null;
				}
				if (center != null)
				{
					count++;
				}
			}
			if (right != null && right.Length >= 2)
			{
				if (right.Length >= 2 && 0 >= right.Length)
				{
					right = null;
				}
				if (right != null)
				{
					count++;
				}
			}
			// With no section text, nothing is laid out for this band.
			if (count != 0)
			{
				if (count == 1)
				{
					string[] singleText = null;
					if (left != null)
					{
						singleText = new string[]
						{
							left
						};
						keys = new string[]
						{
							Config2.FeatureFlags.atbh(388362)
						};
					}
					if (center != null)
					{
						singleText = new string[]
						{
							center
						};
						keys = new string[]
						{
							Config2.FeatureFlags.atbh(388374)
						};
					}
					if (right != null)
					{
						singleText = new string[]
						{
							right
						};
						keys = new string[]
						{
							Config2.FeatureFlags.atbh(388390)
						};
					}
					// A single section gets the whole sectionWidth, formatted with the invariant
					// culture so the decimal separator is always a dot.
					widths = new string[]
					{
						this.sectionWidth.ToString(System.Globalization.NumberFormatInfo.InvariantInfo)
					};
					this.LayoutSections(singleText, keys, widths, pageNumber, pageCount, pageItem);
					return;
				}
				if (count == 2 && left != null && right != null)
				{
					string[] pairTexts = new string[]
					{
						left,
						right
					};
					keys = new string[]
					{
						Config2.FeatureFlags.atbh(388404),
						Config2.FeatureFlags.atbh(388416)
					};
					// Left and right share the width equally, rounded to two decimals; a width of
					// 7.125, for example, gives 3.5625, which is stored as 3.56.
					double halfWidth = System.Math.Round(this.sectionWidth / 2.0, 2);
					widths = new string[]
					{
						halfWidth.ToString(System.Globalization.NumberFormatInfo.InvariantInfo),
						halfWidth.ToString(System.Globalization.NumberFormatInfo.InvariantInfo)
					};
					this.LayoutSections(pairTexts, keys, widths, pageNumber, pageCount, pageItem);
					return;
				}
				// Every other case, three sections or a pair that includes the center, passes all
				// three texts with the absent ones as null and leaves widths null.
				string[] sectionKeys = new string[]
				{
					Config2.FeatureFlags.atbh(388430),
					Config2.FeatureFlags.atbh(388442),
					Config2.FeatureFlags.atbh(388458)
				};
				keys = sectionKeys;
				string[] allTexts = new string[]
				{
					left,
					center,
					right
				};
				this.LayoutSections(allTexts, keys, widths, pageNumber, pageCount, pageItem);
			}
		}

		private void LayoutSections(string[] texts, string[] keys, string[] widths, int pageNumber, int pageCount, cks.PageItem pageItem)
		{
			if (Config2.FeatureFlags.atbg(17576))
			{
				return;
			}
			// texts, keys and widths are parallel arrays indexed by section, so keys must be at
			// least as long as texts.
			for (int i = 0; i < texts.Length; i++)
			{
				string text = texts[i];
				string key = keys[i];
				rv.LineStyle position;
				if (this.isHeader)
				{
					position = rv.LineStyle.Top;
				}
				else
				{
					position = rv.LineStyle.Bottom;
				}
				rv.LineStyle alignment;
				// Each key is compared with three fixed strings to choose left, center or right
				// alignment; a key that matches none of them defaults to center.
				if (key == Config2.FeatureFlags.atbh(388472))
				{
					alignment = rv.LineStyle.Left;
				}
				else if (key == Config2.FeatureFlags.atbh(388484))
				{
					alignment = rv.LineStyle.Center;
				}
				else if (key == Config2.FeatureFlags.atbh(388500))
				{
					alignment = rv.LineStyle.Right;
				}
				else
				{
					alignment = rv.LineStyle.Center;
				}
				// A new LineLayout is made for every entry, even one whose text is null, so
				// PositionLines runs once per section.
				this.lineLayout = new Layout5.LineLayout(this.renderer.OutputGroup, pageItem, this.pageSetup, alignment, position, this.workbook);
				if (text != null)
				{
					if (i == 1 && widths == null)
					{
						// The sheet comes from the workbook by pageItem.agkj rather than from the
						// stored sheet field. Process takes the text by reference, and a Failed
						// result aborts the band with a header/footer FormulaException.
						this.renderContext = new Rendering6.RenderContext(this.lineLayout, this.workbook.Worksheets().GetSheet(pageItem.agkj), this.renderCache, pageNumber, pageCount);
						if (this.renderContext.Process(ref text) == cka.PlacementResult.Failed)
						{
							throw new Errors2.FormulaException(Codes3.ErrorCode.HeaderFooter, Config2.FeatureFlags.atbh(388514));
						}
					}
					else
					{
						this.renderContext = new Rendering6.RenderContext(this.lineLayout, this.workbook.Worksheets().GetSheet(pageItem.agkj), this.renderCache, pageNumber, pageCount);
						if (this.renderContext.Process(ref text) == cka.PlacementResult.Failed)
						{
							throw new Errors2.FormulaException(Codes3.ErrorCode.HeaderFooter, Config2.FeatureFlags.atbh(388604));
						}
					}
				}
				this.lineLayout.PositionLines();
			}
		}

		/// <summary>
		/// Set by BuildLabels and read by both section methods for the current page.
		/// </summary>
		private App.Printing.PageSetup pageSetup;

		private Metadata7.Workbook2 workbook;

		private Spreadsheet3.Sheet sheet;

		private System.Collections.Hashtable renderCache;

		private double sectionWidth;

		private bool isHeader;

		internal Charting2.ChartRenderer renderer;

		/// <summary>
		/// These two fields hold only the latest section's objects, since each loop pass replaces
		/// them.
		/// </summary>
		private Layout5.LineLayout lineLayout;

		private Rendering6.RenderContext renderContext;
	}
}
