/*
 * Holds a fill setting made of two color choices, an opacity level and the workbook used to
 * resolve them. The public Color, Transparency and ColorSnapshot members and the internal
 * accessors all read and write the same two ColorChoice instances and the one level. After a
 * change to either color, the owning object is told to refresh, but only when it is an
 * AxisLabelStyle. CopyFrom converts palette colors to RGB when the two settings resolve against
 * different workbooks.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Styling
{
    [ComVisible(true)]
    public class ColorSetting
    {
        /// <summary>
        /// Both choices are created with the effects bit set and kind None, so they read as
        /// Color.Empty until a color is stored.
        /// </summary>
        internal Fills.ColorChoice firstColor;
        internal Fills.ColorChoice secondColor;

        private object m_pSymbol;

        internal Metadata7.Workbook2 colorSpace;

        /// <summary>
        /// Opacity in thousandths of a percent; 100000 is fully opaque.
        /// </summary>
        private int m_iLevel;

        internal ColorSetting(object pSymbol, Metadata7.Workbook2 pWorkBook)
        {
            firstColor = new Fills.ColorChoice(true);
            secondColor = new Fills.ColorChoice(true);
            m_iLevel = 100000;

            m_pSymbol = pSymbol;
            colorSpace = pWorkBook;
        }

        public System.Drawing.Color Color
        {
            get { return firstColor.ToColor(colorSpace); }
            // Storing as RGB replaces any palette or theme kind. An owning AxisLabelStyle is told
            // through Invalidate after each change.
            set
            {
                firstColor.SetColor(ahc.ValueKind.Rgb, value.ToArgb());
                if (m_pSymbol is chw.AxisLabelStyle)
                {
                    chw.AxisLabelStyle pChart = (chw.AxisLabelStyle)m_pSymbol;
                    pChart.Invalidate();
                }
            }
        }

        /// <summary>
        /// The setter stores the object from the snapshot's kkh field itself, so this setting and
        /// the snapshot share one ColorChoice instance rather than copies.
        /// </summary>
        public cgx.BoundsData ColorSnapshot
        {
            get { return new cgx.BoundsData(colorSpace, firstColor); }
            set
            {
                firstColor = value.kkh;
                if (m_pSymbol is chw.AxisLabelStyle)
                {
                    chw.AxisLabelStyle pChart = (chw.AxisLabelStyle)m_pSymbol;
                    pChart.Invalidate();
                }
            }
        }

        /// <summary>
        /// Works like Color, but for the second choice.
        /// </summary>
        internal System.Drawing.Color SecondaryColor
        {
            get { return secondColor.ToColor(colorSpace); }
            set
            {
                secondColor.SetColor(ahc.ValueKind.Rgb, value.ToArgb());
                if (m_pSymbol is chw.AxisLabelStyle)
                {
                    chw.AxisLabelStyle pChart = (chw.AxisLabelStyle)m_pSymbol;
                    pChart.Invalidate();
                }
            }
        }

        /// <summary>
        /// Not range-checked; any int is stored as given.
        /// </summary>
        internal int OpacityScaled
        {
            get { return m_iLevel; }
            set { m_iLevel = value; }
        }

        internal int Opacity
        {
            // Integer division truncates, so a level of 75500 reads as 75.
            get { return m_iLevel / 1000; }
            set { m_iLevel = value * 1000; }
        }

        public double Transparency
        {
            // Goes through the truncated Opacity, so a level of 75500 gives (100 - 75) / 100 =
            // 0.25.
            get { return Math.Round((100 - Opacity) / 100d, 2); }
            set
            {
                // Values outside 0..1 throw. Inside the range the value is rounded to the
                // nearest hundredth: 0.25 gives opacity 75, 0.333 gives 67 and 0.29 gives 71.
                if (value < 0d || value > 1d)
                    throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArgument, Config2.FeatureFlags.atbh(17492));
                // Halves round away from zero, so 0.125 becomes 13 and opacity 87.
                int nOpacity = 100 - (int)Math.Round(value * 100d, MidpointRounding.AwayFromZero);
                Opacity = nOpacity;
            }
        }

        // The fill and record code reach the solid fill by these names as well; each one only
        // forwards.
        internal Fills.ColorChoice PrimaryColorChoice { get { return this.firstColor; } }

        internal Fills.ColorChoice SecondaryColorChoice { get { return this.secondColor; } }

        internal System.Drawing.Color GetSecondaryColor() { return this.SecondaryColor; }

        /// <summary>
        /// Returns the scaled level, not the 0 to 100 Opacity.
        /// </summary>
        internal int GetAlpha() { return this.OpacityScaled; }

        internal System.Drawing.Color GetColor() { return this.Color; }

        internal void SetColor(System.Drawing.Color value) { this.Color = value; }

        internal double GetTransparency() { return this.Transparency; }

        internal void SetTransparency(double value) { this.Transparency = value; }

        // Alpha in thousandths of a percent, as OpacityScaled keeps it.
        internal void SetAlpha(int value) { this.OpacityScaled = value; }

        /// <summary>
        /// The level is copied first. An Indexed color from a different workbook object is resolved
        /// through the source's own workbook and stored here as Rgb, because its index would
        /// otherwise be read against this setting's palette. That Rgb path keeps this choice's
        /// existing adjustment list and effects bit, and the source's adjustments reach it only
        /// through the resolved color. No owner is invalidated.
        /// </summary>
        internal void CopyFrom(ColorSetting pSource)
        {
            m_iLevel = pSource.m_iLevel;

            if (pSource.firstColor.ColorKind() == ahc.ValueKind.Indexed && (object)pSource.colorSpace != (object)colorSpace)
                firstColor.SetColor(ahc.ValueKind.Rgb, pSource.firstColor.ToRgb(pSource.colorSpace));
            else
                firstColor.CopyFrom(pSource.firstColor);

            if (pSource.secondColor.ColorKind() == ahc.ValueKind.Indexed && (object)pSource.colorSpace != (object)colorSpace)
            {
                secondColor.SetColor(ahc.ValueKind.Rgb, pSource.secondColor.ToRgb(pSource.colorSpace));
                return;
            }
            // Same workbook, or not Indexed: a full copy of the kind, the value and the
            // adjustments.
            secondColor.CopyFrom(pSource.secondColor);
        }
    }
}
