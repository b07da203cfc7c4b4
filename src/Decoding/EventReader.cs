/*
 * Decodes one worksheet's binary record stream into the in-memory sheet model. ReadCommands reads
 * a compact record type and then does one of three things: it calls a Read method, it stores a
 * string on the book directly, or it skips the record by its 7-bit encoded length. A type of 130
 * ends the sheet. Nested structures such as cell blocks, filters, clip regions and views have
 * begin and end types and their own loops, which skip unknown children the same way. All readers
 * share the buffer and recordType fields, so a record's payload must be fully read before a nested
 * reader runs. Some records also use state left by earlier ones, such as fitToPage and the current
 * row.
 */
using hn = Codes3;
using bap = Errors2;
using sb = Kinds;
using byp = Spreadsheet8;
using System;

namespace Decoding
{
	/// <summary>
	/// Holds the decoding state for one sheet. book, sheet, sheetData and reader are reset by each
	/// call to ReadCommands, while fitToPage keeps its last value between calls.
	/// </summary>
	internal class EventReader
	{
		private agw.Workbook2 workbook;
		private PackageLoading.PackageLoader loader;
		private App.Serialization.ByteReader reader;
		private Spreadsheet3.Sheet sheet;
		private apc.Book book;
		private App.Protocol.HeaderRegistry headers;
		/// <summary>
		/// Type code of the record read most recently. Every nested loop overwrites it, so no
		/// caller can rely on it after calling another Read method.
		/// </summary>
		private int recordType;
		/// <summary>
		/// Payload of the record read most recently by ReadLengthPrefixedBytes. Each reader
		/// replaces it, so offsets into it are valid only until the next such read.
		/// ReadCellValueFlags relies on it still holding its caller's payload.
		/// </summary>
		private byte[] buffer;
		private int skipLength;
		/// <summary>
		/// Set from byte 1 bit 0 of the sheet properties record (147). ReadTrackSettings uses it to
		/// choose between fit-to-pages values and scale, so that record must come first for this to
		/// take effect.
		/// </summary>
		private bool fitToPage;
		private bool sheetFlag;
		private Spreadsheet5.Worksheet2 sheetData;

		internal EventReader(PackageLoading.PackageLoader packageLoader)
		{
			// The workbook host and the header registry come from the loader. The registry's
			// Tables maps index values stored in records to style indices.
			this.loader=packageLoader;
			this.workbook=packageLoader.Host;
			this.headers=packageLoader.State;
		}

		/// <summary>
		/// Sets the current book, sheet and reader, then dispatches records until the end record.
		/// The method returns only when record 130 is read.
		/// </summary>
		internal void ReadCommands(apc.Book source,App.Serialization.ByteReader input)
		{
			this.book=source;
			this.sheet=source.mxd;
			// Cached because the cell, span and row readers all write into this worksheet data
			// object.
			this.sheetData=this.sheet.SheetData();
			this.reader=input;
			while(true)
			{
				this.recordType=this.reader.ReadCompactInt();
				string path;
				switch(this.recordType)
				{
					case 130:
						// End of the sheet: one byte is skipped instead of reading a
						// length-prefixed payload, and control returns to the caller with the
						// reader positioned after it.
						this.reader.Skip(1);
						return;
					case 60:
						this.ReadColumnInfo();
						break;
					case 145:
						this.ReadCells();
						break;
					case 147:
						this.ReadSheetProperties();
						break;
					case 133:
						this.ReadSheetView();
						break;
					case 177:
						this.ReadPartNames();
						break;
					case 161:
						this.ReadRange();
						break;
					case 392:
						this.ReadColumnSpans();
						break;
					case 394:
						this.ReadRowSpans();
						break;
					case 461:
						this.ReadClipRegion();
						break;
					case 476:
						this.ReadTimingValues();
						break;
					case 477:
						this.ReadTrackFlags();
						break;
					case 478:
						this.ReadTrackSettings();
						break;
					case 479: //HeaderFooter
						this.ReadHeaderFooter();
						break;
					case 485:
						this.ReadDefaultSizes();
						break;
					case 494:
						this.ReadHyperlink();
						break;
					case 535:
						this.ReadProtection();
						break;
					case 550:
						this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
						// The string at offset 0 of the payload is stored on the book. A null
						// string stops loading with a FormulaException before any relationship is
						// resolved.
						source.mxh=Records9.RecordSerializer.ReadStringAt(this.buffer,0);
						if (source.mxh==null) throw new bap.FormulaException(hn.ErrorCode.ValueNull,Config2.FeatureFlags.atbh(411484));
						path=source.GetRelationshipTarget(source.mxh);
						// The resolved relationship target loses its first two characters before
						// the prefix is added.
						this.sheet.tables.ajei=Config2.FeatureFlags.atbh(411460)+path.Substring(2);
						break;
					case 551:
						this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
						source.mxf=Records9.RecordSerializer.ReadStringAt(this.buffer,0);
						if (source.mxf==null) throw new bap.FormulaException(hn.ErrorCode.ValueNull,Config2.FeatureFlags.atbh(411540));
						path=source.GetRelationshipTarget(source.mxf);
						// A target that starts with '/' drops three characters and takes a
						// different prefix. Any other target drops two, as for record 550.
						if (path[0]=='/')
							this.sheet.tables.ajej=Config2.FeatureFlags.atbh(411468)+path.Substring(3);
						else
							this.sheet.tables.ajej=Config2.FeatureFlags.atbh(411476)+path.Substring(2);
						break;
					case 552:
						this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
						source.mxg=Records9.RecordSerializer.ReadStringAt(this.buffer,0);
						break;
					case 562:
						this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
						source.mxi=Records9.RecordSerializer.ReadStringAt(this.buffer,0);
						break;
					case 573:
						this.ReadCellValues();
						break;
					case 639:
						this.ReadImage();
						break;
					case 644:
						this.ReadMetadata();
						break;
					case 1054:
						this.ReadCellValueGroups();
						break;
					default:
						// Unknown record types are skipped by their 7-bit encoded length, so
						// record kinds with no case here do not stop decoding.
						this.skipLength=this.reader.Read7BitEncodedInt();
						this.reader.Skip(this.skipLength);
						break;
				}
			}
		}

		/// <summary>
		/// Decodes an image record and appends it to book.mxm. The layout is an int at 0, a flag
		/// bit at 4, an int at 8, a flag bit at 12, then a prefixed string from offset 14. When the
		/// flag at 12 is set, embedded data follows the string; otherwise a relationship name does.
		/// </summary>
		private void ReadImage()
		{
			this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
			agb.ImageRecord image=new agb.ImageRecord();
			int offset=14;
			image.alcs=Converters2.EnumTextMapper.FormatInt(System.BitConverter.ToInt32(this.buffer,0));
			image.alcu=(this.buffer[4]&1)==1;
			image.alcn=Converters2.EnumTextMapper.FormatInt(System.BitConverter.ToInt32(this.buffer,8));
			image.alct=(this.buffer[12]&1)==1;
			image.alcm=Records9.RecordSerializer.ReadPrefixedString(this.buffer,ref offset);
			if (image.alct)
			{
				// The block is a 4-byte length at offset followed by 8 header bytes.
				// CheckedLength(offset+8, length) confirms that the bytes after the header fit, so
				// copying length+8 bytes from offset stays inside the buffer. Example: offset 30
				// with length 100 needs a buffer of at least 138 bytes.
				int length=this.CheckedLength(offset+8,System.BitConverter.ToInt32(this.buffer,offset));
				image.alcv=new byte[length+8];
				Array.Copy(this.buffer,offset,image.alcv,0,image.alcv.Length);
			}
			else
			{
				string name=Records9.RecordSerializer.ReadPrefixedString(this.buffer,ref offset);
				// When no relationship matches the name, alco and alcp stay unset and the image is
				// still added.
				App.Data.ConnectionSettings settings=this.book.GetRelationship(name);
				if (settings!=null)
				{
					image.alco=settings.Location;
					image.alcp=settings.Secret;
				}
			}
			this.book.mxm.Add(image);
		}

		/// <summary>
		/// Reads an int at 0 and two prefixed strings starting at offset 4. The first string is
		/// also resolved as a relationship target, and the result is appended to tables.ajep.
		/// </summary>
		private void ReadMetadata()
		{
			Metadata2.DocumentMetadata metadata=new Metadata2.DocumentMetadata();
			this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
			int offset=4;
			metadata.aggg=Converters2.EnumTextMapper.FormatInt(System.BitConverter.ToInt32(this.buffer,0));
			metadata.creator=Records9.RecordSerializer.ReadPrefixedString(this.buffer,ref offset);
			metadata.aggi=this.book.GetRelationshipTarget(metadata.creator);
			metadata.aggh=Records9.RecordSerializer.ReadPrefixedString(this.buffer,ref offset);
			this.sheet.tables.ajep.Add(metadata);
		}

		/// <summary>
		/// The header payload is read only to advance the stream. Child 396 is a span and 393 ends
		/// the group, whose one-byte trailer is skipped after the loop. Other children are skipped
		/// by length.
		/// </summary>
		private void ReadColumnSpans()
		{
			this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
			while(true)
			{
				this.recordType=this.reader.ReadCompactInt();
				if (this.recordType==393)
					break;
				if (this.recordType==396)
					this.ReadSpan(false);
				else
				{
					this.skipLength=this.reader.Read7BitEncodedInt();
					this.reader.Skip(this.skipLength);
				}
			}
			this.reader.Skip(1);
		}

