/*
 * Builds named groups of cell styles for a workbook. Each BuildXLayer method creates a fixed array
 * of fresh CellStyle objects, then gives each one some of these: bold text, values set by theme
 * index plus a fraction, a solid fill, and border edges whose strings come from
 * FeatureFlags.GetString ids. It then wraps the styles in a Group named by another FeatureFlags
 * string and owned by workbook.GetOwner(). Each group maps BoneId keys to styles, with the value 1
 * on every placement. The methods share no state, so each call returns an independent group and
 * they can be called in any order or more than once.
 */
using ahc;
using bty;
using Config2;
using Formatting3;
using Groups2;
using jg;
using Runtime2;

namespace Game.Animation
{
	internal partial class ClipFactory
	{
		/// <summary>
		/// Returns a 13-style group whose key set differs from the other five builders. It places
		/// SecondRowStripe, LastColumn, FirstRowSubheading and SecondRowSubheading, and has no
		/// FirstRowStripe, ThirdSubtotalColumn or ThirdColumnSubheading. Most of its values use
		/// theme index 9 or 1, and theme 9 appears in no other method here.
		/// </summary>
		internal static Group BuildBaseLayer(Workbook2 workbook)
		{
			CellStyle style;
			// The length 13 must equal the number of AddPlacement calls below, because every slot
			// from 0 to 12 is placed exactly once. Adding a style means growing this array and
			// adding a placement, or the new slot stays null or is never used.
			CellStyle[] styles = new CellStyle[13];

			style = new CellStyle(workbook);
			styles[0] = style;
			// styles[0] sets border edges 4, 5 and 0, and styles[1] sets edges 3, 5 and 0, both
			// with theme 1 and the same fraction. Each border call draws its own string id, so two
			// styles with equal colours still pass different strings.
			style.ApplyBorderEdgeValue(4, FeatureFlags.GetString(712964), ValueKind.Theme, 1, 0.499984740745262);
			style.ApplyBorderEdgeValue(5, FeatureFlags.GetString(712980), ValueKind.Theme, 1, 0.499984740745262);
			style.ApplyBorderEdgeValue(0, FeatureFlags.GetString(712996), ValueKind.Theme, 1, 0.499984740745262);

			style = new CellStyle(workbook);
			styles[1] = style;
			style.ApplyBorderEdgeValue(3, FeatureFlags.GetString(713012), ValueKind.Theme, 1, 0.499984740745262);
			style.ApplyBorderEdgeValue(5, FeatureFlags.GetString(713028), ValueKind.Theme, 1, 0.499984740745262);
			style.ApplyBorderEdgeValue(0, FeatureFlags.GetString(713044), ValueKind.Theme, 1, 0.499984740745262);

			style = new CellStyle(workbook);
			styles[2] = style;
			// Bold styles in this file always pair SetBold(true) with a slot-0 value whose
			// fraction is 0d. Only the theme index changes: 1 here, 0 in styles[10] and
			// styles[11].
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 1, 0d);

