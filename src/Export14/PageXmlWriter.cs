/*
 * Writes one sheet of a spreadsheet as XML through an XmlTextWriter. First comes an outer element
 * with sheet attributes, then a description of every column from 0 to 255, then every row up to
 * lastRow with its cells, merges, values, hyperlinks, notes and drawings. The constructor computes
 * the sheet's extents before WriteDocument is called, and WriteDocument stores the writer that
 * every helper uses. The counter openedRows tracks outline group elements that are still open. The
 * cursors nextRow and nextDGeom walk the row entries and stored cells in step with the row-by-row,
 * column-by-column scan, advancing only when the entry under the cursor matches the current
 * position.
 */
using System.Collections;
using System.Xml;
using FeatureFlags = Config2.FeatureFlags;
using ValueConverter = App.Conversion.ValueConverter;

namespace Export14
{
    internal class PageXmlWriter
    {
        /// <summary>
        /// Export context for this sheet. arar is the sheet itself; the other members supply names,
        /// styles, captions, data labels, merges and notes.
        /// </summary>
        private ChartExport2.ExportContext exportVars;
        private Spreadsheet3.Sheet dest;
        /// <summary>
        /// Sheet data of dest. It holds the stored cells read through nextDGeom, the column format
        /// store, the merged regions and the style lookup.
        /// </summary>
        private Spreadsheet5.Worksheet2 drxView;
        /// <summary>
        /// Row entries of the sheet. Each entry's trackIndex is the row it describes, and nextRow
        /// reads this collection in order.
        /// </summary>
        private CellRuns.RunCollection pkgView;
        /// <summary>
        /// Set by WriteDocument and used by every write helper, so none of them may run before it.
        /// </summary>
        private XmlTextWriter writer;
        /// <summary>
        /// openedRows counts the outline group elements started by WriteRowRun and openGroups that
        /// closeColumns has not yet ended. A firstRepeatRow or firstRepeatCol of -1 is read as "no
        /// repeated rows/columns".
        /// </summary>
        private int openedRows, firstRepeatRow, firstRepeatCol, lastRepeatRow, lastRepeatCol;
        /// <summary>
        /// nextRow and nextDGeom are forward-only cursors into pkgView and into the cells of
        /// drxView. maxRow and maxCol bound the cells that are scanned. lastRow and lastCol can be
        /// larger, because they also count row and column format entries.
        /// </summary>
        private int nextRow, nextDGeom, lastRow, lastCol, maxRow, maxCol;

        // == constructor ==
        internal PageXmlWriter(ChartExport2.ExportContext exportVars)
        {
            Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
            // The field assignments must come before setLimits, which reads drxView, pkgView and
            // dest.
            this.exportVars = exportVars;
            this.dest = exportVars.arar;
            this.drxView = this.dest.SheetData();
            this.pkgView = this.dest.SheetData().CellStore();
            this.nextDGeom = 0;
            this.nextRow = 0;
            // The page setup returned by ActiveRows supplies the repeated row range and the
            // repeated column range, which are written into the four repeat fields through out
            // parameters.
            App.Printing.PageSetup setup = exportVars.arar.ActiveRows();
            ValueConverter.ParseIndexRange(setup, out this.firstRepeatRow, out this.lastRepeatRow);
            ValueConverter.ParseNameRange(setup, out this.firstRepeatCol, out this.lastRepeatCol);
            setLimits();
        }

        /// <summary>
        /// Determines the range of objects that need to be exported.
        /// </summary>
        private void setLimits()
        {
            // When this check returns true, the four extents keep their default of zero, so
            // writeRows considers only row 0 and column 0.
            if (FeatureFlags.atbg(23752))
                return;

            // Starting extents come from the sheet data. Each later loop can only widen them.
            this.maxRow = this.drxView.GetLastRowIndexBefore(0);
            this.maxCol = this.drxView.GetLastColumnIndexOrDefault(0);

            // A merged region widens the extents to its end row and end column. For example,
            // content ending at row 10 plus a merge ending at row 14 gives maxRow 14, so the
            // covered cells are scanned.
            for (int i = 0; i < this.drxView.GetMergedRegions().Count; i++)
            {
                Geometry3.Extent obj = this.drxView.GetMergedRegions().GetRegion(i);
                if (obj.ColumnEnd > this.maxCol)
                    this.maxCol = obj.ColumnEnd;
                if (obj.RowEnd > this.maxRow)
                    this.maxRow = obj.RowEnd;
            }

            // Hyperlink ranges widen the extents only by their starting row and column. A link
            // covering rows 20 to 25 raises maxRow to 20, not 25.
            for (int i = 0; i < this.dest.PageBreakSource().Count; i++)
            {
                Links.HyperlinkModel pm = this.dest.PageBreakSource().GetRangeAt(i);
                if (pm.Target.ColumnStart > this.maxCol)
                {
                    this.maxCol = pm.Target.ColumnStart;
                }
                if (pm.Target.RowStart > this.maxRow)
                {
                    this.maxRow = pm.Target.RowStart;
                }
            }

            // Drawing objects widen the extents by the row and column they are anchored from. The
            // loop is skipped when the sheet has no drawing list.
            if (this.dest.LinksOrNull() != null)
            {
                if (this.dest.EnsureLinks().Count > 0)
                {
                    for (int i = 0; i < this.dest.EnsureLinks().Count; i++)
                    {
                        bwf.DrawingObject py = this.dest.EnsureLinks().GetAt(i);
                        if (py.GetFromColumn() > maxCol)
                        {
                            this.maxCol = py.GetFromColumn();
                        }
                        if (py.GetFromRow() > maxRow)
                        {
                            this.maxRow = py.GetFromRow();
                        }
                    }
                }
            }
            // lastCol starts at maxCol and is raised to the index of the last entry in the column
            // store. That entry is taken to have the greatest index.
            this.lastCol = this.maxCol;

            if (this.drxView.GetCellStore().Count > 0)
            {
                buu.CellFormatBuilder p2 = this.drxView.GetCellStore().GetAt(this.drxView.GetCellStore().Count - 1);
                if (p2.Index() > this.lastCol)
                    this.lastCol = p2.Index();
            }

            // lastRow starts at maxRow and is raised to the trackIndex of the last row entry. Rows
            // between maxRow and lastRow are written only through their row entries, never with
            // cells.
            this.lastRow = this.maxRow;
            if (this.pkgView.Count > 0)
            {
                App.Sequencing.EventList p2 = this.pkgView.RunAt(this.pkgView.Count - 1);
                if (p2.trackIndex > this.lastRow)
                    this.lastRow = p2.trackIndex;
            }
        }

        #region [CODE EXPORT]

        /// <summary>
        /// Exports a sheet.
        /// </summary>
        /// <param name="xw"></param>
        internal void WriteDocument(XmlTextWriter xw)
        {
            // When this returns true, nothing is written and the writer field stays unset.
            if (FeatureFlags.atbg(23756))
                return;

            // Stored before any helper runs, because every helper writes through this field.
            this.writer = xw;
            // The outer element opened here is closed at the end of the method, after the columns
            // and rows.
            xw.WriteStartElement(FeatureFlags.atbh(643634));
            xw.WriteAttributeString(FeatureFlags.atbh(643660), FeatureFlags.atbh(643674), null, this.exportVars.arau);
            // The attribute value is a fixed prefix followed by the one-based sheet index. Sheet
            // index 0 gives the prefix followed by 1.
            xw.WriteAttributeString(FeatureFlags.atbh(643686), FeatureFlags.atbh(643700), null, FeatureFlags.atbh(643724) + (this.exportVars.arar.SheetIndex() + 1).ToString());

            xw.WriteAttributeString(FeatureFlags.atbh(643732), FeatureFlags.atbh(643746), null, this.exportVars.arav);
            // The print area is written only when it is non-empty. Its comma-separated list is
            // turned into a space-separated one using exportVars.arau.
            string name = this.exportVars.arar.ActiveRows().GetPrintArea();
            if (name != null && name != "")
                xw.WriteAttributeString(FeatureFlags.atbh(643760), FeatureFlags.atbh(643774), null, ValueConverter.ConvertCommaListToSpaced(name, this.exportVars.arau));

            // A child element with two fixed attributes, closed straight away before the column
            // elements.
            xw.WriteStartElement(FeatureFlags.atbh(643802));
            xw.WriteAttributeString(FeatureFlags.atbh(643830), FeatureFlags.atbh(643842), null, FeatureFlags.atbh(643876));
            xw.WriteAttributeString(FeatureFlags.atbh(643890), FeatureFlags.atbh(643902), null, FeatureFlags.atbh(643940));
            xw.WriteEndElement();


            //
            // print up to 256 columns
            //				
            writeColumns();

            //
            // print up to 65536 rows
            //				
            writeRows();

            // Closes the outer element. This balances only because writeColumns and writeRows both
            // end with closeColumns, leaving no group element open.
            xw.WriteEndElement();
        }

