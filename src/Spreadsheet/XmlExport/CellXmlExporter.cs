/*
 * Writes one drawing object of a worksheet as nested XML through an XmlTextWriter. WriteCell is
 * the usual entry point: unless the item is nested, it opens a wrapper element chosen by the
 * anchor type and writes the anchor position. It then calls the graphic-frame, picture, group and
 * shape writers, which each test the kind or shape type before writing, and ends with client data.
 * WriteCellRecord is a second entry point that writes a record shape built from record properties
 * and label text. The writers share the instance fields (item, shape, prefix, horizontalDpi,
 * overrides); many first check a Config2.FeatureFlags.IsSet id, and many write a raw XML override
 * string in place of output built from the shape.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Xml;

namespace Spreadsheet.XmlExport
{
	internal partial class CellXmlExporter
	{
		/// <summary>
		/// Supplies the anchor type, nesting flag, context workbook, relationship and hyperlink ids
		/// and shape id used across the writers.
		/// </summary>
		private bgb.ItemWrapper item;
		/// <summary>
		/// Written as an attribute on the wrapper element, and only for the RelativeSize anchor, in
		/// both entry points.
		/// </summary>
		private string shapeId;
		private string extraId;
		/// <summary>
		/// Used for every PixelsToEmu call in the anchor writers, for both axes there;
		/// WriteTransform uses it only for x and width and reads a vertical DPI from the workbook
		/// screen.
		/// </summary>
		private int horizontalDpi;
		/// <summary>
		/// Most writers branch on its kind or shape type; it is cast to Grouping.ShapeGroup or
		/// Connectors.Connector only after the matching kind or group check.
		/// </summary>
		private bwf.DrawingObject shape;
		private string extraName;
		/// <summary>
		/// Prepended to the names of the outer shape-level elements (shape, picture, group,
		/// property and non-visual blocks) but not to the inner child elements.
		/// </summary>
		private string prefix;
		/// <summary>
		/// Source of raw XML overrides; when it or its Settings is null, GetOverride returns null
		/// and IsDefault returns true, so output is built from the shape.
		/// </summary>
		private Selection.FieldSelection overrides;
		/// <summary>
		/// Handed to the ItemWrapper of each group child in WriteGroup.
		/// </summary>
		private global::Export.ExportWriter exportWriter;

		/// <summary>
		/// Nested objects (group children) skip the wrapper, anchor and client data, so inside a
		/// parent group only their content element appears. The four content writers always run in
		/// sequence, and each returns without output unless its own kind or shape-type test passes.
		/// </summary>
		internal void WriteCell(XmlTextWriter writer)
		{
			// When IsSet(21852) is true nothing is written, not even the wrapper element.
			if (Config2.FeatureFlags.IsSet(21852))
			{
				return;
			}
			if (!item.IsNested)
			{
				// The anchor type picks the wrapper element name; any type not listed, TwoCell
				// included, falls to the default name, and the same mapping decides which writer
				// WriteAnchor calls.
				switch (item.Anchor)
				{
					case su.AnchorType.Absolute:
						writer.WriteStartElement(Config2.FeatureFlags.GetString(550074));
						break;
					case su.AnchorType.RelativeSize:
						writer.WriteStartElement(Config2.FeatureFlags.GetString(550114));
						writer.WriteAttributeString(Config2.FeatureFlags.GetString(550152), shapeId);
						break;
					case su.AnchorType.OneCell:
						writer.WriteStartElement(Config2.FeatureFlags.GetString(550174));
						break;
					default:
						writer.WriteStartElement(Config2.FeatureFlags.GetString(550036));
						break;
				}
				// The edit-mode attribute is written only for a TwoCell anchor whose edit mode
				// differs from yg.Direction.TwoCell; a GraphicFrame with an Absolute anchor is
				// excluded as well.
				if (shape.GetKind() != bwq.ItemKind.GraphicFrame || item.Anchor != su.AnchorType.Absolute)
				{
					// This attribute has to come before WriteAnchor, because XmlTextWriter rejects
					// an attribute once a child element of the open element has started.
					if (item.Anchor == su.AnchorType.TwoCell && shape.GetEditMode() != yg.Direction.TwoCell)
					{
						string editAs = Converters2.EnumTextMapper.FormatDirection(shape.GetEditMode());
						writer.WriteAttributeString(Config2.FeatureFlags.GetString(550212), editAs);
					}
				}
				// The anchor position goes first inside the wrapper, before the content element
				// and the client data.
				WriteAnchor(writer);
			}
			// Writer order sets the order of elements in the output; moving a call moves its
			// element.
			WriteGraphicFrame(writer);
			WritePicture(writer);
			WriteGroup(writer);
			WriteShape(writer);
			if (!item.IsNested)
			{
				// WriteEndElement after the client data closes the wrapper opened by the switch,
				// so it must stay paired with that start element.
				WriteClientData(writer);
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes only when IsSet(21856) is true, the reverse of WriteCell's guard. The wrapper,
		/// edit-mode attribute, anchor and client data follow the same rules as in WriteCell, with
		/// element names looked up by other ids, and the content is always the record shape form
		/// whatever the object kind.
		/// </summary>
		internal void WriteCellRecord(XmlTextWriter writer)
		{
			if (Config2.FeatureFlags.IsSet(21856))
			{
				if (!item.IsNested)
				{
					switch (item.Anchor)
					{
						case su.AnchorType.Absolute:
							writer.WriteStartElement(Config2.FeatureFlags.GetString(550266));
							break;
						case su.AnchorType.RelativeSize:
							writer.WriteStartElement(Config2.FeatureFlags.GetString(550306));
							writer.WriteAttributeString(Config2.FeatureFlags.GetString(550344), shapeId);
							break;
						case su.AnchorType.OneCell:
							writer.WriteStartElement(Config2.FeatureFlags.GetString(550366));
							break;
						default:
							writer.WriteStartElement(Config2.FeatureFlags.GetString(550228));
							break;
					}
					if (shape.GetKind() != bwq.ItemKind.GraphicFrame || item.Anchor != su.AnchorType.Absolute)
					{
						if (item.Anchor == su.AnchorType.TwoCell && shape.GetEditMode() != yg.Direction.TwoCell)
						{
							string editAs = Converters2.EnumTextMapper.FormatDirection(shape.GetEditMode());
							writer.WriteAttributeString(Config2.FeatureFlags.GetString(550404), editAs);
						}
					}
					WriteAnchor(writer);
				}
				WriteShapeRecord(writer);
				if (!item.IsNested)
				{
					WriteClientData(writer);
					writer.WriteEndElement();
				}
			}
		}

		/// <summary>
		/// Writes a group element holding its non-visual block, its shape properties and one
		/// element per child. Each child runs through a new CellXmlExporter over a fresh
		/// ItemWrapper marked IsNested, so children write no anchor or client data and groups
		/// inside groups recurse the same way.
		/// </summary>
		private void WriteGroup(XmlTextWriter writer)
		{
			if (Config2.FeatureFlags.IsSet(21860))
			{
				return;
			}
			if (shape.GetKind() != bwq.ItemKind.Group)
			{
				return;
			}
			writer.WriteStartElement(prefix + Config2.FeatureFlags.GetString(550420));
			WriteGroupNonVisual(writer);
			WriteShapeProperties(writer);
			// The cast depends on the Group kind check above; a shape of another kind never
			// reaches it.
			Grouping.ShapeGroup group = (Grouping.ShapeGroup)shape;
			bwf.DrawingObject[] children = group.GetChildArray();
			foreach (bwf.DrawingObject child in children)
			{
				// IsNested must be set before the child's WriteCell runs; left false, the child
				// would open its own anchor wrapper and client data inside the group.
				bgb.ItemWrapper childItem = new bgb.ItemWrapper(exportWriter, child);
				childItem.IsNested = true;
				CellXmlExporter exporter = new CellXmlExporter(childItem);
				exporter.WriteCell(writer);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Common non-visual properties come first, then either a raw NonVisualShape override or a
		/// built element whose lock child gets an attribute only when the shape is locked.
		/// </summary>
		private void WriteGroupNonVisual(XmlTextWriter writer)
		{
			writer.WriteStartElement(prefix + Config2.FeatureFlags.GetString(550436));
			WriteNonVisualProperties(writer);
			string text = GetOverride(cax.DirtyFlags.NonVisualShape);
			// The raw override replaces the whole built sub-element, not just its attributes.
			if (text != null)
			{
				writer.WriteRaw(text);
			}
			else
			{
				writer.WriteStartElement(prefix + Config2.FeatureFlags.GetString(550460));
				writer.WriteStartElement(Config2.FeatureFlags.GetString(550486));
				if (shape.IsLocked())
				{
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(550514), Config2.FeatureFlags.GetString(550546));
				}
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		[Markup2.Flag(true)]
		private void WriteClientData(XmlTextWriter writer)
		{
			if (item.Anchor == su.AnchorType.RelativeSize)
			{
				return;
			}
			string text = GetOverride(cax.DirtyFlags.ClientData);
			if (text != null)
			{
				writer.WriteRaw(text);
				return;
			}
			writer.WriteStartElement(Config2.FeatureFlags.GetString(550552));
			if (!shape.GetLocksWithSheet())
			{
				writer.WriteAttributeString(Config2.FeatureFlags.GetString(550584), Config2.FeatureFlags.GetString(550618));
			}
			if (!shape.GetPrintsWithSheet())
			{
				writer.WriteAttributeString(Config2.FeatureFlags.GetString(550624), Config2.FeatureFlags.GetString(550660));
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// The test reads the shape field. It returns true only when the owner's override settings
		/// have UseConnectorElements on and the shape is a Line kind or one of the listed line and
		/// connector shape types; a null Owner, Overrides or Settings gives false.
		/// </summary>
		private bool IsConnectorShape(bwf.DrawingObject candidate)
		{
			if (shape.Owner != null && shape.Owner.Overrides != null && shape.Owner.Overrides.Settings != null && shape.Owner.Overrides.Settings.UseConnectorElements)
			{
				if (shape.GetKind() == bwq.ItemKind.Line)
				{
					return true;
				}
				switch (shape.GetShapeType())
				{
					case xm.ControlSize.Line:
					case xm.ControlSize.StraightConnector1:
					case xm.ControlSize.BentConnector2:
					case xm.ControlSize.BentConnector3:
					case xm.ControlSize.BentConnector4:
					case xm.ControlSize.BentConnector5:
					case xm.ControlSize.CurvedConnector2:
					case xm.ControlSize.CurvedConnector3:
					case xm.ControlSize.CurvedConnector4:
					case xm.ControlSize.CurvedConnector5:
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Pictures are left to WritePicture. This writes the shape element for Connector kinds,
		/// for shapes that EnumTextMapper.ShouldRetry accepts, and for non-group shapes whose type
		/// is NotPrimitive, which WriteGeometry writes as path data.
		/// </summary>
		private void WriteShape(XmlTextWriter writer)
		{
			if (Config2.FeatureFlags.IsSet(21864))
			{
				return;
			}
			if (shape.GetKind() == bwq.ItemKind.Picture)
			{
				return;
			}
			if (shape.GetKind() == bwq.ItemKind.Connector || Converters2.EnumTextMapper.ShouldRetry(shape) || (shape.GetKind() != bwq.ItemKind.Group && shape.GetShapeType() == xm.ControlSize.NotPrimitive))
			{
				// Connector form changes the element name here and in WriteShapeNonVisual and
				// drops the text body; both places repeat the same test, so they agree as long as
				// the shape and owner settings do not change between the calls.
				bool isConnector = IsConnectorShape(shape);
				if (isConnector)
				{
					writer.WriteStartElement(prefix + Config2.FeatureFlags.GetString(550666));
				}
				else
				{
					writer.WriteStartElement(prefix + Config2.FeatureFlags.GetString(550682));
				}
				// Macro attributes must come first because they belong to the element just opened;
				// after any child element starts, the writer refuses attributes.
				WriteMacroAttributes(writer);
				WriteShapeNonVisual(writer);
				WriteShapeProperties(writer);
				WriteStyle(writer);
				if (!isConnector)
				{
					WriteTextBody(writer);
				}
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Record form of a shape, used only by WriteCellRecord: the same macro attributes and
		/// non-visual block as WriteShape, then record shape properties and a body built from
		/// record properties and label text.
		/// </summary>
		private void WriteShapeRecord(XmlTextWriter writer)
		{
			writer.WriteStartElement(prefix + Config2.FeatureFlags.GetString(550692));
			WriteMacroAttributes(writer);
			WriteShapeNonVisual(writer);
			WriteRecordShapeProperties(writer);
			WriteRecordBody(writer);
			writer.WriteEndElement();
		}

		[Markup2.Flag(true)]
		private void WriteStyle(XmlTextWriter writer)
		{
			if (Config2.FeatureFlags.IsSet(21868))
			{
				return;
			}
			App.Outline.OutlineSettings references = shape.GetStyleReferences();
			if (references == null)
			{
				return;
			}
			writer.WriteStartElement(prefix + Config2.FeatureFlags.GetString(550702));
			writer.WriteStartElement(Config2.FeatureFlags.GetString(550718));
			writer.WriteAttributeString(Config2.FeatureFlags.GetString(550736), references.ValueOne.Index);
			XmlExport3.ElementWriter.WriteColorRef(writer, references.ValueOne.ColorRef, -1, item.Context.Workbook);
			writer.WriteEndElement();
			writer.WriteStartElement(Config2.FeatureFlags.GetString(550746));
			writer.WriteAttributeString(Config2.FeatureFlags.GetString(550768), references.ValueThree.Index);
			XmlExport3.ElementWriter.WriteColorRef(writer, references.ValueThree.ColorRef, -1, item.Context.Workbook);
			writer.WriteEndElement();
			writer.WriteStartElement(Config2.FeatureFlags.GetString(550778));
			writer.WriteAttributeString(Config2.FeatureFlags.GetString(550804), references.ValueFour.Index);
			XmlExport3.ElementWriter.WriteColorRef(writer, references.ValueFour.ColorRef, -1, item.Context.Workbook);
			writer.WriteEndElement();
			writer.WriteStartElement(Config2.FeatureFlags.GetString(550814));
			writer.WriteAttributeString(Config2.FeatureFlags.GetString(550836), references.ValueTwo.Index);
			XmlExport3.ElementWriter.WriteColorRef(writer, references.ValueTwo.ColorRef, -1, item.Context.Workbook);
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes only when IsSet(21872) is true. Connector form changes the outer element name,
		/// and it writes no inner element unless a NonVisualShape override supplies raw XML. For
		/// other shapes, a Connector kind adds one attribute to the inner element and one to its
		/// lock child, and locking adds another to the lock child.
		/// </summary>
		private void WriteShapeNonVisual(XmlTextWriter writer)
		{
			if (Config2.FeatureFlags.IsSet(21872))
			{
				if (IsConnectorShape(shape))
				{
					writer.WriteStartElement(prefix + Config2.FeatureFlags.GetString(550846));
				}
				else
				{
					writer.WriteStartElement(prefix + Config2.FeatureFlags.GetString(550870));
				}
				WriteNonVisualProperties(writer);
				string text = GetOverride(cax.DirtyFlags.NonVisualShape);
				if (text != null)
				{
					writer.WriteRaw(text);
				}
				else if (!IsConnectorShape(shape))
				{
					writer.WriteStartElement(prefix + Config2.FeatureFlags.GetString(550888));
					if (shape.GetKind() == bwq.ItemKind.Connector)
					{
						writer.WriteAttributeString(Config2.FeatureFlags.GetString(550908), Config2.FeatureFlags.GetString(550922));
					}
					writer.WriteStartElement(Config2.FeatureFlags.GetString(550928));
					if (shape.IsLocked())
					{
						writer.WriteAttributeString(Config2.FeatureFlags.GetString(550950), Config2.FeatureFlags.GetString(550982));
					}
					if (shape.GetKind() == bwq.ItemKind.Connector)
					{
						writer.WriteAttributeString(Config2.FeatureFlags.GetString(550988), Config2.FeatureFlags.GetString(551028));
					}
					writer.WriteEndElement();
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// A Connector kind builds its block with FormulaBlock.FromConnector and uses
		/// WriteFormulaLite when the content has no text but a positive font size, otherwise
		/// WriteFormulaPart; other kinds build from the text content. Null content writes one empty
		/// element instead, so unless IsSet(21876) returns early the body always gets a child.
		/// </summary>
		private void WriteTextContent(XmlTextWriter writer)
		{
			if (Config2.FeatureFlags.IsSet(21876))
			{
				return;
			}
			Shapes2.TextContent content = shape.GetTextContent();
			if (content != null)
			{
				blz.FormulaBlock body = null;
				if (shape.GetKind() == bwq.ItemKind.Connector)
				{
					body = blz.FormulaBlock.FromConnector((Connectors.Connector)(object)shape, item.Context.Workbook);
					if (content.GetText() == null && content.GetFontSize() > 0)
					{
						DesignerXml.LayoutXmlWriter.WriteFormulaLite(writer, body);
					}
					else
					{
						DesignerXml.LayoutXmlWriter.WriteFormulaPart(writer, body);
					}
				}
				else
				{
					body = blz.FormulaBlock.FromText(content, item.Context.Workbook);
					DesignerXml.LayoutXmlWriter.WriteFormulaPart(writer, body);
				}
			}
			else
			{
				writer.WriteElementString(Config2.FeatureFlags.GetString(551034), null);
			}
		}

		/// <summary>
		/// Writes only when IsSet(21880) is true. Inside the outer element come an optional colour
		/// element, then a properties element with size, style and scale attributes followed by
		/// line, fill, an optional effect block and font elements, and last the text element.
		/// </summary>
		private void WriteLabelText(XmlTextWriter writer)
		{
			if (Config2.FeatureFlags.IsSet(21880))
			{
				ccz.LabelText label = shape.GetLabelText();
				writer.WriteStartElement(Config2.FeatureFlags.GetString(551044));
				// A null from ToColorName means no colour element is written.
				string colorName = ccz.LabelText.ToColorName(label.GetColorIndex());
				if (colorName != null)
				{
					writer.WriteStartElement(Config2.FeatureFlags.GetString(551054));
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(551068), colorName);
					writer.WriteEndElement();
				}
				writer.WriteStartElement(Config2.FeatureFlags.GetString(551080));
				writer.WriteStartElement(Config2.FeatureFlags.GetString(551090));
				// The size is multiplied by 100, so size 11 gives 1100.
				writer.WriteAttributeString(Config2.FeatureFlags.GetString(551104), Converters2.EnumTextMapper.FormatInt(label.GetSize() * 100));
				if (label.IsBold())
				{
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(551112), Config2.FeatureFlags.GetString(551118));
				}
				if (label.IsItalic())
				{
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(551124), Config2.FeatureFlags.GetString(551130));
				}
				if (label.IsUnderlined())
				{
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(551136), Config2.FeatureFlags.GetString(551148));
				}
				// A scale below 1 writes half the size change, above 1 the full change, and
				// exactly 1 a fixed value, each under its own attribute name. With size 10, scale
				// 0.5 gives (int)(10 × 100 × −0.5 / 2) = −250 and scale 1.5 gives 10 × 100 × 0.5 =
				// 500.
				double scale = label.GetScale();
				if (scale < 1.0)
				{
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(551156), Converters2.EnumTextMapper.FormatInt((int)((double)label.GetSize() * 100.0 * (scale - 1.0) / 2.0)));
				}
				else if (scale == 1.0)
				{
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(551166), Config2.FeatureFlags.GetString(551176));
				}
				else
				{
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(551182), Converters2.EnumTextMapper.FormatInt((int)((double)label.GetSize() * 100.0 * (scale - 1.0))));
				}
				// Line and fill become children of the properties element; WriteFill may change
				// the shape's own fill before anything later reads it.
				WriteLine(writer);
				WriteFill(writer);
				FormatSettings.ObjectStyle style = shape.GetObjectStyle();
				// Only when IsFlipped is true, LeftInset and TopInset are treated as an x/y offset
				// from which a distance, an angle and an alignment are derived.
				if (style.IsFlipped())
				{
					writer.WriteStartElement(Config2.FeatureFlags.GetString(551192));
					writer.WriteStartElement(Config2.FeatureFlags.GetString(551218));
					double offsetX = style.LeftInset();
					double offsetY = style.TopInset();
					// The distance is the length of the offset vector, so offsets (3, 4) give 5,
					// which is then multiplied by EmuPerPoint and truncated.
					double distance = Math.Sqrt(offsetX * offsetX + offsetY * offsetY);
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(551244), Converters2.EnumTextMapper.FormatInt((int)(distance * DateSystem.DateConstants.EmuPerPoint)));
					string alignment = Config2.FeatureFlags.GetString(551256);
					double angle = 0.0;
					// The angle is moved into 0–360 by quadrant. (3, 4) gives atan(4/3) ≈ 53.13;
					// (3, −4) gives −53.13 + 360 = 306.87; (−3, 4) gives −53.13 + 180 = 126.87;
					// (−3, −4) gives 53.13 + 180 = 233.13 and also switches the alignment. A zero
					// x offset gives 90 for positive y and −90 otherwise, (0, 0) included.
					if (offsetX != 0.0)
					{
						angle = Math.Atan(offsetY / offsetX) / Math.PI * 180.0;
						if (offsetX > 0.0)
						{
							if (!(offsetY >= 0.0))
							{
								angle += 360.0;
							}
						}
						else if (offsetY >= 0.0)
						{
							angle += 180.0;
						}
						else
						{
							alignment = Config2.FeatureFlags.GetString(551266);
							angle += 180.0;
						}
					}
					else if (offsetY > 0.0)
					{
						angle = 90.0;
					}
					else
					{
						angle = -90.0;
					}
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(551274), Converters2.EnumTextMapper.FormatInt((int)(angle * DateSystem.DateConstants.AngleUnitsPerDegree)));
					// Scale attributes appear only when not 1.0, and the skew attribute only when
					// not 0; skew goes through atan into degrees, so skewX 1.0 gives 45 before
					// AngleUnitsPerDegree, and it also sets a new alignment.
					double scaleX = style.ScaleX();
					if (scaleX != 1.0)
					{
						writer.WriteAttributeString(Config2.FeatureFlags.GetString(551284), Converters2.EnumTextMapper.FormatInt((int)(scaleX * DateSystem.DateConstants.PercentUnit)));
					}
					double scaleY = style.ScaleY();
					if (scaleY != 1.0)
					{
						writer.WriteAttributeString(Config2.FeatureFlags.GetString(551292), Converters2.EnumTextMapper.FormatInt((int)(scaleY * DateSystem.DateConstants.PercentUnit)));
					}
					double skewX = style.SkewX();
					if (skewX != 0.0)
					{
						writer.WriteAttributeString(Config2.FeatureFlags.GetString(551300), Converters2.EnumTextMapper.FormatInt((int)(Math.Atan(skewX) / Math.PI * 180.0 * DateSystem.DateConstants.AngleUnitsPerDegree)));
						alignment = Config2.FeatureFlags.GetString(551308);
					}
					// The gap signs pick the alignment from a 3 × 3 table of positive, zero and
					// negative per axis; every case assigns a value, so this is the alignment the
					// attribute below receives.
					double gapX = style.GapX();
					double gapY = style.GapY();
					if (gapX > 0.0)
					{
						if (gapY > 0.0)
						{
							alignment = Config2.FeatureFlags.GetString(551316);
						}
						else if (gapY == 0.0)
						{
							alignment = Config2.FeatureFlags.GetString(551324);
						}
						else
						{
							alignment = Config2.FeatureFlags.GetString(551330);
						}
					}
					else if (gapX == 0.0)
					{
						if (gapY > 0.0)
						{
							alignment = Config2.FeatureFlags.GetString(551338);
						}
						else if (gapY == 0.0)
						{
							alignment = Config2.FeatureFlags.GetString(551344);
						}
						else
						{
							alignment = Config2.FeatureFlags.GetString(551354);
						}
					}
					else if (gapY > 0.0)
					{
						alignment = Config2.FeatureFlags.GetString(551360);
					}
					else if (gapY == 0.0)
					{
						alignment = Config2.FeatureFlags.GetString(551368);
					}
					else
					{
						alignment = Config2.FeatureFlags.GetString(551374);
					}
					if (alignment != "")
					{
						writer.WriteAttributeString(Config2.FeatureFlags.GetString(551382), alignment);
					}
					writer.WriteStartElement(Config2.FeatureFlags.GetString(551394));
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(551416), Converters2.EnumTextMapper.FormatHexColor(style.ShadowColor()));
					writer.WriteStartElement(Config2.FeatureFlags.GetString(551426));
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(551444), Converters2.EnumTextMapper.FormatInt((int)(style.Opacity() * DateSystem.DateConstants.PercentUnit)));
					writer.WriteEndElement();
					writer.WriteEndElement();
					writer.WriteEndElement();
					writer.WriteEndElement();
				}
				// A non-null font name is written twice, under two element names with the same
				// value.
				if (label.GetFontName() != null)
				{
					writer.WriteStartElement(Config2.FeatureFlags.GetString(551454));
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(551472), label.GetFontName());
					writer.WriteEndElement();
					writer.WriteStartElement(Config2.FeatureFlags.GetString(551492));
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(551504), label.GetFontName());
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
				// Every occurrence of one looked-up substring is removed from the label text
				// before it becomes the element's content.
				writer.WriteElementString(Config2.FeatureFlags.GetString(551524), label.GetText().Replace(Config2.FeatureFlags.GetString(551534), ""));
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// A raw TextBody override is written verbatim when IsDefault reports false; otherwise the
		/// body is built from body properties and text content, which also happens whenever there
		/// are no override settings.
		/// </summary>
		private void WriteTextBody(XmlTextWriter writer)
		{
			if (!IsDefault(cax.DirtyFlags.TextBody))
			{
				WriteRawPart(cax.DirtyFlags.TextBody, writer);
				return;
			}
			writer.WriteStartElement(prefix + Config2.FeatureFlags.GetString(551540));
			WriteBodyProperties(writer);
			WriteTextContent(writer);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Record counterpart of WriteTextBody with no override path: record properties, then label
		/// text.
		/// </summary>
		private void WriteRecordBody(XmlTextWriter writer)
		{
			writer.WriteStartElement(prefix + Config2.FeatureFlags.GetString(551558));
			WriteRecordProperties(writer);
			WriteLabelText(writer);
			writer.WriteEndElement();
		}

		[Markup2.Flag(true)]
		private void WriteBodyProperties(XmlTextWriter writer)
		{
			if (Config2.FeatureFlags.IsSet(21884))
			{
				writer.WriteStartElement(Config2.FeatureFlags.GetString(551576));
				if (shape.GetVerticalOverflow() != crl.BorderStyle2.Overflow)
				{
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(551596), Converters2.EnumTextMapper.GetLevelLabel(shape.GetVerticalOverflow()));
				}
				if (shape.GetHorizontalOverflow() != crl.BorderStyle2.Overflow)
				{
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(551624), Converters2.EnumTextMapper.GetLevelLabel(shape.GetHorizontalOverflow()));
				}
				string wrap = Config2.FeatureFlags.GetString(551652);
				Shapes2.TextContent content = shape.GetTextContent();
				if (content != null && !content.WrapText)
				{
					wrap = Config2.FeatureFlags.GetString(551668);
				}
				writer.WriteAttributeString(Config2.FeatureFlags.GetString(551680), wrap);
				Formatting11.FontFormat format = shape.GetTextFormat();
				if (!format.IsItalic())
				{
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(551692), Converters2.EnumTextMapper.FormatInt(format.GetLeftUnits()));
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(551704), Converters2.EnumTextMapper.FormatInt(format.GetWidthUnits()));
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(551716), Converters2.EnumTextMapper.FormatInt(format.GetTopUnits()));
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(551728), Converters2.EnumTextMapper.FormatInt(format.GetHeightUnits()));
				}
				if (content != null)
				{
					if (content.GetVerticalAlign() != rv.LineStyle.Horizontal)
					{
						string verticalText = Converters2.EnumTextMapper.GetOperandKindText(content.GetVerticalAlign());
						writer.WriteAttributeString(Config2.FeatureFlags.GetString(551740), verticalText);
					}
					if (content.GetLineSpacing() != lr.ChannelKind.Top)
					{
						string anchorText = Converters2.EnumTextMapper.FormatChannelText(content.GetLineSpacing());
						if (anchorText != null)
						{
							writer.WriteAttributeString(Config2.FeatureFlags.GetString(551756), anchorText);
						}
					}
				}
				// A bold format adds an empty child element; it has to be the last thing written,
				// because no attribute can follow a child.
				if (format.IsBold())
				{
					writer.WriteElementString(Config2.FeatureFlags.GetString(551768), null);
				}
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes only when IsSet(21888) is true: a properties element holding optional insets, a
		/// geometry element with adjustment guides and, when the options view reports
		/// FlagFillVisible, two further blocks built from ShapeOptionsView values.
		/// </summary>
		private void WriteRecordProperties(XmlTextWriter writer)
		{
			if (Config2.FeatureFlags.IsSet(21888))
			{
				writer.WriteStartElement(Config2.FeatureFlags.GetString(551794));
				writer.WriteAttributeString(Config2.FeatureFlags.GetString(551814), Config2.FeatureFlags.GetString(551840));
				writer.WriteAttributeString(Config2.FeatureFlags.GetString(551846), Config2.FeatureFlags.GetString(551858));
				Formatting11.FontFormat format = shape.GetTextFormat();
				if (!format.IsItalic())
				{
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(551870), Converters2.EnumTextMapper.FormatInt(format.GetLeftUnits()));
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(551882), Converters2.EnumTextMapper.FormatInt(format.GetWidthUnits()));
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(551894), Converters2.EnumTextMapper.FormatInt(format.GetTopUnits()));
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(551906), Converters2.EnumTextMapper.FormatInt(format.GetHeightUnits()));
				}
				// The bold child starts the element content, so every attribute of the properties
				// element has to come before it.
				if (format.IsBold())
				{
					writer.WriteElementString(Config2.FeatureFlags.GetString(551918), null);
				}
				writer.WriteStartElement(Config2.FeatureFlags.GetString(551944));
				// The preset name comes from GetCodeMessage on the shape type.
				writer.WriteAttributeString(Config2.FeatureFlags.GetString(551972), Converters2.EnumTextMapper.GetCodeMessage(shape.GetShapeType()));
				Handles4.ObjectTable adjustments = shape.GetObjectTable();
				// A null table counts as zero, so no guide list is written; otherwise the ten keys
				// 327 to 336 are scanned in order and each key with a value becomes one guide.
				int count = ((adjustments == null) ? 0 : adjustments.CountSlots());
				if (count > 0)
				{
					int index = 1;
					writer.WriteStartElement(Config2.FeatureFlags.GetString(551984));
					for (int key = 327; key <= 336; key++)
					{
						if (adjustments.HasValue(key))
						{
							int value = adjustments.ReadValue(key);
							writer.WriteStartElement(Config2.FeatureFlags.GetString(552002));
							// With more than one slot, each guide gets a fixed prefix plus a
							// running index counted over present keys only (1, 2, 3, …); with a
							// single slot one fixed name is used.
							if (count > 1)
							{
								writer.WriteAttributeString(Config2.FeatureFlags.GetString(552014), Config2.FeatureFlags.GetString(552026) + index);
							}
							else
							{
								writer.WriteAttributeString(Config2.FeatureFlags.GetString(552036), Config2.FeatureFlags.GetString(552048));
							}
							// The stored value is rescaled from 21600 to 100000 and given a
							// looked-up prefix: 10800 gives 10800 / 21600 × 100000 = 50000, 5400
							// gives 25000.
							writer.WriteAttributeString(Config2.FeatureFlags.GetString(552058), Config2.FeatureFlags.GetString(552070) + Converters2.EnumTextMapper.FormatInt((int)((double)value / 21600.0 * 100000.0)));
							writer.WriteEndElement();
							index++;
						}
					}
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
				ShapeAccess.ShapeOptionsView view = new ShapeAccess.ShapeOptionsView(shape);
				if (view.get_FlagFillVisible())
				{
					writer.WriteStartElement(Config2.FeatureFlags.GetString(552082));
					writer.WriteStartElement(Config2.FeatureFlags.GetString(552104));
					// The preset keeps its default unless the signs match: all three values
					// positive; positive MinimumWidth with zero MinimumHeight; zero width and
					// height; or a negative width with a negative height, which then picks by
					// whether MaximumWidth is positive.
					string preset = Config2.FeatureFlags.GetString(552124);
					double minimumWidth = view.get_MinimumWidth();
					double minimumHeight = view.get_MinimumHeight();
					double maximumWidth = view.get_MaximumWidth();
					if (minimumWidth > 0.0)
					{
						if (minimumHeight > 0.0)
						{
							if (maximumWidth > 0.0)
							{
								preset = Config2.FeatureFlags.GetString(552164);
							}
						}
						else if (minimumHeight == 0.0)
						{
							preset = Config2.FeatureFlags.GetString(552224);
						}
					}
					else if (minimumWidth == 0.0)
					{
						if (minimumHeight == 0.0)
						{
							preset = Config2.FeatureFlags.GetString(552264);
						}
					}
					else if (!(minimumHeight > 0.0) && minimumHeight != 0.0)
					{
						if (maximumWidth > 0.0)
						{
							preset = Config2.FeatureFlags.GetString(552312);
						}
						else
						{
							preset = Config2.FeatureFlags.GetString(552364);
						}
					}
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(552408), preset);
					// Written only when either margin is non-zero. A positive top margin is turned
					// into 360 minus itself, so 30 becomes 330, while a negative one stays; a
					// negative left margin gets 360 added, so −45 becomes 315. Both are then
					// multiplied by AngleUnitsPerDegree.
					if (view.get_MarginTop() != 0.0 || view.get_MarginLeft() != 0.0)
					{
						writer.WriteStartElement(Config2.FeatureFlags.GetString(552420));
						double latitude = view.get_MarginTop();
						if (latitude > 0.0)
						{
							latitude = 360.0 - latitude;
						}
						writer.WriteAttributeString(Config2.FeatureFlags.GetString(552434), Converters2.EnumTextMapper.FormatInt((int)(latitude * DateSystem.DateConstants.AngleUnitsPerDegree)));
						double longitude = view.get_MarginLeft();
						if (longitude < 0.0)
						{
							longitude += 360.0;
						}
						writer.WriteAttributeString(Config2.FeatureFlags.GetString(552444), Converters2.EnumTextMapper.FormatInt((int)(longitude * DateSystem.DateConstants.AngleUnitsPerDegree)));
						writer.WriteAttributeString(Config2.FeatureFlags.GetString(552454), Config2.FeatureFlags.GetString(552464));
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
					writer.WriteStartElement(Config2.FeatureFlags.GetString(552470));
					// The first attribute takes its second value when IsHidden reports false.
					string rig = Config2.FeatureFlags.GetString(552494);
					if (!view.get_IsHidden())
					{
						rig = Config2.FeatureFlags.GetString(552522);
					}
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(552552), rig);
					// Opacity signs choose the second attribute: both positive picks one value;
					// zero fill opacity with positive line opacity picks another, and with
					// negative line opacity a third; every other combination keeps the default.
					string direction = Config2.FeatureFlags.GetString(552562);
					int fillOpacity = view.get_FillOpacity();
					int lineOpacity = view.get_LineOpacity();
					if (fillOpacity > 0)
					{
						if (lineOpacity > 0)
						{
							direction = Config2.FeatureFlags.GetString(552568);
						}
					}
					else if (fillOpacity == 0)
					{
						if (lineOpacity > 0)
						{
							direction = Config2.FeatureFlags.GetString(552574);
						}
						else if (lineOpacity != 0)
						{
							direction = Config2.FeatureFlags.GetString(552580);
						}
					}
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(552586), direction);
					writer.WriteEndElement();
					writer.WriteEndElement();
					writer.WriteStartElement(Config2.FeatureFlags.GetString(552596));
					// The line width in points is multiplied by EmuPerPoint, truncated, and
					// reduced by 27000 before formatting.
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(552612), Converters2.EnumTextMapper.FormatInt((int)((double)view.get_LineWidth() * DateSystem.DateConstants.EmuPerPoint) - 27000));
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(552636), view.get_FlagLineVisible() ? Config2.FeatureFlags.GetString(552690) : Config2.FeatureFlags.GetString(552664));
					Color color = view.get_LineColor();
					// A colour element nested in a fill element follows only when the line colour
					// is not Color.IsEmpty.
					if (!color.IsEmpty)
					{
						writer.WriteStartElement(Config2.FeatureFlags.GetString(552716));
						writer.WriteStartElement(Config2.FeatureFlags.GetString(552748));
						writer.WriteAttributeString(Config2.FeatureFlags.GetString(552770), Converters2.EnumTextMapper.FormatHexColor(color));
						writer.WriteEndElement();
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Picture kinds only: macro attributes, the non-visual block, the image fill, then shape
		/// properties, in that order.
		/// </summary>
		private void WritePicture(XmlTextWriter writer)
		{
			if (item.Shape.GetKind() != bwq.ItemKind.Picture)
			{
				return;
			}
			writer.WriteStartElement(prefix + Config2.FeatureFlags.GetString(552780));
			WriteMacroAttributes(writer);
			WritePictureNonVisual(writer);
			WriteBlipFill(writer);
			WriteShapeProperties(writer);
			writer.WriteEndElement();
		}

		[Markup2.Flag(true)]
		private void WriteTransform(XmlTextWriter writer)
		{
			if (Config2.FeatureFlags.IsSet(21892))
			{
				bool flipVertical = shape.GetPlacement().GetFlip().IsFlippedV();
				bool flipHorizontal = shape.GetPlacement().GetFlip().IsFlippedH();
				if (shape.GetKind() == bwq.ItemKind.GraphicFrame)
				{
					writer.WriteStartElement(prefix + Config2.FeatureFlags.GetString(552792));
				}
				else
				{
					writer.WriteStartElement(Config2.FeatureFlags.GetString(552806));
				}
				if (shape.GetRotation() != 0.0)
				{
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(552822), Converters2.EnumTextMapper.FormatInt((int)(shape.GetRotation() * 60000.0)));
				}
				if (flipHorizontal)
				{
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(552832), Config2.FeatureFlags.GetString(552846));
				}
				if (flipVertical)
				{
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(552852), Config2.FeatureFlags.GetString(552866));
				}
				int verticalDpi = item.Context.Workbook.GetScreen().GetVerticalDpi();
				int x = 0;
				int y = 0;
				int width = 0;
				int height = 0;

				// A group child scales each margin by a parent attribute divided by 4000, adds 0.5
				// before truncation, and for x and y adds a further parent attribute. Left margin
				// 1000 with parent Top 8000 and Left 500 gives (int)(1000 × 2 + 0.5) + 500 = 2500.
				// This path makes no PixelsToEmu call.
				if (shape.IsInGroup())
				{
					Layout6.PanelState state = shape.GetPlacement().GetPanelState();
					Grouping.ShapeGroup parent = (Grouping.ShapeGroup)shape.GetParent();
					x = (int)((double)state.GetLeftMargin() * ((double)parent.GetAttributes().Top / 4000.0) + 0.5) + parent.GetAttributes().Left;
					y = (int)((double)state.GetTopMargin() * ((double)parent.GetAttributes().Bottom / 4000.0) + 0.5) + parent.GetAttributes().Right;
					width = (int)((double)state.GetBottomMargin() * ((double)parent.GetAttributes().Top / 4000.0) + 0.5);
					height = (int)((double)state.GetRightMargin() * ((double)parent.GetAttributes().Bottom / 4000.0) + 0.5);
				}
				else
				{
					// RelativeSize places the shape by its relative left and top, each divided by
					// 4000, capped at 1.0 and multiplied by the host chart's pixel size: left 1000
					// on an 800-pixel-wide chart gives 0.25 × 800 = 200 pixels before PixelsToEmu.
					if (item.Anchor == su.AnchorType.RelativeSize)
					{
						shape.GetRelativeBounds(out var left, out var top, out var right, out var bottom);
						double relativeLeft = Math.Min(1.0, (double)left / 4000.0);
						double relativeTop = Math.Min(1.0, (double)top / 4000.0);
						double pixelLeft = relativeLeft * (double)item.Host.GetChartShape().GetWidth();
						x = Converters2.EnumTextMapper.PixelsToEmu((int)pixelLeft, horizontalDpi);
						double pixelTop = relativeTop * (double)item.Host.GetChartShape().GetHeight();
						y = Converters2.EnumTextMapper.PixelsToEmu((int)pixelTop, verticalDpi);
					}
					else
					{
						x = Converters2.EnumTextMapper.PixelsToEmu(shape.GetLeft(), horizontalDpi);
						y = Converters2.EnumTextMapper.PixelsToEmu(shape.GetTop(), verticalDpi);
					}
					// On both non-group paths width and height go through PixelsToEmu, and a
					// negative result is clamped to 0.
					width = Converters2.EnumTextMapper.PixelsToEmu(shape.GetWidth(), horizontalDpi);
					if (width < 0)
					{
						width = 0;
					}
					height = Converters2.EnumTextMapper.PixelsToEmu(shape.GetHeight(), verticalDpi);
					if (height < 0)
					{
						height = 0;
					}
				}
				writer.WriteStartElement(Config2.FeatureFlags.GetString(552872));
				writer.WriteAttributeString(Config2.FeatureFlags.GetString(552886), Converters2.EnumTextMapper.FormatInt(x));
				writer.WriteAttributeString(Config2.FeatureFlags.GetString(552892), Converters2.EnumTextMapper.FormatInt(y));
				writer.WriteEndElement();
				writer.WriteStartElement(Config2.FeatureFlags.GetString(552898));
				writer.WriteAttributeString(Config2.FeatureFlags.GetString(552912), Converters2.EnumTextMapper.FormatInt(width));
				writer.WriteAttributeString(Config2.FeatureFlags.GetString(552920), Converters2.EnumTextMapper.FormatInt(height));
				writer.WriteEndElement();
				// A group also writes two elements from its Margins2 attributes, pairing Left with
				// Right and Top with Bottom.
				if (shape.IsGroup())
				{
					Margins.Margins2 margins = ((Grouping.ShapeGroup)(object)shape).GetAttributes();
					writer.WriteStartElement(Config2.FeatureFlags.GetString(552928));
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(552946), Converters2.EnumTextMapper.FormatInt(margins.Left));
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(552952), Converters2.EnumTextMapper.FormatInt(margins.Right));
					writer.WriteEndElement();
					writer.WriteStartElement(Config2.FeatureFlags.GetString(552958));
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(552976), Converters2.EnumTextMapper.FormatInt(margins.Top));
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(552984), Converters2.EnumTextMapper.FormatInt(margins.Bottom));
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
		}

		[Markup2.Flag(true)]
		private void WritePoint(XmlTextWriter writer, int x, int y)
		{
			writer.WriteStartElement(Config2.FeatureFlags.GetString(552992));
			writer.WriteAttributeString(Config2.FeatureFlags.GetString(553004), Converters2.EnumTextMapper.FormatInt(x));
			writer.WriteAttributeString(Config2.FeatureFlags.GetString(553010), Converters2.EnumTextMapper.FormatInt(y));
			writer.WriteEndElement();
		}

		[Markup2.Flag(true)]
		private void WriteGeometry(XmlTextWriter writer)
		{
			if (Config2.FeatureFlags.IsSet(21896))
			{
				return;
			}
			if (shape.GetShapeType() == xm.ControlSize.NotPrimitive)
			{
				writer.WriteStartElement(Config2.FeatureFlags.GetString(553016));
				writer.WriteStartElement(Config2.FeatureFlags.GetString(553040));
				DocumentPages.PageSet pathSet = shape.GetPathSet();
				ArrayList paths = pathSet.Pages;
				// RecalculateBounds runs on the set before any path is read, and each path's Width
				// and maxX are written after it.
				pathSet.RecalculateBounds();
				for (int i = 0; i < paths.Count; i++)
				{
					PageLayouts.Sheet path = (PageLayouts.Sheet)paths[i];
					writer.WriteStartElement(Config2.FeatureFlags.GetString(553062));
					// Each optional attribute is written only when it differs from its default:
					// ExtrusionOk true, a fill mode other than Normal, Stroke false.
					if (path.ExtrusionOk)
					{
						writer.WriteAttributeString(Config2.FeatureFlags.GetString(553078), Config2.FeatureFlags.GetString(553104));
					}
					if (path.FillMode != cgf.CapStyle.Normal)
					{
						writer.WriteAttributeString(Config2.FeatureFlags.GetString(553110), Conversion.EnumConverter.ScopeName(path.FillMode));
					}
					if (!path.Stroke)
					{
						writer.WriteAttributeString(Config2.FeatureFlags.GetString(553122), Config2.FeatureFlags.GetString(553138));
					}
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(553144), Converters2.EnumTextMapper.FormatFloat(path.Width));
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(553150), Converters2.EnumTextMapper.FormatFloat(path.maxX));
					for (int k = 0; k < path.Points.Count; k++)
					{
						PointSets.PointPath segment = (PointSets.PointPath)path.Points[k];
						// Each command reads the point index it needs: LineTo uses Points[1],
						// CurveTo Points[1] to Points[3], MoveTo Points[0], and Close writes an
						// empty element; a segment of any other kind writes nothing.
						switch (segment.Source)
						{
							case jm.SegmentKind.LineTo:
								writer.WriteStartElement(Config2.FeatureFlags.GetString(553156));
								WritePoint(writer, ((Point)segment.Points[1]).X, ((Point)segment.Points[1]).Y);
								writer.WriteEndElement();
								break;
							case jm.SegmentKind.CurveTo:
								writer.WriteStartElement(Config2.FeatureFlags.GetString(553172));
								WritePoint(writer, ((Point)segment.Points[1]).X, ((Point)segment.Points[1]).Y);
								WritePoint(writer, ((Point)segment.Points[2]).X, ((Point)segment.Points[2]).Y);
								WritePoint(writer, ((Point)segment.Points[3]).X, ((Point)segment.Points[3]).Y);
								writer.WriteEndElement();
								break;
							case jm.SegmentKind.MoveTo:
								writer.WriteStartElement(Config2.FeatureFlags.GetString(553200));
								WritePoint(writer, ((Point)segment.Points[0]).X, ((Point)segment.Points[0]).Y);
								writer.WriteEndElement();
								break;
							case jm.SegmentKind.Close:
								writer.WriteStartElement(Config2.FeatureFlags.GetString(553220));
								writer.WriteEndElement();
								break;
						}
					}
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
				writer.WriteEndElement();
				return;
			}
			writer.WriteStartElement(Config2.FeatureFlags.GetString(553238));
			po.ErrorKind presetKind = Converters2.EnumTextMapper.ConvertCode(shape.GetShapeType());
			if (presetKind != po.ErrorKind.Unknown)
			{
				writer.WriteAttributeString(Config2.FeatureFlags.GetString(553262), Converters2.EnumTextMapper.GetLabel(presetKind));
			}
			else
			{
				writer.WriteAttributeString(Config2.FeatureFlags.GetString(553274), Config2.FeatureFlags.GetString(553286));
			}
			// When GetAdjustments is non-null, every entry of GetGuideTable is cast to NamePair
			// and handed to WriteGuide.
			if (shape.GetAdjustments() != null)
			{
				writer.WriteStartElement(Config2.FeatureFlags.GetString(553298));
				foreach (object entry in shape.GetGuideTable().GetEntries())
				{
					App.Names.NamePair guide = (App.Names.NamePair)entry;
					WriteGuide(writer, guide);
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		[Markup2.Flag(true)]
		private void WriteGuide(XmlTextWriter writer, App.Names.NamePair guide)
		{
			if (guide.Name != null && guide.Value != null)
			{
				writer.WriteStartElement(Config2.FeatureFlags.GetString(553316));
				writer.WriteAttributeString(Config2.FeatureFlags.GetString(553328), guide.Name);
				writer.WriteAttributeString(Config2.FeatureFlags.GetString(553340), guide.Value);
				writer.WriteEndElement();
			}
		}

		[Markup2.Flag(true)]
		private void WriteFill(XmlTextWriter writer)
		{
			if (shape.GetFill().GetFillKind() == cox.FillKind.None && shape.GetFill().IsFilled)
			{
				shape.GetFill().SetFillKind(cox.FillKind.Solid);
				shape.GetFill().GetColor().SetColor(Color.White);
			}
			XmlExport3.ElementWriter elementWriter = new XmlExport3.ElementWriter(item);
			elementWriter.WriteValue(writer, shape.GetFill());
		}

		[Markup2.Flag(true)]
		private void WriteShapeProperties(XmlTextWriter writer)
		{
			if (Config2.FeatureFlags.IsSet(21900))
			{
				return;
			}
			if (shape.IsGroup())
			{
				writer.WriteStartElement(prefix + Config2.FeatureFlags.GetString(553352));
			}
			else
			{
				writer.WriteStartElement(prefix + Config2.FeatureFlags.GetString(553372));
			}
			string text = GetOverride(cax.DirtyFlags.BlackWhiteMode);
			if (text != null)
			{
				writer.WriteAttributeString(Config2.FeatureFlags.GetString(553386), text);
			}
			WriteTransform(writer);
			if (!shape.IsGroup())
			{
				WriteGeometry(writer);
			}
			WriteFill(writer);
			if (!shape.IsGroup())
			{
				WriteLine(writer);
			}
			WriteEffects(writer);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Record counterpart: the transform, then a fixed geometry element with one attribute and
		/// an empty element; no fill, line or effects are built.
		/// </summary>
		private void WriteRecordShapeProperties(XmlTextWriter writer)
		{
			if (shape.IsGroup())
			{
				writer.WriteStartElement(prefix + Config2.FeatureFlags.GetString(553402));
			}
			else
			{
				writer.WriteStartElement(prefix + Config2.FeatureFlags.GetString(553422));
			}
			WriteTransform(writer);
			writer.WriteStartElement(Config2.FeatureFlags.GetString(553436), null);
			writer.WriteAttributeString(Config2.FeatureFlags.GetString(553460), Config2.FeatureFlags.GetString(553472));
			writer.WriteEndElement();
			writer.WriteElementString(Config2.FeatureFlags.GetString(553484), null);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Effects come only from raw overrides: an EffectList override takes the place of an
		/// EffectDag one, then Scene3D, Shape3D and extension overrides follow, each if present.
		/// </summary>
		private void WriteEffects(XmlTextWriter writer)
		{
			if (!WriteRawPart(cax.DirtyFlags.EffectList, writer))
			{
				WriteRawPart(cax.DirtyFlags.EffectDag, writer);
			}
			WriteRawPart(cax.DirtyFlags.Scene3D, writer);
			WriteRawPart(cax.DirtyFlags.Shape3D, writer);
			WriteRawPart(cax.DirtyFlags.ShapeExtensions, writer);
		}

		[Markup2.Flag(true)]
		private bool WriteRawPart(cax.DirtyFlags flag, XmlTextWriter writer)
		{
			string text = GetOverride(flag);
			if (text != null)
			{
				writer.WriteRaw(text);
				return true;
			}
			return false;
		}

		[Markup2.Flag(true)]
		private void WriteLineAttributes(XmlTextWriter writer)
		{
			if (Config2.FeatureFlags.IsSet(21904))
			{
				return;
			}
			string width = GetOverride(cax.DirtyFlags.LineWidth);
			if (IsDefault(cax.DirtyFlags.LineWidth))
			{
				// The width in points goes through PointsToEmu before formatting.
				width = Converters2.EnumTextMapper.FormatInt(Converters2.EnumTextMapper.PointsToEmu(shape.GetLineFormat().GetWidth()));
			}
			if (width != null)
			{
				writer.WriteAttributeString(Config2.FeatureFlags.GetString(553504), width);
			}
			string cap = GetOverride(cax.DirtyFlags.LineCap);
			if (cap != null)
			{
				writer.WriteAttributeString(Config2.FeatureFlags.GetString(553510), cap);
			}
			string compound = GetOverride(cax.DirtyFlags.CompoundLine);
			if (IsDefault(cax.DirtyFlags.CompoundLine))
			{
				compound = Converters2.EnumTextMapper.FormatStyle(shape.GetLineFormat().GetLineStyle());
			}
			if (compound != null)
			{
				writer.WriteAttributeString(Config2.FeatureFlags.GetString(553520), compound);
			}
			string alignment = GetOverride(cax.DirtyFlags.LineAlignment);
			if (alignment != null)
			{
				writer.WriteAttributeString(Config2.FeatureFlags.GetString(553532), alignment);
			}
		}

		[Markup2.Flag(true)]
		private void WriteLineFill(XmlTextWriter writer)
		{
			if (Config2.FeatureFlags.IsSet(21908))
			{
				if (!IsDefault(cax.DirtyFlags.LineFill))
				{
					if (WriteRawPart(cax.DirtyFlags.LineNoFill, writer) || WriteRawPart(cax.DirtyFlags.LineGradientFill, writer))
					{
						return;
					}
					WriteRawPart(cax.DirtyFlags.LineFill, writer);
				}
				else
				{
					// With neither a colour nor an opacity property, a visible line on a shape
					// type that IsKnownCode accepts gets a fixed solid-fill element; in every
					// other such case nothing is written.
					if (!shape.GetLineFormat().HasProperty(aqb.PropertyKey.LineColor) && !shape.GetLineFormat().HasProperty(aqb.PropertyKey.LineOpacity))
					{
						if (shape.GetLineFormat().GetVisible() && Converters2.EnumTextMapper.IsKnownCode(shape.GetShapeType()))
						{
							writer.WriteStartElement(Config2.FeatureFlags.GetString(553544));
							writer.WriteStartElement(Config2.FeatureFlags.GetString(553570));
							writer.WriteAttributeString(Config2.FeatureFlags.GetString(553592), Config2.FeatureFlags.GetString(553602));
							writer.WriteEndElement();
							writer.WriteEndElement();
						}
						return;
					}
					// colorEmpty is decided by ColorHelper.IsEmpty on the line's fill colour.
					bool colorEmpty = shape.GetLineFormat().IsFillOn();
					Color color = shape.GetLineFormat().GetFillColor();
					colorEmpty = Drawing.ColorHelper.IsEmpty(color);
					double opacity = shape.GetLineFormat().ReadOpacity();
					// An opacity of 1.0 with an empty colour writes nothing. Otherwise the alpha
					// element sits inside the colour element when a colour exists and directly in
					// the fill element when not; opacity 0.5 gives alpha (int)(100000 × 0.5) =
					// 50000.
					if (!(opacity == 1.0 && colorEmpty))
					{
						writer.WriteStartElement(Config2.FeatureFlags.GetString(553618));
						if (!colorEmpty)
						{
							writer.WriteStartElement(Config2.FeatureFlags.GetString(553644));
							// The hex value is the formatted ARGB integer with its first two
							// characters removed.
							string hex = Formatting2.InvariantFormat.FormatIntAlt(color.ToArgb()).Substring(2);
							writer.WriteAttributeString(Config2.FeatureFlags.GetString(553666), hex);
						}
						if (opacity != 1.0)
						{
							writer.WriteStartElement(Config2.FeatureFlags.GetString(553676));
							int alpha = (int)(100000.0 * shape.GetLineFormat().ReadOpacity());
							writer.WriteAttributeString(Config2.FeatureFlags.GetString(553694), Converters2.EnumTextMapper.FormatInt(alpha));
							writer.WriteEndElement();
						}
						if (!colorEmpty)
						{
							writer.WriteEndElement();
						}
						writer.WriteEndElement();
					}
				}
			}
		}

		[Markup2.Flag(true)]
		private void WriteLineDash(XmlTextWriter writer)
		{
			if (!IsDefault(cax.DirtyFlags.PresetDash))
			{
				if (WriteRawPart(cax.DirtyFlags.CustomDash, writer))
				{
					return;
				}
				WriteRawPart(cax.DirtyFlags.PresetDash, writer);
				return;
			}
			if (shape.GetLineFormat().GetCapStyle() != ls.CapStyle.Solid)
			{
				string dash = Converters2.EnumTextMapper.FormatMode(shape.GetLineFormat().GetCapStyle());
				writer.WriteStartElement(Config2.FeatureFlags.GetString(553704));
				writer.WriteAttributeString(Config2.FeatureFlags.GetString(553728), dash);
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Join and extension parts come only from raw overrides, each written when present, in
		/// this order.
		/// </summary>
		private void WriteLineJoin(XmlTextWriter writer)
		{
			WriteRawPart(cax.DirtyFlags.RoundJoin, writer);
			WriteRawPart(cax.DirtyFlags.BevelJoin, writer);
			WriteRawPart(cax.DirtyFlags.MiterJoin, writer);
			WriteRawPart(cax.DirtyFlags.LineExtensions, writer);
		}

		[Markup2.Flag(true)]
		private void WriteLine(XmlTextWriter writer)
		{
			if (shape.GetLineFormat().GetVisible())
			{
				writer.WriteStartElement(Config2.FeatureFlags.GetString(553738));
				WriteLineAttributes(writer);
				WriteLineFill(writer);
				WriteLineDash(writer);
				WriteLineJoin(writer);
				WriteLineEnd(writer, isHead: true);
				WriteLineEnd(writer, isHead: false);
				writer.WriteEndElement();
				return;
			}
			writer.WriteStartElement(Config2.FeatureFlags.GetString(553750));
			WriteLineAttributes(writer);
			writer.WriteElementString(Config2.FeatureFlags.GetString(553762), null);
			writer.WriteEndElement();
		}

		[Markup2.Flag(true)]
		private void WriteLineEnd(XmlTextWriter writer, bool isHead)
		{
			if (Config2.FeatureFlags.IsSet(21912))
			{
				return;
			}
			Formatting.ObjectFormat format = shape.GetLineFormat();
			object alignment = null;
			object anchor = null;
			object justify = null;
			string suffix = null;
			if (isHead)
			{
				alignment = format.GetAlignH();
				object value = format.Props().GetValue(466);
				if (value != null)
				{
					anchor = format.GetAnchorFirst();
				}
				value = format.Props().GetValue(467);
				if (value != null)
				{
					justify = format.GetJustifyFirst();
				}
				suffix = Config2.FeatureFlags.GetString(553782);
			}
			else
			{
				alignment = format.GetAlignV();
				object value = format.Props().GetValue(466);
				if (value != null)
				{
					anchor = format.GetAnchorSecond();
				}
				value = format.Props().GetValue(467);
				if (value != null)
				{
					justify = format.GetJustifySecond();
				}
				suffix = Config2.FeatureFlags.GetString(553800);
			}
			if ((ni.AlignMode)alignment == ni.AlignMode.None)
			{
				return;
			}
			writer.WriteStartElement(Config2.FeatureFlags.GetString(553818) + suffix, null);
			writer.WriteAttributeString(Config2.FeatureFlags.GetString(553826), Converters2.EnumTextMapper.ToAlignmentName((ni.AlignMode)alignment));
			if (anchor != null)
			{
				writer.WriteAttributeString(Config2.FeatureFlags.GetString(553838), Converters2.EnumTextMapper.ToOrientationName((akf.AnchorKind)anchor));
			}
			if (justify != null)
			{
				writer.WriteAttributeString(Config2.FeatureFlags.GetString(553844), Converters2.EnumTextMapper.ToFillModeName((azv.FillMode2)justify));
			}
			writer.WriteEndElement();
		}

		[Markup2.Flag(true)]
		private void WriteBlipFill(XmlTextWriter writer)
		{
			if (Config2.FeatureFlags.IsSet(21916))
			{
				return;
			}
			writer.WriteStartElement(prefix + Config2.FeatureFlags.GetString(553854));
			writer.WriteStartElement(Config2.FeatureFlags.GetString(553876));
			if (item.IsExternal)
			{
				writer.WriteAttributeString(Config2.FeatureFlags.GetString(553892), item.RelationshipId);
			}
			else
			{
				writer.WriteAttributeString(Config2.FeatureFlags.GetString(553908), item.RelationshipId);
			}
			if (item.Shape.GetAdjustmentHost().connectionLink != null)
			{
				WriteDuotone(writer);
			}
			if (item.Shape.GetAdjustmentHost().ExtraXml != null)
			{
				// Each ExtraXml entry is cast to string and written verbatim in list order.
				for (int i = 0; i < item.Shape.GetAdjustmentHost().ExtraXml.Count; i++)
				{
					writer.WriteRaw((string)item.Shape.GetAdjustmentHost().ExtraXml[i]);
				}
			}
			writer.WriteEndElement();
			WriteSourceRect(writer);
			if (!shape.IsTiled)
			{
				writer.WriteStartElement(Config2.FeatureFlags.GetString(553926));
				writer.WriteStartElement(Config2.FeatureFlags.GetString(553948));
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		[Markup2.Flag(true)]
		private void WriteDuotone(XmlTextWriter writer)
		{
			if (Config2.FeatureFlags.IsSet(21920))
			{
				writer.WriteStartElement(Config2.FeatureFlags.GetString(553972));
				writer.WriteStartElement(Config2.FeatureFlags.GetString(553998));
				XmlExport3.ElementWriter.WriteColorRef(writer, item.Shape.GetAdjustmentHost().connectionLink.FirstColor.Reference, item.Shape.GetAdjustmentHost().connectionLink.FirstShade, item.Context.Workbook);
				writer.WriteEndElement();
				writer.WriteStartElement(Config2.FeatureFlags.GetString(554020));
				XmlExport3.ElementWriter.WriteColorRef(writer, item.Shape.GetAdjustmentHost().connectionLink.SecondColor.Reference, item.Shape.GetAdjustmentHost().connectionLink.SecondShade, item.Context.Workbook);
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
		}

		[Markup2.Flag(true)]
		private void WriteSourceRect(XmlTextWriter writer)
		{
			if (Config2.FeatureFlags.IsSet(21924))
			{
				ShapeInterop.ShapeAdjustmentHost host = shape.GetAdjustmentHost();
				double first = host.Adjustment1;
				double second = host.Adjustment2;
				double third = host.Adjustment3;
				double fourth = host.Adjustment4;
				if (first == 0.0 && second == 0.0 && third == 0.0 && fourth == 0.0)
				{
					return;
				}
				writer.WriteStartElement(Config2.FeatureFlags.GetString(554038));
				if (third > 0.0)
				{
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(554060), Converters2.EnumTextMapper.FormatInt((int)(third * 100000.0)));
				}
				if (first > 0.0)
				{
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(554066), Converters2.EnumTextMapper.FormatInt((int)(first * 100000.0)));
				}
				if (fourth > 0.0)
				{
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(554072), Converters2.EnumTextMapper.FormatInt((int)(fourth * 100000.0)));
				}
				if (second > 0.0)
				{
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(554078), Converters2.EnumTextMapper.FormatInt((int)(second * 100000.0)));
				}
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Common non-visual properties, then a fixed child with one fixed attribute; this block
		/// has no override path.
		/// </summary>
		private void WritePictureNonVisual(XmlTextWriter writer)
		{
			writer.WriteStartElement(prefix + Config2.FeatureFlags.GetString(554084));
			WriteNonVisualProperties(writer);
			writer.WriteStartElement(prefix + Config2.FeatureFlags.GetString(554104));
			writer.WriteStartElement(Config2.FeatureFlags.GetString(554126));
			writer.WriteAttributeString(Config2.FeatureFlags.GetString(554150), Config2.FeatureFlags.GetString(554182));
			writer.WriteEndElement();
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes only when IsSet(21928) is true. A ShapeId override beats item.ShapeId, and -1
		/// means no id attribute; name (through EncodeName), description and title are skipped when
		/// null or empty, and a hidden shape adds one attribute. The hyperlink element and the raw
		/// hyperlink and extension overrides follow as children, after every attribute.
		/// </summary>
		private void WriteNonVisualProperties(XmlTextWriter writer)
		{
			if (Config2.FeatureFlags.IsSet(21928))
			{
				writer.WriteStartElement(prefix + Config2.FeatureFlags.GetString(554188));
				string id = GetOverride(cax.DirtyFlags.ShapeId);
				if (id != null)
				{
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(554204), id);
				}
				else if (item.ShapeId != -1)
				{
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(554212), Converters2.EnumTextMapper.FormatInt(item.ShapeId));
				}
				string name = shape.GetName();
				if (name != null && name != "")
				{
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(554220), Converters2.EnumTextMapper.EncodeName(name));
				}
				string description = shape.GetDescription();
				if (description != null && description != "")
				{
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(554232), description);
				}
				string title = shape.GetTitle();
				if (title != null && title != "")
				{
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(554246), title);
				}
				if (shape.IsHidden())
				{
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(554260), Config2.FeatureFlags.GetString(554276));
				}
				if (item.HyperlinkId != null)
				{
					writer.WriteStartElement(Config2.FeatureFlags.GetString(554282));
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(554310), item.HyperlinkId);
					writer.WriteEndElement();
				}
				string hyperlink = GetOverride(cax.DirtyFlags.Hyperlink);
				if (hyperlink != null)
				{
					writer.WriteRaw(hyperlink);
				}
				string extensions = GetOverride(cax.DirtyFlags.NonVisualExtensions);
				if (extensions != null)
				{
					writer.WriteRaw(extensions);
				}
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes only when IsSet(21932) is true and the item's kind is GraphicFrame: macro
		/// attributes, a non-visual block with an empty child, the transform (prefixed for this
		/// kind), then nested graphic data carrying item.RelationshipId.
		/// </summary>
		private void WriteGraphicFrame(XmlTextWriter writer)
		{
			if (Config2.FeatureFlags.IsSet(21932))
			{
				if (item.Shape.GetKind() != bwq.ItemKind.GraphicFrame)
				{
					return;
				}
				writer.WriteStartElement(prefix + Config2.FeatureFlags.GetString(554322));
				WriteMacroAttributes(writer);
				writer.WriteStartElement(prefix + Config2.FeatureFlags.GetString(554352));
				WriteNonVisualProperties(writer);
				writer.WriteElementString(prefix + Config2.FeatureFlags.GetString(554390), null);
				writer.WriteEndElement();
				WriteTransform(writer);
				writer.WriteStartElement(Config2.FeatureFlags.GetString(554430));
				writer.WriteStartElement(Config2.FeatureFlags.GetString(554452));
				writer.WriteAttributeString(Config2.FeatureFlags.GetString(554482), Config2.FeatureFlags.GetString(554492));
				writer.WriteStartElement(Config2.FeatureFlags.GetString(554604));
				writer.WriteAttributeString(Config2.FeatureFlags.GetString(554622), Config2.FeatureFlags.GetString(554640));
				writer.WriteAttributeString(Config2.FeatureFlags.GetString(554752), item.RelationshipId);
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Returns the raw override string for a flag, or null when there is no override selection
		/// or it has no Settings.
		/// </summary>
		private string GetOverride(cax.DirtyFlags flag)
		{
			if (overrides != null && overrides.Settings != null)
			{
				return overrides.GetValueFor(flag);
			}
			return null;
		}

		/// <summary>
		/// Returns true when there are no override settings, so callers build output from the
		/// shape; otherwise returns IsFlagSet for the flag.
		/// </summary>
		private bool IsDefault(cax.DirtyFlags flag)
		{
			if (overrides != null && overrides.Settings != null)
			{
				return overrides.IsFlagSet(flag);
			}
			return true;
		}

		/// <summary>
		/// Nothing is written when IsSet(21936) is true; it has to run while the element start is
		/// still open, before any child. Each override beats the shape's value, and without a
		/// Published override a Connector kind whose link state is not linked gets a fixed value. A
		/// TextLink override returns early, so LinkedCell is written only when that override is
		/// absent.
		/// </summary>
		private void WriteMacroAttributes(XmlTextWriter writer)
		{
			if (Config2.FeatureFlags.IsSet(21936))
			{
				return;
			}
			string macro = GetOverride(cax.DirtyFlags.Macro);
			if (macro != null)
			{
				writer.WriteAttributeString(Config2.FeatureFlags.GetString(554764), macro);
			}
			else if (shape.GetMacro() != null)
			{
				writer.WriteAttributeString(Config2.FeatureFlags.GetString(554778), shape.GetMacro());
			}
			string locksText = GetOverride(cax.DirtyFlags.LocksText);
			if (locksText != null)
			{
				writer.WriteAttributeString(Config2.FeatureFlags.GetString(554792), locksText);
			}
			string published = GetOverride(cax.DirtyFlags.Published);
			if (published != null)
			{
				writer.WriteAttributeString(Config2.FeatureFlags.GetString(554816), published);
			}
			else if (shape.GetKind() == bwq.ItemKind.Connector)
			{
				Connectors.Connector connector = (Connectors.Connector)(object)shape;
				if (!connector.GetLinkState().IsLinked())
				{
					writer.WriteAttributeString(Config2.FeatureFlags.GetString(554840), Config2.FeatureFlags.GetString(554864));
				}
			}
			string textLink = GetOverride(cax.DirtyFlags.TextLink);
			if (textLink != null)
			{
				writer.WriteAttributeString(Config2.FeatureFlags.GetString(554870), textLink);
				return;
			}
			string linkedCell = shape.LinkedCell;
			if (linkedCell != null)
			{
				writer.WriteAttributeString(Config2.FeatureFlags.GetString(554890), linkedCell);
			}
		}

		/// <summary>
		/// Uses the same mapping as the wrapper switch in WriteCell: TwoCell and any type not
		/// listed go to the two-cell writer.
		/// </summary>
		private void WriteAnchor(XmlTextWriter writer)
		{
			switch (item.Anchor)
			{
				case su.AnchorType.Absolute:
					WriteAbsoluteAnchor(writer);
					break;
				case su.AnchorType.RelativeSize:
					WriteRelativeAnchor(writer);
					break;
				case su.AnchorType.OneCell:
					WriteOneCellAnchor(writer);
					break;
				default:
					WriteTwoCellAnchor(writer);
					break;
			}
		}

		[Markup2.Flag(true)]
		private void WriteRelativeAnchor(XmlTextWriter writer)
		{
			if (Config2.FeatureFlags.IsSet(21940))
			{
				return;
			}
			shape.GetRelativeBounds(out var left, out var top, out var right, out var bottom);
			double relativeLeft = Math.Min(1.0, (double)left / 4000.0);
			double relativeTop = Math.Min(1.0, (double)top / 4000.0);
			double relativeRight = Math.Min(1.0, (double)right / 4000.0);
			double relativeBottom = Math.Min(1.0, (double)bottom / 4000.0);
			writer.WriteStartElement(Config2.FeatureFlags.GetString(554910));
			writer.WriteStartElement(Config2.FeatureFlags.GetString(554930));
			writer.WriteString(Converters2.EnumTextMapper.FormatDouble(relativeLeft));
			writer.WriteEndElement();
			writer.WriteStartElement(Config2.FeatureFlags.GetString(554944));
			writer.WriteString(Converters2.EnumTextMapper.FormatDouble(relativeTop));
			writer.WriteEndElement();
			writer.WriteEndElement();
			writer.WriteStartElement(Config2.FeatureFlags.GetString(554958));
			writer.WriteStartElement(Config2.FeatureFlags.GetString(554974));
			writer.WriteString(Converters2.EnumTextMapper.FormatDouble(relativeRight));
			writer.WriteEndElement();
			writer.WriteStartElement(Config2.FeatureFlags.GetString(554988));
			writer.WriteString(Converters2.EnumTextMapper.FormatDouble(relativeBottom));
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		[Markup2.Flag(true)]
		private void WriteAbsoluteAnchor(XmlTextWriter writer)
		{
			if (Config2.FeatureFlags.IsSet(21944))
			{
				return;
			}
			int width = shape.GetWidth();
			int height = shape.GetHeight();
			if (width < 911)
			{
				width = 900;
				height = 600;
			}
			width = Converters2.EnumTextMapper.PixelsToEmu(width, horizontalDpi);
			height = Converters2.EnumTextMapper.PixelsToEmu(height, horizontalDpi);
			writer.WriteStartElement(Config2.FeatureFlags.GetString(555002));
			writer.WriteAttributeString(Config2.FeatureFlags.GetString(555020), Config2.FeatureFlags.GetString(555026));
			writer.WriteAttributeString(Config2.FeatureFlags.GetString(555032), Config2.FeatureFlags.GetString(555038));
			writer.WriteEndElement();
			writer.WriteStartElement(Config2.FeatureFlags.GetString(555044));
			writer.WriteAttributeString(Config2.FeatureFlags.GetString(555062), Converters2.EnumTextMapper.FormatInt(width));
			writer.WriteAttributeString(Config2.FeatureFlags.GetString(555070), Converters2.EnumTextMapper.FormatInt(height));
			writer.WriteEndElement();
		}

		[Markup2.Flag(true)]
		private void WriteOneCellAnchor(XmlTextWriter writer)
		{
			if (Config2.FeatureFlags.IsSet(21948))
			{
				return;
			}
			int column = shape.GetFromColumn();
			int columnOffset = shape.GetColumnOffset();
			int row = shape.GetFromRow();
			int rowOffset = shape.GetRowOffset();
			writer.WriteStartElement(Config2.FeatureFlags.GetString(555078));
			writer.WriteStartElement(Config2.FeatureFlags.GetString(555098));
			writer.WriteString(Converters2.EnumTextMapper.FormatInt(column));
			writer.WriteEndElement();
			writer.WriteStartElement(Config2.FeatureFlags.GetString(555116));
			writer.WriteString(Converters2.EnumTextMapper.FormatInt(Converters2.EnumTextMapper.PixelsToEmu(columnOffset, horizontalDpi)));
			writer.WriteEndElement();
			writer.WriteStartElement(Config2.FeatureFlags.GetString(555140));
			writer.WriteString(Converters2.EnumTextMapper.FormatInt(row));
			writer.WriteEndElement();
			writer.WriteStartElement(Config2.FeatureFlags.GetString(555158));
			writer.WriteString(Converters2.EnumTextMapper.FormatInt(Converters2.EnumTextMapper.PixelsToEmu(rowOffset, horizontalDpi)));
			writer.WriteEndElement();
			writer.WriteEndElement();
			int width = shape.GetWidth();
			int height = shape.GetHeight();
			width = Converters2.EnumTextMapper.PixelsToEmu(width, horizontalDpi);
			height = Converters2.EnumTextMapper.PixelsToEmu(height, horizontalDpi);
			writer.WriteStartElement(Config2.FeatureFlags.GetString(555182));
			writer.WriteAttributeString(Config2.FeatureFlags.GetString(555200), Converters2.EnumTextMapper.FormatInt(width));
			writer.WriteAttributeString(Config2.FeatureFlags.GetString(555208), Converters2.EnumTextMapper.FormatInt(height));
			writer.WriteEndElement();
		}

		[Markup2.Flag(true)]
		private void WriteTwoCellAnchor(XmlTextWriter writer)
		{
			if (Config2.FeatureFlags.IsSet(21952))
			{
				return;
			}
			int fromColumn = shape.GetFromColumn();
			int fromColumnOffset = shape.GetLeftOffset();
			fromColumnOffset = shape.MeasureColumns(fromColumn, 0, fromColumn, fromColumnOffset);
			int fromRow = shape.GetFromRow();
			int fromRowOffset = shape.GetTopOffset();
			fromRowOffset = shape.MeasureRows(fromRow, 0, fromRow, fromRowOffset);
			int toColumn = shape.GetToColumn();
			int toColumnOffset = shape.GetRightOffset();
			toColumnOffset = shape.MeasureColumns(toColumn, 0, toColumn, toColumnOffset);
			int toRow = shape.GetToRow();
			int toRowOffset = shape.GetBottomOffset();
			toRowOffset = shape.MeasureRows(toRow, 0, toRow, toRowOffset);
			writer.WriteStartElement(Config2.FeatureFlags.GetString(555216));
			writer.WriteStartElement(Config2.FeatureFlags.GetString(555236));
			writer.WriteString(Converters2.EnumTextMapper.FormatInt(fromColumn));
			writer.WriteEndElement();
			writer.WriteStartElement(Config2.FeatureFlags.GetString(555254));
			writer.WriteString(Converters2.EnumTextMapper.FormatInt(Converters2.EnumTextMapper.PixelsToEmu(fromColumnOffset, horizontalDpi)));
			writer.WriteEndElement();
			writer.WriteStartElement(Config2.FeatureFlags.GetString(555278));
			writer.WriteString(Converters2.EnumTextMapper.FormatInt(fromRow));
			writer.WriteEndElement();
			writer.WriteStartElement(Config2.FeatureFlags.GetString(555296));
			writer.WriteString(Converters2.EnumTextMapper.FormatInt(Converters2.EnumTextMapper.PixelsToEmu(fromRowOffset, horizontalDpi)));
			writer.WriteEndElement();
			writer.WriteEndElement();
			writer.WriteStartElement(Config2.FeatureFlags.GetString(555320));
			writer.WriteStartElement(Config2.FeatureFlags.GetString(555336));
			writer.WriteString(Converters2.EnumTextMapper.FormatInt(toColumn));
			writer.WriteEndElement();
			writer.WriteStartElement(Config2.FeatureFlags.GetString(555354));
			writer.WriteString(Converters2.EnumTextMapper.FormatInt(Converters2.EnumTextMapper.PixelsToEmu(toColumnOffset, horizontalDpi)));
			writer.WriteEndElement();
			writer.WriteStartElement(Config2.FeatureFlags.GetString(555378));
			writer.WriteString(Converters2.EnumTextMapper.FormatInt(toRow));
			writer.WriteEndElement();
			writer.WriteStartElement(Config2.FeatureFlags.GetString(555396));
			writer.WriteString(Converters2.EnumTextMapper.FormatInt(Converters2.EnumTextMapper.PixelsToEmu(toRowOffset, horizontalDpi)));
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
	}
}
