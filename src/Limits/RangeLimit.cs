/*
 * Holds base, upper and maximum integers like BoundLimit, but the maximum defaults to 255 and the
 * base can be changed later through SetBaseValue. Upper starts at 0. EncodingWriter.WriteLimit
 * writes all three.
 */
using System.Runtime.InteropServices;

namespace Limits
{
    [ComVisible(true)]
    public class RangeLimit
    {
        private int baseValue;
        private int upperValue;
        private int maxValue;

        internal RangeLimit(int value)
        {
            this.maxValue = 255;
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

        internal void SetBaseValue(int value)
        {
            this.baseValue = value;
        }
    }
}
