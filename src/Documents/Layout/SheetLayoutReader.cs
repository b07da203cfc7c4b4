/*
 * Reads one sheet's layout element from an XmlTextReader and turns it into a GroupContext, which
 * ReadGroup appends to WorkbookData.Rows. It also sets print titles, print area, visibility and
 * the default column width and row height on the chosen Sheet. ReadGroup picks the sheet, then
 * sends each child element through htSectionIndex to the column, row, title and group readers;
 * these recurse into one another and advance the shared cursors iCurrentCol and iCurrentRow.
 * Columns become CellSpan entries in ColumnRuns, and rows tally per-type cell counts into those
 * runs and may add FormatRun entries to RowRuns. ApplySheetSettings resolves the width and height
 * tallies only after all children are read.
 */
using System;
using System.Collections;
using System.Xml;
using aki;
using App.Spreadsheet3;
using aqy;
using Config2;
using AxisModels;
using blu;
using cnm;
using fm;
using Formatting3;
using Profile;
using Spreadsheet.Model;
using Spreadsheet3;
using Markup2;
using XmlTools;

namespace Documents.Layout
{
    internal class SheetLayoutReader
    {
        /// <summary>
        /// Maps each lowercased child element name that ReadGroup accepts to a case number. It is
        /// built once on first use and shared by all instances.
        /// </summary>
        private static Hashtable htSectionIndex;

        /// <summary>
        /// ReadGroup positions this reader, and every Read* helper consumes from it. Each helper
        /// must leave the reader past the element it handled, or the caller's loop would read the
        /// same node again.
        /// </summary>
        private XmlTextReader SheetContent;
        private WorkbookData ItemPara;
        private Sheet ActSheet;
        private GroupContext ActSheetProp;
        /// <summary>
        /// Zero-based first and last index of the print-title rows. Both stay -1 until a title-rows
        /// element with children is read.
        /// </summary>
        private int iTitleRowFirst;
        private int iTitleRowLast;
        /// <summary>
        /// Zero-based first and last index of the print-title columns, -1 until a title-columns
        /// element with children is read.
        /// </summary>
        private int iTitleColFirst;
        private int iTitleColLast;
        /// <summary>
        /// Zero-based index of the last row and the last column consumed so far, where -1 means
        /// none yet. The next item therefore starts at the value plus one.
        /// </summary>
        private int iCurrentRow;
        private int iCurrentCol;
        /// <summary>
        /// Per-sheet tallies keyed by row-border name and column-format name. They count how many
        /// rows or columns use a non-default size, and ApplySheetSettings picks the most used one.
        /// </summary>
        private Hashtable htRowStyles;
        private Hashtable htColStyles;
        /// <summary>
        /// Counts of columns and rows that use the default size: no name, an unknown name, or a
        /// size equal to the default. A named size only replaces the default if its count is
        /// larger.
        /// </summary>
        private int iDefaultColCount;
        private int iDefaultRowCount;
        /// <summary>
        /// Value of iCurrentCol when the first row of a sheet starts, which is the last column
        /// index defined before any row. It feeds the default column threshold and the fill bonus
        /// in ReadRow.
        /// </summary>
        private int iRowStartCol;
        /// <summary>
        /// Column bound used when padding a row's cell tally. It starts at 255 and rises to 1023
        /// once any row reaches past it, and it stays raised for later rows and later sheets read
        /// by this instance.
        /// </summary>
        private int miFixColCount;

        internal SheetLayoutReader(WorkbookData ManualItemPara)
        {
            miFixColCount = 255;
            ItemPara = ManualItemPara;
        }

        /// <summary>
        /// Clears the cursors, title ranges and style tallies for a new sheet. The default
        /// counters, iRowStartCol, miFixColCount and ActSheet are not touched here, so they keep
        /// their values across ReadGroup calls on the same instance.
        /// </summary>
        private void Reset()
        {
            iCurrentCol = -1;
            iCurrentRow = -1;
            iTitleRowLast = -1;
            iTitleRowFirst = -1;
            iTitleColLast = -1;
            iTitleColFirst = -1;
            htColStyles = new Hashtable();
            htRowStyles = new Hashtable();
        }

