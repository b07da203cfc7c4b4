using System.Drawing;

namespace chw {
	/// <summary>
	/// The area format of a chart part (series, data point, marker, plot or chart area, text frame,
	/// up and down bars): its fill mode, its fill (whose solid colours are the area's foreground and
	/// background colours) and whether negative values are drawn inverted.
	/// </summary>
	public class AxisLabelStyle {
		private bpr.ChartModel2 chart;
		private object owner;
		private bzr.FillMode2 fillMode = bzr.FillMode2.Automatic;
		private bool invertIfNegative;
		private cae.CellValue fill;

		internal AxisLabelStyle(bpr.ChartModel2 chart, object owner) {
			this.chart = chart;
			this.owner = owner;
		}

		/// <summary>
		/// The chart the format belongs to.
		/// </summary>
		internal bpr.ChartModel2 GetChart() => chart;

		internal object GetOwner() => owner;

		// ---- fill ----

		/// <summary>
		/// The fill, created on first use as a solid fill.
		/// </summary>
		internal cae.CellValue GetFill() {
			if (fill == null) {
				fill = new cae.CellValue(this);
				fill.SetFillKind(cox.FillKind.Solid);
			}
			return fill;
		}

		internal cae.CellValue GetFillFormat() => GetFill();

		internal cae.CellValue GetValue() => GetFill();

		/// <summary>
		/// The fill, or null when none was created.
		/// </summary>
		internal cae.CellValue GetFillSource() => fill;

		internal bool HasFillFormat() => fill != null;

		internal bool HasValue() => fill != null;

		// ---- colours ----

		/// <summary>
		/// The foreground (fill) colour.
		/// </summary>
		internal Color GetForegroundColor() => GetFill().GetSolidFill().Color;

		internal Color GetForeColor() => GetForegroundColor();

		internal void SetForegroundColor(Color value) {
			GetFill().GetSolidFill().Color = value;
		}

		/// <summary>
		/// The background colour (of a pattern).
		/// </summary>
		internal Color GetBackgroundColor() => GetFill().GetSolidFill().SecondaryColor;

		internal Color GetBackColor() => GetBackgroundColor();

		/// <summary>
		/// The opacity of the fill colour in percent.
		/// </summary>
		internal int GetAlphaPercent() => GetFill().GetSolidFill().Opacity;

		/// <summary>
		/// Sets the transparency of the fill colour (0 opaque to 1 clear).
		/// </summary>
		internal void SetTransparency(double transparency) {
			GetFill().GetSolidFill().Transparency = transparency;
		}

		// ---- mode ----

		internal bzr.FillMode2 GetFillMode() => fillMode;

		internal void SetFillMode(bzr.FillMode2 value) {
			fillMode = value;
			Invalidate();
		}

		/// <summary>
		/// True unless the area is turned off.
		/// </summary>
		internal bool IsVisible() => fillMode != bzr.FillMode2.None;

		internal bool IsInvertIfNegative() => invertIfNegative;

		internal bool GetInvertIfNegative() => invertIfNegative;

		internal void SetInvertIfNegative(bool value) {
			invertIfNegative = value;
		}

		/// <summary>
		/// Tells the owner that the format was changed, so that it is no longer the automatic one.
		/// </summary>
		internal void Invalidate() {
			if (owner is Entities.State.EntityState)
				((Entities.State.EntityState)owner).Deactivate(this);
			else if (owner is bgt.FontInfo2)
				((bgt.FontInfo2)owner).NotifyChanged(this);
			else if (owner is ui.CellFormat)
				((ui.CellFormat)owner).ResetHost();
		}

		/// <summary>
		/// Copies the mode, the inversion and the fill of source.
		/// </summary>
		internal void CopyFrom(AxisLabelStyle source) {
			fillMode = source.fillMode;
			invertIfNegative = source.invertIfNegative;
			if (source.fill != null)
				GetFill().CopyFrom(source.fill);
			else
				fill = null;
		}
	}
}
