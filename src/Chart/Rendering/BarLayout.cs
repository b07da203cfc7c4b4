/*
 * Sizes and places the projected 3D box of a bar, column, area or line chart inside given bounds,
 * then draws the box's floor, side wall, back wall, gridlines and a shifted category axis line.
 * LayoutSeries writes X, Y, width, height and depth on the chart area's plot-area object, and
 * BuildBarPaths reads those values back to build eight corner points, so the plot area is the only
 * state the two share. Both methods fold Rotation into a 0–45 degree angle and take Rotation / 45
 * as an octant. The octant decides which plot dimension faces the viewer and how the corners are
 * ordered.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Categories;
using ChartModel2;
using Charting18;
using Charting22;
using Charting23;
using Graphics2;
using ImageFormats;
using Stacking;
using Units;

namespace Chart.Rendering {
    /// <summary>
    /// Holds no instance data; every member is static and works on the ChartArea it is given.
    /// </summary>
    internal struct BarLayout {
        /// <summary>
        /// Finds the width-to-depth ratio of the box from the category and series counts. It then
        /// computes two candidate widths, one from the horizontal fit and one from the vertical fit
        /// of the projected box. It keeps the candidate with the smaller height, so the box fits
        /// both ways, and centres it in bounds.
        /// </summary>
        internal static void LayoutSeries(ChartArea area, Rectangle bounds, bool horizontal) {
            // 3D pie charts are skipped, and their plot area is left as it was.
            if (IsPie3D(area)) return;
            // Percentages become fractions, so a GapWidth of 150 gives 1.5.
            double depthRatio = area.DepthPercent / 100d;
            double gapDepth = area.GapDepth / 100d;
            double gapWidth = area.GapWidth / 100d;
            int pointCount = area.GetSeries().GetMaxPointCount();
            int seriesCount = area.GetSeries().Count;
            // Stacked series share a single slot, so only one series width is reserved per
            // category.
            if (IsStacked(area.Type)) seriesCount = 1;

            Axis categoryAxis = area.GetCategoryAxis();
            bool onTickMarks = IsAreaOrLine3D(area.Type) && !categoryAxis.AxisBetweenCategories && !area.IsDataTableShown;
            int categoryCount;
            // A time-scale axis counts base units from MinValue to MaxValue, plus one so that both
            // ends are included.
            if (categoryAxis.CategoryType == AxisCategoryType.TimeScale)
                categoryCount = AxisRenderer.CountUnitsBetween(categoryAxis.BaseUnitScale, (int)categoryAxis.MaxValue, (int)categoryAxis.MinValue, area.IsDate1904()) + 1;
            else
                categoryCount = pointCount;
            if (onTickMarks) {
                categoryCount--;
                // A single point on tick marks would give zero intervals, so the count is kept at
                // 1 to leave the ratio nonzero.
                if (categoryCount == 0) categoryCount = 1;
            }

            // ratio is plot width divided by plot depth. For example, 4 categories, 2 series,
            // gapWidth 1.5, depth 100% and gapDepth 150% give 4*3.5/(1+1.5) = 5.6. The flat types
            // instead give 4/(2*1) = 2.
            double ratio;
            if (!IsFlatSeries(area)) ratio = categoryCount * (seriesCount + gapWidth) / (depthRatio + gapDepth * depthRatio);
            else ratio = categoryCount / (seriesCount * depthRatio);

            // elevationSin is the vertical rise per unit of receding edge. The rotation is folded
            // into 0–45 degrees, so 30 stays 30, 60 becomes 30 and 100 becomes 10.
            double elevationSin = Math.Abs(Math.Sin(area.Elevation * Math.PI / 180d));
            int angle = area.Rotation % 90;
            if (angle >= 45) angle = 90 - angle;
            double rotationSin = Math.Sin(angle * Math.PI / 180d);
            // Rotations 0–359 give octants 0–7, and 360 gives 8, which is why 8 is grouped with 0.
            int octant = area.Rotation / 45;
            var plot = area.GetPlotArea();

            // In autoscaling the box takes the aspect of bounds, and HeightPercent is not used.
            if (area.AutoScaling) {
                float heightScale = 1f;
                // Single-series 3D columns are shortened to 67% of height and 3D area charts to
                // 65%. Here the factor is applied after fitting, so the box can end up shorter
                // than bounds allows.
                if (area.GetSeries().Count == 1 && IsColumn3D(area.Type)) heightScale = 0.67f;
                if (IsArea3D(area.Type)) heightScale = 0.65f;
                double widthFit = 0d;
                double widthAlt = 0d;
                // In octants 1, 2, 5 and 6 the depth faces the viewer and the width recedes.
                // widthFit solves depth + width*rotationSin = bounds.Width, and widthAlt solves
                // height + width*elevationSin = bounds.Height.
                switch (octant) {
                case 1:
                case 2:
                case 5:
                case 6:
                    widthFit = bounds.Width / (1d / ratio + rotationSin);
                    widthAlt = bounds.Height * bounds.Width / (bounds.Width * elevationSin + bounds.Height);
                    break;
                case 0:
                case 3:
                case 4:
                case 7:
                case 8:
                    // Here the width faces the viewer and the depth (width / ratio) recedes. For
                    // horizontal bars the depth is tied to height instead, so both fits are
                    // rewritten in terms of height / ratio.
                    if (!horizontal) {
                        widthFit = bounds.Width / (1d + rotationSin / ratio);
                        widthAlt = bounds.Height * bounds.Width / (bounds.Width * elevationSin / ratio + bounds.Height);
                    } else {
                        widthFit = bounds.Width * bounds.Width / (bounds.Height * rotationSin / ratio + bounds.Width);
                        widthAlt = bounds.Width / (1d + elevationSin / ratio);
                    }
                    break;
                }
                // Example with bounds 400x300, ratio 5.6, rotation 20 and elevation 40: widthFit
                // is about 377 with height 283, and widthAlt is about 347 with height 260. The
                // smaller height wins, so the plot is 347 by 260.
                double heightFit = widthFit * bounds.Height / bounds.Width;
                double heightAlt = widthAlt * bounds.Height / bounds.Width;
                if (heightFit < heightAlt) {
                    plot.SetWidth((float)widthFit);
                    plot.SetHeight((float)heightFit);
                } else {
                    plot.SetWidth((float)widthAlt);
                    plot.SetHeight((float)heightAlt);
                }
                plot.SetHeight(plot.GetHeight() * heightScale);
                // Depth follows from the final width (or the already scaled height for horizontal
                // bars), so in the example it is 347/5.6 ≈ 62.
                plot.SetDepth(!horizontal ? (float)(plot.GetWidth() / ratio) : (float)(plot.GetHeight() / ratio));
                // Centring leaves equal slack on each side; in the example X = bounds.X + 26.5.
                plot.SetX(bounds.X + (bounds.Width - plot.GetWidth()) / 2f);
                // Y is the lower edge of the centred box, because screen Y grows downward;
                // BuildBarPaths uses this as the base.
                plot.SetY(bounds.Y + bounds.Height - (bounds.Height - plot.GetHeight()) / 2f);
                return;
            }

            // Without autoscaling, HeightPercent fixes height relative to width. The column and
            // area reductions are applied here before fitting, unlike the autoscaling branch.
            double heightRatio = area.HeightPercent / 100d;
            if (area.GetSeries().Count == 1 && IsColumn3D(area.Type)) heightRatio *= 0.67f;
            if (IsArea3D(area.Type)) heightRatio *= 0.65f;
            double width = 0d;
            double otherWidth = 0d;
            // The same fitting as above, except that height is width*heightRatio (or
            // width/heightRatio for horizontal bars) instead of the bounds aspect.
            switch (octant) {
            case 1:
            case 2:
            case 5:
            case 6:
                width = bounds.Width / (1d / ratio + rotationSin);
                // This solves width*heightRatio + width*elevationSin = bounds.Height.
                otherWidth = bounds.Height / (elevationSin + heightRatio);
                break;
            case 0:
            case 3:
            case 4:
            case 7:
            case 8:
                if (!horizontal) {
                    width = bounds.Width / (1d + rotationSin / ratio);
                    otherWidth = bounds.Height / (heightRatio + elevationSin / ratio);
                } else {
                    // For horizontal bars the depth is height/ratio = width/heightRatio/ratio,
                    // which gives width + depth*rotationSin = bounds.Width.
                    width = bounds.Width / (1d + rotationSin / ratio / heightRatio);
                    // This solves height*(1 + elevationSin/ratio) = bounds.Height with width =
                    // height*heightRatio.
                    otherWidth = bounds.Height * heightRatio / (1d + elevationSin / ratio);
                }
                break;
            }
            double height;
            double otherHeight;
            if (!horizontal) {
                height = width * heightRatio;
                otherHeight = otherWidth * heightRatio;
            } else {
                height = width / heightRatio;
                otherHeight = otherWidth / heightRatio;
            }
            // As above, the candidate with the smaller height is the one that fits both
            // dimensions.
            if (height < otherHeight) {
                plot.SetWidth((float)width);
                plot.SetHeight((float)height);
            } else {
                plot.SetWidth((float)otherWidth);
                plot.SetHeight((float)otherHeight);
            }
            plot.SetDepth(!horizontal ? (float)(plot.GetWidth() / ratio) : (float)(plot.GetHeight() / ratio));
            plot.SetX(bounds.X + (bounds.Width - plot.GetWidth()) / 2f);
            // bounds.Bottom equals bounds.Y + bounds.Height, so this matches the autoscaling
            // placement.
            plot.SetY(bounds.Bottom - (bounds.Height - plot.GetHeight()) / 2f);
        }

        /// <summary>
        /// Lists the sixteen stacked 3D bar, column, cone, cylinder and pyramid types. Stacked area
        /// types are not in the list and keep their series count.
        /// </summary>
        private static bool IsStacked(ChartType type) {
            switch (type) {
            case ChartType.Bar3DStacked:
            case ChartType.Bar3D100PercentStacked:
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
            case ChartType.PyramidStacked:
            case ChartType.Pyramid100PercentStacked:
            case ChartType.PyramidBarStacked:
            case ChartType.PyramidBar100PercentStacked:
                return true;
            default:
                return false;
            }
        }

        /// <summary>
        /// These are the types that may plot points on tick marks rather than between categories.
        /// </summary>
        private static bool IsAreaOrLine3D(ChartType type) {
            switch (type) {
            case ChartType.Area3D:
            case ChartType.Area3DStacked:
            case ChartType.Area3D100PercentStacked:
            case ChartType.Line3D:
                return true;
            default:
                return false;
            }
        }

        private static bool IsArea3D(ChartType type) {
            return type == ChartType.Area3D || type == ChartType.Area3D100PercentStacked || type == ChartType.Area3DStacked;
        }

        /// <summary>
        /// Used with a single series to shorten plain 3D column shapes.
        /// </summary>
        private static bool IsColumn3D(ChartType type) {
            return type == ChartType.Column3D || type == ChartType.ConicalColumn3D || type == ChartType.CylindricalColumn3D || type == ChartType.PyramidColumn3D;
        }

        /// <summary>
        /// Builds the box from the plot area that LayoutSeries set. It fills and outlines the floor
        /// and two walls, draws gridlines across them, and then draws the category axis line where
        /// the value axis crosses.
        /// </summary>
        internal static void BuildBarPaths(RenderContext ctx, ChartArea area, bool horizontal) {
            // When walls are hidden, the gridlines and the crossing axis line are skipped as well.
            if (IsPie3D(area) || area.GetWallSettings().IsHidden()) return;
            var plot = area.GetPlotArea();
            PointF origin = new PointF(plot.GetX(), plot.GetY());
            int angle = area.Rotation % 90;
            if (angle >= 45) angle = 90 - angle;
            int octant = area.Rotation / 45;

            // The front edge is the dimension facing the viewer and the side edge is the receding
            // one. This matches the octant grouping in LayoutSeries.
            float front;
            float side;
            switch (octant) {
            case 0:
            case 3:
            case 4:
            case 7:
            case 8:
                front = plot.GetWidth();
                side = plot.GetDepth();
                break;
            default:
                front = plot.GetDepth();
                side = plot.GetWidth();
                break;
            }
            // The receding edge is drawn skewed sideways by side*sin(angle) and raised by
            // side*sin(elevation).
            float skew = side * (float)Math.Sin(angle * Math.PI / 180d);
            float rise = side * (float)Math.Sin(area.Elevation * Math.PI / 180d);

            // Corners 0–3 are the base parallelogram, centred horizontally on the plot X and
            // vertically on the plot Y. Each octant orders them so the later face indices pick the
            // correct walls.
            PointF[] corners = new PointF[8];
            switch (octant) {
            case 1:
                corners[0].X = origin.X - (front + skew) / 2f;
                corners[1].X = corners[0].X + skew;
                corners[2].X = corners[1].X + front;
                corners[3].X = corners[0].X + front;
                corners[0].Y = origin.Y - rise / 2f;
                corners[1].Y = corners[0].Y + rise;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 2:
                corners[1].X = origin.X - (front + skew) / 2f;
                corners[0].X = corners[1].X + skew;
                corners[2].X = corners[1].X + front;
                corners[3].X = corners[0].X + front;
                corners[0].Y = origin.Y - rise / 2f;
                corners[1].Y = corners[0].Y + rise;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 3:
                corners[1].X = origin.X - (front + skew) / 2f;
                corners[0].X = corners[1].X + front;
                corners[2].X = corners[1].X + skew;
                corners[3].X = corners[2].X + front;
                corners[0].Y = origin.Y - rise / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y + rise;
                corners[3].Y = corners[2].Y;
                break;
            case 4:
                corners[0].X = origin.X + (front + skew) / 2f;
                corners[1].X = corners[0].X - front;
                corners[2].X = corners[1].X - skew;
                corners[3].X = corners[2].X + front;
                corners[0].Y = origin.Y - rise / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y + rise;
                corners[3].Y = corners[2].Y;
                break;
            case 5:
                corners[0].X = origin.X + (front + skew) / 2f;
                corners[1].X = corners[0].X - skew;
                corners[2].X = corners[1].X - front;
                corners[3].X = corners[0].X - front;
                corners[0].Y = origin.Y + rise / 2f;
                corners[1].Y = corners[0].Y - rise;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 6:
                corners[1].X = origin.X + (front + skew) / 2f;
                corners[0].X = corners[1].X - skew;
                corners[2].X = corners[1].X - front;
                corners[3].X = corners[0].X - front;
                corners[0].Y = origin.Y + rise / 2f;
                corners[1].Y = corners[0].Y - rise;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 7:
                corners[1].X = origin.X + (front + skew) / 2f;
                corners[0].X = corners[1].X - front;
                corners[2].X = corners[1].X - skew;
                corners[3].X = corners[2].X - front;
                corners[0].Y = origin.Y + rise / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y - rise;
                corners[3].Y = corners[2].Y;
                break;
            // Example with origin (200,300), front 100, skew 20 and rise 10: the corners are
            // (140,305), (240,305), (260,295) and (160,295), so the total width of 120 is centred
            // on 200.
            case 0:
            case 8:
                corners[0].X = origin.X - (front + skew) / 2f;
                corners[1].X = corners[0].X + front;
                corners[2].X = corners[1].X + skew;
                corners[3].X = corners[0].X + skew;
                corners[0].Y = origin.Y + rise / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y - rise;
                corners[3].Y = corners[2].Y;
                break;
            }
            // Corners 4–7 sit directly above 0–3 by the plot height, because Y decreases upward.
            for (int i = 0; i < 4; i++) {
                corners[i + 4].X = corners[i].X;
                corners[i + 4].Y = corners[i].Y - plot.GetHeight();
            }

            // The floor and side wall are filled with a 0.7 shading factor, while the back wall
            // uses its plain fill.
            const float shade = 0.7f;
            // For horizontal bars the box lies on its side. Face 0-3-7-4 acts as the floor, the
            // base 0-1-2-3 is the side wall, and there is no series-axis grid.
            if (horizontal) {
                // The fill allows zero elevation here, while DrawFloorOutline needs a positive
                // elevation to draw the outline.
                if (area.Elevation >= 0) {
                    GraphicsPath floor = CreateFace(corners, 0, 3, 7, 4);
                    area.GetFloor().GetFill().FillPathShaded(floor, shade);
                }
                GraphicsPath sideWall = CreateFace(corners, 0, 1, 2, 3);
                area.GetSideWall().GetFill().FillPathShaded(sideWall, shade);
                GraphicsPath backWall = CreateFace(corners, 2, 3, 7, 6);
                area.GetBackWall().GetFill().FillPath(backWall);
                // Each index pair names an edge running along the axis. Gridlines join matching
                // points on three such edges, crossing two faces.
                DrawFaceGrid(ctx, area.GetValueAxis(), corners, 0, 1, 3, 2, 7, 6);
                DrawFaceGrid(ctx, area.GetCategoryAxis(), corners, 0, 4, 3, 7, 2, 6);
                DrawWallBorders(ctx, area, corners, horizontal, backWall, sideWall);
            } else {
                if (area.Elevation > 0) {
                    GraphicsPath floor = CreateFace(corners, 0, 1, 2, 3);
                    area.GetFloor().GetFill().FillPathShaded(floor, shade);
                }
                GraphicsPath sideWall;
                GraphicsPath backWall;
                // The octant decides which two vertical faces are farthest from the viewer and so
                // become the side and back walls.
                switch (octant) {
                case 2:
                case 3:
                    sideWall = CreateFace(corners, 0, 3, 7, 4);
                    area.GetSideWall().GetFill().FillPathShaded(sideWall, shade);
                    backWall = CreateFace(corners, 0, 1, 5, 4);
                    area.GetBackWall().GetFill().FillPath(backWall);
                    DrawFaceGrid(ctx, area.GetValueAxis(), corners, 1, 5, 0, 4, 3, 7);
                    DrawFaceGrid(ctx, area.GetCategoryAxis(), corners, 3, 2, 0, 1, 4, 5);
                    DrawFaceGrid(ctx, area.GetSeriesAxis(), corners, 1, 2, 0, 3, 4, 7);
                    DrawWallBorders(ctx, area, corners, horizontal, backWall, sideWall);
                    break;
                case 4:
                case 5:
                    backWall = CreateFace(corners, 0, 1, 5, 4);
                    area.GetBackWall().GetFill().FillPath(backWall);
                    sideWall = CreateFace(corners, 1, 2, 6, 5);
                    area.GetSideWall().GetFill().FillPathShaded(sideWall, shade);
                    DrawFaceGrid(ctx, area.GetValueAxis(), corners, 0, 4, 1, 5, 2, 6);
                    DrawFaceGrid(ctx, area.GetCategoryAxis(), corners, 3, 2, 0, 1, 4, 5);
                    DrawFaceGrid(ctx, area.GetSeriesAxis(), corners, 3, 0, 2, 1, 6, 5);
                    DrawWallBorders(ctx, area, corners, horizontal, backWall, sideWall);
                    break;
                case 6:
                case 7:
                    sideWall = CreateFace(corners, 1, 2, 6, 5);
                    area.GetSideWall().GetFill().FillPathShaded(sideWall, shade);
                    backWall = CreateFace(corners, 2, 3, 7, 6);
                    area.GetBackWall().GetFill().FillPath(backWall);
                    DrawFaceGrid(ctx, area.GetValueAxis(), corners, 3, 7, 2, 6, 1, 5);
                    DrawFaceGrid(ctx, area.GetCategoryAxis(), corners, 0, 1, 3, 2, 7, 6);
                    DrawFaceGrid(ctx, area.GetSeriesAxis(), corners, 3, 0, 2, 1, 6, 5);
                    DrawWallBorders(ctx, area, corners, horizontal, backWall, sideWall);
                    break;
                case 0:
                case 1:
                case 8:
                    sideWall = CreateFace(corners, 0, 3, 7, 4);
                    area.GetSideWall().GetFill().FillPathShaded(sideWall, shade);
                    backWall = CreateFace(corners, 2, 3, 7, 6);
                    area.GetBackWall().GetFill().FillPath(backWall);
                    DrawFaceGrid(ctx, area.GetValueAxis(), corners, 0, 4, 3, 7, 2, 6);
                    DrawFaceGrid(ctx, area.GetCategoryAxis(), corners, 0, 1, 3, 2, 7, 6);
                    DrawFaceGrid(ctx, area.GetSeriesAxis(), corners, 1, 2, 0, 3, 4, 7);
                    DrawWallBorders(ctx, area, corners, horizontal, backWall, sideWall);
                    break;
                }
            }

            // A nonzero offset means the value axis is not crossed at its start. The category axis
            // line is then redrawn that many pixels in from the base corners.
            int crossOffset = GetCrossOffset(area.GetValueAxis(), horizontal);
            if (crossOffset != 0) {
                PointF[] baseCorners = ChartRenderer.GetBaseCorners(area);
                if (horizontal) {
                    // For horizontal bars the line is vertical, moved right by the offset and
                    // spanning the plot height.
                    area.GetCategoryAxis().GetAxisLine().DrawLine(baseCorners[2].X + crossOffset, baseCorners[2].Y, baseCorners[2].X + crossOffset, baseCorners[2].Y - plot.GetHeight());
                    return;
                }
                // For vertical charts the line runs along base edge 2–3, raised by the offset.
                area.GetCategoryAxis().GetAxisLine().DrawLine(baseCorners[2].X, baseCorners[2].Y - crossOffset, baseCorners[3].X, baseCorners[3].Y - crossOffset);
            }
        }

        /// <summary>
        /// Returns a closed four-point polygon made from the corners at the given indices, in the
        /// order given.
        /// </summary>
        private static GraphicsPath CreateFace(PointF[] corners, int a, int b, int c, int d) {
            GraphicsPath path = new GraphicsPath();
            path.AddPolygon(new PointF[] { corners[a], corners[b], corners[c], corners[d] });
            return path;
        }

        /// <summary>
        /// indices holds three pairs of corner indices, one edge per pair. When the plot order is
        /// reversed each pair is swapped, so the gridlines are measured from the other end.
        /// </summary>
        private static void DrawFaceGrid(RenderContext ctx, Axis axis, PointF[] corners, params int[] indices) {
            bool reversed = axis.IsPlotOrderReversed;
            PointF[] edges = new PointF[6];
            for (int i = 0; i < 6; i += 2) {
                edges[i] = corners[indices[reversed ? i + 1 : i]];
                edges[i + 1] = corners[indices[reversed ? i : i + 1]];
            }
            DrawGridLines(ctx, axis, edges);
        }

        /// <summary>
        /// The floor outline is drawn first, then the back wall and side wall borders over it.
        /// </summary>
        private static void DrawWallBorders(RenderContext ctx, ChartArea area, PointF[] corners, bool horizontal, GraphicsPath backWall, GraphicsPath sideWall) {
            DrawFloorOutline(ctx, area, corners, horizontal);
            area.GetBackWall().GetBorder().DrawPath(backWall);
            area.GetSideWall().GetBorder().DrawPath(sideWall);
        }

        /// <summary>
        /// Returns the truncated pixel distance from the axis start to CrossAt, using the plot
        /// height, or the width for horizontal bars. For example, min 0, max 100, CrossAt 25 and
        /// height 200 give 50, and reversed order gives 150.
        /// </summary>
        private static int GetCrossOffset(Axis axis, bool horizontal) {
            ChartArea area = axis.GetScaleInfo();
            // On a logarithmic axis all three values are converted with ToLogScale first, so the
            // fraction is measured in log space.
            double cross = axis.IsLogarithmic ? axis.ToLogScale(axis.CrossAt) : axis.CrossAt;
            double max = axis.IsLogarithmic ? axis.ToLogScale(axis.MaxValue) : axis.MaxValue;
            double min = axis.IsLogarithmic ? axis.ToLogScale(axis.MinValue) : axis.MinValue;
            if (!axis.IsPlotOrderReversed) cross -= min;
            else cross = max - cross;
            float length = area.GetPlotArea().GetHeight();
            if (horizontal) length = area.GetPlotArea().GetWidth();
            return (int)(cross / (max - min) * length);
        }

        /// <summary>
        /// Traces the same floor face that the fill used, but only when elevation is positive.
        /// </summary>
        private static void DrawFloorOutline(RenderContext ctx, ChartArea area, PointF[] corners, bool horizontal) {
            if (area.Elevation > 0) {
                GraphicsPath path = new GraphicsPath();
                if (horizontal) {
                    path.AddLine(corners[0], corners[3]);
                    path.AddLine(corners[3], corners[7]);
                    path.AddLine(corners[7], corners[4]);
                    path.AddLine(corners[4], corners[0]);
                } else {
                    path.AddLine(corners[0], corners[1]);
                    path.AddLine(corners[1], corners[2]);
                    path.AddLine(corners[2], corners[3]);
                    path.AddLine(corners[3], corners[0]);
                }
                area.GetFloor().GetBorder().DrawPath(path);
            }
        }

        /// <summary>
        /// Gridlines are placed by value. edges[0] to edges[1] gives the pixel step per unit, and
        /// each line runs from a point on edge 0 to edge 2 and then on to edge 4.
        /// </summary>
        private static void DrawGridLines(RenderContext ctx, Axis axis, PointF[] edges) {
            ChartArea area = axis.GetScaleInfo();
            DateUnit baseUnit = axis.BaseUnitScale;
            double max = axis.IsLogarithmic ? axis.ToLogScale(axis.MaxValue) : axis.MaxValue;
            double min = axis.IsLogarithmic ? axis.ToLogScale(axis.MinValue) : axis.MinValue;
            double majorUnit = axis.IsLogarithmic ? axis.ToLogScale(axis.MajorUnit) : axis.MajorUnit;
            double minorUnit = axis.IsLogarithmic ? axis.ToLogScale(axis.MinorUnit) : axis.MinorUnit;
            // A date axis is one whose type code is 0 and whose category type is time scale. Its
            // values are counted in base units instead of by plain subtraction.
            bool isDateAxis = (int)axis.GetAxisType() == 0 && axis.CategoryType == AxisCategoryType.TimeScale;

            double span;
            if (isDateAxis) span = AxisRenderer.CountUnitsBetween(baseUnit, (int)max, (int)min, area.IsDate1904()) + 1;
            else span = max - min;
            // Example: min 0, max 100 and an edge 200 pixels long give a step of 2 pixels per
            // unit.
            double stepX = (edges[1].X - edges[0].X) / span;
            double stepY = (edges[1].Y - edges[0].Y) / span;

            // With a major unit of 20 in that example, lines fall at offsets 0, 40, …, 200, six in
            // all, because max is included. A non-positive unit draws nothing and avoids an
            // endless loop.
            if (axis.GetMajorGridLines().IsVisible() && majorUnit > 0d) {
                double value;
                // A date axis starts one major unit past min, while a value axis starts at min
                // itself.
                if (isDateAxis) value = AxisRenderer.AddUnits(axis.BaseUnitScale, axis.MajorUnitScale, (int)majorUnit, (int)min, area.IsDate1904());
                else value = min;
                PointF first = ImageFormatHelper.ClonePoint(edges[0]);
                PointF second = ImageFormatHelper.ClonePoint(edges[2]);
                PointF third = ImageFormatHelper.ClonePoint(edges[4]);
                while (value <= max) {
                    double offset;
                    if (isDateAxis) offset = AxisRenderer.CountUnitsBetween(baseUnit, (int)value, (int)min, area.IsDate1904());
                    else offset = value - min;
                    // All three points are moved by the same offset, so each gridline stays
                    // parallel to the wall edges.
                    first.X = edges[0].X + (float)(stepX * offset);
                    first.Y = edges[0].Y + (float)(stepY * offset);
                    second.X = edges[2].X + (float)(stepX * offset);
                    second.Y = edges[2].Y + (float)(stepY * offset);
                    third.X = edges[4].X + (float)(stepX * offset);
                    third.Y = edges[4].Y + (float)(stepY * offset);
                    axis.GetMajorGridLines().DrawLine(first, second);
                    axis.GetMajorGridLines().DrawLine(second, third);
                    if (isDateAxis) value = AxisRenderer.AddUnits(axis.BaseUnitScale, axis.MajorUnitScale, (int)majorUnit, (int)value, area.IsDate1904());
                    else value += majorUnit;
                }
            }

            // Minor lines start one minor unit past min, so no minor line is drawn at min itself.
            if (axis.GetMinorGridLines().IsVisible() && minorUnit > 0d) {
                double value;
                if (isDateAxis) value = AxisRenderer.AddUnits(axis.BaseUnitScale, axis.MinorUnitScale, (int)minorUnit, (int)min, area.IsDate1904());
                else value = min + minorUnit;
                PointF first = ImageFormatHelper.ClonePoint(edges[0]);
                PointF second = ImageFormatHelper.ClonePoint(edges[2]);
                PointF third = ImageFormatHelper.ClonePoint(edges[4]);
                while (value <= max) {
                    double offset;
                    if (isDateAxis) offset = AxisRenderer.CountUnitsBetween(baseUnit, (int)value, (int)min, area.IsDate1904());
                    else offset = value - min;
                    first.X = edges[0].X + (float)(stepX * offset);
                    first.Y = edges[0].Y + (float)(stepY * offset);
                    second.X = edges[2].X + (float)(stepX * offset);
                    second.Y = edges[2].Y + (float)(stepY * offset);
                    third.X = edges[4].X + (float)(stepX * offset);
                    third.Y = edges[4].Y + (float)(stepY * offset);
                    axis.GetMinorGridLines().DrawLine(first, second);
                    axis.GetMinorGridLines().DrawLine(second, third);
                    if (isDateAxis) value = AxisRenderer.AddUnits(axis.BaseUnitScale, axis.MinorUnitScale, (int)minorUnit, (int)value, area.IsDate1904());
                    else value += minorUnit;
                }
            }
        }

        /// <summary>
        /// Both the plain and exploded 3D pie types count here, and both layout and wall drawing
        /// skip them.
        /// </summary>
        private static bool IsPie3D(ChartArea area) {
            ChartType type = area.Type;
            return type == ChartType.Pie3D || type == ChartType.Pie3DExploded;
        }

        /// <summary>
        /// These single-slot 3D types use ratio = categories / (series*depth), with no gap terms.
        /// </summary>
        internal static bool IsFlatSeries(ChartArea area) {
            switch (area.Type) {
            case ChartType.Area3D:
            case ChartType.Column3D:
            case ChartType.ConicalColumn3D:
            case ChartType.CylindricalColumn3D:
            case ChartType.Line3D:
            case ChartType.PyramidColumn3D:
                return true;
            default:
                return false;
            }
        }
    }
}
