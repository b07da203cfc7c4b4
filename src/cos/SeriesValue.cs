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
