/*
 * Holds the state of one web export of a workbook and opens its output streams. The constructor
 * derives the output folders from the target, builds the helper objects, then picks the sheets to
 * export and collects their hyperlinks whose classification is 2. OpenOutput, OpenSection,
 * OpenIndex and OpenNamed either create a supplementary stream through the document model,
 * recording it in writtenPaths and openedStreams, or, given an existing writer, append a header
 * block to that writer instead. GetWriter does the same for the main page. FileListWriter closes
 * the recorded streams when it opened the index itself.
 */
using System;
using System.Collections;
using System.IO;
using Config2;
using Spreadsheet3;
using TextFormatting;
namespace FontSources
{
    class FontSourceContext
    {
        internal Metadata7.Workbook2 fontCollection;

        internal string fontName;

        internal string baseName;

        internal string title;

        internal string extension;

        internal string label;

        /// <summary>
        /// This is the caller's output stream; when it is set, the main page is written to it
        /// instead of to a file.
        /// </summary>
        internal Stream inputStream;

        internal string baseDirectory;

        /// <summary>
        /// This is the supplementary folder as pages link to it: folderName, or baseName when
        /// folderName is empty.
        /// </summary>
        internal string tempDirectory;

        /// <summary>
        /// This is the full folder of the target and always ends with a separator. It is null when
        /// neither a path nor an output directory is given.
        /// </summary>
        internal string rootDirectory;

        internal ArrayList pendingFaces;

        /// <summary>
        /// These are the sheets to export; the sheet at position i gets number i + 1 in file names.
        /// </summary>
        internal ArrayList selectedFaces;

        private TextMeasuring.TextMetrics2 options;

        private Indexing.MemberIndex resolver;

        private Formatting3.CellStyle catalog;

        private Hashtable mappings; 

        private bool isCollection;

        internal string preferredPath;

        private Options3.HtmlSaveOptions textSettings;

        internal aty.DocumentModel streamManager;

        /// <summary>
        /// Maps each page key (tempDirectory plus a page name) to the path CreateStream left for
        /// it. Hashtable.Add throws on a repeated key, so each page can be opened with a null
        /// writer only once.
        /// </summary>
        internal Hashtable writtenPaths;

        /// <summary>
        /// Streams created by the Open methods, kept here so they can be closed together.
        /// </summary>
        internal ArrayList openedStreams;

        private string currentLine;

        /// <summary>
        /// Hyperlinks of the selected sheets whose Classify call returned 2.
        /// </summary>
        private ArrayList matchedRecords;

        /// <summary>
        /// Sets up one web export of the workbook. A file target gives the main page's folder,
        /// name and extension; the supplementary files go to folderName beside it (tempDirectory
        /// is that folder as the pages link to it, baseDirectory the folder on disk). A stream
        /// target has no folder unless the options name an output directory, and then no
        /// supplementary file is written. The sheets to export are selected here.
        /// </summary>
        internal FontSourceContext(Metadata7.Workbook2 workbook, string path, string folderName, Stream stream, Options3.HtmlSaveOptions options)
        {
            fontCollection = workbook;
            inputStream = stream;
            textSettings = options;
            label = options.GetSubject();
            preferredPath = options.GetImageDirectory();
            streamManager = options.GetDocumentModel();
            if (streamManager == null)
                streamManager = new aty.DocumentModel();

            // For /out/book.htm with no folderName and '/' as separator, this gives rootDirectory
            // /out/, baseName book, extension .htm and title book.htm. It then gives tempDirectory
            // book and baseDirectory /out/book/.
            if (path != null && path.Length > 0)
            {
                rootDirectory = Path.GetDirectoryName(Path.GetFullPath(path));
                baseName = Path.GetFileNameWithoutExtension(path);
                extension = Path.GetExtension(path);
                title = Path.GetFileName(path);
            }
            else if (options.GetOutputDirectory() != null && options.GetOutputDirectory().Length > 0)
            {
                rootDirectory = Path.GetFullPath(options.GetOutputDirectory());
            }
            // The trailing separator lets the folder be joined to names by plain concatenation,
            // both here and in GetWriter.
            if (rootDirectory != null && !rootDirectory.EndsWith(Path.DirectorySeparatorChar.ToString()))
                rootDirectory += Path.DirectorySeparatorChar;

            tempDirectory = (folderName != null && folderName.Length > 0) ? folderName : baseName;
            // baseDirectory stays null unless there is both a folder and a non-empty
            // tempDirectory. GetBasePath then returns an empty string.
            if (rootDirectory != null && tempDirectory != null && tempDirectory.Length > 0)
                baseDirectory = rootDirectory + tempDirectory + Path.DirectorySeparatorChar;

            this.options = new TextMeasuring.TextMetrics2(workbook);
            resolver = Indexing.MemberIndex.FromProgram(workbook);
            catalog = workbook.GetDefaultStyle();
            mappings = new Hashtable();

            pendingFaces = new ArrayList();
            selectedFaces = new ArrayList();
            writtenPaths = new Hashtable();
            openedStreams = new ArrayList();
            matchedRecords = new ArrayList();

            // This call comes last because the selection and the hyperlink scan read the
            // collections created above.
            SelectSheets();
        }

