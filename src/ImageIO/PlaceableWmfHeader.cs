using System.Drawing;
using System.IO;

namespace ImageIO
{
    /// <summary>
    /// The header of a placeable Windows metafile, read for the picture's bounds and resolution.
    /// </summary>
    internal class PlaceableWmfHeader
    {
        private RectangleF bounds;

        private float unitsPerInch;

        internal void Read(BinaryReader reader)
        {
            reader.ReadUInt32();
            reader.ReadUInt16();
            float left = reader.ReadInt16();
            float top = reader.ReadInt16();
            float right = reader.ReadInt16();
            float bottom = reader.ReadInt16();
            bounds = RectangleF.FromLTRB(left, top, right, bottom);
            unitsPerInch = reader.ReadUInt16();
            reader.ReadUInt32();
            reader.ReadUInt16();
        }

        internal RectangleF GetBounds()
        {
            return bounds;
        }

        /// <summary>
        /// Horizontal resolution: metafile units per inch.
        /// </summary>
        internal double GetHorizontalDpi()
        {
            return unitsPerInch;
        }

        internal double GetVerticalDpi()
        {
            return unitsPerInch;
        }
    }
}
