/*
 * Keeps settings for an owner object: two LengthValue measures created on demand, a mode, two
 * BoundsData, two positions, an item list and an index. GetGeometry walks from the owner to its
 * Sheet, which CopyFrom needs when it rebuilds bounds. The measures stay null until an Ensure
 * method or GetLayout is called, while the Peek methods and FindLayout return them without
 * creating them.
 */
namespace Shapes4
{
    internal class Shape
    {
        private object owner;
        private Measures.LengthValue primaryMeasure;
        private Measures.LengthValue secondaryMeasure;
        private mx.Category mode;
        private cgx.BoundsData firstBounds;
        private cgx.BoundsData secondBounds;

        internal int FirstPosition;
        internal int SecondPosition;

        // The two positions under the names the 3-D settings writer reads them by.
        internal int aguy { get { return this.FirstPosition; } }
        internal int aguz { get { return this.SecondPosition; } }

        private System.Collections.ArrayList items;
        internal int Index;

        internal Shape(object owner)
        {
            this.owner = owner;
            // Measures, bounds and items start null; only the mode gets an explicit starting
            // value.
            this.mode = mx.Category.Unspecified;
        }

        /// <summary>
        /// Resolves the sheet from the owner's type: an AxisLabelStyle goes through its chart's
        /// container owner, a DrawingObject returns its own sheet, and any other owner, null
        /// included, gives null.
        /// </summary>
        internal Spreadsheet3.Sheet GetGeometry()
        {
            if (this.owner is chw.AxisLabelStyle)
            {
                return ((chw.AxisLabelStyle)this.owner).GetChart().GetChartContainer().Owner();
            }
            if (this.owner is bwf.DrawingObject)
            {
                bwf.DrawingObject drawing = (bwf.DrawingObject)this.owner;
                return drawing.GetSheet();
            }
            return null;
        }

        internal Measures.LengthValue PeekPrimaryMeasure() { return this.primaryMeasure; }

        public Measures.LengthValue EnsurePrimaryMeasure()
        {
            if (this.primaryMeasure == null)
            {
                this.primaryMeasure = new Measures.LengthValue();
            }
            return this.primaryMeasure;
        }

        // The 3-D settings (App.Display.PageSettings) call the primary measure their layout.
        internal Measures.LengthValue GetLayout() { return this.EnsurePrimaryMeasure(); }
        internal Measures.LengthValue FindLayout() { return this.PeekPrimaryMeasure(); }

        internal Measures.LengthValue PeekSecondaryMeasure() { return this.secondaryMeasure; }

        internal Measures.LengthValue EnsureSecondaryMeasure()
        {
            if (this.secondaryMeasure == null)
            {
                this.secondaryMeasure = new Measures.LengthValue();
            }
            return this.secondaryMeasure;
        }

        public mx.Category GetMode() { return this.mode; }
        public void SetMode(mx.Category value) { this.mode = value; }
        internal cgx.BoundsData GetFirstBounds() { return this.firstBounds; }
        internal void SetFirstBounds(cgx.BoundsData value) { this.firstBounds = value; }
        internal cgx.BoundsData GetSecondBounds() { return this.secondBounds; }
        internal void SetSecondBounds(cgx.BoundsData value) { this.secondBounds = value; }

        /// <summary>
        /// Copies other into this shape, or does nothing at all when atbg(14432) returns true. The
        /// item list, bounds and measures are rebuilt as new objects rather than shared, but where
        /// other's field is null this shape keeps its current value instead of clearing it.
        /// </summary>
        internal void CopyFrom(Shapes4.Shape other)
        {
            if (Config2.FeatureFlags.atbg(14432))
            {
                return;
            }
            this.Index = other.Index;
            if (other.items != null)
            {
                // The new list holds the same element references as other's list; the elements
                // themselves are not copied.
                this.items = new System.Collections.ArrayList();
                this.items.AddRange(other.items);
            }
            this.FirstPosition = other.FirstPosition;
            this.SecondPosition = other.SecondPosition;
            if (other.firstBounds != null)
            {
                // The bounds are built for this shape's own workbook, reached through GetGeometry,
                // so the owner must resolve to a sheet; when GetGeometry returns null, this line
                // throws NullReferenceException.
                this.firstBounds = new cgx.BoundsData(this.GetGeometry().Book().GetWorkbook());
                this.firstBounds.kkh.CopyFrom(other.firstBounds.kkh);
            }
            if (other.secondBounds != null)
            {
                this.secondBounds = new cgx.BoundsData(this.GetGeometry().Book().GetWorkbook());
                this.secondBounds.kkh.CopyFrom(other.secondBounds.kkh);
            }
            this.mode = other.mode;
            if (other.secondaryMeasure != null)
            {
                this.secondaryMeasure = new Measures.LengthValue();
                this.secondaryMeasure.CopyFrom(other.secondaryMeasure);
            }
            if (other.primaryMeasure != null)
            {
                this.primaryMeasure = new Measures.LengthValue();
                this.primaryMeasure.CopyFrom(other.primaryMeasure);
            }
        }
    }
}
