namespace xn
{
	/// <summary>
	/// The kind of an external link added to a workbook's binding list. Kinds 1 to 3 select the
	/// link alignments 2 to 4 and any other value alignment 0 (BindingCollection.AddOrReplaceWithKind);
	/// no caller names a kind.
	/// </summary>
	public enum BindingKind
	{
	}
}
