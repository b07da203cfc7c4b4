/*
 * Measures and draws a chart's data table: a grid with category captions across the top, one row
 * per series with an optional legend key and the series name in a header column, and each point's
 * formatted value in its cell. MeasureDataTable sizes each series row header and stores that size
 * in series.yvp. DrawDataTable later reads yvp for row heights, header text widths and horizontal
 * line positions, so measuring has to run before drawing. MeasureDataTableHeight computes the
 * caption height and stores it with SetCaptionHeight, and DrawDataTable reads it back for caption
 * cells and caption gridlines. DrawDataTable hands legend keys to DrawSeriesMarker and grouped
 * category labels to DrawCategoryLabels and DrawLabelTicks, and MeasureLabelSize supplies the
 * shared row sizing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Web;
using System.Windows.Forms;
namespace Charting.DataTables
{
	/// <summary>
	/// Routines used to draw the data table for any of the chart types. 
	/// </summary>
	internal struct DataTableRenderer
	{
		/// <summary>
		/// Draws the data table
		/// </summary>
		/// <param name="g">The context to draw with</param>
		/// <param name="table">The element containing information about the chart and the data table</param>
		/// <param name="plotOrderFlag">Passed on when collecting the series in plot order</param>
		internal static void DrawDataTable(Graphics2.RenderContext g, aey.ChartElement table, bool plotOrderFlag)
		{
			// Nothing is drawn unless the chart area shows the data table and the plot area's
			// yrd() returns false; in that case the text hint is also left untouched.
			if (table.GetChartArea().IsDataTableShown && !table.GetChartArea().GetPlotArea().yrd())
			{
				l.ChartArea area = table.GetChartArea();
				// The current text rendering hint is saved so that the switch to anti-aliasing for
				// a transparent document fill can be undone at the end; both the switch and the
				// restore test the same fill.
				System.Drawing.Text.TextRenderingHint oldHint = area.imethod_0().imethod_56();
				if (area.GetDocument().GetFill().IsTransparent())
					area.imethod_0().imethod_57(System.Drawing.Text.TextRenderingHint.AntiAlias);

				// A reversed category axis flips the index mapping for both the caption row and
				// the value cells.
				bool reversed = area.GetPrimaryCategoryAxis().IsPlotOrderReversed;
				int left = table.yrm.X; int top = table.yrm.Y; int width = table.yrm.Width;
				System.Drawing.Size headerSize = table.GetHeaderSize();
				int tableHeight = headerSize.Height + table.GetBodyHeight();

				// Legend symbol sizes are measured here, before DrawSeriesMarker draws any key.
				cje.LegendLayout.MeasureSymbolSize(g, table.GetChartArea().GetLegend());

				// Collect all the series
				System.Collections.ArrayList items = table.GetEntries().GetPlotOrder(true, plotOrderFlag);

				//--------------------------------------------------------------
				// Prepare the variables for drawing
				//--------------------------------------------------------------
				System.Drawing.Rectangle tableRect = new Rectangle(left, top, width, tableHeight);
				// The row header rectangle starts headerSize.Width to the left of the table, so
				// the series-name column lies outside the table's left edge, and it spans the
				// table width plus that column.
				System.Drawing.Rectangle rowHeaderRect = new Rectangle(left - headerSize.Width, top + table.GetBodyHeight(), width + headerSize.Width, headerSize.Height);
				// Draw the outlines
				if (table.IsOutlineShown)
				{
					Charting.Lines.LineHelper.DrawRectangleOutlineInt(g, tableRect, table.GetBorder());
					Charting.Lines.LineHelper.DrawRectangleOutlineInt(g, rowHeaderRect, table.GetBorder());
				}
				// Horizontal internal lines
				if (table.HasHorizontalLines())
				{
					// Each series' yvp.Height is added before its line is drawn, so every line
					// falls on the bottom edge of a row; the loop stops one short, leaving the
					// last row's bottom to the outline. For example, a top of 100 and rows 20 and
					// 24 tall draw a single line at y 120.
					float lineY = rowHeaderRect.Top;
					for (int i = 0; i < items.Count - 1; i++)
					{
						bwe.LegendItem item = (bwe.LegendItem)items[i];
						age.ChartSeries series = item.GetSeries();
						float x1 = rowHeaderRect.Left;

						lineY += series.yvp.Height;
						float x2 = rowHeaderRect.Right;
						float y2 = lineY;
						Charting.Lines.LineHelper.DrawLine(g, x1, lineY, x2, y2, table.GetBorder());
					}
				}

				//--------------------------------------------------------------
				// Prepare the font
				//--------------------------------------------------------------
				int categoryCount = area.GetSeriesCollection().MaxPointCount();
				// The brush is created once and disposed after both the captions and the row cells
				// are drawn.
				System.Drawing.Font font = table.Font;
				using (System.Drawing.Brush brush = new SolidBrush(table.FontColor))
				{
					//--------------------------------------------------------------
					// Draw the x axis labels
					//--------------------------------------------------------------
					float columnWidth = (float)width / (float)categoryCount;
					// Column width is the table width divided by the longest series' point count,
					// e.g. 300 / 4 = 75. With zero points the float division gives infinity, not
					// an exception, and this loop does not run.
					for (int col = 0; col < categoryCount; col++)
					{
						// Vertical internal lines
						if (table.HasVerticalLines())
						{
							// Caption gridlines sit on each column's left edge and run only
							// through the caption height.
							float x1 = left + columnWidth * col;
							float y1 = tableRect.Top;
							float x2 = x1;
							float y2 = y1 + table.GetCaptionHeight();
							Charting.Lines.LineHelper.DrawLine(g, x1, y1, x2, y2, table.GetBorder());
						}

						// Draw string
						int index = col;
						// Reversed order reads labels from the end: with 4 categories, column 0
						// shows index 3.
						if (reversed) index = categoryCount - col - 1;
						// Columns beyond the first group's label count get empty text, so series
						// with more points than labels still get blank captions.
						string text = ((index) > area.GetSeriesCollection().GetFirstGroup().Count - 1
							? "" : ((cfk.ChartLabel)area.GetSeriesCollection().GetFirstGroup()[index]).Tag().ToString());
						// The caption cell starts one cell margin below the table top and is the
						// caption height minus that margin tall.
						System.Drawing.RectangleF cellRect
							= new System.Drawing.RectangleF(left + col * columnWidth, top + table.GetCellMargin(), columnWidth, table.GetCaptionHeight() - table.GetCellMargin());
						System.Drawing.StringFormat format = new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic);
						format.LineAlignment = System.Drawing.StringAlignment.Near;
						format.Alignment = System.Drawing.StringAlignment.Center;
						g.DrawStringF(text, font, brush, cellRect, format);
					}

					//--------------------------------------------------------------
					// Draw the y axis labels
					//--------------------------------------------------------------
					System.Collections.ArrayList[] labelRows = area.GetSeriesCollection().GetGroupLists();
					// Grouped labels are drawn only when group lists exist and the first group has
					// at least one label.
					if ((labelRows != null) && labelRows.Length > 0 && area.GetSeriesCollection().GetFirstGroup().Count > 0)
					{
						bgq.Axis axis = area.GetPrimaryCategoryAxis();
						float margin = table.GetCellMargin();
						System.Collections.IList firstRow = labelRows[0];
						cfk.ChartLabel firstLabel = (cfk.ChartLabel)firstRow[0];
						string firstText = App.Charts.Labels.DataLabelLayout.FormatValue(area.vmethod_2(), firstLabel.Tag(), firstLabel.Text(), firstLabel.IsVisible());
						TextMeasurement.TextMeasurer.MeasureRotatedWithSize(axis.GetChartArea().imethod_0(), firstText, 0, font, new Size(width, table.GetBodyHeight()), alf.TextAlignment.Default, alf.TextAlignment.Default);

						float lineTop = top;
						bool downward = false;
						float rowTop = rowHeaderRect.Top;
						float startX = 0;
						// DrawCategoryLabels walks x rightward from the left edge, or leftward
						// from the right edge when the order is reversed, so the start point must
						// match the direction.
						if (!reversed) startX = tableRect.Left;
						else startX = tableRect.Right;
						// With downward false, each label row is placed above rowTop and later
						// rows stack upward.
						DrawCategoryLabels(g, labelRows, startX, rowTop, margin, downward, axis, columnWidth, table, alf.TextAlignment.Default, lineTop, tableRect, false);
					}

					// Draw the rowheader
					float rowY = rowHeaderRect.Top;
					// Each row's top is rowY, which is advanced by the series' yvp.Height at the
					// end of the iteration.
					for (int row = 0; row < items.Count; row++)
					{
						bwe.LegendItem rowItem = (bwe.LegendItem)items[row];
						age.ChartSeries rowSeries = rowItem.GetSeries();
						// Header text starts the header text inset right of the header's left edge
						// and one cell margin down.
						System.Drawing.PointF textPos = new PointF(rowHeaderRect.Left + table.GetHeaderTextInset(),
							rowY + table.GetCellMargin());
						float textWidth = rowSeries.yvp.Width;
						float textHeight = rowSeries.yvp.Height;

						// Draw the rowheader color block if needed
						if (table.HasLegendKeys())
						{
							// When keys are shown, the text is moved right and narrowed by the key
							// inset plus the key width so the name does not overlap the key.
							System.Drawing.RectangleF markerRect = new RectangleF(rowHeaderRect.Left + table.GetKeyInset(),
								rowY + table.GetCellMargin(), table.GetKeyWidth(), table.GetKeyHeight());
							DrawSeriesMarker(g, table, markerRect, rowSeries);
							textPos.X += table.GetKeyInset() + table.GetKeyWidth();
							textWidth -= table.GetKeyInset() + table.GetKeyWidth();
						}

						// Draw the rowheader labels
						string text = rowSeries.Name;
						System.Drawing.RectangleF headerRect = new System.Drawing.RectangleF(textPos.X, textPos.Y, textWidth, textHeight);
						System.Drawing.StringFormat headerFormat = new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic);
						g.DrawStringF(text, font, brush, headerRect, headerFormat);

						// Value cells follow the series' own point count, so a shorter series
						// leaves its trailing columns empty.
						for (int col = 0; col < rowSeries.GetPoints().Count; col++)
						{
							// Vertical internal lines
							if (table.HasVerticalLines())
								if (col < (rowSeries.GetPoints().Count - 1))
								{
									// The separator is drawn on the right edge of each cell except
									// the last, e.g. with a 75 wide column, col 0 draws at left +
									// 75.
									float x1 = left + (col + 1) * columnWidth;
									float y1 = rowY;
									float x2 = x1;
									float y2 = rowY + rowSeries.yvp.Height;
									Charting.Lines.LineHelper.DrawLine(g, x1, y1, x2, y2, table.GetBorder());
								}

							int pointIndex = col;
							// Reversed order draws the last point in the first column.
							if (reversed) pointIndex = rowSeries.GetPoints().Count - col - 1;
							acj.DataPoint point = rowSeries.GetPoints().GetPoint(pointIndex);
							// Points for which imethod_0() is true get no text, leaving the cell
							// blank.
							if (!point.imethod_0())
							{
								string valueFormat = point.vmethod_6();
								bool valueFlag = point.IsNumberFormatLinked();
								text = App.Charts.Labels.DataLabelLayout.FormatValue(area.vmethod_2(), point.YValue, valueFormat, valueFlag);
								// The value cell is inset by one cell margin at the top and one at
								// the bottom, so its height is the row height minus two margins.
								System.Drawing.RectangleF valueRect = new RectangleF(left + col * columnWidth,
									rowY + table.GetCellMargin(),
									columnWidth,
									rowSeries.yvp.Height - 2 * table.GetCellMargin());
								System.Drawing.StringFormat valueStringFormat = new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic);
								valueStringFormat.Alignment = System.Drawing.StringAlignment.Center;
								valueStringFormat.LineAlignment = System.Drawing.StringAlignment.Near;
								g.DrawStringF(text, font, brush, valueRect, valueStringFormat);
							}
						}
						rowY += rowSeries.yvp.Height;
					} // for
				} // Font

				// Restores the hint saved before drawing, under the same transparency test that
				// changed it.
				if (area.GetDocument().GetFill().IsTransparent())
					area.imethod_0().imethod_57(oldHint);
			} // Can we draw the data table	
		}

		/// <summary>
		/// Picks the key shape by series type. Pie and doughnut series get a filled, outlined
		/// square of key block height. Series drawn as lines get a horizontal line through the
		/// middle of bounds plus an optional marker. All other series get a block of full bounds
		/// width and key block height, centred vertically.
		/// </summary>
		internal static void DrawSeriesMarker(Graphics2.RenderContext g, aey.ChartElement table, System.Drawing.RectangleF bounds, age.ChartSeries series)
		{
			if (series.Type != Stacking.ChartType.Pie && series.Type != Stacking.ChartType.Doughnut)
			{
				if (series.IsDrawnAsLine())
				{
					// The line is drawn from the middle of the series width
					if (series.GetLineFormat().IsVisible())
						Charting.Lines.LineHelper.DrawLine(g, bounds.X, bounds.Y + bounds.Height / 2F, bounds.X + bounds.Width, bounds.Y + bounds.Height / 2F, series.GetLineFormat());

					// Draw the line's marker
					if (series.GetMarker().MarkerStyle == nc.MarkerStyle.None)
						return;
					else
					{
						// The marker is centred in bounds.
						float markerX = bounds.X + bounds.Width / 2F;
						float markerY = bounds.Y + bounds.Height / 2F;
						float markerSize = 0;
						// A marker size of zero falls back to the bounds height times
						// LegendLayout.SymbolScale.
						if (series.GetMarker().MarkerSize == 0)
							markerSize = bounds.Height * cje.LegendLayout.SymbolScale;
						else
						{
							// First compare to 72dpi
							int scaledSize = (int)(series.Marker.MarkerSize * 72 / g.imethod_51());
							// The marker size is scaled by 72 over g.imethod_51() and truncated,
							// e.g. 10 * 72 / 96 = 7. If that fits within the height times
							// SymbolScale, the unscaled marker size is kept.
							if (scaledSize <= bounds.Height * cje.LegendLayout.SymbolScale)
								// The size for a 72dpi image will be smaller than the max size
								markerSize = series.GetMarker().MarkerSize;
							else
							{
								// The size will be larger than the currently allowed so we'll shrink it so that it is at most two times the currently allowed size
								float ratio = scaledSize / (series.GetChartArea().GetDocument().Height);
								// Capping the ratio at 1 limits the marker to at most twice the
								// height times SymbolScale before rescaling.
								if (ratio > 1F)   // just in case ...
									ratio = 1F;
								// The result is then multiplied by g.imethod_51() / 72 and rounded
								// to the nearest whole number through the +0.5 and int cast.
								markerSize = bounds.Height * cje.LegendLayout.SymbolScale * (1F + ratio);
								// Scale the max size according to the DPI of the destination image
								markerSize = (int)(markerSize * g.imethod_51() / 72F + 0.5F);
							}
						}
						cje.LegendLayout.DrawMarker(g, markerX, markerY, series.GetMarker(), markerSize, true);
					}
				}
				else
				{
					float blockWidth = bounds.Width;
					float blockHeight = table.GetKeyBlockHeight();
					// The block is centred vertically: its top is bounds.Y + bounds.Height / 2 -
					// blockHeight / 2.
					System.Drawing.RectangleF block = new RectangleF(bounds.X, bounds.Y + bounds.Height / 2F - blockHeight / 2F, blockWidth, blockHeight);

					// The fill is drawn before the outline so the outline stays visible on top.
					Charting.Fills.FillHelper.FillRectangleArea(g, block, series.GetFill());
					Charting.Lines.LineHelper.DrawRectangleOutline(g, block, series.GetLineFormat());
				}
			}
			else
			{
				float side = table.GetKeyBlockHeight();
				// The square's side is the key block height; it is left-aligned in bounds and
				// centred vertically.
				System.Drawing.RectangleF square = new RectangleF(bounds.X, bounds.Y + (bounds.Height - side) / 2F, side, side);
				// The brush and pen are created here and disposed right after use.
				using (System.Drawing.Brush brush = Charting.Fills.FillHelper.CreateBrush(series.GetFill(), square))
				{
					g.iau(brush, square);
				}
				using (Pen pen = Charting.Lines.LineHelper.CreateLinePen(series.GetLineFormat()))
				{
					g.imethod_9(pen, square);
				}
			}
		}

		/// <summary>
		/// Draws the labels and internal lines of the dattable's xvalue area
		/// </summary>
		private static void DrawCategoryLabels(Graphics2.RenderContext g, System.Collections.ArrayList[] labelRows, float startX, float startY, float spacing, bool downward, bgq.Axis axis, double columnWidth, aey.ChartElement table, alf.TextAlignment alignment, float lineTop, System.Drawing.Rectangle bounds, bool unused)
		{
			l.ChartArea area = table.GetChartArea();
			int rotation = 0;
			float rowY = startY;
			// Labels are measured against a box one column wide and half the bounds height tall.
			System.Drawing.SizeF cellSize = new SizeF((float)columnWidth, bounds.Height / 2F);
			for (int row = 0; row < labelRows.Length; row++)
			{
				System.Collections.IList labels = labelRows[row];
				// Every label in a row uses that row's largest measured width and height, so the
				// row keeps one uniform size.
				System.Drawing.Size labelSize = MeasureLabelSize(g, labels, rotation, table, cellSize);
				float x = startX;
				for (int i = 0; i < labels.Count; i++)
				{
					cfk.ChartLabel label = (cfk.ChartLabel)labels[i];
					string text = App.Charts.Labels.DataLabelLayout.FormatValue(area.vmethod_2(), label.Tag(), label.Text(), label.IsVisible());

					// A label covers as many columns as it has leaf items. For example, 3 leaves
					// with 75 wide columns give a 225 wide span, and the label is centred at x +
					// 112.5 minus half its width.
					int span = App.Charting.AxisLabelLayout.CountLeafItems(label);
					float spanWidth = (float)(span * columnWidth);
					float labelX;
					if (!axis.IsPlotOrderReversed) labelX = x + spanWidth / 2 - labelSize.Width / 2;
					else labelX = x - spanWidth / 2 - labelSize.Width / 2;

					// When not downward, the label is placed so that its bottom sits on rowY.
					float labelY = downward ? rowY : rowY - labelSize.Height;
					System.Drawing.RectangleF labelRect = new RectangleF(labelX, labelY, labelSize.Width, labelSize.Height);

					App.Charting.AxisLabelLayout.DrawRotatedText(g, System.Drawing.Rectangle.Round(labelRect), text, rotation, table.Font, table.FontColor, alf.TextAlignment.Default, alignment);

					// A gridline runs from lineTop to rowY on the label's starting boundary.
					if (axis.GetChartArea().ChartDataTable.HasVerticalLines())
						Charting.Lines.LineHelper.DrawLine(g, x, lineTop, x, rowY, table.GetBorder());

					if (axis.GetChartArea().ChartDataTable.HasVerticalLines())
					{
						float tickEnd = rowY;
						// Ticks reach past this label row by the spacing plus the label height,
						// toward the next row.
						if (downward) tickEnd = rowY + spacing + labelSize.Height; else tickEnd = rowY - spacing - labelSize.Height;
						DrawLabelTicks(g, label.Labels(), x, lineTop, tickEnd, downward, axis, columnWidth);
					}

					// x moves one span in the plot direction, ending on the next label's boundary.
					if (!axis.IsPlotOrderReversed) x += spanWidth; else x -= spanWidth;

				}
				// Draws the closing boundary after the row's last label.
				if (axis.GetChartArea().ChartDataTable.HasVerticalLines())
					Charting.Lines.LineHelper.DrawLine(g, x, lineTop, x, rowY, table.GetBorder());

				// The next row is offset by the spacing plus this row's label height, upward
				// unless downward is set.
				if (downward) rowY += spacing + labelSize.Height; else rowY -= spacing + labelSize.Height;
			}
		}

		/// <summary>
		/// Calculates the size of the block required to draw the labels on the longest row.
		/// </summary>
		internal static System.Drawing.Size MeasureLabelSize(Graphics2.RenderContext g, System.Collections.IList labels, int rotation, aey.ChartElement table, System.Drawing.SizeF maxSize)
		{
			// Width and height are maximised independently, so they may come from different
			// labels; an empty list gives 0 by 0.
			int maxWidth = 0;
			int maxHeight = 0;
			for (int i = 0; i < labels.Count; i++)
			{
				cfk.ChartLabel label = (cfk.ChartLabel)labels[i];
				string text = App.Charts.Labels.DataLabelLayout.FormatValue(table.GetChartArea().vmethod_2(), label.Tag(), label.Text(), label.IsVisible());
				System.Drawing.Size size = TextMeasurement.TextMeasurer.MeasureRotatedText(g, text, rotation, table.Font, maxSize, alf.TextAlignment.Default, alf.TextAlignment.Default);
				if (size.Width > maxWidth)
					maxWidth = size.Width;
				if (size.Height > maxHeight)
					maxHeight = size.Height;
			}
			return new Size(maxWidth, maxHeight);
		}

		/// <summary>
		/// Draws the ticks for the labels
		/// </summary>
		private static void DrawLabelTicks(Graphics2.RenderContext g, aoc.DataPointList labels, float startX, float y1, float y2, bool downward, bgq.Axis axis, double columnWidth)
		{
			// x is advanced before each line, so each tick marks the far edge of its label's span
			// and none is drawn at startX.
			float x = startX;
			for (int i = 0; i < labels.Count; i++)
			{
				cfk.ChartLabel label = (cfk.ChartLabel)labels[i];
				int span = App.Charting.AxisLabelLayout.CountLeafItems(label);
				float spanWidth = (float)(span * columnWidth);
				if (!axis.IsPlotOrderReversed) x += spanWidth; else x -= spanWidth;
				Charting.Lines.LineHelper.DrawLine(g, x, y1, x, y2, axis.GetChartArea().GetDataTable().GetBorder());
			}
		}
		internal static System.Drawing.Size MeasureDataTable(Graphics2.RenderContext g, aey.ChartElement table, System.Drawing.Rectangle bounds)
		{
			// When the table is hidden the size is zero and no series' yvp is updated.
			if (!table.GetChartArea().IsDataTableShown)
				return new Size(0, 0);

			// Each series name may take at most a third of the bounds width and height, less the
			// key inset and key width when keys are shown.
			System.Drawing.SizeF maxSize = new Size(bounds.Width / 3, bounds.Height / 3);
			int markerWidth = table.GetKeyWidth();
			if (table.HasLegendKeys())
				maxSize.Width -= table.GetKeyInset() + markerWidth;
			System.Drawing.SizeF total = new Size(0, 0);
			ank.SeriesCollection seriesCollection = table.GetEntries();
			for (int i = 0; i < seriesCollection.Count; i++)
			{
				// Get the text to print
				bwe.LegendItem item = seriesCollection.FindById(i);
				age.ChartSeries series = item.GetSeries();
				string text = series.Name;


				// Get the size of it
				System.Drawing.SizeF sizef = TextMeasurement.TextMeasurer.MeasureWrappedText(g, text, table.Font, maxSize);
				// Padding adds two header text insets across and two cell margins down, plus the
				// key when shown. For example, 50 by 12 text with inset 4, margin 2, key inset 3
				// and key width 10 gives 71 by 16.
				sizef.Width += 2 * table.GetHeaderTextInset();
				sizef.Height += 2 * table.GetCellMargin();
				if (table.HasLegendKeys())
					sizef.Width += table.GetKeyInset() + markerWidth;

				// The rounded size is stored on the series and used later by DrawDataTable for row
				// height and header text width.
				series.yvp = new Size(ato.ChartMath.RoundUp(sizef.Width), ato.ChartMath.RoundUp(sizef.Height));

				// Set the dims for all the data table to the largest of the series
				if (total.Width < sizef.Width) total.Width = sizef.Width;
				total.Height += sizef.Height;
			}
			return new Size(ato.ChartMath.RoundUp(total.Width), ato.ChartMath.RoundUp(total.Height));
		}
		internal static int MeasureDataTableHeight(Graphics2.RenderContext g, aey.ChartElement table, System.Drawing.Rectangle bounds)
		{
			// This reference text size caps the caption height at two of its heights further down.
			System.Drawing.Size charSize = TextMeasurement.TextMeasurer.MeasureTextBox(g, Config2.FeatureFlags.atbh(241538), table.Font);
			int height = 0;
			System.Drawing.Font font = table.Font;
			l.ChartArea area = table.GetChartArea();
			System.Collections.ArrayList categories = area.GetSeriesCollection().GetFirstGroup();
			System.Collections.ArrayList[] labelRows = area.GetSeriesCollection().GetGroupLists();

			// With no categories the float division yields infinity rather than throwing, and the
			// placeholder branch below does the measuring.
			float columnWidth = (float)bounds.Width / (float)categories.Count;
			System.Drawing.SizeF maxSize = new SizeF(columnWidth, bounds.Height / 2F);
			System.Drawing.Size labelSize = new Size(0, 0);
			// Calculate X labels' height how big they need be, with the width scaled between 1 and 2 characters
			if (categories.Count > 0)
			{
				for (int i = 0; i < categories.Count; i++)
				{
					cfk.ChartLabel label = (cfk.ChartLabel)categories[i];
					string text = App.Charts.Labels.DataLabelLayout.FormatValue(table.GetChartArea().vmethod_2(), label.Tag(), label.Text(), label.IsVisible());
					System.Drawing.Size size = TextMeasurement.TextMeasurer.MeasureRotatedText(g, text, 0, font, maxSize, alf.TextAlignment.Default, alf.TextAlignment.Default);
					if ((size.Width > labelSize.Width)) labelSize.Width = size.Width;
					if (size.Height > labelSize.Height) labelSize.Height = size.Height;
				}
			}
			else
				// If we do not have any x values then measure a placeholder string
				labelSize = TextMeasurement.TextMeasurer.MeasureRotatedText(g, Config2.FeatureFlags.atbh(241544), 0, font, maxSize, alf.TextAlignment.Default, alf.TextAlignment.Default);

			// Don't let the Y label be too tall
			if (labelSize.Height > charSize.Height * 2)
				labelSize.Height = charSize.Height * 2;
			// The caption height is the tallest label plus two cell margins; it is stored on the
			// table for DrawDataTable to read.
			table.SetCaptionHeight(labelSize.Height + table.GetCellMargin() * 2);
			height += +table.GetCaptionHeight();

			// Calculate Y labels' height how big they need be, with the width scaled between 1 and 2 characters	
			int rowsHeight = 0;
			// Each label row adds one cell margin plus the tallest label measured in that row.
			if (labelRows != null && labelRows.Length > 0 && categories.Count > 0)
			{
				// Add the vertical margin at the top and bottom
				height += table.GetCellMargin() * labelRows.Length;
				for (int row = 0; row < labelRows.Length; row++)
				{
					System.Collections.IList rowLabels = labelRows[row];
					System.Drawing.Size rowSize = MeasureLabelSize(g, rowLabels, 0, table, maxSize);
					rowsHeight += rowSize.Height;
				}
			}

			height += rowsHeight;

			return height;
		}
	} // class
} // end of root name space
