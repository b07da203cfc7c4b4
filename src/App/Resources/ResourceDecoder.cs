/*
 * Decodes a binary stream of tagged records into a DataTable2 and appends it to the pivot cache
 * list of the host workbook. ParseRecord creates the table and reads type codes with
 * ReadCompactInt, handing each one to a reader that may run nested loops of its own. Each loop
 * returns after its own end code and skips any unrecognised record by reading a 7-bit length and
 * skipping that many bytes. The readers share incomingBuff, dataLength, streamLen and
 * workingSheet, so a nested call overwrites its caller's buffer. ParseRecord must run before
 * GetBlock returns a table and before OpenReferencedFile, which needs the path that
 * ReadTableHeader reads.
 */
using hn = Codes3;
using bap = Errors2;
using System;
using System.IO;
using App.Cells;
using App.Collections4;
using App.Control;
using App.Data;
using App.Data3;
using App.Entries;
using App.Formulas;
using App.Options3;
using App.Parsing;
using App.Protocol;
using App.Records2;
using App.Serialization;
using App.Spreadsheet;
using App.Spreadsheet3;
using Converters2;
using Data.Grid;
using Geometry3;
using PackageLoading;
using Ranges2;
using Records9;
using Spreadsheet;
using Spreadsheet3;

namespace App.Resources
{
	internal class ResourceDecoder
	{
		/// <summary>
		/// Supplies ReadLengthPrefixedBytes for every record body, and is passed to the records
		/// reader in OpenReferencedFile.
		/// </summary>
		private PackageLoader loader ;
		/// <summary>
		/// Workbook host taken from cache.Host; used to find sheets and named items and to collect
		/// SourceToken reports in kdy.mhl.mih.
		/// </summary>
		private agw.Workbook2 engine ;
		/// <summary>
		/// Passed to the records reader and to PackageLoader.ReadEntryBytes when OpenReferencedFile
		/// opens the referenced entry.
		/// </summary>
		private Settings4.PackageArchive env ;
		/// <summary>
		/// Source of the alias table that OpenReferencedFile consults.
		/// </summary>
		private HeaderRegistry config ;
		/// <summary>
		/// Record stream set by ParseRecord; every reader pulls type codes and bodies from it in
		/// stream order, so readers must be called in the order the records appear.
		/// </summary>
		private ByteReader eng ;
		/// <summary>
		/// Table being built; stays null until ParseRecord passes its flag check.
		/// </summary>
		private DataTable2 document ;
		/// <summary>
		/// List that the new table is appended to; ParseRecord reads its Count and may raise its
		/// NextId.
		/// </summary>
		private EntryList2 fileLinks;

		/// <summary>
		/// Sheet resolved by ReadInputCell; ReadSourceRange falls back to it when its record names
		/// no sheet, so its value depends on which records came earlier.
		/// </summary>
		private Sheet workingSheet = null ;
		/// <summary>
		/// Type code of the most recently read record; OpenReferencedFile also puts it into its
		/// exception message.
		/// </summary>
		private int dataLength ;
		/// <summary>
		/// Body of the most recent record, reused by every reader and read by ReadDate.
		/// </summary>
		private byte [] incomingBuff = null ;
		private int streamLen ;

		/// <summary>
		/// Together with m_member, copied into every SourceToken reported for an unresolved source.
		/// </summary>
		private string m_sourceFile ; 
		/// <summary>
		/// Also parsed into the table's Row in ParseRecord.
		/// </summary>
		private string m_member ; 
		/// <summary>
		/// Set by ReadTableHeader; used as the key into the alias table in OpenReferencedFile.
		/// </summary>
		private string filePath ;
		/// <summary>
		/// Becomes the table's Caption.
		/// </summary>
		private string fileName ;

		/// <summary>
		/// Stores the collaborators without reading any records; fileLinks and engine both come
		/// from cache.Host, so cache must already have a host.
		/// </summary>
		internal ResourceDecoder(PackageLoader huge , HeaderRegistry cache, string sourceFile, string member,
			Settings4.PackageArchive session, String finPath)
		{
			fs.Bootstrap.SLV0fFIsptsZtjvFft17();
			loader = huge ; 
			config = cache ; 
			m_sourceFile = sourceFile ;
			fileLinks = cache.Host.Worksheets().GetPivotCaches() ;
			engine = cache.Host ; 
			m_member = member ; 
			env = session ; 
			fileName = finPath ; 
		}

		/// <summary>
		/// Returns the table built by ParseRecord, or null if ParseRecord has not run or returned
		/// at its flag check.
		/// </summary>
		internal DataTable2 GetBlock()
		{
			return document ;
		}

		/// <summary>
		/// Entry point. When atbg(2228) is false, it creates the table, registers it in fileLinks
		/// and reads top-level records until end code 180, then skips one more byte.
		/// </summary>
		internal void ParseRecord( ByteReader docFormat ) 
		{
			if ( Config2.FeatureFlags.atbg( 2228 ) ) return ;

			eng = docFormat ;
			
			document = new DataTable2( fileLinks ) ; 
			// Row is parsed from the member string. Phase is the list count before the append, so
			// the first table registered gets 0 and the second gets 1.
			document.Row = EnumTextMapper.ParseInt( m_member ) ;
			document.Phase = fileLinks.Count ;
			document.Caption = fileName ;
			fileLinks.AppendEntry( document ) ;
			// Keeps NextId at least as large as any registered Row: NextId 3 and Row 7 leave
			// NextId at 7, while a smaller Row leaves it unchanged.
			if ( document.Row > fileLinks.NextId )
			{
				fileLinks.NextId = document.Row ;
			}
			while( true ) 
			{
				dataLength = eng.ReadCompactInt() ;
				switch( dataLength ) 
				{
					case 185 :
						ReadSource() ;
						break ;	
					case 183 :
						ReadField() ;
						break ;
					case 179 :
						ReadTableHeader();
						break ;
					case 180 :
						eng.Skip( 1 );
						return ;
					case 245 :
						ReadNamedFormula() ;
						break ; 
					default :
						// For unknown codes the body length is read as a 7-bit encoded int and the
						// body is skipped, which keeps the stream aligned on the next code.
						streamLen = eng.Read7BitEncodedInt() ;
						eng.Skip( streamLen ) ;
						break ;
				}
			}
		}

