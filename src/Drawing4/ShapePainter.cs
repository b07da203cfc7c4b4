/*
 * Paints a diagram shape whose geometry comes from two adjustment values. When those values keep
 * the computed tip point within the shape's width and height, it fills and outlines a plain
 * rectangle. Otherwise it hands the values, operation rules, link entries, one style rule and one
 * path segment to ShapeBuilder, then fills and strokes the paths that come back. Both routes
 * finish with DrawText, which lays out the label in a fixed fractional part of the bounds. Each
 * method returns early, drawing nothing, when its feature-flag check fails.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using App.Diagrams.Rendering;
using Links3;
using NamedValues;
using Operations;
using PathEngine;
using PathSegments;
using Points;
using Styles;

namespace Drawing4
{
	/// <summary>
	/// Gets Format, Graphics and the text inset values from the base ShapeRenderer; the constructor
	/// only forwards its arguments.
	/// </summary>
	internal class ShapePainter : ShapeRendering5.ShapeRenderer
	{
		internal ShapePainter(Graphics2.RenderContext context, float x, float y, Diagramming.DiagramShape shape) : base(context, x, y, shape)
		{
		}

		/// <summary>
		/// Picks one of two drawing routes from the adjustment values, and either way draws the
		/// label through DrawText.
		/// </summary>
		internal override void Draw()
		{
			// When this check fails nothing is drawn, not even the text, because DrawText is only
			// reached further down.
			if (!Config2.FeatureFlags.IsEnabled(12588))
			{
				return;
			}

			// Both tail values are scaled so that 100000 stands for the full width or height.
			long tailX;
			long tailY;
			if (Format.Adjustments != null)
			{
				if (Format.Adjustments.Values.Count > 0)
				{
					tailX = Convert.ToInt64(Format.Adjustments.Values[0]);
					// When there is only one adjustment value, tailY falls back to the same 62500
					// default used when no values exist.
					tailY = Format.Adjustments.Values.Count > 1 ? Convert.ToInt64(Format.Adjustments.Values[1]) : 62500L;
				}
				else
				{
					tailX = -20833L;
					tailY = 62500L;
				}
				// With the defaults and a 100 by 80 shape, tipX = 50 + 100 × 0.20833 ≈ 70.8 and
				// tipY = 40 + 80 × 0.625 = 90.
				float tipX = Format.GetWidth() / 2f + Format.GetWidth() * Math.Abs(tailX / 100000f);
				float tipY = Format.GetHeight() / 2f + Format.GetHeight() * Math.Abs(tailY / 100000f);
				// For a positive width and height this holds only when both |tailX| and |tailY|
				// are at most 50000. In the default example tipY is 90, which is more than 80, so
				// the path route is used.
				if (tipX <= Format.GetWidth() && tipY <= Format.GetHeight())
				{
					if (!Format.GetFill().IsEmpty())
					{
						// The fill brush is built against a path for the same rectangle that is
						// filled next.
						GraphicsPath outline = new GraphicsPath();
						outline.AddRectangle(new RectangleF(Format.GetLeft(), Format.GetTop(), Format.GetWidth(), Format.GetHeight()));
						Brush brush = DiagramRenderer.CreatePathBrush(Format.GetFill(), outline);
						Graphics.FillRectangle(brush, Format.GetLeft(), Format.GetTop(), Format.GetWidth(), Format.GetHeight());
					}
					if (!Format.GetLine().IsEmpty())
					{
						Pen pen = DiagramRenderer.CreateLinePen(Format.GetLine());
						Graphics.DrawRectangle(pen, Format.GetLeft(), Format.GetTop(), Format.GetWidth(), Format.GetHeight());
					}
					// Returning here skips path building and never touches the smoothing mode.
					DrawText();
					return;
				}
			}
			else
			{
				// With no adjustments at all, the rectangle test is skipped and the shape always
				// goes through the path route.
				tailX = -20833L;
				tailY = 62500L;
			}

			// Named inputs for the builder, tailX first and tailY second. Their names are looked
			// up through the feature-flag string table.
			NamedValue[] values = new NamedValue[]
			{
				new NamedValue(Config2.FeatureFlags.GetString(255602), tailX),
				new NamedValue(Config2.FeatureFlags.GetString(255614), tailY)
			};

			// Each rule has a looked-up name, an operation kind and three operands. The last
			// argument is true only for the final four rules.
			OperationRule[] rules = new OperationRule[]
			{
				new OperationRule(Config2.FeatureFlags.GetString(255626), cbf.PropertyKind.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false),
				new OperationRule(Config2.FeatureFlags.GetString(255640), cbf.PropertyKind.MultiplyDivide, -27273042329603L, 27273042316902L, 100000L, false),
				new OperationRule(Config2.FeatureFlags.GetString(255654), cbf.PropertyKind.AddSubtract, -27273042329606L, -27273042329612L, 0L, false),
				new OperationRule(Config2.FeatureFlags.GetString(255666), cbf.PropertyKind.AddSubtract, -27273042329607L, -27273042329613L, 0L, false),
				new OperationRule(Config2.FeatureFlags.GetString(255678), cbf.PropertyKind.MultiplyDivide, -27273042329612L, -27273042329603L, 1L, false),
				new OperationRule(Config2.FeatureFlags.GetString(255688), cbf.PropertyKind.MultiplyDivide, -27273042329613L, -27273042329602L, 1L, false),
				new OperationRule(Config2.FeatureFlags.GetString(255698), cbf.PropertyKind.ArcTan2, -27273042329616L, -27273042329617L, 0L, false),
				new OperationRule(Config2.FeatureFlags.GetString(255710), cbf.PropertyKind.AddSubtract, -27273042329618L, 660000L, 0L, false),
				new OperationRule(Config2.FeatureFlags.GetString(255724), cbf.PropertyKind.AddSubtract, -27273042329618L, 0L, 660000L, false),
				new OperationRule(Config2.FeatureFlags.GetString(255738), cbf.PropertyKind.Cos, -27273042329640L, -27273042329619L, 0L, false),
				new OperationRule(Config2.FeatureFlags.GetString(255748), cbf.PropertyKind.Sin, -27273042329641L, -27273042329619L, 0L, false),
				new OperationRule(Config2.FeatureFlags.GetString(255758), cbf.PropertyKind.AddSubtract, -27273042329606L, -27273042329621L, 0L, false),
				new OperationRule(Config2.FeatureFlags.GetString(255766), cbf.PropertyKind.AddSubtract, -27273042329607L, -27273042329622L, 0L, false),
				new OperationRule(Config2.FeatureFlags.GetString(255774), cbf.PropertyKind.Cos, -27273042329640L, -27273042329620L, 0L, false),
				new OperationRule(Config2.FeatureFlags.GetString(255784), cbf.PropertyKind.Sin, -27273042329641L, -27273042329620L, 0L, false),
				new OperationRule(Config2.FeatureFlags.GetString(255794), cbf.PropertyKind.AddSubtract, -27273042329606L, -27273042329625L, 0L, false),
				new OperationRule(Config2.FeatureFlags.GetString(255802), cbf.PropertyKind.AddSubtract, -27273042329607L, -27273042329626L, 0L, false),
				new OperationRule(Config2.FeatureFlags.GetString(255810), cbf.PropertyKind.ArcTan2, -27273042329621L, -27273042329622L, 0L, false),
				new OperationRule(Config2.FeatureFlags.GetString(255826), cbf.PropertyKind.ArcTan2, -27273042329625L, -27273042329626L, 0L, false),
				new OperationRule(Config2.FeatureFlags.GetString(255842), cbf.PropertyKind.AddSubtract, -27273042329630L, 0L, -27273042329629L, false),
				new OperationRule(Config2.FeatureFlags.GetString(255858), cbf.PropertyKind.AddSubtract, -27273042329631L, 21600000L, 0L, false),
				new OperationRule(Config2.FeatureFlags.GetString(255874), cbf.PropertyKind.Conditional, -27273042329631L, -27273042329631L, -27273042329632L, false),
				new OperationRule(Config2.FeatureFlags.GetString(255888), cbf.PropertyKind.Cos, -27273042329640L, 2700000L, 0L, false),
				new OperationRule(Config2.FeatureFlags.GetString(255898), cbf.PropertyKind.Sin, -27273042329641L, 2700000L, 0L, false),
				new OperationRule(Config2.FeatureFlags.GetString(255908), cbf.PropertyKind.AddSubtract, -27273042329606L, 0L, -27273042329634L, false),
				new OperationRule(Config2.FeatureFlags.GetString(255916), cbf.PropertyKind.AddSubtract, -27273042329606L, -27273042329634L, 0L, false),
				new OperationRule(Config2.FeatureFlags.GetString(255924), cbf.PropertyKind.AddSubtract, -27273042329607L, 0L, -27273042329635L, false),
				new OperationRule(Config2.FeatureFlags.GetString(255932), cbf.PropertyKind.AddSubtract, -27273042329607L, -27273042329635L, 0L, false),
				new OperationRule(Config2.FeatureFlags.GetString(255940), cbf.PropertyKind.MultiplyDivide, -27273042329602L, 1L, 2L, true),
				new OperationRule(Config2.FeatureFlags.GetString(255950), cbf.PropertyKind.MultiplyDivide, -27273042329603L, 1L, 2L, true),
				new OperationRule(Config2.FeatureFlags.GetString(255960), cbf.PropertyKind.MultiplyDivide, -27273042329601L, 3L, 4L, true),
				new OperationRule(Config2.FeatureFlags.GetString(255972), cbf.PropertyKind.MultiplyDivide, -27273042329601L, 1L, 4L, true)
			};

			// The first two operands of the second, third, fifth and seventh entries are also used
			// in the two PointPair arguments given to the builder.
			LinkEntry[] links = new LinkEntry[]
			{
				new LinkEntry(-27273042329606L, -27273042329609L, -27273042329642L),
				new LinkEntry(-27273042329636L, -27273042329638L, -27273042329642L),
				new LinkEntry(-27273042329636L, -27273042329639L, -27273042329643L),
				new LinkEntry(-27273042329606L, -27273042329611L, -27273042329643L),
				new LinkEntry(-27273042329637L, -27273042329639L, -27273042329643L),
				new LinkEntry(-27273042329610L, -27273042329607L, 0L),
				new LinkEntry(-27273042329637L, -27273042329638L, -27273042329642L),
				new LinkEntry(-27273042329614L, -27273042329615L, -27273042329618L)
			};

			StyleRule[] styles = new StyleRule[]
			{
				new StyleRule(false, 27273042316901L, -2147483647L, 2147483647L, 27273042316902L, -2147483647L, 2147483647L, -27273042329614L, -27273042329615L)
			};

			bpd.PointKind[] pointKinds = new bpd.PointKind[4];
			pointKinds[0] = bpd.PointKind.MoveTo;
			pointKinds[1] = bpd.PointKind.LineTo;
			pointKinds[2] = bpd.PointKind.ArcTo;

			// Only one segment is used. It gets the point-kind array, eight operands, zero for
			// both numeric arguments and the normal fill mode.
			PathSegment[] segments = new PathSegment[]
			{
				new PathSegment(pointKinds, new long[] { -27273042329614L, -27273042329615L, -27273042329623L, -27273042329624L, -27273042329640L, -27273042329641L, -27273042329629L, -27273042329633L }, 0L, 0L, bho.PathFillMode.Normal, true, true)
			};

			ShapeBuilder builder = new ShapeBuilder(values, rules, links, styles, segments, new PointPair(-27273042329636L, -27273042329638L), new PointPair(-27273042329637L, -27273042329639L));
			// The source is applied before any paths are built from this builder.
			builder.ApplySource(cld.RenderQuality.Default);

			// The origin uses the two text inset values, while the size comes from the format
			// bounds.
			RectangleF area = new RectangleF(TextInsetTop, TextInsetRight, Format.GetBounds().Width, Format.GetBounds().Height);

			// The current mode is saved so that every exit below can put it back.
			SmoothingMode previousMode = Graphics.GetSmoothingMode();
			Graphics.SetSmoothingMode(SmoothingMode.AntiAlias);
			// One pen is made before the loop and shared by all paths.
			Pen linePen = DiagramRenderer.CreateLinePen(Format.GetLine());
			GraphicsPath[] paths = builder.BuildPaths(area.X, area.Y, area.Width, area.Height);
			int count = paths.Length;
			// The smoothing mode is restored before this early return, so the caller gets the
			// Graphics state back as it was.
			if (count == 0)
			{
				Graphics.SetSmoothingMode(previousMode);
				return;
			}
			for (int i = 0; i < count; i++)
			{
				if (!Format.GetFill().IsEmpty())
				{
					// A new brush is made for each path so that the fill is laid out against that
					// path.
					Brush brush = DiagramRenderer.CreatePathBrush(Format.GetFill(), paths[i]);
					Graphics.FillPath(brush, paths[i]);
				}
				if (!Format.GetLine().IsEmpty())
				{
					Graphics.DrawPath(linePen, paths[i]);
				}
			}
			DrawText();
			// The mode is restored only after DrawText, so the label is drawn with anti-aliasing
			// too.
			Graphics.SetSmoothingMode(previousMode);
		}

		/// <summary>
		/// Lays the label out in a box inside the bounds, adjusts that box for the outline,
		/// alignment and text offset, and then draws it.
		/// </summary>
		internal override void DrawText()
		{
			// This check is separate from the one in Draw, so the shape can be drawn while its
			// text is not.
			if (!Config2.FeatureFlags.IsEnabled(12592))
			{
				return;
			}

			RectangleF bounds = Format.GetBounds();
			// The box starts 17% across and 21% down and is 65% wide and 60% high. For bounds at
			// 0,0 that are 100 by 80, that gives 17, 16.8, 65, 48.
			RectangleF textArea = new RectangleF(bounds.X + bounds.Width * 0.17f, bounds.Y + bounds.Height * 0.21f, bounds.Width * 0.65f, bounds.Height * 0.6f);
			if (!Format.GetLine().IsEmpty())
			{
				// A negative inflate shrinks each side by half the line width. A width of 2 turns
				// the example into 18, 17.8, 63, 46.
				textArea.Inflate(-(Format.GetLine().GetWidth() / 2f), -(Format.GetLine().GetWidth() / 2f));
			}
			float spacing = DiagramRenderer.GetFontSpacing(Format.GetFont());
			Shapes8.TextAlignment alignment = Format.GetHorizontalAlignment();
			// Left alignments move X right without changing the width, so the right edge moves as
			// well. Right alignments shrink the width instead, and any other alignment leaves the
			// box alone.
			if (alignment == Shapes8.TextAlignment.Left || alignment == Shapes8.TextAlignment.JustifyLeft)
			{
				textArea.X += spacing;
			}
			else if (alignment == Shapes8.TextAlignment.Right || alignment == Shapes8.TextAlignment.JustifyRight)
			{
				textArea.Width -= spacing;
			}
			// The text offset is added after the alignment spacing and moves the whole box without
			// resizing it.
			textArea.X += (float)Format.GetTextOffset().GetX();
			textArea.Y += (float)Format.GetTextOffset().GetY();
			DiagramRenderer.DrawLabel(Graphics, Format, textArea, Format.GetText(), Format.GetTextFormat(), Format.GetFont(), Format.GetFontColor(), Format.GetHorizontalAlignment(), Format.GetVerticalAlignment());
		}
	}
}
