/*
 * Wraps one fill value and exposes its colours, transparency, texture, gradient and visibility,
 * picking the solid, pattern, texture or gradient sub-fill by the fill's current kind. Getters
 * fall back to defaults when the current kind has no such property: white, full opacity, an empty
 * name, Unknown format or Stretch. Some setters switch the kind before writing: SetPatternData to
 * Texture, ApplyGradient to Gradient, and SetColor from Automatic or None to Solid. Calling them
 * therefore changes what the other getters return.
 */
#pragma warning disable 1591

namespace Fills3
{
    using System;
    using System.Drawing;
    using System.Runtime.InteropServices;

    [ComVisible(true)]
    public class FillStyle
    {
        /// <summary>
        /// Every read and write goes straight to this shared fill, so changes show up to anything
        /// else holding the same fill.
        /// </summary>
        private cae.CellValue _fill;

        internal FillStyle(cae.CellValue fill)
        {
            this._fill = fill;
        }

        public Color GetColor()
        {
            // Solid fills give their colour and pattern fills their foreground colour; every other
            // kind, and an empty colour from either, comes back as white.
            Color color = Color.White;
            if (this._fill.GetFillKind() == cox.FillKind.Solid)
            {
                color = this._fill.GetSolidFill().GetColor();
            }
            else if (this._fill.GetFillKind() == cox.FillKind.Pattern)
            {
                color = this._fill.GetPatternFill().GetForegroundColor();
            }
            if (Drawing.ColorHelper.IsEmpty(color))
            {
                color = Color.White;
            }
            return color;
        }

        public void SetColor(Color value)
        {
            if (this._fill.GetFillKind() == cox.FillKind.Solid)
            {
                this._fill.GetSolidFill().SetColor(value);
                return;
            }
            if (this._fill.GetFillKind() == cox.FillKind.Pattern)
            {
                this._fill.GetPatternFill().SetForegroundColor(value);
                return;
            }
            // Automatic and None are turned into a solid fill of the given colour; for any other
            // kind, such as Gradient or Texture, nothing changes.
            if (this._fill.GetFillKind() == cox.FillKind.Automatic || this._fill.GetFillKind() == cox.FillKind.None)
            {
                this._fill.SetFillKind(cox.FillKind.Solid);
                this._fill.GetSolidFill().SetColor(value);
            }
        }

        public double GetTransparency()
        {
            // Rounds to two decimals: a solid transparency of 0.333 gives opacity 0.667, and this
            // returns 0.33. Kinds that have no opacity give 0.
            return Math.Round(1d - this.GetOpacity(), 2);
        }

        public void SetTransparency(double value)
        {
            // Not rounded: 0.25 becomes opacity 0.75, which SetOpacity turns back into a sub-fill
            // transparency of 1 - 0.75.
            this.SetOpacity(1d - value);
        }

        internal double GetOpacity()
        {
            // Gradient, None and Automatic fills report full opacity.
            double opacity = 1d;
            if (this._fill.GetFillKind() == cox.FillKind.Solid)
            {
                opacity = 1d - this._fill.GetSolidFill().GetTransparency();
            }
            else if (this._fill.GetFillKind() == cox.FillKind.Texture)
            {
                opacity = 1d - this._fill.GetTextureFill().GetTransparency();
            }
            else if (this._fill.GetFillKind() == cox.FillKind.Pattern)
            {
                opacity = 1d - this._fill.GetPatternFill().GetTransparency();
            }
            return opacity;
        }

        internal void SetOpacity(double value)
        {
            // On kinds other than these three the value is dropped, and the kind is not changed.
            if (this._fill.GetFillKind() == cox.FillKind.Solid)
            {
                this._fill.GetSolidFill().SetTransparency(1d - value);
                return;
            }
            if (this._fill.GetFillKind() == cox.FillKind.Texture)
            {
                this._fill.GetTextureFill().SetTransparency(1d - value);
                return;
            }
            if (this._fill.GetFillKind() == cox.FillKind.Pattern)
            {
                this._fill.GetPatternFill().SetTransparency(1d - value);
            }
        }

