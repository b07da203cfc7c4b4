using System;
using System.Globalization;
using System.Xml;

namespace cmw
{
	/// <summary>
	/// Reads the core properties part of a package into the workbook's summary properties. It is
	/// the inverse of Details.DetailXmlWriter: one text element for each property, the dates in
	/// invariant form, the revision as a number.
	/// </summary>
	internal class SettingsLoader
	{
		// hidden strings, blank in this repository (see Config2.FeatureFlags); none is supplied
		// here, so the root element is not recognised and the properties keep their values
		private static readonly string _ROOTELEMENT = string.Empty;
		private static readonly string _ALIAS = string.Empty;
		private static readonly string _TAG = string.Empty;
		private static readonly string _TITLE = string.Empty;
		private static readonly string _VERSION = string.Empty;
		private static readonly string _OWNER = string.Empty;
		private static readonly string _LABEL = string.Empty;
		private static readonly string _MODIFIED = string.Empty;
		private static readonly string _CREATED = string.Empty;
		private static readonly string _EXPIRES = string.Empty;
		private static readonly string _CATEGORY = string.Empty;
		private static readonly string _DESCRIPTION = string.Empty;
		private static readonly string _AUTHOR = string.Empty;
		private static readonly string _REVISION = string.Empty;

		private App.Protocol.HeaderRegistry registry;

		internal SettingsLoader(App.Protocol.HeaderRegistry registry)
		{
			this.registry = registry;
		}

		/// <summary>
		/// Reads the part. An element the writer does not write is skipped, and a value that does
		/// not parse leaves its property as it was.
		/// </summary>
		internal void Read(XmlTextReader reader)
		{
			reader.WhitespaceHandling = WhitespaceHandling.None;
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element || reader.LocalName != _ROOTELEMENT || reader.IsEmptyElement)
			{
				return;
			}
			Metadata3.PropertyBag properties = this.registry.Host.GetDocumentProperties().GetSummary();
			reader.Read();
			while (!reader.EOF && reader.NodeType != XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				string name = reader.LocalName;
				if (name != _ALIAS && name != _TAG && name != _TITLE && name != _VERSION && name != _OWNER && name != _LABEL
					&& name != _MODIFIED && name != _CREATED && name != _EXPIRES && name != _CATEGORY && name != _DESCRIPTION
					&& name != _AUTHOR && name != _REVISION)
				{
					reader.Skip();
					continue;
				}
				// ReadElementString consumes the element, so the loop moves on whatever is stored.
				string value = reader.ReadElementString();
				try
				{
					if (name == _ALIAS)
					{
						properties.SetAlias(value);
					}
					else if (name == _TAG)
					{
						properties.SetTag(value);
					}
					else if (name == _TITLE)
					{
						properties.SetTitle(value);
					}
					else if (name == _VERSION)
					{
						properties.SetVersion(value);
					}
					else if (name == _OWNER)
					{
						properties.SetOwner(value);
					}
					else if (name == _LABEL)
					{
						properties.SetLabel(value);
					}
					else if (name == _MODIFIED)
					{
						properties.SetModifiedDate(ParseDate(value));
					}
					else if (name == _CREATED)
					{
						properties.SetCreatedDate(ParseDate(value));
					}
					else if (name == _EXPIRES)
					{
						properties.SetExpiryDate(ParseDate(value));
					}
					else if (name == _CATEGORY)
					{
						properties.SetCategory(value);
					}
					else if (name == _DESCRIPTION)
					{
						properties.SetDescription(value);
					}
					else if (name == _AUTHOR)
					{
						properties.SetAuthor(value);
					}
					else if (name == _REVISION)
					{
						properties.SetRevision(Converters2.EnumTextMapper.ParseInt(value));
					}
				}
				catch (FormatException)
				{
				}
				catch (OverflowException)
				{
				}
			}
		}

		/// <summary>
		/// The writer gives the dates in universal time with the invariant culture.
		/// </summary>
		private static DateTime ParseDate(string value)
		{
			return DateTime.Parse(value.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
		}
	}
}
