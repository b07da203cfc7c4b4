using System.Collections.Generic;

namespace cdo {
	/// <summary>
	/// Lookup tables from text to index, each built on first use by the code that reads it and kept for later calls.
	/// </summary>
	internal static class LookupCache2 {
		internal static Dictionary<string, int> FunctionIds;
		internal static Dictionary<string, int> ixk;
		internal static Dictionary<string, int> ixl;
		internal static Dictionary<string, int> ixu;
		internal static Dictionary<string, int> izo;
		internal static Dictionary<string, int> izp;
		internal static Dictionary<string, int> izq;
		internal static Dictionary<string, int> jaq;
		internal static Dictionary<string, int> jar;
		internal static Dictionary<string, int> jbr;
		internal static Dictionary<string, int> jbs;
		internal static Dictionary<string, int> jbt;
		internal static Dictionary<string, int> jbu;
	}
}
