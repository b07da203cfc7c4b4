/*
 * Reads a run of binary records from a stream and turns them into drawing objects attached to a
 * sheet or a chart. ReadRecords drives the work. It reads record codes through _stream and loads
 * each payload into the shared _data and _dataLength fields via ReadBuffer. It then parses an
 * optional container header into a new item list, joins each shape's bytes, and hands them with
 * the following object record to GetWorldObject. GetWorldObject builds the typed object:
 * ProcessVector parses the shape sub-records, ReadObjectHeader splits the object record into kept
 * sub-records, and per-kind methods consume those. AnalyzeObject uses the m_groups stack, whose
 * depths ProcessVector decrements, to attach objects to groups and rescale them once a group is
 * complete. Most methods read a code ahead and seek back two or four bytes when it does not match,
 * so every method depends on the stream position the previous one left.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

namespace Records3
{
	/// <summary>
	/// _data and _dataLength always describe the payload most recently loaded by ReadBuffer, or a
	/// length read directly in ReadTextObject. Any code that still needs earlier bytes must keep
	/// its own array before reading on.
	/// </summary>
	internal class RecordReader
	{
		/// <summary>
		/// Loads payloads from _stream in ReadBuffer. It is also handed to the RecordDecoder that
		/// reads chart contents, so both share one read position.
		/// </summary>
		private PacketSession.PacketHandler _dataReader;
		/// <summary>
		/// Two-byte scratch buffer passed to every ReadUInt16 call on the stream.
		/// </summary>
		byte[] _header;
		App.Records3.RecordReader _stream;

		/// <summary>
		/// Code of the last record read. Many methods overwrite it, so it is only meaningful right
		/// after the read that set it.
		/// </summary>
		ushort _code;
		byte[] _data;
		/// <summary>
		/// Valid length of _data. ReadRecords and CopyPayload bound their walks with it, while
		/// ReadClientData uses the array's own length.
		/// </summary>
		int _dataLength;

		Runtime2.Workbook2 _workbook;
		Spreadsheet3.Sheet _sheet;
		/// <summary>
		/// Target list for loaded objects. It is set from a container header through SetItemList,
		/// or taken from _sheet.EnsureLinks when no header was seen first.
		/// </summary>
		gl.ItemList _items;
		/// <summary>
		/// Either a ChartModel2, which makes IsDirectContainer true, or a Sheet. SetItemList casts
		/// to Sheet whenever it is not a chart.
		/// </summary>
		object _parent;

		/// <summary>
		/// Set in ReadRecords from a named item of the sheet. The ComboBox case uses it to drop
		/// objects whose anchor lines up with this range.
		/// </summary>
		bool _hasFilterRange;
		Ranges2.Range2 _filterRange;
		/// <summary>
		/// Stack of groups still receiving children. ProcessVector pushes a group and subtracts
		/// consumed container bytes from the top group's depth. AnalyzeObject attaches objects and
		/// pops groups whose depth has reached zero. The list is created lazily in ReadRecords, so
		/// the other methods assume ReadRecords has run.
		/// </summary>
		ArrayList m_groups;

		/// <summary>
		/// Only stores collaborators and allocates the header buffer; m_groups is created later by
		/// ReadRecords.
		/// </summary>
		internal RecordReader(PacketSession.PacketHandler dataReader, App.Records3.RecordReader stream, Runtime2.Workbook2 workbook, Spreadsheet3.Sheet sheet, object parent)
		{
			_dataReader = dataReader;
			_stream = stream;
			_header = new byte[2];
			_sheet = sheet;
			_workbook = workbook;
			_parent = parent;
		}

		/// <summary>
		/// When true, sheet-level registrations are skipped and client anchors are read as four
		/// Int32 values instead of eight UInt16 values.
		/// </summary>
		internal bool IsDirectContainer()
		{
			return _parent is bpr.ChartModel2;
		}

		/// <summary>
		/// Expects the stream to sit just after a record code. It loops until it meets a code it
		/// does not handle, then rewinds two bytes so the caller reads that code next. A solver
		/// container also ends the loop.
		/// </summary>
		internal void ReadRecords()
		{
			if (m_groups == null)
				m_groups = new ArrayList();

			// Steps back over the code the caller already consumed, so the first ReadUInt16 in the
			// loop reads it again.
			_stream.SeekRelative(-2);

			// Filter state is reset on every call, so a range found for one sheet never carries
			// over.
			_hasFilterRange = false;
			_filterRange = null;

			if (!IsDirectContainer())
			{
				// Looks up a named item by a fixed key for this sheet's index. Its linked range,
				// when present, becomes _filterRange.
				App.Records2.PokemonRecord filterName = _workbook.GetNamedItems().Find("009116bc-ffd7-4429-8567-02e41f27ae3b",
					_sheet.SheetIndex());

				if (filterName != null)
				{
					_filterRange = filterName.GetRecordFromLink();
					if (_filterRange != null)
						_hasFilterRange = true;
				}
			}

			bwf.DrawingObject worldObject = null;

			while (true)
			{
				_code = _stream.ReadUInt16(_header);

				// Codes 60 and 236 carry drawing data and 127 is skipped. Any other code ends
				// reading, with the stream rewound to it.
				if (_code != 60 && _code != 236)
				{
					if (_code != 127)
					{
						_stream.SeekRelative(-2);
						return;
					}

					// skip image data and its continuation records
					ReadBuffer();
					// The Int32 at offset 4 gives a total length, and the first payload supplies
					// _dataLength - 4 of it. For example, a total of 10000 with an 8228-byte
					// payload leaves 10000 - 8224 = 1776 bytes, skipped record by record using
					// their length fields.
					int dataLength = BitConverter.ToInt32(_data, 4);
					int skipLength = dataLength - (_dataLength - 4);

					while (skipLength > 0)
					{
						// Continuation codes are read but not checked; each payload is skipped by
						// its own length.
						_code = _stream.ReadUInt16(_header);
						int length = _stream.ReadUInt16(_header);
						_stream.SeekRelative(length);
						skipLength -= length;
					}

					continue;
				}

				ReadBuffer();
				int position = 0;

				// drawing container
				if (_data[2] == 2 && _data[3] == 240)
				{
					// Bytes 2 and 3 marked this payload as a container header. The UInt16 at
					// offset 8 shifted right by four is the drawing id, so 0x0023 gives 2. The
					// groups' next block id is raised to this id when smaller and never lowered.
					int drawingId = BitConverter.ToInt16(_data, position + 8) >> 4;
					_items = new gl.ItemList(_workbook, _sheet, _workbook.DrawingGroup(), _parent, drawingId);
					if (drawingId > _workbook.DrawingGroup().GetClusters().GetNextBlockId())
						_workbook.DrawingGroup().GetClusters().SetNextBlockId((ushort) drawingId);
					// Also hands the new list to the parent chart or sheet.
					SetItemList(_items);

					// Past a 16-byte header, two Int32 values become the object block header's
					// level and offset, and the walk continues after them.
					position += 16;
					_items.GetObjectBlock().Header().SetLevel(BitConverter.ToInt32(_data, position));
					_items.GetObjectBlock().Header().SetOffset(BitConverter.ToInt32(_data, position + 4));
					position += 8;

					// Walks sibling sub-records by their 8-byte headers, with the type at +2 and
					// the Int32 body length at +4. 61443 (0xF003) ends the walk: it skips that
					// header, then the whole next record. A record at p whose next record has body
					// length L leaves position at p + 16 + L.
					while (true)
					{
						ushort code = BitConverter.ToUInt16(_data, position + 2);

						if (code == 61443)
						{
							position += 8;
							position += 8 + BitConverter.ToInt32(_data, position + 4);
							break;
						}

						switch (code)
						{
							case 61728:
								// This record is copied whole, header plus body, into the block's
								// extension after a bounds check.
								int colorsLength = 8 + BitConverter.ToInt32(_data, position + 4);
								CheckRange(_data, position, colorsLength);
								byte[] colors = new byte[colorsLength];
								Array.Copy(_data, position, colors, 0, colors.Length);

								_items.GetObjectBlock().Extension().Record = colors;
								position += colors.Length;
								break;
							// 61720 and all unlisted types are skipped by header plus body length.
							case 61720:
							default:
								position += 8 + BitConverter.ToInt32(_data, position + 4);
								break;
						}

						if (position >= _dataLength)
							break;
					}
				}

				// If the header consumed the whole payload, the shapes start in the next record.
				if (position >= _dataLength)
					continue;

				// With no container header seen by this reader, objects go into the sheet's own
				// item list.
				if (_items == null)
					_items = _sheet.EnsureLinks();

				// solver container
				if (_data[position + 2] == 5 && _data[position + 3] == 240)
				{
					// The solver container (existing comment) is copied at its Int32 length plus
					// 8, and CopyPayload follows continuation records if it runs past this
					// payload. Reading then stops entirely.
					int solverLength = BitConverter.ToInt32(_data, position + 4) + 8;
					if (solverLength != 0)
					{
						byte[] solver = new byte[solverLength];
						CopyPayload(0, position, solver, 0, solverLength);
						_items.GetObjectBlock().Trailer().asuj = solver;
					}

					return;
				}

				// The remaining bytes of this payload, plus every directly following 60 or 236
				// record, are joined into one array, so ProcessVector sees the shape's sub-records
				// contiguously.
				byte[] shapeData = new byte[_dataLength - position];
				Array.Copy(_data, position, shapeData, 0, _dataLength - position);

				_code = _stream.ReadUInt16(_header);
				while (_code == 60 || _code == 236)
				{
					ReadBuffer();
					byte[] temp = new byte[shapeData.Length + _dataLength];

					Array.Copy(shapeData, 0, temp, 0, shapeData.Length);
					Array.Copy(_data, 0, temp, shapeData.Length, _dataLength);

					shapeData = temp;
					_code = _stream.ReadUInt16(_header);
				}

				// A shape must be followed by a code-93 object record. If it is not, the stream is
				// rewound to that code and reading ends.
				if (_code != 93)
				{
					_stream.SeekRelative(-2);
					return;
				}

				ReadBuffer();
				// Byte 4 of the object record selects the kind. GetWorldObject parses shapeData
				// while reading the object header from _data, which still holds this record.
				worldObject = GetWorldObject(shapeData, 0, ToElementKind(_data[4]));

				// Null means the object was dropped (the filter-range ComboBox case) and is
				// neither added nor grouped.
				if (worldObject == null)
					continue;

				// Added before AnalyzeObject, so a group receives it as a child only after it is
				// already in the list.
				_items.AddLoaded(worldObject, null);
				AnalyzeObject(worldObject);
			}
		}

		/// <summary>
		/// Creates the object for the kind and lets ProcessVector fill it from data starting at
		/// offset 0. ProcessVector may replace it with a group or picture object, so ret is
		/// reassigned. The out length is the container byte count left over. Several kinds read a
		/// following text or client-data record only when it is non-zero, meaning the shape bytes
		/// ended before the container's declared length. DialogBox and Unknown29 reach the default
		/// case, which builds a plain object without parsing the shape.
		/// </summary>
		bwf.DrawingObject GetWorldObject(byte[] data, int position, bwq.ItemKind type)
		{
			bwf.DrawingObject ret = null;
			int length;

			switch (type)
			{
				case bwq.ItemKind.Group:
					Grouping.ShapeGroup group = new Grouping.ShapeGroup(_items);
					ret = group;
					ret = ProcessVector(out length, ret, data, 0, _data);
					break;
				case bwq.ItemKind.Line:
					Options4.LineFormat line = new Options4.LineFormat(_items);
					ret = line;
					ret = ProcessVector(out length, ret, data, 0, _data);
					break;
				case bwq.ItemKind.Rectangle:
					Tables.Table rectangle = new Tables.Table(_items);
					ret = rectangle;
					ret = ProcessVector(out length, ret, data, 0, _data);
					if (length != 0)
						ReadTextObject(ret, rectangle.GetTextContent(), true);
					break;
				case bwq.ItemKind.Oval:
					Diagrams.DiagramShape oval = new Diagrams.DiagramShape(_items);
					ret = oval;
					ret = ProcessVector(out length, ret, data, 0, _data);
					if (length != 0)
						ret = ReadClientData(ret);
					break;
				case bwq.ItemKind.Arc:
					App.Shapes5.WordArtShape arc = new App.Shapes5.WordArtShape(_items);
					ret = arc;
					ret = ProcessVector(out length, ret, data, 0, _data);
					if (length != 0)
						ReadTextObject(ret, arc.GetTextContent(), true);
					break;
				case bwq.ItemKind.Chart:
					// The chart is built for the sheet at this sheet's position and registered in
					// the sheet's windows unless the parent is itself a chart.
					bpr.ChartModel2 chart = new bpr.ChartModel2(_workbook.GetSheet(_sheet.Position()), _items);
					if (!IsDirectContainer())
						_sheet.Windows().AppendWindow(chart);
					ret = chart.GetChartObject();
					ret = ProcessVector(out length, ret, data, 0, _data);
					// The decoder shares this reader's payload reader and stream, so it consumes
					// the chart's records from where shape parsing stopped.
					SheetProtocol.RecordDecoder decoder = new SheetProtocol.RecordDecoder(_dataReader, _stream, _workbook, _sheet);
					decoder.DecodeSheet(chart);
					break;
				case bwq.ItemKind.TextBox:
					Connectors.Connector textBox = new Connectors.Connector(_items);
					if (!IsDirectContainer())
						_sheet.EnsureConditionalFormats().Add(textBox);
					ret = textBox;
					length = 0;
					ret = ProcessVector(out length, ret, data, 0, _data);
					if (length > 0)
						ReadTextObject(ret, textBox.GetTextContent(), true);
					break;
				case bwq.ItemKind.Button:
					Pages.PageShape button = new Pages.PageShape(_items);
					ret = button;
					length = 0;
					ret = ProcessVector(out length, ret, data, 0, _data);
					ReadTextObject(ret, button.GetTextContent(), true);
					break;
				case bwq.ItemKind.Picture:
					Imaging.PictureElement picture = new Imaging.PictureElement(_items);
					ret = picture;
					length = 0;
					ret = ProcessVector(out length, ret, data, 0, _data);
					// Reads state flags and a macro from the kept sub-records without changing
					// that list. HasEmbeddedFlag then inspects the same list.
					ReadHyperlinks(picture);

					if (HasEmbeddedFlag(ret))
					{
						// An embedded picture is replaced by a media item that copies the
						// picture's base state and object id. ApplyStyleRuns then consumes its
						// kept sub-records.
						Media.MediaItem media = new Media.MediaItem(_items);
						Display2.DisplayState state = new Display2.DisplayState(true);
						media.CopyBaseFrom(ret, state);
						media.SetObjectId(ret.GetObjectId());
						ret = media;
						if (!IsDirectContainer())
							_sheet.EnsurePivots().AddItem(media);
						media.SetModified(true);
						ApplyStyleRuns(media);
					}
					else if (!IsDirectContainer())
					{
						_sheet.EnsurePrintSettings().AddPicture(picture);
					}
					break;
				case bwq.ItemKind.Polygon:
					Dialogs.ButtonControl polygon = new Dialogs.ButtonControl(_items);
					ret = polygon;
					ret = ProcessVector(out length, ret, data, 0, _data);
					break;
				case bwq.ItemKind.CheckBox:
					Checkboxes.CheckBoxField checkBox = new Checkboxes.CheckBoxField(_items);
					// The check box is registered with the sheet before parsing so that it is
					// listed even if later steps throw.
					if (!IsDirectContainer())
						_sheet.EnsureSparklines().Add(checkBox);
					ret = checkBox;
					length = 0;
					ret = ProcessVector(out length, ret, data, 0, _data);
					ReadTextObject(ret, checkBox.GetTextContent(), true);
					ApplyStyleAttributes(checkBox);
					break;
				case bwq.ItemKind.OptionButton:
					Formulas4.FormulaCell optionButton = new Formulas4.FormulaCell(_items);
					ret = optionButton;
					length = 0;
					ret = ProcessVector(out length, ret, data, 0, _data);
					ReadTextObject(ret, optionButton.GetTextContent(), true);
					ApplyParagraphFlags(optionButton);
					break;
				case bwq.ItemKind.Label:
					Annotations2.LabelControl label = new Annotations2.LabelControl(_items);
					ret = label;
					length = 0;
					ret = ProcessVector(out length, ret, data, 0, _data);
					ReadTextObject(ret, label.GetTextContent(), true);
					break;
				case bwq.ItemKind.Spinner:
					bsd.ArmorStats spinner = new bsd.ArmorStats(_items);
					ret = spinner;
					length = 0;
					ret = ProcessVector(out length, ret, data, 0, _data);
					break;
				case bwq.ItemKind.ScrollBar:
					acf.SliderObject scrollBar = new acf.SliderObject(_items);
					ret = scrollBar;
					length = 0;
					ret = ProcessVector(out length, ret, data, 0, _data);
					break;
				case bwq.ItemKind.ListBox:
					SpreadsheetModel.FormControl listBox = new SpreadsheetModel.FormControl(_items);
					ret = listBox;
					length = 0;
					ret = ProcessVector(out length, ret, data, 0, _data);
					ApplyCellProperties(listBox);
					break;
				case bwq.ItemKind.GroupBox:
					Filtering.FilterQuery groupBox = new Filtering.FilterQuery(_items);
					ret = groupBox;
					length = 0;
					ret = ProcessVector(out length, ret, data, 0, _data);
					ReadTextObject(ret, groupBox.GetTextContent(), true);
					break;
				case bwq.ItemKind.ComboBox:
					Cells2.FormulaCell comboBox = new Cells2.FormulaCell(_items);
					ret = comboBox;
					length = 0;
					ret = ProcessVector(out length, ret, data, 0, _data);

					// drop-down buttons of the sheet's filter range are not kept
					if (_filterRange != null && _hasFilterRange && m_groups.Count == 0)
					{
						Layout6.PanelState anchor = ret.GetLayout().GetAnchor();
						if (anchor.GetScale() == _filterRange.Bounds.hyi &&
						    anchor.GetOffset() == _filterRange.Bounds.hyi + 1 &&
						    anchor.GetPadding() - anchor.GetSpacing() >= 1 &&
						    anchor.GetPadding() <= _filterRange.Bounds.hyl + 1 &&
						    anchor.GetSpacing() >= _filterRange.Bounds.hyk
						   )
							return null;
					}

					ApplyTableProperties(comboBox);
					break;
				case bwq.ItemKind.Comment:
					// The note is built on the sheet's drawings collection and added there. Its
					// shape is the object ProcessVector fills and the caller adds to _items.
					Excel.Comments.Model.Note note = new Excel.Comments.Model.Note(_sheet.Drawings());
					_sheet.Drawings().AddNote(note);
					ret = note.Shape();
					ret = ProcessVector(out length, ret, data, 0, _data);
					ReadTextObject(ret, note.TextData(), true);
					break;
				case bwq.ItemKind.Drawing:
					Gadgets.ImageControl drawing = new Gadgets.ImageControl(_items);
					ret = drawing;
					ret = ProcessVector(out length, ret, data, 0, _data);
					if (length != 0)
						ret = ReadClientData(ret);
					break;
				default:
					// The item list is passed as both the owner and the extra object argument.
					ret = new bwf.DrawingObject(_items, type, (object) _items);
					break;
			}

			return ret;
		}

		/// <summary>
		/// Attaches the new object to the innermost open group, then closes finished groups from
		/// the top down. A newly read group is already on the stack, so it goes to the group below
		/// it, and the closing scan starts below it too. For example, with stack [A, B] and B just
		/// read, B becomes A's child and only A is checked. The scan stops at the first group whose
		/// depth is still non-zero.
		/// </summary>
		void AnalyzeObject(bwf.DrawingObject value)
		{
			if (m_groups.Count != 0)
			{
				int index = m_groups.Count;

				if (value.GetKind() == bwq.ItemKind.Group)
				{
					index = index - 1;
					if (index > 0) ((Grouping.ShapeGroup) m_groups[index - 1]).AddChild(value);
				}
				else
					((Grouping.ShapeGroup) m_groups[index - 1]).AddChild(value);

				for (int i = index - 1; i >= 0; i--)
				{
					// stop at groups that still expect children
					if (((Grouping.ShapeGroup) m_groups[i]).GetDepth() != 0)
					{
						break;
					}

					Grouping.ShapeGroup group = (Grouping.ShapeGroup) m_groups[i];

					ArrayList objects = group.GetChildren();

					bool grown = false;
					double ratioX = 1.0;
					double ratioY = 1.0;

					// Only top-level groups with a non-zero size are checked for growth.
					// Attributes hold Left = x, Right = y, Top = width and Bottom = height, as set
					// in ProcessVector. Child anchors hold x in LeftMargin, y in TopMargin, width
					// in BottomMargin and height in RightMargin.
					if (!group.HasParent() && group.GetWidth() != 0 && group.GetHeight() != 0)
					{
						int maxRight = group.GetAttributes().Top + group.GetAttributes().Left;
						int maxBottom = group.GetAttributes().Bottom + group.GetAttributes().Right;

						for (int objectIndex = 0; objectIndex < objects.Count; objectIndex++)
						{
							bwf.DrawingObject child = (bwf.DrawingObject) objects[objectIndex];
							int testRight = child.GetLayout().GetAnchor().GetBottomMargin() + child.GetLayout().GetAnchor().GetLeftMargin();

							if (testRight > maxRight)
							{
								maxRight = testRight;
							}

							int testBottom = child.GetLayout().GetAnchor().GetRightMargin() + child.GetLayout().GetAnchor().GetTopMargin();
							if (testBottom > maxBottom)
							{
								maxBottom = testBottom;
							}
						}

						// Growth counts only when a child's edge passes the group's edge by more
						// than 10 units.
						grown = maxRight > group.GetAttributes().Top + group.GetAttributes().Left + 10 ||
						        maxBottom > group.GetAttributes().Bottom + group.GetAttributes().Right + 10;

						if (grown)
						{
							// Widens the bounds to cover the children and keeps the ratio for
							// resizing the group. Example: Left 100, width 200, child x 150 with
							// width 200 gives a right edge of 350, over 310. The new width is 250
							// and ratioX is 1.25.
							double width = maxRight - group.GetAttributes().Left;
							ratioX = width / group.GetAttributes().Top;

							double height = maxBottom - group.GetAttributes().Right;
							ratioY = height / group.GetAttributes().Bottom;

							group.GetAttributes().Top = maxRight - group.GetAttributes().Left;
							group.GetAttributes().Bottom = maxBottom - group.GetAttributes().Right;
						}
					}

					// scale child anchors to the group's coordinate space
					for (int objectIndex = 0; objectIndex < objects.Count; objectIndex++)
					{
						bwf.DrawingObject objectValue = (bwf.DrawingObject) objects[objectIndex];

						objectValue.GetLayout().GetAnchor()
							.SetLeftMargin((int)
								((objectValue.GetLayout().GetAnchor().GetLeftMargin() - group.GetAttributes().Left) /
								 (double) group.GetAttributes().Top * 4000.0d + 0.5d));
						if (objectValue.GetLayout().GetAnchor().GetLeftMargin() < 0)
						{
							objectValue.GetLayout().GetAnchor().SetLeftMargin(0);
						}

						objectValue.GetLayout().GetAnchor()
							.SetTopMargin((int)
								((objectValue.GetLayout().GetAnchor().GetTopMargin() - group.GetAttributes().Right) /
								 (double) group.GetAttributes().Bottom * 4000.0d + 0.5d));

						objectValue.GetLayout().GetAnchor()
							.SetBottomMargin((int) ((double) objectValue.GetLayout().GetAnchor().GetBottomMargin() /
							                        (double) group.GetAttributes().Top * 4000.0d + 0.5d));

						objectValue.GetLayout().GetAnchor()
							.SetRightMargin((int) ((double) objectValue.GetLayout().GetAnchor().GetRightMargin() /
							                       (double) group.GetAttributes().Bottom * 4000.0d + 0.5d));
					}

					// The group's own size grows by the same ratio its bounds did.
					if (grown && !group.HasParent())
					{
						group.SetWidth((int) ((double) group.GetWidth() * ratioX));
						group.SetHeight((int) ((double) group.GetHeight() * ratioY));
					}

					// The finished group leaves the stack; the scan moves to the group below,
					// which may now also be complete.
					m_groups.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// Returns the object kind for a given object type identifier
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		internal bwq.ItemKind ToElementKind(byte value)
		{
			// Codes 6 and 13 both give TextBox. Codes 10, 21 to 24, 26 to 28 and anything above 30
			// reach the default and throw. Its position among the cases does not change matching.
			switch (value)
			{
				case 0:
					return bwq.ItemKind.Group;
				case 1:
					return bwq.ItemKind.Line;
				case 2:
					return bwq.ItemKind.Rectangle;
				case 3:
					return bwq.ItemKind.Oval;
				case 4:
					return bwq.ItemKind.Arc;
				case 5:
					return bwq.ItemKind.Chart;
				case 7:
					return bwq.ItemKind.Button;
				case 8:
					return bwq.ItemKind.Picture;
				case 9:
					return bwq.ItemKind.Polygon;
				case 11:
					return bwq.ItemKind.CheckBox;
				case 12:
					return bwq.ItemKind.OptionButton;
				case 6:
				case 13:
					return bwq.ItemKind.TextBox;
				case 14:
					return bwq.ItemKind.Label;
				case 15:
					return bwq.ItemKind.DialogBox;
				case 16:
					return bwq.ItemKind.Spinner;
				case 17:
					return bwq.ItemKind.ScrollBar;
				case 18:
					return bwq.ItemKind.ListBox;
				case 19:
					return bwq.ItemKind.GroupBox;
				case 20:
					return bwq.ItemKind.ComboBox;
				case 25:
					return bwq.ItemKind.Comment;
				default:
					throw new ArgumentException("Wrong block type value. Must be in [0; 25].");
				case 29:
					return bwq.ItemKind.Unknown29;
				case 30:
					return bwq.ItemKind.Drawing;
			}
		}

		/// <summary>
		/// Splits the object record from position into sub-records, each with a type byte and a
		/// UInt16 length at +2, copied as length + 4 bytes. A type 0x13 entry ends the split. If
		/// its length is zero, or it does not end exactly one byte before the data ends, the whole
		/// remainder becomes one chunk. Otherwise following code-60 records are appended to it from
		/// the stream. Example: data 40 bytes, position 22, length 13 gives 22 + 13 + 4 = 39, so
		/// continuations are read.
		/// </summary>
		internal ArrayList ReadPayloadChunks(byte[] data, int position)
		{
			ArrayList ret = new ArrayList();
			byte[] chunk = null;
			int chunkLength = 0;

			while (position < data.Length)
			{
				if (data[position] == 0x13)
				{
					chunkLength = BitConverter.ToUInt16(data, position + 2);
					int available = data.Length - position;

					if (chunkLength == 0 || chunkLength + 4 >= available || chunkLength + position + 4 != data.Length - 1)
					{
						chunk = new byte[data.Length - position];
						Array.Copy(data, position, chunk, 0, chunk.Length);
						ret.Add(chunk);
						return ret;
					}

					ArrayList continuations = new ArrayList();
					while (true)
					{
						_code = _stream.ReadUInt16(_header);
						if (_code != 60)
						{
							_stream.SeekRelative(-2);
							break;
						}

						ReadBuffer();

						// A payload starting 15, 0, then 4 or 2, then 240 opens the next drawing
						// block. It is not a continuation, so the stream is rewound over its code,
						// its length and its body for ReadRecords to read again.
						if (_dataLength > 4 && _data[0] == 15 && _data[1] == 0 &&
						    (_data[2] == 4 || _data[2] == 2) && _data[3] == 240)
						{
							_stream.SeekRelative(-(_dataLength + 4));
							break;
						}

						continuations.Add(_data);
						available += _dataLength;
					}

					// The joined chunk holds the original tail, then every continuation in the
					// order read.
					chunk = new byte[available];
					Array.Copy(data, position, chunk, 0, data.Length - position);
					available = data.Length - position;

					for (int i = 0; i < continuations.Count; i++)
					{
						byte[] part = (byte[]) continuations[i];
						Array.Copy(part, 0, chunk, available, part.Length);
						available += part.Length;
					}

					ret.Add(chunk);
					return ret;
				}

				// Fewer than three bytes left means no length field can be read, so the split
				// stops.
				if (position + 2 >= data.Length)
					return ret;

				chunkLength = BitConverter.ToUInt16(data, position + 2);
				chunk = new byte[chunkLength + 4];
				Array.Copy(data, position, chunk, 0, chunk.Length);
				ret.Add(chunk);
				position += chunk.Length;
			}

			return ret;
		}

		/// <summary>
		/// Returns true only when a type 0x09 sub-record's UInt16 length at 2 exceeds its inner
		/// length at 4 plus 2 by exactly 4. For example, length 20 with inner 14 gives 20 - 16 = 4.
		/// Otherwise the first 0x09 returns bit 1 of byte 4 from an earlier 0x08 record. With no
		/// 0x09 the result is false.
		/// </summary>
		internal bool HasEmbeddedFlag(bwf.DrawingObject worldObject)
		{
			ArrayList values = worldObject.GetObjectRecord().KeptSubRecords;

			bool flag = false;

			if (values != null && values.Count != 0)
			{
				byte[] data;

				for (int i = 0; i < values.Count; i++)
				{
					data = (byte[]) values[i];
					switch (data[0])
					{
						case 0x08:
							if (data.Length > 4)
								flag = (data[4] & 2) != 0;
							break;
						case 0x09:
							int length = BitConverter.ToUInt16(data, 2);
							int innerLength = BitConverter.ToUInt16(data, 4) + 2;
							if (length - innerLength == 4)
							{
								return true;
							}

							return flag;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Rebuilds the media item's kept sub-records: types 0x00, 0x07, 0x08 and 0x09 are consumed
		/// and others kept. A 0x08 record sets flags from byte 4 and continues only for 0, 1, 3, 5,
		/// 8 or 9. Any other flag value, and both flag-3 branches, return before the kept list is
		/// replaced.
		/// </summary>
		internal void ApplyStyleRuns(Media.MediaItem item)
		{
			ArrayList values = item.GetObjectRecord().KeptSubRecords;

			if (values != null && values.Count != 0)
			{
				ArrayList kept = new ArrayList();

				byte[] data = null;
				int position = 0;

				for (int i = 0; i < values.Count; i++)
				{
					data = (byte[]) values[i];
					switch (data[0])
					{
						case 0x00:
							continue;
						case 0x07:
							continue;
						case 0x08:
							item.SetFlags(data[4]);
							switch (item.GetFlags())
							{
								case 0x00:
									continue;
								case 0x01:
									continue;
								case 0x03:
									continue;
								case 0x05:
									continue;
								case 0x08:
									continue;
								case 0x09:
									continue;
							}

							return;
						case 0x09:
							break;
						default:
							kept.Add(data);
							continue;
					}

					// The UInt16 at offset 2 is this sub-record's length and decides which flag-3
					// layout applies.
					position = 2;
					int dataLength = BitConverter.ToUInt16(data, 2);

					switch (item.GetFlags())
					{
						case 3:
							// When the inner length plus 2 equals the record length, the object
							// refers to an external link. The Int16 at 13 indexes the link and the
							// Int32 at 15 is a 1-based index into the link's items.
							int innerLength = BitConverter.ToUInt16(data, position + 2);
							if (innerLength + 2 == dataLength)
							{
								int linkIndex = BitConverter.ToInt16(data, 13);
								int nameIndex = BitConverter.ToInt32(data, 15);
								bme.EntryList2 links = _workbook.ExternalLinks();
								if (links != null &&
								    links.Count != 0 && linkIndex < links.Count)
								{
									if (linkIndex < links.Count && linkIndex >= 0)
									{
										Links2.LinkTarget link = links.GetLink(linkIndex);
										string formatName;
										string path;
										if (link.ScriptPath != null)
										{
											formatName = null;
											path = null;

											// Only links with a script path load the format name
											// and path. The entry id is taken from the named item
											// either way.
											link.SplitPathParts(out formatName, out path);

											item.SetFormatName(formatName);
											item.LoadFromPath(path, true, false);
											item.SetEntryIndex(linkIndex);
										}

										id.NameEntry name = (id.NameEntry) link.Items[nameIndex - 1];
										item.SetEntryId(name.GetStorageId());
									}
								}

								return;
							}

							// The other accepted flag-3 layout is inner length plus 6. Any other
							// length ends the method.
							if (innerLength + 6 != dataLength)
								return;

							// The UInt16 at 18 counts characters and byte 20 selects the encoding.
							// Zero means compressed single-byte text; anything else means UTF-16
							// of count·2 bytes, both starting at 21. The entry id is the Int32 at
							// the inner length plus 6.
							int nextIndex = BitConverter.ToUInt16(data, position + 2);

							position = 18;
							int count = BitConverter.ToUInt16(data, 18);

							if (data[position + 2] == 0)
							{
								item.SetFormatName(aon.StringEncoder.ReadCompressedString(data, position + 3, count));
							}
							else
							{
								item.SetFormatName(Encoding.Unicode.GetString(data, position + 3, count * 2));
							}

							position = nextIndex + 6;

							item.SetEntryId(BitConverter.ToInt32(data, position));
							continue;
						// Flags 0, 1, 5, 8 and 9 fall through to the shared parse below; other
						// values leave the record unread.
						case 0:
						case 1:
						case 5:
						case 8:
						case 9:
							break;
						default:
							continue;
					}

					int nextIndexNext = BitConverter.ToUInt16(data, position + 2);

					position = 18;
					int countNext = BitConverter.ToUInt16(data, 18);

					if (data[position + 2] == 0)
					{
						item.SetFormatName(aon.StringEncoder.ReadCompressedString(data, position + 3, countNext));
					}
					else
					{
						item.SetFormatName(Encoding.Unicode.GetString(data, position + 3, countNext * 2));
					}

					position = nextIndexNext + 6;

					item.SetEntryId(BitConverter.ToInt32(data, position));
				}

				// An empty kept list is stored as null, not as an empty list.
				if (kept.Count > 0)
				{
					item.GetObjectRecord().KeptSubRecords = kept;
				}
				else
				{
					item.GetObjectRecord().KeptSubRecords = null;
				}
			}
		}

		/// <summary>
		/// Reads picture state and macro from the kept sub-records without removing any. A 0x08
		/// record counts only when byte 2 is 2. Its byte 4 becomes the state flags, and values
		/// outside 0, 1, 3, 8 and 9 end the method. A 0x09 record with a non-zero UInt16 at 4 has
		/// its block decoded from the offset at 6 into the macro, with one leading "!" removed.
		/// </summary>
		internal void ReadHyperlinks(Imaging.PictureElement worldObject)
		{
			ArrayList values = worldObject.GetObjectRecord().KeptSubRecords;

			if (values != null && values.Count != 0)
			{
				byte[] data;

				for (int i = 0; i < values.Count; i++)
				{
					data = (byte[]) values[i];
					switch (data[0])
					{
						case 0x00:
							continue;
						case 0x07:
							continue;
						case 0x08:
							if (data[2] != 2)
								continue;

							worldObject.SetStateFlags(data[4]);
							switch (worldObject.GetStateFlags())
							{
								case 0x00:
									continue;
								case 0x01:
									continue;
								case 0x03:
									continue;
								case 0x08:
									continue;
								case 0x09:
									continue;
							}

							return;
						case 0x09:
							break;
						default:
							continue;
					}

					int nameLength = BitConverter.ToUInt16(data, 4);

					if (nameLength != 0)
					{
						int nameOffset = BitConverter.ToUInt16(data, 6);
						worldObject.SetMacro(_workbook.GetFormulaDecoder().DecodeBlock(12, nameOffset, data, 0, 0, false));

						if (worldObject.GetMacro() != null && worldObject.GetMacro().StartsWith("!"))
							worldObject.SetMacro(worldObject.GetMacro().Substring(1));
					}
				}
			}
		}

		/// <summary>
		/// Walks the kept sub-records from last to first, so the records it keeps are stored in
		/// reverse order. For 0x0A and 0x12, byte 4 sets the check state when it is 0, 1 or 2, and
		/// other values leave it unchanged. A 0x12 record also sets locked when bit 0 of byte 10 is
		/// clear. For 0x14, byte 4 gives the length of the bytes copied from offset 10.
		/// </summary>
		internal void ApplyStyleAttributes(Checkboxes.CheckBoxField checkBox)
		{
			ArrayList values = checkBox.GetObjectRecord().KeptSubRecords;

			if (values != null && values.Count != 0)
			{
				ArrayList kept = new ArrayList();
				byte[] data = null;

				for (int i = values.Count - 1; i >= 0; i--)
				{
					data = (byte[]) values[i];
					switch (data[0])
					{
						case 0x00:
							continue;
						case 0x0A:
						case 0x12:
							switch (data[4])
							{
								case 0:
									checkBox.SetCheckStateRaw(asl.EquipSlot.Unchecked);
									break;
								case 1:
									checkBox.SetCheckStateRaw(asl.EquipSlot.Checked);
									break;
								case 2:
									checkBox.SetCheckStateRaw(asl.EquipSlot.Mixed);
									break;
							}

							if (data[0] == 18)
								checkBox.SetLocked((data[10] & 1) == 0);
							continue;
						case 0x14:
							int extraLength = data[4];
							byte[] extraData = new byte[extraLength];
							Array.Copy(data, 10, extraData, 0, extraLength);
							checkBox.SetInputRangeBytes(extraData);
							continue;
					}

					kept.Add(data);
				}

				if (kept.Count > 0)
				{
					checkBox.GetObjectRecord().KeptSubRecords = kept;
				}
				else
				{
					checkBox.GetObjectRecord().KeptSubRecords = null;
				}
			}
		}

		/// <summary>
		/// Same reverse walk as ApplyStyleAttributes. The option is selected only when byte 4
		/// equals 1, and 0x0B and 0x11 records are dropped without being read.
		/// </summary>
		internal void ApplyParagraphFlags(Formulas4.FormulaCell optionButton)
		{
			ArrayList values = optionButton.GetObjectRecord().KeptSubRecords;

			if (values != null && values.Count != 0)
			{
				ArrayList kept = new ArrayList();
				byte[] data = null;

				for (int i = values.Count - 1; i >= 0; i--)
				{
					data = (byte[]) values[i];
					switch (data[0])
					{
						case 0x00:
							continue;
						case 0x0A:
						case 0x12:
							optionButton.SetSelectedFlag(data[4] == 1);

							if (data[0] == 18)
								optionButton.SetLocked((data[10] & 1) == 0);
							continue;
						case 0x0B:
							continue;
						case 0x11:
							continue;
						case 0x14:
							int extraLength = data[4];
							byte[] extraData = new byte[extraLength];
							Array.Copy(data, 10, extraData, 0, extraLength);
							optionButton.SetInputRangeBytes(extraData);
							continue;
					}

					kept.Add(data);
				}

				if (kept.Count > 0)
				{
					optionButton.GetObjectRecord().KeptSubRecords = kept;
				}
				else
				{
					optionButton.GetObjectRecord().KeptSubRecords = null;
				}
			}
		}

		/// <summary>
		/// Skipped entirely when the client anchor set IsActive, which ProcessVector does for
		/// anchor flag value 1; the kept sub-records then stay as they are. Otherwise the list is
		/// walked in reverse and 0x00, 0x0C, 0x0E and 0x13 are consumed.
		/// </summary>
		internal void ApplyTableProperties(Cells2.FormulaCell control)
		{
			if (control.GetLayout().GetAnchor().GetIsActive())
				return;

			ArrayList values = control.GetObjectRecord().KeptSubRecords;

			if (values != null && values.Count != 0)
			{
				ArrayList kept = new ArrayList();

				byte[] data = null;

				int position = 0;
				int count = 0;

				for (int index = values.Count - 1; index >= 0; index--)
				{
					data = (byte[]) values[index];
					byte opcode = data[0];

					switch (opcode)
					{
						case 0x00:
							continue;
						case 0x0C:
							continue;
						case 0x0E:
							position = 4;
							count = BitConverter.ToUInt16(data, 4);
							position = 4 + 6;
							byte[] bytes = new byte[count];
							Array.Copy(data, 10, bytes, 0, count);
							control.SetInputRangeBytes(bytes);
							continue;
						case 0x13:
							// The 0x13 layout: UInt16 at 4 is leftOver and byte 6 is count. With
							// leftOver 0, the 1-based index is at 8, the flag byte at 10 and the
							// flag bits at 16. Cached items start at 24, each as a UInt16
							// character count, an encoding byte and the characters. A non-zero
							// leftOver moves everything after the formula bytes copied from 12.
							position = 4;
							int leftOver = BitConverter.ToUInt16(data, 4);
							count = data[4 + 2];
							position = 4 + 2;

							if (leftOver != 0)
							{
								byte[] formula = new byte[count];
								Array.Copy(data, position + 6, formula, 0, count);
								control.SetFormulaBytes(formula);
								position += leftOver;
							}

							position += 2;
							// Index 0 stores nothing because the stored value is one-based.
							int referent = BitConverter.ToUInt16(data, position) - 1;
							if (referent >= 0)
								control.SetValueIndexRaw(referent);

							// Bit 0x08 clear marks an array formula. Bit 0x02 says cached item
							// strings follow.
							control.SetIsArrayFormula((data[position + 2] & 0x08) == 0);

							bool hasValues = (data[position + 2] & 0x02) != 0;

							position += 6;
							control.SetFlagBits(BitConverter.ToUInt16(data, position + 2));

							position += 6;

							position += 4;

							// Items are read only when flagged, with no formula present, a
							// non-zero count and bytes remaining. Otherwise cachedValues keeps
							// whatever it held.
							if (!hasValues || leftOver != 0 || count == 0 || position >= data.Length)
							{
								continue;
							}

							ArrayList items = new ArrayList();
							for (int pos = 0; pos < count; pos++)
							{
								if (position >= data.Length)
									break;

								leftOver = BitConverter.ToUInt16(data, position);
								if (data[position + 2] == 0)
								{
									items.Add(Encoding.ASCII.GetString(data, position + 3, leftOver));
									position += 3 + leftOver;
								}
								else
								{
									items.Add(Encoding.Unicode.GetString(data, position + 3, leftOver * 2));
									position += 3 + leftOver * 2;
								}
							}

							control.cachedValues = new string[items.Count];
							for (int idx = 0; idx < items.Count; idx++)
								control.cachedValues[idx] = (string) items[idx];
							continue;
					}

					kept.Add(data);
				}

				if (kept.Count > 0)
				{
					control.GetObjectRecord().KeptSubRecords = kept;
				}
				else
				{
					control.GetObjectRecord().KeptSubRecords = null;
				}
			}
		}

		/// <summary>
		/// Like ApplyTableProperties, does nothing when the anchor is active. A 0x0C record gives
		/// five UInt16 fields at 8 to 16 and marks the control locked when bit 0x80 of byte 22 is
		/// clear.
		/// </summary>
		internal void ApplyCellProperties(SpreadsheetModel.FormControl listBox)
		{
			if (listBox.GetLayout().GetAnchor().GetIsActive())
				return;

			ArrayList values = listBox.GetObjectRecord().KeptSubRecords;

			if (values != null && values.Count != 0)
			{
				ArrayList kept = new ArrayList();

				byte[] data = null;
				int position = 0;
				int length = 0;

				for (int index = values.Count - 1; index >= 0; index--)
				{
					data = (byte[]) values[index];
					byte opcode = data[0];
					switch (opcode)
					{
						case 0x00:
							continue;
						case 0x0C:
							position = 8;
							listBox.SetValueIndex(BitConverter.ToUInt16(data, 8));
							listBox.SetResultIndex(BitConverter.ToUInt16(data, 8 + 2));
							listBox.SetFlagBits(BitConverter.ToUInt16(data, 8 + 4));
							listBox.SetRepeatCount(BitConverter.ToUInt16(data, 8 + 6));
							listBox.SetMaxLength(BitConverter.ToUInt16(data, 8 + 8));
							listBox.SetIsLocked((data[8 + 14] & 0x80) == 0);
							continue;
						case 0x0E:
							position = 4;
							length = BitConverter.ToUInt16(data, 4);

							position = 4 + 6;
							byte[] extraData = new byte[length];
							Array.Copy(data, 10, extraData, 0, length);
							listBox.SetInputRangeBytes(extraData);
							continue;
						// Same start as the 0x13 case above. With leftOver 0, the flag byte is 10:
						// bit 0x08 clear means locked, and bits 0x30 pick the selection mode. 0x30
						// matches no case and leaves the mode unchanged. The one-based index at 8
						// is applied only in single mode.
						case 0x13:
							position = 4;
							int leftOver = BitConverter.ToUInt16(data, 4);
							length = data[4 + 2];
							position = 4 + 2;

							if (leftOver != 0)
							{
								byte[] formula = new byte[length];
								Array.Copy(data, position + 6, formula, 0, length);
								listBox.SetFormulaBytes(formula);
								position += leftOver;
							}

							position += 2;
							listBox.SetIsLocked((data[position + 2] & 0x08) == 0);
							switch (data[position + 2] & 0x30)
							{
								case 0x20:
									listBox.SetProtectionMode(cdt.AccessKind.Extend);
									break;
								case 0x10:
									listBox.SetProtectionMode(cdt.AccessKind.Multi);
									break;
								case 0x00:
									listBox.SetProtectionMode(cdt.AccessKind.Single);
									break;
							}

							int referent = BitConverter.ToUInt16(data, position) - 1;
							if (referent >= 0 && listBox.GetProtectionMode() == cdt.AccessKind.Single)
								listBox.SetSelectedIndex(referent);

							position += 6;
							// In the multi and extend modes, one byte per index follows at offset
							// 14 when leftOver is 0, and a non-zero byte marks that index
							// selected. The count comes from GetFormulaLength and stops early at
							// the end of data.
							int indices = listBox.GetFormulaLength();

							if (listBox.GetProtectionMode() == cdt.AccessKind.Single)
							{
								continue;
							}

							// selected item flags
							listBox.SetSelectedIndexes(new ArrayList());
							int syncIndex = 0;
							while (syncIndex < indices)
							{
								if (position + syncIndex >= data.Length)
									break;

								if (data[position + syncIndex] != 0)
									listBox.GetSelectedIndexes().Add((ushort) syncIndex);

								syncIndex++;
							}
							continue;
					}

					kept.Add(data);
				}

				if (kept.Count > 0)
				{
					listBox.GetObjectRecord().KeptSubRecords = kept;
				}
				else
				{
					listBox.GetObjectRecord().KeptSubRecords = null;
				}
			}
		}

		/// <summary>
		/// Reads the fixed part of the object record. The UInt16 at 6 is the object id, and the
		/// document's maximum id is raised to it. Bits 0x01 and 0x10 of byte 8, and bits 0x01, 0x20
		/// and 0x40 of byte 9, become flags. Records longer than 26 bytes keep their sub-records
		/// from offset 22, and splitting them may read further records from the stream.
		/// </summary>
		void ReadObjectHeader(bwf.DrawingObject worldObject, byte[] data)
		{
			worldObject.SetObjectId(BitConverter.ToUInt16(data, 6));

			if (worldObject.GetObjectId() > worldObject.GetDocument().GetMaxObjectId())
				worldObject.GetDocument().SetMaxObjectId(worldObject.GetObjectId());

			int abs = data[8];

			worldObject.GetObjectRecord().SetLocked((abs & 0x01) != 0);
			worldObject.GetObjectRecord().SetPrintable((abs & 0x10) != 0);

			int rel = data[9];

			worldObject.GetObjectRecord().SetUiObject((rel & 0x01) != 0);
			worldObject.GetObjectRecord().SetRecalculate((rel & 0x20) != 0);
			worldObject.GetObjectRecord().SetRecalculateAlways((rel & 0x40) != 0);

			if (data.Length > 26)
			{
				worldObject.GetObjectRecord().KeptSubRecords = ReadPayloadChunks(data, 22);
			}
		}

		/// <summary>
		/// Parses the shape sub-records from offset, with the object header coming from data.
		/// Properties and the secondary block are cleared first, so reparsing an object starts
		/// empty. After each record the container count drops by its length plus 8. The loop ends
		/// when the count reaches zero or offset reaches the end of refData. Example: container
		/// body 60 leaves 60 after its header, F00A leaves 44, F010 leaves 18, and a 10-byte
		/// property record leaves 0.
		/// </summary>
		bwf.DrawingObject ProcessVector(out int position, bwf.DrawingObject parent, byte[] refData, int offset, byte[] data)
		{
			ReadObjectHeader(parent, data);

			// clear
			parent.GetLayout().GetProperties().ClearAll();
			parent.GetLayout().ClearSecondaryBlock();
			Grouping.ShapeGroup group = null;

			int recordLength = 0;
			int containerLength = 0;

			ushort code = 0;
			int value = 0;

			bool checkContainer = true;
			bool hasGroupData = false;

			while (true)
			{
				ushort recordType = BitConverter.ToUInt16(refData, offset + 2);

				switch (recordType)
				{
					// group container
					case 0xF003:
						hasGroupData = true;
						int groupLength = BitConverter.ToInt32(refData, offset + 4);

						// The new group container's full size is subtracted from the enclosing
						// group's remaining depth, just as shape containers subtract theirs below.
						// That is how AnalyzeObject knows when a group is complete.
						if (m_groups.Count != 0)
						{
							group = (Grouping.ShapeGroup) m_groups[m_groups.Count - 1];
							group.SetDepth(group.GetDepth() - (8 + groupLength));
						}

						// Any other kind found starting a group is replaced by a new group
						// carrying the same object header.
						if (!(parent is Grouping.ShapeGroup))
						{
							parent = new Grouping.ShapeGroup(_items);
							ReadObjectHeader(parent, data);
						}

						group = (Grouping.ShapeGroup) parent;
						group.SetDepth(groupLength);
						m_groups.Add(group);

						offset += 8;
						break;
					// shape container
					case 0xF004:
						containerLength = BitConverter.ToInt32(refData, offset + 4) + 8;
						recordLength = 0;

						if (m_groups.Count != 0)
						{
							group = (Grouping.ShapeGroup) m_groups[m_groups.Count - 1];
							group.SetDepth(group.GetDepth() - containerLength);
						}

						offset += 8;
						break;
					// group bounds
					case 0xF009:
						hasGroupData = true;
						offset += 8;
						recordLength = 16;

						// The four Int32 values are x1, y1, x2 and y2, stored as Left = x1, Right
						// = y1, Top = width and Bottom = height. Bounds 100, 50, 350, 250 give Top
						// 250 and Bottom 200.
						group = (Grouping.ShapeGroup) m_groups[m_groups.Count - 1];

						group.GetAttributes().Left = BitConverter.ToInt32(refData, offset);
						group.GetAttributes().Right = BitConverter.ToInt32(refData, offset + 4);

						group.GetAttributes().Top = BitConverter.ToInt32(refData, offset + 8) - group.GetAttributes().Left;
						group.GetAttributes().Bottom = BitConverter.ToInt32(refData, offset + 12) - group.GetAttributes().Right;

						offset += 16;
						break;
					// shape
					case 0xF00A:
						recordLength = 8;
						// The top 12 bits of the header's first UInt16 become the rotate mode. The
						// two Int32 values after the header become font index and style flags.
						parent.GetLayout().GetPageLayout().SetRotateMode((short) (BitConverter.ToUInt16(refData, offset) >> 4));
						offset += 8;

						parent.GetLayout().GetPageLayout().SetFontIndex(BitConverter.ToInt32(refData, offset));
						parent.GetLayout().GetPageLayout().SetStyleFlags(BitConverter.ToInt32(refData, offset + 4));

						offset += 8;
						break;
					// properties
					case 0xF00B:
						// The count comes from the header's instance bits. Each entry is 6 bytes,
						// a UInt16 code plus an Int32 value, and complex data follows the table at
						// offset + count·6. Entries with code 0x0388 are skipped. Complex entries
						// with value 0 add nothing and do not move complexIndex.
						int propertyCount = BitConverter.ToInt16(refData, offset) >> 4;
						offset += 8;

						int complexIndex = offset + propertyCount * 6;
						int propertiesStart = offset;

						for (int index = 0; index < propertyCount; index++)
						{
							code = BitConverter.ToUInt16(refData, offset);
							value = BitConverter.ToInt32(refData, offset + 2);

							if (code == 0x0388)
							{
								offset += 6;
								continue;
							}

							if ((code & 0x8000) != 0)
							{
								if (value == 0)
								{
									offset += 6;
									continue;
								}

								if (PropertyBags.PropertyTable.IsBooleanProperty(code, value))
								{
									// Array size is the UInt16 count times the element size at +4,
									// with 0xFFF0 meaning 4. The value grows by 6 unless it
									// already equals size + 6. With 3 elements of 4 bytes, a value
									// of 12 becomes 18, 18 stays 18, and 20 becomes 26.
									int elementSize = BitConverter.ToUInt16(refData, complexIndex + 4);
									if (elementSize == 0xFFF0)
										elementSize = 4;

									int arraySize = BitConverter.ToUInt16(refData, complexIndex) * elementSize;
									if (arraySize == value)
										value += 6;
									else if (arraySize + 6 != value)
										value += 6;

									CheckRange(refData, complexIndex, value);
									byte[] arrayData = new byte[value];
									Array.Copy(refData, complexIndex, arrayData, 0, value);

									parent.GetLayout().GetProperties().SetEntry(code, azs.PropertyType.ComplexArray, arrayData);
								}
								else
								{
									CheckRange(refData, complexIndex, value);
									byte[] complexData = new byte[value];
									Array.Copy(refData, complexIndex, complexData, 0, value);

									parent.GetLayout().GetProperties().SetEntry(code, azs.PropertyType.Complex, complexData);
								}

								complexIndex += value;
							}
							else if (code == 0x0004)
							{
								// The rotation turns negative when the shape is flipped in exactly
								// one direction, and negatives wrap into 0..360, so -30 is stored
								// as 330.
								double rotation = PropertyBags.PropertyTable.DecodeFixed(value);

								if (parent.IsFlippedHorizontally() ^ parent.IsFlippedVertically())
									rotation = -rotation;
								if (rotation < 0)
									rotation += 360;

								parent.GetLayout().GetProperties().SetFloat(code, (float) rotation);
							}
							else
							{
								parent.GetLayout().GetProperties().SetEntry(code, azs.PropertyType.Value, value);
							}

							offset += 6;
						}

						// The record's length is the table plus all complex bytes, and parsing
						// resumes after the complex data.
						recordLength = complexIndex - propertiesStart;
						offset = complexIndex;
						break;
					// child anchor
					case 0xF00F:
						offset += 8;
						recordLength = 16;

						// For a group, the enclosing group is second from the top, because its own
						// entry was pushed by the group container. Anchor values become x, y,
						// width and height: 10, 20, 110, 70 give margins 10, 20, 100 and 50.
						if (parent is Grouping.ShapeGroup)
							group = (Grouping.ShapeGroup) m_groups[m_groups.Count - 2];
						else
							group = (Grouping.ShapeGroup) m_groups[m_groups.Count - 1];

						int vectorValueX = BitConverter.ToInt32(refData, offset);
						parent.GetLayout().GetAnchor().SetLeftMargin(vectorValueX);
						int vectorValueZ = BitConverter.ToInt32(refData, offset + 4);
						parent.GetLayout().GetAnchor().SetTopMargin(vectorValueZ);

						vectorValueX = BitConverter.ToInt32(refData, offset + 8) - vectorValueX;
						parent.GetLayout().GetAnchor().SetBottomMargin(vectorValueX);
						vectorValueZ = BitConverter.ToInt32(refData, offset + 12) - vectorValueZ;
						parent.GetLayout().GetAnchor().SetRightMargin(vectorValueZ);

						offset += 16;
						break;
					// client anchor
					case 0xF010:
						recordLength = 18;
						// Skipping 10 bytes passes the header and a two-byte flags field, which is
						// read later at offset - 18. Left, bottom and right margins are clamped to
						// the PanelState limits.
						offset += 10;
						if (IsDirectContainer())
						{
							parent.GetLayout().GetAnchor().SetLeftMargin(BitConverter.ToInt32(refData, offset));
							parent.GetLayout().GetAnchor().SetTopMargin(BitConverter.ToInt32(refData, offset + 4));
							parent.GetLayout().GetAnchor().SetBottomMargin(BitConverter.ToInt32(refData, offset + 8));
							parent.GetLayout().GetAnchor().SetRightMargin(BitConverter.ToInt32(refData, offset + 12));
						}
						else
						{
							parent.GetLayout().GetAnchor().SetSpacing(BitConverter.ToUInt16(refData, offset));
							parent.GetLayout().GetAnchor().SetLeftMargin(BitConverter.ToUInt16(refData, offset + 2));
							if (parent.GetLayout().GetAnchor().GetLeftMargin() > Layout6.PanelState.achb) parent.GetLayout().GetAnchor().SetLeftMargin((int) Layout6.PanelState.achb);

							parent.GetLayout().GetAnchor().SetScale(BitConverter.ToUInt16(refData, offset + 4));
							parent.GetLayout().GetAnchor().SetTopMargin(BitConverter.ToUInt16(refData, offset + 6));

							parent.GetLayout().GetAnchor().SetPadding(BitConverter.ToUInt16(refData, offset + 8));
							parent.GetLayout().GetAnchor().SetBottomMargin(BitConverter.ToUInt16(refData, offset + 10));
							if (parent.GetLayout().GetAnchor().GetBottomMargin() > Layout6.PanelState.achb) parent.GetLayout().GetAnchor().SetBottomMargin((int) Layout6.PanelState.achb);

							parent.GetLayout().GetAnchor().SetOffset(BitConverter.ToUInt16(refData, offset + 12));
							parent.GetLayout().GetAnchor().SetRightMargin(BitConverter.ToUInt16(refData, offset + 14));
							if (parent.GetLayout().GetAnchor().GetRightMargin() > Layout6.PanelState.achc) parent.GetLayout().GetAnchor().SetRightMargin((int) Layout6.PanelState.achc);
						}

						parent.GetLayout().GetAnchor().SetMode(yg.Direction.MoveAndSize);

						offset += 16;

						// Flag 1 also marks the anchor active, which makes the list-box and
						// combo-box readers skip their sub-records. Flag 2 selects Move, 3
						// FreeFloating, and anything else MoveAndSize.
						switch (refData[offset - 18])
						{
							default:
								parent.GetLayout().GetAnchor().achf = yg.Direction.MoveAndSize;
								break;
							case 1:
								parent.GetLayout().GetAnchor().achf = yg.Direction.MoveAndSize;
								parent.GetLayout().GetAnchor().SetIsActive(true);
								break;
							case 2:
								if (IsDirectContainer())
								{
									parent.GetLayout().GetAnchor().achf = yg.Direction.Move;
									break;
								}
								parent.GetLayout().GetAnchor().achf = yg.Direction.Move;
								break;
							case 3:
								parent.GetLayout().GetAnchor().achf = yg.Direction.FreeFloating;
								break;
						}

						break;
					// client data
					case 0xF011:
						// Only the 8-byte header is consumed. With recordLength 0 the container
						// count drops by 8.
						recordLength = 0;
						offset += 8;
						break;
					// tertiary properties
					case 0xF122:
						// When no shape container has been seen in this call and the list is not
						// empty, the properties go to the last loaded object instead, and the
						// container count is not updated for this record. Complex arrays add 6
						// only when size + 6 differs from the value, without the 0xFFF0 rule of
						// F00B.
						int tertiaryCount = BitConverter.ToInt16(refData, offset) >> 4;
						bwf.DrawingObject target = parent;
						if (containerLength == 0 && _items.Count != 0)
						{
							target = _items.GetAt(_items.Count - 1);
							checkContainer = false;
						}

						recordLength = BitConverter.ToInt32(refData, offset + 4);
						offset += 8;

						int tertiaryIndex = offset + tertiaryCount * 6;
						for (int index = 0; index < tertiaryCount; index++)
						{
							code = BitConverter.ToUInt16(refData, offset);
							value = BitConverter.ToInt32(refData, offset + 2);

							if (code == 0x0388)
							{
								offset += 6;
							}
							else
							{
								if ((code & 0x8000) != 0)
								{
									if (value == 0)
									{
										offset += 6;
										continue;
									}

									if (PropertyBags.PropertyTable.IsBooleanProperty(code, value))
									{
										int arraySize = BitConverter.ToUInt16(refData, tertiaryIndex) * BitConverter.ToUInt16(refData, tertiaryIndex + 4);

										if (arraySize + 6 != value)
											value += 6;

										CheckRange(refData, tertiaryIndex, value);
										byte[] arrayData = new byte[value];
										Array.Copy(refData, tertiaryIndex, arrayData, 0, value);

										target.GetLayout().EnsureSecondaryBlock().SetEntry(code, azs.PropertyType.ComplexArray, arrayData);
										tertiaryIndex += value;
									}
									else
									{
										CheckRange(refData, tertiaryIndex, value);
										byte[] complexData = new byte[value];
										Array.Copy(refData, tertiaryIndex, complexData, 0, value);

										target.GetLayout().EnsureSecondaryBlock().SetEntry(code, azs.PropertyType.Complex, complexData);
										tertiaryIndex += value;
									}
								}
								else
								{
									target.GetLayout().EnsureSecondaryBlock().SetEntry(code, azs.PropertyType.Value, value);
								}

								offset += 6;
							}
						}

						offset = tertiaryIndex;
						break;
					default:
						// Unrecognised records are kept whole, header plus body, in the layout's
						// extra records.
						recordLength = BitConverter.ToInt32(refData, offset + 4);
						CheckRange(refData, offset + 8, recordLength);
						byte[] record = new byte[recordLength + 8];
						Array.Copy(refData, offset, record, 0, record.Length);
						parent.GetLayout().GetExtraRecords().Add(record);
						offset += 8 + recordLength;
						break;
				}

				if (checkContainer)
				{
					containerLength -= recordLength + 8;

					if (containerLength == 0 || offset == refData.Length)
						break;
				}
				else
				{
					// After a record applied to the previous object, the end of data returns at
					// once with position 0. Otherwise container counting resumes.
					if (offset == refData.Length)
					{
						position = 0;
						return parent;
					}

					checkContainer = true;
				}
			}

			// A group kind with no group records but with property 16644 is parsed again from
			// offset 0 as a picture, and that result replaces it.
			if (!hasGroupData && parent.GetKind() == bwq.ItemKind.Group && parent.GetLayout().GetProperties().Contains(16644))
			{
				Imaging.PictureElement picture = new Imaging.PictureElement(_items);

				parent = picture;
				int pictureLength = 0;
				parent = ProcessVector(out pictureLength, parent, refData, 0, _data);

				position = pictureLength;
				return parent;
			}

			// The remaining container count is reported to GetWorldObject; a non-zero value makes
			// some kinds read a client-data or text record.
			position = containerLength;
			return parent;
		}

		/// <summary>
		/// Reads one following 236 or 60 record and walks its sub-records. F122 properties go to
		/// the object's secondary block, and F00D reads text for Oval and Drawing kinds. F003 and
		/// F004 mean the record begins the next shape. That case needs a code-93 record: the
		/// current object is added and grouped here, and the new object is returned for ReadRecords
		/// to add.
		/// </summary>
		private bwf.DrawingObject ReadClientData(bwf.DrawingObject worldObject)
		{
			_code = _stream.ReadUInt16(_header);

			if (_code != 236 && _code != 60)
			{
				_stream.SeekRelative(-2);
				return worldObject;
			}

			ReadBuffer();

			byte[] buffer = _data;
			int position = 0;
			ushort code = 0;
			int value = 0;

			while (position + 2 < buffer.Length)
			{
				switch (BitConverter.ToUInt16(buffer, position + 2))
				{
					// tertiary properties
					case 0xF122:
						int count = BitConverter.ToInt16(buffer, position) >> 4;
						position += 8;

						int complexIndex = position + count * 6;
						for (int index = 0; index < count; index++)
						{
							code = BitConverter.ToUInt16(buffer, position);
							value = BitConverter.ToInt32(buffer, position + 2);

							if (code == 0x0388)
							{
								position += 6;
								continue;
							}

							if ((code & 0x8000) == 0)
							{
								worldObject.GetLayout().EnsureSecondaryBlock().SetEntry(code, azs.PropertyType.Value, value);
							}
							else
							{
								if (value == 0)
								{
									position += 6;
									continue;
								}

								if (PropertyBags.PropertyTable.IsBooleanProperty(code, value))
								{
									int arraySize = BitConverter.ToUInt16(buffer, complexIndex) * BitConverter.ToUInt16(buffer, complexIndex + 4);
									if (arraySize + 6 != value)
										value += 6;

									CheckRange(buffer, complexIndex, value);
									byte[] arrayData = new byte[value];
									Array.Copy(buffer, complexIndex, arrayData, 0, value);
									worldObject.GetLayout().EnsureSecondaryBlock().SetEntry(code, azs.PropertyType.ComplexArray, arrayData);
								}
								else
								{
									CheckRange(buffer, complexIndex, value);
									byte[] complexData = new byte[value];
									Array.Copy(buffer, complexIndex, complexData, 0, value);
									worldObject.GetLayout().EnsureSecondaryBlock().SetEntry(code, azs.PropertyType.Complex, complexData);
								}

								complexIndex += value;
							}

							position += 6;
						}

						position = complexIndex;
						break;
					// client text box
					case 0xF00D:
						bwq.ItemKind kind = worldObject.GetKind();
						if (kind == bwq.ItemKind.Oval)
						{
							ReadTextObject(worldObject, ((Diagrams.DiagramShape) worldObject).GetTextContent(), false);
							return worldObject;
						}

						if (kind == bwq.ItemKind.Drawing)
						{
							ReadTextObject(worldObject, ((Gadgets.ImageControl) worldObject).GetTextContent(), false);
							return worldObject;
						}

						break;
					// next shape or group
					case 0xF003:
					case 0xF004:
						_code = _stream.ReadUInt16(_header);
						if (_code != 93)
						{
							_stream.SeekRelative(-2);
							return worldObject;
						}

						ReadBuffer();
						_items.AddLoaded(worldObject, null);
						AnalyzeObject(worldObject);

						// _data now holds the new object record, whose byte 4 selects the next
						// kind.
						return GetWorldObject(buffer, position, ToElementKind(_data[4]));
					// solver container
					case 0xF005:
						// At this point _data is the same array as buffer, so the solver container
						// is read from the payload being walked.
						int solverLength = BitConverter.ToInt32(_data, position + 4) + 8;
						if (solverLength != 0)
						{
							byte[] solver = new byte[solverLength];
							CopyPayload(0, position, solver, 0, solverLength);
							_items.GetObjectBlock().Trailer().asuj = solver;
						}

						return worldObject;
					default:
						return worldObject;
				}
			}

			return worldObject;
		}

		/// <summary>
		/// With readDrawing set, one 236 or 60 record is skipped first. The following record must
		/// have code 438, or the stream is rewound and nothing changes. Its byte 0 holds the
		/// horizontal alignment in bits 1 to 3 and the vertical alignment in bits 4 to 7. Bit 1 of
		/// byte 1 sets wrapping and byte 2 the line spacing kind.
		/// </summary>
		private void ReadTextObject(bwf.DrawingObject worldObject, Shapes2.TextContent text, bool readDrawing)
		{
			if (readDrawing)
			{
				_code = _stream.ReadUInt16(_header);

				if (_code != 236 && _code != 60)
				{
					_stream.SeekRelative(-2);
					return;
				}

				_dataLength = _stream.ReadUInt16(_header);
				_stream.SeekRelative(_dataLength);
			}

			_code = _stream.ReadUInt16(_header);
			if (_code != 438)
			{
				_stream.SeekRelative(-2);
				return;
			}

			ReadBuffer();

			switch ((_data[0] & 0x0f) >> 1)
			{
				case 0x01:
					text.SetHorizontalAlign(rv.LineStyle.Left);
					break;
				case 0x02:
					text.SetHorizontalAlign(rv.LineStyle.Center);
					break;
				case 0x03:
					text.SetHorizontalAlign(rv.LineStyle.Right);
					break;
				case 0x04:
					text.SetHorizontalAlign(rv.LineStyle.Justify);
					break;
				case 0x07:
					text.SetHorizontalAlign(rv.LineStyle.Distributed);
					break;
			}

			switch ((_data[0] & 0xf0) >> 4)
			{
				case 0x01:
					text.SetVerticalAlign(rv.LineStyle.Top);
					break;
				case 0x02:
					text.SetVerticalAlign(rv.LineStyle.Center);
					break;
				case 0x03:
					text.SetVerticalAlign(rv.LineStyle.Bottom);
					break;
				case 0x04:
					text.SetVerticalAlign(rv.LineStyle.Justify);
					break;
				case 0x07:
					text.SetVerticalAlign(rv.LineStyle.Distributed);
					break;
			}

			text.SetIsWrapped((_data[1] & 2) != 0);

			switch (_data[2])
			{
				case 0x00:
					text.SetLineSpacing(lr.ChannelKind.NoRotation);
					break;
				case 0x01:
					text.SetLineSpacing(lr.ChannelKind.TopToBottom);
					break;
				case 0x02:
					text.SetLineSpacing(lr.ChannelKind.CounterClockWise);
					break;
				case 0x03:
					text.SetLineSpacing(lr.ChannelKind.ClockWise);
					break;
			}

			// The UInt16 at 10 counts text characters and the one at 12 is the byte size of the
			// run table. A non-zero UInt16 at 16 means a formula of the length at 18, copied from
			// offset 24.
			int textLength = BitConverter.ToUInt16(_data, 10);
			int runsLength = BitConverter.ToUInt16(_data, 12);

			int formulaLength = BitConverter.ToUInt16(_data, 16);

			if (formulaLength != 0)
			{
				formulaLength = BitConverter.ToUInt16(_data, 18);
				byte[] formula = new byte[formulaLength];
				Array.Copy(_data, 24, formula, 0, formulaLength);
				worldObject.SetInputRangeBytes(formula);
			}

			if (textLength != 0)
			{
				string objectText = "";

				// The text arrives in code-0x3c records, with any other code throwing. A first
				// byte of 0 means single-byte characters (_dataLength - 1 of them); otherwise
				// UTF-16 with half as many. Example: 10 characters from a 7-byte compressed record
				// (6) then a 9-byte UTF-16 record (4).
				while (textLength != 0)
				{
					_code = _stream.ReadUInt16(_header);

					if (_code != 0x3c)
					{
						throw new IOException("O4qpk");
					}

					ReadBuffer();

					if (_data[0] == 0x00)
					{
						objectText = objectText + aon.StringEncoder.ReadCompressedString(_data, 1, _dataLength - 1);

						textLength -= _dataLength - 1;
					}
					else
					{
						objectText = objectText + Encoding.Unicode.GetString(_data, 1, _dataLength - 1);

						textLength -= (_dataLength - 1) / 2;
					}
				}

				text.SetText(objectText);

				_code = _stream.ReadUInt16(_header);
				if (_code != 0x3c)
				{
					throw new IOException("O4qps");
				}

				ReadBuffer();

				int styleIndex = 0;

				// A run table of at most two 8-byte entries means one font for all text, read at
				// offset 2. Font indices above 4 are reduced by one, so 6 becomes 5 while 4 stays
				// 4. Indices beyond the font list are ignored.
				if (runsLength / 8 <= 0x02)
				{
					styleIndex = BitConverter.ToUInt16(_data, 2);

					if (styleIndex > 0x04)
						styleIndex--;

					if (styleIndex >= _workbook.Fonts().Count)
						return;

					text.GetFontStyle().CopyFrom((App.Formatting2.CellFormat) _workbook.Fonts()[styleIndex]);
					return;
				}

				int endIndex = 0;
				int beginIndex = 0;

				// Each 8-byte entry starts a run at its character index, and the next entry's
				// start gives its length. The last entry only marks the end: a 24-byte table
				// yields runs from the entries at 0 and 8.
				for (int i = 0; i < _dataLength - 8; i += 8)
				{
					beginIndex = BitConverter.ToUInt16(_data, i);
					endIndex = BitConverter.ToUInt16(_data, i + 8);

					Spreadsheet.Columns.ColumnInfo run = text.GetOrAddTextRun(beginIndex, endIndex - beginIndex);

					styleIndex = BitConverter.ToUInt16(_data, i + 2);

					if (styleIndex > 0x04)
						styleIndex--;

					if (styleIndex < _workbook.Fonts().Count)
						run.GetStyle().CopyFrom((App.Formatting2.CellFormat) _workbook.Fonts()[styleIndex]);
				}

				return;
			}

			// With no text, a one-byte 0x3c record is skipped along with one more 0x3c record if
			// present. A different code rewinds 2 bytes; a different length rewinds 4 to undo both
			// reads.
			_code = _stream.ReadUInt16(_header);

			if (_code != 0x3c)
			{
				_stream.SeekRelative(-2);
				return;
			}

			_dataLength = _stream.ReadUInt16(_header);
			if (_dataLength != 1)
			{
				_stream.SeekRelative(-4);
				return;
			}

			_stream.SeekRelative(1);

			_code = _stream.ReadUInt16(_header);

			if (_code == 0x3c)
			{
				_dataLength = _stream.ReadUInt16(_header);
				_stream.SeekRelative(_dataLength);
				return;
			}

			_stream.SeekRelative(-2);
		}

		/// <summary>
		/// Comparing against data.Length - offset avoids the int overflow that offset + length
		/// could reach with a large value.
		/// </summary>
		private static void CheckRange(byte[] data, int offset, int length)
		{
			if (offset < 0 || length < 0 || length > data.Length - offset)
				throw new ArgumentOutOfRangeException("length");
		}

		/// <summary>
		/// Copies copyLength bytes into target, moving on to continuation records when _data ends.
		/// Each continuation restarts at restartPosition, and the method returns the position
		/// reached in the last payload. Example: _dataLength 100, position 90, copyLength 30: it
		/// copies 10, loads the next record, then copies 20 from 0 and returns 20.
		/// </summary>
		private int CopyPayload(int restartPosition, int position, byte[] target, int targetOffset, int copyLength)
		{
			if (position + copyLength <= _dataLength)
			{
				Array.Copy(_data, position, target, targetOffset, copyLength);
				position += copyLength;

				return position;
			}

			int count = 0;

			while (position + copyLength - targetOffset > _dataLength)
			{
				count = _dataLength - position;
				Array.Copy(_data, position, target, targetOffset, count);
				targetOffset += count;

				ReadContinuation();
				position = restartPosition;
			}

			count = copyLength - targetOffset;
			Array.Copy(_data, position, target, targetOffset, count);
			position += count;

			return position;
		}

		/// <summary>
		/// Accepts codes 0x3C, 0xEB and 0xEC. An empty payload is passed over by reading the next
		/// record, and any other code throws.
		/// </summary>
		private void ReadContinuation()
		{
			_code = _stream.ReadUInt16(_header);

			switch (_code)
			{
				case 0x3C:
				case 0xEB:
				case 0xEC:
					ReadBuffer();

					if (_dataLength == 0)
					{
						ReadContinuation();
					}
					return;
			}

			throw new Errors2.FormulaException(Codes3.ErrorCode.IO, "aoYtZ");
		}

		/// <summary>
		/// A chart parent receives the list directly. Any other parent is cast to Sheet, so a
		/// parent of a third type fails here.
		/// </summary>
		private void SetItemList(gl.ItemList items)
		{
			_items = items;

			if (_parent is bpr.ChartModel2)
			{
				bpr.ChartModel2 chart = (bpr.ChartModel2) _parent;
				chart.SetItems(items);
				return;
			}

			Spreadsheet3.Sheet sheet = (Spreadsheet3.Sheet) _parent;
			sheet.SetLinks(items);
		}

		/// <summary>
		/// Call only right after a record code has been read; it replaces _data and _dataLength
		/// with the payload that follows.
		/// </summary>
		internal void ReadBuffer()
		{
			_dataReader.ReadPayload(_stream);
			_data = _dataReader.GetPayload();
			_dataLength = _dataReader.GetPayloadLength();
		}
	}
}
