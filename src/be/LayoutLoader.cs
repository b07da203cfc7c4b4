using System;
using System.Globalization;
using System.Xml;

namespace be
{
	/// <summary>
	/// Reads the custom document properties part of a package into the workbook's custom
	/// properties. It is the inverse of Fields.FieldListWriter: one property element with its name
	/// and, for a linked property, the name of its source, holding one value element whose name
	/// gives the value's type.
	/// </summary>
	internal class LayoutLoader
	{
		// hidden strings, blank in this repository (see Config2.FeatureFlags); none is supplied
		// here, so the root element is not recognised and no property is added
		private static readonly string _ROOTELEMENT = string.Empty;
		private static readonly string _PROPERTYELEMENT = string.Empty;
		private static readonly string _NAMEATTRIBUTE = string.Empty;
		private static readonly string _LINKATTRIBUTE = string.Empty;
		private static readonly string _BOOLEANTYPE = string.Empty;
		private static readonly string _DATETYPE = string.Empty;
		private static readonly string _DOUBLETYPE = string.Empty;
		private static readonly string _INTEGERTYPE = string.Empty;
		private static readonly string _TRUEVALUE = string.Empty;

		private App.Protocol.HeaderRegistry registry;

		internal LayoutLoader(App.Protocol.HeaderRegistry registry)
		{
			this.registry = registry;
		}

		internal void ReadCustomProperties(XmlTextReader reader)
		{
			reader.WhitespaceHandling = WhitespaceHandling.None;
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element || reader.LocalName != _ROOTELEMENT || reader.IsEmptyElement)
			{
				return;
			}
			Binding.ParameterSet properties = this.registry.Host.GetDocumentProperties().GetCustomProperties();
			reader.Read();
			while (!reader.EOF && reader.NodeType != XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType == XmlNodeType.Element && reader.LocalName == _PROPERTYELEMENT)
				{
					this.ReadProperty(reader, properties);
				}
				else
				{
					reader.Skip();
				}
			}
		}

		/// <summary>
		/// Reads one property element. A property without a name or without a value element is
		/// left out; a value that does not parse as its type is kept as text.
		/// </summary>
		private void ReadProperty(XmlTextReader reader, Binding.ParameterSet properties)
		{
			string name = reader.GetAttribute(_NAMEATTRIBUTE);
			string link = reader.GetAttribute(_LINKATTRIBUTE);
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			while (!reader.EOF && reader.NodeType != XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				string type = reader.LocalName;
				string value = Converters2.EnumTextMapper.DecodeName(reader.ReadElementString());
				if (name == null || name.Length == 0)
				{
					continue;
				}
				object typed = value;
				try
				{
					if (type == _BOOLEANTYPE)
					{
						typed = value == _TRUEVALUE;
					}
					else if (type == _DATETYPE)
					{
						typed = DateTime.Parse(value.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
					}
					else if (type == _DOUBLETYPE)
					{
						typed = Converters2.EnumTextMapper.ParseDouble(value);
					}
					else if (type == _INTEGERTYPE)
					{
						typed = Converters2.EnumTextMapper.ParseInt(value);
					}
				}
				catch (FormatException)
				{
					typed = value;
				}
				catch (OverflowException)
				{
					typed = value;
				}
				// A linked property is created from its source first and then given the value, as
				// the other property readers do.
				if (link != null && link.Length > 0)
				{
					properties.SetMappedValue(name, link).SetValue(typed);
				}
				else if (typed is bool)
				{
					properties.SetFlag(name, (bool)typed);
				}
				else if (typed is DateTime)
				{
					properties.SetDate(name, (DateTime)typed);
				}
				else if (typed is double)
				{
					properties.SetDecimal(name, (double)typed);
				}
				else if (typed is int)
				{
					properties.SetInteger(name, (int)typed);
				}
				else
				{
					properties.SetText(name, value);
				}
			}
			reader.Read();
		}
	}
}
