/*
 * Holds one legend entry's settings for a chart form: an enabled flag, a shown flag that decides
 * whether the text style carries a placement tag, a background mode, a series index, and the item
 * index the collection finds it by. GetTextStyle builds the text style on first request, from a
 * workbook font chosen by the series index or, without one, from the form's font over a 10-point
 * default. ResolveTextStyle reads without building, and CopyFrom clones shown state, background
 * mode and text style from another entry.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Legends
{
	[ComVisible( true )]
	public class LegendEntry
	{
		private Ui.ScalableViews.ScalableForm _mainChart;
		private bool _visible;
		private App.Formatting2.CellFormat _font;
		private int _index;
		private int _saveIndex;
		private bool _seriesStyle;
		private bom.AxisPositionKind _backgroundMode;

		internal LegendEntry( Ui.ScalableViews.ScalableForm mainChart, int saveIndex )
		{
			// New entries start disabled but shown, with no series index (-1).
			_index = -1;
			_seriesStyle = true;

			_mainChart = mainChart;
			_saveIndex = saveIndex;
		}

		public bool GetEnabled()
		{
			return _visible;
		}

		public void SetEnabled( bool value )
		{
			_visible = value;
		}

		/// <summary>
		/// Gets the font for the legend entry.
		/// </summary>
		///
		public App.Formatting2.CellFormat GetTextStyle()
		{
			//Get the item's font...

			if ( _font == null )
			{
				_font = new App.Formatting2.CellFormat( _mainChart.GetChart().GetWorkbook(), null, true );

				_font.SetWholeFontSize( 10 );

				if ( _index != -1 )
				{
					// Same lookup as the data table: indices above 4 step back by one, so 5 reads
					// Fonts()[4].
					App.Formatting2.CellFormat val = (App.Formatting2.CellFormat)_mainChart.GetChart().GetWorkbook().Fonts()[_index > 4 ? _index - 1 : _index];

					_font.CopyFrom( val );

					Packets.Placement.PlacementInfo charFormat = _mainChart.GetChart().FindSeriesFormat( _index );

					if ( charFormat != null )
					{
						Packets.Placement.PlacementInfo f = new Packets.Placement.PlacementInfo( charFormat.Source, 0, false );
						f.CopyFrom( charFormat );
						_font.SetTag( f );
					}
				}
				else
				{
					// Without a series index, the form's font, when present, replaces the 10-point
					// default before the placement tag is sized from it.
					if ( _mainChart.GetFont() != null )
						_font.CopyFrom( _mainChart.Font );

					if ( _seriesStyle ) _font.SetTag( new Packets.Placement.PlacementInfo( _mainChart.GetChart(), _font.GetFontSizeRounded(), true ) );
				}
			}

			return _font;
		}

		internal App.Formatting2.CellFormat ResolveTextStyle()
		{
			if ( _font == null && _index != -1 )
				return _mainChart.GetChart().GetWorkbook().GetFormat( _index );

			return _font;
		}

		[EditorBrowsable( System.ComponentModel.EditorBrowsableState.Never )]
		[Browsable( false )]
		[Obsolete( "Use LegendEntry.Font property instead." )]
		public virtual App.Formatting2.CellFormat TextFont
		{
			get
			{
				return GetTextStyle();
			}
		}

		internal int GetSeriesIndex()
		{
			return _index;
		}

		internal void SetSeriesIndex( int value )
		{
			_index = value;
		}

		internal int GetItemIndex()
		{
			return _saveIndex;
		}

		internal void SetItemIndex( int value )
		{
			_saveIndex = value;
		}

		public bool IsShown()
		{
			return _seriesStyle;
		}

		public void SetShown( bool value )
		{
			// Setting the current value again returns at once, so an existing tag is not rebuilt.
			if ( _seriesStyle == value ) return;

			// Showing re-tags only an already built style; hiding builds the style if needed and
			// clears its tag before the flag changes.
			if ( value )
			{
				if ( _font != null )
					_font.SetTag( new Packets.Placement.PlacementInfo( _mainChart.GetChart(), _font.GetFontSizeRounded(), true ) );
			}
			else
				GetTextStyle().SetTag( null );

			_seriesStyle = value;
		}

		internal void SetShownQuiet( bool value )
		{
			_seriesStyle = value;
		}

		[EditorBrowsable( System.ComponentModel.EditorBrowsableState.Never )]
		[Browsable( false )]
		[Obsolete( "Use LegendEntry.BackgroundMode property instead." )]
		public bom.AxisPositionKind LegacyBackgroundMode
		{
			get
			{
				return _backgroundMode;
			}
			set
			{
				_backgroundMode = value;
			}
		}

		/// <summary>
		/// Gets the background drawing mode.
		/// </summary>
		///
		public bom.AxisPositionKind GetBackgroundMode()
		{
			return _backgroundMode;
		}

		/// <summary>
		/// Sets the background drawing mode.
		/// </summary>
		///
		public void SetBackgroundMode( bom.AxisPositionKind value )
		{
			_backgroundMode = value;
		}

		/// <summary>
		/// The enabled flag and the item index are not copied; LegendEntryCollection.CopyFrom
		/// supplies the item index through the constructor instead.
		/// </summary>
		internal void CopyFrom( LegendEntry f )
		{
			_seriesStyle = f._seriesStyle;
			_backgroundMode = f._backgroundMode;

			_index = -1;

			if ( f._font == null && f._index == -1 )
			{
				_font = null;
			}
			else
			{
				_font = new App.Formatting2.CellFormat( _mainChart.GetChart().GetWorkbook(), null, true );
				// f.GetTextStyle() builds the source's style if it was unbuilt, so the copy starts
				// from the same font either way.
				_font.CopyFrom( f.GetTextStyle() );

				//Set the cloned formatting...

				if ( f.GetTextStyle().GetTag() != null && f._seriesStyle )
				{
					// Only a shown source's tag is cloned, into a new PlacementInfo bound to this
					// entry's chart.
					Packets.Placement.PlacementInfo oldCharFormat = (Packets.Placement.PlacementInfo)f.GetTextStyle().GetTag();

					Packets.Placement.PlacementInfo charFormat = new Packets.Placement.PlacementInfo( _mainChart.GetChart(), 0, false );
					charFormat.CopyFrom( oldCharFormat );

					_font.SetTag( charFormat );
				}
			}
        }
    } 
}
