/*
 * Static helpers for laying out and drawing spreadsheet pages. They map fill patterns to GDI+
 * hatch styles, resolve cell styles and colours, measure text, and size paper and content areas.
 * They also compute print scale factors and parse range addresses and print-title ranges. The
 * class keeps no per-call state; the only shared state is two regexes compiled once in the static
 * constructor. Print scaling runs from ComputeAutoScale, which takes base factors from
 * GetScaleFactors and fit-to-page ratios from ComputeWidthScale and ComputeHeightScale. Address
 * text runs from ParseCellList to ParseSingleAddress, which falls back to ParseAddressRange for
 * named ranges.
 */
using bk = Cells4;
using kpu = bty.BorderStyle2;
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Text.RegularExpressions;
using App.Formatting2;
using App.Formulas3;
using App.Printing;
using App.Sequencing;
using App.Spreadsheet3;
using Config2;
using Documents;
using Evaluation2;
using FontMetrics;
using Fonts2;
using Formatting3;
using Geometry3;
using Geometry4;
using PageLayout;
using Spreadsheet3;
using Spreadsheet5;

namespace Rendering3
{
    /// <summary>
    /// Holds only static members. Callers use it as a toolbox and never create an instance.
    /// </summary>
    internal class DrawingHelpers
    {
        #region Constructor, Destructor
        /// <summary>
        /// Runs once, before first use of the class, so NumberPattern and ReferencePattern are
        /// built a single time and shared by every caller instead of being recompiled per call.
        /// </summary>
        static DrawingHelpers()
        {
            DrawingHelpers.NumberPattern = new Regex(FeatureFlags.atbh(298818));
            DrawingHelpers.ReferencePattern = new Regex(FeatureFlags.atbh(299034));
        }
        #endregion

        /// <summary>
        /// Translates a cell fill pattern into the hatch style GDI+ uses to paint it. The mapping
        /// is one-to-one for the patterns listed; any other value, including None, ends at the
        /// Horizontal fallback below, so callers that want no hatch must check the pattern before
        /// calling.
        /// </summary>
        internal static HatchStyle GetHatchStyle(bty.BorderStyle2 ePattern)
        {
            switch (ePattern)
            {
                case bty.BorderStyle2.FillPattern10:
                    return HatchStyle.Percent50;

                case bty.BorderStyle2.FillPattern20:
                    return HatchStyle.Percent70;

                case bty.BorderStyle2.FillPattern5:
                    return HatchStyle.Percent25;

                case bty.BorderStyle2.Cross:
                    return HatchStyle.DarkHorizontal;

                case bty.BorderStyle2.Vertical:
                    return HatchStyle.DarkVertical;

                case bty.BorderStyle2.BackwardDiagonal:
                    return HatchStyle.DarkDownwardDiagonal;

                case bty.BorderStyle2.ForwardDiagonal:
                    return HatchStyle.DarkUpwardDiagonal;

                case bty.BorderStyle2.FillPattern50:
                    return HatchStyle.SmallCheckerBoard;

                case bty.BorderStyle2.FillPattern60:
                    return HatchStyle.Trellis;

                case bty.BorderStyle2.LightHorizontal:
                    return HatchStyle.LightHorizontal;

                case bty.BorderStyle2.LightVertical:
                    return HatchStyle.LightVertical;

                case bty.BorderStyle2.LightDownwardDiagonal:
                    return HatchStyle.LightDownwardDiagonal;

                case bty.BorderStyle2.LightUpwardDiagonal:
                    return HatchStyle.LightUpwardDiagonal;

                case bty.BorderStyle2.FillPattern70:
                    return HatchStyle.SmallGrid;

                case bty.BorderStyle2.FillPattern40:
                    return HatchStyle.Percent30;

                case bty.BorderStyle2.FillPattern30:
                    return HatchStyle.Percent20;

                case bty.BorderStyle2.FillPattern25:
                    return HatchStyle.Percent10;

                default:
                    break;
            }

            // Reached by every pattern the switch does not name, so an unexpected enum value still
            // paints with a visible hatch rather than throwing.
            return HatchStyle.Horizontal;
        }

        /// <summary>
        /// Returns true when a page object's cell block overlaps the given cell area on the same
        /// sheet. The object's block is inclusive: GetLevel is its first column, GetPageNumber its
        /// first row, GetIndex its last column and GetFirstIndex its last row.
        /// </summary>
        internal static bool RangeIntersectsClip(PageMetrics aijRange, Region2 thisCell, int nSheetIndex)
        {
            // An object on another sheet can never overlap, so this check runs before any geometry
            // is built.
            if (nSheetIndex != aijRange.GetPageObject().GetSheet().Position())
            {
                return false;
            }

            // Goes on only when the block is not inverted (first row ≤ last row, first column ≤
            // last column). The object must also either be a chart series or have a nonzero drawn
            // area; a zero-area non-chart object is treated as not overlapping.
            if ((aijRange.GetPageNumber() <= aijRange.GetFirstIndex() && aijRange.GetLevel() <= aijRange.GetIndex()) && ((aijRange.GetPageObject() is br.ChartSeries) || ((aijRange.GetPageObject().GetRectangle().Width * aijRange.GetPageObject().GetRectangle().Height) != 0f)))
            {
                // Chart series skip the area test above, so their size is checked here through the
                // owning chart object instead. A zero width or height counts as no overlap.
                if (aijRange.GetPageObject() is br.ChartSeries)
                {
                    br.ChartSeries series = (br.ChartSeries)aijRange.GetPageObject();
                    if (((series.GetChart().GetChartObject().GetWidth() * series.GetChart().GetChartObject().GetHeight()) == 0))
                    {
                        return false;
                    }
                }

                // Builds an inclusive span, so the width is last minus first plus one. Example:
                // first column 2 and last column 4 give x = 2 and width 3.
                Rectangle rectangle = new Rectangle(aijRange.GetLevel(), aijRange.GetPageNumber(), ((aijRange.GetIndex() - aijRange.GetLevel()) + 1), ((aijRange.GetFirstIndex() - aijRange.GetPageNumber()) + 1));
                // The cell area is read the same inclusive way: Column is the left edge, Line the
                // top, Height acts as the last column and Width as the last line. Example: Column
                // 1 and Height 3 give width 3.
                Rectangle rectangle2 = new Rectangle(thisCell.Column, thisCell.Line, ((thisCell.Height - thisCell.Column) + 1), ((thisCell.Width - thisCell.Line) + 1));
                return rectangle.IntersectsWith(rectangle2);
            }
            return false;
        }

        /// <summary>
        /// Extracts a padding mask from the fourth section of a ';'-separated number format. It
        /// returns an entry carrying that mask and clAppFmt, or null when there is nothing to pad.
        /// bRest is set when a '*' is met in the section.
        /// </summary>
        internal static aya.EntryItem ParseWildcardMask(int iCount, CellStyle clPDFNumFmt, CellFormat clAppFmt, out bool bRest)
        {
            bRest = false;
            // A missing or empty format cannot hold a fourth section, so it ends here with no
            // entry.
            if ((clPDFNumFmt.NumberFormat() == null) || (clPDFNumFmt.NumberFormat() == ""))
            {
                return null;
            }

            // Any format containing '/' is left out of this padding logic and yields null.
            if (clPDFNumFmt.NumberFormat().IndexOf('/') != -1)
            {
                return null;
            }

            char[] separator = new char[1];
            separator[0] = ';';
            string[] strArray = clPDFNumFmt.NumberFormat().Split(separator);
            // Fewer than four sections means there is no fourth section to read.
            if (strArray.Length < 4)
            {
                return null;
            }

            // Walks the fourth section from its last character back to index 1; index 0 is never
            // examined by this loop. Characters are appended in the order visited, so the mask
            // comes out reversed.
            char[] chArray = strArray[3].ToCharArray();
            StringBuilder builder = new StringBuilder();
            int index = chArray.Length - 1;
            while (index > 0)
            {
                // A '?' is kept as padding and the scan moves on to the character before it.
                if (chArray[index] == '?')
                {
                    builder.Append(chArray[index]);
                }
                else
                {
                    // For any other character, the one before it decides the case: '*' switches to
                    // the forward rescan below, '_' keeps this character, and anything else ends
                    // the scan.
                    char previous = chArray[index - 1];
                    if (previous != '*')
                    {
                        if (previous != '_')
                        {
                            // Setting index to 0 makes the following decrement push it below 1,
                            // which ends the while loop.
                            index = 0;
                        }
                        else
                        {
                            // Keeps the character that follows '_'. The extra post-decrement plus
                            // the loop's own decrement step past the '_' itself. Example: for
                            // "a_)??" the scan collects "??" and then ')', giving "??)".
                            builder.Append(chArray[index--]);
                        }
                    }
                    else
                    {
                        // A '*' discards what was collected, flags bRest and rescans from the
                        // start of the section up to just before the '*'.
                        bRest = true;
                        builder = new StringBuilder();
                        for (int num2 = 0; num2 < (index - 1); num2++)
                        {
                            switch (chArray[num2])
                            {
                                case '_':
                                    // In the forward rescan, '_' is appended and the
                                    // post-increment plus the loop increment skip the character
                                    // after it.
                                    builder.Append(chArray[num2++]);
                                    continue;

                                case '?':
                                    builder.Append(chArray[num2]);
                                    continue;
                            }
                            // Any character other than '_' or '?' ends the forward rescan, because
                            // num2 now fails the loop test.
                            num2 = index;
                        }
                    }
                }
                index--;
            }
            // An empty mask means the section had no padding characters at its end, so null is
            // returned rather than an empty entry.
            if (builder.Length == 0)
            {
                return null;
            }

            aya.EntryItem entry = new aya.EntryItem();
            entry.pqh = clAppFmt;
            entry.pqg = builder.ToString();
            // Marks the entry as padding so later drawing treats pqg as a padding mask and not as
            // visible text.
            entry.pqj = civ.RunVisibility.Padding;
            return entry;
        }

