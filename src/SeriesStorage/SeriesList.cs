using System.Collections;
using System.Drawing.Imaging;

using DataPoints;
using App.Serialization4;
using Plotting;

using Worksheets;
using gt;

namespace SeriesStorage
{
internal class SeriesList:ArrayList
{
public new PropertySet this[int index]
{
// Hides the ArrayList indexer, and items of another type read back as null here.
get { return base[index] as PropertySet; }
set { base[index] = value; }
}

/// <summary>
/// The property set at index (the indexer).
/// </summary>
internal PropertySet GetPropertySet(int index)
{
return this[index];
} } 
}
