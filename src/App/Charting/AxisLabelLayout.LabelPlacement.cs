/*
 * Works out where axis tick labels go and draws them. It decides whether labels sit centred
 * between categories, counts stagger rows, measures labels and sets end margins, formats category
 * and date labels, and draws multi-level category groups with separator lines. Date helpers
 * convert serial numbers to DateTime and back through ChartMath, using the chart area's 1904 flag.
 * SetLabelMargins writes the axis fields ynt and ynu. HideOverlappingLabels can switch off label
 * positions and axis visibility, which IsLabelVisible, ShouldOffsetLabels and SetLabelMargins then
 * read.
 */
using System;
using System.Collections;
using System.Drawing;
using System.ComponentModel;

namespace App.Charting
{
	internal partial struct AxisLabelLayout
	{
		/// <summary>
		/// returns number of stagger row used by the category axis
		/// </summary>
		private static int GetLabelInterval(bgq.Axis axis)
		{
			// Category axes read the first group and other axes the second; when the series
			// collection's flag for that axis is off, or there is only one label, the result is 1.
			ArrayList arrCollection ;
			l.ChartArea bg = (l.ChartArea) axis.GetChartArea();
			bool isStaggered = false;
			if (axis.GetAxisType() == aci.AxisOrientation.Category)
			{
				arrCollection = bg.GetSeriesCollection().GetFirstGroup();
				bg.GetSeriesCollection().GetGroupLists();
				isStaggered = bg.GetSeriesCollection().yoy;
			}
			else
			{
				arrCollection = bg.GetSeriesCollection().GetSecondGroup();
				bg.GetSeriesCollection().GetSortedGroups();
				isStaggered = bg.GetSeriesCollection().yoz;
			}
			if(isStaggered == false )
				return 1;
			if(arrCollection.Count == 1)
				return 1;

			int nMaxStaggerRow = 1;
			float fTickLabelWidth = int.MaxValue;
			float fTickLabelBetweenGap = 0.0f;
			float fAdditionalGap = 0.0f;
			bool bTickLabelsVisible = true;	

			// Labels with an empty or null Tag count as gaps: gaps before the first tagged label
			// add to fTickLabelBetweenGap, and later ones add to fAdditionalGap.
			for(int order =0 ;order< arrCollection.Count ;order++)
			{
				cfk.ChartLabel obj = (cfk.ChartLabel)arrCollection[order];
				if (obj.Tag()==null || obj.Tag().Equals("")) 
				{
					if(bTickLabelsVisible ) 
						fTickLabelBetweenGap ++;
					else
						fAdditionalGap ++;
					continue;
				}
				if(bTickLabelsVisible)
				{
					// A tagged label at index 0 sets the leading gap to 100, so the first later
					// tagged label's gap decides the row count.
					if(order == 0)
						fTickLabelBetweenGap = 100;// if first tick label visible stagger row logic will not make any diffrence;
	  
					if( fTickLabelBetweenGap <= 0)
						return 1;
					bTickLabelsVisible = false;
					continue;
				}
				else 
				{
					if (order == arrCollection.Count)
						fAdditionalGap = 100;
					
					// The gap kept is the smaller of the leading gap and half the trailing gap,
					// and it carries over to the next tagged label. Example: tags at indexes 2 and
					// 7 give a leading gap of 2 and a trailing gap of 4, so min(2, 2) = 2 and rows
					// = round(2 + 1 + 2) = 5.
					fAdditionalGap = (fTickLabelBetweenGap <= fAdditionalGap/2 ) ? fTickLabelBetweenGap: fAdditionalGap/2;
					fTickLabelBetweenGap =fAdditionalGap ;
					nMaxStaggerRow=ato.ChartMath.RoundToInt((fTickLabelBetweenGap+(1+fAdditionalGap)));//(1 gap left blank)_
					if (nMaxStaggerRow >1  )
					{
						// Keeps the smallest row count over all tagged labels; any count of 1 or
						// less ends the search with 1.
						if(nMaxStaggerRow < fTickLabelWidth)
						{
							fTickLabelWidth = nMaxStaggerRow ;
						}
						continue;
					}
					else
					return 1;
				}
			}
			if(fTickLabelWidth != int.MaxValue )
				return (int)fTickLabelWidth;
			else
				return 1;
		}
		/// <summary>
		/// True when the visible axis shows labels and is a value or secondary value axis, belongs
		/// to a scatter or radar chart, or sits on tick marks with rotation 0 outside Gantt and
		/// KagiLine charts. A hidden axis or a None label position gives false.
		/// </summary>
		internal static bool IsLabelVisible(bgq.Axis axis, age.ChartSeries bg)
		{
			if (axis.IsVisible)
			{
				if(axis.TickLabelPosition == boz.TickLabelPosition.None)
					return false;
				if(axis.GetAxisType() == aci.AxisOrientation.Value || axis.GetAxisType() == aci.AxisOrientation.SecondaryValue || bg.GetChartType() == Stacking.ChartType.Scatter )
				{
					return true;
				}
				if(bg.GetChartType() == Stacking.ChartType.Radar)
					return true;

				if(axis.AxisBetweenCategories ==false && axis.GetTickLabelStyle().Rotation == 0 && bg.GetChartType() !=Stacking.ChartType.Gantt && bg.GetChartType() != Stacking.ChartType.KagiLine  )
					return true;
				else
					return false;
			}
			return false;
		}
		/// <summary>
		/// True only for a category or secondary category axis whose labels are not accepted by
		/// IsLabelVisible, that sits between categories, is not in a Gantt or KagiLine chart and
		/// has a rotation other than 0 or ±90.
		/// </summary>
		internal static bool ShouldOffsetLabels(bgq.Axis axis, age.ChartSeries bg)
		{
			if (axis.IsVisible)
			{
				if (axis.TickLabelPosition == boz.TickLabelPosition.None)
					return false;

				if(IsLabelVisible(axis,bg))
					return false;

				if (axis.GetAxisType() == aci.AxisOrientation.Category || axis.GetAxisType() == aci.AxisOrientation.SecondaryCategory)
					if (axis.AxisBetweenCategories && bg.GetChartType()!= Stacking.ChartType.Gantt && bg.GetChartType()!= Stacking.ChartType.KagiLine && Math.Abs(axis.GetTickLabelStyle().Rotation) != 90  && axis.GetTickLabelStyle().Rotation != 0)
						return true;
				return false;
			}
			return false;
		}
		/// <summary>
		/// Formats each label with the same DataLabelLayout.FormatValue call used for drawing, and
		/// returns the largest width and the largest height seen, which may come from different
		/// labels; an empty list gives 0 x 0.
		/// </summary>
		private static Size MeasureLabels(Graphics2.RenderContext p, System.Collections.IList arrCollection,int nRotation, ckl.LabelStyle prop, System.Drawing.SizeF maxAllowedSize)
		{
			int maxWidth = 0;
			int maxHeight = 0;

			// SizeF is a value type, so this 4-unit widening affects only this call's measuring
			// limit and not the caller's size.
			maxAllowedSize.Width = maxAllowedSize.Width + 4;

			for(int order =0 ;order< arrCollection.Count ;order++)
			{
				cfk.ChartLabel obj = (cfk.ChartLabel)arrCollection[order];
				string data = App.Charts.Labels.DataLabelLayout.FormatValue(prop.GetAxis().GetChartArea().vmethod_2(), obj.Tag(), obj.Text(), obj.IsVisible());
				Size size = TextMeasurement.TextMeasurer.MeasureRotatedText(p,data,nRotation,prop.Font,maxAllowedSize,alf.TextAlignment.Center,alf.TextAlignment.Center);
				if (size.Width > maxWidth)
					maxWidth = size.Width ;
				if (size.Height > maxHeight)
					maxHeight = size.Height ;
			}

			return new Size(maxWidth,maxHeight);
		}

