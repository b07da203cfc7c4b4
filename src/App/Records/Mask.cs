/*
 * Holds a 16-bit bit mask and a label tied to a tree item, with BitCount giving how many bits are
 * set.
 */
namespace App.Records
{
	using Sessions = global::Sessions;
	internal class Mask
	{
		internal ushort Bits;

		internal string Label;

		internal Sessions.TreeItem Source;

		// The readers, writers and the field code use these names for Bits and Label.
		internal ushort ajce { get { return Bits; } set { Bits = value; } }
		internal ushort Value { get { return Bits; } set { Bits = value; } }
		internal string ajcf { get { return Label; } set { Label = value; } }

		internal Mask(Sessions.TreeItem source)
		{
			Source = source;
			Bits = 1;
		}

		internal void CopyFrom(Mask other)
		{
			Label = other.Label;
			Bits = other.Bits;
		}

		/// <summary>
		/// Counts set bits over all 16 positions; 0 and 1 return early, and 0x0005 yields 2.
		/// </summary>
		[global::System.Runtime.CompilerServices.SpecialName]
		internal short BitCount()
		{
			if (Bits == 1)
			{
				return 1;
			}
			if (Bits == 0)
			{
				return 0;
			}
			int count = 0;
			for (int i = 0; i < 16; i++)
			{
				count += Bits >> i & 1;
			}
			return (short)count;
		}
	}
}
