using System.Drawing;

namespace cma
{
	/// <summary>
	/// Line format of a legacy chart element (axis line, gridlines, borders, series lines): how the
	/// line is formatted, its colour, width and dash style.
	/// </summary>
	internal class LineStyle : btu.ILineFormat
	{
		private l.ChartArea area;

		private cit.TextFormatting2 formatting = cit.TextFormatting2.Automatic;

		private Color color = Color.Black;

		private bool autoColor = true;

		private LineSettings settings = new LineSettings();

		private bqn.GradientFill gradient = new bqn.GradientFill();

		internal LineStyle(l.ChartArea area)
		{
			this.area = area;
		}

		internal l.ChartArea GetChartArea()
		{
			return area;
		}

		public cit.TextFormatting2 Formatting
		{
			get
			{
				return formatting;
			}
			set
			{
				formatting = value;
			}
		}

		/// <summary>
		/// Width and dash style of the line. (A member cannot share the class name, so the line
		/// format's LineStyle is implemented explicitly.)
		/// </summary>
		internal LineSettings Settings
		{
			get
			{
				return settings;
			}
		}

		LineSettings btu.ILineFormat.LineStyle
		{
			get
			{
				return settings;
			}
		}

		public cdn.IGradientFill GradientFill
		{
			get
			{
				return gradient;
			}
		}

		public Color Color
		{
			get
			{
				return color;
			}
			set
			{
				color = value;
				autoColor = false;
			}
		}

		internal void SetColor(Color value)
		{
			Color = value;
		}

		public void SetAutoColor(bool value)
		{
			autoColor = value;
		}

		/// <summary>
		/// True while the colour is still the automatic one.
		/// </summary>
		internal bool IsAutoColor()
		{
			return autoColor;
		}

		/// <summary>
		/// Gives the line the automatic colour; the colour stays automatic.
		/// </summary>
		internal void SetAutomaticColor(Color value)
		{
			color = value;
			autoColor = true;
		}

		/// <summary>
		/// A line is drawn unless it is formatted as None.
		/// </summary>
		internal bool IsVisible()
		{
			return formatting != cit.TextFormatting2.None;
		}

		/// <summary>
		/// Two lines match when both are hidden, or when formatting, colour, width and dash style
		/// are the same.
		/// </summary>
		internal bool Matches(LineStyle other)
		{
			if (other == null)
				return false;
			if (!IsVisible() && !other.IsVisible())
				return true;
			return formatting == other.formatting && color.ToArgb() == other.color.ToArgb() &&
				settings.Width == other.settings.Width && settings.DashStyle == other.settings.DashStyle;
		}
	}

	/// <summary>
	/// Width (in pixels) and dash style of a chart line, and the arrow, cap, join and compound
	/// settings a line read from a chart part carries.
	/// </summary>
	internal class LineSettings
	{
		private double width = 1;

		private bdp.DashStyleKind dashStyle = bdp.DashStyleKind.Solid;

		private cqg.LayoutNative capType;

		private alv.TabNative joinType;

		private dg.PaddingNative compoundType;

		private d.SelectionNative beginArrowType;

		private bew.JoinNative beginArrowWidth;

		private bhb.PenNative beginArrowLength;

		private d.SelectionNative endArrowType;

		private bew.JoinNative endArrowWidth;

		private bhb.PenNative endArrowLength;

		public double Width
		{
			get
			{
				return width;
			}
			set
			{
				width = value;
			}
		}

		public bdp.DashStyleKind DashStyle
		{
			get
			{
				return dashStyle;
			}
			set
			{
				dashStyle = value;
			}
		}
		internal void SetCapType(cqg.LayoutNative value)
		{
			capType = value;
		}

		internal void SetJoinType(alv.TabNative value)
		{
			joinType = value;
		}

		internal void SetCompoundType(dg.PaddingNative value)
		{
			compoundType = value;
		}

		internal void SetBeginArrowType(d.SelectionNative value)
		{
			beginArrowType = value;
		}

		internal void SetBeginArrowWidth(bew.JoinNative value)
		{
			beginArrowWidth = value;
		}

		internal void SetBeginArrowLength(bhb.PenNative value)
		{
			beginArrowLength = value;
		}

		internal void SetEndArrowType(d.SelectionNative value)
		{
			endArrowType = value;
		}

		internal void SetEndArrowWidth(bew.JoinNative value)
		{
			endArrowWidth = value;
		}

		internal void SetEndArrowLength(bhb.PenNative value)
		{
			endArrowLength = value;
		}
	}
}
