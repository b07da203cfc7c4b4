/*
 * Measures and draws the text labels attached to chart data points. MeasureLabel and DrawLabelAt
 * build the label text in the same way: category text comes from the point itself (plain scatter
 * and bubble), from the axis group's label list, or from the axis category values; value text is
 * scaled for a logarithmic axis or the display unit; the bubble size is formatted too. The shown
 * parts are joined with the separator in a fixed order, unless the label carries explicit text.
 * MeasureLabel returns the text size plus any legend key width. DrawLabelAt clamps the rectangle
 * into the chart area, paints background, border and legend key, then draws the text through
 * DrawTextWithRotation, in red when a linked format marks a negative number.
 */
#region Using directives

using System;
using System.Drawing;
using System.Drawing.Text;
using System.Collections;

using Graphics2;
using App.Charting;
using App.Charting4;
using alf;
using l;
using bgq;
using AxisRoles;
using cfk;
using Charting.Fills;
using cje;
using Charting.Lines;
using ato;
using acj;
using cie;
using bxc;
using age;
using Charting11;
using Charting14;
using Config2;
using Evaluation;
using Formatting4;
using GraphicsUtilities;
using Stacking;
using TextMeasurement;

#endregion

namespace App.Charts.Labels
{
	/// <summary>
	/// Holds no instance state: every member is static, so it is used only as a namespace for
	/// layout helpers.
	/// </summary>
	internal struct DataLabelLayout
	{
		/// <summary>
		/// Pixel margin added around the label background: top and bottom always, left and right
		/// only when a legend key is shown. It is a mutable static, so a change affects every label
		/// drawn afterwards.
		/// </summary>
		internal static int LegendKeyPadding = 3;

