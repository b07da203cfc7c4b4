/*
 * Builds the per-sheet model that the page writers read. It maps each row and column that differs
 * from the sheet defaults to a named group or point in the builder's shared lists, and picks a
 * style index for each merged area. It also parses the page header and footer into runs whose
 * formats are indexed into builder.segments, keeps non-comment drawings as CellSpans, and records
 * page-break positions. The constructor registers the defaults before BuildModel runs the steps,
 * each gated by a FeatureFlags.atbg check. The lookup methods FindCellFormat and TakeDataLabelsAt
 * consume entries as they answer.
 */
namespace ChartExport2
{
    using Runtime2;
    using Analysis;
    using App.Formatting2;
    using App.Printing;
    using App.Sequencing;
    using Config2;
    using atl;
    using AxisModels;
    using bhk;
    using Bounds;
    using buu;
    using bwf;
    using bwq;
    using CellRuns;
    using Excel.Comments.Model;
    using Formatting3;
    using Geometry3;
    using HeaderFooter;
    using Limits;
    using mp;
    using pk;
    using Profile;
    using Spreadsheet3;
    using Spreadsheet5;
    using System;
    using System.Collections;

    internal class ExportContext
    {
        /// <summary>
        /// Created in the constructor and also stored in builder.auxList. Rows that match it get no
        /// entry in axisNames.
        /// </summary>
        internal AxisGroup defaultAxisGroup;
        internal ProfilePoint defaultProfilePoint;
        /// <summary>
        /// This field and breakProfilePoint stay null unless EnsureDefaultAxes finds horizontal or
        /// vertical page breaks on the sheet.
        /// </summary>
        internal AxisGroup breakAxisGroup;
        internal ProfilePoint breakProfilePoint;
        /// <summary>
        /// Holds the BaseValue of each non-null break, in break order. It is null when the sheet
        /// has no breaks or the step is skipped.
        /// </summary>
        internal ArrayList horizontalBreaks;
        internal ArrayList verticalBreaks;
        /// <summary>
        /// Maps a column index to a point name. MapValueAxes fills it only for columns that differ
        /// from defaultProfilePoint.
        /// </summary>
        internal Hashtable profileNames;
        /// <summary>
        /// Maps a row trackIndex to a group caption. MapCategoryAxes fills it only for rows that
        /// differ from defaultAxisGroup.
        /// </summary>
        internal Hashtable axisNames;
        internal Sheet sheet;
        internal Worksheet2 worksheet;
        internal ReportBuilder builder;
        internal string primaryLabel;
        internal string secondaryLabel;
        /// <summary>
        /// Holds one entry per merged area, in worksheet order. FindCellFormat removes entries once
        /// the rows it is asked about move past them.
        /// </summary>
        internal ArrayList mergedFormats;
        internal bool hasFlaggedColumns;
        internal bool differentFirstPage;
        /// <summary>
        /// Each of these four arrays stays null until one of its sections parses to at least one
        /// run. It then has three slots indexed by section number, and sections that produced
        /// nothing stay null.
        /// </summary>
        internal ArrayList[] firstHeaderSegments;
        internal ArrayList[] firstFooterSegments;
        internal ArrayList[] headerSegments;
        internal ArrayList[] footerSegments;
        /// <summary>
        /// Null until CollectCellSpans finds drawings. TakeDataLabelsAt removes entries as it
        /// returns them.
        /// </summary>
        internal ArrayList cellSpans;

        /// <summary>
        /// The state of one sheet of the report. The sheet's default row group and default column
        /// point are numbered after those already in the builder's lists and added to them, so
        /// their names stay distinct across sheets.
        /// </summary>
        internal ExportContext(ReportBuilder builder, Sheet sheet)
        {
            this.builder = builder;
            this.sheet = sheet;
            this.worksheet = sheet.GetCells();
            this.profileNames = new Hashtable();
            this.axisNames = new Hashtable();
            this.mergedFormats = new ArrayList();
            this.defaultAxisGroup = new AxisGroup(this.worksheet, builder.auxList.Count + 1);
            builder.auxList.Add(this.defaultAxisGroup);
            this.defaultProfilePoint = new ProfilePoint(this.worksheet, builder.extraList.Count + 1);
            builder.extraList.Add(this.defaultProfilePoint);
        }

