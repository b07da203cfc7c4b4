/*
 * Decides whether a cell's style agrees with a differential format stored in the workbook, for the
 * column filter that owns this rule. Matches goes from the filter to its sheet and workbook. It
 * reads the differential format at ruleIndex and resolves the cell's own style. The enabled flag
 * then chooses between comparing fill patterns and colors, and comparing the rule's background
 * against the style's Properties color. If ruleIndex is out of range, every cell matches. The
 * other members are accessors, setter and getter aliases for the record readers and writers, and
 * CopyFrom for duplicating a rule.
 */
namespace CellStyleRules
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class CellStyleRule
    {
        /// <summary>
        /// Owning filter. Matches dereferences it to reach the worksheet and workbook, so it must
        /// be set before Matches runs.
        /// </summary>
        private Grid.Filters.ColumnFilter filter;
        private bool enabled;
        /// <summary>
        /// Position in the workbook's differential formats. The constructor leaves it at 0, and any
        /// value outside 0 to Count-1 makes Matches return true.
        /// </summary>
        private int ruleIndex;
        /// <summary>
        /// Per-rule color, created as ColorChoice(false). Only ColorFor reads it.
        /// </summary>
        private Fills.ColorChoice color;

        /// <summary>
        /// A new rule starts enabled, so Matches compares fill patterns until Enabled is set to
        /// false.
        /// </summary>
        internal CellStyleRule(Grid.Filters.ColumnFilter filter)
        {
            this.enabled = true;
            this.color = new Fills.ColorChoice(false);
            this.filter = filter;
        }

        internal bool Matches(Evaluation2.Cell cell, int row, int column)
        {
            Spreadsheet3.Sheet sheet = this.filter.GetSource().GetOwner().GetWorksheet();
            afe.Workbook2 workbook = sheet.Book();
            // Bounds check against the live format list. With three differential formats, indexes
            // 0, 1 and 2 are compared, while -1 or 3 fall through to the final return true.
            if (this.ruleIndex >= 0 && this.ruleIndex < workbook.GetDifferentialFormats().Count)
            {
                Formatting3.CellStyle ruleStyle = workbook.GetDifferentialFormats().GetStyle(this.ruleIndex);
                Formatting3.CellStyle cellStyle = null;
                int styleIndex = sheet.SheetData().ResolveCellIndex(cell, 0, 0);
                // A result of -1 takes the style from GetDefaultStyle instead of looking one up by index.
                if (styleIndex == -1)
                {
                    cellStyle = workbook.GetDefaultStyle();
                }
                else
                {
                    cellStyle = workbook.GetStyle(styleIndex);
                }

                // The rule's fill pattern picks the test. The workbook's GetWorkbook object is
                // passed as both color contexts in every equivalence check.
                if (this.enabled)
                {
                    switch (ruleStyle.FillPattern())
                    {
                        // No fill in the rule: the cell must also have no fill pattern, and its
                        // colors are not checked.
                        case bty.BorderStyle2.None:
                            return cellStyle.FillPattern() == bty.BorderStyle2.None;
                        // Solid fill: the cell must be solid too, and only the background colors
                        // are compared.
                        case bty.BorderStyle2.Solid:
                            if (cellStyle.FillPattern() == bty.BorderStyle2.Solid)
                            {
                                return cellStyle.BackgroundValue.IsEquivalentWithin(ruleStyle.BackgroundValue, workbook.GetWorkbook(), workbook.GetWorkbook());
                            }

                            return false;
                        // Any other pattern must be identical. Because && short-circuits, the
                        // foreground colors are compared only after the pattern and background
                        // already agree.
                        default:
                            if (cellStyle.FillPattern() == ruleStyle.FillPattern() && cellStyle.BackgroundValue.IsEquivalentWithin(ruleStyle.BackgroundValue, workbook.GetWorkbook(), workbook.GetWorkbook()))
                            {
                                return cellStyle.ForegroundValue.IsEquivalentWithin(ruleStyle.ForegroundValue, workbook.GetWorkbook(), workbook.GetWorkbook());
                            }

                            return false;
                    }
                }

                // Reached only when the rule is disabled. The rule background is compared with the
                // cell style's Properties instead of its fill.
                if (ruleStyle.BackgroundValue.IsAutomatic())
                {
                    // 16777215 is 0xFFFFFF, so the mask drops the alpha byte from ToArgb and keeps
                    // the RGB bits. Only colors with RGB 0,0,0 give zero: ARGB FF000000 & FFFFFF =
                    // 0 matches, while FF0000FF & FFFFFF = FF does not.
                    return (cellStyle.Properties().GetColor().ToArgb() & 16777215) == 0;
                }

                return cellStyle.Properties().nek.IsEquivalentWithin(ruleStyle.BackgroundValue, workbook.GetWorkbook(), workbook.GetWorkbook());
            }

            return true;
        }

        /// <summary>
        /// Copies only enabled and ruleIndex. The filter and color stay as this instance's
        /// constructor set them, and the deep argument does not change what is copied.
        /// </summary>
        internal void CopyFrom(CellStyleRule other, bool deep)
        {
            this.enabled = other.enabled;
            this.ruleIndex = other.ruleIndex;
        }

        public bool Enabled
        {
            get
            {
                return this.enabled;
            }
            set
            {
                this.enabled = value;
            }
        }

        internal int RuleIndex
        {
            get
            {
                return this.ruleIndex;
            }
            set
            {
                this.ruleIndex = value;
            }
        }

        // The record readers set the two values by these names.
        // Getter forms for the record writers.
        internal int GetRuleIndex() { return this.RuleIndex; }

        internal bool IsEnabled() { return this.Enabled; }

        internal void SetRuleIndex(int value)
        {
            this.RuleIndex = value;
        }

        /// <summary>
        /// Stores the value as given into Enabled, which Matches reads to choose its comparison
        /// path.
        /// </summary>
        internal void SetInverted(bool value)
        {
            this.Enabled = value;
        }

        /// <summary>
        /// Converts the stored color in the context of the workbook's GetWorkbook object.
        /// </summary>
        public System.Drawing.Color ColorFor(afe.Workbook2 workbook)
        {
            return this.color.ToColor(workbook.GetWorkbook());
        }
    }
}
