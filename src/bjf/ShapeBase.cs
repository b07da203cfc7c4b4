using System.Drawing;
using System.Drawing.Drawing2D;

namespace bjf
{
    /// <summary>
    /// Base of the renderers that draw one Diagram.Shape at a given position through a render
    /// context. Drawing fills and strokes the outline path, then draws the label. The renderers
    /// override these steps under several names, so each step answers to all of them: the draw,
    /// outline and label methods below pass on to the next name of the same step until one is
    /// overridden, and the last of each does the default work.
    /// </summary>
    internal class ShapeBase
    {
        protected Graphics2.RenderContext GraphicsCanvas;

        protected Diagram.Shape ShapeData;

        /// <summary>
        /// Where the shape is drawn; the painters pass the shape's own left and top.
        /// </summary>
        protected float Left;

        protected float Top;

        /// <summary>
        /// Extra offset a renderer adds to its inner parts; 0 unless the renderer sets it.
        /// </summary>
        protected float m_margin;

        internal ShapeBase(Graphics2.RenderContext context, float x, float y, Diagram.Shape shape)
        {
            this.GraphicsCanvas = context;
            this.Left = x;
            this.Top = y;
            this.ShapeData = shape;
        }

        protected Graphics2.RenderContext ihh
        {
            get { return this.GraphicsCanvas; }
        }

        protected Diagram.Shape ihl
        {
            get { return this.ShapeData; }
        }

        protected float ihn
        {
            get { return this.Left; }
        }

        protected float iho
        {
            get { return this.Top; }
        }

        protected float ihj
        {
            get { return this.Left; }
        }

        protected float ihk
        {
            get { return this.Top; }
        }

        protected float OriginX
        {
            get { return this.Left; }
        }

        protected float OriginY
        {
            get { return this.Top; }
        }

        protected float m_left
        {
            get { return this.Left; }
        }

        protected float m_top
        {
            get { return this.Top; }
        }

        protected float m_x
        {
            get { return this.Left; }
        }

        protected float m_y
        {
            get { return this.Top; }
        }

        protected float xOffSet
        {
            get { return this.Left; }
        }

        protected float yOffSet
        {
            get { return this.Top; }
        }

        protected float xOrigin
        {
            get { return this.Left; }
        }

        protected float yOrigin
        {
            get { return this.Top; }
        }

        protected float cox
        {
            get { return this.Left; }
        }

        protected float coy
        {
            get { return this.Top; }
        }

        protected float rotadd
        {
            get { return this.Left; }
        }

        protected float rotw
        {
            get { return this.Top; }
        }

        // ---- drawing: vmethod_3 and the names the renderers give it ----

        internal virtual void PaintShape()
        {
            this.Draw();
        }

        internal virtual void Draw()
        {
            this.Render();
        }

        internal virtual void Render()
        {
            this.DrawShape();
        }

        internal virtual void DrawShape()
        {
            this.BuildShape();
        }

        internal virtual void BuildShape()
        {
            this.RenderShape();
        }

        internal virtual void RenderShape()
        {
            this.Paint();
        }

        internal virtual void Paint()
        {
            this.DrawArrowCallout();
        }

        internal virtual void DrawArrowCallout()
        {
            this.DrawLevel();
        }

        /// <summary>
        /// Fills the outline path with the shape's fill and strokes it with its line, both
        /// anti-aliased, then draws the label. The caller's smoothing mode is put back after.
        /// </summary>
        internal virtual void DrawLevel()
        {
            RectangleF bounds = new RectangleF(this.Left, this.Top, this.ShapeData.GetBounds().Width, this.ShapeData.GetBounds().Height);
            SmoothingMode mode = this.GraphicsCanvas.imethod_54();
            this.GraphicsCanvas.imethod_55(SmoothingMode.AntiAlias);
            GraphicsPath path = this.BuildPath(bounds);
            if (!this.ShapeData.GetLineStyle().IsNone())
            {
                Brush brush = Diagram.Rendering2.ShapeRenderer.CreatePathBrush(this.ShapeData.GetLineStyle(), path);
                this.GraphicsCanvas.FillPath(brush, path);
            }
            if (!this.ShapeData.GetOutlineStyle().IsNone())
            {
                Pen pen = Diagram.Rendering2.ShapeRenderer.CreatePen(this.ShapeData.GetOutlineStyle());
                this.GraphicsCanvas.imethod_18(pen, path);
            }
            this.PaintText();
            this.GraphicsCanvas.imethod_55(mode);
        }

        // ---- the outline path and its names ----

        internal virtual GraphicsPath BuildPath(RectangleF bounds)
        {
            return this.GetOutline(bounds);
        }

        internal virtual GraphicsPath GetOutline(RectangleF bounds)
        {
            return this.GetOutlinePath(bounds);
        }

        internal virtual GraphicsPath GetOutlinePath(RectangleF bounds)
        {
            return this.CreatePath(bounds);
        }

