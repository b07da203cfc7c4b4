using System;
using System.Collections;

namespace b
{
	/// <summary>
	/// Builds the drawing data of a sheet's shapes for the drawing record (0xEC): the drawing's
	/// opening records before the first shape, one shape container per shape or control, or a
	/// piece of data kept as read. PayloadLength is the length of the payload built.
	/// </summary>
	internal class ChunkWriter : Network.Packets.PacketBase
	{
		/// <summary>
		/// Bytes of the payload in use.
		/// </summary>
		internal int PayloadLength;

		/// <summary>
		/// The drawing's opening records, made by PrepareHeader for the first shape.
		/// </summary>
		private byte[] header;

		internal ChunkWriter()
		{
			SetPacketId(0xEC);
		}

		/// <summary>
		/// The payload is count bytes of data from offset, such as a piece of a record kept as
		/// read.
		/// </summary>
		internal void SetData(byte[] data, int offset, int count)
		{
			byte[] payload = new byte[count];
			Array.Copy(data, offset, payload, 0, count);
			this.SetBody(payload);
		}

		/// <summary>
		/// The payload is the empty client text box record that goes before a text object record.
		/// </summary>
		internal void SetEmptyTextBox()
		{
			byte[] payload = new byte[8];
			payload[2] = 0x0D;
			payload[3] = 0xF0;
			this.SetBody(payload);
		}

		/// <summary>
		/// The whole drawing of items in one payload: the opening records, then every shape, the
		/// shapes of a group right after the group.
		/// </summary>
		internal void SetDrawing(gl.ItemList items)
		{
			ArrayList parts = new ArrayList();
			int size = 0;
			bool first = true;
			foreach (bwf.DrawingObject item in items)
			{
				if (item.IsInGroup())
				{
					continue;
				}
				if (first)
				{
					byte[] opening = this.BuildHeader(items);
					parts.Add(opening);
					size += opening.Length;
					first = false;
				}
				size += this.AddShapes(item, parts);
			}
			byte[] payload = new byte[size];
			int offset = 0;
			foreach (byte[] part in parts)
			{
				Array.Copy(part, 0, payload, offset, part.Length);
				offset += part.Length;
			}
			this.SetBody(payload);
		}

		/// <summary>
		/// Makes the drawing's opening records (the drawing container, the drawing record, the
		/// group container and the top group shape) sized for all shapes of items, and returns
		/// their length; the next shape written carries them in front of it.
		/// </summary>
		internal int PrepareHeader(gl.ItemList items, bwf.DrawingObject first)
		{
			this.header = this.BuildHeader(items);
			return this.header.Length;
		}

		/// <summary>
		/// A control in a cell row spanning the columns column to nextColumn - 1: a shape with the
		/// cell's shape id and a client anchor over those cells, 90 bytes.
		/// </summary>
		internal void SetControlShape(Cells2.FormulaCell cell, int headerSize, int row, int column, int nextColumn)
		{
			byte[] payload = new byte[headerSize + 90];
			this.CopyHeader(payload, headerSize);
			int offset = headerSize;
			// Shape container.
			payload[offset] = 0x0F;
			payload[offset + 2] = 0x04;
			payload[offset + 3] = 0xF0;
			Array.Copy(BitConverter.GetBytes(82), 0, payload, offset + 4, 4);
			offset += 8;
			// Shape record: the type and the id and flags from the cell's layout.
			CellFormatting.CellFormat layout = cell.GetLayout().GetPageLayout();
			Array.Copy(BitConverter.GetBytes((ushort)(0x0002 | (layout.GetBorderFlags() << 4))), 0, payload, offset, 2);
			payload[offset + 2] = 0x0A;
			payload[offset + 3] = 0xF0;
			payload[offset + 4] = 8;
			offset += 8;
			Array.Copy(BitConverter.GetBytes(layout.GetFontIndex()), 0, payload, offset, 4);
			Array.Copy(BitConverter.GetBytes(layout.GetStyleFlags()), 0, payload, offset + 4, 4);
			offset += 8;
			// Properties: locked against grouping, text fitted to the shape, no line, printed.
			payload[offset] = 0x43;
			payload[offset + 2] = 0x0B;
			payload[offset + 3] = 0xF0;
			payload[offset + 4] = 24;
			offset += 8;
			offset = WriteProperty(payload, offset, 0x007F, 0x01040104);
			offset = WriteProperty(payload, offset, 0x00BF, 0x00080008);
			offset = WriteProperty(payload, offset, 0x01FF, 0x00080000);
			offset = WriteProperty(payload, offset, 0x03BF, 0x00020000);
			// Client anchor: moves with the cells, from (column, row) to (nextColumn, row + 1).
			payload[offset + 2] = 0x10;
			payload[offset + 3] = 0xF0;
			payload[offset + 4] = 18;
			offset += 8;
			payload[offset] = 1;
			Array.Copy(BitConverter.GetBytes((ushort)column), 0, payload, offset + 2, 2);
			Array.Copy(BitConverter.GetBytes((ushort)row), 0, payload, offset + 6, 2);
			Array.Copy(BitConverter.GetBytes((ushort)nextColumn), 0, payload, offset + 10, 2);
			Array.Copy(BitConverter.GetBytes((ushort)(row + 1)), 0, payload, offset + 14, 2);
			offset += 18;
			// Client data.
			payload[offset + 2] = 0x11;
			payload[offset + 3] = 0xF0;
			this.SetBody(payload);
		}

