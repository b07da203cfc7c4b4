/*
 * Turns series values into pixel coordinates and paints them as filled shapes: flat areas for
 * plain, stacked and percent-stacked line series, and 3D ribbons for plain and stacked column
 * series. The entry methods that take a point count first check whether the category axis is a
 * time scale and, if so, switch to a date variant that places categories by counted date units
 * instead of by index. The 2D paths compute one PointF per category, add error-bar segments for
 * the target series, then clip and fill polygons closed against a baseline or a lower band,
 * returning label entries to the caller. The 3D paths compute category centers, build front/back
 * point pairs through SeriesLayout helpers, and draw faces and data labels themselves.
 */
namespace Charting15
{
  using System;
  using System.Collections;
  using System.Drawing;
  using System.Drawing.Drawing2D;

  /// <summary>
  /// Static helpers that turn series values into plot coordinates and fill them. Each 2D label
  /// entry is {GetIndexInCollection(), point index, position, category axis}; 3D entries omit the axis.
  /// </summary>
  internal struct SeriesRenderer
  {
    /// <summary>
    /// Fills the area between one series' points and the baseline and returns its label entries.
    /// Fewer than two points returns an empty list and draws nothing. On a logarithmic value axis
    /// the bounds, crossValue and the offset denominator are all in log scale, but each point's
    /// YValue is used as it stands.
    /// </summary>
    internal static ArrayList RenderLineSeries( Graphics2.RenderContext context, ChartModel2.ChartArea area, SeriesModel.Series2 series, Rectangle plotArea, Single baseline, Double crossValue, Int32 pointCount )
    {
      var labels = new ArrayList();
      if ( pointCount < 2 ) return labels;

      Charting18.Axis categoryAxis;
      Charting18.Axis valueAxis;
      GetAxes( area, series.GetAxisGroup(), out categoryAxis, out valueAxis );
      // The time-scale branch receives crossValue before any log conversion, and the date variant
      // applies no log scaling of its own.
      if ( categoryAxis.CategoryType == Categories.AxisCategoryType.TimeScale )
        return RenderLineSeriesOnDateAxis( context, area, series, plotArea, baseline, ( Single )crossValue );

      var maxValue = valueAxis.IsLogarithmic ? valueAxis.ToLogScale( valueAxis.MaxValue ) : valueAxis.MaxValue;
      var minValue = valueAxis.IsLogarithmic ? valueAxis.ToLogScale( valueAxis.MinValue ) : valueAxis.MinValue;
      crossValue = valueAxis.IsLogarithmic ? valueAxis.ToLogScale( crossValue ) : crossValue;
      var hasDropLines = series.HasDropLines;
      var dropLineFormat = series.GetDropLineFormat();

      // Pixels per category slot. Example: width 400 and 5 points with the axis on categories
      // gives 4 intervals, so step is 100.
      var step = ( Double )plotArea.Width / GetCategoryIntervals( area, categoryAxis, pointCount );
      var points = new ArrayList();
      var emptyIndexes = new ArrayList();
      var dataPoints = series.GetPoints();
      for ( var ix = 0; ix < pointCount; ix++ )
      {
        var dataPoint = dataPoints.GetAt( ix );
        var x = GetCategoryX( area, categoryAxis, ix, step, plotArea );
        // Null points and points whose imethod_0() returns true are both treated as empty.
        if ( dataPoint != null && !dataPoint.imethod_0() )
        {
          Double y = baseline;
          var value = dataPoint.YValue;
          // Offset is the value's distance from the crossing as a fraction of the axis range, in
          // pixels. Example: value 30, cross 0, range 0..100, height 200 gives 60, so y is
          // baseline - 60, or baseline + 60 when the value axis is reversed.
          var offset = ( value - crossValue ) / ( maxValue - minValue ) * plotArea.Height;
          if ( !valueAxis.IsPlotOrderReversed )
            y -= offset;
          else
            y += offset;
          var point = new PointF( ( Single )x, ( Single )y );
          points.Add( point );
          // The error bar uses the same range and height as the point, so its lengths scale like
          // the point's offset.
          PlaceErrorBar( series.GetYErrorBars(), point, ix, value, maxValue - minValue, plotArea.Height, false, 0 );
        }
        else
        {
          // Empty categories still get a point on the baseline, keeping the list aligned with
          // category indexes; DrawSeriesArea uses emptyIndexes to break the filled area at these
          // positions.
          points.Add( new PointF( ( Single )x, baseline ) );
          emptyIndexes.Add( ix );
        }
      }
      DrawSeriesArea( context, series, points, emptyIndexes, baseline, hasDropLines, dropLineFormat, labels, categoryAxis, plotArea );
      return labels;
    }

    /// <summary>
    /// Date-axis form of RenderLineSeries: it iterates over the category list rather than a point
    /// count, has no two-point minimum, works in Single precision and applies no log scaling.
    /// </summary>
    private static ArrayList RenderLineSeriesOnDateAxis( Graphics2.RenderContext context, ChartModel2.ChartArea area, SeriesModel.Series2 series, Rectangle plotArea, Single baseline, Single crossValue )
    {
      var labels = new ArrayList();

      var group = series.GetAxisGroup();
      Charting18.Axis categoryAxis;
      Charting18.Axis valueAxis;
      GetAxes( area, group, out categoryAxis, out valueAxis );
      var categories = GetDateCategories( area, group );
      var minValue = valueAxis.MinValue;
      var maxValue = valueAxis.MaxValue;
      var hasDropLines = series.HasDropLines;
      var dropLineFormat = series.GetDropLineFormat();

      // The divisor is the number of date units between the axis minimum and maximum, not the
      // number of points.
      var step = ( Double )plotArea.Width / GetDateIntervals( area, categoryAxis );
      var points = new ArrayList();
      var emptyIndexes = new ArrayList();
      for ( var ix = 0; ix < categories.Count; ix++ )
      {
        var dataPoint = series.GetPoints().GetAt( ix );
        var x = GetDateCategoryX( area, categoryAxis, categories, ix, step, plotArea );
        if ( dataPoint != null && !dataPoint.imethod_0() )
        {
          var y = baseline;
          var value = ( Single )dataPoint.YValue;
          // Same offset formula as the category version. Example: value 40, cross 10, range 0..60,
          // height 300 gives 150 pixels.
          var offset = ( value - crossValue ) / ( Single )( maxValue - minValue ) * plotArea.Height;
          if ( !valueAxis.IsPlotOrderReversed )
            y -= offset;
          else
            y += offset;
          var point = new PointF( x, y );
          // Valued points are inserted in ascending X order, while empty points below are appended
          // to the end of the list.
          InsertByX( points, point );
          // The error bar range is taken straight from the axis, the same range the offset above
          // uses.
          PlaceErrorBar( series.GetYErrorBars(), point, ix, value, valueAxis.MaxValue - valueAxis.MinValue, plotArea.Height, false, 0 );
        }
        else
        {
          points.Add( new PointF( x, baseline ) );
          emptyIndexes.Add( ix );
        }
      }
      DrawSeriesArea( context, series, points, emptyIndexes, baseline, hasDropLines, dropLineFormat, labels, categoryAxis, plotArea );
      return labels;
    }

    /// <summary>
    /// Stacks values on the series below and sizes heights against the value axis range.
    /// </summary>
    internal static ArrayList RenderStackedLineSeries( Graphics2.RenderContext context, ChartModel2.ChartArea area, SeriesModel.Series2 series, Rectangle plotArea, Single baseline, Int32 pointCount )
    {
      return RenderStackedLines( context, area, series, plotArea, baseline, pointCount, false );
    }

    /// <summary>
    /// Stacks values and scales each category's total so all stacked series at that category sum to
    /// 100 percent.
    /// </summary>
    internal static ArrayList RenderPercentStackedLineSeries( Graphics2.RenderContext context, ChartModel2.ChartArea area, SeriesModel.Series2 series, Rectangle plotArea, Single baseline, Int32 pointCount )
    {
      return RenderStackedLines( context, area, series, plotArea, baseline, pointCount, true );
    }

