/*
 * Turns playback drawing calls into a tree of DrawingGroup nodes that hold BoundedShape, TextBlock
 * and ImageElement children, each stamped with the current Context transform. Outside a path
 * bracket, each call builds a shape and AddShape attaches the context pen and/or brush. Between
 * BeginPath and EndPath, line and polygon calls instead accumulate into m_path, which Closepath
 * moves into m_style, and one of the Apply methods later paints m_style and adds it to
 * CurrentGroup. PushGroup and PopGroup keep a stack of groups, EndRegion and AddPathOperation
 * start clipped groups, and ApplyLayerTransform hangs CurrentGroup under m_root.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using ady;
using vj;
using wc;
using xe;
using zw;
using bls;
using avs;
using bll;
using bdy;
using afg;
using aqg;
using Graphics;
using Curves;
using Images;
using Pens;
using Fonts2;
using Geometry.Builders;
using Config2;
using Markup2;
using Metadata6;

namespace Rendering8
{
    class PathRenderer : CanvasBase
    {
        /// <summary>
        /// Holds the figure being built while a path is open. It is null until the first segment,
        /// and after Closepath, PushGroup or PopGroup.
        /// </summary>
        private BezierFigure m_path;
        /// <summary>
        /// Receives closed figures and later the pen or brush. Several non-path calls also store
        /// their finished shape here, so the Apply methods act on the most recent one.
        /// </summary>
        private BoundedShape m_style;
        private bool m_isPathOpen;
        /// <summary>
        /// Holds the parent groups saved by PushGroup. Popping an empty Stack throws
        /// InvalidOperationException.
        /// </summary>
        internal System.Collections.Stack savedGroups;
        /// <summary>
        /// New children are added here. TriangleRecord adds to it directly.
        /// </summary>
        internal DrawingGroup CurrentGroup;
        /// <summary>
        /// Receives CurrentGroup in ApplyLayerTransform and the top-level groups from
        /// AddPathOperation, and is exposed as ClipGroup.
        /// </summary>
        private DrawingGroup m_root;
        internal RectangleF m_rectOrigin;

        /// <summary>
        /// The bounds the current path record gives; the same field as m_rectOrigin.
        /// </summary>
        internal RectangleF afti
        {
            get { return m_rectOrigin; }
            set { m_rectOrigin = value; }
        }

        internal PathRenderer(PlaybackHost host)
            : base(host)
        {
            savedGroups = new System.Collections.Stack(); CurrentGroup = new DrawingGroup();
            m_root = new DrawingGroup();
            m_rectOrigin = new RectangleF();
            this.isOpen = true;
        }

        override internal void DrawShape(PointF location, SizeF size)
        {
            ApplyLayerTransform(location, size);
        }

        override internal void WriteText(PointF point, string text)
        {
            DrawTextAt(point, text);
        }

        override internal void WriteLink(PointF point, string text)
        {
            DrawTextAt(point, text);
        }

        /// <summary>
        /// The cursor moves to the point the caller passed. AppendText adjusts only its own copy of
        /// the point.
        /// </summary>
        private void DrawTextAt(PointF point, string text)
        {
            AppendText(point, text);
            if ((Context.Alignment & AlignmentFlags.UpdatePosition) == AlignmentFlags.UpdatePosition)
                MoveCursor(point);
        }

        /// <summary>
        /// Draws a zero-length line carrying a pen of the given color. Passing false, false keeps
        /// that pen instead of the context pen.
        /// </summary>
        override internal void SetColorAt(PointF point, Color color)
        {
            BoundedShape shape = BoundedShape.CreateLine(point, point);
            shape.outlinePen = new PenSettings(color);

            AddShape(shape, false, false);
        }

        /// <summary>
        /// Inside a path, this appends the segment from Origin to point. Outside a path, it draws
        /// the same segment as a pen-only line.
        /// </summary>
        override internal void MoveTo(PointF point)
        {
            if (m_isPathOpen)
            {
                EnsurePath();
                PointF[] points = { this.Origin, point };
                BezierFigure.AppendPolyline(ref m_path, points);
                return;
            }

            BoundedShape shape = BoundedShape.CreateLine(Origin, point);
            AddShape(shape, true, false);
        }

        override internal void FillRectangle(RectangleF rect)
        {
            BoundedShape shape = BoundedShape.CreateRectangle(rect);
            AddShape(shape, true, true);
        }

        override internal void StrokeRectangle(RectangleF rect)
        {
            BoundedShape shape = BoundedShape.CreateRectangle(rect);
            AddShape(shape, false, true);
        }

        /// <summary>
        /// Bypasses AddShape, so no pen is set and PaintMode is not checked. A null brush adds
        /// nothing.
        /// </summary>
        internal void FillRectangleWithBrush(RectangleF rect, Brush brush)
        {
            BoundedShape shape = BoundedShape.CreateRectangle(rect);
            shape.SetBrush(brush);
            if (shape.GetBrush() == null)
                return;

            shape.SetFillMode(ToFillMode(Context.FillRule));
            shape.SetTransform(Context.Transform);
            CurrentGroup.AddChild(shape);
        }

        override internal void FillPolygon(PointF[] points)
        {
            if (m_isPathOpen)
            {
                EnsurePath();
                BezierFigure.AppendPolyline(ref m_path, points);
                return;
            }

            BoundedShape shape = ShapeFactory.CreatePathFromPoints(points, false);
            AddShape(shape, true, false);
        }

        /// <summary>
        /// Inside a path, the cursor moves to the first point before EnsurePath, which starts a new
        /// figure at Origin only when m_path is null. The points are appended as Bezier segments
        /// rather than polylines.
        /// </summary>
        override internal void StrokePolyline(PointF[] points)
        {
            if (m_isPathOpen)
            {
                if (points.Length > 0)
                    MoveCursor(points[0]);
                EnsurePath();
                BezierFigure.AppendBezier(ref m_path, points);
                return;
            }
            BoundedShape shape = ShapeFactory.CreateClosedPath(points);
            AddShape(shape, true, false);
            m_style = shape;
        }

        override internal void FillPaths(PointF[][] paths)
        {
            if (m_isPathOpen)
            {
                EnsurePath();
                // Every sub-array is appended to the same figure.
                for (int i = 0; i < paths.GetLength(0); i++)
                    BezierFigure.AppendPolyline(ref m_path, paths[i]);
                return;
            }
            BoundedShape shape = ShapeFactory.CreatePathsFromArrays(paths, false);
            AddShape(shape, true, false);
            m_style = shape;
        }

        override internal void ClipPolygon(PointF[] points)
        {
            BoundedShape shape = ShapeFactory.CreatePathFromPoints(points, true);
            // Any figure in progress is discarded before the shape is drawn with both pen and
            // brush.
            this.m_path = null;
            AddShape(shape, true, true);
            m_style = shape;
        }

        override internal void ClipPaths(PointF[][] paths)
        {
            BoundedShape shape = ShapeFactory.CreatePathsFromArrays(paths, true);
            AddShape(shape, true, true);
            m_style = shape;
        }

        override internal void DrawArc(RectangleF rect, PointF start, PointF end)
        {
            BoundedShape shape = ShapeFactory.CreateSectorPath(rect, start, end);
            AddShape(shape, true, false);
            m_style = shape;
        }

        override internal void BeginRegion(RectangleF rect)
        {
            BoundedShape shape = ShapeFactory.CreateRectangleOutline(rect);
            AddShape(shape, true, true);
            m_style = shape;
        }

        override internal void DrawCurve(RectangleF rect, PointF start, PointF end)
        {
            BoundedShape shape = ShapeFactory.CreateSectorWithArcPath(rect, start, end);
            AddShape(shape, true, true);
            m_style = shape;
        }

        override internal void DrawBezier(RectangleF rect, PointF start, PointF end)
        {
            BoundedShape shape = ShapeFactory.CreateArcPath(rect, start, end);
            AddShape(shape, true, true);
        }

        override internal void DrawImageBox(RectangleF rect, SizeF corner)
        {
            BoundedShape shape = ShapeFactory.CreateRoundedRectPath(rect, corner);
            AddShape(shape, true, true);
        }

        /// <summary>
        /// rect is not used. target gives the image position and size, and the image is wrapped in
        /// its own group carrying the context transform.
        /// </summary>
        override internal void DrawImage(RectangleF rect, RectangleF target, byte[] data)
        {
            DrawingGroup group = new DrawingGroup();
            PointF location = new PointF(target.Left, target.Top);
            SizeF size = new SizeF(target.Width, target.Height);
            ImageElement image = new ImageElement(location, size, data);
            group.AddChild(image);
            group.SetTransform(Context.Transform);
            this.CurrentGroup.AddChild(group);
        }

        internal void DrawTransformedImage(RectangleF rect, RectangleF target, Matrix matrix, Color color, RasterOperation mode, byte[] data)
        {
            DrawingGroup group = new DrawingGroup();
            PointF location = new PointF(target.Left, target.Top);
            SizeF size = new SizeF(target.Width, target.Height);
            ImageElement image = new ImageElement(location, size, data);
            image.SetMode(mode);
            group.AddChild(image);
            group.SetTransform(Context.Transform);
            // The extra matrix is multiplied into what imethod_0 returns, after the context
            // transform has been set.
            group.imethod_0().Multiply(matrix);
            this.CurrentGroup.AddChild(group);
        }

        /// <summary>
        /// The new clipped group becomes current without being pushed on savedGroups, so a later
        /// PopGroup returns to the group saved before it.
        /// </summary>
        override internal void EndRegion(RectangleF rect)
        {
            BoundedShape shape = new BoundedShape(rect);
            DrawingGroup group = new DrawingGroup();
            group.SetClip(shape);
            this.CurrentGroup.AddChild(group);
            CurrentGroup = group;
        }

        /// <summary>
        /// Attaches the context pen and/or brush as the flags ask, and adds nothing when neither is
        /// present. PaintMode Hidden also drops the shape, while Normal, Background and any other
        /// value draw it.
        /// </summary>
        private void AddShape(BoundedShape shape, bool withPen, bool withBrush)
        {
            if (withPen)
                shape.outlinePen = PenSettings.FromPen(Context.Pen);
            if (withBrush)
                shape.SetBrush(Context.Brush);

            if (shape.outlinePen == null && shape.GetBrush() == null)
                return;

            switch (Context.PaintMode)
            {
                case PaintMode.Normal:
                case PaintMode.Background:
                    break;
                case PaintMode.Hidden:
                    return;
            }
            shape.SetFillMode(ToFillMode(Context.FillRule));

            shape.SetTransform(Context.Transform);
            CurrentGroup.AddChild(shape);
        }

        /// <summary>
        /// Any rule other than Alternate or Winding throws, with the rule in the message.
        /// </summary>
        [Flag(true)]
        static internal System.Drawing.Drawing2D.FillMode ToFillMode(FillRule rule)
        {
            switch (rule)
            {
                case FillRule.Alternate:
                    return System.Drawing.Drawing2D.FillMode.Alternate;
                case FillRule.Winding:
                    return System.Drawing.Drawing2D.FillMode.Winding;
                default:
                    throw new Exception(string.Format(FeatureFlags.atbh(283240), rule));
            }
        }

        /// <summary>
        /// The scale fits the settings extent into size. For example, an extent of 1000x500 into
        /// 500x250 gives 0.5 on each axis. If either area is zero or negative, for instance when
        /// one size is negative, the scale is set to 0.0001. Two negative components keep a
        /// mirrored scale.
        /// </summary>
        private void ApplyLayerTransform(PointF location, SizeF size)
        {
            if (FeatureFlags.atbg(13820))
            {
                SizeF extent = this.Settings.GetSize();
                float scaleX = size.Width / extent.Width;
                float scaleY = size.Height / extent.Height;
                if (extent.Width * extent.Height <= 0 || size.Width * size.Height <= 0)
                {
                    scaleX = 0.0001f;
                    scaleY = 0.0001f;
                }
                m_root.SetTransform(new System.Drawing.Drawing2D.Matrix(scaleX, 0, 0, scaleY, location.X, location.Y));
                // Prepending the translation moves the settings bounds origin onto location. For
                // example, with bounds X of 100, a point at x = 100 lands on location.X. Each call
                // adds CurrentGroup to m_root again.
                m_root.imethod_0().Translate(-Settings.GetBounds().X, -Settings.GetBounds().Y);
                m_root.AddChild(CurrentGroup);
            }
        }

        private void AppendText(PointF point, string text)
        {
            // When FeatureFlags.atbg(13824) is true, no text is added.
            if (FeatureFlags.atbg(13824))
                return;
            FontDescriptor font = Context.Font;
            // When the font cannot render the text, DocumentDefaults.DefaultLabel is used, keeping
            // the GetSize and GetStyle values.
            if (!FontManager.CanRender(font.GetFamilyName(), font.GetStyle(), text))
                font = new FontDescriptor(DocumentDefaults.DefaultLabel, font.GetSize(), font.GetStyle());
            // Text uses LineColor and the context rotation. block must exist before the flip
            // transform because its Size is an input.
            TextBlock block = new TextBlock(font, Context.LineColor, point, Context.Rotation, text);
            block.SetTransform(Context.Transform);
            // ComputeFlipTransform may change point, and the block origin is then set from the
            // adjusted value.
            block.imethod_0().Multiply(Context.ComputeFlipTransform(ref point, block.Size, block.GetFontDescriptor()));
            block.SetOrigin(new PointF(point.X, point.Y));
            // The background is added before the text block, so it comes first among
            // CurrentGroup's children.
            AppendTextBackground(block);
            CurrentGroup.AddChild(block);
        }

        private void AppendTextBackground(TextBlock block)
        {
            if (FeatureFlags.atbg(13828))
            {
                // Fills a rectangle of the block's size at its origin with DisplayColor, using the
                // block's transform moved up by the font ascent.
                RectangleF bounds = new RectangleF(block.GetOrigin(), block.Size);
                BoundedShape shape = BoundedShape.CreateRectangle(bounds);
                shape.SetBrush(new SolidBrush(Context.DisplayColor));

                // Only a white background in Transparent mode is skipped. Other transparent colors
                // still add a rectangle, whose alpha DisplayColor has already set to 0.
                if (Context.Visibility == SmoothingKind.Transparent)
                    if (Context.DisplayColor.R == 255)
                        if (Context.DisplayColor.G == 255)
                            if (Context.DisplayColor.B == 255)
                                return;
                shape.SetTransform(block.imethod_0().Clone());
                shape.imethod_0().Translate(0, (-block.GetFontDescriptor().GetAscent()));
                CurrentGroup.AddChild(shape);
            }
        }

        internal DrawingGroup ClipGroup
        {
            get { return m_root; }
        }

        private void EnsurePath()
        {
            if (m_path == null)
                m_path = new BezierFigure(Origin);
        }

        internal void ClosePathAndStroke()
        {
            Closepath(true);
        }

        /// <summary>
        /// Replaces m_style with an empty shape, dropping any shape remembered by earlier calls.
        /// </summary>
        internal void BeginPath()
        {
            m_isPathOpen = true;
            m_style = new BoundedShape();
            m_path = null;
        }

        internal void EndPath()
        {
            Closepath(false);
            m_isPathOpen = false;
        }

        /// <summary>
        /// Does nothing when no segment has been added. Otherwise the figure joins m_style with the
        /// current transform and fill rule, and clearing m_path makes the next segment start a new
        /// figure.
        /// </summary>
        private void Closepath(bool closed)
        {
            if (m_path == null)
                return;
            m_path.SetClosed(closed);
            if (m_style == null)
                m_style = new BoundedShape();
            m_style.SetTransform(Context.Transform);
            m_style.SetFillMode(ToFillMode(Context.FillRule));
            m_style.AddChild(m_path);
            m_path = null;
        }

        /// <summary>
        /// The figure is closed for filling. opacityProcess then adds m_style and clears it, so a
        /// second call without new drawing does nothing.
        /// </summary>
        internal void ApplyBrushToShape()
        {
            if (m_style != null && Context.Brush != null)
            {
                Closepath(true);
                this.m_style.SetBrush(Context.Brush);
                this.opacityProcess();
                return;
            }
        }

        /// <summary>
        /// The figure is left open for a stroke.
        /// </summary>
        internal void ApplyPenToShape()
        {
            if (m_style != null && Context.Pen != null)
            {
                Closepath(false);
                m_style.outlinePen = PenSettings.FromPen(Context.Pen);
                this.opacityProcess();
                return;
            }
        }

        /// <summary>
        /// The figure is left open. Both the brush and the pen are copied from the context even if
        /// one of them is null.
        /// </summary>
        internal void ApplyPenAndBrush()
        {
            if (m_style != null)
                if (Context.Brush != null || Context.Pen != null)
                {
                    Closepath(false);
                    m_style.SetBrush(Context.Brush);
                    m_style.outlinePen = PenSettings.FromPen(Context.Pen);
                    this.opacityProcess();
                    return;
                }
        }

        /// <summary>
        /// The new group becomes a child of the current one before the current one is saved.
        /// Clearing style and path keeps paint calls inside the group from touching shapes of the
        /// outer group.
        /// </summary>
        internal void PushGroup()
        {
            DrawingGroup group = new DrawingGroup();
            this.CurrentGroup.AddChild(group);
            savedGroups.Push(CurrentGroup);
            CurrentGroup = group;
            m_style = null;
            m_path = null;
        }

        internal void PopGroup()
        {
            CurrentGroup = (DrawingGroup)savedGroups.Pop();
            m_style = null;
            m_path = null;
        }

        /// <summary>
        /// Adds m_style to CurrentGroup and clears it, so each painted shape is added once.
        /// </summary>
        private void opacityProcess()
        {
            m_style.SetFillMode(ToFillMode(Context.FillRule));
            CurrentGroup.AddChild(m_style);
            m_style = null;
        }

        /// <summary>
        /// When FeatureFlags.atbg(13832) is true, nothing happens. Otherwise the open figure is
        /// closed first so m_style is complete.
        /// </summary>
        internal void AddPathOperation(FillMode2 mode)
        {
            if (FeatureFlags.atbg(13832))
                return;
            this.Closepath(true);
            DrawingGroup group = new DrawingGroup();
            switch (mode)
            {
                // Copy starts an unclipped group directly under m_root.
                case FillMode2.Copy:
                    this.m_root.AddChild(group);
                    this.CurrentGroup = group; this.m_style = null;
                    break;
                // With And, m_style becomes the clip of a group nested in the current one and is
                // removed from the current group's children, so it only clips.
                case FillMode2.And:
                    group.SetClip(m_style);
                    CurrentGroup.AddChild(group);
                    CurrentGroup.GetChildren().Remove(m_style);
                    CurrentGroup = group; m_style = null;
                    break;
                // Every other mode clips a new top-level group under m_root with m_style.
                default:
                    group.SetClip(m_style);
                    m_root.AddChild(group);
                    CurrentGroup = group; m_style = null;
                    break;
            }
        }
    }
}
