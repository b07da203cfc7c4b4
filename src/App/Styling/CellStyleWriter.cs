/*
 * Writes chart and cell formatting for one workbook sheet into a byte stream as a series of small
 * packets and records. SheetPartWriter drives the work. BuildRecordList writes each cell's range,
 * formulas and formatting block, and collects cells, series and conditional sources into an
 * ordered list of PendingRecord entries. It then writes the series and conditional blocks from
 * that list, and last a flags packet whose stream position is stored on the chart. Small
 * PacketBase subclasses preset a payload and patch single bytes from model values before they are
 * written. Many steps are gated by Config2.FeatureFlags checks: some run only when their flag is
 * set, others are skipped when it is set.
 */
using System;
using System.Collections;
using System.Drawing;

namespace App.Styling
{
    /// <summary>
    /// Fills a 20-byte style payload. Bytes 0–2 and 4–6 hold foreground and background RGB, and
    /// bytes 12 and 14 hold their palette indexes. Byte 10 is a bit-flag byte, byte 8 a pattern
    /// code, and bytes 16–17 the font size times 20.
    /// </summary>
    internal class CellStyleWriter : Network.Packets.PacketBase
    {
        /// <summary>
        /// Palette that resolves format colors to the index bytes 12 and 14.
        /// </summary>
        private Colors3.ColorPalette palette;

        internal CellStyleWriter(cnu.AlgorithmKind kind, Colors3.ColorPalette palette)
        {
            // The packet id and the 20-byte length set here must match the array allocated just
            // below.
            SetPacketId(4105);
            Opcode = kind;
            this.palette = palette;
            SetPayloadLength(20);
            Payload = new byte[20];
            // Bit 0 of byte 10 starts set. ApplyStyle clears it once it gets past its early
            // returns.
            Payload[10] = 1;
            // Presets bytes 4–5. SetBackgroundColor overwrites them when a custom fill color is
            // applied.
            Array.Copy(BitConverter.GetBytes((ushort)122), 0, Payload, 4, 2);
            // 77 is the default foreground index. It survives when the text mode is Custom with an
            // empty color, or is any mode not handled below.
            Payload[12] = 77;
            Payload[14] = 77;
            // 60 is what SetFontSize writes for a size of 3 (3 × 20). ApplyStyle replaces it with
            // the format's size.
            Payload[16] = 60;
        }

        internal void ApplyStyle(ui.CellFormat format, int index)
        {
            // With flag 21556 set, the payload keeps its constructor defaults, including bit 0 of
            // byte 10.
            if (Config2.FeatureFlags.IsSet(21556)) return;
            // A None style also returns before any byte is touched, so neither pattern nor font
            // size is written.
            if (format.GetStyleKind() == fr.BorderStyle2.None) return;
            // Clears bit 0 of byte 10 and leaves the other flag bits as they are.
            Payload[10] &= 0xfe;
            int colorIndex;
            switch (format.GetTextMode())
            {
                case bzr.FillMode2.Automatic:
                    // Automatic text picks an index from the cell position, wrapping within 0–55.
                    // For example, index 5 gives 37 and index 30 gives (32+30)%56 = 6.
                    Payload[12] = (byte)((32 + index) % 56);
                    break;
                case bzr.FillMode2.None:
                    // Bit 0x20 of byte 10 marks text with no fill mode. Byte 12 keeps its default.
                    Payload[10] |= 32;
                    break;
                case bzr.FillMode2.Custom:
                    // An empty custom color writes nothing, so RGB bytes 0–2 stay zero and byte 12
                    // stays 77.
                    if (!global::Drawing.ColorHelper.IsEmpty(format.GetTextColor()))
                    {
                        // IndexOf may return -1. SetForegroundColor then falls back to the nearest
                        // palette entry.
                        colorIndex = palette.IndexOf(format.GetTextColor());
                        SetForegroundColor(format.GetTextColor(), colorIndex);
                    }
                    break;
            }
            switch (format.GetFillMode())
            {
                case bzr.FillMode2.Automatic:
                    // Same wrap as the text case, so a cell's automatic foreground and background
                    // indexes are equal.
                    Payload[14] = (byte)((32 + index) % 56);
                    break;
                case bzr.FillMode2.None:
                    // Bit 0x10 of byte 10 marks no background fill, in parallel with the 0x20 text
                    // bit.
                    Payload[10] |= 16;
                    break;
                case bzr.FillMode2.Custom:
                    if (!global::Drawing.ColorHelper.IsEmpty(format.GetFillColor()))
                    {
                        colorIndex = palette.IndexOf(format.GetFillColor());
                        SetBackgroundColor(format.GetFillColor(), colorIndex);
                    }
                    break;
            }
            // Pattern and size are applied after both color passes. They touch only bytes 8 and
            // 16–17, so order among these steps doesn't change the result.
            SetPattern(format.GetStyleKind());
            SetFontSize(format.GetFontSize());
        }

        private void SetForegroundColor(Color color, int index)
        {
            // When the color has no exact palette match, the closest palette entry by RGB is used
            // instead.
            if (index == -1) index = palette.FindNearestIndex(color.R, color.G, color.B);
            Payload[0] = color.R;
            Payload[1] = color.G;
            Payload[2] = color.B;
            // The index is cast to one byte, so only the low eight bits of the palette index are
            // stored.
            Payload[12] = (byte)index;
        }

        private void SetBackgroundColor(Color color, int index)
        {
            if (index == -1) index = palette.FindNearestIndex(color.R, color.G, color.B);
            // These writes replace the 122 preset by the constructor in bytes 4–5.
            Payload[4] = color.R;
            Payload[5] = color.G;
            Payload[6] = color.B;
            Payload[14] = (byte)index;
        }

        /// <summary>
        /// Writes the low two bytes of size × 20 (host byte order). For example, size 10 gives 200,
        /// stored as 0xC8, 0x00. Sizes above 3276 no longer fit in two bytes.
        /// </summary>
        private void SetFontSize(int size) => Array.Copy(BitConverter.GetBytes(size * 20), 0, Payload, 16, 2);

        private void SetPattern(fr.BorderStyle2 style)
        {
            // The pattern byte is written only when flag 21560 is set. Otherwise byte 8 keeps its
            // prior value.
            if (!Config2.FeatureFlags.IsSet(21560)) return;
            // Maps each listed border style to a fixed code. Solid and None share code 2. A style
            // not listed leaves byte 8 unchanged.
            Payload[8] = style == fr.BorderStyle2.Dash ? (byte)8 : (style == fr.BorderStyle2.Dot ? (byte)7 :
                ((style == fr.BorderStyle2.Solid || style == fr.BorderStyle2.None) ? (byte)2 : (style == fr.BorderStyle2.DashDot ? (byte)6 :
                (style == fr.BorderStyle2.Hair ? (byte)0 : (style == fr.BorderStyle2.DashDotDot ? (byte)9 : (style == fr.BorderStyle2.Thin ? (byte)1
                : (style == fr.BorderStyle2.Medium ? (byte)5 : (style == fr.BorderStyle2.Thick ? (byte)3 : (style == fr.BorderStyle2.Double ? (byte)4 : Payload[8])
                ))))))));
        }
    }
}

