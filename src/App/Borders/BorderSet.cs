using System.Drawing;

namespace App.Borders {
	/// <summary>
	/// The borders of a cell style: one edge per side and per diagonal, created on first use,
	/// plus the outer and inner edges a range format sets.
	/// </summary>
	public class BorderSet {
		private global::Formatting3.CellStyle owner;
		private global::Borders.BorderEdge left;
		private global::Borders.BorderEdge right;
		private global::Borders.BorderEdge top;
		private global::Borders.BorderEdge bottom;
		private global::Borders.BorderEdge diagonalDown;
		private global::Borders.BorderEdge diagonalUp;
		private global::Borders.BorderEdge horizontal;
		private global::Borders.BorderEdge vertical;
		private global::Borders.BorderEdge outer;
		private global::Borders.BorderEdge inner;

		/// <summary>
		/// Set when the borders were given as a group rather than side by side.
		/// </summary>
		internal bool ujz;

		internal BorderSet(global::Formatting3.CellStyle owner) {
			this.owner = owner;
		}

		internal global::Formatting3.CellStyle GetOwner() => owner;

		/// <summary>
		/// The edge of the given side, created when first asked for.
		/// </summary>
		internal global::Borders.BorderEdge GetSlot(atl.BorderEdge side) {
			switch (side) {
				case atl.BorderEdge.Left:
					return left ?? (left = new global::Borders.BorderEdge(this, side));
				case atl.BorderEdge.Right:
					return right ?? (right = new global::Borders.BorderEdge(this, side));
				case atl.BorderEdge.Top:
					return top ?? (top = new global::Borders.BorderEdge(this, side));
				case atl.BorderEdge.Bottom:
					return bottom ?? (bottom = new global::Borders.BorderEdge(this, side));
				case atl.BorderEdge.DiagonalDown:
					return diagonalDown ?? (diagonalDown = new global::Borders.BorderEdge(this, side));
				case atl.BorderEdge.DiagonalUp:
					return diagonalUp ?? (diagonalUp = new global::Borders.BorderEdge(this, side));
				case atl.BorderEdge.Horizontal:
					return horizontal ?? (horizontal = new global::Borders.BorderEdge(this, side));
				case atl.BorderEdge.Vertical:
					return vertical ?? (vertical = new global::Borders.BorderEdge(this, side));
				default:
					return outer ?? (outer = new global::Borders.BorderEdge(this, side));
			}
		}

		internal global::Borders.BorderEdge GetBorder(atl.BorderEdge side) => GetSlot(side);

		internal global::Borders.BorderEdge GetEdge(atl.BorderEdge side) => GetSlot(side);

		internal global::Borders.BorderEdge Get(atl.BorderEdge side) => GetSlot(side);

		/// <summary>
		/// The edge a range format puts around the range, or null.
		/// </summary>
		internal global::Borders.BorderEdge GetOuterEdge() => outer;

		internal void SetOuterEdge(global::Borders.BorderEdge value) {
			outer = value;
		}

		/// <summary>
		/// The edge a range format puts between its cells, or null.
		/// </summary>
		internal global::Borders.BorderEdge GetInnerEdge() => inner;

		internal void SetInnerEdge(global::Borders.BorderEdge value) {
			inner = value;
		}

		private static bool IsSet(global::Borders.BorderEdge edge) => edge != null && edge.LineStyle != ajs.BorderLineStyle.None;

		/// <summary>
		/// Which diagonals are drawn: 1 down, 2 up, 3 both, 0 none.
		/// </summary>
		internal int GetBorderKind() => (IsSet(diagonalDown) ? 1 : 0) | (IsSet(diagonalUp) ? 2 : 0);

		private global::Borders.BorderEdge Diagonal() => IsSet(diagonalDown) || !IsSet(diagonalUp) ? GetSlot(atl.BorderEdge.DiagonalDown) : diagonalUp;

		/// <summary>
		/// Line style of the diagonals.
		/// </summary>
		internal ajs.BorderLineStyle GetStyle() => Diagonal().LineStyle;

		/// <summary>
		/// Colour of the diagonals.
		/// </summary>
		internal global::Fills.ColorChoice GetColorValue() => Diagonal().borderModel;

		/// <summary>
		/// Gives the four outer sides the same line style and colour.
		/// </summary>
		internal void SetStyle(ajs.BorderLineStyle style, Color color) {
			foreach (atl.BorderEdge side in new[] { atl.BorderEdge.Left, atl.BorderEdge.Right, atl.BorderEdge.Top, atl.BorderEdge.Bottom }) {
				global::Borders.BorderEdge edge = GetSlot(side);
				edge.LineStyle = style;
				edge.Color = color;
			}
		}

		/// <summary>
		/// Sets the line style of every side and diagonal.
		/// </summary>
		internal void SetAllLineStyles(ajs.BorderLineStyle style) {
			foreach (atl.BorderEdge side in new[] { atl.BorderEdge.Left, atl.BorderEdge.Right, atl.BorderEdge.Top, atl.BorderEdge.Bottom, atl.BorderEdge.DiagonalDown, atl.BorderEdge.DiagonalUp })
				GetSlot(side).LineStyle = style;
		}

		/// <summary>
		/// True when any side or diagonal has a line.
		/// </summary>
		internal bool HasAnyContent() => IsSet(left) || IsSet(right) || IsSet(top) || IsSet(bottom) || IsSet(diagonalDown) || IsSet(diagonalUp);

		internal void CopyFrom(BorderSet source) {
			ujz = source.ujz;
			left = CopyEdge(source.left);
			right = CopyEdge(source.right);
			top = CopyEdge(source.top);
			bottom = CopyEdge(source.bottom);
			diagonalDown = CopyEdge(source.diagonalDown);
			diagonalUp = CopyEdge(source.diagonalUp);
			horizontal = CopyEdge(source.horizontal);
			vertical = CopyEdge(source.vertical);
			outer = CopyEdge(source.outer);
			inner = CopyEdge(source.inner);
		}

		private global::Borders.BorderEdge CopyEdge(global::Borders.BorderEdge source) {
			if (source == null)
				return null;
			global::Borders.BorderEdge copy = new global::Borders.BorderEdge(this, source.Side);
			copy.CopyFrom(source);
			return copy;
		}
	}
}
