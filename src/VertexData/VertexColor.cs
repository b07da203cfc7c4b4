/*
 * Reads one vertex: two Int32 coordinates, then four UInt16 channels in red, green, blue, alpha
 * order.
 */
using System;
using System.Drawing;
using BinaryData;

namespace VertexData
{
    class VertexColor
    {
        internal int PositionX;
        internal int PositionY;
        internal Color ColorValue;

        /// <summary>
        /// Constructor
        /// </summary>
        internal VertexColor(RecordReader reader)
        {
            this.PositionX = reader.ReadInt32();
            this.PositionY = reader.ReadInt32();

            // Each 16-bit channel keeps only its high byte, so 0xFF80 becomes 0xFF and 0x00FF
            // becomes 0.
            var red = (Byte)(reader.ReadUInt16() >> 8);
            var green = (Byte)(reader.ReadUInt16() >> 8);
            var blue = (Byte)(reader.ReadUInt16() >> 8);
            var alpha = (Byte)(reader.ReadUInt16() >> 8);
            this.ColorValue = Color.FromArgb(alpha, red, green, blue);
        }
    }
}