        /// <summary>
        /// Must run after all child elements are read, because it needs the final tallies and title
        /// ranges. It returns early when no sheet was selected.
        /// </summary>
        private void ApplySheetSettings()
        {
            if (ActSheet == null)
            {
                return;
            }
            object[] expression;
            // Title rows are stored zero-based, so +1 gives the 1-based numbers placed between the
            // two lookup strings. For example, first 0 and last 1 yield 1 and 2.
            if (iTitleRowLast != -1)
            {
                expression = new object[] { FeatureFlags.atbh(628834), iTitleRowFirst + 1, FeatureFlags.atbh(628840), iTitleRowLast + 1 };
                ActSheet.ActiveRows().SetPrintTitleColumns(string.Concat(expression));
            }
            // Column indices are turned into letters by SpreadsheetUtils.ToColumnLetters and
            // joined with two lookup strings.
            if (iTitleColLast != -1)
            {
                ActSheet.ActiveRows().SetPrintTitleRows(FeatureFlags.atbh(628848) + SpreadsheetUtils.ToColumnLetters(iTitleColFirst) + FeatureFlags.atbh(628854) + SpreadsheetUtils.ToColumnLetters(iTitleColLast));
            }

            // The default columns count as their explicit number plus every column from
            // iRowStartCol up to 255, so a named width must be used by strictly more columns to
            // replace 64.8. For example, 10 default columns with iRowStartCol 3 give a threshold
            // of 262.
            int num = iDefaultColCount + 255 - iRowStartCol;
            double num2 = 64.8;
            // Each name whose count beats the running maximum raises that maximum, even when its
            // format is missing, and the width comes from the name's ProfilePoint when one exists.
            // Among equal counts the first one seen wins, and Hashtable order is unspecified.
            IEnumerator enumerator = htColStyles.Keys.GetEnumerator();
            while (enumerator.MoveNext())
            {
                string stFormatName = (string)enumerator.Current;
                int num4 = (int)htColStyles[stFormatName];
                if (num4 > num)
                {
                    num = num4;
                    ProfilePoint point = (ProfilePoint)ItemPara.Formats[stFormatName];
                    if (point != null)
                    {
                        num2 = point.Position();
                    }
                }
            }
            ActSheetProp.defaultColumnWidth = num2;
            // The sheet data receives the width divided by 72, so 64.8 gives 0.9, while
            // defaultColumnWidth keeps the undivided value.
            ActSheetProp.Sheet.SheetData().ColumnWidth(num2 / 72.0);
            ActSheetProp.ResolveColumnStyles(iCurrentRow);
            // Row height is chosen the same way as width, starting from 13.68 and
            // iDefaultRowCount. The difference is that the maximum only rises when the border
            // group exists.
            double num5 = 13.68;
            num = iDefaultRowCount;
            enumerator = htRowStyles.Keys.GetEnumerator();
            while (enumerator.MoveNext())
            {
                string stFormatName2 = (string)enumerator.Current;
                int num7 = (int)htRowStyles[stFormatName2];
                if (num7 > num)
                {
                    AxisGroup axisGroup = (AxisGroup)ItemPara.Borders[stFormatName2];
                    if (axisGroup != null)
                    {
                        num5 = axisGroup.Size();
                        num = num7;
                    }
                }
            }
            // Height is stored in twips (twentieths of a point) and rounded half up: 13.68 * 20 +
            // 0.5 = 274.1, which truncates to 274.
            ActSheetProp.Sheet.SheetData().RowHeightTwips = (ushort)(num5 * 20.0 + 0.5);
        }

        /// <summary>
        /// Rewrites the print-area attribute before handing it to the sheet. It removes the sheet
        /// name joined to a lookup string, turns spaces into commas and swaps one lookup string for
        /// another. ActSheet must already be selected.
        /// </summary>
        private void ApplyPrintArea(string stArea)
        {
            stArea = stArea.Replace(ActSheet.Name() + FeatureFlags.atbh(628862), "");
            stArea = stArea.Replace(' ', ',');
            stArea = stArea.Replace(FeatureFlags.atbh(628868), FeatureFlags.atbh(628876));
            ActSheet.ActiveRows().SetPrintArea(stArea);
        }

