/*
 * Writes one sheet of a report export as an XML document through a caller-supplied XmlTextWriter.
 * The constructor takes the workbook, the sheet and the first window's page setup from the
 * exporter, and every writer method reads these fields. WriteDocument opens the root element and
 * then calls the section writers in a fixed order: properties, sheet view, raw table markup,
 * margins, page setup (which also writes headers and footers), and then optional reference
 * elements. Most section writers first test a FeatureFlags switch and may write nothing. Element
 * and attribute names come from FeatureFlags.GetText lookups rather than literals.
 */
using System;
using System.Xml;

namespace App.Export3
{
	internal class SheetWriter
	{
		private Metadata7.Workbook2 workbook;
		private global::Spreadsheet3.Sheet sheet;
		private global::Reporting.Export.ReportExporter exporter;
		/// <summary>
		/// Taken once in the constructor from window 0 and shared by WriteMargins, WritePageSetup
		/// and WriteProperties, so all three describe the same page setup.
		/// </summary>
		private App.Printing.PageSetup pageSetup;

		internal SheetWriter(global::Reporting.Export.ReportExporter reportExporter)
		{
			Runtime3.Bootstrap.Initialize();
			this.exporter=reportExporter;
			this.workbook=reportExporter.Workbook;
			this.sheet=reportExporter.Sheet;
			// Only the first window's page setup is captured.
			this.pageSetup=this.sheet.Windows().GetAt(0).GetPageSetup();
		}

		[Markup2.Flag(true)]
		internal void WriteDocument(XmlTextWriter writer)
		{
			// When this check fails the method writes nothing at all, not even the XML
			// declaration, and does not flush the writer.
			if (Config2.FeatureFlags.IsSet(23892)) 
			{
				// The true argument makes the declaration carry standalone="yes".
				writer.WriteStartDocument(true);

				writer.WriteStartElement(Config2.FeatureFlags.GetText(650254));

				// Exactly one of two attributes is written, and the mapper's IsEnabled state picks
				// both its name and its value.
				if (Converters2.EnumTextMapper.IsEnabled) 
				{
					writer.WriteAttributeString(Config2.FeatureFlags.GetText(650278),Converters2.EnumTextMapper.HeaderTemplate);
				} 
				else 
				{
					writer.WriteAttributeString(Config2.FeatureFlags.GetText(650292),Converters2.EnumTextMapper.FooterTemplate);
				}

				// Uses the prefix, local name, namespace, value overload with a null namespace, so
				// the attribute is emitted with a prefix.
				writer.WriteAttributeString(Config2.FeatureFlags.GetText(650306),Config2.FeatureFlags.GetText(650320),null,Config2.FeatureFlags.GetText(650326));

				// Child elements appear in the output in the order of these calls, so reordering
				// them changes the document's element order.
				this.WriteProperties(writer);

				this.WriteSheetView(writer);

				this.WriteRawTables(writer);

				this.WriteMargins(writer);

				this.WritePageSetup(writer);

				// Each of the three reference elements below is written only when its value is
				// non-null; an empty string would still produce an element.
				if (this.exporter.Background.Path!=null) 
				{
					writer.WriteStartElement(Config2.FeatureFlags.GetText(650464));
					writer.WriteAttributeString(Config2.FeatureFlags.GetText(650482),null,this.exporter.Background.Path);
					writer.WriteEndElement();
				}
				
				if (this.exporter.ChartStore.Reference!=null) 
				{
					writer.WriteStartElement(Config2.FeatureFlags.GetText(650494));
					writer.WriteAttributeString(Config2.FeatureFlags.GetText(650524),null,this.exporter.ChartStore.Reference);
					writer.WriteEndElement();
				}					
				
				if (this.exporter.ImagePart!=null) 
				{
					writer.WriteStartElement(Config2.FeatureFlags.GetText(650536));
					writer.WriteAttributeString(Config2.FeatureFlags.GetText(650554),null,this.exporter.ImagePart);
					writer.WriteEndElement();
				}			

				writer.WriteEndElement();

				// WriteEndDocument closes any elements still open. Flush pushes buffered output
				// without closing the writer, which stays owned by the caller.
				writer.WriteEndDocument();
				writer.Flush();
			}
		}

