using System.Collections.Generic;
using App.Formulas3;
using ayp;
using cet;

namespace apk
{
	/// <summary>
	/// One entry of the built-in function table of the formula token format: the function
	/// number a function token carries, the least and most arguments it takes, its result class
	/// and the classes its arguments are encoded in. The table also holds the argument-class
	/// lists the encoders share. The function names are strings of the hidden table, so no
	/// entry carries one and a lookup by name finds only entries that have a name.
	/// </summary>
	internal class BuiltinFunctionInfo
	{
		/// <summary>Every argument in value class.</summary>
		internal static readonly BorderStyle2[] ampv = new BorderStyle2[] { BorderStyle2.Value };

		/// <summary>Every argument in reference class.</summary>
		internal static readonly BorderStyle2[] ampw = new BorderStyle2[] { BorderStyle2.Reference };

		/// <summary>Every argument in array class.</summary>
		internal static readonly BorderStyle2[] ampx = new BorderStyle2[] { BorderStyle2.Array };

		/// <summary>A value first, then references.</summary>
		internal static readonly BorderStyle2[] amqb = new BorderStyle2[] { BorderStyle2.Value, BorderStyle2.Reference };

		/// <summary>A reference first, then values.</summary>
		internal static readonly BorderStyle2[] ampz = new BorderStyle2[] { BorderStyle2.Reference, BorderStyle2.Value };

		/// <summary>
		/// Function number, least and most argument count, for each built-in function. A function
		/// with equal counts is written with the fixed-count token, any other with the counted one.
		/// </summary>
		private static readonly int[] Entries = new int[]
		{
			0, 0, 30,   1, 2, 3,    2, 1, 1,    3, 1, 1,    4, 0, 30,   5, 1, 30,   6, 1, 30,   7, 1, 30,
			8, 0, 1,    9, 0, 1,    10, 0, 0,   11, 2, 30,  12, 1, 30,  13, 1, 2,   14, 1, 3,   15, 1, 1,
			16, 1, 1,   17, 1, 1,   18, 1, 1,   19, 0, 0,   20, 1, 1,   21, 1, 1,   22, 1, 1,   23, 1, 1,
			24, 1, 1,   25, 1, 1,   26, 1, 1,   27, 2, 2,   28, 2, 3,   29, 2, 4,   30, 2, 2,   31, 3, 3,
			32, 1, 1,   33, 1, 1,   34, 0, 0,   35, 0, 0,   36, 1, 30,  37, 1, 30,  38, 1, 1,   39, 2, 2,
			40, 3, 3,   41, 3, 3,   42, 3, 3,   43, 3, 3,   44, 3, 3,   45, 3, 3,   46, 1, 30,  47, 3, 3,
			48, 2, 2,   49, 1, 4,   50, 1, 4,   51, 1, 4,   52, 1, 4,   56, 3, 5,   57, 3, 5,   58, 3, 5,
			59, 3, 5,   60, 3, 6,   61, 3, 3,   62, 1, 2,   63, 0, 0,   64, 2, 3,   65, 3, 3,   66, 3, 3,
			67, 1, 1,   68, 1, 1,   69, 1, 1,   70, 1, 2,   71, 1, 1,   72, 1, 1,   73, 1, 1,   74, 0, 0,
			75, 1, 1,   76, 1, 1,   77, 1, 1,   78, 3, 5,   82, 2, 3,   83, 1, 1,   86, 1, 1,   97, 2, 2,
			98, 1, 1,   99, 1, 1,   100, 2, 30, 101, 3, 4,  102, 3, 4,  105, 1, 1,  109, 1, 2,  111, 1, 1,
			112, 1, 1,  113, 1, 1,  114, 1, 1,  115, 1, 2,  116, 1, 2,  117, 2, 2,  118, 1, 1,  119, 4, 4,
			120, 3, 4,  121, 1, 1,  124, 2, 3,  125, 1, 2,  126, 1, 1,  127, 1, 1,  128, 1, 1,  129, 1, 1,
			130, 1, 1,  131, 1, 1,  140, 1, 1,  141, 1, 1,  142, 3, 3,  143, 4, 4,  144, 4, 5,  148, 1, 2,
			162, 1, 1,  163, 1, 1,  164, 1, 1,  165, 2, 2,  167, 4, 6,  168, 4, 6,  169, 0, 30, 183, 0, 30,
			184, 1, 1,  189, 3, 3,  190, 1, 1,  193, 1, 30, 194, 1, 30, 195, 3, 3,  196, 3, 3,  197, 1, 2,
			198, 1, 1,  199, 3, 3,  204, 1, 2,  205, 2, 3,  206, 2, 3,  207, 4, 4,  208, 1, 2,  209, 1, 2,
			210, 3, 3,  211, 1, 1,  212, 2, 2,  213, 2, 2,  214, 1, 1,  215, 1, 1,  216, 2, 3,  219, 2, 5,
			220, 2, 3,  221, 0, 0,  222, 5, 7,  227, 1, 30, 228, 1, 30, 229, 1, 1,  230, 1, 1,  231, 1, 1,
			232, 1, 1,  233, 1, 1,  234, 1, 1,  235, 3, 3,  244, 1, 1,  247, 4, 5,  252, 2, 2,  255, 1, 30,
			261, 1, 1,  269, 1, 30, 270, 3, 5,  271, 1, 1,  272, 3, 5,  273, 4, 4,  274, 2, 2,  275, 2, 2,
			276, 2, 2,  277, 3, 3,  278, 3, 3,  279, 1, 1,  280, 3, 3,  281, 3, 3,  282, 3, 3,  283, 1, 1,
			284, 1, 1,  285, 2, 2,  286, 4, 4,  287, 3, 3,  288, 2, 2,  289, 4, 4,  290, 3, 3,  291, 3, 3,
			292, 3, 3,  293, 4, 4,  294, 1, 1,  295, 3, 3,  296, 1, 1,  297, 3, 3,  298, 1, 1,  299, 2, 2,
			300, 3, 3,  301, 3, 3,  302, 4, 4,  303, 2, 2,  304, 2, 2,  305, 2, 2,  306, 2, 2,  307, 2, 2,
			308, 2, 2,  309, 3, 3,  310, 2, 2,  311, 2, 2,  312, 2, 2,  313, 2, 2,  314, 2, 2,  315, 2, 2,
			316, 4, 4,  317, 3, 4,  318, 1, 30, 319, 1, 30, 320, 1, 30, 321, 0, 30, 322, 1, 30, 323, 1, 30,
			324, 2, 3,  325, 2, 2,  326, 2, 2,  327, 2, 2,  328, 2, 2,  329, 2, 3,  330, 1, 30, 331, 2, 2,
			332, 2, 2,  336, 0, 30, 337, 2, 2,  342, 1, 1,  343, 1, 1,  344, 2, 30, 345, 2, 3,  346, 2, 2,
			347, 1, 1,  350, 4, 4,  351, 3, 3,  352, 1, 1,  353, 2, 2,  354, 1, 2,  358, 2, 30, 359, 1, 2,
			360, 1, 1,  361, 1, 30, 362, 1, 30, 363, 1, 30, 364, 1, 30, 365, 1, 30, 366, 1, 30, 367, 1, 30,
			480, 2, 2,
		};

