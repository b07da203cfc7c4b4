using System.Drawing;

namespace Shading
{
    /// <summary>
    /// Lightens and darkens colors.
    /// </summary>
    internal struct ColorShading2
    {
        #region Internal

        /// <summary>
        /// Share by which a partial shade lightens or darkens a color.
        /// </summary>
        public static readonly float PartialShadeFactor = 0.3f;

        /// <summary>
        /// Share by which a full shade lightens or darkens a color.
        /// </summary>
        public static readonly float DarkenFactor = 0.5f;

        /// <summary>
        /// Modifies the specified color brightness by some percent.
        /// </summary>
        /// <param name="color">The color to modify.</param>
        /// <param name="percent">The percent to modify it by.</param>
        /// <returns>A modified color.</returns>
        public static Color AdjustColorBrightness(Color color, float percent)
        {
            // With flag 11016 on, the channels stay 0, so the result is black with the original
            // alpha.
            float red = 0f;
            float green = 0f;
            float blue = 0f;

            if (Config2.FeatureFlags.atbg(11016)) { }
            else
            {
                if (percent == 0f) return color;

                red = color.R;
                green = color.G;
                blue = color.B;

                // A negative percent scales toward black: -0.3 gives a factor of 0.7, so a channel
                // of 200 becomes 140. Below -1 the channels go negative and Color.FromArgb throws.
                if (percent < 0f)
                {
                    percent = 1f + percent;

                    red *= percent;
                    green *= percent;
                    blue *= percent;
                }
                else
                {
                    // A positive percent moves toward 255: 0.3 on a channel of 100 gives 146.5.
                    // Above 1 the channels pass 255 and Color.FromArgb throws.
                    red = (255f - red) * percent + red;
                    green = (255f - green) * percent + green;
                    blue = (255f - blue) * percent + blue;
                }
            }

            // Alpha is kept, and the casts truncate, so 146.5 becomes 146.
            return Color.FromArgb((int)color.A, (int)red, (int)green, (int)blue);
        }

        #endregion Internal
    }
}
