/*
 * Adjusts System.Drawing.Color values in three ways. Per-channel scaling, offsetting, shading and
 * inversion pass each byte through ToLinear, change it in linear light, and encode it back with
 * ToGamma. Hue, saturation and lightness edits make a round trip through ToHsl and FromHsl. All
 * methods are static and share no state, so they can be called in any order. The percentage
 * argument is mostly a fraction such as 0.25, but the hue setters take degrees. Results built with
 * the three-component FromArgb come back with alpha 255; only the alpha methods, which set a new
 * alpha, and AdjustLightness at zero, which returns its input, give anything else.
 */
using System;
using System.Drawing;
namespace Colors
{
    /// <summary>
    /// Hue/Shade
    /// </summary>
    internal class ColorAdjust
    {
        /// <summary>
        /// Each RGB channel is converted to linear light and changed by one of two formulas. At or
        /// below zero the linear value is multiplied by 2 - percentage. Above zero it becomes
        /// linear * percentage + (1 - percentage), which pulls it toward white as percentage falls.
        /// Example: percentage 0.5 on a channel of 0 gives linear 0.5, which ToGamma encodes as
        /// 188. Values above 1 are not clamped here; ToGamma maps them to 255.
        /// </summary>
        internal static System.Drawing.Color ShadeLinearRgb(System.Drawing.Color color, double percentage)
        {
            double dtmp, dtmp2;
            int[] RGB = new int[3];
            RGB[0] = (int)color.R;
            RGB[1] = (int)color.G;
            RGB[2] = (int)color.B;
            for (int i = 0; i < 3; i++)
            {
                dtmp2 = ToLinear(RGB[i]);
                dtmp = dtmp2 * (1.0 + (1 - percentage));
                if (percentage > 0)
                    dtmp = (dtmp2 * (1 - (1 - percentage)) + (1 - percentage));
                RGB[i] = ToGamma(dtmp);
            }
            return System.Drawing.Color.FromArgb(RGB[0], RGB[1], RGB[2]);
        }

        /// <summary>
        /// Multiplies each channel's linear value by percentage and clamps it to 0..1 before
        /// encoding it again, so 0 yields black. Example: 255 with percentage 0.5 gives linear 0.5,
        /// which encodes to 188 rather than 128 because the scaling happens in linear light.
        /// </summary>
        internal static System.Drawing.Color ScaleLinearRgb(System.Drawing.Color color, double percentage)
        {
            int[] RGB = new int[3];
            RGB[0] = (int)color.R;
            RGB[1] = (int)color.G;
            RGB[2] = (int)color.B;
            for (int i = 0; i < 3; i++)
            {
                double dtmp2 = ToLinear(RGB[i]);
                double dtmp = dtmp2 * (percentage);
                if (dtmp < 0)
                    dtmp = 0;
                else if (dtmp > 1)
                    dtmp = 1.0;
                RGB[i] = ToGamma(dtmp);
            }
            return System.Drawing.Color.FromArgb(RGB[0], RGB[1], RGB[2]);

        }

        /// <summary>
        /// Zero returns the input untouched. Negative values scale lightness toward 0, so -0.25
        /// turns L 0.8 into 0.6. Positive values blend toward 1, so 0.25 turns L 0.4 into 0.4 *
        /// 0.75 + 0.25 = 0.55. A percentage within -1..1 keeps a 0..1 lightness inside 0..1.
        /// </summary>
        internal static System.Drawing.Color AdjustLightness(System.Drawing.Color color, double percentage)
        {
            if (percentage == 0) return color;
            ColorModel.HslColor hsb = ToHsl(color);
            if (percentage < 0)
                hsb.Lightness = hsb.Lightness * (1 + percentage);
            else if (percentage > 0)
                hsb.Lightness = hsb.Lightness * (1 - percentage) + percentage;

            return FromHsl(hsb);
        }

        /// <summary>
        /// Replaces alpha with 255 * (1 - percentage) and ignores the existing alpha; 0.25 gives
        /// 191.25, rounded to 191. FromArgb(int, Color) keeps the RGB bytes but rejects an alpha
        /// outside 0..255, so percentage must stay within 0..1.
        /// </summary>
        internal static System.Drawing.Color FadeAlpha(System.Drawing.Color color, double percentage)
        {
            int ia = (int)System.Math.Round(byte.MaxValue * (1 - percentage), 0, MidpointRounding.AwayFromZero);
            return System.Drawing.Color.FromArgb(ia, color);
        }

