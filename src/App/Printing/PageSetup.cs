/*
 * Holds one sheet's print settings and converts them to and from their stored forms. Margins are
 * kept in inches and have centimetre accessors. Scale, fit-to-pages counts, paper size, colour
 * mode, copies and resolution are linked through the usesStoredScale flag: the public scale,
 * fit-to-pages, paper and colour setters switch it on, and switching it on from off resets the
 * paper code, copies and resolution. LoadFromBytes and SerializeToBytes read and write a 34-byte
 * block of these values, and LoadHeaderSections and LoadFooterSections split stored header and
 * footer text into left, centre and right sections through SplitHeaderFooterSections. Header and
 * footer pictures live in a drawing list that is created on first use and are found by a name
 * built from a section letter and a header/footer digit.
 */
namespace App.Printing;

using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using App.Formatting2;
using global::Spreadsheet3;
using Geometry3;
using global::Imaging;
using HeaderFooter;
using SheetRanges;
using cja;
using cpu;
using gl;
using ki;
using qg;
using cfo;
using rv;
using azs;
using yg;
using bwf;
using afi;
using agc;

/// <summary>
/// Bound to one Sheet at construction. The sheet supplies the workbook and default font for
/// ParseHeaderFooterPictures, the drawing group for the picture list, and its kind, which
/// LoadFromBytes checks before forcing the colour mode.
/// </summary>
[ComVisible(true)]
public class PageSetup
{
    /// <summary>
    /// Title rows as a range string, or null when there are none; AdjustRowReferences rewrites it
    /// and sets it to null once every extent in it has been removed.
    /// </summary>
    private string printTitleRows;

    /// <summary>
    /// Title columns as a range string, or null when there are none; AdjustColumnReferences
    /// rewrites it the same way.
    /// </summary>
    private string printTitleColumns;

    /// <summary>
    /// Set by both title setters and by a shift that leaves at least one title extent; cleared only
    /// through SetTitlesDirty, SetIsDirty or SetPrintTitlesChanged.
    /// </summary>
    private bool isDirty;

    private bool isInitialized;

    /// <summary>
    /// Shared by every *SectionText getter and built lazily by GetSectionCodeRegex.
    /// </summary>
    private static Regex sectionCodeRegex;

    private Sheet sheet;

    private bool printGridlines;

    private bool printBlackAndWhite;

    private bool printRowColHeadings;

    private bool printDraft;

    private double footerMarginInches;

    private double headerMarginInches;

    /// <summary>
    /// Opaque bytes kept for other code. GetPreservedData returns this array itself, while CopyFrom
    /// gives the copy its own array.
    /// </summary>
    private byte[] preservedData;

    /// <summary>
    /// Each margin field holds inches; the Cm accessors multiply or divide by 2.54 on every call,
    /// so no centimetre value is stored.
    /// </summary>
    private double leftMarginInches;

    private double rightMarginInches;

    private double topMarginInches;

    private double bottomMarginInches;

    /// <summary>
    /// Written at offset 4 of the byte block as an unsigned 16-bit value and read back as a signed
    /// one, so -1 is written as 0xFFFF and comes back as -1.
    /// </summary>
    private int firstPageNumber;

    /// <summary>
    /// The public fit setters accept 0..65535, which matches the unsigned 16-bit slots at offsets 6
    /// and 8; the Raw setters skip that range check.
    /// </summary>
    private int fitToPagesTall;

    private int fitToPagesWide;

    /// <summary>
    /// SetScale sets this flag and the fit setters clear it, so it shows which of scale or the fit
    /// counts was last set through those setters.
    /// </summary>
    private bool usesScale;

    private AccessLevel orientation;

    private ColorMode colorMode;

    /// <summary>
    /// Mirrors bit 6 of byte 10. While it is set, LoadFromBytes forces colorMode to Portrait;
    /// SetColorMode and ResetColorMode clear it.
    /// </summary>
    private bool isColorModeUnset;

    /// <summary>
    /// Written as two bits: bit 5 of byte 10 means comments are printed, and bit 1 of byte 11
    /// selects AtEnd over InPlace.
    /// </summary>
    private FontStyleKind printComments;

    /// <summary>
    /// Encoded in bits 2 and 3 of byte 11 as the values 0 to 3.
    /// </summary>
    private LineStyle pageOrder;

    private bool centerHorizontally;

    private bool centerVertically;

    /// <summary>
    /// SetScale and LoadFromBytes accept only 10..400; SetScaleRaw and CopyFrom store any value.
    /// </summary>
    private int scale;

    /// <summary>
    /// Raw stored code. GetPaperSize maps codes outside 1..118 to A4, and GetPaperSizeCode returns
    /// the code unchanged.
    /// </summary>
    private int paperSizeCode;

    /// <summary>
    /// Cleared by SetFirstPageNumber. Together with firstPageNumber it decides bit 7 of byte 10 in
    /// SerializeToBytes.
    /// </summary>
    private bool useFirstPageNumber;

    /// <summary>
    /// Stored inverted as bit 2 of byte 10. The transition from false to true in SetUsesStoredScale
    /// is what triggers the reset of paper, copies and resolution.
    /// </summary>
    private bool usesStoredScale;

    /// <summary>
    /// LoadFromBytes sets it from !usesStoredScale when it reads a positive resolution;
    /// SetHorizontalDpi clears it.
    /// </summary>
    internal bool ResolutionIsOverridden;

    /// <summary>
    /// Both resolutions are written as unsigned 16-bit values at offsets 12 and 14; LoadFromBytes
    /// keeps the current value when the stored one is zero or negative.
    /// </summary>
    private int horizontalDpi;

    private int verticalDpi;

    /// <summary>
    /// Written as an unsigned 16-bit value at offset 32, so a count above 65535 wraps when
    /// serialized: for example, 70000 becomes 4464.
    /// </summary>
    private int copies;

    /// <summary>
    /// Three entries indexed 0 = left, 1 = centre, 2 = right. SetHeaderSection makes each non-empty
    /// entry start with its code ("&amp;L", "&amp;C" or "&amp;R"), and SplitHeaderFooterSections
    /// stores each segment from its code onward.
    /// </summary>
    internal string[] HeaderSections;

    internal string[] FooterSections;

    /// <summary>
    /// The first-page and even-page arrays start null and are allocated by their setters, so the
    /// getters return null until one of those setters has run.
    /// </summary>
    internal string[] FirstPageHeaderSections;

    internal string[] FirstPageFooterSections;

    internal string[] EvenPageHeaderSections;

    internal string[] EvenPageFooterSections;

    /// <summary>
    /// GetFlagBit1 to GetFlagBit4 read and write the low four bits of this byte; SetFlagBits
    /// replaces the whole byte.
    /// </summary>
    private byte flagBits;

    /// <summary>
    /// Print area as a range string. SetPrintArea and a shift that leaves any extent set
    /// printAreaModified; a shift that removes every extent nulls both this field and that flag.
    /// </summary>
    private string printArea;

    private bool printAreaModified;

    /// <summary>
    /// Created on first use by GetDrawingObjects. FindPictureIndexByName reads the field directly,
    /// so a lookup never creates an empty list.
    /// </summary>
    private ItemList drawingObjects;

    [SpecialName]
    internal bool GetIsInitialized()
    {
        return this.isInitialized;
    }

    [SpecialName]
    internal void SetIsInitialized(bool value)
    {
        this.isInitialized = value;
    }

    /// <summary>
    /// The page setup of a new sheet: portrait, 100 % scale, one copy, pages numbered from 1,
    /// margins of 0.75 inch left and right, 1 inch top and bottom and 0.5 inch for the header
    /// and footer.
    /// </summary>
    internal PageSetup(Sheet sheet)
    {
        this.sheet = sheet;
        this.leftMarginInches = 0.75;
        this.rightMarginInches = 0.75;
        this.topMarginInches = 1.0;
        this.bottomMarginInches = 1.0;
        this.headerMarginInches = 0.5;
        this.footerMarginInches = 0.5;
        // usesScale starts true and usesStoredScale starts true, so the first call to SetScale,
        // SetPaperSize or SetColorMode does not trigger the reset inside SetUsesStoredScale.
        this.scale = 100;
        this.usesScale = true;
        this.usesStoredScale = true;
        this.firstPageNumber = 1;
        this.fitToPagesTall = 1;
        this.fitToPagesWide = 1;
        this.copies = 1;
        // Portrait is the colorMode value that SerializeToBytes writes as bit 1 of byte 10;
        // ResetColorMode switches it to Landscape instead.
        this.colorMode = ColorMode.Portrait;
    }

    /// <summary>Sets whether the print titles were changed since they were read.</summary>
    internal void SetTitlesDirty(bool value)
    {
        this.isDirty = value;
    }

    /// <summary>Sets whether the print area was changed since it was read.</summary>
    internal void SetAreaDirty(bool value)
    {
        this.printAreaModified = value;
    }

