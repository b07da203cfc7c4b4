/*
 * Draws a preset shape through a table-driven geometry engine rather than computing points
 * directly. Draw collects three adjust values, 46 guide rules, five link entries, three style
 * rules and three path segments, then hands them all to PathEngine.ShapeBuilder. It then asks the
 * builder for GraphicsPaths sized to the shape's bounds. Each returned path is filled with a brush
 * from Format.Style() and outlined with a pen from Format.Stroke(), with anti-aliasing on, before
 * the base class draws the text. All of this happens only while feature flag 12348 is set;
 * otherwise Draw paints nothing at all.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using Guides = cbf;
using PathPoints = bpd;

namespace App.Shapes.Rendering
{
  internal class ShapeDrawer : ShapeRendering5.ShapeRenderer
  {
    internal ShapeDrawer(Graphics2.RenderContext From, float CWidth, float CHeight, Diagramming.DiagramShape To)
      : base(From, CWidth, CHeight, To)
    {
      Runtime3.Bootstrap.EnsureInitialized();
    }

    internal override void Draw()
    {
      // The whole body sits under this flag, so when it is clear there is no fill, no outline and
      // no text, and the smoothing mode is never touched.
      if (Config2.FeatureFlags.IsEnabled(12348))
      {
        long num1 = 0;
        long num2 = 0;
        long num3 = 0;
        // The defaults 25000, 50000 and 25000 apply both when there is no extra data and when its
        // adjust list is empty. With a non-empty list, only the missing trailing entries take
        // defaults; for example, a list holding just 10000 yields 10000, 50000 and 25000.
        if (this.Format.extra != null)
        {
          if (this.Format.extra.AdjustValues.Count > 0)
          {
            // Only the first three entries are read; missing ones take the defaults below and any
            // further ones are ignored. Convert.ToInt64 rounds a fractional stored value to
            // the nearest whole number, ties going to the even one.
            num1 = System.Convert.ToInt64(this.Format.extra.AdjustValues[0]);
            num2 = this.Format.extra.AdjustValues.Count > 1 ? System.Convert.ToInt64(this.Format.extra.AdjustValues[1]) : 50000L;
            num3 = this.Format.extra.AdjustValues.Count > 2 ? System.Convert.ToInt64(this.Format.extra.AdjustValues[2]) : 25000L;
          }
          else
          {
            num1 = 25000L;
            num2 = 50000L;
            num3 = 25000L;
          }
        }
        else
        {
          num1 = 25000L;
          num2 = 50000L;
          num3 = 25000L;
        }
        // The three values are paired, in slot order 0, 1, 2, with names fetched through
        // GetString. The array becomes ShapeBuilder's first argument, and its three slots match
        // the three values read above.
        NamedValues.NamedValue[] AdjustValueList = new NamedValues.NamedValue[3];
        AdjustValueList[0] = new NamedValues.NamedValue(Config2.FeatureFlags.GetString(254604), num1);
        AdjustValueList[1] = new NamedValues.NamedValue(Config2.FeatureFlags.GetString(254616), num2);
        AdjustValueList[2] = new NamedValues.NamedValue(Config2.FeatureFlags.GetString(254628), num3);
        // Each of the 46 guide rules has a name from GetString, an operation kind (MultiplyDivide,
        // Pin, AddDivide, AddSubtract, SquareRoot or ArcTan2), three long operands and a final
        // flag. Literal operands such as 1, 2, 4, 50000 and 100000 appear next to large constants
        // that ShapeBuilder interprets. Only the last four rules pass true as the flag.
        // ShapeBuilder receives the rules in the order written, so an edit should keep each entry
        // in its place.
        Operations.OperationRule[] GeometryList = new Operations.OperationRule[46]
        {
          new Operations.OperationRule(Config2.FeatureFlags.GetString(254640), Guides.PropertyKind.MultiplyDivide, 50000L, -27273042329602L, -27273042329604L, false),
          new Operations.OperationRule(Config2.FeatureFlags.GetString(254658), Guides.PropertyKind.Pin, 0L, 27273042316902L, -27273042329612L, false),
          new Operations.OperationRule(Config2.FeatureFlags.GetString(254666), Guides.PropertyKind.Pin, 0L, 27273042316901L, 100000L, false),
          new Operations.OperationRule(Config2.FeatureFlags.GetString(254674), Guides.PropertyKind.MultiplyDivide, -27273042329604L, -27273042329614L, 100000L, false),
          new Operations.OperationRule(Config2.FeatureFlags.GetString(254682), Guides.PropertyKind.MultiplyDivide, -27273042329604L, -27273042329613L, 100000L, false),
          new Operations.OperationRule(Config2.FeatureFlags.GetString(254690), Guides.PropertyKind.AddDivide, -27273042329615L, -27273042329616L, 4L, false),
          new Operations.OperationRule(Config2.FeatureFlags.GetString(254698), Guides.PropertyKind.AddSubtract, -27273042329654L, 0L, -27273042329617L, false),
          new Operations.OperationRule(Config2.FeatureFlags.GetString(254706), Guides.PropertyKind.MultiplyDivide, -27273042329618L, 2L, 1L, false),
          new Operations.OperationRule(Config2.FeatureFlags.GetString(254714), Guides.PropertyKind.MultiplyDivide, -27273042329619L, -27273042329619L, 1L, false),
          new Operations.OperationRule(Config2.FeatureFlags.GetString(254722), Guides.PropertyKind.MultiplyDivide, -27273042329615L, -27273042329615L, 1L, false),
          new Operations.OperationRule(Config2.FeatureFlags.GetString(254730), Guides.PropertyKind.AddSubtract, -27273042329620L, 0L, -27273042329621L, false),
          new Operations.OperationRule(Config2.FeatureFlags.GetString(254740), Guides.PropertyKind.SquareRoot, -27273042329622L, 0L, 0L, false),
          new Operations.OperationRule(Config2.FeatureFlags.GetString(254750), Guides.PropertyKind.MultiplyDivide, -27273042329623L, -27273042329603L, -27273042329619L, false),
          new Operations.OperationRule(Config2.FeatureFlags.GetString(254760), Guides.PropertyKind.MultiplyDivide, 100000L, -27273042329624L, -27273042329604L, false),
          new Operations.OperationRule(Config2.FeatureFlags.GetString(254778), Guides.PropertyKind.Pin, 0L, 27273042316903L, -27273042329625L, false),
          new Operations.OperationRule(Config2.FeatureFlags.GetString(254786), Guides.PropertyKind.MultiplyDivide, -27273042329604L, 27273042316903L, 100000L, false),
          new Operations.OperationRule(Config2.FeatureFlags.GetString(254794), Guides.PropertyKind.AddSubtract, -27273042329618L, -27273042329615L, 0L, false),
          new Operations.OperationRule(Config2.FeatureFlags.GetString(254802), Guides.PropertyKind.MultiplyDivide, -27273042329603L, -27273042329603L, 1L, false),
          new Operations.OperationRule(Config2.FeatureFlags.GetString(254810), Guides.PropertyKind.MultiplyDivide, -27273042329627L, -27273042329627L, 1L, false),
          new Operations.OperationRule(Config2.FeatureFlags.GetString(254818), Guides.PropertyKind.AddSubtract, -27273042329629L, 0L, -27273042329630L, false),
          new Operations.OperationRule(Config2.FeatureFlags.GetString(254826), Guides.PropertyKind.SquareRoot, -27273042329631L, 0L, 0L, false),
          new Operations.OperationRule(Config2.FeatureFlags.GetString(254834), Guides.PropertyKind.MultiplyDivide, -27273042329632L, -27273042329618L, -27273042329603L, false),
          new Operations.OperationRule(Config2.FeatureFlags.GetString(254842), Guides.PropertyKind.AddSubtract, -27273042329618L, -27273042329633L, 0L, false),
          new Operations.OperationRule(Config2.FeatureFlags.GetString(254850), Guides.PropertyKind.AddSubtract, -27273042329628L, -27273042329633L, 0L, false),
          new Operations.OperationRule(Config2.FeatureFlags.GetString(254858), Guides.PropertyKind.AddSubtract, -27273042329616L, 0L, -27273042329615L, false),
          new Operations.OperationRule(Config2.FeatureFlags.GetString(254866), Guides.PropertyKind.MultiplyDivide, -27273042329636L, 1L, 2L, false),
          new Operations.OperationRule(Config2.FeatureFlags.GetString(254874), Guides.PropertyKind.AddSubtract, -27273042329634L, 0L, -27273042329637L, false),
          new Operations.OperationRule(Config2.FeatureFlags.GetString(254882), Guides.PropertyKind.AddSubtract, -27273042329635L, -27273042329637L, 0L, false),
          new Operations.OperationRule(Config2.FeatureFlags.GetString(254890), Guides.PropertyKind.MultiplyDivide, -27273042329616L, 1L, 2L, false),
          new Operations.OperationRule(Config2.FeatureFlags.GetString(254900), Guides.PropertyKind.AddSubtract, -27273042329610L, 0L, -27273042329640L, false),
          new Operations.OperationRule(Config2.FeatureFlags.GetString(254908), Guides.PropertyKind.AddSubtract, -27273042329609L, -27273042329627L, 0L, false),
          new Operations.OperationRule(Config2.FeatureFlags.GetString(254916), Guides.PropertyKind.ArcTan2, -27273042329627L, -27273042329633L, 0L, false),
          new Operations.OperationRule(Config2.FeatureFlags.GetString(254930), Guides.PropertyKind.AddSubtract, 0L, 0L, -27273042329643L, false),
          new Operations.OperationRule(Config2.FeatureFlags.GetString(254946), Guides.PropertyKind.AddSubtract, -27273042329609L, -27273042329624L, 0L, false),
          new Operations.OperationRule(Config2.FeatureFlags.GetString(254954), Guides.PropertyKind.AddDivide, -27273042329618L, -27273042329628L, 2L, false),
          new Operations.OperationRule(Config2.FeatureFlags.GetString(254962), Guides.PropertyKind.MultiplyDivide, -27273042329615L, 1L, 2L, false),
          new Operations.OperationRule(Config2.FeatureFlags.GetString(254972), Guides.PropertyKind.ArcTan2, -27273042329624L, -27273042329647L, 0L, false),
          new Operations.OperationRule(Config2.FeatureFlags.GetString(254986), Guides.PropertyKind.AddSubtract, -27273042329648L, 0L, -27273042329643L, false),
          new Operations.OperationRule(Config2.FeatureFlags.GetString(255002), Guides.PropertyKind.AddSubtract, 0L, 0L, -27273042329649L, false),
          new Operations.OperationRule(Config2.FeatureFlags.GetString(255020), Guides.PropertyKind.AddSubtract, -27273042329655L, 0L, -27273042329643L, false),
          new Operations.OperationRule(Config2.FeatureFlags.GetString(255036), Guides.PropertyKind.AddSubtract, -27273042329643L, -27273042329648L, 0L, false),
          new Operations.OperationRule(Config2.FeatureFlags.GetString(255052), Guides.PropertyKind.AddSubtract, -27273042329655L, 0L, -27273042329648L, false),
          new Operations.OperationRule(Config2.FeatureFlags.GetString(255068), Guides.PropertyKind.MultiplyDivide, -27273042329602L, 1L, 2L, true),
          new Operations.OperationRule(Config2.FeatureFlags.GetString(255078), Guides.PropertyKind.MultiplyDivide, -27273042329601L, 1L, 4L, true),
          new Operations.OperationRule(Config2.FeatureFlags.GetString(255088), Guides.PropertyKind.MultiplyDivide, -27273042329601L, 3L, 4L, true),
          new Operations.OperationRule(Config2.FeatureFlags.GetString(255100), Guides.PropertyKind.MultiplyDivide, -27273042329601L, 1L, 2L, true)
        };
        // Five link entries, each holding three long operands, are passed as ShapeBuilder's third
        // argument. The last entry has 0 as its third operand, while the other four share one of
        // two repeated constants there.
        Links3.LinkEntry[] links = new Links3.LinkEntry[5]
        {
          new Links3.LinkEntry(-27273042329641L, -27273042329609L, -27273042329656L),
          new Links3.LinkEntry(-27273042329638L, -27273042329642L, -27273042329656L),
          new Links3.LinkEntry(-27273042329647L, -27273042329609L, -27273042329656L),
          new Links3.LinkEntry(-27273042329646L, -27273042329611L, -27273042329655L),
          new Links3.LinkEntry(-27273042329639L, -27273042329642L, 0L)
        };
        // Each of the three style rules fills one block of three operands with long.MaxValue. The
        // first two rules set the second to fourth arguments and leave the fifth to seventh at
        // long.MaxValue, and the third rule does the reverse. All three set the last two arguments
        // and start with false.
        global::Styles.StyleRule[] styleRules = new global::Styles.StyleRule[3]
        {
          new global::Styles.StyleRule(false, 27273042316901L, 0L, -27273042329613L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329635L, -27273042329642L),
          new global::Styles.StyleRule(false, 27273042316902L, 0L, -27273042329612L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329638L, -27273042329609L),
          new global::Styles.StyleRule(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316903L, 0L, -27273042329625L, -27273042329610L, -27273042329642L)
        };
        // Each path segment pairs an array of point kinds with an array of long values. In all
        // three segments the values come two per MoveTo or LineTo and four per ArcTo. So segment
        // 0's six assigned kinds take 2+2+2+4+4+2 = 16 values, segment 1's four take 12, and
        // segment 2's eleven take 30. When a segment is edited, its kinds and values have to
        // change together.
        PathSegments.PathSegment[] pathList = new PathSegments.PathSegment[3];
        PathPoints.PointKind[] pointKinds1 = new PathPoints.PointKind[7];
        pointKinds1[0] = PathPoints.PointKind.MoveTo;
        pointKinds1[1] = PathPoints.PointKind.LineTo;
        pointKinds1[2] = PathPoints.PointKind.LineTo;
        pointKinds1[3] = PathPoints.PointKind.ArcTo;
        pointKinds1[4] = PathPoints.PointKind.ArcTo;
        pointKinds1[5] = PathPoints.PointKind.LineTo;
        // Segment 0 uses PathFillMode.Normal and passes false for both trailing flags.
        pathList[0] = new PathSegments.PathSegment(pointKinds1, new long[]
        {
          -27273042329641L, -27273042329609L, -27273042329639L, -27273042329642L,
          -27273042329635L, -27273042329642L, -27273042329618L, -27273042329603L,
          -27273042329651L, -27273042329652L, -27273042329618L, -27273042329603L,
          -27273042329653L, -27273042329649L, -27273042329638L, -27273042329642L
        }, 0L, 0L, bho.PathFillMode.Normal, false, false);
        PathPoints.PointKind[] pointKinds2 = new PathPoints.PointKind[5];
        pointKinds2[0] = PathPoints.PointKind.MoveTo;
        pointKinds2[1] = PathPoints.PointKind.ArcTo;
        pointKinds2[2] = PathPoints.PointKind.LineTo;
        pointKinds2[3] = PathPoints.PointKind.ArcTo;
        // Segment 1 uses PathFillMode.DarkenLess. Its values end with an ArcTo whose last operand
        // is the literal -5400000.
        pathList[1] = new PathSegments.PathSegment(pointKinds2, new long[]
        {
          -27273042329618L, -27273042329611L, -27273042329618L, -27273042329603L,
          -27273042329655L, -27273042329655L, -27273042329615L, -27273042329609L,
          -27273042329618L, -27273042329603L, -27273042329657L, -5400000L
        }, 0L, 0L, bho.PathFillMode.DarkenLess, false, false);
        PathPoints.PointKind[] pointKinds3 = new PathPoints.PointKind[11];
        pointKinds3[0] = PathPoints.PointKind.MoveTo;
        pointKinds3[1] = PathPoints.PointKind.ArcTo;
        pointKinds3[2] = PathPoints.PointKind.LineTo;
        pointKinds3[3] = PathPoints.PointKind.LineTo;
        pointKinds3[4] = PathPoints.PointKind.LineTo;
        pointKinds3[5] = PathPoints.PointKind.LineTo;
        pointKinds3[6] = PathPoints.PointKind.ArcTo;
        pointKinds3[7] = PathPoints.PointKind.LineTo;
        pointKinds3[8] = PathPoints.PointKind.ArcTo;
        pointKinds3[9] = PathPoints.PointKind.LineTo;
        pointKinds3[10] = PathPoints.PointKind.ArcTo;
        // Segment 2 reuses runs of values from the other two segments. Its last ten values equal
        // segment 1's last ten, and its values from the ninth to the sixteenth equal segment 0's
        // first eight. It uses PathFillMode.None and passes true as the first trailing flag.
        pathList[2] = new PathSegments.PathSegment(pointKinds3, new long[]
        {
          -27273042329646L, -27273042329645L, -27273042329618L, -27273042329603L,
          -27273042329653L, -27273042329649L, -27273042329638L, -27273042329642L,
          -27273042329641L, -27273042329609L, -27273042329639L, -27273042329642L,
          -27273042329635L, -27273042329642L, -27273042329618L, -27273042329603L,
          -27273042329651L, -27273042329643L, -27273042329618L, -27273042329611L,
          -27273042329618L, -27273042329603L, -27273042329655L, -27273042329655L,
          -27273042329615L, -27273042329609L, -27273042329618L, -27273042329603L,
          -27273042329657L, -5400000L
        }, 0L, 0L, bho.PathFillMode.None, true, false);
        Points.PointPair north = new Points.PointPair(-27273042329608L, -27273042329609L);
        Points.PointPair south = new Points.PointPair(-27273042329610L, -27273042329611L);
        // The seven tables go to ShapeBuilder in this order, and ApplySource is called with
        // RenderQuality.Default before BuildPaths is asked for any geometry.
        PathEngine.ShapeBuilder daqShape = new PathEngine.ShapeBuilder(AdjustValueList, GeometryList, links, styleRules, pathList, north, south);
        daqShape.ApplySource(cld.RenderQuality.Default);
        // The target rectangle takes its position from TextInsetTop and TextInsetRight and its
        // size from Format.Bounds(). The built paths therefore sit at that offset rather than at
        // the bounds' own origin.
        float X = this.TextInsetTop;
        float Y = this.TextInsetRight;
        RectangleF bounds = this.Format.Bounds();
        float width = bounds.Width;
        bounds = this.Format.Bounds();
        float height = bounds.Height;
        RectangleF rectangleF = new RectangleF(X, Y, width, height);
        // The caller's smoothing mode is saved here and restored only after the text is drawn. As
        // a result, both the paths and the text come out anti-aliased.
        SmoothingMode smoothingMode = this.Graphics.GetSmoothingMode();
        this.Graphics.SetSmoothingMode(SmoothingMode.AntiAlias);
        // One pen is built before the loop and shared by every path's outline.
        Pen pen = App.Diagrams.Rendering.DiagramRenderer.CreateLinePen(this.Format.Stroke());
        GraphicsPath[] graphicsPathArray = daqShape.BuildPaths(rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
        // When the builder returns no paths, Draw returns at once, with no fill, no outline and no
        // text.
        int length = graphicsPathArray.Length;
        if (length == 0)
          return;
        for (int index = 0; index < length; ++index)
        {
          // Fill and outline are decided separately for each path. An empty style skips the fill
          // and an empty stroke skips the outline, so a shape can be fill-only, outline-only or
          // invisible.
          if (!this.Format.Style().IsEmpty())
          {
            // A new brush is made for every path because CreatePathBrush takes that path as an
            // argument. Each path's outline is drawn over its own fill, and later paths paint over
            // earlier ones.
            Brush brush = App.Diagrams.Rendering.DiagramRenderer.CreatePathBrush(this.Format.Style(), graphicsPathArray[index]);
            this.Graphics.FillPath(brush, graphicsPathArray[index]);
          }
          if (!this.Format.Stroke().IsEmpty())
            this.Graphics.DrawPath(pen, graphicsPathArray[index]);
        }
        // Text is drawn after every path so that it sits above them, and before the smoothing mode
        // is restored so that it is anti-aliased as well.
        base.DrawText();
        this.Graphics.SetSmoothingMode(smoothingMode);
      }
    }
  }
}
