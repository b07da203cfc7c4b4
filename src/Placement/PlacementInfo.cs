/*
 * Holds a plain fill as a pattern code string and two colors, and moves it between a cell style
 * and this form. FromActor copies the style's background into Primary and its foreground into
 * Secondary, stores the pattern as text, and replaces any automatic color with an Indexed color
 * carrying the style's resolved index. ApplyTo writes back only the parts that are set. InfoEqual
 * compares two instances by color equivalence and by code.
 */
using System;
namespace Placement
{
	internal class PlacementInfo
	{
		internal string Code;
		internal Fills.ColorChoice Primary;
		internal Fills.ColorChoice Secondary;

		// The XML reader and writer use these names for the three fields.
		internal string akhy { get { return this.Code; } set { this.Code = value; } }
		internal Fills.ColorChoice akhz { get { return this.Primary; } set { this.Primary = value; } }
		internal Fills.ColorChoice akia { get { return this.Secondary; } set { this.Secondary = value; } }
		// akid comes after InfoEqual and FromActor in declaration order: ApplyTo.
		public PlacementInfo()
		{
			// Both colors are created here, so an instance not built by FromActor still has
			// non-null colors for InfoEqual and ApplyTo.
			this.Primary = new Fills.ColorChoice(false);
			this.Secondary = new Fills.ColorChoice(false);
		}
		internal static bool InfoEqual(Placement.PlacementInfo left, Placement.PlacementInfo right)
		{
			if (left == null && right == null)
			{
				return true;
			}
			if (left != null && right != null)
			{
				// Code is compared with the static string.Equals, so either Code may be null.
				return !left.Primary.IsNotEquivalentTo(right.Primary) && !left.Secondary.IsNotEquivalentTo(right.Secondary) && string.Equals(left.Code, right.Code);
			}
			return false;
		}
		internal static Placement.PlacementInfo FromActor(Formatting3.CellStyle style)
		{
			Placement.PlacementInfo info = new Placement.PlacementInfo();
			info.Secondary.CopyFrom(style.ForegroundValue);
			// Copying first and then overwriting keeps the copied color unless the style's color
			// is automatic.
			if (style.ForegroundValue.IsAutomatic())
			{
				info.Secondary.SetColor(ahc.ValueKind.Indexed, style.ResolveForegroundIndex());
			}
			info.Primary.CopyFrom(style.BackgroundValue);
			if (style.BackgroundValue.IsAutomatic())
			{
				info.Primary.SetColor(ahc.ValueKind.Indexed, style.ResolveBackgroundIndex());
			}
			info.Code = Converters2.EnumTextMapper.FormatOperatorKind(style.FillPattern());
			return info;
		}
		internal void ApplyTo(Formatting3.CellStyle style)
		{
			// A null or empty Code leaves the style's fill pattern untouched.
			if (this.Code != null && this.Code.Length > 0)
			{
				style.SetFillPattern(Converters2.EnumTextMapper.ParseOperatorKind(this.Code));
			}
			// Each color is copied and its fill attribute flag set only when that color is not
			// automatic.
			if (!this.Primary.IsAutomatic())
			{
				style.BackgroundValue.CopyFrom(this.Primary);
				style.SetAttribute(aui.FormatFlag.FillBackground);
			}
			if (!this.Secondary.IsAutomatic())
			{
				style.ForegroundValue.CopyFrom(this.Secondary);
				style.SetAttribute(aui.FormatFlag.FillForeground);
			}
		}
	}
}
