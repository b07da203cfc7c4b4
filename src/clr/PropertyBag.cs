using System.Collections;

namespace clr
{
	/// <summary>
	/// Extension values read along with a colour or fill (its alpha and the like), keyed by
	/// ckt.ExtensionKey; a key that was not read gives null.
	/// </summary>
	internal class PropertyBag
	{
		private Hashtable values = new Hashtable();

		internal int Count
		{
			get { return this.values.Count; }
		}

		internal object aecn(ckt.ExtensionKey key)
		{
			return this.values[key];
		}

		internal void SetValue(ckt.ExtensionKey key, object value)
		{
			this.values[key] = value;
		}
	}
}
