/*
 * Decodes a stream of id-prefixed binary records describing a chart sheet into a chart model, with
 * its series, axes, legend, text and formatting. DecodeSheet loops over top-level records until id
 * 10 and hands each one to a reader method. Nested readers track begin and end records (ids 4147
 * and 4148) with a depth counter, and skip unknown records by their 2-byte length. Every reader
 * pulls data through the handler into the shared payload, payloadLength and recordId fields, so
 * each reader must use its payload before the next read. Series, trendlines and error-bar sources
 * are queued in pendingRecords, whose positions later link cached values, legend entries and
 * labels. FinishChart then settles the chart type, labels and indexes.
 */
using hn = Codes3;
using bap = Errors2;
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;

namespace SheetProtocol
{
	/// <summary>
	/// All reader methods share these fields, so one instance decodes one record stream at a time,
	/// and nested calls hand the reader position back to their caller.
	/// </summary>
	internal class RecordDecoder
	{
		private App.Windows.WindowCollection windows;
		private bpr.ChartModel2 chart;
		private PacketSession.PacketHandler handler;
		/// <summary>
		/// Two-byte scratch buffer passed to every ReadUInt16 call for record ids and lengths.
		/// </summary>
		private byte[] idBuffer;
		private App.Records3.RecordReader reader;
		/// <summary>
		/// Id of the most recently read record. Nested readers overwrite it, and ReadStyleBlock
		/// checks it to tell which record opened the block.
		/// </summary>
		private ushort recordId;
		/// <summary>
		/// Holds the handler's last payload. Every ReadPayload, AppendPayload or ReadRawPayload
		/// call replaces it, so a value must be taken out before the next read.
		/// </summary>
		private byte[] payload;
		/// <summary>
		/// Length reported by the handler for the payload. Skip paths also reuse it to hold a
		/// record's length just before seeking past it.
		/// </summary>
		private ushort payloadLength;
		private Colors3.ColorPalette palette;
		private afe.Workbook2 workbook;
		private Spreadsheet3.Sheet sheet;
		/// <summary>
		/// Set by ReadAxesUsed when the first payload byte is 2.
		/// </summary>
		private bool usesSecondaryAxes;
		/// <summary>
		/// UInt16 count taken from offset 6 of the series header record.
		/// </summary>
		private int seriesValueCount;
		/// <summary>
		/// Placements read from 4192 records found inside 2129 wrappers by SkipFutureBlocks.
		/// ReadAxisGroup passes them to axis styles, and they are kept apart from
		/// chart.GetPlacements().
		/// </summary>
		private ArrayList placements;
		/// <summary>
		/// Set by ReadPlotArea. If it is still false at the end, FinishChart hides the plot area
		/// fill and line.
		/// </summary>
		private bool hasPlotArea;
		/// <summary>
		/// BindingInfo objects with apjr equal to 4, taken from non-dirty styles and created on
		/// first need. FinishChart matches them to queued series by apjs.
		/// </summary>
		private ArrayList bindings;
		/// <summary>
		/// Ordered queue of PendingRecord entries: tag 0 for series, 1 for trendlines, 2 for
		/// error-bar sources. A record's position is the index used by cached-value columns, legend
		/// exceptions, parent links and bindings.
		/// </summary>
		private ArrayList pendingRecords;
		/// <summary>
		/// Styles from default-text records of kind 0 and 1, keyed by that kind and created on
		/// first use.
		/// </summary>
		private Hashtable defaultStyles;
		/// <summary>
		/// Label flag byte from a 4108 record inside a chart group's data format. When no chart
		/// style exists, FinishChart turns its bits 1, 2, 16 and 32 into label content.
		/// </summary>
		private byte pendingFlags;
		/// <summary>
		/// Number of trendlines linked directly to a parent series. A nonzero count makes
		/// FinishChart renumber legend indexes.
		/// </summary>
		private int seriesLinkCount;
		/// <summary>
		/// Dirty style from a 2154 block inside a chart group. FinishChart applies it to series
		/// data labels.
		/// </summary>
		private App.Styles.CellStyle chartStyle;
		/// <summary>
		/// Set when a wall line format is read. Without it, special chart kinds get their Y-axis
		/// area fill mode reset to 0.
		/// </summary>
		private bool hasAxisFill;
		/// <summary>
		/// Frame size in pixels from a 4098 record that does not anchor the chart. Legend offsets
		/// are converted with it, and it stays 0 until such a record is seen.
		/// </summary>
		private int frameWidth;
		private int frameHeight;

		/// <summary>
		/// Palette and windows are captured once. placements and pendingRecords start empty here
		/// and DecodeSheet never recreates them.
		/// </summary>
		internal RecordDecoder(PacketSession.PacketHandler handler, App.Records3.RecordReader reader, afe.Workbook2 workbook, Spreadsheet3.Sheet sheet)
		{
			this.handler = handler;
			this.reader = reader;
			this.workbook = workbook;
			this.sheet = sheet;
			palette = workbook.GetPalette();
			windows = sheet.Windows();
			idBuffer = new byte[2];
			placements = new ArrayList();
			pendingRecords = new ArrayList();
		}

		/// <summary>
		/// Reads top-level records from the current reader position until id 10, filling model.
		/// Only the flags below and the model's placement list are reset. pendingRecords, bindings,
		/// defaultStyles, chartStyle, pendingFlags, placements and the frame sizes keep any values
		/// from an earlier call on this instance.
		/// </summary>
		internal void DecodeSheet(bpr.ChartModel2 model)
		{
			model.SetLinkedRecord((bex.ChartSourceFormat)2);
			hasAxisFill = false;
			seriesLinkCount = 0;
			chart = model;
			chart.SetUpdated(false);
			hasPlotArea = false;
			usesSecondaryAxes = false;
			model.GetPlacements().Clear();
			// Each pass consumes one id, and a handled record must leave the reader at the next
			// id. Unknown ids reach the default branch, which reads the 2-byte length and seeks
			// past that many payload bytes.
			while (true)
			{
				recordId = reader.ReadUInt16(idBuffer);
				ushort id = recordId;
				// Id 10 ends the stream: the two bytes after it are skipped, and FinishChart
				// settles the model before returning.
				if (id == 10)
				{
					SkipEndOfFile();
					FinishChart();
					return;
				}
				switch (id)
				{
				// Header and footer text is loaded only from a non-empty payload, since the
				// handler may yield a null or zero-length array.
				case 20:
					ReadPayload();
					if (payload != null && payload.Length != 0)
					{
						model.GetPageSetup().LoadHeaderSections(payload);
					}
					break;
				case 21:
					ReadPayload();
					if (payload != null && payload.Length != 0)
					{
						model.GetPageSetup().LoadFooterSections(payload);
					}
					break;
				// Margin records 38 to 41 each carry one little-endian double at offset 0.
				case 38:
					ReadPayload();
					if (payload != null && payload.Length != 0)
					{
						model.GetPageSetup().SetLeftMarginInches(BitConverter.ToDouble(payload, 0));
					}
					break;
				case 39:
					ReadPayload();
					if (payload != null && payload.Length != 0)
					{
						model.GetPageSetup().SetRightMarginInches(BitConverter.ToDouble(payload, 0));
					}
					break;
				case 40:
					ReadPayload();
					if (payload != null && payload.Length != 0)
					{
						model.GetPageSetup().SetTopMarginInches(BitConverter.ToDouble(payload, 0));
					}
					break;
				case 41:
					ReadPayload();
					if (payload != null && payload.Length != 0)
					{
						model.GetPageSetup().SetBottomMarginInches(BitConverter.ToDouble(payload, 0));
					}
					break;
				// The first payload byte maps 1, 2 and 3 to values 2, 1 and 0. Any other byte
				// leaves the setting unchanged.
				case 51:
					ReadPayload();
					switch (payload[0])
					{
					case 1:
						model.SetCustomData((xg.ChartPrintSize)2);
						break;
					case 2:
						model.SetCustomData((xg.ChartPrintSize)1);
						break;
					case 3:
						model.SetCustomData((xg.ChartPrintSize)0);
						break;
					}
					break;
				// On sheets of kind 2 the size is the rounded ratio of two UInt16 values: 3 and 4
				// give 3*100/4+0.5 = 75.5, truncated to 75. Other kinds skip six bytes without
				// reading the length.
				case 160:
					if (sheet.Kind() == (agc.ChunkKind)2)
					{
						ReadPayload();
						sheet.SetReferenceSize((int)(BitConverter.ToUInt16(payload, 0) * 100f / BitConverter.ToUInt16(payload, 2) + 0.5));
					}
					else
					{
						reader.SeekRelative(6);
					}
					break;
				// The payload is loaded only while the page setup is not yet initialized, and the
				// setup is then marked, so later 161 records are ignored.
				case 161:
					ReadPayload();
					if (payload == null || payload.Length == 0 || model.GetPageSetup().IsInitialized())
					{
						break;
					}
					model.GetPageSetup().LoadFromBytes(payload);
					model.GetPageSetup().SetInitialized(true);
					break;
				case 233:
					ReadPictures(reader);
					break;
				// A nested Records3.RecordReader shares the same stream and reads its own records
				// before control returns here.
				case 236:
					Records3.RecordReader records = new Records3.RecordReader(handler, reader, workbook, sheet, chart);
					records.ReadRecords();
					break;
				// Alias records are read only on sheets of kind 2. Elsewhere they are skipped by
				// their length.
				case 442:
					if (sheet.Kind() == (agc.ChunkKind)2)
					{
						ReadSheetAlias();
					}
					else
					{
						payloadLength = reader.ReadUInt16(idBuffer);
						reader.SeekRelative(payloadLength);
					}
					break;
				// On sheets of kind 2, bit 2 or bit 4 of payload byte 2 makes the workbook select
				// this sheet's position.
				case 574:
					if (sheet.Kind() == (agc.ChunkKind)2)
					{
						ReadPayload();
						if ((payload[2] & 6) != 0)
						{
							workbook.SelectSheet(sheet.Position());
						}
					}
					else
					{
						payloadLength = reader.ReadUInt16(idBuffer);
						reader.SeekRelative(payloadLength);
					}
					break;
				// 2057 is skipped as a fixed 18 bytes after its id.
				case 2057:
					SkipFutureHeader();
					break;
				case 2129:
					SkipFutureBlocks();
					break;
				case 2136:
					ReadHeaderText();
					break;
				case 2138:
					ReadFutureRecords();
					break;
				case 2146:
					ReadTabColor();
					break;
				case 2150:
					handler.ReadSheetBody(reader, model.GetPageSetup());
					break;
				// The 2154 style block is read as non-dirty. It is applied to the model only if a
				// binding was created while reading it.
				case 2154:
					App.Styles.CellStyle valueStyle = ReadStyleBlock(null, false);
					if (valueStyle.PeekBinding() == null)
					{
						break;
					}
					valueStyle.ApplyToValue(model, pendingRecords, null);
					break;
				// Ids 2204 and 2206 are kept verbatim. A 4-byte header of id and length is rebuilt
				// in front of the payload, so id 2204 with 10 payload bytes gives a 14-byte array,
				// which joins the chart's record list.
				case 2204:
				case 2206:
					ReadPayload();
					byte[] record = new byte[payloadLength + 4];
					Array.Copy(BitConverter.GetBytes(recordId), 0, record, 0, 2);
					Array.Copy(BitConverter.GetBytes(payloadLength), 0, record, 2, 2);
					Array.Copy(payload, 0, record, 4, payloadLength);
					chart.GetRecordList().Add(record);
					break;
				case 2215:
					ReadImageData(reader);
					break;
				case 4098:
					ReadFrameOffsets();
					break;
				// The new series is numbered with the collection's current count. It joins the
				// collection only when its 4165 record is read.
				case 4099:
					ae.Cell series = new ae.Cell(workbook, model.GetSeriesCollection(), model.GetSeriesCollection().Count);
					ReadSeries(series);
					break;
				case 4132:
					ReadDefaultText();
					break;
				case 4133:
					App.Styles.CellStyle textStyle = new App.Styles.CellStyle(workbook, chart);
					ReadText(textStyle, true);
					if (textStyle.PeekBinding() == null)
					{
						break;
					}
					// Text bound with apjr 4 becomes a value label using pendingRecords and
					// bindings. apjr 1 copies the style to the chart title. Other codes are
					// dropped.
					switch (textStyle.GetBinding().apjr)
					{
					case 4:
						textStyle.ApplyToValue(model, pendingRecords, bindings);
						break;
					case 1:
						textStyle.CopyStyleTo(chart.GetTitle());
						break;
					}
					break;
				case 4147:
					SkipBegin();
					break;
				case 4148:
					SkipEnd();
					break;
				case 4161:
					ReadAxisGroup();
					break;
				// Trendlines and error bars that arrived before their parent are resolved before
				// the 4164 properties are applied.
				case 4164:
					ResolvePendingSeries();
					ReadSheetProperties();
					break;
				case 4166:
					ReadAxesUsed();
					break;
				case 4192:
					ReadPlacement(chart.GetPlacements());
					break;
				case 4195:
					ReadDataTable();
					break;
				case 4196:
					ReadPlotGrowth();
					break;
				case 4197:
					ReadCachedValues();
					break;
				default:
					payloadLength = reader.ReadUInt16(idBuffer);
					reader.SeekRelative(payloadLength);
					break;
				}
			}
		}

		/// <summary>
		/// Reads one record's length and payload through the handler, then caches the payload and
		/// its length in fields that every reader uses.
		/// </summary>
		private void ReadPayload()
		{
			handler.ReadPayload(reader);
			payload = handler.GetPayload();
			payloadLength = handler.GetPayloadLength();
		}

		/// <summary>
		/// Same as ReadPayload, but hands the id to handler.AppendRecord. ReadFutureRecords uses it
		/// for each record of a run.
		/// </summary>
		private void AppendPayload(int id)
		{
			handler.AppendRecord(reader, id);
			payload = handler.GetPayload();
			payloadLength = handler.GetPayloadLength();
		}

		/// <summary>
		/// ReadPictures uses this because it reads the record id at offset 0 of later raw chunks.
		/// </summary>
		private void ReadRawPayload()
		{
			handler.ReadRawPayload(reader);
			payload = handler.GetPayload();
			payloadLength = handler.GetPayloadLength();
		}

		/// <summary>
		/// The tab color index is a 32-bit value at offset 16. Values above 65 are ignored, so 70
		/// leaves the tab color unchanged.
		/// </summary>
		private void ReadTabColor()
		{
			ReadPayload();
			int colorIndex = BitConverter.ToInt32(payload, 16);
			if (colorIndex <= 65)
			{
				sheet.SetTabColorIndex(BitConverter.ToInt32(payload, 16));
			}
		}

		/// <summary>
		/// Copies payloadLength bytes into a new array on the plot area, so later reads into the
		/// shared payload do not alter it.
		/// </summary>
		private void ReadImageData(App.Records3.RecordReader source)
		{
			ReadPayload();
			Ui.BoundsControls.BoundsControl control = chart.GetPlotArea();
			control.imageData = new byte[payloadLength];
			Array.Copy(payload, 0, control.imageData, 0, payloadLength);
		}

		/// <summary>
		/// Collects one picture split over a first record and continuation records, storing each
		/// raw payload in order on the sheet.
		/// </summary>
		private void ReadPictures(App.Records3.RecordReader source)
		{
			ArrayList pictures = new ArrayList();
			// Steps back over the id that was just read, so the raw read starts at the record's
			// own header.
			source.SeekRelative(-2);
			ReadRawPayload();
			pictures.Add(payload);
			// The declared total at offset 8 is counted down by each chunk's data: the first raw
			// chunk's length minus 12, later chunks minus 4. A total of 1000 with a first chunk of
			// 512 leaves 500, and one more chunk of 504 raw bytes brings it to 0 and ends the
			// loop.
			int firstLength = payload.Length - 12;
			int remaining = BitConverter.ToInt32(payload, 8);
			remaining -= firstLength;
			while (remaining > 0)
			{
				ReadRawPayload();
				int id = BitConverter.ToInt16(payload, 0);
				// Continuation chunks must carry id 233 or 60. Any other id throws IOException.
				if (id != 233 && id != 60)
				{
					throw new IOException(Config2.FeatureFlags.atbh(564944));
				}
				pictures.Add(payload);
				remaining -= payload.Length - 4;
			}
			sheet.SetPictures(pictures);
		}

		/// <summary>
		/// Byte 2 selects the encoding. Zero means the compressed form, decoded by
		/// aon.StringEncoder from offset 3. Any other value means UTF-16 from offset 3 to the end.
		/// </summary>
		private void ReadSheetAlias()
		{
			ReadPayload();
			if (payload[2] == 0)
			{
				sheet.SetAlias(aon.StringEncoder.ReadCompressedString(payload, 3, payload.Length - 3));
				return;
			}
			sheet.SetAlias(Encoding.Unicode.GetString(payload, 3, payload.Length - 3));
		}

		/// <summary>
		/// Reads UTF-16 text from offset 8 and drops a leading bracketed prefix: "[x]abc" becomes
		/// "abc", "[x]" becomes null, and text with no closing bracket is kept. Non-empty results
		/// become the chart's source formula.
		/// </summary>
		private void ReadHeaderText()
		{
			ReadPayload();
			string text = Encoding.Unicode.GetString(payload, 8, payload.Length - 8);
			if (text != null && text.Length > 0)
			{
				text = text.Trim();
				if (text.Length > 0 && text[0] == '[')
				{
					int close = text.IndexOf(']');
					if (close != -1)
					{
						if (text.Length > close + 1)
						{
							text = text.Substring(close + 1);
						}
						else
						{
							text = null;
						}
					}
				}
			}
			if (text != null && text.Length > 0)
			{
				chart.SetSourceFormula(text);
			}
			// Peeks at the next id. A 2137 record supplies the 1904 date flag from its byte 4. Any
			// other id is pushed back by two bytes for the caller.
			recordId = reader.ReadUInt16(idBuffer);
			if (recordId == 2137)
			{
				ReadPayload();
				chart.SetDate1904(payload[4] != 0);
				return;
			}
			reader.SeekRelative(-2);
		}