    /// <summary>
    /// Builds bands for the target series and the series just below it in the same stack, then
    /// fills only the target band down to the lower band. Fewer than two points returns an empty
    /// list.
    /// </summary>
    private static ArrayList RenderStackedLines( Graphics2.RenderContext context, ChartModel2.ChartArea area, SeriesModel.Series2 series, Rectangle plotArea, Single baseline, Int32 pointCount, Boolean asPercent )
    {
      var labels = new ArrayList();
      if ( pointCount < 2 ) return labels;

      var group = series.GetAxisGroup();
      // The chart type selects which series form the stack, so plain and percent stacks never mix.
      var chartType = asPercent ? Stacking.ChartType.LineStacked100 : Stacking.ChartType.LineStacked;
      Charting18.Axis categoryAxis;
      Charting18.Axis valueAxis;
      GetAxes( area, group, out categoryAxis, out valueAxis );
      if ( categoryAxis.CategoryType == Categories.AxisCategoryType.TimeScale )
        return RenderStackedLinesOnDateAxis( context, area, series, plotArea, baseline, group, asPercent );

      // Stacked heights are measured from the zero line, not from the baseline parameter; baseline
      // is only used for empty points and fill edges.
      var zeroLine = GetZeroLine( valueAxis, plotArea );
      var seriesCollection = area.GetSeriesCollection();
      var hasDropLines = series.HasDropLines;
      var dropLineFormat = series.GetDropLineFormat();

      var step = ( Double )plotArea.Width / GetCategoryIntervals( area, categoryAxis, pointCount );
      var bands = new ArrayList();
      // stackedSeries holds every series of this chart type in the group and is the source for
      // cumulative sums. drawnSeries holds at most two series: the one below and the target.
      var stackedSeries = seriesCollection.GetSeriesOfTypes( group, new[] { chartType } );
      var drawnSeries = GetDrawnSeries( seriesCollection, series, group, chartType );
      var valueRange = valueAxis.MaxValue - valueAxis.MinValue;

      for ( var s = 0; s < drawnSeries.Count; s++ )
      {
        var current = ( SeriesModel.Series2 )drawnSeries[s];
        // Position within the stack, which sets how many series AddValuesBelow sums beneath this
        // one.
        var stackIndex = seriesCollection.IndexOf( current, group, new[] { chartType } );
        var band = new ArrayList();
        var dataPoints = seriesCollection.GetSeriesAt( current.GetIndexInCollection() ).GetPoints();
        for ( var ix = 0; ix < pointCount; ix++ )
        {
          var dataPoint = dataPoints.GetAt( ix );
          var x = GetCategoryX( area, categoryAxis, ix, step, plotArea );
          if ( dataPoint != null )
          {
            var value = dataPoint.YValue;
            // Cumulative value up to and including this series. Example: series below with 10 and
            // 20, this value 5, gives 35.
            var total = AddValuesBelow( stackedSeries, stackIndex, ix, value );
            Double absoluteTotal = 0;
            Single height;
            if ( asPercent )
            {
              // Absolute values of every stacked series at this category, empty-flagged points
              // included. Example: total 35, absolute sum 70, range 100, height 200 gives
              // 35*100/70 = 50 percent, which is 100 pixels.
              absoluteTotal = SumAbsoluteValues( stackedSeries, ix, false );
              height = 0f;
              // An all-zero category keeps height 0 so the point sits on the zero line.
              if ( absoluteTotal != 0 )
                height = ( Single )Math.Abs( total ) * 100f / ( Single )absoluteTotal / ( Single )valueRange * plotArea.Height;
            }
            else
              height = ( Single )Math.Abs( total ) / ( Single )valueRange * plotArea.Height;

            // Height is unsigned; GetStackedY uses the sign of total to decide the direction.
            var point = new PointF( ( Single )x, GetStackedY( valueAxis, zeroLine, total, height ) );
            band.Add( point );
            // Only the series being rendered gets error bars; the band below exists only to bound
            // the fill.
            if ( current.Equals( series ) )
              PlaceErrorBar( series.GetYErrorBars(), point, ix, value, valueRange, plotArea.Height, asPercent, absoluteTotal );
          }
          else if ( !asPercent )
            band.Add( new PointF( ( Single )x, baseline ) );
          else
          {
            // For a null point in a percent stack, walks down from this band to the nearest
            // earlier band and reuses its point at this category, so the band closes onto it. For
            // the first band the loop does not run and a baseline point is added instead.
            var lower = s;
            for ( ; lower > 0; lower-- )
            {
              if ( ( ( ArrayList )bands[lower - 1] )[ix] != null )
                break;
            }
            if ( lower > 0 )
              band.Add( ( PointF )( ( ArrayList )bands[lower - 1] )[ix] );
            if ( s == 0 )
              band.Add( new PointF( ( Single )x, baseline ) );
          }
        }
        bands.Add( band );
      }

      // Both bands are passed, aligned by index with drawnSeries.
      DrawStackedAreas( context, drawnSeries, bands, baseline, hasDropLines, dropLineFormat, labels, categoryAxis, plotArea );
      return labels;
    }

    /// <summary>
    /// Date-axis form of RenderStackedLines. It returns an empty list when no series of this chart
    /// type exists in the group, and null points go on the baseline whether or not the stack is in
    /// percent.
    /// </summary>
    private static ArrayList RenderStackedLinesOnDateAxis( Graphics2.RenderContext context, ChartModel2.ChartArea area, SeriesModel.Series2 series, Rectangle plotArea, Single baseline, AxisRoles.AxisGroup group, Boolean asPercent )
    {
      var labels = new ArrayList();

      var chartType = asPercent ? Stacking.ChartType.LineStacked100 : Stacking.ChartType.LineStacked;
      var seriesCollection = area.GetSeriesCollection();
      // Drop-line settings come from the first series of this type, not from the series being
      // rendered.
      var firstSeries = area.GetSeriesCollection().FindFirstOfType( group, chartType );
      if ( firstSeries == null )
        return labels;

      Charting18.Axis categoryAxis;
      Charting18.Axis valueAxis;
      GetAxes( area, group, out categoryAxis, out valueAxis );
      var categories = GetDateCategories( area, group );

      var zeroLine = GetZeroLine( valueAxis, plotArea );
      var hasDropLines = firstSeries.HasDropLines;
      var dropLineFormat = firstSeries.GetDropLineFormat();

      var step = ( Double )plotArea.Width / GetDateIntervals( area, categoryAxis );
      var bands = new ArrayList();
      var stackedSeries = seriesCollection.GetSeriesOfTypes( group, new[] { chartType } );
      var drawnSeries = GetDrawnSeries( seriesCollection, series, group, chartType );
      var valueRange = valueAxis.MaxValue - valueAxis.MinValue;

      for ( var s = 0; s < drawnSeries.Count; s++ )
      {
        var current = ( SeriesModel.Series2 )drawnSeries[s];
        var stackIndex = seriesCollection.IndexOf( current, group, new[] { chartType } );
        var band = new ArrayList();
        var dataPoints = seriesCollection.GetSeriesAt( current.GetIndexInCollection() ).GetPoints();
        for ( var ix = 0; ix < categories.Count; ix++ )
        {
          var dataPoint = dataPoints.GetAt( ix );
          var x = GetDateCategoryX( area, categoryAxis, categories, ix, step, plotArea );
          if ( dataPoint != null )
          {
            var value = dataPoint.YValue;
            var total = AddValuesBelow( stackedSeries, stackIndex, ix, value );
            Double absoluteTotal = 0;
            Single height;
            if ( asPercent )
            {
              absoluteTotal = SumAbsoluteValues( stackedSeries, ix, false );
              height = 0f;
              if ( absoluteTotal != 0 )
                height = ( Single )Math.Abs( total ) * 100f / ( Single )absoluteTotal / ( Single )valueRange * plotArea.Height;
            }
            else
              height = ( Single )Math.Abs( total ) / ( Single )valueRange * plotArea.Height;

            var point = new PointF( x, GetStackedY( valueAxis, zeroLine, total, height ) );
            // Keeps each band ordered by X because date categories can arrive in any order.
            InsertByX( band, point );
            if ( current.Equals( series ) )
              PlaceErrorBar( series.GetYErrorBars(), point, ix, value, valueRange, plotArea.Height, asPercent, absoluteTotal );
          }
          else
            band.Add( new PointF( x, baseline ) );
        }
        bands.Add( band );
      }

      DrawStackedAreas( context, drawnSeries, bands, baseline, hasDropLines, dropLineFormat, labels, categoryAxis, plotArea );
      return labels;
    }

    /// <summary>
    /// Any group other than Primary uses the secondary axes.
    /// </summary>
    private static void GetAxes( ChartModel2.ChartArea area, AxisRoles.AxisGroup group, out Charting18.Axis categoryAxis, out Charting18.Axis valueAxis )
    {
      if ( group == AxisRoles.AxisGroup.Primary )
      {
        categoryAxis = area.GetCategoryAxis();
        valueAxis = area.GetValueAxis();
      }
      else
      {
        categoryAxis = area.GetSecondaryCategoryAxis();
        valueAxis = area.GetSecondaryValueAxis();
      }
    }

