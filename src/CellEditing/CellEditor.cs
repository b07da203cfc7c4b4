/*
 * Searches the active sheet of every sheet in a workbook, rewrites the cells that match a
 * criterion and returns how many matches it found. Each public operation walks the same three
 * levels: sheets by index, the runs in that sheet's cell store, and the cells inside each run.
 * Boolean and numeric matches take a plain new value. Text matches can be replaced by substring,
 * by a number, by an array spread down or to the right, or by a DataTable block. The options
 * object only affects ReplaceText; every other text match is an exact, case-sensitive comparison
 * of the cell's formatted text.
 */
using System;
using System.Data;

namespace CellEditing {
	internal class CellEditor {
		private Runtime2.Workbook2 workbook;
		/// <summary>
		/// Read only by ReplaceText, through GetMatchCase and GetMatchEntireCell.
		/// </summary>
		private anp.EditOptions options;
		
		internal CellEditor(Runtime2.Workbook2 workbook) {
            this.workbook = workbook;
            options = new anp.EditOptions();
			// The single-argument constructor turns on SetMatchCase; the other uses the given options as
			// they are.
			options.SetMatchCase(true);
		}
		
		/// <summary>
		/// The caller's options object is stored by reference, so later changes to it affect
		/// ReplaceText.
		/// </summary>
		internal CellEditor(Runtime2.Workbook2 workbook, anp.EditOptions options) {
            this.workbook = workbook;
            this.options = options;
		}
		
		/// <summary>
		/// Replaces each Boolean cell whose value equals match with name through SetValue, which
		/// takes any object; the result counts the cells replaced across all sheets.
		/// </summary>
		internal int  SetFlaggedValues(bool match, object name)
		{
            int count = 0;

            for (int j = 0; j < workbook.Count; j++)
            {
                // Only the active sheet returned for each sheet index is searched.
                CellRuns.RunCollection it = workbook.GetSheet(j).GetActiveSheet().CellStore();

                for (int k = 0; k < it.Count; k++)
                {
                    // Each run is cast to EventList so its cells can be walked with EventCount and
                    // GetEventAt.
                    App.Sequencing.EventList cell = (App.Sequencing.EventList)it.RunAt(k);

                    for (int l = 0; l < cell.EventCount(); l++)
                    {
                        Evaluation2.Cell addr = cell.GetEventAt(l);
                        if (addr.GetKind() == atb.CellType.Boolean && addr.GetBoolValue() == match)
                        {
                            addr.SetValue(name);
                            count++;
                        }
                    }
                }
            }
            
			return count;
		}
		
		/// <summary>
		/// Number and Integer cells are both compared through GetIntValue, so a Number cell matches
		/// on that integer result, not on its full stored value.
		/// </summary>
		internal int  SetValuesByIndex(int match, object name)
		{
            int count = 0;
            
            for (int j = 0; j < workbook.Count; j++)
            {
                CellRuns.RunCollection it = workbook.GetSheet(j).GetActiveSheet().CellStore();
                
                for (int k = 0; k < it.Count; k++)
                {
                    App.Sequencing.EventList cell = (App.Sequencing.EventList)it.RunAt(k);
                    
                    for (int l = 0; l < cell.EventCount(); l++)
                    {
                        Evaluation2.Cell addr = cell.GetEventAt(l);
                        if ((addr.GetKind() == atb.CellType.Number || addr.GetKind() == atb.CellType.Integer) && addr.GetIntValue() == match)
                        {
                            count++;
                            addr.SetValue(name);
                        }
                        
                    }
                }
            }
            return count;
		}
		
