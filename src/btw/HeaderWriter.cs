using System.Collections;
using System.Xml;
using App.Data;

namespace btw
{
	/// <summary>
	/// Reads the relationship list of a package part into ConnectionSettings and finds entries in
	/// it by id or by type. A table is keyed by relationship id.
	/// </summary>
	internal static class HeaderWriter
	{
		// The element and attribute names of a relationship list are hidden strings. They are
		// blank in this repository (see Config2.FeatureFlags) and none is supplied here, so no
		// element matches and the lists read empty.
		private static readonly string EntryElement = string.Empty;
		private static readonly string IdAttribute = string.Empty;
		private static readonly string TypeAttribute = string.Empty;
		private static readonly string TargetAttribute = string.Empty;
		private static readonly string ModeAttribute = string.Empty;

		/// <summary>
		/// Reads every relationship, in document order. The reader is left at the end.
		/// </summary>
		internal static ArrayList ReadEntries(XmlTextReader reader)
		{
			ArrayList list = new ArrayList();
			while (reader.Read())
			{
				if (reader.NodeType != XmlNodeType.Element || EntryElement.Length == 0 || reader.LocalName != EntryElement)
				{
					continue;
				}
				list.Add(new ConnectionSettings(reader.GetAttribute(IdAttribute), reader.GetAttribute(TypeAttribute), reader.GetAttribute(TargetAttribute), reader.GetAttribute(ModeAttribute)));
			}
			return list;
		}

		/// <summary>
		/// Reads every relationship into a table keyed by id. An entry without an id is left out;
		/// a later entry with the same id replaces the earlier one.
		/// </summary>
		internal static Hashtable ReadEntryTable(XmlTextReader reader)
		{
			Hashtable table = new Hashtable();
			foreach (ConnectionSettings settings in ReadEntries(reader))
			{
				if (settings.Account != null)
				{
					table[settings.Account] = settings;
				}
			}
			return table;
		}

		/// <summary>
		/// The relationship of the given type with the lowest id, or null. A null table gives null.
		/// </summary>
		internal static ConnectionSettings FindEntryByType(Hashtable table, string type)
		{
			if (table == null)
			{
				return null;
			}
			ArrayList list = FindEntriesByType(table, type);
			return list.Count == 0 ? null : (ConnectionSettings)list[0];
		}

		/// <summary>
		/// The relationship with the given id, or null.
		/// </summary>
		internal static ConnectionSettings FindEntry(Hashtable table, string id)
		{
			return (ConnectionSettings)table[id];
		}

		/// <summary>
		/// The relationship with the given id in a list, or null.
		/// </summary>
		internal static ConnectionSettings FindEntry(IList list, string id)
		{
			foreach (ConnectionSettings settings in list)
			{
				if (settings.Account == id)
				{
					return settings;
				}
			}
			return null;
		}

		/// <summary>
		/// Every relationship of the given type, in id order so that the result does not depend on
		/// the table's hashing.
		/// </summary>
		internal static ArrayList FindEntriesByType(Hashtable table, string type)
		{
			ArrayList list = new ArrayList();
			AddEntriesByType(table, list, type);
			return list;
		}

		/// <summary>
		/// Appends to list every relationship of the given type, in id order.
		/// </summary>
		internal static void AddEntriesByType(Hashtable table, ArrayList list, string type)
		{
			ArrayList ids = new ArrayList(table.Keys);
			ids.Sort(System.StringComparer.Ordinal);
			foreach (string id in ids)
			{
				ConnectionSettings settings = (ConnectionSettings)table[id];
				if (settings.Secret == type)
				{
					list.Add(settings);
				}
			}
		}
	}
}
