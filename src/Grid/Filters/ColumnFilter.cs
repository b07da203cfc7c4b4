/*
 * Holds the filter for one column as a kind tag paired with a payload whose type the kind decides.
 * StyleRule pairs with CellStyleRule, Criteria with CriteriaList, Dates with DateFilter, Values
 * with ValueFilterList, Scope with ScopeSelector and Top with SortKey. The Set and Build methods
 * swap in a new payload together with its kind, or extend the existing value list. Matches and
 * Accepts cast the payload by kind, so the two fields must stay in step. Those checks also read
 * the workbook's 1904 date setting through the source cells.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Grid.Filters
{
  [ComVisible(true)]
  public class ColumnFilter
  {
    /// <summary>
    /// Starts as None, which Matches and Accepts treat as passing every value.
    /// </summary>
    private Kinds.EntryKind kind;
    private object payload;
    private bool disabled;
    private bool enabled;
    private int index;
    private Spreadsheet.Cells.CellCollection source;

    [SpecialName]
    public bool IsEffectivelyEnabled()
    {
      // True only when disabled is false and enabled is true. SetDisabled(true) with enabled still
      // true gives false.
      if (!this.disabled)
        return this.enabled;
      return false;
    }

    [SpecialName]
    public void SetEnabledState(bool value)
    {
      // Sets both flags from one value so they cannot contradict each other: true gives disabled
      // false and enabled true.
      this.disabled = !value;
      this.enabled = value;
    }

    [SpecialName]
    internal bool GetDisabled()
    {
      return this.disabled;
    }

    [SpecialName]
    internal void SetDisabled(bool value)
    {
      // Changes only this flag, so the effective state can still be turned off while enabled stays
      // true.
      this.disabled = value;
    }

    [SpecialName]
    internal bool GetEnabled()
    {
      return this.enabled;
    }

    [SpecialName]
    internal void SetEnabled(bool value)
    {
      this.enabled = value;
    }

    [SpecialName]
    public object GetPayload()
    {
      return this.payload;
    }

    [SpecialName]
    public void SetPayload(object value)
    {
      this.payload = value;
    }

    [SpecialName]
    public Kinds.EntryKind GetKind()
    {
      return this.kind;
    }

    [SpecialName]
    public void SetKind(Kinds.EntryKind value)
    {
      this.kind = value;
    }

    [SpecialName]
    public int GetIndex()
    {
      return this.index;
    }

    [SpecialName]
    public void SetIndex(int value)
    {
      this.index = value;
    }

    [SpecialName]
    internal Spreadsheet.Cells.CellCollection GetSource()
    {
      return this.source;
    }

    internal ColumnFilter(Spreadsheet.Cells.CellCollection cells, int index)
    {
      // The payload stays null until a Set or Build method runs, and None never casts it.
      this.kind = Kinds.EntryKind.None;
      this.enabled = true;
      this.index = index;
      this.source = cells;
    }

    internal ColumnFilter(Spreadsheet.Cells.CellCollection cells, int index, bool disabled, bool enabled)
    {
      this.kind = Kinds.EntryKind.None;
      this.enabled = true;
      this.index = index;
      this.source = cells;
      this.disabled = disabled;
      // The final flag values come from the arguments, and kind starts at None as in the other
      // constructor.
      this.enabled = enabled;
    }

    internal void CopyFrom(ColumnFilter other)
    {
      // When Config2.FeatureFlags.atbg(3792) returns false, nothing is copied, not even the flags.
      if (!Config2.FeatureFlags.atbg(3792))
        return;
      this.kind = other.kind;
      this.disabled = other.disabled;
      this.enabled = other.enabled;
      // Each case builds a fresh payload of the matching type and copies into it, so the two
      // filters hold separate objects. StyleRule and Scope payloads take this filter in their
      // constructors. other.payload must have the type its kind implies, or the cast throws
      // InvalidCastException. With kind None, the existing payload is left as it was.
      switch (this.kind)
      {
        case Kinds.EntryKind.StyleRule:
          CellStyleRules.CellStyleRule styleRule = new CellStyleRules.CellStyleRule(this);
          this.payload = styleRule;
          styleRule.CopyFrom((CellStyleRules.CellStyleRule) other.payload, true);
          return;
        case Kinds.EntryKind.Criteria:
          CriteriaLists.CriteriaList criteria = new CriteriaLists.CriteriaList();
          this.payload = criteria;
          criteria.CopyFrom((CriteriaLists.CriteriaList) other.payload);
          return;
        case Kinds.EntryKind.Dates:
          DateFilters.DateFilter dates = new DateFilters.DateFilter();
          this.payload = dates;
          dates.CopyFrom((DateFilters.DateFilter) other.payload);
          return;
        case Kinds.EntryKind.Values:
          ValueFilters.ValueFilterList values = new ValueFilters.ValueFilterList();
          this.payload = values;
          values.CopyFrom((ValueFilters.ValueFilterList) other.payload);
          return;
        case Kinds.EntryKind.Scope:
          ScopeSelectors.ScopeSelector scope = new ScopeSelectors.ScopeSelector(this);
          this.payload = scope;
          scope.CopyFrom((ScopeSelectors.ScopeSelector) other.payload);
          return;
        case Kinds.EntryKind.Top:
          Spreadsheet.Sorting2.SortKey sortKey = new Spreadsheet.Sorting2.SortKey();
          this.payload = sortKey;
          sortKey.CopyFrom((Spreadsheet.Sorting2.SortKey) other.payload);
          return;
        default:
          return;
      }
    }

    private static bool HasNoWildcards(string text)
    {
      // "north" returns true and "no*" returns false. A null text throws NullReferenceException.
      return text.IndexOf('?') == -1 && text.IndexOf('*') == -1;
    }

    internal void ApplyTextFilter(string text)
    {
      // Does nothing unless the filter already holds a value list. Unlike SetTextFilter, it never
      // creates a list.
      if (this.kind != Kinds.EntryKind.Values)
        return;
      ValueFilters.ValueFilterList values = (ValueFilters.ValueFilterList) this.payload;
      // A null text goes to SetExclude(true) instead of RemoveValue.
      if ((object) text == null)
      {
        values.SetExclude(true);
        return;
      }
      values.RemoveValue(text);
    }

    internal void ApplyFilterRange(int position, aaq.AreaKind area, int year, int month, int day, int hour, int minute, int second)
    {
      // Does nothing unless the filter already holds a value list. There it removes entries
      // matching the date parts.
      if (this.kind != Kinds.EntryKind.Values)
        return;
      ValueFilters.ValueFilterList values = (ValueFilters.ValueFilterList) this.payload;
      values.RemoveMatching(area, year, month, day, hour, minute, second);
    }

    internal void SetFilterRange(int position, aaq.AreaKind area, int year, int month, int day, int hour, int minute, int second)
    {
      // Any other kind is replaced, and its payload discarded, by an empty list. An existing value
      // list gains one more DateSpec.
      if (this.kind != Kinds.EntryKind.Values)
      {
        this.kind = Kinds.EntryKind.Values;
        this.payload = new ValueFilters.ValueFilterList();
      }
      ValueFilters.ValueFilterList values = (ValueFilters.ValueFilterList) this.payload;
      App.Dates.DateSpec spec = new App.Dates.DateSpec(area, year, month, day, hour, minute, second);
      values.AddFilter(spec);
    }

    internal void SetLookup(bdj.BdjKind lookupKind, int value)
    {
      // Replaces whatever filter was there. The ScopeSelector is linked to this filter and stores
      // the lookup kind and the count.
      ScopeSelectors.ScopeSelector scope = new ScopeSelectors.ScopeSelector(this);
      scope.SetScope(lookupKind);
      scope.SetCount(value);
      this.payload = scope;
      this.kind = Kinds.EntryKind.Scope;
    }

    internal void BuildQuery(cgx.BoundsData bounds)
    {
      Spreadsheet2.Range2 range = this.source.GetOwner();
      Spreadsheet3.Sheet sheet = range.GetWorksheet();
      CellStyleRules.CellStyleRule rule = new CellStyleRules.CellStyleRule(this);
      this.payload = rule;
      this.kind = Kinds.EntryKind.StyleRule;
      rule.SetInverted(false);
      // The style belongs to the sheet's book. The rule stores the index GetOrAddIndex returns
      // from that book's differential formats.
      Formatting3.CellStyle style = new Formatting3.CellStyle(sheet.Book());
      style.SetFillPattern(bty.BorderStyle2.Solid);
      style.BackgroundValue = bounds.kkh;
      // The BackgroundColor attribute is set only when the copied colour is not automatic.
      if (!bounds.kkh.IsAutomatic())
        style.SetAttribute(aui.FormatFlag.BackgroundColor);
      rule.SetRuleIndex(sheet.Book().GetDifferentialFormats().GetOrAddIndex(style));
    }

    internal void BuildRangeQuery(bty.BorderStyle2 pattern, cgx.BoundsData background, cgx.BoundsData foreground)
    {
      // When Config2.FeatureFlags.atbg(3796) returns false, the kind and payload stay unchanged.
      if (!Config2.FeatureFlags.atbg(3796))
        return;
      CellStyleRules.CellStyleRule rule = new CellStyleRules.CellStyleRule(this);
      // Inverted here, while BuildQuery sets SetInverted(false).
      rule.SetInverted(true);
      this.payload = rule;
      this.kind = Kinds.EntryKind.StyleRule;
      Spreadsheet2.Range2 range = this.source.GetOwner();
      Spreadsheet3.Sheet sheet = range.GetWorksheet();
      Formatting3.CellStyle style = new Formatting3.CellStyle(sheet.Book());
      // The None pattern uses fixed indexed colours, and Solid takes only the background with an
      // automatic foreground. Any other pattern takes both colours and marks both attributes.
      if (pattern == bty.BorderStyle2.None)
      {
        style.SetFillPattern(pattern);
        style.BackgroundValue.SetColor(ahc.ValueKind.Indexed, 100);
        style.ForegroundValue.SetColor(ahc.ValueKind.Indexed, 101);
      }
      else if (pattern == bty.BorderStyle2.Solid)
      {
        style.SetFillPattern(pattern);
        style.BackgroundValue = background.kkh;
        style.SetAttribute(aui.FormatFlag.BackgroundColor);
        style.ForegroundValue.SetColor(ahc.ValueKind.Automatic, 0);
      }
      else
      {
        style.SetFillPattern(pattern);
        style.BackgroundValue = background.kkh;
        style.SetAttribute(aui.FormatFlag.BackgroundColor);
        style.ForegroundValue = foreground.kkh;
        style.SetAttribute(aui.FormatFlag.ForegroundColor);
      }
      rule.SetRuleIndex(sheet.Book().GetDifferentialFormats().GetOrAddIndex(style));
    }

    internal void SetTextFilter(string text)
    {
      // An existing value list is kept and extended, so repeated calls collect several texts.
      if (this.kind != Kinds.EntryKind.Values)
      {
        this.kind = Kinds.EntryKind.Values;
        this.payload = new ValueFilters.ValueFilterList();
      }
      ValueFilters.ValueFilterList values = (ValueFilters.ValueFilterList) this.payload;
      if ((object) text == null)
      {
        values.SetExclude(true);
        return;
      }
      values.AddText(text);
    }

    internal void FilterByText(string text)
    {
      // Plain text replaces the payload with a new list holding only that text, so "north" yields
      // a value list of one. Wildcard text becomes one Equal criterion instead, so "no*" yields a
      // criteria list.
      if (HasNoWildcards(text))
      {
        this.kind = Kinds.EntryKind.Values;
        this.payload = new ValueFilters.ValueFilterList();
        ValueFilters.ValueFilterList values = (ValueFilters.ValueFilterList) this.payload;
        values.AddText(text);
        return;
      }
      this.SetSortCriteria(blv.CriterionOperator.Equal, text, false, blv.CriterionOperator.None, null);
    }

    internal void SetEmptyFilter()
    {
      // An existing value list is kept, and SetExclude(true) is applied to it.
      if (this.kind != Kinds.EntryKind.Values)
      {
        this.kind = Kinds.EntryKind.Values;
        this.payload = new ValueFilters.ValueFilterList();
      }
      ValueFilters.ValueFilterList values = (ValueFilters.ValueFilterList) this.payload;
      values.SetExclude(true);
    }

    internal void SetDefaultSort()
    {
      // SetMatchAll receives false here, the same argument SetSortCriteria passes as joinWithAnd. The list
      // holds one NotEqual criterion whose value is null.
      this.kind = Kinds.EntryKind.Criteria;
      CriteriaLists.CriteriaList criteria = new CriteriaLists.CriteriaList();
      criteria.MatchAll = false;
      this.payload = criteria;
      Criteria.Criterion criterion = new Criteria.Criterion();
      criterion.SetOperation(blv.CriterionOperator.NotEqual);
      criterion.SetOperand(null);
      criteria.AddCriterion(criterion);
    }

    internal void SetSortCriteria(blv.CriterionOperator firstOperator, object firstValue, bool joinWithAnd, blv.CriterionOperator secondOperator, object secondValue)
    {
      // The existing payload is always replaced. With joinWithAnd true, MatchAll is true.
      this.kind = Kinds.EntryKind.Criteria;
      CriteriaLists.CriteriaList criteria = new CriteriaLists.CriteriaList();
      criteria.MatchAll = joinWithAnd;
      this.payload = criteria;
      Criteria.Criterion first = new Criteria.Criterion();
      first.SetOperation(firstOperator);
      first.SetOperand(firstValue);
      criteria.AddCriterion(first);
      // The second criterion is added only when its operator is not None. For example,
      // (GreaterThan, 5, true, None, null) yields a list of one.
      if (secondOperator != blv.CriterionOperator.None)
      {
        Criteria.Criterion second = new Criteria.Criterion();
        second.SetOperation(secondOperator);
        second.SetOperand(secondValue);
        criteria.AddCriterion(second);
      }
    }

    internal void SetPagedSource(bvj.Alignment alignment)
    {
      // Replaces any earlier filter with a date filter whose operator is the given alignment.
      DateFilters.DateFilter dates = new DateFilters.DateFilter();
      dates.SetOperator(alignment);
      this.kind = Kinds.EntryKind.Dates;
      this.payload = dates;
    }

    internal void SetUnrestricted(bool top, bool percent, int count)
    {
      // Replaces any earlier filter with a SortKey built from top, percent and count, tagged Top.
      Spreadsheet.Sorting2.SortKey sortKey = new Spreadsheet.Sorting2.SortKey(top, percent, count);
      this.payload = sortKey;
      this.kind = Kinds.EntryKind.Top;
    }

    internal bool Matches(object value)
    {
      // Scope and Top fall through to default and accept every value. Criteria and Dates need
      // source to reach the workbook settings.
      switch (this.GetKind())
      {
        case Kinds.EntryKind.Criteria:
          return ((CriteriaLists.CriteriaList) this.payload).MatchesValue(value, this.source.GetOwner().GetWorksheet().Book().GetWorkbook().GetSettings().Is1904DateSystem());
        case Kinds.EntryKind.StyleRule:
          return true;
        case Kinds.EntryKind.Dates:
          return ((DateFilters.DateFilter) this.payload).MatchesDate(value, this.source.GetOwner().GetWorksheet().Book().GetWorkbook().GetSettings().Is1904DateSystem());
        case Kinds.EntryKind.Values:
          return ((ValueFilters.ValueFilterList) this.payload).MatchesValue(value);
        default:
          return true;
      }
    }

    internal bool Accepts(Evaluation2.Cell cell, int row, int column)
    {
      // Unlike Matches, this checks a Scope payload against the cell, while Top still accepts
      // every cell. The row and column reach only the style rule.
      switch (this.GetKind())
      {
        case Kinds.EntryKind.StyleRule:
          return ((CellStyleRules.CellStyleRule) this.payload).Matches(cell, row, column);
        case Kinds.EntryKind.Criteria:
          return ((CriteriaLists.CriteriaList) this.payload).MatchesCell(cell, this.source.GetOwner().GetWorksheet().Book().GetWorkbook().GetSettings().Is1904DateSystem());
        case Kinds.EntryKind.Dates:
          return ((DateFilters.DateFilter) this.payload).MatchesCell(cell, this.source.GetOwner().GetWorksheet().Book().GetWorkbook().GetSettings().Is1904DateSystem());
        case Kinds.EntryKind.Values:
          return ((ValueFilters.ValueFilterList) this.payload).Matches(cell);
        case Kinds.EntryKind.Scope:
          return ((ScopeSelectors.ScopeSelector) this.payload).Accepts(cell);
        default:
          return true;
      }
    }
  }
}
