/*
 * Turns a GDI+ brush into fill markup on a ContentStreamWriter. WriteBrush picks a writer by the
 * brush's runtime type. A solid brush becomes one color element. A LinearGradientBrush2 is rebuilt
 * as a GDI+ LinearGradientBrush and written with one stop per color. Hatch and texture brushes are
 * both turned into image bytes and passed to WriteImageFill, which registers the bytes with the
 * ReportSource and writes one element naming the shared resource it gets back. A null brush, or
 * one of any other type, writes nothing, so an element the caller already opened around it stays
 * empty.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using FormatHelpers;
using Formatting2;
using Imaging10;
using SvgExport2;
using XmlOutput;

namespace BrushWriters
{
	internal class ImageDrawer
	{
		private ImageDrawer()
		{
		}

		internal static void WriteBrush(ContentStreamWriter writer, ReportSource source, Brush brush)
		{
			if (brush == null)
			{
				return;
			}
			// The type checks run in order and the first match wins; a GDI+ LinearGradientBrush
			// that is not a LinearGradientBrush2 matches none and is skipped.
			if (brush is SolidBrush)
			{
				WriteSolidFill(writer, (SolidBrush)brush);
			}
			else if (brush is TextureBrush)
			{
				TextureBrush textureBrush = brush as TextureBrush;
				WriteTextureFill(writer, source, textureBrush);
			}
			else if (brush is HatchBrush)
			{
				WriteHatchFill(writer, source, (HatchBrush)brush);
			}
			else if (brush is GradientBrushes.LinearGradientBrush2)
			{
				GradientBrushes.LinearGradientBrush2 gradient = (GradientBrushes.LinearGradientBrush2)brush;
				// Only the two end points and the two colors carry over into the rebuilt brush.
				LinearGradientBrush linearBrush = new LinearGradientBrush(gradient.StartPoint(), gradient.EndPoint(), gradient.StartColor(), gradient.EndColor());
				WriteLinearGradient(writer, linearBrush);
			}
		}

		internal static void WriteImageFill(ContentStreamWriter writer, ReportSource source, byte[] data, RectangleF area, WrapMode wrapMode, Matrix transform)
		{
			// Identical transcoded bytes come back as the same resource, so repeated fills share
			// one image name.
			global::EmbeddedResource resource = source.GetOrCreateImage(data);
			writer.StartElement("Cg");
			writer.WriteAttribute("CgW", resource.ResourceName());
			Metrics.ScaledRect size = resource.Font();
			string format = "{0},{1},{2},{3}";
			object[] array = new object[4];
			array[0] = 0;
			array[1] = 0;
			// The view box is the image's scaled size at origin 0,0.
			array[2] = SvgFormat.FormatLength(size.ScaledWidth());
			array[3] = SvgFormat.FormatLength(size.ScaledHeight());
			string viewBox = String.Format(format, array);
			writer.WriteAttribute("pM", viewBox);
			// A width or height of zero or less falls back to the scaled image size;
			// WriteHatchFill passes RectangleF.Empty, so its tile is drawn at the image's own
			// size.
			object[] bounds = new object[4]
			{
				InvariantFormat.FormatSingleExtended(area.X),
				InvariantFormat.FormatSingleExtended(area.Y),
				InvariantFormat.FormatSingleExtended((area.Width > 0f) ? area.Width : (float)size.ScaledWidth()),
				InvariantFormat.FormatSingleExtended((area.Height > 0f) ? area.Height : (float)size.ScaledHeight())
			};
			string boundsText = String.Format("{0},{1},{2},{3}", bounds);
			writer.WriteAttribute("lm", boundsText);
			writer.WriteAttribute("ns", "0");
			writer.WriteAttribute("kX", "0");
			if (transform != null)
			{
				writer.WriteAttribute("tR", SvgFormat.FormatMatrix(transform.Clone()));
			}
			writer.WriteAttribute("un", SvgFormat.FormatWrapMode(wrapMode));
			writer.EndElement();
		}

		private static void WriteSolidFill(ContentStreamWriter writer, SolidBrush brush)
		{
			writer.StartElement("RS");
			writer.WriteAttribute("Ay", SvgFormat.FormatColorValue(brush.Color));
			writer.EndElement();
		}

		private static void WriteLinearGradient(ContentStreamWriter writer, LinearGradientBrush brush)
		{
			writer.StartElement("Qbr_B");
			writer.WriteAttribute("epf", "linear");
			writer.WriteAttribute("1", String.Format("{0},{1}", InvariantFormat.FormatSingleExtended(brush.Rectangle.X), InvariantFormat.FormatSingleExtended(brush.Rectangle.Y)));
			writer.WriteAttribute("2", String.Format("{0},{1}", InvariantFormat.FormatSingleExtended(brush.Rectangle.Right), InvariantFormat.FormatSingleExtended(brush.Rectangle.Top)));
			writer.WriteAttribute("Layer4", "pad");
			writer.WriteAttribute("Comp", SvgFormat.FormatMatrix((brush.Transform != null) ? brush.Transform : new Matrix()));
			writer.StartElement("qUv");
			if (brush.LinearColors != null)
			{
				for (int index = 0; index < brush.LinearColors.Length; index++)
				{
					// The stop position is the color's index, so a two-color brush gives stops at
					// 0 and 1.
					WriteGradientStop(writer, brush.LinearColors[index], index);
				}
			}
			writer.EndElement();
			writer.EndElement();
		}

		private static void WriteGradientStop(ContentStreamWriter writer, Color color, float position)
		{
			writer.StartElement("Qbg");
			writer.WriteAttribute("Qqb", SvgFormat.FormatColorValue(color));
			writer.WriteAttribute("Pos", InvariantFormat.FormatSingleExtended(position));
			writer.EndElement();
		}

		private static void WriteHatchFill(ContentStreamWriter writer, ReportSource source, Brush brush)
		{
			// Pattern bytes are cached per hatch style and color pair, so equal hatch brushes
			// reuse the same bytes and therefore the same resource.
			byte[] pattern = PatternCache.HatchBrushCache.GetPatternBytes((HatchBrush)brush);
			WriteImageFill(writer, source, pattern, RectangleF.Empty, WrapMode.Tile, null);
		}

		private static void WriteTextureFill(ContentStreamWriter writer, ReportSource source, TextureBrush brush)
		{
			using (ImageData image = new ImageData(brush))
			{
				byte[] data = ImageCodec2.ImageTranscoder.ReencodeImage(image);
				// Any exception from reading the image info or writing the fill is caught here and
				// the method returns without rethrowing.
				try
				{
					Metrics.ScaledRect info = ImageIO.ImageFormats2.LoadImageInfo(data);
					// The fill area is the pixel width and height read from the re-encoded bytes.
					RectangleF area = new RectangleF(0f, 0f, (float)info.Width(), (float)info.Height());
					WriteImageFill(writer, source, data, area, brush.WrapMode, brush.Transform.Clone());
				}
				catch
				{
				}
			}
		}
	}
}
