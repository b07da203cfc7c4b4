/*
 * Lays out the drawing records for one embedded shape and sizes them. A ShapeAnchor made in the
 * constructor carries the ShapeId, Level and Offset that WriteRecord and the sizing methods read.
 * SaveTo and Register shift that anchor before handing its Offset to the drawing's page layout.
 * WriteRecord fills a caller-supplied buffer and returns the offset just past what it wrote.
 * GetSlotOffset finds this shape's position among the owner's cluster blocks. Extension and
 * Trailer are created lazily on first request.
 */
using System;
using System.Collections;
using System.IO;
using Runtime2;
using akx;
using Anchors;
using Config2;
using avn;
using bgk;
using bwf;
using bwq;
using cga;
using Cells2;
using Designer;
using gl;
using Spreadsheet2;

namespace Records2
{
	/// <summary>
	/// Record block that places an embedded object inside a drawing.
	/// </summary>
	internal class ObjectBlock
	{
		/// <summary>
		/// Set once by a constructor and never replaced. Its ShapeId, Level and Offset feed
		/// WriteRecord and GetSlotOffset.
		/// </summary>
		private ShapeAnchor header;
		/// <summary>
		/// Stays null until Extension() is called, and GetBodySize counts it only after that point.
		/// </summary>
		private RecordExtension extension;
		private BlockOwner owner;
		private ItemList items;
		/// <summary>
		/// Stays null until Trailer() creates it, and PeekTrailer returns it without creating it,
		/// so it can return null.
		/// </summary>
		private TrailerBlock trailer;

		internal ObjectBlock(ItemList itemList, BlockOwner blockOwner, int shapeId)
		{
			owner = blockOwner;
			items = itemList;
			header = new ShapeAnchor(shapeId);
		}

		internal ObjectBlock(ItemList itemList, BlockOwner blockOwner, int shapeId, int level)
		{
			owner = blockOwner;
			items = itemList;
			header = new ShapeAnchor(shapeId, level);
		}

		internal BlockOwner Writer()
		{
			return owner;
		}

		internal Workbook2 Layout()
		{
			return items.GetBook();
		}

		/// <summary> Registers the block with the drawing and writes the owner to the stream.</summary>
		/// <returns> the number of bytes written, or 0 when there is no stream</returns>
		internal int SaveTo(DrawingObject drawing, Stream stream)
		{
			// Shift runs before Offset is read, so the page layout receives the shifted offset.
			// Register repeats these two steps without writing anything.
			Header().Shift(Writer(), 1);
			drawing.GetLayout().GetPageLayout().SetFontIndex(Header().Offset);
			if (stream != null)
			{
				// With no stream the block is still shifted and registered, but 0 is returned.
				return owner.Add(stream);
			}
			return 0;
		}

		internal void Register(DrawingObject drawing)
		{
			Header().Shift(Writer(), 1);
			drawing.GetLayout().GetPageLayout().SetFontIndex(Header().Offset);
		}

		internal ShapeAnchor Header()
		{
			return header;
		}

		internal RecordExtension Extension()
		{
			if (extension == null)
			{
				extension = new RecordExtension();
			}
			return extension;
		}

		internal uint GetRecordSize()
		{
			// The base is 48, plus 90 per formula-cell item, scaled by the owner's count for a
			// Formula kind. For example, one Formula item whose owner is a Range2 with 3 selected
			// cells, plus one other item of container size 20, gives 48 + 270 + 20 = 338.
			long size = 48L;
			foreach (DrawingObject drawing in items)
			{
				if (drawing.IsFormulaCell())
				{
					ItemKind kind = drawing.GetKind();
					if (kind == ItemKind.Formula)
					{
						object source = ((FormulaCell)(object)drawing).GetSharedFormulaOwner();
						if (source is Range2)
						{
							size += ((Range2)source).CountSelectedCells() * 90;
						}
						else if (source is ProjectDocument)
						{
							ProjectDocument document = (ProjectDocument)source;
							size += document.Footers().GetCount() * 90;
						}
						else
						{
							size += 90L;
						}
					}
					else
					{
						size += 90L;
					}
				}
				else
				{
					size += drawing.GetContainerSize();
				}
			}
			// The long total is cast to uint on return.
			return (uint)size;
		}