		[Markup2.Flag(true)]
		private void WriteRawTables(XmlTextWriter writer)
		{
			// WriteRaw inserts the string without escaping, so it must already be well-formed
			// markup for this position; a null tables object or null RawXml writes nothing.
			if (this.sheet.tables!=null && this.sheet.tables.RawXml!=null) 
			{
				writer.WriteRaw(this.sheet.tables.RawXml);
			}
		}
		
		[Markup2.Flag(true)]
		private void WriteMargins(XmlTextWriter writer)
		{
			// The test is reversed from WriteDocument's: a set flag suppresses the margins
			// element.
			if (Config2.FeatureFlags.IsSet(23896)) return;
			App.Printing.PageSetup setup=this.pageSetup;

			writer.WriteStartElement(Config2.FeatureFlags.GetText(650566));
			// Six margins in inches, in the order left, right, top, bottom, header, footer, each
			// passed through FormatDouble.
			writer.WriteAttributeString(Config2.FeatureFlags.GetText(650592), Converters2.EnumTextMapper.FormatDouble(setup.GetLeftMarginInches()));
			writer.WriteAttributeString(Config2.FeatureFlags.GetText(650604), Converters2.EnumTextMapper.FormatDouble(setup.GetRightMarginInches()));
			writer.WriteAttributeString(Config2.FeatureFlags.GetText(650618), Converters2.EnumTextMapper.FormatDouble(setup.GetTopMarginInches()));
			writer.WriteAttributeString(Config2.FeatureFlags.GetText(650628), Converters2.EnumTextMapper.FormatDouble(setup.GetBottomMarginInches()));
			writer.WriteAttributeString(Config2.FeatureFlags.GetText(650644), Converters2.EnumTextMapper.FormatDouble(setup.GetHeaderMarginInches()));
			writer.WriteAttributeString(Config2.FeatureFlags.GetText(650660), Converters2.EnumTextMapper.FormatDouble(setup.GetFooterMarginInches()));

			writer.WriteEndElement();
		}

