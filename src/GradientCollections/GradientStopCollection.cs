/*
 * A typed list of gradient stops built on CollectionBase. AddStop builds a stop from a color and
 * an offset and appends it in call order, without sorting it or checking for duplicates. The
 * indexer casts the stored item back to a GradientStop.
 */
namespace GradientCollections
{
    class GradientStopCollection : System.Collections.CollectionBase
    {
        public GradientData.GradientStop this[int index] => (GradientData.GradientStop)this.InnerList[index];
        public void AddStop(System.Drawing.Color color, float offset)
        {
            GradientData.GradientStop stop = new GradientData.GradientStop();
            stop.SetStopColor(color);
            stop.SetOffset(offset);
            System.Collections.ArrayList innerList = this.InnerList;
            innerList.Add(stop);
        }

        public GradientStopCollection() { }
    }
}