		private static Dictionary<int, BuiltinFunctionInfo> byNumber;

		private static Dictionary<string, BuiltinFunctionInfo> byName;

		/// <summary>The function number.</summary>
		internal ushort ampp;

		/// <summary>The function name, or null where the name table has none.</summary>
		internal string ampq;

		/// <summary>The least argument count.</summary>
		internal int ampr;

		/// <summary>The most argument count.</summary>
		internal int amps;

		/// <summary>The classes of the arguments, the last one repeated for further arguments.</summary>
		internal BorderStyle2[] ampt;

		/// <summary>The class of the result.</summary>
		internal BorderStyle2 ampu;

		private BuiltinFunctionInfo(ushort number, string name, int minArguments, int maxArguments, ArgumentClass argumentClass)
		{
			this.ampp = number;
			this.ampq = name;
			this.ampr = minArguments;
			this.amps = maxArguments;
			this.ampt = FormulaHelpers.GetCodeSequence(number, argumentClass);
			this.ampu = FormulaHelpers.MapCodeToType(number, argumentClass);
		}

		private static void EnsureTable()
		{
			if (byNumber != null)
			{
				return;
			}
			Dictionary<int, BuiltinFunctionInfo> numbers = new Dictionary<int, BuiltinFunctionInfo>(Entries.Length / 3);
			Dictionary<string, BuiltinFunctionInfo> names = new Dictionary<string, BuiltinFunctionInfo>();
			for (int i = 0; i < Entries.Length; i += 3)
			{
				BuiltinFunctionInfo info = new BuiltinFunctionInfo((ushort)Entries[i], null, Entries[i + 1], Entries[i + 2], ArgumentClass.Default);
				numbers[info.ampp] = info;
				if (info.ampq != null && !names.ContainsKey(info.ampq))
				{
					names.Add(info.ampq, info);
				}
			}
			byName = names;
			byNumber = numbers;
		}

		/// <summary>
		/// The entry of a function number, or null for a number the table does not hold.
		/// </summary>
		internal static BuiltinFunctionInfo FindByNumber(int number)
		{
			EnsureTable();
			BuiltinFunctionInfo info;
			if (byNumber.TryGetValue(number, out info))
			{
				return info;
			}
			return null;
		}

		/// <summary>
		/// The entry of a function name, with its argument and result classes as the given
		/// formula context encodes them; null when no entry has the name.
		/// </summary>
		internal static BuiltinFunctionInfo FindByName(string name, ArgumentClass argumentClass)
		{
			EnsureTable();
			BuiltinFunctionInfo info;
			if (name == null || !byName.TryGetValue(name, out info))
			{
				return null;
			}
			return new BuiltinFunctionInfo(info.ampp, info.ampq, info.ampr, info.amps, argumentClass);
		}

		/// <summary>
		/// True for a function number that is not a built-in function of the table, so a call of
		/// it is written as a call of a name.
		/// </summary>
		internal static bool IsUnknownNumber(ushort number)
		{
			EnsureTable();
			return !byNumber.ContainsKey(number);
		}

		/// <summary>
		/// True when a name called as a function is no built-in function, so the formula calls an
		/// add-in or user function that only its host can compute.
		/// </summary>
		internal static bool IsUnknownName(string name)
		{
			EnsureTable();
			return name == null || !byName.ContainsKey(name);
		}
	}
}
