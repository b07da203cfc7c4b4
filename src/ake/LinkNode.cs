using System.Collections;
using System.Globalization;

namespace ake
{
	/// <summary>
	/// A number format as the chart and report writers link it: its name (Name), the format id it
	/// belongs to, its kind (Kind, what the format shows), its elements (Elements) and its extra
	/// attributes (Attributes, string[2] pairs). A format code with several sections gives one node per section;
	/// the
	/// last of them is grouped and carries the section count.
	/// </summary>
	internal class LinkNode
	{
		internal string Name;
		internal int Id;
		internal xd.ChartKind Kind = xd.ChartKind.Standard;
		internal bool IsGrouped;
		internal ArrayList Elements = new ArrayList();
		internal ArrayList Attributes = new ArrayList();
		private int partCount = 1;

		/// <summary>
		/// A node for one format section: the kind follows from the section's code, which is
		/// kept as the node's text element.
		/// </summary>
		internal void InitFromCode(string name, int id, string code)
		{
			this.Name = name;
			this.Id = id;
			this.Kind = ClassifyCode(code);
			this.Elements.Add(new so.ElementRecord(aqd.ElementKind.Text, code));
		}

		/// <summary>
		/// A node for a format id without a code: named after the id, standard kind, no elements.
		/// </summary>
		internal void InitFromId(int id)
		{
			this.Name = id.ToString(CultureInfo.InvariantCulture);
			this.Id = id;
			this.Kind = xd.ChartKind.Standard;
		}

		/// <summary>
		/// Marks this node as the last of count sections of one format; with more than one
		/// section it is grouped.
		/// </summary>
		internal void SetPartCount(int count)
		{
			this.partCount = count;
			this.IsGrouped = count > 1;
		}

		/// <summary>
		/// What a format section shows: text for '@', a percentage for '%', a date or a time for
		/// the date and time letters outside quotes, the general format, or a number.
		/// </summary>
		private static xd.ChartKind ClassifyCode(string code)
		{
			if (code == null || code.Length == 0)
			{
				return xd.ChartKind.General;
			}
			if (string.Compare(code, "General", true, CultureInfo.InvariantCulture) == 0)
			{
				return xd.ChartKind.General;
			}
			bool quoted = false;
			bool date = false;
			bool time = false;
			for (int i = 0; i < code.Length; i++)
			{
				char c = code[i];
				if (c == '"')
				{
					quoted = !quoted;
					continue;
				}
				if (quoted)
				{
					continue;
				}
				if (c == '\\')
				{
					i++;
					continue;
				}
				switch (char.ToLowerInvariant(c))
				{
					case '@':
						return xd.ChartKind.Text;
					case '%':
						return xd.ChartKind.Percentage;
					case 'y':
					case 'd':
						date = true;
						break;
					case 'h':
					case 's':
						time = true;
						break;
					case 'm':
						date = true;
						break;
				}
			}
			if (date && !time)
			{
				return xd.ChartKind.Date;
			}
			if (time)
			{
				return xd.ChartKind.Time;
			}
			return xd.ChartKind.Number;
		}
	}
}
