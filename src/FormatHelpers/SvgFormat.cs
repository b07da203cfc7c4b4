/*
 * Static helpers turn drawing values into text for SVG output: lengths, colors, matrices, points,
 * pen joins and caps, dash arrays and wrap modes. Numbers go through the InvariantFormat helpers.
 * Each enum mapper returns a FeatureFlags.atbh string chosen per case, with a fallback after the
 * switch. PathDataWriter uses FormatPoint for path data, and SvgWriter uses FormatMatrix,
 * FormatDashCap and FormatDashArray when it writes attributes.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using Measurement2;
using Config2;
using Formatting2;

namespace FormatHelpers
{
    internal class SvgFormat
    {
        /// <summary>
        /// The private constructor stops instances from being created; every member is static.
        /// </summary>
        private SvgFormat()
        {
        }

        internal static double ToPixels(double value)
        {
            // Multiplies by 96 before calling PointsToInches, so 1.5 becomes 144 before that call.
            return UnitConverter.PointsToInches(value * 96.0);
        }

        /// <summary>
        /// Converts with ToPixels first and then formats the result with the fixed-point formatter,
        /// so callers pass the value before conversion.
        /// </summary>
        internal static string FormatLength(double value)
        {
            return InvariantFormat.FormatDoubleFixed(ToPixels(value));
        }

        internal static string FormatColorValue(Color color)
        {
            // Uses ToArgb, so alpha is part of the formatted integer along with red, green and
            // blue; the atbh string is put in front unchanged.
            return (FeatureFlags.atbh(234840) + InvariantFormat.FormatIntAlt(color.ToArgb()));
        }

        internal static string FormatMatrix(System.Drawing.Drawing2D.Matrix matrix)
        {
            // Elements holds six values in the order M11, M12, M21, M22, OffsetX, OffsetY, and
            // they fill the format placeholders in that order, so the identity matrix gives 1, 0,
            // 0, 1, 0, 0.
            float[] elements = matrix.Elements;
            string format = FeatureFlags.atbh(234846);
            object[] args = new object[] { InvariantFormat.FormatSingleExtended(elements[0]), InvariantFormat.FormatSingleExtended(elements[1]), InvariantFormat.FormatSingleExtended(elements[2]), InvariantFormat.FormatSingleExtended(elements[3]), InvariantFormat.FormatSingleExtended(elements[4]), InvariantFormat.FormatSingleExtended(elements[5]) };
            return string.Format(format, args);
        }

        internal static string FormatPoint(PointF point)
        {
            // Formats X before Y with the same single-precision formatter that FormatMatrix uses.
            return string.Format(FeatureFlags.atbh(234896), InvariantFormat.FormatSingleExtended(point.X), InvariantFormat.FormatSingleExtended(point.Y));
        }

        internal static string FormatLineJoin(LineJoin join)
        {
            // Both miter variants share one result. All four defined LineJoin values are handled,
            // so the fallback after the switch serves only values outside the enum.
            switch (join)
            {
                case LineJoin.Miter:
                case LineJoin.MiterClipped:
                    {
                        return FeatureFlags.atbh(234956);
                    }
                case LineJoin.Bevel:
                    {
                        return FeatureFlags.atbh(234928);
                    }
                case LineJoin.Round:
                    {
                        return FeatureFlags.atbh(234942);
                    }
            }
            return FeatureFlags.atbh(234914);
        }

        internal static string FormatLineCap(LineCap cap)
        {
            // Every LineCap member appears here. The anchor, custom and flat caps share one
            // string, and square and round caps pair with their anchor forms, so only undefined
            // values reach the fallback.
            switch (cap)
            {
                case LineCap.AnchorMask:
                case LineCap.Custom:
                case LineCap.ArrowAnchor:
                case LineCap.DiamondAnchor:
                case LineCap.NoAnchor:
                case LineCap.Flat:
                    {
                        return FeatureFlags.atbh(235036);
                    }
                case LineCap.Square:
                case LineCap.SquareAnchor:
                    {
                        return FeatureFlags.atbh(234970);
                    }
                case LineCap.Round:
                case LineCap.RoundAnchor:
                    {
                        return FeatureFlags.atbh(234986);
                    }
                case LineCap.Triangle:
                    {
                        return FeatureFlags.atbh(235000);
                    }
            }
            return FeatureFlags.atbh(235020);
        }

        internal static string FormatDashCap(DashCap cap)
        {
            // Flat, Round and Triangle are the only DashCap members, so the trailing return covers
            // only cast values outside the enum.
            switch (cap)
            {
                case DashCap.Flat:
                    {
                        return FeatureFlags.atbh(235048);
                    }
                case DashCap.Round:
                    {
                        return FeatureFlags.atbh(235076);
                    }
                case DashCap.Triangle:
                    {
                        return FeatureFlags.atbh(235090);
                    }
            }
            return FeatureFlags.atbh(235060);
        }

        internal static string FormatDashArray(float[] pattern)
        {
            StringBuilder builder = new StringBuilder();
            // The separator goes between entries and never after the last one, so {3, 1} yields
            // the first value, one separator, then the second; an empty array yields an empty
            // string.
            for (int i = 0; i < pattern.Length; i++)
            {
                builder.Append(InvariantFormat.FormatSingleExtended(pattern[i]));
                if (i < (pattern.Length - 1))
                {
                    builder.Append(FeatureFlags.atbh(235110));
                }
            }
            return builder.ToString();
        }

        internal static string FormatWrapMode(WrapMode mode)
        {
            // All five WrapMode members map to their own string; the trailing return is for
            // undefined values.
            switch (mode)
            {
                case WrapMode.Tile:
                    {
                        return FeatureFlags.atbh(235128);
                    }
                case WrapMode.TileFlipX:
                    {
                        return FeatureFlags.atbh(235140);
                    }
                case WrapMode.TileFlipY:
                    {
                        return FeatureFlags.atbh(235154);
                    }
                case WrapMode.TileFlipXY:
                    {
                        return FeatureFlags.atbh(235168);
                    }
                case WrapMode.Clamp:
                    {
                        return FeatureFlags.atbh(235184);
                    }
            }
            return FeatureFlags.atbh(235116);
        }
    }
}
