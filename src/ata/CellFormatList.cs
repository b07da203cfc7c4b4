using System.Collections;

namespace ata
{
	/// <summary>
	/// The workbook's differential styles (the styles that conditional formats, table styles and
	/// filters refer to by index). An index stays valid because styles are only appended.
	/// </summary>
	internal class CellFormatList
	{
		private ArrayList styles = new ArrayList();

		internal int Count
		{
			get { return this.styles.Count; }
		}

		/// <summary>
		/// The index of style, appending it when this exact object is not in the list yet.
		/// </summary>
		internal int GetOrAddIndex(Formatting3.CellStyle style)
		{
			int index = this.styles.IndexOf(style);
			if (index == -1)
			{
				index = this.styles.Add(style);
			}
			return index;
		}

		/// <summary>
		/// Appends style as read from a file, so that it keeps the file's position; returns that
		/// position.
		/// </summary>
		internal int Add(Formatting3.CellStyle style)
		{
			return this.styles.Add(style);
		}

		internal Formatting3.CellStyle GetStyle(int index)
		{
			return (Formatting3.CellStyle)this.styles[index];
		}
	}
}
