/*
 * Describes a named, numbered value with a kind and a value type, and supplies a default suited to
 * that type.
 */
using System;
using Errors2;
using Codes3;
using Config2;

namespace Defaults
{
    class ValueDefinition
    {
        internal ceo.FieldKind Descriptor;
        internal int Id;
        internal string Name;
        internal ah.DataType ValueType;
        internal ValueDefinition(ceo.FieldKind descriptor, int id, string name, ah.DataType valueType)
        {
            Descriptor = descriptor;
            Id = id;
            Name = name;
            ValueType = valueType;
        }

        /// <summary>
        /// Returns a boxed default: false, DateTime.MinValue, 0.0 as double, 0 as int, the empty
        /// string, or null; any other type throws FormulaException with ErrorCode.UnsupportedType.
        /// Double and Integer box different types, so Equals between the two defaults is false.
        /// </summary>
        internal object GetDefaultValue()
        {
            switch (ValueType)
            {
                default:
                    throw new FormulaException(ErrorCode.UnsupportedType, FeatureFlags.atbh(710476));
                case ah.DataType.Boolean:
                    return false;
                case ah.DataType.DateTime:
                    return DateTime.MinValue;
                case ah.DataType.Double:
                    return 0.0;
                case ah.DataType.Integer:
                    return 0;
                case ah.DataType.String:
                    return String.Empty;
                case ah.DataType.Null:
                    return null;
            }
        }
    }
}
