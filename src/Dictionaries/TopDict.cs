/*
 * Wraps the key-to-operand-list table built by DictParser; CharStrings returns the list stored
 * under key 1230, or null when that key is absent.
 */
using System.Collections;

namespace Dictionaries
{
	internal class TopDict
	{
		private readonly Hashtable entries;

		internal TopDict(Hashtable entries)
		{
			this.entries = entries;
		}

		internal ArrayList CharStrings()
		{
			return (ArrayList)this.entries[1230];
		}
	}
}