		/// <summary>
		/// Gathers cached cell records after a 4197 header whose first byte chooses the target: 1
		/// values, 2 categories, 3 bubble sizes. Each cell's column indexes pendingRecords, so the
		/// columns array is sized from the queue at the header, and a higher column throws
		/// IndexOutOfRangeException.
		/// </summary>
		private void ReadCachedValues()
		{
			ReadPayload();
			byte kind = payload[0];
			ushort row = 0;
			ushort column = 0;
			double number = 0d;
			string text;
			ArrayList[] columns = new ArrayList[pendingRecords.Count];
			while (true)
			{
				recordId = reader.ReadUInt16(idBuffer);
				switch (recordId)
				{
				// Another 4197 flushes the current batch and starts a new one with its own kind.
				case 4197:
					ApplyCachedValues(columns, kind);
					ReadPayload();
					kind = payload[0];
					columns = new ArrayList[pendingRecords.Count];
					break;
				// 513 records carry only row and column, and add an empty-text entry.
				case 513:
					ReadPayload();
					row = BitConverter.ToUInt16(payload, 0);
					column = BitConverter.ToUInt16(payload, 2);
					if (columns[column] == null)
					{
						columns[column] = new ArrayList();
					}
					columns[column].Add(new Entries.SortEntry(row, false, false, ""));
					break;
				// The second and third SortEntry arguments are true for number cells and error
				// cells respectively. ApplyCachedValues reads the matching flags to choose a gap
				// filler.
				case 515:
					number = ReadNumberCell(out row, out column);
					if (columns[column] == null)
					{
						columns[column] = new ArrayList();
					}
					columns[column].Add(new Entries.SortEntry(row, true, false, number));
					break;
				case 516:
					text = ReadLabelCell(out row, out column);
					if (columns[column] == null)
					{
						columns[column] = new ArrayList();
					}
					columns[column].Add(new Entries.SortEntry(row, false, false, text));
					break;
				case 517:
					text = ReadErrorCell(out row, out column);
					if (columns[column] == null)
					{
						columns[column] = new ArrayList();
					}
					columns[column].Add(new Entries.SortEntry(row, false, true, text));
					break;
				// Ids 10, 442 and 2128 end the block. The batch is flushed and the id pushed back
				// so DecodeSheet handles it.
				case 10:
				case 442:
				case 2128:
					ApplyCachedValues(columns, kind);
					reader.SeekRelative(-2);
					return;
				default:
					payloadLength = reader.ReadUInt16(idBuffer);
					reader.SeekRelative(payloadLength);
					break;
				}
			}
		}

		/// <summary>
		/// For each column with entries, sorts them by key, turns them into one list of values in a
		/// new range, and gives that range to the pending record at the same index. Empty columns
		/// are skipped.
		/// </summary>
		private void ApplyCachedValues(ArrayList[] columns, byte kind)
		{
			int last = 0;
			Entries.SortEntry entry = null;
			for (int i = 0; i < columns.Length; i++)
			{
				if (columns[i] == null || columns[i].Count == 0)
				{
					continue;
				}
				App.Pending.PendingRecord record = (App.Pending.PendingRecord)pendingRecords[i];
				wt.ControlEntry range = Factories.RendererFactory.CreateRenderer(workbook, sheet);
				rx.FormulaTokenKind tokenKind = (rx.FormulaTokenKind)1;
				last = 0;
				columns[i].Sort(new Sorting.EntryKeyComparer());
				ArrayList values = new ArrayList();
				// If any entry is neither IsHidden nor IsPrimary, the column uses token kind 6 and
				// gaps get a fixed string. Otherwise it uses kind 1 with gaps of 0d.
				for (int j = 0; j < columns[i].Count; j++)
				{
					entry = (Entries.SortEntry)columns[i][j];
					if (!entry.IsHidden && !entry.IsPrimary)
					{
						tokenKind = (rx.FormulaTokenKind)6;
						break;
					}
				}
				// Gaps are filled by counting from last, which starts at 0. Keys 1, 2 and 5 give
				// their values for 1 and 2, two fillers for 3 and 4, then 5. A first key of 3 gets
				// two fillers before it, and a key of 0 gets none.
				for (int j = 0; j < columns[i].Count; j++)
				{
					entry = (Entries.SortEntry)columns[i][j];
					if (entry.Key - last != 1)
					{
						for (; last < entry.Key - 1; last++)
						{
							if (tokenKind == (rx.FormulaTokenKind)6)
							{
								values.Add(Config2.FeatureFlags.atbh(564982));
							}
							else
							{
								values.Add(0d);
							}
						}
					}
					values.Add(entry.Value);
					last = entry.Key;
				}
				range.imethod_3(values);
				range.imethod_14(tokenKind);
				// Tag 0 is a series. The kind picks values, categories or bubble sizes: the range
				// is set when none exists, otherwise the values go to the existing range through
				// imethod_3. Other kinds are ignored.
				if (record.tag == 0)
				{
					ae.Cell series = (ae.Cell)record.payload;
					switch (kind)
					{
					case 1:
						if (series.GetValues() == null)
						{
							series.SetValues(range);
						}
						else
						{
							series.GetValues().imethod_3(values);
						}
						break;
					case 2:
						if (series.GetCategories() == null)
						{
							series.SetCategories(range);
						}
						else
						{
							series.GetCategories().imethod_3(values);
						}
						break;
					case 3:
						if (series.GetBubbleSizes() == null)
						{
							series.SetBubbleSizes(range);
						}
						else
						{
							series.GetBubbleSizes().imethod_3(values);
						}
						break;
					}
				}
				else if (record.tag == 2)
				{
					ChartDataSources.ChartDataSource source = (ChartDataSources.ChartDataSource)record.payload;
					if (record.isHeader)
					{
						if (source.GetValueRange() == null)
						{
							source.SetValueRange(range);
						}
						else
						{
							source.GetValueRange().imethod_3(values);
						}
					}
					else if (source.GetLabelRange() == null)
					{
						source.SetLabelRange(range);
					}
					else
					{
						source.GetLabelRange().imethod_3(values);
					}
				}
			}
		}

		/// <summary>
		/// Row at offset 0, column at 2 and the double at 6. Bytes 4 and 5 are not read.
		/// </summary>
		private double ReadNumberCell(out ushort row, out ushort column)
		{
			ReadPayload();
			row = BitConverter.ToUInt16(payload, 0);
			column = BitConverter.ToUInt16(payload, 2);
			return BitConverter.ToDouble(payload, 6);
		}

		/// <summary>
		/// Byte 6 is looked up in a fixed table of seven codes, each giving its own string from
		/// FeatureFlags.atbh. Any other code gets one default string.
		/// </summary>
		private string ReadErrorCell(out ushort row, out ushort column)
		{
			ReadPayload();
			row = BitConverter.ToUInt16(payload, 0);
			column = BitConverter.ToUInt16(payload, 2);
			byte code = payload[6];
			switch (code)
			{
			case 0:
				return Config2.FeatureFlags.atbh(565024);
			case 7:
				return Config2.FeatureFlags.atbh(565006);
			case 15:
				return Config2.FeatureFlags.atbh(564988);
			case 23:
				return Config2.FeatureFlags.atbh(565056);
			case 29:
				return Config2.FeatureFlags.atbh(565040);
			case 36:
				return Config2.FeatureFlags.atbh(565094);
			case 42:
				return Config2.FeatureFlags.atbh(565082);
			default:
				return Config2.FeatureFlags.atbh(565070);
			}
		}

		/// <summary>
		/// The character count is at offset 6 and a flag byte at 8 selects ASCII (one byte per
		/// character) or UTF-16 (two). Text starts at offset 9. A count of 0 returns an empty
		/// string without looking at the flag.
		/// </summary>
		private string ReadLabelCell(out ushort row, out ushort column)
		{
			ReadPayload();
			row = BitConverter.ToUInt16(payload, 0);
			column = BitConverter.ToUInt16(payload, 2);
			int length = BitConverter.ToUInt16(payload, 6);
			if (length == 0)
			{
				return "";
			}
			if (payload[8] == 0)
			{
				return Encoding.ASCII.GetString(payload, 9, length);
			}
			return Encoding.Unicode.GetString(payload, 9, 2 * length);
		}

		/// <summary>
		/// Marks the chart as having a data table and reads its flag record, then the nested block.
		/// Frame and text records fill one style, which is applied to the table header when the
		/// outer block closes. Ids 10 and 574 inside the block throw IOException.
		/// </summary>
		private void ReadDataTable()
		{
			chart.SetHasDataTable(true);
			ReadDataTableFlags();
			int depth = 0;
			ChartData2.ChartDataTable table = chart.GetDataTable();
			App.Styles.CellStyle style = new App.Styles.CellStyle(workbook, chart);
			while (true)
			{
				recordId = reader.ReadUInt16(idBuffer);
				switch (recordId)
				{
				case 4146:
					ReadFrame(style);
					break;
				case 4147:
					depth++;
					SkipBegin();
					break;
				case 4148:
					SkipEnd();
					depth--;
					if (depth != 0)
					{
						break;
					}
					if (style != null)
					{
						style.ApplyToHeader(table);
					}
					return;
				case 4133:
					ReadText(style, false);
					break;
				case 10:
				case 574:
					throw new IOException(Config2.FeatureFlags.atbh(565108));
				default:
					payloadLength = reader.ReadUInt16(idBuffer);
					reader.SeekRelative(payloadLength);
					break;
				}
			}
		}

		/// <summary>
		/// The low four bits of byte 0 set border, fill, shadow and outline independently, so 5
		/// turns on border and shadow only.
		/// </summary>
		private void ReadDataTableFlags()
		{
			ReadPayload();
			chart.GetDataTable().SetShowBorder((payload[0] & 1) != 0);
			chart.GetDataTable().SetShowFill((payload[0] & 2) != 0);
			chart.GetDataTable().SetShowShadow((payload[0] & 4) != 0);
			chart.GetDataTable().SetShowOutline((payload[0] & 8) != 0);
		}

		/// <summary>
		/// Stores the first record and every directly following 2129, 2132 or 2133 record as
		/// separate payloads in a new list on chart.rdw, replacing any earlier list. The first
		/// other id is pushed back.
		/// </summary>
		private void ReadFutureRecords()
		{
			AppendPayload(recordId);
			ArrayList records = new ArrayList();
			chart.rdw = records;
			records.Add(payload);
			recordId = reader.ReadUInt16(idBuffer);
			while (recordId == 2129 || recordId == 2132 || recordId == 2133)
			{
				AppendPayload(recordId);
				records.Add(payload);
				recordId = reader.ReadUInt16(idBuffer);
			}
			reader.SeekRelative(-2);
		}

		private void SkipFutureBlocks()
		{
			// Steps back so the loop reads the 2129 id that brought control here.
			reader.SeekRelative(-2);
			int length = 0;
			while (true)
			{
				recordId = reader.ReadUInt16(idBuffer);
				switch (recordId)
				{
				// A 2129 wrapper's length covers 4 skipped bytes, an inner id and the inner
				// record. After 6 of those bytes are read, length-6 is skipped. The exception is
				// inner id 4192, which ReadPlacement consumes itself into placements.
				case 2129:
					length = reader.ReadUInt16(idBuffer);
					reader.SeekRelative(4);
					recordId = reader.ReadUInt16(idBuffer);
					ushort inner = recordId;
					// An inner 10 or 574 means the stream ended inside the wrapper, and throws.
					if (inner == 10 || inner == 574)
					{
						throw new IOException(Config2.FeatureFlags.atbh(565146));
					}
					if (inner == 4192)
					{
						ReadPlacement(placements);
					}
					else
					{
						reader.SeekRelative(length - 6);
					}
					break;
				case 2130:
				case 2131:
				case 2132:
				case 2133:
					payloadLength = reader.ReadUInt16(idBuffer);
					reader.SeekRelative(payloadLength);
					break;
				// Any other id ends the run and is pushed back.
				default:
					reader.SeekRelative(-2);
					return;
				}
			}
		}

		/// <summary>
		/// Five consecutive UInt16 values. aoay is the key that FindPlacement compares with a style
		/// or font index.
		/// </summary>
		private void ReadPlacement(ArrayList target)
		{
			ReadPayload();
			Packets.Placement.PlacementInfo placement = new Packets.Placement.PlacementInfo(chart, 0, false);
			placement.Left = BitConverter.ToUInt16(payload, 0);
			placement.Top = BitConverter.ToUInt16(payload, 2);
			placement.Range = BitConverter.ToUInt16(payload, 4);
			placement.Scale = BitConverter.ToUInt16(payload, 6);
			placement.aoay = BitConverter.ToUInt16(payload, 8);
			target.Add(placement);
		}

		/// <summary>
		/// An index of 65535 becomes 0, so the result is in 0 to 65534.
		/// </summary>
		private int ReadStyleIndex()
		{
			ReadPayload();
			int index = BitConverter.ToUInt16(payload, 0);
			if (index == 65535)
			{
				index = 0;
			}
			return index;
		}

		private void FinishChart()
		{
			// Without a plot-area frame record, the plot area gets fill mode 1 and a hidden line.
			if (!hasPlotArea)
			{
				chart.GetPlotArea().GetArea().SetFillMode((bzr.FillMode2)1);
				chart.GetPlotArea().GetLine().SetVisible(false);
			}
			// The chart type starts from the kind of the group returned by FindItem(false) and may
			// be promoted. 3 series, one group of kind 37 and chart.rel.GetAt(0).HasShadow give
			// 65. 4 series with one gradient group of kind 37 give 66. 4 series whose hidden first
			// group is kind 14, with a visible second group of kind 37, give 67. The same with 5
			// series and a gradient second group gives 68.
			ckw.ActionCode kind = chart.GetPlotGroups().FindItem(false).Kind;
			int shapeCount = chart.GetPlotGroups().Count;
			if (chart.GetSeriesCollection().Count == 3 && shapeCount == 1 && kind == (ckw.ActionCode)37)
			{
				if (chart.rel.GetAt(0).HasShadow)
				{
					kind = (ckw.ActionCode)65;
				}
			}
			else if (chart.GetSeriesCollection().Count == 4)
			{
				if (shapeCount == 1)
				{
					if (kind == (ckw.ActionCode)37 && chart.GetPlotGroups().GetAt(0).HasGradient)
					{
						kind = (ckw.ActionCode)66;
					}
				}
				else if (shapeCount == 2 && !chart.GetPlotGroups().GetAt(0).Visible && chart.GetPlotGroups().GetAt(1).Visible && kind == (ckw.ActionCode)14 && chart.GetPlotGroups().GetAt(1).Kind == (ckw.ActionCode)37)
				{
					kind = (ckw.ActionCode)67;
				}
			}
			else if (chart.GetSeriesCollection().Count == 5 && shapeCount == 2 && !chart.GetPlotGroups().GetAt(0).Visible && chart.GetPlotGroups().GetAt(1).Visible && kind == (ckw.ActionCode)14 && chart.GetPlotGroups().GetAt(1).Kind == (ckw.ActionCode)37 && chart.GetPlotGroups().GetAt(1).HasGradient)
			{
				kind = (ckw.ActionCode)68;
			}
			chart.SetChartTypeInternal(kind);
			// Connectors are truncated only on series that have values.
			foreach (ae.Cell series in chart.GetSeriesCollection())
			{
				if (series.GetValues() != null && series.PeekConnectors() != null)
				{
					series.PeekConnectors().Truncate();
				}
			}
			// When the chart has items, every drawing object not already in edit mode 2 is
			// re-anchored with mode 2 and placement 1.
			if (chart.PeekItems() != null && chart.PeekItems().Count != 0)
			{
				foreach (bwf.DrawingObject drawing in chart.GetDrawingObjects())
				{
					if (drawing.GetEditMode() != (yg.Direction)2)
					{
						drawing.GetLayout().GetAnchor().SetMode((yg.Direction)2);
						drawing.SetPlacement((yg.Direction)1);
					}
				}
			}
			// Data labels for series use chartStyle, or failing that a default-text style. When
			// both exist, the default styles' apjv bits are ORed into chartStyle's own binding.
			if (chartStyle != null || pendingFlags != 0)
			{
				App.Styles.CellStyle style = chartStyle;
				if (defaultStyles != null)
				{
					if (defaultStyles[0] != null)
					{
						if (style == null)
						{
							style = (App.Styles.CellStyle)defaultStyles[0];
						}
						else
						{
							style.GetBinding().apjv |= ((App.Styles.CellStyle)defaultStyles[0]).GetBinding().apjv;
						}
					}
					if (defaultStyles[1] != null)
					{
						if (style == null)
						{
							style = (App.Styles.CellStyle)defaultStyles[1];
						}
						else
						{
							style.GetBinding().apjv |= ((App.Styles.CellStyle)defaultStyles[1]).GetBinding().apjv;
						}
					}
				}
				// Only series records (tag 0) are visited. A series keeps its own label settings
				// when a binding has apjs equal to its queue index and apjt equal to 65535. The
				// others get the style, or else label contents 1, 2, 3 and 4 for pendingFlags bits
				// 1, 2, 16 and 32, so flags 17 enable contents 1 and 3.
				for (int i = 0; i < pendingRecords.Count; i++)
				{
					App.Pending.PendingRecord record = (App.Pending.PendingRecord)pendingRecords[i];
					if (record.tag != 0)
					{
						continue;
					}
					ae.Cell series = (ae.Cell)record.payload;
					bool hasOwnLabel = false;
					if (bindings != null)
					{
						for (int k = 0; k < bindings.Count; k++)
						{
							iv.BindingInfo binding = (iv.BindingInfo)bindings[k];
							if (binding.apjs == i && binding.apjt == 65535)
							{
								hasOwnLabel = true;
								break;
							}
						}
					}
					if (!hasOwnLabel)
					{
						bmj.ConditionalRule rule = series.GetDataLabels();
						if (style != null)
						{
							style.ApplyToField(rule, -1, bindings);
						}
						else
						{
							if ((pendingFlags & 1) != 0)
							{
								rule.SetContent((beh.LabelContentCode)1, true);
							}
							if ((pendingFlags & 2) != 0)
							{
								rule.SetContent((beh.LabelContentCode)2, true);
							}
							if ((pendingFlags & 16) != 0)
							{
								rule.SetContent((beh.LabelContentCode)3, true);
							}
							if ((pendingFlags & 32) != 0)
							{
								rule.SetContent((beh.LabelContentCode)4, true);
							}
						}
					}
				}
			}
			// seriesLinkCount is stored on chart.rfs, and only a nonzero count triggers
			// renumbering.
			chart.rfs = seriesLinkCount;
			if (seriesLinkCount != 0)
			{
				AssignSeriesIndexes();
			}
			// For special chart kinds, the Y-axis area fill mode is reset to 0 unless a wall line
			// was read, and the side wall then copies that area.
			if (App.Windows.WindowCollection.IsSpecialKind(chart.GetChartType()))
			{
				if (!hasAxisFill)
				{
					chart.PeekYAxisArea().SetFillMode((bzr.FillMode2)0);
				}
				chart.GetSideWall().CopyWallFrom(chart.PeekYAxisArea());
			}
		}

