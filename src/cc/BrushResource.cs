using System.Drawing;
using System.Globalization;
using adq;
using aqw;
using awn;
using GradientBrushes;

namespace cc
{
	/// <summary>
	/// A linear gradient as a PDF axial shading (type 2): from the start colour at the start point
	/// to the end colour at the end point, extended beyond both ends. The page paints it with the
	/// sh operator inside the shape's clip.
	/// </summary>
	internal class BrushResource : NodeBase
	{
		private readonly LinearGradientBrush2 gradient;

		internal BrushResource(IDocumentContext context, LinearGradientBrush2 gradient)
			: base(context)
		{
			this.gradient = gradient;
		}

		internal override bxa.RecordKind GetResourceKind()
		{
			return bxa.RecordKind.Shading;
		}

		public override void WriteContent(ContentWriter writer)
		{
			PointF start = gradient.StartPoint();
			PointF end = gradient.EndPoint();
			writer.BeginObject(this);
			writer.BeginDictionary();
			writer.WriteRaw("/ShadingType 2\r\n/ColorSpace /DeviceRGB\r\n");
			writer.WriteRaw(string.Format(CultureInfo.InvariantCulture, "/Coords [{0} {1} {2} {3}]\r\n",
				Pdf.Writers.PdfWriter.FormatNumber(start.X), Pdf.Writers.PdfWriter.FormatNumber(start.Y),
				Pdf.Writers.PdfWriter.FormatNumber(end.X), Pdf.Writers.PdfWriter.FormatNumber(end.Y)));
			writer.WriteRaw("/Function << /FunctionType 2 /Domain [0 1] /C0 " + FormatColor(gradient.StartColor()) + " /C1 " + FormatColor(gradient.EndColor()) + " /N 1 >>\r\n");
			writer.WriteRaw("/Extend [true true]\r\n");
			writer.EndDictionary();
			writer.EndObject();
		}

		private static string FormatColor(Color color)
		{
			return string.Format(CultureInfo.InvariantCulture, "[{0} {1} {2}]",
				Pdf.Writers.PdfWriter.FormatNumber(color.R / 255f),
				Pdf.Writers.PdfWriter.FormatNumber(color.G / 255f),
				Pdf.Writers.PdfWriter.FormatNumber(color.B / 255f));
		}
	}
}
