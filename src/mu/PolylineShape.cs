namespace mu
{
    /// <summary>
    /// Draws a polyline shape. Its segments are kept like those of a custom geometry, in the
    /// shape's annotation (one span of line, curve and move nodes per path), so it is filled,
    /// stroked and labelled by the custom geometry renderer; a shape without paths draws
    /// nothing.
    /// </summary>
    internal class PolylineShape : bjf.ShapeBase
    {
        internal PolylineShape(Graphics2.RenderContext context, float x, float y, Diagram.Shape shape) : base(context, x, y, shape)
        {
        }

        internal override void Render()
        {
            new GeometryRendering.CustomGeometryRenderer(this.GraphicsCanvas, this.Left, this.Top, this.ShapeData).Render();
        }
    }
}