        internal bool IsCollection
        {
            get { return isCollection; }
        }

        internal bool HasInputStream()
        {
            if (inputStream != null)
                return true;

            return false;
        }

        internal Options3.HtmlSaveOptions TextSettings
        {
            get { return textSettings; }
        }

        internal TextMeasuring.TextMetrics2 Options
        {
            get { return options; }
        }

        internal Indexing.MemberIndex Resolver
        {
            get { return resolver; }
        }

        internal Hashtable Mappings
        {
            get { return mappings; }
            set { mappings = value; }
        }

        internal Formatting3.CellStyle Catalog
        {
            get { return catalog; }
        }

        private void SelectSheets()
        {
            // A named sheet is exported alone and must exist; if it is missing, an error naming it
            // is thrown.
            if ((null != fontName) && (fontName.Length > 0))
            {
                Sheet sheet;
                sheet = fontCollection.Sheets().GetByName(fontName);
                if (sheet == null)
                    throw new Errors2.FormulaException(Codes3.ErrorCode.SheetNotFound, FeatureFlags.GetString(573052) + fontName + FeatureFlags.GetString(573068));

                selectedFaces.Add(sheet);
            }
            else
            {
                // Visible worksheets and charts come first in workbook order, then hidden ones,
                // and other kinds are left out. Sheets [A visible, B hidden, C visible chart] give
                // [A, C, B].
                for (int i = 0; i < fontCollection.Sheets().Count; i++)
                {
                    Sheet sheet = fontCollection.Sheets().GetAt(i);
                    if (sheet.IsVisible() != true)
                        continue;

                    if (sheet.Kind() != agc.ChunkKind.Worksheet &&
                        sheet.Kind() != agc.ChunkKind.Chart)
                        continue;

                    selectedFaces.Add(sheet);
                }

                for (int i = 0; i < fontCollection.Sheets().Count; i++)
                {
                    Sheet sheet = fontCollection.Sheets().GetAt(i);
                    if (sheet.IsVisible() == true)
                        continue;

                    if (sheet.Kind() != agc.ChunkKind.Worksheet &&
                        sheet.Kind() != agc.ChunkKind.Chart)
                        continue;

                    selectedFaces.Add(sheet);
                }
            }

            // Only two or more selected sheets make a collection; zero and one sheet both count as
            // a single page.
            if (selectedFaces.Count == 1)
                isCollection = false;
            else if (selectedFaces.Count == 0)
                isCollection = false;
            else
                isCollection = true;

            // This call must follow selection, since only the selected sheets are scanned.
            CollectHyperlinks();
        }

