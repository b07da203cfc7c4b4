/*
 * Draws axis lines, tick marks, tick labels and grouped category labels into a render context.
 * DrawCategoryAxis spaces a vertical category axis by category index: it cuts the plot height into
 * equal steps, places labels and ticks per category, then passes multi-level group lists to
 * DrawSeriesLabels, which calls DrawLabelTicks for separators inside each level. Axes whose
 * category type is zfd go instead to DrawValueAxis, which spaces integer values by the unit
 * differences between them. DrawNumericAxis lays out a horizontal value axis from ynv, and
 * DrawRadialLabels places labels around a circle. In the category, value and numeric paths, ynw
 * values 1, 2 and 3 pick where labels go, and 0 stops labels from being drawn.
 */
using System;
using System.Drawing;
using System.Collections;
using Charting.Lines;

namespace App.Charting
{
		internal partial struct AxisLabelLayout
	{
		/// <summary>
		/// Paint a Vertical Axis
		/// </summary>
		/// <param name="context">render context</param>
		/// <param name="axis">Axis object</param>
		/// <param name="reverseCross">Reverse Cross Axis</param>
		/// <param name="axisPosition">position of the axis line</param>
		/// <param name="bounds">plot area bounds</param>
		/// <param name="categoryCount">number of categories</param>
		internal static void DrawCategoryAxis(Graphics2.RenderContext context, bgq.Axis axis, bool reverseCross ,float axisPosition , System.Drawing.Rectangle bounds, int categoryCount)
		{
			// Nothing is drawn when atbg(8572) is true; several helpers below do the opposite and
			// draw only when their own flag is true.
			if (Config2.FeatureFlags.atbg(8572)) return;
			if (ato.ChartMath.IsEmptyRectangle(bounds)) return;
			// The return after delegating stops the index-based layout below from also drawing
			// over the unit-spaced one.
			if(axis.CategoryType == Categories.AxisCategoryType.zfd)
			{
				DrawValueAxis(context, axis, reverseCross, axisPosition , bounds);
				return;
			}
			LineHelper.DrawLine(context , axisPosition , bounds.Y , axisPosition , bounds.Bottom, axis.GetAxisLine());
			
			l.ChartArea area = axis.GetChartArea();
			float labelX=0;
			float textX=0;
			// Horizontal gap between the axis edge and the label text, e.g. major tick 5 + minor
			// tick 3 + label offset 2 = 10 pixels.
			float offset=axis.GetMajorTickLength() + axis.GetMinorTickLength() + axis.GetTickLabelStyle().GetOffsetPixels();
			// Half the label height; it centres each label box on its anchor Y when the box is
			// built for drawing.
			float halfHeight=axis.ynq/2f;
			alf.TextAlignment alignment=alf.TextAlignment.Right;
			// Label size along the axis: ynq for horizontal text, ynp for text turned ±90 degrees;
			// any other angle leaves 0, so alignment stays Right.
			float labelExtent=0;
			if(axis.GetTickLabelStyle().Rotation==0)
				labelExtent=axis.ynq;
			else if(System.Math.Abs(axis.GetTickLabelStyle().Rotation)==90)
				labelExtent=axis.ynp;
			// Tall labels are centred instead of right-aligned, e.g. with a 12 px font anything
			// over 18 px.
			if(labelExtent>axis.GetTickLabelStyle().Font.Height*1.5f)
				alignment=alf.TextAlignment.Center;
			// ynw 1 puts the label box (width yns) to the left of the plot, ending offset pixels
			// before bounds.X; 2 puts it right of the plot, left-aligned; 3 puts it beside
			// axisPosition on the side given by reverseCross. Other values leave labelX and textX
			// at 0.
			if (axis.ynw == 1)
			{
				labelX=bounds.X-(axis.yns+offset);
				textX=bounds.X-offset;
			}
			else if (axis.ynw == 2)
			{
				labelX=bounds.Right+offset;
				textX=bounds.Right+offset;
				alignment=alf.TextAlignment.Left;
			}
			else if (axis.ynw == 3)
			{
				if(reverseCross)
				{
					labelX=axisPosition + offset;
					textX=axisPosition + offset;
					alignment=alf.TextAlignment.Left;
				}
				else
				{
					labelX=axisPosition - offset - axis.yns;
					textX=axisPosition - offset;
				}
			}

			//Draw the text on the axis
			int divisions=0;
			// With labels on tick marks and no data table, n categories span n-1 gaps (5
			// categories give 4); one category would give 0, so it is forced to 1 to keep step
			// finite. Otherwise each category gets its own band (5 gives 5).
			if(!axis.AxisBetweenCategories && !area.IsDataTableShown)
			{
				divisions=categoryCount - 1;
				if(divisions==0)divisions=1;
			}
			else
				divisions=categoryCount;
			// Pixel height of one division, e.g. 400 / 4 = 100.
			double step=(double)bounds.Height /(double)divisions;
			
			ckl.LabelStyle style=axis.GetTickLabelStyle();
			System.Collections.ArrayList labels;
			System.Collections.ArrayList[] groupLists;
			// Category-type axes read the first group and group lists; other axes read the second
			// group and sorted groups. labels feeds linked formatting and gates the group drawing
			// at the end.
			if((int)axis.GetAxisType()==(int)aci.AxisOrientation.Category)
			{
				labels=area.GetSeriesCollection().GetFirstGroup();
				groupLists=area.GetSeriesCollection().GetGroupLists();
			}
			else
			{
				labels=area.GetSeriesCollection().GetSecondGroup();
				groupLists=area.GetSeriesCollection().GetSortedGroups();
			}
			bool linked=false;
			// Linked mode takes each label's format and visibility from the source label at the
			// same index.
			if(style.LinkedSource && labels.Count > 0)
				linked=true;
			double center=0;
			for (int i = 0 ; i < categoryCount ; i++)
			{
				// Distance to category i's label plus one step. Trace with step 100, i = 0, not
				// reversed: on-tick mode gives center 100, so labelY = bottom − 100 + 100 =
				// bottom; between mode gives 150, so labelY = bottom − 50, the middle of the first
				// band.
				center =(i + 1) * step;
				if(axis.AxisBetweenCategories || axis.GetChartArea().IsDataTableShown)
					center +=step/2;

				float tickY;
				float labelY;
				float anchorY;
				// Reversed order measures down from the top edge, otherwise up from the bottom;
				// tickY is the far boundary of category i's band.
				if(axis.IsPlotOrderReversed)
				{
					tickY=(float)(bounds.Y + (i + 1) * step);
					labelY=(float)(bounds.Y + center - step);
					anchorY=(float)(bounds.Y + center - step);
				}
				else
				{
					tickY=(float)(bounds.Y + bounds.Height -(i + 1) * step);
					labelY=(float)(bounds.Y + bounds.Height -center + step);
					anchorY=(float)(bounds.Y + bounds.Height -center + step);
				}

				// Labels need ynw non-zero, fall on every TickLabelSpacing-th category (spacing 2
				// gives 0, 2, 4…), and need a matching entry in ynv.
				if (axis.ynw != 0 && i % axis.TickLabelSpacing == 0 && i < axis.ynv.Count)
				{
					string text = "";
					System.Drawing.Color color=style.FontColor;
					if(!linked)
					{
						text=FormatCategoryLabel(axis ,axis.ynv[i]);
						color=App.Charts.Labels.DataLabelLayout.GetColorForValue(axis.ynv[i],style.imethod_0(),color);
					}
					else
					{
						string format="";
						bool visible=false;
						// Indices past the end of the source labels get an empty format and are
						// treated as not visible.
						format=(i<labels.Count)?(((cfk.ChartLabel)labels[i]).Text()):"";
						visible=(i<labels.Count)?(((cfk.ChartLabel)labels[i]).IsVisible()):false;
						text= App.Charts.Labels.DataLabelLayout.FormatValue(axis.GetChartArea().vmethod_2(), axis.ynv[i],format, visible);
						color=App.Charts.Labels.DataLabelLayout.GetColorForValue(axis.ynv[i],format,color);
					}
					System.Drawing.RectangleF labelRect = new System.Drawing.RectangleF(labelX, labelY-halfHeight, axis.yns, axis.ynr);
					// Angles other than 0 and ±90 are drawn by DrawTrimmedText from the
					// textX/anchorY point within ynp×ynq; the rest go into the label box using the
					// alignment chosen above.
					if(style.Rotation!=0 && style.Rotation!=90 && style.Rotation!=-90)
						DrawTrimmedText(context, text, new PointF(textX, anchorY), new SizeF(axis.ynp, axis.ynq), style.Rotation, style.Font, color, axis.GetFormat());
					else
						DrawRotatedText(context, System.Drawing.Rectangle.Round(labelRect), text, style.Rotation , style.Font , color , alignment , alf.TextAlignment.Center);
				}

				// The loop's ticks sit at band ends, (i+1)*step, so the start edge gets its major
				// tick only here, on the first pass.
				if(i == 0)
				{
					float firstTick=0;
					if(axis.IsPlotOrderReversed)
						firstTick=bounds.Y;
					else
						firstTick=bounds.Bottom;

					if(firstTick >= bounds.Y && firstTick <= bounds.Y + bounds.Height)
						DrawMajorTickMarks(context, axis, reverseCross, axisPosition , firstTick);
							
					// The minor tick sits half a major interval from the edge, e.g. step 100 and
					// TickMarkSpacing 2 gives 100 px; it is added when not reversed, subtracted
					// when reversed, and drawn only if it falls inside bounds.
					float firstMinor=firstTick;
					if(!axis.IsPlotOrderReversed)
						firstMinor += (float)(step*axis.TickMarkSpacing/2.0);
					else
						firstMinor -= (float)(step*axis.TickMarkSpacing/2.0);
					if(firstMinor>=bounds.Y && firstMinor<=bounds.Y + bounds.Height)
						DrawMinorTicks(context, axis, reverseCross, axisPosition , firstMinor, bounds);
				}
					
				// A major tick closes every TickMarkSpacing-th band, e.g. spacing 2 draws after i
				// = 1, 3, 5.
				if ((i + 1)%axis.TickMarkSpacing == 0)
				{
					//draw main tickmark
					if( tickY >= bounds.Y && tickY <= bounds.Y + bounds.Height)
						DrawMajorTickMarks(context, axis, reverseCross, axisPosition , tickY);
						
					//draw minor tickmark
					float minorTick=tickY;
					if(!axis.IsPlotOrderReversed)
						minorTick += (float)(step*axis.TickMarkSpacing/2.0);
					else
						minorTick -= (float)(step*axis.TickMarkSpacing/2.0);
					if(minorTick>=bounds.Y && minorTick<=bounds.Y + bounds.Height)
						DrawMinorTicks(context, axis, reverseCross, axisPosition , minorTick, bounds);
				}
			}
				
			#region 绘制yValueType
			// Group levels are drawn only when group lists and source labels exist and labels are
			// shown (ynw non-zero).
			if(groupLists!=null && groupLists.Length>0 && labels.Count > 0 && axis.ynw!=0)
			{
				// Group columns start beyond a gap that grows with the level count, e.g. offset 10
				// and 2 levels give 30.
				float groupOffset=offset*(groupLists.Length + 1);
				bool leftSide=false;
				// lineX is where separator lines begin: the plot edge for ynw 1 and 2, the axis
				// line for ynw 3.
				float lineX=bounds.X;
				if(axis.ynw == 1)
				{
					labelX=bounds.X - axis.ynp - groupOffset;
					leftSide=true;
					lineX=bounds.X;
				}
				else if(axis.ynw==2)
				{
					labelX=bounds.Right + groupOffset + axis.ynp;
					leftSide=false;
					lineX=bounds.Right;
				}
				else if(axis.ynw == 3)
				{
					if(reverseCross)
					{
						labelX=axisPosition + groupOffset + axis.ynp;
						leftSide=false;
					}
					else
					{
						labelX=axisPosition - groupOffset - axis.ynp;
						leftSide=true;
					}
					lineX = axisPosition;
				}
				// The first span starts on the same edge the tick loop started from: bottom
				// normally, top when reversed.
				float startY=0;
				if(!axis.IsPlotOrderReversed)
					startY=bounds.Bottom;
				else
					startY=bounds.Y;
				DrawSeriesLabels(context , groupLists , leftSide , axis, style , step , bounds, offset, lineX , labelX , startY);
			}
			#endregion
		}