		[Markup2.Flag(true)]
		private void WritePageSetup(XmlTextWriter writer)
		{
			if (Config2.FeatureFlags.IsSet(23900)) 
			{
				App.Printing.PageSetup setup=this.pageSetup;
				
				// The element needs a non-null setup that reports GetUsesStoredScale.
				// WriteHeadersFooters is only called from this branch, so headers and footers are
				// skipped whenever this branch is.
				if (setup!=null && setup.GetUsesStoredScale()) 
				{
					writer.WriteStartElement(Config2.FeatureFlags.GetText(650676));

					// Most attributes below appear only when they differ from a default value. For
					// example, a scale of 75 writes "75" at the end, while a scale of 100 writes
					// nothing.
					if (setup.GetPrintGridlines()) writer.WriteAttributeString(Config2.FeatureFlags.GetText(650698),Config2.FeatureFlags.GetText(650728));

					if (setup.GetPrintComments()!=qg.FontStyleKind.Normal) writer.WriteAttributeString(Config2.FeatureFlags.GetText(650734),Converters2.EnumTextMapper.FormatSortOrder(setup.GetPrintComments()));

					if (setup.GetPrintDraft()) writer.WriteAttributeString(Config2.FeatureFlags.GetText(650762),Config2.FeatureFlags.GetText(650776));
					
					if (setup.GetPageOrder()!=rv.LineStyle.Default) writer.WriteAttributeString(Config2.FeatureFlags.GetText(650782),Converters2.EnumTextMapper.FormatLineStyle(setup.GetPageOrder()));

					// When GetUseFirstPageNumber is false, the first page number is written
					// together with a second attribute that has a fixed value.
					if (!setup.GetUseFirstPageNumber()) 
					{
						writer.WriteAttributeString(Config2.FeatureFlags.GetText(650798),Converters2.EnumTextMapper.FormatInt(setup.GetFirstPageNumber()));
						writer.WriteAttributeString(Config2.FeatureFlags.GetText(650832),Config2.FeatureFlags.GetText(650872));
					}	

					if (setup.GetFitToPagesTall()!=1) writer.WriteAttributeString(Config2.FeatureFlags.GetText(650878),Converters2.EnumTextMapper.FormatInt(setup.GetFitToPagesTall()));
					
					if (setup.GetFitToPagesWide()!=1) writer.WriteAttributeString(Config2.FeatureFlags.GetText(650904),Converters2.EnumTextMapper.FormatInt(setup.GetFitToPagesWide()));

					// Both attributes take GetHorizontalDpi, and both are left out when that value
					// is zero or negative.
					if (setup.GetHorizontalDpi()>0) 
					{
						writer.WriteAttributeString(Config2.FeatureFlags.GetText(650928),Converters2.EnumTextMapper.FormatInt(setup.GetHorizontalDpi()));
						writer.WriteAttributeString(Config2.FeatureFlags.GetText(650958),Converters2.EnumTextMapper.FormatInt(setup.GetHorizontalDpi()));
					}

					// Unlike the attributes around it, the color mode is written unconditionally.
					writer.WriteAttributeString(Config2.FeatureFlags.GetText(650984),Converters2.EnumTextMapper.FormatToggleKind(setup.GetColorMode()));
					
					if ((int) setup.GetOrientation()!=0) writer.WriteAttributeString(Config2.FeatureFlags.GetText(651010),Converters2.EnumTextMapper.FormatYesNo(setup.GetOrientation()));

					if (setup.GetPaperSize()!=cja.PaperSize.Letter) writer.WriteAttributeString(Config2.FeatureFlags.GetText(651032),Converters2.EnumTextMapper.FormatInt((int) setup.GetPaperSize()));
					
					if (setup.GetScale()!=100) writer.WriteAttributeString(Config2.FeatureFlags.GetText(651054),Converters2.EnumTextMapper.FormatInt(setup.GetScale()));

					writer.WriteEndElement();

					// Called after the page setup element is closed, so headers and footers become
					// its sibling rather than its child.
					this.WriteHeadersFooters(writer,setup);
				}
			}
		}
		
