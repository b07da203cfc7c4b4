/*
 * Turns the export entries held by a ReportBuilder into nested XML, with one element per entry
 * holding its header and footer sections. WriteXml stores the writer in a field and walks
 * reportBuilder.handlers in order, and every other method writes through that field, so WriteXml
 * must run first. Each entry goes through WriteEntry, then WriteHeaders and WriteFooters, then
 * WriteSection for each section and WriteSegment for each piece. Each of these lower steps is
 * guarded by its own FeatureFlags.atbg check, and all element and attribute names come from
 * FeatureFlags.atbh lookups.
 */
using System;

using System.Collections;
using System.Xml;
using afi;
using Analysis;
using Config2;
using ChartExport2;
using HeaderFooter;
using Markup2;

namespace App.Export.Xml
{
	internal class DocumentXmlWriter
	{
		#region private variables
		/// <summary>
		/// Set by WriteXml and null until then; the private writers all depend on it.
		/// </summary>
		private XmlTextWriter xmlWriter;
		/// <summary>
		/// Only its handlers list is read, and each item is cast to ExportContext.
		/// </summary>
		private ReportBuilder reportBuilder;
		#endregion
		#region Constructors
		public DocumentXmlWriter(ReportBuilder builder)
		{
			reportBuilder = builder;
		}
		#endregion
		#region Methods
		[Flag(true)]
		internal void WriteXml(XmlTextWriter writer)
		{
			xmlWriter = writer;
			// The root is closed after the loop, so an empty handlers list still yields one empty
			// root element.
			writer.WriteStartElement(FeatureFlags.atbh(619278));
			for (int i = 0; i < reportBuilder.handlers.Count; i++)
			{
				// The cast throws InvalidCastException if an item is not an ExportContext.
				ExportContext entry = (ExportContext)reportBuilder.handlers[i];
				WriteEntry(entry);
			}
			writer.WriteEndElement();
		}

		[Flag(true)]
		private void WriteEntry(ExportContext entry)
		{
			// When this flag check returns true, the entry writes nothing at all inside the root.
			if (!FeatureFlags.atbg(23472))
			{
				xmlWriter.WriteStartElement(FeatureFlags.atbh(619322));
				xmlWriter.WriteAttributeString(FeatureFlags.atbh(619360),
								FeatureFlags.atbh(619374),
								null,
								FeatureFlags.atbh(619386) + entry.arau);
				xmlWriter.WriteAttributeString(FeatureFlags.atbh(619416),
								FeatureFlags.atbh(619430),
								null,
								FeatureFlags.atbh(619458) + entry.arau);
				// Written as Position() plus one, so 0 becomes 1.
				xmlWriter.WriteAttributeString(FeatureFlags.atbh(619482),
								FeatureFlags.atbh(619496),
								null,
								FeatureFlags.atbh(619532) + (entry.arar.Position() + 1));

				// Headers come before footers, and this order fixes the child order inside the
				// entry element.
				WriteHeaders(entry);
				WriteFooters(entry);
				xmlWriter.WriteEndElement();
			}
		}

		[Flag(true)]
		private void WriteHeaders(ExportContext entry)
		{
			// Unlike WriteFooters, this method writes only when its flag check returns true.
			if (FeatureFlags.atbg(23476))
			{
				// With arbb present, its items 0 to 2 become three sections of one element, so
				// arbb must hold at least three items or the indexing throws.
				if (entry.arbb != null)
				{
					xmlWriter.WriteStartElement(FeatureFlags.atbh(619540));
					WriteSection(FeatureFlags.atbh(619568), entry.arbb[0]);
					WriteSection(FeatureFlags.atbh(619606), entry.arbb[1]);
					WriteSection(FeatureFlags.atbh(619648), entry.arbb[2]);
					xmlWriter.WriteEndElement();

					xmlWriter.WriteStartElement(FeatureFlags.atbh(619688));
					// When aray is set, the second element gets three sections from araz.
					// Otherwise it gets a single fixed attribute and no children.
					if (entry.aray)
					{
						WriteSection(FeatureFlags.atbh(619726), entry.araz[0]);
						WriteSection(FeatureFlags.atbh(619764), entry.araz[1]);
						WriteSection(FeatureFlags.atbh(619806), entry.araz[2]);
					}
					else
						xmlWriter.WriteAttributeString(FeatureFlags.atbh(619846),
							FeatureFlags.atbh(619860),
							null,
							FeatureFlags.atbh(619878));
					xmlWriter.WriteEndElement();

				}
				else
				{
					// Without arbb, both elements are still written, each with one fixed
					// attribute, so the output keeps the same shape.
					xmlWriter.WriteStartElement(FeatureFlags.atbh(619892));
					xmlWriter.WriteAttributeString(FeatureFlags.atbh(619920),
							FeatureFlags.atbh(619934),
							null,
							FeatureFlags.atbh(619952));
					xmlWriter.WriteEndElement();

					xmlWriter.WriteStartElement(FeatureFlags.atbh(619966));
					xmlWriter.WriteAttributeString(FeatureFlags.atbh(620004),
											FeatureFlags.atbh(620018),
											null,
											FeatureFlags.atbh(620036));
					xmlWriter.WriteEndElement();
				}
			}
		}

