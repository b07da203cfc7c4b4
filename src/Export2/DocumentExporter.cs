/*
 * Turns a workbook into HTML output, bound for either a file path or a caller's stream. Both
 * constructors read the output kind from the HtmlSaveOptions, apply the evaluation notice and
 * PrepareForExport to the sheets, and then build the FontSourceContext that every writer in the
 * export shares. ExportToFile and ExportToStream emit parts in a fixed order: image passes, the
 * main page, optional section and content pages, one page per entry in selectedFaces, embedded
 * resources and a file list. For Mhtml, all parts go through one ReportWriter from a PackageWriter
 * over a memory buffer, which is saved at the end. For other kinds that writer is null.
 */
namespace Export2
{
    using App.Spreadsheet;
    using bnk;
    using bp;
    using cjg;
    using Config2;
    using Documentation2;
    using FontSources;
    using Licensing;
    using ManifestWriting;
    using Options3;
    using ReportHtml;
    using ReportImages;
    using Reporting2;
    using Spreadsheet3;
    using System;
    using System.Collections;
    using System.IO;
    using System.Text;
    using Platform;

    /// <summary>
    /// Each instance performs one export. The context built in the constructor carries the shared
    /// state (base directory, selected faces, opened streams) that the writer classes use.
    /// </summary>
    internal class DocumentExporter
    {
        private FontSourceContext context;
        /// <summary>
        /// Set only by the path constructor. With the stream constructor it stays null, so
        /// Path.GetFileNameWithoutExtension returns null and the base name falls back to the font
        /// set's path or a fixed name.
        /// </summary>
        private string outputPath;
        private OutputKind outputKind;
        private HtmlSaveOptions saveOptions;

        /// <summary>
        /// The caller's stream is handed to the context rather than kept in a field, and outputPath
        /// stays null.
        /// </summary>
        internal DocumentExporter(Metadata7.Workbook2 workbook, Stream stream, string folderName, HtmlSaveOptions options)
        {
            this.outputKind = options.GetExportSettings();
            this.saveOptions = options;
            Runtime2.Workbook2 sheets = workbook.Worksheets();
            // The notice is applied before PrepareForExport and before the context exists, so both see the
            // sheets with the notice already added.
            ApplyEvaluationNotice(sheets);
            sheets.PrepareForExport();
            this.context = new FontSourceContext(workbook, null, folderName, stream, options);
        }

        /// <summary>
        /// Mirrors the stream constructor: the path goes to both outputPath and the context, and
        /// the context gets a null stream.
        /// </summary>
        internal DocumentExporter(Metadata7.Workbook2 workbook, string path, string folderName, HtmlSaveOptions options)
        {
            this.outputKind = options.GetExportSettings();
            this.saveOptions = options;
            this.outputPath = path;
            Runtime2.Workbook2 sheets = workbook.Worksheets();
            ApplyEvaluationNotice(sheets);
            sheets.PrepareForExport();
            this.context = new FontSourceContext(workbook, path, folderName, null, options);
        }

        /// <summary>
        /// Acts only in evaluation status. It clears two bits on every sheet, then builds summary
        /// content on the sheet at index GetActiveSheetIndex() and calls Merge with fixed argument sets that do not
        /// depend on the sheet's contents.
        /// </summary>
        private static void ApplyEvaluationNotice(Runtime2.Workbook2 workbook)
        {
            // Any status other than evaluation leaves the sheets untouched.
            if (LicenseLoader.GetStatus() != LicenseStatus.Evaluation)
            {
                return;
            }
            // Runs over every sheet, not only the active one that receives the summary content.
            for (int i = 0; i < workbook.Count; i++)
            {
                workbook.GetSheet(i).SetBits9And10(false);
            }
            Sheet sheet = workbook.GetSheet(workbook.GetActiveSheetIndex());
            WorkbookUtilities.BuildSummarySheet(sheet);
            // These merges use fixed coordinates and run after BuildSummarySheet, so a change to
            // what BuildSummarySheet writes may require matching changes here.
            sheet.SheetData().Merge(3, 2, 1, 7);
            sheet.SheetData().Merge(6, 1, 1, 8);
            sheet.SheetData().Merge(8, 1, 1, 3);
            sheet.SheetData().Merge(10, 1, 1, 12);
            sheet.SheetData().Merge(12, 1, 1, 12);
            sheet.SheetData().Merge(14, 1, 1, 12);
            sheet.SheetData().Merge(15, 1, 1, 12);
        }

