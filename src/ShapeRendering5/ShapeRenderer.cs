/*
 * Draws a shape's fill, outline and label onto a RenderContext through virtual steps that
 * subclasses can replace. Draw fills when the style is not none, outlines when the stroke is not
 * empty, then always draws the label; fill and outline both take their geometry from CreatePath,
 * which here returns an empty path. Fill and outline each save the smoothing mode and put it back
 * afterwards. Separate helpers build rotation and flip matrices from a DiagramShape, swapping
 * width and height for quarter-turn angles.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Diagramming;
using Graphics2;
using Shapes8;
using App.Diagrams.Rendering;

namespace ShapeRendering5
{
	internal class ShapeRenderer : IDisposable
	{
		/// <summary>
		/// Leaves Graphics and Format null, so Format must be assigned before Draw, DrawText or
		/// DrawOutline runs, since each calls into it.
		/// </summary>
		internal ShapeRenderer()
		{
		}

		/// <summary>
		/// The painters pass the shape's own left and top; the renderers read them as Left and
		/// Top or as TextInsetTop and TextInsetRight.
		/// </summary>
		internal ShapeRenderer(RenderContext context, float x, float y, DiagramShape shape)
		{
			this.Graphics = context;
			this.Left = x;
			this.Top = y;
			this.TextInsetTop = x;
			this.TextInsetRight = y;
			this.Format = shape;
		}

		/// <summary>
		/// For angles in [45, 135) or [225, 315) the centre uses Top and Left swapped; e.g. angle
		/// 90 with Left 0, Top 0, Width 100, Height 40 rotates about (20, 50) and then translates
		/// by (-30, 30). Angles outside 0 to 359 are not normalised and take the plain centre.
		/// </summary>
		private Matrix CreateRotationMatrix(DiagramShape element)
		{
			Matrix matrix = new Matrix();
			int angle = element.Rotation();
			float x;
			float y;
			if (angle >= 45 && angle < 135 || (angle >= 225 && angle < 315))
			{
				x = element.Top() + element.Height() / 2f;
				y = element.Left() + element.Width() / 2f;
			}
			else
			{
				x = element.Left() + element.Width() / 2f;
				y = element.Top() + element.Height() / 2f;
			}
			matrix.RotateAt((float)angle, new PointF(x, y));
			if ((angle >= 45 && angle < 135) || (angle >= 225 && angle < 315))
			{
				matrix.Translate(element.Height() / 2f - element.Width() / 2f, element.Width() / 2f - element.Height() / 2f);
			}
			return matrix;
		}

		internal virtual GraphicsPath CreatePath(RectangleF rect)
		{
			return new GraphicsPath();
		}

		/// <summary>
		/// Stores the new path on Format via SetPath, then strokes it; strokes 2 or wider get
		/// AntiAlias then HighQuality, thinner ones keep the current mode, and the saved mode is
		/// set back after stroking.
		/// </summary>
		internal virtual void DrawOutline(RenderContext printer, float left, float top, float width, float height)
		{
			RectangleF rect = new RectangleF(left, top, width, height);
			GraphicsPath path = this.CreatePath(rect);
			this.Format.SetPath(path);
			SmoothingMode smoothingMode = printer.imethod_54();
			System.Drawing.Pen pen = DiagramRenderer.CreateLinePen(this.Format.Stroke());
			if (this.Format.Stroke().Width() >= 2f)
			{
				printer.imethod_55(SmoothingMode.AntiAlias);
				printer.imethod_55(SmoothingMode.HighQuality);
			}
			printer.imethod_18(pen, path);
			printer.imethod_55(smoothingMode);
		}

		/// <summary>
		/// Fills with anti-aliasing at every size and then restores the saved mode; unlike
		/// DrawOutline it does not store the path on Format.
		/// </summary>
		internal virtual void FillShape(RenderContext printer, float left, float top, float width, float height)
		{
			RectangleF rect = new RectangleF(left, top, width, height);
			GraphicsPath path = this.CreatePath(rect);
			SmoothingMode smoothingMode = printer.imethod_54();
			System.Drawing.Brush brush = DiagramRenderer.CreatePathBrush(this.Format.Style(), path);
			printer.imethod_55(SmoothingMode.AntiAlias);
			printer.FillPath(brush, path);
			printer.imethod_55(smoothingMode);
		}

		/// <summary>
		/// Uses Left and Top with only the size of Bounds, so the position in Bounds does not move
		/// the shape; fill runs before outline so the outline lands on top.
		/// </summary>
		internal virtual void Draw()
		{
			if (!this.Format.Style().GetIsNone())
			{
				this.FillShape(this.Graphics, this.Left, this.Top, this.Format.Bounds().Width, this.Format.Bounds().Height);
			}
			if (!this.Format.Stroke().IsEmpty())
			{
				this.DrawOutline(this.Graphics, this.Left, this.Top, this.Format.Bounds().Width, this.Format.Bounds().Height);
			}
			this.DrawText();
		}

		/// <summary>
		/// The label box is Bounds shrunk by half the stroke per side (stroke 4 on 100 by 50 gives
		/// 96 by 46), then moved by font spacing: Left and Distributed shift X right, Default and
		/// Right narrow the width. A box shorter than the font grows about its centre: height 10
		/// with font height 16 moves Y up 3 and sets height 16.
		/// </summary>
		internal virtual void DrawText()
		{
			RectangleF rectangleF = this.Format.Bounds();
			if (!this.Format.Stroke().IsEmpty())
			{
				rectangleF.Inflate(-(this.Format.Stroke().Width() / 2f), -(this.Format.Stroke().Width() / 2f));
			}
			float spacing = DiagramRenderer.GetFontSpacing(this.Format.Font());
			TextAlignment alignment = this.Format.StartArrow();
			if (alignment != TextAlignment.Left)
			{
				if (alignment != TextAlignment.Distributed)
				{
					if (alignment == TextAlignment.Default || alignment == TextAlignment.Right)
					{
						rectangleF.Width -= spacing;
					}
				}
				else
				{
					rectangleF.X += spacing;
				}
			}
			else
			{
				rectangleF.X += spacing;
			}
			if (rectangleF.Height < this.Format.Font().Height)
			{
				float offset = (this.Format.Font().Height - rectangleF.Height) / 2f;
				rectangleF = new RectangleF(rectangleF.X, rectangleF.Y - offset, rectangleF.Width, this.Format.Font().Height);
			}
			DiagramRenderer.DrawLabel(this.Graphics, this.Format, rectangleF, this.Format.Text(), this.Format.Shadow(), this.Format.Font(), this.Format.Color(), this.Format.StartArrow(), this.Format.EndArrow());
		}

		/// <summary>
		/// Translate, rotate, translate back gives a rotation about the centre of Left, Top and the
		/// Bounds size; the transform stays on Graphics after returning.
		/// </summary>
		private void RotateAroundCenter(int tiltAngle)
		{
			RectangleF rectangleF = new RectangleF(this.Left, this.Top, this.Format.Bounds().Width, this.Format.Bounds().Height);
			PointF pointF = new PointF(rectangleF.X + rectangleF.Width / 2f, rectangleF.Y + rectangleF.Height / 2f);
			this.Graphics.TranslateTransform(pointF.X, pointF.Y);
			this.Graphics.RotateTransform(tiltAngle);
			this.Graphics.TranslateTransform(-pointF.X, -pointF.Y);
		}

		/// <summary>
		/// IsFlipped mirrors x about centerX (x becomes 2 times centerX minus x, so 10 becomes 90
		/// for centerX 50) and IsGrouped mirrors y about centerY; the rotation is negated when
		/// exactly one mirror applies. Quarter-turn angles get the width-height shift unless
		/// IsSelected or IsPortrait, when only an unmirrored 270 gets its own shift.
		/// </summary>
		internal Matrix CreateFlipMatrix(DiagramShape element)
		{
			float centerX;
			float centerY;
			if (element.Rotation() >= 45 && element.Rotation() < 135 || (element.Rotation() >= 225 && element.Rotation() < 315))
			{
				centerX = element.Top() + element.Height() / 2f;
				centerY = element.Left() + element.Width() / 2f;
			}
			else
			{
				centerX = element.Left() + element.Width() / 2f;
				centerY = element.Top() + element.Height() / 2f;
			}
			Matrix matrix = new Matrix(element.IsFlipped() ? -1f : 1f, 0f, 0f, element.IsGrouped() ? -1f : 1f, element.IsFlipped() ? (centerX * 2f) : 0f, element.IsGrouped() ? (centerY * 2f) : 0f);
			matrix.RotateAt((float)((element.IsFlipped() ^ element.IsGrouped()) ? (-element.Rotation()) : element.Rotation()), new PointF(centerX, centerY));
			if ((element.Rotation() >= 45 && element.Rotation() < 135) || (element.Rotation() >= 225 && element.Rotation() < 315))
			{
				if (!element.IsSelected && !element.IsPortrait)
				{
					matrix.Translate(element.Height() / 2f - element.Width() / 2f, element.Width() / 2f - element.Height() / 2f);
				}
				else if (element.Rotation() == 270 && !element.IsGrouped() && !element.IsFlipped())
				{
					matrix.Translate(element.Height() / 2f - element.Width() / 2f, element.Left() + element.Width() / 2f);
				}
			}
			return matrix;
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Only sets the flag; later calls find it set and do nothing.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!this.disposed)
			{
				this.disposed = true;
			}
		}

		~ShapeRenderer()
		{
			this.Dispose(true);
		}

		protected RenderContext Graphics;

		protected bool disposed;

		protected float Left;

		protected float Top;

		protected DiagramShape Format;

		protected float TextInsetLeft = 0f;

		protected float TextInsetTop = 0f;

		protected float TextInsetRight = 0f;
	}
}
