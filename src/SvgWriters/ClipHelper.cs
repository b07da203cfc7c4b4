/*
 * Writes a shape as an element carrying its outline pen settings, transform and path data,
 * followed by child elements for the fill and the stroke. WriteShape leaves that element open, so
 * every call that returns true must be paired with CloseShape.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using BrushWriters;
using FormatHelpers;
using Formatting2;
using SvgExport2;
using XmlOutput;

namespace SvgWriters
{
	internal class ClipHelper
	{
		internal static bool WriteShape(ContentStreamWriter writer, ReportSource source, xe.BoundedShape shape)
		{
			PathWriting.PathDataWriter pathWriter = new PathWriting.PathDataWriter();
			string pathData = pathWriter.ConvertPath(shape, false);
			// An empty path writes nothing and returns false, so no CloseShape is due.
			if (!ByteUtils.ConversionHelper.IsNonEmpty(pathData))
			{
				return false;
			}
			writer.StartElement("uc");
			if (shape.outlinePen != null)
			{
				writer.WriteAttribute("ow", InvariantFormat.FormatSingleExtended(shape.outlinePen.Width));
				writer.WriteAttribute("Qb4", SvgFormat.FormatLineJoin(shape.outlinePen.LineJoin));
				// The miter limit is written only for the two miter joins, and the dash settings
				// only for dash styles other than solid.
				if (shape.outlinePen.LineJoin == LineJoin.Miter || shape.outlinePen.LineJoin == LineJoin.MiterClipped)
				{
					writer.WriteAttribute("Wrq", InvariantFormat.FormatSingleExtended(shape.outlinePen.MiterLimit));
				}
				writer.WriteAttribute("9f4", SvgFormat.FormatLineCap(shape.outlinePen.StartCap));
				writer.WriteAttribute("01x", SvgFormat.FormatLineCap(shape.outlinePen.EndCap));
				if (shape.outlinePen.DashStyle != DashStyle.Solid)
				{
					writer.WriteAttribute("qat", InvariantFormat.FormatSingleExtended(shape.outlinePen.DashOffset));
					writer.WriteAttribute("BVh", SvgFormat.FormatDashCap(shape.outlinePen.DashCap));
					writer.WriteAttribute("lWa", SvgFormat.FormatDashArray(shape.outlinePen.DashPattern()));
				}
			}
			// All attributes are written before WriteFill and WriteStroke, because the XML writer
			// cannot add attributes once a child element has started.
			if (shape.imethod_0() != null)
			{
				writer.WriteAttribute("dO9k", SvgFormat.FormatMatrix(shape.imethod_0()));
			}
			writer.WriteAttribute("cG_I", pathData);
			if (shape.imethod_1() != null)
			{
				writer.WriteAttribute("9p4", pathWriter.ConvertPath(shape.imethod_1(), true));
			}
			if (shape.GetBrush() != null)
			{
				WriteFill(writer, source, shape.GetBrush());
			}
			if (shape.outlinePen != null)
			{
				WriteStroke(writer, source, shape.outlinePen);
			}
			return true;
		}

		internal static void CloseShape(ContentStreamWriter writer)
		{
			writer.EndElement();
		}

		internal static void WriteStroke(ContentStreamWriter writer, ReportSource source, Pens.PenSettings pen)
		{
			// Only the pen color goes here; width, join, caps and dashes are already attributes on
			// the shape element.
			writer.StartElement("es");
			writer.StartElement("Vy3");
			writer.WriteAttribute("UA", SvgFormat.FormatColorValue(pen.Color));
			writer.EndElement();
			writer.EndElement();
		}

		internal static void WriteFill(ContentStreamWriter writer, ReportSource source, Brush brush)
		{
			// A brush type that WriteBrush does not handle leaves this element empty.
			writer.StartElement("Gb");
			ImageDrawer.WriteBrush(writer, source, brush);
			writer.EndElement();
		}

		public ClipHelper()
		{
		}
	}
}
