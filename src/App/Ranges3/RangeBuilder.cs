/*
 * Builds a packed table of text runs and their style indexes, and splits overlapping column ranges
 * into separate pieces with merged styles. BuildRangeTable keeps run starts in a sorted list and
 * lets each styled column overwrite the runs its span covers. SplitRanges cuts the text at every
 * range boundary and replaces the caller's list in place.
 */
using System ;
using System.Collections;
using System.Collections.Generic;
using System.Text ;
using System.Management;

namespace App.Ranges3
{
	using Spreadsheet = global::Spreadsheet;
	internal class RangeBuilder
	{
		/// <summary>
		/// Columns are applied in array order, so a later span overwrites earlier runs where they
		/// overlap; a span ends at start plus GetEndIndex.
		/// </summary>
		internal static byte[] BuildRangeTable(int defaultIndex,string text,Spreadsheet.Columns.ColumnInfo[] columns,Runtime2.Workbook2 workbook)
		{
			System.Collections.SortedList runs = new System.Collections.SortedList();
			int i;
			Spreadsheet.Columns.ColumnInfo column = null;
			for(i=0;i<columns.Length;i++)
			{
				column = (Spreadsheet.Columns.ColumnInfo)columns[i];
				// Columns without a style never reach workbook.RegisterFont and add no run.
				if(column.PeekStyle()==null) continue;
				workbook.RegisterFont(column.PeekStyle());
				// A span that reaches the text end needs no closing run, so every run after its
				// start is dropped.
				if(column.GetStartIndex() + column.GetEndIndex() >= text.Length)
				{
					runs[(object)column.GetStartIndex()] = (object)column.GetStyle().GetSourceIndex();
					int index = runs.IndexOfKey((object)column.GetStartIndex());
					while(runs.Count-1>index) runs.RemoveAt(runs.Count-1);
					continue;
				}
				else
				{
					runs[(object)column.GetStartIndex()] = (object)column.GetStyle().GetSourceIndex();
					int index = runs.IndexOfKey((object)column.GetStartIndex());
					if(index==runs.Count-1)
					{
						// With no later run, text after the span goes back to defaultIndex: an
						// empty list and a span at 2 of 3 give {2: style, 5: default}.
						runs[(object)(column.GetStartIndex() + column.GetEndIndex())] = (object)defaultIndex;
					}
					else
					{
						for(int j = index+1;j<runs.Count; j++)
						{
							int key = (int)runs.GetKey(j);
							// A run that starts inside the span is removed if the next boundary is
							// also inside; otherwise it moves to the span end and keeps its style.
							if(key<column.GetStartIndex() + column.GetEndIndex())
							{
								key = j+1<runs.Count ? (int)runs.GetKey(j+1) : text.Length;
								if(key<=column.GetStartIndex() + column.GetEndIndex())
								{
									runs.RemoveAt(j);
									j--;
									continue;
								}
								else if(key>column.GetStartIndex() + column.GetEndIndex())
								{
									runs[(object)(column.GetStartIndex() + column.GetEndIndex())] = runs.GetByIndex(j);
									runs.RemoveAt(j);
									break;
								}
							}
							else if(key>column.GetStartIndex() + column.GetEndIndex())
							{
								// A later run past the span end leaves a gap that reverts to
								// defaultIndex; a run exactly at the span end stops the walk.
								runs[(object)(column.GetStartIndex() + column.GetEndIndex())] = (object)defaultIndex;
							}
							else
							{
								break;
							}
						}
					}
				}
			}
			// Each run takes four bytes, the start and then the style, each cut to 16 bits in
			// BitConverter's machine byte order.
			byte[] result = new byte[runs.Count*4];
			for(i=0;i<runs.Count;i++)
			{
				int index = (int)runs.GetKey(i);
				int value = (int)runs.GetByIndex(i);
				System.Array.Copy(System.BitConverter.GetBytes((ushort)index),0,result,4*i,2);
				System.Array.Copy(System.BitConverter.GetBytes((ushort)value),0,result,4*i+2,2);
			}
			return result;
		}

		internal static void SplitRanges(System.Collections.ArrayList ranges,int length,App.Formatting2.CellFormat format,bool hidden)
		{
			System.Collections.ArrayList bounds = new System.Collections.ArrayList();
			// Contains compares boxed ints by value, so each position is kept once.
			if(!bounds.Contains((int)0)) bounds.Add((int)0);
			if(!bounds.Contains((int)length)) bounds.Add((int)length);
			int i;
			Spreadsheet.Columns.ColumnInfo column;
			for(i=0;i<ranges.Count;i++)
			{
				column = (Spreadsheet.Columns.ColumnInfo)ranges[i];
				if(!bounds.Contains((int)column.GetStartIndex())) bounds.Add((int)column.GetStartIndex());
				if(!bounds.Contains((int)(column.GetStartIndex()+column.GetEndIndex()))) bounds.Add((int)(column.GetStartIndex()+column.GetEndIndex()));
			}
			bounds.Sort();
			System.Collections.Hashtable byStart = new System.Collections.Hashtable();
			ArrayList result = new System.Collections.ArrayList();
			for(int k=0;k<bounds.Count-1;k++)
			{
				int start = (int)bounds[k];
				int end = (int)bounds[k+1];
				if(end<=start+length)
				{
					Spreadsheet.Columns.ColumnInfo source = null;
					bool covered = false;
					for(int j=0;j<ranges.Count;j++)
					{
						source = (Spreadsheet.Columns.ColumnInfo)ranges[j];
						if(start>=source.GetStartIndex() && end <= (source.GetStartIndex()+source.GetEndIndex()))
						{
							// The first covering range gives the piece its group, hidden flag and
							// style copy; each later one applies its changes on top.
							if(byStart.Contains((int)start))
							{
								((Spreadsheet.Columns.ColumnInfo)byStart[(object)start]).GetStyle().ApplyChanges(source.GetStyle());
							}
							else
							{
								Spreadsheet.Columns.ColumnInfo piece = new Spreadsheet.Columns.ColumnInfo(start,end-start,source.group,source.IsHidden());
								(piece).GetStyle().CopyFrom((source).GetStyle());
								result.Add(piece);
								byStart[start] = piece;
							}
							covered = true;
						}
					}
					// Uncovered segments take format and hidden: length 10 with a range at 2 of 3
					// gives fillers [0,2) and [5,10) around [2,5).
					if(!covered)
					{
						Spreadsheet.Columns.ColumnInfo  filler = new Spreadsheet.Columns.ColumnInfo(start, end-start,format.Sheet,hidden);
						filler.SetStyle(format);
						result.Add(filler);
					}

				}
			}
			ranges.Clear();
			ranges.AddRange(result);
		}
	}
}
