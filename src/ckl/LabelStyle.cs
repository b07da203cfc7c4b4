using System.Drawing;

namespace ckl
{
	/// <summary>
	/// Tick labels of a legacy axis: font, colour, rotation, number format and the distance of the
	/// labels from the axis.
	/// </summary>
	internal class LabelStyle : cea.ITickLabels
	{
		private bgq.Axis axis;

		private Font font;

		private Color fontColor = Color.Black;

		private int rotation;

		private bool autoRotation = true;

		private string numberFormat = "";

		private bool linkedSource = true;

		private int offset = 100;

		private int offsetPixels;

		internal LabelStyle(bgq.Axis axis, Font font, Color fontColor)
		{
			this.axis = axis;
			this.font = font;
			this.fontColor = fontColor;
		}

		/// <summary>
		/// The axis the labels belong to.
		/// </summary>
		internal bgq.Axis GetAxis()
		{
			return axis;
		}

		public Font Font
		{
			get
			{
				return font;
			}
			set
			{
				font = value;
			}
		}

		public Color FontColor
		{
			get
			{
				return fontColor;
			}
			set
			{
				fontColor = value;
			}
		}

		/// <summary>
		/// Rotation in degrees; setting it ends the automatic rotation.
		/// </summary>
		public int Rotation
		{
			get
			{
				return rotation;
			}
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

		internal void SetAutoRotation(bool value)
		{
			autoRotation = value;
		}

		/// <summary>
		/// Number format of the labels.
		/// </summary>
		internal string imethod_0()
		{
			return numberFormat;
		}

		public void SetNumberFormat(string value)
		{
			numberFormat = value;
		}

		internal void imethod_1(string value)
		{
			numberFormat = value;
		}

		/// <summary>
		/// vmethod_1.
		/// </summary>
		internal bool IsRotatable()
		{
			return autoRotation;
		}

		/// <summary>
		/// True when the number format groups thousands.
		/// </summary>
		internal bool HasThousandsSeparator()
		{
			return numberFormat != null && numberFormat.IndexOf("#,#") >= 0;
		}

		/// <summary>
		/// True when the number format comes from the source cells.
		/// </summary>
		public bool LinkedSource
		{
			get
			{
				return linkedSource;
			}
			set
			{
				linkedSource = value;
			}
		}

		/// <summary>
		/// Distance of the labels from the axis in percent of the default (0 to 1000).
		/// </summary>
		public int Offset
		{
			get
			{
				return offset;
			}
			set
			{
				offset = value;
			}
		}

		/// <summary>
		/// Distance of the labels from the axis in pixels, worked out from Offset by the layout.
		/// </summary>
		internal int GetOffsetPixels()
		{
			return offsetPixels;
		}

		internal void SetOffsetPixels(int value)
		{
			offsetPixels = value;
		}

		/// <summary>
		/// Height of one label line in pixels at 96 dpi.
		/// </summary>
		internal float GetFontHeight()
		{
			if (font == null)
				return 0f;
			return font.GetHeight(96f);
		}
	}
}
