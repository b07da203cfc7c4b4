namespace dw
{
	/// <summary>
	/// The icon set of a conditional format: its kind (GetKind/SetKind) and its icon index (GetIconIndex/SetIconIndex).
	/// </summary>
	internal class ConditionalFormatIcon
	{
		private bdj.BdjKind kind;
		private int index;

		internal bdj.BdjKind GetKind()
		{
			return this.kind;
		}

		internal void SetKind(bdj.BdjKind value)
		{
			this.kind = value;
		}

		internal int GetIconIndex()
		{
			return this.index;
		}

		internal void SetIconIndex(int value)
		{
			this.index = value;
		}
	}
}
