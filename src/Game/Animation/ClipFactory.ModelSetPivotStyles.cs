/*
 * Builds five fixed style sets for a workbook and returns each one as a Group that maps table
 * regions named by BoneId to newly built CellStyle objects. Every method follows the same pattern.
 * It creates an array of CellStyle instances bound to the given Workbook2 and configures each one
 * through SetBold, SetEdgeValue, SetFillPattern and ApplyBorderEdgeValue calls. It then creates a
 * Group for form.GetOwner() and adds one placement per array slot, from the highest index down to
 * zero. The methods share no state, and each call creates new style objects, so calling a method
 * twice yields two independent groups.
 */
using Runtime2;
using ahc;
using Config2;
using bty;
using Formatting3;
using Groups2;
using jg;
using System.Management;

namespace Game.Animation
{
    partial class ClipFactory
    {
        /// <summary>
        /// Produces the ten-style set. Its Group has no FirstColumn, FirstRowSubheading or
        /// SecondRowSubheading placement, which the second and third sets do have.
        /// </summary>
        internal static Group BuildFirstModelSet(Workbook2 form)
        {
// control is reassigned at the start of every block and is never read while it is still null. Each
// block configures the style most recently stored in controls.
CellStyle control = null;
// The length must match the ten AddPlacement calls at the end. Adding an eleventh style without
// enlarging the array throws an IndexOutOfRangeException at its assignment.
CellStyle[] controls = new CellStyle[10];

// Each style is created against form before any setting is applied, and it is stored in its slot
// at once so the later placement by index finds it.
control = new CellStyle(form);
controls[0] = control;
// Edge 0 gets ValueKind.Theme value 0 with the double 0.0, while edges 1 and 2 below get value 9
// with -0.4999…. In every block of this file that calls SetFillPattern, edges 1 and 2 are set
// right after it and always to equal arguments.
control.SetEdgeValue(0, ValueKind.Theme, 0, 0.0);
control.SetFillPattern(BorderStyle2.Solid);
control.SetEdgeValue(1, ValueKind.Theme, 9, -0.499984740745262);
control.SetEdgeValue(2, ValueKind.Theme, 9, -0.499984740745262);
// ApplyBorderEdgeValue takes an edge index, a FeatureFlags.atbh result and the same
// ValueKind.Theme pair as SetEdgeValue. Here edge 7 repeats the value and double given to edges 1
// and 2.
control.ApplyBorderEdgeValue(7, FeatureFlags.atbh(715630), ValueKind.Theme, 9, -0.499984740745262);

// Differs from controls[0] only by the SetBold call and the atbh argument of its border.
control = new CellStyle(form);
controls[1] = control;
control.Properties().SetBold(true);
control.SetEdgeValue(0, ValueKind.Theme, 0, 0.0);
control.SetFillPattern(BorderStyle2.Solid);
control.SetEdgeValue(1, ValueKind.Theme, 9, -0.499984740745262);
control.SetEdgeValue(2, ValueKind.Theme, 9, -0.499984740745262);
// The atbh argument is the only difference from the controls[0] border call. Every atbh call in
// this file passes a distinct number.
control.ApplyBorderEdgeValue(7, FeatureFlags.atbh(715642), ValueKind.Theme, 9, -0.499984740745262);

// Bold text plus edge 0 set to value 1 with 0.0, and nothing else. This same four-call block
// recurs in all five methods.
control = new CellStyle(form);
controls[2] = control;
control.Properties().SetBold(true);
control.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);

// Combines bold text, a solid fill whose edges 1 and 2 use value 9 with 0.7999…, and borders on
// edges 5 and 0 that use the smaller double 0.3999…. This style is placed on ThirdRowSubheading.
control = new CellStyle(form);
controls[3] = control;
control.Properties().SetBold(true);
control.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
control.SetFillPattern(BorderStyle2.Solid);
control.SetEdgeValue(1, ValueKind.Theme, 9, 0.7999816888943144);
control.SetEdgeValue(2, ValueKind.Theme, 9, 0.7999816888943144);
control.ApplyBorderEdgeValue(5, FeatureFlags.atbh(715654), ValueKind.Theme, 9, 0.3999755851924192);
control.ApplyBorderEdgeValue(0, FeatureFlags.atbh(715666), ValueKind.Theme, 9, 0.3999755851924192);

// Adds only a single border on edge 0, with no fill. This style is placed on BlankRow.
control = new CellStyle(form);
controls[4] = control;
control.Properties().SetBold(true);
control.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
control.ApplyBorderEdgeValue(0, FeatureFlags.atbh(715678), ValueKind.Theme, 9, 0.7999816888943144);

// Has no bold text and no SetEdgeValue calls, only borders on edges 3 and 4. It becomes the
// LastColumn style.
control = new CellStyle(form);
controls[5] = control;
control.ApplyBorderEdgeValue(3, FeatureFlags.atbh(715690), ValueKind.Theme, 9, 0.7999816888943144);
control.ApplyBorderEdgeValue(4, FeatureFlags.atbh(715702), ValueKind.Theme, 9, 0.7999816888943144);

// Has a fill only, with no edge 0 value and no border. It becomes the SecondRowStripe style.
control = new CellStyle(form);
controls[6] = control;
control.SetFillPattern(BorderStyle2.Solid);
control.SetEdgeValue(1, ValueKind.Theme, 9, 0.3999755851924192);
control.SetEdgeValue(2, ValueKind.Theme, 9, 0.3999755851924192);

// Same settings as controls[8] without its two border calls. Also the same as controls[0] with SetBold
// added and without controls[0]'s border.
control = new CellStyle(form);
controls[7] = control;
control.Properties().SetBold(true);
control.SetEdgeValue(0, ValueKind.Theme, 0, 0.0);
control.SetFillPattern(BorderStyle2.Solid);
control.SetEdgeValue(1, ValueKind.Theme, 9, -0.499984740745262);
control.SetEdgeValue(2, ValueKind.Theme, 9, -0.499984740745262);

// The edge 0 border here passes 0.0, while the edge 7 border repeats -0.4999…. The two borders of
// this FirstHeaderCell style differ only in that double.
control = new CellStyle(form);
controls[8] = control;
control.Properties().SetBold(true);
control.SetEdgeValue(0, ValueKind.Theme, 0, 0.0);
control.SetFillPattern(BorderStyle2.Solid);
control.SetEdgeValue(1, ValueKind.Theme, 9, -0.499984740745262);
control.SetEdgeValue(2, ValueKind.Theme, 9, -0.499984740745262);
control.ApplyBorderEdgeValue(0, FeatureFlags.atbh(715714), ValueKind.Theme, 9, 0.0);
control.ApplyBorderEdgeValue(7, FeatureFlags.atbh(715726), ValueKind.Theme, 9, -0.499984740745262);

// The WholeTable style uses three different doubles: 0.0 on edge 0 with value 1, 0.5999… on the
// fill edges with value 9, and 0.7999… on the edge 7 border.
control = new CellStyle(form);
controls[9] = control;
control.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
control.SetFillPattern(BorderStyle2.Solid);
control.SetEdgeValue(1, ValueKind.Theme, 9, 0.5999938962981048);
control.SetEdgeValue(2, ValueKind.Theme, 9, 0.5999938962981048);
control.ApplyBorderEdgeValue(7, FeatureFlags.atbh(715738), ValueKind.Theme, 9, 0.7999816888943144);

// The Group takes form.GetOwner() and an atbh result, whereas each CellStyle above was given form
// itself.
Group types = new Group(form.GetOwner() , FeatureFlags.atbh(715750));
// Placements run from controls[9] down to controls[0], and each passes 1 as the middle argument.
// Each BoneId appears once, so the slot numbers here must stay in step with the blocks above when
// a style is inserted.
types.AddPlacement(BoneId.WholeTable, 1, controls[9]);
types.AddPlacement(BoneId.FirstHeaderCell, 1, controls[8]);
types.AddPlacement(BoneId.PageFieldValues, 1, controls[7]);
types.AddPlacement(BoneId.SecondRowStripe, 1, controls[6]);
types.AddPlacement(BoneId.LastColumn, 1, controls[5]);
types.AddPlacement(BoneId.BlankRow, 1, controls[4]);
types.AddPlacement(BoneId.ThirdRowSubheading, 1, controls[3]);
types.AddPlacement(BoneId.PageFieldLabels, 1, controls[2]);
types.AddPlacement(BoneId.HeaderRow, 1, controls[1]);
// TotalRow receives controls[0], which is the same as the HeaderRow style above except that it
// lacks bold text and uses a different atbh argument.
types.AddPlacement(BoneId.TotalRow, 1, controls[0]);
return types;
}

/// <summary>
/// Builds the thirteen-style set, which places styles on all thirteen regions used here. Its call
/// sequence matches BuildThirdModelSet block for block and differs only in the ValueKind.Theme
/// values and doubles.
/// </summary>
internal static Group BuildSecondModelSet(Workbook2 form)
{
CellStyle control = null;
// Thirteen slots for thirteen placements. As in the first set, the length and the placement count
// must change together.
CellStyle[] controls = new CellStyle[13];

control = new CellStyle(form);
controls[0] = control;
// The TotalRow style has borders on edges 4, 5 and 0, all with value 1 and 0.4999…. The HeaderRow
// style below replaces edge 4 with edge 3 and otherwise matches.
control.ApplyBorderEdgeValue(4, FeatureFlags.atbh(715784), ValueKind.Theme, 1, 0.499984740745262);
control.ApplyBorderEdgeValue(5, FeatureFlags.atbh(715800), ValueKind.Theme, 1, 0.499984740745262);
control.ApplyBorderEdgeValue(0, FeatureFlags.atbh(715816), ValueKind.Theme, 1, 0.499984740745262);

control = new CellStyle(form);
controls[1] = control;
control.ApplyBorderEdgeValue(3, FeatureFlags.atbh(715832), ValueKind.Theme, 1, 0.499984740745262);
control.ApplyBorderEdgeValue(5, FeatureFlags.atbh(715848), ValueKind.Theme, 1, 0.499984740745262);
control.ApplyBorderEdgeValue(0, FeatureFlags.atbh(715864), ValueKind.Theme, 1, 0.499984740745262);

control = new CellStyle(form);
controls[2] = control;
control.Properties().SetBold(true);
control.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);

// The fill here uses value 0 with -0.2499…, while the edge 0 border uses value 0 with -0.1499…, so
// the border and the fill carry different doubles.
control = new CellStyle(form);
controls[3] = control;
control.Properties().SetBold(true);
control.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
control.SetFillPattern(BorderStyle2.Solid);
control.SetEdgeValue(1, ValueKind.Theme, 0, -0.249977111117893);
control.SetEdgeValue(2, ValueKind.Theme, 0, -0.249977111117893);
control.ApplyBorderEdgeValue(0, FeatureFlags.atbh(715880), ValueKind.Theme, 0, -0.1499984740745262);

// controls[4] and controls[5] make the same single edge 5 border call and differ only in their
// atbh argument. They are separate objects on SecondRowSubheading and FirstRowSubheading, so
// changing one leaves the other as it is.
control = new CellStyle(form);
controls[4] = control;
control.ApplyBorderEdgeValue(5, FeatureFlags.atbh(715896), ValueKind.Theme, 0, -0.249977111117893);

control = new CellStyle(form);
controls[5] = control;
control.ApplyBorderEdgeValue(5, FeatureFlags.atbh(715912), ValueKind.Theme, 0, -0.249977111117893);

// Matches controls[3] without its edge 0 border. This style goes to BlankRow.
control = new CellStyle(form);
controls[6] = control;
control.Properties().SetBold(true);
control.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
control.SetFillPattern(BorderStyle2.Solid);
control.SetEdgeValue(1, ValueKind.Theme, 0, -0.249977111117893);
control.SetEdgeValue(2, ValueKind.Theme, 0, -0.249977111117893);

// controls[7] (LastColumn) and controls[8] (FirstColumn) both border edges 3 and 4 with value 0
// and -0.4499…, and differ only in their atbh arguments.
control = new CellStyle(form);
controls[7] = control;
control.ApplyBorderEdgeValue(3, FeatureFlags.atbh(715928), ValueKind.Theme, 0, -0.4499954222235786);
control.ApplyBorderEdgeValue(4, FeatureFlags.atbh(715940), ValueKind.Theme, 0, -0.4499954222235786);

control = new CellStyle(form);
controls[8] = control;
control.ApplyBorderEdgeValue(3, FeatureFlags.atbh(715952), ValueKind.Theme, 0, -0.4499954222235786);
control.ApplyBorderEdgeValue(4, FeatureFlags.atbh(715964), ValueKind.Theme, 0, -0.4499954222235786);

// The SecondRowStripe style here has borders only, on edges 5 and 0, unlike the fill-only stripe
// in BuildFirstModelSet.
control = new CellStyle(form);
controls[9] = control;
control.ApplyBorderEdgeValue(5, FeatureFlags.atbh(715976), ValueKind.Theme, 0, -0.249977111117893);
control.ApplyBorderEdgeValue(0, FeatureFlags.atbh(715988), ValueKind.Theme, 0, -0.249977111117893);

// controls[10] and controls[11] are configured with identical calls, yet PageFieldValues and
// FirstHeaderCell each receive their own instance.
control = new CellStyle(form);
controls[10] = control;
control.Properties().SetBold(true);
control.SetEdgeValue(0, ValueKind.Theme, 0, 0.0);
control.SetFillPattern(BorderStyle2.Solid);
control.SetEdgeValue(1, ValueKind.Theme, 1, 0.249977111117893);
control.SetEdgeValue(2, ValueKind.Theme, 1, 0.249977111117893);

control = new CellStyle(form);
controls[11] = control;
control.Properties().SetBold(true);
control.SetEdgeValue(0, ValueKind.Theme, 0, 0.0);
control.SetFillPattern(BorderStyle2.Solid);
control.SetEdgeValue(1, ValueKind.Theme, 1, 0.249977111117893);
control.SetEdgeValue(2, ValueKind.Theme, 1, 0.249977111117893);

// The WholeTable style combines a fill (value 0, -0.1499…) with borders on edges 3, 4, 5 and 0.
// Those borders use value 1 and 0.4999…, the same arguments as the TotalRow borders.
control = new CellStyle(form);
controls[12] = control;
control.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
control.SetFillPattern(BorderStyle2.Solid);
control.SetEdgeValue(1, ValueKind.Theme, 0, -0.1499984740745262);
control.SetEdgeValue(2, ValueKind.Theme, 0, -0.1499984740745262);
control.ApplyBorderEdgeValue(3, FeatureFlags.atbh(716000), ValueKind.Theme, 1, 0.499984740745262);
control.ApplyBorderEdgeValue(4, FeatureFlags.atbh(716016), ValueKind.Theme, 1, 0.499984740745262);
control.ApplyBorderEdgeValue(5, FeatureFlags.atbh(716032), ValueKind.Theme, 1, 0.499984740745262);
control.ApplyBorderEdgeValue(0, FeatureFlags.atbh(716048), ValueKind.Theme, 1, 0.499984740745262);

// Thirteen placements, from controls[12] down to controls[0], each with 1 as the middle argument.
// BuildThirdModelSet adds the same regions in the same order.
Group types = new Group(form.GetOwner() , FeatureFlags.atbh(716064));
types.AddPlacement(BoneId.WholeTable, 1, controls[12]);
types.AddPlacement(BoneId.FirstHeaderCell, 1, controls[11]);
types.AddPlacement(BoneId.PageFieldValues, 1, controls[10]);
types.AddPlacement(BoneId.SecondRowStripe, 1, controls[9]);
types.AddPlacement(BoneId.FirstColumn, 1, controls[8]);
types.AddPlacement(BoneId.LastColumn, 1, controls[7]);
types.AddPlacement(BoneId.BlankRow, 1, controls[6]);
types.AddPlacement(BoneId.FirstRowSubheading, 1, controls[5]);
types.AddPlacement(BoneId.SecondRowSubheading, 1, controls[4]);
types.AddPlacement(BoneId.ThirdRowSubheading, 1, controls[3]);
types.AddPlacement(BoneId.PageFieldLabels, 1, controls[2]);
types.AddPlacement(BoneId.HeaderRow, 1, controls[1]);
types.AddPlacement(BoneId.TotalRow, 1, controls[0]);
return types;
}

