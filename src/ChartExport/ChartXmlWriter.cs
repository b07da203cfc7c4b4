/*
 * Serializes one sheet chart into a standalone XML part in two passes over the same writer.
 * WriteShapes first emits one styled element per chart piece (chart area, titles, legend, plot
 * area, axes, gridlines, series, runs of points, walls, floor). Each element gets an ID made from
 * a fixed prefix and the running shapeCounter, and that ID is recorded in shapeIds under a key.
 * WriteBody then emits the chart structure, and each structural element refers back to its style
 * by looking that key up in shapeIds. So the shape pass must finish before the body pass starts,
 * and both passes must test the same conditions for a piece, or the lookup yields null.
 */
namespace ChartExport {
	using System;
	using System.Collections;
	using System.Text;
	using System.Xml;
	using App.Collections3;
	using App.Conversion;
	using App.Formatting2;
	using App.Shapes3;
	using Binding2;
	using ChartDataSources;
	using Charting.Axes;
	using Charting.Labels2;
	using Converters2;
	using Parsing;
	using Spreadsheet.Packaging;
	using Styling5;
	using Ui.ScalableViews;
	using Strings = Config2.FeatureFlags;
	/// <summary>
	/// Holds the state shared by both passes: the captured size and type, the open writer, the
	/// counter and the key-to-ID table. An instance supports one Export call, because shapeIds and
	/// shapeCounter are never reset and a second run would Add keys that already exist, which
	/// Hashtable rejects with an exception.
	/// </summary>
	internal class ChartXmlWriter
	{
		/// <summary>
		/// Passed unchanged to WorkbookPackageWriter.CreateXmlWriter when the writer is opened.
		/// </summary>
		private kq.WriteOptions writeOptions;
		/// <summary>
		/// The sheet-level chart object; it supplies the chart model, the size in points used for
		/// scaling, and the top and left position written on the chart element.
		/// </summary>
		private br.ChartSeries sheetChart;
		private bpr.ChartModel2 chart;
		/// <summary>
		/// Chart width in points, read in CaptureChartState; ScaleX and ScaleWidth map the 0–4000
		/// coordinate range onto it, and WritePlotAreaLayout uses it as the upper bound for the
		/// plot width.
		/// </summary>
		private double chartWidth;
		/// <summary>
		/// Chart height in points, the vertical counterpart of chartWidth for ScaleY, ScaleHeight
		/// and the plot height cap.
		/// </summary>
		private double chartHeight;
		/// <summary>
		/// Captured chart type; most type checks read this copy, though WritePlotOptions,
		/// WriteValueScaling and WriteChart ask the chart again.
		/// </summary>
		private ckw.ActionCode chartType;
		/// <summary>
		/// Captured depth flag read by WritePlotArea and WriteWallsAndFloor, while WriteShapes and
		/// WritePlotOptions call chart.HasDepth() directly.
		/// </summary>
		private bool hasDepth;
		/// <summary>
		/// A slot left null adds nothing to the layout; where a slot is set, WritePlotAreaLayout
		/// reads element 0 for the left and right slots and element 1 for the top and bottom slots,
		/// each doubled in absolute value.
		/// </summary>
		private double[][] axisOffsets;
		/// <summary>
		/// Maps a string key to the ID written on the matching shape element; Add throws on a
		/// repeated key, and a lookup of a key never added returns null.
		/// </summary>
		private Hashtable shapeIds;
		/// <summary>
		/// Running ID number, pre-incremented once per shape, so IDs start at 1 and never repeat
		/// within one export.
		/// </summary>
		private int shapeCounter;
		/// <summary>
		/// Null until WriteDocument opens it, so no Write method may run earlier.
		/// </summary>
		private XmlTextWriter writer;
		private string documentName;
		/// <summary>
		/// Chart built for drawing; WriteSeriesShapes takes its series count and automatic fill
		/// colours from it and writes no series shapes when it is null.
		/// </summary>
		private asc.ChartCanvas canvas;
		private string spareKey1;
		private string spareKey2;
		/// <summary>
		/// The keys below only index shapeIds; each gets a distinct literal in the constructor, and
		/// series and point keys are formed by appending indexes to the two prefixes.
		/// </summary>
		private string chartAreaKey;
		private string titleKey;
		private string categoryTitleKey;
		private string valueTitleKey;
		private string secondaryCategoryTitleKey;
		private string secondaryValueTitleKey;
		private string seriesTitleKey;
		private string legendKey;
		private string plotAreaKey;
		private string valueAxisKey;
		private string categoryAxisKey;
		private string seriesAxisKey;
		private string secondaryValueAxisKey;
		private string secondaryCategoryAxisKey;
		private string valueMajorGridlinesKey;
		private string valueMinorGridlinesKey;
		private string categoryMajorGridlinesKey;
		private string categoryMinorGridlinesKey;
		private string secondaryValueMajorGridlinesKey;
		private string secondaryValueMinorGridlinesKey;
		private string secondaryCategoryMajorGridlinesKey;
		private string secondaryCategoryMinorGridlinesKey;
		/// <summary>
		/// Series keys are this prefix plus the series index, e.g. "series0", in both
		/// WriteSeriesShapes and WriteSeries.
		/// </summary>
		private string seriesKeyPrefix;
		/// <summary>
		/// Point keys are this prefix, the series index, an underscore and the point index, e.g.
		/// "point1_4".
		/// </summary>
		private string pointKeyPrefix;
		private string wallsKey;
		private string floorKey;
		/// <summary>
		/// Name of the first data-range node written for the category axis tick labels, or null
		/// when none; it becomes an attribute on every category axis shape.
		/// </summary>
		private string categoryReference;
		/// <summary>
		/// Same as categoryReference for the value axis, and reused by every shape written through
		/// WriteValueAxisShape, including the series and secondary value axes.
		/// </summary>
		private string valueReference;
		private string seriesReference;

		/// <summary>
		/// A writer of one chart object's part. The canvas is the chart built as for drawing
		/// (series fills of varied colours come from it); no axis widens the plot area unless an
		/// offset is set for its slot (0 bottom, 1 left, 2 top, 3 right). The keys only name the
		/// shapes registered in shapeIds.
		/// </summary>
		internal ChartXmlWriter(kq.WriteOptions writeOptions, br.ChartSeries sheetChart, string documentName)
		{
			this.writeOptions = writeOptions;
			this.sheetChart = sheetChart;
			this.documentName = documentName;
			// The chart model is fetched once here and shared by every later step.
			chart = sheetChart.GetChart();
			shapeIds = new Hashtable();
			axisOffsets = new double[4][];
			// The canvas is built here, which is before CaptureChartState calls RefreshChart.
			canvas = ChartExport3.ChartImageExporter.BuildChart(chart);
			// These literals are only compared with each other inside shapeIds, so their text can
			// change as long as all stay distinct.
			chartAreaKey = "chartArea";
			titleKey = "title";
			categoryTitleKey = "categoryTitle";
			valueTitleKey = "valueTitle";
			secondaryCategoryTitleKey = "secondaryCategoryTitle";
			secondaryValueTitleKey = "secondaryValueTitle";
			seriesTitleKey = "seriesTitle";
			legendKey = "legend";
			plotAreaKey = "plotArea";
			valueAxisKey = "valueAxis";
			categoryAxisKey = "categoryAxis";
			seriesAxisKey = "seriesAxis";
			secondaryValueAxisKey = "secondaryValueAxis";
			secondaryCategoryAxisKey = "secondaryCategoryAxis";
			valueMajorGridlinesKey = "valueMajorGridlines";
			valueMinorGridlinesKey = "valueMinorGridlines";
			categoryMajorGridlinesKey = "categoryMajorGridlines";
			categoryMinorGridlinesKey = "categoryMinorGridlines";
			secondaryValueMajorGridlinesKey = "secondaryValueMajorGridlines";
			secondaryValueMinorGridlinesKey = "secondaryValueMinorGridlines";
			secondaryCategoryMajorGridlinesKey = "secondaryCategoryMajorGridlines";
			secondaryCategoryMinorGridlinesKey = "secondaryCategoryMinorGridlines";
			seriesKeyPrefix = "series";
			pointKeyPrefix = "point";
			wallsKey = "walls";
			floorKey = "floor";
		}

