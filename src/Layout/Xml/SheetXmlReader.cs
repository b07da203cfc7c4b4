using System.Collections;
using System.Xml;

namespace Layout.Xml
{
	/// <summary>
	/// Reads a chart part into a chart model, the part DesignerXml.LayoutXmlWriter writes. The
	/// first pass (ReadRoot) takes what stands beside the chart element: the reference to the
	/// drawing of the chart's own shapes, whose relationship id goes to the chart's config. The
	/// second pass (ReadSections) reads the chart element: the title's text, the plot area and
	/// the kind of its first chart group. ReadShapeBody reads a text body into a
	/// te.GeometryPath, for the titles here and for the text of shapes.
	/// </summary>
	internal class SheetXmlReader
	{
		// hidden strings, blank in this repository (see Config2.FeatureFlags); none is supplied
		// here, so the root element is not recognised and the chart keeps what it had
		private static readonly string _ROOTELEMENT = string.Empty;
		private static readonly string _CHARTELEMENT = string.Empty;
		private static readonly string _USERSHAPESELEMENT = string.Empty;
		private static readonly string _RELATIONSHIPNAMESPACE = string.Empty;
		private static readonly string _IDATTRIBUTE = string.Empty;
		private static readonly string _TITLEELEMENT = string.Empty;
		private static readonly string _TEXTELEMENT = string.Empty;
		private static readonly string _RICHTEXTELEMENT = string.Empty;
		private static readonly string _PLOTAREAELEMENT = string.Empty;
		private static readonly string _BARCHARTELEMENT = string.Empty;
		private static readonly string _BARDIRECTIONELEMENT = string.Empty;
		private static readonly string _BARDIRECTIONBAR = string.Empty;
		private static readonly string _LINECHARTELEMENT = string.Empty;
		private static readonly string _PIECHARTELEMENT = string.Empty;
		private static readonly string _OFPIECHARTELEMENT = string.Empty;
		private static readonly string _AREACHARTELEMENT = string.Empty;
		private static readonly string _SCATTERCHARTELEMENT = string.Empty;
		private static readonly string _DOUGHNUTCHARTELEMENT = string.Empty;
		private static readonly string _RADARCHARTELEMENT = string.Empty;
		private static readonly string _BUBBLECHARTELEMENT = string.Empty;
		private static readonly string _STOCKCHARTELEMENT = string.Empty;
		private static readonly string _SURFACECHARTELEMENT = string.Empty;
		private static readonly string _VALUEATTRIBUTE = string.Empty;
		private static readonly string _PARAGRAPHELEMENT = string.Empty;
		private static readonly string _PARAGRAPHPROPERTIESELEMENT = string.Empty;
		private static readonly string _ALIGNMENTATTRIBUTE = string.Empty;
		private static readonly string _RUNELEMENT = string.Empty;
		private static readonly string _FIELDELEMENT = string.Empty;
		private static readonly string _BREAKELEMENT = string.Empty;
		private static readonly string _RUNPROPERTIESELEMENT = string.Empty;
		private static readonly string _SIZEATTRIBUTE = string.Empty;
		private static readonly string _BOLDATTRIBUTE = string.Empty;
		private static readonly string _ITALICATTRIBUTE = string.Empty;
		private static readonly string _TRUEVALUE = string.Empty;
		private static readonly string _SOLIDFILLELEMENT = string.Empty;
		private static readonly string _LATINFONTELEMENT = string.Empty;
		private static readonly string _TYPEFACEATTRIBUTE = string.Empty;
		private static readonly string _TEXTRUNELEMENT = string.Empty;

		private App.Protocol.HeaderRegistry registry;

		private apc.Book book;

		private bpr.ChartModel2 chart;

		private Hashtable relationships;

		private bool groupRead;

		internal SheetXmlReader(App.Protocol.HeaderRegistry registry, apc.Book book, bpr.ChartModel2 chart, Hashtable relationships)
		{
			this.registry = registry;
			this.book = book;
			this.chart = chart;
			this.relationships = relationships;
		}

		/// <summary>
		/// The relationships of the chart part, by id (null when it has none).
		/// </summary>
		internal Hashtable Relationships
		{
			get { return this.relationships; }
		}