        internal bnk.ReportWriter OpenOutput(bnk.ReportWriter writer, string heading, 
            string line1, string line2, string line3 )
        {
            string path, key;
            Stream stream;
            System.Text.Encoding encoding;

            // With no writer, a new stream is created and the heading lines are unused. The key is
            // tempDirectory plus a fixed name, CreateStream gets it by ref along with a target
            // under baseDirectory, and whatever it leaves in path is stored under the key. Given a
            // writer, the page goes into that writer's stream after a header block instead.
            if (writer == null)
            {
                path = tempDirectory + FeatureFlags.GetString(573102);
                key = path;
                stream = streamManager.CreateStream(ref path, baseDirectory + FeatureFlags.GetString(573132));

                // The encoding comes from the options and falls back to UTF-8 when none is set.
                encoding = TextSettings.GetEncoding();
                if (encoding == null)
                    encoding = System.Text.Encoding.UTF8;
                writer = new bnk.ReportWriter(stream, encoding);
                writtenPaths.Add(key, path);

                openedStreams.Add(stream);
            } else	
                WriteHeaderBlock( writer, heading, line1, line2, line3 );
            
            return writer;
        }

        internal bnk.ReportWriter GetWriter(bnk.ReportWriter writer, string heading, 
            string line1, string line2, string line3)
        {
            if (writer == null)
            {
                System.Text.Encoding encoding = TextSettings.GetEncoding();
                if (encoding == null)
                    encoding = System.Text.Encoding.UTF8;
                // The main page goes to the caller's stream when one was given, otherwise to
                // rootDirectory + baseName + extension, for example /out/book.htm. This writer is
                // not added to openedStreams.
                if ( inputStream != null )
                    writer = new bnk.ReportWriter( inputStream, encoding );
                else
                    writer = new bnk.ReportWriter(rootDirectory + baseName + extension, encoding);
            }
            else
                WriteHeaderBlock( writer, heading, line1, line2, line3 );

            return writer;
        }


        /// <summary>
        /// Writes eight lines: two empty lines, the heading, three lines each with a fixed label,
        /// and two more empty lines. This marks off a section appended to a shared writer.
        /// </summary>
        public static void WriteHeaderBlock(bnk.ReportWriter writer, string heading, string line1, string line2, string line3)
        {
            writer.WriteEmptyLine();
            writer.WriteEmptyLine();
            writer.WriteLine( heading );
            writer.WriteLine( FeatureFlags.GetString(573160) + line1);
            writer.WriteLine( FeatureFlags.GetString(573200) + line2);
            writer.WriteLine( FeatureFlags.GetString(573258) + line3 );
            writer.WriteEmptyLine();
            writer.WriteEmptyLine();
        }

        /// <summary>
        /// Takes the same steps as OpenOutput with its own fixed page name, so the same key and
        /// encoding rules apply.
        /// </summary>
        internal bnk.ReportWriter OpenSection(bnk.ReportWriter writer, string heading, 
            string line1, string line2, string line3)
        {
            string path, key;
            Stream stream;
            System.Text.Encoding encoding;

            if (writer == null)
            {
                path = tempDirectory + FeatureFlags.GetString(573290);
                key = path;
                stream = streamManager.CreateStream(ref path, baseDirectory + FeatureFlags.GetString(573324));

                encoding = TextSettings.GetEncoding();
                if (encoding == null)
                    encoding = System.Text.Encoding.UTF8;
                writer = new bnk.ReportWriter(stream, encoding);
                writtenPaths.Add(key, path);

                openedStreams.Add(stream);
            } else	
                WriteHeaderBlock( writer, heading, line1, line2, line3 );
            
            return writer;
        }