		/// <summary>
		/// When atbg(2232) is false: byte 3 holds flags, the ints at offsets 4 and 17 become Cursor
		/// and Tag, and two length-prefixed strings start at offset 21.
		/// </summary>
		private void ReadTableHeader()
		{
			if ( Config2.FeatureFlags.atbg( 2232 ) ) return ;
			
			incomingBuff = loader.ReadLengthPrefixedBytes( eng ) ;
			// Bit value 1 of byte 3 drives SetFlag slot 1 and bit value 4 drives SetRowInput; for
			// example, 0x05 sets both and 0x04 sets only row input.
			byte cc = incomingBuff[3];  
			if (( cc & 1 ) == 1) 
				document.SetFlag( true, 1 );
			else 
				document.SetFlag( false, 1 );
				
			if (( cc & 4 ) !=0 ) 
				document.SetRowInput( true ) ;
			else 
				document.SetRowInput( false ) ;
			// Tag later serves as the lower bound for RecordGrid rows in ReadInputCell and
			// ReadSourceRange.
			document.Cursor = BitConverter.ToInt32 ( incomingBuff, 4  ) ;
			document.Tag = BitConverter.ToInt32 ( incomingBuff, 17 ) ;
			int _offSet = 21 ;
			// The first string is read only to move _offSet past it; the second becomes filePath.
			RecordSerializer.ReadPrefixedString( incomingBuff, ref _offSet ) ;
			filePath = RecordSerializer.ReadPrefixedString( incomingBuff, ref _offSet ) ;
		}

		/// <summary>
		/// Runs only when atbg(2236) is true. The int at offset 0 is mapped to document.Kind, and
		/// only the Depth1 and Depth4 kinds go on to the nested records 187 and 207, which end at
		/// 186.
		/// </summary>
		private void ReadSource ()
		{
			if ( !Config2.FeatureFlags.atbg( 2236 ) ) return ;

			incomingBuff = loader.ReadLengthPrefixedBytes( eng );
			
			int columnType = BitConverter.ToInt32 ( incomingBuff, 0 ) ;
			document.Kind = atu.Codec.ToPivotSourceType( columnType ) ;
			// Any other kind is reported and marks the table external, and the method returns
			// without entering the nested loop.
			if( document.Kind != che.BitDepth.Depth1 && document.Kind != che.BitDepth.Depth4 )
			{
				SourceToken readError = new SourceToken() ;
				readError.Prefix = m_sourceFile ;
				readError.Text = m_member ;
				engine.kdy.mhl.mih.Add( readError ) ;
				document.IsExternal = true ;
				return ;
			}

			while( true ) 
			{
				dataLength = eng.ReadCompactInt() ;
				switch( dataLength ) 
				{
					case 187 :
						ReadSourceRange();
						break ;
					case 186 :
						eng.Skip( 1 ) ;
						return ;
					case 207 :
						ReadInputBlock();
						break ;
					default :	
						streamLen = eng.Read7BitEncodedInt() ;
						eng.Skip( streamLen ) ;
						break ;
				}
			}
		}

		/// <summary>
		/// The body is read only to advance the stream; nested records 209 (values) and 215 (cells)
		/// are read until code 208.
		/// </summary>
		private void ReadInputBlock ()
		{ 
			incomingBuff = loader.ReadLengthPrefixedBytes( eng );
			while( true ) 
			{
				dataLength = eng.ReadCompactInt() ;
				switch( dataLength ) 
				{
					case 209 :
						ReadInputValues () ;
						break ;  
					case 208 : 
						eng.Skip( 1 );
						return ;
					case 215 :
						ReadInputCells();
						break ;
					default :	
						streamLen = eng.Read7BitEncodedInt() ;
						eng.Skip( streamLen ) ;
						break ;
				}
			}
		}

		/// <summary>
		/// Runs when atbg(2240) is true. The int at offset 0 sizes InputIndexes, and a negative
		/// count gives an empty array; each 217 record then fills the next slot in turn.
		/// </summary>
		private void ReadInputCells()
		{
			if ( !Config2.FeatureFlags.atbg( 2240 ) ) return ;
			
			incomingBuff = loader.ReadLengthPrefixedBytes( eng );

			System.Collections.ArrayList selLinks = new System.Collections.ArrayList() ;
			int _offSet = 0 ;
			int _fileNameSize = BitConverter.ToInt32 ( incomingBuff, 0 ) ;
			document.InputIndexes = new int [Math.Max( _fileNameSize, 0 )][] ;

			while( true ) 
			{
				dataLength = eng.ReadCompactInt() ;
				switch( dataLength ) 
				{
					case 217 : 
						// _offSet counts cell records, so the third 217 record targets
						// InputIndexes[2]; it advances even when ReadInputCell stores nothing.
						ReadInputCell( selLinks, _offSet );
						++ _offSet ;
						break ;
					case 216 : 
						// InputCells is replaced only when at least one descriptor was collected;
						// when none was, any earlier InputCells stays as it was.
						if( selLinks.Count != 0 )
						{
							document.InputCells = new tp.ColumnDescriptor[ selLinks.Count ] ;
							for( int i = 0 ; i < selLinks.Count ; i++ ) 
								document.InputCells[ i ] = (tp.ColumnDescriptor)selLinks[ i ] ;
						}
						eng.Skip( 1 ) ;
						return ;
					default :
						streamLen = eng.Read7BitEncodedInt() ;
						eng.Skip( streamLen ) ;
						break;
				}
			}
		}

