/*
 * Wraps one rule-bearing cell value for serialization and decides at construction what it will
 * carry: a header writer and an optional extras list built from the value's tokens, raw formula
 * bytes for the other kinds, and a slot that stays -1 unless the kind qualifies.
 * CellRecord.WriteRecord reads Position, Slot, Header and Extras, and adds Size() only when Extras
 * is non-null.
 */
using System;

namespace Cells3
{
    internal class CellEntry
    {
        internal CellEntry(int position, App.Spreadsheet2.CellValue source, int slot)
        {
            // Slot stays -1 for ColorScale, DataBar and IconSet values, and in the default case
            // when GetFormulaBytes returns null.
            this.Slot = -1;
            this.Position = position;
            this.Source = source;
            switch (source.RuleKind)
            {
                case aem.ItemKind.CellIs:
                case aem.ItemKind.Expression:
                    this.BuildHeader();
                    this.Slot = slot;
                    return;
                case aem.ItemKind.ColorScale:
                case aem.ItemKind.DataBar:
                case aem.ItemKind.IconSet:
                    break;
                default:
                    this.BuildHeader();
                    this.RawData = source.GetFormulaBytes();
                    if (this.RawData != null)
                    {
                        this.Slot = slot;
                    }
                    break;
            }
        }

        internal bool IsSmall()
        {
            // True only for slots 0, 1 and 2, so the -1 default is excluded.
            return this.Slot > -1 && this.Slot < 3;
        }

        internal bool RequiresExtension()
        {
            if (this.Extras != null)
            {
                return true;
            }
            switch (this.Source.RuleKind)
            {
                case aem.ItemKind.CellIs:
                case aem.ItemKind.Expression:
                    return false;
                default:
                    return true;
            }
        }

        internal int Size()
        {
            // Starts from 4 and adds the header payload, plus 8 and the measured extras when they
            // exist. For example, a 10-byte header with no extras gives 14; with neither part the
            // result is 6, not 4.
            int size = 4;
            if (this.Header != null)
            {
                size += this.Header.GetPayloadLength();
            }
            if (this.Extras != null)
            {
                size += 8 + App.Packets.Fields.FieldPacket.MeasureFields(this.Extras);
            }
            if (size <= 4)
            {
                return 6;
            }
            return size;
        }

        private void BuildHeader()
        {
            if (this.Source.Tokens != null)
            {
                this.Header = new App.Flags2.ObjectFlagsWriter(this.Source.Tokens);
                this.Extras = new Network.Collections.ActionList();
                this.Extras.BuildEntries(this.Source.Tokens);
                // An empty list is dropped, so callers can treat a non-null Extras as having
                // entries.
                if (this.Extras.Count < 1)
                {
                    this.Extras = null;
                }
            }
        }

        internal App.Spreadsheet2.CellValue Source;

        internal int Slot;

        internal Network.Collections.ActionList Extras;

        internal App.Flags2.ObjectFlagsWriter Header;

        internal int Position;

        internal byte[] RawData;
    }
}
