using System.Drawing;

namespace axm
{
	/// <summary>
	/// The runs of rich text of a title or data label, each with its own font and colour.
	/// </summary>
	internal interface ILabelCollection
	{
		void Add(string text, Font font, Color color, acl.LegendEntryKind kind);

		void Clear();
	}
}