        /// <summary>
        /// Does the same mask extraction as ParseWildcardMask, but picks the format section that
        /// applies to dVal's sign instead of always using the fourth section.
        /// </summary>
        internal static aya.EntryItem ParseSignedWildcardMask(double dVal, int iCount, CellStyle clPDFNumFmt, CellFormat clAppFmt, out bool bRest)
        {
            char[] chArray = null;
            bRest = false;
            if ((clPDFNumFmt.NumberFormat() == null) || (clPDFNumFmt.NumberFormat() == ""))
            {
                return null;
            }

            if (clPDFNumFmt.NumberFormat().IndexOf('/') != -1)
            {
                return null;
            }

            char[] separator = new char[1];
            separator[0] = ';';
            string[] strArray = clPDFNumFmt.NumberFormat().Split(separator);
            // A format with one section applies to every value, so the whole format string is
            // scanned.
            if (strArray.Length == 1)
            {
                chArray = clPDFNumFmt.NumberFormat().ToCharArray();
            }
            else if (strArray.Length == 2)
            {
                // With two sections, zero counts as positive and uses the first section. Only
                // negatives use the second.
                if (dVal >= 0)
                {
                    chArray = strArray[0].ToCharArray();
                }
                else
                {
                    chArray = strArray[1].ToCharArray();
                }
            }
            else if (strArray.Length >= 3)
            {
                // With three or more sections, zero gets its own third section. Example: "0;(0);-"
                // with dVal -2.5 scans "(0)", and with 0 it scans "-".
                if (dVal > 0.0)
                {
                    chArray = strArray[0].ToCharArray();
                }
                else if (dVal < 0.0)
                {
                    chArray = strArray[1].ToCharArray();
                }
                else
                {
                    chArray = strArray[2].ToCharArray();
                }
            }
            // From here the backward and forward scans match ParseWildcardMask step for step, so a
            // change to the scanning rules needs to be made in both methods.
            StringBuilder builder = new StringBuilder();
            int index = chArray.Length - 1;
            while (index > 0)
            {
                if (chArray[index] == '?')
                {
                    builder.Append(chArray[index]);
                }
                else
                {
                    char previous = chArray[index - 1];
                    if (previous != '*')
                    {
                        if (previous != '_')
                        {
                            index = 0;
                        }
                        else
                        {
                            builder.Append(chArray[index--]);
                        }
                    }
                    else
                    {
                        bRest = true;
                        builder = new StringBuilder();
                        for (int num2 = 0; num2 < (index - 1); num2++)
                        {
                            switch (chArray[num2])
                            {
                                case '_':
                                    builder.Append(chArray[num2++]);
                                    continue;

                                case '?':
                                    builder.Append(chArray[num2]);
                                    continue;
                            }
                            num2 = index;
                        }
                    }
                }
                index--;
            }
            if (builder.Length != 0)
            {
                aya.EntryItem entry = new aya.EntryItem();
                entry.pqh = clAppFmt;
                entry.pqg = builder.ToString();
                entry.pqj = civ.RunVisibility.Padding;
                return entry;
            }
            return null;
        }

