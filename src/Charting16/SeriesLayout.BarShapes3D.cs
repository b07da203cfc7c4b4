/*
 * Builds the 3D geometry for bars drawn as boxes, pyramids, cylinders or cones, and draws their
 * outlines and the faces that connect neighbouring bars. LayoutBarLabel turns the stacking totals
 * into two taper ratios and hands them to ComputeFacePoints or BuildArcPoints. BuildShapeOutline
 * sends a point to BuildBarSidePoints or BuildCircularOutline, which project corners and pass them
 * to DrawFaceOutlines or DrawPieSurface. GetBarCornerPoint is the projection that every geometry
 * method here relies on: it returns one corner of a rectangle that is rotated by the chart's
 * Rotation and tilted by its Elevation. The stacking totals come from SumPositiveAndNegative and
 * GetMaxPositiveAndNegative, and the methods keep no state between calls.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Drawing.Design;


namespace Charting16
{
	internal partial struct SeriesLayout
	{
		#region Bar values
		/// <summary>
		/// Both ratios start at 1, so Box and Cylinder always pass (1, 1). A shape with no matching
		/// case computes nothing. default_per_value2 is only read here, and only when a point's
		/// YValue is exactly 0.
		/// </summary>
		private static void LayoutBarLabel( Graphics2.RenderContext graph, DataPoints2.DataPoint value, ChartModel2.ChartArea chart, float cx, float cy, float width, float height, float depth, double minval, ref double default_per_value2 )
		{
			// Nothing is computed unless Config2.FeatureFlags.atbg(10532) returns true.
			if(!Config2.FeatureFlags.atbg(10532))return;
			SeriesModel.Series2 ser = value.GetOwner().GetSeries();
			double per_value1 = 1;
			double per_value2 = 1;
			switch( ser.BarShape )
			{
				case jv.BarShapeKind.Box:
					ComputeFacePoints( graph, value, chart, cx, cy, width, height, depth, ( float )per_value1, ( float )per_value2 );
					break;
				case jv.BarShapeKind.PyramidToPoint:
					{
						if( ser.IsStacked( ) )
						{
							// Only the first series in the collection (zero_ser) has the axis
							// offset taken from its own value. GetStackSignCase selects the
							// offset: a result of 1 uses the axis MinValue, 2 uses MaxValue, and
							// anything else leaves it at 0.
							SeriesList.SeriesCollection ser_col = chart.GetSeriesCollection( );
							ArrayList list = ser_col.GetInnerList( );
							SeriesModel.Series2 zero_ser = ( SeriesModel.Series2 )list[ 0 ];
							int zero_pos = Charting6.AxisHelper.GetStackSignCase( list );
							double offset = 0;
							if( zero_pos == 1 )
								offset = chart.ValueAxis.MinValue;
							else if( zero_pos == 2 )
								offset = chart.ValueAxis.MaxValue;

							double positive, negative;
							SumPositiveAndNegative( ser.GetOwner( ), value.GetIndex( ), out positive, out negative );
							// A zero-height point has no taper of its own, so both ratios take the
							// caller's default.
							if( value.YValue == 0 )
							{
								per_value1 = default_per_value2;
								per_value2 = default_per_value2;
							}
							else if( value.YValue > 0 )
							{
								double val = value.YValue;
								if( ser == zero_ser )
									val -= offset;
								// The positive == 0 guard avoids dividing by zero. Example with
								// positive 10, offset 0, minval 4 and val 3: per_value1 = (10 − 4)
								// / 10 = 0.6 and per_value2 = (10 − (4 − 3)) / 10 = 0.9.
								per_value1 = positive == 0 ? 1 : ( positive - minval ) / ( positive - offset );
								per_value2 = positive == 0 ? 1 : ( positive - ( minval - val ) ) / ( positive - offset );
							}
							else
							{
								double val = value.YValue;
								if( ser == zero_ser )
									val -= offset;
								// The negative sum is never above 0, so numerator and denominator
								// share a sign. Example with negative −10, minval −4 and val −3:
								// per_value1 = 0.6 and per_value2 = (−10 + 1) / −10 = 0.9.
								per_value1 = negative == 0 ? 1 : ( negative - minval ) / ( negative - offset );
								per_value2 = negative == 0 ? 1 : ( negative - ( minval - val ) ) / ( negative - offset );
							}
						}
						else if( ser.IsPercentStacked( ) )
						{
							double positive, negative;
							SumPositiveAndNegative( ser.GetOwner( ), value.GetIndex( ), out positive, out negative );
							if( value.YValue == 0 )
							{
								per_value1 = default_per_value2;
								per_value2 = default_per_value2;
							}
							else if( value.YValue > 0 )
							{
								// This is the same formula as the stacked case but with no axis
								// offset, so every series' value is used unchanged.
								per_value1 = positive == 0 ? 1 : ( positive - minval ) / positive;
								per_value2 = positive == 0 ? 1 : ( positive - ( minval - value.YValue ) ) / positive;
							}
							else
							{
								per_value1 = negative == 0 ? 1 : ( negative - minval ) / negative;
								per_value2 = negative == 0 ? 1 : ( negative - ( minval - value.YValue ) ) / negative;
							}
						}
						else
							per_value1 = 0;

						// A non-stacked PyramidToPoint reaches this call with per_value1 = 0 and
						// per_value2 = 1.
						ComputeFacePoints( graph, value, chart, cx, cy, width, height, depth, ( float )per_value1, ( float )per_value2 );
						break;
					}
				case jv.BarShapeKind.PyramidToMax:
					{
						if( ser.IsStacked( ) )
						{
							double positive, negative;
							// Stacked PyramidToMax divides by the largest positive and most
							// negative sum over all indices, instead of the sums at this point's
							// index. Bars at different indices therefore share one reference
							// total.
							GetMaxPositiveAndNegative( ser.GetOwner( ), value.GetIndex( ), out positive, out negative );
							if( value.YValue == 0 )
							{
								per_value1 = default_per_value2;
								per_value2 = default_per_value2;
							}
							else if( value.YValue > 0 )
							{
								per_value1 = positive == 0 ? 1 : ( positive - minval ) / positive;
								per_value2 = positive == 0 ? 1 : ( positive - ( minval - value.YValue ) ) / positive;
							}
							else
							{
								per_value1 = negative == 0 ? 1 : ( negative - minval ) / negative;
								per_value2 = negative == 0 ? 1 : ( negative - ( minval - value.YValue ) ) / negative;
							}
						}
						else if( ser.IsPercentStacked( ) )
						{
							double positive, negative;
							SumPositiveAndNegative( ser.GetOwner( ), value.GetIndex( ), out positive, out negative );
							if( value.YValue == 0 )
							{
								per_value1 = default_per_value2;
								per_value2 = default_per_value2;
							}
							else if( value.YValue > 0 )
							{
								per_value1 = positive == 0 ? 1 : ( positive - minval ) / positive;
								per_value2 = positive == 0 ? 1 : ( positive - ( minval - value.YValue ) ) / positive;
							}
							else
							{
								per_value1 = negative == 0 ? 1 : ( negative - minval ) / negative;
								per_value2 = negative == 0 ? 1 : ( negative - ( minval - value.YValue ) ) / negative;
							}
						}
						else
						{
							// The ratio is cast to float before being stored as a double, so it
							// carries only float precision. per_value2 stays at 1.
							per_value1 = ( float )GetRelativeValueRatio( value );
							per_value2 = 1;
						}

						ComputeFacePoints( graph, value, chart, cx, cy, width, height, depth, ( float )per_value1, ( float )per_value2 );
						break;
					}
				case jv.BarShapeKind.Cylinder:
					// Cylinder keeps both ratios at 1.
					BuildArcPoints( graph, value, chart, cx, cy, width, height, depth, ( float )per_value1, ( float )per_value2 );
					break;
				case jv.BarShapeKind.ConeToPoint:
					{
						// Stacked and percent-stacked cones both use the per-index sums. A plain
						// cone falls through to per_value1 = 0.
						if( ser.IsStacked( ) || ser.IsPercentStacked( ) )
						{
							double positive, negative;
							SumPositiveAndNegative( ser.GetOwner( ), value.GetIndex( ), out positive, out negative );
							if( value.YValue == 0 )
							{
								per_value1 = default_per_value2;
								per_value2 = default_per_value2;
							}
							else if( value.YValue > 0 )
							{
								per_value1 = positive == 0 ? 1 : ( positive - minval ) / positive;
								per_value2 = positive == 0 ? 1 : ( positive - ( minval - value.YValue ) ) / positive;
							}
							else
							{
								per_value1 = negative == 0 ? 1 : ( negative - minval ) / negative;
								per_value2 = negative == 0 ? 1 : ( negative - ( minval - value.YValue ) ) / negative;
							}
						}
						else
							per_value1 = 0;

						BuildArcPoints( graph, value, chart, cx, cy, width, height, depth, ( float )per_value1, ( float )per_value2 );
						break;
					}
				case jv.BarShapeKind.ConeToMax:
					{
						if( ser.IsStacked( ) )
						{
							double positive, negative;
							// This follows the PyramidToMax rules, but the points are built by
							// BuildArcPoints.
							GetMaxPositiveAndNegative( ser.GetOwner( ), value.GetIndex( ), out positive, out negative );
							if( value.YValue == 0 )
							{
								per_value1 = default_per_value2;
								per_value2 = default_per_value2;
							}
							else if( value.YValue > 0 )
							{
								per_value1 = positive == 0 ? 1 : ( positive - minval ) / positive;
								per_value2 = positive == 0 ? 1 : ( positive - ( minval - value.YValue ) ) / positive;
							}
							else
							{
								per_value1 = negative == 0 ? 1 : ( negative - minval ) / negative;
								per_value2 = negative == 0 ? 1 : ( negative - ( minval - value.YValue ) ) / negative;
							}
						}
						else if( ser.IsPercentStacked( ) )
						{
							double positive, negative;
							SumPositiveAndNegative( ser.GetOwner( ), value.GetIndex( ), out positive, out negative );
							if( value.YValue == 0 )
							{
								per_value1 = default_per_value2;
								per_value2 = default_per_value2;
							}
							else if( value.YValue > 0 )
							{
								per_value1 = positive == 0 ? 1 : ( positive - minval ) / positive;
								per_value2 = positive == 0 ? 1 : ( positive - ( minval - value.YValue ) ) / positive;
							}
							else
							{
								per_value1 = negative == 0 ? 1 : ( negative - minval ) / negative;
								per_value2 = negative == 0 ? 1 : ( negative - ( minval - value.YValue ) ) / negative;
							}
						}
						else
						{
							per_value1 = ( float )GetRelativeValueRatio( value );
							per_value2 = 1;
						}

						BuildArcPoints( graph, value, chart, cx, cy, width, height, depth, ( float )per_value1, ( float )per_value2 );
						break;
					}
				default:
					break;
			}
		} 	
		#endregion


		#region Corner points
		/// <summary>
		/// The parameter named angle is used as the Y of the rectangle's centre, and X is the
		/// middle of the axis layout. range2 = Rotation / 45 picks one of nine 45-degree sectors.
		/// tempRange is Rotation mod 90 folded into 0..45. pos selects the corner, and any value
		/// outside 0..3 throws IndexOutOfRangeException. A Rotation that gives range2 above 8 hits
		/// the default case and returns the point (0, 0).
		/// </summary>
		internal static PointF GetBarCornerPoint( ChartModel2.ChartArea chart, float angle, float depth, float width, int pos )
		{
			PointF center = new PointF( chart.GetAxisLayout( ).GetLeft( ) + chart.GetAxisLayout( ).GetWidth( ) / 2, angle );
			float newWidth, newDepth, value;
			PointF[] points = null;

			int tempRange = chart.Rotation % 90;
			// The range must be between 0 to 45 (in case of degrees reach 91,... the angle of the object won't be normal )
			if( tempRange >= 45 )
				tempRange = 90 - tempRange;

			// Example for Rotation 60: tempRange is 60, which folds to 30, and range2 = 1.
			// Rotation 360 gives range2 = 8, which is handled with sector 0.
			int range2 = chart.Rotation / 45;

			// In sectors 0, 3, 4, 7 and 8, width and depth swap roles, so the side that runs
			// across the screen changes as the chart turns.
			switch( range2 )
			{
				case 0:
				case 3:
				case 4:
				case 7:
				case 8:
					newWidth = depth;
					newDepth = width;
					break;
				default:
					newWidth = width; 
					newDepth = depth;
					break;
			}
			// The depth side is foreshortened horizontally by sin(tempRange) and vertically by
			// sin(Elevation) in tempSin. At 0 degrees, value is 0, so the depth side adds no
			// horizontal extent.
			value = ( float )System.Math.Sin( tempRange * System.Math.PI / 180 );

			float tempSin = newDepth * ( float )System.Math.Sin( chart.Elevation * System.Math.PI / 180 );
			points = new PointF[ 4 ];
			switch( range2 )
			{
				case 0:
				case 8:
					{
						// The shape is centred across its whole skewed span. Example with center.X
						// 100, newWidth 10, newDepth 4 and value 0.5: X0 = 100 − (10 + 2) / 2 =
						// 94, X1 = 104, X2 = 106, X3 = 96. Points 0 and 1 sit tempSin/2 below the
						// centre, and points 2 and 3 sit tempSin/2 above it.
						points[ 0 ].X = center.X - ( ( newWidth + newDepth * value ) / 2 );
						points[ 1 ].X = points[ 0 ].X + newWidth;
						points[ 2 ].X = points[ 1 ].X + newDepth * value;
						points[ 3 ].X = points[ 0 ].X + newDepth * value;
						points[ 0 ].Y = center.Y + tempSin / 2;
						points[ 1 ].Y = points[ 0 ].Y;
						points[ 2 ].Y = points[ 1 ].Y - tempSin;
						points[ 3 ].Y = points[ 2 ].Y;
						break;
					}
				// Sectors 1 to 3 use the same left-anchored span but assign the depth step and the
				// width step to different corner indices. Because of this, a given pos names a
				// different physical corner in each sector.
				case 1:
					{
						points[ 0 ].X = center.X - ( ( newWidth + newDepth * value ) / 2 );
						points[ 1 ].X = points[ 0 ].X + newDepth * value;
						points[ 2 ].X = points[ 1 ].X + newWidth;
						points[ 3 ].X = points[ 0 ].X + newWidth;
						points[ 0 ].Y = center.Y - tempSin / 2;
						points[ 1 ].Y = points[ 0 ].Y + tempSin;
						points[ 2 ].Y = points[ 1 ].Y;
						points[ 3 ].Y = points[ 0 ].Y;
						break;
					}
				case 2:
					{
						points[ 1 ].X = center.X - ( ( newWidth + newDepth * value ) / 2 );
						points[ 0 ].X = points[ 1 ].X + newDepth * value;
						points[ 2 ].X = points[ 1 ].X + newWidth;
						points[ 3 ].X = points[ 0 ].X + newWidth;
						points[ 0 ].Y = center.Y - tempSin / 2;
						points[ 1 ].Y = points[ 0 ].Y + tempSin;
						points[ 2 ].Y = points[ 1 ].Y;
						points[ 3 ].Y = points[ 0 ].Y;
						break;
					}
				case 3:
					{
						points[ 1 ].X = center.X - ( ( newWidth + newDepth * value ) / 2 );
						points[ 0 ].X = points[ 1 ].X + newWidth;
						points[ 2 ].X = points[ 1 ].X + newDepth * value;
						points[ 3 ].X = points[ 2 ].X + newWidth;
						points[ 0 ].Y = center.Y - tempSin / 2;
						points[ 1 ].Y = points[ 0 ].Y;
						points[ 2 ].Y = points[ 1 ].Y + tempSin;
						points[ 3 ].Y = points[ 2 ].Y;
						break;
					}
				case 4:
					{
						// Sectors 4 to 7 mirror the left-side cases: they anchor at the right end
						// of the span and subtract the width and depth steps.
						points[ 0 ].X = center.X + ( newWidth + newDepth * value ) / 2;
						points[ 1 ].X = points[ 0 ].X - newWidth;
						points[ 2 ].X = points[ 1 ].X - newDepth * value;
						points[ 3 ].X = points[ 2 ].X + newWidth;
						points[ 0 ].Y = center.Y - tempSin / 2;
						points[ 1 ].Y = points[ 0 ].Y;
						points[ 2 ].Y = points[ 1 ].Y + tempSin;
						points[ 3 ].Y = points[ 2 ].Y;
						break;
					}
				case 5:
					{
						points[ 0 ].X = center.X + ( newWidth + newDepth * value ) / 2;
						points[ 1 ].X = points[ 0 ].X - newDepth * value;
						points[ 2 ].X = points[ 1 ].X - newWidth;
						points[ 3 ].X = points[ 0 ].X - newWidth;
						points[ 0 ].Y = center.Y + tempSin / 2;
						points[ 1 ].Y = points[ 0 ].Y - tempSin;
						points[ 2 ].Y = points[ 1 ].Y;
						points[ 3 ].Y = points[ 0 ].Y;
						break;
					}
				case 6:
					{
						points[ 1 ].X = center.X + ( newWidth + newDepth * value ) / 2;
						points[ 0 ].X = points[ 1 ].X - newDepth * value;
						points[ 2 ].X = points[ 1 ].X - newWidth;
						points[ 3 ].X = points[ 0 ].X - newWidth;
						points[ 0 ].Y = center.Y + tempSin / 2;
						points[ 1 ].Y = points[ 0 ].Y - tempSin;
						points[ 2 ].Y = points[ 1 ].Y;
						points[ 3 ].Y = points[ 0 ].Y;
						break;
					}
				case 7:
					{
						points[ 1 ].X = center.X + ( newWidth + newDepth * value ) / 2;
						points[ 0 ].X = points[ 1 ].X - newWidth;
						points[ 2 ].X = points[ 1 ].X - newDepth * value;
						points[ 3 ].X = points[ 2 ].X - newWidth;
						points[ 0 ].Y = center.Y + tempSin / 2;
						points[ 1 ].Y = points[ 0 ].Y;
						points[ 2 ].Y = points[ 1 ].Y - tempSin;
						points[ 3 ].Y = points[ 2 ].Y;
						break;
					}
				default:
					break;
			}

			return points[ pos ];
		} 	
		#endregion


		#region Ring segment
		/// <summary>
		/// This returns two projected points at height cy + height for slot value out of noOfPoints
		/// along the depth axis. It returns null when Config2.FeatureFlags.atbg(10540) is true.
		/// Here gapDepth is scaled from width, not from depth.
		/// </summary>
		internal static PointF[] GetRingSegmentPoints( Graphics2.RenderContext graph, ChartModel2.ChartArea chart, float cy, float height, float depth, float width, int value, int noOfPoints )
		{
			if(Config2.FeatureFlags.atbg(10540))return null;
			PointF[] points = null;
			float gapDepth = width * chart.GapDepth / 100F;
			points = new PointF[ 2 ];
			float pos0 = chart.GetAxisLayout( ).GetRight( );
			Charting18.Axis plotOrder = chart.GetSeriesAxis( );
			// Each slot gets an equal share of the layout depth, and zeroOffset is the middle
			// slot. For example, noOfPoints 4 gives zeroOffset 2.
			float gap = chart.GetAxisLayout( ).GetDepth( ) / noOfPoints;
			float zeroOffset = noOfPoints / 2F;

			// With reversed plot order, the slots are renumbered from the other end. Example: with
			// 5 points, value 2 becomes 4.
			if( plotOrder.IsPlotOrderReversed )
				value = noOfPoints + 1 - value;

			// A reversed plot order never takes this branch, so all of its slots go through the
			// second-half formulas.
			if( value <= zeroOffset && !plotOrder.IsPlotOrderReversed )
			{ // First half of the points
				// The span is doubled because GetBarCornerPoint centres its rectangle, so a corner
				// lies half the span from the centre. Example with zeroOffset 2, value 1, gap 20,
				// gapDepth 4 and width 5: tempV = (20 + 2 + 5) × 2 = 54, and the second point uses
				// 44.
				float tempV = ( ( zeroOffset - value ) * gap + ( gapDepth / 2 ) + width ) * 2;
				// tempDepth is also twice the distance from the layout's right edge, for the same
				// centring reason. Corner 0 is used on the near side of that edge, and corner 1 is
				// used beyond it.
				if( depth <= pos0 )
				{
					float tempDepth = 2 * ( pos0 - depth );
						points[ 0 ] = GetBarCornerPoint( chart, ( cy + height ), tempDepth, tempV, 0 );
						tempV -= width * 2; // Because we are in the first half of the point we must from the smallest value go to the biggest 
						
					points[ 1 ] = GetBarCornerPoint( chart, ( cy + height ), tempDepth, tempV, 0 );
				}
				else
				{
					float tempDepth = 2 * ( depth - pos0 );
						points[ 0 ] = GetBarCornerPoint( chart, ( cy + height ), tempDepth, tempV, 1 );
						tempV -= width * 2; // Because we are in the first half of the point we must from the smallest value go to the biggest 
						points[ 1 ] = GetBarCornerPoint( chart, ( cy + height ), tempDepth, tempV, 1 );
				}
			}
			else
			{  // Second half of the points
				// Slots past the middle measure outward on the other side of the centre. The span
				// grows by 2 × width for the second point, and corners 3 and 2 take the place of 0
				// and 1.
				float tempV = ( ( value - zeroOffset ) * gap - ( gapDepth / 2 ) - width ) * 2;
				if( depth <= pos0 )
				{
					float tempDepth = 2 * ( pos0 - depth );
						points[ 0 ] = GetBarCornerPoint( chart, ( cy + height ), tempDepth, tempV, 3 );
						tempV += width * 2;
						points[ 1 ] = GetBarCornerPoint( chart, ( cy + height ), tempDepth, tempV, 3 );
				}
				else
				{
					float tempDepth = 2 * ( depth - pos0 );
						points[ 0 ] = GetBarCornerPoint( chart, ( cy + height ), tempDepth, tempV, 2 );
						tempV += width * 2;
						points[ 1 ] = GetBarCornerPoint( chart, ( cy + height ), tempDepth, tempV, 2 );
				}
			}
			return points;
		}
		#endregion


		#region Outlines
		/// <summary>
		/// Box and Cylinder pass per 1, which keeps the full top. PyramidToPoint and ConeToPoint
		/// pass 0, which closes the top to a single point. Other shapes draw no outline here.
		/// </summary>
		private static void BuildShapeOutline( Graphics2.RenderContext graph, DataPoints2.DataPoint value, ChartModel2.ChartArea chart, float cx, float cy, float width, float height, float depth,
			int noOfPoints, int noOfSeries )
		{
			if(Config2.FeatureFlags.atbg(10544))return;
			SeriesModel.Series2 ser = value.GetOwner( ).GetSeries( );

			switch( ser.BarShape )
			{
				case jv.BarShapeKind.Box:
					BuildBarSidePoints( graph, value, chart, cx, cy, width, height, depth, noOfPoints, noOfSeries, 1 );
					break;
				case jv.BarShapeKind.PyramidToPoint:
					BuildBarSidePoints( graph, value, chart, cx, cy, width, height, depth, noOfPoints, noOfSeries, 0 );
					break;
				case jv.BarShapeKind.Cylinder:
					BuildCircularOutline( graph, value, chart, cx, cy, width, height, depth, noOfPoints, noOfSeries, 1 );
					break;
				case jv.BarShapeKind.ConeToPoint:
					BuildCircularOutline( graph, value, chart, cx, cy, width, height, depth, noOfPoints, noOfSeries, .0f );
					break;
			}
		} 

		/// <summary>
		/// Fills eight points. Points 0 to 3 are the face at the base height range and carry no cy
		/// offset. Points 4 to 7 are the face scaled by per, with cy added to each Y. noOfPoints is
		/// used as this series' slot among noOfSeries.
		/// </summary>
		private static void BuildBarSidePoints( Graphics2.RenderContext graph, DataPoints2.DataPoint value, ChartModel2.ChartArea chart, float cx, float cy, float width, float height, float depth,
			int noOfPoints, int noOfSeries, float per )
		{
			if(Config2.FeatureFlags.atbg(10548))return;
			float gapDepth = depth * chart.GapDepth / 100F;
			PointF[] points = new PointF[ 8 ];
			float pos0 = chart.GetAxisLayout( ).GetRight( );
			Charting18.Axis plotOrder = chart.GetSeriesAxis( );

			float tempHeight1 = width;
			// tempHeight2 is centred within the bar's height. Example with width 10, height 20 and
			// per 0: it starts at 20 and gains nothing on the second pass, so all four upper
			// points share one height.
			float tempHeight2 = width + height * ( 1 - per ) / 2;

			float gap = chart.GetAxisLayout( ).GetDepth( ) / noOfSeries;
			float zeroOffset = noOfSeries / 2F;

			if( plotOrder.IsPlotOrderReversed )
				noOfPoints = noOfSeries + 1 - noOfPoints;

			bool reverse = false;

			// Slots in the first half, when the plot order is not reversed, extend outward in the
			// negative direction. For those slots tempV is negated, the steps are subtracted, and
			// corners 0 and 1 replace 3 and 2.
			if( noOfPoints <= zeroOffset && !plotOrder.IsPlotOrderReversed )
				reverse = true;

			float tempV = ( ( noOfPoints - zeroOffset ) * gap - gapDepth / 2 - depth ) * 2;

			int c = 0, d = 0;
			if( reverse )
			{
				tempV = -tempV;
				c = 0;
				d = 1;
			}
			else
			{
				c = 3;
				d = 2;
			}

			int addRow = 3;
			PointF tempPt = PointF.Empty;

			// Pass j = 0 writes points 0, 3, 4 and 7. Pass j = 1 writes points 1, 2, 5 and 6,
			// because addRow drops from 3 to 1. The two passes together close both quadrilaterals.
			for( int j = 0; j < 2; j++ )
			{
				float tempDepth;
				if( tempHeight1 <= pos0 )
				{
					tempDepth = 2 * ( pos0 - tempHeight1 );
					points[ j ]=GetBarCornerPoint( chart, cx, tempDepth, tempV, c );
					if( reverse )
						tempV -= depth * 2;
					else
						tempV += depth * 2;
					points[ j + addRow ]=GetBarCornerPoint(chart, cx, tempDepth, tempV, c);
				}
				else
				{
					tempDepth = 2 * ( tempHeight1 - pos0 );
					points[ j ]=GetBarCornerPoint( chart, cx, tempDepth, tempV, d );
					if( reverse )
						tempV -= depth * 2;
					else
						tempV += depth * 2;
					points[ j + addRow ]=GetBarCornerPoint(chart, cx, tempDepth, tempV, d);
				}

				// The span was advanced by one step for the lower pair, so it is reset before the
				// scaled pair is built from the same start.
				tempV = ( ( noOfPoints - zeroOffset ) * gap - gapDepth / 2 - depth ) * 2;
				if( reverse )
					tempV = -tempV;

				if( tempHeight2 <= pos0 )
				{
					tempDepth = 2 * ( pos0 - tempHeight2 );
					// AdjustGapOffset moves the start inward by depth × (1 − per), which is the
					// middle of the 2 × depth span when per is 0.
					tempPt = GetBarCornerPoint( chart, cx, tempDepth, AdjustGapOffset( tempV, reverse, depth, per ), c );
					points[ j + 4 ].X = tempPt.X;
					points[ j + 4 ].Y = tempPt.Y + cy;
					// Only a full-size face steps to the far edge. When per is 0, both upper
					// points share one offset, and the face shrinks to an apex.
					if( per == 1 )
					{
						if( reverse )
							tempV -= depth * 2;
						else
							tempV += depth * 2;
					}
					tempPt = GetBarCornerPoint(chart, cx, tempDepth, AdjustGapOffset(tempV, reverse, depth, per), c);
					points[ j + addRow + 4 ].X = tempPt.X;
					points[ j + addRow + 4 ].Y = tempPt.Y + cy;
				}
				else
				{
					tempDepth = 2 * ( tempHeight2 - pos0 );
					tempPt = GetBarCornerPoint( chart, cx, tempDepth, AdjustGapOffset( tempV, reverse, depth, per ), d );
					points[ j + 4 ].X = tempPt.X;
					points[ j + 4 ].Y = tempPt.Y + cy;
					if( per == 1 )
					{
						if( reverse )
							tempV -= depth * 2;
						else
							tempV += depth * 2;
					}
					tempPt = GetBarCornerPoint(chart, cx, tempDepth, AdjustGapOffset(tempV, reverse, depth, per), d);
					points[ j + addRow + 4 ].X = tempPt.X;
					points[ j + addRow + 4 ].Y = tempPt.Y + cy;
				}
				addRow = 1;
				tempHeight1 += height; // Start pos
				tempHeight2 += height * per; // End pos
					
				tempV = ( ( noOfPoints - zeroOffset ) * gap - gapDepth / 2 - depth ) * 2;
				if( reverse )
					tempV = -tempV;
			}
			DrawFaceOutlines( graph, chart, value, points, cy );
		} 

		/// <summary>
		/// Samples a half circle from 0 to 180 degrees and mirrors each sample to key 360 − i,
		/// giving 361 keyed points for the base ring in dict. It also builds a second ring in
		/// dict2, scaled by per and shifted by cy. Both rings go to DrawPieSurface.
		/// </summary>
		private static void BuildCircularOutline( Graphics2.RenderContext graph, DataPoints2.DataPoint value, ChartModel2.ChartArea chart, float cx, float cy, float width, float height,
			float depth, int noOfPoints, int noOfSeries, float per )
		{
			if(Config2.FeatureFlags.atbg(10552))return;
			float pos0 = chart.GetAxisLayout( ).GetRight( );

			Hashtable dict = new Hashtable( );
			Hashtable dict2 = new Hashtable( );
			float tempHeight1 = width + ( height / 2 );
			float gapDepth = depth * chart.GapDepth / 100F;
			Charting18.Axis plotOrder = chart.GetSeriesAxis( );

			float gap = chart.GetAxisLayout( ).GetDepth( ) / noOfSeries;
			float zeroOffset = noOfSeries / 2F;
			if( plotOrder.IsPlotOrderReversed )
				noOfPoints = noOfSeries + 1 - noOfPoints;

			bool reverse = false;

			if( noOfPoints <= zeroOffset && !plotOrder.IsPlotOrderReversed )
				reverse = true;

			int c, d;

			// The offset subtracts depth / 2 rather than depth, so tempV marks the centre of the
			// circle instead of its outer edge.
			float tempV = ( ( noOfPoints - zeroOffset ) * gap - gapDepth / 2 - depth / 2 ) * 2;
			if( reverse )
			{
				tempV = -tempV;
				c = 0;
				d = 1;
			}
			else
			{
				c = 3;
				d = 2;
			}

			for( int i = 0; i <= 180; i++ )
			{
				double temprad = ( i * System.Math.PI ) / 180; 
				// Along the value axis (z), the circle has diameter height and is centred at width
				// + height / 2. Across the depth axis, the sine term gives an offset of up to
				// depth.
				float y = ( float )( depth * System.Math.Sin( temprad ) );
				float z = ( float )( tempHeight1 + ( height / 2 ) * System.Math.Cos( temprad ) );

				float tempDepth;
				if( z <= pos0 )
				{
					tempDepth = 2 * ( pos0 - z );
					// At i = 0 and i = 180, the two keys coincide. Hashtable.Add throws on a
					// duplicate key, so the ContainsKey checks are required.
					if( !dict.ContainsKey( 360 - i ) )
						dict.Add( 360 - i, GetBarCornerPoint( chart, cx, tempDepth, GetAngleOffset( 360 - i, reverse, tempV, y ), c ) );
					if( !dict.ContainsKey( i ) )
						dict.Add( i, GetBarCornerPoint( chart, cx, tempDepth, GetAngleOffset( i, reverse, tempV, y ), c ) );
				}
				else
				{
					tempDepth = 2 * ( z - pos0 );
					if( !dict.ContainsKey( 360 - i ) )
						dict.Add( 360 - i, GetBarCornerPoint( chart, cx, tempDepth, GetAngleOffset( 360 - i, reverse, tempV, y ), d ) );
					if( !dict.ContainsKey( i ) )
						dict.Add( i, GetBarCornerPoint( chart, cx, tempDepth, GetAngleOffset( i, reverse, tempV, y ), d ) );
				}

				// The second ring is the first scaled by per. When per is 0, every sample lands on
				// the centre, which forms the cone's tip.
				z = ( float )( tempHeight1 + ( height / 2 ) * per * System.Math.Cos( temprad ) );
				y = ( float )( depth * per * System.Math.Sin( temprad ) );

				if( z <= pos0 )
				{
					tempDepth = 2 * ( pos0 - z );
					if( !dict2.ContainsKey( 360 - i ) )
					{
						PointF temp1 = GetBarCornerPoint( chart, cx, tempDepth, GetAngleOffset( 360 - i, reverse, tempV, y ), c );
						temp1.Y += cy;
						dict2.Add( 360 - i, temp1 );
					}
					if( !dict2.ContainsKey( i ) )
					{
						PointF temp1 = GetBarCornerPoint( chart, cx, tempDepth, GetAngleOffset( i, reverse, tempV, y ), c );
						temp1.Y += cy;
						dict2.Add( i, temp1 );
					}
				}
				else
				{
					tempDepth = 2 * ( z - pos0 );
					if( !dict2.ContainsKey( 360 - i ) )
					{
						PointF temp1 = GetBarCornerPoint( chart, cx, tempDepth, GetAngleOffset( 360 - i, reverse, tempV, y ), d );
						temp1.Y += cy;
						dict2.Add( 360 - i, temp1 );
					}
					if( !dict2.ContainsKey( i ) )
					{
						PointF temp1 = GetBarCornerPoint( chart, cx, tempDepth, GetAngleOffset( i, reverse, tempV, y ), d );
						temp1.Y += cy;
						dict2.Add( i, temp1 );
					}
				}
			}
			DrawPieSurface( graph, value, dict, dict2, cy );
		} 
		#endregion


		/// <summary>
		/// Mirrors a circle sample across tempV: angles up to 180 go to one side and the rest go to
		/// the other, and reverse swaps the sides. Example with tempV 50 and y 8, not reversed: i =
		/// 90 gives 58 and i = 270 gives 42.
		/// </summary>
		private static float GetAngleOffset( int i, bool reverse, float tempV, float y )
		{
			if( reverse )
			{
				if( i <= 180 )
					return tempV - y;
				else
					return tempV + y;
			}
			else
			{
				if( i <= 180 )
					return tempV + y;
				else
					return tempV - y;
			}
		}


		#region Gap offset
		/// <summary>
		/// Moves value outward by height × (1 − per). Example with value 40, height 6 and per 0,
		/// not reversed: the result is 46. When per is 1, value is returned unchanged.
		/// </summary>
		private static float AdjustGapOffset( float value, bool reverse, float height, float per )
		{
			if( reverse )
				value -= height * ( 1 - per );
			else
				value += height * ( 1 - per );

			return value;
		} 
		#endregion

		
		#region Connected bars
		/// <summary>
		/// Each entry in path is either null or an object[] of {DataPoint, PointF[]}. A face is
		/// drawn between each non-null entry and the non-null entry before it, using the later
		/// entry's point for fill and border. A null entry breaks the chain, because pt1 becomes
		/// null and DrawBarFace skips any face with a null side. With fewer than two entries,
		/// nothing is drawn.
		/// </summary>
		private static void DrawConnectedBars( Graphics2.RenderContext graph, ChartModel2.ChartArea chart, IList path )
		{
			if(Config2.FeatureFlags.atbg(10556))return;
			if( path.Count > 1 )
			{
				PointF[] pt1 = null;
				int text_start = 0;
				for( ; text_start < path.Count; text_start++ )
					if( path[ text_start ] != null ) break;

				// Start with the first entry that holds a value
				if( text_start < path.Count )
				{
					object[] list1 = ( object[] )path[ text_start ];
					pt1 = ( PointF[] )list1[ 1 ];
					text_start++;
				}

				for( int i = text_start; i < path.Count; i++ )
				{
					if( path[ i ] != null )
					{
						object[] list = ( object[] )path[ i ];
						DataPoints2.DataPoint value = ( DataPoints2.DataPoint )list[ 0 ];
						PointF[] pt2 = ( PointF[] )list[ 1 ];
						if( value != null )
							DrawBarFace( graph, chart, value, pt1, pt2 );
						pt1 = pt2;
					}
					else
						pt1 = null;
				}
			}
		}

		/// <summary>
		/// Fills the quadrilateral pt1[0], pt2[0], pt2[1], pt1[1]. Depending on Rotation and on
		/// which way the face leans, the brush comes from CreateBrush(path) or from
		/// CreateBrush(path, 2/3). Both arrays need at least two points.
		/// </summary>
		private static void DrawBarFace( Graphics2.RenderContext graph, ChartModel2.ChartArea chart, DataPoints2.DataPoint value, PointF[] pt1, PointF[] pt2 )
		{
			if(Config2.FeatureFlags.atbg(10560))return;
			#region Lines Colors and 3D for every Serie

			if( pt1 != null && pt2 != null && value != null )
			{
				Shading2.AreaFill shape = value.GetFill( );
				GraphicsPath path = new GraphicsPath( );
				path.AddPolygon( new PointF[ ] {pt1[ 0 ], pt2[ 0 ], pt2[ 1 ], pt1[ 1 ]} );
				path.CloseAllFigures( );
				Brush Fbrush = shape.CreateBrush( path );
				if( chart.Rotation == 0 || chart.Rotation == 360 )
				{
					if( pt2[ 1 ].Y > pt2[ 0 ].Y )
                    {
                        if (chart.Rotation == 0 || chart.Rotation == 360)
                            //Bot
                            Fbrush = shape.CreateBrush(path, ( float )( 2.0 / 3.0 ));
                        else
                            //Mid
                            Fbrush = shape.CreateBrush(path);
                    }
					else
                    {
                        if (chart.Rotation == 0 || chart.Rotation == 360)
                            //Mid
                            Fbrush = shape.CreateBrush(path);
                        else
                            //Bot
                            Fbrush = shape.CreateBrush(path, (float)(2.0 / 3.0));
                    }
				}
				else if( chart.Rotation == 180 )
				{
					if( pt2[ 1 ].Y > pt2[ 0 ].Y )
                        //Mid
                        Fbrush = shape.CreateBrush(path);
					else
                        //Bot
                        Fbrush = shape.CreateBrush(path, (float)(2.0 / 3.0));
				}
				else if( chart.Rotation == 90 || chart.Rotation == 270 )
				{
					if( pt2[ 0 ].Y > pt1[ 0 ].Y )
                        //Mid
                        Fbrush = shape.CreateBrush(path);
					else
                        //Bot
                        Fbrush = shape.CreateBrush(path, (float)(2.0 / 3.0));
				}
				else
				{
					// Horizontal or vertical edges are skipped to avoid dividing by zero, and the
					// brush created first is kept. A and B define the line through pt1[1] and
					// pt2[1] with Y negated. ay1 and y then test which side of that line pt2[0]
					// lies on.
					if( ( pt1[ 1 ].X != pt2[ 1 ].X ) && ( pt1[ 1 ].Y != pt2[ 1 ].Y ) )
					{
						float Ay = 0;
						float A = ( Ay - pt1[ 1 ].Y - ( Ay - pt2[ 1 ].Y ) ) / ( pt1[ 1 ].X - pt2[ 1 ].X );
						float B = Ay - pt2[ 1 ].Y - A * pt2[ 1 ].X;
						float ay1 = Ay - pt2[ 0 ].Y;
						float y = A * pt2[ 0 ].X + B;

						// Rotations strictly inside the two side ranges are split at 90 and 270. A
						// Rotation outside 0..360 matches neither condition and keeps the first
						// brush.
						if( ( chart.Rotation > 0 && chart.Rotation < 90 ) || ( chart.Rotation > 270 && chart.Rotation < 360 ) )
						{
							if( ay1 > y )
								Fbrush = shape.CreateBrush( path, ( float )( 2.0 / 3.0 ) );
							else
								Fbrush = shape.CreateBrush( path );
						}
						else if( chart.Rotation > 90 && chart.Rotation < 270 )
						{
							if( ay1 < y )
								Fbrush = shape.CreateBrush( path, ( float )( 2.0 / 3.0 ) );
							else
								Fbrush = shape.CreateBrush( path );
						}
					}
				}

				#region Only Front
				// The border pen is built from the same path. Each of the four edges is passed to
				// imethod_15, and both the brush and the pen are disposed after use.
				graph.FillPath( Fbrush, path );
				Pen lPen = value.GetBorder( ).CreatePen( path );
				graph.imethod_15( lPen, pt1[ 0 ], pt2[ 0 ] );
				graph.imethod_15( lPen, pt2[ 0 ], pt2[ 1 ] );
				graph.imethod_15( lPen, pt2[ 1 ], pt1[ 1 ] );
				graph.imethod_15( lPen, pt1[ 1 ], pt1[ 0 ] );
				Fbrush.Dispose( );
				lPen.Dispose( );
				#endregion
			}
			#endregion
		} 
		#endregion


		#region Label anchor
		/// <summary>
		/// Projects a label position the same way GetRingSegmentPoints does. It first shifts depth
		/// by valueAdd and pulls the span in by pos0AddHeight, both chosen by rotation sector. A
		/// sector outside 0..8 leaves both shifts at 0.
		/// </summary>
		private static PointF GetLabelAnchor( ChartModel2.ChartArea chart, float angle, float y, float depth, float height, float width, int noOfPoints, int noOfSeries, bool reverse )
		{
			int range2 = chart.Rotation / 45;
			float valueAdd = 0, pos0AddHeight = 0;

			switch( range2 )
			{
				case 1:
				case 2:
					// Example for sector 1 with height 20 and width 8: depth grows by 20, and the
					// doubled span shrinks by 8.
					valueAdd = height;
					pos0AddHeight = width / 2; break;
				case 3:
				case 4:
					valueAdd = height / 2;
					pos0AddHeight = width; break;
				case 5:
				case 6:
					valueAdd = 0;
					pos0AddHeight = width / 2; break;
				case 0:
				case 7:
				case 8:
					valueAdd = height / 2;
					pos0AddHeight = 0; break;
			}

			float pos0 = chart.GetAxisLayout( ).GetRight( );
			depth += valueAdd;
			Charting18.Axis plotOrder = chart.GetSeriesAxis( );
			float gapDepth = width * chart.GapDepth / 100F;

			float gap = chart.GetAxisLayout( ).GetDepth( ) / noOfSeries;
			float zeroOffset = noOfSeries / 2F;

			if( plotOrder.IsPlotOrderReversed )
				noOfPoints = noOfSeries + 1 - noOfPoints;

			PointF newPos;
			if( noOfPoints <= zeroOffset && !plotOrder.IsPlotOrderReversed )
			{
				float tempV = ( ( zeroOffset - noOfPoints ) * gap + gapDepth / 2 + width - pos0AddHeight ) * 2;
				if( depth <= pos0 )
				{
					float newY = 2 * ( pos0 - depth );
					newPos = GetBarCornerPoint( chart, angle + y, newY, tempV, 0 );
				}
				else
				{
					float newY = 2 * ( depth - pos0 );
					newPos = GetBarCornerPoint( chart, angle + y, newY, tempV, 1 );
				}
			}
			else
			{
				float tempV = ( ( noOfPoints - zeroOffset ) * gap - gapDepth / 2 - width + pos0AddHeight ) * 2;
				if( depth <= pos0 )
				{
					float newY = 2 * ( pos0 - depth );
					newPos = GetBarCornerPoint( chart, angle + y, newY, tempV, 3 );
				}
				else
				{
					float newY = 2 * ( depth - pos0 );
					newPos = GetBarCornerPoint( chart, angle + y, newY, tempV, 2 );
				}
			}

			// The final Y is pushed by twice the label padding plus 1. It moves up when reverse is
			// set and down otherwise.
			float tempDepth = 2 * Charting.Labels3.DataLabelRenderer.LabelPadding + 1;
			if( reverse )
				newPos.Y -= tempDepth;
			else
				newPos.Y += tempDepth;
			return newPos;
		} 
		#endregion


		#region Value ratios

		/// <summary>
		/// Returns 1 minus this point's share of the largest distance on its own side of the value
		/// axis's crossing point. The scan covers every series up to the owner's point count. The
		/// names are swapped: minvalue holds the largest distance above the crossing point, and
		/// maxvalue the largest below it.
		/// </summary>
		internal static double GetRelativeValueRatio( DataPoints2.DataPoint value )
		{
			double minvalue = 0;
			double maxvalue = 0;
			Charting18.Axis csp = value.GetChartArea().GetValueAxis();

			double pos0 = csp.GetScaledCrossAt();
			SeriesList.SeriesCollection clu = value.GetChartArea().GetSeriesCollection();
			clu.GetMaxPointCount();
			for (int i = 0; i < value.GetOwner().Count; i++)
			{
				for (int j = 0; j < clu.Count; j++)
				{
					// GetAt can return null for a series with fewer points, and such entries are
					// skipped.
					DataPoints2.DataPoint val1 = clu.GetSeriesAt(j).GetPoints().GetAt(i);
					if (val1 == null) continue;

					double y1 = val1.YValue;
					if (y1 > pos0)
					{
						if (minvalue < ( y1 - pos0))
							minvalue = (y1 - pos0);
					}
					else
					{
						if (maxvalue < (pos0 - y1))
							maxvalue = (pos0 - y1);
					}
				}
			}
			// The value is clamped to the axis range before the ratio is taken. Example with
			// crossing point 0, largest positive distance 10 and value 4: (10 − 4) / 10 = 0.6. A
			// point exactly at the crossing point takes the upper branch and gives 1. If the
			// largest distance on the point's side is 0, the result is 1.
			double val = csp.ClampToRange(value.YValue);
			if (value.YValue >= pos0)
			{
				if (minvalue != 0) return ((minvalue - (val - pos0)) / minvalue); else return 1;
			}
			else
			{
				if (maxvalue != 0) return ((maxvalue - (pos0 - val)) / maxvalue); else return 1;
			}
		} 

		/// <summary>
		/// Sums point j over every series, keeping positives and negatives apart. Zeros are ignored
		/// and negative never rises above 0. Example: 3, -2 and 5 give 8 and -2. A series without
		/// a point at j adds nothing.
		/// </summary>
		internal static void SumPositiveAndNegative( SeriesList.SeriesCollection ser, int j, out double positive, out double negative )
		{
			positive = 0;
			negative = 0;

			for( int i = 0; i < ser.Count; i++ )
			{
				SeriesModel.Series2 ser1 = ser.GetSeriesAt( i );
				// Points are read through the point collection's indexer at position j.
				DataPoints2.DataPoint point = ser1.GetPoints( )[ j ];
				if( point == null ) continue;
				double temp = point.YValue;
				if( temp > 0 ) positive += temp;
				if( temp < 0 ) negative += temp;
			}
		} 

		/// <summary>
		/// Returns the largest positive and most negative per-index sum over the GetMaxPointCount() count.
		/// Example: sums (8, -2) and (5, -6) give 8 and -6. Both start at 0, so a side with no
		/// values stays 0.
		/// </summary>
		internal static void GetMaxPositiveAndNegative( SeriesList.SeriesCollection ser, int j, out double positive, out double negative )
		{
			positive = 0;
			negative = 0;

			int ptCount = ser.GetMaxPointCount( );
			for( int i = 0; i < ptCount; i++ )
			{
				double temp = 0, temp1 = 0;
				// Each index is summed over all series, so the cost is the maximum point count
				// times the number of series.
				SumPositiveAndNegative( ser, i, out temp, out temp1 );
				if( temp > positive ) positive = temp;
				if( temp1 < negative ) negative = temp1;
			}
		} 
		#endregion

	}
}
