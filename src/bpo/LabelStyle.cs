using System;
using System.Drawing;

namespace bpo
{
	/// <summary>
	/// Tick labels of an axis of the modern chart canvas: font, colour, rotation, number format
	/// and the distance of the labels from the axis.
	/// </summary>
	internal class LabelStyle : cea.ITickLabels, IDisposable
	{
		private Charting18.Axis axis;

		private Font font;

		private Color fontColor = Color.Black;

		private int rotation;

		private bool autoRotation = true;

		private string numberFormat = "General";

		private bool linkedSource = true;

		private int offset = 100;

		private int offsetPixels;

		internal LabelStyle(Charting18.Axis axis, Font font, Color fontColor)
		{
			this.axis = axis;
			this.font = font;
			this.fontColor = fontColor;
		}

		/// <summary>
		/// The axis the labels belong to.
		/// </summary>
		internal Charting18.Axis GetAxis()
		{
			return axis;
		}

		public Font Font
		{
			get { return font; }
			set { font = value; }
		}

		public Color FontColor
		{
			get { return fontColor; }
			set { fontColor = value; }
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
		/// True while the labels may be rotated automatically to fit.
		/// </summary>
		internal bool IsAutoRotation()
		{
			return autoRotation;
		}

		internal bool IsRotateAuto()
		{
			return autoRotation;
		}

		/// <summary>
		/// Number format of the labels.
		/// </summary>
		internal string imethod_0()
		{
			return numberFormat;
		}

		internal string GetNumberFormat()
		{
			return numberFormat;
		}

		public void SetNumberFormat(string value)
		{
			numberFormat = value;
		}

		/// <summary>
		/// True unless the number format shows an AM/PM hour.
		/// </summary>
		internal bool Is24Hour()
		{
			if (numberFormat == null)
				return true;
			string format = numberFormat.ToUpperInvariant();
			return format.IndexOf("AM/PM", StringComparison.Ordinal) < 0 && format.IndexOf("A/P", StringComparison.Ordinal) < 0;
		}

		/// <summary>
		/// True when the number format comes from the source cells.
		/// </summary>
		public bool LinkedSource
		{
			get { return linkedSource; }
			set { linkedSource = value; }
		}

		/// <summary>
		/// Distance of the labels from the axis in percent of the default (0 to 1000).
		/// </summary>
		public int Offset
		{
			get { return offset; }
			set { offset = value; }
		}

		/// <summary>
		/// Distance of the labels from the axis in pixels, worked out from Offset by the layout.
		/// </summary>
		internal int GetOffsetPixels()
		{
			return offsetPixels;
		}

		internal float GetOffset()
		{
			return offsetPixels;
		}

		internal float GetSpacing()
		{
			return offsetPixels;
		}

		internal void SetOffset(int value)
		{
			offsetPixels = value;
		}

		/// <summary>
		/// Height of one line of the labels in pixels at 96 dpi, 0 without a font.
		/// </summary>
		internal float GetHeight()
		{
			if (font == null)
				return 0f;
			return font.SizeInPoints * 96f / 72f;
		}

		public void Dispose()
		{
			font = null;
		}
	}
}