        /// <summary>
        /// Entry point for one sheet element; the reader must be on that element. Its attributes
        /// give the sheet id, the key into ItemPara.Shapes and the print area, and without a sheet
        /// id the workbook's active sheet is used.
        /// </summary>
        internal void ReadGroup(XmlTextReader Sheet)
        {
            this.SheetContent = Sheet;
            Reset();

            string stShapeKey = null;
            string stPrintArea = null;

            if (Sheet.HasAttributes)
            {
                string SheetID = null;
                while (Sheet.MoveToNextAttribute())
                {
                    string LowStr = Sheet.LocalName.ToLower();
                    if (LowStr != null)
                    {
                        if (LowStr == FeatureFlags.atbh(628882))
                        {
                            SheetID = Sheet.Value;
                        }
                        else if (LowStr == FeatureFlags.atbh(628894))
                        {
                            stShapeKey = Sheet.Value;
                        }
                        else if (LowStr == FeatureFlags.atbh(628918))
                        {
                            stPrintArea = Sheet.Value;
                        }
                    }
                }
                if (SheetID != null)
                {
                    int iSheet = ItemPara.Context.Worksheets().IndexOfSheet(SheetID);
                    ActSheet = ItemPara.Context.Worksheets().GetSheet(iSheet);
                }
                else
                {
                    int SheetNum = ItemPara.Context.Worksheets().GetActiveSheetIndex();
                    ActSheet = ItemPara.Context.Worksheets().GetSheet(SheetNum);
                }
                // Moves back from the last attribute to the element, so that IsEmptyElement and
                // Read below act on the element itself.
                Sheet.MoveToElement();
            }
            // A GroupContext is appended to ItemPara.Rows for every sheet element, empty or not.
            // DocumentReader2 in data-only mode reads these back by position, so their order has
            // to match the order of the sheet elements.
            ActSheetProp = new GroupContext(ItemPara, ActSheet);
            ItemPara.Rows.Add(ActSheetProp);

            // The page setup is looked up under the shape key, and an inactive one hides the
            // sheet. Its caption, when set, selects an ExtensionHandler from ItemPara.Ranges to
            // apply to the sheet's rows.
            PageSetupInfo setupInfo = (PageSetupInfo)ItemPara.Shapes[stShapeKey];
            if (!setupInfo.IsActive())
            {
                ActSheet.SetVisibilityMode(false, false);
            }
            if (setupInfo.GetCaption() != null)
            {
                ExtensionHandler handler = (ExtensionHandler)ItemPara.Ranges[setupInfo.GetCaption()];
                if (handler != null)
                {
                    handler.ApplyTo(ActSheet.ActiveRows(), ItemPara);
                }
            }
            if (stPrintArea != null)
            {
                ApplyPrintArea(stPrintArea);
            }
            // An empty element has no children, so ApplySheetSettings does not run and the sheet
            // keeps its existing defaults.
            if (Sheet.IsEmptyElement)
            {
                Sheet.Skip();
            }
            else
            {
                Sheet.Read();
                while (XmlHelper.WrapReader(Sheet))
                {
                    string LowStr;
                    if ((LowStr = Sheet.LocalName.ToLower()) != null)
                    {
                        // One-time lazy build of the name-to-case table; later calls reuse the
                        // static table.
                        if (htSectionIndex == null)
                        {
                            Hashtable sectionIndex = new Hashtable(6);
                            sectionIndex.Add(FeatureFlags.atbh(628946), 0);
                            sectionIndex.Add(FeatureFlags.atbh(628974), 1);
                            sectionIndex.Add(FeatureFlags.atbh(628996), 2);
                            sectionIndex.Add(FeatureFlags.atbh(629034), 3);
                            sectionIndex.Add(FeatureFlags.atbh(629078), 4);
                            sectionIndex.Add(FeatureFlags.atbh(629118), 5);
                            htSectionIndex = sectionIndex;
                        }
                        // Known names go to their reader, which consumes the element itself.
                        // Anything else is skipped whole, so the loop always moves forward.
                        if (htSectionIndex.ContainsKey(LowStr))
                        {
                            switch ((int)htSectionIndex[LowStr])
                            {
                                case 0:
                                    ReadColumn();
                                    break;
                                case 1:
                                    ReadRow();
                                    break;
                                case 2:
                                    ReadTitleRows();
                                    break;
                                case 3:
                                    ReadTitleColumns();
                                    break;
                                case 4:
                                    ReadColumnGroup();
                                    break;
                                case 5:
                                    ReadRowGroup();
                                    break;
                            }
                            continue;
                        }
                    }
                    Sheet.Skip();
                }
                ApplySheetSettings();
            }
        }