		/// <summary>
		/// Returns the space needed by the label of point z in series i. Width is limited to
		/// valueWidth and height to half the chart area height. Returns a zero size when the label
		/// shows nothing or its composed text is empty. The text building below must stay in step
		/// with DrawLabelAt, or measured and drawn labels will differ.
		/// </summary>
		internal static SizeF MeasureLabel(RenderContext g,
										   Axis axis,
										   SeriesCollection points,
										   int i,
										   int z,
										   int valueWidth)
		{
			ChartSeries ts=points.SeriesAt(i);
			ChartArea area=ts.GetChartArea();
			DataPoint p=ts.GetPoints().GetPoint(z);
			DataLabel l=p.GetDataLabel();

			if (!l.HasDisplayedText()) 
                return new SizeF(0,0);

			bool hasLabels;
			ArrayList labels;
			ArrayList labelSource;

			// The axis group picks which label list and which enable flag apply: the first group
			// for the primary axis, the second group otherwise.
			if (axis.GetAxisGroup()==AxisGroup.Primary)
			{
				hasLabels=area.GetSeriesCollection().isPrimaryEnabled;
				labels=area.GetSeriesCollection().GetFirstGroup();
				labelSource=labels;
			}
			else
			{
				hasLabels=area.GetSeriesCollection().isSecondaryEnabled;
				labels=area.GetSeriesCollection().GetSecondGroup();
				labelSource=labels;
				// With the secondary category axis hidden, text and formats come from the series
				// list while the ordinal still comes from the secondary group. Indexes are checked
				// against both lists, so a missing entry leaves the text blank.
				if (!area.GetSecondaryCategoryAxis().IsVisible && hasLabels)
					labelSource=area.GetSeriesCollection().GetSeriesList();
			}

			string format=l.GetNumberFormat();
			bool customText=l.HasCustomText();
			bool linkedMark=l.LinkedSource;

			// Find Text to paint
			string seriesName=ts.Name;
			string categoryText="";

			// Only plain Scatter and Bubble take the category text from the point's own category
			// value; every other chart type, including the other scatter and bubble variants,
			// takes one of the two branches below.
			if (IsSpecialLabelType(ts.GetChartType()))
			{
				object categoryValue=p.GetCategoryValue();
				categoryText=FormatValue(area.GetFormatter(), categoryValue, format, customText);
				// With a linked source the point's own category format replaces the label's number
				// format.
				if (linkedMark) categoryText=FormatValue(area.GetFormatter(), categoryValue, p.GetCategoryFormat(), p.IsCategoryFormatLinked());
			}
			else if (hasLabels)
			{
				// Both lists are bounds-checked. With a linked source, the label entry's Text()
				// becomes the number format and its visibility becomes the custom-text flag; an
				// out-of-range index gives an empty format and false.
				string labelFormat=(z<labels.Count && z<labelSource.Count) ? ((ChartLabel)labelSource[z]).Text() : "";
				bool labelCustom=(z<labels.Count && z<labelSource.Count) && ((ChartLabel)labelSource[z]).IsVisible();
				if (linkedMark)
				{
					format=labelFormat;
					customText=labelCustom;
				}
				if (z<labels.Count) 
				{
					object tag=((ChartLabel)labels[z]).Tag();
					// An ordinal of -1 blanks the category text. Otherwise the text is formatted
					// from the tag in labelSource, which can be the series list when the secondary
					// axis is hidden.
					int ordinal=AxisScaleHelper.ToAxisOrdinal(tag, area.UsesDateCategories());
					object sourceTag=(z<labelSource.Count) ? ((ChartLabel)labelSource[z]).Tag() : null;
					categoryText=(ordinal==-1) ? "" : FormatValue(area.GetFormatter(), sourceTag, format, customText);
				}
				else categoryText="";
            }
			else
			{
				// With no group labels enabled, the axis's own category values are used, and an
				// index past their end gives empty text.
				categoryText=(z>=axis.CategoryValues.Count) ? "" : FormatValue(axis.GetChartArea().GetFormatter(), axis.CategoryValues[z], format, customText);
			}

			// A logarithmic axis turns the value into its logarithm and skips display-unit
			// scaling. Any other axis multiplies it by ten to the display unit's power, truncated
			// to an int: 1234 with power -3 becomes 1.234.
			Axis valueAxis=AxisLabelLayout.GetAxisOfKind(axis);
			double yValue=p.YValue;
			yValue=valueAxis.IsLogarithmic ? ChartMath.ToLogarithm(yValue) : yValue;
			yValue=valueAxis.IsLogarithmic ? yValue : yValue*Math.Pow(10d, (int)valueAxis.GetDisplayUnit().GetPower());

			string valueText=FormatValue(valueAxis.GetChartArea().GetFormatter(), yValue, format, customText);
			if (linkedMark) valueText=FormatValue(valueAxis.GetChartArea().GetFormatter(), yValue, p.GetValueFormat(), p.IsValueFormatLinked());

			// Bubble size text is always formatted, but it only reaches the label when
			// IsBubbleSizeShown is set.
			string aPieVal=FormatValue(area.GetFormatter(), p.GetBubbleSize(), format, customText);
			if (linkedMark) aPieVal=FormatValue(p.GetChartArea().GetFormatter(), p.GetBubbleSize(), p.GetBubbleSizeFormat(), p.IsBubbleSizeFormatLinked());
			// A null point shows its null-value text in place of the value; this overrides the
			// linked format applied just above.
			if (p.IsNull()) valueText=p.GetNullValue().ToString();

			string xsep=GetSeparatorText(l.Separator);
			Font markFont=l.GetSeries().Font;
			int markRotation=l.Rotation;
			TextAlignment h=l.TextHorizontalAlignment;
			TextAlignment v=l.TextVerticalAlignment;

			SizeF legKeyReference=new SizeF(0,0);

			// Only the width of this key size feeds the result, added to the measured text width.
			if (l.IsLegendKeyShown) legKeyReference=new SizeF((float)l.GetFontSize(),(float)l.GetTextHeight());
			
			string titleText="";
			// Explicit label text replaces all composed parts. Otherwise the parts go in the order
			// series, category, value, bubble size, and a separator is added only when something
			// precedes: series "S1", an empty category and value "5" with a comma separator give
			// "S1,,5".
			if (l.Text==null)
			{
				if (l.IsSeriesNameShown) 
					titleText+=seriesName;

				if (l.IsCategoryNameShown)
				{
					if (titleText!="") titleText+=xsep;
					titleText+=categoryText;
				}

				if (l.IsValueShown)
				{
					if (titleText!="") titleText+=xsep;
					titleText+=valueText;
				}

				if (l.IsBubbleSizeShown)
				{
					if (titleText!="") titleText+=xsep;
					titleText+=aPieVal;
				}
			}
			else titleText=l.Text;

			SizeF labelSizeRef=new SizeF(valueWidth,area.Height*0.5f);

			// The text is measured before the empty check, so an empty string still costs one
			// measurement call before the zero size is returned.
			Size labelSize=TextMeasurer.MeasureRotatedText(g,titleText,markRotation,markFont,labelSizeRef,h,v);
			if (titleText=="") return new SizeF(0,0);

			if (l.IsLegendKeyShown)	
				return new SizeF(labelSize.Width + legKeyReference.Width, 
                    labelSize.Height);
			else
				return new SizeF(labelSize.Width, labelSize.Height);

		}
		