/// <summary>
/// Builds a thirteen-style set whose calls follow BuildSecondModelSet one for one. The fill and
/// most borders use ValueKind.Theme value 4 with positive doubles such as 0.5999… and 0.7999…. The
/// TotalRow and HeaderRow styles and the four WholeTable borders keep value 1 with 0.4999….
/// </summary>
internal static Group BuildThirdModelSet(Workbook2 form)
{
CellStyle control = null;
CellStyle[] controls = new CellStyle[13];

control = new CellStyle(form);
controls[0] = control;
control.ApplyBorderEdgeValue(4, FeatureFlags.atbh(716098), ValueKind.Theme, 1, 0.499984740745262);
control.ApplyBorderEdgeValue(5, FeatureFlags.atbh(716114), ValueKind.Theme, 1, 0.499984740745262);
control.ApplyBorderEdgeValue(0, FeatureFlags.atbh(716130), ValueKind.Theme, 1, 0.499984740745262);

control = new CellStyle(form);
controls[1] = control;
control.ApplyBorderEdgeValue(3, FeatureFlags.atbh(716146), ValueKind.Theme, 1, 0.499984740745262);
control.ApplyBorderEdgeValue(5, FeatureFlags.atbh(716162), ValueKind.Theme, 1, 0.499984740745262);
control.ApplyBorderEdgeValue(0, FeatureFlags.atbh(716178), ValueKind.Theme, 1, 0.499984740745262);

control = new CellStyle(form);
controls[2] = control;
control.Properties().SetBold(true);
control.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);