		/// <summary>
		/// Only the first and last values in ynv are formatted and measured; half the width of each
		/// label (b true) or half its height becomes the left or right margin stored in ynt and
		/// ynu. A position of None returns before anything is written.
		/// </summary>
		internal static void SetLabelMargins(Graphics2.RenderContext oGrap, bgq.Axis prop, age.ChartSeries chart, bool b)
		{
			if (prop.TickLabelPosition == boz.TickLabelPosition.None)
				return ;
		
			acj.DataPoint objHelper = chart.GetPoints().GetPoint(0);
			Stacking.ChartType chartType =chart.GetChartType();
			ckl.LabelStyle objFont = prop.GetTickLabelStyle();
			string format = objHelper != null ? objHelper.vmethod_6() : null;
			bool isThousSep = objHelper != null && objHelper.IsNumberFormatLinked();
			
			bool isDoubleToDateConversion = false;
			if(objFont.LinkedSource  && objHelper !=null)
				isDoubleToDateConversion = true;

			int frLeft = 0;
			int frRight = 0;
			for (int i = 0; i < prop.ynv.Count; i++)
			{
				// With a single value both ends come from the same label; an empty ynv leaves both
				// margins at 0.
				if (i == 0 || i == prop.ynv.Count - 1)
				{
					string data = "";
					// Applies the display unit as a power of ten, for example value 2 with unit 3
					// becomes 2000.
					double axisValue = (double)(prop.ynv[i]) * Math.Pow(10, (int)prop.GetDisplayUnit().GetUnit());
					// The date path applies only when the label style is linked to its source and
					// the series has a first point; it then uses that point's number format,
					// replaced by a fixed pattern for time-scale chart types.
					if (isDoubleToDateConversion)
					{
						if(Charting11.AxisScaleHelper.IsTimeScaleType(chartType))
							format = "dd-mm-yy";
						data = App.Charts.Labels.DataLabelLayout.FormatValue(prop.GetChartArea().vmethod_2(),axisValue,format,isThousSep);
					}
					else
						data = FormatCategoryLabel(prop, axisValue);
					Size textArea = TextMeasurement.TextMeasurer.MeasureRotatedText(prop.GetChartArea().imethod_0(),data,objFont.Rotation,objFont.Font, new System.Drawing.SizeF(prop.GetChartArea().GetPlotArea().yqb.Width ,prop.GetChartArea().GetPlotArea().yqb.Height),alf.TextAlignment.Center,alf.TextAlignment.Center);					
					if (i ==0)
						if(b==true )
							frLeft = textArea.Width / 2;
						else
							frLeft = textArea.Height / 2;
					if (i == prop.ynv.Count - 1)
						if (b == true)
							frRight = textArea.Width / 2;
						else
							frRight = textArea.Height / 2;
				}
			}

            // When plot order is reversed the first value is drawn at the right end, so the two
            // margins change places.
            if (prop.IsPlotOrderReversed)
            {
                int temp = frLeft;//take the swap the value
                frLeft = frRight;
                frRight = temp;
            }

			prop.ynt = frLeft;
			prop.ynu = frRight;
		}