    /// <summary>
    /// Each entry of the returned list is later parsed with Int32.Parse, so its ToString() must be
    /// integer text for GetDateCategoryX and GetDateCategoryCenter.
    /// </summary>
    private static ArrayList GetDateCategories( ChartModel2.ChartArea area, AxisRoles.AxisGroup group )
    {
      if ( group == AxisRoles.AxisGroup.Primary )
        return Charting6.AxisHelper.MeasureLabelWidths( area.GetSeriesCollection().GetCategoryValues(), area.Uses1900DateSystem() );
      return Charting6.AxisHelper.MeasureLabelWidths( area.GetSeriesCollection().GetSecondaryCategories(), area.Uses1900DateSystem() );
    }

    /// <summary>
    /// Number of slots the plot width is divided into. When the axis is rendered, its MaxValue
    /// replaces the point count. Between categories each category gets a full slot; otherwise the
    /// first and last sit on the edges. Example: 5 categories gives 5 or 4, and a single category
    /// gives 1 instead of 0.
    /// </summary>
    private static Int32 GetCategoryIntervals( ChartModel2.ChartArea area, Charting18.Axis categoryAxis, Int32 pointCount )
    {
      var categoryCount = pointCount;
      if ( categoryAxis.isRendered )
        categoryCount = ( Int32 )categoryAxis.MaxValue;
      if ( categoryAxis.AxisBetweenCategories || area.IsDataTableShown )
        return categoryCount;
      var intervals = categoryCount - 1;
      return intervals == 0 ? 1 : intervals;
    }

    /// <summary>
    /// Date form of GetCategoryIntervals: units between axis minimum and maximum, plus one slot
    /// between categories. Only the on-category branch needs the zero guard, since the other adds
    /// 1.
    /// </summary>
    private static Int32 GetDateIntervals( ChartModel2.ChartArea area, Charting18.Axis categoryAxis )
    {
      var intervals = Charting22.AxisRenderer.CountUnitsBetween( categoryAxis.BaseUnitScale, ( Int32 )categoryAxis.MaxValue, ( Int32 )categoryAxis.MinValue, area.Uses1900DateSystem() );
      if ( categoryAxis.AxisBetweenCategories || area.IsDataTableShown )
        return intervals + 1;
      return intervals == 0 ? 1 : intervals;
    }

    /// <summary>
    /// Example: step 100, index 2, plot X 50, width 400, on categories: x is 201, giving 251, or 50
    /// + 400 - 201 = 249 when the axis is reversed. The extra 1 is a one-pixel shift that
    /// GetDateCategoryX does not apply.
    /// </summary>
    private static Double GetCategoryX( ChartModel2.ChartArea area, Charting18.Axis categoryAxis, Int32 index, Double step, Rectangle plotArea )
    {
      Double x = ( Single )step * index + 1f;
      if ( categoryAxis.AxisBetweenCategories || area.IsDataTableShown )
        x += ( Single )( step / 2 );
      return categoryAxis.IsPlotOrderReversed ? plotArea.X + plotArea.Width - x : plotArea.X + x;
    }

    /// <summary>
    /// Each category is snapped to the start of its date unit and placed by how many units it lies
    /// after the axis minimum, so gaps in the dates leave gaps on the axis.
    /// </summary>
    private static Single GetDateCategoryX( ChartModel2.ChartArea area, Charting18.Axis categoryAxis, ArrayList categories, Int32 index, Double step, Rectangle plotArea )
    {
      var unit = Int32.Parse( categories[index].ToString() );
      unit = Charting22.AxisRenderer.UnitStartNumber( categoryAxis.BaseUnitScale, unit, area.Uses1900DateSystem() );
      var units = Charting22.AxisRenderer.CountUnitsBetween( categoryAxis.BaseUnitScale, unit, ( Int32 )categoryAxis.MinValue, area.Uses1900DateSystem() );
      var x = ( Single )( step * units );
      if ( categoryAxis.AxisBetweenCategories || area.IsDataTableShown )
        x += ( Single )( step / 2 );
      return categoryAxis.IsPlotOrderReversed ? plotArea.X + plotArea.Width - x : plotArea.X + x;
    }

    /// <summary>
    /// Pixel y of value zero. Example: max 100, min -50, height 300, plot Y 20, bottom 320 gives 20
    /// + 200 = 220, or 320 - 200 = 120 when reversed.
    /// </summary>
    private static Single GetZeroLine( Charting18.Axis valueAxis, Rectangle plotArea )
    {
      if ( !valueAxis.IsPlotOrderReversed )
        return plotArea.Y + ( Single )valueAxis.MaxValue / ( Single )( valueAxis.MaxValue - valueAxis.MinValue ) * plotArea.Height;
      return plotArea.Bottom - ( Single )valueAxis.MaxValue / ( Single )( valueAxis.MaxValue - valueAxis.MinValue ) * plotArea.Height;
    }

    /// <summary>
    /// A total of zero or below moves down on screen (larger y) from the zero line, a positive
    /// total moves up; a reversed axis swaps both.
    /// </summary>
    private static Single GetStackedY( Charting18.Axis valueAxis, Single zeroLine, Double total, Single height )
    {
      if ( !valueAxis.IsPlotOrderReversed )
        return total <= 0 ? zeroLine + height : zeroLine - height;
      return total <= 0 ? zeroLine - height : zeroLine + height;
    }

    /// <summary>
    /// Returns the stacked series just before the given one, when there is one, followed by the
    /// given series. A position of 0 or below yields a one-item list, so the band fills down to the
    /// baseline.
    /// </summary>
    private static ArrayList GetDrawnSeries( SeriesList.SeriesCollection seriesCollection, SeriesModel.Series2 series, AxisRoles.AxisGroup group, Stacking.ChartType chartType )
    {
      var drawnSeries = new ArrayList();
      var position = seriesCollection.IndexOf( series, group, new[] { chartType } );
      SeriesModel.Series2 previous = null;
      if ( position > 0 )
        previous = seriesCollection.GetSeriesOfTypesAt( position - 1, group, new[] { chartType } );
      if ( previous != null )
        drawnSeries.Add( previous );
      drawnSeries.Add( series );
      return drawnSeries;
    }

    /// <summary>
    /// Adds the YValue at pointIndex of every series below stackIndex to value. Null points are
    /// skipped, but points whose imethod_0() returns true still add their YValue.
    /// </summary>
    private static Double AddValuesBelow( IList stackedSeries, Int32 stackIndex, Int32 pointIndex, Double value )
    {
      for ( var s = 0; s < stackIndex; s++ )
      {
        var dataPoint = ( ( SeriesModel.Series2 )stackedSeries[s] ).GetPoints().GetAt( pointIndex );
        if ( dataPoint != null )
          value += dataPoint.YValue;
      }
      return value;
    }

    /// <summary>
    /// Sums absolute YValues at pointIndex over all series. skipEmpty also leaves out points whose
    /// imethod_0() returns true. A category with no values returns 0, which callers check before
    /// dividing.
    /// </summary>
    private static Double SumAbsoluteValues( IList stackedSeries, Int32 pointIndex, Boolean skipEmpty )
    {
      var total = 0.0;
      for ( var s = 0; s < stackedSeries.Count; s++ )
      {
        var dataPoint = ( ( SeriesModel.Series2 )stackedSeries[s] ).GetPoints().GetAt( pointIndex );
        if ( dataPoint != null && ( !skipEmpty || !dataPoint.imethod_0() ) )
          total += Math.Abs( dataPoint.YValue );
      }
      return total;
    }

    /// <summary>
    /// Inserts before the first non-null entry with a larger X, so equal X values keep arrival
    /// order. Example: Xs 10 and 30, inserting 20, goes to index 1.
    /// </summary>
    private static void InsertByX( ArrayList points, PointF point )
    {
      var index = 0;
      for ( ; index < points.Count; index++ )
      {
        if ( points[index] != null && !( point.X >= ( ( PointF )points[index] ).X ) )
          break;
      }
      points.Insert( index, point );
    }

