namespace aks
{
	/// <summary>
	/// One run of rich text of a chart title or data label (Legends2.LegendEntry): its kind, text,
	/// font and font colour.
	/// </summary>
	internal interface ILegendEntry
	{
		acl.LegendEntryKind GetKind();

		void SetKind(acl.LegendEntryKind value);

		string Text { get; set; }

		System.Drawing.Font Font { get; }

		System.Drawing.Color FontColor { get; }
	}
}
