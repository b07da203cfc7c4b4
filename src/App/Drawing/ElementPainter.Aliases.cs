namespace App.Drawing {

    /// <summary>
    /// The names DiagramShape.Render calls the painters by. They follow the order the painters
    /// are declared in, from DrawShapePainter on; each passes its arguments to that painter.
    /// </summary>
    internal partial struct ElementPainter {
    }
}
