/*
 * Writes a shared string table as an XML document, but only if a feature check passes. WriteXml
 * emits a root element with count attributes, then one element per base string. It sends null
 * entries, composite entries and plain entries to different writers. Every piece of text ends in
 * WriteCharacter, which encodes it and may mark it with an extra attribute. When the environment
 * carries a rules object, that object's counts replace the table's, and its added strings follow
 * the base ones.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;
namespace XmlExport
{
	using p = Config2.FeatureFlags;

	/// <summary>
	/// Create XML reports
	/// </summary>
	internal class SignatureXmlExporter
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="pEnv">The environment of the program</param>
		internal SignatureXmlExporter(Web.Build.SiteBuilder pEnv)
		{
			Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
			m_brand = pEnv.project;
			m_env = pEnv;
		}

		[Markup2.Flag(true)]
		internal void WriteXml(XmlTextWriter xt)
		{
			// When this check fails nothing is written at all, not even the document start.
			if (p.atbg(24152))
			{
				xt.WriteStartDocument(true);
				xt.WriteStartElement(p.atbh(667974));

				if (Converters2.EnumTextMapper.IsEnabled)
				{
					xt.WriteAttributeString(p.atbh(667984), Converters2.EnumTextMapper.HeaderTemplate);
				}
				else
				{
					xt.WriteAttributeString(p.atbh(667998), Converters2.EnumTextMapper.FooterTemplate);
				}

				Streams3.CellSink rg = m_brand.Worksheets().SharedStringTable;
				uj.CellVisitor ts = m_env.rules;
				// Both counts come from the rules object when present, otherwise from the table;
				// the second adds the added strings, so 10 base plus 3 added writes 13.
				xt.WriteAttributeString(p.atbh(668012), Converters2.EnumTextMapper.FormatUInt(ts == null ? rg.GetHeader() : ts.stringReferenceCount));
				xt.WriteAttributeString(p.atbh(668026), Converters2.EnumTextMapper.FormatInt(ts == null ? rg.GetCount() : ts.baseStringCount + ts.addedStrings.Count));
				// Only base entries are read from the table; added strings are written after the
				// loop.
				int iPoints = (ts == null) ? rg.GetCount() : (ts.baseStringCount);

				for (int iCount = 0; iCount < (iPoints); iCount++)
				{
					Tokens2.ScopedName point = rg.uau[iCount];
					xt.WriteStartElement(p.atbh(668052));
					// A null entry still gets an element with fixed text, so every index yields
					// exactly one element.
					if (point == null)
					{
						WriteCharacter(xt, p.atbh(668060));
					}
					else if (point.IsComposite() == true)
					{
						// The cast assumes composite entries are SegmentMap instances; any other
						// type throws InvalidCastException.
						WriteCodedPoint(xt, (Segments.SegmentMap)point);
					}
					else
					{
						WritePoint(xt, point);
					}
					xt.WriteEndElement();
				}

				if (ts != null)
				{
					foreach (string elements in ts.addedStrings)
					{
						xt.WriteStartElement(p.atbh(668066));
						WriteCharacter(xt, elements);
						xt.WriteEndElement();
					}
				}

				xt.WriteEndElement();
				xt.WriteEndDocument();
				xt.Flush();
			}
		}

		/// <summary>
		/// Write the normal character of a normal point
		/// </summary>
		/// <param name="xt"></param>
		/// <param name="sp"></param>
		private void WritePoint(System.Xml.XmlTextWriter xt, Tokens2.ScopedName sp)
		{
			WriteCharacter(xt, sp.Name);
		}

		/// <summary>
		/// Write a character element holding the given text
		/// </summary>
		/// <param name="xt"></param>
		/// <param name="sp"></param>
		[Markup2.Flag(true)]
		private void WriteCharacter(System.Xml.XmlTextWriter xt, string sp)
		{
			string s = Converters2.EnumTextMapper.EncodeName(sp);

			xt.WriteStartElement(p.atbh(668074));

			// Text flagged by HasLineBreakEdge gets an extra attribute with a null namespace
			// before its content.
			if (Converters2.EnumTextMapper.HasLineBreakEdge(s))
			{
				xt.WriteAttributeString(p.atbh(668080), null,
				 p.atbh(668102));
			}

			xt.WriteString(s);
			xt.WriteEndElement();
		}

		/// <summary>
		/// Write a point with more than one Coding
		/// </summary>
		/// <param name="xt"></param>
		/// <param name="sp"></param>
		[Markup2.Flag(true)]
		private void WriteCodedPoint(System.Xml.XmlTextWriter xt, Segments.SegmentMap sp)
		{
			// If this check fails, nothing is written, and the element opened by the caller stays
			// empty.
			if (p.atbg(24156))
			{
				// An entry without run data is written like a plain point.
				if (sp.RunData.Length == 0)
				{
					WriteCharacter(xt, sp.Name);
					return;
				}
				// SplitRuns breaks the text into pieces, and each piece becomes its own element
				// holding optional style properties followed by its text.
				ArrayList coders = aya.EntryItem.SplitRuns(sp, null, m_brand);

				for (int jCount = (0); jCount < (coders.Count); jCount++)
				{
					aya.EntryItem coder = (aya.EntryItem)(coders[jCount]);
					xt.WriteStartElement(p.atbh(668122));

					// Style properties are written only for pieces that carry them.
					if (coder.pqh != null)
					{
						xt.WriteStartElement(p.atbh(668128));
						Export11.DocumentXmlWriter.WriteStyleProperties(coder.pqh, xt,
						 p.atbh(668138));
						xt.WriteEndElement();
					}

					WriteCharacter(xt, coder.pqg);
					xt.WriteEndElement();
				}
			}
		} // End of WriteCodedPoint

		/// <summary>
		/// Brand
		/// </summary>
		private Metadata7.Workbook2 m_brand;

		/// <summary>The environment of the program</summary>
		private Web.Build.SiteBuilder m_env;
	}
}