        /// <summary>
        /// Closes all the open outline groups.
        /// </summary>
        private void closeColumns()
        {
            // Ends one element for each outline group still open and resets the count. Callers run
            // this before writing anything that must not sit inside a group, such as runs of empty
            // columns or rows.
            if (this.openedRows != 0)
            {
                for (int i = 0; i < this.openedRows; i++)
                    this.writer.WriteEndElement();
            }
            this.openedRows = 0;
        }

        /// <summary>
        /// Writes the column elements of the XML.
        /// </summary>
        private void writeColumns()
        {
            // When this returns true, no column elements are written at all.
            if (FeatureFlags.atbg(23760))
                return;

            this.exportVars.aras.GetLastColumnIndexOrDefault(0);
            // The column format entries are read from exportVars.aras. WriteRowRun looks up the
            // previous entry in the store of exportVars.arar's sheet data.
            pk.ColumnCollection rowsList = this.exportVars.aras.GetCellStore();

            // Index of the last column described so far; -1 before any entry is handled.
            int last = -1;

            for (int j = 0; j < rowsList.Count; j++)
            {
                buu.CellFormatBuilder rle = rowsList.GetAt(j);
                // A gap of more than one column means unformatted columns lie in between. Open
                // groups are closed, then those columns are written as empty. With last -1 and a
                // first entry at index 3, columns 0 to 2 are written empty.
                if ((rle.Index() - last) > 1)
                {
                    closeColumns();
                    // the empty columns before this one
                    WriteEmptyRows(last + 1, rle.Index() - 1);
                }
                rle.StyleIndex();


                // print this entry and the following equal ones in one run.
                int endrow = j + 1;
                // The run grows while the next entry sits exactly one column further on and HasSameFormat
                // reports it equal. For example, equal entries at 4, 5 and 6 with the next at 8
                // make a run of 3. Entry 8 breaks it because 8 - 4 != 3.
                for (; endrow < rowsList.Count; endrow++)
                {
                    buu.CellFormatBuilder rle2 = rowsList.GetAt(endrow);
                    if (((rle2.Index() - rle.Index()) != (endrow - j)) || !rle.HasSameFormat(rle2))
                    {
                        break;
                    }
                } // endrow now is the first not equal to rle

                // Passes the entry's position in the list, the entry and the run length.
                // WriteRowRun uses the position to find the previous entry for outline nesting.
                WriteRowRun(j, rle, endrow - j);
                // The last column covered by the run. An entry at index 4 with a run of 3 gives
                // last 6.
                last = rle.Index() + endrow - j - 1;
                // Set to endrow - 1 so the loop's increment lands on the first entry outside the
                // run.
                j = endrow - 1;
            } // For j

            // Ends groups left open by the final run, before any trailing empty columns are
            // written.
            closeColumns();

            if (rowsList.Count == 0)
            {// print the full range
                WriteEmptyRows(0, 255);
                return;
            }
            // Fills the columns after the last entry up to index 255. Nothing is added when the
            // entries already reach 255.
            if (last < 255)
                WriteEmptyRows(last + 1, 255);
        }

        /// <summary>
        /// Writes a range of empty columns.
        /// </summary>
        [Markup2.Flag(true)]
        internal void WriteEmptyRows(int rStart, int rEnd)
        {
            // The range is written only when this check returns true; otherwise these columns add
            // nothing to the output.
            if (FeatureFlags.atbg(23764))
            {
                if (this.firstRepeatCol != -1)
                { // split into repeated and not repeated
                    // ClampRange's result is used as the overlap of the range with the repeated
                    // columns, or null when there is none. Columns 0 to 9 with repeated columns 3
                    // to 5 give a group of 3, then a wrapped group of 3, then a group of 4.
                    int[] r = ValueConverter.ClampRange(rStart, rEnd, this.firstRepeatCol, this.lastRepeatCol);
                    if (r != null)
                    { // there is an overlap.
                        if (r[0] != rStart)  // there are columns before the intersection
                            writeIntervalGroup(r[0] - rStart);

                        this.writer.WriteStartElement(FeatureFlags.atbh(643954));
                        writeIntervalGroup(r[1] - r[0] + 1);
                        this.writer.WriteEndElement();
                        if (r[1] != rEnd)  // there are columns after the intersection
                            writeIntervalGroup(rEnd - r[1]);
                        return;
                    }
                }
                // No repeated columns, or no overlap: the whole range becomes one element.
                writeIntervalGroup(rEnd - rStart + 1);
            }
        }

        /// <summary>
        /// Writes an element for a run of empty columns.
        /// </summary>
        /// <param name="nrows">The number of columns in the interval</param>
        [Markup2.Flag(true)]
        private void writeIntervalGroup(int nrows)
        {
            // One element stands for nrows columns. Its attribute values come from exportVars.arak
            // and a fixed string.
            this.writer.WriteStartElement(FeatureFlags.atbh(644010));
            this.writer.WriteAttributeString(FeatureFlags.atbh(644050), FeatureFlags.atbh(644064), null, this.exportVars.arak.Text());
            this.writer.WriteAttributeString(FeatureFlags.atbh(644088), FeatureFlags.atbh(644102), null, FeatureFlags.atbh(644152));

            // The count attribute is left out when it is 1, so its absence means a single column.
            if (nrows != 1)
                this.writer.WriteAttributeString(FeatureFlags.atbh(644164), FeatureFlags.atbh(644178), null, ValueConverter.FormatInt(nrows));
            this.writer.WriteEndElement();
        }

        /// <summary>
        /// Gets the span info of a cell covered by a merged region, if it has data labels.
        /// </summary>
        /// <param name="shape"></param>
        /// <param name="r"></param>
        /// <param name="c"></param>
        /// <returns></returns>
        private ckg.SpanInfo getConnectsForCell(bb.CellFormat shape, int r, int c)
        {
            // Checks one column covered by a merge. If a stored cell sits at (r, c), nextDGeom
            // steps past it so the cursor stays aligned while getCellInfo skips the covered
            // columns; the cell itself is not kept. A SpanInfo is returned only when data labels
            // exist at the position.
            Evaluation2.Cell his = null;
            if (!FeatureFlags.atbg(23768))
            {
                // The cursor is moved only when the check at this branch returns false.
                if (this.nextDGeom < this.drxView.Count())
                {
                    his = this.drxView.GetCellByOffset(this.nextDGeom);
                    if (his.GetColumn() == c && his.GetRow() == r) this.nextDGeom++;
                    else his = null;
                }
            }

            ArrayList ics = this.exportVars.TakeDataLabelsAt(r, c);
            if (ics != null)
            {
                ckg.SpanInfo rg_a2 = new ckg.SpanInfo();
                rg_a2.Row = r;
                rg_a2.Column = c;
                rg_a2.aqwt = ics;
                return rg_a2;
            }
            return null;
        }


        /**
         * returns true if the cell at row i, column j can be joined to the run
         * described by row_column
         */
        private bool checkConnects(ckg.SpanInfo row_column, App.Sequencing.EventList s, int i, int j)
        {
            // Decides whether column j of row i can join the run started by row_column. The
            // position may hold only a blank stored cell. Its resolved style must equal the run's
            // StyleIndex, and it may not hold a merge, data labels, a hyperlink or a note. On any
            // rejection the cursor is left in place, so the same cell is found again by
            // getCellInfo when the scan reaches that column.
            Evaluation2.Cell serv = null;
            int iSR = 0;
            int iPage = -1;
            bool pageFound = false;

            if (!FeatureFlags.atbg(23772))
            {
                if (this.nextDGeom < this.drxView.Count())
                {
                    serv = this.drxView.GetCellByOffset(this.nextDGeom);
                    // A cell at the cursor that is not at (i, j) does not belong to this position
                    // and is ignored.
                    if (serv.GetColumn() != j || serv.GetRow() != i)
                        serv = null;
                }
                if (serv != null)
                {
                    if (!serv.IsBlank())
                        return false;
                }
                // The style is resolved in order: the cell's stored style, then the row entry's
                // Channel when the row has a reference, then the column entry's StyleIndex. -1
                // means nothing was set at that level.
                iPage = serv == null ? -1 : serv.GetStoredStyleIndex();

                if (iPage != -1)
                {
                    pageFound = true;
                }
                else if (s != null && s.HasReference())
                {
                    iPage = s.Channel();
                    pageFound = true;
                }
                else
                {
                    // If the column has no format entry, pageFound becomes true and iPage stays
                    // -1. If it has one, the entry's style is read below.
                    iSR = this.drxView.GetCellStore().IndexOf(j);
                    pageFound = iSR == -1;
                }
            }

            if (!pageFound)
            {
                buu.CellFormatBuilder rle = this.drxView.GetCellStore().GetAt(iSR);
                iPage = rle.StyleIndex();
            }

            // Runs join only cells with the same resolved style. For example, a run with style 20
            // stops at a blank cell whose column style is 21.
            if (row_column.StyleIndex != iPage)
            {
                return false;
            }

            bb.CellFormat si = this.exportVars.FindCellFormat(i, j);
            if (si != null)
            {
                return false;
            }

            ArrayList ics = this.exportVars.TakeDataLabelsAt(i, j);
            if (ics != null)
                return false;
            Links.HyperlinkModel piv = findHyperlink(i, j);
            if (piv != null)
                return false;
            Excel.Comments.Model.Note cmt = this.exportVars.FindMergedRegion(i, j);
            if (cmt != null)
                return false;

            // The cursor advances only after every check has passed, because the blank cell is now
            // counted in the run and must not be seen again.
            if (serv != null)
                this.nextDGeom++;

            return true;
        }

