/*
 * Serializes a workbook into one spreadsheet XML document on a caller-supplied stream, using
 * XmlTextWriter. SaveWorkbook first adjusts the workbook: it may build a summary sheet, calls
 * PrepareForSave and merges border styles on merged areas. It then writes the root element and
 * passes the same writer down. WriteWorkbookSection emits settings, document and custom
 * properties, palette, workbook-level names and styles; WriteWorksheet emits each sheet's names,
 * column and row table, options, page breaks, validations and auto filter. The writer is
 * forward-only, so elements must be opened and closed in strict nesting order and an element's
 * attributes must be written before its first child. Most methods gate their body on
 * FeatureFlags.IsSet, every element and attribute name comes from FeatureFlags.GetString, and
 * Formatting is switched to None around cell data and comment text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

using AccessLevel = cpu.AccessLevel;
using AlignmentKind = jf.AlignmentKind;
using AuthMode = byu.ModuleKind;
using Bootstrap = Runtime3.Bootstrap;
using BorderLineStyle = ajs.BorderLineStyle;
using BorderSet = App.Borders.BorderSet;
using BorderStyle2 = bty.BorderStyle2;
using BoundLimit = Bounds.BoundLimit;
using CalcMode = ta.CalcMode;
using Cell = Evaluation2.Cell;
using CellCollection = Spreadsheet.Cells.CellCollection;
using CellFormat = App.Formatting2.CellFormat;
using CellFormatBuilder = buu.CellFormatBuilder;
using CellKind = Cells4.CellKind;
using CellList = Workbook.CellList;
using CellType = atb.CellType;
using CellValue = Spreadsheet8.CellValue;
using ColorMode = ki.ColorMode;
using ColumnCollection = pk.ColumnCollection;
using ColumnFilter = Grid.Filters.ColumnFilter;
using ColumnInfo = Spreadsheet.Columns.ColumnInfo;
using ColumnSpanCollection = App.ColumnSpans.ColumnSpanCollection;
using Converters4 = App.StyleConversion.Converters4;
using CriterionOperator = blv.CriterionOperator;
using CustomProperty = Documents.Properties.CustomProperty;
using EnumTextMapper = Converters2.EnumTextMapper;
using ErrorCode = Codes3.ErrorCode;
using EventList = App.Sequencing.EventList;
using Extent = Geometry3.Extent;
using FeatureFlags = Config2.FeatureFlags;
using FlagAttribute = Markup2.FlagAttribute;
using FontStyleKind = qg.FontStyleKind;
using FormatFlag = aui.FormatFlag;
using FormatOptions = aef.FormatOptions;
using FormulaException = Errors2.FormulaException;
using FormulaTools = App.Formulas4.FormulaTools;
using GroupInfo = bbx.GroupInfo;
using HyperlinkModel = Links.HyperlinkModel;
using InvariantFormat = Formatting2.InvariantFormat;
using LicenseLoader = Licensing.LicenseLoader;
using MarkupHelpers = TextFormatting.MarkupHelpers;
using Note = Excel.Comments.Model.Note;
using NoteCollection = Excel.Comments.Collections.NoteCollection;
using PageCollection = Pages2.PageCollection;
using PageSetup = App.Printing.PageSetup;
using PaperSize = cja.PaperSize;
using PendingImportState = Workbook.Pending.PendingImportState;
using PokemonRecord = App.Records2.PokemonRecord;
using Range2 = Spreadsheet2.Range2;
using RangeCollection = Spreadsheet9.RangeCollection;
using RangeLimit = Limits.RangeLimit;
using RangeSelection = App.Grid.RangeSelection;
using Region2 = Geometry4.Region2;
using RegionList = App.Ranges2.RegionList;
using RowSpanCollection = bei.RowSpanCollection;
using RunCollection = CellRuns.RunCollection;
using SaveSettings = SaveOptions.SaveSettings;
using Sheet = Spreadsheet3.Sheet;
using TaggedValue = Encoding2.TaggedValue;
using TextContent = Shapes2.TextContent;
using UnderlineStyle = k.UnderlineStyle;
using WorkbookUtilities = App.Spreadsheet.WorkbookUtilities;
using Worksheet2 = Spreadsheet5.Worksheet2;
using AlignmentStyles = rv;
using BorderEdges = atl;
using PrintOptions = rv;
using PropertyKinds = ah;
using ValidationOperators = mt;
using ValidationStyles = beq;
using ValidationTypes = bph;

namespace SpreadsheetXmlExport
{
	using Formatting = System.Xml.Formatting;

	
	/// <summary>
	/// Holds no instance state: the only data shared between calls is the XmlTextWriter passed from
	/// method to method and the property-name table cached on LookupCache2. The private helpers are
	/// reached from SaveWorkbook downward, in the nesting order the document needs.
	/// </summary>
	internal class XmlSheetWriter
	{
		/// <summary>
		/// Passes the active sheet to WorkbookUtilities.BuildSummarySheet only when
		/// LicenseLoader.GetStatus() returns 0; any other status returns without touching the
		/// workbook. SaveWorkbook calls this before PrepareForSave, so whatever it changes is
		/// prepared and exported like the rest of the workbook.
		/// </summary>
		private static void ApplyLicenseState(Runtime2.Workbook2 workbook)
		{
			if (LicenseLoader.GetStatus() != 0) return;
			Sheet sheet = workbook.GetSheet(workbook.GetActiveSheetIndex());
			WorkbookUtilities.BuildSummarySheet(sheet);
		}

		/// <summary>
		/// For each merged area on each sheet, reconciles the styles of the top-left and
		/// bottom-right corner cells so that the exported top-left cell carries the area's outer
		/// borders. For example, in an area whose corners use styles 20 and 22: if both have
		/// borders, a copy of 20 takes its right and bottom edges from 22 and becomes a new style;
		/// if only 22 has borders, the top-left cell takes 22; otherwise nothing changes.
		/// </summary>
		private static void NormalizeMergedStyles(Runtime2.Workbook2 workbook)
		{
			// When flag 24724 is set, no merged area is examined and no style is added.
			if (FeatureFlags.IsSet(24724)) return;
			for (int sheetIndex = 0; sheetIndex < workbook.Count; sheetIndex += 1)
			{
				Worksheet2 cells = workbook.GetSheet(sheetIndex).SheetData();
				// Merged areas come back as Extent boxes; only their first and last corner cells
				// are read here.
				ArrayList areas = cells.MergedAreas();
				for (int areaIndex = 0; areaIndex < areas.Count; areaIndex += 1)
				{
					Extent area = (Extent)areas[areaIndex];
					int firstStyle = cells.GetCellIndex(area.RowStart, area.ColumnStart);
					// GetCellIndex returns -1 when no cell exists at the corner. That case is
					// treated as style 15, the same index WriteWorksheet assumes for cells that do
					// not exist.
					if (firstStyle == -1) firstStyle = 15;
					int lastStyle = firstStyle;
					int mergedStyle = firstStyle;
					// A one-cell area skips the second lookup, so lastStyle equals firstStyle and
					// the area is left unchanged.
					if (area.RowStart != area.RowEnd || area.ColumnStart != area.ColumnEnd)
					{
						lastStyle = cells.GetCellIndex(area.RowEnd, area.ColumnEnd);
						if (lastStyle == -1) lastStyle = 15;
					}
					// Equal corner styles need no work. Otherwise the outcome depends on which
					// corners report borders: only the first keeps firstStyle, only the last
					// switches to lastStyle, and neither leaves mergedStyle at firstStyle.
					if (firstStyle == lastStyle) mergedStyle = lastStyle;
					else
					{
						Formatting3.CellStyle first = workbook.GetStyle(firstStyle);
						Formatting3.CellStyle last = workbook.GetStyle(lastStyle);
						if (first.HasBorders())
						{
							if (last.HasBorders())
							{
								// The combined style starts as a full copy of the top-left style,
								// so everything except the right and bottom edges comes from the
								// first corner. Those two edges are taken from the bottom-right
								// corner, which is where they sit on the merged area.
								Formatting3.CellStyle combined = new Formatting3.CellStyle(workbook);
								combined.CopyFrom(first);
								combined.Borders().GetSlot(BorderEdges.BorderEdge.Right).CopyFrom(last.Borders().GetSlot(BorderEdges.BorderEdge.Right));
								combined.Borders().GetSlot(BorderEdges.BorderEdge.Bottom).CopyFrom(last.Borders().GetSlot(BorderEdges.BorderEdge.Bottom));
								// AddStyle returns the index of the new style. Because
								// SaveWorkbook runs this before WriteWorkbookSection, the new
								// style already exists when the style list is written.
								mergedStyle = workbook.AddStyle(combined);
							}
							else mergedStyle = firstStyle;
						}
						else if (last.HasBorders()) mergedStyle = lastStyle;
					}
					// Only the top-left cell receives the new index; the other cells of the area
					// keep whatever style they had.
					if (mergedStyle != firstStyle)
					{
						cells.GetOrCreateCell(area.RowStart, area.ColumnStart, false).SetStoredStyleIndex(mergedStyle);
					}
				}
			}
		}

		/// <summary>
		/// Entry point of the export. It prepares the workbook, then writes the XML declaration, a
		/// raw preamble and the root element with its namespace attributes. After that it writes
		/// the workbook section and one worksheet per sheet in index order, and finally closes the
		/// document. The order matters: the style changes made before writing must exist before
		/// WriteStyles runs inside WriteWorkbookSection.
		/// </summary>
		internal static void SaveWorkbook(Metadata7.Workbook2 document, Stream stream, SaveSettings settings)
		{
			// With flag 24728 clear, neither the workbook nor the stream is touched.
			if (FeatureFlags.IsSet(24728))
			{
				// These three preparation steps run before any XML is written, so styles added by
				// NormalizeMergedStyles are present when the styles section is written.
				ApplyLicenseState(document.GetWorkbook());
				document.GetWorkbook().PrepareForSave();
				NormalizeMergedStyles(document.GetWorkbook());
				// The writer is flushed at the end but never closed, so the stream stays open and
				// remains the caller's to close.
				XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8);
				bool indent = true;
				bool legacyLimits = true;
				bool writeAllIndexes = false;
				// settings is only read as FormatOptions. When it is some other type, or null, the
				// defaults stay as they are: indented output, legacy limits on, and column indexes
				// only where a gap requires them.
				FormatOptions options = (object)settings as FormatOptions;
				if (options != null)
				{
					// The three getters map in order onto indentation, legacy limits and writing
					// every cell index; their names are not a guide to what they control here.
					indent = options.GetIncludeHeaders();
					legacyLimits = options.GetIncludeFooters();
					writeAllIndexes = options.GetIncludeNotes();
				}
				// Without this line the writer keeps its default Formatting, so the output carries
				// no indentation whitespace.
				if (indent) writer.Formatting = Formatting.Indented;
				writer.WriteStartDocument();
				// WriteRaw emits the looked-up text unescaped, between the XML declaration and the
				// root element.
				writer.WriteRaw(FeatureFlags.GetString(699328));
				writer.WriteStartElement(FeatureFlags.GetString(699412));
				// The four-argument overload takes prefix, local name, namespace and value. The
				// namespace argument is null here, so each declaration is formed from the
				// looked-up prefix and name.
				writer.WriteAttributeString(FeatureFlags.GetString(699432), FeatureFlags.GetString(699446), null, FeatureFlags.GetString(699452));
				writer.WriteAttributeString(FeatureFlags.GetString(699534), FeatureFlags.GetString(699548), null, FeatureFlags.GetString(699554));
				writer.WriteAttributeString(FeatureFlags.GetString(699634), FeatureFlags.GetString(699648), null, FeatureFlags.GetString(699656));
				// This declaration passes a null prefix, unlike the others.
				writer.WriteAttributeString(null, FeatureFlags.GetString(699748), null, FeatureFlags.GetString(699762));
				writer.WriteAttributeString(FeatureFlags.GetString(699854), FeatureFlags.GetString(699868), null, FeatureFlags.GetString(699876));
				writer.WriteAttributeString(FeatureFlags.GetString(699958), FeatureFlags.GetString(699972), null, FeatureFlags.GetString(699984));
				writer.WriteAttributeString(FeatureFlags.GetString(700050), FeatureFlags.GetString(700064), null, FeatureFlags.GetString(700072));
				// Workbook-level content, including the styles section, is written before any
				// worksheet element.
				WriteWorkbookSection(writer, document);
				for (int sheetIndex = 0; sheetIndex < document.GetWorkbook().Count; sheetIndex += 1)
				{
					Sheet sheet = document.GetWorkbook().GetSheet(sheetIndex);
					WriteWorksheet(writer, sheet, document, indent, legacyLimits, writeAllIndexes);
					// When the document's save settings are compressed, each sheet's cell cache is
					// cleared right after that sheet is written. The cache is then not kept while
					// later sheets are processed.
					if (document.GetSaveSettings().GetCompressed())
						sheet.SheetData().ClearCache();
				}
				// Closes the root element; WriteEndDocument then closes anything still left open.
				writer.WriteEndElement();
				writer.WriteEndDocument();
				writer.Flush();
			}
		}

		/// <summary>
		/// Writes the workbook-wide sections in a fixed order: settings, document properties,
		/// custom properties, palette, workbook-scoped defined names and styles. Optional sections
		/// are skipped entirely when they have nothing in them.
		/// </summary>
		private static void WriteWorkbookSection(XmlTextWriter writer, Metadata7.Workbook2 document)
		{
			if (FeatureFlags.IsSet(24732))
			{
				writer.WriteStartElement(FeatureFlags.GetString(700158), null);
				// XmlConvert.ToString formats the active sheet number culture-independently.
				writer.WriteElementString(FeatureFlags.GetString(700192), null, XmlConvert.ToString(document.GetWorkbook().GetActiveSheetNumber()));
				// WriteElementString with a null value writes an element with no content. Its
				// presence alone records that the setting is off; when the setting is on, nothing
				// is written.
				if (!document.Settings().ShowHorizontalScrollBar()) writer.WriteElementString(FeatureFlags.GetString(700222), null, null);
				if (!document.Settings().ShowVerticalScrollBar()) writer.WriteElementString(FeatureFlags.GetString(700262), null, null);
				if (!document.Settings().ShowSheetTabs()) writer.WriteElementString(FeatureFlags.GetString(700316), null, null);
				// Only the Basic and Full object-display modes produce an element; any other mode
				// writes nothing.
				switch (document.Settings().GetObjectDisplay())
				{
					case AuthMode.Basic:
						writer.WriteElementString(FeatureFlags.GetString(700366), null, FeatureFlags.GetString(700396));
						break;
					case AuthMode.Full:
						writer.WriteElementString(FeatureFlags.GetString(700448), null, FeatureFlags.GetString(700478));
						break;
				}
				if (!document.Settings().CalculateBeforeSave()) writer.WriteElementString(FeatureFlags.GetString(700516), null, null);
				writer.WriteEndElement();
				// The document-properties element is written only when there is at least one
				// property, so an empty container never appears.
				if (document.GetWorkbook().GetDocumentProperties().GetCount() != 0)
				{
					writer.WriteStartElement(FeatureFlags.GetString(700572), null);
					foreach (CustomProperty property in document.GetWorkbook().GetDocumentProperties())
					{
						string elementName = null;
						string propertyName;
						
						// Properties with a null name are skipped, because elementName stays null.
						if ((propertyName = property.GetName()) != null)
						{
							// The name-to-position table is built on first use and stored in the
							// static LookupCache2.DocumentPropertyIndex. It is shared by every
							// later save in the process. Its 21 entries map to positions 0 to 20,
							// which the switch below turns into element names.
							if (LookupCache2.LookupCache2.DocumentPropertyIndex == null)
							{
								// Dictionary.Add throws on duplicate keys, so the 21 looked-up
								// names must all be distinct.
								Dictionary<string, int> index = new Dictionary<string, int>(21);
								index.Add(FeatureFlags.GetString(700616), 0);
								index.Add(FeatureFlags.GetString(700630), 1);
								index.Add(FeatureFlags.GetString(700648), 2);
								index.Add(FeatureFlags.GetString(700664), 3);
								index.Add(FeatureFlags.GetString(700684), 4);
								index.Add(FeatureFlags.GetString(700704), 5);
								index.Add(FeatureFlags.GetString(700730), 6);
								index.Add(FeatureFlags.GetString(700764), 7);
								index.Add(FeatureFlags.GetString(700800), 8);
								index.Add(FeatureFlags.GetString(700840), 9);
								index.Add(FeatureFlags.GetString(700874), 10);
								index.Add(FeatureFlags.GetString(700908), 11);
								index.Add(FeatureFlags.GetString(700942), 12);
								index.Add(FeatureFlags.GetString(700986), 13);
								index.Add(FeatureFlags.GetString(701006), 14);
								index.Add(FeatureFlags.GetString(701022), 15);
								index.Add(FeatureFlags.GetString(701040), 16);
								index.Add(FeatureFlags.GetString(701058), 17);
								index.Add(FeatureFlags.GetString(701088), 18);
								index.Add(FeatureFlags.GetString(701122), 19);
								index.Add(FeatureFlags.GetString(701156), 20);
								LookupCache2.LookupCache2.DocumentPropertyIndex = index;
							}
							int position;
							
							// A name that is not in the table leaves elementName null, and that
							// property is not written.
							if (LookupCache2.LookupCache2.DocumentPropertyIndex.TryGetValue(propertyName, out position))
							{
								switch (position)
								{
									case 0:
										elementName = FeatureFlags.GetString(701200);
										break;
									case 1:
										elementName = FeatureFlags.GetString(701214);
										break;
									case 2:
										elementName = FeatureFlags.GetString(701232);
										break;
									case 3:
										elementName = FeatureFlags.GetString(701248);
										break;
									case 4:
										elementName = FeatureFlags.GetString(701268);
										break;
									case 5:
										elementName = FeatureFlags.GetString(701294);
										break;
									case 6:
										elementName = FeatureFlags.GetString(701318);
										break;
									case 7:
										elementName = FeatureFlags.GetString(701338);
										break;
									case 8:
										elementName = FeatureFlags.GetString(701356);
										break;
									case 9:
										elementName = FeatureFlags.GetString(701378);
										break;
									case 10:
										elementName = FeatureFlags.GetString(701404);
										break;
									case 11:
										elementName = FeatureFlags.GetString(701418);
										break;
									case 12:
										elementName = FeatureFlags.GetString(701432);
										break;
									case 13:
										elementName = FeatureFlags.GetString(701456);
										break;
									case 14:
										elementName = FeatureFlags.GetString(701476);
										break;
									case 15:
										elementName = FeatureFlags.GetString(701516);
										break;
									case 16:
										elementName = FeatureFlags.GetString(701534);
										break;
									case 17:
										elementName = FeatureFlags.GetString(701552);
										break;
									case 18:
										elementName = FeatureFlags.GetString(701582);
										break;
									case 19:
										elementName = FeatureFlags.GetString(701596);
										break;
									case 20:
										elementName = FeatureFlags.GetString(701610);
										break;
								}
							}
						}
						// A property is written only if it has a known element name, a non-null
						// value and a non-empty ToString result. The element name is a fixed
						// prefix plus the mapped name.
						if (elementName != null && property.GetValue() != null)
						{
							string text = property.GetValue().ToString();
							if (text != "")
								writer.WriteElementString(string.Concat(FeatureFlags.GetString(701634), elementName), null, property.GetValue().ToString());
						}
					}
					writer.WriteEndElement();
				}
					if (document.GetWorkbook().GetCustomProperties().GetCount() != 0)
					{
						writer.WriteStartElement(FeatureFlags.GetString(701642), null);
						foreach (CustomProperty property in document.GetWorkbook().GetCustomProperties())
							if (property.GetValueKind() != PropertyKinds.DataType.Binary && !(property.GetName().ToUpper() == FeatureFlags.GetString(701698)) && !property.HasLinkBit())
							{
								// One looked-up substring of the property name is replaced before
								// the name is used as part of an element name.
								string name = property.GetName().Replace(FeatureFlags.GetString(701728), FeatureFlags.GetString(701734));
								writer.WriteStartElement(string.Concat(FeatureFlags.GetString(701752), name), null);
								// Linked text, when present, is recorded as an attribute on the
								// property element.
								if (property.HasLinkedText()) writer.WriteAttributeString(FeatureFlags.GetString(701760), property.FindLinkedText());
								string valueType = null;
								string valueText = null;
								// Four value kinds get a type attribute. For String the text is
								// left null and falls back to GetValue().ToString(). DateTime is
								// converted to UTC and formatted with the invariant culture.
								// Double and Integer go through EnumTextMapper. Any other kind
								// gets no type attribute, only its ToString text.
								switch (property.GetValueKind())
								{
									case PropertyKinds.DataType.String:
										valueType = FeatureFlags.GetString(701772);
										break;
									case PropertyKinds.DataType.DateTime:
										valueType = FeatureFlags.GetString(701790);
										// The cast expects GetValue() to hold a boxed DateTime
										// whenever the kind is DateTime; anything else would throw
										// InvalidCastException here.
										valueText = ((DateTime)property.GetValue()).ToUniversalTime().ToString(FeatureFlags.GetString(701816), CultureInfo.InvariantCulture);
										break;
									case PropertyKinds.DataType.Double:
										valueType = FeatureFlags.GetString(701868);
										valueText = EnumTextMapper.FormatDouble(property.ToDouble());
										break;
									case PropertyKinds.DataType.Integer:
										valueType = FeatureFlags.GetString(701882);
										valueText = EnumTextMapper.FormatInt(property.ToInt32());
										break;
								}
								if (valueType != null) writer.WriteAttributeString(FeatureFlags.GetString(701896), null, valueType);
								if (valueText == null) valueText = property.GetValue().ToString();
								writer.WriteString(valueText);
								writer.WriteEndElement();
							}
						writer.WriteEndElement();
					}
				// The palette section comes after the properties and before the names, matching
				// the order in which the sections are written.
				WritePalette(writer, document);
				bool namesOpen = false;
				foreach (PokemonRecord definedName in document.GetWorkbook().GetDefinedNames())
					if (definedName.GetDecodedText() != null && definedName.GetDecodedText().Length != 0 && definedName.GetPosition() == 0)
					{
						if (!namesOpen)
						{
							writer.WriteStartElement(FeatureFlags.GetString(701910), null);
							namesOpen = true;
						}
						writer.WriteStartElement(FeatureFlags.GetString(701930), null);
						writer.WriteAttributeString(FeatureFlags.GetString(701960), null, definedName.GetSpeciesName());
						if (definedName.IsMarked()) writer.WriteAttributeString(FeatureFlags.GetString(701978), null, FeatureFlags.GetString(702000));
						// Any exception from the formula conversion is replaced by a
						// FormulaException with ErrorCode.InvalidFormula. Its text is the name
						// joined to its decoded text; the original exception is not passed on.
						try
						{
							string formula = FormulaTools.ToFormulaString(definedName, document.GetWorkbook());
							writer.WriteAttributeString(FeatureFlags.GetString(702006), null, formula);
						}
						catch
						{
							throw new FormulaException(ErrorCode.InvalidFormula, string.Concat(definedName.GetSpeciesName(), definedName.GetDecodedText()));
						}
						writer.WriteEndElement();
					}
				if (namesOpen) writer.WriteEndElement();
				// Styles come last in the workbook section, after any style indexes added by
				// NormalizeMergedStyles.
				WriteStyles(document, writer);
			}
		}

		[FlagAttribute(true)]
		private static void WritePalette(XmlTextWriter writer, Metadata7.Workbook2 document)
		{
			if (FeatureFlags.IsSet(24736))
			{
				bool changed = false;
				// The first pass only decides whether anything differs, so no empty palette
				// section is opened when nothing does.
				for (int index = 8; index < 64; index += 1)
				{
					if ((int)document.GetWorkbook().GetPalette().Entries()[index] != Converters4.DefaultPalette[index - 8])
					{
						changed = true;
						break;
					}
				}
				if (!changed) return;
				writer.WriteStartElement(FeatureFlags.GetString(702032));
				writer.WriteStartElement(FeatureFlags.GetString(702084));
				// The second pass repeats the same comparison and writes one item per entry that
				// differs.
				for (int index = 8; index < 64; index += 1)
				{
					if ((int)document.GetWorkbook().GetPalette().Entries()[index] != Converters4.DefaultPalette[index - 8])
					{
						Color color = document.GetWorkbook().GetPalette().GetColor(index);
						int argb = color.ToArgb();
						// The colour text is a looked-up prefix followed by the formatted ARGB
						// value with its first two characters removed.
						string hex = FeatureFlags.GetString(702104) + InvariantFormat.FormatIntAlt(argb).Substring(2);
						writer.WriteStartElement(FeatureFlags.GetString(702110));
						writer.WriteStartElement(FeatureFlags.GetString(702128));
						// The written index is relative to entry 8. For example, a changed palette
						// entry 10 is written as index 2.
						writer.WriteString((index - 8).ToString());
						writer.WriteEndElement();
						writer.WriteStartElement(FeatureFlags.GetString(702146));
						writer.WriteString(hex);
						writer.WriteEndElement();
						writer.WriteEndElement();
					}
				}
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes the sheet-scoped defined names of one sheet. Unlike the workbook-level list, the
		/// container element is written even when no name qualifies.
		/// </summary>
		private static void WriteSheetNames(XmlTextWriter writer, Sheet sheet, Metadata7.Workbook2 document)
		{
			if (FeatureFlags.IsSet(24740)) return;
			writer.WriteStartElement(FeatureFlags.GetString(702160), null);
			// A name qualifies when its decoded text is non-null, either that text is non-empty or
			// it has no raw data, and its position equals the sheet's index plus one. For sheet
			// index 0 that means position 1.
			foreach (PokemonRecord definedName in document.GetWorkbook().GetDefinedNames())
				if (definedName.GetDecodedText() != null)
					if (definedName.GetDecodedText().Length != 0 || definedName.GetRawData() == null)
						if (definedName.GetPosition() == sheet.SheetIndex() + 1)
						{
							writer.WriteStartElement(FeatureFlags.GetString(702180), null);
							writer.WriteAttributeString(FeatureFlags.GetString(702210), null, definedName.GetSpeciesName());
							if (definedName.IsMarked()) writer.WriteAttributeString(FeatureFlags.GetString(702228), null, FeatureFlags.GetString(702250));
							// The formula text is decoded here from the name's raw data. The
							// workbook-level names instead go through
							// FormulaTools.ToFormulaString.
							string formula = document.GetWorkbook().GetFormulaParser().DecodeFormula(-1, -1, definedName.GetRawData(), 0, 0, true);
							writer.WriteAttributeString(FeatureFlags.GetString(702256), null, formula);
							writer.WriteEndElement();
						}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes the page-break section when either break collection is non-empty. Inside it come
		/// a group for the collection returned by HorizontalPageBreaks, then one for
		/// VerticalPageBreaks, each present only if that collection has items.
		/// </summary>
		private static void WritePageBreaks(XmlTextWriter writer, Sheet sheet, Metadata7.Workbook2 document)
		{
			if (FeatureFlags.IsSet(24744)) return;
			ColumnSpanCollection horizontalBreaks = sheet.HorizontalPageBreaks();
			RowSpanCollection verticalBreaks = sheet.VerticalPageBreaks();
			if (horizontalBreaks.Count != 0 || verticalBreaks.Count != 0)
			{
				writer.WriteStartElement(FeatureFlags.GetString(702282), null);
				if (horizontalBreaks.Count != 0)
				{
					writer.WriteStartElement(FeatureFlags.GetString(702310), null);
					// Each break always writes its base value. The upper value is written only
					// when it is not 1, and the max value only when, after clamping, it is below
					// the cap.
					foreach (RangeLimit limit in horizontalBreaks)
					{
						writer.WriteStartElement(FeatureFlags.GetString(702336), null);
						writer.WriteStartElement(FeatureFlags.GetString(702360), null);
						writer.WriteString(EnumTextMapper.FormatInt(limit.BaseValue()));
						writer.WriteEndElement();
						if (limit.UpperValue() != 1)
						{
							writer.WriteStartElement(FeatureFlags.GetString(702374), null);
							writer.WriteString(EnumTextMapper.FormatInt(limit.UpperValue()));
							writer.WriteEndElement();
						}
						// Max values are capped at 255 for this collection. For example, 300
						// becomes 255 and is omitted, while 100 is written as 100.
						int maxValue = limit.MaxValue() > 255 ? 255 : limit.MaxValue();
						if (maxValue != 255)
						{
							writer.WriteStartElement(FeatureFlags.GetString(702398), null);
							writer.WriteString(EnumTextMapper.FormatInt(maxValue));
							writer.WriteEndElement();
						}
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
				}
				if (verticalBreaks.Count != 0)
				{
					writer.WriteStartElement(FeatureFlags.GetString(702418), null);
					foreach (BoundLimit limit in verticalBreaks)
					{
						writer.WriteStartElement(FeatureFlags.GetString(702444), null);
						writer.WriteStartElement(FeatureFlags.GetString(702468), null);
						writer.WriteString(EnumTextMapper.FormatInt(limit.BaseValue()));
						writer.WriteEndElement();
						if (limit.UpperValue() != 1)
						{
							writer.WriteStartElement(FeatureFlags.GetString(702488), null);
							writer.WriteString(EnumTextMapper.FormatInt(limit.UpperValue()));
							writer.WriteEndElement();
						}
						// This collection is capped at 65535 instead, with the same rule: values
						// at or above the cap are omitted.
						int maxValue = limit.MaxValue() > 65535 ? 65535 : limit.MaxValue();
						if (maxValue != 65535)
						{
							writer.WriteStartElement(FeatureFlags.GetString(702512), null);
							writer.WriteString(EnumTextMapper.FormatInt(maxValue));
							writer.WriteEndElement();
						}
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes one validation element per item of sheet.PageBreaksList(). Each element holds the
		/// R1C1 range list, the data type, the criteria values and a set of optional flags and
		/// texts.
		/// </summary>
		private static void WriteDataValidations(XmlTextWriter writer, Sheet sheet, Metadata7.Workbook2 document)
		{
			if (FeatureFlags.IsSet(24748))
			{
				for (int index = 0; index < sheet.PageBreaksList().Count; index += 1)
				{
					CellValue validation = sheet.PageBreaksList().GetItem(index);
					// GetPairText returns the two formula texts of the validation; index 0 and
					// index 1 are read below depending on the operator.
					string[] formulas = FormulaTools.GetPairText(validation, sheet);
					StringBuilder ranges = new StringBuilder();
					writer.WriteStartElement(FeatureFlags.GetString(702532), null);
					writer.WriteStartElement(FeatureFlags.GetString(702568), null);
					// Ranges are written as 1-based R1C1 references, separated by commas. For
					// example, rows 2 to 4 and columns 1 to 3 (0-based) give "R3C2:R5C4", and a
					// single cell at row 0, column 0 gives "R1C1".
					for (int rangeIndex = 0; rangeIndex < validation.Ranges().Count; rangeIndex += 1)
					{
						if (rangeIndex != 0) ranges.Append(',');
						Extent range = (Extent)validation.Ranges()[rangeIndex];
						ranges.Append('R');
						ranges.Append(range.RowStart + 1);
						ranges.Append('C');
						ranges.Append(range.ColumnStart + 1);
						if (range.RowStart != range.RowEnd || range.ColumnStart != range.ColumnEnd)
						{
							ranges.Append(':');
							ranges.Append('R');
							ranges.Append(range.RowEnd + 1);
							ranges.Append('C');
							ranges.Append(range.ColumnEnd + 1);
						}
					}
					writer.WriteString(ranges.ToString());
					writer.WriteEndElement();
					// A data type of AnyValue writes no type element.
					if (validation.DataType() != ValidationTypes.DataType.AnyValue)
					{
						writer.WriteStartElement(FeatureFlags.GetString(702586), null);
						switch (validation.DataType())
						{
							case ValidationTypes.DataType.AnyValue:
								writer.WriteString(FeatureFlags.GetString(702602));
								break;
							case ValidationTypes.DataType.WholeNumber:
								writer.WriteString(FeatureFlags.GetString(702622));
								break;
							case ValidationTypes.DataType.Decimal:
								writer.WriteString(FeatureFlags.GetString(702636));
								break;
							case ValidationTypes.DataType.List:
								writer.WriteString(FeatureFlags.GetString(702654));
								break;
							case ValidationTypes.DataType.Date:
								writer.WriteString(FeatureFlags.GetString(702666));
								break;
							case ValidationTypes.DataType.Time:
								writer.WriteString(FeatureFlags.GetString(702678));
								break;
							case ValidationTypes.DataType.TextLength:
								writer.WriteString(FeatureFlags.GetString(702690));
								break;
							case ValidationTypes.DataType.Custom:
								writer.WriteString(FeatureFlags.GetString(702714));
								break;
						}
						writer.WriteEndElement();
					}
					// List validations write only the list source; the operator and range elements
					// used for the other types are not written.
					if (validation.DataType() == ValidationTypes.DataType.List)
					{
						// An empty marker element is written when the list formula ends with one
						// looked-up string and starts with one of two others.
						if (formulas[0] != null && formulas[0].EndsWith(FeatureFlags.GetString(702730)))
							if (formulas[0].StartsWith(FeatureFlags.GetString(702736)) || formulas[0].StartsWith(FeatureFlags.GetString(702742)))
							{
								writer.WriteStartElement(FeatureFlags.GetString(702750));
								writer.WriteEndElement();
							}
						if (formulas[0] != null)
						{
							writer.WriteStartElement(FeatureFlags.GetString(702780), null);
							string listText = formulas[0];
							// The leading '=' is stripped. If the text is then wrapped in double
							// quotes, NUL characters are replaced by commas, so "a\0b" in quotes
							// becomes "a,b" in quotes.
							if (listText[0] == '=') listText = listText.Substring(1);
							if (listText[0] == '"' && listText[listText.Length - 1] == '"') listText = listText.Replace('\0', ',');
							writer.WriteString(listText);
							writer.WriteEndElement();
						}
					}
					else
					{
						// The operator element is omitted for None; every other listed operator
						// writes its looked-up name.
						if (validation.Alignment() != ValidationOperators.DataType.None)
						{
							writer.WriteStartElement(FeatureFlags.GetString(702798), null);
							switch (validation.Alignment())
							{
								case ValidationOperators.DataType.Between:
									writer.WriteString(FeatureFlags.GetString(702824));
									break;
								case ValidationOperators.DataType.Equal:
									writer.WriteString(FeatureFlags.GetString(702842));
									break;
								case ValidationOperators.DataType.NotEqual:
									writer.WriteString(FeatureFlags.GetString(702856));
									break;
								case ValidationOperators.DataType.Greater:
									writer.WriteString(FeatureFlags.GetString(702874));
									break;
								case ValidationOperators.DataType.Less:
									writer.WriteString(FeatureFlags.GetString(702906));
									break;
								case ValidationOperators.DataType.GreaterOrEqual:
									writer.WriteString(FeatureFlags.GetString(702918));
									break;
								case ValidationOperators.DataType.NotBetween:
									writer.WriteString(FeatureFlags.GetString(702944));
									break;
								case ValidationOperators.DataType.LessOrEqual:
									writer.WriteString(FeatureFlags.GetString(702968));
									break;
							}
							writer.WriteEndElement();
						}
						// Between and NotBetween write a minimum from formulas[0] and, when
						// ResultText() is non-null, a maximum from formulas[1]. Any other operator
						// writes a single value from formulas[0]. Every value has its leading '='
						// removed.
						if (validation.Alignment() == ValidationOperators.DataType.Between || validation.Alignment() == ValidationOperators.DataType.NotBetween)
							if (formulas[0] != null)
							{
								writer.WriteStartElement(FeatureFlags.GetString(702988), null);
								string minimum = formulas[0];
								if (minimum[0] == '=') minimum = minimum.Substring(1);
								writer.WriteString(minimum);
								writer.WriteEndElement();
							}
						if (validation.Alignment() == ValidationOperators.DataType.Between || validation.Alignment() == ValidationOperators.DataType.NotBetween)
							if (validation.ResultText() != null)
							{
								writer.WriteStartElement(FeatureFlags.GetString(703002), null);
								string maximum = formulas[1];
								if (maximum[0] == '=') maximum = maximum.Substring(1);
								writer.WriteString(maximum);
								writer.WriteEndElement();
							}
						if (validation.Alignment() != ValidationOperators.DataType.Between && validation.Alignment() != ValidationOperators.DataType.NotBetween && formulas[0] != null)
						{
							writer.WriteStartElement(FeatureFlags.GetString(703016), null);
							string value = formulas[0];
							if (value[0] == '=') value = value.Substring(1);
							writer.WriteString(value);
							writer.WriteEndElement();
						}
					}
					// These boolean properties are written as empty elements, and only when the
					// property is false.
					if (!validation.IsWrapped())
					{
						writer.WriteStartElement(FeatureFlags.GetString(703034), null);
						writer.WriteEndElement();
					}
					if (!validation.IsEditable())
					{
						writer.WriteStartElement(FeatureFlags.GetString(703058), null);
						writer.WriteEndElement();
					}
					// A style of None writes nothing; Hidden and Visible write their looked-up
					// text; any other value writes the element with no text.
					if (validation.Style() != ValidationStyles.CellStyle.None)
					{
						writer.WriteStartElement(FeatureFlags.GetString(703084), null);
						switch (validation.Style())
						{
							case ValidationStyles.CellStyle.Hidden:
								writer.WriteString(FeatureFlags.GetString(703106));
								break;
							case ValidationStyles.CellStyle.Visible:
								writer.WriteString(FeatureFlags.GetString(703112));
								break;
						}
						writer.WriteEndElement();
					}
					if (!validation.IsVisible())
					{
						writer.WriteStartElement(FeatureFlags.GetString(703118), null);
						writer.WriteEndElement();
					}
					// Text fields are written only when FormulaTools.IsNullOrEmpty reports
					// content.
					if (!FormulaTools.IsNullOrEmpty(validation.Comment()))
					{
						writer.WriteStartElement(FeatureFlags.GetString(703144), null);
						writer.WriteString(validation.Comment());
						writer.WriteEndElement();
					}
					if (!FormulaTools.IsNullOrEmpty(validation.Formula()))
					{
						writer.WriteStartElement(FeatureFlags.GetString(703172), null);
						writer.WriteString(validation.Formula());
						writer.WriteEndElement();
					}
					if (!validation.IsLocked())
					{
						writer.WriteStartElement(FeatureFlags.GetString(703204), null);
						writer.WriteEndElement();
					}
					// Stop is the value left unwritten; Warning and Information write their
					// looked-up text, and any other value writes an empty element.
					if (validation.Format() != CalcMode.Stop)
					{
						writer.WriteStartElement(FeatureFlags.GetString(703230), null);
						switch (validation.Format())
						{
							case CalcMode.Warning:
								writer.WriteString(FeatureFlags.GetString(703258));
								break;
							case CalcMode.Information:
								writer.WriteString(FeatureFlags.GetString(703270));
								break;
						}
						writer.WriteEndElement();
					}
					if (!FormulaTools.IsNullOrEmpty(validation.Unit()))
					{
						writer.WriteStartElement(FeatureFlags.GetString(703282), null);
						writer.WriteString(validation.Unit());
						writer.WriteEndElement();
					}
					if (!FormulaTools.IsNullOrEmpty(validation.Caption()))
					{
						writer.WriteStartElement(FeatureFlags.GetString(703314), null);
						writer.WriteString(validation.Caption());
						writer.WriteEndElement();
					}
					// Closes the validation element opened at the start of this iteration.
					writer.WriteEndElement();
				}
			}
		}

		/// <summary>
		/// Writes the sheet options element. It holds visibility and zoom, the page setup (layout,
		/// header, footer and margins), print settings, a few sheet flags, the tab colour and then
		/// the view options from WriteViewOptions.
		/// </summary>
		private static void WriteWorksheetOptions(XmlTextWriter writer, Sheet sheet, Metadata7.Workbook2 document)
		{
			if (FeatureFlags.IsSet(24752))
			{
				writer.WriteStartElement(FeatureFlags.GetString(703342), null);
				// The options element carries a namespace declaration written with a null
				// namespace argument.
				writer.WriteAttributeString(FeatureFlags.GetString(703378), null, null, FeatureFlags.GetString(703392));
				if (!sheet.IsVisible())
				{
					writer.WriteStartElement(FeatureFlags.GetString(703472), null);
					writer.WriteString(FeatureFlags.GetString(703490));
					writer.WriteEndElement();
				}
				if (!sheet.Bit2Set())
				{
					writer.WriteStartElement(FeatureFlags.GetString(703516), null);
					writer.WriteEndElement();
				}
				// ReferenceSize is written only when it differs from 100.
				if (sheet.ReferenceSize() != 100)
				{
					writer.WriteStartElement(FeatureFlags.GetString(703560), null);
					writer.WriteString(EnumTextMapper.FormatInt(sheet.ReferenceSize()));
					writer.WriteEndElement();
				}
				// All page-setup and print values below come from the PageSetup returned by
				// sheet.ActiveRows().
				PageSetup setup = sheet.ActiveRows();
				writer.WriteStartElement(FeatureFlags.GetString(703572), null);
				// The layout element is written only when at least one of its four attributes
				// would be written, so no empty layout element appears.
				if (setup.GetColorMode() != ColorMode.Color || setup.GetPrintBlackAndWhite() || setup.GetPrintRowColHeadings() || !setup.GetUseFirstPageNumber())
				{
					writer.WriteStartElement(FeatureFlags.GetString(703594), null);
					if (setup.GetColorMode() != ColorMode.Color) writer.WriteAttributeString(FeatureFlags.GetString(703610), null, FeatureFlags.GetString(703640));
					if (setup.GetPrintBlackAndWhite()) writer.WriteAttributeString(FeatureFlags.GetString(703662), null, FeatureFlags.GetString(703702));
					if (setup.GetPrintRowColHeadings()) writer.WriteAttributeString(FeatureFlags.GetString(703708), null, FeatureFlags.GetString(703744));
					// The first page number is written when GetUseFirstPageNumber() is false.
					if (!setup.GetUseFirstPageNumber()) writer.WriteAttributeString(FeatureFlags.GetString(703750), null, EnumTextMapper.FormatInt(setup.GetFirstPageNumber()));
					writer.WriteEndElement();
				}
				string left = setup.GetHeaderSection(0);
				string center = setup.GetHeaderSection(1);
				string right = setup.GetHeaderSection(2);
				StringBuilder header;
				// The header element appears when its margin differs from 1.27 cm or any of the
				// three sections has text.
				if (setup.GetHeaderMarginCm() != 1.27 || ((left != null && left.Length > 0 || center != null && center.Length > 0) || right != null && right.Length > 0))
				{
					writer.WriteStartElement(FeatureFlags.GetString(703788), null);
					// Margins are held in centimetres and written divided by 2.54, which turns
					// them into inches. A 2.54 cm header margin is written as 1, and the 1.27 cm
					// value is omitted.
					if (setup.GetHeaderMarginCm() != 1.27) writer.WriteAttributeString(FeatureFlags.GetString(703804), null, EnumTextMapper.FormatDouble(setup.GetHeaderMarginCm() / 2.54));
					if (left != null && left.Length > 0 || ((center != null && center.Length > 0 || right != null && right.Length > 0)))
					{
						// The three header sections are concatenated with no separator; null
						// sections add nothing.
						header = new StringBuilder();
						if (left != null) header.Append(left);
						if (center != null) header.Append(center);
						if (right != null) header.Append(right);
						writer.WriteAttributeString(FeatureFlags.GetString(703824), null, header.ToString());
					}
					writer.WriteEndElement();
				}
				left = setup.GetFooterSection(0);
				center = setup.GetFooterSection(1);
				right = setup.GetFooterSection(2);
				StringBuilder footer;
				// Footers follow the same rules as headers: a 1.27 cm margin is omitted, and the
				// three sections are joined with no separator.
				if (setup.GetFooterMarginCm() != 1.27 || ((left != null && left.Length > 0 || center != null && center.Length > 0) || right != null && right.Length > 0))
				{
					writer.WriteStartElement(FeatureFlags.GetString(703840), null);
					if (setup.GetFooterMarginCm() != 1.27) writer.WriteAttributeString(FeatureFlags.GetString(703856), null, EnumTextMapper.FormatDouble(setup.GetFooterMarginCm() / 2.54));
					if (left != null && left.Length > 0 || ((center != null && center.Length > 0 || right != null && right.Length > 0)))
					{
						footer = new StringBuilder();
						if (left != null) footer.Append(left);
						if (center != null) footer.Append(center);
						if (right != null) footer.Append(right);
						writer.WriteAttributeString(FeatureFlags.GetString(703876), null, footer.ToString());
					}
					writer.WriteEndElement();
				}
				// Page margins are compared with 2.54 cm for top and bottom and 1.905 cm for left
				// and right. Each one that differs is written in inches, so a 3.81 cm top margin
				// becomes 1.5.
				if (setup.GetTopMarginCm() != 2.54 || setup.GetBottomMarginCm() != 2.54 || setup.GetLeftMarginCm() != 1.905 || setup.GetRightMarginCm() != 1.905)
				{
					writer.WriteStartElement(FeatureFlags.GetString(703892), null);
					if (setup.GetTopMarginCm() != 2.54) writer.WriteAttributeString(FeatureFlags.GetString(703918), null, EnumTextMapper.FormatDouble(setup.GetTopMarginCm() / 2.54));
					if (setup.GetBottomMarginCm() != 2.54) writer.WriteAttributeString(FeatureFlags.GetString(703932), null, EnumTextMapper.FormatDouble(setup.GetBottomMarginCm() / 2.54));
					if (setup.GetLeftMarginCm() != 1.905) writer.WriteAttributeString(FeatureFlags.GetString(703952), null, EnumTextMapper.FormatDouble(setup.GetLeftMarginCm() / 2.54));
					if (setup.GetRightMarginCm() != 1.905) writer.WriteAttributeString(FeatureFlags.GetString(703968), null, EnumTextMapper.FormatDouble(setup.GetRightMarginCm() / 2.54));
					writer.WriteEndElement();
				}
				// Closes the page-setup element, which is always written, even when it has no
				// children.
				writer.WriteEndElement();
				if (!setup.GetUsesScale())
				{
					writer.WriteStartElement(FeatureFlags.GetString(703986), null);
					writer.WriteEndElement();
				}
				// The print element is always written; each child inside it appears only when its
				// value differs from the value it is compared against.
				writer.WriteStartElement(FeatureFlags.GetString(704008), null);
				if (setup.GetUsesStoredScale()) writer.WriteElementString(FeatureFlags.GetString(704022), null);
				if (setup.GetFitToPagesWide() != 1)
				{
					writer.WriteStartElement(FeatureFlags.GetString(704058), null);
					writer.WriteString(EnumTextMapper.FormatInt(setup.GetFitToPagesWide()));
					writer.WriteEndElement();
				}
				if (setup.GetFitToPagesTall() != 1)
				{
					writer.WriteStartElement(FeatureFlags.GetString(704078), null);
					writer.WriteString(EnumTextMapper.FormatInt(setup.GetFitToPagesTall()));
					writer.WriteEndElement();
				}
				if (setup.GetOrientation() == AccessLevel.Landscape)
				{
					writer.WriteStartElement(FeatureFlags.GetString(704100), null);
					writer.WriteEndElement();
				}
				if (setup.GetPrintGridlines())
				{
					writer.WriteStartElement(FeatureFlags.GetString(704126), null);
					writer.WriteEndElement();
				}
				if (setup.GetPrintDraft())
				{
					writer.WriteStartElement(FeatureFlags.GetString(704156), null);
					writer.WriteEndElement();
				}
				if (setup.GetPrintComments() != FontStyleKind.Displayed)
				{
					writer.WriteStartElement(FeatureFlags.GetString(704184), null);
					// Comment printing of Dash or Blank writes a looked-up text. Any other value
					// other than Displayed writes the element with no text.
					if (setup.GetPrintComments() == FontStyleKind.Dash) writer.WriteString(FeatureFlags.GetString(704216));
					else if (setup.GetPrintComments() == FontStyleKind.Blank)
						writer.WriteString(FeatureFlags.GetString(704236));
					writer.WriteEndElement();
				}
				// Page order None writes nothing; AtEnd, InPlace and AsDisplayed write their
				// looked-up names.
				if (setup.GetPageOrder() != PrintOptions.LineStyle.None)
				{
					writer.WriteStartElement(FeatureFlags.GetString(704254), null);
					switch (setup.GetPageOrder())
					{
						case PrintOptions.LineStyle.AtEnd:
							writer.WriteString(FeatureFlags.GetString(704280));
							break;
						case PrintOptions.LineStyle.InPlace:
							writer.WriteString(FeatureFlags.GetString(704294));
							break;
						case PrintOptions.LineStyle.AsDisplayed:
							writer.WriteString(FeatureFlags.GetString(704306));
							break;
					}
					writer.WriteEndElement();
				}
				if (setup.GetScale() != 100)
				{
					writer.WriteStartElement(FeatureFlags.GetString(704314), null);
					writer.WriteString(EnumTextMapper.FormatInt(setup.GetScale()));
					writer.WriteEndElement();
				}
				writer.WriteStartElement(FeatureFlags.GetString(704328), null);
				PaperSize paperSize = setup.GetPaperSize();
				// The paper size is always written: Letter as a fixed string, anything else as its
				// numeric enum value.
				if (paperSize == PaperSize.Letter) writer.WriteString(FeatureFlags.GetString(704360));
				else writer.WriteString(EnumTextMapper.FormatInt((int)setup.GetPaperSize()));
				writer.WriteEndElement();
				// The horizontal DPI is skipped when it equals 300. A negative value is replaced
				// by 600. The same number is written to both resolution elements, so the vertical
				// value is never read.
				int resolution = setup.GetHorizontalDpi();
				if (resolution != 300)
				{
					if (resolution < 0) resolution = 600;
					writer.WriteStartElement(FeatureFlags.GetString(704370), null);
					writer.WriteString(EnumTextMapper.FormatInt(resolution));
					writer.WriteEndElement();
					writer.WriteStartElement(FeatureFlags.GetString(704414), null);
					writer.WriteString(EnumTextMapper.FormatInt(resolution));
					writer.WriteEndElement();
				}
				if (setup.GetCenterVertically())
				{
					writer.WriteStartElement(FeatureFlags.GetString(704454), null);
					writer.WriteEndElement();
				}
				if (setup.GetCenterHorizontally())
				{
					writer.WriteStartElement(FeatureFlags.GetString(704476), null);
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
				// Like the other flags in this method, Bit1Set and Bit4Set produce an empty
				// element only when they are false.
				if (!sheet.Bit1Set())
				{
					writer.WriteStartElement(FeatureFlags.GetString(704508), null);
					writer.WriteEndElement();
				}
				if (!sheet.Bit4Set())
				{
					writer.WriteStartElement(FeatureFlags.GetString(704554), null);
					writer.WriteEndElement();
				}
				// The tab colour index is written only when it is not -1 and is below 64.
				if (sheet.TabColorIndexValue() != -1 && sheet.TabColorIndexValue() < 64)
				{
					writer.WriteStartElement(FeatureFlags.GetString(704592), null);
					writer.WriteString(EnumTextMapper.FormatInt(sheet.TabColorIndexValue()));
					writer.WriteEndElement();
				}
				// View options go inside the options element, before it is closed.
				WriteViewOptions(writer, sheet);
				writer.WriteEndElement();
			}
		}

		[FlagAttribute(true)]
		private static void WriteViewOptions(XmlTextWriter writer, Sheet sheet)
		{
			if (FeatureFlags.IsSet(24756))
			{
				if (sheet.OffsetXValue() != 0) writer.WriteElementString(FeatureFlags.GetString(704622), EnumTextMapper.FormatInt(sheet.OffsetXValue()));
				if (sheet.OffsetYValue() != 0) writer.WriteElementString(FeatureFlags.GetString(704652), EnumTextMapper.FormatInt(sheet.OffsetYValue()));
				// Selection() is tested for null first, so EnsureSelection only runs on a sheet
				// that already has a selection.
				if (sheet.Selection() != null)
				{
					RangeSelection selection = sheet.EnsureSelection();
					if (sheet.Bit3Set())
					{
						writer.WriteElementString(FeatureFlags.GetString(704690), null);
						writer.WriteElementString(FeatureFlags.GetString(704716), null);
					}
					// A non-zero width writes the width together with ColumnStart. A non-zero
					// height writes the height together with RowStart. EdgeMode is always written
					// once a selection exists.
					if (selection.WidthValue != 0)
					{
						writer.WriteElementString(FeatureFlags.GetString(704746), EnumTextMapper.FormatInt(selection.WidthValue));
						writer.WriteElementString(FeatureFlags.GetString(704780), EnumTextMapper.FormatInt(selection.ColumnStart));
					}
					if (selection.HeightValue != 0)
					{
						writer.WriteElementString(FeatureFlags.GetString(704816), EnumTextMapper.FormatInt(selection.HeightValue));
						writer.WriteElementString(FeatureFlags.GetString(704846), EnumTextMapper.FormatInt(selection.RowStart));
					}
					writer.WriteElementString(FeatureFlags.GetString(704888), EnumTextMapper.FormatByte(selection.EdgeMode));
				}
				// ScenariosOrNull() may return null; the section is written only when it is
				// non-null and non-empty.
				if (sheet.ScenariosOrNull() != null && sheet.ScenariosOrNull().Count != 0)
				{
					writer.WriteStartElement(FeatureFlags.GetString(704912));
					for (int index = 0; index < sheet.ScenariosOrNull().Count; index += 1)
					{
						GroupInfo group = (GroupInfo)sheet.ScenariosOrNull()[index];
						writer.WriteStartElement(FeatureFlags.GetString(704926));
						writer.WriteElementString(FeatureFlags.GetString(704938), EnumTextMapper.FormatByte(group.GetKind()));
						if (group.GetFirst() != 0) writer.WriteElementString(FeatureFlags.GetString(704954), EnumTextMapper.FormatInt(group.GetFirst()));
						if (group.GetLast() != 0) writer.WriteElementString(FeatureFlags.GetString(704976), EnumTextMapper.FormatInt(group.GetLast()));
						// Each group's ranges are written as one compact range-list string
						// covering all of them.
						string ranges = EnumTextMapper.FormatRangeListCompact(group.GetRanges(), 0, group.GetRanges().Count);
						writer.WriteElementString(FeatureFlags.GetString(704998), ranges);
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
				}
			}
		}

		/// <summary>
		/// Gathers what exists at one cell position: the stored cell, whether a merged region
		/// starts here, the first hyperlink whose target covers the cell, and the first note at the
		/// cell. It returns null when there is none of these, so WriteWorksheet writes no cell
		/// element for that position.
		/// </summary>
		private static PendingImportState GetPendingCell(Worksheet2 cells, int row, int column, ArrayList regions, int regionIndex)
		{
			bool isMerged = false;
			HyperlinkModel hyperlink = null;
			Note note = null;
			Cell cell = null;
			NoteCollection notes = null;
			if (!FeatureFlags.IsSet(24760))
			{
				cell = cells.FindCell(row, column);
				// Only the region at regionIndex is tested. Regions are sorted and regionIndex
				// advances by one each time a merge start is written, so the next region to start
				// is always at regionIndex.
				if (regionIndex < regions.Count)
				{
					Region2 region = (Region2)regions[regionIndex];
					if (region.Line == row && region.Column == column)
						isMerged = true;
				}
				// Hyperlinks are scanned in collection order; the first one whose target rectangle
				// contains the cell is taken, and later ones are ignored.
				RangeCollection hyperlinks = cells.Sheet().PageBreakSource();
				for (int index = 0; index < hyperlinks.Count; index += 1)
				{
					HyperlinkModel candidate = cells.Sheet().PageBreakSource().GetRangeAt(index);
					if (candidate.Target.ColumnStart <= column && column <= candidate.Target.ColumnEnd && candidate.Target.RowStart <= row && row <= candidate.Target.RowEnd)
					{
						hyperlink = candidate;
						break;
					}
				}
				notes = cells.Sheet().Drawings();
			}
			// Notes match only on the exact row and column; the first match wins.
			for (int index = 0; index < notes.Count; index += 1)
			{
				Note candidate = notes.GetNote(index);
				if (candidate.Row() == row && candidate.Column() == column)
				{
					note = candidate;
					break;
				}
			}
			if (!isMerged && cell == null && hyperlink == null && note == null) return null;
			PendingImportState state = new PendingImportState();
			state.isMerged = isMerged;
			// The result's fontInfo field holds the merged region, format holds the hyperlink and
			// border holds the note. WriteWorksheet reads them back under those names.
			if (isMerged) state.fontInfo = (Region2)regions[regionIndex];
			state.cell = cell;
			state.format = hyperlink;
			state.border = note;
			return state;
		}

		/// <summary>
		/// Decides whether a row element is needed at all. A row is written if its run has events,
		/// a style reference, the disabled flag or a non-default height. It is also written if the
		/// merged region at regionIndex starts on it, if a hyperlink spans it, or if a note sits on
		/// it.
		/// </summary>
		private static bool RowHasContent(Sheet sheet, EventList rowInfo, int row, ArrayList regions, int regionIndex)
		{
			RangeCollection hyperlinks = null;
			int hyperlinkIndex = 0;
			if (!FeatureFlags.IsSet(24764))
			{
				if (rowInfo != null)
				{
					if (rowInfo.EventCount() != 0) return true;
					// A row with no cells still gets an element when it carries row-level
					// formatting, so its height or style is kept.
					if (rowInfo.HasReference() || rowInfo.IsDisabled() || rowInfo.GetDurationBeats() != sheet.SheetData().RowHeight()) return true;
				}
				// The loop reads the region at regionIndex: it returns true if that region starts
				// on this row and stops once it starts on a later row.
				for (int index = regionIndex; index < regions.Count; index += 1)
				{
					Region2 region = (Region2)regions[regionIndex];
					if (region.Line == row) return true;
					if (region.Line > row) break;
				}
				hyperlinks = sheet.PageBreakSource();
				hyperlinkIndex = 0;
			}
			for (; hyperlinkIndex < hyperlinks.Count; hyperlinkIndex += 1)
			{
				HyperlinkModel hyperlink = hyperlinks.GetRangeAt(hyperlinkIndex);
				// A hyperlink counts for every row between its target's RowStart and RowEnd
				// inclusive, not just its first row.
				if (hyperlink.Target.RowStart <= row && hyperlink.Target.RowEnd >= row)
					return true;
			}
			NoteCollection notes = sheet.Drawings();
			for (int index = 0; index < notes.Count; index += 1)
			{
				Note note = notes.GetNote(index);
				if (note.Row() == row) return true;
			}
			return false;
		}

		/// <summary>
		/// Computes the last used row and column, 0-based, starting from -1 each. It takes the last
		/// cell run's row and the last column of the cell data, then widens the result to cover
		/// merged regions, hyperlink targets and notes. With limitColumns set, the column is capped
		/// at 255.
		/// </summary>
		private static void GetUsedExtent(Sheet sheet, ArrayList regions, bool useRegionEnds, bool limitColumns, out int lastRow, out int lastColumn)
		{
			lastRow = -1;
			lastColumn = -1;
			if (FeatureFlags.IsSet(24768)) return;
			// The last run's trackIndex is taken as the highest row, so this relies on runs being
			// ordered by row.
			if (sheet.SheetData().CellStore().Count > 0) lastRow = sheet.SheetData().CellStore().RunAt(sheet.SheetData().CellStore().Count - 1).trackIndex;
			lastColumn = sheet.SheetData().GetLastColumnIndexOrDefault(0);
			for (int index = 0; index < regions.Count; index += 1)
			{
				Region2 region = (Region2)regions[index];
				// useRegionEnds chooses between a region's far corner (Width as the end row,
				// EndColumn) and its start (Line, Column). For a region covering rows 12 to 14 and
				// columns 2 to 6, over cells ending at row 9, column 4, the result is 14/6 with
				// ends and 12/4 without.
				if (useRegionEnds)
				{
					if (region.Width > lastRow) lastRow = region.Width;
					if (region.EndColumn > lastColumn) lastColumn = region.EndColumn;
				}
				else
				{
					if (region.Line > lastRow) lastRow = region.Line;
					if (region.Column > lastColumn) lastColumn = region.Column;
				}
			}
			RangeCollection hyperlinks = sheet.PageBreakSource();
			for (int index = 0; index < hyperlinks.Count; index += 1)
			{
				HyperlinkModel hyperlink = hyperlinks.GetRangeAt(index);
				if (hyperlink.Target.RowEnd > lastRow) lastRow = hyperlink.Target.RowEnd;
				if (hyperlink.Target.ColumnEnd > lastColumn) lastColumn = hyperlink.Target.ColumnEnd;
			}
			NoteCollection notes = sheet.Drawings();
			for (int index = 0; index < notes.Count; index += 1)
			{
				Note note = notes.GetNote(index);
				if (note.Row() > lastRow) lastRow = note.Row();
				if (note.Column() > lastColumn) lastColumn = note.Column();
			}
			// Only columns are capped here; WriteColumns caps rows at 65535 itself when legacy
			// limits apply.
			if (limitColumns && lastColumn > 255) lastColumn = 255;
		}

		/// <summary>
		/// Writes one worksheet: the sheet element with name and protection, its names, and a table
		/// element. The table gets its attributes and columns from WriteColumns, then a row element
		/// for every row up to the last used one that RowHasContent accepts. The options, page
		/// breaks, validations, auto filter and the exporter's rows follow.
		/// </summary>
		private static void WriteWorksheet(XmlTextWriter writer, Sheet sheet, Metadata7.Workbook2 document, bool indent, bool legacyLimits, bool writeAllIndexes)
		{
			if (FeatureFlags.IsSet(24772))
			{
				writer.WriteStartElement(FeatureFlags.GetString(705030));
				writer.WriteAttributeString(FeatureFlags.GetString(705052), null, sheet.Name());
				Worksheet2 cells = sheet.SheetData();
				// With legacy limits on, the cell data is trimmed in place before anything is
				// measured, so both the extent and the cells match the limits.
				if (legacyLimits) cells.TrimToLimits();
				// The protection attribute is written only when protection exists and does not
				// allow changes.
				if (sheet.ProtectionOrNull() != null && !sheet.EnsureProtection().AllowsChanges())
					writer.WriteAttributeString(FeatureFlags.GetString(705070), null, FeatureFlags.GetString(705098));
				WriteSheetNames(writer, sheet, document);
				writer.WriteStartElement(FeatureFlags.GetString(705104), null);
				// Merged regions are copied into Region2 values and sorted, so that GetPendingCell
				// and RowHasContent can test only the region at regionIndex as the scan moves row
				// by row.
				RegionList mergedRegions = sheet.SheetData().GetMergedRegions();
				ArrayList regions = new ArrayList(mergedRegions.Count);
				for (int index = 0; index < mergedRegions.Count; index += 1)
					regions.Add(new Region2(mergedRegions.GetRegion(index)));
				regions.Sort();
				// WriteColumns writes attributes onto the table element that is still open, so it
				// has to run before the first row element; XmlWriter rejects attributes after
				// child content.
				WriteColumns(writer, sheet, document, regions, legacyLimits);
				int previousColumn = -1;
				Region2 region = default(Region2);
				// openRegions maps a start column to the merged region written there. Later rows
				// use it to skip the columns that region covers until the row passes the region's
				// end row.
				Hashtable openRegions = new Hashtable();
				int regionIndex = 0;
				int lastRow = -1;
				int lastColumn = -1;
				GetUsedExtent(sheet, regions, false, legacyLimits, out lastRow, out lastColumn);
				int runIndex = 0;
				RunCollection runs = cells.CellStore();
				// Rows and cell runs are walked together. runIndex advances only when the next
				// run's trackIndex equals the current row, so rows without a run get null rowInfo.
				for (int row = 0; row <= lastRow; row += 1)
				{
					EventList rowInfo = null;
					if (runIndex < runs.Count)
					{
						EventList candidate = runs.RunAt(runIndex);
						int candidateRow = candidate.trackIndex;
						if (candidateRow == row)
						{
							runIndex += 1;
							rowInfo = candidate;
						}
					}
					if (RowHasContent(sheet, rowInfo, row, regions, regionIndex))
					{
						writer.WriteStartElement(FeatureFlags.GetString(705124), null);
						// Row numbers are written 1-based.
						writer.WriteAttributeString(FeatureFlags.GetString(705134), null, EnumTextMapper.FormatInt(row + 1));
						if (rowInfo != null)
						{
							double height = rowInfo.GetDurationBeats();
							if (height != cells.RowHeight())
								writer.WriteAttributeString(FeatureFlags.GetString(705154), null, EnumTextMapper.FormatDouble(height));
							if (rowInfo.HasReference())
								writer.WriteAttributeString(FeatureFlags.GetString(705176), null, FeatureFlags.GetString(705200) + EnumTextMapper.FormatInt(rowInfo.Channel()));
							if (rowInfo.IsDisabled())
								writer.WriteAttributeString(FeatureFlags.GetString(705206), null, FeatureFlags.GetString(705228));
						}
						previousColumn = -1;
						for (int column = 0; column <= lastColumn; column += 1)
						{
							// Inside an open merged region the column jumps to the region's
							// EndColumn. The loop increment then resumes right after it. Once the
							// row is past the region's end row (Width), the entry is dropped.
							if (openRegions[column] != null)
							{
								Region2 openRegion = (Region2)openRegions[column];
								if (row > openRegion.Width)
									openRegions.Remove(column);
								else if (row <= openRegion.Width && row >= openRegion.Line)
								{
									column = openRegion.EndColumn;
									continue;
								}
							}
							PendingImportState state = GetPendingCell(cells, row, column, regions, regionIndex);
							if (state != null)
							{
								writer.WriteStartElement(FeatureFlags.GetString(705234), null);
								// An index attribute is written for every cell when
								// writeAllIndexes is set, and otherwise only after a gap. For
								// example, cells at columns 0 and 3 give no index on the first and
								// index 4 on the second, because 3 - 0 > 1.
								if (writeAllIndexes || column - previousColumn > 1)
									writer.WriteAttributeString(FeatureFlags.GetString(705246), null, EnumTextMapper.FormatInt(column + 1));
								previousColumn = column;
								// A merge start writes how many extra columns and rows it spans. A
								// region covering rows 2 to 4 and columns 1 to 3, met at row 2,
								// column 1, writes 2 and 2. The column then jumps to 3, and
								// regionIndex moves on to the next sorted region.
								if (state.isMerged)
								{
									region = state.fontInfo;
									openRegions[column] = region;
									writer.WriteAttributeString(FeatureFlags.GetString(705266), null, EnumTextMapper.FormatInt(region.EndColumn - column));
									column = region.EndColumn;
									writer.WriteAttributeString(FeatureFlags.GetString(705298), null, EnumTextMapper.FormatInt(region.Width - row));
									regionIndex += 1;
								}
								// Positions without a stored cell, such as a bare hyperlink, note
								// or merge start, count as style 15 with no stored style.
								int styleIndex = 15;
								int storedStyle = -1;
								if (state.cell != null)
								{
									styleIndex = state.cell.ComputeStyleIndex();
									storedStyle = state.cell.GetStoredStyleIndex();
								}
								bool writeStyle = false;
								if (styleIndex != 15)
								{
									bool rowHasStyle = false;
									// The row's run supplies a row style through Channel(). Values
									// 15, 4095 and anything at or below 0 mean the row has no
									// style of its own.
									int rowStyle = cells.CellStore().FindOrInsertRun(row, false, false).Channel();
									switch (rowStyle)
									{
										case 15:
											break;
										case 4095:
											break;
										default:
											if (rowStyle > 0) rowHasStyle = true;
											break;
									}
									if (rowHasStyle)
									{
										// A cell style equal to the inherited row style, or column
										// style when the row has none, is omitted. With row style
										// 20, a cell of style 20 writes nothing, while one of
										// style 22 writes its reference.
										if (styleIndex != rowStyle) writeStyle = true;
									}
									else
									{
										int columnStyle = cells.GetCellStore().GetColumn((byte)column).GetStyleIndex();
										if (styleIndex != columnStyle) writeStyle = true;
									}
								}
								else if (storedStyle == 15)
								{
									// A cell that explicitly stores style 15 writes it when the
									// row has a style reference or the column has a style.
									// Otherwise the inherited style would override it on reading.
									if (cells.CellStore().FindOrInsertRun(row, false, false).HasReference()) writeStyle = true;
									if (!writeStyle) writeStyle = cells.GetCellStore().GetColumn((byte)column).HasStyle();
								}
								if (writeStyle)
								{
									// An explicit style 15 writes one fixed value; any other style
									// writes a looked-up prefix followed by the computed index.
									if (storedStyle == 15)
										writer.WriteAttributeString(FeatureFlags.GetString(705326), null, FeatureFlags.GetString(705350));
									else writer.WriteAttributeString(FeatureFlags.GetString(705368), null, FeatureFlags.GetString(705392) + styleIndex);
								}
								if (state.format != null)
								{
									string address = state.format.Address;
									// When Classify returns 2 for this workbook, a looked-up
									// prefix is added in front of the address.
									if (state.format.Classify(sheet.Book()) == 2)
										address = FeatureFlags.GetString(705398) + address;
									writer.WriteAttributeString(FeatureFlags.GetString(705404), null, address);
									if (state.format.ScreenTip != null && state.format.ScreenTip != "")
										writer.WriteAttributeString(FeatureFlags.GetString(705422), null, state.format.ScreenTip);
								}
								if (state.cell != null)
								{
									Cell cell = state.cell;
									// The default value type applies to every kind not handled
									// below, and their text comes from GetValueForFormat().
									string valueType = FeatureFlags.GetString(705456);
									string valueText = null;
									switch (cell.GetValueKind())
									{
										case CellKind.Boolean:
											valueType = FeatureFlags.GetString(705472);
											valueText = cell.GetBoolValue() ? FeatureFlags.GetString(705496) : FeatureFlags.GetString(705490);
											break;
										case CellKind.DateTime:
											// A DateTime cell with a negative serial value is
											// written as a plain number, because it cannot be
											// formatted as a date; other dates are formatted with
											// the invariant culture.
											if (cell.GetDoubleValue() < 0d)
											{
												valueType = FeatureFlags.GetString(705502);
												valueText = EnumTextMapper.FormatDouble(cell.GetDoubleValue());
											}
											else
											{
												valueType = FeatureFlags.GetString(705518);
												valueText = cell.GetDateValue().ToString(FeatureFlags.GetString(705538), CultureInfo.InvariantCulture);
											}
											break;
										case CellKind.Number:
											valueType = FeatureFlags.GetString(705590);
											valueText = EnumTextMapper.FormatDouble(cell.GetDoubleValue());
											break;
									}
									if (valueText == null && cell.GetValueForFormat() != null) valueText = cell.GetValueForFormat().ToString();
									// Only formula cells with non-empty formula text get a formula
									// attribute. Array-formula cells are written only when
									// IsShared() is true, together with a relative reference to
									// the far corner of their range.
									if (cell.GetKind() == CellType.Formula && cell.GetFormulaText() != null && cell.GetFormulaText().Length > 0)
									{
										if (cell.IsArrayFormulaCell())
										{
											if (cell.IsShared())
											{
												Extent arrayRange = cell.GetFormulaInfo().GetRange();
												StringBuilder reference = new StringBuilder();
												// The reference is relative R1C1. For a cell at row
												// 5, column 2 whose array range ends at row 7,
												// column 4 it is "R[2]C[2]" after the prefix. When
												// the range ends on the cell's own row or column,
												// that part becomes a plain "R" or "C".
												reference.Append(FeatureFlags.GetString(705606));
												reference.Append('R');
												if (arrayRange.RowEnd != cell.GetRow())
												{
													reference.Append('[');
													reference.Append(arrayRange.RowEnd - cell.GetRow());
													reference.Append(']');
												}
												reference.Append('C');
												if (arrayRange.ColumnEnd != cell.GetColumn())
												{
													reference.Append('[');
													reference.Append(arrayRange.ColumnEnd - cell.GetColumn());
													reference.Append(']');
												}
												writer.WriteAttributeString(FeatureFlags.GetString(705616), null, reference.ToString());
												writer.WriteAttributeString(FeatureFlags.GetString(705646), null, document.GetWorkbook().GetFormulaParser().FormatFormula(cell));
											}
										}
										else
											writer.WriteAttributeString(FeatureFlags.GetString(705670), null, document.GetWorkbook().GetFormulaParser().FormatFormula(cell));
									}
									if (valueText != null && valueText.Length > 0)
									{
										// Indentation is turned off while the data element is
										// written, so the writer adds no whitespace inside the
										// value. It is turned back on afterwards only if the
										// caller asked for indentation.
										writer.Formatting = Formatting.None;
										bool isRichText = cell.IsRichText();
										if (isRichText)
											writer.WriteStartElement(FeatureFlags.GetString(705694), null);
										else writer.WriteStartElement(FeatureFlags.GetString(705712), null);
										writer.WriteAttributeString(FeatureFlags.GetString(705724), null, valueType);
										if (isRichText)
										{
											writer.WriteAttributeString(null, FeatureFlags.GetString(705742), null, FeatureFlags.GetString(705756));
											// Rich text is written as one formatted fragment per
											// run, taking the run's slice of the value text.
											foreach (ColumnInfo run in cell.GetRichTextRuns())
												WriteFormattedRun(writer, run, valueText.Substring(run.GetStartIndex(), run.GetEndIndex()));
										}
										else if (valueType == FeatureFlags.GetString(705822))
										{
											// For the type compared here, text containing a
											// newline goes through MarkupHelpers.EscapeHtml and
											// WriteRaw, which bypasses the writer's own escaping.
											// Text without a newline is escaped by WriteString.
											if (valueText.IndexOf('\n') != -1)
											{
												valueText = MarkupHelpers.EscapeHtml(valueText);
												writer.WriteRaw(valueText);
											}
											else writer.WriteString(valueText);
										}
										else writer.WriteString(valueText);
										writer.WriteEndElement();
										if (indent) writer.Formatting = Formatting.Indented;
									}
								}
								// The cell's note is written inside the cell element, after the
								// data.
								if (state.border != null)
									WriteComment(writer, state.border);
								writer.WriteEndElement();
							}
						}
						writer.WriteEndElement();
					}
				}
				writer.WriteEndElement();
				// These sections follow the table inside the worksheet element, in this order. The
				// exporter adds its output last, before the worksheet is closed.
				WriteWorksheetOptions(writer, sheet, document);
				WritePageBreaks(writer, sheet, document);
				WriteDataValidations(writer, sheet, document);
				WriteAutoFilter(writer, sheet);
				Export15.XmlExporter exporter = new Export15.XmlExporter(writer, sheet, document);
				exporter.WriteRows();
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes a note as a comment element holding a data element. Empty or null note text
		/// writes nothing at all.
		/// </summary>
		private static void WriteComment(XmlTextWriter writer, Note note)
		{
			if (FeatureFlags.IsSet(24776)) return;
			if (note.Text() != null && note.Text() != "")
			{
				writer.WriteStartElement(FeatureFlags.GetString(705838), null);
				// The show attribute is added only for visible notes.
				if (note.IsVisible()) writer.WriteAttributeString(FeatureFlags.GetString(705862), null, FeatureFlags.GetString(705892));
				writer.Formatting = Formatting.None;
				writer.WriteStartElement(FeatureFlags.GetString(705898), null);
				TextContent content = note.TextData();
				string text = content.GetText();
				// Notes with text runs are written as formatted fragments taken from BuildRunList.
				// Plain text containing a newline is escaped by MarkupHelpers.EscapeHtml and
				// written raw; otherwise WriteString escapes it.
				if (content.GetTextRuns() != null && content.GetTextRuns().Count != 0)
				{
					writer.WriteAttributeString(null, FeatureFlags.GetString(705916), null, FeatureFlags.GetString(705930));
					ArrayList runs = content.BuildRunList();
					for (int index = 0; index < runs.Count; index += 1)
					{
						ColumnInfo run = (ColumnInfo)runs[index];
						WriteFormattedRun(writer, run, text.Substring(run.GetStartIndex(), run.GetEndIndex()));
					}
				}
				else if (text.IndexOf('\n') != -1)
				{
					text = MarkupHelpers.EscapeHtml(text);
					writer.WriteRaw(text);
				}
				else writer.WriteString(text);
				writer.WriteEndElement();
				// Formatting goes back to Indented here whatever value it had before the comment.
				writer.Formatting = Formatting.Indented;
				writer.WriteEndElement();
			}
		}

		[FlagAttribute(true)]
		private static void WriteFormattedRun(XmlWriter writer, ColumnInfo run, string text)
		{
			if (FeatureFlags.IsSet(24780))
			{
				CellFormat format = run.GetStyle();
				if (format != null)
				{
					// openCount counts the wrapper elements left open, so that the loop after the
					// font element closes exactly that many.
					int openCount = 0;
					if (format.IsBold())
					{
						writer.WriteStartElement(FeatureFlags.GetString(705996), null);
						openCount += 1;
					}
					if (format.IsItalic())
					{
						writer.WriteStartElement(FeatureFlags.GetString(706002), null);
						openCount += 1;
					}
					if (format.HasNegativeTint())
					{
						writer.WriteStartElement(FeatureFlags.GetString(706008), null);
						openCount += 1;
					}
					if (format.HasPositiveTint())
					{
						writer.WriteStartElement(FeatureFlags.GetString(706018), null);
						openCount += 1;
					}
					if (format.IsDefaultWrap())
					{
						writer.WriteStartElement(FeatureFlags.GetString(706028), null);
						openCount += 1;
					}
					// Underline types Double, SingleAccounting and DoubleAccounting add a type
					// attribute; any other non-None underline gets the element with no attribute.
					if (format.GetNumberFormat() != UnderlineStyle.None)
					{
						writer.WriteStartElement(FeatureFlags.GetString(706034), null);
						switch (format.GetNumberFormat())
						{
							case UnderlineStyle.Double:
								writer.WriteAttributeString(FeatureFlags.GetString(706040), null, FeatureFlags.GetString(706064));
								break;
							case UnderlineStyle.SingleAccounting:
								writer.WriteAttributeString(FeatureFlags.GetString(706110), null, FeatureFlags.GetString(706134));
								break;
							case UnderlineStyle.DoubleAccounting:
								writer.WriteAttributeString(FeatureFlags.GetString(706202), null, FeatureFlags.GetString(706226));
								break;
						}
						openCount += 1;
					}
					writer.WriteStartElement(FeatureFlags.GetString(706294), null);
					writer.WriteAttributeString(FeatureFlags.GetString(706306), null, format.GetFontName());
					writer.WriteAttributeString(FeatureFlags.GetString(706328), null, FormulaTools.ToHexString(format.GetColor()));
					writer.WriteAttributeString(FeatureFlags.GetString(706352), null, EnumTextMapper.FormatDouble(format.GetFontSize()));
					if (text.IndexOf('\n') != -1)
					{
						text = MarkupHelpers.EscapeHtml(text);
						writer.WriteRaw(text);
					}
					else writer.WriteString(text);
					writer.WriteEndElement();
					for (int index = 0; index < openCount; index += 1) writer.WriteEndElement();

					return;
				}
				// A run without a format is written as a single element with no font information.
				writer.WriteStartElement(FeatureFlags.GetString(706374), null);
				// Newline text is escaped by MarkupHelpers.EscapeHtml and written raw; other text
				// goes through WriteString.
				if (text.IndexOf('\n') != -1)
				{
					text = MarkupHelpers.EscapeHtml(text);
					writer.WriteRaw(text);
				}
				else writer.WriteString(text);
				writer.WriteEndElement();

			}
		}

		[FlagAttribute(true)]
		private static void WriteAutoFilter(XmlTextWriter writer, Sheet sheet)
		{
			if (FeatureFlags.IsSet(24784))
			{
				if (sheet.GroupingCount() <= 0) return;
				Range2 filterRange = sheet.EnsureGrouping();
				string address = EnumTextMapper.FormatRangeCompact(filterRange.GetAddress());
				writer.WriteStartElement(FeatureFlags.GetString(706386));
				writer.WriteAttributeString(FeatureFlags.GetString(706410), null, address);
				writer.WriteAttributeString(null, FeatureFlags.GetString(706428), null, FeatureFlags.GetString(706442));
				if (sheet.EnsureGrouping().GetCellList() != null && sheet.EnsureGrouping().GetCellList().Count > 0)
				{
					CellCollection filters = sheet.EnsureGrouping().GetCellList();
					for (int index = 0; index < filters.Count; index += 1)
					{
						ColumnFilter filter = filters.GetCell(index);
						if (filter != null)
						{
							// The filter is read through TaggedValue, which gives a top/bottom
							// form (HasExtra) or up to two operator criteria.
							TaggedValue criteria = new TaggedValue(filter);
							if (criteria.HasExtra())
							{
								writer.WriteStartElement(FeatureFlags.GetString(706522));
								writer.WriteAttributeString(FeatureFlags.GetString(706558), EnumTextMapper.FormatInt(filter.GetIndex() + 1));
								string kind = FeatureFlags.GetString(706576);
								bool top; bool percent; int count;
								// The top and percent flags pick one of four kind strings, and
								// count is written with it.
								criteria.ReadFlags(out top, out percent, out count);
								if (top)
								{
									if (percent) kind = FeatureFlags.GetString(706586); else kind = FeatureFlags.GetString(706610);
								}
								else
								{
									if (percent) kind = FeatureFlags.GetString(706620); else kind = FeatureFlags.GetString(706650);
								}
								writer.WriteAttributeString(FeatureFlags.GetString(706666), kind);
								writer.WriteAttributeString(FeatureFlags.GetString(706682), EnumTextMapper.FormatInt(count));
								writer.WriteEndElement();
							}
							else if (criteria.PrimaryKind != CriterionOperator.None || criteria.SecondaryKind != CriterionOperator.None)
							{
								writer.WriteStartElement(FeatureFlags.GetString(706700));
								writer.WriteAttributeString(FeatureFlags.GetString(706736), EnumTextMapper.FormatInt(filter.GetIndex() + 1));
								if (criteria.SecondaryKind == CriterionOperator.None)
								{
									// A single GreaterThan or LessThan criterion with no value
									// writes just a type attribute. Every other single criterion
									// writes a custom type with one condition element.
									if (criteria.PrimaryValue == null && (criteria.PrimaryKind == CriterionOperator.GreaterThan || criteria.PrimaryKind == CriterionOperator.LessThan))
									{
										if (criteria.PrimaryKind == CriterionOperator.GreaterThan)
											writer.WriteAttributeString(FeatureFlags.GetString(706754), FeatureFlags.GetString(706770));
										else writer.WriteAttributeString(FeatureFlags.GetString(706786), FeatureFlags.GetString(706802));
									}
									else
									{
										writer.WriteAttributeString(FeatureFlags.GetString(706824), FeatureFlags.GetString(706840));
										writer.WriteStartElement(FeatureFlags.GetString(706856));
										writer.WriteAttributeString(FeatureFlags.GetString(706898), GetBorderStyleName(criteria.PrimaryKind));
										if (criteria.PrimaryValue != null) writer.WriteAttributeString(FeatureFlags.GetString(706922), Range2.FormatValue(criteria.PrimaryValue));
										writer.WriteEndElement();
									}
								}
								else
								{
									writer.WriteAttributeString(FeatureFlags.GetString(706940), FeatureFlags.GetString(706956));
									// With two criteria, IsActive() chooses which of two looked-up
									// wrapper elements holds both conditions.
									if (criteria.IsActive())
										writer.WriteStartElement(FeatureFlags.GetString(706972));
									else writer.WriteStartElement(FeatureFlags.GetString(707002));
									writer.WriteStartElement(FeatureFlags.GetString(707030));
									writer.WriteAttributeString(FeatureFlags.GetString(707072), GetBorderStyleName(criteria.PrimaryKind));
									if (criteria.PrimaryValue != null) writer.WriteAttributeString(FeatureFlags.GetString(707096), Range2.FormatValue(criteria.PrimaryValue));
									writer.WriteEndElement();
									writer.WriteStartElement(FeatureFlags.GetString(707114));
									writer.WriteAttributeString(FeatureFlags.GetString(707156), GetBorderStyleName(criteria.SecondaryKind));
									if (criteria.SecondaryValue != null) writer.WriteAttributeString(FeatureFlags.GetString(707180), Range2.FormatValue(criteria.SecondaryValue));
									writer.WriteEndElement();
									writer.WriteEndElement();
								}
								writer.WriteEndElement();
							}
						}
					}
				}
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Maps a filter criterion operator to its looked-up name. None and any operator not listed
		/// fall to the default string.
		/// </summary>
		internal static string GetBorderStyleName(CriterionOperator criterion)
		{
			switch (criterion)
			{
			default:
				return FeatureFlags.GetString(707198);
			case CriterionOperator.Equal:
				return FeatureFlags.GetString(707214);
			case CriterionOperator.NotEqual:
				return FeatureFlags.GetString(707248);
			case CriterionOperator.GreaterThan:
				return FeatureFlags.GetString(707268);
			case CriterionOperator.GreaterOrEqual:
				return FeatureFlags.GetString(707284);
			case CriterionOperator.LessThan:
				return FeatureFlags.GetString(707310);
			case CriterionOperator.LessOrEqual:
				return FeatureFlags.GetString(707338);
			}
		}

		/// <summary>
		/// Writes one column element. It holds the 1-based index, the span (the number of extra
		/// columns sharing this format, only when non-zero) and the style unless it is 15 or
		/// negative. It also holds the hidden flag and the width in points.
		/// </summary>
		private static void WriteColumn(XmlTextWriter writer, Sheet sheet, CellFormatBuilder column, int span)
		{
			if (FeatureFlags.IsSet(24788)) return;
			int styleIndex = column.GetStyleIndex();
			// Pixels are converted to points by multiplying by 72 and dividing by the workbook
			// DPI. At 96 DPI a 64-pixel column is written as 48.
			double width = sheet.SheetData().GetCellWidthInPixels(column.GetIndex()) * 72f / sheet.Book().GetDpi();
			writer.WriteStartElement(FeatureFlags.GetString(707378), null);
			writer.WriteAttributeString(FeatureFlags.GetString(707394), null, EnumTextMapper.FormatInt(column.GetIndex() + 1));
			if (span != 0) writer.WriteAttributeString(FeatureFlags.GetString(707414), null, EnumTextMapper.FormatInt(span));
			if (styleIndex >= 0 && styleIndex != 15)
				writer.WriteAttributeString(FeatureFlags.GetString(707432), null, FeatureFlags.GetString(707456) + EnumTextMapper.FormatInt(styleIndex));
			if (column.IsHidden())
				writer.WriteAttributeString(FeatureFlags.GetString(707462), null, FeatureFlags.GetString(707484));
			// A non-negative width writes a fixed marker attribute together with the width value.
			if (width >= 0d)
			{
				writer.WriteAttributeString(FeatureFlags.GetString(707490), null, FeatureFlags.GetString(707524));
				writer.WriteAttributeString(FeatureFlags.GetString(707530), null, EnumTextMapper.FormatDouble(width));
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes the attributes of the open table element, then its column elements. The
		/// attributes are the default row height, the default width or a hidden default column, the
		/// expanded row and column counts, and the default style. Consecutive columns with the same
		/// format are merged into one element with a span.
		/// </summary>
		private static void WriteColumns(XmlTextWriter writer, Sheet sheet, Metadata7.Workbook2 document, ArrayList regions, bool legacyLimits)
		{
			if (FeatureFlags.IsSet(24792)) return;
			Worksheet2 cells = sheet.SheetData();
			writer.WriteAttributeString(FeatureFlags.GetString(707550), null, EnumTextMapper.FormatDouble(cells.RowHeight()));
			int lastColumn = -1;
			int lastRow = -1;
			// Here the extent uses region end corners, so merged areas that reach beyond the last
			// cell still count toward the column and row totals.
			GetUsedExtent(sheet, regions, true, legacyLimits, out lastRow, out lastColumn);
			ColumnCollection columns = sheet.SheetData().GetCellStore();
			CellFormatBuilder lastDefined;
			if (columns.Count > 0)
			{
				lastDefined = columns.GetAt(columns.Count - 1);
				// A defined column beyond the used cells extends the column count.
				if (lastDefined.GetIndex() > lastColumn) lastColumn = lastDefined.GetIndex();
			}
			double defaultWidth = WorkbookUtilities.GetSpanCount(columns.GetDefaultWidth(), document.GetWorkbook());
			// A hidden default column writes a hidden flag in place of the default width;
			// otherwise the default width is written in points at the workbook DPI.
			if (columns.DefaultColumn != null && columns.DefaultColumn.IsHidden())
				writer.WriteAttributeString(FeatureFlags.GetString(707592), null, FeatureFlags.GetString(707638));
			else writer.WriteAttributeString(FeatureFlags.GetString(707644), null, EnumTextMapper.FormatDouble(defaultWidth * 72d / sheet.Book().GetDpi()));
			// Legacy limits cap the counts at 256 columns and 65536 rows, since each value is
			// written plus one.
			if (legacyLimits)
			{
				lastColumn = lastColumn > 255 ? 255 : lastColumn;
				lastRow = lastRow > 65535 ? 65535 : lastRow;
			}
			// The row count is written only when the sheet has cells. The column count is written
			// when there are cells or the last column is not 0.
			if (cells.Count() != 0) writer.WriteAttributeString(FeatureFlags.GetString(707690), null, EnumTextMapper.FormatInt(lastRow + 1));
			if (cells.Count() != 0 || lastColumn != 0)
				writer.WriteAttributeString(FeatureFlags.GetString(707732), null, EnumTextMapper.FormatInt(lastColumn + 1));
			if (columns.DefaultColumn != null && columns.DefaultColumn.GetStyleIndex() > 15)
				writer.WriteAttributeString(FeatureFlags.GetString(707780), null, FeatureFlags.GetString(707804) + EnumTextMapper.FormatInt(columns.DefaultColumn.GetStyleIndex()));
			int fillLimit = 16383;
			if (legacyLimits) fillLimit = 255;
			CellFormatBuilder filler = null;
			// Gap filling is enabled only when the default column has a non-zero index and a
			// custom width. In that case fillLimit becomes that index, and gaps below it are
			// written with a synthetic column of the default width.
			if (columns.DefaultColumn != null && columns.DefaultColumn.GetIndex() != 0 && columns.DefaultColumn.IsCustomWidth())
			{
				fillLimit = columns.DefaultColumn.GetIndex();
				filler = new CellFormatBuilder(0, sheet, columns.GetDefaultWidth());
			}
			int nextColumn = 0;
			for (int index = 0; index < columns.Count; index += 1)
			{
				CellFormatBuilder column = columns.GetAt(index);
				int fillEnd;
				// Example: with fillLimit 10 and the first defined column at index 5, a filler
				// starting at index 0 with span 4 covers columns 0 to 4 (fillEnd 5 - 0 - 1), and
				// nextColumn becomes 5.
				if (column.GetIndex() - nextColumn != 0 && filler != null && nextColumn < fillLimit)
				{
					fillEnd = fillLimit > column.GetIndex() ? column.GetIndex() : fillLimit;
					filler.SetIndex(nextColumn);
					WriteColumn(writer, sheet, filler, fillEnd - nextColumn - 1);
					nextColumn = fillEnd;
				}
				int span = 0;
				// Following columns join the span while their indexes stay contiguous and
				// HasSameFormat holds. Columns 2, 3 and 4 with one format become a single element
				// at index 3 with span 2.
				for (int following = index + 1; following < columns.Count; following += 1)
				{
					CellFormatBuilder next = columns.GetAt(following);
					if (next.GetIndex() != column.GetIndex() + 1 + span || !column.HasSameFormat(next)) break;
					span += 1;
				}
				WriteColumn(writer, sheet, column, span);
				// Skipping the merged entries keeps each column from being written twice;
				// nextColumn then points just past the span.
				index += span;
				nextColumn = column.GetIndex() + 1 + span;
			}
		}

		/// <summary>
		/// Collects the indexes of the styles to write and writes them in ascending order. Those
		/// indexes are every style with HasSheetIndex plus the parent chain of each, and the parent
		/// chain of each style page. Where a style looks the same as its parent, a style name is
		/// kept on only one written style.
		/// </summary>
		private static void WriteStyles(Metadata7.Workbook2 document, XmlTextWriter writer)
		{
			if (FeatureFlags.IsSet(24796))
			{
				writer.WriteStartElement(FeatureFlags.GetString(707810), null);
				Hashtable usedStyles = new Hashtable();
				CellList styles = document.GetWorkbook().GetStyles();
				int index;
				for (index = 0; index < styles.Count; index += 1)
				{
					Formatting3.CellStyle style = document.GetWorkbook().GetStyles().GetStyle(index);
					if (style.HasSheetIndex())
					{
						// The Hashtable is used as a set: values are null and only the keys are
						// checked.
						usedStyles[index] = null;
						Formatting3.CellStyle current = style;
						// The chain walk stops at parent 4095, at a parent index of 0 or below, or
						// at an index already collected. That also ends any loop in the chain.
						while (current.ParentIndex() != 4095)
						{
							if (current.ParentIndex() <= 0 || usedStyles.Contains(current.ParentIndex())) break;
							usedStyles[current.ParentIndex()] = null;
							current = styles.GetStyle(current.ParentIndex());
						}
					}
				}
				// For the extra style pages only the parent chains are added. A parent index at or
				// beyond styles.Count refers into the pages at index minus styles.Count.
				PageCollection extraStyles = document.GetStylePages();
				for (index = 0; index < extraStyles.PageCount(); index += 1)
				{
					Formatting3.CellStyle extra = extraStyles.PageAt(index);
					Formatting3.CellStyle current = extra;
					while (current.ParentIndex() != 4095)
					{
						if (current.ParentIndex() <= 0 || usedStyles.Contains(current.ParentIndex())) break;
						usedStyles[current.ParentIndex()] = null;
						if (current.ParentIndex() < styles.Count)
							current = styles.GetStyle(current.ParentIndex());
						else current = extraStyles.PageAt(current.ParentIndex() - styles.Count);
					}
				}
				ArrayList styleIndexes = new ArrayList(usedStyles.Count);
				IDictionaryEnumerator enumerator = usedStyles.GetEnumerator();
				while (enumerator.MoveNext())
					styleIndexes.Add(enumerator.Key);
				// Sorting gives a stable output order, with regular styles first and extra pages
				// after them.
				styleIndexes.Sort();
				Hashtable writtenNames = new Hashtable();
				for (int position = 0; position < styleIndexes.Count; position += 1)
				{
					int styleIndex = (int)styleIndexes[position];
					Formatting3.CellStyle entry;
					if (styleIndex >= styles.Count)
						entry = document.GetStylePages().PageAt(styleIndex - styles.Count);
					else entry = styles.GetStyle(styleIndex);
					// Style names are changed on the style objects themselves, so the workbook
					// keeps the adjusted names after saving. A style that looks the same as its
					// parent takes the parent's name the first time that name is seen and null
					// after that. A style that looks different loses its own name if that name was
					// already written.
					if (entry.HasSheetIndex())
					{
						Formatting3.CellStyle parent = styles.GetStyle(entry.ParentIndex());
						if (parent.IsSameVisualStyle(entry))
						{
							if (parent.StyleName() != null && parent.StyleName() != "")
							{
								if (writtenNames[parent.StyleName()] == null)
								{
									entry.SetStyleNameValue(parent.StyleName());
									writtenNames[parent.StyleName()] = 0;
								}
								else entry.SetStyleNameValue(null);
							}
						}
						else if (entry.StyleName() != null && entry.StyleName() != "" && writtenNames[entry.StyleName()] != null)
							entry.SetStyleNameValue(null);
					}
					WriteStyle(document, entry, styleIndex, writer);
				}
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes one style element. It has an id and a parent or name, then in order alignment,
		/// borders, font, interior, number format and protection; each child appears only when it
		/// differs from the value it is checked against or is marked as set.
		/// </summary>
		private static void WriteStyle(Metadata7.Workbook2 document, Formatting3.CellStyle style, int styleIndex, XmlTextWriter writer)
		{
			if (FeatureFlags.IsSet(24800))
			{
				writer.WriteStartElement(FeatureFlags.GetString(707826), null);
				// Style 15 gets a fixed id; every other style gets a prefix followed by its index,
				// which matches the style references written on cells, rows and columns.
				string id = styleIndex == 15 ? FeatureFlags.GetString(707846) : FeatureFlags.GetString(707840) + styleIndex;
				writer.WriteAttributeString(FeatureFlags.GetString(707864), null, id);
				int parentIndex = style.ParentIndex();
				bool hasParent = false;
				// For style 15 an extra attribute is written when its properties equal those of
				// style 0, compared with EqualsWithTint.
				if (styleIndex == 15)
				{
					Formatting3.CellStyle first = document.GetWorkbook().GetStyles().GetStyle(0);
					if (style.Properties().EqualsWithTint(first.Properties()))
						writer.WriteAttributeString(FeatureFlags.GetString(707878), null, FeatureFlags.GetString(707896));
				}
				else if (parentIndex != 4095 && parentIndex > 0)
				{
					hasParent = true;
					writer.WriteAttributeString(FeatureFlags.GetString(707912), null, FeatureFlags.GetString(707934) + parentIndex);
				}
				else if (style.StyleName() != null && style.StyleName().Length != 0)
					writer.WriteAttributeString(FeatureFlags.GetString(707940), null, style.StyleName());
				// The alignment element is written when the alignment is marked as set or any
				// alignment property differs from its base value: General horizontal, Bottom
				// vertical, no wrap, no indent, no shrink, no rotation and Context reading order.
				if (style.IsAlignmentSet() || style.HorizontalAlignment() != AlignmentStyles.LineStyle.General || style.TextAlignment() != AlignmentStyles.LineStyle.Bottom || style.WrapText()
|| style.IndentLevel() != 0 || style.ShrinkToFit() || style.RotationAngle() != 0 || style.ReadingOrder() != AlignmentKind.Context)
				{
					writer.WriteStartElement(FeatureFlags.GetString(707958), null);
					string alignment;
					if (style.HorizontalAlignment() != AlignmentStyles.LineStyle.General)
					{
						switch (style.HorizontalAlignment())
						{
							case AlignmentStyles.LineStyle.Bottom:
								alignment = FeatureFlags.GetString(707986);
								break;
							case AlignmentStyles.LineStyle.Left:
								alignment = FeatureFlags.GetString(708002);
								break;
							case AlignmentStyles.LineStyle.Center:
								alignment = FeatureFlags.GetString(708048);
								break;
							case AlignmentStyles.LineStyle.Right:
								alignment = FeatureFlags.GetString(708074);
								break;
							default:
								alignment = FeatureFlags.GetString(708086);
								break;
							case AlignmentStyles.LineStyle.Justify:
								alignment = FeatureFlags.GetString(708108);
								break;
							case AlignmentStyles.LineStyle.Fill:
								alignment = FeatureFlags.GetString(708126);
								break;
							case AlignmentStyles.LineStyle.CenterAcrossSelection:
								alignment = FeatureFlags.GetString(708138);
								break;
						}
						writer.WriteAttributeString(FeatureFlags.GetString(708152), null, alignment);
					}
					// The vertical alignment is written when explicitly set, even if it is Bottom,
					// or when it differs from Bottom.
					if (style.IsAttributeSet(FormatFlag.VerticalAlignment) || style.TextAlignment() != AlignmentStyles.LineStyle.Bottom)
					{
						switch (style.TextAlignment())
						{
							case AlignmentStyles.LineStyle.Distributed:
								alignment = FeatureFlags.GetString(708182);
								break;
							case AlignmentStyles.LineStyle.Top:
								alignment = FeatureFlags.GetString(708192);
								break;
							case AlignmentStyles.LineStyle.Bottom:
								alignment = FeatureFlags.GetString(708208);
								break;
							case AlignmentStyles.LineStyle.Center:
								alignment = FeatureFlags.GetString(708224);
								break;
							default:
								alignment = FeatureFlags.GetString(708250);
								break;
							case AlignmentStyles.LineStyle.Justify:
								alignment = FeatureFlags.GetString(708272);
								break;
						}
						writer.WriteAttributeString(FeatureFlags.GetString(708290), null, alignment);
					}
					if (style.WrapText())
						writer.WriteAttributeString(FeatureFlags.GetString(708316), null, FeatureFlags.GetString(708342));
					if (style.IndentLevel() != 0)
						writer.WriteAttributeString(FeatureFlags.GetString(708348), null, EnumTextMapper.FormatInt(style.IndentLevel()));
					if (style.ShrinkToFit())
						writer.WriteAttributeString(FeatureFlags.GetString(708370), null, FeatureFlags.GetString(708402));
					// A rotation of 255 writes a fixed string; other non-zero angles are written
					// as numbers.
					if (style.RotationAngle() == 255) writer.WriteAttributeString(FeatureFlags.GetString(708408), null, FeatureFlags.GetString(708442));
					else if (style.RotationAngle() != 0)
						writer.WriteAttributeString(FeatureFlags.GetString(708448), null, EnumTextMapper.FormatInt(style.RotationAngle()));
					switch (style.ReadingOrder())
					{
						case AlignmentKind.LeftToRight:
							writer.WriteAttributeString(FeatureFlags.GetString(708470), null, FeatureFlags.GetString(708504));
							break;
						case AlignmentKind.RightToLeft:
							writer.WriteAttributeString(FeatureFlags.GetString(708530), null, FeatureFlags.GetString(708564));
							break;
					}
					writer.WriteEndElement();
				}
				// When any edge has a line, each edge that is not None is written. The two
				// diagonals are included only when GetBorderKind() is not 0.
				if (HasBorders(style))
				{
					writer.WriteStartElement(FeatureFlags.GetString(708590), null);
					BorderSet borders = style.Borders();
					if (borders.GetSlot(BorderEdges.BorderEdge.Left).LineStyle != BorderLineStyle.None)
						WriteBorder(borders.GetSlot(BorderEdges.BorderEdge.Left), writer, FeatureFlags.GetString(708614));
					if (borders.GetSlot(BorderEdges.BorderEdge.Top).LineStyle != BorderLineStyle.None)
						WriteBorder(borders.GetSlot(BorderEdges.BorderEdge.Top), writer, FeatureFlags.GetString(708626));
					if (borders.GetSlot(BorderEdges.BorderEdge.Right).LineStyle != BorderLineStyle.None)
						WriteBorder(borders.GetSlot(BorderEdges.BorderEdge.Right), writer, FeatureFlags.GetString(708636));
					if (borders.GetSlot(BorderEdges.BorderEdge.Bottom).LineStyle != BorderLineStyle.None)
						WriteBorder(borders.GetSlot(BorderEdges.BorderEdge.Bottom), writer, FeatureFlags.GetString(708650));
					if (borders.GetBorderKind() != 0)
					{
						if (borders.GetSlot(BorderEdges.BorderEdge.DiagonalUp).LineStyle != BorderLineStyle.None)
							WriteBorder(borders.GetSlot(BorderEdges.BorderEdge.DiagonalUp), writer, FeatureFlags.GetString(708666));
						if (borders.GetSlot(BorderEdges.BorderEdge.DiagonalDown).LineStyle != BorderLineStyle.None)
							WriteBorder(borders.GetSlot(BorderEdges.BorderEdge.DiagonalDown), writer, FeatureFlags.GetString(708696));
					}
					writer.WriteEndElement();
				}
				else if (style.StyleName() != null && style.StyleName() != "" || hasParent)
				{
					// A named or parented style with no visible edges, but with borders marked as
					// set, writes an empty borders element.
					if (style.IsBordersSet())
					{
						writer.WriteStartElement(FeatureFlags.GetString(708724), null);
						writer.WriteEndElement();
					}
				}
				// The font element is written for every style.
				WriteFont(style.Properties(), writer);
				if (style.FillPattern() != BorderStyle2.None) WriteInterior(style, writer);
				else if (style.StyleName() != null && style.StyleName() != "" && ((style.ReadStateFlags() & 64) != 0))
				{
					writer.WriteStartElement(FeatureFlags.GetString(708748), null);
					writer.WriteEndElement();
				}
				// Number format index 0 with no format string writes nothing unless the format is
				// marked as set. In that case a named style, or a style whose parent is neither
				// 4095 nor -1, gets an empty element; otherwise WriteNumberFormat writes the
				// format.
				if (style.NumberFormatIndex() == 0 && (style.NumberFormat() == null || style.NumberFormat().Length == 0))
				{
					if (style.IsNumberFormatSet())
					{
						if (style.StyleName() != null && style.StyleName() != "")
						{
							writer.WriteStartElement(FeatureFlags.GetString(708774), null);
							writer.WriteEndElement();
						}
						else if (style.ParentIndex() != 4095 && style.ParentIndex() != -1)
						{
							writer.WriteStartElement(FeatureFlags.GetString(708808), null);
							writer.WriteEndElement();
						}
					}
				}
				else WriteNumberFormat(style, writer);
				// Both the locked and the hidden attribute are written once protection is marked
				// as set, each as one of two looked-up values.
				if (style.IsProtectionSet())
				{
					writer.WriteStartElement(FeatureFlags.GetString(708842), null);
					writer.WriteAttributeString(FeatureFlags.GetString(708872), null, style.IsLocked() ? FeatureFlags.GetString(708906) : FeatureFlags.GetString(708900));
					writer.WriteAttributeString(FeatureFlags.GetString(708912), null, style.IsHidden() ? FeatureFlags.GetString(708948) : FeatureFlags.GetString(708942));
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes the number format element. An explicit format string takes precedence. Otherwise
		/// the index is looked up in the document's format table, and a missing entry falls back to
		/// a fixed string.
		/// </summary>
		private static void WriteNumberFormat(Formatting3.CellStyle style, XmlTextWriter writer)
		{
			writer.WriteStartElement(FeatureFlags.GetString(708954), null);
			string format = FeatureFlags.GetString(708988);
			if (style.NumberFormat() != null && style.NumberFormat().Length != 0) format = style.NumberFormat();
			else if (style.NumberFormatIndex() != 0)
			{
				format = style.OwnerSheet().GetDocument().Settings().NumberFormats().GetFormatString(style.NumberFormatIndex());
				if (format == null) format = FeatureFlags.GetString(709006);
			}
			writer.WriteAttributeString(FeatureFlags.GetString(709024), null, format);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes the interior element with colours and the pattern name.
		/// </summary>
		private static void WriteInterior(Formatting3.CellStyle style, XmlTextWriter writer)
		{
			if (FeatureFlags.IsSet(24804))
			{
				writer.WriteStartElement(FeatureFlags.GetString(709046), null);
				// Non-solid patterns write background and foreground colours as two separate
				// attributes, each only when not empty. Solid writes just the background, under a
				// different attribute name.
				if (style.FillPattern() != BorderStyle2.Solid)
				{
					if (!style.BackgroundColor().IsEmpty) writer.WriteAttributeString(FeatureFlags.GetString(709072), null, FormulaTools.ToHexString(style.BackgroundColor()));
					if (!style.ForegroundColor().IsEmpty) writer.WriteAttributeString(FeatureFlags.GetString(709106), null, FormulaTools.ToHexString(style.ForegroundColor()));
				}
				else if (!style.BackgroundColor().IsEmpty) writer.WriteAttributeString(FeatureFlags.GetString(709126), null, FormulaTools.ToHexString(style.BackgroundColor()));
				string pattern = null;
				switch (style.FillPattern())
				{
					case BorderStyle2.Solid:
						pattern = FeatureFlags.GetString(709146);
						break;
					case BorderStyle2.Gray50:
						pattern = FeatureFlags.GetString(709160);
						break;
					case BorderStyle2.Gray75:
						pattern = FeatureFlags.GetString(709176);
						break;
					case BorderStyle2.Gray25:
						pattern = FeatureFlags.GetString(709192);
						break;
					case BorderStyle2.HorizontalStripe:
						pattern = FeatureFlags.GetString(709208);
						break;
					case BorderStyle2.VerticalStripe:
						pattern = FeatureFlags.GetString(709232);
						break;
					case BorderStyle2.ReverseDiagonalStripe:
						pattern = FeatureFlags.GetString(709256);
						break;
					case BorderStyle2.DiagonalStripe:
						pattern = FeatureFlags.GetString(709294);
						break;
					case BorderStyle2.DiagonalCross:
						pattern = FeatureFlags.GetString(709318);
						break;
					case BorderStyle2.ThickDiagonalCross:
						pattern = FeatureFlags.GetString(709340);
						break;
					case BorderStyle2.ThinHorizontalStripe:
						pattern = FeatureFlags.GetString(709372);
						break;
					case BorderStyle2.ThinVerticalStripe:
						pattern = FeatureFlags.GetString(709404);
						break;
					case BorderStyle2.ThinReverseDiagonalStripe:
						pattern = FeatureFlags.GetString(709436);
						break;
					case BorderStyle2.ThinDiagonalStripe:
						pattern = FeatureFlags.GetString(709482);
						break;
					case BorderStyle2.ThinHorizontalCross:
						pattern = FeatureFlags.GetString(709514);
						break;
					case BorderStyle2.ThinDiagonalCross:
						pattern = FeatureFlags.GetString(709544);
						break;
					case BorderStyle2.Gray125:
						pattern = FeatureFlags.GetString(709574);
						break;
					case BorderStyle2.Gray0625:
						pattern = FeatureFlags.GetString(709592);
						break;
				}
				// A pattern not in the switch writes no pattern attribute, leaving only the
				// colours.
				if (pattern != null) writer.WriteAttributeString(FeatureFlags.GetString(709612), null, pattern);
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes the font element. Bold, italic, default wrap, underline and the tint flags appear
		/// only when set; face name and rounded size are always written. The colour is written
		/// unless it is empty or equals Color.Black.
		/// </summary>
		private static void WriteFont(CellFormat font, XmlTextWriter writer)
		{
			if (FeatureFlags.IsSet(24808)) return;
			writer.WriteStartElement(FeatureFlags.GetString(709636), null);
			if (font.IsBold()) writer.WriteAttributeString(FeatureFlags.GetString(709654), null, FeatureFlags.GetString(709672));
			if (!font.GetColor().IsEmpty && font.GetColor() != Color.Black)
				writer.WriteAttributeString(FeatureFlags.GetString(709678), null, FormulaTools.ToHexString(font.GetColor()));
			writer.WriteAttributeString(FeatureFlags.GetString(709698), null, font.GetFontName());
			// The size is written as a rounded integer here, while formatted runs write the
			// unrounded size through FormatDouble.
			writer.WriteAttributeString(FeatureFlags.GetString(709724), null, EnumTextMapper.FormatInt(font.GetFontSizeRounded()));
			if (font.IsItalic()) writer.WriteAttributeString(FeatureFlags.GetString(709742), null, FeatureFlags.GetString(709764));
			if (font.IsDefaultWrap()) writer.WriteAttributeString(FeatureFlags.GetString(709770), null, FeatureFlags.GetString(709806));
			string underline = null;
			switch (font.GetNumberFormat())
			{
				case UnderlineStyle.Single:
					underline = FeatureFlags.GetString(709812);
					break;
				case UnderlineStyle.Double:
					underline = FeatureFlags.GetString(709828);
					break;
				case UnderlineStyle.SingleAccounting:
					underline = FeatureFlags.GetString(709844);
					break;
				case UnderlineStyle.DoubleAccounting:
					underline = FeatureFlags.GetString(709880);
					break;
			}
			if (underline != null)
				writer.WriteAttributeString(FeatureFlags.GetString(709916), null, underline);
			// Negative tint takes precedence, so at most one of the two tint attributes is
			// written.
			if (font.HasNegativeTint()) writer.WriteAttributeString(FeatureFlags.GetString(709944), null, FeatureFlags.GetString(709980));
			else if (font.HasPositiveTint()) writer.WriteAttributeString(FeatureFlags.GetString(710002), null, FeatureFlags.GetString(710038));
			writer.WriteEndElement();
		}

		/// <summary>
		/// Returns true when at least one of the six edges (left, top, right, bottom and both
		/// diagonals) has a line style other than None.
		/// </summary>
		private static bool HasBorders(Formatting3.CellStyle style)
		{
			BorderSet borders = style.Borders();
			if (borders.GetSlot(BorderEdges.BorderEdge.Bottom).LineStyle == BorderLineStyle.None && borders.GetSlot(BorderEdges.BorderEdge.DiagonalDown).LineStyle == BorderLineStyle.None && borders.GetSlot(BorderEdges.BorderEdge.DiagonalUp).LineStyle == BorderLineStyle.None
&& borders.GetSlot(BorderEdges.BorderEdge.Left).LineStyle == BorderLineStyle.None && borders.GetSlot(BorderEdges.BorderEdge.Right).LineStyle == BorderLineStyle.None)
				return borders.GetSlot(BorderEdges.BorderEdge.Top).LineStyle != BorderLineStyle.None;
			return true;
		}

		/// <summary>
		/// Writes one border element with position, colour, line-style name and weight. Name and
		/// weight come from GetLineStyle.
		/// </summary>
		private static void WriteBorder(Borders.BorderEdge border, XmlTextWriter writer, string position)
		{
			writer.WriteStartElement(FeatureFlags.GetString(710064), null);
			writer.WriteAttributeString(FeatureFlags.GetString(710086), null, position);
			writer.WriteAttributeString(FeatureFlags.GetString(710112), null, FormulaTools.ToHexString(border.Color));
			string lineStyle;
			double weight;
			GetLineStyle(border.LineStyle, out lineStyle, out weight);
			writer.WriteAttributeString(FeatureFlags.GetString(710132), null, lineStyle);
			writer.WriteAttributeString(FeatureFlags.GetString(710160), null, EnumTextMapper.FormatDouble(weight));
			writer.WriteEndElement();
		}

		/// <summary>
		/// Maps a border line style to a name and weight in the output's terms. Thin, dashed,
		/// dotted and dash-dot variants weigh 1; medium variants 2; Thick and Double 3; None and
		/// Hair 0. SlantedDashDot leaves the switch and gets its own name with weight 2, and a
		/// style not listed keeps the initial name with weight 1.
		/// </summary>
		private static void GetLineStyle(BorderLineStyle style, out string name, out double weight)
		{
			if (FeatureFlags.IsSet(24812))
			{
				name = FeatureFlags.GetString(710182);
				weight = 1d;
				switch (style)
				{
					default:
						return;
					case BorderLineStyle.None:
						name = FeatureFlags.GetString(710206);
						weight = 0d;
						return;
					case BorderLineStyle.Thin:
						name = FeatureFlags.GetString(710218);
						weight = 1d;
						return;
					case BorderLineStyle.Medium:
						name = FeatureFlags.GetString(710242);
						weight = 2d;
						return;
					case BorderLineStyle.Dashed:
						name = FeatureFlags.GetString(710266);
						weight = 1d;
						return;
					case BorderLineStyle.Dotted:
						name = FeatureFlags.GetString(710278);
						weight = 1d;
						return;
					case BorderLineStyle.Thick:
						name = FeatureFlags.GetString(710288);
						weight = 3d;
						return;
					case BorderLineStyle.Double:
						name = FeatureFlags.GetString(710312);
						weight = 3d;
						return;
					case BorderLineStyle.Hair:
						name = FeatureFlags.GetString(710328);
						weight = 0d;
						return;
					case BorderLineStyle.MediumDashed:
						name = FeatureFlags.GetString(710352);
						weight = 2d;
						return;
					case BorderLineStyle.DashDot:
						name = FeatureFlags.GetString(710364);
						weight = 1d;
						return;
					case BorderLineStyle.MediumDashDot:
						name = FeatureFlags.GetString(710382);
						weight = 2d;
						return;
					case BorderLineStyle.DashDotDot:
						name = FeatureFlags.GetString(710400);
						weight = 1d;
						return;
					case BorderLineStyle.MediumDashDotDot:
						name = FeatureFlags.GetString(710424);
						weight = 2d;
						return;
					case BorderLineStyle.SlantedDashDot:
						break;
				}
				name = FeatureFlags.GetString(710448);
				weight = 2d;
			}
			else
			{
				// With flag 24812 clear, the name is null and the weight is 0.
				name = null;
				weight = 0d;
			}
		}

		/// <summary>
		/// Every method of this class is static; creating an instance only runs
		/// Bootstrap.Initialize.
		/// </summary>
		public XmlSheetWriter() => Bootstrap.Initialize();
	}
}