    // The readers, writers and painters reach the settings under these names as well.
    internal string TitleRows() { return this.GetPrintTitleRows(); }
    internal void SetTitleRows(string value) { this.SetPrintTitleRows(value); }
    internal string TitleColumns() { return this.GetPrintTitleColumns(); }
    internal void SetTitleColumns(string value) { this.SetPrintTitleColumns(value); }
    internal bool PrintTitlesChanged() { return this.GetIsDirty(); }
    internal void SetPrintTitlesChanged(bool value) { this.SetIsDirty(value); }
    internal string PrintArea() { return this.GetPrintArea(); }
    internal bool PrintAreaChanged() { return this.GetPrintAreaModified(); }
    internal void SetPrintAreaChanged(bool value) { this.SetPrintAreaModified(value); }
    internal bool IsInitialized() { return this.GetIsInitialized(); }
    internal void SetInitialized(bool value) { this.SetIsInitialized(value); }
    internal bool PrintsGridlines() { return this.GetPrintGridlines(); }
    internal void SetBlackAndWhite(bool value) { this.SetPrintBlackAndWhite(value); }
    internal void SetDraft(bool value) { this.SetPrintDraft(value); }
    internal void SetPrintHeadings(bool value) { this.SetPrintRowColHeadings(value); }
    internal void SetAccessLevel(AccessLevel value) { this.SetOrientation(value); }
    internal void SetCommentsMode(FontStyleKind value) { this.SetPrintComments(value); }
    internal void SetHorizontalResolution(int value) { this.SetHorizontalDpi(value); }
    internal void SetVerticalResolution(int value) { this.SetVerticalDpiRaw(value); }
    /// <summary>
    /// The shift entry points go through the Adjust methods, which rewrite both the print titles
    /// and the print area.
    /// </summary>
    internal void ShiftRows(int position, int count) { this.AdjustRowReferences(position, count); }
    internal void ShiftColumns(int position, int count) { this.AdjustColumnReferences(position, count); }

    // Margins in inches, as the chart sheet records hold them.

    // Margins in centimetres, as the XML readers convert them.
    internal void SetLeftMargin(double value) { this.SetLeftMarginCm(value); }
    /// <summary>
    /// These setters take centimetres and divide by 2.54, so for example SetLeftMargin(1.905)
    /// stores 0.75 inch.
    /// </summary>
    internal void SetRightMargin(double value) { this.SetRightMarginCm(value); }
    internal void SetTopMargin(double value) { this.SetTopMarginCm(value); }
    internal void SetBottomMargin(double value) { this.SetBottomMarginCm(value); }
    internal void SetHeaderMargin(double value) { this.SetHeaderMarginCm(value); }
    internal void SetFooterMargin(double value) { this.SetFooterMarginCm(value); }

    /// <summary>Whether the sheet shows its grid lines on screen (a sheet setting).</summary>
    internal void SetDisplayGridlines(bool value)
    {
        // Writes to the sheet rather than to printGridlines, so it has no effect on the byte
        // block.
        this.sheet.SetShowGridlines(value);
    }

    /// <summary>How cell errors are printed: as displayed, blank, as dashes or as #N/A.</summary>
    private LineStyle printErrors = LineStyle.Displayed;

    internal void SetErrorsMode(LineStyle value)
    {
        this.printErrors = value;
    }

    [SpecialName]
    private static Regex GetSectionCodeRegex()
    {
        // Built once on first use and then reused, so every section text getter shares one
        // compiled pattern.
        if (PageSetup.sectionCodeRegex == null)
        {
            PageSetup.sectionCodeRegex = new Regex("[\\\\][\\\\]||[\\\\]");
        }
        return PageSetup.sectionCodeRegex;
    }

    /// <summary>
    /// Copies the print settings from source into this object. Both header/footer arrays and
    /// picture elements are given fresh instances bound to this object. First-page and even-page
    /// sections, copies, usesStoredScale, isInitialized and printErrors are not assigned here, so
    /// they keep this object's values.
    /// </summary>
    internal void CopyFrom(PageSetup source, Display2.DisplayState displayState)
    {
        this.printTitleRows = source.printTitleRows;
        this.printTitleColumns = source.printTitleColumns;
        this.isDirty = source.isDirty;
        this.printGridlines = source.printGridlines;
        this.bottomMarginInches = source.bottomMarginInches;
        this.printBlackAndWhite = source.printBlackAndWhite;
        this.printRowColHeadings = source.printRowColHeadings;
        this.printDraft = source.printDraft;
        this.firstPageNumber = source.firstPageNumber;
        this.fitToPagesTall = source.fitToPagesTall;
        this.fitToPagesWide = source.fitToPagesWide;
        this.usesScale = source.usesScale;
        this.headerMarginInches = source.headerMarginInches;
        this.footerMarginInches = source.footerMarginInches;
        this.useFirstPageNumber = source.useFirstPageNumber;
        this.leftMarginInches = source.leftMarginInches;
        this.orientation = source.orientation;
        this.colorMode = source.colorMode;
        this.isColorModeUnset = source.isColorModeUnset;
        this.paperSizeCode = source.paperSizeCode;
        // Only a non-empty source array is deep-copied; with a null or empty source, this object
        // keeps its own preserved bytes.
        if (source.preservedData != null && source.preservedData.Length != 0)
        {
            this.preservedData = new byte[source.preservedData.Length];
            Array.Copy(source.preservedData, this.preservedData, source.preservedData.Length);
        }
        this.printComments = source.printComments;
        this.pageOrder = source.pageOrder;
        this.centerVertically = source.centerVertically;
        this.centerHorizontally = source.centerHorizontally;
        this.rightMarginInches = source.rightMarginInches;
        this.topMarginInches = source.topMarginInches;
        this.scale = source.scale;
        this.flagBits = source.flagBits;
        // The first three source entries are copied into a new array, so later section edits on
        // either object do not affect the other.
        if (source.HeaderSections != null)
        {
            this.HeaderSections = new string[3];
            for (Int32 i = 0; i < 3; i++)
            {
                this.HeaderSections[i] = source.HeaderSections[i];
            }
        }
        if (source.FooterSections != null)
        {
            this.FooterSections = new string[3];
            for (Int32 i = 0; i < 3; i++)
            {
                this.FooterSections[i] = source.FooterSections[i];
            }
        }
        this.printAreaModified = source.printAreaModified;
        this.printArea = source.printArea;
        // Clearing the field first makes GetDrawingObjects build a new list bound to this sheet,
        // rather than adding copies to a list that existed before.
        this.drawingObjects = null;
        if (source.drawingObjects != null && source.drawingObjects.Count != 0)
        {
            foreach (DrawingObject drawingObject in source.drawingObjects)
            {
                // Every source drawing object is cast to PictureElement, so any other element type
                // would throw InvalidCastException here.
                PictureElement sourcePicture = (PictureElement)drawingObject;
                PictureElement picture = new PictureElement(this.GetDrawingObjects());
                picture.CopyFrom(sourcePicture, displayState);
                this.GetDrawingObjects().Add(picture);
            }
        }
        // The resolutions are copied field by field, without going through SetHorizontalDpi, so
        // ResolutionIsOverridden keeps the source's value.
        this.horizontalDpi = source.horizontalDpi;
        this.verticalDpi = source.verticalDpi;
        this.ResolutionIsOverridden = source.ResolutionIsOverridden;
    }

    /// <summary>
    /// Shifts the extents of the title rows and the print area by count at position. Extents that
    /// the shift reports as removed are dropped, and the remaining ones are formatted back into
    /// range strings.
    /// </summary>
    internal void AdjustRowReferences(Int32 position, Int32 count)
    {
        if (this.printTitleRows != null)
        {
            ArrayList arrayList = RangeOperations.ParseColumnRanges(this.printTitleRows);
            for (Int32 i = 0; i < arrayList.Count; i++)
            {
                Extent extent = (Extent)arrayList[i];
                // ShiftColumns writes through this ref flag to report that the extent no longer
                // exists after the shift.
                Boolean removed = false;
                extent = RangeOperations.ShiftColumns(extent, position, count, ref removed);
                if (removed)
                {
                    // The post-decrement makes the loop visit the same index again. For example,
                    // in [A, B, C], removing B at i = 1 sets i to 0, and the loop's increment then
                    // lands on C at index 1.
                    arrayList.RemoveAt(i--);
                }
                else
                {
                    arrayList[i] = extent;
                }
            }
            // When every title extent is removed, the string becomes null and isDirty is left as
            // it was.
            if (arrayList.Count == 0)
            {
                this.printTitleRows = null;
            }
            else
            {
                // Only the non-empty outcome marks the titles dirty.
                this.printTitleRows = RangeOperations.FormatColumnRanges(arrayList, true);
                this.isDirty = true;
            }
        }
        if (this.printArea != null)
        {
            ArrayList arrayList2 = RangeOperations.ParseRanges(this.printArea);
            for (Int32 j = 0; j < arrayList2.Count; j++)
            {
                Extent extent2 = (Extent)arrayList2[j];
                // Print-area extents with a column start or end of -1 are kept unchanged and never
                // removed.
                if (extent2.ColumnStart != -1 && extent2.ColumnEnd != -1)
                {
                    Boolean removed2 = false;
                    extent2 = RangeOperations.ShiftColumns(extent2, position, count, ref removed2);
                    if (removed2)
                    {
                        arrayList2.RemoveAt(j--);
                    }
                    else
                    {
                        arrayList2[j] = extent2;
                    }
                }
            }
            // An emptied print area also clears printAreaModified, while a non-empty result sets
            // it.
            if (arrayList2.Count == 0)
            {
                this.printArea = null;
                this.printAreaModified = false;
            }
            else
            {
                this.printArea = RangeOperations.FormatRanges(arrayList2, true);
                this.printAreaModified = true;
            }
        }
    }