		#region 画y坐标值类型序列
		/// <summary>
		/// Draws each group level as a column of labels turned 90 degrees, each centred on the run
		/// of leaf categories it covers, with a separator line from lineX to labelX at the start of
		/// each span. position walks along the axis one span at a time and resets to the start edge
		/// for each level; labelX then moves outward by the width of that level's last measured
		/// label plus offset.
		/// </summary>
		private static void DrawSeriesLabels(Graphics2.RenderContext context ,System.Collections.ArrayList[] groups ,bool leftSide, bgq.Axis axis ,ckl.LabelStyle style ,double step, System.Drawing.Rectangle bounds, float offset, float lineX, float labelX ,float position)
		{
			if(Config2.FeatureFlags.atbg(8576)) return;
			float initialY=position;
			for(int g=0; g<groups.Length; g++)
			{
				System.Drawing.Size size=new System.Drawing.Size(0,0);
				System.Collections.IList group=groups[g];
				for(int j=0; j<group.Count; j++)
				{
					cfk.ChartLabel label = (cfk.ChartLabel)group[j];
					// A label's span is its leaf-category count times step, e.g. 3 leaves at step
					// 100 cover 300 px.
					int leafCount=CountLeafItems(label);
					float span=(float)(leafCount * step);
					string text = App.Charts.Labels.DataLabelLayout.FormatValue(axis.GetChartArea().vmethod_2() , label.Tag() , label.Text() , label.IsVisible());
					size = TextMeasurement.TextMeasurer.MeasureRotatedText(axis.GetChartArea().imethod_0() , text , 90 , style.Font , new SizeF(bounds.Size.Width , bounds.Size.Height), alf.TextAlignment.Center , alf.TextAlignment.Center);
					// Columns left of the plot grow outward from labelX, so the box starts there;
					// columns on the right end at labelX.
					float x=leftSide? labelX : labelX - size.Width;
					float y;
					// Centres the label in its span, e.g. position 500, span 300, height 40 gives
					// y = 500 − 150 − 20 = 330 when not reversed.
					if(!axis.IsPlotOrderReversed)
						y=position - span/2 - size.Height/2;
					else
						y=position + span/2 - size.Height/2;
					System.Drawing.RectangleF rect = new System.Drawing.RectangleF(x, y , size.Width, size.Height);
					DrawRotatedText(context , System.Drawing.Rectangle.Round(rect), text , 90 , style.Font , style.FontColor , alf.TextAlignment.Center , alf.TextAlignment.Top);
					LineHelper.DrawLine(context , lineX , position , labelX, position , axis.GetAxisLine());

					//画刻度线，刻度文字与画坐标轴刻度文字是一样的，没有再做梳理。
					if(axis.MajorTickMark != bpl.TickMarkType.zff)//None==2
					{
						// Inner tick lines reach past the label column by offset plus its width,
						// toward the outer side.
						float tickEnd=leftSide?labelX + (offset + size.Width) : labelX - (offset + size.Width);
						DrawLabelTicks(context, label.Labels(), lineX , tickEnd , position , axis , step);
					}

					// Moves to the start of the next label's span, in the same direction as the
					// category ticks.
					if(axis.IsPlotOrderReversed)
						position += span;
					else
						position -= span;
				}
				LineHelper.DrawLine(context , lineX , position , labelX, position , axis.GetAxisLine());//下border
				position=initialY;
				// The next level sits farther out, past this column's width and one offset.
				labelX=leftSide ? labelX+size.Width+offset : labelX-size.Width-offset;
			}
		}
		#endregion

