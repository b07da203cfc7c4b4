/*
 * Holds picture-fill settings and turns an image into a GDI+ TextureBrush for a target rectangle.
 * The numeric setters clamp their input to fixed ranges, and the constructor starts the fill
 * untiled, with picture style, normal blend, stretch alignment and a scale of 1. CreateBrush reads
 * only tiled, tileMode and scale. Depending on those fields, it returns the image as it is, the
 * image stretched to the bounds, or a tile scaled to the bounds' width and shifted so that a tile
 * edge meets the bottom of the bounds.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PictureFill
{
    internal class PictureFillStyle
    {
        private bool tiled;
        private double offsetX;
        private double offsetY;
        private double percentStart;
        private double percentEnd;
        private FillStyleKind style;
        private BlendMode blend;
        private TileAlignment tileMode;
        private double brightness;
        private double contrast;
        private double saturation;
        private double tint;
        private double scale;

        public PictureFillStyle()
        {
            tiled = false;
            style = FillStyleKind.Picture;
            blend = BlendMode.Normal;
            tileMode = TileAlignment.Stretch;
            scale = 1d;
        }

        public void SetTiled(bool value)
        {
            tiled = value;
        }

        public void SetOffsetX(double value)
        {
            // Offsets are held to ±2112, so SetOffsetX(3000) stores 2112.
            offsetX = Clamp(value, -2112d, 2112d);
        }

        public void SetOffsetY(double value)
        {
            offsetY = Clamp(value, -2112d, 2112d);
        }

        public void SetPercentStart(double value)
        {
            percentStart = Clamp(value, 0d, 100d);
        }

        public void SetPercentEnd(double value)
        {
            percentEnd = Clamp(value, 0d, 100d);
        }

        public void SetStyle(FillStyleKind value)
        {
            style = value;
        }

        public void SetBlend(BlendMode value)
        {
            blend = value;
        }

        public void SetTileMode(TileAlignment value)
        {
            tileMode = value;
        }

        public void SetBrightnessLevel(double value)
        {
            // The four image levels share a range of -100 to 100, so SetBrightnessLevel(-150)
            // stores -100.
            brightness = Clamp(value, -100d, 100d);
        }

        public void SetContrastLevel(double value)
        {
            contrast = Clamp(value, -100d, 100d);
        }

        public void SetSaturationLevel(double value)
        {
            saturation = Clamp(value, -100d, 100d);
        }

        public void SetTintLevel(double value)
        {
            tint = Clamp(value, -100d, 100d);
        }

        /// <summary>
        /// For NaN both comparisons are false, so NaN is returned and stored unchanged.
        /// </summary>
        private double Clamp(double value, double min, double max)
        {
            if (value < min) return min;
            if (value > max) return max;
            return value;
        }

        public void SetScale(double value)
        {
            // Only the range from 0 to 1e9 is kept. A negative value becomes 0, which CreateBrush
            // treats like FitWidth.
            if (value < 0d)
                scale = 0d;
            else if (value > 1e+09)
                scale = 1e+09;
            else
                scale = value;
        }

        internal Brush CreateBrush(Image image, RectangleF bounds)
        {
            // When tiled is false, the image is used at its own size, repeated with WrapMode.Tile,
            // and bounds is not read.
            if (!tiled)
            {
                return new TextureBrush(image, WrapMode.Tile);
            }

            // Stretch draws the whole image into a bitmap the size of bounds and applies no
            // transform. A bounds width or height below 1 makes the Bitmap constructor throw.
            if (tileMode == TileAlignment.Stretch)
            {
                Bitmap stretched = new Bitmap((int)bounds.Width, (int)bounds.Height);
                System.Drawing.Graphics stretchedGraphics = System.Drawing.Graphics.FromImage(stretched);
                RectangleF stretchedTarget = new RectangleF(0f, 0f, stretched.Width, stretched.Height);
                RectangleF stretchedSource = new RectangleF(0f, 0f, image.Width, image.Height);
                stretchedGraphics.DrawImage(image, stretchedTarget, stretchedSource, GraphicsUnit.Pixel);
                return new TextureBrush(stretched);
            }

            Bitmap scaled;
            // FitWidth keeps the aspect ratio at the bounds' width. For example, a 200x100 picture
            // in bounds 400 wide gives a 400x200 tile. The other modes also divide the height by
            // a positive scale, so scale 2 gives 400x100; a scale of 0 leaves the height as FitWidth.
            if (tileMode == TileAlignment.FitWidth || scale <= 0d)
                scaled = new Bitmap((int)bounds.Width, (int)(image.Height * bounds.Width / image.Width));
            else
                scaled = new Bitmap((int)bounds.Width, (int)(image.Height * bounds.Width / image.Width / scale));

            System.Drawing.Graphics scaledGraphics = System.Drawing.Graphics.FromImage(scaled);
            RectangleF target = new RectangleF(0f, 0f, scaled.Width, scaled.Height);
            RectangleF source = new RectangleF(0f, 0f, image.Width, image.Height);
            scaledGraphics.DrawImage(image, target, source, GraphicsUnit.Pixel);

            // The translation puts a tile edge at the bottom of bounds. With bounds Y 50, height
            // 500 and a tile 200 high, the remainder is 100 and the shift is 50 - 100 = -50, so
            // tiles start at -50, 150 and 350 and end at 550, the bottom edge. With a remainder of
            // 0, the shift is a whole tile, which lines up with both edges.
            int remainder = (int)bounds.Height % scaled.Height;
            TextureBrush brush = new TextureBrush(scaled);
            Matrix transform = new Matrix();
            transform.Translate(bounds.X, bounds.Y - (scaled.Height - remainder));
            brush.Transform = transform;
            return brush;
        }
    }
}
