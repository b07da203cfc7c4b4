using System;

namespace FontTables
{
    /// <summary>
    /// Flags of one component of a composite glyph in a TrueType 'glyf' table.
    /// </summary>
    [Flags]
    internal enum GlyphFlags : ushort
    {
        None = 0,
        ArgsAreWords = 0x0001,
        ArgsAreXYValues = 0x0002,
        RoundXYToGrid = 0x0004,
        WeHaveScale = 0x0008,
        MoreComponents = 0x0020,
        XAndYScale = 0x0040,
        TwoByTwo = 0x0080,
        WeHaveInstructions = 0x0100,
        UseMyMetrics = 0x0200,
        OverlapCompound = 0x0400,
    }
}
