/*
 * Holds one sheet's settings, its encoded blocks and a link to its source document, with bit-mask
 * helpers over the Options and Flags words.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace App.Data.Sheets
{
	internal class SheetState
	{
		internal short Index;

		internal string Title;

		internal string Author;

		internal string Tag;

		internal short Kind;

		internal ushort Options;

		internal ushort Flags;

		internal string Caption;

		internal string TableStyle;

		internal string Suffix;

		internal Designer.ProjectDocument SourceRange;

		/// <summary>
		/// List of byte arrays; CopyFrom copies each array rather than sharing it.
		/// </summary>
		internal ArrayList Blocks;

		// The designer and the readers use these names for Tag and TableStyle.
		internal string ajco { get { return Tag; } set { Tag = value; } }
		internal string ajct { get { return TableStyle; } set { TableStyle = value; } }

		internal SheetState(Designer.ProjectDocument source)
		{
			SourceRange = source;
			Options = 512;
			Flags = 79;
			Index = 0;
			Kind = 0;
		}

		/// <summary>
		/// Copies every setting except SourceRange, and does nothing when the flag check returns
		/// true. If the other sheet has no blocks, this sheet keeps its own Blocks list.
		/// </summary>
		internal void CopyFrom(SheetState other)
		{
			if (Config2.FeatureFlags.atbg(17160))
			{
				return;
			}
			Index = other.Index;
			Title = other.Title;
			Author = other.Author;
			Tag = other.Tag;
			Kind = other.Kind;
			Options = other.Options;
			Flags = other.Flags;
			Caption = other.Caption;
			TableStyle = other.TableStyle;
			Suffix = other.Suffix;
			if (other.Blocks == null || other.Blocks.Count <= 0)
			{
				return;
			}
			Blocks = new ArrayList();
			byte[] copy = null;
			{
				foreach (byte[] item in other.Blocks)
				{
					copy = new byte[item.Length];
					Array.Copy(item, copy, copy.Length);
					Blocks.Add(copy);
				}
				return;
			}
		}

		/// <summary>
		/// bit is a mask, not a position. Clearing before the OR means repeated calls give the same
		/// result, so SetFlag(false, 4) turns Flags 79 into 75.
		/// </summary>
		internal void SetFlag(bool value, int bit)
		{
			Flags &= (ushort)~bit;
			Flags |= (ushort)(value ? bit : 0);
		}

		internal bool HasFlag(int bit)
		{
			return ((uint)Flags & (uint)bit) != 0;
		}

		internal void SetOption(bool value, int bit)
		{
			Options &= (ushort)~bit;
			Options |= (ushort)(value ? bit : 0);
		}

		internal bool HasOption(int bit)
		{
			return ((uint)Options & (uint)bit) != 0;
		}
	}
}
