/*
 * Writes the report's pictures as one XML element. WriteDocument opens the root, writes a layout
 * element and a shape-type element (with its formulas and lock), then makes one WriteShape call
 * per drawing object of the active rows, and finally closes the root and flushes. Each method
 * opens and closes its own elements, so the calls must nest in the order WriteDocument makes them.
 * Each shape's style gets a running number from shapeIndex, which starts at 1 and rises by one per
 * BuildStyle call. Several steps are skipped depending on what Config2.FeatureFlags.atbg returns
 * for the number each test passes.
 */
using System.Xml;

namespace Export3
{
	internal class XmlExporter
	{
		internal XmlExporter(Reporting.Export.ReportExporter exporter)
		{
			Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
			// Numbering starts at 1. BuildStyle writes the current value and then increments it,
			// so a second WriteDocument on the same instance continues from where the first
			// stopped.
			this.shapeIndex = 1;
			this.exporter = exporter;
			this.stateFlags = exporter.aket.Worksheets().GetStateFlags();
		}

		internal void WriteDocument(XmlTextWriter writer)
		{
			// When atbg(18804) is false nothing is written, not even the root element, and the
			// writer is not flushed.
			if (Config2.FeatureFlags.atbg(18804))
			{
				writer.WriteStartElement(Config2.FeatureFlags.atbh(431578));
				writer.WriteAttributeString(Config2.FeatureFlags.atbh(431588), Config2.FeatureFlags.atbh(431602), null, Config2.FeatureFlags.atbh(431608));
				writer.WriteAttributeString(Config2.FeatureFlags.atbh(431670), Config2.FeatureFlags.atbh(431684), null, Config2.FeatureFlags.atbh(431690));
				writer.WriteAttributeString(Config2.FeatureFlags.atbh(431772), Config2.FeatureFlags.atbh(431786), null, Config2.FeatureFlags.atbh(431792));
				// The layout and shape-type elements are written inside the root opened above and
				// before any shape.
				this.WriteShapeLayout(writer);
				this.WriteShapeType(writer);
				gl.ItemList list = this.exporter.akes.ActiveRows().GetDrawingObjects();
				for (int i = 0; i < list.Count; i++)
				{
					// The cast throws InvalidCastException if the list holds an item that is not a
					// PictureElement.
					Imaging.PictureElement picture = (Imaging.PictureElement)list.GetAt(i);
					this.WriteShape(writer, picture);
				}
				writer.WriteEndElement();
				// Flush pushes buffered output to the underlying stream and leaves the writer open
				// for the caller.
				writer.Flush();
			}
		}

