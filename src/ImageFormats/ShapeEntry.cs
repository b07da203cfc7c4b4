namespace ImageFormats
{
	/// <summary>
	/// The entry of a drawing object as its shape label shows it: the object's title and
	/// description, how deep it is nested in groups, its selected, highlighted and locked
	/// states, the style family (Normal when the object refers to a shape style, None
	/// otherwise) and where it sits in the sheet's drawing list.
	/// </summary>
	internal class ShapeEntry
	{
		private readonly bwf.DrawingObject owner;

		internal ShapeEntry(bwf.DrawingObject owner)
		{
			this.owner = owner;
		}

		internal string GetLabel()
		{
			return owner.GetTitle();
		}

		internal string GetDescription()
		{
			return owner.GetDescription();
		}

		/// <summary>
		/// The number of groups around the object: 0 for a shape of the sheet itself.
		/// </summary>
		internal int GetLevel()
		{
			int level = 0;
			for (object parent = owner.GetParent(); parent is bwf.DrawingObject; parent = ((bwf.DrawingObject)parent).GetParent())
			{
				level++;
			}
			return level;
		}

		internal bool IsSelected()
		{
			return owner.IsSelected();
		}

		internal bool IsHighlighted()
		{
			return owner.GetLayout().GetFlags().IsHighlighted();
		}

		internal bool IsLocked()
		{
			return owner.IsLocked();
		}

		internal EntryStyle GetStyle()
		{
			return owner.Style != null ? EntryStyle.Normal : EntryStyle.None;
		}

		internal SourceKind GetSource()
		{
			int index = owner.GetZIndex();
			if (index == 0)
			{
				return SourceKind.First;
			}
			if (index == owner.GetOwner().Count - 1)
			{
				return SourceKind.Last;
			}
			return SourceKind.Unknown;
		}
	}
}
