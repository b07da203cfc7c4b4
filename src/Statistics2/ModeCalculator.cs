/*
 * Returns the most frequent non-null value in an array, counting the items of nested arrays one
 * level deep alongside top-level items.
 */
using System;
using System.Collections;


namespace Statistics2 {
  internal class ModeCalculator
  {
    internal static object Mode(object values)
    {
      Hashtable counts;
      ArrayList order;
      Array items;
      int itemIndex;
      object item;
      Array inner;
      int innerIndex;
      object innerItem, innerCount, itemCount;
      object bestValue;
      int bestCount;
      if (values == null) return null;
      counts = new Hashtable();
      order = new ArrayList();
      // A null input returns null and any non-array input is returned unchanged; an array holding
      // only nulls returns null.
      if (!(values is Array)) return values;
      items = (Array)values;
      for (itemIndex = 0; itemIndex < items.Length; ++itemIndex)
      {
        item = items.GetValue(itemIndex);
        if (item == null) continue;
        if (item is Array) {
          inner = (Array)item;
          for (innerIndex = 0; innerIndex < inner.Length; ++innerIndex)
          {
            innerItem = inner.GetValue(innerIndex);
            if (innerItem != null) {
              innerCount = counts[innerItem];
              if (innerCount != null) counts[innerItem] = (int)innerCount + 1;
              else {
                counts.Add(innerItem, 1);
                order.Add(innerItem);
              }
            }
          }
          continue;
        }
        itemCount = counts[item];
        if (itemCount != null) counts[item] = (int)itemCount + 1;
        else {
          counts.Add(item, 1);
          order.Add(item);
        }
      }
      bestValue = null;
      bestCount = 0;
      // Candidates are visited in first-seen order and only a strictly higher count replaces the
      // best, so ties go to the earliest value: [2, [3, 2], 3] counts 2 and 3 twice each and
      // returns 2.
      foreach (object candidate in order) {
        int count = (int)counts[candidate];
        if (count <= bestCount) continue;
        bestCount = count;
        bestValue = candidate;
      }
      return bestValue;
    }
  }
}