    /// <summary>
    /// Turns the error amount into pixel lengths and appends a segment at the point. Custom reads
    /// per-index values and uses 0 past the end of either list, FixedValue uses Amount both ways,
    /// Percentage takes Amount percent of |value|; other types give zero lengths. Example:
    /// Percentage 10, value 50 gives 5, which over range 100 and height 200 is 10 pixels. Percent
    /// stacks first rescale by 100 / absoluteTotal. A null error bar does nothing.
    /// </summary>
    private static void PlaceErrorBar( ErrorBars.ErrorBar errorBar, PointF point, Int32 index, Double value, Double valueRange, Int32 height, Boolean asPercent, Double absoluteTotal )
    {
      var minus = 0.0;
      var plus = 0.0;
      var minusLength = 0f;
      var plusLength = 0f;
      if ( errorBar != null )
      {
        switch ( errorBar.Type )
        {
          case ErrorKinds.ErrorBarType.Custom:
            minus = errorBar.MinusValue.Count > index ? errorBar.ToNumber( errorBar.MinusValue[index] ) : 0.0;
            plus = errorBar.PlusValue.Count > index ? errorBar.ToNumber( errorBar.PlusValue[index] ) : 0.0;
            break;
          case ErrorKinds.ErrorBarType.FixedValue:
            minus = errorBar.Amount;
            plus = minus;
            break;
          case ErrorKinds.ErrorBarType.Percentage:
            minus = errorBar.Amount * Math.Abs( value ) / 100;
            plus = minus;
            break;
        }
        if ( asPercent )
        {
          plus = plus * 100 / absoluteTotal;
          minus = minus * 100 / absoluteTotal;
        }
        minusLength = ( Single )minus / ( Single )valueRange * height;
        plusLength = ( Single )plus / ( Single )valueRange * height;
      }
      if ( errorBar != null )
        errorBar.AddSegment( point, minusLength, plusLength );
    }

    /// <summary>
    /// Fills each run of consecutive non-empty points down to the baseline, adds label entries and
    /// drop lines, all inside a clip set up from the plot area. Fewer than two points draws nothing
    /// and adds no labels.
    /// </summary>
    private static void DrawSeriesArea( Graphics2.RenderContext context, SeriesModel.Series2 series, IList points, ArrayList emptyIndexes, Single baseline, Boolean hasDropLines, Canvas2.LineFormat dropLineFormat, ArrayList labels, Charting18.Axis categoryAxis, Rectangle plotArea )
    {
      if ( points.Count < 2 ) return;

      // The clip begins one pixel below the plot top and reaches one pixel past its bottom. The
      // state taken from SaveState() is handed back to RestoreState() at the end.
      var clip = new Rectangle( plotArea.X, plotArea.Y + 1, plotArea.Width, plotArea.Height + 1 );
      var state = context.SaveState();
      context.imethod_50();
      context.ibn( clip );

      // One label per valued point, at the midpoint between the point and the baseline, carrying
      // the point index.
      if ( !series.ShowsSeriesNameOnly() )
      {
        for ( var ix = 0; ix < points.Count; ix++ )
        {
          var point = ( PointF )points[ix];
          if ( !IsEmptyIndex( ix, emptyIndexes ) && series.Points[ix] != null )
            labels.Add( new object[] { series.GetIndexInCollection(), ix, new PointF( point.X, ( point.Y + baseline ) / 2f ), categoryAxis } );
        }
      }
      else
      {
        // Name-only mode makes one label at the middle of the point list. Example: 4 points take
        // the X midway between points 1 and 2, and the mean of their two point-to-baseline
        // midpoints as Y; 5 points use point 2 directly.
        var center = PointF.Empty;
        if ( points.Count % 2 == 0 )
        {
          var right = ( PointF )points[points.Count / 2];
          var left = ( PointF )points[points.Count / 2 - 1];
          center.X = ( right.X + left.X ) / 2f;
          center.Y = ( ( right.Y + baseline ) / 2f + ( left.Y + baseline ) / 2f ) / 2f;
        }
        else
        {
          var middle = ( PointF )points[points.Count / 2];
          center = new PointF( middle.X, ( middle.Y + baseline ) / 2f );
        }
        // The single label is keyed to point index 0 and is added only when that point exists.
        if ( series.Points[0] != null )
          labels.Add( new object[] { series.GetIndexInCollection(), 0, center, categoryAxis } );
      }

      // Runs are split at empty indexes. Example: 5 points with index 2 empty fill 0..1, flushed
      // at 2, and 3..4, flushed at the last index. A run of one point is discarded.
      var segment = new ArrayList();
      for ( var ix = 0; ix < points.Count; ix++ )
      {
        var point = ( PointF )points[ix];
        var isEmpty = IsEmptyIndex( ix, emptyIndexes );
        if ( !isEmpty && ix != points.Count - 1 )
        {
          segment.Add( point );
          continue;
        }
        if ( !isEmpty && ix == points.Count - 1 )
          segment.Add( point );
        if ( segment.Count > 1 )
        {
          // The run's points go forward in the first half and their baseline projections go in
          // reverse in the second, so the outline follows the line and returns along the baseline.
          // Example: 3 points make a 6-vertex polygon.
          var polygon = new PointF[2 * segment.Count];
          for ( var p = 0; p < segment.Count; p++ )
          {
            var vertex = ( PointF )segment[p];
            polygon[p] = vertex;
            polygon[polygon.Length - 1 - p] = new PointF( vertex.X, baseline );
          }
          var path = new GraphicsPath();
          path.AddPolygon( polygon );
          series.GetFill().FillPath( path );
          series.GetLineFormat().DrawPath( path );
          var first = polygon[0];
          // Draws a vertical edge from the run's first point to the baseline.
          series.GetLineFormat().DrawLine( first.X, first.Y, first.X, baseline );
        }
        segment = new ArrayList();
      }

      // Drop lines skip the first and last points and all empty ones.
      if ( hasDropLines )
      {
        for ( var ix = 1; ix < points.Count - 1; ix++ )
        {
          var point = ( PointF )points[ix];
          if ( !IsEmptyIndex( ix, emptyIndexes ) )
            dropLineFormat.DrawLine( point.X, point.Y, point.X, baseline );
        }
      }
      // Ends the clip by handing back the saved state, after all fills and lines are drawn.
      context.RestoreState( state );
    }

    /// <summary>
    /// Linear search over the boxed indexes, run once per point by each caller loop.
    /// </summary>
    private static Boolean IsEmptyIndex( Int32 index, ArrayList emptyIndexes )
    {
      for ( var ix = 0; ix < emptyIndexes.Count; ix++ )
      {
        if ( ( Int32 )emptyIndexes[ix] == index )
          return true;
      }
      return false;
    }

    /// <summary>
    /// Fills the stacked band whose index matches seriesList and closes it against the band below
    /// or the baseline. The loop starts at the last band, so only the last series (the target, as
    /// GetDrawnSeries orders them) is filled and labeled; the earlier band only supplies the lower
    /// edge.
    /// </summary>
    private static void DrawStackedAreas( Graphics2.RenderContext context, IList seriesList, IList bands, Single baseline, Boolean hasDropLines, Canvas2.LineFormat dropLineFormat, ArrayList labels, Charting18.Axis categoryAxis, Rectangle plotArea )
    {
      var clip = new Rectangle( plotArea.X, plotArea.Y + 1, plotArea.Width, plotArea.Height + 1 );
      var state = context.SaveState();
      context.imethod_50();
      context.ibn( clip );

      for ( var b = bands.Count - 1; b < bands.Count; b++ )
      {
        var band = ( ArrayList )bands[b];
        var bandSeries = ( SeriesModel.Series2 )seriesList[b];
        ArrayList lower = null;
        if ( b > 0 )
          lower = ( ArrayList )bands[b - 1];

        // A band with fewer than two points is neither filled nor labeled.
        if ( band.Count < 2 ) continue;

        var first = ( PointF )band[0];
        bandSeries.GetLineFormat().DrawLine( first.X, first.Y, first.X, baseline );

        // The lower band is read by the same index p, so it must hold at least as many points as
        // this band.
        var polygon = new PointF[2 * band.Count];
        for ( var p = 0; p < band.Count; p++ )
        {
          var vertex = ( PointF )band[p];
          polygon[p] = vertex;
          if ( lower == null )
            polygon[polygon.Length - 1 - p] = new PointF( vertex.X, baseline );
          else
            polygon[polygon.Length - 1 - p] = ( PointF )lower[p];
        }

        // Each label sits midway between the band point and its matching lower-edge point, which
        // is polygon[Length - 1 - p].
        if ( !bandSeries.ShowsSeriesNameOnly() )
        {
          for ( var p = 0; p < band.Count; p++ )
          {
            if ( bandSeries.Points[p] != null )
            {
              var vertex = ( PointF )band[p];
              labels.Add( new object[] { bandSeries.GetIndexInCollection(), p, new PointF( vertex.X, ( vertex.Y + polygon[polygon.Length - 1 - p].Y ) / 2f ), categoryAxis } );
            }
          }
        }
        else
        {
          // Same center rule as DrawSeriesArea, but averaged against the lower band when one
          // exists.
          var center = PointF.Empty;
          if ( band.Count % 2 == 0 )
          {
            var right = ( PointF )band[band.Count / 2];
            var left = ( PointF )band[band.Count / 2 - 1];
            center.X = ( right.X + left.X ) / 2f;
            if ( lower == null )
              center.Y = ( ( right.Y + baseline ) / 2f + ( left.Y + baseline ) / 2f ) / 2f;
            else
            {
              var lowerRight = ( PointF )lower[band.Count / 2];
              var lowerLeft = ( PointF )lower[band.Count / 2 - 1];
              center.Y = ( ( right.Y + lowerRight.Y ) / 2f + ( left.Y + lowerLeft.Y ) / 2f ) / 2f;
            }
          }
          else
          {
            var middle = ( PointF )band[band.Count / 2];
            if ( lower == null )
              center = new PointF( middle.X, ( middle.Y + baseline ) / 2f );
            else
            {
              var lowerMiddle = ( PointF )lower[band.Count / 2];
              center = new PointF( middle.X, ( middle.Y + lowerMiddle.Y ) / 2f );
            }
          }
          if ( bandSeries.Points[0] != null )
            labels.Add( new object[] { bandSeries.GetIndexInCollection(), 0, center, categoryAxis } );
        }

        var path = new GraphicsPath();
        path.AddPolygon( polygon );
        bandSeries.GetFill().FillPath( path );
        bandSeries.GetLineFormat().DrawPath( path );
      }

      // Drop lines run from every band's inner points to the baseline, not to the band below, with
      // no check for empty points.
      if ( hasDropLines )
      {
        for ( var b = 0; b < bands.Count; b++ )
        {
          var band = ( ArrayList )bands[b];
          for ( var p = 1; p < band.Count - 1; p++ )
          {
            var point = ( PointF )band[p];
            dropLineFormat.DrawLine( point.X, point.Y, point.X, baseline );
          }
        }
      }
      context.RestoreState( state );
    }

