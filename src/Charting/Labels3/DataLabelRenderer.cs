/*
 * Builds, measures and draws the text of one chart point's data label. MeasureLabelSize and
 * DrawLabelInBounds assemble the label the same way. They pick a category source from the axis,
 * format the category, value and bubble size with FormatLabelValue, and join the shown parts with
 * the separator from GetSeparatorText. Measuring and drawing duplicate this assembly, so a change
 * to one must be made in the other or measured sizes will not match drawn text. Drawing also
 * stores the label frame in the point's drawBounds, paints fill, border and an optional legend
 * key, colours negative linked values red, and hands the text to DrawRotatedText.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

using RenderContext = Graphics2.RenderContext;
using alf;
using SeriesModel;
using SeriesList;
using bxc;
using ced;
using DataPoints2;
using cie;
using dy;
using Stacking;
using ChartModel2;
using Charting.DataLabels;
using Charting.LabelItems;
using Charting6;
using Charting18;
using Charting22;
using Evaluation;
using Formatting4;

namespace Charting.Labels3
{
	internal struct DataLabelRenderer
	{
		/// <summary>
		/// Pixels added around the text when DrawLabelInBounds builds the frame. They are always
		/// added above and below, and on the left and right only when a legend key is shown.
		/// </summary>
		internal static int LabelPadding = 2;

		/// <summary>
		/// Returns (0,0) when the label is hidden or its assembled text is empty. Otherwise it
		/// returns the rotated text size, limited to maxWidth and half the chart height, plus the
		/// legend key width when a key is shown. The key height is not added.
		/// </summary>
		internal static SizeF MeasureLabelSize(RenderContext context, Axis axis, SeriesCollection seriesCollection, int seriesIndex, int pointIndex, int maxWidth)
		{
			Series2 series = seriesCollection.GetSeriesAt(seriesIndex);
			ChartArea area = series.GetChartArea();
			DataPoint point = series.GetPoints().GetAt(pointIndex);
			DataLabel label = point.GetDataLabel();
			if(!label.ShouldShowLabel())
				return new SizeF(0, 0);
			bool hasCategoryItems = false;
			ArrayList categoryItems;
			ArrayList displayItems;
			// Axis type 0 reads the primary category list. Any other type reads the secondary
			// list. When the secondary category axis is hidden and the flag is set, only the
			// displayed text comes from the saved leaf labels, while the value tested below still
			// comes from the secondary list.
			if(axis.GetAxisType() == 0)
			{
				hasCategoryItems = area.GetSeriesCollection().aald;
				categoryItems = area.GetSeriesCollection().GetCategoryValues();
				displayItems = categoryItems;
			}
			else
			{
				hasCategoryItems = area.GetSeriesCollection().aale;
				categoryItems = area.GetSeriesCollection().GetSecondaryCategories();
				displayItems = categoryItems;
				if(!area.GetSecondaryCategoryAxis().IsVisible)
				{
					if(hasCategoryItems)
						displayItems = area.GetSeriesCollection().GetSavedLeafLabels();
				}
			}
			string format = label.GetLabel();
			bool textLinked = label.IsTextLinked();
			bool linkedSource = label.LinkedSource;
			string seriesName = series.Name;
			string categoryText = "";
			{
				// For Scatter and Bubble the category part is the point's X value rather than an
				// entry from a category list.
				if(IsSpecialFunction(series.GetChartType()))
				{
					object xValue = point.GetXValueObject();
					categoryText = FormatLabelValue(area.GetLocaleFormatter(), xValue, format, textLinked);
					if(linkedSource)
						categoryText = FormatLabelValue(area.GetLocaleFormatter(), xValue, point.imethod_10(), point.imethod_12());
				}
				else if(hasCategoryItems)
				{
					// A point past the end of the category list gets an empty format and a false
					// linked flag.
					string itemFormat = pointIndex < categoryItems.Count? ((LabelItem) displayItems[pointIndex]).GetText(): "";
					bool itemLinked = pointIndex < categoryItems.Count? ((LabelItem) displayItems[pointIndex]).GetVisible(): false;
					// With a linked source, the category item's own GetText and GetVisible results
					// replace the label's format and linked flag. Those replaced values are then
					// also used for the value and bubble text below.
					if(linkedSource)
					{
						format = itemFormat;
						textLinked = itemLinked;
					}
					if(pointIndex < categoryItems.Count)
					{
						object categoryValue = ((LabelItem) categoryItems[pointIndex]).GetValue();
						int axisIndex = AxisHelper.ToAxisValue(categoryValue, area.Uses1900DateSystem());
						object displayValue = ((LabelItem) displayItems[pointIndex]).GetValue();
						// A category value that ToAxisValue maps to -1 gives an empty category
						// part.
						if(axisIndex == -1)
							categoryText = "";
						else
							categoryText = FormatLabelValue(area.GetLocaleFormatter(), displayValue, format, textLinked);
					}
					else
						categoryText = "";
				}
				else
					categoryText = (pointIndex >= axis.gridLines.Count? "": FormatLabelValue(area.GetLocaleFormatter(), axis.gridLines[pointIndex], format, textLinked));
			}
			Axis valueAxis = AxisRenderer.SelectAxisByPosition(axis);
			double value = point.YValue;
			// On a logarithmic axis the Y value is taken back out of log scale. Otherwise it is
			// multiplied by ten to the display unit's exponent; for example, Y 2.5 with exponent 3
			// becomes 2500.
			value = valueAxis.IsLogarithmic? valueAxis.FromLogScale(value): value;
			value = valueAxis.IsLogarithmic? value: value*System.Math.Pow(10, (int) valueAxis.GetDisplayUnit().GetUnitExponent());
			string valueText = FormatLabelValue(area.GetLocaleFormatter(), value, format, textLinked);
			// A linked source formats the value with the point's own number format instead of the
			// label's.
			if(linkedSource)
				valueText = FormatLabelValue(area.GetLocaleFormatter(), value, point.GetValueNumberFormat(), point.IsValueNumberFormatLinked());
			string bubbleText = FormatLabelValue(area.GetLocaleFormatter(), point.GetBubbleSizeObject(), format, textLinked);
			if(linkedSource)
				bubbleText = FormatLabelValue(area.GetLocaleFormatter(), point.GetBubbleSizeObject(), point.GetBubbleNumberFormat(), point.IsBubbleNumberFormatLinked());
			string separator = GetSeparatorText(label.Separator);
			Font font = label.GetPoint().Font;
			int rotation = label.Rotation;
			TextAlignment horizontalAlignment = label.TextHorizontalAlignment;
			TextAlignment verticalAlignment = label.TextVerticalAlignment;
			SizeF legendKeySize = new SizeF(0, 0);
			if(label.IsLegendKeyShown)
				legendKeySize = new SizeF(label.GetLabelWidth(), label.MeasureFontHeight());
			string text = "";
			// Parts are appended in a fixed order: series name, category, value, bubble size. A
			// separator goes in only once the text is non-empty. For example, series "S" and value
			// "10" with the Comma separator give "S, 10", while an empty series name gives just
			// "10". Any non-null label.Text replaces the whole assembly.
			if(label.Text == null)
			{
				if(label.IsSeriesNameShown)
					text += seriesName;
				if(label.IsCategoryNameShown)
				{
					if(text != "")
						text += separator;
					text += categoryText;
				}
				if(label.IsValueShown)
				{
					if(text != "")
						text += separator;
					text += valueText;
				}
				if(label.IsBubbleSizeShown)
				{
					if(text != "")
						text += separator;
					text += bubbleText;
				}
			}
			else
				text = label.Text;
			// Text may wrap within maxWidth and at most half the chart area's height.
			SizeF maxSize = new SizeF(maxWidth, area.GetChartBounds().Height*0.5f);
			Size textSize = TextMeasurer.MeasureRotated(context, text, rotation, font, maxSize, horizontalAlignment, verticalAlignment);
			// An empty text is still measured first, then reported as zero size.
			if(text == "")
				return new SizeF(0, 0);
			if(label.IsLegendKeyShown)
				return new SizeF(textSize.Width + legendKeySize.Width, textSize.Height);
			return new SizeF(textSize.Width, textSize.Height);
		}
		
		/// <summary>
		/// Converts the integer rectangle to floating point and delegates to DrawLabelInBounds.
		/// </summary>
		internal static void DrawLabel(RenderContext context, Axis axis, SeriesCollection seriesCollection, int seriesIndex, int pointIndex, Rectangle bounds)
		{
			RectangleF boundsF = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
			DataLabelRenderer.DrawLabelInBounds(context, axis, seriesCollection, seriesIndex, pointIndex, boundsF);
		}
		
		/// <summary>
		/// Draws the same text MeasureLabelSize measures, and also tracks whether a linked category
		/// or value is negative so the text can be drawn red.
		/// </summary>
		internal static void DrawLabelInBounds(RenderContext context, Axis axis, SeriesCollection seriesCollection, int seriesIndex, int pointIndex, RectangleF bounds)
		{
			Series2 series = seriesCollection.GetSeriesAt(seriesIndex);
			ChartArea area = series.GetChartArea();
			DataPoint point = series.GetPoints().GetAt(pointIndex);
			DataLabel label = point.GetDataLabel();
			if(!label.ShouldShowLabel())
				return;
			// The bounds are moved inside the chart before anything else, so the frame, key and
			// text all use the adjusted rectangle.
			area.MoveInsideChart(ref bounds);
			bool hasCategoryItems = false;
			ArrayList categoryItems;
			ArrayList displayItems;
			if(axis.GetAxisType() == 0)
			{
				hasCategoryItems = area.GetSeriesCollection().aald;
				categoryItems = area.GetSeriesCollection().GetCategoryValues();
				displayItems = categoryItems;
			}
			else
			{
				hasCategoryItems = area.GetSeriesCollection().aale;
				categoryItems = area.GetSeriesCollection().GetSecondaryCategories();
				displayItems = categoryItems;
				if(!area.GetSecondaryCategoryAxis().IsVisible)
				{
					if(hasCategoryItems)
						displayItems = area.GetSeriesCollection().GetSavedLeafLabels();
				}
			}
			string format = label.GetLabel();
			bool textLinked = label.IsTextLinked();
			bool linkedSource = label.LinkedSource;
			string seriesName = series.Name;
			string categoryText = "";
			// This is set only on linked-source paths, using the same format that produced the
			// category text.
			bool negativeCategory = false;
			{
				if(IsSpecialFunction(series.GetChartType()))
				{
					object xValue = point.GetXValueObject();
					categoryText = FormatLabelValue(area.GetLocaleFormatter(), xValue, format, textLinked);
					if(linkedSource)
					{
						categoryText = FormatLabelValue(area.GetLocaleFormatter(), xValue, point.imethod_10(), point.imethod_12());
						negativeCategory = IsNegativeLabel(xValue, point.imethod_10());
					}
				}
				else if(hasCategoryItems)
				{
					string itemFormat = pointIndex < categoryItems.Count? ((LabelItem) displayItems[pointIndex]).GetText(): "";
					bool itemLinked = pointIndex < categoryItems.Count? ((LabelItem) displayItems[pointIndex]).GetVisible(): false;
					if(linkedSource)
					{
						format = itemFormat;
						textLinked = itemLinked;
					}
					if(pointIndex < categoryItems.Count)
					{
						object categoryValue = ((LabelItem) categoryItems[pointIndex]).GetValue();
						int axisIndex = AxisHelper.ToAxisValue(categoryValue, area.Uses1900DateSystem());
						object displayValue = ((LabelItem) displayItems[pointIndex]).GetValue();
						if(axisIndex == -1)
							categoryText = "";
						else
							categoryText = FormatLabelValue(area.GetLocaleFormatter(), displayValue, format, textLinked);
						// The sign test uses the raw category value, not the displayed item, with
						// the format possibly replaced by the item's own format above.
						if(linkedSource)
							negativeCategory = IsNegativeLabel(categoryValue, format);
					}
					else
						categoryText = "";
				}
				else
				{
					categoryText = (pointIndex >= axis.gridLines.Count? "": FormatLabelValue(area.GetLocaleFormatter(), axis.gridLines[pointIndex], format, textLinked));
					if(pointIndex < axis.gridLines.Count)
					{
						if(linkedSource)
							negativeCategory = IsNegativeLabel(axis.gridLines[pointIndex], format);
					}
				}
			}
			Axis valueAxis = AxisRenderer.SelectAxisByPosition(axis);
			double value = point.YValue;
			value = valueAxis.IsLogarithmic? valueAxis.FromLogScale(value): value;
			value = valueAxis.IsLogarithmic? value: value*System.Math.Pow(10, (int) valueAxis.GetDisplayUnit().GetUnitExponent());
			string valueText = FormatLabelValue(area.GetLocaleFormatter(), value, format, textLinked);
			// This stays false unless the source is linked; it is then tested against the point's
			// value number format.
			bool negativeValue = false;
			if(linkedSource)
			{
				valueText = FormatLabelValue(area.GetLocaleFormatter(), value, point.GetValueNumberFormat(), point.IsValueNumberFormatLinked());
				negativeValue = IsNegativeLabel(value, point.GetValueNumberFormat());
			}
			string bubbleText = FormatLabelValue(area.GetLocaleFormatter(), point.GetBubbleSizeObject(), format, textLinked);
			if(linkedSource)
				bubbleText = FormatLabelValue(area.GetLocaleFormatter(), point.GetBubbleSizeObject(), point.GetBubbleNumberFormat(), point.IsBubbleNumberFormatLinked());
			string separator = GetSeparatorText(label.Separator);
			Font font = label.GetPoint().Font;
			Color color = label.GetPoint().FontColor;
			int rotation = label.Rotation;
			TextAlignment horizontalAlignment = label.TextHorizontalAlignment;
			TextAlignment verticalAlignment = label.TextVerticalAlignment;
			// Always computed here, but only used when the legend key is shown.
			SizeF legendKeySize = new SizeF(label.GetLabelWidth(), label.MeasureFontHeight());
			int x = (int) bounds.X;
			int y = (int) bounds.Y;
			int width = (int) bounds.Width;
			int height = (int) bounds.Height;
			// The frame grows by LabelPadding on each side. For example, bounds (10,20,50,12) with
			// padding 2 give (8,18,54,16) with a key, or (10,18,50,16) without one.
			int frameX = label.IsLegendKeyShown? x - DataLabelRenderer.LabelPadding: x;
			int frameY = y - DataLabelRenderer.LabelPadding;
			int frameWidth = label.IsLegendKeyShown? width + 2*DataLabelRenderer.LabelPadding: width;
			int frameHeight = height + 2*DataLabelRenderer.LabelPadding;
			// The frame is stored on the label's point, then filled and bordered only when both
			// sides are positive.
			label.GetPoint().drawBounds = new Rectangle(frameX, frameY, frameWidth, frameHeight);
			if(label.GetPoint().drawBounds.Width > 0 && label.GetPoint().drawBounds.Height > 0)
			{
				label.GetPoint().GetFill().aatu(label.GetPoint().drawBounds);
				label.GetPoint().GetBorder().Draw(label.GetPoint().drawBounds);
			}
			// drawBounds is read back after the fill and border calls, and the text start is
			// shifted by however far it now sits from the computed frame.
			int offsetX = label.GetPoint().drawBounds.X - frameX;
			int offsetY = label.GetPoint().drawBounds.Y - frameY;
			x += offsetX;
			y += offsetY;
			// The key is drawn at the bounds origin, ignoring the offset. The text box then starts
			// after the key and is narrowed by the same width.
			if(label.IsLegendKeyShown)
			{
				RectangleF keyBounds = new RectangleF(bounds.X, bounds.Y, legendKeySize.Width, legendKeySize.Height);
				LegendItemRenderer.DrawSeriesKey(context, keyBounds, series);
				x += (int) legendKeySize.Width;
				width -= (int) legendKeySize.Width;
			}
			string text = "";
			if(label.Text == null)
			{
				if(label.IsSeriesNameShown)
					text += seriesName;
				if(label.IsCategoryNameShown)
				{
					if(text != "")
						text += separator;
					text += categoryText;
				}
				if(label.IsValueShown)
				{
					if(text != "")
						text += separator;
					text += valueText;
				}
				if(label.IsBubbleSizeShown)
				{
					if(text != "")
						text += separator;
					text += bubbleText;
				}
			}
			else
				text = label.Text;
			Rectangle textBounds = new Rectangle(x, y, width, height);
			// Red overrides the font colour when either the linked category or the linked value
			// was found negative.
			if(negativeCategory || negativeValue)
				color = Color.Red;
			// The area renderer's hint is switched to AntiAlias only when both the chart frame
			// fill and the label fill ask for anti-aliased text, and it is restored afterwards
			// under the same test.
			TextRenderingHint previousHint = area.imethod_0().imethod_56();
			if(area.GetFrame().GetFill().IsTextAntiAliased() && label.GetPoint().GetFill().IsTextAntiAliased())
				area.imethod_0().imethod_57(TextRenderingHint.AntiAlias);
			DrawRotatedText(context, label, textBounds, text, rotation, font, color, horizontalAlignment, verticalAlignment);
			if(area.GetFrame().GetFill().IsTextAntiAliased() && label.GetPoint().GetFill().IsTextAntiAliased())
				area.imethod_0().imethod_57(previousHint);
		}
		
		/// <summary>
		/// Auto gives the same result as Period. NewLine gives CR LF. Any unlisted value gives an
		/// empty string.
		/// </summary>
		internal static string GetSeparatorText(LabelSeparator separator)
		{
			string text = "";
			switch(separator)
			{
				case LabelSeparator.Colon:
					text = ": ";
					break;
				case LabelSeparator.Auto:
				case LabelSeparator.Period:
					text = ". ";
					break;
				case LabelSeparator.Comma:
					text = ", ";
					break;
				case LabelSeparator.NewLine:
					text = "\r" + "\n";
					break;
				case LabelSeparator.Semicolon:
					text = "; ";
					break;
			}
			return text;
		}
		
		/// <summary>
		/// Differs from GetSeparatorText only for Auto. It returns "%" between tabs when only
		/// category name and percentage are shown (no series name and no value); otherwise it
		/// returns "#" between tabs.
		/// </summary>
		internal static string GetLabelTextFormat(DataLabel label)
		{
			LabelSeparator separator = label.Separator;
			string text = "";
			switch(separator)
			{
				case LabelSeparator.Auto:
					if(label.IsCategoryNameShown && label.IsPercentageShown && !label.IsSeriesNameShown && !label.IsValueShown)
						text = "\x0009" + "%" + "\x0009";
					else
						text = "\x0009" + "#" + "\x0009";
					break;
				case LabelSeparator.Colon:
					text = ": ";
					break;
				case LabelSeparator.Period:
					text = ". ";
					break;
				case LabelSeparator.Comma:
					text = ", ";
					break;
				case LabelSeparator.NewLine:
					text = "\r" + "\n";
					break;
				case LabelSeparator.Semicolon:
					text = "; ";
					break;
			}
			return text;
		}
		
		/// <summary>
		/// A null value gives "" and a null format gives value.ToString(). When the format passes
		/// IsDateFormat and the value is an int or double, the value is read as a day serial and
		/// converted with ToDateTime before evaluation. For example, int 2 with "yyyy-MM-dd"
		/// becomes 1900-01-02 00:00:01. Every other case goes to EvaluateFormula unchanged.
		/// </summary>
		internal static string FormatLabelValue(LocaleFormatter formatter, object value, string format, bool linked)
		{
			TypeCode dateType = TypeCode.Empty;
			string result;
			if(value == null)
				return "";
			if(format == null && value != null)
				return value.ToString();
			result = "";
			TypeCode typeCode = System.Type.GetTypeCode(value.GetType());
			if(DataLabelRenderer.IsDateFormat(format))
				if(typeCode == TypeCode.Double || typeCode == TypeCode.Int32)
					dateType = typeCode;
			double serial;
			DateTime date;
			switch(dateType)
			{
				case TypeCode.Int32:
					serial = (int) value;
					date = DataLabelRenderer.ToDateTime(serial);
					return ExpressionEvaluator.EvaluateFormula(formatter, date, format);
				case TypeCode.Double:
					serial = (double) value;
					date = DataLabelRenderer.ToDateTime(serial);
					return ExpressionEvaluator.EvaluateFormula(formatter, date, format);
			}
			result = ExpressionEvaluator.EvaluateFormula(formatter, value, format);
			return result;
		}
		
		/// <summary>
		/// Returns red only for a negative int or double whose lower-cased format contains the
		/// pattern at an index above 0. A format that begins with the pattern, or one that is
		/// empty, gives defaultColor.
		/// </summary>
		internal static Color GetLabelColor(object value, string format, Color defaultColor)
		{
			if(format != null && format != "")
			{
				TypeCode typeCode = System.Type.GetTypeCode(value.GetType());
				if(typeCode == TypeCode.Double || typeCode == TypeCode.Int32)
					if(format.ToLower().IndexOf("0.00_);[red](0.00)") > 0)
					{
						if(!(Convert.ToDouble(value) < 0.0))
							return defaultColor;
						return Color.Red;
					}
				return defaultColor;
			}
			return defaultColor;
		}
		
		/// <summary>
		/// Same test as GetLabelColor but for the pattern without the colour tag. It returns true
		/// only for a negative int or double when the pattern is found past index 0.
		/// </summary>
		internal static bool IsNegativeLabel(object value, string format)
		{
			if(format != null && format != "")
			{
				TypeCode typeCode = System.Type.GetTypeCode(value.GetType());
				if(typeCode == TypeCode.Double || typeCode == TypeCode.Int32)
					if(format.ToLower().IndexOf("0.00_);(0.00)") > 0)
						if(Convert.ToDouble(value) < 0.0)
							return true;
				return false;
			}
			return false;
		}
		
		/// <summary>
		/// Matches by substring, against the format as given and its upper-cased form. Any format
		/// containing one of the tokens counts, including one-character tokens such as "-", "/" or
		/// "%".
		/// </summary>
		private static bool IsDateFormat(string format)
		{
			string[] tokens = new string[32] {
				"@",
				"%",
				"/",
				"\\",
				"*",
				"?",
				"ennn",
				"n,n",
				"iijj",
				"hh",
				"h",
				":mm",
				"mm",
				":ss",
				"ss",
				"AM/PM",
				"0.0E_@",
				"[Bh]:mm:ss",
				"[ss].000",
				"[Bh]:mm:ss zzz",
				"ZZ:nn",
				"DD-ZZ-yy ii:mm:ss",
				"DD-ZZ-yy",
				"-",
				"nn.nn.nn",
				"ii:mm:ss",
				"yyyy-MM-dd",
				"iijj-MM-dd",
				"nn.nn.nn ii:mm:ss",
				"iijj-MM-dd  nn:nn:ss",
				"nn:nn:ss",
				"nn:nn"
			};
			for(int i = 0; i < tokens.Length; i++)
			{
				if(format.IndexOf(tokens[i]) != -1)
					return true;
				if(format.ToUpper().IndexOf(tokens[i]) != -1)
					return true;
			}
			return false;
		}
		
		/// <summary>
		/// Counts days from 1899-12-30 00:00:01. A negative serial returns that start. Anything
		/// above 2958465.99 is clamped to 9999-12-31 23:59:59. Serials below 60 gain a day, so 59
		/// and 60 both land on 1900-02-28 and 61 lands on 1900-03-01.
		/// </summary>
		private static DateTime ToDateTime(double serial)
		{
			DateTime start = new DateTime(1899, 12, 30, 0, 0, 1);
			if(serial < 0.0)
				return start;
			if(serial > 2958465.99)
				return new DateTime(9999, 12, 31, 23, 59, 59);
			if(serial < 60)
				serial++;
			return start + TimeSpan.FromDays(serial);
		}
		
		/// <summary>
		/// True only for Scatter and Bubble. Bubble3D and the connected scatter types return false.
		/// </summary>
		internal static bool IsSpecialFunction(ChartType chartType)
		{
			if(chartType != ChartType.Scatter)
				if(chartType != ChartType.Bubble)
					return false;
			return true;
		}
		
		/// <summary>
		/// Default label position by chart type. Pies and unstacked bar, column, cone, cylinder and
		/// pyramid types get OutsideEnd. Stacked types, areas and doughnuts get Center. Lines,
		/// bubbles and scatters get Right. Anything unlisted gets Center.
		/// </summary>
		internal static LabelPosition GetFunctionCategory(ChartType chartType)
		{
			switch(chartType)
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
		/// A rotation of ±90 turns the context about the box centre and swaps the box's width and
		/// height. A rotation of 0 draws straight into the box. Other angles measure unwrapped text
		/// no wider than the box diagonal (40x30 gives 50) and centre it on the box centre.
		/// Transformed paths call Reset afterwards, and the hint is restored only if it was changed
		/// here.
		/// </summary>
		public static void DrawRotatedText(RenderContext context, DataLabel label, Rectangle bounds, string text, int rotation, Font font, Color color, TextAlignment horizontalAlignment, TextAlignment verticalAlignment)
		{
			bool hintChanged = false;
			TextRenderingHint previousHint = context.imethod_56();
			if(label.GetPoint().GetChartArea().GetFrame().GetFill().IsTextAntiAliased() && label.GetPoint().GetFill().IsTextAntiAliased())
			{
				hintChanged = true;
				context.imethod_57(TextRenderingHint.AntiAlias);
			}
			StringFormat stringFormat = new StringFormat();
			stringFormat.Alignment = TextMeasurer.ToStringAlignment(horizontalAlignment);
			stringFormat.LineAlignment = TextMeasurer.ToStringAlignment(verticalAlignment);
			switch(System.Math.Abs(rotation))
			{
				case 90:
					context.TranslateTransform(bounds.Left + bounds.Width/2, bounds.Top + bounds.Height/2);
					context.RotateTransform(-rotation);
					bounds = new Rectangle(-bounds.Height/2, -bounds.Width/2, bounds.Height, bounds.Width);
					context.iar(text, font, new SolidBrush(color), bounds, stringFormat);
					context.Reset();
					break;
				case 0:
					context.iar(text, font, new SolidBrush(color), bounds, stringFormat);
					break;
				default:
					double diagonal = System.Math.Sqrt(System.Math.Pow(bounds.Width, 2) + System.Math.Pow(bounds.Height, 2));
					stringFormat.FormatFlags = StringFormatFlags.NoWrap;
					SizeF textSize = context.MeasureString(text, font, (int) diagonal, stringFormat);
					context.TranslateTransform(bounds.Left + bounds.Width/2, bounds.Top + bounds.Height/2);
					context.RotateTransform(-rotation);
					RectangleF textBounds = new RectangleF(-textSize.Width/2, -textSize.Height/2, textSize.Width, textSize.Height);
					context.DrawStringF(text, font, new SolidBrush(color), textBounds, stringFormat);
					context.Reset();
					break;
			}
			if(hintChanged)
				context.imethod_57(previousHint);
		}
	}
}
