/*
 * Draws one custom shape, filled and outlined, followed by its text, but only when a feature check
 * passes. Draw takes five adjustment values from the shape format or from built-in defaults and
 * pairs each with a name. It hands them to a ShapeBuilder together with 196 operation rules, four
 * link entries, four style rules and one path segment. The builder turns these tables into
 * GraphicsPath objects sized to a rectangle built from the text insets and the format bounds. Each
 * path is filled and stroked with antialiasing, then the base class draws the text and the earlier
 * smoothing mode is handed back.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Config2;
using ShapeRendering5;
using cld;
using App.Diagrams.Rendering;
using bho;
using bpd;
using Styles;
using Operations;
using NamedValues;
using cbf;
using PathSegments;
using Links3;
using PathEngine;
using Points;

namespace Hud
{
	/// <summary>
	/// Renders its shape by overriding Draw from ShapeRenderer. It declares no fields of its own
	/// and relies on members it does not declare, such as Format, Graphics, the text insets and
	/// DrawText.
	/// </summary>
	internal class PathOverlayPainter : ShapeRenderer
	{
		/// <summary>
		/// Passes the render context, position and shape straight to ShapeRenderer and does no work
		/// of its own.
		/// </summary>
		internal PathOverlayPainter(Graphics2.RenderContext context, float x, float y, Diagramming.DiagramShape shape) : base(context, x, y, shape)
		{
		}

		/// <summary>
		/// Builds every table again on each call, so each Draw uses the format's current adjustment
		/// list, bounds, style and stroke as they stand at that moment.
		/// </summary>
		internal override void Draw()
		{
			// All drawing sits inside this check. When FeatureFlags.atbg returns false for 12316,
			// Draw returns without touching the Graphics, so neither the shape nor the base text
			// appears.
			if (FeatureFlags.atbg(12316))
			{
				// The five adjustments start at zero, but every branch below overwrites all five
				// before they are used, either from the format list or from the fixed defaults.
				long adjust1 = 0L;
				long adjust2 = 0L;
				long adjust3 = 0L;
				long adjust4 = 0L;
				long adjust5 = 0L;
				// The defaults are applied in two cases that give the same five numbers: when
				// Format.juh is null, and when it exists but its kcd list is empty. A change to
				// one default block has to be copied into the other, or the two cases will draw
				// differently.
				if (Format.juh != null)
				{
					// A non-empty list is read by position: entries 0 through 4 become adjust1
					// through adjust5 in that order. The list's order therefore decides which
					// named value each number ends up in.
					if (Format.juh.kcd.Count > 0)
					{
						// If an entry is a double, Convert.ToInt64 rounds it to the nearest whole
						// number, with halves going to the even neighbour. So 12500.5 becomes
						// 12500 and 12501.5 becomes 12502, and a fractional adjustment never
						// reaches the builder.
						adjust1 = Convert.ToInt64(Format.juh.kcd[0]);
						adjust2 = Convert.ToInt64(Format.juh.kcd[1]);
						adjust3 = Convert.ToInt64(Format.juh.kcd[2]);
						adjust4 = Convert.ToInt64(Format.juh.kcd[3]);
						adjust5 = Convert.ToInt64(Format.juh.kcd[4]);
					}
					else
					{
						// Fallback values for a format whose list is empty; they match the
						// null-format branch below number for number.
						adjust1 = 12500L;
						adjust2 = 1142319L;
						adjust3 = 20457681L;
						adjust4 = 10800000L;
						adjust5 = 12500L;
					}
				}
				else
				{
					// Same five defaults as the empty-list branch, reached when Format.juh is
					// null, so kcd is never read.
					adjust1 = 12500L;
					adjust2 = 1142319L;
					adjust3 = 20457681L;
					adjust4 = 10800000L;
					adjust5 = 12500L;
				}
				// Each adjustment is paired with a name that FeatureFlags.atbh produces from its
				// own integer argument. The arguments step by 12, from 251154 to 251202. The
				// pairing is positional, so adjust1 always goes with the name from 251154 and
				// adjust5 with the name from 251202.
				NamedValue[] adjustments = new NamedValue[5]
				{
					new NamedValue(FeatureFlags.atbh(251154), adjust1),
					new NamedValue(FeatureFlags.atbh(251166), adjust2),
					new NamedValue(FeatureFlags.atbh(251178), adjust3),
					new NamedValue(FeatureFlags.atbh(251190), adjust4),
					new NamedValue(FeatureFlags.atbh(251202), adjust5)
				};
				// values refers to the same array instance as adjustments, not to a copy; this is
				// the name passed to the ShapeBuilder.
				NamedValue[] values = adjustments;
				// The 196 rules reach the ShapeBuilder as one ordered table. Each rule takes a
				// name from FeatureFlags.atbh, a PropertyKind and three long arguments, and only
				// the last four pass true as the final flag. Many arguments are large negative
				// longs that also appear in the link entries, style rules and segment coordinates,
				// so changing one occurrence leaves the others as they were. A recurring pair is
				// an AddSubtract with 21600000 as its second argument, followed by an IfElse whose
				// first two arguments repeat that AddSubtract's first argument. The rules named
				// from 251540 and 251550 are one such pair.
				OperationRule[] operations = new OperationRule[196]
				{
					new OperationRule(FeatureFlags.atbh(251214), PropertyKind.Pin, 0L, 27273042316905L, 25000L, false),
					new OperationRule(FeatureFlags.atbh(251222), PropertyKind.MultiplyDivide, -27273042329612L, 2L, 1L, false),
					new OperationRule(FeatureFlags.atbh(251240), PropertyKind.Pin, 0L, 27273042316901L, -27273042329613L, false),
					new OperationRule(FeatureFlags.atbh(251248), PropertyKind.Pin, 1L, 27273042316903L, 21599999L, false),
					new OperationRule(FeatureFlags.atbh(251262), PropertyKind.Pin, 0L, 27273042316904L, 21599999L, false),
					new OperationRule(FeatureFlags.atbh(251276), PropertyKind.MultiplyDivide, -27273042329604L, -27273042329614L, 100000L, false),
					new OperationRule(FeatureFlags.atbh(251284), PropertyKind.MultiplyDivide, -27273042329604L, -27273042329612L, 100000L, false),
					new OperationRule(FeatureFlags.atbh(251294), PropertyKind.MultiplyDivide, -27273042329617L, 1L, 2L, false),
					new OperationRule(FeatureFlags.atbh(251304), PropertyKind.AddSubtract, -27273042329804L, -27273042329619L, -27273042329618L, false),
					new OperationRule(FeatureFlags.atbh(251314), PropertyKind.AddSubtract, -27273042329805L, -27273042329619L, -27273042329618L, false),
					new OperationRule(FeatureFlags.atbh(251324), PropertyKind.AddSubtract, -27273042329620L, 0L, -27273042329617L, false),
					new OperationRule(FeatureFlags.atbh(251334), PropertyKind.AddSubtract, -27273042329621L, 0L, -27273042329617L, false),
					new OperationRule(FeatureFlags.atbh(251344), PropertyKind.AddSubtract, -27273042329622L, -27273042329619L, 0L, false),
					new OperationRule(FeatureFlags.atbh(251354), PropertyKind.AddSubtract, -27273042329623L, -27273042329619L, 0L, false),
					new OperationRule(FeatureFlags.atbh(251364), PropertyKind.Sine, -27273042329624L, -27273042329615L, 0L, false),
					new OperationRule(FeatureFlags.atbh(251374), PropertyKind.Cosine, -27273042329625L, -27273042329615L, 0L, false),
					new OperationRule(FeatureFlags.atbh(251384), PropertyKind.CosArcTan, -27273042329624L, -27273042329627L, -27273042329626L, false),
					new OperationRule(FeatureFlags.atbh(251394), PropertyKind.SinArcTan, -27273042329625L, -27273042329627L, -27273042329626L, false),
					new OperationRule(FeatureFlags.atbh(251404), PropertyKind.AddSubtract, -27273042329606L, -27273042329628L, 0L, false),
					new OperationRule(FeatureFlags.atbh(251412), PropertyKind.AddSubtract, -27273042329607L, -27273042329629L, 0L, false),
					new OperationRule(FeatureFlags.atbh(251420), PropertyKind.Minimum, -27273042329622L, -27273042329623L, 0L, false),
					new OperationRule(FeatureFlags.atbh(251428), PropertyKind.MultiplyDivide, -27273042329628L, -27273042329628L, 1L, false),
					new OperationRule(FeatureFlags.atbh(251436), PropertyKind.MultiplyDivide, -27273042329629L, -27273042329629L, 1L, false),
					new OperationRule(FeatureFlags.atbh(251444), PropertyKind.MultiplyDivide, -27273042329632L, -27273042329632L, 1L, false),
					new OperationRule(FeatureFlags.atbh(251452), PropertyKind.AddSubtract, -27273042329633L, 0L, -27273042329635L, false),
					new OperationRule(FeatureFlags.atbh(251460), PropertyKind.AddSubtract, -27273042329634L, 0L, -27273042329635L, false),
					new OperationRule(FeatureFlags.atbh(251468), PropertyKind.MultiplyDivide, -27273042329636L, -27273042329637L, -27273042329633L, false),
					new OperationRule(FeatureFlags.atbh(251476), PropertyKind.MultiplyDivide, -27273042329638L, 1L, -27273042329634L, false),
					new OperationRule(FeatureFlags.atbh(251484), PropertyKind.AddSubtract, 1L, 0L, -27273042329639L, false),
					new OperationRule(FeatureFlags.atbh(251492), PropertyKind.SquareRoot, -27273042329640L, 0L, 0L, false),
					new OperationRule(FeatureFlags.atbh(251500), PropertyKind.MultiplyDivide, -27273042329636L, 1L, -27273042329628L, false),
					new OperationRule(FeatureFlags.atbh(251510), PropertyKind.MultiplyDivide, -27273042329642L, 1L, -27273042329629L, false),
					new OperationRule(FeatureFlags.atbh(251520), PropertyKind.AddDivide, 1L, -27273042329641L, -27273042329643L, false),
					new OperationRule(FeatureFlags.atbh(251530), PropertyKind.ArcTan, 1L, -27273042329644L, 0L, false),
					new OperationRule(FeatureFlags.atbh(251540), PropertyKind.AddSubtract, -27273042329645L, 21600000L, 0L, false),
					new OperationRule(FeatureFlags.atbh(251550), PropertyKind.IfElse, -27273042329645L, -27273042329645L, -27273042329646L, false),
					new OperationRule(FeatureFlags.atbh(251560), PropertyKind.AddSubtract, -27273042329647L, 0L, -27273042329615L, false),
					new OperationRule(FeatureFlags.atbh(251570), PropertyKind.AddSubtract, -27273042329648L, 21600000L, 0L, false),
					new OperationRule(FeatureFlags.atbh(251580), PropertyKind.IfElse, -27273042329648L, -27273042329648L, -27273042329649L, false),
					new OperationRule(FeatureFlags.atbh(251590), PropertyKind.AddSubtract, -27273042329650L, 0L, -27273042329806L, false),
					new OperationRule(FeatureFlags.atbh(251600), PropertyKind.AddSubtract, -27273042329650L, 0L, 21600000L, false),
					new OperationRule(FeatureFlags.atbh(251610), PropertyKind.IfElse, -27273042329651L, -27273042329652L, -27273042329650L, false),
					new OperationRule(FeatureFlags.atbh(251620), PropertyKind.Absolute, -27273042329653L, 0L, 0L, false),
					new OperationRule(FeatureFlags.atbh(251636), PropertyKind.Pin, 0L, 27273042316902L, -27273042329654L, false),
					new OperationRule(FeatureFlags.atbh(251648), PropertyKind.AddSubtract, -27273042329615L, -27273042329655L, 0L, false),
					new OperationRule(FeatureFlags.atbh(251662), PropertyKind.Sine, -27273042329624L, -27273042329656L, 0L, false),
					new OperationRule(FeatureFlags.atbh(251672), PropertyKind.Cosine, -27273042329625L, -27273042329656L, 0L, false),
					new OperationRule(FeatureFlags.atbh(251682), PropertyKind.CosArcTan, -27273042329624L, -27273042329658L, -27273042329657L, false),
					new OperationRule(FeatureFlags.atbh(251692), PropertyKind.SinArcTan, -27273042329625L, -27273042329658L, -27273042329657L, false),
					new OperationRule(FeatureFlags.atbh(251702), PropertyKind.AddSubtract, -27273042329606L, -27273042329659L, 0L, false),
					new OperationRule(FeatureFlags.atbh(251710), PropertyKind.AddSubtract, -27273042329607L, -27273042329660L, 0L, false),
					new OperationRule(FeatureFlags.atbh(251718), PropertyKind.Sine, -27273042329620L, -27273042329616L, 0L, false),
					new OperationRule(FeatureFlags.atbh(251728), PropertyKind.Cosine, -27273042329621L, -27273042329616L, 0L, false),
					new OperationRule(FeatureFlags.atbh(251738), PropertyKind.CosArcTan, -27273042329620L, -27273042329664L, -27273042329663L, false),
					new OperationRule(FeatureFlags.atbh(251748), PropertyKind.SinArcTan, -27273042329621L, -27273042329664L, -27273042329663L, false),
					new OperationRule(FeatureFlags.atbh(251758), PropertyKind.AddSubtract, -27273042329606L, -27273042329665L, 0L, false),
					new OperationRule(FeatureFlags.atbh(251766), PropertyKind.AddSubtract, -27273042329607L, -27273042329666L, 0L, false),
					new OperationRule(FeatureFlags.atbh(251774), PropertyKind.Cosine, -27273042329618L, -27273042329656L, 0L, false),
					new OperationRule(FeatureFlags.atbh(251784), PropertyKind.Sine, -27273042329618L, -27273042329656L, 0L, false),
					new OperationRule(FeatureFlags.atbh(251794), PropertyKind.AddSubtract, -27273042329630L, -27273042329669L, 0L, false),
					new OperationRule(FeatureFlags.atbh(251802), PropertyKind.AddSubtract, -27273042329631L, -27273042329670L, 0L, false),
					new OperationRule(FeatureFlags.atbh(251810), PropertyKind.Cosine, -27273042329618L, -27273042329656L, 0L, false),
					new OperationRule(FeatureFlags.atbh(251820), PropertyKind.Sine, -27273042329618L, -27273042329656L, 0L, false),
					new OperationRule(FeatureFlags.atbh(251830), PropertyKind.AddSubtract, -27273042329630L, 0L, -27273042329673L, false),
					new OperationRule(FeatureFlags.atbh(251838), PropertyKind.AddSubtract, -27273042329631L, 0L, -27273042329674L, false),
					new OperationRule(FeatureFlags.atbh(251846), PropertyKind.AddSubtract, -27273042329675L, 0L, -27273042329606L, false),
					new OperationRule(FeatureFlags.atbh(251856), PropertyKind.AddSubtract, -27273042329676L, 0L, -27273042329607L, false),
					new OperationRule(FeatureFlags.atbh(251866), PropertyKind.AddSubtract, -27273042329671L, 0L, -27273042329606L, false),
					new OperationRule(FeatureFlags.atbh(251876), PropertyKind.AddSubtract, -27273042329672L, 0L, -27273042329607L, false),
					new OperationRule(FeatureFlags.atbh(251886), PropertyKind.Minimum, -27273042329620L, -27273042329621L, 0L, false),
					new OperationRule(FeatureFlags.atbh(251894), PropertyKind.MultiplyDivide, -27273042329677L, -27273042329681L, -27273042329620L, false),
					new OperationRule(FeatureFlags.atbh(251904), PropertyKind.MultiplyDivide, -27273042329678L, -27273042329681L, -27273042329621L, false),
					new OperationRule(FeatureFlags.atbh(251914), PropertyKind.MultiplyDivide, -27273042329679L, -27273042329681L, -27273042329620L, false),
					new OperationRule(FeatureFlags.atbh(251924), PropertyKind.MultiplyDivide, -27273042329680L, -27273042329681L, -27273042329621L, false),
					new OperationRule(FeatureFlags.atbh(251934), PropertyKind.AddSubtract, -27273042329684L, 0L, -27273042329682L, false),
					new OperationRule(FeatureFlags.atbh(251944), PropertyKind.AddSubtract, -27273042329685L, 0L, -27273042329683L, false),
					new OperationRule(FeatureFlags.atbh(251954), PropertyKind.Modulo, -27273042329686L, -27273042329687L, 0L, false),
					new OperationRule(FeatureFlags.atbh(251962), PropertyKind.MultiplyDivide, -27273042329682L, -27273042329685L, 1L, false),
					new OperationRule(FeatureFlags.atbh(251970), PropertyKind.MultiplyDivide, -27273042329684L, -27273042329683L, 1L, false),
					new OperationRule(FeatureFlags.atbh(251978), PropertyKind.AddSubtract, -27273042329689L, 0L, -27273042329690L, false),
					new OperationRule(FeatureFlags.atbh(251986), PropertyKind.MultiplyDivide, -27273042329681L, -27273042329681L, 1L, false),
					new OperationRule(FeatureFlags.atbh(251994), PropertyKind.MultiplyDivide, -27273042329688L, -27273042329688L, 1L, false),
					new OperationRule(FeatureFlags.atbh(252002), PropertyKind.MultiplyDivide, -27273042329692L, -27273042329693L, 1L, false),
					new OperationRule(FeatureFlags.atbh(252010), PropertyKind.MultiplyDivide, -27273042329691L, -27273042329691L, 1L, false),
					new OperationRule(FeatureFlags.atbh(252018), PropertyKind.AddSubtract, -27273042329694L, 0L, -27273042329695L, false),
					new OperationRule(FeatureFlags.atbh(252026), PropertyKind.Maximum, -27273042329696L, 0L, 0L, false),
					new OperationRule(FeatureFlags.atbh(252034), PropertyKind.SquareRoot, -27273042329697L, 0L, 0L, false),
					new OperationRule(FeatureFlags.atbh(252048), PropertyKind.MultiplyDivide, -27273042329687L, -1L, 1L, false),
					new OperationRule(FeatureFlags.atbh(252060), PropertyKind.IfElse, -27273042329699L, -1L, 1L, false),
					new OperationRule(FeatureFlags.atbh(252072), PropertyKind.MultiplyDivide, -27273042329700L, -27273042329686L, 1L, false),
					new OperationRule(FeatureFlags.atbh(252080), PropertyKind.MultiplyDivide, -27273042329701L, -27273042329698L, 1L, false),
					new OperationRule(FeatureFlags.atbh(252090), PropertyKind.MultiplyDivide, -27273042329691L, -27273042329687L, 1L, false),
					new OperationRule(FeatureFlags.atbh(252100), PropertyKind.AddDivide, -27273042329703L, -27273042329702L, -27273042329693L, false),
					new OperationRule(FeatureFlags.atbh(252112), PropertyKind.AddSubtract, -27273042329703L, 0L, -27273042329702L, false),
					new OperationRule(FeatureFlags.atbh(252122), PropertyKind.MultiplyDivide, -27273042329705L, 1L, -27273042329693L, false),
					new OperationRule(FeatureFlags.atbh(252134), PropertyKind.Absolute, -27273042329687L, 0L, 0L, false),
					new OperationRule(FeatureFlags.atbh(252146), PropertyKind.MultiplyDivide, -27273042329707L, -27273042329698L, 1L, false),
					new OperationRule(FeatureFlags.atbh(252156), PropertyKind.MultiplyDivide, -27273042329691L, -27273042329686L, -1L, false),
					new OperationRule(FeatureFlags.atbh(252166), PropertyKind.AddDivide, -27273042329709L, -27273042329708L, -27273042329693L, false),
					new OperationRule(FeatureFlags.atbh(252178), PropertyKind.AddSubtract, -27273042329709L, 0L, -27273042329708L, false),
					new OperationRule(FeatureFlags.atbh(252188), PropertyKind.MultiplyDivide, -27273042329711L, 1L, -27273042329693L, false),
					new OperationRule(FeatureFlags.atbh(252200), PropertyKind.AddSubtract, -27273042329684L, 0L, -27273042329704L, false),
					new OperationRule(FeatureFlags.atbh(252210), PropertyKind.AddSubtract, -27273042329684L, 0L, -27273042329706L, false),
					new OperationRule(FeatureFlags.atbh(252220), PropertyKind.AddSubtract, -27273042329685L, 0L, -27273042329710L, false),
					new OperationRule(FeatureFlags.atbh(252230), PropertyKind.AddSubtract, -27273042329685L, 0L, -27273042329712L, false),
					new OperationRule(FeatureFlags.atbh(252240), PropertyKind.Modulo, -27273042329713L, -27273042329715L, 0L, false),
					new OperationRule(FeatureFlags.atbh(252250), PropertyKind.Modulo, -27273042329714L, -27273042329716L, 0L, false),
					new OperationRule(FeatureFlags.atbh(252260), PropertyKind.AddSubtract, -27273042329718L, 0L, -27273042329717L, false),
					new OperationRule(FeatureFlags.atbh(252270), PropertyKind.IfElse, -27273042329719L, -27273042329704L, -27273042329706L, false),
					new OperationRule(FeatureFlags.atbh(252280), PropertyKind.IfElse, -27273042329719L, -27273042329710L, -27273042329712L, false),
					new OperationRule(FeatureFlags.atbh(252290), PropertyKind.MultiplyDivide, -27273042329720L, -27273042329620L, -27273042329681L, false),
					new OperationRule(FeatureFlags.atbh(252302), PropertyKind.MultiplyDivide, -27273042329721L, -27273042329621L, -27273042329681L, false),
					new OperationRule(FeatureFlags.atbh(252314), PropertyKind.AddSubtract, -27273042329606L, -27273042329722L, 0L, false),
					new OperationRule(FeatureFlags.atbh(252322), PropertyKind.AddSubtract, -27273042329607L, -27273042329723L, 0L, false),
					new OperationRule(FeatureFlags.atbh(252330), PropertyKind.MultiplyDivide, -27273042329677L, -27273042329632L, -27273042329622L, false),
					new OperationRule(FeatureFlags.atbh(252340), PropertyKind.MultiplyDivide, -27273042329678L, -27273042329632L, -27273042329623L, false),
					new OperationRule(FeatureFlags.atbh(252350), PropertyKind.MultiplyDivide, -27273042329679L, -27273042329632L, -27273042329622L, false),
					new OperationRule(FeatureFlags.atbh(252360), PropertyKind.MultiplyDivide, -27273042329680L, -27273042329632L, -27273042329623L, false),
					new OperationRule(FeatureFlags.atbh(252370), PropertyKind.AddSubtract, -27273042329728L, 0L, -27273042329726L, false),
					new OperationRule(FeatureFlags.atbh(252380), PropertyKind.AddSubtract, -27273042329729L, 0L, -27273042329727L, false),
					new OperationRule(FeatureFlags.atbh(252390), PropertyKind.Modulo, -27273042329730L, -27273042329731L, 0L, false),
					new OperationRule(FeatureFlags.atbh(252398), PropertyKind.MultiplyDivide, -27273042329726L, -27273042329729L, 1L, false),
					new OperationRule(FeatureFlags.atbh(252406), PropertyKind.MultiplyDivide, -27273042329728L, -27273042329727L, 1L, false),
					new OperationRule(FeatureFlags.atbh(252414), PropertyKind.AddSubtract, -27273042329733L, 0L, -27273042329734L, false),
					new OperationRule(FeatureFlags.atbh(252422), PropertyKind.MultiplyDivide, -27273042329632L, -27273042329632L, 1L, false),
					new OperationRule(FeatureFlags.atbh(252430), PropertyKind.MultiplyDivide, -27273042329732L, -27273042329732L, 1L, false),
					new OperationRule(FeatureFlags.atbh(252438), PropertyKind.MultiplyDivide, -27273042329736L, -27273042329737L, 1L, false),
					new OperationRule(FeatureFlags.atbh(252446), PropertyKind.MultiplyDivide, -27273042329735L, -27273042329735L, 1L, false),
					new OperationRule(FeatureFlags.atbh(252454), PropertyKind.AddSubtract, -27273042329738L, 0L, -27273042329739L, false),
					new OperationRule(FeatureFlags.atbh(252462), PropertyKind.Maximum, -27273042329740L, 0L, 0L, false),
					new OperationRule(FeatureFlags.atbh(252470), PropertyKind.SquareRoot, -27273042329741L, 0L, 0L, false),
					new OperationRule(FeatureFlags.atbh(252484), PropertyKind.MultiplyDivide, -27273042329700L, -27273042329730L, 1L, false),
					new OperationRule(FeatureFlags.atbh(252492), PropertyKind.MultiplyDivide, -27273042329743L, -27273042329742L, 1L, false),
					new OperationRule(FeatureFlags.atbh(252502), PropertyKind.MultiplyDivide, -27273042329735L, -27273042329731L, 1L, false),
					new OperationRule(FeatureFlags.atbh(252512), PropertyKind.AddDivide, -27273042329745L, -27273042329744L, -27273042329737L, false),
					new OperationRule(FeatureFlags.atbh(252524), PropertyKind.AddSubtract, -27273042329745L, 0L, -27273042329744L, false),
					new OperationRule(FeatureFlags.atbh(252534), PropertyKind.MultiplyDivide, -27273042329747L, 1L, -27273042329737L, false),
					new OperationRule(FeatureFlags.atbh(252546), PropertyKind.Absolute, -27273042329731L, 0L, 0L, false),
					new OperationRule(FeatureFlags.atbh(252558), PropertyKind.MultiplyDivide, -27273042329749L, -27273042329742L, 1L, false),
					new OperationRule(FeatureFlags.atbh(252568), PropertyKind.MultiplyDivide, -27273042329735L, -27273042329730L, -1L, false),
					new OperationRule(FeatureFlags.atbh(252578), PropertyKind.AddDivide, -27273042329751L, -27273042329750L, -27273042329737L, false),
					new OperationRule(FeatureFlags.atbh(252590), PropertyKind.AddSubtract, -27273042329751L, 0L, -27273042329750L, false),
					new OperationRule(FeatureFlags.atbh(252600), PropertyKind.MultiplyDivide, -27273042329753L, 1L, -27273042329737L, false),
					new OperationRule(FeatureFlags.atbh(252612), PropertyKind.AddSubtract, -27273042329726L, 0L, -27273042329746L, false),
					new OperationRule(FeatureFlags.atbh(252622), PropertyKind.AddSubtract, -27273042329726L, 0L, -27273042329748L, false),
					new OperationRule(FeatureFlags.atbh(252632), PropertyKind.AddSubtract, -27273042329727L, 0L, -27273042329752L, false),
					new OperationRule(FeatureFlags.atbh(252642), PropertyKind.AddSubtract, -27273042329727L, 0L, -27273042329754L, false),
					new OperationRule(FeatureFlags.atbh(252652), PropertyKind.Modulo, -27273042329755L, -27273042329757L, 0L, false),
					new OperationRule(FeatureFlags.atbh(252662), PropertyKind.Modulo, -27273042329756L, -27273042329758L, 0L, false),
					new OperationRule(FeatureFlags.atbh(252672), PropertyKind.AddSubtract, -27273042329760L, 0L, -27273042329759L, false),
					new OperationRule(FeatureFlags.atbh(252682), PropertyKind.IfElse, -27273042329761L, -27273042329746L, -27273042329748L, false),
					new OperationRule(FeatureFlags.atbh(252692), PropertyKind.IfElse, -27273042329761L, -27273042329752L, -27273042329754L, false),
					new OperationRule(FeatureFlags.atbh(252702), PropertyKind.MultiplyDivide, -27273042329762L, -27273042329622L, -27273042329632L, false),
					new OperationRule(FeatureFlags.atbh(252714), PropertyKind.MultiplyDivide, -27273042329763L, -27273042329623L, -27273042329632L, false),
					new OperationRule(FeatureFlags.atbh(252726), PropertyKind.AddSubtract, -27273042329606L, -27273042329764L, 0L, false),
					new OperationRule(FeatureFlags.atbh(252734), PropertyKind.AddSubtract, -27273042329607L, -27273042329765L, 0L, false),
					new OperationRule(FeatureFlags.atbh(252742), PropertyKind.ArcTan, -27273042329764L, -27273042329765L, 0L, false),
					new OperationRule(FeatureFlags.atbh(252754), PropertyKind.AddSubtract, -27273042329768L, 21600000L, 0L, false),
					new OperationRule(FeatureFlags.atbh(252766), PropertyKind.IfElse, -27273042329768L, -27273042329768L, -27273042329769L, false),
					new OperationRule(FeatureFlags.atbh(252782), PropertyKind.AddSubtract, -27273042329616L, 0L, -27273042329770L, false),
					new OperationRule(FeatureFlags.atbh(252794), PropertyKind.AddSubtract, -27273042329771L, 0L, 21600000L, false),
					new OperationRule(FeatureFlags.atbh(252806), PropertyKind.IfElse, -27273042329771L, -27273042329772L, -27273042329771L, false),
					new OperationRule(FeatureFlags.atbh(252822), PropertyKind.AddSubtract, -27273042329724L, 0L, -27273042329766L, false),
					new OperationRule(FeatureFlags.atbh(252830), PropertyKind.AddSubtract, -27273042329725L, 0L, -27273042329767L, false),
					new OperationRule(FeatureFlags.atbh(252838), PropertyKind.Modulo, -27273042329774L, -27273042329775L, 0L, false),
					new OperationRule(FeatureFlags.atbh(252846), PropertyKind.MultiplyDivide, -27273042329776L, 1L, 2L, false),
					new OperationRule(FeatureFlags.atbh(252854), PropertyKind.AddSubtract, -27273042329777L, 0L, -27273042329618L, false),
					new OperationRule(FeatureFlags.atbh(252862), PropertyKind.IfElse, -27273042329778L, -27273042329724L, -27273042329671L, false),
					new OperationRule(FeatureFlags.atbh(252872), PropertyKind.IfElse, -27273042329778L, -27273042329725L, -27273042329672L, false),
					new OperationRule(FeatureFlags.atbh(252882), PropertyKind.IfElse, -27273042329778L, -27273042329766L, -27273042329675L, false),
					new OperationRule(FeatureFlags.atbh(252892), PropertyKind.IfElse, -27273042329778L, -27273042329767L, -27273042329676L, false),
					new OperationRule(FeatureFlags.atbh(252902), PropertyKind.ArcTan, -27273042329722L, -27273042329723L, 0L, false),
					new OperationRule(FeatureFlags.atbh(252912), PropertyKind.AddSubtract, -27273042329783L, 21600000L, 0L, false),
					new OperationRule(FeatureFlags.atbh(252922), PropertyKind.IfElse, -27273042329783L, -27273042329783L, -27273042329784L, false),
					new OperationRule(FeatureFlags.atbh(252932), PropertyKind.AddSubtract, -27273042329785L, 0L, -27273042329616L, false),
					new OperationRule(FeatureFlags.atbh(252942), PropertyKind.AddSubtract, -27273042329786L, 21600000L, 0L, false),
					new OperationRule(FeatureFlags.atbh(252952), PropertyKind.IfElse, -27273042329786L, -27273042329786L, -27273042329787L, false),
					new OperationRule(FeatureFlags.atbh(252966), PropertyKind.Sine, -27273042329624L, -27273042329616L, 0L, false),
					new OperationRule(FeatureFlags.atbh(252976), PropertyKind.Cosine, -27273042329625L, -27273042329616L, 0L, false),
					new OperationRule(FeatureFlags.atbh(252986), PropertyKind.CosArcTan, -27273042329624L, -27273042329790L, -27273042329789L, false),
					new OperationRule(FeatureFlags.atbh(253002), PropertyKind.SinArcTan, -27273042329625L, -27273042329790L, -27273042329789L, false),
					new OperationRule(FeatureFlags.atbh(253018), PropertyKind.AddSubtract, -27273042329606L, -27273042329791L, 0L, false),
					new OperationRule(FeatureFlags.atbh(253026), PropertyKind.AddSubtract, -27273042329607L, -27273042329792L, 0L, false),
					new OperationRule(FeatureFlags.atbh(253034), PropertyKind.AddSubtract, -27273042329616L, 0L, -27273042329807L, false),
					new OperationRule(FeatureFlags.atbh(253042), PropertyKind.AddSubtract, -27273042329656L, -27273042329807L, 0L, false),
					new OperationRule(FeatureFlags.atbh(253050), PropertyKind.AddSubtract, -27273042329656L, -27273042329806L, 0L, false),
					new OperationRule(FeatureFlags.atbh(253058), PropertyKind.Cosine, -27273042329620L, 2700000L, 0L, false),
					new OperationRule(FeatureFlags.atbh(253068), PropertyKind.Sine, -27273042329621L, 2700000L, 0L, false),
					new OperationRule(FeatureFlags.atbh(253078), PropertyKind.AddSubtract, -27273042329606L, 0L, -27273042329798L, false),
					new OperationRule(FeatureFlags.atbh(253086), PropertyKind.AddSubtract, -27273042329606L, -27273042329798L, 0L, false),
					new OperationRule(FeatureFlags.atbh(253094), PropertyKind.AddSubtract, -27273042329607L, 0L, -27273042329799L, false),
					new OperationRule(FeatureFlags.atbh(253102), PropertyKind.AddSubtract, -27273042329607L, -27273042329799L, 0L, false),
					new OperationRule(FeatureFlags.atbh(253110), PropertyKind.MultiplyDivide, -27273042329602L, 1L, 2L, true),
					new OperationRule(FeatureFlags.atbh(253120), PropertyKind.MultiplyDivide, -27273042329603L, 1L, 2L, true),
					new OperationRule(FeatureFlags.atbh(253130), PropertyKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
					new OperationRule(FeatureFlags.atbh(253140), PropertyKind.MultiplyDivide, -27273042329601L, 1L, 4L, true)
				};
				// args is a second reference to the same rule array and is the name passed to the
				// builder below.
				OperationRule[] args = operations;
				// Four link entries of three long values each. The first two values of the second,
				// third and fourth entries also appear as coordinate pairs in the path segment
				// below. The second entry's last value, -27273042329656, also appears among the
				// arguments of several Sine and Cosine rules, so the same value reaches the
				// builder through more than one table.
				LinkEntry[] links = new LinkEntry[4]
				{
					new LinkEntry(-27273042329793L, -27273042329794L, -27273042329795L),
					new LinkEntry(-27273042329779L, -27273042329780L, -27273042329656L),
					new LinkEntry(-27273042329661L, -27273042329662L, -27273042329796L),
					new LinkEntry(-27273042329781L, -27273042329782L, -27273042329797L)
				};
				LinkEntry[] linkEntries = links;
				// Each StyleRule has a true flag, two triples of longs and two further values; a
				// triple can be filled with long.MaxValue throughout. The first two rules fill
				// only the second triple, the fourth fills only the first, and the third fills
				// both. Every filled triple repeats the second and third arguments of a Pin rule.
				// For example, the fourth rule's 27273042316905, 0, 25000 matches the first
				// operation rule's 0, 27273042316905, 25000. The first rule's last two values,
				// -27273042329661 and -27273042329662, are also the first two values of the third
				// link entry.
				StyleRule[] styles = new StyleRule[4]
				{
					new StyleRule(true, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902L, 0L, -27273042329654L, -27273042329661L, -27273042329662L),
					new StyleRule(true, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316904L, 0L, 21599999L, -27273042329667L, -27273042329668L),
					new StyleRule(true, 27273042316901L, 0L, -27273042329613L, 27273042316903L, 0L, 21599999L, -27273042329724L, -27273042329725L),
					new StyleRule(true, 27273042316905L, 0L, 25000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329675L, -27273042329676L)
				};
				StyleRule[] styleRules = styles;
				// A single segment with eight point kinds, from MoveTo to Close with two ArcTo
				// entries, and eighteen coordinate values. The first two coordinates,
				// -27273042329667 and -27273042329668, are the last two values of the second style
				// rule. The segment's remaining arguments are two zeros, PathFillMode.Normal and
				// two true flags.
				PathSegment[] segmentList = new PathSegment[1]
				{
					new PathSegment(new PointKind[8]
					{
						PointKind.MoveTo,
						PointKind.ArcTo,
						PointKind.LineTo,
						PointKind.LineTo,
						PointKind.LineTo,
						PointKind.LineTo,
						PointKind.ArcTo,
						PointKind.Close
					}, new long[18]
					{
						-27273042329667L,
						-27273042329668L,
						-27273042329620L,
						-27273042329621L,
						-27273042329616L,
						-27273042329788L,
						-27273042329779L,
						-27273042329780L,
						-27273042329661L,
						-27273042329662L,
						-27273042329781L,
						-27273042329782L,
						-27273042329766L,
						-27273042329767L,
						-27273042329622L,
						-27273042329623L,
						-27273042329770L,
						-27273042329773L
					}, 0L, 0L, PathFillMode.Normal, true, true)
				};
				PathSegment[] segments = segmentList;
				// The builder receives all five tables under their alias names, plus two PointPair
				// values built from four more longs, -27273042329800 to -27273042329803, paired as
				// shown.
				ShapeBuilder builder = new ShapeBuilder(values, args, linkEntries, styleRules, segments, new PointPair(-27273042329800L, -27273042329802L), new PointPair(-27273042329801L, -27273042329803L));
				// ApplySource is called once with RenderQuality.Default, after the builder is
				// constructed and before BuildPaths is asked for geometry.
				builder.ApplySource(RenderQuality.Default);
				// The drawing origin comes from inherited insets: TextInsetTop supplies x and
				// TextInsetRight supplies y.
				float x = TextInsetTop;
				float y = TextInsetRight;
				// Width and height come from two separate Format.Bounds() calls, and only the size
				// of each result is used, not its position. With insets of 4 and 6 and bounds of
				// 200 by 100, the rectangle is (4, 6, 200, 100).
				RectangleF widthBounds = Format.Bounds();
				float width = widthBounds.Width;
				RectangleF heightBounds = Format.Bounds();
				float height = heightBounds.Height;
				RectangleF rect = new RectangleF(x, y, width, height);
				// The current smoothing mode is read through imethod_54 and held here so it can be
				// given back to imethod_55 when drawing ends. Until then every fill, outline and
				// the text are drawn with AntiAlias.
				System.Drawing.Drawing2D.SmoothingMode smoothingMode = Graphics.imethod_54();
				Graphics.imethod_55(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
				// One pen is built from the format's stroke before the loop and shared by every
				// path's outline.
				Pen pen = DiagramRenderer.CreateLinePen(Format.Stroke());
				// BuildPaths receives the rectangle's position and size and can return several
				// paths; each one is filled and stroked on its own below.
				System.Drawing.Drawing2D.GraphicsPath[] paths = builder.BuildPaths(rect.X, rect.Y, rect.Width, rect.Height);
				int pathCount = paths.Length;
				// With no paths the method returns here, so the base text is not drawn either.
				if (pathCount == 0)
				{
					return;
				}
				// Paths are drawn in the order BuildPaths returned them. Where two paths overlap,
				// a later path's fill covers the earlier path's outline.
				for (int i = 0; i < pathCount; i++)
				{
					// The fill is skipped when the format style reports none, and the style is
					// fetched again for each path. For example, three paths with a style of none
					// and a non-empty stroke give three outlines and no fills.
					if (!Format.Style().GetIsNone())
					{
						// A new brush is made for each path from the style and that path, since
						// CreatePathBrush takes the path as an argument.
						Brush brush = DiagramRenderer.CreatePathBrush(Format.Style(), paths[i]);
						Graphics.FillPath(brush, paths[i]);
					}
					// The outline is drawn after the fill, so it lies on top of it. An empty
					// stroke skips only the outline; the fill still appears.
					if (!Format.Stroke().IsEmpty())
					{
						// imethod_18 receives the pen shared by all paths and the current path.
						Graphics.imethod_18(pen, paths[i]);
					}
				}
				// Text is drawn after all paths, so it sits above their fills and outlines and is
				// still drawn under the AntiAlias setting.
				base.DrawText();
				// Gives back to imethod_55 the smoothing mode saved before drawing began.
				Graphics.imethod_55(smoothingMode);
			}
		}
	}
}
