using System.Collections;

namespace PlacementLists
{
	/// <summary>
	/// The placements of a table style group, in the order they were appended.
	/// </summary>
	public class PlacementList
	{
		private Groups2.Group owner;
		private ArrayList items = new ArrayList();

		internal PlacementList(Groups2.Group owner)
		{
			this.owner = owner;
		}

		internal Groups2.Group GetOwner()
		{
			return this.owner;
		}

		internal int Count
		{
			get { return this.items.Count; }
		}

		internal void Append(Placements.Placement2 placement)
		{
			this.items.Add(placement);
		}

		internal Placements.Placement2 GetAt(int index)
		{
			return (Placements.Placement2)this.items[index];
		}

		/// <summary>
		/// The first placement on the given part, or null.
		/// </summary>
		internal Placements.Placement2 FindPlacement(jg.BoneId kind)
		{
			foreach (Placements.Placement2 placement in this.items)
			{
				if (placement.GetItem() == kind)
				{
					return placement;
				}
			}
			return null;
		}
	}
}
