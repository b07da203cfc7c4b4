/*
 * Builds an 8-byte payload from a value filter list: byte 0 is 1 when AllowBlanks is true, and
 * bytes 4-7 hold the number MapLookupId gives for label. Those four bytes stay zero when label is
 * null.
 */
namespace LookupPayloads
{
    using System;
    using ValueFilters;

    internal class LookupIdWriter : bpa.PacketBase
    {
      internal LookupIdWriter(ValueFilterList filters)
      {
        Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
        this.lht = 0xa5;
        this.lhs = new byte[8];
        if (filters.AllowBlanks())
        {
          this.lhs[0] = 1;
        }
        if (filters.label != null)
        {
          Array.Copy(BitConverter.GetBytes(MapLookupId(filters.label)), 0, this.lhs, 4, 4);
        }
      }

      /// <summary>
      /// Looks the name up in a shared dictionary of twelve fixed strings and returns the stored
      /// index plus one, so the first key gives 1 and the twelfth gives 12. An unknown string gives
      /// 0.
      /// </summary>
      internal static int MapLookupId(string name)
      {
        string s = default(string);
        if (!Config2.FeatureFlags.atbg(0x4574))
        {
          // When atbg(0x4574) is false, a null name returns 0 before the dictionary is touched.
          if ((s = name) == null)
          {
            return 0;
          }
          // The dictionary is built on the first call and kept in cdo.LookupCache2.ixu, so later
          // calls reuse it.
          if (cdo.LookupCache2.ixu == null)
          {
            cdo.LookupCache2.ixu = new System.Collections.Generic.Dictionary<string, int>(12) { { Config2.FeatureFlags.atbh(0x60A96), 0 }, { Config2.FeatureFlags.atbh(0x60AAC), 1 }, { Config2.FeatureFlags.atbh(0x60AC6), 2 }, { Config2.FeatureFlags.atbh(0x60AD4), 3 }, { Config2.FeatureFlags.atbh(0x60AE4), 4 }, { Config2.FeatureFlags.atbh(0x60AF2), 5 }, { Config2.FeatureFlags.atbh(0x60B00), 6 }, { Config2.FeatureFlags.atbh(0x60B0C), 7 }, { Config2.FeatureFlags.atbh(0x60B1C), 8 }, { Config2.FeatureFlags.atbh(0x60B42), 9 }, { Config2.FeatureFlags.atbh(0x60B64), 10 }, { Config2.FeatureFlags.atbh(0x60B90), 11 } };
          }
        }
        int num;
        if (cdo.LookupCache2.ixu.TryGetValue(s, out num))
        {
          switch (num)
          {
            case 0:
              return 1;

            case 1:
              return 2;

            case 2:
              return 3;

            case 3:
              return 4;

            case 4:
              return 5;

            case 5:
              return 6;

            case 6:
              return 7;

            case 7:
              return 8;

            case 8:
              return 9;

            case 9:
              return 10;

            case 10:
              return 11;

            case 11:
              return 12;
          }
        }
        return 0;
      }
    }
}