		/// <summary>
		/// When atbg(2244) is false, reads one cell record into its InputIndexes slot and resolves
		/// its source to a ColumnDescriptor added to selLinks.
		/// </summary>
		private void ReadInputCell ( System.Collections.ArrayList selLinks, int offSet ) 
		{
			if ( Config2.FeatureFlags.atbg( 2244 ) ) return ;

			// The body is read before the bounds check, so a record whose slot is out of range is
			// still consumed and the stream stays aligned.
			incomingBuff = loader.ReadLengthPrefixedBytes( eng );
			if ( document.InputIndexes == null || offSet < 0 || offSet >= document.InputIndexes.Length )
				return ;
			// The four ints at offsets 0, 4, 8 and 12 fill the slot.
			document.InputIndexes[offSet] = new int[4] ;
			document.InputIndexes[offSet][0] = BitConverter.ToInt32 ( incomingBuff, 0  ) ;
			document.InputIndexes[offSet][1] = BitConverter.ToInt32 ( incomingBuff, 4  ) ;
			document.InputIndexes[offSet][2] = BitConverter.ToInt32 ( incomingBuff, 8  ) ;
			document.InputIndexes[offSet][3] = BitConverter.ToInt32 ( incomingBuff, 12 ) ;

			// Bit value 1 of byte 16 means a table name follows instead of a rectangle. In byte
			// 18, bit value 2 marks a sheet-name string and bit value 1 an extra string that is
			// skipped. The strings start at offset 19, sheet name first.
			byte msg = incomingBuff [16] ; 
			bool tablePreceding = ( msg & 1 ) == 1 ;
			byte typeOfInclined = incomingBuff [18] ;
			bool player = ( ( typeOfInclined & 1 ) == 1 ) ;
			bool hasSchema = ( ( typeOfInclined & 2 ) != 0 ) ;
			string text = null ;
			string table = null ;
			string store = null ;

			tp.ColumnDescriptor column = null ;
			Extent cellRange = default( Extent ) ;

			SourceToken error;
			
			int position = 19 ;
			if( hasSchema )
				store = RecordSerializer.ReadPrefixedString( incomingBuff, ref position ) ; 
			if( player )
				RecordSerializer.ReadPrefixedString( incomingBuff, ref position ) ;
			if( !tablePreceding )
			{
				cellRange = RecordSerializer.ReadRect( incomingBuff, position ) ;
			}
			else 
			{
				table = RecordSerializer.ReadPrefixedString( incomingBuff, ref position ) ;
			}

			// Sheet-plus-rectangle path: the sheet is looked up by name, and a missing sheet is
			// reported and marks the table external.
			if( table == null && store != null )
			{
				workingSheet = engine.Worksheets().FindSheet( store ) ; 
				if( workingSheet == null )
				{
					error = new SourceToken() ;
					error.Prefix = m_sourceFile ;
					error.Text = m_member ;
					engine.kdy.mhl.mih.Add( error ) ;
					document.IsExternal = true ;
					return ;
				}

				// Extent bounds are inclusive, so RowStart 2 and RowEnd 5 pass a count of 4 as the
				// third argument.
				Range2 range = new Range2( cellRange.RowStart, cellRange.ColumnStart, cellRange.RowEnd - cellRange.RowStart + 1,
					cellRange.ColumnEnd - cellRange.ColumnStart + 1, workingSheet.SheetData() ) ;
				// The reference text joins the sheet name and range address with configured
				// strings; names accepted by HasSpecialReferenceChars get a different pair of
				// strings around them.
				if ( WorkbookUtilities.HasSpecialReferenceChars( workingSheet.Name() ) )
				{
					text = Config2.FeatureFlags.atbh( 83694 ) + workingSheet.Name() + Config2.FeatureFlags.atbh( 83700 ) + range.Address ; 
				}
				else
				{
					text = workingSheet.Name() + Config2.FeatureFlags.atbh( 83708 ) + range.Address ; 
				}

				column = new tp.ColumnDescriptor( document, workingSheet, text ) ;
				column.resolvedRange = range ;
				column.valueRange = range ;
				selLinks.Add( column ) ;
				column.sheet.Rename( store ) ;

				// Columns and CellCount both take range.Height, and RowCount is Width minus one,
				// so a Width of 5 gives a RowCount of 4.
				document.CellCount = document.Columns = range.Height ;
				document.RowCount = range.Width - 1 ;
				document.Sheet = workingSheet ;
				document.Headers = new System.Collections.ArrayList( document.Columns ) ;
				// The grid row count is the larger of RowCount and Tag: RowCount 4 and Tag 100
				// give 100.
				int rangeSize = Math.Max( document.RowCount, document.Tag ) ;
				document.Results = new RecordGrid( document, rangeSize, document.Columns ) ;
				return ;
			}

			// Table-name path: a given sheet must exist. The name is first looked up scoped to
			// that sheet's index, or to -1 when there is no sheet, then by name alone.
			bool noStore = store == null ;
			if( !noStore )
			{
				workingSheet = engine.Worksheets().FindSheet( store ) ;
				if( workingSheet == null )
				{
					error = new SourceToken() ;
					error.Prefix = m_sourceFile ;
					error.Text = m_member ;
					engine.kdy.mhl.mih.Add( error ) ;
					document.IsExternal = true ;
					return ;
				}
			}
			bool parameter = false ;
			int ruleBeingChecked = noStore ? -1 : workingSheet.SheetIndex( ) ;
			PokemonRecord paletteInfo = engine.Worksheets().GetNamedItems().Find( table, ruleBeingChecked ) ; 
			Range2 location = null ;
			if( paletteInfo == null )
			{
				parameter = true ;
				paletteInfo = engine.Worksheets().GetNamedItems().FindByName( table ) ;
			}

			if( paletteInfo != null )
			{
				// Only a match from the by-name fallback replaces workingSheet with the sheet of
				// the linked record.
				if( parameter )
				{
					workingSheet = paletteInfo.GetRecordFromLink().Worksheet ;
				}
				// A name without a location record is reported in the same way as a missing sheet.
				location = paletteInfo.GetLocationRecord() ;
				if( location == null )
				{
					error = new SourceToken() ;
					error.Prefix = m_sourceFile ;
					error.Text = m_member ;
					engine.kdy.mhl.mih.Add( error ) ;
					document.IsExternal = true ;
					return ;
				}

				tp.ColumnDescriptor rs = new tp.ColumnDescriptor( document, workingSheet, table ) ;
				rs.resolvedRange = location ;
				rs.valueRange = location ;
				selLinks.Add( rs ) ;

				document.CellCount = document.Columns = location.Height ;
				document.RowCount = location.Width - 1 ;
				document.Sheet = workingSheet ;
				document.Headers = new System.Collections.ArrayList( document.Columns ) ;
				// Unlike the rectangle path, this grid is sized by RowCount alone, without Tag.
				document.Results = new RecordGrid( document, document.RowCount, document.Columns ) ;
				return ;
			}

			// Reached when neither lookup finds the name.
			error = new SourceToken() ;
			error.Prefix = m_sourceFile ;
			error.Text = m_member ;
			engine.kdy.mhl.mih.Add( error ) ;
			document.IsExternal = true ;
		}

		/// <summary>
		/// When atbg(2248) is false, sizes InputValues from the int at offset 0, or to a single row
		/// when TwoDimensional is set, then hands each 211 record the next row index.
		/// </summary>
		private void ReadInputValues ()
		{
			if ( Config2.FeatureFlags.atbg( 2248 ) ) return ;

			incomingBuff = loader.ReadLengthPrefixedBytes( eng ) ;
			int count = BitConverter.ToInt32 ( incomingBuff, 0 ) ;
			if ( !document.TwoDimensional )
				document.InputValues = new string[Math.Max( count, 0 )][] ;
			else
				document.InputValues = new string[1][] ;
			int row = 0 ;

			while( true ) 
			{
				dataLength = eng.ReadCompactInt() ;
				switch( dataLength ) 
				{
					case 211 :
						// row advances once per record, so in the single-row case any later rows
						// are parsed by ReadInputValueRow but not stored.
						ReadInputValueRow( row ) ;
						row++ ;
						break ;
					case 210 :
						eng.Skip( 1 ) ;
						return ;
					default :
						streamLen = eng.Read7BitEncodedInt() ;
						eng.Skip( streamLen ) ;
						break ;
				}
			}
		}

