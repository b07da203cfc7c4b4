/*
 * Exposes the sheets of a drawing object and tracks the largest X and Y their points reach. The
 * constructor seeds maxX and maxY from two property entries. The Pages getter loads the sheets on
 * first use and copies those maxima onto every sheet. RecalculateBounds instead derives the maxima
 * from the actual points, updating each sheet as well, and records whether every coordinate fits
 * 0..65535. RawPages and RecalculateBounds read the field directly, so before Pages has been read
 * they see null.
 */
using System.Collections;
using System.Runtime.InteropServices;
using System.Drawing;
using bwf;
using axz;
using Config2;
using PageLayouts;
using PointSets;
namespace DocumentPages
{
    [ComVisible(true)]
    public class PageSet
    {
        /// <summary>
        /// Source of both the initial extents and the sheet list; it is only assigned in the
        /// constructor.
        /// </summary>
        private DrawingObject drawingObject;

        /// <summary>
        /// Null until Pages is first read; after that never null, because a failed read is replaced
        /// by an empty list.
        /// </summary>
        private ArrayList pages;

        internal long maxY;

        internal long maxX;

        /// <summary>
        /// Starts true and is only ever cleared: RecalculateBounds sets it false on an out-of-range
        /// coordinate but never back to true.
        /// </summary>
        internal bool withinLimits;

        /// <summary>
        /// True when every point fits the 16-bit form (same as withinLimits).
        /// </summary>
        internal bool admi
        {
            get { return withinLimits; }
        }

        internal PageSet(DrawingObject drawingObject)
        {
            this.withinLimits = true;
            this.drawingObject = drawingObject;
            // Entry 323 feeds maxY and entry 322 feeds maxX; a missing entry leaves that field at
            // 0.
            PackedEntry heightEntry = this.drawingObject.ShapeProperties().ComplexData.GetEntry(323);
            if (heightEntry != null)
            {
                this.maxY = (long)((int)heightEntry.GetRawValue());
            }
            PackedEntry widthEntry = this.drawingObject.ShapeProperties().ComplexData.GetEntry(322);
            if (widthEntry != null)
            {
                this.maxX = (long)((int)widthEntry.GetRawValue());
            }
        }

        /// <summary>
        /// Returns the field without loading it, so the result is null until Pages has been read.
        /// </summary>
        internal ArrayList RawPages()
        {
            return this.pages;
        }

        public ArrayList Pages
        {
            get
            {
                // The sheets are read once and cached; later reads return the same list.
                if (this.pages == null)
                {
                    this.pages = this.drawingObject.ShapeProperties().ReadSheets();
                    if (this.pages == null)
                    {
                        this.pages = new ArrayList();
                    }
                    else
                    {
                        this.PropagateBounds();
                    }
                }
                return this.pages;
            }
        }

        internal ArrayList GetSheets()
        {
            return this.Pages;
        }

        /// <summary>
        /// Reading Pages here loads the sheets if needed, so an empty set gives 0.
        /// </summary>
        internal int TotalSize()
        {
            int total = 0;
            for (int i = 0; i < this.Pages.Count; i++)
            {
                total += ((Sheet)this.Pages[i]).ComputeSize();
            }
            return total;
        }

        internal void RecalculateBounds()
        {
            if (FeatureFlags.IsEnabled(12116))
            {
                // The set-wide extents restart at 0, but each sheet's own maxX and maxY are not
                // reset and can only grow here: a sheet holding 400 from PropagateBounds keeps 400
                // even if its points reach only 300.
                this.maxY = 0L;
                this.maxX = 0L;
                if (this.pages != null)
                {
                    for (int i = 0; i < this.pages.Count; i++)
                    {
                        Sheet sheet = (Sheet)this.pages[i];
                        for (int j = 0; j < sheet.Points.Count; j++)
                        {
                            PointPath path = (PointPath)sheet.Points[j];
                            ArrayList points = path.Points;
                            if (points.Count > 0)
                            {
                                for (int k = 0; k < points.Count; k++)
                                {
                                    Point point = (Point)points[k];
                                    // A point at (70000, 10) clears withinLimits but still raises
                                    // maxX to 70000; a negative coordinate also clears it, yet
                                    // never lowers a maximum.
                                    if (point.X > 65535 || point.X < 0 || point.Y > 65535 || point.Y < 0)
                                    {
                                        this.withinLimits = false;
                                    }
                                    if ((long)point.X > this.maxX)
                                    {
                                        this.maxX = (long)point.X;
                                    }
                                    if ((long)point.Y > this.maxY)
                                    {
                                        this.maxY = (long)point.Y;
                                    }
                                    if ((long)point.X > sheet.maxX)
                                    {
                                        sheet.maxX = (long)point.X;
                                    }
                                    if ((long)point.Y > sheet.maxY)
                                    {
                                        sheet.maxY = (long)point.Y;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Overwrites every sheet's extents with the set-wide values, discarding per-sheet values;
        /// does nothing before loading or when there are no sheets.
        /// </summary>
        internal void PropagateBounds()
        {
            if (this.pages != null && this.pages.Count != 0)
            {
                for (int i = 0; i < this.pages.Count; i++)
                {
                    Sheet sheet = (Sheet)this.pages[i];
                    sheet.maxX = this.maxX;
                    sheet.maxY = this.maxY;
                }
            }
        }
    }
}
