using System.Collections;

namespace zp
{
	/// <summary>
	/// The workbook's table style groups, in the order they were added, with the names of the
	/// default table style (method_0/method_1) and of the default pivot style (method_2/method_3).
	/// </summary>
	public class AttributeList
	{
		private Runtime2.Workbook2 workbook;
		private ArrayList groups = new ArrayList();
		private Hashtable builtIn = new Hashtable();
		private string defaultTableStyle;
		private string defaultPivotStyle;

		internal AttributeList(Runtime2.Workbook2 workbook)
		{
			this.workbook = workbook;
		}

		internal Runtime2.Workbook2 GetWorkbook()
		{
			return this.workbook;
		}

		internal int Count
		{
			get { return this.groups.Count; }
		}

		internal Groups2.Group GetGroup(int index)
		{
			return (Groups2.Group)this.groups[index];
		}

		/// <summary>
		/// The index of the group with this name, ordinal and case-sensitive. A name not in the
		/// list gets a new group appended, so the index is always valid.
		/// </summary>
		internal int IndexOfOrAdd(string name)
		{
			for (int i = 0; i < this.groups.Count; i++)
			{
				if (((Groups2.Group)this.groups[i]).GetName() == name)
				{
					return i;
				}
			}
			return this.groups.Add(new Groups2.Group(this, name));
		}

		/// <summary>
		/// The group with this name, ordinal and case-sensitive, or null when the list has none.
		/// </summary>
		internal Groups2.Group FindGroup(string name)
		{
			for (int i = 0; i < this.groups.Count; i++)
			{
				if (((Groups2.Group)this.groups[i]).GetName() == name)
				{
					return (Groups2.Group)this.groups[i];
				}
			}
			return null;
		}

		/// <summary>
		/// The group of a built-in kind. DEFAULT is the default pivot style's group when that name
		/// is set and in the list; otherwise each kind has one group of its own, named by the kind's
		/// text, made on first use and kept apart from the groups the workbook defines.
		/// </summary>
		internal Groups2.Group GetBuiltInGroup(ami.PivotStyleKind kind)
		{
			if (kind == ami.PivotStyleKind.DEFAULT && this.defaultPivotStyle != null)
			{
				Groups2.Group named = this.FindGroup(this.defaultPivotStyle);
				if (named != null)
				{
					return named;
				}
			}
			Groups2.Group group = (Groups2.Group)this.builtIn[kind];
			if (group == null)
			{
				group = new Groups2.Group(this, Checks.AlignmentStyles.GetVisibilityName(kind));
				this.builtIn[kind] = group;
			}
			return group;
		}

		internal string GetDefaultTableStyle()
		{
			return this.defaultTableStyle;
		}

		internal void SetDefaultTableStyle(string name)
		{
			this.defaultTableStyle = name;
		}

		internal string GetDefaultPivotStyle()
		{
			return this.defaultPivotStyle;
		}

		internal void SetDefaultPivotStyle(string name)
		{
			this.defaultPivotStyle = name;
		}
	}
}
