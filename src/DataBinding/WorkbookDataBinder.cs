/*
 * Fills marker cells in a Workbook2 template with values from named data sources and grows the
 * sheets to fit. Callers register sources in dataSources, keyed by upper-cased name, before
 * processing, because ParseMarkerTag looks sources up while it classifies each marker.
 * ProcessMarkers runs CollectMarkers on every sheet first; it parses markers bottom-up, inserts or
 * removes rows and columns, and shifts formula, chart and name references. Only then does
 * ProcessRowSet write the data through FillColumns, FillRows, FillGroupedRows and
 * WriteGroupFooters, ending with ApplySort. InsertRowsBelow records inserted rows in
 * insertedRanges, which CollectMarkers reads to copy one-row merged ranges onto the new rows.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Web;

namespace DataBinding
{
    using App.Data.Loading;
    using App.Data.Readers;
    using App.Data.Rows;
    using App.Data.Views;
    using App.Sequencing;
    using App.Spreadsheet3;
    using App.Windows;
    using Config2;
    using Evaluation2;
    using Geometry3;
    using Imaging;
    using Operands;
    using Reflection2;
    using Serialization2;
    using Sheets.Names;
    using Spreadsheet.Sorting;
    using Spreadsheet3;
    using Spreadsheet5;
    using Metadata7;
    using Tokens3;
    using Cells4;
    using Owners;
    using acx;
    using agg;
    using atb;
    using bmb;
    using bpr;
    using bvm;
    using bya;
    using cdj;
    using cmv;
    using cnl;
    using cnu;
    using crd;
    using jc;
    using lo;
    using wq;
    using zm;
    using PokemonRecord = App.Records2.PokemonRecord;
    using SaveFormat = bp.OutputKind;

    /// <summary>
    /// Provides methods to fill the marker cells of a workbook template with data.
    /// </summary>
    [ComVisible(true)]
    public class WorkbookDataBinder
    {
        private Workbook2 workbook;
        /// <summary>
        /// Maps upper-cased source names to DataCursor objects, so AddDataSource, GetDataSource and
        /// RemoveDataSource ignore case. Hashtable.Add throws when the same name is added twice in
        /// any case, for example two DataTables both named Orders. GetDataSource returns null for a
        /// name that was never added.
        /// </summary>
        private Hashtable dataSources;
        /// <summary>
        /// Holds the last OleDbConnection or SqlConnection passed in, typed as object.
        /// ProcessMarkers hands it to DataSetLoader.LoadDataSet, and ResetDataSources sets it back
        /// to null.
        /// </summary>
        private object connection;
        /// <summary>
        /// ParseMarkerTag matches this against marker text that does not start with '=' or '&amp;',
        /// and against bracketed text that has no separator. Group 1 of a match is the
        /// comma-separated option list.
        /// </summary>
        private readonly Regex markerOptionsRegex;
        /// <summary>
        /// ParseMarkerTag matches this against the text after the last '~' of a '=' or '&amp;'
        /// marker. Group 1 of a match is the option list; a failed match leaves the marker with no
        /// options.
        /// </summary>
        private readonly Regex formulaOptionsRegex;
        /// <summary>
        /// InsertRowsBelow passes this to InsertColumnsWithReferences each time it inserts rows.
        /// </summary>
        private bool preserveFormulas;
        /// <summary>
        /// Only ProcessMarkers reads this; ProcessSheet ignores it.
        /// </summary>
        private bool autoRecalculate;
        /// <summary>
        /// Stays null until InsertRowsBelow inserts rows into a sheet that has merged regions. Each
        /// InsertedRange holds the inserted count (afho) and the row above the insertion (afhp).
        /// CollectMarkers reads the list and clears it once per sheet.
        /// </summary>
        private ArrayList insertedRanges;

        /// <summary>
        /// Gets or sets the workbook that holds the template.
        /// </summary>
        public Workbook2 Workbook
        {
            get { return this.workbook; }
            set { this.workbook = value; }
        }

        /// <summary>
        /// Constructs an empty workbook.
        /// </summary>
        public WorkbookDataBinder()
        {
            Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
            // Both option regexes ignore case and are built once here, before any marker is
            // parsed. The workbook starts empty, and insertedRanges stays null.
            this.markerOptionsRegex = new Regex(FeatureFlags.atbh(238100), RegexOptions.IgnoreCase);
            this.formulaOptionsRegex = new Regex(FeatureFlags.atbh(238120), RegexOptions.IgnoreCase);
            this.workbook = new Workbook2();
            this.dataSources = new Hashtable();
        }

        /// <summary>
        /// Loads from an existing Excel file.
        /// </summary>
        /// <param name="path">The document's path.</param>
        [Obsolete("Use WorkbookDesigner.Workbook(string) construtor instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public void OpenFromFile(string path)
        {
            // Only the workbook is replaced; sources already in dataSources stay and apply to the
            // new template.
            this.workbook = new Workbook2(path);
        }

        /// <summary>
        /// Loads from an existing Excel file.
        /// </summary>
        /// <param name="stream">The Excel document's stream.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Use WorkbookDesigner.Workbook(Stream) construtor instead.")]
        [Browsable(false)]
        public void OpenFromStream(MemoryStream stream)
        {
            // The cast picks the Workbook2 constructor that takes a Stream.
            this.workbook = new Workbook2((Stream)stream);
        }

        /// <summary>
        /// Saves the Workbook. The file format will be based on the specified extension in the file name.
        /// </summary>
        /// <param name="fileName">The Workbook file name and path. File extension will determine save file type.</param>
        [Obsolete("Use WorkbookDesigner.Workbook.Save method instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public void SaveFile(string fileName)
        {
            this.workbook.Save(fileName);
        }

        /// <summary>
        /// Saves the Workbook.
        /// </summary>
        /// <param name="fileName">The Workbook file name and path.</param>
        /// <param name="fileFormat">The save format; the file name decides the format.</param>
        [Obsolete("Use WorkbookDesigner.Workbook.Save method instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public void SaveFileWithOptions(string fileName, AlgorithmKind fileFormat)
        {
            this.workbook.Save(fileName);
        }

        /// <summary>
        /// Saves the Workbook in the specified format. Only works for Web.
        /// </summary>
        /// <param name="fileName">The Workbook file name and path.</param>
        /// <param name="saveType">The save type.</param>
        /// <param name="fileFormat">The workbook save format.</param>
        /// <param name="response">An HttpResponse, which enables writing the downloaded file to the HTTP response output stream.</param>
        [Obsolete("Use WorkbookDesigner.Workbook.Save method instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public void SaveToResponse(string fileName, SaveFormat saveType, AlgorithmKind fileFormat, HttpResponse response)
        {
            // All four arguments go unchanged to the matching Workbook2.Save overload.
            this.workbook.Save(fileName, saveType, fileFormat, response);
        }

        /// <summary>
        /// Clears the data sources and the connection.
        /// </summary>
        public void ResetDataSources()
        {
            this.connection = null;
            // The Hashtable is emptied in place, so the same names can be added again afterwards
            // without a duplicate-key exception.
            this.dataSources.Clear();
        }

        /// <summary>
        /// Adds every table of the dataset as a data source.
        /// </summary>
        /// <param name="dataSet">The dataset.</param>
        public void AddDataSet(DataSet dataSet)
        {
            // A null DataSet adds nothing. A DataSet with no tables also adds nothing, because the
            // loop has nothing to visit.
            if (dataSet != null)
            {
                foreach (DataTable table in dataSet.Tables)
                {
                    // Each table is registered under its TableName. Calling this twice for the
                    // same DataSet, or after AddDataTable with one of its tables, therefore throws
                    // from Hashtable.Add.
                    this.AddDataSource(table.TableName, new can.DataTableReader(table));
                }
            }
        }

        /// <summary>
        /// Adds the table as a data source.
        /// </summary>
        /// <param name="table">A datatable.</param>
        public void AddDataTable(DataTable table)
        {
            if (table != null)
            {
                // Works like AddDataSet for a single table, and a null table is ignored.
                this.AddDataSource(table.TableName, new can.DataTableReader(table));
            }
        }

        /// <summary>
        /// Adds the dataview as a data source under the given name.
        /// </summary>
        /// <param name="tableName">Name of the data source.</param>
        /// <param name="dataView">A dataview.</param>
        public void AddNamedDataView(string tableName, DataView dataView)
        {
            if (dataView != null)
            {
                // The given name is used instead of the view's table name, so two views of one
                // table can be registered under different names.
                this.AddDataSource(tableName, new DataViewReader(dataView));
            }
        }

        /// <summary>
        /// Adds the dataview as a data source under the name of its table.
        /// </summary>
        /// <param name="dataView">A dataview.</param>
        public void AddDataView(DataView dataView)
        {
            if (dataView != null)
            {
                // The view is registered under its table's name. A second view of the same table
                // needs AddNamedDataView to avoid a duplicate key.
                this.AddDataSource(dataView.Table.TableName, new DataViewReader(dataView));
            }
        }

        /// <summary>
        /// Adds a data reader as a data source.
        /// </summary>
        /// <param name="tableName">Name of the data source.</param>
        /// <param name="reader">The data reader.</param>
        /// <param name="recordBufferSize">Size of the record buffer.</param>
        public void AddDataReader(string tableName, IDataReader reader, int recordBufferSize)
        {
            // The reader and recordBufferSize go to DataReaderWrapper as given, under tableName.
            this.AddDataSource(tableName, new DataReaderWrapper(reader, recordBufferSize));
        }

        /// <summary>
        /// Adds an array, a collection or a single object as a data source.
        /// </summary>
        /// <param name="tableName">Name of the data source.</param>
        /// <param name="array">The data.</param>
        public void AddArrayData(string tableName, object array)
        {
            // A null or empty name drops the data without an error.
            if (tableName != null && tableName != "")
            {
                // int[] and double[] must be copied into object[] because arrays of value types
                // cannot be cast to object[]; string[] can be, through array covariance. These
                // checks come before ICollection, which every array implements, so the three array
                // types never reach CreateObjectSource. Anything that is not a collection becomes a one-row
                // source holding the object itself.
                if (array is int[])
                {
                    int[] source = (int[])array;
                    object[] items = new object[source.Length];
                    // Each element is boxed one by one. For example, int[] {3, 5} becomes an
                    // object[] holding two boxed Int32 values.
                    for (int i = 0; i < source.Length; i++)
                        items[i] = source.GetValue(i);

                    this.AddDataSource(tableName, new ArrayRowReader(tableName, items));
                    return;
                }
                if (array is double[])
                {
                    double[] source = (double[])array;
                    object[] items = new object[source.Length];
                    for (int i = 0; i < source.Length; i++)
                        items[i] = source.GetValue(i);

                    this.AddDataSource(tableName, new ArrayRowReader(tableName, items));
                    return;
                }
                if (array is string[])
                {
                    // The cast is a reference conversion and does not copy the array.
                    this.AddDataSource(tableName, new ArrayRowReader(tableName, (object[])array));
                    return;
                }
                if (array is ICollection)
                {
                    // Any other array or collection arrives here, such as an ArrayList or a
                    // long[].
                    this.AddDataSource(tableName, MarkerUtils.CreateObjectSource((ICollection)array));
                    return;
                }

                // A string also lands here, because string is not an ICollection.
                // AddArrayData("T", "abc") gives a one-row source whose only item is "abc".
                this.AddDataSource(tableName, new ArrayRowReader(tableName, new object[] { array }));
            }
        }

        /// <summary>
        /// Adds an object array as a data source.
        /// </summary>
        /// <param name="name">Name of the data source.</param>
        /// <param name="objects">The objects.</param>
        public void AddObjectArray(string name, object[] objects)
        {
            // Null or empty names are ignored, and the array goes to ArrayRowReader as given.
            if (name != null && name != "")
                this.AddDataSource(name, new ArrayRowReader(name, objects));
        }

        /// <summary>
        /// Fills one sheet's markers. FillColumns runs first and removes every marker without afhu
        /// from the row set. The remaining markers are grouped by the row of their cell, and each
        /// group goes to FillRows. The grouping needs the row set in ascending row order, which
        /// CollectMarkers produces by inserting at index 0 while it scans upwards. For example,
        /// afhu markers on rows 3, 3 and 5 give FillRows(row 3, two markers) and then FillRows(row
        /// 5, one marker).
        /// </summary>
        private void ProcessRowSet(MarkerRowSet rowSet)
        {
            Sheet sheet = rowSet.GetSheet();
            this.FillColumns(sheet.SheetData(), rowSet);

            int currentRow = -1;
            bool hasGroup = false;
            ArrayList rowMarkers = new ArrayList();

            for (int i = 0; i < rowSet.Count; i++)
            {
                MarkerInfo marker = rowSet.Get(i);
                // Markers without afhu are skipped here, so any that FillColumns left behind are
                // not filled by this method.
                if (marker.afhu)
                {
                    if (currentRow == -1)
                    {
                        currentRow = marker.Cell.GetRow();
                    }
                    else if (currentRow != marker.Cell.GetRow())
                    {
                        // When the row changes, the finished row's markers are filled before the
                        // next row is collected, and hasGroup starts again for the new row.
                        if (rowMarkers.Count != 0)
                            this.FillRows(sheet.SheetData(), currentRow, rowMarkers, hasGroup);

                        currentRow = marker.Cell.GetRow();
                        rowMarkers.Clear();
                        hasGroup = false;
                    }

                    if (marker.afig)
                        hasGroup = true;

                    rowMarkers.Add(marker);
                }
            }

            // No row change follows the last row's markers, so they are filled after the loop.
            if (rowMarkers.Count != 0)
                this.FillRows(sheet.SheetData(), currentRow, rowMarkers, hasGroup);
        }

        /// <summary>
        /// Sorts the filled block under a marker row. The range runs from row to row plus the first
        /// marker's GetInsertCount, and from the first marker's column to the last marker's column,
        /// so the markers must be in ascending column order, as CollectMarkers leaves them. Each
        /// afhu marker whose afiu is not -1 adds a sort key on its own column, and afiv picks
        /// ascending or descending.
        /// </summary>
        private void ApplySort(Worksheet2 sheet, int row, ArrayList markers)
        {
            Extent range = default(Extent);
            range.RowStart = row;
            SortOperation sort = new SortOperation(this.Workbook);
            bool recalculate = false;

            for (int i = 0; i < markers.Count; i++)
            {
                MarkerInfo marker = (MarkerInfo)markers[i];
                if (i == 0)
                {
                    range.ColumnStart = marker.Cell.GetColumn();
                    range.RowEnd = marker.GetInsertCount() + row;
                }

                range.ColumnEnd = marker.Cell.GetColumn();

                if (marker.afhu && marker.afiu != -1)
                {
                    if (marker.Kind == MarkerKind.Formula || marker.Kind == MarkerKind.RowFormula)
                        recalculate = true;

                    Operand operand = new Operand(sort);
                    // afiu is a one-based level. A level beyond the current list is appended;
                    // otherwise it is inserted at that position. For example, keys with afiu 2 and
                    // then 1: the first is appended at index 0, the second is inserted at 0, and
                    // the order becomes afiu 1, afiu 2.
                    int position = marker.afiu - 1;
                    operand.Index = marker.Cell.GetColumn();
                    operand.OperandType = marker.afiv ? OperandType.Ascending : OperandType.Descending;
                    if (position >= sort.GetSortLevels().Count)
                        sort.GetSortLevels().Add(operand);
                    else
                        sort.GetSortLevels().Insert(position, operand);
                }
            }

            // ClearFormulaCache, the same call that AutoRecalculate makes, runs before the sort whenever a key
            // column holds formula markers.
            if (recalculate)
                this.workbook.ClearFormulaCache();

            // ExecuteSort is called even when no marker added a sort level.
            sort.ExecuteSort(sheet, range);
        }

        /// <summary>
        /// Writes the records for one row of markers. Formula markers are resolved in place at
        /// their own cell and dropped. Then, while a Field marker remains, the markers of its
        /// source are removed from the list and filled together, along with every row formula,
        /// which ExtractMarkers hands to the first source. An empty source writes its row formulas
        /// only once, a source with a group marker goes to FillGroupedRows, and any other source
        /// writes one block per record. Finally ApplySort runs over allMarkers.
        /// </summary>
        private void FillRows(Worksheet2 sheet, int row, ArrayList markers, bool hasGroup)
        {
            MarkerInfo marker = null;
            ArrayList allMarkers = new ArrayList();
            // The copy is taken before the removals below, so ApplySort still sees every marker of
            // the row.
            allMarkers.AddRange(markers);

            for (int i = 0; i < markers.Count; i++)
            {
                marker = (MarkerInfo)markers[i];
                // ResetPosition runs on every marker before NextRow and NextColumn are read
                // further down.
                marker.ResetPosition();
                if (marker.Kind == MarkerKind.Formula)
                {
                    string formula = MarkerUtils.PlaceRowFormula(marker.SourceName, marker.Cell.GetRow(), marker.Cell.GetColumn());
                    marker.Cell.SetFormulaText(formula);
                    // After RemoveAt, the next element slides into this slot, and i-- makes the
                    // loop visit it.
                    markers.RemoveAt(i--);
                }
            }

            object value = null;
            while (markers.Count > 0)
            {
                marker = null;
                for (int i = 0; i < markers.Count; i++)
                {
                    marker = (MarkerInfo)markers[i];
                    if (marker.Kind == MarkerKind.Field)
                        break;
                    marker = null;
                }

                // If no Field marker is left, only row formulas or other kinds remain, and those
                // are handled after the loop.
                if (marker == null)
                    break;

                bool tableHasGroup;
                // ExtractMarkers removes the source's markers from markers, so each pass shrinks
                // the list and the loop ends.
                ArrayList tableMarkers = this.ExtractMarkers(markers, marker.SourceName, true, out tableHasGroup);
                DataCursor data = this.GetDataSource(marker.SourceName);
                // A source with no records still gets its row formulas written once, at their
                // starting cell.
                if (data.Count == 0)
                {
                    for (int i = 0; i < tableMarkers.Count; i++)
                    {
                        marker = (MarkerInfo)tableMarkers[i];
                        if (marker.Kind == MarkerKind.RowFormula)
                            this.WriteFormula(marker, sheet, marker.NextRow, marker.NextColumn);
                    }
                }
                else if (tableHasGroup)
                {
                    this.FillGroupedRows(sheet, tableMarkers, data);
                }
                else
                {
                    data.Rewind();
                    while (data.ydz())
                    {
                        for (int i = 0; i < tableMarkers.Count; i++)
                        {
                            marker = (MarkerInfo)tableMarkers[i];
                            if (marker.Kind == MarkerKind.Field)
                            {
                                value = data[marker.ColumnIndex];
                                this.WriteValue(marker, sheet, marker.NextRow, marker.NextColumn, value);
                                // Each record moves the marker down by afia + 1 rows. With afia 1
                                // and three records starting at row 4, the values land on rows 4,
                                // 6 and 8.
                                marker.NextRow += marker.afia + 1;
                            }
                            else if (marker.Kind == MarkerKind.RowFormula)
                            {
                                this.WriteFormula(marker, sheet, marker.NextRow, marker.NextColumn);
                                marker.NextRow += 1 + marker.afia;
                            }
                        }
                    }
                }
            }

            // Markers still here belong to no Field source, for example a row with only row
            // formulas. Their formulas are written once.
            if (markers.Count != 0)
            {
                for (int i = 0; i < markers.Count; i++)
                {
                    marker = (MarkerInfo)markers[i];
                    if (marker.Kind == MarkerKind.RowFormula)
                        this.WriteFormula(marker, sheet, marker.NextRow, marker.NextColumn);
                }
            }

            this.ApplySort(sheet, row, allMarkers);
        }

        /// <summary>
        /// Writes a grouped source, one record per row starting at the first marker's row, and
        /// inserts footer rows as groups close. afig marks the group columns. afih is the group
        /// level; markers with -1 take the next level in list order. afii holds the start row of an
        /// open group, or -1 when the group is closed. For each record after the first, the first
        /// level whose value differs closes itself and every deeper open level. WriteGroupFooters
        /// then writes the footers and moves row past them before the record is written.
        /// </summary>
        private void FillGroupedRows(Worksheet2 sheet, ArrayList markers, DataCursor data)
        {
            bool hasSubtotal = false;
            MarkerInfo marker = (MarkerInfo)markers[0];
            ArrayList closedGroups = new ArrayList();
            ArrayList startedGroups = new ArrayList();
            int row = marker.Cell.GetRow();
            Hashtable subtotals = new Hashtable();
            int groupCount = 0;

            for (int i = 0; i < markers.Count; i++)
            {
                marker = (MarkerInfo)markers[i];
                if (marker.afig)
                {
                    // afii is reset here because CountGroupedRows, which runs earlier on the same
                    // markers, leaves values in it.
                    marker.afii = -1;
                    if (marker.afih == -1)
                        marker.afih = groupCount;
                    groupCount++;
                }
                else if (marker.afin != null && marker.afip)
                {
                    // Subtotal markers are indexed by the group column names in afin, and
                    // WriteGroupFooters looks them up by the closed group's ColumnName. One subtotal
                    // marker may be listed under several groups.
                    for (int j = 0; j < marker.afin.Length; j++)
                    {
                        if (!subtotals.ContainsKey(marker.afin[j]))
                        {
                            ArrayList list = new ArrayList();
                            list.Add(marker);
                            subtotals.Add(marker.afin[j], list);
                        }
                        else
                        {
                            ((ArrayList)subtotals[marker.afin[j]]).Add(marker);
                        }
                    }
                }
            }

            // afih values are used as array indexes, so together they must cover 0 to groupCount -
            // 1 with no gaps or repeats.
            MarkerInfo[] groupMarkers = new MarkerInfo[groupCount];
            for (int i = 0; i < markers.Count; i++)
            {
                marker = (MarkerInfo)markers[i];
                if (marker.afig)
                    groupMarkers[marker.afih] = marker;
            }

            Hashtable groupValues = null;
            data.Rewind();
            while (data.ydz())
            {
                if (groupValues != null)
                {
                    startedGroups.Clear();
                    for (int level = 0; level < groupMarkers.Length; level++)
                    {
                        marker = groupMarkers[level];
                        object previous = groupValues[marker.ColumnIndex];
                        object current = data[marker.ColumnIndex];
                        bool previousEmpty = MarkerUtils.IsEmptyValue(previous);
                        bool currentEmpty = MarkerUtils.IsEmptyValue(current);
                        // Two empty values count as equal. A closed level whose previous value was
                        // empty and whose new value is not opens at the current row without
                        // closing anything, and is remembered in startedGroups.
                        if (previousEmpty)
                        {
                            if (currentEmpty)
                                continue;
                            if (marker.afii == -1)
                            {
                                marker.afii = row;
                                groupValues[marker.ColumnIndex] = current;
                                startedGroups.Add(marker);
                                continue;
                            }
                        }
                        else if (!currentEmpty && previous.Equals(current))
                        {
                            // Equal non-empty values leave the level open.
                            continue;
                        }

                        // Reaching this loop means the value changed, or a level that is already
                        // open received a value after an empty one. The loop shares the level
                        // counter with the outer loop, so the scan of deeper levels ends here. For
                        // levels [Region, City], a Region change closes both Region and City,
                        // while a City change closes only City.
                        for (; level < groupMarkers.Length; level++)
                        {
                            marker = groupMarkers[level];
                            if (marker.afii != -1)
                            {
                                closedGroups.Add(marker);
                                if (subtotals.ContainsKey(marker.ColumnName))
                                    hasSubtotal = true;
                            }
                        }
                    }

                    if (closedGroups.Count != 0)
                    {
                        // row is passed by ref and comes back past the footer rows. Groups that
                        // started from an empty value on this record then move their start to that
                        // new row.
                        this.WriteGroupFooters(sheet, ref row, closedGroups, subtotals, hasSubtotal, markers, groupValues);
                        for (int i = 0; i < closedGroups.Count; i++)
                        {
                            marker = (MarkerInfo)closedGroups[i];
                            marker.afii = -1;
                        }
                        for (int i = 0; i < startedGroups.Count; i++)
                        {
                            marker = (MarkerInfo)startedGroups[i];
                            marker.afii = row;
                        }
                        // The stored values are refreshed only when a group closed, and the closed
                        // groups reopen at row through UpdateGroupValues.
                        groupValues = this.UpdateGroupValues(groupValues, data, markers, row);
                        closedGroups.Clear();
                        hasSubtotal = false;
                    }
                }
                else
                {
                    // The first record only stores the group values, and each group with a
                    // non-empty value opens at the starting row.
                    groupValues = this.UpdateGroupValues(groupValues, data, markers, row);
                }

                for (int i = 0; i < markers.Count; i++)
                {
                    marker = (MarkerInfo)markers[i];
                    int column = marker.Cell.GetColumn();
                    if (marker.Kind == MarkerKind.RowFormula)
                    {
                        sheet.ResolveCell(row, column, false).SetFormulaText(MarkerUtils.PlaceRowFormula(marker.SourceName, row, column));
                    }
                    else
                    {
                        object value = data[marker.ColumnIndex];
                        // A group column is written only on the first row of its group, where afii
                        // equals row, unless afik is MarkerMode.Repeat. Example: values A, A, B
                        // starting at row 10 with no footers show A on row 10, nothing on row 11
                        // and B on row 12.
                        if (marker.afig && marker.afii != row)
                        {
                            if (marker.afik == MarkerMode.Repeat)
                            {
                                // String values go through SetFormulaValue with afif, and other
                                // values through SetValue.
                                if (value is string)
                                    sheet.ResolveCell(row, column, false).SetFormulaValue((string)value, marker.afif);
                                else
                                    sheet.ResolveCell(row, column, false).SetValue(value);
                            }
                        }
                        else if (marker.Kind == MarkerKind.Field)
                        {
                            if (value is string)
                                sheet.ResolveCell(row, column, false).SetFormulaValue((string)value, marker.afif);
                            else
                                sheet.ResolveCell(row, column, false).SetValue(value);
                        }
                    }
                }
                // Each record takes one sheet row; only WriteGroupFooters adds rows beyond that.
                row++;
            }

            // After the last record, every group still open is closed, and one more
            // WriteGroupFooters call writes the closing footers.
            for (int i = 0; i < markers.Count; i++)
            {
                marker = (MarkerInfo)markers[i];
                if (marker.afig && marker.afii != -1)
                    closedGroups.Add(marker);
                if (marker.Kind != MarkerKind.RowFormula && subtotals.ContainsKey(marker.ColumnName))
                    hasSubtotal = true;
            }

            this.WriteGroupFooters(sheet, ref row, closedGroups, subtotals, hasSubtotal, markers, groupValues);
        }

        /// <summary>
        /// Writes the footer rows for the groups closed by one record and advances row past them.
        /// Groups are handled from the last entry of closedGroups back to the first, so the deepest
        /// level's footer comes first. When there are subtotals, each closed group that has
        /// subtotal markers gets one row. That row holds a formula over the group's rows from afii
        /// to row - 1, an optional label, and the afis texts and afiq styles of the other markers.
        /// afia spacing rows follow it.
        /// </summary>
        private void WriteGroupFooters(Worksheet2 sheet, ref int row, ArrayList closedGroups, Hashtable subtotals, bool hasSubtotal, ArrayList markers, Hashtable groupValues)
        {
            MarkerInfo marker = null;
            EventList templateRow = null;
            bool extendRow = false;

            // Because the scan runs backwards, the last assignment wins: templateRow is the afir
            // of the earliest marker in the list that has one. extendRow is true if any marker has
            // afhv.
            for (int i = markers.Count - 1; i >= 0; i--)
            {
                marker = (MarkerInfo)markers[i];
                if (marker.afir != null)
                    templateRow = marker.afir;
                if (marker.afhv)
                    extendRow = marker.afhv;
            }

            // The template footer row's content and per-cell styles are copied onto the current
            // row, unless the current row is that template row itself.
            if (hasSubtotal && extendRow && templateRow != null && row != templateRow.TrackIndex())
            {
                EventList newRow = sheet.CellStore().FindOrInsertRun(row, false, true);
                newRow.CopyFrom(templateRow);
                for (int i = 0; i < templateRow.EventCount(); i++)
                {
                    Cell source = templateRow.GetEventAt(i);
                    newRow.FindEvent(source.GetColumn()).SetStoredStyleIndex(source.GetStoredStyleIndex());
                }
            }

            for (int i = closedGroups.Count - 1; i >= 0; i--)
            {
                marker = (MarkerInfo)closedGroups[i];
                int addedRows = 0;
                // startRow is the group's first data row. The footer goes on row, so the formula
                // covers startRow to row - 1. For a group opened at row 10 and closed when row is
                // 13, the range is rows 10 to 12 and the footer sits on row 13.
                int startRow = marker.afii;

                if (hasSubtotal)
                {
                    if (subtotals.ContainsKey(marker.ColumnName))
                    {
                        ArrayList subtotalMarkers = (ArrayList)subtotals[marker.ColumnName];
                        for (int j = 0; j < subtotalMarkers.Count; j++)
                        {
                            MarkerInfo subtotal = (MarkerInfo)subtotalMarkers[j];
                            int column = subtotal.Cell.GetColumn();
                            Cell cell = sheet.ResolveCell(row, column, false);
                            if (subtotal.afim != null)
                            {
                                // When ParseSubtotalOptions found a formula, afim goes to
                                // MarkerUtils.PlaceSubtotalFormula together with the range.
                                cell.SetFormulaText(MarkerUtils.PlaceSubtotalFormula(subtotal.afim, true, startRow, column, row - 1, column));
                            }
                            else
                            {
                                // Without afim, the formula text is built from three
                                // FeatureFlags.atbh pieces placed around the number afil and the
                                // range text.
                                string range = SpreadsheetUtils.FormatCellAddress(startRow, column) + FeatureFlags.atbh(238144) + SpreadsheetUtils.FormatCellAddress(row - 1, column);
                                cell.SetFormulaText(string.Concat(new object[]
                                {
                                    FeatureFlags.atbh(238150),
                                    subtotal.afil,
                                    FeatureFlags.atbh(238174),
                                    range,
                                    FeatureFlags.atbh(238180)
                                }));
                            }

                            if (subtotal.afiq != -1)
                                cell.SetStoredStyleIndex(subtotal.afiq);

                            if (subtotal.afio != null && subtotal.afio[marker.ColumnName] != null)
                            {
                                FormatInfo label = (FormatInfo)subtotal.afio[marker.ColumnName];
                                cell = sheet.ResolveCell(row, column + label.afjz, false);
                                // groupValues still holds the closed group's value, because
                                // callers update it only after this method returns. That value
                                // fills the afjy format, which is written afjz columns to the
                                // right of the subtotal cell.
                                cell.SetText(string.Format(label.afjy, groupValues[marker.ColumnIndex]));
                            }
                        }

                        addedRows++;
                    }

                    // The other markers' footer text or style is written on the same row. afit
                    // decides whether afis is placed as a row formula or as plain text.
                    for (int j = 0; j < markers.Count; j++)
                    {
                        MarkerInfo other = (MarkerInfo)markers[j];
                        if (other.afis != null)
                        {
                            Cell cell = sheet.ResolveCell(row, other.Cell.GetColumn(), false);
                            cell.SetStoredStyleIndex(other.afiq);
                            if (other.afit)
                                cell.SetFormulaText(MarkerUtils.PlaceRowFormula(other.afis, cell.GetRow(), cell.GetColumn()));
                            else
                                cell.SetText(other.afis);
                        }
                        else if (other.afiq != -1)
                        {
                            Cell cell = sheet.ResolveCell(row, other.Cell.GetColumn(), false);
                            cell.SetStoredStyleIndex(other.afiq);
                        }
                    }
                }

                // For MarkerMode.Merge, the group's rows in its column, footer rows included, go
                // to ApplyStyle. For startRow 10, row 13 and one footer row, that is 4 rows.
                if (marker.afik == MarkerMode.Merge)
                    sheet.ApplyStyle(startRow, marker.Cell.GetColumn(), row - startRow + addedRows, 1);

                // afia spacing rows are added only after a footer row was written, so a group
                // without a subtotal adds nothing.
                if (addedRows != 0 && marker.afia > 0)
                    addedRows += marker.afia;

                // Each group's footer sits below the previous one. Two closed groups with
                // subtotals use rows 13 and 14 when row starts at 13 and afia is 0.
                row = row + addedRows;
            }
        }

        /// <summary>
        /// Places an image from byte data at a cell, then clears the cell text. afiz scales the
        /// image to the cell, and afja applies the fixed percentages afjk and afjj. Otherwise the
        /// picture keeps its own size, with offset and size overrides (afjc, afje, afjg, afji),
        /// each applied only when its flag is set.
        /// </summary>
        private void InsertPicture(Worksheet2 sheet, MarkerInfo marker, int row, int column, byte[] imageBytes)
        {
            MemoryStream imageStream = new MemoryStream(imageBytes);
            if (marker.afiz)
            {
                Image image = Image.FromStream(imageStream);
                int cellWidth = sheet.GetColumnInnerWidthPixels(column);
                int cellHeight = sheet.GetColumnWidthInChars(row);
                int scaleY = (int)(cellHeight * 100f / image.Height + 0.5);
                // Percentages are rounded by adding 0.5 and truncating. A 64-pixel inner width and
                // a 128-pixel-wide image give (int)(6400 / 128 + 0.5) = (int)50.5 = 50. scaleY is
                // computed the same way from the image height.
                int scaleX = (int)(cellWidth * 100f / image.Width + 0.5);

                //Inserts a picture with scaling.
                sheet.Sheet().EnsurePrintSettings().AddPictureFromStream(row, column, imageStream, scaleX, scaleY);
            }
            else if (marker.afja)
            {
                sheet.Sheet().EnsurePrintSettings().AddPictureFromStream(row, column, imageStream, marker.afjk, marker.afjj);
            }
            else
            {
                //Inserts a picture in its original size
                int index = sheet.Sheet().EnsurePrintSettings().AddStream(row, column, imageStream);
                PictureElement picture = sheet.Sheet().EnsurePrintSettings().GetPicture(index);
                if (marker.afjb)
                    picture.SetOffsetX(marker.afjc);
                if (marker.afjd)
                    picture.SetOffsetY(marker.afje);
                if (marker.afjf)
                    picture.SetWidth(marker.afjg);
                if (marker.afjh)
                    picture.SetHeight(marker.afji);
            }

            // The text is cleared only when FindCell returns a cell at that position.
            Cell cell = sheet.FindCell(row, column);
            if (cell != null)
                cell.SetText(null);
        }

        /// <summary>
        /// Parses a subtotal option. After the FeatureFlags.atbh(238186) prefix, the text is a
        /// number alone, or a number, a ':' and '&amp;'-separated group references, and the last
        /// reference may carry a formula. Any exception, such as a non-numeric number, is
        /// swallowed, and the marker keeps whatever fields were set before the failure.
        /// </summary>
        private void ParseSubtotalOptions(string option, MarkerInfo marker)
        {
            try
            {
                string text = option.Substring(FeatureFlags.atbh(238186).Length);
                int colon = text.IndexOf(':');
                if (colon == -1)
                {
                    // "9" sets afil to 9 and stops here; "9:..." sets afil to 9 below and then
                    // parses the rest.
                    marker.afil = int.Parse(text.Substring(0));
                    return;
                }

                marker.afil = int.Parse(text.Substring(0, colon));
                string rest = text.Substring(colon + 1);
                string[] parts = rest.Split(new char[] { '&' });
                if (parts[parts.Length - 1] != null && parts[parts.Length - 1].StartsWith(FeatureFlags.atbh(238206)))
                {
                    string last = parts[parts.Length - 1];
                    // The '=' is searched from the length of a separate FeatureFlags.atbh(238224)
                    // string. afim keeps the text from the '=' onward, with the '=' included.
                    int position = FeatureFlags.atbh(238224).Length;
                    while (position < last.Length && last[position] != '=')
                        position++;

                    if (position < last.Length)
                        marker.afim = last.Substring(position);

                    // The last part is dropped from the group list only when a formula was found
                    // in it.
                    if (marker.afim != null)
                    {
                        string[] remaining = new string[parts.Length - 1];
                        Array.Copy(parts, 0, remaining, 0, remaining.Length);
                        parts = remaining;
                    }
                }

                marker.afin = new string[parts.Length];
                for (int i = 0; i < parts.Length; i++)
                {
                    string[] pieces = MarkerUtils.SplitSubtotalReference(parts[i]);
                    // Each reference's first piece is split on '.', and the part after the first
                    // dot, passed through TrimName, becomes the group column name. From
                    // "T.Region", afin gets TrimName("Region").
                    string[] names = pieces[0].Split(new char[] { '.' });
                    names[1] = MarkerUtils.TrimName(names[1]);
                    marker.afin[i] = names[1];

                    if (pieces.Length > 1)
                    {
                        if (marker.afio == null)
                            marker.afio = new Hashtable();

                        // Only references with extra name:value pieces get a FormatInfo, stored in
                        // afio under the group column name.
                        FormatInfo format = new FormatInfo();
                        marker.afio.Add(marker.afin[i], format);

                        for (int n = 1; n < pieces.Length; n++)
                        {
                            colon = pieces[n].IndexOf(':');
                            string attributeName = pieces[n].Substring(0, colon);
                            string attributeValue = pieces[n].Substring(colon + 1);
                            string key = attributeName.ToLower();

                            if (key == FeatureFlags.atbh(238242))
                            {
                                string formatText = attributeValue;
                                // A value wrapped in double quotes loses its first and last
                                // characters, so a quoted Total {0} becomes Total {0}.
                                // WriteGroupFooters later fills it with string.Format and the
                                // group value.
                                if (formatText[0] == '"')
                                    formatText = formatText.Substring(1, formatText.Length - 2);

                                format.afjy = formatText;
                            }
                            else if (key == FeatureFlags.atbh(238256))
                            {
                                // The other attribute is a column offset, parsed as an integer
                                // after trimming.
                                format.afjz = int.Parse(attributeValue.Trim());
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads a marker cell into marker. The formatted text minus its first two characters is
        /// split into a body and an option list: by '~' for '=' and '&amp;' markers, by the closing
        /// ']' for bracketed names, and by markerOptionsRegex otherwise. Each option sets flags on
        /// marker. Then the body's first character decides Kind: '=' gives Formula, '$' a
        /// single-column source, '&amp;' RowFormula, and anything else a table.column reference
        /// that must name an existing source and column. Kind stays as it was when nothing matches.
        /// </summary>
        internal void ParseMarkerTag(Cell cell, MarkerInfo marker, ArrayList markers, bool keepMarkerText)
        {
            marker.Cell = cell;
            string text = cell.GetFormattedText().Substring(2);
            string options = null;

            if (text[0] == '=' || text[0] == '&')
            {
                int tilde = text.LastIndexOf('~');
                if (tilde != -1)
                {
                    // Only the last '~' counts, so an earlier '~' stays part of the formula body.
                    options = text.Substring(tilde + 1);
                    Match match = this.formulaOptionsRegex.Match(options);
                    if (match.Success)
                    {
                        text = text.Substring(0, tilde);
                        options = match.Groups[1].Value;
                    }
                    else
                    {
                        options = null;
                    }
                }
            }
            else if (text[0] == '[')
            {
                // The search for the closing ']' starts two characters past the position found
                // here.
                int end = text.IndexOf(FeatureFlags.atbh(238286));
                if (end != -1)
                {
                    //Gets the index of the closing ] of the column name
                    end = text.IndexOf(']', end + 2) + 1;
                    // If nothing follows the closing bracket, the option list is empty rather than
                    // null.
                    if (end >= text.Length)
                    {
                        options = "";
                    }
                    else
                    {
                        options = text.Substring(end);
                        // An option list wrapped in parentheses loses them, so "(a,b)" becomes
                        // "a,b".
                        if (options != "" && options[0] == '(' && options[options.Length - 1] == ')')
                            options = options.Substring(1, options.Length - 2);
                    }
                    text = text.Substring(0, end);
                }
                else
                {
                    Match match = this.markerOptionsRegex.Match(text);
                    if (match.Success)
                    {
                        options = match.Groups[1].Value;
                        text = text.Substring(0, text.IndexOf(FeatureFlags.atbh(238296)));
                    }
                }
            }
            else
            {
                Match match = this.markerOptionsRegex.Match(text);
                if (match.Success)
                {
                    options = match.Groups[1].Value;
                    text = text.Substring(0, text.IndexOf(FeatureFlags.atbh(238302)));
                }
            }

            if (options != null)
            {
                // Options are split on commas, then trimmed and lowercased, so matching ignores
                // case and surrounding spaces. Unknown options are ignored.
                string[] items = options.Split(new char[] { ',' });
                for (int i = 0; i < items.Length; i++)
                {
                    string option = items[i].Trim().ToLower();

                    if (option == FeatureFlags.atbh(238308))
                    {
                        marker.afhw = true;
                        marker.afhx = cell.GetStoredStyleIndex();
                        continue;
                    }
                    if (option == FeatureFlags.atbh(238330))
                    {
                        marker.afhu = false;
                        continue;
                    }
                    if (option == FeatureFlags.atbh(238354))
                    {
                        marker.afhv = false;
                        continue;
                    }
                    if (option == FeatureFlags.atbh(238368))
                    {
                        marker.afif = true;
                        continue;
                    }
                    if (option == FeatureFlags.atbh(238386))
                    {
                        marker.afhv = false;
                        marker.afhy = true;
                        continue;
                    }
                    if (option == FeatureFlags.atbh(238400))
                    {
                        marker.afig = true;
                        continue;
                    }
                    if (option == FeatureFlags.atbh(238414))
                    {
                        marker.afiy = true;
                        marker.afja = true;
                        continue;
                    }
                    if (option == FeatureFlags.atbh(238432))
                    {
                        marker.afix = true;
                        continue;
                    }
                    if (option == FeatureFlags.atbh(238444))
                    {
                        marker.afiw = true;
                        continue;
                    }

                    // Parameterized options are found with IndexOf, so they match anywhere in the
                    // item. afia and afhz parse everything from the sixth character, and a bad
                    // number is ignored for these two.
                    if (option.IndexOf(FeatureFlags.atbh(238456)) != -1)
                    {
                        try
                        {
                            marker.afia = int.Parse(option.Substring(5));
                        }
                        catch
                        {
                        }
                    }
                    else if (option.IndexOf(FeatureFlags.atbh(238470)) != -1)
                    {
                        try
                        {
                            marker.afhv = false;
                            marker.afhy = true;
                            marker.afhz = int.Parse(option.Substring(5));
                        }
                        catch
                        {
                        }
                    }
                    else if (option.IndexOf(FeatureFlags.atbh(238486)) != -1)
                    {
                        this.ParseSubtotalOptions(option, marker);
                    }
                    else if (option.IndexOf(FeatureFlags.atbh(238506)) != -1)
                    {
                        marker.afig = true;
                        option = option.Substring(FeatureFlags.atbh(238522).Length);
                        if (option == FeatureFlags.atbh(238538))
                            marker.afik = MarkerMode.Normal;
                        else if (option == FeatureFlags.atbh(238554))
                            marker.afik = MarkerMode.Repeat;
                        else if (option == FeatureFlags.atbh(238570))
                            marker.afik = MarkerMode.Merge;
                    }
                    else if (option.IndexOf(FeatureFlags.atbh(238584)) != -1)
                    {
                        marker.afig = true;
                        option = option.Substring(FeatureFlags.atbh(238610).Length);
                        // A non-numeric level here throws out of ParseMarkerTag, and so do the two
                        // sort options below.
                        marker.afih = int.Parse(option);
                    }
                    else if (option.IndexOf(FeatureFlags.atbh(238636)) != -1)
                    {
                        // The two sort options set afiu to the level number and afiv to true or
                        // false. ApplySort reads them as a one-based level and an ascending flag.
                        marker.afiv = true;
                        option = option.Substring(FeatureFlags.atbh(238660).Length).Trim();
                        marker.afiu = int.Parse(option);
                    }
                    else if (option.IndexOf(FeatureFlags.atbh(238684)) != -1)
                    {
                        marker.afiv = false;
                        option = option.Substring(FeatureFlags.atbh(238710).Length).Trim();
                        marker.afiu = int.Parse(option);
                    }
                    else if (option.IndexOf(FeatureFlags.atbh(238736)) != -1)
                    {
                        marker.afiy = true;
                        option = option.Substring(FeatureFlags.atbh(238756).Length).Trim().ToLower();

                        // Three picture layouts follow. One exact name sets afiz, a prefix
                        // introduces fixed percentages, and anything else is read as '&'-separated
                        // position and size items.
                        if (option == FeatureFlags.atbh(238776))
                        {
                            marker.afiz = true;
                        }
                        else if (option.StartsWith(FeatureFlags.atbh(238798)))
                        {
                            try
                            {
                                marker.afja = true;
                                option = option.Substring(FeatureFlags.atbh(238812).Length);
                                // After the prefix, "80&50" sets afjk to 80 and afjj to 50, and a
                                // single "80" sets both to 80. InsertPicture passes afjk and afjj
                                // as its X and Y scale.
                                int separator = option.IndexOf('&');
                                if (separator != -1)
                                {
                                    marker.afjk = int.Parse(option.Substring(0, separator));
                                    marker.afjj = int.Parse(option.Substring(separator + 1));
                                }
                                else
                                {
                                    marker.afjk = marker.afjj = int.Parse(option);
                                }
                            }
                            catch
                            {
                            }
                        }
                        else
                        {
                            marker.afja = false;
                            string[] positions = option.Split(new char[] { '&' });
                            for (int j = 0; j < positions.Length; j++)
                            {
                                if (positions[j].StartsWith(FeatureFlags.atbh(238826)))
                                {
                                    marker.afjb = true;
                                    // Each length goes through MarkerUtils.ParseLength with the
                                    // workbook's DPI as a float.
                                    marker.afjc = MarkerUtils.ParseLength(positions[j].Substring(FeatureFlags.atbh(238840).Length).Trim(), this.workbook.Worksheets().GetDpiAsFloat());
                                }
                                else if (positions[j].StartsWith(FeatureFlags.atbh(238854)))
                                {
                                    marker.afjd = true;
                                    marker.afje = MarkerUtils.ParseLength(positions[j].Substring(FeatureFlags.atbh(238866).Length).Trim(), this.workbook.Worksheets().GetDpiAsFloat());
                                }
                                else if (positions[j].StartsWith(FeatureFlags.atbh(238878)))
                                {
                                    marker.afjf = true;
                                    marker.afjg = MarkerUtils.ParseLength(positions[j].Substring(FeatureFlags.atbh(238894).Length).Trim(), this.workbook.Worksheets().GetDpiAsFloat());
                                }
                                else if (positions[j].StartsWith(FeatureFlags.atbh(238910)))
                                {
                                    marker.afjh = true;
                                    marker.afji = MarkerUtils.ParseLength(positions[j].Substring(FeatureFlags.atbh(238928).Length).Trim(), this.workbook.Worksheets().GetDpiAsFloat());
                                }
                            }
                        }
                    }
                }
            }

            // The options were cut off above, so text[0] is the first character of the marker
            // body.
            switch (text[0])
            {
                case '=':
                    marker.Kind = MarkerKind.Formula;
                    // The whole body, '=' included, is kept as SourceName. FillRows and
                    // FillColumns pass it to PlaceRowFormula at the marker's own cell.
                    marker.SourceName = text;
                    return;
                case '$':
                    {
                        string name = text.Substring(1);
                        marker.ColumnName = name;
                        marker.SourceName = name;
                        // A '$' marker reads column 0 of the source named by the rest of the body,
                        // and both the source name and the column name are set to that name.
                        marker.ColumnIndex = 0;
                        DataCursor data = this.GetDataSource(marker.SourceName);
                        // The text is cleared before the source check. A marker that names a
                        // missing source therefore still loses its text unless keepMarkerText is
                        // set, and its Kind is left unchanged.
                        if (!keepMarkerText)
                            cell.SetText(null);
                        if (data != null)
                        {
                            marker.RecordCount = data.Count;
                            marker.Kind = MarkerKind.Field;
                        }
                        return;
                    }
                case '&':
                    // An '&' with nothing after it leaves Kind unchanged.
                    marker.SourceName = text.Substring(1, text.Length - 1);
                    if (marker.SourceName != "")
                        marker.Kind = MarkerKind.RowFormula;
                    return;
                default:
                    {
                        if (!keepMarkerText)
                            cell.SetText(null);

                        // "Orders.Total" splits into a source name and a column. A body with no
                        // dot has only a source name and sets nothing.
                        string[] parts = text.Split(new char[] { '.' });
                        string tableName = MarkerUtils.TrimName(parts[0]);
                        if (tableName == null || tableName == "")
                            return;

                        DataCursor data = this.GetDataSource(tableName);
                        if (data == null)
                            return;

                        if (parts.Length == 2)
                        {
                            //An array source is reduced to its first row
                            if (marker.afiw && data is ArrayRowReader)
                            {
                                // The source is removed before its replacement is added, so
                                // AddDataSource does not hit a duplicate key. Later markers that
                                // name this source then see the one-row source.
                                this.RemoveDataSource(tableName);
                                data.Rewind();
                                data.ydz();
                                ArrayList firstRow = new ArrayList();
                                firstRow.Add(data[0]);
                                data = MarkerUtils.CreateObjectSource(firstRow);
                                this.AddDataSource(tableName, data);
                            }

                            string columnName = MarkerUtils.TrimName(parts[1]);
                            int columnIndex = MarkerUtils.IndexOfColumn(data.Columns, columnName);
                            // An unknown column leaves the marker unset, although its cell text
                            // may already have been cleared above.
                            if (columnIndex == -1)
                                return;

                            marker.SourceName = tableName;
                            marker.ColumnName = columnName;
                            marker.ColumnIndex = columnIndex;
                            marker.Kind = MarkerKind.Field;
                            marker.RecordCount = data.Count;
                            return;
                        }

                        if (parts.Length > 2)
                        {
                            string columnName = MarkerUtils.TrimName(parts[1]);
                            int columnIndex = MarkerUtils.IndexOfColumn(data.Columns, columnName);
                            if (columnIndex != -1)
                            {
                                marker.SourceName = tableName;
                                marker.ColumnName = columnName;
                                marker.ColumnIndex = columnIndex;
                                // Dots beyond the column form a property path.
                                // "Orders.Item.Price.Amount" gives column Item and afjl {Price,
                                // Amount}, each passed through TrimName. WriteValue resolves that
                                // path on each value through PropertyPathResolver.
                                marker.afjl = new string[parts.Length - 2];
                                for (int z = 2; z < parts.Length; z++)
                                    marker.afjl[z - 2] = MarkerUtils.TrimName(parts[z]);
                                marker.Kind = MarkerKind.Field;
                                marker.RecordCount = data.Count;
                            }
                        }
                        return;
                    }
            }
        }

        /// <summary>
        /// Works out how many rows to insert below a grouped marker row and prepares the markers
        /// for FillGroupedRows. A first backwards pass reads the cell below each marker without
        /// afil. A subtotal tag there is parsed into the marker, and its row becomes the footer
        /// template afir; another tag becomes afis footer text. Row and formula markers are removed
        /// from the list, and a subtotal without named groups takes the nearest earlier group
        /// marker. Then the grouping of FillGroupedRows is replayed to count the footer rows.
        /// </summary>
        private int CountGroupedRows(Worksheet2 sheet, int row, ArrayList markers, string tableName)
        {
            MarkerInfo marker = null;
            bool hasTemplateRow = false;
            bool extendsRows = false;

            for (int i = markers.Count - 1; i >= 0; i--)
            {
                marker = (MarkerInfo)markers[i];
                if (marker.afhv)
                    extendsRows = true;

                if (marker.afil <= 0)
                {
                    Cell below = sheet.FindCell(row + 1, marker.Cell.GetColumn());
                    if (below != null)
                    {
                        if (below.GetValueKind() == CellKind.String)
                        {
                            string text = below.GetFormattedText();
                            if (text.ToLower().StartsWith(FeatureFlags.atbh(238946)))
                            {
                                text = text.Substring(2);
                                this.ParseSubtotalOptions(text, marker);
                                marker.afip = true;
                                marker.afiq = below.GetStoredStyleIndex();
                                hasTemplateRow = true;
                                below.ClearContent();
                                // Style index 15 is written on the cleared cell; the cell's
                                // original style was saved in afiq first.
                                below.SetStoredStyleIndex(15);
                                marker.afir = sheet.FindRow(row + 1);
                            }
                            else if (text.ToLower().StartsWith(FeatureFlags.atbh(238970)))
                            {
                                marker.afiq = below.GetStoredStyleIndex();
                                marker.afit = true;
                                // The footer text keeps everything after the first three
                                // characters of the cell text.
                                marker.afis = text.Substring(3);
                                below.ClearContent();
                                below.SetStoredStyleIndex(15);
                            }
                        }
                        else
                        {
                            marker.afiq = below.GetStoredStyleIndex();
                        }
                    }
                }

                if (marker.Kind == MarkerKind.RowFormula || marker.Kind == MarkerKind.Formula)
                {
                    markers.RemoveAt(i);
                    continue;
                }

                if (marker.afil <= 0 || marker.afin != null)
                    continue;

                for (int j = i - 1; j >= 0; j--)
                {
                    MarkerInfo groupMarker = (MarkerInfo)markers[j];
                    if (groupMarker.afig)
                    {
                        marker.afin = new string[] { groupMarker.ColumnName };
                        break;
                    }
                }
            }

            // Without any afhv marker, no rows are inserted and 0 is returned before the data is
            // read.
            if (!extendsRows)
                return 0;

            Hashtable groupValues = null;
            int groupCount = 0;
            for (int i = 0; i < markers.Count; i++)
            {
                marker = (MarkerInfo)markers[i];
                if (marker.afig)
                {
                    marker.afii = -1;
                    if (marker.afih == -1)
                        marker.afih = groupCount;
                    groupCount++;
                }
            }

            MarkerInfo[] groupMarkers = new MarkerInfo[groupCount];
            for (int i = 0; i < markers.Count; i++)
            {
                marker = (MarkerInfo)markers[i];
                if (marker.afig)
                    groupMarkers[marker.afih] = marker;
            }

            Hashtable subtotalKeys = new Hashtable();
            for (int i = 0; i < markers.Count; i++)
            {
                marker = (MarkerInfo)markers[i];
                if (marker.afig || marker.afin == null)
                    continue;

                for (int j = 0; j < marker.afin.Length; j++)
                {
                    if (!subtotalKeys.ContainsKey(marker.afin[j]))
                        subtotalKeys.Add(marker.afin[j], false);
                }
            }

            int closedCount = 0;
            int extraRows = 0;
            DataCursor data = this.GetDataSource(tableName);
            // The count starts at the number of records. It grows by one plus afia for every group
            // with subtotals that closes.
            int rowCount = data.Count;
            ArrayList closedGroups = new ArrayList();
            data.Rewind();
            while (data.ydz())
            {
                if (groupValues == null)
                {
                    groupValues = this.UpdateGroupValues(groupValues, data, markers, 1);
                    continue;
                }

                extraRows = 0;
                closedCount = 0;
                bool unchanged = true;
                for (int level = 0; level < groupMarkers.Length; level++)
                {
                    marker = groupMarkers[level];
                    if (marker.Kind == MarkerKind.Field && marker.afig)
                    {
                        object previous = groupValues[marker.ColumnIndex];
                        object current = data[marker.ColumnIndex];
                        bool previousEmpty = MarkerUtils.IsEmptyValue(previous);
                        bool currentEmpty = MarkerUtils.IsEmptyValue(current);
                        if (previousEmpty)
                        {
                            if (currentEmpty)
                                continue;
                            if (marker.afii == -1)
                            {
                                marker.afii = row;
                                groupValues[marker.ColumnIndex] = current;
                                continue;
                            }
                        }
                        else if (!currentEmpty && previous.Equals(current))
                        {
                            continue;
                        }

                        unchanged = false;
                        for (; level < groupMarkers.Length; level++)
                        {
                            marker = groupMarkers[level];
                            if (marker.Kind == MarkerKind.Field && marker.afii != -1)
                            {
                                closedGroups.Add(marker);
                                if (subtotalKeys.ContainsKey(marker.ColumnName))
                                {
                                    closedCount++;
                                    extraRows += marker.afia;
                                }
                            }
                        }
                    }
                }

                // Each record adds the footer rows of the groups it closed, and closedCount and
                // extraRows are reset for each record.
                rowCount += closedCount + extraRows;
                if (!unchanged)
                {
                    for (int i = 0; i < closedGroups.Count; i++)
                        ((MarkerInfo)closedGroups[i]).afii = -1;
                    closedGroups.Clear();
                    groupValues = this.UpdateGroupValues(groupValues, data, markers, 1);
                }
            }

            for (int i = 0; i < markers.Count; i++)
            {
                marker = (MarkerInfo)markers[i];
                // Groups still open after the last record get their closing footer counted too.
                if (marker.afig && marker.afii != -1 && subtotalKeys.Contains(marker.ColumnName))
                {
                    rowCount++;
                    rowCount += marker.afia;
                }
            }

            if (hasTemplateRow)
                rowCount--;

            // The marker row already holds one record, and an existing template footer row already
            // holds one footer, so both are subtracted. Example: 5 records, one group change with
            // subtotals, afia 0 and a template row give 5 + 1 + 1 - 1 - 1 = 5 rows to insert.
            return rowCount - 1;
        }

        /// <summary>
        /// Inserts or removes sheet rows below one template row so its records fit. Grouped sources
        /// are sized by CountGroupedRows, and other markers by GetInsertCount when afhv is set or
        /// by GetShiftCount when afhy is set. Rows are inserted once, for the largest count. afhy
        /// markers that need more than that have the cells below them removed for the difference.
        /// Finally, row formula markers get afie = maxRows + 1.
        /// </summary>
        private void ReserveRows(Worksheet2 sheet, int row, ArrayList markers)
        {
            bool insertRows = false;
            bool hasRowFormula = false;
            MarkerInfo marker = null;
            int maxRows = 0;

            for (int i = 0; i < markers.Count; i++)
            {
                marker = (MarkerInfo)markers[i];
                if (marker.afig)
                {
                    string tableName = marker.SourceName;
                    bool hasGroup;
                    // ExtractMarkers removes this group's source markers and all row formulas from
                    // markers, so the later loops only see the other sources.
                    ArrayList tableMarkers = this.ExtractMarkers(markers, tableName, true, out hasGroup);
                    int count = this.CountGroupedRows(sheet, row, tableMarkers, tableName);
                    if (count > maxRows)
                        maxRows = count;
                    if (count > 0)
                        insertRows = true;
                    // The scan restarts from the top after each extraction, because the list has
                    // shrunk. It ends once no group marker remains.
                    i = -1;
                }
            }

            for (int i = 0; i < markers.Count; i++)
            {
                marker = (MarkerInfo)markers[i];
                switch (marker.Kind)
                {
                    case MarkerKind.Field:
                        if (marker.afhv)
                            insertRows = true;
                        break;
                    case MarkerKind.RowFormula:
                        hasRowFormula = true;
                        break;
                }
            }

            int insertCount = 0;
            int shiftCount = 0;
            int markerRows = 0;
            for (int i = 0; i < markers.Count; i++)
            {
                marker = (MarkerInfo)markers[i];
                markerRows = marker.GetInsertCount();
                if (markerRows > maxRows)
                    maxRows = markerRows;

                if (marker.afhv)
                {
                    if (markerRows > insertCount)
                        insertCount = marker.GetInsertCount();
                }
                else if (marker.afhy)
                {
                    markerRows = marker.GetShiftCount();
                    if (markerRows > shiftCount)
                        shiftCount = marker.GetShiftCount();
                }
            }

            if (insertRows)
            {
                // The larger of maxRows and insertCount is inserted. For example, a grouped source
                // needing 6 rows next to an afhv marker whose GetInsertCount is 4 inserts 6.
                if (maxRows > insertCount)
                    insertCount = maxRows;
                this.InsertRowsBelow(sheet, row, insertCount);
                // shiftCount now holds only what goes beyond the inserted rows, and only a
                // positive value removes cells.
                shiftCount -= insertCount;
            }

            if (shiftCount > 0)
            {
                for (int i = 0; i < markers.Count; i++)
                {
                    marker = (MarkerInfo)markers[i];
                    if (marker.afhy)
                    {
                        int count = marker.GetShiftCount();
                        if (count > insertCount)
                        {
                            Cell cell = marker.Cell;
                            Extent range = default(Extent);
                            range.RowStart = cell.GetRow() + 1;
                            range.ColumnStart = cell.GetColumn();
                            range.RowEnd = cell.GetRow() + 1;
                            range.ColumnEnd = cell.GetColumn();
                            // For insertCount 3 and a marker whose GetShiftCount is 5, two cells
                            // below the marker are removed with BoundsSource.Down.
                            sheet.RemoveRangeCells(range, count - insertCount, BoundsSource.Down);
                        }
                    }
                }
            }

            if (hasRowFormula)
            {
                for (int i = 0; i < markers.Count; i++)
                {
                    marker = (MarkerInfo)markers[i];
                    if (marker.Kind == MarkerKind.RowFormula)
                        marker.afie = maxRows + 1;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether formulas are kept when rows are inserted.
        /// </summary>
        public bool PreserveFormulas
        {
            get { return this.preserveFormulas; }
            set { this.preserveFormulas = value; }
        }

        /// <summary>
        /// Gets or sets whether the workbook is recalculated after processing.
        /// </summary>
        public bool AutoRecalculate
        {
            get { return this.autoRecalculate; }
            set { this.autoRecalculate = value; }
        }

        /// <summary>
        /// Processes the markers of all worksheets.
        /// </summary>
        public void Process()
        {
            // Marker text is cleared from cells whose source or column is not found.
            this.ProcessMarkers(false);
        }

        /// <summary>
        /// Processes the markers of all worksheets.
        /// </summary>
        /// <param name="keepMarkerText">Whether the marker text stays in cells without data.</param>
        public void ProcessMarkers(bool keepMarkerText)
        {
            // Tables loaded through the connection are added the way AddDataSet adds them. A name
            // the caller already added makes AddDataSource throw.
            DataSet loaded = DataSetLoader.LoadDataSet(this, this.connection);
            if (loaded != null && loaded.Tables.Count > 0)
                this.AddDataSet(loaded);

            ArrayList rowSets = new ArrayList();
            // All sheets are collected, with their rows and columns inserted, before any sheet is
            // filled.
            for (int i = 0; i < this.workbook.Worksheets().Count; i++)
            {
                MarkerRowSet rowSet = this.CollectMarkers(i, keepMarkerText);
                if (rowSet != null && rowSet.Count > 0)
                    rowSets.Add(rowSet);
            }

            for (int i = 0; i < rowSets.Count; i++)
            {
                MarkerRowSet rowSet = (MarkerRowSet)rowSets[i];
                if (rowSet != null && rowSet.Count != 0)
                    this.ProcessRowSet(rowSet);
            }

            // Loaded tables are removed again, so the next call can load and add them without a
            // duplicate name. Sources added by the caller stay.
            if (loaded != null && loaded.Tables.Count > 0)
            {
                for (int i = 0; i < loaded.Tables.Count; i++)
                    this.RemoveDataSource(loaded.Tables[i].TableName);
            }

            // ClearFormulaCache runs at most once per call: either for AutoRecalculate, or else before the first
            // entry of the first sheet whose EnsureValidation list is not empty.
            bool recalculated = false;
            if (this.autoRecalculate)
            {
                recalculated = true;
                this.workbook.GetSettings().SetIterationEnabled(false);
                this.workbook.ClearFormulaCache();
            }

            for (int i = 0; i < this.workbook.Worksheets().Count; i++)
            {
                // After the data is in place, each entry of the sheet's EnsureValidation list is
                // switched to auto refresh if needed, marked dirty and refreshed.
                ChangeList changes = this.workbook.Worksheets().GetSheet(i).EnsureValidation();
                for (int j = 0; j < changes.Count; j++)
                {
                    if (!changes.GetItem(j).IsAutoRefresh())
                        changes.GetItem(j).SetAutoRefresh(true);

                    if (!recalculated)
                    {
                        recalculated = true;
                        this.workbook.GetSettings().SetIterationEnabled(false);
                        this.workbook.ClearFormulaCache();
                    }

                    changes.GetItem(j).SetDirty(true);
                    changes.GetItem(j).Refresh();
                }
            }
        }

        /// <summary>
        /// Processes the markers of one worksheet.
        /// </summary>
        /// <param name="sheetIndex">Index of the worksheet.</param>
        /// <param name="keepMarkerText">Whether the marker text stays in cells without data.</param>
        public void ProcessSheet(int sheetIndex, bool keepMarkerText)
        {
            // Unlike ProcessMarkers, this loads nothing through the connection and does no
            // recalculation or EnsureValidation refresh.
            MarkerRowSet rowSet = this.CollectMarkers(sheetIndex, keepMarkerText);
            if (rowSet == null)
                return;
            this.ProcessRowSet(rowSet);
        }

        /// <summary>
        /// Bounds are inclusive at both ends. A range from row 2, column 1 to row 4, column 3
        /// contains a cell at row 4, column 3.
        /// </summary>
        private bool IsInRanges(Cell cell, ArrayList ranges)
        {
            for (int i = 0; i < ranges.Count; i++)
            {
                Extent range = (Extent)ranges[i];
                if (cell.GetRow() >= range.RowStart && cell.GetRow() <= range.RowEnd && cell.GetColumn() >= range.ColumnStart && cell.GetColumn() <= range.ColumnEnd)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Finds and parses the markers of one sheet and reserves space for them. Rows are scanned
        /// bottom-up and cells right to left. Rows inserted below a row therefore never move rows
        /// still to be scanned, and Insert(0, ...) leaves result and rowMarkers in ascending order.
        /// Cells in the selection ranges are skipped. Returns null when the sheet has no markers.
        /// </summary>
        private MarkerRowSet CollectMarkers(int sheetIndex, bool keepMarkerText)
        {
            Sheet sheet = this.workbook.Worksheets().GetSheet(sheetIndex);
            MarkerRowSet result = new MarkerRowSet(sheet);
            MarkerInfo marker = null;
            ArrayList rowMarkers = new ArrayList();
            Worksheet2 data = sheet.SheetData();
            ArrayList selection = data.GetSelectionRanges();

            for (int r = data.CellStore().Count - 1; r >= 0; r--)
            {
                EventList cells = data.CellStore().RunAt(r);
                // A first pass over the row looks for the FeatureFlags.atbh(238982) prefix. If it
                // is found, the second pass skips cells that start with FeatureFlags.atbh(239038).
                bool hasFormulaMarker = false;
                for (int c = cells.EventCount() - 1; c >= 0; c--)
                {
                    Cell cell = cells.GetEventAt(c);
                    if (cell.GetKind() == CellType.String && (selection == null || !this.IsInRanges(cell, selection)))
                    {
                        if (cell.GetFormattedText().ToLower().StartsWith(FeatureFlags.atbh(238982)))
                        {
                            hasFormulaMarker = true;
                            break;
                        }
                    }
                }

                for (int c = cells.EventCount() - 1; c >= 0; c--)
                {
                    Cell cell = cells.GetEventAt(c);
                    if (cell.GetKind() == CellType.String && (selection == null || !this.IsInRanges(cell, selection)))
                    {
                        string text = cell.GetFormattedText();
                        // The inclusion check is case-sensitive, while the exclusion check
                        // compares the lowercased text.
                        if (text.StartsWith(FeatureFlags.atbh(239006)) && !text.ToLower().StartsWith(FeatureFlags.atbh(239014)))
                        {
                            if (!hasFormulaMarker || !text.StartsWith(FeatureFlags.atbh(239038)))
                            {
                                marker = new MarkerInfo();
                                this.ParseMarkerTag(cell, marker, rowMarkers, keepMarkerText);
                                if (marker.Kind != MarkerKind.Unknown)
                                {
                                    // Markers whose Kind is still Unknown after parsing are
                                    // dropped. afhu markers also go to this row's ReserveRows
                                    // call.
                                    result.Insert(0, marker);
                                    if (marker.afhu)
                                        rowMarkers.Insert(0, marker);
                                }
                            }
                        }
                    }
                }

                if (rowMarkers.Count > 0)
                {
                    // Rows are inserted right after the row is parsed, at the row index given by
                    // TrackIndex.
                    this.ReserveRows(data, cells.TrackIndex(), rowMarkers);
                    rowMarkers.Clear();
                }
            }

            if (result.Count == 0)
                return null;

            // Ranges from GetMergedRegions that lie on exactly one template row are reapplied to each
            // row inserted below it. For example, a range over columns 2 to 4 on row 7 with 3
            // inserted rows is applied to rows 8, 9 and 10 with width 3.
            if (this.insertedRanges != null && data.GetMergedRegions().Count > 0)
            {
                ArrayList mergedRanges = new ArrayList(data.GetMergedRegions().Count);
                for (int i = 0; i < data.GetMergedRegions().Count; i++)
                    mergedRanges.Add(data.GetMergedRegions().GetRegion(i));

                for (int i = 0; i < this.insertedRanges.Count; i++)
                {
                    InsertedRange inserted = (InsertedRange)this.insertedRanges[i];
                    for (int j = 0; j < mergedRanges.Count; j++)
                    {
                        Extent range = (Extent)mergedRanges[j];
                        if (range.RowStart == inserted.afhp && range.RowEnd == inserted.afhp)
                        {
                            int count = inserted.afho;
                            int column = range.ColumnStart;
                            int width = range.ColumnEnd - column + 1;
                            for (int k = 1; k <= count; k++)
                                data.ApplyStyle(inserted.afhp + k, column, 1, width);
                        }
                    }
                }
                this.insertedRanges.Clear();
            }

            // Columns are expanded only after all rows of the sheet are in place.
            this.ExpandColumns(data, result);
            return result;
        }

        /// <summary>
        /// Returns the markers without afhu in the given column and removes them from the row set
        /// if asked. After a removal, i-- keeps the scan on the element that moved into the freed
        /// slot.
        /// </summary>
        private ArrayList GetColumnMarkers(MarkerRowSet rowSet, int column, bool remove)
        {
            ArrayList result = new ArrayList();
            for (int i = 0; i < rowSet.Count; i++)
            {
                if (rowSet.Get(i).Cell.GetColumn() == column && !rowSet.Get(i).afhu)
                {
                    result.Add(rowSet.Get(i));
                    if (remove)
                        rowSet.RemoveAt(i--);
                }
            }
            return result;
        }

        /// <summary>
        /// Inserts or removes columns to the right of column markers, one column at a time from the
        /// last used column down to 0, so an insertion never shifts a column not yet visited. Each
        /// column inserts once, for the largest GetInsertCount among its afhv markers. It removes
        /// cells to the right of afhy markers whose GetShiftCount exceeds that count. It sets afie
        /// of its row formula markers to the largest GetFillCount.
        /// </summary>
        private void ExpandColumns(Worksheet2 sheet, MarkerRowSet rowSet)
        {
            int insertCount = 0;
            int shiftCount = 0;
            int maxCount = 0;
            ArrayList columnMarkers = null;
            int lastColumn = sheet.GetLastColumnIndexOrDefault(0);

            for (int column = lastColumn; column >= 0; column--)
            {
                columnMarkers = this.GetColumnMarkers(rowSet, column, false);
                if (columnMarkers.Count == 0)
                    continue;

                insertCount = 0;
                shiftCount = 0;
                maxCount = 0;
                MarkerInfo marker = null;
                for (int i = 0; i < columnMarkers.Count; i++)
                {
                    marker = (MarkerInfo)columnMarkers[i];
                    if (marker.GetFillCount() > maxCount)
                        maxCount = marker.GetFillCount();

                    if (marker.afhv)
                    {
                        if (marker.GetInsertCount() > insertCount)
                            insertCount = marker.GetInsertCount();
                    }
                    else if (marker.afhy)
                    {
                        if (marker.GetShiftCount() > shiftCount)
                            shiftCount = marker.GetShiftCount();
                    }
                }

                // The insertion goes after the cell of the last marker in the column's list.
                if (insertCount != 0)
                    this.InsertColumnsAfter(sheet, marker, marker.Cell, insertCount);

                if (shiftCount > insertCount)
                {
                    for (int i = 0; i < columnMarkers.Count; i++)
                    {
                        marker = (MarkerInfo)columnMarkers[i];
                        if (marker.afhy && marker.GetShiftCount() > insertCount)
                        {
                            Cell cell = marker.Cell;
                            Extent range = default(Extent);
                            range.RowStart = cell.GetRow();
                            range.ColumnStart = cell.GetColumn() + 1;
                            range.RowEnd = cell.GetRow();
                            range.ColumnEnd = cell.GetColumn() + 1;
                            // For insertCount 2 and shiftCount 5, three cells to the right of each
                            // qualifying marker are removed with BoundsSource.Right.
                            sheet.RemoveRangeCells(range, shiftCount - insertCount, BoundsSource.Right);
                        }
                    }
                }

                for (int i = 0; i < columnMarkers.Count; i++)
                {
                    marker = (MarkerInfo)columnMarkers[i];
                    if (marker.Kind == MarkerKind.RowFormula && !marker.afhu)
                        marker.afie = maxCount;
                }
            }
        }

        /// <summary>
        /// Writes one record's value for a Field marker. afiy markers take only byte[] values, as
        /// pictures, and skip anything else. afix markers put value.ToString() into the cell
        /// comment. Other markers resolve afjl against the value, then write a string as a formula
        /// value when afif is set, or write the value as it is.
        /// </summary>
        private void WriteValue(MarkerInfo marker, Worksheet2 sheet, int row, int column, object value)
        {
            if (marker.afiy)
            {
                if (value == null || !(value is byte[]))
                    return;
                this.InsertPicture(sheet, marker, row, column, (byte[])value);
                return;
            }

            if (marker.afix)
            {
                sheet.ResolveCell(row, column, false).SetComment(value.ToString());
                return;
            }

            Cell cell = sheet.ResolveCell(row, column, false);
            if (value != null && marker.afjl != null)
                value = PropertyPathResolver.ResolvePath(marker.afjl, value);

            if (marker.afif && value != null && value is string)
                cell.SetFormulaValue((string)value, true);
            else
                cell.SetValue(value);

            // afhx is the style the marker cell had when it was parsed, so with afhw each filled
            // cell repeats the template style.
            if (marker.afhw)
                cell.styleIndex = marker.afhx;
        }

        /// <summary>
        /// Places the formula text from SourceName at marker.NextRow and marker.NextColumn through
        /// PlaceRowFormula. Callers pass those same two values as row and column.
        /// </summary>
        private void WriteFormula(MarkerInfo marker, Worksheet2 sheet, int row, int column)
        {
            string formula = marker.SourceName;
            Cell cell = sheet.ResolveCell(marker.NextRow, marker.NextColumn, false);
            cell.SetFormulaText(MarkerUtils.PlaceRowFormula(formula, marker.NextRow, marker.NextColumn));
            if (marker.afhw)
                cell.styleIndex = marker.afhx;
        }

        /// <summary>
        /// Column counterpart of FillRows: each record moves NextColumn right by afia + 1 columns.
        /// Markers are taken out of the row set so ProcessRowSet does not fill them again.
        /// </summary>
        private void FillColumns(Worksheet2 sheet, MarkerRowSet rowSet)
        {
            ArrayList columnMarkers = null;
            object value = null;
            int lastColumn = sheet.GetLastColumnIndexOrDefault(0);

            for (int column = lastColumn; column >= 0; column--)
            {
                // Markers are removed from the row set as they are taken, so ProcessRowSet's row
                // pass never sees them.
                columnMarkers = this.GetColumnMarkers(rowSet, column, true);
                if (columnMarkers.Count == 0)
                    continue;

                for (int i = 0; i < columnMarkers.Count; i++)
                {
                    MarkerInfo formulaMarker = (MarkerInfo)columnMarkers[i];
                    formulaMarker.ResetPosition();
                    if (formulaMarker.Kind == MarkerKind.Formula)
                    {
                        string formula = MarkerUtils.PlaceRowFormula(formulaMarker.SourceName, formulaMarker.Cell.GetRow(), formulaMarker.Cell.GetColumn());
                        formulaMarker.Cell.SetFormulaText(formula);
                        columnMarkers.RemoveAt(i--);
                    }
                }

                while (columnMarkers.Count > 0)
                {
                    MarkerInfo marker = null;
                    for (int i = 0; i < columnMarkers.Count; i++)
                    {
                        marker = (MarkerInfo)columnMarkers[i];
                        if (marker.Kind == MarkerKind.Field)
                            break;
                        marker = null;
                    }

                    if (marker == null)
                        break;

                    bool hasGroup;
                    ArrayList tableMarkers = this.ExtractMarkers(columnMarkers, marker.SourceName, true, out hasGroup);
                    DataCursor data = this.GetDataSource(marker.SourceName);
                    // Every record is written across the row. Groups and empty sources get no
                    // separate handling in this direction.
                    data.Rewind();
                    while (data.ydz())
                    {
                        for (int i = 0; i < tableMarkers.Count; i++)
                        {
                            marker = (MarkerInfo)tableMarkers[i];
                            if (marker.Kind == MarkerKind.Field)
                            {
                                value = data[marker.ColumnIndex];
                                this.WriteValue(marker, sheet, marker.NextRow, marker.NextColumn, value);
                                // With afia 2, records starting at column 3 land in columns 3, 6
                                // and 9.
                                marker.NextColumn += marker.afia + 1;
                            }
                            else if (marker.Kind == MarkerKind.RowFormula)
                            {
                                this.WriteFormula(marker, sheet, marker.NextRow, marker.NextColumn);
                                marker.NextColumn += 1 + marker.afia;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inserts count columns after the marker cell, or after the right edge of a GetMergedRegions
        /// range that contains the cell.
        /// </summary>
        private void InsertColumnsAfter(Worksheet2 sheet, MarkerInfo marker, Cell cell, int count)
        {
            // Example: a marker at column 2 inside a merged range over columns 2 to 4 inserts from
            // column 5. Without a merged range, it inserts from column 3.
            int column = cell.GetColumn() + 1;
            for (int i = 0; i < sheet.GetMergedRegions().Count; i++)
            {
                Extent range = sheet.GetMergedRegions().GetRegion(i);
                if (range.RowStart <= cell.GetRow() && range.RowEnd >= cell.GetRow() && range.ColumnStart <= cell.GetColumn() && range.ColumnEnd >= cell.GetColumn())
                {
                    column = range.ColumnEnd + 1;
                    break;
                }
            }

            // afhw selects the path through the cell store and the column layout. Without afhw,
            // sheet.InsertRows is called with the column and count.
            if (marker.afhw)
            {
                sheet.CellStore().InsertSpace(column, count);
                if (column <= sheet.GetLastColumnIndex())
                    sheet.SetLastColumnIndex((short)(sheet.GetLastColumnIndex() + count));
                sheet.GetCellStore().InsertColumns(column, count);
            }
            else
            {
                sheet.InsertRows(column, count);
            }

            // References are shifted as columns, not rows, with row -1 and starting from the
            // column left of the insertion.
            this.ShiftReferences(sheet, -1, column - 1, false, count);
        }

        /// <summary>
        /// Adjusts stored formula references after an insertion. It covers every cell formula on
        /// this sheet, the category and value references of every chart series in the windows of
        /// every sheet in the collection, and every named item. Cell formulas and names get row and
        /// column as given, with -1 for the axis not in use. Chart series get 0, 0 and a flag
        /// telling whether the chart's sheet is this sheet.
        /// </summary>
        private void ShiftReferences(Worksheet2 sheet, int row, int column, bool shiftRows, int count)
        {
            for (int r = 0; r < sheet.CellStore().Count; r++)
            {
                EventList cells = sheet.CellStore().RunAt(r);
                for (int c = 0; c < cells.EventCount(); c++)
                {
                    Cell cell = cells.GetEventAt(c);
                    if (cell.GetFormulaBytes() != null)
                        PayloadCodec.WriteFlags(sheet.Sheet(), true, row, column, shiftRows, count, -1, -1, cell.GetFormulaBytes());
                }
            }

            for (int s = 0; s < sheet.GetPageSetup().Count; s++)
            {
                Sheet other = sheet.GetPageSetup().GetSheet(s);
                WindowCollection windows = other.Windows();
                for (int w = 0; w < windows.Count; w++)
                {
                    ChartModel2 chart = windows.GetWindowAt(w);
                    for (int k = 0; k < chart.GetSeriesCollection().Count; k++)
                    {
                        ae.Cell series = chart.GetSeriesCollection().Get(k);
                        if (series.GetCategories() != null && series.GetCategories().imethod_4() != null)
                            PayloadCodec.WriteFlags(sheet.Sheet(), (object)other == (object)sheet.Sheet(), 0, 0, shiftRows, count, -1, -1, series.GetCategories().imethod_4());
                        if (series.GetValues() != null && series.GetValues().imethod_4() != null)
                            PayloadCodec.WriteFlags(sheet.Sheet(), (object)other == (object)sheet.Sheet(), 0, 0, shiftRows, count, -1, -1, series.GetValues().imethod_4());
                    }
                }
            }

            NamedItemCollection names = sheet.GetPageSetup().GetNamedItems();
            for (int k = 0; k < names.Count; k++)
            {
                PokemonRecord name = names.GetItemAt(k);
                if (name.GetRawData() != null)
                    PayloadCodec.WriteFlags(sheet.Sheet(), false, row, column, shiftRows, count, -1, -1, name.GetRawData());
            }
        }

        /// <summary>
        /// Inserts the specified number of rows below the given row.
        /// </summary>
        private void InsertRowsBelow(Worksheet2 sheet, int row, int count)
        {
            // Rows go in at row + 1, so the template row itself stays and the new rows follow it.
            sheet.InsertColumnsWithReferences(row + 1, count, this.preserveFormulas);

            this.ShiftReferences(sheet, row, -1, true, count);

            if (sheet.GetMergedRegions().Count != 0)
            {
                if (this.insertedRanges == null)
                {
                    this.insertedRanges = new ArrayList();
                }
                else
                {
                    // Earlier entries further down move with the insertion: an entry at row 20
                    // becomes 23 when 3 rows go in below row 5. Entries at or above row stay where
                    // they are.
                    for (int k = 0; k < this.insertedRanges.Count; k++)
                    {
                        InsertedRange inserted = (InsertedRange)this.insertedRanges[k];
                        if (inserted.afhp > row)
                            inserted.afhp += count;
                    }
                }
                // Each insertion on a sheet with merged regions is recorded, so CollectMarkers can
                // copy one-row merged ranges onto the new rows.
                this.insertedRanges.Add(new InsertedRange(count, row));
            }

            if (sheet.Sheet().EnsureOutline().Count != 0)
            {
                ConditionList conditions = sheet.Sheet().EnsureOutline();
                for (int l = 0; l < conditions.Count; l++)
                {
                    ActionKey condition = conditions.GetAt(l);
                    // Only entries whose LastRow() equals row itself move down by count.
                    if (condition.LastRow() == row)
                        condition.SetLastRow(condition.LastRow() + count);
                }
            }

            if (sheet.GetPageSetup().GetPivotCaches().Count != 0)
            {
                for (int m = 0; m < sheet.GetPageSetup().GetPivotCaches().Count; m++)
                    sheet.GetPageSetup().GetPivotCaches().GetEntry(m).AdjustRangesForInsert(row, count, sheet.Sheet());
            }
        }

        /// <summary>
        /// Gets the names of the data sources of the workbook.
        /// </summary>
        public string[] GetDataSourceNames()
        {
            return this.workbook.Worksheets().SharedStringTable.GetTexts();
        }

        /// <summary>
        /// Sets the connection used to load marker data.
        /// </summary>
        /// <param name="connection">The datasource connection <see cref="OleDbConnection"/></param>
        public void SetOleDbConnection(OleDbConnection connection)
        {
            // Both setters share one field, so the last connection set is the one used.
            this.connection = connection;
        }

        /// <summary>
        /// Sets the connection used to load marker data.
        /// </summary>
        /// <param name="connection">The datasource connection <see cref="SqlConnection"/></param>
        public void SetSqlConnection(SqlConnection connection)
        {
            this.connection = connection;
        }

        /// <summary>
        /// Removes and returns the markers of the given data source together with the row formula markers.
        /// </summary>
        private ArrayList ExtractMarkers(ArrayList markers, string tableName, bool includeRowFormulas, out bool hasGroup)
        {
            ArrayList result = new ArrayList();
            hasGroup = false;
            for (int i = 0; i < markers.Count; i++)
            {
                MarkerInfo marker = (MarkerInfo)markers[i];
                // Row formula markers are taken whatever their source, so the first source
                // extracted receives all of them.
                if (marker.Kind == MarkerKind.RowFormula)
                {
                    if (includeRowFormulas)
                    {
                        result.Add(marker);
                        markers.RemoveAt(i--);
                    }
                    continue;
                }

                // Source names are compared ignoring case.
                if (string.Compare(tableName, marker.SourceName, true) == 0)
                {
                    result.Add(marker);
                    markers.RemoveAt(i--);
                }

                // hasGroup is tested on every non-row-formula marker scanned, whether or not it
                // was taken.
                if (marker.afig)
                    hasGroup = true;
            }
            return result;
        }

        /// <summary>
        /// Removes a data source entry.
        /// </summary>
        /// <param name="tableName">Name of the data source to remove.</param>
        private void RemoveDataSource(string tableName)
        {
            // Removing a name that is not present does nothing.
            this.dataSources.Remove(tableName.ToUpper());
        }

        /// <summary>
        /// Adds a data source entry.
        /// </summary>
        /// <param name="tableName">Name of the data source.</param>
        /// <param name="data">The data.</param>
        private void AddDataSource(string tableName, DataCursor data)
        {
            // ToUpper makes names that differ only in case collide, so Orders and ORDERS cannot
            // both be added.
            this.dataSources.Add(tableName.ToUpper(), data);
        }

        /// <summary>
        /// Returns the data source with the specified name.
        /// </summary>
        /// <param name="tableName">Name of the data source.</param>
        private DataCursor GetDataSource(string tableName)
        {
            // A missing name yields null from the Hashtable indexer.
            return (DataCursor)this.dataSources[tableName.ToUpper()];
        }

        /// <summary>
        /// Stores the current values of the group columns.
        /// </summary>
        private Hashtable UpdateGroupValues(Hashtable values, DataCursor data, ArrayList markers, int row)
        {
            // Values are keyed by column index ColumnIndex, so two group markers on the same column make
            // Add throw on the first record. A group opens at row only when it is closed and its
            // value is not empty.
            if (values == null)
            {
                values = new Hashtable();
                for (int i = 0; i < markers.Count; i++)
                {
                    MarkerInfo marker = (MarkerInfo)markers[i];
                    if (marker.afig)
                    {
                        object value = data[marker.ColumnIndex];
                        values.Add(marker.ColumnIndex, value);
                        if (marker.afii == -1 && !MarkerUtils.IsEmptyValue(value))
                            marker.afii = row;
                    }
                }
            }
            else
            {
                for (int i = 0; i < markers.Count; i++)
                {
                    MarkerInfo marker = (MarkerInfo)markers[i];
                    if (marker.afig)
                    {
                        object value = data[marker.ColumnIndex];
                        // Later records overwrite the stored value, and a group that is already
                        // open keeps its start row.
                        values[marker.ColumnIndex] = value;
                        if (marker.afii == -1 && !MarkerUtils.IsEmptyValue(value))
                            marker.afii = row;
                    }
                }
            }
            return values;
        }
    }
}