        /// <summary>
        /// Collects what has to be written for the cell at row, col.
        /// </summary>
        private ckg.SpanInfo getCellInfo(App.Sequencing.EventList rowInfo, int row, int col)
        {
            // Returning null here makes writeRows treat every position as empty, so rows get no
            // cell elements.
            if (FeatureFlags.atbg(23776))
                return null;

            Evaluation2.Cell cell = null;
            // Consumes the stored cell at the cursor only when it is at (row, col). Otherwise the
            // cursor is left for a later position.
            if (this.nextDGeom < this.drxView.Count())
            {
                cell = this.drxView.GetCellByOffset(this.nextDGeom);
                if (cell.GetColumn() == col && cell.GetRow() == row) this.nextDGeom++;
                else cell = null;
            }
            bb.CellFormat merge = this.exportVars.FindCellFormat(row, col);
            ArrayList labels = this.exportVars.TakeDataLabelsAt(row, col);
            Links.HyperlinkModel link = null;
            Excel.Comments.Model.Note note = null;
            // The hyperlink and note are looked up only for a position outside any merge, or where
            // merge.aqxd equals col and merge.aqxb equals row.
            if (merge == null || merge.aqxd == col && merge.aqxb == row)
            {
                link = findHyperlink(row, col);
                note = this.exportVars.FindMergedRegion(row, col);
            }
            // A position with nothing to write returns null. writeRows then covers it with an
            // empty-cell run.
            if (cell == null && merge == null && labels == null && link == null && note == null)
                return null;

            ckg.SpanInfo info = new ckg.SpanInfo();
            info.Row = row;
            info.Column = col;
            info.aqwt = labels;
            info.Cell = cell;
            info.aqwu = merge;
            info.Hyperlink = link;
            info.Note = note;
            if (merge != null)
            {
                // Scans the columns after col up to merge.aqxe. The array has merge.aqxe -
                // merge.aqxd slots. With aqxd 2 and aqxe 5, columns 3, 4 and 5 map to slots 0, 1
                // and 2 through col - aqxd - 1. Only columns with data labels fill a slot.
                for (col++; col <= merge.aqxe; col++)
                {
                    ckg.SpanInfo part = getConnectsForCell(merge, row, col);
                    if (part != null)
                    {
                        if (info.aqwv == null)
                            info.aqwv = new ckg.SpanInfo[merge.aqxe - merge.aqxd];
                        info.aqwv[col - merge.aqxd - 1] = part;
                    }
                }
            }
            // Same style order as in checkConnects: the stored cell style, then the referenced
            // row's Channel, then the column entry's style. The result stays -1 when none applies.
            info.StyleIndex = cell == null ? -1 : cell.GetStoredStyleIndex();
            if (info.StyleIndex == -1)
            {
                if (rowInfo != null && rowInfo.HasReference())
                    info.StyleIndex = rowInfo.Channel();
                else
                {
                    int styleIndex = this.drxView.GetCellStore().IndexOf(col);
                    if (styleIndex != -1)
                    {
                        buu.CellFormatBuilder rle = this.drxView.GetCellStore().GetAt(styleIndex);
                        info.StyleIndex = rle.StyleIndex();
                    }
                }
            }
            return info;
        }

        /// <summary>
        /// Writes all the rows with their cells.
        /// </summary>
        private void writeRows()
        {
            if (FeatureFlags.atbg(23780))
                return;

            // Row index of the last row element opened, -1 before the first. openRow uses it to
            // size the group of skipped empty rows.
            int lastWritten = -1;
            Metadata7.Workbook2 book = this.drxView.GetPageSetup().GetWorkbook();
            for (int row = 0; row <= this.lastRow; row++)
            {
                book.kjb();
                bool opened = false;
                // A row is repeated when the repeat range is set and the row lies inside it.
                bool repeat = this.firstRepeatRow != -1 && row >= this.firstRepeatRow && row <= this.lastRepeatRow;
                App.Sequencing.EventList rowInfo = null;
                // Takes the row entry under the cursor only when its trackIndex is this row. The
                // cursor then moves on, and openGroups relies on that.
                if (this.nextRow < this.pkgView.Count)
                {
                    rowInfo = this.pkgView.RunAt(this.nextRow);
                    if (rowInfo.trackIndex == row) this.nextRow++;
                    else rowInfo = null;
                }
                // A repeated row is always opened, even when it has no entry and no cells.
                if (repeat)
                {
                    openRow(lastWritten, row, rowInfo, repeat);
                    opened = true;
                    lastWritten = row;
                }
                else if (rowInfo != null)
                {
                    // Past maxRow, a row entry whose Layer() is 0 is skipped entirely. Other
                    // entries past maxRow are opened without cells.
                    if (row > this.maxRow && rowInfo.Layer() == 0)
                        continue;
                    openRow(lastWritten, row, rowInfo, repeat);
                    opened = true;
                    lastWritten = row;
                }

                ckg.SpanInfo prev = null;
                // Cells are scanned only within maxRow and maxCol. Rows beyond these get at most
                // their row element.
                if (row <= this.maxRow)
                {
                    for (int col = 0; col <= this.maxCol; col++)
                    {
                        ckg.SpanInfo info = getCellInfo(rowInfo, row, col);
                        if (info != null)
                        {
                            // A row with no entry and no repeat is opened only at its first cell
                            // that has content. Rows with nothing in them are therefore not
                            // opened, and openRow later folds them into an empty-row group.
                            if (!opened)
                            {
                                openRow(lastWritten, row, rowInfo, repeat);
                                opened = true;
                                lastWritten = row;
                            }
                            // Columns between the previous written cell and this one become one
                            // empty run, styled by the row entry's Channel, or by 15 when there is
                            // no entry. If the previous cell ended at column 2 and this one is at
                            // 5, two empty cells are written.
                            int prevEnd = prev == null ? -1 : prev.GetLastColumn();
                            if (col != prevEnd + 1)
                                writeEmptyCells(rowInfo == null ? 15 : rowInfo.Channel(), col - prevEnd - 1);
                            // Extends the cell over following columns for as long as checkConnects
                            // accepts them. Each accepted column adds one to RunLength.
                            if (info.CanJoinRun())
                            {
                                for (int next = col + 1; next <= this.maxCol; next++)
                                {
                                    if (!checkConnects(info, rowInfo, row, next))
                                        break;
                                    info.RunLength++;
                                }
                            }
                            writeCell(rowInfo, info, row, col);
                            // Jumps past the run or merge just written. The loop's increment then
                            // moves to the first column after it.
                            col = info.GetLastColumn();
                            prev = info;
                        }
                    }
                }
                if (opened)
                {
                    // After the last cell, the rest of the row up to column 255 is written as
                    // empty cells. This happens only when the row style is not 15 or when
                    // exportVars.arax is set. A last cell at column 9 gives 246 cells.
                    if (prev != null && 255 > prev.GetLastColumn())
                    {
                        if (rowInfo != null && rowInfo.Channel() != 15)
                            writeEmptyCells(rowInfo.Channel(), 255 - prev.GetLastColumn());
                        else if (this.exportVars.arax)
                            writeEmptyCells(15, 255 - prev.GetLastColumn());
                    }
                    // The repeat wrapper was opened before the row element, so the row element's
                    // end is written first and the wrapper's second, in that order.
                    if (repeat)
                        this.writer.WriteEndElement();
                    this.writer.WriteEndElement();
                }
            }
            // Ends the outline groups still open after the last row.
            closeColumns();
            // When exportVars.arax is set, the rows after lastRow up to 65535 become one group. A
            // lastRow of 99 gives a count of 65436.
            if (this.exportVars.arax && this.lastRow != 65535)
                writeEmptyRowGroup(65535 - this.lastRow);
        }