// The fill edges use 0.5999… and the edge 0 border uses 0.7999…, both with value 4. In the
// matching block of the second set, the border double is closer to zero than the fill double; here
// it is further from zero.
control = new CellStyle(form);
controls[3] = control;
control.Properties().SetBold(true);
control.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
control.SetFillPattern(BorderStyle2.Solid);
control.SetEdgeValue(1, ValueKind.Theme, 4, 0.5999938962981048);
control.SetEdgeValue(2, ValueKind.Theme, 4, 0.5999938962981048);
control.ApplyBorderEdgeValue(0, FeatureFlags.atbh(716194), ValueKind.Theme, 4, 0.7999816888943144);

control = new CellStyle(form);
controls[4] = control;
control.ApplyBorderEdgeValue(5, FeatureFlags.atbh(716210), ValueKind.Theme, 4, 0.7999816888943144);

control = new CellStyle(form);
controls[5] = control;
control.ApplyBorderEdgeValue(5, FeatureFlags.atbh(716226), ValueKind.Theme, 4, 0.7999816888943144);

control = new CellStyle(form);
controls[6] = control;
control.Properties().SetBold(true);
control.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
control.SetFillPattern(BorderStyle2.Solid);
control.SetEdgeValue(1, ValueKind.Theme, 4, 0.5999938962981048);
control.SetEdgeValue(2, ValueKind.Theme, 4, 0.5999938962981048);

