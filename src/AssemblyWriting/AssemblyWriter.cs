/*
 * Serializes the active sheet of a ReportExporter, along with workbook-level lookups from a
 * SiteBuilder, into an in-memory packet stream and saves it through
 * PackageExporter.WriteMemoryStream. SaveWithOwner must set the owner before WriteSheet runs,
 * because nearly every section reads the active sheet or the owner's stores. WriteSheet calls the
 * section writers in a fixed order between an opening and a closing packet. Most sections share
 * one shape: an opening packet, sometimes carrying a count, then one packet per element, then a
 * closing packet. FeatureFlags turn sections on or off, some when a flag is set and others when it
 * is clear.
 */
namespace AssemblyWriting
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Collections;
	using System.IO;
	using App.Charting.Data;
	using App.Charting.Styles;
	using App.Dates;
	using App.Printing;
	using App.Ranges2;
	using App.Sequencing;
	using BarSettings = awh.BarSettings;
	using EntryList2 = cfn.EntryList2;
	using RectanglePacket = Colors2.RectanglePacket;
	using Blobs;
	using bpa;
	using CellFormatting;
	using CellStyleRules;
	using atb;
	using ChatPackets;
	using Clipping;
	using buu;
	using Columns;
	using ColumnCollection = pk.ColumnCollection;
	using Config2;
	using Constants;
	using CountPackets;
	using CountPayloads;
	using Criteria;
	using CriteriaLists;
	using Cultures;
	using DateFilters;
	using DoublePackets;
	using Encoders;
	using EntryLists;
	using Evaluation2;
	using Excel.Comments.Authors;
	using Export10;
	using FlaggedPayloads;
	using FlagsPackets;
	using Geometry3;
	using Grid.Filters;
	using GroupInfo = bbx.GroupInfo;
	using Groups;
	using GuidPayloads;
	using GuildPackets;
	using Handshake2;
	using ItemInfoPackets;
	using ItemKind = aem.ItemKind;
	using Kinds;
	using ListPayloads;
	using LocalWriting;
	using LoginPackets;
	using LookupFlagPackets;
	using LookupPackets;
	using LookupPayloads;
	using Manifests;
	using MaskPayloads;
	using Metadata2;
	using Metadata7;
	using ModeBytes;
	using Models2;
	using NameTags;
	using NameWriting;
	using Naming2;
	using Options;
	using Options2;
	using RecordPackets;
	using Records;
	using Records11;
	using Reporting.Export;
	using Reporting.Headers;
	using Reporting.Keys;
	using Reporting.Page;
	using Reporting.Records;
	using Reporting.Values;
	using ResourceSync;
	using ResourceWriting;
	using ScopeSelectors;
	using Signatures;
	using SkillPackets;
	using Spreadsheet.Sorting2;
	using Spreadsheet2;
	using Spreadsheet3;
	using Spreadsheet5;
	using StringListPackets;
	using StructPayloads;
	using TextPackets;
	using TimestampPackets;
	using Titles;
	using TypeRefs;
	using ValueFilters;
	using ValuePackets;
	using VectorPackets;
	using Web.Build;
	using WriteOptions = kq.WriteOptions;

	/// <summary>
	/// Holds one MemoryStream for one save; builder supplies the Lookup table that the row, column
	/// and cell writers share.
	/// </summary>
	internal class AssemblyWriter
	{
		private SiteBuilder builder;

		private Workbook2 workbook;

		private MemoryStream stream;

		private PackageExporter exporter;

		private ReportExporter owner;

		/// <summary>
		/// workbook is read from builder.project here, so the builder must already have its project
		/// assigned.
		/// </summary>
		internal AssemblyWriter(PackageExporter exporter, SiteBuilder builder)
		{
			this.builder = builder;
			this.exporter = exporter;
			this.workbook = builder.project;
			this.stream = new MemoryStream();
		}

		/// <summary>
		/// The owner field is set first because WriteSheet and every section writer dereference it.
		/// Afterwards the stream is closed and cleared, so a second call on the same instance has
		/// no stream to write into.
		/// </summary>
		internal void SaveWithOwner(ReportExporter owner, string path, WriteOptions options)
		{
			this.owner = owner;
			this.WriteSheet();
			PackageExporter.WriteMemoryStream(path, this.stream, options);
			this.stream.Close();
			this.stream = null;
		}

		private void WriteSheet()
		{
			// When flag 18636 is set, the whole sheet is omitted, including its opening and
			// closing packets, and SaveWithOwner passes an empty stream to WriteMemoryStream.
			if (!FeatureFlags.IsSet(18636))
			{
				Sheet sheet = this.owner.ActiveSheet;
				new PacketBase(129).WriteTo(this.stream);
				ChatPacket chatPacket = new ChatPacket();
				chatPacket.WriteChat(sheet);
				chatPacket.WriteTo(this.stream);
				this.WriteViews();
				this.WriteSignatureHeader(sheet, this.workbook);
				this.WriteColumns();
				this.WriteSheetData();
				// Protection is tested through ProtectionOrNull, so EnsureProtection is reached
				// only when a protection object already exists.
				if (this.owner.ActiveSheet.ProtectionOrNull() != null)
				{
					new ResourceWriter(sheet.EnsureProtection()).WriteTo(this.stream);
				}
				if (sheet.GroupingCount() > 0)
				{
					AssemblyWriter.WriteInstructions(sheet.EnsureGrouping(), this.stream);
				}
				// Merged regions are written only when the list exists and is non-empty;
				// WriteShapes relies on that and does not check for null.
				if (sheet.SheetData().GetMergedRegions() != null && sheet.SheetData().GetMergedRegions().Count != 0)
				{
					this.WriteShapes(sheet);
				}
				if (sheet.charts != null && sheet.EnsureCharts().Count != 0)
				{
					this.WriteCharts(sheet);
				}
				if (sheet.PageBreaksList().Count != 0)
				{
					this.WritePageBreaks(sheet);
				}
				if (this.owner.RecordEntries != null && this.owner.RecordEntries.Count > 0)
				{
					this.WriteRecordEntries();
				}
				this.WritePageSetup(sheet);
				if (this.owner.HeaderStore.Record != null)
				{
					new SheetNameRecord(this.owner.HeaderStore.Record).WriteTo(this.stream);
				}
				if (this.owner.ChartStore.Item != null)
				{
					new NameTagPacket(this.owner.ChartStore.Item).WriteTo(this.stream);
				}
				if (this.owner.TitleStore.Item != null)
				{
					new TitlePacket(this.owner.TitleStore.Item).WriteTo(this.stream);
				}
				if (this.owner.ImagePart != null)
				{
					new NamesWriter(this.owner.ImagePart).WriteTo(this.stream);
				}
				// These three trailing sections each check their own emptiness or flag, so they
				// are called unconditionally before the closing 130 packet.
				this.WriteItemEntries();
				this.WriteMetadata();
				this.WriteTextEntries();
				new PacketBase(130).WriteTo(this.stream);
			}
		}

		/// <summary>
		/// Writes hyperlink entries between an opening and a closing packet. Unlike the text
		/// entries, the opening packet carries no count. Every element must be an ItemEntry for the
		/// cast to succeed.
		/// </summary>
		private void WriteItemEntries()
		{
			ArrayList arrayList = this.owner.Hyperlinks;
			int count = arrayList.Count;
			if (count != 0)
			{
				new PacketBase(638).WriteTo(this.stream);
				for (int i = 0; i < arrayList.Count; i++)
				{
					ItemEntry structure = (ItemEntry)arrayList[i];
					new ConstantWriter(structure).WriteTo(this.stream);
				}
				new PacketBase(640).WriteTo(this.stream);
			}
		}

		private void WriteMetadata()
		{
			if (!FeatureFlags.IsSet(18640))
			{
				// With flag 18640 clear, a missing tables object and an empty entry list both
				// produce no output at all rather than an empty block.
				if (this.owner.ActiveSheet.tables == null || this.owner.ActiveSheet.tables.Entries.Count == 0)
				{
					return;
				}
				new PacketBase(643).WriteTo(this.stream);
				ArrayList entries = this.owner.ActiveSheet.tables.Entries;
				for (int i = 0; i < entries.Count; i++)
				{
					DocumentMetadata structure = (DocumentMetadata)entries[i];
					new LocalWriter(structure).WriteTo(this.stream);
				}
				new PacketBase(645).WriteTo(this.stream);
			}
		}

		/// <summary>
		/// Writes one TextPacket per value of TextEntries, in that collection's enumeration order,
		/// after an opening packet that carries the count. Each value is cast to string.
		/// </summary>
		private void WriteTextEntries()
		{
			int count = this.owner.TextEntries.Count;
			if (count != 0)
			{
				new PacketBase(660, count).WriteTo(this.stream);
				foreach (object current in this.owner.TextEntries.Values)
				{
					string text = (string)current;
					new TextPacket(text).WriteTo(this.stream);
				}
				new PacketBase(662).WriteTo(this.stream);
			}
		}

		private void WriteSignatureHeader(Sheet sheet, Workbook2 workbook)
		{
			new SignatureHeaderWriter(sheet, workbook).WriteTo(this.stream);
		}

		/// <summary>
		/// Shared with AccessorWriter, so it writes to the stream passed in and never to
		/// this.stream. Nothing is written unless flag 18644 is set. The range address comes first.
		/// Then each filter whose kind is not None gets a FlaggedIntWriter packet, a payload packet
		/// chosen by its kind, and a closing 164 packet. A final 162 packet ends the range. A kind
		/// outside the switch gets only its flag packet and closing packet.
		/// </summary>
		internal static void WriteInstructions(Range2 range, MemoryStream output)
		{
			if (FeatureFlags.IsSet(18644))
			{
				new StructPayloadWriter(range.GetAddress()).WriteTo(output);
				for (int i = 0; i < range.GetCellList().Count; i++)
				{
					ColumnFilter filter = range.GetCellList().GetCell(i);
					if (filter.GetKind() != EntryKind.None)
					{
						new FlaggedIntWriter(filter).WriteTo(output);
						switch (filter.GetKind())
						{
						case EntryKind.Style:
						{
							CellStyleRule rule = (CellStyleRule)filter.GetPayload();
							PaneRecord paneRecord = new PaneRecord();
							paneRecord.WritePaneInfo(rule);
							paneRecord.WriteTo(output);
							break;
						}
						case EntryKind.Criteria:
						{
							CriteriaList criteriaList = (CriteriaList)filter.GetPayload();
							// The opening packet's value is 1 only for a MatchAll list with at
							// least two criteria. A MatchAll list with one criterion writes 0, as
							// does any list that is not MatchAll.
							int num = 0;
							if (criteriaList.MatchAll && criteriaList.Count > 1)
							{
								num = 1;
							}
							new PacketBase(172, num).WriteTo(output);
							for (int j = 0; j < criteriaList.Count; j++)
							{
								Criterion criterion = criteriaList[j];
								CellValueRecord valueRecord = new CellValueRecord();
								valueRecord.WriteCellValue(criterion);
								valueRecord.WriteTo(output);
							}
							new PacketBase(173).WriteTo(output);
							break;
						}
						case EntryKind.Date:
						{
							DateFilter dateFilter = (DateFilter)filter.GetPayload();
							Positioning.PositionPacket positionPacket = new Positioning.PositionPacket();
							positionPacket.BuildPositionRecord(dateFilter);
							positionPacket.WriteTo(output);
							break;
						}
						case EntryKind.Values:
						{
							ValueFilterList valueFilters = (ValueFilterList)filter.GetPayload();
							new LookupIdWriter(valueFilters).WriteTo(output);
							for (int k = 0; k < valueFilters.Count; k++)
							{
								object obj = valueFilters.GetValue(k);
								// Each value is either a DateSpec, written as a page-settings
								// record, or a string, written as a name packet; a value of any
								// other type makes the string cast throw.
								if (obj is DateSpec)
								{
									PageSettingsRecord settingsRecord = new PageSettingsRecord();
									settingsRecord.WritePageSettings((DateSpec)obj);
									settingsRecord.WriteTo(output);
								}
								else
								{
									new NamePacket((string)obj).WriteTo(output);
								}
							}
							new PacketBase(166).WriteTo(output);
							break;
						}
						case EntryKind.Scope:
						{
							ScopeSelector selector = (ScopeSelector)filter.GetPayload();
							ResourcePacket resourcePacket = new ResourcePacket();
							resourcePacket.WriteResource(selector);
							resourcePacket.WriteTo(output);
							break;
						}
						case EntryKind.Sort:
						{
							SortKey sortKey = (SortKey)filter.GetPayload();
							PositionPackets.PositionPacket flagsPacket = new PositionPackets.PositionPacket();
							flagsPacket.WriteFlags(sortKey);
							flagsPacket.WriteTo(output);
							break;
						}
						}
						new PacketBase(164).WriteTo(output);
					}
				}
				new PacketBase(162).WriteTo(output);
			}
		}

		/// <summary>
		/// Skipped when flag 18648 is set. The page setup from ActiveRows feeds three fixed
		/// writers. Horizontal and vertical page breaks follow as optional blocks, and the strings
		/// block always closes the section.
		/// </summary>
		private void WritePageSetup(Sheet sheet)
		{
			if (!FeatureFlags.IsSet(18648))
			{
				PageSetup pageSetup = sheet.ActiveRows();
				new ManifestWriter(sheet.ActiveRows()).WriteTo(this.stream);
				new ColumnWidths(sheet.ActiveRows()).WriteTo(this.stream);
				new CultureWriter(sheet.ActiveRows()).WriteTo(this.stream);
				if (sheet.HorizontalPageBreaks().Count > 0)
				{
					new HandshakeMessage(sheet).WriteTo(this.stream);
					for (int i = 0; i < sheet.HorizontalPageBreaks().Count; i++)
					{
						// Horizontal breaks are encoded with WriteLimit and the vertical breaks
						// below with WriteBound; a fresh EncodingWriter is created for each break.
						EncodingWriter breakWriter = new EncodingWriter();
						breakWriter.WriteLimit(sheet.HorizontalPageBreaks()[i]);
						breakWriter.WriteTo(this.stream);
					}
					new PacketBase(393).WriteTo(this.stream);
				}
				if (sheet.VerticalPageBreaks().Count > 0)
				{
					new CountPayloadWriter(sheet).WriteTo(this.stream);
					for (int j = 0; j < sheet.VerticalPageBreaks().Count; j++)
					{
						EncodingWriter breakWriter = new EncodingWriter();
						breakWriter.WriteBound(sheet.VerticalPageBreaks()[j]);
						breakWriter.WriteTo(this.stream);
					}
					new PacketBase(395).WriteTo(this.stream);
				}
				this.WriteStrings(pageSetup);
			}
		}

		/// <summary>
		/// The 480 packet follows the strings packet directly and is the last packet of the
		/// page-setup section.
		/// </summary>
		private void WriteStrings(PageSetup pageSetup)
		{
			StringsPacket stringsPacket = new StringsPacket();
			stringsPacket.WriteStrings(pageSetup);
			stringsPacket.WriteTo(this.stream);
			new PacketBase(480).WriteTo(this.stream);
		}

		/// <summary>
		/// Writes one GuildPacket per record entry with no surrounding packets; WriteSheet calls it
		/// only when the list is non-empty.
		/// </summary>
		private void WriteRecordEntries()
		{
			for (int i = 0; i < this.owner.RecordEntries.Count; i++)
			{
				RecordEntry entry = (RecordEntry)this.owner.RecordEntries[i];
				GuildPacket guildPacket = new GuildPacket();
				guildPacket.WriteGuildInfo(entry);
				guildPacket.WriteTo(this.stream);
			}
		}

		/// <summary>
		/// Writes a count packet built from the whole page-break list, then one item packet per
		/// entry, then a closing 574 packet.
		/// </summary>
		private void WritePageBreaks(Sheet sheet)
		{
			if (sheet.PageBreaksList().Count != 0)
			{
				CountPacket countPacket = new CountPacket();
				countPacket.WriteCount(sheet.PageBreaksList());
				countPacket.WriteTo(this.stream);
				for (int i = 0; i < sheet.PageBreaksList().Count; i++)
				{
					Spreadsheet8.CellValue entry = sheet.PageBreaksList().GetItem(i);
					ItemInfoPacket infoPacket = new ItemInfoPacket();
					infoPacket.WriteHeader(entry);
					infoPacket.WriteTo(this.stream);
				}
				new PacketBase(574).WriteTo(this.stream);
			}
		}

		/// <summary>
		/// Written only when flag 18652 is clear. Each clip region gets an entry-list record. Each
		/// of its rules then gets an auth packet, a kind-specific block for icon sets, data bars
		/// and color scales, and a 464 packet. A 462 packet closes each region, and rules of any
		/// other kind get only the auth packet and the 464 packet.
		/// </summary>
		private void WriteCharts(Sheet sheet)
		{
			if (!FeatureFlags.IsSet(18652))
			{
				if (sheet.EnsureCharts().Count != 0)
				{
					for (int i = 0; i < sheet.EnsureCharts().Count; i++)
					{
						ClipRegion region = sheet.EnsureCharts().GetEntry(i);
						EntryListWriter listWriter = new EntryListWriter();
						listWriter.WriteEntriesRecord(region);
						listWriter.WriteTo(this.stream);
						for (int j = 0; j < region.ItemCount(); j++)
						{
							App.Spreadsheet2.CellValue rule = region.GetItem(j);
							AuthPacket authPacket = new AuthPacket();
							authPacket.SerializeAuth(rule);
							authPacket.WriteTo(this.stream);
							if (rule.GetRuleKind() == ItemKind.IconSet)
							{
								this.WriteIconSet(rule);
							}
							else if (rule.GetRuleKind() == ItemKind.DataBar)
							{
								this.WriteDataBar(rule);
							}
							else if (rule.GetRuleKind() == ItemKind.ColorScale)
							{
								this.WriteColorScale(rule);
							}
							new PacketBase(464).WriteTo(this.stream);
						}
						new PacketBase(462).WriteTo(this.stream);
					}
				}
			}
		}

		/// <summary>
		/// Writes a mask record for the rule's validation list, then a type reference for each
		/// entry, then the 466 packet.
		/// </summary>
		private void WriteIconSet(App.Spreadsheet2.CellValue rule)
		{
			EntryList2 entries = rule.GetValidations();
			MaskedIdWriter maskWriter = new MaskedIdWriter();
			maskWriter.WriteMaskRecord(entries);
			maskWriter.WriteTo(this.stream);
			for (int i = 0; i < entries.GetEntries().Count; i++)
			{
				CellData cellData = entries.GetEntries().GetItem(i);
				this.WriteCellData(cellData);
			}
			new PacketBase(466).WriteTo(this.stream);
		}

		private void WriteCellData(CellData cellData)
		{
			new TypeRefWriter(cellData).WriteTo(this.stream);
		}

		/// <summary>
		/// The data-bar block has a fixed layout: mode bytes, minimum and maximum cell data, the
		/// fill color resolved against the workbook, and then the 468 packet.
		/// </summary>
		private void WriteDataBar(App.Spreadsheet2.CellValue rule)
		{
			BarSettings barSettings = rule.GetChartData();
			new ModeBytesWriter(barSettings).WriteTo(this.stream);
			this.WriteCellData(barSettings.Minimum);
			this.WriteCellData(barSettings.Maximum);
			new KeyRecord(barSettings.GetFillColor(), this.workbook).WriteTo(this.stream);
			new PacketBase(468).WriteTo(this.stream);
		}

		/// <summary>
		/// Writes nothing unless flag 18656 is set. When percentCell is present, three cell-data
		/// records are followed by low, mid and high colors. Without it, only the primary and
		/// source cells and the low and high colors are written.
		/// </summary>
		private void WriteColorScale(App.Spreadsheet2.CellValue rule)
		{
			if (FeatureFlags.IsSet(18656))
			{
				SeriesFormat seriesFormat = rule.GetDataBinding();
				this.WriteCellData(seriesFormat.primaryCell);
				if (seriesFormat.percentCell != null)
				{
					this.WriteCellData(seriesFormat.percentCell);
				}
				this.WriteCellData(seriesFormat.sourceCell);
				new KeyRecord(seriesFormat.GetLowStore(), this.workbook).WriteTo(this.stream);
				if (seriesFormat.percentCell != null)
				{
					new KeyRecord(seriesFormat.GetMidStore(), this.workbook).WriteTo(this.stream);
				}
				new KeyRecord(seriesFormat.GetHighStore(), this.workbook).WriteTo(this.stream);
			}
		}

		/// <summary>
		/// Writes the merged-region count in the opening packet, then a rectangle packet per
		/// region, then the closing packet.
		/// </summary>
		private void WriteShapes(Sheet sheet)
		{
			RegionList regions = sheet.SheetData().GetMergedRegions();
			new PacketBase(177, regions.Count).WriteTo(this.stream);
			for (int i = 0; i < regions.Count; i++)
			{
				Extent structure = regions.GetRegion(i);
				new RectanglePacket(structure).WriteTo(this.stream);
			}
			new PacketBase(178).WriteTo(this.stream);
		}

		/// <summary>
		/// Runs only when flag 18660 is set. Columns are written as index ranges, and consecutive
		/// columns with equal formats merge into one record. When a custom default column exists,
		/// the gaps between runs and the tail up to column 16383 are filled with default-format
		/// records, starting no lower than the default's own index.
		/// </summary>
		private void WriteColumns()
		{
			if (FeatureFlags.IsSet(18660))
			{
				ColumnCollection columns = this.owner.ActiveSheet.SheetData().GetCellStore();
				// Nothing is written when there are no explicit columns and no custom default
				// column.
				if (columns.Count == 0 && (columns.DefaultColumn == null || !columns.DefaultColumn.IsCustom()))
				{
					return;
				}
				new PacketBase(390).WriteTo(this.stream);
				// num is the lowest index at which default-format records may start. It stays
				// 16383 when there is no custom default, and then no gap or tail record is
				// written.
				int num = 16383;
				CellFormatBuilder defaultFormat = columns.DefaultColumn;
				if (defaultFormat != null && defaultFormat.IsCustom())
				{
					// SetIndex below acts on this new builder, not on the object in
					// columns.DefaultColumn.
					defaultFormat = new CellFormatBuilder(defaultFormat.GetIndex(), this.owner.ActiveSheet, columns.GetDefaultWidth(), defaultFormat);
					num = defaultFormat.GetIndex();
				}
				else
				{
					defaultFormat = null;
				}
				// num2 is the next column index not yet covered by a record. Trace with a custom
				// default at index 0 and columns 2, 3 and 4 (equal formats) and 7: a gap record
				// covers 0 to 1 and a run record covers 2 to 4, so num2 becomes 5. Then a gap
				// record covers 5 to 6 and a record covers 7 to 7, so num2 becomes 8. Finally the
				// tail record covers 8 to 16383.
				int num2 = 0;
				for (int i = 0; i < columns.Count; i++)
				{
					CellFormatBuilder column = columns.GetAt(i);
					// A gap record is written only when the column does not start at num2, a
					// default exists, and the column lies past the default's index. num2 is raised
					// to num so that no gap record starts before the default's index.
					if (column.GetIndex() - num2 != 0 && defaultFormat != null && column.GetIndex() > num)
					{
						if (num2 < num)
						{
							num2 = num;
						}
						defaultFormat.SetIndex(num2);
						RecordPacket gapRecord = new RecordPacket();
						gapRecord.WriteRecord(defaultFormat, column.GetIndex() - 1, this.workbook.GetCore().GetDefaultStyleIndex(), this.builder.host.Lookup);
						gapRecord.WriteTo(this.stream);
					}
					column.Normalize();
					int j = 0;
					// i moves past each following column that has the next consecutive index and
					// IsSameAs the current one, with j counting them. The i-- afterwards undoes
					// the last step, so the for loop's own increment lands on the first column
					// that was not merged.
					i++;
					while (i < columns.Count)
					{
						CellFormatBuilder next = columns.GetAt(i);
						if (next.GetIndex() != column.GetIndex() + j + 1 || !column.IsSameAs(next))
						{
							break;
						}
						j++;
						i++;
					}
					i--;
					RecordPacket structure = new RecordPacket();
					structure.WriteRecord(column, column.GetIndex() + j, this.workbook.GetCore().GetDefaultStyleIndex(), this.builder.host.Lookup);
					structure.WriteTo(this.stream);
					num2 = column.GetIndex() + j + 1;
				}
				// The tail record is written only if the runs so far stopped short of column
				// 16383.
				if (defaultFormat != null && num2 <= 16383)
				{
					if (num2 < num)
					{
						num2 = num;
					}
					defaultFormat.SetIndex(num2);
					RecordPacket tailRecord = new RecordPacket();
					tailRecord.WriteRecord(defaultFormat, 16383, this.workbook.GetCore().GetDefaultStyleIndex(), this.builder.host.Lookup);
					tailRecord.WriteTo(this.stream);
				}
				new PacketBase(391).WriteTo(this.stream);
			}
		}

		/// <summary>
		/// Written only when flag 18664 is clear. Rows without events go through WriteEmptyRow with
		/// a column span of 0 to 0; all other rows go through WriteRow.
		/// </summary>
		private void WriteSheetData()
		{
			if (!FeatureFlags.IsSet(18664))
			{
				new PacketBase(145).WriteTo(this.stream);
				Worksheet2 sheetData = this.owner.ActiveSheet.SheetData();
				for (int i = 0; i < sheetData.CellStore().Count; i++)
				{
					EventList row = sheetData.CellStore().GetRow(i);
					if (row.GetEvents().Count == 0)
					{
						this.WriteEmptyRow(row);
					}
					else
					{
						this.WriteRow(sheetData, row, row.GetEvents());
					}
				}
				new PacketBase(146).WriteTo(this.stream);
			}
		}

		private void WriteEmptyRow(EventList row)
		{
			FlagsPacket flagsPacket = new FlagsPacket();
			flagsPacket.WriteFlagsBlock(row, 0, 0, this.builder.host.Lookup);
			flagsPacket.WriteTo(this.stream);
		}

		/// <summary>
		/// Writes nothing unless flag 18668 is set. cells must be non-empty, because the first and
		/// last cells supply the span passed to the flags block. For each cell, flag is true when
		/// the cell does not directly follow the previous cell's column; for columns 1, 2 and 5 the
		/// values are true, false, true. The flag goes to the blank, boolean, shared-string and
		/// numeric writers.
		/// </summary>
		private void WriteRow(Worksheet2 sheetData, EventList row, ArrayList cells)
		{
			if (FeatureFlags.IsSet(18668))
			{
				FlagsPacket flagsPacket = new FlagsPacket();
				Hashtable lookup = this.builder.host.Lookup;
				int firstColumn = ((Cell)cells[0]).GetColumn();
				int lastColumn = ((Cell)cells[cells.Count - 1]).GetColumn();
				flagsPacket.WriteFlagsBlock(row, firstColumn, lastColumn, lookup);
				flagsPacket.WriteTo(this.stream);
				Cell previous = null;
				bool flag = false;
				for (int i = 0; i < cells.Count; i++)
				{
					Cell cell = (Cell)cells[i];
					flag = (previous == null || previous.GetColumn() + 1 != cell.GetColumn());
					switch (cell.GetKind())
					{
					case CellType.Blank:
					{
						LookupFlagPacket lookupFlagPacket = new LookupFlagPacket();
						lookupFlagPacket.WriteLookupFlag(flag, cell, lookup);
						lookupFlagPacket.WriteTo(this.stream);
						break;
					}
					case CellType.Error:
					{
						SkillPacket skillPacket = new SkillPacket();
						skillPacket.WriteTypeLookup(cell, lookup);
						skillPacket.WriteTo(this.stream);
						break;
					}
					case CellType.String:
					case CellType.RichText:
					{
						ValuePacket valuePacket = new ValuePacket();
						valuePacket.WriteValue(cell, lookup);
						valuePacket.WriteTo(this.stream);
						break;
					}
					case CellType.Boolean:
					{
						TimestampPacket timestampPacket = new TimestampPacket();
						timestampPacket.WriteTimestamp(flag, cell, lookup);
						timestampPacket.WriteTo(this.stream);
						break;
					}
					case CellType.SharedString:
					{
						LookupPacket lookupPacket = new LookupPacket();
						lookupPacket.WriteLookupId(flag, cell, lookup);
						lookupPacket.WriteTo(this.stream);
						break;
					}
					case CellType.Number:
					case CellType.Integer:
					case CellType.DateTime:
					{
						DoublePacket doublePacket = new DoublePacket();
						doublePacket.WriteDoubleValue(flag, cell, lookup);
						doublePacket.WriteTo(this.stream);
						break;
					}
					}
					// previous is updated for every cell, including cells whose kinds fall outside
					// the switch and therefore write no value packet.
					previous = cell;
					// A shared formula cell gets a BlobPayloadWriter packet, and a cell that only
					// refers to a shared formula gets a BlobPacket. Any other formula cell gets no
					// extra packet.
					if (cell.IsFormula())
					{
						if (cell.IsShared())
						{
							new BlobPayloadWriter(cell.GetFormulaInfo()).WriteTo(this.stream);
						}
						else if (cell.HasSharedFormula())
						{
							new BlobPacket(cell.GetFormulaInfo()).WriteTo(this.stream);
						}
					}
				}
			}
		}

		/// <summary>
		/// Written only when flag 18672 is clear. Between the 133 and 134 packets come the sheet
		/// settings, an optional selection vector, one group packet per scenario entry, and a 138
		/// packet that is written even when there are no scenarios.
		/// </summary>
		private void WriteViews()
		{
			if (!FeatureFlags.IsSet(18672))
			{
				new PacketBase(133).WriteTo(this.stream);
				SettingsPacket settingsPacket = new SettingsPacket();
				settingsPacket.SerializeSettings(this.owner.ActiveSheet);
				settingsPacket.WriteTo(this.stream);
				if (this.owner.ActiveSheet.Selection() != null)
				{
					VectorPacket vectorPacket = new VectorPacket();
					vectorPacket.WriteVector(this.owner.ActiveSheet);
					vectorPacket.WriteTo(this.stream);
				}
				if (this.owner.ActiveSheet.ScenariosOrNull() != null)
				{
					AuthorList arrayList = this.owner.ActiveSheet.ScenariosOrNull();
					for (int i = 0; i < arrayList.Count; i++)
					{
						GroupInfo groupInfo = (GroupInfo)arrayList[i];
						GroupPacket groupPacket = new GroupPacket();
						groupPacket.WriteGroup(groupInfo);
						groupPacket.WriteTo(this.stream);
					}
				}
				new PacketBase(138).WriteTo(this.stream);
				new PacketBase(134).WriteTo(this.stream);
			}
		}
	}
}