        /// <summary>
        /// Opens the element of a row, writing the empty rows before it.
        /// </summary>
        [Markup2.Flag(true)]
        private bool openRow(int lastWritten, int row, App.Sequencing.EventList rowInfo, bool repeat)
        {
            // When this returns true, only an attribute is written and no elements are opened.
            if (FeatureFlags.atbg(23784))
            {
                this.writer.WriteAttributeString(FeatureFlags.atbh(644312), FeatureFlags.atbh(644326), null, this.exportVars.araj.GetCaption());
                return repeat;
            }
            // Rows skipped since lastWritten become one empty-row group, written after the open
            // groups are closed. With lastWritten 3 and row 7, the group covers 3 rows.
            if (row != lastWritten + 1)
            {
                closeColumns();
                writeEmptyRowGroup(row - lastWritten - 1);
            }
            // A row without an entry has no outline level, so all groups are closed before its
            // element. The caption attribute is added only when exportVars.araj and its caption
            // exist.
            if (rowInfo == null)
            {
                closeColumns();
                if (repeat)
                    this.writer.WriteStartElement(FeatureFlags.atbh(644228));
                this.writer.WriteStartElement(FeatureFlags.atbh(644278));
                if (this.exportVars.araj != null && this.exportVars.araj.GetCaption() != null)
                    this.writer.WriteAttributeString(FeatureFlags.atbh(644312), FeatureFlags.atbh(644326), null, this.exportVars.araj.GetCaption());
                return repeat;
            }
            // nextRow already points past this row's entry, which is how openGroups finds the
            // previous entry at nextRow - 2.
            openGroups(this.nextRow, rowInfo);
            if (repeat)
                this.writer.WriteStartElement(FeatureFlags.atbh(644350));
            this.writer.WriteStartElement(FeatureFlags.atbh(644400));
            this.writer.WriteAttributeString(FeatureFlags.atbh(644434), FeatureFlags.atbh(644448), null, this.exportVars.ResolveColumnName(row));
            // A disabled row entry adds an attribute with a fixed value.
            if (rowInfo.IsDisabled())
                this.writer.WriteAttributeString(FeatureFlags.atbh(644472), FeatureFlags.atbh(644486), null, FeatureFlags.atbh(644510));
            return repeat;
        }

        /// <summary>
        /// Writes a cell with its style, formula, merge, value, note and drawings.
        /// </summary>
        private void writeCell(App.Sequencing.EventList rowInfo, ckg.SpanInfo info, int row, int col)
        {
            if (FeatureFlags.atbg(23788))
                return;

            // Cells flagged by HasMerge go entirely through writeMergedSpan. No cell element, note
            // or tail is written here for them.
            if (info.HasMerge())
            {
                writeMergedSpan(info);
                return;
            }
            Evaluation2.Cell cell = info.Cell;
            this.writer.WriteStartElement(FeatureFlags.atbh(644530));
            // The count attribute appears only for runs of more than one cell.
            if (info.RunLength > 1)
                this.writer.WriteAttributeString(FeatureFlags.atbh(644566), FeatureFlags.atbh(644580), null, ValueConverter.FormatInt(info.RunLength));
            if (cell != null)
            {
                Cells4.CellKind kind = cell.GetValueKind();
                // A DateTime with a negative value is written as a plain number. For example, -1.5
                // follows the Number branch below.
                if (kind == Cells4.CellKind.DateTime && cell.GetDoubleValue() < 0d)
                    kind = Cells4.CellKind.Number;

                // A run of several cells always carries the computed style. A single cell carries
                // it only when its stored style is set and is not 15. A stored 15 writes a fixed
                // attribute, but only when the row entry has a reference or the column's style is
                // neither -1 nor 15.
                if (info.RunLength != 1)
                    this.writer.WriteAttributeString(FeatureFlags.atbh(644630), FeatureFlags.atbh(644644), null, FeatureFlags.atbh(644668) + cell.ComputeStyleIndex());
                else if (cell.GetStoredStyleIndex() != -1 && cell.GetStoredStyleIndex() != 15)
                    this.writer.WriteAttributeString(FeatureFlags.atbh(644676), FeatureFlags.atbh(644690), null, FeatureFlags.atbh(644714) + cell.ComputeStyleIndex());
                else if (cell.GetStoredStyleIndex() == 15)
                {
                    if (rowInfo != null && rowInfo.HasReference())
                        this.writer.WriteAttributeString(FeatureFlags.atbh(644722), FeatureFlags.atbh(644736), null, FeatureFlags.atbh(644760));
                    else
                    {
                        int colIndex = this.drxView.GetCellStore().IndexOf(col);
                        if (colIndex != -1)
                        {
                            int colStyle = this.drxView.GetCellStore().GetAt(colIndex).StyleIndex();
                            if (colStyle != -1 && colStyle != 15)
                                this.writer.WriteAttributeString(FeatureFlags.atbh(644772), FeatureFlags.atbh(644786), null, FeatureFlags.atbh(644810));
                        }
                    }
                }

                // Array-formula cells add attributes only when IsShared is true: a name and the
                // region's size. A region spanning columns 2 to 4 and rows 1 to 3 gives 3 across
                // and 3 down. Other formulas get a name attribute only.
                if (cell.IsFormula())
                {
                    if (cell.IsArrayFormulaCell())
                    {
                        if (cell.IsShared())
                        {
                            this.writer.WriteAttributeString(FeatureFlags.atbh(644822), FeatureFlags.atbh(644836), null, FeatureFlags.atbh(644854) + this.exportVars.arat.ResolveName(cell));
                            Drawing2.SurfaceBuffer formula = cell.GetFormulaInfo();
                            int across = formula.GetRegion().ColumnEnd - formula.GetRegion().ColumnStart + 1;
                            int down = formula.GetRegion().RowEnd - formula.GetRegion().RowStart + 1;
                            this.writer.WriteAttributeString(FeatureFlags.atbh(644868), FeatureFlags.atbh(644882), null, ValueConverter.FormatInt(across));
                            this.writer.WriteAttributeString(FeatureFlags.atbh(644944), FeatureFlags.atbh(644958), null, ValueConverter.FormatInt(down));
                        }
                    }
                    else
                        this.writer.WriteAttributeString(FeatureFlags.atbh(645014), FeatureFlags.atbh(645028), null, FeatureFlags.atbh(645046) + this.exportVars.arat.ResolveName(cell));
                }

                // Merge size attributes: aqxe - aqxd + 1 and aqxc - aqxb + 1. Values of 2 and 5
                // for the first pair give 4.
                if (info.aqwu != null)
                {
                    this.writer.WriteAttributeString(FeatureFlags.atbh(645060), FeatureFlags.atbh(645074), null, ValueConverter.FormatInt(info.aqwu.aqxe - info.aqwu.aqxd + 1));
                    this.writer.WriteAttributeString(FeatureFlags.atbh(645122), FeatureFlags.atbh(645136), null, ValueConverter.FormatInt(info.aqwu.aqxc - info.aqwu.aqxb + 1));
                }

                Links.HyperlinkModel link = info.Hyperlink;
                // The test uses the cell's own kind, not the adjusted kind. The switch below uses
                // the adjusted kind, so a negative date goes to Number.
                if (cell.GetValueKind() != Cells4.CellKind.Empty)
                {
                    bool writeData = true;
                    // The entry of exportVars.arat.aqye at the computed style index picks the
                    // Date, Time, Percentage or General branch.
                    xd.ChartKind format = this.exportVars.arat.aqye[cell.ComputeStyleIndex()];
                    switch (kind)
                    {
                        case Cells4.CellKind.Boolean:
                            this.writer.WriteAttributeString(FeatureFlags.atbh(645178), FeatureFlags.atbh(645194), null, FeatureFlags.atbh(645218));
                            // The value attribute is one of two fixed strings, chosen by the
                            // cell's boolean value.
                            this.writer.WriteAttributeString(FeatureFlags.atbh(645236), FeatureFlags.atbh(645252), null, cell.GetBoolValue() ? FeatureFlags.atbh(645296) : FeatureFlags.atbh(645282));
                            break;
                        case Cells4.CellKind.DateTime:
                            // Date-typed values are written as an invariant number, a formatted
                            // date, a time of day, or a date in another format, depending on the
                            // number format found above.
                            switch (format)
                            {
                                case xd.ChartKind.Number:
                                    this.writer.WriteAttributeString(FeatureFlags.atbh(645446), FeatureFlags.atbh(645462), null, FeatureFlags.atbh(645486));
                                    this.writer.WriteAttributeString(FeatureFlags.atbh(645500), FeatureFlags.atbh(645516), null, ValueConverter.FormatDoubleInvariant(cell.GetDoubleValue()));
                                    break;
                                case xd.ChartKind.Date:
                                    this.writer.WriteAttributeString(FeatureFlags.atbh(645530), FeatureFlags.atbh(645546), null, FeatureFlags.atbh(645570));
                                    this.writer.WriteAttributeString(FeatureFlags.atbh(645582), FeatureFlags.atbh(645598), null, cell.GetDateValue().ToString(FeatureFlags.atbh(645622)));
                                    break;
                                case xd.ChartKind.Time:
                                    this.writer.WriteAttributeString(FeatureFlags.atbh(645668), FeatureFlags.atbh(645684), null, FeatureFlags.atbh(645708));
                                    this.writer.WriteAttributeString(FeatureFlags.atbh(645720), FeatureFlags.atbh(645736), null, ValueConverter.FormatTimeOfDay(cell.GetDoubleValue()));
                                    break;
                                default:
                                    this.writer.WriteAttributeString(FeatureFlags.atbh(645308), FeatureFlags.atbh(645324), null, FeatureFlags.atbh(645348));
                                    this.writer.WriteAttributeString(FeatureFlags.atbh(645360), FeatureFlags.atbh(645376), null, cell.GetDateValue().ToString(FeatureFlags.atbh(645400)));
                                    break;
                            }
                            break;
                        case Cells4.CellKind.Number:
                            // Each number branch writes a different type attribute with the same
                            // invariant-culture value. This keeps the decimal point independent of
                            // the current culture.
                            switch (format)
                            {
                                case xd.ChartKind.Percentage:
                                    this.writer.WriteAttributeString(FeatureFlags.atbh(645930), FeatureFlags.atbh(645946), null, FeatureFlags.atbh(645970));
                                    this.writer.WriteAttributeString(FeatureFlags.atbh(645994), FeatureFlags.atbh(646010), null, ValueConverter.FormatDoubleInvariant(cell.GetDoubleValue()));
                                    break;
                                case xd.ChartKind.General:
                                    this.writer.WriteAttributeString(FeatureFlags.atbh(646024), FeatureFlags.atbh(646040), null, FeatureFlags.atbh(646064));
                                    this.writer.WriteAttributeString(FeatureFlags.atbh(646084), FeatureFlags.atbh(646100), null, ValueConverter.FormatDoubleInvariant(cell.GetDoubleValue()));
                                    break;
                                default:
                                    this.writer.WriteAttributeString(FeatureFlags.atbh(645846), FeatureFlags.atbh(645862), null, FeatureFlags.atbh(645886));
                                    this.writer.WriteAttributeString(FeatureFlags.atbh(645900), FeatureFlags.atbh(645916), null, ValueConverter.FormatDoubleInvariant(cell.GetDoubleValue()));
                                    break;
                            }
                            break;
                        case Cells4.CellKind.Text:
                            this.writer.WriteAttributeString(FeatureFlags.atbh(646114), FeatureFlags.atbh(646130), null, FeatureFlags.atbh(646154));
                            // Rich text writes its formatted runs in place of the data element.
                            // Plain text with a hyperlink adds an attribute holding the value.
                            if (!cell.IsRichText())
                            {
                                if (link != null)
                                    this.writer.WriteAttributeString(FeatureFlags.atbh(646170), FeatureFlags.atbh(646186), null, cell.GetValueForFormat().ToString());
                            }
                            else
                            {
                                writeFillCells(cell);
                                writeData = false;
                            }
                            break;
                        default:
                            this.writer.WriteAttributeString(FeatureFlags.atbh(645760), FeatureFlags.atbh(645776), null, FeatureFlags.atbh(645800));
                            this.writer.WriteAttributeString(FeatureFlags.atbh(645816), FeatureFlags.atbh(645832), null, cell.GetValueForFormat().ToString());
                            break;
                    }

                    // Indentation is switched off while the data element is written, so the
                    // XmlTextWriter adds no whitespace inside the cell text. The previous setting
                    // is restored afterwards.
                    if (writeData)
                    {
                        System.Xml.Formatting sav = this.writer.Formatting;
                        this.writer.Formatting = System.Xml.Formatting.None;
                        this.writer.WriteStartElement(FeatureFlags.atbh(646200));
                        if (link == null)
                            this.writer.WriteString(cell.GetFormattedText());
                        else
                        {
                            this.writer.WriteStartElement(FeatureFlags.atbh(646216));
                            // A link classified as 2 gets a fixed prefix, and each '!' in its
                            // address becomes '.'. For example, S!A1 becomes the prefix followed
                            // by S.A1.
                            int linkKind = link.Classify(this.exportVars.arar.Book());
                            string address = link.Address;
                            if (linkKind == 2)
                                address = FeatureFlags.atbh(646232) + address.Replace('!', '.');
                            this.writer.WriteAttributeString(FeatureFlags.atbh(646238), FeatureFlags.atbh(646252), null, address);
                            this.writer.WriteString(cell.GetFormattedText());
                            this.writer.WriteEndElement();
                        }
                        this.writer.WriteEndElement();
                        this.writer.Formatting = sav;
                    }
                }
            }
            else
            {
                // With no stored cell, only the merge size and a style from ResolveCellIndex are
                // written. A style of -1 or 15 is left out.
                if (info.aqwu != null)
                {
                    this.writer.WriteAttributeString(FeatureFlags.atbh(646264), FeatureFlags.atbh(646278), null, ValueConverter.FormatInt(info.aqwu.aqxe - info.aqwu.aqxd + 1));
                    this.writer.WriteAttributeString(FeatureFlags.atbh(646326), FeatureFlags.atbh(646340), null, ValueConverter.FormatInt(info.aqwu.aqxc - info.aqwu.aqxb + 1));
                }
                int style = this.drxView.ResolveCellIndex(null, row, col);
                if (style != -1 && style != 15)
                    this.writer.WriteAttributeString(FeatureFlags.atbh(646382), FeatureFlags.atbh(646396), null, FeatureFlags.atbh(646420) + style);
            }
            // The note and drawings go inside the cell element, before it is closed.
            if (info.Note != null)
                writeNote(info.Note);
            writeDrawings(info);
            this.writer.WriteEndElement();
            // The columns covered by a merge are written after the cell element ends, as sibling
            // elements.
            writeSpanTail(info);
        }

