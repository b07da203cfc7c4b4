/*
 * Orders ColumnInfo objects ascending by start index through subtraction; for example, starts 3
 * and 7 give -4.
 */
using System.Collections;
using Spreadsheet.Columns;

namespace PriorityOrdering
{
	internal class PriorityComparer:IComparer
	{
		int IComparer.Compare(object first,object second)
		{
			int firstIndex=((ColumnInfo)first).GetStartIndex();
			int secondIndex=((ColumnInfo)second).GetStartIndex();
			return firstIndex-secondIndex;
		}
	}
}
