/*
 * Writes a workbook out as a deflate-compressed archive on the given output stream. The work is
 * done by Export, and only when feature flag 24160 is on. It first calls PrepareArchive, which
 * opens the workbook's source container if there is one, builds the SiteBuilder that the writers
 * share, and creates archiveWriter. It then writes a fixed sequence of entries. Each entry is
 * either copied from the source archive or produced by an XML writer reading from site, and every
 * entry name comes from Config2.FeatureFlags.GetText. PrepareArchive must run before every other
 * step, and documentWriter must exist before WriteItems and be written after it.
 */
using hn = Codes3;
using bap = Errors2;
using System;
using System.IO;
using System.Xml;
using System.Collections;
namespace PackageExport {
	/// <summary>
	/// Holds the state of one export run. Construct it once, then call Export once: the fields set
	/// in PrepareArchive and Export are never reset, and the archive is finished on the same output
	/// stream.
	/// </summary>
	class PackageExporter {
		/// <summary>
		/// The workbook being exported. Its book supplies sheets, links, streams and the update
		/// tracker, and its Extra data, when present, points to the source container.
		/// </summary>
		private agw.Workbook2 workbook;
		/// <summary>
		/// Destination stream. Both the archive writer and the final workbook.SaveTo call write to
		/// it.
		/// </summary>
		private System.IO.Stream output;
		/// <summary>
		/// Archive writer over output, created in PrepareArchive. Every Write* and Copy* method
		/// adds its entries to it, one entry at a time, through PutNextEntry or an entry XML
		/// writer.
		/// </summary>
		private kq.WriteOptions archiveWriter;
		/// <summary>
		/// Shared export model built in PrepareArchive from the workbook, source archive,
		/// fullExport and algorithm. Most writers read items, file records, placeholders and other
		/// collections from it.
		/// </summary>
		private Web.Build.SiteBuilder site;
		/// <summary>
		/// True only when the requested algorithm is Full or Extended. WriteMainStream requires it,
		/// and it is passed on to SiteBuilder.
		/// </summary>
		private bool fullExport = false;
		/// <summary>
		/// Stays null unless workbook.Extra and its mhc container exist when PrepareArchive runs.
		/// Every copy helper returns without writing when it is null.
		/// </summary>
		private Settings4.PackageArchive sourceArchive = null;
		/// <summary>
		/// The algorithm requested by the caller. It is passed to SiteBuilder, while the workbook
		/// itself is switched to Standard in the constructor.
		/// </summary>
		private cnu.AlgorithmKind algorithm = cnu.AlgorithmKind.Standard;
		/// <summary>
		/// Passed only to the grid sheet writer in WriteGridSheet.
		/// </summary>
		private Converters.ExportConverter converter = null;
		/// <summary>
		/// Created in Export just before WriteItems. It is attached to every grid sheet writer as
		/// subWriter and written out by WriteDocumentXml after all items.
		/// </summary>
		private Export11.DocumentXmlWriter documentWriter = null;
		/// <summary>
		/// Runs the Bootstrap initialisation before touching the workbook. It keeps the requested
		/// algorithm in the field but sets the workbook itself to Standard, so the two can differ
		/// for the rest of the run.
		/// </summary>
		internal PackageExporter(agw.Workbook2 workbook, System.IO.Stream output, cnu.AlgorithmKind algorithm, Converters.ExportConverter converter) {
			fs.Bootstrap.Initialize();
			this.algorithm = cnu.AlgorithmKind.Standard;
			this.workbook = workbook;
			this.output = output;
			this.algorithm = algorithm;
			// Full and Extended are the only two kinds that enable fullExport. Every other kind
			// leaves it false.
			if(algorithm == cnu.AlgorithmKind.Full || algorithm == cnu.AlgorithmKind.Extended) fullExport = true;
			// This applies to the workbook object only. The original algorithm value still reaches
			// SiteBuilder through the field.
			this.workbook.SetAlgorithm(cnu.AlgorithmKind.Standard);
			this.converter = converter;
		}
		/// <summary>
		/// Does nothing unless feature flag 24160 is on. Otherwise the order below matters:
		/// project-level entries come first, then documentWriter is created, then per-item entries,
		/// then the document, signature, main stream and properties. After that the archive is
		/// finished, the update is ended and the workbook is saved.
		/// </summary>
		internal void Export() {
			if(Config2.FeatureFlags.IsEnabled(24160)) {
				// Paired with EndUpdate further down. EndUpdate sits on the success path inside
				// the try, so an exception from a later step leaves the update open.
				workbook.GetBook().GetUpdateTracker().BeginUpdate();
				// Sets site, sourceArchive and archiveWriter, which every later step reads.
				// Because it runs before the try, a failure here (such as the no-items exception)
				// skips the finally block.
				PrepareArchive();
				try {
					// Source files are copied first, so entries taken over unchanged from the
					// source container come before everything that is newly generated.
					CopySourceFiles();
					WriteManifest();
					WriteCustomXml();
					WriteDetails();
					WriteSummary();
					WriteFieldList();
					WriteExtensionParts();
					WritePageList();
					WriteStringTable();
					WriteQueries();
					WriteProjectXml();
					WriteReport();
					WriteConfiguration();
					WritePlaceholders();
					WriteTables();
					// Created only after the project-level entries exist and before WriteItems.
					// WriteGridSheet hands this instance to each grid sheet writer, and
					// WriteDocumentXml writes it, so it must come after WriteItems.
					documentWriter = new Export11.DocumentXmlWriter(workbook, site.host);
					WriteItems();
					WriteDocumentXml();
					WriteSignature();
					WriteMainStream();
					WriteProperties();
					// Completes the archive on output before the update is ended and before the
					// workbook writes to the same stream.
					archiveWriter.Finish();
					workbook.GetBook().GetUpdateTracker().EndUpdate();
					// Writes the workbook to output after the archive has been finished on it.
					workbook.SaveTo(output);
				} finally {
					// Closes the source container opened in PrepareArchive, whether the writes
					// succeeded or threw.
					if(workbook.Extra != null && workbook.Extra.mhc != null) workbook.Extra.mhc.Close();
				}
			}
		}
		/// <summary>
		/// Writes the project's custom XML only when it is non-null and non-empty. WriteRaw copies
		/// the text into the entry exactly as stored, with no escaping or well-formedness check.
		/// </summary>
		private void WriteCustomXml() {
			// GetCustomXml is called twice here and once more below, so each call must return the
			// same text.
			if(site.project.GetCustomXml() != null && site.project.GetCustomXml().Length > 0) {
				string path = Config2.FeatureFlags.GetText(668152);
				System.Xml.XmlTextWriter writer = XmlIo.XmlStreamFactory.CreateEntryWriter(path, archiveWriter);
				writer.WriteRaw(site.project.GetCustomXml());
				writer.Flush();
			}
		}
		/// <summary>
		/// Runs only when flag 24164 is on, the workbook has a main stream and fullExport is set.
		/// If Extra names a main file, those files are copied from the source archive. Otherwise
		/// the book's stream is stored as one raw entry.
		/// </summary>
		private void WriteMainStream() {
			if(Config2.FeatureFlags.IsEnabled(24164) && workbook.HasMainStream() && fullExport) {
				// The copy path takes priority over serialising the stream: if a main file name is
				// known, the stream is never opened.
				if(workbook.Extra != null && workbook.Extra.MainFileName != null) {
					CopyMainFiles();
					return;
				} 
				System.IO.Stream stream = workbook.GetBook().GetStream();
				// The buffer is sized from the stream length cast to int, and the whole stream is
				// read by a single Read call before the stream is closed.
				int length = (int)stream.Length;
				byte[] data = new byte[length];
				stream.Read(data, 0, length);
				stream.Close();
				string entryName = Config2.FeatureFlags.GetText(668198);
				ld.ArchiveEntry entry = archiveWriter.PutNextEntry(entryName);
				// Entries written directly through PutNextEntry get the current time as their
				// modification date. The same is done for every raw entry in this class.
				entry.SetModified(System.DateTime.Now);
				archiveWriter.Write(data, 0, data.Length);
				archiveWriter.Flush();
			} 
		}
		/// <summary>
		/// Runs only when flag 24168 is on and workbook.Extra exists. For each parser token it
		/// copies two source entries named after the file name of token.Prefix, then copies every
		/// target listed in that token's link table.
		/// </summary>
		private void CopyParserResources() {
			if(Config2.FeatureFlags.IsEnabled(24168) && workbook.Extra != null) {
				ArrayList tokens = workbook.Extra.mhl.mih;
				for(int i = 0; i < tokens.Count; i++) {
					App.Parsing.SourceToken token = (App.Parsing.SourceToken)tokens[i];
					// Only the file name part of Prefix is used. For example, a prefix of
					// "dir/sub/file.ext" gives "file.ext", so the folder of the prefix never
					// reaches the entry name.
					string fileName = System.IO.Path.GetFileName(token.Prefix);
					string resourcePath = Config2.FeatureFlags.GetText(668236) + fileName;
					CopyEntries(resourcePath, resourcePath, false);
					string linksPath = Config2.FeatureFlags.GetText(668268) + fileName + Config2.FeatureFlags.GetText(668312);
					CopyEntries(linksPath, linksPath, false);
					// CopyEntries already writes nothing without a source archive, so leaving the
					// whole method here only skips link lookups that could not succeed.
					if(sourceArchive == null) return;
					// IndexOf returns -1 when no entry with that name exists in the source
					// archive, and then the link table is not read.
					if(sourceArchive.IndexOf(linksPath, true) != -1) {
						System.Xml.XmlTextReader reader = App.Project.ProjectBuilder.OpenXml(sourceArchive, linksPath);
						// The table's values are read as ConnectionSettings. Null values are
						// skipped below, and the keys are never used.
						Hashtable links = btw.HeaderWriter.ReadEntryTable(reader);
						reader.Close();
						if(links != null && links.Count > 0) {
							System.Collections.IEnumerator values = links.Values.GetEnumerator();
							while(values.MoveNext()) {
								App.Data.ConnectionSettings link = (App.Data.ConnectionSettings)values.Current;
								if(link != null) {
									string target = link.Location;
									// Each link Location is turned into an archive path by
									// prefixing fixed text, and that entry is copied under the
									// same name.
									target = Config2.FeatureFlags.GetText(668326) + target;
									CopyEntries(target, target, false);
								} 
							}
						} 
					} 
				}
			} 
		}
		/// <summary>
		/// Runs only when flag 24172 is off. It first copies parser resources when the Extra token
		/// list is non-empty. Then, for every non-external table in site.fileRecords, it writes a
		/// table entry, a lookup-list or single-link entry, and a rows entry when Results exist.
		/// </summary>
		private void WriteTables() {
			if(Config2.FeatureFlags.IsEnabled(24172)) return;
			ArrayList tokens;
			if(workbook.Extra != null) {
				tokens = workbook.Extra.mhl.mih;
				// Relies on workbook.Extra.mhl being set whenever Extra is. The token list is only
				// checked for being non-empty here.
				if(tokens.Count > 0) CopyParserResources();
			} 
			// Keys are DataTable2 tables and values are the SourceToken for each. A null table
			// skips everything below.
			Hashtable records = site.fileRecords;
			if(records == null) return;
			System.Collections.IDictionaryEnumerator entries = records.GetEnumerator();
			while(entries.MoveNext()) {
				Spreadsheet.DataTable2 table = (Spreadsheet.DataTable2)entries.Key;
				if(!table.IsExternal) {
					App.Parsing.SourceToken token = (App.Parsing.SourceToken)entries.Value;
					string name;
					int separator;
					string tablePath, linksPath, rowsPath;
					// Three naming schemes: Label split at the separator text, the whole Label, or
					// Position when Label is null.
					if(token.Label != null) {
						name = "";
						// Only the first occurrence of the separator counts. If it starts at index
						// 6, name is the first 6 characters of the Label.
						separator = token.Label.IndexOf(Config2.FeatureFlags.GetText(668358));
						if(separator != -1) {
							name = token.Label.Substring(0, separator);
							tablePath = Config2.FeatureFlags.GetText(668364) + name + Config2.FeatureFlags.GetText(668396);
							linksPath = Config2.FeatureFlags.GetText(668408) + name + Config2.FeatureFlags.GetText(668452);
							// Substring(20) drops the first 20 characters of name. A 25-character
							// name keeps its last 5, and a name shorter than 20 characters throws
							// ArgumentOutOfRangeException.
							rowsPath = Config2.FeatureFlags.GetText(668474) + name.Substring(20) + Config2.FeatureFlags.GetText(668540);
						} else {
							tablePath = Config2.FeatureFlags.GetText(668552) + token.Label;
							linksPath = Config2.FeatureFlags.GetText(668584) + token.Label + Config2.FeatureFlags.GetText(668628);
							// Same 20-character cut as above, applied to the whole Label, with the
							// same exception for shorter labels.
							rowsPath = Config2.FeatureFlags.GetText(668642) + token.Label.Substring(20);
						} 
					} else {
						// Without a Label, the token Position is the only thing that tells the
						// three paths of different tables apart.
						tablePath = Config2.FeatureFlags.GetText(668708) + token.Position + Config2.FeatureFlags.GetText(668780);
						linksPath = Config2.FeatureFlags.GetText(668792) + token.Position + Config2.FeatureFlags.GetText(668876);
						rowsPath = Config2.FeatureFlags.GetText(668898) + token.Position + Config2.FeatureFlags.GetText(668964);
					} 
					// The table document is always written for a non-external table, before its
					// links and rows.
					ProjectExport.ProjectXmlWriter tableWriter = new ProjectExport.ProjectXmlWriter(table);
					System.Xml.XmlTextWriter writer = XmlIo.XmlStreamFactory.CreateEntryWriter(tablePath, archiveWriter);
					tableWriter.WriteDocument(writer);
					writer.Flush();
					// A table with lookup entries gets a list of all of them in place of the
					// single generated link written in the else branch.
					if(table.Lookup != null && table.Lookup.Count > 0) {
						ArrayList links = new ArrayList();
						System.Collections.IEnumerator keys = table.Lookup.Keys.GetEnumerator();
						string key;
						App.Data.ConnectionSettings link;
						int extensionIndex;
						string location;
						while(keys.MoveNext()) {
							key = (string)keys.Current;
							link = (App.Data.ConnectionSettings)table.Lookup[key];
							// When the text starts at index k in Location, the first k characters
							// are kept and site.suffix is appended. If the text is absent,
							// Location is left as it is.
							extensionIndex = link.Location.IndexOf(Config2.FeatureFlags.GetText(668976));
							if(extensionIndex != -1) {
								location = link.Location.Substring(0, extensionIndex) + site.suffix;
								// This changes the ConnectionSettings object held in table.Lookup,
								// so the rewritten Location stays on the table after the export.
								link.Location = location;
							} 
							links.Add(table.Lookup[key]);
						}
						// The list entry name is built from the part of tablePath after its last
						// separator. If there is none, LastIndexOf gives -1 and Substring(0) keeps
						// the whole path.
						int slash = tablePath.LastIndexOf(Config2.FeatureFlags.GetText(668982));
						tablePath = Config2.FeatureFlags.GetText(668988) + tablePath.Substring(slash + 1) + Config2.FeatureFlags.GetText(669032);
						writer = XmlIo.XmlStreamFactory.CreateEntryWriter(tablePath, archiveWriter);
						dq.ListXmlWriter.WriteEntries(writer, links);
						writer.Flush();
					} else {
						// The single link targets a path built from token.Position, even when the
						// table has a Label.
						string target = Config2.FeatureFlags.GetText(669046) + token.Position + Config2.FeatureFlags.GetText(669084);
						WriteSingleLink(linksPath, Config2.FeatureFlags.GetText(669096), target, null);
					} 
					// Rows are written only when Results is non-null. An empty Results object
					// still produces an entry.
					if(table.Results != null) {
						LegacyExport.LegacyRowWriter rowWriter = new LegacyExport.LegacyRowWriter(table);
						writer = XmlIo.XmlStreamFactory.CreateEntryWriter(rowsPath, archiveWriter);
						rowWriter.WriteRows(writer);
						writer.Flush();
					} 
				} 
			}
		}
		/// <summary>
		/// Writes a one-entry link list in the same format that ListXmlWriter uses for longer
		/// lists. The entry's first field is fixed text, followed by the given type, target and
		/// mode; mode may be null.
		/// </summary>
		private void WriteSingleLink(string path, string type, string target, string mode) {
			ArrayList links = new ArrayList();
			App.Data.ConnectionSettings link = new App.Data.ConnectionSettings(Config2.FeatureFlags.GetText(669270), type, target, mode);
			links.Add(link);
			System.Xml.XmlTextWriter writer = XmlIo.XmlStreamFactory.CreateEntryWriter(path, archiveWriter);
			dq.ListXmlWriter.WriteEntries(writer, links);
			writer.Flush();
		}
		/// <summary>
		/// Runs only when flag 24176 is on and the site has a default item. Qualifying book links
		/// are numbered from 1 in order, and each gets a query document plus, for Relative and
		/// Absolute kinds, a single-link entry.
		/// </summary>
		private void WriteQueries() {
			if(Config2.FeatureFlags.IsEnabled(24176)) {
				bme.EntryList2 links = workbook.GetBook().GetLinks();
				// The link collection is fetched before this check, but nothing is written when
				// there is no default item.
				if(!site.HasDefaultItem()) return;
				// Counts qualifying links only. If the links at positions 0 and 3 are the only
				// ones that qualify, their entries are numbered 1 and 2.
				int queryIndex = 0;
				for(int i = 0; i < links.Count; i++) {
					Links2.LinkTarget link = links.GetAt(i);
					string script = link.ScriptPath;
					// A link qualifies when its ScriptPath has non-whitespace text and its Kind is
					// Web, Relative or Absolute.
					if(script != null && script.Trim().Length != 0) if(link.Kind == bvo.NameScope.Web || link.Kind == bvo.NameScope.Relative || link.Kind == bvo.NameScope.Absolute) {
							queryIndex++;
							string queryPath = Config2.FeatureFlags.GetText(669282) + queryIndex + Config2.FeatureFlags.GetText(669344);
							string linksPath = Config2.FeatureFlags.GetText(669356) + queryIndex + Config2.FeatureFlags.GetText(669430);
							string target, type, drive, path;
							// Web links skip this block and get only the query document, with no
							// links entry.
							if(link.Kind == bvo.NameScope.Relative || link.Kind == bvo.NameScope.Absolute) {
								target = null;
								type = Config2.FeatureFlags.GetText(669452);
								if(link.Kind == bvo.NameScope.Absolute) {
									// For Absolute links the drive part is dropped and only the
									// path part becomes the target, with a type different from the
									// Relative case.
									link.SplitPathWithDrive(out drive, out path);
									target = path;
									type = Config2.FeatureFlags.GetText(669624);
								} else target = link.FullPath;
								// Every occurrence of one fixed text in the target is replaced by
								// another before the link is written.
								target = target.Replace(Config2.FeatureFlags.GetText(669782), Config2.FeatureFlags.GetText(669788));
								// The link entry is skipped when the resulting target is null or
								// empty, but the query document below is still written.
								if(target != null && target != "") WriteSingleLink(linksPath, type, target, Config2.FeatureFlags.GetText(669798));
							} 
							System.Xml.XmlTextWriter writer = XmlIo.XmlStreamFactory.CreateEntryWriter(queryPath, archiveWriter);
							// The query document gets the whole site as well as the link, so its
							// content is not limited to this link's own fields.
							App.Query.QueryResultWriter queryWriter = new App.Query.QueryResultWriter(site, link);
							queryWriter.WriteQueryDocument(writer);
							writer.Flush();
						} 
				}
			} 
		}
		/// <summary>
		/// Runs only when flag 24180 is off and the chart store has content. The chart goes into
		/// the archive through its own exporter, then the optional link list is written, then every
		/// chart image is written and its MimeType registered with the site.
		/// </summary>
		private void WriteCharts(Reporting.Export.ReportExporter item) {
			if(Config2.FeatureFlags.IsEnabled(24180)) return;
			if(item.ChartStore.Content == null) return;
			string chartPath = Config2.FeatureFlags.GetText(669818) + item.ChartStore.Name;
			Export13.XmlExporter exporter = new Export13.XmlExporter(item);
			// This exporter writes straight to archiveWriter under chartPath rather than through
			// an entry XML writer.
			exporter.Export(archiveWriter, chartPath);
			string linksFolder = Config2.FeatureFlags.GetText(669846);
			string linksPath = linksFolder + item.ChartStore.Name + Config2.FeatureFlags.GetText(669886);
			System.Xml.XmlTextWriter writer;
			if(item.ChartStore.LinkEntries.Count > 0) {
				writer = XmlIo.XmlStreamFactory.CreateEntryWriter(linksPath, archiveWriter);
				dq.ListXmlWriter.WriteEntries(writer, item.ChartStore.LinkEntries);
				writer.Flush();
			} 
			int imageCount = item.ChartStore.Images.Count;
			// This early return only skips a loop that would not run anyway.
			if(imageCount == 0) return;
			for(int i = 0; i < imageCount; i++) {
				ImageCache.CachedImage image = (ImageCache.CachedImage)item.ChartStore.Images[i];
				WriteImage(image);
				// Each image's MimeType is passed to site.AddFileForExtension, once per image.
				site.AddFileForExtension(image.MimeType);
			}
		}
		/// <summary>
		/// Writes the items in site order. When the save settings ask for compression, each sheet's
		/// data is released right after its item is written, so nothing later in the run can read
		/// it.
		/// </summary>
		private void WriteItems() {
			for(int i = 0; i < site.items.Count; i++) {
				Reporting.Export.ReportExporter item = (Reporting.Export.ReportExporter)site.items[i];
				WriteItem(item);
				if(workbook.GetSaveSettings().GetCompressed()) item.Sheet.SheetData().Release();
			} 
		}
		/// <summary>
		/// Does nothing unless flag 24184 is on. A grid or chart sheet gets its sheet entry first,
		/// and any other sheet kind gets none. The remaining writers run in a fixed order, each
		/// deciding for itself whether it has anything to write.
		/// </summary>
		private void WriteItem(Reporting.Export.ReportExporter item) {
			if(Config2.FeatureFlags.IsEnabled(24184)) {
				// WriteGridSheet uses documentWriter, so WriteItem must only be called after
				// Export has created it.
				if(item.Sheet.Kind() == agc.ChunkKind.Grid) WriteGridSheet(item); else if(item.Sheet.Kind() == agc.ChunkKind.Chart) WriteChartSheet(item);
				WriteItemLinks(item);
				WritePages(item);
				WriteExportDocument(item);
				WriteCharts(item);
				WriteImageRegistries(item.Writer.Registries);
				WriteCollectedImages(item);
				WriteDocuments(item);
				WriteHyperlinkItems(item);
				WritePatches(item);
				WriteAttachments(item);
				WritePartContents(item);
				WriteActions(item);
				WriteComponents(item);
			} 
		}
		/// <summary>
		/// Not behind a feature flag. Every component returned by EnsureHyperlinks that has a
		/// non-null FileName gets an entry with that exact name, written by ConfigWriter with the
		/// site for context.
		/// </summary>
		private void WriteComponents(Reporting.Export.ReportExporter item) {
			Spreadsheet3.Sheet sheet = item.Sheet;
			cll.ComponentList components = sheet.EnsureHyperlinks();
			if(components.Count == 0) return;
			for(int i = 0; i < components.Count; i++) {
				atx.BuildOptions component = components.GetAt(i);
				string fileName = component.FileName;
				if(fileName != null) {
					System.Xml.XmlTextWriter writer = XmlIo.XmlStreamFactory.CreateEntryWriter(fileName, archiveWriter);
					Web.Config.ConfigWriter configWriter = new Web.Config.ConfigWriter(site, component);
					configWriter.WriteTo(writer);
					writer.Flush();
				} 
			} 
		}
		/// <summary>
		/// Runs only when flag 24188 is on. Each attachment's bytes are stored unchanged under a
		/// fixed prefix plus the attachment Name.
		/// </summary>
		private void WriteAttachments(Reporting.Export.ReportExporter item) {
			if(Config2.FeatureFlags.IsEnabled(24188)) {
				int count = item.AttachmentParts.Count;
				if(count == 0) return;
				for(int i = 0; i < count; i++) {
					aj.Attachment attachment = (aj.Attachment)item.AttachmentParts[i];
					string entryName = Config2.FeatureFlags.GetText(669900) + attachment.Name;
					ld.ArchiveEntry entry = archiveWriter.PutNextEntry(entryName);
					entry.SetModified(System.DateTime.Now);
					archiveWriter.Write(attachment.Data, 0, attachment.Data.Length);
					archiveWriter.Flush();
				} 
			} 
		}
		/// <summary>
		/// Stores each PartContents value as a raw entry whose name is the key itself, with no
		/// prefix added. A null or empty map writes nothing.
		/// </summary>
		private void WritePartContents(Reporting.Export.ReportExporter item) {
			if(item.PartContents != null && item.PartContents.Count != 0) {
				System.Collections.IEnumerator names = item.PartContents.Keys.GetEnumerator();
				string name;
				ld.ArchiveEntry entry;
				byte[] data;
				// The loop body only reads the next key into name. The for-iterator clause then
				// opens the entry for that key, fetches its bytes and writes them, so every key
				// produces exactly one entry.
				for(; names.MoveNext(); entry = archiveWriter.PutNextEntry(name), entry.SetModified(System.DateTime.Now), data = (byte[])item.PartContents[name], archiveWriter.Write(data, 0, data.Length), archiveWriter.Flush()) name = (string)names.Current;
				return;
			} 
		}
		/// <summary>
		/// Runs only when flag 24192 is off, workbook.Extra exists and the sheet has tables. For
		/// each item link whose Secret equals a fixed text, the matching patch is applied to a
		/// template entry and the template's link list is copied from the source archive.
		/// </summary>
		private void WritePatches(Reporting.Export.ReportExporter item) {
			if(Config2.FeatureFlags.IsEnabled(24192)) return;
			if(workbook.Extra == null) return;
			if(item.Sheet.tables == null) return;
			int count = item.Links.Count;
			for(int i = 0; i < count; i++) {
				App.Data.ConnectionSettings link = (App.Data.ConnectionSettings)item.Links[i];
				if(link.Secret == Config2.FeatureFlags.GetText(669910)) {
					// The lookup uses the link's full Location, while the entry names below use
					// only its file name part.
					object patch = item.Sheet.tables.ajey[link.Location];
					if(patch != null) {
						abg.PatchEntry entry = (abg.PatchEntry)patch;
						App.Templates.XmlTemplateEditor editor = new App.Templates.XmlTemplateEditor(item, entry.Document);
						string templatePath = Config2.FeatureFlags.GetText(670070) + System.IO.Path.GetFileName(link.Location);
						// The editor writes the updated template into the archive itself under
						// templatePath.
						editor.UpdateTemplate(archiveWriter, templatePath);
						string linksPath = Config2.FeatureFlags.GetText(670104) + System.IO.Path.GetFileName(link.Location) + Config2.FeatureFlags.GetText(670150);
						CopyFile(linksPath, linksPath);
					} 
				} 
			}
		}
		/// <summary>
		/// Runs only when flag 24196 is on. Only items that are not linked have their bytes stored,
		/// under a fixed prefix plus the entry's Tag. Linked items are skipped.
		/// </summary>
		private void WriteHyperlinkItems(Reporting.Export.ReportExporter item) {
			if(Config2.FeatureFlags.IsEnabled(24196)) {
				int count = item.Hyperlinks.Count;
				if(count == 0) return;
				for(int i = 0; i < count; i++) {
					Models2.ItemEntry entry = (Models2.ItemEntry)item.Hyperlinks[i];
					if(!entry.Item.IsLinked()) {
						byte[] data = entry.Item.GetBytes();
						string entryName = Config2.FeatureFlags.GetText(670164) + entry.Tag;
						ld.ArchiveEntry archiveEntry = archiveWriter.PutNextEntry(entryName);
						archiveEntry.SetModified(System.DateTime.Now);
						archiveWriter.Write(data, 0, data.Length);
						archiveWriter.Flush();
					} 
				} 
			} 
		}
		/// <summary>
		/// Runs only when flag 24200 is on. For each action it finds the item link with the
		/// action's name, writes the action document at a path taken from that link's Location and
		/// registers the path with the site. It then writes the action's parameters as a list.
		/// </summary>
		private void WriteActions(Reporting.Export.ReportExporter item) {
			if(Config2.FeatureFlags.IsEnabled(24200)) {
				if(item.Actions.Count == 0) return;
				System.Collections.IDictionaryEnumerator actions = item.Actions.GetEnumerator();
				while(actions.MoveNext()) {
					Owners.ActionKey key = (Owners.ActionKey)actions.Key;
					string name = (string)actions.Value;
					App.Data.ConnectionSettings link = btw.HeaderWriter.FindEntry(item.Links, name);
					// The first two characters of Location are dropped. A 10-character Location
					// keeps its last 8 characters after the fixed prefix.
					string actionPath = Config2.FeatureFlags.GetText(670196) + link.Location.Substring(2);
					System.Xml.XmlTextWriter writer = XmlIo.XmlStreamFactory.CreateEntryWriter(actionPath, archiveWriter);
					il.ActionWriter actionWriter = new il.ActionWriter(item, key);
					actionWriter.Write(writer);
					writer.Flush();
					// Registers the new entry with the site under fixed text prefixed to the path.
					// This happens before the parameter list, which is not registered.
					site.AddEntry(Config2.FeatureFlags.GetText(670204) + actionPath, Config2.FeatureFlags.GetText(670210));
					if(key.Parameters != null && key.Parameters.Count > 0) {
						ArrayList parameters = new ArrayList();
						System.Collections.IEnumerator parameterNames = key.Parameters.Keys.GetEnumerator();
						string parameterName;
						// The body reads the next parameter name, and the iterator clause appends
						// that parameter's value. The list therefore holds the values in key
						// order, without their names.
						for(; parameterNames.MoveNext(); parameters.Add(key.Parameters[parameterName])) parameterName = (string)parameterNames.Current;
						int slash = actionPath.LastIndexOf(Config2.FeatureFlags.GetText(670352));
						// Same naming as the table lookup lists: the text after the last separator
						// of actionPath, wrapped in fixed prefix and suffix text.
						actionPath = Config2.FeatureFlags.GetText(670358) + actionPath.Substring(slash + 1) + Config2.FeatureFlags.GetText(670394);
						writer = XmlIo.XmlStreamFactory.CreateEntryWriter(actionPath, archiveWriter);
						dq.ListXmlWriter.WriteEntries(writer, parameters);
						writer.Flush();
					} 
				} 
			} 
		}
		/// <summary>
		/// Runs only when flag 24204 is off. Each project document in the sheet's validation list
		/// gets a document entry, numbered by its index in site.itemIndexes, and a single-link
		/// entry pointing at its source token's Position.
		/// </summary>
		private void WriteDocuments(Reporting.Export.ReportExporter item) {
			if(Config2.FeatureFlags.IsEnabled(24204)) return;
			agg.ChangeList documents = item.Sheet.validation;
			if(documents != null && documents.Count != 0) {
				for(int i = 0; i < documents.Count; i++) {
					Designer.ProjectDocument document = documents.GetAt(i);
					// The unboxing cast requires site.itemIndexes to hold an int for every
					// document in this list.
					int index = (int)site.itemIndexes[document];
					string documentPath = Config2.FeatureFlags.GetText(670408) + index + Config2.FeatureFlags.GetText(670462);
					string linksPath = Config2.FeatureFlags.GetText(670474) + index + Config2.FeatureFlags.GetText(670540);
					// A document without a Model ends the method, so the documents after it in
					// this item are not written either.
					if(document.Model == null) return;
					// The token is looked up by the document's Model, so Model must be a key of
					// site.fileRecords for the writes below.
					App.Parsing.SourceToken token = (App.Parsing.SourceToken)site.fileRecords[document.Model];
					System.Xml.XmlTextWriter writer = XmlIo.XmlStreamFactory.CreateEntryWriter(documentPath, archiveWriter);
					Export12.XmlExporter exporter = new Export12.XmlExporter(document, token.Text);
					exporter.WriteDocument(writer);
					writer.Flush();
					string target = Config2.FeatureFlags.GetText(670562) + token.Position + Config2.FeatureFlags.GetText(670634);
					WriteSingleLink(linksPath, Config2.FeatureFlags.GetText(670646), target, null);
				}
			} 
		}
		/// <summary>
		/// Runs only when flag 24208 is off. Each registry gets a layout entry numbered by its
		/// Index, its images, an optional link list and, when it has a Source, that source's
		/// document. That source document can recurse back here for nested registries.
		/// </summary>
		private void WriteImageRegistries(ArrayList registries) {
			if(Config2.FeatureFlags.IsEnabled(24208)) return;
			for(int i = 0; i < registries.Count; i++) {
				Imaging3.ImageRegistry registry = (Imaging3.ImageRegistry)registries[i];
				// FormatInt renders the registry Index as text for the entry name. The same
				// formatting is used for the registry's link list name.
				string layoutPath = Config2.FeatureFlags.GetText(670826) + Converters2.EnumTextMapper.FormatInt(registry.Index) + Config2.FeatureFlags.GetText(670860);
				System.Xml.XmlTextWriter writer = XmlIo.XmlStreamFactory.CreateEntryWriter(layoutPath, archiveWriter);
				DesignerXml.LayoutXmlWriter layoutWriter = new DesignerXml.LayoutXmlWriter(registry);
				layoutWriter.WriteDocument(writer);
				writer.Flush();
				// Images are written for every registry, before its links and source.
				WriteRegistryImages(registry);
				if(registry.LinkEntries.Count != 0) WriteRegistryLinks(registry);
				if(registry.Source != null) WriteRegistrySource(registry);
			} 
		}
		/// <summary>
		/// Writes every image of a registry and registers each image's MimeType with the site.
		/// </summary>
		private void WriteRegistryImages(Imaging3.ImageRegistry registry) {
			int count = registry.Images.Count;
			if(count == 0) return;
			for(int i = 0; i < count; i++) {
				ImageCache.CachedImage image = (ImageCache.CachedImage)registry.Images[i];
				WriteImage(image);
				site.AddFileForExtension(image.MimeType);
			} 
		}
		/// <summary>
		/// Same as the registry image writer, but for an export writer's own images.
		/// WriteExportDocument calls it right after writing the writer's document.
		/// </summary>
		private void WriteWriterImages(global::Export.ExportWriter exportWriter) {
			int count = exportWriter.Images.Count;
			if(count == 0) return;
			for(int i = 0; i < count; i++) {
				ImageCache.CachedImage image = (ImageCache.CachedImage)exportWriter.Images[i];
				WriteImage(image);
				site.AddFileForExtension(image.MimeType);
			} 
		}
		/// <summary>
		/// The entry name is formed from a fixed prefix and the image's MimeType alone, and the
		/// bytes are stored unchanged.
		/// </summary>
		private void WriteImage(ImageCache.CachedImage image) {
			string entryName = Config2.FeatureFlags.GetText(670872) + image.MimeType;
			ld.ArchiveEntry entry = archiveWriter.PutNextEntry(entryName);
			entry.SetModified(System.DateTime.Now);
			archiveWriter.Write(image.Data, 0, image.Data.Length);
			archiveWriter.Flush();
		}
		/// <summary>
		/// Writes the registry's link entries as a list named by its formatted Index. The caller
		/// invokes this only when that list is non-empty.
		/// </summary>
		private void WriteRegistryLinks(Imaging3.ImageRegistry registry) {
			int index = registry.Index;
			string linksPath = Config2.FeatureFlags.GetText(670894) + Converters2.EnumTextMapper.FormatInt(index) + Config2.FeatureFlags.GetText(670940);
			System.Xml.XmlTextWriter writer = XmlIo.XmlStreamFactory.CreateEntryWriter(linksPath, archiveWriter);
			dq.ListXmlWriter.WriteEntries(writer, registry.LinkEntries);
			writer.Flush();
		}
		/// <summary>
		/// Runs only when flag 24212 is off. It writes the registry's source document and its
		/// optional link list, registers the document path with the site, and recurses into the
		/// source's own registries.
		/// </summary>
		private void WriteRegistrySource(Imaging3.ImageRegistry registry) {
			if(Config2.FeatureFlags.IsEnabled(24212)) return;
			string documentPath = Config2.FeatureFlags.GetText(670962) + registry.Source.FileName;
			System.Xml.XmlTextWriter writer = XmlIo.XmlStreamFactory.CreateEntryWriter(documentPath, archiveWriter);
			Exports.ItemXmlWriter itemWriter = new Exports.ItemXmlWriter(registry.Source);
			itemWriter.WriteDocument(writer);
			writer.Flush();
			ArrayList links = registry.Source.LinkEntries;
			if(links != null && links.Count > 0) {
				string linksPath = Config2.FeatureFlags.GetText(670990) + registry.Source.FileName + Config2.FeatureFlags.GetText(671030);
				writer = XmlIo.XmlStreamFactory.CreateEntryWriter(linksPath, archiveWriter);
				dq.ListXmlWriter.WriteEntries(writer, links);
				writer.Flush();
			} 
			// Registers the source document path with the site even when it has no link list.
			site.AddEntry(Config2.FeatureFlags.GetText(671044) + documentPath, Config2.FeatureFlags.GetText(671050));
			// This call is what makes the registry walk recursive. Depth follows the nesting of
			// sources and registries in the data.
			if(registry.Source.Registries.Count != 0) WriteImageRegistries(registry.Source.Registries);
		}
		/// <summary>
		/// Runs only when flag 24216 is on and the item has a collector with at least one link
		/// entry. It writes the collected-images document, named after the collector, followed by
		/// its link list.
		/// </summary>
		private void WriteCollectedImages(Reporting.Export.ReportExporter item) {
			if(Config2.FeatureFlags.IsEnabled(24216)) {
				Imaging7.ImageCollector images = item.CollectedImages;
				if(images != null && images.LinkEntries != null && images.LinkEntries.Count != 0) {
					string imagesPath = Config2.FeatureFlags.GetText(671196) + images.Name;
					System.Xml.XmlTextWriter writer = XmlIo.XmlStreamFactory.CreateEntryWriter(imagesPath, archiveWriter);
					Export3.XmlExporter exporter = new Export3.XmlExporter(item);
					exporter.WriteDocument(writer);
					writer.Flush();
					if(images.LinkEntries != null && images.LinkEntries.Count > 0) {
						string linksPath = Config2.FeatureFlags.GetText(671224) + images.Name + Config2.FeatureFlags.GetText(671264);
						writer = XmlIo.XmlStreamFactory.CreateEntryWriter(linksPath, archiveWriter);
						dq.ListXmlWriter.WriteEntries(writer, images.LinkEntries);
						writer.Flush();
					} 
					return;
				} 
			} 
		}
		/// <summary>
		/// Runs only when flag 24220 is on and the item's writer has a DocumentTitle. It writes the
		/// writer's document, then the writer's images, then its link list when there is one.
		/// </summary>
		private void WriteExportDocument(Reporting.Export.ReportExporter item) {
			if(Config2.FeatureFlags.IsEnabled(24220)) {
				if(item.Writer.DocumentTitle == null) return;
				string documentPath = Config2.FeatureFlags.GetText(671278) + item.Writer.FileName;
				// The links path is built up front but used only when the writer has link entries.
				string linksPath = Config2.FeatureFlags.GetText(671306) + item.Writer.FileName + Config2.FeatureFlags.GetText(671346);
				System.Xml.XmlTextWriter writer = XmlIo.XmlStreamFactory.CreateEntryWriter(documentPath, archiveWriter);
				Exports.ItemXmlWriter itemWriter = new Exports.ItemXmlWriter(item.Writer);
				itemWriter.WriteDocument(writer);
				writer.Flush();
				WriteWriterImages(item.Writer);
				if(item.Writer.LinkEntries != null && item.Writer.LinkEntries.Count > 0) {
					writer = XmlIo.XmlStreamFactory.CreateEntryWriter(linksPath, archiveWriter);
					dq.ListXmlWriter.WriteEntries(writer, item.Writer.LinkEntries);
					writer.Flush();
				} 
			} 
		}
		/// <summary>
		/// Writes the item's page document when HasPages reports pages, named by a fixed prefix
		/// plus PageName.
		/// </summary>
		private void WritePages(Reporting.Export.ReportExporter item) {
			if(!item.HasPages()) return;
			string pagePath = Config2.FeatureFlags.GetText(671360) + item.PageName;
			System.Xml.XmlTextWriter writer = XmlIo.XmlStreamFactory.CreateEntryWriter(pagePath, archiveWriter);
			App.Export.WorkbookExporter exporter = new App.Export.WorkbookExporter(item);
			exporter.WriteDocument(writer);
			writer.Flush();
		}
		/// <summary>
		/// Writes the item's links as a list when there are any. Chart sheets use a different name
		/// pattern from every other sheet kind, and both patterns are numbered by the item's
		/// formatted Index.
		/// </summary>
		private void WriteItemLinks(Reporting.Export.ReportExporter item) {
			if(item.Links != null && item.Links.Count != 0) {
				string linksPath = Config2.FeatureFlags.GetText(671370) + Converters2.EnumTextMapper.FormatInt(item.Index) + Config2.FeatureFlags.GetText(671424);
				if(item.Sheet.Kind() == agc.ChunkKind.Chart) linksPath = Config2.FeatureFlags.GetText(671446) + Converters2.EnumTextMapper.FormatInt(item.Index) + Config2.FeatureFlags.GetText(671502);
				System.Xml.XmlTextWriter writer = XmlIo.XmlStreamFactory.CreateEntryWriter(linksPath, archiveWriter);
				dq.ListXmlWriter.WriteEntries(writer, item.Links);
				writer.Flush();
			} 
		}
		/// <summary>
		/// Writes the chart sheet's document, named by the item's formatted Index.
		/// </summary>
		private void WriteChartSheet(Reporting.Export.ReportExporter item) {
			string sheetPath = Config2.FeatureFlags.GetText(671524) + Converters2.EnumTextMapper.FormatInt(item.Index) + Config2.FeatureFlags.GetText(671568);
			System.Xml.XmlTextWriter writer = XmlIo.XmlStreamFactory.CreateEntryWriter(sheetPath, archiveWriter);
			App.Export3.SheetWriter sheetWriter = new App.Export3.SheetWriter(item);
			sheetWriter.WriteDocument(writer);
			writer.Flush();
		}
		/// <summary>
		/// Writes the grid sheet's document. The writer also gets the site host, the converter and
		/// the shared documentWriter, which must already exist.
		/// </summary>
		private void WriteGridSheet(Reporting.Export.ReportExporter item) {
			string sheetPath = Config2.FeatureFlags.GetText(671580) + Converters2.EnumTextMapper.FormatInt(item.Index) + Config2.FeatureFlags.GetText(671622);
			System.Xml.XmlTextWriter writer = XmlIo.XmlStreamFactory.CreateEntryWriter(sheetPath, archiveWriter);
			Spreadsheet.Xml.Export.SheetXmlWriter sheetWriter = new Spreadsheet.Xml.Export.SheetXmlWriter(item, site.host, converter);
			// The same DocumentXmlWriter instance is given to every grid sheet. WriteDocumentXml
			// writes it once, after all items.
			sheetWriter.subWriter = documentWriter;
			sheetWriter.WriteDocument(writer);
			writer.Flush();
		}
		/// <summary>
		/// Always writes the placeholder list, even when site.placeholders is empty.
		/// </summary>
		private void WritePlaceholders() {
			string path = Config2.FeatureFlags.GetText(671634);
			System.Xml.XmlTextWriter writer = XmlIo.XmlStreamFactory.CreateEntryWriter(path, archiveWriter);
			dq.ListXmlWriter.WriteEntries(writer, site.placeholders);
			writer.Flush();
		}
		/// <summary>
		/// Writes the report document from the site. When the workbook has Extra data, it then
		/// copies one link list from the source archive, named after the file name of Extra.mhf, to
		/// a fixed entry.
		/// </summary>
		private void WriteReport() {
			string path = Config2.FeatureFlags.GetText(671690);
			System.Xml.XmlTextWriter writer = XmlIo.XmlStreamFactory.CreateEntryWriter(path, archiveWriter);
			Reporting3.ReportDocumentWriter reportWriter = new Reporting3.ReportDocumentWriter(site);
			reportWriter.WriteReport(writer);
			writer.Flush();
			if(workbook.Extra != null) {
				string sourcePath = Config2.FeatureFlags.GetText(671732) + System.IO.Path.GetFileName(workbook.Extra.mhf) + Config2.FeatureFlags.GetText(671766);
				string targetPath = Config2.FeatureFlags.GetText(671780);
				// CopyLinkList also adds the links it reads to workbook.Extra, so they are present
				// in Extra's link list after this call.
				CopyLinkList(sourcePath, targetPath);
			} 
		}
		/// <summary>
		/// Skipped when the workbook has no Configuration. The configuration writer itself reads
		/// from the site, not from that object.
		/// </summary>
		private void WriteConfiguration() {
			if(workbook.Configuration == null) return;
			string path = Config2.FeatureFlags.GetText(671844);
			System.Xml.XmlTextWriter writer = XmlIo.XmlStreamFactory.CreateEntryWriter(path, archiveWriter);
			App.Serialization3.ConfigWriter configWriter = new App.Serialization3.ConfigWriter(site);
			configWriter.WriteXml(writer);
			writer.Flush();
		}
		/// <summary>
		/// Always writes the signature entry, built by SignatureXmlExporter from the site.
		/// </summary>
		private void WriteSignature() {
			string path = Config2.FeatureFlags.GetText(671884);
			System.Xml.XmlTextWriter writer = XmlIo.XmlStreamFactory.CreateEntryWriter(path, archiveWriter);
			XmlExport.SignatureXmlExporter signatureWriter = new XmlExport.SignatureXmlExporter(site);
			signatureWriter.WriteXml(writer);
			writer.Flush();
		}
		/// <summary>
		/// Writes the shared documentWriter after WriteItems has passed it to every grid sheet
		/// writer.
		/// </summary>
		private void WriteDocumentXml() {
			string path = Config2.FeatureFlags.GetText(671928);
			System.Xml.XmlTextWriter writer = XmlIo.XmlStreamFactory.CreateEntryWriter(path, archiveWriter);
			documentWriter.WriteDocument(writer);
			writer.Flush();
		}
		/// <summary>
		/// Writes the project document built by ProjectXmlWriter from the site.
		/// </summary>
		private void WriteProjectXml() {
			string path = Config2.FeatureFlags.GetText(671958);
			System.Xml.XmlTextWriter writer = XmlIo.XmlStreamFactory.CreateEntryWriter(path, archiveWriter);
			Export9.ProjectXmlWriter projectWriter = new Export9.ProjectXmlWriter(site);
			projectWriter.WriteDocument(writer);
			writer.Flush();
		}
		/// <summary>
		/// The string table writer adds its own entries to archiveWriter rather than using an entry
		/// XML writer from here.
		/// </summary>
		private void WriteStringTable() {
			zd.StringTableWriter stringTable = new zd.StringTableWriter(site);
			stringTable.WriteTo(archiveWriter);
		}
		/// <summary>
		/// Writes a fixed document: a root element with one attribute and three text elements, all
		/// taken from GetText. WriteStartDocument(true) marks the XML declaration as standalone.
		/// </summary>
		private void WriteStaticIndex() {
			string path = Config2.FeatureFlags.GetText(671992);
			System.Xml.XmlTextWriter writer = XmlIo.XmlStreamFactory.CreateEntryWriter(path, archiveWriter);
			writer.WriteStartDocument(true);
			writer.WriteStartElement(Config2.FeatureFlags.GetText(672034));
			writer.WriteAttributeString(Config2.FeatureFlags.GetText(672064), null, Config2.FeatureFlags.GetText(672078));
			writer.WriteElementString(Config2.FeatureFlags.GetText(672202), Config2.FeatureFlags.GetText(672220));
			writer.WriteElementString(Config2.FeatureFlags.GetText(672262), Config2.FeatureFlags.GetText(672274));
			writer.WriteElementString(Config2.FeatureFlags.GetText(672316), Config2.FeatureFlags.GetText(672326));
			writer.WriteEndElement();
			writer.WriteEndDocument();
			writer.Flush();
		}
		/// <summary>
		/// Runs only when flag 24224 is on. Writes a fixed document with a root element carrying
		/// two attributes, one of them prefixed, and a container of nine elements with one
		/// attribute each.
		/// </summary>
		private void WriteStaticPartOne() {
			if(Config2.FeatureFlags.IsEnabled(24224)) {
				string path = Config2.FeatureFlags.GetText(672368);
				System.Xml.XmlTextWriter writer = XmlIo.XmlStreamFactory.CreateEntryWriter(path, archiveWriter);
				writer.WriteStartDocument(true);
				writer.WriteStartElement(Config2.FeatureFlags.GetText(672420));
				writer.WriteAttributeString(Config2.FeatureFlags.GetText(672456), null, Config2.FeatureFlags.GetText(672478));
				writer.WriteAttributeString(Config2.FeatureFlags.GetText(672558), Config2.FeatureFlags.GetText(672572), null, Config2.FeatureFlags.GetText(672580));
				writer.WriteStartElement(Config2.FeatureFlags.GetText(672710), null);
				writer.WriteStartElement(Config2.FeatureFlags.GetText(672740), null);
				writer.WriteAttributeString(Config2.FeatureFlags.GetText(672768), Config2.FeatureFlags.GetText(672784));
				writer.WriteEndElement();
				writer.WriteStartElement(Config2.FeatureFlags.GetText(672908), null);
				writer.WriteAttributeString(Config2.FeatureFlags.GetText(672936), Config2.FeatureFlags.GetText(672952));
				writer.WriteEndElement();
				writer.WriteStartElement(Config2.FeatureFlags.GetText(673020), null);
				writer.WriteAttributeString(Config2.FeatureFlags.GetText(673048), Config2.FeatureFlags.GetText(673064));
				writer.WriteEndElement();
				writer.WriteStartElement(Config2.FeatureFlags.GetText(673124), null);
				writer.WriteAttributeString(Config2.FeatureFlags.GetText(673152), Config2.FeatureFlags.GetText(673168));
				writer.WriteEndElement();
				writer.WriteStartElement(Config2.FeatureFlags.GetText(673302), null);
				writer.WriteAttributeString(Config2.FeatureFlags.GetText(673330), Config2.FeatureFlags.GetText(673346));
				writer.WriteEndElement();
				writer.WriteStartElement(Config2.FeatureFlags.GetText(673400), null);
				writer.WriteAttributeString(Config2.FeatureFlags.GetText(673428), Config2.FeatureFlags.GetText(673444));
				writer.WriteEndElement();
				writer.WriteStartElement(Config2.FeatureFlags.GetText(673578), null);
				writer.WriteAttributeString(Config2.FeatureFlags.GetText(673606), Config2.FeatureFlags.GetText(673622));
				writer.WriteEndElement();
				writer.WriteStartElement(Config2.FeatureFlags.GetText(673698), null);
				writer.WriteAttributeString(Config2.FeatureFlags.GetText(673726), Config2.FeatureFlags.GetText(673742));
				writer.WriteEndElement();
				writer.WriteStartElement(Config2.FeatureFlags.GetText(673888), null);
				writer.WriteAttributeString(Config2.FeatureFlags.GetText(673916), Config2.FeatureFlags.GetText(673932));
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteEndDocument();
				writer.Flush();
			} 
		}
		/// <summary>
		/// Runs only when flag 24228 is on. Same layout as WriteStaticPartOne, but the container
		/// holds a single element.
		/// </summary>
		private void WriteStaticPartTwo() {
			if(Config2.FeatureFlags.IsEnabled(24228)) {
				string path = Config2.FeatureFlags.GetText(674008);
				System.Xml.XmlTextWriter writer = XmlIo.XmlStreamFactory.CreateEntryWriter(path, archiveWriter);
				writer.WriteStartDocument(true);
				writer.WriteStartElement(Config2.FeatureFlags.GetText(674060));
				writer.WriteAttributeString(Config2.FeatureFlags.GetText(674096), null, Config2.FeatureFlags.GetText(674118));
				writer.WriteAttributeString(Config2.FeatureFlags.GetText(674198), Config2.FeatureFlags.GetText(674212), null, Config2.FeatureFlags.GetText(674220));
				writer.WriteStartElement(Config2.FeatureFlags.GetText(674350), null);
				writer.WriteStartElement(Config2.FeatureFlags.GetText(674380), null);
				writer.WriteAttributeString(Config2.FeatureFlags.GetText(674408), Config2.FeatureFlags.GetText(674424));
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteEndDocument();
				writer.Flush();
			} 
		}
		/// <summary>
		/// Runs only when flag 24232 is on. Same layout as WriteStaticPartOne, with eleven elements
		/// in the container.
		/// </summary>
		private void WriteStaticPartThree() {
			if(Config2.FeatureFlags.IsEnabled(24232)) {
				string path = Config2.FeatureFlags.GetText(674548);
				System.Xml.XmlTextWriter writer = XmlIo.XmlStreamFactory.CreateEntryWriter(path, archiveWriter);
				writer.WriteStartDocument(true);
				writer.WriteStartElement(Config2.FeatureFlags.GetText(674600));
				writer.WriteAttributeString(Config2.FeatureFlags.GetText(674636), null, Config2.FeatureFlags.GetText(674658));
				writer.WriteAttributeString(Config2.FeatureFlags.GetText(674738), Config2.FeatureFlags.GetText(674752), null, Config2.FeatureFlags.GetText(674760));
				writer.WriteStartElement(Config2.FeatureFlags.GetText(674890), null);
				writer.WriteStartElement(Config2.FeatureFlags.GetText(674920), null);
				writer.WriteAttributeString(Config2.FeatureFlags.GetText(674948), Config2.FeatureFlags.GetText(674964));
				writer.WriteEndElement();
				writer.WriteStartElement(Config2.FeatureFlags.GetText(675090), null);
				writer.WriteAttributeString(Config2.FeatureFlags.GetText(675118), Config2.FeatureFlags.GetText(675134));
				writer.WriteEndElement();
				writer.WriteStartElement(Config2.FeatureFlags.GetText(675288), null);
				writer.WriteAttributeString(Config2.FeatureFlags.GetText(675316), Config2.FeatureFlags.GetText(675332));
				writer.WriteEndElement();
				writer.WriteStartElement(Config2.FeatureFlags.GetText(675400), null);
				writer.WriteAttributeString(Config2.FeatureFlags.GetText(675428), Config2.FeatureFlags.GetText(675444));
				writer.WriteEndElement();
				writer.WriteStartElement(Config2.FeatureFlags.GetText(675568), null);
				writer.WriteAttributeString(Config2.FeatureFlags.GetText(675596), Config2.FeatureFlags.GetText(675612));
				writer.WriteEndElement();
				writer.WriteStartElement(Config2.FeatureFlags.GetText(675688), null);
				writer.WriteAttributeString(Config2.FeatureFlags.GetText(675716), Config2.FeatureFlags.GetText(675732));
				writer.WriteEndElement();
				writer.WriteStartElement(Config2.FeatureFlags.GetText(675866), null);
				writer.WriteAttributeString(Config2.FeatureFlags.GetText(675894), Config2.FeatureFlags.GetText(675910));
				writer.WriteEndElement();
				writer.WriteStartElement(Config2.FeatureFlags.GetText(676044), null);
				writer.WriteAttributeString(Config2.FeatureFlags.GetText(676072), Config2.FeatureFlags.GetText(676088));
				writer.WriteEndElement();
				writer.WriteStartElement(Config2.FeatureFlags.GetText(676234), null);
				writer.WriteAttributeString(Config2.FeatureFlags.GetText(676262), Config2.FeatureFlags.GetText(676278));
				writer.WriteEndElement();
				writer.WriteStartElement(Config2.FeatureFlags.GetText(676346), null);
				writer.WriteAttributeString(Config2.FeatureFlags.GetText(676374), Config2.FeatureFlags.GetText(676390));
				writer.WriteEndElement();
				writer.WriteStartElement(Config2.FeatureFlags.GetText(676444), null);
				writer.WriteAttributeString(Config2.FeatureFlags.GetText(676472), Config2.FeatureFlags.GetText(676488));
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteEndDocument();
				writer.Flush();
			} 
		}
		/// <summary>
		/// Runs only when flag 24236 is on. It writes nothing if any Extra file record's akrw
		/// contains a fixed text, or if the project has no custom options and no matching
		/// placeholder. Otherwise it writes the items document, the static index, a report, the
		/// three static parts and three single-entry link lists.
		/// </summary>
		private void WriteExtensionParts() {
			if(Config2.FeatureFlags.IsEnabled(24236)) {
				cjq.ExtraData extra = workbook.Extra;
				if(extra != null) {
					foreach(qr.FileRecord record in extra.mhn) {
						// A single matching file record is enough to skip the whole method.
						if(record.akrw.IndexOf(Config2.FeatureFlags.GetText(676574)) != -1) return;
					}
				} 
				// The placeholder check and the custom options are alternatives: either one is
				// enough for the parts to be written.
				bool hasPlaceholder = site.ContainsPlaceholder(site.placeholders, Config2.FeatureFlags.GetText(676596));
				OptionCollections.OptionCollection options = site.project.GetCustomOptions();
				if(options.Count == 0 && !hasPlaceholder) return;
				string path = Config2.FeatureFlags.GetText(676754);
				System.Xml.XmlTextWriter writer = XmlIo.XmlStreamFactory.CreateEntryWriter(path, archiveWriter);
				XmlItemExport.ItemWriter itemWriter = new XmlItemExport.ItemWriter(site);
				itemWriter.WriteItems(writer);
				writer.Flush();
				WriteStaticIndex();
				path = Config2.FeatureFlags.GetText(676796);
				writer = XmlIo.XmlStreamFactory.CreateEntryWriter(path, archiveWriter);
				XmlExport2.ReportWriter reportWriter = new XmlExport2.ReportWriter(site);
				reportWriter.WriteReport(writer);
				writer.Flush();
				WriteStaticPartOne();
				WriteStaticPartTwo();
				WriteStaticPartThree();
				// Each of the three lists holds one ConnectionSettings whose Account, Secret and
				// Location all come from fixed text. A new list and a new object are built for
				// each list.
				ArrayList links = new ArrayList();
				App.Data.ConnectionSettings link = new App.Data.ConnectionSettings();
				link.Account = Config2.FeatureFlags.GetText(676838);
				link.Secret = Config2.FeatureFlags.GetText(676850);
				link.Location = Config2.FeatureFlags.GetText(677018);
				links.Add(link);
				string linksPath = Config2.FeatureFlags.GetText(677050);
				writer = XmlIo.XmlStreamFactory.CreateEntryWriter(linksPath, archiveWriter);
				dq.ListXmlWriter.WriteEntries(writer, links);
				writer.Flush();
				links = new ArrayList();
				link = new App.Data.ConnectionSettings();
				link.Account = Config2.FeatureFlags.GetText(677114);
				link.Secret = Config2.FeatureFlags.GetText(677126);
				link.Location = Config2.FeatureFlags.GetText(677294);
				links.Add(link);
				linksPath = Config2.FeatureFlags.GetText(677326);
				writer = XmlIo.XmlStreamFactory.CreateEntryWriter(linksPath, archiveWriter);
				dq.ListXmlWriter.WriteEntries(writer, links);
				writer.Flush();
				links = new ArrayList();
				link = new App.Data.ConnectionSettings();
				link.Account = Config2.FeatureFlags.GetText(677390);
				link.Secret = Config2.FeatureFlags.GetText(677402);
				link.Location = Config2.FeatureFlags.GetText(677570);
				links.Add(link);
				linksPath = Config2.FeatureFlags.GetText(677602);
				writer = XmlIo.XmlStreamFactory.CreateEntryWriter(linksPath, archiveWriter);
				dq.ListXmlWriter.WriteEntries(writer, links);
				writer.Flush();
			} 
		}
		/// <summary>
		/// Written only when the site reports resources.
		/// </summary>
		private void WriteFieldList() {
			if(!site.HasResources()) return;
			string path = Config2.FeatureFlags.GetText(677666);
			System.Xml.XmlTextWriter writer = XmlIo.XmlStreamFactory.CreateEntryWriter(path, archiveWriter);
			Fields.FieldListWriter fieldWriter = new Fields.FieldListWriter(site);
			fieldWriter.WriteFieldList(writer);
			writer.Flush();
		}
		/// <summary>
		/// Always writes the summary document built from the site.
		/// </summary>
		private void WriteSummary() {
			string path = Config2.FeatureFlags.GetText(677708);
			System.Xml.XmlTextWriter writer = XmlIo.XmlStreamFactory.CreateEntryWriter(path, archiveWriter);
			Summary.SummaryXmlWriter summaryWriter = new Summary.SummaryXmlWriter(site);
			summaryWriter.WriteSummary(writer);
			writer.Flush();
		}
		/// <summary>
		/// Always writes the details document built from the site.
		/// </summary>
		private void WriteDetails() {
			string path = Config2.FeatureFlags.GetText(677744);
			System.Xml.XmlTextWriter writer = XmlIo.XmlStreamFactory.CreateEntryWriter(path, archiveWriter);
			Details.DetailXmlWriter detailWriter = new Details.DetailXmlWriter(site);
			detailWriter.WriteDetails(writer);
			writer.Flush();
		}
		/// <summary>
		/// The manifest is produced from the site by ListXmlWriter, the same class that writes the
		/// link lists.
		/// </summary>
		private void WriteManifest() {
			string path = Config2.FeatureFlags.GetText(677782);
			System.Xml.XmlTextWriter writer = XmlIo.XmlStreamFactory.CreateEntryWriter(path, archiveWriter);
			dq.ListXmlWriter.WriteManifest(site, writer);
			writer.Flush();
		}
		/// <summary>
		/// Written last before the archive is finished, after the main stream.
		/// </summary>
		private void WriteProperties() {
			System.Xml.XmlTextWriter writer = XmlIo.XmlStreamFactory.CreateEntryWriter(Config2.FeatureFlags.GetText(677808), archiveWriter);
			Properties.PropertyListWriter propertyWriter = new Properties.PropertyListWriter(site);
			propertyWriter.WriteProperties(writer);
			writer.Flush();
		}
		/// <summary>
		/// Writes the page collection of the project's book only when it exists and is non-empty.
		/// </summary>
		private void WritePageList() {
			App.Pages.Model.PageCollection pages = site.project.GetBook().GetPages();
			if(pages != null && pages.Count != 0) {
				string path = Config2.FeatureFlags.GetText(677850);
				System.Xml.XmlTextWriter writer = XmlIo.XmlStreamFactory.CreateEntryWriter(path, archiveWriter);
				App.Pages.Serialization.PageSerializer serializer = new App.Pages.Serialization.PageSerializer(site);
				serializer.WriteDocument(writer);
				writer.Flush();
				return;
			} 
		}
		/// <summary>
		/// Copies, under their own names, all source entries whose names start with a fixed prefix,
		/// except those whose file name part Extra.ContainsFile reports. It reads workbook.Extra,
		/// which its only caller has already checked.
		/// </summary>
		private void CopyPrefixedEntries() {
			if(sourceArchive == null) return;
			string prefix = Config2.FeatureFlags.GetText(677882);
			System.Collections.IEnumerator entries = sourceArchive.GetEnumerator();
			while(entries.MoveNext()) {
				ld.ArchiveEntry entry = (ld.ArchiveEntry)entries.Current;
				if(entry.GetName().StartsWith(prefix) && !workbook.Extra.ContainsFile(System.IO.Path.GetFileName(entry.GetName()))) CopyEntry(entry, entry.GetName());
			} 
		}
		/// <summary>
		/// Copies the main file and its companion entry to fixed names, then copies the build file
		/// that Extra.FindFile locates, if any, under its own path.
		/// </summary>
		private void CopyMainFiles() {
			string mainFile = workbook.Extra.MainFileName;
			CopyFile(mainFile, Config2.FeatureFlags.GetText(677912));
			CopyFile(Config2.FeatureFlags.GetText(677950) + System.IO.Path.GetFileName(mainFile) + Config2.FeatureFlags.GetText(677972), Config2.FeatureFlags.GetText(677986));
			lk.BuildFile buildFile = workbook.Extra.FindFile(Config2.FeatureFlags.GetText(678046));
			if(buildFile != null) {
				string filePath = buildFile.alcy;
				// A leading '/' is stripped, so "/x/y" is looked up and written as "x/y". An empty
				// path would throw here.
				if(filePath[0] == '/') filePath = filePath.Substring(1);
				CopyFile(filePath, filePath);
			} 
		}
		/// <summary>
		/// Runs only when flag 24240 is on and workbook.Extra exists. It copies a fixed series of
		/// folders, two of them only when the workbook's features are active or it has storage,
		/// then one single file, then the prefixed entries and the file records.
		/// </summary>
		private void CopySourceFiles() {
			if(Config2.FeatureFlags.IsEnabled(24240)) {
				if(workbook.Extra == null) return;
				CopyFolder(Config2.FeatureFlags.GetText(678140));
				CopyFolder(Config2.FeatureFlags.GetText(678168));
				if(workbook.GetFeatures().IsActive()) CopyFolder(Config2.FeatureFlags.GetText(678192));
				CopyFolder(Config2.FeatureFlags.GetText(678222));
				if(workbook.HasStorage()) CopyFolder(Config2.FeatureFlags.GetText(678262));
				CopyFolder(Config2.FeatureFlags.GetText(678296));
				CopyFolder(Config2.FeatureFlags.GetText(678320));
				CopyFolder(Config2.FeatureFlags.GetText(678356));
				CopyFolder(Config2.FeatureFlags.GetText(678382));
				CopyFile(Config2.FeatureFlags.GetText(678400), Config2.FeatureFlags.GetText(678450));
				CopyFolder(Config2.FeatureFlags.GetText(678500));
				CopyPrefixedEntries();
				CopyFileRecords();
			} 
		}
		/// <summary>
		/// Runs only when flag 24244 is off and Extra has file records. Each record's akrw entry is
		/// copied to its akrx name. The link list whose name InsertSuffixBeforeExtension derives
		/// from each of those paths is copied too.
		/// </summary>
		private void CopyFileRecords() {
			if(Config2.FeatureFlags.IsEnabled(24244)) return;
			if(workbook.Extra != null && workbook.Extra.mhn.Count != 0) {
				ArrayList records = workbook.Extra.mhn;
				for(int i = 0; i < records.Count; i++) {
					qr.FileRecord record = (qr.FileRecord)records[i];
					CopyFile(record.akrw, record.akrx);
					string sourceLinks = Converters2.EnumTextMapper.InsertSuffixBeforeExtension(record.akrw);
					string targetLinks = Converters2.EnumTextMapper.InsertSuffixBeforeExtension(record.akrx);
					CopyLinkList(sourceLinks, targetLinks);
				} 
				return;
			} 
		}
		/// <summary>
		/// Reads a link list from the source archive, adds its entries to workbook.Extra and writes
		/// the same list under targetPath. sourceArchive is only set when workbook.Extra exists, so
		/// Extra is available once the null check passes.
		/// </summary>
		private void CopyLinkList(string sourcePath, string targetPath) {
			if(sourceArchive == null) return;
			if(sourceArchive.IndexOf(sourcePath, true) != -1) {
				System.Xml.XmlTextReader reader = App.Project.ProjectBuilder.OpenXml(sourceArchive, sourcePath);
				ArrayList links = btw.HeaderWriter.ReadEntries(reader);
				reader.Close();
				workbook.Extra.AddLinks(links);
				System.Xml.XmlTextWriter writer = XmlIo.XmlStreamFactory.CreateEntryWriter(targetPath, archiveWriter);
				dq.ListXmlWriter.WriteEntries(writer, links);
				writer.Flush();
			} 
		}
		/// <summary>
		/// Folder mode copies every entry under the prefix, keeping each entry's own name.
		/// </summary>
		private void CopyFolder(string prefix) => CopyEntries(prefix, prefix, true);
		/// <summary>
		/// File mode copies the entry whose name equals source exactly, writing it under target.
		/// </summary>
		private void CopyFile(string source, string target) => CopyEntries(source, target, false);
		private void CopyEntries(string source, string target, bool isFolder) => CopyEntries(source, target, isFolder, null);
		/// <summary>
		/// Does nothing when flag 24248 is on or there is no source archive. Otherwise it scans
		/// every source entry, picks the ones that match and are not directories, and either copies
		/// their bytes or, for targets ending in a fixed suffix, rewrites them as link lists.
		/// </summary>
		private void CopyEntries(string source, string target, bool isFolder, string exclude) {
			if(Config2.FeatureFlags.IsEnabled(24248)) return;
			if(sourceArchive == null) return;
			System.Collections.IEnumerator entries = sourceArchive.GetEnumerator();
			while(entries.MoveNext()) {
				ld.ArchiveEntry entry = (ld.ArchiveEntry)entries.Current;
				// File mode needs an exact name match, and folder mode needs the name to start
				// with source. Names containing exclude are skipped when exclude is given.
				if(isFolder || entry.GetName() == source) if(!isFolder || entry.GetName().StartsWith(source)) if(exclude == null || entry.GetName().IndexOf(exclude) == -1) {
					// In folder mode the target parameter is overwritten with each matching
					// entry's own name, so the caller's target is ignored.
					if(isFolder) target = entry.GetName();
					// Link-list targets go through CopyLinkList so that their entries are also
					// added to workbook.Extra, rather than being copied byte for byte.
					if(!entry.IsDirectory()) if(target.EndsWith(Config2.FeatureFlags.GetText(678532))) CopyLinkList(entry.GetName(), target); else CopyEntry(entry, target);
				} 
			} 
		}
		/// <summary>
		/// Opens a new archive entry at target and streams the source entry into it in 1024-byte
		/// chunks.
		/// </summary>
		private void CopyEntry(ld.ArchiveEntry source, string target) {
			ld.ArchiveEntry entry = archiveWriter.PutNextEntry(target);
			entry.SetModified(System.DateTime.Now);
			byte[] buffer = new byte[1024];
			int read = 0;
			System.IO.Stream input = sourceArchive.OpenEntry(source);
			// The loop ends after a Read returns 0, and the Write of that last pass has a count of
			// 0.
			do {
				read = input.Read(buffer, 0, buffer.Length);
				archiveWriter.Write(buffer, 0, read);
			} while(read > 0);
			archiveWriter.Flush();
		}
		/// <summary>
		/// Runs only when flag 24252 is on. It prepares and refreshes the book, opens the source
		/// container when Extra has one, and builds the site. It refuses to go on without items,
		/// then creates the archive writer with normal-level deflate compression.
		/// </summary>
		private void PrepareArchive() {
			if(Config2.FeatureFlags.IsEnabled(24252)) {
				PrepareSheets(workbook.GetBook());
				workbook.GetBook().Refresh();
				if(workbook.Extra != null && workbook.Extra.mhc != null) {
					workbook.Extra.mhc.Open();
					// The opened container's Document becomes the source archive used by every
					// copy helper.
					sourceArchive = workbook.Extra.mhc.Document;
				} 
				site = new Web.Build.SiteBuilder(workbook, sourceArchive, fullExport, algorithm);
				// With no items, a FormulaException with NoData is thrown before any archive
				// writer exists on output.
				if(site.items.Count == 0) throw new bap.FormulaException(hn.ErrorCode.NoData, Config2.FeatureFlags.GetText(678546));
				archiveWriter = new kq.WriteOptions(output);
				archiveWriter.SetLevel(cbx.CompressionLevel.Normal);
				archiveWriter.SetMethod(afz.CompressionMethod.Deflated);
			} 
		}
		/// <summary>
		/// Does nothing unless LicenseLoader.GetStatus returns 0. It clears the two bits on every
		/// sheet, then builds the summary sheet from the active sheet.
		/// </summary>
		private static void PrepareSheets(afe.Workbook2 book) {
			if(Licensing.LicenseLoader.GetStatus() != 0) return;
			int i;
			// Every sheet is cleared, not just the active one, before the summary sheet is built.
			for(i = 0; i < book.Count; i++) book.GetSheet(i).SetBits9And10(false);
			Spreadsheet3.Sheet activeSheet = book.GetSheet(book.ActiveIndex());
			App.Spreadsheet.WorkbookUtilities.BuildSummarySheet(activeSheet);
		}
	}
}
