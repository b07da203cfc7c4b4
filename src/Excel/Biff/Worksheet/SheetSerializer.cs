/*
 * Writes a sheet's drawing items to a byte stream when atbg(6872) is true. Every item's layout
 * first writes its paths; then only top-level items are written, groups through WriteGroup,
 * formula cells through WriteCellValue and the rest through WriteShape. Each writes a ChunkWriter
 * record followed by a PacketBuilder packet, and WriteShape may add a text or chart record through
 * WriteObjectRecord. The item list's trailer bytes, if present, come last, and groupStack is
 * shared by every shape write in the pass.
 */
using System;
using System.Collections;

namespace Excel.Biff.Worksheet
{
	internal class SheetSerializer
	{
		/// <summary>
		/// Only stores its arguments, creates an empty groupStack and builds the TemplateWriter.
		/// </summary>
		internal SheetSerializer(Runtime2.Workbook2 workbook, Spreadsheet3.Sheet sheet, gl.ItemList items, BinaryIo.ByteStreamWriter writer)
		{
			this.workbook = workbook;
			this.sheet = sheet;
			this.items = items;
			this.writer = writer;
			this.groupStack = new System.Collections.ArrayList();
			// templateWriter is set even when the sheet has no windows, because a chart drawing can
			// outlive its window. The Chart case in WriteObjectRecord calls through it.
			this.templateWriter = new App.Layout.TemplateWriter(workbook, sheet.Position(), sheet.Windows(), writer);
		}

		internal void WriteSheetData()
		{
			if (Config2.FeatureFlags.atbg(6872))
			{
				// Only the first item actually written gets the header block from PrepareHeader. Skipped
				// items do not use up this flag.
				bool isFirst = true;
				// Paths are written for all items, parented or not, before any record is written.
				foreach (bwf.DrawingObject item in this.items)
				{
					item.GetLayout().WritePaths();
				}
				foreach (bwf.DrawingObject item2 in this.items)
				{
					// Items with a parent are skipped here; WriteGroup writes them while walking
					// their group's children.
					if (!item2.HasParent())
					{
						if (item2.IsGroup())
						{
							this.WriteGroup((Grouping.ShapeGroup)item2, isFirst);
						}
						else if (item2.IsFormulaCell())
						{
							this.WriteCellValue(item2, isFirst);
						}
						else
						{
							this.WriteShape(item2, isFirst);
						}
						isFirst = false;
					}
				}
				if (this.items.GetObjectBlock().PeekTrailer() != null && this.items.GetObjectBlock().PeekTrailer().asuj != null)
				{
					byte[] data = this.items.GetObjectBlock().PeekTrailer().asuj;
					// Up to 8224 bytes go out as one record: the value 236, the 16-bit length,
					// then the data.
					if (data.Length <= 8224)
					{
						this.writer.WriteUInt16(236);
						this.writer.WriteUInt16((ushort)data.Length);
						this.writer.WriteBuffer(data);
					}
					else
					{
						// Longer data goes out in 8224-byte ChunkWriter records with a shorter
						// last one: 20000 bytes give 8224, 8224 and 3552, and exactly 16448 gives
						// two full ones.
						int offset = 0;
						int remaining = 0;
						b.ChunkWriter chunkWriter = new b.ChunkWriter();
						for (remaining = data.Length - offset; remaining > 8224; remaining = data.Length - offset)
						{
							chunkWriter.SetData(data, offset, 8224);
							chunkWriter.WriteRecord(this.writer);
							offset += 8224;
						}
						chunkWriter.SetData(data, offset, remaining);
						chunkWriter.WriteRecord(this.writer);
					}
				}
			}
		}

		/// <summary>
		/// Writes the group's own record, then each child in array order, recursing into nested
		/// groups; children never get the first-item header. It ends by removing the last
		/// groupStack entry, which throws ArgumentOutOfRangeException on an empty stack.
		/// </summary>
		internal void WriteGroup(Grouping.ShapeGroup group, bool isFirst)
		{
			this.WriteShape(group, isFirst);
			isFirst = false;
			bwf.DrawingObject[] children = group.GetChildArray();
			foreach (bwf.DrawingObject child in children)
			{
				if (child.IsGroup())
				{
					this.WriteGroup((Grouping.ShapeGroup)child, isFirst);
				}
				else
				{
					this.WriteShape(child, isFirst);
				}
			}
			this.groupStack.RemoveAt(this.groupStack.Count - 1);
		}

