/*
 * Mutable holder pairing a formula node with position, value, resolved flag, depth and target
 * cell.
 */
namespace Models
{
    class AnalysisState
    {
        internal App.Charting.Expressions.FormulaNode Formula;
        internal int Position;
        internal object Value;
        internal bool Resolved;
        internal int Depth;
        internal Evaluation2.Cell TargetCell;
    }
}
