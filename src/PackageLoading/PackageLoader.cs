/*
 * Loads a workbook from a package archive, given either as an open archive or as a stream that is
 * opened first. Process drives fixed steps in order: check the package, read the header table into
 * a shared HeaderRegistry, then bindings, references and the model, and unless the options'
 * secondary flag is set, a patch document, sheets, the shared table and per-book worksheets. Every
 * step reads XML entries through OpenXmlReader and passes the registry to a reader, so later steps
 * depend on what earlier ones stored there. TableReader parses the table entry into the workbook's
 * cell sink, assigning consecutive indexes to plain and rich-text entries, and also serves as the
 * handler while worksheets are read.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

using apc;
using App.Data;
using App.Protocol;
using App.Spreadsheet.Xml;
using bam;
using bbt;
using btw;
using cjq;
using clb;
using Codes3;
using Config2;
using Converters2;
using Errors2;
using ld;
using Metadata7;
using ModelReferences;
using Settings4;
using Spreadsheet.Loading;
using Streams3;
using Tables2;
using Tokens2;
using Workbook.XmlImport;


namespace PackageLoading
{
	internal class PackageLoader
	{
		/// <summary>
		/// Target of the load; its Extra slot holds an ExtraData object only while Process runs.
		/// </summary>
		private Workbook2 workbook;

		/// <summary>
		/// Used only when no archive was supplied; OpenArchive opens the archive from it.
		/// </summary>
		private Stream stream;

		private HeaderRegistry headers;

		private PackageArchive archive;

		/// <summary>
		/// Created by LoadTable when the table entry exists, otherwise by LoadBooks, and shared as
		/// the handler of every worksheet reader.
		/// </summary>
		private TableReader tableReader;

		/// <summary>
		/// May be null; ShouldImport and ReadBook fall back to importing everything, with formulas,
		/// in that case.
		/// </summary>
		private LoadOptions options;

		internal static void Load(Workbook2 workbook, Stream stream, LoadOptions options)
		{
			PackageLoader loader = new PackageLoader(workbook, stream, options);
			loader.Process();
		}

		internal static void Load(Workbook2 workbook, PackageArchive archive, LoadOptions options)
		{
			PackageLoader loader = new PackageLoader(workbook, archive, options);
			loader.Process();
		}

		/// <summary>
		/// Leaves the archive null so that OpenArchive opens it from the stream.
		/// </summary>
		internal PackageLoader(Workbook2 workbook, Stream stream, LoadOptions options)
		{
			this.workbook = workbook;
			this.stream = stream;
			this.headers = new HeaderRegistry(workbook);
			this.options = options;
		}

		/// <summary>
		/// Leaves the stream null; OpenArchive uses this archive as it is.
		/// </summary>
		internal PackageLoader(Workbook2 workbook, PackageArchive archive, LoadOptions options)
		{
			this.workbook = workbook;
			this.archive = archive;
			this.headers = new HeaderRegistry(workbook);
			this.options = options;
		}

		/// <summary>
		/// Headers must be read before bindings, references and the model, because those readers
		/// resolve entries through the registry. When the options' secondary flag is set, the
		/// method returns after the model, skipping the patch, sheet, table and book steps and the
		/// lines that clear Extra and close the archive.
		/// </summary>
		internal void Process()
		{
			this.OpenArchive();
			this.CreateExtraData();
			this.LoadHeaders();
			this.LoadBindings();
			this.LoadReferences();
			this.LoadModel();
			if (this.options.GetSecondaryFlag())
			{
				return;
			}
			this.LoadPatch();
			this.LoadSheets();
			this.LoadTable();
			this.LoadBooks();
			this.workbook.Extra = null;
			this.archive.Close();
		}

		private void LoadBindings()
		{
			// A fallback entry name is kept in case no reader can be opened for the primary one.
			string text = FeatureFlags.GetString(555420);
			string text2 = FeatureFlags.GetString(555454);
			// A label found in the header table takes the place of the default primary name.
			if (this.headers.Label != null)
			{
				text = this.headers.Label;
			}
			XmlDeserialization.ModelXmlReader bindingReader = new XmlDeserialization.ModelXmlReader(this.headers, this.archive);
			XmlTextReader xmlTextReader = PackageLoader.OpenXmlReader(this.archive, text);
			if (xmlTextReader == null)
			{
				xmlTextReader = PackageLoader.OpenXmlReader(this.archive, text2);
			}
			bindingReader.ReadBindings(xmlTextReader);
			xmlTextReader.Close();
		}

		private void LoadReferences()
		{
			if (FeatureFlags.IsSet(21956))
			{
				return;
			}
			// Each pending TableReference is read as its own document, with an optional header
			// table from a companion entry.
			ArrayList arrayList = this.headers.Pending;
			if (arrayList.Count == 0)
			{
				return;
			}
			for (int i = 0; i < arrayList.Count; i++)
			{
				TableReference reference = (TableReference)arrayList[i];
				// When the target starts with the prefix string, its first four characters are
				// removed, and the change is written back into the reference itself.
				if (reference.Target.StartsWith(FeatureFlags.GetString(555490)))
				{
					reference.Target = reference.Target.Substring(4);
				}
				string path = FeatureFlags.GetString(555502) + reference.Target;
				// The companion entry name is built from the target's directory and file name
				// joined with fixed strings, so its entry sits beside the target's.
				string text = FeatureFlags.GetString(555512) + Path.GetDirectoryName(reference.Target) + FeatureFlags.GetString(555522) + Path.GetFileName(reference.Target) + FeatureFlags.GetString(555540);
				// Stays null when the companion entry is missing, and the document is then read
				// without a header table.
				Hashtable headerTable = null;
				if (this.archive.FindEntry(text, true) != -1)
				{
					XmlTextReader xmlTextReader = PackageLoader.OpenXmlReader(this.archive, text);
					headerTable = HeaderWriter.ReadEntryTable(xmlTextReader);
					xmlTextReader.Close();
				}
				XmlTextReader source = PackageLoader.OpenXmlReader(this.archive, path);
				WorkbookXmlReader workbookReader = new WorkbookXmlReader(this.headers, headerTable);
				workbookReader.ReadDocument(source);
				source.Close();
			}
		}

		private void CreateExtraData()
		{
			this.workbook.Extra = new ExtraData(this.workbook);
		}

		private void OpenArchive()
		{
			string text = FeatureFlags.GetString(555554);
			// Any failure, whether from opening the archive or from the required entry being
			// absent, leaves this method as a FormulaException with ErrorCode.InvalidPackage.
			try
			{
				if (this.archive == null)
				{
					this.archive = PackageArchive.Open(this.stream);
				}
				if (this.archive.FindEntry(text, true) == -1)
				{
					throw new FormulaException(ErrorCode.InvalidPackage, FeatureFlags.GetString(555588));
				}
			}
			catch
			{
				throw new FormulaException(ErrorCode.InvalidPackage, FeatureFlags.GetString(555658));
			}
		}

		private void LoadModel()
		{
			string text = FeatureFlags.GetString(555728);
			bpi.ModelXmlReader modelReader = new bpi.ModelXmlReader(this.headers);
			XmlTextReader source = PackageLoader.OpenXmlReader(this.archive, text);
			modelReader.ReadDocument(source);
			source.Close();
		}

		private void LoadHeaders()
		{
			string text = FeatureFlags.GetString(555762);
			XmlTextReader source = PackageLoader.OpenXmlReader(this.archive, text);
			Hashtable headerTable = HeaderWriter.ReadEntryTable(source);
			// Every later step looks its entries up in these headers, so this must run before
			// them.
			this.headers.AssignHeaders(headerTable);
			source.Close();
		}

		private void LoadPatch()
		{
			// The patch step runs only when a header entry of the given type exists and its file
			// is present in the package; otherwise nothing happens.
			ConnectionSettings settings = HeaderWriter.FindEntryByType(this.headers.FetchHeaders(), FeatureFlags.GetString(555818));
			if (settings != null)
			{
				string text = FeatureFlags.GetString(555968) + Path.GetFileName(settings.Location);
				if (this.archive.FindEntry(text, true) != -1)
				{
					ArchiveEntry entry = this.archive.GetEntry(text);
					Stream stream = this.archive.OpenEntry(entry);
					XmlDocument pageXml = App.Xml.XmlHelper.LoadXmlFromStream(stream);
					stream.Close();
					// The patcher gets the entry name as well as the parsed document.
					DocumentPatcher patcher = new DocumentPatcher(this.headers, text);
					patcher.Apply(pageXml);
				}
			}
		}

		private void LoadSheets()
		{
			string text = FeatureFlags.GetString(555990);
			SheetReader sheetReader = new SheetReader(this.headers);
			// XmlTextReader only reads forward, so the same entry is opened twice: once for the
			// workbook pass and once for the sheet data pass.
			XmlTextReader xmlTextReader = PackageLoader.OpenXmlReader(this.archive, text);
			sheetReader.ReadWorkbook(xmlTextReader);
			xmlTextReader.Close();
			xmlTextReader = PackageLoader.OpenXmlReader(this.archive, text);
			sheetReader.ReadSheetData(xmlTextReader);
			xmlTextReader.Close();
		}

		private void LoadTable()
		{
			string text = FeatureFlags.GetString(556020);
			if (this.archive.FindEntry(text, true) != -1)
			{
				this.tableReader = new TableReader(this.headers);
				XmlTextReader xmlTextReader = PackageLoader.OpenXmlReader(this.archive, text);
				this.tableReader.ReadTable(xmlTextReader);
				xmlTextReader.Close();
			}
		}

		private void LoadBooks()
		{
			// Nothing is imported unless this flag is set.
			if (FeatureFlags.IsSet(21960))
			{
				// A reader is still needed as the handler when the package has no table entry.
				if (this.tableReader == null)
				{
					this.tableReader = new TableReader(this.headers);
				}
				Hashtable headerTable = this.headers.FetchHeaders();
				IEnumerator enumerator = this.headers.ListEntries().Values.GetEnumerator();
				while (enumerator.MoveNext())
				{
					Book book = (Book)enumerator.Current;
					// Header entries are looked up by the book's key.
					ConnectionSettings settings = (ConnectionSettings)headerTable[book.Key];
					string text = Path.GetFileName(settings.Location);
					// Only books whose location contains the given string are considered, and only
					// the file-name part of the location is used to build the entry name.
					if (settings.Location.IndexOf(FeatureFlags.GetString(556064)) != -1)
					{
						if (this.ShouldImport(book))
						{
							this.ImportBook(book, text);
						}
					}
				}
			}
		}

		/// <summary>
		/// Options decide in this order: no options means import; a FieldIndexes list, if present,
		/// decides alone; otherwise a FieldNames list is matched. For example, FieldIndexes {0, 2}
		/// imports the book with Index 2 and skips Index 1, whatever FieldNames holds.
		/// </summary>
		private bool ShouldImport(Book book)
		{
			if (!FeatureFlags.IsSet(21964))
			{
				if (this.options == null)
				{
					return true;
				}
				if (this.options.FieldIndexes != null)
				{
					for (int i = 0; i < this.options.FieldIndexes.Length; i++)
					{
						int num = this.options.FieldIndexes[i];
						if (book.Index == num)
						{
							return true;
						}
					}
					return false;
				}
				if (this.options.FieldNames == null)
				{
					return true;
				}
			}
			// Names are compared after ToLower on both sides, and null entries in the list are
			// skipped.
			for (int j = 0; j < this.options.FieldNames.Length; j++)
			{
				string text = this.options.FieldNames[j];
				if (text != null && book.Name.GetText().ToLower() == text.ToLower())
				{
					return true;
				}
			}
			return false;
		}

		private void ImportBook(Book book, string fileName)
		{
			this.ReadBook(book, fileName);
		}

		private void ReadBook(Book book, string fileName)
		{
			bool flag = true;
			if (this.options != null)
			{
				// Formulas are imported by default; only the options can turn this off.
				flag = this.options.GetImportFormulas();
			}
			string text = FeatureFlags.GetString(556118) + fileName;
			SheetXmlReader sheetXmlReader = new SheetXmlReader(this.headers, book, flag);
			XmlTextReader source = PackageLoader.OpenXmlReader(this.archive, text);
			sheetXmlReader.Handler = this.tableReader;
			sheetXmlReader.ReadWorksheet(source);
			source.Close();
		}

		/// <summary>
		/// The workbook being loaded.
		/// </summary>
		internal Workbook2 Host
		{
			get { return this.workbook; }
		}

		/// <summary>
		/// The relationship registry of the load.
		/// </summary>
		internal HeaderRegistry State
		{
			get { return this.headers; }
		}

		/// <summary>
		/// Reads a record body: its size, in 7-bit groups, then that many bytes.
		/// </summary>
		internal byte[] ReadLengthPrefixedBytes(App.Serialization.ByteReader reader)
		{
			int length = reader.Read7BitEncodedInt();
			return reader.ReadBytes(length);
		}

		/// <summary>
		/// The whole content of the named entry, or null when the package has no such entry.
		/// </summary>
		internal static byte[] ReadEntryBytes(PackageArchive archive, string name)
		{
			// A missing entry gives null instead of an exception, so callers must check.
			ArchiveEntry entry = archive.GetEntry(name);
			if (entry == null)
			{
				return null;
			}
			Stream stream = archive.OpenEntry(entry);
			try
			{
				// Reads the entry in 4096-byte chunks until Read returns zero; the entry stream is
				// closed even when reading fails.
				MemoryStream buffer = new MemoryStream();
				byte[] chunk = new byte[4096];
				int read;
				while ((read = stream.Read(chunk, 0, chunk.Length)) > 0)
				{
					buffer.Write(chunk, 0, read);
				}
				return buffer.ToArray();
			}
			finally
			{
				stream.Close();
			}
		}

		internal static XmlTextReader OpenXmlReader(PackageArchive archive, string path)
		{
			XmlTextReader reader = XmlTools.XmlHelper.OpenReader(archive, path);
			if (reader != null)
			{
				// With no resolver, external resources that a document references are not fetched
				// during parsing; a null reader is handed back to the caller unchanged.
				reader.XmlResolver = null;
			}
			return reader;
		}
	}
}
namespace Tables2
{
	internal class TableReader
	{
		private HeaderRegistry headers;

		private string namespaceUri;

		private CellSink sink;

		/// <summary>
		/// Next entry index, shared by ReadTable and ReadEntry; each entry, empty or not, takes one
		/// slot in the sink.
		/// </summary>
		private int index;

		internal TableReader(HeaderRegistry headers)
		{
			this.headers = headers;
			this.sink = this.headers.Host.GetContext().Sink;
		}

		internal void ReadTable(XmlTextReader reader)
		{
			if (FeatureFlags.IsSet(21968))
			{
				this.ReadRoot(reader);
				// A self-closing root means the table has no entries.
				if (reader.IsEmptyElement)
				{
					return;
				}
				this.index = 0;
				reader.Read();
				while (App.Xml.XmlHelper.AdvanceToElement(reader))
				{
					reader.MoveToContent();
					if (reader.NodeType != XmlNodeType.Element)
					{
						reader.Skip();
					}
					else if (reader.LocalName == FeatureFlags.GetString(556150))
					{
						// An empty entry element still uses an index, so later entries keep their
						// positions.
						if (reader.IsEmptyElement)
						{
							reader.Skip();
							ScopedName item = new ScopedName("", 0);
							this.sink.Add(item, this.index);
							this.index++;
						}
						else
						{
							this.ReadEntry(reader);
						}
					}
					else
					{
						reader.Skip();
					}
				}
			}
		}

		internal int ReadEntry(XmlTextReader reader)
		{
			string uname = null;
			System.Text.StringBuilder stringBuilder = null;
			// Holds two shorts per run: the run's start offset in the text and its style slot.
			short[] array = null;
			int num = 0;
			if (!FeatureFlags.IsSet(21972))
			{
				reader.Read();
				while (App.Xml.XmlHelper.AdvanceToElement(reader))
				{
					reader.MoveToContent();
					if (reader.NodeType == XmlNodeType.Element && reader.LocalName == FeatureFlags.GetString(556158) && !reader.IsEmptyElement)
					{
						uname = EnumTextMapper.DecodeName(reader.ReadElementString());
					}
					else if (reader.NodeType == XmlNodeType.Element && reader.LocalName == FeatureFlags.GetString(556164) && !reader.IsEmptyElement)
					{
						if (stringBuilder == null)
						{
							stringBuilder = new System.Text.StringBuilder();
							array = new short[2];
						}
						else if (num * 2 >= array.Length)
						{
							short[] array2 = new short[num * 2 + 50];
							System.Array.Copy(array, array2, array.Length);
							array = array2;
						}
						this.ReadRun(reader, stringBuilder, num, array);
						num++;
					}
					else
					{
						reader.Skip();
					}
				}
			}
			// With no runs the entry is plain text, an empty string if no name element was found.
			if (num == 0)
			{
				if (uname == null)
				{
					uname = "";
				}
				ScopedName item = new ScopedName(uname, 0);
				this.sink.Add(item, this.index);
			}
			else
			{
				int num2 = 0;
				int num3 = num;
				// A -1 slot marks a first run without a style; that run is dropped, so the rich
				// data begins with the first styled run.
				if (array[1] == -1)
				{
					num3--;
					num2 = 1;
				}
				// Each kept run becomes four bytes, its offset then its slot, as two Int16 values.
				// For example, runs "Hi" unstyled and " there" with slot 3 give pairs {0, -1, 2,
				// 3}; the first is dropped and the bytes encode offset 2, slot 3.
				byte[] array3 = new byte[num3 * 4];
				for (int i = 0; i < num3; i++)
				{
					short value = array[num2 * 2];
					short value2 = array[num2 * 2 + 1];
					num2++;
					EnumTextMapper.WriteInt16(array3, i * 4, value);
					EnumTextMapper.WriteInt16(array3, i * 4 + 2, value2);
				}
				string leftSequence = stringBuilder.ToString();
				this.sink.AddRich(leftSequence, this.index, array3);
			}
			// The index just given to this entry is returned, and the counter moves on.
			int result = this.index;
			this.index++;
			return result;
		}

		private void ReadRun(XmlTextReader reader, System.Text.StringBuilder text, int runIndex, short[] runs)
		{
			if (FeatureFlags.IsSet(21976))
			{
				return;
			}
			if (reader.IsEmptyElement)
			{
				throw new FormulaException(ErrorCode.InvalidFormat, FeatureFlags.GetString(556170));
			}
			// The run starts where the text built so far ends, so offsets count characters in the
			// joined text.
			short num = (short)text.Length;
			CellStyle cellStyle = null;
			reader.Read();
			while (App.Xml.XmlHelper.AdvanceToElement(reader))
			{
				reader.MoveToContent();
				if (reader.NodeType == XmlNodeType.Element && reader.LocalName == FeatureFlags.GetString(556208) && !reader.IsEmptyElement)
				{
					cellStyle = SheetReader.ReadStyle(reader, this.headers, FeatureFlags.GetString(556218));
				}
				else if (reader.NodeType == XmlNodeType.Element && reader.LocalName == FeatureFlags.GetString(556232) && !reader.IsEmptyElement)
				{
					string s = reader.ReadElementString();
					text.Append(EnumTextMapper.DecodeName(s));
				}
				else
				{
					reader.Skip();
				}
			}
			int num2 = 0;
			// Only the first run can be marked -1; a later run without a style gets slot 0.
			if (runIndex == 0 && cellStyle == null)
			{
				num2 = -1;
			}
			if (cellStyle != null)
			{
				// A style read from the run is turned into a slot number through the host's
				// context.
				num2 = EnumTextMapper.CreateSlotItem(cellStyle, this.headers.Host.GetContext());
			}
			runs[runIndex * 2] = num;
			runs[runIndex * 2 + 1] = (short)num2;
		}

		private void ReadRoot(XmlTextReader reader)
		{
			// Significant whitespace is reported, so spaces in text runs are kept.
			reader.WhitespaceHandling = WhitespaceHandling.Significant;
			reader.MoveToContent();
			string namespaceURI = reader.NamespaceURI;
			if (!EnumTextMapper.AcceptAnyName(namespaceURI))
			{
				throw new FormulaException(ErrorCode.InvalidFormat, FeatureFlags.GetString(556238) + namespaceURI);
			}
			if (reader.NodeType != XmlNodeType.Element || reader.LocalName != FeatureFlags.GetString(556282))
			{
				throw new FormulaException(ErrorCode.InvalidFormat, FeatureFlags.GetString(556292));
			}
			XmlNameTable nameTable = reader.NameTable;
			// The namespace is stored as the reader's name-table string, the same instance the
			// reader returns for that namespace.
			this.namespaceUri = nameTable.Add(namespaceURI);
		}
	}
}
