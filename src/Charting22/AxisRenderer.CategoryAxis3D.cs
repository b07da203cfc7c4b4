/*
 * Draws a 3D chart's category axis: the axis line, one tick label per category, the tick marks
 * and, on a horizontal axis, the multi-level series labels beneath it. DrawCategoryAxisLabels is
 * the entry point. It sends time-scale axes to DrawDateAxisLabels, works out how far the value
 * axis crosses from its end, draws the axis line or lines and shifts the two base corner points
 * when labels sit next to the axis. It then lays out one rectangle per label and calls
 * DrawTickMarks. The date path repeats these steps but places labels by counting date units from
 * the axis minimum. Every label position is chosen by between-categories versus on-category
 * placement, the sign of Elevation, and whether the axis is horizontal, shallow (at most 45°) or
 * steep.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;
namespace Charting22
{
	internal partial struct AxisRenderer
	{
		/// <summary>
		/// plotBounds is used only when measuring and drawing the series labels. labelFlag is
		/// passed on unchanged to DrawSeriesLabels. Nothing is drawn at all when the axis layout
		/// reports hidden.
		/// </summary>
		internal static void DrawCategoryAxisLabels(Graphics2.RenderContext context,
            Charting18.Axis axis, int categoryCount, System.Drawing.Rectangle plotBounds, bool labelFlag)
		{
			if (axis.GetScaleInfo().GetLayout().IsHidden())
				return ;
            // Time-scale axes place labels by date distance rather than by category index, so they
            // take the separate path and return without running anything below, including
            // DrawTickMarks.
            if (axis.CategoryType == Categories.AxisCategoryType.TimeScale)
            {
                DrawDateAxisLabels(context, axis);
                return;
            }
			
			ChartModel2.ChartArea chartArea = axis.GetScaleInfo();
			// The result of this call is discarded; GetAxisLayout is called again where its height
			// is needed.
			chartArea.GetAxisLayout();
			// axisPoints[0] and axisPoints[1] are the start and end of the category axis base
			// line. Their Y values are changed below, so all later geometry in this method uses
			// the shifted points.
			PointF [] axisPoints = Charting23.ChartRenderer.GetBaseCorners(chartArea);

            Charting18.Axis valueAxis = chartArea.GetValueAxis(); 
			
			// The scaled min, max and cross values are used here, while DrawDateAxisLabels uses
			// the raw MaxValue, MinValue and CrossAt.
			double valueMax = valueAxis.GetScaledMax(); 
			// 值轴最小值 	
			double valueMin=valueAxis.GetScaledMin(); 

			double crossAt=valueAxis.GetScaledCrossAt();
			
			// This compares the raw MinValue and CrossAt, not the scaled ones. When the value axis
			// crosses at its minimum, labels above the axis are not laid out for negative
			// elevations.
			bool crossesAtMin = false;
			if (valueAxis.MinValue == valueAxis.CrossAt)
				crossesAtMin = true;
			
			// 反转次序时，值轴从高值一端相交于分类轴

			if(valueAxis.IsPlotOrderReversed)          
				crossAt=valueMax-crossAt;			
			else
				crossAt = crossAt - valueMin;

			// 使分类轴在值轴交点处			
			int crossOffset=(int)(crossAt/(valueMax-valueMin)*chartArea.GetAxisLayout().GetHeight());
			// crossOffset is the crossing's distance from the low end, or from the high end when
			// reversed, in GetHeight() units. With min 0, max 100, cross 25 and GetHeight() 200 it is 50, or
			// 150 when reversed. The int cast truncates toward zero.
			if (crossOffset != 0)
				axis.GetAxisLine().DrawLine(axisPoints[0].X, axisPoints[0].Y - crossOffset, axisPoints[1].X, axisPoints[1].Y - crossOffset);
            // With elevation ≥ 0 the unshifted corners are passed as well, so both the shifted and
            // base lines may be given to DrawLine.
            if (chartArea.Elevation >= 0)
				axis.GetAxisLine().DrawLine(axisPoints[0].X, axisPoints[0].Y, axisPoints[1].X, axisPoints[1].Y);
            // With NextToAxis the labels follow the crossing line, so both corners move up by
            // crossOffset. Other positions keep the labels at the base line.
            if (axis.TickLabelPosition == boz.TickLabelPosition.NextToAxis)
			{
				axisPoints[0].Y -= crossOffset;
				axisPoints[1].Y -= crossOffset;
			}

			// The result is discarded; the next line fetches the collection again.
			chartArea.GetSeriesCollection();
            ArrayList categoryItems = chartArea.GetSeriesCollection().GetCategoryValues();
			
			// DrawTickMarks uses GetMinTickIndex as the major tick length and GetMaxTickIndex as
			// the minor one. Adding both keeps visible labels clear of the ticks.
			float labelOffset = axis.GetTickLabels().GetOffsetPixels();
            if (axis.TickLabelPosition != boz.TickLabelPosition.None)
				labelOffset += (axis.GetMinTickIndex() + axis.GetMaxTickIndex());
			// Between-categories placement gives each category a slot of its own. A shown data
			// table forces this mode even when AxisBetweenCategories is false.
			bool betweenCategories = axis.AxisBetweenCategories || chartArea.IsDataTableShown;
				// axisAngle is the absolute slope of the axis, between 0 and π/2; a vertical axis
				// gets π/2 directly, so there is no division by zero. Below it decides whether the
				// axis counts as horizontal (equal Y), shallow (at most π/4) or steep.
				double axisAngle = (axisPoints[1].X == axisPoints[0].X ? System.Math.PI/2 : System.Math.Atan(System.Math.Abs((axisPoints[0].Y - axisPoints[1].Y) / (axisPoints[1].X - axisPoints[0].X)))); 
			// Between categories the axis is cut into categoryCount slots; otherwise into
			// categoryCount-1 intervals, so the first and last labels sit on the endpoints. For
			// example, an axis from x 100 to 500 with 4 categories gives 100 per slot, or 133.33
			// per interval. A single category uses 1 so the divisor is never 0.
			float stepX = (axisPoints[1].X - axisPoints[0].X) / (float)(betweenCategories ? categoryCount: (categoryCount == 1 ? 1 : categoryCount - 1));
			float stepY = (axisPoints[1].Y - axisPoints[0].Y) / (float)(betweenCategories ? categoryCount : (categoryCount == 1 ? 1 : categoryCount - 1));
			// rotatedCenter is set only in the horizontal, between-categories, Elevation ≥ 0 case,
			// and only that case enables the wrapped rotated drawing below.
			PointF rotatedCenter = PointF.Empty;
            for (int index = 0; index < categoryCount; index++)
			{
                // With reversed plot order the label text is read from the other end, while
                // positions still advance by index from axisPoints[0].
                int itemIndex = index;
                if (axis.IsPlotOrderReversed)
                    itemIndex = categoryCount - 1 - index;
				// The text stays empty and the colour stays the font colour when gridLines has no
				// entry for itemIndex.
				string labelText = "";
				System.Drawing.Color labelColor = axis.GetTickLabels().FontColor;
				if (itemIndex < axis.gridLines.Count)
				{
					labelText = FormatAxisLabel(axis, axis.gridLines[itemIndex]);
					labelColor = Charting.Labels3.DataLabelRenderer.GetLabelColor(axis.gridLines[itemIndex], axis.GetTickLabels().imethod_0(), labelColor);

					// For a linked source, the category item's text is used as the format and its
					// visible flag is passed along. If there is no item at itemIndex, the format
					// is empty and the flag is false.
					if (axis.GetTickLabels().LinkedSource && categoryItems.Count > 0)
					{
						string linkedFormat = "";
						bool linkedVisible = false;
						linkedFormat = (itemIndex < categoryItems.Count) ? ((Charting.LabelItems.LabelItem)(categoryItems[itemIndex])).GetText() : "";
                        linkedVisible = (itemIndex < categoryItems.Count) ? ((Charting.LabelItems.LabelItem)(categoryItems[itemIndex])).GetVisible() : false;
						labelText = Charting.Labels3.DataLabelRenderer.FormatLabelValue(chartArea.GetLocaleFormatter(), axis.gridLines[itemIndex], linkedFormat, linkedVisible);
                        labelColor = Charting.Labels3.DataLabelRenderer.GetLabelColor(axis.gridLines[itemIndex], linkedFormat, labelColor);
					}
				}
                // TickLabelSpacing is tested against itemIndex, so with reversed order the labels
                // that are skipped are counted from the last category.
                if (axis.TickLabelPosition != boz.TickLabelPosition.None && itemIndex % axis.TickLabelSpacing == 0)
				{
					// If no branch below matches (negative elevation with a crossing at the
					// minimum, or labels not NextToAxis), the rectangle stays empty at the origin
					// and is still passed to the drawing code.
					RectangleF labelRect = new RectangleF(0, 0, 0, 0);
					bool useRotatedCenter = false;
					if (betweenCategories)
					{
						// 有序数据点在坐标线之上则Label标签在分类线下方
						if (chartArea.Elevation >=0)
						{
							// On a horizontal axis each label fills its slot below the line. When
							// stepX is negative the axis runs right to left, so the slot's left
							// edge is (index+1)*stepX. With start 500, stepX -100 and index 0, the
							// rectangle spans 400 to 500 and rotatedCenter.X is 450.
							if(axisPoints[0].Y==axisPoints[1].Y)
							{
								labelRect.X = stepX < 0 ? axisPoints[0].X + (index + 1) * stepX : axisPoints[0].X + index * stepX;
								labelRect.Y = axisPoints[0].Y + labelOffset;
								labelRect.Width = Math.Abs(stepX);
								labelRect.Height = axis.layoutWidth;
								useRotatedCenter = true;
								rotatedCenter.X = stepX < 0 ? labelRect.X - stepX / 2 : labelRect.X + stepX  / 2;
								rotatedCenter.Y = labelRect.Y;
							}
							else if(axisAngle<=Math.PI/4)
							{
								// Shallow axis: the rectangle covers the slot's X range, and Y is
								// taken at the slot's lower end on screen, whichever way stepY
								// runs.
								labelRect.X=stepX<0? axisPoints[0].X+(index+1)*stepX:axisPoints[0].X+index*stepX;
								labelRect.Y=stepY>0? axisPoints[0].Y+(index+1)*stepY:axisPoints[0].Y+index*stepY;
								labelRect.Width= Math.Abs(stepX);
								labelRect.Height = axis.layoutWidth;
							}
							else
							{
								// 坐标轴和横线成45度角	
								labelRect.X=stepY>0? axisPoints[0].X+index*stepX:axisPoints[0].X+(index+1)*stepX;
								// On a steep axis the label sits beside the line, offset by
								// labelOffset*sin(angle). It goes to the right when stepX*stepY ≤
								// 0, otherwise to the left, minus the box width. The box
								// dimensions are layoutHeight by layoutWidth, the reverse of the
								// horizontal case.
								labelRect.X=stepX*stepY<=0?labelRect.X+labelOffset*(float)Math.Sin(axisAngle):
									labelRect.X-labelOffset*(float)Math.Sin(axisAngle)-axis.layoutHeight;
								labelRect.Y=stepY>0?axisPoints[0].Y+index*stepY:axisPoints[0].Y+(index+1)*stepY;
								// Centres the box within the slot's vertical span, scaled by
								// sin(angle).
								labelRect.Y+=(Math.Abs(stepY)-axis.layoutWidth)*(float)Math.Sin(axisAngle)/2;
								labelRect.Width= axis.layoutHeight;
								labelRect.Height=axis.layoutWidth;
							}
						}
						else if(chartArea.Elevation<0 && !crossesAtMin && axis.TickLabelPosition==boz.TickLabelPosition.NextToAxis)
						{
							// 有序数据点在坐标线之下则Label标签在分类线上方
							if(axisPoints[0].Y==axisPoints[1].Y)
							{
								labelRect.X = stepX > 0 ? axisPoints[0].X + index * stepX : axisPoints[0].X + (index + 1) * stepX;
								labelRect.Y = axisPoints[0].Y - axis.layoutWidth - labelOffset;
								labelRect.Width = Math.Abs(stepX);
								labelRect.Height = axis.layoutWidth;
							}
							else if(axisAngle<=Math.PI/4)
							{
								labelRect.X=stepX < 0? axisPoints[0].X+(index+1)*stepX:axisPoints[0].X+index*stepX;
								labelRect.Y=stepY<0? axisPoints[0].Y+(index+1)*stepY:axisPoints[0].Y+index*stepY;
								labelRect.Y-=axis.layoutWidth;
								labelRect.Width = Math.Abs(stepX);
								labelRect.Height = axis.layoutWidth;	
							}
							else
							{
								// The side test here is stepX*stepY ≥ 0, opposite to the Elevation
								// ≥ 0 branch, so labels flip to the other side of a steep axis.
								labelRect.X=stepY<0? axisPoints[0].X+index*stepX:axisPoints[0].X+(index+1)*stepX;
								labelRect.X=stepX*stepY>=0?labelRect.X+labelOffset*(float)Math.Sin(axisAngle):
									labelRect.X-labelOffset*(float)Math.Sin(axisAngle)-axis.layoutHeight;
								labelRect.Y=stepY<0?axisPoints[0].Y+index*stepY:axisPoints[0].Y+(index+1)*stepY;
								labelRect.Y-=(Math.Abs(stepY)-axis.layoutWidth)*(float)Math.Sin(axisAngle)/2;
								labelRect.Y-=axis.layoutWidth;
								labelRect.Width= axis.layoutHeight;
								labelRect.Height=axis.layoutWidth;
							}
						}
					}
					else
					{
						// On-category placement centres each box on the tick point index*stepX,
						// half a step either side. With start 100, stepX 133.33 and index 1, X is
						// 166.67, the width is 133.33 and the centre is 233.33.
						if (chartArea.Elevation >= 0)
						{
							if(axisPoints[0].Y==axisPoints[1].Y)
							{
								// 水平线
								labelRect.X = stepX < 0 ? axisPoints[0].X + index * stepX + stepX / 2 : axisPoints[0].X + index * stepX - stepX / 2;
								labelRect.Y = axisPoints[0].Y + labelOffset;
								labelRect.Width = Math.Abs(stepX);
								labelRect.Height = axis.layoutWidth;
							}
							else if(axisAngle<=Math.PI/4)
							{
								// Half of |stepX| is subtracted whatever the direction, so the box
								// stays centred even for a right-to-left axis.
								labelRect.X=axisPoints[0].X+index*stepX-Math.Abs(stepX)/2;
								labelRect.Y=axisPoints[0].Y+index*stepY+labelOffset;
								labelRect.Width=Math.Abs(stepX);
								labelRect.Height=axis.layoutWidth;
							}
							else
							{
								// 斜线
								labelRect.X=axisPoints[0].X+index*stepX;
								// On a steep axis the box sits beside the point, and Y is centred
								// on the point by subtracting half of layoutWidth.
								labelRect.X=stepX*stepY<=0?labelRect.X+labelOffset*(float)Math.Sin(axisAngle):
									labelRect.X-labelOffset*(float)Math.Sin(axisAngle)-axis.layoutHeight;
								labelRect.Y=axisPoints[0].Y+index*stepY-axis.layoutWidth/2;
								labelRect.Width= axis.layoutHeight;
								labelRect.Height=axis.layoutWidth;
							}
						}
						else if(chartArea.Elevation<0 && !crossesAtMin && axis.TickLabelPosition==boz.TickLabelPosition.NextToAxis)
						{
							if(axisPoints[0].Y==axisPoints[1].Y)
							{
								// 水平线
								labelRect.X = stepX > 0 ? axisPoints[0].X + index * stepX - stepX / 2 : axisPoints[0].X + index * stepX + stepX / 2;
								labelRect.Y = axisPoints[0].Y - axis.layoutWidth - labelOffset;
								labelRect.Width = Math.Abs(stepX);
								labelRect.Height = axis.layoutWidth;
							}
							else if(axisAngle<=Math.PI/4)
							{
								labelRect.X=axisPoints[0].X+index*stepX-Math.Abs(stepX)/2;
								labelRect.Y=axisPoints[0].Y+index*stepY;
								labelRect.Y-=axis.layoutWidth+labelOffset;
								labelRect.Width=Math.Abs(stepX);
								labelRect.Height=axis.layoutWidth;
							}
							else
							{
								// 斜线
								labelRect.X=axisPoints[0].X+index*stepX;
								labelRect.X=stepX*stepY>=0?labelRect.X+labelOffset*(float)Math.Sin(axisAngle):
									labelRect.X-labelOffset*(float)Math.Sin(axisAngle)-axis.layoutHeight;
								labelRect.Y=axisPoints[0].Y+index*stepY-axis.layoutWidth/2;
								labelRect.Width= axis.layoutHeight;
								labelRect.Height=axis.layoutWidth;
							}
						}
					}
                    // Wrapped drawing around rotatedCenter is used only for slanted angles.
                    // Rotations of 0 and ±90 fall through to the rectangle path, as do all cases
                    // where useRotatedCenter is false.
                    if (axis.GetTickLabels().Rotation != 0 && axis.GetTickLabels().Rotation != 90
                        && axis.GetTickLabels().Rotation != -90 && useRotatedCenter)
					{	
						DrawWrappedLabel(context, labelText, rotatedCenter,
							new SizeF(axis.layoutHeight, axis.layoutWidth),
                            axis.GetTickLabels().Rotation, axis.GetTickLabels().Font, labelColor, axis.GetFormat());
					}
					else
					{
						// The rectangle's height is replaced by the measured height of the rotated
						// text, and its width is kept. The MeasureString result on the next line
						// is discarded.
						SizeF textSize = ced.TextMeasurer.MeasureRotated(context, labelText, axis.GetTickLabels().Rotation, axis.GetTickLabels().Font, labelRect.Size, alf.TextAlignment.Center, alf.TextAlignment.Center);
                        ced.TextMeasurer.MeasureString(context, labelText, axis.GetTickLabels().Font,
							new System.Drawing.SizeF(labelRect.Height, labelRect.Width));
						labelRect.Height = textSize.Height;
                        DrawRotatedText(context, Rectangle.Round(labelRect), labelText, axis.GetTickLabels().Rotation,
                            axis.GetTickLabels().Font, labelColor, alf.TextAlignment.Center, alf.TextAlignment.Center);
					}
				}
			}

			// Tick marks are drawn after the labels. DrawTickMarks receives the unshifted
			// crossOffset and does its own shifting.
			DrawTickMarks(context, axis, crossOffset, categoryCount);
			// GetPrimaryLevels supplies one list per label level; its Length also sets how far
			// below the axis the series labels start.
			ArrayList[] seriesLabels = chartArea.GetSeriesCollection().GetPrimaryLevels();
			float baseY = axisPoints[0].Y;
			alf.TextAlignment seriesAlign = alf.TextAlignment.Left;
			if (seriesLabels != null && seriesLabels.Length > 0 && categoryItems.Count > 0
				&& axis.TickLabelPosition != boz.TickLabelPosition.None)
			{

				System.Collections.IList firstRow = seriesLabels[0];
				Charting.LabelItems.LabelItem firstItem = (Charting.LabelItems.LabelItem)firstRow[0];
				string firstText = Charting.Labels3.DataLabelRenderer.FormatLabelValue(chartArea.GetLocaleFormatter(), 
					firstItem.GetValue(), 
					firstItem.GetText(), firstItem.GetVisible());
				// The measured size of the first level's first label is discarded.
				ced.TextMeasurer.MeasureRotated(axis.GetScaleInfo().imethod_0(), 
					firstText, 0, axis.GetTickLabels().Font, 
					new SizeF(plotBounds.Width, plotBounds.Height), alf.TextAlignment.Center, alf.TextAlignment.Center);
				float startX;
				// Reversed order starts the series labels at the far corner.
				if(!axis.IsPlotOrderReversed)
					startX = axisPoints[0].X;
				else 
					startX = axisPoints[1].X;
				// Series labels start below the shifted base line by one labelOffset per level
				// plus one, plus layoutY. For example, baseY 300, offset 10, 2 levels and layoutY
				// 20 give 350.
				float seriesY = baseY + labelOffset*(seriesLabels.Length + 1) + axis.layoutY;
				
				
				float lineY = axisPoints[0].Y;
				bool flip = false;
				// Series labels are drawn only when the axis is horizontal.
				if(axisPoints[0].Y==axisPoints[1].Y)
					DrawSeriesLabels(context,seriesLabels, startX, seriesY, labelOffset,
						flip, axis,
						stepX, axis.GetTickLabels(),			
						seriesAlign, lineY, 
						plotBounds, labelFlag);
			}
		}

	/// <summary>
	/// Date-scale version of the label layout. Positions come from the number of BaseUnitScale
	/// units between each grid value and the axis minimum, so unevenly spaced dates leave gaps. It
	/// uses raw MaxValue, MinValue and CrossAt, and it ends with DrawAxisTicksRotated instead of
	/// DrawTickMarks.
	/// </summary>
	private static void DrawDateAxisLabels(Graphics2.RenderContext context, Charting18.Axis axis)
    { 
        ChartModel2.ChartArea chartArea = axis.GetScaleInfo(); 
        chartArea.GetAxisLayout(); 
        System.Drawing.PointF[] axisPoints = Charting23.ChartRenderer.GetBaseCorners(chartArea); 

        double crossDistance;
        if (chartArea.GetValueAxis().IsPlotOrderReversed) 
            crossDistance = chartArea.GetValueAxis().MaxValue - chartArea.GetValueAxis().CrossAt; 
        else 
            crossDistance = chartArea.GetValueAxis().CrossAt - chartArea.GetValueAxis().MinValue; 

        // For example, min 0, max 100, CrossAt 25 and a layout height of 200 give 50, or 150 when
        // reversed. The int cast truncates toward zero.
        int crossOffset=(int)(crossDistance/(chartArea.GetValueAxis().MaxValue - chartArea.GetValueAxis().MinValue)*chartArea.GetAxisLayout().GetHeight());
        
        if( crossOffset!=0) 
            axis.GetAxisLine().DrawLine(axisPoints[0].X, axisPoints[0].Y-crossOffset, axisPoints[1].X, axisPoints[1].Y-crossOffset);

        if(chartArea.Elevation>=0) 
            axis.GetAxisLine().DrawLine(axisPoints[0].X, axisPoints[0].Y, axisPoints[1].X, axisPoints[1].Y); 
        if(axis.TickLabelPosition==boz.TickLabelPosition.NextToAxis) 
        {
            axisPoints[0].Y-=crossOffset;
            axisPoints[1].Y-=crossOffset;
        }
        chartArea.GetSeriesCollection(); 

        System.Collections.ArrayList categoryItems = chartArea.GetSeriesCollection().GetCategoryValues(); 
        // Same clearance rule as the category path: the major and minor tick lengths are added
        // when labels are shown.
        float labelOffset = 
            axis.GetTickLabels().GetOffsetPixels(); // Label到分类轴的高度
        if (axis.TickLabelPosition!=boz.TickLabelPosition.None) 
            labelOffset = labelOffset + axis.GetMinTickIndex()+axis.GetMaxTickIndex();  
        //axisPoints[0], axisPoints[1]分别表示数轴的起点和终点 
     
        double axisAngle=axisPoints[1].X == axisPoints[0].X ? System.Math.PI / 2 : 
            System.Math.Atan(System.Math.Abs((axisPoints[0].Y - axisPoints[1].Y) / (axisPoints[1].X - axisPoints[0].X)));
      
        // The axis bounds are truncated to int before they are passed to CountUnitsBetween.
        int maxValue = (int)axis.MaxValue; 
        int minValue = (int)axis.MinValue; 
        Units.DateUnit baseUnit=axis.BaseUnitScale; 

       
        bool betweenCategories = axis.AxisBetweenCategories || chartArea.IsDataTableShown; 
       
        bool drawBetween = betweenCategories; 
       
        int unitCount;
        
        // Between categories there is one more slot than the unit count; otherwise the unit count
        // is the number of intervals, raised to 1 when it is 0 so the step divisions below stay
        // finite. A count of 6 gives 7 slots, or 6 intervals.
        if(betweenCategories) 
            unitCount=CountUnitsBetween(baseUnit,maxValue,minValue, axis.GetScaleInfo().Uses1900DateSystem())+1; 
        else 
        { 
            unitCount=CountUnitsBetween(baseUnit, maxValue, minValue, axis.GetScaleInfo().Uses1900DateSystem()); 
            if (unitCount == 0) 
                unitCount = 1; 
        } 
        float stepX=(axisPoints[1].X-axisPoints[0].X)/(float)unitCount; 
        float stepY=(axisPoints[1].Y-axisPoints[0].Y)/(float)unitCount; 
       
        // This loop runs over the grid values themselves, not over a category count, and it
        // applies no TickLabelSpacing filter.
        System.Collections.ArrayList values = axis.gridLines; 
      
        for(int gridIndex=0;gridIndex<values.Count;gridIndex++) 
        { 
            // With reversed order the text comes from gridLines[itemIndex], but the position comes
            // from the value at gridIndex.
            int itemIndex=gridIndex;
            if (axis.IsPlotOrderReversed)
                itemIndex = values.Count - 1 - gridIndex; 
           
            // Convert.ToInt32 rounds a double to the nearest integer, with ties going to the even
            // value, rather than truncating.
            int value = System.Convert.ToInt32(axis.gridLines[gridIndex]); 
        
            // index is a unit count, not a list position, so it can be larger than gridIndex when
            // dates are skipped.
            int index = CountUnitsBetween(baseUnit, value, minValue, axis.GetScaleInfo().Uses1900DateSystem()); 
          
            string labelText = ""; 
            System.Drawing.Color labelColor = axis.GetTickLabels().FontColor; 
           
            if(itemIndex<axis.gridLines.Count) 
            { 
                labelText = FormatAxisLabel(axis, axis.gridLines[itemIndex]); 
                labelColor = Charting.Labels3.DataLabelRenderer.GetLabelColor(axis.gridLines[itemIndex], axis.GetTickLabels().imethod_0(), labelColor); 
             
                // 处理类别轴的链接字符串 
                if (axis.GetTickLabels().LinkedSource && categoryItems.Count > 0) 
                { 
                    string linkedFormat = ""; 
                    bool linkedVisible = false; 
                    linkedFormat = (itemIndex < categoryItems.Count) ? ((Charting.LabelItems.LabelItem)(categoryItems[itemIndex])).GetText() : ""; 
                    linkedVisible = (itemIndex < categoryItems.Count) ? ((Charting.LabelItems.LabelItem)(categoryItems[itemIndex])).GetVisible() : false; 
                    labelText = Charting.Labels3.DataLabelRenderer.FormatLabelValue(chartArea.GetLocaleFormatter(), axis.gridLines[itemIndex], linkedFormat, linkedVisible); 
                    labelColor = Charting.Labels3.DataLabelRenderer.GetLabelColor(axis.gridLines[itemIndex], linkedFormat, labelColor); 
                } 
            } 
           
            if(axis.TickLabelPosition!=boz.TickLabelPosition.None) 
            { 
                RectangleF labelRect=new RectangleF(0,0,0,0); 
              
                if(drawBetween) 
                { 
                   
                    if( chartArea.Elevation >= 0) 
                    { 
                        // In the horizontal cases the width is |stepX|; in the sloped cases the
                        // box is layoutX by layoutY.
                        if (axisPoints[0].Y == axisPoints[1].Y) 
                        { 
                           
                            labelRect.X = stepX < 0 ? axisPoints[0].X + (index + 1) * stepX : axisPoints[0].X + index * stepX; 
                            labelRect.Y = axisPoints[0].Y + labelOffset; 
                            labelRect.Width = System.Math.Abs(stepX); 
                            labelRect.Height = axis.layoutY; 
                        } 
                        else if (axisAngle <= System.Math.PI / 4) 
                        { 
                            labelRect.X = stepX < 0 ? axisPoints[0].X + (index + 1) * stepX : axisPoints[0].X + index * stepX; 
                            labelRect.Y = stepY > 0 ? axisPoints[0].Y + (index + 1) * stepY : axisPoints[0].Y + index * stepY; 
                            labelRect.Width = axis.layoutX; 
                            labelRect.Height = axis.layoutY; 
                        } 
                        else 
                        { 
                   
                            labelRect.X = stepY > 0 ? axisPoints[0].X + index * stepX : axisPoints[0].X + (index + 1) * stepX; 
                            labelRect.X = stepX*stepY <=0? 
                                labelRect.X+labelOffset* (float)System.Math.Sin(axisAngle):
                                    labelRect.X-labelOffset*(float)System.Math.Sin(axisAngle)-axis.layoutX;
                            labelRect.Y = stepY > 0 ? axisPoints[0].Y + index * stepY : axisPoints[0].Y + (index + 1) * stepY; 
                    
                            labelRect.Y = labelRect.Y +(System.Math.Abs(stepY)- axis.layoutY)
                                *(float)System.Math.Sin(axisAngle)/2; 
                           
                            labelRect.Width = axis.layoutX; 
                            labelRect.Height = axis.layoutY; 
                        } 
                    } 
                    else if( chartArea.Elevation<0 && crossDistance!=0 && axis.TickLabelPosition == boz.TickLabelPosition.NextToAxis) 
                    { 
                        if (axisPoints[0].Y == axisPoints[1].Y) 
                        { 
                            // 水平线 
                            labelRect.X = stepX > 0 ? axisPoints[0].X + index * stepX : axisPoints[0].X + (index + 1) * stepX; 
                            labelRect.Y = axisPoints[0].Y - axis.layoutY - labelOffset; 
                            labelRect.Width = axis.layoutX; 
                            labelRect.Height = axis.layoutY; 
                        } 
                        else if( axisAngle <= System.Math.PI / 4)
                        { 
                            labelRect.X = stepX < 0 ? axisPoints[0].X + (index + 1) * stepX : axisPoints[0].X + index * stepX; 
                            labelRect.Y = stepY < 0 ? axisPoints[0].Y + (index + 1) * stepY : axisPoints[0].Y + index * stepY; 
                            labelRect.Y -= axis.layoutY; 
                            
                            labelRect.Width = axis.layoutX; 
                            labelRect.Height = axis.layoutY; 
                        } 
                        else 
                        { 
                  
                            // 斜线 							 
                            labelRect.X = stepY < 0 ? axisPoints[0].X + index * stepX : axisPoints[0].X + (index + 1) * stepX; 
                            labelRect.X = stepX*stepY>=0?
                                labelRect.X+labelOffset* (float)System.Math.Sin(axisAngle):
                                labelRect.X-labelOffset*(float)System.Math.Sin(axisAngle)-axis.layoutX;
                            labelRect.Y = stepY < 0 ? axisPoints[0].Y + index * stepY : axisPoints[0].Y + (index + 1) * stepY; 
                            labelRect.Y = labelRect.Y-(System.Math.Abs(stepY)-axis.layoutY)
                                *(float)System.Math.Sin(axisAngle)/2; 
                            labelRect.Y -= axis.layoutY; 
                            labelRect.Width = axis.layoutX; 
                            labelRect.Height = axis.layoutY; 
                        } 
                    } 
                } 
                else 
                { 
                   
                    if( chartArea.Elevation >= 0) 
                    { 
                        if (axisPoints[0].Y == axisPoints[1].Y) 
                        { 
                            // 水平线 
                            labelRect.X = stepX < 0 ? axisPoints[0].X + index * stepX + stepX / 2 : axisPoints[0].X + index * stepX - stepX / 2; 
                            labelRect.Y = axisPoints[0].Y + labelOffset; 
                            labelRect.Width = System.Math.Abs(stepX); 
                            labelRect.Height = axis.layoutY; 
                        } 
                        else if (axisAngle <= System.Math.PI / 4) 
                        { 
                            labelRect.X = axisPoints[0].X + index * stepX - System.Math.Abs(stepX) / 2; 
                            labelRect.Y = axisPoints[0].Y + index * stepY + labelOffset; 
                            labelRect.Width = System.Math.Abs(stepX); 
                            
                            labelRect.Height = axis.layoutY; 
                        } 
                        else 
                        { 
                          
                            labelRect.X = axisPoints[0].X + index * stepX; 
                            labelRect.X = stepX*stepY <=0?
                                labelRect.X+labelOffset* (float)System.Math.Sin(axisAngle):
                                labelRect.X-labelOffset*(float)System.Math.Sin(axisAngle)-axis.layoutX;
                            labelRect.Y = axisPoints[0].Y + index * stepY - axis.layoutY / 2; 
                           
                            labelRect.Width = axis.layoutX; 
                            labelRect.Height = axis.layoutY; 
                        } 
                    } 
                    else if( chartArea.Elevation<0 && crossDistance!=0 && axis.TickLabelPosition == boz.TickLabelPosition.NextToAxis) 
                    { 
                        if (axisPoints[0].Y == axisPoints[1].Y) 
                        { 
                            // 水平线 
                            labelRect.X = stepX > 0 ? axisPoints[0].X + index * stepX - stepX / 2 : axisPoints[0].X + index * stepX + stepX / 2; 
                            labelRect.Y = axisPoints[0].Y - axis.layoutY - labelOffset; 
                            labelRect.Width = System.Math.Abs(stepX); 
                            labelRect.Height = axis.layoutY; 
                        } 
                        else if (axisAngle <= System.Math.PI / 4) 
                        { 
                            labelRect.X = axisPoints[0].X + index * stepX - System.Math.Abs(stepX) / 2; 
                            labelRect.Y = axisPoints[0].Y + index * stepY; 	
                            labelRect.Y -= axis.layoutY + labelOffset; 
                    
                            labelRect.Width = System.Math.Abs(stepX); 
                            labelRect.Height = axis.layoutY; 
                        } 
                        else 
                        { 
                          
                            
                            labelRect.X = stepY < 0 ? axisPoints[0].X + index * stepX : axisPoints[0].X + index * stepX; 
                            labelRect.X = stepX*stepY>=0?
                                labelRect.X+labelOffset* (float)System.Math.Sin(axisAngle):
                                labelRect.X-labelOffset*(float)System.Math.Sin(axisAngle)-axis.layoutX;
                            labelRect.Y = axisPoints[0].Y + index * stepY - axis.layoutY / 2; 
                            
                            labelRect.Width = axis.layoutX; 
                            labelRect.Height = axis.layoutY; 
                        } 
                    } 
                } 
                // Unlike the category path, this text is not measured or wrapped first; the
                // rectangle is drawn as computed.
                DrawRotatedText(context, System.Drawing.Rectangle.Round(labelRect), labelText, axis.GetTickLabels().Rotation, 
                    axis.GetTickLabels().Font, labelColor, alf.TextAlignment.Center, alf.TextAlignment.Center); 
            } 
        }
		// Ticks for the date axis are drawn here, after all labels.
		DrawAxisTicksRotated(context, axis, crossOffset);
    }

    /// <summary>
    /// Draws major and minor tick marks at category steps. The outer loop can make a second pass
    /// with the axis shifted up by crossOffset, so ticks appear both at the base line and at the
    /// crossing. Depth axes use the axis endpoints and always count categoryCount intervals.
    /// </summary>
    private static void DrawTickMarks(Graphics2.RenderContext context, Charting18.Axis axis, int crossOffset, int categoryCount)
    {
		ChartModel2.ChartArea chartArea = axis.GetScaleInfo(); 
		chartArea.GetAxisLayout();
		// Nothing is drawn when both tick types are None or IsVisible() is false.
		if( axis.MajorTickMark == bpl.TickMarkType.None && axis.MinorTickMark== bpl.TickMarkType.None 
			||!axis.GetAxisLine().IsVisible())
			return;
		// The data table forces between-category spacing, matching the label layout.
		bool betweenCategories =axis.AxisBetweenCategories || axis.GetScaleInfo().IsDataTableShown;

		System.Drawing.PointF[] axisPoints;
        if (axis.GetAxisType() == aci.AxisOrientation.Depth)
		{
			axisPoints = Charting23.ChartRenderer.GetAxisEndpoints(chartArea);
			betweenCategories = true;
		}
		else
			axisPoints=Charting23.ChartRenderer.GetBaseCorners(chartArea);
		
		double axisAngle=axisPoints[1].X==axisPoints[0].X ? System.Math.PI/2:
			Math.Atan(System.Math.Abs((axisPoints[0].Y-axisPoints[1].Y)/(axisPoints[1].X-axisPoints[0].X)));
		
		// There are categoryCount intervals between categories, otherwise categoryCount-1 with a
		// minimum of 1. Five categories give 5 or 4.
		int intervals;
		if(betweenCategories)
			intervals=categoryCount;
		else
		{
			intervals=categoryCount-1;
			if (intervals == 0) intervals = 1;
		}
		// Below the base, only the crossing position gets ticks: the points move once and
		// crossOffset becomes 0, so the outer loop makes a single pass.
		if(chartArea.Elevation<0 && crossOffset>0)
		{
			axisPoints[0].Y-=crossOffset;
			axisPoints[1].Y-=crossOffset;
			crossOffset=0;
		}
		// This runs at most twice. The first pass draws at the current points. If crossOffset is
		// positive, the points are shifted, crossOffset is zeroed and the second pass then
		// returns. A crossOffset of 0 or less returns after one pass.
		while(true)
		{
			// Steep axes get horizontal ticks to the left and right; shallow and horizontal axes
			// get vertical ticks up and down.
			if(axisAngle>Math.PI/4)
			{
				bool drawRight=false;
				bool drawLeft=false;
				switch(axis.MajorTickMark)
				{
					case bpl.TickMarkType.Cross:
						drawRight=true;
						drawLeft=true;
						break;
					case bpl.TickMarkType.Inside:
						// The side is chosen by chart Rotation: from 90 up to 225, and from 270
						// on, Inside goes left and Outside goes right; other angles reverse this.
						// Rotation 100 draws Inside ticks left, while 30 or 250 draws them right.
						if(chartArea.Rotation>=90 && (chartArea.Rotation<225 || chartArea.Rotation>=270))
							drawLeft=true;
						else
							drawRight=true;
						break;
					case bpl.TickMarkType.Outside:
						if(chartArea.Rotation>=90 && (chartArea.Rotation<225 || chartArea.Rotation>=270))
							drawRight=true;
						else
							drawLeft=true;
						break;
				}
                PointF startPoint;
                PointF endPoint;
                // Reversed order walks from the far end, which changes where ticks land when
                // TickMarkSpacing does not divide evenly into the intervals.
                if (!axis.IsPlotOrderReversed)
                {
                    startPoint = axisPoints[0];
                    endPoint = axisPoints[1];
                }
                else
                {
                    startPoint = axisPoints[1];
                    endPoint = axisPoints[0];
                }
		
				float stepX=(endPoint.X-startPoint.X)/intervals;
				float stepY=(endPoint.Y-startPoint.Y)/intervals;
		
				// Check if zero-length segment
				if(stepX==0f && stepY==0f)
					return;
				float x=startPoint.X;
                float y=startPoint.Y; 
                // Ticks continue while y is within the segment, inclusive in either direction, or
                // rounds to an endpoint, so float drift does not drop the last tick. From y 400 to
                // 100 with 3 intervals and spacing 1, ticks fall at 400, 300, 200 and 100.
                while (startPoint.Y <= y && y <= endPoint.Y || startPoint.Y >= y && y >= endPoint.Y || 
                    System.Math.Round(y)==System.Math.Round(startPoint.Y) || 
				    System.Math.Round(y) == System.Math.Round(endPoint.Y)) 
				{
					if(drawRight)
						axis.GetAxisLine().DrawLine(x,y,
							x+axis.GetMinTickIndex(),y);
					if(drawLeft)
						axis.GetAxisLine().DrawLine(x-axis.GetMinTickIndex(),y,
							x,y);
					x+=axis.TickMarkSpacing*stepX;
					y+=axis.TickMarkSpacing*stepY;
				}
				bool minorRight=false;
				bool minorLeft=false;
				switch(axis.MinorTickMark)
				{
					case bpl.TickMarkType.Cross:
						minorRight=true;
						minorLeft=true;
						break;
					case bpl.TickMarkType.Inside:
						if(chartArea.Rotation>=90 && (chartArea.Rotation<225 || chartArea.Rotation>=270))
							minorLeft=true;
						else
							minorRight=true;
						break;
					case bpl.TickMarkType.Outside:
						if(chartArea.Rotation>=90 && (chartArea.Rotation<225 || chartArea.Rotation>=270))
							minorRight=true;
						else
							minorLeft=true;
						break;
				}
			
                // Minor ticks start half a spacing in, so they fall midway between major
                // positions, with length GetMaxTickIndex.
                x=startPoint.X + axis.TickMarkSpacing*stepX/2; 
                y=startPoint.Y + axis.TickMarkSpacing*stepY/2; 
                while (startPoint.Y <= y && y <= endPoint.Y || startPoint.Y >= y && y >= endPoint.Y || 
                    System.Math.Round(y) == System.Math.Round(startPoint.Y) || 
                    System.Math.Round(y) == System.Math.Round(endPoint.Y)) 
				{
					if(minorRight)
						axis.GetAxisLine().DrawLine(x,y,
						x+axis.GetMaxTickIndex(),y);
					if(minorLeft)
						axis.GetAxisLine().DrawLine(x-axis.GetMaxTickIndex(),y,
						x,y);
					// With no major ticks, minor marks are also drawn at the major positions, half
					// a step further on. The position is then restored before the full step.
					if(axis.MajorTickMark==bpl.TickMarkType.None)
					{
						x+=axis.TickMarkSpacing*stepX/2;
						y+=axis.TickMarkSpacing*stepY/2;
                        if (startPoint.Y <= y && y <= endPoint.Y || startPoint.Y >= y && y >= endPoint.Y || System.Math.Round(y) == System.Math.Round(startPoint.Y) || System.Math.Round(y) ==System.Math.Round(endPoint.Y))	
						{
							if(minorRight)
								axis.GetAxisLine().DrawLine(x,y,
									x+axis.GetMaxTickIndex(),y);
							if(minorLeft)
								axis.GetAxisLine().DrawLine(x-axis.GetMaxTickIndex(),y,
									x,y);
						}
						x-=axis.TickMarkSpacing*stepX/2;
						y-=axis.TickMarkSpacing*stepY/2;
					}
					x+=axis.TickMarkSpacing*stepX;
					y+=axis.TickMarkSpacing*stepY;
				}
			}
			else
			{
				// For shallow axes, Inside points up when Elevation ≥ 0 and down when it is
				// negative; Outside is the reverse.
				bool drawUp=false;
				bool drawDown=false;
				switch(axis.MajorTickMark)
				{
					case bpl.TickMarkType.Cross:
						drawUp=true;
						drawDown=true;
						break;
					case bpl.TickMarkType.Inside:
						if(chartArea.Elevation>=0)
							drawUp=true;
						else
							drawDown=true;
						break;
					case bpl.TickMarkType.Outside:
						if(chartArea.Elevation>=0)
							drawDown=true;
						else
							drawUp=true;
						break;
				}
                PointF startPoint;
                PointF endPoint;
                if (!axis.IsPlotOrderReversed)
                { 
                    startPoint = axisPoints[0]; 
                    endPoint = axisPoints[1]; 
                } 
                else 
                { 
                    startPoint = axisPoints[1]; 
                    endPoint = axisPoints[0]; 
                } 

				float stepX = (endPoint.X-startPoint.X)/intervals;
				float stepY = (endPoint.Y-startPoint.Y)/intervals;
			
                if (stepX == 0f && stepY == 0f) 
                    return; 
			
                float x=startPoint.X; 
                float y=startPoint.Y; 
                // The walk is bounded by X here, because X changes along a shallow axis.
                while (startPoint.X <= x && x <= endPoint.X || startPoint.X >= x && x >= endPoint.X || 
                    System.Math.Round(x) == System.Math.Round(startPoint.X) || 
                    System.Math.Round(x) == System.Math.Round(endPoint.X)) 
				{
					if (drawUp)
						axis.GetAxisLine().DrawLine(x, y - axis.GetMinTickIndex(), x, y);
					if(drawDown)
						axis.GetAxisLine().DrawLine(x,y,x,y+axis.GetMinTickIndex());
					x+=axis.TickMarkSpacing*stepX;
					y+=axis.TickMarkSpacing*stepY;
				}
				bool minorUp=false;
				bool minorDown=false;
			
			
				switch(axis.MinorTickMark)
				{
					case bpl.TickMarkType.Cross:
						minorUp=true;
						minorDown=true;
						break;
					case bpl.TickMarkType.Inside:
						if(chartArea.Elevation >=0)
							minorUp=true;
						else
							minorDown=true;
						break;
					case bpl.TickMarkType.Outside:
						if(chartArea.Elevation>=0)
							minorDown=true;
						else
							minorUp=true;
						break;
				}
			
                // Same midway offset as the steep branch, with minor ticks drawn vertically.
                x=startPoint.X + axis.TickMarkSpacing*stepX/2; 
                y=startPoint.Y + axis.TickMarkSpacing*stepY/2; 
                while (startPoint.X <= x && x <= endPoint.X || startPoint.X >= x && x >= endPoint.X || 
                    System.Math.Round(x) == System.Math.Round(startPoint.X) || 
                    System.Math.Round(x) == System.Math.Round(endPoint.X)) 
				{
                    if(minorUp)
						axis.GetAxisLine().DrawLine(x,y-axis.GetMaxTickIndex(),x,y);
                    if(minorDown)
						axis.GetAxisLine().DrawLine(x,y,x,y+axis.GetMaxTickIndex());
					if(axis.MajorTickMark == bpl.TickMarkType.None)
					{
						x+=axis.TickMarkSpacing*stepX/2;
						y+=axis.TickMarkSpacing*stepY/2;
                        if (startPoint.Y <= y && y <= endPoint.Y || startPoint.Y >= y && y >= endPoint.Y || 
                            System.Math.Round(y) == System.Math.Round(startPoint.Y) || System.Math.Round(y) == System.Math.Round(endPoint.Y))	
						{
							if(minorUp)
								axis.GetAxisLine().DrawLine(x,y-axis.GetMaxTickIndex(),x,y);
							if(minorDown)
								axis.GetAxisLine().DrawLine(x,y,x,y+axis.GetMaxTickIndex());
						}
						x-=axis.TickMarkSpacing*stepX/2;
						y-=axis.TickMarkSpacing*stepY/2;
					}
					x+=axis.TickMarkSpacing*stepX;
					y+=axis.TickMarkSpacing*stepY;
				} 
			}
			// If no crossing shift remains, the method ends; otherwise the points move to the
			// crossing and the loop repeats once.
			if(crossOffset<=0)
				return;
			axisPoints[0].Y-=crossOffset;
			axisPoints[1].Y-=crossOffset;
			crossOffset=0;
		}
	}
	}
}