// LastColumn and FirstColumn again get separate instances with identical edge 3 and 4 borders,
// here with value 4 and 0.3999….
control = new CellStyle(form);
controls[7] = control;
control.ApplyBorderEdgeValue(3, FeatureFlags.atbh(716242), ValueKind.Theme, 4, 0.3999755851924192);
control.ApplyBorderEdgeValue(4, FeatureFlags.atbh(716254), ValueKind.Theme, 4, 0.3999755851924192);

control = new CellStyle(form);
controls[8] = control;
control.ApplyBorderEdgeValue(3, FeatureFlags.atbh(716266), ValueKind.Theme, 4, 0.3999755851924192);
control.ApplyBorderEdgeValue(4, FeatureFlags.atbh(716278), ValueKind.Theme, 4, 0.3999755851924192);

// The SecondRowStripe borders use 0.5999…. That lies between the 0.3999… of the column borders and
// the 0.7999… of the subheading borders.
control = new CellStyle(form);
controls[9] = control;
control.ApplyBorderEdgeValue(5, FeatureFlags.atbh(716290), ValueKind.Theme, 4, 0.5999938962981048);
control.ApplyBorderEdgeValue(0, FeatureFlags.atbh(716302), ValueKind.Theme, 4, 0.5999938962981048);

control = new CellStyle(form);
controls[10] = control;
control.Properties().SetBold(true);
control.SetEdgeValue(0, ValueKind.Theme, 0, 0.0);
control.SetFillPattern(BorderStyle2.Solid);
control.SetEdgeValue(1, ValueKind.Theme, 1, 0.249977111117893);
control.SetEdgeValue(2, ValueKind.Theme, 1, 0.249977111117893);

