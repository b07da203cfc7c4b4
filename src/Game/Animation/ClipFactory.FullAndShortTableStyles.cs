/*
 * Builds named groups of cell styles for a workbook. Each method creates a fixed number of
 * CellStyle objects bound to the passed workbook and sets their bold flag, slot values, solid
 * pattern and borders from theme colours. It then creates a new Groups2.Group from
 * workbook.GetOwner() and an atbh result, and places every style on exactly one jg.BoneId part.
 * The three Full builders make twelve styles each and differ only in the accent theme (7, 8 or 9)
 * and their atbh integers. The four Short builders make ten styles each, on themes 5 to 8, and
 * cover a different set of parts. No method here calls another, and each call returns a new group
 * holding new styles.
 */
namespace Game.Animation
{
	internal partial class ClipFactory
	{
		internal static Groups2.Group BuildFullClipLevel7(Runtime2.Workbook2 workbook)
		{
			// anchorBase always holds the newest style, and it is reassigned just before each new
			// block. The calls between two assignments therefore configure the style stored at the
			// index above them; a line moved past the next `new` would land on the following style
			// instead.
			Formatting3.CellStyle anchorBase;
			Formatting3.CellStyle[] @base;
			// Twelve entries, one per placement at the end. Every index from 0 to 11 is assigned
			// before the first AddPlacement call, so no placement receives an empty entry.
			@base = new Formatting3.CellStyle[12];
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[0] = anchorBase;

			// Header style (@base[0]) is a solid pattern with slots 1 and 2 both at theme 7, tint
			// about -0.25. @base[8] repeats these three calls exactly, and @base[10] starts with
			// them before adding a border.
			anchorBase.SetFillPattern(bty.BorderStyle2.Solid);
			anchorBase.SetEdgeValue(1, ahc.ValueKind.Theme, 7, -0.249977111117893);
			anchorBase.SetEdgeValue(2, ahc.ValueKind.Theme, 7, -0.249977111117893);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[1] = anchorBase;

			// @base[1], [2], [3] and [5] get identical settings: SetBold plus theme 0 at tint 0.0 in
			// slot 0. They are still separate objects, so editing one part's style leaves the
			// others as they are.
			anchorBase.Properties().SetBold(true);
			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 0, 0.0);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[2] = anchorBase;

			anchorBase.Properties().SetBold(true);
			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 0, 0.0);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[3] = anchorBase;

