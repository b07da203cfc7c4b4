/*
 * Prepares a workbook for export and gathers everything later writers need. The constructors set
 * shared state, and Initialize then runs a fixed sequence of steps. That sequence numbers sheets,
 * images, pivot caches and parameter sets, and registers named placeholders whose generated ids
 * ("c1", "c2", ...) point at out.html anchors. It also fills buildFiles with named files and
 * key/target entries. legacyLayout chooses between two build-file passes. The Next* methods and
 * NextFreeId hand out running numbers both during Initialize and to later callers, so their state
 * persists across the export.
 */
using System.Collections;
using System.IO;
using System.Xml;

namespace Web.Build
{
	internal class SiteBuilder
	{
		internal agw.Workbook2 project;
		internal bug.ProjectResolver resolver;
		/// <summary>
		/// One ReportExporter per exported Program or Subprogram sheet, in sheet order; filled by
		/// CreateExporters and read by the build-file passes and RegisterExporterLinks.
		/// </summary>
		internal ArrayList items = null;
		internal Spreadsheet.Export.ExportBuilder host;
		/// <summary>
		/// ConnectionSettings created by AddPlaceholder; the list's count decides the next
		/// placeholder id, so it only ever grows.
		/// </summary>
		internal ArrayList placeholders = null;
		/// <summary>
		/// Image file names keyed by 1-based image index, plus alt texts of locked pictures; its
		/// values feed AddScriptFiles.
		/// </summary>
		internal Hashtable prefixes;
		/// <summary>
		/// Second image file-name table built like prefixes; null when the workbook has no images.
		/// </summary>
		internal Hashtable suffixes;
		/// <summary>
		/// Maps each pivot-cache DataTable2 to the SourceToken built for it; left unset when there
		/// are no pivot caches.
		/// </summary>
		internal Hashtable fileRecords;
		/// <summary>
		/// Maps each ProjectDocument to its chain number.
		/// </summary>
		internal Hashtable parameterSets;
		/// <summary>
		/// Offset added to NextCounterC results and the number of numbered extra entries the build
		/// passes add.
		/// </summary>
		internal int extraCount;
		internal bool isWebSite;
		/// <summary>
		/// Next candidate for NextFreeId; starts at 1.
		/// </summary>
		private int nextId = 1;
		/// <summary>
		/// Numbers already taken by SELECTIONS records; NextFreeId skips them.
		/// </summary>
		private ArrayList usedIds = new ArrayList();
		internal Settings4.PackageArchive resources;
		internal ArrayList extraFiles;
		/// <summary>
		/// BuildFile records. AddFile adds them with alcw true and the name in alcx, and AddEntry
		/// with alcw false and the key in alcy.
		/// </summary>
		internal ArrayList buildFiles = new ArrayList();
		/// <summary>
		/// Appended to anchors and entry keys throughout.
		/// </summary>
		internal string suffix;
		internal bool legacyLayout;
		/// <summary>
		/// Running counters: each Next* method returns the current value and then increments, so
		/// the first call returns 0.
		/// </summary>
		private int counterA;
		private int counterB;
		private int counterF;
		private int counterC;
		private int counterE;
		private cnu.AlgorithmKind platform;
		/// <summary>
		/// Maps each Year, Month or Hour link target to its placeholder id; built by
		/// RegisterReportLabels.
		/// </summary>
		internal Hashtable labels = null;
		/// <summary>
		/// Set at the end of Initialize only when the save settings are an ExportConverter with
		/// options.
		/// </summary>
		internal uj.CellVisitor rules = null;
		internal int flagV = 0;
		internal bool flagW;
		/// <summary>
		/// Set by HasDatabaseFile during Initialize.
		/// </summary>
		internal bool hasCustomPages;

		// hidden string, blank in this repository (see Config2.FeatureFlags); none is supplied here
		private static readonly string PartExtension = string.Empty;

		/// <summary>
		/// Default cell format of each column of the sheet being written.
		/// </summary>
		internal Tables5.ColumnStyleMap phw;

		/// <summary>
		/// A package export of XML parts: isWebSite is the caller's full-export flag, platform the
		/// requested package kind. It uses the legacy layout, whose cell index map holds text (the
		/// XML writers read it as strings).
		/// </summary>
		internal SiteBuilder(agw.Workbook2 project, Settings4.PackageArchive resources, bool isWebSite, cnu.AlgorithmKind platform)
		{
			this.project = project;
			this.resources = resources;
			this.isWebSite = isWebSite;
			this.platform = platform;
			this.legacyLayout = true;
			this.extraFiles = new ArrayList();
			this.suffix = PartExtension;
			this.phw = new Tables5.ColumnStyleMap(project);
			// Initialize must run last, because it reads resources, isWebSite, legacyLayout,
			// suffix and platform set above.
			Initialize();
		}

		/// <summary>
		/// The same with legacyLayout chosen by the caller; the record writers pass false and read
		/// the cell index map as numbers.
		/// </summary>
		internal SiteBuilder(agw.Workbook2 project, Settings4.PackageArchive resources, bool isWebSite, bool legacyLayout)
		{
			this.project = project;
			this.resources = resources;
			this.isWebSite = isWebSite;
			// platform is not set here and keeps its enum default value, which BuildLegacyFiles
			// compares against.
			this.legacyLayout = legacyLayout;
			this.extraFiles = new ArrayList();
			this.suffix = PartExtension;
			this.phw = new Tables5.ColumnStyleMap(project);
			// Initialize must run last, because it reads the fields set above.
			Initialize();
		}

		/// <summary>
		/// The workbook being exported.
		/// </summary>
		internal Metadata7.Workbook2 phv
		{
			get { return project; }
		}