		private void WriteHeadersFooters(XmlTextWriter writer,App.Printing.PageSetup setup)
		{
			if (Config2.FeatureFlags.IsSet(23904)) return;
			// Each of the six strings joins sections 0, 1 and 2. When PrefixSection returns null,
			// C# string concatenation treats it as empty, so all six strings end up "" and no
			// element is written.
			string evenFooter=this.PrefixSection(setup.GetEvenPageFooterSection(0),0)+this.PrefixSection(setup.GetEvenPageFooterSection(1),1)+this.PrefixSection(setup.GetEvenPageFooterSection(2),2);
			string evenHeader=this.PrefixSection(setup.GetEvenPageHeaderSection(0),0)+this.PrefixSection(setup.GetEvenPageHeaderSection(1),1)+this.PrefixSection(setup.GetEvenPageHeaderSection(2),2);
			string firstHeader=this.PrefixSection(setup.GetFirstPageHeaderSection(0),0)+this.PrefixSection(setup.GetFirstPageHeaderSection(1),1)+this.PrefixSection(setup.GetFirstPageHeaderSection(2),2);
			string firstFooter=this.PrefixSection(setup.GetFirstPageFooterSection(0),0)+this.PrefixSection(setup.GetFirstPageFooterSection(1),1)+this.PrefixSection(setup.GetFirstPageFooterSection(2),2);
			string header=this.PrefixSection(setup.GetHeaderSection(0),0)+this.PrefixSection(setup.GetHeaderSection(1),1)+this.PrefixSection(setup.GetHeaderSection(2),2);
			string footer=this.PrefixSection(setup.GetFooterSection(0),0)+this.PrefixSection(setup.GetFooterSection(1),1)+this.PrefixSection(setup.GetFooterSection(2),2);
			
			// The container element is written only if at least one of the six strings is
			// non-empty.
			if (evenFooter.Length>0 || evenHeader.Length>0 || firstHeader.Length>0 || firstFooter.Length>0 || header.Length>0 || footer.Length>0) 
			{
				writer.WriteStartElement(Config2.FeatureFlags.GetText(651068));

				// The first two bits add an attribute when true, and the last two add one when
				// false.
				if (setup.GetFlagBit1()) writer.WriteAttributeString(Config2.FeatureFlags.GetText(651096),Config2.FeatureFlags.GetText(651132));

				if (setup.GetFlagBit2()) writer.WriteAttributeString(Config2.FeatureFlags.GetText(651138),Config2.FeatureFlags.GetText(651170));

				if (!setup.GetFlagBit3()) writer.WriteAttributeString(Config2.FeatureFlags.GetText(651176),Config2.FeatureFlags.GetText(651204));

				if (!setup.GetFlagBit4()) writer.WriteAttributeString(Config2.FeatureFlags.GetText(651210),Config2.FeatureFlags.GetText(651246));

				// Sections are emitted in the order header, footer, first header, first footer,
				// even footer, even header. Empty ones are skipped.
				if (header.Length>0) this.WriteSection(writer,Config2.FeatureFlags.GetText(651252),header);
				
				if (footer.Length>0) this.WriteSection(writer,Config2.FeatureFlags.GetText(651274),footer);

				if (firstHeader.Length>0) this.WriteSection(writer,Config2.FeatureFlags.GetText(651296),firstHeader);

				if (firstFooter.Length>0) this.WriteSection(writer,Config2.FeatureFlags.GetText(651320),firstFooter);

				if (evenFooter.Length>0) this.WriteSection(writer,Config2.FeatureFlags.GetText(651344),evenFooter);

				if (evenHeader.Length>0) this.WriteSection(writer,Config2.FeatureFlags.GetText(651370),evenHeader);

				writer.WriteEndElement();
			}
		}

		private void WriteSection(XmlTextWriter writer,string elementName,string text)
		{
			writer.WriteStartElement(elementName);
			// An extra attribute is added when the text starts or ends with a looked-up string.
			// WriteString then escapes the text itself.
			if (text.StartsWith(Config2.FeatureFlags.GetText(651396)) || text.EndsWith(Config2.FeatureFlags.GetText(651402))) writer.WriteAttributeString(Config2.FeatureFlags.GetText(651408),null,Config2.FeatureFlags.GetText(651430));
			writer.WriteString(text);
			writer.WriteEndElement();
		}	

		/// <summary>
		/// Returns null when the flag is set and "" for null text. Otherwise it returns the text,
		/// prefixed with a code for section 0, 1 or 2 unless the upper-cased text already contains
		/// that section's marker. For example, section 1 text that lacks the marker becomes prefix
		/// plus text. Any other section number returns the text unchanged.
		/// </summary>
		private string PrefixSection(string text,int section)
		{
			string result;
			
			if (Config2.FeatureFlags.IsSet(23908)) 
			{
				result=null;
			} 
			else if (text==null) 
			{
				result="";
			} 
			else 
			{
				result=text;

				switch(section)
				{
					case 0:
						// The search runs on ToUpper() of the text, so a lower-case occurrence
						// still matches an upper-case marker.
						if (text.ToUpper().IndexOf(Config2.FeatureFlags.GetText(651450))==-1) result=Config2.FeatureFlags.GetText(651458)+text;
						break;

					case 1:
						if (text.ToUpper().IndexOf(Config2.FeatureFlags.GetText(651466))==-1) result=Config2.FeatureFlags.GetText(651474)+text;
						break;

					case 2:
						if (text.ToUpper().IndexOf(Config2.FeatureFlags.GetText(651482))==-1) result=Config2.FeatureFlags.GetText(651490)+text;
						break;
				}
			}

			return result;
		}

