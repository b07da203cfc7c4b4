/*
 * Turns text border descriptions into settings on a CellStyle's border slots. ParseDataType and
 * GetBorderEdge look up style and edge names in two static dictionaries, which are filled on the
 * first call and reused after that; null and unknown names come back as Miss. ApplyBorder reads
 * one combined style-and-color string and applies it to all four outer edges or to one named edge.
 * ApplyBorderFlags reads space-separated tokens whose position picks left, top, right or bottom.
 * Both public appliers act only when their FeatureFlags.atbg check allows, and write through
 * objCellFormat.Borders().GetSlot.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ajs;
using atl;
using Config2;
using Formatting3;
using Runtime3;
using Styling2;

namespace Formatting12
{
    internal class FormatParser
    {
        /// <summary>
        /// Style-name lookup table. It stays null until ParseDataType first runs with a non-null
        /// name, then holds the 16 entries added there and is never reset here.
        /// </summary>
        private static Dictionary<string, BorderLineStyle> lineStyles;

        /// <summary>
        /// Edge-name lookup table for GetBorderEdge, built the same lazy way with six entries.
        /// </summary>
        private static Dictionary<string, BorderEdge> edgeNames;

        public FormatParser()
        {
            Bootstrap.SLV0fFIsptsZtjvFft17();
        }

        #region 边框

        /// <summary>
        /// 获得边框样式
        /// </summary>
        /// <param name="strBorderEdgeType"></param>
        /// <returns></returns>
        public static BorderLineStyle ParseDataType(string strBorderEdgeType)
        {
            // Null is answered before the table is touched, so a null name neither builds the
            // table nor reaches TryGetValue, which throws on a null key.
            if (strBorderEdgeType == null)
            {
                return BorderLineStyle.Miss;
            }
            if (lineStyles == null)
            {
                // Sixteen names are registered, but several share a style: two map to Null and
                // three to Dot.
                Dictionary<string, BorderLineStyle> styles = new Dictionary<string, BorderLineStyle>(16);
                styles.Add(FeatureFlags.atbh(221848), BorderLineStyle.Null);
                styles.Add(FeatureFlags.atbh(221872), BorderLineStyle.Null);
                styles.Add(FeatureFlags.atbh(221898), BorderLineStyle.Thin);
                styles.Add(FeatureFlags.atbh(221924), BorderLineStyle.Medium);
                styles.Add(FeatureFlags.atbh(221950), BorderLineStyle.Bold);
                styles.Add(FeatureFlags.atbh(221976), BorderLineStyle.VeryBold);
                styles.Add(FeatureFlags.atbh(222002), BorderLineStyle.Dot);
                styles.Add(FeatureFlags.atbh(222030), BorderLineStyle.Dot);
                styles.Add(FeatureFlags.atbh(222054), BorderLineStyle.Dot);
                styles.Add(FeatureFlags.atbh(222082), BorderLineStyle.DoubleThin);
                styles.Add(FeatureFlags.atbh(222112), BorderLineStyle.DoubleBold);
                styles.Add(FeatureFlags.atbh(222140), BorderLineStyle.Wave);
                styles.Add(FeatureFlags.atbh(222170), BorderLineStyle.DoubleWave);
                styles.Add(FeatureFlags.atbh(222202), BorderLineStyle.Solid);
                styles.Add(FeatureFlags.atbh(222240), BorderLineStyle.Import);
                styles.Add(FeatureFlags.atbh(222280), BorderLineStyle.Custom);
                lineStyles = styles;
            }
            BorderLineStyle eBorderEdgeType;
            // The dictionary uses the default string comparer, so matching is exact and
            // case-sensitive; any other text yields Miss.
            if (lineStyles.TryGetValue(strBorderEdgeType, out eBorderEdgeType))
            {
                return eBorderEdgeType;
            }
            return BorderLineStyle.Miss;
        }

        /// <summary>
        /// 获取边框集合
        /// </summary>
        /// <param name="strBorderName"></param>
        /// <returns></returns>
        private static BorderEdge GetBorderEdge(string strBorderName)
        {
            // Same pattern as ParseDataType: null goes straight to Miss, the table is built on
            // first use, and unknown names also give Miss.
            if (strBorderName == null)
            {
                return BorderEdge.Miss;
            }
            if (edgeNames == null)
            {
                Dictionary<string, BorderEdge> edges = new Dictionary<string, BorderEdge>(6);
                edges.Add(FeatureFlags.atbh(222328), BorderEdge.Bottom);
                edges.Add(FeatureFlags.atbh(222352), BorderEdge.Top);
                edges.Add(FeatureFlags.atbh(222380), BorderEdge.Right);
                edges.Add(FeatureFlags.atbh(222410), BorderEdge.Left);
                edges.Add(FeatureFlags.atbh(222436), BorderEdge.Oblique);
                edges.Add(FeatureFlags.atbh(222470), BorderEdge.OppositeOblique);
                edgeNames = edges;
            }
            BorderEdge eBorder;
            if (edgeNames.TryGetValue(strBorderName, out eBorder))
            {
                return eBorder;
            }
            return BorderEdge.Miss;
        }

        /// <summary>
        /// 创建边框
        /// </summary>
        /// <param name="strFormat"></param>
        /// <param name="strBorderEdge"></param>
        /// <param name="objCellFormat"></param>
        public static void ApplyBorder(string strFormat, string strBorderEdge, CellStyle objCellFormat)
        {
            // All work happens only when this check returns true; otherwise the cell style is left
            // untouched.
            if (FeatureFlags.atbg(7376))
            {
                string strColor;
                int position = strBorderEdge.IndexOf(FeatureFlags.atbh(222508));		// 得到边框色位置
                // Without the first marker nothing is applied; the color part is everything after
                // that marker.
                if (position != -1)
                {
                    strColor = strBorderEdge.Substring(position + 1, strBorderEdge.Length - position - 1);
                    int colorIndex = strColor.IndexOf(FeatureFlags.atbh(222514));			// 得到颜色位置
                    // A missing second marker also ends the call with no change.
                    if (colorIndex == -1)
                    {
                        return;
                    }
                    // The style name is the text before the second marker, measured in the whole
                    // string and including the first marker. If the first marker sits at 5 and the
                    // second is found at 3 in the tail, the second lies at 5 + 1 + 3 = 9.
                    // Characters 0 to 8 then form the style name, and the color text starts at 10.
                    BorderLineStyle eBorderEdgeType = ParseDataType(strBorderEdge.Substring(0, position + colorIndex + 1));
                    string strFormatValue2 = strBorderEdge.Substring(position + colorIndex + 2);
                    if (strFormat.Equals(FeatureFlags.atbh(222520))) // 外边框边框色
                    {
                        // Each of the four outer slots gets the same color and line style; the
                        // color text is parsed again for every edge.
                        objCellFormat.Borders().GetSlot(BorderEdge.Left).SetColor(CssValues.ParseColor(strFormatValue2));
                        objCellFormat.Borders().GetSlot(BorderEdge.Left).SetLineStyle(eBorderEdgeType);
                        objCellFormat.Borders().GetSlot(BorderEdge.Top).SetColor(CssValues.ParseColor(strFormatValue2));
                        objCellFormat.Borders().GetSlot(BorderEdge.Top).SetLineStyle(eBorderEdgeType);
                        objCellFormat.Borders().GetSlot(BorderEdge.Right).SetColor(CssValues.ParseColor(strFormatValue2));
                        objCellFormat.Borders().GetSlot(BorderEdge.Right).SetLineStyle(eBorderEdgeType);
                        objCellFormat.Borders().GetSlot(BorderEdge.Bottom).SetColor(CssValues.ParseColor(strFormatValue2));
                        objCellFormat.Borders().GetSlot(BorderEdge.Bottom).SetLineStyle(eBorderEdgeType);
                        return;
                    }
                    BorderEdge eBorder;
                    // Any other strFormat is taken as a single edge name; a name not in the edge
                    // table resolves to Miss, which is passed to GetSlot as it is.
                    eBorder = GetBorderEdge(strFormat);
                    objCellFormat.Borders().GetSlot(eBorder).SetColor(CssValues.ParseColor(strFormatValue2));
                    objCellFormat.Borders().GetSlot(eBorder).SetLineStyle(eBorderEdgeType);
                }
            }
        }

        #endregion

        /// <summary>
        /// Maps a token position from ApplyBorderFlags to an edge in the order left, top, right,
        /// bottom; positions from 4 on and negative ones give Miss.
        /// </summary>
        private static BorderEdge GetBorderEdgeAt(int eHorizontal)
        {
            switch (eHorizontal)
            {
                case 0:
                    return BorderEdge.Left;

                case 1:
                    return BorderEdge.Top;

                case 2:
                    return BorderEdge.Right;

                case 3:
                    return BorderEdge.Bottom;

                default:
                    return BorderEdge.Miss;
            }
        }

        /// <summary>
        /// 创建边框色
        /// </summary>
        /// <param name="strBorderEdge"></param>
        /// <param name="strFormat"></param>
        /// <param name="strBorderColor"></param>
        /// <param name="objCellFormat"></param>
        public static void ApplyBorderFlags(string strBorderEdge, string strFormat, string strBorderColor, CellStyle objCellFormat)
        {
            // Runs only when this check returns true. Every edge whose token is not the skip token
            // gets strBorderColor. Of those, one recognized token sets VeryBold and another sets
            // Thin; any other token changes only the color and leaves the line style as it was.
            if (FeatureFlags.atbg(7380))
            {
                // Splitting on single spaces keeps empty tokens, so two adjacent spaces shift
                // every later token one edge along: "a  b" gives three tokens and puts b on the
                // right edge.
                string[] arrBorderEdge = strBorderEdge.Split(' ');  // 得到边框样式数组
                for (int i = 0; i < arrBorderEdge.Length; i++)
                {
                    BorderEdge eBorder;
                    eBorder = GetBorderEdgeAt(i);								// 得到Border
                    if (arrBorderEdge[i] != FeatureFlags.atbh(222548))
                    {
                        objCellFormat.Borders().GetSlot(eBorder).SetColor(CssValues.ParseColor(strBorderColor));	// 设置边框色
                        if (arrBorderEdge[i] == FeatureFlags.atbh(222554))
                        {
                            objCellFormat.Borders().GetSlot(eBorder).SetLineStyle(BorderLineStyle.VeryBold);
                        }
                        else if (arrBorderEdge[i] == FeatureFlags.atbh(222564))
                        {
                            objCellFormat.Borders().GetSlot(eBorder).SetLineStyle(BorderLineStyle.Thin);
                        }
                    }
                }
            }
        }
    }
}
