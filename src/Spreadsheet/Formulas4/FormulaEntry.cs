/*
 * Holds one cell's formula: its token bytes, kept source text, cached result, and a single
 * reference that is either a SurfaceBuffer (shared or array definition) or an ArchiveEntry (name
 * definition). A flags byte packs a 4-bit kind with shared and array bits. SheetWriter reads the
 * tokens, the cached value and the reference to choose which records to write. CopyFrom and
 * TryCopyFrom fill the entry from another cell or entry, converting tokens when the sheet or
 * workbook differs.
 */
using System;
using System.Collections;
using Display2;
using Drawing2;
using Evaluation2;
using FormulaEvaluation;
using Identity;
using Serialization2;
using Spreadsheet5;

namespace Spreadsheet.Formulas4
{
    /// <summary>
    /// Formula tokens of a cell with its cached value and shared or array definition.
    /// </summary>
    internal class FormulaEntry
    {
        internal byte[] formulaBytes;
        internal string sourceName;
        internal object cachedValue;
        /// <summary>
        /// Only one definition is kept, so setting a shared definition replaces a name definition
        /// and vice versa.
        /// </summary>
        internal object formulaReference;
        /// <summary>
        /// Bits 0 to 3 hold the kind, 0x10 is the shared flag and 0x20 is the array flag.
        /// </summary>
        internal byte flags;

        /// <summary>
        /// The reference is returned only when it is a SurfaceBuffer. A locked buffer marks an
        /// array formula and an unlocked one a shared formula.
        /// </summary>
        internal SurfaceBuffer GetSharedDefinition()
        {
            if (this.formulaReference != null && this.formulaReference is SurfaceBuffer)
            {
                return (SurfaceBuffer)this.formulaReference;
            }
            return null;
        }

        internal void SetSharedDefinition(SurfaceBuffer value)
        {
            this.formulaReference = value;
        }

        internal ArchiveEntry GetNameDefinition()
        {
            if (this.formulaReference != null && this.formulaReference is ArchiveEntry)
            {
                return (ArchiveEntry)this.formulaReference;
            }
            return null;
        }

        internal void SetNameDefinition(ArchiveEntry value)
        {
            this.formulaReference = value;
        }

        internal byte GetKind()
        {
            return (byte)(flags & 15);
        }

        /// <summary>
        /// Clears the low four bits and ORs in value, so value must be below 16. Flags 0x35 with
        /// SetKind(2) give 0x32, while a larger value would also set the flag bits.
        /// </summary>
        internal void SetKind(byte value)
        {
            this.flags &= 240;
            this.flags |= value;
        }

        internal bool HasSharedFlag()
        {
            return (flags & 0x10) != 0;
        }

        /// <summary>
        /// 239 clears only bit 0x10, which is then set again when value is true.
        /// </summary>
        internal void SetSharedFlag(bool value)
        {
            flags &= 239;
            if (value)
            {
                flags |= 0x10;
            }
        }

        internal bool HasArrayFlag()
        {
            return (flags & 0x20) != 0;
        }

        internal void SetArrayFlag(bool value)
        {
            // 0xDF clears only the array bit before it may be set again.
            flags &= 0xdf;
            if (value)
            {
                flags |= 0x20;
            }
        }

        /// <summary>
        /// The formula text kept with the tokens (null when the text is to be rebuilt from them).
        /// </summary>
        internal string Text
        {
            get { return sourceName; }
        }

        /// <summary>
        /// The kept source the tokens were parsed from; set to null after the bytes change so
        /// the text is formatted again from them.
        /// </summary>
        internal string ParsedTokens
        {
            get { return sourceName; }
            set { sourceName = value; }
        }

        internal FormulaEntry() { }

        internal FormulaEntry(string name, byte[] tokens, object value)
        {
            sourceName = name;
            formulaBytes = tokens;
            cachedValue = value;
        }

        internal bool IsArrayFormula()
        {
            if (GetSharedDefinition() != null && GetSharedDefinition().IsLocked())
            {
                return true;
            }
            return false;
        }