		[Markup2.Flag(true)]
		private void WriteSheetView(XmlTextWriter writer)
		{
			if (Config2.FeatureFlags.IsSet(23912)) return;
			writer.WriteStartElement(Config2.FeatureFlags.GetText(651498));
			// One inner element is nested in an outer one, and both are closed at the end of the
			// method.
			writer.WriteStartElement(Config2.FeatureFlags.GetText(651522));
			if (!this.sheet.Bit1Set()) writer.WriteAttributeString(Config2.FeatureFlags.GetText(651544),Config2.FeatureFlags.GetText(651574));
			if (!this.sheet.Bit2Set()) writer.WriteAttributeString(Config2.FeatureFlags.GetText(651580),Config2.FeatureFlags.GetText(651618));

			// A fixed attribute is added when Bit9Set is true or when the sheet's Position equals
			// the workbook view's active position.
			if (this.sheet.Bit9Set() || this.sheet.Position()==this.workbook.GetView().GetActivePosition()) 
			{
				writer.WriteAttributeString(Config2.FeatureFlags.GetText(651624),Config2.FeatureFlags.GetText(651650));
			}

			writer.WriteAttributeString(Config2.FeatureFlags.GetText(651656),Config2.FeatureFlags.GetText(651688));
			if (this.sheet.IsLandscape()) writer.WriteAttributeString(Config2.FeatureFlags.GetText(651694),Config2.FeatureFlags.GetText(651706));
			// A reference size of 100 is left out, while any other value, such as 80, is written
			// as an integer.
			if (this.sheet.ReferenceSize()!=100) writer.WriteAttributeString(Config2.FeatureFlags.GetText(651742),Converters2.EnumTextMapper.FormatInt(this.sheet.ReferenceSize()));
			if (this.sheet.Windows().GetAt(0).IsSelected()) writer.WriteAttributeString(Config2.FeatureFlags.GetText(651764),Config2.FeatureFlags.GetText(651786));
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		[Markup2.Flag(true)]
		private void WriteProperties(XmlTextWriter writer)
		{
			if (Config2.FeatureFlags.IsSet(23916)) 
			{
				string tableName=null;

				if (this.sheet.tables!=null) tableName = this.sheet.tables.Name;
				string alias=this.sheet.AliasValue();

				// The properties element is written only if there is a table name or an alias, if
				// the page setup does not use scale, or if the sheet has styles.
				if (tableName!=null || !this.pageSetup.GetUsesScale() || alias!=null || !this.sheet.styles.IsEmpty()) 
				{
					writer.WriteStartElement(Config2.FeatureFlags.GetText(651792));
					if (alias!=null) writer.WriteAttributeString(Config2.FeatureFlags.GetText(651810),alias);
					if (tableName!=null) writer.WriteAttributeString(Config2.FeatureFlags.GetText(651830),tableName);
					
					// A nested element with a fixed attribute value is written when GetUsesScale
					// is false.
					if (!this.pageSetup.GetUsesScale()) 
					{
						writer.WriteStartElement(Config2.FeatureFlags.GetText(651852));
						writer.WriteAttributeString(Config2.FeatureFlags.GetText(651878),Config2.FeatureFlags.GetText(651900));
						writer.WriteEndElement();
					}

					// Style colors are written by DocumentXmlWriter.WriteColorValue inside the
					// still-open properties element, before it is closed.
					if (!this.sheet.styles.IsEmpty()) Export11.DocumentXmlWriter.WriteColorValue(writer,this.sheet.styles,Config2.FeatureFlags.GetText(651906));
					writer.WriteEndElement();
				}
			}
		}
	}
}
