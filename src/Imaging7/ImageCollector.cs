/*
 * Keeps the relationship entries and collected images of a sheet's VML drawing part for a
 * ReportExporter. AddNamedEntry and AddDocumentLink append ConnectionSettings records to Entries,
 * with ids numbered by NextEntryNumber. CollectImage stores a shape's fill picture with its
 * relationship id, and FindImageLink later finds that id by shape. The properties are aliases over
 * the same few fields, so setting Item, Reference or Content changes all three. CollectImage and
 * BuildName read through Exporter, which the constructor leaves null; CollectExecutableItems
 * returns an empty list while Exporter is null.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using App.Data;
using br;
using bpr;
using bwf;
using bwq;
using Config2;
using Converters2;
using ImageCache;
using Reporting.Export;
using TextFormatting;

namespace Imaging7
{
    internal class ImageCollector
    {
        internal string Title;
        internal string Subtitle;
        internal ArrayList Entries;

        internal Hashtable NameTable;
        internal Hashtable ValueTable;

        /// <summary>
        /// Not set by the constructor; it must be assigned before CollectImage or BuildName runs.
        /// </summary>
        internal ReportExporter Exporter;
        internal ArrayList Annotations;
        internal ArrayList Images;

        /// <summary>
        /// The relationship id of the collector's VML drawing part; null when there is none.
        /// </summary>
        internal string akob;

        internal string Item
        {
            get { return akob; }
            set { akob = value; }
        }

        internal string Reference
        {
            get { return akob; }
            set { akob = value; }
        }

        internal string Content
        {
            get { return akob; }
            set { akob = value; }
        }

        /// <summary>
        /// The file name of the collector's VML drawing part, which the exporters put after a
        /// fixed folder.
        /// </summary>
        internal string akoc;

        internal string Name
        {
            get { return akoc; }
            set { akoc = value; }
        }

        /// <summary>
        /// The relationships of the drawing part (App.Data.ConnectionSettings), as Entries holds
        /// them.
        /// </summary>
        internal ArrayList akod
        {
            get { return Entries; }
        }

        internal ArrayList LinkEntries
        {
            get { return Entries; }
        }

        /// <summary>
        /// Picture index to the relationship id of that picture in the drawing part (NameTable).
        /// </summary>
        internal Hashtable akoe
        {
            get { return NameTable; }
        }

        internal ImageCollector()
        {
            Entries = new ArrayList();
            NameTable = new Hashtable();
            ValueTable = new Hashtable();
            Annotations = new ArrayList();
            Images = new ArrayList();
        }

        private void CollectImage(DrawingObject item)
        {
            // Only shapes whose fill has pattern data contribute an image. Null data returns
            // without touching Images or Entries.
            byte[] data = item.GetFillInfo().GetPatternData();
            if (data == null)
                return;

            CachedImage cachedImage = new CachedImage();
            cachedImage.Data = data;
            MemoryStream memStream = new MemoryStream(data);
            // Decoded only for RawFormat. RawFormat and a fresh NextFreeId from the exporter's
            // site builder build the file name.
            Image image = Image.FromStream(memStream);
            cachedImage.MimeType = EnumTextMapper.BuildImageFileName(FeatureFlags.atbh(402590),
                Exporter.akew.NextFreeId(), image.RawFormat);
            // Tag links the cached image back to its shape, and FindImageLink matches on it.
            cachedImage.Tag = item;
            Images.Add(cachedImage);
            cachedImage.RelationId = AddNamedEntry(FeatureFlags.atbh(402604),
                FeatureFlags.atbh(402754) +
                                                       cachedImage.MimeType, null);
        }

        internal string FindImageLink(DrawingObject item)
        {
            // Linear search over Images comparing each Tag with the shape using ==. The first
            // match wins, and null means no fill image was collected for that shape.
            IEnumerator enumerator = Images.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    object current = enumerator.Current;
                    CachedImage cachedImage = (CachedImage)current;
                    if (cachedImage.Tag == item)
                    {

                        return cachedImage.RelationId;

                    }
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
            }
            return null;
        }

        private string BuildName(int oid)
        {
            // The prefix is the one-based sheet number: sheet index 0 gives the text of 1.
            string tid = EnumTextMapper.FormatInt(Exporter.akes.SheetIndex() + 1);
            // Example: sheet index 2 and oid 15 give the text of 3 followed by 15 padded to width
            // 4.
            string name = tid + MarkupHelpers.PadNumber(oid, 4);
            // Names are checked against existing ones only when the exporter has a caption. The
            // width then grows until NameInUse finds no match. The counter starts at 3 and
            // increments first, so the first retry uses width 4 again, then 5, 6 and so on.
            if (Exporter.HasCaption())
            {
                int padLen = 3;
                while (NameInUse(name))
                {
                    padLen++;
                    name = tid + MarkupHelpers.PadNumber(oid, padLen);
                }
            }
            return name;
        }

        private bool NameInUse(string name)
        {
            // A name counts as used when it occurs anywhere inside an existing string, not only as
            // an exact match.
            ArrayList names = Exporter.akes.tables.ajet;
            int count = names.Count;
            for (int i = 0; i < count; i++)
            {
                string existing = (string) names[i];
                if (existing.IndexOf(name) != -1)
                    return true;
            }
            return false;
        }

        internal string AddDocumentLink(string group, string text)
        {
            // Numbered the same way as AddNamedEntry, but with a different id prefix text and no
            // description.
            string id = FeatureFlags.atbh(402776) + NextEntryNumber();
            ConnectionSettings entry = new ConnectionSettings(id, group, text, null);
            Entries.Add(entry);
            return id;
        }

        internal string AddNamedEntry(string group, string text, string description)
        {
            string id = FeatureFlags.atbh(402786) + NextEntryNumber();
            ConnectionSettings entry = new ConnectionSettings(id, group, text, description);
            Entries.Add(entry);
            return id;
        }

        private int NextEntryNumber()
        {
            // Uses the same rule as ExportWriter: the larger of the entry count and every Account
            // number parsed from the fourth character on, plus one.
            int num1 = Entries.Count;

            int num2 = Entries.Count;
            for (int i = 0; i < num2; i++)
            {
                ConnectionSettings entry = (ConnectionSettings) Entries[i];
                try
                {
                    int num3 =
                        EnumTextMapper.ParseInt(entry.Account.Substring(3));
                    if (num3 > num1)
                        num1 = num3;
                }
                catch
                {
                }
            }
            return num1 + 1;
        }

        private ArrayList CollectExecutableItems()
        {
            ArrayList result = new ArrayList();
            if (Exporter == null)
                return result;
            // Searches only the sheet's links and the items of charts attached to plan-bar items,
            // one level deep.
            IEnumerator enumerator = Exporter.akes.LinksOrNull().GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    DrawingObject item = (DrawingObject)enumerator.Current;
                    if (EnumTextMapper.IsExecutableMember(item))
                        result.Add(item);
                    else if (item.GetKind() == ItemKind.PlanBarActivity)
                    {
                        bpr.ChartModel2 chart = ((ChartSeries)item).GetChart();
                        // A chart with null or empty items adds nothing.
                        if (chart.PeekItems() != null && chart.PeekItems().Count > 0)
                        {
                            foreach (DrawingObject child in chart.PeekItems())
                                if (EnumTextMapper.IsExecutableMember(child))
                                    result.Add(child);
                        }
                    }
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
            }
            return result;
        }
    }
}