        /// <summary>
        /// Reads a title-columns block in which nested columns, groups and further title blocks all
        /// advance iCurrentCol, and the range covers everything consumed inside. The first start is
        /// kept on repeat, so two blocks merge into one range ending at the last. For example,
        /// iCurrentCol 1 followed by two one-column children gives first 2 and last 3. An empty
        /// element records nothing.
        /// </summary>
        [Flag(true)]
        private void ReadTitleColumns()
        {
            if (SheetContent.IsEmptyElement)
            {
                SheetContent.Skip();
                return;
            }
            if (iTitleColFirst == -1)
            {
                iTitleColFirst = iCurrentCol + 1;
            }
            SheetContent.Read();
            while (XmlHelper.WrapReader(SheetContent))
            {
                string localName = SheetContent.LocalName.ToLower();
                if (localName == FeatureFlags.atbh(629152))
                {
                    ReadColumn();
                }
                else if (localName == FeatureFlags.atbh(629180))
                {
                    ReadTitleColumns();
                }
                else if (localName == FeatureFlags.atbh(629224))
                {
                    ReadColumnGroup();
                }
                else
                {
                    SheetContent.Skip();
                }
            }
            iTitleColLast = iCurrentCol;
        }

        /// <summary>
        /// Acts only as a wrapper: it recurses into its children with the same dispatch as a
        /// title-columns block and keeps no state of its own. Columns inside it count as ordinary
        /// columns.
        /// </summary>
        [Flag(true)]
        private void ReadColumnGroup()
        {
            if (SheetContent.IsEmptyElement)
            {
                SheetContent.Skip();
                return;
            }
            SheetContent.Read();
            while (XmlHelper.WrapReader(SheetContent))
            {
                string localName = SheetContent.LocalName.ToLower();
                if (localName == FeatureFlags.atbh(629264))
                {
                    ReadColumn();
                }
                else if (localName == FeatureFlags.atbh(629292))
                {
                    ReadTitleColumns();
                }
                else if (localName == FeatureFlags.atbh(629336))
                {
                    ReadColumnGroup();
                }
                else
                {
                    SheetContent.Skip();
                }
            }
        }

        /// <summary>
        /// Handles one column definition by reading three attributes and skipping the element. It
        /// then tallies the width use, appends a CellSpan for the spanned columns to ColumnRuns and
        /// advances iCurrentCol by the span.
        /// </summary>
        private void ReadColumn()
        {
            string stFormatName = null;
            int col_span = 1;
            string stStyleName = null;

            if (SheetContent.HasAttributes)
            {
                while (SheetContent.MoveToNextAttribute())
                {
                    string localName;
                    if ((localName = SheetContent.LocalName.ToLower()) != null)
                    {
                        if (!(localName == FeatureFlags.atbh(629376)))
                        {
                            if (!(localName == FeatureFlags.atbh(629400)))
                            {
                                if (localName == FeatureFlags.atbh(629450))
                                {
                                    stStyleName = SheetContent.Value;
                                }
                            }
                            else
                            {
                                // int.Parse throws FormatException on a non-numeric span; without
                                // this attribute the span is 1.
                                col_span = int.Parse(SheetContent.Value);
                            }
                        }
                        else
                        {
                            stFormatName = SheetContent.Value;
                        }
                    }
                }
            }
            SheetContent.Skip();

            // Columns with no format, an unknown format or a width within 0.0001 of 64.8 count
            // toward the default. Others add their span to htColStyles, so two three-column
            // definitions with a width-80 format total 6.
            if (stFormatName == null)
            {
                iDefaultColCount += col_span;
            }
            else
            {
                ProfilePoint point = (ProfilePoint)ItemPara.Formats[stFormatName];
                if (point != null && Math.Abs(point.Position() - 64.8) >= 0.0001)
                {
                    if (htColStyles[stFormatName] == null)
                    {
                        htColStyles.Add(stFormatName, col_span);
                    }
                    else
                    {
                        int num = (int)htColStyles[stFormatName];
                        htColStyles[stFormatName] = num + col_span;
                    }
                }
                else
                {
                    iDefaultColCount += col_span;
                }
            }

            CellSpan colSpan = new CellSpan();
            // Without a style name, the run uses ItemPara.Title with style index 15, the same
            // index ReadWorksheets stores for that title in ItemPara.Styles.
            if (stStyleName == null)
            {
                colSpan.aqvs = ItemPara.Title;
                colSpan.aqvt = 15;
            }
            else
            {
                colSpan.aqvs = stStyleName;
                // A style name found in ItemPara.Styles is resolved to an index. If the style
                // carries a non-empty name it goes through FindOrAddAfter; otherwise the raw index
                // is used. An unknown name leaves aqvt at its initial value.
                object obj = ItemPara.Styles[stStyleName];

                if (obj != null)
                {
                    CellStyle style = ItemPara.Context.Worksheets().Styles().GetStyle((int)obj);
                    if (style.StyleName() != null && style.StyleName() != "")
                    {
                        colSpan.aqvt = ItemPara.Context.Worksheets().Styles().FindOrAddAfter(style, (int)obj);
                    }
                    else
                    {
                        colSpan.aqvt = (int)obj;
                    }
                }
            }
            // The run starts right after the last consumed column and spans col_span. For example,
            // iCurrentCol 4 with span 3 gives start 5 and span 3, and iCurrentCol becomes 7.
            colSpan.aqvp = iCurrentCol + 1;
            colSpan.aqvo = col_span;
            iCurrentCol = iCurrentCol + col_span;
            ActSheetProp.ColumnRuns.Add(colSpan);
        }

