namespace bct
{
	/// <summary>
	/// Which axes the chart groups of a chart need, gathered group by group (AddGroup) while the chart
	/// XML writer writes the plot area: whether there are axes at all, whether the primary and the
	/// secondary groups plot on a category and a value axis or on two value axes, whether they are
	/// 100 % stacked or horizontal (bars), and whether a series (depth) axis is needed.
	/// </summary>
	internal class ContainerModel
	{
		/// <summary>Some group has axes (any kind but pie and doughnut).</summary>
		internal bool HasAxes;
		/// <summary>A primary group plots on two value axes (scatter, bubble).</summary>
		internal bool PrimaryValueAxes;
		/// <summary>A primary group plots on a category and a value axis.</summary>
		internal bool PrimaryCategoryAxis;
		/// <summary>Some group plots on the secondary axes.</summary>
		internal bool HasSecondaryGroup;
		/// <summary>A secondary group plots on two value axes.</summary>
		internal bool SecondaryValueAxes;
		/// <summary>A primary group is 100 % stacked.</summary>
		internal bool PrimaryPercentStacked;
		/// <summary>A secondary group is 100 % stacked.</summary>
		internal bool SecondaryPercentStacked;
		/// <summary>A primary group is horizontal (bars).</summary>
		internal bool PrimaryHorizontal;
		/// <summary>A secondary group is horizontal (bars).</summary>
		internal bool SecondaryHorizontal;
		/// <summary>Some group has a series (depth) axis.</summary>
		internal bool NeedsSeriesAxis;

		internal ContainerModel()
		{
		}

		/// <summary>
		/// Registers one chart group. A group on the secondary axes has Visible set.
		/// </summary>
		internal void AddGroup(App.Shapes3.ShapeModel group)
		{
			int kind = (int)group.Kind;
			// Pie, of-pie and doughnut kinds have no axes.
			if ((kind >= 44 && kind <= 49) || kind == 35 || kind == 36)
				return;
			this.HasAxes = true;
			// Scatter (60-64) and bubble (12, 13) plot on two value axes.
			bool valueAxes = (kind >= 60 && kind <= 64) || kind == 12 || kind == 13;
			bool percent = IsPercentStacked(kind);
			bool horizontal = IsHorizontal(kind);
			if (group.Visible)
			{
				this.HasSecondaryGroup = true;
				if (valueAxes) this.SecondaryValueAxes = true;
				if (percent) this.SecondaryPercentStacked = true;
				if (horizontal) this.SecondaryHorizontal = true;
			}
			else
			{
				if (valueAxes) this.PrimaryValueAxes = true;
				else this.PrimaryCategoryAxis = true;
				if (percent) this.PrimaryPercentStacked = true;
				if (horizontal) this.PrimaryHorizontal = true;
			}
			if (HasSeriesAxis(kind))
				this.NeedsSeriesAxis = true;
		}

		/// <summary>
		/// The 100 % stacked kinds: area, bar, column, cone, cylinder, line and pyramid ones.
		/// </summary>
		private static bool IsPercentStacked(int kind)
		{
			switch (kind)
			{
				case 2: case 5: case 8: case 11: case 16: case 19: case 23: case 26:
				case 30: case 33: case 39: case 42: case 52: case 55:
					return true;
			}
			return false;
		}

		/// <summary>
		/// The horizontal kinds: bar (6-11) and the conical, cylindrical and pyramid bars.
		/// </summary>
		private static bool IsHorizontal(int kind)
		{
			return (kind >= 6 && kind <= 11) || (kind >= 24 && kind <= 26) || (kind >= 31 && kind <= 33) || (kind >= 53 && kind <= 55);
		}

		/// <summary>
		/// The kinds drawn with a series axis: 3-D area, column, conical, cylindrical and pyramid
		/// column, 3-D line and the surfaces.
		/// </summary>
		private static bool HasSeriesAxis(int kind)
		{
			switch (kind)
			{
				case 3: case 20: case 27: case 34: case 43: case 56:
				case 69: case 70: case 71: case 72:
					return true;
			}
			return false;
		}
	}
}
