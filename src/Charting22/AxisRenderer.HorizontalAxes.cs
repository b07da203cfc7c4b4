/*
 * Draws horizontal chart axes and a vertical category axis onto a render context: the axis line,
 * tick labels for the axis grid values, major and minor tick marks and, for category axes,
 * multi-level category labels. DrawCategoryAxis hands time-scale axes to DrawDateAxis, and
 * DrawVerticalCategoryAxis hands them to DrawCategoryAxisLabels. DrawValueAxisLabels places labels
 * by value instead of by category. Every drawing method reads its layout sizes, the labelOffset
 * placement code, the grid values in gridLines and the plot order from the Axis object. The label
 * and tick loops then step across the plot area by a pixel step derived from it. The tick helpers
 * share one direction rule built from the tick mark type, isOpposite and the cross axis, and each
 * method checks a feature flag before drawing.
 */
using System;
using System.Drawing;
using System.Collections;
namespace Charting22
{
	/// <summary>
	/// Provides method to render the Axis.
	/// </summary>
	internal partial struct AxisRenderer
	{
		/// <summary>
		/// Renders the Horizontal Axis.
		/// </summary>
		internal static void DrawCategoryAxis(Graphics2.RenderContext context, Charting18.Axis axis, bool isOpposite, float position, Rectangle plotArea, int categoryCount, bool flag)
		{
			// When this feature flag check returns true the method draws nothing, not even the
			// axis line.
			if(Config2.FeatureFlags.IsEnabled(10216))return;
			// An empty plot area also ends the method before any drawing.
			if(cok.MathHelper.IsEmpty(plotArea))return;
			// Time-scale category axes are spaced by date units rather than by category count, so
			// DrawDateAxis does the whole job.
			if(axis.CategoryType==Categories.AxisCategoryType.TimeScale)
			{
				DrawDateAxis(context, axis, isOpposite, position, plotArea);return;
			}
			// The axis line spans the full plot width at the given vertical position.
			axis.GetAxisLine().DrawLine(plotArea.X, position, plotArea.Right, position);
			float labelTop=0;
			alf.TextAlignment alignment=alf.TextAlignment.Top;
			float spacing=axis.GetTickLabels().GetSpacing();
			// With labels shown, the gap grows by both tick lengths so labels clear the tick
			// marks. The tick helpers draw major ticks GetMinTickIndex long and minor ones
			// GetMaxTickIndex long, so spacing 2 with ticks of 5 and 3 gives 10.
			if(axis.labelOffset!=0)spacing+=axis.GetMinTickIndex()+axis.GetMaxTickIndex();
			float anchorY=0;
			// labelOffset picks where labels go: 1 below the plot area, 2 above it, 3 beside the
			// axis line at position (above it when isOpposite). labelTop is the top of the label
			// box and anchorY the edge facing the axis. Labels above subtract the box height
			// layoutWidth and switch to Bottom alignment. Other values leave both at 0, and 0
			// means no tick labels are drawn.
			if(axis.labelOffset==1)
			{
				labelTop=plotArea.Bottom+spacing;anchorY=plotArea.Bottom+spacing;
			}
			else if(axis.labelOffset==2)
			{
				alignment=alf.TextAlignment.Bottom;labelTop=plotArea.Y-spacing-axis.layoutWidth;anchorY=plotArea.Y-spacing;
			}
			else if(axis.labelOffset==3)
			{
				if(isOpposite)
				{
					labelTop=position-spacing-axis.layoutWidth;anchorY=position-spacing;alignment=alf.TextAlignment.Bottom;
				}
				else
				{
					labelTop=position+spacing;anchorY=position+spacing;
				}
			}

			ChartModel2.ChartArea chartArea=axis.GetScaleInfo();
			chartArea.GetCategoryData();
			bpo.LabelStyle tickLabels=axis.GetTickLabels();
			ArrayList labels;ArrayList[] levels;
			// Category orientation reads the primary labels and levels; any other orientation
			// reads the secondary ones.
			if(axis.GetAxisType()==aci.AxisOrientation.Category)
			{
				labels=chartArea.GetCategoryData().GetPrimaryLabels();levels=chartArea.GetCategoryData().GetPrimaryLevels();
			}
			else
			{
				labels=chartArea.GetCategoryData().GetSecondaryLabels();levels=chartArea.GetCategoryData().GetSecondaryLevels();
			}
			// hasLabels turns false when tick label spacing is set by hand (above 0) and the first
			// label value is null or empty; tick labels are then skipped while tick marks are
			// still drawn.
			Charting.LabelItems.LabelItem firstItem=null;bool hasLabels=true;
			if(labels!=null&&labels.Count>0)
			{
				firstItem=(Charting.LabelItems.LabelItem)labels[0];
				if(!axis.IsTickLabelSpacingAuto()&& axis.TickLabelSpacing>0)
				{
					if(firstItem.GetValue()==null||firstItem.GetValue().Equals(""))hasLabels=false;
				}
					
			}
			// Linked labels format each grid value using the matching label item's text as the
			// format and its visibility flag; multi-level labels force this mode even when the
			// style is not linked to its source.
			bool linked=false;
			if(tickLabels.LinkedSource&& labels.Count>0)linked=true;
			if(levels!=null&&levels.Length>0 && labels.Count>0)linked=true;
			int divisions=0;
			int total=categoryCount;
			// For a rendered axis the category total comes from MaxValue truncated to an int, not
			// from categoryCount.
			if(axis.isRendered)total=(int)axis.MaxValue;
			// When the axis crosses on categories and no data table is shown, categories sit on
			// tick lines, so n categories span n-1 intervals: 5 categories on 400 px give 4
			// divisions and a 100 px step. One category still gets one division rather than zero;
			// otherwise each category gets its own cell of width/n.
			if(!axis.AxisBetweenCategories && !chartArea.IsDataTableShown)
			{
				divisions=total-1;
				if(divisions==0)divisions=1;
			}
			else divisions=total;
			double step=(double)plotArea.Width/(double)divisions;
			// The measuring box for each label is layoutHeight wide and layoutWidth high, matching
			// the label rectangle built below.
			SizeF labelSize=new SizeF(axis.layoutHeight,axis.layoutWidth);
			float lastMajor=-1;float lastMinor=-1;
			for(int i=0;i<total;i++)
			{
				// Between categories, offset stays (i+1)*step, so cellX is the left edge of cell
				// i. Otherwise half a step is taken off, so cellX+step/2 lands on tick line i.
				// With X 0, step 100 and i 2, the label centre is 250 between categories and 200
				// on them.
				double offset=(i+1)*step;
				if(!axis.AxisBetweenCategories && !axis.GetScaleInfo().IsDataTableShown)offset-=step/2;
				float tickX,cellX,centerX;
				// Unreversed, tickX is the right boundary of cell i and centerX the middle of cell
				// i; reversed, both are mirrored from the right edge, so width 400, step 100 and i
				// 0 give tickX 300.
				if(!axis.IsPlotOrderReversed)
				{
					tickX=(float)(plotArea.X+(i+1)*step);
					cellX=(float)(plotArea.X+offset-step);
					centerX=(float)(plotArea.X+(i+1)*step-step/2);
				}
				else
				{
					tickX=(float)(plotArea.X+plotArea.Width-(i+1)*step);
					cellX=(float)(plotArea.X+plotArea.Width-offset);
					centerX=(float)(plotArea.X+plotArea.Width-(i+1)*step+step/2);
				}
				if(axis.labelOffset!=0)
				{
					// Only every TickLabelSpacing-th category gets a label, and only while a grid
					// value exists for it; spacing 2 labels categories 0, 2 and 4.
					if(i%axis.TickLabelSpacing==0 && i<axis.gridLines.Count)
					{
						if(hasLabels)
						{
							string text="";Color color=tickLabels.FontColor;
							string format;bool visible;
							// Unlinked text comes from FormatAxisLabel; the color starts as the
							// font color and passes through GetLabelColor with the value and the
							// style's number format.
							if(!linked)
							{
								text=FormatAxisLabel(axis,axis.gridLines[i]);
								color=Charting.Labels3.DataLabelRenderer.GetLabelColor(axis.gridLines[i],tickLabels.GetNumberFormat(),color);
							}
							else
							{
								format="";visible=false;
								// A category past the end of the label list gets an empty format
								// and is marked not visible.
								format=i<labels.Count?((Charting.LabelItems.LabelItem)labels[i]).GetText():"";
								visible=i<labels.Count?((Charting.LabelItems.LabelItem)labels[i]).GetVisible():false;
								text=Charting.Labels3.DataLabelRenderer.FormatLabelValue(chartArea.GetWorkbook(),axis.gridLines[i],format,visible);
								color=Charting.Labels3.DataLabelRenderer.GetLabelColor(axis.gridLines[i],format,color);
							}
							// The label box is at most layoutWidth high and shrinks to the
							// measured height of the rotated text when that is smaller.
							float height=axis.layoutWidth;
							Size measured=ced.TextMeasurer.MeasureRotated(context,text,tickLabels.Rotation,tickLabels.Font,labelSize,alf.TextAlignment.Center,alf.TextAlignment.Center);
							if(measured.Height<axis.layoutWidth)height=measured.Height;
							// The box is layoutHeight wide and centred on cellX+step/2, the same
							// centre worked out through offset.
							RectangleF rect=new RectangleF((float)(cellX+step/2-axis.layoutHeight/2f),labelTop,axis.layoutHeight,height);
							// Angled labels, meaning any rotation other than 0, 90 and -90, are
							// drawn by DrawWrappedLabel around the point (centerX, anchorY)
							// instead of inside a box.
							if(tickLabels.Rotation!=0 && tickLabels.Rotation!=90 && tickLabels.Rotation!=-90)
							{
								DrawWrappedLabel(chartArea.GetRenderContext(),text,new PointF(centerX,anchorY),new SizeF(axis.layoutHeight,height),tickLabels.Rotation,tickLabels.Font,color,axis.GetFormat());
							}
							else
							{
								alf.TextAlignment hAlign=alf.TextAlignment.Center;alf.TextAlignment vAlign=alf.TextAlignment.Center;
								if(tickLabels.Rotation!=90 && tickLabels.Rotation!=-90)
								{
									DrawRotatedTextTrimmed(context,Rectangle.Round(rect),text,tickLabels.Rotation,tickLabels.Font,color,hAlign,vAlign);
								}
								else
								{
									// For vertical text the box is rebuilt from the rotated size,
									// centred on the same x; textSize is measured with width and
									// height swapped, so its Width is the text length along the
									// line.
									Size rotatedSize=ced.TextMeasurer.MeasureRotated(context,text,tickLabels.Rotation,tickLabels.Font,rect.Size,hAlign,vAlign);
									SizeF textSize=ced.TextMeasurer.MeasureString(context,text,tickLabels.Font,new SizeF(rect.Height,rect.Width));
									RectangleF textRect=new RectangleF((float)(cellX+step/2-rotatedSize.Width/2),
										labelTop,rotatedSize.Width,rotatedSize.Height);
									// The box moves up by half of how much the rotated height
									// exceeds that text length.
									textRect.Y-=(rotatedSize.Height-textSize.Width)/2;
									// A box narrower than the rotated height is set to one text
									// line height plus 1 px wide.
									if(textRect.Width<rotatedSize.Height)textRect.Width=textSize.Height+1;
									DrawRotatedTextTrimmed(context,Rectangle.Round(textRect),text,tickLabels.Rotation,tickLabels.Font,color,hAlign,vAlign);
								}
							}
						}
					}
				}
				// The loop's major ticks sit on the boundary after each category, so the starting
				// edge (left, or right when reversed) gets its major tick here. A minor tick is
				// tried half a major interval before it under a strict inside-the-plot test.
				if(i==0)
				{
					float startX;
					if(!axis.IsPlotOrderReversed)startX=plotArea.X;
					else startX=plotArea.Right;
					if(startX>=plotArea.X && startX<=plotArea.X+plotArea.Width)
						DrawMajorTickMarks(context,axis,isOpposite,startX,position,plotArea);
					float minorX=startX;
					if(!axis.IsPlotOrderReversed)
						minorX-=(float)(step*axis.TickMarkSpacing/2);
					else minorX+=(float)(step*axis.TickMarkSpacing/2);
					if(minorX>plotArea.X && minorX<plotArea.X+plotArea.Width)
						DrawMinorTickMarks(context,axis,isOpposite,minorX,position,plotArea);

				}
				// Major ticks fall after every TickMarkSpacing-th category, so spacing 2 draws
				// them at i 1 and 3. A tick within half the axis line width of the last major tick
				// is not drawn again.
				if((i+1)%axis.TickMarkSpacing==0)
				{
					if(tickX>=plotArea.X && tickX<=plotArea.X+plotArea.Width && Math.Abs(lastMajor-tickX)>axis.GetAxisLine().GetWidth()/2)
					{
						DrawMajorTickMarks(context,axis,isOpposite,tickX,position,plotArea);lastMajor=tickX;
					}
					// The minor tick sits half a major interval back toward the start, midway
					// between this major tick and the previous one: step 100, spacing 2 and tickX
					// 200 put it at 100.
					float minorTickX=tickX;
					if(!axis.IsPlotOrderReversed)
						minorTickX-=(float)(step*axis.TickMarkSpacing/2);
					else minorTickX+=(float)(step*axis.TickMarkSpacing/2);
					if(minorTickX>plotArea.X && minorTickX<plotArea.X+plotArea.Width && Math.Abs(lastMinor-minorTickX)>axis.GetAxisLine().GetWidth()/2)
					{
						DrawMinorTickMarks(context,axis,isOpposite,minorTickX,position,plotArea);lastMinor=minorTickX;
					}
				}

			}

			// Multi-level category labels are drawn after the tick loop, pushed out by one spacing
			// per level plus one; 2 levels with spacing 10 give 30.
			if(levels!=null &&levels.Length>0&&labels.Count>0 &&axis.labelOffset!=0)
			{
				float levelOffset=(levels.Length+1)*spacing;
				IList firstLevel=levels[0];
				// Only the first item of the first level is measured, unrotated; its height pulls
				// the labels back toward the axis line when they sit beside it.
				Charting.LabelItems.LabelItem item=(Charting.LabelItems.LabelItem)firstLevel[0];
				string levelText=Charting.Labels3.DataLabelRenderer.FormatLabelValue(chartArea.GetWorkbook(),item.GetValue(),item.GetText(),item.GetVisible());
				Size levelSize=ced.TextMeasurer.Measure(axis.GetScaleInfo().GetRenderContext(),levelText,0,tickLabels.Font,plotArea.Size,alf.TextAlignment.Center,alf.TextAlignment.Center);
				float baseline=0f;
				bool above=true;
				// Each placement sets labelTop beyond the tick labels by levelOffset plus layoutY,
				// the baseline edge the levels hang from, and whether they grow upward; the
				// alignment from the first placement block is reused.
				if(axis.labelOffset==1)
				{
					labelTop=plotArea.Bottom+levelOffset+axis.layoutY;
					baseline=plotArea.Bottom;above=false;
				}
				else if(axis.labelOffset==2)
				{
					labelTop=plotArea.Y-levelOffset-axis.layoutY;
					baseline=plotArea.Y;above=true;
				}
				else if(axis.labelOffset==3)
				{
					if(isOpposite)
					{
						labelTop=position-levelOffset-axis.layoutY+levelSize.Height;
						above=true;
					}
					else
					{
						labelTop=position+levelOffset+axis.layoutY-levelSize.Height;
						above=false;
					}
					baseline=position;
				}
				float levelStartX;
				if(!axis.IsPlotOrderReversed)
					levelStartX=plotArea.X;
				else levelStartX=plotArea.Right;
					
				// Level labels start from the left edge, or the right edge when plot order is
				// reversed, and use the same per-category step as the tick loop.
				DrawSeriesLabels(context,levels,levelStartX,labelTop,
					spacing,above,axis,step,tickLabels,
					alignment,baseline,plotArea,flag);

			}
		}

