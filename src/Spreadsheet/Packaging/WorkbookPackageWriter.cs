/*
 * Writes a workbook out as a zip package through one shared output stream. The constructor
 * prepares the sheets and builds a ReportBuilder context. WritePackage then runs a fixed sequence:
 * stored extra parts, the workbook XML part, the project and document writers, the media and chart
 * parts of each drawing, and finally a manifest part. Every part is also recorded as an
 * ExportHeader (content type and path) in packageEntries, and WriteRelationships serializes that
 * list. The output and workbookWriter fields are only assigned inside WritePackage and
 * WriteWorkbookPart, so the other writing methods depend on that call order.
 */
using System;
using Spreadsheet3;
using Analysis;
using App.Spreadsheet;
using Formatting2;
using Sheets.Names;
using DrawingExport;
using System.Collections;
using ChartExport2;
using br;
using Fills3;
using Export14;
using kq;
using Settings4;
using ld;
using ChartExport;
using System.IO;
using cbx;
using afz;
using App.Records2;
using rq;
using Imaging;
using bwf;
using bwq;
using System.Xml;
using Media;
using App.Conversion;
using Config2;
using Licensing;
using Runtime3;

namespace Spreadsheet.Packaging {
	internal class WorkbookPackageWriter {
		/// <summary>
		/// Entries in insertion order, each a content type and path pair; WriteRelationships casts
		/// every item to ExportHeader, so anything added here, including by the project and
		/// document writers that receive this list, must be one.
		/// </summary>
		internal ArrayList packageEntries;
      /// <summary>
      /// Zip output stream, null until WritePackage assigns it; WriteEntry, CreateXmlWriter,
      /// TryCopyEmbeddedPackage and WriteExtraParts all write into whichever entry was opened last.
      /// </summary>
      private WriteOptions output;
      private Metadata7.Workbook2 workbook;
      /// <summary>
      /// Shared context: its handlers list drives WriteSheets, its document supplies the sheets
      /// walked by CollectPartEntries, and Prepare and RestoreNames bracket the whole package
      /// write.
      /// </summary>
      internal ReportBuilder exportContext;
      /// <summary>
      /// Assigned by WriteWorkbookPart; WriteSheetsElement, WriteSheets and WriteDefinedNames write
      /// into it and are only meaningful while that part's root element is open.
      /// </summary>
      private XmlTextWriter workbookWriter;
		/// <summary>
		/// With an unlicensed status, bits 9 and 10 are cleared on every sheet, and the sheet at
		/// the index given by GetActiveSheetIndex() is filled by BuildSummarySheet. A licensed status leaves the
		/// sheets untouched.
		/// </summary>
		private static void PrepareSheets(Runtime2.Workbook2 sheets) {
			if (LicenseLoader.GetStatus() == Platform.LicenseStatus.OK) {
			}
			else {
				for (int index = 0; index < sheets.Count; index++) {
					sheets.GetSheet(index).SetBits9And10(false);
				}
				Sheet summarySheet = sheets.GetSheet(sheets.GetActiveSheetIndex());
				WorkbookUtilities.BuildSummarySheet(summarySheet);
			}
		}
      /// <summary>
      /// PrepareSheets runs before the workbook is stored and before ReportBuilder is built, so the
      /// context is created from sheets that have already been adjusted.
      /// </summary>
      public WorkbookPackageWriter(Metadata7.Workbook2 workbook) {
         Bootstrap.SLV0fFIsptsZtjvFft17();
         PrepareSheets(workbook.Worksheets());
         this.workbook = workbook;
         exportContext = new ReportBuilder(this.workbook);
         packageEntries = new ArrayList();
      }
		/// <summary>
		/// Every step below writes to the same stream in order, so reordering the calls changes the
		/// entry order inside the zip; when the flag check fails nothing is written at all.
		/// </summary>
		internal void WritePackage(Stream stream) {
			if (FeatureFlags.atbg(4976)) {
				output = new WriteOptions(stream);
				// Compression settings are applied before any entry is opened, so they hold for
				// every entry written afterwards.
				output.SetLevel(CompressionLevel.Default);
				output.SetMethod(CompressionMethod.Deflate);
				WriteExtraParts();
				// Prepare must run before WriteWorkbookPart, because WriteSheets iterates the
				// handlers held by the context.
				exportContext.Prepare();
            // Recorded before the workbook part is written; WriteWorkbookPart adds its own header
            // separately.
            ExportHeader workbookHeader = new ExportHeader(FeatureFlags.atbh(172714), FeatureFlags.atbh(172810));
				packageEntries.Add(workbookHeader);
				WriteWorkbookPart();
				App.Export2.ProjectXmlWriter projectWriter = new App.Export2.ProjectXmlWriter(exportContext);
				projectWriter.Export(packageEntries, output);
				Export5.ProjectXmlWriter documentWriter = new Export5.ProjectXmlWriter(exportContext);
            documentWriter.WriteDocument(packageEntries, output);
				// Runs after the workbook XML and the project and document writers, so its media,
				// chart and texture entries follow theirs in the zip.
				CollectPartEntries();
				// Must come after every step that adds to packageEntries, since the manifest lists
				// only what is in the list at this point.
				WriteRelationships();
				output.Finish();
				// Runs only after Finish, so it cannot affect any part already in the package.
				exportContext.RestoreNames();
			}
		}
		internal void WriteWorkbookPart() {
			if (FeatureFlags.atbg(4980)) {
				// Opens a fresh zip entry; all XML from here until the next PutNextEntry lands in
				// that entry.
				workbookWriter = CreateXmlWriter(FeatureFlags.atbh(172816), output);
            ExportHeader header = new ExportHeader(FeatureFlags.atbh(172842), FeatureFlags.atbh(172862));
            packageEntries.Add(header);
				workbookWriter.WriteStartDocument();
				workbookWriter.WriteStartElement(FeatureFlags.atbh(172888));
				// Twenty-four attributes go on the root element in this fixed order before any
				// child is written, because XmlTextWriter accepts attributes only while the start
				// tag is still open.
				workbookWriter.WriteAttributeString(FeatureFlags.atbh(172938), FeatureFlags.atbh(172952), null, FeatureFlags.atbh(172968));
				workbookWriter.WriteAttributeString(FeatureFlags.atbh(173068), FeatureFlags.atbh(173082), null, FeatureFlags.atbh(173096));
				workbookWriter.WriteAttributeString(FeatureFlags.atbh(173194), FeatureFlags.atbh(173208), null, FeatureFlags.atbh(173220));
				workbookWriter.WriteAttributeString(FeatureFlags.atbh(173316), FeatureFlags.atbh(173330), null, FeatureFlags.atbh(173344));
				workbookWriter.WriteAttributeString(FeatureFlags.atbh(173442), FeatureFlags.atbh(173456), null, FeatureFlags.atbh(173468));
				workbookWriter.WriteAttributeString(FeatureFlags.atbh(173570), FeatureFlags.atbh(173584), null, FeatureFlags.atbh(173592));
				workbookWriter.WriteAttributeString(FeatureFlags.atbh(173714), FeatureFlags.atbh(173728), null, FeatureFlags.atbh(173742));
				workbookWriter.WriteAttributeString(FeatureFlags.atbh(173802), FeatureFlags.atbh(173816), null, FeatureFlags.atbh(173824));
				workbookWriter.WriteAttributeString(FeatureFlags.atbh(173892), FeatureFlags.atbh(173906), null, FeatureFlags.atbh(173918));
				workbookWriter.WriteAttributeString(FeatureFlags.atbh(174014), FeatureFlags.atbh(174028), null, FeatureFlags.atbh(174044));
				workbookWriter.WriteAttributeString(FeatureFlags.atbh(174150), FeatureFlags.atbh(174164), null, FeatureFlags.atbh(174174));
				workbookWriter.WriteAttributeString(FeatureFlags.atbh(174290), FeatureFlags.atbh(174304), null, FeatureFlags.atbh(174318));
				workbookWriter.WriteAttributeString(FeatureFlags.atbh(174416), FeatureFlags.atbh(174430), null, FeatureFlags.atbh(174442));
				workbookWriter.WriteAttributeString(FeatureFlags.atbh(174538), FeatureFlags.atbh(174552), null, FeatureFlags.atbh(174564));
				workbookWriter.WriteAttributeString(FeatureFlags.atbh(174636), FeatureFlags.atbh(174650), null, FeatureFlags.atbh(174662));
				workbookWriter.WriteAttributeString(FeatureFlags.atbh(174758), FeatureFlags.atbh(174772), null, FeatureFlags.atbh(174788));
				workbookWriter.WriteAttributeString(FeatureFlags.atbh(174888), FeatureFlags.atbh(174902), null, FeatureFlags.atbh(174912));
				workbookWriter.WriteAttributeString(FeatureFlags.atbh(174982), FeatureFlags.atbh(174996), null, FeatureFlags.atbh(175008));
				workbookWriter.WriteAttributeString(FeatureFlags.atbh(175078), FeatureFlags.atbh(175092), null, FeatureFlags.atbh(175104));
				workbookWriter.WriteAttributeString(FeatureFlags.atbh(175170), FeatureFlags.atbh(175184), null, FeatureFlags.atbh(175194));
				workbookWriter.WriteAttributeString(FeatureFlags.atbh(175264), FeatureFlags.atbh(175278), null, FeatureFlags.atbh(175294));
				workbookWriter.WriteAttributeString(FeatureFlags.atbh(175356), FeatureFlags.atbh(175370), null, FeatureFlags.atbh(175380));
				workbookWriter.WriteAttributeString(FeatureFlags.atbh(175448), FeatureFlags.atbh(175462), null, FeatureFlags.atbh(175472));
				workbookWriter.WriteAttributeString(FeatureFlags.atbh(175558), FeatureFlags.atbh(175574), null, FeatureFlags.atbh(175592));
				// Drawing content is the first child of the root, and the sheets element follows
				// it.
				DrawingXmlWriter drawingWriter = new DrawingXmlWriter(exportContext);
				drawingWriter.WriteDrawing(workbookWriter);
				WriteSheetsElement();
				workbookWriter.WriteEndElement();
				workbookWriter.WriteEndDocument();
				// Flushed but not closed: closing an XmlTextWriter also closes its underlying
				// stream, which would end the zip before later entries are written.
				workbookWriter.Flush();
			}
		}

