/*
 * Draws a shape whose outline comes from a ShapeBuilder description rather than from a polygon
 * computed here. An adjust value, one operation rule, one style rule and one four-point path
 * segment go to the builder, which turns them into GraphicsPath objects sized to a rectangle taken
 * from the shape's format. Each built path is stroked with the format's line pen when the stroke
 * is not empty, and the base class then draws the text.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using App.Diagrams.Rendering;
using Config2;
using Diagramming;
using Graphics2;
using NamedValues;
using Operations;
using PathEngine;
using PathSegments;
using Points;
using ShapeRendering5;
using Styles;
using bho;
using bpd;
using cbf;
using cld;

namespace Drawing.Overlay
{
    class OverlayRenderer : ShapeRenderer
    {
        internal OverlayRenderer(RenderContext context, float x, float y, DiagramShape shape)
            : base(context, x, y, shape)
        {
        }

        internal override void Draw()
        {
            // The adjust value is the first kcd entry of Format.extra converted to long. When
            // extra is null or kcd is empty, it falls back to 50000.
            long adjustValue = 0L;
            if (Format.extra != null)
            {
                if (Format.extra.kcd.Count > 0)
                {
                    adjustValue = Convert.ToInt64(Format.extra.kcd[0]);
                }
                else
                {
                    adjustValue = 50000L;
                }
            }
            else
            {
                adjustValue = 50000L;
            }
            NamedValue[] values = new NamedValue[] { new NamedValue(FeatureFlags.atbh(256042), adjustValue) };
            OperationRule[] rules = new OperationRule[] { new OperationRule(FeatureFlags.atbh(256054), PropertyKind.None, -27273042329602L, 27273042316901L, 100000L, false) };
            StyleRule[] styles = new StyleRule[] { new StyleRule(false, 27273042316901L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329612L, -27273042329607L) };
            PathSegment[] segments = new PathSegment[] { new PathSegment(new PointKind[] { PointKind.MoveTo, PointKind.LineTo, PointKind.LineTo, PointKind.LineTo }, new long[]
            { -27273042329608L, -27273042329609L, -27273042329612L, -27273042329609L, -27273042329612L, -27273042329611L, -27273042329610L, -27273042329611L }, 0L, 0L, PathFillMode.Normal, true, true) };
            ShapeBuilder builder = new ShapeBuilder(values, rules, null, styles, segments, new PointPair(-27273042329608L, -27273042329609L), new PointPair(-27273042329610L, -27273042329611L));
            builder.ApplySource(RenderQuality.Default);
            float left = 0f;
            float top = 0f;
            // When the format is neither portrait nor selected, the rectangle origin is the
            // negated label bounds, so a label at (10, 5) gives (-10, -5). Otherwise the origin
            // comes from the text insets. Width and height come from Format.Bounds() in both
            // cases.
            if (!Format.IsPortrait && !Format.IsSelected)
            {
                left = -Format.GetLabelBounds().X;
                top = -Format.GetLabelBounds().Y;
            }
            else
            {
                left = TextInsetTop;
                top = TextInsetRight;
            }
            RectangleF rectangle = new RectangleF(left, top, Format.Bounds().Width, Format.Bounds().Height);
            // The mode read here is handed back to imethod_55 after the text is drawn, so the
            // anti-aliasing set on the next line covers only this drawing.
            SmoothingMode smoothingMode = Graphics.imethod_54();
            Graphics.imethod_55(SmoothingMode.AntiAlias);
            GraphicsPath path = new GraphicsPath();
            path.AddRectangle(rectangle);
            DiagramRenderer.CreatePathBrush(Format.Style(), path);
            Pen pen = DiagramRenderer.CreateLinePen(Format.Stroke());
            GraphicsPath[] pathArray = builder.BuildPaths(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
            int length = pathArray.Length;
            // With no built paths the method returns here, so neither outlines nor text are drawn.
            if (length == 0)
            {
                return;
            }
            for (int i = 0; i < length; i++)
            {
                // Every built path is outlined with the same pen. An empty stroke skips the
                // outlines, but the text is still drawn afterwards.
                if (!Format.Stroke().IsEmpty())
                {
                    Graphics.imethod_18(pen, pathArray[i]);
                }
            }
            base.DrawText();
            Graphics.imethod_55(smoothingMode);
        }
    }
}