        /// <summary>
        /// Row counterpart of ReadTitleColumns. The first title row is fixed by the first block and
        /// the last is the row cursor after the block's children, so repeated blocks widen a single
        /// range. An empty element records nothing.
        /// </summary>
        [Flag(true)]
        private void ReadTitleRows()
        {
            if (SheetContent.IsEmptyElement)
            {
                SheetContent.Skip();
                return;
            }
            if (iTitleRowFirst == -1)
            {
                iTitleRowFirst = iCurrentRow + 1;
            }
            SheetContent.Read();
            while (XmlHelper.WrapReader(SheetContent))
            {
                string localName = SheetContent.LocalName.ToLower();
                if (localName == FeatureFlags.atbh(629500))
                {
                    ReadRow();
                }
                else if (localName == FeatureFlags.atbh(629522))
                {
                    ReadTitleRows();
                }
                else if (localName == FeatureFlags.atbh(629560))
                {
                    ReadRowGroup();
                }
                else
                {
                    SheetContent.Skip();
                }
            }
            iTitleRowLast = iCurrentRow;
        }

        /// <summary>
        /// Recurses into nested rows, title-row blocks and row groups without adding state of its
        /// own; rows inside count as ordinary rows.
        /// </summary>
        [Flag(true)]
        private void ReadRowGroup()
        {
            if (SheetContent.IsEmptyElement)
            {
                SheetContent.Skip();
                return;
            }
            SheetContent.Read();
            while (XmlHelper.WrapReader(SheetContent))
            {
                string localName = SheetContent.LocalName.ToLower();
                if (localName == FeatureFlags.atbh(629594))
                {
                    ReadRow();
                }
                else if (localName == FeatureFlags.atbh(629616))
                {
                    ReadTitleRows();
                }
                else if (localName == FeatureFlags.atbh(629654))
                {
                    ReadRowGroup();
                }
                else
                {
                    SheetContent.Skip();
                }
            }
        }

