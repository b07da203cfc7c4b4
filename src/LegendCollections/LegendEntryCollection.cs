/*
 * Keeps a chart's legend entries and finds them by each entry's item index rather than by list
 * position. GetOrCreate returns the first entry with that item index or appends a new one bound to
 * the model's legend, so it never adds a second entry for an index it finds. CopyFrom replaces the
 * contents with new entries cloned from the source in order.
 */
using System.Reflection;
using System.Collections;
using System.Runtime.InteropServices;

namespace LegendCollections
{
	[ComVisible( true )]
	[DefaultMember( "Item" )]
	public class LegendEntryCollection : CollectionBase
	{
		private bpr.ChartModel2 _graphics;

		internal LegendEntryCollection( bpr.ChartModel2 graphics )
		{
			_graphics = graphics;
		}

		public Legends.LegendEntry GetOrCreate( int index )
		{
			Legends.LegendEntry item = FindByIndex( index );

			if ( item == null )
			{
				item = new Legends.LegendEntry( _graphics.GetLegend(), index );
				InnerList.Add( item );
			}

			return item;
		}

		internal Legends.LegendEntry FindByIndex( int index )
		{
			foreach ( Legends.LegendEntry element in List )
			{
				if ( element.GetItemIndex() == index ) return element;
			}

			return null;
		}

		/// <summary>
		/// Indexes by list position, not by item index.
		/// </summary>
		internal Legends.LegendEntry GetAt( int index )
		{
			return (Legends.LegendEntry)InnerList[index];
		}

		internal void CopyFrom( LegendEntryCollection d )
		{
			InnerList.Clear();

			for ( int i = 0; i < d.Count; i++ )
			{
				Legends.LegendEntry val = new Legends.LegendEntry( _graphics.GetLegend(), d.GetAt( i ).GetItemIndex() );

				val.CopyFrom( d.GetAt( i ) );
				InnerList.Add( val );
			}
		}
	}
}