		/// <summary>
		/// When GetMatchCase() is false, match is uppercased once here and each cell's text per cell,
		/// giving a case-insensitive comparison.
		/// </summary>
		internal int  ReplaceText(string match, string name)
		{
            if (!this.options.GetMatchCase())
                match = match.ToUpper();

            int count = 0;

            for (int j = 0; j < workbook.Count; j++)
            {
                CellRuns.RunCollection it = workbook.GetSheet(j).GetActiveSheet().CellStore();

                for (int k = 0; k < it.Count; k++)
                {
                    App.Sequencing.EventList cr = (App.Sequencing.EventList)it.RunAt(k);

                    for (int l = 0; l < cr.EventCount(); l++)
                    {
                        Evaluation2.Cell addr = cr.GetEventAt(l);
                        if (addr.GetKind() != atb.CellType.Text)
                            continue;
                        // The comparison uses the formatted text, so the text as shown is what
                        // must match.
                        string s = addr.GetFormattedText();
                        // With GetMatchEntireCell() set, only text equal to match as a whole is replaced, and
                        // the continue keeps the substring logic from running.
                        if (options.GetMatchEntireCell())
                        {
                            // Whole-cell mode compares s directly when case matters, and
                            // s.ToUpper() against the uppercased match otherwise; either hit sets
                            // the whole text to name.
                            if (options.GetMatchCase())
                            {
                                if (s == match)
                                {
                                    addr.SetText(name);
                                    count++;
                                }
                            }
                            else if (s.ToUpper() == match)
                            {
                                addr.SetText(name);
                                count++;
                            }
                            continue;
                        }

                        if (options.GetMatchCase())
                        {
                            // In case-sensitive substring mode Replace changes every occurrence in
                            // the cell, yet count goes up once per cell; e.g. "a-a" with match "a"
                            // and name "b" becomes "b-b" and adds 1.
                            if (s.IndexOf(match) != -1)
                            {
                        
                                {
                                    addr.SetText(s.Replace(match, name));
                                    count++;
                                }
                            }
                        }
                        else
                        {
                            String us = s.ToUpper();
                            // The length check keeps an empty match out of the scan below, where
                            // IndexOf would return st each time and st would never advance.
                            if (match.Length > 0 && us.IndexOf(match) != -1)
                            {
                                // Positions are found in the uppercased copy but slices are cut
                                // from the original s, so unmatched text keeps its case; this
                                // relies on ToUpper leaving each character at the same index.
                                // Example: s "Foo foo", match "FOO", name "x": hits at 0 and 4, st
                                // goes to 3 then 7, result "x x".
                                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                                int st = 0;
                                int pos;
                                while ((pos = us.IndexOf(match, st)) != -1)
                                {
                                    sb.Append(s.Substring(st, (pos) - (st)));
                                    sb.Append(name);
                                    st = pos + match.Length;
                                }
                                sb.Append(s.Substring(st, s.Length - st));

                                // As in the other branch, one cell counts once however many
                                // occurrences it had.
                                count++;
                                addr.SetText(sb.ToString());
                            }
                        }
                    }
                }
            }
            return count;
        }
		
		/// <summary>
		/// Turns text cells whose formatted text equals match, case-sensitively and ignoring
		/// options, into integer cells holding name.
		/// </summary>
		internal int  SetIntegerWhere(string match, int name)
		{
            int count = 0;
            
            for (int j = 0; j < workbook.Count; j++)
            {
                CellRuns.RunCollection it = workbook.GetSheet(j).GetActiveSheet().CellStore();
                
                for (int k = 0; k < it.Count; k++)
                {
                    App.Sequencing.EventList cell = (App.Sequencing.EventList)it.RunAt(k);
                    
                    for (int l = 0; l < cell.EventCount(); l++)
                    {
                        Evaluation2.Cell addr = cell.GetEventAt(l);
                        if (addr.GetKind() != atb.CellType.Text)
                            continue;
                        // Exact string equality: "Total" matches neither "total" nor " Total".
                        if (addr.GetFormattedText() == match)
                        {
                            count++;
                            addr.SetIntValue(name);
                        }
                        
                    }
                }
            }
            return count;
        }
		
		/// <summary>
		/// Same match as SetIntegerWhere; the matched text cell becomes a double cell holding name.
		/// </summary>
		internal int  SetDoubleWhere(string match, double name)
		{
            int count = 0;
            
            for (int j = 0; j < workbook.Count; j++)
            {
                CellRuns.RunCollection it = workbook.GetSheet(j).GetActiveSheet().CellStore();
                
                for (int k = 0; k < it.Count; k++)
                {
                    App.Sequencing.EventList cell = (App.Sequencing.EventList)it.RunAt(k);
                    
                    for (int l = 0; l < cell.EventCount(); l++)
                    {
                        Evaluation2.Cell addr = cell.GetEventAt(l);
                        if (addr.GetKind() != atb.CellType.Text)
                            continue;
                        if (addr.GetFormattedText() == match)
                        {
                            count++;
                            addr.SetDoubleValue(name);
                        }
                        
                    }
                }
            }
            return count;
        }
		
