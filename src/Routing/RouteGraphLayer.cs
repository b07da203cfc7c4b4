/*
 * Renders one diagram shape as filled and stroked vector paths, unless
 * Config2.FeatureFlags.atbg(12344) returns true, in which case it returns at once. Three
 * adjustment numbers are read from Format.extra.kcd or defaulted, named through atbh, and passed
 * together with fixed operation rules, links, style rules, path segments and two point pairs to a
 * PathEngine.ShapeBuilder. That builder yields GraphicsPath objects for the shape's box. Each path
 * is filled and outlined under anti-aliasing, and then the shape's text is drawn before the
 * earlier smoothing mode is restored.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using bho;

namespace Routing
{
    /// <summary>
    /// Adds only the Draw override; drawing state such as Format, Graphics and the two text insets
    /// is inherited from the base renderer.
    /// </summary>
    internal class RouteGraphLayer : ShapeRendering5.ShapeRenderer
    {
        /// <summary>
        /// Forwards context, position and shape to the base constructor and stores nothing itself.
        /// </summary>
        internal RouteGraphLayer(Graphics2.RenderContext context, float x, float y, Diagramming.DiagramShape shape) : base(context, x, y, shape)
        {
        }

        /// <summary>
        /// Recreates all tables and the builder on every call, so repeated draws share no
        /// intermediate state.
        /// </summary>
        internal override void Draw() 
        {
            // This check stops drawing when it returns true, so a true result skips the shape and
            // its text entirely.
            if (Config2.FeatureFlags.atbg(12344))
                return;
            // Starting values only; each branch of the following test replaces all three.
            long adjust1 = 0L;
            long adjust2 = 0L;
            long adjust3 = 0L;
            // A null extra and an empty kcd list take the same path to 25000, 50000 and 25000.
            // Example: a list of two entries, 10000 and 20000, gives 10000, 20000 and the default
            // 25000.
            if (Format.extra != null)
                if (Format.extra.kcd.Count > 0)
                {
                    // A non-empty list is read at indices 0, 1 and 2; missing entries take the
                    // defaults below. Convert.ToInt64 throws on text that is not a number and
                    // rounds fractional numbers to the nearest integer.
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
            // Builds the three named adjustment values in a fixed order; this array is the first
            // argument to the builder.
            NamedValues.NamedValue[] adjustValues = new NamedValues.NamedValue[3]{new NamedValues.NamedValue(Config2.FeatureFlags.atbh(254118), adjust1), new NamedValues.NamedValue(Config2.FeatureFlags.atbh(254130), adjust2), new NamedValues.NamedValue(Config2.FeatureFlags.atbh(254142), adjust3)};
            // Forty-five rules, each made of an atbh name, a PropertyKind, three operands and a
            // flag. The operands combine literals such as 1, 2, 4, 50000 and 100000 with negative
            // codes that are shared with the links, style rules, segments and point pairs further
            // down. Only the final four rules pass true as the flag.
            Operations.OperationRule[] rules = new Operations.OperationRule[45]{new Operations.OperationRule(Config2.FeatureFlags.atbh(254154), (cbf.PropertyKind)0, 50000, -27273042329603L, -27273042329604L, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(254172), (cbf.PropertyKind)11, 0, 27273042316902L, -27273042329612L, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(254180), (cbf.PropertyKind)11, 0, 27273042316901L, -27273042329613L, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(254188), (cbf.PropertyKind)0, -27273042329604L, -27273042329614L, 100000, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(254196), (cbf.PropertyKind)0, -27273042329604L, -27273042329613L, 100000, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(254204), (cbf.PropertyKind)2, -27273042329615L, -27273042329616L, 4, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(254212), (cbf.PropertyKind)1, -27273042329653L, 0, -27273042329617L, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(254220), (cbf.PropertyKind)0, -27273042329618L, 2, 1, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(254228), (cbf.PropertyKind)0, -27273042329619L, -27273042329619L, 1, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(254236), (cbf.PropertyKind)0, -27273042329615L, -27273042329615L, 1, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(254244), (cbf.PropertyKind)1, -27273042329620L, 0, -27273042329621L, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(254254), (cbf.PropertyKind)14, -27273042329622L, 0, 0, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(254264), (cbf.PropertyKind)0, -27273042329623L, -27273042329602L, -27273042329619L, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(254274), (cbf.PropertyKind)0, 100000, -27273042329624L, -27273042329604L, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(254292), (cbf.PropertyKind)11, 0, 27273042316903L, -27273042329625L, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(254300), (cbf.PropertyKind)0, -27273042329604L, -27273042329626L, 100000, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(254308), (cbf.PropertyKind)1, -27273042329618L, -27273042329615L, 0, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(254316), (cbf.PropertyKind)0, -27273042329602L, -27273042329602L, 1, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(254324), (cbf.PropertyKind)0, -27273042329627L, -27273042329627L, 1, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(254332), (cbf.PropertyKind)1, -27273042329629L, 0, -27273042329630L, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(254340), (cbf.PropertyKind)14, -27273042329631L, 0, 0, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(254348), (cbf.PropertyKind)0, -27273042329632L, -27273042329618L, -27273042329602L, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(254356), (cbf.PropertyKind)1, -27273042329618L, -27273042329633L, 0, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(254364), (cbf.PropertyKind)1, -27273042329628L, -27273042329633L, 0, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(254372), (cbf.PropertyKind)1, -27273042329616L, 0, -27273042329615L, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(254380), (cbf.PropertyKind)0, -27273042329636L, 1, 2, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(254388), (cbf.PropertyKind)1, -27273042329634L, 0, -27273042329637L, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(254396), (cbf.PropertyKind)1, -27273042329635L, -27273042329637L, 0, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(254404), (cbf.PropertyKind)0, -27273042329616L, 1, 2, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(254414), (cbf.PropertyKind)1, -27273042329611L, 0, -27273042329640L, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(254422), (cbf.PropertyKind)1, -27273042329610L, 0, -27273042329627L, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(254430), (cbf.PropertyKind)5, -27273042329627L, -27273042329633L, 0, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(254444), (cbf.PropertyKind)1, -27273042329654L, 0, -27273042329643L, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(254458), (cbf.PropertyKind)1, 0, 0, -27273042329643L, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(254474), (cbf.PropertyKind)1, -27273042329610L, 0, -27273042329624L, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(254482), (cbf.PropertyKind)2, -27273042329618L, -27273042329628L, 2, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(254490), (cbf.PropertyKind)0, -27273042329615L, 1, 2, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(254500), (cbf.PropertyKind)5, -27273042329624L, -27273042329648L, 0, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(254514), (cbf.PropertyKind)1, -27273042329649L, 0, -27273042329655L, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(254530), (cbf.PropertyKind)1, -27273042329655L, -27273042329649L, 0, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(254546), (cbf.PropertyKind)1, -27273042329654L, 0, -27273042329649L, false), new Operations.OperationRule(Config2.FeatureFlags.atbh(254562), (cbf.PropertyKind)0, -27273042329603L, 1, 2, true), new Operations.OperationRule(Config2.FeatureFlags.atbh(254572), (cbf.PropertyKind)0, -27273042329601L, 1, 2, true), new Operations.OperationRule(Config2.FeatureFlags.atbh(254582), (cbf.PropertyKind)0, -27273042329601L, 1, 4, true), new Operations.OperationRule(Config2.FeatureFlags.atbh(254592), (cbf.PropertyKind)0, -27273042329601L, 3, 4, true)};
            // Five links of three codes each. The first two end in a code, and the last three end
            // in 0.
            Links3.LinkEntry[] links = new Links3.LinkEntry[5]{new Links3.LinkEntry(-27273042329608L, -27273042329647L, -27273042329654L), new Links3.LinkEntry(-27273042329642L, -27273042329639L, -27273042329655L), new Links3.LinkEntry(-27273042329610L, -27273042329641L, 0), new Links3.LinkEntry(-27273042329642L, -27273042329638L, 0), new Links3.LinkEntry(-27273042329610L, -27273042329648L, 0)};
            // In the first two rules the second to fourth slots hold Int64.MaxValue and the fifth
            // to seventh hold codes. The third rule swaps these groups.
            Styles.StyleRule[] styleRules = new Styles.StyleRule[3]{new Styles.StyleRule(false, Int64.MaxValue, Int64.MaxValue, Int64.MaxValue, 27273042316901L, 0, -27273042329613L, -27273042329642L, -27273042329634L), new Styles.StyleRule(false, Int64.MaxValue, Int64.MaxValue, Int64.MaxValue, 27273042316902L, 0, -27273042329612L, -27273042329610L, -27273042329638L), new Styles.StyleRule(false, 27273042316903L, 0, -27273042329625L, Int64.MaxValue, Int64.MaxValue, Int64.MaxValue, -27273042329642L, -27273042329611L)};
            // Each segment's values line up with its point kinds at two values per kind 1 or 2,
            // four per kind 3 and none for kind 0. For example, 1,3,2,2,2,2,3,0 in the first
            // segment gives 2+4+2+2+2+2+4 = 18 values. The third segment begins with the first
            // segment's eighteen values, has no closing kind 0, and alone uses fill mode 0 with
            // its first flag true.
            PathSegments.PathSegment[] segments = new PathSegments.PathSegment[3]{new PathSegments.PathSegment(new bpd.PointKind[8]{(bpd.PointKind)1, (bpd.PointKind)3, (bpd.PointKind)2, (bpd.PointKind)2, (bpd.PointKind)2, (bpd.PointKind)2, (bpd.PointKind)3, (bpd.PointKind)0}, new long[18]{-27273042329608L, -27273042329618L, -27273042329602L, -27273042329618L, -27273042329654L, -27273042329645L, -27273042329642L, -27273042329638L, -27273042329610L, -27273042329641L, -27273042329642L, -27273042329639L, -27273042329642L, -27273042329635L, -27273042329602L, -27273042329618L, -27273042329644L, -27273042329643L}, 0, 0, (bho.PathFillMode)1, false, false), new PathSegments.PathSegment(new bpd.PointKind[4]{(bpd.PointKind)1, (bpd.PointKind)3, (bpd.PointKind)3, (bpd.PointKind)0}, new long[10]{-27273042329610L, -27273042329615L, -27273042329602L, -27273042329618L, -27273042329656L, -27273042329650L, -27273042329602L, -27273042329618L, -27273042329652L, -27273042329651L}, 0, 0, (bho.PathFillMode)5, false, false), new PathSegments.PathSegment(new bpd.PointKind[11]{(bpd.PointKind)1, (bpd.PointKind)3, (bpd.PointKind)2, (bpd.PointKind)2, (bpd.PointKind)2, (bpd.PointKind)2, (bpd.PointKind)3, (bpd.PointKind)2, (bpd.PointKind)3, (bpd.PointKind)2, (bpd.PointKind)3}, new long[30]{-27273042329608L, -27273042329618L, -27273042329602L, -27273042329618L, -27273042329654L, -27273042329645L, -27273042329642L, -27273042329638L, -27273042329610L, -27273042329641L, -27273042329642L, -27273042329639L, -27273042329642L, -27273042329635L, -27273042329602L, -27273042329618L, -27273042329644L, -27273042329643L, -27273042329608L, -27273042329618L, -27273042329602L, -27273042329618L, -27273042329654L, -27273042329655L, -27273042329610L, -27273042329615L, -27273042329602L, -27273042329618L, -27273042329656L, -27273042329650L}, 0, 0, (bho.PathFillMode)0, true, false)};
            // All tables are supplied at construction, and ApplySource runs next, before
            // BuildPaths is reached.
            PathEngine.ShapeBuilder builder = new PathEngine.ShapeBuilder(adjustValues, rules, links, styleRules, segments, new Points.PointPair(-27273042329608L, -27273042329609L), new Points.PointPair(-27273042329610L, -27273042329611L));
            builder.ApplySource((cld.RenderQuality)0);
            // TextInsetTop supplies X and TextInsetRight supplies Y, while Format.Bounds()
            // supplies width and height. BuildPaths receives exactly these four values.
            RectangleF bounds = new RectangleF(TextInsetTop, TextInsetRight, Format.Bounds().Width, Format.Bounds().Height);
            // The returned SmoothingMode is stored so that the closing imethod_55 call can pass it
            // back after the text.
            SmoothingMode previousMode = Graphics.imethod_54();
            Graphics.imethod_55(SmoothingMode.AntiAlias);
            // A single pen is made from the stroke settings and shared by all paths in the loop.
            Pen pen = App.Diagrams.Rendering.DiagramRenderer.CreateLinePen(Format.Stroke());
            GraphicsPath[] paths = builder.BuildPaths(bounds.X, bounds.Y, bounds.Width, bounds.Height);
            int count = paths.Length;
            // An empty result ends the method before any fill, outline or text is drawn.
            if (count == 0)
                return;
            // Paths are drawn in returned order, so where they overlap, later ones cover earlier
            // ones. Each path is filled before it is stroked, so its outline lands on top of its
            // own fill.
            for (int i = 0; i < count; i++)
            {
                // When the style reports none the fill is skipped, but the outline below still
                // runs. The brush depends on both the style and the current path, so it is made
                // inside the loop.
                if (!Format.Style().GetIsNone())
                {
                    Brush brush = App.Diagrams.Rendering.DiagramRenderer.CreatePathBrush(Format.Style(), paths[i]);
                    Graphics.FillPath(brush, paths[i]);
                }
                // An empty stroke skips outlining. If the style is also none, no path leaves any
                // mark.
                if (!Format.Stroke().IsEmpty())
                    Graphics.imethod_18(pen, paths[i]);
            }
            // Drawing text after the loop places it over every path, still with anti-aliasing on.
            base.DrawText();
            // Restores the saved smoothing mode so the anti-aliasing set for this shape does not
            // carry over to later drawing.
            Graphics.imethod_55(previousMode);
        }
    }
}