		/// <summary>
		/// Runs when atbg(2252) is true. It allocates values from the count at offset 0 and fills
		/// them from 213 records, each holding a length-prefixed string at offset 0.
		/// </summary>
		private void ReadInputValueRow ( int row )
		{
			if ( !Config2.FeatureFlags.atbg( 2252 ) ) return ;

			incomingBuff = loader.ReadLengthPrefixedBytes( eng ) ;
			int count = BitConverter.ToInt32 ( incomingBuff, 0 ) ;
			string[] values = new string[Math.Max( count, 0 )] ;
			// Rows outside InputValues are still parsed, which keeps the stream aligned, but they
			// are discarded.
			if ( row >= 0 && row < document.InputValues.Length )
				document.InputValues[row] = values ;
			int index = 0 ;
			int position ;

			while( true ) 
			{
				dataLength = eng.ReadCompactInt() ;
				switch( dataLength ) 
				{
					case 213 :
						incomingBuff = loader.ReadLengthPrefixedBytes( eng ) ;
						position = 0 ;
						string value = RecordSerializer.ReadPrefixedString( incomingBuff, ref position ) ;
						// Strings beyond the declared count are dropped; index still advances, so
						// every later string is dropped too.
						if ( index < values.Length )
							values[index] = value ;
						index++ ;
						break ;
					case 212 :
						eng.Skip( 1 ) ;
						return ;
					default :
						streamLen = eng.Read7BitEncodedInt() ;
						eng.Skip( streamLen ) ;
						break ;
				}
			}
		}

		/// <summary>
		/// Runs when atbg(2260) is true. It adds a new CellData to Headers, reads its name at
		/// offset 20 and, for a calculated field, its formula bytes, then reads grouping (219) and
		/// item (189) records until 184.
		/// </summary>
		private void ReadField ()
		{
			if ( !Config2.FeatureFlags.atbg( 2260 ) ) return ;
			
			incomingBuff = loader.ReadLengthPrefixedBytes( eng ) ;

			byte menu = incomingBuff [1] ;
			// Bit value 1 of byte 1 marks a calculated field.
			bool typedIn = ( ( menu & 1 ) == 1 ) ;
			zj.CellData simp = new zj.CellData ( document ) ;
			simp.SetIndexed( false ) ;

			if ( document.Headers == null )
				document.Headers = new System.Collections.ArrayList() ;
			
			document.Headers.Add( simp ) ;
			int offSet = 20 ; 
			simp.fieldName = RecordSerializer.ReadPrefixedString( incomingBuff, ref offSet ) ;
			if ( typedIn )
			{
				simp.SetCalculated( true ) ;
				int LHCase = BitConverter.ToInt32 ( incomingBuff, offSet ) ;
				// The formula length is the int right after the name. It is copied only when
				// positive and small enough to fit in the rest of the body: a 40-byte body with
				// offSet 30 allows at most 6 bytes.
				if ( LHCase > 0 && LHCase <= incomingBuff.Length - offSet - 4 )
				{
						simp.parsedFormula = new byte [LHCase] ;
						Array.Copy( incomingBuff, offSet + 4, simp.parsedFormula, 0, LHCase ) ;
						simp.referredFields = new System.Collections.ArrayList( ) ;
				}
			}
			// Created fresh so that ReadFieldItems can append to it.
			simp.sharedItems = new System.Collections.ArrayList( ) ;

			while( true ) 
			{
				dataLength = eng.ReadCompactInt() ;
				switch( dataLength ) 
				{
					case 219 : 
						ReadFormat ( simp ) ;
						break ;
					case 189 : 
						ReadFieldItems( simp ) ;
						break ;
					case 184 :
						eng.Skip( 1 );
						return ;
					default :
						streamLen = eng.Read7BitEncodedInt() ;
						eng.Skip( streamLen ) ;
						break ;
				}
			}
		}

		/// <summary>
		/// When atbg(2264) is false, attaches a new CellFormat as the field's grouping, marks the
		/// field range-grouped and reads ints at offsets 0 and 4. It then reads entry (225), range
		/// (223) and child (221) records until 220.
		/// </summary>
		private void ReadFormat ( zj.CellData cus )
		{
			if ( Config2.FeatureFlags.atbg( 2264 ) ) return ;
			
			incomingBuff = loader.ReadLengthPrefixedBytes( eng ) ; 

			CellFormat scout = new CellFormat( cus ) ; 
			cus.fieldGrouping = scout ; 
			cus.SetRangeGrouped( true ) ;

			scout.Column = BitConverter.ToInt32( incomingBuff, 0 ) ;
			scout.msg = BitConverter.ToInt32( incomingBuff, 4 ) ;

			while( true ) 
			{
				dataLength = eng.ReadCompactInt() ;
				switch( dataLength ) 
				{
					case 225 :
						ReadFormatEntries ( scout ) ;
						break ;
					case 223 :
						ReadFormatRange ( scout ) ;
						break ;
					case 221 :
						ReadFormatChildren ( scout ) ;
						break ;
					case 220 :
						eng.Skip( 1 );
						return ;
					default :	
						streamLen = eng.Read7BitEncodedInt() ;
						eng.Skip( streamLen ) ;
						break ;
				}
			}
		}

		/// <summary>
		/// When atbg(2268) is false: byte 0 maps to Kind, and byte 1 holds Visible (value 1),
		/// Enabled (value 2) and a date flag (value 4).
		/// </summary>
		private void ReadFormatRange ( CellFormat totalSq )
		{
			if ( Config2.FeatureFlags.atbg( 2268 ) ) return ; 
			
			incomingBuff = loader.ReadLengthPrefixedBytes( eng ) ;

			totalSq.Kind = atu.Codec.ToFieldGrouping( incomingBuff[0] ) ;
			totalSq.Visible = (incomingBuff[1] & 1) != 0;
			totalSq.Enabled = (incomingBuff[1] & 2) != 0;
			if( (incomingBuff[1] & 4) != 0 )
			{
				// With the date flag set, the doubles at offsets 2 and 10 go through DoubleToDate
				// into DateStart and DateEnd; otherwise they are kept as NumberStart and
				// NumberEnd. Scale is read from offset 18 in both cases.
				double latitude = BitConverter.ToDouble ( incomingBuff, 2  ) ;
				double longitude = BitConverter.ToDouble ( incomingBuff, 10  ) ;
				totalSq.DateStart = SpreadsheetUtils.DoubleToDate( latitude, false ) ;
				totalSq.DateEnd = SpreadsheetUtils.DoubleToDate( longitude, false ) ;
			}
			else 
			{
				totalSq.NumberStart = BitConverter.ToDouble ( incomingBuff, 2  ) ;
				totalSq.NumberEnd = BitConverter.ToDouble ( incomingBuff, 10  ) ;
			}
			totalSq.Scale = BitConverter.ToDouble ( incomingBuff, 18  ) ;
		}