        internal bool IsSharedFormula()
        {
            if (GetSharedDefinition() != null && !GetSharedDefinition().IsLocked())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Null tokens never match. Otherwise the result comes from HasRecordType(2, tokens) on the
        /// formula service of the worksheet's page setup.
        /// </summary>
        internal bool MatchesContext(Worksheet2 worksheet)
        {
            byte[] tokens = this.formulaBytes;
            if (tokens == null)
            {
                return false;
            }
            if (worksheet.GetPageSetup().GetFormulaService().HasRecordType(2, tokens))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// An unlocked shared definition matches before the array flag is looked at. Otherwise the
        /// array flag gives false, null tokens give false, and HasRecordType(1, tokens) decides the
        /// rest.
        /// </summary>
        internal bool MatchesRecordContext(Worksheet2 worksheet)
        {
            if (GetSharedDefinition() != null && !GetSharedDefinition().IsLocked())
            {
                return true;
            }
            if (HasArrayFlag())
            {
                return false;
            }
            byte[] tokens = this.formulaBytes;
            if (tokens == null)
            {
                return false;
            }
            if (worksheet.GetPageSetup().GetFormulaService().HasRecordType(1, tokens))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The shared definition's data is checked first. If the tokens pass HasRecordType(1, ...),
        /// the cell at the address they hold decides the result when that cell exists and carries
        /// formula info; otherwise
        /// the entry's own tokens are checked.
        /// </summary>
        internal bool ContainsReference(Worksheet2 worksheet, Runtime2.Workbook2 workbook, Hashtable first, Hashtable second)
        {
            // first and second are passed unchanged to every ReadHashtable call, whichever data is
            // being read.
            if (GetSharedDefinition() != null && PayloadCodec.ReadHashtable(GetSharedDefinition().GetData(), -1, -1, workbook, first, second))
            {
                return true;
            }
            if (formulaBytes == null)
            {
                return false;
            }
            if (workbook.GetFormulaService().HasRecordType(1, formulaBytes))
            {
                int row = 0;
                int column = 0;
                workbook.GetFormulaService().ReadCellAddress(formulaBytes, out row, out column);
                Cell cell = worksheet.FindCell(row, column);
                if (cell != null && cell.GetFormulaInfo() != null)
                {
                    SurfaceBuffer info = cell.GetFormulaInfo();
                    byte[] data = info.GetData();
                    return PayloadCodec.ReadHashtable(data, -1, -1, workbook, first, second);
                }
            }
            if (PayloadCodec.ReadHashtable(formulaBytes, -1, -1, workbook, first, second))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tokens are always converted from sourceBook to targetBook. A shared definition is copied
        /// into a new SurfaceBuffer, and when state.cache is set WriteHashtable is applied to its
        /// data, or to the converted tokens if there is no definition. The cached value and array
        /// flag are copied as they are.
        /// </summary>
        internal void CopyFrom(FormulaEntry source, Runtime2.Workbook2 sourceBook, Runtime2.Workbook2 targetBook, DisplayState state)
        {
            formulaBytes = CellFormulaService.ConvertValue(sourceBook, targetBook, source.formulaBytes, -1, 0, 0);
            if (source.GetSharedDefinition() != null)
            {
                SetSharedDefinition(new SurfaceBuffer());
                GetSharedDefinition().CopyStateFrom(source.GetSharedDefinition(), sourceBook, targetBook);
                if (state.cache != null)
                {
                    PayloadCodec.WriteHashtable(GetSharedDefinition().GetData(), -1, -1, state.cache, targetBook);
                }
            }
            else if (state.cache != null)
            {
                PayloadCodec.WriteHashtable(formulaBytes, -1, -1, state.cache, targetBook);
            }
            cachedValue = source.cachedValue;
            SetArrayFlag(source.HasArrayFlag());
        }

        /// <summary>
        /// Fills this entry from source and returns false only when copying to another workbook
        /// fails.
        /// </summary>
        internal bool TryCopyFrom(Cell source, FormulaEntry sourceEntry, Cell target, DisplayState state)
        {
            // The workbooks count as the same when both sheets return the same page setup object.
            bool sameBook = (object)source.GetSheet().GetPageSetup() == (object)target.GetSheet().GetPageSetup();
            // cachedValue and the array flag are set first, so they stay set even when false is
            // returned.
            cachedValue = source.GetValueForFormat();
            SetArrayFlag(sourceEntry.HasArrayFlag());
            // A locked shared definition (an array formula) is converted directly, never parsed
            // again, and always succeeds.
            if (sourceEntry.GetSharedDefinition() != null && sourceEntry.GetSharedDefinition().IsLocked())
            {
                formulaBytes = CellFormulaService.ConvertValue(source.GetSheet().GetPageSetup(), target.GetSheet().GetPageSetup(), source.GetFormulaBytes(), -1, 0, 0);
                if (source.GetFormulaInfo() != null)
                {
                    SetSharedDefinition(new SurfaceBuffer());
                    GetSharedDefinition().CopyStateFrom(source.GetFormulaInfo(), source.GetSheet().GetPageSetup(), target.GetSheet().GetPageSetup());
                }
                return true;
            }

            try
            {
                // Within one sheet, the tokens are copied byte for byte into a new array, so the
                // two entries do not share it.
                if ((object)target.GetSheet() == (object)source.GetSheet())
                {
                    byte[] copy = new byte[sourceEntry.formulaBytes.Length];
                    Array.Copy(sourceEntry.formulaBytes, copy, copy.Length);
                    formulaBytes = copy;
                }
                else
                {
                    // On another sheet, the source's trimmed formula text is parsed again for the
                    // target cell through its workbook's formula service, and the cached value is
                    // read again.
                    formulaBytes = target.GetSheet().GetPageSetup().GetFormulaService().ComputeFormulaBytes(target, source.GetFormulaText().Trim(), 0);
                    cachedValue = source.GetValueForFormat();
                }
            }
            catch
            {
                // A failure across workbooks returns false. Within the same workbook it falls back
                // to converting the source's formula bytes and copying its formula info, as in the
                // array case.
                if (!sameBook)
                {
                    return false;
                }
                formulaBytes = CellFormulaService.ConvertValue(source.GetSheet().GetPageSetup(), target.GetSheet().GetPageSetup(), source.GetFormulaBytes(), -1, 0, 0);
                if (source.GetFormulaInfo() != null)
                {
                    SetSharedDefinition(new SurfaceBuffer());
                    GetSharedDefinition().CopyStateFrom(source.GetFormulaInfo(), source.GetSheet().GetPageSetup(), target.GetSheet().GetPageSetup());
                }
            }
            return true;
        }
    }
}
