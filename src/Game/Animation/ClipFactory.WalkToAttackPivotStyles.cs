/*
 * Six static methods each build a new set of CellStyle objects for the given workbook and wrap
 * them in a new Group that maps each style to a BoneId. Every method follows the same path. It
 * creates a style, stores it in the next array slot, and sets some mix of bold, solid fill,
 * theme-based edge values, border values and font properties on it. It then builds the Group from
 * workbook.GetOwner() and a FeatureFlags.atbh value, and adds one placement per slot from the
 * highest index down to zero. No state is shared between methods or calls, so each call returns an
 * independent Group. CreateRunClip matches CreateJumpClip, and CreateCrouchClip matches
 * CreateAttackClip, except for the theme index passed and the atbh arguments.
 */
using Runtime2;
using ahc;
using Config2;
using bty;
using jg;
using Formatting3;
using Groups2;

namespace Game.Animation
{
	internal partial class ClipFactory
	{
		/// <summary>
		/// Builds a 13-style Group. Compared with CreateRunClip, its placements use FirstTotalCell
		/// and ThirdColumnSubheading in place of ThirdSubtotalColumn and PageFieldValues, so
		/// ThirdRowSubheading and PageFieldLabels sit one slot lower, at styles[3] and styles[2].
		/// Most theme values here use theme index 4. A new Group and new styles are created on
		/// every call, so a caller that needs a single shared instance must keep the result.
		/// </summary>
		internal static Group CreateWalkClip(Workbook2 workbook)
		{
			// The one local is rebound to each new CellStyle in turn. Each style is stored in the
			// array right after it is created, so the calls that follow configure the object
			// already held in that slot.
			CellStyle style = null;
			// Thirteen slots, one for each AddPlacement call below. The array size, the creation
			// blocks and the placement list must change together, or a slot is passed as null or a
			// style goes unused.
			CellStyle[] styles = new CellStyle[13];
			style = new CellStyle(workbook);
			styles[0] = style;
			// A border value is set from a slot number (5 and 0 here), a FeatureFlags.atbh value,
			// the theme kind, theme index 4 and a double. styles[0] and styles[1] match except for
			// their atbh arguments.
			style.ApplyBorderEdgeValue(5, FeatureFlags.atbh(725384), ValueKind.Theme, 4, 0.7999816888943144);
			style.ApplyBorderEdgeValue(0, FeatureFlags.atbh(725396), ValueKind.Theme, 4, 0.7999816888943144);
			style = new CellStyle(workbook);
			styles[1] = style;
			style.ApplyBorderEdgeValue(5, FeatureFlags.atbh(725408), ValueKind.Theme, 4, 0.7999816888943144);
			style.ApplyBorderEdgeValue(0, FeatureFlags.atbh(725420), ValueKind.Theme, 4, 0.7999816888943144);
			style = new CellStyle(workbook);
			styles[2] = style;
			// Solid fill comes before edge slots 1 and 2. Wherever edge slots 1 and 2 are set in
			// this file, they get the same theme index and the same double as each other.
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 4, 0.7999816888943144);
			style.SetEdgeValue(2, ValueKind.Theme, 4, 0.7999816888943144);
			// This is the only border in this method that passes 0d as its double. Every other
			// theme-4 border here carries a non-zero value.
			style.ApplyBorderEdgeValue(0, FeatureFlags.atbh(725432), ValueKind.Theme, 4, 0d);
			style = new CellStyle(workbook);
			styles[3] = style;
			// styles[3] mixes a theme-0 edge 0 and theme-4 fill edges with two borders. The slot-0
			// border uses a different double (0.7999816888943144) from the fill and slot-7 border
			// (0.3999755851924192).
			style.SetEdgeValue(0, ValueKind.Theme, 0, 0d);
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 4, 0.3999755851924192);
			style.SetEdgeValue(2, ValueKind.Theme, 4, 0.3999755851924192);
			style.ApplyBorderEdgeValue(0, FeatureFlags.atbh(725444), ValueKind.Theme, 4, 0.7999816888943144);
			style.ApplyBorderEdgeValue(7, FeatureFlags.atbh(725456), ValueKind.Theme, 4, 0.3999755851924192);
			style = new CellStyle(workbook);
			styles[4] = style;
			style.ApplyBorderEdgeValue(0, FeatureFlags.atbh(725468), ValueKind.Theme, 4, 0.5999938962981048);
			style = new CellStyle(workbook);
			styles[5] = style;
			// Bold is set through the object that Properties() returns. In this method only styles
			// 5, 6, 7 and 10 are bold.
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 1, 0d);
			style.SetFillPattern(BorderStyle2.Solid);
			// Fill edges here use theme index 0 with a negative double, while edge 0 above uses
			// theme index 1 with 0d.
			style.SetEdgeValue(1, ValueKind.Theme, 0, -0.1499984740745262);
			style.SetEdgeValue(2, ValueKind.Theme, 0, -0.1499984740745262);
			style = new CellStyle(workbook);
			styles[6] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 0, 0d);
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 4, 0.3999755851924192);
			style.SetEdgeValue(2, ValueKind.Theme, 4, 0.3999755851924192);
			style = new CellStyle(workbook);
			styles[7] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 0, 0d);
			style = new CellStyle(workbook);
			styles[8] = style;
			// Every theme-4 value in styles[8] through styles[11] uses -0.249977111117893.
			// Everywhere else in this method, theme index 4 is paired with zero or a positive
			// double.
			style.ApplyBorderEdgeValue(3, FeatureFlags.atbh(725480), ValueKind.Theme, 4, -0.249977111117893);
			style.ApplyBorderEdgeValue(4, FeatureFlags.atbh(725492), ValueKind.Theme, 4, -0.249977111117893);
			style = new CellStyle(workbook);
			styles[9] = style;
			style.ApplyBorderEdgeValue(5, FeatureFlags.atbh(725504), ValueKind.Theme, 4, -0.249977111117893);
			style.ApplyBorderEdgeValue(0, FeatureFlags.atbh(725516), ValueKind.Theme, 4, -0.249977111117893);
			style.ApplyBorderEdgeValue(7, FeatureFlags.atbh(725528), ValueKind.Theme, 4, -0.249977111117893);
			style = new CellStyle(workbook);
			styles[10] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 1, 0d);
			// styles[10] is bold, with edge 0 on theme index 1, and adds only a slot-5 border.
			style.ApplyBorderEdgeValue(5, FeatureFlags.atbh(725540), ValueKind.Theme, 4, -0.249977111117893);
			style = new CellStyle(workbook);
			styles[11] = style;
			style.SetEdgeValue(0, ValueKind.Theme, 0, 0d);
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 4, -0.249977111117893);
			style.SetEdgeValue(2, ValueKind.Theme, 4, -0.249977111117893);
			style.ApplyBorderEdgeValue(7, FeatureFlags.atbh(725556), ValueKind.Theme, 4, -0.249977111117893);
			style = new CellStyle(workbook);
			styles[12] = style;
			style.SetEdgeValue(0, ValueKind.Theme, 1, 0d);
			// styles[12] (WholeTable) has edge 0 on theme index 1 and a single slot-7 border. That
			// border uses the same double as the borders of styles[0] and styles[1].
			style.ApplyBorderEdgeValue(7, FeatureFlags.atbh(725568), ValueKind.Theme, 4, 0.7999816888943144);
			// The Group is built from the workbook's owner, not the workbook itself, with a
			// FeatureFlags.atbh value whose argument differs from every one used for the styles.
			Group group = new Group(workbook.GetOwner(), FeatureFlags.atbh(725580));
			// Placements run from styles[12] down to styles[0], so each BoneId's array index is
			// the reverse of its position in this list. Every placement passes 1 as its middle
			// argument. If a creation block moves without its index changing here, the wrong style
			// attaches to a BoneId.
			group.AddPlacement(BoneId.WholeTable, 1, styles[12]);
			group.AddPlacement(BoneId.FirstHeaderCell, 1, styles[11]);
			group.AddPlacement(BoneId.GrandTotalColumn, 1, styles[10]);
			group.AddPlacement(BoneId.FirstRowStripe, 1, styles[9]);
			group.AddPlacement(BoneId.FirstColumn, 1, styles[8]);
			group.AddPlacement(BoneId.FirstTotalCell, 1, styles[7]);
			group.AddPlacement(BoneId.BlankRow, 1, styles[6]);
			group.AddPlacement(BoneId.FirstColumnSubheading, 1, styles[5]);
			group.AddPlacement(BoneId.ThirdColumnSubheading, 1, styles[4]);
			group.AddPlacement(BoneId.ThirdRowSubheading, 1, styles[3]);
			group.AddPlacement(BoneId.PageFieldLabels, 1, styles[2]);
			group.AddPlacement(BoneId.HeaderRow, 1, styles[1]);
			group.AddPlacement(BoneId.TotalRow, 1, styles[0]);
			return group;
		}

		/// <summary>
		/// Builds a 13-style Group in the same layout as CreateJumpClip, where every theme index 8
		/// here becomes 9 and each method has its own atbh arguments. Nothing links the two
		/// methods, so an edit to one is not carried over to the other.
		/// </summary>
		internal static Group CreateRunClip(Workbook2 workbook)
		{
			CellStyle style = null;
			CellStyle[] styles = new CellStyle[13];
			style = new CellStyle(workbook);
			styles[0] = style;
			// styles[0] and styles[1] differ only in their atbh arguments. Each has slot-5 and
			// slot-0 borders on theme index 1 with 0d.
			style.ApplyBorderEdgeValue(5, FeatureFlags.atbh(725618), ValueKind.Theme, 1, 0d);
			style.ApplyBorderEdgeValue(0, FeatureFlags.atbh(725630), ValueKind.Theme, 1, 0d);
			style = new CellStyle(workbook);
			styles[1] = style;
			style.ApplyBorderEdgeValue(5, FeatureFlags.atbh(725642), ValueKind.Theme, 1, 0d);
			style.ApplyBorderEdgeValue(0, FeatureFlags.atbh(725654), ValueKind.Theme, 1, 0d);
			style = new CellStyle(workbook);
			styles[2] = style;
			// Slots 2 to 5 are bold styles whose edge-0 double alternates between 0d and
			// 0.499984740745262 on theme index 1. Slots 2 and 4 are configured identically, as are
			// 3 and 5, but each is a separate object.
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 1, 0d);
			style = new CellStyle(workbook);
			styles[3] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 1, 0.499984740745262);
			style = new CellStyle(workbook);
			styles[4] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 1, 0d);
			style = new CellStyle(workbook);
			styles[5] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 1, 0.499984740745262);
			style = new CellStyle(workbook);
			styles[6] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 1, 0d);
			// styles[6] adds one slot-0 border on theme index 8 to the bold, theme-1 edge pattern
			// of styles[2] and styles[4].
			style.ApplyBorderEdgeValue(0, FeatureFlags.atbh(725666), ValueKind.Theme, 8, 0.5999938962981048);
			style = new CellStyle(workbook);
			styles[7] = style;
			style.SetEdgeValue(0, ValueKind.Theme, 1, 0d);
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 8, 0.5999938962981048);
			style.SetEdgeValue(2, ValueKind.Theme, 8, 0.5999938962981048);
			// styles[7] borders slots 3, 4 and 5 with 0.3999755851924192, below its
			// 0.5999938962981048 fill. styles[8], [9] and [12] instead pair a 0.7999816888943144
			// fill with 0.5999938962981048 borders.
			style.ApplyBorderEdgeValue(3, FeatureFlags.atbh(725678), ValueKind.Theme, 8, 0.3999755851924192);
			style.ApplyBorderEdgeValue(4, FeatureFlags.atbh(725690), ValueKind.Theme, 8, 0.3999755851924192);
			style.ApplyBorderEdgeValue(5, FeatureFlags.atbh(725702), ValueKind.Theme, 8, 0.3999755851924192);
			style = new CellStyle(workbook);
			styles[8] = style;
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 8, 0.7999816888943144);
			style.SetEdgeValue(2, ValueKind.Theme, 8, 0.7999816888943144);
			style.ApplyBorderEdgeValue(3, FeatureFlags.atbh(725714), ValueKind.Theme, 8, 0.5999938962981048);
			style.ApplyBorderEdgeValue(4, FeatureFlags.atbh(725726), ValueKind.Theme, 8, 0.5999938962981048);
			style = new CellStyle(workbook);
			styles[9] = style;
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 8, 0.7999816888943144);
			style.SetEdgeValue(2, ValueKind.Theme, 8, 0.7999816888943144);
			style.ApplyBorderEdgeValue(5, FeatureFlags.atbh(725738), ValueKind.Theme, 8, 0.5999938962981048);
			style.ApplyBorderEdgeValue(0, FeatureFlags.atbh(725750), ValueKind.Theme, 8, 0.5999938962981048);
			style = new CellStyle(workbook);
			styles[10] = style;
			style.SetEdgeValue(0, ValueKind.Theme, 0, 0d);
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 1, 0d);
			style.SetEdgeValue(2, ValueKind.Theme, 1, 0d);
			// styles[10] and styles[11] match except for their atbh arguments: edge 0 on theme 0,
			// solid fill on theme 1, and three font properties in slots 3, 4 and 8, each taking a
			// FeatureFlags.atbh value.
			style.SetFontProperty(3, FeatureFlags.atbh(725762));
			style.SetFontProperty(4, FeatureFlags.atbh(725774));
			style.SetFontProperty(8, FeatureFlags.atbh(725786));
			style = new CellStyle(workbook);
			styles[11] = style;
			style.SetEdgeValue(0, ValueKind.Theme, 0, 0d);
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 1, 0d);
			style.SetEdgeValue(2, ValueKind.Theme, 1, 0d);
			style.SetFontProperty(3, FeatureFlags.atbh(725798));
			style.SetFontProperty(4, FeatureFlags.atbh(725810));
			style.SetFontProperty(8, FeatureFlags.atbh(725822));
			style = new CellStyle(workbook);
			styles[12] = style;
			style.SetEdgeValue(0, ValueKind.Theme, 1, 0d);
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 8, 0.7999816888943144);
			style.SetEdgeValue(2, ValueKind.Theme, 8, 0.7999816888943144);
			style.ApplyBorderEdgeValue(3, FeatureFlags.atbh(725834), ValueKind.Theme, 8, 0.5999938962981048);
			style.ApplyBorderEdgeValue(4, FeatureFlags.atbh(725846), ValueKind.Theme, 8, 0.5999938962981048);
			// In this method only styles[12] has a slot-8 border, set alongside its slot-3 and
			// slot-4 borders.
			style.ApplyBorderEdgeValue(8, FeatureFlags.atbh(725858), ValueKind.Theme, 8, 0.5999938962981048);
			Group group = new Group(workbook.GetOwner(), FeatureFlags.atbh(725870));
			// The order is the same descending one as CreateWalkClip. Here styles[7] goes to
			// ThirdSubtotalColumn and styles[2] to PageFieldValues.
			group.AddPlacement(BoneId.WholeTable, 1, styles[12]);
			group.AddPlacement(BoneId.FirstHeaderCell, 1, styles[11]);
			group.AddPlacement(BoneId.GrandTotalColumn, 1, styles[10]);
			group.AddPlacement(BoneId.FirstRowStripe, 1, styles[9]);
			group.AddPlacement(BoneId.FirstColumn, 1, styles[8]);
			group.AddPlacement(BoneId.ThirdSubtotalColumn, 1, styles[7]);
			group.AddPlacement(BoneId.BlankRow, 1, styles[6]);
			group.AddPlacement(BoneId.FirstColumnSubheading, 1, styles[5]);
			group.AddPlacement(BoneId.ThirdRowSubheading, 1, styles[4]);
			group.AddPlacement(BoneId.PageFieldLabels, 1, styles[3]);
			group.AddPlacement(BoneId.PageFieldValues, 1, styles[2]);
			group.AddPlacement(BoneId.HeaderRow, 1, styles[1]);
			group.AddPlacement(BoneId.TotalRow, 1, styles[0]);
			return group;
		}

		/// <summary>
		/// Builds the same 13-style layout as CreateRunClip, with theme index 9 wherever that
		/// method uses 8, and its own FeatureFlags.atbh arguments for every border, font property
		/// and the Group itself.
		/// </summary>
		internal static Group CreateJumpClip(Workbook2 workbook)
		{
			CellStyle style = null;
			CellStyle[] styles = new CellStyle[13];
			style = new CellStyle(workbook);
			styles[0] = style;
			style.ApplyBorderEdgeValue(5, FeatureFlags.atbh(725910), ValueKind.Theme, 1, 0d);
			style.ApplyBorderEdgeValue(0, FeatureFlags.atbh(725922), ValueKind.Theme, 1, 0d);
			style = new CellStyle(workbook);
			styles[1] = style;
			style.ApplyBorderEdgeValue(5, FeatureFlags.atbh(725934), ValueKind.Theme, 1, 0d);
			style.ApplyBorderEdgeValue(0, FeatureFlags.atbh(725946), ValueKind.Theme, 1, 0d);
			style = new CellStyle(workbook);
			styles[2] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 1, 0d);
			style = new CellStyle(workbook);
			styles[3] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 1, 0.499984740745262);
			style = new CellStyle(workbook);
			styles[4] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 1, 0d);
			style = new CellStyle(workbook);
			styles[5] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 1, 0.499984740745262);
			style = new CellStyle(workbook);
			styles[6] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 1, 0d);
			// As in CreateRunClip, styles[6] is the bold theme-1 style plus a single slot-0
			// border, here on theme index 9.
			style.ApplyBorderEdgeValue(0, FeatureFlags.atbh(725958), ValueKind.Theme, 9, 0.5999938962981048);
			style = new CellStyle(workbook);
			styles[7] = style;
			style.SetEdgeValue(0, ValueKind.Theme, 1, 0d);
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 9, 0.5999938962981048);
			style.SetEdgeValue(2, ValueKind.Theme, 9, 0.5999938962981048);
			// The slot-3, slot-4 and slot-5 borders on styles[7] use 0.3999755851924192. The fills
			// and borders of styles[8], [9] and [12] use 0.7999816888943144 and
			// 0.5999938962981048.
			style.ApplyBorderEdgeValue(3, FeatureFlags.atbh(725970), ValueKind.Theme, 9, 0.3999755851924192);
			style.ApplyBorderEdgeValue(4, FeatureFlags.atbh(725982), ValueKind.Theme, 9, 0.3999755851924192);
			style.ApplyBorderEdgeValue(5, FeatureFlags.atbh(725994), ValueKind.Theme, 9, 0.3999755851924192);
			style = new CellStyle(workbook);
			styles[8] = style;
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 9, 0.7999816888943144);
			style.SetEdgeValue(2, ValueKind.Theme, 9, 0.7999816888943144);
			style.ApplyBorderEdgeValue(3, FeatureFlags.atbh(726006), ValueKind.Theme, 9, 0.5999938962981048);
			style.ApplyBorderEdgeValue(4, FeatureFlags.atbh(726018), ValueKind.Theme, 9, 0.5999938962981048);
			style = new CellStyle(workbook);
			styles[9] = style;
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 9, 0.7999816888943144);
			style.SetEdgeValue(2, ValueKind.Theme, 9, 0.7999816888943144);
			style.ApplyBorderEdgeValue(5, FeatureFlags.atbh(726030), ValueKind.Theme, 9, 0.5999938962981048);
			style.ApplyBorderEdgeValue(0, FeatureFlags.atbh(726042), ValueKind.Theme, 9, 0.5999938962981048);
			style = new CellStyle(workbook);
			styles[10] = style;
			style.SetEdgeValue(0, ValueKind.Theme, 0, 0d);
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 1, 0d);
			style.SetEdgeValue(2, ValueKind.Theme, 1, 0d);
			// Font property slots 3, 4 and 8 match those in CreateRunClip. Only the atbh arguments
			// differ.
			style.SetFontProperty(3, FeatureFlags.atbh(726054));
			style.SetFontProperty(4, FeatureFlags.atbh(726066));
			style.SetFontProperty(8, FeatureFlags.atbh(726078));
			style = new CellStyle(workbook);
			styles[11] = style;
			style.SetEdgeValue(0, ValueKind.Theme, 0, 0d);
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 1, 0d);
			style.SetEdgeValue(2, ValueKind.Theme, 1, 0d);
			style.SetFontProperty(3, FeatureFlags.atbh(726090));
			style.SetFontProperty(4, FeatureFlags.atbh(726102));
			style.SetFontProperty(8, FeatureFlags.atbh(726114));
			style = new CellStyle(workbook);
			styles[12] = style;
			style.SetEdgeValue(0, ValueKind.Theme, 1, 0d);
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 9, 0.7999816888943144);
			style.SetEdgeValue(2, ValueKind.Theme, 9, 0.7999816888943144);
			style.ApplyBorderEdgeValue(3, FeatureFlags.atbh(726126), ValueKind.Theme, 9, 0.5999938962981048);
			style.ApplyBorderEdgeValue(4, FeatureFlags.atbh(726138), ValueKind.Theme, 9, 0.5999938962981048);
			style.ApplyBorderEdgeValue(8, FeatureFlags.atbh(726150), ValueKind.Theme, 9, 0.5999938962981048);
			// The Group takes the workbook owner and its own atbh value, as in the other methods.
			Group group = new Group(workbook.GetOwner(), FeatureFlags.atbh(726162));
			// The BoneId list and slot order are identical to CreateRunClip, so the two Groups
			// differ only in the styles' theme index and atbh values.
			group.AddPlacement(BoneId.WholeTable, 1, styles[12]);
			group.AddPlacement(BoneId.FirstHeaderCell, 1, styles[11]);
			group.AddPlacement(BoneId.GrandTotalColumn, 1, styles[10]);
			group.AddPlacement(BoneId.FirstRowStripe, 1, styles[9]);
			group.AddPlacement(BoneId.FirstColumn, 1, styles[8]);
			group.AddPlacement(BoneId.ThirdSubtotalColumn, 1, styles[7]);
			group.AddPlacement(BoneId.BlankRow, 1, styles[6]);
			group.AddPlacement(BoneId.FirstColumnSubheading, 1, styles[5]);
			group.AddPlacement(BoneId.ThirdRowSubheading, 1, styles[4]);
			group.AddPlacement(BoneId.PageFieldLabels, 1, styles[3]);
			group.AddPlacement(BoneId.PageFieldValues, 1, styles[2]);
			group.AddPlacement(BoneId.HeaderRow, 1, styles[1]);
			group.AddPlacement(BoneId.TotalRow, 1, styles[0]);
			return group;
		}

		/// <summary>
		/// Builds a 10-style Group keyed to SecondColumnStripe, SecondRowStripe and LastColumn,
		/// with no FirstRowStripe, FirstColumn, PageField or TotalRow placements. Every theme index
		/// here is 0 or 1. Theme-1 edge values are 0d or 0.499984740745262, theme-0 fills are
		/// negative and theme-0 borders are 0d.
		/// </summary>
		internal static Group CreateIdleClip(Workbook2 workbook)
		{
			CellStyle style = null;
			// Ten slots for ten placements. Changing one count without the other leaves a null
			// placement or an unused style.
			CellStyle[] styles = new CellStyle[10];
			style = new CellStyle(workbook);
			styles[0] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 1, 0.499984740745262);
			style.SetFillPattern(BorderStyle2.Solid);
			// Fill edges on theme index 0 use -0.249977111117893 here and in styles 4 to 6, while
			// styles[9] uses -0.1499984740745262.
			style.SetEdgeValue(1, ValueKind.Theme, 0, -0.249977111117893);
			style.SetEdgeValue(2, ValueKind.Theme, 0, -0.249977111117893);
			style = new CellStyle(workbook);
			styles[1] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 1, 0d);
			// styles[1], [2] and [3] are identical bold styles with a theme-1, 0d edge 0. Each is
			// still a distinct instance, so each placement holds its own object.
			style = new CellStyle(workbook);
			styles[2] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 1, 0d);
			style = new CellStyle(workbook);
			styles[3] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 1, 0d);
			style = new CellStyle(workbook);
			styles[4] = style;
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 0, -0.249977111117893);
			style.SetEdgeValue(2, ValueKind.Theme, 0, -0.249977111117893);
			// styles[4] and styles[5] are identical fill-only styles, later placed at LastColumn
			// and SecondRowStripe.
			style = new CellStyle(workbook);
			styles[5] = style;
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 0, -0.249977111117893);
			style.SetEdgeValue(2, ValueKind.Theme, 0, -0.249977111117893);
			style = new CellStyle(workbook);
			// styles[6] repeats the configuration of styles[0] exactly: bold, theme-1 edge 0 at
			// 0.499984740745262, and theme-0 fill.
			styles[6] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 1, 0.499984740745262);
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 0, -0.249977111117893);
			style.SetEdgeValue(2, ValueKind.Theme, 0, -0.249977111117893);
			style = new CellStyle(workbook);
			styles[7] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 1, 0.499984740745262);
			style = new CellStyle(workbook);
			styles[8] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 1, 0.499984740745262);
			// styles[8] has the method's only slot-0 border, and styles[9] its only slot-8 border.
			// Both use theme index 0 with 0d.
			style.ApplyBorderEdgeValue(0, FeatureFlags.atbh(726202), ValueKind.Theme, 0, 0d);
			style = new CellStyle(workbook);
			styles[9] = style;
			style.SetEdgeValue(0, ValueKind.Theme, 1, 0.499984740745262);
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 0, -0.1499984740745262);
			style.SetEdgeValue(2, ValueKind.Theme, 0, -0.1499984740745262);
			style.ApplyBorderEdgeValue(8, FeatureFlags.atbh(726214), ValueKind.Theme, 0, 0d);
			// The Group is built the same way as in the 13-style methods, and only its atbh
			// argument differs.
			Group group = new Group(workbook.GetOwner(), FeatureFlags.atbh(726226));
			// Placements again run from the last slot down. WholeTable gets styles[9] and
			// HeaderRow gets styles[0].
			group.AddPlacement(BoneId.WholeTable, 1, styles[9]);
			group.AddPlacement(BoneId.FirstHeaderCell, 1, styles[8]);
			group.AddPlacement(BoneId.GrandTotalColumn, 1, styles[7]);
			group.AddPlacement(BoneId.SecondColumnStripe, 1, styles[6]);
			group.AddPlacement(BoneId.SecondRowStripe, 1, styles[5]);
			group.AddPlacement(BoneId.LastColumn, 1, styles[4]);
			group.AddPlacement(BoneId.BlankRow, 1, styles[3]);
			group.AddPlacement(BoneId.FirstColumnSubheading, 1, styles[2]);
			group.AddPlacement(BoneId.ThirdRowSubheading, 1, styles[1]);
			group.AddPlacement(BoneId.HeaderRow, 1, styles[0]);
			return group;
		}

		/// <summary>
		/// Uses the slot layout and placement list of CreateIdleClip, but edge 0 on the bold styles
		/// and every fill use theme index 4 in place of Idle's themes 1 and 0. CreateAttackClip
		/// repeats this method with theme index 5.
		/// </summary>
		internal static Group CreateCrouchClip(Workbook2 workbook)
		{
			CellStyle style = null;
			CellStyle[] styles = new CellStyle[10];
			style = new CellStyle(workbook);
			styles[0] = style;
			style.Properties().SetBold(true);
			// On theme index 4, edge 0 gets -0.249977111117893 and the fills get
			// 0.5999938962981048. styles[9] alone uses 0.7999816888943144 for its fill.
			style.SetEdgeValue(0, ValueKind.Theme, 4, -0.249977111117893);
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 4, 0.5999938962981048);
			style.SetEdgeValue(2, ValueKind.Theme, 4, 0.5999938962981048);
			style = new CellStyle(workbook);
			styles[1] = style;
			// Slots 1 to 3 keep theme index 1 with 0d for edge 0, unlike the theme-4 edges on
			// slots 0, 6, 7, 8 and 9.
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 1, 0d);
			style = new CellStyle(workbook);
			styles[2] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 1, 0d);
			style = new CellStyle(workbook);
			styles[3] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 1, 0d);
			style = new CellStyle(workbook);
			styles[4] = style;
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 4, 0.5999938962981048);
			style.SetEdgeValue(2, ValueKind.Theme, 4, 0.5999938962981048);
			style = new CellStyle(workbook);
			styles[5] = style;
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 4, 0.5999938962981048);
			style.SetEdgeValue(2, ValueKind.Theme, 4, 0.5999938962981048);
			style = new CellStyle(workbook);
			styles[6] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 4, -0.249977111117893);
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 4, 0.5999938962981048);
			style.SetEdgeValue(2, ValueKind.Theme, 4, 0.5999938962981048);
			style = new CellStyle(workbook);
			styles[7] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 4, -0.249977111117893);
			style = new CellStyle(workbook);
			styles[8] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 4, -0.249977111117893);
			// The slot-0 border here and the slot-8 border on styles[9] stay on theme index 0 with
			// 0d, even though the rest of the method uses theme 4.
			style.ApplyBorderEdgeValue(0, FeatureFlags.atbh(726266), ValueKind.Theme, 0, 0d);
			style = new CellStyle(workbook);
			styles[9] = style;
			style.SetEdgeValue(0, ValueKind.Theme, 4, -0.249977111117893);
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 4, 0.7999816888943144);
			style.SetEdgeValue(2, ValueKind.Theme, 4, 0.7999816888943144);
			style.ApplyBorderEdgeValue(8, FeatureFlags.atbh(726278), ValueKind.Theme, 0, 0d);
			// The Group comes from the workbook owner and this method's own atbh value.
			Group group = new Group(workbook.GetOwner(), FeatureFlags.atbh(726290));
			// The BoneId list and descending slot order are identical to CreateIdleClip and
			// CreateAttackClip.
			group.AddPlacement(BoneId.WholeTable, 1, styles[9]);
			group.AddPlacement(BoneId.FirstHeaderCell, 1, styles[8]);
			group.AddPlacement(BoneId.GrandTotalColumn, 1, styles[7]);
			group.AddPlacement(BoneId.SecondColumnStripe, 1, styles[6]);
			group.AddPlacement(BoneId.SecondRowStripe, 1, styles[5]);
			group.AddPlacement(BoneId.LastColumn, 1, styles[4]);
			group.AddPlacement(BoneId.BlankRow, 1, styles[3]);
			group.AddPlacement(BoneId.FirstColumnSubheading, 1, styles[2]);
			group.AddPlacement(BoneId.ThirdRowSubheading, 1, styles[1]);
			group.AddPlacement(BoneId.HeaderRow, 1, styles[0]);
			return group;
		}

		/// <summary>
		/// Matches CreateCrouchClip line for line, except that theme index 5 replaces 4 and the
		/// atbh arguments differ. Editing one method leaves the other unchanged.
		/// </summary>
		internal static Group CreateAttackClip(Workbook2 workbook)
		{
			CellStyle style = null;
			CellStyle[] styles = new CellStyle[10];
			style = new CellStyle(workbook);
			styles[0] = style;
			style.Properties().SetBold(true);
			// Bold styles 0, 6, 7 and 8, plus the WholeTable style, take edge 0 on theme 5 with
			// -0.249977111117893. Fills use 0.5999938962981048, except styles[9], which uses
			// 0.7999816888943144.
			style.SetEdgeValue(0, ValueKind.Theme, 5, -0.249977111117893);
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 5, 0.5999938962981048);
			style.SetEdgeValue(2, ValueKind.Theme, 5, 0.5999938962981048);
			style = new CellStyle(workbook);
			styles[1] = style;
			style.Properties().SetBold(true);
			// styles[1] to styles[3] are identical bold theme-1 styles, each its own object.
			style.SetEdgeValue(0, ValueKind.Theme, 1, 0d);
			style = new CellStyle(workbook);
			styles[2] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 1, 0d);
			style = new CellStyle(workbook);
			styles[3] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 1, 0d);
			style = new CellStyle(workbook);
			styles[4] = style;
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 5, 0.5999938962981048);
			style.SetEdgeValue(2, ValueKind.Theme, 5, 0.5999938962981048);
			style = new CellStyle(workbook);
			styles[5] = style;
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 5, 0.5999938962981048);
			style.SetEdgeValue(2, ValueKind.Theme, 5, 0.5999938962981048);
			style = new CellStyle(workbook);
			styles[6] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 5, -0.249977111117893);
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 5, 0.5999938962981048);
			style.SetEdgeValue(2, ValueKind.Theme, 5, 0.5999938962981048);
			style = new CellStyle(workbook);
			styles[7] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 5, -0.249977111117893);
			style = new CellStyle(workbook);
			styles[8] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ValueKind.Theme, 5, -0.249977111117893);
			// Both borders in this method stay on theme index 0 with 0d, as in the Idle and Crouch
			// layouts.
			style.ApplyBorderEdgeValue(0, FeatureFlags.atbh(726330), ValueKind.Theme, 0, 0d);
			style = new CellStyle(workbook);
			styles[9] = style;
			style.SetEdgeValue(0, ValueKind.Theme, 5, -0.249977111117893);
			style.SetFillPattern(BorderStyle2.Solid);
			style.SetEdgeValue(1, ValueKind.Theme, 5, 0.7999816888943144);
			style.SetEdgeValue(2, ValueKind.Theme, 5, 0.7999816888943144);
			style.ApplyBorderEdgeValue(8, FeatureFlags.atbh(726342), ValueKind.Theme, 0, 0d);
			// The Group comes from the workbook owner and its own atbh value, and the styles are
			// added below.
			Group group = new Group(workbook.GetOwner(), FeatureFlags.atbh(726354));
			// The placement order matches CreateIdleClip and CreateCrouchClip, with the highest
			// slot going to WholeTable and slot 0 to HeaderRow.
			group.AddPlacement(BoneId.WholeTable, 1, styles[9]);
			group.AddPlacement(BoneId.FirstHeaderCell, 1, styles[8]);
			group.AddPlacement(BoneId.GrandTotalColumn, 1, styles[7]);
			group.AddPlacement(BoneId.SecondColumnStripe, 1, styles[6]);
			group.AddPlacement(BoneId.SecondRowStripe, 1, styles[5]);
			group.AddPlacement(BoneId.LastColumn, 1, styles[4]);
			group.AddPlacement(BoneId.BlankRow, 1, styles[3]);
			group.AddPlacement(BoneId.FirstColumnSubheading, 1, styles[2]);
			group.AddPlacement(BoneId.ThirdRowSubheading, 1, styles[1]);
			group.AddPlacement(BoneId.HeaderRow, 1, styles[0]);
			return group;
		}
	}
}
