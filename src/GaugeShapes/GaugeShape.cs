/*
 * Draws a shape described by tables of operation rules and path segments: it fills a closed
 * outline, strokes an open copy of it, then draws the shape's text. The constructor, after the
 * base renderer is set up, mirrors the drawing horizontally when the format's ZOrder is 4. Draw
 * builds a ShapeBuilder from one adjust value, twelve operation rules, three handles, one guide,
 * two path segments and two point pairs. It then asks the builder for paths sized to the format
 * bounds and paints them with anti-aliasing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Config2;
using Graphics2;
using NamedValues;
using Operations;
using Links3;
using Styles;
using PathSegments;
using PathEngine;
using Points;
using App.Diagrams.Rendering;
using bho;
using bpd;
using cbf;
using cld;
namespace GaugeShapes
{
    internal class GaugeShape : ShapeRendering5.ShapeRenderer
    {
        internal GaugeShape(RenderContext graphics, float x, float y, Diagramming.DiagramShape drawingContext)
            : base(graphics, x, y, drawingContext)
        {
            // Only ZOrder 4 gets past this test; every other value, 1 included, returns with the
            // transform untouched.
            if (this.Format.ZOrder == 1 || this.Format.ZOrder != 4)
            {
                return;
            }
            float scale = -1f;
            float shear = 0f;
            float shear2 = 0f;
            float scale2 = 1f;
            RectangleF containerInfo = this.Format.GetLayoutBounds();
            // The matrix maps x to Width - x and leaves y alone, so with a layout width of 200 a
            // point at x 20 lands at x 180, flipping the drawing left to right.
            Matrix mirror = new Matrix(scale, shear, shear2, scale2, containerInfo.Width, 0f);
            this.Graphics.MultiplyTransform(mirror);
        }

        internal override void Draw()
        {
            // Nothing is drawn unless feature 12136 is enabled.
            if (FeatureFlags.IsEnabled(12136))
            {
                long adjustValue = 0L;
                // The adjust value is the first extra value when one exists, and 8333 when extra
                // is null or empty; Convert.ToInt64 rounds a fraction to the nearest integer with
                // ties to even, so 4166.5 becomes 4166.
                if (this.Format.extra != null)
                {
                    if (this.Format.extra.Values.Count > 0)
                    {
                        adjustValue = Convert.ToInt64(this.Format.extra.Values[0]);
                    }
                    else
                    {
                        adjustValue = 8333L;
                    }
                }
                else
                {
                    adjustValue = 8333L;
                }
                // The name paired with the adjust value comes from FeatureFlags.GetString by id,
                // as do the names of all the operation rules below.
                NamedValue[] adjustValues = new NamedValue[]
                {
                    new NamedValue(FeatureFlags.GetString(249568), adjustValue)
                };
                // Each rule takes a looked-up name, a PropertyKind, three long operands and a
                // flag; the last three MultiplyDivide rules are the only ones with the flag set.
                OperationRule[] pathCommands = new OperationRule[]
                {
                    new OperationRule(FeatureFlags.GetString(249578), PropertyKind.MultiplyDivide, 50000L, -27273042329603L, -27273042329604L, false),
                    new OperationRule(FeatureFlags.GetString(249594), PropertyKind.Pin, 0L, 27273042316901L, -27273042329612L, false),
                    new OperationRule(FeatureFlags.GetString(249600), PropertyKind.MultiplyDivide, -27273042329604L, -27273042329613L, 100000L, false),
                    new OperationRule(FeatureFlags.GetString(249608), PropertyKind.AddSubtract, -27273042329611L, 0L, -27273042329614L, false),
                    new OperationRule(FeatureFlags.GetString(249616), PropertyKind.Cosine, -27273042329602L, 2700000L, 0L, false),
                    new OperationRule(FeatureFlags.GetString(249626), PropertyKind.Sine, -27273042329614L, 2700000L, 0L, false),
                    new OperationRule(FeatureFlags.GetString(249636), PropertyKind.AddSubtract, -27273042329608L, -27273042329616L, 0L, false),
                    new OperationRule(FeatureFlags.GetString(249644), PropertyKind.AddSubtract, -27273042329614L, 0L, -27273042329617L, false),
                    new OperationRule(FeatureFlags.GetString(249652), PropertyKind.AddSubtract, -27273042329611L, -27273042329617L, -27273042329614L, false),
                    new OperationRule(FeatureFlags.GetString(249660), PropertyKind.MultiplyDivide, -27273042329601L, 1L, 4L, true),
                    new OperationRule(FeatureFlags.GetString(249670), PropertyKind.MultiplyDivide, -27273042329601L, 3L, 4L, true),
                    new OperationRule(FeatureFlags.GetString(249682), PropertyKind.MultiplyDivide, -27273042329601L, 1L, 2L, true)
                };
                LinkEntry[] handles = new LinkEntry[]
                {
                    new LinkEntry(-27273042329608L, -27273042329609L, -27273042329621L),
                    new LinkEntry(-27273042329608L, -27273042329611L, -27273042329622L),
                    new LinkEntry(-27273042329610L, -27273042329607L, -27273042329623L)
                };
                StyleRule[] guides = new StyleRule[]
                {
                    new StyleRule(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, -27273042329612L, -27273042329610L, -27273042329614L)
                };
                // Both segments list the same twelve operands. The first ends with Close and uses
                // PathFillMode.Normal. The second has no Close step, uses PathFillMode.None and
                // sets both trailing flags, so it serves as the open outline.
                PathSegment[] connectionSites = new PathSegment[]
                {
                    new PathSegment(new PointKind[]
                    {
                        PointKind.MoveTo,
                        PointKind.ArcTo,
                        PointKind.LineTo,
                        PointKind.ArcTo,
                        PointKind.Close
                    }, new long[]
                    {
                        -27273042329608L,
                        -27273042329609L,
                        -27273042329602L,
                        -27273042329614L,
                        -27273042329622L,
                        -27273042329621L,
                        -27273042329610L,
                        -27273042329615L,
                        -27273042329602L,
                        -27273042329614L,
                        0L,
                        -27273042329621L
                    }, 0L, 0L, PathFillMode.Normal, false, false),
                    new PathSegment(new PointKind[]
                    {
                        PointKind.MoveTo,
                        PointKind.ArcTo,
                        PointKind.LineTo,
                        PointKind.ArcTo
                    }, new long[]
                    {
                        -27273042329608L,
                        -27273042329609L,
                        -27273042329602L,
                        -27273042329614L,
                        -27273042329622L,
                        -27273042329621L,
                        -27273042329610L,
                        -27273042329615L,
                        -27273042329602L,
                        -27273042329614L,
                        0L,
                        -27273042329621L
                    }, 0L, 0L, PathFillMode.None, true, true)
                };
                // ApplySource is called once, with default quality, before BuildPaths.
                ShapeBuilder builder = new ShapeBuilder(adjustValues, pathCommands, handles, guides, connectionSites, new PointPair(-27273042329608L, -27273042329619L), new PointPair(-27273042329618L, -27273042329620L));
                builder.ApplySource(RenderQuality.Default);
                // The rectangle's x comes from TextInsetTop and its y from TextInsetRight, while
                // its size comes from two separate calls to Format.Bounds.
                float left = this.TextInsetTop;
                float top = this.TextInsetRight;
                RectangleF pathBounds = this.Format.Bounds();
                float width = pathBounds.Width;
                RectangleF pathBounds2 = this.Format.Bounds();
                float height = pathBounds2.Height;
                RectangleF rect = new RectangleF(left, top, width, height);
                // The current smoothing mode is saved so it can be put back after the text is
                // drawn.
                SmoothingMode smoothingMode = this.Graphics.GetSmoothingMode();
                this.Graphics.SetSmoothingMode(SmoothingMode.AntiAlias);
                Pen pen = DiagramRenderer.CreateLinePen(this.Format.Stroke());
                // Draw fills paths[0] and strokes paths[1].
                GraphicsPath[] paths = builder.BuildPaths(rect.X, rect.Y, rect.Width, rect.Height);
                int pathCount = paths.Length;
                if (pathCount == 0)
                {
                    return;
                }
                // The brush is built for paths[0] before the style is checked, so it exists even
                // when no fill is painted.
                Brush brush = DiagramRenderer.CreatePathBrush(this.Format.Style(), paths[0]);
                if (!this.Format.Style().IsEmpty())
                {
                    this.Graphics.FillPath(brush, paths[0]);
                }
                if (!this.Format.Stroke().IsEmpty())
                {
                    this.Graphics.DrawPath(pen, paths[1]);
                }
                // Text is drawn last, over the fill and outline, while anti-aliasing is still set.
                base.DrawText();
                this.Graphics.SetSmoothingMode(smoothingMode);
            }
        }
    }
}