		/// <summary>
		/// Numbers legend rules in two passes: series records first in queue order, then trendlines
		/// continue the count. With 3 series and 2 trendlines the rules get 0, 1, 2 and then 3, 4.
		/// The trendlines get series indexes 3-3=0 and 4-3=1, with seriesCount taken from the
		/// series collection.
		/// </summary>
		private void AssignSeriesIndexes()
		{
			int index = 0;
			for (int i = 0; i < pendingRecords.Count; i++)
			{
				App.Pending.PendingRecord record = (App.Pending.PendingRecord)pendingRecords[i];
				if (record.tag == 0)
				{
					if (record.rule != null)
					{
						record.rule.SetItemIndex(index);
					}
					// index advances for every series record, including one without a rule, so
					// numbering follows queue order.
					index++;
				}
			}
			int seriesCount = chart.GetSeriesCollection().Count;
			for (int i = 0; i < pendingRecords.Count; i++)
			{
				App.Pending.PendingRecord record = (App.Pending.PendingRecord)pendingRecords[i];
				if (record.tag == 1)
				{
					if (record.rule != null)
					{
						record.rule.SetItemIndex(index);
					}
					ChartModel.ChartSeries trend = (ChartModel.ChartSeries)record.payload;
					trend.SetSeriesIndex(index - seriesCount);
					index++;
				}
			}
		}

		/// <summary>
		/// Byte 0 equal to 1 marks the secondary group, and four Int16 values at 2, 6, 10 and 14
		/// set the plot-area bounds. Records in the nested block apply to the axis chosen by the
		/// latest 4125 record, so axis records must follow one.
		/// </summary>
		private void ReadAxisGroup()
		{
			ReadPayload();
			bool isSecondary = payload[0] == 1;
			int x = BitConverter.ToInt16(payload, 2);
			int y = BitConverter.ToInt16(payload, 6);
			int width = BitConverter.ToInt16(payload, 10);
			int height = BitConverter.ToInt16(payload, 14);
			chart.GetPlotArea().SetBounds(x, y, width, height);
			Charting.Axes.Axis axis = null;
			int depth = 0;
			Color labelColor = Color.Empty;
			bool autoColor = true;
			App.Styles.CellStyle style = null;
			while (true)
			{
				recordId = reader.ReadUInt16(idBuffer);
				switch (recordId)
				{
				// Choosing an axis resets the label colour state. Byte 0 picks the category, value
				// or series axis, and the first two come from the secondary set when isSecondary
				// is true.
				case 4125:
					ReadPayload();
					autoColor = true;
					labelColor = Color.Empty;
					switch (payload[0])
					{
					case 0:
						axis = isSecondary ? chart.GetSecondaryCategoryAxis() : chart.GetCategoryAxis();
						break;
					case 1:
						axis = isSecondary ? chart.GetSecondaryValueAxis() : chart.GetValueAxis();
						break;
					case 2:
						axis = chart.GetSeriesAxis();
						break;
					}
					axis.IsTextAxis = true;
					break;
				// Returns the explicit label colour, or Color.Empty when automatic. The colour
				// takes effect only when a later 4134 font record is read.
				case 4126:
					labelColor = ReadTickFormat(axis, out autoColor);
					break;
				case 4127:
					ReadValueRange(axis);
					break;
				case 4128:
					ReadCategoryRange(axis);
					break;
				case 4129:
					ReadAxisLine(axis);
					break;
				case 4133:
					style = new App.Styles.CellStyle(workbook, chart);
					ReadText(style, true);
					if (style.PeekBinding() == null)
					{
						break;
					}
					style.ApplyToRow(chart, isSecondary);
					break;
				// The font index links the tick labels to a placement. IsDefaultColor decides
				// whether the colour from 4126 overrides the font's own colour.
				case 4134:
					int styleIndex = ReadStyleIndex();
					if (styleIndex == -1)
					{
						break;
					}
					axis.TickLabels.StyleIndex = styleIndex;
					Packets.Placement.PlacementInfo placement = FindPlacement(styleIndex);
					axis.TickLabels.IsAutoScaleFontInternal(placement != null);
					App.Formatting2.CellFormat format = GetFormat(styleIndex);
					if (IsDefaultColor(format, labelColor))
					{
						break;
					}
					axis.TickLabels.TextFormatter.SetColor(labelColor);
					break;
				case 4116:
					ReadChartGroup(isSecondary);
					break;
				case 4194:
					ReadDateAxis(axis);
					break;
				case 4174:
					ReadNumberFormat(axis);
					break;
				case 4175:
					// The apply flag is the inverse of isSecondary, so only the primary group
					// reads the position. The secondary group skips it.
					ReadPosition(chart.GetPlotArea(), !isSecondary);
					break;
				case 4147:
					depth++;
					SkipBegin();
					break;
				case 4148:
					SkipEnd();
					depth--;
					if (depth != 0)
					{
						break;
					}
					return;
				case 4149:
					ReadPlotArea();
					break;
				// 2206 records at nesting depth 2 are kept as custom axis values. At other depths
				// they are skipped.
				case 2206:
					if (depth == 2)
					{
						if (axis.customValues == null)
						{
							axis.customValues = new ArrayList();
						}
						axis.customValues.Add(ReadCustomValue());
					}
					else
					{
						payloadLength = reader.ReadUInt16(idBuffer);
						reader.SeekRelative(payloadLength);
					}
					break;
				case 2134:
					ReadTickLabelOffset(axis);
					break;
				// 2135 opens a style block whose first record is read as this axis's line format.
				case 2135:
					style = ReadStyleBlock(axis, false);
					if (style.GetBinding() != null)
					{
						style.ApplyToExport(axis, axis.AxisLine, placements);
					}
					break;
				case 10:
				case 574:
					throw new IOException(Config2.FeatureFlags.atbh(565184));
				default:
					payloadLength = reader.ReadUInt16(idBuffer);
					reader.SeekRelative(payloadLength);
					break;
				}
			}
		}

		/// <summary>
		/// A length at offset 12 must fit in the bytes after offset 16. Negative or larger lengths
		/// throw IOException, so a 40-byte payload allows at most 24 bytes.
		/// </summary>
		private byte[] ReadCustomValue()
		{
			ReadPayload();
			int length = BitConverter.ToInt32(payload, 12);
			if (length < 0 || length > payload.Length - 16)
			{
				throw new IOException();
			}
			byte[] data = new byte[length];
			Array.Copy(payload, 16, data, 0, length);
			return data;
		}

		/// <summary>
		/// An empty colour counts as default unless the format's max value is set (not -1) and at
		/// most 56: -1 and 60 give true, 10 gives false. A real colour is default only when it
		/// equals the format's colour.
		/// </summary>
		internal static bool IsDefaultColor(App.Formatting2.CellFormat format, Color color)
		{
			if (color.IsEmpty)
			{
				if (format.GetMaxValue() != -1)
				{
					return format.GetMaxValue() > 56;
				}
				return true;
			}
			return format.GetColor().Equals(color);
		}

		private App.Formatting2.CellFormat GetFormat(int index)
		{
			return workbook.GetFormat(index);
		}

		/// <summary>
		/// Linear search of the chart's placements for the first one whose aoay equals index.
		/// Returns null when none matches.
		/// </summary>
		private Packets.Placement.PlacementInfo FindPlacement(int index)
		{
			foreach (Packets.Placement.PlacementInfo placement in chart.GetPlacements())
			{
				if (placement.aoay == index)
				{
					return placement;
				}
			}
			return null;
		}

		private App.Styles.CellStyle ReadStyleBlock(Charting.Axes.Axis axis, bool dirty)
		{
			// If the block did not open with 2135, the opening record is skipped by its length.
			// Otherwise it is read as the axis line format for axis.
			if (recordId != 2135)
			{
				payloadLength = reader.ReadUInt16(idBuffer);
				reader.SeekRelative(payloadLength);
			}
			else
			{
				ReadAxisLineFormat(axis);
			}
			int length = 0;
			App.Styles.CellStyle style = new App.Styles.CellStyle(workbook, chart);
			// A dirty style never adds its binding to the shared bindings list.
			style.SetDirty(dirty);
			int depth = 0;
			while (true)
			{
				recordId = reader.ReadUInt16(idBuffer);
				switch (recordId)
				{
				// Contents come in 2129 wrappers: a length, four skipped bytes, then an inner id
				// whose record the inner readers consume. length counts those 6 bytes plus the
				// inner record.
				case 2129:
					length = reader.ReadUInt16(idBuffer);
					reader.SeekRelative(4);
					recordId = reader.ReadUInt16(idBuffer);
					switch (recordId)
					{
					case 10:
					case 574:
						throw new IOException(Config2.FeatureFlags.atbh(565222));
					case 4109:
						style.SetText(ReadSeriesText());
						break;
					case 4106:
						ReadAreaFormat(style.GetArea());
						break;
					case 4103:
						ReadLineFormat(style.GetLine());
						break;
					case 4146:
						ReadFrameFlags(style);
						break;
					// An inner begin or end only changes depth and the rest of the wrapper is
					// skipped. The style is returned when an inner 4164 brings depth back to 0.
					case 4147:
						reader.SeekRelative(length - 6);
						depth++;
						break;
					case 4133:
						ReadTextProperties(style);
						break;
					// This wrapper may carry bytes after the inner record. 8 bytes are the skipped
					// four, the inner id and its length, so a 30-byte wrapper around a 2-byte
					// payload skips 20 more.
					case 4134:
						style.SetColorIndex(ReadStyleIndex());
						style.aphn = FindPlacement(style.FontIndex());
						if (payloadLength + 8 < length)
						{
							reader.SeekRelative(length - 8 - payloadLength);
						}
						break;
					case 4135:
						ReadObjectLink(style.GetBinding());
						if (style.GetBinding().apjr != 4 || style.GetDirty())
						{
							break;
						}
						if (bindings == null)
						{
							bindings = new ArrayList();
						}
						bindings.Add(style.GetBinding());
						break;
					case 4198:
						ReadPictureChunks(style.GetArea());
						break;
					case 4175:
						ReadPosition(style, true);
						break;
					case 4177:
						ReadLinkedFormula(style);
						break;
					case 4164:
						reader.SeekRelative(length - 6);
						depth--;
						if (depth != 0)
						{
							break;
						}
						return style;
					default:
						reader.SeekRelative(length - 6);
						break;
					}
					break;
				// Other future records between wrappers are skipped by length. 2155 adds
				// label-extension data to the current binding.
				case 2130:
				case 2131:
				case 2132:
				case 2133:
					payloadLength = reader.ReadUInt16(idBuffer);
					reader.SeekRelative(payloadLength);
					break;
				case 2155:
					ReadLabelExtension(style.PeekBinding());
					break;
				// Any other id ends the block and is pushed back.
				default:
					reader.SeekRelative(-2);
					return style;
				}
			}
		}

		/// <summary>
		/// Collects picture data split over wrapped records. After each chunk it peeks for a 2129
		/// wrapper holding 4198 or 60. Otherwise it rewinds 2 bytes when no wrapper follows, or 10
		/// bytes (id, length, four skipped bytes and inner id) when the wrapper holds something
		/// else. The joined chunks are then loaded as the fill picture.
		/// </summary>
		private void ReadPictureChunks(chw.AxisLabelStyle style)
		{
			ArrayList chunks = new ArrayList();
			while (true)
			{
				ReadPayload();
				chunks.Add(payload);
				recordId = reader.ReadUInt16(idBuffer);
				if (recordId != 2129)
				{
					reader.SeekRelative(-2);
					break;
				}
				reader.SeekRelative(6);
				recordId = reader.ReadUInt16(idBuffer);
				if (recordId != 4198 && recordId != 60)
				{
					reader.SeekRelative(-10);
					break;
				}
			}
			style.GetFill().LoadPicture(style.GetFill().JoinChunks(chunks), false);
		}

		/// <summary>
		/// The payload is always consumed, but settings apply only when the fill already holds a
		/// picture. Byte 0 values 2 and 3 pick faces 1 and 2, anything else 0. Only face 2 reads a
		/// scale double at offset 6.
		/// </summary>
		private void ReadPictureSettings(chw.AxisLabelStyle style)
		{
			ReadPayload();
			Pictures2.PictureItem picture = style.GetFill().GetPictureIfPresent();
			if (picture == null)
			{
				return;
			}
			TextStyling.TextStyle settings = new TextStyling.TextStyle();
			switch (payload[0])
			{
			case 2:
				settings.SetFontFace((cre.AccentKind)1);
				break;
			case 3:
				settings.SetFontFace((cre.AccentKind)2);
				break;
			default:
				settings.SetFontFace((cre.AccentKind)0);
				break;
			}
			settings.charset = BitConverter.ToUInt16(payload, 2);
			settings.SetFlags(BitConverter.ToUInt16(payload, 4));
			if (settings.GetFontFace() == (cre.AccentKind)2)
			{
				settings.SetScale(BitConverter.ToDouble(payload, 6));
			}
			picture.ColorSettings = settings;
		}

		/// <summary>
		/// Reads the current chunk and every directly following 4198 or 60 record, pushes back the
		/// first other id, then loads the joined chunks.
		/// </summary>
		private void ReadContinuedPicture(chw.AxisLabelStyle style)
		{
			ArrayList chunks = new ArrayList();
			do
			{
				ReadPayload();
				chunks.Add(payload);
				recordId = reader.ReadUInt16(idBuffer);
			}
			while (recordId == 4198 || recordId == 60);
			reader.SeekRelative(-2);
			style.GetFill().LoadPicture(style.GetFill().JoinChunks(chunks), false);
		}

		/// <summary>
		/// Bit 2 of byte 14 sets line visibility. Byte 4 values 1, 2, 5, 8 and 9 set the same
		/// numeric TickLabelPosition, and other values leave it unchanged.
		/// </summary>
		private void ReadAxisLineFormat(Charting.Axes.Axis axis)
		{
			ReadPayload();
			axis.IsAxisLineVisible = (payload[14] & 2) != 0;
			switch (payload[4])
			{
			case 1:
				axis.TickLabelPosition = (p.RecordKind)1;
				break;
			case 2:
				axis.TickLabelPosition = (p.RecordKind)2;
				break;
			case 5:
				axis.TickLabelPosition = (p.RecordKind)5;
				break;
			case 8:
				axis.TickLabelPosition = (p.RecordKind)8;
				break;
			case 9:
				axis.TickLabelPosition = (p.RecordKind)9;
				break;
			}
		}

		/// <summary>
		/// Only axes of type 0 take the label offset from offset 4. The auto-spacing flag from byte
		/// 8 applies only when TickLabelSpacing is 1.
		/// </summary>
		private void ReadTickLabelOffset(Charting.Axes.Axis axis)
		{
			ReadPayload();
			if ((int)axis.AxisType == 0)
			{
				axis.TickLabels.LabelOffset = BitConverter.ToUInt16(payload, 4);
				if (axis.TickLabelSpacing == 1)
				{
					axis.IsTickLabelSpacingAuto = (payload[8] & 1) != 0;
				}
			}
		}

		/// <summary>
		/// Bytes 0 and 1 map the minimum and maximum bound codes, and byte 2 the reference. The
		/// label background is mode 0 when bit 2 of byte 24 is set, otherwise it comes from byte 3.
		/// </summary>
		private Color ReadTickFormat(Charting.Axes.Axis axis, out bool autoColor)
		{
			ReadPayload();
			switch (payload[0])
			{
			case 0:
				axis.Minimum = (azd.AxisBound)2;
				break;
			case 1:
				axis.Minimum = (azd.AxisBound)1;
				break;
			case 2:
				axis.Minimum = (azd.AxisBound)3;
				break;
			case 3:
				axis.Minimum = (azd.AxisBound)0;
				break;
			}
			switch (payload[1])
			{
			case 0:
				axis.Maximum = (azd.AxisBound)2;
				break;
			case 1:
				axis.Maximum = (azd.AxisBound)1;
				break;
			case 2:
				axis.Maximum = (azd.AxisBound)3;
				break;
			case 3:
				axis.Maximum = (azd.AxisBound)0;
				break;
			}
			switch (payload[2])
			{
			case 0:
				axis.Reference = (amn.AxisReference)3;
				break;
			case 1:
				axis.Reference = (amn.AxisReference)1;
				break;
			case 2:
				axis.Reference = (amn.AxisReference)0;
				break;
			case 3:
				axis.Reference = (amn.AxisReference)2;
				break;
			}
			if ((payload[24] & 2) != 0)
			{
				axis.TickLabels.BackgroundMode = (bom.AxisPositionKind)0;
			}
			else
			{
				switch (payload[3])
				{
				case 1:
					axis.TickLabels.BackgroundMode = (bom.AxisPositionKind)2;
					break;
				case 2:
					axis.TickLabels.BackgroundMode = (bom.AxisPositionKind)1;
					break;
				}
			}
			// Rotation byte 28 is used unless bit 32 of byte 24 is set. Values above 90 other than
			// 255 become 90 minus the value, so 135 gives -45. 255 and 0 to 90 pass through.
			if ((payload[24] & 32) == 0)
			{
				if (payload[28] > 90 && payload[28] != 255)
				{
					axis.TickLabels.RotationAngle = 90 - payload[28];
				}
				else
				{
					axis.TickLabels.RotationAngle = payload[28];
				}
			}
			if ((payload[25] & 64) != 0)
			{
				axis.TickLabels.TextFormat = (jf.AlignmentKind)1;
			}
			else if ((payload[25] & 128) != 0)
			{
				axis.TickLabels.TextFormat = (jf.AlignmentKind)2;
			}
			// Bit 1 of byte 24 means automatic colour. Otherwise RGB comes from bytes 4 to 6.
			autoColor = (payload[24] & 1) != 0;
			if (!autoColor)
			{
				return ReadRgb(payload, 4);
			}
			return Color.Empty;
		}

