/*
 * Stores settings for an image fill and turns an image into a TextureBrush covering a path's
 * bounds. The setters clamp their inputs to fixed ranges. In tile mode the image repeats at its
 * own size from the bounds' corner. Stretch scales the image to the bounds. FitWidth and any other
 * kind scale the image to the bounds' width and shift the tile rows so the last row ends at the
 * bounds' bottom; the other kinds also divide the height by scale.
 */
using System.Drawing;
using gw;
using bby;
using cnv;

namespace TextureFills
{
    using Graphics = System.Drawing.Graphics;
    class TextureFill
    {
        /// <summary>
        /// Defaults are a stretched, untiled texture with scale 1; the offsets and color
        /// adjustments start at 0.
        /// </summary>
        public TextureFill()
        {
            this.reserved = 0;
            this.tile = false;
            this.wrapMode = TextureWrapMode.None;
            this.alignment = TextureAlignment.TopLeft;
            this.textureKind = TextureKind.Stretch;
            this.scale = 1.0;
        }

        public void SetTile(bool tile)
        {
            this.tile = tile;
        }

        public void SetOffsetX(double value)
        {
            // Offsets are limited to ±2112, so 3000 is stored as 2112.
            this.offsetX = this.Clamp(value, -2112.0, 2112.0);
        }

        public void SetOffsetY(double value)
        {
            this.offsetY = this.Clamp(value, -2112.0, 2112.0);
        }

        public void SetBrightness(double value)
        {
            this.brightness = this.Clamp(value, 0.0, 100.0);
        }

        public void SetContrast(double value)
        {
            this.contrast = this.Clamp(value, 0.0, 100.0);
        }

        public void SetWrapMode(TextureWrapMode mode)
        {
            this.wrapMode = mode;
        }

        public void SetAlignment(TextureAlignment alignment)
        {
            this.alignment = alignment;
        }

        public void SetTextureKind(TextureKind kind)
        {
            this.textureKind = kind;
        }

        public void SetHue(double value)
        {
            this.hue = this.Clamp(value, -100.0, 100.0);
        }

        public void SetSaturation(double value)
        {
            this.saturation = this.Clamp(value, -100.0, 100.0);
        }

        public void SetLightnessShift(double value)
        {
            this.lightnessShift = this.Clamp(value, -100.0, 100.0);
        }

        public void SetTintShift(double value)
        {
            this.tintShift = this.Clamp(value, -100.0, 100.0);
        }

        /// <summary>
        /// NaN fails both comparisons and is returned unchanged.
        /// </summary>
        private double Clamp(double value, double min, double max)
        {
            if (value < min)
            {
                return min;
            }
            if (value > max)
            {
                return max;
            }
            return value;
        }

        /// <summary>
        /// Keeps scale within 0 to 1e9: negative values become 0 and larger values are cut to 1e9.
        /// </summary>
        public void SetScale(double value)
        {
            if (value < 0.0)
            {
                this.scale = 0.0;
            }
            else if (value > 1000000000.0)
            {
                this.scale = 1000000000.0;
            }
            else
            {
                this.scale = value;
            }
        }

