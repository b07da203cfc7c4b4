/*
 * Describes one formula step: an operation kind and three encoded operands, plus a label and a
 * hidden flag. ShapeBuilder.ComputeTables evaluates each rule into its own table slot and decodes
 * the operands through Evaluate. The second constructor differs only by setting IsHidden.
 */
using cab;
using cbf;

namespace Operations
{
	internal sealed class OperationRule
	{
		internal PropertyKind Operation;

		/// <summary>
		/// Each operand is decoded by ShapeBuilder.Evaluate. A value above 27273042316900 selects a
		/// named value, a value below -27273042329600 selects a table slot, and any other value is
		/// taken as the number itself. All three operands must resolve, even for kinds that use
		/// fewer.
		/// </summary>
		internal long FirstOperand;

		internal long SecondOperand;

		internal long ThirdOperand;

		internal string Label;

		internal bool IsHidden;

		private static readonly NameTable names = new NameTable(new string[17]
		{
			Config2.FeatureFlags.atbh(17080),
			Config2.FeatureFlags.atbh(17088),
			Config2.FeatureFlags.atbh(17096),
			Config2.FeatureFlags.atbh(17104),
			Config2.FeatureFlags.atbh(17112),
			Config2.FeatureFlags.atbh(17122),
			Config2.FeatureFlags.atbh(17132),
			Config2.FeatureFlags.atbh(17144),
			Config2.FeatureFlags.atbh(17154),
			Config2.FeatureFlags.atbh(17164),
			Config2.FeatureFlags.atbh(17174),
			Config2.FeatureFlags.atbh(17184),
			Config2.FeatureFlags.atbh(17194),
			Config2.FeatureFlags.atbh(17206),
			Config2.FeatureFlags.atbh(17216),
			Config2.FeatureFlags.atbh(17228),
			Config2.FeatureFlags.atbh(17238)
		});

		/// <summary>
		/// Holds 17 counts, each from 1 to 3, matching the 17 entries of names.
		/// </summary>
		private static readonly int[] operandCounts = new int[]
		{
			3,
			3,
			3,
			3,
			1,
			2,
			3,
			2,
			2,
			2,
			3,
			3,
			3,
			2,
			1,
			2,
			1
		};

		internal OperationRule(string label, PropertyKind operation, long firstOperand, long secondOperand, long thirdOperand)
		{
			this.Label = label;
			this.Operation = operation;
			this.FirstOperand = firstOperand;
			this.SecondOperand = secondOperand;
			this.ThirdOperand = thirdOperand;
		}

		internal OperationRule(string label, PropertyKind operation, long firstOperand, long secondOperand, long thirdOperand, bool isHidden) : this(label, operation, firstOperand, secondOperand, thirdOperand)
		{
			this.IsHidden = isHidden;
		}
	}
}
