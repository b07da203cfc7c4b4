using System;

namespace ld
{
	/// <summary>
	/// One entry of a zip package: its name, time, sizes and checksum, and where its data lies in
	/// the archive (or, for an entry added in memory, the data itself).
	/// </summary>
	internal class ArchiveEntry
	{
		private string name;

		private DateTime modified;

		/// <summary>
		/// Zip method number: 0 stored, 8 deflated.
		/// </summary>
		internal int Method;

		internal int Flags;

		internal uint Crc;

		internal long CompressedSize;

		internal long Size;

		/// <summary>
		/// Offset of the entry's local header in the archive stream.
		/// </summary>
		internal long HeaderOffset;

		/// <summary>
		/// Uncompressed content of an entry added through an update; null for entries read from
		/// the archive stream.
		/// </summary>
		internal byte[] Data;

		internal ArchiveEntry(string name)
		{
			this.name = name;
			this.modified = DateTime.Now;
			this.Method = 8;
		}

		internal string GetName()
		{
			return this.name;
		}

		/// <summary>
		/// Uncompressed size in bytes.
		/// </summary>
		internal int GetLength()
		{
			return (int)this.Size;
		}

		/// <summary>
		/// A folder entry: its name ends with a slash.
		/// </summary>
		internal bool IsDirectory()
		{
			return this.name.EndsWith("/") || this.name.EndsWith("\\");
		}

		internal bool IsFile()
		{
			return !this.IsDirectory();
		}

		internal void SetModified(DateTime value)
		{
			this.modified = value;
		}

		internal DateTime GetModified()
		{
			return this.modified;
		}

		/// <summary>
		/// The time in MS-DOS form, date in the high 16 bits and time in the low 16 bits, at two
		/// second resolution. Years before 1980 are stored as 1980-01-01.
		/// </summary>
		internal uint GetDosTime()
		{
			DateTime time = this.modified;
			if (time.Year < 1980)
			{
				return (1u << 5 | 1u) << 16;
			}
			uint date = (uint)((time.Year - 1980) << 9 | time.Month << 5 | time.Day);
			uint clock = (uint)(time.Hour << 11 | time.Minute << 5 | time.Second / 2);
			return date << 16 | clock;
		}

		internal void SetDosTime(uint value)
		{
			int second = (int)(value & 31u) * 2;
			int minute = (int)(value >> 5 & 63u);
			int hour = (int)(value >> 11 & 31u);
			int day = (int)(value >> 16 & 31u);
			int month = (int)(value >> 21 & 15u);
			int year = (int)(value >> 25 & 127u) + 1980;
			try
			{
				this.modified = new DateTime(year, month, day, hour, minute, Math.Min(second, 59));
			}
			catch (ArgumentOutOfRangeException)
			{
				// A stamp with a zero day or month, as some writers leave it, reads as the DOS epoch.
				this.modified = new DateTime(1980, 1, 1);
			}
		}
	}
}
