/*
 * Tracks drawing blocks that each cover 1024 shape ids, using a list of BlockEntry records, a
 * ushort block-id counter and a UsageMap. The UsageMap's nextShapeId, drawingCount and shapeCount
 * are kept in step with the blocks. Allocate opens a block for a fresh id, while RegisterBlock and
 * ExtendBlock add another block for an existing id once its count reaches a 1024 boundary. After
 * each added block, nextShapeId is recomputed from the block count. CopyFrom replaces all state
 * with copies from another index, so a caller can snapshot the index and restore it later.
 */
using System ;

namespace Indexing2
{
	internal class ChunkIndex
	{
		private clv.UsageMap usageMap;

		private bgk.BlockOwner owner;

		private System.Collections.ArrayList blocks;

		private ushort nextBlockId;

		internal ChunkIndex(bgk.BlockOwner owner)
		{
			Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();

			this.owner = owner;

			this.blocks = new System.Collections.ArrayList();

			this.usageMap = new clv.UsageMap();
		}

		internal void CopyFrom(ChunkIndex source)
		{
			this.usageMap.CopyFrom(source.usageMap);

			this.nextBlockId = source.nextBlockId;

			this.blocks.Clear();

			// Each entry is copied into a new BlockEntry, so the two lists never share an entry
			// object.
			for (int index = 0; index < source.blocks.Count; index++)
			{
				cga.BlockEntry sourceEntry = (cga.BlockEntry)source.blocks[index];

				cga.BlockEntry entry = new cga.BlockEntry();

				entry.CopyFrom(sourceEntry);

				this.blocks.Add(entry);
			}
		}

		internal int GetTableSize()
		{
			// The size is 16 bytes plus 8 per block; three blocks give 40.
			return (int)(16 + (this.blocks.Count * 8));
		}

		internal clv.UsageMap GetUsageMap()
		{
			return this.usageMap;
		}

		internal System.Collections.ArrayList GetBlocks()
		{
			return this.blocks;
		}

		internal ushort GetNextBlockId()
		{
			return this.nextBlockId;
		}

		internal void SetNextBlockId(ushort value)
		{
			this.nextBlockId = value;
		}

		internal Records2.ObjectBlock Allocate(gl.ItemList items, bgk.BlockOwner blockOwner)
		{
			int limit = 0;

			if(!Config2.FeatureFlags.atbg(6364))
			{
				this.nextBlockId++;

				cga.BlockEntry entry = new cga.BlockEntry();

				entry.DrawingId = this.nextBlockId;

				entry.asul = 1;

				this.GetBlocks().Add(entry);

				// Three blocks give 3073. When nextShapeId already spans more blocks than exist, it
				// rounds up to the next 1024 boundary plus one; nextShapeId 5000 gives 5121.
				limit = (this.blocks.Count * 1024) + 1;

				if(limit < this.GetUsageMap().nextShapeId)
				{
					// This is the number of 1024-id blocks that nextShapeId already occupies,
					// rounded up. For example, 5000 gives 4999 / 1024 = 4.88, so 5.
					int usedBlocks = (int) System.Math.Ceiling(((this.GetUsageMap().nextShapeId - 1) / 1024d));

					if(usedBlocks > this.blocks.Count)
					{
						limit = ((this.GetUsageMap().nextShapeId / 1024) + 1) * 1024 + 1;
					}
				}
			}

			this.GetUsageMap().nextShapeId = limit;
			this.GetUsageMap().drawingCount = 1;
			this.GetUsageMap().shapeCount = 1;

			// The returned block uses the incremented id and nextShapeId - 1 as its base; drawingCount and shapeCount
			// restart at 1.
			return new Records2.ObjectBlock(items, blockOwner, this.nextBlockId, this.GetUsageMap().nextShapeId - 1);
		}

