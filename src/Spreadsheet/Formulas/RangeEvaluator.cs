/*
 * Evaluates named-range formula entries in a workbook, and maps name indexes from one workbook to
 * another. ResolveSheetReference translates a source name index into a target script index,
 * recording in the caller's projectMap which target project each source project matched.
 * EvaluateFunction checks and parses a name entry into row and column bounds, then hands off to
 * GetCellValue for a single cell or to EvaluateBuiltinFunction for a rectangle.
 * EvaluateBuiltinFunction picks a special computation from the parent node's name, using a lazily
 * built name-to-id table. Otherwise it builds an object array and caches it in the caller's
 * Hashtable under the command and project.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;

using Runtime2;
using Storage.Records;
using Timelines;
using Links2;
using App.Charting.Expressions;
using px;
using id;
using bcm;
using bvo;
using ask;
using Config2;


namespace Spreadsheet.Formulas
{
    /// <summary>
    /// Stateless apart from the shared lookup table; the maps and caches it uses are owned and
    /// passed in by the caller.
    /// </summary>
    internal class RangeEvaluator
    {
        /// <summary>
        /// Runs in two stages: map the source project to a target project, then map the name. Both
        /// stages check the caller's Hashtable first and only fall back to a lookup on a miss.
        /// </summary>
        internal static int ResolveSheetReference(int nameIndex, Workbook2 source, Workbook2 target, Hashtable nameMap, Hashtable projectMap)
        {
            int sourceProject = source.getNames().getScriptProjectIndexByAlias((int)nameIndex);
            int targetProject = -1;
            // A Hashtable indexer returns null for a missing key, so null here means this source
            // project has not been mapped yet.
            if (projectMap[sourceProject] == null)
            {
                LinkTarget newP = source.getScripts().getScriptProject(sourceProject);
                String pName = null;
                // Projects of this kind are matched in the target by name, where other projects
                // are matched by the project object itself.
                if (newP.IsKindOne)
                {
                    pName = source.getConnectionManager().getReferencedFilePath();
                    // When no file path is set, the name is built from fixed strings, and
                    // isExcelFunc chooses which suffix is used.
                    if (pName == null || pName == "")
                        pName = FeatureFlags.GetString(378504) + (source.getConnectionManager().isExcelFunc() ? FeatureFlags.GetString(378530) : FeatureFlags.GetString(378518));
                    targetProject = target.getScripts().getScriptProjectIndexByName(pName);
                }
                else
                    targetProject = target.getScripts().getScriptProjectIndex(newP);
                // -1 means no matching project exists, so one is inserted into the target and its
                // new index is used instead.
                if (targetProject == -1)
                    targetProject = target.getScripts().insertProject(target, source, sourceProject, nameMap);
               // Recording the pair lets later calls for the same source project skip the lookup
               // and the insertion.
               projectMap.Add(sourceProject, targetProject); 
            }
            else
                targetProject = (int)projectMap[sourceProject];
            int scriptIndex = -1;
            // A mapping already in nameMap wins; otherwise the name is found in the target project
            // by the two keys of the source name.
            if (nameMap[nameIndex] == null)
            {
                SheetRange sQN = source.getNames().getScriptName(nameIndex);
                scriptIndex = target.getNames().getScriptIndex((ushort)targetProject, sQN.Key1, sQN.Key2);
            }
            else
                scriptIndex = (int)nameMap[nameIndex];
            return scriptIndex;
        }

        /// <summary>
        /// Returns a cell value, a computed result, an array or an ErrorValue; each failed check
        /// returns NotAvailable, except a short entry code, which returns Reference.
        /// </summary>
        internal static Object EvaluateFunction(FormulaNode node, Workbook2 workbook, int projectIndex, int rangeIndex, int entryIndex, bool isArray, Hashtable cache)
        {
            LinkTarget project = workbook.getScripts().getScriptProject(projectIndex);
            // The entry is used only when the project's kind equals the default NameScope and
            // entryIndex lies in [0, Items.Count).
            if ((project.Kind != default(NameScope)) || (project.Items == null) || (entryIndex < 0) || (entryIndex >= project.Items.Count))
                return ErrorValue.NotAvailable;
            NameEntry entry = (NameEntry) project.Items[(int) entryIndex];
            int firstRow = 0;
            int lastRow = 0;
            int firstCol = 0;
            int lastCol = 0;
            int qualIndex = 0;
            int sheetIndex = 0;
            // A missing code, or one of four characters or fewer, is treated as a broken
            // reference.
            if (((entry.getCode() == null) || (entry.getCode().Length <= 4)))
               return ErrorValue.Reference;
            if (!entry.getParsedQual(isArray, ref qualIndex, ref sheetIndex, ref firstRow, ref lastRow, ref firstCol, ref lastCol))
                    return ErrorValue.NotAvailable;
            // The rangeIndex argument is overwritten by the parsed qualifier, so the caller's
            // value is never used.
            rangeIndex = qualIndex;
            if ((project.Names == null) || (rangeIndex < 0) || (rangeIndex > project.Names.Length))
                return ErrorValue.NotAvailable;
            // A one-cell range such as rows 3..3 and columns 2..2 is read directly as the cell (3,
            // 2).
            if ((firstRow == lastRow) && (firstCol == lastCol))
            {
                return GetCellValue(workbook, projectIndex, rangeIndex, firstRow, firstCol);
            }
            // Upper-casing the command makes commands that differ only in case share one cache
            // entry downstream.
            return EvaluateBuiltinFunction(node, projectIndex, workbook, rangeIndex, firstRow, firstCol, lastRow, lastCol, cache, entry.getCommand().ToUpper());
        }
        /// <summary>
        /// When the parent node has a name listed in the lookup table, the matching special result
        /// is returned. Otherwise the path continues to the general array path below.
        /// </summary>
        internal static Object EvaluateBuiltinFunction(FormulaNode node, int projectIndex, Workbook2 workbook, int rangeIndex, int firstRow, int firstCol, int lastRow, int lastCol, Hashtable cache, string command)
        {
            LinkTarget project = workbook.getScripts().getScriptProject(projectIndex);
            if ((rangeIndex < 0) || (project.Names == null) || (rangeIndex > project.Names.Length))
                return ErrorValue.NotAvailable;
            RowSet rows = project.GetRowAt(rangeIndex);
            bool hasSamples = rows != null && rows.HasSamples;

            String functionName;
            if ((node.GetParent() != null) && ((functionName = node.GetParent().GetName()) != null))
            {
                // The table is built once and stored in a static field, so every later call reuses
                // it.
                if (cdo.LookupCache2.FunctionIds == null)
                {
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(18);
                    dictionary.Add("_ARRAY_SUM_", 0);
                    dictionary.Add("_BYCOLINDEX_", 1);
                    dictionary.Add("_BYCOLCOUNT_", 2);
                    dictionary.Add("_BYCOLARRAY_", 3);
                    dictionary.Add("_BYCOLAND_", 4);
                    dictionary.Add("_BYCOLOR_", 5);
                    dictionary.Add("_BYCOLSUM_", 6);
                    dictionary.Add("_BYCOLAVE_", 7);
                    dictionary.Add("_BYCOLMAX_", 8);
                    dictionary.Add("_BYCOLMIN_", 9);
                    dictionary.Add("_BYCOLPROD_", 10);
                    dictionary.Add("_BYCOLCOUNTA_", 11);
                    dictionary.Add("_BYCOLSTDEVP_", 12);
                    dictionary.Add("_BYCOLSTDEV_", 13);
                    dictionary.Add("_BYCOLSAMPLESTDEV_", 14);
                    dictionary.Add("_BYCOLVARP_", 15);
                    dictionary.Add("_BYCOLVAR_", 16);
                    dictionary.Add("_BYCOLSAMPLEVAR_", 17);
                    cdo.LookupCache2.FunctionIds = dictionary;
                }
                int functionId;
                // Names missing from the table skip the switch and fall through to the general
                // array path.
                if (cdo.LookupCache2.FunctionIds.TryGetValue(functionName, out functionId))
                    switch (functionId)
                    {
                        // Only double and Int32 cells are added; other values are ignored. lastRow
                        // is first clipped to the last stored key, so a request for rows 0..10
                        // with LastKey 6 sums rows 0..6.
                        case 0:
                            double sum = 0.0D;
                            if (hasSamples)
                            {
                                lastRow = lastRow > rows.LastKey ? rows.LastKey : lastRow;
                                for (int j = firstRow; j <= lastRow; j++)
                                {
                                    Record2 record = rows.FindSample(j);
                                    if (record != null)
                                    {
                                        for (int i = firstCol; i <= lastCol; i++)
                                        {
                                            Object val = record.FindValue(i);
                                            if (val != null)
                                            {
                                                if (val is double)
                                                    sum += ((double)val);
                                                else if (val is Int32)
                                                    sum += ((int)val);
                                            }
                                        }
                                    }
                                }
                            }
                            return sum;
                        // Column numbers are returned 1-based: firstCol 2 gives 3.0.
                        case 1:
                            return (double)(firstCol + 1);
                        // Inclusive width: columns 2..4 give 3.0.
                        case 2:
                            return (double)(lastCol - firstCol + 1);
                        // Counts non-null cells. When the parent name equals the configured
                        // string, every non-null cell counts; otherwise only double and Int32
                        // cells count.
                        case 3:
                        case 4:
                            {
                                double count = 0.0D;
                                bool countAll = node.GetParent().GetName() == FeatureFlags.GetString(378838);
                                for (int j = firstRow; j <= lastRow; j++)
                                {
                                    Record2 record = rows.FindSample(j);
                                    if (record != null)
                                    {
                                        for (int i = firstCol; i <= lastCol; i++)
                                        {
                                            Object val = record.FindValue(i);
                                            if (val != null)
                                            {
                                                if (countAll)
                                                    count++;
                                                else if (val is double)
                                                    count++;
                                                else if (val is Int32)
                                                    count++;
                                            }
                                        }
                                    }
                                }
                                return count;
                            }
                        // Returns a reference to the area, not its values, keeping the project and
                        // range so the area can be resolved later.
                        case 5:
                            {
                                RangeReference reference = new RangeReference();
                                reference.Area.FirstRow = firstRow;
                                reference.Area.LastRow = lastRow;
                                reference.Area.FirstColumn = firstCol;
                                reference.Area.LastColumn = lastCol;

                                reference.RangeIndex = rangeIndex;
                                reference.ProjectIndex = projectIndex;
                                return reference;
                            }
                        // Row numbers are returned 1-based: firstRow 0 gives 1.0.
                        case 6:
                            return (double)(firstRow + 1);
                        // Inclusive height: rows 5..9 give 5.0.
                        case 7:
                            return (double)(lastRow - firstRow + 1);
                        // All of these ids return the same raw numeric array for the area.
                        case 8:
                        case 9:
                        case 10:
                        case 11:
                        case 12:
                        case 13:
                        case 14:
                        case 15:
                        case 16:
                        case 17:
                            return ToNumericArray(rows, firstRow, firstCol, lastRow, lastCol);
                    } 
            }
            // General path: returns an object array with one row for every requested row, or null
            // when there are no samples.
            if ((rows != null) && rows.HasSamples)
            {
                // The key holds only the command and project index. So a second call with the same
                // command and project returns the first cached array, whatever bounds it asks for.
                string cacheKey = null;
                if ((Object)command != null)
                    cacheKey = command + "_" + projectIndex;
                if ((Object)command != null && cache[cacheKey] != null)
                    return cache[cacheKey];
                // Bounds are clamped to the stored keys. For example, a request for 0..20 over
                // keys 3..12 becomes 3..12, and the array has 10 rows.
                firstRow = firstRow < rows.FirstKey ? rows.FirstKey : firstRow;
                lastRow = lastRow > rows.LastKey ? rows.LastKey : lastRow;
                Object[][] values = new object[lastRow - firstRow + 1][];

                int offset = 0;
                // The walk starts at the first sample inside the range. It stops at the first
                // record id beyond lastRow, so it depends on the samples being in ascending id
                // order.
                int index = rows.FindIndexInRange(firstRow, lastRow);
                if (index != -1)
                    for (; index < rows.samples.Count; index++)
                    {
                        Record2 record = (Record2)rows.samples[index];
                        if (record.GetRecordId() > lastRow)
                        {
                            break;
                        }
                        // Record id 7 with firstRow 5 lands in slot 2.
                        offset = record.GetRecordId() - firstRow;
                        values[offset] = record.ReadObjects(firstCol, lastCol);
                    }

                // Rows that have no sample get an empty row of full width, so no slot stays null.
                offset = 0;
                for (; offset < values.Length; offset++)
                    if (values[offset] == null)
                        values[offset] = new object[lastCol - firstCol + 1];

                // The array itself is stored, so later cache hits return the same instance.
                if ((Object)command != null)
                    cache.Add(cacheKey, values);

                return values;
            }
            return null;
        }
        /// <summary>
        /// Returns NotAvailable for a range index outside the checked bounds, and null when the
        /// range has no row set.
        /// </summary>
        internal static object GetCellValue(Workbook2 workbook, int projectIndex, int rangeIndex, int row, int column)
        {
            LinkTarget project = workbook.getScripts().getScriptProject(projectIndex);
            if (rangeIndex >= 0 && project.Names != null && rangeIndex <= project.Names.Length)
            {
                RowSet rows = project.GetRowAt(rangeIndex);
                if (rows == null)
                    return null;
                return rows.GetValueAt(row, column);
            }
            return ErrorValue.NotAvailable;
        }
        /// <summary>
        /// Builds a lastRow-firstRow+1 by lastCol-firstCol+1 grid of doubles. Missing rows, or a
        /// missing row set, give rows of zeros, so rows 2..4 by columns 0..1 always yields three
        /// arrays of length 2.
        /// </summary>
        internal static object ToNumericArray(RowSet rows, int firstRow, int firstCol, int lastRow, int lastCol)
        {
            double[][] values = new double[lastRow - firstRow + 1][];
            if (rows != null && rows.HasSamples)
            {
                for (int i = firstRow; i <= lastRow; i++)
                {
                    Record2 record = rows.FindSample(i);
                    if (record != null) values[i - firstRow] = record.ReadDoubles(firstCol, lastCol);
                }

                // Fills the gaps left by row numbers that have no sample.
                for (int j = 0; j <= lastRow - firstRow; j++)
                    if (values[j] == null)
                        values[j] = new double[lastCol - firstCol + 1];
                return values;
            }

            // With no samples, every row is zero-filled.
            for (int i = 0; i <= lastRow - firstRow; i++)
                values[i] = new double[lastCol - firstCol + 1];

            return values;
        }
        /// <summary>
        /// Same shape and gap-filling as ToNumericArray, but cells are read as objects, so empty
        /// cells are null rather than 0.0.
        /// </summary>
        internal static object[][] ToObjectArray(RowSet rows, int firstRow, int firstCol, int lastRow, int lastCol)
        {
            object[][] values = new object[lastRow - firstRow + 1][];
            if (rows != null && rows.HasSamples)
            {
                for (int i = firstRow; i <= lastRow; i++)
                {
                    Record2 record = rows.FindSample(i);
                    if (record != null) values[i - firstRow] = record.ReadObjects(firstCol, lastCol);
                }

                for (int j = 0; j <= lastRow - firstRow; j++)
                    if (values[j] == null)
                        values[j] = new object[lastCol - firstCol + 1];
                return values;
            }

            for (int i = 0; i <= lastRow - firstRow; i++)
                values[i] = new object[lastCol - firstCol + 1];

            return values;
        }
    }
}