		/// <summary>
		/// isFrom1904 selects which date system ChartMath uses to interpret the serial number.
		/// </summary>
		internal static DateTime ToDate(double cls, bool isFrom1904)
		{
			return ato.ChartMath.SerialToDate(cls,isFrom1904);
		}
		
		/// <summary>
		/// The cast drops any fractional time part that the serial value carries.
		/// </summary>
		internal static int ToSerial(DateTime value, bool isFrom1904)
		{
			return (int)ato.ChartMath.DateToSerial(value,isFrom1904);
		}
		/// <summary>
		/// Time-scale category axes turn the value into a date and format it with the label style's
		/// format or a fallback; every other axis formats the raw value with the style's
		/// thousands-separator flag.
		/// </summary>
		internal static string FormatCategoryLabel(bgq.Axis axisInfo, object value)
		{
			string format = axisInfo.GetTickLabelStyle().imethod_0();
			bool isThousourSeperator = axisInfo.GetTickLabelStyle().HasThousandsSeparator();
			string strData = "";
			if((axisInfo.GetAxisType() == aci.AxisOrientation.Category || axisInfo.GetAxisType() == aci.AxisOrientation.SecondaryCategory) && axisInfo.CategoryType == Categories.AxisCategoryType.TimeScale )
			{
				// The value's text must parse as an integer, because int.Parse is used before the
				// date conversion.
				DateTime dt = ToDate(int.Parse(value.ToString()),axisInfo.GetChartArea().vmethod_0());
				if(format !="")
				{
					try
					{
						// The formatted output is discarded; the call only tests whether the
						// format is valid for DateTime, and if it throws, the same fallback as an
						// empty format is used.
						dt.ToString(format);
					}
					catch
					{
						if(axisInfo.BaseUnitScale == Units.DateUnit.Days)
							format ="dd-MMM-yy";
						else if(axisInfo.BaseUnitScale == Units.DateUnit.Months)
							format = "MMM-yy";
						else
							format = "yyyy";
					}
				}
				else
				{
					// Fallback by base unit: Days gives day-month-year, Months gives month-year,
					// and any other unit gives the year alone.
					if(axisInfo.BaseUnitScale == Units.DateUnit.Days)
						format = "dd-MMM-yy"; 
					else if(axisInfo.BaseUnitScale == Units.DateUnit.Months)
						format = "MMM-yy";
					else 
						format="yyyy";
				}

				strData = Evaluation.ExpressionEvaluator.EvaluateFormula(axisInfo.GetChartArea().vmethod_2(),dt,format);
			}
			else 
				strData = App.Charts.Labels.DataLabelLayout.FormatValue(axisInfo.GetChartArea().vmethod_2(),value,format,isThousourSeperator);
			return strData;
		}

