namespace Placements
{
	/// <summary>
	/// One part of a table style group (a jg.BoneId) with the style placed on it. The style is
	/// either given directly (SetTarget) or by its index in the workbook's differential styles
	/// (slotIndex, -1 when there is none). The quantity is the stripe size, 1 by default.
	/// </summary>
	public class Placement2
	{
		private PlacementLists.PlacementList list;
		private jg.BoneId kind;
		private int quantity = 1;
		private Formatting3.CellStyle target;
		internal int slotIndex = -1;

		internal Placement2(PlacementLists.PlacementList list, jg.BoneId kind)
		{
			this.list = list;
			this.kind = kind;
		}

		internal jg.BoneId GetItem()
		{
			return this.kind;
		}

		internal int GetQuantity()
		{
			return this.quantity;
		}

		internal void SetQuantity(int value)
		{
			this.quantity = value;
		}

		internal void SetTarget(Formatting3.CellStyle style)
		{
			this.target = style;
		}

		/// <summary>
		/// The style given directly, else the differential style at slotIndex of the workbook the
		/// group belongs to. Null when there is neither or the index is out of range.
		/// </summary>
		internal Formatting3.CellStyle ResolveTarget()
		{
			if (this.target != null)
			{
				return this.target;
			}
			if (this.slotIndex < 0 || this.list == null || this.list.GetOwner() == null || this.list.GetOwner().GetOwner() == null)
			{
				return null;
			}
			ata.CellFormatList styles = this.list.GetOwner().GetOwner().GetWorkbook().GetDifferentialFormats();
			if (this.slotIndex >= styles.Count)
			{
				return null;
			}
			return styles.GetStyle(this.slotIndex);
		}
	}
}