		/// <summary>
		/// Same structure as ReadColumnSpans. Here the end record is 395, and its trailer byte is
		/// skipped inside the switch before returning.
		/// </summary>
		private void ReadRowSpans()
		{
			this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
			while(true)
			{
				switch(this.recordType=this.reader.ReadCompactInt())
				{
					case 396:
						this.ReadSpan(true);
						break;
					case 395:
						this.reader.Skip(1);
						return;
					default:
						this.skipLength=this.reader.Read7BitEncodedInt();
						this.reader.Skip(this.skipLength);
						break;
				}
			}
		}

		/// <summary>
		/// The payload holds value, first and last as ints at 0, 4 and 8. Reversed bounds are
		/// swapped, so first 5 and last 2 become 2..5. The row and column collections take their
		/// arguments in different orders: value comes last for rows and first for columns.
		/// </summary>
		private void ReadSpan(bool rows)
		{
			this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
			int value=System.BitConverter.ToInt32(this.buffer,0);
			int first=System.BitConverter.ToInt32(this.buffer,4);
			int last=System.BitConverter.ToInt32(this.buffer,8);
			if (last<first)
			{
				int swap=first;
				first=last;
				last=swap;
			}
			if (rows)
			{
				bei.RowSpanCollection rowSpans=this.sheetData.RowInfos();
				rowSpans.AddRaw(first,last,value);
				return;
			}
			App.ColumnSpans.ColumnSpanCollection columnSpans=this.sheetData.ColumnInfos();
			columnSpans.AddRaw(value,first,last);
		}

		/// <summary>
		/// Decodes a filter range. The sheet's grouping object first takes its selection from a
		/// named item found for this sheet's index, when one exists. It then takes its address from
		/// the ints at 0, 8 and 12; bytes 4 to 7 are not read. Column filters follow as child
		/// records 163 until the end record 162.
		/// </summary>
		private void ReadRange()
		{
			this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);

			Spreadsheet2.Range2 range=this.sheet.EnsureGrouping();
			App.Records2.PokemonRecord record=this.workbook.Worksheets().GetNamedItems().Find(Config2.FeatureFlags.atbh(411602),this.sheet.SheetIndex());
			if (record!=null)
				range.LoadSelection(record);
			int row=System.BitConverter.ToInt32(this.buffer,0);
			int column=System.BitConverter.ToInt32(this.buffer,8);
			int extent=System.BitConverter.ToInt32(this.buffer,12);
			range.SetAddress(row,column,extent);

			while(true)
			{
				switch(this.recordType=this.reader.ReadCompactInt())
				{
					case 163:
						this.ReadColumnFilter(range);
						break;
					case 162:
						this.reader.Skip(1);
						return;
					default:
						this.skipLength=this.reader.Read7BitEncodedInt();
						this.reader.Skip(this.skipLength);
						break;
				}
			}
		}

		/// <summary>
		/// In byte 4, bit 0 sets showName, and bit 1 when set clears isShowCtagory. Each
		/// filter-type child builds a new ColumnFilter that replaces the previous one. Only the
		/// last one is inserted when end record 164 arrives, and with no such child nothing is
		/// inserted.
		/// </summary>
		private void ReadColumnFilter(Spreadsheet2.Range2 range)
		{
			this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);

			int column=System.BitConverter.ToInt32(this.buffer,0);
			bool showName=(this.buffer[4]&0x01)==0x01;
			bool isShowCtagory;
			if ((this.buffer[4]&0x02)!=0)
				isShowCtagory=false;
			else
				isShowCtagory=true;
			Grid.Filters.ColumnFilter filter=null;

