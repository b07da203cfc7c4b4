namespace Diagram
{
    internal partial class Shape
    {
        /// <summary>
        /// A new shape of the given kind in the given drawing, with an empty fill and outline,
        /// no children, connections or layers, and no adjust options.
        /// </summary>
        public Shape(aro.Document2 document, cmo.ShapeKind type)
        {
            this.document = document;
            this.kind = type;
            this.lineStyle = new Rendering4.FillStyle(this);
            this.outlineStyle = new bhf.LineStyle();
            this.geometry = new axe.Geometry6();
            this.subShapes = new System.Collections.ArrayList();
            this.connections = new System.Collections.ArrayList();
            this.layers = new System.Collections.ArrayList();
            this.selection = new uv.Selection3();
        }

        /// <summary>
        /// Keeps the context the exporter draws this shape into.
        /// </summary>
        public override void imethod_1(Graphics2.RenderContext context)
        {
            this.SetRenderContext(context);
        }

        /// <summary>
        /// Draws the shape into the context set last.
        /// </summary>
        public override void imethod_2()
        {
            this.Refresh();
        }
    }
}
