/*
 * Turns a site builder's workbook styles into the tables a style export needs: distinct fills,
 * distinct borders, style records, cell records and name notes, plus maps from a style's index to
 * its record position. BuildFrom seeds two default fills and one default border, then passes style
 * 0, style 15 and the other styles to AddCell in that order. AddCell files a style as a style
 * record when it has no sheet index and as a cell record otherwise. A cell record is linked to its
 * parent through the style-record map. Fills and borders are shared: equal ones found in several
 * styles are stored once and referred to by position.
 */
namespace Spreadsheet.Export {
    internal class ExportBuilder {
        internal System.Collections.ArrayList fills;
        internal System.Collections.ArrayList borders;
        internal System.Collections.ArrayList styleRecords;
        internal System.Collections.ArrayList cellRecords;
        internal System.Collections.ArrayList styleNames;
        /// <summary>
        /// Values are ints, or FormatInt text when the site builder uses legacyLayout, so readers
        /// must expect the matching type.
        /// </summary>
        internal System.Collections.Hashtable cellIndexMap;
        /// <summary>
        /// Only styles without a sheet index are added; AddCell reads this map to resolve a parent.
        /// </summary>
        internal System.Collections.Hashtable styleIndexMap;
        private Web.Build.SiteBuilder siteBuilder;

        // The lists and maps under the names the package writers use: fills (afar, Transfers),
        // borders (afas, Snapshots), style records (afat, Frames), cell records (afau,
        // SectionFrames), style names (afav, ItemRefs) and the style index to cell record map
        // (afaw, Lookup).
        internal System.Collections.ArrayList afar { get { return fills; } }
        internal System.Collections.ArrayList afas { get { return borders; } }
        internal System.Collections.ArrayList afat { get { return styleRecords; } }
        internal System.Collections.ArrayList afau { get { return cellRecords; } }
        internal System.Collections.ArrayList afav { get { return styleNames; } }
        internal System.Collections.Hashtable afaw { get { return cellIndexMap; } }
        internal System.Collections.ArrayList Transfers { get { return fills; } }
        internal System.Collections.ArrayList Snapshots { get { return borders; } }
        internal System.Collections.ArrayList Frames { get { return styleRecords; } }
        internal System.Collections.ArrayList SectionFrames { get { return cellRecords; } }
        internal System.Collections.ArrayList ItemRefs { get { return styleNames; } }
        internal System.Collections.Hashtable Lookup { get { return cellIndexMap; } }
        internal static ExportBuilder BuildFrom(Web.Build.SiteBuilder siteBuilder) {
            ExportBuilder builder = null;
            Workbook.CellList styles = null;
            Formatting3.CellStyle style = null;
            if (!Config2.FeatureFlags.atbg(13632)) {
                builder = new ExportBuilder();
                builder.siteBuilder = siteBuilder;
                // The defaults go in first so they hold fill positions 0 and 1 and border position
                // 0; fills and borders found in styles are appended after them.
                builder.AddDefaultFormats();
                builder.AddDefaultBorders();
                styles = siteBuilder.project.Worksheets().Styles();
                style = styles.GetStyle(0);
                style.SetSheetIndexFlag(false);
                builder.AddCell(style, 0);
                style = styles.GetStyle(15);
            }
            
            // Style 15 is filed right after style 0, ahead of styles 1 to 14, so the loop below
            // must skip it.
            style.SetSheetIndexFlag(true);
            builder.AddCell(style, 15);
            for (int i = 1; i < styles.Count; i++) {
                // Without this skip, Hashtable.Add in AddCell would throw on the second index 15.
                if (i == 15) continue;
                style = styles.GetStyle(i);
                builder.AddCell(style, i);
            }
            
            return builder;
        }
        
        /// <summary>
        /// ArrayList.Add returns the new position, so on a fresh list these two get Revision 0 and
        /// 1.
        /// </summary>
        internal void AddDefaultFormats() {
            TransferModels.TransferState first = new TransferModels.TransferState();
            first.Placement = new Placement.PlacementInfo();
            first.Placement.Code = Config2.FeatureFlags.atbh(271984);
            first.Revision = fills.Add(first);
            TransferModels.TransferState second = new TransferModels.TransferState();
            second.Placement = new Placement.PlacementInfo();
            second.Placement.Code = Config2.FeatureFlags.atbh(271996);
            second.Revision = fills.Add(second);
        }
        
        internal void AddDefaultBorders() {
            Snapshots.Snapshot border = new Snapshots.Snapshot();
            border.rightValue = new AttributeValues.AttributeValue();
            border.bottomValue = new AttributeValues.AttributeValue();
            border.topValue = new AttributeValues.AttributeValue();
            border.leftValue = new AttributeValues.AttributeValue();
            border.extraValue = new AttributeValues.AttributeValue();
            // On a fresh list akde is 0, so the first border taken from a style gets 1.
            border.akde = borders.Add(border);
        }
        