control = new CellStyle(form);
controls[11] = control;
control.Properties().SetBold(true);
control.SetEdgeValue(0, ValueKind.Theme, 0, 0.0);
control.SetFillPattern(BorderStyle2.Solid);
control.SetEdgeValue(1, ValueKind.Theme, 1, 0.249977111117893);
control.SetEdgeValue(2, ValueKind.Theme, 1, 0.249977111117893);

// The WholeTable fill uses value 4 with 0.7999…, while its four borders keep value 1 with 0.4999…,
// the same as the TotalRow and HeaderRow borders.
control = new CellStyle(form);
controls[12] = control;
control.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
control.SetFillPattern(BorderStyle2.Solid);
control.SetEdgeValue(1, ValueKind.Theme, 4, 0.7999816888943144);
control.SetEdgeValue(2, ValueKind.Theme, 4, 0.7999816888943144);
control.ApplyBorderEdgeValue(3, FeatureFlags.atbh(716314), ValueKind.Theme, 1, 0.499984740745262);
control.ApplyBorderEdgeValue(4, FeatureFlags.atbh(716330), ValueKind.Theme, 1, 0.499984740745262);
control.ApplyBorderEdgeValue(5, FeatureFlags.atbh(716346), ValueKind.Theme, 1, 0.499984740745262);
control.ApplyBorderEdgeValue(0, FeatureFlags.atbh(716362), ValueKind.Theme, 1, 0.499984740745262);

// The placements mirror BuildSecondModelSet, so each region receives the same slot number in both
// sets.
Group types = new Group(form.GetOwner() , FeatureFlags.atbh(716378));
types.AddPlacement(BoneId.WholeTable, 1, controls[12]);
types.AddPlacement(BoneId.FirstHeaderCell, 1, controls[11]);
types.AddPlacement(BoneId.PageFieldValues, 1, controls[10]);
types.AddPlacement(BoneId.SecondRowStripe, 1, controls[9]);
types.AddPlacement(BoneId.FirstColumn, 1, controls[8]);
types.AddPlacement(BoneId.LastColumn, 1, controls[7]);
types.AddPlacement(BoneId.BlankRow, 1, controls[6]);
types.AddPlacement(BoneId.FirstRowSubheading, 1, controls[5]);
types.AddPlacement(BoneId.SecondRowSubheading, 1, controls[4]);
types.AddPlacement(BoneId.ThirdRowSubheading, 1, controls[3]);
types.AddPlacement(BoneId.PageFieldLabels, 1, controls[2]);
types.AddPlacement(BoneId.HeaderRow, 1, controls[1]);
types.AddPlacement(BoneId.TotalRow, 1, controls[0]);
return types;
}

