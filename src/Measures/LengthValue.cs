/*
 * Holds two lengths as integers scaled by DateConstants.EmuPerPoint, plus a bwl.Genre unit that
 * starts as Point; the getters divide the stored integer by that constant and the setters multiply
 * by it.
 */
using DateSystem;
using bwl;
using System.Runtime.InteropServices;

namespace Measures
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class LengthValue
    {
        internal int ScaledValue;

        internal int ScaledSecondary;

        private Genre unit;

        internal LengthValue()
        {
            this.unit = bwl.Genre.Point;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public double GetValue()
        {
            return this.ScaledValue / DateConstants.EmuPerPoint;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetValue(double value)
        {
            // Setting a positive length while the unit is None switches it to Point, while zero or
            // negative lengths leave None in place; SetSecondaryValue keeps the same rule.
            if (value > 0.0 && this.unit == Genre.None)
            {
                this.unit = Genre.Point;
            }
            // The (int) cast truncates toward zero, dropping any fraction of a scaled unit.
            this.ScaledValue = (int)(value * DateConstants.EmuPerPoint);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public double GetSecondaryValue()
        {
            return this.ScaledSecondary / DateConstants.EmuPerPoint;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetSecondaryValue(double value)
        {
            if (value > 0.0 && this.unit == Genre.None)
            {
                this.unit = Genre.Point;
            }
            this.ScaledSecondary = (int)(value * DateConstants.EmuPerPoint);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Genre GetUnit()
        {
            return this.unit;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetUnit(Genre value)
        {
            this.unit = value;
        }

        /// <summary>
        /// Copies all three fields, including the unit; other must not be null.
        /// </summary>
        internal void CopyFrom(Measures.LengthValue other)
        {
            this.unit = other.unit;
            this.ScaledSecondary = other.ScaledSecondary;
            this.ScaledValue = other.ScaledValue;
        }
    }
}
