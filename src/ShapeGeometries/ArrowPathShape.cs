/*
 * Builds a closed outline with a horizontal bar, an arrowhead at each end of that bar, and a
 * vertical bar crossing it over the full height of the bounds. BuildPath reads up to four
 * adjustment values, matched by the position codes 327 to 330, into the lengths dx, dy, dz and dw.
 * Any length with no value falls back to a fixed fraction of the bounds. It then turns those
 * lengths into the bar thicknesses and head sizes and writes 18 corners. The corners start at the
 * left tip and run over the top half before returning along the bottom half. A new path is built
 * on each call, in r's coordinates.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Diagram;
using Graphics2;
using bjf;
using ayg;

namespace ShapeGeometries
{
    /// <summary>
    /// Adds no state of its own; construction goes straight to ShapeBase.
    /// </summary>
    internal class ArrowPathShape : ShapeBase
    {
        internal ArrowPathShape(RenderContext context, float x, float y, Shape shape)
            : base(context, x, y, shape)
        {
        }

        /// <summary>
        /// dx, dy, dz and dw are chosen in the switch as fractions of r. The outline sizes h, w, dv
        /// and dm are derived from them after it.
        /// </summary>
        internal override GraphicsPath BuildPath(RectangleF r)
        {
            GraphicsPath gp = new GraphicsPath();
            // These zeros survive only when a count of 2 or 3 carries its position codes in an
            // order none of the branches lists.
            float dx = 0, dy = 0, dz = 0, dw = 0;
            float w, h;


            // The 18 corners are: left tip, left head, top of the vertical bar, right head, right
            // tip, then the same features below the centre line in reverse.
            PointF[] pts = new PointF[18];

            // Each position code drives one length: 327 sets dx and 329 sets dz (both scaled by
            // width), 328 sets dy and 330 sets dw (both by height). The raw value is divided by
            // 21600, so 10800 gives half the width or height. Lengths without a value use the
            // defaults listed in the default case.
            switch (ShapeData.selection.Adjustments.Count)
            {
                case 1:
                    if (((ShapeOption)ShapeData.selection.Adjustments[0]).GetPosition() == 327)
                    {
                        // Convert.ToSingle makes this a float division even though 21600 has no f
                        // suffix, so the fraction is not truncated.
                        dx = r.Width * ((Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600));
                        dy = r.Height * 5200f / 21600f;
                        dz = r.Width * 2630f / 21600f;
                        dw = r.Height * 8193f / 21600f;
                    }
                    else if (((ShapeOption)ShapeData.selection.Adjustments[0]).GetPosition() == 328)
                    {
                        dx = r.Width * 0.25462964f;
                        dy = r.Height * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f;
                        dz = r.Width * 2630f / 21600f;
                        dw = r.Height * 8193f / 21600f;
                    }
                    else if (((ShapeOption)ShapeData.selection.Adjustments[0]).GetPosition() == 329)
                    {
                        dx = r.Width * 0.25462964f;
                        dy = r.Height * 5200f / 21600f;
                        dz = r.Width * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f;
                        dw = r.Height * 8193f / 21600f;
                    }
                    else
                    {
                        // A single value with any position other than 327, 328 or 329 is taken as
                        // dw.
                        dx = r.Width * 0.25462964f;
                        dy = r.Height * 5200f / 21600f;
                        dz = r.Width * 2630f / 21600f;
                        dw = r.Height * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f;
                    }
                    break;
                case 2:

                    {
                        // Pairs must come in ascending position order. A pair such as 328 then 327
                        // matches no branch and leaves all four lengths at 0.
                        if (((ShapeOption)ShapeData.selection.Adjustments[0]).GetPosition() == 327 && ((ShapeOption)ShapeData.selection.Adjustments[1]).GetPosition() == 328)
                        {
                            dx = r.Width * ((Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600));
                            dy = r.Height * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[1]).GetValue()) / 21600f;
                            dz = r.Width * 2630f / 21600f;
                            dw = r.Height * 8193f / 21600f;
                        }
                        else if (((ShapeOption)ShapeData.selection.Adjustments[0]).GetPosition() == 327 && ((ShapeOption)ShapeData.selection.Adjustments[1]).GetPosition() == 329)
                        {
                            dx = r.Width * ((Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600));
                            dy = r.Height * 5200f / 21600f;
                            dz = r.Width * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[1]).GetValue()) / 21600f;
                            dw = r.Height * 8193f / 21600f;
                        }
                        else if (((ShapeOption)ShapeData.selection.Adjustments[0]).GetPosition() == 327 && ((ShapeOption)ShapeData.selection.Adjustments[1]).GetPosition() == 330)
                        {
                            dx = r.Width * ((Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600));
                            dy = r.Height * 5200f / 21600f;
                            dz = r.Width * 2630f / 21600f;
                            dw = r.Height * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[1]).GetValue()) / 21600f;
                        }
                        else if (((ShapeOption)ShapeData.selection.Adjustments[0]).GetPosition() == 328 && ((ShapeOption)ShapeData.selection.Adjustments[1]).GetPosition() == 329)
                        {
                            dx = r.Width * 0.25462964f;
                            dy = r.Height * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f;
                            dz = r.Width * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[1]).GetValue()) / 21600f;
                            dw = r.Height * 8193f / 21600f;
                        }
                        else if (((ShapeOption)ShapeData.selection.Adjustments[0]).GetPosition() == 328 && ((ShapeOption)ShapeData.selection.Adjustments[1]).GetPosition() == 330)
                        {
                            dx = r.Width * 0.25462964f;
                            dy = r.Height * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f;
                            dz = r.Width * 2630f / 21600f;
                            dw = r.Height * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[1]).GetValue()) / 21600f;
                        }
                        else if (((ShapeOption)ShapeData.selection.Adjustments[0]).GetPosition() == 329 && ((ShapeOption)ShapeData.selection.Adjustments[1]).GetPosition() == 330)
                        {
                            dx = r.Width * 0.25462964f;
                            dy = r.Height * 5200f / 21600f;
                            dz = r.Width * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f;
                            dw = r.Height * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[1]).GetValue()) / 21600f;
                        }
                        break;
                    }
                case 3:
                    {
                        // Triples are matched against four ascending combinations, one for each
                        // omitted code; the omitted length takes its default. Any other order
                        // leaves all four lengths at 0.
                        if (((ShapeOption)ShapeData.selection.Adjustments[0]).GetPosition() == 327 && ((ShapeOption)ShapeData.selection.Adjustments[1]).GetPosition() == 328 && ((ShapeOption)ShapeData.selection.Adjustments[2]).GetPosition() == 329)
                        {
                            dx = r.Width * ((Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600));
                            dy = r.Height * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[1]).GetValue()) / 21600f;
                            dz = r.Width * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[2]).GetValue()) / 21600f;
                            dw = r.Height * 8193f / 21600f;
                        }
                        else if (((ShapeOption)ShapeData.selection.Adjustments[0]).GetPosition() == 327 && ((ShapeOption)ShapeData.selection.Adjustments[1]).GetPosition() == 329 && ((ShapeOption)ShapeData.selection.Adjustments[2]).GetPosition() == 330)
                        {
                            dx = r.Width * ((Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600));
                            dy = r.Height * 5200f / 21600f;
                            dz = r.Width * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[1]).GetValue()) / 21600f;
                            dw = r.Height * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[2]).GetValue()) / 21600f;
                        }
                        else if (((ShapeOption)ShapeData.selection.Adjustments[0]).GetPosition() == 328 && ((ShapeOption)ShapeData.selection.Adjustments[1]).GetPosition() == 329 && ((ShapeOption)ShapeData.selection.Adjustments[2]).GetPosition() == 330)
                        {
                            dx = r.Width * 0.25462964f;
                            dy = r.Height * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f;
                            dz = r.Width * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[1]).GetValue()) / 21600f;
                            dw = r.Height * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[2]).GetValue()) / 21600f;
                        }
                        else if (((ShapeOption)ShapeData.selection.Adjustments[0]).GetPosition() == 327 && ((ShapeOption)ShapeData.selection.Adjustments[1]).GetPosition() == 328 && ((ShapeOption)ShapeData.selection.Adjustments[2]).GetPosition() == 330)
                        {
                            dx = r.Width * ((Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600));
                            dy = r.Height * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[1]).GetValue()) / 21600f;
                            dz = r.Width * 2630f / 21600f;
                            dw = r.Height * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[2]).GetValue()) / 21600f;
                        }
                        break;
                    }
                case 4:
                    {
                        // With four values the slots are read in order 0 to 3 as dx, dy, dz and
                        // dw, without checking their positions.
                        dx = r.Width * ((Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600));
                        dy = r.Height * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[1]).GetValue()) / 21600f;
                        dz = r.Width * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[2]).GetValue()) / 21600f;
                        dw = r.Height * Convert.ToSingle(((ShapeOption)ShapeData.selection.Adjustments[3]).GetValue()) / 21600f;
                        break;
                    }
                default:
                    // For r of 216 by 216 these defaults give dx 55.0, dy 52.0, dz 26.3 and dw
                    // 81.93.
                    dx = r.Width * 0.25462964f;
                    dy = r.Height * 5200f / 21600f;
                    dz = r.Width * 2630f / 21600f;
                    dw = r.Height * 8193f / 21600f;
                    break;
            }

            // h is the thickness of the horizontal bar: dw is trimmed from both top and bottom, so
            // the bar spans r.Y + dw to r.Y + r.Height - dw. With the defaults above, h = 216 -
            // 163.86 = 52.14.
            h = r.Height - dw * 2;
            // w is the half-height of each arrowhead base measured from the centre line, so the
            // head corners land at r.Y + dy and r.Y + r.Height - dy. The defaults give w = 108 -
            // 52 = 56.
            w = r.Height / 2f - dy;

            // dv is the arrowhead length: each head's base stands dv in from its tip on the left
            // or right edge, 26.3 in the example.
            float dv = dz;

            // dm is the width of the vertical bar. (r.Width - dm) / 2 below reduces to dx, so the
            // bar spans r.X + dx to r.X + r.Width - dx, which is 55 to 161 in the example.
            float dm = r.Width - dx * 2;

            // The left tip sits on the centre line. pts[1] and pts[2] step right to the head base,
            // then down to the top of the horizontal bar.
            pts[0] = new PointF(r.X, r.Y + r.Height / 2f);
            pts[1] = new PointF(r.X + dv, r.Y + r.Height / 2f - w);
            pts[2] = new PointF(r.X + dv, r.Y + r.Height / 2f - h / 2f);

            // pts[3] to pts[6] rise along the left side of the vertical bar to r.Y, cross its top
            // and come back down to the horizontal bar.
            pts[3] = new PointF(r.X + (r.Width - dm) / 2f, r.Y + r.Height / 2f - h / 2f);
            pts[4] = new PointF(r.X + (r.Width - dm) / 2f, r.Y);
            pts[5] = new PointF(r.X + (r.Width - dm) / 2f + dm, r.Y);
            pts[6] = new PointF(r.X + (r.Width - dm) / 2f + dm, r.Y + r.Height / 2f - h / 2f);
            // The right head mirrors pts[1] and pts[2] about the vertical centre line, with its
            // tip pts[9] on the right edge at mid-height.
            pts[7] = new PointF(r.X + r.Width - dv, r.Y + r.Height / 2f - h / 2f);
            pts[8] = new PointF(r.X + r.Width - dv, r.Y + r.Height / 2f - w);
            pts[9] = new PointF(r.X + r.Width, r.Y + r.Height / 2f);
            // pts[10] to pts[17] retrace the upper half below the centre line. r.Y + r.Height/2 -
            // h/2 + h is the bottom of the horizontal bar, equal to r.Y + r.Height - dw.
            pts[10] = new PointF(r.X + r.Width - dv, r.Y + r.Height / 2f + w);
            pts[11] = new PointF(r.X + r.Width - dv, r.Y + r.Height / 2f - h / 2f + h);
            pts[12] = new PointF(r.X + (r.Width - dm) / 2f + dm, r.Y + r.Height / 2f - h / 2f + h);
            pts[13] = new PointF(r.X + (r.Width - dm) / 2f + dm, r.Y + r.Height);
            pts[14] = new PointF(r.X + (r.Width - dm) / 2f, r.Y + r.Height);
            pts[15] = new PointF(r.X + (r.Width - dm) / 2f, r.Y + r.Height / 2f - h / 2f + h);
            pts[16] = new PointF(r.X + dv, r.Y + r.Height / 2f - h / 2f + h);
            pts[17] = new PointF(r.X + dv, r.Y + r.Height / 2f + w);


            // AddPolygon closes the outline back to the left tip.
            gp.AddPolygon(pts);
            return gp;
        }
    }
}