		/// <summary>
		/// Returns when atbg(6876) is true. Otherwise the owner's type picks the layout: a Range2
		/// gives one record per column span, a RangeGroupList one at the selected cell, a
		/// ProjectDocument one per footer, anything else nothing.
		/// </summary>
		internal void WriteCellValue(bwf.DrawingObject item, bool isFirst)
		{
			if (Config2.FeatureFlags.atbg(6876))
			{
				return;
			}
			b.ChunkWriter chunkWriter = new b.ChunkWriter();
			int headerSize = 0;
			if (isFirst)
			{
				headerSize = chunkWriter.PrepareHeader(this.items, item);
			}
			Cells2.FormulaCell formulaCell = (Cells2.FormulaCell)item;
			if (formulaCell.GetSharedFormulaOwner() is Spreadsheet2.Range2)
			{
				Spreadsheet2.Range2 range = (Spreadsheet2.Range2)formulaCell.GetSharedFormulaOwner();
				ushort row = range.GetStartRow();
				int column = (int)range.GetAddress().ColumnStart;
				Game.Packets.PacketBuilder packetBuilder = new Game.Packets.PacketBuilder();
				int entityIndex = item.GetObjectId();
				int nextColumn;
				// A column inside a merged region containing the start row jumps past that region,
				// capped at ColumnEnd + 1. For columns 2 to 8 and a merge over 3 to 5, the pairs
				// are (2,3), (3,6), (6,7), (7,8), (8,9).
				for (; column <= (int)range.GetAddress().ColumnEnd; column = nextColumn)
				{
					nextColumn = column + 1;
					App.Ranges2.RegionList regions = this.sheet.SheetData().MergedRegions();
					for (int i = 0; i < regions.Count; i++)
					{
						Geometry3.Extent region = regions.GetRegion(i);
						if (row >= region.RowStart && row <= region.RowEnd && column >= region.ColumnStart && column <= region.ColumnEnd)
						{
							if (region.ColumnEnd > range.GetAddress().ColumnEnd)
							{
								nextColumn = (int)range.GetAddress().ColumnEnd + 1;
							}
							else
							{
								nextColumn = (int)region.ColumnEnd + 1;
							}
							break;
						}
					}
					CellFormatting.CellFormat cellFormat = formulaCell.GetLayout().GetPageLayout();
					// The font index of the CellFormat from GetPageLayout is raised by one before
					// each record.
					cellFormat.SetFontIndex(cellFormat.GetFontIndex() + 1);
					chunkWriter.SetControlShape(formulaCell, headerSize, row, column, nextColumn);
					chunkWriter.WriteRecord(this.writer);
					// Entity indices start at the item's object id and rise by one per record.
					packetBuilder.WriteEntityHeader(item, entityIndex++);
					packetBuilder.Flush(this.writer);
					headerSize = 0;
					// Column 255 ends the call even when ColumnEnd is larger.
					if (column == 255)
					{
						return;
					}
				}
				return;
			}
			if (formulaCell.GetSharedFormulaOwner() is Ranges3.RangeGroupList)
			{
				string reference = formulaCell.GetSheet().GetSelectedCellAddress();
				int row2 = 0;
				int column2 = 0;
				App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress(reference, out row2, out column2);
				chunkWriter.SetControlShape(formulaCell, headerSize, row2, (byte)column2);
				chunkWriter.WriteRecord(this.writer);
				Game.Packets.PacketBuilder packetBuilder2 = new Game.Packets.PacketBuilder();
				packetBuilder2.WriteEntityHeader(item, item.GetObjectId());
				packetBuilder2.Flush(this.writer);
				return;
			}
			if (formulaCell.GetSharedFormulaOwner() is Designer.ProjectDocument)
			{
				Designer.ProjectDocument document = (Designer.ProjectDocument)formulaCell.GetSharedFormulaOwner();
				ushort row3 = (ushort)document.OriginX;
				byte column3 = (byte)(document.OriginY + 1);
				Game.Packets.PacketBuilder packetBuilder3 = new Game.Packets.PacketBuilder();
				int entityIndex3 = item.GetObjectId();
				Rows.RowCollection footers = document.Footers();
				for (int j = 0; j < footers.Count(); j++)
				{
					// Footer rows sit just below OriginX - 1 counting upward: with OriginX 20 and
					// three footers the rows are 16, 17 and 18.
					row3 = (ushort)(document.OriginX - 1 - (footers.Count() - j));
					CellFormatting.CellFormat cellFormat3 = formulaCell.GetLayout().GetPageLayout();
					cellFormat3.SetFontIndex(cellFormat3.GetFontIndex() + 1);
					chunkWriter.SetControlShape(formulaCell, headerSize, row3, column3, (byte)(column3 + 1));
					chunkWriter.WriteRecord(this.writer);
					packetBuilder3.WriteEntityHeader(item, entityIndex3++);
					packetBuilder3.Flush(this.writer);
					headerSize = 0;
					// column3 does not change in the loop, so a value of 255 stops after the first
					// footer.
					if (column3 == 255)
					{
						break;
					}
				}
				return;
			}
		}

