/*
 * Static lookup tables that turn stored numeric codes and '#'-prefixed names into the program's
 * enums and back. Most conversions come in pairs: a reader that maps each known code to one
 * member, with a fixed fallback for anything else, and a writer that maps members back to codes,
 * with its own fallback. Because the fallbacks differ, round trips hold only for the listed
 * values. All string matches are exact and case-sensitive.
 */
using System;
using DateSerialization;
using che;
using con;
using bcm;
using rv;
using mt;
using bdj;
using jm;
using cgf;

namespace Conversion
{
    internal class EnumConverter
    {
        /// <summary>
        /// Only 1, 2, 4 and 8 have their own members; any other count, for example 16 or 0, falls
        /// to OneBit. Placing the default label before case 4 does not change which case is taken.
        /// </summary>
        internal static BitDepth ToBitDepth(int bits)
        {
            switch (bits)
            {
                case 8: return BitDepth.EightBit;
                case 1: return BitDepth.OneBit;
                case 2: return BitDepth.TwoBit;
                default: return BitDepth.OneBit;
                case 4: return BitDepth.FourBit;
            }
        }

        /// <summary>
        /// Plain casts in both directions with no range check, so any int passes through unchanged
        /// and FromPaletteIndex(ToPaletteIndex(n)) is n.
        /// </summary>
        internal static ColorRef ToPaletteIndex(int index)
        {
            return (ColorRef)index;
        }

        internal static int FromPaletteIndex(ColorRef color)
        {
            return (int)color;
        }

        /// <summary>
        /// Null text throws on the Length read; empty text and text not starting with '#' are
        /// rejected before the switch. Matching is ordinal and case-sensitive, so "#clear" returns
        /// None with isValid false. isValid stays true only for the eight listed names.
        /// </summary>
        internal static ErrorValue ParseErrorCode(string text, out bool isValid)
        {
            isValid = true;
            if (text.Length == 0)
            {
                isValid = false;
                return ErrorValue.None;
            }
            if (text[0] != '#')
            {
                isValid = false;
                return ErrorValue.None;
            }
            switch (text)
            {
                case "#Clear":
                    return ErrorValue.Clear;
                case "#Black":
                    return ErrorValue.Black;
                case "#White":
                    return ErrorValue.White;
                case "#Gray":
                    return ErrorValue.Gray;
                case "#Blue":
                    return ErrorValue.Blue;
                case "#Purple":
                    return ErrorValue.Purple;
                case "#Orange":
                    return ErrorValue.Orange;
                case "#Yellow":
                    return ErrorValue.Yellow;
            }
            isValid = false;
            return ErrorValue.None;
        }

        /// <summary>
        /// Inverse of ParseErrorCode for the eight named values; None or any other member gives
        /// null, so callers must handle a missing text.
        /// </summary>
        internal static string ErrorCodeText(ErrorValue error)
        {
            switch (error)
            {
                case ErrorValue.Clear:
                    return "#Clear";
                case ErrorValue.Black:
                    return "#Black";
                case ErrorValue.White:
                    return "#White";
                case ErrorValue.Gray:
                    return "#Gray";
                case ErrorValue.Blue:
                    return "#Blue";
                case ErrorValue.Purple:
                    return "#Purple";
                case ErrorValue.Yellow:
                    return "#Yellow";
                case ErrorValue.Orange:
                    return "#Orange";
                default: return null;
            }
        }

        /// <summary>
        /// Seven byte codes are known, and none of them yields Yellow; every other byte yields
        /// None.
        /// </summary>
        internal static ErrorValue ToErrorCode(byte code)
        {
            switch (code)
            {
                case 15: return ErrorValue.Orange;
                case 7: return ErrorValue.Clear;
                case 0: return ErrorValue.Gray;
                case 29: return ErrorValue.White;
                case 23: return ErrorValue.Purple;
                case 42: return ErrorValue.Black;
                case 36: return ErrorValue.Blue;
                default: return ErrorValue.None;
            }
        }

        /// <summary>
        /// Gives the same answer as ErrorCodeText(ToErrorCode(code)) for every byte: the seven
        /// known codes map to the same names, and any other byte gives null either way.
        /// </summary>
        internal static string ByteErrorText(byte code)
        {
            switch (code)
            {
                case 15:
                    return "#Orange";
                case 7:
                    return "#Clear";
                case 0:
                    return "#Gray";
                case 29:
                    return "#White";
                case 23:
                    return "#Purple";
                case 42:
                    return "#Black";
                case 36:
                    return "#Blue";
                default: return null;
            }
        }

