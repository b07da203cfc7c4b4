using System;
using System.Collections;

namespace btj
{
	/// <summary>
	/// The host an evaluator sends a function call to when the name is no built-in function
	/// (Formulas3.FormulaEvaluator.SetContext, Formulas5.FormulaEvaluator.SetScope). The host is
	/// given as a handler that takes the function name, the argument values and the context list
	/// (workbook, sheet, cell, arguments, rules) and returns the result.
	/// </summary>
	public class BorderStyle2
	{
		private Func<string, ArrayList, ArrayList, object> handler;

		internal BorderStyle2(Func<string, ArrayList, ArrayList, object> handler)
		{
			this.handler = handler;
		}

		/// <summary>
		/// Calls the host for a function; the result is what the host returns.
		/// </summary>
		internal object CallFunction(string name, ArrayList arguments, ArrayList context)
		{
			return this.handler(name, arguments, context);
		}
	}
}
