using System.Collections;
using System.Text;

namespace fi
{
	/// <summary>
	/// A number format read from a content part: its code and the objects it embeds, each of
	/// which names another format entry whose code becomes a further section of this one.
	/// </summary>
	internal class NamedRange
	{
		private string text;
		private ArrayList items;

		internal NamedRange(string text, ArrayList items)
		{
			this.text = text;
			this.items = items;
		}

		/// <summary>
		/// The full format code: this code, then the code of each embedded format found in
		/// entries, separated by ';'. A format already on the way is not entered again.
		/// </summary>
		internal string GetFullCode(Hashtable entries)
		{
			return this.Resolve(entries, new ArrayList());
		}

		private string Resolve(Hashtable entries, ArrayList visiting)
		{
			if (this.items == null || this.items.Count == 0)
			{
				return this.text;
			}
			visiting.Add(this);
			StringBuilder code = new StringBuilder(this.text);
			foreach (object item in this.items)
			{
				bga.EmbeddedObjectInfo info = item as bga.EmbeddedObjectInfo;
				if (info == null || info.qxq == null)
				{
					continue;
				}
				NamedRange other = entries[info.qxq] as NamedRange;
				if (other == null || visiting.Contains(other))
				{
					continue;
				}
				code.Append(';');
				code.Append(other.Resolve(entries, visiting));
			}
			visiting.Remove(this);
			return code.ToString();
		}
	}
}
