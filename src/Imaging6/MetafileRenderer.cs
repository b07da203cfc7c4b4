/*
 * Records chart drawing as an enhanced metafile in outputStream. Render opens a Metafile against a
 * reference device context, gives the base class a Graphics on it and a GraphicsMeasurer over that
 * Graphics, then calls imethod_2 on the render job. With DirectOutput off and ywn set, the
 * recording goes to a memory stream first and is replayed, stretched, into outputStream; otherwise
 * it is recorded there directly. In both cases RescaleHeader then patches the header, and the
 * stream is rewound for the reader. ImageExporter turns DirectOutput on so it can rasterize the
 * recording itself.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Drawing.Imaging;
using TextMeasure;
using Processing;
using ImageExport;

namespace Imaging6
{
    using Metafile = System.Drawing.Imaging.Metafile;
    using Graphics = System.Drawing.Graphics;
    /// <summary>
    /// Records a chart as an EMF into the output stream, optionally resampled so its header reports
    /// GetHorizontalDpi() by GetVerticalDpi() dots per inch.
    /// </summary>
    internal class MetafileRenderer : aur.RenderBase
    {
        /// <summary>
        /// Shared by every instance; the static constructor sets it to EmfOnly.
        /// </summary>
        internal static System.Drawing.Imaging.EmfType MetafileType;
        private int outputWidth;
        private int outputHeight;
        private boh.ExportOptions exportOptions;
        private System.IO.Stream outputStream;
        private vg.ChartRenderJobBase renderJob;
        /// <summary>
        /// When true, the memory-stream replay pass is skipped even if ywn is set.
        /// </summary>
        internal bool DirectOutput;
        /// <summary>
        /// Width and height become the metafile frame in pixels; null options are replaced by
        /// defaults.
        /// </summary>
        internal MetafileRenderer(int width, int height, boh.ExportOptions options, System.IO.Stream stream, vg.ChartRenderJobBase job)
        {
            outputStream = stream;
            outputWidth = width;
            outputHeight = height;
            if (options == null)
                exportOptions = new boh.ExportOptions();
            else
                exportOptions = options;
            renderJob = job;
        }

        public override void Render()
        {
            // When the feature check returns true, all output is skipped.
            if (Config2.FeatureFlags.atbg(13804))
                return;
            if (outputStream == null)
                return;

            MemoryStream stream = null;
            Bitmap bitmap = null;
            Graphics graphics = null;
            IntPtr hdc = IntPtr.Zero;
            Metafile metafile = null;
            try
            {
                // A Graphics on a 1x1 bitmap supplies the reference HDC that the Metafile
                // constructor requires.
                bitmap = new Bitmap(1, 1);
                graphics = Graphics.FromImage(bitmap);
                hdc = graphics.GetHdc();

                if (!DirectOutput && exportOptions.ywn)
                {
                    stream = new MemoryStream();
                    metafile = new Metafile(stream, hdc,
                        new RectangleF(0, 0, outputWidth, outputHeight), MetafileFrameUnit.Pixel,
                        MetafileType);
                }
                else
                    metafile = new Metafile(outputStream, hdc,
                        new RectangleF(0, 0, outputWidth, outputHeight), MetafileFrameUnit.Pixel,
                        MetafileType);

                // Measuring text on the metafile Graphics keeps layout consistent with the surface
                // being recorded.
                afsu = Graphics.FromImage(metafile);
                imethod_1(new GraphicsMeasurer(afsu));

                // Color.Empty has alpha 0, so this fill paints nothing visible.
                afsu.FillRectangle(new SolidBrush(System.Drawing.Color.Empty), 0, 0, outputWidth, outputHeight);

                renderJob.imethod_2();
            }
            finally
            {
                // Order matters here. The recording Graphics is closed before the Metafile so
                // every record is flushed, and the HDC is released before its Graphics is
                // disposed.
                DisposeGraphics();
                if (metafile != null)
                    metafile.Dispose();
                if (hdc != IntPtr.Zero)
                    graphics.ReleaseHdc(hdc);
                if (graphics != null)
                    graphics.Dispose();
                if (bitmap != null)
                    bitmap.Dispose();

                // In the two-pass path the memory stream is rewound for reading back. In the
                // direct path the header is patched now and outputStream is rewound for the
                // caller.
                if (!DirectOutput && exportOptions.ywn)
                    stream.Seek(0, SeekOrigin.Begin);
                else
                {
                    RescaleHeader(outputStream);
                    outputStream.Seek(0, SeekOrigin.Begin);
                }
                Dispose();
            }

            // 将EMF对象转换为新的对象
            if (!DirectOutput && exportOptions.ywn && stream != null)
            {
                Graphics g = null;
                try
                {
                    bitmap = new Bitmap(1, 1);
                    graphics = Graphics.FromImage(bitmap);
                    hdc = graphics.GetHdc();

                    // Reads the first recording back as an image whose Width and Height are the
                    // pixel frame from the first pass.
                    System.Drawing.Image source = System.Drawing.Image.FromStream(stream);
                    // Rounds to nearest. Example: an 800 px wide source, GetHorizontalDpi() of 300 and a 96 dpi
                    // reference give 800 * 300 / 96 + 0.5 = 2500.
                    int w = (int)(source.Width * exportOptions.GetHorizontalDpi() / bitmap.HorizontalResolution + 0.5f);
                    int h = (int)(source.Height * exportOptions.GetVerticalDpi() / bitmap.VerticalResolution + 0.5f);

                    // The final metafile is recorded into outputStream with the scaled frame, and
                    // the source is drawn stretched to fill it.
                    metafile = new Metafile(outputStream, hdc,
                        new RectangleF(0, 0, w, h), MetafileFrameUnit.Pixel, MetafileType);


                    g = Graphics.FromImage(metafile);
                    g.DrawImage(source, 0, 0, w, h);
                }
                finally
                {
                    if (g != null)
                    {
                        g.Dispose();
                        g = null;
                    }
                    if (metafile != null)
                        metafile.Dispose();
                    if (hdc != IntPtr.Zero)
                        graphics.ReleaseHdc(hdc);
                    if (graphics != null)
                        graphics.Dispose();
                    if (bitmap != null)
                        bitmap.Dispose();

                    // Runs after the metafile is disposed, so the header it patches is the
                    // finished one.
                    RescaleHeader(outputStream);
                    outputStream.Seek(0, SeekOrigin.Begin);
                    if (g != null)
                    {
                        g.Dispose();
                        g = null;
                    }
                    if (stream != null)
                    {
                        // Only the temporary memory stream is closed; outputStream stays open for
                        // the caller.
                        stream.Close();
                        stream = null;
                    }
                }
            }
        }

        /// <summary>
        /// Rewrites the header bounds, frame and device pixel size so the header reports GetHorizontalDpi() by
        /// GetVerticalDpi() dots per inch. Does nothing unless the feature flag is set.
        /// </summary>
        void RescaleHeader(System.IO.Stream doc_stream)
        {
            // Needs a stream that can seek, read and write. Offsets follow the EMF header: bounds
            // in device units at 8, the frame in 0.01 mm at 24, and the reference device size in
            // pixels at 72 and in millimeters at 80.
            if (Config2.FeatureFlags.atbg(13808))
            {
                doc_stream.Seek(8, System.IO.SeekOrigin.Begin);

                byte[] doc_buf_bounds = new byte[16];
                doc_stream.Read(doc_buf_bounds, 0, 16);

                int _bounds_left = System.BitConverter.ToInt32(doc_buf_bounds, 0);
                int _bounds_top = System.BitConverter.ToInt32(doc_buf_bounds, 4);
                int _bounds_right = System.BitConverter.ToInt32(doc_buf_bounds, 8);
                int _bounds_bottom = System.BitConverter.ToInt32(doc_buf_bounds, 12);

                doc_stream.Seek(8 + 16, System.IO.SeekOrigin.Begin);
                byte[] doc_buf_frame = new byte[16];
                doc_stream.Read(doc_buf_frame, 0, 16);

                int _frame_left = System.BitConverter.ToInt32(doc_buf_frame, 0);
                int _frame_top = System.BitConverter.ToInt32(doc_buf_frame, 4);
                int _frame_right = System.BitConverter.ToInt32(doc_buf_frame, 8);
                int _frame_bottom = System.BitConverter.ToInt32(doc_buf_frame, 12);

                doc_stream.Seek(72, System.IO.SeekOrigin.Begin);

                byte[] doc_buf_size = new byte[8];
                doc_stream.Read(doc_buf_size, 0, 8);

                int _device_htcmm_size = System.BitConverter.ToInt32(doc_buf_size, 0);
                int _device_vtcmm_size = System.BitConverter.ToInt32(doc_buf_size, 4);

                byte[] doc_buf_size_mm = new byte[8];
                doc_stream.Read(doc_buf_size_mm, 0, 8);

                int _device_htcmm_size_mm = System.BitConverter.ToInt32(doc_buf_size_mm, 0);
                int _device_vtcmm_size_mm = System.BitConverter.ToInt32(doc_buf_size_mm, 4);

                // Pixels divided by inches gives the dpi of the reference device.
                float _horz_size_in8 = _device_htcmm_size / (_device_htcmm_size_mm / 25.4f);
                float _vert_size_in8 = _device_vtcmm_size / (_device_vtcmm_size_mm / 25.4f);

                // Example: a device 1920 px and 508 mm wide is 96 dpi, so for an export dpi of
                // 300, xscale is 96 / 300 = 0.32.
                float _xscale = _horz_size_in8 / exportOptions.GetHorizontalDpi();
                float _yscale = _vert_size_in8 / exportOptions.GetVerticalDpi();

                doc_stream.Seek(8, System.IO.SeekOrigin.Begin);
                // With xscale 0.32, a bounds right of 799 becomes 255 because the cast truncates.
                doc_stream.Write(System.BitConverter.GetBytes((int)(_bounds_left * _xscale)), 0, 4);
                doc_stream.Write(System.BitConverter.GetBytes((int)(_bounds_top * _yscale)), 0, 4);
                doc_stream.Write(System.BitConverter.GetBytes((int)(_bounds_right * _xscale)), 0, 4);
                doc_stream.Write(System.BitConverter.GetBytes((int)(_bounds_bottom * _yscale)), 0, 4);

                // The four bounds writes leave the position at 24, so the frame is overwritten in
                // place.
                doc_stream.Write(System.BitConverter.GetBytes((int)(_frame_left * _xscale)), 0, 4);
                doc_stream.Write(System.BitConverter.GetBytes((int)(_frame_top * _yscale)), 0, 4);
                doc_stream.Write(System.BitConverter.GetBytes((int)(_frame_right * _xscale)), 0, 4);
                doc_stream.Write(System.BitConverter.GetBytes((int)(_frame_bottom * _yscale)), 0, 4);


                doc_stream.Seek(72, System.IO.SeekOrigin.Begin);
                // Dividing the pixel size by the scale while keeping the millimeter size makes the
                // header report the export dpi: 1920 / 0.32 = 6000 px over 508 mm is 300 dpi.
                doc_stream.Write(System.BitConverter.GetBytes((int)(_device_htcmm_size / _xscale)), 0, 4);
                doc_stream.Write(System.BitConverter.GetBytes((int)(_device_vtcmm_size / _yscale)), 0, 4);
            }
            
        }

        
        
        #region IGraphicsConfig 成员

        /// <summary>
        /// Always throws, because this renderer produces only vector output.
        /// </summary>
        public override Bitmap ToBitmap()
        {
            // 直接退出，没有利用矢量配置到位图
            throw new InvalidOperationException(Config2.FeatureFlags.atbh(283080));
        }

        #endregion

        #region IDisposable 成员

        public override void DisposeGraphics()
        {
            if (afsu != null)
            {
                afsu.Dispose();
                afsu = null;
            }
        }

        /// <summary>
        /// Releases only the graphics; outputStream belongs to the caller and is not closed here.
        /// </summary>
        public override void Dispose()
        {
            DisposeGraphics();
        }

        #endregion


        static MetafileRenderer()
        {
            MetafileType = EmfType.EmfOnly;
           
        }
    }
}