		/// <summary>
		/// When atbg(2272) is true, replaces Entries and appends the int at offset 0 of each 26
		/// record until 226.
		/// </summary>
		private void ReadFormatEntries ( CellFormat wasp )
		{
			if ( !Config2.FeatureFlags.atbg( 2272 ) ) return ;
			
			incomingBuff = loader.ReadLengthPrefixedBytes( eng ) ;
			wasp.Entries = new System.Collections.ArrayList();

			while( true ) 
			{
				dataLength = eng.ReadCompactInt() ;
				switch( dataLength ) 
				{
					case 26 :
						incomingBuff = loader.ReadLengthPrefixedBytes( eng ) ;
						wasp.Entries.Add( BitConverter.ToInt32 ( incomingBuff, 0 ) ) ;
						break ;
					case 226 :
						eng.Skip( 1 ) ;
						return ;
					default :	
						streamLen = eng.Read7BitEncodedInt() ;
						eng.Skip( streamLen ) ;
						break ;
				}
			}
		}

		/// <summary>
		/// When atbg(2276) is false, replaces Children and appends one NamedValue for each scalar
		/// record 20 to 25, or several for an array record 191, until 222.
		/// </summary>
		private void ReadFormatChildren ( CellFormat sceleton )
		{
			if ( Config2.FeatureFlags.atbg( 2276 ) ) return ;
			
			incomingBuff = loader.ReadLengthPrefixedBytes( eng ) ;

			sceleton.Children = new System.Collections.ArrayList();
			NamedValue userFeed;
			int UIHash;
			while( true ) 
			{
				dataLength = eng.ReadCompactInt() ;
				switch( dataLength ) 
				{
					// Codes 20 to 25 carry, in order: no value, a double, a boolean byte, a byte
					// code mapped to a configured string, a length-prefixed string, and a packed
					// date read by ReadDate.
					case 20 :
						incomingBuff = loader.ReadLengthPrefixedBytes( eng ) ;
						userFeed = new NamedValue() ;
						userFeed.Value = null ;
						sceleton.Children.Add( userFeed ) ;
						break;
					case 21 :
						incomingBuff = loader.ReadLengthPrefixedBytes( eng ) ;
						userFeed = new NamedValue() ;
						userFeed.Value = BitConverter.ToDouble ( incomingBuff, 0  ) ;
						sceleton.Children.Add( userFeed ) ;
						break ;
					case 22 :
						incomingBuff = loader.ReadLengthPrefixedBytes( eng );
						userFeed = new NamedValue();
						userFeed.Value = incomingBuff[0] != 0 ;
						sceleton.Children.Add( userFeed );
						break ;
					case 23 :
						incomingBuff = loader.ReadLengthPrefixedBytes( eng ) ;
						userFeed = new NamedValue() ;
						// A byte code outside the seven listed leaves Value unassigned, but the
						// item is still added.
						switch( incomingBuff[0] ) 
						{
							case 15 :
								userFeed.Value = Config2.FeatureFlags.atbh( 83780 ) ;
								break ;
							case 7 :
								userFeed.Value = Config2.FeatureFlags.atbh( 83798 ) ;
								break ;
							case 0:
								userFeed.Value = Config2.FeatureFlags.atbh( 83816 ) ;
								break ;
							case 29 :
								userFeed.Value = Config2.FeatureFlags.atbh( 83832 ) ;
								break ;
							case 23 :
								userFeed.Value = Config2.FeatureFlags.atbh( 83848 ) ;
								break ;
							case 42 :
								userFeed.Value = Config2.FeatureFlags.atbh( 83862 ) ;
								break ;
							case 36 :
								userFeed.Value = Config2.FeatureFlags.atbh( 83874 ) ;
								break ;
						}
						sceleton.Children.Add( userFeed ) ;
						break ;
					case 24 :
						incomingBuff = loader.ReadLengthPrefixedBytes( eng );
						userFeed = new NamedValue();
						UIHash = 0 ;
						userFeed.Value = RecordSerializer.ReadPrefixedString( incomingBuff, ref UIHash );
						sceleton.Children.Add( userFeed );
						break ;
					case 25 :
						incomingBuff = loader.ReadLengthPrefixedBytes( eng );
						userFeed = new NamedValue();
						userFeed.Value = ReadDate( incomingBuff, 0 );
						sceleton.Children.Add( userFeed );
						break ;
					case 191 :
						incomingBuff = loader.ReadLengthPrefixedBytes( eng ) ;
						// Array record layout: an Int16 type at offset 0, an Int32 count at 2, and
						// values from offset 6. Dates and doubles take 8 bytes each, so three
						// doubles sit at 6, 14 and 22; booleans take 1 byte; strings advance by
						// their own prefix.
						int dataType = BitConverter.ToInt16 ( incomingBuff, 0  ) ;
						int totalFiles = BitConverter.ToInt32 ( incomingBuff, 2  ) ;
						UIHash = 6 ;
						// Type 3 and any unlisted type add no children here.
						switch( dataType ) 
						{
							case 3 :
								break ;
							case 32 :
								for ( int i = 0 ; i < totalFiles ; i ++ )
								{
									userFeed = new NamedValue() ;
									userFeed.Value = ReadDate ( incomingBuff, UIHash ) ;
									sceleton.Children.Add( userFeed ) ;
									UIHash += 8 ;
								}
								break ;
							case 1 :
								for ( int i = 0 ; i < totalFiles ; i ++ )
								{
									userFeed = new NamedValue() ;
									userFeed.Value = BitConverter.ToDouble ( incomingBuff, UIHash ) ;
									sceleton.Children.Add( userFeed ) ;
									UIHash += 8 ;
								}
								break ;
							case 2 :
								for ( int i = 0 ; i < totalFiles ; i ++ )
								{
									userFeed = new NamedValue() ;
									userFeed.Value = RecordSerializer.ReadPrefixedString ( incomingBuff, ref UIHash ) ;
									sceleton.Children.Add( userFeed ) ;
								}
								break ;
							case 4 :
								for ( int i = 0 ; i < totalFiles ; i ++ )
								{
									userFeed = new NamedValue() ;
									userFeed.Value = incomingBuff[UIHash] != 0 ;
									sceleton.Children.Add( userFeed ) ;
									UIHash ++ ;
								}
								break ;
						}
						break ;
					case 222 :
						eng.Skip( 1 );
						return ;
					default :	
						streamLen = eng.Read7BitEncodedInt() ;
						eng.Skip( streamLen ) ;
						break ;
				}
			}
		}

