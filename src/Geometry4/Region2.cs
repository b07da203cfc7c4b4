/*
 * A value type holding four integers, read from an Extent or given directly. It is ordered by its
 * starting line and column and can be printed as a short text.
 */
using System;
using Geometry3;

namespace Geometry4
{
	internal struct Region2 : IComparable
	{
		/// <summary>
		/// Orders by Line, then Column, and ignores Width and Height, so two regions that start at
		/// the same cell compare as equal. An argument that is not a boxed Region2 makes the cast
		/// throw.
		/// </summary>
		public int CompareTo(object other)
		{
			Region2 region = (Region2)other;
			if (this.Line > region.Line)
			{
				return 1;
			}
			if (this.Line < region.Line)
			{
				return -1;
			}
			if (this.Column > region.Column)
			{
				return 1;
			}
			if (this.Column < region.Column)
			{
				return -1;
			}
			return 0;
		}

		public Region2(Extent extent)
		{
			this.Line = extent.RowStart;
			this.Column = extent.ColumnStart;
			this.Width = extent.RowEnd;
			this.Height = extent.ColumnEnd;
		}

		public Region2(int line, int column, int width, int height)
		{
			this.Line = line;
			this.Column = column;
			this.Width = width;
			this.Height = height;
		}

		public override string ToString()
		{
			// Prints line and column, then a space, then width and height, with each pair joined
			// by a fixed separator.
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			stringBuilder.Append(this.Line);
			stringBuilder.Append(Config2.FeatureFlags.atbh(388694));
			stringBuilder.Append(this.Column);
			stringBuilder.Append(' ');
			stringBuilder.Append(this.Width);
			stringBuilder.Append(Config2.FeatureFlags.atbh(388700));
			stringBuilder.Append(this.Height);
			return stringBuilder.ToString();
		}

		public int Line;

		public int Column;

		public int Width;

		public int Height;

		/// <summary>
		/// The last column (the Height field, which the Extent constructor fills with ColumnEnd).
		/// </summary>
		internal int EndColumn
		{
			get { return this.Height; }
		}
	}
}