		/// <summary>
		/// Unlinks the number format. A non-empty format string for the index becomes the label
		/// format text, otherwise the numeric index is stored. FindFormatString returns an empty
		/// string when nothing matches.
		/// </summary>
		private void ReadNumberFormat(Charting.Axes.Axis axis)
		{
			ReadPayload();
			Charting.Labels2.TickLabels labels = axis.TickLabels;
			labels.IsNumberFormatLinked = false;
			int formatIndex = BitConverter.ToUInt16(payload, 0);
			string format = FindFormatString(formatIndex);
			if (format != null && format != "")
			{
				labels.FormatText = format;
				return;
			}
			labels.NumberFormatIndexInternal(formatIndex);
		}

		/// <summary>
		/// Gets or creates the plot group at the UInt16 index at offset 18. Visible mirrors
		/// isSecondary, and bit 1 of byte 16 locks the group. When the nested block closes,
		/// ApplyDataFormat refines the group's kind from the formats read inside.
		/// </summary>
		private void ReadChartGroup(bool isSecondary)
		{
			ReadPayload();
			int shapeIndex = BitConverter.ToUInt16(payload, 18);
			App.Shapes3.ShapeModel shape = chart.GetPlotGroups().GetOrCreate(shapeIndex);
			shape.Visible = isSecondary;
			shape.IsLocked = (payload[16] & 1) != 0;
			int depth = 0;
			while (true)
			{
				recordId = reader.ReadUInt16(idBuffer);
				switch (recordId)
				{
				case 4147:
					depth++;
					SkipBegin();
					break;
				case 4148:
					SkipEnd();
					depth--;
					if (depth != 0)
					{
						break;
					}
					ApplyDataFormat(shape);
					return;
				case 4117:
					ReadLegend();
					break;
				case 4119:
					ReadBar(shape);
					break;
				case 4120:
					ReadLine(shape);
					break;
				case 4121:
					ReadPie(shape);
					break;
				case 4122:
					ReadArea(shape);
					break;
				case 4123:
					ReadScatter(shape);
					break;
				case 4124:
					ReadChartLine(shape);
					break;
				case 4130:
					SkipChartLink(shape);
					break;
				case 4132:
					ReadDefaultText();
					break;
				// 4199 keeps the raw payload as the group's data and turns auto scale off.
				case 4199:
					ReadPayload();
					shape.Data = payload;
					shape.SetAutoScale(false);
					break;
				case 4193:
					ReadBarOfPie(shape);
					break;
				case 4154:
					ReadChart3D(shape);
					break;
				case 4157:
					ReadDropBar(shape);
					break;
				case 4158:
					ReadRadar(shape);
					break;
				case 4159:
					ReadSurface(shape);
					break;
				case 4160:
					ReadRadarArea(shape);
					break;
				case 4102:
					ReadDataFormat(shape);
					break;
				// A 2154 block here becomes chartStyle, and a later block replaces an earlier one.
				case 2154:
					chartStyle = ReadStyleBlock(null, true);
					break;
				case 10:
				case 574:
					throw new IOException(Config2.FeatureFlags.atbh(565260));
				default:
					payloadLength = reader.ReadUInt16(idBuffer);
					reader.SeekRelative(payloadLength);
					break;
				}
			}
		}

		/// <summary>
		/// Marks the group as having a gradient and reads area, line and picture records into its
		/// GradientStart host. If another 4157 follows when the block closes, its payload is read
		/// and its records go into the same host. Any other id is pushed back and ends the method.
		/// </summary>
		private void ReadDropBar(App.Shapes3.ShapeModel shape)
		{
			ReadPayload();
			shape.SetGradientRaw(true);
			Binding2.BindingHost host = shape.GradientStart;
			int depth = 0;
			while (true)
			{
				recordId = reader.ReadUInt16(idBuffer);
				switch (recordId)
				{
				case 4198:
					ReadContinuedPicture(host.GetDataBinding());
					break;
				case 4147:
					depth++;
					SkipBegin();
					break;
				case 4148:
					SkipEnd();
					depth--;
					if (depth != 0)
					{
						break;
					}
					recordId = reader.ReadUInt16(idBuffer);
					if (recordId != 4157)
					{
						reader.SeekRelative(-2);
						return;
					}
					ReadPayload();
					break;
				case 4106:
					ReadAreaFormat(host.GetDataBinding());
					break;
				case 4103:
					ReadLineFormat(host.GetViewBinding());
					break;
				case 10:
				case 574:
					throw new IOException(Config2.FeatureFlags.atbh(565298));
				default:
					payloadLength = reader.ReadUInt16(idBuffer);
					reader.SeekRelative(payloadLength);
					break;
				}
			}
		}

		/// <summary>
		/// Bit 1 of byte 0 chooses kind 69 over 70, and bit 2 sets dirty.
		/// </summary>
		private void ReadSurface(App.Shapes3.ShapeModel shape)
		{
			ReadPayload();
			if ((payload[0] & 1) != 0)
			{
				shape.SetKindRaw((ckw.ActionCode)69);
			}
			else
			{
				shape.SetKindRaw((ckw.ActionCode)70);
			}
			shape.SetDirty((payload[0] & 2) != 0);
		}

		/// <summary>
		/// Bit 1 of byte 0 enables the group, and the kind is always 59.
		/// </summary>
		private void ReadRadarArea(App.Shapes3.ShapeModel shape)
		{
			ReadPayload();
			shape.Enabled = (payload[0] & 1) != 0;
			shape.SetKindRaw((ckw.ActionCode)59);
		}

		private void ReadRadar(App.Shapes3.ShapeModel shape)
		{
			ReadPayload();
			shape.Enabled = (payload[0] & 1) != 0;
			shape.SetDirty((payload[0] & 2) != 0);
			shape.SetKindRaw((ckw.ActionCode)58);
		}

		/// <summary>
		/// Byte 0 bits are 1 stacked, 2 percent and 4 dirty. Unstacked gives kind 0, stacked 1 and
		/// stacked percent 2. The percent bit alone is ignored.
		/// </summary>
		private void ReadArea(App.Shapes3.ShapeModel shape)
		{
			ReadPayload();
			bool stacked = (payload[0] & 1) != 0;
			bool percent = (payload[0] & 2) != 0;
			shape.SetDirty((payload[0] & 4) != 0);
			if (stacked)
			{
				if (percent)
				{
					shape.SetKindRaw((ckw.ActionCode)2);
					return;
				}
				shape.SetKindRaw((ckw.ActionCode)1);
				return;
			}
			shape.SetKindRaw((ckw.ActionCode)0);
		}

		/// <summary>
		/// Byte 0 values 0 to 3 choose the border, shadow, outline or glow format, and the first
		/// three also switch that feature on. The next record must be a 4103 line format or
		/// IOException is thrown. Other values return without reading further.
		/// </summary>
		private void ReadChartLine(App.Shapes3.ShapeModel shape)
		{
			ReadPayload();
			pi.AreaFormatSource format = null;
			switch (payload[0])
			{
			case 0:
				shape.SetBorderRaw(true);
				format = shape.Border;
				break;
			case 1:
				shape.SetHasShadowRaw(true);
				format = shape.Shadow;
				break;
			case 2:
				shape.SetOutlineRaw(true);
				format = shape.Outline;
				break;
			case 3:
				format = shape.Glow;
				break;
			}
			if (format == null)
			{
				return;
			}
			recordId = reader.ReadUInt16(idBuffer);
			if (recordId != 4103)
			{
				throw new IOException(Config2.FeatureFlags.atbh(565336));
			}
			ReadLineFormat(format);
		}

		/// <summary>
		/// Bit 1 of byte 4 gives kind 12 and reads dirty, Selected, Spacing and Color from the
		/// payload. Otherwise the group becomes kind 63, which ApplyDataFormat refines later.
		/// </summary>
		private void ReadScatter(App.Shapes3.ShapeModel shape)
		{
			ReadPayload();
			if ((payload[4] & 1) != 0)
			{
				shape.SetDirty((payload[4] & 4) != 0);
				shape.Selected = (payload[4] & 2) != 0;
				shape.SetKindRaw((ckw.ActionCode)12);
				shape.Spacing = BitConverter.ToUInt16(payload, 0);
				switch (payload[2])
				{
				case 1:
					shape.Color = (bbp.BoolKind)0;
					break;
				case 2:
					shape.Color = (bbp.BoolKind)1;
					break;
				}
				return;
			}
			shape.SetKindRaw((ckw.ActionCode)63);
		}

		/// <summary>
		/// Byte 0 of 0 returns at once. Values 1 and 2 give kinds 46 and 49, and other values keep
		/// the kind but go on. Unless byte 1 is 1, byte 2 picks the split pattern and where its
		/// scale comes from: the Int16 at 4 or 6, the double at 12, or auto scale off for 3.
		/// </summary>
		private void ReadBarOfPie(App.Shapes3.ShapeModel shape)
		{
			ReadPayload();
			switch (payload[0])
			{
			case 0:
				return;
			case 1:
				shape.SetKindRaw((ckw.ActionCode)46);
				break;
			case 2:
				shape.SetKindRaw((ckw.ActionCode)49);
				break;
			}
			if (payload[1] != 1)
			{
				switch (payload[2])
				{
				case 0:
					shape.Pattern = (v.DashStyleKind)0;
					shape.Scale = BitConverter.ToInt16(payload, 4);
					break;
				case 1:
					shape.Pattern = (v.DashStyleKind)1;
					shape.Scale = BitConverter.ToInt16(payload, 6);
					break;
				case 2:
					shape.Pattern = (v.DashStyleKind)2;
					shape.Scale = BitConverter.ToDouble(payload, 12);
					break;
				case 3:
					shape.Pattern = (v.DashStyleKind)3;
					shape.SetAutoScale(false);
					break;
				}
			}
			shape.Size = BitConverter.ToUInt16(payload, 8);
			shape.Thickness = BitConverter.ToUInt16(payload, 10);
			shape.SetDirty((payload[20] & 1) != 0);
		}

		/// <summary>
		/// Angle and radius come from offsets 0 and 2. A radius of 0 gives kind 44, any other value
		/// 35.
		/// </summary>
		private void ReadPie(App.Shapes3.ShapeModel shape)
		{
			ReadPayload();
			shape.Angle = BitConverter.ToUInt16(payload, 0);
			shape.Radius = BitConverter.ToUInt16(payload, 2);
			shape.SetDirty((payload[4] & 1) != 0);
			shape.Smooth = (payload[4] & 2) != 0;
			if (shape.Radius == 0)
			{
				shape.SetKindRaw((ckw.ActionCode)44);
				return;
			}
			shape.SetKindRaw((ckw.ActionCode)35);
		}

		/// <summary>
		/// The kind defaults to 40. Stacked gives 41, stacked percent 42, and the percent bit alone
		/// is ignored.
		/// </summary>
		private void ReadLine(App.Shapes3.ShapeModel shape)
		{
			ReadPayload();
			bool stacked = (payload[0] & 1) != 0;
			bool percent = (payload[0] & 2) != 0;
			shape.SetDirty((payload[0] & 4) != 0);
			ckw.ActionCode kind = (ckw.ActionCode)40;
			if (stacked)
			{
				kind = percent ? (ckw.ActionCode)42 : (ckw.ActionCode)41;
			}
			shape.SetKindRaw(kind);
		}

		/// <summary>
		/// Skips 12 bytes without reading them, and leaves the shape unchanged.
		/// </summary>
		private void SkipChartLink(App.Shapes3.ShapeModel shape)
		{
			reader.SeekRelative(12);
		}

		/// <summary>
		/// Stores the view angles and depths on the chart, then converts the group's flat kind to
		/// its 3D counterpart. Kinds 69 and 70 become 71 and 72 only at elevation 90 and rotation
		/// 0. Kind 14 becomes 18 when bit 2 of byte 12 is set, otherwise 17. Kinds not listed keep
		/// their value.
		/// </summary>
		private void ReadChart3D(App.Shapes3.ShapeModel shape)
		{
			ReadPayload();
			chart.SetRotation(BitConverter.ToInt16(payload, 0));
			chart.SetElevation(BitConverter.ToInt16(payload, 2));
			chart.SetPerspective(BitConverter.ToInt16(payload, 4));
			chart.SetHeightPercent(BitConverter.ToInt16(payload, 6));
			chart.SetDepthPercent(BitConverter.ToInt16(payload, 8));
			chart.SetGapDepth(BitConverter.ToInt16(payload, 10));
			chart.SetAutoScaling((payload[12] & 4) != 0);
			chart.SetWalls2D((payload[12] & 32) != 0);
			// The right-angle flag is stored inverted: a clear bit 1 means true.
			chart.SetRightAngleAxes((payload[12] & 1) == 0);
			bool clustered = (payload[12] & 2) != 0;
			switch (shape.Kind)
			{
			case (ckw.ActionCode)69:
				if (chart.GetElevation() == 90 && chart.GetRotation() == 0)
				{
					shape.SetKindRaw((ckw.ActionCode)71);
				}
				return;
			case (ckw.ActionCode)70:
				if (chart.GetElevation() == 90 && chart.GetRotation() == 0)
				{
					shape.SetKindRaw((ckw.ActionCode)72);
				}
				return;
			case (ckw.ActionCode)37:
			case (ckw.ActionCode)38:
			case (ckw.ActionCode)39:
			case (ckw.ActionCode)40:
			case (ckw.ActionCode)41:
			case (ckw.ActionCode)42:
				shape.SetKindRaw((ckw.ActionCode)43);
				return;
			case (ckw.ActionCode)44:
				shape.SetKindRaw((ckw.ActionCode)45);
				return;
			case (ckw.ActionCode)47:
				shape.SetKindRaw((ckw.ActionCode)48);
				return;
			case (ckw.ActionCode)0:
				shape.SetKindRaw((ckw.ActionCode)3);
				return;
			case (ckw.ActionCode)1:
				shape.SetKindRaw((ckw.ActionCode)4);
				return;
			case (ckw.ActionCode)2:
				shape.SetKindRaw((ckw.ActionCode)5);
				return;
			case (ckw.ActionCode)6:
				shape.SetKindRaw((ckw.ActionCode)9);
				return;
			case (ckw.ActionCode)7:
				shape.SetKindRaw((ckw.ActionCode)10);
				return;
			case (ckw.ActionCode)8:
				shape.SetKindRaw((ckw.ActionCode)11);
				return;
			case (ckw.ActionCode)14:
				if (clustered)
				{
					shape.SetKindRaw((ckw.ActionCode)18);
					return;
				}
				shape.SetKindRaw((ckw.ActionCode)17);
				return;
			case (ckw.ActionCode)15:
				shape.SetKindRaw((ckw.ActionCode)19);
				return;
			case (ckw.ActionCode)16:
				shape.SetKindRaw((ckw.ActionCode)20);
				return;
			}
		}

		/// <summary>
		/// The first Int16 is stored negated, so 50 becomes -50. Bit 1 picks family 6 or 14. Bits 2
		/// and 4 add stacked or percent (+1 or +2 on the family), and percent without stacked is
		/// ignored.
		/// </summary>
		private void ReadBar(App.Shapes3.ShapeModel shape)
		{
			ReadPayload();
			shape.Offset = -BitConverter.ToInt16(payload, 0);
			shape.Thickness = BitConverter.ToInt16(payload, 2);
			bool vertical = (payload[4] & 1) != 0;
			bool stacked = (payload[4] & 2) != 0;
			bool percent = (payload[4] & 4) != 0;
			shape.SetDirty((payload[4] & 8) != 0);
			ckw.ActionCode kind;
			if (vertical)
			{
				kind = (ckw.ActionCode)6;
				if (stacked)
				{
					kind = percent ? (ckw.ActionCode)8 : (ckw.ActionCode)7;
				}
			}
			else
			{
				kind = (ckw.ActionCode)14;
				if (stacked)
				{
					kind = percent ? (ckw.ActionCode)16 : (ckw.ActionCode)15;
				}
			}
			shape.SetKindRaw(kind);
		}

		/// <summary>
		/// Marks the chart as updated and reads the layout. Text, frame and payload records are
		/// gathered into one style, which is applied to the legend when the block ends.
		/// </summary>
		private void ReadLegend()
		{
			chart.SetUpdated(true);
			Ui.ScalableViews.ScalableForm legend = chart.GetLegend();
			ReadLegendLayout(legend);
			int depth = 0;
			App.Styles.CellStyle style = new App.Styles.CellStyle(workbook, chart);
			while (true)
			{
				recordId = reader.ReadUInt16(idBuffer);
				switch (recordId)
				{
				case 4133:
					ReadText(style, false);
					break;
				case 2213:
					ReadPayload();
					style.aphr = new byte[payloadLength];
					Array.Copy(payload, 0, style.aphr, 0, payloadLength);
					break;
				case 4175:
					ReadLegendPosition(legend);
					break;
				case 4146:
					ReadFrame(style);
					break;
				case 4147:
					depth++;
					SkipBegin();
					break;
				case 4148:
					SkipEnd();
					depth--;
					if (depth != 0)
					{
						break;
					}
					style.ApplyWithPayloads(legend, true);
					return;
				case 2205:
					ReadPayload();
					style.payload = new byte[payloadLength];
					Array.Copy(payload, 0, style.payload, 0, payloadLength);
					break;
				case 10:
				case 574:
					throw new IOException(Config2.FeatureFlags.atbh(565374));
				default:
					payloadLength = reader.ReadUInt16(idBuffer);
					reader.SeekRelative(payloadLength);
					break;
				}
			}
		}

		/// <summary>
		/// Position and size apply only when both x and y at offsets 0 and 4 are non-negative, and
		/// a zero width or height keeps the current value. Byte 16 picks the scale mode. 7 becomes
		/// 3 when the legend is auto-positioned, and unlisted values leave the mode unchanged.
		/// </summary>
		private void ReadLegendLayout(Ui.ScalableViews.ScalableForm legend)
		{
			ReadPayload();
			legend.SetScaleChanged((payload[18] & 16) != 0);
			int x = BitConverter.ToInt32(payload, 0);
			int y = BitConverter.ToInt32(payload, 4);
			if (x >= 0 && y >= 0)
			{
				legend.SetXValue(x);
				legend.SetYValue(y);
				int size = BitConverter.ToInt32(payload, 8);
				if (size != 0)
				{
					legend.SetWidthValue(size);
				}
				size = BitConverter.ToInt32(payload, 12);
				if (size != 0)
				{
					legend.SetHeightValue(size);
				}
				legend.SetAutoLeft((payload[18] & 4) != 0);
				legend.SetAutoTop((payload[18] & 8) != 0);
			}
			switch (payload[16])
			{
			case 0:
				legend.ApplyScaleMode((cft.Category)0);
				return;
			case 1:
				legend.ApplyScaleMode((cft.Category)1);
				return;
			case 2:
				legend.ApplyScaleMode((cft.Category)2);
				return;
			case 3:
				legend.ApplyScaleMode((cft.Category)3);
				return;
			case 4:
				legend.ApplyScaleMode((cft.Category)4);
				return;
			case 7:
				if (legend.IsAutoPosition())
				{
					legend.ApplyScaleMode((cft.Category)3);
					return;
				}
				legend.ApplyScaleMode((cft.Category)7);
				return;
			}
		}