		[Flag(true)]
		private void WriteFooters(ExportContext entry)
		{
			// Returns early when the flag check is true, the opposite condition to WriteHeaders.
			if (FeatureFlags.atbg(23480))
			{
				return;
			}

			// Mirrors WriteHeaders: arbc feeds the first element, and arba feeds the second when
			// aray is set.
			if (entry.arbc != null)
			{
				xmlWriter.WriteStartElement(FeatureFlags.atbh(620050));
				WriteSection(FeatureFlags.atbh(620078), entry.arbc[0]);
				WriteSection(FeatureFlags.atbh(620116), entry.arbc[1]);
				WriteSection(FeatureFlags.atbh(620158), entry.arbc[2]);
				xmlWriter.WriteEndElement();

				xmlWriter.WriteStartElement(FeatureFlags.atbh(620198));
				if (entry.aray)
				{
					WriteSection(FeatureFlags.atbh(620236), entry.arba[0]);
					WriteSection(FeatureFlags.atbh(620274), entry.arba[1]);
					WriteSection(FeatureFlags.atbh(620316), entry.arba[2]);
				}
				else
					xmlWriter.WriteAttributeString(FeatureFlags.atbh(620356),
						FeatureFlags.atbh(620370),
						null,
						FeatureFlags.atbh(620388));
				xmlWriter.WriteEndElement();
			}
			else
			{
				xmlWriter.WriteStartElement(FeatureFlags.atbh(620402));
				xmlWriter.WriteAttributeString(FeatureFlags.atbh(620430),
										FeatureFlags.atbh(620444),
										null,
										FeatureFlags.atbh(620462));
				xmlWriter.WriteEndElement();

				xmlWriter.WriteStartElement(FeatureFlags.atbh(620476));
				xmlWriter.WriteAttributeString(FeatureFlags.atbh(620514),
											FeatureFlags.atbh(620528),
											null,
											FeatureFlags.atbh(620546));
				xmlWriter.WriteEndElement();
			}
		}

		[Flag(true)]
		private void WriteSection(string elementName, ArrayList segments)
		{
			if (FeatureFlags.atbg(23484))
			{
				return;
			}

			// A null or empty list writes nothing, not even the named section element.
			if (segments != null && segments.Count != 0)
			{
				xmlWriter.WriteStartElement(elementName);
				xmlWriter.WriteStartElement(FeatureFlags.atbh(620560));

				for (int i = 0; i < segments.Count; i++)
				{
					HeaderFooterSegment segment = (HeaderFooterSegment)segments[i];
					// A FileName segment directly after a FilePath segment is skipped. For
					// example, [Text, FilePath, FileName] writes only Text and FilePath, while a
					// FileName at index 0 is always written.
					if ((i != 0) && (segment.Kind() == RunKind.FileName))
					{
						HeaderFooterSegment previous = (HeaderFooterSegment)segments[i-1];
						if (previous.Kind() == RunKind.FilePath) continue;
					}

					WriteSegment(segment);

				}
				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndElement();
			}

		}