    /// <summary>
    /// Does the same as AdjustRowReferences but for the title columns and the print area. Here the
    /// only guard is RowStart != -1, so extents with a RowStart of -1 are kept unchanged.
    /// </summary>
    internal void AdjustColumnReferences(Int32 position, Int32 count)
    {
        if (this.printTitleColumns != null)
        {
            ArrayList arrayList = RangeOperations.ParseRowRanges(this.printTitleColumns);
            for (Int32 i = 0; i < arrayList.Count; i++)
            {
                Extent extent = (Extent)arrayList[i];
                // Title extents whose RowStart is -1 keep their place in the list and still count
                // toward the non-empty result below.
                if (extent.RowStart != -1)
                {
                    Boolean removed = false;
                    extent = RangeOperations.ShiftRows(extent, position, count, ref removed);
                    if (removed)
                    {
                        arrayList.RemoveAt(i--);
                    }
                    else
                    {
                        arrayList[i] = extent;
                    }
                }
            }
            // Emptied titles become null without touching isDirty; a non-empty result is
            // reformatted and marks the titles dirty.
            if (arrayList.Count == 0)
            {
                this.printTitleColumns = null;
            }
            else
            {
                this.printTitleColumns = RangeOperations.FormatRowRanges(arrayList, true);
                this.isDirty = true;
            }
        }
        if (this.printArea != null)
        {
            ArrayList arrayList2 = RangeOperations.ParseRanges(this.printArea);
            for (Int32 j = 0; j < arrayList2.Count; j++)
            {
                Extent extent2 = (Extent)arrayList2[j];
                // The print area is shifted with the same rule, and the same null-and-clear
                // handling applies to an empty result.
                if (extent2.RowStart != -1)
                {
                    Boolean removed2 = false;
                    extent2 = RangeOperations.ShiftRows(extent2, position, count, ref removed2);
                    if (removed2)
                    {
                        arrayList2.RemoveAt(j--);
                    }
                    else
                    {
                        arrayList2[j] = extent2;
                    }
                }
            }
            if (arrayList2.Count == 0)
            {
                this.printArea = null;
                this.printAreaModified = false;
            }
            else
            {
                this.printArea = RangeOperations.FormatRanges(arrayList2, true);
                this.printAreaModified = true;
            }
        }
    }

    [SpecialName]
    public string GetPrintTitleRows()
    {
        return this.printTitleRows;
    }

    [SpecialName]
    public void SetPrintTitleRows(string value)
    {
        // Any assignment, including null, marks the titles changed.
        this.printTitleRows = value;
        this.isDirty = true;
    }

    [SpecialName]
    public string GetPrintTitleColumns()
    {
        return this.printTitleColumns;
    }

    [SpecialName]
    public void SetPrintTitleColumns(string value)
    {
        this.printTitleColumns = value;
        this.isDirty = true;
    }

    [SpecialName]
    internal bool GetIsDirty()
    {
        return this.isDirty;
    }

    [SpecialName]
    internal void SetIsDirty(bool value)
    {
        this.isDirty = value;
    }

    [SpecialName]
    public bool GetPrintGridlines()
    {
        return this.printGridlines;
    }

    [SpecialName]
    public void SetPrintGridlines(bool value)
    {
        this.printGridlines = value;
    }

    [SpecialName]
    public bool GetPrintBlackAndWhite()
    {
        return this.printBlackAndWhite;
    }

    [SpecialName]
    public void SetPrintBlackAndWhite(bool value)
    {
        this.printBlackAndWhite = value;
    }

    [SpecialName]
    public bool GetPrintRowColHeadings()
    {
        return this.printRowColHeadings;
    }

    [SpecialName]
    public void SetPrintRowColHeadings(bool value)
    {
        this.printRowColHeadings = value;
    }

    /// <summary>
    /// Reads and writes the same printDraft field as GetPrintDraft and SetPrintDraft.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    [Obsolete("Use PageSetup.PrintDraft property instead.")]
    public bool PrintDraft
    {
        [SpecialName]
        get
        {
            return this.printDraft;
        }
        [SpecialName]
        set
        {
            this.printDraft = value;
        }
    }

    [SpecialName]
    public bool GetPrintDraft()
    {
        return this.printDraft;
    }

    [SpecialName]
    public void SetPrintDraft(bool value)
    {
        this.printDraft = value;
    }

    [SpecialName]
    public Double GetFooterMarginCm()
    {
        // For example, the default 0.5 inch footer margin is returned as 1.27 cm.
        return this.footerMarginInches * 2.54;
    }

    [SpecialName]
    public void SetFooterMarginCm(Double value)
    {
        // The value is stored as inches, so for example 2.54 cm becomes 1.0 inch.
        this.footerMarginInches = value / 2.54;
    }

    [SpecialName]
    public Double GetFooterMarginInches()
    {
        return this.footerMarginInches;
    }

    [SpecialName]
    public void SetFooterMarginInches(Double value)
    {
        this.footerMarginInches = value;
    }

    [SpecialName]
    public Double GetHeaderMarginCm()
    {
        return this.headerMarginInches * 2.54;
    }

    [SpecialName]
    public void SetHeaderMarginCm(Double value)
    {
        this.headerMarginInches = value / 2.54;
    }

    [SpecialName]
    public Double GetHeaderMarginInches()
    {
        return this.headerMarginInches;
    }

    [SpecialName]
    public void SetHeaderMarginInches(Double value)
    {
        this.headerMarginInches = value;
    }

    [SpecialName]
    internal byte[] GetPreservedData()
    {
        return this.preservedData;
    }

    [SpecialName]
    internal void SetPreservedData(byte[] value)
    {
        this.preservedData = value;
    }

    [SpecialName]
    public Double GetLeftMarginCm()
    {
        return this.leftMarginInches * 2.54;
    }

    [SpecialName]
    public void SetLeftMarginCm(Double value)
    {
        this.leftMarginInches = value / 2.54;
    }

    [SpecialName]
    public Double GetLeftMarginInches()
    {
        return this.leftMarginInches;
    }

    [SpecialName]
    public void SetLeftMarginInches(Double value)
    {
        this.leftMarginInches = value;
    }

    [SpecialName]
    public Double GetRightMarginCm()
    {
        return this.rightMarginInches * 2.54;
    }

    [SpecialName]
    public void SetRightMarginCm(Double value)
    {
        this.rightMarginInches = value / 2.54;
    }

    [SpecialName]
    public Double GetRightMarginInches()
    {
        return this.rightMarginInches;
    }

    [SpecialName]
    public void SetRightMarginInches(Double value)
    {
        this.rightMarginInches = value;
    }

    [SpecialName]
    public Double GetTopMarginCm()
    {
        return this.topMarginInches * 2.54;
    }

    [SpecialName]
    public void SetTopMarginCm(Double value)
    {
        this.topMarginInches = value / 2.54;
    }

    [SpecialName]
    public Double GetTopMarginInches()
    {
        return this.topMarginInches;
    }

    [SpecialName]
    public void SetTopMarginInches(Double value)
    {
        this.topMarginInches = value;
    }

    [SpecialName]
    public Double GetBottomMarginCm()
    {
        return this.bottomMarginInches * 2.54;
    }

    [SpecialName]
    public void SetBottomMarginCm(Double value)
    {
        this.bottomMarginInches = value / 2.54;
    }

    [SpecialName]
    public Double GetBottomMarginInches()
    {
        return this.bottomMarginInches;
    }

    [SpecialName]
    public void SetBottomMarginInches(Double value)
    {
        this.bottomMarginInches = value;
    }

    [SpecialName]
    public Int32 GetFirstPageNumber()
    {
        return this.firstPageNumber;
    }

    [SpecialName]
    public void SetFirstPageNumber(Int32 value)
    {
        // An explicit first page number clears useFirstPageNumber, which SerializeToBytes then
        // writes as bit 7 of byte 10.
        this.firstPageNumber = value;
        this.useFirstPageNumber = false;
    }

    [SpecialName]
    public Int32 GetFitToPagesTall()
    {
        return this.fitToPagesTall;
    }

    [SpecialName]
    public void SetFitToPagesTall(Int32 value)
    {
        // Values outside 0..65535 are ignored without an exception and leave every field,
        // including usesScale, unchanged.
        if (value >= 0 && value <= 65535)
        {
            this.SetUsesStoredScale(true);
            this.fitToPagesTall = value;
            // Clearing usesScale records that the fit counts, not the percentage, were set last.
            this.usesScale = false;
        }
    }