		/// <summary>
		/// Converts the integer rectangle to floating point and hands it to DrawLabelAt.
		/// </summary>
		internal static void DrawLabelInRectangle(RenderContext g, 
			                             Axis axis,
			                             SeriesCollection points, 
			                             int i, 
			                             int z, 
			                             Rectangle valueRect)
		{
			RectangleF valueRectF=new RectangleF(valueRect.X, valueRect.Y, valueRect.Width, valueRect.Height);
            DrawLabelAt(g, axis, points, i, z, valueRectF);
		}

        /// <summary>
        /// Draws the label of point z in series i inside valueRect. It writes the padded background
        /// rectangle into the series' Bounds, fills and outlines it, draws the legend key if shown,
        /// then draws the text. The category and value text logic mirrors MeasureLabel and adds red
        /// marking for negative numbers under a linked format.
        /// </summary>
        internal static void DrawLabelAt(RenderContext g,
                                        Axis axis,
                                        SeriesCollection points,
                                        int i,
                                        int z,
                                        RectangleF valueRect)
        {
            ChartSeries ts=points.SeriesAt(i);
            ChartArea area=ts.GetChartArea();
            DataPoint p=ts.GetPoints().GetPoint(z);
            DataLabel l=p.GetDataLabel();

            // Clamping happens before the displayed-text check. valueRect is a local copy, so the
            // caller's rectangle is not changed.
            ClampRectangleToBounds(ref valueRect, area);

            if (!l.HasDisplayedText()) return;

			bool hasLabels;
			ArrayList labels;
			ArrayList labelSource;

			if (axis.GetAxisGroup()==AxisGroup.Primary)
			{
				hasLabels=area.GetSeriesCollection().isPrimaryEnabled;
				labels=area.GetSeriesCollection().GetFirstGroup();
				labelSource=labels;
			}
			else
			{
				hasLabels=area.GetSeriesCollection().isSecondaryEnabled;
				labels=area.GetSeriesCollection().GetSecondGroup();
				labelSource=labels;
				if (!area.GetSecondaryCategoryAxis().IsVisible && hasLabels)
					labelSource=area.GetSeriesCollection().GetSeriesList();
			}

			string format=l.GetNumberFormat();
			bool customText=l.HasCustomText();
			bool linkedMark=l.LinkedSource;

            // Find Text to paint
			string seriesName=ts.Name;
			string categoryText="";
			// Set only under a linked source, so the red colour is applied only to linked-format
			// labels.
			bool negativeCategory=false;

            if (IsSpecialLabelType(ts.GetChartType()))
            {
                object categoryValue=p.GetCategoryValue();
                categoryText=FormatValue(area.GetFormatter(), categoryValue, format, customText);
                if (linkedMark)
                {
                    categoryText=FormatValue(area.GetFormatter(), categoryValue, p.GetCategoryFormat(), p.IsCategoryFormatLinked());
                    negativeCategory=IsNegativeValueFormat(categoryValue, p.GetCategoryFormat());
                }
            }
            else if (hasLabels)
            {
				string labelFormat=(z<labels.Count && z<labelSource.Count) ? ((ChartLabel)labelSource[z]).Text() : "";
				bool labelCustom=(z<labels.Count && z<labelSource.Count) && ((ChartLabel)labelSource[z]).IsVisible();
				if (linkedMark)
				{
					format=labelFormat;
					customText=labelCustom;
				}
                if (z<labels.Count)
                {
					object tag=((ChartLabel)labels[z]).Tag();
					int ordinal=AxisScaleHelper.ToAxisOrdinal(tag, area.UsesDateCategories());
					object sourceTag=(z<labelSource.Count) ? ((ChartLabel)labelSource[z]).Tag() : null;
					categoryText=(ordinal==-1) ? "" : FormatValue(area.GetFormatter(), sourceTag, format, customText);
                    // Tests the raw tag from labels, not the labelSource tag that was formatted,
                    // against the possibly replaced format.
                    if (linkedMark)
                        negativeCategory=IsNegativeValueFormat(tag, format);
                }
                else categoryText="";
            }
            else
            {
				categoryText=(z>=axis.CategoryValues.Count) ? "" : FormatValue(axis.GetChartArea().GetFormatter(), axis.CategoryValues[z], format, customText);
                if (z<axis.CategoryValues.Count && linkedMark) 
                    negativeCategory=IsNegativeValueFormat(axis.CategoryValues[z], format);
            }

			Axis valueAxis=AxisLabelLayout.GetAxisOfKind(axis);
			double yValue=p.YValue;
			yValue=valueAxis.IsLogarithmic ? ChartMath.ToLogarithm(yValue) : yValue;
			yValue=valueAxis.IsLogarithmic ? yValue : yValue*Math.Pow(10d, (int)valueAxis.GetDisplayUnit().GetPower());

            string valueText=FormatValue(area.GetFormatter(), yValue, format, customText);
			bool negativeValue=false;

			if (linkedMark) 
			{
                valueText=FormatValue(area.GetFormatter(), yValue, p.GetValueFormat(), p.IsValueFormatLinked());
                negativeValue=IsNegativeValueFormat(yValue, p.GetValueFormat());
			}

			// A null point shows its null-value text. negativeValue may already be set from the
			// linked value format and stays as it is.
			if (p.IsNull())
			{
				valueText=p.GetNullValue().ToString();
			}
			
			string aPieVal=FormatValue(area.GetFormatter(), p.GetBubbleSize(), format, customText);
			if (linkedMark) aPieVal=FormatValue(area.GetFormatter(), p.GetBubbleSize(), p.GetBubbleSizeFormat(), p.IsBubbleSizeFormatLinked());

			string xsep=GetSeparatorText(l.Separator);
			Font markFont=l.GetSeries().Font;
			Color markColor=l.GetSeries().FontColor;
			int markRotation=l.Rotation;
			TextAlignment h=l.TextHorizontalAlignment;
			TextAlignment v=l.TextVerticalAlignment;
			// Built whether or not the key is shown; it is used only in the legend key branch.
			SizeF legKeyReference=new SizeF((float)l.GetFontSize(), (float)l.GetTextHeight());
			int labelRectLeft=(int)valueRect.X;
			int labelRectTop=(int)valueRect.Y;
			int labelRectWidth=(int)valueRect.Width;
			int labelRectHeight=(int)valueRect.Height;

			// With legend key on, valueRect (10,20,50,12) gives bounds (7,17,56,18); with it off,
			// (10,17,50,18), since only the vertical padding is always applied.
			int x1=l.IsLegendKeyShown?labelRectLeft - LegendKeyPadding:labelRectLeft;
			int y1=labelRectTop - LegendKeyPadding;
			int width=l.IsLegendKeyShown?labelRectWidth + 2*LegendKeyPadding: labelRectWidth;
            int height=labelRectHeight + 2 * LegendKeyPadding;

			// Stored on the series so the painted background area stays available after drawing;
			// the fill and border are drawn before the text so the text sits on top.
			l.GetSeries().Bounds=new Rectangle(x1, y1, width, height);
            FillHelper.FillRectangleArea(g, GraphicsHelper.ToRectF(l.GetSeries().Bounds), l.GetSeries().GetFillStyle());
            LineHelper.DrawRectangleOutline(g, GraphicsHelper.ToRectF(l.GetSeries().Bounds), l.GetSeries().GetBorderStyle());

			// The key sits at the top-left of valueRect, one font size wide and one text height
			// tall. The text rectangle then moves right by that width and narrows by the same
			// amount.
			if (l.IsLegendKeyShown)	
			{
                RectangleF legKeyRect=new RectangleF(valueRect.X, valueRect.Y, 
                    legKeyReference.Width, legKeyReference.Height);

				LegendLayout.DrawSeriesSymbol(g, legKeyRect, ts);
				labelRectLeft+=(int)legKeyReference.Width;
				labelRectWidth-=(int)legKeyReference.Width;
			}

			string titleText="";
			if (l.Text==null)
			{
				if (l.IsSeriesNameShown) titleText+=seriesName;
				if (l.IsCategoryNameShown)
				{
					if (titleText!="") titleText+=xsep;
					titleText+=categoryText;
				}
                if (l.IsValueShown)
                {
                    if (titleText != "") titleText += xsep;
                    titleText += valueText;
                }
                if (l.IsBubbleSizeShown)
				{
					if (titleText!="") titleText+=xsep;
					titleText+=aPieVal;
				}
			}
			else titleText=l.Text;

			Rectangle labelRect=new Rectangle(labelRectLeft,labelRectTop,labelRectWidth,labelRectHeight);
			// Red overrides the series font colour when either the category or the value is
			// negative under a format that IsNegativeValueFormat recognises.
			if (negativeCategory || negativeValue)
				markColor = Color.Red;

			DrawTextWithRotation(g, l, labelRect, titleText, markRotation, markFont, markColor, h, v);
		}

