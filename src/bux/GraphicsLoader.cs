using System;
using System.Xml;

namespace bux
{
	/// <summary>
	/// Reads the extended properties part of a package into the workbook's summary properties. It
	/// is the inverse of Summary.SummaryXmlWriter: five text elements, the numeric ones as
	/// integers and the weight in sixtieths.
	/// </summary>
	internal class GraphicsLoader
	{
		// hidden strings, blank in this repository (see Config2.FeatureFlags); none is supplied
		// here, so the root element is not recognised and the properties keep their values
		private static readonly string _ROOTELEMENT = string.Empty;
		private static readonly string _REFERENCE = string.Empty;
		private static readonly string _LEVEL = string.Empty;
		private static readonly string _GROUP = string.Empty;
		private static readonly string _STATUS = string.Empty;
		private static readonly string _COMMENT = string.Empty;
		private static readonly string _SEQUENCE = string.Empty;
		private static readonly string _RANK = string.Empty;
		private static readonly string _HEIGHT = string.Empty;
		private static readonly string _PRIORITY = string.Empty;
		private static readonly string _ORDINAL = string.Empty;
		private static readonly string _WEIGHT = string.Empty;
		private static readonly string _DEPTH = string.Empty;
		private static readonly string _NOTES = string.Empty;

		private App.Protocol.HeaderRegistry registry;

		internal GraphicsLoader(App.Protocol.HeaderRegistry registry)
		{
			this.registry = registry;
		}

		/// <summary>
		/// Reads the part. Elements the writer does not write are skipped, and a number that does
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
				if (name != _REFERENCE && name != _LEVEL && name != _GROUP && name != _STATUS && name != _COMMENT
					&& name != _SEQUENCE && name != _RANK && name != _HEIGHT && name != _PRIORITY && name != _ORDINAL
					&& name != _WEIGHT && name != _DEPTH && name != _NOTES)
				{
					reader.Skip();
					continue;
				}
				string value = reader.ReadElementString();
				try
				{
					if (name == _REFERENCE)
					{
						properties.SetReference(value);
					}
					else if (name == _LEVEL)
					{
						properties.SetLevel(Converters2.EnumTextMapper.ParseInt(value));
					}
					else if (name == _GROUP)
					{
						properties.SetGroup(value);
					}
					else if (name == _STATUS)
					{
						properties.SetStatus(value);
					}
					else if (name == _COMMENT)
					{
						properties.SetComment(value);
					}
					else if (name == _SEQUENCE)
					{
						properties.SetSequence(Converters2.EnumTextMapper.ParseInt(value));
					}
					else if (name == _RANK)
					{
						properties.SetRank(Converters2.EnumTextMapper.ParseInt(value));
					}
					else if (name == _HEIGHT)
					{
						properties.SetHeight(Converters2.EnumTextMapper.ParseInt(value));
					}
					else if (name == _PRIORITY)
					{
						properties.SetPriority(Converters2.EnumTextMapper.ParseInt(value));
					}
					else if (name == _ORDINAL)
					{
						properties.SetOrdinal(Converters2.EnumTextMapper.ParseInt(value));
					}
					else if (name == _WEIGHT)
					{
						// The writer scales the weight by 60: 90 reads back as 1.5.
						properties.SetWeight(Converters2.EnumTextMapper.ParseInt(value) / 60.0);
					}
					else if (name == _DEPTH)
					{
						properties.SetDepth(Converters2.EnumTextMapper.ParseInt(value));
					}
					else if (name == _NOTES)
					{
						properties.SetNotes(value);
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
	}
}
