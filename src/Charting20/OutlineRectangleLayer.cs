/*
 * Draws a shape's outline from a fixed path description and then the shape's text. Draw reads two
 * values from the format's extra data and packs them with fixed operation rules, bound rules and a
 * single contour into a ShapeBuilder. It then asks the builder for paths placed in a rectangle the
 * size of the format bounds. Each returned path is stroked with the format's line pen and no fill
 * is painted. The base class draws the text last, and the smoothing mode in force before the call
 * is restored at the end.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Charting20
{
    internal class OutlineRectangleLayer : ShapeRendering5.ShapeRenderer
    {
        internal OutlineRectangleLayer(Graphics2.RenderContext pInfo, Single pWidth,
	       Single pHeight, Diagramming.DiagramShape pParent) : base(pInfo,pWidth,
			pHeight,pParent)
        {
        }

        internal override void Draw()
        {
			// With no extra data or an empty kcd list, both values fall back to 50000. Otherwise
			// the first two kcd entries are used, and a missing second entry falls back to 50000.
			Int64  FStart = 0;
			Int64  FEnd = 0;
			if (Format.extra != null)
			{
				if (Format.extra.kcd.Count > 0)
				{
					FStart = System.Convert.ToInt64(Format.extra.kcd[0]);
					FEnd = Format.extra.kcd.Count > 1 ? System.Convert.ToInt64(Format.extra.kcd[1]) : 50000;
				}
				else
				{
					FStart = 50000;
					FEnd = 50000;
				}
			}
			else
			{
				FStart = 50000;
				FEnd = 50000;
			}
			// ToString followed by long.Parse gives back the same number, so the two named
			// parameters carry FStart and FEnd exactly as chosen above.
			NamedValues.NamedValue[] FpSelectPara= new NamedValues.NamedValue [2]{new NamedValues.NamedValue (Config2.FeatureFlags.atbh(17388), long.Parse(FStart.ToString())), new NamedValues.NamedValue (Config2.FeatureFlags.atbh(17400), long.Parse(FEnd.ToString()))};

			// Each of the ten rules is either MultiplyDivide with a divisor of 100000 or AddDivide
			// with a divisor of 2, and the builder receives them in this order.
			Operations.OperationRule[] FShapePoint= new Operations.OperationRule[10]{new Operations.OperationRule (Config2.FeatureFlags.atbh(17412),cbf.PropertyKind.MultiplyDivide,-27273042329602L,27273042316901L,100000L,false), new Operations.OperationRule(Config2.FeatureFlags.atbh(17420),cbf.PropertyKind.AddDivide,-27273042329608L,-27273042329612L,2L,false), new Operations.OperationRule (Config2.FeatureFlags.atbh(17428),cbf.PropertyKind.AddDivide,-27273042329610L,-27273042329612L,2L,false), new Operations.OperationRule (Config2.FeatureFlags.atbh(17436),cbf.PropertyKind.AddDivide,-27273042329612L,-27273042329614L,2L,false), new Operations.OperationRule (Config2.FeatureFlags.atbh(17444),cbf.PropertyKind.AddDivide,-27273042329614L,-27273042329610L,2L,false), new Operations.OperationRule (Config2.FeatureFlags.atbh(17452),cbf.PropertyKind.MultiplyDivide,-27273042329603L,27273042316902L,100000L,false), new Operations.OperationRule (Config2.FeatureFlags.atbh(17460),cbf.PropertyKind.AddDivide,-27273042329609L,-27273042329617L,2L,false), new Operations.OperationRule (Config2.FeatureFlags.atbh(17468),cbf.PropertyKind.AddDivide,-27273042329609L,-27273042329618L,2L,false), new Operations.OperationRule (Config2.FeatureFlags.atbh(17476),cbf.PropertyKind.AddDivide,-27273042329618L,-27273042329617L,2L,false), new Operations.OperationRule (Config2.FeatureFlags.atbh(17484),cbf.PropertyKind.AddDivide,-27273042329611L,-27273042329617L,2L,false)};

			Styles.StyleRule[] FpBoundPoint= new Styles.StyleRule[2]{new Styles.StyleRule(false,27273042316901L,-2147483647L,2147483647L,long.MaxValue,long.MaxValue,long.MaxValue,-27273042329612L,-27273042329618L), new Styles.StyleRule(false,long.MaxValue,long.MaxValue,long.MaxValue,27273042316902L,-2147483647L,2147483647L,-27273042329614L,-27273042329617L)};

			// The single contour is one MoveTo followed by three CubicBezierTo steps. Its 20
			// coordinate values pair up as ten points: one for the move and three for each curve,
			// so changing the steps means changing the array to match.
			PathSegments.PathSegment[] FpContourList= new PathSegments.PathSegment[1]{new PathSegments.PathSegment (new bpd.PointKind[4]{bpd.PointKind.MoveTo, bpd.PointKind.CubicBezierTo, bpd.PointKind.CubicBezierTo, bpd.PointKind.CubicBezierTo}, new long[]{-27273042329608L, -27273042329609L, -27273042329613L, -27273042329609L, -27273042329612L, -27273042329619L, -27273042329612L, -27273042329618L, -27273042329612L, -27273042329620L, -27273042329615L, -27273042329617L, -27273042329614L, -27273042329617L, -27273042329616L, -27273042329617L, -27273042329610L, -27273042329621L, -27273042329610L, -27273042329611L},0L,0L,bho.PathFillMode.Normal,true,true)};


            // Null is passed for the link entries, so the builder is given none.
            PathEngine.ShapeBuilder FAreaShape = new PathEngine.ShapeBuilder(FpSelectPara, FShapePoint, (Links3.LinkEntry[])null, FpBoundPoint, FpContourList, new Points.PointPair(-27273042329608L, -27273042329609L), new Points.PointPair(-27273042329610L, -27273042329611L));

			FAreaShape.ApplySource(cld.RenderQuality.Default);


			Single nLeft = TextInsetTop;
			Single nTop = TextInsetRight;
			// Only the size comes from the format bounds; the origin comes from the two text
			// insets. BuildPaths places the contour inside this rectangle.
			RectangleF rect = new RectangleF(nLeft, nTop, Format.Bounds().Width, Format.Bounds().Height);

			// The current mode is saved here so it can be put back once the text has been drawn.
			SmoothingMode  oldMode = Graphics.imethod_54();
			Graphics.imethod_55(SmoothingMode.AntiAlias);

			GraphicsPath path = new GraphicsPath();
			path.AddRectangle(rect);
			App.Diagrams.Rendering.DiagramRenderer.CreatePathBrush(Format.Style(), path);
			Pen pen = App.Diagrams.Rendering.DiagramRenderer.CreateLinePen(Format.Stroke());


			// The paths are built for this rectangle's position and size, so a change to rect
			// moves and scales the outline.
			GraphicsPath[] p = FAreaShape.BuildPaths(rect.X, rect.Y, rect.Width, rect.Height);
			int n = p.Length;
			// With no paths the method returns before any outline or text is drawn.
			if (n == 0)
				return;
			for (int i = 0; i < n; ++i)
			{
				// The stroke check runs for each path, and only the outline is drawn; the shape is
				// never filled here.
				if (!Format.Stroke().IsEmpty())
					Graphics.imethod_18(pen, p[i]);
			}

		 	// The text is drawn after the outlines so that it lies on top of them.
		 	base.DrawText();

			// Puts back the smoothing mode saved before anti-aliasing was switched on.
			Graphics.imethod_55(oldMode);
		}


    }
}
