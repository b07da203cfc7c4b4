/*
 * Applies CellStyle objects to chosen regions of a cell grid through a fixed sequence of passes.
 * ApplyPrimaryStyles, ApplySecondaryStyles, ApplyFooterStyles and ApplyHeaderStyles each get a
 * workbook from aitf.Host and build one style per pass from App.Charts.ChartStyles. They hand each
 * style to a pass method, which picks its target cells and sends each one to
 * ant.PropertyMerger.ApplyPropertiesByIndex with a DisplayOptions2, an index and the matching
 * cellBorderTables or extraCellProps entry. The passes share the grids ohy and ohz, rowCount and
 * columnCount, and per-column labels and per-row values indexed from the first data column
 * (aitf.ogs - aitf.OriginY) and first data row (aitf.BaseIndex - aitf.OriginX). Most passes are
 * gated by Config2.FeatureFlags.atbg: some run only when it returns true, others return early when
 * it does.
 */
using System;
using System.Collections;
namespace Spreadsheet.Borders
{
	internal partial class BorderPainter
	{
		/// <summary>
		/// Runs only when atbg(16780) returns true. Each pass gets a fresh style built against one
		/// workbook, and PropertyMerger receives cells in the order of these calls wherever several
		/// passes reach the same cell. Two label-driven loops sit among the fixed passes: one marks
		/// row 1 for columns whose level list starts at 1, and a closing one styles level rows per
		/// column.
		/// </summary>
		private void ApplyPrimaryStyles()
		{
			if (Config2.FeatureFlags.atbg(16780))
			{
				// Every style factory below takes this workbook; it is fetched once and reused for
				// the whole sequence.
				Runtime2.Workbook2 workbook = aitf.Host.opd.BookName().Worksheets();
				// The same band style feeds the header band (ohz column 0) and the footer band
				// (ohz column 1).
				Formatting3.CellStyle bandStyle = App.Charts.ChartStyles.CreateChartStyle157(workbook);
				ApplyHeaderBand(bandStyle);
				ApplyFooterBand(bandStyle);
				Formatting3.CellStyle bottomEdgeStyle = App.Charts.ChartStyles.CreateChartStyle007(workbook);
				ApplyBottomEdgeBorders(bottomEdgeStyle);
				Formatting3.CellStyle innerGridStyle = App.Charts.ChartStyles.CreateChartStyle158(workbook);
				ApplyInnerGridBorders(innerGridStyle);
				Formatting3.CellStyle bottomStyle = App.Charts.ChartStyles.CreateChartStyle159(workbook);
				ApplyBottomBorders(bottomStyle);
				Formatting3.CellStyle columnHeaderStyle = App.Charts.ChartStyles.CreateChartStyle160(workbook);
				ApplyColumnHeaderBorders(columnHeaderStyle);
				// First data column in grid coordinates; labels are indexed from it, so with ogs 5
				// and OriginY 2, column 3 reads columnHeaderLabels[0].
				int firstColumn = aitf.ogs - aitf.OriginY;

				Formatting3.CellStyle markerStyle;
				// Row 1 is marked only when aitf.Rows() has at least two entries.
				if (aitf.Rows().Count() >= 2)
				{
					markerStyle = App.Charts.ChartStyles.CreateChartStyle161(workbook);
					int markerRow = 1;
					for (int column = firstColumn; column < columnCount; column++)
					{
						string label = (string)columnHeaderLabels[column - firstColumn];
						if (label != null && label.StartsWith(Config2.FeatureFlags.atbh(369786)))
						{
							// Strips the prefix and splits the rest on '+'; a suffix "1+2" gives
							// the pieces "1" and "2" for ParseIntArray.
							string suffix = label.Substring(Config2.FeatureFlags.atbh(369818).Length);
							char[] separators = new char[] {'+'};
							int[] levels = ParseIntArray(suffix.Split(separators));
							// Only columns whose first level is 1 get the marker style at row 1.
							if (levels[0] == 1)
							{
								Options.DisplayOptions2 options = new Options.DisplayOptions2();
								ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[markerRow, column], markerStyle, options, 22, cellBorderTables[markerRow, column]);
							}
						}
					}
				}
				// spanStartStyle goes in the first slot and spanStyle fills the other two.
				Formatting3.CellStyle spanStartStyle = App.Charts.ChartStyles.CreateChartStyle162(workbook);
				Formatting3.CellStyle spanStyle = App.Charts.ChartStyles.CreateChartStyle163(workbook);
				ApplyColumnSpans(spanStartStyle, spanStyle, spanStyle);
				Formatting3.CellStyle leadingStyle = App.Charts.ChartStyles.CreateChartStyle176(workbook);
				ApplyLeadingBorders(leadingStyle);
				Formatting3.CellStyle totalsStyle = App.Charts.ChartStyles.CreateChartStyle164(workbook);
				ApplyTotalsRowStyles(totalsStyle);
				Formatting3.CellStyle indexedStyle = App.Charts.ChartStyles.CreateChartStyle165(workbook);
				// One style fills all three slots.
				ApplyIndexedBorders(indexedStyle, indexedStyle, indexedStyle);
				// First data row in grid coordinates; the next two calls style from that row down,
				// once at the first data column and once at column 0.
				int firstRow = aitf.BaseIndex - aitf.OriginX;
				firstColumn = aitf.ogs - aitf.OriginY;
				Formatting3.CellStyle rangeStyle = App.Charts.ChartStyles.CreateChartStyle166(workbook);
				// With includeLastRows true, ApplyRangeBorders runs to rowCount - 1 without
				// trimming.
				ApplyRangeBorders(rangeStyle, firstRow, firstColumn, true);
				ApplyRangeBorders(rangeStyle, firstRow, 0, true);
				Formatting3.CellStyle rangeFirstStyle = App.Charts.ChartStyles.CreateChartStyle167(workbook);
				Formatting3.CellStyle rangeSecondStyle = App.Charts.ChartStyles.CreateChartStyle168(workbook);
				Formatting3.CellStyle rangeThirdStyle = App.Charts.ChartStyles.CreateChartStyle169(workbook);
				ApplyRangeBorders(rangeFirstStyle, rangeSecondStyle, rangeThirdStyle);
				// True when no column reports IsDisabled(), including when there are no columns. It picks
				// the group styles and decides whether the outline pass runs.
				bool allEnabled = AllItemsEnabled(aitf.Columns());
				// allEnabled is passed to both group factories, so the group styles depend on
				// whether any column is disabled.
				Formatting3.CellStyle groupStartStyle = App.Charts.ChartStyles.CreateChartStyle170(workbook, allEnabled);
				Formatting3.CellStyle groupStyle = App.Charts.ChartStyles.CreateChartStyle171(workbook, allEnabled);
				ApplyGroupedBorders(groupStartStyle, groupStyle, groupStyle);
				if (allEnabled)
				{
					Formatting3.CellStyle outlineStyle = App.Charts.ChartStyles.CreateChartStyle206(workbook);
					ApplyOutlineBorders(outlineStyle);
				}
				Formatting3.CellStyle rowStyle = App.Charts.ChartStyles.CreateChartStyle002(workbook);
				ApplyRowBorders(rowStyle);
				Formatting3.CellStyle leftEdgeStyle = App.Charts.ChartStyles.CreateChartStyle174(workbook);
				ApplyLeftEdge(leftEdgeStyle);
				Formatting3.CellStyle bottomEdgeCellStyle = App.Charts.ChartStyles.CreateChartStyle173(workbook);
				ApplyBottomEdge(bottomEdgeCellStyle);
				Formatting3.CellStyle leftColumnStyle = App.Charts.ChartStyles.CreateChartStyle172(workbook);
				ApplyLeftColumnBorders(leftColumnStyle, false);
				// The level loop needs more than one entry in aitf.Rows(); with one or none, no
				// level rows are styled here.
				if (aitf.Rows().Count() > 1)
				{
					Formatting3.CellStyle levelStyle = App.Charts.ChartStyles.CreateChartStyle175(workbook);
					firstColumn = aitf.ogs - aitf.OriginY;
					for (int column = firstColumn; column < columnCount; column++)
					{
						string label = (string)columnHeaderLabels[column - firstColumn];
						if (label != null)
							if (label.StartsWith(Config2.FeatureFlags.atbh(369850)))
							{
								string suffix = label.Substring(Config2.FeatureFlags.atbh(369882).Length);
								char[] separators = new char[] {'+'};
								int[] levels = ParseIntArray(suffix.Split(separators));
								// A first level other than the Rows() count styles the column from
								// that row down; a level equal to the count styles just that one
								// cell. Example: with 3 entries, levels {1} styles rows 1 through
								// rowCount - 1, while levels {3} styles only row 3 with
								// ShowRowHeaders set.
								if (levels[0] != aitf.Rows().Count())
									ApplyRangeBorders(levelStyle, levels[0], column, true);
								else
								{
									Options.DisplayOptions2 options = new Options.DisplayOptions2();
									options.ShowRowHeaders = true;
									ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[levels[0], column], levelStyle, options, DefaultStyle, cellBorderTables[levels[0], column]);
								}
							}
							else
								if (label == Config2.FeatureFlags.atbh(369914))
								ApplyRangeBorders(levelStyle, 1, column, true);
					}
				}
			}
		}

		/// <summary>
		/// Returns at once when atbg(16784) returns true. Follows the same pass order as
		/// ApplyPrimaryStyles with its own style factories. It marks every data column in the
		/// marker row without a label test, and it ends with a level loop that can style rows 1, 2
		/// and 3 of a column. Which of those rows are styled depends on the parsed levels and on
		/// how many entries aitf.Rows() has.
		/// </summary>
		private void ApplySecondaryStyles()
		{
			if (Config2.FeatureFlags.atbg(16784))
				return;
			Runtime2.Workbook2 workbook = aitf.Host.opd.BookName().Worksheets();
			Formatting3.CellStyle bandStyle = App.Charts.ChartStyles.CreateChartStyle177(workbook);
			ApplyHeaderBand(bandStyle);
			ApplyFooterBand(bandStyle);
			Formatting3.CellStyle innerGridStyle = App.Charts.ChartStyles.CreateChartStyle178(workbook);
			ApplyInnerGridBorders(innerGridStyle);
			Formatting3.CellStyle bottomStyle = App.Charts.ChartStyles.CreateChartStyle179(workbook);
			ApplyBottomBorders(bottomStyle);
			Formatting3.CellStyle columnHeaderStyle = App.Charts.ChartStyles.CreateChartStyle180(workbook);
			ApplyColumnHeaderBorders(columnHeaderStyle);
			Formatting3.CellStyle markerStyle = App.Charts.ChartStyles.CreateChartStyle181(workbook);
			int firstColumn = aitf.ogs - aitf.OriginY;
			// The marker row is 1 when aitf.Rows() has entries and 0 otherwise, so with none the
			// marker lands on row 0.
			int row = 0;
			if (aitf.Rows().Count() > 0)
				row = 1;
			// Unlike the primary pass, no label test applies: every column from firstColumn to
			// columnCount - 1 is marked.
			for (int column = firstColumn; column < columnCount; column++)
			{
				Options.DisplayOptions2 options = new Options.DisplayOptions2();
				ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[row, column], markerStyle, options, 22, cellBorderTables[row, column]);
			}
			Formatting3.CellStyle spanStyle = App.Charts.ChartStyles.CreateChartStyle182(workbook);
			ApplyColumnSpans(spanStyle, spanStyle, spanStyle);
			Formatting3.CellStyle leadingStyle = App.Charts.ChartStyles.CreateChartStyle183(workbook);
			ApplyLeadingBorders(leadingStyle);
			Formatting3.CellStyle totalsStyle = App.Charts.ChartStyles.CreateChartStyle184(workbook);
			ApplyTotalsRowStyles(totalsStyle);
			Formatting3.CellStyle indexedStyle = App.Charts.ChartStyles.CreateChartStyle185(workbook);
			ApplyIndexedBorders(indexedStyle, indexedStyle, indexedStyle);
			int firstRow = aitf.BaseIndex - aitf.OriginX;
			firstColumn = aitf.ogs - aitf.OriginY;
			Formatting3.CellStyle rangeStyle = App.Charts.ChartStyles.CreateChartStyle186(workbook);
			ApplyRangeBorders(rangeStyle, firstRow, firstColumn, true);
			ApplyRangeBorders(rangeStyle, firstRow, 0, true);
			Formatting3.CellStyle rangeFirstStyle = App.Charts.ChartStyles.CreateChartStyle187(workbook);
			Formatting3.CellStyle rangeNextStyle = App.Charts.ChartStyles.CreateChartStyle188(workbook);
			ApplyRangeBorders(rangeFirstStyle, rangeNextStyle, rangeNextStyle);
			bool allEnabled = AllItemsEnabled(aitf.Columns());
			Formatting3.CellStyle groupStyle = App.Charts.ChartStyles.CreateChartStyle189(workbook, allEnabled);
			ApplyGroupedBorders(groupStyle, groupStyle, groupStyle);
			if (allEnabled)
			{
				Formatting3.CellStyle outlineStyle = App.Charts.ChartStyles.CreateChartStyle206(workbook);
				ApplyOutlineBorders(outlineStyle);
			}
			Formatting3.CellStyle rowStyle = App.Charts.ChartStyles.CreateChartStyle002(workbook);
			ApplyRowBorders(rowStyle);
			Formatting3.CellStyle leftEdgeStyle = App.Charts.ChartStyles.CreateChartStyle190(workbook);
			ApplyLeftEdge(leftEdgeStyle);
			Formatting3.CellStyle bottomEdgeStyle = App.Charts.ChartStyles.CreateChartStyle191(workbook);
			ApplyBottomEdge(bottomEdgeStyle);
			if (aitf.Rows().Count() > 1)
			{
				// levelOneStyle comes from the same factory as rangeStyle above.
				Formatting3.CellStyle levelOneStyle = App.Charts.ChartStyles.CreateChartStyle186(workbook);
				Formatting3.CellStyle levelTwoStyle = App.Charts.ChartStyles.CreateChartStyle192(workbook);
				Formatting3.CellStyle levelThreeStyle = App.Charts.ChartStyles.CreateChartStyle193(workbook);
				// row now holds the first data row, where the ranges for levels starting at 2 or 3
				// begin.
				row = aitf.BaseIndex - aitf.OriginX;
				if (aitf.Rows().Count() > 1)
				{
					firstColumn = aitf.ogs - aitf.OriginY;
					for (int column = firstColumn; column < columnCount; column++)
					{
						string label = (string)columnHeaderLabels[column - firstColumn];
						if (label != null)
							if (label.StartsWith(Config2.FeatureFlags.atbh(369948)))
							{
								string suffix = label.Substring(Config2.FeatureFlags.atbh(369980).Length);
								char[] separators = new char[] {'+'};
								int[] levels = ParseIntArray(suffix.Split(separators));
								// Each level check below is independent, so one label can style
								// several rows. For levels {1,2} with at least 3 Rows() entries,
								// the column gets the range from row 1 and also the cell at row 2.
								if (levels[0] == 1)
									ApplyRangeBorders(levelOneStyle, 1, column, true);
								// levels[1] is read only once aitf.Rows() has at least three
								// entries.
								if (aitf.Rows().Count() >= 3)
									if (levels[1] == 2)
									{
										Options.DisplayOptions2 levelTwoOptions = new Options.DisplayOptions2();
										levelTwoOptions.ShowRowHeaders = true;
										ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[2, column], levelTwoStyle, levelTwoOptions, DefaultStyle, cellBorderTables[2, column]);
									}
								if (aitf.Rows().Count() >= 4)
									if (levels.Length > 2 && levels[2] == 3 || levels[1] == 3)
									{
										Options.DisplayOptions2 levelThreeOptions = new Options.DisplayOptions2();
										levelThreeOptions.ShowRowHeaders = true;
										ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[3, column], levelThreeStyle, levelThreeOptions, DefaultStyle, cellBorderTables[3, column]);
									}
								// A list starting at 2 styles the cell at row 2, then the data
								// rows from the first data row down with the same style.
								if (aitf.Rows().Count() >= 3)
									if (levels[0] == 2)
									{
										Options.DisplayOptions2 levelTwoStartOptions = new Options.DisplayOptions2();
										levelTwoStartOptions.ShowRowHeaders = true;
										ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[2, column], levelTwoStyle, levelTwoStartOptions, DefaultStyle, cellBorderTables[2, column]);
										ApplyRangeBorders(levelTwoStyle, row, column, true);
									}
								if (aitf.Rows().Count() >= 4)
									if (levels[0] == 3)
									{
										Options.DisplayOptions2 levelThreeStartOptions = new Options.DisplayOptions2();
										levelThreeStartOptions.ShowRowHeaders = true;
										ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[3, column], levelThreeStyle, levelThreeStartOptions, DefaultStyle, cellBorderTables[3, column]);
										ApplyRangeBorders(levelThreeStyle, row, column, true);
									}
							}
							else
								if (label == Config2.FeatureFlags.atbh(370012))
								ApplyRangeBorders(levelOneStyle, 1, column, true);
					}
				}
			}
		}

		/// <summary>
		/// Returns early when atbg(16788) returns true. Starts with a whole-grid pass over every
		/// cell and footer part, then runs band, edge, span, range and group passes with its own
		/// style factories. Unlike the other sequences, it includes ApplyOuterBorders and ends with
		/// ApplyDefaultMarkers rather than an inline level loop.
		/// </summary>
		private void ApplyFooterStyles()
		{
			if (Config2.FeatureFlags.atbg(16788))
				return;
			Runtime2.Workbook2 workbook = aitf.Host.opd.BookName().Worksheets();
			Formatting3.CellStyle gridStyle = App.Charts.ChartStyles.CreateChartStyle194(workbook);
			// The grid pass comes first, so each later pass reaches PropertyMerger after the base
			// style for the same cell.
			ApplyGridCellStyles(gridStyle);
			Formatting3.CellStyle headerBandStyle = App.Charts.ChartStyles.CreateChartStyle195(workbook);
			ApplyHeaderBand(headerBandStyle);
			Formatting3.CellStyle innerGridStyle = App.Charts.ChartStyles.CreateChartStyle196(workbook);
			ApplyInnerGridBorders(innerGridStyle);
			Formatting3.CellStyle bottomEdgeStyle = App.Charts.ChartStyles.CreateChartStyle005(workbook);
			ApplyBottomEdgeBorders(bottomEdgeStyle);
			Formatting3.CellStyle outerStyle = App.Charts.ChartStyles.CreateChartStyle004(workbook);
			ApplyOuterBorders(outerStyle);
			Formatting3.CellStyle bottomStyle = App.Charts.ChartStyles.CreateChartStyle197(workbook);
			ApplyBottomBorders(bottomStyle);
			Formatting3.CellStyle columnHeaderStyle = App.Charts.ChartStyles.CreateChartStyle198(workbook);
			ApplyColumnHeaderBorders(columnHeaderStyle);
			Formatting3.CellStyle spanStyle = App.Charts.ChartStyles.CreateChartStyle199(workbook);
			ApplyColumnSpans(spanStyle, spanStyle, spanStyle);
			Formatting3.CellStyle leadingStyle = App.Charts.ChartStyles.CreateChartStyle200(workbook);
			ApplyLeadingBorders(leadingStyle);
			Formatting3.CellStyle indexedStyle = App.Charts.ChartStyles.CreateChartStyle201(workbook);
			ApplyIndexedBorders(indexedStyle, indexedStyle, indexedStyle);
			Formatting3.CellStyle rangeStyle = App.Charts.ChartStyles.CreateChartStyle202(workbook);
			// A single style fills all three slots of the three-style overload.
			ApplyRangeBorders(rangeStyle, rangeStyle, rangeStyle);
			bool allEnabled = AllItemsEnabled(aitf.Columns());
			Formatting3.CellStyle groupStyle = App.Charts.ChartStyles.CreateChartStyle203(workbook, allEnabled);
			ApplyGroupedBorders(groupStyle, groupStyle, groupStyle);
			if (allEnabled)
			{
				Formatting3.CellStyle outlineStyle = App.Charts.ChartStyles.CreateChartStyle206(workbook);
				ApplyOutlineBorders(outlineStyle);
			}
			Formatting3.CellStyle leftEdgeStyle = App.Charts.ChartStyles.CreateChartStyle204(workbook);
			ApplyLeftEdge(leftEdgeStyle);
			Formatting3.CellStyle bottomEdgeCellStyle = App.Charts.ChartStyles.CreateChartStyle205(workbook);
			ApplyBottomEdge(bottomEdgeCellStyle);
			Formatting3.CellStyle markerStyle = App.Charts.ChartStyles.CreateChartStyle006(workbook);
			ApplyDefaultMarkers(markerStyle);
		}

		/// <summary>
		/// Has no atbg gate of its own and applies one band style to both ohz columns. Each band
		/// pass can still do nothing because of its own gate or when aiug is false.
		/// </summary>
		private void ApplyHeaderStyles()
		{
			Runtime2.Workbook2 workbook = aitf.Host.opd.BookName().Worksheets();
			Formatting3.CellStyle bandStyle = App.Charts.ChartStyles.CreateChartStyle207(workbook);
			ApplyHeaderBand(bandStyle);
			ApplyFooterBand(bandStyle);
		}

		/// <summary>
		/// Returns early when atbg(16792) returns true or when aitf.Rows() has fewer than two
		/// entries. Each data column whose label has the prefix and whose first parsed level is 1
		/// is styled from row 1 to rowCount - 1 through ApplyRangeBorders.
		/// </summary>
		private void ApplyDefaultMarkers(Formatting3.CellStyle style)
		{
			if (Config2.FeatureFlags.atbg(16792))
				return;
			if (aitf.Rows().Count() > 1)
			{
				int firstColumn = aitf.ogs - aitf.OriginY;
				for (int column = firstColumn; column < columnCount; column++)
				{
					string label = (string)columnHeaderLabels[column - firstColumn];
					if (label != null && label.StartsWith(Config2.FeatureFlags.atbh(370046)))
					{
						string suffix = label.Substring(Config2.FeatureFlags.atbh(370078).Length);
						char[] separators = new char[] {'+'};
						int[] levels = ParseIntArray(suffix.Split(separators));
						if (levels[0] == 1)
							ApplyRangeBorders(style, 1, column, true);
					}
				}
			}
		}

		/// <summary>
		/// Styles only the cell at row 0 and column columnCount - 1, with all four show options
		/// set. It needs columnCount of at least 1 and has no atbg gate.
		/// </summary>
		private void ApplyCornerBorders(Formatting3.CellStyle style)
		{
			Options.DisplayOptions2 options = new Options.DisplayOptions2();
			options.ShowRowTotals = true;
			options.ShowColumnTotals = true;
			options.ShowRowHeaders = true;
			options.ShowColumnHeaders = true;
			ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[0, columnCount - 1], style, options, DefaultStyle, cellBorderTables[0, columnCount - 1]);
		}

		/// <summary>
		/// Returns early when atbg(16796) returns true or when aitf.Columns() is empty. Walks the
		/// data rows, reading cellValues relative to the first data row. It styles the
		/// last-header-column cell of each row whose value has the prefix and whose last parsed
		/// level equals the Columns() count.
		/// </summary>
		private void ApplyTopRowMarkers(Formatting3.CellStyle style)
		{
			if (Config2.FeatureFlags.atbg(16796))
				return;
			if (aitf.Columns().Count() > 0)
			{
				// One column left of the first data column: with ogs 5 and OriginY 2 this is
				// column 2.
				int lastHeaderColumn = aitf.ogs - 1 - aitf.OriginY;
				int firstRow = aitf.BaseIndex - aitf.OriginX;
				for (int row = firstRow; row < rowCount; row++)
				{
					string value = (string)cellValues[row - firstRow];
					if (value != null && value.StartsWith(Config2.FeatureFlags.atbh(370110)))
					{
						string suffix = value.Substring(Config2.FeatureFlags.atbh(370136).Length);
						char[] separators = new char[] {'+'};
						int[] levels = ParseIntArray(suffix.Split(separators));
						// The last level is compared, not the first: with 3 Columns() entries, a
						// suffix "1+3" matches and "3+1" does not.
						if (levels[levels.Length - 1] == aitf.Columns().Count())
						{
							Options.DisplayOptions2 options = new Options.DisplayOptions2();
							ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[row, lastHeaderColumn], style, options, DefaultStyle, cellBorderTables[row, lastHeaderColumn]);
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns early when atbg(16800) returns true and needs more than one Columns() entry.
		/// Each data row whose value has the prefix and a first level of 1 is styled across every
		/// column from 0, with ShowRowTotals set.
		/// </summary>
		private void ApplyFirstRowBorders(Formatting3.CellStyle style)
		{
			if (Config2.FeatureFlags.atbg(16800))
				return;
			if (aitf.Columns().Count() > 1)
			{
				int firstRow = aitf.BaseIndex - aitf.OriginX;
				for (int row = firstRow; row < rowCount; row++)
				{
					string value = (string)cellValues[row - firstRow];
					if (value != null && value.StartsWith(Config2.FeatureFlags.atbh(370162)))
					{
						string suffix = value.Substring(Config2.FeatureFlags.atbh(370188).Length);
						char[] separators = new char[] {'+'};
						int[] levels = ParseIntArray(suffix.Split(separators));
						if (levels[0] == 1)
						{
							for (int column = 0; column < columnCount; column++)
							{
								Options.DisplayOptions2 options = new Options.DisplayOptions2();
								options.ShowRowTotals = true;
								ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[row, column], style, options, DefaultStyle, cellBorderTables[row, column]);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs only when atbg(16804) returns true. For each data column whose label has the
		/// prefix, every data row in that column is styled; other columns are left alone.
		/// </summary>
		private void ApplyRowBorders(Formatting3.CellStyle style)
		{
			if (Config2.FeatureFlags.atbg(16804))
			{
				int firstColumn = aitf.ogs - aitf.OriginY;
				int firstRow = aitf.BaseIndex - aitf.OriginX;
				for (int column = firstColumn; column < columnCount; column++)
				{
					string label = (string)columnHeaderLabels[column - firstColumn];
					if (label != null && label.StartsWith(Config2.FeatureFlags.atbh(370214)))
					{
						for (int row = firstRow; row < rowCount; row++)
						{
							Options.DisplayOptions2 options = new Options.DisplayOptions2();
							ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[row, column], style, options, DefaultStyle, cellBorderTables[row, column]);
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs only when atbg(16808) returns true and covers the data block. The test depends only
		/// on the row's value, so each row is styled in all data columns or in none.
		/// </summary>
		private void ApplyInnerBorders(Formatting3.CellStyle style)
		{
			if (Config2.FeatureFlags.atbg(16808))
			{
				int firstColumn = aitf.ogs - aitf.OriginY;
				int firstRow = aitf.BaseIndex - aitf.OriginX;
				for (int column = firstColumn; column < columnCount; column++)
					for (int row = firstRow; row < rowCount; row++)
					{
						string value = (string)cellValues[row - firstRow];
						// Reads value == null || (!StartsWith(...) && value != ...). A row is
						// styled when it has no value, or when its value neither starts with one
						// marker nor equals the other.
						if (value == null || !value.StartsWith(Config2.FeatureFlags.atbh(370246)) && value != Config2.FeatureFlags.atbh(370272))
						{
							Options.DisplayOptions2 options = new Options.DisplayOptions2();
							ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[row, column], style, options, DefaultStyle, cellBorderTables[row, column]);
						}
					}
			}
		}

		/// <summary>
		/// Returns early when atbg(16812) returns true. Styles one column from startRow through
		/// lastRow inclusive, each cell with ShowRowHeaders set. A startRow past lastRow styles
		/// nothing.
		/// </summary>
		private void ApplyRangeBorders(Formatting3.CellStyle style, int startRow, int column, bool includeLastRows)
		{
			if (Config2.FeatureFlags.atbg(16812))
				return;
			// lastRow starts at the bottom row and is trimmed only when includeLastRows is false
			// and aitf.IsReadOnly() is true.
			int lastRow = rowCount - 1;
			// The else binds to the axis test. For ogq, the Headers() count is subtracted only
			// with more than one Columns() entry; for any other kind, one row is dropped. Example:
			// rowCount 10, ogq, 2 columns and 2 headers gives lastRow 7; another kind gives 8.
			if (!includeLastRows && aitf.IsReadOnly())
				if (aitm == Axes2.AxisKind.ogq)
				{
					if (aitf.Columns().Count() > 1)
						lastRow -= aitf.Headers().Count();
				}
				else
					lastRow--;
			for (int row = startRow; row <= lastRow; row++)
			{
				Options.DisplayOptions2 options = new Options.DisplayOptions2();
				options.ShowRowHeaders = true;
				ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[row, column], style, options, DefaultStyle, cellBorderTables[row, column]);
			}
		}

		/// <summary>
		/// Returns false at the first item whose IsDisabled() is true; an empty collection gives true.
		/// </summary>
		private bool AllItemsEnabled(Rows.RowCollection items)
		{
			for (int index = 0; index < items.Count(); index++)
				if (items.GetAt(index).IsDisabled())
					return false;
			return true;
		}

		/// <summary>
		/// Returns early when atbg(16816) returns true. For each pair of neighbouring cells, the
		/// side whose flag is set and whose recorded edge width is strictly greater copies its edge
		/// slot onto the neighbour and sets the neighbour's matching flag. Vertical pairs are
		/// settled before horizontal pairs. borderWidths is only read, so every comparison uses the
		/// widths as passed in.
		/// </summary>
		private void ResolveBorderConflicts(Formatting3.CellStyle[,] styles, Hashtable[,] borderWidths, int rows, int columns)
		{
			if (Config2.FeatureFlags.atbg(16816))
				return;
			// Starts at row 1 because each cell is compared with the one above; row 0 takes part
			// only as the upper cell.
			for (int row = 1; row < rows; row++)
			{
				for (int column = 0; column < columns; column++)
				{
					// Example: the lower cell has ufw, a uim width of 3 and the upper ujk width is
					// 1. The upper cell's ujk slot takes the lower's uim slot and gains ufx. The
					// reverse test then compares 1 > 3 and does nothing. Equal widths copy in
					// neither direction.
					if (styles[row, column].IsAttributeSet(aui.FormatFlag.ufw) && (int)borderWidths[row, column][atl.BorderEdge.uim] > (int)borderWidths[row - 1, column][atl.BorderEdge.ujk])
					{
						styles[row - 1, column].Borders().GetSlot(atl.BorderEdge.ujk).CopyFrom(styles[row, column].Borders().GetSlot(atl.BorderEdge.uim));
						styles[row - 1, column].SetAttribute(aui.FormatFlag.ufx);
					}
					if (styles[row - 1, column].IsAttributeSet(aui.FormatFlag.ufx) && (int)borderWidths[row - 1, column][atl.BorderEdge.ujk] > (int)borderWidths[row, column][atl.BorderEdge.uim])
					{
						styles[row, column].Borders().GetSlot(atl.BorderEdge.uim).CopyFrom(styles[row - 1, column].Borders().GetSlot(atl.BorderEdge.ujk));
						styles[row, column].SetAttribute(aui.FormatFlag.ufw);
					}
				}
			}
			// Same rule across columns: each cell's ujb edge is compared with its left neighbour's
			// ujc edge, using the ufs and ufu flags.
			for (int row = 0; row < rows; row++)
				for (int column = 1; column < columns; column++)
				{
					if (styles[row, column].IsAttributeSet(aui.FormatFlag.ufs) && (int)borderWidths[row, column][atl.BorderEdge.ujb] > (int)borderWidths[row, column - 1][atl.BorderEdge.ujc])
					{
						styles[row, column - 1].Borders().GetSlot(atl.BorderEdge.ujc).CopyFrom(styles[row, column].Borders().GetSlot(atl.BorderEdge.ujb));
						styles[row, column - 1].SetAttribute(aui.FormatFlag.ufu);
					}
					if (styles[row, column - 1].IsAttributeSet(aui.FormatFlag.ufu) && (int)borderWidths[row, column - 1][atl.BorderEdge.ujc] > (int)borderWidths[row, column][atl.BorderEdge.ujb])
					{
						styles[row, column].Borders().GetSlot(atl.BorderEdge.ujb).CopyFrom(styles[row, column - 1].Borders().GetSlot(atl.BorderEdge.ujc));
						styles[row, column].SetAttribute(aui.FormatFlag.ufs);
					}
				}
		}

		/// <summary>
		/// Returns early when atbg(16820) returns true. primary picks one of two label prefixes,
		/// and matching columns are styled from row 1 through the last header row.
		/// SetHorizontalFlags gets that span so end rows differ from inner ones. With a last header
		/// row below 1, nothing is styled.
		/// </summary>
		private void ApplyLeftColumnBorders(Formatting3.CellStyle style, bool primary)
		{
			if (Config2.FeatureFlags.atbg(16820))
				return;
			int lastHeaderRow = aitf.BaseIndex - 1 - aitf.OriginX;
			int firstColumn = aitf.ogs - aitf.OriginY;
			for (int column = firstColumn; column < columnCount; column++)
			{
				string label = (string)columnHeaderLabels[column - firstColumn];
				string prefix = Config2.FeatureFlags.atbh(370302);
				if (!primary)
					prefix = Config2.FeatureFlags.atbh(370334);
				if (label != null && label.StartsWith(prefix))
				{
					for (int row = 1; row <= lastHeaderRow; row++)
					{
						Options.DisplayOptions2 options = new Options.DisplayOptions2();
						SetHorizontalFlags(options, row, 1, lastHeaderRow);
						options.ShowRowHeaders = true;
						options.ShowColumnHeaders = true;
						ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[row, column], style, options, DefaultStyle, cellBorderTables[row, column]);
					}
				}
			}
		}

		/// <summary>
		/// Returns early when atbg(16824) returns true. Data rows whose value starts with the
		/// prefix chosen by primary are styled across columns 0 through the last header column,
		/// passing index 19.
		/// </summary>
		private void ApplyRightColumnBorders(Formatting3.CellStyle style, bool primary)
		{
			if (Config2.FeatureFlags.atbg(16824))
				return;
			int lastHeaderColumn = aitf.ogs - 1 - aitf.OriginY;
			int firstRow = aitf.BaseIndex - aitf.OriginX;
			for (int row = firstRow; row < rowCount; row++)
			{
				string value = (string)cellValues[row - firstRow];
				string prefix = Config2.FeatureFlags.atbh(370370);
				if (!primary)
					prefix = Config2.FeatureFlags.atbh(370396);
				if (value != null && value.StartsWith(prefix))
				{
					for (int column = 0; column <= lastHeaderColumn; column++)
					{
						Options.DisplayOptions2 options = new Options.DisplayOptions2();
						SetVerticalFlags(options, column, 0, lastHeaderColumn);
						options.ShowRowTotals = true;
						options.ShowColumnTotals = true;
						ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[row, column], style, options, 19, cellBorderTables[row, column]);
					}
				}
			}
		}

		/// <summary>
		/// Behaves like ApplyRightColumnBorders, but with one fixed prefix and its own atbg gate.
		/// </summary>
		private void ApplyRightEdgeBorders(Formatting3.CellStyle style)
		{
			if (Config2.FeatureFlags.atbg(16828))
				return;
			int lastHeaderColumn = aitf.ogs - 1 - aitf.OriginY;
			int firstRow = aitf.BaseIndex - aitf.OriginX;
			for (int row = firstRow; row < rowCount; row++)
			{
				string value = (string)cellValues[row - firstRow];
				if (value != null && value.StartsWith(Config2.FeatureFlags.atbh(370426)))
				{
					for (int column = 0; column <= lastHeaderColumn; column++)
					{
						Options.DisplayOptions2 options = new Options.DisplayOptions2();
						SetVerticalFlags(options, column, 0, lastHeaderColumn);
						options.ShowRowTotals = true;
						options.ShowColumnTotals = true;
						ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[row, column], style, options, 19, cellBorderTables[row, column]);
					}
				}
			}
		}

		/// <summary>
		/// Returns early when atbg(16832) returns true and needs at least one Rows() entry. Styles
		/// row 0 across the data columns. SetVerticalFlags gets the span firstColumn to columnCount
		/// - 1, so positions are relative to the data block.
		/// </summary>
		private void ApplyColumnHeaderBorders(Formatting3.CellStyle style)
		{
			if (Config2.FeatureFlags.atbg(16832))
				return;
			if (aitf.Rows().Count() > 0)
			{
				int firstColumn = aitf.ogs - aitf.OriginY;
				int headerRow = 0;
				for (int column = firstColumn; column < columnCount; column++)
				{
					Options.DisplayOptions2 options = new Options.DisplayOptions2();
					SetVerticalFlags(options, column, firstColumn, columnCount - 1);
					options.ShowRowTotals = true;
					options.ShowColumnTotals = true;
					ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[headerRow, column], style, options, 22, cellBorderTables[headerRow, column]);
				}
			}
		}

		/// <summary>
		/// Runs only when atbg(16836) returns true and aitf.Columns() is not empty. Styles the last
		/// header row, BaseIndex - 1 - OriginX, across columns 0 through the last header column.
		/// </summary>
		private void ApplyBottomBorders(Formatting3.CellStyle style)
		{
			if (Config2.FeatureFlags.atbg(16836))
				if (aitf.Columns().Count() > 0)
				{
					int lastHeaderColumn = aitf.ogs - 1 - aitf.OriginY;
					int lastHeaderRow = aitf.BaseIndex - 1 - aitf.OriginX;
					for (int column = 0; column <= lastHeaderColumn; column++)
					{
						Options.DisplayOptions2 options = new Options.DisplayOptions2();
						SetVerticalFlags(options, column, 0, lastHeaderColumn);
						options.ShowRowTotals = true;
						options.ShowColumnTotals = true;
						ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[lastHeaderRow, column], style, options, 22, cellBorderTables[lastHeaderRow, column]);
					}
				}
		}

		/// <summary>
		/// Returns early when atbg(16840) returns true and needs more than one Columns() entry. The
		/// last row is trimmed as ApplyRangeBorders does with includeLastRows false. Each row whose
		/// value has the prefix and a non-empty level list starting at 1 is then styled from column
		/// 0 to endColumn.
		/// </summary>
		private void ApplyMergedRowBorders(Formatting3.CellStyle style)
		{
			if (Config2.FeatureFlags.atbg(16840))
				return;
			if (aitf.Columns().Count() > 1)
			{
				int firstRow = aitf.BaseIndex - aitf.OriginX;
				int lastRow = rowCount - 1;
				if (aitf.IsReadOnly())
					if (aitm == Axes2.AxisKind.ogq)
					{
						if (aitf.Columns().Count() > 1)
							lastRow -= aitf.Headers().Count();
					}
					else
						lastRow--;
				for (int row = firstRow; row <= lastRow; row++)
				{
					string value = (string)cellValues[row - firstRow];
					if (value != null && value.StartsWith(Config2.FeatureFlags.atbh(370440)))
					{
						string suffix = value.Substring(Config2.FeatureFlags.atbh(370466).Length);
						char[] separators = new char[] {'+'};
						int[] levels = ParseIntArray(suffix.Split(separators));
						if (levels != null && levels.Length != 0 && levels[0] == 1)
						{
							Options.DisplayOptions2 options = new Options.DisplayOptions2();
							options.ShowColumnTotals = true;
							options.ShowRowHeaders = true;
							options.ShowColumnHeaders = true;
							options.ShowRowTotals = true;
							int startColumn = 0;
							int endColumn = 0;
							// endColumn stays 0 unless the list has exactly one level and the
							// relative row is absent from routes. Example: levels {1} with the row
							// not in routes styles columns 0 through the last header column;
							// levels {1,2} styles only column 0.
							if (levels.Length == 1 && !routes.Contains(row - firstRow))
								endColumn = aitf.ogs - 1 - aitf.OriginY;
							for (int column = startColumn; column <= endColumn; column++)
								ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[row, column], style, options, DefaultStyle, cellBorderTables[row, column]);
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns early when atbg(16844) returns true. Styles row aitf.Rows().Count() in each data
		/// column with index 24, skipping columns whose label starts with either of two prefixes. A
		/// null label is still styled.
		/// </summary>
		private void ApplyTotalsRowStyles(Formatting3.CellStyle style)
		{
			if (Config2.FeatureFlags.atbg(16844))
				return;
			int firstColumn = aitf.ogs - aitf.OriginY;
			// Both branches leave totalsRow equal to the Rows() count: 0 with no entries, 2 with
			// two.
			int totalsRow = 0;
			if (aitf.Rows().Count() > 0)
				totalsRow = aitf.Rows().Count();
			for (int column = firstColumn; column < columnCount; column++)
			{
				string label = (string)columnHeaderLabels[column - firstColumn];
				if (label == null || !label.StartsWith(Config2.FeatureFlags.atbh(370492)) && !label.StartsWith(Config2.FeatureFlags.atbh(370524)))
				{
					Options.DisplayOptions2 options = new Options.DisplayOptions2();
					ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[totalsRow, column], style, options, 24, cellBorderTables[totalsRow, column]);
				}
			}
		}

		/// <summary>
		/// Runs only when atbg(16848) returns true. When aiug is set, it first styles both parts of
		/// each footer row in ohz, then every cell of ohy. Each call gets horizontal and vertical
		/// position flags against the full span, so edge cells differ from inner ones.
		/// </summary>
		private void ApplyGridCellStyles(Formatting3.CellStyle style)
		{
			if (Config2.FeatureFlags.atbg(16848))
			{
				if (aiug)
					for (int footer = 0; footer < aitf.Footers().Count(); footer++)
						for (int part = 0; part < 2; part++)
						{
							Options.DisplayOptions2 footerOptions = new Options.DisplayOptions2();
							SetHorizontalFlags(footerOptions, footer, 0, aitf.Footers().Count() - 1);
							SetVerticalFlags(footerOptions, part, 0, 1);
							ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohz[footer, part], style, footerOptions, 0, extraCellProps[footer, part]);
						}
				for (int row = 0; row < rowCount; row++)
					for (int column = 0; column < columnCount; column++)
					{
						Options.DisplayOptions2 options = new Options.DisplayOptions2();
						SetHorizontalFlags(options, row, 0, rowCount - 1);
						SetVerticalFlags(options, column, 0, columnCount - 1);
						ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[row, column], style, options, 0, cellBorderTables[row, column]);
					}
			}
		}

		/// <summary>
		/// Runs only when atbg(16852) returns true and aiug is set. Styles ohz column 0 of every
		/// footer row with index 1 and row-position flags.
		/// </summary>
		private void ApplyHeaderBand(Formatting3.CellStyle style)
		{
			if (Config2.FeatureFlags.atbg(16852))
				if (aiug)
					for (int footer = 0; footer < aitf.Footers().Count(); footer++)
					{
						Options.DisplayOptions2 options = new Options.DisplayOptions2();
						options.ShowRowHeaders = true;
						options.ShowColumnHeaders = true;
						SetHorizontalFlags(options, footer, 0, aitf.Footers().Count() - 1);
						ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohz[footer, 0], style, options, 1, extraCellProps[footer, 0]);
					}
		}

		/// <summary>
		/// Mirrors ApplyHeaderBand on ohz column 1 with index 2, but returns early when atbg(16856)
		/// returns true, so the two gates work in opposite senses.
		/// </summary>
		private void ApplyFooterBand(Formatting3.CellStyle style)
		{
			if (Config2.FeatureFlags.atbg(16856))
				return;
			if (aiug)
				for (int footer = 0; footer < aitf.Footers().Count(); footer++)
				{
					Options.DisplayOptions2 options = new Options.DisplayOptions2();
					options.ShowRowHeaders = true;
					options.ShowColumnHeaders = true;
					SetHorizontalFlags(options, footer, 0, aitf.Footers().Count() - 1);
					ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohz[footer, 1], style, options, 2, extraCellProps[footer, 1]);
				}
		}

		/// <summary>
		/// Returns early when atbg(16860) returns true and runs only when aitf.IsFiltered(). Within
		/// each period of firstSpan + secondSpan data columns, the first firstSpan columns get
		/// firstStyle and the rest get secondStyle. Each banded column is styled in every data row,
		/// and a null style skips its band.
		/// </summary>
		private void ApplyPeriodicBorders(Formatting3.CellStyle firstStyle, Formatting3.CellStyle secondStyle, int firstSpan, int secondSpan)
		{
			if (Config2.FeatureFlags.atbg(16860))
				return;
			if (aitf.IsFiltered())
			{
				int period = firstSpan + secondSpan;
				int firstColumn = aitf.ogs - aitf.OriginY;
				int firstRow = aitf.BaseIndex - aitf.OriginX;
				for (int column = firstColumn; column < columnCount; column++)
				{
					// Example: firstSpan 2 and secondSpan 1 give period 3, so relative columns 0
					// and 1 fall in the first band and column 2 in the second (secondOffset 0).
					// Column 3 starts the cycle again. If both spans are zero, the modulo throws
					// DivideByZeroException.
					int offset = (column - firstColumn) % period;
					if (offset >= 0 && offset < firstSpan && firstStyle != null)
					{
						Options.DisplayOptions2 firstOptions = new Options.DisplayOptions2();
						SetVerticalFlags(firstOptions, offset, 0, firstSpan - 1);
						for (int row = firstRow; row < rowCount; row++)
						{
							// The same options object is updated for each row, so its vertical
							// flags stay fixed for the column while its horizontal flags follow
							// the row.
							SetHorizontalFlags(firstOptions, row, firstRow, rowCount - 1);
							ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[row, column], firstStyle, firstOptions, 3, cellBorderTables[row, column]);
						}
					}
					int secondOffset = offset - firstSpan;
					if (secondOffset >= 0 && secondOffset < secondSpan && secondStyle != null)
					{
						Options.DisplayOptions2 secondOptions = new Options.DisplayOptions2();
						SetVerticalFlags(secondOptions, secondOffset, 0, secondSpan - 1);
						for (int row = firstRow; row < rowCount; row++)
						{
							SetHorizontalFlags(secondOptions, row, firstRow, rowCount - 1);
							ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[row, column], secondStyle, secondOptions, 4, cellBorderTables[row, column]);
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns early when atbg(16864) returns true and runs only when aitf.IsGrouped(). The
		/// row-wise form of ApplyPeriodicBorders: bands repeat down the data rows, and each banded
		/// row is styled across every column from 0 with index 5 or 6.
		/// </summary>
		private void ApplyPeriodicColumnBorders(Formatting3.CellStyle firstStyle, Formatting3.CellStyle secondStyle, int firstSpan, int secondSpan)
		{
			if (Config2.FeatureFlags.atbg(16864))
				return;
			if (aitf.IsGrouped())
			{
				int period = firstSpan + secondSpan;
				int firstColumn = 0;
				int firstRow = aitf.BaseIndex - aitf.OriginX;
				for (int row = firstRow; row < rowCount; row++)
				{
					int offset = (row - firstRow) % period;
					if (offset >= 0 && offset < firstSpan && firstStyle != null)
					{
						Options.DisplayOptions2 firstOptions = new Options.DisplayOptions2();
						SetHorizontalFlags(firstOptions, offset, 0, firstSpan - 1);
						for (int column = firstColumn; column < columnCount; column++)
						{
							SetVerticalFlags(firstOptions, column, firstColumn, columnCount - 1);
							ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[row, column], firstStyle, firstOptions, 5, cellBorderTables[row, column]);
						}
					}
					int secondOffset = offset - firstSpan;
					if (secondOffset >= 0 && secondOffset < secondSpan && secondStyle != null)
					{
						Options.DisplayOptions2 secondOptions = new Options.DisplayOptions2();
						SetHorizontalFlags(secondOptions, secondOffset, 0, secondSpan - 1);
						for (int column = firstColumn; column < columnCount; column++)
						{
							SetVerticalFlags(secondOptions, column, firstColumn, columnCount - 1);
							ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[row, column], secondStyle, secondOptions, 6, cellBorderTables[row, column]);
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs only when atbg(16868) returns true, aitf.IsPinned() holds and Columns() or Rows()
		/// has an entry. Styles every row across columns 0 through the last header column, with
		/// position flags in both directions.
		/// </summary>
		private void ApplyOuterBorders(Formatting3.CellStyle style)
		{
			if (Config2.FeatureFlags.atbg(16868))
				if (aitf.IsPinned())
					if (aitf.Columns().Count() > 0 || aitf.Rows().Count() > 0)
					{
						int lastHeaderColumn = aitf.ogs - 1 - aitf.OriginY;
						for (int row = 0; row < rowCount; row++)
							for (int column = 0; column <= lastHeaderColumn; column++)
							{
								Options.DisplayOptions2 options = new Options.DisplayOptions2();
								SetHorizontalFlags(options, row, 0, rowCount - 1);
								SetVerticalFlags(options, column, 0, lastHeaderColumn);
								ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[row, column], style, options, 8, cellBorderTables[row, column]);
							}
					}
		}

		/// <summary>
		/// Returns early when atbg(16872) returns true and runs only when aitf.IsFrozen(). Styles
		/// rows 0 through the last header row across all columns, with index 9.
		/// </summary>
		private void ApplyBottomEdgeBorders(Formatting3.CellStyle style)
		{
			if (Config2.FeatureFlags.atbg(16872))
				return;
			if (aitf.IsFrozen())
			{
				int lastHeaderRow = aitf.BaseIndex - 1 - aitf.OriginX;
				for (int row = 0; row <= lastHeaderRow; row++)
					for (int column = 0; column < columnCount; column++)
					{
						Options.DisplayOptions2 options = new Options.DisplayOptions2();
						SetHorizontalFlags(options, row, 0, lastHeaderRow);
						SetVerticalFlags(options, column, 0, columnCount - 1);
						ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[row, column], style, options, 9, cellBorderTables[row, column]);
					}
			}
		}

		/// <summary>
		/// Returns early when atbg(16876) returns true, and needs pinned, frozen and at least one
		/// Rows() entry. Styles the top-left block formed by the header rows and header columns.
		/// </summary>
		private void ApplyInnerGridBorders(Formatting3.CellStyle style)
		{
			if (Config2.FeatureFlags.atbg(16876))
				return;
			if (aitf.IsPinned() && aitf.IsFrozen() && aitf.Rows().Count() > 0)
			{
				// Stops one row above the last header row: with BaseIndex 4 and OriginX 1, the
				// last header row is 2 and this block covers rows 0 and 1.
				int lastRow = aitf.BaseIndex - 2 - aitf.OriginX;
				int lastColumn = aitf.ogs - 1 - aitf.OriginY;
				for (int row = 0; row <= lastRow; row++)
					for (int column = 0; column <= lastColumn; column++)
					{
						Options.DisplayOptions2 options = new Options.DisplayOptions2();
						SetHorizontalFlags(options, row, 0, lastRow);
						SetVerticalFlags(options, column, 0, lastColumn);
						ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[row, column], style, options, 11, cellBorderTables[row, column]);
					}
			}
		}

		/// <summary>
		/// Runs only when atbg(16880) returns true and aitf.Rows() has more than one entry. For
		/// each data column whose label has the prefix, the rest of the label is parsed as one
		/// integer level. ResolveStyleSlot picks a style and an index from the three given, and the
		/// column is styled from row level down to the bottom.
		/// </summary>
		private void ApplyIndexedBorders(Formatting3.CellStyle firstStyle, Formatting3.CellStyle secondStyle, Formatting3.CellStyle thirdStyle)
		{
			if (Config2.FeatureFlags.atbg(16880))
				if (aitf.Rows().Count() > 1)
				{
					int firstColumn = aitf.ogs - aitf.OriginY;
					for (int column = firstColumn; column < columnCount; column++)
					{
						string label = (string)columnHeaderLabels[column - firstColumn];
						if (label != null && label.StartsWith(Config2.FeatureFlags.atbh(370560)))
						{
							// int.Parse throws FormatException when the rest of the label is not a
							// single integer, so a '+' list fails here.
							int level = int.Parse(label.Substring(Config2.FeatureFlags.atbh(370592).Length));
							int slotLevel = level;
							// The slot is an object pair: element 0 is the chosen style, which may
							// be null, and element 1 is the index passed to PropertyMerger.
							object[] slot = ResolveStyleSlot(slotLevel, new Formatting3.CellStyle[] {firstStyle, secondStyle, thirdStyle});
							Formatting3.CellStyle slotStyle = (Formatting3.CellStyle)slot[0];
							int slotIndex = (int)slot[1];
							if (slotStyle != null)
							{
								// The level also serves as the start row: level 2 styles rows 2
								// through rowCount - 1, with horizontal flags relative to that
								// span.
								int startRow = level;
								for (int row = startRow; row < rowCount; row++)
								{
									Options.DisplayOptions2 options = new Options.DisplayOptions2();
									SetHorizontalFlags(options, row, startRow, rowCount - 1);
									options.ShowRowHeaders = true;
									options.ShowColumnHeaders = true;
									ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[row, column], slotStyle, options, slotIndex, cellBorderTables[row, column]);
								}
							}
						}
					}
				}
		}
	}
}
