namespace bxq
{
    /// <summary>
    /// The preset shape type of a drawing shape, numbered as in the drawing records.
    /// </summary>
    internal enum ShapeKind
    {
        Arc = 19,
        BentConnector2 = 33,
        BentConnector3 = 34,
        BentConnector4 = 35,
        BentConnector5 = 36,
        CurvedConnector2 = 37,
        CurvedConnector3 = 38,
        CurvedConnector4 = 39,
        CurvedConnector5 = 40,
        Callout1 = 41,
        Callout2 = 42,
        Callout3 = 43,
        AccentCallout1 = 44,
        AccentCallout2 = 45,
        AccentCallout3 = 46,
        BorderCallout1 = 47,
        BorderCallout2 = 48,
        BorderCallout3 = 49,
        NoSmoking = 57,
        WedgeEllipseCallout = 63,
        Heart = 74,
        BentArrow = 91,
        BlockArc = 95,
        CurvedLeftArrow = 103,
        CurvedUpArrow = 104,
        CurvedDownArrow = 105,
        EllipseRibbon = 107,
        EllipseRibbon2 = 108,
        AccentCallout90 = 179,
        BorderCallout90 = 180,
        Sun = 183,
        Moon = 184,
        BracketPair = 185,
        BracePair = 186
    }
}
