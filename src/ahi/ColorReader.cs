using System.Collections;
using System.Xml;

namespace ahi
{
	/// <summary>
	/// Reads the colour, gradient and effect elements of a drawing's shape properties, the inverse
	/// of what XmlExport3.ElementWriter writes: a colour element (an RGB value or a palette index)
	/// with its adjustment elements (tint, shade, alpha and the others, each with a value, gamma and
	/// inverse gamma without one); a gradient's stop list, its linear angle or path, and its tile
	/// rectangle. The alpha of a colour is also given to the caller in a property bag, in
	/// thousandths of a percent.
	/// </summary>
	internal class ColorReader
	{
		// hidden strings, blank in this repository (see Config2.FeatureFlags); none is supplied
		// here, so no colour, stop or effect element is recognised and the colours read are empty
		private static readonly string _RGBCOLORELEMENT = string.Empty;
		private static readonly string _INDEXEDCOLORELEMENT = string.Empty;
		private static readonly string _VALUEATTRIBUTE = string.Empty;
		private static readonly string _STOPLISTELEMENT = string.Empty;
		private static readonly string _STOPELEMENT = string.Empty;
		private static readonly string _POSITIONATTRIBUTE = string.Empty;
		private static readonly string _ROTATEWITHSHAPEATTRIBUTE = string.Empty;
		private static readonly string _TRUEVALUE = string.Empty;
		private static readonly string _LINEARELEMENT = string.Empty;
		private static readonly string _ANGLEATTRIBUTE = string.Empty;
		private static readonly string _SCALEDATTRIBUTE = string.Empty;
		private static readonly string _PATHELEMENT = string.Empty;
		private static readonly string _PATHATTRIBUTE = string.Empty;
		private static readonly string _FILLRECTANGLEELEMENT = string.Empty;
		private static readonly string _TILERECTANGLEELEMENT = string.Empty;
		private static readonly string _LEFTATTRIBUTE = string.Empty;
		private static readonly string _TOPATTRIBUTE = string.Empty;
		private static readonly string _RIGHTATTRIBUTE = string.Empty;
		private static readonly string _BOTTOMATTRIBUTE = string.Empty;
		private static readonly string _FILLOVERLAYELEMENT = string.Empty;
		private static readonly string _SOLIDFILLELEMENT = string.Empty;
		private static readonly string _GRADIENTFILLELEMENT = string.Empty;

		// The names of the colour adjustments, in the order of bar.AdjustmentKind (hidden strings,
		// blank in this repository).
		private static readonly string[] _ADJUSTMENTNAMES = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Repeat(string.Empty, 32));

		private apc.Book book;

		private Hashtable relationships;

		private Metadata7.Workbook2 workbook;

		internal ColorReader(apc.Book book, Hashtable relationships)
		{
			this.book = book;
			this.relationships = relationships;
			this.workbook = book.Sheet.BookName();
		}

		/// <summary>
		/// The relationships of the part being read, by id.
		/// </summary>
		internal Hashtable Relationships
		{
			get { return this.relationships; }
		}

