/*
 * Writes one formatting element as XML for a shape format, and also writes fill values for callers
 * that hold only an item wrapper. ExportElement builds a writer around a ShapeFormat, and
 * WriteElement gathers the style fill, the area format and the effect data. When the format is a
 * connector owned by a ConnectorHost and lacks some part, that part is taken from the series
 * returned by the host's GetSeries. Most sub-writers open a child element, add attributes only
 * when a value differs from the code's default, and close it. Colors from every branch end in
 * WriteColor, which also writes the alpha and adjustment children.
 */
using System.Xml;
using ae;
using ahc;
using aia;
using akf;
using atd;
using avz;
using awv;
using azv;
using bar;
using bge;
using bgb;
using bly;
using bou;
using bwl;
using cae;
using cgx;
using chw;
using cjf;
using ckt;
using ckw;
using clr;
using cox;
using mx;
using ni;
using pi;
using sr;
using tc;
using AdjustmentItems;
using ChartData;
using Charting4;
using Colors4;
using Config2;
using Converters2;
using EffectSets;
using Fills;
using Fills2;
using FormatState;
using Formatting7;
using Glows;
using Gradients2;
using Imaging3;
using Lines;
using Markup2;
using Measures;
using Metadata7;
using Metrics2;
using Offsets;
using Offsets2;
using Palette.Model;
using Pictures2;
using Reflection;
using Shadows;
using Shapes4;
using TextStyling;
using ThreeD;
using Visibility;

namespace XmlExport3
{
	/// <summary>
	/// Instances come from one of two constructors. The private one serves ExportElement and sets
	/// imageRegistry and shapeFormat. The internal one sets isWrapped and wrapper. Outside code can
	/// reach only the internal WriteValue path, so a wrapped instance never touches the null
	/// shapeFormat.
	/// </summary>
	internal class ElementWriter
	{
		/// <summary>
		/// Registers picture bytes and returns the reference string. It is only used when isWrapped
		/// is false.
		/// </summary>
		private ImageRegistry imageRegistry;
		/// <summary>
		/// The format being exported. It is null for instances built from an ItemWrapper.
		/// </summary>
		private ShapeFormat shapeFormat;
		/// <summary>
		/// Passed to WriteColorRef and WriteColor so that indexed or theme-like colors can be
		/// resolved to concrete values. Both constructors set it.
		/// </summary>
		private Workbook2 workbook;
		/// <summary>
		/// Chooses where WritePicture embeds image bytes: through wrapper.Context when true,
		/// otherwise through imageRegistry.
		/// </summary>
		private bool isWrapped;
		private ItemWrapper wrapper;

		/// <summary>
		/// Returns false and writes nothing for a null format. Otherwise it returns whether
		/// WriteElement emitted the outer element.
		/// </summary>
		internal static bool ExportElement(XmlTextWriter writer, ImageRegistry registry, ShapeFormat format)
		{
			if (format == null)
				return false;
			ElementWriter elementWriter = new ElementWriter(registry, format);
			return elementWriter.WriteElement(writer);
		}

		private ElementWriter(ImageRegistry registry, ShapeFormat format)
		{
			imageRegistry = registry;
			// Takes the workbook from the registry's context, so registry must not be null.
			workbook = registry.Context.phv;
			shapeFormat = format;
		}

		internal ElementWriter(ItemWrapper itemWrapper)
		{
			isWrapped = true;
			wrapper = itemWrapper;
			workbook = itemWrapper.Context.Workbook;
		}

		/// <summary>
		/// Returns false without writing anything when this format has no style fill worth writing,
		/// no non-automatic area and no effect content. Otherwise it writes the outer element with
		/// its children in a fixed order: fill, area, format state, effects, shape.
		/// </summary>
		private bool WriteElement(XmlTextWriter writer)
		{
			AxisLabelStyle style = shapeFormat.GetStyleSource();
			AreaFormatSource area = shapeFormat.GetTextRangeSource();
			// A cell slot with no area source of its own can borrow one. When the cell's chart
			// type is LinkedFormat, the cell group's shadow (or null) is used instead.
			if (area == null && shapeFormat.alpn == AnnotationSlot.Cell)
			{
				Cell cell = (Cell)shapeFormat.alpm;
				if (cell.GetChartType() == ActionCode.LinkedFormat)
					area = cell.GetGroup().GetShadowOrNull();
			}
			// Called before the flags below are computed, so that any state it refreshes is seen
			// by the checks.
			shapeFormat.PullVisible();
			bool writeStyle = ShouldWriteStyle(style);
			bool writeArea = area != null && !area.IsAutomatic();
			bool writeEffects = HasEffectContent();
			// These flags come only from this format itself. The linked-series fallbacks further
			// down are reached only when at least one of them is already true.
			if (!writeStyle && !writeArea && !writeEffects)
				return false;

			// The outer element opens only after the checks above. A caller therefore gets either
			// a complete element or no output at all.
			writer.WriteStartElement(FeatureFlags.atbh(462550), null);
			if (writeStyle)
			{
				WriteValue(writer, style.GetFill());
			}
			else if (shapeFormat.alpn == AnnotationSlot.Connector && shapeFormat.alpm is ConnectorHost)
			{
				// When this format has no fill to write, a connector falls back to the fill of its
				// host's linked series. That fill is written only if it passes the same
				// ShouldWriteStyle test.
				ConnectorHost host = (ConnectorHost)shapeFormat.alpm;
				Cell linked = host.GetSeries();
				if (linked != null)
				{
					AxisLabelStyle linkedStyle = linked.GetShapeFormat().GetStyleSource();
					if (linkedStyle != null && ShouldWriteStyle(linkedStyle))
						WriteValue(writer, linkedStyle.GetFill());
				}
			}

			if (writeArea)
			{
				WriteArea(writer, area);
			}
			else if (shapeFormat.alpn == AnnotationSlot.Connector && shapeFormat.alpm is ConnectorHost)
			{
				// The area fallback works the same way: the linked series' area source is written
				// only if it exists and is not automatic.
				ConnectorHost host = (ConnectorHost)shapeFormat.alpm;
				Cell linked = host.GetSeries();
				if (linked != null)
				{
					AreaFormatSource linkedArea = linked.GetShapeFormat().GetTextRangeSource();
					if (linkedArea != null && !linkedArea.IsAutomatic())
						WriteArea(writer, linkedArea);
				}
			}
			WriteFormatState(writer);
			WriteEffects(writer);
			WriteShape(writer);
			writer.WriteEndElement();
			return true;
		}

