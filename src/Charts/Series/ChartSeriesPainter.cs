/*
 * Draws a shape described as data rather than as direct path code. Up to three adjustment values,
 * 45 operation rules, link entries, style rules and three path segments go to a ShapeBuilder,
 * which produces GDI+ paths sized to the shape's bounds. Each path is then filled and stroked with
 * the shape's style and stroke, and the text is drawn on top. Anti-aliasing is switched on while
 * the paths are painted, and the previous smoothing mode is put back once the text is done.
 */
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
using System;
using System.Data.Common;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Management;
using System.Web;

namespace Charts.Series;

internal class ChartSeriesPainter : ShapeRenderer
{
	internal ChartSeriesPainter(RenderContext graphics, float srcX, float srcY, DiagramShape inshape) : base(graphics, srcX, srcY, inshape)
	{
	}

	/// <summary>
	/// Replaces the base drawing with a two-stage process. The builder is first configured from
	/// fixed tables, then asked for paths at the current rectangle. The result can have any number
	/// of paths, and each one is filled and stroked in the same way.
	/// </summary>
	internal override void Draw()
	{
		// The zeros are never used: both branches below assign all three values.
		long val = 0L;
		long val2 = 0L;
		long val3 = 0L;
		// Up to three entries are read; any that kcd lacks take the defaults below. Numeric fractional
		// entries are rounded to the nearest integer (halves to even), not truncated. Values stay
		// in raw units; unlike the float shapes, nothing is divided by 100000 here.
		if (Format.extra != null && Format.extra.kcd.Count > 0)
		{
			// kcd[0] has no fallback once the list is non-empty. The 25000 default for the first
			// value applies only when there is no list at all.
			val = Convert.ToInt64(Format.extra.kcd[0]);
			val2 = Format.extra.kcd.Count > 1 ? Convert.ToInt64(Format.extra.kcd[1]) : 50000L;
			val3 = Format.extra.kcd.Count > 2 ? Convert.ToInt64(Format.extra.kcd[2]) : 25000L;
		}
		else
		{
			val = 25000L;
			val2 = 50000L;
			val3 = 25000L;
		}
		// The three values go to the builder in order val, val2, val3, each under a name produced
		// by FeatureFlags.atbh. Changing the order changes which name gets which value.
		NamedValue valTree = new NamedValue(FeatureFlags.atbh(253150), val);
		NamedValue valTree2 = new NamedValue(FeatureFlags.atbh(253162), val2);
		NamedValue valTree3 = new NamedValue(FeatureFlags.atbh(253174), val3);
		NamedValue[] gdPropertyTree = new NamedValue[3] { valTree, valTree2, valTree3 };
		// Each rule pairs a name with a PropertyKind (MultiplyDivide, Pin, AddDivide, AddSubtract,
		// Sqrt or ArcTan2) and three long operands. The operands mix small constants such as 1, 2,
		// 4, 50000 and 100000 with large signed values passed through as given. Only the last four
		// rules set the final flag to true, so editing the table means keeping both its length of
		// 45 and that split.
		OperationRule[] formulas = new OperationRule[45]
		{
			new OperationRule(FeatureFlags.atbh(253186), PropertyKind.MultiplyDivide, 50000L, -27273042329602L, -27273042329604L, false),
			new OperationRule(FeatureFlags.atbh(253204), PropertyKind.Pin, 0L, 27273042316902L, -27273042329612L, false),
			new OperationRule(FeatureFlags.atbh(253212), PropertyKind.Pin, 0L, 27273042316901L, 100000L, false),
			new OperationRule(FeatureFlags.atbh(253220), PropertyKind.MultiplyDivide, -27273042329604L, -27273042329614L, 100000L, false),
			new OperationRule(FeatureFlags.atbh(253228), PropertyKind.MultiplyDivide, -27273042329604L, -27273042329613L, 100000L, false),
			new OperationRule(FeatureFlags.atbh(253236), PropertyKind.AddDivide, -27273042329615L, -27273042329616L, 4L, false),
			new OperationRule(FeatureFlags.atbh(253244), PropertyKind.AddSubtract, -27273042329653L, 0L, -27273042329617L, false),
			new OperationRule(FeatureFlags.atbh(253252), PropertyKind.MultiplyDivide, -27273042329618L, 2L, 1L, false),
			new OperationRule(FeatureFlags.atbh(253260), PropertyKind.MultiplyDivide, -27273042329619L, -27273042329619L, 1L, false),
			new OperationRule(FeatureFlags.atbh(253268), PropertyKind.MultiplyDivide, -27273042329615L, -27273042329615L, 1L, false),
			new OperationRule(FeatureFlags.atbh(253276), PropertyKind.AddSubtract, -27273042329620L, 0L, -27273042329621L, false),
			new OperationRule(FeatureFlags.atbh(253286), PropertyKind.Sqrt, -27273042329622L, 0L, 0L, false),
			new OperationRule(FeatureFlags.atbh(253296), PropertyKind.MultiplyDivide, -27273042329623L, -27273042329603L, -27273042329619L, false),
			new OperationRule(FeatureFlags.atbh(253306), PropertyKind.MultiplyDivide, 100000L, -27273042329624L, -27273042329604L, false),
			new OperationRule(FeatureFlags.atbh(253324), PropertyKind.Pin, 0L, 27273042316903L, -27273042329625L, false),
			new OperationRule(FeatureFlags.atbh(253332), PropertyKind.MultiplyDivide, -27273042329604L, 27273042316903L, 100000L, false),
			new OperationRule(FeatureFlags.atbh(253340), PropertyKind.AddSubtract, -27273042329618L, -27273042329615L, 0L, false),
			new OperationRule(FeatureFlags.atbh(253348), PropertyKind.MultiplyDivide, -27273042329603L, -27273042329603L, 1L, false),
			new OperationRule(FeatureFlags.atbh(253356), PropertyKind.MultiplyDivide, -27273042329627L, -27273042329627L, 1L, false),
			new OperationRule(FeatureFlags.atbh(253364), PropertyKind.AddSubtract, -27273042329629L, 0L, -27273042329630L, false),
			new OperationRule(FeatureFlags.atbh(253372), PropertyKind.Sqrt, -27273042329631L, 0L, 0L, false),
			new OperationRule(FeatureFlags.atbh(253380), PropertyKind.MultiplyDivide, -27273042329632L, -27273042329618L, -27273042329603L, false),
			new OperationRule(FeatureFlags.atbh(253388), PropertyKind.AddSubtract, -27273042329618L, -27273042329633L, 0L, false),
			new OperationRule(FeatureFlags.atbh(253396), PropertyKind.AddSubtract, -27273042329628L, -27273042329633L, 0L, false),
			new OperationRule(FeatureFlags.atbh(253404), PropertyKind.AddSubtract, -27273042329616L, 0L, -27273042329615L, false),
			new OperationRule(FeatureFlags.atbh(253412), PropertyKind.MultiplyDivide, -27273042329636L, 1L, 2L, false),
			new OperationRule(FeatureFlags.atbh(253420), PropertyKind.AddSubtract, -27273042329634L, 0L, -27273042329637L, false),
			new OperationRule(FeatureFlags.atbh(253428), PropertyKind.AddSubtract, -27273042329635L, -27273042329637L, 0L, false),
			new OperationRule(FeatureFlags.atbh(253436), PropertyKind.MultiplyDivide, -27273042329616L, 1L, 2L, false),
			new OperationRule(FeatureFlags.atbh(253446), PropertyKind.AddSubtract, -27273042329610L, 0L, -27273042329640L, false),
			new OperationRule(FeatureFlags.atbh(253454), PropertyKind.AddSubtract, -27273042329611L, 0L, -27273042329627L, false),
			new OperationRule(FeatureFlags.atbh(253462), PropertyKind.ArcTan2, -27273042329627L, -27273042329633L, 0L, false),
			new OperationRule(FeatureFlags.atbh(253476), PropertyKind.AddSubtract, 0L, 0L, -27273042329643L, false),
			new OperationRule(FeatureFlags.atbh(253492), PropertyKind.AddSubtract, -27273042329611L, 0L, -27273042329624L, false),
			new OperationRule(FeatureFlags.atbh(253500), PropertyKind.AddDivide, -27273042329618L, -27273042329628L, 2L, false),
			new OperationRule(FeatureFlags.atbh(253508), PropertyKind.MultiplyDivide, -27273042329615L, 1L, 2L, false),
			new OperationRule(FeatureFlags.atbh(253518), PropertyKind.ArcTan2, -27273042329624L, -27273042329647L, 0L, false),
			new OperationRule(FeatureFlags.atbh(253532), PropertyKind.AddSubtract, -27273042329654L, -27273042329643L, 0L, false),
			new OperationRule(FeatureFlags.atbh(253546), PropertyKind.AddSubtract, -27273042329654L, 0L, -27273042329648L, false),
			new OperationRule(FeatureFlags.atbh(253562), PropertyKind.AddSubtract, -27273042329648L, 0L, -27273042329655L, false),
			new OperationRule(FeatureFlags.atbh(253578), PropertyKind.AddSubtract, -27273042329655L, -27273042329648L, 0L, false),
			new OperationRule(FeatureFlags.atbh(253594), PropertyKind.MultiplyDivide, -27273042329602L, 1L, 2L, true),
			new OperationRule(FeatureFlags.atbh(253604), PropertyKind.MultiplyDivide, -27273042329601L, 3L, 4L, true),
			new OperationRule(FeatureFlags.atbh(253616), PropertyKind.MultiplyDivide, -27273042329601L, 1L, 4L, true),
			new OperationRule(FeatureFlags.atbh(253626), PropertyKind.MultiplyDivide, -27273042329601L, 1L, 2L, true)
		};
		// The path segments' coordinate counts match two values for each MoveTo or LineTo, four
		// for each ArcTo and none for Close. That gives 18 for the first segment, 12 for the
		// second and 30 for the third. The third segment reuses the first two segments' values,
		// has no Close point, and is the only one with PathFillMode.None and a true first flag.
		// Adding a point kind means adding the matching number of values.
		ShapeBuilder builder = new ShapeBuilder(gdPropertyTree, formulas, new LinkEntry[5]
		{
			new LinkEntry(-27273042329646L, -27273042329609L, -27273042329654L),
			new LinkEntry(-27273042329647L, -27273042329611L, -27273042329655L),
			new LinkEntry(-27273042329638L, -27273042329642L, -27273042329655L),
			new LinkEntry(-27273042329641L, -27273042329611L, -27273042329655L),
			new LinkEntry(-27273042329639L, -27273042329642L, 0L)
		}, new StyleRule[3]
		{
			new StyleRule(false, 27273042316901L, 0L, 27273042316902L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329635L, -27273042329642L),
			new StyleRule(false, 27273042316902L, 0L, -27273042329612L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329638L, -27273042329611L),
			new StyleRule(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316903L, 0L, -27273042329625L, -27273042329610L, -27273042329642L)
		}, new PathSegment[3]
		{
			new PathSegment(new PointKind[8]
			{
				PointKind.MoveTo,
				PointKind.LineTo,
				PointKind.LineTo,
				PointKind.ArcTo,
				PointKind.LineTo,
				PointKind.ArcTo,
				PointKind.LineTo,
				PointKind.Close
			}, new long[18]
			{
				-27273042329641L, -27273042329611L, -27273042329638L, -27273042329642L, -27273042329634L, -27273042329642L, -27273042329618L, -27273042329603L, -27273042329649L,
				-27273042329644L, -27273042329628L, -27273042329609L, -27273042329618L, -27273042329603L, -27273042329654L, -27273042329643L, -27273042329639L, -27273042329642L
			}, 0L, 0L, PathFillMode.Normal, false, false),
			new PathSegment(new PointKind[5]
			{
				PointKind.MoveTo,
				PointKind.ArcTo,
				PointKind.LineTo,
				PointKind.ArcTo,
				PointKind.Close
			}, new long[12]
			{
				-27273042329646L, -27273042329645L, -27273042329618L, -27273042329603L, -27273042329650L, -27273042329651L, -27273042329608L, -27273042329611L, -27273042329618L,
				-27273042329603L, -27273042329656L, -27273042329652L
			}, 0L, 0L, PathFillMode.DarkenLess, false, false),
			new PathSegment(new PointKind[11]
			{
				PointKind.MoveTo,
				PointKind.ArcTo,
				PointKind.LineTo,
				PointKind.ArcTo,
				PointKind.LineTo,
				PointKind.ArcTo,
				PointKind.LineTo,
				PointKind.LineTo,
				PointKind.LineTo,
				PointKind.LineTo,
				PointKind.ArcTo
			}, new long[30]
			{
				-27273042329646L, -27273042329645L, -27273042329618L, -27273042329603L, -27273042329650L, -27273042329651L, -27273042329608L, -27273042329611L, -27273042329618L,
				-27273042329603L, -27273042329656L, -27273042329655L, -27273042329628L, -27273042329609L, -27273042329618L, -27273042329603L, -27273042329654L, -27273042329643L,
				-27273042329639L, -27273042329642L, -27273042329641L, -27273042329611L, -27273042329638L, -27273042329642L, -27273042329634L, -27273042329642L, -27273042329618L,
				-27273042329603L, -27273042329649L, -27273042329644L
			}, 0L, 0L, PathFillMode.None, true, false)
		}, new PointPair(-27273042329608L, -27273042329609L), new PointPair(-27273042329610L, -27273042329611L));
		// ApplySource is called once, with RenderQuality.Default, after the builder is fully
		// constructed and before any paths are requested.
		builder.ApplySource(RenderQuality.Default);
		// The rectangle's X comes from TextInsetTop and its Y from TextInsetRight. Its width and
		// height come from Format.Bounds(), which is read twice.
		float num = TextInsetTop;
		float num2 = TextInsetRight;
		RectangleF rectangle = Format.Bounds();
		float width = rectangle.Width;
		RectangleF rectangle2 = Format.Bounds();
		float height = rectangle2.Height;
		RectangleF rect = new RectangleF(num, num2, width, height);
		// The current smoothing mode is saved here so it can be restored after the text has been
		// drawn.
		SmoothingMode smoothingMode = Graphics.imethod_54();
		Graphics.imethod_55(SmoothingMode.AntiAlias);
		// One pen is made from the stroke and reused for every path. The brush, by contrast, is
		// created per path.
		Pen pen = DiagramRenderer.CreateLinePen(Format.Stroke());
		GraphicsPath[] array3 = builder.BuildPaths(rect.X, rect.Y, rect.Width, rect.Height);
		int num3 = array3.Length;
		// When the builder returns no paths, the method exits here, so no text is drawn either.
		if (num3 == 0)
		{
			return;
		}
		for (int i = 0; i < num3; i++)
		{
			// Each path is filled before it is stroked, so its outline lies over its own fill.
			// CreatePathBrush receives the individual path, which is why the brush is rebuilt
			// inside the loop.
			if (!Format.Style().GetIsNone())
			{
				Brush brush = DiagramRenderer.CreatePathBrush(Format.Style(), array3[i]);
				Graphics.FillPath(brush, array3[i]);
			}
			// A shape with an empty stroke is filled only, and one whose style reports none is
			// stroked only.
			if (!Format.Stroke().IsEmpty())
			{
				Graphics.imethod_18(pen, array3[i]);
			}
		}
		// The text is drawn after every path, so it sits above all of them.
		base.DrawText();
		// Puts back the smoothing mode saved before anti-aliasing was turned on.
		Graphics.imethod_55(smoothingMode);
	}
}
