/*
 * Extends BinaryReader with readers for record payloads: integer points and sizes, LTRB
 * rectangles, colors, 2D matrices, counted arrays and arrays of polygons. Readers named Prefixed
 * read an Int32 count and pass it to the matching fixed-count reader. Fixed-count readers call
 * EnsureAvailable before allocating, so on a seekable stream a count larger than the remaining
 * bytes throws EndOfStreamException instead of allocating a large array. Point coordinates are
 * stored as 32-bit or 16-bit integers and widened to float.
 */
using System;
using System.Text;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using aqe;

namespace BinaryData
{
    class RecordReader : BinaryReader
    {
        internal RecordReader(Stream stream) : base(stream) { }

        /// <summary>
        /// On a seekable stream this throws when count * elementSize exceeds the bytes left, for
        /// example 3 Int32 values need 12 bytes. The product is computed as long so a large count
        /// cannot wrap around. Non-seekable streams are not checked. A negative count passes this
        /// check, and the later array allocation then throws OverflowException.
        /// </summary>
        private void EnsureAvailable(int count, int elementSize)
        {
            Stream stream = base.BaseStream;
            if (stream.CanSeek && (long)count * elementSize > stream.Length - stream.Position)
                throw new EndOfStreamException();
        }

        internal int[] ReadPrefixedInt32Array()
        {
            var count = base.ReadInt32();
            return this.ReadInt32Array(count);
        }

        internal Int32[] ReadInt32Array(int count)
        {
            Int32[] values;

            EnsureAvailable(count, 4);
            values = new Int32[count];

            for (int i = 0; i < count; i++)
                values[i] = base.ReadInt32();

            return values;
        }

        /// <summary>
        /// length counts UTF-16 characters, so a length of 5 reads 10 bytes. NUL padding is removed
        /// from both ends of the decoded text.
        /// </summary>
        internal string ReadUnicodeString(int length)
        {
            EnsureAvailable(length, 2);
            Int32 s = length * 2;
            Byte[] dat = base.ReadBytes(s);
            var text = System.Text.Encoding.Unicode.GetString(dat, 0, s);
            return text.Trim(new char[] { '\0' });
        }

        /// <summary>
        /// The coordinates are stored as Int32, not float, so only whole values can come from the
        /// stream.
        /// </summary>
        internal PointF ReadPointF()
        {
            var x = base.ReadInt32();
            var y = base.ReadInt32();
            return new PointF(x, y);
        }

        internal SizeF ReadSizeF()
        {
            var width = base.ReadInt32();
            var height = base.ReadInt32();
            return new SizeF(width, height);
        }

        /// <summary>
        /// The four values are left, top, right and bottom. For example, 10, 20, 110, 70 gives a
        /// width of 100 and a height of 50.
        /// </summary>
        internal RectangleF ReadRectangleF()
        {
            var bounds = ReadInt32Array(4);
            return RectangleF.FromLTRB(bounds[0], bounds[1], bounds[2], bounds[3]);
        }

        /// <summary>
        /// Each color takes four bytes. The fourth byte is read only to advance the stream, and
        /// alpha is always 255.
        /// </summary>
        internal Color ReadColor()
        {
            var red = base.ReadByte();
            var green = base.ReadByte();
            var blue = base.ReadByte();
            base.ReadByte();
            return Color.FromArgb(255, red, green, blue);
        }

        internal PointF[] ReadPrefixedPointFArray()
        {
            var count = base.ReadInt32();
            return this.ReadPointFArray(count);
        }

        internal PointF[] ReadPointFArray(int count)
        {
            PointF[] points;

            EnsureAvailable(count, 8);
            points = new PointF[count];

            for (int i = 0; i < count; i++)
            {
                points[i].X = base.ReadInt32();
                points[i].Y = base.ReadInt32();
            }

            return points;
        }

        internal PointF[] ReadPrefixedInt16PointArray()
        {
            var count = base.ReadInt32();
            return this.ReadInt16PointArray(count);
        }

        internal PointF[] ReadInt16PointArray(int count)
        {
            PointF[] points;

            // Each point is two Int16 values, which is 4 bytes.
            EnsureAvailable(count, 4);
            points = new PointF[count];

            for (int i = 0; i < count; i++)
            {
                points[i].X = base.ReadInt16();
                points[i].Y = base.ReadInt16();
            }

            return points;
        }

        /// <summary>
        /// The layout is the polygon count, one Int32 that is skipped, a table of per-polygon point
        /// counts, and then the points of each polygon in order. The count table is checked before
        /// the outer array is allocated.
        /// </summary>
        internal PointF[][] ReadPointFJaggedArray()
        {
            var count = base.ReadInt32();
            base.ReadInt32();

            EnsureAvailable(count, 4);
            var polygons = new PointF[count][];
            var counts = this.ReadInt32Array(count);

            for (int i = 0; i < count; i++)
                polygons[i] = this.ReadPointFArray(counts[i]);

            return polygons;
        }

        internal PointF[][] ReadInt16PointFJaggedArray()
        {
            var count = base.ReadInt32();
            base.ReadInt32();

            EnsureAvailable(count, 4);
            var polygons = new PointF[count][];
            var counts = this.ReadInt32Array(count);

            for (int i = 0; i < count; i++)
                polygons[i] = this.ReadInt16PointArray(counts[i]);

            return polygons;
        }

        /// <summary>
        /// The six floats are read in m11, m12, m21, m22, dx, dy order, which is the argument order
        /// of the Matrix constructor.
        /// </summary>
        internal Matrix ReadMatrix()
        {
            var m11 = base.ReadSingle();
            var m12 = base.ReadSingle();
            var m21 = base.ReadSingle();
            var m22 = base.ReadSingle();
            var m31 = base.ReadSingle();
            var m32 = base.ReadSingle();
            return new Matrix(m11, m12, m21, m22, m31, m32);
        }

        /// <summary>
        /// Each point type is one byte, cast directly to PointFlags without any range check.
        /// </summary>
        internal PointFlags[] ReadPointTypes(int count)
        {
            PointFlags[] types;
            EnsureAvailable(count, 1);
            types = new PointFlags[count];

            for (int i = 0; i < count; i++)
                types[i] = (PointFlags)base.ReadByte();

            return types;
        }

        // The metafile player calls these readers by their short names.
    }
}