		/// <summary>
		/// Skips the two-byte length of the current record and requires the next id to be a 4146
		/// frame, which is read into the plot area. hasPlotArea then stops FinishChart from hiding
		/// it.
		/// </summary>
		private void ReadPlotArea()
		{
			hasPlotArea = true;
			reader.SeekRelative(2);
			ushort id = reader.ReadUInt16(idBuffer);
			if (id != 4146)
			{
				throw new IOException(Config2.FeatureFlags.atbh(565412));
			}
			ReadFrame(chart.GetPlotArea());
		}

		/// <summary>
		/// Byte 40 holds flags. Each of bits 1 to 16 set means automatic, so the matching double at
		/// 0, 8, 16, 24 or 32 is read only when its bit is clear. With bit 32 set the axis is
		/// logarithmic and stored values are exponents, so 2 becomes 10^2 = 100.
		/// </summary>
		private void ReadValueRange(Charting.Axes.Axis axis)
		{
			ReadPayload();
			byte flags = payload[40];
			bool logScale = (flags & 32) != 0;
			axis.IsLogScale = logScale;
			if ((flags & 1) == 0)
			{
				if (logScale)
				{
					axis.NumericValue = Math.Pow(10d, BitConverter.ToDouble(payload, 0));
				}
				else
				{
					axis.NumericValue = BitConverter.ToDouble(payload, 0);
				}
			}
			if ((flags & 2) == 0)
			{
				if (logScale)
				{
					axis.RawValue = Math.Pow(10d, BitConverter.ToDouble(payload, 8));
				}
				else
				{
					axis.RawValue = BitConverter.ToDouble(payload, 8);
				}
			}
			if ((flags & 4) == 0)
			{
				if (logScale)
				{
					axis.MajorUnit = Math.Pow(10d, BitConverter.ToDouble(payload, 16));
				}
				else
				{
					axis.MajorUnit = BitConverter.ToDouble(payload, 16);
				}
			}
			if ((flags & 8) == 0)
			{
				if (logScale)
				{
					axis.MinorUnit = Math.Pow(10d, BitConverter.ToDouble(payload, 24));
				}
				else
				{
					axis.MinorUnit = BitConverter.ToDouble(payload, 24);
				}
			}
			if ((flags & 16) == 0)
			{
				if (logScale)
				{
					axis.CrossValueInternal(Math.Pow(10d, BitConverter.ToDouble(payload, 32)));
				}
				else
				{
					axis.CrossValueInternal(BitConverter.ToDouble(payload, 32));
				}
			}
			// Bit 64 reverses the axis. Bit 128 sets cross type 1, and a clear bit leaves the
			// cross type unchanged.
			axis.IsReversed = (flags & 64) != 0;
			if ((flags & 128) != 0)
			{
				axis.CrossType = (boe.AxisValueMode)1;
			}
		}

		/// <summary>
		/// Byte 0 names the target: 0 the gridline format, 1 and 2 new major and minor gridlines, 3
		/// walls or floor. Any other value throws. A 4103 line format must follow, and for 3 also a
		/// 4106 area format, with an optional 4198 picture after it.
		/// </summary>
		private void ReadAxisLine(Charting.Axes.Axis axis)
		{
			ReadPayload();
			byte lineKind = payload[0];
			ushort next = reader.ReadUInt16(idBuffer);
			if (next != 4103)
			{
				throw new IOException(Config2.FeatureFlags.atbh(565450));
			}
			switch (lineKind)
			{
			case 0:
				ReadGridlineFormat(axis);
				return;
			case 1:
				pi.AreaFormatSource major = new pi.AreaFormatSource(chart, axis);
				ReadLineFormat(major);
				axis.MajorGridlinesInternal(major);
				return;
			case 2:
				pi.AreaFormatSource minor = new pi.AreaFormatSource(chart, axis);
				ReadLineFormat(minor);
				axis.MinorGridlinesInternal(minor);
				return;
			// Axis type 1 draws into the floor. Every other type uses the walls and sets
			// hasAxisFill.
			case 3:
				if ((int)axis.AxisType == 0)
				{
					hasAxisFill = true;
					ReadLineFormat(chart.GetWalls().GetLine());
				}
				else if (axis.AxisType == (bvf.AxisType)1)
				{
					ReadLineFormat(chart.GetFloor().GetLine());
				}
				else
				{
					hasAxisFill = true;
					ReadLineFormat(chart.GetWalls().GetLine());
				}
				next = reader.ReadUInt16(idBuffer);
				if (next != 4106)
				{
					throw new IOException(Config2.FeatureFlags.atbh(565526));
				}
				chw.AxisLabelStyle wall = axis.AxisType == (bvf.AxisType)1 ? chart.GetFloor() : chart.GetWalls();
				ReadAreaFormat(wall);
				next = reader.ReadUInt16(idBuffer);
				if (next != 4198)
				{
					reader.SeekRelative(-2);
					return;
				}
				ReadContinuedPicture(wall);
				return;
			default:
				throw new IOException(Config2.FeatureFlags.atbh(565488));
			}
		}

		/// <summary>
		/// Bits of byte 6: 4 reverses, 1 places labels between ticks, 2 makes crossing automatic.
		/// Without bit 2 the UInt16 at 0 is the crossing value. Label spacing is set only when it
		/// is not 1.
		/// </summary>
		private void ReadCategoryRange(Charting.Axes.Axis axis)
		{
			ReadPayload();
			axis.IsReversed = (payload[6] & 4) != 0;
			axis.IsBetweenTicks = (payload[6] & 1) != 0;
			if ((payload[6] & 2) != 0)
			{
				axis.CrossType = (boe.AxisValueMode)1;
			}
			else
			{
				axis.CrossValue = BitConverter.ToUInt16(payload, 0);
			}
			ushort spacing = BitConverter.ToUInt16(payload, 2);
			if (spacing != 1)
			{
				axis.TickLabelSpacing = spacing;
			}
			axis.TickMarkSpacing = BitConverter.ToUInt16(payload, 4);
		}

		/// <summary>
		/// Unit 1 adds value months and unit 2 adds value years to 1 January 1900, so 12 with unit
		/// 1 gives 1 January 1901. Unit 0 converts value as a serial date under the workbook's 1904
		/// setting. Other units return 1 January 1900.
		/// </summary>
		private DateTime ToDate(int value, hv.AxisUnitSetting unit)
		{
			if ((int)unit != 0)
			{
				DateTime date = new DateTime(1900, 1, 1);
				switch (unit)
				{
				case (hv.AxisUnitSetting)1:
					date = date.AddMonths(value);
					break;
				case (hv.AxisUnitSetting)2:
					date = date.AddYears(value);
					break;
				}
				return date;
			}
			return App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(value, workbook.GetWorkbook().GetSettings().Is1904DateSystem());
		}

		/// <summary>
		/// Byte 16 flags: 16 means date axis and 128 automatic. Bits 1, 2, 4, 8 and 64 set mean the
		/// minimum, maximum, major unit, minor unit and crossing are automatic and are not read.
		/// Minimum and maximum become dates only on a date axis whose IsMaximumAuto is false.
		/// </summary>
		private void ReadDateAxis(Charting.Axes.Axis axis)
		{
			ReadPayload();
			bool isDateAxis = (payload[16] & 16) != 0;
			bool isAuto = (payload[16] & 128) != 0;
			if (isDateAxis)
			{
				axis.DisplayUnit = (ky.AxisDisplayUnit)2;
			}
			else if (isAuto)
			{
				axis.DisplayUnit = (ky.AxisDisplayUnit)0;
			}
			else
			{
				axis.DisplayUnit = (ky.AxisDisplayUnit)1;
			}
			axis.MaximumSetting = ToUnitSetting(payload[12]);
			axis.IsMaximumAuto = (payload[16] & 32) != 0;
			if ((payload[16] & 1) != 1)
			{
				int minimum = BitConverter.ToUInt16(payload, 0);
				if (isDateAxis && !axis.IsMaximumAuto)
				{
					axis.NumericValue = ToDate(minimum, axis.MaximumSetting);
				}
				else
				{
					axis.NumericValue = minimum;
				}
			}
			if ((payload[16] & 2) != 2)
			{
				int maximum = BitConverter.ToUInt16(payload, 2);
				if (isDateAxis && !axis.IsMaximumAuto)
				{
					axis.RawValue = ToDate(maximum, axis.MaximumSetting);
				}
				else
				{
					axis.RawValue = maximum;
				}
			}
			if ((payload[16] & 4) != 4)
			{
				axis.MajorUnitInternal(BitConverter.ToUInt16(payload, 4));
				axis.IsMajorAuto = false;
				axis.MajorUnitSettingInternal(ToUnitSetting(payload[6]));
			}
			if ((payload[16] & 8) != 8)
			{
				axis.MinorUnitInternal(BitConverter.ToUInt16(payload, 8));
				axis.IsMinorAuto = false;
				axis.MinorUnitSettingInternal(ToUnitSetting(payload[10]));
			}
			if ((payload[16] & 64) != 64)
			{
				axis.CrossValue = BitConverter.ToUInt16(payload, 14);
				return;
			}
			axis.isCrossAuto = true;
		}

		/// <summary>
		/// Byte 0 equal to 2 means the secondary axes are used.
		/// </summary>
		private void ReadAxesUsed()
		{
			ReadPayload();
			usesSecondaryAxes = payload[0] == 2;
		}

		/// <summary>
		/// Stores the flag byte. When bits 8 and 16 are both set (mask 24), the plot area's auto
		/// left, top and size are turned off. Byte 2 values 0 to 2 set how blanks are shown, and
		/// other values are ignored.
		/// </summary>
		private void ReadSheetProperties()
		{
			ReadPayload();
			chart.SetLayoutFlags(payload[0]);
			if ((payload[0] & 24) == 24)
			{
				chart.GetPlotArea().SetAutoLeft(false);
				chart.GetPlotArea().SetAutoTop(false);
				chart.GetPlotArea().SetAutoSize(false);
			}
			switch (payload[2])
			{
			case 0:
				chart.SetDisplayBlanksAs((ble.DataSourceType)0);
				break;
			case 1:
				chart.SetDisplayBlanksAs((ble.DataSourceType)1);
				break;
			case 2:
				chart.SetDisplayBlanksAs((ble.DataSourceType)2);
				break;
			}
		}

		/// <summary>
		/// Reads a 16.16 value, fraction word first and integer word second, and scales it by
		/// dpi/72 with rounding. At 96 dpi, an integer part of 72 with fraction 32768 gives
		/// 72.5*96/72 = 96.67, which rounds to 97.
		/// </summary>
		private int ReadFixedPoint(byte[] data, int offset)
		{
			double value = BitConverter.ToUInt16(data, offset + 2) + BitConverter.ToUInt16(data, offset) / 65536f;
			return (int)(value * workbook.GetDpi() / 72d + 0.5);
		}

		/// <summary>
		/// For the first window of a kind 2 sheet, four fixed-point values anchor the chart object
		/// with mode 0. Otherwise only offsets 8 and 12 are kept, as frameWidth and frameHeight for
		/// later legend offsets.
		/// </summary>
		internal void ReadFrameOffsets()
		{
			if (sheet.Kind() == (agc.ChunkKind)2 && (object)chart == (object)sheet.Windows().GetWindowAt(0))
			{
				ReadPayload();
				chart.GetChartObject().GetLayout().GetAnchor().SetMode((yg.Direction)0);
				chart.GetChartObject().GetLayout().GetAnchor().SetLeftMargin(ReadFixedPoint(payload, 0));
				chart.GetChartObject().GetLayout().GetAnchor().SetSpacing(ReadFixedPoint(payload, 4));
				chart.GetChartObject().GetLayout().GetAnchor().SetRightMargin(ReadFixedPoint(payload, 8));
				chart.GetChartObject().GetLayout().GetAnchor().SetOffset(ReadFixedPoint(payload, 12));
				return;
			}
			ReadPayload();
			frameWidth = ReadFixedPoint(payload, 8);
			frameHeight = ReadFixedPoint(payload, 12);
		}

		/// <summary>
		/// Stores the chart's 16.16 X and Y as floats, then peeks at the next id. A 4146 frame
		/// there is read into the chart area. Otherwise the chart area line is hidden, its fill set
		/// to mode 1, and the id pushed back.
		/// </summary>
		private void ReadPlotGrowth()
		{
			ReadPayload();
			chart.SetChartX(BitConverter.ToUInt16(payload, 2) + BitConverter.ToUInt16(payload, 0) / 65536f);
			chart.SetChartY(BitConverter.ToUInt16(payload, 6) + BitConverter.ToUInt16(payload, 4) / 65536f);
			recordId = reader.ReadUInt16(idBuffer);
			if (recordId != 4146)
			{
				chart.GetChartArea().GetLine().SetVisible(false);
				chart.GetChartArea().GetArea().SetFillMode((bzr.FillMode2)1);
				reader.SeekRelative(-2);
				return;
			}
			ReadFrame(chart.GetChartArea());
			// The corner shape follows the inverse of the chart area's invert-if-negative flag.
			chart.SetRectangularCornered(!chart.GetChartArea().GetArea().IsInvertIfNegative());
		}

		/// <summary>
		/// Reads the frame flags, then area, line and picture records until the nested block
		/// closes. Ids 10 and 574 throw.
		/// </summary>
		private void ReadFrame(bgt.FontInfo2 frame)
		{
			ReadFrameFlags(frame);
			int depth = 0;
			while (true)
			{
				recordId = reader.ReadUInt16(idBuffer);
				switch (recordId)
				{
				case 4198:
					ReadContinuedPicture(frame.GetArea());
					break;
				case 4147:
					depth++;
					SkipBegin();
					break;
				case 4148:
					SkipEnd();
					depth--;
					if (depth != 0)
					{
						break;
					}
					return;
				case 4106:
					ReadAreaFormat(frame.GetArea());
					break;
				case 4103:
					ReadLineFormat(frame.GetLine());
					break;
				case 10:
				case 574:
					throw new IOException(Config2.FeatureFlags.atbh(565564));
				default:
					payloadLength = reader.ReadUInt16(idBuffer);
					reader.SeekRelative(payloadLength);
					break;
				}
			}
		}

		/// <summary>
		/// Reads the kind byte, then consumes the next id, which should open the text record that
		/// ReadText reads. Kinds 0 and 1 are kept in defaultStyles only if a label extension set
		/// apju, and Hashtable.Add throws ArgumentException if a kind repeats. Kind 2 formats the
		/// chart area, and kind 3 sets its colour index when the font index is not -1.
		/// </summary>
		private void ReadDefaultText()
		{
			ReadPayload();
			byte textKind = payload[0];
			recordId = reader.ReadUInt16(idBuffer);
			App.Styles.CellStyle style = new App.Styles.CellStyle(workbook, chart);
			style.SetDirty(true);
			ReadText(style, false);
			switch (textKind)
			{
			case 0:
			case 1:
				if (style.GetBinding() != null && style.GetBinding().apju)
				{
					if (defaultStyles == null)
					{
						defaultStyles = new Hashtable();
					}
					defaultStyles.Add((int)textKind, style);
				}
				break;
			case 2:
				style.ApplyFormatting(chart.GetChartArea(), false, false);
				break;
			case 3:
				if (style.FontIndex() != -1)
				{
					chart.GetChartArea().SetColorIndex(style.FontIndex());
				}
				break;
			}
		}

		/// <summary>
		/// Reads text properties from the current record, then its nested block. Position records
		/// are applied only when applyPosition is true, and a 4146 frame locks the style.
		/// </summary>
		private void ReadText(App.Styles.CellStyle style, bool applyPosition)
		{
			ReadTextProperties(style);
			int depth = 0;
			while (true)
			{
				recordId = reader.ReadUInt16(idBuffer);
				switch (recordId)
				{
				case 4109:
					style.SetText(ReadSeriesText());
					break;
				case 2213:
					ReadPayload();
					style.aphr = new byte[payloadLength];
					Array.Copy(payload, 0, style.aphr, 0, payloadLength);
					break;
				case 4175:
					ReadPosition(style, applyPosition);
					break;
				case 4176:
					ReadTextRuns(style);
					break;
				case 4177:
					ReadLinkedFormula(style);
					break;
				case 4146:
					style.isLocked = true;
					ReadFrame(style);
					break;
				case 4147:
					SkipBegin();
					depth++;
					break;
				case 4148:
					SkipEnd();
					depth--;
					if (depth != 0)
					{
						break;
					}
					return;
				case 4134:
					style.SetColorIndex(ReadStyleIndex());
					style.aphn = FindPlacement(style.FontIndex());
					break;
				// Bindings with apjr 4 from non-dirty styles join the shared list that FinishChart
				// reads.
				case 4135:
					ReadObjectLink(style.GetBinding());
					if (style.GetBinding().apjr != 4 || style.GetDirty())
					{
						break;
					}
					if (bindings == null)
					{
						bindings = new ArrayList();
					}
					bindings.Add(style.GetBinding());
					break;
				case 2205:
					ReadPayload();
					style.payload = new byte[payloadLength];
					Array.Copy(payload, 0, style.payload, 0, payloadLength);
					break;
				case 2155:
					ReadLabelExtension(style.PeekBinding());
					break;
				case 10:
				case 574:
					throw new IOException(Config2.FeatureFlags.atbh(565602));
				default:
					payloadLength = reader.ReadUInt16(idBuffer);
					reader.SeekRelative(payloadLength);
					break;
				}
			}
		}

