/*
 * Holds one decoded chart text-style record and copies it onto chart objects: legend entries, axis
 * and chart titles, data tables, report labels, forms and data labels. The decoder fills the
 * fields, partly through the short-named properties, before any Apply method runs. ApplyToRow
 * picks its target from the binding's linkType, and ApplyToValue picks one from its seriesIndex
 * and pointIndex. Most paths go through ApplyFormatting for the shared color, position, area and
 * line copying. A finished series-level label is then pushed down to its point labels by
 * ApplyToChildren and CopyStyleToNode, which skip points that carry their own binding.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
namespace App.Styles
{
   internal class CellStyle : aq.AxisTitle
   {
      /// <summary>
      /// Created lazily by GetFontSettings; ApplyFormatting and CopyStyleTo pass this field on
      /// directly, so it is still null there if GetFontSettings was never called.
      /// </summary>
      private bro.FontInfo2 fontSettings;

      /// <summary>
      /// Read only while useDefaultDataKind is false, which SetDataKind ensures when it stores a
      /// value.
      /// </summary>
      private bdb.DataKind dataKind;

      /// <summary>
      /// When linkedToSource is false, a non-empty value here is applied as the format code; a null
      /// or empty one makes numericValue be used as the format index instead.
      /// </summary>
      private string customText;

      private int numericValue;

      /// <summary>
      /// Created lazily by GetBinding. Its seriesIndex, pointIndex, linkType, contentFlags and
      /// separator choose the target object and the label contents.
      /// </summary>
      private iv.BindingInfo binding;

      /// <summary>
      /// Written to the target's text color only when HasMatchingColor returns false, and only when
      /// a color index other than -1 is set.
      /// </summary>
      private Color backColor;

      /// <summary>
      /// Source of the font table that HasMatchingColor indexes into.
      /// </summary>
      private Runtime2.Workbook2 workbook;

      internal bool useDefaultDataKind;

      internal bool isEmphasized;

      internal bool linkedToSource;

      internal bool skipRotation;

      /// <summary>
      /// Bits read in this class: 16 sets auto text, 64 clears or deletes the text, and 4, 4096,
      /// 8192 and 16384 give the value, percent, bubble size and category or series name contents
      /// when the binding has no content flags.
      /// </summary>
      internal ushort flags;

      /// <summary>
      /// A non-null placement marks the target as shown, and it is passed along to SetPlacement.
      /// </summary>
      internal global::Packets.Placement.PlacementInfo placement;

      /// <summary>
      /// When true, ApplyFormatting turns off auto left and top on the target even if Left and Top
      /// are both 0, unless keepAuto is set.
      /// </summary>
      internal bool isRepositioned;

      /// <summary>
      /// While false, CopyStyleTo finishes by turning off the title's auto line and setting its
      /// fill to none.
      /// </summary>
      internal bool isLocked;

      /// <summary>
      /// Copied to the data label in ApplyToValue and to the form's layoutBytes in
      /// ApplyWithPayloads.
      /// </summary>
      internal byte[] payload;

      /// <summary>
      /// Copied to the form's thumbnailBytes only when non-null.
      /// </summary>
      internal byte[] extraPayload;

      private bool dirty;

      // The record decoder sets the fields above by these names, in the same order.
      internal bool aphk { get { return this.linkedToSource; } set { this.linkedToSource = value; } }

      internal bool aphl { get { return this.skipRotation; } set { this.skipRotation = value; } }

      internal ushort aphm { get { return this.flags; } set { this.flags = value; } }

      internal global::Packets.Placement.PlacementInfo aphn { get { return this.placement; } set { this.placement = value; } }

      internal bool apho { get { return this.isRepositioned; } set { this.isRepositioned = value; } }

      internal byte[] aphr { get { return this.extraPayload; } set { this.extraPayload = value; } }

      /// <summary>
      /// Both flags start true, so until the decoder or SetDataKind changes them, labels keep the
      /// default position and the source-linked number format.
      /// </summary>
      internal CellStyle(Runtime2.Workbook2 workbook, bpr.ChartModel2 chart)
         : base(chart)
      {

         this.useDefaultDataKind = true;
         this.linkedToSource = true;
         this.workbook = workbook;
      }

      internal bool GetDirty()
      {
         return this.dirty;
      }

      internal void SetDirty(bool value)
      {
         this.dirty = value;
      }

      /// <summary>
      /// Creates an empty font settings object on first use and returns that same instance
      /// afterwards.
      /// </summary>
      internal bro.FontInfo2 GetFontSettings()
      {
         if (this.fontSettings == null)
            this.fontSettings = new bro.FontInfo2();
         return this.fontSettings;
      }

      internal void SetBackColor(Color value)
      {
         this.backColor = value;
      }

      internal iv.BindingInfo GetBinding()
      {
         if (this.binding == null)
            this.binding = new iv.BindingInfo();
 
         return this.binding;
      }

      /// <summary>
      /// Unlike GetBinding, this returns null instead of creating a binding, so callers can tell
      /// whether one was ever decoded.
      /// </summary>
      internal iv.BindingInfo PeekBinding()
      {
         return this.binding;
      }

      internal void SetNumericValue(int value)
      {
         this.numericValue = value;
      }

      internal void SetCustomText(string value)
      {
         this.customText = value;
      }

      /// <summary>
      /// Storing a kind also switches off the default, so a later ApplyToValue or ApplyToField sets
      /// the label position.
      /// </summary>
      internal void SetDataKind(bdb.DataKind value)
      {
         this.useDefaultDataKind = false;
         this.dataKind = value;
      }

      /// <summary>
      /// Uses the workbook font entry for the color index together with backColor; a true result
      /// makes callers keep the existing text color. Callers only reach this after checking that
      /// the color index is not -1.
      /// </summary>
      internal bool HasMatchingColor()
      {
         // Indexes above 4 are shifted down by one before the font lookup. For example, index 6
         // reads font entry 5, while indexes 0 to 4 read their own entry.
         App.Formatting2.CellFormat format = (App.Formatting2.CellFormat)this.workbook.Fonts()[(this.GetColorIndex() > 4) ? this.GetColorIndex() - 1 : this.GetColorIndex()];

         return SheetProtocol.RecordDecoder.IsDefaultColor(format, this.backColor);
      }

      /// <summary>
      /// Copies the color index, the shown state and, if needed, the text color onto a legend
      /// entry; the background mode is copied even when no color index is set.
      /// </summary>
      internal void ApplyStyleTo(Legends.LegendEntry entry)
      {
         if (this.GetColorIndex() != -1)
         {
            entry.SetSeriesIndex(this.GetColorIndex());
            entry.SetShownQuiet(this.placement != null);
            if (!this.HasMatchingColor())
               entry.GetTextStyle().SetColor(this.backColor);
         }
            
         entry.SetBackgroundMode(this.GetBackgroundMode());
      }

      /// <summary>
      /// Shared core of most Apply methods. It copies font settings, then color and placement, then
      /// position and size when allowed, then background mode, and finally area, line and shadow
      /// unless the style is auto-formatted. keepPosition skips the geometry copy entirely;
      /// keepAuto keeps the copied auto-position flags as they are.
      /// </summary>
      internal void ApplyFormatting(bgt.FontInfo2 target, bool keepPosition, bool keepAuto)
      {
         target.SetFontSettings(this.fontSettings);

         if (this.GetColorIndex() != -1)
         {
            target.SetColorIndex(this.GetColorIndex());
            target.SetPlacement((this.placement != null), this.placement);
            if (!this.HasMatchingColor())
               target.Font.SetColor(this.backColor);
         }

         // Geometry is copied when keepPosition is false and either the target is not manually
         // anchored, or it is and both Left and Top exceed -2000. For example, a manual target
         // with Left -2500 keeps its own position, while an automatic target takes Left -2500.
         if (
             (!keepPosition)
             &&
             (
             ((target.GetAnchorMode() == bua.AnchorMode.Manual) && (this.GetLeft() > -2000) && (this.GetTop() > -2000))
             || (target.GetAnchorMode() != bua.AnchorMode.Manual)
             )
             )
         {
            target.SetLeft(this.GetLeft());
            target.SetTop(this.GetTop());
            target.SetWidth(this.GetWidth());
            target.SetHeight(this.GetHeight());
            target.SetAutoLeft(this.IsAutoLeft());
            target.SetAutoTop(this.IsAutoTop());
            target.SetAutoSize(this.IsAutoSize());

            // With Left 0, Top 0 and isRepositioned false, the copied auto flags stand; with Left
            // 120, auto left and top are forced off so the explicit offset is used.
            if ((!keepAuto) && ((this.isRepositioned) || (this.GetLeft() != 0) || (this.GetTop() != 0)))
               {
                  target.SetAutoLeft(false);
                  target.SetAutoTop(false);
               }
         }


         target.SetBackgroundMode(this.GetBackgroundMode());
         // Auto-formatted styles leave the target's area, line and shadow untouched; the
         // background mode has already been set above, so it is applied either way.
         if (this.IsAutoFormat())
            return;
         target.GetArea().CopyFrom(this.GetArea());
         target.GetLine().CopyFrom(this.GetLine());
         target.SetShadow(this.HasShadow());
         // Reached only when IsAutoFormat is false, so this always clears the target's auto-format
         // flag.
         target.SetAutoFormat(this.IsAutoFormat());
      }
      
      /// <summary>
      /// Passes keepAuto as true so the form's auto-position flags are never forced off; each
      /// payload replaces the form's bytes only when it is non-null.
      /// </summary>
      internal void ApplyWithPayloads(Ui.ScalableViews.ScalableForm form, bool keepPosition)
      {
         this.ApplyFormatting(form, keepPosition, true);
         if (this.extraPayload != null)
            form.thumbnailBytes = this.extraPayload;
         if (this.payload != null)
            form.layoutBytes = this.payload;
      }

      /// <summary>
      /// Data-table variant: color handling matches ApplyStyleTo, but the line settings and the
      /// background mode are copied only when the style is not auto-formatted.
      /// </summary>
      internal void ApplyToHeader(ChartData2.ChartDataTable table)
      {
         if (this.GetColorIndex() != -1)
         {
            table.SetSeriesIndex(this.GetColorIndex());

            table.SetShownQuiet(this.placement != null);
            if (!this.HasMatchingColor())
               table.GetTextStyle().SetColor(this.backColor);
            
         }

         if (this.IsAutoFormat())
            return;
         table.GetTableSettings().CopyFrom(this.GetLine());
         table.SetBackgroundMode(this.GetBackgroundMode());
      }

      /// <summary>
      /// The title is first reset to an automatic, visible line and automatic fill so that
      /// ApplyFormatting starts from a known state. If isLocked is false, both are switched off
      /// again at the end, after formatting.
      /// </summary>
      internal void CopyStyleTo(aq.AxisTitle title)
      {
         title.sourceData = this.sourceData;
         title.GetLine().SetAuto(true);
         title.GetLine().SetVisible(true);
         title.GetArea().SetFillMode(bzr.FillMode2.Automatic);
         this.ApplyFormatting(title, false, false);
         title.SetFontSettings(this.fontSettings);
         title.SetAutoSize(true);
         // With bit 64 set, the text is cleared and the deleted and auto-text states are left as
         // they were on the title.
         if ((this.flags & 64) != 0)
            title.SetText(null);
         else
         {
            title.SetText(this.GetText());
            title.SetDeleted(false);
            title.SetAutoText((this.flags & 16) != 0);
         }
         title.SetFormat(this.GetFormat());
         title.SetAlignment(this.GetAlignment());
         title.SetAnchor(this.GetAnchor());
         if (!this.skipRotation)
            title.SetRotation(this.GetRotation());
         if (this.GetReference() != null)
            title.SetReference(this.GetReference());
         if (!this.isLocked)
         {
            title.GetLine().SetAuto(false);
            title.GetArea().SetFillMode(bzr.FillMode2.None);
         }
      }

      /// <summary>
      /// Formats a report label and copies its text, data, format, alignment, anchor and rotation.
      /// Bit 64 hides the axis line instead of clearing the label text.
      /// </summary>
      internal void ApplyToExport(global::Charting.Axes.Axis axis, global::Reporting.ReportLabel label, ArrayList bindings)
      {
         this.ApplyFormatting(label, false, false);
         label.SetDisplayText(this.GetText());
         if ((this.flags & 64) != 0)
            axis.IsAxisLineVisibleInternal(false);
         label.data = this.sourceData;
         label.SetFormat(this.GetFormat());
         label.SetAlignment(this.GetAlignment());
         label.SetAnchor(this.GetAnchor());
         if (!this.skipRotation)
            label.SetRotation(this.GetRotation());
      }

      /// <summary>
      /// Maps the binding's linkType to a title. With secondary set, 2 goes to the Y axis title and
      /// 3 to the category axis title; otherwise 7 goes to the Z axis title, 2 to the X axis title
      /// and 3 to the chart title. Any other value does nothing.
      /// </summary>
      internal void ApplyToRow(bpr.ChartModel2 chart, bool secondary)
      {
         if (secondary)
            switch (this.GetBinding().linkType)
            {
               case 2:
                  this.CopyStyleTo(chart.YAxisTitle.Title);
                  break;
               case 3:
                  this.CopyStyleTo(chart.CategoryAxisTitle.Title);
                  break;
            }
         else
         {
            switch (this.GetBinding().linkType)
            {
               case 7:
                  this.CopyStyleTo(chart.ZAxisTitle.Title);
                  break;
               case 2:
                  this.CopyStyleTo(chart.XAxisTitle.Title);
                  break;
               case 3:
                  this.CopyStyleTo(chart.ChartTitleObject.Title);
                  break;
            }
         }
      }

      /// <summary>
      /// Finds the data label named by the binding in the pending records and applies the full
      /// style to it. For a series-level label on a cell, it then spreads that style to the point
      /// labels.
      /// </summary>
      internal void ApplyToValue(bpr.ChartModel2 chart, ArrayList records, ArrayList bindings)
      {
         ckw.ActionCode chartType = chart.ChartType;
         bool isCell = false;
         bmj.ConditionalRule label = null;
         int seriesIndex = -1;
         // A series index beyond the record list means there is nothing to style, so the method
         // returns without touching the chart.
         if ((int)this.GetBinding().seriesIndex >= records.Count)
         {
            return;
         }
         App.Pending.PendingRecord record = (App.Pending.PendingRecord) records[(int)this.GetBinding().seriesIndex];
         if (record != null)
         {
            if (record.tag == 0)
            {
               ae.Cell cell = (ae.Cell) record.payload;
               chartType = cell.GetChartType();
               isCell = true;
               // A pointIndex of 65535 selects the series-level label and records seriesIndex. For
               // any other value the point's label is fetched or created, and seriesIndex stays
               // -1, so ApplyToChildren is skipped.
               if (this.GetBinding().pointIndex == 65535)
               {
                  seriesIndex = (int) this.GetBinding().seriesIndex;
                  label = cell.GetLabel();
               }
               else
               {
                  bge.ConnectorHost point = cell.GetPoints().Find(this.GetBinding().pointIndex);
                  label = point.GetOrCreateLabel();
               }
            }
            else
            {
               // Only tag 0, a cell, and tag 1, a series, are handled; any other tag returns
               // before anything is applied.
               if (record.tag != 1)
               {
                  return;
               }
               ChartModel.ChartSeries series = (ChartModel.ChartSeries) record.payload;
               label = series.GetDataLabels();
            }

            label.payload = this.payload;

            this.ApplyFormatting(label, false, false);
            label.SetText(this.text);
            label.sourceData = this.sourceData;
            label.SetAutoText((this.flags & (ushort) 16) != 0);
            label.SetDeleted((this.flags & (ushort) 64) != 0);
            label.SetReference(this.GetReference());
            label.SetFormat(this.GetFormat());
            label.SetAlignment(this.GetAlignment());
            label.SetAnchor(this.GetAnchor());
            if (!this.skipRotation)
            {
               label.SetRotation(this.GetRotation());
            }
            // A Center position on a cell whose chart type is Line, LineStacked, Scatter or Radar
            // is replaced by Default. For example, Center on a Scatter cell becomes Default, while
            // Center on a series record or another chart type is kept.
            if (!this.useDefaultDataKind)
            {
               bool handled = false;
               if (this.dataKind != bdb.DataKind.Auto)
               {
                  if (isCell)
                  {
                     bdb.DataKind position = this.dataKind;
                     if (position == bdb.DataKind.Center)
                     {
                        switch (chartType)
                        {
                           case ckw.ActionCode.Line:
                           case ckw.ActionCode.LineStacked:
                           case ckw.ActionCode.Scatter:
                           case ckw.ActionCode.Radar:
                           {
                              label.SetPosition(bdb.DataKind.Default);
                              handled = true;
                              break;
                           }
                        }
                     }
                  }
               }
               if (!handled)
               {
                  label.SetPosition(this.dataKind);
               }
            }
            label.SetLinkedToSource(this.linkedToSource);
            if (!this.linkedToSource)
            {
               if (this.customText != null && this.customText != "")
               {
                  label.SetFormatCode(this.customText);
               }
               else
               {
                  label.SetFormatIndex(this.numericValue);
               }
            }
            label.SetEmphasized(this.isEmphasized);
            // Content flags of 0 fall back to the bits in flags; otherwise the bits 1, 2, 4, 8 and
            // 16 of contentFlags select series name, category name, value, percent and bubble
            // size.
            if (this.GetBinding().hasContentFlags)
            {
               byte contents = this.GetBinding().contentFlags;
               if (contents == 0)
               {
                  label.SetContent(beh.LabelContent.Value, (this.flags & (ushort) 4) != 0);
                  label.SetContent(beh.LabelContent.Percent, (this.flags & (ushort) 4096) != 0);
                  label.SetContent(beh.LabelContent.BubbleSize, (this.flags & (ushort) 8192) != 0);
                  label.SetContent(beh.LabelContent.CategoryName, (this.flags & (ushort) 16384) != 0);
               }
               else
               {
                  label.SetContent(beh.LabelContent.SeriesName, (contents & 1) != 0);
                  label.SetContent(beh.LabelContent.CategoryName, (contents & 2) != 0);
                  label.SetContent(beh.LabelContent.Value, (contents & 4) != 0);
                  label.SetContent(beh.LabelContent.Percent, (contents & 8) != 0);
                  label.SetContent(beh.LabelContent.BubbleSize, (contents & 16) != 0);
               }
               // Only the first character counts. Space, newline, ';', ',' and '.' set a
               // separator, while '-' and any other character leave the label's separator
               // unchanged.
               if (this.GetBinding().separator != null)
               {
                  char separatorChar = this.GetBinding().separator[0];
                  if (separatorChar <= ' ')
                  {
                     switch (separatorChar)
                     {
                        case ' ':
                        {
                           label.SetSeparator(bas.DisplayKind.Space);
                           break;
                        }

                        case '\n':
                        {
                           label.SetSeparator(bas.DisplayKind.NewLine);
                           break;
                        }
                     }
                  }
                  else
                  {
                     switch (separatorChar)
                     {
                        case '-':
                        {
                           break;
                        }

                        case ';':
                        {
                           label.SetSeparator(bas.DisplayKind.Semicolon);
                           break;
                        }

                        case ',':
                        {
                           label.SetSeparator(bas.DisplayKind.Comma);
                           break;
                        }

                        case '.':
                        {
                           label.SetSeparator(bas.DisplayKind.Period);
                           break;
                        }
                     }
                  }
               }
            }
            else
            {
               // Without content flags, series labels whose chart type passes IsInRange0To5 read
               // bit 16384 as the series name and clear the category name; other labels read the
               // same bit as the category name.
               if (label.isSeriesLabel)
               {
                  label.SetContent(beh.LabelContent.Value, (this.flags & (ushort) 4) != 0);
                  label.SetContent(beh.LabelContent.Percent, (this.flags & (ushort) 4096) != 0);
                  label.SetContent(beh.LabelContent.BubbleSize, (this.flags & (ushort) 8192) != 0);
                  if (App.Windows.WindowCollection.IsInRange0To5(chartType))
                  {
                     label.SetContent(beh.LabelContent.SeriesName, (this.flags & (ushort) 16384) != 0);
                     label.SetContent(beh.LabelContent.CategoryName, false);
                  }
                  else
                  {
                     label.SetContent(beh.LabelContent.CategoryName, (this.flags & (ushort) 16384) != 0);
                  }
               }
               else
               {
                  label.SetContent(beh.LabelContent.Value, (this.flags & (ushort) 4) != 0);
                  label.SetContent(beh.LabelContent.Percent, (this.flags & (ushort) 4096) != 0);
                  label.SetContent(beh.LabelContent.BubbleSize, (this.flags & (ushort) 8192) != 0);
                  label.SetContent(beh.LabelContent.CategoryName, (this.flags & (ushort) 16384) != 0);
               }
            }
         }
         if (seriesIndex != -1)
         {
            this.ApplyToChildren(label, seriesIndex, bindings);
         }
      }

      /// <summary>
      /// Applies the style to a label the caller already holds. It uses the quiet setters and sets
      /// the stored position without the chart-type adjustment in ApplyToValue. Without content
      /// flags, only series labels get their show flags set.
      /// </summary>
      internal void ApplyToField(bmj.ConditionalRule label, int seriesIndex, ArrayList bindings)
      {
         this.ApplyFormatting(label, false, false);
         label.SetText(this.GetText());
         label.SetAutoText((this.flags & (ushort) 16) != 0);
         label.SetFormat(this.GetFormat());
         label.SetAlignment(this.GetAlignment());
         label.SetAnchor(this.GetAnchor());
         if (!this.skipRotation)
         {
            label.SetRotation(this.GetRotation());
         }
         if (!this.useDefaultDataKind)
         {
            label.SetPosition(this.dataKind);
         }
         label.SetLinkedToSource(this.linkedToSource);
         if (!this.linkedToSource)
         {
            if (this.customText != null && this.customText != "")
            {
               label.SetFormatCodeQuiet(this.customText);
            }
            else
            {
               label.SetFormatIndex(this.numericValue);
            }
         }
         label.SetEmphasizedQuiet(this.isEmphasized);
         if (this.GetBinding().hasContentFlags)
         {
            byte contents = this.GetBinding().contentFlags;
            label.SetShowSeriesName((contents & 1) != 0);
            label.SetShowCategoryName((contents & 2) != 0);
            label.SetShowValue((contents & 4) != 0);
            label.SetShowPercent((contents & 8) != 0);
            label.SetShowBubbleSize((contents & 16) != 0);
            if (this.GetBinding().separator != null)
            {
               char separatorChar = this.GetBinding().separator[0];
               if (separatorChar <= ' ')
               {
                  switch (separatorChar)
                  {
                     case ' ':
                     {
                        label.SetSeparator(bas.DisplayKind.Space);
                        break;
                     }

                     case '\n':
                     {
                        label.SetSeparator(bas.DisplayKind.NewLine);
                        break;
                     }
                  }
               }
               else
               {
                  switch (separatorChar)
                  {
                     case '-':
                     {
                        break;
                     }

                     case ';':
                     {
                        label.SetSeparator(bas.DisplayKind.Semicolon);
                        break;
                     }

                     case ',':
                     {
                        label.SetSeparator(bas.DisplayKind.Comma);
                        break;
                     }

                     case '.':
                     {
                        label.SetSeparator(bas.DisplayKind.Period);
                        break;
                     }
                  }
               }
            }
         }
         else
         {
            if (label.isSeriesLabel)
            {
               label.SetShowValue((this.flags & (ushort) 4) != 0);
               label.SetShowPercent((this.flags & (ushort) 4096) != 0);
               label.SetShowBubbleSize((this.flags & (ushort) 8192) != 0);
               label.SetShowCategoryName((this.flags & (ushort) 16384) != 0);
            }
         }
         if (seriesIndex != -1)
         {
            this.ApplyToChildren(label, seriesIndex, bindings);
         }
      }

      /// <summary>
      /// Copies the series label's style to its point labels. Points that have their own binding in
      /// bindings for this series are skipped so that their separate style survives. Nothing
      /// happens if the cell has no values.
      /// </summary>
      internal void ApplyToChildren(bmj.ConditionalRule label, int seriesIndex, ArrayList bindings)
      {
         ae.Cell cell = (ae.Cell) label.GetOwner();
         if (cell.GetValues() == null)
         {
            return;
         }
         ArrayList pointIndexes = new ArrayList();
         iv.BindingInfo entry = null;
         int i;
         if (bindings != null)
         {
            // The list is walked backwards; only membership matters, so the order of the collected
            // point indexes has no effect.
            i = bindings.Count - 1;
            while (i >= 0)
            {
               entry = (iv.BindingInfo) bindings[i];
               if (entry.seriesIndex == seriesIndex && entry.pointIndex != 65535)
               {
                  pointIndexes.Add(entry.pointIndex);
               }
               i--;
            }
         }
         // With no point-specific bindings, every existing point label takes the series style; for
         // example, points 0 to 3 all get it.
         if (pointIndexes.Count == 0)
         {
            int index = 0;
            while (index < cell.GetPoints().Count)
            {
               bmj.ConditionalRule child = cell.GetPoints().GetAt(index).GetLabel();
               if (child != null)
               {
                  this.CopyStyleToNode(label, child);
               }
               index++;
            }
            return;
         }
         // For example, if bindings hold points 2 and 5 for this series, then points 0, 1, 3 and 4
         // take the style while 2 and 5 keep their own.
         bool applyStyle = true;
         for (int p = 0; p < cell.GetPoints().Count; p++)
         {
            bge.ConnectorHost point = cell.GetPoints().GetAt(p);
            bmj.ConditionalRule pointLabel = point.GetLabel();
            if (pointLabel != null)
            {
               applyStyle = true;
               foreach (ushort pointIndex in pointIndexes)
               {
                  if (pointIndex == point.index)
                  {
                     applyStyle = false;
                     break;
                  }
               }
               if (applyStyle)
               {
                  this.CopyStyleToNode(label, pointLabel);
               }
            }
         }
      }

      /// <summary>
      /// Copies the formatting of one data label onto another. The font is copied only when the
      /// source has one, and the format code or index only when the source is not linked to its
      /// data.
      /// </summary>
      internal void CopyStyleToNode(bmj.ConditionalRule source, bmj.ConditionalRule target)
      {
         target.SetPlacement(source.AutoScaleFont, null);
         target.SetReadingOrder(source.GetReadingOrder());
         target.SetAutoFormat(source.IsAutoFormat());
         target.GetLine().CopyFrom(source.GetLine());
         target.GetArea().CopyFrom(source.GetArea());
         target.SetColorIndex(source.GetColorIndex());
         if (source.GetFontFormat() != null)
         {
            target.Font.CopyFrom(source.GetFontFormat());
         }
         target.SetLinkedToSourceQuiet(source.IsLinkedToSource());
         if (!source.IsLinkedToSource())
         {
            if (source.GetFormatCode() != null && source.GetFormatCode() != "")
            {
               target.SetFormatCode(source.GetFormatCode());
            }
            else
            {
               target.SetFormatIndex(source.GetFormatIndex());
            }
         }
         target.SetRotation(source.GetRotation());
         target.SetAlignment(source.GetAlignment());
         target.SetAnchor(source.GetAnchor());
         target.SetFormat(source.GetFormat());
         // For series labels the show flags are only switched on, never off, so content already
         // shown on a point label stays shown.
         if (source.isSeriesLabel && source.isSeriesLabel)
         {
            if (source.GetShowValue())
            {
               target.SetShowValue(true);
            }
            if (source.GetShowPercent())
            {
               target.SetShowPercent(true);
            }
            if (source.GetShowCategoryName())
            {
               target.SetShowCategoryName(true);
            }
         }
      }
   }
}