        internal void ExportToFile()
        {
            // Receives the package only when the output kind is Mhtml. For other kinds nothing is
            // written to it.
            Stream stream = new MemoryStream();
            Encoding encoding = this.context.TextSettings.GetEncoding();
            // A null encoding in the text settings falls back to UTF-8. This encoding is passed
            // only to the PackageWriter, while the writer itself declares UTF-8 whatever is chosen
            // here.
            if (encoding == null)
            {
                encoding = System.Text.Encoding.UTF8;
            }
            // These stay null unless the output is Mhtml, and the later writer calls receive those
            // nulls as they are.
            PackageWriter package = null;
            ReportWriter writer = null;
            string filename = null;
            string documentLabel = null;
            string htmlKeyFrameName = null;
            string htmlImageName = null;
            string frameName = null;
            string key = null;
            ArrayList framesList = null;
            string htmlName = Path.GetFileNameWithoutExtension(this.outputPath);
            // The base name is the output file name without its extension. If that is null or
            // empty, the font set's file name without extension is used, or a fixed fallback when
            // that path is also null or empty. An outputPath ending in report.mht gives report.
            if ((htmlName == null) || ((htmlName == ""))) htmlName = (String.IsNullOrEmpty(this.context.FontSet.GetFilePath())) ? FeatureFlags.atbh(112354) : Path.GetFileNameWithoutExtension(this.context.FontSet.GetFilePath());

            if (this.outputKind == OutputKind.Mhtml)
            {
                filename = FeatureFlags.atbh(112366);
                documentLabel = FeatureFlags.atbh(112478);
                htmlKeyFrameName = FeatureFlags.atbh(112434);
                htmlImageName = FeatureFlags.atbh(112514);
                // The key embeds Encoding.UTF8.WebName, which is utf-8, between two fixed pieces,
                // whatever encoding was chosen above.
                key = FeatureFlags.atbh(112530) + Encoding.UTF8.WebName + FeatureFlags.atbh(112574);
                frameName = FeatureFlags.atbh(112580);
                framesList = new ArrayList();
                package = new PackageWriter(stream, encoding);
                // The writer is obtained under the bare filename. The filename is given a prefix
                // only afterwards, so every later call receives the prefixed name.
                writer = package.GetWriter(filename);
                writer.SetOutputKind(OutputKind.Mhtml);
                writer.SetDeclaredEncoding(System.Text.Encoding.UTF8);
                filename = FeatureFlags.atbh(112602) + filename;
            }
            // Images are exported only when the context has a base directory and the text settings
            // carry no encryption. This first pass passes false as its last argument and a frame
            // name built from the base name. The second pass passes true.
            if ((this.context.baseDirectory != null) && (this.context.TextSettings.GetEncryption() == null))
            {
                new ImageExporter(this.context).ExportImages(writer, filename, htmlKeyFrameName + htmlName + FeatureFlags.atbh(112610), htmlImageName, frameName, false);
            }
            if (this.outputKind == OutputKind.Mhtml)
            {
                // For Mhtml the main page is written between the two image passes. For other kinds
                // it is written later, in whichever branch runs.
                HtmlReportWriter reportWriter = new HtmlReportWriter(this.context, htmlKeyFrameName);
                string item = htmlName + FeatureFlags.atbh(112628);
                reportWriter.WriteReport(writer, filename, htmlKeyFrameName + item, documentLabel, key, this.saveOptions);
                // framesList is non-null only for Mhtml, so part names are recorded only in that
                // mode. After this, htmlKeyFrameName includes the base name, so the parts that
                // follow get the longer prefix.
                if (framesList != null)
                {
                    framesList.Add(item);
                    htmlKeyFrameName = htmlKeyFrameName + htmlName + FeatureFlags.atbh(112640);
                }
            }
            if ((this.context.baseDirectory != null) && (this.context.TextSettings.GetEncryption() == null))
            {
                new ImageExporter(this.context).ExportImages(writer, filename, htmlKeyFrameName, htmlImageName, frameName, true);
            }
            // With zero or one selected face, no section, content or per-face pages are written.
            // The else branch handles more than one face.
            if (this.context.selectedFaces.Count <= 1)
            {
                if (this.outputKind != OutputKind.Mhtml)
                {
                    // Output kinds other than Mhtml get their main page here, after both image
                    // passes.
                    HtmlReportWriter pageWriter = new HtmlReportWriter(this.context, htmlKeyFrameName);
                    string pageName = htmlName + FeatureFlags.atbh(112658);
                    pageWriter.WriteReport(writer, filename, htmlKeyFrameName + pageName, documentLabel, key, this.saveOptions);
                    if (framesList != null)
                    {
                        framesList.Add(pageName);
                        htmlKeyFrameName = htmlKeyFrameName + htmlName + FeatureFlags.atbh(112670);
                    }
                }
                // Each resource the writer collected is appended as a header block followed by its
                // bytes in Base64. writer is null outside Mhtml, so this step is skipped there.
                if ((writer != null) && (writer.GetResources().Count > 0))
                {
                    foreach (DictionaryEntry entry in writer.GetResources())
                    {
                        FontSourceContext.WriteHeaderBlock(writer, filename, (string) entry.Key, htmlImageName, frameName);
                        writer.Write(Convert.ToBase64String((byte[]) entry.Value));
                    }
                }
                // Only for Mhtml: the file list is written, the part list is closed, the buffer is
                // rewound to position 0 so SaveToFile reads it from the start, and the package is
                // saved to outputPath.
                if (package != null)
                {
                    FileListWriter fileListWriter = new FileListWriter(this.context);
                    string item = FeatureFlags.atbh(112688);
                    fileListWriter.WriteFiles(writer, filename, htmlKeyFrameName + item, documentLabel, key);
                    if (framesList != null)
                    {
                        framesList.Add(item);
                    }
                    package.EndPartList(filename, false);
                    stream.Position = 0L;
                    package.SaveToFile(this.outputPath, stream, System.Text.Encoding.UTF8, filename);
                }
            }
            else
            {
                ReportWriter sectionWriter = null;
                if (this.context.selectedFaces.Count > 1)
                {
                    try
                    {
                        string sectionName = FeatureFlags.atbh(112716);
                        // OpenSection supplies the writer for the section page, and TypeDocumenter
                        // fills it in.
                        sectionWriter = this.context.OpenSection(writer, filename, htmlKeyFrameName + sectionName, documentLabel, key);
                        new TypeDocumenter(this.context).WriteDocument(sectionWriter);
                        if (framesList != null)
                        {
                            framesList.Add(sectionName);
                        }
                    }
                    finally
                    {
                        // Only when there is no package writer and a section writer was opened
                        // does this close every stream listed in openedStreams. The finally block
                        // closes them whether or not WriteDocument threw.
                        if ((sectionWriter != null) && (writer == null))
                        {
                            for (int i = 0; i < this.context.openedStreams.Count; i++)
                            {
                                Stream underStream = (Stream) this.context.openedStreams[i];
                                this.context.streamManager.Close(null, underStream);
                            }
                        }
                    }
                    // The content page follows the section page and uses the same prefix.
                    ContentWriter contentWriter = new ContentWriter(this.context);
                    string item = FeatureFlags.atbh(112748);
                    contentWriter.WritePage(writer, filename, htmlKeyFrameName + item, documentLabel, key);
                    if (framesList != null)
                    {
                        framesList.Add(item);
                    }
                }
                // Writes one page per selected face, indexed from 0 to Count - 1. RenderPage
                // returns the page name that is recorded for Mhtml.
                for (int j = 0; j < this.context.selectedFaces.Count; j++)
                {
                    SheetReport sheetReport = new SheetReport(this.context, j, htmlKeyFrameName);
                    string sheetPage = sheetReport.RenderPage(writer, filename, htmlKeyFrameName, documentLabel, key, this.saveOptions);
                    if (framesList != null)
                    {
                        framesList.Add(sheetPage);
                    }
                }
                if ((writer != null) && (writer.GetResources().Count > 0))
                {
                    foreach (DictionaryEntry entry2 in writer.GetResources())
                    {
                        FontSourceContext.WriteHeaderBlock(writer, filename, (string) entry2.Key, htmlImageName, frameName);
                        writer.Write(Convert.ToBase64String((byte[]) entry2.Value));
                    }
                }
                // Unlike the single-face branch, this branch writes the file list for every output
                // kind, not only Mhtml.
                FileListWriter fileListWriter2 = new FileListWriter(this.context);
                string fileListName = FeatureFlags.atbh(112776);
                fileListWriter2.WriteFiles(writer, filename, htmlKeyFrameName + fileListName, documentLabel, key);
                if (framesList != null)
                {
                    framesList.Add(fileListName);
                }
                // Output kinds other than Mhtml get their main page last in the multi-face branch.
                if (this.outputKind != OutputKind.Mhtml)
                {
                    HtmlReportWriter pageWriter2 = new HtmlReportWriter(this.context, htmlKeyFrameName);
                    string item = htmlName + FeatureFlags.atbh(112804);
                    pageWriter2.WriteReport(writer, filename, htmlKeyFrameName + item, documentLabel, key, this.saveOptions);
                    if (framesList != null)
                    {
                        framesList.Add(item);
                        htmlKeyFrameName = htmlKeyFrameName + htmlName + FeatureFlags.atbh(112816);
                    }
                }
                // The buffer is rewound before saving so SaveToFile reads the whole package.
                if (package != null)
                {
                    package.EndPartList(filename, false);
                    stream.Position = 0L;
                    package.SaveToFile(this.outputPath, stream, System.Text.Encoding.UTF8, filename);
                }
            }
        }