		/// <summary>
		/// Moves the rectangle inside the chart area, inset by DefaultLabelPadding on each side,
		/// keeping its size. The right and bottom checks run last and win: with width 100, padding
		/// 5, X 80 and width 30, Right 110 exceeds 95, so X becomes 65. A rectangle wider than the
		/// inset area ends with its X below the padding.
		/// </summary>
		public static void ClampRectangleToBounds(ref RectangleF tv, ChartArea chart)
		{
		    if (tv.X < AxisScaleHelper.DefaultLabelPadding) tv.X = AxisScaleHelper.DefaultLabelPadding;
            if (tv.Y < AxisScaleHelper.DefaultLabelPadding) tv.Y = AxisScaleHelper.DefaultLabelPadding;
            if (tv.Right > (chart.Width - AxisScaleHelper.DefaultLabelPadding)) tv.X = chart.Width - AxisScaleHelper.DefaultLabelPadding - tv.Width;
            if (tv.Bottom > (chart.Height - AxisScaleHelper.DefaultLabelPadding)) tv.Y = chart.Height - AxisScaleHelper.DefaultLabelPadding - tv.Height;
		}

		/// <summary>
		/// Maps a separator to one character; Comma and Comma2 both give ",", and any unlisted
		/// value gives an empty string.
		/// </summary>
		internal static string GetSeparatorText(LabelSeparator s)
		{
		    string ret = "";
            switch (s)
            {
                case LabelSeparator.Space:
                    ret = " ";
                    break;
                case LabelSeparator.Comma:
                case LabelSeparator.Comma2:
                    ret = ",";
                    break;
                case LabelSeparator.Colon:
                    ret = ":";
                    break;
                case LabelSeparator.DashedLine:
                    ret = "-";
                    break;
                case LabelSeparator.HorizLine:
                    ret = "_";
                    break;
            }
            return ret;
		}

