/*
 * Wraps a raw cell value with an integer Kind and classifies the value for two enumerations,
 * bk.CellKind and cle.DataKind; the typed getters unbox Value directly.
 */
using bk = Cells4;
namespace Expressions
{
    internal class DynamicValue
    {
        internal int Kind;

        internal object Value;

        // The payload writers read the raw value under this name.
        internal object agwa { get { return this.Value; } }

        /// <summary>
        /// Checks in this order: null is Empty, a bcm.ErrorValue is Error, Int32 or Double is
        /// Number, a string that EnumConverter.IsValidName accepts is Error and any other string is
        /// Text, and bool is Boolean; every other type, such as long or DateTime, falls through to
        /// Text.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal bk.CellKind GetValueKind()
        {
            if (this.Value == null)
            {
                return bk.CellKind.Empty;
            }
            if (this.Value is bcm.ErrorValue)
            {
                return bk.CellKind.Error;
            }
            switch (System.Type.GetTypeCode(this.Value.GetType()))
            {
            case System.TypeCode.Int32:
            case System.TypeCode.Double:
                return bk.CellKind.Number;
            case System.TypeCode.String:
                if (Conversion.EnumConverter.IsValidName((string)this.Value))
                {
                    return bk.CellKind.Error;
                }
                return bk.CellKind.Text;
            case System.TypeCode.Boolean:
                return bk.CellKind.Boolean;
            }
            return bk.CellKind.Text;
        }

        /// <summary>
        /// Uses the same order as GetValueKind, except that only Double counts as Number: a boxed
        /// int 5 gives CellKind.Number there but DataKind.Text here.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal cle.DataKind GetDataType()
        {
            if (this.Value == null)
            {
                return cle.DataKind.Empty;
            }
            if (this.Value is bcm.ErrorValue)
            {
                return cle.DataKind.Error;
            }
            switch (System.Type.GetTypeCode(this.Value.GetType()))
            {
            case System.TypeCode.Double:
                return cle.DataKind.Number;
            case System.TypeCode.String:
                if (Conversion.EnumConverter.IsValidName((string)this.Value))
                {
                    return cle.DataKind.Error;
                }
                return cle.DataKind.Text;
            case System.TypeCode.Boolean:
                return cle.DataKind.Boolean;
            }
            return cle.DataKind.Text;
        }

        internal DynamicValue(int kind, object value)
        {
            this.Kind = kind;
            this.Value = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal double GetDouble()
        {
            // An unboxing cast, so Value must be a boxed double; a boxed int throws
            // InvalidCastException even though GetValueKind reports it as Number.
            return (double)this.Value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal bcm.ErrorValue GetParsedExpression()
        {
            // A string is parsed into an error value and the out result is discarded; any other
            // Value is cast, which throws for a non-null value of any type other than
            // bcm.ErrorValue.
            if (this.Value is string text)
            {
                bcm.ErrorValue error = Conversion.EnumConverter.ParseErrorCode(text, out _);
                return error;
            }
            return (bcm.ErrorValue)this.Value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal bool GetBool()
        {
            return (bool)this.Value;
        }
    }
}
