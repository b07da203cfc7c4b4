/*
 * Encodes a rendered chart bitmap into an output stream as JPEG, TIFF or another GDI+ format.
 * Render and GetBitmap each have two paths. When exportOptions.ywn is set, the chart is first
 * recorded as an EMF into the in-memory metafileStream by a MetafileRenderer with DirectOutput on,
 * and ResizeToResolution later rasterizes that recording at the export dpi in place of the bitmap.
 * Otherwise imethod_2 is called on renderJob and the bitmap is encoded as it is. Render disposes
 * the exporter once it writes, while GetBitmap releases only the graphics.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Drawing.Imaging;
using TextMeasure;
using System.Runtime.InteropServices;
using Processing;
using Imaging6;

namespace ImageExport
{
    using Graphics = System.Drawing.Graphics;
    /// <summary>
    /// 转换为位图的类型
    /// </summary>
    internal class ImageExporter : aur.RenderBase
    {
        /// <summary>
        /// Job whose imethod_2 is called in the plain path; it is also handed to the metafile
        /// renderer in the ywn path.
        /// </summary>
        private vg.ChartRenderJobBase renderJob;
        /// <summary>
        /// Destination for the encoded bytes; it is owned by the caller and never closed here, and
        /// Render writes nothing when it is null.
        /// </summary>
        private System.IO.Stream outputStream;
        /// <summary>
        /// Disposed and set to null by Dispose, so a second Render on the same instance writes
        /// nothing.
        /// </summary>
        private System.Drawing.Bitmap bitmap;
        /// <summary>
        /// WriteBitmap compares this by reference, so only the static ImageFormat.Jpeg and
        /// ImageFormat.Tiff instances select those encoders; a format built separately from the
        /// same GUID takes the default save.
        /// </summary>
        private System.Drawing.Imaging.ImageFormat imageFormat;
        /// <summary>
        /// 输出前要设置的参数
        /// </summary>
        private boh.ExportOptions exportOptions;
        /// <summary>
        /// Filled only in the ywn path; while it is null, ResizeToResolution returns its input
        /// unchanged.
        /// </summary>
        private System.IO.Stream metafileStream;
        #region 构造函数
        /// <summary>
        /// A null option is replaced by default ExportOptions so later code can read exportOptions
        /// without null checks; the Graphics goes to the base class.
        /// </summary>
        internal ImageExporter(Graphics g, Bitmap bmp, ImageFormat format, boh.ExportOptions option, Stream stream, vg.ChartRenderJobBase handler) : base(g)
        {
            bitmap = bmp;
            imageFormat = format;
            if (option == null)
                exportOptions = new boh.ExportOptions();
            else
                exportOptions = option;
            outputStream = stream;
            metafileStream = null;
            renderJob = handler;


        }
        #endregion

        #region ICanvasGraphics 成员

        /// <summary>
        /// flush the Image to end stream
        /// </summary>
        public override void Render()
        {
            // When the feature check returns true, nothing is rendered or written, and nothing is
            // disposed either.
            if (Config2.FeatureFlags.atbg(13812))
                return;
            // Both a bitmap and a stream are needed; without them the method returns without
            // writing or disposing anything.
            if (bitmap != null && outputStream != null)
            {
                try
                {
                    if (exportOptions.ywn)
                    {
                        // 输出之前先转换到Meta
                        metafileStream = new MemoryStream();
                        // The factory builds an EMF renderer the size of the bitmap that writes
                        // into metafileStream. DirectOutput makes it record straight into that
                        // stream, skipping its own resampling pass, because ResizeToResolution
                        // here does the dpi scaling.
                        Graphics2.RenderContext graphicsConfig = bow.EncoderFactory.Create(bow.EncoderFactory.ywc, bitmap.Width, bitmap.Height,
                            ImageFormat.Emf, null, metafileStream, renderJob);
                        ((MetafileRenderer)(object)graphicsConfig).DirectOutput = true;
                        graphicsConfig.imethod_2();

                        // On this path ResizeToResolution, reached through WriteBitmap, replaces
                        // the bitmap with a rasterization of metafileStream at the export dpi.
                        WriteBitmap(bitmap, outputStream);
                    }
                    else
                    {
                        renderJob.imethod_2();

                        WriteBitmap(bitmap, outputStream);
                    }
                }
                finally
                {
                    // Runs even if encoding throws, releasing the bitmap and the base graphics.
                    Dispose();
                }
                return;
            }            
        }

        /// <summary>
        /// Unlike Render, this writes nothing to a stream and keeps the bitmap for the caller; it
        /// returns null when there is no bitmap.
        /// </summary>
        public override Bitmap GetBitmap()
        {
            if (bitmap == null)
                return null;
            try
            {
                if (exportOptions.ywn)
                {
                    // 输出之前先转换到Meta
                    metafileStream = new MemoryStream();
                    Graphics2.RenderContext graphicsConfig = bow.EncoderFactory.Create(bow.EncoderFactory.ywc, bitmap.Width, bitmap.Height,
                        ImageFormat.Emf, null, metafileStream, renderJob);
                    ((MetafileRenderer)(object)graphicsConfig).DirectOutput = true;
                    graphicsConfig.imethod_2();
                    // Returns a new bitmap drawn from the EMF at the export dpi;
                    // ResizeToResolution disposes the bitmap passed in before returning.
                    return ResizeToResolution(bitmap);
                }
                renderJob.imethod_2();
                return bitmap;
            }
            finally
            {
                // Only the graphics are released, so the returned bitmap stays usable and belongs
                // to the caller.
                DisposeGraphics();
            }
        }

        #endregion

        #region IDisposable 成员

        /// <summary>
        /// Setting afsu to null makes repeated calls do nothing.
        /// </summary>
        public override void DisposeGraphics()
        {
            if (afsu != null)
            {
                afsu.Dispose();
                afsu = null;
            }
        }

        /// <summary>
        /// Both fields are nulled after disposal, so a repeated call does nothing.
        /// </summary>
        public override void Dispose()
        {
            if (bitmap != null)
            {
                bitmap.Dispose();
                bitmap = null;
            }

            DisposeGraphics();
        }

        #endregion

        #region 转码程序
        /// <summary>
        /// 将位图以指定的编码方式写入流
        /// </summary>
        /// <param name="bmp"></param>
        /// <param name="doc_stream"></param>
        private void WriteBitmap(Bitmap bmp, Stream doc_stream)
        {
            // 判断是否为JPEG输出
            if (imageFormat == ImageFormat.Jpeg)
            {
                // JPEG and TIFF need encoder parameters, so they leave the default Save path.
                SaveJpeg(bmp, doc_stream);
                return;
            }
            // 判断是否为TIFF输出
            if (imageFormat == ImageFormat.Tiff)
            {
                SaveTiff(bmp, doc_stream);
                return;
            }
            // 默认输出
            Bitmap bmp2 = ResizeToResolution(bmp);
            // Other formats use the default encoder settings for imageFormat. When no EMF was
            // recorded, bmp2 is bmp itself, so this Dispose also disposes the bitmap passed in.
            bmp2.Save(doc_stream, imageFormat);
            bmp2.Dispose();
        }

        /// <summary>
        /// Save the Image Stream as the jpeg ( and jpg )
        /// </summary>
        /// <param name="bmp">the original bitmap</param>
        /// <param name="doc_stream">the destination Stream to write</param>
        private void SaveJpeg(Bitmap bmp, Stream doc_stream)
        {
            boh.ExportOptions option = exportOptions;
            // Quality must lie between 0 and 100 inclusive; any other value throws before a byte
            // is written.
            if (option.GetQuality() < 0 || option.GetQuality() > 100)
                throw new ArgumentOutOfRangeException(Config2.FeatureFlags.atbh(283122));
            // The Encoder.Quality parameter takes a long, hence the cast.
            EncoderParameter encoderParameter = new EncoderParameter(Encoder.Quality, (long)(option.GetQuality()));
            // GetEncoder returns null when no installed codec has this MIME type.
            ImageCodecInfo ie = GetEncoder(Config2.FeatureFlags.atbh(283192));
            EncoderParameters encoderParameters = new EncoderParameters(1);
            encoderParameters.Param[0] = encoderParameter;

            Bitmap bmp2 = ResizeToResolution(bmp);
            bmp2.Save(doc_stream, ie, encoderParameters);
            bmp2.Dispose();
        }
        /// <summary>
        /// Save as the tiff format
        /// </summary>
        /// <param name="bmp">the original Bitmap</param>
        /// <param name="doc_stream">the destition stream to save</param>
        private void SaveTiff(Bitmap bmp, Stream doc_stream)
        {
            // When the feature check returns false, nothing is written for TIFF.
            if (Config2.FeatureFlags.atbg(13816))
            {
                boh.ExportOptions option = exportOptions;
                EncoderValue encoderValue = EncoderValue.CompressionLZW;
                bool compress = false;
                // Rle, Ccitt3 and Ccitt4 set compress and route the image through ToMonochrome.
                // None, and every mode not listed, which falls to default and gets LZW, keep the
                // resized color image. Example: Ccitt4 yields a one-bit image saved with CCITT4
                // compression.
                switch (option.GetCompression())
                {
                
                case cko.CompressionMode.None:
                    encoderValue = EncoderValue.CompressionNone;
                    break;
                case cko.CompressionMode.Rle:
                    compress = true;
                    encoderValue = EncoderValue.CompressionRle;
                    break;
                default:
                    encoderValue = EncoderValue.CompressionLZW;
                    break;
                
                case cko.CompressionMode.Ccitt3:
                    compress = true;
                    encoderValue = EncoderValue.CompressionCCITT3;
                    break;
                case cko.CompressionMode.Ccitt4:
                    compress = true;
                    encoderValue = EncoderValue.CompressionCCITT4;
                    break;
                
                }

                Bitmap compress_bmp = null;
                if (!compress)
                    compress_bmp = ResizeToResolution(bmp);
                else
                {
                    // A new image returned by ResizeToResolution is only an intermediate and is
                    // disposed after conversion. When it returned bmp itself, the bitmap passed in
                    // is left alone here.
                    Bitmap bmp2 = ResizeToResolution(bmp);
                    compress_bmp = ToMonochrome(bmp2, option);
                    if (!ReferenceEquals(bmp2, bmp))
                        bmp2.Dispose();
                }


                ImageCodecInfo ie = GetEncoder(Config2.FeatureFlags.atbh(283216));
                Encoder enc = Encoder.Compression;
                EncoderParameters encoderParameters = new EncoderParameters(1);
                // The EncoderValue is passed as its numeric value, which is the form the
                // Compression parameter takes.
                EncoderParameter encoderParameter = new EncoderParameter(enc, (long)((int)(encoderValue)));
                encoderParameters.Param[0] = encoderParameter;
                compress_bmp.Save(doc_stream, ie, encoderParameters);
                // In the uncompressed path with no EMF, compress_bmp is bmp itself, so this
                // disposes the bitmap passed in.
                compress_bmp.Dispose();
            }
        }
        #endregion

        #region 功能函数
        /// <summary>
        /// 将内存流控制在确定的范围内，返回输出范围后的位图副本
        /// </summary>
        /// <param name="img">Source Bitmap</param>
        /// <returns>A copy of the Bitmap</returns>
        internal Bitmap ResizeToResolution(Bitmap img)
        {
            // Resampling happens only when ywn is set and an EMF was recorded. Otherwise img comes
            // back as the same reference, so callers that dispose the result also dispose their
            // input.
            boh.ExportOptions option = exportOptions;
            Stream stream = metafileStream;
            if (option.ywn && stream != null)
            {
                // 输出临时结果图像
                stream.Seek(0, SeekOrigin.Begin);

                System.Drawing.Image img_tem = System.Drawing.Image.FromStream(stream);

                // Example: an 800 px metafile, GetHorizontalDpi() of 300 and DpiX of 96 give 2500 px.
                int dest_width = (int) (img_tem.Width*option.GetHorizontalDpi()/afsu.DpiX + 0.5f);
                // Adding 0.5f before the cast rounds positive sizes to the nearest pixel; the
                // reference dpi comes from afsu, not from the recording.
                int dest_height = (int) (img_tem.Height*option.GetVerticalDpi()/afsu.DpiY + 0.5f);
                Bitmap img_dest = new Bitmap(dest_width, dest_height, PixelFormat.Format32bppArgb);
                // Setting the resolution makes the encoders write the export dpi into the file.
                img_dest.SetResolution(option.GetHorizontalDpi(), option.GetVerticalDpi());
                using (Graphics g = Graphics.FromImage(img_dest))
                {
                    // Stretches the whole recording to fill the destination, so vector content is
                    // redrawn at the full pixel size rather than scaled up from pixels.
                    g.DrawImage(img_tem, 0, 0, img_dest.Width, img_dest.Height);
                }
                img_tem.Dispose();
                stream.Close();

                // 先将原图释放，再返回新图，避免释放的时候连带资源一起释放
                if (img != null)
                    img.Dispose();

                // The caller now owns img_dest; the input was disposed just above.
                return (img_dest);
            }
            return img;
        }
        #endregion

        /// <summary>
        /// Builds a one-bit image. A pixel gets bit 1, which is white in the default one-bit
        /// palette, when bytes 0 to 2 of its 4-byte value sum to more than 500. Null input returns
        /// null.
        /// </summary>
        private Bitmap ToMonochrome(Bitmap img, boh.ExportOptions option)
        {
            if (img == null)
                return img;

            Bitmap img2 = null;
            // LockBits below reads 32bppArgb, so other formats are first drawn onto a 32bppArgb
            // copy at the export dpi.
            if (img.PixelFormat != PixelFormat.Format32bppArgb)
            {
                img2 = new Bitmap(img.Width, img.Height, PixelFormat.Format32bppArgb);
                img2.SetResolution(option.GetHorizontalDpi(), option.GetVerticalDpi());
                using (Graphics g = Graphics.FromImage(img2))
                {
                    g.DrawImageUnscaled(img, 0, 0);
                }
            }
            else
                img2 = img;

            // 获取当前的位图
            BitmapData img_data = img2.LockBits(new Rectangle(0, 0, img2.Width, img2.Height),
                ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            // Pixels are copied out and the bits unlocked at once, so only the managed copy is
            // read afterwards.
            int bytes = img_data.Stride * img_data.Height;
            byte[] srcbuf = new byte[bytes];
            Marshal.Copy(img_data.Scan0, srcbuf, 0, bytes);
            img2.UnlockBits(img_data);

            // 建立输出位图
            Bitmap img_ret = new Bitmap(img2.Width, img2.Height, PixelFormat.Format1bppIndexed);
             img_ret.SetResolution(option.GetHorizontalDpi(), option.GetVerticalDpi());
            BitmapData dest_data = img_ret.LockBits(new Rectangle(0, 0, img_ret.Width, img_ret.Height), ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);
            bytes = dest_data.Stride * dest_data.Height;
            byte[] destbuf = new byte[bytes];

            // 黑色点处理
            int srcindex = 0;
            int destindex = 0;
            int av = 0;
            byte bv = 0;
            // bz is the mask for the next bit. It starts at the most significant bit, 128, and
            // halves with each pixel.
            int bz = 128;
            int bh = img2.Height;
            int bw = img2.Width;

            // The sum of three bytes runs from 0 to 765. Example: white 255,255,255 gives 765 and
            // sets the bit, while gray 128,128,128 gives 384 and leaves it 0.
            int oi = 500;

            for (int i = 0; i < bh; i++)
            {
                // Each row starts at its own stride offset because one-bit rows are padded; for
                // example, a width of 10 needs 2 bytes per row but gets a stride of 4.
                srcindex = i * img_data.Stride;
                destindex = i * dest_data.Stride;
                bv = 0;
                bz = 128;
                for (int j = 0; j < bw; j++)
                {
                    // In 32bppArgb memory the bytes are blue, green, red and alpha, so alpha is
                    // ignored.
                    av = ((int)srcbuf[srcindex] + (int)srcbuf[srcindex + 1] + (int)srcbuf[srcindex + 2]);
                    if (av > oi)
                        bv += (byte)bz;
                    // After 8 pixels the packed byte is stored and the mask resets to 128.
                    if (bz == 1)
                    {
                        destbuf[destindex] = bv;
                        destindex++;
                        bv = 0;
                        bz = 128;
                    }
                    else
                        bz = bz >> 1;
                    srcindex += 4;
                }
                // Stores a partial last byte; for example, a width of 10 leaves 2 pixels in the
                // top bits of the row's second byte and zeros in the rest.
                if (bz != 128)
                    destbuf[destindex] = bv;
            }

            // Padding bytes past each row's pixels stay zero.
            Marshal.Copy(destbuf, 0, dest_data.Scan0, bytes);
            img_ret.UnlockBits(dest_data);
            
                       

            // Only the 32bppArgb copy is disposed; the caller keeps ownership of img.
            if ((object)img2 != (object)img)
                img2.Dispose();
            return img_ret;
        }

        /// <summary>
        /// 获取编码
        /// </summary>
        /// <param name="mimeType"></param>
        /// <returns></returns>
        private ImageCodecInfo GetEncoder(string mimeType)
        {
            // Linear search with case-sensitive string equality; it returns the first encoder
            // whose MimeType matches, or null.
            ImageCodecInfo[] d = ImageCodecInfo.GetImageEncoders();
            int i = 0;
            for (; i < d.Length; i++)
                if (d[i].MimeType == mimeType)
                    break;
            if (i == d.Length)
                return null;
            return d[i];
        }
    }
}
