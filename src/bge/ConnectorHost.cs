namespace bge {
	/// <summary>
	/// One data point of a chart series, kept by the series' point list when the point has a
	/// format or a data label of its own: its index in the series, its format (line, area, marker,
	/// explosion), its data label and its shape format.
	/// </summary>
	public class ConnectorHost {
		private ae.Cell series;
		private Entities.State.EntityState state;
		private bmj.ConditionalRule label;
		private Formatting7.ShapeFormat shapeFormat;

		/// <summary>
		/// The index of the point in its series (0 is the first value).
		/// </summary>
		internal int svj;

		internal ConnectorHost(ae.Cell series, int index) {
			this.series = series;
			svj = index;
		}

		internal int Index => svj;

		internal int index => svj;

		internal ae.Cell GetSeries() => series;

		// ---- format ----

		/// <summary>
		/// The format of the point, created on first use.
		/// </summary>
		internal Entities.State.EntityState GetState() {
			if (state == null)
				state = new Entities.State.EntityState(this);
			return state;
		}

		internal void SetState(Entities.State.EntityState value) {
			state = value;
		}

		/// <summary>
		/// True when the point has no format of its own, so that nothing is written for it.
		/// </summary>
		internal bool IsDeleted() => state == null;

		/// <summary>
		/// The line format.
		/// </summary>
		internal pi.AreaFormatSource GetAreaFormat() => GetState().GetAppearance();

		internal pi.AreaFormatSource GetLine() => GetAreaFormat();

		internal pi.AreaFormatSource PeekLine() => state == null ? null : state.PeekAppearance();

		/// <summary>
		/// The area format.
		/// </summary>
		internal chw.AxisLabelStyle GetLabelStyle() => GetState().GetModel();

		internal chw.AxisLabelStyle GetArea() => GetLabelStyle();

		internal chw.AxisLabelStyle PeekArea() => state == null ? null : state.PeekModel();

		/// <summary>
		/// The marker format.
		/// </summary>
		internal ui.CellFormat GetCellFormat() => GetState().GetInventory();

		internal ui.CellFormat PeekMarker() => state == null ? null : state.PeekInventory();

		/// <summary>
		/// True when the marker is filled (its fill is not turned off).
		/// </summary>
		internal bool IsMarkerFilled() => GetCellFormat().GetFillMode() != bzr.FillMode2.None;

		/// <summary>
		/// The pie format (explosion), or null when the point has none.
		/// </summary>
		internal App.Views.ColumnCursor GetCursor() => state == null ? null : state.PeekMovement();

		/// <summary>
		/// The explosion of a pie slice in percent of the radius (0 when the point has none).
		/// </summary>
		internal int GetExplosionPercent() => GetCursor() == null ? 0 : GetCursor().GetDepth();

		internal double GetExplosion() => GetExplosionPercent();

		/// <summary>
		/// Sets how far the point (a pie slice) is pulled out, in percent of the radius.
		/// </summary>
		internal void SetExplosion(int value) {
			GetState().GetMovement().SetDepth(value);
		}

		internal bool IsExplosionDefault() => GetCursor() == null;

		internal bool GetShadowed() => state != null && state.IsMounted();

		/// <summary>
		/// True unless the area of the point is turned off.
		/// </summary>
		internal bool IsFilled() => PeekArea() == null || PeekArea().GetFillMode() != bzr.FillMode2.None;

		internal void SetFilled(bool value) {
			if (!value)
				GetLabelStyle().SetFillMode(bzr.FillMode2.None);
			else if (PeekArea() != null && PeekArea().GetFillMode() == bzr.FillMode2.None)
				GetLabelStyle().SetFillMode(bzr.FillMode2.Automatic);
		}

		/// <summary>
		/// The shape format (of the xlsx chart parts), created on first use.
		/// </summary>
		internal Formatting7.ShapeFormat GetShapeFormat() {
			if (shapeFormat == null)
				shapeFormat = new Formatting7.ShapeFormat(series.GetChart(), this, avz.AnnotationSlot.Connector);
			return shapeFormat;
		}

		// ---- data label ----

		internal bmj.ConditionalRule GetRule() => label;

		internal bmj.ConditionalRule GetLabel() => label;

		internal bmj.ConditionalRule PeekDataLabels() => label;

		/// <summary>
		/// The data label of the point, created on first use.
		/// </summary>
		internal bmj.ConditionalRule GetOrCreateLabel() {
			if (label == null)
				label = new bmj.ConditionalRule(this, series.GetChart());
			return label;
		}

		/// <summary>
		/// Copies the format, the data label and the shape format of source.
		/// </summary>
		internal void CopyFrom(ConnectorHost source) {
			if (source.state != null) {
				state = new Entities.State.EntityState(this);
				state.CopyFrom(source.state);
			}
			if (source.label != null)
				GetOrCreateLabel().CopyFrom(source.label);
			if (source.shapeFormat != null)
				GetShapeFormat().CopyFrom(source.shapeFormat);
		}
	}
}