        /// <summary>
        /// Reads one row element that repeats rowSpan times. An empty row adds rowSpan under the
        /// title key in every column run's aqvu table. A row with cells tallies cell types per
        /// column through ReadCell and may record a FormatRun for the dominant type. In both cases
        /// iCurrentRow advances by rowSpan.
        /// </summary>
        [Flag(true)]
        private void ReadRow()
        {
            int rowSpan = ReadRowAttributes();
            string LowStr;
            if (this.SheetContent.IsEmptyElement)
            {
                this.SheetContent.Skip();
                string stDefault = ItemPara.Title;
                for (int i = 0; i < this.ActSheetProp.ColumnRuns.Count; i++)
                {
                    CellSpan column = (CellSpan)this.ActSheetProp.ColumnRuns[i];
                    Hashtable hashtable = column.aqvu;
                    if (hashtable[stDefault] != null)
                    {
                        int num2 = (int)hashtable[stDefault];
                        hashtable[stDefault] = num2 + rowSpan;
                    }
                    else
                    {
                        hashtable.Add(stDefault, rowSpan);
                    }
                }
                this.iCurrentRow += rowSpan;
            }
            else
            {
                // Cells are placed from column 0, so the column cursor restarts for each row and
                // ends on the row's last filled column.
                this.iCurrentCol = -1;
                Hashtable tableTemp = new Hashtable();
                this.SheetContent.Read();
                while (XmlHelper.WrapReader(this.SheetContent))
                {
                    LowStr = this.SheetContent.LocalName.ToLower();
                    if (LowStr != null && (LowStr == FeatureFlags.atbh(629688) || LowStr == FeatureFlags.atbh(629712)))
                    {
                        ReadCell(tableTemp, rowSpan);
                    }
                    else
                    {
                        this.SheetContent.Skip();
                    }
                }

                // A row wider than 255 columns raises the padding bound to 1023 for this row and
                // every later one.
                if (this.iCurrentCol > this.miFixColCount)
                {
                    this.miFixColCount = 1023;
                }

                if (tableTemp.Count != 0)
                {
                    string standType = null;
                    int maxCount = 0;
                    bool yesWant = false;
                    // Unfilled columns up to miFixColCount are tallied under a fixed key. For
                    // example, a row ending at column 9 with bound 255 adds 246.
                    if (this.iCurrentCol < this.miFixColCount)
                    {
                        if (tableTemp[FeatureFlags.atbh(629752)] != null)
                        {
                            int count = (int)tableTemp[FeatureFlags.atbh(629770)];
                            count += this.miFixColCount - this.iCurrentCol;
                            tableTemp[FeatureFlags.atbh(629788)] = count;
                        }
                        else
                        {
                            tableTemp.Add(FeatureFlags.atbh(629806), this.miFixColCount - this.iCurrentCol);
                        }
                    }
                    IEnumerator enumerator = tableTemp.Keys.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        string text2 = (string)enumerator.Current;
                        int num16 = (int)tableTemp[text2];
                        // For the key that matches this lookup value, a row shorter than
                        // iRowStartCol gets the missing columns plus one added. The key's presence
                        // also keeps the dominant type from being discarded below.
                        if (text2.ToLower() == FeatureFlags.atbh(629824))
                        {
                            if (this.iCurrentCol < this.iRowStartCol)
                            {
                                num16 += this.iRowStartCol - this.iCurrentCol + 1;
                            }
                            yesWant = true;
                        }
                        // The strict comparison keeps the first of equal counts in Hashtable
                        // enumeration order, which is unspecified.
                        if (num16 > maxCount)
                        {
                            maxCount = num16;
                            standType = text2;
                        }
                    }
                    // Without that key, a winner no larger than the number of columns from
                    // iCurrentCol to the bound is discarded. With iCurrentCol 9 and bound 255, a
                    // count of 247 or less gives no run.
                    if (!yesWant && this.iCurrentCol <= this.miFixColCount && maxCount <= this.miFixColCount - this.iCurrentCol + 1)
                    {
                        standType = null;
                    }
                    // Adds a FormatRun that starts at the row's first index (iCurrentRow + 1) and
                    // spans rowSpan rows, unless the winner equals the excluded lookup value.
                    if (standType != null && standType.ToLower() != FeatureFlags.atbh(629842))
                    {
                        FormatRun runTemp = new FormatRun();
                        runTemp.aoob = this.iCurrentRow + 1;
                        runTemp.aooc = rowSpan;
                        runTemp.aood = standType;
                        this.ActSheetProp.RowRuns.Add(runTemp);
                    }
                }
                this.iCurrentRow += rowSpan;
            }
        }

