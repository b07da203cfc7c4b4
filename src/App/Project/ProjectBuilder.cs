/*
 * Loads a project package into a workbook by reading XML parts from the package archive in a fixed
 * order, each through a dedicated reader that writes into a shared header registry or directly
 * onto the workbook. LoadProject drives the order: the manifest and header tables come first so
 * later steps can resolve header ids, then model, report, settings, sheet, table and page parts,
 * then per-book content, and finally passes that bind outlines, models and linked objects once
 * every sheet exists. Most steps check FindEntry for -1 and skip absent parts, and OpenXml is the
 * shared way to open a part as an XmlTextReader. The tableReader field carries a reader from
 * ReadTables into book loading. The static LoadTargetFile reopens a drawing's package to copy a
 * single shape.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

namespace App.Project
{
	/// <summary>
	/// Holds one workbook, a HeaderRegistry built over it and the archive taken from the workbook's
	/// document. Every reader created here gets this same registry, so state stored by an early
	/// step is what later steps read.
	/// </summary>
	internal class ProjectBuilder
	{
		/// <summary>
		/// The workbook being filled; many steps write results onto members reached through it.
		/// </summary>
		private Metadata7.Workbook2 workbook;

		/// <summary>
		/// Created once per builder and passed to each reader, so headers, label, pending
		/// references, items and aliases set by one step are visible to the next.
		/// </summary>
		private App.Protocol.HeaderRegistry registry;

		/// <summary>
		/// Taken from the workbook in the constructor and never replaced, so every part path in the
		/// instance methods is looked up in this one package.
		/// </summary>
		private Settings4.PackageArchive archive;

		/// <summary>
		/// Null until ReadTables finds its part; LoadBooks creates one if it is still null, and
		/// ReadBookXml hands it to each book's document reader as its extension reader.
		/// </summary>
		private Tables2.TableReader tableReader;

		/// <summary>
		/// Runs the bootstrap call first, then captures the target, builds the registry over it and
		/// reads the archive from the workbook's document, which must already be set when this
		/// runs.
		/// </summary>
		internal ProjectBuilder(Metadata7.Workbook2 target)
		{
			Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
			workbook = target;
			registry = new App.Protocol.HeaderRegistry(target);
			archive = target.kdy.mhc.Document;
		}

		/// <summary>
		/// Does nothing unless atbg(12972) is true. The order matters: ReadManifest and the header
		/// reads fill the registry before anything calls FetchHeaders, sheets and tables are read
		/// before LoadBooks needs tableReader and sheet data, and the closing passes run after
		/// DropLoadedParts and link binding so they see the final set of sheets and books.
		/// </summary>
		internal void LoadProject()
		{
			if (Config2.FeatureFlags.atbg(12972))
			{
				ReadManifest();
				VerifyMainPart();
				ReadRootHeaders();
				ReadHeaders();
				ReadModelBindings();
				ReadPendingReferences();
				ReadModelRoot();
				LoadReports();
				ApplyDocumentPatch();
				ReadOuterPart();
				ReadSettings();
				ReadGraphics();
				ReadLayout();
				ReadSheets();
				ReadTables();
				ReadPages();
				LoadPageDocument();
				CollectFileRecords();
				LoadBooks();
				workbook.kdy.DropLoadedParts();
				// External links are bound only after every sheet and book has been loaded, and
				// before outlines and models are processed.
				workbook.Worksheets().GetGuard().BindExternalLinks(workbook.Worksheets().ExternalLinks());
				workbook.Worksheets().GetNamedItems().mpn(true);
				if (workbook.HasPackageParts())
				{
					// The archive reader shares this builder's archive and is created only when
					// HasPackageParts returns true.
					workbook.kem = new bcd.ArchiveReader(archive);
				}
				ApplyOutlines();
				LoadModels();
				BindDocumentModels();
				CleanUpLinkedObjects();
			}
		}

		/// <summary>
		/// Skipped entirely when atbg(12976) is true. For each sheet whose tables have entries in
		/// ajev, it examines every link with a non-empty XML payload whose root element has a given
		/// name, and may remove the link and a matching setting from ajeq depending on attributes
		/// read from that XML. A second loop then drops disabled settings from every sheet that has
		/// tables.
		/// </summary>
		[Markup2.FlagAttribute(true)]
		private void CleanUpLinkedObjects()
		{
			if (Config2.FeatureFlags.atbg(12976))
			{
			}
			else
			{
				for (int i = 0; i < workbook.Worksheets().Count; i++)
				{
					global::Spreadsheet3.Sheet sheet = workbook.Worksheets().GetSheet(i);
					if (sheet.tables != null && sheet.tables.ajev.Count > 0)
					{
						// Iterating from the end keeps the remaining indices valid when vgi(index)
						// takes out the current link.
						for (int index = sheet.EnsureLinks().Count - 1; index >= 0; index--)
						{
							bwf.DrawingObject drawing = sheet.EnsureLinks().GetAt(index);
							if (drawing.ksr != null && drawing.ksr.aokg != null && drawing.ksr.aokg.Length > 0)
							{
								XmlDocument xmlDocument = App.Xml.XmlHelper.LoadXmlFromString(drawing.ksr.aokg);
								XmlElement documentElement = xmlDocument.DocumentElement;
								if (xmlDocument != null && documentElement.LocalName == Config2.FeatureFlags.atbh(256116))
								{
									// text holds the key attribute, flag whether a second
									// attribute equals the expected value, and text2 the decoded
									// name that is later checked against ajev.
									string text = null;
									bool flag = false;
									string text2 = null;
									XmlNodeList elementsByTagName = documentElement.GetElementsByTagName(Config2.FeatureFlags.atbh(256152));
									if (elementsByTagName != null && elementsByTagName.Count > 0)
									{
										XmlElement xmlElement = (XmlElement)elementsByTagName[0];
										text = Converters2.EnumTextMapper.GetAttributeValue(xmlElement, Config2.FeatureFlags.atbh(256174));
										string a = Converters2.EnumTextMapper.GetAttributeValue(xmlElement, Config2.FeatureFlags.atbh(256182));
										if (a == Config2.FeatureFlags.atbh(256198))
										{
											flag = true;
										}
									}
									// A link whose first matching element lacks the key attribute,
									// or that has no such element, is left alone.
									if (text != null)
									{
										if (flag)
										{
											// With the flag set, the link is removed only when a
											// setting with the same key is actually removed from
											// ajeq; an empty ajeq leaves the link in place.
											if (sheet.tables.ajeq.Count != 0)
											{
												XmlNodeList elementsByTagName2 = documentElement.GetElementsByTagName(Config2.FeatureFlags.atbh(256204));
												if (elementsByTagName2 != null && elementsByTagName2.Count > 0)
												{
													XmlElement xmlElement2 = (XmlElement)elementsByTagName2[0];
													text2 = Converters2.EnumTextMapper.GetAttributeValue(xmlElement2, Config2.FeatureFlags.atbh(256234));
													if (text2 != null)
													{
														text2 = Converters2.EnumTextMapper.DecodeName(text2);
													}
												}
												if (text2 != null && sheet.tables.ajev.Contains(text2))
												{
													bool flag2 = false;
													// Only the last setting whose key equals text is
													// removed, because the search runs backwards and
													// breaks on the first match.
													for (int k = sheet.tables.ajeq.Count - 1; k >= 0; k--)
													{
														App.Settings3.NamedSetting setting = (App.Settings3.NamedSetting)sheet.tables.ajeq[k];
														if (setting.key == text)
														{
															sheet.tables.ajeq.RemoveAt(k);
															flag2 = true;
															break;
														}
													}
													if (flag2)
													{
														sheet.EnsureLinks().vgi(index);
													}
												}
											}
										}
										else
										{
											// Without the flag, a different element supplies the
											// name, and the link goes whenever that decoded name
											// is in ajev, with ajeq untouched.
											XmlNodeList elementsByTagName3 = documentElement.GetElementsByTagName(Config2.FeatureFlags.atbh(256246));
											if (elementsByTagName3 != null && elementsByTagName3.Count > 0)
											{
												XmlElement xmlElement3 = (XmlElement)elementsByTagName3[0];
												text2 = Converters2.EnumTextMapper.GetAttributeValue(xmlElement3, Config2.FeatureFlags.atbh(256278));
												if (text2 != null)
												{
													text2 = Converters2.EnumTextMapper.DecodeName(text2);
												}
											}
											if (text2 != null && sheet.tables.ajev.Contains(text2))
											{
												sheet.EnsureLinks().vgi(index);
											}
										}
									}
								}
							}
						}
					}
					// Runs for every sheet with tables, including ones skipped above. l-- makes
					// the loop revisit the index the next item shifted into: with ajeq [off, off,
					// on], both disabled entries are removed at index 0 and the list ends as [on].
					for (int l = 0; sheet.tables != null && l < sheet.tables.ajeq.Count; l++)
					{
						App.Settings3.NamedSetting setting2 = (App.Settings3.NamedSetting)sheet.tables.ajeq[l];
						if (!setting2.enabled)
						{
							sheet.tables.ajeq.RemoveAt(l--);
						}
					}
				}
			}
		}

		/// <summary>
		/// Called by LoadProject after LoadBooks and link binding, and before LoadModels.
		/// </summary>
		private void ApplyOutlines()
		{
			for (int i = 0; i < workbook.Worksheets().Count; i++)
			{
				global::Spreadsheet3.Sheet sheet = workbook.Worksheets().GetSheet(i);
				// UpdateColumnNames is called only on outlines that hold entries.
				if (sheet.EnsureOutline() != null && sheet.EnsureOutline().Count > 0)
				{
					sheet.EnsureOutline().UpdateColumnNames();
				}
			}
		}

		/// <summary>
		/// Skipped when atbg(12980) is true. For each document in each sheet's validation list,
		/// which ReadValidations builds, it looks up the model in the host's pivot caches by ohw,
		/// then pairs items by position: item k gets mcw[k] as its Source. UpdateFormulaAxes runs
		/// only for documents whose model has an mcw list.
		/// </summary>
		private void BindDocumentModels()
		{
			if (Config2.FeatureFlags.atbg(12980))
			{
			}
			else
			{
				for (int i = 0; i < workbook.Worksheets().Count; i++)
				{
					global::Spreadsheet3.Sheet sheet = workbook.Worksheets().GetSheet(i);
					if (sheet.validation != null && sheet.validation.Count > 0)
					{
						for (int j = 0; j < sheet.validation.Count; j++)
						{
							Designer.ProjectDocument document = sheet.validation.GetItem(j);
							// Model is overwritten even when no cache matches, leaving it null and
							// skipping the rest for that document.
							document.Model = registry.Host.Worksheets().GetPivotCaches().FindById(document.ohw);
							if (document.Model != null && document.Model.mcw != null)
							{
								for (int k = 0; k < document.Model.mcw.Count; k++)
								{
									document.Items().GetAt(k).Source = (zj.CellData)document.Model.mcw[k];
								}
								UpdateFormulaAxes(document);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns at once when atbg(12984) is true. For each item with any child flag, it scans
		/// the model's calculated items. Each formula whose first option state has a status code
		/// equal to the item's Index gets ExtendedBits 2, 4 or 8 for a row, column or page axis and
		/// is recompiled from its own sheet index and source text. An item of any other kind leaves
		/// ExtendedBits unchanged but still triggers recompilation.
		/// </summary>
		private void UpdateFormulaAxes(Designer.ProjectDocument document)
		{
			if (Config2.FeatureFlags.atbg(12984))
			{
				return;
			}
			for (int i = 0; i < document.Items().GetCount(); i++)
			{
				global::Sessions.TreeItem item = document.Items().GetAt(i);
				if (item.HasAnyChildFlag() && document.Model.CalculatedItems != null)
				{
					App.Collections4.FormulaList formulas = document.Model.CalculatedItems;
					for (int j = 0; j < formulas.Count; j++)
					{
						App.Formulas.Formula formula = formulas.GetFormula(j);
						// Only the first entry of muu is read, and it must be a ControlState for
						// the cast to succeed.
						App.Control.ControlState state = (App.Control.ControlState)formula.Options.muu[0];
						if (state.GetStatusCode() == item.Index)
						{
							if (item.Kind == Axes2.AxisKind.Row)
							{
								state.ExtendedBits = 2;
							}
							else if (item.Kind == Axes2.AxisKind.Column)
							{
								state.ExtendedBits = 4;
							}
							else if (item.Kind == Axes2.AxisKind.Page)
							{
								state.ExtendedBits = 8;
							}
							formula.Compile(formula.GetSheetIndex(), formula.GetSourceText());
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns at once when atbg(12988) is true. Every non-directory entry is tested by its
		/// name, which must end in neither of two strings, and by the result of StripLastSegment,
		/// which must equal one of four strings or end with a fifth. Each match becomes a
		/// FileRecord appended to mhn in archive order.
		/// </summary>
		private void CollectFileRecords()
		{
			if (Config2.FeatureFlags.atbg(12988))
			{
				return;
			}
			IEnumerator enumerator = archive.GetEnumerator();
			while (enumerator.MoveNext())
			{
				ld.ArchiveEntry entry = (ld.ArchiveEntry)enumerator.Current;
				if (!entry.IsDirectory())
				{
					string text = entry.GetName();
					string text2 = Converters2.EnumTextMapper.StripLastSegment(text);
					if (!text.EndsWith(Config2.FeatureFlags.atbh(256290)) && !text.EndsWith(Config2.FeatureFlags.atbh(256304)) && (text2.Equals(Config2.FeatureFlags.atbh(256316)) || text2.Equals(Config2.FeatureFlags.atbh(256336)) || text2.Equals(Config2.FeatureFlags.atbh(256352)) || text2.Equals(Config2.FeatureFlags.atbh(256366)) || text2.EndsWith(Config2.FeatureFlags.atbh(256390))))
					{
						qr.FileRecord record = new qr.FileRecord();
						record.akrw = text;
						record.akrv = text2;
						// The companion part name comes from InsertSuffixBeforeExtension. The
						// record is added even when no companion exists, and akry is then left
						// unset.
						string text3 = Converters2.EnumTextMapper.InsertSuffixBeforeExtension(text);
						if (archive.FindEntry(text3, true) != -1)
						{
							XmlTextReader xmlTextReader = OpenXml(archive, text3);
							record.akry = btw.HeaderWriter.ReadEntries(xmlTextReader);
							xmlTextReader.Close();
						}
						workbook.kdy.mhn.Add(record);
					}
				}
			}
		}

		/// <summary>
		/// Returns early when the fixed part is missing. Otherwise it reads the part's entry table,
		/// stores the entries of one type in mhm, then passes the table and that same list to
		/// AddEntriesByType with a second type.
		/// </summary>
		private void ReadRootHeaders()
		{
			string text = Config2.FeatureFlags.atbh(256412);
			if (archive.FindEntry(text, true) == -1)
			{
				return;
			}
			XmlTextReader xmlTextReader = OpenXml(archive, text);
			Hashtable hashtable = btw.HeaderWriter.ReadEntryTable(xmlTextReader);
			xmlTextReader.Close();
			workbook.kdy.mhm = btw.HeaderWriter.FindEntriesByType(hashtable, Config2.FeatureFlags.atbh(256438));
			btw.HeaderWriter.AddEntriesByType(hashtable, workbook.kdy.mhm, Config2.FeatureFlags.atbh(256592));
		}

		/// <summary>
		/// Runs before any model part is read. registry.Label, when set, replaces the default path,
		/// and a second fixed path serves as a fallback.
		/// </summary>
		private void VerifyMainPart()
		{
			string text = Config2.FeatureFlags.atbh(256766);
			string text2 = Config2.FeatureFlags.atbh(256800);
			if (registry.Label != null)
			{
				text = registry.Label;
			}
			try
			{
				// FindEntry returns -1 for a missing part. Loading stops only when neither the labelled
				// or default part nor the fallback part exists.
				if (archive.FindEntry(text, true) == -1 && archive.FindEntry(text2, true) == -1)
				{
					throw new Errors2.FormulaException(Codes3.ErrorCode.FileNotFound, Config2.FeatureFlags.atbh(256836));
				}
			}
			catch
			{
				// Every exception raised in the try, including the FileNotFound thrown there, is
				// replaced by a new FileNotFound with this second message, so callers only ever
				// see this one.
				throw new Errors2.FormulaException(Codes3.ErrorCode.FileNotFound, Config2.FeatureFlags.atbh(256906));
			}
		}

		/// <summary>
		/// Opens the labelled or default part, falls back to a second path when OpenXml returns
		/// null, and lets a ModelXmlReader over the registry and archive read the root from
		/// whichever part opened.
		/// </summary>
		private void ReadModelRoot()
		{
			string text = Config2.FeatureFlags.atbh(256976);
			string text2 = Config2.FeatureFlags.atbh(257010);
			if (registry.Label != null)
			{
				text = registry.Label;
			}
			XmlDeserialization.ModelXmlReader modelReader = new XmlDeserialization.ModelXmlReader(registry, archive);
			XmlTextReader xmlTextReader = OpenXml(archive, text);
			if (xmlTextReader == null)
			{
				xmlTextReader = OpenXml(archive, text2);
			}
			modelReader.ReadRoot(xmlTextReader);
			xmlTextReader.Close();
		}

		/// <summary>
		/// Follows the same label-or-default and fallback pattern as ReadModelRoot but calls
		/// ReadBindings. LoadProject runs it before ReadPendingReferences and ReadModelRoot.
		/// </summary>
		private void ReadModelBindings()
		{
			string text = Config2.FeatureFlags.atbh(257046);
			string text2 = Config2.FeatureFlags.atbh(257080);
			if (registry.Label != null)
			{
				text = registry.Label;
			}
			XmlDeserialization.ModelXmlReader modelReader = new XmlDeserialization.ModelXmlReader(registry, archive);
			XmlTextReader xmlTextReader = OpenXml(archive, text);
			if (xmlTextReader == null)
			{
				xmlTextReader = OpenXml(archive, text2);
			}
			modelReader.ReadBindings(xmlTextReader);
			xmlTextReader.Close();
		}

		/// <summary>
		/// Skipped when atbg(12992) is true. Each TableReference in registry.Pending names two
		/// parts: its target behind a prefix, and a companion built from the target's directory, a
		/// separator, its file name and a suffix. The companion's entry table, when present, is
		/// passed with the registry to a WorkbookXmlReader that reads the target part.
		/// </summary>
		private void ReadPendingReferences()
		{
			if (Config2.FeatureFlags.atbg(12992))
			{
			}
			else
			{
				ArrayList pending = registry.Pending;
				if (pending.Count == 0)
				{
					return;
				}
				for (int i = 0; i < pending.Count; i++)
				{
					ModelReferences.TableReference reference = (ModelReferences.TableReference)pending[i];
					if (reference.Target.StartsWith(Config2.FeatureFlags.atbh(257116)))
					{
						// Substring(4) drops exactly the first four characters of Target.
						reference.Target = reference.Target.Substring(4);
					}
					string text = Config2.FeatureFlags.atbh(257128) + reference.Target;
					// Path.GetDirectoryName and Path.GetFileName split Target; for a target
					// "a/b.xml" the companion path is built from the directory "a" and the file
					// name "b.xml".
					string text2 = string.Concat(new string[]
					{
						Config2.FeatureFlags.atbh(257138),
						Path.GetDirectoryName(reference.Target),
						Config2.FeatureFlags.atbh(257148),
						Path.GetFileName(reference.Target),
						Config2.FeatureFlags.atbh(257166)
					});
					// hashtable stays null when the companion is absent, and the WorkbookXmlReader
					// is still created with it.
					Hashtable hashtable = null;
					if (archive.FindEntry(text2, true) != -1)
					{
						XmlTextReader xmlTextReader = OpenXml(archive, text2);
						hashtable = btw.HeaderWriter.ReadEntryTable(xmlTextReader);
						xmlTextReader.Close();
					}
					XmlTextReader xmlTextReader2 = OpenXml(archive, text);
					bbt.WorkbookXmlReader workbookReader = new bbt.WorkbookXmlReader(registry, hashtable);
					workbookReader.ReadDocument(xmlTextReader2);
					xmlTextReader2.Close();
				}
			}
		}

		/// <summary>
		/// The first step of LoadProject. The manifest part is opened without a FindEntry check and
		/// parsed by a ManifestReader over the registry.
		/// </summary>
		private void ReadManifest()
		{
			string text = Config2.FeatureFlags.atbh(257180);
			Manifests.ManifestReader manifestReader = new Manifests.ManifestReader(registry);
			XmlTextReader xmlTextReader = OpenXml(archive, text);
			manifestReader.ParseManifest(xmlTextReader);
			xmlTextReader.Close();
		}

		/// <summary>
		/// Runs only when atbg(12996) is true. The table read here is handed to
		/// registry.AssignHeaders before the later steps call FetchHeaders. One typed entry sets
		/// mhf to a prefix plus its Location, and mhl.mig is added to the registry's extended
		/// headers.
		/// </summary>
		private void ReadHeaders()
		{
			if (Config2.FeatureFlags.atbg(12996))
			{
				string text = Config2.FeatureFlags.atbh(257222);
				string text2 = Config2.FeatureFlags.atbh(257278);
				if (registry.Label != null)
				{
					// With a label, only its last segment is kept: "dir/main.xml" gives
					// "main.xml", and a label without '/' is used whole between the prefix and
					// suffix.
					int num = registry.Label.LastIndexOf('/');
					string text3 = registry.Label;
					if (num != -1)
					{
						text3 = text3.Substring(num + 1);
					}
					text = Config2.FeatureFlags.atbh(257336) + text3 + Config2.FeatureFlags.atbh(257358);
				}
				// A fallback path is tried when the first part cannot be opened.
				XmlTextReader xmlTextReader = OpenXml(archive, text);
				if (xmlTextReader == null)
				{
					xmlTextReader = OpenXml(archive, text2);
				}
				Hashtable hashtable = btw.HeaderWriter.ReadEntryTable(xmlTextReader);
				registry.AssignHeaders(hashtable);
				xmlTextReader.Close();
				App.Data.ConnectionSettings settings = btw.HeaderWriter.FindEntryByType(hashtable, Config2.FeatureFlags.atbh(257372));
				if (settings != null)
				{
					workbook.kdy.mhf = Config2.FeatureFlags.atbh(257506) + settings.Location;
				}
				registry.AddExtendedHeaders(workbook.kdy.mhl.mig);
			}
		}

		/// <summary>
		/// Runs only when atbg(13000) is true. Without the typed header, mhg is set false and
		/// nothing else happens. With it, MainFileName is set to a prefix plus the file name of its
		/// Location whether or not that part exists. mhg becomes true only when the part is found,
		/// parsed as a whole XmlDocument and applied by a DocumentPatcher. If the header exists but
		/// the part does not, mhg keeps its previous value.
		/// </summary>
		private void ApplyDocumentPatch()
		{
			if (Config2.FeatureFlags.atbg(13000))
			{
				App.Data.ConnectionSettings settings = btw.HeaderWriter.FindEntryByType(registry.FetchHeaders(), Config2.FeatureFlags.atbh(257516));
				if (settings == null)
				{
					workbook.kdy.mhg = false;
					return;
				}
				string text = Config2.FeatureFlags.atbh(257666) + Path.GetFileName(settings.Location);
				workbook.kdy.MainFileName = text;
				if (archive.FindEntry(text, true) != -1)
				{
					workbook.kdy.mhg = true;
					ld.ArchiveEntry entry = archive.GetEntry(text);
					Stream stream = archive.OpenEntry(entry);
					XmlDocument xmlDocument = App.Xml.XmlHelper.LoadXmlFromStream(stream);
					stream.Close();
					bam.DocumentPatcher patcher = new bam.DocumentPatcher(registry, text);
					patcher.Apply(xmlDocument);
				}
			}
		}

		/// <summary>
		/// MoveToContent skips the declaration and whitespace, so the complete outer XML of the
		/// root element becomes the workbook's custom XML. An absent part leaves it untouched.
		/// </summary>
		private void ReadOuterPart()
		{
			string text = Config2.FeatureFlags.atbh(257688);
			if (archive.FindEntry(text, true) != -1)
			{
				XmlTextReader xmlTextReader = OpenXml(archive, text);
				xmlTextReader.MoveToContent();
				workbook.SetCustomXml(xmlTextReader.ReadOuterXml());
				xmlTextReader.Close();
			}
		}

		/// <summary>
		/// Optional part; when present, a PageParser over the registry reads it once.
		/// </summary>
		private void ReadPages()
		{
			string text = Config2.FeatureFlags.atbh(257734);
			if (archive.FindEntry(text, true) != -1)
			{
				App.Pages.Parsing.PageParser pageParser = new App.Pages.Parsing.PageParser(registry);
				XmlTextReader xmlTextReader = OpenXml(archive, text);
				pageParser.ReadPage(xmlTextReader);
				xmlTextReader.Close();
			}
		}

		/// <summary>
		/// This step and the graphics and layout steps below share one pattern: nothing is read
		/// when FindEntry returns -1, and otherwise a loader over the registry reads the part once.
		/// </summary>
		private void ReadSettings()
		{
			string text = Config2.FeatureFlags.atbh(257766);
			if (archive.FindEntry(text, true) != -1)
			{
				cmw.SettingsLoader settingsLoader = new cmw.SettingsLoader(registry);
				XmlTextReader xmlTextReader = OpenXml(archive, text);
				settingsLoader.Read(xmlTextReader);
				xmlTextReader.Close();
			}
		}

		private void ReadGraphics()
		{
			string text = Config2.FeatureFlags.atbh(257804);
			if (archive.FindEntry(text, true) != -1)
			{
				bux.GraphicsLoader graphicsLoader = new bux.GraphicsLoader(registry);
				XmlTextReader xmlTextReader = OpenXml(archive, text);
				graphicsLoader.Read(xmlTextReader);
				xmlTextReader.Close();
			}
		}

		private void ReadLayout()
		{
			string text = Config2.FeatureFlags.atbh(257840);
			if (archive.FindEntry(text, true) != -1)
			{
				// Only custom properties are read from this part.
				be.LayoutLoader layoutLoader = new be.LayoutLoader(registry);
				XmlTextReader xmlTextReader = OpenXml(archive, text);
				layoutLoader.ReadCustomProperties(xmlTextReader);
				xmlTextReader.Close();
			}
		}

		/// <summary>
		/// The part is opened twice because an XmlTextReader reads forward only. The first pass
		/// reads workbook content, and the second, with the same SheetReader, reads sheet data, so
		/// state from the first pass is available to the second.
		/// </summary>
		private void ReadSheets()
		{
			string text = Config2.FeatureFlags.atbh(257882);
			if (archive.FindEntry(text, true) != -1)
			{
				App.Spreadsheet.Xml.SheetReader sheetReader = new App.Spreadsheet.Xml.SheetReader(registry);
				XmlTextReader xmlTextReader = OpenXml(archive, text);
				sheetReader.ReadWorkbook(xmlTextReader);
				xmlTextReader.Close();
				xmlTextReader = OpenXml(archive, text);
				sheetReader.ReadSheetData(xmlTextReader);
				xmlTextReader.Close();
			}
		}

		/// <summary>
		/// The reader is kept in the tableReader field, so LoadBooks and ReadBookXml reuse this
		/// instance instead of creating another.
		/// </summary>
		private void ReadTables()
		{
			string text = Config2.FeatureFlags.atbh(257912);
			if (archive.FindEntry(text, true) != -1)
			{
				tableReader = new Tables2.TableReader(registry);
				XmlTextReader xmlTextReader = OpenXml(archive, text);
				tableReader.ReadTable(xmlTextReader);
				xmlTextReader.Close();
			}
		}

		/// <summary>
		/// Returns at once when atbg(13004) is true. It makes two passes over the registry's
		/// entries, treating each value as a Book and skipping books with a null or empty mxc. The
		/// first pass sends books whose header Location contains one string to LoadTemplateBook, so
		/// all of those load before any book in the second pass. The second pass sends books
		/// matching another string to LoadBookContent, or, when AllowInvalidNames is set, books
		/// matching a third string to LoadDocumentBook.
		/// </summary>
		private void LoadBooks()
		{
			if (Config2.FeatureFlags.atbg(13004))
			{
				return;
			}
			if (tableReader == null)
			{
				tableReader = new Tables2.TableReader(registry);
			}
			Hashtable headers = registry.FetchHeaders();
			IEnumerator enumerator = registry.ListEntries().Values.GetEnumerator();
			while (enumerator.MoveNext())
			{
				apc.Book book = (apc.Book)enumerator.Current;
				if (book.mxc != null && book.mxc != "")
				{
					// mxc is the key into the header table, and only the last segment of Location
					// is passed on as the file name.
					App.Data.ConnectionSettings settings = (App.Data.ConnectionSettings)headers[book.mxc];
					string fileName = Path.GetFileName(settings.Location);
					if (settings.Location.IndexOf(Config2.FeatureFlags.atbh(257956)) != -1)
					{
						LoadTemplateBook(book, fileName);
					}
				}
			}
			enumerator = registry.ListEntries().Values.GetEnumerator();
			while (enumerator.MoveNext())
			{
				apc.Book book2 = (apc.Book)enumerator.Current;
				if (book2.mxc != null && book2.mxc != "")
				{
					App.Data.ConnectionSettings settings2 = (App.Data.ConnectionSettings)headers[book2.mxc];
					string fileName2 = Path.GetFileName(settings2.Location);
					if (settings2.Location.IndexOf(Config2.FeatureFlags.atbh(257982)) != -1)
					{
						LoadBookContent(book2, fileName2);
					}
					else if (settings2.Location.IndexOf(Config2.FeatureFlags.atbh(258008)) != -1 && Converters2.EnumTextMapper.AllowInvalidNames)
					{
						LoadDocumentBook(book2, fileName2);
					}
				}
			}
		}

		/// <summary>
		/// The book's own header table is read first because LoadBookPages and LoadBookTemplates
		/// both search book.mxe.
		/// </summary>
		private void LoadTemplateBook(apc.Book book, string fileName)
		{
			ReadBookHeaders(book, agc.ChunkKind.Template, fileName);
			LoadBookPages(book);
			LoadBookTemplates(book);
		}

		/// <summary>
		/// Runs only when atbg(13008) is true. For each typed entry in book.mxe, the file name of
		/// its Location under a fixed prefix is loaded, if present, as a whole XmlDocument and
		/// handed to a PageStorageLoader built for that book and path.
		/// </summary>
		private void LoadBookPages(apc.Book book)
		{
			if (Config2.FeatureFlags.atbg(13008))
			{
				ArrayList arrayList = btw.HeaderWriter.FindEntriesByType(book.mxe, Config2.FeatureFlags.atbh(258036));
				for (int i = 0; i < arrayList.Count; i++)
				{
					App.Data.ConnectionSettings settings = (App.Data.ConnectionSettings)arrayList[i];
					string path = Config2.FeatureFlags.atbh(258196) + Path.GetFileName(settings.Location);
					if (archive.FindEntry(path, true) != -1)
					{
						ld.ArchiveEntry entry = archive.GetEntry(path);
						Stream stream = archive.OpenEntry(entry);
						XmlDocument xmlDocument = App.Xml.XmlHelper.LoadXmlFromStream(stream);
						stream.Close();
						App.Pages.Storage.PageStorageLoader storageLoader = new App.Pages.Storage.PageStorageLoader(book, path);
						storageLoader.SetDocument(xmlDocument);
					}
				}
			}
		}

		/// <summary>
		/// Runs only when atbg(13012) is true. Validations, text runs, book XML, shapes and sheet
		/// XML are read in that order, with workbook.kjb() called between them. Markup entries, the
		/// single image and notes follow only when the book has mxg, mxi or mxl set, while
		/// LoadBookImages always runs and checks its own fields.
		/// </summary>
		private void LoadBookContent(apc.Book book, string fileName)
		{
			if (Config2.FeatureFlags.atbg(13012))
			{
				workbook.kjb();
				ReadValidations(book);
				workbook.kjb();
				ReadTextRuns(book);
				workbook.kjb();
				ReadBookXml(book, fileName);
				workbook.kjb();
				ImportShapes(book);
				workbook.kjb();
				ImportSheetXml(book);
				if (book.mxg != null)
				{
					LoadMarkupEntries(book);
				}
				if (book.mxi != null)
				{
					LoadBookImage(book);
				}
				LoadBookImages(book);
				if (book.mxl != null)
				{
					LoadBookNotes(book);
				}
			}
		}

		/// <summary>
		/// Returns at once when atbg(13016) is true. The relationship named by mxj, if it resolves,
		/// is read as raw bytes and kept as preserved data on the active rows. Every entry in mxk
		/// is read as bytes into ajfa keyed by its Account, except the one whose Account equals
		/// mxj, whose bytes were already stored as preserved data.
		/// </summary>
		private void LoadBookImages(apc.Book book)
		{
			if (Config2.FeatureFlags.atbg(13016))
			{
				return;
			}
			if (book.mxj != null)
			{
				string text = book.GetRelationshipTarget(book.mxj);
				if (text != null)
				{
					string text2 = Converters2.EnumTextMapper.NormalizeRoutePath(text);
					ld.ArchiveEntry entry = archive.GetEntry(text2);
					Stream stream = archive.OpenEntry(entry);
					byte[] array = aqh.StreamHelper.ReadAllBytes(stream, false);
					book.mxd.ActiveRows().SetPreservedData(array);
				}
			}
			if (book.mxk.Count != 0)
			{
				for (int i = 0; i < book.mxk.Count; i++)
				{
					App.Data.ConnectionSettings settings = (App.Data.ConnectionSettings)book.mxk[i];
					if (!(settings.Account == book.mxj))
					{
						string text3 = Converters2.EnumTextMapper.NormalizeRoutePath(settings.Location);
						ld.ArchiveEntry entry2 = archive.GetEntry(text3);
						Stream stream2 = archive.OpenEntry(entry2);
						byte[] value = aqh.StreamHelper.ReadAllBytes(stream2, false);
						book.mxd.tables.ajfa.Add(settings.Account, value);
					}
				}
			}
		}

		/// <summary>
		/// Returns at once when atbg(13020) is true. For each typed entry in book.mxe, the named
		/// part is opened without a FindEntry check and read by a new TemplateLoader. A companion
		/// part named from the same file name between a prefix and suffix, when found, supplies the
		/// loader table's vzl entry table.
		/// </summary>
		private void LoadBookTemplates(apc.Book book)
		{
			if (Config2.FeatureFlags.atbg(13020))
			{
				return;
			}
			ArrayList arrayList = btw.HeaderWriter.FindEntriesByType(book.mxe, Config2.FeatureFlags.atbh(258230));
			for (int i = 0; i < arrayList.Count; i++)
			{
				App.Data.ConnectionSettings settings = (App.Data.ConnectionSettings)arrayList[i];
				string path = Config2.FeatureFlags.atbh(258380) + Path.GetFileName(settings.Location);
				XmlTextReader xmlTextReader = OpenXml(archive, path);
				ckb.TemplateLoader templateLoader = new ckb.TemplateLoader(book);
				templateLoader.Read(xmlTextReader);
				xmlTextReader.Close();
				string text = Config2.FeatureFlags.atbh(258404) + Path.GetFileName(settings.Location) + Config2.FeatureFlags.atbh(258440);
				if (archive.FindEntry(text, false) != -1)
				{
					xmlTextReader = OpenXml(archive, text);
					templateLoader.GetTable().vzl = btw.HeaderWriter.ReadEntryTable(xmlTextReader);
					xmlTextReader.Close();
				}
			}
		}

		/// <summary>
		/// Returns at once when atbg(13024) is true. Each pair in mxl maps a key to a relationship
		/// id. Ids that resolve are read whole, decoded as UTF-16 little-endian text
		/// (Encoding.Unicode) and added to the book's notes under the key, and unresolved ids are
		/// skipped.
		/// </summary>
		private void LoadBookNotes(apc.Book book)
		{
			if (Config2.FeatureFlags.atbg(13024))
			{
				return;
			}
			IDictionaryEnumerator dictionaryEnumerator = book.mxl.GetEnumerator();
			while (dictionaryEnumerator.MoveNext())
			{
				string text = (string)dictionaryEnumerator.Key;
				string text2 = (string)dictionaryEnumerator.Value;
				string text3 = book.GetRelationshipTarget(text2);
				if (text3 != null)
				{
					text3 = Converters2.EnumTextMapper.NormalizeRoutePath(text3);
					ld.ArchiveEntry entry = archive.GetEntry(text3);
					Stream stream = archive.OpenEntry(entry);
					// The buffer is sized from the entry's length; if the stream ends early,
					// ReadFully stops and the unread tail stays zero bytes.
					byte[] array = new byte[entry.GetLength()];
					ReadFully(stream, array);
					string value = Encoding.Unicode.GetString(array);
					book.mxd.EnsureNotes().Add(text, value);
				}
			}
		}

		/// <summary>
		/// Called only when mxi is set. The resolved part's bytes become the book's image, and the
		/// part's file name is appended to mhk, the list LoadMarkupEntries also appends to.
		/// </summary>
		private void LoadBookImage(apc.Book book)
		{
			string text = Converters2.EnumTextMapper.NormalizeRoutePath(book.GetRelationshipTarget(book.mxi));
			ld.ArchiveEntry entry = archive.GetEntry(text);
			Stream stream = archive.OpenEntry(entry);
			byte[] array = new byte[entry.GetLength()];
			ReadFully(stream, array);
			book.mxd.SetImageBytes(array);
			workbook.kdy.mhk.Add(Path.GetFileName(text));
		}

		/// <summary>
		/// Returns at once when atbg(13028) is true. Config entries are read from the part named by
		/// mxg, and each entry's source is resolved through a companion header table named from
		/// that part's file name. A null entry list or a missing companion ends quietly, while an
		/// empty companion table or a source absent from it throws MissingReference.
		/// </summary>
		private void LoadMarkupEntries(apc.Book book)
		{
			if (Config2.FeatureFlags.atbg(13028))
			{
				return;
			}
			string text = book.GetRelationshipTarget(book.mxg);
			if (text != null)
			{
				text = Converters2.EnumTextMapper.NormalizeRoutePath(text);
				XmlTextReader xmlTextReader = OpenXml(archive, text);
				App.Markup.Reader.MarkupReader markupReader = new App.Markup.Reader.MarkupReader();
				ArrayList arrayList = markupReader.ReadEntries(xmlTextReader);
				xmlTextReader.Close();
				string headerPath = Config2.FeatureFlags.atbh(258454) + Path.GetFileName(text) + Config2.FeatureFlags.atbh(258494);
				if (arrayList != null)
				{
					if (archive.FindEntry(headerPath, true) != -1)
					{
						xmlTextReader = OpenXml(archive, headerPath);
						Hashtable hashtable = btw.HeaderWriter.ReadEntryTable(xmlTextReader);
						xmlTextReader.Close();
						if (hashtable != null && hashtable.Count != 0)
						{
							for (int i = 0; i < arrayList.Count; i++)
							{
								App.Markup.Model.ConfigEntry entry = (App.Markup.Model.ConfigEntry)arrayList[i];
								// Entries without a source are skipped without error.
								if (entry.source != null)
								{
									if (!hashtable.ContainsKey(entry.source))
									{
										throw new Errors2.FormulaException(Codes3.ErrorCode.MissingReference, headerPath + Config2.FeatureFlags.atbh(258508) + entry.source);
									}
									App.Data.ConnectionSettings settings = (App.Data.ConnectionSettings)hashtable[entry.source];
									string text2 = Converters2.EnumTextMapper.NormalizeRoutePath(settings.Location);
									ld.ArchiveEntry archiveEntry = archive.GetEntry(text2);
									Stream stream = archive.OpenEntry(archiveEntry);
									byte[] array = new byte[archiveEntry.GetLength()];
									ReadFully(stream, array);
									// Each resolved source is read as bytes into a new picture on
									// the active rows, then the entry's settings are applied to it
									// at the worksheets' DPI.
									global::Imaging.PictureElement picture = book.mxd.ActiveRows().CreatePictureObject(entry.GetName(), array);
									entry.ApplyTo(picture, workbook.Worksheets().GetDpi());
									workbook.kdy.mhk.Add(Path.GetFileName(text2));
								}
							}
							return;
						}
						throw new Errors2.FormulaException(Codes3.ErrorCode.MissingReference, headerPath + Config2.FeatureFlags.atbh(258562));
					}
					return;
				}
			}
		}

		/// <summary>
		/// Reached only when AllowInvalidNames is set. Unlike LoadBookContent, it reads
		/// document-kind headers itself, reads a project document instead of validations, text runs
		/// and book XML, and loads images only when mxj is set.
		/// </summary>
		private void LoadDocumentBook(apc.Book book, string fileName)
		{
			ReadBookHeaders(book, agc.ChunkKind.Document, fileName);
			workbook.kjb();
			ReadProjectDocument(book, fileName);
			workbook.kjb();
			ImportShapes(book);
			workbook.kjb();
			ImportSheetXml(book);
			if (book.mxi != null)
			{
				LoadBookImage(book);
			}
			if (book.mxj != null)
			{
				LoadBookImages(book);
			}
		}

		/// <summary>
		/// The document reader gets tableReader, which LoadBooks has already made non-null, and the
		/// part path is stored in ajeh after reading.
		/// </summary>
		private void ReadBookXml(apc.Book book, string fileName)
		{
			string text = Config2.FeatureFlags.atbh(258620) + fileName;
			ProjectXmlLoader.XmlDocumentReader documentReader = new ProjectXmlLoader.XmlDocumentReader(registry, book);
			XmlTextReader xmlTextReader = OpenXml(archive, text);
			documentReader.ExtensionReader = tableReader;
			documentReader.ReadChildElements(xmlTextReader);
			xmlTextReader.Close();
			book.mxd.tables.ajeh = text;
		}

		/// <summary>
		/// Returns at once when atbg(13032) is true. The kind picks the prefix and suffix around
		/// fileName, and any kind other than Template or Document throws UnsupportedFormat before
		/// the archive is touched. When the part exists, its table replaces book.mxe and
		/// AddOtherRelationships is called with ajer. When it is absent, mxe keeps its previous
		/// value.
		/// </summary>
		private void ReadBookHeaders(apc.Book book, agc.ChunkKind kind, string fileName)
		{
			if (Config2.FeatureFlags.atbg(13032))
			{
				return;
			}
			string text = null;
			if (kind == agc.ChunkKind.Template)
			{
				text = Config2.FeatureFlags.atbh(258652) + fileName + Config2.FeatureFlags.atbh(258696);
			}
			else if (kind == agc.ChunkKind.Document)
			{
				text = Config2.FeatureFlags.atbh(258710) + fileName + Config2.FeatureFlags.atbh(258756);
			}
			else
			{
				throw new Errors2.FormulaException(Codes3.ErrorCode.UnsupportedFormat, Config2.FeatureFlags.atbh(258770));
			}
			if (archive.FindEntry(text, true) == -1)
			{
				return;
			}
			XmlTextReader xmlTextReader = OpenXml(archive, text);
			book.mxe = btw.HeaderWriter.ReadEntryTable(xmlTextReader);
			xmlTextReader.Close();
			book.AddOtherRelationships(book.mxd.tables.ajer);
		}

		/// <summary>
		/// Uses the same lookup as ApplyDocumentPatch with a different header type and prefix, but
		/// has no feature check and sets no state flag; a missing header or part simply skips the
		/// load.
		/// </summary>
		private void LoadPageDocument()
		{
			App.Data.ConnectionSettings settings = btw.HeaderWriter.FindEntryByType(registry.FetchHeaders(), Config2.FeatureFlags.atbh(258862));
			if (settings == null)
			{
				return;
			}
			string text = Config2.FeatureFlags.atbh(259024) + Path.GetFileName(settings.Location);
			if (archive.FindEntry(text, true) != -1)
			{
				ld.ArchiveEntry entry = archive.GetEntry(text);
				Stream stream = archive.OpenEntry(entry);
				XmlDocument xmlDocument = App.Xml.XmlHelper.LoadXmlFromStream(stream);
				stream.Close();
				App.Pages.Loading.PageDocumentLoader documentLoader = new App.Pages.Loading.PageDocumentLoader(registry, text);
				documentLoader.SetDocument(xmlDocument);
			}
		}

		/// <summary>
		/// Returns at once when atbg(13036) is true. The fallback runs only when ReadReports
		/// returns false. Typed header entries are appended to mhl.mig, and archive entries whose
		/// StripLastSegment result equals one string, and whose name ends in neither of two others,
		/// become FileRecords in mhn, built the same way as in CollectFileRecords.
		/// </summary>
		private void LoadReports()
		{
			if (Config2.FeatureFlags.atbg(13036))
			{
				return;
			}
			if (!ReadReports())
			{
				Hashtable headers = registry.FetchHeaders();
				ArrayList list = btw.HeaderWriter.FindEntriesByType(headers, Config2.FeatureFlags.atbh(259034));
				if (list.Count != 0)
				{
					workbook.kdy.mhl.mig.AddRange(list);
				}
				IEnumerator enumerator = archive.GetEnumerator();
				while (enumerator.MoveNext())
				{
					ld.ArchiveEntry entry = (ld.ArchiveEntry)enumerator.Current;
					if (!entry.IsDirectory())
					{
						string text = entry.GetName();
						string text2 = Converters2.EnumTextMapper.StripLastSegment(text);
						if (!text.EndsWith(Config2.FeatureFlags.atbh(259192)) && !text.EndsWith(Config2.FeatureFlags.atbh(259206)) && text2.Equals(Config2.FeatureFlags.atbh(259218)))
						{
							qr.FileRecord record = new qr.FileRecord();
							record.akrw = text;
							record.akrv = text2;
							string text3 = Converters2.EnumTextMapper.InsertSuffixBeforeExtension(text);
							if (archive.FindEntry(text3, true) != -1)
							{
								XmlTextReader xmlTextReader = OpenXml(archive, text3);
								record.akry = btw.HeaderWriter.ReadEntries(xmlTextReader);
								xmlTextReader.Close();
							}
							workbook.kdy.mhn.Add(record);
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns false when atbg(13040) is true or no entry of the type exists. Each typed entry
		/// whose part exists is read by a ReportReader and, when that returns false, reopened and
		/// read by a PageReader. flag holds only the outcome for the last existing part, so a
		/// success followed by a failure yields false, and having no existing part yields false.
		/// </summary>
		private bool ReadReports()
		{
			if (Config2.FeatureFlags.atbg(13040))
			{
				return false;
			}
			bool flag = false;
			Hashtable headers = registry.FetchHeaders();
			ArrayList arrayList = btw.HeaderWriter.FindEntriesByType(headers, Config2.FeatureFlags.atbh(259240));
			if (arrayList.Count == 0)
			{
				return false;
			}
			XmlTextReader xmlTextReader = null;
			new qr.FileRecord();
			new XmlImport.ReportReader(registry);
			int i = 0;
			while (i < arrayList.Count)
			{
				App.Data.ConnectionSettings settings = (App.Data.ConnectionSettings)arrayList[i];
				string text = Config2.FeatureFlags.atbh(259398) + Path.GetFileName(settings.Location);
				if (archive.FindEntry(text, true) != -1)
				{
					xmlTextReader = OpenXml(archive, text);
					XmlImport.ReportReader reportReader = new XmlImport.ReportReader(registry);
					// The ReportReader receives the total entry count, not the index of this
					// entry.
					flag = reportReader.ReadElement(xmlTextReader, arrayList.Count);
					xmlTextReader.Close();
					if (!flag)
					{
						xmlTextReader = OpenXml(archive, text);
						App.Pages.Reading.PageReader pageReader = new App.Pages.Reading.PageReader(registry);
						flag = pageReader.ReadDocument(xmlTextReader);
						xmlTextReader.Close();
					}
				}
				i++;
			}
			return flag;
		}

		/// <summary>
		/// Runs only when atbg(13044) is true. Each SourceToken in registry.Items must have its
		/// Suffix as a header key, or MissingReference is thrown and the remaining tokens are not
		/// loaded. For each token, aliases for the file are read first, the node part is read,
		/// those aliases become the node's FormatIndexMap, and then the referenced file is loaded.
		/// </summary>
		private void LoadModels()
		{
			if (Config2.FeatureFlags.atbg(13044))
			{
				Hashtable headers = registry.FetchHeaders();
				ArrayList items = registry.Items;
				int i = 0;
				while (i < items.Count)
				{
					App.Parsing.SourceToken token = (App.Parsing.SourceToken)items[i];
					if (headers.ContainsKey(token.Suffix))
					{
						App.Data.ConnectionSettings settings = (App.Data.ConnectionSettings)headers[token.Suffix];
						string text = Path.GetFileName(settings.Location);
						global::Project.Loading.ModelReader modelReader = new global::Project.Loading.ModelReader(registry, settings.Location, token.Text, archive, text);
						Hashtable hashtable = ReadAliases(text);
						string path = Config2.FeatureFlags.atbh(259422) + text;
						XmlTextReader xmlTextReader = OpenXml(archive, path);
						modelReader.ReadNode(xmlTextReader);
						modelReader.CurrentNode().FormatIndexMap = hashtable;
						modelReader.LoadReferencedFile();
						i++;
						continue;
					}
					throw new Errors2.FormulaException(Codes3.ErrorCode.MissingReference, Config2.FeatureFlags.atbh(259454) + token.Suffix + Config2.FeatureFlags.atbh(259488));
				}
			}
		}

		/// <summary>
		/// Replaces the registry's aliases only when this file's alias part exists, but always
		/// returns registry.GetAliases(), so a file without its own part gets whatever the registry
		/// currently holds, which may come from an earlier call.
		/// </summary>
		private Hashtable ReadAliases(string fileName)
		{
			string text = Config2.FeatureFlags.atbh(259556) + fileName + Config2.FeatureFlags.atbh(259600);
			if (archive.FindEntry(text, true) != -1)
			{
				XmlTextReader xmlTextReader = OpenXml(archive, text);
				Hashtable hashtable = btw.HeaderWriter.ReadEntryTable(xmlTextReader);
				registry.SetAliases(hashtable);
				xmlTextReader.Close();
			}
			return registry.GetAliases();
		}

		/// <summary>
		/// Runs only when atbg(13048) is true and book.mxe has entries. A fresh ChangeList then
		/// replaces book.mxd.validation even if no typed entry follows, and BindDocumentModels
		/// later reads that list. Each part that opens is read by a DocumentXmlReader given the
		/// header's full Location, and parts for which OpenXml returns null are skipped.
		/// </summary>
		private void ReadValidations(apc.Book book)
		{
			if (Config2.FeatureFlags.atbg(13048))
			{
				if (book.mxe != null && book.mxe.Count != 0)
				{
					book.mxd.validation = new agg.ChangeList(book.mxd);
					ArrayList arrayList = btw.HeaderWriter.FindEntriesByType(book.mxe, Config2.FeatureFlags.atbh(259614));
					for (int i = 0; i < arrayList.Count; i++)
					{
						App.Data.ConnectionSettings settings = (App.Data.ConnectionSettings)arrayList[i];
						string path = Config2.FeatureFlags.atbh(259774) + Path.GetFileName(settings.Location);
						XmlTextReader xmlTextReader = OpenXml(archive, path);
						if (xmlTextReader != null)
						{
							App.Xml.DocumentReader.DocumentXmlReader documentReader = new App.Xml.DocumentReader.DocumentXmlReader(registry, book, settings.Location);
							documentReader.ReadRoot(xmlTextReader);
							xmlTextReader.Close();
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns at once when atbg(13052) is true or mxf does not resolve. The companion table is
		/// named from the raw target's file name before the target is normalized. The importer's
		/// collected resources go into ajex, and the normalized path is marked processed.
		/// </summary>
		private void ImportSheetXml(apc.Book book)
		{
			if (Config2.FeatureFlags.atbg(13052))
			{
				return;
			}
			string text = book.GetRelationshipTarget(book.mxf);
			if (text == null)
			{
				return;
			}
			XmlTextReader xmlTextReader = null;
			string text2 = Config2.FeatureFlags.atbh(259808) + Path.GetFileName(text) + Config2.FeatureFlags.atbh(259848);
			text = Converters2.EnumTextMapper.NormalizeRoutePath(text);
			Hashtable hashtable = null;
			if (archive.FindEntry(text2, true) != -1)
			{
				xmlTextReader = OpenXml(archive, text2);
				hashtable = btw.HeaderWriter.ReadEntryTable(xmlTextReader);
				xmlTextReader.Close();
			}
			global::Spreadsheet.Import.SheetXmlImporter importer = new global::Spreadsheet.Import.SheetXmlImporter(book, hashtable, archive, text);
			importer.ImportRootElements();
			book.mxd.tables.ajex = importer.GetCollectedResources();
			workbook.kdy.MarkProcessed(text);
		}

		/// <summary>
		/// Nothing is read when the book has no comments path; the path is opened as returned,
		/// without the normalization applied to relationship targets.
		/// </summary>
		private void ReadTextRuns(apc.Book book)
		{
			string text = book.GetCommentsPath();
			if (text != null)
			{
				XmlTextReader xmlTextReader = OpenXml(archive, text);
				XmlTextRunReaders.TextRunXmlReader textRunReader = new XmlTextRunReaders.TextRunXmlReader(registry, book);
				textRunReader.ReadContent(xmlTextReader);
				xmlTextReader.Close();
			}
		}

		/// <summary>
		/// Mirrors ReadBookXml for document books and also stores the part path in ajeh, but it
		/// uses a ProjectDocumentReader and attaches no table reader.
		/// </summary>
		private void ReadProjectDocument(apc.Book book, string fileName)
		{
			string text = Config2.FeatureFlags.atbh(259862) + fileName;
			ProjectXmlReaders.ProjectDocumentReader documentReader = new ProjectXmlReaders.ProjectDocumentReader(registry, book);
			XmlTextReader xmlTextReader = OpenXml(archive, text);
			documentReader.ReadDocument(xmlTextReader);
			xmlTextReader.Close();
			book.mxd.tables.ajeh = text;
		}

		/// <summary>
		/// Runs only when atbg(13056) is true and mxh resolves. It builds the optional companion
		/// table as ImportSheetXml does and loads the drawing part with whitespace preserved. After
		/// the root elements are imported, any referenced resources are set on the book's links,
		/// and the normalized path is marked processed.
		/// </summary>
		private void ImportShapes(apc.Book book)
		{
			if (Config2.FeatureFlags.atbg(13056))
			{
				string text = book.GetRelationshipTarget(book.mxh);
				if (text == null)
				{
					return;
				}
				XmlTextReader xmlTextReader = null;
				string text2 = Config2.FeatureFlags.atbh(259896) + Path.GetFileName(text) + Config2.FeatureFlags.atbh(259936);
				text = Converters2.EnumTextMapper.NormalizeRoutePath(text);
				Hashtable hashtable = null;
				if (archive.FindEntry(text2, false) != -1)
				{
					xmlTextReader = OpenXml(archive, text2);
					hashtable = btw.HeaderWriter.ReadEntryTable(xmlTextReader);
					xmlTextReader.Close();
				}
				ld.ArchiveEntry entry = archive.GetEntry(text);
				Stream stream = archive.OpenEntry(entry);
				XmlDocument xmlDocument = App.Xml.XmlHelper.LoadXmlPreserveWhitespace(stream);
				stream.Close();
				DrawingImport.ShapeImporter importer = new DrawingImport.ShapeImporter(book, xmlDocument, hashtable, archive);
				importer.ImportRootElements();
				if (importer.GetReferencedResources().Count > 0)
				{
					book.mxd.LinksOrNull().SetResources(importer.GetReferencedResources());
				}
				workbook.kdy.MarkProcessed(text);
			}
		}

		/// <summary>
		/// Static, so it works from the drawing alone. It returns null when atbg(13060) is true or
		/// the owning workbook lacks kdy or mhc. Otherwise it treats the drawing's TypeName as a
		/// part path, loads that part and its optional companion table, and copies the shape onto a
		/// page with a ShapeImporter over a new Book and HeaderRegistry for the drawing's sheet.
		/// </summary>
		internal static bwf.DrawingObject LoadTargetFile(bwf.DrawingObject drawing)
		{
			if (Config2.FeatureFlags.atbg(13060))
			{
				return null;
			}
			Settings4.PackageArchive package = null;
			Metadata7.Workbook2 owner = drawing.GetWorkbook().GetWorkbook();
			if (owner.kdy == null || owner.kdy.mhc == null)
			{
				return null;
			}
			// Open is called before Document is read, because the package is taken from that
			// document.
			owner.kdy.mhc.Open();
			package = owner.kdy.mhc.Document;
			string text = drawing.TypeName;
			XmlTextReader xmlTextReader = null;
			string text2 = Config2.FeatureFlags.atbh(259950) + Path.GetFileName(text) + Config2.FeatureFlags.atbh(259990);
			text = Converters2.EnumTextMapper.NormalizeRoutePath(text);
			Hashtable hashtable = null;
			if (package.FindEntry(text2, false) != -1)
			{
				xmlTextReader = OpenXml(package, text2);
				hashtable = btw.HeaderWriter.ReadEntryTable(xmlTextReader);
				xmlTextReader.Close();
			}
			ld.ArchiveEntry entry = package.GetEntry(text);
			Stream stream = package.OpenEntry(entry);
			XmlDocument xmlDocument = App.Xml.XmlHelper.LoadXmlPreserveWhitespace(stream);
			stream.Close();
			global::Spreadsheet3.Sheet sheet = drawing.GetSheet();
			App.Protocol.HeaderRegistry headerRegistry = new App.Protocol.HeaderRegistry(owner);
			apc.Book book = new apc.Book(headerRegistry, sheet);
			DrawingImport.ShapeImporter importer = new DrawingImport.ShapeImporter(book, xmlDocument, hashtable, package);
			gl.ItemList itemList = new gl.ItemList(sheet.Book(), sheet, new bgk.BlockOwner(sheet.Book(), ann.ContextKind.None), sheet, -1);
			// The ItemList built over the drawing's sheet serves as the importer's shape factory
			// for the copy.
			importer.shapeFactory = itemList;
			return importer.CopyShapeToPage(drawing);
		}

		/// <summary>
		/// Shared by every step above and by LoadTargetFile; the callers that try a second path
		/// treat a null result as a part that could not be opened.
		/// </summary>
		internal static XmlTextReader OpenXml(Settings4.PackageArchive package, string path)
		{
			return XmlTools.XmlHelper.OpenReader(package, path);
		}

		/// <summary>
		/// Loops because Stream.Read may return fewer bytes than requested. It stops at the end of
		/// the buffer or when Read returns 0, so a shorter stream leaves the rest of the buffer
		/// unfilled without error. For example, a 10-byte buffer filled by reads of 6 and then 4
		/// bytes ends at offset 10 after two calls.
		/// </summary>
		private static void ReadFully(Stream stream, byte[] buffer)
		{
			int offset = 0;
			while (offset < buffer.Length)
			{
				int read = stream.Read(buffer, offset, buffer.Length - offset);
				if (read <= 0)
				{
					break;
				}
				offset += read;
			}
		}
	}
}