		#region 画刻度线
		/// <summary>
		/// Draws one horizontal line at the far end of each child label's span, accumulating
		/// leafCount*step from startY. E.g. children covering 1 and 2 leaves at step 100 from 500,
		/// not reversed, give lines at 400 and 200.
		/// </summary>
		private static void DrawLabelTicks(Graphics2.RenderContext context , aoc.DataPointList labels , float startX , float endX , float startY , bgq.Axis axis ,double step)
		{
			float y=startY;
			for(int i=0; i<labels.Count; i++)
			{
				cfk.ChartLabel label = (cfk.ChartLabel)(object)labels[i];
				int leafCount=CountLeafItems(label);
				float span=(float)(leafCount*step);
				if(!axis.IsPlotOrderReversed)
					y-=span;
				else
					y+=span;
				LineHelper.DrawLine(context , startX , y , endX , y , axis.GetAxisLine());
			}
		}
		#endregion
		
		#region 绘制纵坐标次刻度线
		/// <summary>
		/// Draws one minor tick at y, and only when atbg(8580) is true. Cross draws on both sides
		/// of axisPosition and None on neither. Inside defaults to the right and Outside to the
		/// left; reverseCross swaps the side, and yny on the axis returned by GetAxisOfKind swaps
		/// it again. Ticks are GetMinorTickLength pixels long.
		/// </summary>
		private static void DrawMinorTicks(Graphics2.RenderContext context, bgq.Axis axis , bool reverseCross,float axisPosition, float y, System.Drawing.Rectangle bounds)
		{
			if(Config2.FeatureFlags.atbg(8580))
			{
				bgq.Axis crossAxis=GetAxisOfKind(axis);
				bool drawRight=false;
				bool drawLeft=false;

				switch(axis.MinorTickMark)
				{
					case(bpl.TickMarkType.zfd)://Cross
						drawRight=true;
						drawLeft=true;
						break;
					case(bpl.TickMarkType.zff)://None
						break;
					case(bpl.TickMarkType.zfe)://Inside
						drawRight=true;
						if(reverseCross)
						{
							drawRight=false;
							drawLeft=true;
						}
						// With yny set, the side is the opposite of the one reverseCross alone
						// would pick.
						if(crossAxis.yny)
						{
							if(reverseCross)
							{
								drawRight=true;
								drawLeft=false;
							}
							else
							{
								drawRight=false;
								drawLeft=true;
							}
						}
					break;
					case(bpl.TickMarkType.zfg)://Outside
						drawLeft=true;
						if(reverseCross)
						{
							drawLeft=false;
							drawRight=true;
						}
						if(crossAxis.yny)
						{
							if(!reverseCross)
							{
								drawRight=true;
								drawLeft=false;
							}
							else
							{
								drawRight=false;
								drawLeft=true;
							}
						}
					break;
				}

				if(drawRight)
					LineHelper.DrawLine(context , axisPosition , y , axisPosition + axis.GetMinorTickLength() , y , axis.GetAxisLine());

				if(drawLeft)
					LineHelper.DrawLine(context , axisPosition - axis.GetMinorTickLength() , y , axisPosition , y , axis.GetAxisLine()); 
			}
		}
		#endregion

