/*
 * Turns spreadsheet drawing objects into DiagramShape models and renders them as images, bitmaps
 * or files. Most public entry points follow the same path. A chart is handed to its own chart
 * model's writer. An item with a link path may be swapped for the loaded target. CopyProperties
 * then builds a DiagramShape, and a shape without area is dropped. Render finally asks
 * EncoderFactory for a context sized from the shape's layout bounds. CopyProperties recurses
 * through groups and sends each item kind to the Apply helpers; many steps are gated by
 * FeatureFlags checks, some skipped when the flag is on, others when it is off.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using adh;
using akf;
using any;
using aqx;
using asl;
using azv;
using bby;
using bhr;
using bmz;
using bnt;
using boh;
using bow;
using bpr;
using br;
using brf;
using bwf;
using bwq;
using cae;
using caw;
using cb;
using cdi;
using cdq;
using chx;
using clq;
using clz;
using cnv;
using cox;
using cre;
using er;
using gw;
using jm;
using lr;
using ls;
using ni;
using rv;
using sr;
using xm;
using App.Formatting2;
using App.Names;
using App.Project;
using App.Shapes5;
using App.Spreadsheet;
using Annotations2;
using Brushes2;
using ChartData;
using Charting4;
using Checkboxes;
using Collections2;
using Collections8;
using Config2;
using Connectors;
using Diagramming;
using Fills4;
using Filtering;
using Formatting;
using Formatting11;
using Gadgets;
using Gradients;
using Graphics2;
using Grouping;
using Handles4;
using ImageFormats;
using Layout4;
using Lists2;
using Metadata7;
using PageLayouts;
using Pages;
using Pictures2;
using PointSets;
using Runtime3;
using Shapes2;
using Shapes8;
using Spreadsheet.Columns;
using SpreadsheetModel;
using Storage;
using Tables;
using Text.Layout;
using TextureFills;
using Zones;
using GradientKind = cdq.GradientFillType;
using GradientShape = cdq.GradientFocus;
using LineFormat = Options4.LineFormat;
using TextureAlignment = bby.TextureAlignment;
using TextureKind = bby.TextureKind;
using TextureWrapMode = bby.TextureWrapMode;

namespace Export7
{
	using ChartModel2 = bpr.ChartModel2;
	/// <summary>
	/// Holds no fields; every member except the constructor is static, so the shape-building and
	/// rendering helpers can be called without an instance.
	/// </summary>
	internal class ImageExporter
	{
		/// <summary>
		/// Creating an instance is the only point in this class that calls Bootstrap.Initialize;
		/// the static methods do not call it themselves.
		/// </summary>
		public ImageExporter() => Bootstrap.Initialize();

		/// <summary>
		/// Charts report their own bounds, cast to float. Any other item is measured by building a
		/// throwaway DiagramShape through CopyProperties and reading its draw bounds. A link path
		/// is not followed here, so a linked item is measured as it stands.
		/// </summary>
		internal static RectangleF GetBounds(DrawingObject item)
		{
			if (item.GetItemKind() == ItemKind.Chart)
			{
				ChartModel2 chart = ((ChartSeries)item).GetChart();
				return new RectangleF((float)chart.GetBounds().GetLeft(), (float)chart.GetBounds().GetTop(), (float)chart.GetBounds().GetWidth(), (float)chart.GetBounds().GetHeight());
			}
			DiagramShape shape = new DiagramShape(ConvertElementType(item.GetItemKind()));
			CopyProperties(item, shape);
			shape.EnsureDrawBounds();
			return shape.GetDrawBounds();
		}

		/// <summary>
		/// Returns the top-left of the rendered shape, or PointF.Empty when nothing was drawn. A
		/// chart, when handled by its own writer, returns (0,0). PointF.Empty also equals (0,0), so
		/// callers cannot tell these cases apart by value.
		/// </summary>
		internal static PointF RenderToStream(Stream stream, ExportOptions options, DrawingObject item)
		{
			// Chart handling and link resolution run only when this check returns false; otherwise
			// a chart goes through the generic DiagramShape path like any other item.
			if (!FeatureFlags.IsEnabled(11212))
			{
				if (item.GetItemKind() == ItemKind.Chart)
				{
					ChartModel2 chart = ((ChartSeries)item).GetChart();
					chart.WriteImage(stream, options);
					return new PointF(0f, 0f);
				}
				// A non-empty LinkPath replaces the item with the object loaded from the link
				// target; if loading yields null, the original item is rendered.
				if (item.LinkPath != null && item.LinkPath != "")
				{
					DrawingObject target = ProjectBuilder.LoadTargetFile(item);
					if (target != null)
						item = target;
				}
			}
			DiagramShape shape = new DiagramShape(ConvertElementType(item.GetItemKind()));
			CopyProperties(item, shape);
			// A shape without area writes nothing to the stream.
			if (!shape.HasArea())
				return PointF.Empty;
			ImageFormat format = options.GetImageFormat();
			// Render may return null, in which case nothing is closed and no position is reported.
			RenderContext context = Render(item, shape, stream, format, options);
			if (context == null)
				return PointF.Empty;
			// Unlike the save methods, this method does not reset the shape's left and top to
			// zero, so the returned point is the position CopyProperties copied from the source.
			context.Close();
			return new PointF(shape.Left(), shape.Top());
		}

		/// <summary>
		/// Does nothing at all unless the flag check returns true. The format passed in is the only
		/// setting carried into a fresh ExportOptions; everything else stays at that object's
		/// defaults.
		/// </summary>
		internal static void SaveToStream(Stream stream, ImageFormat format, DrawingObject item)
		{
			if (!FeatureFlags.IsEnabled(11216))
				return;
			if (item.GetItemKind() == ItemKind.Chart)
			{
				ChartModel2 chart = ((ChartSeries)item).GetChart();
				chart.WriteImageAs(stream, format);
				return;
			}
			if (item.LinkPath != null && item.LinkPath != "")
			{
				DrawingObject target = ProjectBuilder.LoadTargetFile(item);
				if (target != null)
					item = target;
			}
			DiagramShape shape = new DiagramShape(ConvertElementType(item.GetItemKind()));
			CopyProperties(item, shape);
			// IsPortrait is set true in CopyProperties only for group children. A shape without it
			// has its origin moved to (0,0), so it is drawn at the image's corner rather than at
			// its sheet position.
			if (!shape.IsPortrait)
			{
				shape.SetLeft(0f);
				shape.SetTop(0f);
			}
			// Checked after the origin reset, so only width and height decide whether anything is
			// written.
			if (!shape.HasArea())
				return;
			ExportOptions options = new ExportOptions();
			options.SetImageFormat(format);
			RenderContext context = Render(item, shape, stream, format, options);
			if (context != null)
				context.Close();
		}

		/// <summary>
		/// The encoding format comes from the path's extension, with Bmp passed as the fallback;
		/// the format held in options is not used for this choice. FileMode.Create replaces any
		/// existing file. Because the file is opened before Render, a null context still leaves a
		/// created file behind.
		/// </summary>
		internal static void SaveToFile(string path, ExportOptions options, DrawingObject item)
		{
			if (!FeatureFlags.IsEnabled(11220))
				return;
			if (item.GetItemKind() == ItemKind.Chart)
			{
				ChartModel2 chart = ((ChartSeries)item).GetChart();
				chart.WriteImageFile(path, options);
				return;
			}
			if (item.LinkPath != null && item.LinkPath != "")
			{
				DrawingObject target = ProjectBuilder.LoadTargetFile(item);
				if (target != null)
					item = target;
			}
			DiagramShape shape = new DiagramShape(ConvertElementType(item.GetItemKind()));
			CopyProperties(item, shape);
			if (!shape.IsPortrait)
			{
				shape.SetLeft(0f);
				shape.SetTop(0f);
			}
			if (!shape.HasArea())
				return;
			ImageFormat format = ImageFormat.Bmp;
			format = ImageFormatHelper.ResolveImageFormat(Path.GetExtension(path), format);
			// The using block closes the file stream after the context is closed, even if
			// rendering throws.
			using (FileStream fileStream = new FileStream(path, FileMode.Create))
			{
				RenderContext context = Render(item, shape, fileStream, format, options);
				if (context != null)
					context.Close();
			}
		}

		/// <summary>
		/// Same path as SaveToStream, but the format and every other setting come from the caller's
		/// options instead of a fresh ExportOptions.
		/// </summary>
		internal static void SaveToStreamWithFormat(Stream stream, ExportOptions options, DrawingObject item)
		{
			if (!FeatureFlags.IsEnabled(11224))
				return;
			if (item.GetItemKind() == ItemKind.Chart)
			{
				ChartModel2 chart = ((ChartSeries)item).GetChart();
				chart.WriteImage(stream, options);
				return;
			}
			if (item.LinkPath != null && item.LinkPath != "")
			{
				DrawingObject target = ProjectBuilder.LoadTargetFile(item);
				if (target != null)
					item = target;
			}
			DiagramShape shape = new DiagramShape(ConvertElementType(item.GetItemKind()));
			CopyProperties(item, shape);
			if (!shape.IsPortrait)
			{
				shape.SetLeft(0f);
				shape.SetTop(0f);
			}
			if (!shape.HasArea())
				return;
			ImageFormat format = options.GetImageFormat();
			RenderContext context = Render(item, shape, stream, format, options);
			if (context != null)
				context.Close();
		}

		/// <summary>
		/// Returns null when the shape has no area or no context is produced. A null stream is
		/// passed to Render, so the context keeps the image in memory and ToBitmap converts it.
		/// </summary>
		internal static Bitmap RenderToBitmap(ExportOptions options, DrawingObject item)
		{
			DiagramShape shape = null;
			if (!FeatureFlags.IsEnabled(11228))
			{
				if (item.GetItemKind() == ItemKind.Chart)
				{
					ChartModel2 chart = ((ChartSeries)item).GetChart();
					return chart.RenderBitmap(options);
				}
				if (item.LinkPath != null && item.LinkPath != "")
				{
					DrawingObject target = ProjectBuilder.LoadTargetFile(item);
					if (target != null)
						item = target;
				}
			}
			shape = new DiagramShape(ConvertElementType(item.GetItemKind()));
			CopyProperties(item, shape);
			if (!shape.IsPortrait)
			{
				shape.SetLeft(0f);
				shape.SetTop(0f);
			}
			if (!shape.HasArea())
				return null;
			RenderContext context = Render(item, shape, null, ImageFormat.Bmp, options);
			if (context == null)
				return null;
			return context.ToBitmap();
		}

		/// <summary>
		/// Width and height are rounded up, e.g. layout bounds of 100.2 x 50.0 give a 101 x 50
		/// canvas, so a fractional edge is not cut off. Whatever EncoderFactory.Create returns,
		/// including null, is passed back to the caller.
		/// </summary>
		private static RenderContext Render(DrawingObject item, DiagramShape shape, Stream stream, ImageFormat format, ExportOptions options)
		{
			int flags = EncoderFactory.DefaultFlags;
			int width = (int)Math.Ceiling((double)shape.GetLayoutBounds().Width);
			int height = (int)Math.Ceiling((double)shape.GetLayoutBounds().Height);
			return EncoderFactory.Create(flags, width, height, format, options, stream, shape);
		}

		/// <summary>
		/// Walks up the parent chain to the top. At each level it adds the parent's size times the
		/// child's scale, divided by 4000. For example, a parent width of 200 and a scale X of 1000
		/// add 200*1000/4000 = 50. A top-level item returns [0, 0]; index 0 is x and index 1 is y.
		/// </summary>
		internal static float[] GetOffset(DrawingObject item)
		{
			float x = 0f;
			float y = 0f;
			while (item.HasParent())
			{
				DrawingObject parent = (DrawingObject)item.GetParent();
				x += parent.GetWidth() * item.GetTransform().GetScale().GetScaleX() / 4000f;
				y += parent.GetHeight() * item.GetTransform().GetScale().GetScaleY() / 4000f;
				item = parent;
			}
			return new float[] { x, y };
		}

		/// <summary>
		/// Fills shape from source and recurses for group members; when the flag check returns true
		/// the shape is left untouched. Margins are always set. Shape kind None, hidden sources and
		/// invalid sizes stop there. Otherwise position, size, selection, kind, pen, fill source
		/// and visibility are copied, then kind-specific data, and finally fill, outline and flip.
		/// </summary>
		internal static void CopyProperties(DrawingObject source, DiagramShape shape)
		{
			if (FeatureFlags.IsEnabled(11236))
				return;
			FontFormat fontFormat = source.GetFontFormat();
			Margins2 margins = new Margins2();
			// Font-format values are converted with the document DPI over 72 before they become
			// margins.
			margins.SetLeft(fontFormat.GetLeft() * (source.GetDocument().GetDpiX() / 72));
			margins.SetTop(fontFormat.GetWidth() * (source.GetDocument().GetDpiY() / 72));
			margins.SetRight(fontFormat.GetTop() * (source.GetDocument().GetDpiY() / 72));
			margins.SetBottom(fontFormat.GetHeight() * (source.GetDocument().GetDpiY() / 72));
			// Set before any early return, so hidden or undersized sources still carry margins.
			shape.SetMatrix(margins);
			if (shape.ShapeKind() == ShapeType.None)
				return;
			// A hidden source keeps only its margins: no position, size, fill or outline is
			// copied.
			if (source.IsHidden())
				return;
			// Computed before the size check; elements 2 and 3 serve as width and height for
			// top-level items that are not straight or elbow connectors.
			int[] bounds = source.GetPixelBounds(source.AnchorCells);
			if (!HasValidSize(source))
				return;
			// A top-level item uses its own left and top; a nested item uses the offset
			// accumulated over its parents by GetOffset.
			if (!source.HasParent())
			{
				shape.SetLeft(source.GetLeft());
				shape.SetTop(source.GetTop());
			}
			else
			{
				float[] offset = GetOffset(source);
				shape.SetLeft(offset[0]);
				shape.SetTop(offset[1]);
			}
			ControlSize subKind = source.GetSubKind();
			// Group members and straight or elbow connectors keep the object's own width and
			// height; any other top-level item takes its size from the pixel bounds of its anchor
			// cells.
			if (source.HasParent() || subKind == ControlSize.StraightConnector || subKind == ControlSize.ElbowConnector)
			{
				shape.SetWidth(source.GetWidth());
				shape.SetHeight(source.GetHeight());
			}
			else
			{
				shape.SetWidth(bounds[2]);
				shape.SetHeight(bounds[3]);
			}
			shape.IsSelected = source.IsSelected();
			shape.SetSubKind(source.GetSubKind());
			shape.SetPen(source.GetDocument().GetWorkbook());
			shape.SetFill(source.GetWorksheet());
			shape.SetVisible(source.IsVisible);
			// Kinds not listed here, such as Chart, get no kind-specific data and receive only the
			// fill, outline and flip applied after the switch.
			switch (source.GetItemKind())
			{
				// Members are insertion-sorted by z-order before their child shapes are built.
				// Because the comparison is <=, ties keep their original order. For example,
				// z-orders 3, 1, 3 become 1, then the first 3, then the second 3.
				case ItemKind.Group:
					{
						ShapeGroup group = (ShapeGroup)source;
						ArrayList ordered = new ArrayList();
						foreach (DrawingObject member in group.GetChildArray())
						{
							int index = 0;
							while (index < ordered.Count && ((DrawingObject)ordered[index]).GetZOrder() <= member.GetZOrder())
								index++;
							ordered.Insert(index, member);
						}
						for (int i = 0; i < ordered.Count; i++)
						{
							DrawingObject member = (DrawingObject)ordered[i];
							// Each child links back through Owner and is marked IsPortrait. A
							// chart member also carries its chart as Metafile. The recursive
							// CopyProperties call then handles nested groups the same way.
							DiagramShape child = new DiagramShape(ConvertElementType(member.GetItemKind()));
							child.Owner = shape;
							child.IsPortrait = true;
							if (member.GetItemKind() == ItemKind.Chart)
							{
								child.IsMetafile = true;
								child.Metafile = ((ChartSeries)member).GetChart();
							}
							CopyProperties(member, child);
							shape.Children.Add(child);
						}
						break;
					}
				// Lines get arrow ends from the line format and a flip-based ZOrder code, but no
				// text.
				case ItemKind.Line:
					{
						LineFormat line = (LineFormat)source;
						ApplyLineEnds(line, shape);
						ApplyZOrder(source, shape);
						break;
					}
				case ItemKind.Table:
					{
						Table table = (Table)source;
						ApplyText(table.GetTextContent(), shape);
						ApplyRotation(source, shape);
						break;
					}
				case ItemKind.Shape:
					{
						Diagrams.DiagramShape diagram = (Diagrams.DiagramShape)source;
						ApplyText(diagram.GetTextContent(), shape);
						break;
					}
				// WordArt, AutoShape and Picture keep the source itself as Theme alongside the
				// copied data.
				case ItemKind.WordArt:
					shape.Theme = source;
					ApplyZOrder(source, shape);
					ApplyWordArtLineEnds((WordArtShape)source, shape);
					ApplyText(source.GetTextContent(), shape);
					ApplyArguments(source, shape);
					ApplyRotation(source, shape);
					break;
				case ItemKind.Connector:
					{
						Connector connector = (Connector)source;
						ApplyText(connector.GetTextContent(), shape);
						ApplyRotation(source, shape);
						break;
					}
				case ItemKind.Page:
					{
						PageShape page = (PageShape)source;
						ApplyText(page.GetTextContent(), shape);
						break;
					}
				case ItemKind.CheckBox:
					{
						CheckBoxField checkBox = (CheckBoxField)source;
						ApplyText(checkBox.GetTextContent(), shape);
						shape.SetData(ConvertCheckState(checkBox.GetCheckState()));
						break;
					}
				case ItemKind.RadioButton:
					{
						Formulas4.FormulaCell option = (Formulas4.FormulaCell)source;
						ApplyText(option.GetTextContent(), shape);
						shape.SetData(option.IsSelected() ? CheckState.Checked : CheckState.Unchecked);
						break;
					}
				case ItemKind.Label:
					{
						LabelControl label = (LabelControl)source;
						ApplyText(label.GetTextContent(), shape);
						break;
					}
				// With a non-empty formula, each row from RowStart to RowEnd inclusive adds the
				// display text of its cell in ColumnStart as a handle; only that one column is
				// read. Selected indexes are copied only inside this branch, so a list without a
				// formula gets no items and no selection.
				case ItemKind.ListBox:
					{
						FormControl list = (FormControl)source;
						if (list.GetFormulaText() != null && list.GetFormulaText() != "")
						{
							for (int row = list.GetFormulaRange().RowStart; row <= list.GetFormulaRange().RowEnd; row++)
							{
								string entry = list.GetWorksheet().GetCells().GetCell(row, list.GetFormulaRange().ColumnStart, false).GetDisplayText();
								shape.Handles().Add(entry);
							}
							if (list.GetSelectedIndexes() != null)
								shape.SetPoints(list.GetSelectedIndexes());
						}
						break;
					}
				case ItemKind.Filter:
					{
						FilterQuery filter = (FilterQuery)source;
						ApplyText(filter.GetTextContent(), shape);
						break;
					}
				// Same row walk as the list box; the cached text becomes the shape's tag, and only
				// when a formula is present.
				case ItemKind.DropDown:
					{
						Cells2.FormulaCell dropDown = (Cells2.FormulaCell)source;
						if (dropDown.GetFormula() != null && dropDown.GetFormula() != "")
						{
							for (int row = dropDown.GetFormulaReference().RowStart; row <= dropDown.GetFormulaReference().RowEnd; row++)
							{
								string entry = dropDown.GetWorksheet().GetCells().GetCell(row, dropDown.GetFormulaReference().ColumnStart, false).GetDisplayText();
								shape.Handles().Add(entry);
							}
							if (dropDown.GetCachedText() != null)
								shape.SetTag(dropDown.GetCachedText());
						}
						break;
					}
				// Arc and Ole items carry only the source as Theme.
				case ItemKind.Arc:
				case ItemKind.Ole:
					shape.Theme = source;
					break;
				// Text is read from the zone's host, not from the zone object itself.
				case ItemKind.Zone:
					{
						ZoneHandler zone = (ZoneHandler)source;
						ApplyText(zone.GetZoneHostInternal().GetTextContent(), shape);
						break;
					}
				case ItemKind.AutoShape:
					shape.Theme = source;
					ApplyZOrder(source, shape);
					ApplyText(source.GetTextContent(), shape);
					ApplyArguments(source, shape);
					ApplyRotation(source, shape);
					break;
				// Picture is the only kind whose point paths are copied through ApplyPaths.
				case ItemKind.Picture:
					shape.Theme = source;
					ApplyZOrder(source, shape);
					ApplyImageLineEnds((ImageControl)source, shape);
					ApplyArguments(source, shape);
					ApplyText(source.GetTextContent(), shape);
					ApplyRotation(source, shape);
					ApplyPaths(source, shape);
					break;
			}
			// Runs for every kind, groups included, once the early returns have been passed.
			ApplyFill(source, shape);
			ApplyOutline(source, shape);
			ApplyFlip(source, shape);
		}

		/// <summary>
		/// The vertical flip goes to SetIsFlipped and the horizontal flip to SetIsGrouped.
		/// </summary>
		private static void ApplyFlip(DrawingObject source, DiagramShape shape)
		{
			shape.SetIsFlipped(source.GetTransform().GetFlip().IsFlipY());
			shape.SetIsGrouped(source.GetTransform().GetFlip().IsFlipX());
		}

		/// <summary>
		/// Skipped when the flag check returns true. An empty sheet list leaves the shape's format
		/// unset. Disabled sheets are skipped. Each enabled sheet becomes an ItemStore with one
		/// ItemCollection per point path, with its segment kind converted. The sheet's minX and
		/// maxX are stored as its first and second values.
		/// </summary>
		private static void ApplyPaths(DrawingObject source, DiagramShape shape)
		{
			if (FeatureFlags.IsEnabled(11240))
				return;
			ArrayList sheets = source.GetPageLayout().GetSheets();
			EntryList2 entries = new EntryList2();
			ArrayList stores = new ArrayList();
			if (sheets.Count == 0)
				return;
			foreach (Sheet sheet in sheets)
			{
				if (!sheet.isEnabled)
					continue;
				ArrayList collections = new ArrayList();
				ItemStore store = new ItemStore();
				foreach (PointPath path in sheet.Points)
				{
					ItemCollection collection = new ItemCollection();
					collection.SetLayoutInfo(ConvertSegmentKind(path.Source));
					collection.SetItems(path.Points);
					collections.Add(collection);
				}
				store.SetItems(collections);
				store.SetSecondValue(sheet.maxX);
				store.SetFirstValue(sheet.minX);
				stores.Add(store);
			}
			entries.SetEntries(stores);
			shape.SetFormat(entries);
		}

		/// <summary>
		/// Any segment kind not listed maps to LayoutInfo.Unknown.
		/// </summary>
		private static LayoutInfo ConvertSegmentKind(SegmentKind kind)
		{
			switch (kind)
			{
				case SegmentKind.Start:
					return LayoutInfo.Start;
				case SegmentKind.Line:
					return LayoutInfo.Line;
				case SegmentKind.Curve:
					return LayoutInfo.Curve;
				case SegmentKind.Arc:
					return LayoutInfo.Arc;
				case SegmentKind.Close:
					return LayoutInfo.Close;
				case SegmentKind.Escape:
					return LayoutInfo.Escape;
				default:
					return LayoutInfo.Unknown;
			}
		}

		/// <summary>
		/// Runs only when the flag check returns true. Each object-table entry is lowercased and
		/// kept only if it starts with the configured prefix. The text after its first four
		/// characters is trimmed and, if IsLocalizedNumber accepts it, parsed and appended to
		/// shape.extra. The list is created on the first match, so shape.extra stays null when
		/// nothing matches.
		/// </summary>
		private static void ApplyArguments(DrawingObject source, DiagramShape shape)
		{
			if (!FeatureFlags.IsEnabled(11244))
				return;
			if (source.GetObjectTable() == null)
				return;
			ObjectTable table = source.GetObjectTable();
			if (table.GetEntries() == null)
				return;
			foreach (NamePair pair in table.GetEntries())
			{
				string name = pair.Value.ToLower();
				if (!name.StartsWith(FeatureFlags.GetString(248716)))
					continue;
				string number = name.Substring(4).Trim();
				if (WorkbookUtilities.IsLocalizedNumber(number))
				{
					if (shape.extra == null)
						shape.extra = new ArgumentList();
					shape.extra.Items.Add(int.Parse(number));
				}
			}
		}

		/// <summary>
		/// Lines and connectors may have one zero dimension, so width 100 and height 0 is valid,
		/// but not both zero and neither negative. Every other subkind needs a width and height
		/// above zero.
		/// </summary>
		private static bool HasValidSize(DrawingObject source)
		{
			switch (source.GetSubKind())
			{
				case ControlSize.Line:
				case ControlSize.StraightConnector:
				case ControlSize.ElbowConnector:
				case ControlSize.CurvedConnector:
					if (source.GetWidth() == 0 && source.GetHeight() == 0)
						return false;
					return source.GetWidth() >= 0 && source.GetHeight() >= 0;
			}
			return source.GetWidth() > 0 && source.GetHeight() > 0;
		}

		/// <summary>
		/// Alpha is (1 - transparency) * 255, truncated: 0 gives 255, 0.25 gives 191 and 1 gives 0.
		/// A transparency outside 0..1 gives an alpha outside 0..255, which Color.FromArgb rejects
		/// with an ArgumentException.
		/// </summary>
		private static Color ApplyTransparency(double transparency, Color color)
		{
			return Color.FromArgb((int)((1d - transparency) * 255d), color);
		}

		/// <summary>
		/// Skipped when the flag check returns true. An automatic fill with no fill source becomes
		/// no fill. Otherwise it takes the background color when its flag is nonzero, and the brush
		/// provider is cleared. Solid uses its color with transparency. Gradient and picture
		/// configure factories from the brush provider. Pattern becomes no fill, and unlisted kinds
		/// leave the style unchanged.
		/// </summary>
		private static void ApplyFill(DrawingObject source, DiagramShape shape)
		{
			if (FeatureFlags.IsEnabled(11248))
				return;
			CellValue fill = source.GetFillData();
			BrushProvider brushes = shape.Style().GetBrushProvider();
			shape.Style().SetBrushProvider(brushes);
			switch (source.GetFillData().GetFillKind())
			{
				case FillKind.Automatic:
					shape.Style().SetNoFill(false);
					if (source.GetFillSource() == null)
					{
						shape.Style().SetNoFill(true);
						shape.Style().SetBrushProvider(null);
						return;
					}
					if (source.GetFillSource().Background != null && Convert.ToInt32(source.GetFillSource().Background.Flag) != 0)
						shape.Style().SetColor(ApplyTransparency(0d, source.GetFillSource().Background.ColorValue.ToColor(source.GetDocument().GetWorkbook())));
					shape.Style().SetBrushProvider(null);
					return;
				case FillKind.None:
					shape.Style().SetNoFill(true);
					return;
				case FillKind.Solid:
					shape.Style().SetNoFill(false);
					shape.Style().SetColor(ApplyTransparency(fill.GetSolidFill().GetTransparency(), fill.GetSolidFill().GetColor()));
					shape.Style().SetBrushProvider(null);
					return;
				case FillKind.Gradient:
					shape.Style().SetNoFill(false);
					ApplyGradient(source, brushes.HatchFactory());
					return;
				// Texture settings are applied first. The image brush is added only when export
				// bytes exist and is clipped to a rectangle path built from the shape's bounds.
				case FillKind.Picture:
					{
						shape.Style().SetNoFill(false);
						ApplyTexture(source.GetFillData(), brushes.ImageFactory());
						if (fill.GetPicture().ExportBytes == null)
							return;
						byte[] data = fill.GetPicture().ExportBytes;
						// The stream is left open; Image.FromStream needs its source stream for as
						// long as the image is used.
						MemoryStream stream = new MemoryStream(data);
						Image image = Image.FromStream(stream);
						GraphicsPath path = new GraphicsPath();
						path.AddRectangle(shape.Bounds());
						brushes.SetImageBrush(image, path);
						return;
					}
				case FillKind.Pattern:
					shape.Style().SetNoFill(true);
					return;
			}
		}

		/// <summary>
		/// Any chart kind other than linear, radial or path maps to the rectangular gradient.
		/// </summary>
		internal static GradientKind ConvertStrokeKind(ChartKind kind)
		{
			switch (kind)
			{
				case ChartKind.Linear:
					return GradientKind.Linear;
				case ChartKind.Radial:
					return GradientKind.Radial;
				case ChartKind.Path:
					return GradientKind.Path;
				default:
					return GradientKind.Rectangular;
			}
		}

		/// <summary>
		/// Maps the gradient focus position; anything not listed maps to Default.
		/// </summary>
		internal static GradientShape ConvertDashStyle(ImageFormatKind kind)
		{
			switch (kind)
			{
				case ImageFormatKind.TopLeft:
					return GradientShape.TopLeft;
				case ImageFormatKind.TopRight:
					return GradientShape.TopRight;
				case ImageFormatKind.BottomLeft:
					return GradientShape.BottomLeft;
				case ImageFormatKind.BottomRight:
					return GradientShape.BottomRight;
				case ImageFormatKind.Center:
					return GradientShape.Center;
				default:
					return GradientShape.Default;
			}
		}

		/// <summary>
		/// Runs only when the flag check returns true, and does nothing without a gradient. Angle,
		/// kind and focus are set first. Each point then adds a stop whose color is the point
		/// style's RGB. Its alpha is percent * 255 / 100 in integer math, so 50 gives 127, and its
		/// position is the point's value.
		/// </summary>
		private static void ApplyGradient(DrawingObject source, GradientFiller filler)
		{
			if (!FeatureFlags.IsEnabled(11252))
				return;
			if (source.GetFillData().GetGradient() == null)
				return;
			Series2 gradient = source.GetFillData().GetGradient();
			filler.SetAngle(gradient.GetAngle());
			filler.SetGradientKind(ConvertStrokeKind(gradient.GetChartKind()));
			filler.SetShapeKind(ConvertDashStyle(gradient.GetLayoutPosition()));
			for (int i = 0; i < gradient.GetPoints().Count; i++)
			{
				DataPoint point = gradient.GetPoints().GetAt(i);
				int red = point.CreateStyle().GetColor().R;
				int green = point.CreateStyle().GetColor().G;
				int blue = point.CreateStyle().GetColor().B;
				Color stop = Color.FromArgb(point.GetPercent() * 255 / 100, red, green, blue);
				filler.GetStops().AddStop(stop, (float)point.GetValue());
			}
		}

		/// <summary>
		/// Skipped when the flag check returns true or no picture exists. UsesGrayscale is passed
		/// to SetTile and picks the branch. The grayscale branch copies tile offsets, brightness,
		/// contrast, wrap mode and alignment. The other branch copies tint kind, hue, saturation,
		/// lightness and tint shifts, and scale.
		/// </summary>
		private static void ApplyTexture(CellValue fill, TextureFill texture)
		{
			if (FeatureFlags.IsEnabled(11256))
				return;
			PictureItem picture = fill.GetPicture();
			if (picture == null)
				return;
			texture.SetTile(picture.UsesGrayscale);
			if (picture.UsesGrayscale)
			{
				// The tile settings: width and height are the offsets in points, thickness and depth
				// the scales in percent.
				texture.SetOffsetX(picture.GrayscaleSettings.GetWidth());
				texture.SetOffsetY(picture.GrayscaleSettings.GetHeight());
				texture.SetBrightness(picture.GrayscaleSettings.GetThickness());
				texture.SetContrast(picture.GrayscaleSettings.GetDepth());
				texture.SetWrapMode(ConvertWrapMode(picture.GrayscaleSettings.GetAnchorPosition()));
				texture.SetAlignment(ConvertTextureAlignment(picture.GrayscaleSettings.GetBrushStyle()));
				return;
			}
			texture.SetTextureKind(ConvertTextureKind(picture.ColorSettings.GetAccent()));
			texture.SetHue(picture.ColorSettings.GetHue());
			texture.SetSaturation(picture.ColorSettings.GetSaturation());
			texture.SetLightnessShift(picture.ColorSettings.GetLightnessShift());
			texture.SetTintShift(picture.ColorSettings.GetTintShift());
			texture.SetScale(picture.ColorSettings.GetScale());
		}

		/// <summary>
		/// Runs only when the flag check returns true. An invisible object format turns the line
		/// off and skips everything else. The width is converted from points to pixels and rounded
		/// half up: 2 pt at 96 DPI gives 2.667 + 0.5, which truncates to 3. Anything below 1 is
		/// raised to 1.
		/// </summary>
		private static void ApplyOutline(DrawingObject source, DiagramShape shape)
		{
			if (!FeatureFlags.IsEnabled(11260))
				return;
			shape.Stroke().SetNoLine(!source.GetObjectFormat().GetVisible());
			if (!source.GetObjectFormat().GetVisible())
				return;
			ObjectFormat format = source.GetObjectFormat();
			shape.Stroke().SetDashKind(ConvertDash(format.GetCapStyle()));
			shape.Stroke().SetCompound(ConvertCompound(format.GetLineStyle()));
			shape.Stroke().SetWidth((int)(format.GetWidth() * source.GetDocument().GetDpiY() / 72d + 0.5));
			if (shape.Stroke().GetWidth() < 1f)
				shape.Stroke().SetWidth(1f);
			// The line color goes through the same alpha rule as fills, so a transparency of 0.5
			// gives alpha 127.
			shape.Stroke().SetColor(ApplyTransparency(format.GetTransparency(), format.GetFillColor()));
		}

		/// <summary>
		/// The start end takes head, width and length from the line style, join and cap; the end
		/// takes them from the head style, tail join and head cap.
		/// </summary>
		private static void ApplyLineEnds(LineFormat line, DiagramShape shape)
		{
			shape.Stroke().SetStartHead(ConvertArrowHead(line.GetLineStyle()));
			shape.Stroke().SetStartWidth(ConvertArrowWidth(line.GetLineJoin()));
			shape.Stroke().SetStartLength(ConvertArrowLength(line.GetLineCap()));
			shape.Stroke().SetEndHead(ConvertArrowHead(line.GetHeadStyle()));
			shape.Stroke().SetEndWidth(ConvertArrowWidth(line.GetTailJoin()));
			shape.Stroke().SetEndLength(ConvertArrowLength(line.GetHeadCap()));
		}

		/// <summary>
		/// Pictures read both arrow ends from the object format: the horizontal or first values for
		/// the start and the vertical or second values for the end.
		/// </summary>
		private static void ApplyImageLineEnds(ImageControl image, DiagramShape shape)
		{
			ObjectFormat format = image.GetObjectFormat();
			shape.Stroke().SetStartHead(ConvertArrowHead(format.GetAlignH()));
			shape.Stroke().SetStartWidth(ConvertArrowWidth(format.GetJustifyFirst()));
			shape.Stroke().SetStartLength(ConvertArrowLength(format.GetAnchorFirst()));
			shape.Stroke().SetEndHead(ConvertArrowHead(format.GetAlignV()));
			shape.Stroke().SetEndWidth(ConvertArrowWidth(format.GetJustifySecond()));
			shape.Stroke().SetEndLength(ConvertArrowLength(format.GetAnchorSecond()));
		}

		/// <summary>
		/// Uses the same object-format mapping as ApplyImageLineEnds, applied to WordArt.
		/// </summary>
		private static void ApplyWordArtLineEnds(WordArtShape wordArt, DiagramShape shape)
		{
			ObjectFormat format = wordArt.GetObjectFormat();
			shape.Stroke().SetStartHead(ConvertArrowHead(format.GetAlignH()));
			shape.Stroke().SetStartWidth(ConvertArrowWidth(format.GetJustifyFirst()));
			shape.Stroke().SetStartLength(ConvertArrowLength(format.GetAnchorFirst()));
			shape.Stroke().SetEndHead(ConvertArrowHead(format.GetAlignV()));
			shape.Stroke().SetEndWidth(ConvertArrowWidth(format.GetJustifySecond()));
			shape.Stroke().SetEndLength(ConvertArrowLength(format.GetAnchorSecond()));
		}

		/// <summary>
		/// Does nothing unless the flag check returns true and the text is non-empty; alignment,
		/// spacing and indent are skipped too in that case. A single run sets the whole shape's
		/// font and color from the run style, or from the text style if the run has none. Several
		/// runs each become a formatted TextItem in Labels, and the shape's color ends as the last
		/// run's color. Text colors are always made fully opaque.
		/// </summary>
		private static void ApplyText(TextContent text, DiagramShape shape)
		{
			if (!FeatureFlags.IsEnabled(11264) || text.GetText() == null || text.GetText() == "")
				return;
			shape.SetText(text.GetText());
			if (text.PeekFontStyle() != null)
			{
				shape.SetFont(CreateFont(text.GetFontStyle()));
				shape.SetColor(Color.FromArgb(255, text.GetFontStyle().GetColor()));
			}
			shape.SetStartArrow(ConvertPenDash(text.GetHorizontalAlign()));
			shape.SetEndArrow(ConvertPenDash(text.GetVerticalAlign()));
			shape.SetShadow(ConvertLineJoin(text.GetLineSpacing()));
			shape.SetLayer(text.GetIndent());
			if (!text.HasTextRuns())
				return;
			ArrayList runs = text.BuildRunList();
			if (runs.Count == 1)
			{
				ColumnInfo single = (ColumnInfo)runs[0];
				CellFormat singleFormat = single.PeekStyle() == null ? text.GetFontStyle() : single.GetStyle();
				shape.SetFont(CreateFont(singleFormat));
				shape.SetColor(Color.FromArgb(255, singleFormat.GetColor()));
				return;
			}
			for (int i = 0; i < runs.Count; i++)
			{
				ColumnInfo run = (ColumnInfo)runs[i];
				string part = text.GetText().Substring(run.GetStartIndex(), run.GetEndIndex());
				CellFormat format = run.PeekStyle() == null ? text.GetFontStyle() : run.GetStyle();
				Font font = CreateFont(format);
				shape.SetColor(Color.FromArgb(255, format.GetColor()));
				TextItem item = new TextItem(part, font, Color.FromArgb(255, format.GetColor()), RunKind.Formatted);
				shape.Labels().Add(item);
			}
		}

		/// <summary>
		/// Runs only when the flag check returns true and encodes the flip state as a code from 1
		/// to 4. For anything but straight or elbow connectors: no flip gives 1, X only gives 2,
		/// both give 3 and Y only gives 4.
		/// </summary>
		private static void ApplyZOrder(DrawingObject source, DiagramShape shape)
		{
			if (!FeatureFlags.IsEnabled(11268))
				return;
			ControlSize kind = source.GetSubKind();
			bool flipX = source.GetTransform().GetFlip().IsFlipX();
			bool flipY = source.GetTransform().GetFlip().IsFlipY();
			if (kind != ControlSize.StraightConnector && kind != ControlSize.ElbowConnector)
			{
				if (!flipX && !flipY)
					shape.ZOrder = 1;
				else if (flipX && flipY)
					shape.ZOrder = 3;
				else if (flipX)
					shape.ZOrder = 2;
				else
					shape.ZOrder = 4;
				return;
			}
			// Straight and elbow connectors also depend on an exact rotation of 0, 90, 180 or 270.
			// At 0 the table above applies. At 180, X only gives 4 and no flip gives 3. At 270, Y
			// only gives 1 and X only gives 3. At 90, both flips give 2 and no flip gives 4. Any
			// other combination or angle leaves ZOrder as it was.
			double rotation = source.GetRotation();
			if (rotation == 0d)
			{
				if (!flipX && !flipY)
					shape.ZOrder = 1;
				else if (flipX && !flipY)
					shape.ZOrder = 2;
				else if (!flipX)
					shape.ZOrder = 4;
				else
					shape.ZOrder = 3;
			}
			else if (rotation == 180d)
			{
				if (flipX && !flipY)
					shape.ZOrder = 4;
				else if (!flipX && !flipY)
					shape.ZOrder = 3;
			}
			else if (rotation == 270d)
			{
				if (!flipX && flipY)
					shape.ZOrder = 1;
				else if (flipX && !flipY)
					shape.ZOrder = 3;
			}
			else if (rotation == 90d)
			{
				if (flipX && flipY)
					shape.ZOrder = 2;
				else if (!flipX && !flipY)
					shape.ZOrder = 4;
			}
		}

		/// <summary>
		/// Style flags are combined with OR, so bold plus italic gives Bold|Italic. IsDefaultWrap
		/// adds Strikeout, and any nonzero number format adds Underline. The size goes to the Font
		/// constructor, whose default unit is the point.
		/// </summary>
		internal static Font CreateFont(CellFormat format)
		{
			FontStyle style = FontStyle.Regular;
			if (format.IsBold())
				style |= FontStyle.Bold;
			if (format.IsItalic())
				style |= FontStyle.Italic;
			if (format.IsDefaultWrap())
				style |= FontStyle.Strikeout;
			if ((int)format.GetNumberFormat() != 0)
				style |= FontStyle.Underline;
			double size = format.GetFontSize();
			return new Font(format.GetFontName(), (float)size, style);
		}

		/// <summary>
		/// Kinds not listed fall back to Picture, the same result as the Picture kind itself.
		/// </summary>
		internal static ShapeType ConvertElementType(ItemKind kind)
		{
			switch (kind)
			{
				case ItemKind.Group:
					return ShapeType.Group;
				case ItemKind.Line:
					return ShapeType.Line;
				case ItemKind.Table:
					return ShapeType.Table;
				case ItemKind.Shape:
					return ShapeType.Shape;
				case ItemKind.Chart:
					return ShapeType.Chart;
				case ItemKind.Connector:
					return ShapeType.Connector;
				case ItemKind.Page:
					return ShapeType.Page;
				case ItemKind.Arc:
					return ShapeType.Arc;
				case ItemKind.CheckBox:
					return ShapeType.CheckBox;
				case ItemKind.RadioButton:
					return ShapeType.RadioButton;
				case ItemKind.Label:
					return ShapeType.Label;
				case ItemKind.ListBox:
					return ShapeType.ListBox;
				case ItemKind.Filter:
					return ShapeType.Filter;
				case ItemKind.DropDown:
					return ShapeType.DropDown;
				case ItemKind.Ole:
					return ShapeType.Ole;
				case ItemKind.Zone:
					return ShapeType.Zone;
				case ItemKind.AutoShape:
					return ShapeType.AutoShape;
				case ItemKind.Picture:
					return ShapeType.Picture;
				default:
					return ShapeType.Picture;
			}
		}

		/// <summary>
		/// Unlisted cap styles fall back to LongDashDot.
		/// </summary>
		private static DashKind ConvertDash(CapStyle style)
		{
			switch (style)
			{
				case CapStyle.Solid:
					return DashKind.Solid;
				case CapStyle.Dash:
					return DashKind.Dash;
				case CapStyle.RoundDot:
					return DashKind.RoundDot;
				case CapStyle.Dot:
					return DashKind.Dot;
				case CapStyle.DashDot:
					return DashKind.DashDot;
				case CapStyle.LongDash:
					return DashKind.LongDash;
				case CapStyle.LongDashDot:
					return DashKind.LongDashDot;
				case CapStyle.LongDashDotDot:
					return DashKind.LongDashDotDot;
				default:
					return DashKind.LongDashDot;
			}
		}

		/// <summary>
		/// Unlisted values fall back to a single compound line.
		/// </summary>
		private static CompoundKind ConvertCompound(ColorRef style)
		{
			switch (style)
			{
				case ColorRef.Single:
					return CompoundKind.Single;
				case ColorRef.Double:
					return CompoundKind.Double;
				case ColorRef.ThickThin:
					return CompoundKind.ThickThin;
				case ColorRef.ThinThick:
					return CompoundKind.ThinThick;
				case ColorRef.Triple:
					return CompoundKind.Triple;
				default:
					return CompoundKind.Single;
			}
		}

		/// <summary>
		/// Unlisted modes give no arrowhead.
		/// </summary>
		private static ArrowHeadKind ConvertArrowHead(AlignMode mode)
		{
			switch (mode)
			{
				case AlignMode.Triangle:
					return ArrowHeadKind.Triangle;
				case AlignMode.Stealth:
					return ArrowHeadKind.Stealth;
				case AlignMode.Diamond:
					return ArrowHeadKind.Diamond;
				case AlignMode.Oval:
					return ArrowHeadKind.Oval;
				case AlignMode.Open:
					return ArrowHeadKind.Open;
				default:
					return ArrowHeadKind.None;
			}
		}

		/// <summary>
		/// Unlisted modes fall back to Narrow.
		/// </summary>
		private static ArrowWidth ConvertArrowWidth(FillMode2 mode)
		{
			switch (mode)
			{
				case FillMode2.Narrow:
					return ArrowWidth.Narrow;
				case FillMode2.Medium:
					return ArrowWidth.Medium;
				case FillMode2.Wide:
					return ArrowWidth.Wide;
				default:
					return ArrowWidth.Narrow;
			}
		}

		/// <summary>
		/// Unlisted kinds fall back to Short.
		/// </summary>
		private static ArrowSize ConvertArrowLength(AnchorKind kind)
		{
			switch (kind)
			{
				case AnchorKind.Short:
					return ArrowSize.Short;
				case AnchorKind.Medium:
					return ArrowSize.Medium;
				case AnchorKind.Long:
					return ArrowSize.Long;
				default:
					return ArrowSize.Short;
			}
		}

		/// <summary>
		/// Unlisted states fall back to Unchecked.
		/// </summary>
		private static CheckState ConvertCheckState(EquipSlot state)
		{
			switch (state)
			{
				case EquipSlot.Unchecked:
					return CheckState.Unchecked;
				case EquipSlot.Checked:
					return CheckState.Checked;
				case EquipSlot.Mixed:
					return CheckState.Mixed;
				default:
					return CheckState.Unchecked;
			}
		}

		/// <summary>
		/// All three top anchors collapse to TopLeft, and any value not listed falls to Bottom.
		/// </summary>
		private static TextureWrapMode ConvertWrapMode(AnchorPosition position)
		{
			switch (position)
			{
				case AnchorPosition.TopLeft:
				case AnchorPosition.Top:
				case AnchorPosition.TopRight:
					return TextureWrapMode.TopLeft;
				case AnchorPosition.Left:
					return TextureWrapMode.Left;
				case AnchorPosition.Center:
					return TextureWrapMode.Center;
				case AnchorPosition.Right:
					return TextureWrapMode.Right;
				case AnchorPosition.BottomLeft:
					return TextureWrapMode.BottomLeft;
				case AnchorPosition.BottomRight:
					return TextureWrapMode.BottomRight;
				default:
					return TextureWrapMode.Bottom;
			}
		}

		/// <summary>
		/// Unlisted styles fall back to Stretch.
		/// </summary>
		private static TextureAlignment ConvertTextureAlignment(BrushStyle style)
		{
			switch (style)
			{
				case BrushStyle.Tile:
					return TextureAlignment.Tile;
				case BrushStyle.Center:
					return TextureAlignment.Center;
				case BrushStyle.Fit:
					return TextureAlignment.Fit;
				default:
					return TextureAlignment.Stretch;
			}
		}

		/// <summary>
		/// Only Tint and Shade are kept; anything else maps to Default.
		/// </summary>
		private static TextureKind ConvertTextureKind(AccentKind kind)
		{
			switch (kind)
			{
				case AccentKind.Tint:
					return TextureKind.Tint;
				case AccentKind.Shade:
					return TextureKind.Shade;
				default:
					return TextureKind.Default;
			}
		}

		/// <summary>
		/// Used for both the horizontal and vertical text alignment in ApplyText; unlisted values
		/// fall back to Left.
		/// </summary>
		internal static TextAlignment ConvertPenDash(LineStyle style)
		{
			switch (style)
			{
				case LineStyle.General:
					return TextAlignment.General;
				case LineStyle.Left:
					return TextAlignment.Left;
				case LineStyle.Center:
					return TextAlignment.Center;
				case LineStyle.Right:
					return TextAlignment.Right;
				case LineStyle.Fill:
					return TextAlignment.Fill;
				case LineStyle.Justify:
					return TextAlignment.Justify;
				case LineStyle.CenterAcross:
					return TextAlignment.CenterAcross;
				case LineStyle.Distributed:
					return TextAlignment.Distributed;
				case LineStyle.Top:
					return TextAlignment.Top;
				case LineStyle.Bottom:
					return TextAlignment.Bottom;
				default:
					return TextAlignment.Left;
			}
		}

		/// <summary>
		/// Converts the text's line spacing; unlisted values fall back to Double.
		/// </summary>
		internal static BorderStyle2 ConvertLineJoin(ChannelKind kind)
		{
			switch (kind)
			{
				case ChannelKind.Single:
					return BorderStyle2.Single;
				case ChannelKind.OneAndHalf:
					return BorderStyle2.OneAndHalf;
				case ChannelKind.Double:
					return BorderStyle2.Double;
				case ChannelKind.Exact:
					return BorderStyle2.Exact;
				default:
					return BorderStyle2.Double;
			}
		}

		/// <summary>
		/// The cast truncates toward zero, so 45.9 degrees becomes 45 and -10.5 becomes -10.
		/// </summary>
		private static void ApplyRotation(DrawingObject source, DiagramShape shape)
		{
			shape.SetRotation((int)source.GetRotation());
		}
	}
}
