namespace bar
{
    /// <summary>
    /// A colour adjustment step of an Adjustments.AdjustmentList (tint, shade, channel values,
    /// offsets and modulations, gamma and so on). Each XModulation is another name for
    /// XModulate, and Grayscale for Gray (the colour writer's names).
    /// </summary>
    internal enum AdjustmentKind
    {
        Tint = 0,
        Shade = 1,
        Complement = 2,
        Inverse = 3,
        Gray = 4,
        Grayscale = 4,
        Alpha = 5,
        AlphaOffset = 6,
        AlphaModulate = 7,
        AlphaModulation = 7,
        Hue = 8,
        HueOffset = 9,
        HueModulate = 10,
        HueModulation = 10,
        Saturation = 11,
        SaturationOffset = 12,
        SaturationModulate = 13,
        SaturationModulation = 13,
        Luminance = 14,
        LuminanceOffset = 15,
        LuminanceModulate = 16,
        LuminanceModulation = 16,
        Red = 17,
        RedOffset = 18,
        RedModulate = 19,
        RedModulation = 19,
        Green = 20,
        GreenOffset = 21,
        GreenModulate = 22,
        GreenModulation = 22,
        Blue = 23,
        BlueOffset = 24,
        BlueModulate = 25,
        BlueModulation = 25,
        Gamma = 26,
        InverseGamma = 27,
        Brightness = 28,
        Contrast = 29,
        AlphaInverse = 30,
        Transparency = 31
    }
}
