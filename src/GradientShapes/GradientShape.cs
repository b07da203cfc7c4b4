/*
 * Renders a shape defined by a rule table through ShapeBuilder, filling its closed outline and
 * stroking an open copy before drawing the text. For ZOrder 4 the constructor applies a horizontal
 * mirror across the layout width. Draw computes the adjust value and assembles the builder's
 * inputs: one named value, twelve operation rules, three handles, a guide, two path segments and
 * two point pairs. It builds paths for the format bounds and paints them with anti-aliasing. Draw
 * does nothing unless feature 12132 is enabled.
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
namespace GradientShapes
{
    internal class GradientShape : ShapeRendering5.ShapeRenderer
    {
        internal GradientShape(RenderContext graphics, float x, float y, Diagramming.DiagramShape drawingContext) : base(graphics, x, y, drawingContext)
        {
            // Any ZOrder other than 4 returns here, leaving the render context's transform as the
            // base constructor left it.
            if (this.Format.ZOrder == 1 || this.Format.ZOrder != 4)
            {
                return;
            }
            float scale = -1f;
            float shear = 0f;
            float shear2 = 0f;
            float scale2 = 1f;
            RectangleF containerInfo = this.Format.GetLayoutBounds();
            // x becomes containerInfo.Width - x and y is unchanged: with a layout width of 150, x
            // 30 maps to 120.
            Matrix mirror = new Matrix(scale, shear, shear2, scale2, containerInfo.Width, 0f);
            this.Graphics.MultiplyTransform(mirror);
        }

        internal override void Draw()
        {
            if (FeatureFlags.IsEnabled(12132))
            {
                long adjustValue = 0L;
                // Falls back to 8333 both when extra is null and when it holds no values;
                // otherwise the first value goes through Convert.ToInt64, which rounds any
                // fraction to the nearest integer, ties to even.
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
                // The adjust value's name is looked up with FeatureFlags.GetString, like every
                // rule name below.
                NamedValue[] adjustValues = new NamedValue[]
                {
                    new NamedValue(FeatureFlags.GetString(249444), adjustValue)
                };
                // The rules match those of GaugeShape except two things: the seventh AddSubtract
                // rule takes different operands, and the last two MultiplyDivide rules swap their
                // 1/2 and 3/4 operand pairs. Only these last three rules set the trailing flag.
                OperationRule[] pathCommands = new OperationRule[]
                {
                    new OperationRule(FeatureFlags.GetString(249454), PropertyKind.MultiplyDivide, 50000L, -27273042329603L, -27273042329604L, false),
                    new OperationRule(FeatureFlags.GetString(249470), PropertyKind.Pin, 0L, 27273042316901L, -27273042329612L, false),
                    new OperationRule(FeatureFlags.GetString(249476), PropertyKind.MultiplyDivide, -27273042329604L, -27273042329613L, 100000L, false),
                    new OperationRule(FeatureFlags.GetString(249484), PropertyKind.AddSubtract, -27273042329611L, 0L, -27273042329614L, false),
                    new OperationRule(FeatureFlags.GetString(249492), PropertyKind.Cosine, -27273042329602L, 2700000L, 0L, false),
                    new OperationRule(FeatureFlags.GetString(249502), PropertyKind.Sine, -27273042329614L, 2700000L, 0L, false),
                    new OperationRule(FeatureFlags.GetString(249512), PropertyKind.AddSubtract, -27273042329610L, 0L, -27273042329616L, false),
                    new OperationRule(FeatureFlags.GetString(249520), PropertyKind.AddSubtract, -27273042329614L, 0L, -27273042329617L, false),
                    new OperationRule(FeatureFlags.GetString(249528), PropertyKind.AddSubtract, -27273042329611L, -27273042329617L, -27273042329614L, false),
                    new OperationRule(FeatureFlags.GetString(249536), PropertyKind.MultiplyDivide, -27273042329601L, 1L, 4L, true),
                    new OperationRule(FeatureFlags.GetString(249546), PropertyKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
                    new OperationRule(FeatureFlags.GetString(249556), PropertyKind.MultiplyDivide, -27273042329601L, 3L, 4L, true)
                };
                LinkEntry[] handles = new LinkEntry[]
                {
                    new LinkEntry(-27273042329610L, -27273042329609L, -27273042329621L),
                    new LinkEntry(-27273042329608L, -27273042329607L, -27273042329622L),
                    new LinkEntry(-27273042329610L, -27273042329611L, -27273042329623L)
                };
                StyleRule[] guides = new StyleRule[]
                {
                    new StyleRule(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, -27273042329612L, -27273042329608L, -27273042329614L)
                };
                // Both segments carry the same twelve operands. Only the first has a Close step
                // and PathFillMode.Normal, so it is the fillable region; the second is open and
                // unfilled, with both trailing flags set.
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
                        -27273042329610L,
                        -27273042329611L,
                        -27273042329602L,
                        -27273042329614L,
                        -27273042329621L,
                        -27273042329621L,
                        -27273042329608L,
                        -27273042329614L,
                        -27273042329602L,
                        -27273042329614L,
                        -27273042329622L,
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
                        -27273042329610L,
                        -27273042329611L,
                        -27273042329602L,
                        -27273042329614L,
                        -27273042329621L,
                        -27273042329621L,
                        -27273042329608L,
                        -27273042329614L,
                        -27273042329602L,
                        -27273042329614L,
                        -27273042329622L,
                        -27273042329621L
                    }, 0L, 0L, PathFillMode.None, true, true)
                };
                // The two point pairs are the builder's last arguments; ApplySource runs once with
                // default quality before any paths are built.
                ShapeBuilder builder = new ShapeBuilder(adjustValues, pathCommands, handles, guides, connectionSites, new PointPair(-27273042329618L, -27273042329619L), new PointPair(-27273042329610L, -27273042329620L));
                builder.ApplySource(RenderQuality.Default);
                // The rectangle's origin is TextInsetTop as x and TextInsetRight as y; the width
                // and height come from two separate Bounds calls.
                float left = this.TextInsetTop;
                float top = this.TextInsetRight;
                RectangleF pathBounds = this.Format.Bounds();
                float width = pathBounds.Width;
                RectangleF pathBounds2 = this.Format.Bounds();
                float height = pathBounds2.Height;
                RectangleF rect = new RectangleF(left, top, width, height);
                // Anti-aliasing stays on for the fill, the outline and the text, and the previous
                // mode is restored at the end.
                SmoothingMode smoothingMode = this.Graphics.GetSmoothingMode();
                this.Graphics.SetSmoothingMode(SmoothingMode.AntiAlias);
                Pen pen = DiagramRenderer.CreateLinePen(this.Format.Stroke());
                GraphicsPath[] paths = builder.BuildPaths(rect.X, rect.Y, rect.Width, rect.Height);
                int pathCount = paths.Length;
                if (pathCount == 0)
                {
                    return;
                }
                // The brush is made for paths[0] before the style is checked, so it is created
                // even when no fill is painted.
                Brush brush = DiagramRenderer.CreatePathBrush(this.Format.Style(), paths[0]);
                if (!this.Format.Style().IsEmpty())
                {
                    this.Graphics.FillPath(brush, paths[0]);
                }
                // When the stroke format is empty the outline is skipped, and only the fill and
                // text appear.
                if (!this.Format.Stroke().IsEmpty())
                {
                    this.Graphics.DrawPath(pen, paths[1]);
                }
                // Text goes on last, over the painted shape.
                base.DrawText();
                this.Graphics.SetSmoothingMode(smoothingMode);
            }
        }
    }
}