		[Markup2.Flag(true)]
		private void WriteShapeLayout(XmlTextWriter writer)
		{
			writer.WriteStartElement(Config2.FeatureFlags.atbh(431872), null);
			writer.WriteAttributeString(Config2.FeatureFlags.atbh(431902), null, Config2.FeatureFlags.atbh(431916));
			writer.WriteStartElement(Config2.FeatureFlags.atbh(431928), null);
			writer.WriteAttributeString(Config2.FeatureFlags.atbh(431946), null, Config2.FeatureFlags.atbh(431960));
			writer.WriteAttributeString(Config2.FeatureFlags.atbh(431972), Config2.FeatureFlags.atbh(431984));
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		[Markup2.Flag(true)]
		private void WriteShapeType(XmlTextWriter writer)
		{
			// When atbg(18808) is true, the whole shape-type element is left out, including its
			// formulas and its lock.
			if (Config2.FeatureFlags.atbg(18808))
			{
				return;
			}
			writer.WriteStartElement(Config2.FeatureFlags.atbh(431990), null);
			// XmlTextWriter accepts attributes only directly after WriteStartElement. They must
			// stay before the child element written below, or the writer throws
			// InvalidOperationException.
			writer.WriteAttributeString(Config2.FeatureFlags.atbh(432016), Config2.FeatureFlags.atbh(432024));
			writer.WriteAttributeString(Config2.FeatureFlags.atbh(432048), Config2.FeatureFlags.atbh(432070));
			writer.WriteAttributeString(Config2.FeatureFlags.atbh(432096), null, Config2.FeatureFlags.atbh(432110));
			writer.WriteAttributeString(Config2.FeatureFlags.atbh(432118), null, Config2.FeatureFlags.atbh(432154));
			writer.WriteAttributeString(Config2.FeatureFlags.atbh(432160), Config2.FeatureFlags.atbh(432172));
			writer.WriteAttributeString(Config2.FeatureFlags.atbh(432220), Config2.FeatureFlags.atbh(432236));
			writer.WriteAttributeString(Config2.FeatureFlags.atbh(432242), Config2.FeatureFlags.atbh(432260));
			writer.WriteStartElement(Config2.FeatureFlags.atbh(432266), null);
			writer.WriteAttributeString(Config2.FeatureFlags.atbh(432286), Config2.FeatureFlags.atbh(432308));
			writer.WriteEndElement();
			this.WriteFormulas(writer);
			writer.WriteStartElement(Config2.FeatureFlags.atbh(432322), null);
			writer.WriteAttributeString(Config2.FeatureFlags.atbh(432338), null, Config2.FeatureFlags.atbh(432368));
			writer.WriteAttributeString(Config2.FeatureFlags.atbh(432374), Config2.FeatureFlags.atbh(432408));
			writer.WriteAttributeString(Config2.FeatureFlags.atbh(432414), null, Config2.FeatureFlags.atbh(432444));
			writer.WriteEndElement();
			// Passing true selects the attribute meant for the shape type. WriteShape passes false
			// for each picture.
			this.WriteLock(writer, true);
			writer.WriteEndElement();
		}

		[Markup2.Flag(true)]
		private void WriteLock(XmlTextWriter writer, bool isShapeType)
		{
			writer.WriteStartElement(Config2.FeatureFlags.atbh(432456), null);
			writer.WriteAttributeString(Config2.FeatureFlags.atbh(432472), null, Config2.FeatureFlags.atbh(432486));
			// Both branches write the shared first attribute and then one of two fixed attributes,
			// so the element always carries exactly two attributes.
			if (isShapeType)
			{
				writer.WriteAttributeString(Config2.FeatureFlags.atbh(432498), Config2.FeatureFlags.atbh(432524));
			}
			else
			{
				writer.WriteAttributeString(Config2.FeatureFlags.atbh(432530), Config2.FeatureFlags.atbh(432550));
			}
			writer.WriteEndElement();
		}

		private void WriteFormulas(XmlTextWriter writer)
		{
			// If atbg(18812) is true, the container and all twelve formulas are omitted, while the
			// rest of the shape type is still written.
			if (Config2.FeatureFlags.atbg(18812))
			{
				return;
			}
			writer.WriteStartElement(Config2.FeatureFlags.atbh(432556), null);
			// Each call adds one child element holding a single equation attribute, in the order
			// listed here.
			this.WriteFormula(writer, Config2.FeatureFlags.atbh(432580));
			this.WriteFormula(writer, Config2.FeatureFlags.atbh(432642));
			this.WriteFormula(writer, Config2.FeatureFlags.atbh(432666));
			this.WriteFormula(writer, Config2.FeatureFlags.atbh(432690));
			this.WriteFormula(writer, Config2.FeatureFlags.atbh(432716));
			this.WriteFormula(writer, Config2.FeatureFlags.atbh(432768));
			this.WriteFormula(writer, Config2.FeatureFlags.atbh(432822));
			this.WriteFormula(writer, Config2.FeatureFlags.atbh(432846));
			this.WriteFormula(writer, Config2.FeatureFlags.atbh(432872));
			this.WriteFormula(writer, Config2.FeatureFlags.atbh(432924));
			this.WriteFormula(writer, Config2.FeatureFlags.atbh(432956));
			this.WriteFormula(writer, Config2.FeatureFlags.atbh(433010));
			writer.WriteEndElement();
		}

		[Markup2.Flag(true)]
		private void WriteFormula(XmlTextWriter writer, string equation)
		{
			writer.WriteStartElement(Config2.FeatureFlags.atbh(433044), null);
			writer.WriteAttributeString(Config2.FeatureFlags.atbh(433054), equation);
			writer.WriteEndElement();
		}

		private void WriteShape(XmlTextWriter writer, Imaging.PictureElement picture)
		{
			// When atbg(18816) is false the picture is skipped entirely and BuildStyle is not
			// called, so shapeIndex does not advance for it.
			if (Config2.FeatureFlags.atbg(18816))
			{
				writer.WriteStartElement(Config2.FeatureFlags.atbh(433064), null);
				writer.WriteAttributeString(Config2.FeatureFlags.atbh(433082), picture.GetTypeName());
				writer.WriteAttributeString(Config2.FeatureFlags.atbh(433090), Config2.FeatureFlags.atbh(433102));
				// BuildStyle runs here, while attributes are still allowed, and advances
				// shapeIndex as a side effect.
				writer.WriteAttributeString(Config2.FeatureFlags.atbh(433128), this.BuildStyle(picture));
				writer.WriteStartElement(Config2.FeatureFlags.atbh(433142), null);
				// The relation id is looked up by the picture's image index in exporter.akfe.akoe
				// and cast to string. The cast throws if that entry holds another type.
				string relationId = (string)this.exporter.akfe.akoe[picture.GetImageIndex()];
				writer.WriteAttributeString(Config2.FeatureFlags.atbh(433168), null, relationId);
				// Each crop side is written only when it is positive, scaled by 65536 and followed
				// by a fixed suffix. For example, a top crop of 0.25 becomes 16384; a crop of zero
				// produces no attribute.
				if (picture.GetAdjustmentHost().GetCropTop() > 0.0)
				{
					writer.WriteAttributeString(Config2.FeatureFlags.atbh(433186), Converters2.EnumTextMapper.FormatDouble(picture.GetAdjustmentHost().GetCropTop() * 65536.0) + Config2.FeatureFlags.atbh(433204));
				}
				if (picture.GetAdjustmentHost().GetCropBottom() > 0.0)
				{
					writer.WriteAttributeString(Config2.FeatureFlags.atbh(433210), Converters2.EnumTextMapper.FormatDouble(picture.GetAdjustmentHost().GetCropBottom() * 65536.0) + Config2.FeatureFlags.atbh(433234));
				}
				if (picture.GetAdjustmentHost().GetCropLeft() > 0.0)
				{
					writer.WriteAttributeString(Config2.FeatureFlags.atbh(433240), Converters2.EnumTextMapper.FormatDouble(picture.GetAdjustmentHost().GetCropLeft() * 65536.0) + Config2.FeatureFlags.atbh(433260));
				}
				if (picture.GetAdjustmentHost().GetCropRight() > 0.0)
				{
					writer.WriteAttributeString(Config2.FeatureFlags.atbh(433266), Converters2.EnumTextMapper.FormatDouble(picture.GetAdjustmentHost().GetCropRight() * 65536.0) + Config2.FeatureFlags.atbh(433288));
				}
				writer.WriteEndElement();
				// The lock element follows the closed image child and sits inside the shape
				// element before that element is closed.
				this.WriteLock(writer, false);
				writer.WriteEndElement();
			}
		}

		private string BuildStyle(bwf.DrawingObject shape)
		{
			// When atbg(18820) is true the style attribute receives null and the shape counter
			// stays unchanged.
			if (Config2.FeatureFlags.atbg(18820))
			{
				return null;
			}
			// Left and top enter the concatenation as they are, while width and height pass
			// through FormatInt first. Fixed text pieces separate the values, and shapeIndex sits
			// between the last two of them.
			object[] parts = new object[]
			{
				Config2.FeatureFlags.atbh(433294),
				shape.GetLeft(),
				Config2.FeatureFlags.atbh(433358),
				shape.GetTop(),
				Config2.FeatureFlags.atbh(433390),
				Converters2.EnumTextMapper.FormatInt(shape.GetWidth()),
				Config2.FeatureFlags.atbh(433412),
				Converters2.EnumTextMapper.FormatInt(shape.GetHeight()),
				Config2.FeatureFlags.atbh(433436),
				this.shapeIndex,
				Config2.FeatureFlags.atbh(433462)
			};
			string result = string.Concat(parts);
			// The increment comes after Concat, so the first styled shape gets 1, the second gets
			// 2, and so on.
			this.shapeIndex++;
			return result;
		}

		private Reporting.Export.ReportExporter exporter;

		private int stateFlags;

		private int shapeIndex;
	}
}
