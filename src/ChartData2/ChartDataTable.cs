/*
 * Holds the formatting state of a chart's data table, bound to the chart model given at
 * construction. That state is a shown flag, a background mode, four show flags, and a text style,
 * area settings and shape format that are built on first request. GetTextStyle builds the text
 * style from a workbook font chosen by the series index, or, when the index is -1, as a 10-point
 * default that carries a placement tag while shown. ResolveTextStyle and PeekTableSettings read
 * the same state without building anything, and CopyFrom clones another table into this one.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ChartData2
{
	[ComVisible( true )]
	public class ChartDataTable
	{
		private bpr.ChartModel2 _mainGraphics;
		private App.Formatting2.CellFormat _texts;
		/// <summary>
		/// -1 means no series index; any other value selects a workbook font and series format in
		/// GetTextStyle and ResolveTextStyle.
		/// </summary>
		private int _index;
		private bool _visible;
		private bom.AxisPositionKind _backgroundMode;
		private bool _showBorder;
		private bool _showFill;
		private bool _showShadow;
		private bool _showOutline;
		private pi.AreaFormatSource _border;
		private Formatting7.ShapeFormat _tableFormat;

		internal ChartDataTable( bpr.ChartModel2 mainGraphics )
		{
			_index = -1;
			_visible = true;
			_showBorder = true;
			_showFill = true;
			_showShadow = true;
			_showOutline = true;

			_mainGraphics = mainGraphics;
		}

		internal void CopyFrom( ChartDataTable da )
		{
			//Clones da...

			_visible = da._visible;
			// The copy never keeps the source's series index; any font the source took from that
			// index reaches the copy through the cloned text style below.
			_index = -1;

			_backgroundMode = da._backgroundMode;

			// A source with neither a built style nor an index would only yield the default, so
			// the copy is left unbuilt as well.
			if ( da._texts == null && da._index == -1 )
			{
				_texts = null;
			}
			else
			{
				// Calling da.GetTextStyle() builds the source's style if it was still null, so
				// copying can change the source.
				_texts = new App.Formatting2.CellFormat( _mainGraphics.GetWorkbook(), null, true );
				_texts.CopyFrom( da.GetTextStyle() );

				//Set the cloned formatting...

				if ( da.GetTextStyle().GetTag() != null && da._visible )
				{
					// Reached only when the source is shown and tagged; the tag is cloned into a
					// new PlacementInfo bound to this table's model instead of being shared.
					Packets.Placement.PlacementInfo oldCharFormat = (Packets.Placement.PlacementInfo)da.GetTextStyle().GetTag();

					Packets.Placement.PlacementInfo charFormat = new Packets.Placement.PlacementInfo( _mainGraphics, 0, false );
					charFormat.CopyFrom( oldCharFormat );

					_texts.SetTag( charFormat );
				}
			}

			_showBorder = da._showBorder;
			_showShadow = da._showShadow;
			_showFill = da._showFill;
			_showOutline = da._showOutline;

			if ( da._border != null )
			{
				// The area settings are rebuilt for this table and filled from the source with
				// rxh; a source without them leaves the copy without them too.
				_border = new pi.AreaFormatSource( _mainGraphics, this );
				_border.rxh( da._border );
			}
			else
				_border = null;

			if ( da._tableFormat != null )
			{
				_tableFormat = new Formatting7.ShapeFormat( _mainGraphics, this, avz.AnnotationSlot.DataTable );
				_tableFormat.CopyFrom( da._tableFormat );
			}
		}

        public App.Formatting2.CellFormat GetTextStyle()
        {
            if (_texts == null)
            {
                _texts = new App.Formatting2.CellFormat(_mainGraphics.GetWorkbook(), null, true);

                // 10 points is the default; the CopyFrom below replaces it when a series index is
                // set.
                _texts.SetWholeFontSize(10);

                // Without a series index, the default style gets a placement tag sized from its
                // rounded font size (10 here) only while the table is shown.
                if (_index != -1)
                {
                    // Indices above 4 step back by one before indexing the font list: index 6
                    // reads Fonts()[5], so 4 and 5 both read Fonts()[4].
                    App.Formatting2.CellFormat value = (App.Formatting2.CellFormat)_mainGraphics.GetWorkbook().Fonts()[_index > 4 ? _index - 1 : _index];

                    _texts.CopyFrom(value);
                    _texts.Appearance.SetOpaque(true);

                    // A found series format is cloned with its own Source, so the tag is a new
                    // object, not the one the model returns.
                    Packets.Placement.PlacementInfo charFormat = _mainGraphics.FindSeriesFormat(_index);

                    if (charFormat != null)
                    {
                        Packets.Placement.PlacementInfo f = new Packets.Placement.PlacementInfo(charFormat.Source, 0, false);
                        f.CopyFrom(charFormat);
                        _texts.SetTag(f);
                    }
                }
                else
                    if (_visible) _texts.SetTag(new Packets.Placement.PlacementInfo(_mainGraphics, _texts.GetFontSizeRounded(), true));
            }

            return _texts;
        } 

        internal App.Formatting2.CellFormat ResolveTextStyle()
        {
            // Unlike GetTextStyle this never builds or stores a style: with an index it returns
            // the workbook format directly, otherwise the stored style, which may be null.
            if (_texts == null && _index != -1)
                return _mainGraphics.GetWorkbook().GetFormat(_index);

            return _texts;
        }

        internal int GetSeriesIndex()
        {
            return _index;
        }

        internal void SetSeriesIndex( int value )
        {
            _index = value;
        }

        /// <summary>
        /// Changes the flag without touching the text style's tag, unlike SetShown.
        /// </summary>
        internal void SetShownQuiet( bool value )
        {
            _visible = value;
        } 

        public bool IsShown()
        {
            return _visible;
        }

        public void SetShown( bool value )
        {
            // Showing re-tags only an already built style; an unbuilt one is tagged by
            // GetTextStyle when first built while shown. Hiding builds the style if needed and
            // clears its tag.
            if (value)
            {
                if (_texts != null)
                {
                    Packets.Placement.PlacementInfo f = new Packets.Placement.PlacementInfo(_mainGraphics, _texts.GetFontSizeRounded(), true);
                    _texts.SetTag(f);
                }
            }
            else
                GetTextStyle().SetTag( null );

            // The flag is set last, so a GetTextStyle call made while hiding still sees true and
            // may add a tag that SetTag(null) then clears.
            _visible = value;
        }

        public bom.AxisPositionKind GetBackgroundMode()
        {
            return _backgroundMode;
        }

        public void SetBackgroundMode( bom.AxisPositionKind value )
        {
            _backgroundMode = value;
        }

        /// <summary>
        /// Reads and writes the same field as GetBackgroundMode and SetBackgroundMode.
        /// </summary>
        [EditorBrowsable( System.ComponentModel.EditorBrowsableState.Never )]
        [Browsable( false )]
        [Obsolete( "Use ChartDataTable.BackgroundMode property instead." )]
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

        public bool GetShowBorder()
        {
            return _showBorder;
        }

        public void SetShowBorder( bool value )
        {
            _showBorder = value;
        }

        public bool GetShowFill()
        {
            return _showFill;
        }

        public void SetShowFill( bool value )
        {
            _showFill = value;
        }

        public bool GetShowShadow()
        {
            return _showShadow;
        }

        public void SetShowShadow( bool value )
        {
            _showShadow = value;
        }

        public bool GetShowOutline()
        {
            return _showOutline;
        }

        public void SetShowOutline( bool value )
        {
            _showOutline = value;
        }

        /// <summary>
        /// Built on first request; PeekTableSettings returns null until then.
        /// </summary>
        public pi.AreaFormatSource GetTableSettings()
        {
            if (_border == null)
                _border = new pi.AreaFormatSource(_mainGraphics, this);

            return _border;
        } 

        internal pi.AreaFormatSource PeekTableSettings()
        {
            return _border;
        }

        /// <summary>
        /// Built on first request in the DataTable annotation slot; CopyFrom also builds one when
        /// the source has one.
        /// </summary>
        internal Formatting7.ShapeFormat GetTableFormat()
        {
            if ( _tableFormat == null )
                _tableFormat = new Formatting7.ShapeFormat( _mainGraphics, this, avz.AnnotationSlot.DataTable );

            return _tableFormat;
        } 
    } 
}
