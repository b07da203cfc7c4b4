namespace awh {
	/// <summary>
	/// The border of the bars of a data bar rule: whether there is one, and its colour.
	/// </summary>
	public class BarBorder {
		private zx.DataBarBorderMode mode = zx.DataBarBorderMode.Open;
		private Fills.ColorChoice color = new Fills.ColorChoice(true);

		internal BarBorder() {
		}

		/// <summary>
		/// Custom when the bars have a border.
		/// </summary>
		internal zx.DataBarBorderMode GetMode() => mode;

		internal void SetMode(zx.DataBarBorderMode value) {
			mode = value;
		}

		internal Fills.ColorChoice GetColor() => color;

		internal void SetColor(Fills.ColorChoice value) {
			color.CopyFrom(value);
		}

		internal void CopyFrom(BarBorder source) {
			mode = source.mode;
			color.CopyFrom(source.color);
		}
	}
}
