namespace api
{
	/// <summary>
	/// Title of a legacy chart or of one of its axes: the text, its rotation and alignment, and the
	/// frame it is laid out and drawn in.
	/// </summary>
	internal class TextCell : bzs.IChartTitle
	{
		private bxy.BarFill frame;

		private Labels.DataLabelCollection richText = new Labels.DataLabelCollection();

		private string text;

		private int rotation;

		private bool autoRotation = true;

		private alf.TextAlignment horizontalAlignment = alf.TextAlignment.Center;

		private alf.TextAlignment verticalAlignment = alf.TextAlignment.Center;

		internal TextCell(l.ChartArea area, object owner)
		{
			frame = new bxy.BarFill(area, owner);
		}

		/// <summary>
		/// A text box drawn in a frame it shares with another element, such as a trendline's
		/// equation label.
		/// </summary>
		internal TextCell(bxy.BarFill frame)
		{
			this.frame = frame;
		}

		internal bxy.BarFill GetFrameFill()
		{
			return frame;
		}

		public bau.IChartElement GetFrame()
		{
			return frame;
		}

		/// <summary>
		/// Runs of rich text of the title, each with its own font and colour.
		/// </summary>
		public axm.ILabelCollection GetRichText()
		{
			return richText;
		}

		/// <summary>
		/// A title is shown when it has text.
		/// </summary>
		internal bool HasText()
		{
			return text != null && text.Length > 0;
		}

		public string Text
		{
			get
			{
				return text;
			}
			set
			{
				text = value;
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
		/// True while the rotation is automatic, so a title on a vertical axis may be turned.
		/// </summary>
		internal bool IsRotationAuto
		{
			get
			{
				return autoRotation;
			}
		}

		public alf.TextAlignment TextHorizontalAlignment
		{
			get
			{
				return horizontalAlignment;
			}
			set
			{
				horizontalAlignment = value;
			}
		}

		public alf.TextAlignment TextVerticalAlignment
		{
			get
			{
				return verticalAlignment;
			}
			set
			{
				verticalAlignment = value;
			}
		}
	}
}