		/// <summary>
		/// Reads 4-byte entries from offset 2 while offset is below payloadLength-4. Each entry has
		/// a format index at offset+2 and an end position at offset+4. Each run starts where the
		/// previous one ended, the first at 0, so ends 5 and 12 give runs [0,5) and [5,12).
		/// </summary>
		private void ReadTextRuns(App.Styles.CellStyle style)
		{
			ReadPayload();
			style.SetCharacterRuns(new ArrayList());
			int start = 0;
			int end = 0;
			for (int offset = 2; offset < payloadLength - 4; offset += 4)
			{
				start = end;
				end = BitConverter.ToUInt16(payload, offset + 4);
				Spreadsheet.Columns.ColumnInfo run = new Spreadsheet.Columns.ColumnInfo(start, end - start, workbook, true);
				run.GetStyle().CopyFrom(workbook.GetFormat(BitConverter.ToUInt16(payload, offset + 2)));
				style.GetCharacterRuns().Add(run);
			}
		}

		/// <summary>
		/// The payload is always consumed. With a binding it sets apju, takes apjv from byte 12,
		/// and, when the count at 14 is nonzero, sets apjw to ASCII or UTF-16 text from offset 17,
		/// chosen by the flag at 16.
		/// </summary>
		private void ReadLabelExtension(iv.BindingInfo binding)
		{
			ReadPayload();
			if (binding == null)
			{
				return;
			}
			binding.apju = true;
			binding.apjv = payload[12];
			int length = BitConverter.ToUInt16(payload, 14);
			if (length != 0)
			{
				if (payload[16] == 0)
				{
					binding.apjw = Encoding.ASCII.GetString(payload, 17, length);
					return;
				}
				binding.apjw = Encoding.Unicode.GetString(payload, 17, 2 * length);
			}
		}

		/// <summary>
		/// Byte 0 goes to apjr, the UInt16 at 2 to apjs and the UInt16 at 4 to apjt.
		/// </summary>
		private void ReadObjectLink(iv.BindingInfo binding)
		{
			ReadPayload();
			binding.apjr = payload[0];
			binding.apjs = BitConverter.ToUInt16(payload, 2);
			binding.apjt = BitConverter.ToUInt16(payload, 4);
		}

		/// <summary>
		/// aphk is true when bit 1 of byte 2 is clear. When the bit is set, the number format index
		/// at offset 4 and any matching format text are stored. A nonzero formula length at offset
		/// 6 copies length+2 bytes from offset 6, so CompiledLinkedSource keeps its length prefix.
		/// </summary>
		private void ReadLinkedFormula(App.Styles.CellStyle style)
		{
			ReadPayload();
			style.aphk = (payload[2] & 1) == 0;
			if (!style.aphk)
			{
				int formatIndex = BitConverter.ToUInt16(payload, 4);
				string format = FindFormatString(formatIndex);
				if (format != null && format != "")
				{
					style.SetCustomText(format);
				}
				style.SetNumericValue(formatIndex);
			}
			int formulaLength = BitConverter.ToUInt16(payload, 6);
			if (formulaLength != 0)
			{
				style.CompiledLinkedSource = new byte[formulaLength + 2];
				Array.Copy(payload, 6, style.CompiledLinkedSource, 0, style.CompiledLinkedSource.Length);
			}
		}

		/// <summary>
		/// The legend is auto-sized when byte 2 is 2. Otherwise each offset is the legend size, in
		/// 1/4000 of the frame, converted to points, minus the Int32 at 12 or 16. Width 2000,
		/// frameWidth 480 and 96 dpi give 2000/4000*480*72/96 = 180, so a stored 30 gives 150.
		/// frameWidth is 0 unless ReadFrameOffsets ran first.
		/// </summary>
		private void ReadLegendPosition(Ui.ScalableViews.ScalableForm legend)
		{
			ReadPayload();
			legend.SetAutoSize(payload[2] == 2);
			if (!legend.IsAutoSize())
			{
				if (chart.GetChartObject().IsChartSheetFrame())
				{
					legend.SetOffsetX((int)(legend.GetWidthValue() * frameWidth * 72f / (workbook.GetDpi() * 4000) - BitConverter.ToInt32(payload, 12)));
					legend.SetOffsetY((int)(legend.GetHeightValue() * frameHeight * 72f / (workbook.GetDpi() * 4000) - BitConverter.ToInt32(payload, 16)));
					return;
				}
				legend.SetOffsetX((int)(legend.Width / 4000f * frameWidth * 72f / workbook.GetDpi() - BitConverter.ToInt32(payload, 12)));
				legend.SetOffsetY((int)(legend.Height / 4000f * frameHeight * 72f / workbook.GetDpiAsFloat() - BitConverter.ToInt32(payload, 16)));
			}
		}

		/// <summary>
		/// With apply, the Int16 values at 4, 8, 12 and 16 set position and size. Without it, 22
		/// bytes are skipped unread.
		/// </summary>
		private void ReadPosition(bgt.FontInfo2 target, bool apply)
		{
			if (apply)
			{
				ReadPayload();
				target.SetXValue(BitConverter.ToInt16(payload, 4));
				target.SetYValue(BitConverter.ToInt16(payload, 8));
				target.SetWidthValue(BitConverter.ToInt16(payload, 12));
				target.SetHeightValue(BitConverter.ToInt16(payload, 16));
				return;
			}
			reader.SeekRelative(22);
		}

		/// <summary>
		/// Four Int32 values at 8 to 20 fill the font settings, and the flags at 24 control
		/// background, colour and emphasis. Alignment comes from bytes 0 and 1, rotation from 30
		/// and data kind from the low nibble of byte 28. The back colour is a palette entry at 26
		/// unless bit 1 of byte 24 marks it automatic.
		/// </summary>
		private void ReadTextProperties(App.Styles.CellStyle style)
		{
			ReadPayload();
			bro.FontInfo2 font = style.GetFontSettings();
			font.aofz = BitConverter.ToInt32(payload, 8);
			font.aoga = BitConverter.ToInt32(payload, 12);
			font.aogb = BitConverter.ToInt32(payload, 16);
			font.aogc = BitConverter.ToInt32(payload, 20);
			style.aphm = BitConverter.ToUInt16(payload, 24);
			if ((payload[24] & 128) != 0)
			{
				style.SetBackgroundMode((bom.AxisPositionKind)0);
			}
			else
			{
				switch (payload[2])
				{
				case 1:
					style.SetBackgroundMode((bom.AxisPositionKind)2);
					break;
				case 2:
					style.SetBackgroundMode((bom.AxisPositionKind)1);
					break;
				}
			}
			// Rotation 255 is kept, and 254 sets aphl without changing the angle. Values above 90
			// become 90 minus the value (180 gives -90), and the rest are used as they are.
			ushort rotation = BitConverter.ToUInt16(payload, 30);
			if (rotation == 255)
			{
				style.SetRotationAngle(255);
			}
			else if (rotation == 254)
			{
				style.aphl = true;
			}
			else if (rotation > 90)
			{
				style.SetRotationAngle(90 - rotation);
			}
			else
			{
				style.SetRotationAngle(rotation);
			}
			switch (payload[0])
			{
			case 1:
				style.SetHorizontalAlignment((rv.LineStyle)7);
				break;
			case 2:
				style.SetHorizontalAlignment((rv.LineStyle)1);
				break;
			case 3:
				style.SetHorizontalAlignment((rv.LineStyle)8);
				break;
			case 4:
				style.SetHorizontalAlignment((rv.LineStyle)6);
				break;
			case 7:
				style.SetHorizontalAlignment((rv.LineStyle)3);
				break;
			}
			switch (payload[1])
			{
			case 1:
				style.SetVerticalAlignment((rv.LineStyle)9);
				break;
			case 2:
				style.SetVerticalAlignment((rv.LineStyle)1);
				break;
			case 3:
				style.SetVerticalAlignment((rv.LineStyle)0);
				break;
			case 4:
				style.SetVerticalAlignment((rv.LineStyle)6);
				break;
			case 7:
				style.SetVerticalAlignment((rv.LineStyle)3);
				break;
			}
			if ((payload[29] & 64) != 0)
			{
				style.SetAlignmentKind((jf.AlignmentKind)1);
			}
			else if ((payload[29] & 128) != 0)
			{
				style.SetAlignmentKind((jf.AlignmentKind)2);
			}
			switch (payload[28] & 15)
			{
			case 1:
				style.SetDataKind((bdb.DataKind)3);
				break;
			case 2:
				style.SetDataKind((bdb.DataKind)2);
				break;
			case 3:
				style.SetDataKind((bdb.DataKind)0);
				break;
			case 4:
				style.SetDataKind((bdb.DataKind)1);
				break;
			case 5:
				style.SetDataKind((bdb.DataKind)4);
				break;
			case 6:
				style.SetDataKind((bdb.DataKind)5);
				break;
			case 7:
				style.SetDataKind((bdb.DataKind)6);
				break;
			case 8:
				style.SetDataKind((bdb.DataKind)7);
				break;
			case 9:
				style.SetDataKind((bdb.DataKind)8);
				break;
			// Kind 10 also sets apho.
			case 10:
				style.apho = true;
				style.SetDataKind((bdb.DataKind)9);
				break;
			}
			if ((payload[24] & 1) == 0)
			{
				style.SetBackColor(ReadIndexedColor(payload, 26));
			}
			else
			{
				style.SetBackColor(Color.Empty);
			}
			style.isEmphasized = (payload[24] & 2) != 0;
		}

		/// <summary>
		/// Reads the series header, then its nested block. The series joins the collection and
		/// pendingRecords only at its 4165 record, so records that look up the latest queue entry
		/// must come after it.
		/// </summary>
		private void ReadSeries(ae.Cell series)
		{
			ReadSeriesHeader(series);
			int depth = 0;
			while (true)
			{
				recordId = reader.ReadUInt16(idBuffer);
				switch (recordId)
				{
				// The legend exception refers to the last queued record, which is this series once
				// its 4165 has been read.
				case 4163:
					ReadLegendException(pendingRecords.Count - 1);
					break;
				case 4165:
					ReadSeriesToChart(series);
					chart.GetSeriesCollection().AddCell(series);
					pendingRecords.Add(new App.Pending.PendingRecord(series, 0));
					break;
				case 4147:
					depth++;
					SkipBegin();
					break;
				case 4148:
					SkipEnd();
					depth--;
					if (depth != 0)
					{
						break;
					}
					return;
				case 4177:
					ReadSeriesReference(series);
					break;
				case 4170:
					ReadSeriesParent(series);
					break;
				// The first text becomes the name data, and any later text goes to sdl.
				case 4109:
					string text = ReadSeriesText();
					if (series.GetNameData() == null)
					{
						series.SetNameData(text);
					}
					else
					{
						series.sdl = text;
					}
					break;
				case 4102:
					ReadDataFormat(series);
					break;
				case 10:
				case 574:
					throw new IOException(Config2.FeatureFlags.atbh(565640));
				default:
					payloadLength = reader.ReadUInt16(idBuffer);
					reader.SeekRelative(payloadLength);
					break;
				}
			}
		}

		/// <summary>
		/// Entry index 65535 means the record's own queue index. The legend entry is stored as the
		/// record's rule for AssignSeriesIndexes. With bit 1 of byte 2 set, the entry is enabled
		/// and no nested block is read. Otherwise text records in the block style it.
		/// </summary>
		private void ReadLegendException(int recordIndex)
		{
			ReadPayload();
			int entryIndex = BitConverter.ToUInt16(payload, 0);
			if (entryIndex == 65535)
			{
				entryIndex = recordIndex;
			}
			Legends.LegendEntry entry = chart.GetLegend().GetChildCollection().GetOrCreate(entryIndex);
			App.Pending.PendingRecord record = (App.Pending.PendingRecord)pendingRecords[recordIndex];
			record.rule = entry;
			if ((payload[2] & 1) != 0)
			{
				entry.SetEnabled(true);
				return;
			}
			App.Styles.CellStyle style = new App.Styles.CellStyle(workbook, chart);
			int depth = 0;
			while (true)
			{
				recordId = reader.ReadUInt16(idBuffer);
				switch (recordId)
				{
				case 4147:
					depth++;
					SkipBegin();
					break;
				case 4148:
					SkipEnd();
					depth--;
					if (depth != 0)
					{
						break;
					}
					style.ApplyStyleTo(entry);
					return;
				case 4133:
					ReadText(style, false);
					break;
				case 10:
				case 574:
					throw new IOException(Config2.FeatureFlags.atbh(565678));
				default:
					payloadLength = reader.ReadUInt16(idBuffer);
					reader.SeekRelative(payloadLength);
					break;
				}
			}
		}

		/// <summary>
		/// The stored parent number is 1-based. Past the queue's end, a following 4187 or 4171 is
		/// saved raw as a tag 2 or tag 1 record with rowIndex, for ResolvePendingSeries. A parent
		/// already in the queue must be a series (tag 0) or a FormulaException is thrown, and a
		/// 4171 trendline or 4187 error bar is then read at once. Any other id is pushed back.
		/// </summary>
		private void ReadSeriesParent(ae.Cell series)
		{
			ReadPayload();
			int parentIndex = BitConverter.ToUInt16(payload, 0) - 1;
			App.Pending.PendingRecord record = null;
			if (parentIndex >= pendingRecords.Count)
			{
				recordId = reader.ReadUInt16(idBuffer);
				switch (recordId)
				{
				case 4187:
					record = new App.Pending.PendingRecord(series, 2);
					ReadPayload();
					record.bytes = payload;
					record.rowIndex = parentIndex;
					pendingRecords.Add(record);
					return;
				case 4171:
					record = new App.Pending.PendingRecord(series, 1);
					ReadPayload();
					record.bytes = payload;
					record.rowIndex = parentIndex;
					pendingRecords.Add(record);
					return;
				}
				reader.SeekRelative(-2);
				return;
			}
			record = (App.Pending.PendingRecord)pendingRecords[parentIndex];
			if (record.tag != 0)
			{
				throw new bap.FormulaException((hn.ErrorCode)6, Config2.FeatureFlags.atbh(565716));
			}
			ae.Cell parent = (ae.Cell)record.payload;
			recordId = reader.ReadUInt16(idBuffer);
			switch (recordId)
			{
			case 4171:
				ReadTrendline(parent, series, null);
				// Only directly linked trendlines count toward seriesLinkCount; saved ones do not.
				seriesLinkCount++;
				return;
			case 4187:
				ReadErrorBar(parent, series, null);
				return;
			}
			reader.SeekRelative(-2);
		}

		/// <summary>
		/// Reads from the stream, or from saved bytes when replaying a saved record. Byte 0 values
		/// 1 and 2 pick the secondary source with directions 3 and 1, and values 3 and 4 the
		/// primary source. Other values return without queuing anything.
		/// </summary>
		private void ReadErrorBar(ae.Cell parent, ae.Cell series, App.Pending.PendingRecord record)
		{
			if (record == null)
			{
				ReadPayload();
			}
			else
			{
				payload = record.bytes;
			}
			bool isY = true;
			ccb.Direction direction = (ccb.Direction)2;
			switch (payload[0])
			{
			case 1:
				isY = false;
				direction = (ccb.Direction)3;
				break;
			case 2:
				isY = false;
				direction = (ccb.Direction)1;
				break;
			case 3:
				direction = (ccb.Direction)3;
				break;
			case 4:
				direction = (ccb.Direction)1;
				break;
			default:
				return;
			}
			ChartDataSources.ChartDataSource source = isY ? parent.GetPrimarySource() : parent.GetSecondarySource();
			// A new tag 2 record is queued only on a direct read. A replay points the saved record
			// at the source instead.
			if (record == null)
			{
				record = new App.Pending.PendingRecord(source, 2);
				pendingRecords.Add(record);
			}
			else
			{
				record.payload = source;
			}
			record.isHeader = direction == (ccb.Direction)3;
			// If the source already has a direction other than 2 and other than this one, and
			// IsLinked equals isY, the direction becomes 0 and bytes 1 to 11 are ignored. Only the
			// range fallback runs.
			if (source.GetAxis() != (ccb.Direction)2 && source.GetAxis() != direction && source.IsLinked() == isY)
			{
				source.SetAxisInternal((ccb.Direction)0);
				if ((int)source.GetSourceRange() == 0)
				{
					if (direction == (ccb.Direction)1)
					{
						source.SetLabelRange(series.GetValues());
					}
					else if (direction == (ccb.Direction)3)
					{
						source.SetValueRange(series.GetValues());
					}
				}
				return;
			}
			source.SetAxisInternal(direction);
			// Byte 1 maps to a source range kind, byte 2 equal to 1 inverts, and the double at 4
			// is the offset. Range kind 0 takes the series values as the label or value range,
			// chosen by direction.
			switch (payload[1])
			{
			case 1:
				source.SetSourceRange((vr.LineCapKind)2);
				break;
			case 2:
				source.SetSourceRange((vr.LineCapKind)1);
				break;
			case 3:
				source.SetSourceRange((vr.LineCapKind)3);
				break;
			case 4:
				source.SetSourceRange((vr.LineCapKind)0);
				break;
			case 5:
				source.SetSourceRange((vr.LineCapKind)4);
				break;
			}
			source.SetInverted(payload[2] == 1);
			source.SetOffsetInternal(BitConverter.ToDouble(payload, 4));
			source.rxh(series.LineFormat);
			if ((int)source.GetSourceRange() == 0)
			{
				if (direction == (ccb.Direction)1)
				{
					source.SetLabelRange(series.GetValues());
				}
				else if (direction == (ccb.Direction)3)
				{
					source.SetValueRange(series.GetValues());
				}
			}
		}

