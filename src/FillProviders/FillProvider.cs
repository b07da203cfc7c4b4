/*
 * Tracks which kind of fill a shape uses and hands out a matching brush. The setters change
 * fillKind and store a hatch or picture brush. The getters create the FillFormat and the picture
 * fill builder on first request. Each brush getter switches on fillKind. Kinds with no case get a
 * new white solid brush, the gradient case builds a brush on each call, and the other kinds return
 * a stored brush object.
 */
namespace FillProviders
{
    using App.Drawing.Gradients;
    using cox;
    using FillFormatting;
    using PictureFill;
    using Rendering4;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    internal class FillProvider
    {
        private GradientBrushFactory gradientBrushFactory;

        private FillKind fillKind;

        private HatchBrush hatchBrush;

        private TextureBrush pictureBrush;

        private TextureBrush textureBrush;

        private FillFormat format;

        private PictureFillStyle pictureFill;

        [System.Runtime.CompilerServices.SpecialName]
        internal FillFormat GetFormat()
        {
            // A provider whose gradient settings are never requested holds no FillFormat.
            if (format == null)
                format = new FillFormat();
            return format;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal PictureFillStyle GetTextureBuilder()
        {
            if (pictureFill == null)
                pictureFill = new PictureFillStyle();
            return pictureFill;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal FillKind GetFillKind() => fillKind;

        internal void SetHatchFill(Color col1, Color col2, HatchStyle style)
        {
            fillKind = FillKind.Pattern;
            // The stored hatch brush is what all three brush getters return for the Pattern kind.
            hatchBrush = new HatchBrush(style, col1, col2);
        }

        /// <summary>
        /// Stored picture, pattern and texture brushes come back as the same instance on every
        /// call, so disposing one leaves it unusable for later calls. The gradient brush is new
        /// each time, and DrawPen is passed as the gradient's flip argument.
        /// </summary>
        public Brush GetBrush(GraphicsPath path, Pen pen, bool DrawPen, float opacity)
        {
            switch (fillKind)
            {
            default:
                return new SolidBrush(Color.White);
            case FillKind.Gradient:
                return format.CreateGradientBrush(path, pen, DrawPen, opacity);
            case FillKind.Picture:
                return pictureBrush;
            case FillKind.Pattern:
                return hatchBrush;
            case FillKind.Texture:
                return textureBrush;
            }
        }

        /// <summary>
        /// Unlike GetBrush, the gradient case yields a solid brush in the first stop color of
        /// fillStyle's format, with lightness and opacity applied.
        /// </summary>
        public Brush GetShapeBrush(FillStyle fillStyle, GraphicsPath path, float opacity, float lightnessMod)
        {
            switch (fillKind)
            {
            default:
                return new SolidBrush(Color.White);
            case FillKind.Gradient:
                return format.CreateBrush(fillStyle, path, opacity, lightnessMod);
            case FillKind.Picture:
                return pictureBrush;
            case FillKind.Pattern:
                return hatchBrush;
            case FillKind.Texture:
                return textureBrush;
            }
        }

        /// <summary>
        /// Picture and texture fills are redrawn into a new bitmap at the rectangle's truncated
        /// size, so a 100.7 by 50.2 rectangle gives a 100 by 50 tile. A size of zero makes the
        /// Bitmap constructor throw.
        /// </summary>
        public Brush GetRectBrush(RectangleF rect)
        {
            switch (fillKind)
            {
            default:
                return new SolidBrush(Color.White);
            case FillKind.Gradient:
                return gradientBrushFactory.CreateBrush(rect, false);
            case FillKind.Picture:
                return new TextureBrush((Image)new Bitmap(pictureBrush.Image, new Size((int)rect.Width, (int)rect.Height)));
            case FillKind.Pattern:
                return hatchBrush;
            case FillKind.Texture:
                return new TextureBrush((Image)new Bitmap(textureBrush.Image, new Size((int)rect.Width, (int)rect.Height)));
            }
        }

        /// <summary>
        /// The picture fill builder makes the brush from the image and rectangle, and the kind
        /// becomes Picture.
        /// </summary>
        internal void SetTextureFill(Image img, RectangleF rect)
        {
            fillKind = FillKind.Picture;
            pictureBrush = (TextureBrush)(object)pictureFill.CreateBrush(img, rect);
        }

        // The shape renderer asks for the three brushes by other names.

        // The second lazy getter in declaration order; the text shape calls it only to make sure
        // the picture fill builder exists.
    }
}