		/// <summary>
		/// Draws one major tick of length GetMinTickIndex at (x, y), and only when the feature flag
		/// check returns true.
		/// </summary>
		private static void DrawMajorTickMarks(Graphics2.RenderContext context, Charting18.Axis axis,bool isOpposite,
			float x, float y, Rectangle plotArea)
		{
			if(Config2.FeatureFlags.IsEnabled(10220))
			{
				// Cross draws both ways. Inside draws toward smaller y, or larger y when
				// isOpposite, and Outside does the reverse. When the axis from
				// SelectAxisByPosition has isCrossTypeChanged set, Inside and Outside flip; None
				// or any other type draws nothing.
				Charting18.Axis crossAxis=SelectAxisByPosition(axis);
				bool drawUp=false;
				bool drawDown=false;
				switch(axis.MajorTickMark)
				{
					case bpl.TickMarkType.Cross:
						drawUp=true;drawDown=true;break;
					case bpl.TickMarkType.Inside:
						drawUp=true;
						if(isOpposite){drawUp=false;drawDown=true;}
						if(crossAxis.isCrossTypeChanged)
						{
							if(isOpposite){drawUp=true;drawDown=false;}
							else
							{
								drawUp=false;drawDown=true;
							}
						}
						break;
					case bpl.TickMarkType.Outside:
						drawDown=true;
						if(isOpposite){drawDown=false;drawUp=true;}
						if(crossAxis.isCrossTypeChanged)
						{
							if(!isOpposite){drawUp=true;drawDown=false;}
							else
							{
								drawUp=false;drawDown=true;
							}
						}
						break;
				}
				// Up means toward smaller y, the same direction as plotArea.Y from
				// plotArea.Bottom.
				if(drawUp)axis.GetAxisLine().DrawLine(x,y-axis.GetMinTickIndex(),x,y);
				if(drawDown)axis.GetAxisLine().DrawLine(x,y,x,y+axis.GetMinTickIndex());
			}
		}