    /// <summary>
    /// Computes evenly spaced category centers across the axis layout width and draws one 3D ribbon
    /// per series. Example: 5 points on categories gives step = width / 4; between categories gives
    /// width / 5. Fewer than two points draws nothing.
    /// </summary>
    internal static void Render3DColumnSeries( Graphics2.RenderContext context, ChartModel2.ChartArea area, Single depthBase, Double crossValue, Int32 pointCount )
    {
      if ( pointCount < 2 ) return;

      var categoryAxis = area.GetCategoryAxis();
      if ( categoryAxis.CategoryType == Categories.AxisCategoryType.TimeScale )
      {
        Render3DColumnSeriesOnDateAxis( context, area, depthBase, crossValue );
        return;
      }

      var betweenCategories = categoryAxis.AxisBetweenCategories || area.IsDataTableShown;
      Int32 intervals;
      if ( betweenCategories )
        intervals = pointCount;
      else
      {
        intervals = pointCount - 1;
        if ( intervals == 0 ) intervals = 1;
      }
      var step = area.GetAxisLayout().GetWidth() / intervals;
      Draw3DRibbonSeries( context, area, depthBase, crossValue, GetCategoryCenters( area, pointCount, step, betweenCategories ), step );
    }

    /// <summary>
    /// Uses the primary category axis and primary category values; step comes from date units.
    /// </summary>
    private static void Render3DColumnSeriesOnDateAxis( Graphics2.RenderContext context, ChartModel2.ChartArea area, Single depthBase, Double crossValue )
    {
      var categoryAxis = area.GetCategoryAxis();
      var betweenCategories = categoryAxis.AxisBetweenCategories || area.IsDataTableShown;
      var step = area.GetAxisLayout().GetWidth() / GetDateIntervals( area, categoryAxis );
      var categories = Charting6.AxisHelper.MeasureLabelWidths( area.GetSeriesCollection().GetCategoryValues(), area.Uses1900DateSystem() );
      var centers = new Single[categories.Count];
      for ( var c = 0; c < centers.Length; c++ )
        centers[c] = GetDateCategoryCenter( area, categoryAxis, categories, c, step, betweenCategories );
      Draw3DRibbonSeries( context, area, depthBase, crossValue, centers, step );
    }

    /// <summary>
    /// Example: left 40, step 50, between categories gives 65, 115, 165; otherwise 40, 90, 140.
    /// </summary>
    private static Single[] GetCategoryCenters( ChartModel2.ChartArea area, Int32 count, Single step, Boolean betweenCategories )
    {
      var centers = new Single[count];
      for ( var c = 0; c < count; c++ )
      {
        centers[c] = area.GetAxisLayout().GetLeft() + step * c;
        if ( betweenCategories )
          centers[c] += step / 2f;
      }
      return centers;
    }

    /// <summary>
    /// Same unit counting as GetDateCategoryX, but measured from the axis layout's left edge and
    /// with no mirroring for reversed order.
    /// </summary>
    private static Single GetDateCategoryCenter( ChartModel2.ChartArea area, Charting18.Axis categoryAxis, ArrayList categories, Int32 index, Single step, Boolean betweenCategories )
    {
      var unit = Int32.Parse( categories[index].ToString() );
      unit = Charting22.AxisRenderer.UnitStartNumber( categoryAxis.BaseUnitScale, unit, area.Uses1900DateSystem() );
      var units = Charting22.AxisRenderer.CountUnitsBetween( categoryAxis.BaseUnitScale, unit, ( Int32 )categoryAxis.MinValue, area.Uses1900DateSystem() );
      var center = area.GetAxisLayout().GetLeft() + ( Single )( step * units );
      if ( betweenCategories )
        center += step / 2f;
      return center;
    }

    /// <summary>
    /// Draws each series as a ribbon, series by series, reusing the ribbon and label lists, which
    /// are cleared after each series so nothing carries over.
    /// </summary>
    private static void Draw3DRibbonSeries( Graphics2.RenderContext context, ChartModel2.ChartArea area, Single depthBase, Double crossValue, Single[] centers, Single step )
    {
      var count = centers.Length;
      var valueAxis = area.GetValueAxis();
      var categoryAxis = area.GetCategoryAxis();
      var depth = area.DepthPercent / 100f;
      var gapDepth = area.GapDepth / 100f;
      // Each series takes a share of the step reduced by the gap. Example: step 60, depth 100
      // percent, gap 150 percent gives 60 * 1 / 2.5 = 24.
      var seriesDepth = step * depth / ( 1f + gapDepth );
      var labels = new ArrayList();
      var ribbon = new ArrayList();
      var seriesList = area.GetSeriesCollection().GetInnerList();

      // Rotations in [0, 90) and [180, 270) draw series from the last position to the first; [90,
      // 180) and [270, 360) draw from the first. Any rotation outside [0, 360) draws nothing.
      var frontToBack = area.Rotation >= 0 && area.Rotation < 90 || area.Rotation >= 180 && area.Rotation < 270;
      var backToFront = area.Rotation >= 90 && area.Rotation < 180 || area.Rotation >= 270 && area.Rotation < 360;
      if ( !frontToBack && !backToFront ) return;
      // Together the two tests make flipped true for every rotation in [180, 360).
      var flipped = frontToBack ? area.Rotation >= 180 && area.Rotation < 270 : area.Rotation >= 270 && area.Rotation < 360;

      for ( var order = 0; order < seriesList.Count; order++ )
      {
        // Each condition mirrors the position. Example: 3 series, frontToBack, not flipped or
        // reversed: order 0, 1, 2 maps to 2, 1, 0.
        var position = frontToBack ? seriesList.Count - 1 - order : order;
        if ( flipped )
          position = seriesList.Count - 1 - position;
        if ( area.GetSeriesAxis().IsPlotOrderReversed )
          position = seriesList.Count - 1 - position;

        var current = ( SeriesModel.Series2 )seriesList[position];
        var seriesIndex = current.GetIndexInCollection();
        var dataPoints = current.GetPoints();
        // The last valued point's fill and border paint the whole ribbon; with none the ribbon is
        // skipped.
        DataPoints2.DataPoint lastPoint = null;
        for ( var c = 0; c < count; c++ )
        {
          // category picks the center and is reversed by rotation; pointIndex picks the data and
          // is also reversed by the category axis.
          var category = flipped ? count - 1 - c : c;
          var pointIndex = categoryAxis.IsPlotOrderReversed ? count - 1 - category : category;
          var dataPoint = dataPoints.GetAt( pointIndex );
          var hasValue = dataPoint != null && !dataPoint.imethod_0();
          var value = 0.0;
          if ( hasValue )
          {
            value = dataPoint.YValue;
            lastPoint = dataPoint;
          }
          // The sign is cross minus value, so a value above the crossing gives a negative, upward
          // height. Example: cross 0, value 50, range 100, GetHeight() 200 gives -100.
          Single height = ( Single )( crossValue - value ) / ( Single )( valueAxis.MaxValue - valueAxis.MinValue ) * area.GetAxisLayout().GetHeight();
          if ( valueAxis.IsPlotOrderReversed )
            height = -height;

          var bottom = Charting16.SeriesLayout.GetRingSegmentPoints( context, area, depthBase, 0f, centers[category], seriesDepth, seriesIndex + 1, seriesList.Count );
          ribbon.Add( bottom );
          var top = Charting16.SeriesLayout.GetRingSegmentPoints( context, area, depthBase, height, centers[category], seriesDepth, seriesIndex + 1, seriesList.Count );
          ribbon.Add( top );

          // Empty categories still add corner points, with value 0, so the ribbon keeps one pair
          // per category; they just get no label.
          if ( !hasValue )
          {
            continue;
          }
          // Name-only series get a single label, added when pointIndex is 0, placed over the
          // middle of the axis.
          if ( !current.ShowsSeriesNameOnly() )
            labels.Add( new object[] { seriesIndex, pointIndex, GetLabelPosition( area, bottom, top ) } );
          else if ( pointIndex == 0 )
            labels.Add( new object[] { seriesIndex, pointIndex, GetMiddleLabelPosition( context, area, depthBase, crossValue, valueAxis, dataPoints, count, seriesDepth, seriesIndex, seriesList.Count ) } );
        }
        // Called once per series, so series drawn earlier in the order sit behind later ones.
        Draw3DSeriesRibbon( context, area, lastPoint, ribbon );
        ribbon.Clear();
        Charting16.SeriesLayout.DrawDataLabels( context, area, labels );
        labels.Clear();
      }
    }

