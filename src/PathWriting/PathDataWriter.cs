/*
 * Turns one shape into path data text. The shape calls back the Visit methods, and these append
 * move, line, curve and close commands to a shared StringBuilder. ConvertPath resets the builder
 * and picks up the shape's matrix; the Append helpers transform each point through that matrix
 * only when the caller asked for it. lastPoint and atFigureStart carry state between visits: the
 * figure start emits the move, and later parts use the flag to decide whether they still need a
 * connecting line.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using App.Pages.Rendering;
using Arcs;
using Geometry7;
using Config2;
using Curves;
using FormatHelpers;
using Paths;
using Polylines;
using xe;

namespace PathWriting
{
    internal class PathDataWriter : PageRenderer
    {
        private PointF lastPoint;
        private StringBuilder builder;
        private bool atFigureStart;
        private Matrix transform;
        private bool applyTransform;

        [Markup2.FlagAttribute(true)]
        internal string ConvertPath(BoundedShape shape, bool applyTransform)
        {
            // A fresh builder for each call keeps output from earlier conversions out of this one.
            // SvgWriter passes true for clip geometry and false for drawn shapes, whose matrix it
            // writes as a separate attribute.
            this.builder = new StringBuilder();
            this.applyTransform = applyTransform;
            this.transform = shape.imethod_0();
            shape.vmethod_0(this);
            return this.builder.ToString();
        }

        public override void VisitTableStart(BezierFigure figure)
        {
            this.AppendMoveTo(figure.GetAnchor());
            this.lastPoint = figure.GetAnchor();
            this.atFigureStart = true;
        }

        public override void VisitTableEnd(BezierFigure figure)
        {
            if (figure.IsClosed())
            {
                // Appends the close command only for closed figures; an open figure ends at its
                // last point.
                this.builder.Append(FeatureFlags.atbh(234758));
            }
        }

        public override void VisitNote(ArcShape arc)
        {
            if (!FeatureFlags.atbg(7804))
            {
                // If the arc yields no segments, nothing is written and atFigureStart stays as it
                // was.
                PathPoint[] segments = arc.ToBeziers();
                if (segments.Length > 0)
                {
                    PathPoint first = segments[0];
                    // The first segment either starts the figure with a move or, in the middle of
                    // a figure, is joined to the current position by a straight line to its start
                    // point.
                    if (this.atFigureStart)
                    {
                        this.AppendMoveTo(first.GetStartPoint());
                        this.atFigureStart = false;
                    }
                    else
                    {
                        this.AppendLineTo(first.GetStartPoint());
                    }
                }
                // One array is reused for every segment. AppendCurveTo copies the points before it
                // transforms them, so reusing the array never feeds transformed values back in.
                PointF[] points = new PointF[3];
                for (int i = 0; i < segments.Length; i++)
                {
                    PathPoint segment = segments[i];
                    points[0] = segment.GetControl1();
                    points[1] = segment.GetControl2();
                    points[2] = segment.GetEndPoint();
                    this.AppendCurveTo(points);
                    this.lastPoint = segment.GetEndPoint();
                }
            }
        }

        public override void VisitRow(PointList2 polyline)
        {
            if (polyline.Points().Count > 0)
            {
                if (this.atFigureStart)
                {
                    this.atFigureStart = false;
                }
                for (int i = 0; i < polyline.Points().Count; i++)
                {
                    PointF point = (PointF) polyline.Points()[i];
                    // Points equal to the last written point are skipped: with lastPoint at (0,0),
                    // the list (0,0), (0,0), (5,0) emits a single line to (5,0).
                    if ((point.X != this.lastPoint.X) || (point.Y != this.lastPoint.Y))
                    {
                        this.AppendLineTo(point);
                        this.lastPoint = point;
                    }
                }
            }
        }

        public override void VisitCell(CurveGroup curves)
        {
            if (FeatureFlags.atbg(7808))
            {
                PathPoint first = (PathPoint) curves.Curves()[0];
                if (this.atFigureStart)
                {
                    this.atFigureStart = false;
                }
                else
                {
                    this.AppendLineTo(first.GetStartPoint());
                }
                foreach (PathPoint segment in curves.Curves())
                {
                    PointF[] points = new PointF[] { segment.GetControl1(), segment.GetControl2(), segment.GetEndPoint() };
                    this.AppendCurveTo(points);
                    this.lastPoint = segment.GetEndPoint();
                }
            }
        }

        private void AppendMoveTo(PointF point)
        {
            // TransformPoints rewrites its array in place, so the point is copied into a new
            // one-element array before it is transformed.
            if ((this.transform != null) && this.applyTransform)
            {
                PointF[] pts = new PointF[] { new PointF(point.X, point.Y) };
                this.transform.TransformPoints(pts);
                this.builder.AppendFormat(FeatureFlags.atbh(234766), SvgFormat.FormatPoint(pts[0]));
            }
            else
            {
                this.builder.AppendFormat(FeatureFlags.atbh(234780), SvgFormat.FormatPoint(point));
            }
        }

        private void AppendLineTo(PointF point)
        {
            if ((this.transform != null) && this.applyTransform)
            {
                PointF[] pts = new PointF[] { new PointF(point.X, point.Y) };
                this.transform.TransformPoints(pts);
                this.builder.AppendFormat(FeatureFlags.atbh(234794), SvgFormat.FormatPoint(pts[0]));
            }
            else
            {
                this.builder.AppendFormat(FeatureFlags.atbh(234808), SvgFormat.FormatPoint(point));
            }
        }

        private void AppendCurveTo(PointF[] points)
        {
            if (!FeatureFlags.atbg(7812))
            {
                this.builder.Append(FeatureFlags.atbh(234822));
                if ((this.transform != null) && this.applyTransform)
                {
                    // Copies into a new array because TransformPoints overwrites its input and the
                    // caller may reuse its array.
                    PointF[] pts = new PointF[points.Length];
                    for (int i = 0; i < pts.Length; i++)
                    {
                        pts[i] = new PointF(points[i].X, points[i].Y);
                    }
                    this.transform.TransformPoints(pts);
                    for (int j = 0; j < points.Length; j++)
                    {
                        this.builder.Append(SvgFormat.FormatPoint(pts[j]));
                        // A separator follows every point, including the last of the three.
                        this.builder.Append(FeatureFlags.atbh(234828));
                    }
                }
                else
                {
                    for (int k = 0; k < points.Length; k++)
                    {
                        this.builder.Append(SvgFormat.FormatPoint(points[k]));
                        this.builder.Append(FeatureFlags.atbh(234834));
                    }
                }
            }
        }
    }
}
