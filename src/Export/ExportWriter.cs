/*
 * Gathers the drawing objects of either a chart or a report sheet and builds the relationship
 * entries that a drawing part needs for them. Each constructor fixes the source and then runs
 * Initialize. Initialize creates the shared collections, scans the items with CollectItems, and
 * gives the drawing a part name only when something was kept. While scanning, pictures, charts and
 * hyperlinks each add a ConnectionSettings entry to LinkEntries through AddEntry, and
 * NextEntryNumber numbers those ids. NameMap and FieldTextMap remember the ids by picture key and
 * by hyperlink. EmbedImage and GetOrAssignIndex rely on LinkEntries and NextIndex as Initialize
 * leaves them.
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
using gl;
using ImageCache;
using Imaging;
using Imaging3;
using Links;
using Reporting.Export;
using Web.Build;

namespace Export {
  internal class ExportWriter
        {
            internal string DocumentTitle;
            internal string Subtitle;
            internal ArrayList LinkEntries;
            internal Hashtable NameMap;
            internal Hashtable FieldTextMap;
            internal ArrayList Registries;

            /// <summary>
            /// Supplies NextFreeId for the drawing and image file names, and holds the extraCount
            /// that every RegisterChart call on the same site builder increments.
            /// </summary>
            internal SiteBuilder Document;
            /// <summary>
            /// The constructors set only one of Package and Chart. GetItems checks Chart first and
            /// otherwise reads from Package.
            /// </summary>
            internal ReportExporter Package;
            internal bpr.ChartModel2 Chart;
            internal DrawingObject[] Items;
            /// <summary>
            /// The next drawing-object index to hand out. It starts at 1, and UpdateNextIndex
            /// raises it past every index found on a kept item.
            /// </summary>
            internal int NextIndex;
            internal ArrayList Images;

            // The name of a drawing part is a hidden string (prefix and extension), blank in this
            // repository (see Config2.FeatureFlags); none is supplied here.
            private static readonly string DrawingPartPrefix = string.Empty;
            private static readonly string DrawingPartExtension = string.Empty;

            /// <summary>
            /// The drawing of a chart, with the chart's image registry as its owner.
            /// </summary>
            internal ExportWriter(ImageRegistry registry)
            {
                // Package stays null on this path, so GetItems reads the chart's own items.
                this.Document = registry.Context;
                this.Chart = registry.Owner;
                this.Initialize();
            }

            /// <summary>
            /// The drawing of the sheet a report exporter writes.
            /// </summary>
            internal ExportWriter(ReportExporter exporter)
            {
                // Chart stays null on this path, so GetItems reads the sheet's links through
                // exporter.akes.
                this.Document = exporter.akew;
                this.Package = exporter;
                this.Initialize();
            }

            /// <summary>
            /// Collects the items to write and registers their relationships. A drawing with no
            /// item gets no part name (akng stays null) and is not written.
            /// </summary>
            private void Initialize()
            {
                // These collections must exist before CollectItems runs, because the scan adds to
                // LinkEntries, NameMap, FieldTextMap and Registries.
                this.LinkEntries = new ArrayList();
                this.NameMap = new Hashtable();
                this.FieldTextMap = new Hashtable();
                this.Registries = new ArrayList();
                this.Images = new ArrayList();
                // NextIndex is set before the scan, so UpdateNextIndex can only raise it from 1.
                this.NextIndex = 1;
                this.Items = CollectItems();
                if (this.Items != null && this.Items.Length != 0)
                {
                    // NextFreeId is drawn only for drawings that kept at least one item.
                    this.akng = DrawingPartPrefix + this.Document.NextFreeId() + DrawingPartExtension;
                }
            }

            /// <summary>
            /// The part name of this drawing, or null when it has nothing to write.
            /// </summary>
            internal string akng;

            internal string FileName
            {
                get { return this.akng; }
            }

            /// <summary>
            /// The relationship id the sheet or chart uses for this drawing (DocumentTitle).
            /// </summary>
            internal string aknf
            {
                get { return this.DocumentTitle; }
            }

            /// <summary>
            /// The same relationship id, as the chart sheet writers name it.
            /// </summary>
            internal string Path
            {
                get { return this.DocumentTitle; }
            }

            internal string Record
            {
                get { return this.DocumentTitle; }
            }

            internal ArrayList aknh
            {
                get { return this.LinkEntries; }
            }

            internal ArrayList aknk
            {
                get { return this.Registries; }
            }

            internal DrawingObject[] DrawingObjects
            {
                get { return this.Items; }
            }

            internal bpr.ChartModel2 ChartModel
            {
                get { return this.Chart; }
            }

            internal Metadata7.Workbook2 Workbook
            {
                get { return this.Document.project; }
            }

            internal int GetOrAssignIndex(DrawingObject item)
            {
                // An item keeps its own index when ksr.aokh holds one; -1 counts as none.
                // Otherwise the item gets NextIndex and the counter moves on. Example: after kept
                // items with indexes 3 and 5, NextIndex is 6, so the first unnumbered item gets 6
                // and the next one gets 7.
                if (item.ksr != null && item.ksr.aokh != -1)
                    return item.ksr.aokh;
                return NextIndex++;
            }

            private void AppendEntries(ItemList items)
            {
                // Copies the resources of the given list into LinkEntries. A null list, or a null
                // or empty resource list, adds nothing.
                if (items != null)
                {
                    ArrayList entries = items.GetResources();
                    if (entries != null && entries.Count > 0)
                        LinkEntries.AddRange(entries);
                }
            }

            internal string EmbedImage(byte[] data)
            {
                // Null or empty data returns null without registering anything.
                if (data != null && data.Length > 0)
                {
                    CachedImage cachedImage = new CachedImage();
                    cachedImage.Data = data;

                    MemoryStream memStream = new MemoryStream(data);
                    // The bytes are decoded only for RawFormat. BuildImageFileName combines
                    // RawFormat with a fresh NextFreeId to make the file name. Image.FromStream
                    // throws for data it cannot read as an image.
                    Image image = Image.FromStream(memStream);
                    cachedImage.MimeType = EnumTextMapper.BuildImageFileName(FeatureFlags.atbh(400570),
                        Document.NextFreeId(), image.RawFormat);
                    Images.Add(cachedImage);
                    // The relationship target is a fixed text followed by the file name. The
                    // returned id is also kept on the cached image in alfx.
                    cachedImage.alfx = AddEntry(FeatureFlags.atbh(400584),
                        FeatureFlags.atbh(400734) + cachedImage.MimeType, null);
                    return cachedImage.alfx;
                }
                return null;
            }

            private ItemList GetItems()
            {
                // A chart drawing reads the chart's items. A sheet drawing reads the sheet's
                // links, which may be null.
                if (Chart != null)
                    return Chart.PeekItems();
                return Package.akes.LinksOrNull();
            }

            private DrawingObject[] CollectItems()
            {

                ItemList itemList = GetItems();
                // A null or empty list returns null. A list whose items are all filtered out
                // returns an empty array instead.
                if (itemList != null && itemList.Count != 0)
                {
                    int count = itemList.Count;
                    // Sized for every item and trimmed to the kept count at the end.
                    DrawingObject[] collected = new DrawingObject[count];
                    int i = 0;

                    // Items whose ksr.aokb is set are passed over completely: they get no
                    // relationships and are not collected.
                    foreach (DrawingObject item in itemList)
                        if (item.ksr == null || item.ksr.aokb == null)
                        {

                            if (item.GetKind() == ItemKind.ImageActivity)
                            {
                                PictureElement picture = (PictureElement)item;
                                // A picture with a non-empty macro is skipped entirely, including
                                // its hyperlink and collection.
                                if (picture.GetMacro() != null && picture.GetMacro().Length > 0)
                                    continue;
                                // Pictures whose ksr.aokg is already set need no image
                                // relationship. The others share one relationship per distinct key
                                // through NameMap.
                                if (item.ksr == null ||
                                    item.ksr.aokg == null)
                                {
                                    // Locked pictures are keyed by their alt text. The alt text is
                                    // also the relationship target, and the entry carries a
                                    // description.
                                    if (picture.IsLocked())
                                    {
                                        if (!NameMap.ContainsKey(picture.GetAltText()))
                                        {
                                            string entryId = AddEntry(FeatureFlags.atbh(400756),
                                                picture.GetAltText(),
                                                FeatureFlags.atbh(400906));
                                            NameMap.Add(picture.GetAltText(), entryId);
                                        }

                                    }
                                    else if (picture.GetImageIndex() == 0)
                                    {
                                        // Image index 0 maps to one fixed target. These NameMap
                                        // keys are ints, so they never collide with the string
                                        // keys used for locked pictures.
                                        if (!NameMap.ContainsKey(picture.GetImageIndex()))
                                        {
                                            string label = FeatureFlags.atbh(400926);
                                            string s = AddEntry(FeatureFlags.atbh(400938),
                                                         label, null);
                                            NameMap.Add(picture.GetImageIndex(), s);
                                        }
                                    }
                                    else
                                    {
                                        // An index missing from Document.prefixes drops the
                                        // picture entirely: no relationship, no hyperlink and no
                                        // collection.
                                        if (!Document.prefixes.ContainsKey(picture.GetImageIndex()))
                                        {
                                            continue;
                                        }
                                        if (!NameMap.ContainsKey(picture.GetImageIndex()))
                                        {
                                            // The target is a fixed text followed by the prefix
                                            // stored for that image index.
                                            string label = FeatureFlags.atbh(401088) + Document.prefixes[picture.GetImageIndex()];
                                            string s = AddEntry(FeatureFlags.atbh(401110),
                                                label, null);
                                            NameMap.Add(picture.GetImageIndex(), s);
                                        }
                                    }
                                }
                                RegisterHyperlink(picture.GetHyperlink());
                            }
                            else if (item.GetKind() == ItemKind.PlanBarActivity)
                            {
                                // A plan-bar item carries a chart, which gets its own
                                // ImageRegistry and relationship through RegisterChart.
                                bpr.ChartModel2 chart = ((ChartSeries)item).GetChart();
                                RegisterChart(chart);
                            }
                            if (item.GetHyperlink() != null)
                                RegisterHyperlink(item.GetHyperlink());
                            // Only top-level items of the listed kinds, or items that
                            // EnumTextMapper.ShouldRetry accepts, are kept. Child items and other
                            // kinds still had their relationships registered above.
                            if (!item.HasParent())
                                if (EnumTextMapper.ShouldRetry(item) || item.GetKind() == ItemKind.ImageActivity ||
                                item.GetKind() == ItemKind.PlanBarActivity ||
                                item.GetKind() == ItemKind.LevelOfEffort || item.GetKind() == ItemKind.WBS ||
                                 item.GetKind() == ItemKind.Task ||
                                item.GetKind() == ItemKind.StartMileStone ||
                                 item.GetKind() == ItemKind.FinishMileStone)
                                {
                                    collected[i++] = item;
                                    UpdateNextIndex(item);
                                }

                        }
                    // Example: five items with three kept leave i at 3, so the returned array has
                    // length 3.
                    DrawingObject[] result = new DrawingObject[i];
                    Array.Copy(collected, result, i);
                    return result;
                }
                return null;
            }
            private void UpdateNextIndex(DrawingObject item)
            {
                // Raises NextIndex to one past the item's stored index. An item without ksr, or
                // with a lower index, leaves NextIndex unchanged. Example: NextIndex 2 and aokh 4
                // give 5.
                if (item.ksr != null && item.ksr.aokh >= NextIndex)
                    NextIndex = item.ksr.aokh + 1;
            }

            private void RegisterChart(bpr.ChartModel2 chart)
            {
                // Document.extraCount is shared across the site builder, so each registered chart
                // gets a distinct number in algl. That number is placed in the relationship target
                // between two fixed texts, and the relationship id goes to algo.
                ImageRegistry registry = new ImageRegistry(Document, chart);
                Document.extraCount++;
                registry.algl = Document.extraCount;
                string label = FeatureFlags.atbh(401260) + EnumTextMapper.FormatInt(registry.algl) + FeatureFlags.atbh(401294);
                registry.algo = AddEntry(FeatureFlags.atbh(401306), label, null);
                Registries.Add(registry);
            }

            private void RegisterHyperlink(HyperlinkModel link)
            {
                // Flag 18132 turns hyperlink registration off entirely. A null link is ignored.
                if (FeatureFlags.atbg(18132))
                {
                    return;
                }
                if (link == null)
                    return;
                string s = null;
                // Classify works against the workbook's worksheets. Results 0 and 1 take the first
                // branch; every other result takes the second.
                int i = link.Classify(Document.project.Worksheets());
                if (i == 0 || i == 1)
                {
                    // In the first branch one fixed text in the address is replaced by another.
                    // For result 1, an address containing a certain fixed text also gets a fixed
                    // prefix. The entry then carries a description.
                    string address = link.Address.Replace(FeatureFlags.atbh(401620), FeatureFlags.atbh(401626));
                    if (i == 1 && address.IndexOf(FeatureFlags.atbh(401636)) != -1)
                        address = FeatureFlags.atbh(401642) + address;
                    s = AddEntry(FeatureFlags.atbh(401662), address,
                             FeatureFlags.atbh(401820));
                }
                else
                    s = AddEntry(FeatureFlags.atbh(401456),
                        FeatureFlags.atbh(401614) + link.Address, null);
                // The id is stored against the link object itself. Registering the same link again
                // overwrites the stored id.
                FieldTextMap[link] = s;
            }

            internal string AddEntry(string group, string text, string description)
            {
                // The number comes from NextEntryNumber and is computed before the new entry is
                // added.
                string s = FeatureFlags.atbh(401840) + NextEntryNumber();
                ConnectionSettings entry = new ConnectionSettings(s, group, text, description);
                LinkEntries.Add(entry);
                return s;
            }

            private int NextEntryNumber()
            {
                // Starting from the entry count keeps the result above the count even when no
                // Account parses.
                int num1 = LinkEntries.Count;

                int num2 = LinkEntries.Count;
                for (int i = 0; i < num2; i++)
                {
                    ConnectionSettings entry = (ConnectionSettings)LinkEntries[i];
                    try
                    {
                        // Each Account is parsed from its fourth character on. A shorter Account,
                        // or one that is not a number, throws inside the try and is ignored by the
                        // empty catch.
                        int num3 =
                            EnumTextMapper.ParseInt(entry.Account.Substring(3));
                        if (num3 > num1)
                            num1 = num3;
                    }
                    catch
                    {
                    }
                }
                // Example: three entries whose Accounts parse to 1, 2 and 7 give max(3, 7) + 1 =
                // 8.
                return num1 + 1;
            }
        }
    
}
