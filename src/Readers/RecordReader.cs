/*
 * Extends BinaryReader with helpers that decode 16-bit points, sizes, rectangles, point lists and
 * polygons, 4-byte colors and fixed-length byte strings, all built on the base little-endian
 * reads.
 */
using System.Drawing;
using System.IO;
using System.Text;

namespace Readers
{
	internal class RecordReader : BinaryReader
	{
		internal RecordReader(Stream input) : base(input)
		{
		}
		internal int[] ReadInt16Array(int arrayLength)
		{
			int[] array = new int[arrayLength];
			for (int i = 0; i < arrayLength; i++)
			{
				array[i] = (int)base.ReadInt16();
			}
			return array;
		}
		internal string ReadFixedString(int count)
		{
			StringBuilder stringBuilder = new StringBuilder(count);
			for (int i = 0; i < count; i++)
			{
				byte b = base.ReadByte();
				// A zero byte ends the text, and the remaining count - i - 1 bytes are skipped so
				// that exactly count bytes are consumed. With count 32 and a zero at index 5, it
				// reads 6 bytes, then skips 26.
				if (b == 0)
				{
					base.ReadBytes(count - i - 1);
					break;
				}
				// Each byte becomes the char with the same code, so no text encoding is applied.
				stringBuilder.Append((char)b);
			}
			return stringBuilder.ToString();
		}
		internal PointF ReadPointF()
		{
			// y is stored before x.
			short y = base.ReadInt16();
			short x = base.ReadInt16();
			return new PointF((float)x, (float)y);
		}
		internal SizeF ReadSizeF()
		{
			short height = base.ReadInt16();
			short width = base.ReadInt16();
			return new SizeF((float)width, (float)height);
		}
		internal RectangleF ReadRectangleFromLtrb()
		{
			int[] array = this.ReadInt16Array(4);
			// The four values are stored in reverse order: bottom, right, top, left.
			return RectangleF.FromLTRB(array[3], array[2], array[1], array[0]);
		}
		internal RectangleF ReadRectangle()
		{
			int[] array = this.ReadInt16Array(4);
			// Uses the same reversed order, read as height, width, y, x.
			return new RectangleF((float)array[3], (float)array[2], (float)array[1], (float)array[0]);
		}
		internal Color ReadColor()
		{
			byte red = base.ReadByte();
			byte green = base.ReadByte();
			byte blue = base.ReadByte();
			// The fourth byte is discarded, and the color is fully opaque.
			base.ReadByte();
			return Color.FromArgb((int)red, (int)green, (int)blue);
		}
		internal PointF[] ReadPointArray()
		{
			ushort pointCount = base.ReadUInt16();
			return this.ReadPoints((int)pointCount);
		}
		internal PointF[] ReadPoints(int pointCount)
		{
			PointF[] array = new PointF[pointCount];
			for (int i = 0; i < pointCount; i++)
			{
				array[i].X = (float)base.ReadInt16();
				array[i].Y = (float)base.ReadInt16();
			}
			return array;
		}
		internal PointF[][] ReadPolygons()
		{
			ushort polygonCount = base.ReadUInt16();
			PointF[][] array = new PointF[(int)polygonCount][];
			// All per-polygon point counts come before any points. For example, counts of 3 and 4
			// are followed by 7 points.
			int[] pointCounts = this.ReadInt16Array((int)polygonCount);
			for (int i = 0; i < (int)polygonCount; i++)
			{
				array[i] = this.ReadPoints(pointCounts[i]);
			}
			return array;
		}
	}
}
