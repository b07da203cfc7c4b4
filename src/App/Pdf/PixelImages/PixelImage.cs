/*
 * Turns a GDI+ bitmap into byte arrays for the image base class: pixelData for colour values,
 * maskData for per-pixel alpha and palette for indexed images. The constructor first redraws any
 * bitmap not in 32bppArgb, 24bppRgb or 32bppRgb onto a new 32-bit bitmap and records its pixel
 * format. It then extracts data along the indexed or the RGB path. Extraction also sets
 * hasTransparency when any alpha below 255 is seen, which IsIndexed and HasAlpha report.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using BitmapExport;
using Formats;
using ImageIO;
using Imaging2;

namespace App.Pdf.PixelImages
{
    using Graphics = System.Drawing.Graphics;
    class PixelImage : ImageBase
    {
        Bitmap bitmap;
        PixelFormat pixelFormat;
        bool hasTransparency;


        private PixelImage(){}
        internal PixelImage(Bitmap bitmap)
        {
            this.bitmap = bitmap;
            // ConvertFormat must run first: it sets pixelFormat, which IsIndexed2, HasAlphaChannel
            // and GetBitsPerPixel read during extraction.
            ConvertFormat();
            ExtractData();
        }


        private void ConvertFormat()
        {
            Bitmap i = null;
            // Only these three formats are kept as they are; every other format, indexed ones
            // included, is redrawn.
            if (!(this.bitmap.PixelFormat == PixelFormat.Format32bppArgb || this.bitmap.PixelFormat == PixelFormat.Format24bppRgb || this.bitmap.PixelFormat == PixelFormat.Format32bppRgb))

            {

                i = ImageFormats2.CreateBitmap32(this.bitmap.Width, this.bitmap.Height);
                Graphics gr = Graphics.FromImage(i);
                gr.DrawImage(this.bitmap, 0, 0);
                this.bitmap = i;
            }
            pixelFormat = this.bitmap.PixelFormat;
        }
        private void ExtractData()
        {
            if (IsIndexed2())
                ExtractIndexed();
            else
                ExtractRgb();
            return;
        }
        /// <summary>
        /// Converts an image which does not have a palette (not color mapped)
        /// into a bunch of byte arrays of consumable data.
        /// </summary>
        private void ExtractRgb()
        {
            // Three bytes per pixel go into pixelData. maskData gets one byte per pixel only when
            // the format has alpha and is otherwise empty, and the palette is always empty here.
            int t = this.bitmap.Width * this.bitmap.Height * 3;
            this.pixelData = new byte[t];
            int u = HasAlphaChannel() ? this.bitmap.Width * this.bitmap.Height : 0;
            this.maskData = new byte[u];
            this.palette = new Color[0];
            byte[] pixels;
            int stride;
            BmpConverter.GetPixelBytes(this.bitmap, out pixels, out stride);
            int dest = stride < 0 ? this.pixelData.Length - this.bitmap.Width * 3 : 0;
            int maskIndex = stride < 0 ? this.maskData.Length - this.bitmap.Width : 0;
            int src = 0;
            for (int y = 0; y < this.bitmap.Height; y++)
            {
                for (int x = 0; x < this.bitmap.Width; x++)
                {
                    // Source bytes are copied in reverse, so b0 b1 b2 land as b2 b1 b0 in
                    // pixelData.
                    this.pixelData[dest + 2] = pixels[src++];
                    this.pixelData[dest + 1] = pixels[src++];
                    this.pixelData[dest] = pixels[src++];
                    dest += 3;
                    // A 32bppRgb pixel's fourth byte is skipped; with an alpha format that byte is
                    // read as alpha into maskData.
                    if (this.bitmap.PixelFormat == PixelFormat.Format32bppRgb)
                        src++;
                    else if (HasAlphaChannel())
                    {
                        byte a = pixels[src++];
                        if (a < 255)
                            this.hasTransparency = true;
                        this.maskData[maskIndex++] = a;
                    }
                }
                // With a positive stride, src skips the row padding: width 10 at 24 bpp is 30
                // bytes, so a stride of 32 skips 2.
                if (stride < 0)
                    src -= this.bitmap.Width * 3 * 2;
                else
                    src += stride - this.bitmap.Width * (Image.GetPixelFormatSize(pixelFormat) / 8);
            }
        }
        /// <summary>
        /// Converts an image which has a palette (color mapped)
        /// into a bunch of byte arrays of consumable data.
        /// </summary>
        private void ExtractIndexed()
        {
            // Bytes per row are rounded up: width 11 at 1 bpp needs ceil(11 / 8) = 2, and width 10
            // at 4 bpp needs 5; padding is the rest of the stride.
            int byteWitdh = (int)Math.Ceiling((float)this.bitmap.Width * (float)GetBitsPerPixel() / 8f);
            int bytes = byteWitdh * this.bitmap.Height;
            this.pixelData = new byte[bytes];
            int ByteArraySize = HasAlphaChannel() ? this.bitmap.Width * this.bitmap.Height : 0;
            this.maskData = new byte[ByteArraySize];
            this.palette = this.bitmap.Palette.Entries;
            int dest = 0;
            int src = 0;
            byte[] pixels;
            int stride;
            BmpConverter.GetPixelBytes(this.bitmap, out pixels, out stride);
            int padding = stride - byteWitdh;
            // Without alpha, each row is copied without its padding, so every pixelData row is
            // byteWitdh bytes long.
            if (HasAlphaChannel() == false)
            {
                for (int row = 0; row < this.bitmap.Height; row++)
                {
                    for (int i = 0; i < byteWitdh; i++)
                        this.pixelData[dest++] = pixels[src++];
                    src += padding;
                }
            }
            else
            {
                // With alpha, each copied byte is also used to look up palette colours for indices
                // shifted out of it, and their alpha is recorded in maskData.
                int maskIndex = 0;
                int mask = (1 << GetBitsPerPixel()) - 1;
                for (int z = 0; z < this.bitmap.Height; z++)
                {
                    for (int j = 0; j < byteWitdh; j++)
                    {
                        this.pixelData[dest] = pixels[src++];
                        for (int x = (8 - GetBitsPerPixel()); x > 0; x -= GetBitsPerPixel())
                        {
                            int colorIndex = (this.pixelData[dest] >> x) & mask;
                            Color color = this.palette[colorIndex];
                            this.maskData[maskIndex++] = (color.A);
                            if (color.A < 255)
                                hasTransparency = true;
                        }
                        dest++;
                    }
                    src += padding;
                }
            }
        }
        internal override Image Image
        {
            get
            {
                return bitmap;
            }
        }
        /// <summary>
        /// The pixel width of the image
        /// </summary>
        internal override int Width
        {
            get
            {
                return bitmap.Width;
            }
        }
        /// <summary>
        /// The pixel height of the image
        /// </summary>
        internal override int Height
        {
            get
            {
                return bitmap.Height;
            }
        }
        /// <summary>
        /// Returns the number of bits per pixel.  
        /// </summary>
        internal override int GetBitsPerPixel()
        {
            // Returns bits per component for direct formats (8 for 24 and 32 bpp, 16 for 48 and 64
            // bpp) and bits per index for indexed ones; any other format throws.
            switch (pixelFormat)
            {
                case PixelFormat.Format24bppRgb: return 8;
                case PixelFormat.Format32bppArgb: return 8;
                case PixelFormat.Format32bppRgb: return 8;
                case PixelFormat.Format32bppPArgb: return 8;
                case PixelFormat.Format1bppIndexed: return 1;
                case PixelFormat.Format4bppIndexed: return 4;
                case PixelFormat.Format8bppIndexed: return 8;
                case PixelFormat.Format48bppRgb: return 16;
                case PixelFormat.Format64bppArgb: return 16;
                case PixelFormat.Format64bppPArgb: return 16;
                default:
                    {
                        throw new Exception("Only 1, 4, 8, and 24bpp palette formats are supported.");
                    }

            }
        }
        internal override FileFormat GetFormat()
        {
            // Indexed images report the legacy format, all others the binary one.
            if (IsIndexed2())
                return FileFormat.GetLegacy();
            else
                return FileFormat.GetBinary();
        }
        internal override bool IsIndexed()
        {
            // Reports whether extraction saw any alpha below 255.
            return hasTransparency;
        }
        internal override bool HasAlpha()
        {
            // True only for small images without transparency: 30 x 30 at 24 bpp is 2700 bytes, so
            // the result is !hasTransparency, while 40 x 40 is 4800 bytes and always gives false.
            return (GetDataSize() < 4096) ? !hasTransparency : false;
        }
        /// <summary>
        /// If the image format has an alpha chanel or not.
        /// </summary>
        internal bool HasAlphaChannel()
        {
            // Alpha formats always count; indexed formats count when bit 1 of the palette flags is
            // set; anything else has no alpha.
            if (!Image.IsAlphaPixelFormat(pixelFormat))
            {
                if (IsIndexed2())
                    return (this.bitmap.Palette.Flags & 1) == 1;
                else
                    return false;
            }
            else
                return true;

        }
        /// <summary>
        /// If the image format supports a palette or not.
        /// </summary>
        internal bool IsIndexed2()
        {
            // Masks the Indexed flag bit of the recorded, possibly converted, format.
            return (pixelFormat & PixelFormat.Indexed) == PixelFormat.Indexed;
        }
        /// <summary>
        /// The number of bytes occupied by the pixel data in this image.
        /// </summary>
        internal int GetDataSize()
        {
            // Width times height times bits per pixel, divided by 8 and truncated: 30 x 30 at 24
            // bpp gives 2700.
            return (this.bitmap.Width * this.bitmap.Height * Image.GetPixelFormatSize(pixelFormat)) / 8;
        }

    }
}
