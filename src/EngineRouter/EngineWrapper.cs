/*
 * Routes formula evaluation to one of two evaluators, chosen by the workbook's layout at
 * construction. Only that evaluator is created, so every method re-checks the layout and relies on
 * it not having changed since. Some calls apply to one engine only: SetAutoRecalc does nothing for
 * the legacy engine, and ClearCache does nothing for the modern one.
 */
using bin;
using btj;
using App.Charting.Expressions;
using Evaluation2;


namespace EngineRouter
{
	internal class EngineWrapper
	{
		internal EngineWrapper(agw.Workbook2 workbook)
		{
			fs.Bootstrap.SLV0fFIsptsZtjvFft17();
			this.workbook = workbook;
			// Exactly one of evaluator and legacyEvaluator is set; the other stays null.
			if (this.workbook.IsModernLayout())
			{
				evaluator = new Formulas5.FormulaEvaluator(this.workbook);
			}
			else
			{
				legacyEvaluator = new Formulas3.FormulaEvaluator(this.workbook);
			}
		}


		internal void Calculate()
		{
			if (workbook.IsModernLayout())
			{
				evaluator.ClearCaches();
				return;
			}
			legacyEvaluator.Reset();
		}


		internal void SetAutoRecalc(bool enabled)
		{
			if (workbook.IsModernLayout())
			{
				evaluator.ForceRecalc = enabled;
			}
		}


		internal object EvaluateFormula(FormulaNode node, Cell cell)
		{
			if (workbook.IsModernLayout())
			{
				return evaluator.EvaluateNode(node, cell);
			}
			return legacyEvaluator.EvaluateOperand(node, cell);
		}


		internal object GetValue(Cell cell)
		{
			if (workbook.IsModernLayout())
			{
				return evaluator.EvaluateCell(cell);
			}
			return legacyEvaluator.EvaluateCell(cell);
		}


		internal void ClearCache()
		{
			if (workbook.IsModernLayout())
			{
				return;
			}
			legacyEvaluator.RecalculateDirty();
		}


		internal void ApplyStyle(bool all, BorderStyle2 style)
		{
			if (workbook.IsModernLayout())
			{
				evaluator.SetScope(all, style);
				return;
			}
			legacyEvaluator.SetContext(all, style);
		}


		internal void Format(CalculationMode value)
		{
			if (workbook.IsModernLayout())
			{
				evaluator.ahle = value;
				return;
			}
			legacyEvaluator.State = value;
		}


		private agw.Workbook2 workbook;


		private Formulas3.FormulaEvaluator legacyEvaluator;


		private Formulas5.FormulaEvaluator evaluator;
	}
}
