using System.Xml;

namespace XmlImport
{
	/// <summary>
	/// Reads a part of named options (the part XmlItemExport.ItemWriter writes) into the
	/// workbook's option collection: each item element gives an option's name and value. A part
	/// whose root is not the item list is declined, and the caller reads it as a page document
	/// instead.
	/// </summary>
	internal class ReportReader
	{
		// hidden strings, blank in this repository (see Config2.FeatureFlags); none is supplied
		// here, so every part is declined at its root element
		private static readonly string _ROOTELEMENT = string.Empty;
		private static readonly string _ITEMELEMENT = string.Empty;
		private static readonly string _NAMEATTRIBUTE = string.Empty;

		private App.Protocol.HeaderRegistry registry;

		internal ReportReader(App.Protocol.HeaderRegistry registry)
		{
			this.registry = registry;
		}

		/// <summary>
		/// Reads one part; partCount is the number of option parts the workbook lists. With more
		/// than one part an option read earlier keeps its position and takes the later value.
		/// Returns false when the root is not the item list.
		/// </summary>
		internal bool ReadElement(XmlTextReader reader, int partCount)
		{
			reader.WhitespaceHandling = WhitespaceHandling.Significant;
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element || reader.LocalName != _ROOTELEMENT)
			{
				return false;
			}
			OptionCollections.OptionCollection options = this.registry.Host.GetCustomOptions();
			if (partCount <= 1)
			{
				// The only part holds every option, so it replaces what the collection had.
				options.Clear();
			}
			if (reader.IsEmptyElement)
			{
				return true;
			}
			reader.Read();
			while (!reader.EOF && reader.NodeType != XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType == XmlNodeType.Element && reader.LocalName == _ITEMELEMENT)
				{
					string name = reader.GetAttribute(_NAMEATTRIBUTE);
					string value = "";
					if (reader.IsEmptyElement)
					{
						reader.Skip();
					}
					else
					{
						value = reader.ReadElementString();
					}
					if (name != null)
					{
						options.AddOrUpdate(name, Converters2.EnumTextMapper.DecodeName(value));
					}
					continue;
				}
				reader.Skip();
			}
			return true;
		}
	}
}