		/// <summary>
		/// Days returns the plain serial difference; Months counts calendar months and ignores the
		/// day, so 31 March minus 1 February gives 1; any other unit returns the year difference.
		/// </summary>
		internal static int GetUnitDifference(Units.DateUnit t,int v1,int v2, bool is1904)
		{
			DateTime dt1 = ToDate(v1,is1904);
			DateTime dt2 = ToDate(v2,is1904);
			if(t ==Units.DateUnit.Days)
				return (int)(v1 - v2);
			else if(t ==Units.DateUnit.Months)
				return (int)((dt1.Year - dt2.Year)*12+dt1.Month - dt2.Month);
			else 
				return (int)(dt1.Year - dt2.Year);
		}

		/// <summary>
		/// Like GetUnitDifference, but a partly covered unit counts as a whole one.
		/// </summary>
		internal static int GetUnitCount(Units.DateUnit t, int v1, int v2, bool is1904)
		{
			int result;

			DateTime dt1 = ToDate(v1, is1904);
			DateTime dt2 = ToDate(v2, is1904);

			if (t == Units.DateUnit.Days)
				result = (int)(v1 - v2);
			else if (t == Units.DateUnit.Months)
	        {
				result = (int)((dt1.Year - dt2.Year) * 12 + dt1.Month - dt2.Month);
				// Example: 20 March against 15 January gives 2 months, and since 20 > 15 the
				// result is 3.
				if (dt1.Day - dt2.Day > 0)
					result++;
			}
			else
			{
				result = dt1.Year - dt2.Year;
				// For years, a later month or a later day in v1 adds one year.
				if (dt1.Month - dt2.Month > 0 || dt1.Day - dt2.Day > 0)
					result++;
			}

			return result;
		}
		