		/// <summary>
		/// Replays saved trendlines and error bars whose saved parent index now holds a series. A
		/// saved index still beyond the queue makes the ArrayList indexer throw
		/// ArgumentOutOfRangeException. A replayed record keeps its bytes.
		/// </summary>
		private void ResolvePendingSeries()
		{
			for (int i = 0; i < pendingRecords.Count; i++)
			{
				App.Pending.PendingRecord record = (App.Pending.PendingRecord)pendingRecords[i];
				if (record.tag != 0 && record.bytes != null)
				{
					App.Pending.PendingRecord parent = (App.Pending.PendingRecord)pendingRecords[record.rowIndex];
					if (parent.tag == 0)
					{
						switch (record.tag)
						{
						case 1:
							ReadTrendline((ae.Cell)parent.payload, (ae.Cell)record.payload, record);
							break;
						case 2:
							ReadErrorBar((ae.Cell)parent.payload, (ae.Cell)record.payload, record);
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Byte 0 maps to a trend kind: 0 with byte 1 equal to 1 gives 1, else 4; 1 to 4 give 0, 2,
		/// 5 and 3; other values keep 1. A page of that kind is added to the parent and filled.
		/// Direct reads queue the new trend as tag 1, and replays point the saved record at it.
		/// </summary>
		private void ReadTrendline(ae.Cell parent, ae.Cell series, App.Pending.PendingRecord record)
		{
			if (record == null)
			{
				ReadPayload();
			}
			else
			{
				payload = record.bytes;
			}
			bev.SmoothingKind kind = (bev.SmoothingKind)1;
			switch (payload[0])
			{
			case 0:
				if (payload[1] == 1)
				{
					kind = (bev.SmoothingKind)1;
				}
				else
				{
					kind = (bev.SmoothingKind)4;
				}
				break;
			case 1:
				kind = (bev.SmoothingKind)0;
				break;
			case 2:
				kind = (bev.SmoothingKind)2;
				break;
			case 3:
				kind = (bev.SmoothingKind)5;
				break;
			case 4:
				kind = (bev.SmoothingKind)3;
				break;
			}
			int index = parent.GetSeries().AddPageAtNextIndex(kind);
			ChartModel.ChartSeries trend = parent.GetSeries().GetSeries(index);
			if (record == null)
			{
				pendingRecords.Add(new App.Pending.PendingRecord(trend, 1));
			}
			else
			{
				record.payload = trend;
			}
			// Kind 3 reads byte 1 as the stack order, and kind 4 reads it as the thickness level.
			switch (kind)
			{
			case (bev.SmoothingKind)3:
				trend.SetStackOrderInternal(payload[1]);
				break;
			case (bev.SmoothingKind)4:
				trend.ThicknessLevel = payload[1];
				break;
			}
			// A NaN double at offset 2 leaves the bubble scale unset.
			double bubbleScale = BitConverter.ToDouble(payload, 2);
			if (!double.IsNaN(bubbleScale))
			{
				trend.SetBubbleScale(bubbleScale);
			}
			trend.SetHasDataLabels(payload[10] == 1);
			trend.SetHasErrorBars(payload[11] == 1);
			trend.SetGapWidth(BitConverter.ToDouble(payload, 12));
			trend.SetSpacingInternal(BitConverter.ToDouble(payload, 20));
			// A non-empty series name replaces the default name.
			if (series.GetName() != null && series.GetName() != "")
			{
				trend.SetUseDefaultName(false);
				trend.SetName(series.GetName());
			}
			trend.rxh(series.LineFormat);
		}

		/// <summary>
		/// The UInt16 at 0 is a plot group index, and GetShape creates any missing groups up to it.
		/// </summary>
		private void ReadSeriesToChart(ae.Cell series)
		{
			ReadPayload();
			series.SetGroup(GetShape(BitConverter.ToUInt16(payload, 0)));
		}

		/// <summary>
		/// Creates one EntityState for target and fills it from the nested block. For a series,
		/// point index 65534 skips the whole block, 65535 formats the series itself with the format
		/// index at 4, and any other index formats that point. A plot group stores the state as its
		/// Effect.
		/// </summary>
		private void ReadDataFormat(object target)
		{
			ReadPayload();
			bool isPointFormat = false;
			Entities.State.EntityState state = new Entities.State.EntityState(target);
			if ((payload[6] & 1) != 0)
			{
				state.NeedsRefresh = true;
			}
			if (target is ae.Cell)
			{
				ae.Cell series = (ae.Cell)target;
				ushort pointIndex = BitConverter.ToUInt16(payload, 0);
				if (pointIndex == 65534)
				{
					SkipBlock();
					return;
				}
				if (pointIndex != 65535)
				{
					bge.ConnectorHost point = series.GetPoints().GetOrCreate(pointIndex);
					point.SetState(state);
					target = point;
					isPointFormat = true;
				}
				else
				{
					series.SetState(state);
					series.SetFormatIndex(BitConverter.ToUInt16(payload, 4));
				}
			}
			else if (target is App.Shapes3.ShapeModel)
			{
				App.Shapes3.ShapeModel shape = (App.Shapes3.ShapeModel)target;
				shape.Effect = state;
			}
			int depth = 0;
			bool hasLineFormat = false;
			bool hasAreaFormat = false;
			while (true)
			{
				recordId = reader.ReadUInt16(idBuffer);
				switch (recordId)
				{
				case 4156:
					ReadPictureSettings(state.GetModel());
					break;
				case 4147:
					depth++;
					SkipBegin();
					break;
				case 4148:
					// A point block with neither a line nor an area format becomes automatic with
					// fill mode 0. The check runs on every end record, inner ones included.
					if (isPointFormat && !hasAreaFormat && !hasLineFormat)
					{
						state.GetAppearance().SetAutomatic(true);
						state.GetModel().SetFillMode((bzr.FillMode2)0);
					}
					SkipEnd();
					depth--;
					if (depth != 0)
					{
						break;
					}
					return;
				case 4198:
					ReadContinuedPicture(state.GetModel());
					break;
				case 4189:
					ReadSeriesFormat(state);
					break;
				case 4191:
					ReadBarShape(state);
					break;
				case 4103:
					ReadLineFormat(state.GetAppearance());
					hasLineFormat = true;
					break;
				case 4105:
					ReadMarkerFormat(state.GetInventory());
					break;
				case 4106:
					ReadAreaFormat(state.GetModel());
					hasAreaFormat = true;
					break;
				case 4107:
					ReadPieFormat(state.GetMovement());
					break;
				// Attached labels go to the series or point label. Inside a plot group the flag
				// byte is kept in pendingFlags for FinishChart. Any other target skips 4 bytes.
				case 4108:
					if (target is ae.Cell)
					{
						ReadAttachedLabel(((ae.Cell)target).GetDataLabels());
					}
					else if (target is bge.ConnectorHost)
					{
						ReadAttachedLabel(((bge.ConnectorHost)target).GetOrCreateLabel());
					}
					else if (target is App.Shapes3.ShapeModel)
					{
						ReadPayload();
						pendingFlags = payload[0];
					}
					else
					{
						ReadAttachedLabel(null);
					}
					break;
				case 2212:
					ReadShapeProperties(state);
					break;
				case 10:
				case 574:
					throw new IOException(Config2.FeatureFlags.atbh(565806));
				default:
					payloadLength = reader.ReadUInt16(idBuffer);
					reader.SeekRelative(payloadLength);
					break;
				}
			}
		}

		/// <summary>
		/// Copies length = Int32 at 20 plus 8 bytes from offset 16, clamped to the bytes present.
		/// With a 100-byte payload, a stored 50 copies 58 bytes and a stored 90 copies only 84. A
		/// negative total throws IOException.
		/// </summary>
		private void ReadShapeProperties(Entities.State.EntityState state)
		{
			ReadPayload();
			int length = BitConverter.ToInt32(payload, 20) + 8;
			if (length < 0)
			{
				throw new IOException();
			}
			state.aoby = new byte[Math.Min(length, payloadLength - 16)];
			if (length <= payloadLength - 16)
			{
				Array.Copy(payload, 16, state.aoby, 0, length);
				return;
			}
			Array.Copy(payload, 16, state.aoby, 0, payloadLength - 16);
		}

		/// <summary>
		/// Bits 1, 2 and 4 of byte 0 set hidden, spawned and mounted. ApplyScatterStyle reads
		/// hidden as its smooth flag, and ApplyScatterBubbles reads spawned.
		/// </summary>
		private void ReadSeriesFormat(Entities.State.EntityState state)
		{
			ReadPayload();
			state.SetHidden((payload[0] & 1) != 0);
			state.SetSpawned((payload[0] & 2) != 0);
			state.SetMounted((payload[0] & 4) != 0);
		}

		/// <summary>
		/// Byte 0 (0 or 1) and byte 1 (0 to 2) pick one of six directions, numbered byte0*3+byte1.
		/// Other combinations leave the state unchanged.
		/// </summary>
		private void ReadBarShape(Entities.State.EntityState state)
		{
			ReadPayload();
			switch (payload[0])
			{
			case 0:
				switch (payload[1])
				{
				case 0:
					state.ForceDirection((cfu.CfuKind)0);
					break;
				case 1:
					state.ForceDirection((cfu.CfuKind)1);
					break;
				case 2:
					state.ForceDirection((cfu.CfuKind)2);
					break;
				}
				break;
			case 1:
				switch (payload[1])
				{
				case 0:
					state.ForceDirection((cfu.CfuKind)3);
					break;
				case 1:
					state.ForceDirection((cfu.CfuKind)4);
					break;
				case 2:
					state.ForceDirection((cfu.CfuKind)5);
					break;
				}
				break;
			}
		}

		/// <summary>
		/// With no rule, 4 bytes are skipped without reading. Otherwise bits 1, 2, 16 and 32 of
		/// byte 0 enable label contents 1 to 4, and clear bits turn nothing off.
		/// </summary>
		private void ReadAttachedLabel(bmj.ConditionalRule rule)
		{
			if (rule == null)
			{
				reader.SeekRelative(4);
				return;
			}
			ReadPayload();
			if ((payload[0] & 1) != 0)
			{
				rule.SetContent((beh.LabelContentCode)1, true);
			}
			if ((payload[0] & 2) != 0)
			{
				rule.SetContent((beh.LabelContentCode)2, true);
			}
			if ((payload[0] & 16) != 0)
			{
				rule.SetContent((beh.LabelContentCode)3, true);
			}
			if ((payload[0] & 32) != 0)
			{
				rule.SetContent((beh.LabelContentCode)4, true);
			}
		}

		/// <summary>
		/// Only the UInt16 at offset 6 is kept, as seriesValueCount.
		/// </summary>
		private void ReadSeriesHeader(ae.Cell series)
		{
			ReadPayload();
			seriesValueCount = BitConverter.ToUInt16(payload, 6);
		}

		/// <summary>
		/// Length byte at 2 and encoding flag at 3: zero reads ASCII, otherwise UTF-16 with two
		/// bytes per character, starting at offset 4.
		/// </summary>
		private string ReadSeriesText()
		{
			ReadPayload();
			byte length = payload[2];
			if (length == 0)
			{
				return "";
			}
			if (payload[3] == 0)
			{
				return Encoding.ASCII.GetString(payload, 4, length);
			}
			return Encoding.Unicode.GetString(payload, 4, 2 * length);
		}

		/// <summary>
		/// A zero formula length leaves the series unchanged. Otherwise the formula is copied from
		/// offset 6 with its length prefix. Its first token byte (formula[2]) sets the range's
		/// token kind, and kind 5 is added when the length is not 7 or 11 for that token group.
		/// Byte 0 picks name, values with format index, categories or bubble sizes.
		/// </summary>
		private void ReadSeriesReference(ae.Cell series)
		{
			ReadPayload();
			int formulaLength = BitConverter.ToUInt16(payload, 6);
			int formatIndex = BitConverter.ToUInt16(payload, 4);
			if (formulaLength == 0)
			{
				return;
			}
			byte[] formula = new byte[formulaLength + 2];
			Array.Copy(payload, 6, formula, 0, formulaLength + 2);
			wt.ControlEntry range = Factories.RendererFactory.CreateRenderer(workbook, sheet);
			switch (formula[2])
			{
			case 57:
			case 89:
			case 121:
				range.imethod_14((rx.FormulaTokenKind)4);
				break;
			case 58:
			case 60:
			case 90:
			case 92:
			case 122:
			case 124:
				range.imethod_14((rx.FormulaTokenKind)2);
				if (formulaLength != 7)
				{
					range.imethod_14((rx.FormulaTokenKind)5);
				}
				break;
			case 59:
			case 61:
			case 91:
			case 93:
			case 123:
			case 125:
				range.imethod_14((rx.FormulaTokenKind)3);
				if (formulaLength != 11)
				{
					range.imethod_14((rx.FormulaTokenKind)5);
				}
				break;
			default:
				range.imethod_14((rx.FormulaTokenKind)5);
				break;
			}
			range.imethod_5(formula);
			switch (payload[0])
			{
			case 0:
				series.SetNameData(formula);
				break;
			case 1:
				series.SetValues(range);
				series.valuesFormatIndex = formatIndex;
				break;
			case 2:
				series.SetCategories(range);
				break;
			case 3:
				series.SetBubbleSizes(range);
				break;
			}
		}

		/// <summary>
		/// Bit 4 of byte 0 sets the shadow, and bit 1 of byte 2 sets auto size.
		/// </summary>
		private void ReadFrameFlags(bgt.FontInfo2 frame)
		{
			ReadPayload();
			frame.SetShadow((payload[0] & 4) != 0);
			frame.SetAutoSize((payload[2] & 1) != 0);
		}

		/// <summary>
		/// With pattern byte 4 equal to 5, bit 8 set and bit 4 clear at byte 8, the axis stops
		/// being a text axis and nothing else applies. The automatic bit 1 also leaves the
		/// gridlines alone. Otherwise pattern and weight are set, plus an RGB colour from bytes 0
		/// to 2 when byte 10 is below 64.
		/// </summary>
		private void ReadGridlineFormat(Charting.Axes.Axis axis)
		{
			ReadPayload();
			if ((payload[8] & 8) != 0 && (payload[8] & 4) == 0 && payload[4] == 5)
			{
				axis.IsTextAxis = false;
			}
			if (!axis.IsTextAxis)
			{
				return;
			}
			pi.AreaFormatSource line = axis.Gridlines;
			if ((payload[8] & 1) != 0)
			{
				return;
			}
			line.SetGradientSourceKindInternal((bou.GradientSourceKind)0);
			switch (payload[4])
			{
			case 0:
				line.SetGradientSourceKindInternal((bou.GradientSourceKind)0);
				break;
			case 1:
				line.SetGradientSourceKindInternal((bou.GradientSourceKind)1);
				break;
			case 2:
				line.SetGradientSourceKindInternal((bou.GradientSourceKind)2);
				break;
			case 3:
				line.SetGradientSourceKindInternal((bou.GradientSourceKind)3);
				break;
			case 4:
				line.SetGradientSourceKindInternal((bou.GradientSourceKind)4);
				break;
			case 5:
				line.SetVisible(false);
				break;
			case 6:
				line.SetGradientSourceKindInternal((bou.GradientSourceKind)6);
				break;
			case 7:
				line.SetGradientSourceKindInternal((bou.GradientSourceKind)7);
				break;
			case 8:
				line.SetGradientSourceKindInternal((bou.GradientSourceKind)8);
				break;
			}
			switch (payload[6])
			{
			case 0:
				line.SetWeight((ajo.AutomaticColorIndex)0);
				break;
			case 1:
				line.SetWeight((ajo.AutomaticColorIndex)1);
				break;
			case 2:
				line.SetWeight((ajo.AutomaticColorIndex)2);
				break;
			case 255:
				line.SetWeight((ajo.AutomaticColorIndex)(-1));
				break;
			}
			if (payload[10] < 64)
			{
				line.SetForegroundColorInternal(ReadRgb(payload, 0));
			}
		}

		/// <summary>
		/// Bit 1 of byte 8 means automatic. Otherwise weight comes from byte 6, a palette colour
		/// from byte 10 when below 64, and the pattern from byte 4, where 5 hides the line. The
		/// gradient kind is reset to 0 first, so unlisted pattern values end as 0.
		/// </summary>
		private void ReadLineFormat(pi.AreaFormatSource line)
		{
			ReadPayload();
			if ((payload[8] & 1) != 0)
			{
				line.SetAutomatic(true);
				return;
			}
			line.SetGradientSourceKindInternal((bou.GradientSourceKind)0);
			switch (payload[6])
			{
			case 0:
				line.SetWeight((ajo.AutomaticColorIndex)0);
				break;
			case 1:
				line.SetWeight((ajo.AutomaticColorIndex)1);
				break;
			case 2:
				line.SetWeight((ajo.AutomaticColorIndex)2);
				break;
			case 255:
				line.SetWeight((ajo.AutomaticColorIndex)(-1));
				break;
			}
			int colorIndex = payload[10];
			if (colorIndex < 64)
			{
				line.SetForegroundColor(workbook.GetPalette().GetColorByCode(colorIndex));
			}
			switch (payload[4])
			{
			case 0:
				line.SetGradientSourceKindInternal((bou.GradientSourceKind)0);
				break;
			case 1:
				line.SetGradientSourceKindInternal((bou.GradientSourceKind)1);
				break;
			case 2:
				line.SetGradientSourceKindInternal((bou.GradientSourceKind)2);
				break;
			case 3:
				line.SetGradientSourceKindInternal((bou.GradientSourceKind)3);
				break;
			case 4:
				line.SetGradientSourceKindInternal((bou.GradientSourceKind)4);
				break;
			case 5:
				line.SetVisible(false);
				break;
			case 6:
				line.SetGradientSourceKindInternal((bou.GradientSourceKind)6);
				break;
			case 7:
				line.SetGradientSourceKindInternal((bou.GradientSourceKind)7);
				break;
			case 8:
				line.SetGradientSourceKindInternal((bou.GradientSourceKind)8);
				break;
			}
		}

		/// <summary>
		/// Depth comes from the UInt16 at 0. ApplyPieExplosion turns a nonzero depth into an
		/// exploded pie kind.
		/// </summary>
		private void ReadPieFormat(App.Views.ColumnCursor cursor)
		{
			ReadPayload();
			cursor.SetDepth(BitConverter.ToUInt16(payload, 0));
		}

		/// <summary>
		/// The automatic bit 1 of byte 10 sets fill mode 0 and stops, and bit 2 is always stored as
		/// invert-if-negative. Byte 8 values 0 and 1 set fill modes 1 and 2, and values 2 to 18
		/// pick hatch styles.
		/// </summary>
		private void ReadAreaFormat(chw.AxisLabelStyle area)
		{
			ReadPayload();
			bool automatic = (payload[10] & 1) != 0;
			area.SetInvertIfNegative((payload[10] & 2) != 0);
			if (automatic)
			{
				area.SetFillMode((bzr.FillMode2)0);
				return;
			}
			switch (payload[8])
			{
			case 0:
				area.SetFillMode((bzr.FillMode2)1);
				break;
			case 1:
				area.SetFillMode((bzr.FillMode2)2);
				break;
			case 2:
				area.GetFill().SetHatchStyle((tc.ChartTypeCode)7);
				break;
			case 3:
				area.GetFill().SetHatchStyle((tc.ChartTypeCode)10);
				break;
			case 4:
				area.GetFill().SetHatchStyle((tc.ChartTypeCode)13);
				break;
			case 5:
				area.GetFill().SetHatchStyle((tc.ChartTypeCode)25);
				break;
			case 6:
				area.GetFill().SetHatchStyle((tc.ChartTypeCode)24);
				break;
			case 7:
				area.GetFill().SetHatchStyle((tc.ChartTypeCode)16);
				break;
			case 8:
				area.GetFill().SetHatchStyle((tc.ChartTypeCode)17);
				break;
			case 9:
				area.GetFill().SetHatchStyle((tc.ChartTypeCode)37);
				break;
			case 10:
				area.GetFill().SetHatchStyle((tc.ChartTypeCode)42);
				break;
			case 11:
				area.GetFill().SetHatchStyle((tc.ChartTypeCode)21);
				break;
			case 12:
				area.GetFill().SetHatchStyle((tc.ChartTypeCode)20);
				break;
			case 13:
				area.GetFill().SetHatchStyle((tc.ChartTypeCode)14);
				break;
			case 14:
				area.GetFill().SetHatchStyle((tc.ChartTypeCode)15);
				break;
			case 15:
				area.GetFill().SetHatchStyle((tc.ChartTypeCode)35);
				break;
			case 16:
				area.GetFill().SetHatchStyle((tc.ChartTypeCode)5);
				break;
			case 17:
				area.GetFill().SetHatchStyle((tc.ChartTypeCode)4);
				break;
			case 18:
				area.GetFill().SetHatchStyle((tc.ChartTypeCode)2);
				break;
			}
			// Solid fills set each colour slot separately. A zero RGB Int32 with a palette index
			// below 64 stores the index, otherwise the RGB from that slot's first three bytes. The
			// primary colour uses bytes 0 and the index at 12, the secondary bytes 4 and the index
			// at 14.
			if (area.GetFillMode() == (bzr.FillMode2)2 && area.GetFill().GetFillKind() == (cox.FillKind)2)
			{
				int rgb = BitConverter.ToInt32(payload, 0);
				int colorIndex = BitConverter.ToUInt16(payload, 12);
				if (rgb == 0 && colorIndex < 64)
				{
					area.GetFill().GetSolidFill().PrimaryColorChoice.SetColor((ahc.ValueKind)3, BitConverter.ToUInt16(payload, 12));
				}
				else
				{
					area.GetFill().GetSolidFill().PrimaryColorChoice.SetColor((ahc.ValueKind)2, ReadRgb(payload, 0).ToArgb());
				}
				rgb = BitConverter.ToInt32(payload, 4);
				colorIndex = BitConverter.ToUInt16(payload, 14);
				if (rgb == 0 && colorIndex < 64)
				{
					area.GetFill().GetSolidFill().SecondaryColorChoice.SetColor((ahc.ValueKind)3, BitConverter.ToUInt16(payload, 14));
				}
				else
				{
					area.GetFill().GetSolidFill().SecondaryColorChoice.SetColor((ahc.ValueKind)2, ReadRgb(payload, 4).ToArgb());
				}
			}
		}

		/// <summary>
		/// The automatic bit 1 of byte 10 leaves the marker unchanged. Byte 8 maps to a style, and
		/// the size is the UInt16 at 16 divided by 20 with integer division, so 100 gives 5 and 39
		/// gives 1.
		/// </summary>
		private void ReadMarkerFormat(ui.CellFormat marker)
		{
			ReadPayload();
			if ((payload[10] & 1) != 0)
			{
				return;
			}
			switch (payload[8])
			{
			case 0:
				marker.SetStyleKind((fr.BorderStyle2)5);
				break;
			case 1:
				marker.SetStyleKind((fr.BorderStyle2)7);
				break;
			case 2:
				marker.SetStyleKind((fr.BorderStyle2)3);
				break;
			case 3:
				marker.SetStyleKind((fr.BorderStyle2)9);
				break;
			case 4:
				marker.SetStyleKind((fr.BorderStyle2)10);
				break;
			case 5:
				marker.SetStyleKind((fr.BorderStyle2)8);
				break;
			case 6:
				marker.SetStyleKind((fr.BorderStyle2)4);
				break;
			case 7:
				marker.SetStyleKind((fr.BorderStyle2)2);
				break;
			case 8:
				marker.SetStyleKind((fr.BorderStyle2)1);
				break;
			case 9:
				marker.SetStyleKind((fr.BorderStyle2)6);
				break;
			}
			marker.SetFontSize(BitConverter.ToUInt16(payload, 16) / 20);
			// Bit 16 hides the fill. Otherwise fill index 255 means RGB from bytes 4 to 6, and any
			// other index is a palette colour.
			if ((payload[10] & 16) != 0)
			{
				marker.SetFillMode((bzr.FillMode2)1);
			}
			else
			{
				int fillIndex = BitConverter.ToUInt16(payload, 14);
				if (fillIndex == 255)
				{
					marker.SetFillColor(Color.FromArgb(payload[4], payload[5], payload[6]));
				}
				else
				{
					marker.SetFillColor(palette.GetColorByCode(fillIndex));
				}
			}
			// Bit 32 hides the line colour. Otherwise index 79 gives black, 255 gives RGB from
			// bytes 0 to 2, and anything else a palette colour.
			if ((payload[10] & 32) != 0)
			{
				marker.SetTextMode((bzr.FillMode2)1);
				return;
			}
			int lineIndex = BitConverter.ToUInt16(payload, 12);
			if (lineIndex != 79)
			{
				if (lineIndex == 255)
				{
					marker.SetTextColor(Color.FromArgb(payload[0], payload[1], payload[2]));
					return;
				}
				marker.SetTextColor(palette.GetColorByCode(lineIndex));
				return;
			}
			marker.SetTextColor(Color.Black);
		}

		/// <summary>
		/// Only the 2-byte length after the id is skipped.
		/// </summary>
		private void SkipEndOfFile()
		{
			reader.SeekRelative(2);
		}

		private void SkipFutureHeader()
		{
			reader.SeekRelative(18);
		}

		/// <summary>
		/// Begin and end records are passed by skipping just their 2-byte length field.
		/// </summary>
		private void SkipBegin()
		{
			reader.SeekRelative(2);
		}

		private void SkipEnd()
		{
			reader.SeekRelative(2);
		}

		/// <summary>
		/// Appends new groups until the index exists, then returns GetAt(index). With 1 group and
		/// index 2, missing is 2-1+1 = 2, so two groups are added.
		/// </summary>
		private App.Shapes3.ShapeModel GetShape(int index)
		{
			if (index >= chart.GetPlotGroups().Count)
			{
				int missing = index - chart.GetPlotGroups().Count + 1;
				for (int i = 0; i < missing; i++)
				{
					App.Shapes3.ShapeModel shape = new App.Shapes3.ShapeModel(chart.GetPlotGroups());
					chart.GetPlotGroups().AddSorted(shape);
				}
			}
			return chart.GetPlotGroups().GetAt(index);
		}

		/// <summary>
		/// Linear search of the workbook's number formats by id. An empty string means no match.
		/// </summary>
		private string FindFormatString(int id)
		{
			foreach (Network.Text.TextPacket packet in workbook.NumberFormats())
			{
				if (packet.Id() == id)
				{
					return packet.Text();
				}
			}
			return "";
		}

		/// <summary>
		/// Skips records until an end record brings depth back to 0. Ids 10 and 574 throw, and
		/// other records are skipped by their length.
		/// </summary>
		private void SkipBlock()
		{
			int depth = 0;
			while (true)
			{
				recordId = reader.ReadUInt16(idBuffer);
				switch (recordId)
				{
				case 10:
				case 574:
					throw new IOException(Config2.FeatureFlags.atbh(565844));
				case 4147:
					SkipBegin();
					depth++;
					break;
				case 4148:
					SkipEnd();
					depth--;
					if (depth == 0)
					{
						return;
					}
					break;
				default:
					payloadLength = reader.ReadUInt16(idBuffer);
					reader.SeekRelative(payloadLength);
					break;
				}
			}
		}

		/// <summary>
		/// Values 1 and 2 pass through, and anything else becomes 0.
		/// </summary>
		private hv.AxisUnitSetting ToUnitSetting(int value)
		{
			switch (value)
			{
			case 1:
				return (hv.AxisUnitSetting)1;
			case 2:
				return (hv.AxisUnitSetting)2;
			default:
				return (hv.AxisUnitSetting)0;
			}
		}

		/// <summary>
		/// Bytes at offset, offset+1 and offset+2 give red, green and blue. This Color.FromArgb
		/// overload sets alpha to 255.
		/// </summary>
		private Color ReadRgb(byte[] data, int offset)
		{
			return Color.FromArgb(data[offset], data[offset + 1], data[offset + 2]);
		}

		/// <summary>
		/// Reads a signed Int16 palette index and returns the palette colour for it.
		/// </summary>
		private Color ReadIndexedColor(byte[] data, int offset)
		{
			int colorIndex = BitConverter.ToInt16(data, offset);
			return workbook.GetPalette().GetColorByCode(colorIndex);
		}

		/// <summary>
		/// For 3D bar and column kinds, a state with HasOverride and facing 1, 3 or 4 switches to
		/// one of three shape families. Kinds 11 and 20 also map facings 2 and 5. With no override,
		/// or another facing, the kind stays.
		/// </summary>
		private void ApplyBarDirection(App.Shapes3.ShapeModel shape)
		{
			Entities.State.EntityState state = shape.GetEffect();
			if (state == null)
			{
				return;
			}
			switch (shape.Kind)
			{
			case (ckw.ActionCode)9:
				if (state.HasOverride)
				{
					switch (state.GetFacing())
					{
					case (cfu.CfuKind)1:
						shape.SetKindRaw((ckw.ActionCode)53);
						break;
					case (cfu.CfuKind)3:
						shape.SetKindRaw((ckw.ActionCode)31);
						break;
					case (cfu.CfuKind)4:
						shape.SetKindRaw((ckw.ActionCode)24);
						break;
					}
				}
				break;
			case (ckw.ActionCode)10:
				if (state.HasOverride)
				{
					switch (state.GetFacing())
					{
					case (cfu.CfuKind)1:
						shape.SetKindRaw((ckw.ActionCode)54);
						break;
					case (cfu.CfuKind)3:
						shape.SetKindRaw((ckw.ActionCode)32);
						break;
					case (cfu.CfuKind)4:
						shape.SetKindRaw((ckw.ActionCode)25);
						break;
					}
				}
				break;
			case (ckw.ActionCode)11:
				if (state.HasOverride)
				{
					switch (state.GetFacing())
					{
					case (cfu.CfuKind)1:
					case (cfu.CfuKind)2:
						shape.SetKindRaw((ckw.ActionCode)55);
						break;
					case (cfu.CfuKind)3:
						shape.SetKindRaw((ckw.ActionCode)33);
						break;
					case (cfu.CfuKind)4:
					case (cfu.CfuKind)5:
						shape.SetKindRaw((ckw.ActionCode)26);
						break;
					}
				}
				break;
			case (ckw.ActionCode)17:
				if (state.HasOverride)
				{
					switch (state.GetFacing())
					{
					case (cfu.CfuKind)1:
						shape.SetKindRaw((ckw.ActionCode)56);
						break;
					case (cfu.CfuKind)3:
						shape.SetKindRaw((ckw.ActionCode)34);
						break;
					case (cfu.CfuKind)4:
						shape.SetKindRaw((ckw.ActionCode)27);
						break;
					}
				}
				break;
			case (ckw.ActionCode)18:
				if (state.HasOverride)
				{
					switch (state.GetFacing())
					{
					case (cfu.CfuKind)1:
						shape.SetKindRaw((ckw.ActionCode)50);
						break;
					case (cfu.CfuKind)3:
						shape.SetKindRaw((ckw.ActionCode)28);
						break;
					case (cfu.CfuKind)4:
						shape.SetKindRaw((ckw.ActionCode)21);
						break;
					}
				}
				break;
			case (ckw.ActionCode)19:
				if (state.HasOverride)
				{
					switch (state.GetFacing())
					{
					case (cfu.CfuKind)1:
						shape.SetKindRaw((ckw.ActionCode)51);
						break;
					case (cfu.CfuKind)3:
						shape.SetKindRaw((ckw.ActionCode)29);
						break;
					case (cfu.CfuKind)4:
						shape.SetKindRaw((ckw.ActionCode)22);
						break;
					}
				}
				break;
			case (ckw.ActionCode)20:
				if (state.HasOverride)
				{
					switch (state.GetFacing())
					{
					case (cfu.CfuKind)1:
					case (cfu.CfuKind)2:
						shape.SetKindRaw((ckw.ActionCode)52);
						break;
					case (cfu.CfuKind)3:
						shape.SetKindRaw((ckw.ActionCode)30);
						break;
					case (cfu.CfuKind)4:
					case (cfu.CfuKind)5:
						shape.SetKindRaw((ckw.ActionCode)23);
						break;
					}
				}
				break;
			}
		}

		/// <summary>
		/// Marker style 5 on a line group turns kinds 40, 41 and 42 into 37, 38 and 39. No marker
		/// record, or another style, keeps the kind.
		/// </summary>
		private void ApplyLineMarkers(App.Shapes3.ShapeModel shape)
		{
			Entities.State.EntityState state = shape.GetEffect();
			if (state == null)
			{
				return;
			}
			if (state.PeekInventory() != null)
			{
				if (state.GetInventory().GetStyleKind() != (fr.BorderStyle2)5)
				{
					return;
				}
				switch (shape.Kind)
				{
				case (ckw.ActionCode)40:
					shape.SetKindRaw((ckw.ActionCode)37);
					break;
				case (ckw.ActionCode)41:
					shape.SetKindRaw((ckw.ActionCode)38);
					break;
				case (ckw.ActionCode)42:
					shape.SetKindRaw((ckw.ActionCode)39);
					break;
				}
			}
		}

		/// <summary>
		/// A nonzero pie-format depth turns kinds 44, 45 and 35 into 47, 48 and 36.
		/// </summary>
		private void ApplyPieExplosion(App.Shapes3.ShapeModel shape)
		{
			Entities.State.EntityState state = shape.GetEffect();
			if (state == null)
			{
				return;
			}
			if (state.PeekMovement() != null && state.GetMovement().GetDepth() != 0)
			{
				switch (shape.Kind)
				{
				case (ckw.ActionCode)44:
					shape.SetKindRaw((ckw.ActionCode)47);
					break;
				case (ckw.ActionCode)45:
					shape.SetKindRaw((ckw.ActionCode)48);
					break;
				case (ckw.ActionCode)35:
					shape.SetKindRaw((ckw.ActionCode)36);
					break;
				}
			}
		}

		/// <summary>
		/// A spawned state turns kind 12 into 13.
		/// </summary>
		private void ApplyScatterBubbles(App.Shapes3.ShapeModel shape)
		{
			Entities.State.EntityState state = shape.GetEffect();
			if (state == null)
			{
				return;
			}
			if (state.IsSpawned())
			{
				shape.SetKindRaw((ckw.ActionCode)13);
			}
		}

		/// <summary>
		/// Marker style 5 turns a radar group into kind 57.
		/// </summary>
		private void ApplyRadarMarkers(App.Shapes3.ShapeModel shape)
		{
			Entities.State.EntityState state = shape.GetEffect();
			if (state == null)
			{
				return;
			}
			if (state.PeekInventory() != null && state.GetInventory().GetStyleKind() == (fr.BorderStyle2)5)
			{
				shape.SetKindRaw((ckw.ActionCode)57);
			}
		}

		/// <summary>
		/// A missing marker or line record counts as present, and marker style 5 counts as no
		/// markers. Without a visible line the kind is 60. With line and markers it is 61 if hidden
		/// (the smooth flag), else 63. With a line and no markers it is 62 if smooth, else 64.
		/// </summary>
		private void ApplyScatterStyle(App.Shapes3.ShapeModel shape, Entities.State.EntityState state)
		{
			bool hasMarkers = state.PeekInventory() == null || state.GetInventory().GetStyleKind() != (fr.BorderStyle2)5;
			bool hasLine = state.PeekAppearance() == null || state.GetAppearance().IsVisible();
			bool smooth = state.IsHidden();
			if (!hasLine)
			{
				shape.SetKindRaw((ckw.ActionCode)60);
				return;
			}
			if (hasMarkers)
			{
				if (smooth)
				{
					shape.SetKindRaw((ckw.ActionCode)61);
					return;
				}
				shape.SetKindRaw((ckw.ActionCode)63);
				return;
			}
			if (smooth)
			{
				shape.SetKindRaw((ckw.ActionCode)62);
				return;
			}
			shape.SetKindRaw((ckw.ActionCode)64);
		}

		/// <summary>
		/// Runs when a chart group block ends. A group without its own format borrows the state of
		/// the only series when exactly one exists, and with no state nothing changes. Only kind 63
		/// receives the state directly. The other helpers read the group's own Effect and return
		/// when it is null, so they ignore a borrowed state.
		/// </summary>
		private void ApplyDataFormat(App.Shapes3.ShapeModel shape)
		{
			Entities.State.EntityState state = shape.GetEffect();
			if (state == null && chart.GetSeriesCollection().Count == 1)
			{
				state = chart.GetSeriesCollection().Get(0).PeekState();
			}
			if (state == null)
			{
				return;
			}
			switch (shape.Kind)
			{
			case (ckw.ActionCode)40:
			case (ckw.ActionCode)41:
			case (ckw.ActionCode)42:
				ApplyLineMarkers(shape);
				return;
			case (ckw.ActionCode)35:
			case (ckw.ActionCode)44:
			case (ckw.ActionCode)45:
				ApplyPieExplosion(shape);
				return;
			case (ckw.ActionCode)12:
				ApplyScatterBubbles(shape);
				return;
			case (ckw.ActionCode)6:
			case (ckw.ActionCode)7:
			case (ckw.ActionCode)8:
			case (ckw.ActionCode)9:
			case (ckw.ActionCode)10:
			case (ckw.ActionCode)11:
			case (ckw.ActionCode)14:
			case (ckw.ActionCode)15:
			case (ckw.ActionCode)16:
			case (ckw.ActionCode)17:
			case (ckw.ActionCode)18:
			case (ckw.ActionCode)19:
			case (ckw.ActionCode)20:
				ApplyBarDirection(shape);
				return;
			case (ckw.ActionCode)63:
				ApplyScatterStyle(shape, state);
				return;
			case (ckw.ActionCode)58:
				ApplyRadarMarkers(shape);
				return;
			}
		}
	}
}