        /// <summary>
        /// Scales the existing transparency: (1 - A/255) * percentage is taken off full opacity. A
        /// fully opaque input stays 255 for any percentage. A = 0 with percentage 0.5 gives 127.5,
        /// rounded away from zero to 128.
        /// </summary>
        internal static System.Drawing.Color AdjustAlphaMultiplied(System.Drawing.Color color, double percentage)
        {
            int ia = (int)System.Math.Round(byte.MaxValue * (1 - (1 - color.A / (double)byte.MaxValue) * percentage), 0, MidpointRounding.AwayFromZero);
            return System.Drawing.Color.FromArgb(ia, color);
        }

        /// <summary>
        /// The expression reduces to 255 * (A/255 - percentage), a straight subtraction from the
        /// current opacity: A = 255 with percentage 0.2 gives 204. Percentage must not exceed
        /// A/255, or FromArgb rejects the negative alpha.
        /// </summary>
        internal static System.Drawing.Color AdjustAlphaSubtracted(System.Drawing.Color color, double percentage)
        {

            int ia = (int)System.Math.Round(byte.MaxValue * (1 - (1 - color.A / (double)byte.MaxValue) - percentage), 0, MidpointRounding.AwayFromZero);
            return System.Drawing.Color.FromArgb(ia, color);
        }

        /// <summary>
        /// ToLinear(255) is 1, so red becomes the gamma encoding of percentage itself, whatever the
        /// current red is: 0.5 gives 188. Green and blue are copied.
        /// </summary>
        internal static System.Drawing.Color SetRedFromScale(System.Drawing.Color color, double percentage)
        {

            double tmp = ToLinear(byte.MaxValue);
            tmp *= percentage;
            int ia = ToGamma(tmp);
            return System.Drawing.Color.FromArgb(ia, color.G, color.B);
        }

        /// <summary>
        /// Multiplies red in linear light; ToGamma clamps products outside 0..1 to 0 or 255.
        /// </summary>
        internal static System.Drawing.Color ScaleRed(System.Drawing.Color color, double percentage)
        {

            double tmp = ToLinear(color.R);
            tmp *= percentage;
            int ia = ToGamma(tmp);
            return System.Drawing.Color.FromArgb(ia, color.G, color.B);
        }

        /// <summary>
        /// The offset is in linear units, not bytes: red 0 plus 0.5 gives 188, any sum at or above
        /// 1 gives 255, and any negative sum gives 0.
        /// </summary>
        internal static System.Drawing.Color OffsetRed(System.Drawing.Color color, double percentage)
        {

            double tmp = ToLinear(color.R);
            tmp += percentage;
            int ia = ToGamma(tmp);
            return System.Drawing.Color.FromArgb(ia, color.G, color.B);
        }

        /// <summary>
        /// Green version of SetRedFromScale; red and blue are kept.
        /// </summary>
        internal static System.Drawing.Color SetGreenFromScale(System.Drawing.Color color, double percentage)
        {

            double tmp = ToLinear(byte.MaxValue);
            tmp *= percentage;
            int ia = ToGamma(tmp);
            return System.Drawing.Color.FromArgb(color.R, ia, color.B);
        }

        /// <summary>
        /// Green version of ScaleRed.
        /// </summary>
        internal static System.Drawing.Color ScaleGreen(System.Drawing.Color color, double percentage)
        {

            double tmp = ToLinear(color.G);
            tmp *= percentage;
            int ia = ToGamma(tmp);
            return System.Drawing.Color.FromArgb(color.R, ia, color.B);
        }

        /// <summary>
        /// Green version of OffsetRed, with the same linear-unit offset and clamping.
        /// </summary>
        internal static System.Drawing.Color OffsetGreen(System.Drawing.Color color, double percentage)
        {

            double tmp = ToLinear(color.G);
            tmp += percentage;
            int ia = ToGamma(tmp);
            return System.Drawing.Color.FromArgb(color.R, ia, color.B);
        }

        /// <summary>
        /// Blue version of SetRedFromScale.
        /// </summary>
        internal static System.Drawing.Color SetBlueFromScale(System.Drawing.Color color, double percentage)
        {

            double tmp = ToLinear(byte.MaxValue);
            tmp *= percentage;
            int ia = ToGamma(tmp);
            return System.Drawing.Color.FromArgb(color.R, color.G, ia);
        }