        /// <summary>
        /// Writes the cells covered by a merged region after its first cell.
        /// </summary>
        private void writeSpanTail(ckg.SpanInfo info)
        {
            if (FeatureFlags.atbg(23792))
                return;

            // Nothing follows a cell with no merge or with a single-column merge.
            if (info.aqwu == null)
                return;
            if (info.aqwu.aqxd == info.aqwu.aqxe)
                return;
            // With no labels in covered columns, a single column element covers aqxe - aqxd
            // columns.
            if (info.aqwv == null)
            {
                writeCol(info.aqwu.aqxe - info.aqwu.aqxd);
                return;
            }
            // Gaps between label cells become column elements. With Column 2, aqxe 6 and a label
            // at column 4, this writes one column for column 3, a label cell at 4, then two
            // columns for 5 and 6.
            int last = info.Column;
            for (int k = 0; k < info.aqwv.Length; k++)
            {
                if (info.aqwv[k] == null)
                    continue;
                if (info.aqwv[k].Column != last + 1)
                    writeCol(info.aqwv[k].Column - last - 1);
                writeLabelCell(info.aqwv[k]);
                last = info.aqwv[k].Column;
            }
            if (last != info.aqwu.aqxe)
                writeCol(info.aqwu.aqxe - last);
        }

        /// <summary>
        /// Writes the cells of a merged region.
        /// </summary>
        private void writeMergedSpan(ckg.SpanInfo info)
        {
            // The merge is written only when this check returns true.
            if (FeatureFlags.atbg(23796))
            {
                // last starts one column before the merge. If the first cell has data labels, it
                // becomes a label cell and last moves onto it.
                int last = info.Column - 1;
                if (info.aqwt != null && info.aqwt.Count > 0)
                {
                    writeLabelCell(info);
                    last++;
                }
                if (info.aqwv == null)
                {
                    // Without covered labels, one element spans the merge. The count is aqxe -
                    // aqxd, plus one when the first cell was not written. With aqxd 2 and aqxe 5
                    // and no labels, that gives 4.
                    int count = info.aqwu.aqxe - info.aqwu.aqxd;
                    if (last == info.Column - 1)
                        count++;
                    writeCol(count);
                    return;
                }
                for (int k = 0; k < info.aqwv.Length; k++)
                {
                    if (info.aqwv[k] == null)
                        continue;
                    if (info.aqwv[k].Column != last + 1)
                        writeCol(info.aqwv[k].Column - last - 1);
                    writeLabelCell(info.aqwv[k]);
                    last = info.aqwv[k].Column;
                }
                if (last != info.aqwu.aqxe)
                    writeCol(info.aqwu.aqxe - last);
            }
        }

