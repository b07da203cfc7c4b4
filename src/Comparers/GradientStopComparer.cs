/*
 * Orders gradient stops by ascending position so an ArrayList of stops can be sorted before a
 * color blend is built.
 */
namespace Comparers
{
    using ColorStops;
    using System.Collections;

    internal class GradientStopComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            // Both arguments must be ColorStop objects, or the cast throws.
            var colorStop = (ColorStop)x;
            var colorStop2 = (ColorStop)y;
            if (colorStop.GetPosition() < colorStop2.GetPosition())
                return -1;
            if (colorStop.GetPosition() > colorStop2.GetPosition())
                return 1;
            // Equal positions compare as 0. ArrayList.Sort is not stable, so stops that share a
            // position may swap places.
            return 0;
        }
    }
}