		/// <summary>
		/// Style and string remapping for cells coming from the converter's options; null when
		/// there are none.
		/// </summary>
		internal uj.CellVisitor piu
		{
			get { return rules; }
		}

		/// <summary>
		/// The number given to each parameter set (ProjectDocument) by CollectParameterSets.
		/// </summary>
		internal Hashtable pid
		{
			get { return parameterSets; }
		}

		internal Hashtable itemIndexes
		{
			// Returns the same table as pid.
			get { return parameterSets; }
		}

		/// <summary>
		/// Numbers every ProjectDocument in the validation lists of Program sheets consecutively,
		/// in sheet and list order, starting after the highest chain number already in the archive.
		/// For example, if TinyPlan-3.mpc.xml exists and there are two sets, they get 4 and 5. A
		/// document listed twice keeps the later number.
		/// </summary>
		private void CollectParameterSets()
		{
			parameterSets = new Hashtable();
			int cursor = FindFirstFreeChainNumber();
			for (int i = 0; i < project.Worksheets().Count; i++)
			{
				Spreadsheet3.Sheet sheet = (Spreadsheet3.Sheet) project.Worksheets().GetSheet(i);
				agg.ChangeList sets = sheet.validation;
				if ((sheet.Kind() == agc.ChunkKind.Program)
					&& (sets != null) && (sets.Count > 0))
				{
					for (int j = 0; j < sets.Count; j++)
					{
						Designer.ProjectDocument key = sets.GetItem(j);
						parameterSets[key] = cursor;
						cursor++;
					}
				}
			}
		}

		/// <summary>
		/// Returns one more than the largest trailing number among archive files named
		/// TinyPlan-*.mpc.xml, or 1 when there is no archive or no match. For example,
		/// "x/TinyPlan-7.mpc.xml" becomes "TinyPlan-7", which gives 7 and a result of 8; smaller
		/// numbers never lower the result.
		/// </summary>
		private int FindFirstFreeChainNumber()
		{
			if (resources == null)
			{
				return 1;
			}
			int ret = 1;
			foreach (ld.ArchiveEntry node in resources)
			{
				if (node.IsDirectory())
				{
					continue;
				}
				string fileName = Path.GetFileName(node.GetName());
				if (!fileName.StartsWith("TinyPlan-") || !fileName.EndsWith(".mpc.xml"))
				{
					continue;
				}
				// The whole ".mpc.xml" ending is cut off before the trailing number is read.
				fileName = fileName.Substring(0, fileName.Length - ".mpc.xml".Length);
				int number = Converters2.EnumTextMapper.ParseTrailingInt(fileName);
				if (number >= ret)
				{
					ret = number + 1;
				}
			}
			return ret;
		}

		internal int NextCounterA()
		{
			return counterA ++;
		}

		internal int NextCounterB()
		{
			return counterB ++;
		}

		internal int NextCounterC()
		{
			// Offset by extraCount: with extraCount 2, the first call returns 2 and the next
			// returns 3.
			return extraCount + counterC ++;
		}

		/// <summary>
		/// Returns a number that is not yet in use.
		/// </summary>
		internal int NextFreeId()
		{
			// Worked example: with usedIds {1, 2} and nextId 1, 1 and then 2 are skipped, 3 is
			// returned and nextId becomes 4, so the next call starts at 4.
			int result = nextId;
			while (usedIds.Contains(result))
			{
				result = ++ nextId;
			}
			++ nextId;
			return result;
		}

		internal int NextCounterE()
		{
			return counterE ++;
		}

		internal int NextCounterF()
		{
			return counterF ++;
		}

		/// <summary>
		/// Creates an exporter for each Program sheet and for each Subprogram sheet that passes the
		/// window/table check. number counts all exporters, while mainNumber and subNumber count
		/// each kind apart. For sheets Program, Subprogram, Program this gives numbers 1, 2, 3,
		/// main numbers 1 and 2, and sub number 1. Each exporter's Caption holds the placeholder id
		/// for its anchor.
		/// </summary>
		private void CreateExporters()
		{
			int number = 1;
			int mainNumber = 1;
			int subNumber = 1;
			for (int i = 0; i < project.Worksheets().Count; i ++)
			{
				Spreadsheet3.Sheet sheet = (Spreadsheet3.Sheet) project.Worksheets().GetSheet(i);
				if (sheet.Kind() == agc.ChunkKind.Program)
				{
					Reporting.Export.ReportExporter exporter = new Reporting.Export.ReportExporter(this, sheet
						, number, mainNumber);
					items.Add(exporter);
					string link = "out.html#MN" + Converters2.EnumTextMapper.FormatInt(mainNumber)
						+ suffix;
					exporter.Caption = AddPlaceholder("BXP_PROGRAM", link);
					number ++;
					mainNumber ++;
				}
				else if (sheet.Kind() == agc.ChunkKind.Subprogram)
				{
					// A Subprogram sheet is skipped, and consumes no number, when its first window
					// fails AllDmaAccepted and it has no tables.
					if ((!Converters2.EnumTextMapper.AllDmaAccepted(sheet.Windows().GetWindowAt(0)))
						&& (sheet.tables == null))
					{
						continue;
					}
					Reporting.Export.ReportExporter exporter = new Reporting.Export.ReportExporter(this, sheet
						, number, subNumber);
					items.Add(exporter);
					string link = "out.html#US" + subNumber + suffix;
					exporter.Caption = AddPlaceholder("BXP_SUBPROGRAM", link);
					number ++;
					subNumber ++;
				}
			}
		}

