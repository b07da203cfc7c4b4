/*
 * Writes one sheet as an XML document through an XmlTextWriter. The content comes from a
 * ReportExporter, its sheet and workbook, an ExportBuilder and an ExportConverter. WriteDocument
 * is the entry point: it opens the root element, calls the section writers in a fixed order, then
 * hands off to a report writer before closing the root. Most element and attribute names come from
 * FeatureFlags.atbh, and most sections are switched on or off by FeatureFlags.atbg. The methods
 * share a column-letter cache, a list of shared-formula anchor cells, the last formatted range
 * text and a running rule priority.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Xml;
using EnumTextMapper = Converters2.EnumTextMapper;
using FeatureFlags = Config2.FeatureFlags;
using SpreadsheetUtils = App.Spreadsheet3.SpreadsheetUtils;

namespace Spreadsheet.Xml.Export
{
	internal class SheetXmlWriter
	{
		/// <summary>
		/// Takes the workbook (aket) and sheet (akes) from the exporter, so every section writer
		/// reads from the same pair. writeAllIndexes copies the converter's GetIsEnabled result
		/// once, here. Later changes to the converter do not reach this writer.
		/// </summary>
		internal SheetXmlWriter(Reporting.Export.ReportExporter reportExporter, Spreadsheet.Export.ExportBuilder exportBuilder, Converters.ExportConverter exportConverter)
		{
			this.currentRange = "";
			this.exporter = reportExporter;
			this.workbook = reportExporter.aket;
			this.sheet = reportExporter.akes;
			this.builder = exportBuilder;
			// The column-letter cache is pre-sized to LastColumn(0) only when that value is
			// positive. A sheet whose last column is 0 or negative gets a default-sized Hashtable,
			// and the cache still grows as needed.
			if (this.sheet.SheetData().LastColumn(0) > 0)
			{
				this.columnLetters = new Hashtable(this.sheet.SheetData().LastColumn(0));
			}
			else
			{
				this.columnLetters = new Hashtable();
			}
			this.converter = exportConverter;
			this.writeAllIndexes = exportConverter.GetIsEnabled();
			this.sharedFormulaCells = new ArrayList();
		}
		/// <summary>
		/// Does nothing at all, not even the XML declaration, when atbg(19220) is false. The order
		/// of the calls below is the order of the sections in the output. A new section must
		/// therefore be placed at its position in the sequence, not simply appended.
		/// WriteStartDocument(true) marks the declaration as standalone.
		/// </summary>
		internal void WriteDocument(XmlTextWriter writer)
		{
			if (FeatureFlags.atbg(19220))
			{
				writer.WriteStartDocument(true);
				writer.WriteStartElement(FeatureFlags.atbh(467282));
				this.WriteNamespaceAttributes(writer);
				this.WriteSheetProperties(writer);
				this.WriteDimension(writer);
				this.WriteSheetViews(writer);
				this.WriteSheetFormat(writer);
				this.WriteColumns(writer);
				this.WriteSheetData(writer);
				this.WriteProtection(writer);
				this.WriteEntityLists(writer);
				// The grouping section is written only when GroupingCount is positive.
				// EnsureGrouping then supplies the range whose filter columns and sort data
				// WritePivotTable writes.
				if (this.sheet.GroupingCount() > 0)
				{
					SheetXmlWriter.WritePivotTable(writer, this.sheet.EnsureGrouping());
				}
				this.WriteRawContent(writer);
				this.WriteRegions(writer);
				this.WriteConditionalFormats(writer);
				this.WriteDocumentRules(writer);
				this.WriteDataValidations(writer);
				this.WriteRecordEntries(writer);
				this.WritePageSetup(writer);
				this.WriteColumnSets(writer);
				this.WriteAttachments(writer);
				this.WriteIgnoredErrors(writer);
				// This block and the next three each write one empty element carrying one
				// attribute. Each is written only when its source string is non-null: akff.aknf,
				// ChartStore.akob, akfe.akob and ImagePart, in that order.
				if (this.exporter.akff.aknf != null)
				{
					writer.WriteStartElement(FeatureFlags.atbh(467304));
					writer.WriteAttributeString(FeatureFlags.atbh(467322), null, this.exporter.akff.aknf);
					writer.WriteEndElement();
				}
				if (this.exporter.ChartStore.akob != null)
				{
					writer.WriteStartElement(FeatureFlags.atbh(467334));
					writer.WriteAttributeString(FeatureFlags.atbh(467364), null, this.exporter.ChartStore.akob);
					writer.WriteEndElement();
				}
				if (this.exporter.akfe.akob != null)
				{
					writer.WriteStartElement(FeatureFlags.atbh(467376));
					writer.WriteAttributeString(FeatureFlags.atbh(467410), null, this.exporter.akfe.akob);
					writer.WriteEndElement();
				}
				if (this.exporter.ImagePart != null)
				{
					writer.WriteStartElement(FeatureFlags.atbh(467422));
					writer.WriteAttributeString(FeatureFlags.atbh(467440), null, this.exporter.ImagePart);
					writer.WriteEndElement();
				}
				this.WriteHyperlinks(writer);
				this.WriteMetadataEntries(writer);
				this.WriteRawSettings(writer);
				this.WriteLinkedParts(writer);
				// The report output is nested inside the root element, after every other section.
				// The root is closed only once WriteReport returns.
				this.WriteReport(writer, this);
				writer.WriteEndElement();
				writer.WriteEndDocument();
				writer.Flush();
			}
		}
		/// <summary>
		/// Writes one child for each formula list in sheet.filters that has tokens, inside a
		/// wrapper element. It runs only when atbg(19224) is false. It returns without writing
		/// anything when the collection is null or empty, or when no list has tokens, so the
		/// wrapper never appears empty.
		/// </summary>
		private void WriteIgnoredErrors(XmlTextWriter writer)
		{
			if (FeatureFlags.atbg(19224))
			{
				return;
			}
			App.Formulas2.FormulaListCollection formulaLists = this.sheet.filters;
			if (formulaLists == null)
			{
				return;
			}
			if (formulaLists.Count == 0)
			{
				return;
			}
			// The first pass only checks whether any list has tokens, and it stops at the first
			// one found. This lets the wrapper be opened only when at least one child will follow.
			bool flag = false;
			for (int i = 0; i < formulaLists.Count; i++)
			{
				btd.FormulaList formulaList = formulaLists.Item(i);
				if (formulaList.tokens != null && formulaList.tokens.Count != 0)
				{
					flag = true;
					break;
				}
			}
			if (!flag)
			{
				return;
			}
			writer.WriteStartElement(FeatureFlags.atbh(467452));
			for (int j = 0; j < formulaLists.Count; j++)
			{
				btd.FormulaList formulaList2 = formulaLists.Item(j);
				if (formulaList2.tokens != null && formulaList2.tokens.Count != 0)
				{
					writer.WriteStartElement(FeatureFlags.atbh(467482));
					// The range attribute covers all of the list's tokens, from index 0 up to
					// Count.
					writer.WriteAttributeString(FeatureFlags.atbh(467510), EnumTextMapper.FormatRangeListA1(formulaList2.tokens, 0, formulaList2.tokens.Count));
					// Each option flag that is not set adds one fixed attribute pair. A list with
					// every flag listed here set writes only its range. The checks run in the
					// order Flag4, Flag2, Flag128, Flag1, Flag32, Flag16, Flag8, Flag64, Flag129,
					// and that order fixes the attribute order.
					if (!formulaList2.HasFlag(alu.FormulaListOption.Flag4))
					{
						writer.WriteAttributeString(FeatureFlags.atbh(467524), FeatureFlags.atbh(467564));
					}
					if (!formulaList2.HasFlag(alu.FormulaListOption.Flag2))
					{
						writer.WriteAttributeString(FeatureFlags.atbh(467570), FeatureFlags.atbh(467610));
					}
					if (!formulaList2.HasFlag(alu.FormulaListOption.Flag128))
					{
						writer.WriteAttributeString(FeatureFlags.atbh(467616), FeatureFlags.atbh(467656));
					}
					if (!formulaList2.HasFlag(alu.FormulaListOption.Flag1))
					{
						writer.WriteAttributeString(FeatureFlags.atbh(467662), FeatureFlags.atbh(467684));
					}
					if (!formulaList2.HasFlag(alu.FormulaListOption.Flag32))
					{
						writer.WriteAttributeString(FeatureFlags.atbh(467690), FeatureFlags.atbh(467726));
					}
					if (!formulaList2.HasFlag(alu.FormulaListOption.Flag16))
					{
						writer.WriteAttributeString(FeatureFlags.atbh(467732), FeatureFlags.atbh(467750));
					}
					if (!formulaList2.HasFlag(alu.FormulaListOption.Flag8))
					{
						writer.WriteAttributeString(FeatureFlags.atbh(467756), FeatureFlags.atbh(467784));
					}
					if (!formulaList2.HasFlag(alu.FormulaListOption.Flag64))
					{
						writer.WriteAttributeString(FeatureFlags.atbh(467790), FeatureFlags.atbh(467824));
					}
					if (!formulaList2.HasFlag(alu.FormulaListOption.Flag129))
					{
						writer.WriteAttributeString(FeatureFlags.atbh(467830), FeatureFlags.atbh(467866));
					}
					writer.WriteEndElement();
				}
			}
			writer.WriteEndElement();
		}
		/// <summary>
		/// Writes the collection from ShapesOrNull as a wrapper with one child per section. Each
		/// child carries the section's start-end address and one element for each binding that
		/// resolves. Nothing is written when atbg(19228) is false or the collection is null or
		/// empty.
		/// </summary>
		[Markup2.Flag(true)]
		private void WriteColumnSets(XmlTextWriter writer)
		{
			if (FeatureFlags.atbg(19228))
			{
				Layouts.ColumnSetCollection columnSets = this.sheet.ShapesOrNull();
				if (columnSets == null)
				{
					return;
				}
				if (columnSets.Count == 0)
				{
					return;
				}
				writer.WriteStartElement(FeatureFlags.atbh(467872));
				for (int i = 0; i < columnSets.Count; i++)
				{
					ColumnSets.ColumnSet columnSet = columnSets.SectionAt(i);
					writer.WriteStartElement(FeatureFlags.atbh(467894));
					writer.WriteAttributeString(FeatureFlags.atbh(467924), SpreadsheetUtils.FormatCellAddress(columnSet.Start(), columnSet.End()));
					for (int j = 0; j < columnSet.Count; j++)
					{
						StateMapping.ParameterBinding binding = columnSet.GetBinding(j);
						int num = 0;
						// A binding is skipped when it has no pair or when IndexOfPair returns a negative
						// index. The enclosing elements are still written, so they can end up with
						// no children.
						if (binding.Pair() != null)
						{
							// A binding is identified by its pair's position in the workbook's
							// name-pair list. The number written therefore depends on that list's
							// order at the time of writing.
							num = this.workbook.Worksheets().GetNamePairs().IndexOfPair(binding.Pair());
							if (num >= 0)
							{
								writer.WriteStartElement(FeatureFlags.atbh(467930));
								writer.WriteAttributeString(FeatureFlags.atbh(467958), EnumTextMapper.FormatInt(num));
								// Enabled and Locked each add a fixed attribute, and only when
								// true.
								if (binding.Enabled())
								{
									writer.WriteAttributeString(FeatureFlags.atbh(467970), FeatureFlags.atbh(467988));
								}
								if (binding.Locked())
								{
									writer.WriteAttributeString(FeatureFlags.atbh(467994), FeatureFlags.atbh(468014));
								}
								// Every name/value entry of the binding becomes a child element
								// holding both strings as attributes.
								for (int k = 0; k < binding.Values().Count; k++)
								{
									NameValues.NameValueEntry entry = binding.Values().EntryAt(k);
									writer.WriteStartElement(FeatureFlags.atbh(468020));
									writer.WriteAttributeString(FeatureFlags.atbh(468052), entry.Name());
									writer.WriteAttributeString(FeatureFlags.atbh(468062), entry.Value());
									writer.WriteEndElement();
								}
								writer.WriteEndElement();
							}
						}
					}
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
		}
		/// <summary>
		/// Adds attributes to the root element. It must run right after the root is opened and
		/// before any child element is started. EnumTextMapper.IsEnabled chooses whether
		/// HeaderTemplate or FooterTemplate is the value of the first attribute. Any name/value
		/// pairs held in sheet.tables.ajen are then copied through as they are.
		/// </summary>
		[Markup2.Flag(true)]
		private void WriteNamespaceAttributes(XmlTextWriter writer)
		{
			if (FeatureFlags.atbg(19232))
			{
				if (EnumTextMapper.IsEnabled)
				{
					writer.WriteAttributeString(FeatureFlags.atbh(468072), EnumTextMapper.HeaderTemplate);
				}
				else
				{
					writer.WriteAttributeString(FeatureFlags.atbh(468086), EnumTextMapper.FooterTemplate);
				}
				// This overload takes prefix, local name, namespace and value. The namespace is
				// passed as null.
				writer.WriteAttributeString(FeatureFlags.atbh(468100), FeatureFlags.atbh(468114), null, FeatureFlags.atbh(468120));
				if (this.sheet.tables != null && this.sheet.tables.ajen.Count > 0)
				{
					foreach (rm.XmlAttributeEntry attribute in this.sheet.tables.ajen)
					{
						writer.WriteAttributeString(attribute.aedf, attribute.aedg);
					}
				}
			}
		}
		/// <summary>
		/// Builds a new ReportXmlWriter from the same exporter on every call and passes it this
		/// instance as the owner.
		/// </summary>
		private void WriteReport(XmlTextWriter writer, SheetXmlWriter owner)
		{
			Report.Export.ReportXmlWriter reportWriter = new Report.Export.ReportXmlWriter(this.exporter);
			reportWriter.WriteReport(writer, owner);
		}
		/// <summary>
		/// WriteRaw inserts sheet.tables.ajel as-is, with no escaping. Whatever markup the string
		/// holds lands directly between the sections before and after it.
		/// </summary>
		[Markup2.Flag(true)]
		private void WriteRawContent(XmlTextWriter writer)
		{
			if (this.sheet.tables != null && this.sheet.tables.ajel != null)
			{
				writer.WriteRaw(this.sheet.tables.ajel);
				return;
			}
		}
		/// <summary>
		/// Runs only when atbg(19236) is false and the exporter has attachment parts. Every entry
		/// of AttachmentParts is cast to aj.Attachment, and the cast throws for any other type.
		/// aopo is written as a plain attribute. aopp goes through the overload that takes a
		/// namespace argument, here null.
		/// </summary>
		[Markup2.Flag(true)]
		private void WriteAttachments(XmlTextWriter writer)
		{
			if (FeatureFlags.atbg(19236))
			{
				return;
			}
			int num = this.exporter.AttachmentParts.Count;
			if (num == 0)
			{
				return;
			}
			writer.WriteStartElement(FeatureFlags.atbh(468258));
			for (int i = 0; i < num; i++)
			{
				aj.Attachment attachment = (aj.Attachment)this.exporter.AttachmentParts[i];
				writer.WriteStartElement(FeatureFlags.atbh(468294));
				writer.WriteAttributeString(FeatureFlags.atbh(468314), attachment.aopo);
				writer.WriteAttributeString(FeatureFlags.atbh(468326), null, attachment.aopp);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		/// <summary>
		/// Writes one child per value in akfo, in the order the Values enumerator yields them. Each
		/// value is cast to string. The wrapper is skipped when akfo is empty.
		/// </summary>
		[Markup2.Flag(true)]
		private void WriteLinkedParts(XmlTextWriter writer)
		{
			if (this.exporter.akfo.Count == 0)
			{
				return;
			}
			writer.WriteStartElement(FeatureFlags.atbh(468338));
			IEnumerator enumerator = this.exporter.akfo.Values.GetEnumerator();
			while (enumerator.MoveNext())
			{
				string text = (string)enumerator.Current;
				writer.WriteStartElement(FeatureFlags.atbh(468362));
				writer.WriteAttributeString(FeatureFlags.atbh(468384), null, text);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		/// <summary>
		/// Wraps each ItemEntry of exporter.Hyperlinks through WriteHyperlink, and skips the
		/// wrapper for an empty list. Count is read once before the loop, so the list must not
		/// change while it runs.
		/// </summary>
		[Markup2.Flag(true)]
		private void WriteHyperlinks(XmlTextWriter writer)
		{
			ArrayList arrayList = this.exporter.Hyperlinks;
			int count = arrayList.Count;
			if (count == 0)
			{
				return;
			}
			writer.WriteStartElement(FeatureFlags.atbh(468396));
			for (int i = 0; i < count; i++)
			{
				Models2.ItemEntry entry = (Models2.ItemEntry)arrayList[i];
				this.WriteHyperlink(writer, entry);
			}
			writer.WriteEndElement();
		}
		/// <summary>
		/// Writes one element per entry when atbg(19240) holds. With that gate false, the wrapper
		/// opened by WriteHyperlinks is still written but has no children. The format name, lib and
		/// Description are added only when non-null. The icon flag is added only when IsShownAsIcon
		/// is true.
		/// </summary>
		[Markup2.Flag(true)]
		private void WriteHyperlink(XmlTextWriter writer, Models2.ItemEntry entry)
		{
			if (FeatureFlags.atbg(19240))
			{
				writer.WriteStartElement(FeatureFlags.atbh(468420));
				if (entry.Item.GetFormatName() != null)
				{
					writer.WriteAttributeString(FeatureFlags.atbh(468442), entry.Item.GetFormatName());
				}
				if (entry.Item.IsShownAsIcon())
				{
					writer.WriteAttributeString(FeatureFlags.atbh(468458), FeatureFlags.atbh(468478));
				}
				// The link reference, and with it the auto-update flag, are considered only when
				// HasLinkReference is true. IsAutoUpdate alone writes nothing.
				if (entry.Item.HasLinkReference())
				{
					writer.WriteAttributeString(FeatureFlags.atbh(468508), entry.Item.GetLinkReference());
					if (entry.Item.IsAutoUpdate())
					{
						writer.WriteAttributeString(FeatureFlags.atbh(468520), FeatureFlags.atbh(468542));
					}
				}
				if (entry.lib != null)
				{
					writer.WriteAttributeString(FeatureFlags.atbh(468578), entry.lib);
				}
				if (entry.Description != null)
				{
					writer.WriteAttributeString(FeatureFlags.atbh(468596), null, entry.Description);
				}
				writer.WriteEndElement();
			}
		}
		/// <summary>
		/// Writes each entry of sheet.tables.ajep as an element that always has three attributes:
		/// aggg, keywords and aggh. Every item must be a DocumentMetadata. Nothing is written when
		/// atbg(19244) is false, tables is null or ajep is empty.
		/// </summary>
		[Markup2.Flag(true)]
		private void WriteMetadataEntries(XmlTextWriter writer)
		{
			if (FeatureFlags.atbg(19244))
			{
				if (this.sheet.tables != null && this.sheet.tables.ajep.Count != 0)
				{
					writer.WriteStartElement(FeatureFlags.atbh(468608));
					ArrayList ajep = this.sheet.tables.ajep;
					for (int i = 0; i < ajep.Count; i++)
					{
						Metadata2.DocumentMetadata metadata = (Metadata2.DocumentMetadata)ajep[i];
						writer.WriteStartElement(FeatureFlags.atbh(468628));
						writer.WriteAttributeString(FeatureFlags.atbh(468646), metadata.aggg);
						writer.WriteAttributeString(FeatureFlags.atbh(468664), null, metadata.keywords);
						writer.WriteAttributeString(FeatureFlags.atbh(468676), metadata.aggh);
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
					return;
				}
			}
		}
		/// <summary>
		/// Writes raw markup in two parts, with none of it escaped. When ajeq has items, it writes
		/// three fixed raw strings, then each NamedSetting's php text, then three more fixed raw
		/// strings, so the settings sit between an opening and a closing fragment. Every string in
		/// ajes then follows, in list order.
		/// </summary>
		[Markup2.Flag(true)]
		private void WriteRawSettings(XmlTextWriter writer)
		{
			if (FeatureFlags.atbg(19248))
			{
				if (this.sheet.tables != null && this.sheet.tables.ajeq.Count > 0)
				{
					ArrayList ajeq = this.sheet.tables.ajeq;
					writer.WriteRaw(FeatureFlags.atbh(468688));
					writer.WriteRaw(FeatureFlags.atbh(468876));
					writer.WriteRaw(FeatureFlags.atbh(468932));
					for (int i = 0; i < ajeq.Count; i++)
					{
						App.Settings3.NamedSetting setting = (App.Settings3.NamedSetting)ajeq[i];
						writer.WriteRaw(setting.php);
					}
					writer.WriteRaw(FeatureFlags.atbh(468956));
					writer.WriteRaw(FeatureFlags.atbh(468982));
					writer.WriteRaw(FeatureFlags.atbh(469010));
				}
				if (this.sheet.tables != null && this.sheet.tables.ajes.Count != 0)
				{
					ArrayList ajes = this.sheet.tables.ajes;
					for (int j = 0; j < ajes.Count; j++)
					{
						writer.WriteRaw((string)ajes[j]);
					}
				}
			}
		}
		/// <summary>
		/// Writes each EntityListData from ColumnBreaksList that has a non-empty GetRanges. The
		/// wrapper opens as soon as the list is non-empty, so it can end up with no children when
		/// every item lacks ranges.
		/// </summary>
		[Markup2.Flag(true)]
		private void WriteEntityLists(XmlTextWriter writer)
		{
			if (FeatureFlags.atbg(19252))
			{
				bgh.ColumnBreakList entityLists = this.sheet.ColumnBreaksList();
				if (entityLists.Count != 0)
				{
					writer.WriteStartElement(FeatureFlags.atbh(469058));
					foreach (ajp.EntityListData current in entityLists)
					{
						if (current.GetRanges() != null && current.GetRanges().Count != 0)
						{
							writer.WriteStartElement(FeatureFlags.atbh(469092));
							// The password hash is written only when nonzero, through
							// FormatIntWide. The title is always written. The security descriptor
							// is written only when non-null.
							if (current.GetPasswordHash() != 0)
							{
								writer.WriteAttributeString(FeatureFlags.atbh(469124), Formatting2.InvariantFormat.FormatIntWide(current.GetPasswordHash()));
							}
							string value = EnumTextMapper.FormatRangeListA1(current.GetRanges(), 0, current.GetRanges().Count);
							writer.WriteAttributeString(FeatureFlags.atbh(469144), value);
							writer.WriteAttributeString(FeatureFlags.atbh(469158), current.GetTitle());
							if (current.GetSecurityDescriptor() != null)
							{
								writer.WriteAttributeString(FeatureFlags.atbh(469170), current.GetSecurityDescriptor());
							}
							writer.WriteEndElement();
						}
					}
					writer.WriteEndElement();
				}
			}
		}
		/// <summary>
		/// Writes one attribute-only element for the object from ProtectionOrNull. Nothing is
		/// written when that object is null or atbg(19256) is false. Password fields come first,
		/// then one fixed attribute for each permission check that passes, in the order of the
		/// checks below.
		/// </summary>
		[Markup2.Flag(true)]
		private void WriteProtection(XmlTextWriter writer)
		{
			if (FeatureFlags.atbg(19256))
			{
				qd.ClassSettings protection = this.sheet.ProtectionOrNull();
				if (protection == null)
				{
					return;
				}
				writer.WriteStartElement(FeatureFlags.atbh(469210));
				// When hashAlgorithm is set, four attributes are written and the two byte arrays are Base64
				// encoded. Convert.ToBase64String throws on null, so hashValue and saltValue must be set
				// whenever hashAlgorithm is. Without hashAlgorithm, only method_0 is written, and only when it is
				// nonzero.
				if (protection.storedPassword != null)
				{
					ajt.ProtectionPassword password = protection.storedPassword;
					if (password.hashAlgorithm == null)
					{
						if (password.GetLegacyHash() != 0)
						{
							writer.WriteAttributeString(FeatureFlags.atbh(469244), Formatting2.InvariantFormat.FormatIntWide(password.GetLegacyHash()));
						}
					}
					else
					{
						writer.WriteAttributeString(FeatureFlags.atbh(469264), password.hashAlgorithm);
						writer.WriteAttributeString(FeatureFlags.atbh(469294), Convert.ToBase64String(password.hashValue));
						writer.WriteAttributeString(FeatureFlags.atbh(469316), Convert.ToBase64String(password.saltValue));
						writer.WriteAttributeString(FeatureFlags.atbh(469338), EnumTextMapper.FormatInt(password.spinCount));
					}
				}
				// AllowEditingContent, AllowEditingObjects, AllowEditingScenarios, AllowSelectingLockedCells and AllowSelectingUnlockedCells write their attribute when false; all the other flags
				// write theirs when true.
				if (!protection.AllowEditingContent())
				{
					writer.WriteAttributeString(FeatureFlags.atbh(469360), FeatureFlags.atbh(469374));
				}
				if (!protection.AllowEditingObjects())
				{
					writer.WriteAttributeString(FeatureFlags.atbh(469380), FeatureFlags.atbh(469398));
				}
				if (!protection.AllowEditingScenarios())
				{
					writer.WriteAttributeString(FeatureFlags.atbh(469404), FeatureFlags.atbh(469426));
				}
				if (protection.AllowFormattingCells())
				{
					writer.WriteAttributeString(FeatureFlags.atbh(469432), FeatureFlags.atbh(469458));
				}
				if (protection.AllowFormattingColumns())
				{
					writer.WriteAttributeString(FeatureFlags.atbh(469464), FeatureFlags.atbh(469494));
				}
				if (protection.AllowFormattingRows())
				{
					writer.WriteAttributeString(FeatureFlags.atbh(469500), FeatureFlags.atbh(469524));
				}
				if (protection.AllowInsertingColumns())
				{
					writer.WriteAttributeString(FeatureFlags.atbh(469530), FeatureFlags.atbh(469560));
				}
				if (protection.AllowInsertingRows())
				{
					writer.WriteAttributeString(FeatureFlags.atbh(469566), FeatureFlags.atbh(469590));
				}
				if (protection.AllowInsertingHyperlinks())
				{
					writer.WriteAttributeString(FeatureFlags.atbh(469596), FeatureFlags.atbh(469632));
				}
				if (protection.AllowDeletingColumns())
				{
					writer.WriteAttributeString(FeatureFlags.atbh(469638), FeatureFlags.atbh(469668));
				}
				if (protection.AllowDeletingRows())
				{
					writer.WriteAttributeString(FeatureFlags.atbh(469674), FeatureFlags.atbh(469698));
				}
				if (!protection.AllowSelectingLockedCells())
				{
					writer.WriteAttributeString(FeatureFlags.atbh(469704), FeatureFlags.atbh(469742));
				}
				if (protection.AllowSorting())
				{
					writer.WriteAttributeString(FeatureFlags.atbh(469748), FeatureFlags.atbh(469760));
				}
				if (protection.AllowFiltering())
				{
					writer.WriteAttributeString(FeatureFlags.atbh(469766), FeatureFlags.atbh(469790));
				}
				if (protection.AllowUsingPivotTables())
				{
					writer.WriteAttributeString(FeatureFlags.atbh(469796), FeatureFlags.atbh(469822));
				}
				if (!protection.AllowSelectingUnlockedCells())
				{
					writer.WriteAttributeString(FeatureFlags.atbh(469828), FeatureFlags.atbh(469870));
				}
				writer.WriteEndElement();
			}
		}
		/// <summary>
		/// Writes a sort description: flags for IgnoreCase and SortByRows, the full range as A1
		/// text, a label when it is neither null nor empty, then one condition per sort level. It
		/// is static so that WritePivotTable can call it without an instance.
		/// </summary>
		[Markup2.Flag(true)]
		internal static void WriteDataTable(XmlTextWriter writer, Spreadsheet.Sorting.SortOperation sort)
		{
			if (FeatureFlags.atbg(19260))
			{
				writer.WriteStartElement(FeatureFlags.atbh(469876));
				if (sort.IgnoreCase)
				{
					writer.WriteAttributeString(FeatureFlags.atbh(469898), FeatureFlags.atbh(469928));
				}
				if (sort.SortByRows)
				{
					writer.WriteAttributeString(FeatureFlags.atbh(469934), FeatureFlags.atbh(469958));
				}
				Geometry3.Extent range = sort.GetRange();
				writer.WriteAttributeString(FeatureFlags.atbh(469964), EnumTextMapper.FormatRangeA1(range));
				if (sort.label != null && sort.label != "")
				{
					writer.WriteAttributeString(FeatureFlags.atbh(469974), sort.label);
				}
				foreach (Operands.Operand operand in sort.GetSortLevels())
				{
					// Each level's range is narrowed to the operand's single row when sorting by
					// rows, or its single column otherwise, and spans the whole range in the other
					// direction. For example, range B2:D10 sorted by columns with operand.Index 3
					// keeps rows 2 to 10 and sets both column bounds to 3, which gives D2:D10.
					Geometry3.Extent levelRange = default(Geometry3.Extent);
					if (sort.SortByRows)
					{
						levelRange.RowStart = operand.Index;
						levelRange.RowEnd = operand.Index;
						levelRange.ColumnStart = range.ColumnStart;
						levelRange.ColumnEnd = range.ColumnEnd;
					}
					else
					{
						levelRange.RowStart = range.RowStart;
						levelRange.RowEnd = range.RowEnd;
						levelRange.ColumnStart = operand.Index;
						levelRange.ColumnEnd = operand.Index;
					}
					SheetXmlWriter.WriteSortCondition(writer, operand, levelRange);
				}
				writer.WriteEndElement();
			}
		}
		/// <summary>
		/// Writes one condition element. A fixed attribute comes first when the operand is
		/// Descending, then attributes chosen by ValueKind, then the condition range. Value writes
		/// Text when it is non-empty and a fixed fallback attribute otherwise. CellColor and
		/// FontColor each write a fixed type attribute plus Position. Any ValueKind not listed adds
		/// nothing before the range.
		/// </summary>
		[Markup2.Flag(true)]
		private static void WriteSortCondition(XmlTextWriter writer, Operands.Operand operand, Geometry3.Extent range)
		{
			if (FeatureFlags.atbg(19264))
			{
				writer.WriteStartElement(FeatureFlags.atbh(469998));
				if (operand.OperandType == cnl.OperandType.Descending)
				{
					writer.WriteAttributeString(FeatureFlags.atbh(470028), FeatureFlags.atbh(470052));
				}
				switch (operand.ValueKind)
				{
				case ceg.ValueTag.Value:
					if (operand.Text != null && operand.Text != "")
					{
						writer.WriteAttributeString(FeatureFlags.atbh(470058), operand.Text);
					}
					else
					{
						writer.WriteAttributeString(FeatureFlags.atbh(470082), FeatureFlags.atbh(470098));
					}
					break;
				case ceg.ValueTag.CellColor:
					writer.WriteAttributeString(FeatureFlags.atbh(470112), FeatureFlags.atbh(470128));
					writer.WriteAttributeString(FeatureFlags.atbh(470150), EnumTextMapper.FormatInt(operand.Position));
					break;
				case ceg.ValueTag.FontColor:
					writer.WriteAttributeString(FeatureFlags.atbh(470164), FeatureFlags.atbh(470180));
					writer.WriteAttributeString(FeatureFlags.atbh(470202), EnumTextMapper.FormatInt(operand.Position));
					break;
				// Icon writes a fixed type attribute and the Pattern through FormatBdjKind.
				// PatternArg is added only when it is not -1.
				case ceg.ValueTag.Icon:
					writer.WriteAttributeString(FeatureFlags.atbh(470216), FeatureFlags.atbh(470232));
					writer.WriteAttributeString(FeatureFlags.atbh(470244), EnumTextMapper.FormatBdjKind(operand.Pattern));
					if (operand.PatternArg != -1)
					{
						writer.WriteAttributeString(FeatureFlags.atbh(470262), EnumTextMapper.FormatInt(operand.PatternArg));
					}
					break;
				}
				writer.WriteAttributeString(FeatureFlags.atbh(470278), EnumTextMapper.FormatRangeA1(range));
				writer.WriteEndElement();
			}
		}
		/// <summary>
		/// Runs only when atbg(19268) is false. Writes the range address, one filter column for
		/// each entry of GetCellList, and a sort description when Format exists and has at least
		/// one sort level. SyncCellStates is called on the range before its cell list is read.
		/// </summary>
		[Markup2.Flag(true)]
		internal static void WritePivotTable(XmlTextWriter writer, Spreadsheet2.Range2 range)
		{
			if (FeatureFlags.atbg(19268))
			{
				return;
			}
			writer.WriteStartElement(FeatureFlags.atbh(470288));
			writer.WriteAttributeString(FeatureFlags.atbh(470312), range.GetAddressText());
			range.SyncCellStates();
			Spreadsheet.Cells.CellCollection cells = range.GetCellList();
			if (cells != null && cells.Count > 0)
			{
				for (int i = 0; i < cells.Count; i++)
				{
					Grid.Filters.ColumnFilter filter = cells.GetCell(i);
					SheetXmlWriter.WriteFilterColumn(writer, filter);
				}
			}
			if (range.Format != null && range.Format.GetSortLevels().Count > 0)
			{
				SheetXmlWriter.WriteDataTable(writer, range.Format);
			}
			writer.WriteEndElement();
		}
		/// <summary>
		/// Writes one filter column element: the column index, a flag when disabled and a flag when
		/// not enabled. Unless the kind is None, a single child follows, built from GetPayload cast
		/// to the type that matches GetKind. A payload of any other type makes the cast throw.
		/// </summary>
		[Markup2.Flag(true)]
		private static void WriteFilterColumn(XmlTextWriter writer, Grid.Filters.ColumnFilter filter)
		{
			if (FeatureFlags.atbg(19272))
			{
				writer.WriteStartElement(FeatureFlags.atbh(470322));
				writer.WriteAttributeString(FeatureFlags.atbh(470350), EnumTextMapper.FormatInt(filter.GetIndex()));
				if (filter.GetDisabled())
				{
					writer.WriteAttributeString(FeatureFlags.atbh(470364), FeatureFlags.atbh(470392));
				}
				if (!filter.GetEnabled())
				{
					writer.WriteAttributeString(FeatureFlags.atbh(470398), FeatureFlags.atbh(470422));
				}
				// Kind None closes the element at once. Every other kind closes it after the
				// switch, so a kind with no case below leaves the element with no child.
				if (filter.GetKind() == Kinds.EntryKind.None)
				{
					writer.WriteEndElement();
				}
				else
				{
					switch (filter.GetKind())
					{
					case Kinds.EntryKind.ColorFilter:
					{
						CellStyleRules.CellStyleRule styleRule = (CellStyleRules.CellStyleRule)filter.GetPayload();
						writer.WriteStartElement(FeatureFlags.atbh(470428));
						writer.WriteAttributeString(FeatureFlags.atbh(470454), EnumTextMapper.FormatInt(styleRule.RuleIndex));
						writer.WriteAttributeString(FeatureFlags.atbh(470468), styleRule.Enabled ? FeatureFlags.atbh(470496) : FeatureFlags.atbh(470490));
						writer.WriteEndElement();
						break;
					}
					case Kinds.EntryKind.CustomFilters:
					{
						CriteriaLists.CriteriaList criteria = (CriteriaLists.CriteriaList)filter.GetPayload();
						writer.WriteStartElement(FeatureFlags.atbh(470502));
						// The match-all attribute is written only when MatchAll is set and there
						// are at least two criteria.
						if (criteria.MatchAll && criteria.Count > 1)
						{
							writer.WriteAttributeString(FeatureFlags.atbh(470532), FeatureFlags.atbh(470542));
						}
						for (int i = 0; i < criteria.Count; i++)
						{
							Criteria.Criterion criterion = criteria.GetItem(i);
							writer.WriteStartElement(FeatureFlags.atbh(470548));
							// Each criterion writes its operation through FormatStatusText. Its
							// operand is added through Range2.FormatValue only when non-null.
							writer.WriteAttributeString(FeatureFlags.atbh(470576), EnumTextMapper.FormatStatusText(criterion.Operation));
							if (criterion.Operand != null)
							{
								writer.WriteAttributeString(FeatureFlags.atbh(470596), Spreadsheet2.Range2.FormatValue(criterion.Operand));
							}
							writer.WriteEndElement();
						}
						writer.WriteEndElement();
						break;
					}
					case Kinds.EntryKind.DynamicFilter:
					{
						DateFilters.DateFilter dateFilter = (DateFilters.DateFilter)filter.GetPayload();
						writer.WriteStartElement(FeatureFlags.atbh(470606));
						// The dynamic kind is always written. The lower and upper bounds are each
						// added only when non-null.
						writer.WriteAttributeString(FeatureFlags.atbh(470636), EnumTextMapper.ToCodeLabel(dateFilter.Kind));
						if (dateFilter.LowerBound != null)
						{
							writer.WriteAttributeString(FeatureFlags.atbh(470648), Spreadsheet2.Range2.FormatValue(dateFilter.LowerBound));
						}
						if (dateFilter.UpperBound != null)
						{
							writer.WriteAttributeString(FeatureFlags.atbh(470658), Spreadsheet2.Range2.FormatValue(dateFilter.UpperBound));
						}
						writer.WriteEndElement();
						break;
					}
					case Kinds.EntryKind.Filters:
					{
						ValueFilters.ValueFilterList valueFilters = (ValueFilters.ValueFilterList)filter.GetPayload();
						writer.WriteStartElement(FeatureFlags.atbh(470674));
						if (valueFilters.AllowBlanks())
						{
							writer.WriteAttributeString(FeatureFlags.atbh(470692), FeatureFlags.atbh(470706));
						}
						if (valueFilters.label != null)
						{
							writer.WriteAttributeString(FeatureFlags.atbh(470712), valueFilters.label);
						}
						// A DateSpec value becomes a date-group child whose fields depend on
						// Precision. Year writes the year, Month adds the month, Day adds the day,
						// and Hour, Minute and Second each add one more field in that order. For
						// example, Month precision writes the precision label, the year and the
						// month. Any other value becomes a plain child holding its FormatValue
						// text.
						for (int j = 0; j < valueFilters.Count; j++)
						{
							object obj = valueFilters.GetValue(j);
							if (obj is App.Dates.DateSpec)
							{
								App.Dates.DateSpec dateSpec = (App.Dates.DateSpec)obj;
								writer.WriteStartElement(FeatureFlags.atbh(470740));
								writer.WriteAttributeString(FeatureFlags.atbh(470770), EnumTextMapper.ToPhaseLabel(dateSpec.Precision()));
								switch (dateSpec.Precision())
								{
								case aaq.AreaKind.Day:
									writer.WriteAttributeString(FeatureFlags.atbh(470806), EnumTextMapper.FormatInt(dateSpec.Year()));
									writer.WriteAttributeString(FeatureFlags.atbh(470818), EnumTextMapper.FormatInt(dateSpec.Month()));
									writer.WriteAttributeString(FeatureFlags.atbh(470832), EnumTextMapper.FormatInt(dateSpec.Day()));
									break;
								case aaq.AreaKind.Hour:
									writer.WriteAttributeString(FeatureFlags.atbh(470842), EnumTextMapper.FormatInt(dateSpec.Year()));
									writer.WriteAttributeString(FeatureFlags.atbh(470854), EnumTextMapper.FormatInt(dateSpec.Month()));
									writer.WriteAttributeString(FeatureFlags.atbh(470868), EnumTextMapper.FormatInt(dateSpec.Day()));
									writer.WriteAttributeString(FeatureFlags.atbh(470878), EnumTextMapper.FormatInt(dateSpec.Hour()));
									break;
								case aaq.AreaKind.Minute:
									writer.WriteAttributeString(FeatureFlags.atbh(470890), EnumTextMapper.FormatInt(dateSpec.Year()));
									writer.WriteAttributeString(FeatureFlags.atbh(470902), EnumTextMapper.FormatInt(dateSpec.Month()));
									writer.WriteAttributeString(FeatureFlags.atbh(470916), EnumTextMapper.FormatInt(dateSpec.Day()));
									writer.WriteAttributeString(FeatureFlags.atbh(470926), EnumTextMapper.FormatInt(dateSpec.Hour()));
									writer.WriteAttributeString(FeatureFlags.atbh(470938), EnumTextMapper.FormatInt(dateSpec.Minute()));
									break;
								case aaq.AreaKind.Month:
									writer.WriteAttributeString(FeatureFlags.atbh(470954), EnumTextMapper.FormatInt(dateSpec.Year()));
									writer.WriteAttributeString(FeatureFlags.atbh(470966), EnumTextMapper.FormatInt(dateSpec.Month()));
									break;
								case aaq.AreaKind.Second:
									writer.WriteAttributeString(FeatureFlags.atbh(470980), EnumTextMapper.FormatInt(dateSpec.Year()));
									writer.WriteAttributeString(FeatureFlags.atbh(470992), EnumTextMapper.FormatInt(dateSpec.Month()));
									writer.WriteAttributeString(FeatureFlags.atbh(471006), EnumTextMapper.FormatInt(dateSpec.Day()));
									writer.WriteAttributeString(FeatureFlags.atbh(471016), EnumTextMapper.FormatInt(dateSpec.Hour()));
									writer.WriteAttributeString(FeatureFlags.atbh(471028), EnumTextMapper.FormatInt(dateSpec.Minute()));
									writer.WriteAttributeString(FeatureFlags.atbh(471044), EnumTextMapper.FormatInt(dateSpec.Second()));
									break;
								case aaq.AreaKind.Year:
									writer.WriteAttributeString(FeatureFlags.atbh(471060), EnumTextMapper.FormatInt(dateSpec.Year()));
									break;
								}
								writer.WriteEndElement();
							}
							else
							{
								writer.WriteStartElement(FeatureFlags.atbh(471072));
								writer.WriteAttributeString(FeatureFlags.atbh(471088), Spreadsheet2.Range2.FormatValue(obj));
								writer.WriteEndElement();
							}
						}
						writer.WriteEndElement();
						break;
					}
					case Kinds.EntryKind.IconFilter:
					{
						ScopeSelectors.ScopeSelector selector = (ScopeSelectors.ScopeSelector)filter.GetPayload();
						writer.WriteStartElement(FeatureFlags.atbh(471098));
						// An Index of -1 leaves out the index attribute. The target is always
						// written through FormatBdjKind.
						if (selector.Index() != -1)
						{
							writer.WriteAttributeString(FeatureFlags.atbh(471122), EnumTextMapper.FormatInt(selector.Index()));
						}
						writer.WriteAttributeString(FeatureFlags.atbh(471138), EnumTextMapper.FormatBdjKind(selector.Target()));
						writer.WriteEndElement();
						break;
					}
					case Kinds.EntryKind.Top10:
					{
						Spreadsheet.Sorting2.SortKey sortKey = (Spreadsheet.Sorting2.SortKey)filter.GetPayload();
						writer.WriteStartElement(FeatureFlags.atbh(471156));
						// A fixed attribute is added when the key is not ascending, another when
						// IgnoreCase is set. The threshold is always written, and the value only
						// when non-null.
						if (!sortKey.GetAscending())
						{
							writer.WriteAttributeString(FeatureFlags.atbh(471170), FeatureFlags.atbh(471180));
						}
						if (sortKey.GetIgnoreCase())
						{
							writer.WriteAttributeString(FeatureFlags.atbh(471186), FeatureFlags.atbh(471204));
						}
						writer.WriteAttributeString(FeatureFlags.atbh(471210), EnumTextMapper.FormatInt(sortKey.GetThreshold()));
						if (sortKey.GetValue() != null)
						{
							writer.WriteAttributeString(FeatureFlags.atbh(471220), Spreadsheet2.Range2.FormatValue(sortKey.GetValue()));
						}
						writer.WriteEndElement();
						break;
					}
					}
					writer.WriteEndElement();
				}
			}
		}
		/// <summary>
		/// Writes the properties element only if at least one part needs output. The parts are:
		/// page setup not using scale, a code name, non-automatic styles, a scrolling flag that is
		/// false, ajek text, or sheet bit 14 or 13. Each part that triggers the element also adds
		/// its own attribute or child, so the element is never written empty.
		/// </summary>
		[Markup2.Flag(true)]
		private void WriteSheetProperties(XmlTextWriter writer)
		{
			if (FeatureFlags.atbg(19276))
			{
				string text = null;
				// A code name is taken only when the workbook uses the modern layout and the sheet
				// has an alias value.
				if (this.workbook.IsModernLayout() && this.sheet.AliasValue() != null)
				{
					text = this.sheet.CodeName();
				}
				bool flag = false;
				// flag is set when either scrolling flag vqz or vqy is false. Each false flag
				// later adds its own attribute to one shared child element.
				if (!this.sheet.ScrollingState().vqz || !this.sheet.ScrollingState().vqy)
				{
					flag = true;
				}
				string text2 = null;
				if (this.sheet.tables != null)
				{
					text2 = this.sheet.tables.ajek;
				}
				string value = null;
				if (this.sheet.IsBit14Set())
				{
					value = FeatureFlags.atbh(471242);
				}
				string value2 = null;
				if (this.sheet.Bit13Set())
				{
					value2 = FeatureFlags.atbh(471248);
				}
				if (!this.sheet.ActiveRows().GetUsesScale() || text != null || !this.sheet.styles.IsAutomatic() || flag || text2 != null || value != null || value2 != null)
				{
					writer.WriteStartElement(FeatureFlags.atbh(471254));
					if (text2 != null)
					{
						writer.WriteAttributeString(FeatureFlags.atbh(471272), text2);
					}
					if (text != null)
					{
						writer.WriteAttributeString(FeatureFlags.atbh(471294), text);
					}
					if (value != null)
					{
						writer.WriteAttributeString(FeatureFlags.atbh(471314), value);
					}
					if (value2 != null)
					{
						writer.WriteAttributeString(FeatureFlags.atbh(471358), value2);
					}
					// Non-automatic styles are written as a color child through
					// DocumentXmlWriter.WriteColorValue.
					if (!this.sheet.styles.IsAutomatic())
					{
						Export11.DocumentXmlWriter.WriteColorValue(writer, this.sheet.styles, FeatureFlags.atbh(471392));
					}
					if (flag)
					{
						writer.WriteStartElement(FeatureFlags.atbh(471412));
						if (!this.sheet.ScrollingState().vqy)
						{
							writer.WriteAttributeString(FeatureFlags.atbh(471434), FeatureFlags.atbh(471462));
						}
						if (!this.sheet.ScrollingState().vqz)
						{
							writer.WriteAttributeString(FeatureFlags.atbh(471468), FeatureFlags.atbh(471496));
						}
						writer.WriteEndElement();
					}
					// When the page setup does not use scale, a child with one fixed attribute is
					// written.
					if (!this.sheet.ActiveRows().GetUsesScale())
					{
						writer.WriteStartElement(FeatureFlags.atbh(471502));
						writer.WriteAttributeString(FeatureFlags.atbh(471528), FeatureFlags.atbh(471550));
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
				}
			}
		}
		/// <summary>
		/// Gathers the PageBreaksList entries that have at least one range and writes them in
		/// chunks of at most 100 ranges. A count attribute equal to the number of chunks comes
		/// first. Nothing is written when atbg(19280) is true or no entry has ranges.
		/// </summary>
		[Markup2.Flag(true)]
		private void WriteDataValidations(XmlTextWriter writer)
		{
			if (FeatureFlags.atbg(19280))
			{
				return;
			}
			// The filtered list keeps the source order. Entries without ranges are dropped here,
			// so they affect neither the count nor the children.
			ArrayList arrayList = new ArrayList(this.sheet.PageBreaksList().Count);
			foreach (Spreadsheet8.CellValue validation in this.sheet.PageBreaksList())
			{
				if (validation.Ranges().Count > 0)
				{
					arrayList.Add(validation);
				}
			}
			int count = arrayList.Count;
			if (count == 0)
			{
				return;
			}
			// num is the chunk size. The counting pass and the writing pass both use it, so the
			// count attribute matches the number of children written.
			int num = 100;
			writer.WriteStartElement(FeatureFlags.atbh(471556));
			int num2 = 0;
			// Counting pass: each entry adds 1, plus (n - 1) / 100 more when it has more than 100
			// ranges. For example, 250 ranges give 1 + 249 / 100 = 3, and 200 ranges give 1 + 199
			// / 100 = 2.
			for (int i = 0; i < count; i++)
			{
				Spreadsheet8.CellValue validation2 = (Spreadsheet8.CellValue)arrayList[i];
				if (validation2.Ranges().Count > num)
				{
					num2 += (validation2.Ranges().Count - 1) / num;
				}
				num2++;
			}
			writer.WriteAttributeString(FeatureFlags.atbh(471590), EnumTextMapper.FormatInt(num2));
			for (int j = 0; j < count; j++)
			{
				Spreadsheet8.CellValue validation3 = (Spreadsheet8.CellValue)arrayList[j];
				// Writing pass: n / 100 full chunks, then a tail from num3 * 100 to n. For 200
				// ranges the tail runs from 200 to 200, and WriteDataValidation returns on it
				// without writing, so 2 chunks appear, matching the count. For 250 the tail is 200
				// to 250, giving 3.
				if (validation3.Ranges().Count > num)
				{
					int num3 = validation3.Ranges().Count / num;
					for (int k = 0; k < num3; k++)
					{
						this.WriteDataValidation(validation3, k * num, (k + 1) * num, writer);
					}
					this.WriteDataValidation(validation3, num3 * num, validation3.Ranges().Count, writer);
				}
				else
				{
					// An entry with 100 or fewer ranges is written as a single chunk covering all
					// of them.
					this.WriteDataValidation(validation3, 0, validation3.Ranges().Count, writer);
				}
			}
			writer.WriteEndElement();
		}
		/// <summary>
		/// Writes one validation element for ranges from start (inclusive) to end (exclusive).
		/// Every chunk of the same entry repeats the same attributes and formulas, and only the
		/// range list differs. Nothing is written when start &gt;= end or atbg(19284) is false.
		/// </summary>
		[Markup2.Flag(true)]
		private void WriteDataValidation(Spreadsheet8.CellValue validation, int start, int end, XmlTextWriter writer)
		{
			if (FeatureFlags.atbg(19284))
			{
				if (start >= end)
				{
					return;
				}
				writer.WriteStartElement(FeatureFlags.atbh(471604));
				// Stop writes no style attribute. Warning and Information each write their own
				// fixed attribute, and any other value writes none.
				if (validation.Format() != ta.CalcMode.Stop)
				{
					if (validation.Format() == ta.CalcMode.Warning)
					{
						writer.WriteAttributeString(FeatureFlags.atbh(471636), FeatureFlags.atbh(471660));
					}
					else
					{
						if (validation.Format() == ta.CalcMode.Information)
						{
							writer.WriteAttributeString(FeatureFlags.atbh(471686), FeatureFlags.atbh(471710));
						}
					}
				}
				if (validation.DataType() != bph.DataType.None)
				{
					writer.WriteAttributeString(FeatureFlags.atbh(471728), EnumTextMapper.FormatDataType(validation.DataType()));
				}
				// Between and Unspecified leave out the operator attribute. Every other alignment
				// is written through FormatPatternTypeLong.
				if (validation.Alignment() != mt.DataType.Between && validation.Alignment() != mt.DataType.Unspecified)
				{
					string value = EnumTextMapper.FormatPatternTypeLong(validation.Alignment());
					writer.WriteAttributeString(FeatureFlags.atbh(471740), value);
				}
				if (validation.IsWrapped())
				{
					writer.WriteAttributeString(FeatureFlags.atbh(471760), FeatureFlags.atbh(471784));
				}
				// Only list validations check IsEditable, and a false result adds a fixed
				// attribute.
				if (validation.DataType() == bph.DataType.List && !validation.IsEditable())
				{
					writer.WriteAttributeString(FeatureFlags.atbh(471790), FeatureFlags.atbh(471818));
				}
				if (validation.IsVisible())
				{
					writer.WriteAttributeString(FeatureFlags.atbh(471824), FeatureFlags.atbh(471860));
				}
				if (validation.IsLocked())
				{
					writer.WriteAttributeString(FeatureFlags.atbh(471866), FeatureFlags.atbh(471902));
				}
				if (validation.Comment() != null && validation.Comment().Length > 0)
				{
					writer.WriteAttributeString(FeatureFlags.atbh(471908), validation.Comment());
				}
				if (validation.Formula() != null && validation.Formula().Length > 0)
				{
					writer.WriteAttributeString(FeatureFlags.atbh(471934), validation.Formula());
				}
				if (validation.Caption() != null && validation.Caption().Length > 0)
				{
					writer.WriteAttributeString(FeatureFlags.atbh(471950), validation.Caption());
				}
				if (validation.Unit() != null && validation.Unit().Length > 0)
				{
					writer.WriteAttributeString(FeatureFlags.atbh(471974), validation.Unit());
				}
				// Style 0 is left out. Any other style is written through FormatElementKind.
				if ((int)validation.Style() != 0)
				{
					writer.WriteAttributeString(FeatureFlags.atbh(471988), EnumTextMapper.FormatElementKind(validation.Style()));
				}
				string value2 = EnumTextMapper.FormatRangeListA1(validation.Ranges(), start, end);
				writer.WriteAttributeString(FeatureFlags.atbh(472006), value2);
				// DisplayText becomes the first formula child, after a clean-up step that depends
				// on DataType. Null or empty DisplayText writes no child.
				if (validation.DisplayText() != null && validation.DisplayText().Length > 0)
				{
					string text = validation.DisplayText();
					// For List, a leading '=' is dropped. Text that starts with neither '=' nor a
					// double quote is wrapped between two fixed strings. Text that already starts
					// with a quote passes unchanged.
					if (validation.DataType() == bph.DataType.List)
					{
						if (text[0] == '=')
						{
							text = text.Substring(1);
						}
						else
						{
							if (text[0] != '"')
							{
								text = FeatureFlags.atbh(472020) + text + FeatureFlags.atbh(472026);
							}
						}
					}
					else
					{
						// For Date and Time, one leading '=' is dropped. Text that
						// IsLocalizedNumber rejects is then parsed with DateTime.Parse under the
						// current culture. Time keeps only TimeOfDay.TotalDays, so 18:00 becomes
						// 0.75. Date becomes a serial number from DateToDouble, following the
						// workbook's 1904 setting. A parse failure falls back to
						// TrimLeadingEquals.
						if (validation.DataType() == bph.DataType.Date || validation.DataType() == bph.DataType.Time)
						{
							if (text[0] == '=')
							{
								text = text.Substring(1);
							}
							if (!App.Spreadsheet.WorkbookUtilities.IsLocalizedNumber(text))
							{
								try
								{
									DateTime dateTime = DateTime.Parse(text);
									if (validation.DataType() == bph.DataType.Time)
									{
										text = EnumTextMapper.FormatDouble(dateTime.TimeOfDay.TotalDays);
									}
									else
									{
										text = EnumTextMapper.FormatDouble(SpreadsheetUtils.DateToDouble(dateTime, this.workbook.GetSettings().Is1904DateSystem()));
									}
								}
								catch
								{
									text = EnumTextMapper.TrimLeadingEquals(text);
								}
							}
						}
						else
						{
							// Any other data type has only its leading '=' removed, through
							// TrimLeadingEquals.
							text = EnumTextMapper.TrimLeadingEquals(text);
						}
					}
					writer.WriteStartElement(FeatureFlags.atbh(472032));
					// EncodeName is applied first. WriteString then escapes XML special characters
					// on top of that.
					writer.WriteString(EnumTextMapper.EncodeName(text));
					writer.WriteEndElement();
				}
				// A second formula child appears only for Between and NotBetween with non-empty
				// ResultText. Unlike DisplayText, the '=' is removed with TrimLeadingEquals before
				// the number test. The same date and time conversion then applies.
				if (validation.Alignment() == mt.DataType.Between || validation.Alignment() == mt.DataType.NotBetween)
				{
					if (validation.ResultText() != null && validation.ResultText().Length > 0)
					{
						writer.WriteStartElement(FeatureFlags.atbh(472052));
						string text2 = EnumTextMapper.TrimLeadingEquals(validation.ResultText());
						if (validation.DataType() == bph.DataType.Date || validation.DataType() == bph.DataType.Time)
						{
							if (!App.Spreadsheet.WorkbookUtilities.IsLocalizedNumber(text2))
							{
								try
								{
									DateTime dateTime2 = DateTime.Parse(text2);
									if (validation.DataType() == bph.DataType.Time)
									{
										text2 = EnumTextMapper.FormatDouble(dateTime2.TimeOfDay.TotalDays);
									}
									else
									{
										text2 = EnumTextMapper.FormatDouble(SpreadsheetUtils.DateToDouble(dateTime2, this.workbook.GetSettings().Is1904DateSystem()));
									}
								}
								catch
								{
									text2 = EnumTextMapper.TrimLeadingEquals(text2);
								}
							}
						}
						writer.WriteString(EnumTextMapper.EncodeName(text2));
						writer.WriteEndElement();
					}
				}
				writer.WriteEndElement();
			}
		}
		/// <summary>
		/// Runs only when atbg(19288) is false. Writes three sibling elements from ActiveRows, then
		/// header/footer and page breaks. The first two elements are always written, even when the
		/// first has no attributes.
		/// </summary>
		private void WritePageSetup(XmlTextWriter writer)
		{
			if (FeatureFlags.atbg(19288))
			{
				return;
			}
			App.Printing.PageSetup pageSetup = this.sheet.ActiveRows();
			writer.WriteStartElement(FeatureFlags.atbh(472072));
			if (pageSetup.GetCenterVertically())
			{
				writer.WriteAttributeString(FeatureFlags.atbh(472100), FeatureFlags.atbh(472122));
			}
			if (pageSetup.GetCenterHorizontally())
			{
				writer.WriteAttributeString(FeatureFlags.atbh(472128), FeatureFlags.atbh(472148));
			}
			if (pageSetup.GetPrintBlackAndWhite())
			{
				writer.WriteAttributeString(FeatureFlags.atbh(472154), FeatureFlags.atbh(472194));
			}
			if (pageSetup.GetPrintRowColHeadings())
			{
				writer.WriteAttributeString(FeatureFlags.atbh(472200), FeatureFlags.atbh(472236));
			}
			writer.WriteEndElement();
			writer.WriteStartElement(FeatureFlags.atbh(472242));
			// All six margins are always written through FormatDouble, with no check against any
			// default value.
			writer.WriteAttributeString(FeatureFlags.atbh(472268), EnumTextMapper.FormatDouble(pageSetup.GetLeftMarginInches()));
			writer.WriteAttributeString(FeatureFlags.atbh(472280), EnumTextMapper.FormatDouble(pageSetup.GetRightMarginInches()));
			writer.WriteAttributeString(FeatureFlags.atbh(472294), EnumTextMapper.FormatDouble(pageSetup.GetTopMarginInches()));
			writer.WriteAttributeString(FeatureFlags.atbh(472304), EnumTextMapper.FormatDouble(pageSetup.GetBottomMarginInches()));
			writer.WriteAttributeString(FeatureFlags.atbh(472320), EnumTextMapper.FormatDouble(pageSetup.GetHeaderMarginInches()));
			writer.WriteAttributeString(FeatureFlags.atbh(472336), EnumTextMapper.FormatDouble(pageSetup.GetFooterMarginInches()));
			writer.WriteEndElement();
			writer.WriteStartElement(FeatureFlags.atbh(472352));
			if (pageSetup.GetPrintGridlines())
			{
				writer.WriteAttributeString(FeatureFlags.atbh(472374), FeatureFlags.atbh(472404));
			}
			if (pageSetup.GetPrintComments() != qg.FontStyleKind.Default)
			{
				writer.WriteAttributeString(FeatureFlags.atbh(472410), EnumTextMapper.FormatSortOrder(pageSetup.GetPrintComments()));
			}
			if (pageSetup.GetPrintDraft())
			{
				writer.WriteAttributeString(FeatureFlags.atbh(472438), FeatureFlags.atbh(472452));
			}
			if (pageSetup.GetPageOrder() != rv.LineStyle.Default)
			{
				writer.WriteAttributeString(FeatureFlags.atbh(472458), EnumTextMapper.FormatLineStyle(pageSetup.GetPageOrder()));
			}
			// When GetUseFirstPageNumber is false, the first page number and a fixed flag are
			// written together.
			if (!pageSetup.GetUseFirstPageNumber())
			{
				writer.WriteAttributeString(FeatureFlags.atbh(472474), EnumTextMapper.FormatInt(pageSetup.GetFirstPageNumber()));
				writer.WriteAttributeString(FeatureFlags.atbh(472508), FeatureFlags.atbh(472548));
			}
			if (pageSetup.GetFitToPagesTall() != 1)
			{
				writer.WriteAttributeString(FeatureFlags.atbh(472554), EnumTextMapper.FormatInt(pageSetup.GetFitToPagesTall()));
			}
			if (pageSetup.GetFitToPagesWide() != 1)
			{
				writer.WriteAttributeString(FeatureFlags.atbh(472580), EnumTextMapper.FormatInt(pageSetup.GetFitToPagesWide()));
			}
			// The same horizontal DPI value goes into two attributes. This happens only when the
			// value is positive and ResolutionIsOverridden is false.
			if (pageSetup.GetHorizontalDpi() > 0 && !pageSetup.ResolutionIsOverridden)
			{
				writer.WriteAttributeString(FeatureFlags.atbh(472604), EnumTextMapper.FormatInt(pageSetup.GetHorizontalDpi()));
				writer.WriteAttributeString(FeatureFlags.atbh(472634), EnumTextMapper.FormatInt(pageSetup.GetHorizontalDpi()));
			}
			// The color mode is always written. Orientation is written only when nonzero.
			writer.WriteAttributeString(FeatureFlags.atbh(472660), EnumTextMapper.FormatToggleKind(pageSetup.GetColorMode()));
			if ((int)pageSetup.GetOrientation() != 0)
			{
				writer.WriteAttributeString(FeatureFlags.atbh(472686), EnumTextMapper.FormatYesNo(pageSetup.GetOrientation()));
			}
			// Letter paper and scale 100 are left out. Any other value is written as an integer.
			if (pageSetup.GetPaperSize() != cja.PaperSize.Letter)
			{
				writer.WriteAttributeString(FeatureFlags.atbh(472708), EnumTextMapper.FormatInt((int)pageSetup.GetPaperSize()));
			}
			if (pageSetup.GetScale() != 100)
			{
				writer.WriteAttributeString(FeatureFlags.atbh(472730), EnumTextMapper.FormatInt(pageSetup.GetScale()));
			}
			string text = this.exporter.akfl;
			if (text != null)
			{
				writer.WriteAttributeString(FeatureFlags.atbh(472744), text);
			}
			writer.WriteEndElement();
			this.WriteHeaderFooter(writer);
			this.WritePageBreaks(writer);
		}
		/// <summary>
		/// Runs only when atbg(19292) is false. Builds six strings, each joining sections 0, 1 and
		/// 2 through FormatHeaderFooterSection, and writes the wrapper only if at least one string
		/// is non-empty. The children follow a fixed order: header, footer, first-page header,
		/// first-page footer, even-page footer, even-page header. Each is written only when
		/// non-empty.
		/// </summary>
		[Markup2.Flag(true)]
		private void WriteHeaderFooter(XmlTextWriter writer)
		{
			if (FeatureFlags.atbg(19292))
			{
				return;
			}
			App.Printing.PageSetup pageSetup = this.sheet.ActiveRows();
			string text = this.FormatHeaderFooterSection(pageSetup.GetEvenPageFooterSection(0), 0) + this.FormatHeaderFooterSection(pageSetup.GetEvenPageFooterSection(1), 1) + this.FormatHeaderFooterSection(pageSetup.GetEvenPageFooterSection(2), 2);
			string text2 = this.FormatHeaderFooterSection(pageSetup.GetEvenPageHeaderSection(0), 0) + this.FormatHeaderFooterSection(pageSetup.GetEvenPageHeaderSection(1), 1) + this.FormatHeaderFooterSection(pageSetup.GetEvenPageHeaderSection(2), 2);
			string text3 = this.FormatHeaderFooterSection(pageSetup.GetFirstPageHeaderSection(0), 0) + this.FormatHeaderFooterSection(pageSetup.GetFirstPageHeaderSection(1), 1) + this.FormatHeaderFooterSection(pageSetup.GetFirstPageHeaderSection(2), 2);
			string text4 = this.FormatHeaderFooterSection(pageSetup.GetFirstPageFooterSection(0), 0) + this.FormatHeaderFooterSection(pageSetup.GetFirstPageFooterSection(1), 1) + this.FormatHeaderFooterSection(pageSetup.GetFirstPageFooterSection(2), 2);
			string text5 = this.FormatHeaderFooterSection(pageSetup.GetHeaderSection(0), 0) + this.FormatHeaderFooterSection(pageSetup.GetHeaderSection(1), 1) + this.FormatHeaderFooterSection(pageSetup.GetHeaderSection(2), 2);
			string text6 = this.FormatHeaderFooterSection(pageSetup.GetFooterSection(0), 0) + this.FormatHeaderFooterSection(pageSetup.GetFooterSection(1), 1) + this.FormatHeaderFooterSection(pageSetup.GetFooterSection(2), 2);
			if (text.Length > 0 || text2.Length > 0 || text3.Length > 0 || text4.Length > 0 || text5.Length > 0 || text6.Length > 0)
			{
				writer.WriteStartElement(FeatureFlags.atbh(472756));
				// Flag bits 1 and 2 each add a fixed attribute when set. Bits 3 and 4 each add one
				// when clear.
				if (pageSetup.GetFlagBit1())
				{
					writer.WriteAttributeString(FeatureFlags.atbh(472784), FeatureFlags.atbh(472820));
				}
				if (pageSetup.GetFlagBit2())
				{
					writer.WriteAttributeString(FeatureFlags.atbh(472826), FeatureFlags.atbh(472858));
				}
				if (!pageSetup.GetFlagBit3())
				{
					writer.WriteAttributeString(FeatureFlags.atbh(472864), FeatureFlags.atbh(472892));
				}
				if (!pageSetup.GetFlagBit4())
				{
					writer.WriteAttributeString(FeatureFlags.atbh(472898), FeatureFlags.atbh(472934));
				}
				if (text5.Length > 0)
				{
					this.WriteHeaderFooterText(writer, FeatureFlags.atbh(472940), text5);
				}
				if (text6.Length > 0)
				{
					this.WriteHeaderFooterText(writer, FeatureFlags.atbh(472962), text6);
				}
				if (text3.Length > 0)
				{
					this.WriteHeaderFooterText(writer, FeatureFlags.atbh(472984), text3);
				}
				if (text4.Length > 0)
				{
					this.WriteHeaderFooterText(writer, FeatureFlags.atbh(473008), text4);
				}
				if (text.Length > 0)
				{
					this.WriteHeaderFooterText(writer, FeatureFlags.atbh(473032), text);
				}
				if (text2.Length > 0)
				{
					this.WriteHeaderFooterText(writer, FeatureFlags.atbh(473058), text2);
				}
				writer.WriteEndElement();
			}
		}
		/// <summary>
		/// Prefixes a section with a fixed marker for its position (0, 1 or 2), unless the
		/// upper-cased text already contains that position's search string. Because the search runs
		/// on upper-cased text, only an upper-case search string can match. A null section becomes
		/// an empty string, and any other position returns the text unchanged. When atbg(19296) is
		/// true it returns null, which string concatenation in WriteHeaderFooter treats as empty.
		/// </summary>
		private string FormatHeaderFooterSection(string section, int position)
		{
			string result = null;
			if (!FeatureFlags.atbg(19296))
			{
				result = section;
				if (section == null)
				{
					result = "";
				}
				else if (position == 0)
				{
					if (section.ToUpper().IndexOf(FeatureFlags.atbh(473084)) == -1)
					{
						result = FeatureFlags.atbh(473092) + section;
					}
				}
				else if (position == 1)
				{
					if (section.ToUpper().IndexOf(FeatureFlags.atbh(473100)) == -1)
					{
						result = FeatureFlags.atbh(473108) + section;
					}
				}
				else if (position == 2)
				{
					if (section.ToUpper().IndexOf(FeatureFlags.atbh(473116)) == -1)
					{
						result = FeatureFlags.atbh(473124) + section;
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Writes the text as element content. An extra fixed attribute is added first when the
		/// text starts or ends with a fixed string.
		/// </summary>
		[Markup2.Flag(true)]
		private void WriteHeaderFooterText(XmlTextWriter writer, string elementName, string text)
		{
			writer.WriteStartElement(elementName);
			if (text.StartsWith(FeatureFlags.atbh(473132)) || text.EndsWith(FeatureFlags.atbh(473138)))
			{
				writer.WriteAttributeString(FeatureFlags.atbh(473144), null, FeatureFlags.atbh(473166));
			}
			writer.WriteString(text);
			writer.WriteEndElement();
		}
		/// <summary>
		/// Runs only when atbg(19300) is false. Writes horizontal and then vertical breaks, each
		/// group only when its list is non-null and non-empty. Both count attributes of a group
		/// carry that list's Count, and null entries are skipped.
		/// </summary>
		[Markup2.Flag(true)]
		private void WritePageBreaks(XmlTextWriter writer)
		{
			if (FeatureFlags.atbg(19300))
			{
				return;
			}
			if (this.sheet.HorizontalPageBreaks() != null && this.sheet.HorizontalPageBreaks().Count > 0)
			{
				writer.WriteStartElement(FeatureFlags.atbh(473186));
				int count = this.sheet.HorizontalPageBreaks().Count;
				writer.WriteAttributeString(FeatureFlags.atbh(473208), EnumTextMapper.FormatInt(count));
				writer.WriteAttributeString(FeatureFlags.atbh(473222), EnumTextMapper.FormatInt(count));
				for (int i = 0; i < count; i++)
				{
					Limits.RangeLimit rowBreak = this.sheet.HorizontalPageBreaks().BreakAt(i);
					if (rowBreak != null)
					{
						writer.WriteStartElement(FeatureFlags.atbh(473258));
						// Each break writes BaseValue, UpperValue only when nonzero, MaxValue and
						// one fixed attribute.
						writer.WriteAttributeString(FeatureFlags.atbh(473268), EnumTextMapper.FormatInt(rowBreak.BaseValue()));
						if (rowBreak.UpperValue() != 0)
						{
							writer.WriteAttributeString(FeatureFlags.atbh(473276), EnumTextMapper.FormatInt(rowBreak.UpperValue()));
						}
						writer.WriteAttributeString(FeatureFlags.atbh(473286), EnumTextMapper.FormatInt(rowBreak.MaxValue()));
						writer.WriteAttributeString(FeatureFlags.atbh(473296), FeatureFlags.atbh(473306));
						writer.WriteEndElement();
					}
				}
				writer.WriteEndElement();
			}
			if (this.sheet.VerticalPageBreaks() != null && this.sheet.VerticalPageBreaks().Count > 0)
			{
				writer.WriteStartElement(FeatureFlags.atbh(473312));
				int count2 = this.sheet.VerticalPageBreaks().Count;
				writer.WriteAttributeString(FeatureFlags.atbh(473334), EnumTextMapper.FormatInt(count2));
				writer.WriteAttributeString(FeatureFlags.atbh(473348), EnumTextMapper.FormatInt(count2));
				for (int j = 0; j < count2; j++)
				{
					Bounds.BoundLimit columnBreak = this.sheet.VerticalPageBreaks().BreakAt(j);
					if (columnBreak != null)
					{
						writer.WriteStartElement(FeatureFlags.atbh(473384));
						writer.WriteAttributeString(FeatureFlags.atbh(473394), EnumTextMapper.FormatInt(columnBreak.BaseValue()));
						if (columnBreak.UpperValue() != 0)
						{
							writer.WriteAttributeString(FeatureFlags.atbh(473402), EnumTextMapper.FormatInt(columnBreak.UpperValue()));
						}
						writer.WriteAttributeString(FeatureFlags.atbh(473412), EnumTextMapper.FormatInt(columnBreak.MaxValue()));
						writer.WriteAttributeString(FeatureFlags.atbh(473422), FeatureFlags.atbh(473432));
						writer.WriteEndElement();
					}
				}
				writer.WriteEndElement();
			}
		}
		/// <summary>
		/// Writes the used range from the first column and row to the last column and row. Rows
		/// become one-based, so a last row index of 9 is written as 10. When LastColumn(0) or
		/// GetLastRowIndexBefore(0) is negative, a fixed fallback attribute is written instead.
		/// </summary>
		[Markup2.Flag(true)]
		private void WriteDimension(XmlTextWriter writer)
		{
			if (FeatureFlags.atbg(19304))
			{
				return;
			}
			writer.WriteStartElement(FeatureFlags.atbh(473438));
			if (this.sheet.SheetData().LastColumn(0) >= 0 && this.sheet.SheetData().GetLastRowIndexBefore(0) >= 0)
			{
				string text = SpreadsheetUtils.ToColumnLetters(this.sheet.SheetData().FirstColumn()) + (this.sheet.SheetData().FirstRow() + 1) + FeatureFlags.atbh(473460) + SpreadsheetUtils.ToColumnLetters(this.sheet.SheetData().LastColumn(0)) + (this.sheet.SheetData().GetLastRowIndexBefore(0) + 1);
				writer.WriteAttributeString(FeatureFlags.atbh(473466), text);
			}
			else
			{
				writer.WriteAttributeString(FeatureFlags.atbh(473476), FeatureFlags.atbh(473486));
			}
			writer.WriteEndElement();
		}
		/// <summary>
		/// Writes a wrapper holding one view element. Its attributes come from the workbook's
		/// window protection, sheet bits 0, 1, 2, 4, 6, 7 and 9, the tab color index,
		/// OrientationValue, ReferenceSize, DimensionsArray and the top-left cell. An optional pane
		/// child follows, then one child per selection in the kept SheetViewState.
		/// </summary>
		[Markup2.Flag(true)]
		private void WriteSheetViews(XmlTextWriter writer)
		{
			if (FeatureFlags.atbg(19308))
			{
				return;
			}
			writer.WriteStartElement(FeatureFlags.atbh(473500));
			writer.WriteStartElement(FeatureFlags.atbh(473524));
			if (this.workbook.Worksheets().IsWindowsProtected())
			{
				writer.WriteAttributeString(FeatureFlags.atbh(473546), FeatureFlags.atbh(473582));
			}
			if (this.sheet.Bit0Set())
			{
				writer.WriteAttributeString(FeatureFlags.atbh(473588), FeatureFlags.atbh(473616));
			}
			if (!this.sheet.Bit1Set())
			{
				writer.WriteAttributeString(FeatureFlags.atbh(473622), FeatureFlags.atbh(473652));
			}
			if (!this.sheet.Bit2Set())
			{
				writer.WriteAttributeString(FeatureFlags.atbh(473658), FeatureFlags.atbh(473696));
			}
			if (!this.sheet.Bit4Set())
			{
				writer.WriteAttributeString(FeatureFlags.atbh(473702), FeatureFlags.atbh(473724));
			}
			if (this.sheet.Bit6Set())
			{
				writer.WriteAttributeString(FeatureFlags.atbh(473730), FeatureFlags.atbh(473756));
			}
			if (this.sheet.Bit9Set())
			{
				writer.WriteAttributeString(FeatureFlags.atbh(473762), FeatureFlags.atbh(473788));
			}
			if (!this.sheet.Bit7Set())
			{
				writer.WriteAttributeString(FeatureFlags.atbh(473794), FeatureFlags.atbh(473834));
			}
			// The tab color index is used only when below 64. In that case a fixed attribute is
			// written here, and the index itself is written later, after the size attributes.
			int num = this.sheet.TabColorIndexField();
			if (num < 64)
			{
				writer.WriteAttributeString(FeatureFlags.atbh(473840), FeatureFlags.atbh(473876));
			}
			string text = EnumTextMapper.FormatSizeUnitText(this.sheet.OrientationValue());
			if (text != null)
			{
				writer.WriteAttributeString(FeatureFlags.atbh(473882), text);
			}
			// In PageLayout orientation, a sheet without gridlines gets one more fixed attribute.
			if (this.sheet.OrientationValue() == awu.CalcMode.PageLayout && !this.sheet.ShowGridlinesValue())
			{
				writer.WriteAttributeString(FeatureFlags.atbh(473894), FeatureFlags.atbh(473916));
			}
			// ReferenceSize and the three DimensionsArray entries are written only when they
			// differ from 100, 100, 60 and 100 respectively.
			if (this.sheet.ReferenceSize() != 100)
			{
				writer.WriteAttributeString(FeatureFlags.atbh(473922), EnumTextMapper.FormatInt(this.sheet.ReferenceSize()));
			}
			if (this.sheet.DimensionsArray()[0] != 100)
			{
				writer.WriteAttributeString(FeatureFlags.atbh(473944), EnumTextMapper.FormatInt(this.sheet.DimensionsArray()[0]));
			}
			if (this.sheet.DimensionsArray()[1] != 60)
			{
				writer.WriteAttributeString(FeatureFlags.atbh(473978), EnumTextMapper.FormatInt(this.sheet.DimensionsArray()[1]));
			}
			if (this.sheet.DimensionsArray()[2] != 100)
			{
				writer.WriteAttributeString(FeatureFlags.atbh(474030), EnumTextMapper.FormatInt(this.sheet.DimensionsArray()[2]));
			}
			if (num < 64)
			{
				writer.WriteAttributeString(FeatureFlags.atbh(474080), EnumTextMapper.FormatInt(num));
			}
			writer.WriteAttributeString(FeatureFlags.atbh(474098), FeatureFlags.atbh(474130));
			// The top-left cell takes OffsetYValue as the column and OffsetXValue + 1 as the row.
			// For example, 0 and 4 give ToColumnLetters(0) followed by 5.
			string value = SpreadsheetUtils.ToColumnLetters(this.sheet.OffsetYValue()) + EnumTextMapper.FormatInt(this.sheet.OffsetXValue() + 1);
			writer.WriteAttributeString(FeatureFlags.atbh(474136), value);
			// Pane attributes arpq and arpr are left out when 0.0, and arps and arpt when null.
			// arpp is always written.
			aog.SheetViewState view = aog.SheetViewState.GetKept(this.sheet);
			if (view.Pane != null)
			{
				m.SheetViewPane pane = view.Pane;
				writer.WriteStartElement(FeatureFlags.atbh(474162));
				if (pane.arpq != 0.0)
				{
					writer.WriteAttributeString(FeatureFlags.atbh(474174), EnumTextMapper.FormatDouble(pane.arpq));
				}
				if (pane.arpr != 0.0)
				{
					writer.WriteAttributeString(FeatureFlags.atbh(474190), EnumTextMapper.FormatDouble(pane.arpr));
				}
				if (pane.arps != null)
				{
					writer.WriteAttributeString(FeatureFlags.atbh(474206), pane.arps);
				}
				if (pane.arpt != null)
				{
					writer.WriteAttributeString(FeatureFlags.atbh(474232), pane.arpt);
				}
				writer.WriteAttributeString(FeatureFlags.atbh(474256), pane.arpp);
				writer.WriteEndElement();
			}
			ArrayList arrayList = view.Selections;
			// Each selection writes arpu and arpv when non-null, arpw when nonzero and arpx when
			// non-empty.
			for (int i = 0; i < arrayList.Count; i++)
			{
				ats.SheetViewSelection selection = (ats.SheetViewSelection)arrayList[i];
				writer.WriteStartElement(FeatureFlags.atbh(474270));
				if (selection.arpu != null)
				{
					writer.WriteAttributeString(FeatureFlags.atbh(474292), selection.arpu);
				}
				if (selection.arpv != null)
				{
					writer.WriteAttributeString(FeatureFlags.atbh(474304), selection.arpv);
				}
				if (selection.arpw != 0)
				{
					writer.WriteAttributeString(FeatureFlags.atbh(474328), EnumTextMapper.FormatInt(selection.arpw));
				}
				if (selection.arpx != null && selection.arpx.Length > 0)
				{
					writer.WriteAttributeString(FeatureFlags.atbh(474356), selection.arpx);
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
		/// <summary>
		/// Writes a count attribute and one child per MergedRegions entry as an A1 range. Skipped
		/// when the list is empty or atbg(19312) is true.
		/// </summary>
		[Markup2.Flag(true)]
		private void WriteRegions(XmlTextWriter writer)
		{
			if (FeatureFlags.atbg(19312))
			{
				return;
			}
			if (this.sheet.SheetData().MergedRegions().Count == 0)
			{
				return;
			}
			writer.WriteStartElement(FeatureFlags.atbh(474370));
			App.Ranges2.RegionList regions = this.sheet.SheetData().MergedRegions();
			writer.WriteAttributeString(FeatureFlags.atbh(474394), EnumTextMapper.FormatInt(regions.Count));
			for (int i = 0; i < regions.Count; i++)
			{
				Geometry3.Extent region = regions.GetRegion(i);
				writer.WriteStartElement(FeatureFlags.atbh(474408));
				writer.WriteAttributeString(FeatureFlags.atbh(474430), EnumTextMapper.FormatRangeA1(region));
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		/// <summary>
		/// Adds attributes to the row element that WriteSheetData has just opened, so it must run
		/// before any cell child. A span from firstTick + 1 to lastTick + 1 appears only when
		/// lastTick &gt; firstTick: 0 and 4 give 1, a separator, then 5, while -1 for both
		/// suppresses it. A style, with a fixed companion attribute, is written only for style
		/// above -1 found in builder.afaw.
		/// </summary>
		[Markup2.Flag(true)]
		private void WriteRowAttributes(App.Sequencing.EventList row, int style, int firstTick, int lastTick, XmlTextWriter writer)
		{
			if (FeatureFlags.atbg(19316))
			{
				if (lastTick > firstTick)
				{
					writer.WriteAttributeString(FeatureFlags.atbh(474440), firstTick + 1 + FeatureFlags.atbh(474454) + (lastTick + 1));
				}
				if (style > -1 && this.builder.afaw.Contains(style))
				{
					string text = (string)this.builder.afaw[style];
					writer.WriteAttributeString(FeatureFlags.atbh(474460), text);
					writer.WriteAttributeString(FeatureFlags.atbh(474466), FeatureFlags.atbh(474494));
				}
				// GetDurationBeats is always written, through FormatDouble. The remaining flags
				// are written only when they differ: not enabled, disabled, a nonzero layer and
				// marked.
				double value = row.GetDurationBeats();
				writer.WriteAttributeString(FeatureFlags.atbh(474500), EnumTextMapper.FormatDouble(value));
				if (!row.IsEnabled())
				{
					writer.WriteAttributeString(FeatureFlags.atbh(474508), FeatureFlags.atbh(474536));
				}
				if (row.IsDisabled())
				{
					writer.WriteAttributeString(FeatureFlags.atbh(474542), FeatureFlags.atbh(474558));
				}
				if (row.LayerIndex() != 0)
				{
					writer.WriteAttributeString(FeatureFlags.atbh(474564), EnumTextMapper.FormatByte(row.LayerIndex()));
				}
				if (row.IsMarked())
				{
					writer.WriteAttributeString(FeatureFlags.atbh(474592), FeatureFlags.atbh(474614));
				}
			}
		}
		/// <summary>
		/// Streams rows and their cells from a source into the data element. For each row from
		/// NextGroup it writes the row number (trackIndex + 1) and the row attributes. Each cell
		/// from NextItem that passes the blank filter then gets a reference, style, type, formula
		/// and value. previousColumn holds the last written column in the row, so a cell that
		/// directly follows it can leave out its reference.
		/// </summary>
		private void WriteSheetData(XmlTextWriter writer)
		{
			if (FeatureFlags.atbg(19320))
			{
				// SetSheet on akew.phw runs before any row is read, so that later GetColumnStyle
				// calls answer for this sheet.
				this.exporter.akew.phw.SetSheet(this.sheet);
				writer.WriteStartElement(FeatureFlags.atbh(474620));
				bgj.CellSourceBase source = null;
				bool mapped = false;
				// When piu exists and OpenSheet returns a source, cells come from that source and mapped
				// is set. This turns on style remapping and suppresses row spans. In every other
				// case a GroupedCursor walks the sheet directly.
				if (this.exporter.akew.piu != null)
				{
					source = this.exporter.akew.piu.OpenSheet(this.sheet);
					if (source == null)
					{
						source = new App.Collections7.GroupedCursor(this.sheet);
					}
					else
					{
						mapped = true;
					}
				}
				else
				{
					source = new App.Collections7.GroupedCursor(this.sheet);
				}
				string rowNumber = null;
				App.Sequencing.EventList row = null;
				Evaluation2.Cell cell = null;
				// Starts at -2 so that the first written cell, column 0 included, is never treated
				// as directly after the previous one. It is reset at the start of each row.
				int previousColumn = -2;
				while ((row = source.NextGroup()) != null)
				{
					previousColumn = -2;
					rowNumber = EnumTextMapper.FormatInt(row.trackIndex + 1);
					writer.WriteStartElement(FeatureFlags.atbh(474642));
					writer.WriteAttributeString(FeatureFlags.atbh(474652), rowNumber);
					bool hasReference = row.HasReference();
					int rowStyle = row.Channel();
					// With a mapped source, a row that has a reference gets its style remapped
					// through MapStyleIndex, unless the row is an ExportFilter.
					if (mapped)
					{
						if (hasReference && !(row is Writers.ExportFilter))
						{
							rowStyle = this.exporter.akew.piu.MapStyleIndex(rowStyle);
						}
					}
					// Row spans come from FirstTick and LastTick only for an unmapped source whose
					// row has events. Otherwise -1 and -1 suppress them. A row without a reference
					// passes style -1, so it gets no style attribute.
					if (!mapped && row.HasEvents())
					{
						this.WriteRowAttributes(row, hasReference ? rowStyle : -1, row.FirstTick(), row.LastTick(), writer);
					}
					else
					{
						this.WriteRowAttributes(row, hasReference ? rowStyle : -1, -1, -1, writer);
					}
					while ((cell = source.NextItem()) != null)
					{
						int style = cell.GetStoredStyleIndex();
						// A blank cell is written only if it has a stored style and that style is
						// not 15. It is also written when the row has a reference or the column
						// style from GetColumnStyle is not 15. Otherwise it is skipped entirely and does not
						// advance previousColumn.
						if (!cell.IsBlank() || style != -1 && (style != 15 || hasReference || this.exporter.akew.phw.GetColumnStyle(cell.GetColumn()) != 15))
						{
							// A cell without a stored style takes the row style when the row has a
							// reference, and the column style from GetColumnStyle otherwise.
							if (style == -1)
							{
								if (row.HasReference())
								{
									style = rowStyle;
								}
								else
								{
									style = this.exporter.akew.phw.GetColumnStyle(cell.GetColumn());
								}
							}
							writer.WriteStartElement(FeatureFlags.atbh(474658));
							// The reference is left out when writeAllIndexes is false and the cell
							// directly follows the last written one. For example, written cells in
							// columns 3 and 4 give a reference only on column 3, while columns 3
							// and 5 both get one.
							if (this.writeAllIndexes || cell.GetColumn() != previousColumn + 1)
							{
								writer.WriteAttributeString(FeatureFlags.atbh(474664), this.GetCellReference(rowNumber, cell));
							}
							Spreadsheet.Cells2.ExtendedCell extendedCell = null;
							// Styles -1 and 15 write no style attribute. Any other index is looked
							// up in builder.afaw, and nothing is written when the entry is missing
							// or equals a fixed string.
							if (style != -1 && style != 15)
							{
								// With a mapped source, plain cells have their style index
								// translated through MapStyleIndex, while ExtendedCell instances keep their
								// index unchanged.
								if (mapped)
								{
									if (cell is Spreadsheet.Cells2.ExtendedCell)
									{
										extendedCell = (Spreadsheet.Cells2.ExtendedCell)cell;
									}
									else
									{
										style = this.exporter.akew.piu.MapStyleIndex(style);
									}
								}
								object obj = this.builder.afaw[style];
								if (obj != null)
								{
									string text = (string)obj;
									if (text != FeatureFlags.atbh(474670))
									{
										writer.WriteAttributeString(FeatureFlags.atbh(474676), text);
									}
								}
							}
							string typeName = null;
							string valueText = null;
							// typeName and valueText are filled according to the value type. A
							// type with no case below leaves both null, so the cell gets no type
							// attribute and no value child.
							bool isFormula = cell.IsFormula();
							switch (cell.GetValueType())
							{
							case Cells4.CellKind.Boolean:
								typeName = FeatureFlags.atbh(474682);
								valueText = cell.GetBoolValue() ? FeatureFlags.atbh(474694) : FeatureFlags.atbh(474688);
								break;
							case Cells4.CellKind.Error:
								typeName = FeatureFlags.atbh(474700);
								// An error's text comes from GetValueForFormat, unless that is
								// null or equals a fixed string, in which case a fixed fallback is
								// used.
								if (cell.GetValueForFormat() != null && FeatureFlags.atbh(474706) != cell.GetValueForFormat().ToString())
								{
									valueText = cell.GetValueForFormat().ToString();
								}
								else
								{
									valueText = FeatureFlags.atbh(474752);
								}
								break;
							case Cells4.CellKind.Number:
							case Cells4.CellKind.Date:
								typeName = FeatureFlags.atbh(474770);
								// Number and Date share one type and write GetDoubleValue in the
								// invariant culture, so the decimal separator is always '.'.
								valueText = cell.GetDoubleValue().ToString(CultureInfo.InvariantCulture);
								break;
							case Cells4.CellKind.Text:
							{
								// Text cells branch on GetDisplayValue. A ScopedName writes an
								// index or an inline name, and a string writes an index or inline
								// text. Any other object leaves typeName and valueText null.
								object displayValue = cell.GetDisplayValue();
								if (displayValue is Tokens2.ScopedName)
								{
									typeName = FeatureFlags.atbh(474776);
									int index = ((Tokens2.ScopedName)displayValue).uri;
									// A name index at or above typ is not written as-is. It is
									// either renumbered through GetStringIndex, or the name itself is written
									// inline under a different type string.
									if (this.exporter.akew.piu != null && index >= this.exporter.akew.piu.baseStringCount)
									{
										if (this.exporter.akew.piu.source.aetg())
										{
											valueText = EnumTextMapper.FormatInt(this.exporter.akew.piu.GetStringIndex(((Tokens2.ScopedName)displayValue).Name, true));
										}
										else
										{
											typeName = FeatureFlags.atbh(474782);
											valueText = EnumTextMapper.EncodeName(((Tokens2.ScopedName)displayValue).Name);
										}
									}
									else
									{
										valueText = EnumTextMapper.FormatInt(index);
									}
								}
								else if (displayValue is string)
								{
									// Only non-formula string cells from a mapped source whose
									// ExtendedCell has isRelative set are renumbered through GetStringIndex.
									// All other strings are written inline after EncodeName.
									if (!isFormula && mapped && (extendedCell != null || cell is Spreadsheet.Cells2.ExtendedCell) && ((Spreadsheet.Cells2.ExtendedCell)cell).isRelative)
									{
										typeName = FeatureFlags.atbh(474792);
										valueText = EnumTextMapper.FormatInt(this.exporter.akew.piu.GetStringIndex((string)displayValue, true));
										break;
									}
									typeName = FeatureFlags.atbh(474798);
									valueText = EnumTextMapper.EncodeName((string)displayValue);
								}
								break;
							}
							}
							// The type attribute is skipped when it equals one fixed string, so
							// that type is never written out.
							if (typeName != null && typeName != FeatureFlags.atbh(474808))
							{
								writer.WriteAttributeString(FeatureFlags.atbh(474814), typeName);
							}
							if (isFormula)
							{
								// An array formula cell writes its formula only when IsShared is
								// true. Otherwise it gets no formula child.
								if (cell.IsArrayFormulaCell())
								{
									if (cell.IsShared())
									{
										this.WriteFormula(writer, cell, false, -1);
									}
								}
								else if (cell.IsSpillAnchor())
								{
									// A spill anchor with a shared formula is appended to
									// sharedFormulaCells, and its position in that list becomes
									// the shared index written with it. The list lives as long as
									// this writer, so indexes keep rising across rows. Later cells
									// look up their anchor with IndexOf, so an anchor must be
									// written before the cells that use it. A cell whose anchor is
									// not in the list writes no formula element.
									if (cell.HasSharedFormula())
									{
										int sharedIndex = this.sharedFormulaCells.Add(cell);
										this.WriteFormula(writer, cell, true, sharedIndex);
									}
									else
									{
										Evaluation2.Cell anchor = cell.FindAnchorCell();
										int anchorIndex = this.sharedFormulaCells.IndexOf(anchor);
										if (anchorIndex != -1)
										{
											// The dependent cell's element has a flag when
											// IsInSharedRange(anchor) is true, plus a fixed type
											// attribute and the anchor's index.
											writer.WriteStartElement(FeatureFlags.atbh(474820));
											if (cell.IsInSharedRange(anchor))
											{
												writer.WriteAttributeString(FeatureFlags.atbh(474826), FeatureFlags.atbh(474834));
											}
											writer.WriteAttributeString(FeatureFlags.atbh(474840), FeatureFlags.atbh(474846));
											writer.WriteAttributeString(FeatureFlags.atbh(474862), EnumTextMapper.FormatInt(anchorIndex));
											writer.WriteEndElement();
										}
									}
								}
								else if (cell.IsArrayElement())
								{
									// An array element with shared info writes a fixed attribute,
									// the A1 bounds and two yes/no attributes from HasPrimaryFlag
									// and HasPrimaryName. Names follow: both names when the flag
									// is set, only the primary name when only HasPrimaryName
									// holds, and otherwise only the alt name.
									Identity.ArchiveEntry entry = cell.GetSharedInfo();
									if (entry != null)
									{
										writer.WriteStartElement(FeatureFlags.atbh(474870));
										string bounds = EnumTextMapper.FormatRangeA1(entry.Bounds);
										writer.WriteAttributeString(FeatureFlags.atbh(474876), FeatureFlags.atbh(474882));
										writer.WriteAttributeString(FeatureFlags.atbh(474904), bounds);
										writer.WriteAttributeString(FeatureFlags.atbh(474914), entry.HasPrimaryFlag() ? FeatureFlags.atbh(474932) : FeatureFlags.atbh(474926));
										writer.WriteAttributeString(FeatureFlags.atbh(474938), entry.HasPrimaryName() ? FeatureFlags.atbh(474954) : FeatureFlags.atbh(474948));
										if (entry.HasPrimaryFlag())
										{
											writer.WriteAttributeString(FeatureFlags.atbh(474960), entry.GetPrimaryName());
											writer.WriteAttributeString(FeatureFlags.atbh(474968), entry.GetAltName());
										}
										else if (entry.HasPrimaryName())
										{
											writer.WriteAttributeString(FeatureFlags.atbh(474976), entry.GetPrimaryName());
										}
										else
										{
											writer.WriteAttributeString(FeatureFlags.atbh(474984), entry.GetAltName());
										}
										if (entry.IsReadOnly())
										{
											writer.WriteAttributeString(FeatureFlags.atbh(474992), FeatureFlags.atbh(475004));
										}
										if (entry.IsHidden())
										{
											writer.WriteAttributeString(FeatureFlags.atbh(475010), FeatureFlags.atbh(475022));
										}
										writer.WriteEndElement();
									}
								}
								else
								{
									// A plain formula is written only when its display text is
									// non-empty, and its leading '=' is removed first.
									string formulaText = cell.GetFormulaForDisplay();
									if (formulaText != null && formulaText.Length > 0)
									{
										writer.WriteStartElement(FeatureFlags.atbh(475028));
										if (cell.IsInSharedRange(null))
										{
											writer.WriteAttributeString(FeatureFlags.atbh(475034), FeatureFlags.atbh(475042));
										}
										string args = EnumTextMapper.TrimLeadingEquals(formulaText);
										writer.WriteString(args);
										writer.WriteEndElement();
									}
								}
							}
							// A non-null empty valueText writes an empty value element through
							// WriteElementString. A null valueText writes no value child.
							if (valueText != null)
							{
								if (valueText.Length > 0)
								{
									writer.WriteStartElement(FeatureFlags.atbh(475048));
									writer.WriteString(valueText);
									writer.WriteEndElement();
								}
								else
								{
									writer.WriteElementString(FeatureFlags.atbh(475054), null);
								}
							}
							writer.WriteEndElement();
							// previousColumn moves only for written cells. A skipped blank
							// therefore breaks the run, and the next written cell gets its
							// reference.
							previousColumn = cell.GetColumn();
						}
					}
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
		}
		/// <summary>
		/// Writes a formula element for array or shared formulas. An optional flag from
		/// IsInSharedRange(null) comes first, then either a fixed shared type with sharedIndex or a
		/// fixed other type. The GetFormulaInfo region follows as an A1 range, then the formula
		/// text without its '='. sharedIndex is used only when shared is true, and the array path
		/// passes -1.
		/// </summary>
		private void WriteFormula(XmlTextWriter writer, Evaluation2.Cell cell, bool shared, int sharedIndex)
		{
			if (FeatureFlags.atbg(19324))
			{
				string text = cell.GetFormulaForDisplay();
				writer.WriteStartElement(FeatureFlags.atbh(475060));
				if (cell.IsInSharedRange(null))
				{
					writer.WriteAttributeString(FeatureFlags.atbh(475066), FeatureFlags.atbh(475074));
				}
				if (shared)
				{
					writer.WriteAttributeString(FeatureFlags.atbh(475080), FeatureFlags.atbh(475086));
					writer.WriteAttributeString(FeatureFlags.atbh(475102), EnumTextMapper.FormatInt(sharedIndex));
				}
				else
				{
					writer.WriteAttributeString(FeatureFlags.atbh(475110), FeatureFlags.atbh(475116));
				}
				string value = EnumTextMapper.FormatRangeA1(cell.GetFormulaInfo().GetRegion());
				writer.WriteAttributeString(FeatureFlags.atbh(475130), value);
				string value2 = EnumTextMapper.TrimLeadingEquals(text);
				writer.WriteString(value2);
				writer.WriteEndElement();
			}
		}
		/// <summary>
		/// Builds a reference from cached column letters plus the row number, which the caller has
		/// already formatted. The Hashtable indexer returns null for a missing key, which triggers
		/// one ToColumnLetters call. The result is then stored and reused for that column in every
		/// later row.
		/// </summary>
		private string GetCellReference(string rowNumber, Evaluation2.Cell cell)
		{
			object obj = this.columnLetters[cell.GetColumn()];
			string result;
			if (obj != null)
			{
				result = (string)obj;
			}
			else
			{
				result = SpreadsheetUtils.ToColumnLetters(cell.GetColumn());
				this.columnLetters[cell.GetColumn()] = result;
			}
			return result + rowNumber;
		}
		/// <summary>
		/// Writes the format element. The base width and row height are always present. With a
		/// nonzero standard width, the base width is that width plus 5 divided by char width,
		/// because division binds first: width 8 and char width 7 give 8 + 0.714 = 8.714. A
		/// standard width of 0 writes 0.
		/// </summary>
		private void WriteSheetFormat(XmlTextWriter writer)
		{
			if (FeatureFlags.atbg(19328))
			{
				return;
			}
			writer.WriteStartElement(FeatureFlags.atbh(475140));
			double num = 0.0;
			if (this.sheet.SheetData().GetColumns().GetStandardWidth() != 0.0)
			{
				num = this.sheet.SheetData().GetColumns().GetStandardWidth() + 5.0 / this.workbook.Worksheets().GetCharWidth();
			}
			writer.WriteAttributeString(FeatureFlags.atbh(475170), EnumTextMapper.FormatDouble(num));
			writer.WriteAttributeString(FeatureFlags.atbh(475204), EnumTextMapper.FormatDouble(this.sheet.SheetData().RowHeight()));
			// The custom-height flag is written when IsDefaultRowHeightUnset is false. The hidden
			// flag is written when rows are hidden by default. Column and row outline levels are
			// written only when nonzero.
			if (!this.sheet.SheetData().IsDefaultRowHeightUnset())
			{
				writer.WriteAttributeString(FeatureFlags.atbh(475240), FeatureFlags.atbh(475268));
			}
			if (this.sheet.SheetData().AreRowsHiddenByDefault())
			{
				writer.WriteAttributeString(FeatureFlags.atbh(475274), FeatureFlags.atbh(475298));
			}
			if (this.sheet.SheetData().GetMaxColumnOutlineLevel() != 0)
			{
				writer.WriteAttributeString(FeatureFlags.atbh(475304), EnumTextMapper.FormatByte(this.sheet.SheetData().GetMaxColumnOutlineLevel()));
			}
			if (this.sheet.SheetData().GetMaxRowOutlineLevel() != 0)
			{
				writer.WriteAttributeString(FeatureFlags.atbh(475338), EnumTextMapper.FormatByte(this.sheet.SheetData().GetMaxRowOutlineLevel()));
			}
			writer.WriteEndElement();
		}
		/// <summary>
		/// Writes column elements in index order, merging runs of adjacent columns with the same
		/// format. Gaps are filled with a copy of a custom default column when there is one. num is
		/// the lowest index a default fill may start from: 16383 without a custom default,
		/// otherwise that default's index. num2 is the first index after the last run written.
		/// Indexes are zero-based, and 16383 is the last index any fill reaches.
		/// </summary>
		private void WriteColumns(XmlTextWriter writer)
		{
			if (FeatureFlags.atbg(19332))
			{
				return;
			}
			// A sheet with no columns writes nothing unless its default column (defaultColumn) passes
			// method_18.
			pk.ColumnCollection columns = this.sheet.SheetData().GetColumns();
			if (columns.Count == 0)
			{
				if (columns.defaultColumn == null || !columns.defaultColumn.IsCustom())
				{
					return;
				}
			}
			writer.WriteStartElement(FeatureFlags.atbh(475372));
			buu.CellFormatBuilder defaultColumn = columns.defaultColumn;
			int num = 16383;
			if (defaultColumn != null)
			{
				if (defaultColumn.IsCustom())
				{
					// SetIndex is later called on this new object rather than on columns.defaultColumn, so the
					// sheet's own default is left unchanged. Its index becomes the lowest start
					// for default fills.
					buu.CellFormatBuilder copy = new buu.CellFormatBuilder(defaultColumn.Index(), this.sheet, columns.GetStandardWidth(), defaultColumn);
					defaultColumn = copy;
					num = copy.Index();
				}
				else
				{
					defaultColumn = null;
				}
			}
			int num2 = 0;
			for (int i = 0; i < columns.Count; i++)
			{
				buu.CellFormatBuilder column = columns.GetAt(i);
				// A gap before a run is filled when the run does not start at num2, a default
				// exists and the run starts above num. The fill starts at the larger of num2 and
				// num and stops just before the run. For example, with num 0, num2 3 and a run at
				// 7, the default is written at 3 with span 7 - 3 - 1 = 3, covering 3 to 6.
				if (column.Index() - num2 != 0 && defaultColumn != null && column.Index() > num)
				{
					if (num2 < num)
					{
						num2 = num;
					}
					defaultColumn.SetIndex(num2);
					this.WriteColumn(writer, defaultColumn, column.Index() - num2 - 1);
				}
				column.StyleIndex();
				int num3 = 0;
				// i moves past every following column whose index is exactly one higher and that
				// HasSameFormat accepts as a match. The i-- then undoes the last step so the for loop's i++
				// lands on the first column that was not merged. For example, columns 2, 3 and 4
				// alike, followed by 6, give one element for 2 with span 2; 6 starts a new run.
				i++;
				while (i < columns.Count)
				{
					buu.CellFormatBuilder next = columns.GetAt(i);
					if (next.Index() != column.Index() + num3 + 1 || !column.HasSameFormat(next))
					{
						break;
					}
					num3++;
					i++;
				}
				i--;
				this.WriteColumn(writer, column, num3);
				// num2 moves past the run just written. A run at 2 with span 2 sets it to 5.
				num2 = column.Index() + num3 + 1;
			}
			// A final fill runs from the larger of num2 and num up to 16383, written only when a
			// default exists and num2 is at most 16383. For example, num2 10 gives span 16373.
			if (defaultColumn != null && num2 <= 16383)
			{
				if (num2 < num)
				{
					num2 = num;
				}
				defaultColumn.SetIndex(num2);
				this.WriteColumn(writer, defaultColumn, 16383 - num2);
			}
			writer.WriteEndElement();
		}
		/// <summary>
		/// Writes one column element from index + 1 to index + 1 + span, using one-based numbers,
		/// so span 0 covers a single column. The style is written only when its index is not 15,
		/// 4095 or 0 and builder.afaw holds it. A hidden column writes the hidden flag and never
		/// the best-fit flag. One fixed attribute is always written.
		/// </summary>
		[Markup2.Flag(true)]
		private void WriteColumn(XmlTextWriter writer, buu.CellFormatBuilder column, int span)
		{
			if (FeatureFlags.atbg(19336))
			{
				return;
			}
			writer.WriteStartElement(FeatureFlags.atbh(475384));
			writer.WriteAttributeString(FeatureFlags.atbh(475394), EnumTextMapper.FormatInt(column.Index() + 1));
			string value = null;
			int num = column.StyleIndex();
			if (num != 15)
			{
				if (num != 4095)
				{
					if (num != 0)
					{
						if (this.builder.afaw.ContainsKey(num))
						{
							value = (string)this.builder.afaw[num];
						}
					}
				}
			}
			int value2 = column.Index() + 1 + span;
			writer.WriteAttributeString(FeatureFlags.atbh(475404), EnumTextMapper.FormatInt(value2));
			// GetColumnWidth returns a whole number, so the written width is that integer divided
			// by char width. For example, 74 with char width 7 gives about 10.571.
			double value3 = (double)this.GetColumnWidth(column) / (double)this.workbook.Worksheets().GetCharWidth();
			writer.WriteAttributeString(FeatureFlags.atbh(475414), EnumTextMapper.FormatDouble(value3));
			if (value != null)
			{
				writer.WriteAttributeString(FeatureFlags.atbh(475428), value);
			}
			if (column.IsHidden())
			{
				writer.WriteAttributeString(FeatureFlags.atbh(475442), FeatureFlags.atbh(475458));
			}
			else
			{
				if (column.IsBestFit())
				{
					writer.WriteAttributeString(FeatureFlags.atbh(475464), FeatureFlags.atbh(475482));
				}
			}
			writer.WriteAttributeString(FeatureFlags.atbh(475488), FeatureFlags.atbh(475514));
			if (column.OutlineLevel() != 0)
			{
				writer.WriteAttributeString(FeatureFlags.atbh(475520), EnumTextMapper.FormatByte(column.OutlineLevel()));
			}
			if (column.IsCollapsed())
			{
				writer.WriteAttributeString(FeatureFlags.atbh(475548), FeatureFlags.atbh(475570));
			}
			writer.WriteEndElement();
		}
		/// <summary>
		/// Converts a column width in characters to a whole number, adding padding of charWidth *
		/// GetPaddingRatio / 256 rounded to nearest. Widths above 1 are rounded on their own and
		/// the padding is added after: width 10, char width 7 and ratio 128 give 70 + (int)(3.5 +
		/// 0.5) = 74. Widths of 1 or less scale the padding too: width 0.5 gives (int)(0.5 * 11 +
		/// 0.5) = 6, and width 0 gives 0.
		/// </summary>
		private int GetColumnWidth(buu.CellFormatBuilder column)
		{
			Runtime2.Workbook2 book = null;
			int num2 = 0;
			if (!FeatureFlags.atbg(19340))
			{
				book = this.workbook.Worksheets();
				double num = column.Width();
				if (num > 1.0)
				{
					num2 = (int)(num * book.GetCharWidth() + 0.5);
				}
				else
				{
					return (int)(num * (book.GetCharWidth() + (int)(book.GetCharWidth() * book.GetPaddingRatio() / 256.0 + 0.5)) + 0.5);
				}
			}
			int num3 = (int)(book.GetCharWidth() * book.GetPaddingRatio() / 256.0 + 0.5);
			return num2 + num3;
		}
		/// <summary>
		/// Writes each akex entry, cast to RecordEntry, as a child with its extent as an A1 range.
		/// The name goes through the namespace overload when non-empty. The address is written only
		/// when Mode is 2. The screen tip and display text are written when non-empty. Nothing is
		/// written unless atbg(19344) holds and akex is non-null and non-empty.
		/// </summary>
		[Markup2.Flag(true)]
		private void WriteRecordEntries(XmlTextWriter writer)
		{
			if (FeatureFlags.atbg(19344) && this.exporter.akex != null && this.exporter.akex.Count != 0)
			{
				writer.WriteStartElement(FeatureFlags.atbh(475576));
				for (int i = 0; i < this.exporter.akex.Count; i++)
				{
					Records11.RecordEntry record = (Records11.RecordEntry)this.exporter.akex[i];
					writer.WriteStartElement(FeatureFlags.atbh(475600));
					writer.WriteAttributeString(FeatureFlags.atbh(475622), EnumTextMapper.FormatRangeA1(record.Data.GetExtent()));
					if (record.Name != null && record.Name.Length > 0)
					{
						writer.WriteAttributeString(FeatureFlags.atbh(475632), null, record.Name);
					}
					if (record.Mode == 2)
					{
						writer.WriteAttributeString(FeatureFlags.atbh(475644), record.Data.GetAddress());
					}
					if (record.Data.GetScreenTip() != null && record.Data.GetScreenTip().Length > 0)
					{
						writer.WriteAttributeString(FeatureFlags.atbh(475664), record.Data.GetScreenTip());
					}
					string text = record.Data.GetTextToDisplay();
					if (text != null && text.Length > 0)
					{
						writer.WriteAttributeString(FeatureFlags.atbh(475682), text);
					}
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
				return;
			}
		}
		/// <summary>
		/// Returns the starting rule priority. It counts 1, plus the items in every EnsureCharts
		/// region, plus the Printing entries of each document in sheet.validation. For example,
		/// regions with 3 and 2 items and one document with 4 entries give 1 + 5 + 4 = 10. When
		/// atbg(19348) is true the first two parts are skipped, so counting starts at 0.
		/// </summary>
		private int CountRules()
		{
			int num = 0;
			if (!FeatureFlags.atbg(19348))
			{
				num = 1;
				for (int i = 0; i < this.sheet.EnsureCharts().Count; i++)
				{
					Clipping.ClipRegion region = this.sheet.EnsureCharts().GetEntry(i);
					for (int j = 0; j < region.ItemCount(); j++)
					{
						num++;
					}
				}
				if (this.sheet.validation == null)
				{
					return num;
				}
			}
			for (int k = 0; k < this.sheet.validation.Count; k++)
			{
				Designer.ProjectDocument document = this.sheet.validation.GetItem(k);
				if (document.Printing != null)
				{
					for (int l = 0; l < document.Printing.Count; l++)
					{
						num++;
					}
				}
			}
			return num;
		}
		/// <summary>
		/// For every document in sheet.validation, writes each binding region that has items after
		/// SplitItems and no blocking item. It does not reset priority, so it continues from where
		/// WriteConditionalFormats left the count, as it does in WriteDocument. Called before that
		/// method, it would start from whatever value priority held.
		/// </summary>
		private void WriteDocumentRules(XmlTextWriter writer)
		{
			if (FeatureFlags.atbg(19352))
			{
				agg.ChangeList documents = this.sheet.validation;
				if (documents != null)
				{
					if (documents.Count > 0)
					{
						for (int i = 0; i < documents.Count; i++)
						{
							Designer.ProjectDocument document = documents.GetItem(i);
							this.CountRules();
							abh.Binding3 bindings = document.Printing;
							if (bindings != null && bindings.Count != 0)
							{
								for (int j = 0; j < bindings.Count; j++)
								{
									Clipping.ClipRegion region = bindings.GetSession(j).phi;
									region.SplitItems();
									if (region.ItemCount() != 0)
									{
										if (!region.HasBlockingItem(false))
										{
											this.WriteConditionalFormat(writer, region, false);
										}
									}
								}
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Resets priority from CountRules, then writes each EnsureCharts region that has items
		/// after SplitItems and no blocking item. SplitItems runs on every region before its item
		/// count is read, including regions that are then skipped.
		/// </summary>
		private void WriteConditionalFormats(XmlTextWriter writer)
		{
			if (this.sheet.EnsureCharts().Count == 0)
			{
				return;
			}
			this.priority = this.CountRules();
			for (int i = 0; i < this.sheet.EnsureCharts().Count; i++)
			{
				Clipping.ClipRegion region = this.sheet.EnsureCharts().GetEntry(i);
				region.SplitItems();
				if (region.ItemCount() != 0)
				{
					if (!region.HasBlockingItem(false))
					{
						this.WriteConditionalFormat(writer, region, false);
					}
				}
			}
		}
		/// <summary>
		/// Writes a region and its rules in one of two forms. The plain form opens an element, adds
		/// a flag when IsClipped and the formatted range list, then the rules. The extended form
		/// adds a fixed attribute and the flag, writes the rules, and ends with a child whose text
		/// is currentRange. Each rule takes the current priority and then lowers it: priority 10
		/// and three rules give 10, 9 and 8, leaving 7.
		/// </summary>
		private void WriteConditionalFormat(XmlTextWriter writer, Clipping.ClipRegion region, bool extended)
		{
			if (FeatureFlags.atbg(19356))
			{
				if (!extended)
				{
					writer.WriteStartElement(FeatureFlags.atbh(475700));
					if (region.IsClipped)
					{
						writer.WriteAttributeString(FeatureFlags.atbh(475746), FeatureFlags.atbh(475760));
					}
					if (region.Rects != null && region.Rects.Count > 0)
					{
						this.currentRange = EnumTextMapper.FormatRangeListA1(region.Rects, 0, region.Rects.Count);
						writer.WriteAttributeString(FeatureFlags.atbh(475766), this.currentRange);
					}
					// The top-left address over all of the region's rects is computed once and
					// passed to every rule.
					string address = this.GetTopLeftAddress(region);
					for (int i = 0; i < region.ItemCount(); i++)
					{
						App.Spreadsheet2.CellValue rule = region.GetItem(i);
						this.WriteRule(writer, rule, address, this.priority, extended);
						this.priority--;
					}
					writer.WriteEndElement();
					return;
				}
				if (region.Rects != null && region.Rects.Count > 0)
				{
					// When the region has no rects, currentRange keeps the text set by an earlier
					// region, or its initial value, and that text is written below.
					this.currentRange = EnumTextMapper.FormatRangeListA1(region.Rects, 0, region.Rects.Count);
				}
				writer.WriteStartElement(FeatureFlags.atbh(475780));
				writer.WriteAttributeString(FeatureFlags.atbh(475834), FeatureFlags.atbh(475854));
				if (region.IsClipped)
				{
					writer.WriteAttributeString(FeatureFlags.atbh(475960), FeatureFlags.atbh(475974));
				}
				string address2 = this.GetTopLeftAddress(region);
				for (int j = 0; j < region.ItemCount(); j++)
				{
					App.Spreadsheet2.CellValue rule2 = region.GetItem(j);
					this.WriteRule(writer, rule2, address2, this.priority, extended);
					this.priority--;
				}
				writer.WriteStartElement(FeatureFlags.atbh(475980));
				writer.WriteString(this.currentRange);
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
		}
		/// <summary>
		/// For each document in EnsureValidation that has bindings, writes a wrapper with two fixed
		/// attributes and an inner element, and resets priority from CountRules. Each binding
		/// region that has a blocking item is then written in extended form. The wrapper is written
		/// even when no region qualifies.
		/// </summary>
		internal void WriteFilterRows(XmlTextWriter writer)
		{
			if (FeatureFlags.atbg(19360))
			{
				return;
			}
			if (this.sheet.EnsureValidation().Count == 0)
			{
				return;
			}
			for (int i = 0; i < this.sheet.EnsureValidation().Count; i++)
			{
				Designer.ProjectDocument document = this.sheet.EnsureValidation().GetItem(i);
				abh.Binding3 bindings = document.Printing;
				if (bindings != null && bindings.Count != 0)
				{
					writer.WriteStartElement(FeatureFlags.atbh(476000));
					writer.WriteAttributeString(FeatureFlags.atbh(476010), FeatureFlags.atbh(476020));
					writer.WriteAttributeString(FeatureFlags.atbh(476100), FeatureFlags.atbh(476122));
					writer.WriteStartElement(FeatureFlags.atbh(476248));
					this.priority = this.CountRules();
					for (int j = 0; j < bindings.Count; j++)
					{
						Clipping.ClipRegion region = bindings.GetSession(j).phi;
						// This is the opposite of the check used for the plain form: here only
						// regions with a blocking item are written.
						if (region.HasBlockingItem(true))
						{
							this.WriteConditionalFormat(writer, region, true);
						}
					}
					writer.WriteEndElement();
					writer.WriteEndElement();
				}
			}
		}
		/// <summary>
		/// Writes the EnsureCharts regions that have a blocking item, in extended form, inside a
		/// wrapper with two fixed attributes and an inner element, after resetting priority from
		/// CountRules. Skipped when atbg(19364) is true, the collection is empty or
		/// HasPendingChanges is false.
		/// </summary>
		internal void WriteGroups(XmlTextWriter writer)
		{
			if (FeatureFlags.atbg(19364))
			{
				return;
			}
			App.Grid2.RowCollection regions = this.sheet.EnsureCharts();
			if (regions.Count == 0)
			{
				return;
			}
			if (!regions.HasPendingChanges())
			{
				return;
			}
			writer.WriteStartElement(FeatureFlags.atbh(476304));
			writer.WriteAttributeString(FeatureFlags.atbh(476314), FeatureFlags.atbh(476324));
			writer.WriteAttributeString(FeatureFlags.atbh(476404), FeatureFlags.atbh(476426));
			writer.WriteStartElement(FeatureFlags.atbh(476552));
			this.priority = this.CountRules();
			foreach (Clipping.ClipRegion current in regions)
			{
				if (current.HasBlockingItem(true))
				{
					this.WriteConditionalFormat(writer, current, true);
				}
			}
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
		/// <summary>
		/// Chooses the operator text. A CellIs rule whose ValueKind is not Unspecified uses
		/// FormatPatternTypeLong. ContainsText, NotContainsText, BeginsWith and EndsWith each map
		/// to a fixed string. Anything else returns null, and WriteRule then leaves the attribute
		/// out.
		/// </summary>
		private string GetOperatorText(App.Spreadsheet2.CellValue rule)
		{
			string result = null;
			if (rule.GetRuleKind() == aem.ItemKind.CellIs && rule.ValueKind != mt.DataType.Unspecified)
			{
				result = EnumTextMapper.FormatPatternTypeLong(rule.ValueKind);
			}
			else
			{
				if (rule.GetRuleKind() == aem.ItemKind.ContainsText)
				{
					result = FeatureFlags.atbh(476608);
				}
				else
				{
					if (rule.GetRuleKind() == aem.ItemKind.NotContainsText)
					{
						result = FeatureFlags.atbh(476636);
					}
					else
					{
						if (rule.GetRuleKind() == aem.ItemKind.BeginsWith)
						{
							result = FeatureFlags.atbh(476662);
						}
						else
						{
							if (rule.GetRuleKind() == aem.ItemKind.EndsWith)
							{
								result = FeatureFlags.atbh(476686);
							}
						}
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Finds the smallest row and column over the region's rects and returns them as an address
		/// with a one-based row. With atbg(19368) false, the search starts from 16383 and 1048575
		/// and covers every rect. For example, rects B3:D5 and A7:A9 give column 0 and row 2,
		/// written as ToColumnLetters(0) followed by 3. Both ends of each rect are compared.
		/// </summary>
		private string GetTopLeftAddress(Clipping.ClipRegion region)
		{
			int column;
			int row;
			int index;
			if (FeatureFlags.atbg(19368))
			{
				column = 0;
				row = 0;
				index = 1;
			}
			else
			{
				column = 16383;
				row = 1048575;
				index = 0;
			}
			while (index < region.Rects.Count)
			{
				Geometry3.Extent extent = (Geometry3.Extent)region.Rects[index];
				if (extent.RowStart < row)
				{
					row = extent.RowStart;
				}
				if (extent.RowEnd < row)
				{
					row = extent.RowEnd;
				}
				if (extent.ColumnEnd < column)
				{
					column = extent.ColumnEnd;
				}
				if (extent.ColumnStart < column)
				{
					column = extent.ColumnStart;
				}
				index++;
			}
			string text = SpreadsheetUtils.ToColumnLetters(column);
			return text + EnumTextMapper.FormatInt(row + 1);
		}
		/// <summary>
		/// Writes one rule element, choosing the plain or extended tag. An extended simple rule
		/// writes its unique id. Otherwise a zero style index writes the passed priority, and a
		/// nonzero one writes the style index itself. Then follow the revision (plain form, when
		/// not -1), the operator, an enabled flag, kind-specific attributes and kind-specific
		/// children.
		/// </summary>
		private void WriteRule(XmlTextWriter writer, App.Spreadsheet2.CellValue rule, string address, int rulePriority, bool extended)
		{
			if (FeatureFlags.atbg(19372))
			{
				aem.ItemKind kind = rule.RuleKind;
				if (!extended)
				{
					writer.WriteStartElement(FeatureFlags.atbh(476706));
				}
				else
				{
					writer.WriteStartElement(FeatureFlags.atbh(476722));
				}
				writer.WriteAttributeString(FeatureFlags.atbh(476746), EnumTextMapper.GetMessageKindName(kind));
				string id = rule.GetUniqueId();
				if (rule.IsSimpleRule() && extended)
				{
					writer.WriteAttributeString(FeatureFlags.atbh(476758), id);
				}
				else
				{
					if (rule.GetStyleIndex() == 0)
					{
						writer.WriteAttributeString(FeatureFlags.atbh(476766), EnumTextMapper.FormatInt(rulePriority));
					}
					else
					{
						writer.WriteAttributeString(FeatureFlags.atbh(476786), EnumTextMapper.FormatInt(rule.GetStyleIndex()));
					}
				}
				if (rule.GetRevision() != -1 && !extended)
				{
					writer.WriteAttributeString(FeatureFlags.atbh(476806), EnumTextMapper.FormatInt(rule.GetRevision()));
				}
				string text = this.GetOperatorText(rule);
				if (text != null)
				{
					writer.WriteAttributeString(FeatureFlags.atbh(476820), text);
				}
				if (rule.GetIsEnabled())
				{
					writer.WriteAttributeString(FeatureFlags.atbh(476840), FeatureFlags.atbh(476864));
				}
				switch (kind)
				{
				case aem.ItemKind.Top10:
				{
					// Top10 writes the rank when nonzero, plus a fixed flag each for percent and
					// bottom.
					bbu.AnchorInfo top = rule.GetArrayFormula();
					if (top.GetRank() != 0)
					{
						writer.WriteAttributeString(FeatureFlags.atbh(476870), EnumTextMapper.FormatInt(top.GetRank()));
					}
					if (top.IsPercent())
					{
						writer.WriteAttributeString(FeatureFlags.atbh(476882), FeatureFlags.atbh(476898));
					}
					if (top.IsBottom())
					{
						writer.WriteAttributeString(FeatureFlags.atbh(476904), FeatureFlags.atbh(476922));
					}
					break;
				}
				case aem.ItemKind.ContainsText:
				case aem.ItemKind.NotContainsText:
				case aem.ItemKind.BeginsWith:
				case aem.ItemKind.EndsWith:
				{
					// The text attribute is left out only when the value starts with '=' and has
					// more characters after it. All other text, including a lone '=', is written.
					string text2 = rule.GetUnquotedValueText();
					if (text2 == null || text2.Length <= 1 || text2[0] != '=')
					{
						writer.WriteAttributeString(FeatureFlags.atbh(476928), text2);
					}
					break;
				}
				case aem.ItemKind.TimePeriod:
				{
					string value2 = EnumTextMapper.FormatTgKind(rule.GetChartKind());
					writer.WriteAttributeString(FeatureFlags.atbh(476940), value2);
					break;
				}
				case aem.ItemKind.AboveAverage:
				{
					// AboveAverage adds a fixed attribute when not enabled, another when Locked,
					// and the level when nonzero.
					DisplayOptions.DisplayFlags flags = rule.GetCellFormat();
					if (!flags.Enabled)
					{
						writer.WriteAttributeString(FeatureFlags.atbh(476964), FeatureFlags.atbh(476992));
					}
					if (flags.Locked)
					{
						writer.WriteAttributeString(FeatureFlags.atbh(476998), FeatureFlags.atbh(477026));
					}
					if (flags.Level != 0)
					{
						writer.WriteAttributeString(FeatureFlags.atbh(477032), EnumTextMapper.FormatInt(rule.GetCellFormat().Level));
					}
					break;
				}
				}
				// CellIs and Expression write the formula, and for Between and NotBetween a second
				// formula from GetValueText. ColorScale, DataBar and IconSet each hand off to
				// their own writer. A plain-form data bar also gets WriteRuleExtension with the
				// rule id. Every other kind writes GetFormulaText, and in the extended form the
				// four text-match kinds add the unquoted value as a second formula.
				switch (kind)
				{
				case aem.ItemKind.CellIs:
				case aem.ItemKind.Expression:
				{
					this.WriteFormulaElement(writer, rule.GetFormulaText(), extended);
					if (rule.ValueKind == mt.DataType.Between || rule.ValueKind == mt.DataType.NotBetween)
					{
						this.WriteFormulaElement(writer, rule.GetValueText(), extended);
					}
					break;
				}
				case aem.ItemKind.ColorScale:
				{
					this.WriteColorScale(writer, rule);
					break;
				}
				case aem.ItemKind.DataBar:
				{
					this.WriteDataBar(writer, rule, extended);
					if (!extended)
					{
						this.WriteRuleExtension(writer, rule, id);
					}
					break;
				}
				case aem.ItemKind.IconSet:
				{
					this.WriteIconSet(writer, rule, extended);
					break;
				}
				default:
				{
					string value3 = rule.GetFormulaText();
					this.WriteFormulaElement(writer, value3, extended);
					if (extended)
					{
						switch (kind)
						{
						case aem.ItemKind.ContainsText:
						case aem.ItemKind.NotContainsText:
						case aem.ItemKind.BeginsWith:
						case aem.ItemKind.EndsWith:
						{
							value3 = rule.GetUnquotedValueText();
							this.WriteFormulaElement(writer, value3, extended);
							break;
						}
						}
					}
					break;
				}
				}
				// The extended form always ends with one more child: tokens from subWriter when
				// the revision is not -1, otherwise an empty element.
				if (extended)
				{
					if (rule.GetRevision() != -1)
					{
						// This class reads subWriter but never assigns it, so it must be set
						// before an extended rule with a revision is written.
						this.subWriter.WriteCell(writer, rule.GetTokens(), FeatureFlags.atbh(477048));
					}
					else
					{
						writer.WriteElementString(FeatureFlags.atbh(477058), "");
					}
				}
				writer.WriteEndElement();
			}
		}
		/// <summary>
		/// Writes the icon set element with either its kind or a fixed custom attribute. A flag is
		/// added when the value is not shown, and another when the set is reversed. Then comes one
		/// value object per threshold entry, followed in extended form by any custom icons.
		/// </summary>
		private void WriteIconSet(XmlTextWriter writer, App.Spreadsheet2.CellValue rule, bool extended)
		{
			if (FeatureFlags.atbg(19376))
			{
				cfn.EntryList2 icons = rule.GetValidations();
				if (!extended)
				{
					writer.WriteStartElement(FeatureFlags.atbh(477076));
				}
				else
				{
					writer.WriteStartElement(FeatureFlags.atbh(477094));
				}
				// When IsCustom holds, a fixed attribute replaces the icon set name. The individual
				// icons are then listed only in the extended form.
				if (!rule.GetValidations().IsCustom())
				{
					writer.WriteAttributeString(FeatureFlags.atbh(477120), EnumTextMapper.FormatBdjKind(icons.GetKind()));
				}
				else
				{
					writer.WriteAttributeString(FeatureFlags.atbh(477138), FeatureFlags.atbh(477154));
				}
				if (!icons.GetShowValue())
				{
					writer.WriteAttributeString(FeatureFlags.atbh(477160), FeatureFlags.atbh(477182));
				}
				if (icons.IsReversed())
				{
					writer.WriteAttributeString(FeatureFlags.atbh(477188), FeatureFlags.atbh(477206));
				}
				for (int i = 0; i < icons.GetEntries().Count; i++)
				{
					App.Charting.Data.CellData threshold = icons.GetEntries().GetItem(i);
					this.WriteValueObject(writer, threshold, extended, false);
				}
				if (icons.IsCustom())
				{
					if (extended)
					{
						for (int j = 0; j < icons.CustomIcons.Count; j++)
						{
							dw.ConditionalFormatIcon icon = icons.CustomIcons.GetIcon(j);
							this.WriteIcon(writer, icon);
						}
					}
				}
				writer.WriteEndElement();
			}
		}
		/// <summary>
		/// Writes one custom icon with its kind, through FormatBdjKind, and GetIconIndex.
		/// </summary>
		private void WriteIcon(XmlTextWriter writer, dw.ConditionalFormatIcon icon)
		{
			writer.WriteStartElement(FeatureFlags.atbh(477212));
			writer.WriteAttributeString(FeatureFlags.atbh(477236), EnumTextMapper.FormatBdjKind(icon.GetKind()));
			writer.WriteAttributeString(FeatureFlags.atbh(477254), EnumTextMapper.FormatInt(icon.GetIconIndex()));
			writer.WriteEndElement();
		}
		/// <summary>
		/// Writes a threshold element: a flag when not enabled, then the kind from FormatBtfKind,
		/// then the value. For data bars, Min, Max, AutoMin and AutoMax close the element with no
		/// value. Elsewhere, Min and Max replace the text with a fixed string. A non-null value
		/// goes in an attribute in the plain form and in a child element in the extended form.
		/// </summary>
		private void WriteValueObject(XmlTextWriter writer, App.Charting.Data.CellData data, bool extended, bool forDataBar)
		{
			if (FeatureFlags.atbg(19380))
			{
				if (!extended)
				{
					writer.WriteStartElement(FeatureFlags.atbh(477270));
				}
				else
				{
					writer.WriteStartElement(FeatureFlags.atbh(477282));
				}
				if (!data.IsEnabled())
				{
					writer.WriteAttributeString(FeatureFlags.atbh(477302), FeatureFlags.atbh(477312));
				}
				string value = EnumTextMapper.FormatBtfKind(data.GetKind());
				if (!extended)
				{
					// In the plain form, AutoMin and AutoMax are written as fixed strings rather
					// than their FormatBtfKind names.
					if (data.GetKind() == btf.BtfKind.AutoMin)
					{
						value = FeatureFlags.atbh(477318);
					}
					else if (data.GetKind() == btf.BtfKind.AutoMax)
					{
						value = FeatureFlags.atbh(477328);
					}
				}
				writer.WriteAttributeString(FeatureFlags.atbh(477338), value);
				string text = data.GetText();
				if (forDataBar)
				{
					if (data.GetKind() == btf.BtfKind.AutoMin || data.GetKind() == btf.BtfKind.AutoMax || data.GetKind() == btf.BtfKind.Min || data.GetKind() == btf.BtfKind.Max)
					{
						writer.WriteEndElement();
						return;
					}
				}
				else
				{
					if (data.GetKind() == btf.BtfKind.Min || data.GetKind() == btf.BtfKind.Max)
					{
						text = FeatureFlags.atbh(477350);
					}
				}
				if (text != null)
				{
					if (!extended)
					{
						writer.WriteAttributeString(FeatureFlags.atbh(477356), text.ToString());
					}
					else
					{
						writer.WriteStartElement(FeatureFlags.atbh(477366));
						writer.WriteString(text.ToString());
						writer.WriteEndElement();
					}
				}
				writer.WriteEndElement();
			}
		}
		/// <summary>
		/// Writes the data bar element, and skips it entirely when atbg(19384) is true. An extended
		/// simple rule always writes the min and max lengths, plus attributes for gradient, custom
		/// border, direction, negative-bar modes and axis position when their checks pass. Every
		/// other case writes each length only when it is not 10 or 90 respectively.
		/// </summary>
		private void WriteDataBar(XmlTextWriter writer, App.Spreadsheet2.CellValue rule, bool extended)
		{
			if (FeatureFlags.atbg(19384))
			{
				return;
			}
			awh.BarSettings bar = rule.GetChartData();
			if (!extended)
			{
				writer.WriteStartElement(FeatureFlags.atbh(477378));
			}
			else
			{
				writer.WriteStartElement(FeatureFlags.atbh(477396));
			}
			if (rule.IsSimpleRule() && extended)
			{
				writer.WriteAttributeString(FeatureFlags.atbh(477422), EnumTextMapper.FormatInt(bar.GetMinLength()));
				writer.WriteAttributeString(FeatureFlags.atbh(477444), EnumTextMapper.FormatInt(bar.GetMaxLength()));
				if ((int)bar.GetGradient() == 0)
				{
					writer.WriteAttributeString(FeatureFlags.atbh(477466), FeatureFlags.atbh(477486));
				}
				if (bar.GetBorder().GetMode() == zx.DataBarBorderMode.Custom)
				{
					writer.WriteAttributeString(FeatureFlags.atbh(477492), FeatureFlags.atbh(477508));
				}
				if ((int)bar.GetDirection() != 0)
				{
					writer.WriteAttributeString(FeatureFlags.atbh(477514), EnumTextMapper.FormatJfKind(bar.GetDirection()));
				}
				if (bar.GetNegativeFormat().GetBorderMode() != bno.NegativeBarColorMode.Custom)
				{
					writer.WriteAttributeString(FeatureFlags.atbh(477536), FeatureFlags.atbh(477612));
				}
				if (bar.GetNegativeFormat().GetFillMode() == bno.NegativeBarColorMode.Custom)
				{
					writer.WriteAttributeString(FeatureFlags.atbh(477618), FeatureFlags.atbh(477682));
				}
				if ((int)bar.GetAxisPosition() != 0)
				{
					writer.WriteAttributeString(FeatureFlags.atbh(477688), EnumTextMapper.FormatAxvKind(bar.GetAxisPosition()));
				}
			}
			else
			{
				if (bar.GetMinLength() != 10)
				{
					writer.WriteAttributeString(FeatureFlags.atbh(477716), EnumTextMapper.FormatInt(bar.GetMinLength()));
				}
				if (bar.GetMaxLength() != 90)
				{
					writer.WriteAttributeString(FeatureFlags.atbh(477738), EnumTextMapper.FormatInt(bar.GetMaxLength()));
				}
			}
			if (!bar.IsValueShown())
			{
				writer.WriteAttributeString(FeatureFlags.atbh(477760), FeatureFlags.atbh(477782));
			}
			// The minimum value object is written before the maximum, each with forDataBar true so
			// their kind can suppress the value.
			this.WriteValueObject(writer, bar.GetMinimum(), extended, true);
			this.WriteValueObject(writer, bar.GetMaximum(), extended, true);
			// The plain form writes only the fill color. The extended form writes the border color
			// when the border is Custom, and the negative-bar colors under their mode checks. The
			// axis color is always written in that form.
			if (!extended)
			{
				Export11.DocumentXmlWriter.WriteColorValue(writer, bar.GetFillColor(), FeatureFlags.atbh(477788));
			}
			else
			{
				if (bar.GetBorder().GetMode() == zx.DataBarBorderMode.Custom)
				{
					Export11.DocumentXmlWriter.WriteColorValue(writer, bar.GetBorder().GetColor(), FeatureFlags.atbh(477802));
				}
				if (bar.GetNegativeFormat().GetFillMode() == bno.NegativeBarColorMode.Automatic)
				{
					Export11.DocumentXmlWriter.WriteColorValue(writer, bar.GetNegativeFormat().GetBorderColor(), FeatureFlags.atbh(477836));
				}
				if (bar.GetBorder().GetMode() == zx.DataBarBorderMode.Custom && bar.GetNegativeFormat().GetBorderMode() != bno.NegativeBarColorMode.Custom)
				{
					Export11.DocumentXmlWriter.WriteColorValue(writer, bar.GetNegativeFormat().GetFillColor(), FeatureFlags.atbh(477882));
				}
				Export11.DocumentXmlWriter.WriteColorValue(writer, bar.GetAxisColor(), FeatureFlags.atbh(477932));
			}
			writer.WriteEndElement();
		}
		/// <summary>
		/// Writes value objects and colors, always in plain form. The low side uses primaryCell and
		/// the high side uses sourceCell. A middle value object is written when HasPercent is true,
		/// and a middle color when affa is non-null; these two conditions are checked separately.
		/// </summary>
		private void WriteColorScale(XmlTextWriter writer, App.Spreadsheet2.CellValue rule)
		{
			if (FeatureFlags.atbg(19388))
			{
				return;
			}
			App.Charting.Styles.SeriesFormat scale = rule.GetDataBinding();
			writer.WriteStartElement(FeatureFlags.atbh(477962));
			this.WriteValueObject(writer, scale.primaryCell, false, false);
			if (scale.HasPercent())
			{
				this.WriteValueObject(writer, scale.affa, false, false);
			}
			this.WriteValueObject(writer, scale.sourceCell, false, false);
			Export11.DocumentXmlWriter.WriteColorValue(writer, scale.GetLowStore(), FeatureFlags.atbh(477986));
			if (scale.affa != null)
			{
				Export11.DocumentXmlWriter.WriteColorValue(writer, scale.GetMidStore(), FeatureFlags.atbh(478000));
			}
			Export11.DocumentXmlWriter.WriteColorValue(writer, scale.GetHighStore(), FeatureFlags.atbh(478014));
			writer.WriteEndElement();
		}
		/// <summary>
		/// Writes the formula as the text of a tag chosen by the form, after FormatFormulaText.
		/// </summary>
		private void WriteFormulaElement(XmlTextWriter writer, string formula, bool extended)
		{
			if (extended)
			{
				writer.WriteStartElement(FeatureFlags.atbh(478028));
			}
			else
			{
				writer.WriteStartElement(FeatureFlags.atbh(478040));
			}
			writer.WriteString(this.FormatFormulaText(formula));
			writer.WriteEndElement();
		}
		/// <summary>
		/// Normalizes formula text. Null gives an empty string, and an empty string or a lone '='
		/// each give a fixed string. Otherwise a leading '=' is dropped, and text that
		/// IsLocalizedNumber accepts passes unchanged. Anything else is wrapped between two fixed
		/// strings. For example, '=A1&gt;5' becomes 'A1&gt;5', and 'abc' is wrapped.
		/// </summary>
		private string FormatFormulaText(string formula)
		{
			if (formula == null)
			{
				return "";
			}
			if (formula.Length == 0)
			{
				return FeatureFlags.atbh(478058);
			}
			if (formula[0] == '=')
			{
				if (formula.Length == 1)
				{
					return FeatureFlags.atbh(478066);
				}
				return formula.Substring(1);
			}
			if (App.Spreadsheet.WorkbookUtilities.IsLocalizedNumber(formula))
			{
				return formula;
			}
			return FeatureFlags.atbh(478076) + formula + FeatureFlags.atbh(478082);
		}
		/// <summary>
		/// Writes three nested elements: an outer element, an entry with two fixed attributes, and
		/// an inner element whose text is the rule's unique id. This is the same id that WriteRule
		/// writes for an extended simple rule.
		/// </summary>
		private void WriteRuleExtension(XmlTextWriter writer, App.Spreadsheet2.CellValue rule, string id)
		{
			writer.WriteStartElement(FeatureFlags.atbh(478088));
			writer.WriteStartElement(FeatureFlags.atbh(478104));
			writer.WriteAttributeString(FeatureFlags.atbh(478114), FeatureFlags.atbh(478124));
			writer.WriteAttributeString(FeatureFlags.atbh(478204), FeatureFlags.atbh(478226));
			writer.WriteStartElement(FeatureFlags.atbh(478352));
			writer.WriteString(id);
			writer.WriteEndElement();
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
		#region Fields

		/// <summary>
		/// Workbook taken from exporter.aket. It supplies layout checks, window protection, name
		/// pairs, the date system and char width.
		/// </summary>
		private Metadata7.Workbook2 workbook;
		/// <summary>
		/// Sheet taken from exporter.akes. Almost every section reads its content from here.
		/// </summary>
		private Spreadsheet3.Sheet sheet;
		/// <summary>
		/// Supplies the part lists (attachments, hyperlinks, records, linked parts) and the akew
		/// state used while writing cells.
		/// </summary>
		private Reporting.Export.ReportExporter exporter;
		/// <summary>
		/// builder.afaw maps style indexes to the style strings written on rows, cells and columns.
		/// </summary>
		private Spreadsheet.Export.ExportBuilder builder;
		/// <summary>
		/// Maps a zero-based column index to its letters. GetCellReference fills it on first use,
		/// and entries are kept across rows.
		/// </summary>
		private Hashtable columnLetters;
		/// <summary>
		/// When true, every cell gets a reference, even one that directly follows the previous
		/// written cell.
		/// </summary>
		private bool writeAllIndexes;
		/// <summary>
		/// Spill anchors in the order their shared formulas were written. An anchor's position is
		/// its shared index. Items are only ever added, never removed.
		/// </summary>
		private ArrayList sharedFormulaCells;
		private Converters.ExportConverter converter;
		/// <summary>
		/// Range-list text of the last region whose rects were formatted. The extended form writes
		/// it as element text.
		/// </summary>
		private string currentRange;
		/// <summary>
		/// Writes token children of extended rules. This class never assigns it.
		/// </summary>
		internal Export11.DocumentXmlWriter subWriter;
		/// <summary>
		/// Running rule priority. WriteConditionalFormats, WriteFilterRows and WriteGroups reset it
		/// from CountRules, and each written rule lowers it by one.
		/// </summary>
		private int priority;

		#endregion //Fields
	}
}