        /// <summary>
        /// Takes the same steps as OpenOutput for the index page. FileListWriter calls this and
        /// closes the recorded streams afterwards.
        /// </summary>
        internal bnk.ReportWriter OpenIndex(bnk.ReportWriter writer, string heading, 
            string line1, string line2, string line3)
        {
            string path, key;
            Stream stream;
            System.Text.Encoding encoding;

            if (writer == null)
            {
                path = tempDirectory + FeatureFlags.GetString(573356);
                key = path;
                stream = streamManager.CreateStream(ref path, baseDirectory + FeatureFlags.GetString(573386));

                encoding = TextSettings.GetEncoding();
                if (encoding == null)
                    encoding = System.Text.Encoding.UTF8;
                writer = new bnk.ReportWriter(stream, encoding);
                writtenPaths.Add(key, path);

                openedStreams.Add(stream);
            } else	
                WriteHeaderBlock( writer, heading, line1, line2, line3 );
			
			return writer;
        }

        internal bnk.ReportWriter OpenNamed(string name, bnk.ReportWriter writer, 
            string heading, string line1, string line2, string line3)
        {
            string path, key;
            Stream stream;
            System.Text.Encoding encoding;

            currentLine = line1;

            // The disk target is baseDirectory + name, and the key is tempDirectory, a fixed
            // string and name. When appending to an existing writer instead, name is added to
            // line1 in the header.
            string target = baseDirectory + name;

            if (writer == null)
            {
                key = tempDirectory + FeatureFlags.GetString(573414) + name;
                path = key;
                stream = streamManager.CreateStream(ref path, target);

                encoding = TextSettings.GetEncoding();
                if (encoding == null)
                    encoding = System.Text.Encoding.UTF8;
                writer = new bnk.ReportWriter(stream, encoding);
                writtenPaths.Add(key, path);
                openedStreams.Add(stream);
            } else	
                WriteHeaderBlock( writer, heading, line1 + name, line2, line3 );

            return writer;
        }

        internal string FindFaceIndex(string name)
        {
            // Returns null when at most one sheet is selected, and also when no selected sheet has
            // this name.
            if (selectedFaces.Count <= 1)
                return null;

            int i = 0;
            for (; i < selectedFaces.Count; i++)
            {
                Sheet sheet = (Sheet)selectedFaces[i];

                if (sheet.Name() == name)
                    break;
            }

            if (i >= selectedFaces.Count)
                return null;

            // Pads the sheet's position plus one to width 3 with PadNumber and places it between
            // two fixed strings. This matches the numbering FileListWriter lists, so the third
            // selected sheet gets number 3.
            return FeatureFlags.GetString(573420) + MarkupHelpers.PadNumber( i + 1, 3 ) + FeatureFlags.GetString(573434);
        }

        internal ArrayList GetMatchedRecords() 
        {
            return matchedRecords;
        }

        private void CollectHyperlinks()
        {
            for (int i = 0; i < selectedFaces.Count; i++)
            {
                Sheet sheet = (Sheet)selectedFaces[i];

                if (sheet.SheetData().HyperlinkAreas().Count <= 0)
                    continue;

                for (int j = 0; j < sheet.SheetData().HyperlinkAreas().Count; j++)
                {
                    Links.HyperlinkModel link = sheet.SheetData().HyperlinkAreas().GetAt( j );
                    // A link whose Classify call throws is left out, and the scan goes on.
                    try
                    {
                        if ( link.Classify( fontCollection.Sheets() ) == 2 )
                            matchedRecords.Add( link );
                    }
                    catch {}
                }
            }
        }

        internal string GetBasePath(string name)
        {
            // Without a supplementary folder, every case returns an empty string.
            if (baseDirectory == null )
                return "";

            // With an input stream and a null name, this returns the options' image directory, or
            // baseDirectory when none is set. Otherwise a single-page export gets the relative
            // folder plus a separator, such as book/, and a collection gets an empty string.
            if ((HasInputStream()) && (name == null))
            {
                if (preferredPath != null)
                    return preferredPath;
                else
                    return baseDirectory;
            } else if (!IsCollection)
               return tempDirectory + System.IO.Path.DirectorySeparatorChar;
            
            return "";
        }

        internal Metadata7.Workbook2 FontSet
        {
            get { return fontCollection; }
        }
    }
}