		internal int RegisterBlock(int shapeId, int count)
		{
			cga.BlockEntry entry = null;

			if(!Config2.FeatureFlags.atbg(6368))
			{
				// The search runs from the end, so the last block with this id is the one checked.
				int index = this.blocks.Count - 1;

				for ( ; index >= 0 ; index--)
				{
					entry = (cga.BlockEntry)this.blocks[index];

					if(entry.DrawingId == shapeId)
					{
						break;
					}
				}

				if(index < 0)
				{
					return -1;
				}

				// Processing continues only when asul plus count lies between 1024 and 2047. For
				// example, asul 1000 with count 30 gives 1030 and proceeds, while asul 10 with
				// count 5 gives 0 and returns -1.
				if(((entry.asul + count) / 1024) != 1)
				{
					return -1;
				}

				entry = new cga.BlockEntry();

				entry.DrawingId = shapeId;

				entry.asul = 1;
			}

			this.blocks.Add(entry);

			int limit = (this.blocks.Count * 1024) + 1;

			if(limit < this.GetUsageMap().nextShapeId)
			{
				int usedBlocks = (int) System.Math.Ceiling(((this.GetUsageMap().nextShapeId - 1) / 1024d));

				if(usedBlocks > this.blocks.Count)
				{
					limit = ((this.GetUsageMap().nextShapeId / 1024) + 1) * 1024 + 1;
				}
			}

			// The stored result is the last id of the final block. For example, two blocks become
			// three, the limit is 3073, and 3072 is stored and returned.
			limit--;

			this.GetUsageMap().nextShapeId = limit;

			return this.GetUsageMap().nextShapeId;
		}

		internal int ExtendBlock(int shapeId, int count)
		{
			cga.BlockEntry entry = null;

			if(!Config2.FeatureFlags.atbg(6372))
			{
				// shapeCount grows by count even when shapeId is not found.
				this.GetUsageMap().shapeCount = this.GetUsageMap().shapeCount + count;

				int index = this.blocks.Count - 1;

				for ( ; index >= 0 ; index--)
				{
					entry = (cga.BlockEntry)this.blocks[index];

					if(entry.DrawingId == shapeId)
					{
						break;
					}
				}

				if(index < 0)
				{
					return -1;
				}

				// Extending the last block raises nextShapeId to (blocks + 1) * 1024 + 1 unless it
				// already lies past that.
				if(index == this.blocks.Count - 1)
				{
					// For example, with two blocks and nextShapeId 2049, 2049 / 1024 is 2, which
					// is not above 2, so nextShapeId becomes 3073.
					if((this.GetUsageMap().nextShapeId / 1024) <= this.blocks.Count)
					{
						this.GetUsageMap().nextShapeId = ((this.blocks.Count + 1) * 1024) + 1;
					}
				}

				entry.asul = entry.asul + count;

				// Only a single-step increase that lands just past a 1024 boundary continues: asul
				// 1024 plus 1 gives 1025 and proceeds. A larger count keeps its raised asul and
				// returns -1.
				if(count != 1 || entry.asul == 1 || (entry.asul) % 1024 != 1)
				{
					return -1;
				}
			}

			// The entry steps back to a full 1024, and the overflowing id starts a new block whose
			// asul is 1.
			entry.asul--;

			entry = new cga.BlockEntry();

			entry.DrawingId = shapeId;

			entry.asul = 1;

			this.blocks.Add(entry);

			int limit = (this.blocks.Count * 1024) + 1;

			if(limit < this.GetUsageMap().nextShapeId)
			{
				int usedBlocks = (int) System.Math.Ceiling(((this.GetUsageMap().nextShapeId - 1) / 1024d));

				if(usedBlocks > this.blocks.Count)
				{
					limit = ((this.GetUsageMap().nextShapeId / 1024) + 1) * 1024 + 1;
				}
			}

			this.GetUsageMap().nextShapeId = limit;

			return this.GetUsageMap().nextShapeId;
		}
	}
}
