using System.Drawing;
using Formatting3;

namespace aoq {
	/// <summary>
	/// Compares the styles of two neighbouring cells to decide whether one HTML cell can cover
	/// both: the text formatting, then the fill, then the borders. A missing style counts as the
	/// default style.
	/// </summary>
	internal class StyleComparer {
		private readonly CellStyle first;

		private readonly CellStyle second;

		internal StyleComparer(CellStyle defaultStyle, CellStyle first, CellStyle second) {
			this.first = first ?? defaultStyle;
			this.second = second ?? defaultStyle;
		}

		/// <summary>
		/// Same font, size, weight, slant, underline and colour, and the same alignment.
		/// </summary>
		internal bool MatchesText() {
			if (ReferenceEquals(first, second))
				return true;
			if (first == null || second == null)
				return false;
			App.Formatting2.CellFormat a = first.Properties();
			App.Formatting2.CellFormat b = second.Properties();
			return a.GetFontName() == b.GetFontName() && a.GetFontSize() == b.GetFontSize() && a.IsBold() == b.IsBold() && a.IsItalic() == b.IsItalic() && a.GetNumberFormat() == b.GetNumberFormat() && a.GetColor().ToArgb() == b.GetColor().ToArgb() && first.HorizontalAlignment() == second.HorizontalAlignment() && first.TextAlignment() == second.TextAlignment();
		}

		/// <summary>
		/// Same fill pattern and colours.
		/// </summary>
		internal bool MatchesFill() {
			if (ReferenceEquals(first, second))
				return true;
			if (first == null || second == null)
				return false;
			return first.FillPattern() == second.FillPattern() && first.ForegroundColor().ToArgb() == second.ForegroundColor().ToArgb() && first.BackgroundColor().ToArgb() == second.BackgroundColor().ToArgb();
		}

		/// <summary>
		/// Same top and bottom borders, and no border on the edge the two cells share.
		/// </summary>
		internal bool MatchesBorders() {
			if (first == null || second == null)
				return ReferenceEquals(first, second);
			if (!SameEdge(first, second, atl.BorderEdge.Top) || !SameEdge(first, second, atl.BorderEdge.Bottom))
				return false;
			return !HasEdge(first, atl.BorderEdge.Right) && !HasEdge(second, atl.BorderEdge.Left);
		}

		/// <summary>
		/// The right border the joined cell takes: the second cell's.
		/// </summary>
		internal global::Borders.BorderEdge GetMergedBorder() {
			if (second == null || second.GetBordersIfPresent() == null)
				return null;
			global::Borders.BorderEdge edge = second.GetBordersIfPresent().GetSlot(atl.BorderEdge.Right);
			return edge != null && edge.LineStyle != 0 ? edge : null;
		}

		private static bool HasEdge(CellStyle style, atl.BorderEdge side) {
			App.Borders.BorderSet borders = style.GetBordersIfPresent();
			return borders != null && borders.GetSlot(side).LineStyle != 0;
		}

		private static bool SameEdge(CellStyle a, CellStyle b, atl.BorderEdge side) {
			App.Borders.BorderSet bordersA = a.GetBordersIfPresent();
			App.Borders.BorderSet bordersB = b.GetBordersIfPresent();
			bool hasA = bordersA != null && bordersA.GetSlot(side).LineStyle != 0;
			bool hasB = bordersB != null && bordersB.GetSlot(side).LineStyle != 0;
			if (!hasA || !hasB)
				return hasA == hasB;
			global::Borders.BorderEdge edgeA = bordersA.GetSlot(side);
			global::Borders.BorderEdge edgeB = bordersB.GetSlot(side);
			return edgeA.LineStyle == edgeB.LineStyle && edgeA.Color.ToArgb() == edgeB.Color.ToArgb();
		}
	}
}
