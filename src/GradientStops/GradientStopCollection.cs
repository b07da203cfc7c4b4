/*
 * Keeps ColorStop objects in the order they were added. Sorting by position happens only when
 * FillFormat builds a blend.
 */
namespace GradientStops
{
    using ColorStops;
    using System.Drawing;
    using System.Collections;

    [System.Reflection.DefaultMember("Item")]
    internal class GradientStopCollection : CollectionBase
    {
        /// <summary>
        /// Index must lie in 0..Count-1, or the underlying ArrayList throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public ColorStop GetStop(int Index)
        {
            return (ColorStop)InnerList[Index];
        }

        // The chart image exporter adds its stops by this name.
        public void Add(Color color, float position)
        {
            AddStop(color, position);
        }

        public void AddStop(Color color, float position)
        {
            var colorStop = new ColorStop();
            colorStop.SetColor(color);
            colorStop.SetPosition(position);
            InnerList.Add(colorStop);
        }
    }
}