		/// <summary>
		/// Numbers Year, Month and Hour link targets from 1 in list order. AddReportEntries uses
		/// the same filter and order, so its RMn keys line up with the out.html#RMn anchors
		/// registered here.
		/// </summary>
		private void RegisterReportLabels()
		{
			labels = new Hashtable();
			bme.EntryList2 targets = project.Worksheets().ExternalLinks();
			int num = 0;
			for (int i = 0; i < targets.Count; i++)
			{
				Links2.LinkTarget target = targets.GetLink(i);
				if ((target.Kind == bvo.NameScope.Year)
					|| (target.Kind == bvo.NameScope.Month)
					|| (target.Kind == bvo.NameScope.Hour))
				{
					num ++;
					string url = AddPlaceholder("BXT_REPORTS"
						, "out.html#RM" + num + suffix);
					labels.Add(target, url);
				}
			}
		}

		/// <summary>
		/// Sets each script token's Suffix to a placeholder id whose location is the token's own
		/// Prefix; called only for the legacy layout.
		/// </summary>
		private void RegisterScriptPrefixes()
		{
			if (project.kdy != null)
			{
				ArrayList tokens = project.kdy.mhl.mih;
				for (int i = 0; i < tokens.Count; i ++)
				{
					App.Parsing.SourceToken token = (App.Parsing.SourceToken) tokens[i];
					token.Suffix = AddPlaceholder("xplscriptexport", token.Prefix);
				}
			}
		}

		/// <summary>
		/// The order of these steps matters. CollectUsedIds must precede the image collectors,
		/// because NextFreeId skips used ids. CollectFileRecords and CollectParameterSets must
		/// precede RegisterChainLinks and the build passes. CreateExporters must come before
		/// anything that reads items. Placeholder ids follow the order of the AddPlaceholder calls,
		/// and RegisterPositionLabels sees only placeholders added before it.
		/// </summary>
		private void Initialize()
		{
			project.SetSiteBuilder(this);
			resolver = new bug.ProjectResolver(project);
			host = Spreadsheet.Export.ExportBuilder.BuildFrom(this);
			project.Worksheets().PrepareForExport();
			items = new ArrayList();
			placeholders = new ArrayList();
			hasCustomPages = HasDatabaseFile();
			CollectUsedIds();
			CollectPrefixes();
			CollectSuffixes();
			CollectFileRecords();
			CollectParameterSets();
			CreateExporters();
			// Only the legacy layout registers script prefixes.
			if (legacyLayout)
			{
				RegisterScriptPrefixes();
			}
			RegisterChainLinks();
			if (isWebSite && project.HasStorage())
			{
				AddPlaceholder("TEST_DATA", "out.html#TD");
			}
			AddPlaceholder("DATA_INFORMATION", "out.html#DI" + suffix);
			AddPlaceholder("LOGICAL_EXPRESSIONS", "out.html#LE" + suffix);
			AddPlaceholder("PROGRAM", "out.html#PR");
			RegisterPositionLabels();
			RegisterReportLabels();
			if (project.kek != null)
			{
				AddPlaceholder("DIALOG", "out.html#DL");
			}
			if ((project.Worksheets().GetPages() != null)
				&& (project.Worksheets().GetPages().Count > 0))
			{
				AddPlaceholder("SELECTION_LIST", "out.html#SL");
			}
			// The two branches differ only in BuildLegacyFiles versus BuildFiles.
			// AssignFileRecordPaths runs after either, so its script and data entries land after
			// those passes' entries.
			if (legacyLayout)
			{
				RegisterConnections();
				BuildLegacyFiles();
				AssignFileRecordPaths();
				RegisterExporterLinks();
			}
			else
			{
				RegisterConnections();
				BuildFiles();
				AssignFileRecordPaths();
				RegisterExporterLinks();
			}
			if (project.GetSaveSettings() is Converters.ExportConverter)
			{
				mn.ConfigSection section = ((Converters.ExportConverter) project.GetSaveSettings()).GetOptions();
				if (section != null)
				{
					rules = new Spreadsheet.Visitors.VisitForwarder(this, section);
				}
			}
		}

		/// <summary>
		/// Runs after every placeholder and build file exists, so exporters can resolve their link
		/// targets.
		/// </summary>
		private void RegisterExporterLinks()
		{
			for (int i = 0; i < items.Count; i ++)
			{
				Reporting.Export.ReportExporter exporter = (Reporting.Export.ReportExporter) items[i];
				exporter.RegisterLinkTargets();
			}
		}

