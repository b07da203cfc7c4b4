/*
 * Combines text effects for drawing and measuring a string. A primary effect draws the text
 * itself, and an outline and a shadow can be drawn at an offset beneath it. SetGradient or
 * SetBrushGradient creates the primary and outline effects, SetShadow adds the shadow and its
 * offset, and SetShadowEnabled decides whether the shadow is used. MeasureText calls the primary
 * effect without a null check, so one of the gradient setters must run before measuring.
 */
using System.Drawing;
using Graphics2;
using Config2;
using App.Effects.Plain;
using App.Effects.Perspective;
using App.Effects.Shadow;
using App.TextMetrics;
namespace ShapeRendering
{
    internal class ShapeEffects
    {
        protected Effect primaryEffect;

        protected Effect shadowEffect;

        protected Effect highlightEffect;

        protected Effect outlineEffect;

        /// <summary>
        /// (0, 0) until SetShadow sets it, so before that an outline is drawn at the text's own
        /// position.
        /// </summary>
        protected Point shadowOffset;

        protected Color shadowColor;

        protected Bitmap image;

        protected bool shadowEnabled;

        protected bool hasShadowOffset;

        protected bool drawOutline;

        protected int shadowBlur;

        protected bool hasShadow;

        /// <summary>
        /// The default shadow colour is opaque black and the blur 2; outlineEffect stays null and
        /// drawOutline and hasShadow stay false.
        /// </summary>
        public ShapeEffects()
        {
            this.primaryEffect = null;
            this.shadowEffect = null;
            this.highlightEffect = null;
            this.image = null;
            this.shadowColor = Color.FromArgb(0, 0, 0);
            this.shadowEnabled = false;
            this.hasShadowOffset = false;
            this.shadowBlur = 2;
        }

        /// <summary>
        /// The primary and outline effects get identical colours and size, so they differ only in
        /// how each effect type draws.
        /// </summary>
        public void SetGradient(Color color, Color color2, int size)
        {
            SimpleOutlineEffect simpleEffect = new SimpleOutlineEffect();
            simpleEffect.ConfigureColor(color, color2, size);
            this.primaryEffect = simpleEffect;
            PerspectiveTextEffect perspectiveEffect = new PerspectiveTextEffect();
            perspectiveEffect.ConfigureColor(color, color2, size);
            this.outlineEffect = perspectiveEffect;
        }

        public void SetBrushGradient(Brush brush, Color color, int size)
        {
            SimpleOutlineEffect simpleEffect = new SimpleOutlineEffect();
            simpleEffect.ConfigureBrush(brush, color, size);
            this.primaryEffect = simpleEffect;
            PerspectiveTextEffect perspectiveEffect = new PerspectiveTextEffect();
            perspectiveEffect.ConfigureBrush(brush, color, size);
            this.outlineEffect = perspectiveEffect;
        }

        /// <summary>
        /// Only the effect objects are dropped; shadowOffset, shadowColor and shadowEnabled keep
        /// their values, and DrawText and MeasureText then skip the shadow because its effect is
        /// null.
        /// </summary>
        public void ClearEffects()
        {
            this.highlightEffect = null;
            this.shadowEffect = null;
        }

        public void SetShadowEnabled(bool enabled)
        {
            this.shadowEnabled = enabled;
        }

        public void SetShadow(Color color, int blur, Point point)
        {
            // With feature 12120 enabled the call changes nothing, so any earlier shadow stays in
            // place.
            if (FeatureFlags.IsEnabled(12120))
            {
                return;
            }
            ShadowTextEffect shadow = new ShadowTextEffect();
            // The shadow gets a fully transparent first colour plus the given colour, blur and
            // offset; the offset is also stored for drawing and measuring.
            shadow.Configure(Color.FromArgb(0, 0, 0, 0), color, blur, point.X, point.Y);
            this.shadowColor = color;
            ShadowTextEffect highlight = new ShadowTextEffect();
            highlight.Configure(Color.FromArgb((int)color.A, 255, 255), Color.FromArgb(0, 0, 0, 0), 0, point.X, point.Y);
            this.highlightEffect = highlight;
            this.shadowOffset = point;
            this.shadowEffect = shadow;
            this.hasShadow = true;
            this.hasShadowOffset = false;
            this.shadowBlur = blur;
        }

        public bool DrawText(RenderContext graphics, FontFamily fontFamily, FontStyle fontStyle, int fontSize, string text, Point point, StringFormat stringFormat)
        {
            // With feature 12124 enabled the outline is drawn at the shadow offset regardless of
            // shadowEnabled and drawOutline, and the shadow itself is not drawn.
            if (FeatureFlags.IsEnabled(12124))
            {
                this.outlineEffect.Draw(graphics, fontFamily, fontStyle, fontSize, text, new Point(point.X + this.shadowOffset.X, point.Y + this.shadowOffset.Y), stringFormat);
            }
            else
            {
                if (this.shadowEnabled && this.shadowEffect != null)
                {
                    this.shadowEffect.Draw(graphics, fontFamily, fontStyle, fontSize, text, new Point(point.X + this.shadowOffset.X, point.Y + this.shadowOffset.Y), stringFormat);
                }
                if (this.drawOutline)
                {
                    this.outlineEffect.Draw(graphics, fontFamily, fontStyle, fontSize, text, new Point(point.X + this.shadowOffset.X, point.Y + this.shadowOffset.Y), stringFormat);
                }
            }
            // The primary text is drawn last at the unshifted point, over any offset layer; the
            // result comes from the primary effect, or is false when there is none.
            return this.primaryEffect != null && this.primaryEffect.Draw(graphics, fontFamily, fontStyle, fontSize, text, point, stringFormat);
        }

        public bool MeasureText(RenderContext graphics, FontFamily fontFamily, FontStyle fontStyle, int fontSize, string text, Point point, StringFormat stringFormat, ref float width, ref float height)
        {
            float primaryWidth = 0f;
            float primaryHeight = 0f;
            float shadowWidth = 0f;
            float shadowHeight = 0f;
            // With feature 12128 enabled nothing is measured and all four sizes stay 0, so the
            // method reports 0 by 0 and returns true.
            if (!FeatureFlags.IsEnabled(12128))
            {
                if (!this.primaryEffect.Measure(graphics, fontFamily, fontStyle, fontSize, text, point, stringFormat, ref primaryWidth, ref primaryHeight))
                {
                    return false;
                }
                if (this.shadowEnabled && this.shadowEffect != null)
                {
                    if (!this.shadowEffect.Measure(graphics, fontFamily, fontStyle, fontSize, text, point, stringFormat, ref shadowWidth, ref shadowHeight))
                    {
                        return false;
                    }
                    float offsetX = 0f;
                    float offsetY = 0f;
                    // The offset is converted to pixels before it is added; if the conversion
                    // fails, the shadow size is used without it.
                    if (TextMetrics2.ConvertToPixels(graphics, this.shadowOffset.X, this.shadowOffset.Y, ref offsetX, ref offsetY))
                    {
                        shadowWidth += offsetX;
                        shadowHeight += offsetY;
                    }
                }
            }
            // The shadow size wins only when it is at least as large on both axes. Primary 100 by
            // 20 with shadow 98 by 18 plus a 3 by 3 offset gives 101 by 21. A shadow of 101 by 19
            // loses on height, so 100 by 20 is reported.
            if (primaryWidth <= shadowWidth && primaryHeight <= shadowHeight)
            {
                width = shadowWidth;
                height = shadowHeight;
            }
            else
            {
                width = primaryWidth;
                height = primaryHeight;
            }
            return true;
        }
    }
}