    /// <summary>
    /// The Raw setters store any value without touching usesScale or usesStoredScale.
    /// </summary>
    internal void SetFitToPagesTallRaw(Int32 value)
    {
        this.fitToPagesTall = value;
    }

    internal void SetFitToPagesWideRaw(Int32 value)
    {
        this.fitToPagesWide = value;
    }

    [SpecialName]
    public Int32 GetFitToPagesWide()
    {
        return this.fitToPagesWide;
    }

    [SpecialName]
    public void SetFitToPagesWide(Int32 value)
    {
        if (value >= 0 && value <= 65535)
        {
            this.SetUsesStoredScale(true);
            this.fitToPagesWide = value;
            this.usesScale = false;
        }
    }

    [SpecialName]
    public Boolean GetUsesScale()
    {
        return this.usesScale;
    }

    [SpecialName]
    public void SetUsesScale(Boolean value)
    {
        this.usesScale = value;
    }

    [SpecialName]
    public AccessLevel GetOrientation()
    {
        return this.orientation;
    }

    [SpecialName]
    public void SetOrientation(AccessLevel value)
    {
        this.orientation = value;
    }

    [SpecialName]
    public PaperSize GetPaperSize()
    {
        // Codes 1..118 are cast directly to PaperSize; 0, negative codes and codes above 118 all
        // report A4.
        if (this.paperSizeCode > 0 && this.paperSizeCode <= 118)
        {
            return (PaperSize)this.paperSizeCode;
        }
        return PaperSize.A4;
    }

    [SpecialName]
    public void SetPaperSize(PaperSize value)
    {
        // SetUsesStoredScale has to run first, because switching it on from off resets
        // paperSizeCode to 9, and the next line then overwrites that with the requested size.
        this.SetUsesStoredScale(true);
        this.paperSizeCode = (Int32)value;
    }

    internal void ResetColorMode()
    {
        // Also clears isColorModeUnset, so bit 6 of byte 10 is no longer written.
        this.colorMode = ColorMode.Landscape;
        this.isColorModeUnset = false;
    }

    [SpecialName]
    internal Int32 GetPaperSizeCode()
    {
        return this.paperSizeCode;
    }

    [SpecialName]
    public ColorMode GetColorMode()
    {
        return this.colorMode;
    }

    [SpecialName]
    public void SetColorMode(ColorMode value)
    {
        // Clearing isColorModeUnset stops LoadFromBytes from forcing Portrait after this value has
        // been written and read back.
        this.SetUsesStoredScale(true);
        this.colorMode = value;
        this.isColorModeUnset = false;
    }

    [SpecialName]
    public FontStyleKind GetPrintComments()
    {
        return this.printComments;
    }

    [SpecialName]
    public void SetPrintComments(FontStyleKind value)
    {
        this.printComments = value;
    }

    [SpecialName]
    public LineStyle GetPageOrder()
    {
        return this.pageOrder;
    }

    [SpecialName]
    public void SetPageOrder(LineStyle value)
    {
        this.pageOrder = value;
    }

    [SpecialName]
    public Boolean GetCenterHorizontally()
    {
        return this.centerHorizontally;
    }

    [SpecialName]
    public void SetCenterHorizontally(Boolean value)
    {
        this.centerHorizontally = value;
    }

    [SpecialName]
    public Boolean GetCenterVertically()
    {
        return this.centerVertically;
    }

    [SpecialName]
    public void SetCenterVertically(Boolean value)
    {
        this.centerVertically = value;
    }

    [SpecialName]
    public Int32 GetScale()
    {
        return this.scale;
    }

    [SpecialName]
    public void SetScale(Int32 value)
    {
        // Out-of-range values throw, unlike the fit setters, which ignore them; SetScaleRaw
        // bypasses this check.
        if (value < 10 || value > 400)
        {
            throw new ArgumentException("Invalid value. PageScale must be in range 10..400.");
        }
        this.SetUsesStoredScale(true);
        this.scale = value;
        this.usesScale = true;
    }

    /// <summary>
    /// This store leaves usesScale and usesStoredScale untouched.
    /// </summary>
    internal void SetScaleRaw(Int32 value)
    {
        this.scale = value;
    }

    [SpecialName]
    public Boolean GetUseFirstPageNumber()
    {
        return this.useFirstPageNumber;
    }

    [SpecialName]
    public void SetUseFirstPageNumber(Boolean value)
    {
        this.useFirstPageNumber = value;
    }

    /// <summary>
    /// Reads the 34-byte block written by SerializeToBytes. Offsets 0, 2, 4, 6 and 8 hold paper
    /// code, scale, first page number and the two fit counts; bytes 10 and 11 are flag bytes; 12
    /// and 14 hold resolutions; 16 and 24 hold the header and footer margins as doubles; 32 holds
    /// copies. A shorter array changes nothing.
    /// </summary>
    internal void LoadFromBytes(Byte[] data)
    {
        if (data.Length < 34)
        {
            return;
        }
        // Every multi-byte value is read with BitConverter, so the byte order is that of the
        // running platform.
        this.paperSizeCode = (Int32)BitConverter.ToUInt16(data, 0);
        // Only the first page number is read as signed.
        this.firstPageNumber = (Int32)BitConverter.ToInt16(data, 4);
        this.fitToPagesWide = (Int32)BitConverter.ToUInt16(data, 6);
        this.fitToPagesTall = (Int32)BitConverter.ToUInt16(data, 8);
        // Bit 0 of byte 10 selects OverThenDown, and a clear bit gives DownThenOver.
        Int32 num = (Int32)(data[10] & 1);
        if (num == 0)
        {
            this.orientation = AccessLevel.DownThenOver;
        }
        else
        {
            this.orientation = AccessLevel.OverThenDown;
        }
        num = (Int32)(data[10] & 2);
        if (num == 0)
        {
            this.colorMode = ColorMode.Landscape;
        }
        else
        {
            this.colorMode = ColorMode.Portrait;
        }
        // Bit 2 set means the stored scale is not in use. The scale at offset 2 is then ignored,
        // and a sheet that is not a chart gets Portrait as its colour mode.
        num = (Int32)(data[10] & 4);
        if (num != 0)
        {
            // This flag is decoded before the resolutions, because the resolution branches below
            // copy its inverse into ResolutionIsOverridden.
            this.usesStoredScale = false;
            if (this.sheet != null && this.sheet.Kind() != ChunkKind.Chart)
            {
                this.colorMode = ColorMode.Portrait;
            }
        }
        else
        {
            this.usesStoredScale = true;
            // A stored scale outside 10..400 is ignored, so scale keeps its previous value; for
            // example, 0 leaves the default of 100.
            UInt16 storedScale = BitConverter.ToUInt16(data, 2);
            if (storedScale >= 10 && storedScale <= 400)
            {
                this.scale = (Int32)storedScale;
            }
        }
        num = (Int32)(data[10] & 8);
        if (num == 0)
        {
            this.printGridlines = false;
        }
        else
        {
            this.printGridlines = true;
        }
        num = (Int32)(data[10] & 0x10);
        if (num == 0)
        {
            this.printDraft = false;
        }
        else
        {
            this.printDraft = true;
        }
        // A clear bit 7 means the first page number is automatic (useFirstPageNumber true); a set
        // bit means the explicit number at offset 4 applies.
        num = (Int32)(data[10] & 0x80);
        if (num == 0)
        {
            this.useFirstPageNumber = true;
        }
        else
        {
            this.useFirstPageNumber = false;
        }
        // Checked after bit 1 has been decoded, so a set bit 6 overrides whatever colour mode bit
        // 1 gave.
        this.isColorModeUnset = ((data[10] & 0x40) != 0);
        if (this.isColorModeUnset)
        {
            this.colorMode = ColorMode.Portrait;
        }
        // The comment mode is built from two bytes: for example, byte 10 with bit 5 set and byte
        // 11 with bit 1 set gives AtEnd, while bit 5 clear gives None whatever byte 11 holds.
        Int32 commentsBit = (Int32)(data[10] & 32);
        Int32 commentsAtEndBit = (Int32)(data[11] & 2);
        if (commentsBit == 0)
        {
            this.printComments = FontStyleKind.None;
        }
        else if (commentsAtEndBit == 0)
        {
            this.printComments = FontStyleKind.InPlace;
        }
        else
        {
            this.printComments = FontStyleKind.AtEnd;
        }
        // The two bits give the values 0..3, so every case is covered. For example, byte 11 = 0x0A
        // masks to 8, shifts to 2 and selects Dash.
        switch ((data[11] & 12) >> 2)
        {
            case 0:
                this.pageOrder = LineStyle.Displayed;
                break;
            case 1:
                this.pageOrder = LineStyle.Blank;
                break;
            case 2:
                this.pageOrder = LineStyle.Dash;
                break;
            case 3:
                this.pageOrder = LineStyle.NotAvailable;
                break;
        }
        // Resolutions are read as signed, and only positive values replace the current ones.
        Int32 resolution = (Int32)BitConverter.ToInt16(data, 12);
        if (resolution > 0)
        {
            // With bit 2 of byte 10 set, usesStoredScale is false here, so any positive resolution
            // in the block is marked as overridden.
            this.ResolutionIsOverridden = !this.usesStoredScale;
            this.horizontalDpi = resolution;
        }
        resolution = (Int32)BitConverter.ToInt16(data, 14);
        if (resolution > 0)
        {
            this.ResolutionIsOverridden = !this.usesStoredScale;
            this.verticalDpi = resolution;
        }
        // The margins are stored as 8-byte doubles in inches, with no range check.
        this.headerMarginInches = BitConverter.ToDouble(data, 16);
        this.footerMarginInches = BitConverter.ToDouble(data, 24);
        // Copies are read as unsigned, so values 0..65535 come back unchanged.
        this.copies = (Int32)BitConverter.ToUInt16(data, 32);
    }

