namespace cae {
	/// <summary>
	/// The fill of a shape or chart part: its kind (none, solid, pattern, gradient, texture,
	/// picture...) and, for a pattern, the hatch.
	/// </summary>
	public class CellValue {
		private object parent;
		private cox.FillKind fillKind = cox.FillKind.Automatic;
		private tc.ChartTypeCode hatch = tc.ChartTypeCode.Solid;

		internal CellValue(object parent) {
			this.parent = parent;
		}

		/// <summary>
		/// The shape or chart part this fill belongs to.
		/// </summary>
		internal object GetParent() => parent;

		internal cox.FillKind GetFillKind() => fillKind;

		internal cox.FillKind sao() => fillKind;

		internal void SetFillKind(cox.FillKind kind) {
			fillKind = kind;
		}

		internal void sap(cox.FillKind kind) => SetFillKind(kind);

		/// <summary>
		/// True unless the fill is turned off.
		/// </summary>
		internal bool IsFilled => fillKind != cox.FillKind.None && fillKind != cox.FillKind.NoFill;

		/// <summary>
		/// The hatch of a pattern fill.
		/// </summary>
		internal tc.ChartTypeCode GetHatchStyle() => hatch;

		internal tc.ChartTypeCode sbj() => hatch;

		internal void sbk(tc.ChartTypeCode value) {
			hatch = value;
		}
	}
}
