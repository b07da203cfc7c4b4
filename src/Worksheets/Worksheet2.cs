/*
 * Keeps a sheet's settings, its list of cells, and the collection that owns the sheets; the file
 * also defines an image base with a raw bitmap subclass and a set of shared file-format
 * descriptors. WorksheetCollection.AddSheet first removes cells in the target region from every
 * existing sheet. It then builds a Worksheet2, whose CellCollection turns a formula into one
 * single-row or single-column reference per cell (FillFromFormula → AssignReferences →
 * Cell.SetFormula → ApplyRegion). Row and column shifts flow from the collection to each sheet and
 * then to each cell, dropping cells that fall inside deleted space and sheets left with no cells.
 * Copying follows the same chain: CopyFromSheets → Worksheet2.CopyFrom → Cell.CopyFromCell.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using App.Imaging;
using DataPoint = DataPoints.DataPoint;
using App.Recoding;
using App.Spreadsheet;
using App.Spreadsheet3;
using App.Transcoding;
using Config2;
using Errors2;
using ble;
using boh;
using bol;
using cei;
using cgl;
using cgx;
using CellEntries;
using CellLists;
using Converters2;
using Display2;
using ec;
using Formats;
using FormulaEvaluation;
using Geometry3;
using Codes3;
using Imaging2;
using Patterns;
using Serialization2;
using Spreadsheet3;
using Workbook.Tokens;
using Workbooks;
using Worksheets;

namespace Worksheets
{
    /// <summary>
    /// Holds one sheet's view and style settings beside its CellCollection; the owner collection is
    /// the route to the workbook, which is needed for selection parsing and for creating style
    /// copies.
    /// </summary>
    [ComVisible(true)]
    public class Worksheet2
    {
        /// <summary>
        /// Set by both constructors and never replaced; SetSelection and CopyStyle reach the
        /// workbook through it, so a sheet needs an owner before those calls.
        /// </summary>
        private WorksheetCollection owner;
        private CellCollection cells;
        internal FillMode2 pageKind;
        private DataSourceType dataSource;
        private bool isLocked;
        private bool isHidden;
        private BoundsData borderStyle;
        private bool isItalic;
        private BoundsData fillStyle;
        private bool isReadOnly;
        private BoundsData fontStyle;
        private bool isStrict;
        private BoundsData numberStyle;
        private bool isAutoFit;
        private BoundsData alignStyle;
        private bool isUnderlined;
        private BoundsData linkStyle;
        private BoundsData shadowStyle;
        private bool isVisibleGrid;
        /// <summary>
        /// Both constructors start this at 0.75; it is stored unrounded, and only GetZoom rounds
        /// it.
        /// </summary>
        private double zoom;
        private BoundsData tabStyle;
        private bool isPrintable;
        /// <summary>
        /// Null means no selection. It is replaced only by SetSelection after validation, or copied
        /// from another sheet in CopyFrom.
        /// </summary>
        private RefToken selectedRange;
        private Brush2 headerBrush;
        private double headerWidth;
        private Brush2 footerBrush;
        private double footerWidth;

        /// <summary>
        /// Used by WorksheetCollection.AddSheet. A ReadOnly kind also raises the read-only flag.
        /// The cells are built from the formula here, so a malformed formula or a mismatched region
        /// throws out of construction. The view pattern is applied last, so PatternCodec sees a
        /// sheet whose cells already exist.
        /// </summary>
        internal Worksheet2(WorksheetCollection owner, FillMode2 kind, string formula, bool byColumn, Extent region)
        {
            this.zoom = 0.75;
            this.owner = owner;
            this.pageKind = kind;
            if (kind == FillMode2.ReadOnly)
            {
                this.isReadOnly = true;
            }
            this.cells = new CellCollection(this, formula, byColumn, region);
            this.SetViewState(PatternKind.None);
        }

        /// <summary>
        /// Bare constructor for copying: no page kind, no cells and no view pattern. CopyFromSheets
        /// fills it afterwards through CopyFrom.
        /// </summary>
        internal Worksheet2(WorksheetCollection owner)
        {
            this.zoom = 0.75;
            this.owner = owner;
            this.cells = new CellCollection(this);
        }

        /// <summary>
        /// Rebuilds the cell list from a new formula. The old cells are kept if validation fails,
        /// because FillFromFormula checks everything before it clears the list.
        /// </summary>
        public void AssignFormula(string formula, bool byColumn, Extent region)
        {
            this.cells.FillFromFormula(formula, byColumn, region);
        }

        internal WorksheetCollection GetOwner()
        {
            return this.owner;
        }

        /// <summary>
        /// The view state is not stored in a field; PatternCodec recomputes it from the sheet's
        /// current settings on every call.
        /// </summary>
        public PatternKind GetViewState()
        {
            return PatternCodec.DetectPattern(this);
        }

        /// <summary>
        /// Writes the chosen pattern onto this sheet through PatternCodec; reading it back with
        /// GetViewState goes through PatternCodec.DetectPattern.
        /// </summary>
        public void SetViewState(PatternKind kind)
        {
            PatternCodec.ApplyPattern(this, kind);
        }

        public CellCollection GetCells()
        {
            return this.cells;
        }

        public FillMode2 GetPageKind()
        {
            return this.pageKind;
        }

        public void SetPageKind(FillMode2 value)
        {
            this.pageKind = value;
        }

        public DataSourceType GetDataSource()
        {
            return this.dataSource;
        }

        public void SetDataSource(DataSourceType value)
        {
            this.dataSource = value;
        }

        public bool GetIsLocked()
        {
            return this.isLocked;
        }

        public void SetIsLocked(bool value)
        {
            this.isLocked = value;
        }

        public bool GetIsHidden()
        {
            return this.isHidden;
        }

        public void SetIsHidden(bool value)
        {
            this.isHidden = value;
        }

        public BoundsData GetBorderStyle()
        {
            return this.borderStyle;
        }

        /// <summary>
        /// A null argument is ignored and the current style stays in place, so this setter cannot
        /// clear the style. The other BoundsData setters behave the same way, except SetTabStyle.
        /// </summary>
        public void SetBorderStyle(BoundsData value)
        {
            if (value == null)
            {
                return;
            }
            this.borderStyle = value;
        }

        public bool GetIsItalic()
        {
            return this.isItalic;
        }

        public void SetIsItalic(bool value)
        {
            this.isItalic = value;
        }

        public BoundsData GetFillStyle()
        {
            return this.fillStyle;
        }

        public void SetFillStyle(BoundsData value)
        {
            if (value == null)
            {
                return;
            }
            this.fillStyle = value;
        }

        public bool GetIsReadOnly()
        {
            return this.isReadOnly;
        }

        public void SetIsReadOnly(bool value)
        {
            this.isReadOnly = value;
        }

        public BoundsData GetFontStyle()
        {
            return this.fontStyle;
        }

        public void SetFontStyle(BoundsData value)
        {
            if (value == null)
            {
                return;
            }
            this.fontStyle = value;
        }

        public bool GetIsStrict()
        {
            return this.isStrict;
        }

        public void SetIsStrict(bool value)
        {
            this.isStrict = value;
        }

        public BoundsData GetNumberStyle()
        {
            return this.numberStyle;
        }

        public void SetNumberStyle(BoundsData value)
        {
            if (value == null)
            {
                return;
            }
            this.numberStyle = value;
        }

        public bool GetIsAutoFit()
        {
            return this.isAutoFit;
        }

        public void SetIsAutoFit(bool value)
        {
            this.isAutoFit = value;
        }

        public BoundsData GetAlignStyle()
        {
            return this.alignStyle;
        }

        public void SetAlignStyle(BoundsData value)
        {
            if (value == null)
            {
                return;
            }
            this.alignStyle = value;
        }

        public bool GetIsUnderlined()
        {
            return this.isUnderlined;
        }

        public void SetIsUnderlined(bool value)
        {
            this.isUnderlined = value;
        }

        public BoundsData GetLinkStyle()
        {
            return this.linkStyle;
        }

        public void SetLinkStyle(BoundsData value)
        {
            if (value == null)
            {
                return;
            }
            this.linkStyle = value;
        }

        public BoundsData GetShadowStyle()
        {
            return this.shadowStyle;
        }

        public void SetShadowStyle(BoundsData value)
        {
            if (value == null)
            {
                return;
            }
            this.shadowStyle = value;
        }

        public bool GetIsVisibleGrid()
        {
            return this.isVisibleGrid;
        }

        public void SetIsVisibleGrid(bool value)
        {
            this.isVisibleGrid = value;
        }

        /// <summary>
        /// Rounds to two decimals on every read, e.g. a stored 0.756 is returned as 0.76; CopyFrom
        /// still copies the unrounded field.
        /// </summary>
        public double GetZoom()
        {
            return Math.Round(this.zoom, 2);
        }

        /// <summary>
        /// Zero is accepted and there is no upper bound; only a negative value throws
        /// InvalidArgument, leaving the old zoom unchanged.
        /// </summary>
        public void SetZoom(double value)
        {
            if (value < 0)
            {
                throw new FormulaException(ErrorCode.InvalidArgument, FeatureFlags.atbh(388916));
            }
            this.zoom = value;
        }

        public BoundsData GetTabStyle()
        {
            return this.tabStyle;
        }

        /// <summary>
        /// Unlike the other style setters, this one accepts null and so can clear the tab style.
        /// </summary>
        public void SetTabStyle(BoundsData value)
        {
            this.tabStyle = value;
        }

        public bool GetIsPrintable()
        {
            return this.isPrintable;
        }

        public void SetIsPrintable(bool value)
        {
            this.isPrintable = value;
        }

        internal RefToken GetSelectedRange()
        {
            return this.selectedRange;
        }

        /// <summary>
        /// Returns the stored token's formula text with any leading equals sign removed, or null
        /// when no selection is set.
        /// </summary>
        public string GetSelection()
        {
            if (this.selectedRange == null)
            {
                return null;
            }
            return EnumTextMapper.TrimLeadingEquals(this.selectedRange.GetFormula());
        }

        /// <summary>
        /// Null clears the selection. Any other text is parsed against the owning workbook, and the
        /// token is stored only after it passes the shape checks, so a rejected value keeps the
        /// previous selection. A single-column range must have matching column-relative flags at
        /// both ends. A single-row range must have matching row-relative flags. For example, a
        /// range covering rows 2 to 10 of two different columns reaches the final else and throws
        /// InvalidReference.
        /// </summary>
        public void SetSelection(string value)
        {
            if (FeatureFlags.atbg(17628))
            {
                return;
            }
            if (value == null)
            {
                this.selectedRange = null;
                return;
            }
            // The path cells → sheet → owner leads back to this sheet's own collection, so it is
            // the same workbook that CopyStyle uses.
            Sheet sheet = this.cells.GetSheet().GetOwner().GetWorkbook();
            RefToken token = new RefToken(sheet);
            token.SetFormula(value);
            token.ResolveFormula();
            // The single-column test comes first, so a one-cell range takes this branch, and its
            // row flags are not compared.
            if (token.FirstCol == token.LastCol)
            {
                if (token.ColRelative != token.ColRelativeEnd)
                {
                    throw new FormulaException(ErrorCode.InvalidReference, FeatureFlags.atbh(388990));
                }
            }
            else if (token.FirstRow == token.LastRow)
            {
                if (token.RowRelative != token.RowRelativeEnd)
                {
                    throw new FormulaException(ErrorCode.InvalidReference, FeatureFlags.atbh(389080));
                }
            }
            else
            {
                throw new FormulaException(ErrorCode.InvalidReference, FeatureFlags.atbh(389170));
            }
            this.selectedRange = token;
        }

        public Brush2 GetHeaderBrush()
        {
            return this.headerBrush;
        }

        public void SetHeaderBrush(Brush2 value)
        {
            this.headerBrush = value;
        }

        public double GetHeaderWidth()
        {
            return this.headerWidth;
        }

        public void SetHeaderWidth(double value)
        {
            this.headerWidth = value;
        }

        public Brush2 GetFooterBrush()
        {
            return this.footerBrush;
        }

        public void SetFooterBrush(Brush2 value)
        {
            this.footerBrush = value;
        }

        public double GetFooterWidth()
        {
            return this.footerWidth;
        }

        public void SetFooterWidth(double value)
        {
            this.footerWidth = value;
        }

        /// <summary>
        /// Returns the number of cells left after the shift; WorksheetCollection.ShiftRowsOut
        /// removes this sheet when that number is zero.
        /// </summary>
        internal int ShiftRows(Spreadsheet5.Worksheet2 worksheet, int start, int count, bool shiftOwn)
        {
            return this.cells.ApplyRowShift(worksheet, start, count, shiftOwn);
        }

        /// <summary>
        /// Column form of ShiftRows; a zero result likewise makes the owning collection drop this
        /// sheet.
        /// </summary>
        internal int ShiftColumns(Spreadsheet5.Worksheet2 worksheet, int start, int count, bool shiftOwn)
        {
            return this.cells.ApplyColumnShift(worksheet, start, count, shiftOwn);
        }

        /// <summary>
        /// Makes this sheet match the source. Style objects are rebuilt in this sheet's workbook
        /// through CopyStyle. The selection token and the brushes are assigned directly rather than
        /// rebuilt. Each source cell becomes a new Cell in this sheet's list. The existing cells of
        /// this sheet are not cleared first, so copied cells are added after any that are already
        /// there.
        /// </summary>
        internal void CopyFrom(Worksheet2 source, DisplayState state)
        {
            if (FeatureFlags.atbg(17632))
            {
                return;
            }
            this.isLocked = source.isLocked;
            this.numberStyle = this.CopyStyle(source.numberStyle, state);
            this.borderStyle = this.CopyStyle(source.borderStyle, state);
            this.tabStyle = this.CopyStyle(source.tabStyle, state);
            this.selectedRange = source.selectedRange;
            this.alignStyle = this.CopyStyle(source.alignStyle, state);
            this.zoom = source.zoom;
            this.fillStyle = this.CopyStyle(source.fillStyle, state);
            this.linkStyle = this.CopyStyle(source.linkStyle, state);
            this.fontStyle = this.CopyStyle(source.fontStyle, state);
            this.dataSource = source.dataSource;
            this.isVisibleGrid = source.isVisibleGrid;
            this.shadowStyle = this.CopyStyle(source.shadowStyle, state);
            this.isStrict = source.isStrict;
            this.isHidden = source.isHidden;
            this.isPrintable = source.isPrintable;
            this.isAutoFit = source.isAutoFit;
            this.isItalic = source.isItalic;
            this.isUnderlined = source.isUnderlined;
            this.isReadOnly = source.isReadOnly;
            this.pageKind = source.pageKind;
            this.headerWidth = source.headerWidth;
            this.headerBrush = source.headerBrush;
            this.footerWidth = source.footerWidth;
            this.footerBrush = source.footerBrush;
            // Each new cell is added to the list before its contents are copied, so if
            // CopyFromCell throws, the partly copied cell stays in the collection.
            for (int i = 0; i < source.cells.Count; i++)
            {
                Cell sourceCell = source.cells.GetCell(i);
                Cell cell = new Cell(this.cells);
                this.cells.AddCell(cell);
                cell.CopyFromCell(sourceCell, state);
            }
        }

        /// <summary>
        /// Null stays null. Otherwise a new BoundsData is created by the owning workbook and filled
        /// from the source with the given display state, so the copy belongs to this sheet's
        /// workbook rather than to the source's.
        /// </summary>
        private BoundsData CopyStyle(BoundsData style, DisplayState state)
        {
            if (style == null)
            {
                return null;
            }
            BoundsData copy = this.owner.GetWorkbook().BookName().CreateColor();
            copy.CopyFrom(style, state);
            return copy;
        }
    }
}

namespace CellLists
{
    /// <summary>A collection of <see cref="Cell"/> entries that belong to one worksheet.</summary>
    [ComVisible(true)]
    [DefaultMember("Item")]
    public class CellCollection : CollectionBase
    {
        /// <summary>
        /// Owning sheet; GetWorkbook and GetModel walk from it to the workbook, and cells reach the
        /// workbook through GetSheet.
        /// </summary>
        private Worksheet2 sheet;

        /// <summary>
        /// Fills the list at once, so any formula or region error surfaces from the Worksheet2
        /// constructor.
        /// </summary>
        internal CellCollection(Worksheet2 sheet, string formula, bool byColumn, Extent region)
        {
            this.sheet = sheet;
            this.FillFromFormula(formula, byColumn, region);
        }

        internal CellCollection(Worksheet2 sheet)
        {
            this.sheet = sheet;
        }

        /// <summary>
        /// Places the cells, in list order, along a one-row or one-column region. For example, a
        /// region of rows 3 to 5 in column 2 holding three cells gives positions (3,2), (4,2) and
        /// (5,2). The region's cell count must equal the list size, or InvalidArgument is thrown. A
        /// one-cell region takes the column branch.
        /// </summary>
        internal void ApplyRegion(Extent region)
        {
            if (FeatureFlags.atbg(17636))
            {
                return;
            }
            // CountInRegion throws for a region that spans both several rows and several columns,
            // so such a region fails here, before any cell is moved.
            int count = this.CountInRegion(region);
            if (count != InnerList.Count)
            {
                throw new FormulaException(ErrorCode.InvalidArgument, FeatureFlags.atbh(389260));
            }
            if (region.ColumnStart == region.ColumnEnd)
            {
                for (int i = 0; i < count; i++)
                {
                    Cell cell = (Cell)InnerList[i];
                    cell.SetRow(region.RowStart + i);
                    cell.SetColumn(region.ColumnStart);
                }
                return;
            }
            if (region.RowStart == region.RowEnd)
            {
                for (int i = 0; i < count; i++)
                {
                    Cell cell = (Cell)InnerList[i];
                    cell.SetRow(region.RowStart);
                    cell.SetColumn(region.ColumnStart + i);
                }
            }
            else
            {
                throw new FormulaException(ErrorCode.InvalidArgument, FeatureFlags.atbh(389308));
            }
        }

        /// <summary>
        /// Acts only when FeatureFlags.atbg(17640) is true. It parses the formula, requires
        /// matching relative flags along the split direction, and checks that the token yields as
        /// many cells as the region holds. Only then does it clear the list. Empty cells are
        /// created first because AssignReferences demands the list already has the right size, and
        /// ApplyRegion runs last to give them positions. Example: A1:C4 with byColumn gives three
        /// cells, so the region must be one row or one column holding three positions.
        /// </summary>
        internal void FillFromFormula(string formula, bool byColumn, Extent region)
        {
            if (FeatureFlags.atbg(17640))
            {
                RefToken token = new RefToken(this.GetWorkbook());
                token.SetFormula(formula);
                token.ResolveFormula();
                if (byColumn)
                {
                    if (token.ColRelative != token.ColRelativeEnd)
                    {
                        throw new FormulaException(ErrorCode.InvalidArgument, FeatureFlags.atbh(389414));
                    }
                }
                else if (token.RowRelative != token.RowRelativeEnd)
                {
                    throw new FormulaException(ErrorCode.InvalidArgument, FeatureFlags.atbh(389504));
                }
                int count = this.CountInToken(token, byColumn);
                if (count != this.CountInRegion(region))
                {
                    throw new FormulaException(ErrorCode.InvalidArgument, FeatureFlags.atbh(389594));
                }
                InnerList.Clear();
                for (int i = 0; i < count; i++)
                {
                    Cell cell = new Cell(this);
                    InnerList.Add(cell);
                }
                this.AssignReferences(token, byColumn);
                this.ApplyRegion(region);
            }
        }

        internal Worksheet2 GetSheet()
        {
            return this.sheet;
        }

        public Cell GetCell(int index)
        {
            return (Cell)InnerList[index];
        }

        internal void AddCell(Cell cell)
        {
            InnerList.Add(cell);
        }

        internal void RemoveCell(object cell)
        {
            InnerList.Remove(cell);
        }

        /// <summary>
        /// Walks sheet → owner collection → workbook; the RefTokens built for cells are parsed
        /// against this workbook.
        /// </summary>
        internal Sheet GetWorkbook()
        {
            return this.sheet.GetOwner().GetWorkbook();
        }

        /// <summary>
        /// Used by Cell.CopyFromCell as the source and target models when formula bytes are
        /// converted between workbooks.
        /// </summary>
        internal afe.Workbook2 GetModel()
        {
            return this.sheet.GetOwner().GetWorkbook().BookName().Worksheets();
        }

        /// <summary>
        /// Inclusive span of the token along the split direction: columns 0 to 2 give 3, rows 4 to
        /// 4 give 1.
        /// </summary>
        private int CountInToken(RefToken token, bool byColumn)
        {
            if (byColumn)
            {
                return token.LastCol - token.FirstCol + 1;
            }
            return token.LastRow - token.FirstRow + 1;
        }

        /// <summary>
        /// A one-column region counts its rows and a one-row region counts its columns; a single
        /// cell gives 1. A region spanning both directions throws.
        /// </summary>
        private int CountInRegion(Extent region)
        {
            if (region.ColumnStart == region.ColumnEnd)
            {
                return region.RowEnd - region.RowStart + 1;
            }
            if (region.RowStart != region.RowEnd)
            {
                throw new FormulaException(ErrorCode.InvalidArgument, FeatureFlags.atbh(389708));
            }
            return region.ColumnEnd - region.ColumnStart + 1;
        }

        /// <summary>
        /// Gives each cell its own slice of the token. By column, cell i covers column FirstCol+i
        /// from FirstRow to LastRow. By row, cell i covers row FirstRow+i from FirstCol to LastCol.
        /// Each slice is written as formula text — sheet name, FeatureFlags.atbh separators and two
        /// cell addresses — and parsed again by Cell.SetFormula, which stores the token. The whole
        /// step is skipped unless FeatureFlags.atbg(17644) is true, and a list size that differs
        /// from the token span throws.
        /// </summary>
        private void AssignReferences(RefToken token, bool byColumn)
        {
            if (FeatureFlags.atbg(17644))
            {
                int count = this.CountInToken(token, byColumn);
                if (count != InnerList.Count)
                {
                    throw new FormulaException(ErrorCode.InvalidArgument, FeatureFlags.atbh(389814));
                }
                if (byColumn)
                {
                    for (int i = 0; i < count; i++)
                    {
                        // In the by-column case both ends use ColRelative; FillFromFormula has
                        // already required it to equal ColRelativeEnd.
                        string first = this.FormatCell(token.FirstRow, token.RowRelative, i + token.FirstCol, token.ColRelative);
                        string last = this.FormatCell(token.LastRow, token.RowRelativeEnd, i + token.FirstCol, token.ColRelative);
                        Cell cell = (Cell)InnerList[i];
                        cell.SetFormula(this.QuoteSheetName(token.SheetRef) + FeatureFlags.atbh(389854) + first + FeatureFlags.atbh(389860) + last);
                    }
                    return;
                }
                for (int i = 0; i < count; i++)
                {
                    string first = this.FormatCell(i + token.FirstRow, token.RowRelative, token.FirstCol, token.ColRelative);
                    string last = this.FormatCell(i + token.FirstRow, token.RowRelative, token.LastCol, token.ColRelativeEnd);
                    Cell cell = (Cell)InnerList[i];
                    cell.SetFormula(this.QuoteSheetName(token.SheetRef) + FeatureFlags.atbh(389866) + first + FeatureFlags.atbh(389872) + last);
                }
            }
        }

        /// <summary>
        /// The name is wrapped in FeatureFlags.atbh strings only when
        /// WorkbookUtilities.HasSpecialReferenceChars reports it needs it; otherwise it is returned
        /// as is.
        /// </summary>
        private string QuoteSheetName(string name)
        {
            if (WorkbookUtilities.HasSpecialReferenceChars(name))
            {
                return FeatureFlags.atbh(389878) + name + FeatureFlags.atbh(389884);
            }
            return name;
        }

        /// <summary>
        /// Takes zero-based indices and validates them before the row is made one-based for text,
        /// so row 0 is written as 1. A FeatureFlags.atbh marker goes before the column letters when
        /// columnRelative is set, and another before the row number when rowRelative is set.
        /// </summary>
        private string FormatCell(int row, bool rowRelative, int column, bool columnRelative)
        {
            WorkbookUtilities.ValidateCellIndex(row, column);
            row++;
            StringBuilder builder = new StringBuilder();
            if (columnRelative)
            {
                builder.Append(FeatureFlags.atbh(389890));
            }
            builder.Append(SpreadsheetUtils.ToColumnLetters(column));
            if (rowRelative)
            {
                builder.Append(FeatureFlags.atbh(389896));
            }
            builder.Append(row.ToString());
            return builder.ToString();
        }

        /// <summary>
        /// Asks each cell to shift. A cell that reports it fell inside the affected rows is
        /// removed, and the index steps back so the cell that moved into its slot is not skipped.
        /// Example: with cells a, b, c and b removed at i = 1, i returns to 0 and the next pass
        /// reads c at index 1. Returns how many cells remain.
        /// </summary>
        internal int ApplyRowShift(Spreadsheet5.Worksheet2 worksheet, int start, int count, bool shiftOwn)
        {
            for (int i = 0; i < InnerList.Count; i++)
            {
                Cell cell = (Cell)InnerList[i];
                if (cell.ShiftRowIfAffected(worksheet, start, count, shiftOwn))
                {
                    this.RemoveCell(cell);
                    i--;
                }
            }
            return Count;
        }

        /// <summary>
        /// Same loop as ApplyRowShift, driven by each cell's column shift; the returned count lets
        /// the caller drop an emptied sheet.
        /// </summary>
        internal int ApplyColumnShift(Spreadsheet5.Worksheet2 worksheet, int start, int count, bool shiftOwn)
        {
            for (int i = 0; i < InnerList.Count; i++)
            {
                Cell cell = (Cell)InnerList[i];
                if (cell.ShiftColumnIfAffected(worksheet, start, count, shiftOwn))
                {
                    this.RemoveCell(cell);
                    i--;
                }
            }
            return Count;
        }
    }
}

namespace CellEntries
{
    /// <summary>
    /// One entry of a CellCollection: a position (row, and a column held as short) plus a RefToken
    /// naming the data it shows.
    /// </summary>
    [ComVisible(true)]
    public class Cell
    {
        private CellCollection cells;
        /// <summary>
        /// Null until SetFormula or CopyFromCell stores a token; GetFormula and GetAreas return
        /// null while it is unset.
        /// </summary>
        private RefToken reference;
        private int row;
        private short column;

        internal Cell(CellCollection cells)
        {
            this.cells = cells;
        }

        internal RefToken GetReference()
        {
            return this.reference;
        }

        /// <summary>
        /// Returns the token's formula text without a leading equals sign, or null when no
        /// reference is set.
        /// </summary>
        public string GetFormula()
        {
            if (this.reference == null)
            {
                return null;
            }
            return EnumTextMapper.TrimLeadingEquals(this.reference.GetFormula());
        }

        /// <summary>
        /// Parses the text against the owning workbook and keeps the token only if it is one column
        /// with matching column-relative flags, or one row with matching row-relative flags.
        /// Anything else throws InvalidReference and keeps the old reference. When
        /// FeatureFlags.atbg(17648) is true, nothing is parsed or stored.
        /// </summary>
        public void SetFormula(string value)
        {
            if (FeatureFlags.atbg(17648))
            {
                return;
            }
            Sheet sheet = this.cells.GetSheet().GetOwner().GetWorkbook();
            RefToken token = new RefToken(sheet);
            token.SetFormula(value);
            token.ResolveFormula();
            if (token.FirstCol == token.LastCol)
            {
                if (token.ColRelative == token.ColRelativeEnd)
                {
                    this.reference = token;
                    return;
                }
                throw new FormulaException(ErrorCode.InvalidReference, FeatureFlags.atbh(389902));
            }
            if (token.FirstRow == token.LastRow)
            {
                if (token.RowRelative == token.RowRelativeEnd)
                {
                    this.reference = token;
                    return;
                }
                throw new FormulaException(ErrorCode.InvalidReference, FeatureFlags.atbh(389992));
            }
            throw new FormulaException(ErrorCode.InvalidReference, FeatureFlags.atbh(390082));
        }

        /// <summary>
        /// Returns the values read from the referenced range by the token, or null when the cell
        /// has no reference.
        /// </summary>
        internal DataPoint[] GetAreas()
        {
            if (this.reference != null)
            {
                return this.reference.GetCellValues();
            }
            return null;
        }

        public int GetRow()
        {
            return this.row;
        }

        internal void SetRow(int value)
        {
            this.row = value;
        }

        public int GetColumn()
        {
            return this.column;
        }

        /// <summary>
        /// Width is looked up in the workbook's SheetData by this cell's column and height by its
        /// row; the options are passed through unchanged, so a null argument reaches ImageExporter
        /// as null.
        /// </summary>
        public Bitmap RenderImage(ExportOptions options)
        {
            Sheet sheet = this.cells.GetSheet().GetOwner().GetWorkbook();
            int width = sheet.SheetData().GetColumnInnerWidthPixels(this.column);
            int height = sheet.SheetData().GetColumnWidthInChars(this.row);
            return ImageExporter.RenderBitmap(options, this.cells.GetSheet(), this, width, height);
        }

        /// <summary>
        /// Unlike RenderImage and WriteImage, this replaces null options with a new default
        /// ExportOptions before exporting to the path.
        /// </summary>
        public void SaveImage(string path, ExportOptions options)
        {
            if (options == null)
            {
                options = new ExportOptions();
            }
            Sheet sheet = this.cells.GetSheet().GetOwner().GetWorkbook();
            int width = sheet.SheetData().GetColumnInnerWidthPixels(this.column);
            int height = sheet.SheetData().GetColumnWidthInChars(this.row);
            ImageExporter.SaveToFile(path, options, this.cells.GetSheet(), this, width, height);
        }

        public void WriteImage(Stream stream, ExportOptions options)
        {
            Sheet sheet = this.cells.GetSheet().GetOwner().GetWorkbook();
            int width = sheet.SheetData().GetColumnInnerWidthPixels(this.column);
            int height = sheet.SheetData().GetColumnWidthInChars(this.row);
            ImageExporter.SaveToStream(stream, options, this.cells.GetSheet(), this, width, height);
        }

        /// <summary>
        /// Narrows the int to short for storage; GetColumn widens it back to int.
        /// </summary>
        internal void SetColumn(int value)
        {
            this.column = (short)value;
        }

        /// <summary>
        /// Inclusive on all four bounds. For a region of rows 2 to 4 in column 1, a cell at (4,1)
        /// is inside and one at (5,1) is not.
        /// </summary>
        internal bool IsInRegion(Extent region)
        {
            if (this.row >= region.RowStart && this.row <= region.RowEnd && this.column >= region.ColumnStart && this.column <= region.ColumnEnd)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A negative count deletes rows start to start−count−1. For example, start 5 and count −2
        /// delete rows 5 and 6, and a cell sitting there returns true so the collection removes it.
        /// With shiftOwn, a cell at or below start moves by count. A reference to this worksheet's
        /// sheet also returns true if it lies wholly in the deleted rows. Otherwise both ends move
        /// by count once LastRow reaches start, so inserting 3 rows at 10 turns rows 12–15 into
        /// 15–18. The stored formula bytes are then rewritten through PayloadCodec.WriteRangeA.
        /// When FeatureFlags.atbg(17652) is true, the cell's own position is left alone, and oldRow
        /// and newRow stay 0.
        /// </summary>
        internal bool ShiftRowIfAffected(Spreadsheet5.Worksheet2 worksheet, int start, int count, bool shiftOwn)
        {
            int oldRow = 0;
            int newRow = 0;
            if (!FeatureFlags.atbg(17652))
            {
                if (count < 0 && this.row >= start && this.row < start - count)
                {
                    return true;
                }
                oldRow = this.row;
                if (shiftOwn && this.row >= start)
                {
                    this.row += count;
                }
                newRow = this.row;
            }
            if (this.reference.SheetRef.Equals(worksheet.Sheet().Name()))
            {
                // For a positive count, start−count is below start, so this test cannot hold for a
                // token whose FirstRow is at most LastRow; only deletions remove a cell here.
                if (this.reference.FirstRow >= start && this.reference.LastRow < start - count)
                {
                    return true;
                }
                if (this.reference.LastRow >= start)
                {
                    this.reference.FirstRow += count;
                    this.reference.LastRow += count;
                }
                if (this.reference.FormulaBytes != null)
                {
                    PayloadCodec.WriteRangeA(worksheet.Sheet(), shiftOwn, start, count, oldRow, newRow, -1, -1, this.reference.FormulaBytes);
                }
            }
            return false;
        }

        /// <summary>
        /// Column form of ShiftRowIfAffected. The cell's column moves by a short-cast count, the
        /// reference's column ends move by count, and the formula bytes are rewritten through
        /// PayloadCodec.WriteRangeB.
        /// </summary>
        internal bool ShiftColumnIfAffected(Spreadsheet5.Worksheet2 worksheet, int start, int count, bool shiftOwn)
        {
            int oldColumn = 0;
            int newColumn = 0;
            if (!FeatureFlags.atbg(17656))
            {
                if (count < 0 && this.column >= start && this.column < start - count)
                {
                    return true;
                }
                oldColumn = this.column;
                if (shiftOwn && this.column >= start)
                {
                    this.column += (short)count;
                }
                newColumn = this.column;
            }
            if (this.reference.SheetRef.Equals(worksheet.Sheet().Name()))
            {
                if (this.reference.FirstCol >= start && this.reference.LastCol < start - count)
                {
                    return true;
                }
                if (this.reference.LastCol >= start)
                {
                    this.reference.FirstCol += count;
                    this.reference.LastCol += count;
                }
                if (this.reference.FormulaBytes != null)
                {
                    PayloadCodec.WriteRangeB(worksheet.Sheet(), shiftOwn, start, count, oldColumn, newColumn, -1, -1, this.reference.FormulaBytes);
                }
            }
            return false;
        }

        /// <summary>
        /// Copies the position, and copies the reference only if the source has one. When the state
        /// is not shared, the source's formula text is parsed again, and SetFormula replaces the
        /// freshly made token with its own. When shared, the source bytes are converted from the
        /// source model to this cell's model by CellFormulaService.ConvertValue.
        /// </summary>
        internal void CopyFromCell(Cell source, DisplayState state)
        {
            this.column = source.column;
            this.row = source.row;
            if (source.reference != null)
            {
                this.reference = new RefToken(this.cells.GetWorkbook());
                if (!state.shared)
                {
                    this.SetFormula(source.GetFormula());
                    return;
                }
                this.reference.FormulaBytes = CellFormulaService.ConvertValue(source.cells.GetModel(), this.cells.GetModel(), source.reference.FormulaBytes, -1, 0, 0);
            }
        }
    }
}

namespace Workbooks
{
    /// <summary>A typed collection of <see cref="Worksheet2"/>.</summary>
    [ComVisible(true)]
    [DefaultMember("Item")]
    public class WorksheetCollection : CollectionBase
    {
        /// <summary>
        /// The workbook this collection belongs to; sheets and their cells reach it through
        /// GetWorkbook.
        /// </summary>
        private Sheet workbook;

        internal WorksheetCollection(Sheet workbook)
        {
            this.workbook = workbook;
        }

        internal Sheet GetWorkbook()
        {
            return this.workbook;
        }

        public Worksheet2 GetSheet(int index)
        {
            return (Worksheet2)InnerList[index];
        }

        /// <summary>
        /// Clears the target region in every existing sheet before the new sheet is built, so the
        /// new cells are the only ones left there. Sheets emptied by that clearing are removed, and
        /// this still happens if the new sheet's constructor then throws. Returns the new sheet's
        /// index.
        /// </summary>
        public int AddSheet(FillMode2 kind, string formula, bool byColumn, Extent region)
        {
            this.ClearRegion(region);
            Worksheet2 sheet = new Worksheet2(this, kind, formula, byColumn, region);
            InnerList.Add(sheet);
            return Count - 1;
        }

        /// <summary>
        /// Appends without clearing any region and returns the new index, which is the last
        /// position.
        /// </summary>
        internal int AddExistingSheet(Worksheet2 sheet)
        {
            InnerList.Add(sheet);
            return Count - 1;
        }

        // The readers, writers and sheet code reach this collection under these names as well.
        internal void ajve(Worksheet2 sheet) { AddExistingSheet(sheet); }
        internal void Refresh() { RemoveEmptySheets(); }
        internal void ShiftRows(Spreadsheet5.Worksheet2 worksheet, int start, int count, bool shiftOwn) { ShiftRowsOut(worksheet, start, count, shiftOwn); }
        internal void ShiftColumns(Spreadsheet5.Worksheet2 worksheet, int start, int count, bool shiftOwn) { ShiftColumnsOut(worksheet, start, count, shiftOwn); }

        /// <summary>
        /// Sheets with no cells are gathered first and removed in a second loop, because removing
        /// while the foreach is still enumerating the collection would make its enumerator throw.
        /// </summary>
        internal void RemoveEmptySheets()
        {
            if (FeatureFlags.atbg(17660))
            {
                return;
            }
            ArrayList emptySheets = new ArrayList();
            foreach (Worksheet2 sheet in this)
            {
                CellCollection cells = sheet.GetCells();
                if (cells.Count == 0)
                {
                    emptySheets.Add(sheet);
                }
            }
            foreach (object sheet in emptySheets)
            {
                InnerList.Remove(sheet);
            }
        }

        /// <summary>
        /// For every sheet, removes the cells lying inside the region, collecting them first for
        /// the same enumeration reason as above. Any sheet that ends with no cells is then dropped,
        /// including one that was already empty. Example: a sheet whose only two cells sit inside
        /// the region loses both and is removed.
        /// </summary>
        public void ClearRegion(Extent region)
        {
            if (FeatureFlags.atbg(17664))
            {
                return;
            }
            ArrayList emptySheets = new ArrayList();
            foreach (Worksheet2 sheet in this)
            {
                CellCollection cells = sheet.GetCells();
                ArrayList covered = new ArrayList();
                foreach (Cell cell in cells)
                {
                    if (cell.IsInRegion(region))
                    {
                        covered.Add(cell);
                    }
                }
                foreach (object cell in covered)
                {
                    cells.RemoveCell(cell);
                }
                if (cells.Count == 0)
                {
                    emptySheets.Add(sheet);
                }
            }
            foreach (object sheet in emptySheets)
            {
                InnerList.Remove(sheet);
            }
        }

        /// <summary>
        /// Acts only when FeatureFlags.atbg(17668) is true. It removes every sheet that has at
        /// least one cell in the region, without editing the sheets that remain. The break lists
        /// each sheet once, however many of its cells match.
        /// </summary>
        public void RemoveSheetsHolding(Extent region)
        {
            if (FeatureFlags.atbg(17668))
            {
                ArrayList holding = new ArrayList();
                foreach (Worksheet2 sheet in this)
                {
                    CellCollection cells = sheet.GetCells();
                    foreach (Cell cell in cells)
                    {
                        if (cell.IsInRegion(region))
                        {
                            holding.Add(sheet);
                            break;
                        }
                    }
                }
                foreach (object sheet in holding)
                {
                    InnerList.Remove(sheet);
                }
            }
        }

        /// <summary>
        /// Acts only when FeatureFlags.atbg(17672) is true. It rewrites, in place, the formula
        /// bytes of each sheet's selection and of every cell reference through Transcoder.Encode;
        /// tokens without bytes are skipped.
        /// </summary>
        internal void RebaseFormulas()
        {
            if (FeatureFlags.atbg(17672))
            {
                for (int i = 0; i < Count; i++)
                {
                    Worksheet2 sheet = this.GetSheet(i);
                    if (sheet.GetSelectedRange() != null)
                    {
                        RefToken selection = sheet.GetSelectedRange();
                        if (selection.FormulaBytes != null)
                        {
                            selection.FormulaBytes = Transcoder.Encode(selection.FormulaBytes, -1, 0, 0, false);
                        }
                    }
                    foreach (Cell cell in sheet.GetCells())
                    {
                        RefToken reference = cell.GetReference();
                        if (reference != null && reference.FormulaBytes != null)
                        {
                            reference.FormulaBytes = Transcoder.Encode(reference.FormulaBytes, -1, 0, 0, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns at once when FeatureFlags.atbg(17676) is true. Otherwise it walks the same
        /// selections and cell references as RebaseFormulas, but passes their bytes through
        /// BlockTranscoder.Decode.
        /// </summary>
        internal void RebaseFormulasAbsolute()
        {
            if (FeatureFlags.atbg(17676))
            {
                return;
            }
            for (int i = 0; i < Count; i++)
            {
                Worksheet2 sheet = this.GetSheet(i);
                if (sheet.GetSelectedRange() != null)
                {
                    RefToken selection = sheet.GetSelectedRange();
                    if (selection.FormulaBytes != null)
                    {
                        selection.FormulaBytes = BlockTranscoder.Decode(selection.FormulaBytes, -1);
                    }
                }
                foreach (Cell cell in sheet.GetCells())
                {
                    RefToken reference = cell.GetReference();
                    if (reference != null && reference.FormulaBytes != null)
                    {
                        reference.FormulaBytes = BlockTranscoder.Decode(reference.FormulaBytes, -1);
                    }
                }
            }
        }

        /// <summary>
        /// Shifts each sheet. A sheet whose shift leaves zero cells is removed, and the index steps
        /// back so the sheet that moved into its slot is still visited.
        /// </summary>
        internal void ShiftRowsOut(Spreadsheet5.Worksheet2 worksheet, int start, int count, bool shiftOwn)
        {
            for (int i = 0; i < InnerList.Count; i++)
            {
                if (this.GetSheet(i).ShiftRows(worksheet, start, count, shiftOwn) == 0)
                {
                    InnerList.Remove(this.GetSheet(i));
                    i--;
                }
            }
        }

        /// <summary>
        /// Column form of ShiftRowsOut, with the same removal of emptied sheets and the same index
        /// step back.
        /// </summary>
        internal void ShiftColumnsOut(Spreadsheet5.Worksheet2 worksheet, int start, int count, bool shiftOwn)
        {
            for (int i = 0; i < InnerList.Count; i++)
            {
                if (this.GetSheet(i).ShiftColumns(worksheet, start, count, shiftOwn) == 0)
                {
                    InnerList.Remove(this.GetSheet(i));
                    i--;
                }
            }
        }

        /// <summary>
        /// Appends a copy of each source sheet after any sheets already here. Each copy is created
        /// with this collection as owner, so CopyStyle builds its styles in this collection's
        /// workbook.
        /// </summary>
        internal void CopyFromSheets(WorksheetCollection source, DisplayState state)
        {
            for (int i = 0; i < source.Count; i++)
            {
                Worksheet2 sourceSheet = source.GetSheet(i);
                Worksheet2 sheet = new Worksheet2(this);
                this.AddExistingSheet(sheet);
                sheet.CopyFrom(sourceSheet, state);
            }
        }
    }
}

namespace Config
{
    /// <summary>
    /// Two static, non-readonly fields; a change made at run time is seen by every reader in the
    /// process.
    /// </summary>
    internal class SheetDefaults
    {
        internal static int baseIndex = 0;
        internal static int defaultLimit = 49;
    }
}

namespace Imaging2
{
    /// <summary>
    /// Describes an image by abstract size, bit depth, format and indexed/alpha flags; the base
    /// only stores the raw arrays. The getters return those same arrays, so a caller's changes
    /// alter the image's buffers.
    /// </summary>
    internal abstract class ImageBase
    {
        /// <summary>
        /// Raw pixel bytes; set by subclasses such as BitmapImage.
        /// </summary>
        protected byte[] pixelData;

        /// <summary>
        /// Left null by BitmapImage, which sets only pixelData; the same holds for palette.
        /// </summary>
        protected byte[] maskData;

        /// <summary>A palette of colors.</summary>
        protected Color[] palette;

        internal abstract Image Image
        {
            get;
        }

        internal abstract int Width
        {
            get;
        }

        internal abstract int Height
        {
            get;
        }

        internal abstract int GetBitsPerPixel();

        internal abstract FileFormat GetFormat();

        internal abstract bool IsIndexed();

        internal abstract bool HasAlpha();

        internal byte[] GetPixelData()
        {
            return this.pixelData;
        }

        internal byte[] GetMaskData()
        {
            return this.maskData;
        }

        internal Color[] GetPalette()
        {
            return this.palette;
        }
    }
}

namespace Pictures
{
    /// <summary>
    /// Wraps a caller-supplied byte array and size without a GDI+ Image. It always reports 8 bits
    /// per pixel, the binary format, no palette indexing and no alpha. Width and Height come from
    /// the given size, not from the data length.
    /// </summary>
    internal class BitmapImage : ImageBase
    {
        private Size size;

        public BitmapImage(byte[] data, Size size)
        {
            this.size = size;
            this.pixelData = data;
        }

        /// <summary>Always <c>null</c>; the data is not held as a GDI+ image.</summary>
        internal override Image Image
        {
            get
            {
                return null;
            }
        }

        internal override int Width
        {
            get
            {
                return this.size.Width;
            }
        }

        internal override int Height
        {
            get
            {
                return this.size.Height;
            }
        }

        /// <summary>
        /// A fixed value; it is not derived from the buffer length or from the size.
        /// </summary>
        internal override int GetBitsPerPixel()
        {
            return 8;
        }

        internal override FileFormat GetFormat()
        {
            return FileFormat.GetBinary();
        }

        internal override bool IsIndexed()
        {
            return false;
        }

        internal override bool HasAlpha()
        {
            return false;
        }
    }
}

namespace Formats
{
    /// <summary>
    /// A pair of names for a format. The four instances are made once by the static constructor and
    /// handed out by the getters, so each getter returns the same object on every call. The
    /// protected constructor limits creation to this class and its subclasses.
    /// </summary>
    internal class FileFormat
    {
        private string primaryName;
        private string secondaryName;
        private static readonly FileFormat standard;
        private static readonly FileFormat binary;
        private static readonly FileFormat legacy;
        private static readonly FileFormat unspecified;

        protected FileFormat(string primaryName, string secondaryName)
        {
            this.primaryName = primaryName;
            this.secondaryName = secondaryName;
        }

        /// <summary>
        /// Runs once before the first use of the type; the unspecified format's secondary name is
        /// an empty string.
        /// </summary>
        static FileFormat()
        {
            standard = new FileFormat(FeatureFlags.atbh(390172), FeatureFlags.atbh(390196));
            binary = new FileFormat(FeatureFlags.atbh(390202), FeatureFlags.atbh(390224));
            legacy = new FileFormat(FeatureFlags.atbh(390270), FeatureFlags.atbh(390288));
            unspecified = new FileFormat(FeatureFlags.atbh(390294), string.Empty);
        }

        internal static FileFormat GetStandard()
        {
            return standard;
        }

        internal static FileFormat GetBinary()
        {
            return binary;
        }

        internal static FileFormat GetLegacy()
        {
            return legacy;
        }

        internal static FileFormat GetUnspecified()
        {
            return unspecified;
        }

        internal string GetPrimaryName()
        {
            return this.primaryName;
        }

        internal string GetSecondaryName()
        {
            return this.secondaryName;
        }
    }
}