    /// <summary>
    /// Rotations in [90, 270) use the second point of each pair, otherwise the first; the label
    /// sits midway between bottom and top.
    /// </summary>
    private static PointF GetLabelPosition( ChartModel2.ChartArea area, PointF[] bottom, PointF[] top )
    {
      var side = area.Rotation >= 90 && area.Rotation < 270 ? 1 : 0;
      return new PointF( ( bottom[side].X + top[side].X ) / 2f, ( bottom[side].Y + top[side].Y ) / 2f );
    }

    /// <summary>
    /// X is the middle of the axis layout; the value is the middle point's YValue, or the mean of
    /// the two middle points. Example: 4 points average indexes 1 and 2. These points are
    /// dereferenced without a null check.
    /// </summary>
    private static PointF GetMiddleLabelPosition( Graphics2.RenderContext context, ChartModel2.ChartArea area, Single depthBase, Double crossValue, Charting18.Axis valueAxis, PointStore.DataPointCollection dataPoints, Int32 count, Single seriesDepth, Int32 seriesIndex, Int32 seriesCount )
    {
      var middle = area.GetAxisLayout().GetLeft() + area.GetAxisLayout().GetWidth() / 2f;
      Double middleValue;
      if ( count % 2 == 0 )
        middleValue = ( dataPoints.GetAt( count / 2 ).YValue + dataPoints.GetAt( count / 2 - 1 ).YValue ) / 2;
      else
        middleValue = dataPoints.GetAt( count / 2 ).YValue;
      Single height = ( Single )( crossValue - middleValue ) / ( Single )( valueAxis.MaxValue - valueAxis.MinValue ) * area.GetAxisLayout().GetHeight();
      if ( valueAxis.IsPlotOrderReversed )
        height = -height;
      var bottom = Charting16.SeriesLayout.GetRingSegmentPoints( context, area, depthBase, 0f, middle, seriesDepth, seriesIndex + 1, seriesCount );
      var top = Charting16.SeriesLayout.GetRingSegmentPoints( context, area, depthBase, height, middle, seriesDepth, seriesIndex + 1, seriesCount );
      return GetLabelPosition( area, bottom, top );
    }

    /// <summary>
    /// Same interval rule as Render3DColumnSeries; empty flagged points still count in percent
    /// totals here.
    /// </summary>
    internal static void Render3DStackedColumnSeries( Graphics2.RenderContext context, ChartModel2.ChartArea area, Single depthBase, Double crossValue, Int32 pointCount, Boolean asPercent )
    {
      if ( pointCount < 2 ) return;

      var categoryAxis = area.GetCategoryAxis();
      if ( categoryAxis.CategoryType == Categories.AxisCategoryType.TimeScale )
      {
        Render3DStackedColumnSeriesOnDateAxis( context, area, depthBase, crossValue, asPercent );
        return;
      }

      var betweenCategories = categoryAxis.AxisBetweenCategories || area.IsDataTableShown;
      Int32 intervals;
      if ( betweenCategories )
        intervals = pointCount;
      else
      {
        intervals = pointCount - 1;
        if ( intervals == 0 ) intervals = 1;
      }
      var step = area.GetAxisLayout().GetWidth() / intervals;
      Draw3DStackedLayers( context, area, depthBase, GetCategoryCenters( area, pointCount, step, betweenCategories ), step, asPercent, false );
    }

    /// <summary>
    /// Passes skipEmptyInTotal as true, so percent totals here leave out points whose imethod_0()
    /// returns true.
    /// </summary>
    internal static void Render3DStackedColumnSeriesOnDateAxis( Graphics2.RenderContext context, ChartModel2.ChartArea area, Single depthBase, Double crossValue, Boolean asPercent )
    {
      var categoryAxis = area.GetCategoryAxis();
      var betweenCategories = categoryAxis.AxisBetweenCategories || area.IsDataTableShown;
      var step = area.GetAxisLayout().GetWidth() / GetDateIntervals( area, categoryAxis );
      var categories = Charting6.AxisHelper.MeasureLabelWidths( area.GetSeriesCollection().GetCategoryValues(), area.Uses1900DateSystem() );
      var centers = new Single[categories.Count];
      for ( var c = 0; c < centers.Length; c++ )
        centers[c] = GetDateCategoryCenter( area, categoryAxis, categories, c, step, betweenCategories );
      Draw3DStackedLayers( context, area, depthBase, centers, step, asPercent, true );
    }