		/// <summary>
		/// Adds BaseTimeUnitScaleValue units to value2 and returns the new serial. The unit is
		/// tobeScaledUnit but may be no finer than the current base: a Months base turns Days into
		/// Months, and any other base turns it into years.
		/// </summary>
		internal static int AddDateUnits(Units.DateUnit curBaseTimeUnit ,Units.DateUnit tobeScaledUnit, int BaseTimeUnitScaleValue, int value2, bool is1904)
		{
			DateTime dt2 = ToDate(value2,is1904);
			DateTime dt = default (DateTime) ;
			if(curBaseTimeUnit == Units.DateUnit.Days)
			{
				if(tobeScaledUnit == Units.DateUnit.Days)
					dt = dt2.AddDays(BaseTimeUnitScaleValue);
				else if(tobeScaledUnit == Units.DateUnit.Months)
					dt = dt2.AddMonths(BaseTimeUnitScaleValue);
				else 
					dt = dt2.AddYears(BaseTimeUnitScaleValue);
			}
			else if(curBaseTimeUnit == Units.DateUnit.Months)
			{
				if(tobeScaledUnit == Units.DateUnit.Months)
					dt = dt2.AddMonths(BaseTimeUnitScaleValue);
				else
					dt = dt2.AddYears(BaseTimeUnitScaleValue);
			}
			else
				dt = dt2.AddYears(BaseTimeUnitScaleValue);

			return ToSerial(dt,is1904);
		}
		/// <summary>
		/// Moves a serial back to the first day of its month or year; Days values come back
		/// unchanged.
		/// </summary>
		internal static int GetPeriodStart(Units.DateUnit scaleTime,int value,bool is1904)
		{
			if(scaleTime ==Units.DateUnit.Days )
				return value;
			else if(scaleTime ==Units.DateUnit.Months )
			{
				DateTime dt = ToDate(value,is1904);
				DateTime dtFirstDay = new DateTime(dt.Year,dt.Month,1);
				return ToSerial(dtFirstDay,is1904);
			}
			else
			{
				DateTime dt = ToDate(value,is1904);
				DateTime dtActual = new DateTime(dt.Year,1,1);
				return ToSerial(dtActual,is1904);
			}
		}

		/// <summary>
		/// Counts the leaf labels under a label recursively; a label with null or empty children
		/// counts as 1, so a parent with one leaf and one child holding two leaves gives 3.
		/// </summary>
		internal static int CountLeafItems( cfk.ChartLabel cat)
		{
			int val = 0;
			if(cat.Labels() !=null && cat.Labels().Count!=0)
			{
				for(int i = 0; i < cat.Labels().Count; i++)
				{
					cfk.ChartLabel cat1 = (cfk.ChartLabel)(cat.Labels()[i]);
					val = val + CountLeafItems(cat1);
				}
				return val;
			}
			else
				return 1;
		}

		/// <summary>
		/// Draws one row per level in categoryArr, each label centred over the span of its leaf
		/// categories, with separator lines between categories, and moves pt past each row.
		/// </summary>
		private static void DrawLabelGroups(Graphics2.RenderContext o,ArrayList[] categoryArr,float thickness,float pt,float ysep,bool bottom,bgq.Axis axisInfo,double gap,ckl.LabelStyle prop,alf.TextAlignment alignment,float angle, Rectangle rect,bool isYAxis)
		{
			// staggerrow stays 0 and is passed as the rotation, so every group label is measured
			// and drawn unrotated.
			int	 staggerrow =0;


			for(int i =0; i<categoryArr.Length ; i++)
			{
				IList clist= categoryArr[i];
				SizeF size = new SizeF(0.0f,0.0f);
				// Rectangle sizes are int, so this is integer division, and a level with no labels
				// would divide by zero.
				if(isYAxis == true)
				{
					size.Height = rect.Height/clist.Count;
					size.Width = rect.Width *0.5f;
				}
				else
				{
					size.Width = rect.Width/clist.Count;
					size.Height = rect.Height *0.5f;
				}
				
				Size toBeUsed = MeasureLabels(o,clist,staggerrow,prop,size) ;
				float pt1 = thickness;
				for(int j=0; j<clist.Count ;j++)
				{
					cfk.ChartLabel aCategory = (cfk.ChartLabel)clist[j]; 
					string data = App.Charts.Labels.DataLabelLayout.FormatValue(axisInfo.GetChartArea().vmethod_2(),aCategory.Tag(),aCategory.Text(),aCategory.IsVisible());
					
					int gapCountInCategory  = CountLeafItems( aCategory);
					float unitWidthForCategory = (float)(gapCountInCategory * gap);
					float xpos;
					// Each category spans leaf count x gap. Example: pt1 = 100, 3 leaves, gap 20
					// and label width 30 give a span of 60 and xpos = 100 + 30 - 15 = 115;
					// reversed order centres the label on the other side of pt1.
					if(axisInfo.IsPlotOrderReversed == false)
						xpos= pt1 + (unitWidthForCategory/2) - (toBeUsed.Width/2);
					else
						xpos= pt1 - (unitWidthForCategory/2) - (toBeUsed.Width/2);

					float ypos = bottom ? pt :pt - toBeUsed.Height ;
					RectangleF r1 = new RectangleF(xpos,ypos,toBeUsed.Width ,toBeUsed.Height);
					DrawRotatedText(o,Rectangle.Round(r1),data,staggerrow,prop.Font,prop.FontColor,alf.TextAlignment.Center,alignment); 

					// Separator at the category's starting edge pt1.
					global::Charting.Lines.LineHelper.DrawLine(o,pt1,angle,pt1,pt,axisInfo.GetAxisLine());

					if (axisInfo.MajorTickMark != bpl.TickMarkType.None)
					{
						float ypos1 = bottom ? pt + (ysep + toBeUsed.Height) : pt - (ysep + toBeUsed.Height) ;
						// Child labels get only separator lines, placed one row further out by the
						// same step that moves pt.
						DrawNestedLabels(o,aCategory.Labels(),pt1,angle,ypos1,bottom,axisInfo,gap);
					}
					if (axisInfo.IsPlotOrderReversed == false)
						pt1 += unitWidthForCategory;
					else
						pt1 -= unitWidthForCategory;
				}
				// After the loop pt1 sits at the far edge of the last category, so this closes the
				// row.
				global::Charting.Lines.LineHelper.DrawLine(o,pt1,angle,pt1,pt,axisInfo.GetAxisLine());

				// Rows grow downward when bottom is true and upward otherwise, each taking label
				// height plus ysep.
				if (bottom)
					pt += ysep + toBeUsed.Height ;
				else
					pt -= (ysep + toBeUsed.Height);

			}
		}

