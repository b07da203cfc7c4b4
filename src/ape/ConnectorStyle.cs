using System.Drawing;

namespace ape
{
    /// <summary>
    /// The outline of a Diagramming.DiagramShape: whether it is drawn, its colour, width, dash
    /// pattern and compound lines, and the kind and size of the heads at its start and end. The
    /// renderers read the same values under several names.
    /// </summary>
    internal class ConnectorStyle
    {
        private bool noLine;

        private Color color;

        private float width;

        private any.DashKind dashKind;

        private any.CompoundKind compound;

        private bmz.ArrowHeadKind startHead;

        private bmz.ArrowHeadKind endHead;

        private any.ArrowWidth startWidth;

        private any.ArrowWidth endWidth;

        private any.ArrowSize startLength;

        private any.ArrowSize endLength;

        internal ConnectorStyle()
        {
        }

        // ---- visibility ----

        internal void SetNoLine(bool value)
        {
            this.noLine = value;
        }

        internal bool IsEmpty()
        {
            return this.noLine;
        }

        internal bool IsNone()
        {
            return this.noLine;
        }

        internal bool IsTransparent()
        {
            return this.noLine;
        }

        internal bool HasNoFill()
        {
            return this.noLine;
        }

        internal bool isAuto()
        {
            return this.noLine;
        }

        // ---- colour and width ----

        internal void SetColor(Color value)
        {
            this.color = value;
        }

        internal Color GetColor()
        {
            return this.color;
        }

        internal void SetWidth(float value)
        {
            this.width = value;
        }

        internal float Width()
        {
            return this.width;
        }

        internal float GetWidth()
        {
            return this.width;
        }

        internal float getWidth()
        {
            return this.width;
        }

        // ---- dash and compound lines ----

        internal void SetDashKind(any.DashKind value)
        {
            this.dashKind = value;
        }

        internal any.DashKind GetDashKind()
        {
            return this.dashKind;
        }

        internal void SetCompound(any.CompoundKind value)
        {
            this.compound = value;
        }

        internal any.CompoundKind GetCompound()
        {
            return this.compound;
        }

        /// <summary>The compound lines; the pen applies a dash pattern only to Single (0).</summary>
        internal any.CompoundKind GetCompoundLines()
        {
            return this.compound;
        }

        // ---- line ends ----

        internal bmz.ArrowHeadKind GetStartHead()
        {
            return this.startHead;
        }

        internal void SetStartHead(bmz.ArrowHeadKind value)
        {
            this.startHead = value;
        }

        internal any.ArrowSize GetStartLength()
        {
            return this.startLength;
        }

        internal void SetStartLength(any.ArrowSize value)
        {
            this.startLength = value;
        }

        internal any.ArrowWidth GetStartWidth()
        {
            return this.startWidth;
        }

        internal void SetStartWidth(any.ArrowWidth value)
        {
            this.startWidth = value;
        }

        internal bmz.ArrowHeadKind GetEndHead()
        {
            return this.endHead;
        }

        internal void SetEndHead(bmz.ArrowHeadKind value)
        {
            this.endHead = value;
        }

        internal any.ArrowSize GetEndLength()
        {
            return this.endLength;
        }

        internal void SetEndLength(any.ArrowSize value)
        {
            this.endLength = value;
        }

        internal any.ArrowWidth GetEndWidth()
        {
            return this.endWidth;
        }

        internal void SetEndWidth(any.ArrowWidth value)
        {
            this.endWidth = value;
        }
    }
}