        /// <summary>
        /// Same sequence as ExportToFile, but the package is written to the caller's stream through
        /// SaveToStream. Here the main page is written right after the first image pass for every output
        /// kind, not only for Mhtml.
        /// </summary>
        internal void ExportToStream(Stream stream)
        {
            // Buffer for the Mhtml package. The stream parameter is used only by SaveToStream, so
            // the caller's stream is written here only in Mhtml mode.
            Stream stream2 = new MemoryStream();
            Encoding encoding = this.context.TextSettings.GetEncoding();
            if (encoding == null)
            {
                encoding = System.Text.Encoding.UTF8;
            }
            PackageWriter package = null;
            ReportWriter writer = null;
            string filename = null;
            string documentLabel = null;
            string htmlKeyFrameName = null;
            string htmlImageName = null;
            string frameName = null;
            string key = null;
            ArrayList framesList = null;
            string htmlName = Path.GetFileNameWithoutExtension(this.outputPath);
            if ((htmlName == null) || ((htmlName == ""))) htmlName = (String.IsNullOrEmpty(this.context.FontSet.GetFilePath())) ? FeatureFlags.atbh(112834) : Path.GetFileNameWithoutExtension(this.context.FontSet.GetFilePath());

            if (this.outputKind == OutputKind.Mhtml)
            {
                filename = FeatureFlags.atbh(112846);
                documentLabel = FeatureFlags.atbh(112958);
                htmlKeyFrameName = FeatureFlags.atbh(112914);
                htmlImageName = FeatureFlags.atbh(112994);
                key = FeatureFlags.atbh(113010) + Encoding.UTF8.WebName + FeatureFlags.atbh(113054);
                frameName = FeatureFlags.atbh(113060);
                framesList = new ArrayList();
                package = new PackageWriter(stream2, encoding);
                writer = package.GetWriter(filename);
                writer.SetOutputKind(OutputKind.Mhtml);
                writer.SetDeclaredEncoding(System.Text.Encoding.UTF8);
                filename = FeatureFlags.atbh(113082) + filename;
            }
            if ((this.context.baseDirectory != null) && (this.context.TextSettings.GetEncryption() == null))
            {
                new ImageExporter(this.context).ExportImages(writer, filename, htmlKeyFrameName + htmlName + FeatureFlags.atbh(113090), htmlImageName, frameName, false);
            }
            // Runs for every output kind. This is the only place this method writes the main page,
            // so neither branch below writes it again.
            string pageName = htmlName + FeatureFlags.atbh(113108);
            new HtmlReportWriter(this.context, htmlKeyFrameName).WriteReport(writer, filename, htmlKeyFrameName + pageName, documentLabel, key, this.saveOptions);
            if (framesList != null)
            {
                framesList.Add(pageName);
                htmlKeyFrameName = htmlKeyFrameName + htmlName + FeatureFlags.atbh(113120);
            }
            if ((this.context.baseDirectory != null) && (this.context.TextSettings.GetEncryption() == null))
            {
                new ImageExporter(this.context).ExportImages(writer, filename, htmlKeyFrameName, htmlImageName, frameName, true);
            }
            // The single-face branch writes only resources and, for Mhtml, the file list and the
            // package.
            if (this.context.selectedFaces.Count <= 1)
            {
                if ((writer != null) && (writer.GetResources().Count > 0))
                {
                    foreach (DictionaryEntry entry in writer.GetResources())
                    {
                        FontSourceContext.WriteHeaderBlock(writer, filename, (string) entry.Key, htmlImageName, frameName);
                        writer.Write(Convert.ToBase64String((byte[]) entry.Value));
                    }
                }
                if (package != null)
                {
                    FileListWriter fileListWriter = new FileListWriter(this.context);
                    string item = FeatureFlags.atbh(113138);
                    fileListWriter.WriteFiles(writer, filename, htmlKeyFrameName + item, documentLabel, key);
                    if (framesList != null)
                    {
                        framesList.Add(item);
                    }
                    package.EndPartList(filename, false);
                    // Rewound so SaveToStream copies the package from its start into the caller's
                    // stream.
                    stream2.Position = 0L;
                    package.SaveToStream(stream, stream2, System.Text.Encoding.UTF8, filename);
                }
            }
            else
            {
                ReportWriter sectionWriter = null;
                if (this.context.selectedFaces.Count > 1)
                {
                    try
                    {
                        string sectionName = FeatureFlags.atbh(113166);
                        sectionWriter = this.context.OpenSection(writer, filename, htmlKeyFrameName + sectionName, documentLabel, key);
                        new TypeDocumenter(this.context).WriteDocument(sectionWriter);
                        if (framesList != null)
                        {
                            framesList.Add(sectionName);
                        }
                    }
                    finally
                    {
                        if ((sectionWriter != null) && (writer == null))
                        {
                            for (int i = 0; i < this.context.openedStreams.Count; i++)
                            {
                                Stream underStream = (Stream) this.context.openedStreams[i];
                                this.context.streamManager.Close(null, underStream);
                            }
                        }
                    }
                    ContentWriter contentWriter = new ContentWriter(this.context);
                    string contentName = FeatureFlags.atbh(113198);
                    contentWriter.WritePage(writer, filename, htmlKeyFrameName + contentName, documentLabel, key);
                    if (framesList != null)
                    {
                        framesList.Add(contentName);
                    }
                }
                // One page per selected face, as in ExportToFile.
                for (int j = 0; j < this.context.selectedFaces.Count; j++)
                {
                    SheetReport sheetReport = new SheetReport(this.context, j, htmlKeyFrameName);
                    string sheetPage = sheetReport.RenderPage(writer, filename, htmlKeyFrameName, documentLabel, key, this.saveOptions);
                    if (framesList != null)
                    {
                        framesList.Add(sheetPage);
                    }
                }
                if ((writer != null) && (writer.GetResources().Count > 0))
                {
                    foreach (DictionaryEntry entry2 in writer.GetResources())
                    {
                        FontSourceContext.WriteHeaderBlock(writer, filename, (string) entry2.Key, htmlImageName, frameName);
                        writer.Write(Convert.ToBase64String((byte[]) entry2.Value));
                    }
                }
                // The file list is written for every output kind in the multi-face branch.
                FileListWriter fileListWriter2 = new FileListWriter(this.context);
                string fileListName = FeatureFlags.atbh(113226);
                fileListWriter2.WriteFiles(writer, filename, htmlKeyFrameName + fileListName, documentLabel, key);
                if (framesList != null)
                {
                    framesList.Add(fileListName);
                }
                // No main page follows the file list here, unlike the multi-face branch of
                // ExportToFile.
                if (package != null)
                {
                    package.EndPartList(filename, false);
                    stream2.Position = 0L;
                    package.SaveToStream(stream, stream2, System.Text.Encoding.UTF8, filename);
                }
            }
        }
    }
}