		/// <summary>
		/// Walks the children from x, moving by each child's leaf span, and draws a line at each
		/// child's end edge between y and thickness; no line is drawn at x itself.
		/// </summary>
		private static void DrawNestedLabels(Graphics2.RenderContext oGrap,aoc.DataPointList cList ,float x ,float y, float thickness, bool bottom,bgq.Axis axisInfo,double gap)
		{
			float pt1 = x;
			for(int j=0; j<cList.Count ;j++)
			{
				cfk.ChartLabel aCategory = (cfk.ChartLabel)(object)cList[j]; 
				int gapCountInCategory  = CountLeafItems( aCategory);
				float unitWidthForCategory = (float)(gapCountInCategory * gap);

				if(axisInfo.IsPlotOrderReversed == false)
					pt1 = pt1 + unitWidthForCategory;
				else
					pt1 = pt1 - unitWidthForCategory;

				global::Charting.Lines.LineHelper.DrawLine(oGrap,pt1,y,pt1,thickness,axisInfo.GetAxisLine());
			}
		}

		/// <summary>
		/// Returns the value axis for a category axis and the category axis for a value axis,
		/// within the same primary or secondary group; any other axis type gives null.
		/// </summary>
		internal static bgq.Axis GetAxisOfKind(bgq.Axis axisInfo)
		{
			bgq.Axis axisInfoClone = null;
			if(axisInfo.GetAxisType() == aci.AxisOrientation.Category)
				axisInfoClone = axisInfo.GetChartArea().GetPrimaryValueAxis() ;
			else if(axisInfo.GetAxisType() == aci.AxisOrientation.SecondaryCategory)
				axisInfoClone = axisInfo.GetChartArea().GetSecondaryValueAxis() ;
			else if(axisInfo.GetAxisType() == aci.AxisOrientation.Value)
				axisInfoClone = axisInfo.GetChartArea().GetPrimaryCategoryAxis() ;
			else if(axisInfo.GetAxisType() == aci.AxisOrientation.SecondaryValue)
				axisInfoClone = axisInfo.GetChartArea().GetSecondaryCategoryAxis() ;

			return axisInfoClone;

		}
		/// <summary>
		/// Draws the string on a rectangle based on the passed parameters.
		/// </summary>
		/// <param name="o">Graphics object used to draw.</param>
		/// <param name="rect">Rectangle</param>
		/// <param name="data">Text to be drawn.</param>
		/// <param name="rotation">Rotation of the text.</param>
		/// <param name="fnt">Font.</param>
		/// <param name="clr">Forecolor</param>
		/// <param name="hAlign">HAlgin value.</param>
		/// <param name="vAlign">VAlgin value.</param>
		public static void DrawRotatedText(Graphics2.RenderContext o, Rectangle rect,string data,int rotation,Font fnt,Color clr,alf.TextAlignment hAlign, alf.TextAlignment vAlign)
		{
			StringFormat strDraw=new StringFormat();
			strDraw.Alignment = TextMeasurement.TextMeasurer.ToStringAlignment(hAlign);
			strDraw.LineAlignment = TextMeasurement.TextMeasurer.ToStringAlignment(vAlign);

			// Only 0 and ±90 have dedicated paths; every other angle is measured and centred on
			// the rectangle's centre.
			switch ( Math.Abs(rotation))
			{
				case 90:
					o.TranslateTransform(rect.Left + rect.Width/2,rect.Top + rect.Height/2);
					o.RotateTransform(-rotation);
					// After rotating about the centre, width and height swap, so a 40 x 100 box
					// becomes (-50, -20, 100, 40) around the origin.
					rect =new Rectangle(-rect.Height/2,-rect.Width/2,rect.Height,rect.Width);
					o.iar(data,fnt,new SolidBrush(clr),rect,strDraw);
					o.Reset();
					break;

				case 0:
					o.iar(data,fnt,new SolidBrush(clr),rect,strDraw);			
					break;

				default:
				{
					// The rectangle's diagonal is used as the width limit, with wrapping off, so
					// the rotated text is measured as one line.
					double r = Math.Sqrt(Math.Pow(rect.Width,2) + Math.Pow(rect.Height,2));
					strDraw.FormatFlags = StringFormatFlags.NoWrap;
					SizeF sz = o.MeasureString(data,fnt,(int)r,strDraw);
					o.TranslateTransform(rect.Left + rect.Width/2,rect.Top + rect.Height/2);
					o.RotateTransform(-rotation);
					RectangleF newrect = new RectangleF (-sz.Width/2,-sz.Height/2,sz.Width,sz.Height);
					o.DrawStringF(data,fnt,new SolidBrush(clr),newrect,strDraw);
					o.Reset();
					break;
				}

			}
		}
		/// <summary>
		/// Draws one label rotated about pt, trimmed with an ellipsis so that its footprint along
		/// the axis fits in toBeUsed.Width.
		/// </summary>
		internal static void DrawTrimmedText(Graphics2.RenderContext oGrap, string data, PointF pt, SizeF toBeUsed, int rotation, Font font, Color clr, adv.LabelAlignment TickLabelPosition)
		{
			using (Brush brush = new SolidBrush(clr))
			{
				StringFormat strDraw = new StringFormat(StringFormat.GenericTypographic);
				strDraw.Trimming = StringTrimming.EllipsisCharacter;
				SizeF strDim = oGrap.GetTextExtentPointW_Ex(data, font, pt, new StringFormat(StringFormat.GenericTypographic));
				double theta = Math.Abs(rotation) / 180.0 * 3.141592653589793;
				// Footprint along the axis = width·cos θ + height·sin θ.
				float length = (float)(strDim.Width * Math.Cos(theta) + strDim.Height * Math.Sin(theta));
				float smthgEqual = 0.0f;
				// When the footprint is too wide, the width is solved from that formula; at 0°,
				// 120-wide text in an 80 space becomes 80 wide and is trimmed.
				if (length <= toBeUsed.Width)
				{
					smthgEqual = strDim.Width;
				}
				else
					smthgEqual = (float)((toBeUsed.Width - strDim.Height * Math.Sin(theta)) / Math.Cos(theta));

				// Half the rotated height's horizontal share moves the anchor so that the text's
				// corner, not its centre line, meets pt.
				float xTrans = (float)(strDim.Height * Math.Sin(theta)) / 2.0f;
				oGrap.TranslateTransform(pt.X, pt.Y);
				oGrap.RotateTransform(-rotation);
				RectangleF newrect = RectangleF.Empty;
				// For Bottom, positive rotation makes the text end at pt, right-aligned, and other
				// rotations start it there; Top uses the opposite sign rule.
				if (TickLabelPosition == adv.LabelAlignment.Bottom)
				{

					if (rotation > 0)
					{
						newrect = new RectangleF(-smthgEqual, 0, smthgEqual, strDim.Height);
						strDraw.Alignment = StringAlignment.Far;
						oGrap.TranslateTransform(-xTrans,0.0f);
					}
					else
					{
						newrect = new RectangleF(0, 0, smthgEqual, strDim.Height);
						strDraw.Alignment = StringAlignment.Near;
						oGrap.TranslateTransform(xTrans,0.0f);
					}
					newrect.Y-=strDim.Height/2;
				}
				else if (TickLabelPosition == adv.LabelAlignment.Top)
				{

					if (rotation < 0)
					{
						newrect = new RectangleF(-smthgEqual, 0, smthgEqual, strDim.Height);
						strDraw.Alignment = StringAlignment.Far;
						oGrap.TranslateTransform(-xTrans,0.0f);
					}
					else
					{
						newrect = new RectangleF(0, 0, smthgEqual, strDim.Height);
						strDraw.Alignment = StringAlignment.Near;
						oGrap.TranslateTransform(xTrans,0.0f);
					}
					newrect.Y-=strDim.Height/2;
				}

				else if (TickLabelPosition == adv.LabelAlignment.Left)
				{

					// Left always ends at pt; any other position starts at pt; both are centred
					// vertically on pt.
					newrect = new RectangleF(-smthgEqual, -strDim.Height/2, smthgEqual, strDim.Height);
					strDraw.Alignment = StringAlignment.Far;
					oGrap.TranslateTransform(-xTrans,0.0f);
				}
				else
				{
					newrect = new RectangleF(0, -strDim.Height/2, smthgEqual, strDim.Height);
					strDraw.Alignment = StringAlignment.Near;
					oGrap.TranslateTransform(xTrans,0.0f);
				}
				newrect.Height+=3;

				oGrap.DrawStringF(data, font, brush, newrect, strDraw);
				oGrap.Reset();
			}
		}