/// <summary>
/// Builds the eleven-style set. Unlike the second and third sets, it places FirstRowStripe instead
/// of SecondRowStripe and adds FirstColumnSubheading. It has no LastColumn, FirstRowSubheading or
/// SecondRowSubheading placement.
/// </summary>
internal static Group BuildFourthModelSet(Workbook2 form)
{
CellStyle control = null;
// Eleven slots for eleven placements.
CellStyle[] controls = new CellStyle[11];

control = new CellStyle(form);
controls[0] = control;
// The TotalRow and HeaderRow styles (controls[0] and controls[1]) make identical border calls on
// edges 5 and 0 and differ only in their atbh arguments.
control.ApplyBorderEdgeValue(5, FeatureFlags.atbh(716412), ValueKind.Theme, 1, 0.499984740745262);
control.ApplyBorderEdgeValue(0, FeatureFlags.atbh(716424), ValueKind.Theme, 1, 0.499984740745262);

control = new CellStyle(form);
controls[1] = control;
control.ApplyBorderEdgeValue(5, FeatureFlags.atbh(716436), ValueKind.Theme, 1, 0.499984740745262);
control.ApplyBorderEdgeValue(0, FeatureFlags.atbh(716448), ValueKind.Theme, 1, 0.499984740745262);

// controls[2] and controls[4] set edge 0 to value 1 with 0.4999…, where controls[3] and
// controls[5] use 0.0. They are placed on PageFieldLabels and FirstColumnSubheading.
control = new CellStyle(form);
controls[2] = control;
control.Properties().SetBold(true);
control.SetEdgeValue(0, ValueKind.Theme, 1, 0.499984740745262);

control = new CellStyle(form);
controls[3] = control;
control.Properties().SetBold(true);
control.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);

control = new CellStyle(form);
controls[4] = control;
control.Properties().SetBold(true);
control.SetEdgeValue(0, ValueKind.Theme, 1, 0.499984740745262);

control = new CellStyle(form);
controls[5] = control;
control.Properties().SetBold(true);
control.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);

// The FirstColumn style is the only one in this file with an edge 8 border. It borders edges 3, 4,
// 5, 0, 8 and 7 with one shared -0.3499…, over a fill of -0.1499….
control = new CellStyle(form);
controls[6] = control;
control.SetFillPattern(BorderStyle2.Solid);
control.SetEdgeValue(1, ValueKind.Theme, 0, -0.1499984740745262);
control.SetEdgeValue(2, ValueKind.Theme, 0, -0.1499984740745262);
control.ApplyBorderEdgeValue(3, FeatureFlags.atbh(716460), ValueKind.Theme, 0, -0.3499862666707358);
control.ApplyBorderEdgeValue(4, FeatureFlags.atbh(716472), ValueKind.Theme, 0, -0.3499862666707358);
control.ApplyBorderEdgeValue(5, FeatureFlags.atbh(716484), ValueKind.Theme, 0, -0.3499862666707358);
control.ApplyBorderEdgeValue(0, FeatureFlags.atbh(716496), ValueKind.Theme, 0, -0.3499862666707358);
control.ApplyBorderEdgeValue(8, FeatureFlags.atbh(716508), ValueKind.Theme, 0, -0.3499862666707358);
control.ApplyBorderEdgeValue(7, FeatureFlags.atbh(716520), ValueKind.Theme, 0, -0.3499862666707358);

// The FirstRowStripe style keeps the fill of controls[6] but has only the edge 5 and 0 borders.
control = new CellStyle(form);
controls[7] = control;
control.SetFillPattern(BorderStyle2.Solid);
control.SetEdgeValue(1, ValueKind.Theme, 0, -0.1499984740745262);
control.SetEdgeValue(2, ValueKind.Theme, 0, -0.1499984740745262);
control.ApplyBorderEdgeValue(5, FeatureFlags.atbh(716532), ValueKind.Theme, 0, -0.3499862666707358);
control.ApplyBorderEdgeValue(0, FeatureFlags.atbh(716544), ValueKind.Theme, 0, -0.3499862666707358);