namespace App.Views
{
    /// <summary>
    /// Holds a depth value for an EntityState owner. Changing the depth through SetDepth also
    /// deactivates that owner.
    /// </summary>
    internal class ColumnCursor
    {
        private Entities.State.EntityState owner;
        /// <summary>
        /// Starts at 25 until SetDepth or CopyFrom changes it.
        /// </summary>
        private int depth;

        internal ColumnCursor(Entities.State.EntityState owner)
        {
            depth = 25;
            this.owner = owner;
        }

        /// <summary>
        /// Copies only the depth. The owner keeps its reference and is not deactivated, unlike with
        /// SetDepth.
        /// </summary>
        internal void CopyFrom(ColumnCursor other) => depth = other.depth;

        internal int GetDepth() => depth;

        internal void SetDepth(int value)
        {
            depth = value;
            // Runs on every call, even when the value is unchanged. It needs a non-null owner.
            owner.SetActive(false);
        }
    }
}

namespace App.Shapes2
{
    /// <summary>
    /// Packs a form's position and size into bytes 0–15. Byte 16 is a kind code and byte 18 a flag
    /// byte.
    /// </summary>
    internal class ShapeBlock : Network.Packets.PacketBase
    {
        internal void ResetKind()
        {
            // Sets the same kind value that WriteShape uses for forms without auto layout.
            Payload[16] = 7;
        }

        internal void WriteShape(Ui.ScalableViews.ScalableForm form)
        {
            // With flag 21568 set, nothing is written and the payload keeps whatever it held.
            if (Config2.FeatureFlags.IsSet(21568)) return;
            // X and Y go into bytes 0–3 and 4–7 as 4-byte integers in host byte order.
            Array.Copy(BitConverter.GetBytes(form.X), 0, Payload, 0, 4);
            Array.Copy(BitConverter.GetBytes(form.Y), 0, Payload, 4, 4);
            int size = 0;
            // A zero width becomes 532 for auto-sized forms and stays 0 otherwise. For example,
            // width 400 is written as 400, and width 0 on an auto-sized form as 532.
            if (form.GetWidth() != 0) size = form.GetWidth(); else if (form.IsAutoSized()) size = 532;
            Array.Copy(BitConverter.GetBytes(size), 0, Payload, 8, 4);
            size = 0;
            if (form.GetHeight() != 0) size = form.GetHeight(); else if (form.IsAutoSized()) size = 323;
            Array.Copy(BitConverter.GetBytes(size), 0, Payload, 12, 4);
            // For forms without auto layout, byte 18 is reset to 2, which drops earlier bits. Bits
            // 4 and 8 then mark automatic X and Y.
            if (!form.IsAutoLayout())
            {
                Payload[18] = 2;
                Payload[16] = 7;
                if (form.IsAutoX()) Payload[18] |= 4;
                if (form.IsAutoY()) Payload[18] |= 8;
            }
            // Bit 16 marks a changed scale. It is ORed in whether or not the layout block above
            // ran.
            if (form.GetScaleChanged()) Payload[18] |= 16;
        }

        internal void SetKind(byte kind)
        {
            Payload[16] = kind;
            // For kinds 0 and 2, mask 239 clears bit 16, so these kinds never carry the
            // scale-changed bit.
            if (kind == 0 || kind == 2) Payload[18] &= 239;
        }
    }
}

namespace App.Flags
{
    /// <summary>
    /// A 4-byte record. Byte 2 holds the value given at construction and byte 0 holds flag bits.
    /// </summary>
    internal class FlagRecord : Network.Packets.PacketBase
    {
        internal FlagRecord(byte value)
        {
            SetPacketId(4146);
            SetPayloadLength(4);
            Payload = new byte[4];
            // WriteShapeBlock passes 3 for auto-sized fonts and 2 otherwise.
            Payload[2] = value;
        }

        internal void ApplyFlags(bgt.FontInfo2 font)
        {
            // Only sets bit 4 of byte 0. Calling it on a font that is not shadowed leaves the
            // payload unchanged.
            if (font.IsShadowed()) Payload[0] |= 4;
        }
    }
}

namespace App.Sheets
{
    /// <summary>
    /// Writes the record stream for one chart on a sheet. BuildRecordList is the entry point, and
    /// WriteHyperlinks is a separate pass over the same model.
    /// </summary>
    internal class SheetPartWriter
    {
        private BinaryIo.ByteStreamWriter writer;
        private afe.Workbook2 workbook;
        private bpr.ChartModel2 chart;
        private int sheetIndex;
        /// <summary>
        /// Cached from the workbook at construction. Several records below use
        /// cnu.AlgorithmKind.Standard instead of this value.
        /// </summary>
        private cnu.AlgorithmKind kind;

        internal SheetPartWriter(BinaryIo.ByteStreamWriter writer, afe.Workbook2 workbook, int sheetIndex, bpr.ChartModel2 chart)
        {
            this.writer = writer;
            this.workbook = workbook;
            this.chart = chart;
            this.sheetIndex = sheetIndex;
            kind = workbook.GetAlgorithmKind();
        }

        /// <summary>
        /// A null style writes nothing. Otherwise a style record is written, followed by any help
        /// text it yields.
        /// </summary>
        private void WriteLabelStyle(chw.AxisLabelStyle style)
        {
            if (style == null) return;
            CellStyling.CellStyleRecord record = new CellStyling.CellStyleRecord(kind, workbook.GetPalette());
            record.SetCellFormat(style);
            record.WriteTo(writer);
            WriteHelpText(record);
        }

        /// <summary>
        /// Writes help text derived from a style record. It returns the record written, or null
        /// when nothing was written.
        /// </summary>
        private rt.HelpTextRecord WriteHelpText(CellStyling.CellStyleRecord styleRecord)
        {
            rt.HelpTextRecord result = null;
            TextStyling.TextStyle textStyle = null;
            cae.CellValue value;
            // Flag 21572 and a null style record both write nothing.
            if (Config2.FeatureFlags.IsSet(21572)) return result;
            if (styleRecord == null)
                return null;
            // A format with a value takes priority. The fallback branch is reached only when there
            // is no value.
            if (styleRecord.GetCellFormat().HasValue())
            {
                value = styleRecord.GetCellFormat().GetValue();
                result = new rt.HelpTextRecord();
                result.SetValue(value);
                result.WriteTo(writer);
                // Only rich-text values carry a text style. For other kinds textStyle stays null
                // and no nested block is written.
                if (value.Kind == cjf.ChartObjectKind.RichText) textStyle = value.GetRichText().GetTextStyle();
                if (textStyle != null)
                {
                    // The text style record is written between the 4147 and 4148 markers, right
                    // after the help text record it belongs to.
                    writer.WriteInt32(4147);
                    bo.TextStyleRecord textRecord = new bo.TextStyleRecord(textStyle);
                    textRecord.WriteTo(writer);
                    writer.WriteInt32(4148);
                }
            }
            else if (styleRecord.IsFallbackUsed())
            {
                // With no value but the fallback in use, the help text records the label style
                // itself.
                result = new rt.HelpTextRecord();
                result.SetLabelStyle(styleRecord.GetCellFormat());
                result.WriteTo(writer);
            }
            return result;
        }

