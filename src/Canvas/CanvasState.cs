/*
 * Keeps the current drawing state of a playback: the window rectangle, map mode, background and
 * text colors, text alignment, fill rule, the selected pen, brush and font, and the user and page
 * transforms. Setters and ApplyResource change the stored values. The drawable Pen, Brush and
 * FontDescriptor are built lazily from the selected objects and cached in m_thePen, m_theBrush and
 * m_theFont until a change sets the cache back to null. Transform combines the page transform,
 * computed from the map mode, the window and the host's viewport, with UserTransform.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using a;
using aaw;
using abq;
using ady;
using aqk;
using ahz;
using avs;
using bdy;
using bkb;
using blf;
using bll;
using buo;
using cam;
using cqt;
using lx;
using vd;
using ve;
using vj;
using wc;
using Brushes;
using Fonts3;
using Rendering9;
using Config2;
using Markup2;

namespace Canvas
{
    class CanvasState
    {
        /// <summary>
        /// The host supplies the object table, the reader's measurement kind and DPI, and the
        /// viewport that the page transform maps into. validateRect may write the viewport back to
        /// it.
        /// </summary>
        private readonly PlaybackHost m_sf;

        private RectangleF m_documentOrigin;
        private SmoothingKind m_backgroundStyle;
        private lx.PageUnit m_container;
        private Color m_backgroundColor;
        private Color m_outlineColor;
        private AlignmentFlags m_transform;
        private int m_textRotation;
        private bll.FillRule m_fillRule;
        private InterpolationKind m_colorClipMode;
        private cha.CompositingMode m_canvasColorMode;
        private BrushWrapMode m_line_join;
        private TextAlignment m_line_cap;
        private FontEffect m_typographyRule;
        private ShadowMode m_txtScript;
        private BorderMode m_txtUnderlined;
        private avs.PaintMode m_antaPolygon;
        private int m_width;
        private int m_miterLimit;
        /// <summary>
        /// This is the world transform, applied before the page transform in Transform.
        /// </summary>
        internal Matrix UserTransform;
        private Matrix m_documentMatrix;
        private PenObject m_pen;
        private BrushObject m_brush;
        private FontObject m_font;
        /// <summary>
        /// A null cache means the matching property rebuilds the object on its next read.
        /// </summary>
        private Pen m_thePen;
        private Brush m_theBrush;
        private FontDescriptor m_theFont;
        /// <summary>
        /// The target extent for Isotropic mode: either the DefaultPage extent or the squared size
        /// given to SetNormalizedPageSize.
        /// </summary>
        private SizeF m_matrixDefRectSize;
        /// <summary>
        /// SetSize sets this flag, and Reset and the PageUnit setter clear it. In Isotropic mode it
        /// chooses between fitting the window into m_matrixDefRectSize and a fixed scale.
        /// </summary>
        private bool m_containerChanged;

        /// <summary>
        /// Constructor
        /// </summary>
        internal CanvasState(PlaybackHost host)
        {
            m_sf = host;
            Reset();
        }

        [Flag(true)]
        internal void ApplyResource(uint id)
        {
            // Nothing happens unless FeatureFlags.atbg(13840) is true. An unknown id throws,
            // palettes and regions are accepted but ignored, and any other unlisted type throws
            // InvalidOperationException.
            if (FeatureFlags.atbg(13840))
            {
                IGraphicObject resource = m_sf.GetObjects().GetObject(id);

                if (resource == null)
                    throw new Exception(string.Format(FeatureFlags.atbh(283298), id, id));

                switch (resource.Type)
                {
                    case GraphicType.Palette:
                    case GraphicType.Region:
                        break;
                    case GraphicType.Font:
                        // Clearing the cached descriptor makes the Font property rebuild it from
                        // the new object.
                        m_font = resource as FontObject;
                        m_theFont = null;
                        break;
                    case GraphicType.Brush:
                        m_brush = resource as BrushObject;
                        // init_brush also refreshes the hatch background and drops the cached
                        // Brush.
                        init_brush();
                        break;
                    case GraphicType.Pen:
                        m_pen = resource as PenObject;
                        m_thePen = null;
                        break;
                    default:
                        throw new InvalidOperationException(FeatureFlags.atbh(283374));
                }
            }
        }

        internal void SetLocation(PointF location)
        { m_documentOrigin.Location = location; }

        /// <summary>
        /// Only a size change marks the window as changed; SetLocation leaves the flag alone.
        /// </summary>
        internal void SetSize(SizeF size)
        {
            m_documentOrigin.Size = size;
            m_containerChanged = true;
        }

        internal void SetNormalizedPageSize(SizeF size)
        { this.m_matrixDefRectSize = FitMatrixRectSize(size); }

        /// <summary>
        /// MemberwiseClone is shallow. Both matrices are cloned so that transform edits on one
        /// state do not reach the other, while the pen, brush and font objects and their caches
        /// stay shared between the copies.
        /// </summary>
        internal CanvasState Clone2()
        {
            var copy = (CanvasState)this.MemberwiseClone();
            if (this.UserTransform != null)
                copy.UserTransform = this.UserTransform.Clone();
            if (this.m_documentMatrix != null)
                copy.m_documentMatrix = this.m_documentMatrix.Clone();
            return copy;
        }

        /// <summary>
        /// Only the bits of AlignmentFlags.Center in m_transform are examined. Center returns half
        /// the width and Right the full width, so centered text 120 wide is shifted by 60. Any
        /// other value returns 0.
        /// </summary>
        private float CoordinateX(SizeF size)
        {
            switch (AlignmentFlags.Center & m_transform)
            {
                case AlignmentFlags.Center:
                    return size.Width / 2;
                case AlignmentFlags.Right:
                    return size.Width;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Only the Baseline bits are examined. Bottom lifts the text by the descent, Top lowers it
        /// by the ascent, and any other value returns 0.
        /// </summary>
        private float CoordinateY(FontDescriptor font)
        {
            switch (AlignmentFlags.Baseline & m_transform)
            {
                case AlignmentFlags.Bottom:
                    return -font.GetDescent();
                case AlignmentFlags.Top:
                    return font.GetAscent();
                default:
                    return 0;
            }
        }

        internal Matrix ComputeFlipTransform(ref PointF location, SizeF size, FontDescriptor font)
        {
            float[] elements = null;
            float[] signs = null;
            Matrix matrix;

            if (FeatureFlags.atbg(13844))
            {
                matrix = new Matrix();
                // For example, centered text 120 wide with Top alignment and an ascent of 10 gives
                // a translation of (-60, 10).
                matrix.Translate(-CoordinateX(size), CoordinateY(font));
                elements = matrix.Elements;
                signs = new float[4] { System.Math.Sign(elements[0]), System.Math.Sign(elements[3]), System.Math.Sign(elements[4]), System.Math.Sign(elements[5]) };
            }
            else
            {
                matrix = new Matrix();
                matrix.Translate(-CoordinateX(size), CoordinateY(font));
                elements = matrix.Elements;
                signs = new float[4] { System.Math.Sign(elements[0]), System.Math.Sign(elements[3]), System.Math.Sign(elements[4]), System.Math.Sign(elements[5]) };
            }
            // A sign is kept as a mirror factor for an offset only when the matching scale sign is
            // negative; otherwise it becomes 1. For a plain translation the scale elements are 1,
            // so all four factors are 1 and location is unchanged.
            float[] factors = signs;
            factors[2] = factors[0] < 0 ? factors[2] : 1;//for mirrow x
            factors[3] = factors[1] < 0 ? factors[3] : 1;//for mirrow y

            // The possibly mirrored location is written back through ref, and callers use it as
            // the text origin.
            location = new PointF(factors[0] * location.X, factors[1] * location.Y);

            matrix = new Matrix(factors[0] * elements[0], elements[1], elements[2], factors[1] * elements[3], factors[2] * elements[4], factors[3] * elements[5]);
            // The rotation is in degrees, taken from m_font rather than the font parameter, and
            // pivots on the adjusted location.
            matrix.RotateAt(-m_font.GetScaleFactor(), new PointF(location.X, location.Y));
            return matrix;
        }

        /// <summary>
        /// The body runs only when FeatureFlags.atbg(13848) is true. It restores the defaults and
        /// also fills the three caches directly, so a round-capped black pen, a white solid brush
        /// and a 12-point shared font are used until a resource is selected. m_documentMatrix is
        /// not touched here.
        /// </summary>
        public void Reset()
        {
            if (FeatureFlags.atbg(13848))
            {
                m_documentOrigin = DefaultPage.GetWindow();
                m_backgroundStyle = SmoothingKind.Opaque;
                m_container = lx.PageUnit.Anisotropic;
                m_backgroundColor = Color.White;
                m_outlineColor = Color.Black;
                m_transform = AlignmentFlags.Top;
                m_textRotation = 0;
                m_fillRule = bll.FillRule.Alternate;
                m_colorClipMode = InterpolationKind.Standard;
                m_canvasColorMode = cha.CompositingMode.ColorOnColor;
                m_line_join = BrushWrapMode.Tile;
                m_line_cap = TextAlignment.Left;
                m_typographyRule = FontEffect.None;
                m_txtScript = ShadowMode.None;
                m_txtUnderlined = BorderMode.None;
                m_width = 4;
                m_miterLimit = 1;
                UserTransform = new Matrix();
                m_pen = new PenObject();
                m_brush = new BrushObject();
                m_font = new FontObject();
                m_thePen = new Pen(m_outlineColor);

                m_thePen.StartCap = LineCap.Round;
                m_thePen.EndCap = LineCap.Round;
                m_thePen.LineJoin = LineJoin.Round;

                m_theBrush = new SolidBrush(m_backgroundColor);
                m_theFont = FontDescriptor.GetShared(FeatureFlags.atbh(283426), 12, FontStyle.Regular);
                m_matrixDefRectSize = DefaultPage.GetExtent();
                m_containerChanged = false;
            }
        }

        private void init_brush()
        {
            // Hatched brushes take the background color as their hatch back color only in Opaque
            // mode; otherwise they take Color.Empty.
            if (m_brush != null && (m_brush.GetBrushKind() == BrushKind.Hatched || m_brush.GetBrushKind() == BrushKind.HatchedDefault))
                m_brush.SetBackColor(Visibility == SmoothingKind.Opaque ? m_backgroundColor : Color.Empty);
            m_theBrush = null;
        }

        internal Pen Pen
        {
            get
            {
                // The pen is built with DisplayColor and stays cached until ApplyResource selects
                // a new pen. BaseColor does not clear it.
                if (m_thePen == null)
                    m_thePen = m_pen.CreatePen(this.DisplayColor);
                return m_thePen;
            }
        }

        internal Brush Brush
        {
            get
            {
                if (m_theBrush == null)
                {
                    var scl = new Matrix();
                    // In Dpi mode the brush scales by GetDpiX()/96, so 192 gives 2x. Otherwise it
                    // undoes the transform's scale: an m11 of 0.5 gives 2.
                    if (m_sf.GetReader().GetKind() == MeasurementUnit.Dpi)
                    {
                        var scale = m_sf.GetReader().GetDpiX() / 96f;
                        scl.Scale(scale, scale);
                    }
                    else
                        scl.Scale(1 / Transform.Elements[0], 1 / Transform.Elements[3]);
                    m_theBrush = m_brush.CreateBrush(scl);
                }
                return m_theBrush;
            }
        }

        internal FontDescriptor Font
        {
            get
            {
                // The descriptor is rebuilt only after ApplyResource selects a font, because that
                // is where m_theFont is set to null.
                if (m_theFont == null)
                    m_theFont = m_font.CreateDescriptor();
                return m_theFont;
            }
        }

        internal RectangleF Bounds
        {
            get { return m_documentOrigin; }
        }

        internal Color DisplayColor
        {
            get
            {
                // In Transparent mode the background color keeps its RGB values but gets alpha 0.
                if (m_backgroundStyle == SmoothingKind.Transparent)
                    return Color.FromArgb(0, m_backgroundColor);
                else
                    return m_backgroundColor;
            }
        }

        internal Color BaseColor
        {
            set
            {
                m_backgroundColor = value;
                init_brush();
            }
        }

        internal SmoothingKind Visibility
        {
            get { return m_backgroundStyle; }
            set { m_backgroundStyle = value; init_brush(); }
        }

        internal Color LineColor
        {
            get { return m_outlineColor; }
            set { m_outlineColor = value; }
        }

        internal AlignmentFlags Alignment
        {
            get { return m_transform; }
            set { m_transform = value; }
        }

        internal lx.PageUnit PageUnit
        {
            // Changing the map mode restores the default Isotropic target and clears the
            // window-changed flag, so a later SetSize is needed to fit a new window.
            set
            {
                m_container = value;
                m_matrixDefRectSize = DefaultPage.GetExtent();
                m_containerChanged = false;
            }
        }

        internal bll.FillRule FillRule
        {
            get { return m_fillRule; }
            set { m_fillRule = value; }
        }

        internal InterpolationKind PenAlignment
        {
            set { m_colorClipMode = value; }
        }

        internal cha.CompositingMode StrokeStyle
        {
            set { m_canvasColorMode = value; }
        }

        internal int Rotation
        {
            get { return m_textRotation; }
            set { m_textRotation = value; }
        }

        internal avs.PaintMode PaintMode
        {
            get { return m_antaPolygon; }
            set { m_antaPolygon = value; }
        }

        internal Matrix PageTransform
        {
            get
            {
                // The matrix is computed on first use. Calling ComputePageTransform again replaces
                // it.
                if (m_documentMatrix == null)
                    ComputePageTransform();
                return m_documentMatrix;
            }
        }

        internal void ComputePageTransform()
        {
            // When FeatureFlags.atbg(13856) is false, m_documentMatrix is left unchanged.
            if (FeatureFlags.atbg(13856))
            {
                m_documentMatrix = new Matrix();
                SizeF cgmMatrixSize;
                float cgmCoord, cgmCoord2;

                switch (m_container)
                {
                    // Text mode returns with the new identity matrix, so coordinates pass through
                    // unscaled.
                    case lx.PageUnit.Text:
                        return;
                    case lx.PageUnit.LowMetric:
                        // Each fixed map mode uses one scale for both axes with a negated y
                        // factor, so y grows upward in the output. Each High mode scales ten times
                        // smaller than its Low counterpart, and Twips uses 0.05.
                        m_documentMatrix.Scale(0.283464580f, -0.283464580f);
                        break;
                    case lx.PageUnit.HighMetric:
                        m_documentMatrix.Scale(0.028346457f, -0.028346457f);
                        break;
                    case lx.PageUnit.LowEnglish:
                        m_documentMatrix.Scale(0.720000f, -0.720000f);
                        break;
                    case lx.PageUnit.HighEnglish:
                        m_documentMatrix.Scale(0.072000004f, -0.072000004f);
                        break;
                    case lx.PageUnit.Twips:
                        m_documentMatrix.Scale(0.05f, -0.05f);
                        break;
                    case lx.PageUnit.Isotropic:
                        validateRect();

                        if (this.m_containerChanged)
                        {
                            // Both sizes are squared off so the x and y scales share one
                            // magnitude. For example, a 200x100 window becomes 100x100, and a
                            // 300x300 target then gives a scale of 3 on both axes.
                            cgmMatrixSize = FitMatrixRectSize(this.m_documentOrigin.Size);
                            cgmCoord = this.m_matrixDefRectSize.Width / cgmMatrixSize.Width;
                            cgmCoord2 = this.m_matrixDefRectSize.Height / cgmMatrixSize.Height;

                            // Translate followed by Scale, both prepended, scales a point first
                            // and then offsets it. With Bounds at (0, 0) and the viewport at (10,
                            // 20), the window point (50, 40) maps to (160, 140).
                            m_documentMatrix.Translate
                                (-this.Bounds.X * cgmCoord + m_sf.GetViewport().X, -this.Bounds.Y * cgmCoord2 + m_sf.GetViewport().Y);

                            m_documentMatrix.Scale(cgmCoord, cgmCoord2);
                        }
                        else
                            m_documentMatrix.Scale(0.28346457f, -0.28346457f);
                        break;

                    case lx.PageUnit.Anisotropic:

                        this.validateRect();

                        // Max with 1 keeps a zero viewport extent from giving a zero scale. For
                        // example, a window of (0, 0, 1000, 500) and a viewport of (10, 20, 500,
                        // 250) give a scale of 0.5 on both axes, so (1000, 500) maps to (510,
                        // 270).
                        cgmCoord = Math.Max(m_sf.GetViewport().Width, 1) / m_documentOrigin.Width;
                        cgmCoord2 = Math.Max(m_sf.GetViewport().Height, 1) / m_documentOrigin.Height;
                        m_documentMatrix.Translate
                            (-this.Bounds.X * cgmCoord + m_sf.GetViewport().X, -this.Bounds.Y * cgmCoord2 + m_sf.GetViewport().Y);

                        m_documentMatrix.Scale(cgmCoord, cgmCoord2);
                        break;
                    default:
                        throw new InvalidOperationException(FeatureFlags.atbh(283470));
                }
            }
        }

        /// <summary>
        /// Zero window extents become 1 so the scale divisions above stay finite. A zero viewport
        /// height is replaced on the host; its width is left as is.
        /// </summary>
        private void validateRect()
        {
            if (m_documentOrigin.Width == 0)
                m_documentOrigin.Width = 1;
            if (m_documentOrigin.Height == 0)
                m_documentOrigin.Height = 1;

            if (m_sf.GetViewport().Height == 0)
                m_sf.SetViewport(new RectangleF(m_sf.GetViewport().Location, new SizeF(m_sf.GetViewport().Width, 1)));
        }

        internal Matrix Transform
        {
            get
            {
                // Multiply prepends UserTransform, so world coordinates go through the user
                // transform first and the page transform second. Each call returns a new matrix,
                // which callers may modify.
                Matrix wp = PageTransform.Clone();
                wp.Multiply(UserTransform);
                return wp;
            }
        }

        internal void SetUserTransform(Matrix matrix)
        {
            UserTransform = matrix;
        }

        internal void ApplyTransform(Matrix matrix, TransformOperation operation)
        {
            switch (operation)
            {
                case TransformOperation.Identity:
                    UserTransform = new Matrix();
                    break;
                case TransformOperation.LeftMultiply:
                    UserTransform.Multiply(matrix, MatrixOrder.Prepend);
                    break;
                case TransformOperation.RightMultiply:
                    UserTransform.Multiply(matrix, MatrixOrder.Append);
                    break;
                // Set stores the caller's matrix itself, so later LeftMultiply or RightMultiply
                // calls change that same instance. Unknown operations are ignored.
                case TransformOperation.Set:
                    SetUserTransform(matrix);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Both components take the smaller magnitude and keep their own sign, so (-200, 100)
        /// becomes (-100, 100). A zero component stays zero.
        /// </summary>
        private static SizeF FitMatrixRectSize(SizeF size)
        {
            float fWidth = Math.Abs(size.Width);
            float fHeight = Math.Abs(size.Height);
            float fMin = fWidth < fHeight ? fWidth : fHeight;
            fWidth = Math.Sign(size.Width) * fMin;
            fHeight = Math.Sign(size.Height) * fMin;

            return new SizeF(fWidth, fHeight);
        }

        internal Color GetBackgroundColor()
        {
            return DisplayColor;
        }

        internal RectangleF GetBounds()
        {
            return Bounds;
        }

        internal Matrix GetPageTransform()
        {
            return PageTransform;
        }

        internal Matrix GetTransform()
        {
            return Transform;
        }

        internal void SetBackgroundColor(Color color)
        {
            BaseColor = color;
        }

        internal void SetBackgroundMode(SmoothingKind mode)
        {
            Visibility = mode;
        }

        internal void SetTextColor(Color color)
        {
            LineColor = color;
        }

        internal void SetTextAlign(AlignmentFlags alignment)
        {
            Alignment = alignment;
        }

        internal void SetMapMode(lx.PageUnit unit)
        {
            PageUnit = unit;
        }

        internal void SetPolyFillMode(bll.FillRule rule)
        {
            FillRule = rule;
        }

        internal void SetIcmMode(InterpolationKind mode)
        {
            PenAlignment = mode;
        }

        internal void SetStretchMode(cha.CompositingMode mode)
        {
            StrokeStyle = mode;
        }

        internal void SetRop2(avs.PaintMode mode)
        {
            PaintMode = mode;
        }

    }
}
