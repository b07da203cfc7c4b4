namespace cob
{
	/// <summary>
	/// Display-unit label of a legacy value axis: the power of ten the axis values are divided by,
	/// the label text and its rotation, alignment and frame.
	/// </summary>
	internal class ChartTextItem : byh.IDisplayUnit
	{
		private bxy.BarFill frame;

		private ot.NativeResult unit;

		private string text;

		private bool labelShown;

		private int rotation;

		private bool autoRotation = true;

		private alf.TextAlignment horizontalAlignment = alf.TextAlignment.Center;

		private alf.TextAlignment verticalAlignment = alf.TextAlignment.Center;

		internal ChartTextItem(l.ChartArea area, object owner)
		{
			frame = new bxy.BarFill(area, owner);
		}

		internal bxy.BarFill GetFrame()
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
		internal int GetUnit()
		{
			return (int)unit;
		}

		internal int GetPower()
		{
			return GetUnit();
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
			return labelShown;
		}

		public void SetLabelShown(bool value)
		{
			labelShown = value;
		}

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
		/// True while the rotation is automatic.
		/// </summary>
		internal bool IsAutoRotation()
		{
			return autoRotation;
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
