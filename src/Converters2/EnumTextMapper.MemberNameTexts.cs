using System;
using System.Globalization;
using System.Xml;

namespace Converters2
{
	/// <summary>
	/// XML element helpers, the preset-kind lookups built on the ControlSize and ErrorKind maps,
	/// path helpers, and the text forms of the drawing and filter enums. Those enums have no text
	/// table here, so their text is the member name; it parses back to the same value, and
	/// unknown or null text gives the value 0.
	/// </summary>
	internal partial class EnumTextMapper
	{
		// The suffix a companion part adds before the extension of its part name is a hidden
		// string, blank in this repository (see Config2.FeatureFlags); none is supplied here.
		private static readonly string CompanionSuffix = string.Empty;

		/// <summary>
		/// The value of the named attribute, or null when the element does not have it (unlike
		/// XmlElement.GetAttribute, which gives an empty string).
		/// </summary>
		internal static string GetAttributeValue(XmlNode element, string name)
		{
			XmlAttribute attribute = element.Attributes == null ? null : element.Attributes[name];
			return attribute == null ? null : attribute.Value;
		}

		/// <summary>
		/// The first child element with the given local name, or null.
		/// </summary>
		internal static XmlElement FindChildElement(XmlElement parent, string localName)
		{
			for (XmlNode node = parent.FirstChild; node != null; node = node.NextSibling)
			{
				if (node.NodeType == XmlNodeType.Element && node.LocalName == localName)
				{
					return (XmlElement)node;
				}
			}
			return null;
		}

		/// <summary>
		/// The preset kind whose label (GetLabel) is this text. Null, empty or unknown text gives
		/// NotSet.
		/// </summary>
		internal static po.ErrorKind ParseShapeType(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return po.ErrorKind.NotSet;
			}
			for (int i = 1; i < (int)po.ErrorKind.Unknown; i++)
			{
				if (GetLabel((po.ErrorKind)i) == text)
				{
					return (po.ErrorKind)i;
				}
			}
			return po.ErrorKind.NotSet;
		}

		/// <summary>
		/// The kind that ConvertFlagToCode maps onto this code, the inverse of that map. A code no
		/// kind maps onto, ControlSize.max included, gives ErrorKind.max.
		/// </summary>
		internal static po.ErrorKind ConvertCodeToFlag(xm.ControlSize code)
		{
			if (code == xm.ControlSize.max)
			{
				return po.ErrorKind.max;
			}
			foreach (po.ErrorKind kind in Enum.GetValues(typeof(po.ErrorKind)))
			{
				if (kind != po.ErrorKind.max && ConvertFlagToCode(kind) == code)
				{
					return kind;
				}
			}
			return po.ErrorKind.max;
		}

		/// <summary>
		/// True when the text begins or ends with white space (a line break included), which a
		/// writer has to preserve explicitly.
		/// </summary>
		internal static bool HasLineBreakEdge(string text)
		{
			return text.Length != 0 && (char.IsWhiteSpace(text[0]) || char.IsWhiteSpace(text[text.Length - 1]));
		}

		/// <summary>
		/// The part name of the companion part: the suffix goes before the extension of the last
		/// segment, or at the end when that segment has no extension.
		/// </summary>
		internal static string InsertSuffixBeforeExtension(string path)
		{
			int dot = path.LastIndexOf('.');
			if (dot < path.LastIndexOf('/') + 1)
			{
				return path + CompanionSuffix;
			}
			return path.Substring(0, dot) + CompanionSuffix + path.Substring(dot);
		}

		/// <summary>
		/// The folder part of a part name: everything before the last '/', or an empty string when
		/// there is none.
		/// </summary>
		internal static string StripLastSegment(string path)
		{
			int slash = path.LastIndexOf('/');
			return slash < 0 ? string.Empty : path.Substring(0, slash);
		}

		/// <summary>
		/// A 24-bit RGB value as six hex digits, or null for a value outside 0 to 0xFFFFFF.
		/// </summary>
		internal static string RgbToHex(int rgb)
		{
			if (rgb < 0 || rgb > 0xFFFFFF)
			{
				return null;
			}
			return rgb.ToString("X6", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// A palette index as invariant decimal text.
		/// </summary>
		internal static string IndexToNormalizedLabel(int index)
		{
			return index.ToString(CultureInfo.InvariantCulture);
		}

		internal static ni.AlignMode ParseAlignment(string text) => ParseMemberName<ni.AlignMode>(text);

		internal static string ToAlignmentName(ni.AlignMode value) => value.ToString();

		internal static azv.FillMode2 ParseFillMode(string text) => ParseMemberName<azv.FillMode2>(text);

		internal static string ToFillModeName(azv.FillMode2 value) => value.ToString();

		internal static akf.AnchorKind ParseOrientation(string text) => ParseMemberName<akf.AnchorKind>(text);

		internal static string ToOrientationName(akf.AnchorKind value) => value.ToString();

		internal static xo.Alignment ParseLevelName(string text) => ParseMemberName<xo.Alignment>(text);

		internal static string ToLevelLabel(xo.Alignment value) => value.ToString();

		internal static Values2.Alignment ParseStateName(string text) => ParseMemberName<Values2.Alignment>(text);

		internal static string ToStateLabel(Values2.Alignment value) => value.ToString();

		internal static Flags3.AccessFlag ParseModeName(string text) => ParseMemberName<Flags3.AccessFlag>(text);

		internal static string ToModeLabel(Flags3.AccessFlag value) => value.ToString();

		internal static aaq.AreaKind ParsePhaseName(string text) => ParseMemberName<aaq.AreaKind>(text);

		internal static string ToPhaseLabel(aaq.AreaKind value) => value.ToString();

		internal static bvj.Alignment ParseCodeName(string text) => ParseMemberName<bvj.Alignment>(text);

		internal static string ToCodeLabel(bvj.Alignment value) => value.ToString();

		internal static rv.LineStyle ParseKindName(string text) => ParseMemberName<rv.LineStyle>(text);

		internal static string ToFlagLabel(Axes2.AxisKind value) => value.ToString();

		internal static string ToSourceKindName(aia.FontRef value) => value.ToString();

		/// <summary>
		/// The member of T with this name, compared case-sensitively; null or unknown text gives
		/// the value 0.
		/// </summary>
		private static T ParseMemberName<T>(string text) where T : struct
		{
			T value;
			if (text != null && Enum.IsDefined(typeof(T), text) && Enum.TryParse<T>(text, false, out value))
			{
				return value;
			}
			return default(T);
		}
	}
}
