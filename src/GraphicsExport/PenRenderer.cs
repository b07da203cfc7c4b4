/*
 * Turns GDI+ pens, brushes and images into graphics-state changes and drawing operators written to
 * one target stream. WritePen maps the pen's color, width, caps, join and dash pattern onto the
 * state writer. Pens that are not solid go through WriteBrush, which turns texture and hatch
 * brushes into patterns from the shared resource cache. The image methods wrap drawing in a saved
 * state with a matrix that maps the unit square onto the target rectangle. They either write alpha
 * images inline or reference a cached image resource. Several paths run only while a feature flag
 * is on or off.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using Config2;
using Formats;
using Frames;
using Imaging2;
using ImageRecording;
using BrushRendering;
using Pdf.Resources;
using Pens;
using Pictures;
using App.Pdf.PixelImages;

namespace GraphicsExport {
	// Writes pens, brushes and images into a content stream.
	internal class PenRenderer {
		private readonly adq.IDocumentContext context;
		private readonly StreamObject target;
		private readonly ResourceCache resources;
	    private static readonly float[] solidDash = new float[0];
	    private static readonly float[] dashDash = new[] { 3f, 1f };
	    private static readonly float[] dotDash = new[] { 1f, 1f };
	    private static readonly float[] dashDotDash = new[] { 3f, 1f, 1f, 1f };
	    private static readonly float[] dashDotDotDash = new[] { 3f, 1f, 1f, 1f, 1f, 1f };

	    // Constructs a new converter.
	    internal PenRenderer(adq.IDocumentContext context, ResourceCache resources, StreamObject target)
		{
            this.context = context;
			this.resources = resources;
			this.target = target;
		}

		internal void WritePen(PenSettings pen)
		{
            if (FeatureFlags.IsEnabled(22848)) return;
            if (pen.PenType == PenType.SolidColor)
				context.GetStateWriter().SetColor(pen.Color, true, target);
			else WriteBrush(pen.Brush, true);
			context.GetStateWriter().SetLineWidth(pen.Width, target);
			int lineCap = GetLineCap(pen);
			context.GetStateWriter().SetLineCap(lineCap, target);
			int lineJoin = GetLineJoin(pen);
			context.GetStateWriter().SetLineJoin(lineJoin, target);

            // The miter limit is written only for MiterClipped joins; other joins write no limit.
            if (pen.LineJoin == LineJoin.MiterClipped)
                context.GetStateWriter().SetMiterLimit(pen.MiterLimit, target);
                
			if (pen.DashStyle != DashStyle.Solid)
			{
				int dashCap = 0;
				// The dash cap replaces the line cap only when the line cap is flat (0). A Square
				// or Round start or end cap takes precedence over the dash cap.
				if (lineCap == 0)
				{
					dashCap = GetDashCap(pen);
					context.GetStateWriter().SetLineCap(dashCap, target);
				}
			    // The flag tells the scaler that caps extend each dash, so dashes are shortened
			    // and gaps lengthened to compensate.
			    float[] dashPattern = GetDashPattern(pen, lineCap != 0 || dashCap != 0);
				context.GetStateWriter().SetDashPattern(dashPattern, pen.DashOffset, target);
			}
		}

		internal void WriteBrush(Brush brush, bool isStrokeBrush)
		    {
            if (FeatureFlags.IsEnabled(22852))
            {
                // Only solid, texture and hatch brushes produce output, and only while this flag
                // is on; any other brush writes nothing.
                if (brush is SolidBrush)
                {
                    context.GetStateWriter().SetColor(((SolidBrush)brush).Color, isStrokeBrush, target);
                    return;
                }
                if (brush is TextureBrush || brush is HatchBrush)
                {
                    // GetOrCreatePattern returns a cached pattern or makes one. The color space is
                    // switched before the pattern operator is written, and that operator's final
                    // token differs for stroke and fill.
                    BrushPainter painter = resources.GetOrCreatePattern(brush);
                    context.GetStateWriter().SetColorSpace(FileFormat.GetUnspecified(), isStrokeBrush, target);
                    target.WriteOperatorFormat(FeatureFlags.GetString(570954), painter.GetResourceName(),
                        isStrokeBrush ? FeatureFlags.GetString(570984) : FeatureFlags.GetString(570974));
                }
            }
        }

	
 		internal void WriteEncodedImage(byte[] rawBytes, PointF location, SizeF size, long quality)
		{
			Image image;
			Size imageSize;
			// The bytes are decoded only to read the pixel size. The stream is disposed right
			// after, and the original encoded bytes are what get embedded.
			using (MemoryStream ms = new MemoryStream(rawBytes))
			{
				image = Image.FromStream(ms);
				imageSize = image.Size;
			}
			BitmapImage encodedImage = new BitmapImage(rawBytes, imageSize);
			// This changes the document settings, not just this image. ImageRecorder's
			// recompression reads this level later, and it stays Flate after the call.
			context.GetSettings().SetConnectionLevel(fa.ConnectionLevel.Flate);
			WriteImage(encodedImage, location, size, quality);
		}

		// Draws a bitmap by wrapping it in an image source
		internal void WriteBitmap(Bitmap bitmap, PointF location, SizeF size, long quality)
		{
			PixelImage pixelImage = new PixelImage(bitmap);
			WriteImage(pixelImage, location, size, quality);
		}

		// Draws an image source
		internal void WriteImageSource(ImageBase image, PointF location, SizeF size)
		{
            if (FeatureFlags.IsEnabled(22856)) return;
            context.GetStateWriter().SaveState(target);
            // Maps the unit square onto the target rectangle with Y flipped. For example, location
            // (10,20) and size (100,50) give the matrix (100,0,0,-50,10,70), so (0,0) lands at
            // (10,70) and (1,1) at (110,20).
            Matrix ctm = new Matrix(
				size.Width, 0, 0, -size.Height, location.X, location.Y + size.Height);
			context.GetStateWriter().ConcatMatrix(ctm, target);
		    // Images with alpha in a non-legacy format are written inline into the stream; all
		    // others become a resource referenced by name. Unlike WriteImage, this path calls
		    // CreateImage and passes no quality.
		    if (image.HasAlpha() && !ReferenceEquals(image.GetFormat(), FileFormat.GetLegacy()))
		        ImageRecorder.WriteImageMetadata(target, image);
			else
			{
				ImageRecorder recorder = resources.CreateImage(image);
				target.WriteOperatorFormat(FeatureFlags.GetString(570994), recorder.GetResourceName());
			}
			context.GetStateWriter().RestoreState(target);
		}

		// Same as the previous one, but the image resource depends on the quality
		internal void WriteImage(ImageBase image, PointF location,
			SizeF size, long dpiQuality)
		{
            // Everything in this method, including the drawing, happens only while this flag is
            // on.
            if (FeatureFlags.IsEnabled(22860))
            {
                context.GetStateWriter().SaveState(target);
                Matrix ctm = new Matrix(
                    size.Width, 0, 0, -size.Height, location.X, location.Y + size.Height);
                context.GetStateWriter().ConcatMatrix(ctm, target);
                if (image.HasAlpha() && !ReferenceEquals(image.GetFormat(), FileFormat.GetLegacy()))
                    ImageRecorder.WriteImageMetadata(target, image);

                else
                {
                    // The DPI quality is passed to the cache along with the image.
                    ImageRecorder recorder = resources.GetOrCreateImage(image, dpiQuality);
                    target.WriteOperatorFormat(FeatureFlags.GetString(571012), recorder.GetResourceName());
                }
                context.GetStateWriter().RestoreState(target);
            }


		}


		#region Auxiliary methods

		private static int GetLineCap(PenSettings pen)
		{
			// The start cap decides when it is Square or Round; otherwise the end cap does.
			// StartCap Flat with EndCap Round gives 1, StartCap Square with EndCap Round gives 2,
			// and any other pair gives 0.
			switch (pen.StartCap)
			{
			    default:
				    switch (pen.EndCap)
				    {
				        case LineCap.Square:
					        return 2; // Square LineCap
				        case LineCap.Round:
					        return 1; // Round LineCap
                        default:
                            return 0;
				    }
				case LineCap.Square:
					return 2; // Square LineCap
				case LineCap.Round:
					return 1; // Round LineCap
			}
		}

		
		/// <summary>
		/// Miter, MiterClipped and any other join not listed map to 0.
		/// </summary>
		private static int GetLineJoin(PenSettings pen)
		{
			switch (pen.LineJoin)
			{
				default: // Miter
					return 0;
				case LineJoin.Bevel:
					return 2;
				case LineJoin.Round:
					return 1;
			}
		}

		
		/// <summary>
		/// Only a round dash cap maps to 1; every other dash cap maps to 0.
		/// </summary>
		private static int GetDashCap(PenSettings pen)
		{
			switch (pen.DashCap)
			{
				case DashCap.Round:
					return 1;
				default:
					return 0;
			}
		}

		[Markup2.Flag(true)]
		private static float[] GetDashPattern(PenSettings pen, bool cap)
		{
			float[] dashPattern;
			switch (pen.DashStyle)
			{
				case DashStyle.Solid:
					dashPattern = solidDash;
					break;
				case DashStyle.Dash:
					dashPattern = dashDash;
					break;
				case DashStyle.Dot:
					dashPattern = dotDash;
					break;
				case DashStyle.DashDot:
					dashPattern = dashDotDash;
					break;
				case DashStyle.DashDotDot:
					dashPattern = dashDotDotDash;
					break;
				case DashStyle.Custom:
					dashPattern = pen.DashPattern();
					break;
				default:
					throw new Exception(FeatureFlags.GetString(571030));
			}
			// Cloned so that scaling never changes the shared static arrays or the array returned
			// by the pen.
			dashPattern = dashPattern.Clone() as float[];
			ScaleDashPattern(pen, dashPattern, cap);
			return dashPattern;
		}

		// Scales the dash pattern by the pen width and shortens dashes and widens gaps for capped lines
	    private static void ScaleDashPattern(PenSettings pen, float[] dashPattern, bool cap)
	    {
	        // With the flag off, the pattern is returned unscaled. With caps on, Dot {1,1} at
	        // width 3 becomes {(1-1)*3, (1+1)*3} = {0,6}.
	        if (FeatureFlags.IsEnabled(22864))
	        {
	            // A width below 1 is treated as 1. For Dash {3,1} at width 2: with caps the result
	            // is {(3-1)*2, (1+1)*2} = {4,4}; without caps it is {6,2}.
	            float value = Math.Max(pen.Width, 1);
	            for (int i = 0; i < dashPattern.Length; i++)
	                if (crq.ConversionHelper.IsEven(i))
	                {
	                    float x = dashPattern[i];
	                    if (cap) x -= 1;
	                    dashPattern[i] = x*value;
	                }
	                else
	                {
	                    float x = dashPattern[i];
	                    if (cap) x += 1;
	                    dashPattern[i] = x*value;
	                }
	        }
	    }
			#endregion
    }
}
