namespace Entities.State {
	/// <summary>
	/// The format of a chart series, of one data point or of a chart group: its line, area, marker
	/// and pie explosion formats (created on first use), its bar shape and its series flags
	/// (smoothed line, 3-D bubbles, shadow). It stays active (automatic) until one of its formats
	/// is changed.
	/// </summary>
	public class EntityState {
		private object owner;
		private pi.AreaFormatSource appearance;
		private chw.AxisLabelStyle model;
		private ui.CellFormat inventory;
		private App.Views.ColumnCursor movement;
		private cfu.CfuKind facing;
		private bool hidden;
		private bool spawned;
		private bool mounted;
		private bool active = true;

		/// <summary>
		/// True when the format record asks for the point's colour to be picked again (the
		/// automatic colour flag of the data format record).
		/// </summary>
		internal bool NeedsRefresh;

		/// <summary>
		/// True once a bar shape was set, so that the group's kind follows it.
		/// </summary>
		internal bool HasOverride;

		/// <summary>
		/// The shape properties stream read with the format, kept to be written back.
		/// </summary>
		internal byte[] aoby;

		/// <summary>
		/// The owner is the series (ae.Cell), the data point (bge.ConnectorHost) or the chart group
		/// (App.Shapes3.ShapeModel) whose format this is.
		/// </summary>
		internal EntityState(object owner) {
			this.owner = owner;
		}

		internal object GetOwner() => owner;

		/// <summary>
		/// The chart the owner belongs to.
		/// </summary>
		internal bpr.ChartModel2 GetSource() {
			if (owner is ae.Cell)
				return ((ae.Cell)owner).GetChart();
			if (owner is bge.ConnectorHost)
				return ((bge.ConnectorHost)owner).GetSeries().GetChart();
			if (owner is App.Shapes3.ShapeModel)
				return ((App.Shapes3.ShapeModel)owner).Owner.GetOwner();
			return null;
		}

		internal byte[] Caption {
			get { return aoby; }
			set { aoby = value; }
		}

		// ---- formats ----

		/// <summary>
		/// The line format.
		/// </summary>
		internal pi.AreaFormatSource GetAppearance() {
			if (appearance == null)
				appearance = new pi.AreaFormatSource(GetSource(), this);
			return appearance;
		}

		internal pi.AreaFormatSource PeekAppearance() => appearance;

		/// <summary>
		/// The area format.
		/// </summary>
		internal chw.AxisLabelStyle GetModel() {
			if (model == null)
				model = new chw.AxisLabelStyle(GetSource(), this);
			return model;
		}

		internal chw.AxisLabelStyle PeekModel() => model;

		/// <summary>
		/// The marker format.
		/// </summary>
		internal ui.CellFormat GetInventory() {
			if (inventory == null)
				inventory = new ui.CellFormat(owner, this);
			return inventory;
		}

		internal ui.CellFormat PeekInventory() => inventory;

		/// <summary>
		/// The pie format (explosion).
		/// </summary>
		internal App.Views.ColumnCursor GetMovement() {
			if (movement == null)
				movement = new App.Views.ColumnCursor(this);
			return movement;
		}

		internal App.Views.ColumnCursor PeekMovement() => movement;

		// ---- bar shape and series flags ----

		/// <summary>
		/// The bar shape (box, pyramid, cylinder or cone).
		/// </summary>
		internal cfu.CfuKind GetFacing() => facing;

		internal void ForceDirection(cfu.CfuKind value) {
			facing = value;
			HasOverride = true;
		}

		/// <summary>
		/// Smoothed line.
		/// </summary>
		internal bool IsHidden() => hidden;

		internal void SetHidden(bool value) {
			hidden = value;
		}

		/// <summary>
		/// 3-D bubbles.
		/// </summary>
		internal bool IsSpawned() => spawned;

		internal void SetSpawned(bool value) {
			spawned = value;
		}

		/// <summary>
		/// Shadow.
		/// </summary>
		internal bool IsMounted() => mounted;

		internal void SetMounted(bool value) {
			mounted = value;
		}

		// ---- automatic state ----

		/// <summary>
		/// True while the formats are the automatic ones; a change to any of them clears it.
		/// </summary>
		internal bool CheckActive() => active;

		internal void SetActive(bool value) {
			active = value;
		}

		/// <summary>
		/// Called by a format of this state when it changes.
		/// </summary>
		internal void Deactivate(object source) {
			active = false;
		}

		/// <summary>
		/// Sets the formats that the owner's chart kind implies: the bar shape of the cone,
		/// cylinder and pyramid kinds, no markers for the plain line, radar and scatter kinds, the
		/// explosion of the exploded pie kinds, smoothing and 3-D bubbles.
		/// </summary>
		internal void ApplyActionState() {
			if (!(owner is App.Shapes3.ShapeModel))
				return;
			int kind = (int)((App.Shapes3.ShapeModel)owner).Kind;
			if (kind >= 21 && kind <= 27)
				ForceDirection((cfu.CfuKind)4);
			else if (kind >= 28 && kind <= 34)
				ForceDirection((cfu.CfuKind)3);
			else if (kind >= 50 && kind <= 56)
				ForceDirection((cfu.CfuKind)1);
			switch (kind) {
			case 13:
				spawned = true;
				break;
			case 36:
			case 47:
			case 48:
				GetMovement();
				break;
			case 37:
			case 38:
			case 39:
			case 57:
			case 64:
				GetInventory().SetStyleKindQuiet((fr.BorderStyle2)5);
				break;
			case 60:
				GetAppearance().SetVisible(false);
				break;
			case 61:
				hidden = true;
				break;
			case 62:
				hidden = true;
				GetInventory().SetStyleKindQuiet((fr.BorderStyle2)5);
				break;
			}
			active = true;
		}

		/// <summary>
		/// Copies every setting of source; its formats are copied into formats owned by this state.
		/// </summary>
		internal void CopyFrom(EntityState source) {
			facing = source.facing;
			HasOverride = source.HasOverride;
			hidden = source.hidden;
			spawned = source.spawned;
			mounted = source.mounted;
			NeedsRefresh = source.NeedsRefresh;
			aoby = source.aoby == null ? null : (byte[])source.aoby.Clone();
			if (source.appearance != null) {
				appearance = new pi.AreaFormatSource(GetSource(), this);
				appearance.rxh(source.appearance);
			}
			if (source.model != null) {
				model = new chw.AxisLabelStyle(GetSource(), this);
				model.CopyFrom(source.model);
			}
			if (source.inventory != null) {
				inventory = new ui.CellFormat(owner, this);
				inventory.CopyFrom(source.inventory);
			}
			if (source.movement != null)
				GetMovement().CopyFrom(source.movement);
			active = source.active;
		}
	}
}
