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
  }
}
