using System.Collections.Generic;

namespace LookupCache2 {
	/// <summary>
	/// Lookup tables from text to index, each built on first use by the code that reads it and kept for later calls.
	/// </summary>
	internal static class LookupCache2 {
		internal static Dictionary<string, int> CellDetailTypes;
		internal static Dictionary<string, int> CellInfoTypes;
		internal static Dictionary<string, int> ColorIndices;
		internal static Dictionary<string, int> DatePrefixes;
		internal static Dictionary<string, int> DocumentPropertyIndex;
		internal static Dictionary<string, int> FormatLookup;
		internal static Dictionary<string, int> NamedStatistics;
		internal static Dictionary<string, int> NumericFunctionIndex;
		internal static Dictionary<string, int> TextFunctionIndex;
		internal static Dictionary<string, int> ikq;
		internal static Dictionary<string, int> ilc;
		internal static Dictionary<string, int> ild;
		internal static Dictionary<string, int> ile;
		internal static Dictionary<string, int> ilf;
		internal static Dictionary<string, int> ilg;
		internal static Dictionary<string, int> ilh;
		internal static Dictionary<string, int> ili;
		internal static Dictionary<string, int> ilj;
		internal static Dictionary<string, int> ilk;
		internal static Dictionary<string, int> ill;
		internal static Dictionary<string, int> ilo;
		internal static Dictionary<string, int> ipo;
		internal static Dictionary<string, int> ipp;
		internal static Dictionary<string, int> izy;
		internal static Dictionary<string, int> jdw;
		internal static Dictionary<string, int> jdx;
		internal static Dictionary<string, int> jdy;
		internal static Dictionary<string, int> jdz;
		internal static Dictionary<string, int> jea;
		internal static Dictionary<string, int> jhg;
		internal static Dictionary<string, int> jhh;
		internal static Dictionary<string, int> jhm;
		internal static Dictionary<string, int> jhn;
		internal static Dictionary<string, int> jik;
	}
}
