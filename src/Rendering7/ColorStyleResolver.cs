using System.Drawing;

namespace Rendering7
{
    /// <summary>
    /// Lighting effect color management.
    /// </summary>
    internal struct ColorStyleResolver
    {
        #region Private

        /// <summary>
        /// Brightness above which a color counts as light.
        /// </summary>
        private static readonly float BrightnessThreshold = 0.4f;

        /// <summary>
        /// Returns the color to draw for a lighting effect based on a source color.
        /// </summary>
        /// <param name="effect">The lighting effect in question.</param>
        /// <param name="color">The source color.</param>
        /// <returns>The lighting color to be used in drawing.</returns>
        public static Color ResolveColor(nd.ColorEffect effect, Color color)
        {
            // These two effects depend on the source color, so they are turned into a concrete
            // shade before the switch.
            if (effect == nd.ColorEffect.LightingZone || effect == nd.ColorEffect.DarkShadowCurrentColor) effect = GetShadeEffect(color, effect);

            float percent = 0f;

            // Effects not listed here leave percent at 0 and pass through AdjustColorBrightness
            // with it.
            switch (effect)
            {
                case nd.ColorEffect.None:
                    return Color.Transparent;

                case nd.ColorEffect.ForeGroundColor:
                    return SystemColors.WindowText;

                case nd.ColorEffect.LightingPoint:
                    return color;

                case nd.ColorEffect.DarkPartialShadow:
                    percent = -Shading.ColorShading2.PartialShadeFactor;
                    break;

                case nd.ColorEffect.DarkShadow:
                    percent = -Shading.ColorShading2.DarkenFactor;
                    break;

                case nd.ColorEffect.LightPartialShadow:
                    percent = Shading.ColorShading2.PartialShadeFactor;
                    break;

                case nd.ColorEffect.LightShadow:
                    percent = Shading.ColorShading2.DarkenFactor;
                    break;

                case nd.ColorEffect.LightingCurrentColor:
                    return GetContrastColor(color);
            }

            return Shading.ColorShading2.AdjustColorBrightness(color, percent);
        }

        /// <summary>
        /// Returns the light or dark equivalent of a lighting effect to use in color calculations.
        /// </summary>
        /// <param name="color">Source color to base itself off.</param>
        /// <param name="effect">The lighting effect to resolve.</param>
        /// <returns>A shade effect that suits the given source color.</returns>
        private static nd.ColorEffect GetShadeEffect(Color color, nd.ColorEffect effect)
        {
            // GetBrightness is HSL lightness from 0 to 1. Light colors are darkened and dark ones
            // lightened. LightingZone gets the partial shade and DarkShadowCurrentColor the full
            // one. A brightness of exactly 0.4 counts as dark.
            if (color.GetBrightness() > BrightnessThreshold)
            {
                if (effect == nd.ColorEffect.LightingZone) return nd.ColorEffect.DarkPartialShadow;
                else return nd.ColorEffect.DarkShadow;
            }

            if (effect == nd.ColorEffect.LightingZone) return nd.ColorEffect.LightPartialShadow;
            else return nd.ColorEffect.LightShadow;
        }

        /// <summary>
        /// Returns a color that will stand out against the provided color.
        /// </summary>
        /// <param name="color">Color the new color must stand out of.</param>
        /// <returns>A compliant color.</returns>
        private static Color GetContrastColor(Color color)
        {
            // This uses the same threshold as GetShadeEffect, so a brightness of exactly 0.4 gets
            // white.
            if (color.GetBrightness() > BrightnessThreshold) return Color.Black;
            else return Color.White; // Dark sources get white lighting.
        }

        #endregion Private
    }
}
