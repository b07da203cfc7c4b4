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
			IsHidden = false;
			IsCollapsed = false;
		}

		public object Tag
		{
			get { return tag; }
		}

		public bool IsVisible
		{
			get { return isVisible; }
			set { isVisible = value; }
		}

		public string Text
		{
			get { return text; }
			set { text = value; }
		}

		public DataPointList Labels
		{
			get { return labels; }
		}

		public CategoryItem Parent
		{
			get { return parent; }
		}

		public bool IsHidden
		{
			get { return isHidden; }
			set { isHidden = value; }
		}

		public bool IsCollapsed
		{
			get { return isCollapsed; }
			set { isCollapsed = value; }
		}
	}
}