		/// <summary>
		/// Draws one minor tick of length GetMaxTickIndex at (x, y) with the same direction rules
		/// as DrawMajorTickMarks; here a true flag check ends the method instead.
		/// </summary>
		private static void DrawMinorTickMarks(Graphics2.RenderContext context, Charting18.Axis axis,bool isOpposite,
			float x, float y, Rectangle plotArea)
		{
			if(Config2.FeatureFlags.IsEnabled(10224))return;
			Charting18.Axis crossAxis=SelectAxisByPosition(axis);
			bool drawUp=false;
			bool drawDown=false;
			switch(axis.MinorTickMark)
			{
				case bpl.TickMarkType.Cross:
					drawUp=true;drawDown=true;break;
				case bpl.TickMarkType.Inside:
					drawUp=true;
					if(isOpposite){drawUp=false;drawDown=true;}
					if(crossAxis.isCrossTypeChanged)
					{
						if(isOpposite){drawUp=true;drawDown=false;}
						else
						{
							drawUp=false;drawDown=true;
						}
					}
					break;
				case bpl.TickMarkType.Outside:
					drawDown=true;
					if(isOpposite){drawDown=false;drawUp=true;}
					if(crossAxis.isCrossTypeChanged)
					{
						if(!isOpposite){drawUp=true;drawDown=false;}
						else
						{
							drawUp=false;drawDown=true;
						}
					}
					break;
			}
			if(drawUp)axis.GetAxisLine().DrawLine(x,y-axis.GetMaxTickIndex(),x,y);
			if(drawDown)axis.GetAxisLine().DrawLine(x,y,x,y+axis.GetMaxTickIndex());

		}

