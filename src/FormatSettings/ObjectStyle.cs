/*
 * Reads a shape's style settings from the layout property table of its drawing object. Each getter
 * looks up one numeric key and falls back to a fixed default when the key is absent. Insets and
 * gaps are stored as integers and divided by DateConstants.EmuPerPoint, the transform parts and
 * opacity are floats, and the two flags share one key.
 */
using System.Drawing;
using PropertyBags;
using DateSystem;
using bwf;
namespace FormatSettings
{
    internal class ObjectStyle
    {
        private DrawingObject drawingObject;

        public ObjectStyle(DrawingObject drawingObject)
        {
            this.drawingObject = drawingObject;
        }

        /// <summary>
        /// Fetched again on every call, so each getter reflects the layout's current table.
        /// </summary>
        internal PropertyTable Properties()
        {
            return this.drawingObject.GetLayout().ComplexData;
        }

        public Alignment TextAlignment()
        {
            // The stored integer is cast straight to Alignment with no range check; a missing key
            // gives the enum value 0.
            int value = this.Properties().GetInt(512, 0);
            return (Alignment)value;
        }

        internal Color ShadowColor()
        {
            // Color.FromArgb(int) takes alpha from the top byte, and this default and the
            // FillColor default are both below 2^24, so each has alpha 0.
            Color defval = Color.FromArgb(8421504);
            return this.Properties().GetColor(513, defval);
        }

        internal Color FillColor()
        {
            Color defval = Color.FromArgb(13355979);
            return this.Properties().GetColor(514, defval);
        }

        internal double Opacity()
        {
            return this.Properties().GetFloat(516, 1f);
        }

        internal double LeftInset()
        {
            // The default 25400 passes through the same division as a stored value, so insets with
            // and without a stored key are in the same unit.
            int value = this.Properties().GetInt(517, 25400);
            return value / DateConstants.EmuPerPoint;
        }

        internal double TopInset()
        {
            int value = this.Properties().GetInt(518, 25400);
            return value / DateConstants.EmuPerPoint;
        }

        internal double RightInset()
        {
            int value = this.Properties().GetInt(519, 25400);
            return value / DateConstants.EmuPerPoint;
        }

        internal double BottomInset()
        {
            int value = this.Properties().GetInt(520, 25400);
            return value / DateConstants.EmuPerPoint;
        }

        internal double ScaleX()
        {
            return this.Properties().GetFloat(521, 1f);
        }

        internal double SkewX()
        {
            return this.Properties().GetFloat(522, 0f);
        }

        internal double SkewY()
        {
            return this.Properties().GetFloat(523, 0f);
        }

        internal double ScaleY()
        {
            return this.Properties().GetFloat(524, 1f);
        }

        internal double TranslateX()
        {
            return this.Properties().GetFloat(525, 0f);
        }

        internal double TranslateY()
        {
            return this.Properties().GetFloat(526, 0f);
        }

        /// <summary>
        /// Returned without conversion, so a missing key gives 256.0.
        /// </summary>
        internal double Weight()
        {
            int value = this.Properties().GetInt(527, 256);
            return (double)value;
        }

        internal double GapX()
        {
            int value = this.Properties().GetInt(528, 0);
            return value / DateConstants.EmuPerPoint;
        }

        internal double GapY()
        {
            int value = this.Properties().GetInt(529, 0);
            return value / DateConstants.EmuPerPoint;
        }

        internal bool IsFlipped()
        {
            // IsFlipped and IsReversed both read key 575 and differ only in the second argument to
            // GetFlag, 1 versus 0.
            return this.Properties().GetFlag(575, 1, false);
        }

        internal bool IsReversed()
        {
            return this.Properties().GetFlag(575, 0, false);
        }
    }
}
