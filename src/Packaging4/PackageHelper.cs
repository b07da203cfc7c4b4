/*
 * Writes small XML parts whose root is a Types document carrying fixed Default and ContentType
 * attribute pairs. WriteEmptyPackage writes only that root. WriteSizedPage adds a page-size block
 * and a data relationship inside it before closing the document. The Begin and Write helpers open
 * an element and leave it open, so each caller must issue the matching number of EndElement calls.
 * WriteOverride is the one helper that closes its own element.
 */
using System.Drawing;
using Measurement2;
using Config2;
using Paper;
using XmlOutput;

// ReSharper disable AccessToStaticMemberViaDerivedType

namespace Packaging4;

internal class PackageHelper
{
	/// <summary>
	/// The private constructor prevents instances, so every member is used statically.
	/// </summary>
	private PackageHelper()
	{
	}

	/// <summary>
	/// The order matters: WriteContentTypeDefaults opens the Types root and the final EndDocument closes
	/// it.
	/// </summary>
	public static void WriteSizedPage(ContentStreamWriter xmlFile, SizeF thumbnailSize, bool addDataSet)
	{
		WriteContentTypeDefaults(xmlFile);
		WritePageSize(xmlFile, thumbnailSize);
		WriteDataRelationship(xmlFile, addDataSet);
		xmlFile.EndDocument();
	}

	public static void WriteEmptyPackage(ContentStreamWriter xmlFile)
	{
		WriteContentTypeDefaults(xmlFile);
		xmlFile.EndDocument();
	}

	private static void WriteContentTypeDefaults(ContentStreamWriter xmlFile)
	{
		xmlFile.StartDocument("Types");
		xmlFile.WriteAttribute("xmlns", "http://schemas.openxmlformats.org/package/2006/content-types");
		xmlFile.WriteAttribute("Default", "xml");
		xmlFile.WriteAttribute("ContentType", "application/xml");
		xmlFile.WriteAttribute("Default", "jpeg");
		xmlFile.WriteAttribute("ContentType", "image/jpeg");
		xmlFile.WriteAttribute("Default", "rels");
		xmlFile.WriteAttribute("ContentType", "application/vnd.openxmlformats-package.relationships+xml");
	}

	private static void WritePageSize(ContentStreamWriter xmlFile, SizeF relativeSize)
	{
		if (FeatureFlags.atbg(13940))
		{
			bool flag;
			// flag is true when the width exceeds the height. num is always the converted shorter
			// side and num2 the converted longer side, so 792 by 612 and 612 by 792 give the same
			// pair.
			int num = (flag = relativeSize.Width > relativeSize.Height) ? UnitConverter.PointsToRoundedHundredthsMm(relativeSize.Height) : UnitConverter.PointsToRoundedHundredthsMm(relativeSize.Width);
			int num2 = (flag ? UnitConverter.PointsToRoundedHundredthsMm(relativeSize.Width) : UnitConverter.PointsToRoundedHundredthsMm(relativeSize.Height));
			// The block runs only when the flag is on. It nests Relationship, Type, and then two
			// Relationships elements, each holding one Override.
			BeginRelationship(xmlFile, "Override");
			WriteTypeValue(xmlFile, PaperSizes.FindPaperName(relativeSize));
			BeginRelationships(xmlFile, "ns0:Relationship");
			WriteOverride(xmlFile, "_rels/.rels", num.ToString());
			// Closes the first Relationships element. The two EndElement calls after the second
			// one close Type and then the Override relationship.
			xmlFile.EndElement();
			BeginRelationships(xmlFile, "ns1:Transform");
			WriteOverride(xmlFile, "m:scale/@m:val", num2.ToString());
			xmlFile.EndElement();
			xmlFile.EndElement();
			xmlFile.EndElement();
			BeginRelationship(xmlFile, "Default");
			// The value chosen depends only on the orientation flag.
			WriteTypeValue(xmlFile, flag ? "er789RYL6UW3jeq9AT5fBA" : "en789RYL6UW3jeq9AT5fBA");
			xmlFile.EndElement();
			xmlFile.EndElement();
		}
	}

	private static void WriteDataRelationship(ContentStreamWriter xmlFile, bool addDataSet)
	{
		// AddPage passes true and the document part passes false, which selects the relationship
		// target.
		BeginRelationship(xmlFile, addDataSet ? "ns0:Relationship" : "ns1:Relationship");
		WriteTypeValue(xmlFile, "Content-Types");
		xmlFile.EndElement();
		xmlFile.EndElement();
	}

	private static void BeginRelationship(ContentStreamWriter xmlFile, string propertyName)
	{
		xmlFile.StartElement("Relationship");
		xmlFile.WriteAttribute("Target", propertyName);
	}

	private static void WriteTypeValue(ContentStreamWriter xmlFile, string propertyName)
	{
		xmlFile.StartElement("Type");
		xmlFile.WriteAttribute("Value", propertyName);
	}

	private static void BeginRelationships(ContentStreamWriter xmlFile, string propertyName)
	{
		xmlFile.StartElement("Relationships");
		xmlFile.WriteAttribute("xmlns", propertyName);
	}

	private static void WriteOverride(ContentStreamWriter xmlFile, string propertyName, string propertyValue)
	{
		xmlFile.StartElement("Override");
		xmlFile.WriteAttribute("PartName", propertyName);
		xmlFile.WriteText(propertyValue);
		xmlFile.EndElement();
	}
}
// ReSharper restore AccessToStaticMemberViaDerivedType