		#region 分类名称作为纵坐标标签
		/// <summary>
		/// Lays out integer axis values by unit distance instead of index: each value's label sits
		/// step times its GetUnitDifference from MinValue, major ticks advance by one MajorUnit per
		/// value, and a second walk in MinorUnit steps places minor ticks until it leaves the plot.
		/// </summary>
		private static void DrawValueAxis(Graphics2.RenderContext context ,bgq.Axis axis ,bool reverseCross, float axisPosition , System.Drawing.Rectangle bounds)
		{
			if(Config2.FeatureFlags.atbg(8584)) return;
			System.Collections.ArrayList values=axis.ynv;
			l.ChartArea area=axis.GetChartArea();
			LineHelper.DrawLine(context , axisPosition , bounds.Y , axisPosition , bounds.Bottom, axis.GetAxisLine());
			float labelX=0;
			// Only the label offset is used here, without tick lengths, unlike the index-based
			// layout.
			float offset=axis.GetTickLabelStyle().GetOffsetPixels();
			alf.TextAlignment alignment=alf.TextAlignment.Right;
			if(axis.ynw == 1)
				labelX=bounds.X - axis.ynp - offset;
			else if(axis.ynw == 2)
			{
				labelX=bounds.Right + offset;
				alignment=alf.TextAlignment.Left;
			}
			else if(axis.ynw == 3)
			{
				if(reverseCross)
				{
					labelX=axisPosition + offset;
					alignment=alf.TextAlignment.Left;
				}
				else
					labelX=axisPosition - offset - axis.ynp;
			}

			ckl.LabelStyle style=axis.GetTickLabelStyle();
			bool groupEnabled=false;
			System.Collections.ArrayList labels;
			System.Collections.ArrayList[] groupLists;
			if((int)axis.GetAxisType()==(int)aci.AxisOrientation.Category)
			{
				labels=area.GetSeriesCollection().GetFirstGroup();
				groupLists=area.GetSeriesCollection().GetGroupLists();
				groupEnabled=area.GetSeriesCollection().isPrimaryEnabled;
			}
			else
			{
				labels=area.GetSeriesCollection().GetSecondGroup();
				groupLists=area.GetSeriesCollection().GetSortedGroups();
				groupEnabled=area.GetSeriesCollection().isSecondaryEnabled;
			}

			// Group lists force linked mode, but source formatting is used only when the matching
			// enabled flag is also set.
			bool linked=false;
			if(style.LinkedSource && labels.Count >0)
				linked=true;
				
			if(groupLists!=null && groupLists.Length>0 && labels.Count > 0)
				linked=true;

			int divisions=0;
			// Both bounds are cut to int, since the unit helpers work on integer values.
			int maxValue=(int) axis.MaxValue;
			int minValue=(int) axis.MinValue;
			Units.DateUnit baseUnit = axis.BaseUnitScale;
			// Between-mode is read from the area's primary category axis, not from this axis. If
			// GetUnitDifference gives 10, on-tick mode yields 10 divisions and between mode 11.
			if(!area.GetPrimaryCategoryAxis().AxisBetweenCategories && !area.IsDataTableShown)
			{
				divisions=GetUnitDifference(baseUnit, maxValue , minValue , axis.GetChartArea().vmethod_0()) ;
				if(divisions==0)
					divisions=1;
			}
			else
				divisions=GetUnitDifference(baseUnit, maxValue, minValue, axis.GetChartArea().vmethod_0()) + 1;

			double step = (double)bounds.Height / (double)divisions;
			float tickStep=0;
			float labelY=0;
			float tickY=0;
			// tickY starts on the start edge and accumulates one major interval per value, so the
			// first value's tick lands one major unit in, not on the edge.
			if(axis.IsPlotOrderReversed)
				tickY=bounds.Y;
			else
				tickY=bounds.Y + bounds.Height;

			//绘制刻度线与刻度文字
			int i , value , units;
			float offsetY;
			for(i=0;i < values.Count; i++)
			{
				// Each ynv entry is parsed as an int from its string form; its unit distance from
				// minValue sets the label offset.
				value=int.Parse(axis.ynv[i].ToString());
				units=GetUnitDifference(baseUnit, value, minValue , axis.GetChartArea().vmethod_0());
				offsetY=(float)(step *units);
				// Pixel length of one major interval starting at this value: the units between
				// value and value plus MajorUnit, times step.
				tickStep = (float)(step *GetUnitDifference(baseUnit, AddDateUnits(axis.BaseUnitScale, axis.MajorUnitScale, (int)axis.MajorUnit , value, axis.GetChartArea().vmethod_0()), value , axis.GetChartArea().vmethod_0()));
				if(axis.AxisBetweenCategories || area.IsDataTableShown)
					offsetY += (float) (step /2);

				if(axis.IsPlotOrderReversed)
				{
					tickY += tickStep;
					labelY = bounds.Y + offsetY;
				}
				else
				{
					tickY -= tickStep;
					labelY = bounds.Y + bounds.Height - offsetY;
				}
				// Shifts up by half the label height so the box is centred on the value's
				// position.
				labelY -= axis.ynq/2f;
				if (axis.ynw != 0 && i % axis.TickLabelSpacing==0)
				{
					string text;
					System.Drawing.Color color=style.FontColor;
					if( linked && groupEnabled!=false )
					{
						string format="";
						bool visible=false;
						text = FormatCategoryLabel(axis, axis.ynv[i]);
						color=App.Charts.Labels.DataLabelLayout.GetColorForValue(axis.ynv[i], style.imethod_0(), color);
						// Uses the first source label whose ToAxisOrdinal matches this value; with
						// no match the plain formatted text and colour from above stay.
						foreach(cfk.ChartLabel label in labels)
						{
							if(Charting11.AxisScaleHelper.ToAxisOrdinal(label.Tag(), area.vmethod_0()) != System.Convert.ToInt32(axis.ynv[i]))
								continue;
							format=label.Text();
							visible=label.IsVisible();
							text= App.Charts.Labels.DataLabelLayout.FormatValue(axis.GetChartArea().vmethod_2(), axis.ynv[i],format, visible);
							color=App.Charts.Labels.DataLabelLayout.GetColorForValue(axis.ynv[i],format,color);
							break;
						}
					}
					else
					{
						text = FormatCategoryLabel(axis, axis.ynv[i]);
						color=App.Charts.Labels.DataLabelLayout.GetColorForValue(axis.ynv[i], style.imethod_0(), color);
					}
					System.Drawing.RectangleF labelRect = new System.Drawing.RectangleF(labelX, labelY , axis.ynp , axis.ynq);
					DrawRotatedText(context , System.Drawing.Rectangle.Round(labelRect), text , style.Rotation , style.Font , color , alignment , alf.TextAlignment.Center);
				}
				// Major ticks appear on every TickMarkSpacing-th value, only within bounds.
				if(i % axis.TickMarkSpacing == 0 && tickY >= bounds.Y && tickY <=bounds.Y + bounds.Height)
					DrawMajorTickMarks(context , axis , reverseCross , axisPosition , tickY);
			}

			//绘制纵坐标的次刻度线
			float position;
			if(axis.IsPlotOrderReversed)
				position=bounds.Y;
			else
				position=bounds.Y + bounds.Height;

			// Minor walk: previous advances by MinorUnit each pass; a step that lands exactly on
			// nextMajor is a major position, so no minor tick is drawn and nextMajor moves on.
			// E.g. min 0, major 5, minor 1: ticks at 1–4, skip 5, then 6–9.
			int previous=minValue;
			//确定第二个主刻度的数值
			int nextMajor=AddDateUnits(axis.BaseUnitScale, axis.MajorUnitScale, (int)axis.MajorUnit , minValue , axis.GetChartArea().vmethod_0());
			for(; ;)
			{
				bool isMinor=true;
				int current=AddDateUnits(axis.BaseUnitScale , axis.MinorUnitScale , (int)axis.MinorUnit , previous , axis.GetChartArea().vmethod_0());
				if(current==nextMajor)
				{
					isMinor=false;
					nextMajor=AddDateUnits(axis.BaseUnitScale , axis.MajorUnitScale , (int)axis.MajorUnit , nextMajor , axis.GetChartArea().vmethod_0());
				}
				//确定下一个主刻度的数值
				if(current>=nextMajor)
					nextMajor = AddDateUnits(axis.BaseUnitScale , axis.MajorUnitScale , (int)axis.MajorUnit , nextMajor ,axis.GetChartArea().vmethod_0());
				float span=(float)(step * GetUnitDifference(baseUnit, current, previous , axis.GetChartArea().vmethod_0()));
				if(axis.IsPlotOrderReversed)
					position += span;
				else
					position -= span;

				if(isMinor && position >= bounds.Y && position<=bounds.Y + bounds.Height)
					DrawMinorTicks(context , axis , reverseCross, axisPosition ,position , bounds);

				previous =current;

				//如果这个刻度已经超出文字区域就退出
				if(!(position >= bounds.Y) || position > bounds.Y + bounds.Height)
					break;
			}
		}
		#endregion

