using System.Collections;

namespace clr
{
	/// <summary>
	/// Extension values read along with a colour, line or fill (its alpha, cap style and the
	/// like), one entry per ckt.ExtensionKey; a key that was not set gives null.
	/// </summary>
	internal class PropertyBag
	{
		private Hashtable entries = new Hashtable();

		internal int Count
		{
			get { return this.entries.Count; }
		}

		/// <summary>
		/// The entry of the key, or null.
		/// </summary>
		internal PropertyEntry GetEntry(ckt.ExtensionKey key)
		{
			return (PropertyEntry)this.entries[key];
		}

		/// <summary>
		/// The value of the key, or null.
		/// </summary>
		internal object GetValue(ckt.ExtensionKey key)
		{
			PropertyEntry entry = this.GetEntry(key);
			return entry == null ? null : entry.Value;
		}

		/// <summary>
		/// Sets the value of the key; an existing entry is updated in place.
		/// </summary>
		internal void SetValue(ckt.ExtensionKey key, object value)
		{
			PropertyEntry entry = this.GetEntry(key);
			if (entry == null)
			{
				this.entries[key] = new PropertyEntry(key, value);
			}
			else
			{
				entry.Value = value;
			}
		}

		/// <summary>
		/// Takes over the entries of source as copies, replacing those of the same keys.
		/// </summary>
		internal void CopyFrom(PropertyBag source)
		{
			foreach (PropertyEntry entry in source.entries.Values)
			{
				this.SetValue(entry.Key, entry.Value);
			}
		}

		// The readers and writers call the methods above by other names as well; each one below
		// only forwards.

		internal object Get(ckt.ExtensionKey key) { return this.GetValue(key); }

		internal PropertyEntry Find(ckt.ExtensionKey key) { return this.GetEntry(key); }

		internal void Add(ckt.ExtensionKey key, object value) { this.SetValue(key, value); }
	}
}
