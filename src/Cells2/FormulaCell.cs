/*
 * Wraps a drawing object whose content is an encoded formula that points at a column of cells,
 * with an optional selected position in that column. SetFormula turns text into formula bytes and
 * GetFormula turns them back into text. The reference's row span, or the cached value array when
 * there is one, bounds which index SetValueIndex accepts. GetReferencedCell and GetCachedText read
 * through the selected index to a concrete cell or cached string. CopyFrom carries the state into
 * another object and re-encodes the formula bytes for the target's workbook.
 */
namespace Cells2
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using FormulaEvaluation;
    using agl;
    using App.Crypto;
    using Config2;
    using Serialization2;
    using Spreadsheet5;
    using Evaluation2;
    using Display2;
    using gl;
    using bwf;
    using bwq;
    using Geometry3;

    [ComVisible(true)]
    public class FormulaCell : DrawingObject
    {
        /// <summary>
        /// Returned by GetSharedFormulaOwner; only the two-argument constructor sets it, so it
        /// stays null for objects made with the one-argument constructor.
        /// </summary>
        private object owner;
        /// <summary>
        /// Encoded formula; null means no formula, so GetFormula returns null and GetValueCount
        /// returns 0 unless cached values exist.
        /// </summary>
        private byte[] formulaBytes;
        /// <summary>
        /// Optional strings, one per position; when non-null its length overrides the reference's
        /// row span in GetValueCount, and GetCachedText reads from it first.
        /// </summary>
        internal string[] cachedValues;
        /// <summary>
        /// Selected position, counted from the first row of the reference; only meaningful while
        /// hasValueIndex is true.
        /// </summary>
        private ushort valueIndex;
        private bool hasValueIndex;
        private bool isArrayFormula;
        /// <summary>
        /// Both constructors start it at 8; SetFlagBits stores the low 16 bits of whatever int it
        /// receives.
        /// </summary>
        private ushort flagBits;

        /// <summary>
        /// Starts with no selected index, so GetValueIndex reports -1.
        /// </summary>
        internal FormulaCell(ItemList list) : base(list, ItemKind.djd, list)
        {
            this.flagBits = 8;
            this.flagBits = 8;
            this.hasValueIndex = false;
        }

        /// <summary>
        /// Records the owner and marks the layout's anchor active; no value index is selected yet.
        /// </summary>
        internal FormulaCell(ItemList list, object owner) : base(list, ItemKind.djd, list)
        {
            this.flagBits = 8;
            this.owner = owner;
            base.GetLayout().GetAnchor().SetIsActive(true);
        }

        [SpecialName]
        internal object GetSharedFormulaOwner()
        {
            return this.owner;
        }

        [SpecialName]
        public string GetFormula()
        {
            if (this.formulaBytes == null)
            {
                return null;
            }
            // The decoder works over the whole byte array, from offset 0 to its length.
            string text = base.GetWorkbook().GetFormulaDecoder().DecodeBlock(0, this.formulaBytes.Length, this.formulaBytes, 0, 0, false);
            // A leading '=' is dropped, so a decoded "=A1:A5" comes back as "A1:A5"; null, empty
            // or other text is returned as decoded.
            if (((text != null) && (text != "")) && (text[0] == '='))
            {
                return text.Substring(1);
            }
            return text;
        }

        [SpecialName]
        public void SetFormula(string formula)
        {
            // When FeatureFlags.atbg(6592) returns true, the call leaves every field unchanged.
            if (FeatureFlags.atbg(6592))
            {
                return;
            }
            if ((formula != null) && (formula != ""))
            {
                bool parsed;
                try
                {
                    // First tries to encode the text as a reference on this sheet; parsed reports
                    // whether that succeeded.
                    byte[] parsedBytes = BinaryChecker.EncodeReference(base.GetWorkbook(), base.GetSheet().SheetIndex(), formula, false, true, false, out parsed);
                    if (parsed)
                    {
                        this.formulaBytes = parsedBytes;
                    }
                    else
                    {
                        // Otherwise the text is looked up among the workbook's named items;
                        // element 1 of the result is the name index, or -1 when nothing matched.
                        int[] lookup = base.GetWorkbook().GetNamedItems().ResolveReference(base.GetSheet().SheetIndex(), formula, false, false);
                        int nameIndex = lookup[1];
                        if (nameIndex != -1)
                        {
                            // A name match is stored as a five-byte block: 0x23 first, then the
                            // first two bytes of BitConverter's output for the 1-based name index,
                            // then two zero bytes. For name index 4 on a little-endian machine
                            // this gives 23 05 00 00 00.
                            byte[] buffer = new byte[5];
                            buffer[0] = 0x23;
                            Array.Copy(BitConverter.GetBytes(nameIndex + 1), 0, buffer, 1, 2);
                            this.formulaBytes = buffer;
                        }
                        else
                        {
                            this.formulaBytes = null;
                        }
                    }
                }
                catch
                {
                    // Any exception from either lookup falls back to the formula service, which
                    // encodes the text with the FeatureFlags.atbh(216728) prefix placed in front
                    // of it.
                    this.formulaBytes = base.GetWorkbook().GetFormulaService().EvaluateToBytes(FeatureFlags.atbh(216728) + formula, 0, 0, 0, 0, false,
                        false);
                }
                // A new non-empty formula drops the cached strings, so GetValueCount and
                // GetCachedText fall back to the reference; the selected index is kept.
                this.cachedValues = null;
            }
            else
            {
                // Null or empty input clears the formula but leaves cachedValues as they were.
                this.formulaBytes = null;
            }
        }

        [SpecialName]
        internal byte[] GetFormulaBytes()
        {
            return this.formulaBytes;
        }

        [SpecialName]
        internal void SetFormulaBytes(byte[] bytes)
        {
            this.formulaBytes = bytes;
        }

        [SpecialName]
        internal Extent GetFormulaReference()
        {
            bool flag;
            return ProviderDispatcher.ReadEntry(base.GetWorkbook(), this.formulaBytes, 0, 0, 0, out flag);
        }

        [SpecialName]
        internal int GetValueCount()
        {
            if (this.cachedValues != null)
            {
                return this.cachedValues.Length;
            }
            if (this.formulaBytes == null)
            {
                return 0;
            }
            // Only rows count: a reference spanning rows 2 to 6 gives 5 values, whatever its
            // column span.
            Extent reference = this.GetFormulaReference();
            return ((reference.RowEnd - reference.RowStart) + 1);
        }

        [SpecialName]
        public int GetValueIndex()
        {
            // -1 signals that no position is selected.
            if (!this.hasValueIndex)
            {
                return -1;
            }
            return this.valueIndex;
        }

        [SpecialName]
        public void SetValueIndex(int index)
        {
            // When FeatureFlags.atbg(6596) returns true, nothing is written.
            if (FeatureFlags.atbg(6596))
            {
                return;
            }
            // If the object has a linked input range, that range's top-left cell mirrors the
            // selection. Index 2 is written as the 1-based number 3, and any negative index clears
            // the cell's text. This happens before the index is validated below.
            if (base.GetInputRangeBytes() != null)
            {
                byte[] linkBytes = base.GetInputRangeBytes();
                bool found = false;
                Extent reference = ProviderDispatcher.ReadEntry(base.GetWorkbook(), linkBytes, 0, 0, 0, out found);
                if (found)
                {
                    if (index >= 0)
                    {
                        base.GetSheet().SheetData().ResolveCell(reference.RowStart, reference.ColumnStart, false).SetIntValue(index + 1);
                    }
                    else
                    {
                        base.GetSheet().SheetData().ResolveCell(reference.RowStart, reference.ColumnStart, false).SetText(null);
                    }
                }
            }
            // -1 deselects without any range check.
            if (index == -1)
            {
                this.hasValueIndex = false;
            }
            else
            {
                // The value must fit the ushort field and lie below GetValueCount, so with 5
                // values the accepted range is 0 to 4.
                if ((index < 0) || (index > 0xffff))
                {
                    throw new ArgumentException(FeatureFlags.atbh(216784));
                }
                if (index >= this.GetValueCount())
                {
                    throw new ArgumentException(FeatureFlags.atbh(216734));
                }
                this.valueIndex = (ushort) index;
                this.hasValueIndex = true;
            }
        }

        /// <summary>
        /// Sets the selection without the linked-cell update, the flag check or any range check;
        /// the cast keeps only the low 16 bits.
        /// </summary>
        internal void SetValueIndexRaw(int index)
        {
            this.valueIndex = (ushort) index;
            this.hasValueIndex = true;
        }

        [SpecialName]
        public string GetCachedText()
        {
            // Cached strings win when a position is selected and lies inside the array. Otherwise
            // the text comes from the referenced cell, and an empty string is returned when no
            // cell resolves.
            if ((((this.cachedValues != null) && this.hasValueIndex) && (this.valueIndex < this.cachedValues.Length)))
            {
                return this.cachedValues[this.valueIndex];
            }
            Cell cell = this.GetReferencedCell();
            if (cell != null)
            {
                return cell.GetFormattedText();
            }
            return "";
        }

        [SpecialName]
        public Cell GetReferencedCell()
        {
            Extent reference = new Extent();
            int typeCode = 0;
            Worksheet2 data = null;
            bool flag;
            if (!FeatureFlags.atbg(6600))
            {
                // Without a formula or a selection there is no cell to point at.
                if ((this.formulaBytes == null) || !this.hasValueIndex)
                {
                    return null;
                }
                data = base.GetSheet().SheetData();
                reference = ProviderDispatcher.ReadEntry(base.GetWorkbook(), this.formulaBytes, 0, 0, 0, out flag);
                // The type code chooses the sheet: -1 keeps this object's own sheet, and any other
                // value is mapped through the workbook's external sheet table to a sheet position.
                typeCode = PayloadCodec.ReadTypeCode(base.GetWorkbook(), this.formulaBytes, 0);
            }
            if (typeCode != -1)
            {
                int sheetPosition = base.GetWorkbook().ExternalSheets().GetFirstAt(typeCode);
                // A position outside the workbook's sheet count yields null instead of a cell.
                if ((sheetPosition >= 0) && (sheetPosition < base.GetWorkbook().Count))
                {
                    data = base.GetWorkbook().GetSheet(sheetPosition).SheetData();
                }
                else
                {
                    return null;
                }
            }
            // Resolves the cell in the reference's first column, offset down by the selection: a
            // reference starting at row 10 with index 3 gives row 13.
            return data.ResolveCell(reference.RowStart + this.valueIndex, reference.ColumnStart, false);
        }

        [SpecialName]
        public bool GetIsArrayFormula()
        {
            return this.isArrayFormula;
        }

        [SpecialName]
        public void SetIsArrayFormula(bool value)
        {
            this.isArrayFormula = value;
        }

        [SpecialName]
        public int GetFlagBits()
        {
            return this.flagBits;
        }

        [SpecialName]
        public void SetFlagBits(int value)
        {
            this.flagBits = (ushort) value;
        }

        internal void CopyFrom(FormulaCell source, DisplayState state)
        {
            this.CopyBaseFrom(source, state);
            this.flagBits = source.flagBits;
            this.isArrayFormula = source.isArrayFormula;
            // ConvertValue receives both workbooks, so the source's bytes are re-encoded for this
            // object's workbook rather than reused.
            this.formulaBytes = CellFormulaService.ConvertValue(source.GetWorkbook(), this.GetWorkbook(), source.formulaBytes, 0, 0, 0);
            this.valueIndex = source.valueIndex;
            this.hasValueIndex = source.hasValueIndex;
            // The cached array is shared by reference, not duplicated; when the source has none,
            // this object's existing cachedValues stay in place.
            if (source.cachedValues != null)
            {
                this.cachedValues = source.cachedValues;
            }
        }
    }
}
