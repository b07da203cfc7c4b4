/*
 * Draws one diagram shape as filled and outlined vector paths, but only when
 * Config2.FeatureFlags.atbg(12340) returns true; otherwise nothing is drawn. Up to three
 * adjustment numbers are taken from Format.extra.kcd or from defaults, then handed to a
 * PathEngine.ShapeBuilder together with fixed tables of operation rules, links, style rules, path
 * segments and two point pairs. The builder turns these into GraphicsPath objects for the shape's
 * box. Each path is filled with the shape's style and stroked with its line pen under
 * anti-aliasing, and the shape's text is drawn last.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using bho;

namespace Overlay2
{
    /// <summary>
    /// Declares no members of its own besides Draw; Format, Graphics, TextInsetTop, TextInsetRight
    /// and DrawText all come from the base renderer.
    /// </summary>
    internal class GraphPathLayer : ShapeRendering5.ShapeRenderer
    {
        /// <summary>
        /// Holds no extra state, so context, position and shape go straight to the base constructor
        /// unchanged.
        /// </summary>
        internal GraphPathLayer(Graphics2.RenderContext context, float x, float y, Diagramming.DiagramShape shape) : base(context, x, y, shape)
        {
        }

        /// <summary>
        /// Builds every table and a new builder on each call, so nothing carries over from one draw
        /// to the next.
        /// </summary>
        internal override void Draw() 
        {
            // The whole body is guarded by this check; a false result leaves the shape, including
            // its text, undrawn.
            if (Config2.FeatureFlags.atbg(12340))
            {
                // These zeros never reach the builder, because every branch below assigns all
                // three values.
                long adjust1 = 0L;
                long adjust2 = 0L;
                long adjust3 = 0L;
                // A missing Format.extra and an empty kcd list both yield 25000, 50000 and 25000.
                // Example: a list holding only 30000 yields 30000, 50000 and 25000.
                if (Format.extra != null)
                    if (Format.extra.kcd.Count > 0)
                    {
                        // A non-empty list is read at indices 0, 1 and 2; missing entries take the
                        // defaults below. Convert.ToInt64 throws on text that is not a number
                        // and rounds fractional numbers to the nearest integer.
                        adjust1 = Convert.ToInt64(Format.extra.kcd[0]);
                        adjust2 = Format.extra.kcd.Count > 1 ? Convert.ToInt64(Format.extra.kcd[1]) : 50000;
                        adjust3 = Format.extra.kcd.Count > 2 ? Convert.ToInt64(Format.extra.kcd[2]) : 25000;
                    }
                    else
                    {
                        adjust1 = 25000;
                        adjust2 = 50000;
                        adjust3 = 25000;
                    }
                else
                {
                    adjust1 = 25000;
                    adjust2 = 50000;
                    adjust3 = 25000;
                }
                // Each adjustment value is paired with a name from atbh, in the order adjust1,
                // adjust2, adjust3, and the array is the builder's first argument.
                NamedValues.NamedValue[] adjustValues = new NamedValues.NamedValue[3]{new NamedValues.NamedValue(Config2.FeatureFlags.atbh(253636), adjust1), new NamedValues.NamedValue(Config2.FeatureFlags.atbh(253648), adjust2), new NamedValues.NamedValue(Config2.FeatureFlags.atbh(253660), adjust3)};
                // Each rule has a name from atbh, a PropertyKind, three operands and a flag.
                // Operands mix small literals such as 1, 2, 4, 50000 and 100000 with large
                // negative codes, and the same codes recur in the links, style rules, segments and
                // point pairs below. Only the last five rules pass true as the flag.
                Operations.OperationRule[] rules = new Operations.OperationRule[45]{new Operations.OperationRule(Config2.FeatureFlags.atbh(253672), (cbf.PropertyKind)0, 50000, -27273042329603L, -27273042329604L, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(253690), (cbf.PropertyKind)11, 0, 27273042316902L, -27273042329612L, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(253698), (cbf.PropertyKind)11, 0, 27273042316901L, -27273042329613L, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(253706), (cbf.PropertyKind)0, -27273042329604L, -27273042329614L, 100000, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(253714), (cbf.PropertyKind)0, -27273042329604L, -27273042329613L, 100000, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(253722), (cbf.PropertyKind)2, -27273042329615L, -27273042329616L, 4, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(253730), (cbf.PropertyKind)1, -27273042329652L, 0, -27273042329617L, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(253738), (cbf.PropertyKind)0, -27273042329618L, 2, 1, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(253746), (cbf.PropertyKind)0, -27273042329619L, -27273042329619L, 1, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(253754), (cbf.PropertyKind)0, -27273042329615L, -27273042329615L, 1, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(253762), (cbf.PropertyKind)1, -27273042329620L, 0, -27273042329621L, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(253772), (cbf.PropertyKind)14, -27273042329622L, 0, 0, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(253782), (cbf.PropertyKind)0, -27273042329623L, -27273042329602L, -27273042329619L, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(253792), (cbf.PropertyKind)0, 100000, -27273042329624L, -27273042329604L, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(253810), (cbf.PropertyKind)11, 0, 27273042316903L, -27273042329625L, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(253818), (cbf.PropertyKind)0, -27273042329604L, -27273042329626L, 100000, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(253826), (cbf.PropertyKind)1, -27273042329618L, -27273042329615L, 0, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(253834), (cbf.PropertyKind)0, -27273042329602L, -27273042329602L, 1, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(253842), (cbf.PropertyKind)0, -27273042329627L, -27273042329627L, 1, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(253850), (cbf.PropertyKind)1, -27273042329629L, 0, -27273042329630L, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(253858), (cbf.PropertyKind)14, -27273042329631L, 0, 0, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(253866), (cbf.PropertyKind)0, -27273042329632L, -27273042329618L, -27273042329602L, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(253874), (cbf.PropertyKind)1, -27273042329618L, -27273042329633L, 0, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(253882), (cbf.PropertyKind)1, -27273042329628L, -27273042329633L, 0, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(253890), (cbf.PropertyKind)1, -27273042329616L, 0, -27273042329615L, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(253898), (cbf.PropertyKind)0, -27273042329636L, 1, 2, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(253906), (cbf.PropertyKind)1, -27273042329634L, 0, -27273042329637L, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(253914), (cbf.PropertyKind)1, -27273042329635L, -27273042329637L, 0, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(253922), (cbf.PropertyKind)0, -27273042329616L, 1, 2, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(253932), (cbf.PropertyKind)1, -27273042329611L, 0, -27273042329640L, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(253940), (cbf.PropertyKind)1, -27273042329608L, -27273042329627L, 0, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(253948), (cbf.PropertyKind)5, -27273042329627L, -27273042329633L, 0, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(253962), (cbf.PropertyKind)1, 0, 0, -27273042329643L, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(253978), (cbf.PropertyKind)1, -27273042329608L, -27273042329624L, 0, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(253986), (cbf.PropertyKind)2, -27273042329618L, -27273042329628L, 2, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(253994), (cbf.PropertyKind)0, -27273042329615L, 1, 2, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(254004), (cbf.PropertyKind)5, -27273042329624L, -27273042329647L, 0, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(254018), (cbf.PropertyKind)1, -27273042329648L, 0, -27273042329643L, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(254034), (cbf.PropertyKind)1, -27273042329643L, -27273042329648L, 0, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(254050), (cbf.PropertyKind)1, 0, 0, -27273042329648L, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(254066), (cbf.PropertyKind)0, -27273042329603L, 1, 2, true), new Operations.OperationRule(Config2.FeatureFlags.atbh(254076), (cbf.PropertyKind)0, -27273042329601L, 1, 2, true), new Operations.OperationRule(Config2.FeatureFlags.atbh(254086), (cbf.PropertyKind)0, -27273042329601L, 1, 3, true), new Operations.OperationRule(Config2.FeatureFlags.atbh(254096), (cbf.PropertyKind)0, -27273042329601L, 1, 4, true), new Operations.OperationRule(Config2.FeatureFlags.atbh(254106), (cbf.PropertyKind)0, -27273042329601L, 3, 4, true)};
                // Five links of three codes each; only the last one has 0 as its third value.
                Links3.LinkEntry[] links = new Links3.LinkEntry[5]{new Links3.LinkEntry(-27273042329608L, -27273042329647L, -27273042329653L), new Links3.LinkEntry(-27273042329642L, -27273042329638L, -27273042329653L), new Links3.LinkEntry(-27273042329608L, -27273042329641L, -27273042329654L), new Links3.LinkEntry(-27273042329642L, -27273042329639L, -27273042329655L), new Links3.LinkEntry(-27273042329610L, -27273042329646L, 0)};
                // The first two style rules put Int64.MaxValue in their second to fourth slots and
                // codes in the fifth to seventh. The third rule does the reverse.
                Styles.StyleRule[] styleRules = new Styles.StyleRule[3]{new Styles.StyleRule(false, Int64.MaxValue, Int64.MaxValue, Int64.MaxValue, 27273042316901L, 0, -27273042329613L, -27273042329642L, -27273042329634L), new Styles.StyleRule(false, Int64.MaxValue, Int64.MaxValue, Int64.MaxValue, 27273042316902L, 0, -27273042329612L, -27273042329610L, -27273042329638L), new Styles.StyleRule(false, 27273042316903L, 0, -27273042329625L, Int64.MaxValue, Int64.MaxValue, Int64.MaxValue, -27273042329642L, -27273042329611L)};
                // Each segment pairs a run of point kinds with a run of values. In every segment
                // here the value count equals two for each kind 1 or 2 and four for each kind 3,
                // with none for kind 0. For example, the first segment's 1,2,2,3,3,2,0 gives
                // 2+2+2+4+4+2 = 16, matching its sixteen values. The third segment opens with the
                // second segment's twelve values, ends without a kind 0, and is the only one with
                // fill mode 0 and its first flag set to true.
                PathSegments.PathSegment[] segments = new PathSegments.PathSegment[3]{new PathSegments.PathSegment(new bpd.PointKind[7]{(bpd.PointKind)1, (bpd.PointKind)2, (bpd.PointKind)2, (bpd.PointKind)3, (bpd.PointKind)3, (bpd.PointKind)2, (bpd.PointKind)0}, new long[16]{-27273042329608L, -27273042329641L, -27273042329642L, -27273042329638L, -27273042329642L, -27273042329634L, -27273042329602L, -27273042329618L, -27273042329643L, -27273042329649L, -27273042329602L, -27273042329618L, -27273042329651L, -27273042329650L, -27273042329642L, -27273042329639L}, 0, 0, (bho.PathFillMode)1, false, false), new PathSegments.PathSegment(new bpd.PointKind[5]{(bpd.PointKind)1, (bpd.PointKind)3, (bpd.PointKind)2, (bpd.PointKind)3, (bpd.PointKind)0}, new long[12]{-27273042329610L, -27273042329628L, -27273042329602L, -27273042329618L, 0, -5400000, -27273042329608L, -27273042329609L, -27273042329602L, -27273042329618L, -27273042329656L, -27273042329655L}, 0, 0, (bho.PathFillMode)5, false, false), new PathSegments.PathSegment(new bpd.PointKind[11]{(bpd.PointKind)1, (bpd.PointKind)3, (bpd.PointKind)2, (bpd.PointKind)3, (bpd.PointKind)2, (bpd.PointKind)3, (bpd.PointKind)2, (bpd.PointKind)2, (bpd.PointKind)2, (bpd.PointKind)2, (bpd.PointKind)3}, new long[30]{-27273042329610L, -27273042329628L, -27273042329602L, -27273042329618L, 0, -5400000, -27273042329608L, -27273042329609L, -27273042329602L, -27273042329618L, -27273042329656L, -27273042329655L, -27273042329610L, -27273042329628L, -27273042329602L, -27273042329618L, 0, -27273042329643L, -27273042329642L, -27273042329639L, -27273042329608L, -27273042329641L, -27273042329642L, -27273042329638L, -27273042329642L, -27273042329634L, -27273042329602L, -27273042329618L, -27273042329643L, -27273042329649L}, 0, 0, (bho.PathFillMode)0, true, false)};
                // The builder takes all tables at construction, and ApplySource is called on it
                // before any paths are built.
                PathEngine.ShapeBuilder builder = new PathEngine.ShapeBuilder(adjustValues, rules, links, styleRules, segments, new Points.PointPair(-27273042329608L, -27273042329609L), new Points.PointPair(-27273042329610L, -27273042329611L));
                builder.ApplySource((cld.RenderQuality)0);
                // X comes from TextInsetTop and Y from TextInsetRight, while width and height come
                // from Format.Bounds(). These four numbers are the only geometry passed to
                // BuildPaths.
                RectangleF bounds = new RectangleF(TextInsetTop, TextInsetRight, Format.Bounds().Width, Format.Bounds().Height);
                // The SmoothingMode returned here is kept so that it can be handed back to
                // imethod_55 once text has been drawn.
                SmoothingMode previousMode = Graphics.imethod_54();
                Graphics.imethod_55(SmoothingMode.AntiAlias);
                // The pen is created once before the loop and reused for every path's outline.
                Pen pen = App.Diagrams.Rendering.DiagramRenderer.CreateLinePen(Format.Stroke());
                GraphicsPath[] paths = builder.BuildPaths(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                int count = paths.Length;
                // With no paths, the method stops before any fill, stroke or text.
                if (count == 0)
                    return;
                // Paths are painted in the order BuildPaths returns them, so a later path covers
                // an earlier one where they overlap. Within one path, the fill goes down before
                // the outline, which keeps the stroke visible on top.
                for (int i = 0; i < count; i++)
                {
                    // A style that reports none skips only the fill. Otherwise a brush is made for
                    // each path, because CreatePathBrush takes the path as well as the style.
                    if (!Format.Style().GetIsNone())
                    {
                        Brush brush = App.Diagrams.Rendering.DiagramRenderer.CreatePathBrush(Format.Style(), paths[i]);
                        Graphics.FillPath(brush, paths[i]);
                    }
                    // An empty stroke leaves the path fill-only. With both a none style and an
                    // empty stroke, the loop paints nothing.
                    if (!Format.Stroke().IsEmpty())
                        Graphics.imethod_18(pen, paths[i]);
                }
                // Text is drawn after every path, so it lies above them and is still drawn under
                // AntiAlias.
                base.DrawText();
                // Hands back the mode saved before drawing, so later drawing on this Graphics is
                // not left anti-aliased by this shape.
                Graphics.imethod_55(previousMode);
            }
        }
    }
}
