namespace awh {
	/// <summary>
	/// How a data bar rule draws the bars of negative values: a fill colour and a border colour,
	/// each either the positive bars' own (Automatic) or given (Custom).
	/// </summary>
	public class NegativeBarFormat {
		private bno.NegativeBarColorMode fillMode = bno.NegativeBarColorMode.Automatic;
		private bno.NegativeBarColorMode borderMode = bno.NegativeBarColorMode.Automatic;
		private Fills.ColorChoice fillColor = new Fills.ColorChoice(true);
		private Fills.ColorChoice borderColor = new Fills.ColorChoice(true);

		internal NegativeBarFormat() {
		}

		internal bno.NegativeBarColorMode GetFillMode() => fillMode;

		internal void SetFillMode(bno.NegativeBarColorMode value) {
			fillMode = value;
		}

		internal bno.NegativeBarColorMode GetBorderMode() => borderMode;

		internal void SetBorderMode(bno.NegativeBarColorMode value) {
			borderMode = value;
		}

		internal Fills.ColorChoice GetFillColor() => fillColor;

		internal void SetFillColor(Fills.ColorChoice value) {
			fillColor.CopyFrom(value);
		}

		internal Fills.ColorChoice GetBorderColor() => borderColor;

		internal void SetBorderColor(Fills.ColorChoice value) {
			borderColor.CopyFrom(value);
		}

		internal void CopyFrom(NegativeBarFormat source) {
			fillMode = source.fillMode;
			borderMode = source.borderMode;
			fillColor.CopyFrom(source.fillColor);
			borderColor.CopyFrom(source.borderColor);
		}
	}
}
