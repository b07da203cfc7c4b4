namespace anj
{
	/// <summary>
	/// Country or language of a workbook, numbered by the international telephone country code as
	/// in the binary format's country record (1 United States, 44 United Kingdom, 49 Germany ...).
	/// The language names are aliases of their country. None (also Default and Unknown) means no
	/// country set, so the current culture is used.
	/// </summary>
	public enum LanguageId
	{
		None = 0,
		UnitedStates = 1,
		Canada = 2,
		International = 3,
		Russia = 7,
		Egypt = 20,
		Greece = 30,
		Netherlands = 31,
		Belgium = 32,
		France = 33,
		Spain = 34,
		Hungary = 36,
		Italy = 39,
		Switzerland = 41,
		Austria = 43,
		UnitedKingdom = 44,
		Denmark = 45,
		Sweden = 46,
		Norway = 47,
		Poland = 48,
		Germany = 49,
		Mexico = 52,
		Brazil = 55,
		Australia = 61,
		NewZealand = 64,
		Thailand = 66,
		Japan = 81,
		Korea = 82,
		Vietnam = 84,
		China = 86,
		Turkey = 90,
		India = 91,
		Morocco = 212,
		Algeria = 213,
		Libya = 218,
		Portugal = 351,
		Iceland = 354,
		Finland = 358,
		CzechRepublic = 420,
		Taiwan = 886,
		Lebanon = 961,
		Jordan = 962,
		Syria = 963,
		Iraq = 964,
		Kuwait = 965,
		SaudiArabia = 966,
		UnitedArabEmirates = 971,
		Israel = 972,
		Qatar = 974,
		Iran = 981,

		/// <summary>
		/// The mode in which the date functions try text as a date before trying it as a number;
		/// no country record gives it.
		/// </summary>
		DAY = 65535,

		Default = None,
		Unknown = None,
		EnglishUS = UnitedStates,
		EnglishCanada = Canada,
		EnglishInternational = International,
		EnglishAustralia = Australia,
		English = UnitedKingdom,
		Russian = Russia,
		French = France,
		Spanish = Spain,
		Italian = Italy,
		German = Germany,
		Thai = Thailand,
		Korean = Korea,
		ChineseSimplified = China,
		Arabic = SaudiArabia,
	}
}