// controls[8] (PageFieldValues) and controls[9] (FirstHeaderCell) share bold text, the edge 0
// value and the edge 5 and 0 borders. Only controls[8] adds a fill, whose edges 1 and 2 pass value
// 0 with 0.0.
control = new CellStyle(form);
controls[8] = control;
control.Properties().SetBold(true);
control.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
control.SetFillPattern(BorderStyle2.Solid);
control.SetEdgeValue(1, ValueKind.Theme, 0, 0.0);
control.SetEdgeValue(2, ValueKind.Theme, 0, 0.0);
control.ApplyBorderEdgeValue(5, FeatureFlags.atbh(716556), ValueKind.Theme, 1, 0.499984740745262);
control.ApplyBorderEdgeValue(0, FeatureFlags.atbh(716568), ValueKind.Theme, 1, 0.499984740745262);

control = new CellStyle(form);
controls[9] = control;
control.Properties().SetBold(true);
control.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
control.ApplyBorderEdgeValue(5, FeatureFlags.atbh(716580), ValueKind.Theme, 1, 0.499984740745262);
control.ApplyBorderEdgeValue(0, FeatureFlags.atbh(716592), ValueKind.Theme, 1, 0.499984740745262);

// The WholeTable style here has no fill, only the edge 0 value and a single edge 7 border.
control = new CellStyle(form);
controls[10] = control;
control.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
control.ApplyBorderEdgeValue(7, FeatureFlags.atbh(716604), ValueKind.Theme, 0, -0.1499984740745262);

// Eleven placements, from controls[10] down to controls[0], one per region.
Group types = new Group(form.GetOwner() , FeatureFlags.atbh(716616));
types.AddPlacement(BoneId.WholeTable, 1, controls[10]);
types.AddPlacement(BoneId.FirstHeaderCell, 1, controls[9]);
types.AddPlacement(BoneId.PageFieldValues, 1, controls[8]);
types.AddPlacement(BoneId.FirstRowStripe, 1, controls[7]);
types.AddPlacement(BoneId.FirstColumn, 1, controls[6]);
types.AddPlacement(BoneId.BlankRow, 1, controls[5]);
types.AddPlacement(BoneId.FirstColumnSubheading, 1, controls[4]);
types.AddPlacement(BoneId.ThirdRowSubheading, 1, controls[3]);
types.AddPlacement(BoneId.PageFieldLabels, 1, controls[2]);
types.AddPlacement(BoneId.HeaderRow, 1, controls[1]);
types.AddPlacement(BoneId.TotalRow, 1, controls[0]);
return types;
}

/// <summary>
/// Builds the twelve-style set. It is the only set here with no HeaderRow or TotalRow placement,
/// which is why controls[0] goes to PageFieldLabels. It is also the only set that places
/// SecondColumnStripe.
/// </summary>
internal static Group BuildFifthModelSet(Workbook2 form)
{
CellStyle control = null;
// Twelve slots for twelve placements.
CellStyle[] controls = new CellStyle[12];

control = new CellStyle(form);
controls[0] = control;
control.Properties().SetBold(true);
control.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);

// The edge 0 border uses value 0 with 0.0, while the fill uses value 5, so this ThirdRowSubheading
// style mixes two ValueKind.Theme values.
control = new CellStyle(form);
controls[1] = control;
control.Properties().SetBold(true);
control.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
control.SetFillPattern(BorderStyle2.Solid);
control.SetEdgeValue(1, ValueKind.Theme, 5, 0.7999816888943144);
control.SetEdgeValue(2, ValueKind.Theme, 5, 0.7999816888943144);
control.ApplyBorderEdgeValue(0, FeatureFlags.atbh(716652), ValueKind.Theme, 0, 0.0);

// controls[2] and controls[3] make the same edge 5 border call and differ only in their atbh
// arguments. They go to SecondRowSubheading and FirstRowSubheading.
control = new CellStyle(form);
controls[2] = control;
control.ApplyBorderEdgeValue(5, FeatureFlags.atbh(716664), ValueKind.Theme, 5, 0.7999816888943144);

control = new CellStyle(form);
controls[3] = control;
control.ApplyBorderEdgeValue(5, FeatureFlags.atbh(716676), ValueKind.Theme, 5, 0.7999816888943144);

// Same calls as controls[0], placed as a separate instance on FirstColumnSubheading.
control = new CellStyle(form);
controls[4] = control;
control.Properties().SetBold(true);
control.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);

control = new CellStyle(form);
controls[5] = control;
control.Properties().SetBold(true);
control.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
control.SetFillPattern(BorderStyle2.Solid);
control.SetEdgeValue(1, ValueKind.Theme, 5, 0.7999816888943144);
control.SetEdgeValue(2, ValueKind.Theme, 5, 0.7999816888943144);
control.ApplyBorderEdgeValue(5, FeatureFlags.atbh(716688), ValueKind.Theme, 5, 0.5999938962981048);
control.ApplyBorderEdgeValue(0, FeatureFlags.atbh(716700), ValueKind.Theme, 5, 0.5999938962981048);

