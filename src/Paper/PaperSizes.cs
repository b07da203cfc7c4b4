/*
 * Maps paper names to width-height pairs and finds the name whose size lies within a fixed
 * tolerance of a given size, falling back to a default label when none does. The table is filled
 * once in the static constructor. FindPaperName scans it in Hashtable enumeration order, which
 * does not follow insertion order, so when several entries match, the order below does not decide
 * which name comes back.
 */
using System.Collections;
using System.Drawing;

namespace Paper
{
	internal class PaperSizes
	{
		/// <summary>
		/// Keys are name strings from FeatureFlags.atbh and values are boxed SizeF; Hashtable.Add
		/// throws on a repeated key, which would make the static constructor fail.
		/// </summary>
		private static readonly Hashtable sizes;

		/// <summary>
		/// Computed from 2 by MillimetresToPoints, so targets and the SizeF values below must be in
		/// the unit that helper returns for the comparison to hold.
		/// </summary>
		private static readonly double tolerance;

		static PaperSizes()
		{
			sizes = new Hashtable();
			tolerance = bke.UnitConverter.MillimetresToPoints(2d);
			// Width comes first: 841.85 by 1190.55 has a height-to-width ratio of about 1.414, and
			// each of the next two entries takes the previous entry's width as its height, halving
			// the area each time.
			sizes.Add(Config2.FeatureFlags.atbh(291706), new SizeF(841.85f, 1190.55f));
			sizes.Add(Config2.FeatureFlags.atbh(291728), new SizeF(595.25f, 841.85f));
			sizes.Add(Config2.FeatureFlags.atbh(291750), new SizeF(419.5f, 595.25f));
			// 708.65 by 1000.6 is within 0.03 of the later 708.66 by 1000.63 entry, so both match
			// nearly the same targets.
			sizes.Add(Config2.FeatureFlags.atbh(291772), new SizeF(708.65f, 1000.6f));
			sizes.Add(Config2.FeatureFlags.atbh(291794), new SizeF(498.85f, 708.65f));
			// 311.8 by 623.6 sits within 0.02 of the later 311.81 by 623.62 entry.
			sizes.Add(Config2.FeatureFlags.atbh(291832), new SizeF(311.8f, 623.6f));
			sizes.Add(Config2.FeatureFlags.atbh(291868), new SizeF(522f, 756f));
			sizes.Add(Config2.FeatureFlags.atbh(291922), new SizeF(576f, 936f));
			// 792 by 1224 appears again later with the same values, as does 612 by 792 two lines
			// down.
			sizes.Add(Config2.FeatureFlags.atbh(291966), new SizeF(792f, 1224f));
			sizes.Add(Config2.FeatureFlags.atbh(292012), new SizeF(612f, 1008f));
			sizes.Add(Config2.FeatureFlags.atbh(292058), new SizeF(612f, 792f));
			sizes.Add(Config2.FeatureFlags.atbh(292106), new SizeF(720f, 1008f));
			sizes.Add(Config2.FeatureFlags.atbh(292152), new SizeF(576f, 720f));
			sizes.Add(Config2.FeatureFlags.atbh(292196), new SizeF(396f, 612f));
			sizes.Add(Config2.FeatureFlags.atbh(292250), new SizeF(792f, 1224f));
			sizes.Add(Config2.FeatureFlags.atbh(292300), new SizeF(311.81f, 623.62f));
			sizes.Add(Config2.FeatureFlags.atbh(292338), new SizeF(493.23f, 666.14f));
			// These sizes form a chain in which each height is the next larger entry's width:
			// 87.87 by 124.72, 124.72 by 175.75, 175.75 by 249.45, and 249.45 by 354.33 below.
			sizes.Add(Config2.FeatureFlags.atbh(292370), new SizeF(87.87f, 124.72f));
			sizes.Add(Config2.FeatureFlags.atbh(292394), new SizeF(124.72f, 175.75f));
			sizes.Add(Config2.FeatureFlags.atbh(292416), new SizeF(175.75f, 249.45f));
			// A second chain runs 73.7 by 104.88 and 104.88 by 147.4, then continues further down
			// with 147.4 by 209.76 and 209.76 by 297.64.
			sizes.Add(Config2.FeatureFlags.atbh(292438), new SizeF(73.7f, 104.88f));
			sizes.Add(Config2.FeatureFlags.atbh(292462), new SizeF(104.88f, 147.4f));
			sizes.Add(Config2.FeatureFlags.atbh(292484), new SizeF(249.45f, 354.33f));
			// Large sizes are listed out of order: 1000.63 by 1417.32 leads to 1417.32 by 2004.09,
			// then 2004.09 by 2834.65 and 2834.65 by 4008.19.
			sizes.Add(Config2.FeatureFlags.atbh(292506), new SizeF(2004.09f, 2834.65f));
			sizes.Add(Config2.FeatureFlags.atbh(292528), new SizeF(2834.65f, 4008.19f));
			sizes.Add(Config2.FeatureFlags.atbh(292550), new SizeF(1000.63f, 1417.32f));
			sizes.Add(Config2.FeatureFlags.atbh(292572), new SizeF(1417.32f, 2004.09f));
			sizes.Add(Config2.FeatureFlags.atbh(292594), new SizeF(297.64f, 419.53f));
			sizes.Add(Config2.FeatureFlags.atbh(292616), new SizeF(1683.78f, 2383.94f));
			sizes.Add(Config2.FeatureFlags.atbh(292638), new SizeF(2383.94f, 3370.39f));
			sizes.Add(Config2.FeatureFlags.atbh(292660), new SizeF(1190.55f, 1683.78f));
			sizes.Add(Config2.FeatureFlags.atbh(292682), new SizeF(667.56f, 913.61f));
			sizes.Add(Config2.FeatureFlags.atbh(292714), new SizeF(229.61f, 323.15f));
			// 323.15 by 459.21 is entered three times here and below, 649.13 by 918.43 and 918.43
			// by 1298.27 three times each, and 459.21 by 649.13 twice, so any target that matches
			// one copy matches every copy.
			sizes.Add(Config2.FeatureFlags.atbh(292736), new SizeF(323.15f, 459.21f));
			sizes.Add(Config2.FeatureFlags.atbh(292758), new SizeF(147.4f, 209.76f));
			sizes.Add(Config2.FeatureFlags.atbh(292780), new SizeF(209.76f, 297.64f));
			sizes.Add(Config2.FeatureFlags.atbh(292802), new SizeF(569.76f, 782.36f));
			sizes.Add(Config2.FeatureFlags.atbh(292834), new SizeF(708.66f, 1000.63f));
			sizes.Add(Config2.FeatureFlags.atbh(292872), new SizeF(912.76f, 1261.42f));
			sizes.Add(Config2.FeatureFlags.atbh(292904), new SizeF(323.15f, 459.21f));
			sizes.Add(Config2.FeatureFlags.atbh(292942), new SizeF(323.15f, 649.13f));
			sizes.Add(Config2.FeatureFlags.atbh(292984), new SizeF(649.13f, 918.43f));
			sizes.Add(Config2.FeatureFlags.atbh(293022), new SizeF(459.21f, 649.13f));
			sizes.Add(Config2.FeatureFlags.atbh(293060), new SizeF(907.09f, 1275.59f));
			sizes.Add(Config2.FeatureFlags.atbh(293086), new SizeF(918.43f, 1298.27f));
			// This chain runs from 79.37 by 113.39 through 161.57 by 229.61 and continues through
			// 229.61 by 323.15 above, up to 2599.37 by 3676.54.
			sizes.Add(Config2.FeatureFlags.atbh(293124), new SizeF(79.37f, 113.39f));
			sizes.Add(Config2.FeatureFlags.atbh(293148), new SizeF(113.39f, 161.57f));
			sizes.Add(Config2.FeatureFlags.atbh(293170), new SizeF(161.57f, 229.61f));
			sizes.Add(Config2.FeatureFlags.atbh(293192), new SizeF(459.21f, 649.13f));
			sizes.Add(Config2.FeatureFlags.atbh(293214), new SizeF(649.13f, 918.43f));
			sizes.Add(Config2.FeatureFlags.atbh(293236), new SizeF(1836.85f, 2599.37f));
			sizes.Add(Config2.FeatureFlags.atbh(293258), new SizeF(2599.37f, 3676.54f));
			sizes.Add(Config2.FeatureFlags.atbh(293280), new SizeF(918.43f, 1298.27f));
			sizes.Add(Config2.FeatureFlags.atbh(293302), new SizeF(1298.27f, 1836.85f));
			sizes.Add(Config2.FeatureFlags.atbh(293324), new SizeF(360f, 828f));
			sizes.Add(Config2.FeatureFlags.atbh(293392), new SizeF(864.57f, 1380.47f));
			sizes.Add(Config2.FeatureFlags.atbh(293440), new SizeF(684f, 864f));
			sizes.Add(Config2.FeatureFlags.atbh(293498), new SizeF(1584f, 2448f));
			sizes.Add(Config2.FeatureFlags.atbh(293546), new SizeF(342f, 792f));
			sizes.Add(Config2.FeatureFlags.atbh(293614), new SizeF(288f, 432f));
			sizes.Add(Config2.FeatureFlags.atbh(293656), new SizeF(288f, 576f));
			sizes.Add(Config2.FeatureFlags.atbh(293698), new SizeF(279f, 504f));
			sizes.Add(Config2.FeatureFlags.atbh(293764), new SizeF(720f, 792f));
			sizes.Add(Config2.FeatureFlags.atbh(293810), new SizeF(261f, 468f));
			sizes.Add(Config2.FeatureFlags.atbh(293878), new SizeF(609.45f, 779.53f));
			sizes.Add(Config2.FeatureFlags.atbh(293926), new SizeF(297f, 684f));
			sizes.Add(Config2.FeatureFlags.atbh(293994), new SizeF(324f, 747f));
			sizes.Add(Config2.FeatureFlags.atbh(294062), new SizeF(1224f, 1584f));
			sizes.Add(Config2.FeatureFlags.atbh(294110), new SizeF(648f, 792f));
			sizes.Add(Config2.FeatureFlags.atbh(294154), new SizeF(720f, 864f));
			sizes.Add(Config2.FeatureFlags.atbh(294200), new SizeF(612f, 864f));
			// 1728 by 2592 links with 864 by 1296 and 1296 by 1728 above and 2592 by 3456 below
			// into the chain 864, 1296, 1728, 2592, 3456, in which each height is the next width.
			sizes.Add(Config2.FeatureFlags.atbh(294278), new SizeF(1728f, 2592f));
			sizes.Add(Config2.FeatureFlags.atbh(294350), new SizeF(643.46f, 1009.13f));
			sizes.Add(Config2.FeatureFlags.atbh(294398), new SizeF(648f, 864f));
			sizes.Add(Config2.FeatureFlags.atbh(294470), new SizeF(279f, 639f));
			sizes.Add(Config2.FeatureFlags.atbh(294536), new SizeF(841.68f, 1296f));
			sizes.Add(Config2.FeatureFlags.atbh(294596), new SizeF(612f, 913.68f));
			sizes.Add(Config2.FeatureFlags.atbh(294652), new SizeF(1008f, 1224f));
			// 360 by 504 lies 0.57 from the later 360 by 504.57, so any tolerance above that lets
			// a target between them match both.
			sizes.Add(Config2.FeatureFlags.atbh(294698), new SizeF(360f, 504f));
			sizes.Add(Config2.FeatureFlags.atbh(294740), new SizeF(864f, 1296f));
			sizes.Add(Config2.FeatureFlags.atbh(294812), new SizeF(1296f, 1728f));
			sizes.Add(Config2.FeatureFlags.atbh(294884), new SizeF(612f, 792f));
			sizes.Add(Config2.FeatureFlags.atbh(294928), new SizeF(612f, 936f));
			sizes.Add(Config2.FeatureFlags.atbh(295000), new SizeF(2592f, 3456f));
			sizes.Add(Config2.FeatureFlags.atbh(295072), new SizeF(2448f, 3168f));
			sizes.Add(Config2.FeatureFlags.atbh(295120), new SizeF(289.13f, 498.9f));
			sizes.Add(Config2.FeatureFlags.atbh(295156), new SizeF(453.54f, 651.97f));
			sizes.Add(Config2.FeatureFlags.atbh(295192), new SizeF(340.16f, 875.91f));
			sizes.Add(Config2.FeatureFlags.atbh(295228), new SizeF(340.16f, 651.97f));
			sizes.Add(Config2.FeatureFlags.atbh(295264), new SizeF(311.81f, 589.61f));
			sizes.Add(Config2.FeatureFlags.atbh(295300), new SizeF(289.13f, 467.72f));
			sizes.Add(Config2.FeatureFlags.atbh(295336), new SizeF(918.43f, 1298.27f));
			sizes.Add(Config2.FeatureFlags.atbh(295374), new SizeF(413.86f, 609.45f));
			// 274.96 by 428.03 repeats two lines down.
			sizes.Add(Config2.FeatureFlags.atbh(295398), new SizeF(274.96f, 428.03f));
			sizes.Add(Config2.FeatureFlags.atbh(295428), new SizeF(649.13f, 918.43f));
			sizes.Add(Config2.FeatureFlags.atbh(295464), new SizeF(274.96f, 428.03f));
			sizes.Add(Config2.FeatureFlags.atbh(295488), new SizeF(354.33f, 498.9f));
			sizes.Add(Config2.FeatureFlags.atbh(295524), new SizeF(252.28f, 360f));
			sizes.Add(Config2.FeatureFlags.atbh(295558), new SizeF(277.8f, 419.53f));
			sizes.Add(Config2.FeatureFlags.atbh(295604), new SizeF(283.46f, 419.53f));
			// 566.93 by 419.53 is the only entry wider than it is tall; whether a target given in
			// the other orientation matches it rests on SizesApproxEqual.
			sizes.Add(Config2.FeatureFlags.atbh(295654), new SizeF(566.93f, 419.53f));
			sizes.Add(Config2.FeatureFlags.atbh(295716), new SizeF(340.16f, 498.9f));
			sizes.Add(Config2.FeatureFlags.atbh(295762), new SizeF(323.15f, 459.21f));
			sizes.Add(Config2.FeatureFlags.atbh(295808), new SizeF(566.93f, 839.06f));
			sizes.Add(Config2.FeatureFlags.atbh(295876), new SizeF(360f, 504.57f));
			sizes.Add(Config2.FeatureFlags.atbh(295912), new SizeF(297.64f, 666.14f));
			sizes.Add(Config2.FeatureFlags.atbh(295958), new SizeF(680.31f, 941.1f));
			sizes.Add(Config2.FeatureFlags.atbh(296006), new SizeF(255.12f, 581.1f));
			sizes.Add(Config2.FeatureFlags.atbh(296054), new SizeF(612.28f, 785.2f));
			sizes.Add(Config2.FeatureFlags.atbh(296102), new SizeF(340.16f, 666.14f));
			sizes.Add(Config2.FeatureFlags.atbh(296150), new SizeF(277.8f, 538.58f));
			// A chain of eleven sizes entered out of order, from 90.71 by 127.56 through 127.56 by
			// 181.42 and 181.42 by 257.95 up to 2919.69 by 4127.24, with each height being the
			// next width.
			sizes.Add(Config2.FeatureFlags.atbh(296196), new SizeF(90.71f, 127.56f));
			sizes.Add(Config2.FeatureFlags.atbh(296220), new SizeF(181.42f, 257.95f));
			sizes.Add(Config2.FeatureFlags.atbh(296242), new SizeF(127.56f, 181.42f));
			sizes.Add(Config2.FeatureFlags.atbh(296264), new SizeF(1459.84f, 2063.62f));
			sizes.Add(Config2.FeatureFlags.atbh(296286), new SizeF(1031.81f, 1459.84f));
			sizes.Add(Config2.FeatureFlags.atbh(296308), new SizeF(2919.69f, 4127.24f));
			sizes.Add(Config2.FeatureFlags.atbh(296330), new SizeF(2063.62f, 2919.69f));
			sizes.Add(Config2.FeatureFlags.atbh(296352), new SizeF(362.83f, 515.91f));
			sizes.Add(Config2.FeatureFlags.atbh(296374), new SizeF(257.95f, 362.83f));
			sizes.Add(Config2.FeatureFlags.atbh(296396), new SizeF(728.5f, 1031.81f));
			sizes.Add(Config2.FeatureFlags.atbh(296418), new SizeF(515.91f, 728.5f));
			sizes.Add(Config2.FeatureFlags.atbh(296440), new SizeF(155.91f, 257.95f));
			sizes.Add(Config2.FeatureFlags.atbh(296476), new SizeF(595.28f, 935.43f));
			sizes.Add(Config2.FeatureFlags.atbh(296522), new SizeF(153.07f, 243.78f));
			// 623.62 by 623.62 is the only square entry.
			sizes.Add(Config2.FeatureFlags.atbh(296554), new SizeF(623.62f, 623.62f));
			sizes.Add(Config2.FeatureFlags.atbh(296616), new SizeF(932.6f, 1369.13f));
			sizes.Add(Config2.FeatureFlags.atbh(296662), new SizeF(311.81f, 651.97f));
		}

		internal static string FindPaperName(SizeF target)
		{
			// Returns on the first hit, so when entries overlap the answer depends on enumeration
			// order, not on which entry is closest.
			foreach (object key in sizes.Keys)
			{
				SizeF size = (SizeF)sizes[key];
				if (crq.ConversionHelper.SizesApproxEqual(size, target, tolerance))
				{
					return (string)key;
				}
			}
			// Reached only when no entry matches; the fallback label also comes from
			// FeatureFlags.atbh.
			return Config2.FeatureFlags.atbh(296726);
		}
	}
}
