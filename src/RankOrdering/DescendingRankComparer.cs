/*
 * Orders CellValue objects by style index from highest to lowest: the larger index compares as
 * smaller, so indices 5 and 2 sort as 5, 2, and equal indices give 0.
 */
using App.Spreadsheet2;
using System.Collections;

namespace RankOrdering
{
	internal class DescendingRankComparer:System.Collections.IComparer
	{
		int IComparer.Compare(object first,object second)
		{
			CellValue firstValue=(CellValue)first;
			CellValue secondValue=(CellValue)second;
			if (firstValue.GetStyleIndex()>secondValue.GetStyleIndex())
			{
				return -1;
			}
			if (firstValue.GetStyleIndex()<secondValue.GetStyleIndex())
			{
				return 1;
			}
			return 0;
		}
	}
}
