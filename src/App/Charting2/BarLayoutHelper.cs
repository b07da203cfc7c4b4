using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using App.Charting;
using App.Charting4;
using App.Charts.Labels;
using Charting;
using Charting.Fills;
using Charting.Lines;
using Charting11;
using Charting14;
using GraphicsUtilities;

namespace App.Charting2
{
	/// <summary>
	/// Has no fields; every method is static and gets all of its state through parameters, the
	/// chart area and the series objects, so calls affect one another only through what they set on
	/// those objects, such as error-bar positions, point bounds and label rectangles.
	/// </summary>
	internal struct BarLayoutHelper
	{
		/// <summary>
		/// Lays out one clustered-bar series in r and draws its bars. xOrigin is the pixel x of the
		/// value minValue, valueSize is the number of categories, and the returned list holds one
		/// object[4] per bar that stayed visible, in point order, for PlaceBarLabels. Date category
		/// axes are handed to BuildDateBarLayout before any pixel work.
		/// </summary>
		internal static ArrayList BuildBarLayout(Graphics2.RenderContext g,l.ChartArea ch,age.ChartSeries s,Rectangle r,float xOrigin,double minValue,int valueSize)
		{
			AxisRoles.AxisGroup group = s.GetAxisGroup();
			Stacking.ChartType kind = Stacking.ChartType.ClusteredBar;
			SeriesCollection sc = ch.GetSeriesCollection();
			bgq.Axis categoryAxis;
			bgq.Axis valueAxis;
			int count;
			// The series' axis group picks both axes and the count of clustered-bar series sharing
			// that group; count drives the bar height so all series of the group fit side by side
			// in one category slot.
			if (group == AxisRoles.AxisGroup.Primary) {
				categoryAxis = ch.GetPrimaryCategoryAxis();
				valueAxis = ch.GetPrimaryValueAxis();
				count = sc.CountSeriesByAxisAndKind(AxisRoles.AxisGroup.Primary,kind);
			} else {
				categoryAxis = ch.GetSecondaryCategoryAxis();
				valueAxis = ch.GetSecondaryValueAxis();
				count = sc.CountSeriesByAxisAndKind(AxisRoles.AxisGroup.Secondary,kind);
			}

			if (categoryAxis.CategoryType == Categories.AxisCategoryType.Date) return BuildDateBarLayout(g,ch,s,r,xOrigin,minValue);

			// On a logarithmic axis the limits and the origin value go through ChartMath.ToLogValue, and
			// the pixel scale below is linear in that transformed space.
			double maxAxisValue = (valueAxis.IsLogarithmic)?ato.ChartMath.ToLogValue(valueAxis.MaxValue):valueAxis.MaxValue;
			double minAxisValue = (valueAxis.IsLogarithmic)?ato.ChartMath.ToLogValue(valueAxis.MinValue):valueAxis.MinValue;
			minValue = (valueAxis.IsLogarithmic)?ato.ChartMath.ToLogValue(minValue):minValue;
			// Overlap and GapWidth are percentages of one bar height; Overlap 25 and GapWidth 150
			// become 0.25 and 1.5.
			float overlap = s.Overlap/100f;
			float gap = s.GapWidth/100f;
			ArrayList result = new ArrayList();
			int slots = 0;
			// When categories sit on tick marks (AxisBetweenCategories false) and no data table is
			// shown, the first and last categories are centred on the plot edges, so n categories
			// share n-1 slots; a single category would give 0 slots and is raised to 1 to keep the
			// division below finite.
			if (!categoryAxis.AxisBetweenCategories && !ch.IsDataTableShown) {
				slots = valueSize-1;
				if (slots==0) slots = 1;
			} else {
				slots = valueSize;
			}
			// Example: r.Height 280 with 4 categories between ticks gives slotHeight 70; the same
			// plot with categories on ticks gives 280/3, about 93.3.
			double slotHeight = (double)r.Height/(double)slots;

			// Zero-based rank of this series among the group's clustered-bar series; it decides
			// how far each of its bars is shifted inside the slot.
			int position = sc.IndexOfFilteredSeries(s,group,new Stacking.ChartType[]{kind});
			int seriesIndex = s.GetIndex();
			buw.PointCollection points = s.GetPoints();
			for (int z = 0; z < points.Count; z++) {
				acj.DataPoint pt = points.GetPoint(z);
				// One slot holds count bars, each overlapping the next by overlap of a bar, plus
				// one gap: slotHeight = barHeight*(count - overlap*(count-1) + gap). Example:
				// slotHeight 70, count 3, overlap 0.25, gap 1 gives 70/3.5 = 20.
				float barHeight = (float)slotHeight/(count-overlap*(count-1)+gap);
				float overlapHeight = barHeight*overlap;
				float gapHeight = barHeight*gap;
				// Each later series moves one bar height less its overlap further along; with
				// barHeight 20 and overlapHeight 5, position 2 is shifted 30 px.
				float shift = position*(barHeight-overlapHeight);
				// Offset from the plot's starting edge: z slots, half the gap, then the series
				// shift; for on-tick categories half a slot is removed so the cluster centres on
				// the tick. Example: z 2, slotHeight 70, gapHeight 20, shift 15 gives 165.
				float y = (float)slotHeight*z+gapHeight/2+shift;
				if (!categoryAxis.AxisBetweenCategories && !ch.IsDataTableShown) y-=(float)(slotHeight/2);

				// Converts the offset to screen y. Unreversed categories grow upward from r's
				// bottom, so the bar's top is bottom - offset - barHeight; with r.Y 0, r.Height
				// 280 and the 165 above that is 95. Reversed categories grow downward from r.Y.
				if (!categoryAxis.IsPlotOrderReversed) y = r.Y+r.Height-y-barHeight;
				else y = r.Y+y;

				// The check comes after y is computed, so skipped points still keep their slot; a
				// skipped point adds no record and sets no error-bar position.
				if (pt == null || pt.imethod_0()) continue;

				double value = pt.YValue;
				double scaledValue = (valueAxis.IsLogarithmic)?ato.ChartMath.ToLogValue(value):value;
				// Signed pixel length from the origin value to this value, negative when the value
				// lies above minValue. Example: axis -20..80, r.Width 500, minValue 0, value 40
				// gives (0-40)/100*500 = -200.
				float length = (float)(minValue-scaledValue)/(float)(maxAxisValue-minAxisValue)*r.Width;
				bool noBar = false;
				// A zero-length bar is not painted but still gets a record, so its data label is
				// still placed.
				if (length == 0) noBar = true;

				bdw.ErrorBar b = s.GetYErrorBar();
				PointF errorPoint = new PointF(xOrigin,y+(barHeight/2));
				double minus, plus;
				minus = plus = 0;
				float minusLength, plusLength;
				minusLength = plusLength = 0;
				// Error amounts are converted with the same pixels-per-unit as the bar; error-bar
				// types not handled in the switch leave both amounts at 0.
				if (b != null) {
					switch(b.Type) {
					case ErrorKinds.ErrorBarType.Custom:
						// Custom amounts are read per point; a point beyond the end of MinusValue
						// or PlusValue gets 0 for that side.
						minus = (b.MinusValue.Count>z)?b.GetNumericValue(b.MinusValue[z]):0;
						plus = (b.PlusValue.Count>z)?b.GetNumericValue(b.PlusValue[z]):0;
						break;
					case ErrorKinds.ErrorBarType.FixedValue:
						minus = plus = b.Amount;
						break;
					case ErrorKinds.ErrorBarType.Percentage:
						// Percentage is taken of the point's absolute value: Amount 10 on a value
						// of -40 gives 4 on each side.
						minus = plus = (b.Amount*Math.Abs(value)/100);
						break;
					}
					minusLength = (float)minus/(float)(maxAxisValue-minAxisValue)*r.Width;
					plusLength = (float)plus/(float)(maxAxisValue-minAxisValue)*r.Width;
					// The error bar sits at the bar's far end, found from the signed length before
					// it is made positive below: on an unreversed axis a length of -200 moves the
					// point 200 px right of xOrigin. Normalising length before this step would
					// place the error bar of an above-origin bar on the wrong side.
					if (!valueAxis.IsPlotOrderReversed) errorPoint.X-=length;
					else errorPoint.X+=length;
					b.SetPosition(errorPoint,minusLength,plusLength);
				}

				// Turns the signed length into a left x and a positive width. Unreversed: a
				// negative length (value above the origin value) starts at xOrigin and runs right,
				// a positive one ends at xOrigin. Reversed: the opposite.
				float barStart = xOrigin;
				if (valueAxis.IsPlotOrderReversed) {
					if (length < 0) {
						length = -length;
						barStart -= length;
					}
				} else {
					if (length < 0) length = -length;
					else barStart -= length;
				}
				// Width is the length plus one pixel, so even a zero-length bar has a 1 px wide
				// rectangle to anchor its label.
				RectangleF rc = new RectangleF(barStart,y,length+1,barHeight);
				// Clips horizontally to r: a bar starting left of r is trimmed to start at r.X,
				// and one ending more than 1 px past r.Right is cut back to end exactly at
				// r.Right.
				if (rc.X < r.X) {
					rc.Width-=r.X-rc.X;
					rc.X = r.X;
				}
				if (rc.Right > r.Right+1) {
					rc.Width-=rc.Right-r.Right;
				}
				// Bars wholly above or below r are dropped with no record; partly visible ones are
				// trimmed at the edge they cross.
				if (rc.Bottom >= r.Y && rc.Y <= r.Bottom) {
					if (rc.Y < r.Y) {
						rc.Height-=r.Y-rc.Y;
						rc.Y = r.Y;
					} else if (rc.Bottom > r.Bottom) {
						rc.Height-=rc.Bottom-r.Bottom;
					}
					// Keeps a bar only if roughly a third of it remains after clipping. Example:
					// barHeight 20 needs an rc.Height of at least 5.33, since 5.33 + 1 >= 19/3.
					if (rc.Height+1 >=(barHeight-1)/3) {
						// Only non-zero bars are painted; the palette is chosen by whether the
						// series uses the style palette and indexed by the series index.
						if (!noBar) PlotSimpleBar(g,pt,rc,ch.GetPalette(s.UsesStylePalette()).GetColor(seriesIndex),xOrigin,valueAxis);
						object[] av = new object[4];
						bool ht;
						// ht picks the label side used by PlaceBarLabels: false when the bar
						// starts left of the origin, true for any other non-zero value; a zero
						// value falls back to the value axis direction, false when it is reversed.
						if (rc.X < xOrigin) ht = false;
						else if (value != 0) ht = true;
						else if (valueAxis.IsPlotOrderReversed) ht = false;
						else ht = true;

						// Record layout read back by PlaceBarLabels: [0] series index, [1] point
						// index, [2] clipped rectangle, [3] ht.
						av[0] = seriesIndex;
						av[1] = z;
						av[2] = rc;
						av[3] = ht;
						result.Add(av);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Paints one flat bar rectangle with the point's fill, border and optional shadow. xOrigin
		/// and the value axis direction decide whether the bar counts as negative for
		/// InvertIfNegative and whether its shadow gets a right-hand segment.
		/// </summary>
		private static void PlotSimpleBar(Graphics2.RenderContext g,acj.DataPoint pt,RectangleF rc,Color myColor,float xOrigin,bgq.Axis d)
		{
			// The point's bounds are recorded only when it has a fill or a visible border.
			if (pt.GetFill().Formatting != cit.TextFormatting2.None || pt.GetBorder().IsVisible())
			{
				pt.SetBounds(new RectangleF(rc.X,rc.Y,rc.Width,rc.Height));
			}
			// Bars shorter than 10 px have their top truncated to a whole pixel (toward zero),
			// which moves the bar by less than a pixel without changing its height.
			if (rc.Height < 10) rc.Y = (int) rc.Y;
			// The point's own InvertIfNegative applies when its FillStyle.IsAutomatic is false; otherwise
			// the series value is used.
			bool invert = pt.GetEnvironment().Initialize().GetFill().InvertIfNegative;
			if (!pt.GetFill().IsAutomatic) invert = pt.GetFill().InvertIfNegative;
			// b marks a bar reaching more than 2 px to the negative side of the origin (left when
			// unreversed, right when reversed) while inversion is on; it is handed to
			// CreateBrushForArea.
			bool b = false;
			if ((rc.X+2 < xOrigin && invert && !d.IsPlotOrderReversed)
				||	(rc.Right- 2 > xOrigin && invert && d.IsPlotOrderReversed)) b = true;
			// No brush is created when the fill's Formatting is None; the outline below is still
			// drawn.
			if (pt.GetFill().Formatting != cit.TextFormatting2.None)
			{
				using (Brush mylb = FillHelper.CreateBrushForArea(pt.GetFill(),rc,b))
				{
					g.iba(mylb,rc);
				}
			}
			// Width and height each lose half the border width, when larger than that, before the
			// outline is drawn. Example: border width 3 on a 40 x 12 bar gives 38.5 x 10.5.
			if (rc.Width > pt.GetBorder().Settings.Width/2.0) rc.Width -= ((float)pt.GetBorder().Settings.Width)/2;
			if (rc.Height > pt.GetBorder().Settings.Width/2.0) rc.Height -= ((float)pt.GetBorder().Settings.Width)/2;
			LineHelper.DrawRectangleOutline(g,rc,pt.GetBorder());
			bool trns = false;
			// trns is true when the bar ends more than 2 px left of the origin; such a bar's
			// shadow omits its right-side segment.
			if (rc.Right- 2 < xOrigin) trns = true;

			// A shadow is drawn only for a shadowed point with fill or border formatting: a 2 px
			// black path one pixel below the bar and, unless trns, one pixel right of it, stopping
			// 2 px short of the top.
			if (pt.IsShadowed())
			if (pt.GetFill().Formatting != cit.TextFormatting2.None || pt.GetBorder().Formatting != cit.TextFormatting2.None)
			using (Pen p = new Pen(Color.Black,2))
			{
				int angle = 2;
				int sep = 1;
				GraphicsPath pr = new GraphicsPath();
				pr.AddLine(
					rc.X+2 ,
					rc.Bottom+1,
					rc.Right+1,
					rc.Bottom+1 );
				if (!trns)
					pr.AddLine(rc.Right+sep ,
						rc.Bottom+sep,
						rc.Right + sep,
						rc.Y+ angle);
				g.imethod_18(p,pr);
			}
		}

		/// <summary>
		/// Turns the records from a Build*Layout call into drawn data labels. Each record's series
		/// is looked up again by index, its axis group decides whether the primary or secondary
		/// category axis is passed on, and r.Width bounds label measurement.
		/// </summary>
		internal static void PlaceBarLabels(Graphics2.RenderContext g,l.ChartArea ch,Rectangle r,ArrayList np)
		{
			// An empty plot rectangle draws no labels at all.
			if (ato.ChartMath.IsEmptyRectangle(r)) return;
			SeriesCollection sg = ch.GetSeriesCollection();
			for (int ii = 0; ii < np.Count; ii++)
			{
				object[] o = (object[])np[ii];
				int j = (int)o[0];
				int ti = (int)o[1];
				RectangleF er = (RectangleF)o[2];
				bool ht = (bool)o[3];
				age.ChartSeries ss = sg.SeriesAt(j);
				AxisRoles.AxisGroup varBarOrient = ss.GetAxisGroup();
				bgq.Axis jj;
				if (varBarOrient == AxisRoles.AxisGroup.Primary)
					jj = ch.GetPrimaryCategoryAxis();
				else
					jj = ch.GetSecondaryCategoryAxis();

				DrawBarLabel(g,jj,sg,j,ti,er,ht,r.Width);
			}
		}

		/// <summary>
		/// Places and draws the data label of point ti in series si beside or inside bar rectangle
		/// er. The label is vertically centred on the bar, its x follows the label position and ht,
		/// and for clustered-bar series it is then nudged to keep LegendKeyPadding clear of the bar
		/// edge.
		/// </summary>
		private static void DrawBarLabel(Graphics2.RenderContext g,bgq.Axis i,SeriesCollection sg,int si,int ti,RectangleF er,bool ht,int plotWidth)
		{
			DataLabel el = sg.SeriesAt(si).GetPoints().GetPoint(ti).GetDataLabel();
			SizeF fp = DataLabelLayout.MeasureLabel(g,i,sg,si,ti,plotWidth);
			float x2f = 0f;
			// Example: a bar at y 100 with height 20 and a label 12 high gives a label top of 104.
			float bshz = er.Y + (er.Height - fp.Height)/2;
			cie.LabelPosition olle = el.GetPosition();
			// BestFit is resolved to a concrete position by series type before the switch.
			if (olle == cie.LabelPosition.BestFit) olle = DataLabelLayout.GetLabelPositionCategory(sg[si].Type);
			// Centre puts the label's centre on the bar's centre. With ht true, InsideEnd starts 5
			// px in from er.X, InsideBase ends 1 px inside er.Right, and every other position
			// starts 5 px past er.Right; with ht false they become flush with er.Right, 6 px in
			// from er.X, and ending exactly at er.X.
			switch (olle)
			{
				case cie.LabelPosition.Center:
					x2f = er.X + er.Width/2 - fp.Width/2;
					break;
				case cie.LabelPosition.InsideEnd:
					if (ht) {
						x2f = er.X;
						x2f += 5;
					} else {
						x2f = er.X + er.Width - fp.Width;
					}
					break;
				case cie.LabelPosition.InsideBase:
					if (ht) {
						x2f = er.X + er.Width - fp.Width;
						x2f += -1;
					} else {
						x2f = er.X;
						x2f += 6;
					}
					break;
				default:
					if (ht) {
						x2f = er.X + er.Width;
						x2f += 5;
					} else {
						x2f = er.X - fp.Width;
					}
					break;
			}

			age.ChartSeries zr = sg.SeriesAt(si);
			// Only clustered-bar series get the padding adjustment.
			if (zr.IsChartType(new Stacking.ChartType[]{Stacking.ChartType.ClusteredBar}))
			{
				if (ht) {
					// With ht, a label whose left edge minus the padding falls left of er.X is
					// pushed right until its left edge sits the padding past er.X.
					if (x2f-DataLabelLayout.LegendKeyPadding < er.X) x2f += er.X - (x2f-DataLabelLayout.LegendKeyPadding);
				} else {
					// Without ht, a label whose right edge plus padding passes er.Right is pulled
					// left until it ends the padding short of er.Right; with er.Right 200, x 190,
					// width 20 and a padding of 2, x becomes 178. Then, if the label's stored
					// position (read again, not the resolved olle) is BestFit and the bar is 3 px
					// wide or less, the label starts at er.Right.
					if (x2f+DataLabelLayout.LegendKeyPadding+fp.Width > er.Right) x2f -= x2f+DataLabelLayout.LegendKeyPadding+fp.Width - er.Right;
					// Handle the special case of narrow rectangles
					if (el.GetPosition() == cie.LabelPosition.BestFit && er.Width <= 3) x2f = er.Right;
				}
			}

			// x and y are rounded and width and height rounded up into the rectangle stored on the
			// label's series object; UpdateDrawBounds then yields DrawBounds, the rectangle
			// actually drawn into.
			el.GetSeries().yqb = new Rectangle(ato.ChartMath.RoundToInt(x2f),
				ato.ChartMath.RoundToInt(bshz),ato.ChartMath.RoundUp(fp.Width),ato.ChartMath.RoundUp(fp.Height));
			el.GetSeries().UpdateDrawBounds();
			DataLabelLayout.DrawLabelInRectangle(g,i,sg,si,ti,el.GetSeries().DrawBounds);
		}

		/// <summary>
		/// Date-axis form of BuildBarLayout with the same record output. Points are matched by
		/// index to the category list from CollectCategoryIndices (first group for the primary
		/// axis, second for the secondary), and each bar's slot comes from its date instead of its
		/// index.
		/// </summary>
		private static ArrayList BuildDateBarLayout(Graphics2.RenderContext g,l.ChartArea ch,age.ChartSeries s,Rectangle r,float xOrigin,double minValue)
		{
			AxisRoles.AxisGroup varBarOrient = s.GetAxisGroup();
			Stacking.ChartType kind = Stacking.ChartType.ClusteredBar;
			SeriesCollection sc = ch.GetSeriesCollection();
			bgq.Axis i;
			bgq.Axis xi;
			int count;
			ArrayList dates;
			if (varBarOrient == AxisRoles.AxisGroup.Primary) {
				i = ch.GetPrimaryCategoryAxis();
				xi = ch.GetPrimaryValueAxis();
				count = sc.CountSeriesByAxisAndKind(AxisRoles.AxisGroup.Primary,kind);
				// The category list comes from a whole group, so the loop below runs over its
				// length rather than this series' point count; indices without a point are skipped
				// by the null check.
				dates = AxisScaleHelper.CollectCategoryIndices(ch.GetSeriesCollection().GetFirstGroup(),ch.vmethod_0());
			} else {
				i = ch.GetSecondaryCategoryAxis();
				xi = ch.GetSecondaryValueAxis();
				count = sc.CountSeriesByAxisAndKind(AxisRoles.AxisGroup.Secondary,kind);
				dates = AxisScaleHelper.CollectCategoryIndices(ch.GetSeriesCollection().GetSecondGroup(),ch.vmethod_0());
			}

			double maxAxisValue = (xi.IsLogarithmic)?ato.ChartMath.ToLogValue(xi.MaxValue):xi.MaxValue;
			double minAxisValue = (xi.IsLogarithmic)?ato.ChartMath.ToLogValue(xi.MinValue):xi.MinValue;
			minValue = (xi.IsLogarithmic)?ato.ChartMath.ToLogValue(minValue):minValue;
			float overlap = s.Overlap/100f;
			float gap = s.GapWidth/100f;
			ArrayList result = new ArrayList();
			int dateCount = dates.Count;
			Units.DateUnit unitScale = i.BaseUnitScale;
			// Axis limits are truncated to int date values for the unit arithmetic.
			int minValueBase = (int)i.MinValue;
			int maxValueBase = (int)i.MaxValue;
			int slots = 0;
			// Slot count is the GetUnitDifference result between axis maximum and minimum, plus
			// one when categories sit between ticks or a data table is shown. Example: a result of
			// 5 gives 6 slots between ticks and 5 on ticks; 0 on ticks is raised to 1.
			if (!i.AxisBetweenCategories && !ch.IsDataTableShown) {
				slots = AxisLabelLayout.GetUnitDifference(unitScale,maxValueBase,minValueBase,ch.vmethod_0());
				if (slots==0) slots = 1;
			} else {
				slots = AxisLabelLayout.GetUnitDifference(unitScale,maxValueBase,minValueBase,ch.vmethod_0())+1;
			}
			double slotHeight = (double)r.Height/(double)slots;

			for (int z = 0; z < dateCount; z++)
			{
				acj.DataPoint pt = s.GetPoints().GetPoint(z);
				float barHeight = (float)(slotHeight/(count-overlap*(count-1)+gap));
				float overlapHeight = barHeight*overlap;
				float gapHeight = barHeight*gap;
				// The stored category is parsed back from its string form and moved to the start
				// of its unit period; its slot index is its unit distance from the axis minimum,
				// so two dates in the same period share one slot.
				int date = int.Parse(dates[z].ToString());
				date = AxisLabelLayout.GetPeriodStart(unitScale,date,ch.vmethod_0());
				int unitIndex = AxisLabelLayout.GetUnitDifference(unitScale,date,minValueBase,ch.vmethod_0());
				float slotOffset = (float)(slotHeight*unitIndex);
				// On-tick categories are moved back half a slot so bars centre on the tick.
				if (!i.AxisBetweenCategories && !ch.IsDataTableShown) slotOffset-=(float)(slotHeight/2);

				float y = 0;
				// y is computed straight in screen space, from r.Y downward when reversed and from
				// r's bottom upward otherwise with the bar's own height taken off; the series
				// shift below moves later series in the same direction as BuildBarLayout does.
				if (i.IsPlotOrderReversed) y = r.Y+slotOffset+gapHeight/2;
				else y = r.Y+r.Height-barHeight-slotOffset-gapHeight/2;
				int position = sc.IndexOfFilteredSeries(s,varBarOrient,new Stacking.ChartType[]{kind});
				int seriesIndex = s.GetIndex();
				if (i.IsPlotOrderReversed) y += position*(barHeight-overlapHeight);
				else y -= position*(barHeight-overlapHeight);

				if (pt == null || pt.imethod_0()) continue;

				double value = pt.YValue;
				double scaledValue = (xi.IsLogarithmic)?ato.ChartMath.ToLogValue(value):value;
				float length = (float)(minValue-scaledValue)/(float)(maxAxisValue-minAxisValue)*r.Width;
				bool noBar = false;
				if (length == 0) noBar = true;
				float barStart = xOrigin;

				bdw.ErrorBar b = s.GetYErrorBar();
				PointF errorPoint = new PointF(xOrigin,y+barHeight/2);
				double minus, plus;
				minus = plus = 0;
				float minusLength, plusLength;
				minusLength = plusLength = 0;
				if (b != null) {
					switch(b.Type) {
					case ErrorKinds.ErrorBarType.Custom:
						minus = (b.MinusValue.Count>z)?b.GetNumericValue(b.MinusValue[z]):0;
						plus = (b.PlusValue.Count>z)?b.GetNumericValue(b.PlusValue[z]):0;
						break;
					case ErrorKinds.ErrorBarType.FixedValue:
						minus = plus = b.Amount;
						break;
					case ErrorKinds.ErrorBarType.Percentage:
						minus = plus = b.Amount*Math.Abs(value)/100;
						break;
					}
					minusLength = (float)minus/(float)(maxAxisValue-minAxisValue)*r.Width;
					plusLength = (float)plus/(float)(maxAxisValue-minAxisValue)*r.Width;
					if (!xi.IsPlotOrderReversed) errorPoint.X-=length;
					else errorPoint.X+=length;
					b.SetPosition(errorPoint,minusLength,plusLength);
				}

				if (!xi.IsPlotOrderReversed) {
					if (length < 0) length = -length;
					else barStart -= length;
				} else if (length < 0) {
					length = -length;
					barStart -= length;
				}

				// Clipping runs in the other order from BuildBarLayout: height is trimmed to r
				// first, and horizontal overlap with r then decides whether the bar is kept before
				// its width is trimmed.
				RectangleF rc = new RectangleF(barStart,y,length+1,barHeight);
				if (rc.Y < r.Y) {
					rc.Height-=r.Y-rc.Y;
					rc.Y = r.Y;
				}
				if (rc.Bottom > r.Bottom+1) {
					rc.Height-=rc.Bottom-r.Bottom;
				}
				if (rc.Right >= r.X && rc.Left <= r.Right) {
					if (rc.X < r.X) {
						rc.Width-=r.X-rc.X;
						rc.X = r.X;
					} else if (rc.Right > r.Right) {
						rc.Width-=rc.Right-r.Right;
					}
					if (rc.Height+1 >=(barHeight-1)/3) {
						if (!noBar) PlotSimpleBar(g,pt,rc,ch.GetPalette(s.UsesStylePalette()).GetColor(seriesIndex),xOrigin,xi);
						object[] av = new object[4];
						bool ht;
						if (rc.X < xOrigin) ht = false;
						else if (value != 0) ht = true;
						else if (xi.IsPlotOrderReversed) ht = false;
						else ht = true;

						av[0] = seriesIndex;
						av[1] = z;
						av[2] = rc;
						av[3] = ht;
						result.Add(av);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Lays out one stacked-bar series: each bar begins where the same-sign values of the
		/// series before it in the stacked list end. Returns the same object[4] records as
		/// BuildBarLayout and connects consecutive bars with series lines when the series has them.
		/// The value axis is used linearly here, with no logarithmic transform.
		/// </summary>
		internal static ArrayList BuildStackedBarLayout(Graphics2.RenderContext g,l.ChartArea ch,age.ChartSeries s,Rectangle r,int valueSize)
		{
			AxisRoles.AxisGroup group = s.GetAxisGroup();
			Stacking.ChartType kind = Stacking.ChartType.StackedBar;
			SeriesCollection sc = ch.GetSeriesCollection();
			bgq.Axis i;
			bgq.Axis xi;
			int count;
			if (group == AxisRoles.AxisGroup.Primary) {
				i = ch.GetPrimaryCategoryAxis();
				xi = ch.GetPrimaryValueAxis();
				count = sc.CountSeriesByAxisAndKind(AxisRoles.AxisGroup.Primary,kind);
			} else {
				i = ch.GetSecondaryCategoryAxis();
				xi = ch.GetSecondaryValueAxis();
				count = sc.CountSeriesByAxisAndKind(AxisRoles.AxisGroup.Secondary,kind);
			}
			// xOrigin is the pixel x of value 0. Example: r.X 0, r.Width 500, axis -20..80:
			// unreversed gives 500 - 80/100*500 = 100; reversed gives 0 + 400 = 400.
			float xOrigin = 0;
			if (xi.IsPlotOrderReversed) xOrigin = r.X+(float)xi.MaxValue/(float)(xi.MaxValue-xi.MinValue)*r.Width;
			else xOrigin = r.Right-(float)xi.MaxValue/(float)(xi.MaxValue-xi.MinValue)*r.Width;
			// The date variant receives this origin and does not recompute it.
			if (i.CategoryType == Categories.AxisCategoryType.Date) return BuildDateStackedBarLayout(g,ch,s,r,xOrigin);

			float overlap = s.Overlap/100f;
			float gap = s.GapWidth/100f;
			ArrayList result = new ArrayList();
			int slots = 0;
			if (!i.AxisBetweenCategories && !ch.IsDataTableShown) {
				slots = valueSize-1;
				if (slots==0) slots = 1;
			} else {
				slots = valueSize;
			}
			double slotHeight = (double)r.Height/(double)slots;

			// stacked is the ordered list of the group's stacked-bar series; the entries before
			// position are the ones this series stacks on.
			IList stacked = sc.GetFilteredSeries(group,new Stacking.ChartType[]{kind});
			int position = sc.IndexOfFilteredSeries(s,group,new Stacking.ChartType[]{kind});
			// A series not found in that list gets an empty result and draws nothing.
			if (position == -1) return result;
			int seriesIndex = s.GetIndex();
			buw.PointCollection points = s.GetPoints();
			ArrayList previousLines = new ArrayList();

			for (int z = 0; z < points.Count; z++)
			{
				acj.DataPoint pt = points.GetPoint(z);
				// Same bar-height formula as the clustered layout. With overlap 1 the count
				// cancels, count - (count-1) + gap = 1 + gap, so gap 1.5 on a 70 px slot gives 28
				// px and every shift is 0.
				float barHeight = (float)slotHeight/(count-overlap*(count-1)+gap);
				float overlapHeight = barHeight*overlap;
				float gapHeight = barHeight*gap;
				float shift = position*(barHeight-overlapHeight);
				float y = (float)slotHeight*z+gapHeight/2+shift;
				if (!i.AxisBetweenCategories && !ch.IsDataTableShown) y-=(float)(slotHeight/2);

				if (!i.IsPlotOrderReversed) y = r.Y+r.Height-y-barHeight;
				else y = r.Y+y;

				// Filled only when this point's bar is kept and the series has series lines; an
				// empty list leaves the previous bar as the line's anchor.
				ArrayList currentLines = new ArrayList();

				if (pt != null) {
					double value = pt.YValue;
					// total is this value plus the earlier series' values of the same sign at
					// index z: a non-negative value adds only earlier positives, a negative value
					// adds only earlier zero-or-negative ones, and missing points add nothing.
					// Example: earlier 30, -10, 15 with this value 20 give 65.
					double total = value;
					if (value >= 0)
					{
						for (int k = 0; k < position; k++)
						{
							acj.DataPoint other = ((age.ChartSeries)stacked[k]).GetPoints().GetPoint(z);
							if (other != null) {
								double otherValue = other.YValue;
								if (otherValue > 0) total+=otherValue;
							}
						}
					}
					else
					{
						for (int k = 0; k < position; k++)
						{
							acj.DataPoint other = ((age.ChartSeries)stacked[k]).GetPoints().GetPoint(z);
							if (other != null) {
								double otherValue = other.YValue;
								if (otherValue <= 0) total+=otherValue;
							}
						}
					}

					// length is this segment's width and end the distance from the origin to the
					// stack's outer edge, both from absolute values. Example: range 100 over 500
					// px, value 20 with total 65 gives length 100 and end 325.
					float length = (float)Math.Abs(value)/(float)(xi.MaxValue-xi.MinValue)*r.Width;
					float end = (float)Math.Abs(total)/(float)(xi.MaxValue-xi.MinValue)*r.Width;

					bool noBar = false;
					if (length == 0) noBar = true;

					bdw.ErrorBar b = s.GetYErrorBar();
					PointF errorPoint = new PointF(xOrigin,y+barHeight/2);
					double minus, plus;
					minus = plus = 0;
					float minusLength, plusLength;
					minusLength = plusLength = 0;
					if (b != null) {
						switch(b.Type) {
						case ErrorKinds.ErrorBarType.Custom:
							minus = (b.MinusValue.Count>z)?b.GetNumericValue(b.MinusValue[z]):0;
							plus = (b.PlusValue.Count>z)?b.GetNumericValue(b.PlusValue[z]):0;
							break;
						case ErrorKinds.ErrorBarType.FixedValue:
							minus = plus = b.Amount;
							break;
						case ErrorKinds.ErrorBarType.Percentage:
							minus = plus = b.Amount*Math.Abs(value)/100;
							break;
						}
						minusLength = (float)minus/(float)(xi.MaxValue-xi.MinValue)*r.Width;
						plusLength = (float)plus/(float)(xi.MaxValue-xi.MinValue)*r.Width;
						// The error bar goes at the stack's outer edge, end pixels from the
						// origin, on the side given by the value's sign and the axis direction.
						if (!xi.IsPlotOrderReversed) {
							if (value <= 0) errorPoint.X-=end;
							else errorPoint.X+=end;
						} else {
							if (value <= 0) errorPoint.X+=end;
							else errorPoint.X-=end;
						}
						b.SetPosition(errorPoint,minusLength,plusLength);
					}

					// end becomes the segment's left x. Unreversed, a non-negative segment spans
					// xOrigin+end-length to xOrigin+end (225 to 325 px right of the origin with
					// the numbers above), and a negative one starts at xOrigin-end and runs toward
					// the origin. Reversed mirrors this.
					if (!xi.IsPlotOrderReversed) {
						if (value >= 0) end = xOrigin+end-length;
						else end = xOrigin-end;
					} else {
						if (value >= 0) end = xOrigin-end;
						else end = xOrigin+end-length;
					}

					// Width is the length exactly, without the extra pixel of the clustered
					// layouts.
					RectangleF rc = new RectangleF(end,y,length,barHeight);
					if (rc.X < r.X) {
						rc.Width-=r.X-rc.X;
						rc.X = r.X;
					}
					if (rc.Right > r.Right+1) {
						rc.Width-=rc.Right-r.Right;
					}
					if (rc.Bottom >= r.Y && rc.Y <= r.Bottom) {
						if (rc.Y < r.Y) {
							rc.Height-=r.Y-rc.Y;
							rc.Y = r.Y;
						} else if (rc.Bottom > r.Bottom) {
							rc.Height-=rc.Bottom-r.Bottom;
						}
						if (rc.Height+1 >=(barHeight-1)/3) {
							if (!noBar) PlotSimpleBar(g,pt,rc,ch.GetPalette(s.UsesStylePalette()).GetColor(seriesIndex),xOrigin,xi);
							object[] av = new object[4];
							bool ht;
							// ht is judged from the bar's centre rather than its left edge,
							// because a stacked segment can start away from the origin.
							if (rc.X + rc.Width/2 < xOrigin) ht = false;
							else if (value != 0) ht = true;
							else if (xi.IsPlotOrderReversed) ht = false;
							else ht = true;

							av[0] = seriesIndex;
							av[1] = z;
							av[2] = rc;
							av[3] = ht;
							// The bar is painted, and can carry a series line, even when
							// pt.imethod_0() is true; only the label record is withheld.
							if (!pt.imethod_0()) result.Add(av);
							if (s.HasSeriesLines) {
								currentLines.Add(rc);
								currentLines.Add(ht);
							}
						}
					}
				}
				// Called for every index, null and clipped points included, so each step reaches
				// the anchor handling in DrawSeriesLine.
				DrawSeriesLine(g,s,ref previousLines,currentLines);
			}
			return result;
		}

		/// <summary>
		/// Draws one series line from the previous kept bar to the current one. Each list is empty
		/// or holds [rectangle, ht]; previous is passed by ref so it can be replaced by current.
		/// </summary>
		private static void DrawSeriesLine(Graphics2.RenderContext g,age.ChartSeries s,ref ArrayList previous,ArrayList current)
		{
			if (previous.Count > 0 && current.Count > 0 && s.HasSeriesLines)
			{
				RectangleF previousRect = (RectangleF)previous[0];
				bool previousRight = (bool)previous[1];
				RectangleF currentRect = (RectangleF)current[0];
				bool currentRight = (bool)current[1];
				PointF from, to;
				// When the previous bar is higher on screen the line runs from its bottom edge to
				// the current bar's top edge, otherwise from its top to the current bottom; each
				// bar's ht picks its right edge (true) or left edge (false).
				if (previousRect.Y < currentRect.Y)
				{
					if (previousRight) from = new PointF(previousRect.Right,previousRect.Bottom);
					else from = new PointF(previousRect.Left,previousRect.Bottom);
					if (currentRight) to = new PointF(currentRect.Right,currentRect.Top);
					else to = new PointF(currentRect.Left,currentRect.Top);
				}
				else
				{
					if (previousRight) from = new PointF(previousRect.Right,previousRect.Top);
					else from = new PointF(previousRect.Left,previousRect.Top);
					if (currentRight) to = new PointF(currentRect.Right,currentRect.Bottom);
					else to = new PointF(currentRect.Left,currentRect.Bottom);
				}
				LineHelper.DrawLinePoints(g,from,to,s.GetSeriesLineStyle());
			}
			// previous is replaced only when the current bar was kept, so a skipped or clipped
			// point is bridged by a line from the last kept bar to the next one.
			if (current.Count > 0) previous = current;
		}

		/// <summary>
		/// Date-axis form of BuildStackedBarLayout, taking xOrigin from it. Slots, period snapping
		/// and y follow BuildDateBarLayout; stacking, error bars, clipping order and series lines
		/// follow the two stacked methods.
		/// </summary>
		private static ArrayList BuildDateStackedBarLayout(Graphics2.RenderContext g,l.ChartArea ch,age.ChartSeries s,Rectangle r,float xOrigin)
		{
			AxisRoles.AxisGroup group = s.GetAxisGroup();
			Stacking.ChartType kind = Stacking.ChartType.StackedBar;
			SeriesCollection sc = ch.GetSeriesCollection();
			bgq.Axis i;
			bgq.Axis xi;
			int count;
			ArrayList dates;
			if (group == AxisRoles.AxisGroup.Primary) {
				i = ch.GetPrimaryCategoryAxis();
				xi = ch.GetPrimaryValueAxis();
				count = sc.CountSeriesByAxisAndKind(AxisRoles.AxisGroup.Primary,kind);
				dates = AxisScaleHelper.CollectCategoryIndices(ch.GetSeriesCollection().GetFirstGroup(),ch.vmethod_0());
			} else {
				i = ch.GetSecondaryCategoryAxis();
				xi = ch.GetSecondaryValueAxis();
				count = sc.CountSeriesByAxisAndKind(AxisRoles.AxisGroup.Secondary,kind);
				dates = AxisScaleHelper.CollectCategoryIndices(ch.GetSeriesCollection().GetSecondGroup(),ch.vmethod_0());
			}

			float overlap = s.Overlap/100f;
			float gap = s.GapWidth/100f;
			ArrayList result = new ArrayList();
			int dateCount = dates.Count;
			Units.DateUnit unitScale = i.BaseUnitScale;
			int minValueBase = (int)i.MinValue;
			int maxValueBase = (int)i.MaxValue;
			int slots = 0;
			if (!i.AxisBetweenCategories && !ch.IsDataTableShown) {
				slots = AxisLabelLayout.GetUnitDifference(unitScale,maxValueBase,minValueBase,ch.vmethod_0());
				if (slots==0) slots = 1;
			} else {
				slots = AxisLabelLayout.GetUnitDifference(unitScale,maxValueBase,minValueBase,ch.vmethod_0())+1;
			}
			double slotHeight = (double)r.Height/(double)slots;
			ArrayList previousLines = new ArrayList();

			for (int z = 0; z < dateCount; z++)
			{
				acj.DataPoint pt = s.GetPoints().GetPoint(z);
				float barHeight = (float)(slotHeight/(count-overlap*(count-1)+gap));
				float overlapHeight = barHeight*overlap;
				float gapHeight = barHeight*gap;
				int date = int.Parse(dates[z].ToString());
				date = AxisLabelLayout.GetPeriodStart(unitScale,date,ch.vmethod_0());
				int unitIndex = AxisLabelLayout.GetUnitDifference(unitScale,date,minValueBase,ch.vmethod_0());
				float slotOffset = (float)(slotHeight*unitIndex);
				if (!i.AxisBetweenCategories && !ch.IsDataTableShown) slotOffset-=(float)(slotHeight/2);

				float y = 0;
				if (i.IsPlotOrderReversed) y = r.Y+slotOffset+gapHeight/2;
				else y = r.Y+r.Height-barHeight-slotOffset-gapHeight/2;

				// The stacked list and position do not depend on z, so a series missing from the
				// list returns on the first pass, before any bar is drawn.
				IList stacked = sc.GetFilteredSeries(group,new Stacking.ChartType[]{kind});
				int position = sc.IndexOfFilteredSeries(s,group,new Stacking.ChartType[]{kind});
				if (position == -1) return result;
				int seriesIndex = s.GetIndex();
				if (i.IsPlotOrderReversed) y += position*(barHeight-overlapHeight);
				else y -= position*(barHeight-overlapHeight);

				ArrayList currentLines = new ArrayList();

				if (pt != null) {
					double value = pt.YValue;
					double total = value;
					if (value >= 0)
					{
						for (int k = 0; k < position; k++)
						{
							acj.DataPoint other = ((age.ChartSeries)stacked[k]).GetPoints().GetPoint(z);
							if (other != null) {
								double otherValue = other.YValue;
								if (otherValue > 0) total+=otherValue;
							}
						}
					}
					else
					{
						for (int k = 0; k < position; k++)
						{
							acj.DataPoint other = ((age.ChartSeries)stacked[k]).GetPoints().GetPoint(z);
							if (other != null) {
								double otherValue = other.YValue;
								if (otherValue <= 0) total+=otherValue;
							}
						}
					}

					float length = (float)Math.Abs(value)/(float)(xi.MaxValue-xi.MinValue)*r.Width;
					float end = (float)Math.Abs(total)/(float)(xi.MaxValue-xi.MinValue)*r.Width;
					bool noBar = false;
					if (length == 0) noBar = true;

					bdw.ErrorBar b = s.GetYErrorBar();
					PointF errorPoint = new PointF(xOrigin,y+barHeight/2);
					double minus, plus;
					minus = plus = 0;
					float minusLength, plusLength;
					minusLength = plusLength = 0;
					if (b != null) {
						switch(b.Type) {
						case ErrorKinds.ErrorBarType.Custom:
							minus = (b.MinusValue.Count>z)?b.GetNumericValue(b.MinusValue[z]):0;
							plus = (b.PlusValue.Count>z)?b.GetNumericValue(b.PlusValue[z]):0;
							break;
						case ErrorKinds.ErrorBarType.FixedValue:
							minus = plus = b.Amount;
							break;
						case ErrorKinds.ErrorBarType.Percentage:
							minus = plus = b.Amount*Math.Abs(value)/100;
							break;
						}
						minusLength = (float)minus/(float)(xi.MaxValue-xi.MinValue)*r.Width;
						plusLength = (float)plus/(float)(xi.MaxValue-xi.MinValue)*r.Width;
						if (!xi.IsPlotOrderReversed) {
							if (value <= 0) errorPoint.X-=end;
							else errorPoint.X+=end;
						} else {
							if (value <= 0) errorPoint.X+=end;
							else errorPoint.X-=end;
						}
						b.SetPosition(errorPoint,minusLength,plusLength);
					}

					if (!xi.IsPlotOrderReversed) {
						if (value >= 0) end = xOrigin+end-length;
						else end = xOrigin-end;
					} else {
						if (value >= 0) end = xOrigin-end;
						else end = xOrigin+end-length;
					}

					RectangleF rc = new RectangleF(end,y,length,barHeight);
					if (rc.Y < r.Y) {
						rc.Height-=r.Y-rc.Y;
						rc.Y = r.Y;
					}
					if (rc.Bottom > r.Bottom+1) {
						rc.Height-=rc.Bottom-r.Bottom;
					}
					if (rc.Right >= r.X && rc.Left <= r.Right) {
						if (rc.X < r.X) {
							rc.Width-=r.X-rc.X;
							rc.X = r.X;
						} else if (rc.Right > r.Right) {
							rc.Width-=rc.Right-r.Right;
						}
						if (rc.Height+1 >=(barHeight-1)/3) {
							if (!noBar) PlotSimpleBar(g,pt,rc,ch.GetPalette(s.UsesStylePalette()).GetColor(seriesIndex),xOrigin,xi);
							object[] av = new object[4];
							bool ht;
							if (rc.X + rc.Width/2 < xOrigin) ht = false;
							else if (value != 0) ht = true;
							else if (xi.IsPlotOrderReversed) ht = false;
							else ht = true;

							av[0] = seriesIndex;
							av[1] = z;
							av[2] = rc;
							av[3] = ht;
							if (!pt.imethod_0()) result.Add(av);
							if (s.HasSeriesLines) {
								currentLines.Add(rc);
								currentLines.Add(ht);
							}
						}
					}
				}
				DrawSeriesLine(g,s,ref previousLines,currentLines);
			}
			return result;
		}

		/// <summary>
		/// Lays out one percent-stacked series like BuildStackedBarLayout, except that lengths are
		/// scaled so all stacked series at an index together fill 100 axis units. The origin uses
		/// the same formula, and date axes go to BuildDatePercentStackedBarLayout.
		/// </summary>
		internal static ArrayList BuildPercentStackedBarLayout(Graphics2.RenderContext g,l.ChartArea ch,age.ChartSeries s,Rectangle r,int valueSize)
		{
			AxisRoles.AxisGroup group = s.GetAxisGroup();
			Stacking.ChartType kind = Stacking.ChartType.PercentStackedBar;
			SeriesCollection sc = ch.GetSeriesCollection();
			bgq.Axis i;
			bgq.Axis xi;
			int count;
			if (group == AxisRoles.AxisGroup.Primary) {
				i = ch.GetPrimaryCategoryAxis();
				xi = ch.GetPrimaryValueAxis();
				count = sc.CountSeriesByAxisAndKind(AxisRoles.AxisGroup.Primary,kind);
			} else {
				i = ch.GetSecondaryCategoryAxis();
				xi = ch.GetSecondaryValueAxis();
				count = sc.CountSeriesByAxisAndKind(AxisRoles.AxisGroup.Secondary,kind);
			}
			float xOrigin = 0;
			if (xi.IsPlotOrderReversed) xOrigin = r.X+(float)xi.MaxValue/(float)(xi.MaxValue-xi.MinValue)*r.Width;
			else xOrigin = r.Right-(float)xi.MaxValue/(float)(xi.MaxValue-xi.MinValue)*r.Width;
			if (i.CategoryType == Categories.AxisCategoryType.Date) return BuildDatePercentStackedBarLayout(g,ch,s,r,xOrigin);

			float overlap = s.Overlap/100f;
			float gap = s.GapWidth/100f;
			ArrayList result = new ArrayList();
			int slots = 0;
			if (!i.AxisBetweenCategories && !ch.IsDataTableShown) {
				slots = valueSize-1;
				if (slots==0) slots = 1;
			} else {
				slots = valueSize;
			}
			double slotHeight = (double)r.Height/(double)slots;

			IList stacked = sc.GetFilteredSeries(group,new Stacking.ChartType[]{kind});
			int position = sc.IndexOfFilteredSeries(s,group,new Stacking.ChartType[]{kind});
			if (position == -1) return result;
			int seriesIndex = s.GetIndex();
			ArrayList previousLines = new ArrayList();
			buw.PointCollection points = s.GetPoints();

			for (int z = 0; z < points.Count; z++)
			{
				acj.DataPoint pt = points.GetPoint(z);
				float barHeight = (float)slotHeight/(count-overlap*(count-1)+gap);
				float overlapHeight = barHeight*overlap;
				float gapHeight = barHeight*gap;
				float shift = position*(barHeight-overlapHeight);
				float y = (float)slotHeight*z+gapHeight/2+shift;
				if (!i.AxisBetweenCategories && !ch.IsDataTableShown) y-=(float)(slotHeight/2);

				if (!i.IsPlotOrderReversed) y = r.Y+r.Height-y-barHeight;
				else y = r.Y+y;

				ArrayList currentLines = new ArrayList();

				if (pt != null) {
					double value = pt.YValue;
					double total = value;
					double sum = 0;
					if (value >= 0)
					{
						for (int k = 0; k < position; k++)
						{
							acj.DataPoint other = ((age.ChartSeries)stacked[k]).GetPoints().GetPoint(z);
							if (other != null) {
								double otherValue = other.YValue;
								if (otherValue > 0) total+=otherValue;
							}
						}
					}
					else
					{
						for (int k = 0; k < position; k++)
						{
							acj.DataPoint other = ((age.ChartSeries)stacked[k]).GetPoints().GetPoint(z);
							if (other != null) {
								double otherValue = other.YValue;
								if (otherValue <= 0) total+=otherValue;
							}
						}
					}
					// sum is the absolute total of every stacked series at index z, this one and
					// those after it included; it serves as the 100% reference.
					for (int k = 0; k < stacked.Count; k++)
					{
						acj.DataPoint other = ((age.ChartSeries)stacked[k]).GetPoints().GetPoint(z);
						if (other != null) {
							double otherValue = other.YValue;
							sum += Math.Abs(otherValue);
						}
					}

					float length = 0;
					float end = 0;
					// Example: values 30, -20, 50 give sum 100; for the second series on an axis
					// 0..100 over 500 px, length = 20*100/100/100*500 = 100 px, and end, from
					// total -20, is also 100 px. A zero sum leaves both at 0, so the bar is not
					// painted but still gets a record.
					if (sum != 0) {
						length = (float)Math.Abs(value)*100f/(float)sum/(float)(xi.MaxValue-xi.MinValue)*r.Width;
						end = (float)Math.Abs(total)*100f/(float)sum/(float)(xi.MaxValue-xi.MinValue)*r.Width;
					}
					bool noBar = false;
					if (length == 0) noBar = true;

					bdw.ErrorBar b = s.GetYErrorBar();
					PointF errorPoint = new PointF(xOrigin,y+barHeight/2);
					double minus, plus;
					minus = plus = 0;
					float minusLength, plusLength;
					minusLength = plusLength = 0;
					if (b != null) {
						switch(b.Type) {
						case ErrorKinds.ErrorBarType.Custom:
							minus = (b.MinusValue.Count>z)?b.GetNumericValue(b.MinusValue[z]):0;
							plus = (b.PlusValue.Count>z)?b.GetNumericValue(b.PlusValue[z]):0;
							break;
						case ErrorKinds.ErrorBarType.FixedValue:
							minus = plus = b.Amount;
							break;
						case ErrorKinds.ErrorBarType.Percentage:
							minus = plus = b.Amount*Math.Abs(value)/100;
							break;
						}
						// Error amounts are rescaled by the same percentage factor as the bar:
						// plus 5 with sum 200 becomes 2.5 axis units.
						plus = plus*100/sum;
						minus = minus*100/sum;
						minusLength = (float)minus/(float)(xi.MaxValue-xi.MinValue)*r.Width;
						plusLength = (float)plus/(float)(xi.MaxValue-xi.MinValue)*r.Width;
						if (!xi.IsPlotOrderReversed) {
							if (value <= 0) errorPoint.X-=end;
							else errorPoint.X+=end;
						} else {
							if (value <= 0) errorPoint.X+=end;
							else errorPoint.X-=end;
						}
						b.SetPosition(errorPoint,minusLength,plusLength);
					}

					if (!xi.IsPlotOrderReversed) {
						if (value >= 0) end = xOrigin+end-length;
						else end = xOrigin-end;
					} else {
						if (value >= 0) end = xOrigin-end;
						else end = xOrigin+end-length;
					}

					RectangleF rc = new RectangleF(end,y,length,barHeight);
					if (rc.X < r.X) {
						rc.Width-=r.X-rc.X;
						rc.X = r.X;
					}
					if (rc.Right > r.Right+1) {
						rc.Width-=rc.Right-r.Right;
					}
					if (rc.Bottom >= r.Y && rc.Y <= r.Bottom) {
						if (rc.Y < r.Y) {
							rc.Height-=r.Y-rc.Y;
							rc.Y = r.Y;
						} else if (rc.Bottom > r.Bottom) {
							rc.Height-=rc.Bottom-r.Bottom;
						}
						if (rc.Height+1 >=(barHeight-1)/3) {
							if (!noBar) PlotSimpleBar(g,pt,rc,ch.GetPalette(s.UsesStylePalette()).GetColor(seriesIndex),xOrigin,xi);
							object[] av = new object[4];
							bool ht;
							if (rc.X + rc.Width/2 < xOrigin) ht = false;
							else if (value != 0) ht = true;
							else if (xi.IsPlotOrderReversed) ht = false;
							else ht = true;

							av[0] = seriesIndex;
							av[1] = z;
							av[2] = rc;
							av[3] = ht;
							if (!pt.imethod_0()) result.Add(av);
							if (s.HasSeriesLines) {
								currentLines.Add(rc);
								currentLines.Add(ht);
							}
						}
					}
				}
				DrawSeriesLine(g,s,ref previousLines,currentLines);
			}
			return result;
		}

		/// <summary>
		/// Date-axis form of BuildPercentStackedBarLayout: the date slot placement of
		/// BuildDateStackedBarLayout combined with the percent scaling and sum of
		/// BuildPercentStackedBarLayout.
		/// </summary>
		private static ArrayList BuildDatePercentStackedBarLayout(Graphics2.RenderContext g,l.ChartArea ch,age.ChartSeries s,Rectangle r,float xOrigin)
		{
			AxisRoles.AxisGroup group = s.GetAxisGroup();
			Stacking.ChartType kind = Stacking.ChartType.PercentStackedBar;
			SeriesCollection sc = ch.GetSeriesCollection();
			bgq.Axis i;
			bgq.Axis xi;
			int count;
			ArrayList dates;
			if (group == AxisRoles.AxisGroup.Primary) {
				i = ch.GetPrimaryCategoryAxis();
				xi = ch.GetPrimaryValueAxis();
				count = sc.CountSeriesByAxisAndKind(AxisRoles.AxisGroup.Primary,kind);
				dates = AxisScaleHelper.CollectCategoryIndices(ch.GetSeriesCollection().GetFirstGroup(),ch.vmethod_0());
			} else {
				i = ch.GetSecondaryCategoryAxis();
				xi = ch.GetSecondaryValueAxis();
				count = sc.CountSeriesByAxisAndKind(AxisRoles.AxisGroup.Secondary,kind);
				dates = AxisScaleHelper.CollectCategoryIndices(ch.GetSeriesCollection().GetSecondGroup(),ch.vmethod_0());
			}

			float overlap = s.Overlap/100f;
			float gap = s.GapWidth/100f;
			ArrayList result = new ArrayList();
			int dateCount = dates.Count;
			Units.DateUnit unitScale = i.BaseUnitScale;
			int minValueBase = (int)i.MinValue;
			int maxValueBase = (int)i.MaxValue;
			int slots = 0;
			if (!i.AxisBetweenCategories && !ch.IsDataTableShown) {
				slots = AxisLabelLayout.GetUnitDifference(unitScale,maxValueBase,minValueBase,ch.vmethod_0());
				if (slots==0) slots = 1;
			} else {
				slots = AxisLabelLayout.GetUnitDifference(unitScale,maxValueBase,minValueBase,ch.vmethod_0())+1;
			}
			double slotHeight = (double)r.Height/(double)slots;
			ArrayList previousLines = new ArrayList();

			for (int z = 0; z < dateCount; z++)
			{
				acj.DataPoint pt = s.GetPoints().GetPoint(z);
				float barHeight = (float)(slotHeight/(count-overlap*(count-1)+gap));
				float overlapHeight = barHeight*overlap;
				float gapHeight = barHeight*gap;
				int date = int.Parse(dates[z].ToString());
				date = AxisLabelLayout.GetPeriodStart(unitScale,date,ch.vmethod_0());
				int unitIndex = AxisLabelLayout.GetUnitDifference(unitScale,date,minValueBase,ch.vmethod_0());
				float slotOffset = (float)(slotHeight*unitIndex);
				if (!i.AxisBetweenCategories && !ch.IsDataTableShown) slotOffset-=(float)(slotHeight/2);

				float y = 0;
				if (i.IsPlotOrderReversed) y = r.Y+slotOffset+gapHeight/2;
				else y = r.Y+r.Height-barHeight-slotOffset-gapHeight/2;

				IList stacked = sc.GetFilteredSeries(group,new Stacking.ChartType[]{kind});
				int position = sc.IndexOfFilteredSeries(s,group,new Stacking.ChartType[]{kind});
				if (position == -1) return result;
				int seriesIndex = s.GetIndex();
				if (i.IsPlotOrderReversed) y += position*(barHeight-overlapHeight);
				else y -= position*(barHeight-overlapHeight);

				ArrayList currentLines = new ArrayList();

				if (pt != null) {
					double value = pt.YValue;
					double total = value;
					double sum = 0;
					if (value >= 0)
					{
						for (int k = 0; k < position; k++)
						{
							acj.DataPoint other = ((age.ChartSeries)stacked[k]).GetPoints().GetPoint(z);
							if (other != null) {
								double otherValue = other.YValue;
								if (otherValue > 0) total+=otherValue;
							}
						}
					}
					else
					{
						for (int k = 0; k < position; k++)
						{
							acj.DataPoint other = ((age.ChartSeries)stacked[k]).GetPoints().GetPoint(z);
							if (other != null) {
								double otherValue = other.YValue;
								if (otherValue <= 0) total+=otherValue;
							}
						}
					}
					for (int k = 0; k < stacked.Count; k++)
					{
						acj.DataPoint other = ((age.ChartSeries)stacked[k]).GetPoints().GetPoint(z);
						if (other != null) {
							double otherValue = other.YValue;
							sum += Math.Abs(otherValue);
						}
					}

					float length = 0;
					float end = 0;
					if (sum != 0) {
						length = (float)Math.Abs(value)*100f/(float)sum/(float)(xi.MaxValue-xi.MinValue)*r.Width;
						end = (float)Math.Abs(total)*100f/(float)sum/(float)(xi.MaxValue-xi.MinValue)*r.Width;
					}
					bool noBar = false;
					if (length == 0) noBar = true;

					bdw.ErrorBar b = s.GetYErrorBar();
					PointF errorPoint = new PointF(xOrigin,y+barHeight/2);
					double minus, plus;
					minus = plus = 0;
					float minusLength, plusLength;
					minusLength = plusLength = 0;
					if (b != null) {
						switch(b.Type) {
						case ErrorKinds.ErrorBarType.Custom:
							minus = (b.MinusValue.Count>z)?b.GetNumericValue(b.MinusValue[z]):0;
							plus = (b.PlusValue.Count>z)?b.GetNumericValue(b.PlusValue[z]):0;
							break;
						case ErrorKinds.ErrorBarType.FixedValue:
							minus = plus = b.Amount;
							break;
						case ErrorKinds.ErrorBarType.Percentage:
							minus = plus = b.Amount*Math.Abs(value)/100;
							break;
						}
						plus = plus*100/sum;
						minus = minus*100/sum;
						minusLength = (float)minus/(float)(xi.MaxValue-xi.MinValue)*r.Width;
						plusLength = (float)plus/(float)(xi.MaxValue-xi.MinValue)*r.Width;
						if (!xi.IsPlotOrderReversed) {
							if (value <= 0) errorPoint.X-=end;
							else errorPoint.X+=end;
						} else {
							if (value <= 0) errorPoint.X+=end;
							else errorPoint.X-=end;
						}
						b.SetPosition(errorPoint,minusLength,plusLength);
					}

					if (!xi.IsPlotOrderReversed) {
						if (value >= 0) end = xOrigin+end-length;
						else end = xOrigin-end;
					} else {
						if (value >= 0) end = xOrigin-end;
						else end = xOrigin+end-length;
					}

					RectangleF rc = new RectangleF(end,y,length,barHeight);
					if (rc.Y < r.Y) {
						rc.Height-=r.Y-rc.Y;
						rc.Y = r.Y;
					}
					if (rc.Bottom > r.Bottom+1) {
						rc.Height-=rc.Bottom-r.Bottom;
					}
					if (rc.Right >= r.X && rc.Left <= r.Right) {
						if (rc.X < r.X) {
							rc.Width-=r.X-rc.X;
							rc.X = r.X;
						} else if (rc.Right > r.Right) {
							rc.Width-=rc.Right-r.Right;
						}
						if (rc.Height+1 >=(barHeight-1)/3) {
							if (!noBar) PlotSimpleBar(g,pt,rc,ch.GetPalette(s.UsesStylePalette()).GetColor(seriesIndex),xOrigin,xi);
							object[] av = new object[4];
							bool ht;
							if (rc.X + rc.Width/2 < xOrigin) ht = false;
							else if (value != 0) ht = true;
							else if (xi.IsPlotOrderReversed) ht = false;
							else ht = true;

							av[0] = seriesIndex;
							av[1] = z;
							av[2] = rc;
							av[3] = ht;
							if (!pt.imethod_0()) result.Add(av);
							if (s.HasSeriesLines) {
								currentLines.Add(rc);
								currentLines.Add(ht);
							}
						}
					}
				}
				DrawSeriesLine(g,s,ref previousLines,currentLines);
			}
			return result;
		}

		/// <summary>
		/// Draws clustered bars for every sorted series on the primary axes as shaped bars in
		/// plot-layout coordinates, then draws their labels. left is the x where bars begin,
		/// myRange the value mapped to that x, and valueSize the number of categories. Date
		/// category axes go to DrawDateClusteredBars.
		/// </summary>
		internal static void DrawClusteredBars(Graphics2.RenderContext g,l.ChartArea ch,float left,double myRange,int valueSize)
		{
			SeriesCollection ss = ch.GetSeriesCollection();
			int ei = ss.Count;
			bgq.Axis di = ch.GetPrimaryValueAxis();
			bgq.Axis axisIndex = ch.GetPrimaryCategoryAxis();
			if (axisIndex.CategoryType == Categories.AxisCategoryType.Date)
			{
				DrawDateClusteredBars(g,ch,left,myRange);
				return;
			}
			ArrayList al = new ArrayList();
			// rqgm is one category band; height is the bar thickness GetBarWidth gives for
			// valueSize categories and ei series, lgazt the depth DrawBar receives as its lateral
			// size, and ra5 the gap in pixels before the first bar of a band.
			float rqgm=ch.GetPlotLayout().GetPlotHeight()/valueSize;
			float height= ch.GetPlotLayout().GetBarWidth(true,valueSize,ei);
			float lgazt = ch.GetPlotLayout().GetBarGap();
			float ra5 = height*ch.GapWidth/100;
			for (int c = 0; c < valueSize; c++)
			{
				IList ss2 = ss.GetSortedSeries();
				for (int td = 0; td < ss2.Count; td++) {
					age.ChartSeries s = (age.ChartSeries)ss2[td];
					int ggz = s.GetIndex();
					// Series are drawn in GetSortedSeries order, each one bar height further from
					// GetBottom(): pct = GetBottom() - (c*rqgm + ra5/2 + td*height).
					float pos = td*height;
					float pct = rqgm*c+ra5/2+pos;
					pct = ch.GetPlotLayout().GetBottom()-pct;

					buw.PointCollection iz = s.GetPoints();
					int I3 = c;
					// On a reversed category axis band c shows the point from the other end, index
					// valueSize-1-c.
					if (axisIndex.IsPlotOrderReversed) I3 = valueSize-1-I3;
					acj.DataPoint atq = iz.GetPoint(I3);
					// Null points, points for which imethod_0() is true, and error points are
					// skipped with neither bar nor label.
					if (atq != null)
						if (!(atq.imethod_0()))
							if (!(atq.IsError()))
							{
								// The value passes through the axis' TransformValue before
								// scaling, and frw is the signed pixel length from left. Example:
								// myRange 0, value 40, axis 0..100, plot width 500 gives 200; a
								// reversed value axis flips the sign.
								double ugh = di.TransformValue(atq.YValue);
								float frw = (float)(ugh-myRange)/(float)(di.MaxValue-di.MinValue)*ch.GetPlotLayout().GetPlotWidth();
								if (di.IsPlotOrderReversed) frw = -frw;
								// Clustered bars have no stack total, so NaN is passed.
								DrawBar(g,atq,ch,pct,height,lgazt,left,frw,double.NaN);
								PointF pf = GetClusteredLabelPosition(ch,pct,height,lgazt,left,frw);

								object[] oz = new object[3];
								oz[0] = ggz;
								oz[1] = I3;
								oz[2] = pf;
								al.Add(oz);
							}
				}
			}
			// Labels are drawn only after every bar, so no later bar paints over a label.
			DrawBarLabels(g,ch,al);
		}

		/// <summary>
		/// Date-axis form of DrawClusteredBars: the band count comes from the period span of the
		/// primary category axis, and each category from CollectCategoryIndices is placed by its
		/// unit distance from the axis minimum.
		/// </summary>
		private static void DrawDateClusteredBars(Graphics2.RenderContext g,l.ChartArea ch,float left,double myRange)
		{
			SeriesCollection ss = ch.GetSeriesCollection();
			wg.Extent t3 = ch.GetPlotLayout();
			int I3 = ss.Count;
			bgq.Axis di = ch.GetPrimaryValueAxis();
			bgq.Axis axisIndex = ch.GetPrimaryCategoryAxis();
			ArrayList al = new ArrayList();
			int maxValueBase = (int)axisIndex.MaxValue;
			int minValueBase = (int)axisIndex.MinValue;
			Units.DateUnit unitScale = axisIndex.BaseUnitScale;
			// Band count is the GetUnitDifference result plus one; a result of 11 gives 12 bands.
			int VALUE_SIZE = AxisLabelLayout.GetUnitDifference(unitScale,maxValueBase,minValueBase,ch.vmethod_0()) + 1;
			float rqgm=t3.GetPlotHeight()/VALUE_SIZE;

			float height= ch.GetPlotLayout().GetBarWidth(true,VALUE_SIZE,I3);
			float lgazt = ch.GetPlotLayout().GetBarGap();
			float ra5 = height*ch.GapWidth/100;
			ArrayList zgpm = AxisScaleHelper.CollectCategoryIndices(ch.GetSeriesCollection().GetFirstGroup(),ch.vmethod_0());
			int vg1 = zgpm.Count;
			for (int c = 0; c < vg1; c++)
			{
				// Category value parsed from its string form, moved to its period start and turned
				// into a band index.
				int xpbzzb = int.Parse(zgpm[c].ToString());
				xpbzzb = AxisLabelLayout.GetPeriodStart(unitScale,xpbzzb,ch.vmethod_0());
				int qfz = AxisLabelLayout.GetUnitDifference(unitScale,xpbzzb,(int)axisIndex.MinValue,ch.vmethod_0());
				float gb3fz = (float)(rqgm*qfz);
				float pcx = gb3fz+ra5/2;
				// Adding height here and subtracting it before each series gives the same y as the
				// non-date path: series td sits td*height further from GetBottom().
				pcx = ch.GetPlotLayout().GetBottom()-pcx+height;
				IList ss2 = ss.GetSortedSeries();
				float pos;
				for (int td=0;td < ss2.Count;td++)
				{
					age.ChartSeries s = (age.ChartSeries)ss2[td];
					int ggz = s.GetIndex();
					pos = height;
					pcx-=pos;

					buw.PointCollection iz = s.GetPoints();
					int I4 = c;
					// A reversed axis reads the point from the other end of the category list, not
					// of the band range.
					if (axisIndex.IsPlotOrderReversed) I4 = vg1-1-I4;
					acj.DataPoint atq = iz.GetPoint(I4);
					if (atq != null)
						if (!(atq.imethod_0()))
							if (!(atq.IsError()))
							{
								double ugh = di.TransformValue(atq.YValue);
								float frw = (float)(ugh-myRange)/(float)(di.MaxValue-di.MinValue)*ch.GetPlotLayout().GetPlotWidth();
								if (di.IsPlotOrderReversed) frw = -frw;
								DrawBar(g,atq,ch,pcx,height,lgazt,left,frw,double.NaN);
								PointF pf = GetClusteredLabelPosition(ch,pcx,height,lgazt,left,frw);

								object[] oz = new object[3];
								oz[0] = ggz;
								oz[1] = I4;
								oz[2] = pf;
								al.Add(oz);
							}
				}
			}

			DrawBarLabels(g,ch,al);
		}

		/// <summary>
		/// Draws stacked bars on the primary axes: for each category it stacks every sorted series
		/// through ChartMath.TryStackValue, clamps each segment to the plot, queues segments
		/// through InsertSorted and draws them in that order, and draws all labels at the end.
		/// start_val is only forwarded to the date variant.
		/// </summary>
		internal static void DrawStackedBars(Graphics2.RenderContext g,l.ChartArea ch,double start_val,int valueSize)
		{
			SeriesCollection ss = ch.GetSeriesCollection();
			bgq.Axis cg = ch.GetPrimaryValueAxis();
			bgq.Axis zOrder = ch.GetPrimaryCategoryAxis();
			float left = 0;
			// left is the x of value 0. With MinValue -20, MaxValue 80 and width 500 it is 100 px
			// right of GetLeft().
			if (ch.GetPrimaryValueAxis().IsPlotOrderReversed) left=ch.GetPlotLayout().GetLeft()+(float)Math.Abs(cg.MaxValue/(float)(cg.MaxValue - cg.MinValue))*ch.GetPlotLayout().GetPlotWidth();
			else left=ch.GetPlotLayout().GetLeft()+(float)Math.Abs(cg.MinValue/(float)(cg.MaxValue - cg.MinValue))*ch.GetPlotLayout().GetPlotWidth();

			if (zOrder.CategoryType == Categories.AxisCategoryType.Date)
			{
				DrawDateStackedBars(g,ch,left,start_val);
				return;
			}

			ArrayList al = new ArrayList();
			float rqgm=ch.GetPlotLayout().GetPlotHeight()/valueSize;
			// One bar per band: the bar width is requested for a single series.
			float height= ch.GetPlotLayout().GetBarWidth(true,valueSize,1);
			float lgazt = ch.GetPlotLayout().GetBarGap();
			float ra5 = height*ch.GapWidth/100;
			for (int c=0;c < valueSize;c++)
			{
				ArrayList fp = new ArrayList();
				IList ss2 = ss.GetSortedSeries();
				for (int ggz=0;ggz < ss2.Count;ggz++)
				{
					age.ChartSeries ss3 = (age.ChartSeries)ss2[ggz];
					int si = ss3.GetIndex();
					// All series of a category share pct; stacking moves segments along x only.
					float pct = rqgm*c+ra5/2;
					pct = ch.GetPlotLayout().GetBottom()-pct;
					buw.PointCollection iz = ss3.GetPoints();

					int I3 = c;
					if (zOrder.IsPlotOrderReversed) I3 = valueSize-1-I3;
					acj.DataPoint atq = iz.GetPoint(I3);
					// ti, the series' rank in ss2, is what TryStackValue receives together with
					// the point index.
					int ti = ggz;
					if (atq != null) {
						if (!(atq.imethod_0()))
							if (!(atq.IsError()))
							{
								double ft = atq.YValue;
								double gbz;
								// TryStackValue decides whether the point is drawn and yields gbz; the bar
								// starts at gbz's position minus its own length.
								if (ato.ChartMath.TryStackValue(ref ft,out gbz,ss2,ti,I3,cg.MaxValue,cg.MinValue))
								{
									// lg is ft (as TryStackValue left it) in pixels and tm is gbz
									// in pixels; the segment starts tm-lg from left so its far end
									// lands tm from left. Example: range 100, width 500, ft 20,
									// gbz 50 give lg 100, tm 250 and a segment from left+150 to
									// left+250; a reversed axis starts at left-150 and runs left
									// with lg -100.
									float lg = (float)ft/(float)(cg.MaxValue - cg.MinValue)*ch.GetPlotLayout().GetPlotWidth();
									float tm = (float)gbz/(float)(cg.MaxValue - cg.MinValue)*ch.GetPlotLayout().GetPlotWidth();
									float tmp;
									if (cg.IsPlotOrderReversed)
									{
										tmp=left-(tm-lg);
										lg = -lg;
									}
									else tmp = left+(tm-lg);
									float br = tmp + lg;
									// Both ends are clamped to the span GetLeft() to GetLeft()+GetPlotWidth() and
									// the length recomputed, so a bar running off the plot shrinks
									// instead of shifting.
									if (tmp < ch.GetPlotLayout().GetLeft()) tmp=ch.GetPlotLayout().GetLeft();
									if (tmp > ch.GetPlotLayout().GetLeft()+ch.GetPlotLayout().GetPlotWidth()) tmp= ch.GetPlotLayout().GetLeft()+ch.GetPlotLayout().GetPlotWidth();
									if (br < ch.GetPlotLayout().GetLeft()) br = ch.GetPlotLayout().GetLeft();
									if (br > ch.GetPlotLayout().GetLeft()+ch.GetPlotLayout().GetPlotWidth()) br=ch.GetPlotLayout().GetLeft()+ch.GetPlotLayout().GetPlotWidth();
									lg = br - tmp;

									// Queue entry: [0] point, [1] y, [2] begin x, [3] length, [4]
									// gbz. The draw loop unboxes [1] to [3] as float and [4] as
									// double, so the stored types must stay exactly float and
									// double or the casts throw.
									object[] oz = new object[5];
									oz[0] = atq;
									oz[1] = pct;
									oz[2] = tmp;
									oz[3] = lg;
									oz[4] = gbz;
									// ft here is the value after TryStackValue and decides tie
									// order inside InsertSorted.
									InsertSorted(ft,oz,fp,cg);
									PointF pf = GetStackedLabelPosition(ch,pct,height,lgazt,tmp,lg);

									object[] nz = new object[3];
									nz[0] = si;
									nz[1] = I3;
									nz[2] = pf;
									al.Add(nz);
								}
							}
					}
				}

				// This category's segments are drawn in InsertSorted order, by ascending end x.
				for (int qz=0;qz < fp.Count;qz++)
				{
					object[] oz = (object[])fp[qz];
					acj.DataPoint atq = (acj.DataPoint)oz[0];
					DrawBar(g,atq,ch,(float)oz[1],height,lgazt,(float)oz[2],(float)oz[3],(double)oz[4]);
				}
				fp.Clear();
			}
			DrawBarLabels(g,ch,al);
		}

		/// <summary>
		/// Date-axis form of DrawStackedBars, receiving left from it. Categories are placed by
		/// period distance as in DrawDateClusteredBars, and all series of one category share pcx
		/// with no per-series offset.
		/// </summary>
		private static void DrawDateStackedBars(Graphics2.RenderContext g,l.ChartArea ch,float left,double valueSize)
		{
			SeriesCollection ss = ch.GetSeriesCollection();
			bgq.Axis cg = ch.GetPrimaryValueAxis();
			bgq.Axis axisIndex = ch.GetPrimaryCategoryAxis();
			ArrayList al = new ArrayList();
			int maxValueBase = (int)axisIndex.MaxValue;
			int minValueBase = (int)axisIndex.MinValue;
			Units.DateUnit unitScale = axisIndex.BaseUnitScale;
			int VALUE_SIZE = AxisLabelLayout.GetUnitDifference(unitScale,maxValueBase,minValueBase,ch.vmethod_0()) + 1;
			float rqgm=ch.GetPlotLayout().GetPlotHeight()/VALUE_SIZE;
			float height= ch.GetPlotLayout().GetBarWidth(true,VALUE_SIZE,1);
			float lgazt = ch.GetPlotLayout().GetBarGap();
			float ra5 = height*ch.GapWidth/100;
			ArrayList zgpm = AxisScaleHelper.CollectCategoryIndices(ch.GetSeriesCollection().GetFirstGroup(),ch.vmethod_0());
			int vg1 = zgpm.Count;
			for (int c=0;c < vg1;c++)
			{
				ArrayList fp = new ArrayList();
				int xpbzzb = int.Parse(zgpm[c].ToString());
				xpbzzb = AxisLabelLayout.GetPeriodStart(unitScale,xpbzzb,ch.vmethod_0());
				int qfz = AxisLabelLayout.GetUnitDifference(unitScale,xpbzzb,(int)axisIndex.MinValue,ch.vmethod_0());
				float gb3fz = (float)(rqgm*qfz);
				float pcx = gb3fz+ra5/2;
				pcx = ch.GetPlotLayout().GetBottom()-pcx;
				IList ss2 = ss.GetSortedSeries();
				for (int td=0;td < ss2.Count;td++)
				{
					age.ChartSeries s = (age.ChartSeries)ss2[td];
					int ggz = s.GetIndex();
					buw.PointCollection iz = s.GetPoints();

					int I4 = c;
					if (axisIndex.IsPlotOrderReversed) I4=vg1-1-I4;
					acj.DataPoint atq = iz.GetPoint(I4);
					int ti = td;
					if (atq != null)
						if (!(atq.imethod_0()))
							if (!(atq.IsError()))
							{
								double ft = atq.YValue;
								double gbz;
								if (ato.ChartMath.TryStackValue(ref ft,out gbz,ss2,ti,I4,cg.MaxValue,cg.MinValue))
								{
									float lg = (float)ft/(float)(cg.MaxValue - cg.MinValue)*ch.GetPlotLayout().GetPlotWidth();
									float tm = (float)gbz/(float)(cg.MaxValue - cg.MinValue)*ch.GetPlotLayout().GetPlotWidth();
									float tmp;
									if (cg.IsPlotOrderReversed)
									{
										tmp=left-(tm-lg);
										lg = -lg;
									}
									else tmp = left+(tm-lg);
									float br = tmp + lg;
									if (tmp < ch.GetPlotLayout().GetLeft()) tmp=ch.GetPlotLayout().GetLeft();
									if (tmp > ch.GetPlotLayout().GetLeft()+ch.GetPlotLayout().GetPlotWidth()) tmp= ch.GetPlotLayout().GetLeft()+ch.GetPlotLayout().GetPlotWidth();
									if (br < ch.GetPlotLayout().GetLeft()) br = ch.GetPlotLayout().GetLeft();
									if (br > ch.GetPlotLayout().GetLeft()+ch.GetPlotLayout().GetPlotWidth()) br=ch.GetPlotLayout().GetLeft()+ch.GetPlotLayout().GetPlotWidth();
									lg = br - tmp;

									object[] oz = new object[5];
									oz[0] = atq;
									oz[1] = pcx;
									oz[2] = tmp;
									oz[3] = lg;
									oz[4] = gbz;
									InsertSorted(ft,oz,fp,cg);
									PointF pf = GetStackedLabelPosition(ch,pcx,height,lgazt,tmp,lg);

									object[] nz = new object[3];
									nz[0] = ggz;
									nz[1] = I4;
									nz[2] = pf;
									al.Add(nz);
								}
							}
				}

				for (int qz=0;qz < fp.Count;qz++)
				{
					object[] oz = (object[])fp[qz];
					acj.DataPoint atq = (acj.DataPoint)oz[0];
					DrawBar(g,atq,ch,(float)oz[1],height,lgazt,(float)oz[2],(float)oz[3],(double)oz[4]);
				}
				fp.Clear();
			}

			DrawBarLabels(g,ch,al);
		}

		/// <summary>
		/// Draws percent-stacked bars on the primary axes like DrawStackedBars, except that each
		/// point is first checked against the category's absolute total from SumAbsoluteValues,
		/// stacked through TryStackPercentValue, and scaled as a percentage of that total.
		/// </summary>
		internal static void DrawPercentStackedBars(Graphics2.RenderContext g,l.ChartArea ch,double mnv,int valueSize)
		{
			SeriesCollection ss = ch.GetSeriesCollection();
			bgq.Axis cg = ch.GetPrimaryValueAxis();
			bgq.Axis axisIndex = ch.GetPrimaryCategoryAxis();
			float left = 0;
			// left is the x of value 0, measured back from the plot's right end when unreversed.
			// Example: GetLeft 50, width 500, axis -20..80: 50 + 500 - 400 = 150; reversed gives
			// 50 + 400 = 450.
			if (ch.GetPrimaryValueAxis().IsPlotOrderReversed) left=ch.GetPlotLayout().GetLeft()+(float)Math.Abs(cg.MaxValue/(float)(cg.MaxValue - cg.MinValue))*ch.GetPlotLayout().GetPlotWidth();
			else left=ch.GetPlotLayout().GetLeft()+ch.GetPlotLayout().GetPlotWidth()-(float)Math.Abs(cg.MaxValue/(float)(cg.MaxValue - cg.MinValue))*ch.GetPlotLayout().GetPlotWidth();
			if (axisIndex.CategoryType == Categories.AxisCategoryType.Date)
			{
				DrawDatePercentStackedBars(g,ch,left,mnv);
				return;
			}

			ArrayList al = new ArrayList();
			float rqgm=ch.GetPlotLayout().GetPlotHeight()/valueSize;
			float height= ch.GetPlotLayout().GetBarWidth(true,valueSize,1);
			float lgazt = ch.GetPlotLayout().GetBarGap();
			float ra5 = height*ch.GapWidth/100;
			for (int c=0;c < valueSize;c++)
			{
				ArrayList fp = new ArrayList();
				IList ss2 = ss.GetSortedSeries();
				for (int ggz=0;ggz < ss2.Count;ggz++)
				{
					age.ChartSeries ss3 = (age.ChartSeries)ss2[ggz];
					int si = ss3.GetIndex();
					float pct = rqgm*c+ra5/2;
					pct = ch.GetPlotLayout().GetBottom()-pct;
					buw.PointCollection iz = ss3.GetPoints();

					int I3 = c;
					if (axisIndex.IsPlotOrderReversed) I3 = valueSize-1-I3;
					acj.DataPoint atq = iz.GetPoint(I3);
					int ti = ggz;
					if (atq != null) {
						if (!(atq.imethod_0()))
							if (!(atq.IsError()))
							{
								double gh = ato.ChartMath.SumAbsoluteValues(ss2,I3);
								// gh from SumAbsoluteValues is the category total used as 100%; a zero total
								// skips the point so the division below cannot fail.
								if (gh != 0)
								{
									double ft = atq.YValue;
									double gbz = ft;
									if (ato.ChartMath.TryStackPercentValue(ref ft,out gbz,ss2,ti,I3,cg,gh))
									{
										// Value and stack are both converted to percent of gh
										// before pixel scaling. Example: ft 25, gbz 75, gh 200,
										// axis 0..100, width 400 give lg 50 px and tm 150 px.
										float lg = (float)ft*100f/(float)gh/(float)(cg.MaxValue - cg.MinValue)*ch.GetPlotLayout().GetPlotWidth();
										float tm = (float)gbz*100f/(float)gh/(float)(cg.MaxValue - cg.MinValue)*ch.GetPlotLayout().GetPlotWidth();
										float tmp;
										if (cg.IsPlotOrderReversed)
										{
											tmp=left-(tm-lg);
											lg = -lg;
										}
										else tmp = left+(tm-lg);
										float br = tmp + lg;
										if (tmp < ch.GetPlotLayout().GetLeft()) tmp=ch.GetPlotLayout().GetLeft();
										if (tmp > ch.GetPlotLayout().GetLeft()+ch.GetPlotLayout().GetPlotWidth()) tmp= ch.GetPlotLayout().GetLeft()+ch.GetPlotLayout().GetPlotWidth();
										if (br < ch.GetPlotLayout().GetLeft()) br = ch.GetPlotLayout().GetLeft();
										if (br > ch.GetPlotLayout().GetLeft()+ch.GetPlotLayout().GetPlotWidth()) br=ch.GetPlotLayout().GetLeft()+ch.GetPlotLayout().GetPlotWidth();
										lg = br - tmp;

										object[] oz = new object[5];
										oz[0] = atq;
										oz[1] = pct;
										oz[2] = tmp;
										oz[3] = lg;
										oz[4] = gbz;
										InsertSorted(ft,oz,fp,cg);
										PointF pf = GetStackedLabelPosition(ch,pct,height,lgazt,tmp,lg);

										object[] nz = new object[3];
										nz[0] = si;
										nz[1] = I3;
										nz[2] = pf;
										al.Add(nz);
									}
								}
							}
					}
				}

				for (int qz=0;qz < fp.Count;qz++)
				{
					object[] oz = (object[])fp[qz];
					acj.DataPoint atq = (acj.DataPoint)oz[0];
					DrawBar(g,atq,ch,(float)oz[1],height,lgazt,(float)oz[2],(float)oz[3],(double)oz[4]);
				}
				fp.Clear();
			}
			DrawBarLabels(g,ch,al);
		}

		/// <summary>
		/// Date-axis form of DrawPercentStackedBars, combining its percent stacking with the band
		/// placement of DrawDateStackedBars.
		/// </summary>
		private static void DrawDatePercentStackedBars(Graphics2.RenderContext g,l.ChartArea ch,float left,double valueSize)
		{
			SeriesCollection ss = ch.GetSeriesCollection();
			bgq.Axis cg = ch.GetPrimaryValueAxis();
			bgq.Axis axisIndex = ch.GetPrimaryCategoryAxis();
			ArrayList al = new ArrayList();
			int maxValueBase = (int)axisIndex.MaxValue;
			int minValueBase = (int)axisIndex.MinValue;
			Units.DateUnit unitScale = axisIndex.BaseUnitScale;
			int VALUE_SIZE = AxisLabelLayout.GetUnitDifference(unitScale,maxValueBase,minValueBase,ch.vmethod_0()) + 1;
			float rqgm=ch.GetPlotLayout().GetPlotHeight()/VALUE_SIZE;
			float height= ch.GetPlotLayout().GetBarWidth(true,VALUE_SIZE,1);
			float lgazt = ch.GetPlotLayout().GetBarGap();
			float ra5 = height*ch.GapWidth/100;
			ArrayList zgpm = AxisScaleHelper.CollectCategoryIndices(ch.GetSeriesCollection().GetFirstGroup(),ch.vmethod_0());
			int vg1 = zgpm.Count;
			for (int c=0;c < vg1;c++)
			{
				ArrayList fp = new ArrayList();
				int xpbzzb = int.Parse(zgpm[c].ToString());
				xpbzzb = AxisLabelLayout.GetPeriodStart(unitScale,xpbzzb,ch.vmethod_0());
				int qfz = AxisLabelLayout.GetUnitDifference(unitScale,xpbzzb,(int)axisIndex.MinValue,ch.vmethod_0());
				float gb3fz = (float)(rqgm*qfz);
				float pcx = gb3fz+ra5/2;
				pcx = ch.GetPlotLayout().GetBottom()-pcx;
				IList ss2 = ss.GetSortedSeries();
				for (int td=0;td < ss2.Count;td++)
				{
					age.ChartSeries s = (age.ChartSeries)ss2[td];
					int ggz = s.GetIndex();
					buw.PointCollection iz = s.GetPoints();

					int I4 = c;
					if (axisIndex.IsPlotOrderReversed) I4=vg1-1-I4;
					acj.DataPoint atq = iz.GetPoint(I4);
					int ti = td;
					if (atq != null)
						if (!(atq.imethod_0()))
							if (!(atq.IsError()))
							{
								double gh = ato.ChartMath.SumAbsoluteValues(ss2,I4);
								if (gh != 0)
								{
									double ft = atq.YValue;
									double gbz = ft;
									if (ato.ChartMath.TryStackPercentValue(ref ft,out gbz,ss2,ti,I4,cg,gh))
									{
										float lg = (float)ft*100f/(float)gh/(float)(cg.MaxValue - cg.MinValue)*ch.GetPlotLayout().GetPlotWidth();
										float tm = (float)gbz*100f/(float)gh/(float)(cg.MaxValue - cg.MinValue)*ch.GetPlotLayout().GetPlotWidth();
										float tmp;
										if (cg.IsPlotOrderReversed)
										{
											tmp=left-(tm-lg);
											lg = -lg;
										}
										else tmp = left+(tm-lg);
										float br = tmp + lg;
										if (tmp < ch.GetPlotLayout().GetLeft()) tmp=ch.GetPlotLayout().GetLeft();
										if (tmp > ch.GetPlotLayout().GetLeft()+ch.GetPlotLayout().GetPlotWidth()) tmp= ch.GetPlotLayout().GetLeft()+ch.GetPlotLayout().GetPlotWidth();
										if (br < ch.GetPlotLayout().GetLeft()) br = ch.GetPlotLayout().GetLeft();
										if (br > ch.GetPlotLayout().GetLeft()+ch.GetPlotLayout().GetPlotWidth()) br=ch.GetPlotLayout().GetLeft()+ch.GetPlotLayout().GetPlotWidth();
										lg = br - tmp;

										object[] oz = new object[5];
										oz[0] = atq;
										oz[1] = pcx;
										oz[2] = tmp;
										oz[3] = lg;
										oz[4] = gbz;
										InsertSorted(ft,oz,fp,cg);
										PointF pf = GetStackedLabelPosition(ch,pcx,height,lgazt,tmp,lg);

										object[] nz = new object[3];
										nz[0] = ggz;
										nz[1] = I4;
										nz[2] = pf;
										al.Add(nz);
									}
								}
							}
				}

				for (int qz=0;qz < fp.Count;qz++)
				{
					object[] oz = (object[])fp[qz];
					acj.DataPoint atq = (acj.DataPoint)oz[0];
					DrawBar(g,atq,ch,(float)oz[1],height,lgazt,(float)oz[2],(float)oz[3],(double)oz[4]);
				}
				fp.Clear();
			}
			DrawBarLabels(g,ch,al);
		}

		/// <summary>
		/// Inserts one queued segment so pending stays ordered by end x (begin + length), smallest
		/// first. A tie is broken by the value's sign: on an unreversed axis a negative value goes
		/// before the tied entry and a non-negative one after it, and a reversed axis swaps this.
		/// Only the first tied entry is compared.
		/// </summary>
		private static void InsertSorted(double value,object[] bar,ArrayList pending,bgq.Axis axis)
		{
			float barEnd = (float)bar[2] + (float)bar[3];
			if (pending.Count == 0)
			{
				pending.Add(bar);
				return;
			}
			for (int i = 0; i < pending.Count; i++)
			{
				object[] other = (object[])pending[i];
				float otherEnd = (float)other[2] + (float)other[3];
				// Goes in front of the first entry that ends further right. Example: ends 100 and
				// 150 with a new end of 120 insert it at index 1.
				if (!(barEnd >= otherEnd))
				{
					pending.Insert(i,bar);
					return;
				}
				if (barEnd == otherEnd)
				{
					if (axis.IsPlotOrderReversed)
					{
						if (value >= 0) pending.Insert(i,bar);
						else pending.Insert(i+1,bar);
					}
					else
					{
						if (value < 0) pending.Insert(i,bar);
						else pending.Insert(i+1,bar);
					}
					return;
				}
				// No entry ends further right and none tied, so the segment goes last.
				if (i == pending.Count - 1)
				{
					pending.Add(bar);
					return;
				}
			}
		}

		/// <summary>
		/// Computes a clustered bar's label anchor: x is the corner GetBarCorner gives at the bar's
		/// end, and y lies half of height plus the elevation rise above a reference corner computed
		/// for a 1 px span at the same position.
		/// </summary>
		private static PointF GetClusteredLabelPosition(l.ChartArea ch,float position,float height,float depth,float left,float length)
		{
			PointF corner;
			float end = left + length;
			float uz = ch.GetPlotLayout().GetRight();
			float fws;
			// GetBarCorner receives twice the end's distance from the plot's right edge and a
			// corner selector: 0 or 3 for ends left of that edge, 1 or 2 beyond it, choosing 0 or
			// 1 for bars running leftward (left > end). DrawBoxBar and DrawCylinderBar use the
			// same convention.
			if (end <= uz)
			{
				fws = 2*(uz-end);
				corner = BarChartRenderer.GetBarCorner(ch,position,fws,depth,(left > end) ? 0 : 3);
			}
			else
			{
				fws = 2*(end-uz);
				corner = BarChartRenderer.GetBarCorner(ch,position,fws,depth,(left > end) ? 1 : 2);
			}
			PointF reference = BarChartRenderer.GetBarCorner(ch,position,1f,depth,0);
			// rise is the depth projected by the elevation angle: depth 10 at elevation 30 gives
			// 5, so with height 20 the anchor sits 12.5 px above reference.Y.
			float rise = depth*(float)Math.Sin(ch.Elevation*Math.PI/180);
			return new PointF(corner.X,reference.Y-(height+rise)/2);
		}

		/// <summary>
		/// Stacked label anchor: the corner GetBarCorner gives at the segment's horizontal
		/// midpoint, half a bar height from position, with selector 0 left of the plot's right edge
		/// and 1 beyond it.
		/// </summary>
		private static PointF GetStackedLabelPosition(l.ChartArea ch,float position,float height,float depth,float left,float length)
		{
			left += length/2;
			float uz = ch.GetPlotLayout().GetRight();
			float fws;
			if (left <= uz)
			{
				fws = 2*(uz-left);
				return BarChartRenderer.GetBarCorner(ch,position-height/2,fws,depth,0);
			}
			fws = 2*(left-uz);
			return BarChartRenderer.GetBarCorner(ch,position-height/2,fws,depth,1);
		}

		/// <summary>
		/// Draws each collected label centred on its anchor; records are [series index, point
		/// index, anchor], and every label is measured and drawn against the primary category axis.
		/// </summary>
		private static void DrawBarLabels(Graphics2.RenderContext g,l.ChartArea ch,ArrayList al)
		{
			SeriesCollection sg = ch.GetSeriesCollection();
			for (int i = 0; i < al.Count; i++)
			{
				object[] o = (object[])al[i];
				int si = (int)o[0];
				int ti = (int)o[1];
				PointF pf = (PointF)o[2];
				SizeF fp = DataLabelLayout.MeasureLabel(g,ch.GetPrimaryCategoryAxis(),sg,si,ti,(int)ch.GetPlotLayout().GetPlotWidth());
				RectangleF rc = new RectangleF(pf.X-fp.Width/2,pf.Y-fp.Height/2,fp.Width,fp.Height);
				DataLabelLayout.DrawLabelAt(g,ch.GetPrimaryCategoryAxis(),sg,si,ti,rc);
			}
		}

		/// <summary>
		/// Dispatches to DrawBoxBar or DrawCylinderBar by the series' BarShape after computing
		/// taper factors: k scales the cross-section at begin and offset at begin + length, 1
		/// meaning full size. A shape not matched by the switch draws nothing.
		/// </summary>
		private static void DrawBar(Graphics2.RenderContext g,acj.DataPoint pt,l.ChartArea ch,float position,float height,float lateral,float begin,float length,double stackTotal)
		{
			age.ChartSeries s = pt.GetEnvironment().Initialize();
			double offset = 1;
			double k = 1;
			switch(s.BarShape) {
				case jv.BarShapeKind.Box:
					DrawBoxBar(g,pt,ch,position,height,lateral,begin,length,(float)offset,(float)k);
					break;
				case jv.BarShapeKind.PyramidToPoint:
					// Pyramid to point: an unstacked, non-gauge bar tapers from full size to
					// nothing at its end. Stacked or gauge bars share one taper over the whole
					// stack on their side of zero: with side sum S and stackTotal T the segment
					// runs from (S-(T-value))/S to (S-T)/S. Example: S 100, T 60, value 20 give k
					// 0.6 and offset 0.4. A zero S leaves both at 1, and a zero value takes the
					// negative branch.
					if (!s.IsStackedType() && !s.IsLinearGauge()) offset = 0;
					else
					{
						double positiveSum,negativeSum;
						BarChartRenderer.SumPositiveNegative(s.GetOwner(),pt.GetIndex(),out positiveSum,out negativeSum);
						if (pt.YValue > 0) {
							offset = positiveSum==0?1:(positiveSum-stackTotal)/positiveSum;
							k = positiveSum==0?1:(positiveSum-(stackTotal-pt.YValue))/positiveSum;
						} else {
							offset = negativeSum==0?1:(negativeSum-stackTotal)/negativeSum;
							k = negativeSum==0?1:(negativeSum-(stackTotal-pt.YValue))/negativeSum;
						}
					}
					DrawBoxBar(g,pt,ch,position,height,lateral,begin,length,(float)offset,(float)k);
					break;
				case jv.BarShapeKind.PyramidToMax:
					// To max: stacked bars taper toward the category's maxPositive or minNegative
					// from GetMaxPositiveAndMinNegative in place of the side sums, gauges use the
					// side sums as above, and any other bar gets only an end factor from
					// ComputeStackedFraction.
					if (s.IsStackedType())
					{
						double maxPositive,minNegative;
						BarChartRenderer.GetMaxPositiveAndMinNegative(s.GetOwner(),pt.GetIndex(),out maxPositive,out minNegative);
						if (pt.YValue > 0) {
							offset = maxPositive==0?1:(maxPositive-stackTotal)/maxPositive;
							k = maxPositive==0?1:(maxPositive-(stackTotal-pt.YValue))/maxPositive;
						} else {
							offset = minNegative==0?1:(minNegative-stackTotal)/minNegative;
							k = minNegative==0?1:(minNegative-(stackTotal-pt.YValue))/minNegative;
						}
					}
					else if (s.IsLinearGauge())
					{
						double positiveSum,negativeSum;
						BarChartRenderer.SumPositiveNegative(s.GetOwner(),pt.GetIndex(),out positiveSum,out negativeSum);
						if (pt.YValue > 0) {
							offset = positiveSum==0?1:(positiveSum-stackTotal)/positiveSum;
							k = positiveSum==0?1:(positiveSum-(stackTotal-pt.YValue))/positiveSum;
						} else {
							offset = negativeSum==0?1:(negativeSum-stackTotal)/negativeSum;
							k = negativeSum==0?1:(negativeSum-(stackTotal-pt.YValue))/negativeSum;
						}
					}
					else
					{
						offset = (float)BarChartRenderer.ComputeStackedFraction(pt);
						k = 1;
					}
					DrawBoxBar(g,pt,ch,position,height,lateral,begin,length,(float)offset,(float)k);
					break;
				// A cylinder keeps both factors at 1, a straight tube; the cone cases below reuse
				// the pyramid arithmetic with the cylinder drawing.
				case jv.BarShapeKind.Cylinder:
					DrawCylinderBar(g,pt,ch,position,height,lateral,begin,length,(float)offset,(float)k);
					break;
				case jv.BarShapeKind.ConeToPoint:
					if (!s.IsStackedType() && !s.IsLinearGauge()) offset = 0;
					else
					{
						double positiveSum,negativeSum;
						BarChartRenderer.SumPositiveNegative(s.GetOwner(),pt.GetIndex(),out positiveSum,out negativeSum);
						if (pt.YValue > 0) {
							offset = positiveSum==0?1:(positiveSum-stackTotal)/positiveSum;
							k = positiveSum==0?1:(positiveSum-(stackTotal-pt.YValue))/positiveSum;
						} else {
							offset = negativeSum==0?1:(negativeSum-stackTotal)/negativeSum;
							k = negativeSum==0?1:(negativeSum-(stackTotal-pt.YValue))/negativeSum;
						}
					}
					DrawCylinderBar(g,pt,ch,position,height,lateral,begin,length,(float)offset,(float)k);
					break;
				case jv.BarShapeKind.ConeToMax:
					if (s.IsStackedType())
					{
						double maxPositive,minNegative;
						BarChartRenderer.GetMaxPositiveAndMinNegative(s.GetOwner(),pt.GetIndex(),out maxPositive,out minNegative);
						if (pt.YValue > 0) {
							offset = maxPositive==0?1:(maxPositive-stackTotal)/maxPositive;
							k = maxPositive==0?1:(maxPositive-(stackTotal-pt.YValue))/maxPositive;
						} else {
							offset = minNegative==0?1:(minNegative-stackTotal)/minNegative;
							k = minNegative==0?1:(minNegative-(stackTotal-pt.YValue))/minNegative;
						}
					}
					else if (s.IsLinearGauge())
					{
						double positiveSum,negativeSum;
						BarChartRenderer.SumPositiveNegative(s.GetOwner(),pt.GetIndex(),out positiveSum,out negativeSum);
						if (pt.YValue > 0) {
							offset = positiveSum==0?1:(positiveSum-stackTotal)/positiveSum;
							k = positiveSum==0?1:(positiveSum-(stackTotal-pt.YValue))/positiveSum;
						} else {
							offset = negativeSum==0?1:(negativeSum-stackTotal)/negativeSum;
							k = negativeSum==0?1:(negativeSum-(stackTotal-pt.YValue))/negativeSum;
						}
					}
					else
					{
						offset = (float)BarChartRenderer.ComputeStackedFraction(pt);
						k = 1;
					}
					DrawCylinderBar(g,pt,ch,position,height,lateral,begin,length,(float)offset,(float)k);
					break;
			}
		}

		/// <summary>
		/// Draws a tapered box from begin x value to value + length. ps[0] and ps[3] are the
		/// cross-section corners at the begin end and ps[1], ps[2] those at the far end, each from
		/// GetBarCorner; ps[4] to ps[7] are the same points moved up by the scaled height.
		/// </summary>
		private static void DrawBoxBar(Graphics2.RenderContext g,acj.DataPoint pt,l.ChartArea ch,float position,float height,float lateral,float value,
			float length,float offsetk,float k)
		{
			bqn.FillStyle ba = pt.GetFill();
			PointF[] ps = new PointF[8];
			float uz = ch.GetPlotLayout().GetRight();
			float myga = value;
			int im = 3;
			// The begin end is scaled by k in depth and height, and ygk keeps the shrunken section
			// centred on position. Example: height 20 and k 0.6 give a 12 px section whose y is 4
			// px less than position.
			float rqg = lateral*k;
			float zpx = height*k;
			float ygk = position - height*(1-k)/2;
			for (int cya = 0; cya < 2; cya++)
			{
				float fws;
				if (myga <= uz)
				{
					fws =2*(uz-myga);
					ps[cya] = BarChartRenderer.GetBarCorner(ch,ygk,fws,rqg,0);
					ps[cya+4].X = ps[cya].X;
					ps[cya+4].Y = ps[cya].Y - zpx;
					ps[cya+im] = BarChartRenderer.GetBarCorner(ch,ygk,fws,rqg,3);
					ps[cya+im+4].X = ps[cya+im].X;
					ps[cya+im+4].Y = ps[cya+im].Y - zpx;
				}
				else
				{
					fws =2*(myga-uz);
					ps[cya] = BarChartRenderer.GetBarCorner(ch,ygk,fws,rqg,1);
					ps[cya+4].X = ps[cya].X;
					ps[cya+4].Y = ps[cya].Y - zpx;
					ps[cya+im] = BarChartRenderer.GetBarCorner(ch,ygk,fws,rqg,2);
					ps[cya+im+4].X = ps[cya+im].X;
					ps[cya+im+4].Y = ps[cya+im].Y - zpx;
				}

				// Second pass: the far end, with the second corner pair landing at ps[2] and the
				// offset factor replacing k.
				im = 1;
				myga += length;
				ygk = position - height*(1-offsetk)/2;
				rqg = lateral*offsetk;
				zpx = height*offsetk;
			}

			using (Pen p = LineHelper.CreateLinePen(pt.GetBorder()))
			{
				// A zero-length box gets neither long face; otherwise the quad ps[0], ps[1],
				// ps[5], ps[4] is filled with the plain brush and the raised quad ps[4] to ps[7]
				// with a brush faded by 0.6666667, each then outlined.
				if (length != 0)
				{
					GraphicsPath aa = new GraphicsPath();
					aa.AddPolygon(new PointF[4]{ps[0],ps[1],ps[5],ps[4]});
					using (Brush bs = FillHelper.CreateBrush(ba,GraphicsHelper.GetBounds(aa)))
					{
						g.FillPath(bs,aa);
					}
					GraphicsPath aaxv = new GraphicsPath();
					aaxv.AddPolygon(new PointF[4]{ps[4],ps[5],ps[6],ps[7]});
					using (Brush nbv = FillHelper.CreateFadedBrush(ba,GraphicsHelper.GetBounds(aaxv),0.6666667f))
					{
						g.FillPath(nbv,aaxv);
					}
					g.imethod_18(p,aa);
					g.imethod_18(p,aaxv);
				}
				// One end face follows the direction: a positive length fills the far-end quad
				// faded 0.5, a negative length the begin-end quad faded 0, and a zero length the
				// begin-end quad faded 0.5.
				if (length > 0)
				{
					GraphicsPath rs = new GraphicsPath();
					rs.AddPolygon(new PointF[4]{ps[1],ps[2],ps[6],ps[5]});
					using (Brush wf = FillHelper.CreateFadedBrush(ba,GraphicsHelper.GetBounds(rs),0.5f))
					{
						g.FillPath(wf,rs);
					}
					g.imethod_18(p,rs);
				}
				else if (length < 0)
				{
					GraphicsPath fpc = new GraphicsPath();
					fpc.AddPolygon(new PointF[4]{ps[0],ps[3],ps[7],ps[4]});
					using (Brush dxf = FillHelper.CreateFadedBrush(ba,GraphicsHelper.GetBounds(fpc),0f))
					{
						g.FillPath(dxf,fpc);
					}
					g.imethod_18(p,fpc);
				}
				else
				{
					GraphicsPath wz = new GraphicsPath();
					wz.AddPolygon(new PointF[4]{ps[0],ps[3],ps[7],ps[4]});
					using (Brush vf = FillHelper.CreateFadedBrush(ba,GraphicsHelper.GetBounds(wz),0.5f))
					{
						g.FillPath(vf,wz);
					}
					g.imethod_18(p,wz);
				}
			}
		}

		/// <summary>
		/// Draws a tapered cylinder from value to value + length. It samples two ellipses, fr at
		/// the begin end scaled by k and pw at the far end scaled by offsetk, each keyed by whole
		/// degree 0 to 360 and built through GetBarCorner; strips between them shade the side, then
		/// end faces, outlines and silhouette lines are drawn.
		/// </summary>
		private static void DrawCylinderBar(Graphics2.RenderContext g,acj.DataPoint pt,l.ChartArea ch,float position,float height,float lateral,float value,
			float length,float offsetk,float k)
		{
			bqn.FillStyle ba = pt.GetFill();
			float lateralKopy = value;
			float uz = ch.GetPlotLayout().GetRight();
			Hashtable fr = new Hashtable();
			Hashtable pw = new Hashtable();
			// br is the bar's centre line, half a height from position.
			float br = position-height/2.0f;
			// Only 0 to 90 degrees are computed; each sample is mirrored to keys cf, 180-cf,
			// 180+cf and 360-cf, so together the keys cover every whole degree from 0 to 360, 361
			// entries per table.
			for (int cf = 0;cf <=90;cf++)
			{
				double bg = cf*Math.PI/180;
				float sis = (float)(lateral*k*Math.Cos(bg));
				float fw = (float)(br-height*k/2*Math.Sin(bg));
				float yvz = (float)(br+height*k/2*Math.Sin(bg));
				float fws;
				if (lateralKopy <= uz)
				{
					fws =2*(uz-lateralKopy);
					// Hashtable.Add throws on a repeated key, and the mirrors collide at cf 0 (180
					// twice) and cf 90 (90 and 270 twice), which the ContainsKey checks absorb.
					if (!(fr.ContainsKey(180-cf))) fr.Add(180-cf,BarChartRenderer.GetBarCorner(ch,fw,fws,sis,0));
					if (!(fr.ContainsKey(180+cf))) fr.Add(180+cf,BarChartRenderer.GetBarCorner(ch,yvz,fws,sis,0));
					if (!(fr.ContainsKey(cf))) fr.Add(cf,BarChartRenderer.GetBarCorner(ch,fw,fws,sis,3));
					if (!(fr.ContainsKey(360-cf))) fr.Add(360-cf,BarChartRenderer.GetBarCorner(ch,yvz,fws,sis,3));
				}
				else
				{
					fws =2*(lateralKopy-uz);
					if (!(fr.ContainsKey(180-cf))) fr.Add(180-cf,BarChartRenderer.GetBarCorner(ch,fw,fws,sis,1));
					if (!(fr.ContainsKey(180+cf))) fr.Add(180+cf,BarChartRenderer.GetBarCorner(ch,yvz,fws,sis,1));
					if (!(fr.ContainsKey(cf))) fr.Add(cf,BarChartRenderer.GetBarCorner(ch,fw,fws,sis,2));
					if (!(fr.ContainsKey(360-cf))) fr.Add(360-cf,BarChartRenderer.GetBarCorner(ch,yvz,fws,sis,2));
				}

				// The far ellipse is sampled the same way at value + length with offsetk; each end
				// picks its selector pair by its own side of the plot's right edge.
				float zp = lateralKopy + length;
				float iba = (float)(lateral*offsetk*Math.Cos(bg));
				fw = (float)(br-height*offsetk/2*Math.Sin(bg));
				yvz = (float)(br+height*offsetk/2*Math.Sin(bg));
				if (zp <= uz)
				{
					fws =2*(uz-zp);
					if (!(pw.ContainsKey(180-cf))) pw.Add(180-cf,BarChartRenderer.GetBarCorner(ch,fw,fws,iba,0));
					if (!(pw.ContainsKey(180+cf))) pw.Add(180+cf,BarChartRenderer.GetBarCorner(ch,yvz,fws,iba,0));
					if (!(pw.ContainsKey(cf))) pw.Add(cf,BarChartRenderer.GetBarCorner(ch,fw,fws,iba,3));
					if (!(pw.ContainsKey(360-cf))) pw.Add(360-cf,BarChartRenderer.GetBarCorner(ch,yvz,fws,iba,3));
				}
				else
				{
					fws =2*(zp-uz);
					if (!(pw.ContainsKey(180-cf))) pw.Add(180-cf,BarChartRenderer.GetBarCorner(ch,fw,fws,iba,1));
					if (!(pw.ContainsKey(180+cf))) pw.Add(180+cf,BarChartRenderer.GetBarCorner(ch,yvz,fws,iba,1));
					if (!(pw.ContainsKey(cf))) pw.Add(cf,BarChartRenderer.GetBarCorner(ch,fw,fws,iba,2));
					if (!(pw.ContainsKey(360-cf))) pw.Add(360-cf,BarChartRenderer.GetBarCorner(ch,yvz,fws,iba,2));
				}
			}

			PointF tml,yc;
			int rw44,tbaz;
			// Extremes by screen y: tml and etp1fz are the lowest points (largest y) of each
			// ellipse, yc and etp2fz the highest, and rw44 and tbaz the keys of fr's extremes for
			// DrawClosedCurve.
			FindExtremePoints(fr,out tml,out yc,out rw44,out tbaz);
			PointF etp1fz,etp2fz;
			int hfj,if4fzr;
			FindExtremePoints(pw,out etp1fz,out etp2fz,out hfj,out if4fzr);
			if (length != 0)
			{
				// The side is shaded in strips from angle 90 - Elevation to 270 - Elevation,
				// normally 7.5 degrees wide; strips starting 30 (elevation up to 30), 75, or 120
				// (elevation over 30) degrees past 90 are doubled to 15.
				int pp = 90;
				int cysz = 270;
				float njcx = 0.5f;
				int jd = ch.Elevation;
				float wks = 7.5f;
				float xpbzzb = 90-jd;
				while (xpbzzb <= cysz-jd)
				{
					int etfza = (int)(xpbzzb%360);
					PointF mzc1w = (PointF)fr[etfza];
					PointF jnvv = (PointF)pw[etfza];
					if (xpbzzb == pp-jd)
					{
						mzc1w = yc;
						jnvv = etp2fz;
					}
					float xbg = wks;
					if ((xpbzzb-pp == 30f && jd <= 30) || (xpbzzb-pp == 75f || (xpbzzb-pp == 120f && jd > 30))) xbg = 2f * wks;
					// When Elevation is not a multiple of 7.5 the first strip shrinks to the
					// remainder, so later strips start on multiples of 7.5 from 90. Example:
					// Elevation 20 starts at 70 with a 5-degree strip, then 75, 82.5 and onward to
					// 250.
					if (xpbzzb == pp-jd && (jd % wks) != 0) xbg = jd % wks;
					// The next angle is capped at the end angle; a strip reaching it closes on the
					// lowest points instead of sampled ones, just as the first strip starts from
					// the highest points.
					int aa = (xpbzzb + xbg > cysz-jd)? (cysz-jd) % 360 : (int)((xpbzzb + xbg)%360);
					PointF xnzbn = (PointF)fr[aa];
					PointF y44xr = (PointF)pw[aa];
					if (xpbzzb + xbg >= cysz-jd) {
						xnzbn = tml;
						y44xr = etp1fz;
					}
					GraphicsPath uhf = new GraphicsPath();
					uhf.AddLine(mzc1w,xnzbn);
					uhf.AddLine(xnzbn,y44xr);
					uhf.AddLine(y44xr,jnvv);
					uhf.AddLine(jnvv,mzc1w);
					// The shade factor is piecewise linear in the angle past 90 and peaks at 1 at
					// 30 degrees (elevation up to 30) or 120 degrees (higher elevation). Example
					// at Elevation 20: the first strip, 20 degrees before 90, gets 0.9166667 -
					// 0.0555556, about 0.861.
					if (jd >= 0 && jd <= 30) if ((xpbzzb-pp)<=30f) njcx = 0.9166667f+0.5f*((xpbzzb-pp)/180f); else njcx = 1.0833334f-0.5f*((xpbzzb-pp)/180f);
					else if ((xpbzzb-pp)<=120f) njcx = 0.6666667f+0.5f*((xpbzzb-pp)/180f); else njcx = 1.3333334f-0.5f*((xpbzzb-pp)/180f);
					// A factor equal to exactly 1 is reduced to 0.9888889.
					if (njcx == 1) njcx-=0.011111111f;
					using (Brush bs = FillHelper.CreateFadedBrush(ba,GraphicsHelper.GetBounds(uhf),njcx))
					{
						g.FillPath(bs,uhf);
					}
					// Net step is xbg: the normal 7.5, the doubled 15, or the shortened first
					// strip.
					xpbzzb+= xbg-wks;
					xpbzzb+=wks;
				}
			}
			using (Pen p = LineHelper.CreateLinePen(pt.GetBorder()))
			{
				// Arrays are sized from the tables (361 each) and filled by key 0 to 360, relying
				// on every degree being present.
				PointF[] xtc = new PointF[fr.Count];
				PointF[] rf = new PointF[pw.Count];
				int I3;
				for (I3 = 0; I3 <= 360; I3++)
				{
					xtc[I3] = (PointF)fr[I3];
					rf[I3] = (PointF)pw[I3];
				}

				GraphicsPath aa = new GraphicsPath();
				aa.AddCurve(xtc);
				GraphicsPath aaxv = new GraphicsPath();
				aaxv.AddCurve(rf);
				// With a non-zero Rotation one end ellipse is filled and outlined: the far one
				// (faded 0.7) for a positive length, with the begin ellipse traced by
				// DrawClosedCurve between rw44 and tbaz; the begin one for a negative length, with
				// the far ellipse traced; and the begin one alone for zero length. The negative
				// and zero cases build the brush from the far ellipse's bounds.
				if (ch.Rotation != 0)
				{
					if (length > 0)
					{
						using (Brush t3zyr4 = FillHelper.CreateFadedBrush(ba,GraphicsHelper.GetBounds(aaxv),0.7f))
						{
							g.FillPath(t3zyr4,aaxv);
						}
						g.imethod_18(p,aaxv);
						BarChartRenderer.DrawClosedCurve(g,rw44,tbaz,fr,p);
					}
					else if (length < 0)
					{
						using (Brush etp = FillHelper.CreateFadedBrush(ba,GraphicsHelper.GetBounds(aaxv),0f))
						{
							g.FillPath(etp,aa);
						}
						g.imethod_18(p,aa);
						BarChartRenderer.DrawClosedCurve(g,rw44,tbaz,pw,p);
					}
					else
					{
						using (Brush fill = FillHelper.CreateFadedBrush(ba,GraphicsHelper.GetBounds(aaxv),0.7f))
						{
							g.FillPath(fill,aa);
						}
						g.imethod_18(p,aa);
					}
				}
				else
				{
					// Rotation 0 draws each ellipse as a single line between its highest and
					// lowest points.
					g.imethod_16(p,yc.X,yc.Y,tml.X,tml.Y);
					g.imethod_16(p,etp2fz.X,etp2fz.Y,etp1fz.X,etp1fz.Y);
				}
				if (length != 0)
				{
					// Silhouette lines join the two ellipses' highest points and their lowest
					// points.
					g.imethod_16(p,yc.X,yc.Y,etp2fz.X,etp2fz.Y);
					g.imethod_16(p,tml.X,tml.Y,etp1fz.X,etp1fz.Y);
				}
			}
		}

		/// <summary>
		/// Finds the points with the largest y (lowest on screen, returned as lowest) and the
		/// smallest y (highest) in a degree-keyed table, with their keys. Comparisons are strict,
		/// so among equal y values the first one enumerated wins, and Hashtable enumeration order
		/// is unspecified. An empty table returns PointF.Empty and key 0 for both.
		/// </summary>
		private static void FindExtremePoints(Hashtable points,out PointF lowest,out PointF highest,out int lowestKey,out int highestKey)
		{
			lowest = PointF.Empty;
			highest = PointF.Empty;
			lowestKey = 0;
			highestKey = 0;
			IDictionaryEnumerator d = points.GetEnumerator();
			while (d.MoveNext())
			{
				PointF f = (PointF)d.Value;
				if (lowest == PointF.Empty || f.Y > lowest.Y)
				{
					lowest = f;
					lowestKey = (int)d.Key;
				}
				if (highest == PointF.Empty || f.Y < highest.Y)
				{
					highest = f;
					highestKey = (int)d.Key;
				}
			}
		}
	}
}
