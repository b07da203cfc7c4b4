/*
 * Holds one entry's display state (label and description text, highlight, selection and lock
 * flags, a level, a cell style and a record source), each stored as given by plain setters with no
 * checks.
 */
namespace Rendering.Items
{
	internal class EntryModel
	{
		private string label;

		private string description;

		private bool highlighted;

		private bool selected;

		private bool locked;

		private int level;

		private bbg.CellStyle style;

		private abj.RecordSource source;

		/// <summary>
		/// Label and description start as empty strings rather than null, and level starts at 9;
		/// the flags start false, and style and source start null.
		/// </summary>
		public EntryModel()
		{
			this.label = "";
			this.description = "";
			this.level = 9;
		}

		internal string GetLabel()
		{
			return this.label;
		}

		internal void SetLabel(string value)
		{
			this.label = value;
		}

		internal string GetDescription()
		{
			return this.description;
		}

		internal void SetDescription(string value)
		{
			this.description = value;
		}

		internal void SetHighlighted(bool value)
		{
			this.highlighted = value;
		}

		internal bool GetSelected()
		{
			return this.selected;
		}

		internal void SetSelected(bool value)
		{
			this.selected = value;
		}

		internal void SetLocked(bool value)
		{
			this.locked = value;
		}

		internal int GetLevel()
		{
			return this.level;
		}

		internal void SetLevel(int value)
		{
			this.level = value;
		}

		internal void SetStyle(bbg.CellStyle value)
		{
			this.style = value;
		}

		internal void SetSource(abj.RecordSource value)
		{
			this.source = value;
		}
	}
}
