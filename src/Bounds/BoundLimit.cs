/*
 * Holds a base value, an upper value and a maximum, read through COM-visible getters. The maximum
 * is 65535 unless SetMaxValue changes it, and upper starts at 0. The base is fixed at
 * construction, and EncodingWriter.WriteBound packs all three into its payload.
 */
using System.Runtime.InteropServices;

namespace Bounds
{
    [ComVisible(true)]
    public class BoundLimit
    {
        private int baseValue;
        private int upperValue;
        private int maxValue;

        internal BoundLimit(int value)
        {
            this.maxValue = 65535;
            this.baseValue = value;
        }

        public int UpperValue()
        {
            return this.upperValue;
        }

        public int MaxValue()
        {
            return this.maxValue;
        }

        internal void SetUpperValue(int value)
        {
            this.upperValue = value;
        }

        internal void SetMaxValue(int value)
        {
            this.maxValue = value;
        }

        public int BaseValue()
        {
            return this.baseValue;
        }

        /// <summary>
        /// The position of the break (BaseValue), as the page layout reads it.
        /// </summary>
        internal int GetPosition()
        {
            return this.baseValue;
        }
    }
}