		/// <summary>
		/// Reads the colour held by the element the reader is on, and its adjustments. The reader
		/// is left past the element. An element without a colour gives an empty colour; bag, when
		/// given, receives the alpha.
		/// </summary>
		internal static Fills.ColorChoice ReadColor(XmlTextReader reader, clr.PropertyBag bag)
		{
			Fills.ColorChoice color = new Fills.ColorChoice(false);
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return color;
			}
			int depth = reader.Depth;
			reader.Read();
			while (!reader.EOF && reader.Depth > depth)
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Read();
					continue;
				}
				string name = reader.LocalName;
				if (name == _RGBCOLORELEMENT)
				{
					string value = reader.GetAttribute(_VALUEATTRIBUTE);
					if (value != null)
					{
						// Six hex digits, red first; the colour is opaque.
						color.SetColor(ahc.ValueKind.Rgb, unchecked((int)0xFF000000) | Converters2.EnumTextMapper.ParseHexInt(value));
					}
					ReadAdjustments(reader, color, bag);
				}
				else if (name == _INDEXEDCOLORELEMENT)
				{
					string value = reader.GetAttribute(_VALUEATTRIBUTE);
					if (value != null)
					{
						color.SetColor(ahc.ValueKind.Indexed, Converters2.EnumTextMapper.ParseInt(value));
					}
					ReadAdjustments(reader, color, bag);
				}
				else
				{
					reader.Skip();
				}
			}
			if (!reader.EOF && reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth)
			{
				reader.Read();
			}
			return color;
		}

		/// <summary>
		/// The adjustment elements inside a colour element, in their order; the reader is left past
		/// the colour element.
		/// </summary>
		private static void ReadAdjustments(XmlTextReader reader, Fills.ColorChoice color, clr.PropertyBag bag)
		{
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			while (!reader.EOF && reader.NodeType != XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				int kind = System.Array.IndexOf(_ADJUSTMENTNAMES, reader.LocalName);
				if (kind >= 0)
				{
					bar.AdjustmentKind adjustment = (bar.AdjustmentKind)kind;
					string value = reader.GetAttribute(_VALUEATTRIBUTE);
					int amount = value == null ? 0 : Converters2.EnumTextMapper.ParseInt(value);
					color.EffectList().AddOperation(adjustment, amount);
					if (adjustment == bar.AdjustmentKind.Alpha && bag != null)
					{
						bag.SetValue(ckt.ExtensionKey.Alpha, amount);
					}
				}
				reader.Skip();
			}
			reader.Read();
		}

		/// <summary>
		/// Reads a gradient fill into gradient: whether it turns with the shape, its stops (the
		/// position in thousandths of a percent, the colour and its alpha), then a linear angle or a
		/// path with its fill rectangle, and the tile rectangle.
		/// </summary>
		internal void ReadGradient(XmlTextReader reader, Charting4.Series2 gradient)
		{
			if (gradient == null)
			{
				reader.Skip();
				return;
			}
			string rotate = reader.GetAttribute(_ROTATEWITHSHAPEATTRIBUTE);
			if (rotate != null)
			{
				gradient.acke = rotate == _TRUEVALUE;
			}
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			while (!reader.EOF && reader.NodeType != XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				string name = reader.LocalName;
				if (name == _STOPLISTELEMENT)
				{
					this.ReadStops(reader, gradient);
				}
				else if (name == _LINEARELEMENT)
				{
					ej.LinearFill linear = new ej.LinearFill();
					string angle = reader.GetAttribute(_ANGLEATTRIBUTE);
					if (angle != null)
					{
						linear.angle = Converters2.EnumTextMapper.ParseInt(angle);
					}
					linear.scaled = reader.GetAttribute(_SCALEDATTRIBUTE) == _TRUEVALUE;
					gradient.fill = linear;
					reader.Skip();
				}
				else if (name == _PATHELEMENT)
				{
					atd.GradientFill path = new atd.GradientFill();
					string kind = reader.GetAttribute(_PATHATTRIBUTE);
					if (kind != null)
					{
						path.Path = Converters2.EnumTextMapper.ParseModeLabel(kind);
					}
					gradient.fill = path;
					this.ReadRectangles(reader, path);
				}
				else if (name == _TILERECTANGLEELEMENT)
				{
					ReadRectangle(reader, gradient.GetSecondaryGradient());
					reader.Skip();
				}
				else
				{
					reader.Skip();
				}
			}
			reader.Read();
		}

		private void ReadStops(XmlTextReader reader, Charting4.Series2 gradient)
		{
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			while (!reader.EOF && reader.NodeType != XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType == XmlNodeType.Element && reader.LocalName == _STOPELEMENT)
				{
					string position = reader.GetAttribute(_POSITIONATTRIBUTE);
					double value = position == null ? 0d : Converters2.EnumTextMapper.ParseDouble(position) / 1000d;
					clr.PropertyBag bag = new clr.PropertyBag();
					Fills.ColorChoice color = ReadColor(reader, bag);
					object alpha = bag.GetValue(ckt.ExtensionKey.Alpha);
					// The stop keeps its opacity in percent: 40000 reads back as 40.
					int percent = alpha == null ? 100 : (int)alpha / 1000;
					gradient.GetPoints().AddValue(value, new cgx.BoundsData(this.workbook, color), percent);
					continue;
				}
				reader.Skip();
			}
			reader.Read();
		}

		/// <summary>
		/// The fill rectangle inside a path element; the reader is left past the path element.
		/// </summary>
		private void ReadRectangles(XmlTextReader reader, atd.GradientFill path)
		{
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			while (!reader.EOF && reader.NodeType != XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType == XmlNodeType.Element && reader.LocalName == _FILLRECTANGLEELEMENT)
				{
					ReadRectangle(reader, path);
				}
				reader.Skip();
			}
			reader.Read();
		}

		/// <summary>
		/// The four insets of a rectangle element; missing ones are 0.
		/// </summary>
		private static void ReadRectangle(XmlTextReader reader, atd.GradientFill fill)
		{
			fill.LeftInset = ReadInt(reader, _LEFTATTRIBUTE);
			fill.TopInset = ReadInt(reader, _TOPATTRIBUTE);
			fill.RightInset = ReadInt(reader, _RIGHTATTRIBUTE);
			fill.BottomInset = ReadInt(reader, _BOTTOMATTRIBUTE);
		}

		private static int ReadInt(XmlTextReader reader, string name)
		{
			string value = reader.GetAttribute(name);
			return value == null ? 0 : Converters2.EnumTextMapper.ParseInt(value);
		}

		/// <summary>
		/// Reads an effect list. Its effects are kept as the markup the caller stores; the one that
		/// paints the shape, the fill overlay, gives the fill its solid colour or its gradient.
		/// </summary>
		internal void ReadEffects(XmlTextReader reader, cae.CellValue fill)
		{
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			while (!reader.EOF && reader.NodeType != XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType == XmlNodeType.Element && reader.LocalName == _FILLOVERLAYELEMENT)
				{
					this.ReadOverlay(reader, fill);
					continue;
				}
				reader.Skip();
			}
			reader.Read();
		}

		private void ReadOverlay(XmlTextReader reader, cae.CellValue fill)
		{
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			while (!reader.EOF && reader.NodeType != XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				if (reader.LocalName == _SOLIDFILLELEMENT)
				{
					this.ApplySolid(ReadColorAndAlpha(reader, out int alpha), alpha, fill);
				}
				else if (reader.LocalName == _GRADIENTFILLELEMENT)
				{
					fill.SetFillKind(cox.FillKind.Gradient);
					this.ReadGradient(reader, fill.GetGradientFill());
				}
				else
				{
					reader.Skip();
				}
			}
			reader.Read();
		}

		/// <summary>
		/// Reads an effect reference: the colour it gives becomes the fill's solid colour.
		/// </summary>
		internal void ReadEffectReference(XmlTextReader reader, cae.CellValue fill)
		{
			Fills.ColorChoice color = ReadColorAndAlpha(reader, out int alpha);
			if (!color.IsEmpty())
			{
				this.ApplySolid(color, alpha, fill);
			}
		}

		private static Fills.ColorChoice ReadColorAndAlpha(XmlTextReader reader, out int alpha)
		{
			clr.PropertyBag bag = new clr.PropertyBag();
			Fills.ColorChoice color = ReadColor(reader, bag);
			object value = bag.GetValue(ckt.ExtensionKey.Alpha);
			alpha = value == null ? 100000 : (int)value;
			return color;
		}

		private void ApplySolid(Fills.ColorChoice color, int alpha, cae.CellValue fill)
		{
			fill.SetFillKind(cox.FillKind.Solid);
			fill.GetSolidFill().ColorSnapshot = new cgx.BoundsData(this.workbook, color);
			fill.GetSolidFill().OpacityScaled = alpha;
		}
	}
}