        /// <summary>
        /// Accepts exactly the names that ParseErrorCode reports as valid, with the same empty and
        /// '#' checks up front.
        /// </summary>
        internal static bool IsErrorText(string text)
        {
            if (text.Length == 0) return false;
            if (text[0] != '#') return false;
            switch (text)
            {
                case "#Clear":
                case "#Black":
                case "#White":
                case "#Gray":
                case "#Blue":
                case "#Purple":
                case "#Orange":
                case "#Yellow":
                    return true;
            }
            return false;
        }

        internal static bool IsValidName(string name)
        {
            return DateConverter.IsErrorLiteral(name);
        }

        /// <summary>
        /// Accepts the same eight names; for "#Yellow" it also sets special to true. special is
        /// never reset to false, so the caller's initial value survives for every other input and
        /// across repeated calls.
        /// </summary>
        internal static bool TryParseErrorText(string text, ref bool special)
        {
            if (text.Length == 0) return false;
            if (text[0] != '#') return false;
            switch (text)
            {
                case "#Clear":
                case "#Black":
                case "#White":
                case "#Gray":
                case "#Blue":
                case "#Purple":
                case "#Orange":
                    return true;
                case "#Yellow":
                    special = true;
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The vertical table covers 0–4 and the horizontal one 0–7; any value outside its table
        /// falls through to General, even when vertical is true. The same value means different
        /// things on each axis: ToAlignment(2, true) is Bottom, but ToAlignment(2, false) is
        /// Center.
        /// </summary>
        internal static LineStyle ToAlignment(int value, bool vertical)
        {
            if (vertical) switch (value)
                {
                    case 0: return LineStyle.Top;
                    case 1: return LineStyle.Center;
                    case 2: return LineStyle.Bottom;
                    case 3: return LineStyle.Justify;
                    case 4: return LineStyle.Distributed;
                }
            else switch (value)
                {
                    case 0: return LineStyle.General;
                    case 1: return LineStyle.Left;
                    case 2: return LineStyle.Center;
                    case 3: return LineStyle.Right;
                    case 4: return LineStyle.Fill;
                    case 5: return LineStyle.Justify;
                    case 6: return LineStyle.CenterAcross;
                    case 7: return LineStyle.Distributed;
                }
            return LineStyle.General;
        }

        /// <summary>
        /// Inverse of ToAlignment on each axis, for example FromAlignment(Bottom, true) is 2 and
        /// FromAlignment(Center, false) is 2. On the vertical axis a member outside the table, such
        /// as Top or Left, yields 0, which reads back as Top.
        /// </summary>
        internal static int FromAlignment(LineStyle alignment, bool vertical)
        {
            int result = 0;
            if (vertical)
            {
                switch (alignment)
                {
                    case LineStyle.Bottom:
                        result = 2;
                        break;
                    case LineStyle.Center:
                        result = 1;
                        break;
                    case LineStyle.Distributed:
                        result = 4;
                        break;
                    case LineStyle.Justify:
                        result = 3;
                        break;
                    default:
                        result = 0;
                        break;
                }
                return result;
            }
            // Horizontal members outside this switch, such as Top or Bottom, keep the initial 0,
            // which reads back as General.
            switch (alignment)
            {
                case LineStyle.Center:
                    result = 2;
                    break;
                case LineStyle.CenterAcross:
                    result = 6;
                    break;
                case LineStyle.Distributed:
                    result = 7;
                    break;
                case LineStyle.Fill:
                    result = 4;
                    break;
                case LineStyle.General:
                    result = 0;
                    break;
                case LineStyle.Justify:
                    result = 5;
                    break;
                case LineStyle.Left:
                    result = 1;
                    break;
                case LineStyle.Right:
                    result = 3;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Values 1 through 8 map one to one; 0 and anything above 8 give None. No reverse mapping
        /// is kept here.
        /// </summary>
        internal static DataType ToPatternStyle(byte value)
        {
            switch (value)
            {
                case 1: return DataType.Boolean;
                case 2: return DataType.Text;
                case 3: return DataType.Currency;
                case 4: return DataType.Time;
                case 5: return DataType.Date;
                case 6: return DataType.Integer;
                case 7: return DataType.Double;
                case 8: return DataType.Percent;
                default: return DataType.None;
            }
        }

        /// <summary>
        /// Codes 0–16 map in order to the seventeen kinds; any other value falls back to
        /// ThreeArrows, whose code is 0, so ToFillPattern(99) written back with FromFillPattern
        /// becomes 0.
        /// </summary>
        internal static BdjKind ToFillPattern(int value)
        {
            switch (value)
            {
                case 0: return BdjKind.ThreeArrows;
                case 1: return BdjKind.ThreeArrowsGray;
                case 2: return BdjKind.ThreeFlags;
                case 3: return BdjKind.ThreeTrafficLights1;
                case 4: return BdjKind.ThreeTrafficLights2;
                case 5: return BdjKind.ThreeSigns;
                case 6: return BdjKind.ThreeSymbols;
                case 7: return BdjKind.ThreeSymbols2;
                case 8: return BdjKind.FourArrows;
                case 9: return BdjKind.FourArrowsGray;
                case 10: return BdjKind.FourRedToBlack;
                case 11: return BdjKind.FourRating;
                case 12: return BdjKind.FourTrafficLights;
                case 13: return BdjKind.FiveArrows;
                case 14: return BdjKind.FiveArrowsGray;
                case 15: return BdjKind.FiveRating;
                case 16: return BdjKind.FiveQuarters;
                default: return BdjKind.ThreeArrows;
            }
        }

        /// <summary>
        /// Exact inverse of ToFillPattern for the seventeen listed kinds; an unlisted kind writes
        /// 0.
        /// </summary>
        internal static int FromFillPattern(BdjKind kind)
        {
            switch (kind)
            {
                case BdjKind.ThreeArrows: return 0;
                case BdjKind.ThreeArrowsGray: return 1;
                case BdjKind.ThreeFlags: return 2;
                case BdjKind.ThreeTrafficLights1: return 3;
                case BdjKind.ThreeTrafficLights2: return 4;
                case BdjKind.ThreeSigns: return 5;
                case BdjKind.ThreeSymbols: return 6;
                case BdjKind.ThreeSymbols2: return 7;
                case BdjKind.FourArrows: return 8;
                case BdjKind.FourArrowsGray: return 9;
                case BdjKind.FourRedToBlack: return 10;
                case BdjKind.FourRating: return 11;
                case BdjKind.FourTrafficLights: return 12;
                case BdjKind.FiveArrows: return 13;
                case BdjKind.FiveArrowsGray: return 14;
                case BdjKind.FiveRating: return 15;
                case BdjKind.FiveQuarters: return 16;
                default: return 0;
            }
        }

        /// <summary>
        /// 0–5 map to the six listed kinds; anything else, including negative values, gives NotSet.
        /// </summary>
        internal static SegmentKind ToVerticalAlign(int value)
        {
            SegmentKind result = SegmentKind.NotSet;
            switch (value)
            {
                case 0:
                    result = SegmentKind.Top;
                    break;
                case 1:
                    result = SegmentKind.Center;
                    break;
                case 2:
                    result = SegmentKind.Bottom;
                    break;
                case 3:
                    result = SegmentKind.Justify;
                    break;
                case 4:
                    result = SegmentKind.Distributed;
                    break;
                case 5:
                    result = SegmentKind.Standard;
                    break;
                default:
                    result = SegmentKind.NotSet;
                    break;
            }
            return result;
        }

        /// <summary>
        /// NotSet and any unlisted kind write 5, the same code as Standard, so NotSet read back
        /// through ToVerticalAlign becomes Standard.
        /// </summary>
        internal static int FromVerticalAlign(SegmentKind kind)
        {
            int result = 5;
            switch (kind)
            {
                case SegmentKind.Top:
                    result = 0;
                    break;
                case SegmentKind.Center:
                    result = 1;
                    break;
                case SegmentKind.Bottom:
                    result = 2;
                    break;
                case SegmentKind.Justify:
                    result = 3;
                    break;
                case SegmentKind.Distributed:
                    result = 4;
                    break;
                case SegmentKind.Standard:
                    result = 5;
                    break;
                default:
                    result = 5;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Exact, case-sensitive match on five names; any other text, and also null, since a string
        /// switch takes the default path for null, gives None.
        /// </summary>
        internal static CapStyle ParseScope(string text)
        {
            CapStyle result = CapStyle.None;
            switch (text)
            {
                case "#Bell":
                    result = CapStyle.Bell;
                    break;
                case "#Exclamation":
                    result = CapStyle.Exclamation;
                    break;
                case "#Question":
                    result = CapStyle.Question;
                    break;
                case "#Stop":
                    result = CapStyle.Stop;
                    break;
                case "#Sound":
                    result = CapStyle.Sound;
                    break;
            }
            return result;
        }

        /// <summary>
        /// None and any unlisted style give "#None". ParseScope does not list that name but still
        /// maps it back to None through its fallback, so None and the five named styles all
        /// round-trip.
        /// </summary>
        internal static string ScopeName(CapStyle style)
        {
            string result = "#None";
            switch (style)
            {
                case CapStyle.Bell:
                    result = "#Bell";
                    break;
                case CapStyle.Exclamation:
                    result = "#Exclamation";
                    break;
                case CapStyle.Question:
                    result = "#Question";
                    break;
                case CapStyle.Stop:
                    result = "#Stop";
                    break;
                case CapStyle.Sound:
                    result = "#Sound";
                    break;
            }
            return result;
        }
    }
}
