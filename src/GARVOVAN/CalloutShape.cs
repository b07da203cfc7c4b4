/*
 * Builds a rounded-rectangle outline with a triangular pointer, and places the shape's text inside
 * the body rather than the pointer. CreatePath reads up to two numbers from Format.extra.CompList,
 * or uses fixed defaults, and turns them into a tip position farwidth/farheight measured from the
 * rectangle's top-left corner. When that tip lies within the rectangle, it returns a plain rounded
 * rectangle. Otherwise the signs of the two numbers pick a quadrant, and the tip's angle is
 * compared with limits derived from the width-to-height ratio. The matching branch picks the edge
 * that carries the pointer and how far the body is moved away from the tip. DrawText repeats the
 * same tip and angle computation so the text box gets the same body offset, so the branches of the
 * two methods must change together.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using ShapeRendering5;
using Shapes8;
using App.Diagrams.Rendering;

namespace GARVOVAN
{
    /// <summary>
    /// 圆角矩形标注形状
    /// </summary>
    class CalloutShape : ShapeRenderer
    {
        /// <summary>
        /// Passes every argument to the base renderer unchanged; the callout keeps no state of its
        /// own.
        /// </summary>
        internal CalloutShape(Graphics2.RenderContext context, float x, float y, Diagramming.DiagramShape shape) : base(context, x, y, shape)
        {
        }

        /// <summary>
        /// 返回指定点知GraphicsPath对象
        /// </summary>
        internal override GraphicsPath CreatePath(RectangleF size)
        {
            GraphicsPath path = new GraphicsPath();

            // farwidth and farheight are the tip's distances from the rectangle's left and top
            // edges; the Math.Abs term makes each at least half of its side.
            float farwidth = 0;
            float farheight = 0;
            float yawangle = 0;
            float trueArc = 0;
            PointF[] points = new PointF[7];

            // radius is 0.3 times the shorter side and is used as the width and height of every
            // corner's arc box; a 200 by 100 rectangle gives 30, so each corner curve spans 15
            // along both edges.
            float radius = (float)(2.0f * Math.Min(size.Width, size.Height) * 0.15f);

            // With no extra data, the fixed defaults in the outer else are used and the
            // plain-rectangle shortcut is skipped; those defaults make farheight 1.11957 times the
            // height, so the tip lies outside anyway.
            if (Format.extra != null)
            {
                if (Format.extra.CompList.Count > 0)
                {
                    // Each entry's magnitude is divided by 100000, scaled by its side and added to
                    // half that side, while the raw values keep their signs for the quadrant
                    // choice; entries 30000 and 80000 on 200 by 100 give farwidth 100 + 60 = 160
                    // and farheight 50 + 80 = 130.
                    yawangle = Convert.ToSingle(Format.extra.CompList[0]);
                    // A list with a single entry falls back to 61957 for the second value, the
                    // same value the default branches use.
                    trueArc = Format.extra.CompList.Count > 1 ? Convert.ToSingle(Format.extra.CompList[1]) : 61957.0f;
                    farwidth = size.Width / 2f + size.Width * Math.Abs(Convert.ToSingle(Format.extra.CompList[0]) / 100000f);
                    farheight = size.Height / 2f + size.Height * Math.Abs((Format.extra.CompList.Count > 1 ? Convert.ToSingle(Format.extra.CompList[1]) : 61957.0f) / 100000f);
                }

                else
                {
                    // An empty list uses the same fixed pair as a missing extra, written directly
                    // as fractions in the farwidth and farheight lines.
                    yawangle = -20473.0f;
                    trueArc = 61957.0f;
                    farwidth = size.Width / 2f + size.Width * Math.Abs(-0.20473f);
                    farheight = size.Height / 2f + size.Height * Math.Abs(0.61957f);
                }
                // A tip inside the rectangle means no pointer, so a rounded rectangle is returned
                // at once and the angle logic is skipped; since both distances start at half the
                // side, this needs both scaled entries to be at most 50000 in magnitude.
                if (farwidth <= size.Width && farheight <= size.Height)
                {
                    SizeF arcsize = new SizeF(radius, radius);
                    RectangleF arcrect = new RectangleF(size.Location, arcsize);

                    // The four corner arcs run clockwise from the top-left as one arc box moves
                    // around the corners; GraphicsPath joins each arc to the previous one with a
                    // straight line, which forms the straight edges.
                    path.AddArc(arcrect, 180, 90);
                    arcrect.X = size.Right - radius;
                    path.AddArc(arcrect, 270, 90);
                    arcrect.Y = size.Bottom - radius;
                    path.AddArc(arcrect, 0, 90);
                    arcrect.X = size.Left;
                    path.AddArc(arcrect, 90, 90);
                    path.CloseFigure();

                    return path;
                }
            }
            else
            {
                yawangle = -20473.0f;
                trueArc = 61957.0f;
                farwidth = size.Width / 2f + size.Width * Math.Abs(-0.20473f);
                farheight = size.Height / 2f + size.Height * Math.Abs(0.61957f);
            }
            // radian holds degrees, atan(Width / Height), about 63.43 for 200 by 100; it splits
            // each quadrant between a side edge and the top or bottom edge, giving limits 26.57,
            // 153.43, 206.57 and 333.43 in that example.
            float radian = (float)(Math.Atan(size.Width / size.Height) * 180 / Math.PI); //切点与腰之间的角度数的大概值

            float angle = 0;//引导点在 1/4 指点的切线范围内
            // atan(farheight / farwidth) lies between 0 and 90 because both distances are
            // positive, and the signs of yawangle and trueArc fold it into a quadrant, with any
            // zero falling to the last case; the defaults (negative, positive) on 200 by 100,
            // farwidth 140.946 and farheight 111.957, give 180 - 38.46 = 141.54.
            if (yawangle > 0 && trueArc > 0)
                angle = (float)(Math.Atan(farheight / farwidth) * 180 / Math.PI);
            else if (yawangle < 0 && trueArc > 0)
                angle = 180 - (float)(Math.Atan(farheight / farwidth) * 180 / Math.PI);
            else if (yawangle < 0 && trueArc < 0)
                angle = 180 + (float)(Math.Atan(farheight / farwidth) * 180 / Math.PI);
            else
                angle = 360 - (float)(Math.Atan(farheight / farwidth) * 180 / Math.PI);

            // Angles up to 90 - radian put the pointer on the right edge; the tip sits at
            // farwidth, farheight from the top-left corner and the body is not moved.
            if (angle > 0 && angle <= 90 - radian)
            {
                SizeF cutSize = new SizeF(radius, radius);
                RectangleF cutrect = new RectangleF(size.Location, cutSize);


                // The pointer's base runs down the right edge from 58% to 83% of the height.
                points[0] = new PointF(size.X + size.Width, size.Y + size.Height * 0.58f);
                points[1] = new PointF(size.X + farwidth, size.Y + farheight);
                points[2] = new PointF(size.X + size.Width, size.Y + size.Height * 0.83f);
                // The tail lines go between the top-right and bottom-right arcs, so the path
                // leaves the right edge at points[0], reaches the tip and comes back at points[2]
                // before continuing down.
                path.AddArc(cutrect, 180, 90);

                cutrect.X = size.Right - radius;
                path.AddArc(cutrect, 270, 90);

                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);

                cutrect.Y = size.Bottom - radius;
                path.AddArc(cutrect, 0, 90);
                cutrect.X = size.Left;
                path.AddArc(cutrect, 90, 90);
            }
            else if (angle > 90 - radian && angle < 90)
            {

                SizeF cutSize = new SizeF(radius, radius);
                RectangleF cutrect = new RectangleF(size.Location, cutSize);
                // Between 90 - radian and 90, the base lies on the bottom edge from 83% to 58% of
                // the width, listed right to left because the path runs leftward after the
                // bottom-right arc.
                points[0] = new PointF(size.X + size.Width * 0.83f, size.Y + size.Height);
                points[1] = new PointF(size.X + farwidth, size.Y + farheight);
                points[2] = new PointF(size.X + size.Width * 0.58f, size.Y + size.Height);

                path.AddArc(cutrect, 180, 90);

                cutrect.X = size.Right - radius;
                path.AddArc(cutrect, 270, 90);
                cutrect.Y = size.Bottom - radius;
                path.AddArc(cutrect, 0, 90);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                cutrect.X = size.Left;
                path.AddArc(cutrect, 90, 90);
            }
            else if (angle > 90 && angle <= 90 + radian)
            {
                // Past 90 the tip is to the lower left; when farwidth exceeds the width, the tip
                // is placed at x = size.X and the body moves right by the excess.
                if (farwidth > size.Width)
                {
                    SizeF cutSize = new SizeF(radius, radius);
                    // For example, farwidth 260 on width 200 gives outxrange 60: the body's left
                    // edge moves to X + 60 and the base runs from X + 144 to X + 94 along the
                    // bottom.
                    float outxrange = farwidth - size.Width;

                    RectangleF cutrect = new RectangleF(size.Location, cutSize);

                    points[0] = new PointF(outxrange + 0.42f * size.Width + size.X, size.Height + size.Y);
                    points[1] = new PointF(size.X, farheight + size.Y);
                    points[2] = new PointF(outxrange + 0.17f * size.Width + size.X, size.Height + size.Y);
                    // Every arc box gets the same outxrange so all four corners move together with
                    // the base points.
                    cutrect.X = cutrect.X + outxrange;
                    path.AddArc(cutrect, 180, 90);

                    cutrect.X = size.Right - radius + outxrange;
                    path.AddArc(cutrect, 270, 90);

                    cutrect.Y = size.Bottom - radius;
                    path.AddArc(cutrect, 0, 90);

                    path.AddLine(points[0], points[1]);
                    path.AddLine(points[1], points[2]);

                    cutrect.X = size.Left + outxrange;
                    path.AddArc(cutrect, 90, 90);
                }
                else
                {
                    SizeF CutSize = new SizeF(radius, radius);
                    RectangleF cutrect = new RectangleF(size.Location, CutSize);

                    points[0] = new PointF(0.42f * size.Width + size.X, size.Height + size.Y);
                    // Without excess, the tip mirrors farwidth as X + Width - farwidth; the
                    // default trace gives X + 59.05 at Y + 111.96, with the base from 42% to 17%
                    // along the bottom.
                    points[1] = new PointF(size.X + size.Width - farwidth, farheight + size.Y);
                    points[2] = new PointF(0.17f * size.Width + size.X, size.Height + size.Y);

                    path.AddArc(cutrect, 180, 90);

                    cutrect.X = size.Right - radius;
                    path.AddArc(cutrect, 270, 90);


                    cutrect.Y = size.Bottom - radius;
                    path.AddArc(cutrect, 0, 90);

                    path.AddLine(points[0], points[1]);
                    path.AddLine(points[1], points[2]);

                    cutrect.X = size.Left;
                    path.AddArc(cutrect, 90, 90);
                }
            }
            else if (angle > 90 + radian && angle < 180)
            {
                SizeF cutSize = new SizeF(radius, radius);
                RectangleF cutrect = new RectangleF(size.Location, cutSize);

                // Between 90 + radian and 180 the pointer sits on the left edge; the body moves
                // horizontally by farwidth - Width while the tip keeps x = size.X.
                float outxnum = farwidth - size.Width;
                // The base runs up the left edge from 83% to 58% of the height.
                points[0] = new PointF(outxnum + size.X, size.Height * 0.83f + size.Y);
                points[1] = new PointF(size.X, farheight + size.Y);
                points[2] = new PointF(outxnum + size.X, size.Height * 0.58f + size.Y);
                cutrect.X = cutrect.X + outxnum;
                path.AddArc(cutrect, 180, 90);

                cutrect.X = size.Right - radius + outxnum;
                path.AddArc(cutrect, 270, 90);
                cutrect.Y = size.Bottom - radius;
                path.AddArc(cutrect, 0, 90);

                cutrect.X = size.Left + outxnum;
                path.AddArc(cutrect, 90, 90);
                // The tail is added after the bottom-left arc, so the CloseFigure call at the end
                // of the method joins points[2] back to the first arc's start, forming the upper
                // left edge.
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);

            }
            else if (angle > 180 && angle <= 180 + (90 - radian))
            {
                // Between 180 and 180 + (90 - radian), the pointer is on the upper left edge; when
                // farheight exceeds the height, the body also moves down by the excess and the tip
                // becomes the rectangle's top-left corner.
                if (farheight > size.Height)
                {
                    SizeF cutSize = new SizeF(radius, radius);
                    RectangleF cutrect = new RectangleF(size.Location, cutSize);
                    // Both offsets shift the arc boxes and base points; farwidth 260 and farheight
                    // 130 on 200 by 100 give 60 and 30.
                    float outxnum = farwidth - size.Width;
                    float outynum = farheight - size.Height;

                    // The base runs from 42% to 17% of the height on the shifted left edge.
                    points[0] = new PointF(outxnum + size.X, size.Height * 0.42f + outynum + size.Y);
                    points[1] = new PointF(size.X, size.Y);
                    points[2] = new PointF(outxnum + size.X, size.Height * 0.17f + outynum + size.Y);


                    cutrect.X = cutrect.X + outxnum;
                    cutrect.Y = cutrect.Y + outynum;
                    path.AddArc(cutrect, 180, 90);

                    cutrect.X = size.Right - radius + outxnum;
                    path.AddArc(cutrect, 270, 90);

                    cutrect.Y = size.Bottom - radius + outynum;
                    path.AddArc(cutrect, 0, 90);

                    cutrect.X = size.Left + outxnum;
                    path.AddArc(cutrect, 90, 90);
                    path.AddLine(points[0], points[1]);
                    path.AddLine(points[1], points[2]);
                }
                else
                {
                    SizeF cutSize = new SizeF(radius, radius);
                    RectangleF cutrect = new RectangleF(size.Location, cutSize);

                    float outxnum = farwidth - size.Width;
                    points[0] = new PointF(outxnum + size.X, size.Height * 0.42f + size.Y);
                    // Without vertical excess, the tip's y mirrors farheight as Y + Height -
                    // farheight, and only the horizontal shift applies.
                    points[1] = new PointF(size.X, size.Height - farheight + size.Y);
                    points[2] = new PointF(outxnum + size.X, size.Height * 0.17f + size.Y);

                    cutrect.X = cutrect.X + outxnum;
                    path.AddArc(cutrect, 180, 90);

                    cutrect.X = size.Right - radius + outxnum;
                    path.AddArc(cutrect, 270, 90);

                    cutrect.Y = size.Bottom - radius;
                    path.AddArc(cutrect, 0, 90);

                    cutrect.X = size.Left + outxnum;
                    path.AddArc(cutrect, 90, 90);
                    path.AddLine(points[0], points[1]);
                    path.AddLine(points[1], points[2]);
                }
            }
            else if (angle > 180 + (90 - radian) && angle < 270)
            {
                // From 180 + (90 - radian) to 270, the pointer is on the left part of the top
                // edge; with horizontal excess, the body moves by both offsets and the tip is the
                // rectangle's top-left corner.
                if (farwidth > size.Width)
                {

                    SizeF cutSize = new SizeF(radius, radius);
                    RectangleF cutrect = new RectangleF(size.Location, cutSize);

                    float outxnum = farwidth - size.Width;
                    float outynum = farheight - size.Height;

                    // The base runs from 17% to 42% of the width, and the tail lines follow the
                    // top-left arc because the top edge is drawn next, left to right.
                    points[0] = new PointF(outxnum + 0.17f * size.Width + size.X, outynum + size.Y);
                    points[1] = new PointF(size.X, size.Y);
                    points[2] = new PointF(outxnum + 0.42f * size.Width + size.X, outynum + size.Y);

                    cutrect.X = cutrect.X + outxnum;
                    cutrect.Y = cutrect.Y + outynum;
                    path.AddArc(cutrect, 180, 90);

                    path.AddLine(points[0], points[1]);
                    path.AddLine(points[1], points[2]);

                    cutrect.X = size.Right - radius + outxnum;
                    path.AddArc(cutrect, 270, 90);

                    cutrect.Y = size.Bottom - radius + outynum;
                    path.AddArc(cutrect, 0, 90);

                    cutrect.X = size.Left + outxnum;
                    path.AddArc(cutrect, 90, 90);
                }
                else
                {
                    SizeF CutSize = new SizeF(radius, radius);
                    RectangleF cutrect = new RectangleF(size.Location, CutSize);

                    float outynum = farheight - size.Height;

                    points[0] = new PointF(size.Width * 0.17f + size.X, outynum + size.Y);
                    // Without horizontal excess, the tip's x mirrors farwidth and only the
                    // vertical shift by farheight - Height applies.
                    points[1] = new PointF(size.X + size.Width - farwidth, size.Y);
                    points[2] = new PointF(0.42f * size.Width + size.X, outynum + size.Y);

                    cutrect.Y = cutrect.Y + outynum;
                    path.AddArc(cutrect, 180, 90);
                    path.AddLine(points[0], points[1]);
                    path.AddLine(points[1], points[2]);

                    cutrect.X = size.Right - radius;
                    path.AddArc(cutrect, 270, 90);

                    cutrect.Y = size.Bottom - radius + outynum;
                    path.AddArc(cutrect, 0, 90);

                    cutrect.X = size.Left;
                    path.AddArc(cutrect, 90, 90);
                }
            }
            else if (angle > 270 && angle <= 270 + radian)
            {

                SizeF cutSize = new SizeF(radius, radius);
                RectangleF cutrect = new RectangleF(size.Location, cutSize);
                // Between 270 and 270 + radian, the base is on the top edge from 58% to 83% of the
                // width; the body moves down by farheight - Height and the tip lies at X +
                // farwidth on the rectangle's top.
                float outynum = farheight - size.Height;

                points[0] = new PointF(0.58f * size.Width + size.X, outynum + size.Y);
                points[1] = new PointF(size.X + farwidth, size.Y);
                points[2] = new PointF(0.83f * size.Width + size.X, outynum + size.Y);

                cutrect.Y = cutrect.Y + outynum;
                path.AddArc(cutrect, 180, 90);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);

                cutrect.X = size.Right - radius;
                path.AddArc(cutrect, 270, 90);
                cutrect.Y = size.Bottom - radius + outynum;
                path.AddArc(cutrect, 0, 90);

                cutrect.X = size.Left;
                path.AddArc(cutrect, 90, 90);
            }
            else if (angle > 270 + radian && angle < 360)
            {
                // Beyond 270 + radian, the pointer is on the right edge between 17% and 42% of the
                // height; with vertical excess, the body moves down and the tip sits at X +
                // farwidth on the rectangle's top.
                if (farheight > size.Height)
                {
                    SizeF cutSize = new SizeF(radius, radius);
                    RectangleF cutrect = new RectangleF(size.Location, cutSize);
                    float outynum = farheight - size.Height;

                    points[0] = new PointF(size.Width + size.X, outynum + size.Height * 0.17f + size.Y);
                    points[1] = new PointF(size.X + farwidth, size.Y);
                    points[2] = new PointF(size.Width + size.X, 0.42f * size.Height + outynum + size.Y);

                    cutrect.Y = cutrect.Y + outynum;
                    path.AddArc(cutrect, 180, 90);
                    cutrect.X = size.Right - radius;
                    path.AddArc(cutrect, 270, 90);
                    // As in the first branch, the tail goes between the top-right and bottom-right
                    // arcs, here on the upper part of the right edge.
                    path.AddLine(points[0], points[1]);
                    path.AddLine(points[1], points[2]);

                    cutrect.Y = size.Bottom - radius + outynum;
                    path.AddArc(cutrect, 0, 90);

                    cutrect.X = size.Left;
                    path.AddArc(cutrect, 90, 90);
                }
                else
                {
                    SizeF cutSize = new SizeF(radius, radius);
                    RectangleF cutrect = new RectangleF(size.Location, cutSize);
                    points[0] = new PointF(size.Width + size.X, size.Height * 0.17f + size.Y);
                    // Without vertical excess, the tip's y mirrors farheight as Y + Height -
                    // farheight.
                    points[1] = new PointF(size.X + farwidth, size.Y + size.Height - farheight);
                    points[2] = new PointF(size.Width + size.X, 0.42f * size.Height + size.Y);

                    path.AddArc(cutrect, 180, 90);

                    cutrect.X = size.Right - radius;
                    path.AddArc(cutrect, 270, 90);
                    path.AddLine(points[0], points[1]);
                    path.AddLine(points[1], points[2]);

                    cutrect.Y = size.Bottom - radius;
                    path.AddArc(cutrect, 0, 90);

                    cutrect.X = size.Left;
                    path.AddArc(cutrect, 90, 90);

                }
            }
            // CloseFigure adds the final segment back to the start of the first arc.
            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// 绘制形状
        /// </summary>
        internal override void DrawText()
        {

            // Repeats CreatePath's tip computation from Format.Width() and Format.Height(), so the
            // offsets match those of a path built from a rectangle of that size.
            float farwidth = 0;
            float farheight = 0;
            float yawangle = 0;
            float trueArc = 0;
            // A missing extra and an empty list share one default branch here, and the
            // inside-rectangle test below covers both.
            if (Format.extra != null && Format.extra.CompList.Count > 0)
            {
                yawangle = Convert.ToSingle(Format.extra.CompList[0]);
                trueArc = Format.extra.CompList.Count > 1 ? Convert.ToSingle(Format.extra.CompList[1]) : 61957.0f;
                farwidth = Format.Width() / 2f + Format.Width() * Math.Abs(Convert.ToSingle(Format.extra.CompList[0]) / 100000f);
                farheight = Format.Height() / 2f + Format.Height() * Math.Abs((Format.extra.CompList.Count > 1 ? Convert.ToSingle(Format.extra.CompList[1]) : 61957.0f) / 100000f);
            }
            else
            {
                yawangle = -20473.0f;
                trueArc = 61957.0f;
                farwidth = Format.Width() / 2f + Format.Width() * Math.Abs(-0.20473f);
                farheight = Format.Height() / 2f + Format.Height() * Math.Abs(0.61957f);
            }
            // Same degree limit as in CreatePath, so the angle ranges line up.
            float radian = (float)(Math.Atan(Format.Width() / Format.Height()) * 180 / Math.PI); //切点与腰之间的角度数的大概值

            float angle = 0;//引导点在 1/4 指点的切线范围内
            if (yawangle > 0 && trueArc > 0)
                angle = (float)(Math.Atan(farheight / farwidth) * 180 / Math.PI);
            else if (yawangle < 0 && trueArc > 0)
                angle = 180 - (float)(Math.Atan(farheight / farwidth) * 180 / Math.PI);
            else if (yawangle < 0 && trueArc < 0)
                angle = 180 + (float)(Math.Atan(farheight / farwidth) * 180 / Math.PI);
            else
                angle = 360 - (float)(Math.Atan(farheight / farwidth) * 180 / Math.PI);


            // reg is the body's rectangle: Format.Bounds() moved by the offsets CreatePath gives
            // the arc boxes in the same angle range, so a change to a CreatePath branch needs the
            // matching change here.
            RectangleF reg = new RectangleF();
            // A tip inside the shape and the ranges whose body is not moved keep the bounds
            // unchanged.
            if (farwidth <= Format.Width() && farheight <= Format.Height())
                reg = Format.Bounds();
            else if (angle > 0 && angle <= 90 - radian)
                reg = Format.Bounds();


            else if (angle > 90 - radian && angle < 90)
                reg = Format.Bounds();
            else if (angle > 90 && angle <= 90 + radian)
            {
                if (farwidth > Format.Width())
                {
                    float outxrange = farwidth - Format.Width();
                    // Matches the first sub-branch of CreatePath's 90 to 90 + radian range;
                    // farwidth 260 on width 200 moves the text box right by 60.
                    reg = new RectangleF(Format.Left() + outxrange, Format.Top(), Format.Bounds().Width, Format.Bounds().Height);
                }

                else
                    reg = Format.Bounds();
            }
            else if (angle > 90 + radian && angle < 180)
            {
                float outxrange = farwidth - Format.Width();
                // Left-edge range: the text box moves horizontally by farwidth - Width, like the
                // arc boxes.
                reg = new RectangleF(Format.Left() + outxrange, Format.Top(), Format.Bounds().Width, Format.Bounds().Height);

            }
            else if (angle > 180 && angle <= 180 + (90 - radian))
            {
                if (farheight > Format.Height())
                {
                    float outxnum = farwidth - Format.Width();
                    float outynum = farheight - Format.Height();
                    // Both offsets apply when the tip is at the top-left corner, as in CreatePath.
                    reg = new RectangleF(Format.Left() + outxnum, Format.Top() + outynum, Format.Bounds().Width, Format.Bounds().Height);
                }
                else
                {
                    float outxnum = farwidth - Format.Width();
                    reg = new RectangleF(Format.Left() + outxnum, Format.Top(), Format.Bounds().Width, Format.Bounds().Height);
                }
            }
            else if (angle > 180 + (90 - radian) && angle < 270)
            {
                if (farwidth > Format.Width())
                {
                    float outxnum = farwidth - Format.Width();
                    float outynum = farheight - Format.Height();
                    reg = new RectangleF(Format.Left() + outxnum, Format.Top() + outynum, Format.Bounds().Width, Format.Bounds().Height);
                }
                else
                {
                    float outynum = farheight - Format.Height();
                    // Only the vertical shift applies when farwidth is within the width.
                    reg = new RectangleF(Format.Left(), Format.Top() + outynum, Format.Bounds().Width, Format.Bounds().Height);
                }
            }
            else if (angle > 270 && angle <= 270 + radian)
            {
                float outynum = farheight - Format.Height();

                // The top-edge range moves the text down by farheight - Height.
                reg = new RectangleF(Format.Left(), Format.Top() + outynum, Format.Bounds().Width, Format.Bounds().Height);
            }
            else if (angle > 270 + radian && angle < 360)
            {
                if (farheight > Format.Height())
                {
                    float outynum = farheight - Format.Height();

                    reg = new RectangleF(Format.Left(), Format.Top() + outynum, Format.Bounds().Width, Format.Bounds().Height);
                }
                else
                {
                    reg = Format.Bounds();
                }
            }


            // RectangleF is a struct, so newreg is a copy and the insets below leave reg
            // unchanged.
            RectangleF newreg = reg;
            // With a border, shrinking by half the stroke width per side keeps the text off the
            // stroke's inner half; width 4 takes 2 off each side.
            if (!Format.Stroke().IsNone())      //如果有边线
                newreg.Inflate(-Format.Stroke().Width() / 2f, -Format.Stroke().Width() / 2f);//边线放到里面

            float yOffset = DiagramRenderer.GetFontSpacing(Format.Font());  //得到字体间距
            // Right and Distributed move the box right by the spacing while keeping its width;
            // Left and Justify shrink the width instead; any other alignment leaves the box
            // unchanged.
            if (Format.StartArrow() != TextAlignment.Right && Format.StartArrow() != TextAlignment.Distributed)
            {
                if (Format.StartArrow() == TextAlignment.Left || Format.StartArrow() == TextAlignment.Justify)
                    newreg.Width -= yOffset;
            }
            else
                newreg.X += yOffset;
            // Draws the text with the shape's shadow, font, color and both alignment values into
            // the adjusted box.
            DiagramRenderer.DrawLabel(Graphics, Format, newreg, Format.Text(), Format.Shadow(), Format.Font(), Format.Color(), Format.StartArrow(), Format.EndArrow());
        }
    }

}
