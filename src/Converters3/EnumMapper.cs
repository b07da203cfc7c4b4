/*
 * Converts values between pairs of enumerations through static switch tables, one method per
 * source type, with every case label and most results written as numeric casts. The methods share
 * no state and call none of each other, so any of them can be called alone and in any order. None
 * of them throws: a value a method does not list becomes a fixed fallback, which often equals the
 * result of a listed input. ToPlacementCode and FromPlacementCode are exact inverses over 1 to 10.
 * ToGradientShape and FromGradientShape only share a return type.
 */
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Converters3
{
	/// <summary>
	/// Has no fields; every member is static, so an instance carries nothing.
	/// </summary>
	internal class EnumMapper
	{
		/// <summary>
		/// Maps five inputs to negative results, 1→-2, 2→-3, 5→-6, 8→-9 and 9→-12; every other
		/// input, 0 included, gives 0. The first four fit -(value+1), but 9 gives -12, not -10, so
		/// a formula cannot replace the table. These are the same non-zero inputs for which
		/// ReportLabel.GetDisplayText has default texts.
		/// </summary>
		internal static ot.NativeResult ToNativeResult(p.RecordKind value)
		{
			p.RecordKind kind = value;
			ot.NativeResult result;
			switch (kind)
			{
			case (p.RecordKind)1:
				result = (ot.NativeResult)(-2);
				break;
			case (p.RecordKind)2:
				result = (ot.NativeResult)(-3);
				break;
			case (p.RecordKind)5:
				result = (ot.NativeResult)(-6);
				break;
			case (p.RecordKind)8:
				result = (ot.NativeResult)(-9);
				break;
			case (p.RecordKind)9:
				result = (ot.NativeResult)(-12);
				break;
			default:
				// Input 0 and any unlisted input both give 0, so a caller cannot tell them apart
				// from the result.
				result = (ot.NativeResult)0;
				break;
			}
			return result;
		}

		/// <summary>
		/// Maps codes 2 to 49 to System.Drawing.Drawing2D.HatchStyle members. Code 45 has no case,
		/// so it shares the Cross fallback with 0, 1, negative values and anything above 49.
		/// </summary>
		internal static HatchStyle ToHatchStyle(tc.ChartTypeCode value)
		{
			tc.ChartTypeCode code = value;
			HatchStyle result;
			switch (code)
			{
			case (tc.ChartTypeCode)2:
				result = HatchStyle.Percent05;
				break;
			case (tc.ChartTypeCode)3:
				result = HatchStyle.Percent10;
				break;
			case (tc.ChartTypeCode)4:
				result = HatchStyle.Percent20;
				break;
			case (tc.ChartTypeCode)5:
				result = HatchStyle.Percent30;
				break;
			case (tc.ChartTypeCode)6:
				result = HatchStyle.Percent40;
				break;
			case (tc.ChartTypeCode)7:
				result = HatchStyle.Percent50;
				break;
			case (tc.ChartTypeCode)8:
				result = HatchStyle.Percent60;
				break;
			case (tc.ChartTypeCode)9:
				result = HatchStyle.Percent70;
				break;
			case (tc.ChartTypeCode)10:
				result = HatchStyle.Percent75;
				break;
			case (tc.ChartTypeCode)11:
				result = HatchStyle.Percent80;
				break;
			case (tc.ChartTypeCode)12:
				result = HatchStyle.Percent90;
				break;
			// Percent25 comes after Percent90 instead of between Percent20 and Percent30, so the
			// percent patterns are not in code order: 4→Percent20, 13→Percent25, 5→Percent30.
			case (tc.ChartTypeCode)13:
				result = HatchStyle.Percent25;
				break;
			case (tc.ChartTypeCode)14:
				result = HatchStyle.LightDownwardDiagonal;
				break;
			case (tc.ChartTypeCode)15:
				result = HatchStyle.LightUpwardDiagonal;
				break;
			case (tc.ChartTypeCode)16:
				result = HatchStyle.DarkDownwardDiagonal;
				break;
			case (tc.ChartTypeCode)17:
				result = HatchStyle.DarkUpwardDiagonal;
				break;
			case (tc.ChartTypeCode)18:
				result = HatchStyle.WideDownwardDiagonal;
				break;
			case (tc.ChartTypeCode)19:
				result = HatchStyle.WideUpwardDiagonal;
				break;
			case (tc.ChartTypeCode)20:
				result = HatchStyle.LightVertical;
				break;
			case (tc.ChartTypeCode)21:
				result = HatchStyle.LightHorizontal;
				break;
			case (tc.ChartTypeCode)22:
				result = HatchStyle.NarrowVertical;
				break;
			case (tc.ChartTypeCode)23:
				result = HatchStyle.NarrowHorizontal;
				break;
			case (tc.ChartTypeCode)24:
				result = HatchStyle.DarkVertical;
				break;
			case (tc.ChartTypeCode)25:
				result = HatchStyle.DarkHorizontal;
				break;
			case (tc.ChartTypeCode)26:
				result = HatchStyle.DashedDownwardDiagonal;
				break;
			case (tc.ChartTypeCode)27:
				result = HatchStyle.DashedUpwardDiagonal;
				break;
			case (tc.ChartTypeCode)28:
				result = HatchStyle.DashedVertical;
				break;
			case (tc.ChartTypeCode)29:
				result = HatchStyle.DashedHorizontal;
				break;
			case (tc.ChartTypeCode)30:
				result = HatchStyle.SmallConfetti;
				break;
			case (tc.ChartTypeCode)31:
				result = HatchStyle.LargeConfetti;
				break;
			case (tc.ChartTypeCode)32:
				result = HatchStyle.ZigZag;
				break;
			case (tc.ChartTypeCode)33:
				result = HatchStyle.Wave;
				break;
			case (tc.ChartTypeCode)34:
				result = HatchStyle.DiagonalBrick;
				break;
			case (tc.ChartTypeCode)35:
				result = HatchStyle.HorizontalBrick;
				break;
			case (tc.ChartTypeCode)36:
				result = HatchStyle.Weave;
				break;
			case (tc.ChartTypeCode)37:
				result = HatchStyle.Plaid;
				break;
			case (tc.ChartTypeCode)38:
				result = HatchStyle.Divot;
				break;
			case (tc.ChartTypeCode)39:
				result = HatchStyle.DottedGrid;
				break;
			case (tc.ChartTypeCode)40:
				result = HatchStyle.DottedDiamond;
				break;
			case (tc.ChartTypeCode)41:
				result = HatchStyle.Shingle;
				break;
			case (tc.ChartTypeCode)42:
				result = HatchStyle.Trellis;
				break;
			case (tc.ChartTypeCode)43:
				result = HatchStyle.Sphere;
				break;
			case (tc.ChartTypeCode)44:
				result = HatchStyle.SmallGrid;
				break;
			// Code 45 is skipped: 44 gives SmallGrid and 46 gives SmallCheckerBoard, so 45 ends in
			// the default branch.
			case (tc.ChartTypeCode)46:
				result = HatchStyle.SmallCheckerBoard;
				break;
			case (tc.ChartTypeCode)47:
				result = HatchStyle.LargeCheckerBoard;
				break;
			case (tc.ChartTypeCode)48:
				result = HatchStyle.OutlinedDiamond;
				break;
			case (tc.ChartTypeCode)49:
				result = HatchStyle.SolidDiamond;
				break;
			default:
				// Cross is the fallback for 0, 1, 45 and every code outside 2 to 49.
				result = HatchStyle.Cross;
				break;
			}
			return result;
		}

		/// <summary>
		/// Permutes inputs 1 to 10 onto outputs 1 to 10, for example 1→7, 3→2 and 10→5.
		/// FromPlacementCode holds the inverse table, so converting there and back returns the
		/// starting value. Any other input, 0 included, gives 0.
		/// </summary>
		internal static nc.MarkerStyle ToPlacementCode(fr.BorderStyle2 value)
		{
			switch (value)
			{
			case (fr.BorderStyle2)1:
				return (nc.MarkerStyle)7;
			case (fr.BorderStyle2)2:
				return (nc.MarkerStyle)10;
			case (fr.BorderStyle2)3:
				return (nc.MarkerStyle)2;
			case (fr.BorderStyle2)4:
				return (nc.MarkerStyle)9;
			case (fr.BorderStyle2)5:
				return (nc.MarkerStyle)1;
			case (fr.BorderStyle2)6:
				return (nc.MarkerStyle)8;
			case (fr.BorderStyle2)7:
				return (nc.MarkerStyle)3;
			case (fr.BorderStyle2)8:
				return (nc.MarkerStyle)6;
			case (fr.BorderStyle2)9:
				return (nc.MarkerStyle)4;
			case (fr.BorderStyle2)10:
				return (nc.MarkerStyle)5;
			}
			// FromPlacementCode also maps 0 to 0, so 0 survives a round trip too.
			return (nc.MarkerStyle)0;
		}

		/// <summary>
		/// Inverse of ToPlacementCode, for example 7→1 here and 1→7 there. If either table changes,
		/// the other must change with it, or values no longer survive a round trip.
		/// </summary>
		internal static fr.BorderStyle2 FromPlacementCode(nc.MarkerStyle value)
		{
			switch (value)
			{
			case (nc.MarkerStyle)1:
				return (fr.BorderStyle2)5;
			case (nc.MarkerStyle)2:
				return (fr.BorderStyle2)3;
			case (nc.MarkerStyle)3:
				return (fr.BorderStyle2)7;
			case (nc.MarkerStyle)4:
				return (fr.BorderStyle2)9;
			case (nc.MarkerStyle)5:
				return (fr.BorderStyle2)10;
			case (nc.MarkerStyle)6:
				return (fr.BorderStyle2)8;
			case (nc.MarkerStyle)7:
				return (fr.BorderStyle2)1;
			case (nc.MarkerStyle)8:
				return (fr.BorderStyle2)6;
			case (nc.MarkerStyle)9:
				return (fr.BorderStyle2)4;
			case (nc.MarkerStyle)10:
				return (fr.BorderStyle2)2;
			}
			return (fr.BorderStyle2)0;
		}

		/// <summary>
		/// Keeps values 0 to 5 as they are. Any other value gives 0, the same result as input 0.
		/// </summary>
		internal static bxc.LabelSeparator ToDisplayMode(bas.DisplayKind value)
		{
			switch (value)
			{
			case (bas.DisplayKind)0:
				return (bxc.LabelSeparator)0;
			case (bas.DisplayKind)1:
				return (bxc.LabelSeparator)1;
			case (bas.DisplayKind)2:
				return (bxc.LabelSeparator)2;
			case (bas.DisplayKind)3:
				return (bxc.LabelSeparator)3;
			case (bas.DisplayKind)4:
				return (bxc.LabelSeparator)4;
			case (bas.DisplayKind)5:
				return (bxc.LabelSeparator)5;
			}
			return (bxc.LabelSeparator)0;
		}

		/// <summary>
		/// Reduces the input to two results by its integer value: 0 gives 0, and every non-zero
		/// value, negative ones included, gives 1.
		/// </summary>
		internal static ed.BubbleSizeMode ToBoolFlag(bbp.BoolKind value)
		{
			bbp.BoolKind kind = value;
			ed.BubbleSizeMode result;
			if ((int)kind == 0)
			{
				result = (ed.BubbleSizeMode)0;
			}
			else
			{
				result = (ed.BubbleSizeMode)1;
			}
			return result;
		}

		/// <summary>
		/// Shifts 1→2 and 2→3. Input 0 and every unlisted value give 1, so a result of 1 does not
		/// reveal which input produced it.
		/// </summary>
		internal static Units.DateUnit ToVisualState(hv.AxisUnitSetting value)
		{
			switch (value)
			{
			case (hv.AxisUnitSetting)1:
				return (Units.DateUnit)2;
			case (hv.AxisUnitSetting)2:
				return (Units.DateUnit)3;
			default:
				return (Units.DateUnit)1;
			}
		}

		/// <summary>
		/// Keeps 1 and 2 as they are. Input 0 and every other value give 0.
		/// </summary>
		internal static mg.AxisCrossType ToBorderStyle(boe.AxisValueMode value)
		{
			switch (value)
			{
			case (boe.AxisValueMode)1:
				return (mg.AxisCrossType)1;
			case (boe.AxisValueMode)2:
				return (mg.AxisCrossType)2;
			}
			return (mg.AxisCrossType)0;
		}

		/// <summary>
		/// Keeps 1 and 2 as they are, and sends 0 and everything else to 0.
		/// </summary>
		internal static Categories.AxisCategoryType ToFillMode(ky.AxisDisplayUnit value)
		{
			switch (value)
			{
			case (ky.AxisDisplayUnit)1:
				return (Categories.AxisCategoryType)1;
			case (ky.AxisDisplayUnit)2:
				return (Categories.AxisCategoryType)2;
			}
			return (Categories.AxisCategoryType)0;
		}

		/// <summary>
		/// Keeps values 0 to 72 as they are. Anything outside that range gives 14 instead of 0, so
		/// an out-of-range input cannot be told apart from a real 14.
		/// </summary>
		internal static Stacking.ChartType ToCharacterSet(ckw.ActionCode value)
		{
			switch (value)
			{
			case (ckw.ActionCode)0:
				return (Stacking.ChartType)0;
			case (ckw.ActionCode)1:
				return (Stacking.ChartType)1;
			case (ckw.ActionCode)2:
				return (Stacking.ChartType)2;
			case (ckw.ActionCode)3:
				return (Stacking.ChartType)3;
			case (ckw.ActionCode)4:
				return (Stacking.ChartType)4;
			case (ckw.ActionCode)5:
				return (Stacking.ChartType)5;
			case (ckw.ActionCode)6:
				return (Stacking.ChartType)6;
			case (ckw.ActionCode)7:
				return (Stacking.ChartType)7;
			case (ckw.ActionCode)8:
				return (Stacking.ChartType)8;
			case (ckw.ActionCode)9:
				return (Stacking.ChartType)9;
			case (ckw.ActionCode)10:
				return (Stacking.ChartType)10;
			case (ckw.ActionCode)11:
				return (Stacking.ChartType)11;
			case (ckw.ActionCode)12:
				return (Stacking.ChartType)12;
			case (ckw.ActionCode)13:
				return (Stacking.ChartType)13;
			case (ckw.ActionCode)14:
				return (Stacking.ChartType)14;
			case (ckw.ActionCode)15:
				return (Stacking.ChartType)15;
			case (ckw.ActionCode)16:
				return (Stacking.ChartType)16;
			case (ckw.ActionCode)17:
				return (Stacking.ChartType)17;
			case (ckw.ActionCode)18:
				return (Stacking.ChartType)18;
			case (ckw.ActionCode)19:
				return (Stacking.ChartType)19;
			case (ckw.ActionCode)20:
				return (Stacking.ChartType)20;
			case (ckw.ActionCode)21:
				return (Stacking.ChartType)21;
			case (ckw.ActionCode)22:
				return (Stacking.ChartType)22;
			case (ckw.ActionCode)23:
				return (Stacking.ChartType)23;
			case (ckw.ActionCode)24:
				return (Stacking.ChartType)24;
			case (ckw.ActionCode)25:
				return (Stacking.ChartType)25;
			case (ckw.ActionCode)26:
				return (Stacking.ChartType)26;
			case (ckw.ActionCode)27:
				return (Stacking.ChartType)27;
			case (ckw.ActionCode)28:
				return (Stacking.ChartType)28;
			case (ckw.ActionCode)29:
				return (Stacking.ChartType)29;
			case (ckw.ActionCode)30:
				return (Stacking.ChartType)30;
			case (ckw.ActionCode)31:
				return (Stacking.ChartType)31;
			case (ckw.ActionCode)32:
				return (Stacking.ChartType)32;
			case (ckw.ActionCode)33:
				return (Stacking.ChartType)33;
			case (ckw.ActionCode)34:
				return (Stacking.ChartType)34;
			case (ckw.ActionCode)35:
				return (Stacking.ChartType)35;
			case (ckw.ActionCode)36:
				return (Stacking.ChartType)36;
			case (ckw.ActionCode)37:
				return (Stacking.ChartType)37;
			case (ckw.ActionCode)38:
				return (Stacking.ChartType)38;
			case (ckw.ActionCode)39:
				return (Stacking.ChartType)39;
			case (ckw.ActionCode)40:
				return (Stacking.ChartType)40;
			case (ckw.ActionCode)41:
				return (Stacking.ChartType)41;
			case (ckw.ActionCode)42:
				return (Stacking.ChartType)42;
			case (ckw.ActionCode)43:
				return (Stacking.ChartType)43;
			case (ckw.ActionCode)44:
				return (Stacking.ChartType)44;
			case (ckw.ActionCode)45:
				return (Stacking.ChartType)45;
			case (ckw.ActionCode)46:
				return (Stacking.ChartType)46;
			case (ckw.ActionCode)47:
				return (Stacking.ChartType)47;
			case (ckw.ActionCode)48:
				return (Stacking.ChartType)48;
			case (ckw.ActionCode)49:
				return (Stacking.ChartType)49;
			case (ckw.ActionCode)50:
				return (Stacking.ChartType)50;
			case (ckw.ActionCode)51:
				return (Stacking.ChartType)51;
			case (ckw.ActionCode)52:
				return (Stacking.ChartType)52;
			case (ckw.ActionCode)53:
				return (Stacking.ChartType)53;
			case (ckw.ActionCode)54:
				return (Stacking.ChartType)54;
			case (ckw.ActionCode)55:
				return (Stacking.ChartType)55;
			case (ckw.ActionCode)56:
				return (Stacking.ChartType)56;
			case (ckw.ActionCode)57:
				return (Stacking.ChartType)57;
			case (ckw.ActionCode)58:
				return (Stacking.ChartType)58;
			case (ckw.ActionCode)59:
				return (Stacking.ChartType)59;
			case (ckw.ActionCode)60:
				return (Stacking.ChartType)60;
			case (ckw.ActionCode)61:
				return (Stacking.ChartType)61;
			case (ckw.ActionCode)62:
				return (Stacking.ChartType)62;
			case (ckw.ActionCode)63:
				return (Stacking.ChartType)63;
			case (ckw.ActionCode)64:
				return (Stacking.ChartType)64;
			case (ckw.ActionCode)65:
				return (Stacking.ChartType)65;
			case (ckw.ActionCode)66:
				return (Stacking.ChartType)66;
			case (ckw.ActionCode)67:
				return (Stacking.ChartType)67;
			case (ckw.ActionCode)68:
				return (Stacking.ChartType)68;
			case (ckw.ActionCode)69:
				return (Stacking.ChartType)69;
			case (ckw.ActionCode)70:
				return (Stacking.ChartType)70;
			case (ckw.ActionCode)71:
				return (Stacking.ChartType)71;
			case (ckw.ActionCode)72:
				return (Stacking.ChartType)72;
			// A new input above 72 needs its own case; without one it comes back as 14.
			default:
				return (Stacking.ChartType)14;
			}
		}

		/// <summary>
		/// Keeps 0, 1 and 3 as they are. Input 2 has no case, but it reaches the default, which
		/// also gives 2, as does every other unlisted value.
		/// </summary>
		internal static bcj.DisplayMode ToTextAlign(ccb.Direction value)
		{
			switch (value)
			{
			case (ccb.Direction)0:
				return (bcj.DisplayMode)0;
			case (ccb.Direction)1:
				return (bcj.DisplayMode)1;
			case (ccb.Direction)3:
				return (bcj.DisplayMode)3;
			default:
				return (bcj.DisplayMode)2;
			}
		}

		/// <summary>
		/// Keeps 0, 2, 3 and 4 as they are. Input 1 has no case, but the default also gives 1, so 0
		/// to 4 all map to themselves and any other value gives 1.
		/// </summary>
		internal static ErrorKinds.ErrorBarType ToLineCap(vr.LineCapKind value)
		{
			switch (value)
			{
			case (vr.LineCapKind)0:
				return (ErrorKinds.ErrorBarType)0;
			// The default label sits in the middle of the switch, but C# tests every case label
			// before default wherever it is written, so 2, 3 and 4 still reach their own cases.
			default:
				return (ErrorKinds.ErrorBarType)1;
			case (vr.LineCapKind)2:
				return (ErrorKinds.ErrorBarType)2;
			case (vr.LineCapKind)3:
				return (ErrorKinds.ErrorBarType)3;
			case (vr.LineCapKind)4:
				return (ErrorKinds.ErrorBarType)4;
			}
		}

		/// <summary>
		/// Maps 1→0 and 2→2; input 0 and all other values give 1. ToWrapMode returns the same type
		/// from a different table.
		/// </summary>
		internal static cit.TextFormatting2 ToDockStyle(bzr.FillMode2 value)
		{
			switch (value)
			{
			case (bzr.FillMode2)1:
				return (cit.TextFormatting2)0;
			case (bzr.FillMode2)2:
				return (cit.TextFormatting2)2;
			default:
				return (cit.TextFormatting2)1;
			}
		}

		/// <summary>
		/// Shifts inputs 0 to 7 up by one, for example 3→4, and sends everything else to 0. A
		/// result of 0 therefore comes only from an unlisted input.
		/// </summary>
		internal static cie.LabelPosition ToScrollBarKind(bdb.DataKind value)
		{
			switch (value)
			{
			case (bdb.DataKind)0:
				return (cie.LabelPosition)1;
			case (bdb.DataKind)1:
				return (cie.LabelPosition)2;
			case (bdb.DataKind)2:
				return (cie.LabelPosition)3;
			case (bdb.DataKind)3:
				return (cie.LabelPosition)4;
			case (bdb.DataKind)4:
				return (cie.LabelPosition)5;
			case (bdb.DataKind)5:
				return (cie.LabelPosition)6;
			case (bdb.DataKind)6:
				return (cie.LabelPosition)7;
			case (bdb.DataKind)7:
				return (cie.LabelPosition)8;
			default:
				return (cie.LabelPosition)0;
			}
		}

		/// <summary>
		/// Maps 0→0, 1→1, 2→5, 3→4, 4→2 and 7→3. Inputs 5, 6 and any other value give 2, the same
		/// result as input 4.
		/// </summary>
		internal static bwb.LegendDockStyle ToPrintRange(cft.Category value)
		{
			switch (value)
			{
			case (cft.Category)0:
				return (bwb.LegendDockStyle)0;
			case (cft.Category)1:
				return (bwb.LegendDockStyle)1;
			case (cft.Category)2:
				return (bwb.LegendDockStyle)5;
			case (cft.Category)3:
				return (bwb.LegendDockStyle)4;
			case (cft.Category)4:
				return (bwb.LegendDockStyle)2;
			case (cft.Category)7:
				return (bwb.LegendDockStyle)3;
			}
			// The fallback is 2, which input 4 also produces.
			return (bwb.LegendDockStyle)2;
		}

		/// <summary>
		/// Keeps values 0 to 9 as they are, and sends any other value to 1. ReportLabel stores this
		/// source type for its alignment and anchor.
		/// </summary>
		internal static alf.TextAlignment ToAlignment(rv.LineStyle value)
		{
			switch (value)
			{
			case (rv.LineStyle)0:
				return (alf.TextAlignment)0;
			case (rv.LineStyle)1:
				return (alf.TextAlignment)1;
			case (rv.LineStyle)2:
				return (alf.TextAlignment)2;
			case (rv.LineStyle)3:
				return (alf.TextAlignment)3;
			case (rv.LineStyle)4:
				return (alf.TextAlignment)4;
			case (rv.LineStyle)5:
				return (alf.TextAlignment)5;
			case (rv.LineStyle)6:
				return (alf.TextAlignment)6;
			case (rv.LineStyle)7:
				return (alf.TextAlignment)7;
			case (rv.LineStyle)8:
				return (alf.TextAlignment)8;
			case (rv.LineStyle)9:
				return (alf.TextAlignment)9;
			}
			return (alf.TextAlignment)1;
		}

		/// <summary>
		/// Keeps 0, 1 and 3 as they are. Input 2 and every unlisted value reach the default, which
		/// gives 2.
		/// </summary>
		internal static boz.TickLabelPosition ToSortOrder(amn.AxisReference value)
		{
			switch (value)
			{
			case (amn.AxisReference)0:
				return (boz.TickLabelPosition)0;
			case (amn.AxisReference)1:
				return (boz.TickLabelPosition)1;
			case (amn.AxisReference)3:
				return (boz.TickLabelPosition)3;
			default:
				return (boz.TickLabelPosition)2;
			}
		}

		/// <summary>
		/// Keeps 0 to 3 as they are; every other value gives 0, as input 0 does.
		/// </summary>
		internal static bpl.TickMarkType ToRenderQuality(azd.AxisBound value)
		{
			switch (value)
			{
			case (azd.AxisBound)0:
				return (bpl.TickMarkType)0;
			case (azd.AxisBound)1:
				return (bpl.TickMarkType)1;
			case (azd.AxisBound)2:
				return (bpl.TickMarkType)2;
			case (azd.AxisBound)3:
				return (bpl.TickMarkType)3;
			default:
				return (bpl.TickMarkType)0;
			}
		}

		/// <summary>
		/// Keeps 0 to 5 as they are; every other value gives 0.
		/// </summary>
		internal static bjp.TrendlineType ToSmoothing(bev.SmoothingKind value)
		{
			switch (value)
			{
			case (bev.SmoothingKind)0:
				return (bjp.TrendlineType)0;
			case (bev.SmoothingKind)1:
				return (bjp.TrendlineType)1;
			case (bev.SmoothingKind)2:
				return (bjp.TrendlineType)2;
			case (bev.SmoothingKind)3:
				return (bjp.TrendlineType)3;
			case (bev.SmoothingKind)4:
				return (bjp.TrendlineType)4;
			case (bev.SmoothingKind)5:
				return (bjp.TrendlineType)5;
			default:
				return (bjp.TrendlineType)0;
			}
		}

		internal static cit.TextFormatting2 ToWrapMode(awv.ColorMode value)
		{
			switch (value)
			{
			case (awv.ColorMode)0:
				return (cit.TextFormatting2)1;
			case (awv.ColorMode)1:
				return (cit.TextFormatting2)2;
			case (awv.ColorMode)2:
				return (cit.TextFormatting2)0;
			case (awv.ColorMode)3:
				return (cit.TextFormatting2)3;
			default:
				return (cit.TextFormatting2)1;
			}
		}

		/// <summary>
		/// Keeps 0, 1 and 5 to 7 as they are, and swaps the middle values: 2→4, 3→2 and 4→3.
		/// Unlisted values give 6, the same as input 6.
		/// </summary>
		internal static bdp.DashStyleKind ToGradientShape(ls.CapStyle value)
		{
			switch (value)
			{
			case (ls.CapStyle)0:
				return (bdp.DashStyleKind)0;
			case (ls.CapStyle)1:
				return (bdp.DashStyleKind)1;
			case (ls.CapStyle)2:
				return (bdp.DashStyleKind)4;
			case (ls.CapStyle)3:
				return (bdp.DashStyleKind)2;
			case (ls.CapStyle)4:
				return (bdp.DashStyleKind)3;
			case (ls.CapStyle)5:
				return (bdp.DashStyleKind)5;
			case (ls.CapStyle)6:
				return (bdp.DashStyleKind)6;
			case (ls.CapStyle)7:
				return (bdp.DashStyleKind)7;
			default:
				return (bdp.DashStyleKind)6;
			}
		}

		/// <summary>
		/// Returns the same type as ToGradientShape but takes a different source type, and its
		/// results are 0, 1, 6 and 8 to 12. So it is not an inverse of ToGradientShape. Examples:
		/// 2→10, 4→9, 7→12.
		/// </summary>
		internal static bdp.DashStyleKind FromGradientShape(bou.GradientSourceKind value)
		{
			switch (value)
			{
			case (bou.GradientSourceKind)1:
				return (bdp.DashStyleKind)0;
			case (bou.GradientSourceKind)2:
				return (bdp.DashStyleKind)10;
			case (bou.GradientSourceKind)3:
				return (bdp.DashStyleKind)1;
			case (bou.GradientSourceKind)4:
				return (bdp.DashStyleKind)9;
			// Inputs 0 and 5, and anything outside 1 to 8, give 6. Input 6 still reaches its own
			// case below and gives 8, because every case label is tested before the default.
			default:
				return (bdp.DashStyleKind)6;
			case (bou.GradientSourceKind)6:
				return (bdp.DashStyleKind)8;
			case (bou.GradientSourceKind)7:
				return (bdp.DashStyleKind)12;
			case (bou.GradientSourceKind)8:
				return (bdp.DashStyleKind)11;
			}
		}

		/// <summary>
		/// Returns a count from 1 to 3: -1 and 0 give 1, 1 gives 2, and 2 gives 3. Any other value
		/// also gives 1, so the result is never below 1.
		/// </summary>
		internal static int ToStepCount(ajo.AutomaticColorIndex value)
		{
			switch (value)
			{
			case (ajo.AutomaticColorIndex)(-1):
			case (ajo.AutomaticColorIndex)0:
				return 1;
			case (ajo.AutomaticColorIndex)1:
				return 2;
			case (ajo.AutomaticColorIndex)2:
				return 3;
			}
			return 1;
		}

		/// <summary>
		/// Keeps 0 to 4 as they are; every other value gives 0.
		/// </summary>
		internal static cqg.LayoutNative ToLayoutKind(sr.ColorRef value)
		{
			switch (value)
			{
			case (sr.ColorRef)0:
				return (cqg.LayoutNative)0;
			case (sr.ColorRef)1:
				return (cqg.LayoutNative)1;
			case (sr.ColorRef)2:
				return (cqg.LayoutNative)2;
			case (sr.ColorRef)3:
				return (cqg.LayoutNative)3;
			case (sr.ColorRef)4:
				return (cqg.LayoutNative)4;
			default:
				return (cqg.LayoutNative)0;
			}
		}

		/// <summary>
		/// Rotates the inputs: 0→1, 1→2, 2→3 and 3→0. Unlisted values give 2, the same as input 1.
		/// </summary>
		internal static alv.TabNative ToTabPosition(aia.FontRef value)
		{
			switch (value)
			{
			case (aia.FontRef)0:
				return (alv.TabNative)1;
			case (aia.FontRef)1:
				return (alv.TabNative)2;
			case (aia.FontRef)2:
				return (alv.TabNative)3;
			case (aia.FontRef)3:
				return (alv.TabNative)0;
			default:
				return (alv.TabNative)2;
			}
		}

		/// <summary>
		/// Uses the same rotation as ToTabPosition, 0→1, 1→2, 2→3 and 3→0. Its fallback is 1, the
		/// result of input 0, not 2.
		/// </summary>
		internal static dg.PaddingNative ToPaddingMode(bly.BlankKind value)
		{
			switch (value)
			{
			case (bly.BlankKind)0:
				return (dg.PaddingNative)1;
			case (bly.BlankKind)1:
				return (dg.PaddingNative)2;
			case (bly.BlankKind)2:
				return (dg.PaddingNative)3;
			case (bly.BlankKind)3:
				return (dg.PaddingNative)0;
			default:
				return (dg.PaddingNative)1;
			}
		}

		/// <summary>
		/// Keeps 1 to 5 as they are; 0 and every other value give 0.
		/// </summary>
		internal static d.SelectionNative ToSelectionMode(ni.AlignMode value)
		{
			switch (value)
			{
			case (ni.AlignMode)1:
				return (d.SelectionNative)1;
			case (ni.AlignMode)2:
				return (d.SelectionNative)2;
			case (ni.AlignMode)3:
				return (d.SelectionNative)3;
			case (ni.AlignMode)4:
				return (d.SelectionNative)4;
			case (ni.AlignMode)5:
				return (d.SelectionNative)5;
			default:
				return (d.SelectionNative)0;
			}
		}

		/// <summary>
		/// Keeps 0 to 2 as they are; every other value gives 0.
		/// </summary>
		internal static bhb.PenNative ToPenAlignment(azv.FillMode2 value)
		{
			switch (value)
			{
			case (azv.FillMode2)0:
				return (bhb.PenNative)0;
			case (azv.FillMode2)1:
				return (bhb.PenNative)1;
			case (azv.FillMode2)2:
				return (bhb.PenNative)2;
			default:
				return (bhb.PenNative)0;
			}
		}

		/// <summary>
		/// Keeps 0 to 2 as they are; every other value gives 0, as input 0 does.
		/// </summary>
		internal static bew.JoinNative ToJoinStyle(akf.AnchorKind value)
		{
			switch (value)
			{
			case (akf.AnchorKind)0:
				return (bew.JoinNative)0;
			case (akf.AnchorKind)1:
				return (bew.JoinNative)1;
			case (akf.AnchorKind)2:
				return (bew.JoinNative)2;
			default:
				return (bew.JoinNative)0;
			}
		}

		/// <summary>
		/// Keeps 1 to 5 as they are; 0 and all other values give 0.
		/// </summary>
		internal static jv.BarShapeKind ToFontStyleKind(cfu.CfuKind value)
		{
			switch (value)
			{
			case (cfu.CfuKind)1:
				return (jv.BarShapeKind)1;
			case (cfu.CfuKind)2:
				return (jv.BarShapeKind)2;
			case (cfu.CfuKind)3:
				return (jv.BarShapeKind)3;
			case (cfu.CfuKind)4:
				return (jv.BarShapeKind)4;
			case (cfu.CfuKind)5:
				return (jv.BarShapeKind)5;
			default:
				return (jv.BarShapeKind)0;
			}
		}

		/// <summary>
		/// Maps 0→0, 1→2 and 3→3. Input 2 and every unlisted value give 1.
		/// </summary>
		internal static cjo.CursorNative ToCursorStyle(clz.ChartKind value)
		{
			switch (value)
			{
			case (clz.ChartKind)0:
				return (cjo.CursorNative)0;
			case (clz.ChartKind)1:
				return (cjo.CursorNative)2;
			case (clz.ChartKind)3:
				return (cjo.CursorNative)3;
			default:
				return (cjo.CursorNative)1;
			}
		}

		/// <summary>
		/// Keeps 0 to 4 as they are. Every other value gives 5, a result that no listed input
		/// produces.
		/// </summary>
		internal static pb.ImageFormatNative ToImageFormat(cdi.ImageFormatKind value)
		{
			switch (value)
			{
			case (cdi.ImageFormatKind)0:
				return (pb.ImageFormatNative)0;
			case (cdi.ImageFormatKind)1:
				return (pb.ImageFormatNative)1;
			case (cdi.ImageFormatKind)2:
				return (pb.ImageFormatNative)2;
			case (cdi.ImageFormatKind)3:
				return (pb.ImageFormatNative)3;
			case (cdi.ImageFormatKind)4:
				return (pb.ImageFormatNative)4;
			default:
				return (pb.ImageFormatNative)5;
			}
		}

		/// <summary>
		/// Inputs 0, 1 and 2 all give 0. Inputs 4, 5, 6 and 8 map to themselves, 3 gives 2, and 7
		/// and everything else give 7. The results 1 and 3 are never produced.
		/// </summary>
		internal static ajf.FillMode2 ToFilterKind(brf.AnchorPosition value)
		{
			switch (value)
			{
			case (brf.AnchorPosition)0:
			case (brf.AnchorPosition)1:
			case (brf.AnchorPosition)2:
				return (ajf.FillMode2)0;
			case (brf.AnchorPosition)3:
				return (ajf.FillMode2)2;
			case (brf.AnchorPosition)4:
				return (ajf.FillMode2)4;
			case (brf.AnchorPosition)5:
				return (ajf.FillMode2)5;
			case (brf.AnchorPosition)6:
				return (ajf.FillMode2)6;
			case (brf.AnchorPosition)8:
				return (ajf.FillMode2)8;
			default:
				return (ajf.FillMode2)7;
			}
		}

		/// <summary>
		/// Keeps 0 to 3 as they are; every other value gives 0.
		/// </summary>
		internal static bok.MirrorKind ToShadowKind(clq.BrushStyle value)
		{
			switch (value)
			{
			case (clq.BrushStyle)0:
				return (bok.MirrorKind)0;
			case (clq.BrushStyle)1:
				return (bok.MirrorKind)1;
			case (clq.BrushStyle)2:
				return (bok.MirrorKind)2;
			case (clq.BrushStyle)3:
				return (bok.MirrorKind)3;
			default:
				return (bok.MirrorKind)0;
			}
		}

		/// <summary>
		/// Keeps 0 to 2 as they are; every other value gives 0.
		/// </summary>
		internal static ckp.AccentNative ToAccentKind(cre.AccentKind value)
		{
			switch (value)
			{
			case (cre.AccentKind)0:
				return (ckp.AccentNative)0;
			case (cre.AccentKind)1:
				return (ckp.AccentNative)1;
			case (cre.AccentKind)2:
				return (ckp.AccentNative)2;
			default:
				return (ckp.AccentNative)0;
			}
		}

		/// <summary>
		/// Shifts inputs 0 to 3 up by one, for example 2→3. Every other value gives 0, which no
		/// listed input produces.
		/// </summary>
		internal static bgf.DashStyleNative ToLineDashStyle(v.DashStyleKind value)
		{
			switch (value)
			{
			case (v.DashStyleKind)0:
				return (bgf.DashStyleNative)1;
			case (v.DashStyleKind)1:
				return (bgf.DashStyleNative)2;
			case (v.DashStyleKind)2:
				return (bgf.DashStyleNative)3;
			case (v.DashStyleKind)3:
				return (bgf.DashStyleNative)4;
			default:
				return (bgf.DashStyleNative)0;
			}
		}

		/// <summary>
		/// Keeps 0 to 5 as they are; every other value gives 6.
		/// </summary>
		internal static ard.FrameNative ToFrameKind(Cells4.CellKind value)
		{
			switch (value)
			{
			case (Cells4.CellKind)0:
				return (ard.FrameNative)0;
			case (Cells4.CellKind)1:
				return (ard.FrameNative)1;
			case (Cells4.CellKind)2:
				return (ard.FrameNative)2;
			case (Cells4.CellKind)3:
				return (ard.FrameNative)3;
			case (Cells4.CellKind)4:
				return (ard.FrameNative)4;
			case (Cells4.CellKind)5:
				return (ard.FrameNative)5;
			default:
				return (ard.FrameNative)6;
			}
		}

		/// <summary>
		/// Keeps 0 to 3 as they are. Every other value also gives 3, so it cannot be told apart
		/// from input 3.
		/// </summary>
		internal static brt.AxisFormat ToDirectionKind(biv.AxisOwner value)
		{
			switch (value)
			{
			case (biv.AxisOwner)0:
				return (brt.AxisFormat)0;
			case (biv.AxisOwner)1:
				return (brt.AxisFormat)1;
			case (biv.AxisOwner)2:
				return (brt.AxisFormat)2;
			case (biv.AxisOwner)3:
				return (brt.AxisFormat)3;
			default:
				return (brt.AxisFormat)3;
			}
		}
	}
}
