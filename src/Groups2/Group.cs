namespace Groups2
{
	/// <summary>
	/// A named table style: the styles placed on the parts of a table (whole table, header row,
	/// stripes ...), each with a part id, a quantity (stripe size) and a cell style. Groups live in
	/// the workbook's style group list (zp.AttributeList), which is also the owner given to the
	/// constructor. Active and locked are the two "applies to" switches written with the group;
	/// both start on.
	/// </summary>
	public class Group
	{
		private zp.AttributeList owner;
		private string name;
		private bool isActive = true;
		private bool isLocked = true;
		private PlacementLists.PlacementList placements;

		public Group(zp.AttributeList owner, string name)
		{
			this.owner = owner;
			this.name = name;
			this.placements = new PlacementLists.PlacementList(this);
		}

		public zp.AttributeList GetOwner()
		{
			return this.owner;
		}

		public string GetName()
		{
			return this.name;
		}

		public bool GetIsActive()
		{
			return this.isActive;
		}

		public void SetIsActive(bool value)
		{
			this.isActive = value;
		}

		public bool GetIsLocked()
		{
			return this.isLocked;
		}

		public void SetIsLocked(bool value)
		{
			this.isLocked = value;
		}

		public PlacementLists.PlacementList GetPlacements()
		{
			return this.placements;
		}

		public void SetPlacements(PlacementLists.PlacementList list)
		{
			this.placements = list;
		}

		/// <summary>
		/// Places style on the given part. The quantity is the stripe size (1 for every other
		/// part). A part placed twice keeps both entries; a lookup by part finds the first.
		/// </summary>
		public void AddPlacement(jg.BoneId kind, int quantity, Formatting3.CellStyle style)
		{
			Placements.Placement2 placement = new Placements.Placement2(this.placements, kind);
			placement.SetQuantity(quantity);
			placement.SetTarget(style);
			this.placements.Append(placement);
		}

		/// <summary>
		/// Takes over the switches and the placements of source; the name stays. Each placed style
		/// is copied into this group's workbook, so the two groups share no style object.
		/// </summary>
		public void CopyFrom(Group source)
		{
			this.isActive = source.isActive;
			this.isLocked = source.isLocked;
			this.placements = new PlacementLists.PlacementList(this);
			for (int i = 0; i < source.placements.Count; i++)
			{
				Placements.Placement2 item = source.placements.GetAt(i);
				Formatting3.CellStyle target = item.ResolveTarget();
				Formatting3.CellStyle copy = null;
				if (target != null)
				{
					copy = new Formatting3.CellStyle(this.owner.GetWorkbook());
					copy.CopyFrom(target);
				}
				this.AddPlacement(item.GetItem(), item.GetQuantity(), copy);
			}
		}
	}
}
