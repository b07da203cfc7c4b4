/*
 * Builds outline paths and label placement for shapes on a shared shape base: a notched block
 * arrow, a pentagon arrow, and an arrow class that adds nothing to its base. Each
 * CreateGeometryPath reads up to two adjustment options from ShapeData.selection.iil and falls
 * back to fixed ratios when they are absent. ShapeData.index then picks a right-facing or a
 * mirrored left-facing point set. Each method does its work only when FeatureFlags.atbg returns
 * false for its own id; otherwise geometry returns null and the label step draws nothing.
 */
using Geometry.Arrows;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using WMFRecord = System.Collections.Generic.List<System.Byte[]>;
using System.Drawing.Drawing2D;
using Geometry.Callouts;
using Geometry.Polygons;

namespace Geometry.Arrows
{
    /// <summary>
    /// Keeps all ShapeBase behaviour; its constructor only forwards the context, position and
    /// shape.
    /// </summary>
    class ThreeWayArrowShape : bjf.ShapeBase
    {
        internal ThreeWayArrowShape(Graphics2.RenderContext context, float x, float y, Diagram.Shape shape) : base(context, x, y, shape)
        {
        }
    }
}
namespace Geometry.Callouts
{
    class SplitArrowShape : bjf.ShapeBase
    {
        internal SplitArrowShape(Graphics2.RenderContext model, float x, float y, Diagram.Shape path) : base(model, x, y, path)
        {
            Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
        }
        /// <summary>
        /// Builds a rectangular body with a V notch at the tail and a triangular head; _swidth is
        /// the head length and _sheight the body thickness.
        /// </summary>
        internal override GraphicsPath CreateGeometryPath(RectangleF _rect)
        {
            if (!Config2.FeatureFlags.atbg(11652))
            {
                float _x = _rect.X, _y = _rect.Y, _width = _rect.Width, _height = _rect.Height;
                float _swidth = 0f, _sheight = 0f;
                // With two options, the first sets head length to (21600 - value)/21600 of the
                // width and the second sets thickness to (10800 - value)/10800 of the height;
                // values 16200 and 5400 on a 100 by 60 rect give 25 and 30.
                if (ShapeData.selection.iil.Count == 2)
                {
                    _swidth = _width * (Convert.ToSingle(21600 - ((ayg.ShapeOption)ShapeData.selection.iil[0]).GetValue()) / 21600f);
                    _sheight = _height * Convert.ToSingle(10800 - ((ayg.ShapeOption)ShapeData.selection.iil[1]).GetValue()) / 10800;
                }
                else
                    if (ShapeData.selection.iil.Count == 1)
                    {
                        // A single option sets head length only when its id is 327, and sets
                        // thickness otherwise; the other dimension keeps its default ratio.
                        if (((ayg.ShapeOption)ShapeData.selection.iil[0]).GetId() == 327)
                        {
                            _swidth = _width * (Convert.ToSingle(21600 - ((ayg.ShapeOption)ShapeData.selection.iil[0]).GetValue()) / 21600f);

                            _sheight = _height * 0.46666667f;
                        }
                        else
                        {
                            _swidth = _width * 0.23333333f;
                            _sheight = _height * Convert.ToSingle(10800 - ((ayg.ShapeOption)ShapeData.selection.iil[0]).GetValue()) / 10800;
                        }
                    }
                    else
                    {
                        // On a 100 by 60 rect the defaults give _swidth 23.33 and _sheight 28.
                        _swidth = _width * 0.23333333f;
                        _sheight = _height * 0.46666667f;
                    }
                GraphicsPath gp = new GraphicsPath();
                // Gap between the body edge and the rect edge; in the default example (60 - 28)/2
                // = 16.
                float ly = (_height - _sheight) / 2;
                // Because ly + _sheight/2 is half the height, the notch depth is _swidth scaled by
                // thickness over full height, so the notch matches the head's slope; default
                // example 14/30 * 23.33 ≈ 10.89.
                float ly2 = _sheight / 2 / (ly + _sheight / 2) * _swidth;
                PointF[] pts = new PointF[8];
                // Indexes 1 and 2 point the head right with the notch on the left; 3 and 4 mirror
                // every x across the rect.
                switch (ShapeData.index)
                {
                    case 1:
                    case 2:
                        pts[0] = new PointF(_x, _y + ly);
                        pts[1] = new PointF(_x + _width - _swidth, _y + ly);
                        pts[2] = new PointF(_x + _width - _swidth, _y);
                        pts[3] = new PointF(_x + _width, _y + _height / 2);
                        pts[4] = new PointF(_x + _width - _swidth, _y + _height);
                        pts[5] = new PointF(_x + _width - _swidth, _y + _height - ly);
                        pts[6] = new PointF(_x, _y + _height - ly);
                        pts[7] = new PointF(_x + ly2, _y + ly + _sheight / 2);
                        break;
                    case 3:
                    case 4:
                        pts[0] = new PointF(_x + _width, _y + ly);
                        pts[1] = new PointF(_x + _swidth, _y + ly);
                        pts[2] = new PointF(_x + _swidth, _y);
                        pts[3] = new PointF(_x, _y + _height / 2);
                        pts[4] = new PointF(_x + _swidth, _y + _height);
                        pts[5] = new PointF(_x + _swidth, _y + _height - ly);
                        pts[6] = new PointF(_x + _width, _y + _height - ly);
                        pts[7] = new PointF(_x + _width - ly2, _y + ly + _sheight / 2);
                        break;
                }
                gp.AddPolygon(pts);
                return gp;
            }
            return null;
        }
    }
}
namespace Geometry.Polygons
{
    class PentagonShape : bjf.ShapeBase
    {
        internal PentagonShape(Graphics2.RenderContext model, float x, float y, Diagram.Shape path) : base(model, x, y, path)
        {
            Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
        }
        internal override GraphicsPath CreateGeometryPath(RectangleF _rect)
        {
            if (!Config2.FeatureFlags.atbg(11656))
            {
                float _x = _rect.X, _y = _rect.Y, _width = _rect.Width, _height = _rect.Height;
                float _swidth = 0f;
                // An option value v puts the shoulders at v/21600 of the width, so width 100 and v
                // 16200 leave a 25-unit tip; the default ratio leaves about 26.4.
                if (ShapeData.selection.iil.Count > 0)
                    _swidth = _width - _width * (Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.iil[0]).GetValue()) / 21600f);
                else
                    _swidth = _width - _width * 0.73583335f;
                GraphicsPath gp = new GraphicsPath();
                PointF[] pts = new PointF[5];
                switch (ShapeData.index)
                {
                    case 1:
                    case 2:
                        pts[0] = new PointF(_x, _y);
                        pts[1] = new PointF(_x + _width - _swidth, _y);
                        pts[2] = new PointF(_x + _width, _y + _height / 2);
                        pts[3] = new PointF(_x + _width - _swidth, _y + _height);
                        pts[4] = new PointF(_x, _y + _height);
                        gp.AddPolygon(pts);

                        break;
                    // The left-pointing form puts the tip at _x and builds the outline from five
                    // joined segments ending back at pts[0], not from AddPolygon.
                    case 3:
                    case 4:
                        pts[0] = new PointF(_x + _width, _y);
                        pts[1] = new PointF(_x + _swidth, _y);
                        pts[2] = new PointF(_x, _y + _height / 2);
                        pts[3] = new PointF(_x + _swidth, _y + _height);
                        pts[4] = new PointF(_x + _width, _y + _height);
                        gp.AddLine(pts[0], pts[1]);
                        gp.AddLine(pts[1], pts[2]);
                        gp.AddLine(pts[2], pts[3]);
                        gp.AddLine(pts[3], pts[4]);
                        gp.AddLine(pts[4], pts[0]);
                        break;
                }
                return gp;
            }
            return null;
        }

        /// <summary>
        /// Clears GraphicsCanvas, shrinks the shape bounds into a text rectangle and draws the
        /// label there.
        /// </summary>
        internal override void PlaceLabel()
        {
            if (!Config2.FeatureFlags.atbg(11660))
            {
                GraphicsCanvas.Reset();
                RectangleF _rect = ShapeData.GetBounds();
                // Trims half the outline width from each side so text sits inside the stroke; a
                // 2-unit outline turns 100 by 60 into 98 by 58.
                if (!ShapeData.GetOutlineStyle().IsNone())
                    _rect.Inflate(-(ShapeData.GetOutlineStyle().GetWidth() / 2f), -(ShapeData.GetOutlineStyle().GetWidth() / 2f));
                float space = 0;
                float lineWidth = Diagram.Rendering2.ShapeRenderer.GetFontPadding(ShapeData.GetFont());
                // GetStartArrow's value is compared as a TextAlignment: 7 or 9 shift the rect
                // right by the font padding, 0 or 8 narrow it by that amount, and other values
                // leave it unchanged; space is 0, so only the padding counts.
                if (ShapeData.GetStartArrow() == (Shapes8.TextAlignment)7 || ShapeData.GetStartArrow() == (Shapes8.TextAlignment)9)
                    _rect.X += lineWidth + space;
                else
                    if (ShapeData.GetStartArrow() == (Shapes8.TextAlignment)0 || ShapeData.GetStartArrow() == (Shapes8.TextAlignment)8)
                        _rect.Width = _rect.Width - (lineWidth + space);
                // Only an angle of exactly 270 moves the rect down a fixed 11 units.
                if (ShapeData.GetAngle() == 270) _rect.Y = _rect.Y + 11;
                Diagram.Rendering2.ShapeRenderer.DrawLabel(GraphicsCanvas, ShapeData, _rect, ShapeData.GetText(), ShapeData.GetFillStyle(), ShapeData.GetFont(), ShapeData.GetColor(), ShapeData.GetStartArrow(), ShapeData.GetEndArrow());
            }
        }
    }
}
