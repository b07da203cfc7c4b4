/*
 * Drawing object of item kind 2 that exposes its text content's runs as table cells and rows.
 * GetCell fetches or adds one entry by two indexes, and GetRowList returns the whole list.
 */
using System.Collections;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Tables
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public class Table : bwf.DrawingObject	
	{
		internal Table(gl.ItemList drawingDoc)
			: base(drawingDoc, (bwq.ItemKind)2, drawingDoc)
		{
		}

		/// <summary>
		/// Both indexes pass through unchanged, in the same order, to GetTextContent().
		/// </summary>
		public Spreadsheet.Columns.ColumnInfo GetCell(int value1, int value2)
		{
			return GetTextContent().GetOrAddTextRun(value1, value2);
		}

		public ArrayList GetRowList()
		{
			return GetTextContent().GetTextRuns();
		}


		internal void CopyFrom(Table st, Display2.DisplayState rt)
		{
			CopyBaseFrom(st, rt);
		}
	}
}
