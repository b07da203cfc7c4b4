using aoc;
using bem;
using bns;

namespace cfk
{
	internal class ChartLabel : CategoryItem
	{
        private object tag;

        private bool isVisible;

        private string text;

        private LabelCollection labels;

        private ChartLabel parent;

        private bool isHidden;

        private bool isCollapsed;

        /// <summary>
        /// A new label starts visible, not hidden, not collapsed, with empty text, and owns its
        /// child collection.
        /// </summary>
        internal ChartLabel(ChartLabel parent, object tag)
		{
            this.parent = parent;
			this.tag = tag;
			// Children added through Labels get this label as their parent.
			labels = new LabelCollection(this);
			isVisible = true;
			text = "";
			isHidden = false;
			isCollapsed = false;
		}

		public object Tag()
		{
			return tag;
		}

		/// <summary>
		/// True when the label's format is its own (a custom date format), not the linked one.
		/// </summary>
		public bool IsVisible()
		{
			return isVisible;
		}

		public void SetCustom(bool value)
		{
			isVisible = value;
		}

		public void IsVisible(bool value)
		{
			isVisible = value;
		}

		/// <summary>
		/// Number format of the label.
		/// </summary>
		public string Text()
		{
			return text;
		}

		public void SetNumberFormat(string value)
		{
			text = value;
		}

		public void Text(string value)
		{
			text = value;
		}

		public DataPointList Labels()
		{
			return labels;
		}

		public DataPointList GetChildren()
		{
			return labels;
		}

		public CategoryItem Parent()
		{
			return parent;
		}

		public bool IsHidden()
		{
			return isHidden;
		}

		public void SetHidden(bool value)
		{
			isHidden = value;
		}

		public void IsHidden(bool value)
		{
			isHidden = value;
		}

		public bool IsCollapsed()
		{
			return isCollapsed;
		}

		public void IsCollapsed(bool value)
		{
			isCollapsed = value;
		}

		// The same label under the names the modern chart engine uses (see
		// Charting.LabelItems.LabelItem): value = tag, visible = own format, auto position =
		// hidden, dirty = collapsed.
		public object GetValue() { return tag; }
		public bool GetVisible() { return isVisible; }
		public void SetVisible(bool value) { isVisible = value; }
		public string GetText() { return text; }
		public void SetText(string value) { text = value; }
		public DataPointList GetLabels() { return labels; }
		public bool GetAutoPosition() { return isHidden; }
		public void SetAutoPosition(bool value) { isHidden = value; }
		public bool GetDirty() { return isCollapsed; }
		public void SetDirty(bool value) { isCollapsed = value; }

	}
}