        /// <summary>
        /// Blue version of ScaleRed.
        /// </summary>
        internal static System.Drawing.Color ScaleBlue(System.Drawing.Color color, double percentage)
        {

            double tmp = ToLinear(color.B);
            tmp *= percentage;
            int ia = ToGamma(tmp);
            return System.Drawing.Color.FromArgb(color.R, color.G, ia);
        }

        /// <summary>
        /// Blue version of OffsetRed.
        /// </summary>
        internal static System.Drawing.Color OffsetBlue(System.Drawing.Color color, double percentage)
        {

            double tmp = ToLinear(color.B);
            tmp += percentage;
            int ia = ToGamma(tmp);
            return System.Drawing.Color.FromArgb(color.R, color.G, ia);
        }

        /// <summary>
        /// Rotates hue by half a turn and keeps it in 0..360 by subtracting once hue reaches 180:
        /// 200 becomes 20 and 30 becomes 210. Grays come back with the same RGB values, because
        /// FromHsl ignores hue when saturation is 0.
        /// </summary>
        internal static System.Drawing.Color InvertHue(System.Drawing.Color color)
        {

            ColorModel.HslColor hsb = ToHsl(color);
            if (hsb.Hue < 180)
                hsb.Hue += 180;
            else
                hsb.Hue -= 180;
            return FromHsl(hsb);
        }

        /// <summary>
        /// Inverts each channel in linear light (1 - linear) rather than as 255 - byte, so midtones
        /// do not land on their byte mirror. Byte 128 is about 0.216 linear, which inverts to 0.784
        /// and encodes to 229, not 127. 0 and 255 still swap.
        /// </summary>
        internal static System.Drawing.Color InvertColor(System.Drawing.Color color)
        {

            int[] RGB = new int[3];
            RGB[0] = (int)color.R;
            RGB[1] = (int)color.G;
            RGB[2] = (int)color.B;
            for (int i = 0; i < 3; i++)
            {
                double l = 1.0 - ToLinear(RGB[i]);
                RGB[i] = ToGamma(l);
            }


            return System.Drawing.Color.FromArgb(RGB[0], RGB[1], RGB[2]);
        }

        /// <summary>
        /// Decodes a byte with the sRGB curve: a straight segment up to 0.04045 (byte 10 gives
        /// 0.0392 / 12.92 = 0.00304) and the 2.4 power curve above it. Inputs below 0 give 0 and
        /// inputs above 255 give 1, so the result always lies in 0..1.
        /// </summary>
        internal static double ToLinear(int n)
        {
            double RsRGB = n / 255.0;

            double R = 0.0;
            if (RsRGB < 0.0)
                R = 0;
            else if (RsRGB <= 0.04045)
                R = RsRGB / 12.92;
            else if (RsRGB <= 1.0)
                R = System.Math.Pow((RsRGB + 0.055) / 1.055, 2.4);
            else
                R = 1.0;
            return R;
        }