        /// <summary>
        /// Builds a run of cChar long enough to fill iLength pixels without going past it. The
        /// count is how many whole character widths fit. Example: iLength 50 and a character 7
        /// pixels wide give 7 characters.
        /// </summary>
        internal static string RepeatCharacter(int iLength, char cChar, CellFormat fmt)
        {
            StringBuilder builder = new StringBuilder();
            // Measures one character at scale 1.0 with MeasureTextWidth, so the result is in the
            // same rounded-up pixel units as iLength.
            int num = MeasureTextWidth(cChar.ToString(), fmt, 1.0);
            int num2 = iLength / num;
            for (int i = 0; i < num2; i++)
            {
                builder.Append(cChar);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Style precedence is as follows. First, the style derived from fmtCond over clRangeIndex.
        /// Next, the entry that FindRunIndex finds for nIndex, if it has a reference. Then the filter entry
        /// that IndexOf finds for nSheet, if method_10 holds. Last, clDfltFmt. A lookup result of -1
        /// means there is no entry at that level.
        /// </summary>
        internal static CellStyle ResolveCellStyle(Worksheet2 clDoc, Cell fmtCond, int nIndex, int nSheet, CellStyle clDfltFmt, Region2 clRangeIndex)
        {
            if (fmtCond != null)
            {
                // A cell in fmtCond wins outright. Its style is cloned for clRangeIndex, passed as
                // Line, Column, Width, Height in that order.
                return fmtCond.CloneWithStyle(clRangeIndex.Line, clRangeIndex.Column, clRangeIndex.Width, clRangeIndex.Height);
            }

            // Looks up the run for nIndex in the cell store. That run's style is used only if it
            // actually carries a reference.
            int nCondCnfIndex = clDoc.CellStore().FindRunIndex(nIndex);
            if (nCondCnfIndex != -1)
            {
                EventList events = clDoc.CellStore().RunAt(nCondCnfIndex);
                if (events.HasReference())
                {
                    return events.GetReference();
                }
            }

            // nSheet is reused to hold the looked-up position, so the caller's original value is
            // no longer available past this line.
            nSheet = clDoc.GetCellStore().IndexOf(nSheet);
            if (nSheet != -1)
            {
                buu.CellFormatBuilder instanceFromFilter = clDoc.GetCellStore().GetAt(nSheet);
                if (instanceFromFilter.HasStyle())
                {
                    return instanceFromFilter.GetStyle();
                }
            }
            return clDfltFmt;
        }

        /// <summary>
        /// Produces a fresh style for an area. It starts from the style resolved for the cell at
        /// the area's first line and column, then strips all four borders, so the fill and number
        /// format carry over but no border lines are drawn.
        /// </summary>
        internal static CellStyle CreateMergedStyle(Worksheet2 clDoc, int nStartHeaderRow, int nEndHeaderRow, int nStartFooterRow, int nEndFooterRow, Region2 rcAppearRange)
        {
            // A new style built from the page setup is the target. CopyFrom fills it, so the
            // resolved style object itself is never edited when the borders are cleared.
            CellStyle b = new CellStyle(clDoc.GetPageSetup());
            Cell fmtCondition = clDoc.FindCell(rcAppearRange.Line, rcAppearRange.Column);
            // The four row arguments become the range handed to ResolveCellStyle. That range is
            // only used when a cell is found at the area's first line and column.
            Region2 headerRange = new Region2(nStartHeaderRow, nEndHeaderRow, nStartFooterRow, nEndFooterRow);
            // rcAppearRange.Line is the run index and rcAppearRange.Height the filter index. The
            // page setup's default style is the last fallback.
            CellStyle item = ResolveCellStyle(clDoc, fmtCondition, rcAppearRange.Line, rcAppearRange.Height, clDoc.GetPageSetup().GetDefaultStyle(), headerRange);
            fmtCondition = clDoc.FindCell(rcAppearRange.Width, rcAppearRange.Height);
            b.CopyFrom(item);
            // The borders are cleared one edge at a time. All four edges are set to None so none
            // of the copied borders survive.
            b.Borders().GetSlot(atl.BorderEdge.Top).SetLineStyle(ajs.BorderLineStyle.None);
            b.Borders().GetSlot(atl.BorderEdge.Bottom).SetLineStyle(ajs.BorderLineStyle.None);
            b.Borders().GetSlot(atl.BorderEdge.Left).SetLineStyle(ajs.BorderLineStyle.None);
            b.Borders().GetSlot(atl.BorderEdge.Right).SetLineStyle(ajs.BorderLineStyle.None);
            return b;
        }

        /// <summary>
        /// Returns a two-element array: index 0 is a horizontal factor and index 1 a vertical
        /// factor. They are chosen from the workbook's default font name and rounded size and, for
        /// most fonts, the page's horizontal DPI. The branches are tested in order and the first
        /// match wins. Some compare the whole font name and others only a prefix.
        /// </summary>
        internal static double[] GetScaleFactors(Sheet thisAppear)
        {
            CellFormat appRange = thisAppear.BookName().Worksheets().GetDefaultFont();
            // Both factors start at 1, and that value is returned unchanged when the first font
            // branch matches but the size is not 10, 11 or 12, because that switch has no default.
            double num = 1;
            double dblToDevice = 1;
            if (appRange.GetFontName() == FeatureFlags.atbh(298348))
            {
                switch (appRange.GetFontSizeRounded())
                {
                    case 10:
                        num = 1.1186943620178043;
                        dblToDevice = 1.0214285714285714;
                        break;

                    case 11:
                        num = 1.0505836575875487;
                        dblToDevice = 0.940809968847352;
                        break;

                    case 12:
                        num = 1.0103703703703704;
                        dblToDevice = 0.9439024390243902;
                        break;
                }
            }
            else if ((appRange.GetFontName() == FeatureFlags.atbh(298382)) && (appRange.GetFontSizeRounded() == 10))
            {
                // For this font the pair depends on the horizontal DPI. A DPI not listed takes the
                // default case, so a pair is always set.
                switch (thisAppear.ActiveRows().GetHorizontalDpi())
                {
                    case 100:
                        num = 0.9600591715976331;
                        dblToDevice = 1.0163934426229508;
                        break;

                    case 96:
                        num = 1.001543209876543;
                        dblToDevice = 0.9422492401215805;
                        break;

                    case 600:
                        num = 0.9614814814814815;
                        dblToDevice = 1.0276243093922652;
                        break;

                    case 200:
                        num = 0.9600591715976331;
                        dblToDevice = 1.0449438202247192;
                        break;

                    case 120:
                        num = 1.0268987341772151;
                        dblToDevice = 1.0356347438752784;
                        break;

                    default:
                        num = 0.9614814814814815;
                        dblToDevice = 1.0367892976588629;
                        break;
                }
            }
            else if ((appRange.GetFontName() == FeatureFlags.atbh(298400)) && (appRange.GetFontSizeRounded() == 12))
            {
                num = 1;
                dblToDevice = 1.0238095238095237;
            }
            else if ((appRange.GetFontName() == FeatureFlags.atbh(298418)) && (appRange.GetFontSizeRounded() == 11))
            {
                switch (thisAppear.ActiveRows().GetHorizontalDpi())
                {
                    case 100:
                        num = 0.9600591715976331;
                        dblToDevice = 0.9126594700686947;
                        break;

                    case 96:
                        num = 1.001543209876543;
                        dblToDevice = 0.950920245398773;
                        break;

                    case 600:
                        num = 1.0700389105058365;
                        dblToDevice = 0.9666666666666667;
                        break;

                    case 200:
                        num = 1.0962837837837838;
                        dblToDevice = 0.9607438016528925;
                        break;

                    case 120:
                        num = 1.0268987341772151;
                        dblToDevice = 0.9198813056379822;
                        break;

                    default:
                        num = 1.0518638573743921;
                        dblToDevice = 0.9607438016528925;
                        break;
                }
            }
            else if (appRange.GetFontName().StartsWith(FeatureFlags.atbh(298436)) && (appRange.GetFontSizeRounded() == 9))
            {
                switch (thisAppear.ActiveRows().GetHorizontalDpi())
                {
                    case 100:
                        num = 1.1151202749140894;
                        dblToDevice = 1.024229074889868;
                        break;

                    case 96:
                        num = 1.001543209876543;
                        dblToDevice = 1.0010764262648009;
                        break;

                    case 600:
                        num = 1.0156494522691706;
                        dblToDevice = 0.908203125;
                        break;

                    case 200:
                        num = 1.0384;
                        dblToDevice = 0.9281437125748503;
                        break;

                    case 120:
                        num = 1.0709570957095709;
                        dblToDevice = 0.9597523219814241;
                        break;

                    default:
                        num = 1.0140625;
                        dblToDevice = 0.9393939393939394;
                        break;
                }
            }
            else if (appRange.GetFontName().StartsWith(FeatureFlags.atbh(298444)) && (appRange.GetFontSizeRounded() == 10))
            {
                switch (thisAppear.ActiveRows().GetHorizontalDpi())
                {
                    case 100:
                        num = 0.9600591715976331;
                        dblToDevice = 1.0208562019758507;
                        break;

                    case 96:
                        num = 1.001543209876543;
                        dblToDevice = 1.0010764262648009;
                        break;

                    case 600:
                        num = 0.9614814814814815;
                        dblToDevice = 0.9309309309309309;
                        break;

                    case 200:
                        num = 0.9600591715976331;
                        dblToDevice = 0.9607438016528925;
                        break;

                    case 120:
                        num = 1.0268987341772151;
                        dblToDevice = 1;
                        break;

                    default:
                        num = 0.9614814814814815;
                        dblToDevice = 0.9607438016528925;
                        break;
                }
            }
            else if (appRange.GetFontName().StartsWith(FeatureFlags.atbh(298452)) && (appRange.GetFontSizeRounded() == 11))
            {
                switch (thisAppear.ActiveRows().GetHorizontalDpi())
                {
                    case 100:
                        num = 0.9600591715976331;
                        dblToDevice = 0.9607438016528925;
                        break;

                    case 96:
                        num = 1.001543209876543;
                        dblToDevice = 1.0010764262648009;
                        break;

                    case 600:
                        num = 0.921875;
                        dblToDevice = 0.908203125;
                        break;

                    case 200:
                        num = 0.9600591715976331;
                        dblToDevice = 0.9337349397590361;
                        break;

                    case 120:
                        num = 0.9001386962552012;
                        dblToDevice = 0.9337349397590361;
                        break;

                    default:
                        num = 0.921875;
                        dblToDevice = 0.9253731343283582;
                        break;
                }
            }
            else if (appRange.GetFontName().StartsWith(FeatureFlags.atbh(298460)) && (appRange.GetFontSizeRounded() == 12))
            {
                switch (thisAppear.ActiveRows().GetHorizontalDpi())
                {
                    case 100:
                        num = 1.0798668885191347;
                        dblToDevice = 1.0108695652173914;
                        break;

                    case 96:
                        num = 1.001543209876543;
                        dblToDevice = 1.0010764262648009;
                        break;

                    case 600:
                        num = 1.001543209876543;
                        dblToDevice = 0.9272183449651047;
                        break;

                    case 200:
                        num = 1.020440251572327;
                        dblToDevice = 0.9346733668341709;
                        break;

                    case 120:
                        num = 1;
                        dblToDevice = 0.96875;
                        break;

                    default:
                        num = 1.001543209876543;
                        dblToDevice = 0.9441624365482234;
                        break;
                }
            }
            else if ((appRange.GetFontName() == FeatureFlags.atbh(298468)) && (appRange.GetFontSizeRounded() == 9))
            {
                switch (thisAppear.ActiveRows().GetHorizontalDpi())
                {
                    case 100:
                        num = 0.9600591715976331;
                        dblToDevice = 1.0208562019758507;
                        break;

                    case 96:
                        num = 1.001543209876543;
                        dblToDevice = 1.0010764262648009;
                        break;

                    case 600:
                        num = 0.9481481481481482;
                        dblToDevice = 0.9309309309309309;
                        break;

                    case 200:
                        num = 0.9600591715976331;
                        dblToDevice = 0.93;
                        break;

                    case 120:
                        num = 0.9127988748241913;
                        dblToDevice = 0.9002904162633107;
                        break;

                    default:
                        num = 0.9614814814814815;
                        dblToDevice = 0.9607438016528925;
                        break;
                }
            }
            else if ((appRange.GetFontName() == FeatureFlags.atbh(298482)) && (appRange.GetFontSizeRounded() == 10))
            {
                num = 1.0521920668058455;
                dblToDevice = 0.9679144385026738;
            }
            else if ((appRange.GetFontName() == FeatureFlags.atbh(298496)) && (appRange.GetFontSizeRounded() == 11))
            {
                switch (thisAppear.ActiveRows().GetHorizontalDpi())
                {
                    case 100:
                        num = 0.9600591715976331;
                        dblToDevice = 0.9099804305283757;
                        break;

                    case 96:
                        num = 1.001543209876543;
                        dblToDevice = 0.9480122324159022;
                        break;

                    case 600:
                        num = 1.020440251572327;
                        dblToDevice = 0.9617373319544984;
                        break;

                    case 200:
                        num = 1.020440251572327;
                        dblToDevice = 0.9607438016528925;
                        break;

                    case 120:
                        num = 1;
                        dblToDevice = 0.96875;
                        break;

                    default:
                        num = 1.0417335473515248;
                        dblToDevice = 0.9779179810725552;
                        break;
                }
            }
            else if ((appRange.GetFontName() == FeatureFlags.atbh(298510)) && (appRange.GetFontSizeRounded() == 8))
            {
                num = 0.9866369710467706;
                dblToDevice = 0.90625;
            }
            else if ((appRange.GetFontName() == FeatureFlags.atbh(298524)) && (appRange.GetFontSizeRounded() == 9))
            {
                num = 1.0807600950118765;
                dblToDevice = 1.0551470588235294;
            }
            else if ((appRange.GetFontName() == FeatureFlags.atbh(298540)) && (appRange.GetFontSizeRounded() == 10))
            {
                num = 1.055363321799308;
                dblToDevice = 1.013840830449827;
            }
            else if ((appRange.GetFontName() == FeatureFlags.atbh(298558)) && (appRange.GetFontSizeRounded() == 8))
            {
                num = 0.9607201309328969;
                dblToDevice = 0.9396551724137931;
            }
            else if ((appRange.GetFontName() == FeatureFlags.atbh(298576)) && (appRange.GetFontSizeRounded() == 12))
            {
                num = 0.995850622406639;
                dblToDevice = 0.983402489626556;
            }
            else if ((appRange.GetFontName() == FeatureFlags.atbh(298596)) && (appRange.GetFontSizeRounded() == 10))
            {
                num = 1.0260416666666667;
                dblToDevice = 1;
            }
            else if ((appRange.GetFontName() == FeatureFlags.atbh(298612)) && (appRange.GetFontSizeRounded() == 8))
            {
                num = 0.9006410256410257;
                dblToDevice = 0.9548387096774194;
            }
            else
            {
                // No font branch matched, so the pair depends on DPI alone. Example: a 96 DPI page
                // gives 1.001543209876543 and 1.0010764262648009.
                switch (thisAppear.ActiveRows().GetHorizontalDpi())
                {
                    case 100:
                        num = 1.0944350758853287;
                        dblToDevice = 0.9607438016528925;
                        break;

                    case 96:
                        num = 1.001543209876543;
                        dblToDevice = 1.0010764262648009;
                        break;

                    case 600:
                        num = 1.0535714285714286;
                        dblToDevice = 0.9707724425887265;
                        break;

                    case 200:
                        num = 1.0962837837837838;
                        dblToDevice = 0.9883103081827843;
                        break;

                    case 120:
                        num = 1.0268987341772151;
                        dblToDevice = 0.9883103081827843;
                        break;

                    default:
                        num = 1.0518638573743921;
                        dblToDevice = 0.9799789251844047;
                        break;
                }
            }
            // Index 0 holds the horizontal factor and index 1 the vertical factor.
            // ComputeAutoScale relies on this order.
            double[] scales = new double[2];
            scales[0] = num;
            scales[1] = dblToDevice;
            return scales;
        }

        /// <summary>
        /// Returns the horizontal and vertical print scale as a two-element array. A fixed
        /// percentage, or no fit-to-page counts, applies that percentage to GetScaleFactors.
        /// Fit-to-pages settings compute ratios from column sizes and then cap them by those base
        /// factors.
        /// </summary>
        internal static double[] ComputeAutoScale(Sheet thisAppear, double dFontSize, double dMarginScale, int nStartCol, int nEndCol, int nStartRow, int nEndRow, int nStartFreezeCol, int nEndFreezeCol, int nStartFreezeRow, int nEndFreezeRow)
        {
            Worksheet2 data = thisAppear.SheetData();
            double[] array = new double[2];
            array[0] = 1.0;
            array[1] = 1.0;
            PageSetup pageSetup = thisAppear.ActiveRows();
            double[] firstScale = GetScaleFactors(thisAppear);
            double num6 = 0.0;
            double num7 = 0.0;
            // Fixed scaling applies. This is also the path taken when both fit-to-page counts are
            // zero, since nothing can be fitted then. Example: scale 80 and base factors [1.05,
            // 0.94] give [0.84, 0.752].
            if (pageSetup.GetUsesScale() || ((pageSetup.GetFitToPagesTall() == 0) && (pageSetup.GetFitToPagesWide() == 0)))
            {
                double scale = pageSetup.GetScale() / 100.0;
                array[0] = scale * firstScale[0];
                array[1] = scale * firstScale[1];
                return array;
            }
            if (pageSetup.GetFitToPagesWide() != 0)
            {
                // Sums the sizes of the repeated span given by the freeze-row bounds, in the same
                // points units ComputeWidthScale adds up. A negative index stops the sum, so -1
                // bounds add nothing.
                for (int i = nStartFreezeRow; i <= nEndFreezeRow; i++)
                {
                    if (i < 0)
                    {
                        break;
                    }
                    num6 += data.GetColumnWidthRatio(i) * 72.0;
                }
                // ComputeWidthScale folds this repeated size into every extra page wide. Its
                // result is floored at 0.1 so a huge span never shrinks output to nothing.
                array[0] = ComputeWidthScale(thisAppear, dFontSize, nStartCol, nEndCol, num6);
                if (array[0] < 0.1)
                {
                    array[0] = 0.1;
                }
            }
            if (pageSetup.GetFitToPagesTall() != 0)
            {
                // Sums the repeated span given by the freeze-column bounds; a negative index stops
                // the sum early.
                for (int j = nStartFreezeCol; j <= nEndFreezeCol; j++)
                {
                    if (j < 0)
                    {
                        break;
                    }
                    num7 += data.GetColumnWidthInInchesOf(j) * 72.0;
                }
                // Converts the summed size by 72/96 before it is handed on as the repeated height.
                // Example: 96 becomes 72.
                num7 = (num7 / 96.0) * 72.0;
                // Floored at 0.1 for the same reason as the width ratio.
                array[1] = ComputeHeightScale(thisAppear, dMarginScale, nStartRow, nEndRow, num7);
                if (array[1] < 0.1)
                {
                    array[1] = 0.1;
                }
            }
            // The smaller ratio is the one that must hold for the sheet to fit both ways.
            double num8 = Math.Min(array[0], array[1]);
            // If fitting would need more than the smaller base factor, the base factors are used
            // instead, so fit-to-page never scales output up.
            if (num8 > Math.Min(firstScale[0], firstScale[1]))
            {
                array[0] = firstScale[0];
                array[1] = firstScale[1];
            }
            else if (num8 > 1.0)
            {
                // Only reached when the base factors are both at least num8. The base array itself
                // is returned here, not a copy.
                array = firstScale;
            }
            else
            {
                // For a one-page-by-one-page fit where the two ratios differ by less than 15% of
                // the width ratio, each axis keeps its own ratio. Example: 0.80 and 0.75 differ by
                // 6.25%, so both stay.
                if ((pageSetup.GetFitToPagesTall() == pageSetup.GetFitToPagesWide()) && (pageSetup.GetFitToPagesWide() == 1) && (Math.Abs((array[0] - array[1]) / array[0]) < 0.15))
                {
                    return array;
                }
                array[0] = num8;
                // Otherwise the smaller ratio is applied to both axes, keeping the base factors'
                // vertical-to-horizontal proportion. Example: base [1.0, 0.96] and num8 0.8 give
                // [0.8, 0.768].
                array[1] = (firstScale[1] / firstScale[0]) * array[0];
            }
            return array;
        }

        /// <summary>
        /// Returns the ratio of the width available across all pages wide to the width the columns
        /// need. It returns 0 when fixed scaling is on or the needed width is zero;
        /// ComputeAutoScale then clamps that 0 to 0.1.
        /// </summary>
        internal static double ComputeWidthScale(Sheet thisAppear, double dFontSize, int nStart, int nEnd, double dSumWidth)
        {
            double num = 0.0;
            double num2 = 0.0;
            Worksheet2 data = thisAppear.SheetData();
            PageSetup pageSetup = thisAppear.ActiveRows();
            if (pageSetup.GetUsesScale())
            {
                return num;
            }
            for (int i = nStart; i <= nEnd; i++)
            {
                // Adds each column's size from nStart to nEnd, inclusive, as the ratio from
                // GetColumnWidthRatio times 72.
                num2 += data.GetColumnWidthRatio(i) * 72.0;
            }
            // Every page after the first repeats the span of width dSumWidth, so that width is
            // added once per extra page.
            num2 += dSumWidth * (pageSetup.GetFitToPagesWide() - 1);
            if (num2 != 0.0)
            {
                // Example: 2 pages wide, dFontSize 540 per page, columns totalling 900 and a
                // repeated width of 100 give 2 × 540 / 1000 = 1.08.
                num = (pageSetup.GetFitToPagesWide() * dFontSize) / num2;
            }
            return num;
        }

        /// <summary>
        /// Same ratio as ComputeWidthScale for the pages-tall count, using dMarginScale as the size
        /// available per page and dSumHeight as the span repeated on each extra page.
        /// </summary>
        internal static double ComputeHeightScale(Sheet thisAppear, double dMarginScale, int nStart, int nEnd, double dSumHeight)
        {
            double num = 0.0;
            double num2 = 0.0;
            Worksheet2 data = thisAppear.SheetData();
            PageSetup pageSetup = thisAppear.ActiveRows();
            if (pageSetup.GetUsesScale())
            {
                return num;
            }
            // Sums GetColumnWidthInInchesOf(i) × 72 for nStart to nEnd inclusive.
            for (int i = nStart; i <= nEnd; i++)
            {
                num2 += data.GetColumnWidthInInchesOf(i) * 72.0;
            }
            // Each extra page tall repeats dSumHeight once. Example: 3 pages tall adds 2 ×
            // dSumHeight.
            num2 += dSumHeight * (pageSetup.GetFitToPagesTall() - 1);
            if (num2 != 0.0)
            {
                num = (pageSetup.GetFitToPagesTall() * dMarginScale) / num2;
            }
            return num;
        }

        /// <summary>
        /// Gives the printable width and height in points: paper size minus both margins on that
        /// axis, times 72. Example: 8.5 wide with 0.75 left and right margins gives 7.0 × 72 = 504.
        /// </summary>
        internal static void GetContentArea(Sheet thisAppear, out double dAvailWidth, out double dAvailHeight, double dCellWidth, double dCellHeight)
        {
            PageSetup pageSetup = thisAppear.ActiveRows();
            dAvailWidth = (dCellWidth - (pageSetup.GetLeftMarginInches() + pageSetup.GetRightMarginInches())) * 72.0;
            dAvailHeight = (dCellHeight - (pageSetup.GetTopMarginInches() + pageSetup.GetBottomMarginInches())) * 72.0;
        }

        /// <summary>
        /// Returns the paper's width and height for the page setup's paper size, rounded to two
        /// decimal places where Math.Round is applied. Example: the A4 width 8.267716… becomes
        /// 8.27.
        /// </summary>
        internal static void GetPaperSize(PageSetup thisPageSetup, out double dWidth, out double dHeight)
        {
            switch (thisPageSetup.GetPaperSize())
            {
                case cja.PaperSize.LETTER:
                    dWidth = Math.Round(8.5, 2);
                    dHeight = 11.0;
                    break;

                case cja.PaperSize.LETTER_SMALL:
                    dWidth = Math.Round(8.5, 2);
                    dHeight = 11.0;
                    break;

                case cja.PaperSize.TABLOID:
                    dWidth = 11.0;
                    dHeight = 17.0;
                    break;

                case cja.PaperSize.LEDGER:
                    dWidth = 17.0;
                    dHeight = 11.0;
                    break;

                case cja.PaperSize.LEGAL:
                    dWidth = Math.Round(8.5, 2);
                    dHeight = 14.0;
                    break;

                case cja.PaperSize.STATEMENT:
                    dWidth = 5.5;
                    dHeight = 8.5;
                    break;

                case cja.PaperSize.EXECUTIVE:
                    dWidth = Math.Round(7.5, 2);
                    dHeight = Math.Round(10.5, 2);
                    break;

                case cja.PaperSize.A3:
                    dWidth = Math.Round(11.692913385826772, 2);
                    dHeight = Math.Round(16.535433070866144, 2);
                    break;

                case cja.PaperSize.A4:
                    dWidth = Math.Round(8.267716535433072, 2);
                    dHeight = Math.Round(11.692913385826772, 2);
                    break;

                case cja.PaperSize.A4_SMALL:
                    dWidth = Math.Round(8.267716535433072, 2);
                    dHeight = Math.Round(11.692913385826772, 2);
                    break;

                case cja.PaperSize.A5:
                    dWidth = Math.Round(5.826771653543307, 2);
                    dHeight = Math.Round(8.267716535433072, 2);
                    break;

                case cja.PaperSize.B4:
                    dWidth = Math.Round(9.84251968503937, 2);
                    dHeight = Math.Round(13.937007874015748, 2);
                    break;

                case cja.PaperSize.B5:
                    dWidth = Math.Round(7.165354330708662, 2);
                    dHeight = Math.Round(10.118110236220472, 2);
                    break;

                case cja.PaperSize.FOLIO:
                    dWidth = Math.Round(8.5, 2);
                    dHeight = 13.0;
                    break;

                case cja.PaperSize.QUARTO:
                    dWidth = Math.Round(8.46456692913386, 2);
                    dHeight = Math.Round(10.826771653543307, 2);
                    break;

                case cja.PaperSize.SIZE_10X14:
                    dWidth = 10.0;
                    dHeight = 14.0;
                    break;

                case cja.PaperSize.SIZE_11X17:
                    dWidth = 11.0;
                    dHeight = 17.0;
                    break;

                case cja.PaperSize.NOTE:
                    dWidth = Math.Round(8.5, 2);
                    dHeight = 11.0;
                    break;

                case cja.PaperSize.ENVELOPE_9:
                    dWidth = Math.Round(3.875, 2);
                    dHeight = Math.Round(8.875, 2);
                    break;

                case cja.PaperSize.ENVELOPE_10:
                    dWidth = Math.Round(4.125, 2);
                    dHeight = Math.Round(9.5, 2);
                    break;

                case cja.PaperSize.ENVELOPE_11:
                    dWidth = Math.Round(4.5, 2);
                    dHeight = Math.Round(10.375, 2);
                    break;

                case cja.PaperSize.ENVELOPE_12:
                    dWidth = Math.Round(4.75, 2);
                    dHeight = 11.0;
                    break;

                case cja.PaperSize.ENVELOPE_14:
                    dWidth = 5.0;
                    dHeight = Math.Round(11.5, 2);
                    break;

                case cja.PaperSize.C_SHEET:
                    dWidth = Math.Round(17.0, 2);
                    dHeight = Math.Round(22.0, 2);
                    break;

                case cja.PaperSize.D_SHEET:
                    dWidth = Math.Round(22.0, 2);
                    dHeight = Math.Round(34.0, 2);
                    break;

                case cja.PaperSize.E_SHEET:
                    dWidth = Math.Round(34.0, 2);
                    dHeight = Math.Round(44.0, 2);
                    break;

                case cja.PaperSize.DL_ENVELOPE:
                    dWidth = Math.Round(4.330708661417323, 2);
                    dHeight = Math.Round(8.661417322834646, 2);
                    break;

                case cja.PaperSize.C5_ENVELOPE:
                    dWidth = Math.Round(6.377952755905512, 2);
                    dHeight = Math.Round(9.015748031496063, 2);
                    break;

                case cja.PaperSize.C3_ENVELOPE:
                    dWidth = Math.Round(12.755905511811024, 2);
                    dHeight = Math.Round(18.031496062992126, 2);
                    break;

                case cja.PaperSize.C4_ENVELOPE:
                    dWidth = Math.Round(9.015748031496063, 2);
                    dHeight = Math.Round(12.755905511811024, 2);
                    break;

                case cja.PaperSize.C6_ENVELOPE:
                    dWidth = Math.Round(4.488188976377953, 2);
                    dHeight = Math.Round(6.377952755905512, 2);
                    break;

                case cja.PaperSize.C65_ENVELOPE:
                    dWidth = Math.Round(4.488188976377953, 2);
                    dHeight = Math.Round(9.015748031496063, 2);
                    break;

                case cja.PaperSize.B4_ENVELOPE:
                    dWidth = Math.Round(9.84251968503937, 2);
                    dHeight = Math.Round(13.89763779527559, 2);
                    break;

                case cja.PaperSize.B5_ENVELOPE:
                    dWidth = Math.Round(6.929133858267717, 2);
                    dHeight = Math.Round(9.84251968503937, 2);
                    break;

                case cja.PaperSize.B6_ENVELOPE:
                    dWidth = Math.Round(6.929133858267717, 2);
                    dHeight = Math.Round(4.921259842519685, 2);
                    break;

                case cja.PaperSize.ITALY_ENVELOPE:
                    dWidth = Math.Round(4.330708661417323, 2);
                    dHeight = Math.Round(9.05511811023622, 2);
                    break;

                case cja.PaperSize.MONARCH_ENVELOPE:
                    dWidth = Math.Round(3.875, 2);
                    dHeight = Math.Round(7.5, 2);
                    break;

                case cja.PaperSize.PERSONAL_ENVELOPE:
                    dWidth = Math.Round(3.625, 2);
                    dHeight = Math.Round(6.5, 2);
                    break;

                case cja.PaperSize.US_STANDARD_FANFOLD:
                    dWidth = Math.Round(14.875, 2);
                    dHeight = 11.0;
                    break;

                case cja.PaperSize.GERMAN_STANDARD_FANFOLD:
                    dWidth = Math.Round(8.5, 2);
                    dHeight = 12.0;
                    break;

                case cja.PaperSize.GERMAN_LEGAL_FANFOLD:
                    dWidth = Math.Round(8.5, 2);
                    dHeight = 13.0;
                    break;

                case cja.PaperSize.LETTER_ROTATED:
                    dWidth = 11.0;
                    dHeight = Math.Round(8.5, 2);
                    break;

                // Any paper size not listed falls back to the same dimensions as A4, so both
                // outputs are always assigned.
                default:
                    dWidth = Math.Round(8.267716535433072, 2);
                    dHeight = Math.Round(11.692913385826772, 2);
                    break;
            }
            // When GetColorMode reports Landscape, width and height are swapped. This happens
            // after rounding, so Letter becomes 11 × 8.5.
            if (thisPageSetup.GetColorMode() == ki.ColorMode.Landscape)
            {
                double num = dWidth;
                dWidth = dHeight;
                dHeight = num;
            }
        }

        /// <summary>
        /// Returns true when a style would draw anything beyond the default. That covers a
        /// background colour different from the default's, any fill pattern, or a line style on any
        /// of the four border edges. A null style draws nothing and returns false.
        /// </summary>
        internal static bool HasAnyBorder(CellStyle _fmt, CellStyle _dfltFmt)
        {
            if (_fmt == null)
            {
                return false;
            }
            // Colours are compared by ARGB value, so two Color values naming the same colour in
            // different ways still count as equal.
            if ((_fmt.BackgroundColor().ToArgb() != _dfltFmt.BackgroundColor().ToArgb()) || (_fmt.FillPattern() != kpu.None))
            {
                return true;
            }
            // Without a borders object there are no edges to check. This test must come before the
            // Borders() calls below.
            if (_fmt.GetBordersIfPresent() == null)
            {
                return false;
            }
            // Bottom, right and top are checked together; when all are None the result depends
            // only on the left edge.
            if ((_fmt.Borders().GetSlot(atl.BorderEdge.Bottom).GetLineStyle() == ajs.BorderLineStyle.None) && (_fmt.Borders().GetSlot(atl.BorderEdge.Right).GetLineStyle() == ajs.BorderLineStyle.None) && (_fmt.Borders().GetSlot(atl.BorderEdge.Top).GetLineStyle() == ajs.BorderLineStyle.None))
            {
                return _fmt.Borders().GetSlot(atl.BorderEdge.Left).GetLineStyle() != ajs.BorderLineStyle.None;
            }
            return true;
        }

        /// <summary>
        /// Turns range text into a list of Extent values. A table-column reference becomes a single
        /// resolved extent, a comma list gives one extent per part, and anything else gives one
        /// extent.
        /// </summary>
        internal static ArrayList ParseCellList(string sRange, Sheet thisAppear)
        {
            ArrayList list = new ArrayList();
            // Text ending in this suffix is first tried as a table-column reference. If encoding
            // reports an error, it falls through to the normal address parsing below.
            if (sRange.EndsWith(FeatureFlags.atbh(298642)))
            {
                bool bError = false;
                byte[] data = bjd.ArrayFormulaReader.EncodeTableColumnReference(thisAppear.Book(), thisAppear.SheetIndex(), 0, 0, sRange, cet.BorderStyle2.None, out bError);
                if (!bError)
                {
                    // Elements 1 to 4 of the resolved array are first row, first column, last row
                    // and last column; element 0 is not used here.
                    int[] numArray = bjd.ArrayFormulaReader.ResolveTableColumnReference(thisAppear.Book(), data, 0, 0, 0);
                    Extent extent = new Extent();
                    extent.RowStart = numArray[1];
                    extent.ColumnStart = numArray[2];
                    extent.RowEnd = numArray[3];
                    extent.ColumnEnd = numArray[4];
                    list.Add(extent);
                    return list;
                }
            }
            if (sRange.IndexOf(',') != -1)
            {
                string[] strArray = FormulaHelpers.SplitCommaList(sRange);
                // When SplitCommaList returns null the whole string is parsed as one address, so a
                // comma alone does not force a split.
                if (strArray != null)
                {
                    for (int i = 0; i < strArray.Length; i++)
                    {
                        list.Add(ParseSingleAddress(strArray[i], thisAppear));
                    }
                    return list;
                }
                list.Add(ParseSingleAddress(sRange, thisAppear));
                return list;
            }
            list.Add(ParseSingleAddress(sRange, thisAppear));
            return list;
        }

        /// <summary>
        /// Resolves a named range, optionally followed by a '[' suffix, to an Extent. All four
        /// bounds start at -1, and that result is returned when no outline entry has the name.
        /// </summary>
        internal static Extent ParseAddressRange(string sName, Sheet thisAppear)
        {
            Extent extent = new Extent();
            extent.RowEnd = -1;
            extent.ColumnEnd = -1;
            extent.ColumnStart = -1;
            extent.RowStart = -1;
            // Everything before the first '[' is the name and the rest, '[' included, is the
            // suffix. Without '[' the suffix stays empty.
            int index = sName.IndexOf('[');
            string input = "";
            string text2 = "";
            if (index < 0)
            {
                input = sName;
            }
            else
            {
                input = sName.Substring(0, index);
                text2 = sName.Substring(index);
            }
            Owners.ActionKey key = null;
            // The loop does not stop at the first match, so if several entries share a display
            // name the last one wins.
            foreach (Owners.ActionKey candidate in thisAppear.EnsureOutline())
            {
                if (candidate.GetDisplayName() == input)
                {
                    key = candidate;
                }
            }
            if (key != null)
            {
                // A bare name covers the entry's full first-to-last row and column bounds.
                if (text2.Length == 0)
                {
                    extent.ColumnStart = key.FirstColumn();
                    extent.RowStart = key.FirstRow();
                    extent.ColumnEnd = key.LastColumn();
                    extent.RowEnd = key.LastRow();
                }
                else
                {
                    // The suffix is tested first against this pattern. The second pattern is tried
                    // only when it fails.
                    Regex regex = new Regex(FeatureFlags.atbh(298648));
                    Match match = regex.Match(text2);
                    if (!match.Success)
                    {
                        regex = new Regex(FeatureFlags.atbh(298678));
                        Match match2 = regex.Match(text2);
                        if (!match2.Success)
                        {
                            // A suffix that matches neither pattern falls back to the entry's
                            // whole range bounds.
                            return key.GetRange().GetBounds();
                        }
                        string value = match2.Groups[1].Value;
                        // Narrows the extent to the one column whose item name equals the captured
                        // text. If several items match, the last one wins.
                        foreach (SheetItem item in key.GetItems())
                        {
                            if (item.Name() == value)
                            {
                                extent = key.GetRange().GetBounds();
                                extent.ColumnStart = extent.ColumnEnd = item.AbsoluteIndex();
                            }
                        }
                    }
                    // The first pattern's capture picks one of three row choices: the header rows
                    // only, the entry's full bounds, or a single row. All three span the entry's
                    // full columns.
                    string str3 = match.Groups[1].Value;
                    if (str3 == FeatureFlags.atbh(298708))
                    {
                        extent.RowStart = key.FirstRow();
                        // This span is GetHeaderRowCount rows long, starting at wal. Example: wal 4 with a
                        // count of 3 gives rows 4 to 6.
                        extent.RowEnd = (extent.RowStart + key.GetHeaderRowCount()) - 1;
                        extent.ColumnStart = key.FirstColumn();
                        extent.ColumnEnd = key.LastColumn();
                    }
                    else if (str3 == FeatureFlags.atbh(298726))
                    {
                        extent.RowStart = key.FirstRow();
                        extent.ColumnStart = key.FirstColumn();
                        extent.ColumnEnd = key.LastColumn();
                        extent.RowEnd = key.LastRow();
                    }
                    else if (str3 == FeatureFlags.atbh(298736))
                    {
                        int num2 = -1;
                        int num3 = -1;
                        // The single row comes from parsing the sheet's ScenarioNameOrDefault
                        // value as a cell address; only its row output is used.
                        SpreadsheetUtils.ParseCellAddress(thisAppear.ScenarioNameOrDefault(), out num2, out num3);
                        extent.RowStart = extent.RowEnd = num2;
                        extent.ColumnStart = key.FirstColumn();
                        extent.ColumnEnd = key.LastColumn();
                    }
                }
            }
            return extent;
        }

        /// <summary>
        /// Parses one address with '$' signs removed. The forms are: row span such as "3:5", column
        /// span in letters, two cell addresses joined by ':', one cell address, or a name. Unused
        /// row or column bounds are set to -1.
        /// </summary>
        internal static Extent ParseSingleAddress(string sRange, Sheet thisAppear)
        {
            sRange = sRange.Replace("$", "");
            // Only the first ':' splits the text; both sides are trimmed.
            Regex regex = new Regex(":");
            Match match = regex.Match(sRange);
            Extent extent = new Extent();
            int num;
            int num2;
            if (match.Success)
            {
                string s = sRange.Substring(0, match.Index).Trim();
                string str3 = sRange.Substring(match.Index + 1).Trim();
                // A left side starting with a digit is a whole-row span. The 1-based row numbers
                // become 0-based. Example: "3:5" gives rows 2 to 4 with columns -1.
                if (char.IsDigit(s[0]))
                {
                    extent.RowStart = int.Parse(s) - 1;
                    extent.ColumnEnd = -1;
                    extent.ColumnStart = -1;
                    extent.RowEnd = int.Parse(str3) - 1;
                }
                else if (char.IsLetter(s[s.Length - 1]))
                {
                    extent.RowEnd = -1;
                    extent.RowStart = -1;
                    extent.ColumnStart = SpreadsheetUtils.ParseColumnLetters(s);
                    extent.ColumnEnd = SpreadsheetUtils.ParseColumnLetters(str3);
                }
                else
                {
                    SpreadsheetUtils.ParseCellAddress(s, out num, out num2);
                    extent.RowStart = num;
                    extent.ColumnStart = num2;
                    SpreadsheetUtils.ParseCellAddress(str3, out num, out num2);
                    extent.RowEnd = num;
                    extent.ColumnEnd = num2;
                }
            }
            else if ((sRange != null) && (char.IsLetter(sRange, 0) && char.IsDigit(sRange, sRange.Length - 1)))
            {
                SpreadsheetUtils.ParseCellAddress(sRange, out num, out num2);
                extent.RowStart = extent.RowEnd = num;
                extent.ColumnStart = extent.ColumnEnd = num2;
            }
            else
            {
                // Anything else is taken as a name, possibly with a '[' suffix, and resolved by
                // ParseAddressRange.
                extent = ParseAddressRange(sRange, thisAppear);
            }
            return extent;
        }

        /// <summary>
        /// Starting at nRow, advances through columns by their inner pixel widths until nHeight
        /// pixels are used up, and returns the column where that happens. With bFit set, an
        /// overshoot steps back to the last column that fits completely.
        /// </summary>
        internal static int FindColumnBoundary(Worksheet2 bookData, int nRow, int nHeight, bool bFit)
        {
            int num = bookData.GetColumnInnerWidthPixels(nRow);
            // If the first column alone is wider than the space, that column is returned even when
            // bFit is set.
            if (num > nHeight)
            {
                return nRow;
            }
            nHeight -= num;
            nRow++;
            while (true)
            {
                num = bookData.GetColumnInnerWidthPixels(nRow);
                nHeight -= num;
                if (nHeight <= 0)
                {
                    break;
                }
                nRow++;
                // The walk stops at index 255 even if space remains, so the result never goes past
                // that column.
                if (nRow == 0xff)
                {
                    break;
                }
            }
            // Example: widths of 64 and nHeight 150 leave 86, then 22, then -42 on the third
            // column. The loop stops there, and bFit steps back to the second column.
            if (nHeight < 0)
            {
                if (bFit)
                {
                    nRow--;
                }
            }
            return nRow;
        }

        internal static int GetMinimumWidth(Sheet wkgData, ArrayList pRowSep)
        {
            return 0;
        }

        internal static int GetMinimumHeight(Sheet wkgData, ArrayList pColSep)
        {
            return 0;
        }

        /// <summary>
        /// Measures text in pixels at 96 per inch, with both the font size and the result
        /// multiplied by dScale. For an iFirstInScale of 90 or -90 it returns the text block's
        /// height instead of its width, as rotated text is laid out sideways.
        /// </summary>
        internal static int MeasureTextWidthPixels(string strWork, CellFormat clFont, double dScale, int iFirstInScale)
        {
            aya.EntryItem entry = new aya.EntryItem();
            entry.pqg = strWork;
            entry.pqh = clFont;
            // The scaled size is truncated and floored at 1, so a tiny scale still builds a usable
            // font. Example: size 10 at scale 0.5 gives 5.
            int nSize = Math.Max(1, (int)(entry.pqh.GetFontSizeRounded() * dScale));
            // The font style is built from the format's flags. Bold and italic map directly, the
            // IsDefaultWrap flag adds Strikeout, and any underline setting other than None adds
            // Underline.
            FontStyle style = (entry.pqh.IsBold() ? FontStyle.Bold : FontStyle.Regular)
                | (entry.pqh.IsItalic() ? FontStyle.Italic : FontStyle.Regular)
                | (entry.pqh.IsDefaultWrap() ? FontStyle.Strikeout : FontStyle.Regular)
                | ((entry.pqh.GetNumberFormat() == k.UnderlineStyle.None) ? FontStyle.Regular : FontStyle.Underline);
            bls.TextBlock block = new bls.TextBlock(wc.FontDescriptor.GetShared(entry.pqh.GetFontName(), nSize, style), Color.Black, new PointF(0f, 0f), entry.pqg, entry.pqh.HasPositiveTint(), entry.pqh.HasNegativeTint());
            if (Math.Abs(iFirstInScale) == 90)
            {
                // Points are turned into pixels as /72 × 96, then scaled. Adding 0.999 before
                // truncating rounds up any fraction above 0.001. Example: 36 points at scale 1
                // give exactly 48 pixels.
                return (int)((((block.Size.Height / 72f) * 96f) * dScale) + 0.999f);
            }
            return (int)((((block.Size.Width / 72f) * 96f) * dScale) + 0.999f);
        }

        /// <summary>
        /// Same measurement as MeasureTextWidthPixels with no rotation case, so it always returns
        /// the width. RepeatCharacter relies on it to size repeated characters.
        /// </summary>
        internal static int MeasureTextWidth(string strWork, CellFormat clFont, double dScale)
        {
            aya.EntryItem entry = new aya.EntryItem();
            entry.pqg = strWork;
            entry.pqh = clFont;
            int nSize = Math.Max(1, (int)(entry.pqh.GetFontSizeRounded() * dScale));
            FontStyle style = (entry.pqh.IsBold() ? FontStyle.Bold : FontStyle.Regular)
                | (entry.pqh.IsItalic() ? FontStyle.Italic : FontStyle.Regular)
                | (entry.pqh.IsDefaultWrap() ? FontStyle.Strikeout : FontStyle.Regular)
                | ((entry.pqh.GetNumberFormat() == k.UnderlineStyle.None) ? FontStyle.Regular : FontStyle.Underline);
            bls.TextBlock block = new bls.TextBlock(wc.FontDescriptor.GetShared(entry.pqh.GetFontName(), nSize, style), Color.Black, new PointF(0f, 0f), entry.pqg, entry.pqh.HasPositiveTint(), entry.pqh.HasNegativeTint());
            // Example: a block 36.3 points wide at scale 1 gives 48.4 pixels, which rounds up to
            // 49.
            return (int)((((block.Size.Width / 72f) * 96f) * dScale) + 0.999f);
        }

        /// <summary>
        /// Builds the same text block as the pixel measurers but at the format's unscaled size, and
        /// returns the block's size without converting it to pixels.
        /// </summary>
        public static SizeF MeasureTextSize(string strWork, CellFormat clFont, double[] fltScales)
        {
            aya.EntryItem entry = new aya.EntryItem();
            entry.pqg = strWork;
            entry.pqh = clFont;
            float nSize = Math.Max(1f, (float)entry.pqh.GetFontSizeRounded());
            FontStyle style = (entry.pqh.IsBold() ? FontStyle.Bold : FontStyle.Regular)
                | (entry.pqh.IsItalic() ? FontStyle.Italic : FontStyle.Regular)
                | (entry.pqh.IsDefaultWrap() ? FontStyle.Strikeout : FontStyle.Regular)
                | ((entry.pqh.GetNumberFormat() == k.UnderlineStyle.None) ? FontStyle.Regular : FontStyle.Underline);
            bls.TextBlock block = new bls.TextBlock(wc.FontDescriptor.GetShared(entry.pqh.GetFontName(), nSize, style), Color.Black, new PointF(0f, 0f), entry.pqg, entry.pqh.HasPositiveTint(), entry.pqh.HasNegativeTint());
            return block.Size;
        }

        /// <summary>
        /// Picks a colour from one format section by looking for two tokens in its lowercase text.
        /// The first token found gives red and the second green; the first token is checked first,
        /// so it wins if both appear. With neither, or with an empty section, dColor is returned.
        /// </summary>
        private static Color GetSectionColor(string strConds, Color dColor)
        {
            if ((strConds != null) && (strConds.Length != 0))
            {
                // Lowercasing makes the token search ignore letter case in the format text.
                strConds = strConds.ToLower();
                if (strConds.IndexOf(FeatureFlags.atbh(298768)) >= 0)
                {
                    return Color.Red;
                }
                if (strConds.IndexOf(FeatureFlags.atbh(298782)) < 0)
                {
                    return dColor;
                }
                return Color.Green;
            }
            return dColor;
        }

        /// <summary>
        /// Chooses the format section that applies to dVal and returns that section's colour.
        /// Positive values use the first section, negative values the second, and values within
        /// 1E-14 of zero the third. When the needed section is missing, dColor is returned.
        /// </summary>
        internal static Color ParseColorForValue(double dVal, string strFmt, Color dColor)
        {
            string[] strArray = strFmt.Split(new char[] { ';' });
            if (strArray.Length < 1)
            {
                return dColor;
            }
            if (dVal > 0.0)
            {
                return GetSectionColor(strArray[0], dColor);
            }
            // A negative value with a single section does not reuse the first section; it falls
            // through and, not being near zero, gets dColor.
            if ((dVal < 0.0) && (strArray.Length >= 2))
            {
                return GetSectionColor(strArray[1], dColor);
            }
            // Zero is tested with a tolerance so that tiny floating-point leftovers still select
            // the zero section. Example: 1E-15 counts as zero.
            if (Math.Abs(dVal) < 1E-14 && (strArray.Length >= 3))
            {
                return GetSectionColor(strArray[2], dColor);
            }
            return dColor;
        }

        /// <summary>
        /// Returns the text colour for a cell. Non-numeric or missing cells use the font colour.
        /// Numeric cells may take a colour from their custom format or turn red for negatives under
        /// certain built-in format indexes.
        /// </summary>
        internal static Color GetCellColor(CellStyle rsFmt, CellFormat clAppFmt, Cell rsFmtCond)
        {
            if ((rsFmtCond == null) || (rsFmtCond.GetValueKind() != bk.CellKind.Number))
            {
                return clAppFmt.GetColor();
            }
            switch (rsFmt.NumberFormatIndex())
            {
                // Index 0 with a non-empty format string means the format's own sections decide
                // the colour through ParseColorForValue.
                case 0:
                    string str = rsFmt.NumberFormat();
                    if ((str != null) && (str != ""))
                    {
                        return ParseColorForValue(rsFmtCond.GetDoubleValue(), rsFmt.NumberFormat(), clAppFmt.GetColor());
                    }
                    return clAppFmt.GetColor();

                case 6:
                case 8:
                case 38:
                case 40:
                    // For these built-in indexes, only negative values change colour, to red; zero
                    // and positive values keep the font colour.
                    if (rsFmtCond.GetDoubleValue() < 0.0)
                    {
                        return Color.Red;
                    }
                    return clAppFmt.GetColor();
            }
            return clAppFmt.GetColor();
        }

        /// <summary>
        /// A style with no fill pattern has no background to paint. Color.Empty tells the caller to
        /// skip filling, whatever BackgroundColor holds.
        /// </summary>
        internal static Color GetBackgroundColor(CellStyle clFmt)
        {
            if (clFmt.FillPattern() == kpu.None)
            {
                return Color.Empty;
            }
            return clFmt.BackgroundColor();
        }

        /// <summary>
        /// Reads the page's print-title rows text and writes its start and end bounds into the ref
        /// arguments, ordered so start ≤ end. No title text sets both to -1.
        /// </summary>
        internal static void ParseRowRange(Sheet wkgData, ArrayList pRowSep, ref int nStartRow, ref int nEndRow)
        {
            string item = wkgData.ActiveRows().GetPrintTitleRows();
            if (item != null)
            {
                string[] strArray = item.Split(new char[] { ':' });
                // Text that does not split into exactly two parts returns at once, leaving both
                // ref values as the caller passed them and skipping the ordering below.
                if (strArray.Length != 2)
                {
                    return;
                }
                // A leading '$' is stripped and a suffix appended so the part can be parsed as a
                // cell address. The bound is taken from ParseCellAddress's second output.
                if (strArray[0][0] == '$')
                {
                    strArray[0] = strArray[0].Substring(1) + FeatureFlags.atbh(298800);
                }
                int num = 0;
                int num2 = 0;
                SpreadsheetUtils.ParseCellAddress(strArray[0], out num, out num2);
                nStartRow = num2;
                if (strArray[1][0] == '$')
                {
                    strArray[1] = strArray[1].Substring(1) + FeatureFlags.atbh(298806);
                }
                SpreadsheetUtils.ParseCellAddress(strArray[1], out num, out num2);
                nEndRow = num2;
            }
            else
            {
                nStartRow = -1;
                nEndRow = -1;
            }
            // Swaps the bounds if they came in reverse order. Example: 7 and 2 become start 2 and
            // end 7.
            int start = Math.Min(nStartRow, nEndRow);
            nEndRow = Math.Max(nStartRow, nEndRow);
            nStartRow = start;
        }

        /// <summary>
        /// Reads the page's print-title columns text as two 1-based numbers with optional '$' and
        /// stores them 0-based. Example: "$2:$4" gives 1 and 3. No title text sets both to -1.
        /// </summary>
        internal static void ParseColumnRange(Sheet wkgData, ArrayList pColSep, ref int nStartCol, ref int nEndCol)
        {
            string item = wkgData.ActiveRows().GetPrintTitleColumns();
            if (item != null)
            {
                string[] strArray = item.Split(new char[] { ':' });
                // As with rows, a value that is not exactly two parts leaves the ref arguments
                // untouched.
                if (strArray.Length != 2)
                {
                    return;
                }
                if (strArray[0][0] == '$')
                {
                    strArray[0] = strArray[0].Substring(1);
                }
                nStartCol = int.Parse(strArray[0]) - 1;
                if (strArray[1][0] == '$')
                {
                    strArray[1] = strArray[1].Substring(1);
                }
                nEndCol = int.Parse(strArray[1]) - 1;
            }
            else
            {
                nStartCol = -1;
                nEndCol = -1;
            }
            int start = Math.Min(nStartCol, nEndCol);
            nEndCol = Math.Max(nStartCol, nEndCol);
            nStartCol = start;
        }

        /// <summary>
        /// Gives a spacing in points equal to three space widths per count, scaled. Example: a
        /// space of 2.5 points with cnt 2 and scale 1 gives 15.
        /// </summary>
        internal static double GetLineSpacing(int cnt, CellFormat fmt, double scale)
        {
            TextMetrics2 metrics = FontManager.GetFont(fmt.GetFontName(), fmt.GetFontStyle(), false);
            return metrics.MeasureCharInPoints(' ', fmt.GetFontSizeRounded()) * 3f * cnt * (float)scale;
        }

        /// <summary>
        /// Measures a label made of cnt's digits plus a fixed suffix. Width is that string's scaled
        /// advance times fltScales[0], and height is the font's ScaleWeight at the format size
        /// times fltScales[1].
        /// </summary>
        internal static SizeF MeasureTextBox(int cnt, CellFormat fmt, double[] fltScales)
        {
            TextMetrics2 metrics = FontManager.GetFont(fmt.GetFontName(), fmt.GetFontStyle(), false);
            float advanceX = metrics.MeasureStringScaled(cnt.ToString() + FeatureFlags.atbh(298812), fmt.GetFontSizeRounded()) * (float)fltScales[0];
            float advanceY = metrics.ScaleWeight(fmt.GetFontSizeRounded()) * (float)fltScales[1];
            return new SizeF(advanceX, advanceY);
        }

        #region Fields
        /// <summary>
        /// Compiled once by the static constructor and shared by all callers.
        /// </summary>
        internal static Regex NumberPattern;
        internal static Regex ReferencePattern;
        #endregion
    }
}