			while(true)
			{
				switch(this.recordType=this.reader.ReadCompactInt())
				{
					case 172:
					{
						// A criteria filter has no payload of its own here; ReadCriteria reads the
						// header record and its children from the stream.
						filter=new Grid.Filters.ColumnFilter(range.GetCellList(),column,showName,isShowCtagory);
						filter.SetKind(sb.EntryKind.Criteria);
						CriteriaLists.CriteriaList criteria=new CriteriaLists.CriteriaList();
						filter.SetPayload(criteria);
						this.ReadCriteria(criteria);
						break;
					}
					case 171:
					{
						this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
						filter=new Grid.Filters.ColumnFilter(range.GetCellList(),column,showName,isShowCtagory);
						filter.SetKind(sb.EntryKind.Date);
						DateFilters.DateFilter dateFilter=new DateFilters.DateFilter();
						filter.SetPayload(dateFilter);
						// The operator is the int at 0, a flag byte sits at 4, and two doubles
						// follow at 5 and 13. The first value is always applied; the second only
						// when the flag is 1.
						int index=System.BitConverter.ToInt32(this.buffer,0);
						dateFilter.SetOperator(atu.Codec.ToDateOperator(index));
						bool useSecondValue=this.buffer[4]==1;
						double firstValue=System.BitConverter.ToDouble(this.buffer,5);
						double secondValue=System.BitConverter.ToDouble(this.buffer,13);
						if (useSecondValue)
							dateFilter.SetSecondValue((object) secondValue);
						dateFilter.SetValue((object) firstValue);
						break;
					}
					case 170:
					{
						this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
						filter=new Grid.Filters.ColumnFilter(range.GetCellList(),column,showName,isShowCtagory);
						filter.SetKind(sb.EntryKind.Top);
						// Bits 0 to 2 of byte 0 are three flags, and doubles at 1 and 9 follow.
						// The length given to SortKey is 10 unless bit 2 is set. In that case it
						// is the first double truncated, so 25.9 becomes 25.
						bool showLegendKey=(this.buffer[0]&0x01)!=0;
						bool showSeriesName=(this.buffer[0]&0x02)!=0;
						bool showCategoryName=(this.buffer[0]&0x04)!=0;
						double seriesRowNo=System.BitConverter.ToDouble(this.buffer,1);
						double categoryColNo=System.BitConverter.ToDouble(this.buffer,9);
						int len=10;
						if (showCategoryName)
							len=(int)seriesRowNo;
						Spreadsheet.Sorting2.SortKey key=new Spreadsheet.Sorting2.SortKey(showLegendKey,showSeriesName,len);
						filter.SetPayload(key);
						// Any exception from SetValue is discarded. The key is then left without
						// that value, but the filter is still kept.
						try 
						{
							key.SetValue((object) categoryColNo);
						}
						catch {
						}
						break;
					}
					case 169:
					{
						this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
						// The int at 0 selects the scope through the codec, and the int at 4
						// becomes the count.
						int index=System.BitConverter.ToInt32(this.buffer,0);
						int length=System.BitConverter.ToInt32(this.buffer,4);
						filter=new Grid.Filters.ColumnFilter(range.GetCellList(),column,showName,isShowCtagory);
						filter.SetKind(sb.EntryKind.Scope);
						ScopeSelectors.ScopeSelector selector=new ScopeSelectors.ScopeSelector(filter);
						filter.SetPayload(selector);
						selector.SetScope(atu.Codec.ToScope(index));
						selector.SetCount(length);
						break;
					}
					case 168:
					{
						this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
						filter=new Grid.Filters.ColumnFilter(range.GetCellList(),column,showName,isShowCtagory);
						filter.SetKind(sb.EntryKind.Style);
						CellStyleRules.CellStyleRule rule=new CellStyleRules.CellStyleRule(filter);
						filter.SetPayload(rule);
						// The rule index is the int at 0, and byte 4 equal to 1 marks the rule as
						// inverted.
						rule.SetInverted(this.buffer[4]==1);
						rule.SetRuleIndex(System.BitConverter.ToInt32(this.buffer,0));
						break;
					}
					case 165:
					{
						filter=new Grid.Filters.ColumnFilter(range.GetCellList(),column,showName,isShowCtagory);
						filter.SetKind(sb.EntryKind.Values);
						ValueFilters.ValueFilterList values=new ValueFilters.ValueFilterList();
						filter.SetPayload(values);
						this.ReadValueFilters(values);
						break;
					}
					case 164:
					{
						// One trailer byte is skipped before the last filter built, if any, is
						// added to the range's cell list.
						this.reader.Skip(1);
						if (filter!=null)
							range.GetCellList().InsertCell(filter);
						return;
					}
					default:
						this.skipLength=this.reader.Read7BitEncodedInt();
						this.reader.Skip(this.skipLength);
						break;
				}
			}
		}

		/// <summary>
		/// Header byte 0 equal to 1 sets MatchAll. Each 174 child adds a criterion whose operator
		/// comes from byte 1. If byte 0 is 6, the operand is a string at offset 10; any other value
		/// means a double at offset 2. Record 173 ends the list.
		/// </summary>
		private void ReadCriteria(CriteriaLists.CriteriaList list)
		{
			this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);

			bool blnBuiltIn=(this.buffer[0]==1);

			list.MatchAll=blnBuiltIn;

			while(true)
			{
				switch(this.recordType=this.reader.ReadCompactInt())
				{
					case 174:
					{
						this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
						byte t=this.buffer[0];
						byte n=this.buffer[1];

						Criteria.Criterion criterion=new Criteria.Criterion();
						list.AddCriterion(criterion);
						criterion.SetOperation(atu.Codec.ToComparison(n));
						if (t==6)
						{
							string s=Records9.RecordSerializer.ReadStringAt(this.buffer,10);
							criterion.SetOperand(s);
						}
						else
							criterion.SetOperand((object) System.BitConverter.ToDouble(this.buffer,2));
						break;
					}
					case 173:
						this.reader.Skip(1);
						return;
					default:
						this.skipLength=this.reader.Read7BitEncodedInt();
						this.reader.Skip(this.skipLength);
						break;
				}
			}
		}

		/// <summary>
		/// Header byte 0 equal to 1 marks the list as excluding, and the int at 4 picks the label.
		/// Child 167 adds a text value read at offset 0. Child 175 adds a date spec: six 16-bit
		/// parts at 0 to 10, from year to second, and a precision int at 20, with bytes 12 to 19
		/// unread. Record 166 ends the list, and one trailer byte is then skipped.
		/// </summary>
		private void ReadValueFilters(ValueFilters.ValueFilterList list)
		{
			this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
			if (this.buffer[0]==1)
				list.SetExclude(true);
			int axis=System.BitConverter.ToInt32(this.buffer,4);
			list.label=atu.Codec.ToLabel(axis);
			while(true)
			{
				this.recordType=this.reader.ReadCompactInt();
				if (this.recordType==166)
					break;
				switch(this.recordType)
				{
					case 167:
					{
						this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
						string str=Records9.RecordSerializer.ReadStringAt(this.buffer,0);
						list.AddText(str);
						break;
					}
					case 175:
					{
						this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
						App.Dates.DateSpec spec=new App.Dates.DateSpec();
						list.AddFilter(spec);
						spec.Year(System.BitConverter.ToInt16(this.buffer,0));
						spec.Month(System.BitConverter.ToInt16(this.buffer,2));
						spec.Day(System.BitConverter.ToInt16(this.buffer,4));
						spec.Hour(System.BitConverter.ToInt16(this.buffer,6));
						spec.Minute(System.BitConverter.ToInt16(this.buffer,8));
						spec.Second(System.BitConverter.ToInt16(this.buffer,10));
						spec.Precision(atu.Codec.ToDatePrecision(System.BitConverter.ToInt32(this.buffer,20)));
						break;
					}
					default:
						this.skipLength=this.reader.Read7BitEncodedInt();
						this.reader.Skip(this.skipLength);
						break;
				}
			}
			this.reader.Skip(1);
		}

		/// <summary>
		/// Adds a new entry to the sheet's charts collection and fills it: byte 4 equal to 1 sets
		/// IsClipped, and a rect list starts at offset 8. Child 463 creates a CellValue. Children
		/// 465, 467 and 469 attach to the most recent one, so in the stream they must follow a 463.
		/// Record 462 ends the region.
		/// </summary>
		private void ReadClipRegion()
		{
			this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);

			int id=this.sheet.EnsureCharts().AddEntry();
			Clipping.ClipRegion region=this.sheet.EnsureCharts().GetEntry(id);

			region.IsClipped=(this.buffer[4]==1);
			App.Spreadsheet2.CellValue value=null;
			region.Rects=Records9.RecordSerializer.ReadRectList(this.buffer,8);

			while(true)
			{
				this.recordType=this.reader.ReadCompactInt();
				if (this.recordType==462)
					break;
				switch(this.recordType)
				{
					case 463:
					{
						this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
						value=new App.Spreadsheet2.CellValue(region);
						region.AddItemRef(value);
						// Byte 0 and the ints at 4 and 16 go to ReadRuleKind. The int at 16 also
						// selects the value kind.
						int type=this.buffer[0];
						int id1=System.BitConverter.ToInt32(this.buffer,4);
						int id2=System.BitConverter.ToInt32(this.buffer,16);
						atu.Codec.ReadRuleKind(this.buffer,type,id1,id2,value);
						value.SetValueKind(atu.Codec.ToConditionOperator(System.BitConverter.ToInt32(this.buffer,16)));
						int ci=System.BitConverter.ToInt32(this.buffer,8);
						// The int at 8 indexes the differential formats. A value of -1, or an
						// index past the end, leaves the font as it is.
						if ((ci!=-1)&&(ci<this.workbook.Worksheets().GetDifferentialFormats().Count))
							value.GetTokens().CopyFontFrom(this.workbook.Worksheets().GetDifferentialFormats().GetStyle(ci));
						value.SetIsEnabled(!((this.buffer[28]&2)==0));
						value.SetStyleIndex(System.BitConverter.ToInt16(this.buffer,12));
						int v1=System.BitConverter.ToInt32(this.buffer,30);
						int v2=System.BitConverter.ToInt32(this.buffer,34);
						// The text starts at 42. When text is present, nothing more is read from
						// this payload. Otherwise optional blocks start at 46, each present only
						// when the matching int at 30 or 34 is non-zero.
						value.AssignValueText(Records9.RecordSerializer.ReadStringAt(this.buffer,42));
						int ll=0;
						if (value.GetUnquotedValueText()!=null)
							ll=46+value.GetUnquotedValueText().Length*2;
						else
						{
							ll=46;
							if (v1!=0)
							{
								// Each block is copied together with its 8 header bytes, the first
								// 4 of which hold its length. Example: a first block with length
								// 10 at 46 copies 18 bytes, and the second block's length is then
								// read at 64.
								v1=this.CheckedLength(ll+8,System.BitConverter.ToInt32(this.buffer,ll));
								value.SetFormulaBytes(new byte[v1+8]);
								Array.Copy(this.buffer,ll,value.GetFormulaBytes(),0,value.GetFormulaBytes().Length);
								ll+=value.GetFormulaBytes().Length;
							}
							if (v2!=0)
							{
								v2=this.CheckedLength(ll+8,System.BitConverter.ToInt32(this.buffer,ll));
								value.SetValueBytes(new byte[v2+8]);
								Array.Copy(this.buffer,ll,value.GetValueBytes(),0,value.GetValueBytes().Length);
								ll+=value.GetValueBytes().Length;
							}
						}
						break;
					}
					case 465:
						this.ReadEntryList(value);
						break;
					case 467:
						this.ReadBarSettings(value);
						break;
					case 469:
						this.ReadSeriesFormat(value);
						break;
					default:
						this.skipLength=this.reader.Read7BitEncodedInt();
						this.reader.Skip(this.skipLength);
						break;
				}
			}
			this.reader.Skip(1);
		}

		/// <summary>
		/// The kind comes from the int at 0. In byte 4, bit 1 set hides the value and bit 2 set
		/// reverses the order. The list is attached to the value before its children are read. Each
		/// 471 child adds a CellData, and 466 ends the list.
		/// </summary>
		private void ReadEntryList(App.Spreadsheet2.CellValue value)
		{
			cfn.EntryList2 entries=new cfn.EntryList2(value);
			this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
			int cellID=System.BitConverter.ToInt32(this.buffer,0);
			entries.SetKind(atu.Codec.ToScope(cellID));
			if ((this.buffer[4]&0x02)==0)
				entries.SetShowValue(true);
			else
				entries.SetShowValue(false);
			if ((this.buffer[4]&0x04)!=0)
				entries.SetReversed(true);
			value.SetValidations(entries);
			while(true)
			{
				this.recordType=this.reader.ReadCompactInt();
				if (this.recordType==466)
					break;
				if (this.recordType==471)
				{
					App.Charting.Data.CellData data=this.ReadCellData(value);
					entries.GetEntries().Add(data);
				}
				else
				{
					this.skipLength=this.reader.Read7BitEncodedInt();
					this.reader.Skip(this.skipLength);
				}
			}
			this.reader.Skip(1);
		}

		/// <summary>
		/// The kind is the int at 0 and the number is the double at 4. The enabled flag is set from
		/// byte 16 only when byte 12 is 1; otherwise it is left as it is. A positive length at 20
		/// triggers copying every byte from 24 to the end of the payload, because the length value
		/// itself does not size the copy.
		/// </summary>
		private App.Charting.Data.CellData ReadCellData(App.Spreadsheet2.CellValue value)
		{
			App.Charting.Data.CellData data=new App.Charting.Data.CellData(value);
			this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
			int kind=System.BitConverter.ToInt32(this.buffer,0);
			data.SetKind(atu.Codec.ToValueObjectKind(kind));
			double number=System.BitConverter.ToDouble(this.buffer,4);
			data.SetNumber(number);
			if (this.buffer[12]==1)
			{
				if (this.buffer[16]==1)
					data.SetEnabled(true);
				else
					data.SetEnabled(false);
			}
			int length=System.BitConverter.ToInt32(this.buffer,20);
			if (length>0)
			{
				data.SetBytes(new byte[this.buffer.Length-24]);
				Array.Copy(this.buffer,24,data.GetBytes(),0,data.GetBytes().Length);
			}
			return data;
		}

		/// <summary>
		/// Bytes 0 and 1 are the minimum and maximum length, and byte 2 equal to 1 shows the value.
		/// Child 564 sets the fill color. The first 471 child fills klp, and each later one
		/// overwrites klq. The settings are attached to the value only after end record 468.
		/// </summary>
		private void ReadBarSettings(App.Spreadsheet2.CellValue value)
		{
			awh.BarSettings bar=new awh.BarSettings(this.workbook,value);
			this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
			bar.SetMinLength(this.buffer[0]);
			bar.SetMaxLength(this.buffer[1]);
			bar.SetValueShown(this.buffer[2]==1);
			while(true)
			{
				this.recordType=this.reader.ReadCompactInt();
				if (this.recordType==468)
					break;
				switch(this.recordType)
				{
					case 564:
					{
						bool unsupported=false;
						this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
						bar.SetFillColor(Records12.RecordParser.ReadNumericValue(this.buffer,0,out unsupported));
						break;
					}
					case 471:
					{
						App.Charting.Data.CellData data=this.ReadCellData(value);
						if (bar.klp==null)
							bar.klp=data;
						else
							bar.klq=data;
						break;
					}
					default:
						this.skipLength=this.reader.Read7BitEncodedInt();
						this.reader.Skip(this.skipLength);
						break;
				}
			}
			this.reader.Skip(1);
			value.SetChartData(bar);
		}

		/// <summary>
		/// Collects CellData children (471) and colors (564) in stream order until 470. Two items
		/// give primary and source cells with low and high colors. Three items add a percent cell
		/// and a mid color. Colors pair with items by position. Any other count leaves the format's
		/// cells and colors unset, but the format is still bound to the value.
		/// </summary>
		private void ReadSeriesFormat(App.Spreadsheet2.CellValue value)
		{
			App.Charting.Styles.SeriesFormat format=new App.Charting.Styles.SeriesFormat(this.workbook,value);
			ti.ThresholdList items=new ti.ThresholdList(value);
			System.Collections.ArrayList colors=new System.Collections.ArrayList(3);
			this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
			while(true)
			{
				this.recordType=this.reader.ReadCompactInt();
				if (this.recordType==470)
					break;
				switch(this.recordType)
				{
					case 471:
					{
						App.Charting.Data.CellData data=this.ReadCellData(value);
						items.Add(data);
						break;
					}
					case 564:
					{
						bool unsupported=false;
						this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
						Fills.ColorChoice color=Records12.RecordParser.ReadNumericValue(this.buffer,0,out unsupported);
						colors.Add(color);
						break;
					}
					default:
						this.skipLength=this.reader.Read7BitEncodedInt();
						this.reader.Skip(this.skipLength);
						break;
				}
			}
			this.reader.Skip(1);
			if (items.Count==2)
			{
				format.primaryCell=items.GetItem(0);
				format.sourceCell=items.GetItem(1);
				format.colorLow=(Fills.ColorChoice) colors[0];
				format.SetHighStore((Fills.ColorChoice) colors[1]);
			}
			else if (items.Count==3)
			{
				format.primaryCell=items.GetItem(0);
				format.percentCell=items.GetItem(1);
				format.sourceCell=items.GetItem(2);
				format.SetLowStore((Fills.ColorChoice) colors[0]);
				format.SetMidStore((Fills.ColorChoice) colors[1]);
				format.SetHighStore((Fills.ColorChoice) colors[2]);
			}
			value.SetDataBinding(format);
		}

		/// <summary>
		/// Reads a group whose 64 children each become a byp.CellValue appended to the sheet's
		/// range group list. Record 574 ends the group, and one trailer byte is then skipped.
		/// </summary>
		private void ReadCellValues()
		{
			this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
			Ranges3.RangeGroupList groups=this.sheet.PageBreaksList();
			while(true)
			{
				this.recordType=this.reader.ReadCompactInt();
				if (this.recordType==64)
				{
					this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
					byp.CellValue item=new byp.CellValue(groups);
					groups.AppendGroupWithAreas(item);
					// In byte 0, the low 4 bits choose the data type, and values 8 to 15 leave it
					// unset. Bits 4 to 6 choose the format mode, and only 0, 0x10 and 0x20 are
					// mapped.
					switch(this.buffer[0]&0xf)
					{
						case 0:
							item.DataType(bph.DataType.AnyValue);
							break;
						case 1:
							item.DataType(bph.DataType.WholeNumber);
							break;
						case 2:
							item.DataType(bph.DataType.Decimal);
							break;
						case 3:
							item.DataType(bph.DataType.List);
							break;
						case 4:
							item.DataType(bph.DataType.Date);
							break;
						case 5:
							item.DataType(bph.DataType.Time);
							break;
						case 6:
							item.DataType(bph.DataType.TextLength);
							break;
						case 7:
							item.DataType(bph.DataType.Custom);
							break;
					}
					switch(this.buffer[0]&0x70)
					{
						case 0x20:
							item.Format(ta.CalcMode.Information);
							break;
						case 0x10:
							item.Format(ta.CalcMode.Warning);
							break;
						case 0x0:
							item.Format(ta.CalcMode.Stop);
							break;
					}
					// Byte 1 bit 0 sets IsWrapped, and bit 1 when set makes the item not editable.
					int columnFreezed=this.buffer[1]&0x01;
					if (columnFreezed!=0) 
						item.IsWrapped(true);
					else 
						item.IsWrapped(false);
					int rowFreezed=this.buffer[1]&0x02;
					if (rowFreezed==0)
						item.IsEditable(true);
					else 
						item.IsEditable(false);
					// The style code has 8 bits. Its low part is the top 6 bits of byte 1, and its
					// high part is the low 2 bits of byte 2. Example: byte 1 = 0x04 with byte 2 =
					// 0 gives 1 (On). Byte 1 = 0x0C gives 3, which falls to NoControl. Codes 4 to
					// 10 leave the style untouched.
					switch((((this.buffer[2] & 0x3)<<6)+((this.buffer[1]&0xFC)>>2)))
					{
						case 0:
							item.Style(beq.CellStyle.NoControl);
							break;
						case 0x1:
							item.Style(beq.CellStyle.On);
							break;
						case 0x2:
							item.Style(beq.CellStyle.Off);
							break;
						case 0x4:
						case 0x5:
						case 0x6:
						case 0x7:
						case 0x8:
						case 0x9:
						case 0xa:
							break;
						default:
							item.Style(beq.CellStyle.NoControl);
							break;
					}
					// Byte 2 bit 2 sets visibility, bit 3 sets locking, and the high nibble sets
					// the comparison operator. Nibbles 8 to 15 leave the operator unset.
					if ((this.buffer[2]&0x4)==0)
						item.IsVisible(false);
					else
						item.IsVisible(true);
					if ((this.buffer[2]&0x8)==0)
						item.IsLocked(false);
					else
						item.IsLocked(true);
					switch(this.buffer[2]&0xf0)
					{
						case 0x00:
							item.Alignment(mt.DataType.Between);
							break;
						case 0x10:
							item.Alignment(mt.DataType.NotBetween);
							break;
						case 0x20:
							item.Alignment(mt.DataType.Equal);
							break;
						case 0x30:
							item.Alignment(mt.DataType.NotEqual);
							break;
						case 0x40:
							item.Alignment(mt.DataType.GreaterThan);
							break;
						case 0x50:
							item.Alignment(mt.DataType.LessThan);
							break;
						case 0x60:
							item.Alignment(mt.DataType.GreaterOrEqual);
							break;
						case 0x70:
							item.Alignment(mt.DataType.LessOrEqual);
							break;
					}
					// The range count is at 4. Each range takes 16 bytes from offset 8: row start,
					// row end, column start, column end. Four prefixed strings follow.
					int n=System.BitConverter.ToInt32(this.buffer,4);
					int i=8;
					for(int j=0;j<n;j++)
					{
						Geometry3.Extent r=new Geometry3.Extent();
						r.RowStart=System.BitConverter.ToInt32(this.buffer,i);
						r.RowEnd=System.BitConverter.ToInt32(this.buffer,i+4);
						r.ColumnStart=System.BitConverter.ToInt32(this.buffer,i+8);
						r.ColumnEnd=System.BitConverter.ToInt32(this.buffer,i+12);
						item.Ranges().Add(r);
						i+=16;
					}
					item.Caption(Records9.RecordSerializer.ReadPrefixedString(this.buffer,ref i));
					item.Unit(Records9.RecordSerializer.ReadPrefixedString(this.buffer,ref i));
					item.Comment(Records9.RecordSerializer.ReadPrefixedString(this.buffer,ref i));
					item.Formula(Records9.RecordSerializer.ReadPrefixedString(this.buffer,ref i));

					// Two byte blocks follow, each a 4-byte length and then data, with 4 extra
					// bytes after the first block passed over. CheckedLength makes sure each block
					// fits in the buffer before the array is allocated.
					int _n=System.BitConverter.ToInt32(this.buffer,i);
					item.DisplayBytes(new byte[this.CheckedLength(i+4,_n)]);
					i+=4;
					Array.Copy(this.buffer,i,item.DisplayBytes(),0,_n);
					i+=_n+4;
					_n=System.BitConverter.ToInt32(this.buffer,i);
					item.ResultBytes(new byte[this.CheckedLength(i+4,_n)]);
					i+=4;
					Array.Copy(this.buffer,i,item.ResultBytes(),0,_n);
					// Finds the range with the smallest start row, which anchors the text
					// formatting. The scan runs backwards with a strict comparison, so among ties
					// the later range in the list wins. With no ranges, or all starting at 1048575
					// or beyond, the anchor stays at row 1048575, column 0.
					int minRow=1048575;
					int minId=0;
					//get the style of minimum row
					for(int j=item.Ranges().Count-1;j>=0;j--)
					{
						Geometry3.Extent blk=(Geometry3.Extent) item.Ranges()[j];
						if (blk.RowStart<minRow)
						{
							minRow=blk.RowStart;
							minId=blk.ColumnStart;
						}
					}
					string s=byp.CellValue.FormatText(this.workbook.Worksheets(),item.DisplayBytes(),0,item.DataType(),minRow,minId);
					string h=byp.CellValue.FormatText(this.workbook.Worksheets(),item.ResultBytes(),0,item.DataType(),minRow,minId);
					item.SetDisplayText(s);
					item.SetResultText(h);
					continue;
				}
				if (this.recordType==574)
					break;
				this.skipLength=this.reader.Read7BitEncodedInt();
				this.reader.Skip(this.skipLength);
			}
			this.reader.Skip(1);
		}

		/// <summary>
		/// Writes into the same list as ReadCellValues. Each 1053 child holds ranges, optional byte
		/// blocks and then flags. Record 1154 ends the group.
		/// </summary>
		private void ReadCellValueGroups()
		{
			this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
			Ranges3.RangeGroupList groups=this.sheet.PageBreaksList();
			while(true)
			{
				this.recordType=this.reader.ReadCompactInt();
				if (this.recordType==1053)
				{
					this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
					byp.CellValue item=new byp.CellValue(groups);
					groups.AppendGroupWithAreas(item);
					byte bl=this.buffer[0];
					// Byte 0 bit 2 says whether the two byte blocks are present. The range count
					// is at 12 and ranges start at 16, so with 2 ranges the next field starts at
					// 48.
					bool par=((bl&0x4)!=0);
					int cd=System.BitConverter.ToInt32(this.buffer,12);
					int i=16;
					if (cd>0)
						for(int j=0;j<cd;j++)
						{
							Geometry3.Extent r=new Geometry3.Extent();
							r.RowStart=System.BitConverter.ToInt32(this.buffer,i);
							r.RowEnd=System.BitConverter.ToInt32(this.buffer,i+4);
							r.ColumnStart=System.BitConverter.ToInt32(this.buffer,i+8);
							r.ColumnEnd=System.BitConverter.ToInt32(this.buffer,i+12);
							item.Ranges().Add(r);
							i+=16;
						}
					if (par)
					{
						// Eight bytes are skipped, then come both lengths, then both data blocks
						// back to back. The first check uses the position after both lengths, and
						// the second the position after the first block, so each copy stays in
						// range.
						i+=4;
						i+=4;
						int n=System.BitConverter.ToInt32(this.buffer,i);
						item.DisplayBytes(new byte[this.CheckedLength(i+8,n)]);
						i+=4;

						int n2=System.BitConverter.ToInt32(this.buffer,i);
						item.ResultBytes(new byte[this.CheckedLength(i+4+n,n2)]);
						i+=4;
						Array.Copy(this.buffer,i,item.DisplayBytes(),0,n);
						i+=n;
						Array.Copy(this.buffer,i,item.ResultBytes(),0,n2);
						i+=n2;
						int minRow=1048575;
						int minId=0;
						for(int j=item.Ranges().Count-1;j>=0;j--)
						{
							Geometry3.Extent blk=(Geometry3.Extent) item.Ranges()[j];
							if (blk.RowStart<minRow)
							{
								minRow=blk.RowStart;
								minId=blk.ColumnStart;
							}
						}
						string s=byp.CellValue.FormatText(this.workbook.Worksheets(),item.DisplayBytes(),0,item.DataType(),minRow,minId);
						string h=byp.CellValue.FormatText(this.workbook.Worksheets(),item.ResultBytes(),0,item.DataType(),minRow,minId);
						item.SetDisplayText(s);
						item.SetResultText(h);
					}
					// The flags follow the ranges, or the blocks when present. ReadCellValueFlags
					// reads them from the still-current buffer.
					this.ReadCellValueFlags(i,item);
					continue;
				}
				if (this.recordType==1154)
					break;
				this.skipLength=this.reader.Read7BitEncodedInt();
				this.reader.Skip(this.skipLength);
			}
			this.reader.Skip(1);
		}

		/// <summary>
		/// Applies the same flag layout as bytes 0 to 2 in ReadCellValues, counted from offset. The
		/// first byte holds data type and format mode. The second holds wrap, editable and the low
		/// style bits. The third holds the high style bits, visibility, locking and operator. It
		/// reads this.buffer, so it must run before any other record is read.
		/// </summary>
		private void ReadCellValueFlags(int offset,byp.CellValue item)
		{
			switch(this.buffer[offset]&0xf)
			{
				case 0:
					item.DataType(bph.DataType.AnyValue);
					break;
				case 1:
					item.DataType(bph.DataType.WholeNumber);
					break;
				case 2:
					item.DataType(bph.DataType.Decimal);
					break;
				case 3:
					item.DataType(bph.DataType.List);
					break;
				case 4:
					item.DataType(bph.DataType.Date);
					break;
				case 5:
					item.DataType(bph.DataType.Time);
					break;
				case 6:
					item.DataType(bph.DataType.TextLength);
					break;
				case 7:
					item.DataType(bph.DataType.Custom);
					break;
			}
			switch(this.buffer[offset]&0x70)
			{
				case 0x20:
					item.Format(ta.CalcMode.Information);
					break;
				case 0x10:
					item.Format(ta.CalcMode.Warning);
					break;
				case 0x0:
					item.Format(ta.CalcMode.Stop);
					break;
			}
			int bl=this.buffer[offset+1]&0x01;
			if (bl!=0) 
				item.IsWrapped(true);
			else 
				item.IsWrapped(false);
			bl=this.buffer[offset+1]&0x02;
			if (bl==0)
				item.IsEditable(true);
			else 
				item.IsEditable(false);
			// Example: a byte of 0x08 at offset+1 with 0x00 at offset+2 gives style code 2 (Off).
			switch((((this.buffer[offset+2] & 0x3)<<6)+((this.buffer[offset+1]&0xFC)>>2)))
			{
				case 0:
					item.Style(beq.CellStyle.NoControl);
					break;
				case 0x1:
					item.Style(beq.CellStyle.On);
					break;
				case 0x2:
					item.Style(beq.CellStyle.Off);
					break;
				case 0x4:
				case 0x5:
				case 0x6:
				case 0x7:
				case 0x8:
				case 0x9:
				case 0xa:
					break;
				default:
					item.Style(beq.CellStyle.NoControl);
					break;
			}
			if ((this.buffer[offset+2]&0x4)==0)
				item.IsVisible(false);
			else
				item.IsVisible(true);
			if ((this.buffer[offset+2]&0x8)==0)
				item.IsLocked(false);
			else
				item.IsLocked(true);
			switch(this.buffer[offset+2]&0xf0)
			{
				case 0x00:
					item.Alignment(mt.DataType.Between);
					break;
				case 0x10:
					item.Alignment(mt.DataType.NotBetween);
					break;
				case 0x20:
					item.Alignment(mt.DataType.Equal);
					break;
				case 0x30:
					item.Alignment(mt.DataType.NotEqual);
					break;
				case 0x40:
					item.Alignment(mt.DataType.GreaterThan);
					break;
				case 0x50:
					item.Alignment(mt.DataType.LessThan);
					break;
				case 0x60:
					item.Alignment(mt.DataType.GreaterOrEqual);
					break;
				case 0x70:
					item.Alignment(mt.DataType.LessOrEqual);
					break;
			}
		}

		/// <summary>
		/// Byte 0 is stored as flag bits, and six prefixed strings start at offset 2. Their order
		/// is header, footer, first-page header, first-page footer, even-page footer and even-page
		/// header. Null or empty strings leave that part untouched. Each non-empty string is split
		/// into segments, and a null segment keeps that section's current value.
		/// </summary>
		private void ReadHeaderFooter()
		{
			this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
			App.Printing.PageSetup setup=this.sheet.ActiveRows();
			setup.SetFlagBits(this.buffer[0]);
			int i=2;
			string s=Records9.RecordSerializer.ReadPrefixedString(this.buffer,ref i);
			if (s!=null && s!="")
			{
				string[] all=App.Formulas4.FormulaTools.SplitTemplateSegments(s);
				for(int j=0;j<all.Length;j++)
					if (all[j]!=null)
						setup.SetHeaderSection(j,all[j]);
			}
			s=Records9.RecordSerializer.ReadPrefixedString(this.buffer,ref i);
			if (s!=null && s!="")
			{
				string[] all=App.Formulas4.FormulaTools.SplitTemplateSegments(s);
				for(int j=0;j<all.Length;j++)
					if (all[j]!=null)
						setup.SetFooterSection(j,all[j]);
			}
			s=Records9.RecordSerializer.ReadPrefixedString(this.buffer,ref i);
			if (s!=null && s!="")
			{
				string[] all=App.Formulas4.FormulaTools.SplitTemplateSegments(s);
				for(int j=0;j<all.Length;j++)
					if (all[j]!=null)
						setup.SetFirstPageHeaderSection(j,all[j]);
			}
			s=Records9.RecordSerializer.ReadPrefixedString(this.buffer,ref i);
			if (s!=null && s!="")
			{
				string[] all=App.Formulas4.FormulaTools.SplitTemplateSegments(s);
				for(int j=0;j<all.Length;j++)
					if (all[j]!=null)
						setup.SetFirstPageFooterSection(j,all[j]);
			}
			s=Records9.RecordSerializer.ReadPrefixedString(this.buffer,ref i);
			if (s!=null && s!="")
			{
				string[] all=App.Formulas4.FormulaTools.SplitTemplateSegments(s);
				for(int j=0;j<all.Length;j++)
					if (all[j]!=null)
						setup.SetEvenPageFooterSection(j,all[j]);
			}
			s=Records9.RecordSerializer.ReadPrefixedString(this.buffer,ref i);
			if (s!=null && s!="")
			{
				string[] all=App.Formulas4.FormulaTools.SplitTemplateSegments(s);
				for(int j=0;j<all.Length;j++)
					if (all[j]!=null)
						setup.SetEvenPageHeaderSection(j,all[j]);
			}
		}

		/// <summary>
		/// A 16-byte rect at 0 is followed by three prefixed strings. When the title is empty and
		/// the first string is a key in book.mxe, the title comes from that entry's Location. The
		/// range is added by top-left cell and size, so rows 3 to 5 in one column give height 3 and
		/// width 1. A non-empty third string becomes the screen tip.
		/// </summary>
		private void ReadHyperlink()
		{
			this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);

			Geometry3.Extent ra=Records9.RecordSerializer.ReadRect(this.buffer,0);
			int i=16;
			string shapeStr=Records9.RecordSerializer.ReadPrefixedString(this.buffer,ref i);
			string title=Records9.RecordSerializer.ReadPrefixedString(this.buffer,ref i);
			string imageFile=Records9.RecordSerializer.ReadPrefixedString(this.buffer,ref i);
			if (shapeStr!=null)
			{
				System.Collections.Hashtable h=this.book.mxe;
				if (h!=null && h.ContainsKey(shapeStr))
				{
					App.Data.ConnectionSettings shape=(App.Data.ConnectionSettings) h[shapeStr];
					if (title==null ||title=="")
						title=shape.Location;
				}
			}
			int id=this.sheet.PageBreakSource().AddTextRange(ra.RowStart,ra.ColumnStart,ra.RowEnd-ra.RowStart+1,ra.ColumnEnd-ra.ColumnStart+1,title);
			Links.HyperlinkModel link=this.sheet.PageBreakSource().GetRangeAt(id);
			if (imageFile!=null && imageFile.Length!=0) 
				link.ScreenTip=imageFile;
		}

		/// <summary>
		/// Byte 32 bit 2 set suppresses paper size, scale or fit values, resolution and color mode.
		/// fitToPage chooses the fit-to-pages values at 24 and 28 over the scale at 4.
		/// </summary>
		internal void ReadTrackSettings()
		{
			this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
			App.Printing.PageSetup setup=this.sheet.ActiveRows();
			if ((this.buffer[32]&0x04)==0)
			{
				setup.SetPaperSize((cja.PaperSize) System.BitConverter.ToInt32(this.buffer,0));
				if (this.fitToPage)
				{
					setup.SetFitToPagesWide(System.BitConverter.ToInt32(this.buffer,24));
					setup.SetFitToPagesTall(System.BitConverter.ToInt32(this.buffer,28));
				}
				else
					setup.SetScale(System.BitConverter.ToInt32(this.buffer,4));
				setup.SetHorizontalDpiRaw(System.BitConverter.ToInt32(this.buffer,8));
				setup.SetVerticalDpiRaw(System.BitConverter.ToInt32(this.buffer,12));
				// Bit 6 set leaves the color mode as it is; otherwise bit 1 picks monochrome.
				if ((this.buffer[32]&0x40)==0)
					setup.SetColorMode((this.buffer[32]&0x2)!=0 ? ki.ColorMode.Monochrome : ki.ColorMode.Color);
			}
			if ((this.buffer[32]&0x80)!=0)
			{
				setup.SetFirstPageNumber(System.BitConverter.ToInt32(this.buffer,20));
				setup.SetUseFirstPageNumber(false);
			}
			setup.SetOrientation((this.buffer[32]&0x01)==0 ? cpu.AccessLevel.Portrait : cpu.AccessLevel.Landscape);
			setup.SetPrintGridlines(!((this.buffer[32]&0x08)==0));
			setup.SetPrintDraft(!((this.buffer[32]&0x10)==0));
			// Byte 32 bit 5 and byte 33 bit 0 both set comment printing. The second is checked
			// later, so it wins when both are set.
			if ((this.buffer[32]&0x20)!=0) 
				setup.SetPrintComments(qg.FontStyleKind.AsDisplayed);
			if ((this.buffer[33]&0x01)!=0) 
				setup.SetPrintComments(qg.FontStyleKind.AtEnd);
			// Bits 1 and 2 of byte 33 give the page order. For example, 0x04 yields 2, which is
			// OverThenDown.
			switch ((this.buffer[33] & 0x6) >> 1)
			{
				case 0:
					setup.SetPageOrder(rv.LineStyle.Default);
					break;
				case 1:
					setup.SetPageOrder(rv.LineStyle.DownThenOver);
					break;
				case 2:
					setup.SetPageOrder(rv.LineStyle.OverThenDown);
					break;
				case 3:
					setup.SetPageOrder(rv.LineStyle.Custom);
					break;
			}
		}

		/// <summary>
		/// Bits 0 to 2 of byte 0 set black-and-white, headings and horizontal centering. Vertical
		/// centering needs both bits 3 and 4, so 0x08 alone leaves it false.
		/// </summary>
		internal void ReadTrackFlags()
		{
			this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
			App.Printing.PageSetup setup=this.sheet.ActiveRows();
			if ((this.buffer[0]&0x1)==0) 
				setup.SetPrintBlackAndWhite(false);
			else
				setup.SetPrintBlackAndWhite(true);
			if ((this.buffer[0]&0x2)==0) 
				setup.SetPrintRowColHeadings(false);
			else
				setup.SetPrintRowColHeadings(true);
			if ((this.buffer[0]&0x4)==0) 
				setup.SetCenterHorizontally(false);
			else
				setup.SetCenterHorizontally(true);
			setup.SetCenterVertically(((this.buffer[0]&0x18)==0x18));
		}

		/// <summary>
		/// Six consecutive 8-byte doubles, each in inches: left, right, top, bottom, header and
		/// footer margins.
		/// </summary>
		internal void ReadTimingValues()
		{
			this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
			App.Printing.PageSetup setup=this.sheet.ActiveRows();
			setup.SetLeftMarginInches(System.BitConverter.ToDouble(this.buffer,0));
			setup.SetRightMarginInches(System.BitConverter.ToDouble(this.buffer,8));
			setup.SetTopMarginInches(System.BitConverter.ToDouble(this.buffer,16));
			setup.SetBottomMarginInches(System.BitConverter.ToDouble(this.buffer,24));
			setup.SetHeaderMarginInches(System.BitConverter.ToDouble(this.buffer,32));
			setup.SetFooterMarginInches(System.BitConverter.ToDouble(this.buffer,40));
		}

		/// <summary>
		/// The count is at 0. Up to that many child records of type 176 follow, each a rect at 0
		/// added to the merged region list. A child of any other type ends the reading at once.
		/// </summary>
		internal void ReadPartNames()
		{
			this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
			int n=System.BitConverter.ToInt32(this.buffer,0);
			App.Ranges2.RegionList regions=this.sheet.SheetData().GetMergedRegions();
			for(int i=0;i<n;i++)
			{
				this.recordType=this.reader.ReadCompactInt();
				if (this.recordType!=176)
					return;
				this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
				regions.AddRegion(Records9.RecordSerializer.ReadRect(this.buffer,0));
			}
		}

		/// <summary>
		/// A 16-bit password hash sits at 0, then one flag per 4-byte slot from offset 2. The first
		/// flag is inverted: 0 allows content editing. Every later flag allows its action when
		/// equal to 1.
		/// </summary>
		private void ReadProtection()
		{
			this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);

			qd.ClassSettings settings=this.sheet.EnsureProtection();

			settings.SetPasswordHash(System.BitConverter.ToUInt16(this.buffer,0));
			settings.SetEditingContentAllowed(this.buffer[2]==0);
			settings.SetEditingObjectsAllowed(this.buffer[6]==1);
			settings.SetEditingScenariosAllowed(this.buffer[10]==1);
			settings.SetFormattingCellsAllowed(this.buffer[14]==1);
			settings.SetFormattingColumnsAllowed(this.buffer[18]==1);
			settings.SetFormattingRowsAllowed(this.buffer[22]==1);
			settings.SetInsertingColumnsAllowed(this.buffer[26]==1);
			settings.SetInsertingRowsAllowed(this.buffer[30]==1);
			settings.SetInsertingHyperlinksAllowed(this.buffer[34]==1);
			settings.SetDeletingColumnsAllowed(this.buffer[38]==1);
			settings.SetDeletingRowsAllowed(this.buffer[42]==1);
			settings.SetSelectingLockedCellsAllowed(this.buffer[46]==1);
			settings.SetSortingAllowed(this.buffer[50]==1);
			settings.SetFilteringAllowed(this.buffer[54]==1);
			settings.SetUsingPivotTablesAllowed(this.buffer[58]==1);
			settings.SetSelectingUnlockedCellsAllowed(this.buffer[62]==1);
		}

		/// <summary>
		/// Reads a cell block: one byte is skipped, then children are read until 146. Record 0 sets
		/// the current row. Types 1 to 11 address a cell by explicit column, with column at 0,
		/// style at 4 and value at 8. Types 12 to 18 take the cell right of the previous one, with
		/// style at 0 and value at 4. Types 426 and 427 add formula info to the most recent cell,
		/// so these need an earlier cell record.
		/// </summary>
		private void ReadCells()
		{
			this.reader.Skip(1);
			int row=0;
			int pos=0;
			Evaluation2.Cell cell=null;

			while(true)
			{
				this.recordType=this.reader.ReadCompactInt();
				if (this.recordType==146)
					break;
				switch(this.recordType)
				{
					case 0:
						row=this.ReadEventList();
						break;
					case 1:
						this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
						cell=this.CellAt(this.buffer,0,row);
						break;
					case 2:
						this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
						cell=this.CellAt(this.buffer,0,row);
						// The number is in the packed form that DecodeRkNumber expands.
						cell.SetValueKeepFormula((object) this.DecodeRkNumber(this.buffer,8));
						break;
					case 3:
						this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
						cell=this.CellAt(this.buffer,0,row);
						cell.SetValueKeepFormula(Conversion.EnumConverter.ByteErrorText(this.buffer[8]));
						break;
					case 4:
						this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
						cell=this.CellAt(this.buffer,0,row);
						if (this.buffer[8]==0)
							cell.SetValueKeepFormula(DateSystem.DateConstants.FalseValue);
						else
							cell.SetValueKeepFormula(DateSystem.DateConstants.TrueValue);
						break;
					case 5:
						this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
						cell=this.CellAt(this.buffer,0,row);
						cell.SetValueKeepFormula((object) System.BitConverter.ToDouble(this.buffer,8));
						break;
					case 6:
						this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
						cell=this.CellAt(this.buffer,0,row);
						cell.SetText(Records9.RecordSerializer.ReadStringAt(this.buffer,8));
						break;
					case 7:
						this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
						cell=this.CellAt(this.buffer,0,row);
						int index=System.BitConverter.ToInt32(this.buffer,8);
						// When the shared string index is beyond the table, the string is not set.
						// The cell has already been created with its style.
						if (index>=this.sheetData.Workbook().GetCount())
							continue;
						this.sheetData.Workbook().SetSharedString(cell,index);
						break;
					case 8:
						this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
						cell=this.CellAt(this.buffer,0,row);
						// A formula cell with a text result: a prefixed string at 8, two more
						// bytes, then formula bytes to the end. Subtracting 10+4+2*chars assumes
						// the string is a 4-byte count plus two bytes per character. For example,
						// a 60-byte payload with text "abc" leaves 40 formula bytes, copied from
						// 20.
						pos=8;
						string txtValue=Records9.RecordSerializer.ReadPrefixedString(this.buffer,ref pos);
						pos+=2;
						byte[] b=new byte[this.buffer.Length-10-4-txtValue.Length*2];
						Array.Copy(this.buffer,pos,b,0,b.Length);
						cell.SetBytesNormalized(b);
						cell.SetValueKeepFormula(txtValue);
						break;
					case 9:
						this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
						cell=this.CellAt(this.buffer,0,row);
						// A numeric formula result: a double at 8, two more bytes, then formula
						// bytes from 18.
						b=new byte[this.buffer.Length-18];
						Array.Copy(this.buffer,18,b,0,this.buffer.Length-18);
						cell.SetBytesNormalized(b);
						cell.SetValueKeepFormula((object) System.BitConverter.ToDouble(this.buffer,8));
						break;
					case 10:
						this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
						cell=this.CellAt(this.buffer,0,row);
						// Boolean and error formula results: one byte at 8, two more bytes, then
						// formula bytes from 11.
						b=new byte[this.buffer.Length-11];
						Array.Copy(this.buffer,11,b,0,this.buffer.Length-11);
						cell.SetBytesNormalized(b);
						if (this.buffer[8]==1)
							cell.SetValueKeepFormula(DateSystem.DateConstants.TrueValue);
						else
							cell.SetValueKeepFormula(DateSystem.DateConstants.FalseValue);
						break;
					case 11:
						this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
						cell=this.CellAt(this.buffer,0,row);
						b=new byte[this.buffer.Length-11];
						Array.Copy(this.buffer,11,b,0,this.buffer.Length-11);
						cell.SetBytesNormalized(b);
						cell.SetValueKeepFormula(Conversion.EnumConverter.ByteErrorText(this.buffer[8]));
						break;
					case 12:
						this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
						// Compact form with no column field: the cell is placed right of the
						// previous one.
						cell=this.NextCell(this.buffer,0,cell);
						break;
					case 13:
						this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
						cell=this.NextCell(this.buffer,0,cell);
						cell.SetValueKeepFormula((object) this.DecodeRkNumber(this.buffer,4));
						break;
					case 14:
						this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
						cell=this.NextCell(this.buffer,0,cell);
						cell.SetValueKeepFormula(Conversion.EnumConverter.ByteErrorText(this.buffer[4]));
						break;
					case 15:
						this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
						cell=this.NextCell(this.buffer,0,cell);
						if (this.buffer[4]==0)
							cell.SetValueKeepFormula(DateSystem.DateConstants.FalseValue);
						else
							cell.SetValueKeepFormula(DateSystem.DateConstants.TrueValue);
						break;
					case 16:
						this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
						cell=this.NextCell(this.buffer,0,cell);
						cell.SetValueKeepFormula((object) System.BitConverter.ToDouble(this.buffer,4));
						break;
					case 17:
						this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
						cell=this.NextCell(this.buffer,0,cell);
						cell.SetText(Records9.RecordSerializer.ReadStringAt(this.buffer,4));
						break;
					case 18:
						this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
						cell=this.NextCell(this.buffer,0,cell);
						index=System.BitConverter.ToInt32(this.buffer,4);
						if (index>=this.sheetData.Workbook().GetCount())
							continue;
						this.sheetData.Workbook().SetSharedString(cell,index);
						break;
					case 426:
						this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
						// An array formula: a 16-byte rect and one byte, then the formula from 17.
						// It is attached to the current cell with the array flag set.
						Geometry3.Extent area=Records9.RecordSerializer.ReadRect(this.buffer,0);
						byte[] formula=new byte[this.buffer.Length-17];
						Array.Copy(this.buffer,17,formula,0,formula.Length);
						cell.SetFormulaInfo(new Drawing2.SurfaceBuffer(area,true,formula));
						cell.GetFormulaData().SetArrayFlag(true);
						break;
					case 427:
						this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
						// A shared formula: a rect, then the formula from 16, without the array
						// flag.
						area=Records9.RecordSerializer.ReadRect(this.buffer,0);
						formula=new byte[this.buffer.Length-16];
						Array.Copy(this.buffer,16,formula,0,formula.Length);
						cell.SetFormulaInfo(new Drawing2.SurfaceBuffer(area,false,formula));
						break;
					default:
						this.skipLength=this.reader.Read7BitEncodedInt();
						this.reader.Skip(this.skipLength);
						break;
				}
			}
			this.reader.Skip(1);
		}

		/// <summary>
		/// Returns length unchanged when that many bytes fit in the buffer from offset; otherwise
		/// throws ArgumentOutOfRangeException. Example: with a 20-byte buffer and offset 12,
		/// lengths up to 8 pass, while 9, a negative length or an offset past 20 throw.
		/// </summary>
		private int CheckedLength(int offset,int length)
		{
			if (length<0||offset<0||offset>this.buffer.Length||length>this.buffer.Length-offset)
				throw new ArgumentOutOfRangeException("length");
			return length;
		}

		/// <summary>
		/// Expands a 32-bit packed number. If bit 1 is set, the value is the integer v&gt;&gt;2, an
		/// arithmetic shift that keeps the sign. Otherwise the two low bits are cleared and the 32
		/// bits become the high half of an IEEE double whose low half is zero. Bit 0 set divides
		/// the result by 100. Examples: 403 has bits 0 and 1 set and 403&gt;&gt;2 is 100, giving
		/// 1.0; 0x3FF00000 also gives 1.0.
		/// </summary>
		private double DecodeRkNumber(byte[] data,int offset)
		{
			int v=System.BitConverter.ToInt32(data,offset);
			double t=0;
			if ((v&0x02)!=0)
				t=v>>2;
			else
			{
				int n=v-(v&3);
				byte[] b=new byte[8];
				Array.Copy(System.BitConverter.GetBytes(n),0,b,4,4);
				t=System.BitConverter.ToDouble(b,0);
			}
			if ((v&0x01)!=0)
				t/=100;
			return t;
		}

		/// <summary>
		/// Uses the previous cell's row and the next column, so previous must be non-null. The low
		/// 24 bits of the int at offset are mapped through headers.Tables to a style index.
		/// </summary>
		private Evaluation2.Cell NextCell(byte[] data,int offset,Evaluation2.Cell previous)
		{
			int style=(int) this.headers.Tables[System.BitConverter.ToInt32(data,offset)&0xffffff];
			Evaluation2.Cell cell=this.sheetData.CellStore().GetOrCreateEntry(previous.GetRow(),previous.GetColumn()+1,false,false,false);
			cell.SetStoredStyleIndex(style);
			return cell;
		}

		/// <summary>
		/// The column is the int at offset. The style reference at offset+4 keeps its low 24 bits
		/// and is mapped through headers.Tables, so 0x01000005 looks up key 5. The cell is created
		/// when missing.
		/// </summary>
		private Evaluation2.Cell CellAt(byte[] data,int offset,int row)
		{
			int column=System.BitConverter.ToInt32(data,offset);
			int style=(int) this.headers.Tables[System.BitConverter.ToInt32(data,offset+4)&0xffffff];
			Evaluation2.Cell cell=this.sheetData.CellStore().GetOrCreateEntry(row,column,false,false,false);
			cell.SetStoredStyleIndex(style);
			return cell;
		}

		/// <summary>
		/// A row record: row at 0, a 16-bit value at 8 passed to Duration, and flags in byte 11.
		/// Bits 0 to 2 are the layer index, bit 3 selected, bit 4 disabled, bit 5 set clears
		/// enabled, and bit 6 has-channel. Only when bit 6 is set is the int at 4 mapped as the
		/// channel. The row is returned so ReadCells can place the cells that follow.
		/// </summary>
		private int ReadEventList()
		{
			this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
			int row=System.BitConverter.ToInt32(this.buffer,0);
			App.Sequencing.EventList events=this.sheetData.CellStore().FindOrInsertRun(row,false,false);
			events.Duration(System.BitConverter.ToUInt16(this.buffer,8));
			events.SetLayerIndex((byte) (this.buffer[11]&0x7));
			events.IsSelected(!((this.buffer[11]&0x8)==0));
			events.SetDisabled(!((this.buffer[11]&0x10)==0));
			events.SetEnabled(!(((this.buffer[11]&0x20)>>5)==1));
			events.SetHasChannel(!((this.buffer[11]&0x40)==0));
			if (events.HasChannel())
			{
				int channel=(int) this.headers.Tables[System.BitConverter.ToInt32(this.buffer,4)];
				events.Channel(channel);
			}
			return row;
		}

		/// <summary>
		/// Columns start to end, from the ints at 0 and 4, get a width from the int at 8 and a
		/// style mapped from the int at 12. Hidden comes from byte 16 bit 0, collapsed from byte 17
		/// bit 4, and an outline value from byte 17 bits 0 to 2.
		/// </summary>
		private void ReadColumnInfo()
		{
			this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
			int start=System.BitConverter.ToInt32(this.buffer,0);
			int end=System.BitConverter.ToInt32(this.buffer,4);
			int i=System.BitConverter.ToInt32(this.buffer,8);
			int v=System.BitConverter.ToInt32(this.buffer,12);
			v=(int) this.headers.Tables[v];
			bool b=(this.buffer[16]&0x01)!=0;
			bool s=(this.buffer[17]&0x10)!=0;
			int m=this.buffer[17]&0x7;

			pk.ColumnCollection columns=this.sheet.SheetData().GetCellStore();
			for(int j=start;j<=end;j++)
			{
				buu.CellFormatBuilder info=null;
				// A range ending at 16383 or more updates only the single default column entry,
				// indexed by start, and the loop stops after that entry.
				if (end>=16383)
				{
					info=columns.EnsureDefaultColumn();
					info.SetIndex(j);
				}
				else
					info=columns.GetOrCreate(j);
				info.SetStyleIndex(v);
				int j1=this.workbook.Worksheets().GetPaddingRatio();
				this.workbook.Worksheets().CellPadding();
				// The width is the raw value minus the padding ratio, divided by 256. For example,
				// 2560 with a ratio of 0 gives 10.0.
				info.SetWidth(((double) (i-j1))/256);
				if (b) 
					info.SetHidden(true);
				info.method_4((byte)m);
				info.SetCollapsed(s);
				if (end>=16383)
					break;
			}
		}

		/// <summary>
		/// Byte 1 bit 0 sets fitToPage for the later page setup, bit 2 sets a sheet bit, and byte 2
		/// bit 0 sets sheetFlag. The color at 3 becomes the tab color only when it is supported and
		/// not automatic. The ints at 11 and 15 set the offsets unless they are -1, and the alias
		/// string starts at 19.
		/// </summary>
		private void ReadSheetProperties()
		{
			bool unsupported=false;
			this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
			this.fitToPage=(this.buffer[1]&0x1)!=0;
			this.sheet.SetBit7((this.buffer[1]&0x4)!=0);
			this.sheetFlag=(this.buffer[2]&0x1)!=0;

			Fills.ColorChoice tabColor=this.ReadNoteValue(this.buffer,3,out unsupported);
			if (!unsupported&&!tabColor.IsAutomatic())
				this.sheet.SetTabColor(tabColor.ToColor(this.workbook));
			int r=System.BitConverter.ToInt32(this.buffer,11);
			if (r!=-1)
				this.sheet.SetOffsetX(r);
			r=System.BitConverter.ToInt32(this.buffer,15);
			if (r!=-1)
				this.sheet.SetOffsetY(r);
			this.sheet.SetAlias(Records9.RecordSerializer.ReadStringAt(this.buffer,19));
		}

		/// <summary>
		/// Skips one byte, then attaches a new author list to the sheet, so it exists even with no
		/// group records. Children are read until 134: 137 holds view flags and offsets, 151 holds
		/// selection geometry, and each 152 group is appended to the list. A one-byte trailer is
		/// skipped at the end.
		/// </summary>
		private void ReadSheetView()
		{
			this.reader.Skip(1);
			Excel.Comments.Authors.AuthorList authors=new Excel.Comments.Authors.AuthorList(this.sheet);
			this.sheet.SetScenarios(authors);
			while(true)
			{
				this.recordType=this.reader.ReadCompactInt();
				if (this.recordType==134)
					break;
				switch(this.recordType)
				{
					case 137:
						this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
						this.sheet.SetBit0(!((this.buffer[0]&0x2)==0));
						this.sheet.SetBit1(!((this.buffer[0]&0x4)==0));
						this.sheet.SetBit2(!((this.buffer[0]&0x8)==0));
						this.sheet.SetBit4(!((this.buffer[0]&0x10)==0));
						this.sheet.SetBit6(!((this.buffer[0]&0x20)==0));
						this.sheet.SetBits9And10(!((this.buffer[0]&0x40)==0));
						this.sheet.SetBit7(!((this.buffer[1]&0x1)==0));
						this.sheet.SetOffsetX(System.BitConverter.ToInt32(this.buffer,6));
						this.sheet.SetOffsetY(System.BitConverter.ToInt32(this.buffer,10));
						this.sheet.SetTabColorIndexField(System.BitConverter.ToInt32(this.buffer,14));
						this.sheet.SetReferenceSize(System.BitConverter.ToInt16(this.buffer,18));
						break;
					case 151:
						this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
						App.Grid.RangeSelection selection=this.sheet.EnsureSelection();
						// Height and width are stored as doubles and truncated to int, so 12.75
						// becomes 12.
						selection.HeightValue=(int) System.BitConverter.ToDouble(this.buffer,0);
						selection.WidthValue=(int) System.BitConverter.ToDouble(this.buffer,8);
						selection.ColumnStart=System.BitConverter.ToInt32(this.buffer,16);
						selection.RowStart=System.BitConverter.ToInt32(this.buffer,20);
						selection.EdgeMode=(byte)System.BitConverter.ToInt32(this.buffer,24);
						this.sheet.SetBit3(!((this.buffer[28]&0x1)==0));
						break;
					case 152:
						this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
						bbx.GroupInfo group=new bbx.GroupInfo(System.BitConverter.ToInt32(this.buffer,0));
						group.SetActiveRow(System.BitConverter.ToInt32(this.buffer,4));
						group.SetActiveColumn(System.BitConverter.ToInt32(this.buffer,8));
						group.SetActiveAreaIndex(System.BitConverter.ToInt32(this.buffer,12));
						group.SetAreas(Records9.RecordSerializer.ReadRectList(this.buffer,16));
						authors.Add(group);
						break;
					default:
						this.skipLength=this.reader.Read7BitEncodedInt();
						this.reader.Skip(this.skipLength);
						break;
				}
			}
			this.reader.Skip(1);
		}

		/// <summary>
		/// The 16-bit value at 4 becomes a default column width unless it is 8. It is multiplied by
		/// 8 to get pixels and then turned into a width. For example, 10 gives 80 pixels and
		/// (80-5)/7 ≈ 10.71, while 1 gives 8 pixels and 8/12 ≈ 0.67.
		/// </summary>
		private void ReadDefaultSizes()
		{
			this.buffer=this.loader.ReadLengthPrefixedBytes(this.reader);
			ushort width=System.BitConverter.ToUInt16(this.buffer,4);
			if (width!=8)
			{
				int pixels=width*8;
				double w=0;
				if (pixels>=12)
					w=(pixels-5)/7.0;
				else
					w=pixels/12.0;
				this.sheet.SheetData().ApplyColumnWidth(w);
			}
			// The standard width comes from the workbook's character width and padding, not from
			// the record. Eight character widths plus padding are integer-divided by 8, then one
			// is added and the result is multiplied by 8. Padding is then removed and the result
			// divided by the character width. With width 7 and padding 5: (56+5)/8 = 7, plus 1 is
			// 8, times 8 is 64, and (64-5)/7 ≈ 8.43.
			int cc=((this.workbook.Worksheets().GetCharWidth()*8+this.workbook.Worksheets().CellPadding())/8+1)*8;
			double zoom_level=((double) cc-(double) this.workbook.Worksheets().CellPadding())/this.workbook.Worksheets().GetCharWidth();
			this.sheet.SheetData().GetCellStore().SetStandardWidth(zoom_level);
			// The row height is the 16-bit value at 6, forced to 0 when byte 8 bit 1 is set. Bytes
			// 10 and 11 give the column and row outline maxima.
			int i1=System.BitConverter.ToUInt16(this.buffer,6);
			if ((this.buffer[8]&0x02)!=0)
				i1=0;
			this.sheet.SheetData().DefaultRowHeight=i1;
			this.sheet.SheetData().SetColumnOutlineMax(this.buffer[10]);
			this.sheet.SheetData().SetRowOutlineMax(this.buffer[11]);
		}

		/// <summary>
		/// Reads a color descriptor whose first byte picks the kind. Kinds 0 and 3 give an opaque
		/// color with no value. Kind 1 gives a palette entry for index bytes below 64. Kind 2 gives
		/// an RGB value from bytes offset+4 to offset+6, combined as R&lt;&lt;16|G&lt;&lt;8|B, so
		/// 0x12, 0x34, 0x56 gives 0x123456. Any other kind sets unsupported and returns opaque,
		/// while a palette index of 64 or more returns opaque without setting unsupported.
		/// </summary>
		internal Fills.ColorChoice ReadNoteValue(byte[] data,int offset,out bool unsupported)
		{
			Fills.ColorChoice color;
			ahc.ValueKind ft=ahc.ValueKind.Rgb;
			unsupported=false;
			color=new Fills.ColorChoice(false);
			switch(data[offset])
			{
				case 0x0:
					color.SetOpaque(true);
					break;
				case 0x1:
					if (data[offset+1]<64)
					{
						color.SetColor(ft,this.workbook.Worksheets().GetPalette().GetArgbAt(data[offset+1]));
					}
					else
						color.SetOpaque(true);
					break;
				case 0x2:
					offset+=4;
					color.SetColor(ft,(data[offset]<<16)+(data[offset+1]<<8)+data[offset+2]);
					break;
				case 0x3:
					color.SetOpaque(true);
					break;
				default:
					unsupported=true;
					color.SetOpaque(true);
					break;
			}
			return color;
		}
	}
}
