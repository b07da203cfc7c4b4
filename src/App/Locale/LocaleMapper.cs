namespace App.Locale {
	internal class LocaleMapper : Network.Packets.PacketBase {
		/// <summary>
		/// One region name maps to 32. Every other region, or any exception while reading the
		/// region, falls back to the language code.
		/// </summary>
		ushort GetRegionCode(System.Globalization.RegionInfo region, System.Globalization.CultureInfo culture) {
			try {
				string regionName = region.ThreeLetterISORegionName;
				if (regionName != null && regionName == Config2.FeatureFlags.atbh(205444)) return 32;
				return GetLanguageCode(culture);
			}catch {
				return GetLanguageCode(culture);
			}
		}
		/// <summary>
		/// A null language returns 1. The language table is built once into a shared static.
		/// </summary>
		ushort GetLanguageCode(System.Globalization.CultureInfo culture) {
			string language = null;
			if (!Config2.FeatureFlags.atbg(5720)) {
				language = culture.ThreeLetterISOLanguageName;
				if (language == null) {
					return 1;
				}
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
			// Index 0 maps to 34 and 1 to 49, and 2–5 all map to 33. Unknown languages get 1.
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
