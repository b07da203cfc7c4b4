/*
 * Draws a chart's data table: a caption row of category labels, one grid row per series entry
 * holding a legend key, the series name and each point's formatted value, and optional multi-level
 * category labels stacked above the rows. LayoutDataTableHeight works out the caption height and
 * stores it with SetCaptionHeight, and DrawDataTable later positions caption cells and vertical
 * lines from GetCaptionHeight, so the layout pass is expected to run before drawing.
 * MeasureDataTable sizes the row-header column and the total row height from the series names.
 * DrawLevelLabels sizes each label level with MeasureLabelRow and calls DrawLevelSeparators for
 * the inner boundaries. Each entry point first checks a Config2.FeatureFlags value and otherwise
 * draws nothing or returns zero.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

namespace Charting8
{
	using qe = ChartModel2;
	using chq = DataPoints2;
	using bna = SeriesModel;
	using bsv = SeriesList;
	/// <summary>
	/// Has no fields; every member is static, so no state carries between calls except what is
	/// stored on the ChartPanel.
	/// </summary>
	internal struct DataTableRenderer
	{
		/// <summary>
		/// Draws only when the feature check passes, the data table is shown and the layout is not
		/// hidden. X and Y are the top-left of the value columns; the row-header column sits to the
		/// left of X, tableSize.Width wide.
		/// </summary>
		internal static void DrawDataTable(Graphics2.RenderContext g, aky.ChartPanel Container, int X, int Y, int ChartAreaWidth, bool includeAll)
		{
			if (Config2.FeatureFlags.atbg(10796))
			{
				if ((Container.GetChartArea().IsDataTableShown) && !(Container.GetChartArea().GetLayout().IsHidden()))
				{
					Size columnGap = ced.TextMeasurer.MeasureTextBox(g, Config2.FeatureFlags.atbh(245604), Container.Font);
					// The gap scales the measured width of a sample string by the tick label
					// offset over 300, with integer truncation; for example an offset of 100 and a
					// width of 31 gives 3100 / 300 = 10 pixels.
					int gap = ((Container.GetChartArea().GetCategoryAxis().TickLabels.Offset) * (columnGap.Width)) / 300;

					qe.ChartArea chart = Container.GetChartArea();

					// The current hint is saved so it can be restored at the end under the same
					// anti-alias condition.
					TextRenderingHint previousHint = chart.imethod_0().imethod_56();
					if(chart.GetFrame().GetFill().IsTextAntiAliased())
						chart.imethod_0().imethod_57(System.Drawing.Text.TextRenderingHint.AntiAlias);

					bool plotOrderReversed = chart.GetCategoryAxis().IsPlotOrderReversed;

					Size tableSize = Container.GetHeaderSize();
					

					int ChartDataTableHeight = tableSize.Height + Container.GetBodyHeight();
					

					SizeF RowHeaderStringSize = dy.LegendItemRenderer.GetKeySize(g, Container.GetChartArea().GetLegend());

					ArrayList categories = Container.GetEntries().BuildOrderedSeries(true ,includeAll);

					// Rect1 covers the value columns including the caption band above the rows;
					// Rect covers only the series rows, starting GetBodyHeight below Y and widened
					// to the left to include the row-header column.
					Rectangle Rect1 = new Rectangle(X, Y, ChartAreaWidth, ChartDataTableHeight);
					Rectangle Rect = new Rectangle(X - tableSize.Width, Y + Container.GetBodyHeight(),
						ChartAreaWidth + tableSize.Width, tableSize.Height);

					if (Container.IsOutlineShown)
					{
						Container.GetBorder().Draw(Rect1);
						Container.GetBorder().Draw(Rect);
					}	

					// Each series row gets an equal share of the header height; for example a
					// height of 60 with 3 entries gives rows 20 pixels tall.
					float distanceBetweenTwoCategories = ((float) tableSize.Height / (float) categories.Count);
					int i;
					// Lines are drawn only between rows (i starts at 1), leaving the outer edges
					// to the outline.
					if (Container.HasHorizontalLines())
						for (i = 1; i < categories.Count; i++)
						{
							float x1 = Rect.Left;
							float y1 = (Rect.Top + i * distanceBetweenTwoCategories);
							float x2 = Rect.Right;
							float y2 = y1;

							Container.GetBorder().DrawLine(x1, y1, x2, y2);
						}


					// NSeries holds the largest point count over all series, which sets the number
					// of columns; for example 400 pixels wide with 8 points gives 50-pixel
					// columns.
					int NSeries = chart.GetSeriesCollection().GetMaxPointCount();
					Font font = Container.Font;
					Brush FontColorBrush = new SolidBrush(Container.FontColor);
					float seriesWidth = (float) ChartAreaWidth/(float) NSeries;
					bool useLabelFormat = false;
					Charting18.Axis axis = chart.GetCategoryAxis();
					System.Collections.ArrayList labels = chart.GetSeriesCollection().GetCategoryValues();
					System.Collections.ArrayList[] levelLabels = chart.GetSeriesCollection().GetPrimaryLevels();
					bpo.LabelStyle tickLabels = axis.GetTickLabels();
					// Category labels are formatted from their own text and visibility when the
					// tick labels are linked to the source or multi-level labels exist, and only
					// if there are category values.
					if (tickLabels.LinkedSource && (labels.Count > 0)) useLabelFormat = true;
					if (levelLabels != null && (levelLabels.Length > 0) && (labels.Count > 0)) useLabelFormat = true;
					for (int j = 0; j < NSeries; j++)
					{
						if (Container.HasVerticalLines())
						{
							// In the caption band a line is drawn at the left edge of every
							// column, including the first.
							float x1 = X + (seriesWidth * j);
							float y1 = Rect1.Top;
							float x2 = x1;
							float y2 = (y1 + Container.GetCaptionHeight());
							Container.GetBorder().DrawLine(x1, y1, x2, y2);
						}

						// With reversed plot order, column j shows category NSeries - j - 1; with
						// 5 columns, column 0 shows category 4.
						int actualJ = j;
						if(plotOrderReversed)
							actualJ = NSeries - j - 1;

						string s = "";
						
						// Columns past the last category value keep an empty caption.
						if (actualJ <= (chart.GetSeriesCollection().GetCategoryValues().Count - 1))
						{
							Charting.LabelItems.LabelItem label = (Charting.LabelItems.LabelItem)labels[actualJ];
							if (!useLabelFormat)
								s = Charting22.AxisRenderer.FormatAxisLabel(axis, label.GetValue());

							else
							{
								string labelFormat = "";
								bool labelVisible = false;
								labelFormat = (actualJ < labels.Count) ? label.GetText() : "";
								labelVisible = (actualJ < labels.Count) ? label.GetVisible() : false;

								s = Charting.Labels3.DataLabelRenderer.FormatLabelValue(chart.GetLocaleFormatter(), label.GetValue(), labelFormat, labelVisible);
							}
						}

						// The caption cell starts gap pixels below Y and loses the same amount of
						// height, and its text is centred horizontally and top-aligned.
						RectangleF rectColumnHeader =
							new RectangleF(
								X + (j * seriesWidth),
								Y + gap,
								seriesWidth,
								Container.GetCaptionHeight() - gap);

						StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
						stringFormat.LineAlignment = StringAlignment.Near;
						stringFormat.Alignment = StringAlignment.Center;

						g.DrawStringF(s, font, FontColorBrush, rectColumnHeader, stringFormat);

					}
					
					// Level labels need both levels and category values, the same condition
					// LayoutDataTableHeight uses when it reserves their height.
					if (levelLabels != null && (levelLabels.Length > 0) && (chart.GetSeriesCollection().GetCategoryValues().Count > 0))
					{
						Charting18.Axis levelAxis = chart.GetCategoryAxis();
						float levelGap = gap;
						System.Collections.IList firstLevel = levelLabels[0];
						Charting.LabelItems.LabelItem firstLabel = (Charting.LabelItems.LabelItem) firstLevel[0];
						string firstLabelText = Charting.Labels3.DataLabelRenderer.FormatLabelValue(chart.GetLocaleFormatter(), firstLabel.GetValue(),  firstLabel.GetText(), firstLabel.GetVisible());
						ced.TextMeasurer.MeasureRotatedWithSize(levelAxis.GetScaleInfo().imethod_0(), firstLabelText, 0, font, new System.Drawing.Size(ChartAreaWidth, Container.GetBodyHeight()), (alf.TextAlignment)1, (alf.TextAlignment)1);
						float FirstCategoryTop = Y;
						bool showXValues = false;
						float ChartDataTableColumnValuesTop = Rect.Top;
						float UpperLeftChartDataTableCorner = 0.0f;
						// DrawLevelLabels walks leftward when the order is reversed, so it starts
						// from the right edge in that case.
						if (!plotOrderReversed)
							UpperLeftChartDataTableCorner = Rect1.Left;
						else 
							UpperLeftChartDataTableCorner = Rect1.Right;
						// ShowXValues is false, so levels are stacked upward from the top of the
						// series rows, each level separated by levelGap.
						DrawLevelLabels(g, levelLabels, UpperLeftChartDataTableCorner, ChartDataTableColumnValuesTop, levelGap, showXValues,
							levelAxis, seriesWidth, Container, (alf.TextAlignment)1, FirstCategoryTop, Rect1, false);
					}


					// Each entry is one row; its top is Rect.Top plus k row heights.
					for (int k = 0; k < categories.Count; k++)
					{
						r.Series2 c = (r.Series2) categories[k];
						bna.Series2 series = c.GetSeries();
						string catName = series.Name;
						float topPoint = Rect.Top + (k * distanceBetweenTwoCategories);
						float rowValueWidth = 0.0f;
						// When legend keys are shown, the key is drawn EntryGap in from the row's
						// left edge and the name is shifted right by the key width plus EntryGap.
						if (Container.HasLegendKeys())
						{
							System.Drawing.RectangleF rectImage =
								new RectangleF(
								(Rect.Left) + dy.LegendItemRenderer.EntryGap,
								(topPoint),
								RowHeaderStringSize.Width,
								distanceBetweenTwoCategories
								);
							dy.LegendItemRenderer.DrawEntryKey(g, chart.GetLegend(), rectImage, c);
							rowValueWidth = RowHeaderStringSize.Width + dy.LegendItemRenderer.EntryGap;
						}

						SizeF stringSize = ced.TextMeasurer.MeasureUnboundedSize(g, catName, font);
						// The name is vertically centred: row top plus half the row height minus
						// half the text height.
						PointF point = new PointF(
							X - tableSize.Width + rowValueWidth,
							(topPoint + (distanceBetweenTwoCategories/2) - (stringSize.Height / 2))
							);

						g.DrawText(catName, font, FontColorBrush, point);
						for (int j = 0; j < NSeries; j++)
						{
							// Inner lines sit on the right edge of each column except the last,
							// which the outline closes.
							if ((Container.HasVerticalLines()) && (j < (NSeries - 1)))
							{
								float x1 = X + (j + 1) * seriesWidth;
								float y1 = topPoint;
								float x2 = x1;
								float y2 = (y1 + distanceBetweenTwoCategories);
								
								Container.GetBorder().DrawLine(x1, y1, x2, y2);
							}


							// A series with fewer points than NSeries leaves its trailing cells
							// empty. Reversal uses the series' own point count, so with 3 points
							// column 0 shows point 2.
							if (j <= (series.GetPoints().Count - 1))
							{
								int actualJ = j;
								if(plotOrderReversed)
									actualJ = series.GetPoints().Count - j - 1;
								chq.DataPoint csr = series.GetPoints().GetAt(actualJ);
							
								// Points for which imethod_0 is true, or whose value text equals
								// the string from atbh, are left blank.
								if (!(csr.imethod_0()))
								{
									if (!((csr.GetValueObject() != null) && (csr.GetValueObject().ToString().Equals(Config2.FeatureFlags.atbh(245610)))))
									{
										string format = csr.GetValueNumberFormat();
										bool plural = csr.IsValueNumberFormatLinked();
										// catName is reused for the formatted value, which is
										// centred in its column at X + j * width + width / 2 minus
										// half the text width.
										catName = Charting.Labels3.DataLabelRenderer.FormatLabelValue(chart.GetLocaleFormatter(), csr.YValue, format, plural);
										stringSize = ced.TextMeasurer.MeasureUnboundedSize(g, catName, font);
										point = new PointF(
											X + ((j)*seriesWidth) + (seriesWidth/2) - stringSize.Width/2,
											(topPoint + (distanceBetweenTwoCategories/2) - (stringSize.Height/2))
											);
										g.DrawString(catName, font, FontColorBrush, point, new StringFormat(StringFormat.GenericTypographic));
									}
								}
								
							}
						}
					}
					if (FontColorBrush != null) 
						FontColorBrush.Dispose();

					if(chart.GetFrame().GetFill().IsTextAntiAliased())
						chart.imethod_0().imethod_57(previousHint);

					return;
				}
			}
		}

		/// <summary>
		/// For each level in YZSeries, labels are laid out from X, each spanning CountLeafNodes
		/// times SetWidth; for example a label with 3 leaves and SetWidth 50 spans 150. Each text
		/// box uses the level's largest measured size, centred on its span, and after each level
		/// the baseline moves by columnWidth plus that height, upward when ShowXValues is false.
		/// </summary>
		private static void DrawLevelLabels(Graphics2.RenderContext g, ArrayList[] YZSeries, float X, float Y, float columnWidth, bool ShowXValues, Charting18.Axis ChartDataTable, double SetWidth, aky.ChartPanel Container, alf.TextAlignment Mod, float YStartOfCategories, Rectangle rCatgArea, bool ignored)
		{
			if (Config2.FeatureFlags.atbg(10800))
			{
				qe.ChartArea chart = Container.GetChartArea();
				int indexOf_ArrayListOfXValues_From_YZSeries = 0;
				float YStart_Of_XValues = Y;
				// Labels are measured within one leaf column's width and half of the category
				// area's height.
				System.Drawing.SizeF s = new SizeF((float)SetWidth, rCatgArea.Height/2.0f);
				
				
				for (int i = 0; i < YZSeries.Length; i++)
				{
					System.Collections.IList a = YZSeries[i];
					Size maxSizeNeeded = MeasureLabelRow(g, a, indexOf_ArrayListOfXValues_From_YZSeries, Container, s);
					

					float Xz = (float)X;
					for (int j = 0; j < a.Count; j++)
					{
						Charting.LabelItems.LabelItem XYp = (Charting.LabelItems.LabelItem) a[j];
						string whatToShow = Charting.Labels3.DataLabelRenderer.FormatLabelValue(chart.GetLocaleFormatter(), XYp.GetValue(), XYp.GetText(), XYp.GetVisible());
						int saSets = Charting22.AxisRenderer.CountLeafNodes(XYp);
						float columnHeight = (float) (saSets * SetWidth);
						float whereToStartPlotting;
						// With reversed order the span extends leftward from Xz, so its centre is
						// Xz minus half the span.
						if (!ChartDataTable.IsPlotOrderReversed)
							whereToStartPlotting = Xz + columnHeight/2 - (maxSizeNeeded.Width/2);
						else
							whereToStartPlotting = Xz - columnHeight/2 - (maxSizeNeeded.Width/2);

						// When ShowXValues is false the box sits just above the current baseline.
						float whereToStartPlottingZ = (float) (ShowXValues ? YStart_Of_XValues : YStart_Of_XValues - maxSizeNeeded.Height);

						RectangleF rXz = new RectangleF(
							whereToStartPlotting,
							whereToStartPlottingZ,
							(float) maxSizeNeeded.Width,
							(float)  maxSizeNeeded.Height);

						Charting22.AxisRenderer.DrawRotatedTextTrimmed(g, System.Drawing.Rectangle.Round(rXz), whatToShow, indexOf_ArrayListOfXValues_From_YZSeries, Container.Font, Container.FontColor, (alf.TextAlignment)1, Mod);
						// A boundary is drawn at each label's starting edge, from
						// YStartOfCategories to the current baseline.
						if(ChartDataTable.GetScaleInfo().ChartDataTable.HasVerticalLines())
							Container.GetBorder().DrawLine(Xz, YStartOfCategories, Xz, YStart_Of_XValues);

						if (ChartDataTable.GetScaleInfo().ChartDataTable.HasVerticalLines())
						{
							float z = YStart_Of_XValues;

							// Inner separators reach one level further than the baseline, by
							// columnWidth plus the level height.
							z = (float) (ShowXValues ? YStart_Of_XValues + (columnWidth + maxSizeNeeded.Height) : YStart_Of_XValues - (columnWidth + maxSizeNeeded.Height));


							DrawLevelSeparators(g, XYp.GetLabels(), Xz, YStartOfCategories, z, ShowXValues, ChartDataTable, SetWidth);
						}


						if (!ChartDataTable.IsPlotOrderReversed)
							Xz +=columnHeight;
						else
							Xz -=columnHeight;
					}

					// After the last label, a closing boundary is drawn at its far edge.
					if (ChartDataTable.GetScaleInfo().ChartDataTable.HasVerticalLines())
						Container.GetBorder().DrawLine(Xz, YStartOfCategories, Xz, YStart_Of_XValues);

					if (ShowXValues)
						YStart_Of_XValues += (columnWidth + maxSizeNeeded.Height);
					else
						YStart_Of_XValues -= (columnWidth + maxSizeNeeded.Height);
				}

			}
		}
		

		/// <summary>
		/// Width and height are maximised separately, so they can come from different labels; sizes
		/// 40x12 and 25x18 give 40x18. An empty list, or a failed feature check, gives 0x0.
		/// </summary>
		internal static Size MeasureLabelRow(Graphics2.RenderContext g, IList L, int indexOfZNeeded, aky.ChartPanel theContainer, SizeF setWidth)
		{
			if (!Config2.FeatureFlags.atbg(10804))
				{
					qe.ChartArea chart = theContainer.GetChartArea();
					int intWidth = 0;
					int intHeight = 0;
					Size a;
					for(int i = 0; i < L.Count ; i++)
					{
						Charting.LabelItems.LabelItem xyp = (Charting.LabelItems.LabelItem) L[i];
						string text = Charting.Labels3.DataLabelRenderer.FormatLabelValue(chart.GetLocaleFormatter(), xyp.GetValue(), xyp.GetText(), xyp.GetVisible());
						a = ced.TextMeasurer.MeasureRotated(g, text, indexOfZNeeded, theContainer.Font, setWidth,(alf.TextAlignment) 1, (alf.TextAlignment) 1);

						if (a.Width > intWidth)
							intWidth = a.Width;

						if (a.Height > intHeight)
							intHeight = a.Height;
					}


					return new Size(intWidth, intHeight);
				}
			return new Size(0, 0);
		}

		/// <summary>
		/// Starting at Xzt, each child's leaf count times setWidth is added (subtracted when
		/// reversed) and a line is drawn at that child's far edge. For example, children with 2 and
		/// 1 leaves, setWidth 50 and start 100 give lines at 200 and 250.
		/// </summary>
		private static void DrawLevelSeparators(Graphics2.RenderContext g, aoc.DataPointList SetXValues, float Xzt, float YbaseStart, float YXvalues, bool ShowXValues, Charting18.Axis ChartDataTable, double setWidth)
		{
			float XForSetPlotting = Xzt;
			for(int acSets = 0; acSets < SetXValues.Count; acSets++)
			{
				Charting.LabelItems.LabelItem XY = (Charting.LabelItems.LabelItem)(object) SetXValues[acSets];
				int saSets = Charting22.AxisRenderer.CountLeafNodes(XY);
				float columnHeight = (float) (saSets * setWidth);
				if (!ChartDataTable.IsPlotOrderReversed)
					XForSetPlotting += columnHeight;
				else
					XForSetPlotting -= columnHeight;
				ChartDataTable.GetScaleInfo().GetDataTable().GetBorder().DrawLine(XForSetPlotting, YbaseStart, XForSetPlotting, YXvalues);
			}
		}


		/// <summary>
		/// Returns the row-header column width and the height of all rows: one row height times the
		/// chart area's NSeries count.
		/// </summary>
		internal static Size MeasureDataTable(Graphics2.RenderContext g, aky.ChartPanel Container)
		{

			int Width = 0;
			int Height;
			SizeF RowHeaderStringSize = new SizeF(0.0f, 0.0f);
			if (!Config2.FeatureFlags.atbg(10808))
			{
				RowHeaderStringSize = IteratorToGetMaxOfSeriesHeader(g, Container);
				if (Container.HasLegendKeys())
				{
					SizeF RowHeaderStringSizeMore = dy.LegendItemRenderer.GetKeySize(g, Container.GetChartArea().GetLegend());
					// Width is the longest series name plus the legend key, plus EntryGap and 1 pixel
					// of padding.
					Width = (int) (RowHeaderStringSizeMore.Width + RowHeaderStringSize.Width) + dy.LegendItemRenderer.EntryGap + 1;
				}
				else
				{
					Width = (int)(RowHeaderStringSize.Width) + 1;
					// When every name measures zero width, EntryGap is still added so the column keeps
					// some width.
					if (RowHeaderStringSize.Width == 0)
						Width += dy.LegendItemRenderer.EntryGap;
				}
			}

			// If the feature check skipped measurement, or no series name had height, a sample
			// string from atbh is measured instead so rows keep a height.
			if (RowHeaderStringSize.Height != 0)
			{
				// The height is rounded to nearest. For example, 14.4 gives 14 + 1 + EntryGap.
				Height = (int) (RowHeaderStringSize.Height + 0.5) + 1 + dy.LegendItemRenderer.EntryGap;
			}
			else
			{
				SizeF sampleSize = g.MeasureString(Config2.FeatureFlags.atbh(245622), Container.Font);
				Height = (int)(sampleSize.Height + 0.5) + 1 + dy.LegendItemRenderer.EntryGap;
			}

			// Both clamps apply in turn, so the width ends up no larger than the smaller of the
			// chart area width and the frame width minus twice AxisHelper.FirstValue.
			if ((Width > Container.GetChartArea().Width))	{
				Width = Container.GetChartArea().Width;
			}
			if ((Width > ((Container.GetChartArea().GetFrame().Width) - (2 * Charting6.AxisHelper.FirstValue))))	{
				Width = (int) Container.GetChartArea().GetFrame().Width - 2
					*Charting6.AxisHelper.FirstValue;
			}
			return new Size(Width, Height * Container.GetChartArea().NSeries.Count);
		}

		/// <summary>
		/// Width and height are maximised separately over every series name, starting from 0x0, so
		/// an empty collection returns 0x0.
		/// </summary>
		private static SizeF IteratorToGetMaxOfSeriesHeader(Graphics2.RenderContext g, aky.ChartPanel Container)
		{
			bsv.SeriesCollection S = Container.GetChartArea().GetSeriesCollection();
			SizeF maxSize = new SizeF(0.0f, 0.0f);
			for (int i = 0; i < S.Count; i++)
			{
				bna.Series2 tempSeries = S.GetSeriesAt(i);
				SizeF stringSize = g.MeasureString((string) tempSeries.Name, Container.Font);
				if (maxSize.Width < stringSize.Width)
				{
					maxSize.Width = stringSize.Width;
				}
				if (maxSize.Height < stringSize.Height)
				{
					maxSize.Height = stringSize.Height;
				}
			}
			return maxSize;
		}
		
		/// <summary>
		/// Returns the gap plus the tallest category label, plus a gap and the tallest label for
		/// each level. For example, a gap of 10, a tallest label of 14 and levels 12 and 16 tall
		/// give a caption of 24 and a total of 24 + 20 + 28 = 72. Returns 0 when the feature check
		/// fails.
		/// </summary>
		internal static int LayoutDataTableHeight(Graphics2.RenderContext g, aky.ChartPanel ChartDataTable, System.Drawing.Rectangle rChartArea)
		{
			if (!Config2.FeatureFlags.atbg(10812))
			{
				qe.ChartArea chart = ChartDataTable.GetChartArea();
				Size columnGap = ced.TextMeasurer.MeasureTextBox(g, Config2.FeatureFlags.atbh(245628), ChartDataTable.Font);
				int gap = (columnGap.Width) * ChartDataTable.GetChartArea().GetCategoryAxis().TickLabels.Offset / 300;
				int ChartHeightNeeded = 0;
				ChartHeightNeeded = 0 /*initial offset*/+ gap;

				Font textFontUsedForSets = ChartDataTable.Font;
				qe.ChartArea chart1 = ChartDataTable.GetChartArea();
				ArrayList x = chart1.GetSeriesCollection().GetCategoryValues();
				ArrayList[] xz = chart1.GetSeriesCollection().GetPrimaryLevels();


				// Each category label is measured within one column's width and half the area's
				// height.
				float columnWidth = (float)rChartArea.Width/(float)x.Count;
				SizeF maximumStringSize = new SizeF(columnWidth, rChartArea.Height/2.0f); //cannot exceed rChartArea.Height/2.0f

				Size sChartRowSize = new Size(0,0);

				if (x.Count > 0)
				{
					for (int i = 0; i < x.Count; i++)
					{
						Charting.LabelItems.LabelItem S = (Charting.LabelItems.LabelItem) x[i];
	
						string whatToShow = Charting.Labels3.DataLabelRenderer.FormatLabelValue(chart.GetLocaleFormatter(), S.GetValue(), S.GetText(), S.GetVisible());

						Size size = ced.TextMeasurer.MeasureRotated(g, whatToShow, 0, textFontUsedForSets, maximumStringSize, (alf.TextAlignment) 1, (alf.TextAlignment) 1);

						if (size.Width > sChartRowSize.Width)
							sChartRowSize.Width = size.Width;

						if (size.Height > sChartRowSize.Height)
							sChartRowSize.Height = size.Height;
					}
				}
				else
				{
					// With no category values, a sample string from atbh is measured so the
					// caption still has height.
					sChartRowSize = ced.TextMeasurer.MeasureRotated(g, Config2.FeatureFlags.atbh(245634), 0, textFontUsedForSets, maximumStringSize, (alf.TextAlignment) 1, (alf.TextAlignment) 1);
				}

				ChartHeightNeeded = ChartHeightNeeded + sChartRowSize.Height;

				ChartDataTable.SetCaptionHeight(ChartHeightNeeded); // this value must be set for later use don't remove this line

				//WE HAVE TO CALCULATE HOW MUCH HEIGHT YZ TAKES, EACH YZ HEIGHT = HEIGHT OF THE STRING
				//COLUMN TO SEPARATE 2  YZ ARE ALSO NEEDED

				int YZHeight = 0;


				// Level heights are added only when categories exist, matching the condition
				// DrawDataTable uses before drawing levels.
				if (xz != null && (xz.Length > 0) && (x.Count > 0))
				{
					ChartHeightNeeded+= gap * xz.Length;
					for (int i = 0; i < xz.Length; i++)
					{
						System.Collections.IList a = xz[i];
						Size max = MeasureLabelRow(g, a, 0, ChartDataTable, maximumStringSize);
						YZHeight  += max.Height;
					}
				}
				ChartHeightNeeded += YZHeight;
				return ChartHeightNeeded;
			}
			return 0;
		}
	}
}