		/// <summary>
		/// A control in one cell.
		/// </summary>
		internal void SetControlShape(Cells2.FormulaCell cell, int headerSize, int row, byte column)
		{
			this.SetControlShape(cell, headerSize, row, column, column + 1);
		}

		/// <summary>
		/// One shape: a group opens its group container here and is pushed on groupStack (its
		/// children follow in later records); any other shape is one shape container.
		/// </summary>
		internal void SetShape(bwf.DrawingObject item, int headerSize, ArrayList groupStack)
		{
			byte[] shape = this.BuildShape(item);
			byte[] payload;
			int offset = headerSize;
			if (item.IsGroup())
			{
				groupStack.Add(item);
				payload = new byte[headerSize + 8 + shape.Length];
				payload[offset] = 0x0F;
				payload[offset + 2] = 0x03;
				payload[offset + 3] = 0xF0;
				Array.Copy(BitConverter.GetBytes(this.GroupLength((Grouping.ShapeGroup)item)), 0, payload, offset + 4, 4);
				offset += 8;
			}
			else
			{
				payload = new byte[headerSize + shape.Length];
			}
			this.CopyHeader(payload, headerSize);
			Array.Copy(shape, 0, payload, offset, shape.Length);
			this.SetBody(payload);
		}

		/// <summary>
		/// Writes the drawing record: the record id, the payload length and the payload.
		/// </summary>
		internal void WriteRecord(BinaryIo.ByteStreamWriter writer)
		{
			this.WriteTo(writer);
		}

		private void SetBody(byte[] payload)
		{
			this.SetPayload(payload);
			this.PayloadLength = payload.Length;
		}

		private void CopyHeader(byte[] payload, int headerSize)
		{
			if (headerSize > 0 && this.header != null)
			{
				Array.Copy(this.header, 0, payload, 0, headerSize);
			}
		}

		private byte[] BuildHeader(gl.ItemList items)
		{
			Records2.ObjectBlock block = items.GetObjectBlock();
			int shapes = 48;
			foreach (bwf.DrawingObject item in items)
			{
				if (!item.IsInGroup())
				{
					shapes += this.ShapeLength(item);
				}
			}
			byte[] buffer = new byte[80];
			int size = block.WriteRecord(buffer, 0, block.GetBodySize() + shapes, shapes);
			byte[] opening = new byte[size];
			Array.Copy(buffer, 0, opening, 0, size);
			return opening;
		}

		/// <summary>
		/// Bytes an item takes in the drawing: a control in cells 90 a cell, a group its group
		/// container with all its shapes, any other shape its shape container.
		/// </summary>
		private int ShapeLength(bwf.DrawingObject item)
		{
			if (item.IsFormulaCell())
			{
				return 90;
			}
			if (item.IsGroup())
			{
				return 8 + this.GroupLength((Grouping.ShapeGroup)item);
			}
			return this.BuildShape(item).Length;
		}

		private int GroupLength(Grouping.ShapeGroup group)
		{
			int length = this.BuildShape(group).Length;
			foreach (bwf.DrawingObject child in group.GetChildArray())
			{
				length += this.ShapeLength(child);
			}
			return length;
		}

