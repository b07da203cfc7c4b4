using System.Drawing;
using System.IO;

namespace ImageIO
{
    /// <summary>
    /// The 22-byte header of a placeable Windows metafile: the picture's bounds in metafile units
    /// and how many of those units make an inch.
    /// </summary>
    internal class WmfHeader
    {
        private Rectangle bounds;

        private int unitsPerInch;

        internal void Read(BinaryReader reader)
        {
            reader.ReadUInt32();
            reader.ReadUInt16();
            int left = reader.ReadInt16();
            int top = reader.ReadInt16();
            int right = reader.ReadInt16();
            int bottom = reader.ReadInt16();
            bounds = Rectangle.FromLTRB(left, top, right, bottom);
            unitsPerInch = reader.ReadUInt16();
            reader.ReadUInt32();
            reader.ReadUInt16();
        }

        internal Rectangle GetBounds()
        {
            return bounds;
        }

        internal int GetUnitsPerInch()
        {
            return unitsPerInch;
        }
    }
}
