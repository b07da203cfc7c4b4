/*
 * Keeps an ordered list of Cell entries for one owning chart model and builds new entries from
 * reference text. ParseAndAdd resolves the trimmed text through the renderer factory. It then
 * either adds a single entry or splits a rectangular range into one entry per row or column
 * through AddRangeCells. Each new entry gets the owner's chart type and then passes through
 * AddPrepared, which applies per-kind defaults before appending. Those defaults read
 * InnerList.Count before the append, so the position a new entry takes decides its styling. The
 * move, swap, insert and copy helpers write InnerList directly and skip that preparation.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Spreadsheet7
{
    [ComVisible(true)]
    public class CellCollection : CollectionBase
    {
        /// <summary>
        /// The chart model that created this list. The chart type, sheet, workbook and the
        /// owner.rel entries read by the defaults and flag methods all come from it.
        /// </summary>
        private bpr.ChartModel2 owner;
        internal CellCollection(bpr.ChartModel2 s)
            : base()
        {
            Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
            this.owner = s;
        }

        internal Spreadsheet3.Sheet GetContext()
        {
            return owner.GetSheet();
        }

        internal Runtime2.Workbook2 GetColumnSet()
        {
            return owner.GetWorkbook();
        }

        /// <summary>
        /// Reads InnerList directly and casts, so an index outside 0 to Count-1 throws
        /// ArgumentOutOfRangeException from ArrayList.
        /// </summary>
        public ae.Cell this[int nIndex]
        {
            get { return (ae.Cell)InnerList[nIndex]; }
        }

        /// <summary>
        /// Works on InnerList, so CollectionBase's OnRemove and OnRemoveComplete callbacks are not
        /// raised.
        /// </summary>
        public void RemoveCellAt(int nIndex)
        {
            ae.Cell value = (ae.Cell)InnerList[nIndex];
            InnerList.RemoveAt(nIndex);
        }

        /// <summary>
        /// Removes nCount entries starting at nStartIndex in one call. A range that does not fit
        /// the list throws from ArrayList.RemoveRange.
        /// </summary>
        internal void RemoveCellRange(int nStartIndex, int nCount)
        {
            InnerList.RemoveRange(nStartIndex, nCount);
        }

        internal ae.Cell Get(int nIndex) { return this[nIndex]; }

        /// <summary>
        /// Returns the GetCategoriesFormula() of the first entry whose IsSecondary() is false, or an empty string when there
        /// is none. SetPlainValue writes to every such entry.
        /// </summary>
        public string GetPlainValue()
        {
            foreach (ae.Cell item in this)
                {
                    if (!item.IsSecondary())
                    {
                        return item.GetCategoriesFormula();
                    }
                }
            return "";
        }

        /// <summary>
        /// A null strValue throws on Trim. The trimmed text goes to every entry with IsSecondary() false,
        /// not only the first.
        /// </summary>
        public void SetPlainValue(string strValue)
        {
            string str = strValue.Trim();
            foreach (ae.Cell item in this)
                {
                    if (!item.IsSecondary())
                    {
                        item.SetCategoriesFormula(str);
                    }
                }
        }

        /// <summary>
        /// Same as GetPlainValue, but for entries whose IsSecondary() is true.
        /// </summary>
        public string GetFormulaValue()
        {
            foreach (ae.Cell item in this)
                {
                    if (item.IsSecondary())
                    {
                        return item.GetCategoriesFormula();
                    }
                }
            return "";
        }

        /// <summary>
        /// As in SetPlainValue, a null strValue throws at Trim. The trimmed text goes to every
        /// entry whose IsSecondary() is true, and with none nothing changes.
        /// </summary>
        public void SetFormulaValue(string strValue)
        {
            string str = strValue.Trim();
            foreach (ae.Cell item in this)
                {
                    if (item.IsSecondary())
                    {
                        item.SetCategoriesFormula(str);
                    }
                }
        }

        /// <summary>
        /// Runs before the new entry is appended, so InnerList.Count equals the index s will take.
        /// For example, in a StockHighLowClose chart that already holds two entries, s becomes the
        /// third entry and gets the black Style4 marker. Chart types not listed here get no
        /// defaults.
        /// </summary>
        private void ApplyKindDefaults(ae.Cell s)
        {
            // When atbg(5084) is true, the entry keeps whatever settings it was built with.
            if (Config2.FeatureFlags.atbg(5084)) return;

            switch (owner.GetChartType())
            {
                // Every entry hides its line. Only the entry added at index 2 also gets the black
                // Style4 marker, because the outer check admits counts of 2 or more and the inner
                // one keeps just 2.
                case ckw.ActionCode.StockHighLowClose:
                {
                    s.LineFormat.SetVisible(false);
                    if (InnerList.Count >= 2)
                    {
                        if (InnerList.Count == 2)
                        {
                            s.MarkerStyle = fr.BorderStyle2.Style4;
                            s.MarkerForegroundColor = Color.Black;
                            s.MarkerBackgroundColor = Color.Black;
                        }
                    }
                    break;
                }

                // Only the line is hidden, whatever the index.
                case ckw.ActionCode.StockOpenHighLowClose:
                {
                    s.LineFormat.SetVisible(false);
                    break;
                }

                case ckw.ActionCode.StockVolumeHighLowClose:
                {
                    s.LineFormat.SetVisible(false);
                    s.MarkerStyle = fr.BorderStyle2.None;
                    // Index 0 takes GetAt(0) and method_1(3). Indexes 1 and 2 take GetAt(1) with
                    // method_1(0) and method_1(1). Index 3 also gets Style4 in black and
                    // method_1(2). From index 4 on, only the two settings above apply.
                    if (InnerList.Count == 0)
                    {
                        s.SetGroup(owner.rel.GetAt(0));
                        s.SetFormatIndex(3);
                    }
                    else
                    {
                        if (InnerList.Count < 3)
                        {
                            s.SetGroup(owner.rel.GetAt(1));
                            s.SetFormatIndex(InnerList.Count - 1);
                        }
                        else
                        {
                            if (InnerList.Count == 3)
                            {
                                s.SetGroup(owner.rel.GetAt(1));
                                s.MarkerStyle = fr.BorderStyle2.Style4;
                                s.MarkerForegroundColor = Color.Black;
                                s.MarkerBackgroundColor = Color.Black;
                                s.SetFormatIndex(InnerList.Count - 1);
                            }
                        }
                    }
                    break;
                }

                case ckw.ActionCode.StockVolumeOpenHighLowClose:
                {
                    // Index 0 leaves SetVisible untouched and takes GetAt(0) with method_1(4). Indexes 1 to
                    // 4 take GetAt(1), SetGap(100) and method_1 of the index minus one, so 0 to 3. From
                    // index 5 on, nothing is set.
                    if (InnerList.Count == 0)
                    {
                        s.SetGroup(owner.rel.GetAt(0));
                        s.SetFormatIndex(4);
                    }
                    else
                    {
                        if (InnerList.Count >= 5) break;
                        s.LineFormat.SetVisible(false);
                        s.MarkerStyle = fr.BorderStyle2.None;
                        s.SetGroup(owner.rel.GetAt(1));
                        s.SetGap(100);
                        s.SetFormatIndex(InnerList.Count - 1);
                    }
                    break;
                }

            }
        }

        /// <summary>
        /// Callers set the entry's chart type from the owner before this runs, so the Flagged check
        /// sees the owner's type. Flagged entries get SetVaryColors(true) after the kind defaults.
        /// </summary>
        private void PrepareCell(ae.Cell s)
        {
            ApplyKindDefaults(s);
            if (s.GetChartType() == ckw.ActionCode.Flagged)
                {
                    s.SetVaryColors(true);
                }
        }

        /// <summary>
        /// ParseAndAdd and AddRangeCells append only through this method, so each entry they add is
        /// prepared exactly once.
        /// </summary>
        private void AddPrepared(ae.Cell s)
        {
            PrepareCell(s);
            InnerList.Add(s);
        }

        /// <summary>
        /// Exchanges two positions in place, and equal indexes leave the list unchanged. Both
        /// indexes are read before the first write, so an out-of-range index throws before anything
        /// is written.
        /// </summary>
        public void SwapCells(int nDestPoint, int nSourcePoint)
        {
            object tmp = InnerList[nSourcePoint];
            InnerList[nSourcePoint] = InnerList[nDestPoint];
            InnerList[nDestPoint] = tmp;
        }

        /// <summary>
        /// Inserting first shifts the original one place right when nDestPoint is at most
        /// nSourcePoint, so it is then removed at nSourcePoint + 1. Example: [A,B,C,D] with source
        /// 2 and dest 0 gives [C,A,B,C,D] after the insert, and removing index 3 gives [C,A,B,D].
        /// </summary>
        internal void ShiftCellForward(int nSourcePoint, int nDestPoint)
        {
            object tmp = InnerList[nSourcePoint];
            InnerList.Insert(nDestPoint, tmp);
            InnerList.RemoveAt(nSourcePoint + 1);
        }

        /// <summary>
        /// The original is removed at nSourcePoint after inserting, which is where it still sits
        /// when nDestPoint is greater than nSourcePoint; the moved entry then lands one before
        /// nDestPoint. Example: [A,B,C,D] with source 0 and dest 3 gives [A,B,C,A,D] after the
        /// insert, and removing index 0 gives [B,C,A,D].
        /// </summary>
        internal void MoveCellTo(int nSourcePoint, int nDestPoint)
        {
            object tmp = InnerList[nSourcePoint];
            InnerList.Insert(nDestPoint, tmp);
            InnerList.RemoveAt(nSourcePoint);
        }

        /// <summary>
        /// Any nDestPoint at or past Count appends, so an oversized index never throws, while a
        /// negative one still throws from ArrayList.Insert. Entries added here are not prepared.
        /// </summary>
        internal void InsertCell(int nDestPoint, ae.Cell s)
        {
            if (nDestPoint >= Count)
                {
                    InnerList.Add(s);
                }
            else
            {
                InnerList.Insert(nDestPoint, s);
            }
        }

        /// <summary>
        /// Appends without PrepareCell, so no kind defaults or Flagged handling apply.
        /// </summary>
        internal void AddCell(ae.Cell s)
        {
            InnerList.Add(s);
        }

        /// <summary>
        /// Converts R1C1 text to A1, passing 0 for both numeric arguments, and then parses it as
        /// ParseAndAdd does.
        /// </summary>
        public int AddFromText(string strRange, bool bFirstRowHasLabel)
        {
            strRange = App.Formulas4.FormulaTools.ConvertR1C1ToA1(strRange, 0, 0);
            return ParseAndAdd(strRange, bFirstRowHasLabel);
        }

        /// <summary>
        /// Returns the Count from before any entry is added, which is the index of the first new
        /// entry. Returns 0 without change when atbg(5088) is true, and -1 for null text.
        /// bFirstRowHasLabel is passed on as the by-columns choice of AddRangeCells.
        /// </summary>
        public int ParseAndAdd(string strRange, bool bFirstRowHasLabel)
        {
            if (Config2.FeatureFlags.atbg(5088)) return 0;

            if (strRange is null) return -1;
            strRange = strRange.Trim();
            // Resolves the trimmed text against this owner's workbook and sheet. The token kind it
            // reports picks the branch below.
            wt.ControlEntry reference = Factories.RendererFactory.CreateNamedRenderer(GetColumnSet(), GetContext(), strRange);
            ae.Cell s = null;
            int carToRet = Count;

            // Any token kind not listed throws InvalidArgument before anything is added.
            switch (reference.imethod_13())
            {
                default:
                {
                    throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArgument, Config2.FeatureFlags.atbh(179804));
                }

                // Number, Array, Text and Name all give one entry whose values formula is the
                // trimmed text as written.
                case rx.FormulaTokenKind.Number:
                case rx.FormulaTokenKind.Array:
                    {
                        s = new ae.Cell(GetColumnSet(), this, Count);
                        s.SetValuesFormula(strRange);
                        break;
                    }

                case rx.FormulaTokenKind.Text:
                case rx.FormulaTokenKind.Name:
                    {
                        s = new ae.Cell(GetColumnSet(), this, Count);
                        s.SetValuesFormula(strRange);
                        break;
                    }

                // A reference on the owner's own sheet gets no sheet prefix, but it is rejected
                // when that sheet is of Chart kind. A reference on any other sheet is prefixed in
                // AddRangeCells with that sheet's name.
                case rx.FormulaTokenKind.SheetSpan:
                    {
                        string category = "";
                        int startTable = 0;
                        int endTable = 0;
                        reference.imethod_10(out startTable, out endTable);
                        if (endTable == GetContext().Position())
                            {
                                if (GetColumnSet().GetSheet(GetContext().Position()).Kind() == agc.ChunkKind.Chart)
                                    {
                                        throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArgument, Config2.FeatureFlags.atbh(179850));
                                    }
                            }
                        else
                        {
                            category = GetColumnSet().GetSheet(endTable).Name();
                        }
                        AddRangeCells(bFirstRowHasLabel, category, reference.StartRow, reference.StartColumn, reference.EndRow, reference.EndColumn, false);
                        break;
                    }

                case rx.FormulaTokenKind.Range:
                {
                    Ranges2.Range2 multiPanels = reference.imethod_12();
                    // A null range adds nothing and still returns the old Count.
                    if (multiPanels is null)
                    {
                        break;
                    }
                    // A range one row high with bFirstRowHasLabel, or one column wide without it,
                    // becomes a single entry built from the resolved reference, and these returns
                    // come before the 256 check below. Example: with bFirstRowHasLabel true, a
                    // 1-by-5 range gives one entry, while a 3-by-5 range splits into five column
                    // entries.
                    if (bFirstRowHasLabel)
                        {
                            if (multiPanels.Height == 1)
                                {
                                    s = new ae.Cell(GetColumnSet(), this, Count);
                                    s.SetValues(reference);
                                    s.SetChartType(owner.GetChartType());
                                    AddPrepared(s);
                                    return carToRet;
                                }
                        }
                    else
                    {
                        if (multiPanels.Width == 1)
                            {
                                s = new ae.Cell(GetColumnSet(), this, Count);
                                s.SetValues(reference);
                                s.SetChartType(owner.GetChartType());
                                AddPrepared(s);
                                return carToRet;
                            }
                    }
                    // Larger ranges are split across their bounds, each piece prefixed with the
                    // range's own worksheet name.
                    Geometry3.Extent bounds = multiPanels.Bounds;
                    AddRangeCells(bFirstRowHasLabel, multiPanels.Worksheet.Name(), bounds.RowStart, bounds.ColumnStart, bounds.RowEnd, bounds.ColumnEnd, false);
                    break;
                }

            }
            // Only the single-entry branches leave s set; the range branches have already appended
            // their entries.
            if (!(s is null))
            {
                s.SetChartType(owner.GetChartType());
                AddPrepared(s);
            }
            // The check runs after appending, so when it throws, the entries that brought Count to
            // 256 or more stay in the list.
            if (Count >= 256)
                {
                    throw new Errors2.FormulaException(Codes3.ErrorCode.LimitExceeded, Config2.FeatureFlags.atbh(179906));
                }
            return carToRet;
        }

        /// <summary>
        /// Builds one entry per column when bByColumns is true, otherwise one per row, each
        /// spanning the full extent in the other direction. Example: rows 1 to 3 and columns 2 to 4
        /// taken by columns give three entries, each covering rows 1 to 3 of one column. Taken by
        /// rows, they give three entries, each covering columns 2 to 4 of one row.
        /// </summary>
        private void AddRangeCells(bool bByColumns, string sTitle, int nstartRow, int nstartCol, int nendRow, int nendCol, bool bRowFillOrder)
        {
            if (Config2.FeatureFlags.atbg(5092)) return;

            // An empty title adds no prefix. Otherwise the title is wrapped when it holds special
            // reference characters, and then the atbh(180006) text is appended.
            if (sTitle != "")
            {
                if (App.Spreadsheet.WorkbookUtilities.HasSpecialReferenceChars(sTitle))
                    {
                        sTitle = Config2.FeatureFlags.atbh(179994) + sTitle + Config2.FeatureFlags.atbh(180000);
                    }
                sTitle = sTitle + Config2.FeatureFlags.atbh(180006);
            }
            if (bByColumns)
            {
                for (int i = nstartCol; i <= nendCol; i++)
                    {
                        string strColA = App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(nstartRow, i);
                        string strColB = App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(nendRow, i);
                        ae.Cell s = new ae.Cell(GetColumnSet(), this, Count);
                        s.SetValuesFormula(sTitle + strColA + Config2.FeatureFlags.atbh(180012) + strColB);
                        s.SetChartType(owner.GetChartType());
                        // Entries past 65535 are built but not appended, and the loop still runs
                        // to the end of the range.
                        if (Count < 65535)
                            {
                                AddPrepared(s);
                            }
                    }
            }
            else
            {
                for (int i = nstartRow; i <= nendRow; i++)
                    {
                        string strColA = App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(i, nstartCol);
                        string strColB = App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(i, nendCol);
                        ae.Cell s = new ae.Cell(GetColumnSet(), this, Count);
                        s.SetValuesFormula(sTitle + strColA + Config2.FeatureFlags.atbh(180018) + strColB);
                        s.SetChartType(owner.GetChartType());
                        if (Count < 65535)
                            {
                                AddPrepared(s);
                            }
                    }
            }
        }

        /// <summary>
        /// Copies each source entry into a new entry owned by this list, passing pileColl to
        /// CopyFrom. The copies are appended without PrepareCell, so no kind defaults are applied
        /// to them.
        /// </summary>
        internal void CopyCellsFrom(CellCollection childColList, Display2.DisplayState pileColl)
        {
            for (int i = 0; i < childColList.InnerList.Count; ++i)
            {
                ae.Cell item = (ae.Cell)childColList.InnerList[i];
                ae.Cell s = new ae.Cell(GetColumnSet(), this, Count);
                s.CopyFrom(item, pileColl);
                InnerList.Add(s);
            }
        }

        /// <summary>
        /// Reads the flag from owner.rel.GetAt(0) for any chart type and any list size.
        /// </summary>
        public bool GetFirstCellFlag()
        {
            return owner.rel.GetAt(0).IsLocked;
        }

        /// <summary>
        /// For the SharedFlag kinds, the flag on GetAt(0) is always set. For other kinds it is set
        /// only when the list holds exactly one entry. GetFirstCellFlag reads GetAt(0) for any kind.
        /// </summary>
        public void SetFirstCellFlag(bool bFlag)
        {
            switch (owner.GetChartType())
            {
                default:
                {
                    if (Count == 1)
                        {
                            owner.rel.GetAt(0).IsLocked = bFlag;
                        }
                    break;
                }

                case ckw.ActionCode.SharedFlag1:
                case ckw.ActionCode.SharedFlag2:
                case ckw.ActionCode.SharedFlag3:
                case ckw.ActionCode.SharedFlag4:
                case ckw.ActionCode.SharedFlag5:
                case ckw.ActionCode.SharedFlag6:
                {
                    owner.rel.GetAt(0).IsLocked = bFlag;
                    break;
                }

            }
        }

        internal bpr.ChartModel2 GetWorksheet()
        {
            return owner;
        }

        /// <summary>
        /// Counts entries whose GetGroup().Visible equals the argument. For example, with three
        /// visible groups and two hidden ones, true gives 3 and false gives 2.
        /// </summary>
        internal int CountByFlag(bool bMultipleItems)
        {
            int count = 0;
            foreach (ae.Cell item in this)
                {
                    if (item.GetGroup().Visible == bMultipleItems)
                        {
                            count++;
                        }
                }
            return count;
        }

        /// <summary>
        /// Only entries whose method_28() is this same chart instance, by reference, and whose
        /// GetRule() is null get the rule.
        /// </summary>
        internal void ApplyRuleToOwner(App.Shapes3.ShapeModel chart, bmj.ConditionalRule plot)
        {
            foreach (ae.Cell item in this)
                {
                    if (object.ReferenceEquals(item.GetGroup(), chart) && item.GetRule() == null)
                        {
                            item.GetDataLabels().CopyFrom(plot);
                        }
                }
        }
    }
}
