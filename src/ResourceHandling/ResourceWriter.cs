/*
 * Loads MHTML content into a workbook. An MhtmlReader splits the file or stream into parts, which
 * are stored on the loading options through ResourceContainer, and LoadParts then chooses which
 * parts to pass through MarkupParser. When there is more than one part and a part named by a fixed
 * key exists, that part is read as XML to find the name of the single part to parse. A lone part
 * is parsed directly. Otherwise, tagged parts first contribute style indexes to a shared table,
 * and the remaining parts are parsed using that table.
 */
namespace ResourceHandling
{
    using App.Markup;
    using App.Options;
    using App.Xml;
    using aty;
    using bbw;
    using bjl;
    using Common;
    using Config2;
    using Converters2;
    using Metadata7;
    using MimeParsing;
    using System;
    using System.Collections;
    using System.IO;
    using System.Text;
    using System.Xml;

    internal class ResourceWriter
    {
        /// <summary>
        /// Must be a ResourceContainer at run time, because both Write methods and LoadParts cast
        /// it. It also becomes each parser's current element.
        /// </summary>
        private DocumentModel loadingOptions;
        /// <summary>
        /// Null until LoadParts reaches the multi-part branch. While it is null, LoadStream leaves
        /// the parser's style indexes as they are.
        /// </summary>
        private Hashtable sharedEntries;

        public ResourceWriter(DocumentModel resoLoadingOprions)
        {
            this.loadingOptions = resoLoadingOprions;
        }

        public void WriteFromFile(string filename, Workbook2 presentation, ExportOptions proxy)
        {
            MhtmlReader reader = new MhtmlReader();
            ((ResourceContainer) this.loadingOptions).SetParts(reader.ReadFromFile(filename, Encoding.UTF8));
            this.LoadParts(presentation, proxy);
        }

        public void WriteFromStream(Stream stream, Workbook2 presentation, ExportOptions proxy)
        {
            MhtmlReader reader = new MhtmlReader();
            ((ResourceContainer) this.loadingOptions).SetParts(reader.ReadFromStream(stream, Encoding.UTF8));
            this.LoadParts(presentation, proxy);
        }

        private void LoadParts(Workbook2 presentation, ExportOptions proxy)
        {
            Hashtable hashtable = ((ResourceContainer) this.loadingOptions).GetParts();
            string key = FeatureFlags.atbh(113610);
            Stream itemStream = this.FindStream(hashtable, key);
            // Requires at least two parts and a part found under the fixed key.
            if ((hashtable.Count > 1) && (itemStream != null))
            {
                XmlDocument document = XmlHelper.LoadXmlFromStream(itemStream);
                string location = EnumTextMapper.GetAttributeValue(document.GetElementsByTagName(FeatureFlags.atbh(113638))[0], FeatureFlags.atbh(113662));
                // Keeps the text after the last occurrence of the separator string. When the
                // separator is absent, LastIndexOf returns -1 and the whole value is kept.
                string partName = location.Substring(location.LastIndexOf(FeatureFlags.atbh(113674)) + 1);
                this.LoadStream(this.FindStream(hashtable, partName), presentation, proxy);
            }
            else
            {
                IDictionaryEnumerator enumerator = hashtable.GetEnumerator();
                // A lone part must be a ResourceEntry, because the cast would throw for a part
                // stored as a plain stream.
                if (hashtable.Count == 1)
                {
                    while (enumerator.MoveNext())
                    {
                        this.LoadStream(((ResourceEntry) enumerator.Value).nkr, presentation, proxy);
                    }
                }
                else
                {
                    this.sharedEntries = new Hashtable();
                    while (enumerator.MoveNext())
                    {
                        ResourceEntry entry = (ResourceEntry) enumerator.Value;
                        if (entry.nks.IndexOf(FeatureFlags.atbh(113680)) != -1)
                        {
                            // Here the parser only loads the stream into its builder so the style
                            // indexes can be collected. Parse is not called on these parts.
                            MarkupParser parser = new MarkupParser(entry.nkr, presentation, new ParserOptions(), Encoding.UTF8);
                            parser.SetCurrentElement(this.loadingOptions);
                            parser.GetBuilder().LoadStream(entry.nkr);
                            foreach (DictionaryEntry item in parser.GetBuilder().GetEngine().GetStyleIndexes())
                            {
                                // If an earlier part already supplied the same key, its value
                                // is kept.
                                if (!this.sharedEntries.ContainsKey(item.Key))
                                {
                                    this.sharedEntries.Add(item.Key, item.Value);
                                }
                            }
                        }
                    }
                    // A fresh enumerator is needed because the first one is exhausted. Parts whose
                    // tag contains the second fixed marker are skipped in this pass. With zero
                    // parts, both loops do nothing.
                    enumerator = hashtable.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        if (((ResourceEntry) enumerator.Value).nks.IndexOf(FeatureFlags.atbh(113690)) == -1)
                        {
                            this.LoadStream(((ResourceEntry) enumerator.Value).nkr, presentation, proxy);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Closes the stream in the finally block whether parsing succeeds or throws, so each
        /// stream can be loaded only once.
        /// </summary>
        private void LoadStream(Stream stream, Workbook2 presentation, ExportOptions proxy)
        {
            try
            {
                MarkupParser parser = new MarkupParser(stream, presentation, new ParserOptions(), Encoding.UTF8);
                parser.SetCurrentElement(this.loadingOptions);
                if (this.sharedEntries != null)
                {
                    parser.GetBuilder().GetEngine().SetStyleIndexes(this.sharedEntries);
                }
                parser.Parse();
                // Pending values are flushed after Parse. Entries are loaded only when the builder
                // holds at least one non-null resource stream.
                parser.GetBuilder().GetEngine().FlushPendingValues();
                if (this.HasStreams(parser))
                {
                    parser.LoadEntries(parser.GetBuilder(), presentation, Encoding.UTF8);
                }
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }

        private Stream FindStream(Hashtable mimeTable, string fileName)
        {
            foreach (DictionaryEntry entry in mimeTable)
            {
                string str = (string) entry.Key;
                char[] separator = new char[] { '/' };
                // Compares only the last '/'-separated segment of each key, so a key of
                // images/logo.png matches logo.png. The first match in enumeration order wins, and
                // Hashtable defines no such order.
                if (str.Split(separator)[(str.Split(separator).Length - 1)].Equals(fileName))
                {
                    ResourceEntry resource = entry.Value as ResourceEntry;
                    // Covers both forms MhtmlReader stores: a ResourceEntry yields its nkr stream,
                    // and the other form is already a Stream.
                    return (resource != null) ? resource.nkr : (entry.Value as Stream);
                }
            }
            return null;
        }

        private bool HasStreams(MarkupParser htmlCtrl)
        {
            // Returns true at the first non-null stream. An empty or all-null collection gives
            // false.
            foreach (Stream stream in htmlCtrl.GetBuilder().GetResourceStreams().Values)
            {
                if (stream != null)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
