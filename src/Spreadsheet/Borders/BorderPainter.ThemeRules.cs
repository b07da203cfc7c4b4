/*
 * Paints border and fill styles onto a pivot-like grid using six theme rule methods. Each method
 * fetches the workbook, builds CellStyle objects from ChartStyles factory calls and hands them to
 * the class's Apply helpers in a fixed order. It then walks the per-column labels in
 * columnHeaderLabels and the per-row values in cellValues. Labels carrying a prefix followed by a
 * '+' separated level list choose extra per-cell styling through
 * ant.PropertyMerger.ApplyPropertiesByIndex on aitf.ohy and cellBorderTables. The first three
 * methods return early when their FeatureFlags.atbg check is true, and the last three run only
 * when theirs is true.
 */
using System.Collections;
using App.Charts;
using Config2;
using Formatting3;
using Options;

namespace Spreadsheet.Borders
{
    internal partial class BorderPainter
    {
        /// <summary>
        /// Applies the shared helpers with one style per step, then adds three level-driven passes:
        /// shaded column groups, total rows and level-2 column groups. A final pass marks cells
        /// named by row level lists. Cells can be reached by more than one step, so the helper
        /// calls and passes keep this order.
        /// </summary>
        private void ApplyPrimaryRules()
        {
            // Nothing at all is painted when this check is true.
            if (FeatureFlags.atbg(16756)) return;
            // Every ChartStyles factory call in this method is given this same workbook.
            Runtime2.Workbook2 workbook = aitf.Host.opd.BookName().Worksheets();
            CellStyle gridStyle = ChartStyles.CreateChartStyle046(workbook);
            ApplyGridCellStyles(gridStyle);
            CellStyle headerStyle = ChartStyles.CreateChartStyle047(workbook);
            ApplyHeaderBand(headerStyle);
            CellStyle outerStyle = ChartStyles.CreateChartStyle048(workbook);
            ApplyOuterBorders(outerStyle);
            CellStyle innerStyle = ChartStyles.CreateChartStyle049(workbook);
            ApplyInnerGridBorders(innerStyle);
            CellStyle bottomStyle = ChartStyles.CreateChartStyle050(workbook);
            ApplyBottomBorders(bottomStyle);
            CellStyle columnHeaderStyle = ChartStyles.CreateChartStyle051(workbook);
            ApplyColumnHeaderBorders(columnHeaderStyle);
            CellStyle spanStyle = ChartStyles.CreateChartStyle052(workbook);
            // One style is passed for all three style parameters, so every role in the span helper
            // gets the same look.
            ApplyColumnSpans(spanStyle, spanStyle, spanStyle);
            CellStyle mergedRowStyle = ChartStyles.CreateChartStyle053(workbook);
            ApplyMergedRowBorders(mergedRowStyle);
            CellStyle rangeStyle = ChartStyles.CreateChartStyle054(workbook);
            CellStyle rangeEndStyle = ChartStyles.CreateChartStyle055(workbook);
            // The second and third style parameters both get rangeEndStyle, while the first gets
            // its own style.
            ApplyRangeBorders(rangeStyle, rangeEndStyle, rangeEndStyle);
            CellStyle rowStyle = ChartStyles.CreateChartStyle002(workbook);
            ApplyRowBorders(rowStyle);
            CellStyle innerBorderStyle = ChartStyles.CreateChartStyle001(workbook);
            ApplyInnerBorders(innerBorderStyle);
            CellStyle topMarkerStyle = ChartStyles.CreateChartStyle001(workbook);
            ApplyTopRowMarkers(topMarkerStyle);
            CellStyle leftEdgeStyle = ChartStyles.CreateChartStyle060(workbook);
            ApplyLeftEdge(leftEdgeStyle);
            CellStyle bottomEdgeStyle = ChartStyles.CreateChartStyle065(workbook);
            ApplyBottomEdge(bottomEdgeStyle);
            CellStyle leftColumnStyle = ChartStyles.CreateChartStyle064(workbook);
            ApplyLeftColumnBorders(leftColumnStyle, false);
            // Data origin row. cellValues is indexed relative to it (row - firstRow), while
            // aitf.ohy and cellBorderTables are indexed by absolute row and column.
            int firstRow = aitf.BaseIndex - aitf.OriginX;
            // This pass writes to row 1 of the grid, so it needs at least two header rows.
            if (aitf.Rows().GetCount() >= 2)
            {
                // Data origin column. columnHeaderLabels is indexed relative to it (column -
                // firstColumn).
                int firstColumn = aitf.ogs - aitf.OriginY;
                int column = firstColumn;
                int groupEnd = firstColumn;
                // Starting true means the first level-1 header found opens a shaded group, and
                // groups then alternate.
                bool shadeNext = true;
                string label;
                // The loop moves to groupEnd, and groupEnd is incremented once at the bottom of
                // the body. For a column that does not open a group, groupEnd equals column, so
                // the step is one column. After a group, the step lands one past the column that
                // ended the scan.
                for (; column < columnCount; column = groupEnd)
                {
                    label = (string)columnHeaderLabels[column - firstColumn];
                    // Only labels with this prefix carry a level list. The tail after the prefix
                    // is split on '+' and parsed to integers.
                    if (label != null && label.StartsWith(FeatureFlags.atbh(368258)))
                    {
                        string indexText = label.Substring(FeatureFlags.atbh(368290).Length);
                        int[] indices = ParseIntArray(indexText.Split(new char[] { '+' }));
                        // Only headers whose first listed level is 1 take part in the alternation.
                        // Other prefixed headers are passed over.
                        if (indices[0] == 1)
                        {
                            // Every second level-1 header reached here only flips the flag back
                            // and paints nothing.
                            if (!shadeNext)
                                shadeNext = true;
                            else
                            {
                                shadeNext = false;
                                groupEnd = column + 1;
                                // Scans right from the next column until a label equal to one
                                // fixed string or another level-1 header. The stop column is not
                                // part of the group.
                                while (groupEnd < columnCount)
                                {
                                    label = (string)columnHeaderLabels[groupEnd - firstColumn];
                                    if (label != null)
                                    {
                                        if (label == FeatureFlags.atbh(368322))
                                            break;

                                        if (label.StartsWith(FeatureFlags.atbh(368356)))
                                        {
                                            indexText = label.Substring(FeatureFlags.atbh(368388).Length);
                                            indices = ParseIntArray(indexText.Split(new char[] { '+' }));
                                            if (indices[0] == 1)
                                                break;
                                        }
                                    }
                                    groupEnd++;
                                }

                                // When the scan runs off the end, the group is cut to stop before
                                // the last column. The increment at the bottom then ends the outer
                                // loop, so the last column gets no band style here.
                                if (groupEnd == columnCount)
                                    groupEnd = columnCount - 1;

                                // Fresh styles are made for each group that is shaded.
                                CellStyle bandHeaderStyle = ChartStyles.CreateChartStyle056(workbook);
                                CellStyle subtotalStyle = ChartStyles.CreateChartStyle057(workbook);
                                CellStyle bandStyle = ChartStyles.CreateChartStyle058(workbook);
                                CellStyle cellStyle = null;
                                int index = column;
                                // Each column from the group's first column up to, but not
                                // including, groupEnd is styled in header row 1 and in every data
                                // row.
                                while (index < groupEnd)
                                {
                                    DisplayOptions2 options = new DisplayOptions2();
                                    // The header cell in row 1 gets bandHeaderStyle for each
                                    // column of the group, whatever its label.
                                    ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[1, index], bandHeaderStyle, options,
                                          3, cellBorderTables[1, index]);

                                    firstRow = aitf.BaseIndex - aitf.OriginX;
                                    label = (string)columnHeaderLabels[index - firstColumn];
                                    // Columns whose label has this prefix use the subtotal style
                                    // in their data rows. All others use the plain band style.
                                    if (label != null && label.StartsWith(FeatureFlags.atbh(368420)))
                                        cellStyle = subtotalStyle;
                                    else
                                        cellStyle = bandStyle;

                                    int row = firstRow;
                                    while (row < rowCount)
                                    {
                                        // A data row is skipped only when its value equals one
                                        // fixed string. Rows with a null value are still styled.
                                        string value = (string)cellValues[row - firstRow];
                                        if (value == null || (value != FeatureFlags.atbh(368452)))
                                            ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[row, index], cellStyle, options,
                                                  3, cellBorderTables[row, index]);

                                        row++;
                                    }

                                    index++;
                                }
                            }
                        }
                    }

                    // Worked trace with level-1 headers at columns 0, 3 and 5 and firstColumn 0.
                    // Column 0 opens a group, the scan stops at 3, and columns 0 to 2 are styled.
                    // The increment moves to 4, and column 3 is never examined. Column 5 then only
                    // flips shadeNext.
                    groupEnd++;
                }
            }