		/// <summary>
		/// Treats each text cell equal to match as an anchor. The anchor receives name[0], and the
		/// remaining values go into the cells below it when vertical is true, or into the cells to
		/// its right otherwise. name must have at least one element, since name[0] is read for
		/// every match. The count is the number of anchors, not the number of cells written.
		/// </summary>
		public int  FillDoubleRange(string match, double[] name, bool vertical)
		{
            int count = 0;
            
            for (int j = 0; j < workbook.Count; j++)
            {
                CellRuns.RunCollection it = workbook.GetSheet(j).GetActiveSheet().CellStore();
                // The worksheet is kept beside its cell store so neighbouring cells can be
                // resolved by row and column.
                Spreadsheet5.Worksheet2 cur = workbook.GetSheet(j).GetActiveSheet();
                
                for (int k = 0; k < it.Count; k++)
                {
                    App.Sequencing.EventList cell = (App.Sequencing.EventList)it.RunAt(k);
                    
                    for (int l = 0; l < cell.EventCount(); l++)
                    {
                        Evaluation2.Cell addr = cell.GetEventAt(l);
                        // Anchors must be Text cells whose formatted text equals match exactly;
                        // the case options play no part here.
                        if (addr.GetKind() != atb.CellType.Text || addr.GetFormattedText() != match)
                            continue;
                        
                        count++;
                        
                        // Writing name[0] turns the anchor from a text cell into a number cell.
                        addr.SetDoubleValue(name[0]);
                        
                        // Read after the anchor is written; filled cells that have no stored style
                        // (-1) inherit this index, while cells with their own style keep it.
                        int oldFlags = addr.GetStoredStyleIndex();
                        
                        if (vertical)
                        {
                            // Example: for an anchor at row 5 with three values, i runs over 6 and
                            // 7, and name[i - row + 1] picks name[1] and name[2].
                            int row = addr.GetRow() + 1;
                            int col = addr.GetColumn();
                            
                            // The upper bound row + name.Length - 1 writes exactly name.Length - 1
                            // cells, so a one-element array fills only the anchor.
                            for (int i = row; i < row + name.Length - 1; i++)
                            {
                                // Rows past 16384 are skipped without writing, and the loop runs
                                // on to its end.
                                if (i > 16384)
                                    continue;
                                addr = cur.ResolveCell(i, col, false);
                                addr.SetDoubleValue(name[i - row + 1]);
                                if (addr.GetStoredStyleIndex() == - 1)
                                    addr.SetStoredStyleIndex(oldFlags);
                            }
                        }
                        else
                        {
                            int row = addr.GetRow();
                            // An anchor in column 255 gets no horizontal fill; otherwise column +
                            // 1 is at most 255 and fits the byte i. Example: an anchor at column 3
                            // with four values writes columns 4, 5 and 6 from name[1] to name[3].
                            if (addr.GetColumn() < 255)
                            {
                                byte i = (byte) (addr.GetColumn() + 1);
                                for (int k1 = i; k1 < i + name.Length - 1; k1++)
                                {
                                    // Columns past 0xFF are skipped, so values that would land
                                    // there are dropped.
                                    if (k1 <= 0xFF)
                                    {
                                        addr = cur.ResolveCell(row, k1, false);
                                        addr.SetDoubleValue(name[k1 - i + 1]);
                                        if (addr.GetStoredStyleIndex() == - 1)
                                            addr.SetStoredStyleIndex(oldFlags);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return count;
		}
		
		/// <summary>
		/// Same anchor, direction, bounds and style rules as FillDoubleRange, with integer values
		/// written through SetIntValue.
		/// </summary>
		public int  FillIntegerRange(string match, int[] name, bool vertical)
		{
            int count = 0;
            
            for (int j = 0; j < workbook.Count; j++)
            {
                CellRuns.RunCollection it = workbook.GetSheet(j).GetActiveSheet().CellStore();
                Spreadsheet5.Worksheet2 cur = workbook.GetSheet(j).GetActiveSheet();
                
                for (int k = 0; k < it.Count; k++)
                {
                    App.Sequencing.EventList cell = (App.Sequencing.EventList)it.RunAt(k);
                    
                    for (int l = 0; l < cell.EventCount(); l++)
                    {
                        Evaluation2.Cell addr = cell.GetEventAt(l);
                        if (addr.GetKind() != atb.CellType.Text || addr.GetFormattedText() != match)
                            continue;
                        
                        count++;
                        
                        addr.SetIntValue(name[0]);
                        
                        int oldFlags = addr.GetStoredStyleIndex();
                        
                        if (vertical)
                        {
                            int row = addr.GetRow() + 1;
                            int col = addr.GetColumn();
                            
                            for (int i = row; i < row + name.Length - 1; i++)
                            {
                                if (i > 16384)
                                    continue;
                                addr = cur.ResolveCell(i, col, false);
                                addr.SetIntValue(name[i - row + 1]);
                                if (addr.GetStoredStyleIndex() == - 1)
                                    addr.SetStoredStyleIndex(oldFlags);
                            }
                        }
                        else
                        {
                            int row = addr.GetRow();
                            if (addr.GetColumn() < 255)
                            {
                                byte i = (byte) (addr.GetColumn() + 1);
                                for (int k1 = i; k1 < i + name.Length - 1; k1++)
                                {
                                    if (k1 <= 0xFF)
                                    {
                                        addr = cur.ResolveCell(row, k1, false);
                                        addr.SetIntValue(name[k1 - i + 1]);
                                        if (addr.GetStoredStyleIndex() == - 1)
                                            addr.SetStoredStyleIndex(oldFlags);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return count;
        }
		
		/// <summary>
		/// Same fill as FillDoubleRange for strings, except that a null string at any used index
		/// makes the whole call return 0 at once.
		/// </summary>
		internal int  FillTextRange(string match, string[] name, bool vertical)
		{
            int count = 0;
            
            for (int j = 0; j < workbook.Count; j++)
            {
                CellRuns.RunCollection it = workbook.GetSheet(j).GetActiveSheet().CellStore();
                Spreadsheet5.Worksheet2 cur = workbook.GetSheet(j).GetActiveSheet();
                
                for (int k = 0; k < it.Count; k++)
                {
                    App.Sequencing.EventList cell = (App.Sequencing.EventList)it.RunAt(k);
                    
                    for (int l = 0; l < cell.EventCount(); l++)
                    {
                        Evaluation2.Cell addr = cell.GetEventAt(l);
                        if (addr.GetKind() != atb.CellType.Text || addr.GetFormattedText() != match)
                            continue;
                        
                        count++;
                        
                        // This check comes before SetText, so a null name[0] leaves the anchor as
                        // it was.
                        if (name[0] == null)
                            return 0;
                        addr.SetText(name[0]);
                        
                        int oldFlags = addr.GetStoredStyleIndex();
                        
                        if (vertical)
                        {
                            int row = addr.GetRow() + 1;
                            int col = addr.GetColumn();
                            
                            for (int i = row; i < row + name.Length - 1; i++)
                            {
                                if (i > 16384)
                                    continue;
                                addr = cur.ResolveCell(i, col, false);
                                // Checked before SetText: entries before the null have already
                                // been written when the method returns 0.
                                if (name[i - row + 1] == null)
                                    return 0;
                                addr.SetText(name[i - row + 1]);
                                if (addr.GetStoredStyleIndex() == - 1)
                                    addr.SetStoredStyleIndex(oldFlags);
                            }
                        }
                        else
                        {
                            int row = addr.GetRow();
                            if (addr.GetColumn() < 255)
                            {
                                byte i = (byte) (addr.GetColumn() + 1);
                                for (int k1 = i; k1 < i + name.Length - 1; k1++)
                                {
                                    if (k1 <= 0xFF)
                                    {
                                        addr = cur.ResolveCell(row, k1, false);
                                        if (name[k1 - i + 1] == null)
                                            return 0;
                                        addr.SetText(name[k1 - i + 1]);
                                        if (addr.GetStoredStyleIndex() == - 1)
                                            addr.SetStoredStyleIndex(oldFlags);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return count;
		}
		
		/// <summary>
		/// Each text cell equal to match becomes the top-left corner of the table's values, written
		/// by FillFromTable; the count is the number of such corners.
		/// </summary>
		internal int  ApplyTableWhere(string match, DataTable name)
		{
            int count = 0;

            for (int j = 0; j < workbook.Count; j++)
            {
                CellRuns.RunCollection it = workbook.GetSheet(j).GetActiveSheet().CellStore();

                for (int k = 0; k < it.Count; k++)
                {
                    App.Sequencing.EventList cell = (App.Sequencing.EventList)it.RunAt(k);

                    for (int l = 0; l < cell.EventCount(); l++)
                    {
                        Evaluation2.Cell addr = cell.GetEventAt(l);
                        if (addr.GetKind() != atb.CellType.Text || addr.GetFormattedText() != match)
                            continue;

                        // FillFromTable may overwrite the matched cell itself with the table's
                        // first value.
                        this.FillFromTable(addr, name);
                        count++;
                    }
                }
            }

            return count;
        }
		
		/// <summary>
		/// Copies the table row by row into the sheet, starting at start's position. Rows are
		/// clipped so row + count stays within 65535, and columns so column + count stays within
		/// 255. Example: a start at row 65530 with 10 table rows copies only 5.
		/// </summary>
		private void  FillFromTable(Evaluation2.Cell start, DataTable name)
		{
            int lin = start.GetRow();
            int coln = start.GetColumn();
            
            int y;
            if (name.Rows.Count + lin <= 65535)
                y = name.Rows.Count;
            else
                y = 65535 - lin;
            
            int x;
            if (name.Columns.Count + coln <= 255)
                x = name.Columns.Count;
            else
                x = 255 - coln;
            
            // Target cells are resolved on the start cell's own sheet.
            Spreadsheet5.Worksheet2 ct = start.GetSheet();
            
            // Table row i and column j land on sheet row lin + i and column coln + j, so row 0,
            // column 0 is the start cell.
            for (int i = 0; i < y; i++)
            {
                DataRow dataRow = name.Rows[i];
                for (int j = 0; j < x; j++)
                {
                    DataColumn dataColumn = name.Columns[j];
                    // Null fields write nothing, so the cell keeps its old content; a null in row
                    // 0, column 0 leaves the matched placeholder text in place.
                    if (!dataRow.IsNull(dataColumn))
                    {
                        Evaluation2.Cell addr = ct.ResolveCell(lin + i, coln + j, false);
                        
                        object obj = dataRow[dataColumn];
                        
                        System.Type ty = obj.GetType();
                        // The value's runtime TypeCode picks the setter, so the cell type follows
                        // the column's .NET type.
                        switch (System.Type.GetTypeCode(ty))
                        {
                            
                            case System.TypeCode.Empty: 
                            case System.TypeCode.DBNull: 
                                break;

                            case System.TypeCode.Boolean: 
                                addr.SetBoolValue((System.Boolean) obj);
                                break;

                            case System.TypeCode.Char: 
                                // A char is stored as its numeric code.
                                addr.SetIntValue((System.Char) obj);
                                break;

                            case System.TypeCode.SByte: 
                                addr.SetIntValue((System.SByte) obj);
                                break;

                            case System.TypeCode.Byte: 
                                addr.SetIntValue((System.Byte) obj);
                                break;

                            case System.TypeCode.Int16: 
                                addr.SetIntValue((System.Int16) obj);
                                break;

                            case System.TypeCode.UInt16: 
                                addr.SetIntValue((System.UInt16) obj);
                                break;

                            case System.TypeCode.Int32: 
                                addr.SetIntValue((System.Int32) obj);
                                break;

                            case System.TypeCode.UInt32: 
                                // Unsigned and 64-bit values above 536870911 are written as
                                // doubles, and the rest are narrowed to Int32 and written as
                                // integers; e.g. 600000000 becomes a double and 42 an int.
                                if ((System.UInt32) obj > 536870911)
                                {
                                    addr.SetDoubleValue((System.UInt32) obj);
                                }
                                else
                                {
                                    addr.SetIntValue((System.Int32) (System.UInt32) obj);
                                }
                                break;

                            case System.TypeCode.Int64: 
                                if ((System.Int64) obj > 536870911)
                                {
                                    addr.SetDoubleValue((System.Int64) obj);
                                    
                                }
                                else
                                {
                                    addr.SetIntValue((System.Int32) (System.Int64) obj);
                                }
                                break;

                            case System.TypeCode.UInt64: 
                                if ((System.UInt64) obj > 536870911)
                                {
                                    addr.SetDoubleValue((System.UInt64) obj);
                                }
                                else
                                {
                                    addr.SetIntValue((System.Int32) (System.UInt64) obj);
                                }
                                break;

                            case System.TypeCode.Single: 
                                addr.SetDoubleValue((System.Single) obj);
                                break;

                            case System.TypeCode.Double: 
                                addr.SetDoubleValue((System.Double) obj);
                                break;

                            case System.TypeCode.Decimal: 
                                // decimal becomes double, so digits beyond double precision are
                                // lost.
                                addr.SetDoubleValue((double) (System.Decimal) obj);
                                break;

                            case System.TypeCode.DateTime: 
                                addr.SetDateValue((System.DateTime) obj);
                                // A clone of the cell's style gets number format index 14 and is
                                // assigned back after the date value is set.
                                Formatting3.CellStyle fm = addr.CloneStyle();
                                fm.SetNumberFormatIndex(14);
                                addr.SetStyleIndex(fm);
                                break;

                            case System.TypeCode.String: 
                                addr.SetText((System.String) obj);
                                break;

                            default: 
                                // Types with no case above, such as Guid or byte arrays, are
                                // stored as their ToString text.
                                addr.SetText(obj.ToString());
                                break;
                            
                        }
                    }
                }
            }
        }
	}
}
