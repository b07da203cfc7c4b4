using System;
using System.Drawing;

namespace aox
{
	/// <summary>
	/// Display-unit label of a value axis of the modern chart canvas: the power of ten the axis
	/// values are divided by, the label text and its rotation, alignment and frame.
	/// </summary>
	internal class LabelLayout : byh.IDisplayUnit, IDisposable
	{
		private ChartModel2.ChartArea area;

		private nf.BarFillStyle frame;

		private ot.NativeResult unit;

		private string text;

		private bool labelShown;

		private int rotation;

		private bool autoRotation = true;

		private alf.TextAlignment horizontalAlignment = alf.TextAlignment.Center;

		private alf.TextAlignment verticalAlignment = alf.TextAlignment.Center;

		internal LabelLayout(ChartModel2.ChartArea area, object owner)
		{
			this.area = area;
			frame = new nf.BarFillStyle(area, owner);
		}

		internal nf.BarFillStyle GetLabel()
		{
			return frame;
		}

		public bau.IChartElement GetLabelFrame()
		{
			return frame;
		}

		/// <summary>
		/// Power of ten the axis values are multiplied by for display: 0 for none, -3 for
		/// thousands, -6 for millions.
		/// </summary>
		internal int GetUnitExponent()
		{
			return (int)unit;
		}

		internal int GetPower()
		{
			return GetUnitExponent();
		}

		internal int GetExponent()
		{
			return GetUnitExponent();
		}

		public void SetUnit(ot.NativeResult value)
		{
			unit = value;
		}

		/// <summary>
		/// The label text, empty when none is set.
		/// </summary>
		internal string GetText()
		{
			return text == null ? "" : text;
		}

		public void SetText(string value)
		{
			text = value;
		}

		/// <summary>
		/// The label is shown only for a display unit with its label turned on.
		/// </summary>
		internal bool IsLabelShown()
		{
			return labelShown && unit != ot.NativeResult.None;
		}

		public void SetLabelShown(bool value)
		{
			labelShown = value;
		}

		public int Rotation
		{
			get { return rotation; }
			set
			{
				rotation = value;
				autoRotation = false;
			}
		}

		/// <summary>
		/// True while the rotation is automatic.
		/// </summary>
		internal bool IsRotationAuto()
		{
			return autoRotation;
		}

		public alf.TextAlignment TextHorizontalAlignment
		{
			get { return horizontalAlignment; }
			set { horizontalAlignment = value; }
		}

		public alf.TextAlignment TextVerticalAlignment
		{
			get { return verticalAlignment; }
			set { verticalAlignment = value; }
		}

		/// <summary>
		/// Size the label needs, at most the given size; empty when the label is not shown.
		/// </summary>
		internal Size MeasureLabel(SizeF maxSize)
		{
			if (!IsLabelShown() || frame.Font == null || area.imethod_0() == null || GetText().Length == 0)
				return Size.Empty;
			return ced.TextMeasurer.MeasureRotated(area.imethod_0(), GetText(), rotation, frame.Font, maxSize, horizontalAlignment, verticalAlignment);
		}

		/// <summary>
		/// Draws the label in the rectangle the layout gave it.
		/// </summary>
		internal void Draw()
		{
			Graphics2.RenderContext context = area.imethod_0();
			if (!IsLabelShown() || context == null)
				return;
			Rectangle rect = frame.layoutBounds.IsEmpty ? frame.bounds : frame.layoutBounds;
			if (rect.Width <= 0 || rect.Height <= 0)
				return;
			frame.GetFill().aatu(rect);
			frame.GetBorder().Draw(rect);
			ChartModel2.ChartArea.DrawText(context, GetText(), frame.Font, frame.FontColor, rect, rotation, horizontalAlignment, verticalAlignment);
		}

		public void Dispose()
		{
			frame.Dispose();
		}
	}
}