        /// <summary>
        /// Writes the index record for a text format. When formatted runs are given, it may also
        /// write a segment list.
        /// </summary>
        private void WriteFormatIndex(App.Formatting2.CellFormat format, int formatIndex, int length, ArrayList runs)
        {
            if (Config2.FeatureFlags.IsSet(21576)) return;
            // Writes nothing only when there is neither a format nor an index.
            if (format == null && formatIndex == -1) return;
            // A present format overrides the passed index with its source index.
            if (format != null) formatIndex = format.GetSourceIndex();
            if (runs != null && runs.Count > 0)
            {
                ChartSegmentRecords.SegmentListRecord segments = new ChartSegmentRecords.SegmentListRecord();
                // A result of -1 means the segments must be written out in full. Any other value
                // is used directly as the index to record.
                var segmentIndex = segments.BuildSegmentRecord(length, formatIndex, runs);
                if (segmentIndex == -1)
                {
                    // The index record precedes the segment list it refers to.
                    ChartIndexRecords.IndexRecord indexRecord = new ChartIndexRecords.IndexRecord(formatIndex);
                    indexRecord.WriteTo(writer);
                    segments.WriteTo(writer);
                }
                else
                {
                    ChartIndexRecords.IndexRecord indexRecord = new ChartIndexRecords.IndexRecord(segmentIndex);
                    indexRecord.WriteTo(writer);
                }
            }
            else
            {
                // Without runs, only the index record is written. Callers pass length 0 and null
                // runs in this case.
                ChartIndexRecords.IndexRecord indexRecord = new ChartIndexRecords.IndexRecord(formatIndex);
                indexRecord.WriteTo(writer);
            }
        }

        /// <summary>
        /// Returns the pending list. Entries 0 to cellCount-1 are cells (tag 0), then series (tag
        /// 1) sorted by series index, then conditional sources (tag 2).
        /// </summary>
        internal ArrayList BuildRecordList()
        {
            ArrayList records = null;
            int cellIndex, index;
            ae.Cell cell;
            // With flag 21580 set, records stays null and no cell blocks are written.
            if (!Config2.FeatureFlags.IsSet(21580))
            {
                records = new ArrayList();
                for (cellIndex = 0; cellIndex < chart.GetCells().Count; cellIndex++)
                {
                    WriteCell(chart.GetCells()[cellIndex], cellIndex);
                    // Cells are added in model order, so entry i is cell i. InsertSeriesRecords
                    // relies on this to start its search at cellCount.
                    records.Add(new App.Pending.PendingRecord(chart.GetCells()[cellIndex], 0));
                }
                // A second pass is needed because series are inserted into the list after all cell
                // entries exist.
                for (index = 0; index < chart.GetCells().Count; index++)
                {
                    cell = chart.GetCells()[index];
                    if (cell.PeekSeries() != null && cell.PeekSeries().Count > 0)
                        InsertSeriesRecords(cell, index, records, chart.GetCells().Count);
                }
            }
            // Must run before conditional rules are added. It casts every entry from cellCount
            // onward to ChartSeries, and tag 2 entries would not match that cast.
            WritePendingSeries(records, chart.GetCells().Count);
            int sourceIndex;
            ae.Cell sourceCell;
            // Each cell can contribute conditional entries from both its primary and its secondary
            // source.
            for (sourceIndex = 0; sourceIndex < chart.GetCells().Count; sourceIndex++)
            {
                sourceCell = chart.GetCells()[sourceIndex];
                WriteConditionalRule(sourceCell.GetPrimarySource(), sourceIndex, records);
                WriteConditionalRule(sourceCell.GetSecondarySource(), sourceIndex, records);
            }
            // The flags packet is written last. Its stream offset is recorded before writing and
            // handed to the chart.
            Packets.Flags.FlagsPacket flags = new Packets.Flags.FlagsPacket(chart);
            flags.Position = writer.GetPosition();
            flags.WriteTo(writer);
            chart.SetFlagsPacket(flags);
            return records;
        }

        /// <summary>
        /// Writes one or two conditional blocks for a data source and adds a matching tag 2 entry
        /// for each.
        /// </summary>
        internal void WriteConditionalRule(ChartDataSources.ChartDataSource source, int cellIndex, ArrayList records)
        {
            if (Config2.FeatureFlags.IsSet(21584)) return;
            if (source != null)
            {
                // A source with no axis contributes nothing.
                if (source.GetAxis() == ccb.Direction.None) return;
                // A non-zero source range writes per axis. A zero range writes per value and label
                // range instead.
                if ((int)source.GetSourceRange() != 0)
                {
                    // Both axes are written as two blocks, horizontal then vertical. The axis is
                    // temporarily narrowed so each block sees a single axis, then restored to
                    // Both.
                    if (source.GetAxis() == ccb.Direction.Both)
                    {
                        source.SetAxisInternal(ccb.Direction.Horizontal);
                        // records.Count is passed before AddPending, so the position equals the
                        // list index the new entry will get. For example, with 3 cells and 2
                        // series, the first conditional block gets position 5.
                        WriteConditionalFormat(source, workbook.GetPalette(), cellIndex, null, records.Count);
                        AddPending(source, 2, true, records);
                        source.SetAxisInternal(ccb.Direction.Vertical);
                        WriteConditionalFormat(source, workbook.GetPalette(), cellIndex, null, records.Count);
                        AddPending(source, 2, false, records);
                        source.SetAxisInternal(ccb.Direction.Both);
                    }
                    else
                    {
                        WriteConditionalFormat(source, workbook.GetPalette(), cellIndex, null, records.Count);
                        // isHeader is true only for the horizontal block.
                        AddPending(source, 2, source.GetAxis() == ccb.Direction.Horizontal, records);
                    }
                }
                else
                {
                    // The original axis is saved so it can be restored after the range passes
                    // change it.
                    ccb.Direction axis = source.GetAxis();
                    if (source.GetValueRange() != null)
                    {
                        source.SetAxisInternal(ccb.Direction.Horizontal);
                        WriteConditionalFormat(source, workbook.GetPalette(), cellIndex, source.GetValueRange(), records.Count);
                        AddPending(source, 2, true, records);
                    }
                    if (source.GetLabelRange() != null)
                    {
                        source.SetAxisInternal(ccb.Direction.Vertical);
                        WriteConditionalFormat(source, workbook.GetPalette(), cellIndex, source.GetLabelRange(), records.Count);
                        AddPending(source, 2, false, records);
                    }
                    // Restores the axis even when neither range existed.
                    source.SetAxisInternal(axis);
                }
            }
        }