		internal int GetBodySize()
		{
			// The header's own size plus two fixed 8-byte parts. The extension adds to this only
			// if something has already created it.
			int size = Header().GetHeaderSize() + 8 + 8;
			if (extension != null)
			{
				size += extension.GetSize();
			}
			return size;
		}

		internal TrailerBlock Trailer()
		{
			if (trailer == null)
			{
				trailer = new TrailerBlock();
			}
			return trailer;
		}

		internal TrailerBlock PeekTrailer()
		{
			return trailer;
		}

		internal int GetSlotOffset()
		{
			// Finds the index of the entry whose DrawingId equals this shape's ShapeId. The third
			// entry (index 2) gives 3072, and no match gives 1024, the same value as the first
			// entry.
			ArrayList entries = owner.GetClusters().GetBlocks();
			for (int index = 0; index < entries.Count; index++)
			{
				BlockEntry entry = (BlockEntry)entries[index];
				if (entry.DrawingId == Header().ShapeId)
				{
					return (index + 1) * 1024;
				}
			}
			return 1024;
		}

		internal int WriteRecord(byte[] buffer, int offset, int containerLength, int shapeLength)
		{
			// When the flag check returns false, 32 bytes of leading records are written here.
			// Otherwise writing starts directly with the part below.
			if (!FeatureFlags.atbg(6744))
			{
				// Each 8-byte header sets bytes 0, 2 and 3 and puts a length at offset 4. Bytes
				// not assigned keep whatever the buffer already held.
				buffer[offset] = 15;
				buffer[offset + 2] = 2;
				buffer[offset + 3] = 240;
				Array.Copy(BitConverter.GetBytes(containerLength), 0, buffer, offset + 4, 4);
				offset += 8;
				// ShapeId is shifted left by 4 and cut to 16 bits, so ShapeId 5 gives 80.
				ushort shapeFlags = (ushort)(Header().ShapeId << 4);
				Array.Copy(BitConverter.GetBytes(shapeFlags), 0, buffer, offset, 2);
				buffer[offset + 2] = 8;
				buffer[offset + 3] = 240;
				buffer[offset + 4] = 8;
				offset += 8;
				Array.Copy(BitConverter.GetBytes(Header().Level), 0, buffer, offset, 4);
				Array.Copy(BitConverter.GetBytes(Header().Offset), 0, buffer, offset + 4, 4);
				offset += 8;
				buffer[offset] = 15;
				buffer[offset + 2] = 3;
				buffer[offset + 3] = 240;
				Array.Copy(BitConverter.GetBytes(shapeLength), 0, buffer, offset + 4, 4);
				offset += 8;
			}
			// This part is written on every call and takes 48 bytes, so the method returns offset
			// + 48, or offset + 80 when the leading records are included.
			buffer[offset] = 15;
			buffer[offset + 2] = 4;
			buffer[offset + 3] = 240;
			buffer[offset + 4] = 40;
			offset += 8;
			buffer[offset] = 1;
			buffer[offset + 2] = 9;
			buffer[offset + 3] = 240;
			buffer[offset + 4] = 16;
			// Advances past an 8-byte header and 16 following bytes that this method leaves
			// untouched.
			offset += 24;
			buffer[offset] = 2;
			buffer[offset + 2] = 10;
			buffer[offset + 3] = 240;
			buffer[offset + 4] = 8;
			offset += 8;
			// The slot offset fills the first 4 bytes and byte 4 is set to 5. The returned offset
			// points just past these 8 bytes.
			Array.Copy(BitConverter.GetBytes(GetSlotOffset()), 0, buffer, offset, 4);
			buffer[offset + 4] = 5;
			offset += 8;
			return offset;
		}
	}
}
