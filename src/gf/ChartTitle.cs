using System;
using System.Drawing;

namespace gf
{
	/// <summary>
	/// Title of a modern chart canvas or of one of its axes: the text, its rotation and alignment,
	/// and the frame it is laid out and drawn in.
	/// </summary>
	internal class ChartTitle : bzs.IChartTitle, IDisposable
	{
		private ChartModel2.ChartArea area;

		private nf.BarFillStyle frame;

		private Labels.DataLabelCollection richText = new Labels.DataLabelCollection();

		private string text;

		private int rotation;

		private bool autoRotation = true;

		private alf.TextAlignment horizontalAlignment = alf.TextAlignment.Center;

		private alf.TextAlignment verticalAlignment = alf.TextAlignment.Center;

		internal ChartTitle(ChartModel2.ChartArea area, object owner)
		{
			this.area = area;
			frame = new nf.BarFillStyle(area, owner);
		}

		internal nf.BarFillStyle GetFrameStyle()
		{
			return frame;
		}

		public bau.IChartElement GetFrame()
		{
			return frame;
		}

		public axm.ILabelCollection GetRichText()
		{
			return richText;
		}

		/// <summary>
		/// A title is shown when it has text.
		/// </summary>
		internal bool IsShown()
		{
			return text != null && text.Length > 0;
		}

		/// <summary>
		/// A title is drawn when it is shown and was given room by the layout.
		/// </summary>
		internal bool ShouldDraw()
		{
			return IsShown() && frame.layoutBounds.Width > 0 && frame.layoutBounds.Height > 0;
		}

		public string Text
		{
			get { return text; }
			set { text = value; }
		}

		/// <summary>
		/// Rotation in degrees; setting it ends the automatic rotation.
		/// </summary>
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
		/// True while the rotation is automatic, so a title on a vertical axis may be turned.
		/// </summary>
		internal bool IsAutoRotation
		{
			get { return autoRotation; }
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
		/// Size the title needs, at most the given size, including a small margin.
		/// </summary>
		internal Size MeasureSize(SizeF maxSize)
		{
			if (!IsShown() || frame.Font == null || area.imethod_0() == null)
				return Size.Empty;
			Size size = ced.TextMeasurer.MeasureRotated(area.imethod_0(), text, rotation, frame.Font, maxSize, horizontalAlignment, verticalAlignment);
			size.Width = Math.Min(size.Width + 4, (int)maxSize.Width);
			size.Height = Math.Min(size.Height + 4, (int)maxSize.Height);
			return size;
		}

		/// <summary>
		/// Draws the frame and the text in the laid-out rectangle.
		/// </summary>
		internal void Draw()
		{
			Graphics2.RenderContext context = area.imethod_0();
			if (!ShouldDraw() || context == null)
				return;
			frame.ApplyLayoutBounds();
			frame.GetFill().aatu(frame.drawBounds);
			frame.GetBorder().Draw(frame.drawBounds);
			ChartModel2.ChartArea.DrawText(context, text, frame.Font, frame.FontColor, frame.drawBounds, rotation, horizontalAlignment, verticalAlignment);
		}

		public void Dispose()
		{
			frame.Dispose();
		}
	}
}