			anchorBase.Properties().SetBold(true);
			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 0, 0.0);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[4] = anchorBase;

			// FirstHeaderCell (@base[4]) sets only slot 0, at theme 7 and tint about 0.8, with no
			// bold, pattern or border. Whole (@base[11]) opens with this same call.
			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 7, 0.7999816888943144);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[5] = anchorBase;

			anchorBase.Properties().SetBold(true);
			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 0, 0.0);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[6] = anchorBase;

			anchorBase.SetFillPattern(bty.BorderStyle2.Solid);
			// FirstColumn (@base[6]) and LastColumn (@base[7]) get identical settings: the pattern
			// with slots 1 and 2 at theme 7, tint about 0.4. A change meant for both columns has
			// to be made in both blocks.
			anchorBase.SetEdgeValue(1, ahc.ValueKind.Theme, 7, 0.3999755851924192);
			anchorBase.SetEdgeValue(2, ahc.ValueKind.Theme, 7, 0.3999755851924192);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[7] = anchorBase;

			anchorBase.SetFillPattern(bty.BorderStyle2.Solid);
			anchorBase.SetEdgeValue(1, ahc.ValueKind.Theme, 7, 0.3999755851924192);
			anchorBase.SetEdgeValue(2, ahc.ValueKind.Theme, 7, 0.3999755851924192);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[8] = anchorBase;

			anchorBase.SetFillPattern(bty.BorderStyle2.Solid);
			// FirstStripe (@base[8]) matches the Header style @base[0] call for call, so the two
			// parts look the same.
			anchorBase.SetEdgeValue(1, ahc.ValueKind.Theme, 7, -0.249977111117893);
			anchorBase.SetEdgeValue(2, ahc.ValueKind.Theme, 7, -0.249977111117893);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[9] = anchorBase;

			anchorBase.Properties().SetBold(true);
			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 0, 0.0);
			// Subheading extends the plain SetBold style with a border on edge 5, whose style name
			// comes from atbh. The border colour is theme 0 at tint 0.0, not the scheme colour.
			anchorBase.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(714774), ahc.ValueKind.Theme, 0, 0.0);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[10] = anchorBase;

			anchorBase.SetFillPattern(bty.BorderStyle2.Solid);
			anchorBase.SetEdgeValue(1, ahc.ValueKind.Theme, 7, -0.249977111117893);
			anchorBase.SetEdgeValue(2, ahc.ValueKind.Theme, 7, -0.249977111117893);
			// SecondStripe (@base[10]) takes the Header pattern at tint about -0.25 and adds a
			// border on edge 0, coloured theme 0 at tint 0.0 rather than the accent theme.
			anchorBase.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(714790), ahc.ValueKind.Theme, 0, 0.0);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[11] = anchorBase;

			// Whole (@base[11]) joins slot 0 at theme 7, tint about 0.8, with a pattern whose
			// slots 1 and 2 are the untinted accent (tint 0.0), and adds an edge 8 border in theme
			// 0. It is the only style in this method that sets both slot 0 and the pattern.
			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 7, 0.7999816888943144);
			anchorBase.SetFillPattern(bty.BorderStyle2.Solid);
			anchorBase.SetEdgeValue(1, ahc.ValueKind.Theme, 7, 0.0);
			anchorBase.SetEdgeValue(2, ahc.ValueKind.Theme, 7, 0.0);
			anchorBase.ApplyBorderEdgeValue(8, Config2.FeatureFlags.atbh(714806), ahc.ValueKind.Theme, 0, 0.0);
			// The group is created only after all twelve styles are configured. Its two arguments
			// are the workbook's owner and an atbh result, and the styles reach it only through
			// the AddPlacement calls below.
			Groups2.Group result = new Groups2.Group(workbook.GetOwner(), Config2.FeatureFlags.atbh(714818));

			// Each part is paired with one array index, counting down from 11 to 0. Swapping two
			// indexes swaps the looks of those parts, for example FirstColumn and
			// FirstColumnStripe would trade @base[6] and @base[5].
			result.AddPlacement(jg.BoneId.Whole, 1, @base[11]);
			result.AddPlacement(jg.BoneId.SecondStripe, 1, @base[10]);
			result.AddPlacement(jg.BoneId.Subheading, 1, @base[9]);
			result.AddPlacement(jg.BoneId.FirstStripe, 1, @base[8]);

			result.AddPlacement(jg.BoneId.LastColumn, 1, @base[7]);
			result.AddPlacement(jg.BoneId.FirstColumn, 1, @base[6]);
			result.AddPlacement(jg.BoneId.FirstColumnStripe, 1, @base[5]);
			result.AddPlacement(jg.BoneId.FirstHeaderCell, 1, @base[4]);
			result.AddPlacement(jg.BoneId.LastHeaderCell, 1, @base[3]);
			result.AddPlacement(jg.BoneId.FirstFooterCell, 1, @base[2]);
			result.AddPlacement(jg.BoneId.LastFooterCell, 1, @base[1]);
			result.AddPlacement(jg.BoneId.Header, 1, @base[0]);

			return result;
		}
		/// <summary>
		/// Same steps as BuildFullClipLevel7, with theme 8 wherever that method uses theme 7 and
		/// its own atbh integers. The bold parts still use theme 0 in slot 0, and the Subheading,
		/// SecondStripe and Whole borders still use theme 0 at tint 0.0. To keep the three Full
		/// builders matching, any structural edit has to be repeated in each one.
		/// </summary>
		internal static Groups2.Group BuildFullClipLevel8(Runtime2.Workbook2 workbook)
		{
			Formatting3.CellStyle anchorBase;
			Formatting3.CellStyle[] @base;
			@base = new Formatting3.CellStyle[12];
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[0] = anchorBase;

			anchorBase.SetFillPattern(bty.BorderStyle2.Solid);
			// Theme 8 at tint about -0.25 is shared by Header, FirstStripe and SecondStripe here.
			anchorBase.SetEdgeValue(1, ahc.ValueKind.Theme, 8, -0.249977111117893);
			anchorBase.SetEdgeValue(2, ahc.ValueKind.Theme, 8, -0.249977111117893);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[1] = anchorBase;

			anchorBase.Properties().SetBold(true);
			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 0, 0.0);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[2] = anchorBase;

			anchorBase.Properties().SetBold(true);
			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 0, 0.0);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[3] = anchorBase;

			anchorBase.Properties().SetBold(true);
			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 0, 0.0);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[4] = anchorBase;

			// FirstHeaderCell sets only slot 0, at theme 8 and tint about 0.8.
			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 8, 0.7999816888943144);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[5] = anchorBase;

			anchorBase.Properties().SetBold(true);
			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 0, 0.0);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[6] = anchorBase;

			anchorBase.SetFillPattern(bty.BorderStyle2.Solid);
			anchorBase.SetEdgeValue(1, ahc.ValueKind.Theme, 8, 0.3999755851924192);
			anchorBase.SetEdgeValue(2, ahc.ValueKind.Theme, 8, 0.3999755851924192);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[7] = anchorBase;

			anchorBase.SetFillPattern(bty.BorderStyle2.Solid);
			anchorBase.SetEdgeValue(1, ahc.ValueKind.Theme, 8, 0.3999755851924192);
			anchorBase.SetEdgeValue(2, ahc.ValueKind.Theme, 8, 0.3999755851924192);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[8] = anchorBase;

			anchorBase.SetFillPattern(bty.BorderStyle2.Solid);
			anchorBase.SetEdgeValue(1, ahc.ValueKind.Theme, 8, -0.249977111117893);
			anchorBase.SetEdgeValue(2, ahc.ValueKind.Theme, 8, -0.249977111117893);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[9] = anchorBase;

			anchorBase.Properties().SetBold(true);
			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 0, 0.0);
			// Subheading's edge 5 border stays theme 0 at tint 0.0 even though the accent here is
			// theme 8.
			anchorBase.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(714854), ahc.ValueKind.Theme, 0, 0.0);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[10] = anchorBase;

			anchorBase.SetFillPattern(bty.BorderStyle2.Solid);
			anchorBase.SetEdgeValue(1, ahc.ValueKind.Theme, 8, -0.249977111117893);
			anchorBase.SetEdgeValue(2, ahc.ValueKind.Theme, 8, -0.249977111117893);
			anchorBase.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(714870), ahc.ValueKind.Theme, 0, 0.0);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[11] = anchorBase;

			// Whole again pairs slot 0 at tint about 0.8 with the untinted theme 8 pattern and an
			// edge 8 border.
			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 8, 0.7999816888943144);
			anchorBase.SetFillPattern(bty.BorderStyle2.Solid);
			anchorBase.SetEdgeValue(1, ahc.ValueKind.Theme, 8, 0.0);
			anchorBase.SetEdgeValue(2, ahc.ValueKind.Theme, 8, 0.0);
			anchorBase.ApplyBorderEdgeValue(8, Config2.FeatureFlags.atbh(714886), ahc.ValueKind.Theme, 0, 0.0);
			Groups2.Group result = new Groups2.Group(workbook.GetOwner(), Config2.FeatureFlags.atbh(714898));

			// The placement order and the index each part receives match BuildFullClipLevel7
			// exactly, from @base[11] down to @base[0].
			result.AddPlacement(jg.BoneId.Whole, 1, @base[11]);
			result.AddPlacement(jg.BoneId.SecondStripe, 1, @base[10]);
			result.AddPlacement(jg.BoneId.Subheading, 1, @base[9]);
			result.AddPlacement(jg.BoneId.FirstStripe, 1, @base[8]);

			result.AddPlacement(jg.BoneId.LastColumn, 1, @base[7]);
			result.AddPlacement(jg.BoneId.FirstColumn, 1, @base[6]);
			result.AddPlacement(jg.BoneId.FirstColumnStripe, 1, @base[5]);
			result.AddPlacement(jg.BoneId.FirstHeaderCell, 1, @base[4]);
			result.AddPlacement(jg.BoneId.LastHeaderCell, 1, @base[3]);
			result.AddPlacement(jg.BoneId.FirstFooterCell, 1, @base[2]);
			result.AddPlacement(jg.BoneId.LastFooterCell, 1, @base[1]);
			result.AddPlacement(jg.BoneId.Header, 1, @base[0]);

			return result;
		}
		/// <summary>
		/// Third Full builder, identical in structure to BuildFullClipLevel7 and
		/// BuildFullClipLevel8, with theme 9 as the accent and its own atbh integers. It returns
		/// twelve placements and no Footer, with the bold parts on theme 0.
		/// </summary>
		internal static Groups2.Group BuildFullClipLevel9(Runtime2.Workbook2 workbook)
		{
			Formatting3.CellStyle anchorBase;
			Formatting3.CellStyle[] @base;
			@base = new Formatting3.CellStyle[12];
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[0] = anchorBase;

			anchorBase.SetFillPattern(bty.BorderStyle2.Solid);
			// Header, FirstStripe and SecondStripe all use theme 9 at tint about -0.25.
			anchorBase.SetEdgeValue(1, ahc.ValueKind.Theme, 9, -0.249977111117893);
			anchorBase.SetEdgeValue(2, ahc.ValueKind.Theme, 9, -0.249977111117893);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[1] = anchorBase;

			anchorBase.Properties().SetBold(true);
			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 0, 0.0);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[2] = anchorBase;

			anchorBase.Properties().SetBold(true);
			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 0, 0.0);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[3] = anchorBase;

			anchorBase.Properties().SetBold(true);
			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 0, 0.0);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[4] = anchorBase;

			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 9, 0.7999816888943144);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[5] = anchorBase;

			anchorBase.Properties().SetBold(true);
			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 0, 0.0);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[6] = anchorBase;

			// FirstColumn and LastColumn are again identical here, at theme 9 with tint about 0.4.
			anchorBase.SetFillPattern(bty.BorderStyle2.Solid);
			anchorBase.SetEdgeValue(1, ahc.ValueKind.Theme, 9, 0.3999755851924192);
			anchorBase.SetEdgeValue(2, ahc.ValueKind.Theme, 9, 0.3999755851924192);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[7] = anchorBase;

			anchorBase.SetFillPattern(bty.BorderStyle2.Solid);
			anchorBase.SetEdgeValue(1, ahc.ValueKind.Theme, 9, 0.3999755851924192);
			anchorBase.SetEdgeValue(2, ahc.ValueKind.Theme, 9, 0.3999755851924192);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[8] = anchorBase;

			anchorBase.SetFillPattern(bty.BorderStyle2.Solid);
			anchorBase.SetEdgeValue(1, ahc.ValueKind.Theme, 9, -0.249977111117893);
			anchorBase.SetEdgeValue(2, ahc.ValueKind.Theme, 9, -0.249977111117893);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[9] = anchorBase;

			anchorBase.Properties().SetBold(true);
			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 0, 0.0);
			// The Subheading border on edge 5 stays in theme 0, as in the other Full builders.
			anchorBase.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(714934), ahc.ValueKind.Theme, 0, 0.0);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[10] = anchorBase;

			anchorBase.SetFillPattern(bty.BorderStyle2.Solid);
			anchorBase.SetEdgeValue(1, ahc.ValueKind.Theme, 9, -0.249977111117893);
			anchorBase.SetEdgeValue(2, ahc.ValueKind.Theme, 9, -0.249977111117893);
			anchorBase.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(714950), ahc.ValueKind.Theme, 0, 0.0);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[11] = anchorBase;

			// Whole sets slot 0 at theme 9, tint about 0.8, and then the pattern at tint 0.0, plus
			// an edge 8 border in theme 0.
			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 9, 0.7999816888943144);
			anchorBase.SetFillPattern(bty.BorderStyle2.Solid);
			anchorBase.SetEdgeValue(1, ahc.ValueKind.Theme, 9, 0.0);
			anchorBase.SetEdgeValue(2, ahc.ValueKind.Theme, 9, 0.0);
			anchorBase.ApplyBorderEdgeValue(8, Config2.FeatureFlags.atbh(714966), ahc.ValueKind.Theme, 0, 0.0);
			Groups2.Group result = new Groups2.Group(workbook.GetOwner(), Config2.FeatureFlags.atbh(714978));

			// Part to index mapping is the same as in the other two Full builders.
			result.AddPlacement(jg.BoneId.Whole, 1, @base[11]);
			result.AddPlacement(jg.BoneId.SecondStripe, 1, @base[10]);
			result.AddPlacement(jg.BoneId.Subheading, 1, @base[9]);
			result.AddPlacement(jg.BoneId.FirstStripe, 1, @base[8]);

			result.AddPlacement(jg.BoneId.LastColumn, 1, @base[7]);
			result.AddPlacement(jg.BoneId.FirstColumn, 1, @base[6]);
			result.AddPlacement(jg.BoneId.FirstColumnStripe, 1, @base[5]);
			result.AddPlacement(jg.BoneId.FirstHeaderCell, 1, @base[4]);
			result.AddPlacement(jg.BoneId.LastHeaderCell, 1, @base[3]);
			result.AddPlacement(jg.BoneId.FirstFooterCell, 1, @base[2]);
			result.AddPlacement(jg.BoneId.LastFooterCell, 1, @base[1]);
			result.AddPlacement(jg.BoneId.Header, 1, @base[0]);

			return result;
		}
		internal static Groups2.Group BuildShortClipLevel5(Runtime2.Workbook2 workbook)
		{
			Formatting3.CellStyle anchorBase;
			Formatting3.CellStyle[] @base;
			@base = new Formatting3.CellStyle[10];
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[0] = anchorBase;

			// Footer (@base[0]) is slot 0 at theme 0, the pattern with slots 1 and 2 at theme 5,
			// tint about -0.5, and an edge 7 border in that same theme and tint. It sets no bold.
			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 0, 0.0);
			anchorBase.SetFillPattern(bty.BorderStyle2.Solid);
			anchorBase.SetEdgeValue(1, ahc.ValueKind.Theme, 5, -0.499984740745262);
			anchorBase.SetEdgeValue(2, ahc.ValueKind.Theme, 5, -0.499984740745262);
			anchorBase.ApplyBorderEdgeValue(7, Config2.FeatureFlags.atbh(715014), ahc.ValueKind.Theme, 5, -0.499984740745262);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[1] = anchorBase;

			// Header is the Footer style plus SetBold, so keep the two in step.
			anchorBase.Properties().SetBold(true);
			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 0, 0.0);
			anchorBase.SetFillPattern(bty.BorderStyle2.Solid);
			anchorBase.SetEdgeValue(1, ahc.ValueKind.Theme, 5, -0.499984740745262);
			anchorBase.SetEdgeValue(2, ahc.ValueKind.Theme, 5, -0.499984740745262);
			anchorBase.ApplyBorderEdgeValue(7, Config2.FeatureFlags.atbh(715026), ahc.ValueKind.Theme, 5, -0.499984740745262);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[2] = anchorBase;

			// LastFooterCell gets only SetBold and theme 1 in slot 0, with no fill and no border.
			anchorBase.Properties().SetBold(true);
			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0.0);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[3] = anchorBase;

			// FirstFooterCell (@base[3]) starts like LastFooterCell and then adds the pattern at
			// tint about 0.8. It also adds two borders, on edges 5 and 0, both at tint about 0.4,
			// each with its own atbh integer.
			anchorBase.Properties().SetBold(true);
			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0.0);
			anchorBase.SetFillPattern(bty.BorderStyle2.Solid);
			anchorBase.SetEdgeValue(1, ahc.ValueKind.Theme, 5, 0.7999816888943144);
			anchorBase.SetEdgeValue(2, ahc.ValueKind.Theme, 5, 0.7999816888943144);
			anchorBase.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(715038), ahc.ValueKind.Theme, 5, 0.3999755851924192);
			anchorBase.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(715050), ahc.ValueKind.Theme, 5, 0.3999755851924192);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[4] = anchorBase;

			// FirstHeaderCell (@base[4]) is bold with theme 1 in slot 0 and one edge 0 border at
			// tint about 0.8, without a pattern.
			anchorBase.Properties().SetBold(true);
			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0.0);
			anchorBase.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(715062), ahc.ValueKind.Theme, 5, 0.7999816888943144);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[5] = anchorBase;

			// FirstColumn (@base[5]) has borders only, on edges 3 and 4 at tint about 0.8; it sets
			// neither slot 0 nor bold.
			anchorBase.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(715074), ahc.ValueKind.Theme, 5, 0.7999816888943144);
			anchorBase.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(715086), ahc.ValueKind.Theme, 5, 0.7999816888943144);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[6] = anchorBase;

			// LastColumn (@base[6]) is the pattern alone, with slots 1 and 2 at theme 5, tint
			// about 0.4.
			anchorBase.SetFillPattern(bty.BorderStyle2.Solid);
			anchorBase.SetEdgeValue(1, ahc.ValueKind.Theme, 5, 0.3999755851924192);
			anchorBase.SetEdgeValue(2, ahc.ValueKind.Theme, 5, 0.3999755851924192);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[7] = anchorBase;

			// Subheading (@base[7]) equals Header (@base[1]) without its edge 7 border: bold,
			// theme 0 in slot 0 and the dark pattern at tint about -0.5.
			anchorBase.Properties().SetBold(true);
			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 0, 0.0);
			anchorBase.SetFillPattern(bty.BorderStyle2.Solid);
			anchorBase.SetEdgeValue(1, ahc.ValueKind.Theme, 5, -0.499984740745262);
			anchorBase.SetEdgeValue(2, ahc.ValueKind.Theme, 5, -0.499984740745262);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[8] = anchorBase;

			// SecondStripe (@base[8]) is Subheading plus two borders: edge 0 at tint 0.0 and edge
			// 7 at tint about -0.5. That edge 0 border is the only border in this method at an
			// untinted accent colour.
			anchorBase.Properties().SetBold(true);
			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 0, 0.0);
			anchorBase.SetFillPattern(bty.BorderStyle2.Solid);
			anchorBase.SetEdgeValue(1, ahc.ValueKind.Theme, 5, -0.499984740745262);
			anchorBase.SetEdgeValue(2, ahc.ValueKind.Theme, 5, -0.499984740745262);
			anchorBase.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(715098), ahc.ValueKind.Theme, 5, 0.0);
			anchorBase.ApplyBorderEdgeValue(7, Config2.FeatureFlags.atbh(715110), ahc.ValueKind.Theme, 5, -0.499984740745262);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[9] = anchorBase;

			// Whole has a fill at about 0.6, an edge 7 border at about 0.8 and theme 1 in slot 0,
			// without SetBold.
			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0.0);
			anchorBase.SetFillPattern(bty.BorderStyle2.Solid);
			anchorBase.SetEdgeValue(1, ahc.ValueKind.Theme, 5, 0.5999938962981048);
			anchorBase.SetEdgeValue(2, ahc.ValueKind.Theme, 5, 0.5999938962981048);
			anchorBase.ApplyBorderEdgeValue(7, Config2.FeatureFlags.atbh(715122), ahc.ValueKind.Theme, 5, 0.7999816888943144);
			// The group is built as in the Full builders, from the workbook's owner and an atbh
			// result; only the styles and placements differ.
			Groups2.Group result = new Groups2.Group(workbook.GetOwner(), Config2.FeatureFlags.atbh(715134));

			// Ten placements run from @base[9] down to @base[0], and each index is used once.
			// Footer is added last, and FirstStripe, FirstColumnStripe and LastHeaderCell are
			// never placed.
			result.AddPlacement(jg.BoneId.Whole, 1, @base[9]);
			result.AddPlacement(jg.BoneId.SecondStripe, 1, @base[8]);
			result.AddPlacement(jg.BoneId.Subheading, 1, @base[7]);
			result.AddPlacement(jg.BoneId.LastColumn, 1, @base[6]);

			result.AddPlacement(jg.BoneId.FirstColumn, 1, @base[5]);
			result.AddPlacement(jg.BoneId.FirstHeaderCell, 1, @base[4]);
			result.AddPlacement(jg.BoneId.FirstFooterCell, 1, @base[3]);
			result.AddPlacement(jg.BoneId.LastFooterCell, 1, @base[2]);
			result.AddPlacement(jg.BoneId.Header, 1, @base[1]);
			result.AddPlacement(jg.BoneId.Footer, 1, @base[0]);

			return result;
		}
		/// <summary>
		/// Identical to BuildShortClipLevel5 call for call, except that theme 6 replaces theme 5 in
		/// every pattern and border, and the atbh integers are its own. Theme 0 and theme 1 in slot
		/// 0 are unchanged, so the bold and plain parts keep the same text colours.
		/// </summary>
		internal static Groups2.Group BuildShortClipLevel6(Runtime2.Workbook2 workbook)
		{
			Formatting3.CellStyle anchorBase;
			Formatting3.CellStyle[] @base;
			@base = new Formatting3.CellStyle[10];
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[0] = anchorBase;

			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 0, 0.0);
			anchorBase.SetFillPattern(bty.BorderStyle2.Solid);
			// Footer and Header share the theme 6 dark pattern at tint about -0.5 and its matching
			// edge 7 border.
			anchorBase.SetEdgeValue(1, ahc.ValueKind.Theme, 6, -0.499984740745262);
			anchorBase.SetEdgeValue(2, ahc.ValueKind.Theme, 6, -0.499984740745262);
			anchorBase.ApplyBorderEdgeValue(7, Config2.FeatureFlags.atbh(715168), ahc.ValueKind.Theme, 6, -0.499984740745262);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[1] = anchorBase;

			anchorBase.Properties().SetBold(true);
			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 0, 0.0);
			anchorBase.SetFillPattern(bty.BorderStyle2.Solid);
			anchorBase.SetEdgeValue(1, ahc.ValueKind.Theme, 6, -0.499984740745262);
			anchorBase.SetEdgeValue(2, ahc.ValueKind.Theme, 6, -0.499984740745262);
			anchorBase.ApplyBorderEdgeValue(7, Config2.FeatureFlags.atbh(715180), ahc.ValueKind.Theme, 6, -0.499984740745262);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[2] = anchorBase;

			// LastFooterCell is again only bold with theme 1 in slot 0.
			anchorBase.Properties().SetBold(true);
			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0.0);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[3] = anchorBase;

			anchorBase.Properties().SetBold(true);
			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0.0);
			anchorBase.SetFillPattern(bty.BorderStyle2.Solid);
			anchorBase.SetEdgeValue(1, ahc.ValueKind.Theme, 6, 0.7999816888943144);
			anchorBase.SetEdgeValue(2, ahc.ValueKind.Theme, 6, 0.7999816888943144);
			// FirstFooterCell's edge 5 and edge 0 borders both use theme 6 at tint about 0.4,
			// lighter than its tint about 0.8 pattern.
			anchorBase.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(715192), ahc.ValueKind.Theme, 6, 0.3999755851924192);
			anchorBase.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(715204), ahc.ValueKind.Theme, 6, 0.3999755851924192);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[4] = anchorBase;

			anchorBase.Properties().SetBold(true);
			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0.0);
			anchorBase.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(715216), ahc.ValueKind.Theme, 6, 0.7999816888943144);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[5] = anchorBase;

			anchorBase.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(715228), ahc.ValueKind.Theme, 6, 0.7999816888943144);
			anchorBase.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(715240), ahc.ValueKind.Theme, 6, 0.7999816888943144);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[6] = anchorBase;

			anchorBase.SetFillPattern(bty.BorderStyle2.Solid);
			anchorBase.SetEdgeValue(1, ahc.ValueKind.Theme, 6, 0.3999755851924192);
			anchorBase.SetEdgeValue(2, ahc.ValueKind.Theme, 6, 0.3999755851924192);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[7] = anchorBase;

			anchorBase.Properties().SetBold(true);
			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 0, 0.0);
			anchorBase.SetFillPattern(bty.BorderStyle2.Solid);
			anchorBase.SetEdgeValue(1, ahc.ValueKind.Theme, 6, -0.499984740745262);
			anchorBase.SetEdgeValue(2, ahc.ValueKind.Theme, 6, -0.499984740745262);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[8] = anchorBase;

			anchorBase.Properties().SetBold(true);
			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 0, 0.0);
			anchorBase.SetFillPattern(bty.BorderStyle2.Solid);
			anchorBase.SetEdgeValue(1, ahc.ValueKind.Theme, 6, -0.499984740745262);
			anchorBase.SetEdgeValue(2, ahc.ValueKind.Theme, 6, -0.499984740745262);
			// SecondStripe's edge 0 border is the untinted theme 6 accent, while its edge 7 border
			// keeps tint about -0.5.
			anchorBase.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(715252), ahc.ValueKind.Theme, 6, 0.0);
			anchorBase.ApplyBorderEdgeValue(7, Config2.FeatureFlags.atbh(715264), ahc.ValueKind.Theme, 6, -0.499984740745262);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[9] = anchorBase;

			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0.0);
			anchorBase.SetFillPattern(bty.BorderStyle2.Solid);
			anchorBase.SetEdgeValue(1, ahc.ValueKind.Theme, 6, 0.5999938962981048);
			anchorBase.SetEdgeValue(2, ahc.ValueKind.Theme, 6, 0.5999938962981048);
			// Whole pairs a pattern at tint about 0.6 with an edge 7 border at tint about 0.8,
			// both in theme 6.
			anchorBase.ApplyBorderEdgeValue(7, Config2.FeatureFlags.atbh(715276), ahc.ValueKind.Theme, 6, 0.7999816888943144);
			Groups2.Group result = new Groups2.Group(workbook.GetOwner(), Config2.FeatureFlags.atbh(715288));

			// Placement is the same ten part to index pairs as in BuildShortClipLevel5.
			result.AddPlacement(jg.BoneId.Whole, 1, @base[9]);
			result.AddPlacement(jg.BoneId.SecondStripe, 1, @base[8]);
			result.AddPlacement(jg.BoneId.Subheading, 1, @base[7]);
			result.AddPlacement(jg.BoneId.LastColumn, 1, @base[6]);

			result.AddPlacement(jg.BoneId.FirstColumn, 1, @base[5]);
			result.AddPlacement(jg.BoneId.FirstHeaderCell, 1, @base[4]);
			result.AddPlacement(jg.BoneId.FirstFooterCell, 1, @base[3]);
			result.AddPlacement(jg.BoneId.LastFooterCell, 1, @base[2]);
			result.AddPlacement(jg.BoneId.Header, 1, @base[1]);
			result.AddPlacement(jg.BoneId.Footer, 1, @base[0]);

			return result;
		}
		/// <summary>
		/// Short builder on theme 7, matching BuildShortClipLevel5 in every step except the accent
		/// theme and its atbh integers. It shares theme 7 with BuildFullClipLevel7 but yields a
		/// different set of parts and styles.
		/// </summary>
		internal static Groups2.Group BuildShortClipLevel7(Runtime2.Workbook2 workbook)
		{
			Formatting3.CellStyle anchorBase;
			Formatting3.CellStyle[] @base;
			@base = new Formatting3.CellStyle[10];
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[0] = anchorBase;

			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 0, 0.0);
			anchorBase.SetFillPattern(bty.BorderStyle2.Solid);
			// Theme 7 at tint about -0.5 forms the dark pattern for Footer, Header, Subheading and
			// SecondStripe.
			anchorBase.SetEdgeValue(1, ahc.ValueKind.Theme, 7, -0.499984740745262);
			anchorBase.SetEdgeValue(2, ahc.ValueKind.Theme, 7, -0.499984740745262);
			anchorBase.ApplyBorderEdgeValue(7, Config2.FeatureFlags.atbh(715322), ahc.ValueKind.Theme, 7, -0.499984740745262);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[1] = anchorBase;

			anchorBase.Properties().SetBold(true);
			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 0, 0.0);
			anchorBase.SetFillPattern(bty.BorderStyle2.Solid);
			anchorBase.SetEdgeValue(1, ahc.ValueKind.Theme, 7, -0.499984740745262);
			anchorBase.SetEdgeValue(2, ahc.ValueKind.Theme, 7, -0.499984740745262);
			anchorBase.ApplyBorderEdgeValue(7, Config2.FeatureFlags.atbh(715334), ahc.ValueKind.Theme, 7, -0.499984740745262);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[2] = anchorBase;

			anchorBase.Properties().SetBold(true);
			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0.0);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[3] = anchorBase;

			anchorBase.Properties().SetBold(true);
			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0.0);
			anchorBase.SetFillPattern(bty.BorderStyle2.Solid);
			anchorBase.SetEdgeValue(1, ahc.ValueKind.Theme, 7, 0.7999816888943144);
			anchorBase.SetEdgeValue(2, ahc.ValueKind.Theme, 7, 0.7999816888943144);
			anchorBase.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(715346), ahc.ValueKind.Theme, 7, 0.3999755851924192);
			anchorBase.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(715358), ahc.ValueKind.Theme, 7, 0.3999755851924192);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[4] = anchorBase;

			anchorBase.Properties().SetBold(true);
			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0.0);
			anchorBase.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(715370), ahc.ValueKind.Theme, 7, 0.7999816888943144);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[5] = anchorBase;

			// FirstColumn again has only edge 3 and edge 4 borders at tint about 0.8.
			anchorBase.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(715382), ahc.ValueKind.Theme, 7, 0.7999816888943144);
			anchorBase.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(715394), ahc.ValueKind.Theme, 7, 0.7999816888943144);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[6] = anchorBase;

			anchorBase.SetFillPattern(bty.BorderStyle2.Solid);
			anchorBase.SetEdgeValue(1, ahc.ValueKind.Theme, 7, 0.3999755851924192);
			anchorBase.SetEdgeValue(2, ahc.ValueKind.Theme, 7, 0.3999755851924192);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[7] = anchorBase;

			anchorBase.Properties().SetBold(true);
			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 0, 0.0);
			anchorBase.SetFillPattern(bty.BorderStyle2.Solid);
			anchorBase.SetEdgeValue(1, ahc.ValueKind.Theme, 7, -0.499984740745262);
			anchorBase.SetEdgeValue(2, ahc.ValueKind.Theme, 7, -0.499984740745262);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[8] = anchorBase;

			anchorBase.Properties().SetBold(true);
			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 0, 0.0);
			anchorBase.SetFillPattern(bty.BorderStyle2.Solid);
			anchorBase.SetEdgeValue(1, ahc.ValueKind.Theme, 7, -0.499984740745262);
			anchorBase.SetEdgeValue(2, ahc.ValueKind.Theme, 7, -0.499984740745262);
			// SecondStripe's edge 0 border is theme 7 at tint 0.0.
			anchorBase.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(715406), ahc.ValueKind.Theme, 7, 0.0);
			anchorBase.ApplyBorderEdgeValue(7, Config2.FeatureFlags.atbh(715418), ahc.ValueKind.Theme, 7, -0.499984740745262);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[9] = anchorBase;

			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0.0);
			anchorBase.SetFillPattern(bty.BorderStyle2.Solid);
			anchorBase.SetEdgeValue(1, ahc.ValueKind.Theme, 7, 0.5999938962981048);
			anchorBase.SetEdgeValue(2, ahc.ValueKind.Theme, 7, 0.5999938962981048);
			anchorBase.ApplyBorderEdgeValue(7, Config2.FeatureFlags.atbh(715430), ahc.ValueKind.Theme, 7, 0.7999816888943144);
			Groups2.Group result = new Groups2.Group(workbook.GetOwner(), Config2.FeatureFlags.atbh(715442));

			// Ten placements, from Whole on @base[9] to Footer on @base[0].
			result.AddPlacement(jg.BoneId.Whole, 1, @base[9]);
			result.AddPlacement(jg.BoneId.SecondStripe, 1, @base[8]);
			result.AddPlacement(jg.BoneId.Subheading, 1, @base[7]);
			result.AddPlacement(jg.BoneId.LastColumn, 1, @base[6]);

			result.AddPlacement(jg.BoneId.FirstColumn, 1, @base[5]);
			result.AddPlacement(jg.BoneId.FirstHeaderCell, 1, @base[4]);
			result.AddPlacement(jg.BoneId.FirstFooterCell, 1, @base[3]);
			result.AddPlacement(jg.BoneId.LastFooterCell, 1, @base[2]);
			result.AddPlacement(jg.BoneId.Header, 1, @base[1]);
			result.AddPlacement(jg.BoneId.Footer, 1, @base[0]);

			return result;
		}
		/// <summary>
		/// Fourth Short builder, with theme 8 as the accent and otherwise the same calls as
		/// BuildShortClipLevel5. It shares theme 8 with BuildFullClipLevel8.
		/// </summary>
		internal static Groups2.Group BuildShortClipLevel8(Runtime2.Workbook2 workbook)
		{
			Formatting3.CellStyle anchorBase;
			Formatting3.CellStyle[] @base;
			@base = new Formatting3.CellStyle[10];
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[0] = anchorBase;

			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 0, 0.0);
			anchorBase.SetFillPattern(bty.BorderStyle2.Solid);
			// The dark pattern here is theme 8 at tint about -0.5.
			anchorBase.SetEdgeValue(1, ahc.ValueKind.Theme, 8, -0.499984740745262);
			anchorBase.SetEdgeValue(2, ahc.ValueKind.Theme, 8, -0.499984740745262);
			anchorBase.ApplyBorderEdgeValue(7, Config2.FeatureFlags.atbh(715476), ahc.ValueKind.Theme, 8, -0.499984740745262);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[1] = anchorBase;

			anchorBase.Properties().SetBold(true);
			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 0, 0.0);
			anchorBase.SetFillPattern(bty.BorderStyle2.Solid);
			anchorBase.SetEdgeValue(1, ahc.ValueKind.Theme, 8, -0.499984740745262);
			anchorBase.SetEdgeValue(2, ahc.ValueKind.Theme, 8, -0.499984740745262);
			anchorBase.ApplyBorderEdgeValue(7, Config2.FeatureFlags.atbh(715488), ahc.ValueKind.Theme, 8, -0.499984740745262);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[2] = anchorBase;

			anchorBase.Properties().SetBold(true);
			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0.0);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[3] = anchorBase;

			anchorBase.Properties().SetBold(true);
			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0.0);
			anchorBase.SetFillPattern(bty.BorderStyle2.Solid);
			anchorBase.SetEdgeValue(1, ahc.ValueKind.Theme, 8, 0.7999816888943144);
			anchorBase.SetEdgeValue(2, ahc.ValueKind.Theme, 8, 0.7999816888943144);
			anchorBase.ApplyBorderEdgeValue(5, Config2.FeatureFlags.atbh(715500), ahc.ValueKind.Theme, 8, 0.3999755851924192);
			anchorBase.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(715512), ahc.ValueKind.Theme, 8, 0.3999755851924192);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[4] = anchorBase;

			anchorBase.Properties().SetBold(true);
			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0.0);
			// FirstHeaderCell has one edge 0 border, in theme 8 at tint about 0.8.
			anchorBase.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(715524), ahc.ValueKind.Theme, 8, 0.7999816888943144);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[5] = anchorBase;

			anchorBase.ApplyBorderEdgeValue(3, Config2.FeatureFlags.atbh(715536), ahc.ValueKind.Theme, 8, 0.7999816888943144);
			anchorBase.ApplyBorderEdgeValue(4, Config2.FeatureFlags.atbh(715548), ahc.ValueKind.Theme, 8, 0.7999816888943144);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[6] = anchorBase;

			anchorBase.SetFillPattern(bty.BorderStyle2.Solid);
			anchorBase.SetEdgeValue(1, ahc.ValueKind.Theme, 8, 0.3999755851924192);
			anchorBase.SetEdgeValue(2, ahc.ValueKind.Theme, 8, 0.3999755851924192);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[7] = anchorBase;

			anchorBase.Properties().SetBold(true);
			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 0, 0.0);
			anchorBase.SetFillPattern(bty.BorderStyle2.Solid);
			anchorBase.SetEdgeValue(1, ahc.ValueKind.Theme, 8, -0.499984740745262);
			anchorBase.SetEdgeValue(2, ahc.ValueKind.Theme, 8, -0.499984740745262);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[8] = anchorBase;

			anchorBase.Properties().SetBold(true);
			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 0, 0.0);
			anchorBase.SetFillPattern(bty.BorderStyle2.Solid);
			anchorBase.SetEdgeValue(1, ahc.ValueKind.Theme, 8, -0.499984740745262);
			anchorBase.SetEdgeValue(2, ahc.ValueKind.Theme, 8, -0.499984740745262);
			// SecondStripe's edge 0 border is the untinted theme 8 colour.
			anchorBase.ApplyBorderEdgeValue(0, Config2.FeatureFlags.atbh(715560), ahc.ValueKind.Theme, 8, 0.0);
			anchorBase.ApplyBorderEdgeValue(7, Config2.FeatureFlags.atbh(715572), ahc.ValueKind.Theme, 8, -0.499984740745262);
			anchorBase = new Formatting3.CellStyle(workbook);
			@base[9] = anchorBase;

			anchorBase.SetEdgeValue(0, ahc.ValueKind.Theme, 1, 0.0);
			anchorBase.SetFillPattern(bty.BorderStyle2.Solid);
			anchorBase.SetEdgeValue(1, ahc.ValueKind.Theme, 8, 0.5999938962981048);
			anchorBase.SetEdgeValue(2, ahc.ValueKind.Theme, 8, 0.5999938962981048);
			anchorBase.ApplyBorderEdgeValue(7, Config2.FeatureFlags.atbh(715584), ahc.ValueKind.Theme, 8, 0.7999816888943144);
			Groups2.Group result = new Groups2.Group(workbook.GetOwner(), Config2.FeatureFlags.atbh(715596));

			// Placement order and indexes match the other three Short builders.
			result.AddPlacement(jg.BoneId.Whole, 1, @base[9]);
			result.AddPlacement(jg.BoneId.SecondStripe, 1, @base[8]);
			result.AddPlacement(jg.BoneId.Subheading, 1, @base[7]);
			result.AddPlacement(jg.BoneId.LastColumn, 1, @base[6]);

			result.AddPlacement(jg.BoneId.FirstColumn, 1, @base[5]);
			result.AddPlacement(jg.BoneId.FirstHeaderCell, 1, @base[4]);
			result.AddPlacement(jg.BoneId.FirstFooterCell, 1, @base[3]);
			result.AddPlacement(jg.BoneId.LastFooterCell, 1, @base[2]);
			result.AddPlacement(jg.BoneId.Header, 1, @base[1]);
			result.AddPlacement(jg.BoneId.Footer, 1, @base[0]);

			return result;
		}
	}
}
