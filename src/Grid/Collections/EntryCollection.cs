/*
 * Keeps an ordered list of CellModel items tied to one owning ProjectDocument. The owner's
 * Items().GetCount() sets the valid range for index arguments. AddEntry checks an index against
 * that range, wraps it with its options in a new CellModel stored as ordinal and style, and
 * returns the list position. RemoveEntriesFor drops every stored item whose ordinal equals the
 * given index. AddItem appends without any range check.
 */
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Grid.Collections
{
  [DefaultMember("Item")]
  [ComVisible(true)]
  public class EntryCollection : CollectionBase
  {
    /// <summary>
    /// Supplies the index bound (Items().GetCount()) and the Host.opd value that each new CellModel
    /// is constructed with.
    /// </summary>
    internal Designer.ProjectDocument Owner;

    internal EntryCollection(Designer.ProjectDocument owner)
    {
      this.Owner = owner;
    }

    [SpecialName]
    public Spreadsheet4.CellModel GetItem(int index)
    {
      return (Spreadsheet4.CellModel) this.InnerList[index];
    }

    internal void AddItem(Spreadsheet4.CellModel item)
    {
      // Writes straight to InnerList, so the ordinal is not checked against the owner's item
      // count.
      this.InnerList.Add((object) item);
    }

    // The readers and the pivot code use these names for AddItem and GetItem.
    internal void Add(Spreadsheet4.CellModel item) { this.AddItem(item); }

    internal Spreadsheet4.CellModel ItemAt(int index) { return this.GetItem(index); }

    public int AddEntry(int index, Types.EntryOptions options)
    {
      // Valid indexes run from 0 to count - 1; with 4 owner items, index 4 throws InvalidIndex.
      if (index < 0 || index >= this.Owner.Items().GetCount())
        throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidIndex, Config2.FeatureFlags.atbh(131244));
      Spreadsheet4.CellModel item = new Spreadsheet4.CellModel(this.Owner.Host.opd)
      {
        ordinal = index,
        style = options
      };
      // ArrayList.Add returns the zero-based slot of the new item, so the first entry added to an
      // empty collection returns 0.
      return this.InnerList.Add((object) item);
    }

    public void RemoveEntriesFor(int index)
    {
      if (index < 0 || index >= this.Owner.Items().GetCount())
        throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidIndex, Config2.FeatureFlags.atbh(131324));
      // The loop walks backwards so each RemoveAt shifts only slots already visited. For ordinals
      // [2, 5, 2] and index 2, slot 2 is removed first and then slot 0, leaving [5].
      for (int position = this.Count - 1; position >= 0; --position)
      {
        Spreadsheet4.CellModel item = this.GetItem(position);
        if (item.ordinal == index)
          this.RemoveAt(position);
      }
    }
  }
}