        /// <summary>
        /// Writes a full conditional block: range record, four formula slots, position, a nested
        /// format group, then a 1-based cell index and a source link.
        /// </summary>
        internal void WriteConditionalFormat(ChartDataSources.ChartDataSource source, Colors3.ColorPalette palette, int cellIndex, wt.ControlEntry range, int position)
        {
            // Runs only when flag 21588 is set. Otherwise nothing is written, but
            // WriteConditionalRule still adds the pending entry.
            if (Config2.FeatureFlags.IsSet(21588))
            {
                App.Ranges.RangeRecord rangeRecord = new App.Ranges.RangeRecord(cnu.AlgorithmKind.Standard);
                rangeRecord.SetConditionalRange(source);
                rangeRecord.WriteTo(writer);
                writer.WriteInt32(4147);
                // Slot 1 carries the range formula when a range is given. All other slots, and
                // slot 1 without a range, get a plain index record.
                for (var slot = 0; slot < 4; slot++)
                {
                    ChartFormulaRecords.FormulaRecord formula = new ChartFormulaRecords.FormulaRecord();
                    if (slot == 1 && range != null) formula.WriteFormulaTokens(1, range, sheetIndex, writer, 0);
                    else
                    {
                        formula.WriteIndexRecord(slot);
                        formula.WriteTo(writer);
                    }
                }
                Packets.Position.PositionPacket positionPacket = new Packets.Position.PositionPacket();
                positionPacket.SetTargetId(position);
                positionPacket.WriteTo(writer);
                writer.WriteInt32(4147);
                Packets.Action.ActionPacket action = new Packets.Action.ActionPacket();
                action.WriteTo(writer);
                ChartAreaRecords.AreaFormatRecord areaRecord = new ChartAreaRecords.AreaFormatRecord(cnu.AlgorithmKind.Standard, palette);
                // Inverted area formatting is applied only to sources that are not automatic.
                if (!source.IsAutomatic()) areaRecord.WriteInvertedAreaFormat(source, false);
                areaRecord.WriteTo(writer);
                CellStyling.CellStyleRecord styleRecord = new CellStyling.CellStyleRecord(cnu.AlgorithmKind.Standard, palette);
                styleRecord.WriteTo(writer);
                Packets.Movement.MovementPacket movement = new Packets.Movement.MovementPacket();
                movement.WriteTo(writer);
                App.Styling.CellStyleWriter styleWriter = new App.Styling.CellStyleWriter(cnu.AlgorithmKind.Standard, palette);
                styleWriter.WriteTo(writer);
                writer.WriteInt32(4148);
                App.Indexes.IndexRecord indexRecord = new App.Indexes.IndexRecord();
                // Cell index 0 is written as 1, so this index is 1-based.
                indexRecord.SetRecordIndex((ushort)(cellIndex + 1));
                indexRecord.WriteTo(writer);
                bfp.SourceLinkRecord sourceLink = new bfp.SourceLinkRecord();
                sourceLink.SetSource(source);
                sourceLink.WriteTo(writer);
                // Closes the 4147 opened after the range record. The inner 4147/4148 pair encloses
                // the format records.
                writer.WriteInt32(4148);
            }
        }

        /// <summary>
        /// Adds a tag entry for a source. isHeader records which axis pass produced it.
        /// </summary>
        private void AddPending(object item, byte tag, bool isHeader, ArrayList records)
        {
            App.Pending.PendingRecord pending = new App.Pending.PendingRecord(item, tag);
            pending.isHeader = isHeader;
            records.Add(pending);
        }

        /// <summary>
        /// Writes the range and series formulas for one cell, then its format block. The 4147
        /// written here is closed by the last 4148 in WriteCellRecord.
        /// </summary>
        private void WriteCell(ae.Cell cell, int index)
        {
            WriteRange(cell);
            writer.WriteInt32(4147);
            ChartFormulaRecords.FormulaRecord formula = new ChartFormulaRecords.FormulaRecord();
            formula.WriteSeriesFormulas(chart, cell, workbook, sheetIndex, writer);
            WriteCellRecord(cell, index, cell.GetGroupIndex(), cell.GetActionCode());
        }

        /// <summary>
        /// Category, value and bubble counts for the cell's ranges go into a 12-byte range record.
        /// </summary>
        private void WriteRange(ae.Cell cell)
        {
            App.Ranges.RangeRecord rangeRecord = new App.Ranges.RangeRecord(kind);
            rangeRecord.SetColumnBounds(cell, cell.GetActionCode());
            rangeRecord.WriteTo(writer);
        }