        /// <summary>
        /// Writes a run of columns with the same format, split around the repeated columns.
        /// </summary>
        /// <param name="thisRow">The index of the entry in the column list</param>
        /// <param name="currentRow">The column format entry.</param>
        /// <param name="fullRows">How many columns are in the current run.</param>
        [Markup2.Flag(true)]
        internal void WriteRowRun(int thisRow, buu.CellFormatBuilder currentRow, int fullRows)
        {
            // When this returns true, the run writes neither outline groups nor column elements.
            if (FeatureFlags.atbg(23800))
                return;

            // Level 0 ends every open group, so the run sits at the top level.
            if (currentRow.OutlineLevel() == 0)
            {
                for (int i = 0; i < this.openedRows; i++)
                    this.writer.WriteEndElement();
                this.openedRows = 0;
            }
            else if (thisRow != 0)
            {
                // The previous entry counts only if it is the adjacent column. A deeper previous
                // level ends one group element; a shallower one opens as many groups as the levels
                // differ. Equal levels change nothing.
                buu.CellFormatBuilder prev = this.exportVars.arar.SheetData().GetCellStore().GetAt(thisRow - 1);
                if ((prev.Index() + 1) == currentRow.Index())
                {
                    if (prev.OutlineLevel() > currentRow.OutlineLevel())
                    {
                        this.writer.WriteEndElement();
                        this.openedRows -= 1;
                    }
                    else if (prev.OutlineLevel() < currentRow.OutlineLevel())
                        for (int i = prev.OutlineLevel(); i < currentRow.OutlineLevel(); i++)
                        {
                            this.writer.WriteStartElement(FeatureFlags.atbh(646428));
                            this.openedRows += 1;
                        }
                }
                else
                {
                    // After a gap in the entries, every open group is ended and the current level
                    // is opened again from zero.
                    closeColumns();
                    for (int i = 0; i < currentRow.OutlineLevel(); i++)
                    {
                        this.writer.WriteStartElement(FeatureFlags.atbh(646480));
                        this.openedRows += 1;
                    }
                }
            }
            else
            {
                // The first entry opens as many groups as its outline level.
                for (int i = 0; i < currentRow.OutlineLevel(); i++)
                {
                    this.writer.WriteStartElement(FeatureFlags.atbh(646532));
                    this.openedRows += 1;
                }
            }

            // Knowing the repeated columns, we can look for the intersection with
            // the columns in this run, and act accordingly
            if (this.firstRepeatCol != -1)
            {
                int i = currentRow.Index();
                // A run covering columns 4 to 8 with repeated columns 6 to 10 splits into columns
                // 4 and 5, then columns 6 to 8 inside the wrapper. Nothing comes after, because
                // res[1] equals the run's end.
                int[] res = ValueConverter.ClampRange(i, i + fullRows - 1, this.firstRepeatCol, this.lastRepeatCol);
                if (res != null)
                { // there's intersection
                    if (res[0] != i) // there are columns before the intersection
                        writeInterval(currentRow, res[0] - i);
                    this.writer.WriteStartElement(FeatureFlags.atbh(646584));
                    writeInterval(currentRow, res[1] - res[0] + 1);
                    this.writer.WriteEndElement();
                    if (res[1] != i + fullRows - 1) // there are columns after the intersection
                        writeInterval(currentRow, i + fullRows - 1 - res[1]);
                    return;
                }
            }

            writeInterval(currentRow, fullRows);
        }

        /// <summary>
        /// Writes the element of a run of columns.
        /// </summary>
        /// <param name="rl"></param>
        /// <param name="fullRows">The number of columns</param>
        [Markup2.Flag(true)]
        private void writeInterval(buu.CellFormatBuilder rl, int fullRows)
        {
            if (FeatureFlags.atbg(23804))
                return;

            // One element describes fullRows columns that share this entry's format.
            this.writer.WriteStartElement(FeatureFlags.atbh(646640));

            // The name attribute comes from ResolveRowName applied to the entry's column index.
            string name = this.exportVars.ResolveRowName(rl.Index());
            this.writer.WriteAttributeString(FeatureFlags.atbh(646680), FeatureFlags.atbh(646694), null, name);

            if (fullRows != 1)
                this.writer.WriteAttributeString(FeatureFlags.atbh(646718), FeatureFlags.atbh(646732), null, ValueConverter.FormatInt(fullRows));

            int i = rl.StyleIndex();

            // The style attribute is always written, as a fixed prefix followed by the entry's
            // style index, even when that index is 15.
            this.writer.WriteAttributeString(FeatureFlags.atbh(646782), FeatureFlags.atbh(646796), null, FeatureFlags.atbh(646846) + ValueConverter.FormatInt(i));

            if (rl.IsHidden())
                this.writer.WriteAttributeString(FeatureFlags.atbh(646854), FeatureFlags.atbh(646868), null, FeatureFlags.atbh(646892));


            this.writer.WriteEndElement();

        }

        /// <summary>
        /// Exports the formatted runs of a rich text cell
        /// </summary>
        /// <param name="s"></param>
        private void writeFillCells(Evaluation2.Cell s)
        {
            // Runs are written only when this check returns true. The display value is cast to
            // SegmentMap without a type check.
            if (FeatureFlags.atbg(23808))
            {
                Segments.SegmentMap g = (Segments.SegmentMap)s.GetDisplayValue();
                string text = g.urg;
                byte[] cl = g.RunData;

                System.Xml.Formatting sav = this.writer.Formatting;
                this.writer.Formatting = System.Xml.Formatting.None;

                this.writer.WriteStartElement(FeatureFlags.atbh(646912));
                // RunData holds 4-byte records, read with BitConverter as two unsigned 16-bit
                // values. c is the run's start offset in the text, and a is appended to the run's
                // style attribute.
                for (int i = 0; i < cl.Length; i += 4)
                {
                    int c = System.BitConverter.ToUInt16(cl, i);
                    int a = System.BitConverter.ToUInt16(cl, i + 2);

                    // print the text before the first run
                    if ((i == 0) && c > 0)
                        this.writer.WriteString(text.Substring(0, c));

                    // If i've reached the end of the text, stop
                    if (c >= text.Length)
                    {
                        break;
                    }

                    string sc = null;
                    // Each run's text goes from its start to the next run's start, or to the end
                    // of the text. For "Hello world" with runs starting at 0 and 6, this gives
                    // "Hello " and "world".
                    if ((i + 4) >= cl.Length)
                        sc = text.Substring(c);
                    else
                    {
                        int co = System.BitConverter.ToUInt16(cl, i + 4);
                        if (co >= text.Length)
                        {
                            sc = text.Substring(c);
                            // The next run starts beyond the text, so the rest of the text is
                            // written and the loop is forced to end.
                            i = cl.Length; // there's no more to output
                        }
                        else
                            sc = text.Substring(c, co - c);
                    }

                    this.writer.WriteStartElement(FeatureFlags.atbh(646928));
                    this.writer.WriteAttributeString(FeatureFlags.atbh(646950), FeatureFlags.atbh(646962), null, FeatureFlags.atbh(646986) + a);
                    this.writer.WriteString(sc);
                    this.writer.WriteEndElement();
                }
                this.writer.WriteEndElement();

                this.writer.Formatting = sav;
            }
        }

