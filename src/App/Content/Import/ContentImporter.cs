/*
 * Loads markup from a file path or a stream into the held document model through MarkupParser. It
 * then flushes the engine's pending values and, when the builder holds any non-null resource
 * stream, loads those entries with the workbook's encoding. Without ParserOptions, the first lines
 * are scanned for an encoding declaration. The fallback differs when none is found: the file path
 * uses the workbook's encoding, the stream path uses UTF-8 with default ParserOptions.
 */
using System;
using System.Collections.Generic;

namespace App.Content.Import
{
    class ContentImporter
    { 
        private aty.DocumentModel document;
        public ContentImporter(aty.DocumentModel document)
        {
            this.document = document;
        }

        #region 读取xml文件
        public void ImportFile(string path, Metadata7.Workbook2 workbook, Common.ExportOptions options)
        {
            App.Markup.MarkupParser parser = null;
            // With parser options, their encoding is passed to workbook.GetSettings().SetEncoding and the parser
            // gets UTF8. Otherwise the encoding is read from a declaration near the top of the
            // input.
            if (options != null && options is App.Options.ParserOptions)
            {
                workbook.GetSettings().SetEncoding(((App.Options.ParserOptions)options).GetEncoding());
                parser = new App.Markup.MarkupParser(path, workbook, (App.Options.ParserOptions)options, System.Text.Encoding.UTF8);
            }
            else
            {
                string enc = DetectFileEncoding(path);
                // Null means no declaration was found in the first lines, so the workbook's GetEncoding
                // encoding is used.
                if (enc == null)
                    parser = new App.Markup.MarkupParser(path, workbook, workbook.GetSettings().GetEncoding());
                else
                    parser = new App.Markup.MarkupParser(path, workbook, System.Text.Encoding.GetEncoding(enc));
            }
            // Steps run in a fixed order: parse into the document, close the reader, flush pending
            // values, then load resource entries only when HasStreams finds one.
            parser.SetCurrentElement(this.document);
            parser.Parse();
            // Only the file path closes the parser's reader; ImportStream instead closes the
            // passed stream in its finally block.
            parser.GetReader().Close();
            parser.GetBuilder().GetEngine().FlushPendingValues();
            if (HasStreams(parser))
                parser.LoadEntries(parser.GetBuilder(), workbook, workbook.GetSettings().GetEncoding());
        }
        #endregion

        #region 读取xml流
        public void ImportStream(System.IO.Stream stream, Metadata7.Workbook2 workbook, Common.ExportOptions options)
        {
            // The stream is closed whether parsing succeeds or throws, so the caller cannot use it
            // afterwards.
            try
            {
                App.Markup.MarkupParser parser = null;
                if (options != null && options is App.Options.ParserOptions)
                {
                    workbook.GetSettings().SetEncoding(((App.Options.ParserOptions)options).GetEncoding());
                    parser = new App.Markup.MarkupParser(stream, workbook, (App.Options.ParserOptions)options, System.Text.Encoding.UTF8);
                }
                else
                {
                    // DetectEncoding rewinds the stream to position 0, so this path needs a
                    // seekable stream.
                    string enc = DetectEncoding(stream);
                    if (enc == null)
                        parser = new App.Markup.MarkupParser(stream, workbook, new App.Options.ParserOptions(), System.Text.Encoding.UTF8);
                    else
                        parser = new App.Markup.MarkupParser(stream, workbook, new App.Options.ParserOptions(), System.Text.Encoding.GetEncoding(enc));
                }
                parser.SetCurrentElement(this.document);
                parser.Parse();
                parser.GetBuilder().GetEngine().FlushPendingValues();
                if (HasStreams(parser))
                    parser.LoadEntries(parser.GetBuilder(), workbook, workbook.GetSettings().GetEncoding());
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
        }
        #endregion

        private bool HasStreams(App.Markup.MarkupParser parser)
        {
            // Works like a foreach over the dictionary's values: true at the first non-null
            // stream, false if there is none, and the enumerator is disposed on every exit.
            System.Collections.IEnumerator enumerator = parser.GetBuilder().GetResourceStreams().Values.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    System.IO.Stream merge = (System.IO.Stream)enumerator.Current;
                    if (merge != null)
                    {
                        return true;
                    }
                }
            }
            finally
            {
                IDisposable disposal = enumerator as IDisposable;
                if (disposal != null) disposal.Dispose();
            }
            return false;
        }

        //查找编码方式
        private string DetectFileEncoding(string path)
        {
            // FileShare.ReadWrite lets the file be read while another handle has it open for
            // writing. This stream closes after detection and the parser opens the path again.
            using (System.IO.FileStream file = System.IO.File.Open(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
            {
                return DetectEncoding(file);
            }
        }

        /// <summary>
        /// Examines at most six lines: count starts at 0 and the loop quits once it passes 5
        /// without a match. A line matches when, trimmed, it starts with one marker and contains
        /// another. The result is the text from the second marker to just before the line's last
        /// character, cut after a separator and with one substring removed. Null means no match.
        /// </summary>
        private string DetectEncoding(System.IO.Stream stream)
        {
            System.IO.StreamReader file = null;
            string row = null;
            string enc = null;
            int count = 0;

            // The reader is never disposed, since disposing a StreamReader closes the stream the
            // parser still has to read.
            file = new System.IO.StreamReader(stream);

            while ((row = file.ReadLine()) != null)
            {          //简单读取前几行
                if (count > 5)
                    break;

                int i = row.IndexOf(Config2.FeatureFlags.atbh(237658));

                if (row.Trim().StartsWith(Config2.FeatureFlags.atbh(237676)) && i > -1)
                {
                    string es = row.Substring(i, row.Length - i - 1);
                    enc = es.Trim().Substring(es.IndexOf(Config2.FeatureFlags.atbh(237690)) + 1);
                    enc = enc.Replace(Config2.FeatureFlags.atbh(237696), "");

                    break;
                }

                count++;
            }

            // The reader buffers ahead of the lines it returns, so the stream is rewound for the
            // parser to start at the beginning.
            stream.Position = 0;

            return enc;
        }
    }
}
