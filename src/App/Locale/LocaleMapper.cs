/*
 * Builds the 4-byte payload of record 140 from a culture and a language id. The constructor
 * resolves an interface code by trying a region lookup first and falling back to a language
 * lookup, then writes it and the workbook code as two ushorts in BitConverter byte order.
 */
namespace App.Locale {
	internal class LocaleMapper : Network.Packets.PacketBase {
		/// <summary>
		/// The COUNTRY record (140): the country code of the user interface, taken from the
		/// culture's region (GetRegionCode), and the workbook's own country, or the same code when
		/// the workbook has none.
		/// </summary>
		internal LocaleMapper(System.Globalization.CultureInfo culture, anj.LanguageId country) {
			SetPacketId(140);
			SetPayloadLength(4);
			Payload = new byte[4];
			// Code 1 is kept when culture is null.
			ushort interfaceCode = 1;
			if (culture != null) {
				System.Globalization.RegionInfo region = null;
				// RegionInfo throws for names it cannot map, such as neutral cultures. The catch
				// turns that into null so the language mapping is used instead.
				try {
					region = new System.Globalization.RegionInfo(culture.Name);
				} catch {
					region = null;
				}
				interfaceCode = region != null ? GetRegionCode(region, culture) : GetLanguageCode(culture);
			}
			// With LanguageId.None the workbook code repeats the interface code, so both halves of
			// the payload match.
			ushort workbookCode = country != anj.LanguageId.None ? (ushort)country : interfaceCode;
			System.Array.Copy(System.BitConverter.GetBytes(interfaceCode), 0, Payload, 0, 2);
			System.Array.Copy(System.BitConverter.GetBytes(workbookCode), 0, Payload, 2, 2);
		}
		ushort GetRegionCode(System.Globalization.RegionInfo region, System.Globalization.CultureInfo culture) {
			try {
				string regionName = region.ThreeLetterISORegionName;
				// One specific three-letter region name yields 32. Any other region, or an
				// exception reading the name, falls through to the language mapping.
				if (regionName != null && regionName == Config2.FeatureFlags.atbh(205444)) return 32;
				return GetLanguageCode(culture);
			}catch {
				return GetLanguageCode(culture);
			}
		}
		ushort GetLanguageCode(System.Globalization.CultureInfo culture) {
			string language = null;
			if (!Config2.FeatureFlags.atbg(5720)) {
				language = culture.ThreeLetterISOLanguageName;
				if (language == null) {
					return 1;
				}
				// The dictionary is built lazily into a static cache shared by every instance, so
				// it is created only on the first call.
				if (LookupCache2.LookupCache2.jhm == null) {
					LookupCache2.LookupCache2.jhm = new System.Collections.Generic.Dictionary<string, int>(6) {
						{
							Config2.FeatureFlags.atbh(205454), 0
						},
						{
							Config2.FeatureFlags.atbh(205464), 1
						},
						{
							Config2.FeatureFlags.atbh(205474), 2
						},
						{
							Config2.FeatureFlags.atbh(205484), 3
						},
						{
							Config2.FeatureFlags.atbh(205494), 4
						},
						{
							Config2.FeatureFlags.atbh(205504), 5
						}
					};
				}
			}
			int index;
			// The six keys map to indexes 0 to 5. Index 0 returns 34, index 1 returns 49 and
			// indexes 2 to 5 return 33, while languages not in the table return 1.
			if (LookupCache2.LookupCache2.jhm.TryGetValue(language, out index)) switch (index) {
				case 0:
					return 34;
				case 1:
					return 49;
				case 2:
				case 3:
				case 4:
				case 5:
					return 33;
			}
			return 1;
		}
	}
}