		/// <summary>
		/// Positions on this axis are counts of base date units from MinValue, not category
		/// indexes.
		/// </summary>
		private static void DrawDateAxis(Graphics2.RenderContext context, Charting18.Axis axis,bool isOpposite,
			float position, Rectangle plotArea)
		{
			if(Config2.FeatureFlags.IsEnabled(10228))return;
			ArrayList values=axis.gridLines;
			ChartModel2.ChartArea chartArea=axis.GetScaleInfo();
			axis.GetAxisLine().DrawLine(plotArea.X,position,plotArea.Right,position); 
			float labelTop=0;
			float spacing=axis.GetTickLabels().GetSpacing();
			// Only the major tick length is added to the label gap here.
			if(axis.labelOffset!=0)
				spacing+=axis.GetMinTickIndex();
			float anchorY=0;
			// The placement codes match DrawCategoryAxis, but no text alignment is tracked.
			if(axis.labelOffset==1)
			{
				labelTop=plotArea.Bottom+spacing;anchorY=plotArea.Bottom+spacing;
			}
			else if(axis.labelOffset==2)
			{
				labelTop=plotArea.Y-spacing-axis.layoutWidth;anchorY=plotArea.Y-spacing;
			}
			else if(axis.labelOffset==3)
			{
				if(isOpposite)
				{
					labelTop=position-spacing-axis.layoutWidth;anchorY=position-spacing;
				}
				else
				{
					labelTop=position+spacing;anchorY=position+spacing;
				}
			}
			bpo.LabelStyle tickLabels=axis.GetTickLabels();
			ArrayList labels;ArrayList[] levels;
			if(axis.GetAxisType()==aci.AxisOrientation.Category)
			{
				labels=chartArea.GetCategoryData().GetPrimaryLabels();levels=chartArea.GetCategoryData().GetPrimaryLevels();
			}
			else
			{
				labels=chartArea.GetCategoryData().GetSecondaryLabels();levels=chartArea.GetCategoryData().GetSecondaryLevels();
			}
			bool linked=false;
			if(tickLabels.LinkedSource && labels.Count>0)linked=true;
			if(levels!=null && levels.Length>0 && labels.Count>0)linked=true;
			int divisions=0;
			int maxValue=(int)axis.MaxValue;
			int minValue=(int)axis.MinValue;
			Units.DateUnit baseUnit=axis.BaseUnitScale;
			// The base units from MinValue to MaxValue give the divisions. Between categories or
			// with a data table, one more cell is added so the last date has its own cell. A span
			// of 30 units gives 30 or 31 divisions, and zero units on the crossing layout gives 1.
			if(!chartArea.GetCategoryAxis().AxisBetweenCategories && !chartArea.IsDataTableShown )
			{
				divisions=CountUnitsBetween(baseUnit,maxValue,minValue,axis.GetScaleInfo().IsDate1904());
				if(divisions==0)divisions=1;
			}
			else divisions=CountUnitsBetween(baseUnit,maxValue,minValue,axis.GetScaleInfo().IsDate1904())+1;
			double step=(double)plotArea.Width/(double)divisions;
			// tickX starts at the starting edge and moves one major interval per grid value,
			// marking the boundary after each value.
			float majorWidth=0f;float labelX=0f;float anchorX=0f;float tickX=0f;
			if(axis.IsPlotOrderReversed)
				tickX=plotArea.X+plotArea.Width;
			else tickX=plotArea.X;
			SizeF labelSize=new SizeF(axis.layoutX,axis.layoutWidth);
			for(int i=0;i<values.Count;i++)
			{
				// Each grid value is taken as an int; units is its distance from MinValue in base
				// units.
				int value=Convert.ToInt32(axis.gridLines[i]);
				int units=CountUnitsBetween(baseUnit,value,minValue,axis.GetScaleInfo().IsDate1904());
				float offset=(float)(step*units);
				// majorWidth is the pixel width of one major unit starting at this value, counted
				// in base units, so it can differ between values; step 10 with a major unit of 7
				// base units gives 70.
				majorWidth=(float)(step*CountUnitsBetween(baseUnit,AddUnits(axis.BaseUnitScale,axis.MajorUnitScale,(int)axis.MajorUnit,value,axis.GetScaleInfo().IsDate1904()),value,axis.GetScaleInfo().IsDate1904()));
				// Between categories, or with a data table, labels are centred in their cell by
				// half a step.
				if(axis.AxisBetweenCategories || chartArea.IsDataTableShown)
					offset+=(float)(step/2);
				if(axis.IsPlotOrderReversed)
				{
					labelX=plotArea.X+plotArea.Width-offset;anchorX=labelX;tickX-=majorWidth;
				}
				else
				{
					labelX=plotArea.X+offset;anchorX=labelX;tickX+=majorWidth;
				}
				if(axis.labelOffset!=0)
				{
					// Labels go on every TickLabelSpacing-th grid value; vertical text gets no
					// special box here.
					if(i%axis.TickLabelSpacing==0)
					{
						string text="";Color color=tickLabels.FontColor;
						if(!linked)
						{
							text=FormatAxisLabel(axis,axis.gridLines[i]);
							color=Charting.Labels3.DataLabelRenderer.GetLabelColor(axis.gridLines[i],tickLabels.GetNumberFormat(),color);
						}
						else
						{
							string format="";
							bool visible=false;
							format=i<labels.Count?((Charting.LabelItems.LabelItem)labels[i]).GetText():"";
							visible=i<labels.Count?((Charting.LabelItems.LabelItem)labels[i]).GetVisible():false;
							text=Charting.Labels3.DataLabelRenderer.FormatLabelValue(chartArea.GetWorkbook(),axis.gridLines[i],
								format,visible);
							color=Charting.Labels3.DataLabelRenderer.GetLabelColor(axis.gridLines[i],format,color);
						}
						float height=axis.layoutWidth;
						Size measured=ced.TextMeasurer.MeasureRotated(context,text,tickLabels.Rotation,
							tickLabels.Font,labelSize,alf.TextAlignment.Center,alf.TextAlignment.Center);
						if(measured.Height<axis.layoutWidth)height=measured.Height;
						// The box is layoutX wide and centred on labelX.
						RectangleF rect=new RectangleF((float)(labelX-axis.layoutX/2f),labelTop,axis.layoutX,height);
						if(tickLabels.Rotation!=0&&tickLabels.Rotation!=90&&tickLabels.Rotation!=-90)
						{
							DrawWrappedLabel(context,text,new PointF(anchorX,anchorY),
								new SizeF(axis.layoutX,height),
								tickLabels.Rotation,tickLabels.Font,color,axis.GetFormat());
						}
						else
						{
							DrawRotatedTextTrimmed(context,Rectangle.Round(rect),text,tickLabels.Rotation,tickLabels.Font,color,alf.TextAlignment.Center,alf.TextAlignment.Center);
						}
					
					}
					
				}
				// Major ticks go on every TickMarkSpacing-th grid value counted from the first, at
				// tickX after it has been advanced, and only inside the plot width.
				if(i%axis.TickMarkSpacing==0  && tickX>=plotArea.X && tickX<=plotArea.X+plotArea.Width)
				{
					DrawMajorTickMarks(context,axis,isOpposite,tickX,position,plotArea);
				}
				
			}
			// Minor ticks are walked on their own from the starting edge, one minor unit at a time
			// from MinValue, while nextMajor tracks the next major boundary.
			float x;
			if(axis.IsPlotOrderReversed)x=plotArea.X+plotArea.Width;
			else x=plotArea.X;
			int current=minValue;
			int nextMajor=AddUnits(axis.BaseUnitScale,axis.MajorUnitScale,(int)axis.MajorUnit,minValue,axis.GetScaleInfo().IsDate1904());
			while(true)
			{
				bool drawTick=true;
				int next=AddUnits(axis.BaseUnitScale,axis.MinorUnitScale,(int)axis.MinorUnit,current,axis.GetScaleInfo().IsDate1904());
				// A minor step landing exactly on a major boundary is not drawn, leaving that spot
				// to the major ticks; with major 7, minor 1 and step 10 px, the mark at 70 px is
				// skipped.
				if(next==nextMajor)
				{
					drawTick=false;
					nextMajor=AddUnits(axis.BaseUnitScale,axis.MajorUnitScale,(int)axis.MajorUnit,nextMajor,axis.GetScaleInfo().IsDate1904());
				}
				// A step that passes the boundary without landing on it moves nextMajor on by one
				// major unit.
				if(next>=nextMajor)
					nextMajor=AddUnits(axis.BaseUnitScale,axis.MajorUnitScale,(int)axis.MajorUnit,nextMajor,axis.GetScaleInfo().IsDate1904());
				// x moves by the pixel width of the base units between current and next, leftward
				// when reversed.
				float delta=(float)(step*CountUnitsBetween(baseUnit,next,current,axis.GetScaleInfo().IsDate1904()));
				if(axis.IsPlotOrderReversed)x-=delta;
				else x+=delta;
				if(drawTick && x>=plotArea.X && x<=plotArea.X+plotArea.Width)
					DrawMinorTickMarks(context,axis,isOpposite,x,position,plotArea);
				current=next;
				// The walk ends once x leaves the plot width; a mark exactly on an edge is still
				// drawn.
				if(!(x>=plotArea.X))return;
				if(!(x<=plotArea.X+plotArea.Width))return;
			}
		}