        public Color GetSecondaryColor()
        {
            Color color = Color.White;
            // Only pattern fills have a second colour, their background; everything else, and an
            // empty colour, gives white.
            if (this._fill.GetFillKind() == cox.FillKind.Pattern)
            {
                color = this._fill.GetPatternFill().GetBackgroundColor();
            }
            if (Drawing.ColorHelper.IsEmpty(color))
            {
                color = Color.White;
            }
            return color;
        }

        public void SetSecondaryColor(Color value)
        {
            if (this._fill.GetFillKind() == cox.FillKind.Pattern)
            {
                this._fill.GetPatternFill().SetBackgroundColor(value);
            }
        }

        public byte[] GetPatternData()
        {
            cox.FillKind kind = this._fill.GetFillKind();
            if (kind == cox.FillKind.Texture)
            {
                return this._fill.GetTextureFill().GetImageData();
            }
            return null;
        }

        public void SetPatternData(byte[] value)
        {
            // Forces the Texture kind first, so a solid, pattern or gradient fill is replaced by
            // the image.
            this._fill.SetFillKind(cox.FillKind.Texture);
            this._fill.GetTextureFill().SetImageData(value);
        }

        internal string GetTextureName()
        {
            if (this._fill.GetFillKind() == cox.FillKind.Texture)
            {
                return this._fill.GetTextureFill().TextureName;
            }
            return "";
        }

        internal void SetTextureName(string value)
        {
            if (this._fill.GetFillKind() == cox.FillKind.Texture)
            {
                this._fill.GetTextureFill().TextureName = value;
            }
        }

        public void ApplyGradient(Color color, double degree, kp.GradientKind style, int variant)
        {
            // Switches to a gradient and passes the four arguments unchanged to the single-colour
            // gradient setup.
            this._fill.SetFillKind(cox.FillKind.Gradient);
            this._fill.GetGradientFill().SetSingleColorFill(color, degree, style, variant);
        }

        public cdv.DataFormat GetPatternKind()
        {
            cdv.DataFormat format = cdv.DataFormat.Unknown;
            if (this._fill.GetFillKind() == cox.FillKind.Texture)
            {
                format = this._fill.GetTextureFill().GetImageFormat();
            }
            return format;
        }

        internal e.PictureMode GetPictureMode()
        {
            if (this._fill.GetFillKind() == cox.FillKind.Texture)
            {
                return this._fill.GetTextureFill().PictureMode;
            }
            return e.PictureMode.Stretch;
        }

        internal void SetPictureMode(e.PictureMode value)
        {
            if (this._fill.GetFillKind() == cox.FillKind.Texture)
            {
                this._fill.GetTextureFill().PictureMode = value;
            }
        }

        // The drawing readers reach the fill by these names as well; each one only forwards.

        internal Color GetForeColor()
        {
            return this.GetColor();
        }

        internal Color GetBackColor()
        {
            return this.GetSecondaryColor();
        }

        public bool IsVisible()
        {
            bool visible = true;
            // A fill of no definite kind defaults to visible, except when its parent is a drawing
            // object of the Line kind.
            if (this._fill.GetParent() != null && this._fill.GetParent() is bwf.DrawingObject)
            {
                bwq.ItemKind kind = ((bwf.DrawingObject)this._fill.GetParent()).GetKind();
                if (kind == bwq.ItemKind.Line)
                {
                    visible = false;
                }
            }

            // None is always hidden and the four concrete kinds are always shown; only the
            // remaining kinds, such as Automatic, use the parent-based default. For example, an
            // automatic fill on a line reports false.
            switch (this._fill.GetFillKind())
            {
                case cox.FillKind.None:
                    return false;
                case cox.FillKind.Solid:
                case cox.FillKind.Gradient:
                case cox.FillKind.Texture:
                case cox.FillKind.Pattern:
                    return true;
                default:
                    return visible;
            }
        }

        public void SetVisible(bool value)
        {
            // Showing changes only a None fill, and to Automatic, not to its earlier kind: hiding
            // a solid fill and then showing it leaves Automatic. Hiding always sets None.
            if (value)
            {
                if (this._fill.GetFillKind() != cox.FillKind.None)
                {
                    return;
                }
                this._fill.SetFillKind(cox.FillKind.Automatic);
                return;
            }
            this._fill.SetFillKind(cox.FillKind.None);
        }
    }
}