// controls[6] (FirstColumn) and controls[7] (FirstRowStripe) border the same four edges with value
// 5 and differ only in the double: 0.0 versus 0.5999….
control = new CellStyle(form);
controls[6] = control;
control.ApplyBorderEdgeValue(3, FeatureFlags.atbh(716712), ValueKind.Theme, 5, 0.0);
control.ApplyBorderEdgeValue(4, FeatureFlags.atbh(716724), ValueKind.Theme, 5, 0.0);
control.ApplyBorderEdgeValue(5, FeatureFlags.atbh(716736), ValueKind.Theme, 5, 0.0);
control.ApplyBorderEdgeValue(0, FeatureFlags.atbh(716748), ValueKind.Theme, 5, 0.0);

control = new CellStyle(form);
controls[7] = control;
control.ApplyBorderEdgeValue(3, FeatureFlags.atbh(716760), ValueKind.Theme, 5, 0.5999938962981048);
control.ApplyBorderEdgeValue(4, FeatureFlags.atbh(716772), ValueKind.Theme, 5, 0.5999938962981048);
control.ApplyBorderEdgeValue(5, FeatureFlags.atbh(716784), ValueKind.Theme, 5, 0.5999938962981048);
control.ApplyBorderEdgeValue(0, FeatureFlags.atbh(716796), ValueKind.Theme, 5, 0.5999938962981048);

// The SecondColumnStripe style gets a single border, on edge 4.
control = new CellStyle(form);
controls[8] = control;
control.ApplyBorderEdgeValue(4, FeatureFlags.atbh(716808), ValueKind.Theme, 5, 0.0);

// controls[10] repeats every call of controls[9] and adds an edge 7 border with value 0 and 0.0.
// The first goes to PageFieldValues and the second to FirstHeaderCell.
control = new CellStyle(form);
controls[9] = control;
control.Properties().SetBold(true);
control.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
control.ApplyBorderEdgeValue(3, FeatureFlags.atbh(716820), ValueKind.Theme, 5, 0.0);
control.ApplyBorderEdgeValue(4, FeatureFlags.atbh(716836), ValueKind.Theme, 5, 0.0);
control.ApplyBorderEdgeValue(5, FeatureFlags.atbh(716852), ValueKind.Theme, 5, 0.0);
control.ApplyBorderEdgeValue(0, FeatureFlags.atbh(716868), ValueKind.Theme, 5, 0.0);

control = new CellStyle(form);
controls[10] = control;
control.Properties().SetBold(true);
control.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
control.ApplyBorderEdgeValue(3, FeatureFlags.atbh(716884), ValueKind.Theme, 5, 0.0);
control.ApplyBorderEdgeValue(4, FeatureFlags.atbh(716900), ValueKind.Theme, 5, 0.0);
control.ApplyBorderEdgeValue(5, FeatureFlags.atbh(716916), ValueKind.Theme, 5, 0.0);
control.ApplyBorderEdgeValue(0, FeatureFlags.atbh(716932), ValueKind.Theme, 5, 0.0);
control.ApplyBorderEdgeValue(7, FeatureFlags.atbh(716948), ValueKind.Theme, 0, 0.0);

// This is the only edge 0 call in the file that uses value 5, here paired with -0.2499….
control = new CellStyle(form);
controls[11] = control;
control.SetEdgeValue(0, ValueKind.Theme, 5, -0.249977111117893);
control.ApplyBorderEdgeValue(7, FeatureFlags.atbh(716960), ValueKind.Theme, 5, 0.7999816888943144);

// Twelve placements, from controls[11] down to controls[0]. PageFieldLabels is the last region
// added.
Group types = new Group(form.GetOwner() , FeatureFlags.atbh(716972));
types.AddPlacement(BoneId.WholeTable, 1, controls[11]);
types.AddPlacement(BoneId.FirstHeaderCell, 1, controls[10]);
types.AddPlacement(BoneId.PageFieldValues, 1, controls[9]);
types.AddPlacement(BoneId.SecondColumnStripe, 1, controls[8]);
types.AddPlacement(BoneId.FirstRowStripe, 1, controls[7]);
types.AddPlacement(BoneId.FirstColumn, 1, controls[6]);
types.AddPlacement(BoneId.BlankRow, 1, controls[5]);
types.AddPlacement(BoneId.FirstColumnSubheading, 1, controls[4]);
types.AddPlacement(BoneId.FirstRowSubheading, 1, controls[3]);
types.AddPlacement(BoneId.SecondRowSubheading, 1, controls[2]);
types.AddPlacement(BoneId.ThirdRowSubheading, 1, controls[1]);
types.AddPlacement(BoneId.PageFieldLabels, 1, controls[0]);
return types;
}
    }
}