		/// <summary>
		/// Looks up separator text by resource id. For Comma, one string is used when only the
		/// category name and percentage are shown, and another in all other cases. An unlisted
		/// separator returns an empty string.
		/// </summary>
		internal static string BuildLabelSeparator(DataLabel label)
		{
            string ret = "";
			switch (label.Separator)
			{
				case LabelSeparator.Comma:
					if (label.IsCategoryNameShown && label.IsPercentageShown && !label.IsSeriesNameShown && !label.IsValueShown)
						ret=FeatureFlags.GetString(240696);
					else
						ret=FeatureFlags.GetString(240702);
					break;
				case LabelSeparator.Space: 
                    ret=FeatureFlags.GetString(240710);
                    break;
				case LabelSeparator.Comma2: 
                    ret=FeatureFlags.GetString(240716);
                    break;
				case LabelSeparator.Colon: 
                    ret=FeatureFlags.GetString(240724);
                    break;
				case LabelSeparator.DashedLine: 
                    ret=FeatureFlags.GetString(240732);
                    break;
				case LabelSeparator.HorizLine: 
                    ret=FeatureFlags.GetString(240740);
                    break;
			}
            return ret;
		}

		/// <summary>
		/// A null value gives "" and a null format gives plain ToString(). A double or int under a
		/// format recognised by IsDateFormat is read as a serial day number, turned into a DateTime
		/// and then evaluated. Other types, such as float or decimal, are evaluated as they stand.
		/// </summary>
		internal static string FormatValue(LocaleFormatter formatter, object value, string format, bool linked)
		{
			if (value==null) return "";
			if (format==null) return value.ToString();

			TypeCode typeCode=Type.GetTypeCode(value.GetType());
			if (IsDateFormat(format) && (typeCode==TypeCode.Double || typeCode==TypeCode.Int32))
			{
				double serial=(typeCode==TypeCode.Int32) ? (int)value : (double)value;
				DateTime date=ToDateTime(serial);
				return ExpressionEvaluator.EvaluateFormula(formatter, date, format);
			}
			return ExpressionEvaluator.EvaluateFormula(formatter, value, format);
		}