        /// <summary>
        /// Reads the row's border name and repeat count and returns the repeat count. It tallies
        /// the rows for the default-height choice the same way ReadColumn tallies widths, with
        /// default 13.68 and tolerance 0.0001. On the first row of a sheet it also records
        /// iRowStartCol from the column cursor.
        /// </summary>
        [Flag(true)]
        private int ReadRowAttributes()
        {
            if (this.iCurrentRow == -1)
            {
                this.iRowStartCol = this.iCurrentCol;
            }
            string aglTable = null;
            int aiTimes = 1;
            if (this.SheetContent.HasAttributes)
            {
                while (this.SheetContent.MoveToNextAttribute())
                {
                    string localName = this.SheetContent.LocalName.ToLower();
                    if (localName != null)
                    {
                        if (!(localName == FeatureFlags.atbh(629860)))
                        {
                            // int.Parse throws on a non-numeric count; a missing count means 1.
                            if (localName == FeatureFlags.atbh(629884)) { aiTimes = int.Parse(this.SheetContent.Value); }
                        }
                        else
                        {
                            aglTable = this.SheetContent.Value;
                        }
                    }
                }
                // Returns to the element, so the caller's IsEmptyElement check and Read see the
                // row and not an attribute.
                this.SheetContent.MoveToElement();
            }

            if (aglTable == null)
            {
                this.iDefaultRowCount += aiTimes;
            }
            else
            {
                AxisGroup axisGroup = (AxisGroup)ItemPara.Borders[aglTable];
                if (axisGroup != null && Math.Abs(axisGroup.Size() - 13.68) >= 0.0001)
                {
                    if (this.htRowStyles[aglTable] == null)
                    {
                        this.htRowStyles.Add(aglTable, aiTimes);
                    }
                    else
                    {
                        int num = (int)this.htRowStyles[aglTable];
                        this.htRowStyles[aglTable] = num + aiTimes;
                    }
                }
                else
                {
                    this.iDefaultRowCount += aiTimes;
                }
            }
            return aiTimes;
        }

        /// <summary>
        /// Consumes one cell that spans num columns (default 1) after iCurrentCol. Its type is
        /// tallied num times in ReTable for ReadRow, and each column run it covers gains RowOrCol,
        /// the row repeat count, under the cell's type. iCurrentCol then advances by num.
        /// </summary>
        [Flag(true)]
        private void ReadCell(Hashtable ReTable, int RowOrCol)
        {
            int num = 1;
            string aglTable = null;
            if (this.SheetContent.HasAttributes)
            {
                while (this.SheetContent.MoveToNextAttribute())
                {
                    string localName;
                    if ((localName = this.SheetContent.LocalName.ToLower()) != null)
                    {
                        if (!(localName == FeatureFlags.atbh(629928)))
                        {
                            if (localName == FeatureFlags.atbh(629978))
                            {
                                aglTable = this.SheetContent.Value;
                            }
                        }
                        else
                        {
                            num = int.Parse(this.SheetContent.Value);
                        }
                    }
                }
                this.SheetContent.MoveToElement();
            }

            this.SheetContent.Skip();
            string typeOrType2 = aglTable;
            // A missing type, or one equal to this lookup value ignoring case, is tallied under a
            // second lookup value instead.
            if (aglTable == null || string.Compare(aglTable, FeatureFlags.atbh(630026), true) == 0)
            {
                typeOrType2 = FeatureFlags.atbh(630042);
            }
            if (ReTable[typeOrType2] != null)
            {
                int intResult = (int)ReTable[typeOrType2];
                ReTable[typeOrType2] = intResult + num;
            }
            else
            {
                ReTable.Add(typeOrType2, num);
            }
            for (int i = 0; i < num; i++)
            {
                int centerNum = this.iCurrentCol + i + 1;
                // The per-column key uses the raw attribute. Only when the attribute is absent
                // does it fall back to the covering run's name, or to ItemPara.Title when there is
                // no run or no name.
                string text = aglTable;
                if (aglTable == null)
                {
                    CellSpan colSpanTemp = this.ActSheetProp.FindColumnRun(centerNum);
                    text = ((colSpanTemp == null || colSpanTemp.aqvs == null) ?
                        this.ItemPara.Title : colSpanTemp.aqvs);
                }
                // EnsureColumnRun receives the column and the remaining width, and the returned
                // run is credited once before i skips its remaining columns. For example, a
                // 4-column cell whose first returned run is 2 wide credits two runs, at i = 0 and
                // i = 2.
                CellSpan cellSpan = this.ActSheetProp.EnsureColumnRun(centerNum, num - i);
                Hashtable cellTable = cellSpan.aqvu;
                if (cellTable[text] != null)
                {
                    int num3 = (int)cellTable[text];
                    cellTable[text] = num3 + RowOrCol;
                }
                else
                {
                    cellTable.Add(text, RowOrCol);
                }
                i += cellSpan.aqvo - 1;
            }
            this.iCurrentCol += num;
        }
    }
}
