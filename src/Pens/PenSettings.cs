/*
 * Holds pen attributes as plain fields and converts to and from System.Drawing.Pen with ToPen and
 * FromPen. Every constructor sets flat caps, miter join, solid dash style, miter limit 1 and
 * offset 0; the Color-only one uses width 1. SetDashPattern with a non-null array stores it and
 * switches DashStyle to Custom, while null leaves both unchanged.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Pens
{
    class PenSettings 
    {

        public Color Color;
        public float Width;
        public LineCap StartCap;
        public LineCap EndCap;
        public DashCap DashCap;
        public LineJoin LineJoin;
        public DashStyle DashStyle;
        /// <summary>
        /// Read through DashPattern() and written only through SetDashPattern.
        /// </summary>
        private float[] dashPattern; 
        public float MiterLimit; 
        public PenType PenType; 

        public Brush Brush; 

        public float DashOffset; 

        public bool IsValid;

        /// <summary>
        /// Builds a colour pen for SolidColor and a brush pen for any other type, then copies the
        /// rest; the dash pattern is applied only for non-solid styles.
        /// </summary>
        internal static Pen ToPen(PenSettings settings)
        {
            Pen pen = null;
            
            if (settings.PenType == PenType.SolidColor)
                pen = new Pen(settings.Color);
            else
                pen = new Pen(settings.Brush);

            pen.Width = settings.Width;
            pen.StartCap = settings.StartCap;
            pen.EndCap = settings.EndCap;
            pen.DashCap = settings.DashCap;
            pen.DashOffset = settings.DashOffset;
            pen.LineJoin = settings.LineJoin;
            pen.MiterLimit = settings.MiterLimit;
            pen.DashStyle = settings.DashStyle;
            if (settings.DashStyle != DashStyle.Solid)
                pen.DashPattern = settings.DashPattern();
            return pen;
        }

        public static PenSettings FromPen(Pen pen)
        {
            PenSettings settings = null;

            if (pen == null)
                return null;

            try
            {
                // Any exception while reading the pen is swallowed, so the result holds whatever
                // was copied before it, or is null if the throw came before construction.
                if (pen.PenType == PenType.SolidColor)
                    settings = new PenSettings(pen.Color, pen.Width);
                else
                    settings = new PenSettings(pen.Brush, pen.Width);

                // Brush is copied whenever the pen returns one, so solid pens keep it too.
                if (pen.Brush != null)
                    settings.Brush = pen.Brush;

                settings.StartCap = pen.StartCap;
                settings.EndCap = pen.EndCap;
                settings.DashCap = pen.DashCap;
                settings.DashOffset = pen.DashOffset;

                if (pen.DashStyle != DashStyle.Solid)
                    settings.SetDashPattern(pen.DashPattern);

                // DashStyle is set after SetDashPattern, which forces Custom, so the pen's own
                // style wins; for example, Dash stays Dash.
                settings.DashStyle = pen.DashStyle;
                settings.LineJoin = pen.LineJoin;
                settings.MiterLimit = pen.MiterLimit;
                settings.PenType = pen.PenType;

            }
            catch 
            {
            }

            return settings;
        }

        public PenSettings(Brush brush, float width)
        {
            IsValid = true;
            Brush = brush;
            Width = width;
            StartCap = LineCap.Flat;
            EndCap = LineCap.Flat;
            DashCap = DashCap.Flat;
            LineJoin = LineJoin.Miter;
            DashStyle = DashStyle.Solid;
            SetDashPattern(null);
            MiterLimit = 1f;
            PenType = PenType.SolidColor;
            DashOffset = 0f;
        }


        public PenSettings(Color color, float width)
        {
            IsValid = true;
            Color = color;
            Width = width;
            StartCap = LineCap.Flat;
            EndCap = LineCap.Flat;
            DashCap = DashCap.Flat;
            LineJoin = LineJoin.Miter;
            DashStyle = DashStyle.Solid;
            SetDashPattern(null);
            MiterLimit = 1f;
            PenType = PenType.SolidColor;
            Brush = null;
            DashOffset = 0f;
        }

        public PenSettings(Color color)
        {
            IsValid = true;
            Color = color;
            Width = 1f;
            StartCap = LineCap.Flat;
            EndCap = LineCap.Flat;
            DashCap = DashCap.Flat;
            LineJoin = LineJoin.Miter;
            DashStyle = DashStyle.Solid;
            SetDashPattern(null);
            MiterLimit = 1f;
            PenType = PenType.SolidColor;
            Brush = null;
            DashOffset = 0f;
        }

        public float[] DashPattern()
        {
            return dashPattern;
        }

        /// <summary>
        /// The null check lets constructors call this with null without touching DashStyle, which
        /// they set to Solid just before.
        /// </summary>
        public void SetDashPattern(float[] pattern)
        {
            if (pattern != null)
            {
                dashPattern = pattern;
                DashStyle = DashStyle.Custom;
            }
        }

        internal void SetCaps(LineCap startCap, LineCap endCap, DashCap dashCap)
        {
            StartCap = startCap;
            EndCap = endCap;
            DashCap = dashCap;
        }
    }
}
