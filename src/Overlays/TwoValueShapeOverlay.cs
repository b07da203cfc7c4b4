/*
 * Draws a stroked five-point step line inside a shape's bounds, with its step position set by two
 * adjustment values. Draw takes the values from the format's extra item list or defaults them to
 * 50000. It builds a Custom ShapeBuilder from two named values, four formula rules, two style
 * rules and one path segment, and gets paths scaled to the shape's bounds. These are stroked under
 * antialiasing before the base text is drawn and the old smoothing mode is restored.
 */
using System;
using Graphics2;
using Diagramming;
using Collections8;
using System.Drawing;
using System.Drawing.Drawing2D;
using NamedValues;
using Styles;
using PathSegments;
using PathEngine;
using Operations;
using bho;
using bpd;
using cbf;
using cld;
using Points;
using ShapeRendering5;
using App.Diagrams.Rendering;

namespace Overlays
{
	internal class TwoValueShapeOverlay : ShapeRenderer
	{
		internal TwoValueShapeOverlay(RenderContext context, float offsetX, float offsetY, DiagramShape shape) : base(context, offsetX, offsetY, shape)
		{
		}

		internal override void Draw()
		{
			// Every branch overwrites these zeros; a null extra or an empty list gives 50000 for
			// both.
			long first = 0L;
			long second = 0L;
			if (this.Format.extra != null)
			{
				// Items in a non-empty list must be convertible to long, or the reads below
				// throw. A missing second item falls back to 50000.
				if (this.Format.extra.Items.Count > 0)
				{
					first = Convert.ToInt64(this.Format.extra.Items[0]);
					second = this.Format.extra.Items.Count > 1 ? Convert.ToInt64(this.Format.extra.Items[1]) : 50000L;
				}
				else
				{
					first = 50000L;
					second = 50000L;
				}
			}
			else
			{
				first = 50000L;
				second = 50000L;
			}
			// Rules reach these as 27273042316901 for first and 27273042316902 for second.
			NamedValue[] strucVars = new NamedValue[2]
			{
				new NamedValue(Config2.FeatureFlags.atbh(17248), first),
				new NamedValue(Config2.FeatureFlags.atbh(17260), second)
			};
			// Worked for a 200 by 100 box with both values at 50000. Slot 11 = 200 * 50000 /
			// 100000 = 100. Slot 12 = (slot 11 + width) / 2 = 150. Slot 13 = 100 * 50000 / 100000
			// = 50. Slot 14 = (top 0 + slot 13) / 2 = 25.
			OperationRule[] strucSegVar = new OperationRule[4]
			{
				new OperationRule(Config2.FeatureFlags.atbh(17272), PropertyKind.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L),
				new OperationRule(Config2.FeatureFlags.atbh(17280), PropertyKind.AddDivide, -27273042329612L, -27273042329610L, 2L),
				new OperationRule(Config2.FeatureFlags.atbh(17288), PropertyKind.MultiplyDivide, -27273042329603L, 27273042316902L, 100000L),
				new OperationRule(Config2.FeatureFlags.atbh(17296), PropertyKind.AddDivide, -27273042329609L, -27273042329614L, 2L)
			};
			// Origins point at computed slots (11, 14) and (12, 13).
			StyleRule[] strucSnipVariables = new StyleRule[2]
			{
				new StyleRule(visible: false, 27273042316901L, -2147483647L, 2147483647L, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, -27273042329612L, -27273042329615L),
				new StyleRule(visible: false, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, 27273042316902L, -2147483647L, 2147483647L, -27273042329613L, -27273042329614L)
			};
			PathSegment[] array = new PathSegment[1];
			PathSegment[] array2 = array;
			// With the worked values and scale 1, the points are (0,0), (100,0), (100,50),
			// (200,50) and (200,100), each shifted by the rectangle origin: a step whose corner
			// moves with first and second.
			array[0] = new PathSegment(
				new PointKind[5]
				{
					PointKind.MoveTo,
					PointKind.LineTo,
					PointKind.LineTo,
					PointKind.LineTo,
					PointKind.LineTo
				},
				new long[10]
				{
					-27273042329608L,
					-27273042329609L,
					-27273042329612L,
					-27273042329609L,
					-27273042329612L,
					-27273042329614L,
					-27273042329610L,
					-27273042329614L,
					-27273042329610L,
					-27273042329611L
				},
				0L,
				0L,
				PathFillMode.None,
				isScaledX: true,
				isScaledY: true);
			// Being Custom already, the builder ignores ApplySource(Custom) and evaluates its own
			// rules.
			ShapeBuilder builder = new ShapeBuilder(strucVars, strucSegVar, null, strucSnipVariables, array2, new PointPair(-27273042329608L, -27273042329609L), new PointPair(-27273042329610L, -27273042329611L));
			builder.ApplySource(RenderQuality.Custom);
			float offsetX = 0f;
			float offsetY = 0f;
			// When the shape is neither portrait nor selected, the negated label-bounds origin
			// becomes the rectangle origin; otherwise the text insets do.
			if (!this.Format.IsPortrait && !this.Format.IsSelected)
			{
				offsetX = -this.Format.GetLabelBounds().X;
				offsetY = -this.Format.GetLabelBounds().Y;
			}
			else
			{
				offsetX = this.TextInsetTop;
				offsetY = this.TextInsetRight;
			}
			System.Drawing.RectangleF rect = new System.Drawing.RectangleF(x: offsetX, y: offsetY, width: this.Format.Bounds().Width, height: this.Format.Bounds().Height);
			// Antialiasing is switched on through imethod_55 for the strokes, and the saved mode
			// is set back after the text.
			SmoothingMode smoothingModeOld = this.Graphics.imethod_54();
			this.Graphics.imethod_55(SmoothingMode.AntiAlias);
			GraphicsPath graphicsPath = new GraphicsPath();
			graphicsPath.AddRectangle(rect);
			DiagramRenderer.CreatePathBrush(this.Format.Style(), graphicsPath);
			System.Drawing.Pen pen1 = DiagramRenderer.CreateLinePen(this.Format.Stroke());
			GraphicsPath[] paths = builder.BuildPaths(rect.X, rect.Y, rect.Width, rect.Height);
			int count = paths.Length;
			if (count == 0)
			{
				return;
			}
			// Each path is stroked through imethod_18 only while the stroke is not empty; fill
			// mode None means no fill.
			for (int i = 0; i < count; i++)
			{
				if (this.Format.Stroke().IsEmpty() == false)
				{
					this.Graphics.imethod_18(pen1, paths[i]);
				}
			}
			base.DrawText();
			this.Graphics.imethod_55(smoothingModeOld);
		}
	}
}