		/// <summary>
		/// First pass: the children of the root beside the chart element. The id of the chart's
		/// shape drawing is kept only when the part's relationships name it.
		/// </summary>
		internal void ReadRoot(XmlTextReader reader)
		{
			if (!MoveToRoot(reader))
			{
				return;
			}
			reader.Read();
			while (!reader.EOF && reader.NodeType != XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType == XmlNodeType.Element && reader.LocalName == _USERSHAPESELEMENT)
				{
					string id = reader.GetAttribute(_IDATTRIBUTE, _RELATIONSHIPNAMESPACE);
					if (id != null && this.relationships != null && this.relationships.ContainsKey(id))
					{
						this.chart.Config.FirstText = id;
					}
				}
				reader.Skip();
			}
		}

		/// <summary>
		/// Second pass: the chart element.
		/// </summary>
		internal void ReadSections(XmlTextReader reader)
		{
			if (!MoveToRoot(reader))
			{
				return;
			}
			reader.Read();
			while (!reader.EOF && reader.NodeType != XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType == XmlNodeType.Element && reader.LocalName == _CHARTELEMENT && !reader.IsEmptyElement)
				{
					this.ReadChart(reader);
					continue;
				}
				reader.Skip();
			}
		}

		private static bool MoveToRoot(XmlTextReader reader)
		{
			reader.WhitespaceHandling = WhitespaceHandling.None;
			reader.MoveToContent();
			return reader.NodeType == XmlNodeType.Element && reader.LocalName == _ROOTELEMENT && !reader.IsEmptyElement;
		}

		private void ReadChart(XmlTextReader reader)
		{
			reader.Read();
			while (!reader.EOF && reader.NodeType != XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
				}
				else if (reader.LocalName == _TITLEELEMENT)
				{
					this.ReadTitle(reader);
				}
				else if (reader.LocalName == _PLOTAREAELEMENT)
				{
					this.chart.HasPlotArea = true;
					this.ReadPlotArea(reader);
				}
				else
				{
					reader.Skip();
				}
			}
			reader.Read();
		}

		/// <summary>
		/// The title's rich text becomes the chart title; a title linked to a cell keeps no text.
		/// </summary>
		private void ReadTitle(XmlTextReader reader)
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
				if (reader.NodeType == XmlNodeType.Element && reader.LocalName == _TEXTELEMENT && !reader.IsEmptyElement)
				{
					reader.Read();
					while (!reader.EOF && reader.NodeType != XmlNodeType.EndElement)
					{
						reader.MoveToContent();
						if (reader.NodeType == XmlNodeType.Element && reader.LocalName == _RICHTEXTELEMENT)
						{
							te.GeometryPath text = new te.GeometryPath();
							ReadShapeBody(reader, text, true);
							this.chart.ChartTitle = text.Text;
							continue;
						}
						reader.Skip();
					}
					reader.Read();
					continue;
				}
				reader.Skip();
			}
			reader.Read();
		}

		/// <summary>
		/// The first chart group of the plot area gives the chart its kind, the kind the writer
		/// dispatches on (a bar group is a column chart unless its direction says bar).
		/// </summary>
		private void ReadPlotArea(XmlTextReader reader)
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
				int kind = GroupKind(reader.LocalName);
				if (kind == -1 || this.groupRead)
				{
					reader.Skip();
					continue;
				}
				this.groupRead = true;
				if (kind == 14)
				{
					kind = this.ReadBarDirection(reader);
				}
				else
				{
					reader.Skip();
				}
				this.chart.SetChartTypeInternal((ckw.ActionCode)kind);
			}
			reader.Read();
		}

		private static int GroupKind(string name)
		{
			if (name == _BARCHARTELEMENT)
			{
				return 14;
			}
			if (name == _LINECHARTELEMENT)
			{
				return 37;
			}
			if (name == _PIECHARTELEMENT)
			{
				return 44;
			}
			if (name == _OFPIECHARTELEMENT)
			{
				return 46;
			}
			if (name == _AREACHARTELEMENT)
			{
				return 0;
			}
			if (name == _SCATTERCHARTELEMENT)
			{
				return 60;
			}
			if (name == _DOUGHNUTCHARTELEMENT)
			{
				return 35;
			}
			if (name == _RADARCHARTELEMENT)
			{
				return 57;
			}
			if (name == _BUBBLECHARTELEMENT)
			{
				return 12;
			}
			if (name == _STOCKCHARTELEMENT)
			{
				return 65;
			}
			if (name == _SURFACECHARTELEMENT)
			{
				return 69;
			}
			return -1;
		}

		/// <summary>
		/// Reads a bar group: 6 (bar) when its direction element says so, else 14 (column).
		/// </summary>
		private int ReadBarDirection(XmlTextReader reader)
		{
			int kind = 14;
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return kind;
			}
			reader.Read();
			while (!reader.EOF && reader.NodeType != XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType == XmlNodeType.Element && reader.LocalName == _BARDIRECTIONELEMENT
					&& reader.GetAttribute(_VALUEATTRIBUTE) == _BARDIRECTIONBAR)
				{
					kind = 6;
				}
				reader.Skip();
			}
			reader.Read();
			return kind;
		}

		/// <summary>
		/// Reads the text body the reader is on into text: each paragraph with its alignment, its
		/// runs and fields with their size (in hundredths of a point), bold, italic, colour and
		/// font, and its line breaks. first tells whether the body is its shape's first. The reader
		/// is left past the body.
		/// </summary>
		internal static void ReadShapeBody(XmlTextReader reader, te.GeometryPath text, bool first)
		{
			text.IsFirst = first;
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			int depth = reader.Depth;
			reader.Read();
			while (!reader.EOF && reader.Depth > depth)
			{
				if (reader.NodeType == XmlNodeType.Element && reader.LocalName == _PARAGRAPHELEMENT)
				{
					text.BeginParagraph();
					ReadParagraph(reader, text);
					continue;
				}
				if (reader.NodeType == XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				reader.Read();
			}
			if (!reader.EOF && reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth)
			{
				reader.Read();
			}
		}

		private static void ReadParagraph(XmlTextReader reader, te.GeometryPath text)
		{
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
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
				if (name == _PARAGRAPHPROPERTIESELEMENT)
				{
					string alignment = reader.GetAttribute(_ALIGNMENTATTRIBUTE);
					if (alignment != null)
					{
						text.SetAlignment(Converters2.EnumTextMapper.ParseOperandKindCode(alignment));
					}
					reader.Skip();
				}
				else if (name == _RUNELEMENT || name == _FIELDELEMENT)
				{
					ReadRun(reader, text);
				}
				else if (name == _BREAKELEMENT)
				{
					text.AddText("\n", null);
					reader.Skip();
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
		}

		private static void ReadRun(XmlTextReader reader, te.GeometryPath text)
		{
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			te.GeometryPath.Run properties = null;
			string value = null;
			int depth = reader.Depth;
			reader.Read();
			while (!reader.EOF && reader.Depth > depth)
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Read();
					continue;
				}
				if (reader.LocalName == _RUNPROPERTIESELEMENT)
				{
					properties = ReadRunProperties(reader);
				}
				else if (reader.LocalName == _TEXTRUNELEMENT)
				{
					value = Converters2.EnumTextMapper.DecodeName(reader.ReadElementString());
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
			text.AddText(value, properties);
		}

		/// <summary>
		/// The writer gives the size as twips times 5, so 1100 is 11 points.
		/// </summary>
		private static te.GeometryPath.Run ReadRunProperties(XmlTextReader reader)
		{
			te.GeometryPath.Run run = new te.GeometryPath.Run();
			string size = reader.GetAttribute(_SIZEATTRIBUTE);
			if (size != null)
			{
				run.SizeTwips = Converters2.EnumTextMapper.ParseInt(size) / 5;
			}
			string bold = reader.GetAttribute(_BOLDATTRIBUTE);
			if (bold != null)
			{
				run.Bold = bold == _TRUEVALUE ? 1 : 0;
			}
			string italic = reader.GetAttribute(_ITALICATTRIBUTE);
			if (italic != null)
			{
				run.Italic = italic == _TRUEVALUE ? 1 : 0;
			}
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return run;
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
				if (reader.LocalName == _SOLIDFILLELEMENT)
				{
					run.Color = ahi.ColorReader.ReadColor(reader, null);
				}
				else if (reader.LocalName == _LATINFONTELEMENT)
				{
					run.FontName = reader.GetAttribute(_TYPEFACEATTRIBUTE);
					reader.Skip();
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
			return run;
		}
	}
}
