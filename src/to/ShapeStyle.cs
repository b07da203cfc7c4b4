namespace to
{
	/// <summary>
	/// What a drawing object keeps from the file it was read from so that a save can write it
	/// back the same way: its name (aokb) and alternative name (aokc), its stacking order (aokd),
	/// the markup it was read from (aokg), its index (aokh, -1 until one is read), its id,
	/// anchor name and hyperlink index, and the field selection holding the raw parts.
	/// </summary>
	internal class ShapeStyle
	{
		internal global::Selection.FieldSelection Selection;
		internal string aokb;
		internal string aokc;
		internal int aokd;
		internal string aokg;
		internal int aokh = -1;
		internal string Id;
		internal string AnchorName;
		internal int HyperlinkIndex = -1;

		/// <summary>
		/// The markup the object was read from (aokg), under the name the item writer uses.
		/// </summary>
		internal string RawXml
		{
			get { return aokg; }
		}

		/// <summary>
		/// The field selection holding the raw parts (Selection), under the name the cell exporter
		/// reads the override settings through.
		/// </summary>
		internal global::Selection.FieldSelection Overrides
		{
			get { return Selection; }
		}

		internal ShapeStyle()
		{
		}

		/// <summary>
		/// With withSelection set, the style gets an empty field selection for the raw parts of
		/// an imported shape.
		/// </summary>
		internal ShapeStyle(bool withSelection)
		{
			if (withSelection)
			{
				this.Selection = new global::Selection.FieldSelection();
			}
		}
	}
}