		/// <summary>
		/// Does nothing when the plot area's yrd() is true or when elevation is zero or more.
		/// </summary>
		internal static void HideOverlappingLabels(l.ChartArea p)
		{
			if(p.GetPlotArea().yrd())
				return ;
			bool isLabelZero = false;
			// isLabelZero holds when the primary value axis minimum equals its crossing value.
			if(p.GetPrimaryValueAxis().MinValue == p.GetPrimaryValueAxis().CrossAt)
				isLabelZero = true;

			if(p.Elevation <0)//xElevation<0 in excel model the axis are invisible (xelevation could be 0 for category but this case will be taken care by gridline)
			{
				// In that case the category and series axes lose both their labels and their
				// visibility.
				if(isLabelZero == true)
				{
					p.GetPrimaryCategoryAxis().TickLabelPosition = boz.TickLabelPosition.None;
					p.GetSeriesAxis().TickLabelPosition = boz.TickLabelPosition.None;
					p.GetPrimaryCategoryAxis().IsVisible = false;
					p.GetSeriesAxis().IsVisible = false;
				}
				else
				{
					// Otherwise only labels placed next to the axis are turned off, and both axes
					// stay visible.
					if(p.GetPrimaryCategoryAxis().TickLabelPosition == boz.TickLabelPosition.NextToAxis)
					{
						p.GetPrimaryCategoryAxis().TickLabelPosition = boz.TickLabelPosition.None;
						p.GetSeriesAxis().TickLabelPosition = boz.TickLabelPosition.None;
					}
				}
			}
		}
	}
}
