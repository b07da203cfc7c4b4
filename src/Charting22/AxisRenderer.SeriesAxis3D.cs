/*
 * Draws a chart's category axis, but only while a numbered feature flag is on and the category
 * axis is not deleted. It reads the value axis's scaled range to find how far the crossing point
 * sits from the axis base, in pixels of plot height. It then draws the axis line, lays out one
 * label box per grid-line slot between the two axis endpoints, and finishes with the tick marks.
 * Box placement depends on elevation sign, axis slope and the direction the endpoints run.
 */
using System;
using alf;
using boz;
using bpo;

namespace Charting22
{
    internal partial struct AxisRenderer
    {
        internal static void DrawCategoryAxis(Graphics2.RenderContext context, Charting18.Axis axis)
        {
            if (Config2.FeatureFlags.IsEnabled(10372))
            {
                // Returning here skips the label and tick drawing as well as the line.
                if (axis.GetScaleInfo().GetCategoryAxis().IsDeleted())
                {
                    // No need to draw it
                    return;
                }
                ChartModel2.ChartArea chartArea = axis.GetScaleInfo();
                chartArea.GetPlotBounds();
                System.Drawing.PointF[] endpoints = Charting23.ChartRenderer.GetAxisEndpoints(chartArea);
                Charting18.Axis valueAxis = chartArea.GetValueAxis();
                double max = valueAxis.GetScaledMax();
                double min = valueAxis.GetScaledMin();
                double crossAt = valueAxis.GetScaledCrossAt();
                bool crossesAtMin = false;
                // This compares the raw MinValue and CrossAt, before any scaling, and only matters
                // later for negative elevation.
                if (valueAxis.MinValue == valueAxis.CrossAt)
                {
                    crossesAtMin = true;
                }
                // Turns crossAt into a distance from the axis start. With min 0, max 100, crossAt
                // 25 and a plot height of 200, the offset is 50, or (100-25)/100*200 = 150 when
                // reversed.
                if (valueAxis.IsPlotOrderReversed)
                {
                    crossAt = max - crossAt;
                }
                else
                {
                    crossAt -= min;
                }
                // The cast truncates toward zero, so a crossing that comes to less than one pixel
                // gives 0 and no shifted line.
                int crossOffset = (int)(crossAt / (max - min) * chartArea.GetPlotBounds().GetHeight());
                if (crossOffset != 0)
                {
                    // The line is raised by the offset because screen Y grows downward.
                    axis.GetAxisLine().DrawLine(endpoints[0].X, endpoints[0].Y - (float)crossOffset, endpoints[1].X, endpoints[1].Y - (float)crossOffset);
                }
                // With non-negative elevation the base line is drawn too, so two lines can appear
                // when the offset is nonzero.
                if (chartArea.Elevation >= 0)
                {
                    axis.GetAxisLine().DrawLine(endpoints[0].X, endpoints[0].Y, endpoints[1].X, endpoints[1].Y);
                }
                // Labels follow the shifted line only when placed next to the axis; otherwise they
                // keep the base endpoints.
                if (axis.TickLabelPosition == TickLabelPosition.NextToAxis)
                {
                    endpoints[0].Y -= (float)crossOffset;
                    endpoints[1].Y -= (float)crossOffset;
                }
                chartArea.GetTextStyle();
                LabelStyle tickLabels = axis.GetTickLabels();
                chartArea.GetTextStyle().GetFont();
                float labelOffset = axis.GetTickLabels().GetOffset();
                // Angle of the axis from horizontal, in the range 0 to π/2; a vertical axis is set
                // to π/2 directly to avoid dividing by zero.
                double angle = (endpoints[1].X == endpoints[0].X) ? 1.5707963267948966 : Math.Atan((double)Math.Abs((endpoints[0].Y - endpoints[1].Y) / (endpoints[1].X - endpoints[0].X)));
                // Per-slot step along the axis. For endpoints at X 100 and 500 with 4 grid lines,
                // stepX is 100. With no grid lines the loop below never runs.
                float stepX = (float)(endpoints[1].X - endpoints[0].X) / (float)axis.gridLines.Count;
                float stepY = (float)(endpoints[1].Y - endpoints[0].Y) / (float)axis.gridLines.Count;
                for (int i = 0; i < axis.gridLines.Count; i++)
                {
                    int index = i;
                    // Reversal changes only which label is chosen; slot i is still measured from
                    // endpoints[0].
                    if (axis.IsPlotOrderReversed)
                    {
                        index = axis.gridLines.Count - 1 - i;
                    }
                    string label = "";
                    label = FormatAxisLabel(axis, axis.gridLines[index]);
                    // Spacing is tested on the label index, so with reversal the labels kept are
                    // counted from the far end.
                    if (axis.TickLabelPosition != TickLabelPosition.None && index % axis.TickLabelSpacing == 0)
                    {
                        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(0f, 0f, 0f, 0f);
                        if (chartArea.Elevation >= 0)
                        {
                            if (endpoints[0].Y == endpoints[1].Y)
                            {
                                // A negative step means the axis runs right to left, so the slot's
                                // left edge is one step further on, at i+1.
                                bounds.X = ((stepX < 0f) ? (endpoints[0].X + (float)(i + 1) * stepX) : (endpoints[0].X + (float)i * stepX));
                                bounds.Y = endpoints[0].Y + labelOffset;
                                bounds.Width = Math.Abs(stepX);
                                bounds.Height = (float)axis.layoutY;
                            }
                            else if (angle <= 0.7853981633974483)
                            {
                                // For axes at most 45° from horizontal, the box still spans one
                                // horizontal slot. Its top is the lower end of the slot's Y range.
                                bounds.X = ((stepX < 0f) ? (endpoints[0].X + (float)(i + 1) * stepX) : (endpoints[0].X + (float)i * stepX));
                                bounds.Y = ((stepY > 0f) ? (endpoints[0].Y + (float)(i + 1) * stepY) : (endpoints[0].Y + (float)i * stepY));
                                bounds.Width = Math.Abs(stepX);
                                bounds.Height = (float)axis.layoutY;
                            }
                            else
                            {
                                // For steep axes the box is layoutX wide and sits beside the axis
                                // rather than under it.
                                bounds.X = ((stepY > 0f) ? (endpoints[0].X + (float)i * stepX) : (endpoints[0].X + (float)(i + 1) * stepX));
                                // The signs of the two steps give the slant. Opposite signs or a
                                // zero step push the box right by offset·sin(angle); otherwise it
                                // moves left by that amount plus its own width.
                                if (stepX * stepY <= 0f)
                                {
                                    bounds.X += labelOffset * (float)Math.Sin(angle);
                                }
                                else
                                {
                                    bounds.X -= labelOffset * (float)Math.Sin(angle) + (float)axis.layoutX;
                                }
                                bounds.Y = ((stepY > 0f) ? (endpoints[0].Y + (float)i * stepY) : (endpoints[0].Y + (float)(i + 1) * stepY));
                                // Centers the box vertically within the slot's Y span, scaled by
                                // sin(angle).
                                bounds.Y += (Math.Abs(stepY) - (float)axis.layoutY) * (float)Math.Sin(angle) / 2f;
                                bounds.Width = (float)axis.layoutX;
                                bounds.Height = (float)axis.layoutY;
                            }
                        }
                        else if (chartArea.Elevation < 0 && !crossesAtMin && axis.TickLabelPosition == TickLabelPosition.NextToAxis)
                        {
                            // Negative elevation mirrors the placements above so labels sit above
                            // the axis. The step-sign tests are inverted to match.
                            if (endpoints[0].Y == endpoints[1].Y)
                            {
                                bounds.X = ((stepX > 0f) ? (endpoints[0].X + (float)i * stepX) : (endpoints[0].X + (float)(i + 1) * stepX));
                                bounds.Y = endpoints[0].Y - (float)axis.layoutY - labelOffset;
                                bounds.Width = Math.Abs(stepX);
                                bounds.Height = (float)axis.layoutY;
                            }
                            else if (angle <= 0.7853981633974483)
                            {
                                bounds.X = ((stepX < 0f) ? (endpoints[0].X + (float)(i + 1) * stepX) : (endpoints[0].X + (float)i * stepX));
                                bounds.Y = ((stepY < 0f) ? (endpoints[0].Y + (float)(i + 1) * stepY) : (endpoints[0].Y + (float)i * stepY));
                                // Moves the box up by its height so its bottom edge rests on the
                                // slot.
                                bounds.Y -= (float)axis.layoutY;
                                bounds.Width = Math.Abs(stepX);
                                bounds.Height = (float)axis.layoutY;
                            }
                            else
                            {
                                bounds.X = ((stepY < 0f) ? (endpoints[0].X + (float)i * stepX) : (endpoints[0].X + (float)(i + 1) * stepX));
                                if (stepX * stepY >= 0f)
                                {
                                    bounds.X += labelOffset * (float)Math.Sin(angle);
                                }
                                else
                                {
                                    bounds.X -= labelOffset * (float)Math.Sin(angle) + (float)axis.layoutX;
                                }
                                bounds.Y = ((stepY < 0f) ? (endpoints[0].Y + (float)i * stepY) : (endpoints[0].Y + (float)(i + 1) * stepY));
                                bounds.Y -= (Math.Abs(stepY) - (float)axis.layoutY) * (float)Math.Sin(angle) / 2f;
                                // As in the shallow case, the box is lifted by its height after
                                // the centering shift.
                                bounds.Y -= (float)axis.layoutY;
                                bounds.Width = (float)axis.layoutX;
                                bounds.Height = (float)axis.layoutY;
                            }
                        }
                        else
                        {
                            // For any other case the box keeps its zero origin and gets only the
                            // layout size.
                            bounds.Width = (float)axis.layoutX;
                            bounds.Height = (float)axis.layoutY;
                        }
                        // The box is rounded to whole pixels, and the text is centered both ways
                        // within it.
                        DrawRotatedText(context, System.Drawing.Rectangle.Round(bounds), label, tickLabels.Rotation, tickLabels.Font, tickLabels.FontColor, TextAlignment.Center, TextAlignment.Center);
                    }
                }
                // Tick marks receive the same crossing offset and slot count used for the labels.
                DrawTickMarks(context, axis, crossOffset, axis.gridLines.Count);
            }
        }
    }
}
