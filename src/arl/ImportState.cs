namespace arl
{
	/// <summary>
	/// What the drawing importer knows about one element while it reads it: the shape built for
	/// it, its kind, preset and shape type, the anchor (cells, offsets and ratios), the
	/// hyperlink and relationship ids, and whether it is nested in a group or linked.
	/// </summary>
	internal class ImportState
	{
		internal bwf.DrawingObject Shape;
		internal bool IsNested;
		internal bool IsLinked;
		internal po.ErrorKind ShapeType = po.ErrorKind.NotSet;

		internal string AnchorName;
		internal string EditState;
		internal string RelationshipId;
		internal string HyperlinkId;
		internal string Tooltip;
		internal string TargetFrame;
		internal string Action;

		internal int FromLeft;
		internal int FromTop;
		internal int FromRight;
		internal int FromBottom;
		internal int ToLeft;
		internal int ToTop;
		internal int ToRight;
		internal int ToBottom;
		internal double FromRightRatio;
		internal double FromBottomRatio;
		internal double ToRightRatio;
		internal double ToBottomRatio;
		internal int OffsetX;
		internal int OffsetY;
		internal int PositionX;
		internal int PositionY;
		internal long ExtentX;
		internal long ExtentY;

		private bwq.ItemKind kind;
		private xm.ControlSize presetSize = xm.ControlSize.Undefined;

		internal bwq.ItemKind GetKind()
		{
			return this.kind;
		}

		internal void SetKind(bwq.ItemKind value)
		{
			this.kind = value;
		}

		/// <summary>
		/// Undefined until a preset geometry has been read.
		/// </summary>
		internal xm.ControlSize PresetSize
		{
			get { return this.presetSize; }
		}

		internal xm.ControlSize GetPresetSize()
		{
			return this.presetSize;
		}

		internal void SetPresetSize(xm.ControlSize value)
		{
			this.presetSize = value;
		}

		/// <summary>
		/// Called once Shape holds the object built for this element: the kind is taken over
		/// from it, so later tests on this state see the kind that was actually built.
		/// </summary>
		internal void Register()
		{
			this.kind = this.Shape.GetKind();
		}
	}
}
