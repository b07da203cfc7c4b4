/*
 * Serializes one chart model into an XML layout document through an XmlTextWriter, with
 * WriteDocument as the entry point. It first renumbers the series and builds the legend index map.
 * It then writes the root's children in a fixed order. The chart body runs from WriteChart to
 * WritePlotArea, which sends each plot group by kind to a group writer, and that writer calls
 * WriteSeries for its series. Axis ids are the GetHashCode values of the axis objects, written the
 * same way by WriteAxisIds and by the axis writers. Names come from FeatureFlags.atbh lookups,
 * many steps are gated by FeatureFlags.atbg checks, and shape formats go to
 * ElementWriter.ExportElement with the shared registry.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Xml;
using ae;
using XmlExport3;
using Spreadsheet7;
using Metadata7;
using App.Collections3;
using App.DataTables;
using App.Formatting2;
using App.Shapes3;
using App.Spreadsheet;
using App.Windows;
using aq;
using Config2;
using aui;
using bbp;
using bdb;
using bev;
using bge;
using bgt;
using Binding2;
using Cells4;
using bmj;
using boe;
using bpr;
using bvx;
using bzr;
using ccb;
using ChartData2;
using ChartDataSources;
using ChartModel;
using Charting.Axes;
using Charting.Labels2;
using cjf;
using ckw;
using Collections7;
using Converters2;
using cos;
using cph;
using cre;
using Formatting7;
using fr;
using Imaging3;
using jf;
using ky;
using la;
using Legends;
using pi;
using Pictures2;
using Reporting;
using rv;
using rx;
using SeriesCollections;
using Spreadsheet.Columns;
using TextStyling;
using Ui.BoundsControls;
using Ui.ScalableViews;
using Markup2;
using vr;
using wt;

namespace DesignerXml
{
    using ChartModel2 = bpr.ChartModel2;
    /// <summary>
    /// Holds one chart, its workbook and the image registry for writing a layout document. The only
    /// state it builds while writing is seriesIndexMap: BuildSeriesIndexMap fills it at the start
    /// of WriteDocument and WriteLegendEntries reads it. Writing also changes the model: series
    /// indices, plot-area auto settings, label offsets, marker fill visibility and the chart's
    /// updated flag can all be modified. A second write of the same chart may therefore see
    /// different values.
    /// </summary>
    internal class LayoutXmlWriter
    {
        /// <summary>
        /// Chart being written, taken from registry.Owner in the constructor. Every writer reads
        /// it. The output order of groups, series, points and legend entries follows the order of
        /// its collections.
        /// </summary>
        private ChartModel2 chart;
        /// <summary>
        /// Workbook taken from registry.Context.phv. It goes to the FormulaBlock builders for
        /// titles, data labels and display-unit labels, and to WriteRunProperties, which passes it
        /// on to ElementWriter.WriteColorRef.
        /// </summary>
        private Workbook2 workbook;
        /// <summary>
        /// Image registry for this write. Every shape format passes through
        /// ElementWriter.ExportElement with it, and WriteSourceMarker writes its element only when
        /// registry.Source is non-null.
        /// </summary>
        private ImageRegistry registry;
        /// <summary>
        /// Keys are series positions in chart.GetSeriesCollection(), or trendline indices offset by the series
        /// count. Values are the indices written for legend entries. Null means indices are written
        /// unchanged.
        /// </summary>
        private Hashtable seriesIndexMap;

        /// <summary>
        /// All three fields come from the registry, so it must be set up before construction. A
        /// null registry or a null Context throws NullReferenceException here. A null Owner only
        /// fails later, at the first access to chart.
        /// </summary>
        internal LayoutXmlWriter(ImageRegistry registry)
        {
            this.registry = registry;
            chart = registry.Owner;
            workbook = registry.Context.phv;
        }

        /// <summary>
        /// Acts only when FeatureFlags.atbg(18824) returns true; otherwise seriesIndexMap keeps its
        /// earlier value, which is null on a new writer. When the legend has entries, it walks the
        /// plot groups in order and, inside each group, the series in collection order, giving
        /// matched series consecutive new indices. Example: three series, where the first group
        /// holds position 2 and the second holds positions 0 and 1, give the map {2:0, 0:1, 1:2}
        /// and SetIndex calls with 0, 1 and 2 in that order.
        /// </summary>
        private void BuildSeriesIndexMap()
        {
            if (FeatureFlags.atbg(18824))
            {
                if (chart.GetLegend().PeekChildCollection() != null)
                {
                    // A new table on each call, so nothing carries over from an earlier
                    // WriteDocument on the same writer.
                    seriesIndexMap = new Hashtable();
                    int nextIndex = 0;
                    // Trendline legend indices continue after the series indices. Example: with 3
                    // series, the first trendline found gets 3 and the next gets 4, counting on
                    // across all groups.
                    int nextTrendlineIndex = chart.GetSeriesCollection().Count;
                    ItemList shapes = chart.GetPlotGroups();
                    for (int shapeIndex = 0; shapeIndex < shapes.Count; shapeIndex++)
                    {
                        ShapeModel shape = shapes.GetAt(shapeIndex);
                        for (int cellIndex = 0; cellIndex < chart.GetSeriesCollection().Count; cellIndex++)
                        {
                            Cell cell = chart.GetSeriesCollection().Get(cellIndex);
                            // A series matches only when it points at this group by reference and
                            // its chart type equals the group's Kind. A series that matches no
                            // group stays out of the map and keeps its old index, so
                            // WriteLegendEntries writes its item index unchanged.
                            if (ReferenceEquals(cell.GetGroup(), shape) && cell.GetChartType() == shape.Kind)
                            {
                                // Hashtable.Add throws ArgumentException for a key already
                                // present, so each series position may be matched only once. The
                                // map value and the SetIndex value are the same number. This keeps
                                // the index that WriteSeries writes from GetIndex() in step with
                                // the indices written for legend entries.
                                seriesIndexMap.Add(cellIndex, nextIndex);
                                cell.SetIndex(nextIndex);
                                nextIndex++;
                                // The guard tests GetTrendlines(), but the keys are built from
                                // cell.GetSeries(), which is the collection WriteSeries hands to
                                // WriteTrendlines.
                                if (cell.GetTrendlines() != null && cell.GetTrendlines().Count > 0)
                                {
                                    // The key is the entry's GetSeriesIndex() plus the series
                                    // count. Example: with 3 series, an entry with series index 1
                                    // gives key 4, which maps to the next trendline index.
                                    for (int trendline = 0; trendline < cell.GetSeries().Count; trendline++)
                                        seriesIndexMap.Add(cell.GetSeries().GetSeries(trendline).GetSeriesIndex() + chart.GetSeriesCollection().Count, nextTrendlineIndex++);
                                }
                            }
                        }
                    }
                    return;
                }
                // Reached only when the legend has no child collection. The map is cleared, and
                // WriteLegendEntries also returns early in that case.
                seriesIndexMap = null;
            }
        }

        /// <summary>
        /// Returns at once, leaving the writer and the updated flag untouched, when
        /// FeatureFlags.atbg(18828) returns true. The map must be built first, because WriteChart
        /// reaches WriteSeries and WriteLegendEntries, which both read the renumbered indices. The
        /// root's children come in a fixed order: the IsDate1904 value, header, optional source
        /// reference, chart, chart-area format, chart-wide text properties, source marker and
        /// trailer.
        /// </summary>
        internal void WriteDocument(XmlTextWriter writer)
        {
            if (FeatureFlags.atbg(18828)) return;
            BuildSeriesIndexMap();
            // WriteStartDocument(true) writes the XML declaration with standalone set to yes. It
            // must come before any element, or the writer throws InvalidOperationException.
            writer.WriteStartDocument(true);
            writer.WriteStartElement(FeatureFlags.atbh(433862), null);
            // Three prefixed attributes on the root. Each uses the (prefix, localName, ns, value)
            // overload with a null namespace, and each takes its other three parts from fixed
            // table strings.
            writer.WriteAttributeString(FeatureFlags.atbh(433890), FeatureFlags.atbh(433904), null, FeatureFlags.atbh(433910));
            writer.WriteAttributeString(FeatureFlags.atbh(434022), FeatureFlags.atbh(434036), null, FeatureFlags.atbh(434042));
            writer.WriteAttributeString(FeatureFlags.atbh(434152), FeatureFlags.atbh(434166), null, FeatureFlags.atbh(434172));
            // The value is one of two fixed strings, chosen by IsDate1904().
            WriteValueElement(writer, FeatureFlags.atbh(434310), chart.IsDate1904() ? FeatureFlags.atbh(434348) : FeatureFlags.atbh(434342));
            WriteHeader(writer);
            // WriteSourceReference assumes GetLinkedSource() is non-null, which this check
            // guarantees.
            if (chart.GetLinkedSource() != null) WriteSourceReference(writer);
            WriteChart(writer);
            // The chart-area format is written after the chart element has closed, so it is a
            // sibling of that element under the root, not a child of it.
            WriteShapeFormat(writer, chart.GetChartArea().GetShapeFormat());
            // These are the chart-wide text properties. Titles, labels, axes, the legend and the
            // data table compare their own format with chart.rhi().GetFont() and leave theirs out when
            // equal.
            if (chart.GetChartArea().GetFont() != null) WriteTextProperties(writer, chart.GetChartArea().GetFont(), false, 0, null);
            WriteSourceMarker(writer);
            // The trailer goes after the source marker and before the root closes, so a stored
            // trailer fragment is always the last content of the root.
            WriteTrailer(writer);
            writer.WriteEndElement();
            // WriteEndDocument closes any element still open. The explicit WriteEndElement just
            // before it closes the root.
            writer.WriteEndDocument();
            writer.Flush();
            // The chart is marked as not updated only after the writer has flushed. An exception
            // anywhere above leaves the flag as it was.
            chart.SetUpdated(false);
        }

        /// <summary>
        /// A stored raw header (rdv.apbt) is copied verbatim and nothing else is generated.
        /// Otherwise an element is written only when GetExplicitStyle() is not -1.
        /// </summary>
        [FlagAttribute(true)]
        private void WriteHeader(XmlTextWriter writer)
        {
            if (FeatureFlags.atbg(18832)) return;
            if (chart.rdv != null && chart.rdv.apbt != null)
            {
                writer.WriteRaw(chart.rdv.apbt);
                return;
            }
            // With a style set, the output is an outer element with one attribute. Inside it is an
            // element with two attributes and the offset style value, followed by a sibling
            // element holding the plain style value.
            if (chart.GetExplicitStyle() != -1)
            {
                writer.WriteStartElement(FeatureFlags.atbh(434354));
                writer.WriteAttributeString(FeatureFlags.atbh(434396), FeatureFlags.atbh(434416));
                writer.WriteStartElement(FeatureFlags.atbh(434538));
                writer.WriteAttributeString(FeatureFlags.atbh(434560), FeatureFlags.atbh(434580));
                writer.WriteAttributeString(FeatureFlags.atbh(434590), FeatureFlags.atbh(434612));
                // GetExplicitStyle() plus 100 goes here and GetExplicitStyle() itself goes below. Example: GetExplicitStyle() of 2 gives
                // 102 and 2.
                WriteValueElement(writer, FeatureFlags.atbh(434732), EnumTextMapper.FormatInt(chart.GetExplicitStyle() + 100));
                writer.WriteEndElement();
                writer.WriteStartElement(FeatureFlags.atbh(434746));
                WriteValueElement(writer, FeatureFlags.atbh(434772), EnumTextMapper.FormatInt(chart.GetExplicitStyle()));
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Copies the stored raw trailer apbu verbatim. WriteRaw does no escaping, so the stored
        /// text must already be well-formed markup for the document to stay valid. Without a stored
        /// trailer nothing is written.
        /// </summary>
        [FlagAttribute(true)]
        private void WriteTrailer(XmlTextWriter writer)
        {
            if (chart.rdv != null && chart.rdv.apbu != null)
                writer.WriteRaw(chart.rdv.apbu);
        }

        /// <summary>
        /// Writes two nested elements with one text node. WriteDocument calls this only when
        /// chart.GetLinkedSource() is non-null, so the text always holds the linked source after
        /// the prefix.
        /// </summary>
        private void WriteSourceReference(XmlTextWriter writer)
        {
            writer.WriteStartElement(FeatureFlags.atbh(434786), null);
            writer.WriteStartElement(FeatureFlags.atbh(434816), null);
            // The text is a fixed prefix followed by chart.GetLinkedSource().
            writer.WriteString(FeatureFlags.atbh(434832) + chart.GetLinkedSource());
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one element with one fixed attribute, and only when registry.Source is set. The
        /// element carries no data from the source itself.
        /// </summary>
        [FlagAttribute(true)]
        private void WriteSourceMarker(XmlTextWriter writer)
        {
            if (registry.Source == null) return;
            writer.WriteStartElement(FeatureFlags.atbh(434842), null);
            writer.WriteAttributeString(FeatureFlags.atbh(434870), FeatureFlags.atbh(434882));
            writer.WriteEndElement();
        }

        /// <summary>
        /// Returns at once when FeatureFlags.atbg(18836) returns true, which also drops the plot
        /// area and the legend. Children come in this order: title, 3D settings, plot area, legend,
        /// the plot-visible value and the blanks setting. The title is written with
        /// writeDeletedFlag true, so even a hidden chart title leaves its flag element.
        /// </summary>
        private void WriteChart(XmlTextWriter writer)
        {
            if (FeatureFlags.atbg(18836)) return;
            writer.WriteStartElement(FeatureFlags.atbh(434894), null);
            if (chart.PeekXLabels() != null) WriteTitle(writer, chart.PeekXLabels(), true);
            WriteThreeDimensionalSettings(writer);
            WritePlotArea(writer);
            WriteLegend(writer);
            // chart.IsPlotVisibleOnly() picks both the element name and its value.
            if (chart.IsPlotVisibleOnly())
                WriteValueElement(writer, FeatureFlags.atbh(434912), FeatureFlags.atbh(434938));
            else
                WriteValueElement(writer, FeatureFlags.atbh(434944), FeatureFlags.atbh(434970));
            // Always written. FormatDirectionText turns GetDisplayBlanksAs() into the value text.
            WriteValueElement(writer, FeatureFlags.atbh(434976), EnumTextMapper.FormatDirectionText(chart.GetDisplayBlanksAs()));
            writer.WriteEndElement();
        }

        /// <summary>
        /// These parts are written only when HasThreeDimensionalShape finds a matching group, and
        /// then always in the order view, floor, side wall, back wall. A floor or wall that is
        /// absent is still skipped.
        /// </summary>
        private void WriteThreeDimensionalSettings(XmlTextWriter writer)
        {
            if (!HasThreeDimensionalShape()) return;
            WriteView3D(writer);
            WriteFloor(writer);
            WriteSideWall(writer);
            WriteBackWall(writer);
        }

        private void WriteSideWall(XmlTextWriter writer)
        {
            cjl.ChartWall wall = chart.PeekSideWall();
            // A null here writes no element at all, not even an empty one. The back wall and the
            // floor below follow the same rule.
            if (wall == null) return;
            writer.WriteStartElement(FeatureFlags.atbh(435004), null);
            WriteShapeFormat(writer, wall.GetShapeFormat());
            writer.WriteEndElement();
        }

        private void WriteBackWall(XmlTextWriter writer)
        {
            cjl.ChartWall wall = chart.PeekWalls();
            if (wall == null) return;
            writer.WriteStartElement(FeatureFlags.atbh(435028), null);
            WriteShapeFormat(writer, wall.GetShapeFormat());
            writer.WriteEndElement();
        }

        private void WriteFloor(XmlTextWriter writer)
        {
            LineInfo floor = chart.PeekFloor();
            if (floor == null) return;
            writer.WriteStartElement(FeatureFlags.atbh(435052), null);
            WriteShapeFormat(writer, floor.GetShapeFormat());
            writer.WriteEndElement();
        }

        /// <summary>
        /// Returns when FeatureFlags.atbg(18840) returns true. Children come in this order:
        /// elevation, the optional rjj() value, rotation, depth percent, the right-angle value and
        /// perspective. Elevation, rotation and depth percent are formatted as integers, and rjj()
        /// and perspective as shorts.
        /// </summary>
        private void WriteView3D(XmlTextWriter writer)
        {
            if (FeatureFlags.atbg(18840)) return;
            writer.WriteStartElement(FeatureFlags.atbh(435070), null);
            WriteValueElement(writer, FeatureFlags.atbh(435090), EnumTextMapper.FormatInt(chart.GetElevation()));
            // The rjj() value is left out when GetAutoScaling() is true.
            if (!chart.GetAutoScaling()) WriteValueElement(writer, FeatureFlags.atbh(435102), EnumTextMapper.FormatShort(chart.rjj()));
            WriteValueElement(writer, FeatureFlags.atbh(435122), EnumTextMapper.FormatInt(chart.GetRotation()));
            WriteValueElement(writer, FeatureFlags.atbh(435136), EnumTextMapper.FormatInt(chart.GetDepthPercent()));
            // Always written with one of two fixed strings. GetRightAngleAxes() false picks the
            // first pair.
            if (!chart.GetRightAngleAxes())
                WriteValueElement(writer, FeatureFlags.atbh(435164), FeatureFlags.atbh(435180));
            else
                WriteValueElement(writer, FeatureFlags.atbh(435186), FeatureFlags.atbh(435202));
            WriteValueElement(writer, FeatureFlags.atbh(435208), EnumTextMapper.FormatShort(chart.GetPerspective()));
            writer.WriteEndElement();
        }

        /// <summary>
        /// Returns true at the first plot group whose Kind passes IsSpecialKind and is not 13, so
        /// kind 13 never counts. An empty group list gives false, so a chart without groups writes
        /// no 3D settings.
        /// </summary>
        private bool HasThreeDimensionalShape()
        {
            ItemList shapes = chart.GetPlotGroups();
            for (int i = 0; i < shapes.Count; i++)
            {
                ShapeModel shape = shapes.GetAt(i);
                ActionCode kind = shape.Kind;
                if (WindowCollection.IsSpecialKind(kind) && kind != (ActionCode)13)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns when FeatureFlags.atbg(18844) returns true. Only WriteChart passes
        /// writeDeletedFlag true; axis titles pass false. A hidden axis title therefore writes
        /// nothing, while a hidden chart title writes just the flag, with one of two values.
        /// </summary>
        private void WriteTitle(XmlTextWriter writer, AxisTitle title, bool writeDeletedFlag)
        {
            if (FeatureFlags.atbg(18844)) return;
            if (writeDeletedFlag)
                WritePrefixedValueElement(writer, FeatureFlags.atbh(435234), FeatureFlags.atbh(435240), title.IsHidden() ? FeatureFlags.atbh(435282) : FeatureFlags.atbh(435276));
            if (title.IsHidden()) return;
            writer.WriteStartElement(FeatureFlags.atbh(435288), null);
            if (title.GetText() != null) WriteTitleText(writer, title);
            // Default layout needs both method_17() and IsAutoSize(). WriteLayout then writes an empty
            // element.
            bool useDefaultLayout = title.IsAutoPosition() && title.IsAutoSize();
            // The target is one fixed string by default, and a second one only when both X and Y
            // are set. WriteLayout writes it into two elements when it writes a manual layout.
            string target = FeatureFlags.atbh(435306);
            if (title.IsXSet() && title.IsYSet()) target = FeatureFlags.atbh(435322);
            WriteLayout(writer, title, target, true, useDefaultLayout, title.IsInnerMode());
            // The overlay value is written only when IsOverlaySet is true, and then with one of
            // two fixed strings depending on IsOverlay().
            if (title.IsOverlaySet)
            {
                if (!title.IsOverlay())
                    WriteValueElement(writer, FeatureFlags.atbh(435334), FeatureFlags.atbh(435352));
                else
                    WriteValueElement(writer, FeatureFlags.atbh(435358), FeatureFlags.atbh(435376));
            }
            WriteShapeFormat(writer, title.GetShapeFormat());
            // Text properties are written when the title has no rich text, or when it is linked by
            // reference (GetLinkedSource()). Unlinked rich text carries its formats in its runs.
            if (title.GetText() == null || title.GetLinkedSource() != null)
            {
                // GetFont() only decides whether anything is written. The format actually passed
                // on is title.Font, together with the title's rotation angle.
                if (title.GetFont() != null) WriteTextProperties(writer, title.Font, false, title.GetRotationAngle(), null);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the whole plot-area element only when FeatureFlags.atbg(18848) returns true.
        /// Children come in this order: layout, one group element per plot group, axes, optional
        /// data table, and the plot-area format last.
        /// </summary>
        private void WritePlotArea(XmlTextWriter writer)
        {
            if (FeatureFlags.atbg(18848))
            {
                writer.WriteStartElement(FeatureFlags.atbh(435382), null);
                if (chart.GetPlotArea().IsDirty())
                {
                    // A dirty plot area is refreshed first. Its auto left, auto top, auto size,
                    // auto position and inner mode are then switched off on the model itself. All
                    // of this runs before useDefaultLayout and WriteLayout read those settings.
                    chart.RefreshChart(false, false);
                    chart.GetPlotArea().SetAutoLeft(false);
                    chart.GetPlotArea().SetAutoTop(false);
                    chart.GetPlotArea().SetAutoSize(false);
                    chart.GetPlotArea().SetAutoPosition(false);
                    chart.GetPlotArea().SetInnerMode(false);
                }
                // A default layout needs the layout flags not to have both bits 8 and 16 set, plus
                // auto X, auto Y and auto size. Example: flags of 24 or 31 force a manual layout,
                // while flags of 8 still allow the default one.
                bool useDefaultLayout = (chart.GetLayoutFlags() & 24) != 24 && chart.GetPlotArea().IsAutoX() && chart.GetPlotArea().IsAutoY() && chart.GetPlotArea().IsAutoSize();
                WriteLayout(writer, chart.GetPlotArea(), FeatureFlags.atbh(435406), false, useDefaultLayout, chart.GetPlotArea().IsInnerMode());
                // axisGroups receives every plot group, including any whose kind none of the
                // writers below accepts. It later decides which axes are written.
                bct.ContainerModel axisGroups = new bct.ContainerModel();
                ItemList shapes = chart.GetPlotGroups();
                for (int i = 0; i < shapes.Count; i++)
                {
                    ShapeModel shape = shapes.GetAt(i);
                    ActionCode kind = shape.Kind;
                    // The tests run in this order, and the first match picks the group writer. A
                    // kind that matches none of them writes no group element, but AddGroup below
                    // still counts it for the axes.
                    if (WindowCollection.IsSubRangeFlag(kind) || WindowCollection.IsMidRangeKind(kind))
                        WriteBarChart(writer, shape);
                    else if (WindowCollection.IsInRange37To43(kind))
                        WriteLineChart(writer, shape);
                    else if (kind == (ActionCode)44 || kind == (ActionCode)45 || kind == (ActionCode)47 || kind == (ActionCode)48)
                        WritePieChart(writer, shape);
                    else if (kind == (ActionCode)46 || kind == (ActionCode)49)
                        WriteOfPieChart(writer, shape);
                    else if (WindowCollection.IsInRange0To5(kind))
                        WriteAreaChart(writer, shape);
                    else if (WindowCollection.IsInRange60To64(kind))
                        WriteScatterChart(writer, shape);
                    else if (WindowCollection.IsInRange35Or36(kind))
                        WriteDoughnutChart(writer, shape);
                    else if (EnumTextMapper.IsBaseDma(kind))
                        WriteRadarChart(writer, shape);
                    else if (WindowCollection.IsInRange12Or13(kind))
                        WriteBubbleChart(writer, shape);
                    else if (WindowCollection.IsInRange65To68(kind))
                        WriteStockChart(writer, shape);
                    else if (WindowCollection.IsInRange69To72(kind))
                        WriteSurfaceChart(writer, shape);
                    axisGroups.AddGroup(shape);
                }
                // Axes are written only when HasAxes is set. The primary pair (GetCategoryAxis, GetValueAxis) becomes two
                // value axes when PrimaryValueAxes is set, or a category and a value axis when PrimaryCategoryAxis is set.
                // When HasSecondaryGroup is set, the secondary pair (GetSecondaryCategoryAxis, GetSecondaryValueAxis) follows the same split, decided
                // by SecondaryValueAxes. Each axis takes its partner as cross axis.
                if (axisGroups.HasAxes)
                {
                    if (axisGroups.PrimaryValueAxes)
                    {
                        // For a value pair, both axes go through WriteValueAxis with paired true.
                        // WriteValueAxis therefore always writes its default cross-between string
                        // for them.
                        WriteValueAxis(writer, chart.GetCategoryAxis(), chart.GetValueAxis(), axisGroups.PrimaryPercentStacked, axisGroups.PrimaryHorizontal, true);
                        WriteValueAxis(writer, chart.GetValueAxis(), chart.GetCategoryAxis(), axisGroups.PrimaryPercentStacked, axisGroups.PrimaryHorizontal, true);
                    }
                    else if (axisGroups.PrimaryCategoryAxis)
                    {
                        // The group's horizontal flag travels in the isSecondary parameter of the
                        // axis writers. GetAxisPosition uses it to choose among the position
                        // strings.
                        WriteCategoryAxis(writer, chart.GetCategoryAxis(), chart.GetValueAxis(), axisGroups.PrimaryPercentStacked, axisGroups.PrimaryHorizontal);
                        WriteValueAxis(writer, chart.GetValueAxis(), chart.GetCategoryAxis(), axisGroups.PrimaryPercentStacked, axisGroups.PrimaryHorizontal, false);
                    }
                    if (axisGroups.HasSecondaryGroup)
                    {
                        if (axisGroups.SecondaryValueAxes)
                        {
                            WriteValueAxis(writer, chart.GetSecondaryCategoryAxis(), chart.GetSecondaryValueAxis(), axisGroups.SecondaryPercentStacked, axisGroups.SecondaryHorizontal, true);
                            WriteValueAxis(writer, chart.GetSecondaryValueAxis(), chart.GetSecondaryCategoryAxis(), axisGroups.SecondaryPercentStacked, axisGroups.SecondaryHorizontal, true);
                        }
                        else
                        {
                            WriteCategoryAxis(writer, chart.GetSecondaryCategoryAxis(), chart.GetSecondaryValueAxis(), axisGroups.SecondaryPercentStacked, axisGroups.SecondaryHorizontal);
                            WriteValueAxis(writer, chart.GetSecondaryValueAxis(), chart.GetSecondaryCategoryAxis(), axisGroups.SecondaryPercentStacked, axisGroups.SecondaryHorizontal, false);
                        }
                    }
                    // The series axis, when needed, comes after all primary and secondary axes.
                    if (axisGroups.NeedsSeriesAxis) WriteSeriesAxis(writer);
                }
                // HasDataTable() gates the call, and WriteDataTable still returns without output
                // when GetDataTable() is null. The plot-area format then closes the element.
                if (chart.HasDataTable()) WriteDataTable(writer);
                WriteShapeFormat(writer, chart.GetPlotArea().GetShapeFormat());
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes only when FeatureFlags.atbg(18852) returns true. After the group's series comes
        /// an element with shape.Comment3's format when HasShadow is set. When HasGradient is set,
        /// a block follows with the optional thickness and two sub-elements holding the
        /// GradientStart and GradientEnd link-binding formats. The axis ids come last.
        /// </summary>
        private void WriteStockChart(XmlTextWriter writer, ShapeModel shape)
        {
            if (FeatureFlags.atbg(18852))
            {
                writer.WriteStartElement(FeatureFlags.atbh(435418), null);
                CellCollection cells = chart.GetSeriesCollection();
                // Series are matched to this group by reference, and each one's position in
                // chart.GetSeriesCollection() becomes its order value. The same pattern repeats in every group
                // writer.
                for (int i = 0; i < cells.Count; i++)
                {
                    Cell cell = cells.Get(i);
                    if (ReferenceEquals(cell.GetGroup(), shape)) WriteSeries(writer, cell, i);
                }
                if (shape.HasShadow)
                {
                    writer.WriteStartElement(FeatureFlags.atbh(435446), null);
                    WriteShapeFormat(writer, shape.Comment3);
                    writer.WriteEndElement();
                }
                if (shape.HasGradient)
                {
                    writer.WriteStartElement(FeatureFlags.atbh(435474), null);
                    // A Thickness of 150 is left out; any other value, such as 100, is written as
                    // an integer.
                    if (shape.Thickness != 150) WriteValueElement(writer, FeatureFlags.atbh(435502), EnumTextMapper.FormatInt(shape.Thickness));
                    writer.WriteStartElement(FeatureFlags.atbh(435522), null);
                    BindingHost bars = shape.GradientStart;
                    WriteShapeFormat(writer, bars.GetLinkBinding());
                    writer.WriteEndElement();
                    writer.WriteStartElement(FeatureFlags.atbh(435542), null);
                    bars = shape.GradientEnd;
                    WriteShapeFormat(writer, bars.GetLinkBinding());
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
                WriteAxisIds(writer, shape);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes only when FeatureFlags.atbg(18856) returns true. A Spacing of 100 is left out.
        /// The two flags are written only when true, for Selected and for Color equal to 1, each
        /// with a fixed value.
        /// </summary>
        private void WriteBubbleChart(XmlTextWriter writer, ShapeModel shape)
        {
            if (FeatureFlags.atbg(18856))
            {
                writer.WriteStartElement(FeatureFlags.atbh(435566), null);
                CellCollection cells = chart.GetSeriesCollection();
                for (int i = 0; i < cells.Count; i++)
                {
                    Cell cell = cells.Get(i);
                    if (ReferenceEquals(cell.GetGroup(), shape)) WriteSeries(writer, cell, i);
                }
                if (shape.Spacing != 100) WriteValueElement(writer, FeatureFlags.atbh(435596), EnumTextMapper.FormatInt(shape.Spacing));
                if (shape.Selected) WriteValueElement(writer, FeatureFlags.atbh(435622), FeatureFlags.atbh(435654));
                if (shape.Color == (BoolKind)1) WriteValueElement(writer, FeatureFlags.atbh(435660), FeatureFlags.atbh(435692));
                WriteAxisIds(writer, shape);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Returns when FeatureFlags.atbg(18860) returns true. Kinds 69 and 70 take one element
        /// name and all other kinds take the other. Kinds 70 and 72 add a fixed value element.
        /// Example: kind 70 takes the first name and the extra value, kind 71 takes the second name
        /// only, and kind 72 takes the second name and the extra value.
        /// </summary>
        private void WriteSurfaceChart(XmlTextWriter writer, ShapeModel shape)
        {
            if (FeatureFlags.atbg(18860)) return;
            if (shape.Kind == (ActionCode)69 || shape.Kind == (ActionCode)70)
                writer.WriteStartElement(FeatureFlags.atbh(435730), null);
            else
                writer.WriteStartElement(FeatureFlags.atbh(435698), null);
            if (shape.Kind == (ActionCode)72 || shape.Kind == (ActionCode)70)
                WriteValueElement(writer, FeatureFlags.atbh(435766), FeatureFlags.atbh(435788));
            CellCollection cells = chart.GetSeriesCollection();
            for (int i = 0; i < cells.Count; i++)
            {
                Cell cell = cells.Get(i);
                if (ReferenceEquals(cell.GetGroup(), shape)) WriteSeries(writer, cell, i);
            }
            WriteAxisIds(writer, shape);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes only when FeatureFlags.atbg(18864) returns true. The style text is FormatDma of
        /// the group kind, and varyColors is one of two fixed strings picked by IsLocked. Both are
        /// always written before the series.
        /// </summary>
        private void WriteScatterChart(XmlTextWriter writer, ShapeModel shape)
        {
            if (FeatureFlags.atbg(18864))
            {
                writer.WriteStartElement(FeatureFlags.atbh(435794), null);
                string style = EnumTextMapper.FormatDma(shape.Kind);
                WriteValueElement(writer, FeatureFlags.atbh(435826), style);
                string varyColors = shape.IsLocked ? FeatureFlags.atbh(435860) : FeatureFlags.atbh(435854);
                WriteValueElement(writer, FeatureFlags.atbh(435866), varyColors);
                CellCollection cells = chart.GetSeriesCollection();
                for (int i = 0; i < cells.Count; i++)
                {
                    Cell cell = cells.Get(i);
                    if (ReferenceEquals(cell.GetGroup(), shape)) WriteSeries(writer, cell, i);
                }
                WriteAxisIds(writer, shape);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Laid out like WriteScatterChart, except that the style text comes from FormatBaseDma.
        /// Writes only when FeatureFlags.atbg(18868) returns true.
        /// </summary>
        private void WriteRadarChart(XmlTextWriter writer, ShapeModel shape)
        {
            if (FeatureFlags.atbg(18868))
            {
                writer.WriteStartElement(FeatureFlags.atbh(435890), null);
                string style = EnumTextMapper.FormatBaseDma(shape.Kind);
                WriteValueElement(writer, FeatureFlags.atbh(435918), style);
                string varyColors = shape.IsLocked ? FeatureFlags.atbh(435948) : FeatureFlags.atbh(435942);
                WriteValueElement(writer, FeatureFlags.atbh(435954), varyColors);
                CellCollection cells = chart.GetSeriesCollection();
                for (int i = 0; i < cells.Count; i++)
                {
                    Cell cell = cells.Get(i);
                    if (ReferenceEquals(cell.GetGroup(), shape)) WriteSeries(writer, cell, i);
                }
                WriteAxisIds(writer, shape);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes only when FeatureFlags.atbg(18872) returns true. After the grouping value, the
        /// varyColors value and the series, HasBorder adds an element with shape.Comment2's format.
        /// The optional gap depth and the axis ids follow.
        /// </summary>
        private void WriteAreaChart(XmlTextWriter writer, ShapeModel shape)
        {
            if (FeatureFlags.atbg(18872))
            {
                bool isThreeDimensional;
                // isThreeDimensional picks the element name here and decides whether GetGapDepth() is
                // written at the end.
                if (isThreeDimensional = WindowCollection.IsSpecialKind(shape.Kind))
                    writer.WriteStartElement(FeatureFlags.atbh(435978), null);
                else
                    writer.WriteStartElement(FeatureFlags.atbh(436008), null);
                string grouping = EnumTextMapper.GetMnemonicFamilyText(shape.Kind);
                WriteValueElement(writer, FeatureFlags.atbh(436034), grouping);
                string varyColors = shape.IsLocked ? FeatureFlags.atbh(436060) : FeatureFlags.atbh(436054);
                WriteValueElement(writer, FeatureFlags.atbh(436066), varyColors);
                CellCollection cells = chart.GetSeriesCollection();
                for (int i = 0; i < cells.Count; i++)
                {
                    Cell cell = cells.Get(i);
                    if (ReferenceEquals(cell.GetGroup(), shape)) WriteSeries(writer, cell, i);
                }
                if (shape.HasBorder)
                {
                    writer.WriteStartElement(FeatureFlags.atbh(436090), null);
                    WriteShapeFormat(writer, shape.Comment2);
                    writer.WriteEndElement();
                }
                // GetGapDepth() is left out when it is 150, and always for flat area groups.
                if (isThreeDimensional && chart.GetGapDepth() != 150) WriteValueElement(writer, FeatureFlags.atbh(436116), EnumTextMapper.FormatInt(chart.GetGapDepth()));
                WriteAxisIds(writer, shape);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes only when FeatureFlags.atbg(18876) returns true. Unlike the groups that have
        /// axes, it writes no axis ids.
        /// </summary>
        private void WriteDoughnutChart(XmlTextWriter writer, ShapeModel shape)
        {
            if (FeatureFlags.atbg(18876))
            {
                writer.WriteStartElement(FeatureFlags.atbh(436136), null);
                string varyColors = shape.IsLocked ? FeatureFlags.atbh(436176) : FeatureFlags.atbh(436170);
                WriteValueElement(writer, FeatureFlags.atbh(436182), varyColors);
                CellCollection cells = chart.GetSeriesCollection();
                for (int i = 0; i < cells.Count; i++)
                {
                    Cell cell = cells.Get(i);
                    if (ReferenceEquals(cell.GetGroup(), shape)) WriteSeries(writer, cell, i);
                }
                if (shape.Angle != 0) WriteValueElement(writer, FeatureFlags.atbh(436206), EnumTextMapper.FormatInt(shape.Angle));
                // Radius is always written after the series, while an Angle of 0 is left out.
                WriteValueElement(writer, FeatureFlags.atbh(436236), EnumTextMapper.FormatInt(shape.Radius));
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Returns when FeatureFlags.atbg(18880) returns true, and writes no axis ids. The first
        /// value is one fixed string for kind 49 and another for any other kind sent here. When
        /// AutoScale is false, the unit text from Pattern and the Scale value are written. Size is
        /// always written. The Outline null check decides whether the last element appears, but the
        /// format written inside it is shape.Comment1.
        /// </summary>
        private void WriteOfPieChart(XmlTextWriter writer, ShapeModel shape)
        {
            if (FeatureFlags.atbg(18880)) return;
            writer.WriteStartElement(FeatureFlags.atbh(436256), null);
            string value = shape.Kind == (ActionCode)49 ? FeatureFlags.atbh(436294) : FeatureFlags.atbh(436284);
            WriteValueElement(writer, FeatureFlags.atbh(436304), value);
            value = shape.IsLocked ? FeatureFlags.atbh(436332) : FeatureFlags.atbh(436326);
            WriteValueElement(writer, FeatureFlags.atbh(436338), value);
            CellCollection cells = chart.GetSeriesCollection();
            for (int i = 0; i < cells.Count; i++)
            {
                Cell cell = cells.Get(i);
                if (ReferenceEquals(cell.GetGroup(), shape)) WriteSeries(writer, cell, i);
            }
            if (shape.Thickness != 150) WriteValueElement(writer, FeatureFlags.atbh(436362), EnumTextMapper.FormatInt(shape.Thickness));
            if (!shape.AutoScale)
            {
                value = EnumTextMapper.GetUnitText(shape.Pattern);
                WriteValueElement(writer, FeatureFlags.atbh(436382), value);
                WriteValueElement(writer, FeatureFlags.atbh(436404), EnumTextMapper.FormatDouble(shape.Scale));
            }
            WriteValueElement(writer, FeatureFlags.atbh(436424), EnumTextMapper.FormatInt(shape.Size));
            AreaFormatSource seriesLines = shape.Outline;
            if (seriesLines != null)
            {
                writer.WriteStartElement(FeatureFlags.atbh(436454), null);
                WriteShapeFormat(writer, shape.Comment1);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes only when FeatureFlags.atbg(18884) returns true. Kinds 45 and 48 take one element
        /// name and kinds 44 and 47 the other. No axis ids follow, and an Angle of 0 is left out.
        /// </summary>
        private void WritePieChart(XmlTextWriter writer, ShapeModel shape)
        {
            if (FeatureFlags.atbg(18884))
            {
                if (shape.Kind == (ActionCode)45 || shape.Kind == (ActionCode)48)
                    writer.WriteStartElement(FeatureFlags.atbh(436502), null);
                else
                    writer.WriteStartElement(FeatureFlags.atbh(436478), null);
                string varyColors = shape.IsLocked ? FeatureFlags.atbh(436536) : FeatureFlags.atbh(436530);
                WriteValueElement(writer, FeatureFlags.atbh(436542), varyColors);
                CellCollection cells = chart.GetSeriesCollection();
                for (int i = 0; i < cells.Count; i++)
                {
                    Cell cell = cells.Get(i);
                    if (ReferenceEquals(cell.GetGroup(), shape)) WriteSeries(writer, cell, i);
                }
                if (shape.Angle != 0) WriteValueElement(writer, FeatureFlags.atbh(436566), EnumTextMapper.FormatInt(shape.Angle));
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Returns when FeatureFlags.atbg(18888) returns true. After the series come the optional
        /// Comment2, Comment3 and gradient blocks, in that order, gated by HasBorder, HasShadow and
        /// HasGradient. Then come a fixed value element that is always written, the optional gap
        /// depth and the axis ids.
        /// </summary>
        private void WriteLineChart(XmlTextWriter writer, ShapeModel shape)
        {
            if (FeatureFlags.atbg(18888)) return;
            // Only kind 43 uses the other element name, and only kind 43 may write GetGapDepth() below.
            if (shape.Kind == (ActionCode)43)
                writer.WriteStartElement(FeatureFlags.atbh(436596), null);
            else
                writer.WriteStartElement(FeatureFlags.atbh(436626), null);
            string grouping = EnumTextMapper.GetMnemonicGroupText(shape.Kind);
            WriteValueElement(writer, FeatureFlags.atbh(436652), grouping);
            string varyColors = shape.IsLocked ? FeatureFlags.atbh(436678) : FeatureFlags.atbh(436672);
            WriteValueElement(writer, FeatureFlags.atbh(436684), varyColors);
            CellCollection cells = chart.GetSeriesCollection();
            for (int i = 0; i < cells.Count; i++)
            {
                Cell cell = cells.Get(i);
                if (ReferenceEquals(cell.GetGroup(), shape)) WriteSeries(writer, cell, i);
            }
            if (shape.HasBorder)
            {
                writer.WriteStartElement(FeatureFlags.atbh(436708), null);
                WriteShapeFormat(writer, shape.Comment2);
                writer.WriteEndElement();
            }
            if (shape.HasShadow)
            {
                writer.WriteStartElement(FeatureFlags.atbh(436734), null);
                WriteShapeFormat(writer, shape.Comment3);
                writer.WriteEndElement();
            }
            if (shape.HasGradient)
            {
                writer.WriteStartElement(FeatureFlags.atbh(436762), null);
                // As in WriteStockChart, a Thickness of 150 is left out.
                if (shape.Thickness != 150) WriteValueElement(writer, FeatureFlags.atbh(436790), EnumTextMapper.FormatInt(shape.Thickness));
                writer.WriteStartElement(FeatureFlags.atbh(436810), null);
                BindingHost bars = shape.GradientStart;
                WriteShapeFormat(writer, bars.GetLinkBinding());
                writer.WriteEndElement();
                writer.WriteStartElement(FeatureFlags.atbh(436830), null);
                bars = shape.GradientEnd;
                WriteShapeFormat(writer, bars.GetLinkBinding());
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            // Written for every group sent here, with the same fixed value each time.
            WriteValueElement(writer, FeatureFlags.atbh(436854), FeatureFlags.atbh(436870));
            if (shape.Kind == (ActionCode)43 && chart.GetGapDepth() != 150)
                WriteValueElement(writer, FeatureFlags.atbh(436876), EnumTextMapper.FormatInt(chart.GetGapDepth()));
            WriteAxisIds(writer, shape);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Returns when FeatureFlags.atbg(18892) returns true. GetMnemonicParts splits the group
        /// kind into the direction and grouping texts, and both are always written. Default values
        /// are left out: Offset 0, Thickness 150 and, for 3D groups only, a gap depth of 150.
        /// Example: a flat group with Offset 0 and Thickness 150 writes neither value.
        /// </summary>
        private void WriteBarChart(XmlTextWriter writer, ShapeModel shape)
        {
            if (FeatureFlags.atbg(18892)) return;
            bool isThreeDimensional;
            if (isThreeDimensional = WindowCollection.IsSpecialKind(shape.Kind))
                writer.WriteStartElement(FeatureFlags.atbh(436896), null);
            else
                writer.WriteStartElement(FeatureFlags.atbh(436924), null);
            string direction, grouping;
            EnumTextMapper.GetMnemonicParts(shape.Kind, out direction, out grouping);
            WriteValueElement(writer, FeatureFlags.atbh(436948), direction);
            WriteValueElement(writer, FeatureFlags.atbh(436964), grouping);
            string varyColors = shape.IsLocked ? FeatureFlags.atbh(436990) : FeatureFlags.atbh(436984);
            WriteValueElement(writer, FeatureFlags.atbh(436996), varyColors);
            CellCollection cells = chart.GetSeriesCollection();
            for (int i = 0; i < cells.Count; i++)
            {
                Cell cell = cells.Get(i);
                if (ReferenceEquals(cell.GetGroup(), shape)) WriteSeries(writer, cell, i);
            }
            if (shape.Offset != 0) WriteValueElement(writer, FeatureFlags.atbh(437020), EnumTextMapper.FormatInt(shape.Offset));
            if (shape.Thickness != 150) WriteValueElement(writer, FeatureFlags.atbh(437038), EnumTextMapper.FormatInt(shape.Thickness));
            if (isThreeDimensional && chart.GetGapDepth() != 150) WriteValueElement(writer, FeatureFlags.atbh(437058), EnumTextMapper.FormatInt(chart.GetGapDepth()));
            string barShape;
            // The group-level bar shape is written only for 3D groups, and only when
            // DmaCategoryName returns non-null text for the kind.
            if (isThreeDimensional)
            {
                barShape = EnumTextMapper.DmaCategoryName(shape.Kind);
                if (barShape != null) WriteValueElement(writer, FeatureFlags.atbh(437078), barShape);
            }
            AreaFormatSource seriesLines = shape.Outline;
            // Series lines need both HasOutline and a non-null Outline. The format written inside
            // is shape.Comment1.
            if (shape.HasOutline && seriesLines != null)
            {
                writer.WriteStartElement(FeatureFlags.atbh(437092), null);
                WriteShapeFormat(writer, shape.Comment1);
                writer.WriteEndElement();
            }
            WriteAxisIds(writer, shape);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one series in a fixed child order: index, order, name, format, kind-specific
        /// parts, points, labels, trendlines, error bars, data ranges and trailing flags. order is
        /// the series' position in chart.GetSeriesCollection(), and the index comes from cell.method_0(). Nothing
        /// is written unless the check on 18896 is true.
        /// </summary>
        private void WriteSeries(XmlTextWriter writer, Cell cell, int order)
        {
            if (FeatureFlags.atbg(18896))
            {
                ActionCode kind = cell.GetGroup().Kind;
                // A kind can set more than one of these flags, and they do not follow the routing
                // in WritePlotArea. Kinds 65 to 68 go to WriteStockChart yet count as line series
                // here, and kinds 35 and 36 go to WriteDoughnutChart yet count as pie series.
                // Every later step tests these flags, not the group writer that made the call.
                bool isBar = WindowCollection.IsSubRangeFlag(kind) || WindowCollection.IsMidRangeKind(kind);
                bool isLine = WindowCollection.IsInRange37To43(kind) || WindowCollection.IsInRange65To68(kind);
                bool isPie = WindowCollection.IsInRange44To49(kind) || WindowCollection.IsInRange35Or36(kind);
                bool isArea = WindowCollection.IsInRange0To5(kind);
                bool isScatter = WindowCollection.IsInRange60To64(kind);
                bool isRadar = EnumTextMapper.IsBaseDma(kind);
                bool isBubble = WindowCollection.IsInRange12Or13(kind);
                bool isThreeDimensional = WindowCollection.IsSpecialKind(kind);
                WindowCollection.IsInRange69To72(kind);
                writer.WriteStartElement(FeatureFlags.atbh(437116), null);
                // The index is GetIndex(), which BuildSeriesIndexMap may have renumbered, while
                // order is the position in the collection. Example: the only series of the first
                // group, stored at position 2, writes index 0 and order 2 once the map has been
                // built.
                WriteValueElement(writer, FeatureFlags.atbh(437130), EnumTextMapper.FormatInt(cell.GetIndex()));
                WriteValueElement(writer, FeatureFlags.atbh(437140), EnumTextMapper.FormatInt(order));
                WriteSeriesText(writer, cell);
                // For kinds 69 and 70, ApplyTextFrameAlignment changes the series format on the
                // model before it is written.
                if (kind == (ActionCode)69 || kind == (ActionCode)70) cell.GetShapeFormat().ApplyTextFrameAlignment();
                WriteShapeFormat(writer, cell.GetShapeFormat());
                // Pie-like series always write their GetExplosionPercent() value. Points write theirs only when it
                // differs from this one.
                if (isPie) WriteValueElement(writer, FeatureFlags.atbh(437154), EnumTextMapper.FormatInt(cell.GetExplosionPercent()));
                if (isBar || isBubble)
                {
                    WriteValueElement(writer, FeatureFlags.atbh(437176), cell.GetArea().IsInvertIfNegative() ? FeatureFlags.atbh(437218) : FeatureFlags.atbh(437212));
                    // The stored fragment sdh.RawXml is appended with WriteRaw only when IsInvertIfNegative()
                    // holds.
                    if (cell.GetArea().IsInvertIfNegative() && cell.sdh.RawXml != null) writer.WriteRaw(cell.sdh.RawXml);
                }
                // Picture options apply only to bar and area series. WritePictureOptions then
                // decides whether a picture fill is present.
                if (isBar || isArea) WritePictureOptions(writer, cell);
                if (isLine || isScatter || isRadar)
                {
                    // Markers are written only for line, scatter and radar kinds, and only when
                    // the series has marker data (PeekMarker()).
                    if (cell.PeekMarker() != null) WriteMarker(writer, cell.GetMarker(), cell.IsMarkerFilled(), cell);
                }
                // Point overrides are written only when the series has connectors. Each point
                // writes its own svj value as its index, not the loop counter, so skipping a
                // deleted point does not shift the indices of later points.
                if (cell.PeekConnectors() != null)
                {
                    IndexedEntryList points = cell.GetPoints();
                    for (int i = 0; i < points.Count; i++)
                    {
                        ConnectorHost point = points.GetAt(i);
                        // Points for which IsDeleted() is true are skipped entirely.
                        if (!point.IsDeleted())
                        {
                            writer.WriteStartElement(FeatureFlags.atbh(437224), null);
                            WriteValueElement(writer, FeatureFlags.atbh(437238), EnumTextMapper.FormatInt(point.svj));
                            // Example: with a series explosion of 10, a point explosion of 25
                            // writes 25 here, and a point explosion of 10 writes nothing.
                            if (isPie && point.GetExplosionPercent() != cell.GetExplosionPercent()) WriteValueElement(writer, FeatureFlags.atbh(437248), EnumTextMapper.FormatInt(point.GetExplosionPercent()));
                            // Bar points always write their invert value, taken from
                            // GetLabelStyle(), with one of two fixed strings.
                            if (isBar) WriteValueElement(writer, FeatureFlags.atbh(437270), point.GetLabelStyle().IsInvertIfNegative() ? FeatureFlags.atbh(437312) : FeatureFlags.atbh(437306));
                            WriteShapeFormat(writer, point.GetShapeFormat());
                            if (isLine || isScatter || isRadar)
                            {
                                // The point is passed as owner, so WriteMarker leaves out the
                                // point's symbol when it equals the series marker's symbol.
                                if (point.GetCursor() != null) WriteMarker(writer, point.GetCellFormat(), point.IsMarkerFilled(), point);
                            }
                            writer.WriteEndElement();
                        }
                    }
                }
                // Data labels come after all point overrides and before trendlines and error bars.
                WriteDataLabels(writer, cell);
                // Pie and radar series get no trendlines or error bars. Scatter series get a
                // second error bar set from GetSecondarySource() after the first. Either set is skipped when its
                // axis is Direction 2.
                if (!isPie && !isRadar && cell.GetTrendlines() != null && cell.GetSeries().Count > 0) WriteTrendlines(writer, cell.GetSeries());
                if (!isPie && !isRadar && cell.PeekYErrorBar() != null && cell.GetPrimarySource().GetAxis() != (Direction)2) WriteErrorBars(writer, cell.GetPrimarySource());
                if (isScatter && cell.PeekXErrorBar() != null && cell.GetSecondarySource().GetAxis() != (Direction)2) WriteErrorBars(writer, cell.GetSecondarySource());
                if (!isScatter && !isBubble)
                {
                    // For series other than scatter and bubble, categories may be multi-level and
                    // are checked for numeric content; values are never checked. Scatter and
                    // bubble series write categories with checkNumeric true and multi-level off,
                    // under their own element names.
                    WriteCategoryData(writer, cell);
                    WriteValueData(writer, cell);
                }
                else
                {
                    if (cell.GetCategories() != null)
                    {
                        writer.WriteStartElement(FeatureFlags.atbh(437318), null);
                        WriteDataReference(writer, cell.GetCategories(), true, false);
                        writer.WriteEndElement();
                    }
                    if (cell.GetValues() != null)
                    {
                        writer.WriteStartElement(FeatureFlags.atbh(437334), null);
                        WriteDataReference(writer, cell.GetValues(), false, false);
                        writer.WriteEndElement();
                    }
                }
                if (isBubble)
                {
                    // Bubble sizes are written like values, with checkNumeric false. The percent
                    // value follows only when IsPercent() is true.
                    if (cell.GetBubbleSizes() != null)
                    {
                        writer.WriteStartElement(FeatureFlags.atbh(437350), null);
                        WriteDataReference(writer, cell.GetBubbleSizes(), false, false);
                        writer.WriteEndElement();
                    }
                    if (cell.IsPercent()) WriteValueElement(writer, FeatureFlags.atbh(437378), FeatureFlags.atbh(437398));
                }
                if (isLine || isScatter)
                {
                    // Line and scatter series always write this flag, with one of two values
                    // depending on IsStacked().
                    if (cell.IsStacked())
                        WriteValueElement(writer, FeatureFlags.atbh(437404), FeatureFlags.atbh(437420));
                    else
                        WriteValueElement(writer, FeatureFlags.atbh(437426), FeatureFlags.atbh(437442));
                }
                if (isBar)
                {
                    if (isThreeDimensional)
                    {
                        // Only 3D bar series write a shape, taken from FormatCfuKind of
                        // GetDirectionFlags(), and only when that text is non-null.
                        string barShape = EnumTextMapper.FormatCfuKind(cell.GetDirectionFlags());
                        if (barShape != null) WriteValueElement(writer, FeatureFlags.atbh(437448), barShape);
                    }
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes only when FeatureFlags.atbg(18900) returns true and the series has an area.
        /// Output appears only for fill mode 2 with a fill whose atga is 2, and only when its
        /// picture does not have UsesGrayscale set.
        /// </summary>
        private void WritePictureOptions(XmlTextWriter writer, Cell cell)
        {
            if (FeatureFlags.atbg(18900))
            {
                if (cell.PeekArea() == null) return;
                if (cell.GetArea().GetFillMode() == (FillMode2)2 && cell.GetArea().GetFill().atga == (ChartObjectKind)2)
                {
                    PictureItem picture = cell.GetArea().GetFill().GetPictureIfPresent();
                    if (!picture.UsesGrayscale)
                    {
                        TextStyle settings = picture.ColorSettings;
                        writer.WriteStartElement(FeatureFlags.atbh(437462), null);
                        // Each of the first three fixed elements is written only when its settings
                        // test returns false. The face text is always written, and the scale is
                        // added only when the face is 2.
                        if (!settings.IsItalic()) WritePrefixedValueElement(writer, FeatureFlags.atbh(437498), FeatureFlags.atbh(437504), FeatureFlags.atbh(437532));
                        if (!settings.IsBold()) WritePrefixedValueElement(writer, FeatureFlags.atbh(437538), FeatureFlags.atbh(437544), FeatureFlags.atbh(437572));
                        if (!settings.IsUnderline()) WritePrefixedValueElement(writer, FeatureFlags.atbh(437578), FeatureFlags.atbh(437584), FeatureFlags.atbh(437608));
                        string format = EnumTextMapper.FormatLevelText(settings.GetFontFace());
                        WritePrefixedValueElement(writer, FeatureFlags.atbh(437614), FeatureFlags.atbh(437620), format);
                        if (settings.GetFontFace() == (AccentKind)2)
                            WritePrefixedValueElement(writer, FeatureFlags.atbh(437650), FeatureFlags.atbh(437656), EnumTextMapper.FormatDouble(settings.GetScale()));
                        writer.WriteEndElement();
                    }
                }
            }
        }

        /// <summary>
        /// Writes nothing for a series without categories. DataTableHelper.HasMultipleLines,
        /// checked against the chart's workbook, decides whether the categories are multi-level.
        /// That choice selects the multi-level cache in WriteDataReference.
        /// </summary>
        private void WriteCategoryData(XmlTextWriter writer, Cell cell)
        {
            ControlEntry categories = cell.GetCategories();
            if (categories == null) return;
            writer.WriteStartElement(FeatureFlags.atbh(437692), null);
            bool multiLevel = DataTableHelper.HasMultipleLines(categories, chart.GetWorkbook());
            WriteDataReference(writer, categories, true, multiLevel);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Builds the reference text for a data entry. With FeatureFlags.atbg(18904) false, it
        /// starts from entry.Values, and a null there gives null. Token kind 4 gets a fixed prefix
        /// when no '!' is present, and a leading '=' is then trimmed. Token kinds 1 and 6 are
        /// afterwards wrapped when they contain a comma and do not already start with '(' or '{'.
        /// </summary>
        private string FormatReference(ControlEntry entry)
        {
            string reference = null;
            if (!FeatureFlags.atbg(18904))
            {
                reference = entry.Values;
                if (reference == null) return null;
                if (entry.imethod_13() == (FormulaTokenKind)4 && reference.IndexOf('!') == -1)
                {
                    // Example: for token kind 4, "=Data" becomes the first fixed prefix plus
                    // "Data", and "Data" becomes the second fixed prefix plus "Data". "S!A1"
                    // contains '!' and keeps its text.
                    if (reference[0] == '=')
                        reference = FeatureFlags.atbh(437706) + reference.Substring(1);
                    else
                        reference = FeatureFlags.atbh(437718) + reference;
                }
                reference = EnumTextMapper.TrimLeadingEquals(reference);
            }
            if (entry.imethod_13() == (FormulaTokenKind)1 || entry.imethod_13() == (FormulaTokenKind)6)
            {
                // Example: "A1,B1" is wrapped between two fixed strings, while "(A1,B1)", "{1,2}"
                // and "A1" stay as they are.
                if (reference[0] != '(' && reference.IndexOf(',') != -1 && reference[0] != '{')
                    reference = FeatureFlags.atbh(437730) + reference + FeatureFlags.atbh(437736);
            }
            return reference;
        }

        /// <summary>
        /// Writes only when FeatureFlags.atbg(18908) returns true. An entry with a non-empty
        /// imethod_4() gets a reference element, named by a fixed prefix plus a kind suffix, that
        /// holds the formatted reference and then a cache. Any other entry gets only a literal
        /// cache through WriteCache. A null from FormatReference writes nothing at all.
        /// </summary>
        private void WriteDataReference(XmlTextWriter writer, ControlEntry entry, bool checkNumeric, bool multiLevel)
        {
            if (FeatureFlags.atbg(18908))
            {
                if (entry.imethod_4() != null && entry.imethod_4().Length > 0)
                {
                    string reference = FormatReference(entry);
                    if (reference == null) return;
                    bool numeric = true;
                    string kind = FeatureFlags.atbh(437742);
                    if (multiLevel)
                        kind = FeatureFlags.atbh(437758);
                    else if (checkNumeric)
                        kind = (numeric = HasOnlyNumericPoints(entry)) ? FeatureFlags.atbh(437806) : FeatureFlags.atbh(437790);
                    writer.WriteStartElement(FeatureFlags.atbh(437822) + kind, null);
                    writer.WriteStartElement(FeatureFlags.atbh(437830), null);
                    writer.WriteString(reference);
                    writer.WriteEndElement();
                    if (multiLevel)
                        WriteMultiLevelCache(writer, entry);
                    else
                    {
                        kind = numeric ? FeatureFlags.atbh(437860) : FeatureFlags.atbh(437840);
                        WriteCache(writer, entry, kind);
                    }
                    writer.WriteEndElement();
                    return;
                }
                // Literal data: token kind 1 picks one kind and any other token kind picks
                // another. Token kind 6 without checkNumeric switches to a third kind when every
                // non-empty value parses as a localized number.
                string literalKind = entry.imethod_13() == (FormulaTokenKind)1 ? FeatureFlags.atbh(437896) : FeatureFlags.atbh(437880);
                if (entry.imethod_13() == (FormulaTokenKind)6 && !checkNumeric && AreAllNumeric(entry.imethod_2()))
                    literalKind = FeatureFlags.atbh(437912);
                WriteCache(writer, entry, literalKind);
            }
        }

        /// <summary>
        /// Returns false at the first non-empty value that IsLocalizedNumber rejects, or when
        /// reading a value throws. A null element makes ToString throw NullReferenceException,
        /// which is caught here. Empty strings are skipped, so an empty list, or a list of only
        /// empty strings, gives true.
        /// </summary>
        private bool AreAllNumeric(ArrayList values)
        {
            for (int i = 0; i < values.Count; i++)
            {
                try
                {
                    string text = values[i].ToString();
                    if (text == "") continue;
                    if (!WorkbookUtilities.IsLocalizedNumber(text)) return false;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Token kind 1 counts as numeric without looking at points. For other kinds, imethod_7
        /// returns the points and sets dimensions, and no points give false. With one dimension the
        /// list holds SeriesValue items directly; otherwise it holds rows of them. Any item whose
        /// acdd is 5 gives false. When FeatureFlags.atbg(18912) returns true, rowCount stays 0 and
        /// the result is true.
        /// </summary>
        private bool HasOnlyNumericPoints(ControlEntry entry)
        {
            ArrayList points = null;
            int rowCount = 0;
            if (!FeatureFlags.atbg(18912))
            {
                if (entry.imethod_13() == (FormulaTokenKind)1) return true;
                int dimensions = 0;
                points = entry.imethod_7(entry.imethod_1(), false, ref dimensions);
                if (points == null || points.Count == 0) return false;
                if (dimensions == 1)
                {
                    for (int i = 0; i < points.Count; i++)
                    {
                        SeriesValue point = (SeriesValue)points[i];
                        if (point.acdd == (CellKind)5) return false;
                    }
                    return true;
                }
                rowCount = points.Count;
            }
            for (int row = 0; row < rowCount; row++)
            {
                // With more than one dimension, each item must be an ArrayList, or the cast throws
                // InvalidCastException.
                ArrayList columns = (ArrayList)points[row];
                for (int column = 0; column < columns.Count; column++)
                {
                    SeriesValue point = (SeriesValue)columns[column];
                    if (point.acdd == (CellKind)5) return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Acts only when FeatureFlags.atbg(18916) returns true; otherwise result is left as
        /// passed. Every value must be a non-null string. Each value is split on line feeds, and
        /// the parts become rows, one per level, padded with empty strings. Example: "a", line
        /// feed, "b" followed by "c" gives two rows, ["a", "c"] and ["b", ""].
        /// </summary>
        private void SplitLines(ArrayList result, ArrayList values)
        {
            if (FeatureFlags.atbg(18916))
            {
                int levelCount = 0;
                ArrayList splitValues = new ArrayList();
                for (int i = 0; i < values.Count; i++)
                {
                    string value = (string)values[i];
                    string[] parts = value.Split(new char[] { '\n' });
                    if (parts.Length > levelCount) levelCount = parts.Length;
                    splitValues.Add(parts);
                }
                for (int level = 0; level < levelCount; level++)
                {
                    ArrayList row = new ArrayList(values.Count);
                    for (int i = 0; i < splitValues.Count; i++)
                    {
                        string[] parts = (string[])splitValues[i];
                        if (level >= parts.Length) row.Add(""); else row.Add(parts[level]);
                    }
                    result.Add(row);
                }
            }
        }

        /// <summary>
        /// Writes only when FeatureFlags.atbg(18920) returns true. The point count is the number of
        /// values, not the number of levels. Each level from SplitLines becomes its own element, in
        /// which only non-empty texts produce points, each keeping its value index. Example: values
        /// "a\nb" and "c" write a count of 2, a first level with points 0 and 1, and a second level
        /// with point 0 only.
        /// </summary>
        private void WriteMultiLevelCache(XmlTextWriter writer, ControlEntry entry)
        {
            if (FeatureFlags.atbg(18920))
            {
                string kind = FeatureFlags.atbh(437928);
                if (entry.imethod_2() != null && entry.imethod_2().Count > 0)
                {
                    ArrayList values = entry.imethod_2();
                    int count = values.Count;
                    if (count <= 0) return;
                    writer.WriteStartElement(FeatureFlags.atbh(437964) + kind, null);
                    // The count attribute always uses the full number of values, even when some
                    // levels write fewer points.
                    WritePrefixedValueElement(writer, FeatureFlags.atbh(437972), FeatureFlags.atbh(437978), EnumTextMapper.FormatInt(count));
                    ArrayList levels = new ArrayList();
                    SplitLines(levels, values);
                    for (int level = 0; level < levels.Count; level++)
                    {
                        ArrayList row = (ArrayList)levels[level];
                        writer.WriteStartElement(FeatureFlags.atbh(437996), null);
                        for (int index = 0; index < row.Count; index++)
                        {
                            string text = (string)row[index];
                            if (text != null && text.Length > 0)
                            {
                                writer.WriteStartElement(FeatureFlags.atbh(438010), null);
                                writer.WriteAttributeString(FeatureFlags.atbh(438022), EnumTextMapper.FormatInt(index));
                                writer.WriteStartElement(FeatureFlags.atbh(438032), null);
                                writer.WriteString(text);
                                writer.WriteEndElement();
                                writer.WriteEndElement();
                            }
                        }
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                    return;
                }
                // && binds tighter than ||. With no values to write, an empty cache element still
                // appears in two cases: when the value list is non-null and chart.GetLinkedSource() is set, or
                // when imethod_11() is positive and the entry is visible.
                if (entry.imethod_2() != null && chart.GetLinkedSource() != null || entry.imethod_11() > 0 && entry.IsVisible)
                {
                    writer.WriteStartElement(FeatureFlags.atbh(438042) + kind, null);
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Writes only when FeatureFlags.atbg(18924) returns true. The element name is a fixed
        /// prefix plus kind. The count is the full list length, but points are written only for
        /// non-null values with non-empty text, each with its original index. Example: values "1",
        /// "", "3" write a count of 3 and points 0 and 2.
        /// </summary>
        [FlagAttribute(true)]
        private void WriteCache(XmlTextWriter writer, ControlEntry entry, string kind)
        {
            if (FeatureFlags.atbg(18924))
            {
                if (entry.imethod_2() != null && entry.imethod_2().Count > 0)
                {
                    ArrayList values = entry.imethod_2();
                    int count = values.Count;
                    if (count <= 0) return;
                    writer.WriteStartElement(FeatureFlags.atbh(438050) + kind, null);
                    WritePrefixedValueElement(writer, FeatureFlags.atbh(438058), FeatureFlags.atbh(438064), EnumTextMapper.FormatInt(count));
                    for (int index = 0; index < count; index++)
                    {
                        object value = values[index];
                        if (value != null && value.ToString().Length > 0)
                        {
                            writer.WriteStartElement(FeatureFlags.atbh(438082), null);
                            writer.WriteAttributeString(FeatureFlags.atbh(438094), EnumTextMapper.FormatInt(index));
                            writer.WriteStartElement(FeatureFlags.atbh(438104), null);
                            writer.WriteString(value.ToString());
                            writer.WriteEndElement();
                            writer.WriteEndElement();
                        }
                    }
                    writer.WriteEndElement();
                    return;
                }
                // Same empty-cache rule as in WriteMultiLevelCache. With no values, an empty
                // element is written only for a non-null list on a linked chart, or for a visible
                // entry whose imethod_11() is above 0.
                if (entry.imethod_2() != null && chart.GetLinkedSource() != null || entry.imethod_11() > 0 && entry.IsVisible)
                {
                    writer.WriteStartElement(FeatureFlags.atbh(438114) + kind, null);
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Values always go through WriteDataReference with checkNumeric false and no multi-level,
        /// so a referenced value range always uses the numeric cache kind.
        /// </summary>
        private void WriteValueData(XmlTextWriter writer, Cell cell)
        {
            if (cell.GetValues() == null) return;
            writer.WriteStartElement(FeatureFlags.atbh(438122), null);
            WriteDataReference(writer, cell.GetValues(), false, false);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Returns when FeatureFlags.atbg(18928) returns true. Symbol 5 writes one fixed value and
        /// nothing else, not even size or format. Otherwise a non-zero symbol is written, unless
        /// the owner is a point whose series marker has the same symbol. Size follows when
        /// needsRefresh is false, and the border format is written last.
        /// </summary>
        private void WriteMarker(XmlTextWriter writer, global::ui.CellFormat marker, bool fillVisible, object owner)
        {
            if (FeatureFlags.atbg(18928)) return;
            BorderStyle2 symbol = marker.GetStyleKind();
            writer.WriteStartElement(FeatureFlags.atbh(438136), null);
            if (symbol == (BorderStyle2)5)
                WriteValueElement(writer, FeatureFlags.atbh(438156), FeatureFlags.atbh(438172));
            else
            {
                if ((int)symbol != 0)
                {
                    bool writeSymbol = true;
                    ConnectorHost point = owner as ConnectorHost;
                    if (point != null)
                    {
                        Cell parent = point.GetSeries();
                        global::ui.CellFormat parentMarker = parent.PeekMarker();
                        if (parentMarker != null && parentMarker.GetStyleKind() == symbol)
                            writeSymbol = false;
                    }
                    if (writeSymbol)
                    {
                        string symbolText = EnumTextMapper.GetCategoryText(symbol);
                        WriteValueElement(writer, FeatureFlags.atbh(438184), symbolText);
                    }
                }
                if (!marker.needsRefresh)
                    WriteValueElement(writer, FeatureFlags.atbh(438200), EnumTextMapper.FormatInt(marker.GetFontSize()));
                // When the border format has no fill, its fill visibility is set on the model from
                // fillVisible before writing. The written format then reflects IsMarkerFilled() of
                // the series or point.
                if (!marker.GetBorderFormat().HasFill())
                    marker.GetBorderFormat().SetFillVisible(fillVisible);
                WriteShapeFormat(writer, marker.GetBorderFormat());
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// True when the series has its own label rule or any point has one. Points are checked
        /// only when the series has connectors. WriteDataLabels writes nothing when this returns
        /// false.
        /// </summary>
        private bool HasDataLabels(Cell cell)
        {
            ConditionalRule labels = cell.GetRule();
            if (labels != null) return true;
            if (cell.PeekConnectors() != null)
            {
                IndexedEntryList points = cell.GetPoints();
                for (int i = 0; i < points.Count; i++)
                {
                    ConnectorHost point = points.GetAt(i);
                    if (point.GetRule() != null) return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes a manual label position. When method_34() is set, the stored offset is first
        /// recomputed as X minus GetDefaultX() and Y minus GetDefaultY(). Values are divided by 4000, so an offset
        /// of 1000 is written as 0.25 and -2000 as -0.5.
        /// </summary>
        private void WriteLabelLayout(XmlTextWriter writer, ConditionalRule label, int level)
        {
            if (FeatureFlags.atbg(18932))
            {
                // Two nested elements wrap the two offset values, which are always written,
                // whether or not the label has moved.
                writer.WriteStartElement(FeatureFlags.atbh(438212), null);
                writer.WriteStartElement(FeatureFlags.atbh(438232), null);
                if (label.IsMoved())
                {
                    // When IsDefaultPositionKnown() is false, RefreshChart(false, false) runs on the label's GetChart() before the
                    // offsets are taken.
                    if (!label.IsDefaultPositionKnown()) label.GetChart().RefreshChart(false, false);
                    // The recomputed offsets are stored on the label, so later reads of
                    // GetOffsetX() and GetOffsetY() see the same values.
                    label.SetOffsetX(label.X - label.GetDefaultX());
                    label.SetOffsetY(label.Y - label.GetDefaultY());
                }
                WriteValueElement(writer, FeatureFlags.atbh(438264), EnumTextMapper.FormatDouble(label.GetOffsetX() / 4000d));
                WriteValueElement(writer, FeatureFlags.atbh(438270), EnumTextMapper.FormatDouble(label.GetOffsetY() / 4000d));
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes only when FeatureFlags.atbg(18936) returns true and HasDataLabels finds a rule.
        /// Point labels come first, each in its own element keyed by the point's svj value. Next
        /// come either the series-level settings or, when the series has no rule, one fixed
        /// element. Last, an element with the group's Comment4 format is added when PeekGlow() is
        /// non-null.
        /// </summary>
        private void WriteDataLabels(XmlTextWriter writer, Cell cell)
        {
            if (FeatureFlags.atbg(18936))
            {
                if (!HasDataLabels(cell)) return;
                ActionCode kind = cell.GetGroup().Kind;
                ConditionalRule labels = cell.GetRule();
                writer.WriteStartElement(FeatureFlags.atbh(438276), null);
                if (cell.PeekConnectors() != null)
                {
                    IndexedEntryList points = cell.GetPoints();
                    for (int i = 0; i < points.Count; i++)
                    {
                        ConnectorHost point = points.GetAt(i);
                        // A point label is written when the series has no labels of its own, or
                        // when labels.HasSameSettings() returns false for it.
                        if (point.GetRule() != null && labels != null && !labels.HasSameSettings(point.GetRule()) || labels == null && point.GetRule() != null)
                        {
                            ConditionalRule pointLabel = point.GetRule();
                            writer.WriteStartElement(FeatureFlags.atbh(438294), null);
                            WritePrefixedValueElement(writer, FeatureFlags.atbh(438310), FeatureFlags.atbh(438316), EnumTextMapper.FormatInt(point.svj));
                            // A label with IsDeleted() set, or with SetMacro() false, is written as a
                            // single fixed element and nothing else.
                            if (!pointLabel.IsDeleted() && pointLabel.IsVisible())
                            {
                                // A manual layout is written when the label is not auto-positioned
                                // or has been moved.
                                if (!pointLabel.IsAutoPosition() || pointLabel.IsMoved()) WriteLabelLayout(writer, pointLabel, 1);
                                // Explicit text wins. Otherwise text properties are written in
                                // three cases: the format differs from the series labels, the
                                // rotation GetRotation() is non-zero, or IsNumberFormatSet() holds and GetParent()
                                // is a ConnectorHost.
                                if (pointLabel.GetStoredText() != null && pointLabel.GetStoredText().Length > 0)
                                    WriteLabelText(writer, pointLabel);
                                else if (labels == null || !FormatsEqual(labels.GetFontFormat(), pointLabel.GetFontFormat()) || pointLabel.GetRotation() != 0 || pointLabel.IsNumberFormatSet() && pointLabel.GetParent() is ConnectorHost)
                                {
                                    // GetFont() may be null, and a rotated label then falls back
                                    // to Font. An unrotated label without a font reaches
                                    // WriteTextProperties with null, which writes nothing.
                                    CellFormat font = pointLabel.GetFont();
                                    if (font == null && pointLabel.GetRotation() != 0) font = pointLabel.Font;
                                    WriteTextProperties(writer, font, false, pointLabel.GetRotation(), pointLabel);
                                }
                                // The number-format element carries the code from
                                // GetLabelNumberFormat and adds a fixed attribute only when the
                                // format is linked.
                                if (pointLabel.IsNumberFormatSet())
                                {
                                    writer.WriteStartElement(FeatureFlags.atbh(438326), null);
                                    string numberFormat = GetLabelNumberFormat(pointLabel);
                                    writer.WriteAttributeString(FeatureFlags.atbh(438346), numberFormat);
                                    if (pointLabel.IsNumberFormatLinked()) writer.WriteAttributeString(FeatureFlags.atbh(438370), FeatureFlags.atbh(438398));
                                    writer.WriteEndElement();
                                }
                                // WriteShapeFormat returns false when it wrote nothing. A rotated
                                // label then gets an empty placeholder element in place of the
                                // format.
                                if (!WriteShapeFormat(writer, pointLabel.GetShapeFormat()) && pointLabel.GetRotation() != 0)
                                    writer.WriteElementString(FeatureFlags.atbh(438404), null);
                                bool hasPosition = false;
                                // The position is skipped when sny is set, when the position is 9,
                                // or when GetModeSuffix returns null for this position and group
                                // kind. hasPosition records whether a position was written and
                                // reaches WriteLabelFlags as writeFlags.
                                if (!pointLabel.sny && pointLabel.GetPosition() != (DataKind)9)
                                {
                                    string position = EnumTextMapper.GetModeSuffix(pointLabel.GetPosition(), kind);
                                    if (position != null)
                                    {
                                        hasPosition = true;
                                        WritePrefixedValueElement(writer, FeatureFlags.atbh(438420), FeatureFlags.atbh(438426), position);
                                    }
                                }
                                WriteLabelFlags(writer, pointLabel, true, hasPosition);
                            }
                            else
                                writer.WriteElementString(FeatureFlags.atbh(438444), FeatureFlags.atbh(438464));
                            writer.WriteEndElement();
                        }
                    }
                }
                if (labels != null)
                {
                    // The series-level number format is always written, with one of two attribute
                    // values chosen by IsLinkedToSource(). Point labels write it only when
                    // IsNumberFormatSet() holds.
                    writer.WriteStartElement(FeatureFlags.atbh(438470), null);
                    string numberFormat = GetLabelNumberFormat(labels);
                    writer.WriteAttributeString(FeatureFlags.atbh(438490), numberFormat);
                    if (labels.IsLinkedToSource())
                        writer.WriteAttributeString(FeatureFlags.atbh(438514), FeatureFlags.atbh(438542));
                    else
                        writer.WriteAttributeString(FeatureFlags.atbh(438548), FeatureFlags.atbh(438576));
                    writer.WriteEndElement();
                    WriteShapeFormat(writer, labels.GetShapeFormat());
                    // Text properties are written when the label font differs from the chart-area
                    // font or the rotation is non-zero. A rotated label uses Font in place of
                    // GetFont().
                    if (!FormatsEqual(chart.GetChartArea().GetFont(), labels.GetFontFormat()) || labels.GetRotation() != 0)
                    {
                        CellFormat font = labels.GetFont();
                        if (labels.GetRotation() != 0) font = labels.Font;
                        WriteTextProperties(writer, font, false, labels.GetRotation(), labels);
                    }
                    if (!labels.sny)
                    {
                        string position = EnumTextMapper.GetModeSuffix(labels.GetPosition(), kind);
                        if (position != null) WritePrefixedValueElement(writer, FeatureFlags.atbh(438582), FeatureFlags.atbh(438588), position);
                    }
                    // With isPointLabel and writeFlags both false, the plain mode of
                    // WriteLabelFlags writes none of the four show flags. Only the leader-line
                    // value and a separator can still appear.
                    WriteLabelFlags(writer, labels, false, false);
                    // A fixed element follows when the series labels have no number format of
                    // their own.
                    if (!labels.HasNumberFormat()) WritePrefixedValueElement(writer, FeatureFlags.atbh(438606), FeatureFlags.atbh(438612), FeatureFlags.atbh(438628));
                }
                else
                    WritePrefixedValueElement(writer, FeatureFlags.atbh(438634), FeatureFlags.atbh(438640), FeatureFlags.atbh(438656));
                // Whenever PeekGlow() is non-null, the group's Comment4 format is written inside
                // the labels element of each series in the group.
                if (cell.GetGroup().PeekGlow() != null)
                {
                    writer.WriteStartElement(FeatureFlags.atbh(438662), null);
                    WriteShapeFormat(writer, cell.GetGroup().Comment4);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes the flags of a label in one of two modes. When neither snw nor method_34() is
        /// set, only true flags are written, and only if writeFlags is set. Otherwise ShowLegendKey() and all
        /// four flags are written, each with one of two values.
        /// </summary>
        [FlagAttribute(true)]
        private void WriteLabelFlags(XmlTextWriter writer, ConditionalRule label, bool isPointLabel, bool writeFlags)
        {
            if (FeatureFlags.atbg(18940))
            {
                string separator = null;
                // A separator is kept only when one is set and its value is not 0. For point
                // labels it also turns writeFlags on, so a point label whose only setting is a
                // separator still writes its true flags. The separator element itself comes last.
                if (label.HasSeparator() && (int)label.GetSeparator() != 0)
                {
                    separator = EnumTextMapper.GetToolKindText(label.GetSeparator());
                    if (isPointLabel) writeFlags = true;
                }
                if (!label.snw && !label.IsMoved())
                {
                    if (writeFlags)
                    {
                        if (label.ShowValue()) WriteValueElement(writer, FeatureFlags.atbh(438692), FeatureFlags.atbh(438710));
                        if (label.ShowBubbleSize()) WriteValueElement(writer, FeatureFlags.atbh(438716), FeatureFlags.atbh(438748));
                        if (label.ShowCategoryName()) WriteValueElement(writer, FeatureFlags.atbh(438754), FeatureFlags.atbh(438780));
                        if (label.ShowSeriesName()) WriteValueElement(writer, FeatureFlags.atbh(438786), FeatureFlags.atbh(438812));
                    }
                }
                else
                {
                    // ShowLegendKey() appears only in this mode, and here every flag is written
                    // with one of two fixed strings.
                    WriteValueElement(writer, FeatureFlags.atbh(438818), label.ShowLegendKey() ? FeatureFlags.atbh(438854) : FeatureFlags.atbh(438848));
                    string flag = label.ShowValue() ? FeatureFlags.atbh(438866) : FeatureFlags.atbh(438860);
                    WriteValueElement(writer, FeatureFlags.atbh(438872), flag);
                    flag = label.ShowBubbleSize() ? FeatureFlags.atbh(438896) : FeatureFlags.atbh(438890);
                    WriteValueElement(writer, FeatureFlags.atbh(438902), flag);
                    flag = label.ShowCategoryName() ? FeatureFlags.atbh(438940) : FeatureFlags.atbh(438934);
                    WriteValueElement(writer, FeatureFlags.atbh(438946), flag);
                    flag = label.ShowSeriesName() ? FeatureFlags.atbh(438978) : FeatureFlags.atbh(438972);
                    WriteValueElement(writer, FeatureFlags.atbh(438984), flag);
                }
                // Kinds outside 44–49, 35–36 and 37–43 get at most one element here: one fixed
                // value when snw is set, or another when writeFlags is set. The kinds inside those
                // ranges instead get the leader-line value for series labels. They also get a
                // percentage value, written with one of two strings when snw is set, or as a fixed
                // element only when true and writeFlags is set.
                if (!WindowCollection.IsInRange44To49(label.GetChartType()) && !WindowCollection.IsInRange35Or36(label.GetChartType()) && !WindowCollection.IsInRange37To43(label.GetChartType()))
                {
                    if (label.snw)
                        WriteValueElement(writer, FeatureFlags.atbh(439010), FeatureFlags.atbh(439036));
                    else if (writeFlags)
                        WriteValueElement(writer, FeatureFlags.atbh(439042), FeatureFlags.atbh(439068));
                }
                else
                {
                    if (label.IsForSeries())
                    {
                        // The value comes from the owning series. GetParent() must be a Cell
                        // whenever IsForSeries() is true, otherwise the cast throws
                        // InvalidCastException.
                        string value = ((Cell)label.GetParent()).HasLeaderLines() ? FeatureFlags.atbh(439080) : FeatureFlags.atbh(439074);
                        WriteValueElement(writer, FeatureFlags.atbh(439086), value);
                    }
                    if (label.snw)
                    {
                        string value = label.ShowPercentage() ? FeatureFlags.atbh(439126) : FeatureFlags.atbh(439120);
                        WriteValueElement(writer, FeatureFlags.atbh(439132), value);
                    }
                    else if (writeFlags && label.ShowPercentage())
                        WriteValueElement(writer, FeatureFlags.atbh(439158), FeatureFlags.atbh(439184));
                }
                if (separator != null) writer.WriteElementString(FeatureFlags.atbh(439190), separator);
            }
        }

        /// <summary>
        /// Writes only when FeatureFlags.atbg(18944) returns true. Children come in this order: log
        /// base (only for a log scale), orientation (always, one of two fixed strings picked by
        /// IsReversed), then the RawValue and NumericValue limits. Each limit is skipped when its
        /// default or blank flag is set.
        /// </summary>
        private void WriteScaling(XmlTextWriter writer, Axis axis, bool asPercent)
        {
            if (FeatureFlags.atbg(18944))
            {
                string orientation = FeatureFlags.atbh(439216);
                if (axis.IsReversed) orientation = FeatureFlags.atbh(439232);
                writer.WriteStartElement(FeatureFlags.atbh(439248), null);
                if (axis.IsLogScale) WriteValueElement(writer, FeatureFlags.atbh(439270), EnumTextMapper.FormatDouble(axis.LogBase));
                WriteValueElement(writer, FeatureFlags.atbh(439288), orientation);
                if (!axis.IsDefaultValueInternal)
                {
                    string rawText = FormatAxisValue(axis.RawValue, asPercent);
                    WriteValueElement(writer, FeatureFlags.atbh(439314), rawText);
                }
                if (!axis.IsBlankInternal)
                {
                    string numericText = FormatAxisValue(axis.NumericValue, asPercent);
                    WriteValueElement(writer, FeatureFlags.atbh(439324), numericText);
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Doubles are scaled by 0.01 when asPercent is set, so 50 is written as 0.5. DateTime
        /// values become their OLE Automation date number through ToOADate. Anything else uses
        /// ToString, and a null value throws NullReferenceException.
        /// </summary>
        private string FormatAxisValue(object value, bool asPercent)
        {
            if (value is double)
            {
                double number = (double)value;
                if (asPercent) number *= 0.01;
                return EnumTextMapper.FormatDouble(number);
            }
            else if (value is DateTime)
                return EnumTextMapper.FormatDouble(((DateTime)value).ToOADate());
            else
                return value.ToString();
        }

        /// <summary>
        /// Returns when FeatureFlags.atbg(18948) returns true. This is the shared middle of every
        /// axis element, written between the position and the cross-axis id: title, gridlines,
        /// number format, two tick-mark values, tick-label position, axis format and text
        /// properties.
        /// </summary>
        private void WriteAxisCommon(XmlTextWriter writer, Axis axis)
        {
            if (FeatureFlags.atbg(18948)) return;
            if (axis.TitleInternal() != null) WriteTitle(writer, axis.TitleInternal(), false);
            // Major gridlines are always written when the chart's GetChartType() kind is one handled by
            // WriteRadarChart, even without a gridline object.
            if (axis.MajorGridlinesInternal() != null && axis.MajorGridlines.IsVisible() || EnumTextMapper.IsBaseDma(chart.GetChartType()))
            {
                writer.WriteStartElement(FeatureFlags.atbh(439334), null);
                // Major gridlines use SecondaryArea's format and minor gridlines use
                // TertiaryArea's. The axis line itself uses PrimaryArea further down.
                WriteShapeFormat(writer, axis.SecondaryArea);
                writer.WriteEndElement();
            }
            if (axis.MinorGridlinesInternal() != null && axis.MinorGridlines.IsVisible())
            {
                writer.WriteStartElement(FeatureFlags.atbh(439370), null);
                WriteShapeFormat(writer, axis.TertiaryArea);
                writer.WriteEndElement();
            }
            string formatCode;
            // Text axes write a fixed value and a number-format element. Both branches compute the
            // same code and differ only in the second attribute's value, chosen by
            // IsNumberFormatLinked. Other axes write a second fixed value and no number format.
            if (axis.IsTextAxis)
            {
                WriteValueElement(writer, FeatureFlags.atbh(439406), FeatureFlags.atbh(439422));
                writer.WriteStartElement(FeatureFlags.atbh(439428), null);
                if (!axis.TickLabels.IsNumberFormatLinked)
                {
                    formatCode = GetNumberFormatCode(axis.TickLabels);
                    writer.WriteAttributeString(FeatureFlags.atbh(439448), formatCode);
                    writer.WriteAttributeString(FeatureFlags.atbh(439472), FeatureFlags.atbh(439500));
                }
                else
                {
                    formatCode = GetNumberFormatCode(axis.TickLabels);
                    writer.WriteAttributeString(FeatureFlags.atbh(439506), formatCode);
                    writer.WriteAttributeString(FeatureFlags.atbh(439530), FeatureFlags.atbh(439558));
                }
                writer.WriteEndElement();
            }
            else
                WriteValueElement(writer, FeatureFlags.atbh(439564), FeatureFlags.atbh(439580));
            // Both tick-mark values come from FormatPosition, the first from Minimum and the
            // second from Maximum.
            string tickMark = EnumTextMapper.FormatPosition(axis.Minimum);
            WriteValueElement(writer, FeatureFlags.atbh(439586), tickMark);
            tickMark = EnumTextMapper.FormatPosition(axis.Maximum);
            WriteValueElement(writer, FeatureFlags.atbh(439616), tickMark);
            string labelPosition = EnumTextMapper.FormatUnitKind(axis.Reference);
            // For charts whose GetChartType() passes IsBaseDma, an axis of type 0 takes a fixed
            // label position when the first entry of chart.rel is not Enabled. An empty rel keeps
            // the value from FormatUnitKind.
            if (EnumTextMapper.IsBaseDma(chart.GetChartType()) && (int)axis.AxisType == 0 && chart.rel.Count > 0 && !chart.rel.GetAt(0).Enabled)
                labelPosition = FeatureFlags.atbh(439646);
            WriteValueElement(writer, FeatureFlags.atbh(439658), labelPosition);
            WriteShapeFormat(writer, axis.PrimaryArea);
            // Tick-label text properties are written only when they differ from the chart-area
            // font or are rotated. IsRotationAuto is passed as skipRotation, so an automatic
            // rotation writes no rotation attribute.
            if (!FormatsEqual(chart.GetChartArea().GetFont(), axis.TickLabels.TextFormatterInternal()) || axis.TickLabels.RotationAngle != 0)
            {
                CellFormat font = axis.TickLabels.TextFormatterInternal();
                if (font == null && axis.TickLabels.RotationAngle != 0) font = axis.TickLabels.TextFormatter;
                WriteTextProperties(writer, font, axis.TickLabels.IsRotationAuto, axis.TickLabels.RotationAngle, null);
            }
        }

        /// <summary>
        /// Writes only when FeatureFlags.atbg(18952) returns true. The series axis always uses a
        /// fixed position and always crosses chart.GetValueAxis(). Both spacing values are always
        /// written.
        /// </summary>
        private void WriteSeriesAxis(XmlTextWriter writer)
        {
            if (FeatureFlags.atbg(18952))
            {
                Axis axis = chart.GetSeriesAxis();
                writer.WriteStartElement(FeatureFlags.atbh(439682), null);
                WriteValueElement(writer, FeatureFlags.atbh(439700), EnumTextMapper.FormatInt(axis.GetHashCode()));
                WriteScaling(writer, axis, false);
                string position = FeatureFlags.atbh(439712);
                WriteValueElement(writer, FeatureFlags.atbh(439718), position);
                WriteAxisCommon(writer, axis);
                Axis crossAxis = chart.GetValueAxis();
                WriteValueElement(writer, FeatureFlags.atbh(439732), EnumTextMapper.FormatInt(crossAxis.GetHashCode()));
                // CrossType 2 writes the cross axis's CrossValue as a number. Any other CrossType
                // writes its text from FormatToggle.
                if (crossAxis.CrossType != (AxisValueMode)2)
                {
                    string crosses = EnumTextMapper.FormatToggle(crossAxis.CrossType);
                    WriteValueElement(writer, FeatureFlags.atbh(439750), crosses);
                }
                else
                {
                    double crossesAt = crossAxis.CrossValue;
                    WriteValueElement(writer, FeatureFlags.atbh(439768), EnumTextMapper.FormatDouble(crossesAt));
                }
                WriteValueElement(writer, FeatureFlags.atbh(439790), EnumTextMapper.FormatInt(axis.TickLabelSpacing));
                WriteValueElement(writer, FeatureFlags.atbh(439816), EnumTextMapper.FormatInt(axis.TickMarkSpacing));
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Returns when FeatureFlags.atbg(18956) returns true. DisplayUnit 2 picks a different
        /// element name and the date-unit block below; any other DisplayUnit writes the label
        /// offset and spacing values. Element order: id, scaling, position, common parts,
        /// cross-axis id, crossing, optional auto value, unit or spacing values, and the date
        /// value.
        /// </summary>
        private void WriteCategoryAxis(XmlTextWriter writer, Axis axis, Axis crossAxis, bool asPercent, bool isSecondary)
        {
            if (FeatureFlags.atbg(18956)) return;
            if (axis.DisplayUnit == (AxisDisplayUnit)2)
                writer.WriteStartElement(FeatureFlags.atbh(439844), null);
            else
                writer.WriteStartElement(FeatureFlags.atbh(439864), null);
            // Axis ids are GetHashCode values, the same numbers WriteAxisIds and the partner axis
            // write as cross-axis id.
            WriteValueElement(writer, FeatureFlags.atbh(439882), EnumTextMapper.FormatInt(axis.GetHashCode()));
            WriteScaling(writer, axis, false);
            string position = GetAxisPosition(axis, crossAxis, false, isSecondary);
            WriteValueElement(writer, FeatureFlags.atbh(439894), position);
            WriteAxisCommon(writer, axis);
            WriteValueElement(writer, FeatureFlags.atbh(439908), EnumTextMapper.FormatInt(crossAxis.GetHashCode()));
            if (crossAxis.CrossType != (AxisValueMode)2)
            {
                string crosses = EnumTextMapper.FormatToggle(crossAxis.CrossType);
                WriteValueElement(writer, FeatureFlags.atbh(439926), crosses);
            }
            else
            {
                double crossesAt = crossAxis.CrossValue;
                // The crossing value is scaled by 0.01 when asPercent is set, so 50 becomes 0.5.
                // Category axes always pass false for their scaling.
                if (asPercent) crossesAt *= 0.01;
                WriteValueElement(writer, FeatureFlags.atbh(439944), EnumTextMapper.FormatDouble(crossesAt));
            }
            // With showTitle set, one of two fixed elements is written; DisplayUnit 0 picks the
            // first.
            if (axis.showTitle)
            {
                if ((int)axis.DisplayUnit == 0)
                    WriteValueElement(writer, FeatureFlags.atbh(439966), FeatureFlags.atbh(439978));
                else
                    WriteValueElement(writer, FeatureFlags.atbh(439984), FeatureFlags.atbh(439996));
            }
            if (axis.DisplayUnit == (AxisDisplayUnit)2)
            {
                // The base unit and the major and minor units are each written only when their
                // auto setting is off. The major and minor parts each add a unit-text element from
                // GetSortOrderText.
                if (!axis.IsMaximumAuto)
                {
                    string baseUnit = EnumTextMapper.GetSortOrderText(axis.MaximumSetting);
                    WriteValueElement(writer, FeatureFlags.atbh(440002), baseUnit);
                }
                if (!axis.IsMajorAutoInternal)
                {
                    WriteValueElement(writer, FeatureFlags.atbh(440030), EnumTextMapper.FormatDouble(axis.MajorUnit));
                    string majorTimeUnit = EnumTextMapper.GetSortOrderText(axis.MajorUnitSetting);
                    WriteValueElement(writer, FeatureFlags.atbh(440052), majorTimeUnit);
                }
                if (!axis.IsMinorAutoInternal)
                {
                    WriteValueElement(writer, FeatureFlags.atbh(440082), EnumTextMapper.FormatDouble(axis.MinorUnit));
                    string minorTimeUnit = EnumTextMapper.GetSortOrderText(axis.MinorUnitSetting);
                    WriteValueElement(writer, FeatureFlags.atbh(440104), minorTimeUnit);
                }
            }
            else
            {
                WriteValueElement(writer, FeatureFlags.atbh(440134), EnumTextMapper.FormatInt(axis.TickLabels.LabelOffset));
                // The label offset is always written. Label spacing is written only when it is not
                // automatic, and tick-mark spacing only when it is not 1.
                if (!axis.IsTickLabelSpacingAuto) WriteValueElement(writer, FeatureFlags.atbh(440156), EnumTextMapper.FormatInt(axis.TickLabelSpacing));
                if (axis.TickMarkSpacing != 1) WriteValueElement(writer, FeatureFlags.atbh(440182), EnumTextMapper.FormatInt(axis.TickMarkSpacing));
            }
            // Always written last, with one of two fixed strings picked by IsDateAxis.
            WriteValueElement(writer, FeatureFlags.atbh(440210), axis.IsDateAxis ? FeatureFlags.atbh(440246) : FeatureFlags.atbh(440240));
            writer.WriteEndElement();
        }

        /// <summary>
        /// With FeatureFlags.atbg(18960) true, a fixed position is returned. Otherwise category
        /// axes choose by isSecondary and the cross axis's IsReversed. Value axes choose first by
        /// AxisType 0, then by isSecondary, each again by IsReversed. The secondary, not-reversed
        /// value-axis case returns the same string as the first case.
        /// </summary>
        private string GetAxisPosition(Axis axis, Axis crossAxis, bool isValueAxis, bool isSecondary)
        {
            string position;
            if (FeatureFlags.atbg(18960))
                position = FeatureFlags.atbh(440264);
            else if (!isValueAxis)
            {
                if (isSecondary)
                    position = crossAxis.IsReversed ? FeatureFlags.atbh(440294) : FeatureFlags.atbh(440288);
                else
                    position = crossAxis.IsReversed ? FeatureFlags.atbh(440306) : FeatureFlags.atbh(440300);
            }
            else if ((int)axis.AxisType == 0)
                position = crossAxis.IsReversed ? FeatureFlags.atbh(440258) : FeatureFlags.atbh(440252);
            else if (!isSecondary)
                position = crossAxis.IsReversed ? FeatureFlags.atbh(440282) : FeatureFlags.atbh(440276);
            else
                position = crossAxis.IsReversed ? FeatureFlags.atbh(440270) : FeatureFlags.atbh(440264);
            return position;
        }

        /// <summary>
        /// Writes only when FeatureFlags.atbg(18964) returns true. asPercent scales the scaling
        /// limits and the major and minor units by 0.01, so 20 becomes 0.2, but it does not scale
        /// the crossing value. crossBetween keeps its default fixed string unless paired is false
        /// and the cross axis is IsBetweenTicks.
        /// </summary>
        private void WriteValueAxis(XmlTextWriter writer, Axis axis, Axis crossAxis, bool asPercent, bool isSecondary, bool paired)
        {
            if (FeatureFlags.atbg(18964))
            {
                writer.WriteStartElement(FeatureFlags.atbh(440312), null);
                WriteValueElement(writer, FeatureFlags.atbh(440330), EnumTextMapper.FormatInt(axis.GetHashCode()));
                WriteScaling(writer, axis, asPercent);
                string position = GetAxisPosition(axis, crossAxis, true, isSecondary);
                WriteValueElement(writer, FeatureFlags.atbh(440342), position);
                WriteAxisCommon(writer, axis);
                WriteValueElement(writer, FeatureFlags.atbh(440356), EnumTextMapper.FormatInt(crossAxis.GetHashCode()));
                if (crossAxis.CrossType != (AxisValueMode)2)
                {
                    string crosses = EnumTextMapper.FormatToggle(crossAxis.CrossType);
                    WriteValueElement(writer, FeatureFlags.atbh(440374), crosses);
                }
                else
                    WriteValueElement(writer, FeatureFlags.atbh(440392), EnumTextMapper.FormatDouble(crossAxis.CrossValue));
                string crossBetween = FeatureFlags.atbh(440414);
                if (!paired && crossAxis.IsBetweenTicks) crossBetween = FeatureFlags.atbh(440430);
                WriteValueElement(writer, FeatureFlags.atbh(440448), crossBetween);
                // WriteDisplayUnits always writes its element, even an empty one, between
                // crossBetween and the units.
                WriteDisplayUnits(writer, axis);
                if (!axis.IsMajorAutoInternal)
                {
                    double majorUnit = axis.MajorUnit;
                    if (asPercent) majorUnit *= 0.01;
                    WriteValueElement(writer, FeatureFlags.atbh(440476), EnumTextMapper.FormatDouble(majorUnit));
                }
                if (!axis.IsMinorAutoInternal)
                {
                    double minorUnit = axis.MinorUnit;
                    if (asPercent) minorUnit *= 0.01;
                    WriteValueElement(writer, FeatureFlags.atbh(440498), EnumTextMapper.FormatDouble(minorUnit));
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// A TickLabelPosition of 0 writes no child. The label child needs an axis line that exists
        /// and is visible. Otherwise the element stays empty.
        /// </summary>
        private void WriteDisplayUnits(XmlTextWriter writer, Axis axis)
        {
            writer.WriteStartElement(FeatureFlags.atbh(440520), null);
            if ((int)axis.TickLabelPosition != 0)
                WriteValueElement(writer, FeatureFlags.atbh(440546), EnumTextMapper.FormatRecordKind(axis.TickLabelPosition));
            if (axis.AxisLineInternal() != null && axis.IsAxisLineVisible)
                WriteDisplayUnitsLabel(writer, axis.AxisLine);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes only when FeatureFlags.atbg(18968) returns true. Children come in this order:
        /// layout, optional text, format, and text properties, which are written only when the
        /// label font differs from the chart-area font.
        /// </summary>
        private void WriteDisplayUnitsLabel(XmlTextWriter writer, ReportLabel label)
        {
            if (FeatureFlags.atbg(18968))
            {
                writer.WriteStartElement(FeatureFlags.atbh(440572), null);
                // skipSize comes from IsAutoSize(), so a label with IsAutoSize() set never writes a width or
                // height.
                bool skipSize = label.IsAutoSize();
                bool useDefaultLayout = label.IsAutoPosition() && label.IsAutoSize();
                WriteLayout(writer, label, FeatureFlags.atbh(440604), skipSize, useDefaultLayout, label.IsInnerMode());
                if (label.GetDisplayText() != null) WriteDisplayUnitsText(writer, label);
                WriteShapeFormat(writer, label.GetShapeFormat());
                if (!FormatsEqual(chart.GetChartArea().GetFont(), label.GetFont()))
                    WriteTextProperties(writer, label.Font, false, label.GetRotation(), null);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Returns when FeatureFlags.atbg(18972) returns true. A data string takes precedence and
        /// is written as a reference with GetTextValue() as its single cached point. Otherwise rich
        /// text is built through FormulaBlock.FromDisplayUnitLabel.
        /// </summary>
        [FlagAttribute(true)]
        private void WriteDisplayUnitsText(XmlTextWriter writer, ReportLabel label)
        {
            if (FeatureFlags.atbg(18972)) return;
            if (label.GetDisplayText() != null || label.GetDataString() != null)
            {
                writer.WriteStartElement(FeatureFlags.atbh(440616), null);
                if (label.GetDataString() != null)
                {
                    string cachedText = label.GetTextValue();
                    WriteStringReferenceWithCache(writer, label.GetDataString(), cachedText == null ? null : new string[] { cachedText });
                }
                else
                {
                    writer.WriteStartElement(FeatureFlags.atbh(440628), null);
                    WriteBodyProperties(writer, label.GetAnchor(), false, label.GetRotation());
                    writer.WriteElementString(FeatureFlags.atbh(440644), null);
                    blz.FormulaBlock block = blz.FormulaBlock.FromDisplayUnitLabel(label, workbook);
                    WriteFormulaPart(writer, block);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Returns when FeatureFlags.atbg(18976) returns true. Children come in this order:
        /// position from GetScaleMode, entries, layout, the optional value, format and text
        /// properties.
        /// </summary>
        private void WriteLegend(XmlTextWriter writer)
        {
            if (FeatureFlags.atbg(18976)) return;
            // No legend element at all when HasLegend() is false.
            if (!chart.HasLegend()) return;
            ScalableForm legend = chart.GetLegend();
            writer.WriteStartElement(FeatureFlags.atbh(440668), null);
            string position = EnumTextMapper.FormatCategory(legend.GetScaleMode());
            WriteValueElement(writer, FeatureFlags.atbh(440688), position);
            WriteLegendEntries(writer, legend);
            bool skipSize = legend.IsAutoSize();
            bool useDefaultLayout = legend.IsAutoPosition() && legend.IsAutoSize();
            WriteLayout(writer, legend, FeatureFlags.atbh(440710), skipSize, useDefaultLayout, legend.IsInnerMode());
            // Written only when refreshRequested is set, and then with one of two fixed strings
            // depending on GetRefreshPending().
            if (legend.refreshRequested)
            {
                if (!legend.GetRefreshPending())
                    WriteValueElement(writer, FeatureFlags.atbh(440722), FeatureFlags.atbh(440740));
                else
                    WriteValueElement(writer, FeatureFlags.atbh(440746), FeatureFlags.atbh(440764));
            }
            WriteShapeFormat(writer, legend.GetShapeFormat());
            // Legend text properties are written only when the legend font differs from the
            // chart-area font. The rotation is always 0.
            if (!FormatsEqual(chart.GetChartArea().GetFont(), legend.GetFont())) WriteTextProperties(writer, legend.Font, false, 0, null);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes only when FeatureFlags.atbg(18980) returns true and the chart has a data table.
        /// The four flags are written only when true, and the table format needs
        /// PeekTableSettings(). The comparison uses ResolveTextStyle(), while GetTextStyle() is
        /// what gets written.
        /// </summary>
        private void WriteDataTable(XmlTextWriter writer)
        {
            if (FeatureFlags.atbg(18980))
            {
                ChartDataTable table = chart.GetDataTable();
                if (table == null) return;
                writer.WriteStartElement(FeatureFlags.atbh(440770), null);
                if (table.GetShowBorder()) WriteValueElement(writer, FeatureFlags.atbh(440790), FeatureFlags.atbh(440822));
                if (table.GetShowFill()) WriteValueElement(writer, FeatureFlags.atbh(440828), FeatureFlags.atbh(440860));
                if (table.GetShowShadow()) WriteValueElement(writer, FeatureFlags.atbh(440866), FeatureFlags.atbh(440892));
                if (table.GetShowOutline()) WriteValueElement(writer, FeatureFlags.atbh(440898), FeatureFlags.atbh(440918));
                if (table.PeekTableSettings() != null) WriteShapeFormat(writer, table.GetTableFormat());
                if (!FormatsEqual(chart.GetChartArea().GetFont(), table.ResolveTextStyle())) WriteTextProperties(writer, table.GetTextStyle(), false, 0, null);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Visible() false selects the primary pair (GetCategoryAxis, GetValueAxis), and true selects the secondary pair
        /// (GetSecondaryCategoryAxis, GetSecondaryValueAxis). Kinds that pass IsLeafKind also get the GetSeriesAxis() axis id. These ids must match
        /// those written by the axis writers.
        /// </summary>
        private void WriteAxisIds(XmlTextWriter writer, ShapeModel shape)
        {
            if (FeatureFlags.atbg(18984)) return;
            string firstAxisId, secondAxisId;
            // These ids are the axes' GetHashCode values, the same numbers the axis writers emit.
            // They match as long as the axis objects are the same ones within one write.
            if (!shape.Visible)
            {
                firstAxisId = EnumTextMapper.FormatInt(chart.GetCategoryAxis().GetHashCode());
                secondAxisId = EnumTextMapper.FormatInt(chart.GetValueAxis().GetHashCode());
            }
            else
            {
                firstAxisId = EnumTextMapper.FormatInt(chart.GetSecondaryCategoryAxis().GetHashCode());
                secondAxisId = EnumTextMapper.FormatInt(chart.GetSecondaryValueAxis().GetHashCode());
            }
            WriteValueElement(writer, FeatureFlags.atbh(440924), firstAxisId);
            WriteValueElement(writer, FeatureFlags.atbh(440936), secondAxisId);
            if (WindowCollection.IsLeafKind(shape.Kind))
            {
                string seriesAxisId = EnumTextMapper.FormatInt(chart.GetSeriesAxis().GetHashCode());
                WriteValueElement(writer, FeatureFlags.atbh(440948), seriesAxisId);
            }
        }

        /// <summary>
        /// Returns when FeatureFlags.atbg(18988) returns true. Children come in this order: linked
        /// value, direction, source-range type, then data or offset, the optional fixed element for
        /// GetInverted() false, and the format.
        /// </summary>
        private void WriteErrorBars(XmlTextWriter writer, ChartDataSource errorBars)
        {
            if (FeatureFlags.atbg(18988)) return;
            writer.WriteStartElement(FeatureFlags.atbh(440960), null);
            string value = errorBars.IsLinked() ? FeatureFlags.atbh(440988) : FeatureFlags.atbh(440982);
            WritePrefixedValueElement(writer, FeatureFlags.atbh(440994), FeatureFlags.atbh(441000), value);
            value = EnumTextMapper.GetDirectionText(errorBars.GetAxis());
            WritePrefixedValueElement(writer, FeatureFlags.atbh(441016), FeatureFlags.atbh(441022), value);
            value = EnumTextMapper.GetTokenKindText(errorBars.GetSourceRange());
            WritePrefixedValueElement(writer, FeatureFlags.atbh(441046), FeatureFlags.atbh(441052), value);
            // Source range 0 writes the value and label ranges when present, with checkNumeric
            // false. Range 4 writes neither ranges nor offset. Any other range writes GetOffset()
            // as a number.
            if ((int)errorBars.GetSourceRange() == 0)
            {
                if (errorBars.GetValueRange() != null)
                {
                    writer.WriteStartElement(FeatureFlags.atbh(441076), null);
                    WriteDataReference(writer, errorBars.GetValueRange(), false, false);
                    writer.WriteEndElement();
                }
                if (errorBars.GetLabelRange() != null)
                {
                    writer.WriteStartElement(FeatureFlags.atbh(441092), null);
                    WriteDataReference(writer, errorBars.GetLabelRange(), false, false);
                    writer.WriteEndElement();
                }
            }
            else if (errorBars.GetSourceRange() != (LineCapKind)4)
                WritePrefixedValueElement(writer, FeatureFlags.atbh(441110), FeatureFlags.atbh(441116), EnumTextMapper.FormatDouble(errorBars.GetOffset()));
            if (!errorBars.GetInverted())
                WritePrefixedValueElement(writer, FeatureFlags.atbh(441126), FeatureFlags.atbh(441132), FeatureFlags.atbh(441152));
            WriteShapeFormat(writer, errorBars.GetFormatting());
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes only when FeatureFlags.atbg(18992) returns true. Each entry gets one element
        /// holding an optional name (left out when the default name is used), the format, the type
        /// text, type-specific values and an optional label.
        /// </summary>
        private void WriteTrendlines(XmlTextWriter writer, SeriesCollection trendlines)
        {
            if (FeatureFlags.atbg(18992))
            {
                for (int i = 0; i < trendlines.Count; i++)
                {
                    ChartSeries trendline = trendlines.GetSeries(i);
                    writer.WriteStartElement(FeatureFlags.atbh(441158), null);
                    if (!trendline.GetUseDefaultName())
                        writer.WriteElementString(FeatureFlags.atbh(441184), trendline.GetName());
                    WriteShapeFormat(writer, trendline.GetFormatting());
                    string type = EnumTextMapper.GetStatusKindText(trendline.GetChartType());
                    WritePrefixedValueElement(writer, FeatureFlags.atbh(441200), FeatureFlags.atbh(441206), type);
                    // Type 4 adds GetThickness() and type 3 adds GetStackOrder(). Type 3 also
                    // skips the whole block of numeric values and flags below.
                    if (trendline.GetChartType() == (SmoothingKind)4)
                        WritePrefixedValueElement(writer, FeatureFlags.atbh(441236), FeatureFlags.atbh(441242), EnumTextMapper.FormatInt(trendline.GetThickness()));
                    if (trendline.GetChartType() == (SmoothingKind)3)
                        WritePrefixedValueElement(writer, FeatureFlags.atbh(441256), FeatureFlags.atbh(441262), EnumTextMapper.FormatInt(trendline.GetStackOrder()));
                    if (trendline.GetChartType() != (SmoothingKind)3)
                    {
                        // Zero values are left out: a gap width or spacing of 0 writes nothing.
                        // The bubble scale is also left out for types 2 and 5.
                        if (trendline.GetGapWidth() != 0d)
                            WritePrefixedValueElement(writer, FeatureFlags.atbh(441278), FeatureFlags.atbh(441284), EnumTextMapper.FormatDouble(trendline.GetGapWidth()));
                        if (trendline.GetSpacing() != 0d)
                            WritePrefixedValueElement(writer, FeatureFlags.atbh(441302), FeatureFlags.atbh(441308), EnumTextMapper.FormatDouble(trendline.GetSpacing()));
                        if (trendline.GetChartType() != (SmoothingKind)2 && trendline.GetChartType() != (SmoothingKind)5 && trendline.GetBubbleScale() != 0d)
                            WritePrefixedValueElement(writer, FeatureFlags.atbh(441328), FeatureFlags.atbh(441334), EnumTextMapper.FormatDouble(trendline.GetBubbleScale()));
                        if (trendline.GetHasDataLabels())
                            WritePrefixedValueElement(writer, FeatureFlags.atbh(441356), FeatureFlags.atbh(441362), FeatureFlags.atbh(441378));
                        if (trendline.GetHasErrorBars())
                            WritePrefixedValueElement(writer, FeatureFlags.atbh(441384), FeatureFlags.atbh(441390), FeatureFlags.atbh(441410));
                    }
                    ConditionalRule label = trendline.PeekDataLabels();
                    if (label != null)
                    {
                        writer.WriteStartElement(FeatureFlags.atbh(441416), null);
                        // Trendline labels follow the point-label rules in WriteDataLabels, with
                        // two differences. Text properties are written whenever a font format
                        // exists or the label is rotated, and no flags or position are written.
                        if (!label.IsAutoPosition() || label.IsMoved()) WriteLabelLayout(writer, label, 2);
                        if (label.GetStoredText() != null && label.GetStoredText().Length > 0)
                            WriteLabelText(writer, label);
                        else if (label.GetFontFormat() != null || label.GetRotation() != 0)
                        {
                            CellFormat font = label.GetFont();
                            if (font == null && label.GetRotation() != 0) font = label.Font;
                            WriteTextProperties(writer, font, false, label.GetRotation(), label);
                        }
                        if (label.IsNumberFormatSet())
                        {
                            writer.WriteStartElement(FeatureFlags.atbh(441448), null);
                            string numberFormat = GetLabelNumberFormat(label);
                            writer.WriteAttributeString(FeatureFlags.atbh(441468), numberFormat);
                            if (label.IsNumberFormatLinked()) writer.WriteAttributeString(FeatureFlags.atbh(441492), FeatureFlags.atbh(441520));
                            writer.WriteEndElement();
                        }
                        if (!WriteShapeFormat(writer, label.GetShapeFormat()) && label.GetRotation() != 0)
                            writer.WriteElementString(FeatureFlags.atbh(441526), null);
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Returns when FeatureFlags.atbg(18996) returns true or the legend has no entries. An
        /// entry is written when it is enabled or its font differs from the legend font. Enabled
        /// takes precedence, writing a fixed value and no text properties.
        /// </summary>
        private void WriteLegendEntries(XmlTextWriter writer, ScalableForm legend)
        {
            if (FeatureFlags.atbg(18996)) return;
            if (legend.PeekChildCollection() == null) return;
            int count = legend.GetChildCollection().Count;
            if (count == 0) return;
            for (int i = 0; i < count; i++)
            {
                LegendEntry entry = legend.GetChildCollection().GetAt(i);
                chart.GetSeriesCollection().Get(i);
                bool sameFormat = FormatsEqual(legend.GetFont(), entry.ResolveTextStyle());
                if (entry.GetEnabled() || !sameFormat)
                {
                    writer.WriteStartElement(FeatureFlags.atbh(441542), null);
                    int index = entry.GetItemIndex();
                    if (seriesIndexMap != null)
                    {
                        // The item index is replaced by its mapped value when seriesIndexMap has
                        // one. Hashtable's indexer returns null for a missing key, which keeps the
                        // index. Example: the map {2:0} turns item index 2 into 0, while item
                        // index 5 is written as 5.
                        object mapped = seriesIndexMap[index];
                        if (mapped != null) index = (int)mapped;
                    }
                    WriteValueElement(writer, FeatureFlags.atbh(441572), EnumTextMapper.FormatInt(index));
                    if (entry.GetEnabled())
                        WriteValueElement(writer, FeatureFlags.atbh(441582), FeatureFlags.atbh(441598));
                    else if (!sameFormat)
                        WriteTextProperties(writer, entry.ResolveTextStyle(), false, 0, null);
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Writes only when FeatureFlags.atbg(19000) returns true and the name is non-empty. A name
        /// starting with '=' becomes a reference to the text after it, plus a one-point cache built
        /// from sdl when sdl is set. Any other name is written as literal text through EncodeName.
        /// Example: "=Name1" writes the reference text "Name1".
        /// </summary>
        private void WriteSeriesText(XmlTextWriter writer, Cell cell)
        {
            if (FeatureFlags.atbg(19000) && cell.GetName() != null && cell.GetName().Length != 0)
            {
                writer.WriteStartElement(FeatureFlags.atbh(441604), null);
                if (cell.GetName()[0] != '=')
                {
                    writer.WriteStartElement(FeatureFlags.atbh(441616), null);
                    writer.WriteString(EnumTextMapper.EncodeName(cell.GetName()));
                    writer.WriteEndElement();
                }
                else
                {
                    writer.WriteStartElement(FeatureFlags.atbh(441626), null);
                    writer.WriteStartElement(FeatureFlags.atbh(441646), null);
                    writer.WriteString(cell.GetName().Substring(1));
                    writer.WriteEndElement();
                    if (cell.sdl != null)
                    {
                        writer.WriteStartElement(FeatureFlags.atbh(441656), null);
                        writer.WriteStartElement(FeatureFlags.atbh(441680), null);
                        writer.WriteAttributeString(FeatureFlags.atbh(441702), FeatureFlags.atbh(441712));
                        writer.WriteEndElement();
                        writer.WriteStartElement(FeatureFlags.atbh(441718), null);
                        writer.WriteAttributeString(FeatureFlags.atbh(441730), FeatureFlags.atbh(441740));
                        writer.WriteStartElement(FeatureFlags.atbh(441746), null);
                        writer.WriteString(cell.sdl);
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes the reference only, with no cache, after TrimLeadingEquals removes a leading '='.
        /// </summary>
        private void WriteStringReference(XmlTextWriter writer, string reference)
        {
            reference = EnumTextMapper.TrimLeadingEquals(reference);
            writer.WriteStartElement(FeatureFlags.atbh(441756), null);
            writer.WriteStartElement(FeatureFlags.atbh(441776), null);
            writer.WriteString(reference);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Returns when FeatureFlags.atbg(19004) returns true. The cache is written only for a
        /// non-empty array. It holds a count element with the array length and then one point per
        /// value with its index.
        /// </summary>
        [FlagAttribute(true)]
        private void WriteStringReferenceWithCache(XmlTextWriter writer, string reference, string[] cachedValues)
        {
            if (FeatureFlags.atbg(19004)) return;
            reference = EnumTextMapper.TrimLeadingEquals(reference);
            writer.WriteStartElement(FeatureFlags.atbh(441786), null);
            writer.WriteStartElement(FeatureFlags.atbh(441806), null);
            writer.WriteString(reference);
            writer.WriteEndElement();
            if (cachedValues != null && cachedValues.Length != 0)
            {
                writer.WriteStartElement(FeatureFlags.atbh(441816), null);
                writer.WriteStartElement(FeatureFlags.atbh(441840), null);
                writer.WriteAttributeString(FeatureFlags.atbh(441862), EnumTextMapper.FormatInt(cachedValues.Length));
                writer.WriteEndElement();
                for (int i = 0; i < cachedValues.Length; i++)
                {
                    writer.WriteStartElement(FeatureFlags.atbh(441872), null);
                    writer.WriteAttributeString(FeatureFlags.atbh(441884), EnumTextMapper.FormatInt(i));
                    writer.WriteElementString(FeatureFlags.atbh(441894), cachedValues[i]);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Rotation 255 writes one fixed attribute. Any other rotation is multiplied by -60000, so
        /// 45 gives -2700000, -90 gives 5400000 and 0 gives 0. skipRotation drops the attribute
        /// entirely, and a vertical value of 9 writes no anchor attribute.
        /// </summary>
        [FlagAttribute(true)]
        private void WriteBodyProperties(XmlTextWriter writer, LineStyle vertical, bool skipRotation, int rotation)
        {
            writer.WriteStartElement(FeatureFlags.atbh(441904), null);
            if (!skipRotation)
            {
                if (rotation == 255)
                    writer.WriteAttributeString(FeatureFlags.atbh(441924), FeatureFlags.atbh(441936));
                else
                    writer.WriteAttributeString(FeatureFlags.atbh(441962), EnumTextMapper.FormatInt(rotation * -60000));
            }
            if (vertical != (LineStyle)9)
            {
                string verticalText = EnumTextMapper.GetOperandKindText(vertical);
                writer.WriteAttributeString(FeatureFlags.atbh(441972), verticalText);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Alignment 7 writes no alignment attribute, and direction 2 adds a fixed attribute. An
        /// empty child element always ends the properties.
        /// </summary>
        [FlagAttribute(true)]
        private static void WriteParagraphProperties(XmlTextWriter writer, LineStyle alignment, AlignmentKind direction)
        {
            writer.WriteStartElement(FeatureFlags.atbh(441988), null);
            if (alignment != (LineStyle)7)
            {
                string alignmentCode = EnumTextMapper.GetOperandKindCode(alignment);
                writer.WriteAttributeString(FeatureFlags.atbh(442002), alignmentCode);
            }
            if (direction == (AlignmentKind)2)
                writer.WriteAttributeString(FeatureFlags.atbh(442014), FeatureFlags.atbh(442024));
            writer.WriteElementString(FeatureFlags.atbh(442030), null);
            writer.WriteEndElement();
        }

        [FlagAttribute(true)]
        private void WriteTitleText(XmlTextWriter writer, AxisTitle title)
        {
            if (FeatureFlags.atbg(19008))
            {
                string reference = title.GetLinkedSource();
                // Nothing is written when the title has neither a linked source nor text.
                if (reference == null && title.GetText() == null) return;
                writer.WriteStartElement(FeatureFlags.atbh(442050), null);
                // A linked title (GetLinkedSource() non-null) writes the reference only. Otherwise rich text
                // is built from the title through FormulaBlock.FromTitle.
                if (reference != null)
                    WriteStringReference(writer, reference);
                else
                {
                    writer.WriteStartElement(FeatureFlags.atbh(442062), null);
                    // Rich text gets body properties with the title's vertical alignment and
                    // rotation angle, then an empty element, then the paragraph from
                    // WriteFormulaPart.
                    WriteBodyProperties(writer, title.GetVerticalAlignment(), false, title.GetRotationAngle());
                    writer.WriteElementString(FeatureFlags.atbh(442078), null);
                    blz.FormulaBlock block = blz.FormulaBlock.FromTitle(title, workbook);
                    WriteFormulaPart(writer, block);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes one paragraph of runs over block.Text. Each run takes Substring(start, length),
        /// with GetEndIndex() used as the length. Text before the first run and after the last run
        /// uses the base format. Example: for "abcdef" with one run at start 2 and length 2, "ab"
        /// uses the base format, "cd" the run format and "ef" the base format.
        /// </summary>
        [FlagAttribute(true)]
        internal static void WriteFormulaPart(XmlTextWriter writer, blz.FormulaBlock block)
        {
            if (FeatureFlags.atbg(19012)) return;
            writer.WriteStartElement(FeatureFlags.atbh(442102), FeatureFlags.atbh(442108), null);
            WriteParagraphProperties(writer, block.Alignment, block.Direction);
            CellFormat baseFormat = block.Font;
            if (block.Runs != null && block.Runs.Count != 0)
            {
                int runCount = block.Runs.Count;
                for (int i = 0; i < runCount; i++)
                {
                    ColumnInfo run = (ColumnInfo)block.Runs[i];
                    // Only the first run looks at the text before it and only the last run looks
                    // at the text after it. Text lying between two runs therefore produces no run
                    // of its own.
                    if (i == 0 && run.GetStartIndex() != 0)
                        WriteRun(writer, baseFormat, block.Text.Substring(0, run.GetStartIndex()), block.Workbook, block.RunsAsFields);
                    CellFormat runFormat = run.PeekStyle();
                    // A run without its own style uses the base format.
                    if (runFormat == null) runFormat = baseFormat;
                    string text = block.Text.Substring(run.GetStartIndex(), run.GetEndIndex());
                    WriteRun(writer, runFormat, text, block.Workbook, block.RunsAsFields);
                    // No tail run is written when the last run reaches the end: a run at 4 with
                    // length 2 in six characters gives 6, which is not below 6.
                    if (i == runCount - 1 && run.GetStartIndex() + run.GetEndIndex() < block.Text.Length)
                        WriteRun(writer, baseFormat, block.Text.Substring(run.GetStartIndex() + run.GetEndIndex()), block.Workbook, block.RunsAsFields);
                }
            }
            else
                WriteRun(writer, baseFormat, block.Text, block.Workbook, block.RunsAsFields);
            // Entry 1 of ExtraMarkup is appended raw inside the paragraph after all runs. It is
            // cast to string, so a value of another type throws InvalidCastException.
            if (block.ExtraMarkup != null)
            {
                object extra = block.ExtraMarkup.GetValue((AttributeKind)1);
                if (extra != null) writer.WriteRaw((string)extra);
            }
            writer.WriteEndElement();
            writer.Flush();
        }

        /// <summary>
        /// Writes a paragraph with its properties and one run-properties element built from
        /// block.Font, but no runs and no text.
        /// </summary>
        [FlagAttribute(true)]
        internal static void WriteFormulaLite(XmlTextWriter writer, blz.FormulaBlock block)
        {
            writer.WriteStartElement(FeatureFlags.atbh(442114), FeatureFlags.atbh(442120), null);
            WriteParagraphProperties(writer, block.Alignment, block.Direction);
            WriteRunProperties(writer, block.Font, FeatureFlags.atbh(442126), block.Workbook);
            writer.WriteEndElement();
            writer.Flush();
        }

        /// <summary>
        /// A reference (GetLinkedSource()) wins, with GetStoredText() as its single cached point when present. Otherwise
        /// rich text is built through FormulaBlock.FromDataLabel.
        /// </summary>
        [FlagAttribute(true)]
        private void WriteLabelText(XmlTextWriter writer, ConditionalRule label)
        {
            if (FeatureFlags.atbg(19016)) return;
            if (label.GetStoredText() == null && label.GetLinkedSource() == null) return;
            writer.WriteStartElement(FeatureFlags.atbh(442150), null);
            if (label.GetLinkedSource() != null)
            {
                string cachedText = label.GetStoredText();
                WriteStringReferenceWithCache(writer, label.GetLinkedSource(), cachedText == null ? null : new string[] { cachedText });
            }
            else
            {
                writer.WriteStartElement(FeatureFlags.atbh(442162), null);
                WriteBodyProperties(writer, label.GetAnchor(), false, label.GetRotation());
                writer.WriteElementString(FeatureFlags.atbh(442178), null);
                blz.FormulaBlock block = blz.FormulaBlock.FromDataLabel(label, workbook);
                WriteFormulaPart(writer, block);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Returns when FeatureFlags.atbg(19020) returns true or format is null. It writes body
        /// properties, taking the anchor from the label or using 9 (no anchor) without one, then an
        /// empty element, then nested elements. The innermost element carries the label's alignment
        /// and reading order, followed by the run properties.
        /// </summary>
        [FlagAttribute(true)]
        private void WriteTextProperties(XmlTextWriter writer, CellFormat format, bool skipRotation, int rotation, ConditionalRule label)
        {
            if (FeatureFlags.atbg(19020)) return;
            if (format == null) return;
            writer.WriteStartElement(FeatureFlags.atbh(442202), null);
            LineStyle vertical = (LineStyle)9;
            if (label != null) vertical = label.GetAnchor();
            WriteBodyProperties(writer, vertical, skipRotation, rotation);
            writer.WriteElementString(FeatureFlags.atbh(442218), null);
            writer.WriteStartElement(FeatureFlags.atbh(442242), null);
            if (format != null)
            {
                writer.WriteStartElement(FeatureFlags.atbh(442252), null);
                if (label != null)
                {
                    if (label.GetAlignment() != (LineStyle)7)
                    {
                        string alignmentCode = EnumTextMapper.GetOperandKindCode(label.GetAlignment());
                        writer.WriteAttributeString(FeatureFlags.atbh(442266), alignmentCode);
                    }
                    if (label.GetReadingOrder() == (AlignmentKind)2)
                        writer.WriteAttributeString(FeatureFlags.atbh(442278), FeatureFlags.atbh(442288));
                }
                WriteRunProperties(writer, format, FeatureFlags.atbh(442294), workbook);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Returns when FeatureFlags.atbg(19024) returns true. A field run gets an id attribute
        /// built from a new Guid in its default hyphenated form, placed between two fixed strings,
        /// plus a fixed second attribute, so each write produces different ids. A plain run gets a
        /// different element name. Both hold run properties and the text passed through EncodeName.
        /// </summary>
        [FlagAttribute(true)]
        private static void WriteRun(XmlTextWriter writer, CellFormat format, string text, Workbook2 workbook, bool isField)
        {
            if (FeatureFlags.atbg(19024)) return;
            if (isField)
            {
                writer.WriteStartElement(FeatureFlags.atbh(442310), FeatureFlags.atbh(442316), null);
                writer.WriteAttributeString(FeatureFlags.atbh(442326), FeatureFlags.atbh(442334) + Guid.NewGuid().ToString(null, CultureInfo.InvariantCulture) + FeatureFlags.atbh(442340));
                writer.WriteAttributeString(FeatureFlags.atbh(442346), FeatureFlags.atbh(442358));
            }
            else
                writer.WriteStartElement(FeatureFlags.atbh(442374), FeatureFlags.atbh(442380), null);
            WriteRunProperties(writer, format, FeatureFlags.atbh(442386), workbook);
            writer.WriteStartElement(FeatureFlags.atbh(442396), FeatureFlags.atbh(442402), null);
            writer.WriteString(EnumTextMapper.EncodeName(text));
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes only when FeatureFlags.atbg(19028) returns true. With a null format only the
        /// element and its fixed attribute appear. Size, bold, italic and font names are written
        /// only when their change flags 12, 17, 18 and 13 are set, while the number-format text and
        /// the baseline offset are always written.
        /// </summary>
        [FlagAttribute(true)]
        private static void WriteRunProperties(XmlTextWriter writer, CellFormat format, string elementName, Workbook2 workbook)
        {
            if (FeatureFlags.atbg(19028))
            {
                writer.WriteStartElement(FeatureFlags.atbh(442408), elementName, null);
                writer.WriteAttributeString(FeatureFlags.atbh(442414), FeatureFlags.atbh(442426));
                if (format != null)
                {
                    if (format.HasChanged((FormatFlag)12))
                        writer.WriteAttributeString(FeatureFlags.atbh(442440), EnumTextMapper.FormatInt(format.GetFontSizeTwips() * 5));
                    if (format.HasChanged((FormatFlag)17))
                        writer.WriteAttributeString(FeatureFlags.atbh(442448), format.IsBold() ? FeatureFlags.atbh(442460) : FeatureFlags.atbh(442454));
                    if (format.HasChanged((FormatFlag)18))
                        writer.WriteAttributeString(FeatureFlags.atbh(442466), format.IsItalic() ? FeatureFlags.atbh(442478) : FeatureFlags.atbh(442472));
                    writer.WriteAttributeString(FeatureFlags.atbh(442484), EnumTextMapper.FormatTextKind(format.GetNumberFormat()));
                    if (format.IsDefaultWrap())
                        writer.WriteAttributeString(FeatureFlags.atbh(442490), FeatureFlags.atbh(442506));
                    // The baseline is 0 unless GetBaselineOffset finds a tint; that method gives
                    // the other two values.
                    writer.WriteAttributeString(FeatureFlags.atbh(442528), EnumTextMapper.FormatInt(GetBaselineOffset(format)));
                    // A color child is written only for a non-automatic Appearance, through
                    // ElementWriter.WriteColorRef with -1 and the workbook.
                    if (!format.Appearance.IsAutomatic())
                    {
                        writer.WriteStartElement(FeatureFlags.atbh(442548), FeatureFlags.atbh(442554), null);
                        ElementWriter.WriteColorRef(writer, format.Appearance, -1, workbook);
                        writer.WriteEndElement();
                    }
                    if (format.HasChanged((FormatFlag)13))
                    {
                        // The same font name goes into three elements, each with its own attribute
                        // name.
                        WritePrefixedAttributeElement(writer, FeatureFlags.atbh(442576), FeatureFlags.atbh(442582), FeatureFlags.atbh(442596), format.GetFontName());
                        WritePrefixedAttributeElement(writer, FeatureFlags.atbh(442616), FeatureFlags.atbh(442622), FeatureFlags.atbh(442630), format.GetFontName());
                        WritePrefixedAttributeElement(writer, FeatureFlags.atbh(442650), FeatureFlags.atbh(442656), FeatureFlags.atbh(442664), format.GetFontName());
                    }
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Returns when FeatureFlags.atbg(19032) returns true. Each of the nine stored strings is
        /// copied, in fixed order, into its own value element, and nulls are skipped. The strings
        /// are written as stored, with no division by 4000.
        /// </summary>
        private void WriteStoredLayout(XmlTextWriter writer, ala.MarginModel layout)
        {
            if (FeatureFlags.atbg(19032)) return;
            writer.WriteStartElement(FeatureFlags.atbh(442684), null);
            writer.WriteStartElement(FeatureFlags.atbh(442704), null);
            if (layout.aofl != null) WriteValueElement(writer, FeatureFlags.atbh(442736), layout.aofl);
            if (layout.aofm != null) WriteValueElement(writer, FeatureFlags.atbh(442764), layout.aofm);
            if (layout.aofn != null) WriteValueElement(writer, FeatureFlags.atbh(442778), layout.aofn);
            if (layout.aofo != null) WriteValueElement(writer, FeatureFlags.atbh(442792), layout.aofo);
            if (layout.aofp != null) WriteValueElement(writer, FeatureFlags.atbh(442806), layout.aofp);
            if (layout.aofq != null) WriteValueElement(writer, FeatureFlags.atbh(442820), layout.aofq);
            if (layout.aofr != null) WriteValueElement(writer, FeatureFlags.atbh(442826), layout.aofr);
            if (layout.aofs != null) WriteValueElement(writer, FeatureFlags.atbh(442832), layout.aofs);
            if (layout.aoft != null) WriteValueElement(writer, FeatureFlags.atbh(442838), layout.aoft);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a layout, choosing in this order. A stored layout (rxk) always wins. A manual
        /// layout is written only when useDefaultLayout is false and the chart's GetChartObject() reports
        /// GetWidthInPoints() and GetHeightInPoints() above 0. Anything else gives an empty element. Positions and sizes are
        /// divided by 4000, so x = 1000 gives 0.25 and a width of 4000 gives 1.
        /// </summary>
        [FlagAttribute(true)]
        private void WriteLayout(XmlTextWriter writer, FontInfo2 element, string target, bool skipSize, bool useDefaultLayout, bool useInnerBounds)
        {
            if (FeatureFlags.atbg(19036)) return;
            // bounds is null when element is not a BoundsControl. Inner mode then falls back to
            // the element's own X, Y, Width and Height.
            BoundsControl bounds = element as BoundsControl;
            bool hasBounds = bounds != null;
            if (element.rxk != null)
            {
                WriteStoredLayout(writer, element.rxk);
                return;
            }
            // !(x <= 0) also lets NaN through for GetWidthInPoints(), but GetHeightInPoints() > 0 rejects NaN.
            if (!useDefaultLayout && !(chart.GetChartObject().GetWidthInPoints() <= 0d) && chart.GetChartObject().GetHeightInPoints() > 0d)
            {
                writer.WriteStartElement(FeatureFlags.atbh(442844), null);
                writer.WriteStartElement(FeatureFlags.atbh(442864), null);
                // Inner mode first writes a fixed value. The target string then goes into two
                // elements.
                if (useInnerBounds) WriteValueElement(writer, FeatureFlags.atbh(442896), FeatureFlags.atbh(442924));
                WriteValueElement(writer, FeatureFlags.atbh(442938), target);
                WriteValueElement(writer, FeatureFlags.atbh(442952), target);
                if (useInnerBounds && hasBounds)
                {
                    WriteValueElement(writer, FeatureFlags.atbh(442966), EnumTextMapper.FormatDouble(bounds.GetBoundsX() / 4000d));
                    WriteValueElement(writer, FeatureFlags.atbh(442972), EnumTextMapper.FormatDouble(bounds.GetBoundsY() / 4000d));
                }
                else
                {
                    WriteValueElement(writer, FeatureFlags.atbh(442978), EnumTextMapper.FormatDouble(element.GetXValue() / 4000d));
                    WriteValueElement(writer, FeatureFlags.atbh(442984), EnumTextMapper.FormatDouble(element.GetYValue() / 4000d));
                }
                // skipSize leaves out width and height. Titles always pass true, so a manual title
                // layout holds only its position, while the plot area passes false.
                if (!skipSize)
                {
                    double width = element.Width / 4000d;
                    double height = element.Height / 4000d;
                    if (useInnerBounds && hasBounds)
                    {
                        WriteValueElement(writer, FeatureFlags.atbh(442990), EnumTextMapper.FormatDouble(bounds.GetBoundsWidth() / 4000d));
                        WriteValueElement(writer, FeatureFlags.atbh(442996), EnumTextMapper.FormatDouble(bounds.GetBoundsHeight() / 4000d));
                    }
                    else
                    {
                        WriteValueElement(writer, FeatureFlags.atbh(443002), EnumTextMapper.FormatDouble(width));
                        WriteValueElement(writer, FeatureFlags.atbh(443008), EnumTextMapper.FormatDouble(height));
                    }
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
                return;
            }
            // Without a stored layout, a default layout, or a chart object with zero, negative or
            // NaN height, writes one empty element.
            writer.WriteElementString(FeatureFlags.atbh(443014), null);
        }

        /// <summary>
        /// Returns the result of ElementWriter.ExportElement. The data-label and trendline-label
        /// writers treat false as nothing written and then add an empty placeholder when the label
        /// is rotated.
        /// </summary>
        private bool WriteShapeFormat(XmlTextWriter writer, ShapeFormat format) => ElementWriter.ExportElement(writer, registry, format);

        /// <summary>
        /// The element name is a fixed prefix plus name, with one fixed attribute holding value.
        /// Most single-value children in this class go through here or through
        /// WritePrefixedValueElement.
        /// </summary>
        [FlagAttribute(true)]
        private static void WriteValueElement(XmlTextWriter writer, string name, string value)
        {
            writer.WriteStartElement(FeatureFlags.atbh(443034) + name, null);
            writer.WriteAttributeString(FeatureFlags.atbh(443042), value);
            writer.WriteEndElement();
        }

        /// <summary>
        /// The element name is prefix, a fixed middle string, then name, and the value goes into
        /// one fixed attribute.
        /// </summary>
        [FlagAttribute(true)]
        private static void WritePrefixedValueElement(XmlTextWriter writer, string prefix, string name, string value)
        {
            writer.WriteStartElement(prefix + FeatureFlags.atbh(443052) + name, null);
            writer.WriteAttributeString(FeatureFlags.atbh(443058), value);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Works like WritePrefixedValueElement, but the caller also names the attribute.
        /// </summary>
        [FlagAttribute(true)]
        private static void WritePrefixedAttributeElement(XmlTextWriter writer, string prefix, string name, string attributeName, string attributeValue)
        {
            writer.WriteStartElement(prefix + FeatureFlags.atbh(443068) + name, null);
            writer.WriteAttributeString(attributeName, attributeValue);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Index 0 with no format text gives a fixed code. Format text takes precedence whenever
        /// present. Otherwise the code comes from FormatStatusCode of the index.
        /// </summary>
        private string GetNumberFormatCode(TickLabels labels)
        {
            if (labels.NumberFormatIndex == 0 && labels.FormatText == null) return FeatureFlags.atbh(443074);
            if (labels.FormatText != null) return labels.FormatText;
            return EnumTextMapper.FormatStatusCode(labels.NumberFormatIndex);
        }

        private string GetLabelNumberFormat(ConditionalRule label)
        {
            // A linked format (sql()) always gives a fixed code and ignores GetNumberFormat().
            if (label.IsNumberFormatLinked()) return FeatureFlags.atbh(443092);
            // Stored format text takes precedence over the code derived from GetFormatIndex().
            if (label.GetNumberFormat() != null) return label.GetNumberFormat();
            return EnumTextMapper.FormatStatusCode(label.GetFormatIndex());
        }

        /// <summary>
        /// The negative tint is checked first, so a format with both tints gives 30000. A positive
        /// tint alone gives -25000, and neither gives 0.
        /// </summary>
        private static int GetBaselineOffset(CellFormat format)
        {
            if (format.HasNegativeTint()) return 30000;
            if (format.HasPositiveTint()) return -25000;
            return 0;
        }

        /// <summary>
        /// Not symmetric: a null first equals only a null second, while a null second equals
        /// anything. Callers pass the reference format first, so an element without its own font,
        /// as in FormatsEqual(chart font, null), counts as equal and writes no text properties.
        /// </summary>
        private static bool FormatsEqual(CellFormat first, CellFormat second)
        {
            if (first == null) return second == null;
            if (second == null) return true;
            return first.EqualsWithTint(second);
        }
    }
}
