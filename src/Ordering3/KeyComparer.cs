/*
 * Sorts ConnectionSettings in ascending order of the trailing integer that ParseTrailingInt reads
 * from Account. Equal numbers compare as 0, and any other object type fails its cast.
 */
using System.Collections;
using App.Data;
using Converters2;

namespace Ordering3
{
	internal class KeyComparer : IComparer
	{
		int System.Collections.IComparer.Compare(object x, object y)
		{
			ConnectionSettings first = (ConnectionSettings) x;
			ConnectionSettings second = (ConnectionSettings) y;
			int firstNumber = EnumTextMapper.ParseTrailingInt(first.Account);
			int secondNumber = EnumTextMapper.ParseTrailingInt(second.Account);
			if (firstNumber > secondNumber) return 1;
			if (secondNumber > firstNumber) return -1;
			return 0;
		}
	}
}
