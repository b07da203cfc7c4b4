/*
 * Holds one condition of a custom filter, an operator plus an operand, which CriteriaList
 * evaluates against values and cells. A new criterion has the None operator and a null operand.
 * CopyFrom and the Set aliases fill both fields for copies and binary readers.
 */
namespace Criteria
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class Criterion
    {
        private blv.CriterionOperator operation;
        /// <summary>
        /// May be null. CriteriaList gives a null operand its own meaning for Equal and NotEqual.
        /// </summary>
        private object operand;

        /// <summary>
        /// Assigns the same operand reference, so afterwards both criteria share one object.
        /// </summary>
        internal void CopyFrom(Criterion other)
        {
            this.operation = other.operation;
            this.operand = other.operand;
        }

        public blv.CriterionOperator Operation
        {
            get
            {
                return this.operation;
            }
            set
            {
                this.operation = value;
            }
        }

        public object Operand
        {
            get
            {
                return this.operand;
            }
            set
            {
                this.operand = value;
            }
        }

        /// <summary>
        /// Sets Operation; the binary readers use this name.
        /// </summary>
        internal void SetOperation(blv.CriterionOperator value)
        {
            this.operation = value;
        }

        /// <summary>
        /// Sets Operand; the binary readers use this name.
        /// </summary>
        internal void SetOperand(object value)
        {
            this.operand = value;
        }

        public Criterion()
        {
            // CriteriaList has no case for None, so a None criterion passes any non-null value and
            // fails a null one.
            this.operation = blv.CriterionOperator.None;
        }
    }
}
