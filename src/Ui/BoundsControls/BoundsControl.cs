/*
 * Holds a chart element's position and size twice: once in the base X, Y, Width and Height values
 * and once in its own boundsX to boundsHeight fields. Each single setter in either set stores its
 * value, turns automatic positioning off, clears a per-axis base flag and sets inner mode, to
 * false for the base properties and true for the Bounds ones. SetBounds and CopyBoundsFrom write
 * the four fields directly, without those side effects. ApplyColorScheme picks line and area
 * styling from the chart type, and the class also keeps a dirty flag and a label text.
 */
using System.Drawing;
using System.Runtime.InteropServices;

namespace Ui.BoundsControls
{
    [ComVisible(true)]
    public class BoundsControl : bgt.FontInfo2
    {
        /// <summary>
        /// Kept apart from the base X, Y, Width and Height values; only the Bounds accessors,
        /// SetBounds and CopyBoundsFrom write these fields.
        /// </summary>
        internal int boundsX;
        internal int boundsY;
        internal int boundsWidth;
        internal int boundsHeight;

        internal byte[] imageData;
        private bool dirty;
        private string labelText;

        /// <summary>
        /// For chart types that IsInRange44To49 accepts, the line is hidden and the area fill is
        /// set to solid. For any other type, the line gets RGB (128,128,128) with weight None and
        /// the area gets RGB (192,192,192).
        /// </summary>
        internal void ApplyColorScheme()
        {
            if (App.Windows.WindowCollection.IsInRange44To49(GetChart().GetChartType()))
            {
                GetLine().SetVisible(false);
                GetArea().SetFillMode(bzr.FillMode2.Solid);
            }
            else
            {
                GetLine().SetForegroundColor(System.Drawing.Color.FromArgb(128, 128, 128));
                GetLine().SetWeight(ajo.AutomaticColorIndex.None);
                GetArea().SetForegroundColor(System.Drawing.Color.FromArgb(192, 192, 192));
            }
        }

        internal BoundsControl(bpr.ChartModel2 @as) : base(@as)
        {
            // The base constructor has already run with the chart model, so the anchor mode is set
            // after base setup.
            SetAnchorMode(bua.AnchorMode.Bounds);
        }

        public override int X
        {
            get { return GetXValue(); }
            set
            {
                // The X, Y, Width and Height setters pass false to SetInnerMode, while the SetBounds
                // setters pass true; keep the two paths distinct.
                SetXValue(value);
                // Each coordinate setter follows the same order after storing the value:
                // auto-position off, an axis flag cleared, then inner mode.
                SetAutoPosition(false);
                rxl = false;
                SetInnerMode(false);
            }
        }

        public override int Y
        {
            get { return GetYValue(); }
            set
            {
                SetYValue(value);
                SetAutoPosition(false);
                rxm = false;
                SetInnerMode(false);
            }
        }

        public override int Height
        {
            get { return GetHeightValue(); }
            set
            {
                SetHeightValue(value);
                SetAutoPosition(false);
                ryl = false;
                SetInnerMode(false);
            }
        }

        public override int Width
        {
            get { return GetWidthValue(); }
            set
            {
                SetWidthValue(value);
                SetAutoPosition(false);
                // Width and Height both clear ryl, while X clears rxl and Y clears rxm.
                ryl = false;
                SetInnerMode(false);
            }
        }

        public int GetBoundsX()
        {
            return boundsX;
        }

        /// <summary>
        /// Stores into boundsX rather than the base X value, with the same flag steps as the X
        /// setter but inner mode set to true.
        /// </summary>
        public void SetBoundsX(int @as)
        {
            boundsX = @as;
            SetAutoPosition(false);
            rxl = false;
            SetInnerMode(true);
        }

        public int GetBoundsY()
        {
            return boundsY;
        }

        public void SetBoundsY(int @as)
        {
            boundsY = @as;
            SetAutoPosition(false);
            rxm = false;
            SetInnerMode(true);
        }

        public int GetBoundsHeight()
        {
            return boundsHeight;
        }

        public void SetBoundsHeight(int @as)
        {
            boundsHeight = @as;
            SetAutoPosition(false);
            ryl = false;
            SetInnerMode(true);
        }

        public int GetBoundsWidth()
        {
            return boundsWidth;
        }

        public void SetBoundsWidth(int @as)
        {
            boundsWidth = @as;
            SetAutoPosition(false);
            ryl = false;
            SetInnerMode(true);
        }

        /// <summary>
        /// Writes the four fields only, with none of the SetAutoPosition, flag or SetInnerMode calls the single setters
        /// make. Arguments run x, y, width, height.
        /// </summary>
        internal void SetBounds(int @as, int bg, int by, int @do)
        {
            boundsX = @as;
            boundsY = bg;
            boundsWidth = by;
            boundsHeight = @do;
        }

        internal bool IsDirty()
        {
            return dirty;
        }

        internal void SetDirty(bool @as)
        {
            dirty = @as;
        }

        internal string GetLabelText()
        {
            return labelText;
        }

        internal void SetLabelText(string @as)
        {
            labelText = @as;
        }

        internal void CopyBoundsFrom(BoundsControl @as)
        {
            // Base state is copied first, then the four bound fields through the source's getters;
            // no SetAutoPosition or SetInnerMode call is made here.
            CopyBaseFrom(@as);
            boundsX = @as.GetBoundsX();
            boundsY = @as.GetBoundsY();
            boundsWidth = @as.GetBoundsWidth();
            boundsHeight = @as.GetBoundsHeight();
        }

        // The short names other files call these members by.

        internal void method_42(bool @as)
        {
            SetDirty(@as);
        }

        internal void method_44(string @as)
        {
            SetLabelText(@as);
        }
    }
}
