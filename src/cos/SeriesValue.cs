namespace cos
{
	/// <summary>
	/// One series value and its display settings. seriesMode starts true.
	/// </summary>
	internal class SeriesValue
	{
		internal object Value;
		internal int xColumn;
		internal string text;
		internal bool seriesMode;
		internal bool isHidden;
		internal bool isCustom;
		internal Cells4.CellKind Format;

		internal SeriesValue()
		{
			this.seriesMode = true;
		}

		/// <summary>
		/// A value with its number format index and its display text.
		/// </summary>
		internal SeriesValue(object value, int numberFormatIndex, string text) : this()
		{
			this.Value = value;
			this.xColumn = numberFormatIndex;
			this.text = text;
		}

		/// <summary>The value (Value).</summary>
		internal object value
		{
			get { return this.Value; }
			set { this.Value = value; }
		}

		/// <summary>The value (Value).</summary>
		internal object accx
		{
			get { return this.Value; }
			set { this.Value = value; }
		}

		/// <summary>The kind of the value (Format).</summary>
		internal Cells4.CellKind kind
		{
			get { return this.Format; }
			set { this.Format = value; }
		}

		/// <summary>The kind of the value (Format).</summary>
		internal Cells4.CellKind acdd
		{
			get { return this.Format; }
			set { this.Format = value; }
		}

		/// <summary>The index of the value's number format, 0 for General (xColumn).</summary>
		internal int numberFormatIndex
		{
			get { return this.xColumn; }
			set { this.xColumn = value; }
		}

		/// <summary>False when the value's row or column is hidden (seriesMode).</summary>
		internal bool isVisible
		{
			get { return this.seriesMode; }
			set { this.seriesMode = value; }
		}

		/// <summary>False when the value's row or column is hidden (seriesMode).</summary>
		internal bool acda
		{
			get { return this.seriesMode; }
			set { this.seriesMode = value; }
		}

		internal string GetValueText()
		{
			if ( Value == null ) return "";

			return Value.ToString();
		}

		internal string GetLabel()
		{
			string tempLabel = Config2.FeatureFlags.atbh(248692);

			if ( Value == null ) tempLabel = Config2.FeatureFlags.atbh(248698);
			else
			{
				if ( Format == Cells4.CellKind.Default )
				{
					// The Default format expects Value to be a bool; any other type throws on the
					// cast.
					if ( (bool)Value ) return Config2.FeatureFlags.atbh(248704);

					return Config2.FeatureFlags.atbh(248710);
				}
				// Number and Currency both use plain ToString. Other formats keep the initial
				// label.
				if ( Format == Cells4.CellKind.Number ) tempLabel = Value.ToString();
					else if ( Format == Cells4.CellKind.Currency ) tempLabel = Value.ToString();
			}

			return tempLabel;
		}
    } 
}
