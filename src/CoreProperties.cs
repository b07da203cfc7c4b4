using Config2;
using System;
using XmlOutput;

/// <summary>
/// Writes a core-properties XML document through a ContentStreamWriter, but only when
/// FeatureFlags.atbg(13868) is true. The root carries five fixed attribute pairs, followed by one
/// element per property in a fixed order. Revision and the creation date are written
/// unconditionally, and the other strings go through WriteElementIfPresent. The modified and
/// last-printed dates go through WriteOptionalDate.
/// </summary>
internal class CoreProperties
{
	/// <summary>
	/// The constructor is private because the class offers only static methods.
	/// </summary>
	private CoreProperties()
	{
	}

	public static void WriteCoreProperties(ContentStreamWriter writer, string title, string subject, string creator, string keywords, string description, string lastModifiedBy, string revision, DateTime created, DateTime modified, DateTime lastPrinted, string category)
	{
		if (FeatureFlags.atbg(13868))
		{
			writer.StartDocument(FeatureFlags.atbh(284342));
			writer.WriteAttribute(FeatureFlags.atbh(284380), FeatureFlags.atbh(284400));
			writer.WriteAttribute(FeatureFlags.atbh(284546), FeatureFlags.atbh(284566));
			writer.WriteAttribute(FeatureFlags.atbh(284634), FeatureFlags.atbh(284664));
			writer.WriteAttribute(FeatureFlags.atbh(284718), FeatureFlags.atbh(284750));
			writer.WriteAttribute(FeatureFlags.atbh(284810), FeatureFlags.atbh(284832));
			writer.WriteElementIfPresent(FeatureFlags.atbh(284918), title);
			writer.WriteElementIfPresent(FeatureFlags.atbh(284938), subject);
			writer.WriteElementIfPresent(FeatureFlags.atbh(284962), creator);
			writer.WriteElementIfPresent(FeatureFlags.atbh(284986), keywords);
			writer.WriteElementIfPresent(FeatureFlags.atbh(285012), description);
			writer.WriteElementIfPresent(FeatureFlags.atbh(285044), lastModifiedBy);
			writer.WriteElement(FeatureFlags.atbh(285082), revision);
			writer.WriteDateElement(FeatureFlags.atbh(285108), created);
			CoreProperties.WriteOptionalDate(writer, FeatureFlags.atbh(285140), modified);
			CoreProperties.WriteOptionalDate(writer, FeatureFlags.atbh(285158), lastPrinted);
			writer.WriteElementIfPresent(FeatureFlags.atbh(285178), category);
			writer.EndDocument();
		}
	}

	private static void WriteOptionalDate(ContentStreamWriter writer, string name, DateTime value)
	{
		// Year 1 is the year of default(DateTime) and DateTime.MinValue, so an unset date writes
		// no element, while any date from year 2 on is written.
		if (value.Year > 1)
		{
			// The element name is a fixed prefix joined to the name passed in.
			writer.StartElement(FeatureFlags.atbh(285204) + name);
			writer.WriteAttribute(FeatureFlags.atbh(285224), FeatureFlags.atbh(285244));
			writer.WriteText(Formatting2.InvariantFormat.FormatDate(value));
			writer.EndElement();
		}
	}
}
