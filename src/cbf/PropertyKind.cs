namespace cbf
{
    /// <summary>
    /// The operation of a guide formula (Operations.OperationRule), in the order of the shape
    /// geometry formulas. Some copies of the shape code name an operation differently; those
    /// names share its value.
    /// </summary>
    internal enum PropertyKind
    {
        MultiplyDivide = 0,
        EForm3D = 0,
        None = 0,
        AddSubtract = 1,
        AddDivide = 2,
        EXYvalue = 2,
        IfElse = 3,
        Conditional = 3,
        Absolute = 4,
        ArcTangent = 5,
        ArcTan = 5,
        ArcTan2 = 5,
        CosineArcTangent = 6,
        CosArcTan = 6,
        Cosine = 7,
        Cos = 7,
        Maximum = 8,
        Minimum = 9,
        Modulus = 10,
        Mod = 10,
        Modulo = 10,
        Pin = 11,
        SineArcTangent = 12,
        SinArcTan = 12,
        Sine = 13,
        Sin = 13,
        SquareRoot = 14,
        Sqrt = 14,
        Tangent = 15,
        Value = 16
    }
}
