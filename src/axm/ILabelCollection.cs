using System.Drawing;

namespace axm
{
	/// <summary>
	/// The runs of rich text of a title or data label, each with its own font and colour.
	/// </summary>
	internal interface ILabelCollection
	{
		aks.ILegendEntry Add(string text, Font font, Color color, acl.LegendEntryKind kind);

		void Clear();

		int Count { get; }

		/// <summary>
		/// The run at index, or null at or past Count.
		/// </summary>
		aks.ILegendEntry this[int index] { get; }
	}
}