		/// <summary>
		/// Returns red only when the format is non-empty, the value is a double or int, the
		/// lower-cased format contains the looked-up token after position 0, and the value is
		/// negative. A match at index 0 does not count. value must be non-null whenever format is
		/// non-empty.
		/// </summary>
		internal static Color GetColorForValue(object value, string format, Color defaultColor)
		{
			if (format!=null && format!="")
			{
				TypeCode typeCode=Type.GetTypeCode(value.GetType());
				if (typeCode==TypeCode.Double || typeCode==TypeCode.Int32)
				{
					if (format.ToLower().IndexOf(FeatureFlags.GetString(240746))>0)
					{
						if (!(Convert.ToDouble(value)<0d)) return defaultColor;
						return Color.Red;
					}
				}
				return defaultColor;
			}
			return defaultColor;
		}

		/// <summary>
		/// Follows the same rules as GetColorForValue with a different token: true only for a
		/// negative double or int whose non-empty lower-cased format contains the token after
		/// position 0.
		/// </summary>
		internal static bool IsNegativeValueFormat(object value, string format)
		{
			if (format!=null && format!="")
			{
				TypeCode typeCode=Type.GetTypeCode(value.GetType());
				if (typeCode==TypeCode.Double || typeCode==TypeCode.Int32)
				{
					if (format.ToLower().IndexOf(FeatureFlags.GetString(240760))>0 && Convert.ToDouble(value)<0d)
						return true;
				}
				return false;
			}
			return false;
		}

