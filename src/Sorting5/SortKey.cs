/*
 * Wraps a cell for sorting: CompareTo orders keys by the cell's GetIndex value, smallest first,
 * and a null argument makes this key sort first. Any other non-SortKey argument throws
 * InvalidCastException. The separate sort index stays -1 until SetSortIndex.
 */
using System;

namespace Sorting5
{
	internal struct SortKey : IComparable
	{
		private int _index;
		private ae.Cell _pointInfo;

		internal SortKey( ae.Cell pointInfo )
		{
			_pointInfo = pointInfo;
			_index = -1;
		}

		internal int GetSortIndex()
		{
			return _index;
		}

		internal void SetSortIndex( int value )
		{
			_index = value;
		}

		internal ae.Cell GetSource()
		{
			return _pointInfo;
		}

		internal int GetSourceIndex()
		{
			return _pointInfo.GetIndex();
		}

		public int CompareTo( object obj )
		{
			if ( obj == null ) return -1;

			SortKey temp = (SortKey)obj;

			if ( GetSourceIndex() == temp.GetSourceIndex() ) return 0;

			if ( GetSourceIndex() > temp.GetSourceIndex() ) return 1;

			return -1;
		}
	}
}