        internal virtual GraphicsPath CreatePath(RectangleF bounds)
        {
            return this.CreateGeometryPath(bounds);
        }

        internal virtual GraphicsPath CreateGeometryPath(RectangleF bounds)
        {
            return this.CreateGeometry(bounds);
        }

        internal virtual GraphicsPath CreateGeometry(RectangleF bounds)
        {
            return this.BuildOutline(bounds);
        }

        internal virtual GraphicsPath BuildOutline(RectangleF bounds)
        {
            return this.CreateRoundedRectPath(bounds);
        }

        internal virtual GraphicsPath CreateRoundedRectPath(RectangleF bounds)
        {
            return this.CreatePentagonPath(bounds);
        }

        internal virtual GraphicsPath CreatePentagonPath(RectangleF bounds)
        {
            return this.CreateOctagonPath(bounds);
        }

        internal virtual GraphicsPath CreateOctagonPath(RectangleF bounds)
        {
            return this.CreateEllipsePath(bounds);
        }

        internal virtual GraphicsPath CreateEllipsePath(RectangleF bounds)
        {
            return this.CreateCutCornerPath(bounds);
        }

        internal virtual GraphicsPath CreateCutCornerPath(RectangleF bounds)
        {
            return this.CreateArrowPath(bounds);
        }

        internal virtual GraphicsPath CreateArrowPath(RectangleF bounds)
        {
            return this.CreateDonutPath(bounds);
        }

        internal virtual GraphicsPath CreateDonutPath(RectangleF bounds)
        {
            return this.CreateDiamondPath(bounds);
        }

        internal virtual GraphicsPath CreateDiamondPath(RectangleF bounds)
        {
            return this.GetPath(bounds);
        }

        /// <summary>
        /// A renderer that overrides none of the outline names has no outline: the path is
        /// empty, so fill and stroke draw nothing.
        /// </summary>
        internal virtual GraphicsPath GetPath(RectangleF bounds)
        {
            return new GraphicsPath();
        }

        // ---- the label: vmethod_4 and the names the renderers give it ----

        internal virtual void PaintText()
        {
            this.DrawText();
        }

        internal virtual void DrawText()
        {
            this.DrawLabel();
        }

        internal virtual void DrawLabel()
        {
            this.DrawGlyph();
        }

        internal virtual void DrawGlyph()
        {
            this.CompleteRender();
        }

        internal virtual void CompleteRender()
        {
            this.CompleteDraw();
        }

        internal virtual void CompleteDraw()
        {
            this.PaintLabel();
        }

        internal virtual void PaintLabel()
        {
            this.ArrangeLabel();
        }

        internal virtual void ArrangeLabel()
        {
            this.RenderText();
        }

        internal virtual void RenderText()
        {
            this.RenderLabel();
        }

        internal virtual void RenderLabel()
        {
            this.PlaceLabel();
        }

        internal virtual void PlaceLabel()
        {
            this.LayoutContent();
        }

        /// <summary>
        /// Draws the shape's text in its bounds, less half the line width on each side and the
        /// text insets. Left and right alignment take the font padding off that side, and a box
        /// lower than one line of the font grows to the font height about its centre.
        /// </summary>
        internal virtual void LayoutContent()
        {
            this.GraphicsCanvas.Reset();
            RectangleF r = this.ShapeData.GetBounds();
            if (!this.ShapeData.GetOutlineStyle().IsNone())
                r.Inflate(-(this.ShapeData.GetOutlineStyle().GetWidth() / 2f), -(this.ShapeData.GetOutlineStyle().GetWidth() / 2f));
            float space = Diagram.Rendering2.ShapeRenderer.GetFontPadding(this.ShapeData.GetFont());
            if (this.ShapeData.GetStartArrow() == Shapes8.TextAlignment.Left || this.ShapeData.GetStartArrow() == Shapes8.TextAlignment.BottomLeft)
                r.X += space;
            else if (this.ShapeData.GetStartArrow() == Shapes8.TextAlignment.Right || this.ShapeData.GetStartArrow() == Shapes8.TextAlignment.BottomRight)
                r.Width -= space;
            r.X += this.ShapeData.GetTooltip().GetX();
            r.Y += this.ShapeData.GetTooltip().GetY();
            if (r.Height < this.ShapeData.GetFont().Height)
            {
                float grow = (this.ShapeData.GetFont().Height - r.Height) / 2f;
                r = new RectangleF(r.X, r.Y - grow, r.Width, this.ShapeData.GetFont().Height);
            }
            Diagram.Rendering2.ShapeRenderer.DrawLabel(this.GraphicsCanvas, this.ShapeData, r, this.ShapeData.GetText(), this.ShapeData.GetFillStyle(), this.ShapeData.GetFont(), this.ShapeData.GetColor(), this.ShapeData.GetStartArrow(), this.ShapeData.GetEndArrow());
        }
    }
}