        /// <summary>
        /// Writes label blocks for connector rules, cell rules and series data labels. It runs only
        /// when flag 21592 is set.
        /// </summary>
        internal void WriteHyperlinks(bpr.ChartModel2 model)
        {
            if (Config2.FeatureFlags.IsSet(21592))
            {
                for (int cellIndex = 0; cellIndex < model.GetCells().Count; cellIndex++)
                {
                    ae.Cell cell = model.GetCells()[cellIndex];
                    if (cell.PeekConnectors() != null)
                    {
                        for (int connectorIndex = 0; connectorIndex < cell.GetConnectors().Count; connectorIndex++)
                        {
                            bge.ConnectorHost connector = cell.GetConnectors().GetAt(connectorIndex);
                            // Connector rules are written when visible or when they have custom
                            // text, and are keyed by the connector's own index.
                            if (connector.GetRule() != null)
                                if (connector.GetRule().IsVisible() || connector.GetRule().HasCustomText())
                                    WriteRangeBlock(connector.GetRule(), cellIndex, connector.Index);
                        }
                    }
                    // A cell rule needs to be visible. Its point index is 65535 rather than a
                    // connector index.
                    if (cell.GetRule() != null && cell.GetRule().IsVisible())
                        WriteRangeBlock(cell.GetRule(), cellIndex, 65535);
                }
                // The series counter starts after the cell count and advances for each series,
                // whether or not it has data labels.
                int seriesPosition = model.GetCells().Count;
                for (int cellIndex = 0; cellIndex < model.GetCells().Count; cellIndex++)
                {
                    ae.Cell cell = model.GetCells()[cellIndex];
                    if (cell.PeekSeries() != null && cell.GetSeries().Count != 0)
                    {
                        for (int seriesIndex = 0; seriesIndex < cell.GetSeries().Count; seriesIndex++)
                        {
                            ChartModel.ChartSeries series = cell.GetSeries()[seriesIndex];
                            if (series.PeekDataLabels() != null) WriteRangeBlock(series.GetDataLabels(), seriesPosition, 65535);
                            seriesPosition++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes a cell's format block. It runs only when flag 21596 is set.
        /// </summary>
        internal void WriteCellRecord(ae.Cell cell, int index, int groupIndex, ckw.ActionCode code)
        {
            if (Config2.FeatureFlags.IsSet(21596))
            {
                // The header takes 65535 as id, and the refresh flag is false when the cell has no
                // state.
                WriteHeaderRecord(65535, index, groupIndex, cell.PeekState() != null && cell.GetState().NeedsRefresh);
                writer.WriteInt32(4147);
                Packets.Action.ActionPacket action = new Packets.Action.ActionPacket();
                if (App.Windows.WindowCollection.IsMidRangeKind(cell.GetActionCode())) action.SetDirectionFlags(cell.GetDirectionFlags());
                action.WriteTo(writer);
                // forceWrite is true when the cell is inactive or has a rule. When neither holds
                // and the defaults' state is inactive, it is true only if the cell has its own
                // cell format.
                bool inactive = cell.PeekState() != null && !cell.GetState().CheckActive();
                bool forceWrite = inactive;
                forceWrite |= (cell.GetRule() != null);
                if (cell.GetDefaults().GetState() != null && !cell.GetDefaults().GetState().CheckActive() && !forceWrite)
                    forceWrite = (cell.GetCellFormat() != null);
                pi.AreaFormatSource areaFormat = cell.GetAreaFormat();
                if (areaFormat == null)
                {
                    // When forced, a missing area format is taken from the defaults. The record is
                    // written even if the defaults have none.
                    if (forceWrite) areaFormat = cell.GetDefaults().GetAreaFormat();
                }
                ChartAreaRecords.AreaFormatRecord areaRecord = null;
                if (areaFormat != null || forceWrite)
                {
                    areaRecord = new ChartAreaRecords.AreaFormatRecord(workbook.GetAlgorithmKind(), workbook.GetPalette());
                    // Without an area format, an empty area record is written just to keep its
                    // place.
                    if (areaFormat != null) areaRecord.WriteAreaFormat(areaFormat, index);
                    areaRecord.WriteTo(writer);
                }
                chw.AxisLabelStyle labelStyle = cell.GetLabelStyle();
                if (labelStyle == null)
                {
                    if (forceWrite) labelStyle = cell.GetDefaults().GetLabelStyle();
                }
                CellStyling.CellStyleRecord styleRecord = null;
                if (labelStyle != null || forceWrite)
                {
                    styleRecord = new CellStyling.CellStyleRecord(workbook.GetAlgorithmKind(), workbook.GetPalette());
                    if (labelStyle != null) styleRecord.SetCellFormat(labelStyle);
                    styleRecord.WriteTo(writer);
                }
                // Help text follows only a real label style, not a record written for forceWrite
                // alone.
                if (labelStyle != null) WriteHelpText(styleRecord);
                Packets.Movement.MovementPacket movement;
                // A movement record appears only when the defaults carry a cursor.
                if (cell.GetDefaults().GetCursor() != null)
                {
                    movement = new Packets.Movement.MovementPacket();
                    movement.WriteMovementState(cell.GetDefaults().GetCursor());
                    movement.WriteTo(writer);
                }
                Packets.Option.OptionPacket options;
                // The option packet is skipped unless at least one of the stacked, shadow or
                // percent flags is set.
                if (cell.IsStacked() || cell.HasShadow() || cell.IsPercent())
                {
                    options = new Packets.Option.OptionPacket(cell.IsStacked(), cell.IsPercent(), cell.HasShadow());
                    options.WriteTo(writer);
                }
                ui.CellFormat cellFormat = cell.GetCellFormat();
                if (cellFormat == null)
                {
                    if (forceWrite) cellFormat = cell.GetDefaults().GetCellFormat();
                }
                App.Styling.CellStyleWriter styleWriter;
                if (cellFormat != null || forceWrite)
                {
                    styleWriter = new App.Styling.CellStyleWriter(workbook.GetAlgorithmKind(), workbook.GetPalette());
                    // ApplyStyle runs only with a real format. A forced record without one keeps
                    // the writer's constructor defaults.
                    if (cellFormat != null) styleWriter.ApplyStyle(cellFormat, index);
                    styleWriter.WriteTo(writer);
                    styleWriter = null;
                }
                sj.LayoutRecord layout;
                if (cell.GetRule() != null && cell.GetRule().HasLayout())
                {
                    layout = new sj.LayoutRecord();
                    layout.SetLayout(cell.GetRule(), workbook.GetAlgorithmKind());
                    layout.WriteTo(writer);
                }
                bool hasCaption = false;
                // A caption opens a bounds 12 block. It is closed with bounds 12 after the legend
                // entries below.
                if (cell.PeekState() != null && cell.PeekState().Caption != null)
                {
                    hasCaption = true;
                    Packets.Bounds.BoundsPacket startBounds = new Packets.Bounds.BoundsPacket(); startBounds.SetBounds(12, 0, index, 0); startBounds.WriteTo(writer);
                    Packets.Bounds.BoundsPacket endBounds = new Packets.Bounds.BoundsPacket(); endBounds.SetBounds(14, index, 65535, 0);
                    endBounds.WriteTo(writer);
                    wv.CaptionRecord caption = new wv.CaptionRecord(); caption.SetCaption(0, cell.PeekState().Caption);
                    caption.WriteTo(writer);
                    RecordWriting.BoundsRecord closing = new RecordWriting.BoundsRecord(); closing.WriteRecordPayload(14, 0, 0, 0); closing.WriteTo(writer);
                }
                // Closes the 4147 opened after the header.
                writer.WriteInt32(4148);
                if (cell.PeekConnectors() != null && cell.PeekConnectors().Count > 0) WriteConnectors(cell, index, code);
                // Writes record 4165 with a 2-byte length followed by the gap width as a 16-bit
                // value.
                writer.WriteInt16Cast(4165);
                writer.WriteInt16Cast(2);
                writer.WriteInt16((short)cell.GetGapWidth());
                // Legend entries are written only when the chart has a legend with at least one
                // child.
                if (chart.PeekLegend() != null && chart.PeekLegend().PeekChildCollection() != null && chart.GetLegend().GetChildCollection().Count != 0)
                {
                    LegendCollections.LegendEntryCollection entries = chart.GetLegend().GetChildCollection();
                    // For ordinary action codes, and not a single-cell chart with varied colors,
                    // each cell writes only its own legend entry, and only when that entry is
                    // enabled or styled.
                    if (!App.Windows.WindowCollection.IsInRange44To49(cell.GetActionCode()) && !App.Windows.WindowCollection.IsInRange35Or36(
                        cell.GetActionCode()) && !App.Windows.WindowCollection.IsInRange69To72(cell.GetActionCode())
                        && (chart.GetCells().Count != 1 || !cell.IsVaryColors()))
                    {
                        Legends.LegendEntry entry = entries.FindByIndex(index);
                        if (entry != null && (entry.GetEnabled() || entry.ResolveTextStyle() != null))
                        { WriteLegendEntry(entry, 65535); }
                    }
                    else
                    {
                        // In the other cases, cell 0 writes every entry with its own item index,
                        // so entries are not repeated per cell.
                        if (index == 0)
                        {
                            foreach (Legends.LegendEntry item in entries)
                            { WriteLegendEntry(item, item.GetItemIndex()); }
                        }
                    }
                }
                if (hasCaption)
                {
                    RecordWriting.BoundsRecord captionEnd = new RecordWriting.BoundsRecord();
                    captionEnd.WriteRecordPayload(12, 0, 0, 0); captionEnd.WriteTo(writer);
                }
                // Closes the 4147 written by WriteCell before the series formulas.
                writer.WriteInt32(4148);
            }
        }

        /// <summary>
        /// Writes one legend entry. It runs only when flag 21600 is set.
        /// </summary>
        private void WriteLegendEntry(Legends.LegendEntry entry, int index)
        {
            if (Config2.FeatureFlags.IsSet(21600))
            {
                cn.LegendEntryRecord entryRecord = new cn.LegendEntryRecord(entry.GetEnabled(), index);
                entryRecord.WriteTo(writer);
                // An enabled entry is just the entry record. The formatting that follows is
                // written only for disabled entries.
                if (entry.GetEnabled()) return;

                writer.WriteInt32(4147);
                ChartDataPointRecords.DataPointRecord dataPoint = new ChartDataPointRecords.DataPointRecord(workbook.GetAlgorithmKind());
                dataPoint.WriteFillColor(entry.GetTextStyle()); dataPoint.ApplyPlacement(entry.GetBackgroundMode());
                dataPoint.WriteTo(writer);
                writer.WriteInt32(4147);
                ShapeRecords.ShapeRecord shape = new ShapeRecords.ShapeRecord(false);
                shape.WriteTo(writer);
                // The format index comes from the entry's text style, falling back to its series
                // index, with no runs.
                WriteFormatIndex(entry.ResolveTextStyle(), entry.GetSeriesIndex(), 0, null);
                ChartFormulaRecords.FormulaRecord formula = new ChartFormulaRecords.FormulaRecord();
                formula.WriteEmptyRecord();
                formula.WriteTo(writer);
                // Two closing markers match the two opening markers written in this method.
                writer.WriteInt32(4148);
                writer.WriteInt32(4148);
            }
        }

        /// <summary>
        /// Writes a format block for each connector of the cell that is not deleted.
        /// </summary>
        private void WriteConnectors(ae.Cell cell, int index, ckw.ActionCode code)
        {
            if (Config2.FeatureFlags.IsSet(21604)) return;
            App.Collections3.IndexedEntryList connectors = cell.PeekConnectors();
            for (int connectorIndex = 0; connectorIndex < cell.PeekConnectors().Count; connectorIndex++)
            {
                bge.ConnectorHost connector = connectors.GetAt(connectorIndex);
                if (!connector.IsDeleted())
                {
                    // The connector's index is the header id. The cell index fills both position
                    // fields.
                    WriteHeaderRecord(connector.Index, index, index, connector.GetState().NeedsRefresh);
                    writer.WriteInt32(4147);
                    Packets.Action.ActionPacket action = new Packets.Action.ActionPacket();
                    action.SetActionFlags(cell.GetActionFlags()); action.WriteTo(writer);
                    ChartAreaRecords.AreaFormatRecord areaRecord = new ChartAreaRecords.AreaFormatRecord(workbook.GetAlgorithmKind(), workbook.GetPalette());
                    areaRecord.WriteInvertedAreaFormat(connector.GetAreaFormat(), false);
                    areaRecord.WriteTo(writer);
                    WriteLabelStyle(connector.GetLabelStyle());
                    Packets.Movement.MovementPacket movement = new Packets.Movement.MovementPacket();
                    // The movement record is always written. It carries the connector's state only
                    // when a cursor exists.
                    if (connector.GetCursor() != null)
                        movement.WriteMovementState(connector.GetCursor());
                    movement.WriteTo(writer);
                    App.Styling.CellStyleWriter styleWriter = new App.Styling.CellStyleWriter(workbook.GetAlgorithmKind(), workbook.GetPalette());
                    // The cell's index drives automatic color choice, so connectors share their
                    // cell's automatic colors.
                    styleWriter.ApplyStyle(connector.GetCellFormat(), index);
                    styleWriter.WriteTo(writer);
                    if (connector.GetRule() != null && connector.GetRule().HasLayout())
                    {
                        sj.LayoutRecord layout = new sj.LayoutRecord(); layout.SetLayout(connector.GetRule(), workbook.GetAlgorithmKind());
                        layout.WriteTo(writer);
                    }
                    writer.WriteInt32(4148);
                }
            }
        }

        /// <summary>
        /// Inserts a tag 1 entry for each series of a cell. It runs only when flag 21608 is set.
        /// </summary>
        private void InsertSeriesRecords(ae.Cell cell, int cellIndex, ArrayList records, int start)
        {
            if (Config2.FeatureFlags.IsSet(21608))
            {
                SeriesCollections.SeriesCollection seriesList = cell.PeekSeries();
                for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
                {
                    ChartModel.ChartSeries series = seriesList[seriesIndex];
                    App.Pending.PendingRecord pending = new App.Pending.PendingRecord(series, 1);
                    pending.rowIndex = cellIndex;
                    pending.columnIndex = seriesIndex;
                    // The search starts after the cell entries. Every entry from there on holds a
                    // ChartSeries.
                    int position = start;
                    for (; position < records.Count; position++)
                    {
                        ChartModel.ChartSeries other = (ChartModel.ChartSeries)((App.Pending.PendingRecord)records[position]).payload;
                        // Stops at the first series with a larger index, so the list stays sorted
                        // and equal indices keep insertion order. For example, existing indices
                        // [0, 2] and a new 1 give [0, 1, 2].
                        if (series.GetSeriesIndex() < other.GetSeriesIndex())
                        {
                            break;
                        }
                    }
                    if (position < records.Count)
                        records.Insert(position, pending); else records.Add(pending);
                }
            }
        }

        /// <summary>
        /// Writes a full block for each series entry after the cell entries. It runs only when flag
        /// 21612 is set.
        /// </summary>
        private void WritePendingSeries(ArrayList records, int start)
        {
            if (Config2.FeatureFlags.IsSet(21612))
            {
                for (int position = start; position < records.Count; position++)
                {
                    App.Pending.PendingRecord pending = (App.Pending.PendingRecord)records[position];
                    // Assumes only series entries lie from start to the end. This holds because
                    // conditional entries are added after this call.
                    ChartModel.ChartSeries series = (ChartModel.ChartSeries)pending.payload;
                    ae.Cell sheet = series.GetSheet(); sheet.GetActionCode();
                    App.Ranges.RangeRecord rangeRecord = new App.Ranges.RangeRecord(cnu.AlgorithmKind.Standard);
                    rangeRecord.SetCellFormat(series);
                    rangeRecord.WriteTo(writer);
                    writer.WriteInt32(4147);
                    for (var slot = 0; slot < 4; slot++)
                    {
                        ChartFormulaRecords.FormulaRecord formula = new ChartFormulaRecords.FormulaRecord();
                        formula.WriteIndexRecord(slot);
                        formula.WriteTo(writer);
                        // The series name follows the slot 0 index record, and only for series
                        // with a custom name.
                        if (slot == 0 && !series.GetUseDefaultName())
                        {
                            abt.SeriesNameRecord nameRecord = new abt.SeriesNameRecord(cnu.AlgorithmKind.Standard, series.GetName());
                            nameRecord.WriteTo(writer);
                        }
                    }
                    Packets.Position.PositionPacket positionPacket = new Packets.Position.PositionPacket();
                    // The list position and the series' position within its cell are both
                    // recorded.
                    positionPacket.SetPosition(position, pending.columnIndex); positionPacket.WriteTo(writer);
                    writer.WriteInt32(4147);
                    Packets.Action.ActionPacket action = new Packets.Action.ActionPacket(); action.WriteTo(writer);
                    ChartAreaRecords.AreaFormatRecord areaRecord = new ChartAreaRecords.AreaFormatRecord(workbook.GetAlgorithmKind(), workbook.GetPalette());
                    if (!series.IsAutomatic()) areaRecord.WriteInvertedAreaFormat(series, false);
                    areaRecord.WriteTo(writer);
                    CellStyling.CellStyleRecord styleRecord = new CellStyling.CellStyleRecord(workbook.GetAlgorithmKind(), workbook.GetPalette());
                    styleRecord.WriteTo(writer);
                    Packets.Movement.MovementPacket movement = new Packets.Movement.MovementPacket();
                    movement.WriteTo(writer);
                    App.Styling.CellStyleWriter styleWriter = new App.Styling.CellStyleWriter(workbook.GetAlgorithmKind(), workbook.GetPalette());
                    styleWriter.WriteTo(writer);
                    writer.WriteInt32(4148);
                    App.Indexes.IndexRecord indexRecord = new App.Indexes.IndexRecord();
                    // Writes the owning cell's index, 1-based.
                    indexRecord.SetRecordIndex((ushort)(pending.rowIndex + 1));
                    indexRecord.WriteTo(writer);
                    agz.SeriesLinkRecord seriesLink = new agz.SeriesLinkRecord();
                    seriesLink.SetSeries(series); seriesLink.WriteTo(writer);
                    if (chart.PeekLegend() != null && chart.PeekLegend().PeekChildCollection() != null && chart.GetLegend().GetChildCollection().Count != 0)
                    {
                        LegendCollections.LegendEntryCollection entries = chart.GetLegend().GetChildCollection();
                        if (!App.Windows.WindowCollection.IsInRange44To49(sheet.GetActionCode()) &&
                            !App.Windows.WindowCollection.IsInRange35Or36(sheet.GetActionCode()) &&
                            !App.Windows.WindowCollection.IsInRange69To72(sheet.GetActionCode())) if (chart.GetCells().Count != 1 || !sheet.IsVaryColors())
                            {
                                // Legend entries for series are numbered after the cell entries.
                                // For example, with 3 cells, series index 1 looks up entry 4.
                                Legends.LegendEntry entry = entries.FindByIndex(series.GetSeriesIndex() + start);
                                if (entry != null) if (entry.GetEnabled() || entry.ResolveTextStyle() != null) WriteLegendEntry(entry, 65535);
                            }
                    }
                    writer.WriteInt32(4148);
                }
            }
        }

        /// <summary>
        /// Writes record 4102 with an 8-byte payload: three 16-bit values and a 0/1 flag.
        /// </summary>
        private void WriteHeaderRecord(int id, int first, int second, bool flag)
        {
            writer.WriteInt16Cast(4102);
            writer.WriteInt16Cast(8);
            // Values are cast to ushort, so -1 becomes 65535 and larger values keep their low 16
            // bits.
            writer.WriteUInt16((ushort)id);
            writer.WriteUInt16((ushort)first);
            writer.WriteUInt16((ushort)second);
            if (flag)
            {
                writer.WriteInt16Cast(1);
            }
            else
            {
                writer.WriteInt16Cast(0);
            }
        }

        /// <summary>
        /// Writes a label block for a rule: data point, shape, format index, name formula, optional
        /// name and font block, marker, and optional extended records.
        /// </summary>
        internal void WriteRangeBlock(bmj.ConditionalRule rule, int index, int pointIndex)
        {
            if (Config2.FeatureFlags.IsSet(21616)) return;
            ChartDataPointRecords.DataPointRecord dataPoint = new ChartDataPointRecords.DataPointRecord(workbook.GetAlgorithmKind());
            dataPoint.WriteDataPoint(rule);
            dataPoint.WriteTo(writer);
            writer.WriteInt32(4147);
            ShapeRecords.ShapeRecord shape = new ShapeRecords.ShapeRecord(false);
            shape.WriteLocation(rule); shape.WriteTo(writer);
            // Runs are used only with non-empty text, and the text length is passed as the length.
            if (rule.GetRuns() != null && rule.GetRuns().Count > 0 && rule.GetText() != null &&
                rule.GetText().Length > 0)
                WriteFormatIndex(rule.GetTextFormat(), rule.GetFormatIndex(), rule.GetText().Length, rule.GetRuns());
            else
                WriteFormatIndex(rule.GetTextFormat(), rule.GetFormatIndex(), 0, null);
            ChartFormulaRecords.FormulaRecord formula = new ChartFormulaRecords.FormulaRecord();
            formula.WriteSeriesNameFormula(rule, workbook, workbook.GetAlgorithmKind(), rule.FormulaData);
            formula.WriteTo(writer);
            // Literal text is written as a name record only when the rule is not linked and has
            // text.
            if (!rule.IsLinked() && rule.GetText() != null && rule.GetText() != string.Empty)
            {
                abt.SeriesNameRecord nameRecord = new abt.SeriesNameRecord(workbook.GetAlgorithmKind(), rule.GetText());
                nameRecord.WriteTo(writer);
            }
            // The rule itself is passed as the font source for the shape block.
            if (!rule.IsAutoFont() && rule.HasFontBlock()) WriteShapeBlock(rule);
            // The marker locates the block by cell or series position and point index, with 65535
            // when there is no point.
            ChartMarkerRecords.ChartMarkerRecord marker = new ChartMarkerRecords.ChartMarkerRecord(); marker.SetMarkerBounds(4, index, pointIndex);
            marker.WriteTo(writer);
            var hasExtendedLayout = rule.HasExtendedLayout();
            var hasExtraRecord = (rule.ExtraRecord != null);
            // A bounds 2 block wraps the extended layout and extra record, and is opened only when
            // at least one exists.
            if (hasExtendedLayout || hasExtraRecord)
            {
                Packets.Bounds.BoundsPacket bounds = new Packets.Bounds.BoundsPacket();
                bounds.SetBounds(2, 5, pointIndex, index); bounds.WriteTo(writer);
            }
            if (hasExtendedLayout)
            {
                bio.ExtendedLayoutRecord layout = new bio.ExtendedLayoutRecord(); layout.SetRule(rule);
                layout.WriteTo(writer);
            }
            if (hasExtraRecord)
            {
                // flip stays 0 for auto layout. Otherwise it is X xor Y with the low bit toggled.
                // For example, X=3 and Y=5 give 6, then 7.
                int flip = 0;
                if (!rule.IsAutoLayout())
                {
                    flip = rule.X ^ rule.Y;
                    flip ^= 1;
                }
                // Writes into bytes 12–15 of the rule's own ExtraRecord array, so the change stays
                // on the rule. The array needs at least 16 bytes.
                Array.Copy(BitConverter.GetBytes(flip), 0, rule.ExtraRecord, 12, 4);
                // Prepends a 4-byte header: two fixed id bytes and a 16-bit length. The data
                // follows unchanged.
                var length = rule.ExtraRecord.Length; byte[] buffer = new byte[length + 4]; buffer[0] = 157;
                buffer[1] = 8; Array.Copy(BitConverter.GetBytes((ushort)length), 0, buffer, 2, 2);
                Array.Copy(rule.ExtraRecord, 0, buffer, 4, length); writer.WriteBuffer(buffer);
            }
            if (hasExtendedLayout || hasExtraRecord)
            { RecordWriting.BoundsRecord closing = new RecordWriting.BoundsRecord(); closing.WriteRecordPayload(2, 0, 0, 0); closing.WriteTo(writer); }
            // Closes the 4147 written after the data point record.
            writer.WriteInt32(4148);
        }

        /// <summary>
        /// Writes a flag record, then a nested area format and label style for a font.
        /// </summary>
        internal void WriteShapeBlock(bgt.FontInfo2 font)
        {
            App.Flags.FlagRecord flagRecord;
            // The flag record's value byte is 3 for auto-sized fonts and 2 otherwise.
            if (font.IsAutoSized()) flagRecord = new App.Flags.FlagRecord(3); else flagRecord = new App.Flags.FlagRecord(2);
            flagRecord.ApplyFlags(font); flagRecord.WriteTo(writer);
            writer.WriteInt32(4147);
            ChartAreaRecords.AreaFormatRecord areaRecord = new ChartAreaRecords.AreaFormatRecord(workbook.GetAlgorithmKind(), workbook.GetPalette());
            areaRecord.WriteInvertedAreaFormat(font.GetAreaFormat(), false);
            areaRecord.WriteTo(writer); WriteLabelStyle(font.GetLabelStyle()); writer.WriteInt32(4148);
        }
    }
}

namespace App.Pending
{
    /// <summary>
    /// One entry in the list built by BuildRecordList. Tag 0 holds a cell, 1 a series and 2 a
    /// conditional data source.
    /// </summary>
    internal class PendingRecord
    {
        internal object payload;
        internal byte tag;
        /// <summary>
        /// Set only on conditional entries, where it is true for the horizontal pass.
        /// </summary>
        internal bool isHeader;
        internal byte[] bytes;
        /// <summary>
        /// For series entries, rowIndex is the owning cell's index and columnIndex the series'
        /// position within that cell.
        /// </summary>
        internal int rowIndex;
        internal int columnIndex;
        internal Legends.LegendEntry rule;

        internal PendingRecord(object payload, byte tag)
        {
            this.payload = payload; this.tag = tag;
        }
    }
}

namespace App.Ranges
{
    /// <summary>
    /// A 12-byte range record with 16-bit counts at bytes 4, 6 and 10, and type bytes at 0, 2 and 8
    /// that default to 1 and become 3 for text data.
    /// </summary>
    internal class RangeRecord : Network.Packets.PacketBase
    {
        /// <summary>The values of a range as they stand (not the cached ones); null when it has none.</summary>
        private static ArrayList CurrentValues(wt.ControlEntry range)
        {
            bool usedCache = false;
            return range.GetValues(false, false, ref usedCache);
        }

        /// <summary>
        /// kind is accepted but not used by this constructor.
        /// </summary>
        internal RangeRecord(cnu.AlgorithmKind kind)
        {
            SetPacketId(4099);
            SetPayloadLength(12);
            Payload = new byte[12];
            Payload[0] = 1; Payload[2] = 1; Payload[8] = 1;
        }

        internal void SetCellFormat(ChartModel.ChartSeries series)
        {
            bev.SmoothingKind chartType = series.GetChartType();
            // Only smoothed series change the record. They write 2 into bytes 4 and 6.
            if (chartType != bev.SmoothingKind.Smoothed) return;
            Payload[4] = 2; Payload[6] = 2;
        }

        internal void SetConditionalRange(ChartDataSources.ChartDataSource source)
        {
            if (Config2.FeatureFlags.IsSet(21620))
            {
                // Runs only when flag 21620 is set, and only for sources with a zero source range.
                if ((int)source.GetSourceRange() != 0) return;
                ushort count = 0;
                wt.ControlEntry range = null;
                // The horizontal axis uses the value range. Any other axis uses the label range.
                if (source.GetAxis() == ccb.Direction.Horizontal) range = source.GetValueRange(); else range = source.GetLabelRange();
                if (range == null) return;
                count = (ushort)range.GetCount();
                if (range.GetTokenKind() == rx.FormulaTokenKind.Text) Payload[2] = 3;
                // The same count goes into both byte 4 and byte 6.
                Array.Copy(BitConverter.GetBytes(count), 0, Payload, 6, 2);
                Array.Copy(BitConverter.GetBytes(count), 0, Payload, 4, 2);
            }
        }

        internal void SetColumnBounds(ae.Cell cell, ckw.ActionCode code)
        {
            if (Config2.FeatureFlags.IsSet(21624)) return;
            ushort valueCount = 0, categoryCount = 0;
            // Byte 6 gets the category count. It stays 0 when there is no category range.
            if (cell.GetCategoryRange() != null)
            {
                categoryCount = (ushort)cell.GetCategoryRange().GetCount();
                if (cell.GetCategoryRange().GetTokenKind() == rx.FormulaTokenKind.Text)
                    Payload[2] = 3;
                Array.Copy(BitConverter.GetBytes(categoryCount), 0, Payload, 6, 2);
            }
            valueCount = 0;
            if (cell.GetValueRange() != null)
            {
                valueCount = (ushort)cell.GetValueRange().GetCount();
                // The value count is clamped to the category count when a single-valued category
                // range sits beside a longer literal value range outside the special-case codes.
                // For example, 12 values against a category count of 4 become 4.
                if (valueCount > categoryCount && !App.Windows.WindowCollection.IsSpecialCase(code) && cell.GetValueRange().GetTokenKind() != rx.FormulaTokenKind.Text &&
                    cell.GetValueRange().GetTokenKind() != rx.FormulaTokenKind.Reference && cell.GetCategoryRange() != null && cell.GetCategoryRange().IsSingleValue()) valueCount = categoryCount;
                // Byte 0 becomes 3 when the value range is text, or when any of its current values
                // is a string.
                if (cell.GetValueRange().GetTokenKind() == rx.FormulaTokenKind.Text) Payload[0] = 3;
                else if (cell.GetValueRange().GetTokenKind() != rx.FormulaTokenKind.Reference && CurrentValues(cell.GetValueRange()) != null)
                {
                    ArrayList values = CurrentValues(cell.GetValueRange());
                    for (int i = 0; i < values.Count; i++)
                    {
                        if (values[i] is string)
                        {
                            Payload[0] = 3;
                            break;
                        }
                    }
                }
            }
            // A zero value count falls back to the category count.
            if (valueCount == 0) valueCount = categoryCount;
            Array.Copy(BitConverter.GetBytes(valueCount), 0, Payload, 4, 2);
            // Codes 12 and 13 also write a bubble count into bytes 10–11. It falls back to the
            // category count when zero.
            if (App.Windows.WindowCollection.IsInRange12Or13(code))
            {
                valueCount = 0;
                if (cell.GetBubbleRange() != null)
                {
                    valueCount = (ushort)cell.GetBubbleRange().GetCount();
                    if (cell.GetBubbleRange().GetTokenKind() == rx.FormulaTokenKind.Text)
                        Payload[8] = 3;
                }
                if (valueCount == 0) valueCount = categoryCount;
                Array.Copy(BitConverter.GetBytes(valueCount), 0, Payload, 10, 2);
            }
        }
    }
}

namespace App.Indexes
{
    /// <summary>
    /// A 2-byte record holding a single 16-bit index.
    /// </summary>
    internal class IndexRecord : Network.Packets.PacketBase
    {
        internal IndexRecord()
        {
            SetPacketId(4170);
            SetPayloadLength(2);
            Payload = new byte[2];
        }

        /// <summary>
        /// Copies both bytes of the index. Callers pass 1-based cell indexes.
        /// </summary>
        internal void SetRecordIndex(ushort index) => Array.Copy(BitConverter.GetBytes(index), Payload, 2);
    }
}
