/*
 * Draws a stroked six-point polyline inside a shape's bounds, with its bends set by three
 * adjustment values. Draw reads the values from the format's extra item list or uses defaults. It
 * builds a Custom ShapeBuilder from three named values, six formula rules, three style rules and
 * one path segment, then asks it for paths sized to the shape's bounds. Each path is stroked under
 * antialiasing, then the base class draws the text and the earlier smoothing mode is put back.
 */
using Operations;
using Points;
using NamedValues;
using Styles;
using PathSegments;
using PathEngine;
using bho;
using bpd;
using cbf;
using cld;
using Collections8;
using Graphics2;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using App.Diagrams.Rendering;
using Diagramming;
using ShapeRendering5;

namespace Drawing3
{
	internal class ThreeValueShapeOverlay : ShapeRenderer
	{
		internal ThreeValueShapeOverlay(RenderContext context, float offsetX, float offsetY, DiagramShape shape) : base(context, offsetX, offsetY, shape)
		{
		}

		internal override void Draw()
		{
			// Every branch below overwrites these zeros, so the defaults -25532, -670584 and 75000
			// apply whenever extra is null or its list is empty.
			long first = 0L;
			long second = 0L;
			long third = 0L;
			if (this.Format.extra != null)
			{
				// Items in a non-empty list must be convertible to long, or the reads below
				// throw. Missing later items fall back to their defaults.
				if (this.Format.extra.Items.Count > 0)
				{
					first = Convert.ToInt64(this.Format.extra.Items[0]);
					second = this.Format.extra.Items.Count > 1 ? Convert.ToInt64(this.Format.extra.Items[1]) : -670584L;
					third = this.Format.extra.Items.Count > 2 ? Convert.ToInt64(this.Format.extra.Items[2]) : 75000L;
				}
				else
				{
					first = -25532L;
					second = -670584L;
					third = 75000L;
				}
			}
			else
			{
				first = -25532L;
				second = -670584L;
				third = 75000L;
			}
			// Rules reach these values as 27273042316900 plus their one-based position:
			// 27273042316901 reads first, 27273042316902 second and 27273042316903 third.
			NamedValue[] strucVars = new NamedValue[3]
			{
			new NamedValue(Config2.FeatureFlags.atbh(17304), first),
			new NamedValue(Config2.FeatureFlags.atbh(17316), second),
			new NamedValue(Config2.FeatureFlags.atbh(17328), third)
			};
			// Rule i fills table slot 11 + i. A reference below -27273042329600 reads slot
			// -27273042329600 minus the reference minus one, so -27273042329602 is slot 1 (width)
			// and -27273042329612 is slot 11. With width 200 and the default first of -25532, slot
			// 11 is 200 * -25532 / 100000 = -51.064, and slot 13 averages slots 11 and 12.
			OperationRule[] strucSegVar = new OperationRule[6]
			{
			new OperationRule(Config2.FeatureFlags.atbh(17340), PropertyKind.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L),
			new OperationRule(Config2.FeatureFlags.atbh(17348), PropertyKind.MultiplyDivide, -27273042329602L, 27273042316903L, 100000L),
			new OperationRule(Config2.FeatureFlags.atbh(17356), PropertyKind.AddDivide, -27273042329612L, -27273042329613L, 2L),
			new OperationRule(Config2.FeatureFlags.atbh(17364), PropertyKind.MultiplyDivide, -27273042329603L, 27273042316902L, 100000L),
			new OperationRule(Config2.FeatureFlags.atbh(17372), PropertyKind.AddDivide, -27273042329609L, -27273042329615L, 2L),
			new OperationRule(Config2.FeatureFlags.atbh(17380), PropertyKind.AddDivide, -27273042329611L, -27273042329615L, 2L)
			};
			// Origins point at computed slots (11, 15), (13, 14) and (12, 16); the limit arguments
			// carry the named-value references 27273042316901 to 27273042316903.
			StyleRule[] strucSnipVariables = new StyleRule[3]
			{
			new StyleRule(visible: false, 27273042316901L, -2147483647L, 2147483647L, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, -27273042329612L, -27273042329616L),
			new StyleRule(visible: false, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, 27273042316902L, -2147483647L, 2147483647L, -27273042329614L, -27273042329615L),
			new StyleRule(visible: false, 27273042316903L, -2147483647L, 2147483647L, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, -27273042329613L, -27273042329617L)
			};
			PathSegment[] array = new PathSegment[1];
			PathSegment[] array2 = array;
			// Width and height references of 0 keep scale 1, so the points are (0,0), (slot 11,
			// 0), (slot 11, slot 14), (slot 12, slot 14), (slot 12, height) and (width, height),
			// each shifted by the rectangle origin. With the defaults on a 200 by 100 box, slot 14
			// is 100 * -670584 / 100000 = -670.584, far above the box.
			array[0] = new PathSegment(
				new PointKind[6]
				{
				PointKind.MoveTo,
				PointKind.LineTo,
				PointKind.LineTo,
				PointKind.LineTo,
				PointKind.LineTo,
				PointKind.LineTo
				},
				new long[12]
				{
				-27273042329608L,
				-27273042329609L,
				-27273042329612L,
				-27273042329609L,
				-27273042329612L,
				-27273042329615L,
				-27273042329613L,
				-27273042329615L,
				-27273042329613L,
				-27273042329611L,
				-27273042329610L,
				-27273042329611L
				},
				0L,
				0L,
				PathFillMode.None,
				isScaledX: true,
				isScaledY: true);
			// The constructor marks the builder Custom, so ApplySource with Custom changes
			// nothing, and the builder evaluates its own rules and segments.
			ShapeBuilder builder = new ShapeBuilder(strucVars, strucSegVar, null, strucSnipVariables, array2, new PointPair(-27273042329608L, -27273042329609L), new PointPair(-27273042329610L, -27273042329611L));
			builder.ApplySource(RenderQuality.Custom);
			float offsetX = 0f;
			float offsetY = 0f;
			// Outside the portrait and selected states, the rectangle starts at the negated
			// label-bounds origin; otherwise the text insets give its origin. Its size is always
			// the shape bounds.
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
			// The current mode is saved through imethod_54 and antialias set through imethod_55,
			// so the lines are smoothed and the old mode can be restored after the text.
			SmoothingMode smoothingModeOld = this.Graphics.imethod_54();
			this.Graphics.imethod_55(SmoothingMode.AntiAlias);
			GraphicsPath graphicsPath = new GraphicsPath();
			graphicsPath.AddRectangle(rect);
			DiagramRenderer.CreatePathBrush(this.Format.Style(), graphicsPath);
			System.Drawing.Pen pen1 = DiagramRenderer.CreateLinePen(this.Format.Stroke());
			GraphicsPath[] array3 = builder.BuildPaths(rect.X, rect.Y, rect.Width, rect.Height);
			int count = array3.Length;
			if (count == 0)
			{
				return;
			}
			// Every path is stroked with pen1 through imethod_18, and only while the format's
			// stroke is not empty; nothing is filled.
			for (int i = 0; i < count; i++)
			{
				if (this.Format.Stroke().IsEmpty() == false)
				{
					this.Graphics.imethod_18(pen1, array3[i]);
				}
			}
			// Text is drawn after the lines, so it sits on top of them.
			base.DrawText();
			this.Graphics.imethod_55(smoothingModeOld);
		}
	}
}
