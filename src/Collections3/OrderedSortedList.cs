namespace Collections3
{
  using System.Collections;
  
  internal partial class OrderedSortedList : SortedList
  {
    /// <summary>
    /// Parameterless construction always passes true to the bool constructor.
    /// </summary>
    public OrderedSortedList() : this(true)
    {
    }

    /// <summary>
    /// Keys are ordered and matched as ordinal strings; with caseSensitive false, case is ignored.
    /// </summary>
    public OrderedSortedList(bool caseSensitive) : base(caseSensitive ? (IComparer)System.StringComparer.Ordinal : System.StringComparer.OrdinalIgnoreCase)
    {
    }
  }
}