    /// <summary>
    /// Builds a base layer of depth points at depthBase, then one layer per series at its stacked
    /// height, each label placed between a layer and the one below, and finally draws the ribbons
    /// and labels.
    /// </summary>
    private static void Draw3DStackedLayers( Graphics2.RenderContext context, ChartModel2.ChartArea area, Single depthBase, Single[] centers, Single step, Boolean asPercent, Boolean skipEmptyInTotal )
    {
      var pointCount = centers.Length;
      var seriesCollection = area.GetSeriesCollection();
      var valueAxis = area.GetValueAxis();
      var categoryAxis = area.GetCategoryAxis();
      var depth = area.DepthPercent / 100f;
      var gapDepth = area.GapDepth / 100f;

      Single zeroLine;
      // Zero line in axis layout space. Example: bottom 400, height 300, max 100, min -50 gives
      // 100 + 200 = 300.
      if ( !valueAxis.IsPlotOrderReversed )
        zeroLine = ( Single )( area.GetAxisLayout().GetBottom() - area.GetAxisLayout().GetHeight() ) + ( Single )valueAxis.MaxValue / ( Single )( valueAxis.MaxValue - valueAxis.MinValue ) * area.GetAxisLayout().GetHeight();
      else
        zeroLine = ( Single )area.GetAxisLayout().GetBottom() - ( Single )valueAxis.MaxValue / ( Single )( valueAxis.MaxValue - valueAxis.MinValue ) * area.GetAxisLayout().GetHeight();

      var labels = new ArrayList();
      var seriesDepth = step * depth / ( 1f + gapDepth );
      var layers = new ArrayList();
      var baseLayer = new ArrayList();
      for ( var c = 0; c < pointCount; c++ )
        baseLayer.Add( GetDepthPoints( area, centers[c], seriesDepth, depthBase ) );
      layers.Add( baseLayer );

      var seriesList = seriesCollection.GetInnerList();
      var lastPoints = new DataPoints2.DataPoint[seriesList.Count];
      var previousLayer = baseLayer;
      for ( var s = 0; s < seriesList.Count; s++ )
      {
        var current = ( SeriesModel.Series2 )seriesList[s];
        var seriesIndex = current.GetIndexInCollection();
        var dataPoints = current.GetPoints();
        var layer = new ArrayList();
        for ( var c = 0; c < pointCount; c++ )
        {
          var pointIndex = categoryAxis.IsPlotOrderReversed ? pointCount - 1 - c : c;
          var dataPoint = dataPoints.GetAt( pointIndex );
          var hasValue = dataPoint != null && !dataPoint.imethod_0();
          var total = 0.0;
          if ( hasValue )
          {
            lastPoints[s] = dataPoint;
            // Totals stack over every series in the inner list, in list order.
            total = AddValuesBelow( seriesList, s, pointIndex, dataPoint.YValue );
          }
          // Computed for every category, but only used when asPercent is set.
          var absoluteTotal = SumAbsoluteValues( seriesList, pointIndex, skipEmptyInTotal );

          Single height;
          if ( !asPercent )
            height = ( Single )Math.Abs( total ) / ( Single )( valueAxis.MaxValue - valueAxis.MinValue ) * area.GetAxisLayout().GetHeight();
          else
          {
            // A category whose absolute total is zero gets no edge, so that layer has fewer
            // entries than the base layer.
            if ( absoluteTotal == 0 ) continue;
            height = ( Single )Math.Abs( total ) * 100f / ( Single )absoluteTotal / ( Single )( valueAxis.MaxValue - valueAxis.MinValue ) * area.GetAxisLayout().GetHeight();
          }

          // Empty categories still get an edge, at total 0, so the layer stays aligned with the
          // base.
          var edge = GetDepthPoints( area, centers[c], seriesDepth, GetStackedY( valueAxis, zeroLine, total, height ) );
          layer.Add( edge );
          if ( !hasValue ) continue;

          // Same side rule as GetLabelPosition: the second point for rotations in [90, 270).
          var side = area.Rotation >= 90 && area.Rotation < 270 ? 1 : 0;
          if ( !current.ShowsSeriesNameOnly() )
          {
            var below = ( PointF[] )previousLayer[c];
            labels.Add( new object[] { seriesIndex, pointIndex, new PointF( edge[side].X, ( below[side].Y + edge[side].Y ) / 2f ) } );
          }
          else if ( c == pointCount - 1 )
          {
            var leftTop = ( PointF[] )layer[pointCount / 2 - 1];
            var rightTop = ( PointF[] )layer[pointCount / 2];
            var leftBottom = ( PointF[] )previousLayer[pointCount / 2 - 1];
            var rightBottom = ( PointF[] )previousLayer[pointCount / 2];
            if ( pointCount % 2 != 0 )
            {
              rightTop = ( PointF[] )layer[pointCount / 2 + 1];
              rightBottom = ( PointF[] )previousLayer[pointCount / 2 + 1];
            }
            var center = new PointF(
              ( leftTop[side].X + leftBottom[side].X + rightTop[side].X + rightBottom[side].X ) / 4f,
              ( leftTop[side].Y + leftBottom[side].Y + rightTop[side].Y + rightBottom[side].Y ) / 4f );
            labels.Add( new object[] { seriesIndex, 0, center } );
          }
        }
        layers.Add( layer );
        previousLayer = layer;
      }

      // Ribbons are drawn before labels so labels are not covered.
      Draw3DStackedRibbons( context, area, lastPoints, layers );
      Charting16.SeriesLayout.DrawDataLabels( context, area, labels );
    }

    /// <summary>
    /// Needs at least two categories (four arrays) and a valued point. It splits the pairs into
    /// four edge lines: base front and back, value front and back.
    /// </summary>
    private static void Draw3DSeriesRibbon( Graphics2.RenderContext context, ChartModel2.ChartArea area, DataPoints2.DataPoint dataPoint, IList ribbon )
    {
      if ( ribbon.Count < 4 || dataPoint == null ) return;

      var count = ribbon.Count / 2;
      var baseFront = new PointF[count];
      var baseBack = new PointF[count];
      var valueFront = new PointF[count];
      var valueBack = new PointF[count];
      for ( var ix = 0; ix < ribbon.Count; ix += 2 )
      {
        var bottom = ( PointF[] )ribbon[ix];
        var top = ( PointF[] )ribbon[ix + 1];
        baseFront[ix / 2] = bottom[0];
        baseBack[ix / 2] = bottom[1];
        valueFront[ix / 2] = top[0];
        valueBack[ix / 2] = top[1];
      }

      // Where the value front line crosses the base front line between two categories, the span is
      // drawn as two pieces meeting at the crossing; a span is only split when the back lines
      // cross too, and is skipped otherwise.
      for ( var ix = 1; ix < count; ix++ )
      {
        PointF frontCross;
        if ( TryIntersect( baseFront[ix - 1], baseFront[ix], valueFront[ix - 1], valueFront[ix], out frontCross ) )
        {
          PointF backCross;
          if ( TryIntersect( baseBack[ix - 1], baseBack[ix], valueBack[ix - 1], valueBack[ix], out backCross ) )
          {
            DrawRibbonSegment( area, dataPoint, new[] { baseFront[ix - 1], frontCross, backCross, baseBack[ix - 1], valueFront[ix - 1], frontCross, backCross, valueBack[ix - 1] } );
            DrawRibbonSegment( area, dataPoint, new[] { frontCross, baseFront[ix], baseBack[ix], backCross, frontCross, valueFront[ix], valueBack[ix], backCross } );
          }
        }
        else
          DrawRibbonSegment( area, dataPoint, new[] { baseFront[ix - 1], baseFront[ix], baseBack[ix], baseBack[ix - 1], valueFront[ix - 1], valueFront[ix], valueBack[ix], valueBack[ix - 1] } );
      }
      DrawRibbonFaces( area, dataPoint, baseFront, baseBack, valueFront, valueBack );
    }

    /// <summary>
    /// Intersects the two lines in slope-intercept form; vertical or parallel lines return false.
    /// True only when the crossing lies strictly inside both X spans, with both segments running
    /// the same way. Example: (0,0)-(10,10) and (0,10)-(10,0) meet at (5,5).
    /// </summary>
    private static Boolean TryIntersect( PointF firstStart, PointF firstEnd, PointF secondStart, PointF secondEnd, out PointF intersection )
    {
      intersection = new PointF( 0f, 0f );
      if ( firstStart.X == firstEnd.X || secondStart.X == secondEnd.X )
        return false;

      var firstSlope = ( firstStart.Y - firstEnd.Y ) / ( firstStart.X - firstEnd.X );
      var firstOffset = firstStart.Y - firstSlope * firstStart.X;
      var secondSlope = ( secondStart.Y - secondEnd.Y ) / ( secondStart.X - secondEnd.X );
      var secondOffset = secondStart.Y - secondSlope * secondStart.X;
      if ( firstSlope == secondSlope )
        return false;

      intersection.X = ( secondOffset - firstOffset ) / ( firstSlope - secondSlope );
      intersection.Y = firstSlope * intersection.X + firstOffset;

      return firstStart.X < intersection.X && firstEnd.X > intersection.X && secondStart.X < intersection.X && secondEnd.X > intersection.X
        || firstStart.X > intersection.X && firstEnd.X < intersection.X && secondStart.X > intersection.X && secondEnd.X < intersection.X;
    }

    /// <summary>
    /// Points 0..3 form the base quad and 4..7 the value quad. With positive elevation the face
    /// with the larger Y sum is filled first, and the order swaps otherwise. The side face 1, 2, 6,
    /// 5 is then drawn at shade 0.5 when rotation is at most 360.
    /// </summary>
    private static void DrawRibbonSegment( ChartModel2.ChartArea area, DataPoints2.DataPoint dataPoint, PointF[] segment )
    {
      var fill = dataPoint.GetFill();
      var baseIsLower = segment[0].Y + segment[1].Y + segment[2].Y + segment[3].Y > segment[4].Y + segment[5].Y + segment[6].Y + segment[7].Y;
      var baseFace = new[] { segment[0], segment[1], segment[2], segment[3] };
      var valueFace = new[] { segment[4], segment[5], segment[6], segment[7] };

      var baseFirst = area.Elevation > 0 ? baseIsLower : !baseIsLower;
      if ( baseFirst )
      {
        FillFace( fill, dataPoint, baseFace, 0.6666667f );
        FillFace( fill, dataPoint, valueFace, 0.6666667f );
      }
      else
      {
        FillFace( fill, dataPoint, valueFace, 0.6666667f );
        FillFace( fill, dataPoint, baseFace, 0.6666667f );
      }

      if ( area.Rotation <= 360 )
        FillFace( fill, dataPoint, new[] { segment[1], segment[2], segment[6], segment[5] }, 0.5f );
    }

    /// <summary>
    /// Fills the polygon at the given shade, then outlines it with the point's border.
    /// </summary>
    private static void FillFace( Shading2.AreaFill fill, DataPoints2.DataPoint dataPoint, PointF[] face, Single shade )
    {
      var path = new GraphicsPath();
      path.AddPolygon( face );
      fill.FillPathShaded( path, shade );
      dataPoint.GetBorder().DrawPath( path );
    }