		/// <summary>
		/// Renders the Value Axis.
		/// </summary>
		internal static void DrawValueAxisLabels(Graphics2.RenderContext context, Charting18.Axis axis, bool isOpposite,
			float position, Rectangle plotArea, SeriesModel.Series2 series)
		{
			// A true flag check or an empty plot area ends the method before drawing.
			if(Config2.FeatureFlags.IsEnabled(10232))return;
			if(cok.MathHelper.IsEmpty(plotArea))return;
			Stacking.ChartType chartType=series.GetChartType();
			ChartModel2.ChartArea chartArea=axis.GetScaleInfo();
			bpo.LabelStyle tickLabels=axis.GetTickLabels();
			// The number format and the linked state come from the series' first point; without a
			// point the format is empty and labels are not linked.
			DataPoints2.DataPoint point=series.GetPoints().GetPoint(0);
			string format=point!=null?point.GetNumberFormat():"";
			bool isVisible=point!=null&&point.IsLinkedToSource();
			bool useSource=false;
			if(tickLabels.LinkedSource &&point!=null)useSource=true;
			axis.GetAxisLine().DrawLine(plotArea.X,position,plotArea.Right,position);
			// layout is the display unit label; its bounds are set here and it is drawn last,
			// after all ticks.
			aox.LabelLayout layout=axis.GetDisplayUnit();
			float labelTop=0f;
			// Label room next to the axis is twice the major tick length.
			float tickLength=2*axis.GetMinTickIndex();
			float halfWidth=axis.layoutX/2;
			// Placement 1 puts labels under the plot bottom past the ticks, with the display unit
			// label layoutY below them. Placement 2 puts labels above the plot, with that label
			// raised by its own height over the band. Placement 3 repeats this split at the axis
			// line on isOpposite.
			if(axis.labelOffset==1)
			{
				labelTop=plotArea.Bottom;
				labelTop+=tickLength;
				layout.GetLabel().bounds.Y=(int)(labelTop+axis.layoutY);
			}
			else if(axis.labelOffset==2)
			{
				labelTop=plotArea.Y-axis.layoutY;
				layout.GetLabel().bounds.Y=(int)labelTop-layout.GetLabel().Height;
			}
			else if(axis.labelOffset==3)
			{
				if(isOpposite)
				{
					labelTop=position-axis.layoutY;
					layout.GetLabel().bounds.Y=(int)labelTop-layout.GetLabel().Height;
				}
				else
				{
					labelTop=position;
					labelTop+=tickLength;
					layout.GetLabel().bounds.Y=(int)(labelTop+axis.layoutY);
				}
			}
			// The display unit label is right-aligned to the plot area's right edge.
			layout.GetLabel().bounds.X=plotArea.Right-layout.GetLabel().bounds.Width;
			if(!axis.IsPlotOrderReversed)
			{
				for(int i=0;i<axis.gridLines.Count;i++)
				{
					double value=(double)axis.gridLines[i];
					bool isMajor=true;
					// A grid value is major when its gap to a neighbour equals MajorUnit rounded
					// to the larger decimal count of the two. Indexes 2 and up compare with the
					// previous value, 0 and 1 with the next, and a lone grid value stays major.
					// Values 0, 20, 40, 45 with MajorUnit 20 skip 45, whose gap is 5.
					if(i-1>0)
					{
						int decimals=cok.MathHelper.GetMaxDecimals(new double[]{value,(double)axis.gridLines[i-1]});
						isMajor=Math.Abs(cok.MathHelper.Subtract(value,(double)axis.gridLines[i-1]))==
							cok.MathHelper.Round(axis.MajorUnit,decimals);
					}
					else if(i+1<axis.gridLines.Count)
					{
						int decimals=cok.MathHelper.GetMaxDecimals(new double[]{value,(double)axis.gridLines[i+1]});
						isMajor=Math.Abs(cok.MathHelper.Subtract(value,(double)axis.gridLines[i+1]))==
							cok.MathHelper.Round(axis.MajorUnit,decimals);
					}
					// Non-major values get neither a label nor a tick.
					if(!isMajor)continue;
					// Linear mapping from MinValue: range 0 to 100, width 400 and value 25 give x
					// = X + 100.
					float x=(float)(plotArea.X+((value-axis.MinValue)/(axis.MaxValue-axis.MinValue)*plotArea.Width));
					if(axis.labelOffset!=0)
					{	
						// For date-scale chart types the value is divided by 100 and the format is
						// replaced by a string from FeatureFlags.GetString, which stays in force
						// for later values.
						if(Charting6.AxisHelper.IsDateScaleType(chartType))
						{
							value=value/100;	
							format=Config2.FeatureFlags.GetString(244988);
						}
						string text="";
						Color color=tickLabels.FontColor;
						// The value is scaled by 10 to the display unit power before formatting; a
						// power of 2 turns 5 into 500.
						value*=Math.Pow(10,(int)axis.GetDisplayUnit().GetPower());
						if(useSource)
						{
							text=Charting.Labels3.DataLabelRenderer.FormatLabelValue(chartArea.GetWorkbook(),value,format,isVisible);
							color=Charting.Labels3.DataLabelRenderer.GetLabelColor(value,format,color);
						}
						else
						{
							text=FormatAxisLabel(axis,value);
							color=Charting.Labels3.DataLabelRenderer.GetLabelColor(value,tickLabels.GetNumberFormat(),color);
						}
						// The box is layoutX wide, centred on x, and layoutY less the tick room
						// high.
						RectangleF rect=new RectangleF(x-halfWidth,
								labelTop,
								axis.layoutX,
								axis.layoutY-tickLength);
						DrawRotatedText(context,Rectangle.Round(rect),text,
							tickLabels.Rotation,tickLabels.Font,color,alf.TextAlignment.Center,alf.TextAlignment.Center);
					}
					// The major tick is drawn at x even when labels are hidden.
					DrawMajorTickMarks(context,axis,isOpposite,x,position,plotArea);
				}
			}
			else
			{
				// Reversed order walks the grid from the end and maps from MaxValue, so value 25
				// on 0 to 100 over 400 px lands at X + 300; the rest matches the unreversed loop.
				for(int i=axis.gridLines.Count-1;i>=0;i--)
				{
					double value=(double)axis.gridLines[i];
					bool isMajor=true;
					if(i-1>0)
					{
						int decimals=cok.MathHelper.GetMaxDecimals(new double[]{value,(double)axis.gridLines[i-1]});
						isMajor=Math.Abs(cok.MathHelper.Subtract(value,(double)axis.gridLines[i-1]))==
							cok.MathHelper.Round(axis.MajorUnit,decimals);
					}
					else if(i+1<axis.gridLines.Count)
					{
						int decimals=cok.MathHelper.GetMaxDecimals(new double[]{value,(double)axis.gridLines[i+1]});
						isMajor=Math.Abs(cok.MathHelper.Subtract(value,(double)axis.gridLines[i+1]))==
							cok.MathHelper.Round(axis.MajorUnit,decimals);
					}
					if(!isMajor)continue;
					float x=(float)(plotArea.X+((axis.MaxValue-value)/(axis.MaxValue-axis.MinValue)*plotArea.Width));
					if(axis.labelOffset!=0)
					{	
						if(Charting6.AxisHelper.IsDateScaleType(chartType))
						{
							value=value/100;	
							format=Config2.FeatureFlags.GetString(244996);
						}
						string text="";
						Color color=tickLabels.FontColor;
						value*=Math.Pow(10,(int)axis.GetDisplayUnit().GetPower());
						if(useSource)
						{
							text=Charting.Labels3.DataLabelRenderer.FormatLabelValue(chartArea.GetWorkbook(),value,format,isVisible);
							color=Charting.Labels3.DataLabelRenderer.GetLabelColor(value,format,color);
						}
						else
						{
							text=FormatAxisLabel(axis,value);
							color=Charting.Labels3.DataLabelRenderer.GetLabelColor(value,tickLabels.GetNumberFormat(),color);
						}
						RectangleF rect=new RectangleF(x-halfWidth,
							labelTop,
							axis.layoutX,
							axis.layoutY-tickLength);
						DrawRotatedText(context,Rectangle.Round(rect),text,
							tickLabels.Rotation,tickLabels.Font,color,alf.TextAlignment.Center,alf.TextAlignment.Center);
					}
					DrawMajorTickMarks(context,axis,isOpposite,x,position,plotArea);
				}
			}
			// Minor ticks run across the whole plot width by MinorUnit, apart from the grid
			// values.
			DrawMinorTickMarkRun(context,axis,isOpposite,position,plotArea.X,plotArea.Right,plotArea);	
			layout.Draw();
		}
		