            // Total-row pass. Every data row whose value has the prefix is checked for level 1 and
            // for a last level equal to the column field count.
            firstRow = aitf.BaseIndex - aitf.OriginX;
            int totalRow = firstRow;
            while (totalRow < rowCount)
            {
                string rowValue = (string)cellValues[totalRow - firstRow];
                if (rowValue != null && rowValue.StartsWith(FeatureFlags.atbh(368466)))
                {
                    string indexText = rowValue.Substring(FeatureFlags.atbh(368492).Length);
                    int[] levels = ParseIntArray(indexText.Split(new char[] { '+' }));
                    // A first level of 1 paints the row-total style across the whole row, starting
                    // at column 0 and covering header columns too.
                    if (levels[0] == 1)
                    {
                        CellStyle rowTotalStyle = ChartStyles.CreateChartStyle061(workbook);
                        for (int column = 0; column < columnCount; column++)
                        {
                            DisplayOptions2 rowOptions = new DisplayOptions2();
                            rowOptions.ShowRowTotals = true;
                            ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[totalRow, column], rowTotalStyle, rowOptions,
                                  DefaultStyle, cellBorderTables[totalRow, column]);
                        }
                    }

                    // This test does not depend on the level-1 test above. A row whose list both
                    // starts at 1 and ends at aitf.Columns().GetCount() gets the row-total style first
                    // and then the column-total style.
                    if (levels[levels.Length - 1] == aitf.Columns().GetCount())
                    {
                        CellStyle columnTotalStyle = ChartStyles.CreateChartStyle062(workbook);
                        // Only data columns are covered here. SetVerticalFlags receives the column
                        // with the first and last data column, so the options can tell edge
                        // columns from inner ones.
                        for (int column = aitf.ogs - aitf.OriginY; column < columnCount; column++)
                        {
                            DisplayOptions2 columnOptions = new DisplayOptions2();
                            SetVerticalFlags(columnOptions, column, aitf.ogs - aitf.OriginY, columnCount - 1);
                            columnOptions.ShowColumnTotals = true;
                            ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[totalRow, column], columnTotalStyle, columnOptions,
                                  0, cellBorderTables[totalRow, column]);
                        }
                    }
                }

                totalRow++;
            }

            // This pass writes to row 2, so it needs at least three header rows.
            if (aitf.Rows().GetCount() >= 3)
            {
                int firstColumn = aitf.ogs - aitf.OriginY;
                for (int column = firstColumn, groupEnd = firstColumn; column < columnCount; column = groupEnd)
                {
                    string label = (string)columnHeaderLabels[column - firstColumn];
                    if (label != null && label.StartsWith(FeatureFlags.atbh(368518)))
                    {
                        string indexText = label.Substring(FeatureFlags.atbh(368550).Length);
                        int[] indices = ParseIntArray(indexText.Split(new char[] { '+' }));
                        // A column opens a level-2 group when level 2 is the first or second
                        // entry. For example "2", "1+2" and "3+2" qualify, but "1+3+2" does not.
                        if (indices[0] == 2 || (indices.Length >= 2 && indices[1] == 2))
                        {
                            groupEnd = column + 1;
                            // Same scan as above, ending at a fixed label or at the next column
                            // that opens a level-2 group. No alternation flag is used in this
                            // pass, so every such group is styled.
                            while (groupEnd < columnCount)
                            {
                                label = (string)columnHeaderLabels[groupEnd - firstColumn];
                                if (label != null)
                                {
                                    if (label == FeatureFlags.atbh(368582))
                                        break;

                                    if (label.StartsWith(FeatureFlags.atbh(368616)))
                                    {
                                        indexText = label.Substring(FeatureFlags.atbh(368648).Length);
                                        indices = ParseIntArray(indexText.Split(new char[] { '+' }));
                                        if (indices[0] == 2 || (indices.Length >= 2 && indices[1] == 2))
                                            break;
                                    }
                                }
                                groupEnd++;
                            }

                            // As above, a scan that reaches the end stops the group before the
                            // last column.
                            if (groupEnd == columnCount)
                                groupEnd = columnCount - 1;

                            CellStyle groupStyle = ChartStyles.CreateChartStyle059(workbook);
                            for (int index = column; index < groupEnd; index++)
                            {
                                DisplayOptions2 options = new DisplayOptions2();
                                options.ShowRowHeaders = true;
                                // Row 2 and then every data row get the group style with
                                // ShowRowHeaders set, for each column in the group.
                                ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[2, index], groupStyle, options,
                                      DefaultStyle, cellBorderTables[2, index]);

                                firstRow = aitf.BaseIndex - aitf.OriginX;
                                int row = firstRow;
                                while (row < rowCount)
                                {
                                    ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[row, index], groupStyle,
                                          options, DefaultStyle, cellBorderTables[row, index]);

                                    row++;
                                }
                            }
                        }
                    }

                    groupEnd++;
                }
            }

            if (aitf.Columns().GetCount() >= 3)
            {
                // Builds the odd numbers 1, 3, 5 and so on, with (n - 1) / 2 entries, where n is
                // aitf.Columns().GetCount(). For n = 3 this is {1}; for n = 5 it is {1, 3}; for n = 6
                // it is still {1, 3}.
                int oddLevelCount = (aitf.Columns().GetCount() - 1) / 2;
                // Used below to pick which levels in a row's list are highlighted.
                ArrayList oddLevels =
                      new ArrayList();
                int level = -1;
                int i;
                for (i = 0; i < oddLevelCount; i++)
                {
                    level += 2;
                    oddLevels.Add(level);
                }

                // Uses the data origin row set earlier in this method.
                for (i = firstRow; i < rowCount; i++)
                {
                    string rowValue = (string)cellValues[i - firstRow];
                    if (rowValue != null && rowValue.StartsWith(FeatureFlags.atbh(368680)))
                    {
                        string indexText = rowValue.Substring(FeatureFlags.atbh(368706).Length);
                        int[] columnLevels = ParseIntArray(indexText.Split(new char[] { '+' }));
                        bool highlight = false;
                        // Each level entry is judged on its own, so highlight is reset for every
                        // entry.
                        for (int k = 0; k < columnLevels.Length; k++)
                        {
                            highlight = false;
                            // The level minus one is used as a column index and is highlighted
                            // when it is 0 or odd. With five column fields, oddLevels is {1, 3},
                            // so levels 1, 2 and 4 are marked while levels 3 and 5 are not.
                            if (columnLevels[k] - 1 == 0)
                                highlight = true;

                            if (oddLevels.Contains(columnLevels[k] - 1))
                                highlight = true;

                            if (highlight)
                            {
                                CellStyle markerStyle = ChartStyles.CreateChartStyle063(workbook);
                                DisplayOptions2 options = new DisplayOptions2();
                                options.ShowRowHeaders = true;
                                // The column is the level minus one counted from column 0, not
                                // from the data origin column, so the marker lands in the header
                                // columns on that row.
                                ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[i, columnLevels[k] - 1], markerStyle,
                                      options, DefaultStyle, cellBorderTables[i, columnLevels[k] - 1]);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies a second theme. It uses the same shared helpers as ApplyPrimaryRules and also
        /// includes the grouped, leading and right-edge helpers. The alternating pass here also
        /// draws separator borders through the four-argument ApplyRangeBorders overload, and the
        /// total-row pass handles only rows whose first level is 1.
        /// </summary>
        private void ApplySecondaryRules()
        {
            // Nothing at all is painted when this check is true.
            if (FeatureFlags.atbg(16760)) return;
            Runtime2.Workbook2 workbook = aitf.Host.opd.BookName().Worksheets();
            CellStyle gridStyle = ChartStyles.CreateChartStyle066(workbook);
            ApplyGridCellStyles(gridStyle);
            CellStyle headerStyle = ChartStyles.CreateChartStyle067(workbook);
            ApplyHeaderBand(headerStyle);
            CellStyle outerStyle = ChartStyles.CreateChartStyle004(workbook);
            ApplyOuterBorders(outerStyle);
            CellStyle innerStyle = ChartStyles.CreateChartStyle068(workbook);
            ApplyInnerGridBorders(innerStyle);
            CellStyle bottomStyle = ChartStyles.CreateChartStyle069(workbook);
            ApplyBottomBorders(bottomStyle);
            CellStyle columnHeaderStyle = ChartStyles.CreateChartStyle070(workbook);
            ApplyColumnHeaderBorders(columnHeaderStyle);
            CellStyle spanStyle = ChartStyles.CreateChartStyle071(workbook);
            ApplyColumnSpans(spanStyle, spanStyle, spanStyle);
            CellStyle groupStartStyle = null;
            CellStyle groupStyle = ChartStyles.CreateChartStyle079(workbook);
            CellStyle groupEndStyle = null;
            // Only the middle style is set here. The start and end style arguments are passed as
            // null.
            ApplyGroupedBorders(groupStartStyle, groupStyle, groupEndStyle);
            CellStyle mergedRowStyle = ChartStyles.CreateChartStyle072(workbook);
            ApplyMergedRowBorders(mergedRowStyle);
            CellStyle rangeStyle = ChartStyles.CreateChartStyle073(workbook);
            CellStyle rangeMiddleStyle = ChartStyles.CreateChartStyle074(workbook);
            CellStyle rangeEndStyle = null;
            // The range helper gets no end style in this theme.
            ApplyRangeBorders(rangeStyle, rangeMiddleStyle, rangeEndStyle);
            CellStyle leadingStyle = ChartStyles.CreateChartStyle075(workbook);
            ApplyLeadingBorders(leadingStyle);
            CellStyle rightEdgeStyle = ChartStyles.CreateChartStyle021(workbook);
            ApplyRightEdgeBorders(rightEdgeStyle);
            CellStyle leftEdgeStyle = ChartStyles.CreateChartStyle076(workbook);
            ApplyLeftEdge(leftEdgeStyle);
            CellStyle bottomEdgeStyle = ChartStyles.CreateChartStyle078(workbook);
            ApplyBottomEdge(bottomEdgeStyle);
            CellStyle leftColumnStyle = ChartStyles.CreateChartStyle077(workbook);
            ApplyLeftColumnBorders(leftColumnStyle, false);
            // Data origin row, used as the offset into cellValues and as the top row for separator
            // borders.
            int firstRow = aitf.BaseIndex - aitf.OriginX;
            if (aitf.Rows().GetCount() >= 2)
            {
                int firstColumn = aitf.ogs - aitf.OriginY;
                int column = firstColumn;
                int groupEnd = firstColumn;
                // Unlike the primary theme, the flag starts false. The first level-1 header only
                // gets a separator marked true, and the second one opens a shaded group.
                bool shadeNext = false;
                // One separator style is shared by every separator call in this pass.
                CellStyle separatorStyle = ChartStyles.CreateChartStyle082(workbook);
                // Advances the same way as in the primary theme: one column at a time, or one past
                // the column that ended a group scan.
                for (; column < columnCount; column = groupEnd)
                {
                    string label = (string)columnHeaderLabels[column - firstColumn];
                    if (label != null && label.StartsWith(FeatureFlags.atbh(368732)))
                    {
                        string indexText = label.Substring(FeatureFlags.atbh(368764).Length);
                        int[] indices = ParseIntArray(indexText.Split(new char[] { '+' }));
                        // Prefixed headers whose first level is not 1 get a separator with the
                        // false flag and no fill.
                        if (indices[0] != 1)
                            ApplyRangeBorders(separatorStyle, firstRow, column, false);
                        else if (!shadeNext)
                        {
                            // A level-1 header that does not open a group gets a separator with
                            // the true flag.
                            ApplyRangeBorders(separatorStyle, firstRow, column, true);
                            shadeNext = true;
                        }
                        else
                        {
                            // Opens a shaded group and resets the flag, so the next level-1 header
                            // reached again takes the separator-only branch.
                            shadeNext = false;
                            groupEnd = column + 1;
                            // Scans right until a label equal to one fixed string or the next
                            // level-1 header.
                            while (groupEnd < columnCount)
                            {
                                label = (string)columnHeaderLabels[groupEnd - firstColumn];
                                if (label != null)
                                {
                                    if (label == FeatureFlags.atbh(368796))
                                        break;

                                    if (label.StartsWith(FeatureFlags.atbh(368830)))
                                    {
                                        indexText = label.Substring(FeatureFlags.atbh(368862).Length);
                                        indices = ParseIntArray(indexText.Split(new char[] { '+' }));
                                        if (indices[0] == 1)
                                            break;
                                    }
                                }
                                groupEnd++;
                            }

                            // A scan that reaches the end stops the group before the last column.
                            if (groupEnd == columnCount)
                                groupEnd = columnCount - 1;

                            CellStyle bandStyle = ChartStyles.CreateChartStyle080(workbook);
                            CellStyle subtotalStyle = ChartStyles.CreateChartStyle081(workbook);
                            CellStyle cellStyle = null;
                            int index = column;
                            while (index < groupEnd)
                            {
                                // Within a group, only the first column's separator gets the true
                                // flag.
                                if (index == column)
                                    ApplyRangeBorders(separatorStyle, firstRow, index, true);
                                else
                                    ApplyRangeBorders(separatorStyle, firstRow, index, false);
                                DisplayOptions2 options = new DisplayOptions2();
                                // Row 1 of each group column gets the band style.
                                ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[1, index], bandStyle, options,
                                      3, cellBorderTables[1, index]);

                                label = (string)columnHeaderLabels[index - firstColumn];
                                // Prefixed columns use the subtotal style in data rows, and the
                                // rest use the band style.
                                if (label != null && label.StartsWith(FeatureFlags.atbh(368894)))
                                    cellStyle = subtotalStyle;
                                else
                                    cellStyle = bandStyle;

                                firstRow = aitf.BaseIndex - aitf.OriginX;
                                for (int row = firstRow; row < rowCount; row++)
                                {
                                    string value = (string)cellValues[row - firstRow];
                                    // Data rows whose value equals either of two fixed strings are
                                    // left unstyled. Null values are still styled.
                                    if (value == null || (value != FeatureFlags.atbh(368926) && value != FeatureFlags.atbh(368940)))
                                        ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[row, index], cellStyle, options,
                                              3, cellBorderTables[row, index]);
                                }

                                index++;
                            }

                            // The column that ended the scan gets a false-flag separator. The
                            // increment below then steps past it, so it is not examined as a
                            // header of its own.
                            ApplyRangeBorders(separatorStyle, firstRow, groupEnd, false);
                        }
                    }
                    else
                        ApplyRangeBorders(separatorStyle, firstRow, column, false);

                    // Worked trace with level-1 headers at columns 0, 2 and 4 and no others.
                    // Column 0 takes the true separator. Column 1 has no prefix and gets a false
                    // separator. Column 2 opens a group covering only column 2, and column 4 gets
                    // the closing separator and is skipped.
                    groupEnd++;
                }
            }

            // Only rows whose first level is 1 get the total style, spread across every column
            // from 0.
            for (int row = firstRow; row < rowCount; row++)
            {
                string rowValue = (string)cellValues[row - firstRow];
                if (rowValue != null && rowValue.StartsWith(FeatureFlags.atbh(368968)))
                {
                    string indexText = rowValue.Substring(FeatureFlags.atbh(368994).Length);
                    int[] levels = ParseIntArray(indexText.Split(new char[] { '+' }));
                    if (levels[0] == 1)
                    {
                        CellStyle rowTotalStyle = ChartStyles.CreateChartStyle083(workbook);
                        for (int column = 0; column < columnCount; column++)
                        {
                            DisplayOptions2 rowOptions = new DisplayOptions2();
                            rowOptions.ShowRowTotals = true;
                            ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[row, column], rowTotalStyle, rowOptions,
                                  DefaultStyle, cellBorderTables[row, column]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies a third theme built around header-row markers, a column-total row and border
        /// weights that grow with the header level. Later steps use thin, medium and thick variants
        /// of one style factory on the origin, level-1 and level-2 headers.
        /// </summary>
        private void ApplyTertiaryRules()
        {
            // Nothing at all is painted when this check is true.
            if (FeatureFlags.atbg(16764)) return;
            Runtime2.Workbook2 workbook = aitf.Host.opd.BookName().Worksheets();
            CellStyle headerStyle = ChartStyles.CreateChartStyle084(workbook);
            ApplyHeaderBand(headerStyle);
            CellStyle footerStyle = ChartStyles.CreateChartStyle085(workbook);
            ApplyFooterBand(footerStyle);
            CellStyle innerStyle = ChartStyles.CreateChartStyle086(workbook);
            ApplyInnerGridBorders(innerStyle);
            CellStyle bottomStyle = ChartStyles.CreateChartStyle092(workbook);
            ApplyBottomBorders(bottomStyle);
            CellStyle columnHeaderStyle = ChartStyles.CreateChartStyle093(workbook);
            ApplyColumnHeaderBorders(columnHeaderStyle);
            CellStyle indexedStyle = ChartStyles.CreateChartStyle087(workbook);
            // The same style fills all three style parameters of the indexed helper.
            ApplyIndexedBorders(indexedStyle, indexedStyle, indexedStyle);
            CellStyle markerStyle = ChartStyles.CreateChartStyle088(workbook);
            int firstColumn = aitf.ogs - aitf.OriginY;
            // Markers go on row 1 when there are any row fields, otherwise on row 0.
            int headerRow = 0;
            if (aitf.Rows().GetCount() > 0)
                headerRow = 1;

            int column;
            // Marks a header cell when its label has a level list starting at 1, or when the label
            // equals either of two fixed strings.
            for (column = firstColumn; column < columnCount; column++)
            {
                bool mark = false;
                string label = (string)columnHeaderLabels[column - firstColumn];
                if (label != null)
                {
                    if (label.StartsWith(FeatureFlags.atbh(369020)))
                    {
                        string indexText = label.Substring(FeatureFlags.atbh(369052).Length);
                        int[] indices = ParseIntArray(indexText.Split(new char[] { '+' }));
                        if (indices[0] == 1)
                            mark = true;
                    }
                    else if (label == FeatureFlags.atbh(369084))
                        mark = true;
                    else if (label == FeatureFlags.atbh(369118))
                        mark = true;
                }

                if (mark)
                {
                    DisplayOptions2 options = new DisplayOptions2();
                    // Marked cells get markerStyle with 22 as the fourth argument.
                    ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[headerRow, column], markerStyle, options,
                          22, cellBorderTables[headerRow, column]);
                }
            }

            CellStyle spanStartStyle = ChartStyles.CreateChartStyle089(workbook);
            CellStyle spanStyle = ChartStyles.CreateChartStyle090(workbook);
            ApplyColumnSpans(spanStartStyle, spanStyle, spanStyle);
            CellStyle totalsStyle = ChartStyles.CreateChartStyle091(workbook);
            ApplyTotalsRowStyles(totalsStyle);
            CellStyle groupStyle = ChartStyles.CreateChartStyle094(workbook);
            // Only the first style is given to the grouped helper. The other two are null.
            ApplyGroupedBorders(groupStyle, null, null);
            if (aitf.Columns().GetCount() > 1)
            {
                // Both offsets are moved back by one: the row just above the data and the column
                // just left of the data origin. That row is styled from that column to the last
                // column.
                firstColumn = aitf.ogs - 1 - aitf.OriginY;
                headerRow = aitf.BaseIndex - aitf.OriginX - 1;
                CellStyle columnTotalStyle = ChartStyles.CreateChartStyle100(workbook);
                for (column = firstColumn; column < columnCount; column++)
                {
                    DisplayOptions2 totalOptions = new DisplayOptions2();
                    totalOptions.ShowColumnTotals = true;
                    ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[headerRow, column], columnTotalStyle, totalOptions,
                          22, cellBorderTables[headerRow, column]);
                }
            }

            CellStyle innerBorderStyle = ChartStyles.CreateChartStyle001(workbook);
            ApplyInnerBorders(innerBorderStyle);
            CellStyle topMarkerStyle = ChartStyles.CreateChartStyle001(workbook);
            ApplyTopRowMarkers(topMarkerStyle);
            CellStyle rangeStyle = ChartStyles.CreateChartStyle095(workbook);
            // Only the first style is set for the range helper here.
            ApplyRangeBorders(rangeStyle, null, null);
            CellStyle trailingStyle = ChartStyles.CreateChartStyle096(workbook);
            // The trailing helper gets a null first style, and the same style for its other two.
            ApplyTrailingRangeBorders(null, trailingStyle, trailingStyle);
            firstColumn = aitf.ogs - aitf.OriginY;
            int firstRow = aitf.BaseIndex - aitf.OriginX;
            // Three variants of one style differ only in line weight: thin for the data origin,
            // medium for level-1 headers and thick for level-2 headers.
            CellStyle originStyle = ChartStyles.CreateChartStyle097(workbook, ajs.BorderLineStyle.Thin);
            CellStyle firstLevelStyle = ChartStyles.CreateChartStyle097(workbook, ajs.BorderLineStyle.Medium);
            CellStyle secondLevelStyle = ChartStyles.CreateChartStyle097(workbook, ajs.BorderLineStyle.Thick);
            // The data origin cell gets the thin border with the true flag.
            ApplyRangeBorders(originStyle, firstRow, firstColumn, true);
            if (aitf.Rows().GetCount() > 1)
            {
                for (column = firstColumn; column < columnCount; column++)
                {
                    string label = (string)columnHeaderLabels[column - firstColumn];
                    if (label != null && label.StartsWith(FeatureFlags.atbh(369154)))
                    {
                        string indexText = label.Substring(FeatureFlags.atbh(369186).Length);
                        int[] indices = ParseIntArray(indexText.Split(new char[] { '+' }));
                        // A level-1 header gets a medium border from row 1.
                        if (indices[0] == 1)
                            ApplyRangeBorders(firstLevelStyle, 1, column, true);

                        // This test is separate from the level-1 test, so a column labelled "1+2"
                        // gets the medium border from row 1 and also the thick border from row 2.
                        if (indices[0] == 2 || (indices.Length >= 2 && indices[1] == 2))
                            ApplyRangeBorders(secondLevelStyle, 2, column, true);
                    }
                }
            }

            CellStyle bottomEdgeStyle = ChartStyles.CreateChartStyle098(workbook);
            // The bottom and left edges are applied last, after all level borders.
            ApplyBottomEdge(bottomEdgeStyle);
            CellStyle leftEdgeStyle = ChartStyles.CreateChartStyle099(workbook);
            ApplyLeftEdge(leftEdgeStyle);
        }

        /// <summary>
        /// Applies a fourth theme, and only when its flag is true. Every data column in the header
        /// row gets a marker. The outline is drawn only when every column field is enabled, and
        /// level-1 and one labelled column get level borders from row 1.
        /// </summary>
        private void ApplyExtendedRules()
        {
            if (FeatureFlags.atbg(16768))
            {
                Runtime2.Workbook2 workbook = aitf.Host.opd.BookName().Worksheets();
                CellStyle gridStyle = ChartStyles.CreateChartStyle101(workbook);
                ApplyGridCellStyles(gridStyle);
                CellStyle bandStyle = ChartStyles.CreateChartStyle102(workbook);
                ApplyHeaderBand(bandStyle);
                // The same band style is used for both the header band and the footer band.
                ApplyFooterBand(bandStyle);
                CellStyle outerStyle = ChartStyles.CreateChartStyle103(workbook);
                ApplyOuterBorders(outerStyle);
                CellStyle innerStyle = ChartStyles.CreateChartStyle104(workbook);
                ApplyInnerGridBorders(innerStyle);
                CellStyle bottomStyle = ChartStyles.CreateChartStyle105(workbook);
                ApplyBottomBorders(bottomStyle);
                CellStyle columnHeaderStyle = ChartStyles.CreateChartStyle106(workbook);
                ApplyColumnHeaderBorders(columnHeaderStyle);
                CellStyle markerStyle = ChartStyles.CreateChartStyle107(workbook);
                int firstColumn = aitf.ogs - aitf.OriginY;
                int headerRow = 0;
                if (aitf.Rows().GetCount() > 0)
                    headerRow = 1;

                // Unlike the third theme, every data column in the header row is marked, with no
                // label test.
                for (int column = firstColumn; column < columnCount; column++)
                {
                    DisplayOptions2 options = new DisplayOptions2();
                    ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[headerRow, column], markerStyle, options,
                          22, cellBorderTables[headerRow, column]);
                }

                CellStyle indexedStyle = ChartStyles.CreateChartStyle108(workbook);
                ApplyIndexedBorders(indexedStyle, indexedStyle, indexedStyle);
                CellStyle leftColumnStyle = ChartStyles.CreateChartStyle109(workbook);
                // The true flag is passed here, where the first two themes pass false.
                ApplyLeftColumnBorders(leftColumnStyle, true);
                CellStyle groupStyle = ChartStyles.CreateChartStyle110(workbook);
                ApplyGroupedBorders(groupStyle, groupStyle, groupStyle);
                CellStyle rangeStyle = ChartStyles.CreateChartStyle111(workbook);
                CellStyle rangeEndStyle = ChartStyles.CreateChartStyle112(workbook);
                ApplyRangeBorders(rangeStyle, rangeEndStyle, rangeEndStyle);
                // The outline is applied only when AllItemsEnabled holds for the column fields.
                if (AllItemsEnabled(aitf.Columns()))
                {
                    CellStyle outlineStyle = ChartStyles.CreateChartStyle206(workbook);
                    ApplyOutlineBorders(outlineStyle);
                }

                CellStyle leadingStyle = ChartStyles.CreateChartStyle117(workbook);
                ApplyLeadingBorders(leadingStyle);
                CellStyle leftEdgeStyle = ChartStyles.CreateChartStyle114(workbook);
                ApplyLeftEdge(leftEdgeStyle);
                CellStyle bottomEdgeStyle = ChartStyles.CreateChartStyle113(workbook);
                ApplyBottomEdge(bottomEdgeStyle);
                // Level borders start at row 1, so at least two row fields are needed.
                if (aitf.Rows().GetCount() > 1)
                {
                    CellStyle levelStyle = ChartStyles.CreateChartStyle115(workbook);
                    CellStyle subtotalStyle = ChartStyles.CreateChartStyle116(workbook);
                    firstColumn = aitf.ogs - aitf.OriginY;
                    for (int column = firstColumn; column < columnCount; column++)
                    {
                        string label = (string)columnHeaderLabels[column - firstColumn];
                        if (label != null)
                        {
                            // A level list starting at 1 or one fixed label gives levelStyle. A
                            // second fixed label gives subtotalStyle. Any other label gets
                            // nothing.
                            if (label.StartsWith(FeatureFlags.atbh(369218)))
                            {
                                string indexText = label.Substring(FeatureFlags.atbh(369250).Length);
                                int[] indices = ParseIntArray(indexText.Split(new char[] { '+' }));
                                if (indices[0] == 1)
                                    ApplyRangeBorders(levelStyle, 1, column, true);
                            }
                            else if (label == FeatureFlags.atbh(369282))
                                ApplyRangeBorders(levelStyle, 1, column, true);
                            else if (label == FeatureFlags.atbh(369318))
                                ApplyRangeBorders(subtotalStyle, 1, column, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies a fifth theme, and only when its flag is true. Besides the helper sequence it
        /// styles header row 1 and level-1 separators. It marks total rows in the column just left
        /// of the data. With more than two row and column fields, it also styles cells where a
        /// non-level-1 row meets a non-level-1 column.
        /// </summary>
        private void ApplyFinalRules()
        {
            // Nothing is painted unless this check is true.
            if (FeatureFlags.atbg(16772))
            {
                Runtime2.Workbook2 workbook = aitf.Host.opd.BookName().Worksheets();
                CellStyle bandStyle = ChartStyles.CreateChartStyle118(workbook);
                ApplyHeaderBand(bandStyle);
                ApplyFooterBand(bandStyle);
                CellStyle innerStyle = ChartStyles.CreateChartStyle119(workbook);
                ApplyInnerGridBorders(innerStyle);
                CellStyle bottomStyle = ChartStyles.CreateChartStyle120(workbook);
                ApplyBottomBorders(bottomStyle);
                CellStyle columnHeaderStyle = ChartStyles.CreateChartStyle121(workbook);
                ApplyColumnHeaderBorders(columnHeaderStyle);
                // Header row 1 is styled only when at least two row fields exist.
                if (aitf.Rows().GetCount() >= 2)
                {
                    CellStyle levelStyle = ChartStyles.CreateChartStyle122(workbook);
                    int firstColumn = aitf.ogs - aitf.OriginY;
                    int headerRow = 1;
                    for (int column = firstColumn; column < columnCount; column++)
                    {
                        string label = (string)columnHeaderLabels[column - firstColumn];
                        // Every data column is styled except those whose label equals either of
                        // two fixed strings. Null labels are styled.
                        if (label == null || (label != FeatureFlags.atbh(369352) && label != FeatureFlags.atbh(369386)))
                        {
                            DisplayOptions2 options = new DisplayOptions2();
                            ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[headerRow, column], levelStyle, options,
                                  22, cellBorderTables[headerRow, column]);
                        }
                    }
                }

                CellStyle spanStyle = ChartStyles.CreateChartStyle123(workbook);
                ApplyColumnSpans(spanStyle, spanStyle, spanStyle);
                CellStyle totalsStyle = ChartStyles.CreateChartStyle124(workbook);
                ApplyTotalsRowStyles(totalsStyle);
                CellStyle rangeStyle = ChartStyles.CreateChartStyle125(workbook);
                CellStyle rangeMiddleStyle = ChartStyles.CreateChartStyle126(workbook);
                CellStyle rangeEndStyle = ChartStyles.CreateChartStyle127(workbook);
                ApplyRangeBorders(rangeStyle, rangeMiddleStyle, rangeEndStyle);
                // Computed once and used for the grouped styles and for the outline test further
                // down.
                bool allColumnsEnabled = AllItemsEnabled(aitf.Columns());
                CellStyle groupStyle = ChartStyles.CreateChartStyle128(workbook, allColumnsEnabled);
                CellStyle groupEndStyle = ChartStyles.CreateChartStyle129(workbook, allColumnsEnabled);
                ApplyGroupedBorders(groupStyle, groupStyle, groupEndStyle);
                CellStyle rowStyle = ChartStyles.CreateChartStyle002(workbook);
                ApplyRowBorders(rowStyle);
                CellStyle leftEdgeStyle = ChartStyles.CreateChartStyle133(workbook);
                ApplyLeftEdge(leftEdgeStyle);
                CellStyle rightColumnStyle = ChartStyles.CreateChartStyle132(workbook);
                ApplyRightColumnBorders(rightColumnStyle, false);
                CellStyle bottomEdgeStyle = ChartStyles.CreateChartStyle131(workbook);
                ApplyBottomEdge(bottomEdgeStyle);
                CellStyle leftColumnStyle = ChartStyles.CreateChartStyle130(workbook);
                ApplyLeftColumnBorders(leftColumnStyle, false);
                CellStyle separatorStyle = ChartStyles.CreateChartStyle134(workbook);
                // With more than one column field, column 0 of the data origin row gets a
                // separator marked true.
                if (aitf.Columns().GetCount() > 1)
                    ApplyRangeBorders(separatorStyle, aitf.BaseIndex - aitf.OriginX,
                          0, true);

                // Level-1 headers, and columns with one fixed label, get the same separator from
                // row 1.
                if (aitf.Rows().GetCount() > 1)
                {
                    int firstColumn = aitf.ogs - aitf.OriginY;
                    for (int column = firstColumn; column < columnCount; column++)
                    {
                        string label = (string)columnHeaderLabels[column - firstColumn];
                        if (label != null)
                        {
                            if (label.StartsWith(FeatureFlags.atbh(369422)))
                            {
                                string indexText = label.Substring(FeatureFlags.atbh(369454).Length);
                                int[] indices = ParseIntArray(indexText.Split(new char[] { '+' }));
                                if (indices[0] == 1)
                                    ApplyRangeBorders(separatorStyle, 1, column, true);
                            }
                            else if (label == FeatureFlags.atbh(369486))
                                ApplyRangeBorders(separatorStyle, 1, column, true);
                        }
                    }
                }

                CellStyle leadingStyle = ChartStyles.CreateChartStyle138(workbook);
                ApplyLeadingBorders(leadingStyle);
                if (allColumnsEnabled)
                {
                    CellStyle outlineStyle = ChartStyles.CreateChartStyle206(workbook);
                    ApplyOutlineBorders(outlineStyle);
                }

                // A row-level pass follows the first-row borders. It marks total rows in the
                // header column.
                CellStyle firstRowStyle = ChartStyles.CreateChartStyle135(workbook);
                ApplyFirstRowBorders(firstRowStyle);
                int firstRow = aitf.BaseIndex - aitf.OriginX;
                for (int row = firstRow; row < rowCount; row++)
                {
                    string rowValue = (string)cellValues[row - firstRow];
                    if (rowValue != null && rowValue.StartsWith(FeatureFlags.atbh(369520)))
                    {
                        string indexText = rowValue.Substring(FeatureFlags.atbh(369546).Length);
                        int[] levels = ParseIntArray(indexText.Split(new char[] { '+' }));
                        // All three tests must hold. With three column fields, "1+2+3" is marked,
                        // while "1+2" and "2+3" are not.
                        if (levels[0] == 1 && aitf.Columns().GetCount() > 1
                            && levels[levels.Length - 1] == aitf.Columns().GetCount())
                        {
                            CellStyle totalHeaderStyle = ChartStyles.CreateChartStyle136(workbook);
                            // The marked cell is in the column just left of the data origin, on
                            // the matching row.
                            int headerColumn = aitf.ogs - 1 - aitf.OriginY;
                            DisplayOptions2 options = new DisplayOptions2();
                            options.ShowRowHeaders = true;
                            ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[row, headerColumn], totalHeaderStyle, options,
                                  DefaultStyle, cellBorderTables[row, headerColumn]);
                        }
                    }
                }

                // The cross-styling below runs only with at least three column fields and at least
                // three row fields.
                if (aitf.Columns().GetCount() <= 2 || aitf.Rows().GetCount() <= 2)
                    return;

                firstRow = aitf.BaseIndex - aitf.OriginX;
                int firstDataColumn = aitf.ogs - aitf.OriginY;
                CellStyle crossStyle = ChartStyles.CreateChartStyle137(workbook);
                for (int row = firstRow; row < rowCount; row++)
                {
                    string rowValue = (string)cellValues[row - firstRow];
                    if (rowValue != null && rowValue.StartsWith(FeatureFlags.atbh(369572)))
                    {
                        // This tail is a '+' separated list, and its first level is the one
                        // tested. The same holds for the column label below.
                        int rowLevel = ParseIntArray(rowValue.Substring(FeatureFlags.atbh(369598).Length).Split(new char[] { '+' }))[0];
                        // Rows whose first level is 1 are left out of the cross styling.
                        if (rowLevel != 1)
                        {
                            for (int column = firstDataColumn; column < columnCount; column++)
                            {
                                string label = (string)columnHeaderLabels[column - firstDataColumn];
                                if (label != null && label.StartsWith(FeatureFlags.atbh(369624)))
                                {
                                    int columnLevel = ParseIntArray(label.Substring(FeatureFlags.atbh(369656).Length).Split(new char[] { '+' }))[0];
                                    // Worked case: a row "2+3" meeting a column "3" gets
                                    // crossStyle, while a column "1+2" on the same row is skipped.
                                    // Columns without the prefix are also skipped.
                                    if (columnLevel == 1)
                                        continue;

                                    DisplayOptions2 options = new DisplayOptions2();
                                    options.ShowRowHeaders = true;
                                    ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[row, column], crossStyle, options,
                                          DefaultStyle, cellBorderTables[row, column]);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies a sixth theme, and only when its flag is true. After the helper sequence it
        /// styles headers by level. Level 1 gets a separator from row 1, level 2 is styled on row 2
        /// and level 3 on row 3. Columns whose first level is 2 or 3 also get range borders from
        /// the data row.
        /// </summary>
        private void ApplyTrailingRules()
        {
            // Nothing is painted unless this check is true.
            if (FeatureFlags.atbg(16776))
            {
                Runtime2.Workbook2 workbook = aitf.Host.opd.BookName().Worksheets();
                CellStyle bandStyle = ChartStyles.CreateChartStyle139(workbook);
                ApplyHeaderBand(bandStyle);
                ApplyFooterBand(bandStyle);
                int firstRow = aitf.BaseIndex - aitf.OriginX;
                int firstColumn = aitf.ogs - aitf.OriginY;
                CellStyle separatorStyle = ChartStyles.CreateChartStyle152(workbook);
                // The data origin cell gets a separator, and so does column 0 on the same row.
                ApplyRangeBorders(separatorStyle, firstRow, firstColumn, true);
                ApplyRangeBorders(separatorStyle, firstRow, 0, true);
                CellStyle bottomStyle = ChartStyles.CreateChartStyle140(workbook);
                ApplyBottomBorders(bottomStyle);
                CellStyle spanStartStyle = ChartStyles.CreateChartStyle141(workbook);
                // With exactly one row field, a different first style is used for the column
                // spans.
                if (aitf.Rows().GetCount() == 1)
                    spanStartStyle = ChartStyles.CreateChartStyle142(workbook);
                CellStyle spanStyle = ChartStyles.CreateChartStyle143(workbook);
                ApplyColumnSpans(spanStartStyle, spanStyle, spanStyle);
                CellStyle leftColumnStyle = ChartStyles.CreateChartStyle144(workbook);
                ApplyLeftColumnBorders(leftColumnStyle, true);
                CellStyle indexedStyle = ChartStyles.CreateChartStyle145(workbook);
                ApplyIndexedBorders(indexedStyle, indexedStyle, indexedStyle);
                CellStyle rangeStyle = ChartStyles.CreateChartStyle146(workbook);
                CellStyle rangeEndStyle = ChartStyles.CreateChartStyle147(workbook);
                ApplyRangeBorders(rangeStyle, rangeEndStyle, rangeEndStyle);
                // Computed once and used for the grouped style and for the outline test.
                bool allColumnsEnabled = AllItemsEnabled(aitf.Columns());
                CellStyle groupStyle = ChartStyles.CreateChartStyle148(workbook, allColumnsEnabled);
                ApplyGroupedBorders(groupStyle, groupStyle, groupStyle);
                CellStyle leadingStyle = ChartStyles.CreateChartStyle156(workbook);
                ApplyLeadingBorders(leadingStyle);
                CellStyle rowStyle = ChartStyles.CreateChartStyle002(workbook);
                ApplyRowBorders(rowStyle);
                CellStyle leftEdgeStyle = ChartStyles.CreateChartStyle149(workbook);
                ApplyLeftEdge(leftEdgeStyle);
                CellStyle bottomEdgeStyle = ChartStyles.CreateChartStyle151(workbook);
                ApplyBottomEdge(bottomEdgeStyle);
                CellStyle topEdgeStyle = ChartStyles.CreateChartStyle150(workbook);
                ApplyTopEdge(topEdgeStyle);
                if (allColumnsEnabled)
                {
                    CellStyle outlineStyle = ChartStyles.CreateChartStyle206(workbook);
                    ApplyOutlineBorders(outlineStyle);
                }

                // The level pass needs at least two row fields. Rows 2 and 3 are written only when
                // there are at least three or four.
                if (aitf.Rows().GetCount() > 1)
                {
                    // The separator variable is given a new style here. From this point it no
                    // longer refers to the style used on the data origin.
                    separatorStyle = ChartStyles.CreateChartStyle153(workbook);
                    CellStyle secondLevelStyle = ChartStyles.CreateChartStyle154(workbook);
                    CellStyle thirdLevelStyle = ChartStyles.CreateChartStyle155(workbook);
                    // Top row for the range borders added to level-2 and level-3 columns.
                    int dataRow = aitf.BaseIndex - aitf.OriginX;
                    if (aitf.Rows().GetCount() > 1)
                    {
                        firstColumn = aitf.ogs - aitf.OriginY;
                        for (int column = firstColumn; column < columnCount; column++)
                        {
                            string label = (string)columnHeaderLabels[column - firstColumn];
                            if (label != null)
                            {
                                if (label.StartsWith(FeatureFlags.atbh(369688)))
                                {
                                    string indexText = label.Substring(FeatureFlags.atbh(369720).Length);
                                    int[] indices = ParseIntArray(indexText.Split(new char[] { '+' }));
                                    // Several of the tests below can fire for one label. With four
                                    // row fields, "1+2+3" gets the row-1 separator, the row-2
                                    // style and the row-3 style.
                                    if (indices[0] == 1)
                                        ApplyRangeBorders(separatorStyle, 1, column, true);

                                    // Level 2 in second place styles only the row-2 header cell,
                                    // with no range border.
                                    if (aitf.Rows().GetCount() >= 3 && indices.Length >= 2 && indices[1] == 2)
                                    {
                                        DisplayOptions2 options = new DisplayOptions2();
                                        options.ShowRowHeaders = true;
                                        ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[2, column], secondLevelStyle, options,
                                              DefaultStyle, cellBorderTables[2, column]);
                                    }

                                    // Level 3 in third place, or in second place as in "2+3",
                                    // styles the row-3 header cell.
                                    if (aitf.Rows().GetCount() >= 4)
                                        if ((indices.Length >= 3 && indices[2] == 3) || (indices.Length >= 2 && indices[1] == 3))
                                        {
                                            DisplayOptions2 options = new DisplayOptions2();
                                            options.ShowRowHeaders = true;
                                            ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[3, column], thirdLevelStyle, options,
                                                  DefaultStyle, cellBorderTables[3, column]);
                                        }

                                    // A list starting at 2 styles the row-2 header cell and also
                                    // draws level-2 range borders from the data row.
                                    if (aitf.Rows().GetCount() >= 3 && indices[0] == 2)
                                    {
                                        DisplayOptions2 options = new DisplayOptions2();
                                        options.ShowRowHeaders = true;
                                        ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[2, column], secondLevelStyle, options,
                                              DefaultStyle, cellBorderTables[2, column]);
                                        ApplyRangeBorders(secondLevelStyle, dataRow, column, true);
                                    }

                                    // A list starting at 3 does the same on row 3 with the level-3
                                    // style.
                                    if (aitf.Rows().GetCount() >= 4 && indices[0] == 3)
                                    {
                                        DisplayOptions2 options = new DisplayOptions2();
                                        options.ShowRowHeaders = true;
                                        ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[3, column], thirdLevelStyle, options,
                                              DefaultStyle, cellBorderTables[3, column]);
                                        ApplyRangeBorders(thirdLevelStyle, dataRow, column, true);
                                    }
                                }
                                else if (label == FeatureFlags.atbh(369752))
                                    ApplyRangeBorders(separatorStyle, 1, column, true);
                            }
                        }
                    }
                }
            }
        }
    }
}
