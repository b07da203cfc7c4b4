/*
 * Writes one page of map XML through a ContentStreamWriter, with ReportSource supplying names,
 * fonts, ids and character filtering. WritePageHeader must come first: it opens the Map root and a
 * Nodes element, and WritePageFooter closes both. Between them, shapes, images and text runs are
 * written as child elements. BeginClipping and EndClipping must be paired, and so must
 * WriteShapeGroup and EndGroup, because WriteShapeGroup leaves its Node open for nested content.
 * Most writers return without output when FeatureFlags.atbg is true for their own id.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using SvgWriters;
using BrushWriters;
using bls;
using bsn;
using cfc;
using Config2;
using cqx;
using ByteUtils;
using Curves;
using FontMetrics;
using Fonts2;
using FormatHelpers;
using XmlOutput;
using Formatting2;
using Images;
using Labels2;
using PathWriting;
using ShapeChecks;
using SvgExport2;
using wc;
using xe;
using zw;

// ReSharper disable AccessToStaticMemberViaDerivedType

namespace Exporting;

internal class ContentWriter
{
	/// <summary>
	/// Set by BeginClipping so that EndClipping closes a shape only when ClipHelper actually opened
	/// one. A second BeginClipping before EndClipping overwrites the value.
	/// </summary>
	private bool clipping;
	private readonly ReportSource source;
	private readonly ContentStreamWriter writer;
	/// <summary>
	/// Decides whether the root is a document or an element, whether version attributes and the
	/// name comment are written, and which tag FormatHyperlink uses.
	/// </summary>
	private readonly bool extendedData;

	internal ContentWriter(ReportSource inputValues, ContentStreamWriter xml, bool writeExtendedData)
	{
		source = inputValues;
		writer = xml;
		extendedData = writeExtendedData;
	}

	internal void WritePageHeader(int count, float dpiX, float dpiY)
	{
		if (FeatureFlags.atbg(13924))
		{
			return;
		}
		// The header uses StartDocument or StartElement, and WritePageFooter must close with the matching EndDocument or EndElement.
		// The flag is readonly, so both sides always agree.
		if (extendedData)
		{
			writer.StartDocument("Map");
		}
		else
		{
			writer.StartElement("Map");
		}
		if (extendedData)
		{
			writer.WriteAttribute("Version", "3.0");
			writer.WriteAttribute("MinimumVersion", "3.0");
		}
		writer.WriteAttribute("Id", "m0000");
		writer.WriteAttribute("DpiX", SvgFormat.FormatLength(dpiX));
		writer.WriteAttribute("DpiY", SvgFormat.FormatLength(dpiY));
		writer.WriteAttribute("PointCount", $"{count}");
		// The comment is written only in extended mode, and only when IsNonEmpty accepts the map name.
		if (ConversionHelper.IsNonEmpty(source.ResourceTable().Title()) && extendedData)
		{
			writer.Writer().WriteComment($"Imported Map Name: {source.ResourceTable().Title()}");
		}
		writer.StartElement("Nodes");
		Matrix matrix = new Matrix();
		// Scales both axes by about 4/3 inside Nodes, so a child point at (3, 3) ends up at (4,
		// 4).
		matrix.Scale(1.3333334f, 1.3333334f, MatrixOrder.Prepend);
		writer.WriteAttribute("Transform", SvgFormat.FormatMatrix(matrix));
	}

	internal void WritePageFooter()
	{
		writer.EndElement();
		if (extendedData)
		{
			writer.EndDocument();
		}
		else
		{
			writer.EndElement();
		}
	}

	internal void WriteShapeGroup(DrawingGroup mapTreeNode)
	{
		if (FeatureFlags.atbg(13928))
		{
			return;
		}
		writer.StartElement("Node");
		if (mapTreeNode.GetLink() != null)
		{
			writer.WriteAttribute("URL", FormatHyperlink(mapTreeNode.GetLink()));
		}
		if (mapTreeNode.imethod_0() != null)
		{
			writer.WriteAttribute("Arrow", SvgFormat.FormatMatrix(mapTreeNode.imethod_0()));
		}
		if (ShapeQueries.HasFill(mapTreeNode))
		{
			if (mapTreeNode.imethod_1() != null && mapTreeNode.imethod_1().GetChildren().Count > 0)
			{
				ArrayList arrayList = mapTreeNode.imethod_1().GetChildren();
				BezierFigure figure = (BezierFigure)arrayList[0];
				// Only the first child's anchor is checked. For an anchor such as (2E7, 0), the
				// Node keeps its URL and Arrow attributes but gets no Points, and EndGroup still
				// closes it.
				if (Math.Abs(figure.GetAnchor().X) > 1E+07 || Math.Abs(figure.GetAnchor().Y) > 1E+07)
				{
					return;
				}
			}
			PathDataWriter pathWriter = new PathDataWriter();
			writer.WriteAttribute("Points", pathWriter.ConvertPath(mapTreeNode.imethod_1(), true));
		}
	}

	internal void EndGroup()
	{
		writer.EndElement();
	}

	internal void BeginClipping(BoundedShape bounds)
	{
		clipping = ClipHelper.WriteShape(writer, source, bounds);
	}

	internal void EndClipping()
	{
		if (clipping)
		{
			ClipHelper.CloseShape(writer);
		}
	}

	internal void WriteImage(ImageElement areaNode)
	{
		if (FeatureFlags.atbg(13932))
		{
			return;
		}
		writer.StartElement("Node");
		if (areaNode.Mapping() != null)
		{
			writer.WriteAttribute("URL", FormatHyperlink(areaNode.Mapping()));
		}
		// The outline rectangle comes from Location and Size, while the image fill below uses
		// Bounds separately.
		BoundedShape value = BoundedShape.CreateRectangle(new RectangleF(areaNode.Location(), areaNode.Size()));
		PathDataWriter pathWriter = new PathDataWriter();
		writer.WriteAttribute("Rectangle", pathWriter.ConvertPath(value, false));
		writer.StartElement("Content");
		// The two EndElement calls that follow close Content and then Node. An image Node is
		// therefore complete here and needs no EndGroup.
		ImageDrawer.WriteImageFill(writer, source, areaNode.Data(), areaNode.Bounds(), WrapMode.Clamp, null);
		writer.EndElement();
		writer.EndElement();
	}

	internal void WriteTextRun(TextBlock textBoxObject)
	{
		if (FeatureFlags.atbg(13936))
		{
			return;
		}
		string text = writer.SanitizeText(textBoxObject.Text);
		TextMetrics2 font = FontManager.GetFont(textBoxObject.GetFontDescriptor().GetFamilyName(), textBoxObject.GetFontDescriptor().GetStyle(), false);
		text = source.FilterCharacters(font, text);
		// If IsNonEmpty rejects the converted text, no T element is written.
		if (!ConversionHelper.IsNonEmpty(text))
		{
			return;
		}
		// Text that begins with "PAGE" gets a marker prefix, so "PAGE 3" becomes "[.PAGE]PAGE 3".
		text = (text.StartsWith("PAGE") ? "[.PAGE]" + text : text);
		writer.StartElement("T");
		writer.WriteAttribute("Left", InvariantFormat.FormatSingleExtended(textBoxObject.GetOrigin().X));
		writer.WriteAttribute("Top", InvariantFormat.FormatSingleExtended(textBoxObject.GetOrigin().Y));
		writer.WriteAttribute("Text", text);
		// The color falls back from the fore color to the outline color and then to black when
		// both are empty.
		Color color = textBoxObject.GetForeColor().IsEmpty ? (textBoxObject.GetOutlineColor().IsEmpty ? Color.Black : textBoxObject.GetOutlineColor()) : textBoxObject.GetForeColor();
		writer.WriteAttribute("BackColor", SvgFormat.FormatColorValue(color));
		writer.WriteAttribute("MaxWidth", InvariantFormat.FormatSingleExtended(textBoxObject.GetFontDescriptor().GetSize()));
		font = FontManager.GetFont(textBoxObject.GetFontDescriptor().GetFamilyName(), textBoxObject.GetFontDescriptor().GetStyle(), false);
		string value = source.ResolveFontName(font);
		writer.WriteAttribute("Font", value);
		// The Format attribute is skipped when GetFormatFlags returns "", which happens when the
		// system font style matches.
		string value2 = GetFormatFlags(textBoxObject.GetFontDescriptor());
		if (ConversionHelper.IsNonEmpty(value2))
		{
			writer.WriteAttribute("Format", value2);
		}
		if (textBoxObject.imethod_0() != null)
		{
			writer.WriteAttribute("Arrow", SvgFormat.FormatMatrix(textBoxObject.imethod_0()));
		}
		if (textBoxObject.imethod_1() != null)
		{
			PathDataWriter pathWriter = new PathDataWriter();
			writer.WriteAttribute("Points", pathWriter.ConvertPath(textBoxObject.imethod_1(), true));
		}
		if (textBoxObject.GetLink() != null)
		{
			writer.WriteAttribute("IconUrl", FormatHyperlink(textBoxObject.GetLink()));
		}
		writer.EndElement();
	}

	/// <summary>
	/// Returns "" unless method_4().Style differs from GetStyle(). Each non-empty result ends with a
	/// comma, e.g. "UH,".
	/// </summary>
	private static string GetFormatFlags(FontDescriptor placeholderStyle)
	{
		string text = "";
		if (placeholderStyle.GetSystemFont().Style != placeholderStyle.GetStyle())
		{
			// When both decorations are set, the combined string is written in place of "UH,SH,".
			if (placeholderStyle.IsUnderline() && placeholderStyle.IsStrikeout())
			{
				text = "IB,U-,S-,";
			}
			else if (placeholderStyle.IsUnderline())
			{
				text = "UH,";
			}
			else if (placeholderStyle.IsStrikeout())
			{
				text = "SH,";
			}
		}
		return text;
	}

	private string FormatHyperlink(LabeledRect hyperlink)
	{
		// A label without a prefix is returned unchanged. A prefixed label is passed through GetNamedId
		// and tagged according to extendedData.
		if (!hyperlink.HasPrefix())
		{
			return hyperlink.Label();
		}
		// With extendedData and a resolved id X, the result is "[Global]:[External]:X". Otherwise
		// it is "[FileLoc]:X".
		return string.Format(extendedData ? "[Global]:[External]:{0}" : "[FileLoc]:{0}", source.GetNamedId(hyperlink.Label()));
	}
}

// ReSharper restore AccessToStaticMemberViaDerivedType