		[Flag(true)]
		private void WriteSegment(HeaderFooterSegment segment)
		{
			// Segments are written only when this flag check returns true. The element opened here
			// is closed by the last call in the method.
			if (FeatureFlags.atbg(23488))
			{
				xmlWriter.WriteStartElement(FeatureFlags.atbh(620576));


				// With no format, a fixed fallback value is written; otherwise a prefix plus the
				// format's source index.
				xmlWriter.WriteAttributeString(FeatureFlags.atbh(620598),
				FeatureFlags.atbh(620610),
				null,
				segment.Format() == null ? FeatureFlags.atbh(620640) :
				FeatureFlags.atbh(620634) + segment.Format().GetSourceIndex());
				switch (segment.Kind())
				{
					case RunKind.Text:
						string text = segment.Text();

						// Split gives one more piece than there are line feeds, so "a\nb" gives
						// two pieces.
						string[] lines = text.Split('\n');
						if (lines.Length == 1)  // if there is no line feed in text
							xmlWriter.WriteString(segment.Text());

                        else
                        {
							// The first line closes the segment element and its parent, and each
							// later line opens a new parent and child pair. The last pair stays
							// open: its child is closed at the end of this method and its parent
							// by WriteSection's first closing call, so later segments of the
							// section nest inside it.
							xmlWriter.WriteString(lines[0]);
							xmlWriter.WriteEndElement();
							xmlWriter.WriteEndElement();

							for (int li = 1; li < lines.Length; li++)
							{
								xmlWriter.WriteStartElement(FeatureFlags.atbh(620648));
								xmlWriter.WriteStartElement(FeatureFlags.atbh(620664));
								xmlWriter.WriteAttributeString(FeatureFlags.atbh(620686),
													FeatureFlags.atbh(620698),
													null,
													segment.Format() == null ? FeatureFlags.atbh(620728) :
													FeatureFlags.atbh(620722) + segment.Format().GetSourceIndex());
								xmlWriter.WriteString(lines[li]);

								if (li < (lines.Length - 1))
								{
									xmlWriter.WriteEndElement();
									xmlWriter.WriteEndElement();
								}
							}
						}
						break;

					case RunKind.PageNumber:
						// Page number, page count and sheet name are each written as a fixed atbh
						// string, not a value computed here.
						xmlWriter.WriteStartElement(FeatureFlags.atbh(620736));
						xmlWriter.WriteString(FeatureFlags.atbh(620772));
						xmlWriter.WriteEndElement();
						break;

					case RunKind.PageCount:
						xmlWriter.WriteStartElement(FeatureFlags.atbh(620778));
						xmlWriter.WriteString(FeatureFlags.atbh(620812));
						xmlWriter.WriteEndElement();
						break;

					case RunKind.Date:
						// Date and Time read the local clock at write time, so repeated exports
						// differ. The date is formatted twice with separate format strings, once
						// into an attribute and once as text.
						DateTime date = DateTime.Now;

						xmlWriter.WriteStartElement(FeatureFlags.atbh(620820));
						xmlWriter.WriteAttributeString(FeatureFlags.atbh(620842),
												FeatureFlags.atbh(620856),
												null,
												date.ToString(FeatureFlags.atbh(620880)));
						xmlWriter.WriteString(date.ToString(FeatureFlags.atbh(620904)));
						xmlWriter.WriteEndElement();
						break;

					case RunKind.Time:
						DateTime time = DateTime.Now;
						xmlWriter.WriteStartElement(FeatureFlags.atbh(620922));
						xmlWriter.WriteString(time.ToString(FeatureFlags.atbh(620944)));
						xmlWriter.WriteEndElement();
						break;

					case RunKind.SheetName:
						xmlWriter.WriteStartElement(FeatureFlags.atbh(620964));
						xmlWriter.WriteString(FeatureFlags.atbh(620998));
						xmlWriter.WriteEndElement();
						break;

					case RunKind.FileName:
						// Any RunKind not handled here skips the switch, leaving the element with
						// only its style attribute.
						xmlWriter.WriteStartElement(FeatureFlags.atbh(621008));
						xmlWriter.WriteAttributeString(FeatureFlags.atbh(621040),
						FeatureFlags.atbh(621052),
						null,
						FeatureFlags.atbh(621070));
						xmlWriter.WriteString(FeatureFlags.atbh(621110));
						xmlWriter.WriteEndElement();
						break;
						
					case RunKind.FilePath:
						xmlWriter.WriteStartElement(FeatureFlags.atbh(621120));
						xmlWriter.WriteAttributeString(FeatureFlags.atbh(621152),
						FeatureFlags.atbh(621164),
						null,
						FeatureFlags.atbh(621182));
						xmlWriter.WriteString(FeatureFlags.atbh(621194));
						xmlWriter.WriteEndElement();
						break;
				}
				xmlWriter.WriteEndElement();
			}
		}
		#endregion
	}
}
