/*
 * Lays out and draws chart axis labels and tick marks on a render context. The measuring methods
 * find the largest label size, or the half-size of the first and last labels, and store it on the
 * axis (layoutX/layoutY, layoutMargin/layoutPadding); DrawAxisTicksAndLabels later reads
 * layoutX/layoutY to size each label rectangle, so measuring must run before drawing. The date
 * helpers move between serial date numbers and DateTime, with or without the 1904 date system, and
 * count, add or truncate days, months or years. The drawing routines translate and rotate the
 * context around a point, draw, then reset the transform. Most method bodies run or are skipped
 * depending on a FeatureFlags check.
 */
using System;using System.Collections;using System.Drawing;
namespace Charting22{using Graphics2;using Charting.LabelItems;using Charting.CategoryItems;using ChartModel2;using Stacking;using Charting.DataPoints;using Charting.Measurement;using xn=System.Drawing.Color;using Charting.Labels3;using Charting.LabelStyles;using Charting18;using SeriesModel;using mr=System.Math;using Charting.Text;using Charting.TickLabels;using Charting.TickMarks;using Charting.Axes;using Charting.Alignment;using Charting.Layout;using Charting.MathUtil;using Categories;using Units;using DataPoints2;using Config2;using Evaluation;using Charting6;using Charting23;using Axis=Charting18.Axis;using TextAlignment=alf.TextAlignment;using TickMarkType=bpl.TickMarkType;using TickLabelPosition=boz.TickLabelPosition;using TextMeasurer=ced.TextMeasurer;using AxisOrientation=aci.AxisOrientation;using LabelStyle=bpo.LabelStyle;using MathHelper=cok.MathHelper;using LabelAlignment=adv.LabelAlignment;using AxisLayout=ayc.AxisLayout;using DataPointList=aoc.DataPointList;using CategoryItem=bem.CategoryItem;
internal partial struct AxisRenderer {internal static Size MeasureLabelBlock(RenderContext context,IList labels,int rotation,LabelStyle style,SizeF labelArea) {
// Returns the largest width and the largest height over all labels, each taken separately, so one
// label's width can pair with another's height. An empty list gives (0,0).
ChartArea area;
int maxWidth=0;int maxHeight=0;int index;
Size size=new Size();
if (!FeatureFlags.IsEnabled(10280)){
area=style.GetAxis().GetScaleInfo();
// Adds 4 units of horizontal slack to the area each label is measured in. SizeF is a struct, so
// the caller's value is unchanged.
labelArea.Width+=4f;
maxWidth=0;maxHeight=0;index=0;
while (index<labels.Count){
LabelItem label=(LabelItem)labels[index];
// Passes the label's text in the format position and its visibility flag in the fourth position,
// the same way DrawSeriesLabels formats it, so the measured and drawn strings match.
string text=DataLabelRenderer.FormatLabelValue(area.GetFormatSettings(),label.GetValue(),label.GetText(),label.GetVisible());
size=TextMeasurer.MeasureText(context,text,rotation,style.Font,labelArea,TextAlignment.Center,TextAlignment.Center);
if (size.Width>maxWidth)maxWidth=size.Width;
if (size.Height>maxHeight)maxHeight=size.Height;
index++;}}
return new Size(maxWidth,maxHeight);}
/// <summary>
/// Measures only the first and last grid-line labels and stores half of their width (horizontal
/// axis) or height (vertical axis) as layoutMargin and layoutPadding. With a single grid line both
/// come from the same label. With none, both become 0.
/// </summary>
internal static void ComputeLabelOffsets(RenderContext context,Axis axis,Series2 series,bool horizontal){if (!FeatureFlags.IsEnabled(10284)){
// Returns before any write, so earlier margin values stay on the axis.
if (axis.TickLabelPosition==TickLabelPosition.None)return;
ChartArea area=axis.GetScaleInfo();
// The number format and 24-hour setting come from the series' first point. They are used only when
// the tick labels are linked to the source and that point exists.
DataPoint point=series.GetDataPoints().GetPoint(0);
ChartType chartType=series.GetChartType();
LabelStyle tickLabels=axis.GetTickLabels();
string numberFormat=point!=null?point.GetNumberFormat():null;
bool is24Hour=point!=null&&point.Is24Hour();
bool linked=false;
if (tickLabels.LinkedSource && point!=null)linked=true;
int startOffset=0;int endOffset=0;
for (int i=0;i<axis.gridLines.Count;i++)if (i==0||i==axis.gridLines.Count-1){
string text="";
// Grid values are kept in display units, so they are scaled back by 10^exponent; a grid value of
// 2.5 with exponent 3 becomes 2500.
double value=(double)axis.gridLines[i]*mr.Pow(10d,(double)(int)axis.GetDisplayUnit().GetExponent());
if (linked){
if (AxisHelper.IsDateScaleType(chartType))numberFormat=FeatureFlags.GetString(245048);
text=DataLabelRenderer.FormatLabelValue(area.GetFormatSettings(),(object)value,numberFormat,is24Hour);}
else text=FormatAxisLabel(axis,(object)value);
Size size=TextMeasurer.MeasureTextInArea(axis.GetScaleInfo().GetRenderContext(),text,tickLabels.Rotation,tickLabels.Font,axis.GetScaleInfo().GetPlotArea().Frame.Size,TextAlignment.Center,TextAlignment.Center);
// Integer halving: a label 61 wide on a horizontal axis gives a start offset of 30.
if (i==0)if (horizontal)startOffset=size.Width/2;else startOffset=size.Height/2;
if (i==axis.gridLines.Count-1)if (horizontal)endOffset=size.Width/2;else endOffset=size.Height/2;}
// In reversed plot order the first grid value sits at the far end, so the two overhangs trade
// places.
if (axis.IsPlotOrderReversed){
int swap=startOffset;startOffset=endOffset;endOffset=swap;}
axis.layoutMargin=startOffset;axis.layoutPadding=endOffset;}}
internal static DateTime ToDateTime(double number,bool use1904){
return MathHelper.NumberToDate(number,use1904);}
internal static int ToDateNumber(DateTime date,bool use1904){
// The cast truncates toward zero, dropping any time-of-day fraction from the serial number.
return (int)MathHelper.DateToNumber(date,use1904);}
/// <summary>
/// Horizontal (Bottom or Top) date axes turn the value into a date and format it through
/// ExpressionEvaluator. A blank format or one that DateTime rejects is replaced by a per-unit
/// default for days, months or years. All other axes format the value as a number.
/// </summary>
internal static string FormatAxisLabel(Axis axis,object value){
string format=axis.GetTickLabels().GetNumberFormat();
bool is24Hour=axis.GetTickLabels().Is24Hour();
string text="";
if ((axis.GetAxisType()==AxisOrientation.Bottom || axis.GetAxisType()==AxisOrientation.Top) && axis.CategoryType==AxisCategoryType.Date){
// Convert.ToInt32 rounds to the nearest integer with halves going to even, so 2.5 becomes 2 and
// 3.5 becomes 4.
DateTime date=ToDateTime(System.Convert.ToInt32(value),axis.GetScaleInfo().Uses1904DateSystem());
if (format!=""){
try{
// The formatted string is discarded. The call only probes whether DateTime accepts the format, and
// any exception triggers the fallback.
date.ToString(format);}catch{
if (axis.BaseUnitScale==DateUnit.Days)format=FeatureFlags.GetString(245056);
else if (axis.BaseUnitScale==DateUnit.Months)format=FeatureFlags.GetString(245076);
else format=FeatureFlags.GetString(245092);}}
else {
if (axis.BaseUnitScale==DateUnit.Days)format=FeatureFlags.GetString(245104);
else if (axis.BaseUnitScale==DateUnit.Months)format=FeatureFlags.GetString(245124);
else format=FeatureFlags.GetString(245140);}
text=ExpressionEvaluator.EvaluateFormula(axis.GetScaleInfo().GetFormatSettings(),(object)date,format);}
else{
text=DataLabelRenderer.FormatLabelValue(axis.GetScaleInfo().GetFormatSettings(),value,format,is24Hour);}
return text;}
/// <summary>
/// Counts calendar boundaries crossed, ignoring smaller fields. Jan 31 to Feb 1 is 1 month, Jan 1
/// to Jan 31 is 0 months, and days are the plain difference of serial numbers.
/// </summary>
internal static int CountUnitsBetween(DateUnit unit,int end,int start,bool use1904){
DateTime endDate=ToDateTime(end,use1904);
DateTime startDate=ToDateTime(start,use1904);
if (unit==DateUnit.Days)return end-start;
else if (unit==DateUnit.Months) return (endDate.Year-startDate.Year)*12+endDate.Month-startDate.Month;
else return endDate.Year-startDate.Year;}
/// <summary>
/// Like CountUnitsBetween, but a leftover partial unit rounds the count up. For example, Jan 15 to
/// Mar 20 gives 2 months plus 1 because 20 − 15 &gt; 0.
/// </summary>
internal static int CountUnitSpan(DateUnit unit,int end,int start,bool use1904){
int count=0;
if (!FeatureFlags.IsEnabled(10288)){
DateTime endDate=ToDateTime(end,use1904);
DateTime startDate=ToDateTime(start,use1904);
if (unit==DateUnit.Days)count=end-start;
else if(unit==DateUnit.Months){
count=(endDate.Year-startDate.Year)*12+endDate.Month-startDate.Month;
if (endDate.Day-startDate.Day>0)count++;}
else {
// For years, a positive month or day difference adds one; 2020-01-10 to 2022-03-01 gives 2 + 1 = 3
// because March is after January.
count=endDate.Year-startDate.Year;
if (endDate.Month-startDate.Month>0 || endDate.Day-startDate.Day>0)count++;}}
else count++;
return count;}
/// <summary>
/// The unit actually added depends on baseUnit: a Days base honours days, months or years; a Months
/// base adds months for Months and years otherwise; any other base adds years. AddMonths clamps to
/// the month's end, so Jan 31 plus one month lands on the last day of February.
/// </summary>
internal static int AddUnits(DateUnit baseUnit,DateUnit unit,int amount,int start,bool use1904){
DateTime result=default(DateTime);
if (!FeatureFlags.IsEnabled(10292)){
DateTime startDate=ToDateTime(start,use1904);
if (baseUnit==DateUnit.Days){
if (unit==DateUnit.Days)result=startDate.AddDays((double)amount);
else if (unit==DateUnit.Months)result=startDate.AddMonths(amount);
else result=startDate.AddYears(amount);}
else if (baseUnit==DateUnit.Months)
if (unit==DateUnit.Months)result=startDate.AddMonths(amount);
else result=startDate.AddYears(amount);
else result=startDate.AddYears(amount);}
return ToDateNumber(result,use1904);}
/// <summary>
/// Rounds a serial number down to the first day of its month or year; a mid-March date maps to the
/// serial number of March 1.
/// </summary>
internal static int UnitStartNumber(DateUnit unit,int number,bool use1904){
if (unit==DateUnit.Days)return number;
else if (unit==DateUnit.Months){
DateTime date=ToDateTime(number,use1904);
DateTime monthStart=new DateTime(date.Year,date.Month,1);
return ToDateNumber(monthStart,use1904);}
else {
DateTime date=ToDateTime(number,use1904);
DateTime yearStart=new DateTime(date.Year,1,1);
return ToDateNumber(yearStart,use1904);}}
/// <summary>
/// Recursively counts the childless descendants. An item with no or null labels counts as 1, so an
/// item with children [leaf, item with two leaves] gives 3.
/// </summary>
internal static int CountLeafNodes(CategoryItem item){
int count=0;
if (item.GetLabels()!=null && item.GetLabels().Count!=0){
for (int i=0;i<item.GetLabels().Count;i++)count+=CountLeafNodes(item.GetLabels()[i]);
return count;}
return 1;}
/// <summary>
/// Draws multi-level category labels, one row per level, each row stepped away from the axis by gap
/// plus the row's block height. Each label is centred over a span of leafCount × unitWidth, with a
/// divider line at each span's leading edge and one after the last.
/// </summary>
private static void DrawSeriesLabels(RenderContext context,ArrayList[] levels,float left,float top,float gap,bool downward,Axis axis,double unitWidth,LabelStyle style,TextAlignment lineAlignment,float lineTop,Rectangle bounds,bool vertical){
if (!FeatureFlags.IsEnabled(10296)){
ChartArea area=style.GetAxis().GetScaleInfo();
int rotation=0;float y=top;
for (int level=0;level<levels.Length;level++){
IList labels=levels[level];
SizeF labelArea=new SizeF(0f,0f);
if (vertical)
{
// Integer division happens before the float cast (100 / 3 gives 33), and each level must be
// non-empty, since integer division by zero throws.
labelArea.Height=(float)(bounds.Height / labels.Count);
labelArea.Width=bounds.Width*0.5f;
}
else
{
labelArea.Width=(float)(bounds.Width / labels.Count);
labelArea.Height=bounds.Height*0.5f;
}
Size blockSize=MeasureLabelBlock(context,labels,rotation,style,labelArea);
float x=left;
for (int i=0;i<labels.Count;i++){
LabelItem item=(LabelItem)labels[i];
string text=DataLabelRenderer.FormatLabelValue(area.GetFormatSettings(),item.GetValue(),item.GetText(),item.GetVisible());
int leafCount=CountLeafNodes(item);
float width=(float)(leafCount*unitWidth);
float labelLeft;
// In normal order x is the span's left edge and moves right; reversed, x moves left. With x = 100,
// width 3 × 20 = 60 and a block 40 wide, labelLeft = 100 + 30 − 20 = 110.
if (!axis.IsPlotOrderReversed)
labelLeft=x+width/2f-blockSize.Width/2;
else labelLeft=x-width / 2f-blockSize.Width / 2;
// Downward rows start at y; upward rows end at y.
float labelTop=downward?y:y-blockSize.Height;
System.Drawing.RectangleF layout=new System.Drawing.RectangleF(labelLeft,labelTop,(float)blockSize.Width,(float)blockSize.Height);
DrawRotatedTextTrimmed(context,Rectangle.Round(layout),text,rotation,style.Font,style.FontColor,TextAlignment.Center,lineAlignment);
axis.GetAxisLine().DrawLine(x,lineTop,x,y);
if (axis.MajorTickMark!=TickMarkType.None)
{
float childTop=y;
// Child dividers reach one row further, to where the next level's labels sit.
childTop=downward?y+(gap+blockSize.Height):y-(gap+blockSize.Height);
DrawNestedLabels(context,item.GetLabels(),x,lineTop,childTop,downward,axis,unitWidth);}
if (!axis.IsPlotOrderReversed)
x+=width;
else x-=width;}
// Closes the last span, since the loop draws only leading edges.
axis.GetAxisLine().DrawLine(x,lineTop,x,y);
if (downward)
y+=gap+blockSize.Height;
else y-=gap+blockSize.Height;}}}
/// <summary>
/// Draws only divider lines, with no text. Position advances by each child's leafCount × unitWidth
/// and a line is drawn at every span's far edge; the caller has already drawn the starting edge.
/// </summary>
private static void DrawNestedLabels(RenderContext context,DataPointList items,float start,float top,float bottom,bool downward,Axis axis,double unitWidth){
float position=start;
for (int i=0;i < items.Count;i++)
{
LabelItem item=(LabelItem)(object)items[i];
int leafCount=CountLeafNodes(item);
float width=(float)(leafCount*unitWidth);
if (!axis.IsPlotOrderReversed)
{
position+=width;
}
else
{
position-=width;
}
axis.GetAxisLine().DrawLine(position,top,position,bottom);
}}
/// <summary>
/// Bottom maps to the primary value axis, Top to the secondary value axis, Left to the primary
/// category axis and Right to the secondary category axis; any other orientation yields null.
/// </summary>
internal static Axis SelectAxisByPosition(Axis axis){
Axis result=null;
if (axis.GetAxisType()==AxisOrientation.Bottom)result=axis.GetScaleInfo().GetPrimaryValueAxis();
else if (axis.GetAxisType()==AxisOrientation.Top)result=axis.GetScaleInfo().GetSecondaryValueAxis();
else if (axis.GetAxisType()==AxisOrientation.Left)result=axis.GetScaleInfo().GetPrimaryCategoryAxis();
else if (axis.GetAxisType()==AxisOrientation.Right)result=axis.GetScaleInfo().GetSecondaryCategoryAxis();
return result;}
/// <summary>
/// Rotation is applied with -angle, so the sign of angle sets the turn direction. The transform is
/// reset after each draw so later drawing is not rotated.
/// </summary>
public static void DrawRotatedText(RenderContext context,Rectangle bounds,string text,int angle,Font font,xn color,TextAlignment alignment,TextAlignment lineAlignment)
{ if (FeatureFlags.IsEnabled(10300)){
StringFormat format=new StringFormat();
format.Alignment=TextMeasurer.ToStringAlignment(alignment);
format.LineAlignment=TextMeasurer.ToStringAlignment(lineAlignment);
switch (mr.Abs(angle)){
case 90:
context.TranslateTransform(bounds.Left+bounds.Width / 2,bounds.Top+bounds.Height / 2);
context.RotateTransform(-angle);
// Swaps width and height in the rotated frame around the centre; a 40×100 box becomes (-50, -20,
// 100, 40).
bounds=new Rectangle(-bounds.Height/2,-bounds.Width/2,bounds.Height,bounds.Width);
context.DrawString(text,font,new SolidBrush(color),bounds,format);
context.ResetTransform();
break;
case 0:
context.DrawString(text,font,new SolidBrush(color),bounds,format);
break;
default:
{
// The diagonal is the longest straight run that fits in the box (30×40 gives 50) and caps the
// single-line measurement.
double diagonal=mr.Sqrt(Math.Pow(bounds.Width,2)+Math.Pow(bounds.Height,2));
format.FormatFlags=StringFormatFlags.NoWrap;
SizeF size=context.MeasureString(text,font,(int)diagonal,format);
context.TranslateTransform(bounds.Left+bounds.Width / 2,bounds.Top+bounds.Height / 2);
context.RotateTransform(-angle);
// Centres the measured text on the original box's centre, whatever the angle.
RectangleF rect=new RectangleF
{
X=-size.Width / 2f,
Y=-size.Height / 2f,
Width=size.Width,
Height=size.Height
};
context.DrawString(text,font,new SolidBrush(color),rect,format);
context.ResetTransform();
break;}}}}
public static void DrawRotatedTextTrimmed(RenderContext context,Rectangle bounds,string text,int angle,Font font,xn color,TextAlignment alignment,TextAlignment lineAlignment){
// Same three-case scheme as DrawRotatedText, but with a typographic StringFormat and, only at ±90
// degrees, ellipsis trimming.
if (FeatureFlags.IsEnabled(10304)){StringFormat format=new StringFormat(StringFormat.GenericTypographic);
format.Alignment=TextMeasurer.ToStringAlignment(alignment);
format.LineAlignment=TextMeasurer.ToStringAlignment(lineAlignment);
switch (mr.Abs(angle)){
case 90:
context.TranslateTransform(bounds.Left+bounds.Width / 2,bounds.Top+bounds.Height / 2);
context.RotateTransform(-angle);
bounds=new Rectangle(-bounds.Height/2,-bounds.Width/2,bounds.Height,bounds.Width);
format.Trimming=System.Drawing.StringTrimming.EllipsisCharacter;
context.DrawString(text,font,new SolidBrush(color),bounds,format);
context.ResetTransform();
break;
case 0:
context.DrawString(text,font,new SolidBrush(color),bounds,format);
break;
default:
{
double diagonal=mr.Sqrt(Math.Pow(bounds.Width,2)+Math.Pow(bounds.Height,2));
format.FormatFlags=StringFormatFlags.NoWrap;
SizeF size=context.MeasureString(text,font,(int)diagonal,format);
context.TranslateTransform(bounds.Left+bounds.Width / 2,bounds.Top+bounds.Height / 2);
context.RotateTransform(-angle);
RectangleF rect=new RectangleF
{
X=-size.Width / 2f,
Y=-size.Height / 2f,
Width=size.Width,
Height=size.Height
};
 context.DrawString(text,font,new SolidBrush(color),rect,format);
context.ResetTransform();
break;}}}}
/// <summary>
/// Draws one line of text rotated about origin, narrowing the layout width so the rotated
/// horizontal extent, width·cos + height·sin, fits maxSize.Width, with ellipsis trimming.
/// </summary>
[Markup2.FlagAttribute(true)]internal static void DrawWrappedLabel(RenderContext context,string text,PointF origin,SizeF maxSize,int angle,Font font,xn color,LabelAlignment alignment){if (FeatureFlags.IsEnabled(10308)){
Brush brush=new SolidBrush(color);
StringFormat format=new StringFormat(StringFormat.GenericTypographic);
format.Trimming=System.Drawing.StringTrimming.EllipsisCharacter;
SizeF textSize=context.MeasureString(text,font,origin,new StringFormat(StringFormat.GenericTypographic));
double radians=mr.Abs(angle)/180.0*Math.PI;
float rotatedWidth=(float)(textSize.Width*Math.Cos(radians)+textSize.Height*Math.Sin(radians));
float width=0f;
if (rotatedWidth<=maxSize.Width){width=textSize.Width;}
else{width=(float)((maxSize.Width-textSize.Height*Math.Sin(radians))/Math.Cos(radians));}
// Half of the height's horizontal share after rotation moves the text along its baseline away from
// origin.
float shift=(float)(textSize.Height*Math.Sin(radians))/2f;
context.TranslateTransform(origin.X,origin.Y);
context.RotateTransform(-angle);
RectangleF rect=RectangleF.Empty;
// For Top, positive angles extend the text toward negative x, right-aligned; other angles extend
// it toward positive x. Bottom mirrors this on the angle's sign.
if (alignment==LabelAlignment.Top){
if (angle>0){
rect=new RectangleF(-width,0,width,textSize.Height);
format.Alignment=StringAlignment.Far;
context.TranslateTransform(-shift,0);}
else{
rect=new RectangleF(0,0,width,textSize.Height);
format.Alignment=StringAlignment.Near;
context.TranslateTransform(shift,0);}
// Centres the line vertically on origin.
rect.Y-=textSize.Height/2f;}
else if (alignment==LabelAlignment.Bottom){
if (angle<0){
rect=new RectangleF(-width,0,width,textSize.Height);
format.Alignment=StringAlignment.Far;
context.TranslateTransform(-shift,0);}
else{
rect=new RectangleF(0,0,width,textSize.Height);
format.Alignment=StringAlignment.Near;
context.TranslateTransform(shift,0);}
rect.Y-=textSize.Height/2f;}
else if (alignment==LabelAlignment.Left){
rect=new RectangleF(-width,-textSize.Height/2f,width,textSize.Height);
format.Alignment=StringAlignment.Far;
context.TranslateTransform(-shift,0);}
else
{rect=new RectangleF(0,-textSize.Height/2f,width,textSize.Height);
format.Alignment=StringAlignment.Near;
context.TranslateTransform(shift,0);}
rect.Height+=3;
context.DrawString(text,font,brush,rect,format);
context.ResetTransform();}}
/// <summary>
/// Acts only when the area's Elevation is negative. If the value axis crosses at its minimum, it
/// hides both the labels and the category and series axes. Otherwise it hides only their labels,
/// and only if category labels are Low or the value axis is not reversed.
/// </summary>
internal static void HideOverlappingLabels(ChartArea area){if (!FeatureFlags.IsEnabled(10312)){
if (area.GetPlotArea().IsHidden())return;
bool crossesAtMinimum=false;
if (area.GetPrimaryValueAxis().MinValue==area.GetPrimaryValueAxis().CrossAt) crossesAtMinimum=true;
if (area.Elevation<0){
if (crossesAtMinimum){
area.GetPrimaryCategoryAxis().TickLabelPosition=TickLabelPosition.None;
area.GetSeriesAxis().TickLabelPosition=TickLabelPosition.None;
area.GetPrimaryCategoryAxis().IsVisible=false;
area.GetSeriesAxis().IsVisible=false;}
else if (area.GetPrimaryCategoryAxis().TickLabelPosition==TickLabelPosition.Low || !area.GetPrimaryValueAxis().IsPlotOrderReversed){
area.GetPrimaryCategoryAxis().TickLabelPosition=TickLabelPosition.None;
area.GetSeriesAxis().TickLabelPosition=TickLabelPosition.None;}}}}
/// <summary>
/// Measures every tick label and stores the largest width and height in layoutX/layoutY for
/// DrawAxisTicksAndLabels. The first pass also rescales the tick-label offset by the measured width
/// of a fixed string over 250; a width of 50 with offset 100 gives 20.
/// </summary>
internal static Size MeasureTickLabels(RenderContext context,Axis axis,ArrayList values,Rectangle bounds){if (!FeatureFlags.IsEnabled(10316)){
if (axis.TickLabelPosition!=TickLabelPosition.None && values.Count!=0){
LabelStyle style=axis.GetTickLabels();
int referenceWidth=250;
SizeF labelArea=new SizeF(0f,0f);
axis.GetScaleInfo();
// bounds.Width / values.Count is integer division, so 300 over 7 values gives 42 before
// TickLabelSpacing scales it.
labelArea.Width=(float)(bounds.Width/values.Count*axis.TickLabelSpacing);
labelArea.Height=(float)(bounds.Height*0.5);
int maxWidth=0;
int maxHeight=0;
int index=0;
while (index<values.Count){
string text="";
// Text comes from axis.gridLines at the same index, so values must not hold more items than
// gridLines.
text=FormatAxisLabel(axis,axis.gridLines[index]);
System.Drawing.Size size=TextMeasurer.MeasureText(context,text,style.Rotation,style.Font,labelArea,TextAlignment.Center,TextAlignment.Center);
if (size.Width>maxWidth)maxWidth=size.Width;
if (size.Height>maxHeight)maxHeight=size.Height;
if (index==0)
{
System.Drawing.Size offsetSize=TextMeasurer.MeasureTextInArea(axis.GetScaleInfo().GetRenderContext(),FeatureFlags.GetString(245152),style.Rotation,style.Font,bounds.Size,TextAlignment.Center,TextAlignment.Center);
axis.GetTickLabels().SetOffset(offsetSize.Width * axis.GetTickLabels().Offset / referenceWidth);
}
index++;}
axis.layoutX=maxWidth;
axis.layoutY=maxHeight;
return new Size(maxWidth,maxHeight);}}
return new System.Drawing.Size(0,0);}
/// <summary>
/// Draws a vertical axis line up from the anchor, then a label and major tick at each kept grid
/// line, then minor ticks along the whole length. layoutX/layoutY must already hold measured sizes.
/// </summary>
internal static void DrawAxisTicksAndLabels(RenderContext context,Axis axis){
if (!FeatureFlags.IsEnabled(10320)){
if (axis.GetScaleInfo().GetPlotArea().IsHidden())return;
ChartArea area=axis.GetScaleInfo();ChartType chartType=area.Type;
AxisLayout layout=area.GetAxisLayout();
PointF anchor=ChartRenderer.GetAxisAnchorPoint(area);
axis.GetAxisLine().DrawLine(anchor.X,anchor.Y,anchor.X,anchor.Y-layout.GetLength());
LabelStyle style=axis.GetTickLabels();
Series2 series=area.GetSeriesCollection().GetSeries(0);
DataPoint point=series.GetDataPoints().GetPoint(0);
string numberFormat=point!=null?point.GetNumberFormat():null;bool is24Hour=point!=null&&point.Is24Hour();
bool linked=false;
if (style.LinkedSource && point!=null) linked=true;
float labelX=0f;
TextAlignment alignment=TextAlignment.Right;
// An axis right of the layout's centre puts labels on its right, left-aligned; otherwise they sit
// left of the axis, right-aligned, offset by the tick length.
if (anchor.X>area.GetAxisLayout().GetCenterX()){
alignment=TextAlignment.Left;
labelX=anchor.X;
labelX+=axis.GetMinTickIndex();}
else {
labelX=anchor.X-axis.layoutX;
labelX-=axis.GetMinTickIndex();}
System.Collections.ArrayList values=axis.gridLines;
// Log axes move max, min and major unit into log space so positions stay linear.
double max=axis.IsLogarithmic?axis.ToLogScale(axis.MaxValue):axis.MaxValue;
double min=axis.IsLogarithmic?axis.ToLogScale(axis.MinValue):axis.MinValue;
double majorUnit=axis.IsLogarithmic?axis.ToLogScale(axis.MajorUnit):axis.MajorUnit;
for (int i=0;i<axis.gridLines.Count;i++){
double value=(double)axis.gridLines[i];
double labelValue=axis.IsLogarithmic?axis.FromLogScale(value):value;
if (i-1>0){
if (System.Math.Abs(MathHelper.Difference(value,System.Convert.ToDouble(values[i-1])))==majorUnit ){}
else continue;}
else if (i+1<values.Count && System.Math.Abs(MathHelper.Difference(value,System.Convert.ToDouble(values[i+1])))!=majorUnit ) continue;
// A value's share of the range times the axis length gives its distance; min 0, max 100, value 25
// and length 200 place it 50 units up from the anchor, or down from the top when reversed.
float y=(float)((value-min)/(max-min)*area.GetAxisLayout().GetLength());
if (!axis.IsPlotOrderReversed)y=anchor.Y-y;
else y=anchor.Y-layout.GetLength()+y;
if (axis.TickLabelPosition!=TickLabelPosition.None){
if (AxisHelper.IsDateScaleType(chartType)){
// Date scales divide the value by 100 and switch to a fixed format. The overwrite of numberFormat
// persists for all later grid lines.
labelValue/=100;
numberFormat=FeatureFlags.GetString(245158);}
string text="";
labelValue=axis.IsLogarithmic?labelValue:labelValue*mr.Pow(10,(int)axis.GetDisplayUnit().GetExponent());
xn color=style.FontColor;
if (linked){
text=DataLabelRenderer.FormatLabelValue(area.GetFormatSettings(),(object)labelValue,numberFormat,is24Hour);
// The label colour may be replaced according to the value and its format.
color=DataLabelRenderer.GetLabelColor((object)labelValue,numberFormat,color);}
else {
text=FormatAxisLabel(axis,(object)labelValue);
color=DataLabelRenderer.GetLabelColor((object)labelValue,style.GetNumberFormat(),color);}
// The rectangle is vertically centred on the tick, sized by the stored layoutX/layoutY.
RectangleF rect=new RectangleF(labelX,y-axis.layoutY/2f,axis.layoutX,axis.layoutY);
DrawRotatedText(context,Rectangle.Round(rect),text,style.Rotation,style.Font,color,alignment,TextAlignment.Center);}
// Major ticks are drawn for each kept grid line even when labels are off.
DrawMajorTicks(context,axis,anchor.X,y);}
DrawMinorTicks(context,axis,anchor.X,anchor.Y-layout.GetLength(),anchor.Y);}}
/// <summary>
/// Cross draws on both sides. Inside draws to the right when x is at or left of the layout's centre
/// and to the left otherwise; Outside does the reverse. Ticks are GetMinTickIndex long.
/// </summary>
private static void DrawMajorTicks(RenderContext context,Axis axis,float x,float y){
if (FeatureFlags.IsEnabled(10324)){
if (axis.MajorTickMark!=TickMarkType.None && axis.GetAxisLine().IsVisible()){
ChartArea area=axis.GetScaleInfo();area.GetAxisLayout();
bool right=false;bool left=false;
switch (axis.MajorTickMark){
case TickMarkType.Cross:right=true;left=true;break;
case TickMarkType.Inside:right=true;if (x>area.GetAxisLayout().GetCenterX()){right=false;left=true;}break;
case TickMarkType.Outside:{left=true;if (x>area.GetAxisLayout().GetCenterX()){left=false;right=true;}break;}}
if (right)axis.GetAxisLine().DrawLine(x,y,x+axis.GetMinTickIndex(),y);
if (left)axis.GetAxisLine().DrawLine(x-axis.GetMinTickIndex(),y,x,y);}}}
/// <summary>
/// Minor ticks use the same side rules with length GetMaxTickIndex. They step from bottom upward,
/// or from top downward when reversed, while y stays within [top, bottom].
/// </summary>
private static void DrawMinorTicks(RenderContext context,Axis axis,float x,float top,float bottom){if (!FeatureFlags.IsEnabled(10328)){
if (axis.MinorTickMark!=TickMarkType.None && axis.GetAxisLine().IsVisible()){
ChartArea area=axis.GetScaleInfo();area.GetAxisLayout();
bool right=false;
bool left=false;
switch (axis.MinorTickMark){
case TickMarkType.Cross:right=true;left=true;break;
case TickMarkType.Inside:right=true;if (x>area.GetAxisLayout().GetCenterX()){right=false;left=true;}break;
case TickMarkType.Outside:{left=true;if (x>area.GetAxisLayout().GetCenterX()){left=false;right=true;}break;}}
// The minor unit's share of the range times the pixel length; range 0–100, minor unit 5 and length
// 200 give a 10-unit step.
float step=(float)(axis.MinorUnit/(axis.MaxValue-axis.MinValue)*(bottom-top));
float start;
if (!axis.IsPlotOrderReversed){
start=bottom;step=-step;}else start=top;
float y=start;
do{
if (right) axis.GetAxisLine().DrawLine(x,y,x+axis.GetMaxTickIndex(),y);
if (left) axis.GetAxisLine().DrawLine(x-axis.GetMaxTickIndex(),y,x,y);
y+=step;}
// The do-while draws at least one tick; a zero step stops after that first tick instead of looping
// forever.
while (step!=0 && top<=y && y<=bottom);}}}
}}
