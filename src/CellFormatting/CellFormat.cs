/*
 * Keeps three packed values for a cell format: a font index, a word of option bits and a 16-bit
 * border word. Plain getters and setters read and write each value whole, and single-bit accessors
 * cover bits 0, 1, 4, 6 and 7 of the option word. Several methods are extra names for the same
 * field or bit, so writing through one name changes what every other name reports.
 */
#pragma warning disable 1591

namespace CellFormatting
{
    internal class CellFormat
    {
        private int _attributes;
        private int _fieldOptionsFlags;
        private short _borderFlags;
        internal CellFormat(bwq.ItemKind kind, int fontIndex, int styleFlags)
        {
            // The first two defaults are overwritten two lines later by fontIndex and styleFlags,
            // so only the border word keeps its default 4095, which has its low twelve bits set.
            this._attributes = 1025;
            this._fieldOptionsFlags = 2560;
            this._borderFlags = (short)4095;
            this._attributes = fontIndex;
            this._fieldOptionsFlags = styleFlags;
        }

        internal void CopyStyleFrom(CellFormat style)
        {
            // The font index is not copied, so the target keeps its own.
            this._borderFlags = style._borderFlags;
            this._fieldOptionsFlags = style._fieldOptionsFlags;
        }

        // The drawing record reader sets the shape type, the shape id and the shape flags by
        // these names.
        internal void SetRotateMode(short value)
        {
            // Widens the value to int and replaces the whole border word through SetBorderFlags.
            this.SetBorderFlags(value);
        }

        internal int GetBorderFlags()
        {
            return this._borderFlags;
        }
        internal void SetBorderFlags(int value)
        {
            // The cast keeps only the low 16 bits, and GetBorderFlags sign-extends them, so
            // storing 65535 reads back as -1.
            this._borderFlags = (short)value;
        }
        internal int GetFontIndex()
        {
            return this._attributes;
        }
        internal void SetFontIndex(int value)
        {
            this._attributes = value;
        }
        internal int GetStyleFlags()
        {
            return this._fieldOptionsFlags;
        }
        internal void SetStyleFlags(int value)
        {
            this._fieldOptionsFlags = value;
        }
        internal void SetFlagBit0(bool value)
        {
            // Clearing the bit first is what lets false reset it: flags 3 set to false become 2,
            // and set to true stay 3.
            this._fieldOptionsFlags &= ~1;
            this._fieldOptionsFlags |= value ? 1 : 0;
        }
        internal void SetFlagBit1(bool value)
        {
            this._fieldOptionsFlags &= ~2;
            this._fieldOptionsFlags |= value ? 2 : 0;
        }
        internal void SetFlagBit4(bool value)
        {
            this._fieldOptionsFlags &= ~16;
            this._fieldOptionsFlags |= value ? 16 : 0;
        }
        public bool HasFlagBit7()
        {
            return !((this._fieldOptionsFlags & 128) == 0);
        }
        public void SetFlagBit7(bool value)
        {
            this._fieldOptionsFlags &= ~128;
            this._fieldOptionsFlags |= value ? 128 : 0;
        }
        public bool HasFlagBit6()
        {
            return !((this._fieldOptionsFlags & 64) == 0);
        }
        public void SetFlagBit6(bool value)
        {
            this._fieldOptionsFlags &= ~64;
            this._fieldOptionsFlags |= value ? 64 : 0;
        }
        // The exporters read the two flip bits under these names: bit 6 (0x40) is the horizontal
        // flip, bit 7 (0x80) the vertical one.
        internal bool IsFlipX() { return this.HasFlagBit6(); }
        internal bool IsFlippedH() { return this.HasFlagBit6(); }
        /// <summary>
        /// IsVisible and IsHighlighted read the very same bits as the flip getters around them, so
        /// flipping a shape changes them too.
        /// </summary>
        internal bool IsVisible() { return this.HasFlagBit6(); }
        internal bool IsFlipY() { return this.HasFlagBit7(); }
        internal bool IsFlippedV() { return this.HasFlagBit7(); }
        internal bool IsHighlighted() { return this.HasFlagBit7(); }
        // The drawing XML reader sets the two flip bits from the transform element by these names.
        internal void SetBright(bool value) { this.SetFlagBit6(value); }
        internal void SetContrast(bool value) { this.SetFlagBit7(value); }
        internal int GetDefaultStyleId()
        {
            return 8;
        }
    }
}