    /// <summary>
    /// Rotations in (90, 270] draw the back face, those above 360 draw nothing, and all others draw
    /// the front face.
    /// </summary>
    private static void DrawRibbonFaces( ChartModel2.ChartArea area, DataPoints2.DataPoint dataPoint, PointF[] baseFront, PointF[] baseBack, PointF[] valueFront, PointF[] valueBack )
    {
      var fill = dataPoint.GetFill();
      if ( area.Rotation > 90 && area.Rotation != 360 && ( area.Rotation <= 270 || area.Rotation >= 360 ) )
      {
        if ( area.Rotation <= 270 )
          FillRibbonFace( fill, dataPoint, baseBack, valueBack );
        return;
      }
      FillRibbonFace( fill, dataPoint, baseFront, valueFront );
    }

    /// <summary>
    /// Lower points go forward and upper points in reverse, forming a closed outline between the
    /// two edges.
    /// </summary>
    private static void FillRibbonFace( Shading2.AreaFill fill, DataPoints2.DataPoint dataPoint, PointF[] lower, PointF[] upper )
    {
      var polygon = new PointF[lower.Length * 2];
      for ( var ix = 0; ix < lower.Length; ix++ )
      {
        polygon[ix] = lower[ix];
        polygon[polygon.Length - 1 - ix] = upper[ix];
      }
      var path = new GraphicsPath();
      path.AddPolygon( polygon );
      fill.FillPath( path );
      dataPoint.GetBorder().DrawPath( path );
    }

    /// <summary>
    /// Picks corner indexes 0 and 3 when the center is at or left of the layout's right edge, and 1
    /// and 2 otherwise; the width passed is twice the distance from that edge.
    /// </summary>
    private static PointF[] GetDepthPoints( ChartModel2.ChartArea area, Single center, Single seriesDepth, Single y )
    {
      var points = new PointF[2];
      var middle = area.GetAxisLayout().GetRight();
      if ( center <= middle )
      {
        var width = 2f * ( middle - center );
        points[0] = Charting16.SeriesLayout.GetBarCornerPoint( area, y, width, seriesDepth, 0 );
        points[1] = Charting16.SeriesLayout.GetBarCornerPoint( area, y, width, seriesDepth, 3 );
      }
      else
      {
        var width = 2f * ( center - middle );
        points[0] = Charting16.SeriesLayout.GetBarCornerPoint( area, y, width, seriesDepth, 1 );
        points[1] = Charting16.SeriesLayout.GetBarCornerPoint( area, y, width, seriesDepth, 2 );
      }
      return points;
    }

    /// <summary>
    /// Draws in three passes: top faces between adjacent categories, end caps on one side, then
    /// side faces per series. It needs the base layer and at least one series layer.
    /// </summary>
    private static void Draw3DStackedRibbons( Graphics2.RenderContext context, ChartModel2.ChartArea area, DataPoints2.DataPoint[] lastPoints, IList layers )
    {
      if ( layers.Count < 2 ) return;

      var baseLayer = ( IList )layers[0];
      var topLayer = ( IList )layers[layers.Count - 1];
      for ( var ix = 1; ix < baseLayer.Count; ix++ )
      {
        // Negative elevation skips every iteration, so no top faces are drawn.
        if ( area.Elevation < 0 ) continue;

        var top = layers.Count - 1;
        // Top faces use the last valued point of the topmost series; without one nothing is drawn.
        var dataPoint = lastPoints[top - 1];
        if ( dataPoint == null ) continue;
        var fill = dataPoint.GetFill();
        PointF[] crossings;
        var crosses = GetIntersections( topLayer, baseLayer, ix, out crossings );
        // On a normal axis a top face is filled only when the top layer is above the base at both
        // ends. On a reversed axis faces are filled only where the two front edges cross, one on
        // each side of the crossing.
        if ( !area.GetValueAxis().IsPlotOrderReversed )
        {
          if ( IsAboveAtBothEnds( topLayer, baseLayer, ix ) )
          {
            var layer = ( IList )layers[top];
            var left = ( PointF[] )layer[ix - 1];
            var right = ( PointF[] )layer[ix];
            FillFace( fill, dataPoint, new[] { left[0], left[1], right[1], right[0] }, 0.6666667f );
          }
        }
        else if ( crosses )
        {
          var layer = ( IList )layers[top];
          var edge = ( PointF[] )layer[ix - 1];
          if ( crossings[0].Y >= edge[0].Y )
          {
            var below = ( PointF[] )baseLayer[ix - 1];
            FillFace( fill, dataPoint, new[] { below[0], below[1], crossings[1], crossings[0] }, 0.6666667f );
          }
          else
            FillFace( fill, dataPoint, new[] { edge[0], edge[1], crossings[1], crossings[0] }, 0.6666667f );

          edge = ( PointF[] )layer[ix];
          if ( crossings[0].Y >= edge[0].Y )
          {
            var below = ( PointF[] )baseLayer[ix];
            FillFace( fill, dataPoint, new[] { below[0], below[1], crossings[1], crossings[0] }, 0.6666667f );
          }
          else
            FillFace( fill, dataPoint, new[] { edge[0], edge[1], crossings[1], crossings[0] }, 0.6666667f );
        }
      }

      // Caps at the last category for rotation up to 180, otherwise at the first.
      for ( var s = 1; s < layers.Count; s++ )
      {
        var dataPoint = lastPoints[s - 1];
        if ( dataPoint == null ) continue;
        var fill = dataPoint.GetFill();
        var lower = ( IList )layers[s - 1];
        var upper = ( IList )layers[s];
        PointF[] lowerEdge;
        PointF[] upperEdge;
        if ( area.Rotation <= 180 )
        {
          lowerEdge = ( PointF[] )lower[lower.Count - 1];
          upperEdge = ( PointF[] )upper[upper.Count - 1];
        }
        else
        {
          lowerEdge = ( PointF[] )lower[0];
          upperEdge = ( PointF[] )upper[0];
        }
        FillFace( fill, dataPoint, new[] { lowerEdge[0], lowerEdge[1], upperEdge[1], upperEdge[0] }, 0.5f );
      }

      for ( var s = 1; s < layers.Count; s++ )
      {
        var dataPoint = lastPoints[s - 1];
        if ( dataPoint == null ) continue;
        var fill = dataPoint.GetFill();
        var lower = ( IList )layers[s - 1];
        var upper = ( IList )layers[s];
        var size = upper.Count * 2;
        var polygon = new PointF[size];
        // Same condition as DrawRibbonFaces, but rotations above 360 fall back to the front side
        // here.
        var useBack = area.Rotation > 90 && area.Rotation != 360 && ( area.Rotation <= 270 || area.Rotation >= 360 );
        var side = useBack ? 1 : 0;
        for ( var p = 0; p < lower.Count; p++ )
        {
          var lowerPoints = ( PointF[] )lower[p];
          var upperPoints = ( PointF[] )upper[p];
          polygon[p] = lowerPoints[side];
          polygon[size - p - 1] = upperPoints[side];
        }
        var path = new GraphicsPath();
        path.AddPolygon( polygon );
        fill.FillPath( path );
        dataPoint.GetBorder().DrawPath( path );
      }
    }

    /// <summary>
    /// Smaller Y is higher on screen, so this checks that the upper front edge is above the lower
    /// at both categories.
    /// </summary>
    private static Boolean IsAboveAtBothEnds( IList upper, IList lower, Int32 index )
    {
      var upperStart = ( ( PointF[] )upper[index - 1] )[0];
      var upperEnd = ( ( PointF[] )upper[index] )[0];
      var lowerStart = ( ( PointF[] )lower[index - 1] )[0];
      var lowerEnd = ( ( PointF[] )lower[index] )[0];
      return upperStart.Y < lowerStart.Y && upperEnd.Y < lowerEnd.Y;
    }

    /// <summary>
    /// The return value reflects only the front crossing; when the back crossing fails, its point
    /// stays (0, 0).
    /// </summary>
    private static Boolean GetIntersections( IList upper, IList lower, Int32 index, out PointF[] crossings )
    {
      PointF front;
      var crosses = TryIntersect(
        ( ( PointF[] )upper[index - 1] )[0], ( ( PointF[] )upper[index] )[0],
        ( ( PointF[] )lower[index - 1] )[0], ( ( PointF[] )lower[index] )[0], out front );
      PointF back;
      TryIntersect(
        ( ( PointF[] )upper[index - 1] )[1], ( ( PointF[] )upper[index] )[1],
        ( ( PointF[] )lower[index - 1] )[1], ( ( PointF[] )lower[index] )[1], out back );
      crossings = new[] { front, back };
      return crosses;
    }
  }
}