		/// <summary>
		/// When atbg(2280) is true, reads kind flags from the Int16 at offset 0, then appends
		/// shared items from records until 190. The field is marked indexed as soon as any item
		/// record arrives.
		/// </summary>
		private void ReadFieldItems( zj.CellData cus )
		{
			if ( !Config2.FeatureFlags.atbg( 2280 ) ) return ;
			
			incomingBuff = loader.ReadLengthPrefixedBytes( eng ) ;

			short simpleSearches = BitConverter.ToInt16 ( incomingBuff, 0  ) ;
			// Bit values 4, 8, 16, 64, 128 and 512 set date, text, blank, number, integer-only and
			// long-text; for example, 0x0048 sets text and number.
			cus.SetContainsDate( (simpleSearches & 4) != 0 );
			cus.SetContainsText( (simpleSearches & 8) != 0 ) ;
			cus.SetContainsBlank( (simpleSearches & 16 ) != 0 ) ;
			cus.SetContainsNumber( (simpleSearches & 64) != 0 );
			cus.SetIntegerOnly( (simpleSearches & 128) != 0 );
			cus.hasLongText = (simpleSearches & 512) != 0 ;
			
			NamedValue userFeed ;
			int UIValue = 0 ;

			while( true ) 
			{
				dataLength = eng.ReadCompactInt() ;
				switch( dataLength ) 
				{
					case 31 :
						incomingBuff = loader.ReadLengthPrefixedBytes( eng );
						userFeed = new NamedValue();
						UIValue = 0;
						userFeed.Value = RecordSerializer.ReadPrefixedString( incomingBuff, ref UIValue );
						// After the string is read, the Int16 at offset 0 of the same body is read
						// again, and its bit value 2 sets IsText.
						int UIState = BitConverter.ToInt16 ( incomingBuff, 0  ) ;
						userFeed.IsText = ( UIState & 2 ) != 0 ;
						cus.sharedItems.Add( userFeed ) ;
						cus.SetIndexed( true ) ;
						break ;
					case 20 :
						incomingBuff = loader.ReadLengthPrefixedBytes( eng ) ;
						userFeed = new NamedValue() ;
						userFeed.Value = null ;
						cus.sharedItems.Add( userFeed ) ;
						cus.SetIndexed( true ) ;
						break ;
					case 21 :
						incomingBuff = loader.ReadLengthPrefixedBytes( eng ) ;
						userFeed = new NamedValue() ;
						userFeed.Value = BitConverter.ToDouble ( incomingBuff, 0  ) ;
						cus.sharedItems.Add( userFeed ) ;
						cus.SetIndexed( true ) ;
						break ;
					case 22 :
						incomingBuff = loader.ReadLengthPrefixedBytes( eng );
						userFeed = new NamedValue();
						userFeed.Value = incomingBuff[0] != 0 ;
						cus.sharedItems.Add( userFeed );
						cus.SetIndexed( true );
						break ;
					case 23 :
						incomingBuff = loader.ReadLengthPrefixedBytes( eng ) ;
						userFeed = new NamedValue() ;
						switch( incomingBuff[0] ) 
						{
							case 15 :
								userFeed.Value = Config2.FeatureFlags.atbh( 83888 ) ;
								break ;
							case 7 :
								userFeed.Value = Config2.FeatureFlags.atbh( 83906 ) ;
								break ;
							case 0:
								userFeed.Value = Config2.FeatureFlags.atbh( 83924 ) ;
								break ;
							case 29 :
								userFeed.Value = Config2.FeatureFlags.atbh( 83940 ) ;
								break ;
							case 23 :
								userFeed.Value = Config2.FeatureFlags.atbh( 83956 ) ;
								break ;
							case 42 :
								userFeed.Value = Config2.FeatureFlags.atbh( 83970 ) ;
								break ;
							case 36 :
								userFeed.Value = Config2.FeatureFlags.atbh( 83982 ) ;
								break ;
						}
						cus.sharedItems.Add( userFeed ) ;
						cus.SetIndexed( true ) ;
						break ;
					case 24 :
						incomingBuff = loader.ReadLengthPrefixedBytes( eng ) ;
						userFeed = new NamedValue() ;
						UIValue = 0 ;
						userFeed.Value = RecordSerializer.ReadPrefixedString( incomingBuff, ref UIValue ) ;
						cus.sharedItems.Add( userFeed ) ;
						cus.SetIndexed( true ) ;
						break ;
					case 25 :
						incomingBuff = loader.ReadLengthPrefixedBytes( eng ) ;
						userFeed = new NamedValue() ;
						userFeed.Value = ReadDate ( incomingBuff, 0  ) ;
						cus.sharedItems.Add( userFeed ) ;
						cus.SetIndexed( true ) ;
						break ;
					case 191 :
						incomingBuff = loader.ReadLengthPrefixedBytes( eng ) ;
						short itemType = BitConverter.ToInt16 ( incomingBuff, 0 ) ;
						int itemCount = BitConverter.ToInt32 ( incomingBuff, 2 ) ;
						UIValue = 6 ;
						// Unlike ReadFormatChildren, the type is checked once per item, and each
						// item is added even when its type leaves Value unset. Types 3 and 256
						// consume no bytes, while types 16 and 4 take one byte each.
						for ( int i = 0 ; i < itemCount ; i ++ )
						{
							userFeed = new NamedValue() ;
							switch( itemType )
							{
								case 3 :
									break ;
								case 16 :
									switch( incomingBuff[UIValue] )
									{
										case 15 :
											userFeed.Value = Config2.FeatureFlags.atbh( 83996 ) ;
											break ;
										case 7 :
											userFeed.Value = Config2.FeatureFlags.atbh( 84014 ) ;
											break ;
										case 0 :
											userFeed.Value = Config2.FeatureFlags.atbh( 84032 ) ;
											break ;
										case 29 :
											userFeed.Value = Config2.FeatureFlags.atbh( 84048 ) ;
											break ;
										case 23 :
											userFeed.Value = Config2.FeatureFlags.atbh( 84064 ) ;
											break ;
										case 42 :
											userFeed.Value = Config2.FeatureFlags.atbh( 84078 ) ;
											break ;
										case 36 :
											userFeed.Value = Config2.FeatureFlags.atbh( 84090 ) ;
											break ;
									}
									UIValue ++ ;
									break ;
								case 1 :
									userFeed.Value = BitConverter.ToDouble ( incomingBuff, UIValue ) ;
									UIValue += 8 ;
									break ;
								case 2 :
									userFeed.Value = RecordSerializer.ReadPrefixedString ( incomingBuff, ref UIValue ) ;
									break ;
								case 4 :
									userFeed.Value = incomingBuff[UIValue] != 0 ;
									UIValue ++ ;
									break ;
								case 256 :
									userFeed.Value = null ;
									break ;
								case 32 :
									userFeed.Value = ReadDate ( incomingBuff, UIValue ) ;
									UIValue += 8 ;
									break ;
							}
							cus.sharedItems.Add( userFeed ) ;
						}
						cus.SetIndexed( true ) ;
						break ;
					case 190 :
						eng.Skip( 1 );
						return ;
					default :	
						streamLen = eng.Read7BitEncodedInt() ;
						eng.Skip( streamLen ) ;
						break ;
				}
			}
		}

