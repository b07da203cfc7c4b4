/*
 * Draws a shape from a data description handed to ShapeBuilder: one adjustment value, 50 operation
 * rules, 4 link entries, one style rule and a single path segment. The builder produces
 * GraphicsPath objects sized to the shape's bounds. Each path is filled when the style is not none
 * and stroked when the stroke is not empty, and the shape's text is drawn after them. All of this
 * happens only when the flag check at the top returns true, with smoothing switched to
 * anti-aliasing for the duration and then restored.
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
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Drawing.TextOutlines
{
	internal class TextOutline : ShapeRendering5.ShapeRenderer
	{
		internal TextOutline(Graphics2.RenderContext transformedGeometry, float offsetX, float offsetY, Diagramming.DiagramShape strokeDashType) : base(transformedGeometry, offsetX, offsetY, strokeDashType)
		{
		}

		internal override void Draw()
		{
			// The condition is positive here: when atbg(12292) is false, the method draws nothing
			// at all, including text.
			if (Config2.FeatureFlags.atbg(12292))
			{
				long adjustValue = 0L;
				// The value defaults to 25000 when Format.extra is null or its kcd list is empty;
				// otherwise the first entry is converted with Convert.ToInt64.
				adjustValue = ((Format.extra == null || Format.extra.kcd.Count <= 0) ? 25000L : Convert.ToInt64(Format.extra.kcd[0]));
				// This is the only argument of the ShapeBuilder constructor that depends on
				// Format; every other number passed to it is fixed.
				NamedValue[] values = new NamedValue[1]
				{
					new NamedValue(Config2.FeatureFlags.atbh(250466), adjustValue)
				};
				// The 50 rules are forwarded in order with their long arguments unchanged, and
				// only the last three have the final flag set to true. Their first argument comes
				// from atbh, as the adjustment value's does.
				OperationRule[] operations = new OperationRule[50]
				{
					new OperationRule(Config2.FeatureFlags.atbh(250476), (PropertyKind)11, 12500L, 27273042316901L, 46875L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250482), (PropertyKind)1, 50000L, 0L, -27273042329612L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250490), (PropertyKind)0, -27273042329613L, 30274L, 32768L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250498), (PropertyKind)0, -27273042329613L, 12540L, 32768L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250506), (PropertyKind)1, -27273042329614L, 50000L, 0L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250514), (PropertyKind)1, -27273042329615L, 50000L, 0L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250522), (PropertyKind)1, 50000L, 0L, -27273042329614L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250530), (PropertyKind)1, 50000L, 0L, -27273042329615L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250538), (PropertyKind)0, -27273042329613L, 23170L, 32768L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250546), (PropertyKind)1, 50000L, -27273042329620L, 0L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250554), (PropertyKind)1, 50000L, 0L, -27273042329620L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250562), (PropertyKind)0, -27273042329618L, 3L, 4L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250572), (PropertyKind)0, -27273042329619L, 3L, 4L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250582), (PropertyKind)1, -27273042329623L, 3662L, 0L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250592), (PropertyKind)1, -27273042329624L, 3662L, 0L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250602), (PropertyKind)1, -27273042329624L, 12500L, 0L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250612), (PropertyKind)1, 100000L, 0L, -27273042329623L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250622), (PropertyKind)1, 100000L, 0L, -27273042329625L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250632), (PropertyKind)1, 100000L, 0L, -27273042329626L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250642), (PropertyKind)1, 100000L, 0L, -27273042329627L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250652), (PropertyKind)0, -27273042329602L, 18436L, 21600L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250662), (PropertyKind)0, -27273042329603L, 3163L, 21600L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250672), (PropertyKind)0, -27273042329602L, 3163L, 21600L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250682), (PropertyKind)0, -27273042329603L, 18436L, 21600L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250692), (PropertyKind)0, -27273042329602L, -27273042329621L, 100000L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250700), (PropertyKind)0, -27273042329602L, -27273042329622L, 100000L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250708), (PropertyKind)0, -27273042329602L, -27273042329623L, 100000L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250718), (PropertyKind)0, -27273042329602L, -27273042329625L, 100000L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250728), (PropertyKind)0, -27273042329602L, -27273042329626L, 100000L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250738), (PropertyKind)0, -27273042329602L, -27273042329627L, 100000L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250748), (PropertyKind)0, -27273042329602L, -27273042329628L, 100000L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250758), (PropertyKind)0, -27273042329602L, -27273042329629L, 100000L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250768), (PropertyKind)0, -27273042329602L, -27273042329630L, 100000L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250778), (PropertyKind)0, -27273042329602L, -27273042329631L, 100000L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250788), (PropertyKind)0, -27273042329602L, -27273042329612L, 100000L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250798), (PropertyKind)0, -27273042329602L, -27273042329613L, 100000L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250806), (PropertyKind)0, -27273042329603L, -27273042329613L, 100000L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250814), (PropertyKind)0, -27273042329603L, -27273042329621L, 100000L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250822), (PropertyKind)0, -27273042329603L, -27273042329622L, 100000L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250830), (PropertyKind)0, -27273042329603L, -27273042329623L, 100000L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250840), (PropertyKind)0, -27273042329603L, -27273042329625L, 100000L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250850), (PropertyKind)0, -27273042329603L, -27273042329626L, 100000L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250860), (PropertyKind)0, -27273042329603L, -27273042329627L, 100000L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250870), (PropertyKind)0, -27273042329603L, -27273042329628L, 100000L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250880), (PropertyKind)0, -27273042329603L, -27273042329629L, 100000L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250890), (PropertyKind)0, -27273042329603L, -27273042329630L, 100000L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250900), (PropertyKind)0, -27273042329603L, -27273042329631L, 100000L, false),
					new OperationRule(Config2.FeatureFlags.atbh(250910), (PropertyKind)0, -27273042329601L, 3L, 4L, true),
					new OperationRule(Config2.FeatureFlags.atbh(250922), (PropertyKind)0, -27273042329601L, 1L, 2L, true),
					new OperationRule(Config2.FeatureFlags.atbh(250932), (PropertyKind)0, -27273042329601L, 1L, 4L, true)
				};
				// The four link entries are forwarded unchanged; only the last has a zero third
				// value.
				LinkEntry[] links = new LinkEntry[4]
				{
					new LinkEntry(-27273042329606L, -27273042329609L, -27273042329659L),
					new LinkEntry(-27273042329608L, -27273042329607L, -27273042329660L),
					new LinkEntry(-27273042329606L, -27273042329611L, -27273042329661L),
					new LinkEntry(-27273042329610L, -27273042329607L, 0L)
				};
				// The style rule carries the same 12500 and 46875 pair as the first operation
				// rule.
				StyleRule[] styles = new StyleRule[1]
				{
					new StyleRule(false, 27273042316901L, 12500L, 46875L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329646L, -27273042329607L)
				};
				// The point kinds repeat the pattern 1,2,2,0 eight times and end with 1,3,0, 35 in
				// all. The long array is sized by its initializer rather than a fixed count, so
				// entries can be added or removed without editing a length.
				PathSegment[] segments = new PathSegment[1]
				{
					new PathSegment(new PointKind[35]
					{
						(PointKind)1,
						(PointKind)2,
						(PointKind)2,
						(PointKind)0,
						(PointKind)1,
						(PointKind)2,
						(PointKind)2,
						(PointKind)0,
						(PointKind)1,
						(PointKind)2,
						(PointKind)2,
						(PointKind)0,
						(PointKind)1,
						(PointKind)2,
						(PointKind)2,
						(PointKind)0,
						(PointKind)1,
						(PointKind)2,
						(PointKind)2,
						(PointKind)0,
						(PointKind)1,
						(PointKind)2,
						(PointKind)2,
						(PointKind)0,
						(PointKind)1,
						(PointKind)2,
						(PointKind)2,
						(PointKind)0,
						(PointKind)1,
						(PointKind)2,
						(PointKind)2,
						(PointKind)0,
						(PointKind)1,
						(PointKind)3,
						(PointKind)0
					}, new long[]
					{
						-27273042329610L,
						-27273042329607L,
						-27273042329642L,
						-27273042329658L,
						-27273042329642L,
						-27273042329654L,
						-27273042329632L,
						-27273042329633L,
						-27273042329643L,
						-27273042329653L,
						-27273042329644L,
						-27273042329652L,
						-27273042329606L,
						-27273042329609L,
						-27273042329645L,
						-27273042329651L,
						-27273042329641L,
						-27273042329651L,
						-27273042329634L,
						-27273042329633L,
						-27273042329640L,
						-27273042329652L,
						-27273042329639L,
						-27273042329653L,
						-27273042329608L,
						-27273042329607L,
						-27273042329638L,
						-27273042329654L,
						-27273042329638L,
						-27273042329658L,
						-27273042329634L,
						-27273042329635L,
						-27273042329639L,
						-27273042329657L,
						-27273042329640L,
						-27273042329656L,
						-27273042329606L,
						-27273042329611L,
						-27273042329641L,
						-27273042329655L,
						-27273042329645L,
						-27273042329655L,
						-27273042329632L,
						-27273042329635L,
						-27273042329644L,
						-27273042329656L,
						-27273042329643L,
						-27273042329657L,
						-27273042329646L,
						-27273042329607L,
						-27273042329647L,
						-27273042329648L,
						-27273042329660L,
						21600000L
					}, 0L, 0L, (PathFillMode)1, true, true)
				};
				ShapeBuilder builder = new ShapeBuilder(values, operations, links, styles, segments, new PointPair(-27273042329637L, -27273042329650L), new PointPair(-27273042329636L, -27273042329649L));
				// ApplySource is called once with quality 0, after construction and before
				// BuildPaths.
				builder.ApplySource((RenderQuality)0);
				// The layout box starts at (TextInsetTop, TextInsetRight) and takes its size from
				// Format.Bounds(); for example, bounds of 200x150 produce paths in a 200x150 box
				// at that offset.
				RectangleF bounds = new RectangleF(TextInsetTop, TextInsetRight, Format.Bounds().Width, Format.Bounds().Height);
				// The previous mode is kept so it can be put back after the text is drawn.
				SmoothingMode smoothingMode = Graphics.imethod_54();
				Graphics.imethod_55(SmoothingMode.AntiAlias);
				// A single pen, made before the loop, serves every path.
				Pen pen = DiagramRenderer.CreateLinePen(Format.Stroke());
				// BuildPaths receives the box as four floats and returns an array that may be
				// empty.
				GraphicsPath[] paths = builder.BuildPaths(bounds.X, bounds.Y, bounds.Width, bounds.Height);
				int count = paths.Length;
				// An empty array ends the method before any fill, stroke or text.
				if (count == 0)
				{
					return;
				}
				for (int i = 0; i < count; i++)
				{
					// Fill is skipped when the style reports none. The brush is created for each
					// path because CreatePathBrush takes the path itself.
					if (!Format.Style().GetIsNone())
					{
						Brush brush = DiagramRenderer.CreatePathBrush(Format.Style(), paths[i]);
						Graphics.FillPath(brush, paths[i]);
					}
					// Stroking is independent of filling, so a path can be filled, outlined, both
					// or neither.
					if (!Format.Stroke().IsEmpty())
					{
						Graphics.imethod_18(pen, paths[i]);
					}
				}
				// Text is drawn after all paths, so it lies over them.
				base.DrawText();
				Graphics.imethod_55(smoothingMode);
			}
		}
	}
}