        /// <summary>
        /// Files one style as a frame record; nothing is filed while atbg(13636) is false.
        /// </summary>
        internal void AddCell(Formatting3.CellStyle style, int index) {
            if (!Config2.FeatureFlags.atbg(13636)) {
                return;
            }
            
            App.Frames.FrameDescriptor record = new App.Frames.FrameDescriptor();
            record.Payload = style;
            record.IsIdentified = style.HasSheetIndex();
            // IsFirst stays false for ids -1 and 0, yet Address1 below stores the id in every
            // case, -1 included.
            if (style.NumberFormatId() != -1 && style.NumberFormatId() != 0) record.IsFirst = true;
            record.Address1 = (short)style.NumberFormatId();
            if (style.GetPropertiesRaw() != null) {
                record.Hop = (short)style.Properties().GetSourceIndex();
                record.IsLast = true;
            }
            
            // A fill is looked up only when the style has a pattern other than 0 or uses theme
            // colors; otherwise Sequence keeps its default and IsMore stays false.
            if ((int)style.FillPattern() != 0 || style.UsesThemeColors()) {
                record.Sequence = GetFillIndex(style);
                record.IsMore = true;
            }
            
            if (style.GetBordersIfPresent() != null) {
                record.Timestamp = GetBorderIndex(style);
                record.IsRetry = true;
            }
            
            // Extension and AuxFlags each set their flag only when the reader returns non-null.
            record.Extension = App.Channels.ChannelInfo.Read(style);
            if (record.Extension != null) record.IsSecure = true;
            record.AuxFlags = App.Options2.StatusFlags.Read(style);
            if (record.AuxFlags != null) record.IsAck = true;
            record.Reserved = (short)index;
            // Styles without a sheet index go to styleRecords and get a name note, while the rest
            // go to cellRecords below. Either map throws on an index that is already recorded.
            if (!style.HasSheetIndex()) {
                int position = styleRecords.Add(record);
                record.Kind = position;
                styleIndexMap.Add(index, position);
                // Style 0 is named with the atbh(272014) text; any other style gets a note only
                // when StyleName is non-null.
                if (index == 0) {
                    AddNote(style, Config2.FeatureFlags.atbh(272014), record.Kind);
                    return;
                } else {
                    if (style.StyleName() == null) {
                        return;
                    }
                    
                    AddNote(style, style.StyleName(), record.Kind);
                    return;
                }
            }
            
            // A parent is linked only when ParentIndex is not 0 and that style was filed earlier
            // as a style record, so parents must be added first. Example: ParentIndex 3, with
            // style 3 at styleRecords position 1, gives Address0 the result of Int32ToInt16(1).
            if (style.ParentIndex() != 0 && styleIndexMap.ContainsKey(style.ParentIndex())) record.Address0 = Conversions2.ValueConverter.Int32ToInt16((int)styleIndexMap[style.ParentIndex()]);
            int cellPosition = cellRecords.Add(record);
            record.Kind = cellPosition;
            if (siteBuilder.legacyLayout) {
                cellIndexMap.Add(index, Converters2.EnumTextMapper.FormatInt(cellPosition));
                return;
            } else {
                cellIndexMap.Add(index, cellPosition);
                return;
            }
        }
        
        internal void AddNote(Formatting3.CellStyle style, string name, int position) {
            Keys.ItemRef note = new Keys.ItemRef();
            note.Key = name;
            note.ItemId = position;
            styleNames.Add(note);
        }
        
        /// <summary>
        /// Searches linearly and returns the position of the first stored fill that StatesEqual
        /// matches; otherwise it appends the fill and returns its new position. Example: with only
        /// the two defaults stored, a new fill gets 2 and a later equal fill gets 2 again.
        /// </summary>
        private short GetFillIndex(Formatting3.CellStyle style) {
            if ((int)style.FillPattern() == 0 && !style.UsesThemeColors()) return 0;
            TransferModels.TransferState fill = TransferModels.TransferState.FromActor(style);
            for (int i = 0; i < fills.Count; i++) {
                TransferModels.TransferState existing = (TransferModels.TransferState)fills[i];
                if (TransferModels.TransferState.StatesEqual(fill, existing)) {
                    return (short)existing.Revision;
                }
            }
            
            int position = fills.Add(fill);
            fill.Revision = position;
            return (short)position;
        }
        
        /// <summary>
        /// Works like GetFillIndex, using Snapshot.AreEqual and akde over borders. It returns 0,
        /// the default border's position, when the style has no borders, and with only the default
        /// stored the first new border gets 1.
        /// </summary>
        private short GetBorderIndex(Formatting3.CellStyle style) {
            if (!style.HasBorders()) return 0;
            Snapshots.Snapshot border = global::Snapshots.Snapshot.Capture(style);
            for (int i = 0; i < borders.Count; i++) {
                Snapshots.Snapshot existing = (Snapshots.Snapshot)borders[i];
                if (global::Snapshots.Snapshot.AreEqual(border, existing)) {
                    return (short)existing.akde;
                }
            }
            
            int position = borders.Add(border);
            border.akde = position;
            return (short)position;
        }
        
        public ExportBuilder() {
            fills = new System.Collections.ArrayList();
            borders = new System.Collections.ArrayList();
            styleRecords = new System.Collections.ArrayList();
            cellRecords = new System.Collections.ArrayList();
            styleNames = new System.Collections.ArrayList();
            cellIndexMap = new System.Collections.Hashtable();
            styleIndexMap = new System.Collections.Hashtable();
        }
    }
}