        /// <summary>
        /// Inverse of ToLinear: encodes a linear value and rounds it to a byte, with midpoints
        /// rounded away from zero. Values below 0 give 0 and values at or above 1 give 255, so the
        /// result always fits a color byte; NaN fails every comparison and also lands on 255.
        /// Example: 0.5 encodes to 0.7354, times 255 is 187.5, rounded to 188.
        /// </summary>
        internal static int ToGamma(double n)
        {
            double RsRGB = 0.0;
            if (n < 0.0)
                RsRGB = 0;
            else if (n <= 0.0031308)
                RsRGB = n * 12.92;
            else if (n < 1.0)
                RsRGB = 1.055 * System.Math.Pow(n, 1 / 2.4) - 0.055;
            else
                RsRGB = 1.0;
            return (int)System.Math.Round(RsRGB * 255, 0, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// The value becomes the hue directly, in the degrees that ToHsl produces and FromHsl
        /// divides by 360, not as a fraction.
        /// </summary>
        internal static System.Drawing.Color SetHue(System.Drawing.Color color, double percentage)
        {
            ColorModel.HslColor hsb = ToHsl(color);
            hsb.Hue = percentage;
            return FromHsl(hsb);
        }

        /// <summary>
        /// Multiplies the hue angle, so 0.5 turns 240 into 120.
        /// </summary>
        internal static System.Drawing.Color ScaleHue(System.Drawing.Color color, double percentage)
        {
            ColorModel.HslColor hsb = ToHsl(color);
            hsb.Hue = hsb.Hue * percentage;
            return FromHsl(hsb);
        }

        /// <summary>
        /// Adds degrees without wrapping; FromHsl folds the sum back, so 350 + 20 = 370 renders as
        /// hue 10.
        /// </summary>
        internal static System.Drawing.Color OffsetHue(System.Drawing.Color color, double percentage)
        {
            ColorModel.HslColor hsb = ToHsl(color);
            hsb.Hue = hsb.Hue + percentage;
            return FromHsl(hsb);
        }

        /// <summary>
        /// Saturation is on a 0..1 scale and is not clamped here; 0 makes FromHsl return the gray
        /// for the current lightness.
        /// </summary>
        internal static System.Drawing.Color SetSaturation(System.Drawing.Color color, double percentage)
        {
            ColorModel.HslColor hsb = ToHsl(color);
            hsb.Saturation = percentage;
            return FromHsl(hsb);
        }
        /// <summary>
        /// The product is passed to FromHsl as computed, with no clamping here.
        /// </summary>
        internal static System.Drawing.Color ScaleSaturation(System.Drawing.Color color, double percentage)
        {
            ColorModel.HslColor hsb = ToHsl(color);
            hsb.Saturation = hsb.Saturation * percentage;
            return FromHsl(hsb);
        }

        internal static System.Drawing.Color OffsetSaturation(System.Drawing.Color color, double percentage)
        {
            ColorModel.HslColor hsb = ToHsl(color);
            hsb.Saturation = hsb.Saturation + percentage;
            return FromHsl(hsb);
        }


        /// <summary>
        /// Lightness is on a 0..1 scale; FromHsl turns 0 into black and 1 into white whatever the
        /// hue and saturation.
        /// </summary>
        internal static System.Drawing.Color SetLightness(System.Drawing.Color color, double percentage)
        {
            ColorModel.HslColor hsb = ToHsl(color);
            hsb.Lightness = percentage;
            return FromHsl(hsb);
        }

        internal static System.Drawing.Color ScaleLightness(System.Drawing.Color color, double percentage)
        {
            ColorModel.HslColor hsb = ToHsl(color);
            hsb.Lightness = hsb.Lightness * percentage;
            return FromHsl(hsb);
        }

        internal static System.Drawing.Color OffsetLightness(System.Drawing.Color color, double percentage)
        {
            ColorModel.HslColor hsb = ToHsl(color);
            hsb.Lightness = hsb.Lightness + percentage;
            return FromHsl(hsb);
        }
        /// <summary>
        /// Uses a plain 2.2 power curve instead of the sRGB curve in ToGamma, and adds 0.5 before
        /// rounding. Min caps the result, since 255 would otherwise become 255.5 and round to 256.
        /// Example: 128 gives 186.4 + 0.5 = 186.9, rounded to 187.
        /// </summary>
        internal static System.Drawing.Color ApplyGammaEncode(System.Drawing.Color color)
        {
            int[] RGB = new int[3];
            RGB[0] = (int)color.R;
            RGB[1] = (int)color.G;
            RGB[2] = (int)color.B;
            for (int i = 0; i < 3; i++)
                RGB[i] = (int)System.Math.Round(System.Math.Min(255, (255.0 * System.Math.Pow((RGB[i] / 255.0), 1.0 / 2.2) + 0.5)), 0, MidpointRounding.AwayFromZero);
            return System.Drawing.Color.FromArgb(RGB[0], RGB[1], RGB[2]);
        }

        /// <summary>
        /// The 2.2 power has no offset and cannot exceed 255: 128 gives 55.97, rounded to 56.
        /// </summary>
        internal static System.Drawing.Color ApplyGammaDecode(System.Drawing.Color color)
        {
            int[] RGB = new int[3];
            RGB[0] = (int)color.R;
            RGB[1] = (int)color.G;
            RGB[2] = (int)color.B;
            for (int i = 0; i < 3; i++)
                RGB[i] = (int)System.Math.Round(255 * System.Math.Pow((RGB[i] / 255.0), 2.2), 0, MidpointRounding.AwayFromZero);
            return System.Drawing.Color.FromArgb(RGB[0], RGB[1], RGB[2]);
        }

        /// <summary>
        /// Applies the Rec. 709 luma weights to the stored bytes directly, without linearising. The
        /// weights sum to 1, so white stays 255 and the gray level stays within 0..255.
        /// </summary>
        internal static System.Drawing.Color ToGrayscale(System.Drawing.Color color)
        {
            int ia = (int)System.Math.Round(color.R * 0.2126 + color.G * 0.7152 + color.B * 0.0722, 0, MidpointRounding.AwayFromZero);
            return System.Drawing.Color.FromArgb(ia, ia, ia);
        }

        /// <summary>
        /// Standard RGB to HSL: hue in degrees is chosen by whichever channel is largest, and
        /// saturation and lightness lie in 0..1. Grays, where max equals min, keep hue 0 and
        /// saturation 0, which also keeps both saturation divisors away from zero. Example: (255,
        /// 0, 128) gives hue 60 * (0 - 0.502) + 360 = 329.9, lightness 0.5 and saturation 1.
        /// </summary>
        internal static ColorModel.HslColor ToHsl(System.Drawing.Color color)
        {
            double H = 0, S = 0, L = 0;
            double maxcolor = 0, mincolor = 0;
            double fR = color.R / 255.0, fG = color.G / 255.0, fB = color.B / 255.0;
            maxcolor = System.Math.Max(fR, System.Math.Max(fG, fB));
            mincolor = System.Math.Min(fR, System.Math.Min(fG, fB));
            // When red is largest and green is below blue, the hue would be negative, so adding
            // 360 moves it into 0..360.
            if (maxcolor == mincolor)
                H = 0;
            else if (maxcolor == fR && fG >= fB)
                H = 60 * (fG - fB) / (maxcolor - mincolor);
            else if (maxcolor == fR && fG < fB)
                H = 60 * (fG - fB) / (maxcolor - mincolor) + 360;
            else if (maxcolor == fG)
                H = 60 * (fB - fR) / (maxcolor - mincolor) + 120;
            else if (maxcolor == fB)
                H = 60 * (fR - fG) / (maxcolor - mincolor) + 240;
            L = (maxcolor + mincolor) / 2;
            if (L == 0)
                S = 0;
            else if (maxcolor != mincolor && 0 < L && L <= 0.5)
                S = (maxcolor - mincolor) / (maxcolor + mincolor);
            else if (maxcolor != mincolor && L > 0.5)
                S = (maxcolor - mincolor) / (2 - (maxcolor + mincolor));
            return new ColorModel.HslColor(H, S, L);
        }
        /// <summary>
        /// Standard HSL to RGB. Zero saturation returns the gray L * 255 directly. Otherwise d and
        /// hh are the highest and lowest channel values, and each channel samples a
        /// piecewise-linear ramp at the hue shifted by +1/3, 0 and -1/3 of a turn. Example: hue 0,
        /// saturation 1, lightness 0.5 gives d = 1 and hh = 0; red samples 1/3 and takes d, and
        /// green samples 0 and takes hh, so the result is (255, 0, 0), the inverse of ToHsl for
        /// pure red.
        /// </summary>
        internal static System.Drawing.Color FromHsl(ColorModel.HslColor hsb)
        {
            if (hsb.Saturation == 0)
            {
                int c = (int)System.Math.Round(hsb.Lightness * 255, 0, MidpointRounding.AwayFromZero);
                return System.Drawing.Color.FromArgb(c, c, c);
            }
            double d = hsb.Lightness < 0.5 ? hsb.Lightness * (1 + hsb.Saturation) : hsb.Lightness + hsb.Saturation - hsb.Lightness * hsb.Saturation;
            double hh = 2 * hsb.Lightness - d;
            double HH = hsb.Hue / 360;
            double[] trgb = new double[] { HH + 1.0 / 3, HH, HH - 1.0 / 3 };
            for (int i = 0; i < 3; i++)
            {
                // A single add or subtract folds each sample back into 0..1, which is what lets
                // OffsetHue pass sums up to one extra turn.
                if (trgb[i] < 0)
                    trgb[i]++;
                if (trgb[i] > 1)
                    trgb[i]--;
                if (trgb[i] * 6 < 1)
                    trgb[i] = hh + (d - hh) * 6 * trgb[i];
                else if (trgb[i] * 2 < 1)
                    trgb[i] = d;
                else if (trgb[i] * 3 < 2)
                    trgb[i] = hh + (d - hh) * (2.0 / 3 - trgb[i]) * 6;
                else
                    trgb[i] = hh;
            }

            return System.Drawing.Color.FromArgb((int)System.Math.Round(trgb[0] * 255, 0, MidpointRounding.AwayFromZero), (int)System.Math.Round(trgb[1] * 255, 0, MidpointRounding.AwayFromZero), (int)System.Math.Round(trgb[2] * 255, 0, MidpointRounding.AwayFromZero));
        }

    }
}
