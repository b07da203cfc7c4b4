/*
 * Builds named placement groups for limb and torso rigs at several levels, each from a fresh set
 * of cell styles created against the given workbook. Every builder follows the same path: it
 * allocates a fixed-size style array, creates and configures the styles in index order, then
 * creates a group on the workbook's owner and attaches each style to one bone, from the highest
 * array slot down to slot 0. The limb builders for levels 6 to 9 share one ten-style layout and
 * the torso builders for levels 5 to 7 share one thirteen-style layout. Within a family, builders
 * differ only in the level number passed to the edge-value calls, the label strings and the group
 * name. Nothing is kept between calls, so each call returns a new group holding new style objects.
 */
namespace Game.Animation
{
	internal partial class ClipFactory
	{
		/// <summary>
		/// Creates ten styles and maps them onto ten bones. Because style starts as null, CellStyle
		/// is a reference type. Each new style is stored in the array before it is configured, so
		/// the calls that follow act on the stored element, and the local only points at the newest
		/// style. Unlike levels 7 to 9, the label texts and the group name come from
		/// Config2.FeatureFlags.atbh calls with fixed integer arguments, not from literals.
		/// </summary>
		internal static Groups2.Group BuildLimbRigLevel6(Runtime2.Workbook2 workbook)
		{
			Formatting3.CellStyle style = null;
			// The length must equal the number of styles created below. Adding an eleventh style
			// without growing the array throws IndexOutOfRangeException at its store.
			Formatting3.CellStyle[] styles = new Formatting3.CellStyle[10];
			style = new Formatting3.CellStyle(workbook);
			styles[0] = style;
			// Style 0 receives exactly the same calls as style 6, so a change meant for both has
			// to be made in both places.
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 6, -0.249977111117893);
			// In every style in this file, SetFillPattern comes directly before the edge 1 and
			// edge 2 calls, and that pair always gets the same number and value; keep the two
			// matched when editing a fill.
			style.SetFillPattern(bty.BorderStyle2.REPEAT);
			style.SetEdgeValue(1, ahc.ValueKind.maximum, 6, 0.5999938962981048);
			style.SetEdgeValue(2, ahc.ValueKind.maximum, 6, 0.5999938962981048);
			style = new Formatting3.CellStyle(workbook);
			styles[1] = style;
			// Styles 1, 2 and 3 are configured identically: bold plus an edge-0 call with 1 and 0,
			// which does not follow the level number. They are still three distinct instances, one
			// for each bone they are placed on.
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 1, 0);
			style = new Formatting3.CellStyle(workbook);
			styles[2] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 1, 0);
			style = new Formatting3.CellStyle(workbook);
			styles[3] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 1, 0);
			style = new Formatting3.CellStyle(workbook);
			styles[4] = style;
			// Styles 4 and 5 get only the fill and the shared pair value, with no bold and no
			// edge-0 call.
			style.SetFillPattern(bty.BorderStyle2.REPEAT);
			style.SetEdgeValue(1, ahc.ValueKind.maximum, 6, 0.5999938962981048);
			style.SetEdgeValue(2, ahc.ValueKind.maximum, 6, 0.5999938962981048);
			style = new Formatting3.CellStyle(workbook);
			styles[5] = style;
			style.SetFillPattern(bty.BorderStyle2.REPEAT);
			style.SetEdgeValue(1, ahc.ValueKind.maximum, 6, 0.5999938962981048);
			style.SetEdgeValue(2, ahc.ValueKind.maximum, 6, 0.5999938962981048);
			style = new Formatting3.CellStyle(workbook);
			styles[6] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 6, -0.249977111117893);
			style.SetFillPattern(bty.BorderStyle2.REPEAT);
			style.SetEdgeValue(1, ahc.ValueKind.maximum, 6, 0.5999938962981048);
			style.SetEdgeValue(2, ahc.ValueKind.maximum, 6, 0.5999938962981048);
			style = new Formatting3.CellStyle(workbook);
			styles[7] = style;
			// Style 7 is style 0 without the fill pattern or the edge 1 and edge 2 values.
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 6, -0.249977111117893);
			style = new Formatting3.CellStyle(workbook);
			styles[8] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 6, -0.249977111117893);
			// The label on style 8 goes on edge index 0. Its last two arguments are 0 and 0, not
			// the level number and the edge-0 value set just above.
			style.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(726394), ahc.ValueKind.maximum, 0, 0);
			style = new Formatting3.CellStyle(workbook);
			styles[9] = style;
			// Style 9 is the only style in this method whose fill value is 0.7999816888943144
			// rather than 0.5999938962981048. It also has no SetBold(true) call.
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 6, -0.249977111117893);
			style.SetFillPattern(bty.BorderStyle2.REPEAT);
			style.SetEdgeValue(1, ahc.ValueKind.maximum, 6, 0.7999816888943144);
			style.SetEdgeValue(2, ahc.ValueKind.maximum, 6, 0.7999816888943144);
			// Labels in the limb builders use only edge indices 0 and 8: style 8 takes index 0 and
			// style 9 takes index 8.
			style.ApplyBorderEdgeValue(8, Config2.FeatureFlags.atbh(726406), ahc.ValueKind.maximum, 0, 0);
			// The group is created on the owner returned by the workbook, while the styles were
			// created against the workbook itself.
			Groups2.Group group = new Groups2.Group(workbook.GetOwner(), Config2.FeatureFlags.atbh(726418));
			// Placements pair the slots in reverse. Style 9 goes to bone 0, style 8 to bone 9, and
			// so on down to style 0 on bone 1. Each slot is placed exactly once, and the second
			// argument is always 1. Levels 7 to 9 repeat this bone sequence, so a bone change must
			// be made in all four limb builders.
			group.AddPlacement(jg.BoneId.Bone0, 1, styles[9]);
			group.AddPlacement(jg.BoneId.Bone9, 1, styles[8]);
			group.AddPlacement(jg.BoneId.Bone29, 1, styles[7]);
			group.AddPlacement(jg.BoneId.Bone8, 1, styles[6]);
			group.AddPlacement(jg.BoneId.Bone6, 1, styles[5]);
			group.AddPlacement(jg.BoneId.Bone4, 1, styles[4]);
			group.AddPlacement(jg.BoneId.Bone19, 1, styles[3]);
			group.AddPlacement(jg.BoneId.Bone20, 1, styles[2]);
			group.AddPlacement(jg.BoneId.Bone25, 1, styles[1]);
			group.AddPlacement(jg.BoneId.Bone1, 1, styles[0]);
			return group;
		}

		/// <summary>
		/// Same layout as level 6, with 7 as the level argument and literal strings for the labels
		/// and the group name.
		/// </summary>
		internal static Groups2.Group BuildLimbRigLevel7(Runtime2.Workbook2 workbook)
		{
			Formatting3.CellStyle style = null;
			Formatting3.CellStyle[] styles = new Formatting3.CellStyle[10];
			style = new Formatting3.CellStyle(workbook);
			styles[0] = style;
			style.Properties().SetBold(true);
			// Here the level number is the third argument, 7. Traced through: style 0 gets edge 0
			// at 7 with -0.249977111117893 and the fill pair at 7 with 0.5999938962981048, and it
			// ends up on bone 1.
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 7, -0.249977111117893);
			style.SetFillPattern(bty.BorderStyle2.REPEAT);
			style.SetEdgeValue(1, ahc.ValueKind.maximum, 7, 0.5999938962981048);
			style.SetEdgeValue(2, ahc.ValueKind.maximum, 7, 0.5999938962981048);
			style = new Formatting3.CellStyle(workbook);
			styles[1] = style;
			style.Properties().SetBold(true);
			// Styles 1 to 3 keep the arguments 1 and 0 at every limb level. Only calls that carry
			// the level number change between limb builders.
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 1, 0);
			style = new Formatting3.CellStyle(workbook);
			styles[2] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 1, 0);
			style = new Formatting3.CellStyle(workbook);
			styles[3] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 1, 0);
			style = new Formatting3.CellStyle(workbook);
			styles[4] = style;
			style.SetFillPattern(bty.BorderStyle2.REPEAT);
			style.SetEdgeValue(1, ahc.ValueKind.maximum, 7, 0.5999938962981048);
			style.SetEdgeValue(2, ahc.ValueKind.maximum, 7, 0.5999938962981048);
			style = new Formatting3.CellStyle(workbook);
			styles[5] = style;
			style.SetFillPattern(bty.BorderStyle2.REPEAT);
			style.SetEdgeValue(1, ahc.ValueKind.maximum, 7, 0.5999938962981048);
			style.SetEdgeValue(2, ahc.ValueKind.maximum, 7, 0.5999938962981048);
			style = new Formatting3.CellStyle(workbook);
			styles[6] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 7, -0.249977111117893);
			style.SetFillPattern(bty.BorderStyle2.REPEAT);
			style.SetEdgeValue(1, ahc.ValueKind.maximum, 7, 0.5999938962981048);
			style.SetEdgeValue(2, ahc.ValueKind.maximum, 7, 0.5999938962981048);
			style = new Formatting3.CellStyle(workbook);
			styles[7] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 7, -0.249977111117893);
			style = new Formatting3.CellStyle(workbook);
			styles[8] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 7, -0.249977111117893);
			// This literal occupies the position that level 6 fills with an atbh lookup: edge
			// index 0 of style 8, with 0 and 0 as the trailing arguments.
			style.ApplyBorderEdgeValue(0, "Tel Number 2:", ahc.ValueKind.maximum, 0, 0);
			style = new Formatting3.CellStyle(workbook);
			styles[9] = style;
			// As in level 6, style 9 is the one style without bold, and its fill pair uses the
			// lighter 0.7999816888943144.
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 7, -0.249977111117893);
			style.SetFillPattern(bty.BorderStyle2.REPEAT);
			style.SetEdgeValue(1, ahc.ValueKind.maximum, 7, 0.7999816888943144);
			style.SetEdgeValue(2, ahc.ValueKind.maximum, 7, 0.7999816888943144);
			style.ApplyBorderEdgeValue(8, "Opening Time 2:", ahc.ValueKind.maximum, 0, 0);
			// The group name is a literal chosen per builder, not built from the level number, so
			// names across levels follow no pattern that code could derive.
			Groups2.Group group = new Groups2.Group(workbook.GetOwner(), "tb9");
			// The bone order and slot pairing match level 6 exactly. The returned group differs
			// from level 6 only in style arguments, label texts and name.
			group.AddPlacement(jg.BoneId.Bone0, 1, styles[9]);
			group.AddPlacement(jg.BoneId.Bone9, 1, styles[8]);
			group.AddPlacement(jg.BoneId.Bone29, 1, styles[7]);
			group.AddPlacement(jg.BoneId.Bone8, 1, styles[6]);
			group.AddPlacement(jg.BoneId.Bone6, 1, styles[5]);
			group.AddPlacement(jg.BoneId.Bone4, 1, styles[4]);
			group.AddPlacement(jg.BoneId.Bone19, 1, styles[3]);
			group.AddPlacement(jg.BoneId.Bone20, 1, styles[2]);
			group.AddPlacement(jg.BoneId.Bone25, 1, styles[1]);
			group.AddPlacement(jg.BoneId.Bone1, 1, styles[0]);
			return group;
		}

		/// <summary>
		/// Limb layout again, with 8 as the level argument in every call that carries a level. The
		/// fixed 1 and 0 edge-0 calls of styles 1 to 3 stay unchanged.
		/// </summary>
		internal static Groups2.Group BuildLimbRigLevel8(Runtime2.Workbook2 workbook)
		{
			Formatting3.CellStyle style = null;
			Formatting3.CellStyle[] styles = new Formatting3.CellStyle[10];
			style = new Formatting3.CellStyle(workbook);
			styles[0] = style;
			style.Properties().SetBold(true);
			// Style 0 and style 6 are again given identical calls at level 8.
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 8, -0.249977111117893);
			style.SetFillPattern(bty.BorderStyle2.REPEAT);
			style.SetEdgeValue(1, ahc.ValueKind.maximum, 8, 0.5999938962981048);
			style.SetEdgeValue(2, ahc.ValueKind.maximum, 8, 0.5999938962981048);
			style = new Formatting3.CellStyle(workbook);
			styles[1] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 1, 0);
			style = new Formatting3.CellStyle(workbook);
			styles[2] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 1, 0);
			style = new Formatting3.CellStyle(workbook);
			styles[3] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 1, 0);
			style = new Formatting3.CellStyle(workbook);
			styles[4] = style;
			// Styles 4 and 5 stay unbolded fill-only styles with the 0.5999938962981048 pair,
			// passed 8 here.
			style.SetFillPattern(bty.BorderStyle2.REPEAT);
			style.SetEdgeValue(1, ahc.ValueKind.maximum, 8, 0.5999938962981048);
			style.SetEdgeValue(2, ahc.ValueKind.maximum, 8, 0.5999938962981048);
			style = new Formatting3.CellStyle(workbook);
			styles[5] = style;
			style.SetFillPattern(bty.BorderStyle2.REPEAT);
			style.SetEdgeValue(1, ahc.ValueKind.maximum, 8, 0.5999938962981048);
			style.SetEdgeValue(2, ahc.ValueKind.maximum, 8, 0.5999938962981048);
			style = new Formatting3.CellStyle(workbook);
			styles[6] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 8, -0.249977111117893);
			style.SetFillPattern(bty.BorderStyle2.REPEAT);
			style.SetEdgeValue(1, ahc.ValueKind.maximum, 8, 0.5999938962981048);
			style.SetEdgeValue(2, ahc.ValueKind.maximum, 8, 0.5999938962981048);
			style = new Formatting3.CellStyle(workbook);
			styles[7] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 8, -0.249977111117893);
			style = new Formatting3.CellStyle(workbook);
			styles[8] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 8, -0.249977111117893);
			// Style 8's label on edge index 0 still passes 0 and 0 rather than 8 and the edge
			// value.
			style.ApplyBorderEdgeValue(0, "Geografical Coordinates:", ahc.ValueKind.maximum, 0, 0);
			style = new Formatting3.CellStyle(workbook);
			styles[9] = style;
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 8, -0.249977111117893);
			style.SetFillPattern(bty.BorderStyle2.REPEAT);
			style.SetEdgeValue(1, ahc.ValueKind.maximum, 8, 0.7999816888943144);
			style.SetEdgeValue(2, ahc.ValueKind.maximum, 8, 0.7999816888943144);
			// Style 9's label on edge index 8 likewise passes 0 and 0, although its fill pair uses
			// 8 and 0.7999816888943144.
			style.ApplyBorderEdgeValue(8, "Closing Time:", ahc.ValueKind.maximum, 0, 0);
			// This name is a literal independent of the level, as in level 7.
			Groups2.Group group = new Groups2.Group(workbook.GetOwner(), "tpb36");
			// Same reverse slot-to-bone pairing as the other limb levels: slot 9 to bone 0 down to
			// slot 0 to bone 1.
			group.AddPlacement(jg.BoneId.Bone0, 1, styles[9]);
			group.AddPlacement(jg.BoneId.Bone9, 1, styles[8]);
			group.AddPlacement(jg.BoneId.Bone29, 1, styles[7]);
			group.AddPlacement(jg.BoneId.Bone8, 1, styles[6]);
			group.AddPlacement(jg.BoneId.Bone6, 1, styles[5]);
			group.AddPlacement(jg.BoneId.Bone4, 1, styles[4]);
			group.AddPlacement(jg.BoneId.Bone19, 1, styles[3]);
			group.AddPlacement(jg.BoneId.Bone20, 1, styles[2]);
			group.AddPlacement(jg.BoneId.Bone25, 1, styles[1]);
			group.AddPlacement(jg.BoneId.Bone1, 1, styles[0]);
			return group;
		}

		/// <summary>
		/// Final limb level, with 9 as the level argument. Apart from that number, the label texts
		/// and the group name, every call matches levels 6 to 8 in order and arguments.
		/// </summary>
		internal static Groups2.Group BuildLimbRigLevel9(Runtime2.Workbook2 workbook)
		{
			Formatting3.CellStyle style = null;
			Formatting3.CellStyle[] styles = new Formatting3.CellStyle[10];
			style = new Formatting3.CellStyle(workbook);
			styles[0] = style;
			style.Properties().SetBold(true);
			// Style 0 opens the same bold, edge-0 and fill sequence, this time with 9.
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 9, -0.249977111117893);
			style.SetFillPattern(bty.BorderStyle2.REPEAT);
			style.SetEdgeValue(1, ahc.ValueKind.maximum, 9, 0.5999938962981048);
			style.SetEdgeValue(2, ahc.ValueKind.maximum, 9, 0.5999938962981048);
			style = new Formatting3.CellStyle(workbook);
			styles[1] = style;
			style.Properties().SetBold(true);
			// The edge-0 calls with 1 and 0 on styles 1 to 3 are unaffected by the level.
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 1, 0);
			style = new Formatting3.CellStyle(workbook);
			styles[2] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 1, 0);
			style = new Formatting3.CellStyle(workbook);
			styles[3] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 1, 0);
			style = new Formatting3.CellStyle(workbook);
			styles[4] = style;
			style.SetFillPattern(bty.BorderStyle2.REPEAT);
			style.SetEdgeValue(1, ahc.ValueKind.maximum, 9, 0.5999938962981048);
			style.SetEdgeValue(2, ahc.ValueKind.maximum, 9, 0.5999938962981048);
			style = new Formatting3.CellStyle(workbook);
			styles[5] = style;
			style.SetFillPattern(bty.BorderStyle2.REPEAT);
			style.SetEdgeValue(1, ahc.ValueKind.maximum, 9, 0.5999938962981048);
			style.SetEdgeValue(2, ahc.ValueKind.maximum, 9, 0.5999938962981048);
			style = new Formatting3.CellStyle(workbook);
			styles[6] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 9, -0.249977111117893);
			style.SetFillPattern(bty.BorderStyle2.REPEAT);
			style.SetEdgeValue(1, ahc.ValueKind.maximum, 9, 0.5999938962981048);
			style.SetEdgeValue(2, ahc.ValueKind.maximum, 9, 0.5999938962981048);
			style = new Formatting3.CellStyle(workbook);
			styles[7] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 9, -0.249977111117893);
			style = new Formatting3.CellStyle(workbook);
			styles[8] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 9, -0.249977111117893);
			// The index-0 label on style 8 keeps 0 and 0 as its trailing arguments.
			style.ApplyBorderEdgeValue(0, "XBAND Registerd:", ahc.ValueKind.maximum, 0, 0);
			style = new Formatting3.CellStyle(workbook);
			styles[9] = style;
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 9, -0.249977111117893);
			style.SetFillPattern(bty.BorderStyle2.REPEAT);
			style.SetEdgeValue(1, ahc.ValueKind.maximum, 9, 0.7999816888943144);
			style.SetEdgeValue(2, ahc.ValueKind.maximum, 9, 0.7999816888943144);
			// The index-8 label on style 9 keeps 0 and 0 as its trailing arguments.
			style.ApplyBorderEdgeValue(8, "Distribution:", ahc.ValueKind.maximum, 0, 0);
			// As in the other limb builders, the name passed here is the only thing identifying
			// the group, and it is not derived from the level.
			Groups2.Group group = new Groups2.Group(workbook.GetOwner(), "Label11");
			// Ten placements, one for each slot, in the shared limb bone order.
			group.AddPlacement(jg.BoneId.Bone0, 1, styles[9]);
			group.AddPlacement(jg.BoneId.Bone9, 1, styles[8]);
			group.AddPlacement(jg.BoneId.Bone29, 1, styles[7]);
			group.AddPlacement(jg.BoneId.Bone8, 1, styles[6]);
			group.AddPlacement(jg.BoneId.Bone6, 1, styles[5]);
			group.AddPlacement(jg.BoneId.Bone4, 1, styles[4]);
			group.AddPlacement(jg.BoneId.Bone19, 1, styles[3]);
			group.AddPlacement(jg.BoneId.Bone20, 1, styles[2]);
			group.AddPlacement(jg.BoneId.Bone25, 1, styles[1]);
			group.AddPlacement(jg.BoneId.Bone1, 1, styles[0]);
			return group;
		}

		/// <summary>
		/// Creates thirteen styles and maps them onto thirteen bones. Most styles carry one to
		/// three labels added through ApplyBorderEdgeValue. Every label call here passes the level
		/// number 5. So do the fill pairs, except style 5's. Edge-0 calls that pass 0 or 1 with 0
		/// stay the same across torso levels. Label strings have no suffix here, while levels 6 and
		/// 7 append 2 and 3.
		/// </summary>
		internal static Groups2.Group BuildTorsoRigLevel5(Runtime2.Workbook2 workbook)
		{
			Formatting3.CellStyle style = null;
			// Thirteen slots, one for each style created below and for each placement at the end.
			Formatting3.CellStyle[] styles = new Formatting3.CellStyle[13];
			style = new Formatting3.CellStyle(workbook);
			styles[0] = style;
			// Style 0 has no bold and no fill. It carries two labels, on edge indices 5 and 0,
			// both with 0.7999816888943144.
			style.ApplyBorderEdgeValue(5, "Mobile Adapter Services", ahc.ValueKind.maximum, 5, 0.7999816888943144);
			style.ApplyBorderEdgeValue(0, "Email Link: ", ahc.ValueKind.maximum, 5, 0.7999816888943144);
			style = new Formatting3.CellStyle(workbook);
			styles[1] = style;
			// Style 1 has the same shape as style 0: two labels on indices 5 and 0 with the same
			// trailing value.
			style.ApplyBorderEdgeValue(5, "Click Link", ahc.ValueKind.maximum, 5, 0.7999816888943144);
			style.ApplyBorderEdgeValue(0, "Homepage Link: ", ahc.ValueKind.maximum, 5, 0.7999816888943144);
			style = new Formatting3.CellStyle(workbook);
			styles[2] = style;
			style.SetFillPattern(bty.BorderStyle2.REPEAT);
			style.SetEdgeValue(1, ahc.ValueKind.maximum, 5, 0.7999816888943144);
			style.SetEdgeValue(2, ahc.ValueKind.maximum, 5, 0.7999816888943144);
			// This label passes 0 as its last argument, even though the style's fill pair uses
			// 0.7999816888943144.
			style.ApplyBorderEdgeValue(0, "Extra Field: ", ahc.ValueKind.maximum, 5, 0);
			style = new Formatting3.CellStyle(workbook);
			styles[3] = style;
			// Style 3 sets edge 0 with 0 and 0, takes a fill of 0.3999755851924192, and adds two
			// labels with different trailing values. The index-0 label uses 0.7999816888943144,
			// and the index-7 label matches the fill value.
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 0, 0);
			style.SetFillPattern(bty.BorderStyle2.REPEAT);
			style.SetEdgeValue(1, ahc.ValueKind.maximum, 5, 0.3999755851924192);
			style.SetEdgeValue(2, ahc.ValueKind.maximum, 5, 0.3999755851924192);
			style.ApplyBorderEdgeValue(0, "System ID: ", ahc.ValueKind.maximum, 5, 0.7999816888943144);
			style.ApplyBorderEdgeValue(7, "(Hex)", ahc.ValueKind.maximum, 5, 0.3999755851924192);
			style = new Formatting3.CellStyle(workbook);
			styles[4] = style;
			// Style 4 has only a single index-0 label with 0.5999938962981048.
			style.ApplyBorderEdgeValue(0, "Capacity: ", ahc.ValueKind.maximum, 5, 0.5999938962981048);
			style = new Formatting3.CellStyle(workbook);
			styles[5] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 1, 0);
			style.SetFillPattern(bty.BorderStyle2.REPEAT);
			// Style 5's fill pair passes 0 and -0.1499984740745262 instead of the level number, so
			// it is identical in every torso level.
			style.SetEdgeValue(1, ahc.ValueKind.maximum, 0, -0.1499984740745262);
			style.SetEdgeValue(2, ahc.ValueKind.maximum, 0, -0.1499984740745262);
			style = new Formatting3.CellStyle(workbook);
			styles[6] = style;
			// Style 6 is bold, sets edge 0 with 0 and 0, and uses the 0.3999755851924192 fill.
			// Style 7 below is the same without the fill.
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 0, 0);
			style.SetFillPattern(bty.BorderStyle2.REPEAT);
			style.SetEdgeValue(1, ahc.ValueKind.maximum, 5, 0.3999755851924192);
			style.SetEdgeValue(2, ahc.ValueKind.maximum, 5, 0.3999755851924192);
			style = new Formatting3.CellStyle(workbook);
			styles[7] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 0, 0);
			style = new Formatting3.CellStyle(workbook);
			styles[8] = style;
			// Style 8 has no fill and carries labels on edge indices 3 and 4, both with
			// -0.249977111117893.
			style.ApplyBorderEdgeValue(3, "Size: ", ahc.ValueKind.maximum, 5, -0.249977111117893);
			style.ApplyBorderEdgeValue(4, "Bytes", ahc.ValueKind.maximum, 5, -0.249977111117893);
			style = new Formatting3.CellStyle(workbook);
			styles[9] = style;
			// Style 9 has three labels, on indices 5, 0 and 7, all with -0.249977111117893. Within
			// each style, labels are applied in source order.
			style.ApplyBorderEdgeValue(5, "List of extra files on Cart", ahc.ValueKind.maximum, 5, -0.249977111117893);
			style.ApplyBorderEdgeValue(0, "Files: ", ahc.ValueKind.maximum, 5, -0.249977111117893);
			style.ApplyBorderEdgeValue(7, "Bytes", ahc.ValueKind.maximum, 5, -0.249977111117893);
			style = new Formatting3.CellStyle(workbook);
			styles[10] = style;
			// Style 10 is bold, sets edge 0 with 1 and 0, and has one label on index 5.
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 1, 0);
			style.ApplyBorderEdgeValue(5, "Free Space: ", ahc.ValueKind.maximum, 5, -0.249977111117893);
			style = new Formatting3.CellStyle(workbook);
			styles[11] = style;
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 0, 0);
			style.SetFillPattern(bty.BorderStyle2.REPEAT);
			// Style 11's fill pair uses the negative value -0.249977111117893 with the level
			// number, unlike the positive fill values of the other torso styles.
			style.SetEdgeValue(1, ahc.ValueKind.maximum, 5, -0.249977111117893);
			style.SetEdgeValue(2, ahc.ValueKind.maximum, 5, -0.249977111117893);
			style.ApplyBorderEdgeValue(7, "Bytes", ahc.ValueKind.maximum, 5, -0.249977111117893);
			style = new Formatting3.CellStyle(workbook);
			styles[12] = style;
			// Style 12 sets edge 0 with 1 and 0 and has one index-7 label with 0.7999816888943144.
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 1, 0);
			style.ApplyBorderEdgeValue(7, "Unused Mem: ~8MB", ahc.ValueKind.maximum, 5, 0.7999816888943144);
			Groups2.Group group = new Groups2.Group(workbook.GetOwner(), "gpb3");
			// Placements run from slot 12 down to slot 0, onto bones 0, 9, 29, 5, 3, 11, 19, 20,
			// 22, 25, 26, 1 and 2. Bones 0, 9, 29, 19, 20, 25 and 1 also appear in the limb groups
			// but get differently configured styles here.
			group.AddPlacement(jg.BoneId.Bone0, 1, styles[12]);
			group.AddPlacement(jg.BoneId.Bone9, 1, styles[11]);
			group.AddPlacement(jg.BoneId.Bone29, 1, styles[10]);
			group.AddPlacement(jg.BoneId.Bone5, 1, styles[9]);
			group.AddPlacement(jg.BoneId.Bone3, 1, styles[8]);
			group.AddPlacement(jg.BoneId.Bone11, 1, styles[7]);
			group.AddPlacement(jg.BoneId.Bone19, 1, styles[6]);
			group.AddPlacement(jg.BoneId.Bone20, 1, styles[5]);
			group.AddPlacement(jg.BoneId.Bone22, 1, styles[4]);
			group.AddPlacement(jg.BoneId.Bone25, 1, styles[3]);
			group.AddPlacement(jg.BoneId.Bone26, 1, styles[2]);
			group.AddPlacement(jg.BoneId.Bone1, 1, styles[1]);
			group.AddPlacement(jg.BoneId.Bone2, 1, styles[0]);
			return group;
		}

		/// <summary>
		/// Same layout as level 5, with 6 in place of 5. Every label string carries the suffix 2,
		/// placed before any trailing colon and space.
		/// </summary>
		internal static Groups2.Group BuildTorsoRigLevel6(Runtime2.Workbook2 workbook)
		{
			Formatting3.CellStyle style = null;
			Formatting3.CellStyle[] styles = new Formatting3.CellStyle[13];
			style = new Formatting3.CellStyle(workbook);
			styles[0] = style;
			// Both labels on style 0 pass 6 and 0.7999816888943144, mirroring level 5.
			style.ApplyBorderEdgeValue(5, "Mobile Adapter Services2", ahc.ValueKind.maximum, 6, 0.7999816888943144);
			style.ApplyBorderEdgeValue(0, "Email Link2: ", ahc.ValueKind.maximum, 6, 0.7999816888943144);
			style = new Formatting3.CellStyle(workbook);
			styles[1] = style;
			style.ApplyBorderEdgeValue(5, "Click Link2", ahc.ValueKind.maximum, 6, 0.7999816888943144);
			style.ApplyBorderEdgeValue(0, "Homepage Link2: ", ahc.ValueKind.maximum, 6, 0.7999816888943144);
			style = new Formatting3.CellStyle(workbook);
			styles[2] = style;
			style.SetFillPattern(bty.BorderStyle2.REPEAT);
			style.SetEdgeValue(1, ahc.ValueKind.maximum, 6, 0.7999816888943144);
			style.SetEdgeValue(2, ahc.ValueKind.maximum, 6, 0.7999816888943144);
			// As in level 5, style 2's label passes 0 as its last argument despite the
			// 0.7999816888943144 fill.
			style.ApplyBorderEdgeValue(0, "Extra Field2: ", ahc.ValueKind.maximum, 6, 0);
			style = new Formatting3.CellStyle(workbook);
			styles[3] = style;
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 0, 0);
			style.SetFillPattern(bty.BorderStyle2.REPEAT);
			style.SetEdgeValue(1, ahc.ValueKind.maximum, 6, 0.3999755851924192);
			style.SetEdgeValue(2, ahc.ValueKind.maximum, 6, 0.3999755851924192);
			style.ApplyBorderEdgeValue(0, "System ID2: ", ahc.ValueKind.maximum, 6, 0.7999816888943144);
			style.ApplyBorderEdgeValue(7, "(Hex)2", ahc.ValueKind.maximum, 6, 0.3999755851924192);
			style = new Formatting3.CellStyle(workbook);
			styles[4] = style;
			style.ApplyBorderEdgeValue(0, "Capacity2: ", ahc.ValueKind.maximum, 6, 0.5999938962981048);
			style = new Formatting3.CellStyle(workbook);
			styles[5] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 1, 0);
			style.SetFillPattern(bty.BorderStyle2.REPEAT);
			// Style 5's fill pair still passes 0 and -0.1499984740745262, so it does not change
			// with the level.
			style.SetEdgeValue(1, ahc.ValueKind.maximum, 0, -0.1499984740745262);
			style.SetEdgeValue(2, ahc.ValueKind.maximum, 0, -0.1499984740745262);
			style = new Formatting3.CellStyle(workbook);
			styles[6] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 0, 0);
			style.SetFillPattern(bty.BorderStyle2.REPEAT);
			style.SetEdgeValue(1, ahc.ValueKind.maximum, 6, 0.3999755851924192);
			style.SetEdgeValue(2, ahc.ValueKind.maximum, 6, 0.3999755851924192);
			style = new Formatting3.CellStyle(workbook);
			styles[7] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 0, 0);
			style = new Formatting3.CellStyle(workbook);
			styles[8] = style;
			// Style 8's two labels on indices 3 and 4 pass 6 and -0.249977111117893.
			style.ApplyBorderEdgeValue(3, "Size2: ", ahc.ValueKind.maximum, 6, -0.249977111117893);
			style.ApplyBorderEdgeValue(4, "Bytes2", ahc.ValueKind.maximum, 6, -0.249977111117893);
			style = new Formatting3.CellStyle(workbook);
			styles[9] = style;
			style.ApplyBorderEdgeValue(5, "List of extra files on Cart2", ahc.ValueKind.maximum, 6, -0.249977111117893);
			style.ApplyBorderEdgeValue(0, "Files2: ", ahc.ValueKind.maximum, 6, -0.249977111117893);
			style.ApplyBorderEdgeValue(7, "Bytes2", ahc.ValueKind.maximum, 6, -0.249977111117893);
			style = new Formatting3.CellStyle(workbook);
			styles[10] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 1, 0);
			style.ApplyBorderEdgeValue(5, "Free Space2: ", ahc.ValueKind.maximum, 6, -0.249977111117893);
			style = new Formatting3.CellStyle(workbook);
			styles[11] = style;
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 0, 0);
			style.SetFillPattern(bty.BorderStyle2.REPEAT);
			// Style 11 keeps its negative fill pair, passed 6 here.
			style.SetEdgeValue(1, ahc.ValueKind.maximum, 6, -0.249977111117893);
			style.SetEdgeValue(2, ahc.ValueKind.maximum, 6, -0.249977111117893);
			style.ApplyBorderEdgeValue(7, "Bytes2", ahc.ValueKind.maximum, 6, -0.249977111117893);
			style = new Formatting3.CellStyle(workbook);
			styles[12] = style;
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 1, 0);
			style.ApplyBorderEdgeValue(7, "Unused Mem2: ~8MB", ahc.ValueKind.maximum, 6, 0.7999816888943144);
			// The group name is a literal unrelated to the level number.
			Groups2.Group group = new Groups2.Group(workbook.GetOwner(), "Group8");
			// The slot-to-bone pairing is identical to level 5, so a bone change must be made in
			// each torso builder.
			group.AddPlacement(jg.BoneId.Bone0, 1, styles[12]);
			group.AddPlacement(jg.BoneId.Bone9, 1, styles[11]);
			group.AddPlacement(jg.BoneId.Bone29, 1, styles[10]);
			group.AddPlacement(jg.BoneId.Bone5, 1, styles[9]);
			group.AddPlacement(jg.BoneId.Bone3, 1, styles[8]);
			group.AddPlacement(jg.BoneId.Bone11, 1, styles[7]);
			group.AddPlacement(jg.BoneId.Bone19, 1, styles[6]);
			group.AddPlacement(jg.BoneId.Bone20, 1, styles[5]);
			group.AddPlacement(jg.BoneId.Bone22, 1, styles[4]);
			group.AddPlacement(jg.BoneId.Bone25, 1, styles[3]);
			group.AddPlacement(jg.BoneId.Bone26, 1, styles[2]);
			group.AddPlacement(jg.BoneId.Bone1, 1, styles[1]);
			group.AddPlacement(jg.BoneId.Bone2, 1, styles[0]);
			return group;
		}

		/// <summary>
		/// Same layout as levels 5 and 6, with 7 as the level argument and the suffix 3 on every
		/// label string.
		/// </summary>
		internal static Groups2.Group BuildTorsoRigLevel7(Runtime2.Workbook2 workbook)
		{
			Formatting3.CellStyle style = null;
			Formatting3.CellStyle[] styles = new Formatting3.CellStyle[13];
			style = new Formatting3.CellStyle(workbook);
			styles[0] = style;
			// Style 0's two labels pass 7 with 0.7999816888943144.
			style.ApplyBorderEdgeValue(5, "Mobile Adapter Services3", ahc.ValueKind.maximum, 7, 0.7999816888943144);
			style.ApplyBorderEdgeValue(0, "Email Link3: ", ahc.ValueKind.maximum, 7, 0.7999816888943144);
			style = new Formatting3.CellStyle(workbook);
			styles[1] = style;
			style.ApplyBorderEdgeValue(5, "Click Link3", ahc.ValueKind.maximum, 7, 0.7999816888943144);
			style.ApplyBorderEdgeValue(0, "Homepage Link3: ", ahc.ValueKind.maximum, 7, 0.7999816888943144);
			style = new Formatting3.CellStyle(workbook);
			styles[2] = style;
			style.SetFillPattern(bty.BorderStyle2.REPEAT);
			style.SetEdgeValue(1, ahc.ValueKind.maximum, 7, 0.7999816888943144);
			style.SetEdgeValue(2, ahc.ValueKind.maximum, 7, 0.7999816888943144);
			// The label on style 2 again ends with 0, not the fill value.
			style.ApplyBorderEdgeValue(0, "Extra Field3: ", ahc.ValueKind.maximum, 7, 0);
			style = new Formatting3.CellStyle(workbook);
			styles[3] = style;
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 0, 0);
			style.SetFillPattern(bty.BorderStyle2.REPEAT);
			style.SetEdgeValue(1, ahc.ValueKind.maximum, 7, 0.3999755851924192);
			style.SetEdgeValue(2, ahc.ValueKind.maximum, 7, 0.3999755851924192);
			// Style 3's index-0 and index-7 labels keep their different trailing values,
			// 0.7999816888943144 and 0.3999755851924192.
			style.ApplyBorderEdgeValue(0, "System ID3: ", ahc.ValueKind.maximum, 7, 0.7999816888943144);
			style.ApplyBorderEdgeValue(7, "(Hex)3", ahc.ValueKind.maximum, 7, 0.3999755851924192);
			style = new Formatting3.CellStyle(workbook);
			styles[4] = style;
			style.ApplyBorderEdgeValue(0, "Capacity3: ", ahc.ValueKind.maximum, 7, 0.5999938962981048);
			style = new Formatting3.CellStyle(workbook);
			styles[5] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 1, 0);
			style.SetFillPattern(bty.BorderStyle2.REPEAT);
			// Style 5's fill pair passes 0 here as well, so it is level-independent.
			style.SetEdgeValue(1, ahc.ValueKind.maximum, 0, -0.1499984740745262);
			style.SetEdgeValue(2, ahc.ValueKind.maximum, 0, -0.1499984740745262);
			style = new Formatting3.CellStyle(workbook);
			styles[6] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 0, 0);
			style.SetFillPattern(bty.BorderStyle2.REPEAT);
			style.SetEdgeValue(1, ahc.ValueKind.maximum, 7, 0.3999755851924192);
			style.SetEdgeValue(2, ahc.ValueKind.maximum, 7, 0.3999755851924192);
			style = new Formatting3.CellStyle(workbook);
			styles[7] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 0, 0);
			style = new Formatting3.CellStyle(workbook);
			styles[8] = style;
			style.ApplyBorderEdgeValue(3, "Size3: ", ahc.ValueKind.maximum, 7, -0.249977111117893);
			style.ApplyBorderEdgeValue(4, "Bytes3", ahc.ValueKind.maximum, 7, -0.249977111117893);
			style = new Formatting3.CellStyle(workbook);
			styles[9] = style;
			style.ApplyBorderEdgeValue(5, "List of extra files on Cart3", ahc.ValueKind.maximum, 7, -0.249977111117893);
			style.ApplyBorderEdgeValue(0, "Files3: ", ahc.ValueKind.maximum, 7, -0.249977111117893);
			style.ApplyBorderEdgeValue(7, "Bytes3", ahc.ValueKind.maximum, 7, -0.249977111117893);
			style = new Formatting3.CellStyle(workbook);
			styles[10] = style;
			style.Properties().SetBold(true);
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 1, 0);
			style.ApplyBorderEdgeValue(5, "Free Space3: ", ahc.ValueKind.maximum, 7, -0.249977111117893);
			style = new Formatting3.CellStyle(workbook);
			styles[11] = style;
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 0, 0);
			style.SetFillPattern(bty.BorderStyle2.REPEAT);
			// Style 11's negative fill pair now passes 7.
			style.SetEdgeValue(1, ahc.ValueKind.maximum, 7, -0.249977111117893);
			style.SetEdgeValue(2, ahc.ValueKind.maximum, 7, -0.249977111117893);
			style.ApplyBorderEdgeValue(7, "Bytes3", ahc.ValueKind.maximum, 7, -0.249977111117893);
			style = new Formatting3.CellStyle(workbook);
			styles[12] = style;
			// Style 12 keeps the level-independent edge-0 call with 1 and 0 before its label.
			style.SetEdgeValue(0, ahc.ValueKind.maximum, 1, 0);
			style.ApplyBorderEdgeValue(7, "Unused Mem3: ~8MB", ahc.ValueKind.maximum, 7, 0.7999816888943144);
			// The group name literal does not follow the level number.
			Groups2.Group group = new Groups2.Group(workbook.GetOwner(), "Group7");
			// Thirteen placements in the shared torso bone order, from slot 12 down to slot 0.
			group.AddPlacement(jg.BoneId.Bone0, 1, styles[12]);
			group.AddPlacement(jg.BoneId.Bone9, 1, styles[11]);
			group.AddPlacement(jg.BoneId.Bone29, 1, styles[10]);
			group.AddPlacement(jg.BoneId.Bone5, 1, styles[9]);
			group.AddPlacement(jg.BoneId.Bone3, 1, styles[8]);
			group.AddPlacement(jg.BoneId.Bone11, 1, styles[7]);
			group.AddPlacement(jg.BoneId.Bone19, 1, styles[6]);
			group.AddPlacement(jg.BoneId.Bone20, 1, styles[5]);
			group.AddPlacement(jg.BoneId.Bone22, 1, styles[4]);
			group.AddPlacement(jg.BoneId.Bone25, 1, styles[3]);
			group.AddPlacement(jg.BoneId.Bone26, 1, styles[2]);
			group.AddPlacement(jg.BoneId.Bone1, 1, styles[1]);
			group.AddPlacement(jg.BoneId.Bone2, 1, styles[0]);
			return group;
		}
	}
}