		/// <summary>
		/// Loads the archive entry at the record's path and reports whether its root element's
		/// local name is TinyExpressions.
		/// </summary>
		private bool IsExpressionFile(qr.FileRecord record)
		{
			ld.ArchiveEntry entry = resources.GetEntry(record.akrw);
			Stream isStream = resources.OpenEntry(entry);
			XmlDocument document = App.Xml.XmlHelper.LoadXmlFromStream(isStream);
			isStream.Close();
			if ((document.DocumentElement.LocalName == "TinyExpressions"))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Takes the number from each SELECTIONS record path. It skips six characters from the last
		/// '/' and reads up to the last '.', or to the end when no dot follows the slash. For
		/// "Sel/Items12.xml", pos1 is 3 and pos2 is 11, giving Substring(9, 2) = "12". Text that
		/// does not parse is ignored.
		/// </summary>
		private void CollectUsedIds()
		{
			if (project.kdy != null && project.kdy.mhn.Count != 0)
			{
				ArrayList records = project.kdy.mhn;
				for (int i = 0; i < records.Count; ++i)
				{
					qr.FileRecord record = (qr.FileRecord) records[i];
					if (record.akrv.Equals("SELECTIONS"))
					{
						string path = record.akrw;
						int pos1 = path.LastIndexOf('/');
						int pos2 = path.LastIndexOf('.');
						string numstr;
						if ((pos1 < pos2))
						{
							numstr = path.Substring((pos1 + 6), (pos2 - pos1 - 6));
						}
						else
						{
							numstr = path.Substring((pos1 + 6));
						}
						try
						{
							usedIds.Add(int.Parse(numstr));
						}
						catch
						{
						}
					}
				}
				return;
			}
		}

		/// <summary>
		/// Gives each record an output path in akrx. SCRIPT records become Scripts/n.txt with n
		/// from NextCounterB (so 0, 1, ...), plus an entry typed TINEX or COBOL by
		/// IsExpressionFile. DATA_MODEL records become Data Definitions/n.xdd with n from
		/// NextCounterC. Any other kind keeps its source path.
		/// </summary>
		private void AssignFileRecordPaths()
		{
			if (project.kdy != null && project.kdy.mhn.Count != 0)
			{
				ArrayList records = project.kdy.mhn;
				for (int i = 0; i < records.Count; ++ i)
				{
					qr.FileRecord record = (qr.FileRecord) records[i];
					if (record.akrv.Equals("SCRIPT"))
					{
						int which = NextCounterB();
						record.akrx = "Scripts/" + which + ".txt";
						if (IsExpressionFile(record))
						{
							AddEntry("hyperlink into tree:Non_Cobol_Script" + record.akrx, "TINEX");
						}
						else
						{
							AddEntry("hyperlink into tree:Cobol_Script" + record.akrx, "COBOL");
						}
					}
					else if (record.akrv.Equals("DATA_MODEL"))
					{
						int which = NextCounterC();
						record.akrx = "Data Definitions/" + which + ".xdd";
						AddEntry("hyperlink into tree:" + record.akrx, "DATA");
					}
					else if (record.akrv.Equals("REAL_WORLD"))
					{
						record.akrx = record.akrw;
					}
					else
					{
						record.akrx = record.akrw;
					}
				}
				return;
			}
		}

		/// <summary>
		/// Gives each non-external table a placeholder and stores its id in the token's Suffix.
		/// Hashtable enumeration order is not the pivot-cache order, so the c-numbers handed to
		/// tables follow hash order.
		/// </summary>
		private void RegisterChainLinks()
		{
			if (fileRecords != null && fileRecords.Count != 0)
			{
				IDictionaryEnumerator enumerator = fileRecords.GetEnumerator();
				while (enumerator.MoveNext())
				{
					App.Parsing.SourceToken token = (App.Parsing.SourceToken) enumerator.Value;
					Spreadsheet.DataTable2 table = (Spreadsheet.DataTable2) enumerator.Key;
					if (!table.IsExternal)
					{
						string newURL = null;
						if (table.Caption != null)
						{
							// A caption with a dot yields "BXP_INSERT" plus the text before the
							// first dot. A null caption uses the token's position. A caption
							// without a dot leaves the location null, but a placeholder is still
							// added.
							int index = table.Caption.IndexOf(".");
							if (index != -1)
							{
								string prefix = table.Caption.Substring(0, index) + suffix;
								newURL = "BXP_INSERT" + prefix;
							}
						}
						else
						{
							newURL = "BXP_NOT_SELECTED" + token.Position + suffix;
						}
						string placeholder = AddPlaceholder("TEST_MAIN_CHAIN", newURL);
						token.Suffix = placeholder;
					}
				}
				return;
			}
		}

		/// <summary>
		/// Builds one SourceToken per pivot cache. Position is the 1-based index unless the caption
		/// has a dot; then it is the trailing number of the text before the last dot. For example,
		/// "Chain3.xml" at index 0 gets position 3 instead of 1. Text holds the table's formatted
		/// row.
		/// </summary>
		private void CollectFileRecords()
		{
			int first = 1;
			App.Entries.EntryList2 entries = project.Worksheets().GetPivotCaches();
			int count = entries.Count;
			if (count == 0)
			{
				return;
			}
			fileRecords = new Hashtable(count);
			for (int i = 0; i < count; ++ i)
			{
				Spreadsheet.DataTable2 table = entries.GetEntry(i);
				int position = first + i;
				App.Parsing.SourceToken token = new App.Parsing.SourceToken();
				token.Label = table.Caption;
				token.Position = position;
				if (token.Label != null && token.Label.LastIndexOf('.') != -1)
				{
					int dot = token.Label.LastIndexOf('.');
					string prefix = token.Label.Substring(0, dot);
					int parsed = Converters2.EnumTextMapper.ParseTrailingInt(prefix);
					if (parsed != position)
					{
						position = parsed;
					}
					token.Position = position;
				}
				token.Text = Converters2.EnumTextMapper.FormatInt(table.Row);
				fileRecords[table] = token;
			}
		}

		/// <summary>
		/// Adds a named file only once; a second call with the same name does nothing. AddEntry has
		/// no such check.
		/// </summary>
		private void AddFile(string name, string target)
		{
			if (ContainsFile(name))
			{
				return;
			}
			lk.BuildFile file = new lk.BuildFile();
			file.alcw = true;
			file.alcx = name;
			file.alcz = target;
			buildFiles.Add(file);
		}

		private bool ContainsFile(string name)
		{
			for (int i = 0; i < buildFiles.Count; i++)
			{
				lk.BuildFile file = (lk.BuildFile) buildFiles[i];
				if (file.alcx == name)
				{
					return true;
				}
			}
			return false;
		}

		internal void AddEntry(string key, string target)
		{
			lk.BuildFile entry = new lk.BuildFile();
			entry.alcw = false;
			entry.alcy = key;
			entry.alcz = target;
			buildFiles.Add(entry);
		}

		/// <summary>
		/// Does nothing when there are no image names and no extra files. Otherwise it maps
		/// extraFiles, then prefix values, then suffix values through AddFileForExtension.
		/// </summary>
		private void AddScriptFiles()
		{
			if ((((prefixes == null) || (prefixes.Count == 0))
				&& ((suffixes == null) || (suffixes.Count == 0)))
				&& (extraFiles.Count == 0))
			{
				return;
			}
			ArrayList scripts = new ArrayList();
			scripts.AddRange(extraFiles);
			if (prefixes != null)
			{
				scripts.AddRange(prefixes.Values);
			}
			if (suffixes != null)
			{
				scripts.AddRange(suffixes.Values);
			}
			for (int i = 0; i < scripts.Count; i ++)
			{
				string scriptPath = (string) scripts[i];
				AddFileForExtension(scriptPath);
			}
		}

		/// <summary>
		/// Registers a build file for the extension of the given path.
		/// </summary>
		internal void AddFileForExtension(string scriptPath)
		{
			string target = null;
			string extension = null;
			try
			{
				extension = Path.GetExtension(scriptPath);
				// Skips paths with no extension or only a bare dot.
				if (extension.Length < 2)
				{
					return;
				}
				extension = extension.Substring(1);
				if (extension == "cl")
				{
					target = "BXP COBOL " + extension;
				}
				else if (extension == "xsp")
				{
					target = "BXP TinyX " + extension;
				}
				else if (extension == "Package")
				{
					target = "BXP COBOL Package";
				}
				else if (extension == "MACRO")
				{
					target = "BXP FastMacro";
				}
				else if (extension == Config2.FeatureFlags.atbh(135814))
				{
					target = Config2.FeatureFlags.atbh(135824) + extension;
				}
			}
			catch
			{
				// When anything in the try throws, a path containing "BXP_" is still registered
				// under BXP_PROGRAM.
				if (scriptPath.IndexOf("BXP_") != -1)
				{
					extension = "BXP_PROGRAM";
					target = "BXP COBOL /" + extension;
				}
			}
			if (target != null)
			{
				AddFile(extension, target);
			}
		}

		/// <summary>
		/// Legacy build list, in this order: the fixed files and script files; fixed entries; one
		/// setup entry; tree-node, edit and tutorial entries per exporter; one chart file; numbered
		/// extra entries; then the optional, position, chain, report, project and hyperlink passes.
		/// AddFile deduplicates by name, so this order decides which record wins.
		/// </summary>
		private void BuildLegacyFiles()
		{
			AddFile("OUT", "OUT");
			AddFile("TREE", "TREE");
			AddScriptFiles();
			AddEntry("ENQ_FILES", "ABQ_FILES");
			AddEntry("PAN_BACKUP", "KOO_BACKUP");
			// A full export picks a Windows setup entry, and any other export a Unix one; platform
			// selects the variant within each.
			if (isWebSite)
			{
				if (platform == cnu.AlgorithmKind.Windows_95)
				{
					AddEntry("WIN_?_SETUP", "WIN95_BIN_EXE");
				}
				else
				{
					AddEntry("WIN_9?_SETUP", "WIN9X_BIN_EXE");
				}
				if (project.HasStorage())
				{
					AddEntry("SSS_SETUP", "SAM_EX6");
				}
			}
			else
			{
				if (platform == cnu.AlgorithmKind.Unix_UnixWare)
				{
					AddEntry("UNIXWARE_?_SETUP", "UW_BIN_EXE");
				}
				else
				{
					AddEntry("LINUX_?_SETUP", "LINUX_BIN_EXE");
				}
			}
			AddEntry("MPC_ZERO_TREE", "");
			bool chartFilesAdded = false;
			for (int i = 0; i < items.Count; i ++)
			{
				Reporting.Export.ReportExporter exporter = (Reporting.Export.ReportExporter) items[i];
				if (exporter.akes.Kind() == agc.ChunkKind.Program)
				{
					string key = "XSP_PROGRAM_CHAIN_TREE_NODE_" + Converters2.EnumTextMapper.FormatInt(exporter.akev)
						+ Config2.FeatureFlags.atbh(137402);
					AddEntry(key, "MPC.XML_LINKNODE");
				}
				else if (exporter.akes.Kind() == agc.ChunkKind.Subprogram)
				{
					string key = "XSP_SUBPROGRAM_TREE_NODE_" + Converters2.EnumTextMapper.FormatInt(exporter.akev)
						+ Config2.FeatureFlags.atbh(137610);
					AddEntry(key, Config2.FeatureFlags.atbh(137622));
				}
				if ((exporter.akey != null) && (exporter.akey.Length > 0))
				{
					AddEntry("XCP_EDIT-" + exporter.akey, @"FFF\RC\");
				}
				// The chart file is added once, for the first exporter with chart data.
				if (!chartFilesAdded)
				{
					if ((exporter.ChartStore.akob != null) || (exporter.akfe.akob != null))
					{
						AddFile("XSP_SCRIPTS_XSG_ETC1", "SRC_DIR");
						chartFilesAdded = true;
					}
				}
				if (exporter.akff.aknf != null)
				{
					string key = "TUTORIAL" + exporter.akff.akng;
					AddEntry(key, "TUTORIALS/");
				}
			}
			// Adds one entry for each number from 1 to extraCount; none when extraCount is 0 or
			// less.
			for (int i = 1; i <= extraCount; i++)
			{
				string key = Config2.FeatureFlags.atbh(138208) + Converters2.EnumTextMapper.FormatInt(i)
					+ Config2.FeatureFlags.atbh(138244);
				AddEntry(key, Config2.FeatureFlags.atbh(138256));
			}
			AddEntry(Config2.FeatureFlags.atbh(138390), Config2.FeatureFlags.atbh(138436));
			AddEntry(Config2.FeatureFlags.atbh(138594), Config2.FeatureFlags.atbh(138634));
			if (HasResources())
			{
				AddEntry("SINGLE_USE_DATA", "URU");
			}
			if (project.kek != null)
			{
				AddEntry("VIRTUAL_TREE", "VTO");
			}
			AddPositionEntries();
			AddChainEntries();
			AddReportEntries();
			AddProjectFiles();
			AddHyperlinkFiles();
		}

		/// <summary>
		/// Filters and numbers targets exactly like RegisterReportLabels, so key RMn matches
		/// placeholder anchor RMn; both branches add the same entry.
		/// </summary>
		private void AddReportEntries()
		{
			bme.EntryList2 targets = project.Worksheets().ExternalLinks();
			int num = 0;
			for (int i = 0; i < targets.Count; ++ i)
			{
				Links2.LinkTarget target = targets.GetLink(i);
				if (target.Kind == bvo.NameScope.Year
					|| target.Kind == bvo.NameScope.Month
					|| target.Kind == bvo.NameScope.Hour)
				{
					num ++;
					string key = "RM" + num + suffix;
					if (legacyLayout)
					{
						AddEntry(key, "ape");
					}
					else
					{
						AddEntry(key, "ape");
					}
				}
			}
		}

		private void AddHyperlinkFiles()
		{
			// Walks every hyperlink of every exporter and turns its tag into either one build file
			// per known extension or a separate entry.
			int exporterCount = items.Count;
			for (int i = 0; i < exporterCount; ++ i)
			{
				Reporting.Export.ReportExporter exporter = (Reporting.Export.ReportExporter) items[i];
				int linkCount = exporter.Hyperlinks.Count;
				for (int k = 0; k < linkCount; ++ k)
				{
					Models2.ItemEntry entry = (Models2.ItemEntry) exporter.Hyperlinks[k];
					string extension = null;
					string target = null;
					if (entry.Tag != null && entry.Tag != "")
					{
						extension = Path.GetExtension(entry.Tag);
						// A tag without an extension leaves extension empty, which matches no
						// target here.
						if (extension.Length > 0)
						{
							extension = extension.Substring(1);
						}
						if (extension == Config2.FeatureFlags.atbh(139430)
							|| extension == Config2.FeatureFlags.atbh(139440)
							|| extension == Config2.FeatureFlags.atbh(139452))
						{
							target = Config2.FeatureFlags.atbh(139544);
						}
						else if (extension == Config2.FeatureFlags.atbh(139464))
						{
							target = Config2.FeatureFlags.atbh(139596);
						}
						else if (extension == Config2.FeatureFlags.atbh(139476))
						{
							target = Config2.FeatureFlags.atbh(139730);
						}
						else if (extension == Config2.FeatureFlags.atbh(139488))
						{
							target = Config2.FeatureFlags.atbh(139826);
						}
						else if (extension == Config2.FeatureFlags.atbh(139498))
						{
							target = Config2.FeatureFlags.atbh(139866);
						}
						else if (extension == Config2.FeatureFlags.atbh(139510))
						{
							target = Config2.FeatureFlags.atbh(140012);
						}
						else if (extension == Config2.FeatureFlags.atbh(139520))
						{
							target = Config2.FeatureFlags.atbh(140074);
						}
						else if (extension == Config2.FeatureFlags.atbh(139532))
						{
							target = Config2.FeatureFlags.atbh(140224);
						}
					}
					// A known extension adds one build file per extension. Any other tag becomes a
					// separate entry unless the item's HasLinkReference() check holds.
					if (target != null)
					{
						if (!ContainsFile(extension))
						{
							AddFile(extension, target);
						}
					}
					else if (!entry.Item.HasLinkReference())
					{
						AddEntry(Config2.FeatureFlags.atbh(140360) + entry.Tag, Config2.FeatureFlags.atbh(140394));
					}
				}
			}
		}

		/// <summary>
		/// Registers the position anchors when the project has custom options or a placeholder
		/// named "4 Project" already exists; AddPositionEntries uses the same condition.
		/// </summary>
		private void RegisterPositionLabels()
		{
			bool found = ContainsPlaceholder(placeholders, "4 Project");
			if (((project.GetCustomOptions() != null) && (project.GetCustomOptions().Count > 0)) || found)
			{
				AddPlaceholder("LST_POSITION", "out.html#PO");
				AddPlaceholder("PROCESS_ORGANIZATION", "out.html#PO");
				AddPlaceholder("PROCESS_ORGANIZATION", "out.html#PO");
			}
		}

		private void AddPositionEntries()
		{
			bool found = ContainsPlaceholder(placeholders, "4 Project");
			if (((project.GetCustomOptions() != null) && (project.GetCustomOptions().Count > 0)) || found)
			{
				AddEntry("LST_POSITION", "zmn");
				AddEntry("LST_POSITION_MODULE", "zzn_main");
				AddEntry("LST_POSITION_MODULE", "zzn_duesentrieb");
			}
		}

		/// <summary>
		/// For each file record, adds a TEST2 entry (when the table has results or script tokens
		/// exist) before its TEST1 entry. Then it adds one MT entry per parameter-set number, in
		/// hash order.
		/// </summary>
		private void AddChainEntries()
		{
			if (fileRecords != null && fileRecords.Count > 0)
			{
				IDictionaryEnumerator enumerator = fileRecords.GetEnumerator();
				while (enumerator.MoveNext())
				{
					App.Parsing.SourceToken token = (App.Parsing.SourceToken) enumerator.Value;
					Spreadsheet.DataTable2 table = (Spreadsheet.DataTable2) enumerator.Key;
					string key = "TEST1_" + token.Position + Config2.FeatureFlags.atbh(142104);
					if (table.Results != null
						|| (project.kdy != null && project.kdy.mhl.mih.Count > 0))
					{
						string testKey = "TEST2_" + token.Position + Config2.FeatureFlags.atbh(142184);
						AddEntry(testKey, Config2.FeatureFlags.atbh(142196));
					}
					AddEntry(key, "HELP_BUTTON");
				}
			}
			if (parameterSets != null && parameterSets.Count > 0)
			{
				IEnumerator enumerator = parameterSets.Values.GetEnumerator();
				while (enumerator.MoveNext())
				{
					int id = (int) enumerator.Current;
					string key = "MT" + id + Config2.FeatureFlags.atbh(142590);
					AddEntry(key, "PARAM_SET");
				}
			}
		}

		/// <summary>
		/// Non-legacy build list. It adds one more fixed file, picks the sample or data-dictionary
		/// entry by isWebSite and storage, and has no platform setup entry. It skips the position,
		/// chain and hyperlink passes.
		/// </summary>
		private void BuildFiles()
		{
			AddFile("OUT", "OUT");
			AddFile("TREE", "TREE");
			AddFile(Config2.FeatureFlags.atbh(142926), Config2.FeatureFlags.atbh(142936));
			AddScriptFiles();
			AddEntry("ENQ_FILES", "ENQ_FILES");
			AddEntry("PAN_BACKUP", "PAN_BACKUP");
			if (isWebSite && project.HasStorage())
			{
				AddEntry("SSS_SETUP ($structure_loacigol)", "From Sample");
			}
			else
			{
				AddEntry("Data Dictionary ($structure_loacigol)", "TEST_DATA/out.html#TD1");
			}
			AddEntry("MPC_ZERO_TREE", "");
			bool chartFilesAdded = false;
			for (int i = 0; i < items.Count; i ++)
			{
				Reporting.Export.ReportExporter exporter = (Reporting.Export.ReportExporter) items[i];
				if (exporter.akes.Kind() == agc.ChunkKind.Program)
				{
					string key = "BXP_PROGRAM_" + Converters2.EnumTextMapper.FormatInt(exporter.akev)
						+ Config2.FeatureFlags.atbh(143778);
					AddEntry(key, "out.html#MN");
				}
				else if (exporter.akes.Kind() == agc.ChunkKind.Subprogram)
				{
					string key = Config2.FeatureFlags.atbh(143862) + Converters2.EnumTextMapper.FormatInt(exporter.akev)
						+ Config2.FeatureFlags.atbh(143908);
					AddEntry(key, Config2.FeatureFlags.atbh(143920));
				}
				if ((exporter.akey != null) && (exporter.akey.Length > 0))
				{
					AddEntry(Config2.FeatureFlags.atbh(144018) + exporter.akey, Config2.FeatureFlags.atbh(144030));
				}
				if (!chartFilesAdded)
				{
					if ((exporter.ChartStore.akob != null) || (exporter.akfe.akob != null))
					{
						AddFile(Config2.FeatureFlags.atbh(144100), Config2.FeatureFlags.atbh(144110));
						chartFilesAdded = true;
					}
				}
				if (exporter.akff.aknf != null)
				{
					string key = Config2.FeatureFlags.atbh(144226) + exporter.akff.akng;
					AddEntry(key, Config2.FeatureFlags.atbh(144256));
				}
			}
			for (int i = 1; i <= extraCount; i++)
			{
				string key = Config2.FeatureFlags.atbh(144374) + Converters2.EnumTextMapper.FormatInt(i)
					+ Config2.FeatureFlags.atbh(144410);
				AddEntry(key, Config2.FeatureFlags.atbh(144422));
			}
			AddEntry(Config2.FeatureFlags.atbh(144556), Config2.FeatureFlags.atbh(144602));
			AddEntry(Config2.FeatureFlags.atbh(144682), Config2.FeatureFlags.atbh(144722));
			if (HasResources())
			{
				AddEntry(Config2.FeatureFlags.atbh(144842), Config2.FeatureFlags.atbh(144886));
			}
			AddReportEntries();
			AddProjectFiles();
		}

		/// <summary>
		/// True when a project build file is named "db" in any letter case and its target is not
		/// "".
		/// </summary>
		private bool HasDatabaseFile()
		{
			if (project.kdy == null)
			{
				return false;
			}
			ArrayList files = project.kdy.mhd;
			for (int i = 0; i < files.Count; ++ i)
			{
				lk.BuildFile file = (lk.BuildFile) files[i];
				if ((file.alcz != "")
					&& (file.alcx != null)
					&& (file.alcx.ToLower() == "db"))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Copies the project's own build records in. Entries are always copied; files are copied
		/// only when no file of that name is present yet. Unless the settings keep source parts,
		/// records whose target matches one of three configured values are dropped.
		/// </summary>
		private void AddProjectFiles()
		{
			if (project.kdy == null)
			{
				return;
			}
			ArrayList files = project.kdy.mhd;
			for (int i = 0; i < files.Count; ++ i)
			{
				lk.BuildFile file = (lk.BuildFile) files[i];
				if (!file.alcw || !ContainsFile(file.alcx))
				{
					if (!project.GetSettings().KeepsSourceParts())
					{
						string target = file.alcz;
						if (target != null
							&& (target == Config2.FeatureFlags.atbh(145188)
								|| target == Config2.FeatureFlags.atbh(145342)
								|| target == Config2.FeatureFlags.atbh(145492)))
						{
							continue;
						}
					}
					buildFiles.Add(file);
				}
			}
		}

		/// <summary>
		/// Rewrites each project connection in place. Account moves to Host, and Account then holds
		/// a new placeholder id built from the connection's Secret and Location. Unless source
		/// parts are kept, connections whose Secret matches configured values are left untouched.
		/// </summary>
		private void RegisterConnections()
		{
			if (project.kdy == null)
			{
				return;
			}
			ArrayList connections = project.kdy.mhl.mig;
			for (int i = 0; i < connections.Count; ++ i)
			{
				App.Data.ConnectionSettings settings = (App.Data.ConnectionSettings) connections[i];
				if (!project.GetSettings().KeepsSourceParts())
				{
					string secret = settings.Secret;
					if (secret != null
						&& (secret == Config2.FeatureFlags.atbh(145654)
							|| secret == Config2.FeatureFlags.atbh(145824)))
					{
						continue;
					}
				}
				settings.Host = settings.Account;
				settings.Account = AddPlaceholder(settings.Secret, settings.Location);
			}
		}

		/// <summary>
		/// Gives each image with data a fresh id from NextFreeId and an MPC_MAIN_ file name.
		/// </summary>
		private void CollectPrefixes()
		{
			prefixes.Clear();
			bgx.ItemList images = new bgx.ItemList();
			images.Collect(project.Worksheets());
			int num = images.Count;
			prefixes = new Hashtable();
			for (int i = 0; i < num; ++i)
			{
				aji.ImageItem image = images.GetItem(i);
				if (image.GetData() != null)
				{
					int id = NextFreeId();
					string fileName = Converters2.EnumTextMapper.BuildImageFileName("MPC_MAIN_", id
						, image.GetFormat());
					// Keys are the 1-based image index, and images without GetData() are skipped, so
					// keys can have gaps. Alt texts of locked pictures are added below as both key
					// and value, once each.
					prefixes.Add(i + 1, fileName);
				}
			}
			for (int i = 0; i < project.Worksheets().Count; ++ i)
			{
				Spreadsheet3.Sheet sheet = (Spreadsheet3.Sheet) project.Worksheets().GetSheet(i);
				Drawing.Pictures.PictureCollection pictures = sheet.EnsurePrintSettings();
				for (int u = 0; u < pictures.Count; ++ u)
				{
					Imaging.PictureElement picture = pictures.GetPicture(u);
					if (picture.IsLocked()
						&& !prefixes.ContainsKey(picture.GetAltText()))
					{
						prefixes.Add(picture.GetAltText(), picture.GetAltText());
					}
				}
			}
		}

		/// <summary>
		/// Walks the same images as CollectPrefixes and draws a second id for each. With no used
		/// ids and two images with data, prefixes get 1 and 2 and suffixes get 3 and 4.
		/// </summary>
		private void CollectSuffixes()
		{
			this.suffixes = null;
			bgx.ItemList images = new bgx.ItemList();
			images.Collect(project.Worksheets());
			int num = images.Count;
			if (num == 0)
			{
				return;
			}
			this.suffixes = new Hashtable(num);
			for (int i = 0; i < num; ++ i)
			{
				aji.ImageItem image = images.GetItem(i);
				if (image.GetData() != null)
				{
					int id = NextFreeId();
					string fileName = Converters2.EnumTextMapper.BuildImageFileName("MPC_SUB_", id
						, image.GetFormat());
					suffixes.Add(i + 1, fileName);
				}
			}
		}

		/// <summary>
		/// True when the worksheets have at least one custom property.
		/// </summary>
		internal bool HasResources()
		{
			if (project.Worksheets().GetCustomProperties().GetCount() <= 0)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns true when any item's Secret equals name, and false for a null or empty list;
		/// every item must be a ConnectionSettings.
		/// </summary>
		internal bool ContainsPlaceholder(ArrayList list, string name)
		{
			if ((list != null) && (list.Count != 0))
			{
				IEnumerator enumerator = list.GetEnumerator();
				while (enumerator.MoveNext())
				{
					App.Data.ConnectionSettings settings = (App.Data.ConnectionSettings) enumerator.Current;
					if (settings.Secret.Equals(name))
					{
						return true;
					}
				}
				return false;
			}
			return false;
		}

		/// <summary>
		/// Ids are "c" plus the count after adding, so the first is c1; since the list only grows,
		/// each id is unique. The id is returned for callers to store in captions, suffixes, labels
		/// or accounts.
		/// </summary>
		private string AddPlaceholder(string name, string location)
		{
			string ret = "c" + (placeholders.Count + 1);
			App.Data.ConnectionSettings settings = new App.Data.ConnectionSettings(ret, name, location
				, (string) null);
			placeholders.Add(settings);
			return ret;
		}

		/// <summary>
		/// False when there are fewer than two link targets. Otherwise true when any Year, Month or
		/// Hour target has a non-blank ScriptPath; for example, two targets, one a Month with
		/// "a.x", gives true.
		/// </summary>
		internal bool HasDefaultItem()
		{
			bme.EntryList2 targets = project.Worksheets().ExternalLinks();
			if ((targets == null) || (targets.Count <= 1))
			{
				return false;
			}
			for (int s = 0; s < targets.Count; ++ s)
			{
				Links2.LinkTarget target = targets.GetLink(s);
				string path = target.ScriptPath;
				if (path == null)
				{
					continue;
				}
				if (path.Trim().Length != 0)
				{
					if (target.Kind == bvo.NameScope.Year || target.Kind == bvo.NameScope.Month)
					{
						return true;
					}
					if (target.Kind == bvo.NameScope.Hour)
					{
						return true;
					}
				}
			}
			return false;
		}
	}
}