		private int AddShapes(bwf.DrawingObject item, ArrayList parts)
		{
			byte[] shape = this.BuildShape(item);
			if (!item.IsGroup())
			{
				parts.Add(shape);
				return shape.Length;
			}
			Grouping.ShapeGroup group = (Grouping.ShapeGroup)item;
			byte[] opening = new byte[8];
			opening[0] = 0x0F;
			opening[2] = 0x03;
			opening[3] = 0xF0;
			Array.Copy(BitConverter.GetBytes(this.GroupLength(group)), 0, opening, 4, 4);
			parts.Add(opening);
			parts.Add(shape);
			int size = opening.Length + shape.Length;
			foreach (bwf.DrawingObject child in group.GetChildArray())
			{
				size += this.AddShapes(child, parts);
			}
			return size;
		}

		/// <summary>
		/// The shape container of one shape: its records as the shape writes them, then its
		/// anchor (a child anchor inside a group, else a client anchor over cells) and its client
		/// data, with the container length set to what was written.
		/// </summary>
		private byte[] BuildShape(bwf.DrawingObject item)
		{
			Graphics.Records.GraphicsObject graphics = item.GetLayout();
			byte[] buffer = new byte[8 + graphics.ComputeSize() + 64];
			Margins.Margins2 bounds = item.IsGroup() ? ((Grouping.ShapeGroup)item).GetAttributes() : new Margins.Margins2();
			int offset = graphics.WriteRecord(buffer, 0, bounds);
			Layout6.PanelState anchor = graphics.GetExtents();
			if (item.IsInGroup())
			{
				buffer[offset + 2] = 0x0F;
				buffer[offset + 3] = 0xF0;
				buffer[offset + 4] = 16;
				offset += 8;
				Array.Copy(BitConverter.GetBytes(anchor.GetLeftMargin()), 0, buffer, offset, 4);
				Array.Copy(BitConverter.GetBytes(anchor.GetTopMargin()), 0, buffer, offset + 4, 4);
				Array.Copy(BitConverter.GetBytes(anchor.GetBottomMargin()), 0, buffer, offset + 8, 4);
				Array.Copy(BitConverter.GetBytes(anchor.GetRightMargin()), 0, buffer, offset + 12, 4);
				offset += 16;
			}
			else
			{
				buffer[offset + 2] = 0x10;
				buffer[offset + 3] = 0xF0;
				buffer[offset + 4] = 18;
				offset += 8;
				Array.Copy(BitConverter.GetBytes((ushort)AnchorFlags(anchor.achf)), 0, buffer, offset, 2);
				Array.Copy(BitConverter.GetBytes((ushort)anchor.GetSpacing()), 0, buffer, offset + 2, 2);
				Array.Copy(BitConverter.GetBytes((ushort)anchor.GetLeftMargin()), 0, buffer, offset + 4, 2);
				Array.Copy(BitConverter.GetBytes((ushort)anchor.GetScale()), 0, buffer, offset + 6, 2);
				Array.Copy(BitConverter.GetBytes((ushort)anchor.GetTopMargin()), 0, buffer, offset + 8, 2);
				Array.Copy(BitConverter.GetBytes((ushort)anchor.GetPadding()), 0, buffer, offset + 10, 2);
				Array.Copy(BitConverter.GetBytes((ushort)anchor.GetBottomMargin()), 0, buffer, offset + 12, 2);
				Array.Copy(BitConverter.GetBytes((ushort)anchor.GetOffset()), 0, buffer, offset + 14, 2);
				Array.Copy(BitConverter.GetBytes((ushort)anchor.GetRightMargin()), 0, buffer, offset + 16, 2);
				offset += 18;
			}
			if (item.HasObjectRecord())
			{
				buffer[offset + 2] = 0x11;
				buffer[offset + 3] = 0xF0;
				offset += 8;
			}
			Array.Copy(BitConverter.GetBytes(offset - 8), 0, buffer, 4, 4);
			byte[] shape = new byte[offset];
			Array.Copy(buffer, 0, shape, 0, offset);
			return shape;
		}

		/// <summary>
		/// The client anchor flags of a placement, as the drawing reader reads them: 2 moves with
		/// the cells, 3 floats free, anything else moves and sizes with them (0).
		/// </summary>
		private static int AnchorFlags(yg.Direction mode)
		{
			switch (mode)
			{
				case yg.Direction.Move:
					return 2;
				case yg.Direction.FreeFloating:
					return 3;
				default:
					return 0;
			}
		}

		private static int WriteProperty(byte[] payload, int offset, int id, int value)
		{
			Array.Copy(BitConverter.GetBytes((ushort)id), 0, payload, offset, 2);
			Array.Copy(BitConverter.GetBytes(value), 0, payload, offset + 2, 4);
			return offset + 6;
		}
	}
}