		/// <summary>
		/// True when the format state is present and not empty, or when an effect set or a text
		/// frame exists. It mirrors the checks that make WriteFormatState, WriteEffects and
		/// WriteShape produce output.
		/// </summary>
		private bool HasEffectContent()
		{
			if (shapeFormat.GetState() == null || shapeFormat.GetState().IsEmpty())
			{
				if (shapeFormat.GetEffects() == null && shapeFormat.GetTextFrame() == null)
					return false;
			}
			return true;
		}

		[Flag(true)]
		private void WriteShape(XmlTextWriter writer)
		{
			// Without a text frame of its own, a connector copies its linked series' frame into
			// this format through EnsureTextFrame().CopyFrom. The export therefore changes
			// shapeFormat as a side effect before writing it.
			Shape shape = shapeFormat.GetTextFrame();
			if (shape == null && shapeFormat.alpn == AnnotationSlot.Connector && shapeFormat.alpm is ConnectorHost)
			{
				ConnectorHost host = (ConnectorHost)shapeFormat.alpm;
				Cell linked = host.GetSeries();
				if (linked != null)
				{
					Shape linkedShape = linked.GetShapeFormat().GetTextFrame();
					if (linkedShape != null)
					{
						shapeFormat.EnsureTextFrame().CopyFrom(linkedShape);
						shape = shapeFormat.GetTextFrame();
					}
				}
			}
			if (shape == null)
				return;

			writer.WriteStartElement(FeatureFlags.atbh(462566), null);
			// Index, aguz and aguy are each written only when non-zero, and the mode only when it
			// is not Category.Unspecified.
			if (shape.Index != 0)
				writer.WriteAttributeString(FeatureFlags.atbh(462582), EnumTextMapper.FormatInt(shape.Index));
			if (shape.aguz != 0)
				writer.WriteAttributeString(FeatureFlags.atbh(462588), EnumTextMapper.FormatInt(shape.aguz));
			if (shape.aguy != 0)
				writer.WriteAttributeString(FeatureFlags.atbh(462612), EnumTextMapper.FormatInt(shape.aguy));
			if (shape.GetMode() != Category.Unspecified)
				writer.WriteAttributeString(FeatureFlags.atbh(462632), EnumTextMapper.CategoryName(shape.GetMode()));
			if (shape.PeekSecondaryMeasure() != null)
				WriteMeasure(writer, shape.PeekSecondaryMeasure(), FeatureFlags.atbh(462660));
			if (shape.PeekPrimaryMeasure() != null)
				WriteMeasure(writer, shape.PeekPrimaryMeasure(), FeatureFlags.atbh(462676));
			if (shape.GetSecondBounds() != null)
			{
				writer.WriteStartElement(FeatureFlags.atbh(462692), null);
				// Both bounds are written as colors with alpha -1, so no alpha child is added to
				// them.
				WriteColorRef(writer, shape.GetSecondBounds().kkh, -1, workbook);
				writer.WriteEndElement();
			}
			if (shape.GetFirstBounds() != null)
			{
				writer.WriteStartElement(FeatureFlags.atbh(462724), null);
				WriteColorRef(writer, shape.GetFirstBounds().kkh, -1, workbook);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		[Flag(true)]
		private void WriteMeasure(XmlTextWriter writer, LengthValue measure, string name)
		{
			// A measure whose unit is Genre.None produces no element at all.
			if (measure.GetUnit() == Genre.None)
				return;
			// The element name is a fixed prefix joined to the caller's name, so each measure gets
			// its own element.
			writer.WriteStartElement(FeatureFlags.atbh(462752) + name, null);
			// Both scaled values are omitted when they equal 76200, and the unit attribute is
			// omitted for Genre.Default. For example, a measure with ScaledValue 76200,
			// ScaledSecondary 50800 and the default unit writes only the second attribute.
			if (measure.ScaledValue != 76200)
				writer.WriteAttributeString(FeatureFlags.atbh(462760), EnumTextMapper.FormatInt(measure.ScaledValue));
			if (measure.ScaledSecondary != 76200)
				writer.WriteAttributeString(FeatureFlags.atbh(462766), EnumTextMapper.FormatInt(measure.ScaledSecondary));
			if (measure.GetUnit() != Genre.Default)
				writer.WriteAttributeString(FeatureFlags.atbh(462772), EnumTextMapper.GenreName(measure.GetUnit()));
			writer.WriteEndElement();
		}

		private void WriteEffects(XmlTextWriter writer)
		{
			EffectSet effects = shapeFormat.GetEffects();
			// Missing effects on a connector are copied from the linked series into this format's
			// own effect set before writing, the same way the text frame is handled.
			if (effects == null && shapeFormat.alpn == AnnotationSlot.Connector && shapeFormat.alpm is ConnectorHost)
			{
				ConnectorHost host = (ConnectorHost)shapeFormat.alpm;
				Cell linked = host.GetSeries();
				if (linked != null)
				{
					EffectSet linkedEffects = linked.GetShapeFormat().GetEffects();
					if (linkedEffects != null)
					{
						shapeFormat.EnsureEffects().CopyFrom(linkedEffects);
						effects = shapeFormat.GetEffects();
					}
				}
			}
			if (effects == null)
				return;

			writer.WriteStartElement(FeatureFlags.atbh(462784), null);
			// Reflection and 3-D elements are written for every effect set, because they are taken
			// through Ensure methods. Gradients, by contrast, are skipped when absent.
			WriteReflection(writer, effects.EnsureReflection());
			WriteThreeD(writer, effects.EnsureThreeD());
			if (effects.GetGradients() != null)
				WriteGradients(writer, effects.GetGradients());
			writer.WriteEndElement();
		}

		private void WriteGradients(XmlTextWriter writer, GradientSet gradients)
		{
			writer.WriteStartElement(FeatureFlags.atbh(462806), null);
			// The first offset uses an empty attribute prefix. The other two get distinct
			// prefixes, so their three attributes carry different names.
			WriteOffset(writer, gradients.also, FeatureFlags.atbh(462830), "");
			WriteOffset(writer, gradients.alsp, FeatureFlags.atbh(462846), FeatureFlags.atbh(462858));
			WriteOffset(writer, gradients.alsq, FeatureFlags.atbh(462864), FeatureFlags.atbh(462872));
			writer.WriteEndElement();
		}

		[Flag(true)]
		private void WriteOffset(XmlTextWriter writer, Offset offset, string name, string prefix)
		{
			// Always writes all three components, including zeros. This differs from most writers
			// here, which drop default values.
			writer.WriteStartElement(FeatureFlags.atbh(462878) + name, null);
			writer.WriteAttributeString(prefix + FeatureFlags.atbh(462886), EnumTextMapper.FormatInt(offset.Hours));
			writer.WriteAttributeString(prefix + FeatureFlags.atbh(462892), EnumTextMapper.FormatInt(offset.agup));
			writer.WriteAttributeString(prefix + FeatureFlags.atbh(462898), EnumTextMapper.FormatInt(offset.Seconds));
			writer.WriteEndElement();
		}

		[Flag(true)]
		private void WriteThreeD(XmlTextWriter writer, ThreeDFormat threeD)
		{
			writer.WriteStartElement(FeatureFlags.atbh(462904), null);
			// Lighting and bevel style are always written. The extrusion child appears only when
			// Extrusion is set.
			writer.WriteAttributeString(FeatureFlags.atbh(462928), EnumTextMapper.LanguageCodeName(threeD.GetLighting()));
			writer.WriteAttributeString(FeatureFlags.atbh(462938), EnumTextMapper.ChannelTypeName(threeD.GetBevelStyle()));
			if (threeD.Extrusion != null)
				WriteOffsetFormat(writer, threeD.Extrusion);
			writer.WriteEndElement();
		}

		[Flag(true)]
		private void WriteReflection(XmlTextWriter writer, ReflectionFormat reflection)
		{
			writer.WriteStartElement(FeatureFlags.atbh(462948), null);
			// The blur type is always written. alsg is omitted when 0, alsf when 100000, and the
			// alsh offset child when null.
			writer.WriteAttributeString(FeatureFlags.atbh(462968), EnumTextMapper.ErrorCodeName(reflection.GetBlurType()));
			if (reflection.alsg != 0)
				writer.WriteAttributeString(FeatureFlags.atbh(462980), EnumTextMapper.FormatInt(reflection.alsg));
			if (reflection.alsf != 100000)
				writer.WriteAttributeString(FeatureFlags.atbh(462990), EnumTextMapper.FormatInt(reflection.alsf));
			if (reflection.alsh != null)
				WriteOffsetFormat(writer, reflection.alsh);
			writer.WriteEndElement();
		}

		[Flag(true)]
		private void WriteOffsetFormat(XmlTextWriter writer, OffsetFormat offset)
		{
			writer.WriteStartElement(FeatureFlags.atbh(463002), null);
			// All three fields are written unconditionally.
			writer.WriteAttributeString(FeatureFlags.atbh(463016), EnumTextMapper.FormatInt(offset.alss));
			writer.WriteAttributeString(FeatureFlags.atbh(463026), EnumTextMapper.FormatInt(offset.alst));
			writer.WriteAttributeString(FeatureFlags.atbh(463036), EnumTextMapper.FormatInt(offset.alsu));
			writer.WriteEndElement();
		}

		[Flag(true)]
		private void WriteFormatState(XmlTextWriter writer)
		{
			FormatState2 state = shapeFormat.GetState();
			// An empty state counts as absent. A connector then copies a non-empty state from its
			// linked series into this format before the check below decides whether anything is
			// written.
			if (state == null || state.IsEmpty())
			{
				if (shapeFormat.alpn == AnnotationSlot.Connector && shapeFormat.alpm is ConnectorHost)
				{
					ConnectorHost host = (ConnectorHost)shapeFormat.alpm;
					Cell linked = host.GetSeries();
					if (linked != null)
					{
						FormatState2 linkedState = linked.GetShapeFormat().GetState();
						if (linkedState != null && !linkedState.IsEmpty())
						{
							shapeFormat.EnsureState().CopyFrom(linkedState);
							state = shapeFormat.GetState();
						}
					}
				}
			}
			if (state == null || state.IsEmpty())
				return;

			writer.WriteStartElement(FeatureFlags.atbh(463046), null);
			if (state.GetVisibility() != null)
				WriteVisibility(writer, state.GetVisibility());
			// The line is passed on whenever present; WriteLine itself drops it if it has no
			// content.
			if (state.GetLine() != null)
				WriteLine(writer, state.GetLine());
			// Shadow, fill and glow are mutually exclusive here, and only the first non-null one
			// is written. For example, a state holding both a fill and a glow writes just the
			// fill.
			if (state.GetShadow() != null)
				WriteShadow(writer, state.GetShadow());
			else if (state.GetFill() != null)
				WriteFill(writer, state.GetFill());
			else if (state.GetGlow() != null)
				WriteGlow(writer, state.GetGlow());
			if (state.GetColorFormat() != null)
				WriteColorFormat(writer, state.GetColorFormat());
			// Amount gets its own child element, and only when non-zero.
			if (state.Amount != 0)
			{
				writer.WriteStartElement(FeatureFlags.atbh(463072), null);
				writer.WriteAttributeString(FeatureFlags.atbh(463096), EnumTextMapper.FormatInt(state.Amount));
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		[Flag(true)]
		private void WriteColorFormat(XmlTextWriter writer, ColorFormat format)
		{
			writer.WriteStartElement(FeatureFlags.atbh(463106), null);
			// Each attribute is compared with its default and omitted when equal. Index, alvr,
			// alvk, Contrast, alvi, alvm, Gamma, alvo and BlendMode default to 0; Level, Softness,
			// alvs and Height default to 100000.
			if (format.Index != 0)
				writer.WriteAttributeString(FeatureFlags.atbh(463132), EnumTextMapper.FormatInt(format.Index));
			if (format.Level != 100000)
				writer.WriteAttributeString(FeatureFlags.atbh(463150), EnumTextMapper.FormatInt(format.Level));
			if (format.alvr != 0)
				writer.WriteAttributeString(FeatureFlags.atbh(463160), EnumTextMapper.FormatInt(format.alvr));
			if (format.alvk != 0)
				writer.WriteAttributeString(FeatureFlags.atbh(463174), EnumTextMapper.FormatInt(format.alvk));
			if (format.Softness != 100000)
				writer.WriteAttributeString(FeatureFlags.atbh(463186), EnumTextMapper.FormatInt(format.Softness));
			if (format.Contrast != 0d)
				writer.WriteAttributeString(FeatureFlags.atbh(463202), EnumTextMapper.FormatDouble(format.Contrast));
			if (format.alvi != 0d)
				writer.WriteAttributeString(FeatureFlags.atbh(463214), EnumTextMapper.FormatDouble(format.alvi));
			if (format.alvm != 0d)
				writer.WriteAttributeString(FeatureFlags.atbh(463224), EnumTextMapper.FormatDouble(format.alvm));
			if (format.alvs != 100000d)
				writer.WriteAttributeString(FeatureFlags.atbh(463242), EnumTextMapper.FormatDouble(format.alvs));
			if (format.Height != 100000d)
				writer.WriteAttributeString(FeatureFlags.atbh(463250), EnumTextMapper.FormatDouble(format.Height));
			if (format.Gamma != 0d)
				writer.WriteAttributeString(FeatureFlags.atbh(463258), EnumTextMapper.FormatDouble(format.Gamma));
			if (format.alvo != 0d)
				writer.WriteAttributeString(FeatureFlags.atbh(463266), EnumTextMapper.FormatDouble(format.alvo));
			if (format.BlendMode != 0)
				writer.WriteAttributeString(FeatureFlags.atbh(463274), EnumTextMapper.FormatPhaseText(format.BlendMode));
			// When alvp is false, a fixed attribute with a fixed value is written; when true,
			// nothing is added.
			if (!format.alvp)
				writer.WriteAttributeString(FeatureFlags.atbh(463286), FeatureFlags.atbh(463314));
			writer.WriteEndElement();
		}

		[Flag(true)]
		private void WriteGlow(XmlTextWriter writer, GlowFormat glow)
		{
			writer.WriteStartElement(FeatureFlags.atbh(463320), null);
			// The aluz string is written as-is, and only when non-empty.
			if (!string.IsNullOrEmpty(glow.aluz))
				writer.WriteAttributeString(FeatureFlags.atbh(463344), glow.aluz);
			if (glow.Transparency != 0)
				writer.WriteAttributeString(FeatureFlags.atbh(463356), EnumTextMapper.FormatInt(glow.Transparency));
			if (glow.alva != 0)
				writer.WriteAttributeString(FeatureFlags.atbh(463368), EnumTextMapper.FormatInt(glow.alva));
			if (glow.GetBrush() != null)
			{
				// The alpha comes from the glow's property bag. When none is stored, -1 keeps
				// WriteColorRef from adding an alpha entry.
				int alpha = GetAlphaIndex(glow.EnsureProperties());
				WriteColorRef(writer, glow.GetBrush().kkh, alpha, workbook);
			}
			writer.WriteEndElement();
		}

		[Flag(true)]
		private void WriteFill(XmlTextWriter writer, FillFormat fill)
		{
			writer.WriteStartElement(FeatureFlags.atbh(463378), null);
			// aluf, alui, Scale, Rotation, aluk and alug are written when non-zero; alum and alun
			// are written when not 100000.
			if (fill.aluf != 0)
				writer.WriteAttributeString(FeatureFlags.atbh(463404), EnumTextMapper.FormatInt(fill.aluf));
			if (fill.alui != 0)
				writer.WriteAttributeString(FeatureFlags.atbh(463422), EnumTextMapper.FormatInt(fill.alui));
			if (fill.Scale != 0)
				writer.WriteAttributeString(FeatureFlags.atbh(463434), EnumTextMapper.FormatInt(fill.Scale));
			if (fill.alum != 100000)
				writer.WriteAttributeString(FeatureFlags.atbh(463444), EnumTextMapper.FormatInt(fill.alum));
			if (fill.alun != 100000)
				writer.WriteAttributeString(FeatureFlags.atbh(463452), EnumTextMapper.FormatInt(fill.alun));
			if (fill.Rotation != 0)
				writer.WriteAttributeString(FeatureFlags.atbh(463460), EnumTextMapper.FormatInt(fill.Rotation));
			if (fill.aluk != 0)
				writer.WriteAttributeString(FeatureFlags.atbh(463468), EnumTextMapper.FormatInt(fill.aluk));
			if (fill.alug != 0)
				writer.WriteAttributeString(FeatureFlags.atbh(463476), EnumTextMapper.FormatPhaseText(fill.alug));
			if (!fill.alul)
				writer.WriteAttributeString(FeatureFlags.atbh(463488), FeatureFlags.atbh(463516));
			if (fill.GetBrush() != null)
			{
				int alpha = GetAlphaIndex(fill.EnsureProperties());
				// A brush whose explicit RGB value is 0 is written through the RGB path of
				// WriteColor. All other brushes keep their own color kind.
				bool black = IsBlackRgb(fill.GetBrush());
				WriteColor(writer, fill.GetBrush().kkh, alpha, workbook, black);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// True only for a non-automatic RGB color whose value is 0. Indexed colors and automatic
		/// colors give false even when they would resolve to black.
		/// </summary>
		private bool IsBlackRgb(BoundsData brush)
		{
			if (!brush.kkh.IsAutomatic() && brush.kkh.ColorKind() == ValueKind.Rgb && brush.kkh.RgbValue() == 0)
				return true;
			return false;
		}

		[Flag(true)]
		private void WriteShadow(XmlTextWriter writer, ShadowFormat shadow)
		{
			writer.WriteStartElement(FeatureFlags.atbh(463522), null);
			// Each of the three fields is omitted when 0.
			if (shadow.altr != 0)
				writer.WriteAttributeString(FeatureFlags.atbh(463548), EnumTextMapper.FormatInt(shadow.altr));
			if (shadow.altt != 0)
				writer.WriteAttributeString(FeatureFlags.atbh(463566), EnumTextMapper.FormatInt(shadow.altt));
			if (shadow.alts != 0)
				writer.WriteAttributeString(FeatureFlags.atbh(463578), EnumTextMapper.FormatInt(shadow.alts));
			if (shadow.GetBrush() != null)
			{
				int alpha = GetAlphaIndex(shadow.EnsureProperties());
				bool black = IsBlackRgb(shadow.GetBrush());
				WriteColor(writer, shadow.GetBrush().kkh, alpha, workbook, black);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Gives the stored alpha as an int, or -1 when the bag is null, its Count is -1, or it has
		/// no Alpha entry. The value -1 means "no alpha" in WriteColor.
		/// </summary>
		private int GetAlphaIndex(PropertyBag properties)
		{
			if (properties == null || properties.Count == -1)
				return -1;
			object value = properties.GetValue(ExtensionKey.Alpha);
			// The stored object is unboxed straight to int. This assumes the Alpha entry was
			// stored as an int.
			if (value != null)
				return (int)value;
			return -1;
		}

		[Flag(true)]
		private void WriteLine(XmlTextWriter writer, LineFormat line)
		{
			// A line without content writes nothing, not even an empty element.
			if (!line.HasContent())
				return;
			writer.WriteStartElement(FeatureFlags.atbh(463588), null);
			if (line.altc != 0)
				writer.WriteAttributeString(FeatureFlags.atbh(463604), EnumTextMapper.FormatInt(line.altc));
			if (line.PeekBrush() != null)
			{
				int alpha = GetAlphaIndex(line.EnsureProperties());
				WriteColorRef(writer, line.PeekBrush().kkh, alpha, workbook);
			}
			writer.WriteEndElement();
		}

		[Flag(true)]
		private void WriteVisibility(XmlTextWriter writer, VisibilityFormat visibility)
		{
			writer.WriteStartElement(FeatureFlags.atbh(463614), null);
			// Order is written only when non-zero. A fixed hidden-style attribute appears only
			// when IsVisible() is false.
			if (visibility.Order != 0)
				writer.WriteAttributeString(FeatureFlags.atbh(463630), EnumTextMapper.FormatInt(visibility.Order));
			if (!visibility.IsVisible())
				writer.WriteAttributeString(FeatureFlags.atbh(463640), FeatureFlags.atbh(463652));
			writer.WriteEndElement();
		}

		private bool ShouldWriteStyle(AxisLabelStyle style)
		{
			// Styles whose GetFillMode() is zero are skipped. A solid pattern whose background is
			// automatic is also skipped, because it carries nothing to export.
			bool result = style != null && style.GetFillMode() != 0;
			if (result && style.GetFill().atga == ChartObjectKind.Pattern && style.GetFill().GetHatchStyle() == ChartTypeCode.Solid
				&& style.GetFill().GetPatternFill().backgroundValue.IsAutomatic())
				result = false;
			return result;
		}

		/// <summary>
		/// Dispatches on the fill kind. A kind outside the five handled ones writes nothing, and no
		/// element is opened.
		/// </summary>
		internal void WriteValue(XmlTextWriter writer, CellValue value)
		{
			if (value.GetFillKind() == FillKind.NoFill)
			{
				writer.WriteElementString(FeatureFlags.atbh(463658), null);
				return;
			}
			if (value.GetFillKind() == FillKind.Gradient)
			{
				Series2 series = value.GetGradientFill();
				WriteGradient(writer, series);
				return;
			}
			if (value.GetFillKind() == FillKind.Pattern)
			{
				WritePattern(writer, value);
				return;
			}
			if (value.GetFillKind() == FillKind.Picture)
			{
				WritePicture(writer, value);
				return;
			}
			if (value.GetFillKind() == FillKind.Solid)
			{
				writer.WriteStartElement(FeatureFlags.atbh(463678), null);
				// An alpha of 100000 becomes -1, so no alpha is written. For example, GetAlpha()
				// of 60000 is passed on and written, while 100000 is dropped.
				int alpha = value.GetSolidFill().GetAlpha() == 100000 ? -1 : value.GetSolidFill().GetAlpha();
				WriteColorRef(writer, value.GetSolidFill().PrimaryColorChoice, alpha, workbook);
				writer.WriteEndElement();
			}
		}

		private void WritePicture(XmlTextWriter writer, CellValue value)
		{
			// The picture bytes are registered first because the reference string is needed as an
			// attribute of the first child element.
			PictureItem picture = value.GetPictureIfPresent();
			string reference = null;
			if (isWrapped)
				reference = wrapper.Context.EmbedImage(picture.ExportBytes);
			else
				reference = imageRegistry.RegisterImage(picture.ExportBytes);

			writer.WriteStartElement(FeatureFlags.atbh(463704), null);
			writer.WriteStartElement(FeatureFlags.atbh(463728), null);
			writer.WriteAttributeString(FeatureFlags.atbh(463744), reference);
			// The quality child appears only when QualityScaled differs from 100000.
			if (picture.QualityScaled != 100000)
			{
				writer.WriteStartElement(FeatureFlags.atbh(463762), null);
				writer.WriteAttributeString(FeatureFlags.atbh(463792), EnumTextMapper.FormatInt(picture.QualityScaled));
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			// An empty element always follows the reference element. After it comes either the
			// grayscale settings or the color settings, never both.
			writer.WriteElementString(FeatureFlags.atbh(463802), null);
			if (picture.UsesGrayscale)
				WriteGrayscale(writer, picture);
			else
				WriteColorSettings(writer, picture);
			writer.WriteEndElement();
		}

		[Flag(true)]
		private void WriteGrayscale(XmlTextWriter writer, PictureItem picture)
		{
			// Width and height are truncated to int. Thickness and depth are scaled by 1000 and
			// rounded, so a thickness of 0.25 is written as 250. Brush style and anchor position
			// are always written.
			PlotMetrics metrics = picture.GrayscaleSettings;
			writer.WriteStartElement(FeatureFlags.atbh(463824), null);
			if (metrics.GetWidth() != 0d)
				writer.WriteAttributeString(FeatureFlags.atbh(463840), EnumTextMapper.FormatInt((int)metrics.GetWidth()));
			if (metrics.GetHeight() != 0d)
				writer.WriteAttributeString(FeatureFlags.atbh(463848), EnumTextMapper.FormatInt((int)metrics.GetHeight()));
			if (metrics.GetThickness() != 0d)
				writer.WriteAttributeString(FeatureFlags.atbh(463856), EnumTextMapper.FormatInt((int)System.Math.Round(metrics.GetThickness() * 1000)));
			if (metrics.GetDepth() != 0d)
				writer.WriteAttributeString(FeatureFlags.atbh(463864), EnumTextMapper.FormatInt((int)System.Math.Round(metrics.GetDepth() * 1000)));
			writer.WriteAttributeString(FeatureFlags.atbh(463872), EnumTextMapper.FormatScopeText(metrics.GetBrushStyle()));
			writer.WriteAttributeString(FeatureFlags.atbh(463884), EnumTextMapper.FormatPhaseText(metrics.GetAnchorPosition()));
			writer.WriteEndElement();
		}

		[Flag(true)]
		private void WriteColorSettings(XmlTextWriter writer, PictureItem picture)
		{
			TextStyle settings = picture.ColorSettings;
			writer.WriteStartElement(FeatureFlags.atbh(463896), null);
			writer.WriteStartElement(FeatureFlags.atbh(463918), null);
			// Each margin is truncated to int and written only when non-zero, inside two nested
			// elements that are always written.
			if (settings.GetLeftMargin() != 0d)
				writer.WriteAttributeString(FeatureFlags.atbh(463942), EnumTextMapper.FormatInt((int)settings.GetLeftMargin()));
			if (settings.GetRightMargin() != 0d)
				writer.WriteAttributeString(FeatureFlags.atbh(463948), EnumTextMapper.FormatInt((int)settings.GetRightMargin()));
			if (settings.GetBottomMargin() != 0d)
				writer.WriteAttributeString(FeatureFlags.atbh(463954), EnumTextMapper.FormatInt((int)settings.GetBottomMargin()));
			if (settings.GetTopMargin() != 0d)
				writer.WriteAttributeString(FeatureFlags.atbh(463960), EnumTextMapper.FormatInt((int)settings.GetTopMargin()));
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		[Flag(true)]
		private void WriteGradient(XmlTextWriter writer, Series2 series)
		{
			writer.WriteStartElement(FeatureFlags.atbh(463966), null);
			// acke chooses between two fixed values for the kind attribute.
			string kind = series.acke ? FeatureFlags.atbh(463996) : FeatureFlags.atbh(463990);
			writer.WriteAttributeString(FeatureFlags.atbh(464002), kind);
			// The stop list is written only when there are points. Each stop's value is multiplied
			// by 1000, so 0.5 becomes 500, and a percent of 100000 becomes alpha -1.
			if (series.GetPoints().Count > 0)
			{
				writer.WriteStartElement(FeatureFlags.atbh(464030), null);
				for (int i = 0; i < series.GetPoints().Count; i++)
				{
					DataPoint point = series.GetPoints().GetItem(i);
					writer.WriteStartElement(FeatureFlags.atbh(464048), null);
					writer.WriteAttributeString(FeatureFlags.atbh(464060), EnumTextMapper.FormatDouble(point.GetValue() * 1000d));
					int alpha = point.GetPercentMilli() == 100000 ? -1 : point.GetPercentMilli();
					WriteColorRef(writer, point.acli, alpha, workbook);
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
			// The direction block is written only when ackc is set. A linear gradient writes an
			// angle plus a scaled flag when true; any other gradient writes a path mode and a
			// fill-rectangle child.
			if (series.ackc != null)
			{
				if (series.IsLinear())
				{
					writer.WriteStartElement(FeatureFlags.atbh(464070), null);
					writer.WriteAttributeString(FeatureFlags.atbh(464084), EnumTextMapper.FormatInt(series.GetLinearFill().angle));
					if (series.GetLinearFill().scaled)
						writer.WriteAttributeString(FeatureFlags.atbh(464094), FeatureFlags.atbh(464110));
					writer.WriteEndElement();
				}
				else
				{
					GradientFill fill = series.GetGradientFill();
					writer.WriteStartElement(FeatureFlags.atbh(464116), null);
					writer.WriteAttributeString(FeatureFlags.atbh(464132), EnumTextMapper.FormatModeLabel(fill.Path));
					WriteGradientFill(writer, fill, FeatureFlags.atbh(464144));
					writer.WriteEndElement();
				}
			}
			// The secondary rectangle reuses WriteGradientFill under a different name suffix.
			if (series.PeekSecondaryGradient() != null)
				WriteGradientFill(writer, series.PeekSecondaryGradient(), FeatureFlags.atbh(464168));
			writer.WriteEndElement();
		}

		[Flag(true)]
		private void WriteGradientFill(XmlTextWriter writer, GradientFill fill, string name)
		{
			// Each inset is omitted when 0, so a fill with all four insets at 0 writes an empty
			// element.
			writer.WriteStartElement(FeatureFlags.atbh(464188) + name, null);
			if (fill.LeftInset != 0)
				writer.WriteAttributeString(FeatureFlags.atbh(464196), EnumTextMapper.FormatInt(fill.LeftInset));
			if (fill.TopInset != 0)
				writer.WriteAttributeString(FeatureFlags.atbh(464202), EnumTextMapper.FormatInt(fill.TopInset));
			if (fill.RightInset != 0)
				writer.WriteAttributeString(FeatureFlags.atbh(464208), EnumTextMapper.FormatInt(fill.RightInset));
			if (fill.BottomInset != 0)
				writer.WriteAttributeString(FeatureFlags.atbh(464214), EnumTextMapper.FormatInt(fill.BottomInset));
			writer.WriteEndElement();
		}

		[Flag(true)]
		private void WritePattern(XmlTextWriter writer, CellValue value)
		{
			CellColorModel model = value.GetPatternFill();
			// The pattern kind comes from the model's format info. The two color children follow,
			// each with its own alpha.
			string kind = EnumTextMapper.FormatTcKind(model.FormatInfo());
			writer.WriteStartElement(FeatureFlags.atbh(464220), null);
			writer.WriteAttributeString(FeatureFlags.atbh(464244), kind);
			writer.WriteStartElement(FeatureFlags.atbh(464256), null);
			// A scale percent of 100 gives -1, so no alpha is written. Any other percent is
			// multiplied by 1000; for example, 40 becomes alpha 40000.
			int alpha = model.ForegroundScalePercent() == 100 ? -1 : model.ForegroundScalePercent() * 1000;
			WriteColorRef(writer, model.backgroundValue, alpha, workbook);
			writer.WriteEndElement();
			writer.WriteStartElement(FeatureFlags.atbh(464274), null);
			alpha = model.BackgroundScalePercent() == 100 ? -1 : model.BackgroundScalePercent() * 1000;
			WriteColorRef(writer, model.alwa, alpha, workbook);
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		[Flag(true)]
		private void WriteArea(XmlTextWriter writer, AreaFormatSource area)
		{
			// Attributes must be written before any child element, because XmlTextWriter rejects
			// attributes once element content has started. That is why weight, font and style come
			// first here.
			writer.WriteStartElement(FeatureFlags.atbh(464292), null);
			object property = null;
			if (area.IsWeightSet())
			{
				// The weight in points is converted by PointsToEmu before being formatted as an
				// int.
				string size = EnumTextMapper.FormatInt(EnumTextMapper.PointsToEmu(area.GetWeightInPoints()));
				writer.WriteAttributeString(FeatureFlags.atbh(464304), size);
			}
			if (area.IsVisible())
			{
				property = area.GetOrCreateProperties().GetValue(ExtensionKey.FontRef);
				if (property != null)
				{
					FontRef fontRef = (FontRef)property;
					writer.WriteAttributeString(FeatureFlags.atbh(464310), EnumTextMapper.ToSourceKindName(fontRef));
				}
				property = area.GetOrCreateProperties().GetValue(ExtensionKey.Style);
				if (property != null)
				{
					ColorRef colorRef = (ColorRef)property;
					writer.WriteAttributeString(FeatureFlags.atbh(464320), EnumTextMapper.FormatStyle(colorRef));
				}
			}
			// If IsVisible() is false, the font and style attributes above were not written either, and
			// a single empty element stands for the whole fill.
			if (!area.IsVisible())
			{
				writer.WriteElementString(FeatureFlags.atbh(464332), null);
			}
			else if (area.GetGradientSourceKind() == GradientSourceKind.Path || area.GetGradientSourceKind() == GradientSourceKind.Rectangular
				|| area.GetGradientSourceKind() == GradientSourceKind.Radial)
			{
				WritePathGradient(writer, area);
			}
			else if (area.IsColorSet())
			{
				if (area.GetColorMode() == ColorMode.Gradient)
					WriteGradient(writer, area.GetGradient());
				else if (area.GetColorMode() == ColorMode.Solid)
					WriteSolid(writer, area);
			}
			// The mode value only needs to be present. The text written comes from GetCapStyle,
			// not from the stored property.
			property = area.GetOrCreateProperties().GetValue(ExtensionKey.Mode);
			if (property != null)
			{
				string mode = EnumTextMapper.FormatMode(area.GetCapStyle());
				WriteValueElement(writer, FeatureFlags.atbh(464352), FeatureFlags.atbh(464358), mode);
			}
			// Blank handling and the two alignment blocks follow the fill, in this order, for
			// every area.
			WriteBlank(writer, area);
			WriteAlignment(writer, area, true);
			WriteAlignment(writer, area, false);
			writer.WriteEndElement();
		}

		[Flag(true)]
		private void WriteAlignment(XmlTextWriter writer, AreaFormatSource area, bool primary)
		{
			object align = null;
			object anchor = null;
			object fillMode = null;
			string suffix = null;
			// The primary and secondary blocks read parallel property keys and differ only in the
			// element name suffix.
			if (primary)
			{
				align = area.GetOrCreateProperties().GetValue(ExtensionKey.PrimaryAlign);
				anchor = area.GetOrCreateProperties().GetValue(ExtensionKey.PrimaryAnchor);
				fillMode = area.GetOrCreateProperties().GetValue(ExtensionKey.PrimaryFillMode);
				suffix = FeatureFlags.atbh(464378);
			}
			else
			{
				align = area.GetOrCreateProperties().GetValue(ExtensionKey.SecondaryAlign);
				anchor = area.GetOrCreateProperties().GetValue(ExtensionKey.SecondaryAnchor);
				fillMode = area.GetOrCreateProperties().GetValue(ExtensionKey.SecondaryFillMode);
				suffix = FeatureFlags.atbh(464396);
			}
			// With none of the three properties present, no element is written for this side.
			if (fillMode == null && align == null && anchor == null)
				return;

			writer.WriteStartElement(FeatureFlags.atbh(464414) + suffix, null);
			if (align != null)
				writer.WriteAttributeString(FeatureFlags.atbh(464422), EnumTextMapper.ToAlignmentName((AlignMode)align));
			if (anchor != null)
				writer.WriteAttributeString(FeatureFlags.atbh(464434), EnumTextMapper.ToOrientationName((AnchorKind)anchor));
			if (fillMode != null)
				writer.WriteAttributeString(FeatureFlags.atbh(464440), EnumTextMapper.ToFillModeName((FillMode2)fillMode));
			writer.WriteEndElement();
		}

		[Flag(true)]
		private void WriteBlank(XmlTextWriter writer, AreaFormatSource area)
		{
			// Only the Zero, Span and Gap kinds produce output. Span writes an element with one
			// fixed attribute, and any other kind writes nothing.
			object property = area.GetOrCreateProperties().GetValue(ExtensionKey.Blank);
			if (property != null)
			{
				BlankKind kind = (BlankKind)property;
				if (kind == BlankKind.Zero)
				{
					writer.WriteElementString(FeatureFlags.atbh(464450), null);
					return;
				}
				if (kind == BlankKind.Span)
				{
					writer.WriteStartElement(FeatureFlags.atbh(464468), null);
					writer.WriteAttributeString(FeatureFlags.atbh(464486), FeatureFlags.atbh(464496));
					writer.WriteEndElement();
					return;
				}
				if (kind == BlankKind.Gap)
					writer.WriteElementString(FeatureFlags.atbh(464512), null);
			}
		}

		private void WriteSolid(XmlTextWriter writer, AreaFormatSource area)
		{
			writer.WriteStartElement(FeatureFlags.atbh(464530), null);
			// The alpha comes from the area's properties when stored there; otherwise -1
			// suppresses it.
			int alpha = -1;
			object property = area.GetOrCreateProperties().GetValue(ExtensionKey.Alpha);
			if (property != null)
				alpha = (int)property;
			WriteColorRef(writer, area.rwi, alpha, workbook);
			writer.WriteEndElement();
		}

		[Flag(true)]
		private void WritePathGradient(XmlTextWriter writer, AreaFormatSource area)
		{
			// Starts from the default kind, which covers GradientSourceKind.Path, and replaces it
			// for Rectangular or Radial.
			string kind = FeatureFlags.atbh(464556);
			if (area.GetGradientSourceKind() == GradientSourceKind.Rectangular)
				kind = FeatureFlags.atbh(464570);
			else if (area.GetGradientSourceKind() == GradientSourceKind.Radial)
				kind = FeatureFlags.atbh(464584);
			writer.WriteStartElement(FeatureFlags.atbh(464598), null);
			writer.WriteAttributeString(FeatureFlags.atbh(464622), kind);
			writer.WriteStartElement(FeatureFlags.atbh(464634), null);
			// Both child blocks write fixed values through WriteValueElement. Nothing from the
			// area apart from its source kind affects the output.
			WriteValueElement(writer, FeatureFlags.atbh(464652), FeatureFlags.atbh(464658), FeatureFlags.atbh(464676));
			writer.WriteEndElement();
			writer.WriteStartElement(FeatureFlags.atbh(464692), null);
			WriteValueElement(writer, FeatureFlags.atbh(464710), FeatureFlags.atbh(464716), FeatureFlags.atbh(464734));
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		/// <summary>
		/// A shorthand that never forces the RGB path, so the color keeps its own kind.
		/// </summary>
		internal static void WriteColorRef(XmlTextWriter writer, ColorChoice color, int alpha, Workbook2 workbook)
		{
			WriteColor(writer, color, alpha, workbook, false);
		}

		[Flag(true)]
		internal static void WriteColor(XmlTextWriter writer, ColorChoice color, int alpha, Workbook2 workbook, bool useRgb)
		{
			bool started = false;
			// With useRgb set, the color is resolved against the workbook and written as hex. If
			// RgbToHex returns null, the normal path below runs instead.
			if (useRgb)
			{
				string rgb = EnumTextMapper.RgbToHex(color.ToRgb(workbook));
				if (rgb != null)
				{
					writer.WriteStartElement(FeatureFlags.atbh(464750), FeatureFlags.atbh(464756), null);
					writer.WriteAttributeString(FeatureFlags.atbh(464774), rgb);
					started = true;
				}
			}
			if (!started)
			{
				// Indexed colors are written by normalized label. An RGB kind is formatted
				// straight from RgbValue, and every other kind is resolved through ToColor with
				// the workbook.
				if (color.ColorKind() == ValueKind.Indexed)
				{
					writer.WriteStartElement(FeatureFlags.atbh(464784), FeatureFlags.atbh(464790), null);
					writer.WriteAttributeString(FeatureFlags.atbh(464812), EnumTextMapper.IndexToNormalizedLabel(color.RgbValue()));
				}
				else
				{
					writer.WriteStartElement(FeatureFlags.atbh(464822), FeatureFlags.atbh(464828), null);
					if (color.ColorKind() == ValueKind.Rgb)
						writer.WriteAttributeString(FeatureFlags.atbh(464846), EnumTextMapper.FormatHexColor(System.Drawing.Color.FromArgb(color.RgbValue())));
					else
						writer.WriteAttributeString(FeatureFlags.atbh(464856), EnumTextMapper.FormatHexColor(color.ToColor(workbook)));
				}
			}
			// ApplyAlpha runs before the adjustment loop, so the loop sees the alpha entry it just
			// added or updated.
			if (alpha != -1)
				ApplyAlpha(color, alpha);
			if (color.Effects() != null)
			{
				foreach (AdjustmentItem item in color.EffectList())
				{
					string name = GetAdjustmentName(item.agum);
					if (name != null)
					{
						// Gamma and InverseGamma are written as elements without a value. Every
						// other named kind, including Complement, Inverse and Grayscale, is
						// written with its agun value. Kinds that have no name are skipped.
						if (item.agum != AdjustmentKind.Gamma && item.agum != AdjustmentKind.InverseGamma)
							WriteValueElement(writer, FeatureFlags.atbh(464866), name, EnumTextMapper.FormatInt(item.agun));
						else
							writer.WriteElementString(FeatureFlags.atbh(464872) + name, null);
					}
				}
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Updates an existing Alpha adjustment in place rather than adding a second one. An Alpha
		/// entry is added only when none is found.
		/// </summary>
		private static void ApplyAlpha(ColorChoice color, int alpha)
		{
			if (alpha != -1)
			{
				AdjustmentItem item = color.EffectList().FindItem(AdjustmentKind.Alpha);
				if (item != null)
				{
					item.agun = alpha;
					return;
				}
				color.EffectList().AddOperation(AdjustmentKind.Alpha, alpha);
			}
		}

		/// <summary>
		/// Maps each adjustment kind to its element name. Unmapped kinds return null, and
		/// WriteColor skips them.
		/// </summary>
		private static string GetAdjustmentName(AdjustmentKind kind)
		{
			switch (kind)
			{
				case AdjustmentKind.Tint:
					return FeatureFlags.atbh(464880);
				case AdjustmentKind.Shade:
					return FeatureFlags.atbh(464892);
				case AdjustmentKind.Alpha:
					return FeatureFlags.atbh(464906);
				case AdjustmentKind.AlphaOffset:
					return FeatureFlags.atbh(464920);
				case AdjustmentKind.AlphaModulation:
					return FeatureFlags.atbh(464940);
				case AdjustmentKind.Hue:
					return FeatureFlags.atbh(464960);
				case AdjustmentKind.HueOffset:
					return FeatureFlags.atbh(464970);
				case AdjustmentKind.HueModulation:
					return FeatureFlags.atbh(464986);
				case AdjustmentKind.Saturation:
					return FeatureFlags.atbh(465002);
				case AdjustmentKind.SaturationOffset:
					return FeatureFlags.atbh(465016);
				case AdjustmentKind.SaturationModulation:
					return FeatureFlags.atbh(465036);
				case AdjustmentKind.Luminance:
					return FeatureFlags.atbh(465056);
				case AdjustmentKind.LuminanceOffset:
					return FeatureFlags.atbh(465068);
				case AdjustmentKind.LuminanceModulation:
					return FeatureFlags.atbh(465086);
				case AdjustmentKind.Red:
					return FeatureFlags.atbh(465104);
				case AdjustmentKind.RedOffset:
					return FeatureFlags.atbh(465114);
				case AdjustmentKind.RedModulation:
					return FeatureFlags.atbh(465130);
				case AdjustmentKind.Green:
					return FeatureFlags.atbh(465146);
				case AdjustmentKind.GreenOffset:
					return FeatureFlags.atbh(465156);
				case AdjustmentKind.GreenModulation:
					return FeatureFlags.atbh(465172);
				case AdjustmentKind.Blue:
					return FeatureFlags.atbh(465188);
				case AdjustmentKind.BlueOffset:
					return FeatureFlags.atbh(465198);
				case AdjustmentKind.BlueModulation:
					return FeatureFlags.atbh(465214);
				case AdjustmentKind.Gamma:
					return FeatureFlags.atbh(465230);
				case AdjustmentKind.InverseGamma:
					return FeatureFlags.atbh(465244);
				case AdjustmentKind.Complement:
					return FeatureFlags.atbh(465264);
				case AdjustmentKind.Inverse:
					return FeatureFlags.atbh(465276);
				case AdjustmentKind.Grayscale:
					return FeatureFlags.atbh(465288);
				default:
					return null;
			}
		}

		[Flag(true)]
		private static void WriteValueElement(XmlTextWriter writer, string prefix, string name, string value)
		{
			// The element name joins the caller's prefix, a fixed separator and the name. A single
			// attribute holds the value.
			writer.WriteStartElement(prefix + FeatureFlags.atbh(465298) + name, null);
			writer.WriteAttributeString(FeatureFlags.atbh(465304), value);
			writer.WriteEndElement();
		}
	}
}