		/// <summary>
		/// Writes the whole part, then clears the chart's updated flag.
		/// </summary>
		public void Export()
		{
			WriteDocument();
			// Reached only when WriteDocument returns normally; WriteLegend also clears this flag
			// in its own finally block.
			chart.SetUpdated(false);
		}
		/// <summary>
		/// Must run before any Write method: the scaling helpers and the layout caps read
		/// chartWidth and chartHeight, which stay zero until set here, and several type and depth
		/// checks read the copies taken here.
		/// </summary>
		private void CaptureChartState()
		{
			chartWidth = sheetChart.GetWidthInPoints();
			chartHeight = sheetChart.GetHeightInPoints();
			chartType = chart.GetChartType();
			hasDepth = chart.HasDepth();
			// The chart's dimensions and type are captured before the writer is created. The RefreshChart
			// call comes before any shape is written, and Export calls rim(false) once everything
			// has been written.
			chart.RefreshChart(false, false);
		}
		/// <summary>
		/// Opens the output, writes the root element with its namespace attributes, then the shape
		/// section and the body section, and flushes. The writer comes from CreateXmlWriter, using
		/// a name built around documentName and the write options.
		/// </summary>
		private void WriteDocument()
		{
			CaptureChartState();
			writer = WorkbookPackageWriter.CreateXmlWriter(Strings.atbh(156620) + documentName + Strings.atbh(156638), writeOptions);
			writer.WriteStartDocument();
			writer.WriteStartElement(Strings.atbh(156666));
			// Namespace declarations are attributes of the root, so they must be written before
			// WriteShapes adds the first child; XmlWriter rejects attributes once element content
			// has begun.
			WriteNamespaces();
			// Shapes before body: the body reads IDs that only WriteShapes records.
			WriteShapes();
			WriteBody();
			writer.WriteEndElement();
			writer.WriteEndDocument();
			// Flush pushes buffered output to the underlying stream; the writer is not closed
			// here.
			writer.Flush();
		}
		/// <summary>
		/// Emits the root's namespace attributes from a flat table read three entries at a time:
		/// prefix, local name, then value, each resolved through Strings.atbh, with a null
		/// namespace URI argument.
		/// </summary>
		private void WriteNamespaces()
		{
			// The table length must stay a multiple of three; a trailing partial group would push
			// the loop index past the end and throw IndexOutOfRangeException.
			int[] namespaceIds =
			{
				156716, 156730, 156746,
				156846, 156860, 156874,
				156972, 156986, 156998,
				157094, 157108, 157122,
				157220, 157234, 157246,
				157348, 157362, 157370,
				157492, 157506, 157520,
				157580, 157594, 157602,
				157670, 157684, 157696,
				157792, 157806, 157822,
				157928, 157942, 157952,
				158068, 158082, 158096,
				158194, 158208, 158220,
				158316, 158330, 158342,
				158414, 158428, 158440,
				158536, 158550, 158566,
				158666, 158680, 158690,
				158760, 158774, 158786,
				158856, 158870, 158882,
				158948, 158962, 158972,
				159042, 159056, 159072,
				159134, 159148, 159158,
				159226, 159240, 159250,
				159336, 159350, 159360,
				159430, 159444, 159452,
				159544, 159558, 159572,
				159632, 159646, 159660,
				159734, 159748, 159768,
				159836, 159850, 159870,
				159938, 159952, 159966,
				160098, 160114, 160132
			};
			for (int i = 0; i < namespaceIds.Length; i += 3)
			{
				writer.WriteAttributeString(Strings.atbh(namespaceIds[i]), Strings.atbh(namespaceIds[i + 1]), null, Strings.atbh(namespaceIds[i + 2]));
			}
		}
		/// <summary>
		/// Writes the style section as one wrapper element. Data ranges come first because the axis
		/// shapes written later attach categoryReference and valueReference; the other calls decide
		/// the order of the elements and of their ID numbers.
		/// </summary>
		private void WriteShapes()
		{
			writer.WriteStartElement(Strings.atbh(160142));
			categoryReference = WriteDataRanges(chart.GetCategoryAxis().TickLabels);
			valueReference = WriteDataRanges(chart.GetValueAxis().TickLabels);
			// The series axis range is written only for depth charts, and its first node name is
			// kept in seriesReference.
			if (chart.HasDepth()) seriesReference = WriteDataRanges(chart.GetSeriesAxis().TickLabels);
			WriteChartAreaShape();
			WriteTitleShape(chart.GetTitle(), titleKey);
			WriteLegendShape();
			WritePlotAreaShape();
			WriteAxisShapes();
			WriteSeriesShapes();
			WriteWallsShape();
			WriteFloorShape();
			writer.WriteEndElement();
		}
		/// <summary>
		/// Writes the chart area style without any condition, so WriteChart can always find
		/// chartAreaKey.
		/// </summary>
		private void WriteChartAreaShape()
		{
			System.Drawing.Color color = chart.GetChartArea().GetArea().GetForegroundColor();
			pi.AreaFormatSource border = chart.GetChartArea().GetLine();
			chart.GetChartArea().GetArea().GetFill().GetFillKind();
			writer.WriteStartElement(Strings.atbh(160192));
			// Pattern shared by every shape writer: the ID attribute uses ++shapeCounter, and the
			// Add after the end tag rebuilds the same ID from shapeCounter. Nothing in between may
			// increment the counter; with the counter at 3, the element gets the prefix plus 4 and
			// the key maps to that same string.
			writer.WriteAttributeString(Strings.atbh(160218), Strings.atbh(160232), null, string.Concat(bq.ChartXmlWriterText.qxm, ++shapeCounter));
			writer.WriteAttributeString(Strings.atbh(160244), Strings.atbh(160258), null, Strings.atbh(160274));
			// The foreground colour is the area colour, the line source supplies the border type,
			// width, colour and transparency, and the fill object supplies the fill kind.
			WriteFill(color, border, chart.GetChartArea().GetArea().GetFill());
			writer.WriteEndElement();
			shapeIds.Add(chartAreaKey, string.Concat(bq.ChartXmlWriterText.qxm, shapeCounter));
		}
		/// <summary>
		/// Writes a title style only when HasTitleText passes; WriteTitle applies the same test, so
		/// the body never asks for a key that was skipped here. Each key can be registered only
		/// once.
		/// </summary>
		private void WriteTitleShape(aq.AxisTitle title, string key)
		{
			if (HasTitleText(title))
			{
				CellFormat font = title.Font;
				pi.AreaFormatSource border = title.GetLine();
				System.Drawing.Color color = title.GetArea().GetForegroundColor();
				writer.WriteStartElement(Strings.atbh(160288));
				writer.WriteAttributeString(Strings.atbh(160314), Strings.atbh(160328), null, string.Concat(bq.ChartXmlWriterText.qxm, ++shapeCounter));
				writer.WriteAttributeString(Strings.atbh(160340), Strings.atbh(160354), null, Strings.atbh(160370));
				WriteFill(color, border, title.GetArea().GetFill());
				// WriteFont comes after WriteFill, making the font element the second child of the
				// title shape.
				WriteFont(font);
				writer.WriteEndElement();
				shapeIds.Add(key, string.Concat(bq.ChartXmlWriterText.qxm, shapeCounter));
			}
		}
		/// <summary>
		/// Returns without a shape when the chart has no legend; WriteLegend makes the same
		/// HasLegend test.
		/// </summary>
		private void WriteLegendShape()
		{
			if (!chart.HasLegend()) return;
			ScalableForm legend = chart.GetLegend();
			System.Drawing.Color color = legend.GetArea().GetForegroundColor();
			pi.AreaFormatSource border = legend.GetLine();
			CellFormat font = legend.Font;
			writer.WriteStartElement(Strings.atbh(160384));
			writer.WriteAttributeString(Strings.atbh(160410), Strings.atbh(160424), null, string.Concat(bq.ChartXmlWriterText.qxm, ++shapeCounter));
			writer.WriteAttributeString(Strings.atbh(160436), Strings.atbh(160450), null, Strings.atbh(160466));
			// An auto-positioned legend gets an extra child element with one fixed attribute,
			// ahead of the fill.
			if (chart.GetLegend().IsAutoPosition())
			{
				writer.WriteStartElement(Strings.atbh(160480));
				writer.WriteAttributeString(Strings.atbh(160528), Strings.atbh(160542), null, Strings.atbh(160572));
				writer.WriteEndElement();
			}
			WriteFill(color, border, legend.GetArea().GetFill());
			WriteFont(font);
			writer.WriteEndElement();
			shapeIds.Add(legendKey, string.Concat(bq.ChartXmlWriterText.qxm, shapeCounter));
		}
		/// <summary>
		/// Writes the plot area style, whose first child is the options element from
		/// WritePlotOptions, followed by the fill.
		/// </summary>
		private void WritePlotAreaShape()
		{
			bgt.FontInfo2 plotArea = chart.GetPlotArea();
			writer.WriteStartElement(Strings.atbh(160584));
			writer.WriteAttributeString(Strings.atbh(160610), Strings.atbh(160624), null, string.Concat(bq.ChartXmlWriterText.qxm, ++shapeCounter));
			writer.WriteAttributeString(Strings.atbh(160636), Strings.atbh(160650), null, Strings.atbh(160666));
			WritePlotOptions();
			WriteFill(chart.GetPlotArea().GetArea().GetForegroundColor(), chart.GetPlotArea().GetLine(), plotArea.GetArea().GetFill());
			writer.WriteEndElement();
			shapeIds.Add(plotAreaKey, string.Concat(bq.ChartXmlWriterText.qxm, shapeCounter));
		}
		/// <summary>
		/// Writes one style per canvas series, pairing canvas series i with chart series i. The
		/// loop count comes from the canvas, so chart series beyond that count get no shape, and
		/// their WriteSeries lookups return null.
		/// </summary>
		private void WriteSeriesShapes()
		{
			if (canvas == null) return;
			int seriesCount = canvas.NSeries.Count;
			for (int seriesIndex = 0; seriesIndex < seriesCount; seriesIndex++)
			{
				ae.Cell series = chart.GetSeriesCollection().Get(seriesIndex);
				writer.WriteStartElement(Strings.atbh(160680));
				writer.WriteAttributeString(Strings.atbh(160706), Strings.atbh(160720), null, string.Concat(bq.ChartXmlWriterText.qxm, ++shapeCounter));
				writer.WriteAttributeString(Strings.atbh(160732), Strings.atbh(160746), null, Strings.atbh(160762));
				// An inner options element collects per-series settings as attributes; it is
				// closed before the fill, so the fill is its sibling rather than its child.
				writer.WriteStartElement(Strings.atbh(160776));
				// Gap and explosion are written only when non-zero; zero writes nothing.
				if (series.GetGap() != 0) writer.WriteAttributeString(Strings.atbh(160824), Strings.atbh(160838), null, series.GetGap().ToString());
				if (series.GetExplosionPercent() != 0) writer.WriteAttributeString(Strings.atbh(160866), Strings.atbh(160880), null, series.GetExplosionPercent().ToString());
				// GetCategoryTypeName returns null for kinds outside its switch, and then no
				// attribute is written.
				string categoryType = GetCategoryTypeName(series.GetDirectionFlags());
				if (categoryType != null) writer.WriteAttributeString(Strings.atbh(160904), Strings.atbh(160918), null, categoryType);
				string kindText = ValueConverter.DescribeKindWithIndex(series.GetMarker().GetStyleKind(), series.GetPlotOrder());
				// The description combines the marker style and the plot order; it is omitted when
				// it equals one fixed string.
				if (kindText != Strings.atbh(160942)) writer.WriteAttributeString(Strings.atbh(160964), Strings.atbh(160978), null, kindText);
				// Marker attributes need a marker style that is neither Undefined nor the zero
				// value.
				if (series.GetMarker().GetStyleKind() != fr.BorderStyle2.Undefined && series.GetMarker().GetStyleKind() != 0)
				{
					writer.WriteAttributeString(Strings.atbh(161004), Strings.atbh(161018), null, Strings.atbh(161044));
					// Width and height get the same number: the marker's font size passed through
					// PixelsToCentimeters, then a fixed suffix.
					writer.WriteAttributeString(Strings.atbh(161072), Strings.atbh(161086), null, ValueConverter.PixelsToCentimeters(series.GetMarker().GetFontSize()).ToString() + Strings.atbh(161114));
					writer.WriteAttributeString(Strings.atbh(161122), Strings.atbh(161136), null, ValueConverter.PixelsToCentimeters(series.GetMarker().GetFontSize()).ToString() + Strings.atbh(161166));
				}
				// At most one of three values is written: the combined one when value and
				// percentage are both shown, else the value-only or the percentage-only one; with
				// neither shown, nothing is written.
				if (series.GetDataLabels().ShowValue() && series.GetDataLabels().ShowPercentage()) writer.WriteAttributeString(Strings.atbh(161174), Strings.atbh(161188), null, Strings.atbh(161226)); else if (series.GetDataLabels().ShowValue()) writer.WriteAttributeString(Strings.atbh(161270), Strings.atbh(161284), null, Strings.atbh(161322)); else if (series.GetDataLabels().ShowPercentage()) writer.WriteAttributeString(Strings.atbh(161336), Strings.atbh(161350), null, Strings.atbh(161388));
				// The placement attribute needs sny to be false and a position other than None;
				// GetModeSuffix also sees the group kind, and a null result skips the attribute.
				if (!series.GetDataLabels().sny && series.GetDataLabels().GetPosition() != bdb.DataKind.None)
				{
					string modeSuffix = EnumTextMapper.GetModeSuffix(series.GetDataLabels().GetPosition(), series.GetGroup().GetKind());
					if (modeSuffix != null) writer.WriteAttributeString(Strings.atbh(161412), Strings.atbh(161426), null, modeSuffix);
				}
				// A separator other than zero becomes text inside two nested elements within the
				// options element.
				if (series.GetDataLabels().HasSeparator() && series.GetDataLabels().GetSeparator() != 0)
				{
					string toolText = EnumTextMapper.GetToolKindText(series.GetDataLabels().GetSeparator());
					writer.WriteStartElement(Strings.atbh(161458));
					writer.WriteStartElement(Strings.atbh(161504));
					writer.WriteString(toolText);
					writer.WriteEndElement();
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
				bwa.Series2 canvasSeries = null;
				// When IsFillAutomatic() is set, the fill color comes from the matching canvas series. The
				// border and the cell value still come from the series itself.
				if (series.IsFillAutomatic()) canvasSeries = canvas.NSeries[seriesIndex];
				// With a manual fill, or a null canvas series entry, the series' own area colour
				// is used.
				if (canvasSeries == null) WriteFill(series.GetArea().GetForegroundColor(), series.GetLine(), series.GetArea().GetFill()); else WriteFill(canvasSeries.Area.ForegroundColor, series.GetLine(), series.GetArea().GetFill());
				writer.WriteEndElement();
				// Registered under the loop index, which WriteSeries also uses when it rebuilds
				// the key.
				shapeIds.Add(string.Concat(seriesKeyPrefix, seriesIndex), string.Concat(bq.ChartXmlWriterText.qxm, shapeCounter));
				// Point shapes follow their series, so their IDs come after the series ID.
				WritePointShapes(series, seriesIndex);
			}
		}
		/// <summary>
		/// Writes a style only for the first point of each run of equally formatted points, using
		/// the same IsNewPointFormat test as WritePointRuns. With formats A, A, B, B, A, the shapes
		/// land at indexes 0, 2 and 4 and are keyed with suffixes _0, _2 and _4.
		/// </summary>
		private void WritePointShapes(ae.Cell series, int seriesIndex)
		{
			IndexedEntryList points = series.GetPoints();
			// Writes nothing for a null list or one without visible points; only the first
			// VisibleCount items are visited.
			if (points == null || points.VisibleCount < 1) return;
			bge.ConnectorHost previous = null;
			int pointCount = points.VisibleCount;
			for (int i = 0; i < pointCount; i++)
			{
				bge.ConnectorHost point = points.GetItem(i);
				if (IsNewPointFormat(previous, point))
				{
					writer.WriteStartElement(Strings.atbh(161520));
					writer.WriteAttributeString(Strings.atbh(161546), Strings.atbh(161560), null, string.Concat(bq.ChartXmlWriterText.qxm, ++shapeCounter));
					writer.WriteAttributeString(Strings.atbh(161572), Strings.atbh(161586), null, Strings.atbh(161602));
					// The marker child appears only when the point's explosion percent is
					// non-zero.
					if (point.GetExplosionPercent() != 0) WriteMarker(point);
					WriteFill(point.GetLabelStyle().GetForegroundColor(), point.GetAreaFormat(), point.GetLabelStyle().GetFill());
					writer.WriteEndElement();
					shapeIds.Add(string.Concat(pointKeyPrefix, seriesIndex, "_", i), string.Concat(bq.ChartXmlWriterText.qxm, shapeCounter));
				}
				previous = point;
			}
		}
		/// <summary>
		/// Writes one child holding the point's explosion percent, formatted by
		/// EnumTextMapper.FormatInt.
		/// </summary>
		private void WriteMarker(bge.ConnectorHost point)
		{
			writer.WriteStartElement(Strings.atbh(161616));
			writer.WriteAttributeString(Strings.atbh(161664), Strings.atbh(161678), null, EnumTextMapper.FormatInt(point.GetExplosionPercent()));
			writer.WriteEndElement();
		}
		/// <summary>
		/// Maps the series direction kind to one of three fixed names: Number and Percent share
		/// one, Date has its own, and Text and Category share the third. Any other kind returns
		/// null, so the caller skips the attribute.
		/// </summary>
		private string GetCategoryTypeName(cfu.CfuKind kind)
		{
			switch (kind)
			{
			case cfu.CfuKind.Number:
			case cfu.CfuKind.Percent:
				return Strings.atbh(161702);
			case cfu.CfuKind.Date:
				return Strings.atbh(161720);
			case cfu.CfuKind.Text:
			case cfu.CfuKind.Category:
				return Strings.atbh(161740);
			default:
				return null;
			}
		}
		/// <summary>
		/// Writes the walls style only when PeekYAxisArea returns an area; WriteWallsAndFloor
		/// checks the same call before it reads wallsKey.
		/// </summary>
		private void WriteWallsShape()
		{
			if (chart.PeekYAxisArea() == null) return;
			writer.WriteStartElement(Strings.atbh(161752));
			writer.WriteAttributeString(Strings.atbh(161778), Strings.atbh(161792), null, string.Concat(bq.ChartXmlWriterText.qxm, ++shapeCounter));
			writer.WriteAttributeString(Strings.atbh(161804), Strings.atbh(161818), null, Strings.atbh(161834));
			WriteFill(chart.PeekYAxisArea().GetForegroundColor(), chart.PeekYAxisArea().GetLine(), chart.PeekYAxisArea().GetFill());
			writer.WriteEndElement();
			shapeIds.Add(wallsKey, string.Concat(bq.ChartXmlWriterText.qxm, shapeCounter));
		}
		/// <summary>
		/// Floor counterpart of WriteWallsShape, gated on PeekFloor in both passes.
		/// </summary>
		private void WriteFloorShape()
		{
			if (chart.PeekFloor() == null) return;
			writer.WriteStartElement(Strings.atbh(161848));
			writer.WriteAttributeString(Strings.atbh(161874), Strings.atbh(161888), null, string.Concat(bq.ChartXmlWriterText.qxm, ++shapeCounter));
			writer.WriteAttributeString(Strings.atbh(161900), Strings.atbh(161914), null, Strings.atbh(161930));
			WriteFill(chart.PeekFloor().GetForegroundColor(), chart.PeekFloor().GetLine(), chart.PeekFloor().GetFill());
			writer.WriteEndElement();
			shapeIds.Add(floorKey, string.Concat(bq.ChartXmlWriterText.qxm, shapeCounter));
		}
		/// <summary>
		/// Writes up to five axis groups. Each group is gated on IsTextAxis, except the primary
		/// value axis, which is also written for chart types that IsAuxiliaryCategory accepts.
		/// Inside a group, the axis shape comes first, then the minor and major gridlines whose
		/// colour mode is not None, then the title.
		/// </summary>
		private void WriteAxisShapes()
		{
			Axis categoryAxis = chart.GetCategoryAxis();
			Axis valueAxis = chart.GetValueAxis();
			Axis seriesAxis = chart.GetSeriesAxis();
			Axis secondaryCategoryAxis = chart.GetSecondaryCategoryAxis();
			Axis secondaryValueAxis = chart.GetSecondaryValueAxis();
			if (categoryAxis.IsTextAxis)
			{
				WriteCategoryAxisShape(categoryAxis, categoryAxisKey);
				// forceFill is true for every gridline shape, so GetFillType ignores IsVisible()
				// and always derives the type from the gradient source kind.
				if (categoryAxis.MinorGridlines.GetColorMode() != awv.ColorMode.None) WriteGridlinesShape(categoryAxis.MinorGridlines, categoryMinorGridlinesKey, true);
				if (categoryAxis.MajorGridlines.GetColorMode() != awv.ColorMode.None) WriteGridlinesShape(categoryAxis.MajorGridlines, categoryMajorGridlinesKey, true);
				WriteTitleShape(categoryAxis.Title, categoryTitleKey);
			}
			if (valueAxis.IsTextAxis || ValueConverter.IsAuxiliaryCategory(chartType))
			{
				WriteValueAxisShape(valueAxis, valueAxisKey);
				if (valueAxis.MinorGridlines.GetColorMode() != awv.ColorMode.None) WriteGridlinesShape(valueAxis.MinorGridlines, valueMinorGridlinesKey, true);
				if (valueAxis.MajorGridlines.GetColorMode() != awv.ColorMode.None) WriteGridlinesShape(valueAxis.MajorGridlines, valueMajorGridlinesKey, true);
				WriteTitleShape(valueAxis.Title, valueTitleKey);
			}
			if (seriesAxis.IsTextAxis)
			{
				// The series axis is written through WriteValueAxisShape, so it gets value-axis
				// scaling and valueReference, and its gridlines go under the value gridline keys.
				WriteValueAxisShape(seriesAxis, seriesAxisKey);
				if (seriesAxis.MinorGridlines.GetColorMode() != awv.ColorMode.None) WriteGridlinesShape(seriesAxis.MinorGridlines, valueMinorGridlinesKey, true);
				if (seriesAxis.MajorGridlines.GetColorMode() != awv.ColorMode.None) WriteGridlinesShape(seriesAxis.MajorGridlines, valueMajorGridlinesKey, true);
				WriteTitleShape(seriesAxis.Title, seriesTitleKey);
			}
			if (secondaryCategoryAxis.IsTextAxis)
			{
				WriteCategoryAxisShape(secondaryCategoryAxis, secondaryCategoryAxisKey);
				if (secondaryCategoryAxis.MinorGridlines.GetColorMode() != awv.ColorMode.None) WriteGridlinesShape(secondaryCategoryAxis.MinorGridlines, secondaryCategoryMinorGridlinesKey, true);
				if (secondaryCategoryAxis.MajorGridlines.GetColorMode() != awv.ColorMode.None) WriteGridlinesShape(secondaryCategoryAxis.MajorGridlines, secondaryCategoryMajorGridlinesKey, true);
				WriteTitleShape(secondaryCategoryAxis.Title, secondaryCategoryTitleKey);
			}
			if (secondaryValueAxis.IsTextAxis)
			{
				WriteValueAxisShape(secondaryValueAxis, secondaryValueAxisKey);
				if (secondaryValueAxis.MinorGridlines.GetColorMode() != awv.ColorMode.None) WriteGridlinesShape(secondaryValueAxis.MinorGridlines, secondaryValueMinorGridlinesKey, true);
				if (secondaryValueAxis.MajorGridlines.GetColorMode() != awv.ColorMode.None) WriteGridlinesShape(secondaryValueAxis.MajorGridlines, secondaryValueMajorGridlinesKey, true);
				WriteTitleShape(secondaryValueAxis.Title, secondaryValueTitleKey);
			}
		}
		/// <summary>
		/// Writes a category axis style: the ID, a fixed attribute, the category data-range
		/// reference, category scaling, then fill and font. The fill uses axis.Gridlines as its
		/// line source, and the font comes from the tick labels' TextFormatter.
		/// </summary>
		private void WriteCategoryAxisShape(Axis axis, string key)
		{
			writer.WriteStartElement(Strings.atbh(161944));
			writer.WriteAttributeString(Strings.atbh(161970), Strings.atbh(161984), null, string.Concat(bq.ChartXmlWriterText.qxm, ++shapeCounter));
			writer.WriteAttributeString(Strings.atbh(161996), Strings.atbh(162010), null, Strings.atbh(162026));
			writer.WriteAttributeString(Strings.atbh(162040), Strings.atbh(162054), null, categoryReference);
			WriteCategoryScaling(axis);
			WriteFill(axis.LabelStyle.GetForegroundColor(), axis.Gridlines, axis.LabelStyle.GetFill());
			WriteFont(axis.TickLabels.TextFormatter);
			writer.WriteEndElement();
			shapeIds.Add(key, string.Concat(bq.ChartXmlWriterText.qxm, shapeCounter));
		}
		/// <summary>
		/// Value-axis version of WriteCategoryAxisShape; it differs in the element name, in using
		/// valueReference and in calling WriteValueScaling.
		/// </summary>
		private void WriteValueAxisShape(Axis axis, string key)
		{
			writer.WriteStartElement(Strings.atbh(162088));
			writer.WriteAttributeString(Strings.atbh(162114), Strings.atbh(162128), null, string.Concat(bq.ChartXmlWriterText.qxm, ++shapeCounter));
			writer.WriteAttributeString(Strings.atbh(162140), Strings.atbh(162154), null, Strings.atbh(162170));
			writer.WriteAttributeString(Strings.atbh(162184), Strings.atbh(162198), null, valueReference);
			WriteValueScaling(axis);
			WriteFill(axis.LabelStyle.GetForegroundColor(), axis.Gridlines, axis.LabelStyle.GetFill());
			WriteFont(axis.TickLabels.TextFormatter);
			writer.WriteEndElement();
			shapeIds.Add(key, string.Concat(bq.ChartXmlWriterText.qxm, shapeCounter));
		}
		/// <summary>
		/// Writes a gridline style through WriteLineFill with no fill value, so no fill-kind
		/// attribute appears; forceFill is passed on to GetFillType.
		/// </summary>
		private void WriteGridlinesShape(pi.AreaFormatSource gridlines, string key, bool forceFill)
		{
			writer.WriteStartElement(Strings.atbh(162232));
			writer.WriteAttributeString(Strings.atbh(162258), Strings.atbh(162272), null, string.Concat(bq.ChartXmlWriterText.qxm, ++shapeCounter));
			writer.WriteAttributeString(Strings.atbh(162284), Strings.atbh(162298), null, Strings.atbh(162314));
			WriteLineFill(gridlines.GetForegroundColor(), gridlines, null, forceFill);
			writer.WriteEndElement();
			shapeIds.Add(key, string.Concat(bq.ChartXmlWriterText.qxm, shapeCounter));
		}
		/// <summary>
		/// Writes one element per link node built from the tick labels' format text and returns the
		/// first node's name, which the axis shapes store as their reference. A null format text
		/// writes nothing and returns null, and so does an empty node list.
		/// </summary>
		private string WriteDataRanges(TickLabels labels)
		{
			string text = labels.FormatText;
			if (text == null) return null;
			int formatIndex = labels.NumberFormatIndexInternal();
			ArrayList nodes = BuildLinkNodes(formatIndex, text);
			string firstReference = null;
			foreach (ake.LinkNode node in nodes)
			{
				// The element name joins two fixed strings around the node kind's description, so
				// each kind yields its own element name.
				writer.WriteStartElement(Strings.atbh(162328) + ValueConverter.DescribeDnrKind(node.Kind) + Strings.atbh(162346));
				writer.WriteAttributeString(Strings.atbh(162362), Strings.atbh(162376), null, node.Name);
				if (firstReference == null) firstReference = node.Name;
				foreach (so.ElementRecord record in node.Elements)
				{
					// Each record gives a child element named from its kind, with one attribute
					// per [name, value] pair and text only when the value is non-null.
					string value = record.syt;
					ArrayList attributes = record.sys;
					aqd.ElementKind kind = record.syr;
					writer.WriteStartElement(Strings.atbh(162388) + ValueConverter.DescribeDnqKind(kind));
					foreach (string[] pair in attributes)
					{
						// Every pair is written under the same fixed prefix, with the pair's first
						// entry as the local name.
						writer.WriteAttributeString(Strings.atbh(162406), pair[0], null, pair[1]);
					}
					if (value != null) writer.WriteString(value);
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
			return firstReference;
		}
		/// <summary>
		/// Turns format text into link nodes. Empty text with a positive index is first replaced by
		/// ReportStyles.GetLabelText. If it is still empty, a positive index gives one node built
		/// from the index, and otherwise the list stays empty. Text containing a fixed marker gives
		/// one placeholder node; otherwise the text is split as a quoted list, giving one node for
		/// a single part or one node per part.
		/// </summary>
		private ArrayList BuildLinkNodes(int formatIndex, string text)
		{
			ArrayList nodes = new ArrayList();
			if (ValueConverter.IsNullOrEmpty(text) && formatIndex > 0) text = ReportStyles.GetLabelText(formatIndex);
			if (ValueConverter.IsNullOrEmpty(text))
			{
				if (formatIndex > 0)
				{
					ake.LinkNode emptyNode = new ake.LinkNode();
					emptyNode.InitFromId(formatIndex);
					nodes.Add(emptyNode);
				}
				return nodes;
			}
			if (text.IndexOf(Strings.atbh(162422)) != -1)
			{
				AddPlaceholderNode(formatIndex, nodes);
				return nodes;
			}
			string[] parts = ValueConverter.SplitQuotedList(text);
			if (parts.Length <= 1)
			{
				ake.LinkNode singleNode = new ake.LinkNode();
				singleNode.InitFromCode(string.Concat(Strings.atbh(162502), formatIndex), formatIndex, text);
				nodes.Add(singleNode);
				return nodes;
			}
			ake.LinkNode node = null;
			// Example with formatIndex 5 and three parts: parts 0 and 1 get names from one prefix,
			// 5, a joiner and their index, and carry an extra attribute pair; part 2 gets a name
			// from another prefix and 5, with no pair.
			for (int i = 0; i < parts.Length; i++)
			{
				string reference;
				if (i == parts.Length - 1)
				{
					reference = string.Concat(Strings.atbh(162452), formatIndex);
				}
				else
				{
					reference = string.Concat(Strings.atbh(162440), formatIndex, Strings.atbh(162446), i);
				}
				node = new ake.LinkNode();
				node.InitFromCode(reference, formatIndex, parts[i]);
				if (i != parts.Length - 1)
				{
					node.Attributes.Add(new string[2]
					{
						Strings.atbh(162458),
						Strings.atbh(162490)
					});
				}
				nodes.Add(node);
			}
			// node is the last node created, and only it learns the part count; the loop ran at
			// least twice, because the single-part case returned earlier.
			node.SetPartCount(parts.Length);
			return nodes;
		}
		/// <summary>
		/// Builds a literal node named from a fixed prefix and the index, holding one Value record
		/// with no text and one fixed attribute pair. The node is added to the list before it is
		/// filled in, and the later changes still show because the list holds the same object.
		/// </summary>
		private void AddPlaceholderNode(int formatIndex, ArrayList nodes)
		{
			ake.LinkNode node = new ake.LinkNode();
			nodes.Add(node);
			node.Name = string.Concat(Strings.atbh(162508), formatIndex);
			node.Kind = xd.ChartKind.Literal;
			so.ElementRecord record = new so.ElementRecord(aqd.ElementKind.Value, null);
			node.Elements.Add(record);
			record.sys.Add(new string[2]
			{
				Strings.atbh(162514),
				Strings.atbh(162554)
			});
		}
		/// <summary>
		/// Writes the fill element used by most shapes. Each attribute appears only when it carries
		/// something: the line width when non-zero, the border colour when visible and set, the
		/// fill colour when not empty, the fill kind when a fill value is given, and the opacity
		/// when the transparency is non-zero.
		/// </summary>
		private void WriteFill(System.Drawing.Color color, pi.AreaFormatSource format, cae.CellValue value)
		{
			writer.WriteStartElement(Strings.atbh(162560));
			// forceFill is false here, so an invisible line source yields the fixed invisible
			// type.
			writer.WriteAttributeString(Strings.atbh(162612), Strings.atbh(162624), null, GetFillType(format, false));
			double lineWidth = format.GetWeightInPoints();
			// The width in points is converted to centimetres using the workbook, and a fixed
			// suffix is appended.
			if (lineWidth != 0d) writer.WriteAttributeString(Strings.atbh(162640), Strings.atbh(162650), null, ValueConverter.PointsToCentimeters(chart.GetWorkbook(), lineWidth).ToString() + Strings.atbh(162678));
			// The border color is only written when IsVisible() holds and the color is named and not
			// empty.
			if (format.IsVisible() && format.GetForegroundColor().Name != null && !format.GetForegroundColor().IsEmpty) writer.WriteAttributeString(Strings.atbh(162686), Strings.atbh(162696), null, ToHexColor(format.GetForegroundColor()));
			if (!color.IsEmpty) writer.WriteAttributeString(Strings.atbh(162724), Strings.atbh(162736), null, ToHexColor(color));
			if (value != null)
			{
				// With a fill value, a non-zero kind and a set colour give the kind's name;
				// otherwise one fixed fallback value is written.
				if (value.GetFillKind() != 0 && !color.IsEmpty) writer.WriteAttributeString(Strings.atbh(162760), Strings.atbh(162772), null, EnumParsers.GetKindName(value.GetFillKind()));
				else writer.WriteAttributeString(Strings.atbh(162784), Strings.atbh(162796), null, Strings.atbh(162808));
			}
			double transparency = format.GetTransparency();
			if (transparency != 0d)
			{
				// Opacity is (1 − transparency) × 100; a transparency of 0.25 gives 75 before the
				// suffix, and the same text is written under two attribute names.
				string opacity = string.Concat((1d - transparency) * 100d, Strings.atbh(162820));
				writer.WriteAttributeString(Strings.atbh(162826), Strings.atbh(162838), null, opacity);
				writer.WriteAttributeString(Strings.atbh(162870), Strings.atbh(162882), null, opacity);
			}
			writer.WriteEndElement();
		}
		/// <summary>
		/// Line-oriented twin of WriteFill with two differences: forceFill reaches GetFillType, and
		/// a non-null fill value always writes its kind name, with no fallback. Gridlines pass
		/// null, so they never get a kind attribute.
		/// </summary>
		private void WriteLineFill(System.Drawing.Color color, pi.AreaFormatSource format, cae.CellValue value, bool forceFill)
		{
			writer.WriteStartElement(Strings.atbh(162900));
			writer.WriteAttributeString(Strings.atbh(162952), Strings.atbh(162964), null, GetFillType(format, forceFill));
			double lineWidth = format.GetWeightInPoints();
			if (lineWidth != 0d) writer.WriteAttributeString(Strings.atbh(162980), Strings.atbh(162990), null, ValueConverter.PointsToCentimeters(chart.GetWorkbook(), lineWidth).ToString() + Strings.atbh(163018));
			if (format.IsVisible() && format.GetForegroundColor().Name != null && !format.GetForegroundColor().IsEmpty) writer.WriteAttributeString(Strings.atbh(163026), Strings.atbh(163036), null, ToHexColor(format.GetForegroundColor()));
			if (!color.IsEmpty) writer.WriteAttributeString(Strings.atbh(163064), Strings.atbh(163076), null, ToHexColor(color));
			if (value != null) writer.WriteAttributeString(Strings.atbh(163100), Strings.atbh(163112), null, EnumParsers.GetKindName(value.GetFillKind()));
			double transparency = format.GetTransparency();
			if (transparency != 0d)
			{
				string opacity = string.Concat((1d - transparency) * 100d, Strings.atbh(163124));
				writer.WriteAttributeString(Strings.atbh(163130), Strings.atbh(163142), null, opacity);
				writer.WriteAttributeString(Strings.atbh(163174), Strings.atbh(163186), null, opacity);
			}
			writer.WriteEndElement();
		}
		/// <summary>
		/// Formats the red, green and blue channels as two lowercase hex digits each after a fixed
		/// prefix; alpha is dropped. R 255, G 8, B 0 gives ff0800 after the prefix.
		/// </summary>
		private string ToHexColor(System.Drawing.Color color)
		{
			// PadLeft keeps single-digit channels at two characters, so 8 becomes 08.
			string red = Convert.ToString(color.R, 16).PadLeft(2, '0');
			string green = Convert.ToString(color.G, 16).PadLeft(2, '0');
			string blue = Convert.ToString(color.B, 16).PadLeft(2, '0');
			StringBuilder builder = new StringBuilder();
			builder.Append(Strings.atbh(163204));
			builder.Append(red);
			builder.Append(green);
			builder.Append(blue);
			return builder.ToString();
		}
		/// <summary>
		/// Writes the font element: colour and name always, three fixed attributes each for bold
		/// and italic, two for single underline, and the rounded size under three names.
		/// </summary>
		private void WriteFont(CellFormat font)
		{
			writer.WriteStartElement(Strings.atbh(163210));
			writer.WriteAttributeString(Strings.atbh(163256), Strings.atbh(163264), null, ToHexColor(font.GetColor()));
			writer.WriteAttributeString(Strings.atbh(163278), Strings.atbh(163286), null, font.GetFontName());
			if (font.IsBold())
			{
				writer.WriteAttributeString(Strings.atbh(163312), Strings.atbh(163320), null, Strings.atbh(163346));
				writer.WriteAttributeString(Strings.atbh(163358), Strings.atbh(163372), null, Strings.atbh(163410));
				writer.WriteAttributeString(Strings.atbh(163422), Strings.atbh(163436), null, Strings.atbh(163478));
			}
			if (font.IsItalic())
			{
				writer.WriteAttributeString(Strings.atbh(163490), Strings.atbh(163498), null, Strings.atbh(163522));
				writer.WriteAttributeString(Strings.atbh(163538), Strings.atbh(163546), null, Strings.atbh(163582));
				writer.WriteAttributeString(Strings.atbh(163598), Strings.atbh(163606), null, Strings.atbh(163646));
			}
			// Underline is read from GetNumberFormat(); only the Single style writes attributes.
			if (font.GetNumberFormat() == k.UnderlineStyle.Single)
			{
				writer.WriteAttributeString(Strings.atbh(163662), Strings.atbh(163670), null, Strings.atbh(163714));
				writer.WriteAttributeString(Strings.atbh(163728), Strings.atbh(163736), null, Strings.atbh(163780));
			}
			// One size string, such as 10 plus a suffix, is reused for all three size attributes.
			string size = string.Concat(font.GetFontSizeRounded(), Strings.atbh(163792));
			writer.WriteAttributeString(Strings.atbh(163800), Strings.atbh(163808), null, size);
			writer.WriteAttributeString(Strings.atbh(163830), Strings.atbh(163844), null, size);
			writer.WriteAttributeString(Strings.atbh(163878), Strings.atbh(163892), null, size);
			writer.WriteEndElement();
		}
		/// <summary>
		/// Collects chart-type options as attributes of one element. Three 3D column types add one
		/// option and each ValueConverter predicate adds its own; the compact check takes
		/// precedence over the enabled check, two options are always written, and depth charts add
		/// two more.
		/// </summary>
		private void WritePlotOptions()
		{
			writer.WriteStartElement(Strings.atbh(163930));
			// This test reads the type from the chart again rather than from chartType.
			if (chart.GetChartType() == ckw.ActionCode.CylinderColumn3D || chart.GetChartType() == ckw.ActionCode.ClusteredColumn3D || chart.GetChartType() == ckw.ActionCode.PyramidColumn3D) writer.WriteAttributeString(Strings.atbh(163978), Strings.atbh(163992), null, Strings.atbh(164004));
			if (ValueConverter.IsSpecialCategory(chartType)) writer.WriteAttributeString(Strings.atbh(164016), Strings.atbh(164030), null, Strings.atbh(164060));
			if (ValueConverter.IsAdjustmentCategory(chartType)) writer.WriteAttributeString(Strings.atbh(164088), Strings.atbh(164102), null, Strings.atbh(164126));
			if (ValueConverter.IsCategoryRestricted(chartType))
			{
				writer.WriteAttributeString(Strings.atbh(164146), Strings.atbh(164160), null, Strings.atbh(164180));
				writer.WriteAttributeString(Strings.atbh(164192), Strings.atbh(164206), null, Strings.atbh(164234));
			}
			if (ValueConverter.IsCategoryCompact(chartType)) writer.WriteAttributeString(Strings.atbh(164248), Strings.atbh(164262), null, Strings.atbh(164286)); else if (ValueConverter.IsCategoryEnabled(chartType)) writer.WriteAttributeString(Strings.atbh(164298), Strings.atbh(164312), null, Strings.atbh(164330));
			writer.WriteAttributeString(Strings.atbh(164342), Strings.atbh(164356), null, Strings.atbh(164394));
			writer.WriteAttributeString(Strings.atbh(164416), Strings.atbh(164430), null, Strings.atbh(164474));
			if (chart.HasDepth())
			{
				writer.WriteAttributeString(Strings.atbh(164488), Strings.atbh(164502), null, Strings.atbh(164540));
				// bool.ToString gives True or False, and ToLower turns that into true or false.
				writer.WriteAttributeString(Strings.atbh(164552), Strings.atbh(164566), null, chart.GetRightAngleAxes().ToString().ToLower());
			}
			writer.WriteEndElement();
		}
		/// <summary>
		/// Writes value-axis scaling. The name of the orientation attribute depends on
		/// IsAuxiliaryCategory for the current chart type, and its value depends on IsReversed. The
		/// crossing is read from the category axis, not from the axis being scaled.
		/// </summary>
		private void WriteValueScaling(Axis axis)
		{
			writer.WriteStartElement(Strings.atbh(164604));
			if (ValueConverter.IsAuxiliaryCategory(chart.GetChartType())) writer.WriteAttributeString(Strings.atbh(164652), Strings.atbh(164666), null, axis.IsReversed ? Strings.atbh(164716) : Strings.atbh(164704)); else writer.WriteAttributeString(Strings.atbh(164730), Strings.atbh(164744), null, axis.IsReversed ? Strings.atbh(164796) : Strings.atbh(164782));
			WriteScalingDetails(axis);
			WriteCrossing(chart.GetCategoryAxis());
			writer.WriteEndElement();
		}
		/// <summary>
		/// Category counterpart of WriteValueScaling: one orientation attribute name, with the
		/// crossing read from the value axis.
		/// </summary>
		private void WriteCategoryScaling(Axis axis)
		{
			writer.WriteStartElement(Strings.atbh(164808));
			writer.WriteAttributeString(Strings.atbh(164856), Strings.atbh(164870), null, axis.IsReversed ? Strings.atbh(164922) : Strings.atbh(164908));
			WriteScalingDetails(axis);
			WriteCrossing(chart.GetValueAxis());
			writer.WriteEndElement();
		}
		/// <summary>
		/// Writes shared scaling attributes: log or linear, two fixed ones, one more for axes that
		/// are not text axes, then the units, bounds and tick label position.
		/// </summary>
		private void WriteScalingDetails(Axis axis)
		{
			writer.WriteAttributeString(Strings.atbh(164934), Strings.atbh(164948), null, axis.IsLogScale ? Strings.atbh(164988) : Strings.atbh(164974));
			writer.WriteAttributeString(Strings.atbh(165000), Strings.atbh(165014), null, Strings.atbh(165038));
			writer.WriteAttributeString(Strings.atbh(165052), Strings.atbh(165066), null, Strings.atbh(165094));
			if (!axis.IsTextAxis) writer.WriteAttributeString(Strings.atbh(165106), Strings.atbh(165120), null, Strings.atbh(165138));
			WriteAxisUnits(axis);
			WriteBounds(axis);
			WriteTickLabelPosition(axis);
			ApplyTickMarkSpacing(axis);
		}
		/// <summary>
		/// Writes only the settings that the axis does not leave on automatic or default.
		/// </summary>
		private void WriteAxisUnits(Axis axis)
		{
			if (!axis.IsMajorAuto) writer.WriteAttributeString(Strings.atbh(165152), Strings.atbh(165166), null, axis.MajorUnit.ToString());
			// The minor unit is written as the number of minor steps per major step, rounded half
			// up: major 10 and minor 4 give 2.5 + 0.5 = 3, and major 10 and minor 3 give 3.33 +
			// 0.5, truncated to 3.
			if (!axis.IsMinorAuto) writer.WriteAttributeString(Strings.atbh(165198), Strings.atbh(165212), null, ((int)(axis.MajorUnit / axis.MinorUnit + 0.5)).ToString());
			if (!axis.IsDefaultValue) writer.WriteAttributeString(Strings.atbh(165260), Strings.atbh(165274), null, axis.RawValue.ToString());
			if (!axis.IsBlank) writer.WriteAttributeString(Strings.atbh(165292), Strings.atbh(165306), null, axis.NumericValue.ToString());
		}
		/// <summary>
		/// Maximum writes a fixed value; Automatic and Custom both write the numeric CrossValue;
		/// other modes write nothing.
		/// </summary>
		private void WriteCrossing(Axis axis)
		{
			switch (axis.CrossType)
			{
			case boe.AxisValueMode.Maximum:
				writer.WriteAttributeString(Strings.atbh(165324), Strings.atbh(165338), null, Strings.atbh(165368));
				return;
			case boe.AxisValueMode.Automatic:
			case boe.AxisValueMode.Custom:
				writer.WriteAttributeString(Strings.atbh(165378), Strings.atbh(165392), null, axis.CrossValue.ToString());
				return;
			default:
				return;
			}
		}
		private void ApplyTickMarkSpacing(Axis axis)
		{
			_ = axis.TickMarkSpacing;
		}
		/// <summary>
		/// Auto and Category each write two fixed attributes, Time writes one, and any other
		/// reference writes one default; the rotation angle is always written last.
		/// </summary>
		private void WriteTickLabelPosition(Axis axis)
		{
			switch (axis.Reference)
			{
			case amn.AxisReference.Auto:
				writer.WriteAttributeString(Strings.atbh(165422), Strings.atbh(165436), null, Strings.atbh(165478));
				writer.WriteAttributeString(Strings.atbh(165508), Strings.atbh(165522), null, Strings.atbh(165552));
				break;
			case amn.AxisReference.Category:
				writer.WriteAttributeString(Strings.atbh(165564), Strings.atbh(165578), null, Strings.atbh(165620));
				writer.WriteAttributeString(Strings.atbh(165646), Strings.atbh(165660), null, Strings.atbh(165690));
				break;
			case amn.AxisReference.Time:
				writer.WriteAttributeString(Strings.atbh(165758), Strings.atbh(165772), null, Strings.atbh(165802));
				break;
			default:
				writer.WriteAttributeString(Strings.atbh(165702), Strings.atbh(165716), null, Strings.atbh(165746));
				break;
			}
			writer.WriteAttributeString(Strings.atbh(165816), Strings.atbh(165830), null, EnumTextMapper.FormatInt(axis.TickLabels.RotationAngle));
		}
		/// <summary>
		/// Fixed and Custom bounds each write one marker for the maximum and one for the minimum;
		/// other bound kinds add nothing, and no bound values are written here.
		/// </summary>
		private void WriteBounds(Axis axis)
		{
			switch (axis.Maximum)
			{
			case azd.AxisBound.Fixed:
				writer.WriteAttributeString(Strings.atbh(165862), Strings.atbh(165876), null, Strings.atbh(165924));
				break;
			case azd.AxisBound.Custom:
				writer.WriteAttributeString(Strings.atbh(165936), Strings.atbh(165950), null, Strings.atbh(165998));
				break;
			}
			switch (axis.Minimum)
			{
			case azd.AxisBound.Fixed:
				writer.WriteAttributeString(Strings.atbh(166010), Strings.atbh(166024), null, Strings.atbh(166072));
				break;
			case azd.AxisBound.Custom:
				writer.WriteAttributeString(Strings.atbh(166084), Strings.atbh(166098), null, Strings.atbh(166146));
				break;
			}
		}
		/// <summary>
		/// Wraps the chart element in two fixed container elements.
		/// </summary>
		private void WriteBody()
		{
			writer.WriteStartElement(Strings.atbh(166158));
			writer.WriteStartElement(Strings.atbh(166184));
			WriteChart();
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
		/// <summary>
		/// Writes the chart element: the position in points rounded to two decimals, the type name
		/// and the chart area style, then title, legend and plot area as children. All attributes
		/// come before WriteTitle, because XmlWriter rejects an attribute once a child element has
		/// been written.
		/// </summary>
		private void WriteChart()
		{
			writer.WriteStartElement(Strings.atbh(166212));
			writer.WriteAttributeString(Strings.atbh(166238), Strings.atbh(166248), null, ValueConverter.FormatRoundedTwoDecimals(sheetChart.GetTopInPoints()) + Strings.atbh(166262));
			writer.WriteAttributeString(Strings.atbh(166270), Strings.atbh(166280), null, ValueConverter.FormatRoundedTwoDecimals(sheetChart.GetLeftInPoints()) + Strings.atbh(166296));
			// The type is read from sheetChart's chart again rather than from chartType.
			writer.WriteAttributeString(Strings.atbh(166304), Strings.atbh(166318), null, GetChartTypeName(sheetChart.GetChart().GetChartType()));
			// chartAreaKey is always present, since WriteChartAreaShape has no condition.
			writer.WriteAttributeString(Strings.atbh(166332), Strings.atbh(166346), null, (string)shapeIds[chartAreaKey]);
			WriteTitle(chart.GetTitle(), titleKey);
			WriteLegend();
			WritePlotArea();
			writer.WriteEndElement();
		}
		/// <summary>
		/// Writes a positioned title with its text in a child element. X and Y are in 0–4000 chart
		/// units and are scaled to points; X 1000 in a 400-point-wide chart gives 100.
		/// </summary>
		private void WriteTitle(aq.AxisTitle title, string key)
		{
			if (HasTitleText(title))
			{
				writer.WriteStartElement(Strings.atbh(166370));
				writer.WriteAttributeString(Strings.atbh(166396), Strings.atbh(166406), null, ValueConverter.FormatRoundedTwoDecimals(ScaleX(title.X)) + Strings.atbh(166412));
				writer.WriteAttributeString(Strings.atbh(166420), Strings.atbh(166430), null, ValueConverter.FormatRoundedTwoDecimals(ScaleY(title.Y)) + Strings.atbh(166436));
				// The key must be the one WriteTitleShape registered; both paths test
				// HasTitleText, so it is present.
				writer.WriteAttributeString(Strings.atbh(166444), Strings.atbh(166458), null, (string)shapeIds[key]);
				writer.WriteStartElement(Strings.atbh(166482));
				writer.WriteString(title.GetText());
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
		}
		private bool HasTitleText(aq.AxisTitle title)
		{
			// A title counts only when it is non-null, has non-empty text, and IsHidden() is false.
			return title != null && title.GetText() != null && !title.IsHidden() && !(title.GetText() == "");
		}
		/// <summary>
		/// Writes the legend element only when HasLegend is true. Position, offsets, style
		/// reference and size are attributes. An exception while gathering them is swallowed, so
		/// the element may close with only some of them, and the updated flag is cleared either
		/// way.
		/// </summary>
		private void WriteLegend()
		{
			if (!chart.HasLegend()) return;
			writer.WriteStartElement(Strings.atbh(166498));
			try
			{
				try
				{
					if (chart.GetLegend() != null)
					{
						// A docked legend gets a position name; GetLegendPosition returns an empty
						// string for positions outside its switch, and that is still written.
						if (chart.GetLegend().GetScaleMode() != cft.Category.NotDocked) writer.WriteAttributeString(Strings.atbh(166526), Strings.atbh(166540), null, GetLegendPosition(chart.GetLegend().GetScaleMode()));
						writer.WriteAttributeString(Strings.atbh(166574), Strings.atbh(166584), null, ValueConverter.FormatRoundedTwoDecimals(ScaleX(chart.GetLegend().X)) + Strings.atbh(166590));
						writer.WriteAttributeString(Strings.atbh(166598), Strings.atbh(166608), null, ValueConverter.FormatRoundedTwoDecimals(ScaleY(chart.GetLegend().Y)) + Strings.atbh(166614));
						writer.WriteAttributeString(Strings.atbh(166622), Strings.atbh(166636), null, (string)shapeIds[legendKey]);
						// The legend size is scaled from chart.GetChartObject() rather than the captured
						// chartWidth/chartHeight. A zero or negative size writes no attribute.
						if (chart.GetLegend().Width > 0) writer.WriteAttributeString(Strings.atbh(166660), Strings.atbh(166680), null, ValueConverter.FormatRoundedTwoDecimals(chart.GetChartObject().GetTopInPoints() * chart.GetLegend().Width / 4000d) + Strings.atbh(166694));
						// Same 4000-unit scaling as the width: if GetLeftInPoints() returns 200
						// and Height is 1000, the attribute is 50 plus the suffix.
						if (chart.GetLegend().Height > 0) writer.WriteAttributeString(Strings.atbh(166702), Strings.atbh(166722), null, ValueConverter.FormatRoundedTwoDecimals(chart.GetChartObject().GetLeftInPoints() * chart.GetLegend().Height / 4000d) + Strings.atbh(166738));
					}
				}
				catch (Exception)
				{
				}
			}
			finally
			{
				chart.SetUpdated(false);
			}
			writer.WriteEndElement();
		}
		/// <summary>
		/// Writes the plot area element. Its attributes (series formulas, layout, 3D view, style
		/// reference) must all come before WriteAxes, the first call that writes child elements.
		/// Children follow in order: axes, series, walls or floor, then stock bars and high-low
		/// lines for stock charts.
		/// </summary>
		private void WritePlotArea()
		{
			writer.WriteStartElement(Strings.atbh(166746));
			// Null when there is nothing to list, which skips the attribute.
			string formulas = BuildSeriesFormulaList(chart);
			if (formulas != null) writer.WriteAttributeString(Strings.atbh(166780), Strings.atbh(166794), null, formulas);
			// The layout is attempted when either area exists, but WritePlotAreaLayout writes only
			// when the plot area itself is present.
			if (chart.GetPlotArea() != null || chart.GetChartArea() != null) WritePlotAreaLayout();
			if (hasDepth)
			{
				// 3D view attributes need the captured depth flag and a non-null label text from
				// the plot area; the three extra settings apply only to IsAuxiliaryCategory types.
				string view = chart.GetPlotArea().GetLabelText();
				if (view != null)
				{
					writer.WriteAttributeString(Strings.atbh(166834), Strings.atbh(166846), null, view);
					if (ValueConverter.IsAuxiliaryCategory(chartType))
					{
						writer.WriteAttributeString(Strings.atbh(166868), Strings.atbh(166880), null, GetFirstViewSetting());
						writer.WriteAttributeString(Strings.atbh(166890), Strings.atbh(166902), null, GetSecondViewSetting());
						writer.WriteAttributeString(Strings.atbh(166912), Strings.atbh(166924), null, GetThirdViewSetting());
					}
					writer.WriteAttributeString(Strings.atbh(166934), Strings.atbh(166946), null, Strings.atbh(166976));
					writer.WriteAttributeString(Strings.atbh(166994), Strings.atbh(167006), null, Strings.atbh(167030));
					writer.WriteAttributeString(Strings.atbh(167042), Strings.atbh(167054), null, Strings.atbh(167082));
					writer.WriteAttributeString(Strings.atbh(167088), Strings.atbh(167100), null, Strings.atbh(167124));
				}
			}
			writer.WriteAttributeString(Strings.atbh(167150), Strings.atbh(167164), null, (string)shapeIds[plotAreaKey]);
			WriteAxes();
			WriteSeries();
			WriteWallsAndFloor();
			// For stock charts, each plot group with a gradient gives an up bar from GradientStart
			// and a down bar from GradientEnd, and each group with a shadow gives high-low lines.
			if (IsStockChart(chartType))
			{
				foreach (ShapeModel shape in chart.GetPlotGroups())
				{
					if (shape.HasGradient)
					{
						WriteStockBar(true, shape.GradientStart);
						WriteStockBar(false, shape.GradientEnd);
					}
					if (shape.HasShadow) WriteHighLowLines(shape.Shadow);
				}
			}
			writer.WriteEndElement();
		}
		/// <summary>
		/// Writes the plot position and size. X, Y, Width and Height are scaled from 0–4000 units
		/// into points, widened for any set axis offsets, clamped, and passed through
		/// InchesToCentimeters before rounding.
		/// </summary>
		private void WritePlotAreaLayout()
		{
			if (chart.GetPlotArea() != null)
			{
				double left = ScaleX(chart.GetPlotArea().X);
				double width = ScaleWidth(chart.GetPlotArea().Width);
				// The left and right slots each add twice their absolute horizontal offset to the
				// width; only the left slot also moves the left edge. In a chart 400 wide, X 500
				// and Width 3000 give 50 and 300; a left offset of −5 makes the margin 10, the
				// left edge 40 and the width 310.
				double margin = 0d;
				if (axisOffsets[1] != null)
				{
					margin += Math.Abs(axisOffsets[1][0]) * 2d;
					left -= margin;
				}
				if (axisOffsets[3] != null) margin += Math.Abs(axisOffsets[3][0]) * 2d;
				// A negative position clamps to 0, and a size clamps to the captured chart size.
				if (left < 0d) left = 0d;
				writer.WriteAttributeString(Strings.atbh(167188), Strings.atbh(167198), null, ValueConverter.FormatRoundedTwoDecimals(ValueConverter.InchesToCentimeters(left)) + Strings.atbh(167204));
				width += margin;
				if (width > chartWidth) width = chartWidth;
				writer.WriteAttributeString(Strings.atbh(167212), Strings.atbh(167222), null, ValueConverter.FormatRoundedTwoDecimals(ValueConverter.InchesToCentimeters(width)) + Strings.atbh(167236));
				double top = ScaleY(chart.GetPlotArea().Y);
				double height = ScaleHeight(chart.GetPlotArea().Height);
				// The vertical pass mirrors the horizontal one using element 1 of each slot: the
				// top slot moves the top edge and grows the height, and the bottom slot only grows
				// it.
				margin = 0d;
				if (axisOffsets[2] != null)
				{
					margin += Math.Abs(axisOffsets[2][1]) * 2d;
					top -= margin;
				}
				if (axisOffsets[0] != null) margin += Math.Abs(axisOffsets[0][1]) * 2d;
				if (top < 0d) top = 0d;
				writer.WriteAttributeString(Strings.atbh(167244), Strings.atbh(167254), null, ValueConverter.FormatRoundedTwoDecimals(ValueConverter.InchesToCentimeters(top)) + Strings.atbh(167260));
				height += margin;
				if (height > chartHeight) height = chartHeight;
				writer.WriteAttributeString(Strings.atbh(167268), Strings.atbh(167278), null, ValueConverter.FormatRoundedTwoDecimals(ValueConverter.InchesToCentimeters(height)) + Strings.atbh(167294));
			}
		}
		/// <summary>
		/// Pie and doughnut types get only the category and value references; all other types try
		/// all five axes, and WriteAxis skips each one that is not a text axis.
		/// </summary>
		private void WriteAxes()
		{
			switch (chartType)
			{
			case ckw.ActionCode.Doughnut:
			case ckw.ActionCode.ExplodedDoughnut:
			case ckw.ActionCode.Pie:
			case ckw.ActionCode.Pie3D:
			case ckw.ActionCode.PieOfPie:
			case ckw.ActionCode.ExplodedPie:
			case ckw.ActionCode.ExplodedPie3D:
			case ckw.ActionCode.BarOfPie:
				WriteCategoryAxisReference();
				WriteValueAxisReference();
				return;
			}
			WriteAxis(chart.GetCategoryAxis(), Strings.atbh(167302));
			WriteAxis(chart.GetValueAxis(), Strings.atbh(167324));
			WriteAxis(chart.GetSeriesAxis(), Strings.atbh(167346));
			WriteAxis(chart.GetSecondaryCategoryAxis(), Strings.atbh(167368));
			WriteAxis(chart.GetSecondaryValueAxis(), Strings.atbh(167394));
		}
		/// <summary>
		/// Writes the category reference only when there is at least one series and the category
		/// axis is a text axis, the same gate as the category axis style. The first series'
		/// categories formula, if non-empty, goes normalized into a child element.
		/// </summary>
		private void WriteCategoryAxisReference()
		{
			if (chart.GetSeriesCollection().Count < 1) return;
			if (!chart.GetCategoryAxis().IsTextAxis) return;
			writer.WriteStartElement(Strings.atbh(167420));
			writer.WriteAttributeString(Strings.atbh(167444), Strings.atbh(167458), null, Strings.atbh(167480));
			writer.WriteAttributeString(Strings.atbh(167486), Strings.atbh(167500), null, Strings.atbh(167512));
			writer.WriteAttributeString(Strings.atbh(167534), Strings.atbh(167548), null, (string)shapeIds[categoryAxisKey]);
			if (chart.GetSeriesCollection().Count > 0)
			{
				string formula = chart.GetSeriesCollection().Get(0).GetCategoriesFormula();
				if (formula != null && formula != "")
				{
					writer.WriteStartElement(Strings.atbh(167572));
					writer.WriteAttributeString(Strings.atbh(167608), Strings.atbh(167622), null, NormalizeReference(formula));
					writer.WriteAttributeString(Strings.atbh(167662), Strings.atbh(167676), null, (string)shapeIds[categoryAxisKey]);
					writer.WriteEndElement();
				}
			}
			writer.WriteEndElement();
		}
		/// <summary>
		/// Written without conditions; when the value axis style was never registered, the lookup
		/// returns null.
		/// </summary>
		private void WriteValueAxisReference()
		{
			writer.WriteStartElement(Strings.atbh(167700));
			writer.WriteAttributeString(Strings.atbh(167724), Strings.atbh(167738), null, Strings.atbh(167760));
			writer.WriteAttributeString(Strings.atbh(167766), Strings.atbh(167780), null, Strings.atbh(167792));
			writer.WriteAttributeString(Strings.atbh(167814), Strings.atbh(167828), null, (string)shapeIds[valueAxisKey]);
			writer.WriteEndElement();
		}
		/// <summary>
		/// Writes one axis element for a text axis. Its style reference follows AxisType, so any
		/// value-type axis points at valueAxisKey and any category-type axis at categoryAxisKey.
		/// Title and gridlines follow as children.
		/// </summary>
		private void WriteAxis(Axis axis, string axisName)
		{
			if (!axis.IsTextAxis) return;
			writer.WriteStartElement(Strings.atbh(167852));
			writer.WriteAttributeString(Strings.atbh(167876), Strings.atbh(167890), null, axisName);
			if (axis.AxisType == bvf.AxisType.Value)
			{
				writer.WriteAttributeString(Strings.atbh(167902), Strings.atbh(167916), null, Strings.atbh(167938));
				writer.WriteAttributeString(Strings.atbh(167944), Strings.atbh(167958), null, (string)shapeIds[valueAxisKey]);
			}
			else if (axis.AxisType == bvf.AxisType.Category)
			{
				writer.WriteAttributeString(Strings.atbh(167982), Strings.atbh(167996), null, Strings.atbh(168018));
				writer.WriteAttributeString(Strings.atbh(168024), Strings.atbh(168038), null, (string)shapeIds[categoryAxisKey]);
				// A category-type axis also carries the first series' normalized categories
				// formula when one exists.
				if (chart.GetSeriesCollection().Count > 0)
				{
					string formula = chart.GetSeriesCollection().Get(0).GetCategoriesFormula();
					if (formula != null && formula != "")
					{
						writer.WriteStartElement(Strings.atbh(168062));
						writer.WriteAttributeString(Strings.atbh(168098), Strings.atbh(168112), null, NormalizeReference(formula));
						writer.WriteAttributeString(Strings.atbh(168152), Strings.atbh(168166), null, (string)shapeIds[categoryAxisKey]);
						writer.WriteEndElement();
					}
				}
			}
			else if (axis.AxisType == bvf.AxisType.Series)
			{
				writer.WriteAttributeString(Strings.atbh(168190), Strings.atbh(168204), null, Strings.atbh(168226));
				writer.WriteAttributeString(Strings.atbh(168232), Strings.atbh(168246), null, (string)shapeIds[seriesAxisKey]);
			}
			// The title key is picked by comparing axisName with fixed strings, which must equal
			// the names WriteAxes passes; otherwise no title is written for that axis.
			if (axisName == Strings.atbh(168270)) WriteTitle(axis.Title, categoryTitleKey);
			else if (axisName == Strings.atbh(168292)) WriteTitle(axis.Title, valueTitleKey);
			else if (axisName == Strings.atbh(168314)) WriteTitle(axis.Title, seriesTitleKey);
			else if (axisName == Strings.atbh(168336)) WriteTitle(axis.Title, secondaryCategoryTitleKey);
			else if (axisName == Strings.atbh(168362)) WriteTitle(axis.Title, secondaryValueTitleKey);
			// Major gridlines come before minor here, the reverse of WriteAxisShapes; only the
			// element order differs.
			if (axis.MajorGridlines.GetColorMode() != awv.ColorMode.None) WriteGridlines(axis.MajorGridlines, Strings.atbh(168388));
			if (axis.MinorGridlines.GetColorMode() != awv.ColorMode.None) WriteGridlines(axis.MinorGridlines, Strings.atbh(168402));
			writer.WriteEndElement();
		}
		/// <summary>
		/// Writes a gridlines element named by gridlinesName; a style reference is added only when
		/// the name matches one of two fixed strings, and those look up the value gridline keys.
		/// </summary>
		private void WriteGridlines(pi.AreaFormatSource gridlines, string gridlinesName)
		{
			writer.WriteStartElement(Strings.atbh(168416));
			writer.WriteAttributeString(Strings.atbh(168440), Strings.atbh(168454), null, gridlinesName);
			if (gridlinesName == Strings.atbh(168468)) writer.WriteAttributeString(Strings.atbh(168482), Strings.atbh(168496), null, (string)shapeIds[valueMajorGridlinesKey]);
			if (gridlinesName == Strings.atbh(168520)) writer.WriteAttributeString(Strings.atbh(168534), Strings.atbh(168548), null, (string)shapeIds[valueMinorGridlinesKey]);
			writer.WriteEndElement();
		}
		/// <summary>
		/// Writes one series element per chart series, keyed series0, series1 and so on, as in
		/// WriteSeriesShapes.
		/// </summary>
		private void WriteSeries()
		{
			Spreadsheet7.CellCollection seriesList = chart.GetSeriesCollection();
			int seriesCount = seriesList.Count;
			for (int i = 0; i < seriesCount; i++)
			{
				ae.Cell series = seriesList.Get(i);
				WriteSingleSeries(series, string.Concat(seriesKeyPrefix, i));
			}
		}
		/// <summary>
		/// Writes one series element. Its attributes come first (values formula, class, name,
		/// secondary axis flag, style reference), followed by the children: categories for bubble
		/// and scatter, data label options, trendline and point runs.
		/// </summary>
		private void WriteSingleSeries(ae.Cell series, string key)
		{
			writer.WriteStartElement(Strings.atbh(168572));
			if (series.GetValues() != null) writer.WriteAttributeString(Strings.atbh(168600), Strings.atbh(168614), null, GetFormula(series.GetValues()));
			// The class attribute is skipped only for line-group series inside stock charts;
			// doughnut groups get a fixed class, and all other groups get the label of the series'
			// own chart type.
			if (!IsStockChart(chartType) || !IsLineChart(series.GetGroup().GetKind()))
			{
				switch (series.GetGroup().GetKind())
				{
				case ckw.ActionCode.Doughnut:
				case ckw.ActionCode.ExplodedDoughnut:
					writer.WriteAttributeString(Strings.atbh(168696), Strings.atbh(168710), null, Strings.atbh(168724));
					break;
				default:
					writer.WriteAttributeString(Strings.atbh(168668), Strings.atbh(168682), null, ValueConverter.GetCategoryLabel(series.GetChartType()));
					break;
				}
			}
			if (series.GetName() != null && series.GetName() != "") writer.WriteAttributeString(Strings.atbh(168740), Strings.atbh(168754), null, NormalizeReference(series.GetName()));
			// Attached to the secondary axis only when the series says so and that axis exists and
			// is a text axis, the same gate as the secondary value axis style.
			if (series.IsSecondary() && chart.GetSecondaryValueAxis() != null && chart.GetSecondaryValueAxis().IsTextAxis) writer.WriteAttributeString(Strings.atbh(168794), Strings.atbh(168808), null, Strings.atbh(168838));
			writer.WriteAttributeString(Strings.atbh(168864), Strings.atbh(168878), null, (string)shapeIds[key]);
			if ((IsBubbleChart(series.GetGroup().GetKind()) || IsScatterChart(series.GetGroup().GetKind())) && series.GetCategories() != null)
			{
				writer.WriteStartElement(Strings.atbh(168902));
				writer.WriteAttributeString(Strings.atbh(168930), Strings.atbh(168944), null, GetFormula(series.GetCategories()));
				writer.WriteEndElement();
			}
			// Data label options come from the first entry of the series' own series list, when
			// that list has one.
			if (series.GetSeries() != null && series.GetSeries().Count > 0) WriteDataLabelOptions(series.GetSeries().GetSeries(0));
			// The trendline from GetSecondarySource() is only written when GetPrimarySource() has no direction.
			if (series.GetPrimarySource().GetAxis() != ccb.Direction.None) WriteTrendline(series.GetPrimarySource()); else if (series.GetSecondarySource().GetAxis() != ccb.Direction.None) WriteTrendline(series.GetSecondarySource());
			WritePointRuns(series);
			writer.WriteEndElement();
		}
		/// <summary>
		/// Depth charts reference the walls and floor styles when those parts exist and then stop;
		/// other charts write a single element pointing at the plot area style.
		/// </summary>
		private void WriteWallsAndFloor()
		{
			string plotArea = (string)shapeIds[plotAreaKey];
			if (hasDepth)
			{
				if (chart.PeekYAxisArea() != null)
				{
					writer.WriteStartElement(Strings.atbh(168984));
					writer.WriteAttributeString(Strings.atbh(169008), Strings.atbh(169022), null, (string)shapeIds[wallsKey]);
					writer.WriteEndElement();
				}
				if (chart.PeekFloor() != null)
				{
					writer.WriteStartElement(Strings.atbh(169046));
					writer.WriteAttributeString(Strings.atbh(169072), Strings.atbh(169086), null, (string)shapeIds[floorKey]);
					writer.WriteEndElement();
				}
				return;
			}
			if (plotArea != null)
			{
				writer.WriteStartElement(Strings.atbh(169110));
				writer.WriteAttributeString(Strings.atbh(169134), Strings.atbh(169148), null, plotArea);
				writer.WriteEndElement();
			}
		}
		/// <summary>
		/// Membership tests over chart type values; a type that is not listed returns false.
		/// </summary>
		private bool IsStockChart(ckw.ActionCode kind)
		{
			return kind == ckw.ActionCode.StockHighLowClose || kind == ckw.ActionCode.StockOpenHighLowClose || kind == ckw.ActionCode.StockVolumeHighLowClose || kind == ckw.ActionCode.StockVolumeOpenHighLowClose;
		}
		private bool IsLineChart(ckw.ActionCode kind)
		{
			return kind == ckw.ActionCode.Line || kind == ckw.ActionCode.PercentStackedLine || kind == ckw.ActionCode.PercentStackedLineWithMarkers || kind == ckw.ActionCode.Line3D || kind == ckw.ActionCode.StackedLine || kind == ckw.ActionCode.StackedLineWithMarkers || kind == ckw.ActionCode.LineWithMarkers;
		}
		private bool IsBubbleChart(ckw.ActionCode kind)
		{
			return kind == ckw.ActionCode.Bubble || kind == ckw.ActionCode.Bubble3D;
		}
		private bool IsScatterChart(ckw.ActionCode kind)
		{
			return kind == ckw.ActionCode.Scatter || kind == ckw.ActionCode.ScatterSmoothWithMarkers || kind == ckw.ActionCode.ScatterSmooth || kind == ckw.ActionCode.ScatterLinesWithMarkers || kind == ckw.ActionCode.ScatterLines;
		}
		/// <summary>
		/// Groups consecutive points with equal formats into runs and writes one element per run. A
		/// run's element is opened at its first point and closed when the next run starts or the
		/// loop ends, and a repeat count is added just before closing when the run covers more than
		/// one point. Formats A, A, B give a run at 0 with count 2 and a run at 2 with no count.
		/// </summary>
		private void WritePointRuns(ae.Cell series)
		{
			IndexedEntryList points = series.GetPoints();
			if (points == null || points.VisibleCount < 1) return;
			bge.ConnectorHost previous = null;
			int pointCount = points.VisibleCount;
			int runLength = 1;
			for (int i = 0; i < pointCount; i++)
			{
				bge.ConnectorHost point = points.GetItem(i);
				if (IsNewPointFormat(previous, point))
				{
					if (i != 0)
					{
						// The count can still be added as an attribute here, because nothing has
						// been written inside the run element since it was opened.
						if (runLength > 1) writer.WriteAttributeString(Strings.atbh(169172), Strings.atbh(169186), null, runLength.ToString());
						writer.WriteEndElement();
						runLength = 1;
					}
					writer.WriteStartElement(Strings.atbh(169206));
					// This key must be built exactly as in WritePointShapes. The lookup only finds
					// the shape when GetPlotOrder() equals the loop index that WritePointShapes was given
					// for this series. A missing key makes the Hashtable indexer return null.
					writer.WriteAttributeString(Strings.atbh(169242), Strings.atbh(169256), null, (string)shapeIds[string.Concat(pointKeyPrefix, series.GetPlotOrder(), "_", i)]);
				}
				else
				{
					runLength++;
				}
				previous = point;
			}
			// Closes the last run, which the loop leaves open.
			if (runLength > 1) writer.WriteAttributeString(Strings.atbh(169280), Strings.atbh(169294), null, runLength.ToString());
			writer.WriteEndElement();
		}
		/// <summary>
		/// Two points share a format when the label style colour, the line colour and the line
		/// weight all match, and the first point always starts a new run. WritePointShapes and
		/// WritePointRuns both depend on this exact test to agree.
		/// </summary>
		private bool IsNewPointFormat(bge.ConnectorHost previous, bge.ConnectorHost current)
		{
			if (previous == null) return true;
			if (!current.GetLabelStyle().GetForegroundColor().Equals(previous.GetLabelStyle().GetForegroundColor())) return true;
			if (!current.GetAreaFormat().GetForegroundColor().Equals(previous.GetAreaFormat().GetForegroundColor())) return true;
			return current.GetAreaFormat().GetWeightInPoints() != previous.GetAreaFormat().GetWeightInPoints();
		}
		/// <summary>
		/// Writes the data label options element for a series. Error bars add one attribute, plus a
		/// second one when data labels are off, and either flag adds an empty child element.
		/// </summary>
		private void WriteDataLabelOptions(ChartModel.ChartSeries labels)
		{
			writer.WriteStartElement(Strings.atbh(169314));
			bool writeLabels = false;
			if (labels.GetHasErrorBars())
			{
				writer.WriteAttributeString(Strings.atbh(169362), Strings.atbh(169376), null, Strings.atbh(169412));
				if (!labels.GetHasDataLabels()) writer.WriteAttributeString(Strings.atbh(169424), Strings.atbh(169438), null, Strings.atbh(169474));
				writeLabels = true;
			}
			else if (labels.GetHasDataLabels())
			{
				writeLabels = true;
			}
			if (writeLabels)
			{
				labels.GetDataLabels();
				writer.WriteStartElement(Strings.atbh(169488));
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		/// <summary>
		/// Writes an empty trendline element for a non-null source.
		/// </summary>
		private void WriteTrendline(ChartDataSource source)
		{
			if (source == null) return;
			writer.WriteStartElement(Strings.atbh(169520));
			writer.WriteEndElement();
		}
		/// <summary>
		/// Picks the up-bar or down-bar element name from up and writes that element empty.
		/// </summary>
		private void WriteStockBar(bool up, BindingHost bar)
		{
			string elementName = up ? Strings.atbh(169616) : Strings.atbh(169566);
			writer.WriteStartElement(elementName);
			writer.WriteEndElement();
		}
		private void WriteHighLowLines(pi.AreaFormatSource lines)
		{
			writer.WriteStartElement(Strings.atbh(169666));
			writer.WriteEndElement();
		}
		private string GetFirstViewSetting()
		{
			return Strings.atbh(169714);
		}
		private string GetSecondViewSetting()
		{
			return Strings.atbh(169820);
		}
		private string GetThirdViewSetting()
		{
			return Strings.atbh(169934);
		}
		private string GetChartTypeName(ckw.ActionCode kind)
		{
			return ValueConverter.GetCategoryLabel(kind);
		}
		/// <summary>
		/// Formats without IsVisible() get a fixed type unless forceFill is set, as it is for gridlines.
		/// Any kind not listed falls through to a third value.
		/// </summary>
		private string GetFillType(pi.AreaFormatSource format, bool forceFill)
		{
			// A visible gradient source gives the gradient type, and any of the other listed kinds
			// gives the shared type.
			if (!format.IsVisible() && !forceFill) return Strings.atbh(170054);
			switch (format.GetGradientSourceKind())
			{
			case bou.GradientSourceKind.Gradient:
				return Strings.atbh(170066);
			case bou.GradientSourceKind.None:
			case bou.GradientSourceKind.Solid:
			case bou.GradientSourceKind.Automatic:
			case bou.GradientSourceKind.Pattern:
			case bou.GradientSourceKind.Picture:
			case bou.GradientSourceKind.Texture:
			case bou.GradientSourceKind.Inherited:
				return Strings.atbh(170090);
			default:
				return Strings.atbh(170078);
			}
		}
		/// <summary>
		/// Maps docked legend positions to fixed names; unlisted positions give an empty string.
		/// </summary>
		private string GetLegendPosition(cft.Category position)
		{
			switch (position)
			{
			case cft.Category.Bottom:
				return Strings.atbh(170104);
			case cft.Category.Corner:
				return Strings.atbh(170120);
			case cft.Category.Top:
				return Strings.atbh(170138);
			case cft.Category.Right:
				return Strings.atbh(170148);
			case cft.Category.Left:
				return Strings.atbh(170158);
			default:
				return "";
			}
		}
		/// <summary>
		/// Scales 0–4000 chart units to points as value × size / 4000, so 4000 is the full chart
		/// size and 2000 is half of it; the other three helpers work the same way.
		/// </summary>
		private double ScaleX(int value)
		{
			return chartWidth * value / 4000d;
		}
		private double ScaleY(int value)
		{
			return chartHeight * value / 4000d;
		}
		private double ScaleWidth(int value)
		{
			return chartWidth * value / 4000d;
		}
		private double ScaleHeight(int value)
		{
			return chartHeight * value / 4000d;
		}
		/// <summary>
		/// Joins the normalized values formulas of all series with a fixed separator. The separator
		/// is added before every series after the first, even when that series contributes nothing,
		/// so a skipped series leaves two separators in a row. Returns null only when the builder
		/// is empty, as with no series or a single skipped one.
		/// </summary>
		private static string BuildSeriesFormulaList(bpr.ChartModel2 model)
		{
			StringBuilder formulas = new StringBuilder();
			string separator = "";
			foreach (ae.Cell series in model.GetSeriesCollection())
			{
				formulas.Append(separator);
				AppendFormula(series.GetValues(), formulas);
				separator = Strings.atbh(170172);
			}
			if (formulas.Length > 0) return formulas.ToString();
			return null;
		}
		/// <summary>
		/// Appends the formula only when imethod_13 reports a reference, area or name token; other
		/// kinds and null entries add nothing.
		/// </summary>
		private static void AppendFormula(wt.ControlEntry entry, StringBuilder formulas)
		{
			if (entry == null) return;
			switch (entry.imethod_13())
			{
			case rx.FormulaTokenKind.Reference:
			case rx.FormulaTokenKind.Area:
			case rx.FormulaTokenKind.Name:
				formulas.Append(GetFormula(entry));
				break;
			}
		}
		/// <summary>
		/// Reads entry.Values and normalizes it; NormalizeReference calls StartsWith on it, so a
		/// null Values throws NullReferenceException.
		/// </summary>
		private static string GetFormula(wt.ControlEntry entry)
		{
			string values = entry.Values;
			return NormalizeReference(values);
		}
		/// <summary>
		/// Returns text without a fixed leading marker unchanged. Otherwise it drops the first
		/// character, removes every occurrence of another fixed string, and returns the result if a
		/// third fixed string is absent. If that string is present, the text is split into sheet
		/// and range at '!', the range is split at ':', and each cell is rewritten as sheet, joiner
		/// and cell, joined by a separator.
		/// </summary>
		private static string NormalizeReference(string reference)
		{
			if (!reference.StartsWith(Strings.atbh(170178))) return reference;
			reference = reference.Substring(1);
			reference = reference.Replace(Strings.atbh(170184), "");
			if (reference.IndexOf(Strings.atbh(170190)) < 0) return reference;
			// Index 1 needs at least one '!' in the text; any parts after a second '!' are
			// dropped.
			string[] sheetAndRange = reference.Split(new char[] { '!' });
			string sheet = sheetAndRange[0];
			string[] cells = sheetAndRange[1].Split(new char[] { ':' });
			string result = "";
			string separator = "";
			for (int i = 0; i < cells.Length; i++)
			{
				// For a sheet S and range c1:c2, this builds S, joiner, c1, separator, S, joiner,
				// c2.
				result = string.Concat(result, separator, sheet, Strings.atbh(170196), cells[i]);
				separator = Strings.atbh(170202);
			}
			return result;
		}
	}
}
