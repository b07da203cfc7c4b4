using App.Sequencing;
using Formatting3;

namespace Spreadsheet.Cells2
{
    /// <summary>
    /// Cell whose style is resolved through a cell visitor.
    /// </summary>
    internal class ExtendedCell : Evaluation2.Cell
    {
        private uj.CellVisitor cap;
        internal EventList rowInfo;
        internal bool isRelative;
        internal int referenceIndex;

        internal ExtendedCell(Spreadsheet5.Worksheet2 worksheet, uj.CellVisitor visitor) : base(worksheet)
        {
            cap = visitor;
        }

        internal override void SetColumnIndex(int value)
        {
            base.SetColumnIndex(value);
        }

        /// <summary>
        /// A null style resets the index to -1, meaning unset; otherwise cap.GetStyleIndex supplies the
        /// index.
        /// </summary>
        public override void ApplyStyle(CellStyle style)
        {
            if (style == null)
            {
                this.styleIndex = -1;
                return;
            }
            this.styleIndex = cap.GetStyleIndex(style);
        }

        /// <summary>
        /// An unset index resolves to referenceIndex when the row has a channel and that index is
        /// above 15, otherwise to the column default from cap.columnStyles.GetColumnStyle. rowInfo must be set for that
        /// case.
        /// </summary>
        public override CellStyle CreateStyle()
        {
            CellStyle style = new CellStyle(this.cap.workbook);
            int index = this.styleIndex;
            if (index < 0)
            {
                if (this.rowInfo.HasChannel() && referenceIndex > 15)
                {
                    index = referenceIndex;
                }
                else
                {
                    index = this.cap.columnStyles.GetColumnStyle(GetColumn());
                }
            }
            style.CopyFrom(cap.GetStyle(index));
            return style;
        }

        /// <summary>
        /// The raw text is kept in gzo, where SheetWriter reads it for the shared-string lookup.
        /// </summary>
        public override void SetText(string value)
        {
            this.gzo = value;
        }

        /// <summary>
        /// Both style variants with extra arguments throw NotSupported for this cell type.
        /// </summary>
        public override void ApplyStyleWithOptions(CellStyle style, bool option)
        {
            throw new Errors2.FormulaException(Codes3.ErrorCode.NotSupported, "Operation is not supported for this cell.");
        }

        public override void ApplyStyleWithFilter(CellStyle style, Features.FeatureFlags filter)
        {
            throw new Errors2.FormulaException(Codes3.ErrorCode.NotSupported, "Operation is not supported for this cell.");
        }
    }
}
