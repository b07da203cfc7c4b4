/*
 * Draws a shape whose outline comes from a table-driven builder instead of fixed coordinates. Draw
 * packs the first adjustment (default 50000) into a named value and hands it to ShapeBuilder
 * together with arithmetic rules, links, a style rule and one arc-based path segment. It then asks
 * the builder for paths sized to the box and fills and strokes each one before drawing the label.
 * For ZOrder 4 the constructor first mirrors the Graphics transform left to right, so everything
 * this shape draws afterwards is flipped.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using App.Diagrams.Rendering;
using bho;
using bpd;
using cbf;
using cld;
using Config2;
using Diagramming;
using Graphics2;
using Links3;
using NamedValues;
using Operations;
using PathEngine;
using PathSegments;
using Points;
using ShapeRendering5;
using Styles;

namespace App.Shapes.Warp
{
    class WarpedTextShape : ShapeRenderer
    {
        /// <summary>
        /// The base constructor runs before this body, so Format and Graphics are already set here.
        /// </summary>
        internal WarpedTextShape(RenderContext context, float left, float top, DiagramShape shape) : base(context, left, top, shape)
        {
            // Only ZOrder 4 needs set-up here; every other value leaves the transform untouched.
            switch (Format.ZOrder)
            {
                case 4:
                    {
                        float num = -1f;
                        float num2 = 0f;
                        float num3 = 0f;
                        float num4 = 1f;
                        RectangleF rectangleF = Format.GetLayoutBounds();
                        // The matrix (-1, 0, 0, 1, width, 0) maps x to width - x and leaves y
                        // alone. With width 120, x = 20 goes to 100 and x = 0 goes to 120, so the
                        // shape flips about its vertical centre line.
                        Matrix transform = new Matrix(num, num2, num3, num4, rectangleF.Width, 0f);
                        // MultiplyTransform combines this matrix with the transform already on
                        // Graphics. Nothing in this class removes it again, so it stays in force
                        // through Draw and DrawText.
                        Graphics.MultiplyTransform(transform);
                        return;
                    }
            }
        }
        internal override void Draw()
        {
            // The adjustment is converted to a whole number before it reaches the builder; with no
            // adjustment the builder gets 50000.
            long num = 0L;
            if (Format.extra != null)
            {
                if (Format.extra.Adjustments.Count > 0)
                {
                    num = Convert.ToInt64(Format.extra.Adjustments[0]);
                }
                else
                {
                    num = 50000L;
                }
            }
            else
            {
                num = 50000L;
            }
            // This is the single named input given to the builder; its key is read from
            // FeatureFlags.
            NamedValue[] values = new NamedValue[]
            {
                new NamedValue(FeatureFlags.GetString(249692), num)
            };
            // There are thirty-eight rules, each tagged with a PropertyKind (Pin, MultiplyDivide,
            // AddSubtract, SquareRoot or ArcTan2) and followed by three operands and a flag that
            // is true only on the last four.
            OperationRule[] rules = new OperationRule[]
            {
                new OperationRule(FeatureFlags.GetString(249702), PropertyKind.Pin, 0L, 27273042316901L, 87500L, false),
                new OperationRule(FeatureFlags.GetString(249708), PropertyKind.MultiplyDivide, -27273042329604L, -27273042329612L, 100000L, false),
                new OperationRule(FeatureFlags.GetString(249716), PropertyKind.MultiplyDivide, -27273042329613L, -27273042329602L, -27273042329604L, false),
                new OperationRule(FeatureFlags.GetString(249726), PropertyKind.AddSubtract, -27273042329604L, 0L, -27273042329613L, false),
                new OperationRule(FeatureFlags.GetString(249734), PropertyKind.MultiplyDivide, -27273042329613L, -27273042329613L, -27273042329615L, false),
                new OperationRule(FeatureFlags.GetString(249742), PropertyKind.MultiplyDivide, -27273042329604L, -27273042329604L, -27273042329615L, false),
                new OperationRule(FeatureFlags.GetString(249750), PropertyKind.MultiplyDivide, -27273042329617L, 2L, 1L, false),
                new OperationRule(FeatureFlags.GetString(249758), PropertyKind.AddSubtract, -27273042329618L, 0L, -27273042329616L, false),
                new OperationRule(FeatureFlags.GetString(249766), PropertyKind.AddSubtract, -27273042329619L, 0L, -27273042329613L, false),
                new OperationRule(FeatureFlags.GetString(249774), PropertyKind.MultiplyDivide, -27273042329620L, -27273042329602L, -27273042329604L, false),
                new OperationRule(FeatureFlags.GetString(249784), PropertyKind.MultiplyDivide, -27273042329619L, 1L, 2L, false),
                new OperationRule(FeatureFlags.GetString(249792), PropertyKind.AddSubtract, -27273042329622L, 0L, -27273042329613L, false),
                new OperationRule(FeatureFlags.GetString(249800), PropertyKind.MultiplyDivide, -27273042329623L, -27273042329646L, -27273042329604L, false),
                new OperationRule(FeatureFlags.GetString(249810), PropertyKind.AddSubtract, -27273042329607L, 0L, -27273042329624L, false),
                new OperationRule(FeatureFlags.GetString(249822), PropertyKind.AddSubtract, -27273042329607L, -27273042329624L, 0L, false),
                new OperationRule(FeatureFlags.GetString(249834), PropertyKind.MultiplyDivide, -27273042329613L, 9598L, 32768L, false),
                new OperationRule(FeatureFlags.GetString(249844), PropertyKind.MultiplyDivide, -27273042329627L, -27273042329602L, -27273042329604L, false),
                new OperationRule(FeatureFlags.GetString(249856), PropertyKind.AddSubtract, -27273042329604L, 0L, -27273042329627L, false),
                new OperationRule(FeatureFlags.GetString(249866), PropertyKind.MultiplyDivide, -27273042329604L, -27273042329604L, 1L, false),
                new OperationRule(FeatureFlags.GetString(249874), PropertyKind.MultiplyDivide, -27273042329629L, -27273042329629L, 1L, false),
                new OperationRule(FeatureFlags.GetString(249882), PropertyKind.AddSubtract, -27273042329630L, 0L, -27273042329631L, false),
                new OperationRule(FeatureFlags.GetString(249890), PropertyKind.SquareRoot, -27273042329632L, 0L, 0L, false),
                new OperationRule(FeatureFlags.GetString(249898), PropertyKind.MultiplyDivide, -27273042329633L, -27273042329646L, -27273042329604L, false),
                new OperationRule(FeatureFlags.GetString(249908), PropertyKind.AddSubtract, -27273042329607L, 0L, -27273042329634L, false),
                new OperationRule(FeatureFlags.GetString(249920), PropertyKind.AddSubtract, -27273042329607L, -27273042329634L, 0L, false),
                new OperationRule(FeatureFlags.GetString(249932), PropertyKind.AddSubtract, -27273042329621L, 0L, -27273042329614L, false),
                new OperationRule(FeatureFlags.GetString(249944), PropertyKind.MultiplyDivide, -27273042329637L, 1L, 2L, false),
                new OperationRule(FeatureFlags.GetString(249956), PropertyKind.AddSubtract, -27273042329614L, -27273042329638L, -27273042329602L, false),
                new OperationRule(FeatureFlags.GetString(249968), PropertyKind.MultiplyDivide, -27273042329639L, -1L, 1L, false),
                new OperationRule(FeatureFlags.GetString(249978), PropertyKind.MultiplyDivide, -27273042329646L, -1L, 1L, false),
                new OperationRule(FeatureFlags.GetString(249988), PropertyKind.ArcTan2, -27273042329640L, -27273042329641L, 0L, false),
                new OperationRule(FeatureFlags.GetString(250004), PropertyKind.ArcTan2, -27273042329640L, -27273042329646L, 0L, false),
                new OperationRule(FeatureFlags.GetString(250022), PropertyKind.AddSubtract, -27273042329643L, 0L, 21600000L, false),
                new OperationRule(FeatureFlags.GetString(250038), PropertyKind.AddSubtract, -27273042329644L, 0L, -27273042329642L, false),
                new OperationRule(FeatureFlags.GetString(250054), PropertyKind.MultiplyDivide, -27273042329603L, 1L, 2L, true),
                new OperationRule(FeatureFlags.GetString(250064), PropertyKind.MultiplyDivide, -27273042329601L, 3L, 4L, true),
                new OperationRule(FeatureFlags.GetString(250076), PropertyKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
                new OperationRule(FeatureFlags.GetString(250086), PropertyKind.MultiplyDivide, -27273042329601L, 1L, 4L, true)
            };
            // Four link entries of three values each; only the last one has 0 as its third value.
            LinkEntry[] links = new LinkEntry[]
            {
                new LinkEntry(-27273042329610L, -27273042329609L, -27273042329647L),
                new LinkEntry(-27273042329608L, -27273042329607L, -27273042329648L),
                new LinkEntry(-27273042329610L, -27273042329611L, -27273042329649L),
                new LinkEntry(-27273042329614L, -27273042329607L, 0L)
            };
            // One style rule whose second and fourth arguments repeat the Pin rule's
            // 27273042316901 and 87500, with three arguments set to long.MaxValue.
            StyleRule[] styles = new StyleRule[]
            {
                new StyleRule(false, 27273042316901L, 0L, 87500L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329614L, -27273042329607L)
            };
            PathSegment[] segments = new PathSegment[1];
            // The kind list holds a MoveTo, two ArcTo entries and a default PointKind, paired with
            // ten values and PathFillMode.None.
            segments[0] = new PathSegment(new PointKind[]
            {
                PointKind.MoveTo,
                PointKind.ArcTo,
                PointKind.ArcTo,
                default(PointKind)
            }, new long[]
            {
                -27273042329610L,
                -27273042329611L,
                -27273042329602L,
                -27273042329646L,
                -27273042329649L,
                -27273042329648L,
                -27273042329638L,
                -27273042329624L,
                -27273042329642L,
                -27273042329645L
            }, 0L, 0L, PathFillMode.None, true, true);
            // All the tables above go to the builder here along with two PointPair values.
            // ApplySource is called once, with RenderQuality.Default, before any paths are
            // requested.
            ShapeBuilder builder = new ShapeBuilder(values, rules, links, styles, segments, new PointPair(-27273042329628L, -27273042329635L), new PointPair(-27273042329614L, -27273042329636L));
            builder.ApplySource(RenderQuality.Default);
            // As in the other shapes, TextInsetTop is the x origin and TextInsetRight the y
            // origin; the box keeps the full width and height of the shape's bounds.
            float left = TextInsetTop;
            float top = TextInsetRight;
            float width = Format.Bounds().Width;
            float height = Format.Bounds().Height;
            RectangleF rectangleF = new RectangleF(left, top, width, height);
            // Anti-aliasing is switched on for the fill, the stroke and the text, and the saved
            // mode is restored after DrawText.
            System.Drawing.Drawing2D.SmoothingMode smoothingMode = Graphics.GetSmoothingMode();
            Graphics.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
            // One pen serves every path; brushes are made per path below.
            Pen pen = DiagramRenderer.CreateLinePen(Format.Stroke());
            // Paths are requested for this box, and the loop below handles however many come back.
            GraphicsPath[] array3 = builder.BuildPaths(rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
            int num2 = array3.Length;
            // With no paths, Draw returns before any fill, stroke or text.
            if (num2 == 0)
            {
                return;
            }
            for (int i = 0; i < num2; i++)
            {
                // Each path is filled before it is stroked, so the outline lies on top of the
                // fill; an empty style or an empty stroke skips only that step.
                if (!Format.Style().IsEmpty())
                {
                    // The brush is built from this path rather than from the shape bounds, so each
                    // path gets its own brush.
                    Brush brush = DiagramRenderer.CreatePathBrush(Format.Style(), array3[i]);
                    Graphics.FillPath(brush, array3[i]);
                }
                if (!Format.Stroke().IsEmpty())
                {
                    Graphics.DrawPath(pen, array3[i]);
                }
            }
            // The text is drawn after all the paths and still under the mirror transform set for
            // ZOrder 4.
            base.DrawText();
            Graphics.SetSmoothingMode(smoothingMode);
        }
    }
}