      /// <summary>
      /// Wraps the sheets element in one extra enclosing element.
      /// </summary>
      private void WriteSheetsElement() {
         workbookWriter.WriteStartElement(FeatureFlags.atbh(175602));
         WriteSheets();
         workbookWriter.WriteEndElement();
      }
		/// <summary>
		/// Writes one PageXmlWriter output per handler, in handler order, then the defined names
		/// inside the same element after all sheets.
		/// </summary>
		private void WriteSheets() {
			workbookWriter.WriteStartElement(FeatureFlags.atbh(175628));
			for (int index = 0; index < exportContext.handlers.Count; index++) {
				// Called once per handler, immediately before that handler's sheet is written.
				workbook.kjb();
            ExportContext context = (ExportContext) exportContext.handlers[index];
				PageXmlWriter pageWriter = new PageXmlWriter(context);
				pageWriter.WriteDocument(workbookWriter);
			}
			WriteDefinedNames();
			workbookWriter.WriteEndElement();
		}
		/// <summary>
		/// An empty name collection writes no wrapper element at all; otherwise each named item
		/// becomes one element with name, sheet and formula attributes.
		/// </summary>
		private void WriteDefinedNames() {
			if (FeatureFlags.atbg(4984)) {
				NamedItemCollection names = workbook.Worksheets().GetNamedItems();
				if (names.Count == 0) {
					return;
				}
				workbookWriter.WriteStartElement(FeatureFlags.atbh(175668));
				for (int index = 0; index < names.Count; index++) {
					PokemonRecord record = names.GetItemAt(index);
					workbookWriter.WriteStartElement(FeatureFlags.atbh(175718));
					string name = record.GetSpeciesName();
					// Items whose index is 6, 7 or 13 replace their own name with a fixed prefix
					// followed by their position; every other index keeps GetSpeciesName.
					switch (record.GetSpeciesIndex()) {
						case 6: {
							name = FeatureFlags.atbh(175830) + record.GetPosition();
							break;
						}
						case 7: {
							name = FeatureFlags.atbh(175884) + record.GetPosition();
							break;
						}
						case 13: {
							name = FeatureFlags.atbh(175766) + record.GetPosition();
							break;
						}
					}
					workbookWriter.WriteAttributeString(FeatureFlags.atbh(175942), FeatureFlags.atbh(175956), null, name);
					// Position is one-based, so position 3 gives sheet index 2. Only the
					// ResolveIndex fallback is clamped: a fallback of 5 in a three-sheet workbook,
					// or a negative one, becomes 0. A positive position is therefore expected not
					// to exceed the sheet count.
					int sheetIndex = record.GetPosition() - 1;
					if (sheetIndex < 0) {
						sheetIndex = record.ResolveIndex();
						if ((sheetIndex < 0) || (sheetIndex >= workbook.Worksheets().Count)) {
							sheetIndex = 0;
						}
					}
					// The sheet's name is wrapped between two fixed strings to form the attribute
					// value.
					workbookWriter.WriteAttributeString(FeatureFlags.atbh(175968), FeatureFlags.atbh(175982), null, FeatureFlags.atbh(176020) + workbook.Worksheets().GetSheet(sheetIndex).Name() + FeatureFlags.atbh(176026));
					string formula = ValueConverter.DecodeStreamToText(workbook.Worksheets(), record);
					// A leading '=' is stripped, so "=A1+1" is written as "A1+1"; null or empty
					// text is passed through unchanged.
					if ((formula != null) && (formula != "") && (formula[0] == '=')) {
						formula = formula.Substring(1);
					}
					workbookWriter.WriteAttributeString(FeatureFlags.atbh(176040), FeatureFlags.atbh(176054), null, formula);
					workbookWriter.WriteEndElement();
				}
				workbookWriter.WriteEndElement();
			}
		}
		/// <summary>
		/// Writes a separate part whose root holds one child per packageEntries item, carrying that
		/// item's content type and path, in insertion order.
		/// </summary>
		internal void WriteRelationships() {
			if (FeatureFlags.atbg(4988)) {
				XmlTextWriter writer = CreateXmlWriter(FeatureFlags.atbh(176078), output);
				writer.WriteStartDocument();
				writer.WriteStartElement(FeatureFlags.atbh(176124));
				writer.WriteAttributeString(FeatureFlags.atbh(176162), FeatureFlags.atbh(176176), null, FeatureFlags.atbh(176196));
				for (int index = 0; index < packageEntries.Count; index++) {
					ExportHeader entry = (ExportHeader) packageEntries[index];
					writer.WriteStartElement(FeatureFlags.atbh(176300));
					writer.WriteAttributeString(FeatureFlags.atbh(176342), FeatureFlags.atbh(176362), null, entry.GetContentType());
					writer.WriteAttributeString(FeatureFlags.atbh(176386), FeatureFlags.atbh(176406), null, entry.GetPath());
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
				writer.WriteEndDocument();
				writer.Formatting = System.Xml.Formatting.Indented;
				// Flushed without closing so the zip stream stays open for Finish.
				writer.Flush();
			}
		}
      /// <summary>
      /// Walks every drawing item of every sheet and writes the binary parts those items need,
      /// recording a header for each. The written table persists across all sheets, so an image
      /// index already written is never written twice.
      /// </summary>
      internal void CollectPartEntries() {
         if (FeatureFlags.atbg(4992)) {
            Hashtable written = new Hashtable();
            if (exportContext.document.Worksheets() != null && exportContext.document.Worksheets().Count > 0) {
               IEnumerator sheets = exportContext.document.Worksheets().GetEnumerator();
               try {
                  while (sheets.MoveNext()) {
                     Sheet sheet = (Sheet)(sheets.Current);
                     if (sheet.EnsureLinks() != null && sheet.EnsureLinks().Count > 0) {
                        IEnumerator drawings = sheet.EnsureLinks().GetEnumerator();
                        try {
                           while (drawings.MoveNext()) {
                              DrawingObject drawing = (DrawingObject)(drawings.Current);
                              switch (drawing.GetKind()) {
                              case ItemKind.OleObject: {
                                    MediaItem media = (MediaItem)(drawing);
                                    // Entry name is a fixed prefix plus the item's entry id.
                                    string entryName = FeatureFlags.atbh(176428) + InvariantFormat.FormatIntAlt(media.GetEntryId());
                                    // Zip payloads are expanded into several entries under this
                                    // name; any other payload is stored as one entry. A null
                                    // payload still gets a header here even though WriteEntry
                                    // writes nothing for it.
                                    if (!this.TryCopyEmbeddedPackage(entryName, media.GetRawData())) {
                                       this.WriteEntry(entryName, media.GetRawData());
                                       ExportHeader objectHeader = new ExportHeader(FeatureFlags.atbh(176454), entryName);
                                       this.packageEntries.Add(objectHeader);
                                    }
                                    else {
                                       ExportHeader packageHeader = new ExportHeader(FeatureFlags.atbh(176526), entryName);
                                       this.packageEntries.Add(packageHeader);
                                    }
                                    // The preview image is written only the first time its index
                                    // appears.
                                    if (written[media.GetCurrentIndex()] == null) {
                                       this.WriteEntry(FeatureFlags.atbh(176608) + media.GetCurrentIndex(), media.GetItemBytes());
                                       ExportHeader imageHeader = new ExportHeader(FeatureFlags.atbh(176664), FeatureFlags.atbh(176806) + media.GetCurrentIndex());
                                       this.packageEntries.Add(imageHeader);
                                       written.Add(media.GetCurrentIndex(), true);
                                    }
                                    break;
                                 }
                              case ItemKind.Chart: {
                                    // The formatted position pair names the chart; four headers
                                    // are recorded, three with fixed suffixes and one for the bare
                                    // name, and ChartXmlWriter then writes the chart's own entries
                                    // into the shared output.
                                    string position = ValueConverter.FormatPositionPair((ChartSeries)(drawing));
                                    string chartName = FeatureFlags.atbh(176862) + position;
                                    ExportHeader chartHeader = new ExportHeader(FeatureFlags.atbh(176880), chartName + FeatureFlags.atbh(176900));
                                    this.packageEntries.Add(chartHeader);
                                    chartHeader = new ExportHeader(FeatureFlags.atbh(176928), chartName + FeatureFlags.atbh(176948));
                                    this.packageEntries.Add(chartHeader);
                                    chartHeader = new ExportHeader(FeatureFlags.atbh(176974), chartName + FeatureFlags.atbh(176994));
                                    this.packageEntries.Add(chartHeader);
                                    chartHeader = new ExportHeader(FeatureFlags.atbh(177016), chartName);
                                    this.packageEntries.Add(chartHeader);
                                    ChartXmlWriter chartWriter = new ChartXmlWriter(this.output, (ChartSeries)(drawing), position);
                                    chartWriter.Export();
                                    break;
                                 }
                              case ItemKind.Shape: {
                                    FillStyle fill = drawing.GetFillInfo();
                                    // A shape contributes an entry only when its fill carries
                                    // pattern data, stored under the fill's texture name.
                                    if (fill.GetPatternData() != null) {
                                       this.WriteEntry(fill.GetTextureName(), fill.GetPatternData());
                                       ExportHeader textureHeader = new ExportHeader(FeatureFlags.atbh(177100), fill.GetTextureName());
                                       this.packageEntries.Add(textureHeader);
                                    }
                                    break;
                                 }
                              case ItemKind.Picture: {
                                    PictureElement picture = (PictureElement)(drawing);
                                    if (written[picture.GetImageIndex()] == null) {
                                       // The entry name joins the image index, a fixed separator
                                       // and the image format; the header path is built from its
                                       // own fixed strings around the same index and format.
                                       string imageName = FeatureFlags.atbh(177124) + picture.GetImageIndex() + FeatureFlags.atbh(177146) + picture.GetImageFormat();
                                       this.WriteEntry(imageName, picture.GetImageBytes());
                                       this.packageEntries.Add(new ExportHeader(FeatureFlags.atbh(177152), FeatureFlags.atbh(177176) + picture.GetImageIndex() + FeatureFlags.atbh(177198) + picture.GetImageFormat()));
                                       written.Add(picture.GetImageIndex(), true);
                                    }
                                    break;
                                 }
                              // Check boxes, and any kind with no case here, add no parts.
                              case ItemKind.CheckBox: {
                                    break;
                                 }
                              }
                           }
                        }
                        finally {
                           // Disposes the enumerator when it supports IDisposable, as a foreach
                           // loop would.
                           IDisposable drawingsDisposable = drawings as IDisposable;
                           if (drawingsDisposable != null) {
                              drawingsDisposable.Dispose();
                           }
                        }
                     }
                  }
               }
               finally {
                  IDisposable sheetsDisposable = sheets as IDisposable;
                  if (sheetsDisposable != null) {
                     sheetsDisposable.Dispose();
                  }
               }
            }
         }
      }

		/// <summary>
		/// Returns false without writing anything when data is null or is not a zip stream.
		/// Otherwise it copies each file entry, skipping directories and one fixed name, to an
		/// output entry named prefix, separator and entry name, recording a header for each one. It
		/// returns true even when no entry is copied.
		/// </summary>
		private bool TryCopyEmbeddedPackage(string prefix, byte[] data) {
			if (data == null) return false;
			MemoryStream dataStream = new MemoryStream(data);
			if (!WorkbookUtilities.IsZipStream(dataStream)) return false;
			PackageArchive archive = PackageArchive.FromStream(dataStream);
			foreach (ArchiveEntry entry in archive)
			{
				if ((entry.IsDirectory()) || (entry.GetName() == FeatureFlags.atbh(177204))) continue;
				Stream entryStream = archive.OpenEntry(entry);
				byte[] buffer;
				// The buffer is sized from the entry's declared length, cast to int.
				buffer = new byte[(int) (entry.GetLength())];
				entryStream.Read(buffer, 0, (int) (entry.GetLength()));
				entryStream.Close();
				ArchiveEntry target = output.PutNextEntry(prefix + FeatureFlags.atbh(177250) + entry.GetName());
				target.SetModified(DateTime.Now);
				output.Write(buffer, 0, buffer.Length);
				output.Flush();
				packageEntries.Add(new ExportHeader(FeatureFlags.atbh(177256), prefix + FeatureFlags.atbh(177276) + entry.GetName()));
			}
			dataStream.Close();
			archive.Close();
			return true;
		}
		/// <summary>
		/// Null data writes no entry at all; otherwise one entry is stamped with the current time
		/// and holds exactly the given bytes.
		/// </summary>
		private void WriteEntry(string name, byte[] data) {
			if (data != null) {
				ArchiveEntry entry = output.PutNextEntry(name);
				entry.SetModified(DateTime.Now);
				output.Write(data, 0, data.Length);
				output.Flush();
			}
		}
		internal static XmlTextWriter CreateXmlWriter(string name, WriteOptions target) {
			// The entry is opened before the writer is created, so the returned writer writes into
			// this entry until another entry is opened.
			ArchiveEntry entry = target.PutNextEntry(name);
			entry.SetModified(DateTime.Now);
			XmlTextWriter writer = new XmlTextWriter(target, System.Text.Encoding.UTF8);
			return writer;
		}
		/// <summary>
		/// Copies each stored key and byte array verbatim as a zip entry named by the key,
		/// recording every one under the same content type. Because WritePackage calls this first,
		/// these become the first entries in the package.
		/// </summary>
		internal void WriteExtraParts() {
			if (workbook.GetEntries().Count > 0) {
				IDictionaryEnumerator parts = workbook.GetEntries().GetEnumerator();
				while (parts.MoveNext()) {
					byte[] content = (byte[]) parts.Value;
					ArchiveEntry entry = output.PutNextEntry((string) parts.Key);
					entry.SetModified(DateTime.Now);
					output.Write(content, 0, content.Length);
					ExportHeader header = new ExportHeader(FeatureFlags.atbh(177282), (string) parts.Key);
					this.packageEntries.Add(header);
				}
			}
		}
	}
}
