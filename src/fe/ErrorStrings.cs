namespace fe
{
	/// <summary>
	/// The hidden format and culture strings of the number formatter, looked up by id in the same
	/// way as Config2.FeatureFlags (and, like it, blank in this repository).
	/// </summary>
	internal static class ErrorStrings
	{
		internal static string Error408 => Config2.FeatureFlags.GetString(408);
		internal static string Error424 => Config2.FeatureFlags.GetString(424);
		internal static string Error471 => Config2.FeatureFlags.GetString(471);
		internal static string Error475 => Config2.FeatureFlags.GetString(475);
		internal static string Error490 => Config2.FeatureFlags.GetString(490);
		internal static string Error494 => Config2.FeatureFlags.GetString(494);
		internal static string Error515 => Config2.FeatureFlags.GetString(515);
		internal static string Error520 => Config2.FeatureFlags.GetString(520);
		internal static string Error528 => Config2.FeatureFlags.GetString(528);
		internal static string Error534 => Config2.FeatureFlags.GetString(534);
		internal static string Error572 => Config2.FeatureFlags.GetString(572);
		internal static string Error578 => Config2.FeatureFlags.GetString(578);
		internal static string Error590 => Config2.FeatureFlags.GetString(590);
		internal static string Error604 => Config2.FeatureFlags.GetString(604);
		internal static string Error624 => Config2.FeatureFlags.GetString(624);
		internal static string Error638 => Config2.FeatureFlags.GetString(638);
		internal static string Error644 => Config2.FeatureFlags.GetString(644);
		internal static string Error658 => Config2.FeatureFlags.GetString(658);
		internal static string Error664 => Config2.FeatureFlags.GetString(664);
		internal static string Error684 => Config2.FeatureFlags.GetString(684);
		internal static string Error690 => Config2.FeatureFlags.GetString(690);
		internal static string Error710 => Config2.FeatureFlags.GetString(710);
		internal static string Error716 => Config2.FeatureFlags.GetString(716);
		internal static string Error724 => Config2.FeatureFlags.GetString(724);
		internal static string Error738 => Config2.FeatureFlags.GetString(738);
		internal static string Error758 => Config2.FeatureFlags.GetString(758);
		internal static string Error776 => Config2.FeatureFlags.GetString(776);
		internal static string Error796 => Config2.FeatureFlags.GetString(796);
		internal static string Error814 => Config2.FeatureFlags.GetString(814);
		internal static string Error828 => Config2.FeatureFlags.GetString(828);
		internal static string Error834 => Config2.FeatureFlags.GetString(834);
		internal static string Error852 => Config2.FeatureFlags.GetString(852);
		internal static string Error866 => Config2.FeatureFlags.GetString(866);
		internal static string Error926 => Config2.FeatureFlags.GetString(926);
		internal static string Error986 => Config2.FeatureFlags.GetString(986);
		internal static string Error1048 => Config2.FeatureFlags.GetString(1048);
		internal static string Error1104 => Config2.FeatureFlags.GetString(1104);
		internal static string Error1176 => Config2.FeatureFlags.GetString(1176);
		internal static string Error1182 => Config2.FeatureFlags.GetString(1182);
		internal static string Error1240 => Config2.FeatureFlags.GetString(1240);
		internal static string Error1314 => Config2.FeatureFlags.GetString(1314);
		internal static string Error1390 => Config2.FeatureFlags.GetString(1390);
		internal static string Error1466 => Config2.FeatureFlags.GetString(1466);
		internal static string Error1542 => Config2.FeatureFlags.GetString(1542);
		internal static string Error1610 => Config2.FeatureFlags.GetString(1610);
		internal static string Error1616 => Config2.FeatureFlags.GetString(1616);
		internal static string Error1624 => Config2.FeatureFlags.GetString(1624);
		internal static string Error1630 => Config2.FeatureFlags.GetString(1630);
		internal static string Error1644 => Config2.FeatureFlags.GetString(1644);
		internal static string Error1658 => Config2.FeatureFlags.GetString(1658);
		internal static string Error1672 => Config2.FeatureFlags.GetString(1672);
		internal static string Error1686 => Config2.FeatureFlags.GetString(1686);
		internal static string Error1700 => Config2.FeatureFlags.GetString(1700);
		internal static string Error1716 => Config2.FeatureFlags.GetString(1716);
		internal static string Error1730 => Config2.FeatureFlags.GetString(1730);
		internal static string Error1750 => Config2.FeatureFlags.GetString(1750);
		internal static string Error1760 => Config2.FeatureFlags.GetString(1760);
		internal static string Error1766 => Config2.FeatureFlags.GetString(1766);
		internal static string Error1772 => Config2.FeatureFlags.GetString(1772);
		internal static string Error1778 => Config2.FeatureFlags.GetString(1778);
		internal static string Error1784 => Config2.FeatureFlags.GetString(1784);
		internal static string Error1790 => Config2.FeatureFlags.GetString(1790);
		internal static string Error1796 => Config2.FeatureFlags.GetString(1796);
	}
}