		/// <summary>
		/// Builds the 32-entry token list on every call. The format counts as a date format if it,
		/// or its upper-cased form, contains any token.
		/// </summary>
		private static bool IsDateFormat(string format)
		{
			string[] dateTokens=new string[]
			{
				FeatureFlags.GetString(240774),
				FeatureFlags.GetString(240784),
				FeatureFlags.GetString(240792),
				FeatureFlags.GetString(240804),
				FeatureFlags.GetString(240812),
				FeatureFlags.GetString(240820),
				FeatureFlags.GetString(240828),
				FeatureFlags.GetString(240836),
				FeatureFlags.GetString(240844),
				FeatureFlags.GetString(240852),
				FeatureFlags.GetString(240860),
				FeatureFlags.GetString(240868),
				FeatureFlags.GetString(240876),
				FeatureFlags.GetString(240884),
				FeatureFlags.GetString(240892),
				FeatureFlags.GetString(240900),
				FeatureFlags.GetString(240914),
				FeatureFlags.GetString(240928),
				FeatureFlags.GetString(240938),
				FeatureFlags.GetString(240948),
				FeatureFlags.GetString(240962),
				FeatureFlags.GetString(240976),
				FeatureFlags.GetString(240986),
				FeatureFlags.GetString(240996),
				FeatureFlags.GetString(241008),
				FeatureFlags.GetString(241022),
				FeatureFlags.GetString(241028),
				FeatureFlags.GetString(241034),
				FeatureFlags.GetString(241040),
				FeatureFlags.GetString(241046),
				FeatureFlags.GetString(241052),
				FeatureFlags.GetString(241058)
			};

			for (int i=0;i<dateTokens.Length;i++)
			{
				if (format.IndexOf(dateTokens[i])!=-1 || format.ToUpper().IndexOf(dateTokens[i])!=-1)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Converts a serial day number using a base one second past midnight. Negative serials
		/// return the base, and serials above 2958465.99 return the last second of 9999. Serials
		/// below 60 gain one day: 1 becomes 1900-01-01 00:00:01, while 61 lands on 1900-03-01
		/// 00:00:01.
		/// </summary>
		private static DateTime ToDateTime(double serial)
		{
			DateTime baseDate=new DateTime(1899, 12, 30, 0, 0, 1);
			if (serial<0d) return baseDate;
			if (serial>2958465.99d) return new DateTime(9999, 12, 31, 23, 59, 59);
			if (serial<60d) serial++;
			return baseDate + TimeSpan.FromDays(serial);
		}

		internal static bool IsSpecialLabelType(ChartType type)
		{
			return type==ChartType.Scatter || type==ChartType.Bubble;
		}

		/// <summary>
		/// Gives the default label position for a chart type. Pie types and unstacked bar, column,
		/// cone, cylinder and pyramid types get OutsideEnd. Line, scatter and bubble types get
		/// Right. Stacked, area and doughnut types, and any unlisted type, get Center.
		/// </summary>
		internal static LabelPosition GetLabelPositionCategory(ChartType type)
		{
			switch (type)
			{
				case ChartType.Pie:
				case ChartType.Pie3D:
				case ChartType.PiePie:
				case ChartType.PieExploded:
				case ChartType.Pie3DExploded:
				case ChartType.PieBar:
					return LabelPosition.OutsideEnd;
				case ChartType.Area:
				case ChartType.AreaStacked:
				case ChartType.Area100PercentStacked:
				case ChartType.Area3D:
				case ChartType.Area3DStacked:
				case ChartType.Area3D100PercentStacked:
				case ChartType.BarStacked:
				case ChartType.Bar100PercentStacked:
				case ChartType.Bar3DStacked:
				case ChartType.Bar3D100PercentStacked:
				case ChartType.ColumnStacked:
				case ChartType.Column100PercentStacked:
				case ChartType.Column3DStacked:
				case ChartType.Column3D100PercentStacked:
				case ChartType.ConeStacked:
				case ChartType.Cone100PercentStacked:
				case ChartType.ConicalBarStacked:
				case ChartType.ConicalBar100PercentStacked:
				case ChartType.CylinderStacked:
				case ChartType.Cylinder100PercentStacked:
				case ChartType.CylindricalBarStacked:
				case ChartType.CylindricalBar100PercentStacked:
				case ChartType.Doughnut:
				case ChartType.DoughnutExploded:
				case ChartType.PyramidStacked:
				case ChartType.Pyramid100PercentStacked:
				case ChartType.PyramidBarStacked:
				case ChartType.PyramidBar100PercentStacked:
					return LabelPosition.Center;
				case ChartType.Bar:
				case ChartType.Bar3DClustered:
				case ChartType.Column:
				case ChartType.Column3D:
				case ChartType.Column3DClustered:
				case ChartType.Cone:
				case ChartType.ConicalBar:
				case ChartType.ConicalColumn3D:
				case ChartType.Cylinder:
				case ChartType.CylindricalBar:
				case ChartType.CylindricalColumn3D:
				case ChartType.Pyramid:
				case ChartType.PyramidBar:
				case ChartType.PyramidColumn3D:
					return LabelPosition.OutsideEnd;
				case ChartType.Bubble:
				case ChartType.Bubble3D:
				case ChartType.Line:
				case ChartType.LineStacked:
				case ChartType.Line100PercentStacked:
				case ChartType.LineWithDataMarkers:
				case ChartType.LineStackedWithDataMarkers:
				case ChartType.Line100PercentStackedWithDataMarkers:
				case ChartType.Line3D:
				case ChartType.Scatter:
				case ChartType.ScatterConnectedByCurvesWithDataMarker:
				case ChartType.ScatterConnectedByCurvesWithoutDataMarker:
				case ChartType.ScatterConnectedByLinesWithDataMarker:
				case ChartType.ScatterConnectedByLinesWithoutDataMarker:
					return LabelPosition.Right;
				default:
					return LabelPosition.Center;
			}
		}

		/// <summary>
		/// Draws text centred in rect at the given rotation. Anti-aliasing is turned on only when
		/// the document setting asks for it and the series fill is transparent, and the previous
		/// hint is restored at the end.
		/// </summary>
		public static void DrawTextWithRotation(RenderContext g,
		                                        DataLabel label,
		                                        Rectangle rect,
		                                        string text,
		                                        int rotation,
		                                        Font font,
		                                        Color color,
		                                        TextAlignment horizontal,
		                                        TextAlignment vertical)
		{
			bool antiAliased=false;
			TextRenderingHint previousHint=g.GetTextRenderingHint();
			if (label.GetSeries().GetOwner().GetDocument().GetSettings().IsTextAntiAliased() && label.GetSeries().GetFillStyle().IsTransparent())
			{
				antiAliased=true;
				g.SetTextRenderingHint(TextRenderingHint.AntiAlias);
			}

			StringFormat format=new StringFormat();
			format.Alignment=TextMeasurer.ToStringAlignment(horizontal);
			format.LineAlignment=TextMeasurer.ToStringAlignment(vertical);

			// The sign of the rotation is kept for RotateTransform; only its magnitude picks the
			// case.
			switch (Math.Abs(rotation))
			{
				case 90:
					// For ±90 the origin moves to the rectangle's centre and the width and height
					// swap, so the text wraps along the rotated box. ResetTransform returns to
					// identity, not to any transform in place before the call.
					g.TranslateTransform(rect.Left + rect.Width/2, rect.Top + rect.Height/2);
					g.RotateTransform(-rotation);
					rect=new Rectangle(-rect.Height/2, -rect.Width/2, rect.Height, rect.Width);
					g.DrawString(text, font, new SolidBrush(color), rect, format);
					g.ResetTransform();
					break;
				case 0:
					g.DrawString(text, font, new SolidBrush(color), rect, format);
					break;
				default:
					// For other angles the text is measured on one line, bounded by the
					// rectangle's diagonal (a 30×40 box allows 50), and the measured box is
					// centred on the rotated origin.
					double diagonal=Math.Sqrt(Math.Pow(rect.Width, 2d) + Math.Pow(rect.Height, 2d));
					format.FormatFlags=StringFormatFlags.NoWrap;
					SizeF textSize=g.MeasureString(text, font, (int)diagonal, format);
					g.TranslateTransform(rect.Left + rect.Width/2, rect.Top + rect.Height/2);
					g.RotateTransform(-rotation);
					RectangleF textRect=new RectangleF(-textSize.Width/2f, -textSize.Height/2f, textSize.Width, textSize.Height);
					g.DrawString(text, font, new SolidBrush(color), textRect, format);
					g.ResetTransform();
					break;
			}

			if (antiAliased) g.SetTextRenderingHint(previousHint);
		}
	}
}
