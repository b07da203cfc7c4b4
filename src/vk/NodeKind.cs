namespace vk
{
	/// <summary>
	/// The kind of an App.Charting.Expressions.FormulaNode: an operand (the kind a new node starts
	/// with), an operator, a function call, a call of a defined name or add-in, a union, a macro
	/// call, an array constant, a missing argument, a unary operator of the text parser, or a
	/// formula that is a single defined name. The parser, the encoders, the decoder and the
	/// evaluators name the same kinds in their own words; those names stand for the same values.
	/// </summary>
	public enum NodeKind
	{
		Operator = 0,

		Operand = 1,
		Value = Operand,
		Constant = Operand,
		Reference = Operand,
		Token = Operand,
		Formula = Operand,

		Function = 2,

		Name = 3,
		NamedFunction = Name,
		MethodCall = Name,
		ListData = Name,

		Union = 4,
		Group = Union,
		Parameter = Union,

		Macro = 5,
		MacroFunction = Macro,

		Array = 6,
		ArrayConstant = Array,

		Missing = 7,

		UnaryOperator = 8,

		DefinedName = 9,
	}
}