    /// <summary>
    /// Builds the 34-byte block that LoadFromBytes reads. Each int field is cast to UInt16, so
    /// values outside 0..65535 wrap, and a first page number of -1 is written as 0xFFFF. Flag bits
    /// are ORed into a zeroed array, so any bit that is not set stays clear.
    /// </summary>
    internal Byte[] SerializeToBytes()
    {
        Byte[] array = new Byte[34];
        // The scale is written at offset 2 even when bit 2 of byte 10 later tells the reader to
        // ignore it.
        UInt16 value = (UInt16)this.paperSizeCode;
        Array.Copy(BitConverter.GetBytes(value), 0, array, 0, 2);
        Array.Copy(BitConverter.GetBytes((UInt16)this.scale), 0, array, 2, 2);
        // The value is written unsigned, but LoadFromBytes reads it back as signed, so a negative
        // number round-trips.
        Array.Copy(BitConverter.GetBytes((UInt16)this.firstPageNumber), 0, array, 4, 2);
        Array.Copy(BitConverter.GetBytes((UInt16)this.fitToPagesWide), 0, array, 6, 2);
        Array.Copy(BitConverter.GetBytes((UInt16)this.fitToPagesTall), 0, array, 8, 2);
        if (this.orientation == AccessLevel.OverThenDown)
        {
            array[10] |= 1;
        }
        if (this.colorMode == ColorMode.Portrait)
        {
            array[10] |= 2;
        }
        // Inverted: the bit is set when the stored scale is not in use, which matches the reading
        // in LoadFromBytes.
        if (!this.GetUsesStoredScale())
        {
            array[10] |= 4;
        }
        if (this.printGridlines)
        {
            array[10] |= 8;
        }
        if (this.printDraft)
        {
            array[10] |= 16;
        }
        if (this.printComments != FontStyleKind.None)
        {
            array[10] |= 32;
        }
        if (this.isColorModeUnset)
        {
            array[10] |= 64;
        }
        // Bit 7 is set by an explicit flag or by any start other than 1. For example,
        // useFirstPageNumber true with firstPageNumber 3 still sets the bit, and reading the block
        // back turns useFirstPageNumber false.
        if (!this.useFirstPageNumber || this.firstPageNumber != 1)
        {
            array[10] |= 128;
        }
        if (this.printComments == FontStyleKind.AtEnd)
        {
            array[11] |= 2;
        }
        // Displayed writes nothing and is decoded as 0. NotAvailable writes 12, setting both bits,
        // which LoadFromBytes reads back as case 3.
        switch (this.pageOrder)
        {
            case LineStyle.Blank:
                array[11] |= 4;
                break;
            case LineStyle.Dash:
                array[11] |= 8;
                break;
            case LineStyle.NotAvailable:
                array[11] |= 12;
                break;
        }
        // Zero resolutions are written as zero, and LoadFromBytes ignores them on reading.
        Array.Copy(BitConverter.GetBytes((UInt16)this.horizontalDpi), 0, array, 12, 2);
        Array.Copy(BitConverter.GetBytes((UInt16)this.verticalDpi), 0, array, 14, 2);
        Array.Copy(BitConverter.GetBytes(this.headerMarginInches), 0, array, 16, 8);
        Array.Copy(BitConverter.GetBytes(this.footerMarginInches), 0, array, 24, 8);
        // A copy count above 65535 wraps here, for example 65536 becomes 0.
        Array.Copy(BitConverter.GetBytes((UInt16)this.copies), 0, array, 32, 2);
        return array;
    }

    [SpecialName]
    internal Boolean GetUsesStoredScale()
    {
        return this.usesStoredScale;
    }

    /// <summary>
    /// Sets the stored-scale flag. Only the change from false to true has a side effect: it resets
    /// paper code, copies and both resolutions before storing the new value.
    /// </summary>
    [SpecialName]
    internal void SetUsesStoredScale(Boolean value)
    {
        // The condition holds only when the flag is currently false and value is true. Setting
        // true when it is already true, or setting false, changes only the flag.
        if (this.usesStoredScale != value && !this.usesStoredScale)
        {
            this.paperSizeCode = 9;
            this.copies = 1;
            this.verticalDpi = 300;
            this.horizontalDpi = 300;
        }
        this.usesStoredScale = value;
    }

    [SpecialName]
    internal Int32 GetHorizontalDpiRaw()
    {
        return this.horizontalDpi;
    }

    [SpecialName]
    internal void SetHorizontalDpiRaw(Int32 value)
    {
        this.horizontalDpi = value;
    }

    [SpecialName]
    internal Int32 GetVerticalDpiRaw()
    {
        return this.verticalDpi;
    }

    [SpecialName]
    internal void SetVerticalDpiRaw(Int32 value)
    {
        this.verticalDpi = value;
    }

    [SpecialName]
    public Int32 GetHorizontalDpi()
    {
        return this.horizontalDpi;
    }

    /// <summary>
    /// Sets both resolutions to the same value and clears ResolutionIsOverridden. A zero or
    /// negative value is ignored and leaves both resolutions and the flag as they were.
    /// </summary>
    [SpecialName]
    public void SetHorizontalDpi(Int32 value)
    {
        if (value > 0)
        {
            this.horizontalDpi = value;
            this.verticalDpi = value;
            this.ResolutionIsOverridden = false;
        }
    }

    [SpecialName]
    public Int32 GetCopies()
    {
        return this.copies;
    }

    /// <summary>
    /// No range check is made, and SerializeToBytes truncates the value to 16 bits.
    /// </summary>
    [SpecialName]
    public void SetCopies(Int32 value)
    {
        this.copies = value;
    }

    /// <summary>
    /// Replaces both arrays with empty ones, which drops any loaded sections. SetHeaderSection and
    /// SetFooterSection need these arrays, because unlike the first-page and even-page setters they
    /// do not allocate them.
    /// </summary>
    public void InitializeHeaderFooterSections()
    {
        this.HeaderSections = new String[3];
        this.FooterSections = new String[3];
    }

    /// <summary>
    /// Returns the stored section including its leading &amp;L/&amp;C/&amp;R code; the *Text
    /// variant strips pattern matches instead.
    /// </summary>
    public String GetHeaderSection(Int32 section)
    {
        if (section < 0 || section > 2)
        {
            throw new ArgumentException("Value of argument 'section' must in range 0..2.");
        }
        if (this.HeaderSections == null)
        {
            return null;
        }
        return this.HeaderSections[section];
    }

    /// <summary>
    /// Strips any leading left/centre/right codes from text, parses the remainder into segments
    /// using the sheet's workbook, and gives each segment that has no format and is not a picture
    /// one CellFormat copied from the book's default font. Returns null for null or empty text.
    /// </summary>
    public HeaderFooterSegment[] ParseHeaderFooterPictures(String text)
    {
        if (text == null || text.Length == 0)
        {
            return null;
        }
        Int32 position = 0;
        // The loop needs at least one character after a code. For example, "&L&Cabc" is stripped
        // to "abc", while "&L" alone is too short to enter the loop and is kept whole.
        while (position + 2 < text.Length && text[position] == '&')
        {
            Boolean isSectionCode = false;
            switch (text[position + 1])
            {
                case 'C':
                case 'L':
                case 'R':
                case 'c':
                case 'l':
                case 'r':
                    isSectionCode = true;
                    position += 2;
                    break;
            }
            if (!isSectionCode)
            {
                break;
            }
        }
        // Substring runs only when codes were skipped, so text without leading codes is passed on
        // unchanged.
        if (position != 0)
        {
            text = text.Substring(position);
        }
        if (text.Length == 0)
        {
            return null;
        }
        // The sheet's Book is reached here, so this method needs a sheet; it is the only setting
        // in this class that depends on the workbook.
        ArrayList arrayList = HeaderFooterSegment.ParseSegments(this.sheet.Book().GetWorkbook(), text);
        HeaderFooterSegment[] array = new HeaderFooterSegment[arrayList.Count];
        // A single format object is shared by every segment that receives the default, so changing
        // it through one segment affects all of them.
        CellFormat defaultFormat = new CellFormat(this.sheet.Book(), null, false);
        defaultFormat.CopyFrom(this.sheet.Book().GetDefaultFont());
        for (Int32 i = 0; i < arrayList.Count; i++)
        {
            array[i] = (HeaderFooterSegment)arrayList[i];
            // Picture segments keep a null format.
            if (array[i].Format() == null && array[i].Kind() != RunKind.Picture)
            {
                array[i].arcl = defaultFormat;
            }
        }
        return array;
    }

