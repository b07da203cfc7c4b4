/*
 * Represents one entry bound to a Range2 whose first cell carries a ColumnFilter. Text and Comment
 * read through to the filter's payload. For the Criteria kind they use the operand of the first or
 * second criterion, and for TopN the sort key's threshold as text. For other kinds they use the
 * locally stored strings. The setters write to the same places and also keep the local copies. The
 * constructor creates the range with this model as its owner and sets its address text from an
 * atbh string.
 */
#pragma warning disable
namespace Spreadsheet4
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using sb = Kinds;
    using auo = Types;

    [ComVisible(true)]
    public class CellModel
    {
        #region Fields
        internal int ordinal;
        internal auo.EntryOptions style;
        internal int columnIndex;
        internal int rowIndex;
        internal int order;
        internal Spreadsheet2.Range2 formula;
        internal string cachedText;
        internal string comment;
        internal int offset;
        internal string tag;
        #endregion
        #region Constructors
        internal CellModel(Spreadsheet3.Sheet sheet)
        {
            // order and offset start at -1 until their setters run.
            this.order = -1;
            this.offset = -1;
            this.formula = new Spreadsheet2.Range2(sheet, this);

            this.formula.SetAddressText(Config2.FeatureFlags.atbh(131236));
        }
        #endregion

        [SpecialName]
        public Spreadsheet2.Range2 Formula() { return this.formula; }

        [SpecialName]
        public auo.EntryOptions Style() { return this.style; }

        [SpecialName]
        public int Ordinal() { return this.ordinal; }

        /// <summary>
        /// For the Criteria kind, the payload must hold at least one criterion, since the first
        /// operand is read. For TopN, the threshold is formatted through EnumTextMapper.FormatInt.
        /// For other kinds, or when there is no range, cachedText is returned.
        /// </summary>
        [SpecialName]
        public string Text()
        {
            Spreadsheet2.Range2 range = this.Formula();
            if (range != null)
            {
                Spreadsheet.Cells.CellCollection cells = range.GetCellList();
                Grid.Filters.ColumnFilter filter = cells.GetOrAddCell(0);
                sb.EntryKind kind = filter.GetKind();
                if (kind == sb.EntryKind.Criteria)
                {
                    CriteriaLists.CriteriaList criteria = (CriteriaLists.CriteriaList)filter.GetPayload();
                    Criteria.Criterion first = criteria[0];
                    return first.Operand.ToString();
                }
                else if (kind == sb.EntryKind.TopN)
                {
                    Spreadsheet.Sorting2.SortKey key = (Spreadsheet.Sorting2.SortKey)filter.GetPayload();
                    return Converters2.EnumTextMapper.FormatInt(key.GetThreshold());
                }
                else return this.cachedText;
            }
            return this.cachedText;
        }

        /// <summary>
        /// For Criteria, the first operand is set; for TopN, the text is parsed through ParseInt
        /// into the threshold. cachedText is assigned on every path, so the value is also kept
        /// locally whatever the filter kind.
        /// </summary>
        [SpecialName]
        public void Text(string value)
        {
            Spreadsheet2.Range2 range = this.Formula();
            if (range != null)
            {
                Spreadsheet.Cells.CellCollection cells = range.GetCellList();
                Grid.Filters.ColumnFilter filter = cells.GetOrAddCell(0);
                sb.EntryKind kind = filter.GetKind();
                if (kind == sb.EntryKind.Criteria)
                {
                    CriteriaLists.CriteriaList criteria = (CriteriaLists.CriteriaList)filter.GetPayload();
                    Criteria.Criterion first = criteria[0];
                    first.SetOperand(value);
                }
                else if (kind == sb.EntryKind.TopN)
                {
                    Spreadsheet.Sorting2.SortKey key = (Spreadsheet.Sorting2.SortKey)filter.GetPayload();
                    key.SetThreshold(Converters2.EnumTextMapper.ParseInt(value));
                }
                else this.cachedText = value;
            }
            this.cachedText = value;
        }

        /// <summary>
        /// Only a criteria list with more than one entry supplies the second operand. For other
        /// kinds, or a single criterion, the comment field is returned.
        /// </summary>
        [SpecialName]
        public string Comment()
        {
            Spreadsheet2.Range2 range = this.Formula();
            if (range != null)
            {
                Spreadsheet.Cells.CellCollection cells = range.GetCellList();
                Grid.Filters.ColumnFilter filter = cells.GetOrAddCell(0);
                sb.EntryKind kind = filter.GetKind();
                if (kind == sb.EntryKind.Criteria)
                {
                    CriteriaLists.CriteriaList criteria = (CriteriaLists.CriteriaList)filter.GetPayload();
                    if (criteria.Count > 1)
                    {
                        Criteria.Criterion second = criteria[1];
                        return second.Operand.ToString();
                    }
                    return this.comment;
                }
                return this.comment;
            }
            return this.comment;
        }

        /// <summary>
        /// Does nothing at all when atbg(3788) is true. Otherwise, a criteria list with two or more
        /// entries gets its second operand updated, and the comment field is assigned on every
        /// path.
        /// </summary>
        [SpecialName]
        public void Comment(string value)
        {
            if (Config2.FeatureFlags.atbg(3788))
                return;

            Spreadsheet2.Range2 range = this.Formula();
            if (range != null)
            {
                Spreadsheet.Cells.CellCollection cells = range.GetCellList();
                Grid.Filters.ColumnFilter filter = cells.GetOrAddCell(0);
                sb.EntryKind kind = filter.GetKind();
                if (kind == sb.EntryKind.Criteria)
                {
                    CriteriaLists.CriteriaList criteria = (CriteriaLists.CriteriaList)filter.GetPayload();
                    if (criteria.Count > 1)
                    {
                        Criteria.Criterion second = criteria[1];
                        second.SetOperand(value);
                    }
                    else this.comment = value;
                }
                else if (kind == sb.EntryKind.TopN)
                {
                    Spreadsheet.Sorting2.SortKey key = (Spreadsheet.Sorting2.SortKey)filter.GetPayload();
                    this.comment = value;
                }
                else this.comment = value;
            }
            this.comment = value;
        }

        [SpecialName]
        public int RowIndex() { return this.rowIndex; }

        [SpecialName]
        public void RowIndex(int value) { this.rowIndex = value; }

        [SpecialName]
        public int Offset() { return this.offset; }

        [SpecialName]
        public void Offset(int value) { this.offset = value; }

        [SpecialName]
        public string Tag() { return this.tag; }

        [SpecialName]
        public void Tag(string value) { this.tag = value; }

        [SpecialName]
        public int Order() { return this.order; }

        [SpecialName]
        public void Order(int value) { this.order = value; }
    }
}