		/// <summary>
		///  paint the subordinate vertical axis
		/// </summary>
		/// <param name="context">render context</param>
		/// <param name="axis"> axis object</param>
		/// <param name="reverseCross">Reverse Cross Axis</param>
		/// <param name="axisPosition">position of the axis line</param>
		/// <param name="bounds">plot area bounds</param>
		/// <param name="series">series whose first point supplies the number format</param>
		internal static void DrawNumericAxis(Graphics2.RenderContext context, bgq.Axis axis ,bool reverseCross ,float axisPosition, System.Drawing.Rectangle bounds, age.ChartSeries series)
		{
			// Draws only when atbg(8588) is true. The axis runs horizontally at y = axisPosition;
			// labels go below the plot (ynw 1), above it (2) or beside axisPosition (3), and the
			// display-unit text frame is placed beyond the label row.
			if(Config2.FeatureFlags.atbg(8588))
			{
				if(ato.ChartMath.IsEmptyRectangle(bounds)) return;
				LineHelper.DrawLine(context , bounds.X , axisPosition , bounds.Right , axisPosition, axis.GetAxisLine());
				cob.ChartTextItem textItem=axis.GetDisplayUnit();
				float labelY=0;
				float offset=axis.GetTickLabelStyle().GetOffsetPixels();
				if(axis.ynw == 1)
				{
					labelY = bounds.Bottom + offset;
					// Below the plot, the display-unit frame starts just under the label row;
					// above it, the frame ends where the label row begins.
					textItem.GetFrame().yqb.Y = (int) (labelY + axis.ynq);
				}
				else if(axis.ynw == 2)
				{
					labelY = bounds.Y - offset - axis.ynq;
					textItem.GetFrame().yqb.Y = (int) labelY - textItem.GetFrame().yqb.Height;
				}
				else if(axis.ynw == 3)
				{
					if(reverseCross)
					{
						labelY = axisPosition - offset - axis.ynq;
						textItem.GetFrame().yqb.Y = (int) labelY - textItem.GetFrame().yqb.Height;
					}
					else
					{
						labelY=axisPosition + offset;
						textItem.GetFrame().yqb.Y = (int) (labelY + axis.ynq);
					}
				}
				// The display-unit text is right-aligned to the plot.
				textItem.GetFrame().yqb.X = bounds.Right - textItem.GetFrame().yqb.Width;

				ckl.LabelStyle style=axis.GetTickLabelStyle();
				// The first point of series supplies format and visibility; without a point,
				// linked mode stays off.
				acj.DataPoint firstPoint=series.GetPoints().GetPoint(0);
				string format = firstPoint != null ? firstPoint.imethod_10() : "";
				bool visible=firstPoint != null && firstPoint.imethod_12();
				bool linked=false;
				if(style.LinkedSource && firstPoint != null)
					linked=true;

				// On logarithmic axes, bounds and major unit pass through ToLogValue to match ynv,
				// and labels show Pow10 of each value.
				double maxValue = axis.IsLogarithmic ? ato.ChartMath.ToLogValue(axis.MaxValue) : axis.MaxValue;
				double minValue = axis.IsLogarithmic ? ato.ChartMath.ToLogValue(axis.MinValue) : axis.MinValue;
				double majorUnit = axis.IsLogarithmic ? ato.ChartMath.ToLogValue(axis.MajorUnit) : axis.MajorUnit;
					
                System.Collections.ArrayList values = axis.ynv;
				if(!axis.IsPlotOrderReversed)
				{
					for(int i=0; i<values.Count; i++)
					{
						double value = System.Convert.ToDouble(values[i]);
						double labelValue = axis.IsLogarithmic ? ato.ChartMath.Pow10(value) : value;
                        // A value is labelled and ticked only when the absolute SubtractDecimal of it and a
                        // neighbour equals majorUnit. From index 2 on, the neighbour is the
                        // previous value; indices 0 and 1 use the next one.
                        if (i - 1 > 0)
                        {
                            if (Math.Abs(ato.ChartMath.SubtractDecimal(value, Convert.ToDouble(values[i - 1]))) != majorUnit)
                                continue;
                        }
                        else if (i + 1 < values.Count && Math.Abs(ato.ChartMath.SubtractDecimal(value, Convert.ToDouble(values[i + 1]))) != majorUnit)
                            continue;
						// Linear position, e.g. min 0, max 100, width 500, value 20 gives bounds.X
						// + 100.
						float x=(float)(bounds.X + (value - minValue)/(maxValue-minValue)*bounds.Width);
						if(axis.ynw != 0)
						{
							string text="";
							System.Drawing.Color color = style.FontColor;
							// Non-logarithmic labels are multiplied by 10 to the display unit,
							// e.g. value 2.5 with unit 3 shows 2500.
							labelValue=axis.IsLogarithmic ? labelValue : labelValue*System.Math.Pow(10, (int) axis.GetDisplayUnit().GetUnit());
							if(linked)
							{
								text=App.Charts.Labels.DataLabelLayout.FormatValue(axis.GetChartArea().vmethod_2(),labelValue ,format ,visible);
								color=App.Charts.Labels.DataLabelLayout.GetColorForValue(labelValue,format ,color);
							}
							else
							{
								text = FormatCategoryLabel(axis, labelValue);
								color=App.Charts.Labels.DataLabelLayout.GetColorForValue(labelValue ,style.imethod_0() , color);
							}
							System.Drawing.RectangleF labelRect=new RectangleF(x-axis.ynp/2f , labelY , axis.ynp , axis.ynq);
							DrawRotatedText(context , System.Drawing.Rectangle.Round(labelRect) , text , style.Rotation , style.Font , color , alf.TextAlignment.Center , alf.TextAlignment.Center);
						}
						// The major tick is drawn for each value that passes the spacing check,
						// even when ynw is 0.
						DrawMajorTickMarks(context, axis ,reverseCross , x  , axisPosition , bounds);
					}
				}
				else
				{
					// Reversed order runs from the last value and measures x from max, e.g. value
					// 20 of 0–100 over 500 px sits at bounds.X + 400.
					for(int i=values.Count-1; i>=0; i--)
					{
						double value = System.Convert.ToDouble(values[i]);
						double labelValue = axis.IsLogarithmic ? ato.ChartMath.Pow10(value) : value;
                        if (i - 1 > 0)
                        {
                            if (Math.Abs(ato.ChartMath.SubtractDecimal(value, Convert.ToDouble(values[i - 1]))) != majorUnit)
                                continue;
                        }
                        else if (i + 1 < values.Count && Math.Abs(ato.ChartMath.SubtractDecimal(value, Convert.ToDouble(values[i + 1]))) != majorUnit)
                            continue;
                        float x = (float)(bounds.X + (maxValue - value) / (maxValue - minValue) * bounds.Width);
						if(axis.ynw != 0)
						{
							string text="";
							System.Drawing.Color color = style.FontColor;
							labelValue=axis.IsLogarithmic ? labelValue : labelValue*System.Math.Pow(10, (int) axis.GetDisplayUnit().GetUnit());
							if(linked)
							{
								text=App.Charts.Labels.DataLabelLayout.FormatValue(axis.GetChartArea().vmethod_2(), labelValue, format, visible);
								color=App.Charts.Labels.DataLabelLayout.GetColorForValue(labelValue , format , color);
							}
							else
							{
								text = FormatCategoryLabel(axis , labelValue);
								color=App.Charts.Labels.DataLabelLayout.GetColorForValue(labelValue ,style.imethod_0() , color);
							}
							System.Drawing.RectangleF labelRect = new System.Drawing.RectangleF(x-axis.ynp/2f , labelY , axis.ynp , axis.ynq);
							DrawRotatedText(context , System.Drawing.Rectangle.Round(labelRect), text , style.Rotation , style.Font , color , alf.TextAlignment.Center , alf.TextAlignment.Center);
						}
						DrawMajorTickMarks(context , axis ,reverseCross , x  , axisPosition , bounds);
					}
				}
				// Minor ticks span the full plot width; the display-unit text is drawn last.
				DrawMinorTickLines(context ,axis ,reverseCross , axisPosition ,bounds.X , bounds.Right, bounds);
				TextRendering.CellTextRenderer.DrawFormattedText(axis.GetChartArea() , textItem);
			}
		}
		#region 画标签为圆形
		/// <summary>
		/// Draws only when atbg(8592) is true, and returns when TickLabelPosition is zfg. It places
		/// one label per point of the longest series evenly around a circle of radius
		/// bounds.Width/2 + offset about the plot centre, then shifts each box by its measured size
		/// so it sits outside the circle.
		/// </summary>
		internal static void DrawRadialLabels(Graphics2.RenderContext context , App.Charting4.SeriesCollection seriesCollection , bgq.Axis axis , System.Drawing.Rectangle bounds)
		{
			if(Config2.FeatureFlags.atbg(8592))
			{
				if(ato.ChartMath.IsEmptyRectangle(bounds)) return;
				if( ( (axis.TickLabelPosition == boz.TickLabelPosition.zfg) ? 0 : 1) == 0) return;
				l.ChartArea area=axis.GetChartArea();
				ckl.LabelStyle style=axis.GetTickLabelStyle();
				seriesCollection.SeriesAt(0);
				System.Collections.ArrayList labels;
				if((int)axis.GetAxisType()==(int)aci.AxisOrientation.Category)
				{
					labels=area.GetSeriesCollection().GetFirstGroup();
					area.GetSeriesCollection().GetGroupLists();
				}
				else
				{
					labels=area.GetSeriesCollection().GetSecondGroup();
					area.GetSeriesCollection().GetSortedGroups();
				}
				float offset=axis.GetTickLabelStyle().GetOffsetPixels();
				int count=Charting11.AxisScaleHelper.GetMaxPointCount(seriesCollection.GetInnerList());
				// One full turn split evenly, e.g. 4 points give 90 degrees each.
				double angleStep=6.2831853071795862 / (double)count;
				double centerX=(double)bounds.X + (double)bounds.Width / 2;
				double centerY=(double)bounds.Y + (double)bounds.Height / 2;
				// The angle is lowered before each use, so the first label sits at the top (90
				// degrees) and the rest go clockwise: 90, 0, −90, −180 for 4 points.
				double angle= 2 * System.Math.PI / 4 + angleStep;
				double radius = bounds.Width/2;
				for(int i=0; i<count; i++)
				{
					angle -= angleStep;
					string text="";
					System.Drawing.Color color=style.FontColor;
					// ynp×ynq caps the size used when measuring each label.
					System.Drawing.SizeF maxSize = new System.Drawing.SizeF(axis.ynp , axis.ynq);
					if(style.LinkedSource && labels.Count > 0)
					{
						string format="";
						bool visible=false;
						format=(i<labels.Count)? (((cfk.ChartLabel)labels[i]).Text()):"";
						visible=(i<labels.Count)? (((cfk.ChartLabel)labels[i]).IsVisible()):false;
						text = App.Charts.Labels.DataLabelLayout.FormatValue( axis.GetChartArea().vmethod_2(), axis.ynv[i], format, visible);
						color=App.Charts.Labels.DataLabelLayout.GetColorForValue(axis.ynv[i], format, color);
					}
					else
					{
						text = FormatCategoryLabel(axis, axis.ynv[i]);
						color=App.Charts.Labels.DataLabelLayout.GetColorForValue(axis.ynv[i], style.imethod_0(), color);
					}
								
					System.Drawing.Font font = style.Font;
					int rotation=style.Rotation;
					System.Drawing.Size size = TextMeasurement.TextMeasurer.MeasureRotatedText(axis.GetChartArea().imethod_0(), text , rotation, font, maxSize , alf.TextAlignment.Center, alf.TextAlignment.Center);
					double x=(radius + offset)*System.Math.Cos(angle);
					double y=(radius + offset)*System.Math.Sin(angle);
					double degrees=angle/ System.Math.PI * 180;
					// Horizontal shift by angle band: at 90 degrees x moves left by half the width
					// (centred above); at 0 degrees it is unchanged (box to the right); from −135
					// to −225 the whole width (box to the left).
					if(degrees>=-135 && degrees<=-45)
						x=(float)(x+(degrees-(-45))*size.Width/90);
					else if(degrees<=-225 && degrees>=-270)
						x=(float)(x-((degrees-(-315))*size.Width/90));
					else if((degrees<=90 && degrees>=45))
						x=(float)(x-((degrees-45)*size.Width/90));
					else if((degrees<=-135 && degrees>=-225))
						x-=size.Width;

					// Vertical shift: at 0 degrees y rises by half the height so the box is
					// centred, and near the top it rises by the full height so the box clears the
					// circle.
					if(degrees>=-225 && degrees<=-135)
						y=(float)(y-(degrees-(-135))*size.Height/90);
					else if(degrees>=-45 && degrees<=45)
						y=(float)(y+(degrees+45)*size.Height/90);
					else if((degrees<=-225 && degrees>=-270) || (degrees<=90 && degrees>=45))
						y+=size.Height;
					x=centerX+x;
					// Screen Y grows downward, so the circle's y is subtracted from the centre.
					y=centerY-y;
					System.Drawing.Rectangle labelRect = new System.Drawing.Rectangle((int) x , (int) y ,size.Width ,size.Height);
					DrawRotatedText(context , labelRect, text, rotation , font , color ,alf.TextAlignment.Center , alf.TextAlignment.Center);
				}
			}
		}
		#endregion
	}
}
