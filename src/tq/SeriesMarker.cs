/*
 * Holds the marker settings of a series or point: style, size, a fill and a border, with the owner
 * kept as a plain object. The fill and border are created against the chart at construction, and
 * the fill is released through the standard dispose pattern. IsEquivalentTo compares two markers
 * and treats any two with no marker as equal.
 */
using System;
using System.Drawing;
using alc;
using bqn;
using btu;
using cma;
using byi;
using cit;
using nc;
using l;

namespace tq
{
	internal class SeriesMarker : IDisposable, IDataPointMarker
	{
        private FillStyle area;

        private LineStyle border;

        private Color foreColor = Color.Empty;

        private Color backColor = Color.Empty;

        private int markerSize;

        private MarkerStyle markerStyle;

        /// <summary>
        /// Starts as B, so the MarkerStyle getter returns the stored style unless formatting
        /// becomes A.
        /// </summary>
        private TextFormatting2 formatting = TextFormatting2.B;

        private object owner;

        private bool disposed;

        internal SeriesMarker(ChartArea chart, object owner)
        {
            this.owner = owner;
            // Scales 5 by imethod_51() over 72, using 96 when imethod_0() is null, then rounds
            // half up by truncation: 5 * 96 / 72 = 6.67, plus 0.5, gives 7.
            markerSize = (int)(5f * (chart.imethod_0() == null ? 96f : chart.imethod_0().imethod_51()) / 72f + 0.5f);
            area = new FillStyle(chart);
            border = new LineStyle(chart);
        }

        internal FillStyle GetArea() => area;

        public IArea Area => area;

        internal LineStyle GetBorder() => border;

        public ILineFormat Border => border;

        public int MarkerSize
        {
            get => markerSize;
            set => markerSize = value;
        }

        public MarkerStyle MarkerStyle
        {
            // While formatting is TextFormatting2.A, the style reads as MarkerStyle.B whatever was
            // set, which also makes HasMarker false.
            get => (formatting == TextFormatting2.A) ? MarkerStyle.B : markerStyle;
            set => markerStyle = value;
        }

        /// <summary>
        /// Returns the same result as HasMarker.
        /// </summary>
        internal bool zip() => HasMarker;

        public bool HasMarker
        {
            get
            {
                if (MarkerStyle == MarkerStyle.B)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Two markers that both have a marker must match in style, fill, border and size. Two
        /// markers without one count as equivalent whatever their other settings; a marker and
        /// none are not equivalent.
        /// </summary>
        public bool IsEquivalentTo(SeriesMarker other)
        {
            if (HasMarker != other.HasMarker)
            {
                return false;
            }
            if (HasMarker)
            {
                if (MarkerStyle != other.MarkerStyle)
                {
                    return false;
                }
                if (!area.IsSameAs(other.GetArea()))
                {
                    return false;
                }
                if (!border.Matches(other.GetBorder()))
                {
                    return false;
                }
                if (MarkerStyle != other.MarkerStyle)
                {
                    return false;
                }
                if (MarkerSize != other.MarkerSize)
                {
                    return false;
                }
            }
            return true;
        }

        ~SeriesMarker()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only an explicit Dispose releases the fill; the finalizer path skips it, and the
        /// disposed flag makes later calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing && area != null)
                {
                    area.Dispose();
                }
                disposed = true;
            }
        }
	}
}
