/*
 * Builds 8×8 PNG tiles for hatch brushes and caches one per combination of hatch style, background
 * color and foreground color. The shared cache is read under a lock. On a miss the lock is taken
 * again and the cache checked once more before building, so concurrent callers asking for one key
 * end up storing a single result.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Threading;
using Imaging10;

namespace PatternCache
{
	internal class HatchBrushCache
	{
		private static readonly byte[] patternTable;

		private static readonly Hashtable cache;

		private static readonly object syncRoot;

		private HatchBrushCache()
		{
		}

		static HatchBrushCache()
		{
			cache = new Hashtable();
			syncRoot = new object();
			patternTable = Resources.ResourceLoader.ReadEmbeddedBytes();
		}

		internal static byte[] GetPatternBytes(HatchBrush brush)
		{
			string key = CreateKey(brush);
			byte[] pattern;
			object readLock;
			Monitor.Enter(readLock = syncRoot);
			try
			{
				pattern = (byte[])cache[key];
			}
			finally
			{
				Monitor.Exit(readLock);
			}
			if (pattern == null)
			{
				object writeLock;
				Monitor.Enter(writeLock = syncRoot);
				try
				{
					pattern = (byte[])cache[key];
					if (pattern == null)
					{
						pattern = CreatePattern(brush);
						cache[key] = pattern;
					}
				}
				finally
				{
					Monitor.Exit(writeLock);
				}
			}
			return pattern;
		}

		private static byte[] CreatePattern(HatchBrush brush)
		{
			byte[] rows = new byte[8];
			// The table holds 8 bytes per hatch style, one per row, starting at style × 8.
			Array.Copy(patternTable, (int)brush.HatchStyle * 8, rows, 0, 8);
			using (ImageData image = new ImageData(8, 8))
			{
				for (int row = 0; row < 8; row++)
				{
					for (int column = 0; column < 8; column++)
					{
						// Bit 7 maps to column 0, so a row byte of 0x80 sets only the leftmost
						// pixel to the foreground color; rows are written bottom up through 7 -
						// row.
						Color color = ((rows[row] & (128 >> column)) > 0) ? brush.ForegroundColor : brush.BackgroundColor;
						image.PutPixel(column, 7 - row, color);
					}
				}
				MemoryStream stream = new MemoryStream();
				image.SaveTo(stream, xa.ImageKind.Png);
				return aqh.StreamHelper.ReadAllBytes(stream, false);
			}
		}

		private static string CreateKey(HatchBrush brush)
		{
			// Colors go into the key as ARGB values, so brushes that differ only in color get
			// separate tiles.
			return String.Format("{0},{1},{2}", brush.HatchStyle, Formatting2.InvariantFormat.FormatIntWide(brush.BackgroundColor.ToArgb()), Formatting2.InvariantFormat.FormatIntWide(brush.ForegroundColor.ToArgb()));
		}
	}
}
