/*
 * Plain holder of three text fields, which start null, and a Hashtable created with an initial
 * capacity of 29.
 */
using System.Collections;

namespace SettingsStore
{
	internal class ConfigValues
	{
		internal string primaryText;
		internal string secondaryText;
		internal string tertiaryText;
		internal Hashtable lookup;
		public ConfigValues()
		{
			lookup=new Hashtable(29);
			return;
		}
	}
}
