using bgk;

namespace Anchors
{
	/// <summary>
	/// Places a shape by id, level and offset. The id is kept as 16 bits, so larger ids are
	/// truncated.
	/// </summary>
	internal class ShapeAnchor
	{
		private int level;

		private int offset;

		private ushort shapeId;

		internal ShapeAnchor(int shapeId)
		{
			this.shapeId = (ushort)shapeId;

			level = 1;

			// The default offset is id * 1024 + 1024, so id 2 gives 3072.
			offset = shapeId * 1024 + 1024;
		}

		internal ShapeAnchor(int shapeId, int offset)
		{
			this.shapeId = (ushort)shapeId;

			level = 1;

			this.offset = offset;
		}

		internal void CopyFrom(ShapeAnchor source)
		{
			shapeId = source.shapeId;

			offset = source.offset;

			level = source.level;
		}

		internal ushort ShapeId
		{
			get { return shapeId; }
		}

		internal int Level
		{
			get { return level; }
			set { level = value; }
		}

		internal int Offset
		{
			get { return offset; }
			set { offset = value; }
		}

		// The drawing record reader sets the level and the offset by these names.
		internal void SetLevel(int value)
		{
			level = value;
		}

		internal void SetOffset(int value)
		{
			offset = value;
		}

		/// <summary>
		/// Moves level and offset by delta, then lets the owner's mapping replace the offset. A
		/// result of -1 from ExtendBlock keeps the shifted value.
		/// </summary>
		internal void Shift(BlockOwner owner, int delta)
		{
			level += delta;

			offset += delta;

			int mapped = owner.GetClusters().ExtendBlock(shapeId, delta);

			if (mapped != -1)
			{
				offset = mapped;
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int GetHeaderSize()
		{
			return 8;
		}
	}
}
