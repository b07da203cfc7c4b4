namespace bmz
{
    /// <summary>
    /// The head drawn at one end of a shape's outline, numbered as in the drawing records. Some
    /// copies of the code use other names for the same heads.
    /// </summary>
    internal enum ArrowHeadKind
    {
        None = 0,
        const_0 = 0,
        Triangle = 1,
        Normal = 1,
        const_1 = 1,
        Stealth = 2,
        Rectangle = 2,
        const_2 = 2,
        Diamond = 3,
        const_3 = 3,
        Oval = 4,
        Circle = 4,
        const_4 = 4,
        Open = 5,
        const_5 = 5
    }
}
