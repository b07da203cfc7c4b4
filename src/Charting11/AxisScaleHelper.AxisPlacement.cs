/*
 * Sets automatic fill, line and marker colors on chart series and their points, sets axis tick
 * lengths from label fonts, and works out where axes cross and how much of the plot rectangle axis
 * labels and titles take. Most methods return early, or skip their work, depending on what
 * Config2.FeatureFlags.atbg returns for a fixed code. ResolveTickLabelSide writes a side code (0
 * to 3) into axis.ynw. AdjustPlotRectForLabels and AdjustPlotRectForLabelsWithGap read that code
 * to pick which edge of the plot rectangle to trim, so ResolveTickLabelSide has to run before
 * them. PlaceSideElement sets the title frame size that PositionAlongAxis and CenterOnAxis read.
 * The two cross-position methods clamp CrossAt into the axis range, write it back, and map it to a
 * coordinate between start and start + length.
 */
using System;
using System.Drawing;

namespace Charting11
{
	internal partial class AxisScaleHelper
	{
		/// <summary>
		/// Gives every series in the area an automatic fill color, and each non-null point either
		/// its own palette colors or the series colors. Line colors are set only where the line or
		/// border formatting counts as automatic and the chart type is in the listed line types.
		/// Returns at once when atbg(8128) returns true.
		/// </summary>
		internal static void ApplySeriesColors(l.ChartArea area)
		{
			if (Config2.FeatureFlags.atbg(8128))
			{
				return;
			}
			bool automaticPalette = area.GetPlotArea().GetFill().Formatting == cit.TextFormatting2.Automatic;
			if (automaticPalette)
			{
				area.IsSeriesIsolated();
			}
			App.Charting4.SeriesCollection seriesList = area.GetSeriesCollection();
			for (int i = 0; i < seriesList.Count; i++)
			{
				age.ChartSeries series = seriesList.SeriesAt(i);
				// The series color index picks the palette slot for the fill and, after the shift
				// below, for the line and markers.
				int colorIndex = series.GetColorIndex();
				Stacking.ChartType type = series.Type;
				bool hasMarkers = series.IsDrawnAsLine();
				Color fillColor = area.GetPalette(series.UsesStylePalette()).GetColor(colorIndex);
				// Off the style palette the line slot is the color index plus 8. For example,
				// index 2 reads its fill from slot 2 and its line from slot 10. On the style
				// palette both use the same slot.
				int lineIndex = colorIndex;
				bool shiftIndex = !series.UsesStylePalette();
				if (shiftIndex)
				{
					lineIndex += 8;
				}
				Color lineColor = area.GetPalette(series.UsesStylePalette()).GetColor(lineIndex);
				// Markers take the line color, not the fill color.
				Color markerColor = lineColor;
				// The fill always gets its automatic color, whatever branch follows.
				series.GetFill().SetAutomaticColor(fillColor);
				bool plainPalette = series.UsesStylePalette();
				// In the UsesStylePalette branch, marker borders are black and visible marker
				// areas get the line color. The style is then set to Circle whether or not it was
				// None.
				if (plainPalette)
				{
					// A line counts as automatic when its formatting is Automatic, or when it
					// reports an automatic color and is not Manual.
					bool automaticLine = series.GetLineFormat().Formatting == cit.TextFormatting2.Automatic || (series.GetLineFormat().IsAutoColor() && series.GetLineFormat().Formatting != cit.TextFormatting2.Manual);
					if (automaticLine)
					{
						// In this branch only these six line, scatter-line and radar types take
						// the automatic line color.
						bool lineType = type == Stacking.ChartType.Line || type == Stacking.ChartType.LineStacked || type == Stacking.ChartType.LineStacked100 || type == Stacking.ChartType.ScatterLines || type == Stacking.ChartType.ScatterSmooth || type == Stacking.ChartType.Radar;
						if (lineType)
						{
							series.GetLineFormat().SetAutomaticColor(lineColor);
						}
					}
					if (hasMarkers)
					{
						bool markerVisible = series.GetMarker().MarkerStyle != nc.MarkerStyle.None;
						if (markerVisible)
						{
							series.GetMarker().GetBorder().SetAutomaticColor(Color.Black);
							series.GetMarker().GetArea().SetAutomaticColor(markerColor);
						}
						series.GetMarker().MarkerStyle = nc.MarkerStyle.Circle;
					}
				}
				else
				{
					bool automaticLine = series.GetLineFormat().Formatting == cit.TextFormatting2.Automatic || (series.GetLineFormat().IsAutoColor() && series.GetLineFormat().Formatting != cit.TextFormatting2.Manual);
					if (automaticLine)
					{
						// Off the style palette the list grows to twelve types, adding the stacked
						// and marker line variants, Scatter, ScatterSmoothMarkers and
						// RadarMarkers.
						bool lineType = type == Stacking.ChartType.Line || type == Stacking.ChartType.LineStacked100 || type == Stacking.ChartType.LineMarkersStacked100 || type == Stacking.ChartType.LineStacked || type == Stacking.ChartType.LineMarkersStacked || type == Stacking.ChartType.LineMarkers || type == Stacking.ChartType.Scatter || type == Stacking.ChartType.ScatterSmoothMarkers || type == Stacking.ChartType.ScatterLines || type == Stacking.ChartType.ScatterSmooth || type == Stacking.ChartType.Radar || type == Stacking.ChartType.RadarMarkers;
						if (lineType)
						{
							series.GetLineFormat().SetAutomaticColor(lineColor);
						}
					}
					if (hasMarkers)
					{
						// For an automatic marker the shape slot is colorIndex % 9. Remainders 3,
						// 4, 6, 7 and 8 leave the marker area as Color.Empty, and 0, 1, 2 and 5
						// fill it with the marker color. For example, index 12 gives 3, so only
						// the border is colored.
						bool automaticMarker = series.GetMarker().MarkerStyle == nc.MarkerStyle.Automatic;
						if (automaticMarker)
						{
							series.GetMarker().GetBorder().SetAutomaticColor(markerColor);
							bool filledShape = colorIndex % 9 != 3 && colorIndex % 9 != 4 && colorIndex % 9 != 6 && colorIndex % 9 != 7;
							if (filledShape)
							{
								bool notOutlineShape = colorIndex % 9 != 8;
								if (notOutlineShape)
								{
									series.GetMarker().GetArea().SetAutomaticColor(markerColor);
								}
								else
								{
									series.GetMarker().GetArea().SetAutomaticColor(Color.Empty);
								}
							}
							else
							{
								series.GetMarker().GetArea().SetAutomaticColor(Color.Empty);
							}
						}
						else
						{
							// For an explicit style, Plus, Square, Dash, DashDot and X get an
							// empty area and every other visible style is filled. A None marker
							// gets no colors.
							bool markerVisible = series.GetMarker().MarkerStyle != nc.MarkerStyle.None;
							if (markerVisible)
							{
								series.GetMarker().GetBorder().SetAutomaticColor(markerColor);
								bool filledStyle = series.GetMarker().MarkerStyle != nc.MarkerStyle.Plus && series.GetMarker().MarkerStyle != nc.MarkerStyle.Square && series.GetMarker().MarkerStyle != nc.MarkerStyle.Dash && series.GetMarker().MarkerStyle != nc.MarkerStyle.DashDot;
								if (filledStyle)
								{
									bool notCross = series.GetMarker().MarkerStyle != nc.MarkerStyle.X;
									if (notCross)
									{
										series.GetMarker().GetArea().SetAutomaticColor(markerColor);
									}
									else
									{
										series.GetMarker().GetArea().SetAutomaticColor(Color.Empty);
									}
								}
								else
								{
									series.GetMarker().GetArea().SetAutomaticColor(Color.Empty);
								}
							}
						}
						// A marker still set to Automatic is given a concrete style from
						// LegendLayout.GetMarkerStyle, using the same index as the % 9 fill rule
						// above.
						bool stillAutomatic = series.GetMarker().MarkerStyle == nc.MarkerStyle.Automatic;
						if (stillAutomatic)
						{
							series.GetMarker().MarkerStyle = cje.LegendLayout.GetMarkerStyle(series, colorIndex);
						}
					}
				}
				// For these eight types a varied color is chosen per point whenever IsColorVaried
				// is set.
				bool variesByPoint = series.Type == Stacking.ChartType.Funnel || series.Type == Stacking.ChartType.Pyramid || series.Type == Stacking.ChartType.MapRegion || series.Type == Stacking.ChartType.FilledMapSurface || series.Type == Stacking.ChartType.Pie || series.Type == Stacking.ChartType.Treemap || series.Type == Stacking.ChartType.Sunburst || series.Type == Stacking.ChartType.Histogram;
				buw.PointCollection points = series.GetPoints();
				for (int j = 0; j < points.Count; j++)
				{
					acj.DataPoint point = points.GetPoint(j);
					int pointIndex = j;
					// Null entries in the point collection are skipped and keep whatever colors
					// they had.
					bool missing = point == null;
					if (!missing)
					{
						// For any other type, a point gets its own color only when IsColorVaried
						// is set and the area holds exactly one series.
						bool ownColor = (variesByPoint && series.IsColorVaried) || (!variesByPoint && series.IsColorVaried && seriesList.Count == 1);
						if (ownColor)
						{
							// Varied points use their position j in place of the series color
							// index, with the same +8 line shift. For example, point j = 3 off the
							// style palette takes fill slot 3 and line slot 11.
							Color pointFill = area.GetPalette(series.UsesStylePalette()).GetColor(pointIndex);
							int pointLineIndex = pointIndex;
							bool shiftPointIndex = !series.UsesStylePalette();
							if (shiftPointIndex)
							{
								pointLineIndex += 8;
							}
							Color pointLine = area.GetPalette(series.UsesStylePalette()).GetColor(pointLineIndex);
							Color pointMarker = pointLine;
							point.GetFill().SetAutomaticColor(pointFill);
							bool plainPointPalette = series.UsesStylePalette();
							if (plainPointPalette)
							{
								// Point borders follow the same automatic test as the series line,
								// but are read and set through GetBorder.
								bool automaticLine = point.GetBorder().Formatting == cit.TextFormatting2.Automatic || (point.GetBorder().IsAutoColor() && point.GetBorder().Formatting != cit.TextFormatting2.Manual);
								if (automaticLine)
								{
									bool lineType = type == Stacking.ChartType.Line || type == Stacking.ChartType.LineStacked || type == Stacking.ChartType.LineStacked100 || type == Stacking.ChartType.ScatterLines || type == Stacking.ChartType.ScatterSmooth || type == Stacking.ChartType.Radar;
									if (lineType)
									{
										point.GetBorder().SetAutomaticColor(pointLine);
									}
								}
								if (hasMarkers)
								{
									bool markerVisible = point.GetMarker().MarkerStyle != nc.MarkerStyle.None;
									if (markerVisible)
									{
										point.GetMarker().GetBorder().SetAutomaticColor(Color.Black);
										point.GetMarker().GetArea().SetAutomaticColor(pointMarker);
									}
									point.GetMarker().MarkerStyle = nc.MarkerStyle.Circle;
								}
							}
							else
							{
								bool automaticLine = point.GetBorder().Formatting == cit.TextFormatting2.Automatic || (point.GetBorder().IsAutoColor() && point.GetBorder().Formatting != cit.TextFormatting2.Manual);
								if (automaticLine)
								{
									// This point-level list has fourteen types: the series-level
									// twelve plus ScatterLinesMarkers and RadarFilled.
									bool lineType = type == Stacking.ChartType.Line || type == Stacking.ChartType.LineStacked100 || type == Stacking.ChartType.LineMarkersStacked100 || type == Stacking.ChartType.LineStacked || type == Stacking.ChartType.LineMarkersStacked || type == Stacking.ChartType.LineMarkers || type == Stacking.ChartType.Scatter || type == Stacking.ChartType.ScatterLinesMarkers || type == Stacking.ChartType.ScatterLines || type == Stacking.ChartType.ScatterSmoothMarkers || type == Stacking.ChartType.ScatterSmooth || type == Stacking.ChartType.Radar || type == Stacking.ChartType.RadarFilled || type == Stacking.ChartType.RadarMarkers;
									if (lineType)
									{
										point.GetBorder().SetAutomaticColor(pointLine);
									}
								}
								if (hasMarkers)
								{
									bool automaticMarker = point.GetMarker().MarkerStyle == nc.MarkerStyle.Automatic;
									if (automaticMarker)
									{
										point.GetMarker().GetBorder().SetAutomaticColor(pointMarker);
										// The shape rule here uses pointIndex % 9, the same index
										// that chose this point's colors.
										bool filledShape = pointIndex % 9 != 3 && pointIndex % 9 != 4 && pointIndex % 9 != 6 && pointIndex % 9 != 7;
										if (filledShape)
										{
											bool notOutlineShape = pointIndex % 9 != 8;
											if (notOutlineShape)
											{
												point.GetMarker().GetArea().SetAutomaticColor(pointMarker);
											}
											else
											{
												point.GetMarker().GetArea().SetAutomaticColor(Color.Empty);
											}
										}
										else
										{
											point.GetMarker().GetArea().SetAutomaticColor(Color.Empty);
										}
									}
									else
									{
										bool markerVisible = point.GetMarker().MarkerStyle != nc.MarkerStyle.None;
										if (markerVisible)
										{
											point.GetMarker().GetBorder().SetAutomaticColor(pointMarker);
											bool filledStyle = point.GetMarker().MarkerStyle != nc.MarkerStyle.Plus && point.GetMarker().MarkerStyle != nc.MarkerStyle.Square && point.GetMarker().MarkerStyle != nc.MarkerStyle.Dash && point.GetMarker().MarkerStyle != nc.MarkerStyle.DashDot;
											if (filledStyle)
											{
												bool notCross = point.GetMarker().MarkerStyle != nc.MarkerStyle.X;
												if (notCross)
												{
													point.GetMarker().GetArea().SetAutomaticColor(pointMarker);
												}
												else
												{
													point.GetMarker().GetArea().SetAutomaticColor(Color.Empty);
												}
											}
											else
											{
												point.GetMarker().GetArea().SetAutomaticColor(Color.Empty);
											}
										}
									}
									bool stillAutomatic = point.GetMarker().MarkerStyle == nc.MarkerStyle.Automatic;
									if (stillAutomatic)
									{
										// pointIndex is passed so the style lookup sees the same
										// index as the fill rule above.
										point.GetMarker().MarkerStyle = cje.LegendLayout.GetMarkerStyle(series, pointIndex);
									}
								}
							}
						}
						else
						{
							// Points that do not vary reuse the fill, line and marker colors
							// already computed for the series.
							point.GetFill().SetAutomaticColor(fillColor);
							bool plainPointPalette = series.UsesStylePalette();
							if (plainPointPalette)
							{
								bool automaticLine = point.GetBorder().Formatting == cit.TextFormatting2.Automatic || (point.GetBorder().IsAutoColor() && point.GetBorder().Formatting != cit.TextFormatting2.Manual);
								if (automaticLine)
								{
									bool lineType = type == Stacking.ChartType.Line || type == Stacking.ChartType.LineStacked || type == Stacking.ChartType.LineStacked100 || type == Stacking.ChartType.ScatterLines || type == Stacking.ChartType.ScatterSmooth || type == Stacking.ChartType.Radar;
									if (lineType)
									{
										point.GetBorder().SetAutomaticColor(lineColor);
									}
								}
								if (hasMarkers)
								{
									bool markerVisible = point.GetMarker().MarkerStyle != nc.MarkerStyle.None;
									if (markerVisible)
									{
										point.GetMarker().GetBorder().SetAutomaticColor(Color.Black);
										point.GetMarker().GetArea().SetAutomaticColor(markerColor);
									}
									point.GetMarker().MarkerStyle = nc.MarkerStyle.Circle;
								}
							}
							else
							{
								bool automaticLine = point.GetBorder().Formatting == cit.TextFormatting2.Automatic || (point.GetBorder().IsAutoColor() && point.GetBorder().Formatting != cit.TextFormatting2.Manual);
								if (automaticLine)
								{
									bool lineType = type == Stacking.ChartType.Line || type == Stacking.ChartType.LineStacked100 || type == Stacking.ChartType.LineMarkersStacked100 || type == Stacking.ChartType.LineStacked || type == Stacking.ChartType.LineMarkersStacked || type == Stacking.ChartType.LineMarkers || type == Stacking.ChartType.Scatter || type == Stacking.ChartType.ScatterLinesMarkers || type == Stacking.ChartType.ScatterLines || type == Stacking.ChartType.ScatterSmoothMarkers || type == Stacking.ChartType.ScatterSmooth || type == Stacking.ChartType.Radar || type == Stacking.ChartType.RadarFilled || type == Stacking.ChartType.RadarMarkers;
									if (lineType)
									{
										point.GetBorder().SetAutomaticColor(lineColor);
									}
								}
								if (hasMarkers)
								{
									bool automaticMarker = point.GetMarker().MarkerStyle == nc.MarkerStyle.Automatic;
									if (automaticMarker)
									{
										point.GetMarker().GetBorder().SetAutomaticColor(markerColor);
										// This branch tests colorIndex, so every non-varied point
										// of a series follows the series shape rule.
										bool filledShape = colorIndex % 9 != 3 && colorIndex % 9 != 4 && colorIndex % 9 != 6 && colorIndex % 9 != 7;
										if (filledShape)
										{
											bool notOutlineShape = colorIndex % 9 != 8;
											if (notOutlineShape)
											{
												point.GetMarker().GetArea().SetAutomaticColor(markerColor);
											}
											else
											{
												point.GetMarker().GetArea().SetAutomaticColor(Color.Empty);
											}
										}
										else
										{
											point.GetMarker().GetArea().SetAutomaticColor(Color.Empty);
										}
									}
									else
									{
										bool markerVisible = point.GetMarker().MarkerStyle != nc.MarkerStyle.None;
										if (markerVisible)
										{
											point.GetMarker().GetBorder().SetAutomaticColor(markerColor);
											bool filledStyle = point.GetMarker().MarkerStyle != nc.MarkerStyle.Plus && point.GetMarker().MarkerStyle != nc.MarkerStyle.Square && point.GetMarker().MarkerStyle != nc.MarkerStyle.Dash && point.GetMarker().MarkerStyle != nc.MarkerStyle.DashDot;
											if (filledStyle)
											{
												bool notCross = point.GetMarker().MarkerStyle != nc.MarkerStyle.X;
												if (notCross)
												{
													point.GetMarker().GetArea().SetAutomaticColor(markerColor);
												}
												else
												{
													point.GetMarker().GetArea().SetAutomaticColor(Color.Empty);
												}
											}
											else
											{
												point.GetMarker().GetArea().SetAutomaticColor(Color.Empty);
											}
										}
									}
									bool stillAutomatic = point.GetMarker().MarkerStyle == nc.MarkerStyle.Automatic;
									if (stillAutomatic)
									{
										point.GetMarker().MarkerStyle = cje.LegendLayout.GetMarkerStyle(series, colorIndex);
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Sets major and minor tick lengths on the primary and secondary category and value axes
		/// and on the series axis, each from its own tick label font.
		/// </summary>
		internal static void UpdateAllLabelIntervals(l.ChartArea area)
		{
			AxisScaleHelper.UpdateLabelInterval(area.GetPrimaryCategoryAxis());
			AxisScaleHelper.UpdateLabelInterval(area.GetPrimaryValueAxis());
			AxisScaleHelper.UpdateLabelInterval(area.GetSecondaryCategoryAxis());
			AxisScaleHelper.UpdateLabelInterval(area.GetSecondaryValueAxis());
			AxisScaleHelper.UpdateLabelInterval(area.GetSeriesAxis());
		}

		private static void UpdateLabelInterval(bgq.Axis axis)
		{
			ckl.LabelStyle labelStyle = axis.GetTickLabelStyle();
			// Major length is ((int)fontSize - 1) / 3 + 1 with integer division. A 10.5 pt font
			// truncates to 10 and gives 4; 14 pt gives 5.
			axis.SetMajorTickLength(((int)labelStyle.Font.Size - 1) / 3 + 1);
			// Minor length is 70 % of the major, rounded half up: major 4 gives (int)3.3 = 3, and
			// major 5 gives (int)4.0 = 4.
			axis.SetMinorTickLength((int)((float)axis.GetMajorTickLength() * 0.7f + 0.5f));
			// The minor length is kept strictly shorter than the major. A 2 pt font gives major 1
			// and minor (int)1.2 = 1, which drops here to 0.
			bool sameAsMajor = axis.GetMinorTickLength() == axis.GetMajorTickLength();
			if (sameAsMajor)
			{
				axis.SetMinorTickLength(axis.GetMajorTickLength() - 1);
			}
			// The floor of 1 runs after the equality step, so the 2 pt case above ends with minor
			// 1, equal to the major.
			bool belowOne = axis.GetMinorTickLength() < 1;
			if (belowOne)
			{
				axis.SetMinorTickLength(1);
			}
		}

		/// <summary>
		/// Returns true only for the fifteen listed 3D column, 3D bar, cylinder, cone and 3D area
		/// types, and false for all others.
		/// </summary>
		internal static bool IsSpecialSeriesType(Stacking.ChartType type)
		{
			switch (type)
			{
			case Stacking.ChartType.Column3DClustered:
			case Stacking.ChartType.Column3DStacked:
			case Stacking.ChartType.Column3DStacked100:
			case Stacking.ChartType.Bar3DClustered:
			case Stacking.ChartType.Bar3DStacked:
			case Stacking.ChartType.Bar3DStacked100:
			case Stacking.ChartType.CylinderColClustered:
			case Stacking.ChartType.CylinderColStacked:
			case Stacking.ChartType.CylinderColStacked100:
			case Stacking.ChartType.ConeColClustered:
			case Stacking.ChartType.ConeColStacked:
			case Stacking.ChartType.ConeColStacked100:
			case Stacking.ChartType.Area3DClustered:
			case Stacking.ChartType.Area3DStacked:
			case Stacking.ChartType.Area3DStacked100:
				break;
			default:
				return false;
			}
			return true;
		}

		/// <summary>
		/// Turns the axis title to 90 degrees when the effective orientation is vertical and the
		/// title's rotation is automatic. A title with a fixed rotation keeps it.
		/// </summary>
		private static void ApplyXAxisLabelRotation(bgq.Axis axis, bool vertical)
		{
			axis.GetChartArea();
			// For a Left or Right axis the incoming flag is inverted, so a side axis takes the
			// vertical path when the caller passes false. Every placement method below repeats
			// this flip.
			bool sideAxis = axis.GetAxisType() == aci.AxisOrientation.Left || axis.GetAxisType() == aci.AxisOrientation.Right;
			if (sideAxis)
			{
				vertical = !vertical;
			}
			if (vertical)
			{
				bool rotatable = axis.GetTitle().IsRotationAuto;
				if (rotatable)
				{
					axis.GetTitle().Rotation = 90;
				}
			}
		}

		/// <summary>
		/// Same orientation rule as ApplyXAxisLabelRotation, applied to the axis display-unit label
		/// instead of the title.
		/// </summary>
		private static void ApplyYAxisLabelRotation(bgq.Axis axis, bool vertical)
		{
			axis.GetChartArea();
			bool sideAxis = axis.GetAxisType() == aci.AxisOrientation.Left || axis.GetAxisType() == aci.AxisOrientation.Right;
			if (sideAxis)
			{
				vertical = !vertical;
			}
			if (vertical)
			{
				bool rotatable = axis.GetDisplayUnit().IsAutoRotation();
				if (rotatable)
				{
					axis.GetDisplayUnit().Rotation = 90;
				}
			}
		}

		/// <summary>
		/// Runs only when atbg(8132) returns true. Puts the axis title frame against one edge of
		/// plotRect and takes the element size plus DefaultMinorDivisions from that side of the
		/// rectangle.
		/// </summary>
		private static void PlaceSideElement(bgq.Axis axis, ref Rectangle plotRect, bool vertical, Size elementSize)
		{
			bool enabled = Config2.FeatureFlags.atbg(8132);
			if (enabled)
			{
				Size size = new Size(elementSize.Width, elementSize.Height);
				axis.GetChartArea();
				bool sideAxis = axis.GetAxisType() == aci.AxisOrientation.Left || axis.GetAxisType() == aci.AxisOrientation.Right;
				if (sideAxis)
				{
					vertical = !vertical;
				}
				if (vertical)
				{
					// When ynx is set the title goes on the left and the plot's left edge moves
					// in. For example, plotRect.X 10, width 300 and a 20-wide title give title X
					// 10, plot X 30 + DefaultMinorDivisions and width 280 - DefaultMinorDivisions.
					bool nearSide = axis.ynx;
					if (nearSide)
					{
						axis.GetTitle().GetFrameFill().yqb.X = plotRect.X;
						plotRect.X += size.Width + AxisScaleHelper.DefaultMinorDivisions;
						plotRect.Width -= size.Width + AxisScaleHelper.DefaultMinorDivisions;
					}
					else
					{
						// Otherwise the title is flush with the right edge and only the width
						// shrinks.
						axis.GetTitle().GetFrameFill().yqb.X = plotRect.Right - size.Width;
						plotRect.Width -= size.Width + AxisScaleHelper.DefaultMinorDivisions;
					}
				}
				else
				{
					bool nearSide = axis.ynx;
					// In the other orientation ynx selects the bottom edge, where only the height
					// shrinks. The alternative is the top edge, which also moves plotRect down.
					if (nearSide)
					{
						axis.GetTitle().GetFrameFill().yqb.Y = plotRect.Bottom - size.Height;
						plotRect.Height -= size.Height + AxisScaleHelper.DefaultMinorDivisions;
					}
					else
					{
						axis.GetTitle().GetFrameFill().yqb.Y = plotRect.Y;
						plotRect.Y += size.Height + AxisScaleHelper.DefaultMinorDivisions;
						plotRect.Height -= size.Height + AxisScaleHelper.DefaultMinorDivisions;
					}
				}
				// The frame size is written after the position in every enabled case, so later
				// readers of yqb.Size see elementSize.
				axis.GetTitle().GetFrameFill().yqb.Size = size;
			}
		}

		/// <summary>
		/// Skipped when atbg(8136) returns true. Puts the already-sized title frame just outside
		/// plotRect on the side ynx selects. On some paths it pulls the frame back inside the chart
		/// area with a DefaultMajorDivisions margin.
		/// </summary>
		private static void PositionAlongAxis(bgq.Axis axis, Rectangle plotRect, bool vertical)
		{
			bool disabled = Config2.FeatureFlags.atbg(8136);
			if (disabled)
			{
				return;
			}
			Size size = new Size(axis.GetTitle().GetFrameFill().yqb.Size.Width, axis.GetTitle().GetFrameFill().yqb.Size.Height);
			l.ChartArea area = axis.GetChartArea();
			bool sideAxis = axis.GetAxisType() == aci.AxisOrientation.Left || axis.GetAxisType() == aci.AxisOrientation.Right;
			if (sideAxis)
			{
				vertical = !vertical;
			}
			if (vertical)
			{
				bool nearSide = axis.ynx;
				if (nearSide)
				{
					// When imethod_0 on the frame returns false, the title sits its width plus
					// DefaultMajorDivisions left of plotRect, with no check against the area edge.
					bool fixedPlacement = !axis.GetTitle().GetFrameFill().imethod_0();
					if (fixedPlacement)
					{
						axis.GetTitle().GetFrameFill().yqb.X = plotRect.X - size.Width - AxisScaleHelper.DefaultMajorDivisions;
					}
					else
					{
						// Otherwise it sits flush left of plotRect if that leaves the margin free,
						// else at X = DefaultMajorDivisions.
						bool roomLeft = plotRect.X >= size.Width + AxisScaleHelper.DefaultMajorDivisions;
						if (roomLeft)
						{
							axis.GetTitle().GetFrameFill().yqb.X = plotRect.X - size.Width;
						}
						else
						{
							axis.GetTitle().GetFrameFill().yqb.X = AxisScaleHelper.DefaultMajorDivisions;
						}
					}
				}
				else
				{
					// Right side: when imethod_0 returns true and the space right of plotRect is
					// smaller than the title plus margin, the title is pinned that margin inside
					// the area's right edge. Otherwise it starts at plotRect.Right.
					bool noRoomRight = area.Width - plotRect.Right < size.Width + AxisScaleHelper.DefaultMajorDivisions && axis.GetTitle().GetFrameFill().imethod_0();
					if (noRoomRight)
					{
						axis.GetTitle().GetFrameFill().yqb.X = area.Width - size.Width - AxisScaleHelper.DefaultMajorDivisions;
					}
					else
					{
						axis.GetTitle().GetFrameFill().yqb.X = plotRect.Right;
					}
				}
			}
			else
			{
				bool nearSide = axis.ynx;
				if (nearSide)
				{
					// Bottom side follows the same rule, using IsOuterLayout and the area height
					// instead.
					bool noRoomBelow = area.Height - plotRect.Bottom < size.Height + AxisScaleHelper.DefaultMajorDivisions && axis.GetTitle().GetFrameFill().IsOuterLayout();
					if (noRoomBelow)
					{
						axis.GetTitle().GetFrameFill().yqb.Y = area.Height - size.Height - AxisScaleHelper.DefaultMajorDivisions;
					}
					else
					{
						axis.GetTitle().GetFrameFill().yqb.Y = plotRect.Bottom;
					}
				}
				else
				{
					// Top side: the title sits directly above plotRect, or at Y =
					// DefaultMajorDivisions when plotRect.Y leaves too little room and
					// IsOuterLayout is true.
					bool noRoomAbove = plotRect.Y < size.Height + AxisScaleHelper.DefaultMajorDivisions && axis.GetTitle().GetFrameFill().IsOuterLayout();
					if (noRoomAbove)
					{
						axis.GetTitle().GetFrameFill().yqb.Y = AxisScaleHelper.DefaultMajorDivisions;
					}
					else
					{
						axis.GetTitle().GetFrameFill().yqb.Y = plotRect.Y - size.Height;
					}
				}
			}
		}

		/// <summary>
		/// Skipped when atbg(8140) returns true. Centers the title frame along the plot area using
		/// the frame's current height or width, so the frame size must already be set.
		/// </summary>
		private static void CenterOnAxis(bgq.Axis axis, bool vertical)
		{
			bool disabled = Config2.FeatureFlags.atbg(8140);
			if (disabled)
			{
				return;
			}
			l.ChartArea area = axis.GetChartArea();
			bool sideAxis = axis.GetAxisType() == aci.AxisOrientation.Left || axis.GetAxisType() == aci.AxisOrientation.Right;
			if (sideAxis)
			{
				vertical = !vertical;
			}
			if (vertical)
			{
				// Uses integer division. Plot Y 40, plot height 300 and a 60-high frame give Y =
				// 40 + 240 / 2 = 160. A frame taller than the plot gives a Y above the plot top.
				axis.GetTitle().GetFrameFill().yqb.Y = area.GetPlotArea().yqb.Y + (area.GetPlotArea().yqb.Height - axis.GetTitle().GetFrameFill().yqb.Height) / 2;
			}
			else
			{
				axis.GetTitle().GetFrameFill().yqb.X = area.GetPlotArea().yqb.X + (area.GetPlotArea().yqb.Width - axis.GetTitle().GetFrameFill().yqb.Width) / 2;
			}
		}

		/// <summary>
		/// Clamps the axis crossing value into the axis range, stores it back in CrossAt, and
		/// returns its coordinate along a span of length pixels beginning at start.
		/// </summary>
		internal static float ComputeValueCrossPosition(bgq.Axis axis, int start, int length, bool horizontal)
		{
			bool fromMinimum = false;
			double cross = 0.0;
			double maximum = 0.0;
			double minimum;
			bool disabled = Config2.FeatureFlags.atbg(8144);
			// When atbg(8144) returns true, cross and maximum stay 0.0, minimum is the raw
			// MinValue, and the position is measured from the maximum end.
			if (disabled)
			{
				minimum = axis.MinValue;
			}
			else
			{
				// Horizontal spans measure from the minimum end unless the axis is reversed.
				// Vertical spans measure from the maximum end unless reversed, which puts larger
				// values nearer start.
				if (horizontal)
				{
					bool reversed = axis.IsPlotOrderReversed;
					if (reversed)
					{
						fromMinimum = false;
					}
					else
					{
						fromMinimum = true;
					}
				}
				else
				{
					bool reversed = axis.IsPlotOrderReversed;
					if (reversed)
					{
						fromMinimum = true;
					}
					else
					{
						fromMinimum = false;
					}
				}
				// Logarithmic axes are clamped and interpolated in ToLogValue space and go back through
				// Pow10 only when stored in CrossAt.
				cross = axis.IsLogarithmic ? ato.ChartMath.ToLogValue(axis.CrossAt) : axis.CrossAt;
				maximum = axis.IsLogarithmic ? ato.ChartMath.ToLogValue(axis.MaxValue) : axis.MaxValue;
				minimum = axis.IsLogarithmic ? ato.ChartMath.ToLogValue(axis.MinValue) : axis.MinValue;
			}
			// A MaximumValue cross type replaces CrossAt before the range clamp.
			bool crossAtMaximum = axis.CrossType == mg.AxisCrossType.MaximumValue;
			if (crossAtMaximum)
			{
				cross = maximum;
			}
			bool aboveMaximum = cross > maximum;
			if (aboveMaximum)
			{
				cross = maximum;
			}
			bool belowMinimum = cross < minimum;
			if (belowMinimum)
			{
				cross = minimum;
			}
			axis.CrossAt = (axis.IsLogarithmic ? ato.ChartMath.Pow10(cross) : cross);
			float position;
			// Example: start 50, length 200, range 0 to 100 and cross 25. Measured from the
			// minimum the result is 50 + 0.25 * 200 = 100; measured from the maximum it is 50 +
			// 0.75 * 200 = 200.
			if (!fromMinimum)
			{
				position = (float)(start + (maximum - cross) / (maximum - minimum) * length);
			}
			else
			{
				position = (float)(start + (cross - minimum) / (maximum - minimum) * length);
			}
			return position;
		}

		/// <summary>
		/// Counterpart of ComputeValueCrossPosition for a category axis. Date axes are measured in
		/// base date units, plain category axes in category slots, and charts whose first series is
		/// an XY type use the value scale. Returns 0 when the list has no series.
		/// </summary>
		internal static float ComputeCategoryCrossPosition(bgq.Axis axis, int start, int length, bool horizontal, App.Charting4.SeriesCollection seriesList)
		{
			bool fromMaximum = false;
			double cross = 0.0;
			double maximum = 0.0;
			double minimum = 0.0;
			bool disabled = Config2.FeatureFlags.atbg(8148);
			if (!disabled)
			{
				bool noSeries = seriesList.Count == 0;
				if (noSeries)
				{
					return 0f;
				}
				// The direction is the opposite of the value version: horizontal spans run from
				// the maximum end unless the axis is reversed.
				if (horizontal)
				{
					bool reversed = axis.IsPlotOrderReversed;
					if (reversed)
					{
						fromMaximum = false;
					}
					else
					{
						fromMaximum = true;
					}
				}
				else
				{
					bool reversed = axis.IsPlotOrderReversed;
					if (reversed)
					{
						fromMaximum = true;
					}
					else
					{
						fromMaximum = false;
					}
				}
				l.ChartArea area = axis.GetChartArea();
				bool dateAxis = axis.CategoryType == Categories.AxisCategoryType.Date;
				if (dateAxis)
				{
					Units.DateUnit unit = axis.BaseUnitScale;
					int maxUnit = (int)axis.MaxValue;
					int minUnit = (int)axis.MinValue;
					int unitSpan = 0;
					// On tick marks (not between categories and no data table), the span is the
					// unit count from minimum to maximum, raised to at least 1 because it is a
					// divisor below. In the other case the maximum is first advanced one base unit
					// before the span is measured.
					bool onTickMarks = !axis.AxisBetweenCategories && !area.IsDataTableShown;
					if (onTickMarks)
					{
						unitSpan = App.Charting.AxisLabelLayout.GetUnitDifference(unit, maxUnit, minUnit, axis.GetChartArea().vmethod_0());
						bool emptySpan = unitSpan == 0;
						if (emptySpan)
						{
							unitSpan = 1;
						}
					}
					else
					{
						maxUnit = App.Charting.AxisLabelLayout.AddDateUnits(unit, unit, 1, maxUnit, area.vmethod_0());
						unitSpan = App.Charting.AxisLabelLayout.GetUnitDifference(unit, maxUnit, minUnit, axis.GetChartArea().vmethod_0());
					}
					// CrossAt goes through GetPeriodStart, is clamped into the minimum and maximum
					// units, and is written back as a whole number.
					int crossUnit = App.Charting.AxisLabelLayout.GetPeriodStart(unit, (int)axis.CrossAt, area.vmethod_0());
					bool crossAtMaximum = axis.CrossType == mg.AxisCrossType.MaximumValue;
					if (crossAtMaximum)
					{
						crossUnit = maxUnit;
					}
					bool aboveMaximum = crossUnit > maxUnit;
					if (aboveMaximum)
					{
						crossUnit = maxUnit;
					}
					else
					{
						bool belowMinimum = crossUnit < minUnit;
						if (belowMinimum)
						{
							crossUnit = minUnit;
						}
					}
					axis.CrossAt = (double)crossUnit;
					// The result is the crossing's unit distance from the minimum as a fraction of
					// unitSpan. For example, 3 units into a 12-unit span with length 240 gives
					// start + 60, or start + 180 measured from the maximum.
					if (fromMaximum)
					{
						return start + length - (float)App.Charting.AxisLabelLayout.GetUnitDifference(unit, crossUnit, minUnit, axis.GetChartArea().vmethod_0()) / (float)unitSpan * length;
					}
					return start + (float)App.Charting.AxisLabelLayout.GetUnitDifference(unit, crossUnit, minUnit, axis.GetChartArea().vmethod_0()) / (float)unitSpan * length;
				}
				// Category slots run from 1 to the largest point count over all series. They gain
				// one slot when the axis sits between categories or a data table is shown, and the
				// upper bound is never below 2, so upper - lower is at least 1.
				int pointCount = AxisScaleHelper.GetMaxPointCount(seriesList.GetInnerList());
				int upper = pointCount;
				bool extraSlot = axis.AxisBetweenCategories || area.IsDataTableShown;
				if (extraSlot)
				{
					upper++;
				}
				int lower = 1;
				bool tooFew = upper <= 1;
				if (tooFew)
				{
					upper = 2;
				}
				// Example: 5 points between categories gives slots 1 to 6. CrossAt 3 then maps to
				// start + 2/5 of length, or start + 3/5 when measured from the maximum.
				cross = axis.CrossAt;
				bool crossAtUpper = axis.CrossType == mg.AxisCrossType.MaximumValue;
				if (crossAtUpper)
				{
					cross = upper;
				}
				bool aboveUpper = cross > upper;
				if (aboveUpper)
				{
					cross = upper;
				}
				else
				{
					bool belowLower = cross < lower;
					if (belowLower)
					{
						cross = lower;
					}
				}
				// When the first series is an XY type, CrossAt, MaxValue and MinValue are read as
				// values (in log space for logarithmic axes) and the shared clamp below applies.
				bool valueScale = seriesList.SeriesAt(0).IsXYType();
				if (!valueScale)
				{
					axis.CrossAt = cross;
					if (fromMaximum)
					{
						return (float)(start + (upper - cross) / (upper - lower) * length);
					}
					return (float)(start + (cross - lower) / (upper - lower) * length);
				}
				cross = (axis.IsLogarithmic ? ato.ChartMath.ToLogValue(axis.CrossAt) : axis.CrossAt);
				maximum = axis.IsLogarithmic ? ato.ChartMath.ToLogValue(axis.MaxValue) : axis.MaxValue;
				minimum = axis.IsLogarithmic ? ato.ChartMath.ToLogValue(axis.MinValue) : axis.MinValue;
				bool crossAtMaximumValue = axis.CrossType == mg.AxisCrossType.MaximumValue;
				if (crossAtMaximumValue)
				{
					cross = maximum;
				}
			}
			// Reached for XY charts and when atbg(8148) returns true. In the second case cross,
			// maximum and minimum are all still 0.0.
			bool aboveMaximumValue = cross > maximum;
			if (aboveMaximumValue)
			{
				cross = maximum;
			}
			bool belowMinimumValue = cross < minimum;
			if (belowMinimumValue)
			{
				cross = minimum;
			}
			axis.CrossAt = (axis.IsLogarithmic ? ato.ChartMath.Pow10(cross) : cross);
			if (fromMaximum)
			{
				return (float)(start + (maximum - cross) / (maximum - minimum) * length);
			}
			return (float)(start + (cross - minimum) / (maximum - minimum) * length);
		}

		/// <summary>
		/// Skipped when atbg(8152) returns true. Turns TickLabelPosition into axis.ynw: 0 for None,
		/// 1 or 2 for the two outer edges, and 3 for labels at the crossing. Positions not listed
		/// leave ynw unchanged. The first series must exist, because its type is read before the
		/// switch.
		/// </summary>
		private static void ResolveTickLabelSide(bgq.Axis axis, bgq.Axis crossAxis, App.Charting4.SeriesCollection seriesList, l.ChartArea area)
		{
			bool disabled = Config2.FeatureFlags.atbg(8152);
			if (disabled)
			{
				return;
			}
			Stacking.ChartType type = seriesList.SeriesAt(0).GetChartType();
			switch (axis.TickLabelPosition)
			{
			default:
				return;
			// NextToAxis uses 2, or 1 when the crossing axis is reversed. Low is the mirror of
			// that.
			case boz.TickLabelPosition.NextToAxis:
				axis.ynw = 2;
				if (crossAxis.IsPlotOrderReversed)
				{
					axis.ynw = 1;
				}
				break;
			case boz.TickLabelPosition.Low:
				axis.ynw = 1;
				if (crossAxis.IsPlotOrderReversed)
				{
					axis.ynw = 2;
				}
				break;
			case boz.TickLabelPosition.High:
				// High starts as 3. Crossing at the maximum moves the labels to an edge instead: 1
				// if the crossing axis is reversed, else 2.
				axis.ynw = 3;
				if (crossAxis.CrossType == mg.AxisCrossType.MaximumValue)
				{
					axis.ynw = crossAxis.IsPlotOrderReversed ? 1 : 2;
				}
				else if (crossAxis.CrossType == mg.AxisCrossType.Automatic)
				{
					// For an Automatic cross type the crossing axis's CrossAt is reset. Left and
					// Right axes, and Bottom or Top axes of category types, get 0; other Bottom or
					// Top axes get MinValue.
					bool sideAxis = crossAxis.GetAxisType() == aci.AxisOrientation.Left || crossAxis.GetAxisType() == aci.AxisOrientation.Right;
					if (sideAxis)
					{
						crossAxis.CrossAt = 0.0;
					}
					else if (crossAxis.GetAxisType() == aci.AxisOrientation.Bottom || crossAxis.GetAxisType() == aci.AxisOrientation.Top)
					{
						if (AxisScaleHelper.IsCategoryType(type))
						{
							crossAxis.CrossAt = 0.0;
						}
						else
						{
							crossAxis.CrossAt = crossAxis.MinValue;
						}
					}
				}
				if (crossAxis.CrossType == mg.AxisCrossType.CustomValue)
				{
					// A custom crossing on a non-date Bottom or Top axis, where the first series
					// is neither Bubble nor Scatter, is clamped into the same slot range
					// ComputeCategoryCrossPosition uses. Landing on slot 1 moves the labels to an
					// edge; for example, CrossAt 0.5 clamps to 1.
					bool categoryScale = crossAxis.CategoryType != Categories.AxisCategoryType.Date && (crossAxis.GetAxisType() == aci.AxisOrientation.Bottom || crossAxis.GetAxisType() == aci.AxisOrientation.Top) && seriesList.SeriesAt(0).GetChartType() != Stacking.ChartType.Bubble && seriesList.SeriesAt(0).GetChartType() != Stacking.ChartType.Scatter;
					if (categoryScale)
					{
						int pointCount = AxisScaleHelper.GetMaxPointCount(seriesList.GetInnerList());
						int upper = pointCount;
						if (crossAxis.AxisBetweenCategories || area.IsDataTableShown)
						{
							upper++;
						}
						int lower = 1;
						if (upper <= 1)
						{
							upper = 2;
						}
						double cross = crossAxis.CrossAt;
						if (cross > upper)
						{
							cross = upper;
						}
						else if (cross < lower)
						{
							cross = lower;
						}
						if (cross == lower)
						{
							axis.ynw = crossAxis.IsPlotOrderReversed ? 2 : 1;
						}
					}
					else
					{
						// On a value scale the labels move to an edge when CrossAt is at or below
						// MinValue.
						double minimum = crossAxis.MinValue;
						if (crossAxis.CrossAt <= minimum)
						{
							axis.ynw = crossAxis.IsPlotOrderReversed ? 2 : 1;
						}
					}
				}
				break;
			case boz.TickLabelPosition.None:
				axis.ynw = 0;
				return;
			}
		}

		/// <summary>
		/// Skipped when atbg(8156) returns true. Takes room for tick labels and the title from
		/// plotRect on the side axis.ynw gives, then passes the rectangle to
		/// ChartMath.ClampNegativeSize.
		/// </summary>
		private static void AdjustPlotRectForLabels(l.ChartArea area, Graphics2.RenderContext context, bgq.Axis axis, Size labelSize, Size titleSize, ref Rectangle plotRect, bool horizontal)
		{
			bool disabled = Config2.FeatureFlags.atbg(8156);
			if (disabled)
			{
				return;
			}
			if (horizontal)
			{
				// Horizontal: ynw 1 trims the bottom (height only) and 2 trims the top (Y moves
				// down). ynw 3 with a data table takes a fixed 5 pixels off the height.
				bool lowSide = axis.ynw == 1;
				if (lowSide)
				{
					plotRect.Height -= labelSize.Height;
					plotRect.Height -= titleSize.Height;
				}
				else
				{
					bool highSide = axis.ynw == 2;
					if (highSide)
					{
						plotRect.Y += labelSize.Height;
						plotRect.Height -= labelSize.Height;
						plotRect.Y += titleSize.Height;
						plotRect.Height -= titleSize.Height;
					}
					else
					{
						bool crossSideWithTable = axis.ynw == 3 && area.IsDataTableShown;
						if (crossSideWithTable)
						{
							plotRect.Height -= 5;
						}
					}
				}
			}
			else
			{
				// Vertical: ynw 1 trims the left and 2 trims the right. ynw 3 and 0 change
				// nothing.
				bool lowSide = axis.ynw == 1;
				if (lowSide)
				{
					bool noTable = !area.IsDataTableShown;
					if (noTable)
					{
						plotRect.X += labelSize.Width;
						plotRect.Width -= labelSize.Width;
						plotRect.X += titleSize.Width;
						plotRect.Width -= titleSize.Width;
					}
					else
					{
						// With a data table on the left, only the part of labels plus title wider
						// than the table header is taken. For example, 40 + 20 against a 50-wide
						// header moves X by 10.
						Size tableSize = area.GetDataTable().GetHeaderSize();
						bool widerThanTable = labelSize.Width + titleSize.Width > tableSize.Width;
						if (widerThanTable)
						{
							plotRect.X += labelSize.Width + titleSize.Width - tableSize.Width;
							plotRect.Width -= labelSize.Width + titleSize.Width - tableSize.Width;
						}
					}
				}
				else
				{
					bool highSide = axis.ynw == 2;
					if (highSide)
					{
						plotRect.Width -= labelSize.Width;
						plotRect.Width -= titleSize.Width;
					}
				}
			}
			ato.ChartMath.ClampNegativeSize(ref plotRect);
		}

		/// <summary>
		/// Runs only when atbg(8160) returns true. Uses label size plus a gap and no title, and
		/// here horizontal means the labels sit left or right while the other case is top or
		/// bottom.
		/// </summary>
		private static void AdjustPlotRectForLabelsWithGap(l.ChartArea area, Graphics2.RenderContext context, bgq.Axis axis, Size labelSize, int gap, ref Rectangle plotRect, bool horizontal)
		{
			bool enabled = Config2.FeatureFlags.atbg(8160);
			if (enabled)
			{
				if (horizontal)
				{
					bool lowSide = axis.ynw == 1;
					if (lowSide)
					{
						bool noTable = !area.IsDataTableShown;
						if (noTable)
						{
							plotRect.X += labelSize.Width + gap;
							plotRect.Width -= labelSize.Width + gap;
						}
						else
						{
							Size tableSize = area.GetDataTable().GetHeaderSize();
							bool widerThanTable = labelSize.Width + gap > tableSize.Width;
							if (widerThanTable)
							{
								plotRect.X += labelSize.Width + gap - tableSize.Width;
								plotRect.Width -= labelSize.Width + gap - tableSize.Width;
							}
						}
					}
					else
					{
						bool highSide = axis.ynw == 2;
						if (highSide)
						{
							plotRect.Width -= labelSize.Width + gap;
						}
						else
						{
							bool crossSide = axis.ynw == 3;
							if (crossSide)
							{
								// Labels at the crossing take room only where they would spill
								// past the plot edge. ShrinkRectForCrossOffset measures that on
								// the axis GetAxisOfKind returns.
								AxisScaleHelper.ShrinkRectForCrossOffset(App.Charting.AxisLabelLayout.GetAxisOfKind(axis), ref plotRect, horizontal, labelSize, gap);
							}
						}
					}
				}
				else
				{
					// With a data table, a non-date axis loses its labels and tick marks and its
					// gap is zeroed before the side checks, so none of the branches below trims
					// for it.
					if (area.IsDataTableShown && axis.CategoryType != Categories.AxisCategoryType.Date)
					{
						axis.ynw = 0;
						axis.MajorTickMark = bpl.TickMarkType.None;
						axis.MinorTickMark = bpl.TickMarkType.None;
						gap = 0;
					}
					bool lowSide = axis.ynw == 1;
					if (lowSide)
					{
						plotRect.Height -= labelSize.Height + gap;
					}
					else
					{
						bool highSide = axis.ynw == 2;
						if (highSide)
						{
							// A date axis with a data table gives up an extra
							// DefaultMinorDivisions of height on the top side. At the crossing it
							// gives up only that amount.
							bool dateWithTable = area.IsDataTableShown && axis.CategoryType == Categories.AxisCategoryType.Date;
							if (dateWithTable)
							{
								plotRect.Y += labelSize.Height + gap;
								plotRect.Height -= labelSize.Height + gap + AxisScaleHelper.DefaultMinorDivisions;
							}
							else
							{
								plotRect.Y += labelSize.Height + gap;
								plotRect.Height -= labelSize.Height + gap;
							}
						}
						else
						{
							bool crossSide = axis.ynw == 3;
							if (crossSide)
							{
								bool dateWithTable = area.IsDataTableShown && axis.CategoryType == Categories.AxisCategoryType.Date;
								if (dateWithTable)
								{
									plotRect.Height -= AxisScaleHelper.DefaultMinorDivisions;
								}
								else
								{
									AxisScaleHelper.ShrinkRectForCrossOffset(App.Charting.AxisLabelLayout.GetAxisOfKind(axis), ref plotRect, horizontal, labelSize, gap);
								}
							}
						}
					}
				}
				ato.ChartMath.ClampNegativeSize(ref plotRect);
			}
		}

		/// <summary>
		/// Pulls the plot edge in so that labels sitting at the crossing point stay inside it. The
		/// crossing lies at offset = (cross - min) / (max - min) * extent, measured from the
		/// minimum end. Any part of label size plus gap that reaches past that offset is trimmed.
		/// Logarithmic axes go through ToLogValue first, so the fraction is taken in that space.
		/// </summary>
		internal static void ShrinkRectForCrossOffset(bgq.Axis axis, ref Rectangle plotRect, bool horizontal, Size labelSize, int gap)
		{
			// Runs only when atbg(8164) returns true.
			bool enabled = Config2.FeatureFlags.atbg(8164);
			if (enabled)
			{
				Size size = new Size(labelSize.Width, labelSize.Height);
				// The gap is added to both dimensions; each orientation reads only one of them.
				size.Width += gap;
				size.Height += gap;
				// The extent is the plot height, or the plot width for a horizontal axis.
				float extent = (float)plotRect.Height;
				if (horizontal)
				{
					extent = (float)plotRect.Width;
				}
				double cross = axis.IsLogarithmic ? ato.ChartMath.ToLogValue(axis.CrossAt) : axis.CrossAt;
				double maximum = axis.IsLogarithmic ? ato.ChartMath.ToLogValue(axis.MaxValue) : axis.MaxValue;
				double minimum = axis.IsLogarithmic ? ato.ChartMath.ToLogValue(axis.MinValue) : axis.MinValue;
				bool crossAtMaximum = axis.CrossType == mg.AxisCrossType.MaximumValue;
				if (crossAtMaximum)
				{
					cross = maximum;
				}
				bool aboveMaximum = cross > maximum;
				if (aboveMaximum)
				{
					cross = maximum;
				}
				bool belowMinimum = cross < minimum;
				if (belowMinimum)
				{
					cross = minimum;
				}
				float offset = (float)((cross - minimum) / (maximum - minimum) * (double)extent);
				if (horizontal)
				{
					// Each of the two passes starts again from the original rectangle, so only the
					// second pass's trim is kept. For example, width 400, label plus gap 60 and
					// offset 40: pass one trims 20 (width 380, offset then 38), and pass two trims
					// 22, leaving X + 22 and width 378.
					int passes = 2;
					Rectangle original = new Rectangle(plotRect.X, plotRect.Y, plotRect.Width, plotRect.Height);
					while (passes > 0)
					{
						plotRect = new Rectangle(original.X, original.Y, original.Width, original.Height);
						int overlap = (int)((float)size.Width - offset);
						bool overlaps = overlap > 0;
						if (overlaps)
						{
							// On a reversed axis the overlap comes off the right edge; otherwise
							// the left edge moves in by it.
							bool reversed = axis.IsPlotOrderReversed;
							if (reversed)
							{
								plotRect.Width -= overlap;
							}
							else
							{
								plotRect.X += overlap;
								plotRect.Width -= overlap;
							}
						}
						// The offset is rescaled to the trimmed width so the next pass measures
						// the crossing in the smaller rectangle.
						offset = (float)plotRect.Width * offset / (float)original.Width;
						passes--;
					}
				}
				else
				{
					int passes = 2;
					Rectangle original = new Rectangle(plotRect.X, plotRect.Y, plotRect.Width, plotRect.Height);
					while (passes > 0)
					{
						plotRect = new Rectangle(original.X, original.Y, original.Width, original.Height);
						int overlap = (int)((float)size.Height - offset);
						bool overlaps = overlap > 0;
						if (overlaps)
						{
							// Vertical: a reversed axis loses the overlap at the top, a
							// non-reversed one at the bottom.
							bool reversed = axis.IsPlotOrderReversed;
							if (reversed)
							{
								plotRect.Y += overlap;
								plotRect.Height -= overlap;
							}
							else
							{
								plotRect.Height -= overlap;
							}
						}
						// Rescaled to the trimmed height for the next pass, as in the horizontal
						// loop.
						offset = (float)plotRect.Height * offset / (float)original.Height;
						passes--;
					}
				}
			}
		}
	}
}