        // The page writers (Export14, Export11, DrawingExport) read the fields under these names.
        internal AxisGroup araj => this.defaultAxisGroup;
        internal ProfilePoint arak => this.defaultProfilePoint;
        internal Sheet arar => this.sheet;
        internal Worksheet2 aras => this.worksheet;
        internal ReportBuilder arat => this.builder;
        internal string arau => this.primaryLabel;
        internal string arav => this.secondaryLabel;
        internal bool arax => this.hasFlaggedColumns;
        internal bool aray => this.differentFirstPage;
        internal ArrayList[] araz => this.firstHeaderSegments;
        internal ArrayList[] arba => this.firstFooterSegments;
        internal ArrayList[] arbb => this.headerSegments;
        internal ArrayList[] arbc => this.footerSegments;
        internal ArrayList arbd => this.cellSpans;

        /// <summary>
        /// Reads the table that MapCategoryAxes fills, keyed by row trackIndex. A missing key falls
        /// back to the default group's caption, so a row that matched the default and an unknown
        /// index both get that name.
        /// </summary>
        internal string ResolveColumnName(int index)
        {
            object name = this.axisNames[index];
            return name != null ? (string) name : this.defaultAxisGroup.Caption();
        }

        /// <summary>
        /// Reads the table that MapValueAxes fills. A missing column index falls back to the
        /// default point's text.
        /// </summary>
        internal string ResolveRowName(int index)
        {
            object name = this.profileNames[index];
            return name != null ? (string) name : this.defaultProfilePoint.Text();
        }

        /// <summary>
        /// The row and column mapping runs before EnsureDefaultAxes, so groups and points created
        /// for rows and columns are numbered before the page-break ones. builder.segments belongs
        /// to the builder and not to this sheet, so the source indexes given to header formats
        /// depend on what earlier contexts added.
        /// </summary>
        internal void BuildModel(ReportBuilder report)
        {
            this.MapCategoryAxes(this.worksheet.CellStore());
            this.MapValueAxes(this.worksheet.GetCellStore());
            this.BuildMergedFormats();
            this.ApplyHeadersAndFooters();
            this.CollectCellSpans();
            this.EnsureDefaultAxes(report);
        }

