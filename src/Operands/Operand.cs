/*
 * Holds one sort key of a SortOperation: its index, its order type and the data it sorts by, which
 * is text, an icon pattern with its argument, or a CellStyle. ValueKind records which of these is
 * in force. The Text, Formula and ArrayFormula setters and SetPattern each overwrite it, so the
 * last one called decides what gets written out.
 */
using System;
using Formatting3;
using Spreadsheet.Sorting;
using cnl;
using ceg;
using bdj;

namespace Operands
{
    internal class Operand
    {
        private SortOperation context;

        private int index;

        private OperandType operandType;

        private ValueTag valueKind;

        private CellStyle formula;

        private int position;

        private BdjKind pattern;

        private int patternArg;

        private string text;

        internal Operand(SortOperation context)
        {
            // Index and Position read -1 until they are assigned.
            this.index = -1;
            this.position = -1;
            this.context = context;
        }

        /// <summary>
        /// Copies everything except context and position. A non-null source formula is cloned into
        /// a new CellStyle built from this operand's own worksheet collection, so the two operands
        /// don't share one style; a null source formula leaves this operand's formula as it was.
        /// </summary>
        internal void CopyFrom(Operand source)
        {
            this.index = source.index;
            this.operandType = source.operandType;
            this.valueKind = source.valueKind;
            if (source.formula != null)
            {
                this.formula = new CellStyle(this.context.worksheet.Worksheets());
                this.formula.CopyFrom(source.formula);
            }
            this.pattern = source.pattern;
            this.patternArg = source.patternArg;
            this.text = source.text;
        }

        internal SortOperation Context
        {
            get
            {
                return this.context;
            }
        }

        public OperandType OperandType
        {
            get
            {
                return this.operandType;
            }
            set
            {
                this.operandType = value;
            }
        }

        public int Index
        {
            get
            {
                return this.index;
            }
            set
            {
                this.index = value;
            }
        }

        public ValueTag ValueKind
        {
            get
            {
                return this.valueKind;
            }
            internal set
            {
                this.valueKind = value;
            }
        }

        /// <summary>
        /// Stores the style without touching ValueKind, unlike the Formula and ArrayFormula
        /// setters.
        /// </summary>
        internal void AssignFormula(CellStyle style)
        {
            this.formula = style;
        }

        internal int Position
        {
            get
            {
                return this.position;
            }
            set
            {
                this.position = value;
            }
        }

        public string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                // Even a null or empty string switches ValueKind to Values.
                this.text = value;
                this.valueKind = ValueTag.Values;
            }
        }

        internal void SetPattern(BdjKind pattern, int arg)
        {
            this.valueKind = ValueTag.Icon;
            this.pattern = pattern;
            this.patternArg = arg;
        }

        public BdjKind Pattern
        {
            get
            {
                return this.pattern;
            }
        }

        public int PatternArg
        {
            get
            {
                return this.patternArg;
            }
        }

        /// <summary>
        /// Formula and ArrayFormula share one field; they differ only in the ValueKind they set,
        /// CellColor here and FontColor for ArrayFormula.
        /// </summary>
        public CellStyle Formula
        {
            get
            {
                return this.formula;
            }
            set
            {
                this.formula = value;
                this.valueKind = ValueTag.CellColor;
            }
        }

        public CellStyle ArrayFormula
        {
            get
            {
                return this.formula;
            }
            set
            {
                this.formula = value;
                this.valueKind = ValueTag.FontColor;
            }
        }
    }
}