		/// <summary>
		/// Draws evenly spaced minor ticks from start to end, only when the flag check returns true
		/// and a minor tick type is set; directions follow DrawMajorTickMarks and the length is
		/// GetMaxTickIndex.
		/// </summary>
		private static void DrawMinorTickMarkRun(Graphics2.RenderContext context, Charting18.Axis axis,bool isOpposite,
			float position, float start,float end, Rectangle plotArea)
		{
			if(Config2.FeatureFlags.IsEnabled(10236))
			{
				if(axis.MinorTickMark==bpl.TickMarkType.None)return;
				Charting18.Axis crossAxis=SelectAxisByPosition(axis);
				bool drawUp=false;
				bool drawDown=false;
				switch(axis.MinorTickMark)
				{
					case bpl.TickMarkType.Cross:
						drawUp=true;drawDown=true;break;
					case bpl.TickMarkType.Inside:
						drawUp=true;
						if(isOpposite){drawUp=false;drawDown=true;}
						if(crossAxis.isCrossTypeChanged)
						{
							if(isOpposite){drawUp=true;drawDown=false;}
							else
							{
								drawUp=false;drawDown=true;
							}
						}
						break;
					case bpl.TickMarkType.Outside:
						drawDown=true;
						if(isOpposite){drawDown=false;drawUp=true;}
						if(crossAxis.isCrossTypeChanged)
						{
							if(!isOpposite){drawUp=true;drawDown=false;}
							else
							{
								drawUp=false;drawDown=true;
							}
						}
						break;
				}
				// Example: a range of 0 to 100, MinorUnit 5 and 400 px give a mark every 20 px.
				// A zero MinorUnit gives a zero step, so only the first mark is drawn.
				float step=(float)(axis.MinorUnit/(axis.MaxValue-axis.MinValue)*(end-start));
				float first;
				// Reversed, the walk starts at end and steps backward.
				if(axis.IsPlotOrderReversed)
				{
					first=end;
					step=-step;
				}
				else
					first=start;
				float x=first;
				while(true)
				{
					if(drawUp)axis.GetAxisLine().DrawLine(x,position,x,position-axis.GetMaxTickIndex());
					if(drawDown)axis.GetAxisLine().DrawLine(x,position,x,position+axis.GetMaxTickIndex());
					// A mark on start or end is drawn; the walk stops at the first x outside that
					// range.
					x+=step;
					if(step==0)return;
					if(!(start<=x))return;
					if(!(x<=end))return;
				}
			}

		}