        /// <summary>
        /// Writes a run of empty cells.
        /// </summary>
        /// <param name="style">The style index</param>
        /// <param name="fullRows">The number of cells</param>
        [Markup2.Flag(true)]
        private void writeEmptyCells(int style, int fullRows)
        {
            // One element stands for fullRows empty cells. The count is left out when it is 1, and
            // the style when it is 15.
            this.writer.WriteStartElement(FeatureFlags.atbh(646992));

            if (fullRows != 1)
                this.writer.WriteAttributeString(FeatureFlags.atbh(647028), FeatureFlags.atbh(647042), null, ValueConverter.FormatInt(fullRows));

            if (style != 15)
                this.writer.WriteAttributeString(FeatureFlags.atbh(647092), FeatureFlags.atbh(647106), null, FeatureFlags.atbh(647130) + ValueConverter.FormatInt(style));

            this.writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a cell holding only drawings.
        /// </summary>
        private void writeLabelCell(ckg.SpanInfo info)
        {
            // Used for covered cells of a merge that carry only charts or shapes.
            this.writer.WriteStartElement(FeatureFlags.atbh(647138));
            writeDrawings(info);
            this.writer.WriteEndElement();
        }

        /// <summary>
        /// Write a consecutive range of columns
        /// </summary>
        [Markup2.Flag(true)]
        private void writeCol(int i_c)
        {
            // The count attribute is left out when it is 1.
            this.writer.WriteStartElement(FeatureFlags.atbh(647190));
            if (i_c != 1) this.writer.WriteAttributeString(FeatureFlags.atbh(647242), FeatureFlags.atbh(647256), null, ValueConverter.FormatInt(i_c));
            this.writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the charts and shapes anchored at a cell.
        /// </summary>
        private void writeDrawings(ckg.SpanInfo info)
        {
            // Returns unless this check is true and the cell has at least one data label item.
            if (!FeatureFlags.atbg(23812) || info.aqwt == null || info.aqwt.Count == 0)
                return;

            foreach (mp.CellSpan span in info.aqwt)
            {
                bwf.DrawingObject obj = span.aqxg;
                // Charts go to writeChart. Text boxes, pictures and media use a fixed kind; any
                // other shape takes its kind from the name of its shape type.
                switch (obj.GetKind())
                {
                    case bwq.ItemKind.Chart:
                        writeChart((br.ChartSeries)(object)obj, FeatureFlags.atbh(647306));
                        break;
                    case bwq.ItemKind.TextBox:
                    case bwq.ItemKind.Picture:
                    case bwq.ItemKind.Media:
                        writeShape(span, FeatureFlags.atbh(647320));
                        break;
                    default:
                        writeShape(span, Parsing.EnumParsers.GetSizeModeName(span.aqxg.GetShapeType()));
                        break;
                }
            }
        }

        /// <summary>
        /// Writes a chart.
        /// </summary>
        private void writeChart(br.ChartSeries chart, string kind)
        {
            // The chart is written only when this check returns true.
            if (FeatureFlags.atbg(23816))
            {
                this.writer.WriteStartElement(FeatureFlags.atbh(647334) + kind);
                // id is the sheet index plus GetOffset(). The attribute holds id + 1.
                int id = this.dest.SheetIndex() + chart.GetOffset();
                int next = id + 1;
                // The anchor attribute is the chart's sheet name, a separator and the address of
                // the chart's ToRow and ToColumn.
                this.writer.WriteAttributeString(FeatureFlags.atbh(647348), FeatureFlags.atbh(647362), null, chart.GetSheet().Name() + FeatureFlags.atbh(647398) + App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(chart.GetToRow(), chart.GetToColumn()));
                double left = chart.GetRightOffsetInPoints();
                double top = chart.GetBottomOffsetInPoints();
                chart.GetRight();
                chart.GetBottom();
                // Positions are rounded to two decimals and given a fixed unit suffix.
                this.writer.WriteAttributeString(FeatureFlags.atbh(647404), FeatureFlags.atbh(647414), null, ValueConverter.FormatRoundedTwoDecimals(left) + FeatureFlags.atbh(647420));
                this.writer.WriteAttributeString(FeatureFlags.atbh(647428), FeatureFlags.atbh(647438), null, ValueConverter.FormatRoundedTwoDecimals(top) + FeatureFlags.atbh(647444));
                this.writer.WriteAttributeString(FeatureFlags.atbh(647452), FeatureFlags.atbh(647462), null, ValueConverter.FormatRoundedTwoDecimals(chart.GetTopInPoints()) + FeatureFlags.atbh(647476));
                this.writer.WriteAttributeString(FeatureFlags.atbh(647484), FeatureFlags.atbh(647494), null, ValueConverter.FormatRoundedTwoDecimals(chart.GetLeftInPoints()) + FeatureFlags.atbh(647510));
                this.writer.WriteAttributeString(FeatureFlags.atbh(647518), FeatureFlags.atbh(647530), null, ValueConverter.FormatInt(chart.GetZIndex()));
                this.writer.WriteAttributeString(FeatureFlags.atbh(647548), FeatureFlags.atbh(647560), null, chart.GetTypeName());
                this.writer.WriteAttributeString(FeatureFlags.atbh(647572), FeatureFlags.atbh(647584), null, FeatureFlags.atbh(647608) + ValueConverter.FormatInt(next));
                // The data source and target range are written only when kind equals the string
                // compared here.
                if (kind == FeatureFlags.atbh(647616))
                {
                    writeChartSource(chart);
                    writeChartRange(chart);
                }
                this.writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes the data source of a chart.
        /// </summary>
        private void writeChartSource(br.ChartSeries chart)
        {
            if (FeatureFlags.atbg(23820))
                return;

            this.writer.WriteStartElement(FeatureFlags.atbh(647630));
            // The ranges come from the chart's series collection, passed through formatRangeList.
            this.writer.WriteAttributeString(FeatureFlags.atbh(647656), FeatureFlags.atbh(647668), null, formatRangeList(chart.GetChart().GetSeriesCollection()));
            this.writer.WriteAttributeString(FeatureFlags.atbh(647724), FeatureFlags.atbh(647738), null, FeatureFlags.atbh(647750) + ValueConverter.FormatPositionPair(chart));
            this.writer.WriteAttributeString(FeatureFlags.atbh(647772), FeatureFlags.atbh(647786), null, FeatureFlags.atbh(647798));
            this.writer.WriteAttributeString(FeatureFlags.atbh(647814), FeatureFlags.atbh(647828), null, FeatureFlags.atbh(647840));
            this.writer.WriteAttributeString(FeatureFlags.atbh(647854), FeatureFlags.atbh(647868), null, FeatureFlags.atbh(647886));
            this.writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the target range of a chart.
        /// </summary>
        private void writeChartRange(br.ChartSeries chart)
        {
            this.writer.WriteStartElement(FeatureFlags.atbh(647902));
            this.writer.WriteAttributeString(FeatureFlags.atbh(647926), FeatureFlags.atbh(647940), null, FeatureFlags.atbh(647952) + ValueConverter.FormatPositionPair(chart));
            this.writer.WriteAttributeString(FeatureFlags.atbh(648012), FeatureFlags.atbh(648026), null, FeatureFlags.atbh(648038));
            this.writer.WriteAttributeString(FeatureFlags.atbh(648052), FeatureFlags.atbh(648066), null, FeatureFlags.atbh(648084));
            this.writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a shape with its position.
        /// </summary>
        private void writeShape(mp.CellSpan span, string kind)
        {
            // The shape is written only when this check returns true.
            if (FeatureFlags.atbg(23824))
            {
                bwf.DrawingObject obj = span.aqxg;
                this.writer.WriteStartElement(FeatureFlags.atbh(648100) + kind);
                // id is the sheet index plus the object's offset, and next is one more. Sheet
                // index 2 with offset 3 writes 6 and 5 in the two attributes.
                int id = this.dest.SheetIndex() + obj.GetOffset();
                int next = id + 1;
                this.writer.WriteAttributeString(FeatureFlags.atbh(648114), FeatureFlags.atbh(648126), null, FeatureFlags.atbh(648150) + ValueConverter.FormatInt(next));
                this.writer.WriteAttributeString(FeatureFlags.atbh(648156), FeatureFlags.atbh(648168), null, FeatureFlags.atbh(648176) + ValueConverter.FormatInt(id));
                this.writer.WriteAttributeString(FeatureFlags.atbh(648184), FeatureFlags.atbh(648196), null, ValueConverter.FormatInt(obj.GetZIndex()));
                if (obj.GetKind() == bwq.ItemKind.TextBox)
                    this.writer.WriteAttributeString(FeatureFlags.atbh(648214), FeatureFlags.atbh(648228), null, FeatureFlags.atbh(648256));
                this.writer.WriteAttributeString(FeatureFlags.atbh(648368), FeatureFlags.atbh(648380), null, obj.GetTypeName());
                // The four position values from span.aqxh, aqxi, aqxk and aqxj are converted with
                // the workbook's DPI by FormatFractionWithUnit.
                this.writer.WriteAttributeString(FeatureFlags.atbh(648392), FeatureFlags.atbh(648402), null, ValueConverter.FormatFractionWithUnit(span.aqxg.GetWorkbook().GetDpi(), (int)span.aqxh));
                this.writer.WriteAttributeString(FeatureFlags.atbh(648408), FeatureFlags.atbh(648418), null, ValueConverter.FormatFractionWithUnit(span.aqxg.GetWorkbook().GetDpi(), (int)span.aqxi));
                this.writer.WriteAttributeString(FeatureFlags.atbh(648424), FeatureFlags.atbh(648434), null, ValueConverter.FormatFractionWithUnit(span.aqxg.GetWorkbook().GetDpi(), (int)span.aqxk));
                this.writer.WriteAttributeString(FeatureFlags.atbh(648448), FeatureFlags.atbh(648458), null, ValueConverter.FormatFractionWithUnit(span.aqxg.GetWorkbook().GetDpi(), (int)span.aqxj));
                // Kind-specific content is written only when kind equals this string. Media writes
                // its media reference and then an image, a text box writes its text, and a picture
                // writes an image.
                if (kind == FeatureFlags.atbh(648474))
                {
                    switch (obj.GetKind())
                    {
                        case bwq.ItemKind.Media:
                            writeMedia(obj);
                            writeImage(obj, false);
                            break;
                        case bwq.ItemKind.TextBox:
                            writeTextBox(obj);
                            break;
                        case bwq.ItemKind.Picture:
                            writeImage(obj, true);
                            break;
                    }
                }
                this.writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes the text of a text box.
        /// </summary>
        [Markup2.Flag(true)]
        private void writeTextBox(bwf.DrawingObject obj)
        {
            this.writer.WriteStartElement(FeatureFlags.atbh(648488));
            Shapes2.TextContent text = obj.GetTextContent();
            // The text block is written with a style string made of a fixed prefix and the text's
            // font size.
            App.Export.Markup.ContentXmlWriter.WriteBlock(this.writer, text, FeatureFlags.atbh(648518) + ValueConverter.FormatInt(text.GetFontSize()));
            this.writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the reference to an embedded media item.
        /// </summary>
        private void writeMedia(bwf.DrawingObject obj)
        {
            // When this returns true, the media reference is not written.
            if (FeatureFlags.atbg(23828))
                return;

            this.writer.WriteStartElement(FeatureFlags.atbh(648524));
            // The drawing object is cast to MediaItem, so this must be called only for Media
            // items, as writeShape does.
            Media.MediaItem media = (Media.MediaItem)(object)obj;
            this.writer.WriteAttributeString(FeatureFlags.atbh(648558), FeatureFlags.atbh(648570), null, media.GetFormatId().ToString());
            string entry = FeatureFlags.atbh(648590) + Formatting2.InvariantFormat.FormatIntAlt(media.GetEntryId());
            this.writer.WriteAttributeString(FeatureFlags.atbh(648616), FeatureFlags.atbh(648630), null, entry);
            this.writer.WriteAttributeString(FeatureFlags.atbh(648642), FeatureFlags.atbh(648656), null, FeatureFlags.atbh(648668));
            this.writer.WriteAttributeString(FeatureFlags.atbh(648682), FeatureFlags.atbh(648696), null, FeatureFlags.atbh(648714));
            this.writer.WriteEndElement();
        }

        /// <summary>
        /// Turns a list of range references into the form used in the output.
        /// </summary>
        private string formatRangeList(Spreadsheet7.CellCollection ranges)
        {
            // The values formulas of all series are concatenated, with no separator added between
            // entries.
            string result = "";
            for (int k = 0; k < ranges.Count; k++)
            {
                // A formula without the marker string is appended unchanged.
                if (ranges.Get(k).GetValuesFormula().IndexOf(FeatureFlags.atbh(648730)) < 0)
                {
                    result += ranges.Get(k).GetValuesFormula();
                    continue;
                }
                // The first character is dropped, a substring is removed, and the rest is split at
                // '!'. For S!A1:A5 this gives sheet S with cells A1 and A5. A single cell repeats
                // the cell on both sides of the output form.
                string[] refParts = ranges.Get(k).GetValuesFormula().Substring(1).Replace(FeatureFlags.atbh(648754), "").Split('!');
                string sheet = refParts[0];
                string[] cells = refParts[1].Split(':');
                if (cells.Length == 1)
                    result = result + sheet + FeatureFlags.atbh(648760) + cells[0] + FeatureFlags.atbh(648766) + sheet + FeatureFlags.atbh(648772) + cells[0] + FeatureFlags.atbh(648778);
                else
                    result = result + sheet + FeatureFlags.atbh(648784) + cells[0] + FeatureFlags.atbh(648790) + sheet + FeatureFlags.atbh(648796) + cells[1] + FeatureFlags.atbh(648802);
            }
            return result;
        }

        /// <summary>
        /// Writes the image of a picture or media item with its text.
        /// </summary>
        private void writeImage(bwf.DrawingObject obj, bool isPicture)
        {
            // The image is written only when this check returns true.
            if (FeatureFlags.atbg(23836))
            {
                this.writer.WriteStartElement(FeatureFlags.atbh(648808));
                // A picture writes its image index and image format. Any other object is cast to
                // MediaItem and writes its current index.
                if (isPicture)
                {
                    Imaging.PictureElement picture = (Imaging.PictureElement)(object)obj;
                    this.writer.WriteAttributeString(FeatureFlags.atbh(648832), FeatureFlags.atbh(648846), null, FeatureFlags.atbh(648858) + picture.GetImageIndex() + FeatureFlags.atbh(648880) + picture.GetImageFormat());
                }
                else
                {
                    Media.MediaItem media = (Media.MediaItem)(object)obj;
                    this.writer.WriteAttributeString(FeatureFlags.atbh(648886), FeatureFlags.atbh(648900), null, FeatureFlags.atbh(648912) + media.GetCurrentIndex());
                }
                this.writer.WriteAttributeString(FeatureFlags.atbh(648968), FeatureFlags.atbh(648982), null, FeatureFlags.atbh(648994));
                this.writer.WriteAttributeString(FeatureFlags.atbh(649008), FeatureFlags.atbh(649022), null, FeatureFlags.atbh(649040));
                Shapes2.TextContent text = obj.GetTextContent();
                App.Export.Markup.ContentXmlWriter.WriteBlock(this.writer, text, FeatureFlags.atbh(649056) + ValueConverter.FormatInt(text.GetFontSize()));
                this.writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes a group of empty rows.
        /// </summary>
        [Markup2.Flag(true)]
        private void writeEmptyRowGroup(int count)
        {
            // One row element stands for count empty rows. Unlike the other count attributes, this
            // one is written even when count is 1.
            this.writer.WriteStartElement(FeatureFlags.atbh(649062));
            this.writer.WriteAttributeString(FeatureFlags.atbh(649096), FeatureFlags.atbh(649110), null, ValueConverter.FormatInt(count));
            this.writer.WriteAttributeString(FeatureFlags.atbh(649154), FeatureFlags.atbh(649168), null, this.exportVars.araj.GetCaption());
            // When exportVars.arax is set, the group also holds one run of 256 empty cells.
            if (this.exportVars.arax)
                writeEmptyCells(15, 256);
            this.writer.WriteEndElement();
        }

        /// <summary>
        /// Opens or closes the outline groups for a row.
        /// </summary>
        [Markup2.Flag(true)]
        private void openGroups(int rowIndex, App.Sequencing.EventList rowInfo)
        {
            // rowIndex is the cursor after it has moved past this row's entry, so the previous
            // entry sits at rowIndex - 2.
            if (FeatureFlags.atbg(23840))
                return;

            // Level 0 ends every open group.
            if (rowInfo.LayerIndex() == 0)
            {
                closeColumns();
                return;
            }
            if (rowIndex > 1)
            {
                App.Sequencing.EventList prev = this.exportVars.arar.SheetData().CellStore().RunAt(rowIndex - 2);
                // The previous entry counts only if it describes the row directly above. A deeper
                // previous level ends one group, an equal level changes nothing, and a shallower
                // one opens as many groups as the levels differ.
                if (prev.trackIndex + 1 == rowInfo.trackIndex)
                {
                    if (prev.LayerIndex() > rowInfo.LayerIndex())
                    {
                        this.writer.WriteEndElement();
                        this.openedRows--;
                        return;
                    }
                    if (prev.LayerIndex() >= rowInfo.LayerIndex())
                        return;
                    for (int i = prev.LayerIndex(); i < rowInfo.LayerIndex(); i++)
                    {
                        this.writer.WriteStartElement(FeatureFlags.atbh(649192));
                        this.openedRows++;
                    }
                    return;
                }
                // After a gap in the row entries, all groups are ended and the current level is
                // opened from zero.
                closeColumns();
                for (int i = 0; i < rowInfo.LayerIndex(); i++)
                {
                    this.writer.WriteStartElement(FeatureFlags.atbh(649238));
                    this.openedRows++;
                }
                return;
            }
            // The first row entry opens as many groups as its level.
            for (int i = 0; i < rowInfo.LayerIndex(); i++)
            {
                this.writer.WriteStartElement(FeatureFlags.atbh(649284));
                this.openedRows++;
            }
        }

        /// <summary>
        /// Writes the note of a cell.
        /// </summary>
        [Markup2.Flag(true)]
        private void writeNote(Excel.Comments.Model.Note note)
        {
            // The note is written only when this check returns true.
            if (FeatureFlags.atbg(23844))
            {
                string empty = "";
                this.writer.WriteStartElement(FeatureFlags.atbh(649330));
                Zones.ZoneHandler shape = note.Shape();
                // The shape's placement is set to None while its position is read and written, and
                // set back to the saved value afterwards.
                yg.Direction saved = shape.GetEditMode();
                shape.SetPlacement(yg.Direction.None);
                this.writer.WriteAttributeString(FeatureFlags.atbh(649368), FeatureFlags.atbh(649384), null, note.IsVisible() ? FeatureFlags.atbh(649416) : FeatureFlags.atbh(649402));
                this.writer.WriteAttributeString(FeatureFlags.atbh(649428), FeatureFlags.atbh(649440), null, empty);
                // The four position values of the shape's anchor are converted with the workbook's
                // DPI.
                this.writer.WriteAttributeString(FeatureFlags.atbh(649474), FeatureFlags.atbh(649484), null, ValueConverter.FormatFractionWithUnit(shape.GetWorkbook().GetDpi(), shape.GetLayout().GetAnchor().GetBottom()));
                this.writer.WriteAttributeString(FeatureFlags.atbh(649498), FeatureFlags.atbh(649508), null, ValueConverter.FormatFractionWithUnit(shape.GetWorkbook().GetDpi(), shape.GetLayout().GetAnchor().GetOffset()));
                this.writer.WriteAttributeString(FeatureFlags.atbh(649524), FeatureFlags.atbh(649534), null, ValueConverter.FormatFractionWithUnit(shape.GetWorkbook().GetDpi(), shape.GetLayout().GetAnchor().GetScaleX()));
                this.writer.WriteAttributeString(FeatureFlags.atbh(649540), FeatureFlags.atbh(649550), null, ValueConverter.FormatFractionWithUnit(shape.GetWorkbook().GetDpi(), shape.GetLayout().GetAnchor().GetSpacing()));
                App.Export.Markup.ContentXmlWriter.WriteBlock(this.writer, note.TextData(), empty);
                shape.SetPlacement(saved);
                this.writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Finds the hyperlink whose range holds the given cell.
        /// </summary>
        private Links.HyperlinkModel findHyperlink(int row, int col)
        {
            // A linear scan of the ranges returned by PageBreakSource. The first range containing
            // the cell, with all bounds inclusive, is returned; null if none does. Each scanned
            // cell repeats the scan.
            Spreadsheet9.RangeCollection links = this.exportVars.arar.PageBreakSource();
            for (int i = 0; i < links.Count; i++)
            {
                Links.HyperlinkModel link = links.GetRangeAt(i);
                if (link.Target.RowStart <= row && link.Target.RowEnd >= row && link.Target.ColumnStart <= col && link.Target.ColumnEnd >= col)
                    return link;
            }
            return null;
        }

        #endregion
    }
}
