namespace Geometry
{
    /// <summary>
    /// Represents the anchor point and size of a label.
    /// </summary>
    internal struct LabelAnchor
	{
        internal System.Drawing.PointF anchor;
        internal float width;
        internal float height;
        /// <summary>
        /// As a struct this is copied on assignment, so changing a copy's fields leaves the stored
        /// value unchanged.
        /// </summary>
        internal LabelAnchor(System.Drawing.PointF point, float width, float height)
        {
            this.anchor = point;
            this.width = width;
            this.height = height;
        }
	}
}