			style = new CellStyle(workbook);
			styles[3] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 1, 0d);
			// In every style of this file that has a fill, SetFillPattern(Solid) is followed by
			// slots 1 and 2 set to identical arguments. A change to one of the pair therefore
			// usually needs the same change to the other.
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 9, 0.5999938962981048);
			style.SetEdgeValue(2, ValueKind.Theme, 9, 0.5999938962981048);
			// styles[3] is the only bold style in this method that also has a border, a single
			// edge-0 border in theme 9 with a lighter fraction than its fill.
			style.ApplyBorderEdgeValue(0, FeatureFlags.GetString(713060), ValueKind.Theme, 9, 0.7999816888943144);

			// styles[4] and styles[5] have identical settings apart from their string ids, yet
			// stay separate objects. A later change to one leaves the other's placement untouched.
			style = new CellStyle(workbook);
			styles[4] = style;
			style.ApplyBorderEdgeValue(5, FeatureFlags.GetString(713076), ValueKind.Theme, 9, 0.7999816888943144);

			style = new CellStyle(workbook);
			styles[5] = style;
			style.ApplyBorderEdgeValue(5, FeatureFlags.GetString(713092), ValueKind.Theme, 9, 0.7999816888943144);

			// styles[6] repeats styles[3] without the edge-0 border, so BlankRow gets the bold
			// fill but not the border that ThirdRowSubheading gets.
			style = new CellStyle(workbook);
			styles[6] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 1, 0d);
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 9, 0.5999938962981048);
			style.SetEdgeValue(2, ValueKind.Theme, 9, 0.5999938962981048);

			// styles[7] and styles[8] both set edges 3 and 4 with theme 9 at the same fraction.
			// They end up on LastColumn and FirstColumn respectively.
			style = new CellStyle(workbook);
			styles[7] = style;
			style.ApplyBorderEdgeValue(3, FeatureFlags.GetString(713108), ValueKind.Theme, 9, 0.3999755851924192);
			style.ApplyBorderEdgeValue(4, FeatureFlags.GetString(713120), ValueKind.Theme, 9, 0.3999755851924192);

			style = new CellStyle(workbook);
			styles[8] = style;
			style.ApplyBorderEdgeValue(3, FeatureFlags.GetString(713132), ValueKind.Theme, 9, 0.3999755851924192);
			style.ApplyBorderEdgeValue(4, FeatureFlags.GetString(713144), ValueKind.Theme, 9, 0.3999755851924192);

			// styles[9] borders edges 5 and 0 at a different fraction (0.5999…) than the edge-3/4
			// pair above (0.3999…). This is the style placed on SecondRowStripe.
			style = new CellStyle(workbook);
			styles[9] = style;
			style.ApplyBorderEdgeValue(5, FeatureFlags.GetString(713156), ValueKind.Theme, 9, 0.5999938962981048);
			style.ApplyBorderEdgeValue(0, FeatureFlags.GetString(713168), ValueKind.Theme, 9, 0.5999938962981048);

			// styles[10] and styles[11] are identical: bold, slot 0 on theme 0, and a solid fill
			// on theme 1. They go to GrandTotal and FirstHeaderCell.
			style = new CellStyle(workbook);
			styles[10] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 0, 0d);
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 1, 0.249977111117893);
			style.SetEdgeValue(2, ValueKind.Theme, 1, 0.249977111117893);

			style = new CellStyle(workbook);
			styles[11] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 0, 0d);
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 1, 0.249977111117893);
			style.SetEdgeValue(2, ValueKind.Theme, 1, 0.249977111117893);

			// styles[12] is the only style here that sets all four border edges (3, 4, 5, 0) as
			// well as a fill and a slot-0 value. It becomes the WholeTable entry.
			style = new CellStyle(workbook);
			styles[12] = style;
			style.SetEdgeValue(0, ValueKind.Theme, 1, 0d);
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 9, 0.7999816888943144);
			style.SetEdgeValue(2, ValueKind.Theme, 9, 0.7999816888943144);
			style.ApplyBorderEdgeValue(3, FeatureFlags.GetString(713180), ValueKind.Theme, 1, 0.499984740745262);
			style.ApplyBorderEdgeValue(4, FeatureFlags.GetString(713196), ValueKind.Theme, 1, 0.499984740745262);
			style.ApplyBorderEdgeValue(5, FeatureFlags.GetString(713212), ValueKind.Theme, 1, 0.499984740745262);
			style.ApplyBorderEdgeValue(0, FeatureFlags.GetString(713228), ValueKind.Theme, 1, 0.499984740745262);

			// The group takes workbook.GetOwner() rather than the workbook itself, while every
			// CellStyle above was built from the workbook directly.
			Group group = new Group(workbook.GetOwner(), FeatureFlags.GetString(713244));
			// Placements run from styles[12] down to styles[0], so the array index is the reverse
			// of the call order. Reordering the array means remapping these lines too, or keys
			// silently receive other styles.
			group.AddPlacement(BoneId.WholeTable, 1, styles[12]);
			group.AddPlacement(BoneId.FirstHeaderCell, 1, styles[11]);
			group.AddPlacement(BoneId.GrandTotal, 1, styles[10]);
			group.AddPlacement(BoneId.SecondRowStripe, 1, styles[9]);
			group.AddPlacement(BoneId.FirstColumn, 1, styles[8]);
			group.AddPlacement(BoneId.LastColumn, 1, styles[7]);
			group.AddPlacement(BoneId.BlankRow, 1, styles[6]);
			group.AddPlacement(BoneId.FirstRowSubheading, 1, styles[5]);
			group.AddPlacement(BoneId.SecondRowSubheading, 1, styles[4]);
			group.AddPlacement(BoneId.ThirdRowSubheading, 1, styles[3]);
			group.AddPlacement(BoneId.PageFieldLabels, 1, styles[2]);
			group.AddPlacement(BoneId.HeaderRow, 1, styles[1]);
			group.AddPlacement(BoneId.TotalRow, 1, styles[0]);
			return group;
		}

		/// <summary>
		/// Returns an 11-style group whose key set and slot layout match BuildRunLayer,
		/// BuildJumpLayer, BuildCrouchLayer and BuildAttackLayer. Unlike them, its borders and
		/// WholeTable fill use theme 0 with negative fractions, and its fills use theme 1, not one
		/// per-method theme index.
		/// </summary>
		internal static Group BuildWalkLayer(Workbook2 workbook)
		{
			CellStyle style;
			// The length 11 matches the 11 placements at the end, one per slot.
			CellStyle[] styles = new CellStyle[11];

			// styles[0], styles[1] and styles[4] carry identical bold settings but are distinct
			// instances, one each for HeaderRow, PageFieldLabels and BlankRow.
			style = new CellStyle(workbook);
			styles[0] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 0, 0d);

			style = new CellStyle(workbook);
			styles[1] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 0, 0d);

			style = new CellStyle(workbook);
			styles[2] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 0, 0d);
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 1, 0.499984740745262);
			style.SetEdgeValue(2, ValueKind.Theme, 1, 0.499984740745262);
			// The only theme-4 value in this method is the edge-0 border on styles[2]. Every other
			// border here uses theme 0.
			style.ApplyBorderEdgeValue(0, FeatureFlags.GetString(713280), ValueKind.Theme, 4, 0.7999816888943144);

			style = new CellStyle(workbook);
			styles[3] = style;
			// Borders in this method pass negative fractions, for example -0.3499… on styles[3],
			// where BuildBaseLayer passes positive ones.
			style.ApplyBorderEdgeValue(0, FeatureFlags.GetString(713292), ValueKind.Theme, 0, -0.3499862666707358);

			style = new CellStyle(workbook);
			styles[4] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 0, 0d);

			style = new CellStyle(workbook);
			styles[5] = style;
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 1, 0.499984740745262);
			style.SetEdgeValue(2, ValueKind.Theme, 1, 0.499984740745262);
			// styles[5] is the one style in this method with all four border edges. Its fill uses
			// theme 1 at 0.4999…, the same as styles[2], and it is placed on ThirdSubtotalColumn.
			style.ApplyBorderEdgeValue(3, FeatureFlags.GetString(713304), ValueKind.Theme, 0, -0.3499862666707358);
			style.ApplyBorderEdgeValue(4, FeatureFlags.GetString(713316), ValueKind.Theme, 0, -0.3499862666707358);
			style.ApplyBorderEdgeValue(5, FeatureFlags.GetString(713328), ValueKind.Theme, 0, -0.3499862666707358);
			style.ApplyBorderEdgeValue(0, FeatureFlags.GetString(713340), ValueKind.Theme, 0, -0.3499862666707358);

			style = new CellStyle(workbook);
			styles[6] = style;
			// styles[6] borders edges 3 and 4 at -0.2499…, whereas styles[5] and styles[7] use
			// -0.3499…. It goes to FirstColumn.
			style.ApplyBorderEdgeValue(3, FeatureFlags.GetString(713352), ValueKind.Theme, 0, -0.249977111117893);
			style.ApplyBorderEdgeValue(4, FeatureFlags.GetString(713364), ValueKind.Theme, 0, -0.249977111117893);

			style = new CellStyle(workbook);
			styles[7] = style;
			style.ApplyBorderEdgeValue(5, FeatureFlags.GetString(713376), ValueKind.Theme, 0, -0.3499862666707358);
			style.ApplyBorderEdgeValue(0, FeatureFlags.GetString(713388), ValueKind.Theme, 0, -0.3499862666707358);

			style = new CellStyle(workbook);
			styles[8] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 0, 0d);
			style.SetFillPattern(BorderStyle2.Solid);
			// styles[8] and styles[9] share fill arguments theme 1 with 0d and go to GrandTotal
			// and FirstHeaderCell. Editing one leaves the other as is.
			style.SetEdgeValue(1, ValueKind.Theme, 1, 0d);
			style.SetEdgeValue(2, ValueKind.Theme, 1, 0d);

			style = new CellStyle(workbook);
			styles[9] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 0, 0d);
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 1, 0d);
			style.SetEdgeValue(2, ValueKind.Theme, 1, 0d);

			style = new CellStyle(workbook);
			styles[10] = style;
			// styles[10] is the only style in this method with a nonzero fraction in slot 0
			// (-0.1499…). Its fill is on theme 0 at -0.4499…, and it becomes WholeTable.
			style.SetEdgeValue(0, ValueKind.Theme, 0, -0.1499984740745262);
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 0, -0.4499954222235786);
			style.SetEdgeValue(2, ValueKind.Theme, 0, -0.4499954222235786);

			// The group name comes from its own FeatureFlags id, separate from the border ids
			// above. Placements then go in from styles[10] down to styles[0].
			Group group = new Group(workbook.GetOwner(), FeatureFlags.GetString(713400));
			group.AddPlacement(BoneId.WholeTable, 1, styles[10]);
			group.AddPlacement(BoneId.FirstHeaderCell, 1, styles[9]);
			group.AddPlacement(BoneId.GrandTotal, 1, styles[8]);
			group.AddPlacement(BoneId.FirstRowStripe, 1, styles[7]);
			group.AddPlacement(BoneId.FirstColumn, 1, styles[6]);
			group.AddPlacement(BoneId.ThirdSubtotalColumn, 1, styles[5]);
			group.AddPlacement(BoneId.BlankRow, 1, styles[4]);
			group.AddPlacement(BoneId.ThirdColumnSubheading, 1, styles[3]);
			group.AddPlacement(BoneId.ThirdRowSubheading, 1, styles[2]);
			group.AddPlacement(BoneId.PageFieldLabels, 1, styles[1]);
			group.AddPlacement(BoneId.HeaderRow, 1, styles[0]);
			return group;
		}

		/// <summary>
		/// Returns an 11-style group with the same keys, slot order and bold layout as
		/// BuildWalkLayer. Its per-group colour is theme index 4, used for the fills of slots 2, 5
		/// and 10 and for every border.
		/// </summary>
		internal static Group BuildRunLayer(Workbook2 workbook)
		{
			CellStyle style;
			CellStyle[] styles = new CellStyle[11];

			style = new CellStyle(workbook);
			styles[0] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 0, 0d);

			style = new CellStyle(workbook);
			styles[1] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 0, 0d);

			style = new CellStyle(workbook);
			styles[2] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 0, 0d);
			style.SetFillPattern(BorderStyle2.Solid);
			// Slots 1 and 2 of styles[2] and styles[5] use theme 4 at -0.2499…, where the borders
			// of the same theme use 0.3999….
			style.SetEdgeValue(1, ValueKind.Theme, 4, -0.249977111117893);
			style.SetEdgeValue(2, ValueKind.Theme, 4, -0.249977111117893);

			style = new CellStyle(workbook);
			styles[3] = style;
			// A single edge-0 border gives ThirdColumnSubheading its line. The other bordered
			// styles here set two or four edges.
			style.ApplyBorderEdgeValue(0, FeatureFlags.GetString(713436), ValueKind.Theme, 4, 0.3999755851924192);

			style = new CellStyle(workbook);
			styles[4] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 0, 0d);

			style = new CellStyle(workbook);
			styles[5] = style;
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 4, -0.249977111117893);
			style.SetEdgeValue(2, ValueKind.Theme, 4, -0.249977111117893);
			// styles[5] sets all four border edges on top of the same fill as styles[2]. Its four
			// string ids are distinct, so the edges can differ even though the colour arguments
			// match.
			style.ApplyBorderEdgeValue(3, FeatureFlags.GetString(713448), ValueKind.Theme, 4, 0.3999755851924192);
			style.ApplyBorderEdgeValue(4, FeatureFlags.GetString(713460), ValueKind.Theme, 4, 0.3999755851924192);
			style.ApplyBorderEdgeValue(5, FeatureFlags.GetString(713472), ValueKind.Theme, 4, 0.3999755851924192);
			style.ApplyBorderEdgeValue(0, FeatureFlags.GetString(713484), ValueKind.Theme, 4, 0.3999755851924192);

			style = new CellStyle(workbook);
			styles[6] = style;
			style.ApplyBorderEdgeValue(3, FeatureFlags.GetString(713496), ValueKind.Theme, 4, 0.3999755851924192);
			style.ApplyBorderEdgeValue(4, FeatureFlags.GetString(713508), ValueKind.Theme, 4, 0.3999755851924192);

			style = new CellStyle(workbook);
			styles[7] = style;
			style.ApplyBorderEdgeValue(5, FeatureFlags.GetString(713520), ValueKind.Theme, 4, 0.3999755851924192);
			style.ApplyBorderEdgeValue(0, FeatureFlags.GetString(713532), ValueKind.Theme, 4, 0.3999755851924192);

			// styles[8] and styles[9] use theme 1 with 0d for their fill rather than theme 4. Only
			// slots 2, 5 and 10 follow the per-method theme.
			style = new CellStyle(workbook);
			styles[8] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 0, 0d);
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 1, 0d);
			style.SetEdgeValue(2, ValueKind.Theme, 1, 0d);

			style = new CellStyle(workbook);
			styles[9] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 0, 0d);
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 1, 0d);
			style.SetEdgeValue(2, ValueKind.Theme, 1, 0d);

			style = new CellStyle(workbook);
			styles[10] = style;
			// WholeTable sets slot 0 to theme 4 at 0.7999…, with a fill on theme 4 at 0d. Slot 0
			// and the fill thus share a theme index but not a fraction.
			style.SetEdgeValue(0, ValueKind.Theme, 4, 0.7999816888943144);
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 4, 0d);
			style.SetEdgeValue(2, ValueKind.Theme, 4, 0d);

			// The placement list here is identical to BuildWalkLayer's, so a key changed in one
			// builder is not carried over to the other.
			Group group = new Group(workbook.GetOwner(), FeatureFlags.GetString(713544));
			group.AddPlacement(BoneId.WholeTable, 1, styles[10]);
			group.AddPlacement(BoneId.FirstHeaderCell, 1, styles[9]);
			group.AddPlacement(BoneId.GrandTotal, 1, styles[8]);
			group.AddPlacement(BoneId.FirstRowStripe, 1, styles[7]);
			group.AddPlacement(BoneId.FirstColumn, 1, styles[6]);
			group.AddPlacement(BoneId.ThirdSubtotalColumn, 1, styles[5]);
			group.AddPlacement(BoneId.BlankRow, 1, styles[4]);
			group.AddPlacement(BoneId.ThirdColumnSubheading, 1, styles[3]);
			group.AddPlacement(BoneId.ThirdRowSubheading, 1, styles[2]);
			group.AddPlacement(BoneId.PageFieldLabels, 1, styles[1]);
			group.AddPlacement(BoneId.HeaderRow, 1, styles[0]);
			return group;
		}

		/// <summary>
		/// Same structure as BuildRunLayer with theme index 5 in place of 4 everywhere except
		/// slot-0 text values and the theme-1 fills of styles[8] and styles[9]. The fractions and
		/// string-id positions line up one for one.
		/// </summary>
		internal static Group BuildJumpLayer(Workbook2 workbook)
		{
			CellStyle style;
			CellStyle[] styles = new CellStyle[11];

			style = new CellStyle(workbook);
			styles[0] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 0, 0d);

			style = new CellStyle(workbook);
			styles[1] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 0, 0d);

			style = new CellStyle(workbook);
			styles[2] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 0, 0d);
			style.SetFillPattern(BorderStyle2.Solid);
			// The styles[2] fill uses theme 5 at -0.2499…. The fill of styles[5] further down must
			// keep the same pair for the two to match.
			style.SetEdgeValue(1, ValueKind.Theme, 5, -0.249977111117893);
			style.SetEdgeValue(2, ValueKind.Theme, 5, -0.249977111117893);

			style = new CellStyle(workbook);
			styles[3] = style;
			style.ApplyBorderEdgeValue(0, FeatureFlags.GetString(713580), ValueKind.Theme, 5, 0.3999755851924192);

			style = new CellStyle(workbook);
			styles[4] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 0, 0d);

			style = new CellStyle(workbook);
			styles[5] = style;
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 5, -0.249977111117893);
			style.SetEdgeValue(2, ValueKind.Theme, 5, -0.249977111117893);
			// styles[5] sets edges 3, 4, 5 and 0, each with its own string id, all with theme 5 at
			// 0.3999….
			style.ApplyBorderEdgeValue(3, FeatureFlags.GetString(713592), ValueKind.Theme, 5, 0.3999755851924192);
			style.ApplyBorderEdgeValue(4, FeatureFlags.GetString(713604), ValueKind.Theme, 5, 0.3999755851924192);
			style.ApplyBorderEdgeValue(5, FeatureFlags.GetString(713616), ValueKind.Theme, 5, 0.3999755851924192);
			style.ApplyBorderEdgeValue(0, FeatureFlags.GetString(713628), ValueKind.Theme, 5, 0.3999755851924192);

			style = new CellStyle(workbook);
			styles[6] = style;
			style.ApplyBorderEdgeValue(3, FeatureFlags.GetString(713640), ValueKind.Theme, 5, 0.3999755851924192);
			style.ApplyBorderEdgeValue(4, FeatureFlags.GetString(713652), ValueKind.Theme, 5, 0.3999755851924192);

			style = new CellStyle(workbook);
			styles[7] = style;
			style.ApplyBorderEdgeValue(5, FeatureFlags.GetString(713664), ValueKind.Theme, 5, 0.3999755851924192);
			style.ApplyBorderEdgeValue(0, FeatureFlags.GetString(713676), ValueKind.Theme, 5, 0.3999755851924192);

			style = new CellStyle(workbook);
			styles[8] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 0, 0d);
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 1, 0d);
			style.SetEdgeValue(2, ValueKind.Theme, 1, 0d);

			style = new CellStyle(workbook);
			styles[9] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 0, 0d);
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 1, 0d);
			style.SetEdgeValue(2, ValueKind.Theme, 1, 0d);

			style = new CellStyle(workbook);
			styles[10] = style;
			// WholeTable sets slot 0 to theme 5 at 0.7999… and fills with theme 5 at 0d.
			style.SetEdgeValue(0, ValueKind.Theme, 5, 0.7999816888943144);
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 5, 0d);
			style.SetEdgeValue(2, ValueKind.Theme, 5, 0d);

			// Placements again run from slot 10 down to slot 0 against the same BoneId keys as the
			// Run and Walk builders.
			Group group = new Group(workbook.GetOwner(), FeatureFlags.GetString(713688));
			group.AddPlacement(BoneId.WholeTable, 1, styles[10]);
			group.AddPlacement(BoneId.FirstHeaderCell, 1, styles[9]);
			group.AddPlacement(BoneId.GrandTotal, 1, styles[8]);
			group.AddPlacement(BoneId.FirstRowStripe, 1, styles[7]);
			group.AddPlacement(BoneId.FirstColumn, 1, styles[6]);
			group.AddPlacement(BoneId.ThirdSubtotalColumn, 1, styles[5]);
			group.AddPlacement(BoneId.BlankRow, 1, styles[4]);
			group.AddPlacement(BoneId.ThirdColumnSubheading, 1, styles[3]);
			group.AddPlacement(BoneId.ThirdRowSubheading, 1, styles[2]);
			group.AddPlacement(BoneId.PageFieldLabels, 1, styles[1]);
			group.AddPlacement(BoneId.HeaderRow, 1, styles[0]);
			return group;
		}

		/// <summary>
		/// Same slot layout and keys as BuildRunLayer, with theme index 6 as the per-group colour
		/// for the fills of slots 2, 5 and 10 and for all borders.
		/// </summary>
		internal static Group BuildCrouchLayer(Workbook2 workbook)
		{
			CellStyle style;
			CellStyle[] styles = new CellStyle[11];

			style = new CellStyle(workbook);
			styles[0] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 0, 0d);

			style = new CellStyle(workbook);
			styles[1] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 0, 0d);

			style = new CellStyle(workbook);
			styles[2] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 0, 0d);
			style.SetFillPattern(BorderStyle2.Solid);
			// styles[2] is bold with a solid theme-6 fill at -0.2499…. It is placed on
			// ThirdRowSubheading.
			style.SetEdgeValue(1, ValueKind.Theme, 6, -0.249977111117893);
			style.SetEdgeValue(2, ValueKind.Theme, 6, -0.249977111117893);

			style = new CellStyle(workbook);
			styles[3] = style;
			style.ApplyBorderEdgeValue(0, FeatureFlags.GetString(713724), ValueKind.Theme, 6, 0.3999755851924192);

			style = new CellStyle(workbook);
			styles[4] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 0, 0d);

			style = new CellStyle(workbook);
			styles[5] = style;
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 6, -0.249977111117893);
			style.SetEdgeValue(2, ValueKind.Theme, 6, -0.249977111117893);
			// The four-edge border on styles[5] uses theme 6 at 0.3999…, matching the two-edge
			// borders on styles[6] and styles[7].
			style.ApplyBorderEdgeValue(3, FeatureFlags.GetString(713736), ValueKind.Theme, 6, 0.3999755851924192);
			style.ApplyBorderEdgeValue(4, FeatureFlags.GetString(713748), ValueKind.Theme, 6, 0.3999755851924192);
			style.ApplyBorderEdgeValue(5, FeatureFlags.GetString(713760), ValueKind.Theme, 6, 0.3999755851924192);
			style.ApplyBorderEdgeValue(0, FeatureFlags.GetString(713772), ValueKind.Theme, 6, 0.3999755851924192);

			style = new CellStyle(workbook);
			styles[6] = style;
			style.ApplyBorderEdgeValue(3, FeatureFlags.GetString(713784), ValueKind.Theme, 6, 0.3999755851924192);
			style.ApplyBorderEdgeValue(4, FeatureFlags.GetString(713796), ValueKind.Theme, 6, 0.3999755851924192);

			style = new CellStyle(workbook);
			styles[7] = style;
			style.ApplyBorderEdgeValue(5, FeatureFlags.GetString(713808), ValueKind.Theme, 6, 0.3999755851924192);
			style.ApplyBorderEdgeValue(0, FeatureFlags.GetString(713820), ValueKind.Theme, 6, 0.3999755851924192);

			style = new CellStyle(workbook);
			styles[8] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 0, 0d);
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 1, 0d);
			style.SetEdgeValue(2, ValueKind.Theme, 1, 0d);

			style = new CellStyle(workbook);
			styles[9] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 0, 0d);
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 1, 0d);
			style.SetEdgeValue(2, ValueKind.Theme, 1, 0d);

			style = new CellStyle(workbook);
			styles[10] = style;
			// Slot 0 of WholeTable here is theme 6 at 0.7999…, over a theme-6 fill at 0d.
			style.SetEdgeValue(0, ValueKind.Theme, 6, 0.7999816888943144);
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 6, 0d);
			style.SetEdgeValue(2, ValueKind.Theme, 6, 0d);

			// Each builder reads a different FeatureFlags id for its group name, so the groups can
			// be told apart by name.
			Group group = new Group(workbook.GetOwner(), FeatureFlags.GetString(713832));
			group.AddPlacement(BoneId.WholeTable, 1, styles[10]);
			group.AddPlacement(BoneId.FirstHeaderCell, 1, styles[9]);
			group.AddPlacement(BoneId.GrandTotal, 1, styles[8]);
			group.AddPlacement(BoneId.FirstRowStripe, 1, styles[7]);
			group.AddPlacement(BoneId.FirstColumn, 1, styles[6]);
			group.AddPlacement(BoneId.ThirdSubtotalColumn, 1, styles[5]);
			group.AddPlacement(BoneId.BlankRow, 1, styles[4]);
			group.AddPlacement(BoneId.ThirdColumnSubheading, 1, styles[3]);
			group.AddPlacement(BoneId.ThirdRowSubheading, 1, styles[2]);
			group.AddPlacement(BoneId.PageFieldLabels, 1, styles[1]);
			group.AddPlacement(BoneId.HeaderRow, 1, styles[0]);
			return group;
		}

		/// <summary>
		/// Same slot layout and keys as BuildRunLayer, with theme index 7 as the per-group colour
		/// for the fills of slots 2, 5 and 10 and for all borders.
		/// </summary>
		internal static Group BuildAttackLayer(Workbook2 workbook)
		{
			CellStyle style;
			CellStyle[] styles = new CellStyle[11];

			style = new CellStyle(workbook);
			styles[0] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 0, 0d);

			style = new CellStyle(workbook);
			styles[1] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 0, 0d);

			style = new CellStyle(workbook);
			styles[2] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 0, 0d);
			style.SetFillPattern(BorderStyle2.Solid);
			// The styles[2] fill uses theme 7 at -0.2499…. Slot-0 text stays on theme 0 like in
			// every bold style here.
			style.SetEdgeValue(1, ValueKind.Theme, 7, -0.249977111117893);
			style.SetEdgeValue(2, ValueKind.Theme, 7, -0.249977111117893);

			style = new CellStyle(workbook);
			styles[3] = style;
			style.ApplyBorderEdgeValue(0, FeatureFlags.GetString(713868), ValueKind.Theme, 7, 0.3999755851924192);

			style = new CellStyle(workbook);
			styles[4] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 0, 0d);

			style = new CellStyle(workbook);
			styles[5] = style;
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 7, -0.249977111117893);
			style.SetEdgeValue(2, ValueKind.Theme, 7, -0.249977111117893);
			// styles[5] combines the theme-7 fill with four theme-7 borders. It is the only
			// four-edge style in this method.
			style.ApplyBorderEdgeValue(3, FeatureFlags.GetString(713880), ValueKind.Theme, 7, 0.3999755851924192);
			style.ApplyBorderEdgeValue(4, FeatureFlags.GetString(713892), ValueKind.Theme, 7, 0.3999755851924192);
			style.ApplyBorderEdgeValue(5, FeatureFlags.GetString(713904), ValueKind.Theme, 7, 0.3999755851924192);
			style.ApplyBorderEdgeValue(0, FeatureFlags.GetString(713916), ValueKind.Theme, 7, 0.3999755851924192);

			style = new CellStyle(workbook);
			styles[6] = style;
			style.ApplyBorderEdgeValue(3, FeatureFlags.GetString(713928), ValueKind.Theme, 7, 0.3999755851924192);
			style.ApplyBorderEdgeValue(4, FeatureFlags.GetString(713940), ValueKind.Theme, 7, 0.3999755851924192);

			style = new CellStyle(workbook);
			styles[7] = style;
			style.ApplyBorderEdgeValue(5, FeatureFlags.GetString(713952), ValueKind.Theme, 7, 0.3999755851924192);
			style.ApplyBorderEdgeValue(0, FeatureFlags.GetString(713964), ValueKind.Theme, 7, 0.3999755851924192);

			style = new CellStyle(workbook);
			styles[8] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 0, 0d);
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 1, 0d);
			style.SetEdgeValue(2, ValueKind.Theme, 1, 0d);

			style = new CellStyle(workbook);
			styles[9] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 0, 0d);
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 1, 0d);
			style.SetEdgeValue(2, ValueKind.Theme, 1, 0d);

			style = new CellStyle(workbook);
			styles[10] = style;
			// WholeTable sets slot 0 to theme 7 at 0.7999… over a solid theme-7 fill at 0d.
			style.SetEdgeValue(0, ValueKind.Theme, 7, 0.7999816888943144);
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 7, 0d);
			style.SetEdgeValue(2, ValueKind.Theme, 7, 0d);

			// The final builder follows the same placement order, styles[10] to styles[0], so each
			// index keeps the key it has in the Run, Jump and Crouch builders.
			Group group = new Group(workbook.GetOwner(), FeatureFlags.GetString(713976));
			group.AddPlacement(BoneId.WholeTable, 1, styles[10]);
			group.AddPlacement(BoneId.FirstHeaderCell, 1, styles[9]);
			group.AddPlacement(BoneId.GrandTotal, 1, styles[8]);
			group.AddPlacement(BoneId.FirstRowStripe, 1, styles[7]);
			group.AddPlacement(BoneId.FirstColumn, 1, styles[6]);
			group.AddPlacement(BoneId.ThirdSubtotalColumn, 1, styles[5]);
			group.AddPlacement(BoneId.BlankRow, 1, styles[4]);
			group.AddPlacement(BoneId.ThirdColumnSubheading, 1, styles[3]);
			group.AddPlacement(BoneId.ThirdRowSubheading, 1, styles[2]);
			group.AddPlacement(BoneId.PageFieldLabels, 1, styles[1]);
			group.AddPlacement(BoneId.HeaderRow, 1, styles[0]);
			return group;
		}
	}
}
