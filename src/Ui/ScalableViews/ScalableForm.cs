/*
 * Represents a scaled chart element with a scale mode (cft.Category), an offset pair, a lazily
 * created legend entry collection, and flags for scale changes and pending refreshes. The
 * constructor starts in Form mode, copies AutoScaleFont from the chart area when there is one, and
 * anchors as Scaled. SetScaleMode is the path with side effects, while ApplyScaleMode only stores
 * the value. CopyFrom carries the mode, the scale flag and a deep copy of a non-empty collection
 * into this instance.
 */
using System.Runtime.InteropServices;

namespace Ui.ScalableViews
{
    [ComVisible(true)]
    public class ScalableForm : bgt.FontInfo2
    {
        internal byte[] layoutBytes;
        internal byte[] thumbnailBytes;
        private cft.Category scaleMode;
        private LegendCollections.LegendEntryCollection childCollection;
        private int offsetX;
        private int offsetY;
        private bool scaleChanged;
        private bool refreshPending;
        internal bool refreshRequested;
        private bool overlay;

        internal ScalableForm(bpr.ChartModel2 @as) : base(@as)
        {
            scaleMode = cft.Category.Form;
            if (@as.GetChartArea() != null)
            {
                // ryj is only overwritten when the model has a chart area; otherwise it keeps the
                // value left by the base constructor.
                ryj = @as.GetChartArea().AutoScaleFont;
            }
            SetAnchorMode(bua.AnchorMode.Scaled);
        }

        public cft.Category GetScaleMode()
        {
            return scaleMode;
        }

        public void SetScaleMode(cft.Category @as)
        {
            // Example: with scaleMode Form, passing Undefined sets scaleChanged, calls
            // method_42(true) on the plot area and then stores Undefined. Going from Undefined to
            // Undefined leaves scaleChanged unchanged. Any other mode turns auto left, top and
            // size on instead.
            if (@as == cft.Category.Undefined)
            {
                if (scaleMode == cft.Category.Chart ||
                    scaleMode == cft.Category.Form ||
                    scaleMode == cft.Category.Picture)
                {
                    scaleChanged = true;
                }

                GetChart().GetPlotArea().method_42(true);
            }
            else
            {
                SetAutoLeft(true);
                SetAutoTop(true);
                SetAutoSize(true);
            }
            // Assigned last so the check above still sees the previous mode.
            scaleMode = @as;
        }

        internal void ApplyScaleMode(cft.Category @as)
        {
            // Stores the mode without SetScaleMode's flag, plot-area or auto-layout changes.
            scaleMode = @as;
        }

        public LegendCollections.LegendEntryCollection GetChildCollection()
        {
            // Created on first call and kept until ResetChildCollection; PeekChildCollection
            // returns the field without creating it, so it may give null.
            if (childCollection == null)
                childCollection = new LegendCollections.LegendEntryCollection(GetChart());
            return childCollection;
        }

        internal int GetOffsetX()
        {
            return offsetX;
        }

        internal void SetOffsetX(int @as)
        {
            offsetX = @as;
        }

        internal int GetOffsetY()
        {
            return offsetY;
        }

        internal void SetOffsetY(int @as)
        {
            offsetY = @as;
        }

        internal LegendCollections.LegendEntryCollection PeekChildCollection()
        {
            return childCollection;
        }

        internal bool GetScaleChanged()
        {
            return scaleChanged;
        }

        internal void SetScaleChanged(bool @as)
        {
            scaleChanged = @as;
        }

        internal void ResetChildCollection()
        {
            childCollection = null;
        }

        internal void CopyFrom(ScalableForm @as)
        {
            CopyBaseFrom(@as);

            scaleMode = @as.scaleMode;
            scaleChanged = @as.scaleChanged;

            // Offsets and refresh flags are not copied. A null or empty source collection leaves
            // this instance's collection as it was, rather than clearing it.
            if (@as.childCollection != null && @as.childCollection.Count != 0)
            {
                childCollection = new LegendCollections.LegendEntryCollection(GetChart());
                childCollection.CopyFrom(@as.childCollection);
            }
        }

        internal bool GetRefreshPending()
        {
            return refreshPending;
        }

        internal void SetRefreshPending(bool @as)
        {
            refreshPending = @as;
            // Set to true on every call, even when pending is set to false, so it records that a
            // call was made.
            refreshRequested = true;
        }

        /// <summary>
        /// Whether the legend overlaps the plot area. No reader sets it yet, so it stays off.
        /// </summary>
        internal bool IsOverlay()
        {
            return overlay;
        }

        // The short name the map importer calls SetScaleMode by.
        internal void scg(cft.Category @as)
        {
            SetScaleMode(@as);
        }
    }
}