        /// <summary>
        /// When the FeatureFlags.atbg(23340) check is false and the sheet has horizontal breaks, a
        /// centered group numbered after the current auxList entries is added and each break's
        /// BaseValue is kept. Vertical breaks do the same with a centered point added to extraList.
        /// Breaks returned as null are skipped, so the lists can be shorter than the break counts.
        /// </summary>
        internal void EnsureDefaultAxes(ReportBuilder report)
        {
            if (!FeatureFlags.atbg(23340))
            {
                if ((this.sheet.HorizontalPageBreaks() != null) && (this.sheet.HorizontalPageBreaks().Count > 0))
                {
                    this.breakAxisGroup = new AxisGroup(this.worksheet, report.auxList.Count + 1);
                    this.breakAxisGroup.Placement(Alignment.Center);
                    report.auxList.Add(this.breakAxisGroup);
                    int count = this.sheet.HorizontalPageBreaks().Count;
                    this.horizontalBreaks = new ArrayList();
                    for (int i = 0; i < count; i++)
                    {
                        RangeLimit limit = this.sheet.HorizontalPageBreaks().BreakAt(i);
                        if (limit != null)
                        {
                            this.horizontalBreaks.Add(limit.BaseValue());
                        }
                    }
                }
                if ((this.sheet.VerticalPageBreaks() != null) && (this.sheet.VerticalPageBreaks().Count > 0))
                {
                    this.breakProfilePoint = new ProfilePoint(this.worksheet, report.extraList.Count + 1);
                    this.breakProfilePoint.SetKind(Alignment.Center);
                    report.extraList.Add(this.breakProfilePoint);
                    int verticalCount = this.sheet.VerticalPageBreaks().Count;
                    this.verticalBreaks = new ArrayList();
                    for (int j = 0; j < verticalCount; j++)
                    {
                        BoundLimit bound = this.sheet.VerticalPageBreaks().BreakAt(j);
                        if (bound != null)
                        {
                            this.verticalBreaks.Add(bound.BaseValue());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs only when the FeatureFlags.atbg(23344) check is true. Each row's height is
        /// GetDurationBeats() divided by 72, the same scale the worksheet constructor of AxisGroup
        /// uses.
        /// </summary>
        internal void MapCategoryAxes(RunCollection rows)
        {
            if (FeatureFlags.atbg(23344))
            {
                foreach (EventList row in rows)
                {
                    double height = row.GetDurationBeats() / 72.0;
                    // Rows that match the default group get no entry. Other rows reuse the first
                    // matching group in builder.auxList, which can come from an earlier sheet, so
                    // equal rows on different sheets share one name.
                    if (!this.defaultAxisGroup.MatchesPoint(row, height))
                    {
                        bool found = false;
                        for (int i = 0; i < this.builder.auxList.Count; i++)
                        {
                            AxisGroup group = (AxisGroup) this.builder.auxList[i];
                            if (group.MatchesPoint(row, height))
                            {
                                // Hashtable.Add throws ArgumentException if the same trackIndex
                                // appears twice in the collection.
                                this.axisNames.Add(row.trackIndex, group.Caption());
                                found = true;
                                break;
                            }
                        }
                        if (!found)
                        {
                            // The caption is set after Add, so its number is the group's 1-based
                            // position. With 4 groups already listed, the new one gets the number
                            // 5.
                            AxisGroup added = new AxisGroup(row, height);
                            this.builder.auxList.Add(added);
                            added.Caption(FeatureFlags.atbh(615638) + this.builder.auxList.Count);
                            this.axisNames.Add(row.trackIndex, added.Caption());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same grouping for columns, keyed by column.Index() and matched on the column width ratio.
        /// hasFlaggedColumns becomes true once any column reports method_10 and is never cleared
        /// here.
        /// </summary>
        internal void MapValueAxes(ColumnCollection columns)
        {
            if (!FeatureFlags.atbg(23348))
            {
                foreach (CellFormatBuilder column in columns)
                {
                    if (!this.hasFlaggedColumns && column.HasStyle())
                    {
                        this.hasFlaggedColumns = true;
                    }
                    if (!this.defaultProfilePoint.MatchesPosition(column, this.worksheet.GetColumnWidthRatio(column.Index())))
                    {
                        bool found = false;
                        for (int i = 0; i < this.builder.extraList.Count; i++)
                        {
                            ProfilePoint point = (ProfilePoint) this.builder.extraList[i];
                            if (point.MatchesPosition(column, this.worksheet.GetColumnWidthRatio(column.Index())))
                            {
                                this.profileNames.Add(column.Index(), point.Text());
                                found = true;
                                break;
                            }
                        }
                        if (!found)
                        {
                            // As for rows, the text is set after Add, so its number equals the
                            // point's 1-based position in extraList.
                            ProfilePoint added = new ProfilePoint(column, this.worksheet.GetColumnWidthRatio(column.Index()));
                            this.builder.extraList.Add(added);
                            added.SetText(FeatureFlags.atbh(615646) + this.builder.extraList.Count);
                            this.profileNames.Add(column.Index(), added.Text());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs only when the FeatureFlags.atbg(23352) check is true. It then replaces
        /// mergedFormats with one bb.CellFormat per merged area, and each one's aqxf field receives
        /// a style index chosen from the area's two corner cells.
        /// </summary>
        private void BuildMergedFormats()
        {
            if (FeatureFlags.atbg(23352))
            {
                ArrayList list = this.worksheet.MergedAreas();
                this.mergedFormats = new ArrayList(list.Count);
                Workbook2 workbook = this.builder.document.Worksheets();
                for (int i = 0; i < list.Count; i++)
                {
                    Extent extent = (Extent) list[i];
                    bb.CellFormat cellFormat = new bb.CellFormat(extent);
                    this.mergedFormats.Add(cellFormat);
                    // A -1 from GetCellIndex, for either corner, is replaced by 15.
                    int firstIndex = this.worksheet.GetCellIndex(extent.RowStart, extent.ColumnStart);
                    if (firstIndex == -1)
                    {
                        firstIndex = 15;
                    }
                    int lastIndex = firstIndex;
                    // A single-cell area keeps lastIndex equal to firstIndex, so it takes the
                    // equal-index branch below.
                    if ((extent.RowStart != extent.RowEnd) || (extent.ColumnStart != extent.ColumnEnd))
                    {
                        lastIndex = this.worksheet.GetCellIndex(extent.RowEnd, extent.ColumnEnd);
                        if (lastIndex == -1)
                        {
                            lastIndex = 15;
                        }
                    }
                    // Equal corner indexes need no new style. When the indexes differ and neither
                    // corner has borders, aqxf keeps whatever value the bb.CellFormat constructor
                    // gave it.
                    if (firstIndex == lastIndex)
                    {
                        cellFormat.aqxf = lastIndex;
                    }
                    else
                    {
                        CellStyle firstStyle = this.builder.document.Worksheets().GetStyle(firstIndex);
                        CellStyle lastStyle = this.builder.document.Worksheets().GetStyle(lastIndex);
                        // When both corners have borders, a new style copies the top-left cell and
                        // then takes its right and bottom edges from the bottom-right cell. A
                        // merge of B2:D4 therefore shows D4's right and bottom borders. AddStyle
                        // registers the style and returns its index.
                        if (firstStyle.HasBorders() && lastStyle.HasBorders())
                        {
                            CellStyle merged = new CellStyle(workbook);
                            merged.CopyFrom(firstStyle);
                            merged.Borders().GetSlot(BorderEdge.Right).CopyFrom(lastStyle.Borders().GetSlot(BorderEdge.Right));
                            merged.Borders().GetSlot(BorderEdge.Bottom).CopyFrom(lastStyle.Borders().GetSlot(BorderEdge.Bottom));
                            cellFormat.aqxf = workbook.AddStyle(merged);
                        }
                        else if (firstStyle.HasBorders())
                        {
                            cellFormat.aqxf = firstIndex;
                        }
                        else if (lastStyle.HasBorders())
                        {
                            cellFormat.aqxf = lastIndex;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Wraps each drawing except comments in a CellSpan, in drawing order. When the sheet has
        /// no links, cellSpans is left unchanged, which is null on a new context.
        /// </summary>
        private void CollectCellSpans()
        {
            if ((this.sheet.LinksOrNull() != null) && (this.sheet.EnsureLinks().Count != 0))
            {
                this.cellSpans = new ArrayList();
                for (int i = 0; i < this.sheet.EnsureLinks().Count; i++)
                {
                    DrawingObject drawing = this.sheet.EnsureLinks().GetAt(i);
                    ItemKind kind = drawing.GetKind();
                    if (kind != ItemKind.Comment)
                    {
                        this.cellSpans.Add(new CellSpan(drawing));
                    }
                }
                return;
            }
        }

        /// <summary>
        /// Runs when the FeatureFlags.atbg(23356) check is false. Header and footer sections 0 to 2
        /// are parsed first, and the first-page sections only when GetFlagBit1 is set. Each group
        /// is indexed into builder.segments right after parsing, so its run formats carry source
        /// indexes.
        /// </summary>
        internal void ApplyHeadersAndFooters()
        {
            if (!FeatureFlags.atbg(23356))
            {
                PageSetup pageSetup = this.sheet.ActiveRows();
                string key = pageSetup.GetHeaderSection(0);
                this.ParseHeader(key, 0, FeatureFlags.atbh(615654));
                key = pageSetup.GetHeaderSection(1);
                this.ParseHeader(key, 1, FeatureFlags.atbh(615662));
                key = pageSetup.GetHeaderSection(2);
                this.ParseHeader(key, 2, FeatureFlags.atbh(615670));
                key = pageSetup.GetFooterSection(0);
                this.ParseFooter(key, 0, FeatureFlags.atbh(615678));
                key = pageSetup.GetFooterSection(1);
                this.ParseFooter(key, 1, FeatureFlags.atbh(615686));
                key = pageSetup.GetFooterSection(2);
                this.ParseFooter(key, 2, FeatureFlags.atbh(615694));
                if ((this.headerSegments != null) || (this.footerSegments != null))
                {
                    ArrayList segments = this.builder.segments;
                    // Seeds the shared list with a copy of the book's GetDefaultFont() format at source index
                    // 1. Run formats then start at 2, unless they equal the seed.
                    if (segments.Count == 0)
                    {
                        CellFormat format = new CellFormat(this.sheet.Book(), null, false);
                        format.CopyFrom(this.sheet.Book().GetDefaultFont());
                        format.SetSourceIndex(1);
                        segments.Add(format);
                    }
                    if (this.headerSegments != null)
                    {
                        this.AssignFormatIndexes(segments, this.headerSegments);
                    }
                    if (this.footerSegments != null)
                    {
                        this.AssignFormatIndexes(segments, this.footerSegments);
                    }
                }
                // differentFirstPage is set even when no first-page section parses, so page
                // writers can see the flag while the first-page arrays are null.
                this.differentFirstPage = pageSetup.GetFlagBit1();
                if (this.differentFirstPage)
                {
                    key = pageSetup.GetFirstPageHeaderSection(0);
                    this.ParseFirstPageHeader(key, 0, FeatureFlags.atbh(615702));
                    key = pageSetup.GetFirstPageHeaderSection(1);
                    this.ParseFirstPageHeader(key, 1, FeatureFlags.atbh(615710));
                    key = pageSetup.GetFirstPageHeaderSection(2);
                    this.ParseFirstPageHeader(key, 2, FeatureFlags.atbh(615718));
                    key = pageSetup.GetFirstPageFooterSection(0);
                    this.ParseFirstPageFooter(key, 0, FeatureFlags.atbh(615726));
                    key = pageSetup.GetFirstPageFooterSection(1);
                    this.ParseFirstPageFooter(key, 1, FeatureFlags.atbh(615734));
                    key = pageSetup.GetFirstPageFooterSection(2);
                    this.ParseFirstPageFooter(key, 2, FeatureFlags.atbh(615742));
                    if ((this.firstHeaderSegments != null) || (this.firstFooterSegments != null))
                    {
                        // The seed is added here too for the case where only first-page sections
                        // produced runs and the list is still empty.
                        ArrayList list = this.builder.segments;
                        if (list.Count == 0)
                        {
                            CellFormat firstFormat = new CellFormat(this.sheet.Book(), null, false);
                            firstFormat.CopyFrom(this.sheet.Book().GetDefaultFont());
                            firstFormat.SetSourceIndex(1);
                            list.Add(firstFormat);
                        }
                        if (this.firstHeaderSegments != null)
                        {
                            this.AssignFormatIndexes(list, this.firstHeaderSegments);
                        }
                        if (this.firstFooterSegments != null)
                        {
                            this.AssignFormatIndexes(list, this.firstFooterSegments);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Source indexes are 1-based positions in formats. A run whose format EqualsBasic an entry
        /// takes that entry's position plus one. Otherwise the run's own format object is appended
        /// and gets the new count, so with only the seed present, a bold run that matches nothing
        /// gets 2 and a later equal one also gets 2. Runs with a null format are left alone. This
        /// runs only when the FeatureFlags.atbg(23360) check is true.
        /// </summary>
        private void AssignFormatIndexes(ArrayList formats, ArrayList[] sections)
        {
            if (FeatureFlags.atbg(23360))
            {
                for (int i = 0; i < sections.Length; i++)
                {
                    ArrayList list = sections[i];
                    if (list != null)
                    {
                        int index = 0;
                        while (index < list.Count)
                        {
                            HeaderFooterSegment segment = (HeaderFooterSegment) list[index];
                            // Several runs can share one format object, so setting the index
                            // through one run sets it for all of them.
                            if (segment.Format() != null)
                            {
                                bool found = false;
                                int formatIndex = 0;
                                while (formatIndex < formats.Count)
                                {
                                    CellFormat format = (CellFormat) formats[formatIndex];
                                    if (format.EqualsBasic(segment.Format()))
                                    {
                                        segment.Format().SetSourceIndex(formatIndex + 1);
                                        found = true;
                                        break;
                                    }
                                    formatIndex++;
                                }
                                if (!found)
                                {
                                    formats.Add(segment.Format());
                                    segment.Format().SetSourceIndex(formats.Count);
                                }
                            }
                            index++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Null or empty text is skipped. When the text starts with prefix, its first two
        /// characters are dropped before parsing. A section that yields no runs leaves its slot
        /// untouched, and the array is created only for the first section that yields runs, so a
        /// null headerSegments means every section was empty.
        /// </summary>
        private void ParseHeader(string text, int section, string prefix)
        {
            if ((text != null) && (text != ""))
            {
                if (text.StartsWith(prefix))
                {
                    text = text.Substring(2);
                }
                ArrayList list = HeaderFooterSegment.ParseSegments(this.sheet.BookName(), text);
                if ((list != null) && (list.Count != 0))
                {
                    if (this.headerSegments == null)
                    {
                        this.headerSegments = new ArrayList[3];
                    }
                    this.headerSegments[section] = list;
                }
            }
        }

        /// <summary>
        /// Same steps as ParseHeader, writing into footerSegments.
        /// </summary>
        private void ParseFooter(string text, int section, string prefix)
        {
            if ((text != null) && (text != ""))
            {
                if (text.StartsWith(prefix))
                {
                    text = text.Substring(2);
                }
                ArrayList list = HeaderFooterSegment.ParseSegments(this.sheet.BookName(), text);
                if ((list != null) && (list.Count != 0))
                {
                    if (this.footerSegments == null)
                    {
                        this.footerSegments = new ArrayList[3];
                    }
                    this.footerSegments[section] = list;
                }
            }
        }

        /// <summary>
        /// Same steps as ParseHeader, writing into firstHeaderSegments.
        /// </summary>
        private void ParseFirstPageHeader(string text, int section, string prefix)
        {
            if ((text != null) && (text != ""))
            {
                if (text.StartsWith(prefix))
                {
                    text = text.Substring(2);
                }
                ArrayList list = HeaderFooterSegment.ParseSegments(this.sheet.BookName(), text);
                if ((list != null) && (list.Count != 0))
                {
                    if (this.firstHeaderSegments == null)
                    {
                        this.firstHeaderSegments = new ArrayList[3];
                    }
                    this.firstHeaderSegments[section] = list;
                }
            }
        }

        /// <summary>
        /// Same steps as ParseHeader, writing into firstFooterSegments.
        /// </summary>
        private void ParseFirstPageFooter(string text, int section, string prefix)
        {
            if ((text != null) && (text != ""))
            {
                if (text.StartsWith(prefix))
                {
                    text = text.Substring(2);
                }
                ArrayList list = HeaderFooterSegment.ParseSegments(this.sheet.BookName(), text);
                if ((list != null) && (list.Count != 0))
                {
                    if (this.firstFooterSegments == null)
                    {
                        this.firstFooterSegments = new ArrayList[3];
                    }
                    this.firstFooterSegments[section] = list;
                }
            }
        }

        /// <summary>
        /// Returns the first note in sheet.Drawings() at exactly this row and column, or null.
        /// Unlike TakeDataLabelsAt, it removes nothing.
        /// </summary>
        internal Note FindMergedRegion(int row, int column)
        {
            if ((this.sheet.LinksOrNull() != null) && (this.sheet.EnsureLinks().Count != 0))
            {
                int index = 0;
                while (index < this.sheet.Drawings().Count)
                {
                    Note note = this.sheet.Drawings().Item(index);
                    if ((note.Row() == row) && (note.Column() == column))
                    {
                        return note;
                    }
                    index++;
                }
            }
            return null;
        }

        /// <summary>
        /// Collects every span at this row and column and removes them from cellSpans, so a second
        /// call for the same cell returns null. The i-- after RemoveAt keeps the next span from
        /// being skipped. When nothing matches, the result is null, not an empty list.
        /// </summary>
        internal ArrayList TakeDataLabelsAt(int row, int column)
        {
            if (!FeatureFlags.atbg(23364) && ((this.cellSpans != null) && (this.cellSpans.Count != 0)))
            {
                ArrayList list = new ArrayList();
                for (int i = 0; i < this.cellSpans.Count; i++)
                {
                    CellSpan span = (CellSpan) this.cellSpans[i];
                    if ((span.aqxl == row) && (span.aqxm == column))
                    {
                        list.Add(span);
                        this.cellSpans.RemoveAt(i--);
                    }
                }
                if (list.Count == 0)
                {
                    return null;
                }
                return list;
            }
            return null;
        }

        /// <summary>
        /// Scans mergedFormats in order, comparing the row with aqxb to aqxc and the column with
        /// aqxd to aqxe. Entries whose last row aqxc lies above the requested row are deleted for
        /// good, so after a call for row 10, an area on rows 2 to 4 is no longer found for row 3.
        /// Returns the first entry that covers the cell, or null.
        /// </summary>
        internal bb.CellFormat FindCellFormat(int row, int column)
        {
            if (!FeatureFlags.atbg(23368))
            {
                for (int i = 0; i < this.mergedFormats.Count; i++)
                {
                    bb.CellFormat cellFormat = (bb.CellFormat) this.mergedFormats[i];
                    if (cellFormat.aqxc < row)
                    {
                        this.mergedFormats.RemoveAt(i--);
                    }
                    else if ((row >= cellFormat.aqxb) && (row <= cellFormat.aqxc))
                    {
                        if ((column >= cellFormat.aqxd) && (column <= cellFormat.aqxe))
                        {
                            return cellFormat;
                        }
                        continue;
                    }
                }
            }
            return null;
        }
    }
}
