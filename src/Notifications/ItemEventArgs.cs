/*
 * Carries details of an archive item event: an entry, its name, the kind of source, a
 * transferred-byte count and start and end offsets, each set through its own method. Only the
 * completion flag can be read back.
 */
namespace Notifications
{
	using brc;
	using ld;
	using System;

	internal class ItemEventArgs : EventArgs
	{
		private int bytesTransferred;
		private bool complete;
		private ArchiveEntry entry;
		private ItemSource source;
		private string name;
		private long startOffset;
		private long endOffset;

		internal ItemEventArgs()
		{
		}

		internal ItemEventArgs(string entryName, ItemSource operation)
		{
			this.name = entryName;
			this.source = operation;
		}

		public void Ordinal(int value)
		{
			this.bytesTransferred = value;
		}

		public void Format(ArchiveEntry value)
		{
			this.entry = value;
		}

		public bool IsComplete()
		{
			return this.complete;
		}

		public void Source(ItemSource value)
		{
			this.source = value;
		}

		public void Name(string value)
		{
			this.name = value;
		}

		public void StartOffset(long value)
		{
			this.startOffset = value;
		}

		public void EndOffset(long value)
		{
			this.endOffset = value;
		}
	}
}
