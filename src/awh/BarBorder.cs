namespace awh {
	/// <summary>
	/// The border of the bars of a data bar rule: whether there is one, and its colour.
	/// </summary>
	public class BarBorder {
		private zx.dbw mode = zx.dbw.Open;
		private Fills.ColorChoice color = new Fills.ColorChoice(true);

		internal BarBorder() {
		}

		/// <summary>
		/// Custom when the bars have a border.
		/// </summary>
		internal zx.dbw GetMode() => mode;

		internal void SetMode(zx.dbw value) {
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