    /// <summary>
    /// Returns the stored header section with matches of the shared section-code pattern removed;
    /// it throws outside 0..2 and returns null when no array exists.
    /// </summary>
    internal String GetHeaderSectionText(Int32 section)
    {
        if (section < 0 || section > 2)
        {
            throw new ArgumentException("Value of argument 'section' must in range 0..2.");
        }
        if (this.HeaderSections == null)
        {
            return null;
        }
        String text = this.HeaderSections[section];
        if (text != null)
        {
            // Replace returns a new string, so the stored section stays unchanged.
            text = PageSetup.GetSectionCodeRegex().Replace(text, "");
        }
        return text;
    }

    /// <summary>
    /// Mirrors GetHeaderSection for the footer array.
    /// </summary>
    public String GetFooterSection(Int32 section)
    {
        if (section < 0 || section > 2)
        {
            throw new ArgumentException("Value of argument 'section' must in range 0..2.");
        }
        if (this.FooterSections == null)
        {
            return null;
        }
        return this.FooterSections[section];
    }

    /// <summary>
    /// Mirrors GetHeaderSectionText for the footer array.
    /// </summary>
    internal String GetFooterSectionText(Int32 section)
    {
        if (section < 0 || section > 2)
        {
            throw new ArgumentException("Value of argument 'section' must in range 0..2.");
        }
        if (this.FooterSections == null)
        {
            return null;
        }
        String text = this.FooterSections[section];
        if (text != null)
        {
            text = PageSetup.GetSectionCodeRegex().Replace(text, "");
        }
        return text;
    }

    /// <summary>
    /// Stores text in one header section, prefixing the section's code unless text already starts
    /// with it; null or "" clears the entry. HeaderSections must already exist, either from
    /// InitializeHeaderFooterSections, a load or CopyFrom.
    /// </summary>
    public void SetHeaderSection(Int32 section, String text)
    {
        if (section < 0 || section > 2)
        {
            throw new ArgumentException("Value of argument 'section' must in range 0..2.");
        }
        // Null and the empty string both clear the entry instead of storing a bare code.
        if (text != null && !(text == ""))
        {
            switch (section)
            {
                default:
                    return;
                case 0:
                    // The check is case-sensitive, so for example "&lTitle" becomes "&L&lTitle".
                    if (text.IndexOf("&L") == 0)
                    {
                        this.HeaderSections[0] = text;
                        return;
                    }
                    this.HeaderSections[0] = "&L" + text;
                    return;
                case 1:
                    if (text.IndexOf("&C") == 0)
                    {
                        this.HeaderSections[1] = text;
                        return;
                    }
                    this.HeaderSections[1] = "&C" + text;
                    return;
                case 2:
                    if (text.IndexOf("&R") == 0)
                    {
                        this.HeaderSections[2] = text;
                        return;
                    }
                    this.HeaderSections[2] = "&R" + text;
                    return;
            }
        }
        else
        {
            this.HeaderSections[section] = null;
        }
    }

    /// <summary>
    /// Mirrors SetHeaderSection for the footer array, with the same prefix rule and the same need
    /// for FooterSections to already exist.
    /// </summary>
    public void SetFooterSection(Int32 section, String text)
    {
        if (section < 0 || section > 2)
        {
            throw new ArgumentException("Value of argument 'section' must in range 0..2.");
        }
        if (text != null && !(text == ""))
        {
            switch (section)
            {
                default:
                    return;
                case 0:
                    if (text.IndexOf("&L") == 0)
                    {
                        this.FooterSections[0] = text;
                        return;
                    }
                    this.FooterSections[0] = "&L" + text;
                    return;
                case 1:
                    if (text.IndexOf("&C") == 0)
                    {
                        this.FooterSections[1] = text;
                        return;
                    }
                    this.FooterSections[1] = "&C" + text;
                    return;
                case 2:
                    if (text.IndexOf("&R") == 0)
                    {
                        this.FooterSections[2] = text;
                        return;
                    }
                    this.FooterSections[2] = "&R" + text;
                    return;
            }
        }
        else
        {
            this.FooterSections[section] = null;
        }
    }

    [SpecialName]
    internal byte GetFlagBits()
    {
        return this.flagBits;
    }

    [SpecialName]
    internal void SetFlagBits(byte value)
    {
        this.flagBits = value;
    }

    /// <summary>
    /// Stores a first-page header section with the same prefix rule. The array is allocated only
    /// when there is text to store, so clearing a section before any text was set leaves the array
    /// null.
    /// </summary>
    public void SetFirstPageHeaderSection(Int32 section, String text)
    {
        if (section < 0 || section > 2)
        {
            throw new ArgumentException("Value of argument 'section' must in range 0..2.");
        }
        if (text != null && !(text == ""))
        {
            // Allocated lazily; the other two entries stay null until they are set.
            if (this.FirstPageHeaderSections == null)
            {
                this.FirstPageHeaderSections = new String[3];
            }
            switch (section)
            {
                default:
                    return;
                case 0:
                    if (text.IndexOf("&L") == 0)
                    {
                        this.FirstPageHeaderSections[0] = text;
                        return;
                    }
                    this.FirstPageHeaderSections[0] = "&L" + text;
                    return;
                case 1:
                    if (text.IndexOf("&C") == 0)
                    {
                        this.FirstPageHeaderSections[1] = text;
                        return;
                    }
                    this.FirstPageHeaderSections[1] = "&C" + text;
                    return;
                case 2:
                    if (text.IndexOf("&R") == 0)
                    {
                        this.FirstPageHeaderSections[2] = text;
                        return;
                    }
                    this.FirstPageHeaderSections[2] = "&R" + text;
                    return;
            }
        }
        else if (this.FirstPageHeaderSections != null)
        {
            // Clearing a section leaves the array allocated even when all three entries become
            // null.
            this.FirstPageHeaderSections[section] = null;
        }
    }

    /// <summary>
    /// Like GetHeaderSectionText, but for the first-page header; it returns null until a first-page
    /// header has been set.
    /// </summary>
    internal String GetFirstPageHeaderSectionText(Int32 section)
    {
        if (section < 0 || section > 2)
        {
            throw new ArgumentException("Value of argument 'section' must in range 0..2.");
        }
        if (this.FirstPageHeaderSections == null)
        {
            return null;
        }
        String text = this.FirstPageHeaderSections[section];
        if (text != null)
        {
            text = PageSetup.GetSectionCodeRegex().Replace(text, "");
        }
        return text;
    }

    /// <summary>
    /// Returns the raw first-page header section with its code, or null when no first-page header
    /// array exists.
    /// </summary>
    public String GetFirstPageHeaderSection(Int32 section)
    {
        if (section < 0 || section > 2)
        {
            throw new ArgumentException("Value of argument 'section' must in range 0..2.");
        }
        if (this.FirstPageHeaderSections == null)
        {
            return null;
        }
        return this.FirstPageHeaderSections[section];
    }

    internal String GetFirstPageFooterSectionText(Int32 section)
    {
        if (section < 0 || section > 2)
        {
            throw new ArgumentException("Value of argument 'section' must in range 0..2.");
        }
        if (this.FirstPageFooterSections == null)
        {
            return null;
        }
        String text = this.FirstPageFooterSections[section];
        if (text != null)
        {
            text = PageSetup.GetSectionCodeRegex().Replace(text, "");
        }
        return text;
    }

    /// <summary>
    /// Stores a first-page footer section with the same prefix rule. Unlike the first-page header
    /// setter, it allocates the array before checking the text, so even a clearing call leaves an
    /// array.
    /// </summary>
    public void SetFirstPageFooterSection(Int32 section, String text)
    {
        if (section < 0 || section > 2)
        {
            throw new ArgumentException("Value of argument 'section' must in range 0..2.");
        }
        // Allocation happens first, so the null-or-empty branch below can always write into the
        // array.
        if (this.FirstPageFooterSections == null)
        {
            this.FirstPageFooterSections = new String[3];
        }
        if (text != null && !(text == ""))
        {
            switch (section)
            {
                default:
                    return;
                case 0:
                    if (text.IndexOf("&L") == 0)
                    {
                        this.FirstPageFooterSections[0] = text;
                        return;
                    }
                    this.FirstPageFooterSections[0] = "&L" + text;
                    return;
                case 1:
                    if (text.IndexOf("&C") == 0)
                    {
                        this.FirstPageFooterSections[1] = text;
                        return;
                    }
                    this.FirstPageFooterSections[1] = "&C" + text;
                    return;
                case 2:
                    if (text.IndexOf("&R") == 0)
                    {
                        this.FirstPageFooterSections[2] = text;
                        return;
                    }
                    this.FirstPageFooterSections[2] = "&R" + text;
                    return;
            }
        }
        else
        {
            this.FirstPageFooterSections[section] = null;
        }
    }