        internal Brush CreateBrush(Image image, System.Drawing.Drawing2D.GraphicsPath path)
        {
            // Tile mode uses the image at its own size; the translation starts the tiling at the
            // bounds' top-left corner instead of the coordinate origin.
            if (this.tile)
            {
                RectangleF rectangleF = GraphicsUtilities.GraphicsHelper.GetBounds(path);
                TextureBrush textureBrush = new TextureBrush(image, System.Drawing.Drawing2D.WrapMode.Tile);
                System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();
                matrix.Translate(rectangleF.X, rectangleF.Y);
                textureBrush.Transform = matrix;
                return textureBrush;
            }
            // The image is redrawn into a bitmap the size of the bounds, truncated to whole
            // pixels. No transform is set, so this bitmap lines up with the coordinate origin, not
            // with the bounds. A width or height under 1 makes the Bitmap constructor throw
            // ArgumentException.
            if (this.textureKind == TextureKind.Stretch)
            {
                RectangleF rectangleF2 = GraphicsUtilities.GraphicsHelper.GetBounds(path);
                Bitmap bitmap = new Bitmap((int)rectangleF2.Width, (int)rectangleF2.Height);
                Graphics graphics = Graphics.FromImage(bitmap);
                RectangleF rectangleF3 = new RectangleF(0f, 0f, (float)bitmap.Width, (float)bitmap.Height);
                RectangleF srcRect = new RectangleF(0f, 0f, (float)image.Width, (float)image.Height);
                graphics.DrawImage(image, rectangleF3, srcRect, GraphicsUnit.Pixel);
                TextureBrush textureBrush2 = new TextureBrush(bitmap);
                return textureBrush2;
            }
            if (this.textureKind == TextureKind.FitWidth)
            {
                RectangleF rectangleF4 = GraphicsUtilities.GraphicsHelper.GetBounds(path);
                // The height keeps the image's aspect ratio at the bounds' width. For example, a
                // 200x100 image with bounds 300 wide gives a 300x150 bitmap.
                Bitmap bitmap2 = new Bitmap((int)rectangleF4.Width, (int)((float)image.Height * rectangleF4.Width / (float)image.Width));
                Graphics graphics2 = Graphics.FromImage(bitmap2);
                RectangleF rectangleF5 = new RectangleF(0f, 0f, (float)bitmap2.Width, (float)bitmap2.Height);
                RectangleF srcRect2 = new RectangleF(0f, 0f, (float)image.Width, (float)image.Height);
                graphics2.DrawImage(image, rectangleF5, srcRect2, GraphicsUnit.Pixel);
                // The shift makes a tile row end exactly at the bottom edge. For example, a bounds
                // height of 400 with 150-pixel tiles gives a remainder of 100, so tiles start 50
                // above the top and rows end at Y+100, Y+250 and Y+400.
                int remainder = (int)rectangleF4.Height % bitmap2.Height;
                TextureBrush textureBrush3 = new TextureBrush(bitmap2);
                System.Drawing.Drawing2D.Matrix matrix2 = new System.Drawing.Drawing2D.Matrix();
                matrix2.Translate(rectangleF4.X, rectangleF4.Y - (float)(bitmap2.Height - remainder));
                textureBrush3.Transform = matrix2;
                return textureBrush3;
            }
            RectangleF rectangleF6 = GraphicsUtilities.GraphicsHelper.GetBounds(path);
            // Dividing by scale changes only the height, and the width stays at the bounds' width.
            // With the example above, a scale of 2 gives 75-pixel rows.
            Bitmap bitmap3 = new Bitmap((int)rectangleF6.Width, (int)((float)image.Height * rectangleF6.Width / (float)image.Width / this.scale));
            Graphics graphics3 = Graphics.FromImage(bitmap3);
            RectangleF rectangleF7 = new RectangleF(0f, 0f, (float)bitmap3.Width, (float)bitmap3.Height);
            RectangleF srcRect3 = new RectangleF(0f, 0f, (float)image.Width, (float)image.Height);
            graphics3.DrawImage(image, rectangleF7, srcRect3, GraphicsUnit.Pixel);
            // The same bottom-aligned shift as FitWidth, applied to the scaled tile height.
            int remainder2 = (int)rectangleF6.Height % bitmap3.Height;
            TextureBrush textureBrush4 = new TextureBrush(bitmap3);
            System.Drawing.Drawing2D.Matrix matrix3 = new System.Drawing.Drawing2D.Matrix();
            matrix3.Translate(rectangleF6.X, rectangleF6.Y - (float)(bitmap3.Height - remainder2));
            textureBrush4.Transform = matrix3;
            return textureBrush4;
        }

        private int reserved;
        private bool tile;
        private double offsetX;
        private double offsetY;
        private double brightness;
        private double contrast;
        private TextureWrapMode wrapMode;
        private TextureAlignment alignment;
        private TextureKind textureKind;
        private double hue;
        private double saturation;
        private double lightnessShift;
        private double tintShift;
        private double scale;
    }
}
