/*
 * Reads a palette object when its flag check is true: an id, a skipped 16-bit field, a 16-bit
 * entry count, then four bytes per entry for red, green, blue and flags. When the check is false,
 * nothing is read and entries stays null.
 */
using System;
using Swatches;

namespace Palettes
{
	internal class PaletteObject : IGraphicObject
	{
		private PaletteEntry[] entries;
		private uint id;
		internal PaletteObject()
		{
		}
		internal void LoadFromStream(BinaryData.RecordReader reader)
		{
			if (Config2.FeatureFlags.atbg(22672))
			{
				this.id = reader.ReadUInt32();
				reader.ReadInt16();
				int count = (int)reader.ReadInt16();
				this.entries = new PaletteEntry[count];
				// For example, a count of 3 consumes 12 bytes after the 8-byte prefix.
				for (int i = 0; i < count; i++)
				{
					this.entries[i] = new PaletteEntry();
					this.entries[i].SetRed(reader.ReadByte());
					this.entries[i].SetGreen(reader.ReadByte());
					this.entries[i].SetBlue(reader.ReadByte());
					this.entries[i].SetFlags((PaletteFlags)reader.ReadByte());
				}
			}
		}
		[System.Runtime.CompilerServices.SpecialName]
		public uint GetObjectId()
		{
			return this.id;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public void SetObjectId(uint value)
		{
			this.id = value;
		}
		GraphicType IGraphicObject.Type
		{
			get
			{
				return GraphicType.Palette;
			}
		}
	}
}
