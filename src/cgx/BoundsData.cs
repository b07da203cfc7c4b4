using System.Drawing;

namespace cgx {
	/// <summary>
	/// A colour of a workbook: the colour choice (RGB, palette index, theme colour...) and the
	/// workbook that resolves it to a System.Drawing.Color.
	/// </summary>
	public class BoundsData {
		private Metadata7.Workbook2 workbook;

		/// <summary>
		/// The colour choice.
		/// </summary>
		internal Fills.ColorChoice kkh;

		internal BoundsData(Metadata7.Workbook2 workbook) {
			this.workbook = workbook;
			kkh = new Fills.ColorChoice(false);
		}

		internal BoundsData(Metadata7.Workbook2 workbook, Fills.ColorChoice choice) {
			this.workbook = workbook;
			kkh = choice;
		}

		internal Fills.ColorChoice Choice => kkh;

		internal Fills.ColorChoice Reference => kkh;

		internal Fills.ColorChoice Color {
			get { return kkh; }
			set { kkh = value; }
		}

		/// <summary>
		/// Kind of the colour choice (automatic, RGB, palette, theme...).
		/// </summary>
		internal ahc.ValueKind GetColorKind() => kkh.ColorKind();

		/// <summary>
		/// The colour resolved through the workbook's palette and theme.
		/// </summary>
		internal System.Drawing.Color ToColor() => kkh.ToColor(workbook);

		internal System.Drawing.Color GetColor() => ToColor();

		internal System.Drawing.Color ResolveColor() => ToColor();

		/// <summary>
		/// Sets an RGB colour.
		/// </summary>
		internal void SetColor(System.Drawing.Color color) {
			kkh.SetColor(ahc.ValueKind.Rgb, color.ToArgb());
		}

		/// <summary>
		/// Copies another colour's choice into this one.
		/// </summary>
		internal void CopyFrom(BoundsData source, Display2.DisplayState state) {
			kkh.CopyFrom(source.kkh);
		}
	}
}