		/// <summary>
		/// When atbg(2256) is true, reads a source either as a sheet plus rectangle or as a name,
		/// then replaces InputCells with the resolved descriptor.
		/// </summary>
		private void ReadSourceRange ()
		{
			if ( !Config2.FeatureFlags.atbg( 2256 ) ) return ;
			
			System.Collections.ArrayList numArray = new System.Collections.ArrayList();
			tp.ColumnDescriptor cells = null ;
			string action1 = null ;
			string shadowBlend = null ;
			string sheetName = null ;

			// DataType serves as the read offset: the first string starts at offset 3, after the
			// flag byte 0, and bytes 1 and 2 are not read.
			int DataType = 3 ;
			incomingBuff = loader.ReadLengthPrefixedBytes( eng ) ;
			if ( ( incomingBuff[0] & 1 ) == 0 ) 
			{
				sheetName = RecordSerializer.ReadPrefixedString ( incomingBuff, ref DataType ) ;
				// A null or empty sheet name falls back to workingSheet; when that yields no sheet
				// either, the method returns with the table unchanged.
				Sheet at = workingSheet ; 
				if( sheetName != null && sheetName != "" ) 
					at = engine.Worksheets().FindSheet( sheetName ) ;
				if ( at == null )
					return ;
				Extent type6 = RecordSerializer.ReadRect ( incomingBuff, DataType );
				Range2 excelTable = new Range2 ( type6.RowStart, type6.ColumnStart, type6.RowEnd - type6.RowStart + 1, type6.ColumnEnd - type6.ColumnStart + 1, at.SheetData() ) ;
				if ( WorkbookUtilities.HasSpecialReferenceChars ( at.Name() ) )
					action1 = Config2.FeatureFlags.atbh( 83734 ) + at.Name() + Config2.FeatureFlags.atbh( 83740 ) + excelTable.Address ;
				else
					action1 = at.Name() + Config2.FeatureFlags.atbh( 83748 ) + excelTable.Address ;
				
				cells = new tp.ColumnDescriptor ( document, at, action1 ) ;
				cells.resolvedRange = excelTable ;
				cells.valueRange = excelTable ;
				numArray.Add( cells ) ; 
				cells.sheet.Rename( sheetName ) ;
				document.CellCount = document.Columns = excelTable.Height ;
				document.RowCount = excelTable.Width - 1 ;
				document.Sheet = at ;
				document.Headers = new System.Collections.ArrayList( document.Columns ) ;
				// As in ReadInputCell, the grid row count is the larger of RowCount and Tag.
				int m30 = Math.Max( document.RowCount, document.Tag ) ;
				document.Results = new RecordGrid( document, m30, document.Columns ) ;
			} 
			else 
			{
				shadowBlend = RecordSerializer.ReadPrefixedString( incomingBuff, ref DataType ) ;
				// When the name starts with the configured prefix string, its first character is
				// removed before the lookup.
				if( shadowBlend.StartsWith( Config2.FeatureFlags.atbh( 83754 ) ) ) shadowBlend = shadowBlend.Substring( 1 ) ; 
				bool flagRows = ((sheetName == null) || (sheetName == "")) ;
				bool secondFlagRows = false ;
				int index = flagRows ? -1 : workingSheet.SheetIndex() ;
				// The name is looked up scoped first, then by name alone. When no record or no
				// location is found, the name is kept in Formula and InputCells is left as it was.
				PokemonRecord storeInfo = engine.Worksheets().GetNamedItems().Find( shadowBlend, index ) ;
				if ( storeInfo == null ) 
				{
					secondFlagRows = true ;
					storeInfo = engine.Worksheets().GetNamedItems().FindByName( shadowBlend ) ;
				}
				if ( storeInfo == null )
				{
					document.Formula = shadowBlend ;
					return ;
				}
				if ( secondFlagRows && storeInfo.GetRecordFromLink() != null )
					workingSheet = storeInfo.GetRecordFromLink().Worksheet ;
				Range2 jovial = storeInfo.GetLocationRecord() ;
				if ( jovial == null ) 
				{
					document.Formula = shadowBlend ;
					return ;
				}
				string key = shadowBlend ; 
				if ( !flagRows ) 
				{
					if ( WorkbookUtilities.HasSpecialReferenceChars( workingSheet.Name() ) )
						key = Config2.FeatureFlags.atbh( 83760 ) + workingSheet.Name() + Config2.FeatureFlags.atbh( 83766 ) + jovial.Address ;
					else
						key = workingSheet.Name() + Config2.FeatureFlags.atbh( 83774 ) + jovial.Address ;
				}
				tp.ColumnDescriptor id = new tp.ColumnDescriptor( document, workingSheet, key ) ;
				id.resolvedRange = jovial ;
				id.valueRange = jovial ;
				numArray.Add( id ) ;
				// Unlike the rectangle branch, this branch creates no Results grid.
				document.CellCount = document.Columns = jovial.Height ;
				document.RowCount = jovial.Width - 1 ;
				document.Sheet = workingSheet ;
				document.Headers = new System.Collections.ArrayList( document.Columns ) ;
			}
			// SavedRecords is cleared on both paths that reach here.
			document.SavedRecords = null ;
			if ( numArray.Count > 0 ) 
			{
				document.InputCells = new tp.ColumnDescriptor[numArray.Count] ;
				for ( int i = 0 ; i < numArray.Count ; ++i )
					document.InputCells[i] = (tp.ColumnDescriptor)numArray[i] ;
			}
		}

		/// <summary>
		/// When atbg(2284) is true, adds a Formula to Names, sets its sheet index from offset 0,
		/// copies its compiled bytes when they fit, then reads its option records.
		/// </summary>
		private void ReadNamedFormula ()
		{
			if ( !Config2.FeatureFlags.atbg( 2284 ) ) return ;

			incomingBuff = loader.ReadLengthPrefixedBytes( eng ) ;
			App.Formulas.Formula formula = new App.Formulas.Formula( document ) ;
			if ( document.Names == null )
				document.Names = new FormulaList() ;
			document.Names.AddFormula( formula ) ;
			formula.SetSheetIndex( BitConverter.ToInt32 ( incomingBuff, 0 ) ) ;
			int offSet = 4 ;
			int size = BitConverter.ToInt32 ( incomingBuff, 4 ) ;
			// The length sits at offset 4 and the bytes follow it. The copy happens only when 0 <
			// size ≤ body length − 8, so a 20-byte body allows at most 12; when it is copied, the
			// result of Evaluate is stored as the source text.
			if ( size > 0 && size <= incomingBuff.Length - offSet - 4 )
			{
				formula.compiledBytes = new byte[size] ;
				Array.Copy( incomingBuff, offSet + 4, formula.compiledBytes, 0, size ) ;
				formula.SetSourceText( formula.Evaluate() ) ;
			}
			CellOptions options = new CellOptions() ;
			formula.Options = options ;
			ReadFormulaOptions( formula.Options ) ;
		}