    public String GetFirstPageFooterSection(Int32 section)
    {
        if (section < 0 || section > 2)
        {
            throw new ArgumentException("Value of argument 'section' must in range 0..2.");
        }
        if (this.FirstPageFooterSections == null)
        {
            return null;
        }
        return this.FirstPageFooterSections[section];
    }

    /// <summary>
    /// Stores an even-page footer section with the same prefix rule, allocating the array only when
    /// there is text to store; clearing does nothing while the array is null.
    /// </summary>
    public void SetEvenPageFooterSection(Int32 section, String text)
    {
        if (section < 0 || section > 2)
        {
            throw new ArgumentException("Value of argument 'section' must in range 0..2.");
        }
        if (text != null && !(text == ""))
        {
            // Lazily allocated, like the first-page header array.
            if (this.EvenPageFooterSections == null)
            {
                this.EvenPageFooterSections = new String[3];
            }
            switch (section)
            {
                default:
                    return;
                case 0:
                    if (text.IndexOf("&L") == 0)
                    {
                        this.EvenPageFooterSections[0] = text;
                        return;
                    }
                    this.EvenPageFooterSections[0] = "&L" + text;
                    return;
                case 1:
                    if (text.IndexOf("&C") == 0)
                    {
                        this.EvenPageFooterSections[1] = text;
                        return;
                    }
                    this.EvenPageFooterSections[1] = "&C" + text;
                    return;
                case 2:
                    if (text.IndexOf("&R") == 0)
                    {
                        this.EvenPageFooterSections[2] = text;
                        return;
                    }
                    this.EvenPageFooterSections[2] = "&R" + text;
                    return;
            }
        }
        else if (this.EvenPageFooterSections != null)
        {
            this.EvenPageFooterSections[section] = null;
        }
    }

    /// <summary>
    /// Returns the raw even-page footer section, or null when no array exists.
    /// </summary>
    public String GetEvenPageFooterSection(Int32 section)
    {
        if (section < 0 || section > 2)
        {
            throw new ArgumentException("Value of argument 'section' must in range 0..2.");
        }
        if (this.EvenPageFooterSections == null)
        {
            return null;
        }
        return this.EvenPageFooterSections[section];
    }

    /// <summary>
    /// Stores an even-page header section with the same prefix rule; like the first-page footer
    /// setter, it allocates the array before looking at the text.
    /// </summary>
    public void SetEvenPageHeaderSection(Int32 section, String text)
    {
        if (section < 0 || section > 2)
        {
            throw new ArgumentException("Value of argument 'section' must in range 0..2.");
        }
        if (this.EvenPageHeaderSections == null)
        {
            this.EvenPageHeaderSections = new String[3];
        }
        if (text != null && !(text == ""))
        {
            switch (section)
            {
                default:
                    return;
                case 0:
                    if (text.IndexOf("&L") == 0)
                    {
                        this.EvenPageHeaderSections[0] = text;
                        return;
                    }
                    this.EvenPageHeaderSections[0] = "&L" + text;
                    return;
                case 1:
                    if (text.IndexOf("&C") == 0)
                    {
                        this.EvenPageHeaderSections[1] = text;
                        return;
                    }
                    this.EvenPageHeaderSections[1] = "&C" + text;
                    return;
                case 2:
                    if (text.IndexOf("&R") == 0)
                    {
                        this.EvenPageHeaderSections[2] = text;
                        return;
                    }
                    this.EvenPageHeaderSections[2] = "&R" + text;
                    return;
            }
        }
        else
        {
            this.EvenPageHeaderSections[section] = null;
        }
    }

    /// <summary>
    /// Returns the even-page header section with pattern matches removed, or null when no array
    /// exists.
    /// </summary>
    internal String GetEvenPageHeaderSectionText(Int32 section)
    {
        if (section < 0 || section > 2)
        {
            throw new ArgumentException("Value of argument 'section' must in range 0..2.");
        }
        if (this.EvenPageHeaderSections == null)
        {
            return null;
        }
        String text = this.EvenPageHeaderSections[section];
        if (text != null)
        {
            text = PageSetup.GetSectionCodeRegex().Replace(text, "");
        }
        return text;
    }

    /// <summary>
    /// Returns the even-page footer section with pattern matches removed, or null when no array
    /// exists.
    /// </summary>
    internal String GetEvenPageFooterSectionText(Int32 section)
    {
        if (section < 0 || section > 2)
        {
            throw new ArgumentException("Value of argument 'section' must in range 0..2.");
        }
        if (this.EvenPageFooterSections == null)
        {
            return null;
        }
        String text = this.EvenPageFooterSections[section];
        if (text != null)
        {
            text = PageSetup.GetSectionCodeRegex().Replace(text, "");
        }
        return text;
    }

    public String GetEvenPageHeaderSection(Int32 section)
    {
        if (section < 0 || section > 2)
        {
            throw new ArgumentException("Value of argument 'section' must in range 0..2.");
        }
        if (this.EvenPageHeaderSections == null)
        {
            return null;
        }
        return this.EvenPageHeaderSections[section];
    }

    /// <summary>
    /// Flag bits 1 to 4 map to masks 1, 2, 4 and 8 of flagBits; the upper four bits are reachable
    /// only through SetFlagBits.
    /// </summary>
    [SpecialName]
    public Boolean GetFlagBit1()
    {
        return (this.flagBits & 1) != 0;
    }

    [SpecialName]
    public void SetFlagBit1(Boolean value)
    {
        if (value)
        {
            this.flagBits |= 1;
            return;
        }
        // 254 clears only bit 0. In the same way, for example, flagBits 0x0F with
        // SetFlagBit2(false) becomes 0x0F & 253 = 0x0D.
        this.flagBits &= 254;
    }

    [SpecialName]
    public Boolean GetFlagBit2()
    {
        return (this.flagBits & 2) != 0;
    }

    [SpecialName]
    public void SetFlagBit2(Boolean value)
    {
        if (value)
        {
            this.flagBits |= 2;
            return;
        }
        this.flagBits &= 253;
    }

    [SpecialName]
    public Boolean GetFlagBit3()
    {
        return (this.flagBits & 4) != 0;
    }

    [SpecialName]
    public void SetFlagBit3(Boolean value)
    {
        if (value)
        {
            this.flagBits |= 4;
            return;
        }
        this.flagBits &= 251;
    }

    [SpecialName]
    public Boolean GetFlagBit4()
    {
        return (this.flagBits & 8) != 0;
    }

    [SpecialName]
    public void SetFlagBit4(Boolean value)
    {
        if (value)
        {
            this.flagBits |= 8;
            return;
        }
        this.flagBits &= 247;
    }

    /// <summary>
    /// Splits header or footer text at each &amp;L, &amp;C or &amp;R code (either case) and stores
    /// each piece, code included, in its section slot. Text before the first code goes to the slot
    /// before that code's section, clamped to 0, and text with no code at all goes to the centre
    /// slot. Slots that the text never reaches keep their earlier contents.
    /// </summary>
    internal static void SplitHeaderFooterSections(String text, String[] sections)
    {
        Int32 currentSection = -1;
        Int32 start = 0;
        for (Int32 i = 0; i < text.Length; i++)
        {
            // A trailing '&' with no following character is treated as plain text.
            if (text[i] != '&' || i + 1 >= text.Length)
            {
                continue;
            }
            Int32 section;
            switch (text[i + 1])
            {
                case 'L':
                case 'l':
                    section = 0;
                    break;
                case 'C':
                case 'c':
                    section = 1;
                    break;
                case 'R':
                case 'r':
                    section = 2;
                    break;
                // "&&" is an escaped ampersand. Skipping its second character stops "&&L" from
                // being read as a left code.
                case '&':
                    i++;
                    continue;
                default:
                    continue;
            }
            // A code at the current start, such as a leading "&L", produces an empty piece, which
            // is not stored.
            if (i - start > 0)
            {
                // Only text before the first code uses this rule. For example, "ab&Lcd" first
                // stores "ab" in slot 0 (section 0 - 1, clamped), and the final piece "&Lcd" then
                // overwrites slot 0.
                if (start == 0 && currentSection == -1)
                {
                    currentSection = ((section - 1 >= 0) ? (section - 1) : 0);
                }
                // For example, "&Lab&Ccd" reaches the code at i = 4 with start 0 and stores "&Lab"
                // in slot 0; the remainder "&Ccd" is written to slot 1 after the loop.
                sections[currentSection] = text.Substring(start, i - start);
            }
            currentSection = section;
            start = i;
        }
        if (start < text.Length)
        {
            // The last piece runs to the end of the text. With no code at all (currentSection
            // still -1), the whole text goes to slot 1; for example, "abc" is stored as the centre
            // section.
            sections[(currentSection == -1) ? 1 : currentSection] = text.Substring(start);
        }
    }

