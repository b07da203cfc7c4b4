/*
 * Builds named Group objects, one per BuildClipTier method, each of which attaches a set of
 * CellStyle instances to table regions identified by BoneId, such as WholeTable, HeaderRow,
 * TotalRow, the first and last columns, and row or column stripes. Each method first creates and
 * configures all of its styles against the given Workbook2 and stores them in a local array. It
 * then creates a Group from workbook.GetOwner() and registers every array slot with AddPlacement
 * before returning it. Tiers 6 through 9 share one layout and differ only in the theme slot number
 * passed to the colour calls and in their GetText keys; tiers 0 and 4 use a different set of
 * regions that includes BlankRow and column stripes. Nothing is shared between calls, so each call
 * returns a fresh group holding fresh styles.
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
        /// Builds the tier 6 group. Most colour calls pass theme slot 6, but edge 0 on the bold and
        /// WholeTable styles uses slot 1, and the LastColumn fill uses slot 0. Deriving another
        /// tier from this method therefore means changing each 6 while leaving the 1s and 0s alone,
        /// as tiers 7 to 9 do.
        /// </summary>
        internal static Group BuildClipTier6(Workbook2 workbook)
        {
            CellStyle style;
            CellStyle[] array;
            // The array has eleven slots, matching the eleven AddPlacement calls below. Slots are
            // placed in reverse order, so array[10] goes to WholeTable and array[0] to
            // SecondRowStripe. If the size changes without the placements changing too, a style is
            // left unregistered or an IndexOutOfRangeException is thrown.
            array = new CellStyle[11];
            // The single style variable is reused throughout. Each new CellStyle is stored in the
            // array before it is configured, so the calls that follow act on the object the array
            // already holds. Reordering these steps so the assignment comes later would still
            // work, but dropping an assignment would leave that slot null when it is placed.
            style = new CellStyle(workbook);
            array[0] = style;
            // A border call takes an edge number, a text from FeatureFlags.GetText, the kind, the
            // theme slot and a fractional value. Here edges 5 and 0 get slot 6 with 0.0. array[1]
            // repeats this pair exactly except for its GetText keys, so the two row stripes look
            // the same unless those texts differ.
            style.ApplyBorderEdgeValue(5, FeatureFlags.GetText(720990), ValueKind.Theme, 6, 0.0);
            style.ApplyBorderEdgeValue(0, FeatureFlags.GetText(721002), ValueKind.Theme, 6, 0.0);
            style = new CellStyle(workbook);
            array[1] = style;
            style.ApplyBorderEdgeValue(5, FeatureFlags.GetText(721014), ValueKind.Theme, 6, 0.0);
            style.ApplyBorderEdgeValue(0, FeatureFlags.GetText(721026), ValueKind.Theme, 6, 0.0);
            style = new CellStyle(workbook);
            array[2] = style;
            // array[2] to array[5] only set bold and an edge-0 value. array[2] and array[4] use
            // slot 6 and land on LastTotalCell and LastHeaderCell. array[3] and array[5] use slot
            // 1 and land on FirstTotalCell and FirstHeaderCell.
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ValueKind.Theme, 6, 0.0);
            style = new CellStyle(workbook);
            array[3] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
            style = new CellStyle(workbook);
            array[4] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ValueKind.Theme, 6, 0.0);
            style = new CellStyle(workbook);
            array[5] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
            style = new CellStyle(workbook);
            array[6] = style;
            // array[6] is placed on HeaderRow and is the only style in this tier with six border
            // edges: 3, 4, 5, 0, 8 and 7. Edges 1 and 2 are set right after the solid fill pattern
            // and share 0.7999816888943144, while every border edge shares 0.5999938962981048.
            style.SetFillPattern(BorderStyle2.Solid);
            style.SetEdgeValue(1, ValueKind.Theme, 6, 0.7999816888943144);
            style.SetEdgeValue(2, ValueKind.Theme, 6, 0.7999816888943144);
            style.ApplyBorderEdgeValue(3, FeatureFlags.GetText(721038), ValueKind.Theme, 6, 0.5999938962981048);
            style.ApplyBorderEdgeValue(4, FeatureFlags.GetText(721050), ValueKind.Theme, 6, 0.5999938962981048);
            style.ApplyBorderEdgeValue(5, FeatureFlags.GetText(721062), ValueKind.Theme, 6, 0.5999938962981048);
            style.ApplyBorderEdgeValue(0, FeatureFlags.GetText(721074), ValueKind.Theme, 6, 0.5999938962981048);
            style.ApplyBorderEdgeValue(8, FeatureFlags.GetText(721086), ValueKind.Theme, 6, 0.5999938962981048);
            style.ApplyBorderEdgeValue(7, FeatureFlags.GetText(721098), ValueKind.Theme, 6, 0.5999938962981048);
            style = new CellStyle(workbook);
            array[7] = style;
            // array[7] is placed on TotalRow. It repeats the header's fill and values but borders
            // only edges 5 and 0.
            style.SetFillPattern(BorderStyle2.Solid);
            style.SetEdgeValue(1, ValueKind.Theme, 6, 0.7999816888943144);
            style.SetEdgeValue(2, ValueKind.Theme, 6, 0.7999816888943144);
            style.ApplyBorderEdgeValue(5, FeatureFlags.GetText(721110), ValueKind.Theme, 6, 0.5999938962981048);
            style.ApplyBorderEdgeValue(0, FeatureFlags.GetText(721122), ValueKind.Theme, 6, 0.5999938962981048);
            style = new CellStyle(workbook);
            array[8] = style;
            // array[8] is placed on LastColumn and is the only style in this tier that combines
            // bold text, a solid fill and borders. Its fill edges use slot 0 at 0.0, while its two
            // borders stay on slot 6.
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
            style.SetFillPattern(BorderStyle2.Solid);
            style.SetEdgeValue(1, ValueKind.Theme, 0, 0.0);
            style.SetEdgeValue(2, ValueKind.Theme, 0, 0.0);
            style.ApplyBorderEdgeValue(5, FeatureFlags.GetText(721134), ValueKind.Theme, 6, 0.0);
            style.ApplyBorderEdgeValue(0, FeatureFlags.GetText(721146), ValueKind.Theme, 6, 0.0);
            style = new CellStyle(workbook);
            array[9] = style;
            // array[9] is placed on FirstColumn. It is array[8] without the fill: bold, edge 0 on
            // slot 1, and borders 5 and 0 on slot 6.
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
            style.ApplyBorderEdgeValue(5, FeatureFlags.GetText(721158), ValueKind.Theme, 6, 0.0);
            style.ApplyBorderEdgeValue(0, FeatureFlags.GetText(721170), ValueKind.Theme, 6, 0.0);
            style = new CellStyle(workbook);
            array[10] = style;
            // array[10] is placed on WholeTable. It sets edge 0 to slot 1 and adds a single edge-7
            // border on slot 6 at 0.7999816888943144, the same value the header fill uses.
            style.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
            style.ApplyBorderEdgeValue(7, FeatureFlags.GetText(721182), ValueKind.Theme, 6, 0.7999816888943144);
            // The group name also comes from GetText, so the name text is looked up at call time.
            // The styles above are built from the workbook itself, but the group takes
            // workbook.GetOwner().
            Group group = new Group(workbook.GetOwner(), FeatureFlags.GetText(721194));
            // Every placement in this file passes 1 as its middle argument, and each style object
            // is placed exactly once.
            group.AddPlacement(BoneId.WholeTable, 1, array[10]);
            group.AddPlacement(BoneId.FirstColumn, 1, array[9]);
            group.AddPlacement(BoneId.LastColumn, 1, array[8]);
            group.AddPlacement(BoneId.TotalRow, 1, array[7]);
            group.AddPlacement(BoneId.HeaderRow, 1, array[6]);
            group.AddPlacement(BoneId.FirstHeaderCell, 1, array[5]);
            group.AddPlacement(BoneId.LastHeaderCell, 1, array[4]);
            group.AddPlacement(BoneId.FirstTotalCell, 1, array[3]);
            group.AddPlacement(BoneId.LastTotalCell, 1, array[2]);
            group.AddPlacement(BoneId.FirstRowStripe, 1, array[1]);
            group.AddPlacement(BoneId.SecondRowStripe, 1, array[0]);
            return group;
        }

        /// <summary>
        /// Builds the tier 7 group, which matches BuildClipTier6 step for step. Theme slot 7
        /// replaces 6 everywhere, while slots 1 and 0 are unchanged. Its GetText keys start at
        /// 721230 instead of 720990, an offset of 240, and still advance by 12 per call.
        /// </summary>
        internal static Group BuildClipTier7(Workbook2 workbook)
        {
            CellStyle style;
            CellStyle[] array;
            // There are eleven slots in the same reverse mapping as tier 6: array[10] goes to
            // WholeTable, array[6] to HeaderRow, array[7] to TotalRow, and array[1] and array[0]
            // to the first and second row stripes.
            array = new CellStyle[11];
            style = new CellStyle(workbook);
            array[0] = style;
            // Both stripe styles border edges 5 and 0 on slot 7 at 0.0 and carry no fill or bold
            // setting.
            style.ApplyBorderEdgeValue(5, FeatureFlags.GetText(721230), ValueKind.Theme, 7, 0.0);
            style.ApplyBorderEdgeValue(0, FeatureFlags.GetText(721242), ValueKind.Theme, 7, 0.0);
            style = new CellStyle(workbook);
            array[1] = style;
            style.ApplyBorderEdgeValue(5, FeatureFlags.GetText(721254), ValueKind.Theme, 7, 0.0);
            style.ApplyBorderEdgeValue(0, FeatureFlags.GetText(721266), ValueKind.Theme, 7, 0.0);
            style = new CellStyle(workbook);
            array[2] = style;
            // These four bold styles alternate between slot 7 for the Last header and total cells
            // and slot 1 for the First ones.
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ValueKind.Theme, 7, 0.0);
            style = new CellStyle(workbook);
            array[3] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
            style = new CellStyle(workbook);
            array[4] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ValueKind.Theme, 7, 0.0);
            style = new CellStyle(workbook);
            array[5] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
            style = new CellStyle(workbook);
            array[6] = style;
            // For the HeaderRow style, the fill comes first and then six borders. Edges 1 and 2
            // always receive identical values after SetFillPattern in this file, so changing one
            // without the other makes them disagree.
            style.SetFillPattern(BorderStyle2.Solid);
            style.SetEdgeValue(1, ValueKind.Theme, 7, 0.7999816888943144);
            style.SetEdgeValue(2, ValueKind.Theme, 7, 0.7999816888943144);
            style.ApplyBorderEdgeValue(3, FeatureFlags.GetText(721278), ValueKind.Theme, 7, 0.5999938962981048);
            style.ApplyBorderEdgeValue(4, FeatureFlags.GetText(721290), ValueKind.Theme, 7, 0.5999938962981048);
            style.ApplyBorderEdgeValue(5, FeatureFlags.GetText(721302), ValueKind.Theme, 7, 0.5999938962981048);
            style.ApplyBorderEdgeValue(0, FeatureFlags.GetText(721314), ValueKind.Theme, 7, 0.5999938962981048);
            style.ApplyBorderEdgeValue(8, FeatureFlags.GetText(721326), ValueKind.Theme, 7, 0.5999938962981048);
            style.ApplyBorderEdgeValue(7, FeatureFlags.GetText(721338), ValueKind.Theme, 7, 0.5999938962981048);
            style = new CellStyle(workbook);
            array[7] = style;
            style.SetFillPattern(BorderStyle2.Solid);
            style.SetEdgeValue(1, ValueKind.Theme, 7, 0.7999816888943144);
            style.SetEdgeValue(2, ValueKind.Theme, 7, 0.7999816888943144);
            style.ApplyBorderEdgeValue(5, FeatureFlags.GetText(721350), ValueKind.Theme, 7, 0.5999938962981048);
            style.ApplyBorderEdgeValue(0, FeatureFlags.GetText(721362), ValueKind.Theme, 7, 0.5999938962981048);
            style = new CellStyle(workbook);
            array[8] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
            // The LastColumn fill uses slot 0 in every tier from 6 to 9, so this line does not
            // follow the tier's slot number.
            style.SetFillPattern(BorderStyle2.Solid);
            style.SetEdgeValue(1, ValueKind.Theme, 0, 0.0);
            style.SetEdgeValue(2, ValueKind.Theme, 0, 0.0);
            style.ApplyBorderEdgeValue(5, FeatureFlags.GetText(721374), ValueKind.Theme, 7, 0.0);
            style.ApplyBorderEdgeValue(0, FeatureFlags.GetText(721386), ValueKind.Theme, 7, 0.0);
            style = new CellStyle(workbook);
            array[9] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
            style.ApplyBorderEdgeValue(5, FeatureFlags.GetText(721398), ValueKind.Theme, 7, 0.0);
            style.ApplyBorderEdgeValue(0, FeatureFlags.GetText(721410), ValueKind.Theme, 7, 0.0);
            style = new CellStyle(workbook);
            array[10] = style;
            style.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
            style.ApplyBorderEdgeValue(7, FeatureFlags.GetText(721422), ValueKind.Theme, 7, 0.7999816888943144);
            // Creates the group name from key 721434, which is 240 above tier 6's name key, and
            // then registers the same eleven regions in the same order as tier 6.
            Group group = new Group(workbook.GetOwner(), FeatureFlags.GetText(721434));
            group.AddPlacement(BoneId.WholeTable, 1, array[10]);
            group.AddPlacement(BoneId.FirstColumn, 1, array[9]);
            group.AddPlacement(BoneId.LastColumn, 1, array[8]);
            group.AddPlacement(BoneId.TotalRow, 1, array[7]);
            group.AddPlacement(BoneId.HeaderRow, 1, array[6]);
            group.AddPlacement(BoneId.FirstHeaderCell, 1, array[5]);
            group.AddPlacement(BoneId.LastHeaderCell, 1, array[4]);
            group.AddPlacement(BoneId.FirstTotalCell, 1, array[3]);
            group.AddPlacement(BoneId.LastTotalCell, 1, array[2]);
            group.AddPlacement(BoneId.FirstRowStripe, 1, array[1]);
            group.AddPlacement(BoneId.SecondRowStripe, 1, array[0]);
            return group;
        }

        /// <summary>
        /// Builds the tier 8 group. It matches tier 6 and tier 7 with theme slot 8, and its GetText
        /// keys start at 721470, 240 above tier 7.
        /// </summary>
        internal static Group BuildClipTier8(Workbook2 workbook)
        {
            CellStyle style;
            CellStyle[] array;
            // There are eleven slots, placed in reverse order exactly as in tiers 6 and 7.
            array = new CellStyle[11];
            style = new CellStyle(workbook);
            array[0] = style;
            // These are the stripe styles again, with borders on edges 5 and 0 using slot 8 at
            // 0.0.
            style.ApplyBorderEdgeValue(5, FeatureFlags.GetText(721470), ValueKind.Theme, 8, 0.0);
            style.ApplyBorderEdgeValue(0, FeatureFlags.GetText(721482), ValueKind.Theme, 8, 0.0);
            style = new CellStyle(workbook);
            array[1] = style;
            style.ApplyBorderEdgeValue(5, FeatureFlags.GetText(721494), ValueKind.Theme, 8, 0.0);
            style.ApplyBorderEdgeValue(0, FeatureFlags.GetText(721506), ValueKind.Theme, 8, 0.0);
            style = new CellStyle(workbook);
            array[2] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ValueKind.Theme, 8, 0.0);
            style = new CellStyle(workbook);
            array[3] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
            style = new CellStyle(workbook);
            array[4] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ValueKind.Theme, 8, 0.0);
            style = new CellStyle(workbook);
            array[5] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
            style = new CellStyle(workbook);
            array[6] = style;
            // The HeaderRow style has a solid fill at 0.7999816888943144 and six borders at
            // 0.5999938962981048, all on slot 8.
            style.SetFillPattern(BorderStyle2.Solid);
            style.SetEdgeValue(1, ValueKind.Theme, 8, 0.7999816888943144);
            style.SetEdgeValue(2, ValueKind.Theme, 8, 0.7999816888943144);
            style.ApplyBorderEdgeValue(3, FeatureFlags.GetText(721518), ValueKind.Theme, 8, 0.5999938962981048);
            style.ApplyBorderEdgeValue(4, FeatureFlags.GetText(721530), ValueKind.Theme, 8, 0.5999938962981048);
            style.ApplyBorderEdgeValue(5, FeatureFlags.GetText(721542), ValueKind.Theme, 8, 0.5999938962981048);
            style.ApplyBorderEdgeValue(0, FeatureFlags.GetText(721554), ValueKind.Theme, 8, 0.5999938962981048);
            style.ApplyBorderEdgeValue(8, FeatureFlags.GetText(721566), ValueKind.Theme, 8, 0.5999938962981048);
            style.ApplyBorderEdgeValue(7, FeatureFlags.GetText(721578), ValueKind.Theme, 8, 0.5999938962981048);
            style = new CellStyle(workbook);
            array[7] = style;
            style.SetFillPattern(BorderStyle2.Solid);
            style.SetEdgeValue(1, ValueKind.Theme, 8, 0.7999816888943144);
            style.SetEdgeValue(2, ValueKind.Theme, 8, 0.7999816888943144);
            style.ApplyBorderEdgeValue(5, FeatureFlags.GetText(721590), ValueKind.Theme, 8, 0.5999938962981048);
            style.ApplyBorderEdgeValue(0, FeatureFlags.GetText(721602), ValueKind.Theme, 8, 0.5999938962981048);
            style = new CellStyle(workbook);
            array[8] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
            // This is the LastColumn style: a bold slot-1 edge 0, a slot-0 solid fill, and slot-8
            // borders on edges 5 and 0.
            style.SetFillPattern(BorderStyle2.Solid);
            style.SetEdgeValue(1, ValueKind.Theme, 0, 0.0);
            style.SetEdgeValue(2, ValueKind.Theme, 0, 0.0);
            style.ApplyBorderEdgeValue(5, FeatureFlags.GetText(721614), ValueKind.Theme, 8, 0.0);
            style.ApplyBorderEdgeValue(0, FeatureFlags.GetText(721626), ValueKind.Theme, 8, 0.0);
            style = new CellStyle(workbook);
            array[9] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
            style.ApplyBorderEdgeValue(5, FeatureFlags.GetText(721638), ValueKind.Theme, 8, 0.0);
            style.ApplyBorderEdgeValue(0, FeatureFlags.GetText(721650), ValueKind.Theme, 8, 0.0);
            style = new CellStyle(workbook);
            array[10] = style;
            style.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
            // The WholeTable style has a single edge-7 border on slot 8. Its edge 0 stays on slot
            // 1, as in every tier from 6 to 9.
            style.ApplyBorderEdgeValue(7, FeatureFlags.GetText(721662), ValueKind.Theme, 8, 0.7999816888943144);
            // The name key is 721674, and the placements follow the shared tier 6 order.
            Group group = new Group(workbook.GetOwner(), FeatureFlags.GetText(721674));
            group.AddPlacement(BoneId.WholeTable, 1, array[10]);
            group.AddPlacement(BoneId.FirstColumn, 1, array[9]);
            group.AddPlacement(BoneId.LastColumn, 1, array[8]);
            group.AddPlacement(BoneId.TotalRow, 1, array[7]);
            group.AddPlacement(BoneId.HeaderRow, 1, array[6]);
            group.AddPlacement(BoneId.FirstHeaderCell, 1, array[5]);
            group.AddPlacement(BoneId.LastHeaderCell, 1, array[4]);
            group.AddPlacement(BoneId.FirstTotalCell, 1, array[3]);
            group.AddPlacement(BoneId.LastTotalCell, 1, array[2]);
            group.AddPlacement(BoneId.FirstRowStripe, 1, array[1]);
            group.AddPlacement(BoneId.SecondRowStripe, 1, array[0]);
            return group;
        }

        /// <summary>
        /// Builds the tier 9 group. It matches tiers 6 to 8 with theme slot 9, and its GetText keys
        /// start at 721710.
        /// </summary>
        internal static Group BuildClipTier9(Workbook2 workbook)
        {
            CellStyle style;
            CellStyle[] array;
            // There are eleven slots in the shared reverse mapping; array[10] goes to WholeTable.
            array = new CellStyle[11];
            style = new CellStyle(workbook);
            array[0] = style;
            style.ApplyBorderEdgeValue(5, FeatureFlags.GetText(721710), ValueKind.Theme, 9, 0.0);
            style.ApplyBorderEdgeValue(0, FeatureFlags.GetText(721722), ValueKind.Theme, 9, 0.0);
            style = new CellStyle(workbook);
            array[1] = style;
            style.ApplyBorderEdgeValue(5, FeatureFlags.GetText(721734), ValueKind.Theme, 9, 0.0);
            style.ApplyBorderEdgeValue(0, FeatureFlags.GetText(721746), ValueKind.Theme, 9, 0.0);
            style = new CellStyle(workbook);
            array[2] = style;
            // These are the bold header and total cell styles. Slot 9 is used for LastTotalCell
            // and LastHeaderCell, and slot 1 for the First cells.
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ValueKind.Theme, 9, 0.0);
            style = new CellStyle(workbook);
            array[3] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
            style = new CellStyle(workbook);
            array[4] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ValueKind.Theme, 9, 0.0);
            style = new CellStyle(workbook);
            array[5] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
            style = new CellStyle(workbook);
            array[6] = style;
            // The HeaderRow style has a solid fill and six slot-9 borders. array[7] below reuses
            // the fill for TotalRow with only edges 5 and 0.
            style.SetFillPattern(BorderStyle2.Solid);
            style.SetEdgeValue(1, ValueKind.Theme, 9, 0.7999816888943144);
            style.SetEdgeValue(2, ValueKind.Theme, 9, 0.7999816888943144);
            style.ApplyBorderEdgeValue(3, FeatureFlags.GetText(721758), ValueKind.Theme, 9, 0.5999938962981048);
            style.ApplyBorderEdgeValue(4, FeatureFlags.GetText(721770), ValueKind.Theme, 9, 0.5999938962981048);
            style.ApplyBorderEdgeValue(5, FeatureFlags.GetText(721782), ValueKind.Theme, 9, 0.5999938962981048);
            style.ApplyBorderEdgeValue(0, FeatureFlags.GetText(721794), ValueKind.Theme, 9, 0.5999938962981048);
            style.ApplyBorderEdgeValue(8, FeatureFlags.GetText(721806), ValueKind.Theme, 9, 0.5999938962981048);
            style.ApplyBorderEdgeValue(7, FeatureFlags.GetText(721818), ValueKind.Theme, 9, 0.5999938962981048);
            style = new CellStyle(workbook);
            array[7] = style;
            style.SetFillPattern(BorderStyle2.Solid);
            style.SetEdgeValue(1, ValueKind.Theme, 9, 0.7999816888943144);
            style.SetEdgeValue(2, ValueKind.Theme, 9, 0.7999816888943144);
            style.ApplyBorderEdgeValue(5, FeatureFlags.GetText(721830), ValueKind.Theme, 9, 0.5999938962981048);
            style.ApplyBorderEdgeValue(0, FeatureFlags.GetText(721842), ValueKind.Theme, 9, 0.5999938962981048);
            style = new CellStyle(workbook);
            array[8] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
            // The LastColumn fill uses slot 0, not 9, matching the other tiers.
            style.SetFillPattern(BorderStyle2.Solid);
            style.SetEdgeValue(1, ValueKind.Theme, 0, 0.0);
            style.SetEdgeValue(2, ValueKind.Theme, 0, 0.0);
            style.ApplyBorderEdgeValue(5, FeatureFlags.GetText(721854), ValueKind.Theme, 9, 0.0);
            style.ApplyBorderEdgeValue(0, FeatureFlags.GetText(721866), ValueKind.Theme, 9, 0.0);
            style = new CellStyle(workbook);
            array[9] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
            style.ApplyBorderEdgeValue(5, FeatureFlags.GetText(721878), ValueKind.Theme, 9, 0.0);
            style.ApplyBorderEdgeValue(0, FeatureFlags.GetText(721890), ValueKind.Theme, 9, 0.0);
            style = new CellStyle(workbook);
            array[10] = style;
            style.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
            style.ApplyBorderEdgeValue(7, FeatureFlags.GetText(721902), ValueKind.Theme, 9, 0.7999816888943144);
            // The name key is 721914, 240 above tier 8's name key, and the eleven placements
            // follow the shared order.
            Group group = new Group(workbook.GetOwner(), FeatureFlags.GetText(721914));
            group.AddPlacement(BoneId.WholeTable, 1, array[10]);
            group.AddPlacement(BoneId.FirstColumn, 1, array[9]);
            group.AddPlacement(BoneId.LastColumn, 1, array[8]);
            group.AddPlacement(BoneId.TotalRow, 1, array[7]);
            group.AddPlacement(BoneId.HeaderRow, 1, array[6]);
            group.AddPlacement(BoneId.FirstHeaderCell, 1, array[5]);
            group.AddPlacement(BoneId.LastHeaderCell, 1, array[4]);
            group.AddPlacement(BoneId.FirstTotalCell, 1, array[3]);
            group.AddPlacement(BoneId.LastTotalCell, 1, array[2]);
            group.AddPlacement(BoneId.FirstRowStripe, 1, array[1]);
            group.AddPlacement(BoneId.SecondRowStripe, 1, array[0]);
            return group;
        }

        /// <summary>
        /// Builds the tier 0 group. It has no row stripes and instead places BlankRow and
        /// FirstColumnStripe. Every colour call uses theme slot 0 or 1, with negative values on
        /// slot 0 and 0.499984740745262 on the slot-1 borders.
        /// </summary>
        internal static Group BuildClipTier0(Workbook2 workbook)
        {
            CellStyle style;
            CellStyle[] array;
            // There are eleven slots, but the mapping differs from tiers 6 to 9. array[7] goes to
            // BlankRow, array[6] to TotalRow, array[5] to HeaderRow, array[2] to
            // FirstColumnStripe, array[1] to FirstTotalCell and array[0] to LastTotalCell.
            array = new CellStyle[11];
            style = new CellStyle(workbook);
            array[0] = style;
            // array[0] (LastTotalCell) and array[3] (LastHeaderCell) are identical: bold with edge
            // 0 on slot 1 and nothing else.
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
            style = new CellStyle(workbook);
            array[1] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
            // array[1] (FirstTotalCell) gets a solid slot-0 fill at -0.1499984740745262 and a
            // single edge-0 border at 0.0. array[4] (FirstHeaderCell) uses the same fill but
            // borders edges 5 and 0 at -0.3499862666707358.
            style.SetFillPattern(BorderStyle2.Solid);
            style.SetEdgeValue(1, ValueKind.Theme, 0, -0.1499984740745262);
            style.SetEdgeValue(2, ValueKind.Theme, 0, -0.1499984740745262);
            style.ApplyBorderEdgeValue(0, FeatureFlags.GetText(721950), ValueKind.Theme, 0, 0.0);
            style = new CellStyle(workbook);
            array[2] = style;
            // array[2] (FirstColumnStripe) is just one edge-5 border on slot 0 at
            // -0.3499862666707358.
            style.ApplyBorderEdgeValue(5, FeatureFlags.GetText(721962), ValueKind.Theme, 0, -0.3499862666707358);
            style = new CellStyle(workbook);
            array[3] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
            style = new CellStyle(workbook);
            array[4] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
            style.SetFillPattern(BorderStyle2.Solid);
            style.SetEdgeValue(1, ValueKind.Theme, 0, -0.1499984740745262);
            style.SetEdgeValue(2, ValueKind.Theme, 0, -0.1499984740745262);
            style.ApplyBorderEdgeValue(5, FeatureFlags.GetText(721974), ValueKind.Theme, 0, -0.3499862666707358);
            style.ApplyBorderEdgeValue(0, FeatureFlags.GetText(721986), ValueKind.Theme, 0, -0.3499862666707358);
            style = new CellStyle(workbook);
            array[5] = style;
            // array[5] (HeaderRow) and array[6] (TotalRow) both border edges 3, 4, 5 and 0 on slot
            // 0. They differ only in the value, -0.4499954222235786 for the header and
            // -0.3499862666707358 for the total row.
            style.ApplyBorderEdgeValue(3, FeatureFlags.GetText(721998), ValueKind.Theme, 0, -0.4499954222235786);
            style.ApplyBorderEdgeValue(4, FeatureFlags.GetText(722010), ValueKind.Theme, 0, -0.4499954222235786);
            style.ApplyBorderEdgeValue(5, FeatureFlags.GetText(722022), ValueKind.Theme, 0, -0.4499954222235786);
            style.ApplyBorderEdgeValue(0, FeatureFlags.GetText(722034), ValueKind.Theme, 0, -0.4499954222235786);
            style = new CellStyle(workbook);
            array[6] = style;
            style.ApplyBorderEdgeValue(3, FeatureFlags.GetText(722046), ValueKind.Theme, 0, -0.3499862666707358);
            style.ApplyBorderEdgeValue(4, FeatureFlags.GetText(722058), ValueKind.Theme, 0, -0.3499862666707358);
            style.ApplyBorderEdgeValue(5, FeatureFlags.GetText(722070), ValueKind.Theme, 0, -0.3499862666707358);
            style.ApplyBorderEdgeValue(0, FeatureFlags.GetText(722082), ValueKind.Theme, 0, -0.3499862666707358);
            style = new CellStyle(workbook);
            array[7] = style;
            // array[7] (BlankRow) sets a single edge-4 border on slot 1 at 0.499984740745262.
            style.ApplyBorderEdgeValue(4, FeatureFlags.GetText(722094), ValueKind.Theme, 1, 0.499984740745262);
            style = new CellStyle(workbook);
            array[8] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
            // array[8] (LastColumn) and array[9] (FirstColumn) share bold text and four slot-1
            // borders on edges 3, 4, 5 and 0 at 0.499984740745262. In this stretch the GetText
            // keys advance by 16 rather than 12.
            style.ApplyBorderEdgeValue(3, FeatureFlags.GetText(722106), ValueKind.Theme, 1, 0.499984740745262);
            style.ApplyBorderEdgeValue(4, FeatureFlags.GetText(722122), ValueKind.Theme, 1, 0.499984740745262);
            style.ApplyBorderEdgeValue(5, FeatureFlags.GetText(722138), ValueKind.Theme, 1, 0.499984740745262);
            style.ApplyBorderEdgeValue(0, FeatureFlags.GetText(722154), ValueKind.Theme, 1, 0.499984740745262);
            style = new CellStyle(workbook);
            array[9] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
            style.ApplyBorderEdgeValue(3, FeatureFlags.GetText(722170), ValueKind.Theme, 1, 0.499984740745262);
            style.ApplyBorderEdgeValue(4, FeatureFlags.GetText(722186), ValueKind.Theme, 1, 0.499984740745262);
            style.ApplyBorderEdgeValue(5, FeatureFlags.GetText(722202), ValueKind.Theme, 1, 0.499984740745262);
            style.ApplyBorderEdgeValue(0, FeatureFlags.GetText(722218), ValueKind.Theme, 1, 0.499984740745262);
            // Only the FirstColumn style adds this edge-7 border on slot 0 at 0.0, which
            // distinguishes it from LastColumn.
            style.ApplyBorderEdgeValue(7, FeatureFlags.GetText(722234), ValueKind.Theme, 0, 0.0);
            style = new CellStyle(workbook);
            array[10] = style;
            style.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
            // array[10] (WholeTable) pairs edge 0 on slot 1 with an edge-7 border on slot 0 at
            // -0.1499984740745262, the same value used by the header and total cell fills above.
            style.ApplyBorderEdgeValue(7, FeatureFlags.GetText(722246), ValueKind.Theme, 0, -0.1499984740745262);
            // The name key is 722258. The placement order below lists BlankRow before TotalRow and
            // FirstColumnStripe between the header cells and the total cells.
            Group group = new Group(workbook.GetOwner(), FeatureFlags.GetText(722258));
            group.AddPlacement(BoneId.WholeTable, 1, array[10]);
            group.AddPlacement(BoneId.FirstColumn, 1, array[9]);
            group.AddPlacement(BoneId.LastColumn, 1, array[8]);
            group.AddPlacement(BoneId.BlankRow, 1, array[7]);
            group.AddPlacement(BoneId.TotalRow, 1, array[6]);
            group.AddPlacement(BoneId.HeaderRow, 1, array[5]);
            group.AddPlacement(BoneId.FirstHeaderCell, 1, array[4]);
            group.AddPlacement(BoneId.LastHeaderCell, 1, array[3]);
            group.AddPlacement(BoneId.FirstColumnStripe, 1, array[2]);
            group.AddPlacement(BoneId.FirstTotalCell, 1, array[1]);
            group.AddPlacement(BoneId.LastTotalCell, 1, array[0]);
            return group;
        }

        /// <summary>
        /// Builds the tier 4 group, which has the same shape as tier 0 plus a SecondColumnStripe
        /// region. Most colours use theme slot 4, but edge 0 on the bold styles uses slot 1, and
        /// two borders use slot 0.
        /// </summary>
        internal static Group BuildClipTier4(Workbook2 workbook)
        {
            CellStyle style;
            CellStyle[] array;
            // Twelve slots match twelve placements: array[11] goes to WholeTable and array[0] to
            // LastTotalCell. Inserting a region means shifting every index between it and the end
            // of the mapping.
            array = new CellStyle[12];
            style = new CellStyle(workbook);
            array[0] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
            style = new CellStyle(workbook);
            array[1] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
            style.SetFillPattern(BorderStyle2.Solid);
            style.SetEdgeValue(1, ValueKind.Theme, 4, 0.7999816888943144);
            style.SetEdgeValue(2, ValueKind.Theme, 4, 0.7999816888943144);
            // array[1] (FirstTotalCell) has a solid fill on slot 4 at 0.7999816888943144. Its one
            // border uses slot 0, not 4.
            style.ApplyBorderEdgeValue(0, FeatureFlags.GetText(722294), ValueKind.Theme, 0, 0.0);
            style = new CellStyle(workbook);
            array[2] = style;
            // array[2] (SecondColumnStripe) and array[3] (FirstColumnStripe) are built the same
            // way, each with a single edge-5 border on slot 4 at 0.7999816888943144, and differ
            // only in their GetText keys.
            style.ApplyBorderEdgeValue(5, FeatureFlags.GetText(722306), ValueKind.Theme, 4, 0.7999816888943144);
            style = new CellStyle(workbook);
            array[3] = style;
            style.ApplyBorderEdgeValue(5, FeatureFlags.GetText(722318), ValueKind.Theme, 4, 0.7999816888943144);
            style = new CellStyle(workbook);
            array[4] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
            style = new CellStyle(workbook);
            array[5] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
            // array[5] (FirstHeaderCell) combines bold text, the slot-4 fill, and borders on edges
            // 5 and 0 at 0.5999938962981048. array[4] (LastHeaderCell) is only bold with a slot-1
            // edge 0.
            style.SetFillPattern(BorderStyle2.Solid);
            style.SetEdgeValue(1, ValueKind.Theme, 4, 0.7999816888943144);
            style.SetEdgeValue(2, ValueKind.Theme, 4, 0.7999816888943144);
            style.ApplyBorderEdgeValue(5, FeatureFlags.GetText(722330), ValueKind.Theme, 4, 0.5999938962981048);
            style.ApplyBorderEdgeValue(0, FeatureFlags.GetText(722342), ValueKind.Theme, 4, 0.5999938962981048);
            style = new CellStyle(workbook);
            array[6] = style;
            // array[6] (HeaderRow) borders edges 3, 4, 5 and 0 on slot 4 at 0.0. array[7]
            // (TotalRow) borders the same edges at 0.5999938962981048.
            style.ApplyBorderEdgeValue(3, FeatureFlags.GetText(722354), ValueKind.Theme, 4, 0.0);
            style.ApplyBorderEdgeValue(4, FeatureFlags.GetText(722366), ValueKind.Theme, 4, 0.0);
            style.ApplyBorderEdgeValue(5, FeatureFlags.GetText(722378), ValueKind.Theme, 4, 0.0);
            style.ApplyBorderEdgeValue(0, FeatureFlags.GetText(722390), ValueKind.Theme, 4, 0.0);
            style = new CellStyle(workbook);
            array[7] = style;
            style.ApplyBorderEdgeValue(3, FeatureFlags.GetText(722402), ValueKind.Theme, 4, 0.5999938962981048);
            style.ApplyBorderEdgeValue(4, FeatureFlags.GetText(722414), ValueKind.Theme, 4, 0.5999938962981048);
            style.ApplyBorderEdgeValue(5, FeatureFlags.GetText(722426), ValueKind.Theme, 4, 0.5999938962981048);
            style.ApplyBorderEdgeValue(0, FeatureFlags.GetText(722438), ValueKind.Theme, 4, 0.5999938962981048);
            style = new CellStyle(workbook);
            array[8] = style;
            // array[8] (BlankRow) sets one edge-4 border on slot 4 at 0.0.
            style.ApplyBorderEdgeValue(4, FeatureFlags.GetText(722450), ValueKind.Theme, 4, 0.0);
            style = new CellStyle(workbook);
            array[9] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
            // array[9] (LastColumn) and array[10] (FirstColumn) share bold text and four slot-4
            // borders at 0.0. As in tier 0, only FirstColumn adds an edge-7 border on slot 0.
            style.ApplyBorderEdgeValue(3, FeatureFlags.GetText(722462), ValueKind.Theme, 4, 0.0);
            style.ApplyBorderEdgeValue(4, FeatureFlags.GetText(722478), ValueKind.Theme, 4, 0.0);
            style.ApplyBorderEdgeValue(5, FeatureFlags.GetText(722494), ValueKind.Theme, 4, 0.0);
            style.ApplyBorderEdgeValue(0, FeatureFlags.GetText(722510), ValueKind.Theme, 4, 0.0);
            style = new CellStyle(workbook);
            array[10] = style;
            style.Properties().SetBold(true);
            style.SetEdgeValue(0, ValueKind.Theme, 1, 0.0);
            style.ApplyBorderEdgeValue(3, FeatureFlags.GetText(722526), ValueKind.Theme, 4, 0.0);
            style.ApplyBorderEdgeValue(4, FeatureFlags.GetText(722542), ValueKind.Theme, 4, 0.0);
            style.ApplyBorderEdgeValue(5, FeatureFlags.GetText(722558), ValueKind.Theme, 4, 0.0);
            style.ApplyBorderEdgeValue(0, FeatureFlags.GetText(722574), ValueKind.Theme, 4, 0.0);
            style.ApplyBorderEdgeValue(7, FeatureFlags.GetText(722590), ValueKind.Theme, 0, 0.0);
            style = new CellStyle(workbook);
            array[11] = style;
            // array[11] (WholeTable) is the only style in this file whose edge 0 takes the tier's
            // own slot, here slot 4 at -0.249977111117893, instead of slot 1.
            style.SetEdgeValue(0, ValueKind.Theme, 4, -0.249977111117893);
            style.ApplyBorderEdgeValue(7, FeatureFlags.GetText(722602), ValueKind.Theme, 4, 0.7999816888943144);
            // The name key is 722614. The twelve placements follow tier 0's order, with
            // SecondColumnStripe inserted after FirstColumnStripe.
            Group group = new Group(workbook.GetOwner(), FeatureFlags.GetText(722614));
            group.AddPlacement(BoneId.WholeTable, 1, array[11]);
            group.AddPlacement(BoneId.FirstColumn, 1, array[10]);
            group.AddPlacement(BoneId.LastColumn, 1, array[9]);
            group.AddPlacement(BoneId.BlankRow, 1, array[8]);
            group.AddPlacement(BoneId.TotalRow, 1, array[7]);
            group.AddPlacement(BoneId.HeaderRow, 1, array[6]);
            group.AddPlacement(BoneId.FirstHeaderCell, 1, array[5]);
            group.AddPlacement(BoneId.LastHeaderCell, 1, array[4]);
            group.AddPlacement(BoneId.FirstColumnStripe, 1, array[3]);
            group.AddPlacement(BoneId.SecondColumnStripe, 1, array[2]);
            group.AddPlacement(BoneId.FirstTotalCell, 1, array[1]);
            group.AddPlacement(BoneId.LastTotalCell, 1, array[0]);
            return group;
        }
    }
}
