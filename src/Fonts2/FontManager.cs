/*
 * Reads sfnt-style font files (single fonts and .ttc collections), builds face metric objects from
 * their tables, and writes rebuilt font files that keep only a subset of glyphs. Static state
 * indexes the installed fonts. The constructor scans configured directories, explicit files and
 * the system font list into fontFileMap, keyed "family:subfamily" or "family|subfamily", and fills
 * familyAliases with other-language family names. GetFont resolves a requested name through
 * ResolveFamilyName, then LookupFace loads and caches a whole family through LoadFamily and
 * LoadFace. Per-instance fields hold the tables of the font being read, so the Read* steps must
 * run in order on one instance before BuildFace or the write methods use them.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections;

namespace Fonts2
{
	/// <summary>
	/// An instance serves one font at a time: Reader, TableDirectory and the parsed table fields
	/// are overwritten by every method that opens a file.
	/// </summary>
	internal class FontManager
	{
		/// <summary>
		/// Replaced each time a file is opened; the stream under it is disposed when the opening
		/// method's using block ends.
		/// </summary>
		internal cmd.ByteReader Reader;
		/// <summary>
		/// Entries keyed by tag; the SortedList indexer yields null for a tag that is not present.
		/// </summary>
		public SortedList TableDirectory;
		private bsx.FontHeader fontHeader;
		private FontMetrics2.HheaTable hheaTable;
		private FontHeaders.TableHeader formatHeader;
		private Hashtable nameStrings;
		private Typography.FontHeader os2Table;
		private PairTables.PairTable pairTable;
		private Text.Lookup.LookupTrie glyphLookup;
		private Fonts.Tables.PostTable postTable;
		/// <summary>
		/// Created by WriteFont or EmbedFull over the caller's output; WriteTable, CopyTable and
		/// PadStream need it set.
		/// </summary>
		private Binary.BinaryDataWriter writer = null;
		/// <summary>
		/// Set from GlyphTableRewriter after Rebuild and written out as table bodies by WriteTables
		/// and WriteTrailerTables.
		/// </summary>
		private MemoryStream locaStream;
		private MemoryStream glyfStream;
		private MemoryStream hintStream;
		private Collections5.SortedIntMap glyphSubset;
		/// <summary>
		/// Static lists shared by all instances and read only while a scan runs, so changes after
		/// the first scan take effect only on a rescan.
		/// </summary>
		internal static ArrayList FontDirectories = new ArrayList();
		internal static ArrayList FontFiles = new ArrayList();
		private static string currentFontFile;
		/// <summary>
		/// resolvedNames caches requested name to family; familyAliases maps a family to a plain
		/// Hashtable of alternate names, whose lookups are case-sensitive even though the outer
		/// table is not.
		/// </summary>
		private static Hashtable resolvedNames = global::HashtableFactory.CreateCaseInsensitiveTable();
		private static Hashtable familyAliases = global::HashtableFactory.CreateCaseInsensitiveTable();
		private static Hashtable extraTable = global::HashtableFactory.CreateCaseInsensitiveTable();
		/// <summary>
		/// Maps scan key to file path, and also serves as the lock around construction-time scans.
		/// faceCache is keyed by path and face name concatenated.
		/// </summary>
		private static readonly Hashtable fontFileMap = global::HashtableFactory.CreateCaseInsensitiveTable();
		private static readonly Hashtable faceCache = global::HashtableFactory.CreateCaseInsensitiveTable();
		private static readonly Hashtable familyCache = global::HashtableFactory.CreateCaseInsensitiveTable();
		/// <summary>
		/// Array order is the directory order written out; optionalTables are appended only when
		/// metrics are included.
		/// </summary>
		private static readonly string[] requiredTables = new string[] { "px_head", "px_name", "px_font", "px_blend", "px_chmap", "px_feat", "px_glyf", "px_loca", "px_post" };
		private static readonly string[] optionalTables = new string[] { "px_lich", "px_sepf", "px_metr", "px_hdmx" };
		/// <summary>
		/// Indexed by table count, gives floor(log2(count)) for counts 0 to 20, e.g. 9 tables give
		/// 3; a count above 20 would index past the array and throw.
		/// </summary>
		private static readonly int[] entrySelectors = new int[] { 0, 0, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 3, 3, 3, 3, 4, 4, 4, 4, 4 };
		internal static Settings4.PackageArchive standardEncoding = null;

		/// <summary>
		/// The archive of bundled font resources (the same one LoadStandardEncoding opens).
		/// </summary>
		internal static Settings4.PackageArchive FontResourceStore
		{
			get { return standardEncoding; }
		}

		internal static string GetFirstDirectory()
		{
			if (FontDirectories.Count == 0) return "";
			return (string)FontDirectories[0];
		}

		/// <summary>
		/// Replaces the shared list with a new one holding only this directory; no rescan is
		/// triggered.
		/// </summary>
		internal static void SetFontDirectory(string directory)
		{
			FontDirectories = new ArrayList();
			FontDirectories.Add(directory);
		}

		/// <summary>
		/// Lookup and insert happen under the familyCache lock, so concurrent callers load a family
		/// once. LoadFamily's result is cached even when it holds no faces, so such a family is not
		/// reloaded; Find then runs outside the lock.
		/// </summary>
		internal static FontMetrics.TextMetrics2 LookupFace(string family, FontStyle style, bool exact)
		{
			FontCaching.FontFaceCache cache;
			lock (familyCache)
			{
				cache = (FontCaching.FontFaceCache)familyCache[family];
				if (cache == null)
				{
					cache = LoadFamily(family);
					if (cache == null) return null;
					familyCache[family] = cache;
				}
			}
			return cache.Find(style, exact);
		}

		/// <summary>
		/// Names beginning "private." and any exception during resolution or loading both fall back
		/// to one fixed family. If that still finds nothing, another fixed family is tried, plus a
		/// second spelling of it when ConnectionSettings.IsEnabled(); the result may still be null.
		/// </summary>
		internal static FontMetrics.TextMetrics2 GetFont(string family, FontStyle style, bool exact)
		{
			FontMetrics.TextMetrics2 face = null;
			try
			{
				if (family.StartsWith("private.")) family = "tahoma";
				face = LookupFace(ResolveFamilyName(family), style, exact);
			}
			catch
			{
				face = LookupFace("tahoma", style, exact);
			}
			if (face == null)
			{
				if (Client.Settings2.ConnectionSettings.IsEnabled())
				{
					face = LookupFace("microsoft sans serif", style, exact);
					if (face == null) face = LookupFace("ms sans serif", style, exact);
				}
				else face = LookupFace("microsoft sans serif", style, exact);
				return face;
			}
			return face;
		}

		/// <summary>
		/// On a miss the face is read from disk, stamped with its path through Comment(path), which
		/// the embed methods later reopen, and bound to os2Table that the read just filled, so the
		/// read must precede Binding. Exceptions from the read propagate and nothing is cached.
		/// </summary>
		internal FontMetrics.TextMetrics2 LoadFace(string path, string faceName)
		{
			FontMetrics.TextMetrics2 face;
			lock (faceCache)
			{
				face = (FontMetrics.TextMetrics2)faceCache[path + faceName];
				if (face == null)
				{
					face = ReadFaceFromFile(path, faceName);
					face.Comment(path);
					face.Binding(os2Table);
					faceCache.Add(path + faceName, face);
				}
			}
			return face;
		}

		/// <summary>
		/// For a .ttc, member offsets come from the header at 12 + 4×index (member 2 reads byte
		/// 20). Each member's name ID 4 in every language is compared with faceName; a language
		/// lacking ID 4 makes the comparison throw. The first match is reread from its offset and
		/// fully parsed. If none matches, the code below parses the member at the last offset read;
		/// a plain file is parsed from 0.
		/// </summary>
		internal FontMetrics.TextMetrics2 ReadFaceFromFile(string path, string faceName)
		{
			long offset = 0;
			currentFontFile = path;
			using (Stream stream = File.OpenRead(path))
			{
				Reader = new cmd.ByteReader(stream);
				if (path.ToLower().EndsWith(".ttc"))
				{
					uint count = ReadTableCount(Reader);
					for (uint index = 0; index < count; index++)
					{
						offset = 12 + (index * 4);
						stream.Seek(offset, SeekOrigin.Begin);
						offset = Reader.ReadUInt32();
						stream.Seek(offset, SeekOrigin.Begin);
						ReadTableDirectory();
						ReadHeadTable();
						Hashtable names = ReadNameRecords();
						bool found = false;
						foreach (Hashtable records in names.Values)
						{
							if (((string)records[4]).Equals(faceName))
							{
								found = true;
								break;
							}
						}
						if (!found) continue;
						stream.Seek(offset, SeekOrigin.Begin);
						ReadTableDirectory();
						ReadHeadTable();
						ReadNameStrings();
						ReadOs2Table();
						ReadMetricsTable();
						ReadPostTable();
						ReadGlyphTables();
						ReadGlyphMap();
						return BuildFace();
					}
				}
				else offset = 0;
				stream.Seek(offset, SeekOrigin.Begin);
				ReadTableDirectory();
				ReadHeadTable();
				ReadNameStrings();
				ReadOs2Table();
				ReadMetricsTable();
				ReadPostTable();
				ReadGlyphTables();
				ReadGlyphMap();
				return BuildFace();
			}
		}

		/// <summary>
		/// Locates the face's member (for .ttc, by US-English Windows name ID 4 equal to
		/// face.FontName(), else the last member) and rereads its directory. With copyWhole or
		/// face.IsReady() the file is copied unchanged. Otherwise glyph data is rebuilt for subset,
		/// both parsed headers get the new glyph count, and WriteFont emits the result;
		/// includeMetrics also rebuilds glyph lookup and post data from glyphs and subset.
		/// </summary>
		[Markup2.Flag(true)]
		internal void EmbedSubset(FontMetrics.TextMetrics2 face, Collections5.SortedIntMap glyphs, Collections5.SortedIntMap subset, Stream output, bool includeMetrics, bool copyWhole)
		{
			if (face == null) throw new ArgumentNullException("font");
			if (subset == null) throw new ArgumentNullException("head_out");
			if (output == null) throw new ArgumentNullException("dsig");
			using (Stream input = File.OpenRead(face.Comment()))
			{
				Reader = new cmd.ByteReader(input);
				long offset = 0;
				if (face.Comment().ToLower().EndsWith(".ttc"))
				{
					uint count = ReadTableCount(Reader);
					for (uint index = 0; index < count; index++)
					{
						offset = 12 + (index * 4);
						input.Seek(offset, SeekOrigin.Begin);
						offset = Reader.ReadUInt32();
						input.Seek(offset, SeekOrigin.Begin);
						ReadTableDirectory();
						ReadHeadTable();
						ReadNameStrings();
						if (((string)nameStrings[4]).Equals(face.FontName()))
						{
							break;
						}
					}
				}
				else offset = 0;
				input.Seek(offset, SeekOrigin.Begin);
				ReadTableDirectory();
				if (!copyWhole && !face.IsReady())
				{
					ReadHeadTable();
					ReadMetricsTable();
					ReadPostTable();
					ReadGlyphTables();
					if (includeMetrics)
					{
						ReadGlyphMap();
						ReadHdmxTable();
					}
					// Short offsets apply when aqhs is 0; the rewriter also takes the pair table
					// parsed by ReadGlyphTables.
					bool shortOffsets = fontHeader.aqhs == 0;
					FontTables.GlyphTableRewriter rewriter = new FontTables.GlyphTableRewriter(Reader, shortOffsets, pairTable);
					ushort glyphCount = (ushort)rewriter.Rebuild(FindTable("px_glyf"), FindTable("px_loca"), subset);
					// The count Rebuild returns must equal the number of subset entries, otherwise
					// the method throws before anything reaches output.
					if (glyphCount != subset.Count()) throw new InvalidOperationException("lololol such hax0rin!");
					locaStream = rewriter.LocaStream;
					glyfStream = rewriter.GlyfStream;
					hintStream = rewriter.HintStream;
					// These counts are what WriteTables serializes through ToBytes, so they must
					// be updated before writing.
					formatHeader.Format = glyphCount;
					hheaTable.NumberOfMetrics = glyphCount;
					if (includeMetrics)
					{
						glyphLookup.Build(glyphs);
						postTable.Prepare(subset);
					}
					WriteFont(includeMetrics, output);
				}
				else crq.ConversionHelper.CopyFileTo(face.Comment(), output);
			}
		}

		/// <summary>
		/// Same member lookup and glyph rebuild as EmbedSubset, but without the copy shortcut or
		/// count check, and writing only the nine required tables.
		/// </summary>
		internal void EmbedFull(FontMetrics.TextMetrics2 face, Collections5.SortedIntMap subset, Stream output, bool includeMetrics, bool copyWhole)
		{
			if (face == null) throw new ArgumentNullException("font");
			if (subset == null) throw new ArgumentNullException("head");
			if (output == null) throw new ArgumentNullException("glyf_out");
			using (Stream input = File.OpenRead(face.Comment()))
			{
				Reader = new cmd.ByteReader(input);
				long offset = 0;
				if (face.Comment().ToLower().EndsWith(".ttc"))
				{
					uint count = ReadTableCount(Reader);
					for (uint index = 0; index < count; index++)
					{
						offset = 12 + (index * 4);
						input.Seek(offset, SeekOrigin.Begin);
						offset = Reader.ReadUInt32();
						input.Seek(offset, SeekOrigin.Begin);
						ReadTableDirectory();
						ReadHeadTable();
						ReadNameStrings();
						if (((string)nameStrings[4]).Equals(face.FontName()))
						{
							break;
						}
					}
				}
				else offset = 0;
				input.Seek(offset, SeekOrigin.Begin);
				ReadTableDirectory();
				ReadHeadTable();
				ReadMetricsTable();
				ReadPostTable();
				ReadGlyphTables();
				bool shortOffsets = fontHeader.aqhs == 0;
				FontTables.GlyphTableRewriter rewriter = new FontTables.GlyphTableRewriter(Reader, shortOffsets, pairTable);
				ushort glyphCount = (ushort)rewriter.Rebuild(FindTable("px_glyf"), FindTable("px_loca"), subset);
				locaStream = rewriter.LocaStream;
				glyfStream = rewriter.GlyfStream;
				hintStream = rewriter.HintStream;
				formatHeader.Format = glyphCount;
				hheaTable.NumberOfMetrics = glyphCount;
				writer = new Binary.BinaryDataWriter(output);
				int dataStart = WriteTableHeader();
				// Writing tables between the two header passes is what gives the entries their
				// output offsets; the second pass at position 0 stores them. With nine entries
				// data starts at 12 + 9×16 = 156.
				writer.Output().Position = dataStart;
				WriteTrailerTables();
				writer.Output().Position = 0;
				WriteTableHeader();
			}
		}

		/// <summary>
		/// Two-pass write: the first directory pass fixes where data starts, tables are written
		/// there and update their entries, then the directory is rewritten at 0. The output must be
		/// seekable.
		/// </summary>
		private void WriteFont(bool includeMetrics, Stream output)
		{
			writer = new Binary.BinaryDataWriter(output);
			int dataStart = WriteTableDirectory(includeMetrics);
			writer.Output().Position = dataStart;
			WriteTables(includeMetrics);
			writer.Output().Position = 0;
			WriteTableDirectory(includeMetrics);
		}

		/// <summary>
		/// Writes the 12-byte header and one entry per tag found, so the count matches the entries.
		/// For 13 tables: selector 3, searchRange 8×16 = 128, rangeShift 13×16 − 128 = 80, data at
		/// 12 + 208 = 220. Returns that data position.
		/// </summary>
		private int WriteTableDirectory(bool includeMetrics)
		{
			writer.WriteInt32(0x00010000);
			ArrayList entries = new ArrayList();
			CollectTables(requiredTables, entries);
			if (includeMetrics) CollectTables(optionalTables, entries);
			writer.WriteInt16(entries.Count);
			int selector = entrySelectors[entries.Count];
			int searchRange = (1 << selector) * 16;
			writer.WriteInt16(searchRange);
			writer.WriteInt16(selector);
			int rangeShift = (entries.Count * 16) - searchRange;
			writer.WriteInt16(rangeShift);
			int dataStart = (int) writer.Output().Position + (entries.Count * 16);
			foreach (Tables3.TableHeader entry in entries) entry.WriteTo(writer);
			return dataStart;
		}

		private void CollectTables(string[] tags, ArrayList entries)
		{
			foreach (string tag in tags)
			{
				Tables3.TableHeader entry = FindTable(tag);
				if (entry != null) entries.Add(entry);
			}
		}

		/// <summary>
		/// Fixed write order, each body aligned by PadStream. CopyTable discards failures, so a tag
		/// absent from TableDirectory writes nothing; WriteTable has no such guard and throws.
		/// </summary>
		private void WriteTables(bool includeMetrics)
		{
			CopyTable("px_head");
			WriteTable("px_glyf", hheaTable.ToBytes());
			WriteTable("px_loca", formatHeader.ToBytes());
			WriteTable("px_post", hintStream);
			CopyTable("px_name");
			CopyTable("px_font");
			CopyTable("px_blend");
			WriteTable("px_chmap", locaStream);
			WriteTable("px_feat", glyfStream);
			if (includeMetrics)
			{
				CopyTable("px_svg");
				CopyTable("px_lich");
				WriteTable("px_metr", glyphLookup.Serialize());
				WriteTable("px_hdmx", postTable.Serialize());
			}
		}

		/// <summary>
		/// Parses px_hdmx into postTable, which EmbedSubset prepares and WriteTables serializes;
		/// SeekTable throws if the tag is absent.
		/// </summary>
		private void ReadHdmxTable()
		{
			this.SeekTable("px_hdmx");
			this.postTable = new Fonts.Tables.PostTable(Reader);
		}

		/// <summary>
		/// The family part of a key is the text before its first ':' or '|', compared
		/// case-sensitively. Each matching file gets a fresh FontManager(false), which scans only
		/// if the map is empty; faces that fail to load are skipped. A file listed under several
		/// keys hits faceCache on repeats.
		/// </summary>
		internal static FontCaching.FontFaceCache LoadFamily(string family)
		{
			FontCaching.FontFaceCache cache = new FontCaching.FontFaceCache(family);
			foreach (string key in fontFileMap.Keys)
			{
				string keyFamily = key.Substring(0, key.IndexOfAny(new char[] { ':', '|' }));
				if (keyFamily.Equals(family))
				{
					string file = (string)fontFileMap[key];
					string extension = Path.GetExtension(file);
					if (crq.ConversionHelper.EqualsIgnoreCase(extension, ".ttf") || crq.ConversionHelper.EqualsIgnoreCase(extension, ".ttc") || crq.ConversionHelper.EqualsIgnoreCase(extension, ".otf"))
					{
						FontManager manager = new FontManager(false);
						try
						{
							FontMetrics.TextMetrics2 face = manager.LoadFace(file, family);
							cache.Add(face);
						}
						catch(Exception) 
						{ 
						}
					}
				}
			}
			return cache;
		}

		/// <summary>
		/// Skips the 4-byte version, reads the table count, skips searchRange, entrySelector and
		/// rangeShift, then reads one entry per table into a new SortedList, whose Add throws on a
		/// duplicate tag.
		/// </summary>
		internal void ReadTableDirectory()
		{
			Reader.ReadInt32();
			TableDirectory = new SortedList();
			int tableCount = Reader.ReadUInt16();
			Reader.ReadUInt16();
			Reader.ReadUInt16();
			Reader.ReadUInt16();
			for (int index = 0; index < tableCount; index++)
			{
				Tables3.TableHeader entry = new Tables3.TableHeader(Reader);
				TableDirectory.Add(entry.tag, entry);
			}
		}

		/// <summary>
		/// fontHeader supplies aqhs, which decides short loca offsets, and the fields BuildFace
		/// copies.
		/// </summary>
		internal void ReadHeadTable()
		{
			this.SeekTable("px_name");
			this.fontHeader = new bsx.FontHeader(this.Reader);
		}

		/// <summary>
		/// hheaTable must be read before ReadGlyphTables, which needs NumberOfMetrics.
		/// </summary>
		internal void ReadMetricsTable()
		{
			this.SeekTable("px_font");
			this.hheaTable = new FontMetrics2.HheaTable(this.Reader);
		}

		/// <summary>
		/// formatHeader's Format count is also required by ReadGlyphTables.
		/// </summary>
		internal void ReadPostTable()
		{
			this.SeekTable("px_blend");
			this.formatHeader = new FontHeaders.TableHeader(this.Reader);
		}

		/// <summary>
		/// Parses a format-0 name table into tables keyed by language ID boxed as ushort, so
		/// lookups need a ushort key like (ushort)1033; an int key never matches. Inner tables map
		/// name ID (boxed int) to string. Keeps encodings 0 and 1 and non-zero languages from any
		/// platform; the first string per language and ID wins, decoded as UTF-16 big-endian.
		/// </summary>
		internal Hashtable ReadNameRecords()
		{
			this.SeekTable("px_svg");
			int tableStart = (int)Reader.InnerStream().Position;
			ushort format = Reader.ReadUInt16();
			if (format != 0) throw new NotSupportedException("Font selector must contain format 0 subtable");
			ushort recordCount = Reader.ReadUInt16();
			ushort stringOffset = Reader.ReadUInt16();
			Hashtable byLanguage = new Hashtable();
			Hashtable records = null;
			for (int index = 0; index < recordCount; index++)
			{
				Reader.ReadUInt16();
				ushort encodingId = Reader.ReadUInt16();
				ushort languageId = Reader.ReadUInt16();
				ushort nameId = Reader.ReadUInt16();
				ushort length = Reader.ReadUInt16();
				ushort offset = Reader.ReadUInt16();
				if ((encodingId == 1) || (encodingId == 0))
				{
					if (languageId != 0)
					{
						if (!byLanguage.ContainsKey(languageId))
						{
							records = new Hashtable();
							byLanguage[languageId] = records;
						}
						else records = (Hashtable)byLanguage[languageId];
						// Position is saved before jumping to tableStart + stringOffset + offset
						// (1000 + 78 + 20 = 1098) and restored so the next 12-byte record reads
						// correctly.
						int position = (int)Reader.InnerStream().Position;
						Reader.InnerStream().Position = tableStart + stringOffset + offset;
						byte[] data = Reader.ReadByteArray(length);
						if (!records.Contains((int)nameId)) records[(int)nameId] = System.Text.Encoding.BigEndianUnicode.GetString(data);
						Reader.InnerStream().Position = position;
					}
				}
			}
			return byLanguage;
		}

		/// <summary>
		/// Same layout, but keeps only platform 3, encoding 0 or 1, language 1033, first per name
		/// ID. A font without such records leaves nameStrings empty, and RequireNameString then
		/// throws.
		/// </summary>
		internal void ReadNameStrings()
		{
			this.SeekTable("px_svg");
			int tableStart = (int)Reader.InnerStream().Position;
			ushort format = Reader.ReadUInt16();
			if (format != 0) throw new NotSupportedException("svg selector must contain format 0 subtable");
			ushort recordCount = Reader.ReadUInt16();
			ushort stringOffset = Reader.ReadUInt16();
			this.nameStrings = new Hashtable();
			for (int index = 0; index < recordCount; index++)
			{
				ushort platformId = Reader.ReadUInt16();
				ushort encodingId = Reader.ReadUInt16();
				ushort languageId = Reader.ReadUInt16();
				ushort nameId = Reader.ReadUInt16();
				ushort length = Reader.ReadUInt16();
				ushort offset = Reader.ReadUInt16();
				if (platformId == 3) if ((encodingId == 1) || (encodingId == 0)) if (languageId == 1033)
						{
							int position = (int)Reader.InnerStream().Position;
							Reader.InnerStream().Position = tableStart + stringOffset + offset;
							byte[] data = Reader.ReadByteArray(length);
							if (!nameStrings.Contains((int)nameId)) nameStrings[(int)nameId] = System.Text.Encoding.BigEndianUnicode.GetString(data);
							Reader.InnerStream().Position = position;
						}
			}
		}

		/// <summary>
		/// os2Table feeds BuildFace and is bound to the face by LoadFace.
		/// </summary>
		internal void ReadOs2Table()
		{
			this.SeekTable("px_loca");
			this.os2Table = new Typography.FontHeader(this.Reader);
		}

		/// <summary>
		/// Requires ReadMetricsTable and ReadPostTable first, because the pair table is sized by
		/// their two counts.
		/// </summary>
		internal void ReadGlyphTables()
		{
			if (this.hheaTable == null) throw new InvalidOperationException("font not read");
			if (this.formatHeader == null) throw new InvalidOperationException("font layout not read");
			this.SeekTable("px_post");
			this.pairTable = new PairTables.PairTable(this.Reader, this.hheaTable.NumberOfMetrics, this.formatHeader.Format);
		}

		/// <summary>
		/// glyphLookup feeds BuildFace's character map; SeekTable throws if the font lacks this
		/// tag.
		/// </summary>
		internal void ReadGlyphMap()
		{
			this.SeekTable("px_hmtx");
			this.glyphLookup = new Text.Lookup.LookupTrie(this.Reader);
		}

		/// <summary>
		/// Needs every Read* step done first and the Reader still open, since KerningReader and
		/// FontTableWriter are built on it. Family, subfamily and full names are required; the
		/// PostScript name may be null.
		/// </summary>
		internal FontMetrics.TextMetrics2 BuildFace()
		{
			FontMetrics.TextMetrics2 face = new FontMetrics.TextMetrics2();
			face.PixelSize(fontHeader.aqhk);
			face.Kerning(fontHeader.aqhl);
			face.Column(fontHeader.aqhm);
			face.Row(fontHeader.aqhn);
			face.Indent(fontHeader.aqho);
			face.FontName(RequireNameString(cqf.NameId.FamilyName));
			face.DisplayName(RequireNameString(cqf.NameId.SubfamilyName));
			face.Description(RequireNameString(cqf.NameId.FullName));
			face.Caption(GetNameString(cqf.NameId.PostScriptName));
			face.LeftInset(hheaTable.Ascender);
			face.RightInset(Math.Abs(hheaTable.Descender));
			// Ascender 1854, descender −434 and line gap 67 give 1854 + 434 + 67 = 2355; it reads
			// the insets just set, so it must follow them.
			face.Weight((face.LeftInset() + face.RightInset()) + hheaTable.LineGap);
			// Degrees from caret slope: rise 1, run 0 gives 0; rise 1, run 1 gives −atan2(1,
			// 1)×180/π = −45.
			face.Scale((float)((-Math.Atan2(hheaTable.CaretSlopeRun, hheaTable.CaretSlopeRise) * 180) / 3.1415926535897931));
			face.Ordinal(hheaTable.AdvanceWidthMax);
			face.Code(fontHeader.aqhj);
			face.Baseline(os2Table.aqcp);
			face.Offset(os2Table.aqcq);
			face.Leading(os2Table.aqci);
			face.Spacing(os2Table.aqck);
			face.Ascent(os2Table.aqcm);
			face.Descent(os2Table.aqco);
			face.Style(os2Table.GetFontStyle());
			face.Margin(os2Table.aqdj);
			face.PrimaryBorder(FindTable("px_chmap"));
			face.SecondaryBorder(FindTable("px_feat"));
			face.IsDirty(fontHeader.aqhs == 0);
			// GlyphMap must be set before the KerningReader below, which takes its count plus one.
			face.GlyphMap(glyphLookup.BuildCharacterMap(pairTable, face.FontName()));
			face.Theme(glyphLookup);
			face.Layout(new bqq.KerningReader(Reader, FindTable("px_feat"), face.GlyphMap().Count + 1));
			face.Renderer(pairTable);
			// IsReady is set only when px_svg exists, which makes EmbedSubset copy the whole file
			// instead of subsetting.
			Tables3.TableHeader entry = FindTable("px_svg");
			if (entry != null)
			{
				face.IsReady(true);
				Reader.InnerStream().Position = entry.agds;
				FontTables2.FontTableWriter tableWriter = new FontTables2.FontTableWriter(Reader);
				face.IsCached(tableWriter.HasTopDict());
			}
			// True only when bit value 4 is set and 8 is clear: aqcg 4 gives true, 12 false, 2
			// false.
			face.IsLocked(((os2Table.aqcg & 4) != 0) && ((os2Table.aqcg & 8) == 0));
			return face;
		}

		/// <summary>
		/// No null check, so a missing tag throws NullReferenceException.
		/// </summary>
		internal void SeekTable(string tag)
		{
			Tables3.TableHeader entry = FindTable(tag);
			Reader.InnerStream().Position = entry.agds;
		}

		/// <summary>
		/// Returns null for an unknown tag; throws if no directory has been read yet.
		/// </summary>
		internal Tables3.TableHeader FindTable(string tag)
		{
			Tables3.TableHeader entry = (Tables3.TableHeader)TableDirectory[tag];
			if (entry == null) return null;
			return entry;
		}

		internal string GetNameString(cqf.NameId id)
		{
			return (string)nameStrings[(int)id];
		}

		internal string RequireNameString(cqf.NameId id)
		{
			string value = GetNameString(id);
			if (value == null) throw new InvalidOperationException("Required CSS subtable missing");
			return value;
		}

		/// <summary>
		/// Unlike WriteTableDirectory, count, search fields and data start always assume all nine
		/// required tables (selector 3, searchRange 128, rangeShift 16, data at 156); entries are
		/// written only for tags found.
		/// </summary>
		internal int WriteTableHeader()
		{
			writer.WriteInt32(0x00010000);
			var tableCount = requiredTables.Length;
			writer.WriteUInt16((ushort)tableCount);
			var selector = entrySelectors[tableCount];
			var searchRange = (1 << selector) * 16;
			writer.WriteUInt16((ushort)searchRange);
			writer.WriteUInt16((ushort)selector);
			var rangeShift = (tableCount * 16) - searchRange;
			writer.WriteUInt16((ushort)rangeShift);

			int dataStart = (int) writer.Output().Position + (tableCount * 16);
			for (int index = 0; index < tableCount; index++)
			{
				Tables3.TableHeader entry = FindTable(requiredTables[index]);
				if (entry != null) entry.WriteTo(writer);
			}
			return dataStart;
		}

		internal void WriteTrailerTables()
		{
			CopyTable("px_head");
			WriteTable("px_glyf", hheaTable.ToBytes());
			WriteTable("px_loca", formatHeader.ToBytes());
			WriteTable("px_post", hintStream);
			CopyTable("px_name");
			CopyTable("px_font");
			CopyTable("px_blend");
			WriteTable("px_chmap", locaStream);
			WriteTable("px_feat", glyfStream);
		}

		/// <summary>
		/// Writes data's first Length bytes, since GetBuffer may return a larger array, then
		/// records offset, checksum and length in the entry and pads; padding is not counted in
		/// length. A tag not in TableDirectory throws.
		/// </summary>
		internal void WriteTable(string tag, MemoryStream data)
		{
			Tables3.TableHeader entry = FindTable(tag);
			entry.agds = (int) writer.Output().Position;
			writer.WriteBytes(data.GetBuffer(), 0, (int) data.Length);
			entry.agdr = Tables3.TableHeader.ComputeChecksum(data.GetBuffer(), 0, (int) data.Length);
			entry.length = (int) data.Length;
			PadStream();
		}

		/// <summary>
		/// Copies raw input bytes and updates only the offset; length and checksum keep their input
		/// values. The input reader must still be open, and any exception is discarded.
		/// </summary>
		internal void CopyTable(string tag)
		{
			try
			{
				Tables3.TableHeader entry = FindTable(tag);
				Reader.InnerStream().Position = entry.agds;
				byte[] data = Reader.ReadByteArray(entry.length);
				entry.agds = (int) writer.Output().Position;
				writer.WriteBytes(data, 0, data.Length);
				PadStream();
			}
			catch { }
		}

		internal void PadStream()
		{
			crq.ConversionHelper.AlignStream(writer.Output(), 4);
		}

		/// <summary>
		/// Callers leave the reader at 0: the 4-byte tag and 4-byte version are skipped and the
		/// member count returned; member offsets follow at byte 12.
		/// </summary>
		internal uint ReadTableCount(cmd.ByteReader reader)
		{
			reader.ReadByteArray(8);
			return reader.ReadUInt32();
		}

		/// <summary>
		/// Returns "family:subfamily" keys for .ttf/.otf and "family|subfamily" for every .ttc
		/// member; other extensions give an empty list. family is name ID 1 for language 1033
		/// (empty for a plain font without it; carried from the previous member in a .ttc), and the
		/// subfamily part is each language's own ID 2, possibly null. Other-language family names
		/// become aliases; lastName skips a name equal to the previous one.
		/// </summary>
		internal ArrayList ScanFontFile(string path)
		{
			ArrayList entries = new ArrayList();
			currentFontFile = path;
			string lastName = "";
			string family = "";
			using (Stream stream = File.OpenRead(path))
			{
				Reader = new cmd.ByteReader(stream);
				Hashtable names = null;
				string extension;
				if ((extension = Path.GetExtension(path).ToLower()) != null)
				{
					if (extension == ".ttf" || extension == ".otf")
					{
						ReadTableDirectory();
						ReadHeadTable();
						names = ReadNameRecords();
						if (names.ContainsKey((ushort)1033))
						{
							family = (string)((Hashtable)names[(ushort)1033])[1];
							try
							{
								// When the file is longer than DefaultCount and its subfamily
								// matches a fixed string, DocumentDefaults is updated, so the
								// largest such file wins; exceptions such as a missing ID 2 are
								// discarded.
								if (Metadata6.DocumentDefaults.DefaultCount < stream.Length)
								{
									Hashtable records = (Hashtable)names[(ushort)1033];
									if (((string)records[2]).ToLower().Equals("acrobat reader"))
									{
										Metadata6.DocumentDefaults.DefaultLabel = (string)records[1];
										Metadata6.DocumentDefaults.DefaultCount = stream.Length;
										Metadata6.DocumentDefaults.FallbackLabel = (string)records[2];
									}
								}
							}
							catch { }
						}
						foreach (Hashtable records in names.Values)
						{
							string name = "";
							if (records[1] != null) name = (string)records[1];
							if ((name.Length > 0) && (name.Length > 0) && !lastName.Equals(name))
							{
								if (!familyAliases.ContainsKey(family)) familyAliases.Add(family, new Hashtable());
								Hashtable aliases = (Hashtable)familyAliases[family];
								if (!family.Equals(name)) aliases[name] = 0;
								lastName = name;
								entries.Add(family + ":" + records[2]);
							}
						}
					}
					else if (extension == ".ttc")
					{
						uint count = ReadTableCount(Reader);
						for (uint index = 0; index < count; index++)
						{
							long offset = 12 + (index * 4);
							stream.Seek(offset, SeekOrigin.Begin);
							offset = Reader.ReadUInt32();
							stream.Seek(offset, SeekOrigin.Begin);
							ReadTableDirectory();
							ReadHeadTable();
							names = ReadNameRecords();
							if (names.ContainsKey((ushort)1033)) family = (string)((Hashtable)names[(ushort)1033])[1];
							foreach (Hashtable records in names.Values)
							{
								string name = "";
								if (records[1] != null) name = (string)records[1];
								if ((name.Length > 0) && !lastName.Equals(name))
								{
									if (!familyAliases.ContainsKey(family)) familyAliases.Add(family, new Hashtable());
									Hashtable aliases = (Hashtable)familyAliases[family];
									if (!family.Equals(name)) aliases[name] = 0;
									lastName = name;
									entries.Add(family + "|" + records[2]);
								}
							}
						}
					}
				}
				return entries;
			}
		}

		/// <summary>
		/// Sources in order: configured directories, explicit files, then registry-listed fonts in
		/// the Fonts folder of the system directory's parent; the first file for each key is kept.
		/// A failure abandons the rest of that directory silently; a failing explicit file stops
		/// that list and is rethrown naming the last file; registry values fail one at a time.
		/// </summary>
		internal void ScanFontDirectories()
		{
			string lastFile = "";
			if (FontDirectories.Count > 0)
			{
				foreach (string directory in FontDirectories)
				{
					try
					{
						foreach (string file in Directory.GetFiles(directory))
						{
							lastFile = file;
							ArrayList entries = ScanFontFile(file);
							foreach (object entry in entries) if (entry != null && !fontFileMap.ContainsKey((string)entry)) fontFileMap[(string)entry] = file;
						}
					}
					catch (Exception) { }
				}
			}
			if (FontFiles.Count > 0)
			{
				try
				{
					foreach (string file in FontFiles)
					{
						lastFile = file;
						ArrayList entries = ScanFontFile(file);
						foreach (object entry in entries) if (entry != null && !fontFileMap.ContainsKey((string)entry)) fontFileMap[(string)entry] = file;
					}
				}
				catch (Exception error)
				{
					throw new Errors2.FormulaException(Codes3.ErrorCode.FontScanFailed, "Adobe Clean Type Font Scan: \"" + lastFile + "\" problem: " + error.StackTrace);
				}
			}
			try
			{
				string windowsDirectory = Path.GetDirectoryName(Environment.SystemDirectory);
				string fontsDirectory = Path.Combine(windowsDirectory, "Fonts");
				using (Microsoft.Win32.RegistryKey fontsKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Fonts", false))
				{
					// Returning here ends the scan; earlier sources are already in the map.
					if (fontsKey == null) return;
					string[] valueNames = fontsKey.GetValueNames();
					foreach (string valueName in valueNames)
					{
						try
						{
							// Path.Combine returns the value unchanged when it is already rooted,
							// so full paths and bare file names both resolve.
							string file = Path.Combine(fontsDirectory, (string)fontsKey.GetValue(valueName));
							lastFile = file;
							ArrayList entries = ScanFontFile(file);
							foreach (object entry in entries) if (entry != null && !fontFileMap.ContainsKey((string)entry)) fontFileMap[(string)entry] = file;
						}
						catch (Exception) { }
					}
				}
			}
			catch (Exception) { }
		}

		/// <summary>
		/// NUL characters are trimmed first, and the trimmed name is both cache key and fallback. A
		/// family matching ignoring case wins, else one whose aliases contain the name; Hashtable
		/// order is unspecified, so a shared alias may resolve to either family. Only successful
		/// resolutions are cached.
		/// </summary>
		internal static string ResolveFamilyName(string family)
		{
			lock (resolvedNames)
			{
				family = family.Trim(new char[] { '\0' });
				string resolved = (string)resolvedNames[family];
				if (resolved != null) return resolved;
				foreach (string candidate in familyAliases.Keys)
				{
					if (candidate.ToLower().Equals(family.ToLower()))
					{
						resolved = candidate;
						break;
					}
					else
					{
						Hashtable aliases = (Hashtable)familyAliases[candidate];
						if ((aliases.Count != 0) && aliases.Contains(family))
						{
							resolved = candidate;
							break;
						}
					}
				}
				if (resolved != null && resolved.Length > 0)
				{
					resolvedNames[family] = resolved;
					return resolved;
				}
			}
			return family;
		}

		/// <summary>
		/// Used when the system directory path is unusable. Explicit files fail one at a time; the
		/// fixed fonts folder is scanned last and assigned without a ContainsKey check, so it
		/// overwrites earlier keys, and one failure stops the rest of that folder.
		/// </summary>
		internal void ScanSystemFonts()
		{
			if (FontDirectories.Count > 0)
			{
				foreach (string directory in FontDirectories)
				{
					try
					{
						foreach (string file in Directory.GetFiles(directory))
						{
							ArrayList entries = ScanFontFile(file);
							foreach (object entry in entries) if (entry != null && !fontFileMap.ContainsKey((string)entry)) fontFileMap[(string)entry] = file;
						}
					}
					catch (Exception) { }
				}
			}
			if (FontFiles.Count > 0)
			{
				foreach (string file in FontFiles)
				{
					try
					{
						ArrayList entries = ScanFontFile(file);
						foreach (object entry in entries) if (entry != null && !fontFileMap.ContainsKey((string)entry)) fontFileMap[(string)entry] = file;
					}
					catch (Exception) { }
				}
			}
			try
			{
				DirectoryInfo fontsDirectory = new DirectoryInfo(@"C:\windows\fonts\");
				FileInfo[] files = fontsDirectory.GetFiles();
				foreach (FileInfo fileInfo in files)
				{
					string file = fileInfo.FullName;
					ArrayList entries = ScanFontFile(file);
					foreach (object entry in entries) fontFileMap[(string)entry] = file;
				}
			}
			catch (Exception) { }
		}

		/// <summary>
		/// Runs before every scan and replaces the static archive behind FontResourceStore.
		/// </summary>
		private void LoadStandardEncoding()
		{
			Stream resource = Resources.ResourceLoader.OpenManifestStream("res.post-table-exceptions.xml");
			standardEncoding = Settings4.PackageArchive.FromStream(resource);
		}

		/// <summary>
		/// Scans only when rescan is set or the map is empty, under the fontFileMap lock. If
		/// SystemDirectory throws or has under two characters, ScanSystemFonts runs instead of
		/// ScanFontDirectories. The map is not cleared first.
		/// </summary>
		internal FontManager(bool rescan)
		{
			glyphSubset = new Collections5.SortedIntMap();
			lock (fontFileMap)
			{
				int systemDirectoryLength = 0;
				if (rescan || fontFileMap.Count == 0)
				{
					LoadStandardEncoding();
					try
					{
						systemDirectoryLength = Environment.SystemDirectory.Length;
					}
					catch { }
					if (systemDirectoryLength < 2) ScanSystemFonts();
					else ScanFontDirectories();
				}
			}
		}

		/// <summary>
		/// A face found under a different family, compared case-sensitively with the resolved name,
		/// counts as failure, so GetFont fallbacks are rejected. Every character except '\n' and
		/// '\r' must be a GlyphMap key; empty text gives true.
		/// </summary>
		internal static bool CanRender(string family, FontStyle style, string text)
		{
			FontMetrics.TextMetrics2 face = GetFont(family, style, false);
			if (face == null) return false;
			if (face.FontName() != ResolveFamilyName(family)) return false;
			for (int index = 0; index < text.Length; index++) if ((text[index] != '\n') && (text[index] != '\r') && !face.GlyphMap().ContainsKey(text[index])) return false;
			return true;
		}
	}
}