    /// <summary>
    /// Decodes a stored header text block and splits it into HeaderSections. Byte 2 chooses the
    /// encoding: 0 means one byte per character, anything else means UTF-16LE. Bytes 0 and 1 are
    /// not read, and the text starts at byte 3. Blocks of 2 bytes or fewer leave every section as
    /// it was.
    /// </summary>
    internal void LoadHeaderSections(byte[] data)
    {
        if (data.Length <= 2)
        {
            return;
        }
        if (data[2] == 0)
        {
            // Each payload byte is widened into a UTF-16LE pair with a zero high byte. For
            // example, payload bytes b1 b2 b3 become b1 0 b2 0 b3 0, which decode to three
            // characters with the codes b1, b2 and b3.
            Byte[] array = new Byte[checked((data.Length - 3) * 2)];
            Int32 num = 0;
            Int32 num2;
            while (num < array.Length / 2)
            {
                array[2 * num] = data[3 + num];
                num2 = checked(num + 1);
                num = num2;
            }
            String compressedText = Encoding.Unicode.GetString(array);
            if (this.HeaderSections == null)
            {
                this.HeaderSections = new String[3];
            }
            PageSetup.SplitHeaderFooterSections(compressedText, this.HeaderSections);
            return;
        }
        // A block of exactly 3 bytes decodes to "", and the split then stores nothing.
        String unicodeText = Encoding.Unicode.GetString(data, 3, checked(data.Length - 3));
        if (this.HeaderSections == null)
        {
            this.HeaderSections = new String[3];
        }
        PageSetup.SplitHeaderFooterSections(unicodeText, this.HeaderSections);
    }

    /// <summary>
    /// Same as LoadHeaderSections, but it fills FooterSections.
    /// </summary>
    internal void LoadFooterSections(byte[] data)
    {
        if (data.Length <= 2)
        {
            return;
        }
        // Allocated before the encoding check, so both branches write into the same array. An
        // existing array is reused, so slots missing from this text keep their earlier values.
        if (this.FooterSections == null)
        {
            this.FooterSections = new String[3];
        }
        if (data[2] == 0)
        {
            Byte[] array = new Byte[checked((data.Length - 3) * 2)];
            Int32 num = 0;
            Int32 num2;
            while (num < array.Length / 2)
            {
                array[2 * num] = data[3 + num];
                num2 = checked(num + 1);
                num = num2;
            }
            String compressedText = Encoding.Unicode.GetString(array);
            PageSetup.SplitHeaderFooterSections(compressedText, this.FooterSections);
            return;
        }
        String unicodeText = Encoding.Unicode.GetString(data, 3, checked(data.Length - 3));
        PageSetup.SplitHeaderFooterSections(unicodeText, this.FooterSections);
    }

    [SpecialName]
    public String GetPrintArea()
    {
        return this.printArea;
    }

    [SpecialName]
    public void SetPrintArea(String value)
    {
        // Any assignment, including null, marks the print area changed.
        this.printArea = value;
        this.printAreaModified = true;
    }

    [SpecialName]
    internal Boolean GetPrintAreaModified()
    {
        return this.printAreaModified;
    }

    [SpecialName]
    internal void SetPrintAreaModified(Boolean value)
    {
        this.printAreaModified = value;
    }

    /// <summary>
    /// Creates the picture list on first access and binds it to this sheet, the book's drawing
    /// group and this page setup, with -1 as the last argument. Later calls return the same list.
    /// </summary>
    [SpecialName]
    internal ItemList GetDrawingObjects()
    {
        if (this.drawingObjects == null)
        {
            this.drawingObjects = new ItemList(this.sheet.Book(), this.sheet, this.sheet.Book().DrawingGroup(), this, -1);
        }
        return this.drawingObjects;
    }

    internal void SetDrawingObjects(ItemList value)
    {
        this.drawingObjects = value;
    }

    /// <summary>
    /// Returns null when no list exists yet, without creating one.
    /// </summary>
    internal ItemList GetDrawingObjectsIfCreated()
    {
        return this.drawingObjects;
    }

    /// <summary>
    /// Maps the section indexes 0, 1 and 2 to the letters used both in section codes and in picture
    /// names; any other index throws.
    /// </summary>
    internal static Char GetSectionCode(Int32 section)
    {
        if (section == 0)
        {
            return 'L';
        }
        if (section == 1)
        {
            return 'C';
        }
        if (section == 2)
        {
            return 'R';
        }
        throw new ArgumentException("Header/Footer section code should lie in range 0..2.");
    }

    /// <summary>
    /// Creates a header picture named by the section letter followed by "0", for example "L0" for
    /// section 0. Before the new picture is built, the index of an existing picture with that name
    /// is passed to the list's vgl.
    /// </summary>
    public PictureElement AddHeaderPicture(Int32 section, Byte[] imageData)
    {
        // Adding a char to a string concatenates, so section 1 gives the name "C0".
        String text = PageSetup.GetSectionCode(section) + "0";
        Int32 num = this.FindPictureIndexByName(text);
        if (num != -1)
        {
            this.GetDrawingObjects().vgl(num);
        }
        return this.CreatePictureObject(text, imageData);
    }

    /// <summary>
    /// Same as AddHeaderPicture, but uses the digit "1", so for example section 2 gives "R1".
    /// </summary>
    public PictureElement AddFooterPicture(Int32 section, Byte[] imageData)
    {
        String text = PageSetup.GetSectionCode(section) + "1";
        Int32 num = this.FindPictureIndexByName(text);
        if (num != -1)
        {
            this.GetDrawingObjects().vgl(num);
        }
        return this.CreatePictureObject(text, imageData);
    }

    /// <summary>
    /// Builds the same name as the Add methods and returns the matching picture, or null when none
    /// matches or no list exists.
    /// </summary>
    public PictureElement FindHeaderFooterPicture(Boolean isFooter, Int32 section)
    {
        String text = string.Concat(PageSetup.GetSectionCode(section));
        if (isFooter)
        {
            text += "1";
        }
        else
        {
            text += "0";
        }
        Int32 num = this.FindPictureIndexByName(text);
        if (num != -1)
        {
            return (PictureElement)this.GetDrawingObjects().GetAt(num);
        }
        return null;
    }

    /// <summary>
    /// Builds a picture element in the drawing list's context, stores the image bytes through the
    /// list, and writes name into property 50048, where FindPictureIndexByName looks first. The
    /// anchor gets mode None, zero left margin and spacing, the image height as its right margin
    /// and the image width as its offset.
    /// </summary>
    internal PictureElement CreatePictureObject(String name, Byte[] imageData)
    {
        PictureElement picture = new PictureElement(this.GetDrawingObjects());
        MemoryStream memoryStream = new MemoryStream(imageData);
        // The picture's image index comes from StorePicture, which reads the image from this
        // stream.
        picture.SetImageIndex(this.GetDrawingObjects().StorePicture(picture, memoryStream));
        picture.SetObjectRecord(null);
        // The stream is closed only after StorePicture has returned and the object record has been
        // cleared.
        memoryStream.Close();
        picture.GetLayout().GetProperties().SetEntry(50048, PropertyType.String, name);
        picture.GetLayout().GetAnchor().SetMode(Direction.None);
        picture.GetLayout().GetAnchor().SetLeftMargin(0);
        picture.GetLayout().GetAnchor().SetSpacing(0);
        // The image height and width are read from the image that StorePicture just loaded, so
        // this step has to follow the store.
        picture.GetLayout().GetAnchor().SetRightMargin(picture.GetCurrentImage().GetHeight());
        picture.GetLayout().GetAnchor().SetOffset(picture.GetCurrentImage().GetWidth());
        return picture;
    }

    /// <summary>
    /// Same name rule as FindHeaderFooterPicture, but returns the index, or -1 when there is no
    /// match.
    /// </summary>
    internal Int32 FindPictureIndex(Boolean isFooter, Int32 section)
    {
        String text = string.Concat(PageSetup.GetSectionCode(section));
        if (isFooter)
        {
            text += "1";
        }
        else
        {
            text += "0";
        }
        return this.FindPictureIndexByName(text);
    }

    /// <summary>
    /// Returns the position of the first drawing object whose name matches, counting in enumeration
    /// order, or -1 when nothing matches or the list is absent or empty.
    /// </summary>
    internal Int32 FindPictureIndexByName(String name)
    {
        // The field is used instead of GetDrawingObjects so that a lookup never creates the list.
        if (this.drawingObjects != null && this.drawingObjects.Count != 0)
        {
            Int32 num = 0;
            foreach (DrawingObject drawingObject in this.drawingObjects)
            {
                String text = drawingObject.GetLayout().GetProperties().GetString(50048);
                if (text == null || text == "")
                {
                    // When property 50048 is null or empty, property 33664 is used as the name
                    // instead.
                    text = drawingObject.GetLayout().GetProperties().GetString(33664);
                }
                if (text == name)
                {
                    return num;
                }
                // The counter advances for every object, matched or not, so the result is the
                // object's position in the list.
                num++;
            }
            return -1;
        }
        return -1;
    }
}
