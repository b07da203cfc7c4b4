namespace aye
{
	/// <summary>
	/// Draws the icon an icon set conditional format gives a cell: the icon's position in the set
	/// is the number of thresholds the cell's value reaches, counted from the lowest icon (or
	/// from the highest when the set is reversed). The icon is a square at the left of the cell,
	/// coloured from red (lowest) to green (highest).
	/// </summary>
	class TableElement : App.Charting6.RendererBase
	{
		internal cfn.EntryList2 icons;
		internal EngineRouter.EngineWrapper engine;
		internal Evaluation2.Cell cell;
		internal Geometry3.Extent extent;

		public TableElement(cfn.EntryList2 icons, EngineRouter.EngineWrapper engine, Evaluation2.Cell cell, Geometry3.Extent extent): base()
		{
			this.icons = icons;
			this.engine = engine;
			this.cell = cell;
			this.extent = extent;
		}

		/// <summary>
		/// The position (0 = lowest) of the icon for the cell's value.
		/// </summary>
		internal int GetIconIndex()
		{
			ti.ThresholdList thresholds = this.icons.GetEntries();
			double value = this.cell.GetDoubleValue();
			int index = 0;
			// The first threshold is the lower bound of the lowest icon; each later one that the
			// value reaches moves it one icon up.
			for (int i = 1; i < thresholds.Count; i++)
			{
				double limit = (double)App.Charting6.RendererBase.ComputeValue(this.cell, thresholds.GetItem(i), this.extent, this.engine);
				if (value >= limit)
				{
					index = i;
				}
			}
			if (this.icons.IsReversed())
			{
				index = thresholds.Count - 1 - index;
			}
			return index;
		}

		public override zw.DrawingGroup Render(System.Drawing.RectangleF bounds, double[] values, rv.LineStyle lineStyle)
		{
			try
			{
				int count = this.icons.GetEntries().Count;
				if (count < 2)
				{
					return null;
				}
				double position = (double)this.GetIconIndex() / (count - 1);
				int red = (int)(255 * (1 - position));
				int green = (int)(176 * position + 64 * (1 - position));
				System.Drawing.Color color = System.Drawing.Color.FromArgb(255, red, green, 0);
				float size = System.Math.Min(bounds.Height - 2, 12f);
				if (size <= 0)
				{
					return null;
				}
				System.Drawing.RectangleF iconBounds = new System.Drawing.RectangleF(bounds.X + 1, bounds.Y + (bounds.Height - size) / 2, size, size);
				zw.DrawingGroup group = new zw.DrawingGroup();
				xe.BoundedShape shape = new xe.BoundedShape(iconBounds);
				shape.SetBrush(new System.Drawing.SolidBrush(color));
				group.AddChild(shape);
				return group;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// True when the cell value is shown beside the icon.
		/// </summary>
		public override bool CanRender()
		{
			return this.icons.GetShowValue();
		}
	}
}