		/// <summary>
		/// Writes the shape record, with the header size only when isFirst, then the entity body
		/// packet, then the WriteObjectRecord output for items that report one and for every chart.
		/// </summary>
		internal void WriteShape(bwf.DrawingObject item, bool isFirst)
		{
			b.ChunkWriter chunkWriter = new b.ChunkWriter();
			int headerSize = 0;
			if (isFirst)
			{
				headerSize = chunkWriter.PrepareHeader(this.items, item);
			}
			chunkWriter.SetShape(item, headerSize, this.groupStack);
			chunkWriter.WriteRecord(this.writer);
			Game.Packets.PacketBuilder packetBuilder = new Game.Packets.PacketBuilder();
			packetBuilder.WriteEntityBody(item);
			packetBuilder.Flush(this.writer);
			if (item.HasObjectRecord() || item.GetKind() == bwq.ItemKind.Chart)
			{
				this.WriteObjectRecord(item);
			}
		}

		/// <summary>
		/// Acts only when atbg(6880) is true. Each listed kind is cast to its concrete type, so a
		/// mismatched item throws InvalidCastException; charts go to templateWriter, the rest to
		/// WriteTextObject, unlisted kinds nowhere.
		/// </summary>
		internal void WriteObjectRecord(bwf.DrawingObject item)
		{
			if (Config2.FeatureFlags.atbg(6880))
			{
				switch (item.GetKind())
				{
				case bwq.ItemKind.Image:
					this.WriteTextObject(item, ((Gadgets.ImageControl)item).GetTextContent());
					break;
				case bwq.ItemKind.Comment:
					this.WriteTextObject(item, ((Zones.ZoneHandler)item).GetZoneHostInternal().TextData());
					break;
				case bwq.ItemKind.Table:
					this.WriteTextObject(item, ((Tables.Table)item).GetTextContent());
					break;
				case bwq.ItemKind.Diagram:
					this.WriteTextObject(item, ((Diagrams.DiagramShape)item).GetTextContent());
					break;
				case bwq.ItemKind.WordArt:
					this.WriteTextObject(item, ((App.Shapes5.WordArtShape)item).GetTextContent());
					break;
				case bwq.ItemKind.Chart:
					this.templateWriter.WriteDialogItem(((br.ChartSeries)item).GetChart());
					break;
				case bwq.ItemKind.Connector:
					this.WriteTextObject(item, ((Connectors.Connector)item).GetTextContent());
					break;
				case bwq.ItemKind.Page:
					this.WriteTextObject(item, ((Pages.PageShape)item).GetTextContent());
					break;
				case bwq.ItemKind.CheckBox:
					this.WriteTextObject(item, ((Checkboxes.CheckBoxField)item).GetTextContent());
					break;
				case bwq.ItemKind.Formula:
					this.WriteTextObject(item, ((Formulas4.FormulaCell)item).GetTextContent());
					break;
				case bwq.ItemKind.Label:
					this.WriteTextObject(item, ((Annotations2.LabelControl)item).GetTextContent());
					break;
				case bwq.ItemKind.Filter:
					this.WriteTextObject(item, ((Filtering.FilterQuery)item).GetTextContent());
					break;
				default:
					return;
				}
			}
		}

		/// <summary>
		/// Returns when atbg(6884) is true. Writes an empty text box record and range packets for
		/// the text's font size and length; the message and its ranges follow only for non-empty
		/// text.
		/// </summary>
		internal void WriteTextObject(bwf.DrawingObject item, Shapes2.TextContent text)
		{
			if (Config2.FeatureFlags.atbg(6884))
			{
				return;
			}
			b.ChunkWriter chunkWriter = new b.ChunkWriter();
			chunkWriter.SetEmptyTextBox();
			chunkWriter.WriteRecord(this.writer);
			Packets3.RangePacketBuilder rangePacketBuilder = new Packets3.RangePacketBuilder();
			int textLength = 0;
			if (text.GetText() != null && text.GetText() != "")
			{
				// Null and empty text count as 0; the length is cut to ushort, so 70000 becomes
				// 4464.
				textLength = (ushort)text.GetText().Length;
			}
			int fontSize = text.GetFontSize();
			System.Collections.ArrayList ranges = rangePacketBuilder.BuildPacketRanges(item, text, fontSize, (ushort)textLength);
			rangePacketBuilder.WriteToStream(this.writer);
			if (textLength == 0)
			{
				return;
			}
			MessageWriting.MessageWriter messageWriter = new MessageWriting.MessageWriter();
			messageWriter.WriteMessage(text.GetText(), this.writer);
			messageWriter.WriteToStream(this.writer);
			messageWriter.WriteRanges(ranges);
			messageWriter.WriteToStream(this.writer);
		}

		private Runtime2.Workbook2 workbook;

		private Spreadsheet3.Sheet sheet;

		private gl.ItemList items;

		private BinaryIo.ByteStreamWriter writer;

		private App.Layout.TemplateWriter templateWriter;

		/// <summary>
		/// Handed to every SetShape call and reduced by one entry at the end of each WriteGroup.
		/// </summary>
		private System.Collections.ArrayList groupStack;
	}
}
