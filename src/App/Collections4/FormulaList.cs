using System.Collections;

namespace App.Collections4
{
	/// <summary>
	/// The named formulas of a data table, in the order they were added.
	/// </summary>
	internal class FormulaList : IEnumerable
	{
		private ArrayList formulas = new ArrayList();

		internal int Count
		{
			get { return this.formulas.Count; }
		}

		internal void AddFormula(App.Formulas.Formula formula)
		{
			this.formulas.Add(formula);
		}

		internal App.Formulas.Formula GetFormula(int index)
		{
			return (App.Formulas.Formula)this.formulas[index];
		}

		public IEnumerator GetEnumerator()
		{
			return this.formulas.GetEnumerator();
		}
	}
}
