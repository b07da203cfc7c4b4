using System.Drawing;

namespace bhf
{
    /// <summary>
    /// The outline of a Diagram.Shape: whether it is drawn, its colour, width, dash pattern and
    /// compound lines, and the kind and size of the heads at its start and end. The renderers
    /// written against other copies of this class read the same values under other names.
    /// </summary>
    internal class LineStyle
    {
        private bool hidden;

        private Color color;

        private float width;

        private anx.DashStyleCode dashStyle;

        private sp.CompoundStyleCode compoundStyle;

        private cnc.ArrowKind startArrowKind;

        private cnc.ArrowKind endArrowKind;

        private bgd.CapSizeCode startArrowWidth;

        private bgd.CapSizeCode endArrowWidth;

        private btz.ArrowSizeCode startArrowLength;

        private btz.ArrowSizeCode endArrowLength;

        internal LineStyle()
        {
        }

        // ---- visibility ----

        internal void SetHidden(bool value)
        {
            this.hidden = value;
        }

        internal bool IsNone()
        {
            return this.hidden;
        }

        internal bool IsEmpty()
        {
            return this.hidden;
        }

        // ---- colour ----

        internal void SetColor(Color value)
        {
            this.color = value;
        }

        internal Color GetColor()
        {
            return this.color;
        }

        internal Color GetLineColor()
        {
            return this.color;
        }

        // ---- width ----

        internal void SetWidth(float value)
        {
            this.width = value;
        }

        internal float GetWidth()
        {
            return this.width;
        }

        internal float GetWeight()
        {
            return this.width;
        }

        internal float GetLineWidth()
        {
            return this.width;
        }

        // ---- dash and compound lines ----

        internal void SetDashStyle(anx.DashStyleCode value)
        {
            this.dashStyle = value;
        }

        internal anx.DashStyleCode GetDashStyle()
        {
            return this.dashStyle;
        }

        internal void SetCompoundStyle(sp.CompoundStyleCode value)
        {
            this.compoundStyle = value;
        }

        /// <summary>The compound lines; the pen applies a dash pattern only to NotCompound.</summary>
        internal sp.CompoundStyleCode GetCompoundStyle()
        {
            return this.compoundStyle;
        }

        internal sp.CompoundStyleCode GetCompoundLines()
        {
            return this.compoundStyle;
        }

        // ---- line ends ----

        internal cnc.ArrowKind GetStartArrowKind()
        {
            return this.startArrowKind;
        }

        internal void SetStartArrowKind(cnc.ArrowKind value)
        {
            this.startArrowKind = value;
        }

        internal btz.ArrowSizeCode GetStartArrowLength()
        {
            return this.startArrowLength;
        }

        internal void SetStartArrowLength(btz.ArrowSizeCode value)
        {
            this.startArrowLength = value;
        }

        internal bgd.CapSizeCode GetStartArrowWidth()
        {
            return this.startArrowWidth;
        }

        internal void SetStartArrowWidth(bgd.CapSizeCode value)
        {
            this.startArrowWidth = value;
        }

        internal cnc.ArrowKind GetEndArrowKind()
        {
            return this.endArrowKind;
        }

        internal void SetEndArrowKind(cnc.ArrowKind value)
        {
            this.endArrowKind = value;
        }

        internal btz.ArrowSizeCode GetEndArrowLength()
        {
            return this.endArrowLength;
        }

        internal void SetEndArrowLength(btz.ArrowSizeCode value)
        {
            this.endArrowLength = value;
        }

        internal bgd.CapSizeCode GetEndArrowWidth()
        {
            return this.endArrowWidth;
        }

        internal void SetEndArrowWidth(bgd.CapSizeCode value)
        {
            this.endArrowWidth = value;
        }
    }
}