		/// <summary>
		/// When atbg(2288) is false, reads 251 state records, 247 option records and 382 items
		/// until 248. A 382 record adds to the state created by the most recent 251 record.
		/// </summary>
		private void ReadFormulaOptions ( CellOptions options )
		{
			if ( Config2.FeatureFlags.atbg( 2288 ) ) return ;

			ControlState state = null ;
			while( true ) 
			{
				dataLength = eng.ReadCompactInt() ;
				switch( dataLength ) 
				{
					case 251 :
						incomingBuff = loader.ReadLengthPrefixedBytes( eng ) ;
						state = new ControlState() ;
						options.Items.Add( state ) ;
						// The status code is the low 16 bits of the int at offset 0. In the Int16
						// at offset 8, bit values 1 up to 2048 set Option2 through Option13 in
						// order, and bit value 1 of byte 10 sets the status flag.
						state.SetStatusCode( (ushort)BitConverter.ToInt32 ( incomingBuff, 0 ) ) ;
						int stateBits = BitConverter.ToInt16 ( incomingBuff, 8 ) ;
						state.Option2 = ( stateBits & 1 ) != 0 ;
						state.Option3 = ( stateBits & 2 ) != 0 ;
						state.Option4 = ( stateBits & 4 ) != 0 ;
						state.Option5 = ( stateBits & 8 ) != 0 ;
						state.Option6 = ( stateBits & 16 ) != 0 ;
						state.Option7 = ( stateBits & 32 ) != 0 ;
						state.Option8 = ( stateBits & 64 ) != 0 ;
						state.Option9 = ( stateBits & 128 ) != 0 ;
						state.Option10 = ( stateBits & 256 ) != 0 ;
						state.Option11 = ( stateBits & 512 ) != 0 ;
						state.Option12 = ( stateBits & 1024 ) != 0 ;
						state.Option13 = ( stateBits & 2048 ) != 0 ;
						state.SetStatusFlag( ( incomingBuff[10] & 1 ) != 0 ) ;
						break ;
					case 247 :
						incomingBuff = loader.ReadLengthPrefixedBytes( eng ) ;
						options.Priority = incomingBuff[0] ;
						int optionBits = BitConverter.ToInt32 ( incomingBuff, 4 ) ;
						options.SetHighNibble( incomingBuff[4] ) ;
						options.SetBit9( ( optionBits & 256 ) != 0 ) ;
						options.SetBit10( ( optionBits & 512 ) != 0 ) ;
						options.SetBit11( ( optionBits & 1024 ) != 0 ) ;
						options.SetBit12( ( optionBits & 2048 ) != 0 ) ;
						options.SetBit14( ( optionBits & 4096 ) != 0 ) ;
						options.SetBit0( ( optionBits & 8192 ) != 0 ) ;
						options.SetBit8( ( optionBits & 16384 ) != 0 ) ;
						options.SetLowBits( (byte)( incomingBuff[6] & 15 ) ) ;
						// Level joins the high nibble of byte 6 with the low nibble of byte 7 as
						// its upper half: bytes 0x3A and 0x05 give 3 + 80 = 83, while SetLowBits
						// receives 0x0A.
						options.Level = (byte)( ( ( incomingBuff[6] & 240 ) >> 4 ) + ( ( incomingBuff[7] & 15 ) << 4 ) ) ;
						break ;
					case 248 :
						eng.Skip( 1 ) ;
						return ;
					case 382 :
						incomingBuff = loader.ReadLengthPrefixedBytes( eng ) ;
						if ( state.Items == null )
							state.Items = new System.Collections.ArrayList() ;
						state.Items.Add( BitConverter.ToInt32 ( incomingBuff, 0 ) ) ;
						break ;
					default :
						streamLen = eng.Read7BitEncodedInt() ;
						eng.Skip( streamLen ) ;
						break ;
				}
			}
		}

		/// <summary>
		/// Acts only when atbg(2292) is true and both the alias table and filePath exist. A
		/// PivotCacheRecordsReader then reads the package entry whose name is a configured prefix
		/// plus the file name of the alias's Location.
		/// </summary>
		internal void OpenReferencedFile ()
		{
			if ( Config2.FeatureFlags.atbg( 2292 ) )
			{
				System.Collections.Hashtable jobApply = config.GetAliases() ;
				if ( jobApply != null && filePath != null )
				{
					// A filePath missing from the aliases throws an InvalidReference
					// FormulaException whose message includes dataLength, the last record code
					// read.
					if ( !jobApply.ContainsKey( filePath ) )
						throw new bap.FormulaException( hn.ErrorCode.InvalidReference, Config2.FeatureFlags.atbh( 84104 ) + dataLength + Config2.FeatureFlags.atbh( 84150 ) ) ;
					ConnectionSettings crewmembers = (ConnectionSettings)jobApply[ filePath ] ;
					cqy.PivotCacheRecordsReader ensureString = new cqy.PivotCacheRecordsReader( loader, config, document, crewmembers.Location, 
						env ) ;
					string paths = Config2.FeatureFlags.atbh( 84222 ) + System.IO.Path.GetFileName( crewmembers.Location ) ;
					ensureString.ReadRecords( PackageLoader.ReadEntryBytes( env, paths ) ) ;
				}
			}
		}

		/// <summary>
		/// Builds a DateTime from incomingBuff at the given offset: year and month are UInt16
		/// values at +0 and +2, then the day, hour, minute and second bytes sit at +4 to +7.
		/// </summary>
		private DateTime ReadDate ( byte[] mod, int offset )
		{
			int year = 0, month = 0 ; 
			byte day = 0 ;
			if ( !Config2.FeatureFlags.atbg( 2296 ) )
			{
				year = System.BitConverter.ToUInt16 ( incomingBuff, offset  ) ;
				month = System.BitConverter.ToUInt16 ( incomingBuff, 2 + offset  ) ;
				day = incomingBuff[ 4 + offset ] ;
			}
			// A zero day gives day 1 of the month at midnight; for example, month 3 with day 0
			// gives the first of month 3. DateTime throws ArgumentOutOfRangeException for values
			// it cannot represent.
			if ( day == 0 )
				return new DateTime ( year, month, 1 ) ;
			else
				return new DateTime ( year, month, incomingBuff[4 + offset ], incomingBuff[5 + offset ], 
					incomingBuff[6 + offset ], incomingBuff[7 + offset ] );
		}
	}
}
