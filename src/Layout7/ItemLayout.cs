using System.Collections;
using System.Runtime.CompilerServices;

namespace Layout7
{
	/// <summary>
	/// Holds an item's placement, caption and drawing style. Callers read these through getters
	/// that return the stored fields unchanged.
	/// </summary>
	internal class ItemLayout
	{
		/// <summary>
		/// One exported picture of a sheet: the drawing object it was made from (its style), its
		/// index among the sheet's drawings and the file it was saved to (its caption). It is
		/// placed at the object's top-left cell: left is the row and top the column, with the
		/// offsets into that cell, the object's size and the number of rows and columns it spans.
		/// </summary>
		internal ItemLayout(bwf.DrawingObject item, int index, string fileName)
		{
			this.style = item;
			this.caption = fileName;
			this.left = item.GetFromRow();
			this.top = item.GetFromColumn();
			this.offsetX = item.GetColumnOffset();
			this.offsetY = item.GetRowOffset();
			this.extentX = item.GetWidth();
			this.extentY = item.GetHeight();
			this.spanX = item.GetToRow() - item.GetFromRow();
			this.spanY = item.GetToColumn() - item.GetFromColumn();
		}

		[SpecialName]
		public int GetLeft()
		{
			return this.left;
		}

		[SpecialName]
		public int GetTop()
		{
			return this.top;
		}

		[SpecialName]
		public string GetCaption()
		{
			return this.caption;
		}

		[SpecialName]
		internal bwf.DrawingObject GetStyle()
		{
			return this.style;
		}

		private int left;

		private int top;

		private double extentX;

		private double extentY;

		private double offsetX;

		private double offsetY;

		private int spanX;

		private int spanY;

		private bwf.DrawingObject style;

		private int flags;

		internal ArrayList Segments;

		private string caption;
	}
}
