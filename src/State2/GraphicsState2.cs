/*
 * Records the graphics values last written to a content stream so the state writer can skip
 * repeats. Defaults are an identity matrix, the standard brush format on both sides, black fill
 * and stroke, opacity 1 and miter limit 10. Pen width, font size, alignment, line cap and join
 * start at 0, and font and scale style start null. The members at the end are aliases over the
 * same fields.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

using Formats;
using Transforms2;
using App.Pdf.FontBases;

namespace State2
{
	internal class GraphicsState2
	{
		/// <summary>
		/// Mutated in place by the state writer's ApplyTransform, which is why Clone copies it.
		/// </summary>
		private Matrix transform;

		private FileFormat fillBrush;

		private FileFormat strokeBrush;

		private Color fillColor;

		private Color strokeColor;

		private float penWidth;

		private FontBase font;

		private float fontSize;

		private int alignment;

		/// <summary>
		/// One slot, read and written as Opacity and as GetLeading and SetLeading.
		/// </summary>
		private float opacity;

		private int lineCap;

		private int lineJoin;

		private float miterLimit;

		private ScaleTransform scaleStyle;

		internal GraphicsState2()
		{
			transform = new Matrix();
			fillBrush = FileFormat.GetStandard();
			strokeBrush = FileFormat.GetStandard();
			fillColor = Color.Black;
			strokeColor = Color.Black;
			opacity = 1f;
			miterLimit = 10f;
		}

		internal GraphicsState2 Clone()
		{
			// MemberwiseClone copies value fields and shares references; only the matrix is copied
			// deeply, so brush, font and scale style objects stay shared with the saved copy.
			GraphicsState2 clone = (GraphicsState2)MemberwiseClone();
			clone.transform = transform.Clone();
			return clone;
		}

		/// <summary>
		/// Returns the live matrix, not a copy.
		/// </summary>
		internal Matrix Transform()
		{
			return transform;
		}

		internal FileFormat FillBrush()
		{
			return fillBrush;
		}

		internal void SetFillBrush(FileFormat value)
		{
			fillBrush = value;
		}

		internal FileFormat StrokeBrush()
		{
			return strokeBrush;
		}

		internal void SetStrokeBrush(FileFormat value)
		{
			strokeBrush = value;
		}

		internal Color FillColor()
		{
			return fillColor;
		}

		internal void SetFillColor(Color value)
		{
			fillColor = value;
		}

		internal Color StrokeColor()
		{
			return strokeColor;
		}

		internal void SetStrokeColor(Color value)
		{
			strokeColor = value;
		}

		internal float PenWidth()
		{
			return penWidth;
		}

		internal void SetPenWidth(float value)
		{
			penWidth = value;
		}

		internal FontBase GetFont()
		{
			return font;
		}

		internal void SetFont(FontBase value)
		{
			font = value;
		}

		internal float FontSize()
		{
			return fontSize;
		}

		internal void SetFontSize(float value)
		{
			fontSize = value;
		}

		internal int Alignment()
		{
			return alignment;
		}

		internal void SetAlignment(int value)
		{
			alignment = value;
		}

		internal float Opacity()
		{
			return opacity;
		}

		internal void SetOpacity(float value)
		{
			opacity = value;
		}

		internal int LineCap()
		{
			return lineCap;
		}

		internal void SetLineCap(int value)
		{
			lineCap = value;
		}

		internal int LineJoin()
		{
			return lineJoin;
		}

		internal void SetLineJoin(int value)
		{
			lineJoin = value;
		}

		internal float MiterLimit()
		{
			return miterLimit;
		}

		internal void SetMiterLimit(float value)
		{
			miterLimit = value;
		}

		internal ScaleTransform ScaleStyle()
		{
			return scaleStyle;
		}

		internal void SetScaleStyle(ScaleTransform value)
		{
			scaleStyle = value;
		}

		internal Matrix GetTransform()
		{
			return Transform();
		}

		internal Color GetFillColor()
		{
			return FillColor();
		}

		internal int GetRenderingMode()
		{
			return Alignment();
		}

		internal float GetLeading()
		{
			return Opacity();
		}

		internal void SetLeading(float value)
		{
			SetOpacity(value);
		}
	}
}
