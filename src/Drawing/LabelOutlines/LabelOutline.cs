/*
 * Draws a shape whose outline is described as data. A single adjustment value, 23 operation rules,
 * 8 link entries, one style rule and one path segment go to ShapeBuilder, which turns them into
 * GraphicsPath objects sized to the shape's bounds. Each resulting path is filled and stroked
 * according to Format, and then the shape's text is drawn. Smoothing is set to anti-aliasing
 * around the drawing and restored at the end.
 */
using App.Diagrams.Rendering;
using bho;
using bpd;
using cbf;
using cld;
using Links3;
using NamedValues;
using Operations;
using PathEngine;
using PathSegments;
using Points;
using Styles;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Drawing.LabelOutlines
{
	internal class LabelOutline : ShapeRendering5.ShapeRenderer
	{
		internal LabelOutline(Graphics2.RenderContext context, float x, float y, Diagramming.DiagramShape shape) : base(context, x, y, shape)
		{
		}

		internal override void Draw()
		{
			// A true result skips drawing entirely, text included.
			if (Config2.FeatureFlags.atbg(12300))
			{
				return;
			}
			long adjustValue = 0L;
			// The first entry of Format.extra.kcd overrides the default 100000; with no extra data
			// or an empty list, the default is used.
			adjustValue = ((Format.extra == null || Format.extra.kcd.Count <= 0) ? 100000L : System.Convert.ToInt64(Format.extra.kcd[0]));
			// The adjustment is passed as the single NamedValue, keyed by an atbh result in the
			// same way as each rule below.
			NamedValue[] values = new NamedValue[1]
			{
				new NamedValue(Config2.FeatureFlags.atbh(250942), adjustValue)
			};
			// The rules reach ShapeBuilder in this order with every long argument unchanged; only
			// the last five have the final flag set to true.
			OperationRule[] operations = new OperationRule[23]
			{
				new OperationRule(Config2.FeatureFlags.atbh(250952), (PropertyKind)11, 0L, 27273042316901L, 200000L, false),
				new OperationRule(Config2.FeatureFlags.atbh(250958), (PropertyKind)14, 2L, 0L, 0L, false),
				new OperationRule(Config2.FeatureFlags.atbh(250966), (PropertyKind)0, -27273042329630L, -27273042329613L, 1L, false),
				new OperationRule(Config2.FeatureFlags.atbh(250974), (PropertyKind)0, -27273042329631L, -27273042329613L, 1L, false),
				new OperationRule(Config2.FeatureFlags.atbh(250982), (PropertyKind)0, -27273042329614L, -27273042329612L, 100000L, false),
				new OperationRule(Config2.FeatureFlags.atbh(250990), (PropertyKind)0, -27273042329615L, -27273042329612L, 100000L, false),
				new OperationRule(Config2.FeatureFlags.atbh(250998), (PropertyKind)7, -27273042329616L, 2700000L, 0L, false),
				new OperationRule(Config2.FeatureFlags.atbh(251008), (PropertyKind)13, -27273042329617L, 2700000L, 0L, false),
				new OperationRule(Config2.FeatureFlags.atbh(251018), (PropertyKind)1, -27273042329606L, -27273042329618L, 0L, false),
				new OperationRule(Config2.FeatureFlags.atbh(251026), (PropertyKind)1, -27273042329607L, 0L, -27273042329619L, false),
				new OperationRule(Config2.FeatureFlags.atbh(251034), (PropertyKind)2, -27273042329606L, -27273042329620L, 2L, false),
				new OperationRule(Config2.FeatureFlags.atbh(251042), (PropertyKind)2, -27273042329607L, -27273042329621L, 2L, false),
				new OperationRule(Config2.FeatureFlags.atbh(251050), (PropertyKind)7, -27273042329630L, 2700000L, 0L, false),
				new OperationRule(Config2.FeatureFlags.atbh(251060), (PropertyKind)13, -27273042329631L, 2700000L, 0L, false),
				new OperationRule(Config2.FeatureFlags.atbh(251070), (PropertyKind)1, -27273042329606L, 0L, -27273042329624L, false),
				new OperationRule(Config2.FeatureFlags.atbh(251078), (PropertyKind)1, -27273042329606L, -27273042329624L, 0L, false),
				new OperationRule(Config2.FeatureFlags.atbh(251086), (PropertyKind)1, -27273042329607L, 0L, -27273042329625L, false),
				new OperationRule(Config2.FeatureFlags.atbh(251094), (PropertyKind)1, -27273042329607L, -27273042329625L, 0L, false),
				new OperationRule(Config2.FeatureFlags.atbh(251102), (PropertyKind)0, -27273042329602L, 1L, 2L, true),
				new OperationRule(Config2.FeatureFlags.atbh(251112), (PropertyKind)0, -27273042329603L, 1L, 2L, true),
				new OperationRule(Config2.FeatureFlags.atbh(251122), (PropertyKind)0, -27273042329601L, 1L, 4L, true),
				new OperationRule(Config2.FeatureFlags.atbh(251132), (PropertyKind)0, -27273042329601L, 1L, 2L, true),
				new OperationRule(Config2.FeatureFlags.atbh(251142), (PropertyKind)0, -27273042329601L, 3L, 4L, true)
			};
			// Link entries are forwarded as-is; only the first has a zero third value.
			LinkEntry[] links = new LinkEntry[8]
			{
				new LinkEntry(-27273042329610L, -27273042329607L, 0L),
				new LinkEntry(-27273042329627L, -27273042329629L, -27273042329632L),
				new LinkEntry(-27273042329606L, -27273042329611L, -27273042329632L),
				new LinkEntry(-27273042329626L, -27273042329629L, -27273042329632L),
				new LinkEntry(-27273042329608L, -27273042329607L, -27273042329633L),
				new LinkEntry(-27273042329626L, -27273042329628L, -27273042329634L),
				new LinkEntry(-27273042329606L, -27273042329609L, -27273042329634L),
				new LinkEntry(-27273042329620L, -27273042329621L, -27273042329634L)
			};
			StyleRule[] styles = new StyleRule[1]
			{
				new StyleRule(false, 27273042316901L, 0L, 200000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329620L, -27273042329609L)
			};
			// The segment pairs seven point kinds with 22 long values, and their meaning is
			// resolved inside ShapeBuilder.
			PathSegment[] segments = new PathSegment[1]
			{
				new PathSegment(new PointKind[7]
				{
					(PointKind)1,
					(PointKind)3,
					(PointKind)4,
					(PointKind)4,
					(PointKind)3,
					(PointKind)3,
					(PointKind)0
				}, new long[22]
				{
					-27273042329608L,
					-27273042329607L,
					-27273042329630L,
					-27273042329631L,
					-27273042329633L,
					-27273042329632L,
					-27273042329622L,
					-27273042329609L,
					-27273042329620L,
					-27273042329621L,
					-27273042329610L,
					-27273042329623L,
					-27273042329610L,
					-27273042329607L,
					-27273042329630L,
					-27273042329631L,
					0L,
					-27273042329632L,
					-27273042329630L,
					-27273042329631L,
					-27273042329632L,
					-27273042329632L
				}, 0L, 0L, (PathFillMode)1, true, true)
			};
			ShapeBuilder builder = new ShapeBuilder(values, operations, links, styles, segments, new PointPair(-27273042329626L, -27273042329628L), new PointPair(-27273042329627L, -27273042329629L));
			// ApplySource is called once with quality 0, after construction and before BuildPaths.
			builder.ApplySource((RenderQuality)0);
			// The box's origin is (TextInsetTop, TextInsetRight) rather than Left/Top, and its
			// size is the shape's bounds; for example, bounds of 120x80 yield paths laid out in a
			// 120x80 box at that offset.
			RectangleF bounds = new RectangleF(TextInsetTop, TextInsetRight, Format.Bounds().Width, Format.Bounds().Height);
			SmoothingMode smoothingMode = Graphics.imethod_54();
			Graphics.imethod_55(SmoothingMode.AntiAlias);
			Pen pen = DiagramRenderer.CreateLinePen(Format.Stroke());
			GraphicsPath[] paths = builder.BuildPaths(bounds.X, bounds.Y, bounds.Width, bounds.Height);
			int count = paths.Length;
			// With no paths, the method returns before filling, stroking or drawing text.
			if (count == 0)
			{
				return;
			}
			for (int i = 0; i < count; i++)
			{
				// Fill and stroke are decided separately for each path, so a shape can be
				// outline-only or fill-only. The brush is made for each path because
				// CreatePathBrush takes the path as an argument.
				if (!Format.Style().GetIsNone())
				{
					Brush brush = DiagramRenderer.CreatePathBrush(Format.Style(), paths[i]);
					Graphics.FillPath(brush, paths[i]);
				}
				if (!Format.Stroke().IsEmpty())
				{
					Graphics.imethod_18(pen, paths[i]);
				}
			}
			// Text goes on top of the filled and stroked paths, before the smoothing mode is put
			// back.
			base.DrawText();
			Graphics.imethod_55(smoothingMode);
		}
	}
}