		/// <summary>
		/// Render Vertical categories Axis.
		/// </summary>
		internal static void DrawVerticalCategoryAxis(Graphics2.RenderContext context, Charting18.Axis axis, bool isOpposite,
			float position, Rectangle plotArea,int categoryCount)
		{
			// The whole method runs only when this flag check returns true.
			if(Config2.FeatureFlags.IsEnabled(10240))
			{
				if(cok.MathHelper.IsEmpty(plotArea))return;
				if(axis.CategoryType==Categories.AxisCategoryType.TimeScale)
				{
					DrawCategoryAxisLabels(context,axis,isOpposite,position,plotArea);return;
				}
				// The axis line is vertical at x = position over the plot height.
				axis.GetAxisLine().DrawLine(position,plotArea.Y,position,plotArea.Bottom);
				ChartModel2.ChartArea chartArea=axis.GetScaleInfo();
				float labelLeft=0f;float anchorX=0f;
				// Both tick lengths are always part of the label gap here.
				float spacing=axis.GetMinTickIndex()+axis.GetMaxTickIndex()+axis.GetTickLabels().GetSpacing();
				float halfHeight=axis.layoutY/2;
				// Labels are right-aligned toward the axis and switch to centred when the label
				// extent is over 1.5 font heights. The extent is layoutY for upright text, layoutX
				// for vertical text and 0 for other angles; a 12 px font gives an 18 px threshold.
				alf.TextAlignment alignment=alf.TextAlignment.Right;
				float extent=0f;
				if(axis.GetTickLabels().Rotation==0)
					extent=axis.layoutY;
				else if(Math.Abs(axis.GetTickLabels().Rotation)==90)
					extent=axis.layoutX;
				if(extent>axis.GetTickLabels().Font.Height*1.5f)
					alignment=alf.TextAlignment.Center;
				// Placement 1 is left of the plot area and 2 right of it, left-aligned; 3 sits
				// beside the axis line, on its right side when isOpposite.
				if(axis.labelOffset==1)
				{
					labelLeft=plotArea.X-axis.layoutHeight-spacing;anchorX=plotArea.X-spacing;
				}
				else if(axis.labelOffset==2)
				{
					labelLeft=plotArea.Right+spacing;anchorX=plotArea.Right+spacing;
					alignment=alf.TextAlignment.Left;
				}
				else if(axis.labelOffset==3)
				{
					if(isOpposite)
					{
						labelLeft=position+spacing;anchorX=position+spacing;
						alignment=alf.TextAlignment.Left;
					}
					else
					{
						labelLeft=position-spacing-axis.layoutHeight;anchorX=position-spacing;
					}
				}
				// Divisions follow the same rule as DrawCategoryAxis, but over the plot height.
				int divisions=0;
				if(!axis.AxisBetweenCategories && !chartArea.IsDataTableShown )
				{
					divisions=categoryCount-1;if(divisions==0)divisions=1;
				}
				else divisions=categoryCount;
				double step=(double)plotArea.Height/(double)divisions;
				bpo.LabelStyle tickLabels=axis.GetTickLabels();
				ArrayList labels;ArrayList[] levels;
				if(axis.GetAxisType()==aci.AxisOrientation.Category)
				{
					labels=chartArea.GetCategoryData().GetPrimaryLabels();levels=chartArea.GetCategoryData().GetPrimaryLevels();
				}
				else
				{
					labels=chartArea.GetCategoryData().GetSecondaryLabels();levels=chartArea.GetCategoryData().GetSecondaryLevels();
				}
				bool linked=false;
				// Only the style's LinkedSource turns on linked labels here; levels do not.
				if(tickLabels.LinkedSource && labels.Count>0)linked=true;
				// Unreversed, categories run from the bottom up; reversed, from the top down.
				for(int i=0;i<categoryCount;i++)
				{
					// Between categories offset grows by half a step, putting labelY in the middle
					// of cell i; otherwise labelY sits on tick line i. Height 300, step 100 and i
					// 1 unreversed give 150 px above the bottom between categories, 100 otherwise.
					double offset=(i+1)*step;
					if(axis.AxisBetweenCategories || axis.GetScaleInfo().IsDataTableShown)
						offset+=step/2;
					float tickY=0,labelY=0f,anchorY=0f;
					if(axis.IsPlotOrderReversed)
					{
						tickY=(float)(plotArea.Y+(i+1)*step);
						labelY=(float)(plotArea.Y+offset-step);
						anchorY=(float)(plotArea.Y+offset-step);
					}
					else
					{
						tickY=(float)(plotArea.Y+plotArea.Height-(i+1)*step);
						labelY=(float)(plotArea.Y+plotArea.Height-offset+step);
						anchorY=(float)(plotArea.Y+plotArea.Height-offset+step);
					}
					if(axis.labelOffset!=0)
					{
						// Labels go on every TickLabelSpacing-th category that still has a grid
						// value.
						if(i%axis.TickLabelSpacing==0 && i<axis.gridLines.Count)
						{
							string text="";Color color=tickLabels.FontColor;
							if(!linked)
							{
								text=FormatAxisLabel(axis,axis.gridLines[i]);
								color=Charting.Labels3.DataLabelRenderer.GetLabelColor(axis.gridLines[i],tickLabels.GetNumberFormat(),color);
							}
							else
							{
								string format="";
								bool visible=false;
								format=i<labels.Count?((Charting.LabelItems.LabelItem)labels[i]).GetText():"";
								visible=i<labels.Count?((Charting.LabelItems.LabelItem)labels[i]).GetVisible():false;
								text=Charting.Labels3.DataLabelRenderer.FormatLabelValue(chartArea.GetWorkbook(),axis.gridLines[i],
								format,visible);
								color=Charting.Labels3.DataLabelRenderer.GetLabelColor(axis.gridLines[i],format,color);
							}
							// The box starts at labelLeft, is layoutHeight wide and layoutWidth
							// high, with its top halfHeight above labelY.
							RectangleF rect=new RectangleF(labelLeft,labelY-halfHeight,
								axis.layoutHeight,axis.layoutWidth);
							if(tickLabels.Rotation!=0&&tickLabels.Rotation!=90&&tickLabels.Rotation!=-90)
							{
								DrawWrappedLabel(context,text,new PointF(anchorX,anchorY),
									new SizeF(axis.layoutHeight,axis.layoutWidth),
									tickLabels.Rotation,tickLabels.Font,color,axis.GetFormat());
							}
							else
							{
								DrawRotatedText(context,Rectangle.Round(rect),text,tickLabels.Rotation,
									tickLabels.Font,color,alignment,alf.TextAlignment.Center);
							}
						}

					}
					// The starting edge (bottom, or top when reversed) gets a major tick through
					// DrawMajorTicks, plus a minor tick half a major interval past it when that
					// still falls inside the plot height.
					if(i==0)
					{
						float firstY;
						if(axis.IsPlotOrderReversed)
							firstY=plotArea.Y;
						else firstY=plotArea.Bottom;
						if(firstY>=plotArea.Y && firstY<=plotArea.Y+plotArea.Height)
							DrawMajorTicks(context,axis,isOpposite,position,firstY);
						float minorY=firstY;
						if(!axis.IsPlotOrderReversed)
							minorY+=(float)(step*axis.TickMarkSpacing/2);
						else minorY-=(float)(step*axis.TickMarkSpacing/2);
						if(minorY>=plotArea.Y && minorY<=plotArea.Y+plotArea.Height)
							DrawMinorTicks(context,axis,isOpposite,position,minorY,plotArea);
			
					}
					// Major ticks follow every TickMarkSpacing-th category at tickY, each with a
					// minor tick half a major interval back toward the start edge. Both use
					// inclusive bounds and have no duplicate check.
					if((i+1)%axis.TickMarkSpacing==0)
					{
						if(tickY>=plotArea.Y && tickY<=plotArea.Y+plotArea.Height)
							DrawMajorTicks(context,axis,isOpposite,position,tickY);
						float minorTickY=tickY;
						if(!axis.IsPlotOrderReversed)
							minorTickY+=(float)(step*axis.TickMarkSpacing/2);
						else minorTickY-=(float)(step*axis.TickMarkSpacing/2);
						if(minorTickY>=plotArea.Y && minorTickY<=plotArea.Y+plotArea.Height)
							DrawMinorTicks(context,axis,isOpposite,position,minorTickY,plotArea);

					}
				}
				// Multi-level labels are pushed out by spacing times levels plus one, sit left of
				// the baseline when leftSide is set, and start from the bottom edge unreversed or
				// the top edge reversed.
				if(levels!=null &&levels.Length>0 
					&& labels.Count>0&&axis.labelOffset!=0)
				{
					float levelOffset=spacing*(levels.Length+1);
					bool leftSide=false;
					float baseline=plotArea.X;
					if(axis.labelOffset==1)
					{
						labelLeft=plotArea.X-axis.layoutX-levelOffset;leftSide=true;
						baseline=plotArea.X;
					}
					else if(axis.labelOffset==2)
					{
						labelLeft=plotArea.Right+levelOffset+axis.layoutX;leftSide=false;
						baseline=plotArea.Right;
					}
					else if(axis.labelOffset==3)
					{
						if(isOpposite)
						{
							labelLeft=position+levelOffset+axis.layoutX;leftSide=false;
						}
						else
						{
							labelLeft=position-levelOffset-axis.layoutX;leftSide=true;
						}
						baseline=position;
					}
					float startY;
					if(!axis.IsPlotOrderReversed)
						startY=plotArea.Bottom;
					else startY=plotArea.Y;
					DrawSeriesLabels(context,levels,leftSide,axis,tickLabels,step,
						plotArea,spacing,baseline,labelLeft,startY);
				}
			}
		}
	}
}
