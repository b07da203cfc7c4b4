/*
 * Turns a drawing-part XML document into drawing objects, either on a sheet or, through the second
 * constructor, inside a chart. ImportRootElements gives each top-level element a fresh ImportState
 * and passes it to ImportElement. ImportElement fills the state with ReadPlacement, classifies the
 * element with DetectKind, reads any hyperlink, and then hands it to ImportPicture,
 * ImportGraphicFrame, ImportShape or ImportGroup; an element it cannot handle is kept as an
 * Unknown shape that stores its markup. The property readers write both into the shape's
 * formatting objects and into raw XML fields on Style.Selection.Values. Every importer carries a
 * relationship table, the package archive and a referencedResources list that grows as element
 * markup is found to mention relationship ids. Chart frames read their chart part and then run a
 * new, chart-mode importer on the chart's user-shapes part.
 */
using hn = Codes3;
using bap = Errors2;
using System;
using System.IO;
using System.Collections;
using System.Globalization;
using System.Xml;
using System.Web;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Drawing;
using System.Windows.Forms;
using Config2;
using Converters2;

namespace DrawingImport
{
	/// <summary>
	/// One instance serves one XML document and one relationship table; chart user shapes get their
	/// own instance, so their referenced resources are kept apart from the outer document's.
	/// </summary>
	internal class ShapeImporter
	{
		/// <summary>
		/// Sheet-mode constructor: shapes are created through book.Sheet.EnsureLinks(), the chart
		/// field stays null, and isChartImport is false, so the anchored and offset factory calls
		/// are the ones used.
		/// </summary>
		internal ShapeImporter(apc.Book book, XmlDocument document, Hashtable relationships, Settings4.PackageArchive archive)
		{
			fs.Bootstrap.Initialize();
			this.document = document;
			this.relationships = relationships;
			this.isChartImport = false;
			// namespaceUri is read only by ReadHyperlink, where it limits the tag search to one
			// namespace; each constructor loads its own text for it.
			this.namespaceUri = FeatureFlags.GetText(415794);
			this.book = book;
			this.shapeFactory = this.book.Sheet.EnsureLinks();
			this.archive = archive;
			this.workbook = book.Sheet.BookName();
			// dpi feeds EmuToPixels in ReadPlacement and ReadRectangle, so anchor offsets are
			// stored in pixels at the workbook's resolution.
			this.dpi = this.workbook.GetSettings().GetDpi();
			this.referencedResources = new ArrayList();
		}

		/// <summary>
		/// Chart-mode constructor, used by ImportChartUserShapes: shapes go into chart.GetShapes(),
		/// the workbook is reached through the chart's owner, and isChartImport makes builders use
		/// the ratio-based CreateRelative calls and makes picture imports add their hyperlink id to
		/// chart.Config.Items.
		/// </summary>
		internal ShapeImporter(apc.Book book, bpr.ChartModel2 chart, XmlDocument document, Hashtable relationships, Settings4.PackageArchive archive)
		{
			fs.Bootstrap.Initialize();
			this.book = book;
			this.document = document;
			this.relationships = relationships;
			this.isChartImport = true;
			this.namespaceUri = FeatureFlags.GetText(415932);
			this.chart = chart;
			this.shapeFactory = this.chart.GetShapes();
			this.archive = archive;
			this.workbook = chart.GetOwner().GetWorkbook();
			this.dpi = this.workbook.GetSettings().GetDpi();
			this.referencedResources = new ArrayList();
		}

		/// <summary>
		/// Imports every direct child element of the document root. The index passed on is the
		/// child's position among all child nodes, not among elements, because num also advances
		/// for text and comment nodes. For example, with a whitespace node in front of each
		/// element, the elements get indexes 1, 3 and 5. A new ImportState per element keeps anchor
		/// data from one element out of the next.
		/// </summary>
		internal void ImportRootElements()
		{
			int num = 0;
			IEnumerator enumerator = this.document.DocumentElement.GetEnumerator();
			while (enumerator.MoveNext())
			{
				object obj = enumerator.Current;
				if (obj is XmlElement)
				{
					arl.ImportState state = new arl.ImportState();
					this.ImportElement((XmlElement)obj, state, num, false);
				}
				num++;
			}
		}

		/// <summary>
		/// Classifies one element and builds its drawing object, then copies the element index,
		/// anchor name, hyperlink data and tooltip onto the shape's style. There are two routes.
		/// When ReadPlacement reports the marker child, the element is unwrapped and treated as a
		/// picture. Otherwise the detected kind chooses the importer. With
		/// FeatureFlags.IsSet(18476) true nothing is imported and the state stays empty.
		/// </summary>
		private void ImportElement(XmlElement xe, arl.ImportState elmnt, int index, bool nested)
		{
			if (FeatureFlags.IsSet(18476))
			{
				return;
			}
			elmnt.IsNested = nested;
			// ReadPlacement returns true only for a top-level element that has the child named by
			// text 419778; nested elements always take the second route further down.
			if (this.ReadPlacement(xe, elmnt))
			{
				// The markup is captured here, before the unwrapping below changes the element,
				// and later becomes Style.aokg and the input to CollectReferences.
				string sourceXml = xe.OuterXml;
				bool moved = false;
				XmlNodeList childNodes = xe.ChildNodes;
				XmlElement outer = null;
				// Walks a fixed three-level chain of children, taking the first child with the
				// expected local name at each level; if any level is missing, inner stays null.
				for (int i = 0; i < childNodes.Count; i++)
				{
					if (childNodes[i] is XmlElement && ((XmlElement)childNodes[i]).LocalName == FeatureFlags.GetText(416058))
					{
						outer = (XmlElement)childNodes[i];
						break;
					}
				}
				XmlElement middle = null;
				if (outer != null)
				{
					childNodes = outer.ChildNodes;
					for (int i = 0; i < childNodes.Count; i++)
					{
						if (childNodes[i] is XmlElement && ((XmlElement)childNodes[i]).LocalName == FeatureFlags.GetText(416094))
						{
							middle = (XmlElement)childNodes[i];
							break;
						}
					}
				}
				XmlNode inner = null;
				if (middle != null)
				{
					childNodes = middle.ChildNodes;
					for (int i = 0; i < childNodes.Count; i++)
					{
						if (childNodes[i] is XmlElement && ((XmlElement)childNodes[i]).LocalName == FeatureFlags.GetText(416114))
						{
							inner = childNodes[i];
							break;
						}
					}
				}
				if (inner != null)
				{
					// InsertBefore moves the node out of its old parent, so after these two calls
					// the innermost element sits directly under xe in place of the wrapper, and
					// the wrapper and everything else in it is dropped. sourceXml was taken before
					// this step, so Style.aokg keeps the markup as it was read.
					xe.InsertBefore(inner, outer);
					xe.RemoveChild(outer);
					moved = true;
				}
				// Without the innermost element the content cannot be read as a picture, so the
				// element is kept as an Unknown shape carrying the captured markup and its index.
				if (!moved)
				{
					this.BuildUnknownShape(elmnt, sourceXml, index);
					return;
				}
				// Picture is preset before DetectKind so that a picture import still follows when
				// detection recognises nothing; DetectKind can overwrite it with Chart, Line,
				// Connector or Group.
				elmnt.SetKind(bwq.ItemKind.Picture);
				this.DetectKind(xe, elmnt);
				this.ReadHyperlink(xe, elmnt);
				// On this route only pictures are imported here. Any other kind keeps only a shape
				// that DetectShapeKind may already have created, and a null shape ends processing
				// below.
				if (elmnt.GetKind() == bwq.ItemKind.Picture)
				{
					this.ImportPicture(xe, elmnt);
					if (this.isChartImport)
					{
						this.chart.Config.Items.Add(elmnt.HyperlinkId);
					}
				}
				if (elmnt.Shape == null)
				{
					return;
				}
				// A picture keeps the style ImportPicture filled in; a shape made during kind
				// detection has none yet.
				if (elmnt.Shape.Style == null)
				{
					elmnt.Shape.Style = new to.ShapeStyle(true);
				}
				elmnt.Shape.Style.aokh = index;
				elmnt.Shape.Style.aokg = sourceXml;
				if (elmnt.HyperlinkId != null)
				{
					// ParseInt failures are swallowed, so an id that is not a number leaves
					// HyperlinkIndex at its previous value while the rest of the import goes on.
					try
					{
						elmnt.Shape.Style.HyperlinkIndex = EnumTextMapper.ParseInt(elmnt.HyperlinkId);
					}
					catch
					{
					}
				}
				// Adds to referencedResources every relationship whose key appears anywhere in the
				// captured markup.
				this.CollectReferences(sourceXml);
				elmnt.Shape.Style.AnchorName = elmnt.AnchorName;
				if (elmnt.HyperlinkId != null)
				{
					if (elmnt.Tooltip != null)
					{
						elmnt.Shape.SetToolTip(elmnt.Tooltip);
					}
					if (elmnt.TargetFrame != null)
					{
						elmnt.Shape.SetTargetFrame(elmnt.TargetFrame);
					}
					if (elmnt.Action != null)
					{
						elmnt.Shape.SetAction(elmnt.Action);
					}
					try
					{
						elmnt.Shape.Style.HyperlinkIndex = EnumTextMapper.ParseInt(elmnt.HyperlinkId);
					}
					catch
					{
					}
				}
				// Clearing the selection flags is the last step, after every setter above has run
				// on the shape.
				elmnt.Shape.Style.Selection.ClearFlags();
				return;
			}
			// Second route: anchors are already in the state, so only classification and hyperlink
			// data are read. ReadHyperlink runs only when DetectShapeKind did not already take a
			// hyperlink id from the element.
			this.DetectKind(xe, elmnt);
			if (elmnt.HyperlinkId == null)
			{
				this.ReadHyperlink(xe, elmnt);
			}
			// Unsupported kinds keep their full markup as an Unknown shape. BuildUnknownShape
			// reuses a shape that detection already made instead of creating a second one.
			if (!this.IsSupported(elmnt))
			{
				this.BuildUnknownShape(elmnt, xe.OuterXml, index);
				return;
			}
			if (elmnt.GetKind() == bwq.ItemKind.Picture)
			{
				this.ImportPicture(xe, elmnt);
				if (this.isChartImport)
				{
					this.chart.Config.Items.Add(elmnt.HyperlinkId);
				}
			}
			else if (elmnt.GetKind() == bwq.ItemKind.Chart)
			{
				this.ImportGraphicFrame(xe, elmnt);
			}
			else if (elmnt.GetKind() != bwq.ItemKind.Connector && elmnt.ShapeType == po.ErrorKind.NotSet)
			{
				if (elmnt.PresetSize != xm.ControlSize.Undefined)
				{
					this.ImportShape(xe, elmnt);
				}
				else if (elmnt.GetKind() == bwq.ItemKind.Group)
				{
					this.ImportGroup(xe, elmnt);
				}
			}
			else
			{
				this.ImportShape(xe, elmnt);
			}
			if (elmnt.Shape != null)
			{
				// Each importer that creates a shape also assigns a ShapeStyle, and these style
				// writes rely on that.
				elmnt.Shape.Style.aokh = index;
				elmnt.Shape.Style.AnchorName = elmnt.AnchorName;
				// Placeholder shapes keep no hyperlink data, although HyperlinkId may still have
				// been read.
				if (elmnt.HyperlinkId != null && !elmnt.Shape.IsPlaceholder())
				{
					if (elmnt.Tooltip != null)
					{
						elmnt.Shape.SetToolTip(elmnt.Tooltip);
					}
					if (elmnt.TargetFrame != null)
					{
						elmnt.Shape.SetTargetFrame(elmnt.TargetFrame);
					}
					if (elmnt.Action != null)
					{
						elmnt.Shape.SetAction(elmnt.Action);
					}
					try
					{
						elmnt.Shape.Style.HyperlinkIndex = EnumTextMapper.ParseInt(elmnt.HyperlinkId);
					}
					catch
					{
					}
				}
				elmnt.Shape.Style.Selection.ClearFlags();
			}
		}

		/// <summary>
		/// Builds the group shape and fills its selection values. A nested group element holds its
		/// members directly. A top-level one holds them in the child named by text 416124, and its
		/// child named by text 416138 is kept as raw UTF-8 ShapeXml. FieldValues are created before
		/// ImportGroupChildren because that method writes into them without a null check. With flag
		/// 18480 set nothing is imported.
		/// </summary>
		private void ImportGroup(XmlElement xe, arl.ImportState elmnt)
		{
			if (FeatureFlags.IsSet(18480))
			{
				return;
			}
			this.BuildShape(elmnt);
			Selection.FieldSelection selection = elmnt.Shape.Style.Selection;
			if (elmnt.IsNested)
			{
				selection.Values = new bng.FieldValues();
				selection.Values.IsGroup = true;
				this.ImportGroupChildren(xe, elmnt);
				return;
			}
			XmlNodeList childNodes = xe.ChildNodes;
			for (int i = 0; i < childNodes.Count; i++)
			{
				if (childNodes[i] is XmlElement)
				{
					XmlElement child = (XmlElement)childNodes[i];
					string name = child.LocalName;
					if (name == FeatureFlags.GetText(416124))
					{
						selection.Values = new bng.FieldValues();
						selection.Values.IsGroup = true;
						this.ImportGroupChildren(child, elmnt);
					}
					else if (name == FeatureFlags.GetText(416138))
					{
						selection.ShapeXml = XmlTools.XmlHelper.ToUtf8Xml(child);
					}
				}
			}
		}

		/// <summary>
		/// Imports the members of a group container. The two names for line and fill properties are
		/// applied to the group itself, after fresh LineProperties or FillProperties objects are
		/// created for them. Every other element becomes a nested member through a recursive
		/// ImportElement call. The index num counts only those member elements. The members that
		/// produced a shape are joined with GroupShapes, which casts the group shape to ShapeGroup,
		/// so elmnt.Shape must be a group here.
		/// </summary>
		private void ImportGroupChildren(XmlElement xe, arl.ImportState elmnt)
		{
			if (FeatureFlags.IsSet(18484))
			{
				return;
			}
			bng.FieldValues values = elmnt.Shape.Style.Selection.Values;
			ArrayList arrayList = new ArrayList();
			int num = 0;
			IEnumerator enumerator = xe.GetEnumerator();
			while (enumerator.MoveNext())
			{
				object obj = enumerator.Current;
				if (obj is XmlElement)
				{
					XmlElement xmlElement = (XmlElement)obj;
					string name = xmlElement.LocalName;
					if (name == FeatureFlags.GetText(416162))
					{
						values.Line = new agd.LineProperties();
						this.ImportLineReference(xmlElement, elmnt);
					}
					else if (name == FeatureFlags.GetText(416184))
					{
						values.Fill = new chp.FillProperties();
						this.ImportShapeProperties(xmlElement, elmnt);
					}
					else
					{
						arl.ImportState childState = new arl.ImportState();
						this.ImportElement(xmlElement, childState, num++, true);
						if (childState.Shape != null)
						{
							arrayList.Add(childState.Shape);
						}
					}
				}
			}
			// When no member produced a shape, GroupShapes is not called and the group stays
			// empty.
			int count = arrayList.Count;
			if (count > 0)
			{
				bwf.DrawingObject[] array = new bwf.DrawingObject[count];
				int num2 = 0;
				foreach (object obj2 in arrayList)
				{
					array[num2++] = (bwf.DrawingObject)obj2;
				}
				this.shapeFactory.GroupShapes((Grouping.ShapeGroup)elmnt.Shape, array);
			}
		}

		/// <summary>
		/// Creates a group sized and placed like the given shape and fills it with every element
		/// under the first element child of the document root, except two named elements. Pixel
		/// sizes become EMU through points: pixels divided by the factory's dpi, times 72, times
		/// EmuPerPoint. For example, 96 pixels at 96 dpi is 1 inch, or 72 points, before the EMU
		/// factor is applied. The factory's dpi is used here, not the importer's dpi field. Members
		/// are imported as nested elements and attached with AddToGroup.
		/// </summary>
		internal bwf.DrawingObject CopyShapeToPage(bwf.DrawingObject shape)
		{
			Grouping.ShapeGroup group = (Grouping.ShapeGroup)this.shapeFactory.CreateShape(bwq.ItemKind.Group);
			group.GetPictureFormat().SetProperties(shape.GetPictureFormat().GetProperties());
			group.GetAttributes().Width = (int)((double)shape.GetWidth() / (double)this.shapeFactory.GetSettings().GetDpi() * 72.0 * DateSystem.DateConstants.EmuPerPoint);
			group.GetAttributes().Height = (int)((double)shape.GetHeight() / (double)this.shapeFactory.GetSettings().GetDpi() * 72.0 * DateSystem.DateConstants.EmuPerPoint);
			group.GetAttributes().OffsetX = (int)((double)shape.GetOffsetX() / (double)this.shapeFactory.GetSettings().GetDpi() * 72.0 * DateSystem.DateConstants.EmuPerPoint);
			group.GetAttributes().OffsetY = (int)((double)shape.GetOffsetY() / (double)this.shapeFactory.GetSettings().GetDpi() * 72.0 * DateSystem.DateConstants.EmuPerPoint);
			ArrayList shapes = new ArrayList();
			int index = 0;
			XmlNode xmlNode = null;
			IEnumerator enumerator = this.document.DocumentElement.GetEnumerator();
			while (enumerator.MoveNext())
			{
				object obj = enumerator.Current;
				if (obj is XmlElement)
				{
					xmlNode = (XmlNode)obj;
					break;
				}
			}
			// Only the first element child of the root is searched; later top-level elements are
			// not added to the group.
			IEnumerator enumerator2 = xmlNode.GetEnumerator();
			while (enumerator2.MoveNext())
			{
				object obj2 = enumerator2.Current;
				if (obj2 is XmlElement)
				{
					XmlElement xmlElement = (XmlElement)obj2;
					string name = xmlElement.LocalName;
					if (!(name == FeatureFlags.GetText(416202)) && !(name == FeatureFlags.GetText(416224)))
					{
						arl.ImportState childState = new arl.ImportState();
						this.ImportElement(xmlElement, childState, index++, true);
						if (childState.Shape != null)
						{
							shapes.Add(childState.Shape);
						}
					}
				}
			}
			int count = shapes.Count;
			if (count > 0)
			{
				bwf.DrawingObject[] array = new bwf.DrawingObject[count];
				int num = 0;
				foreach (object obj3 in shapes)
				{
					array[num++] = (bwf.DrawingObject)obj3;
				}
				this.shapeFactory.AddToGroup(group, array);
			}
			return group;
		}

		/// <summary>
		/// Creates elmnt.Shape through the factory call that fits the anchor type and import mode,
		/// and returns false only when the anchored preset case has a start column beyond 1048575.
		/// With flag 18488 set a plain CreateShape is used. Placement defaults to TwoCell unless
		/// the anchor carried an EditState attribute. Preset-size elements use the CreatePreset
		/// family and all other elements use the kind-based calls. In chart mode the anchor ratios
		/// are scaled by 4000. In every branch the shape then gets a new ShapeStyle.
		/// </summary>
		private bool BuildShape(arl.ImportState elmnt)
		{
			bwf.DrawingObject shape;
			if (FeatureFlags.IsSet(18488))
			{
				shape = this.shapeFactory.CreateShape(elmnt.GetKind());
				elmnt.Shape = shape;
				elmnt.Register();
			}
			else
			{
				yg.Direction placement = yg.Direction.TwoCell;
				if (elmnt.EditState != null)
				{
					placement = EnumTextMapper.ParseDirection(elmnt.EditState);
				}
				if (elmnt.GetPresetSize() != xm.ControlSize.Undefined)
				{
					if (elmnt.AnchorName == FeatureFlags.GetText(416242))
					{
						shape = this.shapeFactory.CreatePreset(elmnt.GetPresetSize(), 0, 0, 0, 0);
						elmnt.Shape = shape;
						elmnt.Register();
					}
					else if (this.isChartImport)
					{
						// Preset relative position is (FromRightRatio, FromBottomRatio) times 4000
						// and size is the ratio differences times 4000. For example, from 0.25 to
						// 0.75 gives an offset of 1000 and a size of 2000.
						shape = this.shapeFactory.CreatePresetRelative(elmnt.GetPresetSize(), (int)(elmnt.FromRightRatio * 4000.0), (int)(elmnt.FromBottomRatio * 4000.0), (int)((elmnt.ToRightRatio - elmnt.FromRightRatio) * 4000.0), (int)((elmnt.ToBottomRatio - elmnt.FromBottomRatio) * 4000.0));
					}
					else if (elmnt.AnchorName == FeatureFlags.GetText(416270))
					{
						shape = this.shapeFactory.CreatePresetOffset(elmnt.GetPresetSize(), elmnt.FromRight, elmnt.FromLeft, elmnt.FromTop, elmnt.FromBottom, elmnt.OffsetY, elmnt.OffsetX);
						shape.SetPlacement(placement);
					}
					else
					{
						// A start column of 1048576 or more rejects the shape, and ImportShape
						// then reads no parts. An end column past the limit is clamped instead, so
						// 2000000 becomes 1048575.
						if (elmnt.FromRight > 1048575)
						{
							return false;
						}
						if (elmnt.ToRight > 1048575)
						{
							elmnt.ToRight = 1048575;
						}
						shape = this.shapeFactory.CreatePresetAnchored(elmnt.GetPresetSize(), elmnt.FromRight, elmnt.FromLeft, elmnt.FromTop, elmnt.FromBottom, elmnt.ToRight, elmnt.ToLeft, elmnt.ToTop, elmnt.ToBottom);
						if (elmnt.EditState != null)
						{
							shape.SetPlacement(placement);
						}
					}
				}
				else if (elmnt.AnchorName == FeatureFlags.GetText(416300))
				{
					shape = this.shapeFactory.CreateShape(elmnt.GetKind());
					elmnt.Shape = shape;
					elmnt.Register();
				}
				else if (this.isChartImport)
				{
					// The non-preset relative call takes the Bottom ratios before the Right ratios
					// and passes both corners as absolute positions, each scaled by 4000, with no
					// differences taken.
					shape = this.shapeFactory.CreateRelative(elmnt.GetKind(), placement, (int)(elmnt.FromBottomRatio * 4000.0), (int)(elmnt.FromRightRatio * 4000.0), (int)(elmnt.ToBottomRatio * 4000.0), (int)(elmnt.ToRightRatio * 4000.0));
				}
				else if (elmnt.GetKind() == bwq.ItemKind.Group)
				{
					// Group shapes in sheet mode start unanchored; their size and offset can later
					// come from ImportSolidFill's child elements.
					shape = this.shapeFactory.CreateShape(bwq.ItemKind.Group);
					elmnt.Shape = shape;
					elmnt.Register();
					shape.Style = new to.ShapeStyle(true);
				}
				else if (elmnt.AnchorName == FeatureFlags.GetText(416328))
				{
					shape = this.shapeFactory.CreateOffset(elmnt.GetKind(), elmnt.FromRight, elmnt.FromLeft, elmnt.FromTop, elmnt.FromBottom, elmnt.OffsetY, elmnt.OffsetX);
					shape.SetPlacement(placement);
				}
				else
				{
					shape = this.shapeFactory.CreateAnchored(elmnt.GetKind(), placement, elmnt.FromRight, elmnt.FromLeft, elmnt.FromTop, elmnt.FromBottom, elmnt.ToRight, elmnt.ToLeft, elmnt.ToTop, elmnt.ToBottom, null);
				}
			}
			elmnt.Shape = shape;
			// This replaces any style set in a branch above, including the group's, so every shape
			// built here starts with a fresh ShapeStyle(true).
			shape.Style = new to.ShapeStyle(true);
			if (elmnt.GetKind() == bwq.ItemKind.Connector)
			{
				((Connectors.Connector)shape).GetTextContent().SetIsWrapped(true);
			}
			return true;
		}

		/// <summary>
		/// Builds the shape and passes its parts to ImportShapePart: the element itself when
		/// nested, otherwise each child element. Nothing is read when BuildShape refuses the
		/// anchor.
		/// </summary>
		private void ImportShape(XmlElement xe, arl.ImportState elmnt)
		{
			if (!this.BuildShape(elmnt))
			{
				return;
			}
			if (elmnt.IsNested)
			{
				this.ImportShapePart(xe, elmnt);
				return;
			}
			XmlNodeList childNodes = xe.ChildNodes;
			for (int i = 0; i < childNodes.Count; i++)
			{
				if (childNodes[i] is XmlElement)
				{
					this.ImportShapePart((XmlElement)childNodes[i], elmnt);
				}
			}
		}

		/// <summary>
		/// Dispatches one shape part by local name. Two names start a new FieldValues (the second
		/// also marks IsLine) and read attributes and children through ImportFillElement; each such
		/// part replaces the values an earlier part created. Three names keep the part only as raw
		/// UTF-8 XML in EffectXml, SceneXml or ShapeXml. With flag 18496-style gating in the callee
		/// and flag 18492 here, set flags skip the work.
		/// </summary>
		private void ImportShapePart(XmlElement xe, arl.ImportState elmnt)
		{
			if (FeatureFlags.IsSet(18492))
			{
				return;
			}
			Selection.FieldSelection selection = elmnt.Shape.Style.Selection;
			string name = xe.LocalName;
			XmlElement xe2 = xe;
			if (name == FeatureFlags.GetText(416358))
			{
				selection.Values = new bng.FieldValues();
				this.ImportFillElement(xe2, elmnt);
				return;
			}
			if (name == FeatureFlags.GetText(416366))
			{
				selection.Values = new bng.FieldValues();
				selection.Values.IsLine = true;
				this.ImportFillElement(xe2, elmnt);
				return;
			}
			if (name == FeatureFlags.GetText(416380))
			{
				selection.EffectXml = XmlTools.XmlHelper.ToUtf8Xml(xe2);
				return;
			}
			if (name == FeatureFlags.GetText(416408))
			{
				selection.SceneXml = XmlTools.XmlHelper.ToUtf8Xml(xe2);
				return;
			}
			if (name == FeatureFlags.GetText(416418))
			{
				selection.ShapeXml = XmlTools.XmlHelper.ToUtf8Xml(xe2);
			}
		}

		/// <summary>
		/// Reads a shape part's attributes and children into the current FieldValues. The name
		/// attribute is also applied to the shape with SetName, and the linked-cell attribute to
		/// Shape.LinkedCell. Two child names read line properties, one reads fill properties, one
		/// keeps group-fill XML and scans it for relationship ids, and one reads pattern settings.
		/// </summary>
		private void ImportFillElement(XmlElement xe, arl.ImportState elmnt)
		{
			if (FeatureFlags.IsSet(18496))
			{
				return;
			}
			bng.FieldValues values = elmnt.Shape.Style.Selection.Values;
			foreach (XmlAttribute xmlAttribute in xe.Attributes)
			{
				string name = xmlAttribute.LocalName;
				string text = xmlAttribute.Value;
				if (name == FeatureFlags.GetText(416442))
				{
					values.FirstAttribute = text;
				}
				else if (name == FeatureFlags.GetText(416466))
				{
					values.NameAttribute = text;
					elmnt.Shape.SetName(text);
				}
				else if (name == FeatureFlags.GetText(416480))
				{
					values.LinkedCellAttribute = text;
					elmnt.Shape.LinkedCell = text;
				}
				else if (name == FeatureFlags.GetText(416500))
				{
					values.LastAttribute = text;
				}
			}
			bool hasPattern = false;
			XmlNodeList childNodes = xe.ChildNodes;
			for (int i = 0; i < childNodes.Count; i++)
			{
				if (childNodes[i] is XmlElement)
				{
					XmlElement xmlElement = (XmlElement)childNodes[i];
					string childName = xmlElement.LocalName;
					if (!(childName == FeatureFlags.GetText(416524)) && !(childName == FeatureFlags.GetText(416540)))
					{
						if (childName == FeatureFlags.GetText(416562))
						{
							values.Fill = new chp.FillProperties();
							this.ImportShapeProperties(xmlElement, elmnt);
						}
						else if (childName == FeatureFlags.GetText(416574))
						{
							values.GroupFillXml = XmlTools.XmlHelper.ToUtf8Xml(xmlElement);
							this.ImportGroupFill(xmlElement, elmnt);
							this.CollectReferences(values.GroupFillXml);
						}
						else if (childName == FeatureFlags.GetText(416590))
						{
							values.PatternXml = XmlTools.XmlHelper.ToUtf8Xml(xmlElement);
							this.ImportPatternFill(xmlElement, elmnt);
							hasPattern = true;
						}
					}
					else
					{
						values.Line = new agd.LineProperties();
						this.ImportLineReference(xmlElement, elmnt);
					}
				}
			}
			// Outline settings survive only when a pattern child was seen; otherwise any settings
			// built earlier are removed from the shape.
			if (!hasPattern)
			{
				elmnt.Shape.SetOutlineSettings(null);
			}
		}

		/// <summary>
		/// Active only when flag 18500 is set. Makes sure the shape has OutlineSettings and fills
		/// ValueOne to ValueFour from four named children, each through a reader positioned on that
		/// child. ValueOne also drives the shape's fill, unless the stored FillProperties already
		/// carry an outline fill in XML form.
		/// </summary>
		private void ImportPatternFill(XmlElement xe, arl.ImportState elmnt)
		{
			if (FeatureFlags.IsSet(18500))
			{
				chp.FillProperties fill = null;
				if (elmnt.Shape.Style.Selection.Values != null)
				{
					fill = elmnt.Shape.Style.Selection.Values.Fill;
				}
				if (elmnt.Shape.GetOutlineSettings() == null)
				{
					elmnt.Shape.SetOutlineSettings(new App.Outline.OutlineSettings(elmnt.Shape.GetOwner()));
				}
				App.Outline.OutlineSettings settings = elmnt.Shape.GetOutlineSettings();
				XmlNodeList childNodes = xe.ChildNodes;
				for (int i = 0; i < childNodes.Count; i++)
				{
					if (childNodes[i] is XmlElement)
					{
						XmlElement xmlElement = (XmlElement)childNodes[i];
						string name = xmlElement.LocalName;
						if (name == FeatureFlags.GetText(416604))
						{
							XmlTextReader xmlTextReader = this.CreateReader(xmlElement);
							settings.ValueOne.Text = xmlTextReader.GetAttribute(FeatureFlags.GetText(416618));
							clr.PropertyBag bag = new clr.PropertyBag();
							Fills.ColorChoice color = ahi.ColorReader.ReadColor(xmlTextReader, bag);
							settings.ValueOne.Color = color;
							bool hasOutlineFill = false;
							if (fill != null && fill.Outline != null)
							{
								ahb.OutlineProperties outline = fill.Outline;
								if (outline.NoFillXml != null || outline.GradientFillXml != null || outline.BlipFillXml != null || outline.SolidFillXml != null)
								{
									hasOutlineFill = true;
								}
							}
							if (!hasOutlineFill)
							{
								Formatting.ObjectFormat format = elmnt.Shape.GetFormat();
								// One particular ValueOne text hides the fill. Any other text sets
								// the fill colour and, when an alpha was read, an opacity of alpha
								// / 100000, so 50000 gives 0.5. The alpha is unboxed as int.
								if (settings.ValueOne.Text == FeatureFlags.GetText(416628))
								{
									format.SetVisible(false);
								}
								else
								{
									format.SetFillColor(Color.FromArgb(color.ToRgb(this.workbook)));
									object obj = bag.GetValue(ckt.ExtensionKey.Alpha);
									if (obj != null)
									{
										format.WriteOpacity((int)obj / 100000.0);
									}
								}
							}
						}
						else if (name == FeatureFlags.GetText(416634))
						{
							XmlTextReader xmlTextReader2 = this.CreateReader(xmlElement);
							settings.ValueThree.Text = xmlTextReader2.GetAttribute(FeatureFlags.GetText(416652));
							// An empty element carries no colour, so ValueThree.Color keeps its
							// previous value.
							if (!xmlTextReader2.IsEmptyElement)
							{
								clr.PropertyBag bag2 = new clr.PropertyBag();
								Fills.ColorChoice color2 = ahi.ColorReader.ReadColor(xmlTextReader2, bag2);
								settings.ValueThree.Color = color2;
							}
						}
						else if (name == FeatureFlags.GetText(416662))
						{
							XmlTextReader xmlTextReader3 = this.CreateReader(xmlElement);
							string style = xmlTextReader3.GetAttribute(FeatureFlags.GetText(416680));
							settings.ValueTwo.Text = style;
							Shapes2.TextContent content = elmnt.Shape.GetTextContent();
							// An empty style text leaves the font name alone, and the ValueTwo
							// colour becomes the font colour only when no colour was set on the
							// font before.
							if (style != null && style != "")
							{
								content.GetFontStyle().SetName(style);
							}
							if (!xmlTextReader3.IsEmptyElement)
							{
								Fills.ColorChoice color3 = ahi.ColorReader.ReadColor(xmlTextReader3, null);
								settings.ValueTwo.Color = color3;
								if (!content.GetFontStyle().IsSet(aui.FormatFlag.Color))
								{
									content.GetFontStyle().Color = color3;
								}
							}
						}
						else if (name == FeatureFlags.GetText(416690))
						{
							XmlTextReader xmlTextReader4 = this.CreateReader(xmlElement);
							settings.ValueFour.Text = xmlTextReader4.GetAttribute(FeatureFlags.GetText(416712));
							if (!xmlTextReader4.IsEmptyElement)
							{
								settings.ValueFour.Color = ahi.ColorReader.ReadColor(xmlTextReader4, null);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Reads the line-reference children of a part. One name creates fresh DashProperties and
		/// reads drawing properties; three others keep the element as FillXml and pass it to
		/// ImportLineFill. When the shape has no FieldValues, line stays null and only the
		/// shape-level reads take place.
		/// </summary>
		private void ImportLineReference(XmlElement xe, arl.ImportState elmnt)
		{
			if (FeatureFlags.IsSet(18504))
			{
				return;
			}
			agd.LineProperties line = null;
			if (elmnt.Shape.Style.Selection.Values != null)
			{
				line = elmnt.Shape.Style.Selection.Values.Line;
			}
			XmlNodeList childNodes = xe.ChildNodes;
			for (int i = 0; i < childNodes.Count; i++)
			{
				if (childNodes[i] is XmlElement)
				{
					XmlElement xmlElement = (XmlElement)childNodes[i];
					string name = xmlElement.LocalName;
					if (name == FeatureFlags.GetText(416722))
					{
						if (line != null)
						{
							line.Dash = new aek.DashProperties();
						}
						this.ImportDrawingProperties(xmlElement, elmnt);
					}
					else if (name == FeatureFlags.GetText(416736) || name == FeatureFlags.GetText(416754) || name == FeatureFlags.GetText(416778))
					{
						if (line != null)
						{
							line.FillXml = XmlTools.XmlHelper.ToUtf8Xml(xmlElement);
						}
						this.ImportLineFill(xmlElement, elmnt);
					}
				}
			}
		}

		private void ImportLineFill(XmlElement xe, arl.ImportState elmnt)
		{
			XmlNodeList childNodes = xe.ChildNodes;
			for (int i = 0; i < childNodes.Count; i++)
			{
				if (childNodes[i] is XmlElement)
				{
					XmlElement xmlElement = (XmlElement)childNodes[i];
					string name = xmlElement.LocalName;
					if (name == FeatureFlags.GetText(416802))
					{
						string text = EnumTextMapper.GetAttributeValue(xmlElement, FeatureFlags.GetText(416820));
						if (text == FeatureFlags.GetText(416844) && elmnt.GetKind() == bwq.ItemKind.Connector)
						{
						}
					}
				}
			}
		}

		/// <summary>
		/// Active only when flag 18508 is set. Applies an optional transform child first, then
		/// reads each geometry child into a GeometryPath and applies it to the shape's text
		/// content. ReadShapeBody receives true only for the first such child. The reader keeps all
		/// whitespace here, unlike the readers from CreateReader.
		/// </summary>
		private void ImportGroupFill(XmlElement xe, arl.ImportState elmnt)
		{
			if (FeatureFlags.IsSet(18508))
			{
				Shapes2.TextContent content = elmnt.Shape.GetTextContent();
				XmlElement transform = EnumTextMapper.FindChildElement(xe, FeatureFlags.GetText(416850));
				if (transform != null)
				{
					this.ImportGroupTransform(transform, elmnt);
				}
				bool first = true;
				XmlNodeList childNodes = xe.ChildNodes;
				for (int i = 0; i < childNodes.Count; i++)
				{
					if (childNodes[i] is XmlElement)
					{
						XmlElement xmlElement = (XmlElement)childNodes[i];
						string name = xmlElement.LocalName;
						if (name == FeatureFlags.GetText(416866))
						{
							te.GeometryPath geometry = new te.GeometryPath();
							XmlTextReader reader = this.CreateReader(xmlElement);
							reader.WhitespaceHandling = WhitespaceHandling.All;
							Layout.Xml.SheetXmlReader.ReadShapeBody(reader, geometry, first);
							geometry.ApplyTo(content, this.workbook.GetSettings());
							if (first)
							{
								first = false;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Active only when flag 18512 is set. Copies transform attributes to the shape: four
		/// integer unit values go to the font format and each also clears italic, two levels go to
		/// the shape, and alignment, spacing, vertical-text and indent values go to the text
		/// content. IsVerticalText is true whenever the value differs from the text loaded by
		/// GetText(417016). The presence of the marker child sets bold.
		/// </summary>
		private void ImportGroupTransform(XmlElement xe, arl.ImportState elmnt)
		{
			if (FeatureFlags.IsSet(18512))
			{
				Shapes2.TextContent content = elmnt.Shape.GetTextContent();
				Formatting11.FontFormat font = elmnt.Shape.GetFontFormat();
				XmlAttributeCollection attributes = xe.Attributes;
				for (int i = 0; i < attributes.Count; i++)
				{
					XmlAttribute xmlAttribute = attributes[i];
					if (xmlAttribute.LocalName == FeatureFlags.GetText(416872))
					{
						font.SetLeftUnits(EnumTextMapper.ParseInt(xmlAttribute.Value));
						font.SetItalic(false);
					}
					else if (xmlAttribute.LocalName == FeatureFlags.GetText(416884))
					{
						font.SetWidthUnits(EnumTextMapper.ParseInt(xmlAttribute.Value));
						font.SetItalic(false);
					}
					else if (xmlAttribute.LocalName == FeatureFlags.GetText(416896))
					{
						font.SetTopUnits(EnumTextMapper.ParseInt(xmlAttribute.Value));
						font.SetItalic(false);
					}
					else if (xmlAttribute.LocalName == FeatureFlags.GetText(416908))
					{
						font.SetHeightUnits(EnumTextMapper.ParseInt(xmlAttribute.Value));
						font.SetItalic(false);
					}
					else if (xmlAttribute.LocalName == FeatureFlags.GetText(416920))
					{
						elmnt.Shape.SetStartLevel(EnumTextMapper.ParseLevel(xmlAttribute.Value));
					}
					else if (xmlAttribute.LocalName == FeatureFlags.GetText(416948))
					{
						elmnt.Shape.SetEndLevel(EnumTextMapper.ParseLevel(xmlAttribute.Value));
					}
					else if (xmlAttribute.LocalName == FeatureFlags.GetText(416976))
					{
						content.SetVerticalAlign(EnumTextMapper.ParseOperandKindText(xmlAttribute.Value));
					}
					else if (xmlAttribute.LocalName == FeatureFlags.GetText(416992))
					{
						content.SetLineSpacing(EnumTextMapper.ParseChannelKind(xmlAttribute.Value));
					}
					else if (xmlAttribute.LocalName == FeatureFlags.GetText(417004))
					{
						content.IsVerticalText = xmlAttribute.Value == null || xmlAttribute.Value != FeatureFlags.GetText(417016);
					}
					else if (xmlAttribute.LocalName == FeatureFlags.GetText(417028))
					{
						content.SetIndent(EnumTextMapper.ParseInt(xmlAttribute.Value));
					}
				}
				XmlElement marker = EnumTextMapper.FindChildElement(xe, FeatureFlags.GetText(417046));
				if (marker != null)
				{
					font.SetBold(true);
				}
			}
		}

		/// <summary>
		/// Creates the chart shape for a graphic frame and loads the chart part it points to. The
		/// relationship cast assumes RelationshipId is in the table, which DetectShapeKind checks
		/// before it sets the Chart kind. With flag 18516 set nothing is loaded.
		/// </summary>
		private void ImportChart(arl.ImportState elmnt)
		{
			if (FeatureFlags.IsSet(18516))
			{
				return;
			}
			App.Data.ConnectionSettings relationship = (App.Data.ConnectionSettings)this.relationships[elmnt.RelationshipId];
			XmlTextReader xmlTextReader = null;
			string chartPath = null;
			// A location that starts with the loaded prefix is used without its first character;
			// any other location keeps only its file name under a fixed folder, so sub-folders in
			// relative targets are dropped.
			if (relationship.Location.StartsWith(FeatureFlags.GetText(417068)))
			{
				chartPath = relationship.Location.Substring(1);
			}
			else
			{
				chartPath = FeatureFlags.GetText(417074) + Path.GetFileName(relationship.Location);
			}
			xmlTextReader = App.Project.ProjectBuilder.OpenXml(this.archive, chartPath);
			bpr.ChartModel2 chartModel = null;
			Spreadsheet3.Sheet sheet = this.book.Sheet;
			// In chart mode the new chart model is added to the outer chart's shapes. A chart
			// sheet reuses its first window's model, and any other sheet gets a new model added to
			// its windows and linked shapes.
			if (this.isChartImport)
			{
				chartModel = new bpr.ChartModel2(sheet, this.chart.GetShapes());
				this.chart.GetShapes().Add(chartModel.GetShape());
			}
			else
			{
				if (sheet.Kind() == agc.ChunkKind.Chart)
				{
					chartModel = sheet.Windows().GetAt(0);
				}
				else
				{
					chartModel = new bpr.ChartModel2(sheet);
					sheet.Windows().Add(chartModel);
				}
				sheet.EnsureLinks().Add(chartModel.GetShape());
			}
			chartModel.GetPlotArea().Reset();
			chartModel.Config = new ReportModel.ReportConfig();
			chartModel.Config.ChartPath = chartPath;
			elmnt.Shape = chartModel.GetShape();
			elmnt.Shape.Style = new to.ShapeStyle(true);
			elmnt.Register();
			Hashtable hashtable = null;
			// The chart's own relationship file is optional; when it is absent, hashtable stays
			// null and the chart reader works without relationships.
			string relsPath = FeatureFlags.GetText(417098) + Path.GetFileName(chartPath) + FeatureFlags.GetText(417134);
			if (this.archive.IndexOf(relsPath, true) != -1)
			{
				XmlTextReader relsReader = App.Project.ProjectBuilder.OpenXml(this.archive, relsPath);
				hashtable = btw.HeaderWriter.ReadEntryTable(relsReader);
				relsReader.Close();
			}
			Layout.Xml.SheetXmlReader chartReader = new Layout.Xml.SheetXmlReader(this.book.ImportContext, this.book, chartModel, hashtable);
			// The chart part is read twice, ReadRoot then ReadSections, each pass with a new
			// reader, because an XmlTextReader only moves forward.
			xmlTextReader = App.Project.ProjectBuilder.OpenXml(this.archive, chartPath);
			chartReader.ReadRoot(xmlTextReader);
			xmlTextReader.Close();
			xmlTextReader = App.Project.ProjectBuilder.OpenXml(this.archive, chartPath);
			chartReader.ReadSections(xmlTextReader);
			xmlTextReader.Close();
			this.workbook.Registry.MarkProcessed(chartPath);
			// FirstText is filled while the chart part is read; when set, it names the
			// relationship of the chart's user-shapes part.
			if (chartModel.Config.FirstText != null)
			{
				this.ImportChartUserShapes(chartModel, chartPath);
			}
		}

		/// <summary>
		/// Loads the user-shapes part of a chart and imports it with a chart-mode ShapeImporter.
		/// The chart's relationship file must exist, be non-empty and contain the id from
		/// Config.FirstText; otherwise a FormulaException with InvalidData is thrown and nothing is
		/// marked processed. With flag 18520 set nothing is loaded.
		/// </summary>
		private void ImportChartUserShapes(bpr.ChartModel2 chartModel, string chartPath)
		{
			if (FeatureFlags.IsSet(18520))
			{
				return;
			}
			string fileName = Path.GetFileName(chartPath);
			// Splits off the folder including its trailing separator; for example "x/y/c.xml"
			// gives fileName "c.xml" and path "x/y/".
			string path = chartPath.Substring(0, chartPath.Length - fileName.Length);
			string relsPath = path + FeatureFlags.GetText(417148) + fileName + FeatureFlags.GetText(417164);
			XmlTextReader xmlTextReader = App.Project.ProjectBuilder.OpenXml(this.archive, relsPath);
			Hashtable hashtable = btw.HeaderWriter.ReadEntryTable(xmlTextReader);
			xmlTextReader.Close();
			string relationshipId = chartModel.Config.FirstText;
			string shapesPath;
			if (hashtable != null && hashtable.Count != 0)
			{
				if (!hashtable.ContainsKey(relationshipId))
				{
					throw new bap.FormulaException(hn.ErrorCode.InvalidData, relsPath + FeatureFlags.GetText(417178) + relationshipId);
				}
				App.Data.ConnectionSettings relationship = (App.Data.ConnectionSettings)hashtable[relationshipId];
				// The target is resolved relative to the chart part's path, and the folder of the
				// result locates the user-shapes relationship file.
				shapesPath = EnumTextMapper.CombineRelativePath(chartPath, relationship.Location);
				string shapesFileName = Path.GetFileName(shapesPath);
				path = shapesPath.Substring(0, shapesPath.Length - shapesFileName.Length);
				string shapesRelsPath = path + FeatureFlags.GetText(417232) + Path.GetFileName(shapesPath) + FeatureFlags.GetText(417248);
				chartModel.Config.UserShapesPath = shapesPath;
				Hashtable hashtable2 = null;
				// That relationship file is optional; without it the nested importer gets a null
				// table, and its relationship lookups are guarded only where the code checks for
				// null.
				if (this.archive.IndexOf(shapesRelsPath, true) != -1)
				{
					xmlTextReader = App.Project.ProjectBuilder.OpenXml(this.archive, shapesRelsPath);
					hashtable2 = btw.HeaderWriter.ReadEntryTable(xmlTextReader);
					xmlTextReader.Close();
				}
				ld.ArchiveEntry entry = this.archive.GetEntry(shapesPath);
				Stream stream = this.archive.OpenEntry(entry);
				XmlDocument xmlDocument = App.Xml.XmlHelper.LoadXmlFromStream(stream);
				stream.Close();
				ShapeImporter importer = new ShapeImporter(this.book, chartModel, xmlDocument, hashtable2, this.archive);
				importer.ImportRootElements();
				// Resources collected by the nested importer are handed over only when there are
				// any, so an existing resource set is not replaced by an empty list.
				if (importer.referencedResources.Count > 0)
				{
					chartModel.GetUserShapes().SetResources(importer.referencedResources);
				}
			}
			else
			{
				throw new bap.FormulaException(hn.ErrorCode.InvalidData, relsPath + FeatureFlags.GetText(417262));
			}
			this.workbook.Registry.MarkProcessed(shapesPath);
		}

		/// <summary>
		/// Builds a chart shape through ImportChart, then reads the frame's name and id attributes
		/// and its frame properties. A top-level frame holds these in a named child, and two flag
		/// attributes of another child set rotation and horizontal flip. A nested frame supplies
		/// its own attributes and children.
		/// </summary>
		private void ImportGraphicFrame(XmlElement xe, arl.ImportState elmnt)
		{
			if (FeatureFlags.IsSet(18524))
			{
				return;
			}
			this.ImportChart(elmnt);
			XmlElement xmlElement = xe;
			if (!elmnt.IsNested)
			{
				xmlElement = EnumTextMapper.FindChildElement(xe, FeatureFlags.GetText(417320));
			}
			elmnt.Shape.SetName(EnumTextMapper.GetAttributeValue(xmlElement, FeatureFlags.GetText(417348)));
			elmnt.Shape.Style.Id = EnumTextMapper.GetAttributeValue(xmlElement, FeatureFlags.GetText(417362));
			XmlNodeList childNodes = xmlElement.ChildNodes;
			for (int i = 0; i < childNodes.Count; i++)
			{
				if (childNodes[i] is XmlElement)
				{
					XmlElement xmlElement2 = (XmlElement)childNodes[i];
					string name = xmlElement2.LocalName;
					if (name == FeatureFlags.GetText(417386))
					{
						this.ImportFrameProperties(xmlElement2, elmnt);
					}
				}
			}
			if (!elmnt.IsNested)
			{
				XmlElement xmlElement3 = EnumTextMapper.FindChildElement(xe, FeatureFlags.GetText(417422));
				if (xmlElement3 != null)
				{
					string rotation = EnumTextMapper.GetAttributeValue(xmlElement3, FeatureFlags.GetText(417446));
					if (rotation != null)
					{
						elmnt.Shape.SetRotated(EnumTextMapper.IsFlagToken(rotation));
					}
					string flip = EnumTextMapper.GetAttributeValue(xmlElement3, FeatureFlags.GetText(417482));
					if (flip != null)
					{
						elmnt.Shape.SetFlippedHorizontally(EnumTextMapper.IsFlagToken(flip));
					}
				}
			}
		}

		/// <summary>
		/// Forwards only the child with the expected name to ImportDrawingProperties; other
		/// children are ignored.
		/// </summary>
		private void ImportFrameProperties(XmlElement xe, arl.ImportState elmnt)
		{
			XmlNodeList childNodes = xe.ChildNodes;
			for (int i = 0; i < childNodes.Count; i++)
			{
				if (childNodes[i] is XmlElement)
				{
					XmlElement xmlElement = (XmlElement)childNodes[i];
					string name = xmlElement.LocalName;
					if (name == FeatureFlags.GetText(417516))
					{
						this.ImportDrawingProperties(xmlElement, elmnt);
					}
				}
			}
		}

		/// <summary>
		/// Builds the picture and reads its name, id, non-visual properties, shape properties and
		/// text body. Any exception from BuildPicture ends the import here without being passed on.
		/// A null shape, for example after a zero-length image, also stops before any attribute is
		/// read. With flag 18528 set nothing is imported.
		/// </summary>
		private void ImportPicture(XmlElement xe, arl.ImportState elmnt)
		{
			if (FeatureFlags.IsSet(18528))
			{
				return;
			}
			try
			{
				this.BuildPicture(elmnt);
			}
			catch
			{
				return;
			}
			if (elmnt.Shape == null)
			{
				return;
			}
			XmlElement xmlElement = xe;
			if (!elmnt.IsNested)
			{
				xmlElement = EnumTextMapper.FindChildElement(xe, FeatureFlags.GetText(417530));
			}
			elmnt.Shape.SetName(EnumTextMapper.GetAttributeValue(xmlElement, FeatureFlags.GetText(417540)));
			elmnt.Shape.Style.Id = EnumTextMapper.GetAttributeValue(xmlElement, FeatureFlags.GetText(417554));
			XmlNodeList childNodes = xmlElement.ChildNodes;
			for (int i = 0; i < childNodes.Count; i++)
			{
				if (childNodes[i] is XmlElement)
				{
					XmlElement xmlElement2 = (XmlElement)childNodes[i];
					string name = xmlElement2.LocalName;
					if (name == FeatureFlags.GetText(417578))
					{
						this.ImportNonVisualProperties(xmlElement2, elmnt);
					}
					else if (name == FeatureFlags.GetText(417596))
					{
						this.ImportShapeProperties(xmlElement2, elmnt);
					}
					else if (name == FeatureFlags.GetText(417608))
					{
						this.ImportTextBody(xmlElement2, elmnt);
					}
				}
			}
		}

		/// <summary>
		/// Active only when flag 18532 is set. Passes body-property and list-style children on, and
		/// marks the shape's text empty when no child with the content name is present. IsTextEmpty
		/// is only ever set to true here, never reset.
		/// </summary>
		private void ImportTextBody(XmlElement xe, arl.ImportState elmnt)
		{
			if (FeatureFlags.IsSet(18532))
			{
				XmlNodeList childNodes = xe.ChildNodes;
				bool isEmpty = true;
				for (int i = 0; i < childNodes.Count; i++)
				{
					if (childNodes[i] is XmlElement)
					{
						XmlElement xmlElement = (XmlElement)childNodes[i];
						string name = xmlElement.LocalName;
						if (name == FeatureFlags.GetText(417628))
						{
							this.ImportBodyProperties(xmlElement, elmnt);
						}
						else if (name == FeatureFlags.GetText(417646))
						{
							this.ImportListStyle(xmlElement, elmnt);
						}
						else if (name == FeatureFlags.GetText(417658))
						{
							isEmpty = false;
						}
					}
				}
				if (isEmpty)
				{
					elmnt.Shape.IsTextEmpty = isEmpty;
				}
			}
		}

		/// <summary>
		/// Active only when flag 18536 is set. Four optional attributes become adjustment values
		/// divided by 100000, so 25000 gives 0.25. Note the order: the first attribute feeds
		/// Adjustment3 and the last feeds Adjustment1. A missing attribute leaves its adjustment
		/// unchanged.
		/// </summary>
		private void ImportBodyProperties(XmlElement xe, arl.ImportState elmnt)
		{
			if (FeatureFlags.IsSet(18536))
			{
				ShapeInterop.ShapeAdjustmentHost adjustments = elmnt.Shape.GetAdjustments();
				string text = EnumTextMapper.GetAttributeValue(xe, FeatureFlags.GetText(417676));
				double num = 0.0;
				if (text != null)
				{
					num = EnumTextMapper.ParseDouble(text);
					adjustments.Adjustment3 = num / 100000.0;
				}
				text = EnumTextMapper.GetAttributeValue(xe, FeatureFlags.GetText(417682));
				if (text != null)
				{
					num = EnumTextMapper.ParseDouble(text);
					adjustments.Adjustment2 = num / 100000.0;
				}
				text = EnumTextMapper.GetAttributeValue(xe, FeatureFlags.GetText(417688));
				if (text != null)
				{
					num = EnumTextMapper.ParseDouble(text);
					adjustments.Adjustment4 = num / 100000.0;
				}
				text = EnumTextMapper.GetAttributeValue(xe, FeatureFlags.GetText(417694));
				if (text != null)
				{
					num = EnumTextMapper.ParseDouble(text);
					adjustments.Adjustment1 = num / 100000.0;
				}
			}
		}

		/// <summary>
		/// Active only when flag 18540 is set. The line-ends child is parsed; every other child is
		/// kept as raw UTF-8 XML in the shape's ListStyles list, which is created on first use and
		/// keeps document order.
		/// </summary>
		private void ImportListStyle(XmlElement xe, arl.ImportState elmnt)
		{
			if (FeatureFlags.IsSet(18540))
			{
				XmlNodeList childNodes = xe.ChildNodes;
				for (int i = 0; i < childNodes.Count; i++)
				{
					if (childNodes[i] is XmlElement)
					{
						XmlElement xmlElement = (XmlElement)childNodes[i];
						string name = xmlElement.LocalName;
						if (name == FeatureFlags.GetText(417700))
						{
							this.ImportLineEnds(xmlElement, elmnt);
						}
						else
						{
							if (elmnt.Shape.GetAdjustments().ListStyles == null)
							{
								elmnt.Shape.GetAdjustments().ListStyles = new ArrayList();
							}
							elmnt.Shape.GetAdjustments().ListStyles.Add(XmlTools.XmlHelper.ToUtf8Xml(xmlElement));
						}
					}
				}
			}
		}

		/// <summary>
		/// Reads two coloured bounds, each with an optional alpha stored as the raw integer rather
		/// than scaled like opacity elsewhere. The pair is attached only when both children were
		/// found, so a single bound is dropped. With flag 18544 set nothing is read.
		/// </summary>
		private void ImportLineEnds(XmlElement xe, arl.ImportState elmnt)
		{
			if (FeatureFlags.IsSet(18544))
			{
				return;
			}
			App.Models.BoundaryPair pair = new App.Models.BoundaryPair();
			XmlNodeList childNodes = xe.ChildNodes;
			for (int i = 0; i < childNodes.Count; i++)
			{
				if (childNodes[i] is XmlElement)
				{
					XmlElement xmlElement = (XmlElement)childNodes[i];
					string name = xmlElement.LocalName;
					if (name == FeatureFlags.GetText(417722))
					{
						XmlTextReader xmlTextReader = this.CreateReader(xmlElement);
						clr.PropertyBag bag = new clr.PropertyBag();
						pair.FirstBound = new cgx.BoundsData(this.workbook);
						pair.FirstBound.Color = ahi.ColorReader.ReadColor(xmlTextReader, bag);
						object obj = bag.GetValue(ckt.ExtensionKey.Alpha);
						if (obj != null)
						{
							pair.FirstAlpha = (int)obj;
						}
					}
					else if (name == FeatureFlags.GetText(417740))
					{
						XmlTextReader xmlTextReader2 = this.CreateReader(xmlElement);
						clr.PropertyBag bag2 = new clr.PropertyBag();
						pair.SecondBound = new cgx.BoundsData(this.workbook);
						pair.SecondBound.Color = ahi.ColorReader.ReadColor(xmlTextReader2, bag2);
						object obj2 = bag2.GetValue(ckt.ExtensionKey.Alpha);
						if (obj2 != null)
						{
							pair.SecondAlpha = (int)obj2;
						}
					}
				}
			}
			if (pair.FirstBound != null && pair.SecondBound != null)
			{
				elmnt.Shape.GetAdjustments().connectionLink = pair;
			}
		}

		/// <summary>
		/// Forwards only the child with the expected name to ImportDrawingProperties.
		/// </summary>
		private void ImportNonVisualProperties(XmlElement xe, arl.ImportState elmnt)
		{
			XmlNodeList childNodes = xe.ChildNodes;
			for (int i = 0; i < childNodes.Count; i++)
			{
				if (childNodes[i] is XmlElement)
				{
					XmlElement xmlElement = (XmlElement)childNodes[i];
					string name = xmlElement.LocalName;
					if (name == FeatureFlags.GetText(417754))
					{
						this.ImportDrawingProperties(xmlElement, elmnt);
					}
				}
			}
		}

		/// <summary>
		/// Active only when flag 18548 is set. Attributes are matched on Name, which includes any
		/// prefix, unlike the LocalName matches elsewhere. When FieldValues exist, Values.Line must
		/// be set too, as the line-reference callers do before calling here. Tooltip, target frame,
		/// action and a background-fill flag go to the shape, and click and hover children are kept
		/// as XML.
		/// </summary>
		private void ImportDrawingProperties(XmlElement xe, arl.ImportState elmnt)
		{
			if (FeatureFlags.IsSet(18548))
			{
				bwf.DrawingObject shape = elmnt.Shape;
				aek.DashProperties result = null;
				if (elmnt.Shape.Style.Selection.Values != null)
				{
					result = elmnt.Shape.Style.Selection.Values.Line.Dash;
				}
				foreach (XmlAttribute xmlAttribute in xe.Attributes)
				{
					string name = xmlAttribute.Name;
					string value = xmlAttribute.Value;
					if (name == FeatureFlags.GetText(417768))
					{
						shape.SetToolTip(EnumTextMapper.DecodeName(value));
					}
					else if (name == FeatureFlags.GetText(417780))
					{
						if (result != null)
						{
							result.Value = value;
						}
					}
					else if (name == FeatureFlags.GetText(417788))
					{
						shape.SetTargetFrame(value);
					}
					else if (name == FeatureFlags.GetText(417802))
					{
						shape.SetAction(value);
					}
					else if (name == FeatureFlags.GetText(417816) && value == FeatureFlags.GetText(417832))
					{
						shape.SetUseBackgroundFill(true);
					}
				}
				XmlNodeList childNodes = xe.ChildNodes;
				for (int i = 0; i < childNodes.Count; i++)
				{
					if (childNodes[i] is XmlElement)
					{
						XmlElement xmlElement = (XmlElement)childNodes[i];
						string childName = xmlElement.LocalName;
						if (childName == FeatureFlags.GetText(417838))
						{
							if (result != null)
							{
								result.ClickXml = XmlTools.XmlHelper.ToUtf8Xml(xmlElement);
							}
							string id = EnumTextMapper.GetAttributeValue(xmlElement, FeatureFlags.GetText(417862));
							if (id != null)
							{
								object obj = this.relationships[id];
								if (obj != null)
								{
									App.Data.ConnectionSettings relationship = (App.Data.ConnectionSettings)obj;
									string text = relationship.Location;
									// A leading '#' is stripped from the hyperlink target, so
									// "#Sheet2!A1" becomes "Sheet2!A1"; other targets are passed
									// unchanged.
									if (text[0] == '#')
									{
										text = text.Substring(1);
									}
									shape.SetHyperlink(text);
								}
							}
						}
						else if (childName == FeatureFlags.GetText(417870) && result != null)
						{
							result.HoverXml = XmlTools.XmlHelper.ToUtf8Xml(xmlElement);
						}
					}
				}
			}
		}

		/// <summary>
		/// Reads an outline element into the shape's ObjectFormat and, when FieldValues exist, into
		/// the outline's raw-XML fields; in that case Values.Fill must be set, as
		/// ImportShapeProperties does first. The width attribute is parsed as an integer in EMU and
		/// converted to points. A no-fill child hides the format, a solid-fill child sets colour
		/// and opacity, two text children set alignment through ImportTextAlignment, and the mode
		/// child sets the cap style. With flag 18552 set nothing is read.
		/// </summary>
		private void ImportOutline(XmlElement xe, arl.ImportState elmnt)
		{
			if (FeatureFlags.IsSet(18552))
			{
				return;
			}
			ahb.OutlineProperties outline = null;
			if (elmnt.Shape.Style.Selection.Values != null)
			{
				outline = elmnt.Shape.Style.Selection.Values.Fill.Outline;
			}
			Formatting.ObjectFormat format = elmnt.Shape.GetFormat();
			foreach (XmlAttribute xmlAttribute in xe.Attributes)
			{
				string name = xmlAttribute.LocalName;
				string text = xmlAttribute.Value;
				if (name == FeatureFlags.GetText(417894))
				{
					if (outline != null)
					{
						outline.Width = text;
					}
					format.SetWidth(EnumTextMapper.EmuToPoints(EnumTextMapper.ParseInt(text)));
				}
				else if (name == FeatureFlags.GetText(417900))
				{
					if (outline != null)
					{
						outline.Style = text;
					}
					format.SetLineStyle(EnumTextMapper.ParseStyle(text));
				}
				else if (name == FeatureFlags.GetText(417912))
				{
					if (outline != null)
					{
						outline.FillMode = text;
					}
				}
				else if (name == FeatureFlags.GetText(417922) && outline != null)
				{
					outline.TextureMode = text;
				}
			}
			XmlNodeList childNodes = xe.ChildNodes;
			for (int i = 0; i < childNodes.Count; i++)
			{
				if (childNodes[i] is XmlElement)
				{
					XmlElement xmlElement = (XmlElement)childNodes[i];
					string childName = xmlElement.LocalName;
					if (childName == FeatureFlags.GetText(417934))
					{
						if (outline != null)
						{
							outline.NoFillXml = XmlTools.XmlHelper.ToUtf8Xml(xmlElement);
						}
						format.SetVisible(false);
					}
					else if (childName == FeatureFlags.GetText(417950))
					{
						if (outline != null)
						{
							outline.SolidFillXml = XmlTools.XmlHelper.ToUtf8Xml(xmlElement);
						}
						XmlTextReader reader = this.CreateReader(xmlElement);
						clr.PropertyBag bag = new clr.PropertyBag();
						Fills.ColorChoice color = ahi.ColorReader.ReadColor(reader, bag);
						format.SetFillColor(Color.FromArgb(color.ToRgb(this.workbook)));
						object obj = bag.GetValue(ckt.ExtensionKey.Alpha);
						if (obj != null)
						{
							format.WriteOpacity((int)obj / 100000.0);
						}
					}
					else if (childName == FeatureFlags.GetText(417972))
					{
						if (outline != null)
						{
							outline.GradientFillXml = XmlTools.XmlHelper.ToUtf8Xml(xmlElement);
						}
					}
					else if (childName == FeatureFlags.GetText(417992))
					{
						if (outline != null)
						{
							outline.BlipFillXml = XmlTools.XmlHelper.ToUtf8Xml(xmlElement);
						}
					}
					else if (childName == FeatureFlags.GetText(418012))
					{
						if (outline != null)
						{
							outline.PatternFillXml = XmlTools.XmlHelper.ToUtf8Xml(xmlElement);
						}
					}
					else if (childName == FeatureFlags.GetText(418032))
					{
						if (outline != null)
						{
							outline.EffectXml = XmlTools.XmlHelper.ToUtf8Xml(xmlElement);
						}
					}
					else if (childName == FeatureFlags.GetText(418046))
					{
						if (outline != null)
						{
							outline.GroupFillXml = XmlTools.XmlHelper.ToUtf8Xml(xmlElement);
						}
					}
					else if (childName == FeatureFlags.GetText(418060))
					{
						if (outline != null)
						{
							outline.ArtXml = XmlTools.XmlHelper.ToUtf8Xml(xmlElement);
						}
					}
					else if (childName == FeatureFlags.GetText(418074))
					{
						if (outline != null)
						{
							outline.TextGradientXml = XmlTools.XmlHelper.ToUtf8Xml(xmlElement);
						}
						this.ImportTextAlignment(xmlElement, format, true);
					}
					else if (childName == FeatureFlags.GetText(418092))
					{
						if (outline != null)
						{
							outline.TextFillXml = XmlTools.XmlHelper.ToUtf8Xml(xmlElement);
						}
						this.ImportTextAlignment(xmlElement, format, false);
					}
					else if (childName == FeatureFlags.GetText(418110))
					{
						if (outline != null)
						{
							outline.ModeXml = XmlTools.XmlHelper.ToUtf8Xml(xmlElement);
						}
						string mode = EnumTextMapper.GetAttributeValue(xmlElement, FeatureFlags.GetText(418130));
						// One mode value maps to Emboss only when the outline's FillMode attribute
						// matches a particular text, and to Flat otherwise, including when there
						// is no FieldValues; any other mode value is parsed by ParseMode.
						if (mode == FeatureFlags.GetText(418140))
						{
							if (outline != null && outline.FillMode != null && outline.FillMode == FeatureFlags.GetText(418150))
							{
								format.SetCapStyle(ls.CapStyle.Emboss);
							}
							else
							{
								format.SetCapStyle(ls.CapStyle.Flat);
							}
						}
						else if (mode != null)
						{
							format.SetCapStyle(EnumTextMapper.ParseMode(mode));
						}
					}
					else if (childName == FeatureFlags.GetText(418160) && outline != null)
					{
						outline.ExtensionListXml = XmlTools.XmlHelper.ToUtf8Xml(xmlElement);
					}
				}
			}
		}

		/// <summary>
		/// Active only when flag 18556 is set. The same three attributes feed the first or the
		/// second setter of each pair, chosen by the bool; the outline's gradient child passes true
		/// and its fill child false.
		/// </summary>
		private void ImportTextAlignment(XmlElement xe, Formatting.ObjectFormat g, bool first)
		{
			if (FeatureFlags.IsSet(18556))
			{
				foreach (XmlAttribute xmlAttribute in xe.Attributes)
				{
					string name = xmlAttribute.LocalName;
					string value = xmlAttribute.Value;
					if (name == FeatureFlags.GetText(418176))
					{
						if (first)
						{
							g.SetJustifyFirst(EnumTextMapper.ParseFillMode(value));
						}
						else
						{
							g.SetJustifySecond(EnumTextMapper.ParseFillMode(value));
						}
					}
					else if (name == FeatureFlags.GetText(418186))
					{
						if (first)
						{
							g.SetAlignH(EnumTextMapper.ParseAlignment(value));
						}
						else
						{
							g.SetAlignV(EnumTextMapper.ParseAlignment(value));
						}
					}
					else if (name == FeatureFlags.GetText(418198))
					{
						if (first)
						{
							g.SetAnchorFirst(EnumTextMapper.ParseOrientation(value));
						}
						else
						{
							g.SetAnchorSecond(EnumTextMapper.ParseOrientation(value));
						}
					}
				}
			}
		}

		/// <summary>
		/// Reads shape properties into the shape's fill cell and, when FieldValues exist, into
		/// raw-XML fields. flag records whether any child set a fill kind and flag2 whether an
		/// outline child was present. When several fill children appear, the last one sets the fill
		/// kind. With flag 18560 set nothing is read.
		/// </summary>
		private void ImportShapeProperties(XmlElement xe, arl.ImportState elmnt)
		{
			if (FeatureFlags.IsSet(18560))
			{
				return;
			}
			chp.FillProperties fill = null;
			if (elmnt.Shape.Style.Selection.Values != null)
			{
				fill = elmnt.Shape.Style.Selection.Values.Fill;
			}
			cae.CellValue cellFill = elmnt.Shape.GetFill();
			bool flag = false;
			bool flag2 = false;
			XmlNodeList childNodes = xe.ChildNodes;
			if (fill != null)
			{
				fill.Mode = EnumTextMapper.GetAttributeValue(xe, FeatureFlags.GetText(418204));
			}
			for (int i = 0; i < childNodes.Count; i++)
			{
				if (childNodes[i] is XmlElement)
				{
					XmlElement xmlElement = (XmlElement)childNodes[i];
					string name = xmlElement.LocalName;
					if (name == FeatureFlags.GetText(418220))
					{
						if (fill != null)
						{
							fill.SolidFillXml = XmlTools.XmlHelper.ToUtf8Xml(xmlElement);
						}
						this.ImportSolidFill(xmlElement, elmnt);
					}
					else if (name == FeatureFlags.GetText(418232))
					{
						if (fill != null)
						{
							fill.GradientFillXml = XmlTools.XmlHelper.ToUtf8Xml(xmlElement);
						}
						this.ImportGradientPaths(xmlElement, elmnt);
					}
					else if (name == FeatureFlags.GetText(418252))
					{
						if (fill != null)
						{
							fill.BlipFillXml = XmlTools.XmlHelper.ToUtf8Xml(xmlElement);
						}
						this.ImportBlipFill(xmlElement, elmnt);
					}
					else if (name == FeatureFlags.GetText(418272))
					{
						if (fill != null)
						{
							fill.PatternFillXml = XmlTools.XmlHelper.ToUtf8Xml(xmlElement);
						}
						cellFill.SetFillKind(cox.FillKind.Pattern);
						flag = true;
					}
					else if (name == FeatureFlags.GetText(418288))
					{
						if (fill != null)
						{
							fill.ColorFillXml = XmlTools.XmlHelper.ToUtf8Xml(xmlElement);
						}
						if (!App.Xml.XmlHelper.IsEmptyElement(xmlElement))
						{
							clr.PropertyBag bag = new clr.PropertyBag();
							Fills.ColorChoice color = ahi.ColorReader.ReadColor(this.CreateReader(xmlElement), bag);
							// The solid colour is converted to RGB through the workbook; alpha is
							// stored unscaled here, unlike the opacity division in ImportOutline.
							cellFill.SetFillKind(cox.FillKind.Solid);
							cellFill.GetSolidFill().SetColor(Color.FromArgb(color.ToRgb(this.workbook)));
							object obj = bag.GetValue(ckt.ExtensionKey.Alpha);
							if (obj != null)
							{
								cellFill.GetSolidFill().SetAlpha((int)obj);
							}
							flag = true;
						}
					}
					else if (name == FeatureFlags.GetText(418310))
					{
						if (fill != null)
						{
							fill.GroupFillXml = XmlTools.XmlHelper.ToUtf8Xml(xmlElement);
						}
						cellFill.SetFillKind(cox.FillKind.Gradient);
						Charting4.Series2 gradient = cellFill.GetGradient();
						ahi.ColorReader colorReader = new ahi.ColorReader(this.book, this.relationships);
						colorReader.ReadGradient(this.CreateReader(xmlElement), gradient);
						flag = true;
					}
					else if (name == FeatureFlags.GetText(418330))
					{
						if (fill != null)
						{
							fill.EffectListXml = XmlTools.XmlHelper.ToUtf8Xml(xmlElement);
						}
						ahi.ColorReader colorReader2 = new ahi.ColorReader(this.book, this.relationships);
						colorReader2.ReadEffects(this.CreateReader(xmlElement), cellFill);
						flag = true;
					}
					else if (name == FeatureFlags.GetText(418350))
					{
						if (fill != null)
						{
							fill.EffectRefXml = XmlTools.XmlHelper.ToUtf8Xml(xmlElement);
						}
						ahi.ColorReader colorReader3 = new ahi.ColorReader(this.book, this.relationships);
						colorReader3.ReadEffectReference(this.CreateReader(xmlElement), cellFill);
						flag = true;
					}
					else if (name == FeatureFlags.GetText(418370))
					{
						if (fill != null)
						{
							fill.SceneXml = XmlTools.XmlHelper.ToUtf8Xml(xmlElement);
						}
					}
					else if (name == FeatureFlags.GetText(418388))
					{
						if (fill != null)
						{
							fill.Shape3DXml = XmlTools.XmlHelper.ToUtf8Xml(xmlElement);
						}
					}
					else if (name == FeatureFlags.GetText(418406))
					{
						if (fill != null)
						{
							fill.TransformXml = XmlTools.XmlHelper.ToUtf8Xml(xmlElement);
						}
					}
					else if (name == FeatureFlags.GetText(418428))
					{
						if (fill != null)
						{
							fill.CustomGeometryXml = XmlTools.XmlHelper.ToUtf8Xml(xmlElement);
						}
					}
					else if (name == FeatureFlags.GetText(418450))
					{
						if (fill != null)
						{
							fill.PresetGeometryXml = XmlTools.XmlHelper.ToUtf8Xml(xmlElement);
						}
					}
					else if (name == FeatureFlags.GetText(418462))
					{
						if (fill != null)
						{
							fill.Outline = new ahb.OutlineProperties();
						}
						this.ImportOutline(xmlElement, elmnt);
						flag2 = true;
					}
					else if (name == FeatureFlags.GetText(418470) && fill != null)
					{
						fill.ExtensionListXml = XmlTools.XmlHelper.ToUtf8Xml(xmlElement);
					}
				}
			}
			// A connector with no outline child is hidden, and a shape with no fill child ends
			// with FillKind.None and IsFilled false.
			if (elmnt.GetKind() == bwq.ItemKind.Connector && !flag2)
			{
				elmnt.Shape.GetFormat().SetVisible(false);
			}
			if (!flag)
			{
				cellFill.SetFillKind(cox.FillKind.None);
				cellFill.IsFilled = false;
			}
			// These fields keep only the result of the most recent call.
			this.hasFill = flag;
			this.hasLine = flag2;
		}

		/// <summary>
		/// Active only when flag 18564 is set. Two flag attributes set image brightness and
		/// contrast, and a third is divided by 60000, so 5400000 gives 90, before it goes to
		/// SetSaturation. For groups, two child elements supply width and height and offset X and
		/// Y, stored as parsed integers with no unit conversion.
		/// </summary>
		private void ImportSolidFill(XmlElement xe, arl.ImportState elmnt)
		{
			if (FeatureFlags.IsSet(18564))
			{
				string text = EnumTextMapper.GetAttributeValue(xe, FeatureFlags.GetText(418486));
				if (text != null)
				{
					elmnt.Shape.GetPictureFormat().GetImageSettings().SetBright(EnumTextMapper.IsFlagToken(text));
				}
				text = EnumTextMapper.GetAttributeValue(xe, FeatureFlags.GetText(418500));
				if (text != null)
				{
					elmnt.Shape.GetPictureFormat().GetImageSettings().SetContrast(EnumTextMapper.IsFlagToken(text));
				}
				text = EnumTextMapper.GetAttributeValue(xe, FeatureFlags.GetText(418514));
				if (text != null && text.Length > 0)
				{
					double val = EnumTextMapper.ParseDouble(text) / 60000.0;
					elmnt.Shape.SetSaturation(val);
				}
				if (elmnt.GetKind() == bwq.ItemKind.Group)
				{
					Grouping.ShapeGroup group = (Grouping.ShapeGroup)elmnt.Shape;
					XmlElement xmlElement = EnumTextMapper.FindChildElement(xe, FeatureFlags.GetText(418524));
					if (xmlElement != null)
					{
						text = EnumTextMapper.GetAttributeValue(xmlElement, FeatureFlags.GetText(418538));
						if (text != null)
						{
							group.GetAttributes().Width = EnumTextMapper.ParseInt(text);
						}
						text = EnumTextMapper.GetAttributeValue(xmlElement, FeatureFlags.GetText(418544));
						if (text != null)
						{
							group.GetAttributes().Height = EnumTextMapper.ParseInt(text);
						}
					}
					XmlElement xmlElement2 = EnumTextMapper.FindChildElement(xe, FeatureFlags.GetText(418550));
					if (xmlElement2 != null)
					{
						text = EnumTextMapper.GetAttributeValue(xmlElement2, FeatureFlags.GetText(418564));
						if (text != null)
						{
							group.GetAttributes().OffsetX = EnumTextMapper.ParseInt(text);
						}
						text = EnumTextMapper.GetAttributeValue(xmlElement2, FeatureFlags.GetText(418572));
						if (text != null)
						{
							group.GetAttributes().OffsetY = EnumTextMapper.ParseInt(text);
						}
					}
				}
			}
		}

		/// <summary>
		/// Active only when flag 18568 is set. Builds one path layout per matching child, with
		/// optional flip, scope and scaling flags. Its maximum coordinates come from attributes or,
		/// when those are absent, from the anchor's ExtentY and ExtentX. The shape is cast to
		/// Gadgets.ImageControl, so only shapes of that type can take this path.
		/// </summary>
		private void ImportGradientPaths(XmlElement xe, arl.ImportState elmnt)
		{
			if (FeatureFlags.IsSet(18568))
			{
				XmlElement xmlElement = EnumTextMapper.FindChildElement(xe, FeatureFlags.GetText(418580));
				if (xmlElement != null)
				{
					XmlNodeList childNodes = xmlElement.ChildNodes;
					DocumentPages.PageSet pageSet = ((Gadgets.ImageControl)elmnt.Shape).GetPageSet();
					for (int i = 0; i < childNodes.Count; i++)
					{
						if (childNodes[i] is XmlElement)
						{
							XmlElement xmlElement2 = (XmlElement)childNodes[i];
							string name = xmlElement2.LocalName;
							if (name == FeatureFlags.GetText(418598))
							{
								PageLayouts.Sheet layout = new PageLayouts.Sheet();
								string text = EnumTextMapper.GetAttributeValue(xmlElement2, FeatureFlags.GetText(418610));
								if (text != null && text == FeatureFlags.GetText(418636))
								{
									layout.IsFlipped = true;
								}
								text = EnumTextMapper.GetAttributeValue(xmlElement2, FeatureFlags.GetText(418642));
								if (text != null)
								{
									layout.Scope = Conversion.EnumConverter.ParseScope(text);
								}
								text = EnumTextMapper.GetAttributeValue(xmlElement2, FeatureFlags.GetText(418654));
								if (text != null && text == FeatureFlags.GetText(418670))
								{
									layout.IsScaled = false;
								}
								text = EnumTextMapper.GetAttributeValue(xmlElement2, FeatureFlags.GetText(418676));
								if (text != null)
								{
									layout.maxY = long.Parse(text, CultureInfo.InvariantCulture);
								}
								else
								{
									layout.maxY = elmnt.ExtentY;
								}
								text = EnumTextMapper.GetAttributeValue(xmlElement2, FeatureFlags.GetText(418682));
								if (text != null)
								{
									layout.maxX = long.Parse(text, CultureInfo.InvariantCulture);
								}
								else
								{
									layout.maxX = elmnt.ExtentX;
								}
								_ = pageSet.Pages;
								XmlNodeList childNodes2 = xmlElement2.ChildNodes;
								// empty holds the current pen point, so each line or curve segment
								// starts at the previous end. For example, a move to (0,0)
								// followed by a line to (100,0) gives a LineTo path of (0,0) and
								// (100,0).
								Point empty = Point.Empty;
								for (int j = 0; j < childNodes2.Count; j++)
								{
									if (childNodes2[j] is XmlElement)
									{
										XmlElement xmlElement3 = (XmlElement)childNodes2[j];
										if (xmlElement3.LocalName == FeatureFlags.GetText(418688))
										{
											// The child counts include every node type, and a
											// segment whose count does not match is left out
											// without an error.
											if (xmlElement3.ChildNodes.Count == 1)
											{
												PointSets.PointPath moveTo = new PointSets.PointPath(jm.SegmentKind.MoveTo);
												empty = this.ReadPoint((XmlElement)xmlElement3.ChildNodes[0]);
												moveTo.Points.Add(empty);
												layout.AddPath(moveTo);
											}
										}
										else if (xmlElement3.LocalName == FeatureFlags.GetText(418704))
										{
											if (xmlElement3.ChildNodes.Count == 3)
											{
												PointSets.PointPath curveTo = new PointSets.PointPath(jm.SegmentKind.CurveTo);
												curveTo.Points.Add(empty);
												curveTo.Points.Add(this.ReadPoint((XmlElement)xmlElement3.ChildNodes[0]));
												curveTo.Points.Add(this.ReadPoint((XmlElement)xmlElement3.ChildNodes[1]));
												empty = this.ReadPoint((XmlElement)xmlElement3.ChildNodes[2]);
												curveTo.Points.Add(empty);
												layout.AddPath(curveTo);
											}
										}
										else if (xmlElement3.LocalName == FeatureFlags.GetText(418728))
										{
											int widthRadius = 0;
											int heightRadius = 0;
											int startAngle = 0;
											int swingAngle = 0;
											text = EnumTextMapper.GetAttributeValue(xmlElement3, FeatureFlags.GetText(418742));
											if (text != null)
											{
												widthRadius = EnumTextMapper.ParseInt(text);
											}
											text = EnumTextMapper.GetAttributeValue(xmlElement3, FeatureFlags.GetText(418750));
											if (text != null)
											{
												heightRadius = EnumTextMapper.ParseInt(text);
											}
											text = EnumTextMapper.GetAttributeValue(xmlElement3, FeatureFlags.GetText(418758));
											if (text != null)
											{
												startAngle = EnumTextMapper.ParseInt(text);
											}
											text = EnumTextMapper.GetAttributeValue(xmlElement3, FeatureFlags.GetText(418772));
											if (text != null)
											{
												swingAngle = EnumTextMapper.ParseInt(text);
											}
											// An arc takes its start from the anchor's PositionX
											// and PositionY rather than the current point, stores
											// radii and angles as two more points, and leaves
											// empty unchanged.
											PointSets.PointPath arcTo = new PointSets.PointPath(jm.SegmentKind.ArcTo);
											arcTo.Points.Add(new Point(elmnt.PositionX, elmnt.PositionY));
											arcTo.Points.Add(new Point(widthRadius, heightRadius));
											arcTo.Points.Add(new Point(startAngle, swingAngle));
											layout.AddPath(arcTo);
										}
										else if (xmlElement3.LocalName == FeatureFlags.GetText(418786))
										{
											if (xmlElement3.ChildNodes.Count == 1)
											{
												PointSets.PointPath lineTo = new PointSets.PointPath(jm.SegmentKind.LineTo);
												lineTo.Points.Add(empty);
												empty = this.ReadPoint((XmlElement)xmlElement3.ChildNodes[0]);
												lineTo.Points.Add(empty);
												layout.AddPath(lineTo);
											}
										}
										else if (xmlElement3.LocalName == FeatureFlags.GetText(418798))
										{
											PointSets.PointPath close = new PointSets.PointPath(jm.SegmentKind.Close);
											layout.AddPath(close);
										}
									}
								}
								// Each layout ends with an End segment before it is added to the
								// page set.
								PointSets.PointPath end = new PointSets.PointPath(jm.SegmentKind.End);
								layout.AddPath(end);
								pageSet.Pages.Add(layout);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// int.Parse uses the current culture and throws when either coordinate attribute is
		/// missing or not an integer.
		/// </summary>
		private Point ReadPoint(XmlElement xe)
		{
			string x = EnumTextMapper.GetAttributeValue(xe, FeatureFlags.GetText(418812));
			string y = EnumTextMapper.GetAttributeValue(xe, FeatureFlags.GetText(418818));
			return new Point(int.Parse(x), int.Parse(y));
		}

		/// <summary>
		/// The first attribute is parsed as a shape type and then stored, as a converted code, in
		/// the image rotate mode after PrepareImage. Each matching child of a list element adds a
		/// name/value pair to the shape's effects. With flag 18572 set nothing is read.
		/// </summary>
		private void ImportBlipFill(XmlElement xe, arl.ImportState elmnt)
		{
			if (FeatureFlags.IsSet(18572))
			{
				return;
			}
			string text = EnumTextMapper.GetAttributeValue(xe, FeatureFlags.GetText(418824));
			if (text != null)
			{
				po.ErrorKind shapeType = EnumTextMapper.ParseShapeType(text);
				elmnt.Shape.PrepareImage();
				elmnt.Shape.GetPictureFormat().GetImageSettings().SetRotateMode((short)EnumTextMapper.ConvertFlagToCode(shapeType));
			}
			XmlElement xmlElement = EnumTextMapper.FindChildElement(xe, FeatureFlags.GetText(418836));
			if (xmlElement != null)
			{
				XmlNodeList childNodes = xmlElement.ChildNodes;
				for (int i = 0; i < childNodes.Count; i++)
				{
					if (childNodes[i] is XmlElement)
					{
						XmlElement xmlElement2 = (XmlElement)childNodes[i];
						if (!(xmlElement2.LocalName != FeatureFlags.GetText(418850)))
						{
							App.Names.NamePair pair = new App.Names.NamePair();
							pair.Name = xmlElement2.GetAttribute(FeatureFlags.GetText(418858));
							pair.Value = xmlElement2.GetAttribute(FeatureFlags.GetText(418870));
							elmnt.Shape.GetEffects().GetItems().Add(pair);
						}
					}
				}
			}
		}

		/// <summary>
		/// Re-parses the element's outer XML into a separate reader, drops whitespace and advances
		/// once so the reader sits on the element's start tag, which the colour readers expect.
		/// Each call makes a new reader that does not depend on the DOM node.
		/// </summary>
		private XmlTextReader CreateReader(XmlElement xe)
		{
			string outerXml = xe.OuterXml;
			XmlTextReader xmlTextReader = XmlIo.XmlStreamFactory.CreateReaderWithContext(outerXml, XmlNodeType.Element, null);
			xmlTextReader.WhitespaceHandling = WhitespaceHandling.None;
			xmlTextReader.Read();
			return xmlTextReader;
		}

		/// <summary>
		/// Active only when flag 18576 is set. A linked picture is created from the relationship
		/// location with no image data. Otherwise the image bytes are loaded once per normalised
		/// archive path: ImportContext.ImageIndexes caches the index, and later uses only add a
		/// reference. The index stays 0 when the location equals the loaded text or the entry is
		/// missing. The anchor type and mode then choose the factory call, and the file name is
		/// recorded in ImageNames.
		/// </summary>
		private void BuildPicture(arl.ImportState elmnt)
		{
			if (FeatureFlags.IsSet(18576))
			{
				App.Data.ConnectionSettings relationship = (App.Data.ConnectionSettings)this.relationships[elmnt.RelationshipId];
				if (elmnt.IsLinked)
				{
					bwf.DrawingObject linked = this.shapeFactory.CreateLinkedPicture(0, 0, 0, 0, relationship.Location);
					elmnt.Shape = linked;
					elmnt.Register();
					linked.Style = new to.ShapeStyle(true);
					return;
				}
				int index = 0;
				if (relationship.Location != FeatureFlags.GetText(418882))
				{
					string path = EnumTextMapper.NormalizeRoutePath(relationship.Location);
					object obj = this.book.ImportContext.ImageIndexes[path];
					if (obj == null)
					{
						ld.ArchiveEntry entry = this.archive.GetEntry(path);
						if (entry != null)
						{
							Stream stream = this.archive.OpenEntry(entry);
							byte[] array = new byte[(int)entry.GetLength()];
							// A zero-length image entry records its name and returns before any
							// shape is created, so elmnt.Shape stays as it was.
							if (array.Length <= 0)
							{
								this.workbook.Registry.ImageNames.Add(Path.GetFileName(relationship.Location));
								return;
							}
							stream.Read(array, 0, (int)entry.GetLength());
							index = this.workbook.GetSettings().GetImages().Add(new MemoryStream(array));
							this.book.ImportContext.ImageIndexes.Add(path, index);
						}
					}
					else
					{
						index = (int)obj;
						// Stored indexes are one more than the list position, so index 3 adds a
						// reference to list item 2.
						this.workbook.GetSettings().GetImages().GetList().GetAt(index - 1).AddReference();
					}
				}
				// Placement defaults to TwoCell unless the anchor carried an EditState attribute.
				yg.Direction placement = yg.Direction.TwoCell;
				if (elmnt.EditState != null)
				{
					placement = EnumTextMapper.ParseDirection(elmnt.EditState);
				}
				bwf.DrawingObject picture = null;
				if (elmnt.AnchorName == FeatureFlags.GetText(418894))
				{
					picture = this.shapeFactory.CreateDetached(bwq.ItemKind.Picture, 0, 0, 0, 0, null, false);
					elmnt.Shape = picture;
					elmnt.Register();
				}
				else if (this.isChartImport)
				{
					picture = this.shapeFactory.CreateRelative(bwq.ItemKind.Picture, placement, (int)(elmnt.FromBottomRatio * 4000.0), (int)(elmnt.FromRightRatio * 4000.0), (int)(elmnt.ToBottomRatio * 4000.0), (int)(elmnt.ToRightRatio * 4000.0));
					elmnt.Shape = picture;
				}
				else
				{
					picture = this.shapeFactory.CreateAnchored(bwq.ItemKind.Picture, placement, elmnt.FromRight, elmnt.FromLeft, elmnt.FromTop, elmnt.FromBottom, elmnt.ToRight, elmnt.ToLeft, elmnt.ToTop, elmnt.ToBottom, null);
					elmnt.Shape = picture;
					// The anchored picture is then adjusted: one anchor type sets only its offset,
					// and another sets full bounds from the position and the offset values.
					if (elmnt.AnchorName == FeatureFlags.GetText(418922))
					{
						picture.SetOffsetX(elmnt.OffsetX);
						picture.SetOffsetY(elmnt.OffsetY);
					}
					else if (elmnt.AnchorName == FeatureFlags.GetText(418952))
					{
						picture.SetBounds(elmnt.PositionX, elmnt.PositionY, elmnt.OffsetX, elmnt.OffsetY);
					}
				}
				((Imaging.PictureElement)picture).SetImageIndex(index);
				picture.Style = new to.ShapeStyle(true);
				this.workbook.Registry.ImageNames.Add(Path.GetFileName(relationship.Location));
			}
		}

		/// <summary>
		/// Keeps an element that cannot be imported as an Unknown-kind shape holding its markup and
		/// element index. An existing shape from detection is reused, and only a newly created one
		/// has its markup scanned for relationship references. The style is always replaced. With
		/// flag 18580 set nothing is built.
		/// </summary>
		private void BuildUnknownShape(arl.ImportState elmnt, string s, int id)
		{
			if (FeatureFlags.IsSet(18580))
			{
				return;
			}
			bwq.ItemKind kind = bwq.ItemKind.Unknown;
			bool created = elmnt.Shape == null;
			if (elmnt.Shape == null)
			{
				// Nested shapes need no anchor; chart mode uses an Absolute relative anchor of
				// zeros and sheet mode a zero offset anchor.
				if (elmnt.IsNested)
				{
					elmnt.Shape = this.shapeFactory.CreateShape(kind);
					elmnt.Register();
				}
				else if (this.isChartImport)
				{
					elmnt.Shape = this.shapeFactory.CreateRelative(kind, yg.Direction.Absolute, 0, 0, 0, 0);
				}
				else
				{
					elmnt.Shape = this.shapeFactory.CreateOffset(kind, 0, 0, 0, 0, 0, 0);
					elmnt.Register();
				}
			}
			elmnt.Shape.Style = new to.ShapeStyle(true);
			elmnt.Shape.Style.aokh = id;
			elmnt.Shape.Style.aokg = s;
			if (elmnt.HyperlinkId != null)
			{
				try
				{
					elmnt.Shape.Style.HyperlinkIndex = EnumTextMapper.ParseInt(elmnt.HyperlinkId);
				}
				catch
				{
				}
			}
			if (created)
			{
				this.CollectReferences(elmnt.Shape.Style.aokg);
			}
		}

		/// <summary>
		/// Adds each relationship value whose key occurs anywhere in s, once only. Because this is
		/// a substring test, markup that mentions "rId10" also matches the key "rId1", and both
		/// values are added.
		/// </summary>
		private void CollectReferences(string s)
		{
			if (this.relationships != null)
			{
				IDictionaryEnumerator enumerator = this.relationships.GetEnumerator();
				while (enumerator.MoveNext())
				{
					string key = (string)enumerator.Key;
					if (s.IndexOf(key) != -1 && !this.referencedResources.Contains(enumerator.Value))
					{
						this.referencedResources.Add(enumerator.Value);
					}
				}
			}
		}

		/// <summary>
		/// Adds the relationship value for one id when the table has it and the list does not
		/// already contain it.
		/// </summary>
		private void AddReference(string s)
		{
			if (this.relationships != null)
			{
				object obj = this.relationships[s];
				if (obj == null)
				{
					return;
				}
				if (!this.referencedResources.Contains(obj))
				{
					this.referencedResources.Add(obj);
				}
			}
		}

		/// <summary>
		/// Active only when flag 18584 is set and a table exists. Adds the values for four
		/// attribute ids, then the first relationship whose Secret equals a particular text and
		/// whose Location ends with s. Hashtable enumeration order is unspecified, so when several
		/// relationships match, which one is added is not fixed.
		/// </summary>
		private void CollectImageReferences(XmlElement xe, string s)
		{
			if (FeatureFlags.IsSet(18584) && this.relationships != null)
			{
				this.AddReference(EnumTextMapper.GetAttributeValue(xe, FeatureFlags.GetText(418984)));
				this.AddReference(EnumTextMapper.GetAttributeValue(xe, FeatureFlags.GetText(418992)));
				this.AddReference(EnumTextMapper.GetAttributeValue(xe, FeatureFlags.GetText(419000)));
				this.AddReference(EnumTextMapper.GetAttributeValue(xe, FeatureFlags.GetText(419008)));
				IDictionaryEnumerator enumerator = this.relationships.GetEnumerator();
				while (enumerator.MoveNext())
				{
					App.Data.ConnectionSettings relationship = (App.Data.ConnectionSettings)enumerator.Value;
					if (relationship.Secret == FeatureFlags.GetText(419016) && relationship.Location.EndsWith(s))
					{
						if (!this.referencedResources.Contains(enumerator.Value))
						{
							this.referencedResources.Add(enumerator.Value);
						}
						break;
					}
				}
			}
		}

		/// <summary>
		/// Returns true for Line, Chart, Connector and Picture kinds and for Freeform geometry. A
		/// preset ShapeType counts only when converting it to a code and back gives the same type.
		/// A ShapeType with no code returns false even for a group, since that check comes before
		/// the final Group test.
		/// </summary>
		private bool IsSupported(arl.ImportState elmnt)
		{
			elmnt.GetKind();
			switch (elmnt.GetKind())
			{
			case bwq.ItemKind.Line:
			case bwq.ItemKind.Chart:
			case bwq.ItemKind.Connector:
			case bwq.ItemKind.Picture:
				return true;
			}
			if (elmnt.GetPresetSize() == xm.ControlSize.Freeform)
			{
				return true;
			}
			if (elmnt.ShapeType != po.ErrorKind.NotSet)
			{
				xm.ControlSize code = EnumTextMapper.ConvertFlagToCode(elmnt.ShapeType);
				if (code == xm.ControlSize.Undefined)
				{
					return false;
				}
				po.ErrorKind shapeType = EnumTextMapper.ConvertCode(code);
				if (shapeType == elmnt.ShapeType)
				{
					return true;
				}
			}
			return elmnt.GetKind() == bwq.ItemKind.Group;
		}

		/// <summary>
		/// Active only when flag 18588 is set. Searches all descendants with the tag in
		/// namespaceUri; each match overwrites the four hyperlink fields, so the last match wins
		/// and a missing attribute sets its field to null.
		/// </summary>
		private void ReadHyperlink(XmlElement xe, arl.ImportState elmnt)
		{
			if (FeatureFlags.IsSet(18588))
			{
				XmlNodeList xmlNodeList = App.Xml.XmlHelper.GetElementsByTag(xe, FeatureFlags.GetText(419158), this.namespaceUri);
				for (int i = 0; i < xmlNodeList.Count; i++)
				{
					XmlElement xmlElement = (XmlElement)xmlNodeList[i];
					if (xmlElement != null)
					{
						string id = EnumTextMapper.GetAttributeValue(xmlElement, FeatureFlags.GetText(419172));
						elmnt.HyperlinkId = id;
						elmnt.TargetFrame = EnumTextMapper.GetAttributeValue(xmlElement, FeatureFlags.GetText(419180));
						elmnt.Tooltip = EnumTextMapper.GetAttributeValue(xmlElement, FeatureFlags.GetText(419194));
						elmnt.Action = EnumTextMapper.GetAttributeValue(xmlElement, FeatureFlags.GetText(419206));
					}
				}
			}
		}

		/// <summary>
		/// A top-level element is classified by its first child that DetectKindOf recognises; a
		/// nested element is classified by itself.
		/// </summary>
		private void DetectKind(XmlElement xe, arl.ImportState elmnt)
		{
			if (!elmnt.IsNested)
			{
				IEnumerator enumerator = xe.GetEnumerator();
				while (enumerator.MoveNext())
				{
					object obj = enumerator.Current;
					if (obj is XmlElement && this.DetectKindOf((XmlElement)obj, elmnt))
					{
						break;
					}
				}
			}
			else
			{
				this.DetectKindOf(xe, elmnt);
			}
		}

		/// <summary>
		/// Returns true when the element's name is recognised and the matching detector ran. With
		/// flag 18592 set every element is sent to DetectGroupKind and counts as recognised, so
		/// DetectKind stops at the first child.
		/// </summary>
		private bool DetectKindOf(XmlElement xe, arl.ImportState elmnt)
		{
			if (FeatureFlags.IsSet(18592))
			{
				this.DetectGroupKind(xe, elmnt);
				return true;
			}
			string name = xe.LocalName;
			if (name == FeatureFlags.GetText(419220))
			{
				this.DetectTextShapeKind(xe, elmnt);
			}
			else if (name == FeatureFlags.GetText(419230))
			{
				this.DetectShapeKind(xe, elmnt);
			}
			else if (name == FeatureFlags.GetText(419258))
			{
				this.DetectGroupKind(xe, elmnt);
			}
			else if (name == FeatureFlags.GetText(419266))
			{
				elmnt.SetKind(bwq.ItemKind.Group);
			}
			else
			{
				if (!(name == FeatureFlags.GetText(419280)))
				{
					return false;
				}
				this.DetectGroupKind(xe, elmnt);
			}
			return true;
		}

		/// <summary>
		/// Sets Connector when the drawing properties carry a particular attribute value and stops
		/// there. Otherwise it reads the preset geometry into ShapeType, turning Line into the Line
		/// kind, and sets Freeform when a custom geometry child exists, so an element can end up
		/// with both values. With flag 18596 set nothing is read.
		/// </summary>
		private void DetectGroupKind(XmlElement xe, arl.ImportState elmnt)
		{
			if (FeatureFlags.IsSet(18596))
			{
				return;
			}
			XmlElement properties = EnumTextMapper.FindChildElement(xe, FeatureFlags.GetText(419294));
			if (properties != null)
			{
				XmlElement drawing = EnumTextMapper.FindChildElement(properties, FeatureFlags.GetText(419310));
				if (drawing != null)
				{
					string text = EnumTextMapper.GetAttributeValue(drawing, FeatureFlags.GetText(419328));
					if (text == FeatureFlags.GetText(419342))
					{
						elmnt.SetKind(bwq.ItemKind.Connector);
						return;
					}
				}
			}
			XmlElement shapeProperties = EnumTextMapper.FindChildElement(xe, FeatureFlags.GetText(419348));
			if (shapeProperties != null)
			{
				XmlElement geometry = EnumTextMapper.FindChildElement(shapeProperties, FeatureFlags.GetText(419360));
				if (geometry != null)
				{
					string preset = EnumTextMapper.GetAttributeValue(geometry, FeatureFlags.GetText(419380));
					if (preset != null)
					{
						elmnt.ShapeType = EnumTextMapper.ParseShapeType(preset);
						if (elmnt.ShapeType == po.ErrorKind.Line)
						{
							elmnt.SetKind(bwq.ItemKind.Line);
						}
					}
				}
				XmlElement custom = EnumTextMapper.FindChildElement(shapeProperties, FeatureFlags.GetText(419392));
				if (custom != null)
				{
					elmnt.SetPresetSize(xm.ControlSize.Freeform);
				}
			}
		}

		/// <summary>
		/// Active only when flag 18600 is set. Scans children until the content child; hyperlink
		/// data is taken only from a property child that comes before it. Within the content's
		/// graphic child, one child gives a chart relationship id and another immediately creates
		/// and registers an Unknown shape whose ImagePath comes from the relationship's folder and
		/// an adjusted file name. That file name is also used to collect image references.
		/// </summary>
		private void DetectShapeKind(XmlElement xe, arl.ImportState elmnt)
		{
			if (FeatureFlags.IsSet(18600))
			{
				XmlElement content = null;
				IEnumerator enumerator = xe.GetEnumerator();
				while (enumerator.MoveNext())
				{
					object obj = enumerator.Current;
					if (obj is XmlElement)
					{
						XmlElement xmlElement = (XmlElement)obj;
						if (xmlElement.LocalName == FeatureFlags.GetText(419412))
						{
							content = xmlElement;
							break;
						}
						if (xmlElement.LocalName == FeatureFlags.GetText(419430))
						{
							IEnumerator enumerator2 = xmlElement.GetEnumerator();
							while (enumerator2.MoveNext())
							{
								object obj2 = enumerator2.Current;
								if (obj2 is XmlElement)
								{
									XmlNode xmlNode = (XmlNode)obj2;
									if (xmlNode.LocalName == FeatureFlags.GetText(419466))
									{
										string id = EnumTextMapper.GetAttributeValue(xmlNode, FeatureFlags.GetText(419480));
										elmnt.HyperlinkId = id;
										elmnt.TargetFrame = EnumTextMapper.GetAttributeValue(xmlNode, FeatureFlags.GetText(419488));
										elmnt.Tooltip = EnumTextMapper.GetAttributeValue(xmlNode, FeatureFlags.GetText(419502));
										elmnt.Action = EnumTextMapper.GetAttributeValue(xmlNode, FeatureFlags.GetText(419514));
										break;
									}
								}
							}
						}
					}
				}
				if (content == null)
				{
					return;
				}
				XmlNode graphic = null;
				IEnumerator enumerator3 = content.GetEnumerator();
				while (enumerator3.MoveNext())
				{
					object obj3 = enumerator3.Current;
					if (obj3 is XmlElement)
					{
						XmlNode xmlNode2 = (XmlNode)obj3;
						if (xmlNode2.LocalName == FeatureFlags.GetText(419528))
						{
							graphic = xmlNode2;
							break;
						}
					}
				}
				if (graphic == null)
				{
					return;
				}
				IEnumerator enumerator4 = graphic.GetEnumerator();
				while (enumerator4.MoveNext())
				{
					object obj4 = enumerator4.Current;
					if (obj4 is XmlElement)
					{
						XmlNode xmlNode3 = (XmlNode)obj4;
						if (xmlNode3.LocalName == FeatureFlags.GetText(419554))
						{
							elmnt.RelationshipId = EnumTextMapper.GetAttributeValue(xmlNode3, FeatureFlags.GetText(419568));
							if (this.HasRelationship(elmnt.RelationshipId))
							{
								elmnt.SetKind(bwq.ItemKind.Chart);
							}
						}
						else if (xmlNode3.LocalName == FeatureFlags.GetText(419576))
						{
							elmnt.Shape = this.shapeFactory.CreateOffset(bwq.ItemKind.Unknown, 0, 0, 0, 0, 0, 0);
							elmnt.Register();
							string id = EnumTextMapper.GetAttributeValue(xmlNode3, FeatureFlags.GetText(419592));
							App.Data.ConnectionSettings relationship = (App.Data.ConnectionSettings)this.relationships[id];
							string fileName = PathUtilities.PathHelper.GetFileNameOf(relationship.Location).Replace(FeatureFlags.GetText(419600), FeatureFlags.GetText(419612));
							string imagePath = EnumTextMapper.NormalizeRoutePath(PathUtilities.PathHelper.GetParentDirectory(relationship.Location) + FeatureFlags.GetText(419630) + fileName);
							elmnt.Shape.ImagePath = imagePath;
							this.CollectImageReferences((XmlElement)xmlNode3, fileName);
						}
					}
				}
			}
		}

		/// <summary>
		/// Lets callers pass ids read from optional attributes; a null id or a missing table gives
		/// false.
		/// </summary>
		private bool HasRelationship(string r)
		{
			return r != null && this.relationships != null && this.relationships.ContainsKey(r);
		}

		/// <summary>
		/// The primary attribute gives an embedded relationship id; when it is absent, the second
		/// attribute is tried and its presence marks the picture as linked. The Picture kind is set
		/// only when the id exists in the table.
		/// </summary>
		private void DetectTextShapeKind(XmlElement xe, arl.ImportState elmnt)
		{
			XmlElement xmlElement = EnumTextMapper.FindChildElement(xe, FeatureFlags.GetText(419636));
			if (xmlElement != null)
			{
				XmlElement xmlElement2 = EnumTextMapper.FindChildElement(xmlElement, FeatureFlags.GetText(419656));
				if (xmlElement2 != null)
				{
					elmnt.RelationshipId = EnumTextMapper.GetAttributeValue(xmlElement2, FeatureFlags.GetText(419668));
					if (elmnt.RelationshipId == null)
					{
						elmnt.RelationshipId = EnumTextMapper.GetAttributeValue(xmlElement2, FeatureFlags.GetText(419682));
						elmnt.IsLinked = (elmnt.RelationshipId != null);
					}
					if (this.HasRelationship(elmnt.RelationshipId))
					{
						elmnt.SetKind(bwq.ItemKind.Picture);
					}
				}
			}
		}

		/// <summary>
		/// Reads anchor data into the state and returns true only when a top-level element has the
		/// marker child that starts ImportElement's unwrapping route. Top-level anchors take their
		/// name, edit state, from and to rectangles, and offset and position values converted from
		/// EMU to pixels. Nested elements get a fixed anchor name and read position and extent from
		/// a transform child, with no pixel conversion.
		/// </summary>
		private bool ReadPlacement(XmlElement xe, arl.ImportState elmnt)
		{
			bool result = false;
			if (!elmnt.IsNested)
			{
				elmnt.AnchorName = xe.LocalName;
				elmnt.EditState = EnumTextMapper.GetAttributeValue(xe, FeatureFlags.GetText(419694));
				XmlNodeList childNodes = xe.ChildNodes;
				for (int i = 0; i < childNodes.Count; i++)
				{
					if (childNodes[i] is XmlElement)
					{
						XmlElement xmlElement = (XmlElement)childNodes[i];
						string name = xmlElement.LocalName;
						if (name == FeatureFlags.GetText(419710))
						{
							this.ReadRectangle(xmlElement, elmnt, true);
						}
						else if (name == FeatureFlags.GetText(419722))
						{
							this.ReadRectangle(xmlElement, elmnt, false);
						}
						else if (name == FeatureFlags.GetText(419730))
						{
							string text = EnumTextMapper.GetAttributeValue(xmlElement, FeatureFlags.GetText(419740));
							if (text != null)
							{
								int num = EnumTextMapper.ParseInt(text);
								elmnt.OffsetX = EnumTextMapper.EmuToPixels(num, this.dpi);
							}
							string text2 = EnumTextMapper.GetAttributeValue(xmlElement, FeatureFlags.GetText(419748));
							if (text2 != null)
							{
								int num2 = EnumTextMapper.ParseInt(text2);
								elmnt.OffsetY = EnumTextMapper.EmuToPixels(num2, this.dpi);
							}
						}
						else if (name == FeatureFlags.GetText(419756) && elmnt.PositionX == 0)
						{
							string text3 = EnumTextMapper.GetAttributeValue(xmlElement, FeatureFlags.GetText(419766));
							if (text3 != null)
							{
								int num3 = EnumTextMapper.ParseInt(text3);
								elmnt.PositionX = EnumTextMapper.EmuToPixels(num3, this.dpi);
							}
							string text4 = EnumTextMapper.GetAttributeValue(xmlElement, FeatureFlags.GetText(419772));
							if (text4 != null)
							{
								int num4 = EnumTextMapper.ParseInt(text4);
								elmnt.PositionY = EnumTextMapper.EmuToPixels(num4, this.dpi);
							}
						}
						else if (name == FeatureFlags.GetText(419778))
						{
							result = true;
						}
					}
				}
			}
			else
			{
				elmnt.AnchorName = FeatureFlags.GetText(419814);
				XmlElement xmlElement2 = null;
				// One element name carries the transform directly; other elements reach it through
				// whichever of two property children exists first.
				if (xe.LocalName == FeatureFlags.GetText(419842))
				{
					xmlElement2 = EnumTextMapper.FindChildElement(xe, FeatureFlags.GetText(419870));
				}
				else
				{
					XmlElement xmlElement3 = EnumTextMapper.FindChildElement(xe, FeatureFlags.GetText(419882));
					if (xmlElement3 == null)
					{
						xmlElement3 = EnumTextMapper.FindChildElement(xe, FeatureFlags.GetText(419894));
					}
					if (xmlElement3 != null)
					{
						xmlElement2 = EnumTextMapper.FindChildElement(xmlElement3, FeatureFlags.GetText(419912));
					}
				}
				if (xmlElement2 == null)
				{
					return result;
				}
				XmlElement xmlElement4 = EnumTextMapper.FindChildElement(xmlElement2, FeatureFlags.GetText(419924));
				try
				{
					if (xmlElement4 != null)
					{
						string text5 = EnumTextMapper.GetAttributeValue(xmlElement4, FeatureFlags.GetText(419934));
						if (text5 != null)
						{
							elmnt.PositionX = EnumTextMapper.ParseInt(text5);
						}
						string text6 = EnumTextMapper.GetAttributeValue(xmlElement4, FeatureFlags.GetText(419940));
						double num5 = EnumTextMapper.ParseDouble(text6);
						// Only values below int.MaxValue (2147483647) are cast, so for example 3e9
						// leaves PositionY unchanged. A parse failure anywhere in this block is
						// ignored and keeps the earlier values.
						if (num5 < 2.147483647E+09)
						{
							elmnt.PositionY = (int)num5;
						}
					}
				}
				catch
				{
				}
				XmlElement xmlElement5 = EnumTextMapper.FindChildElement(xmlElement2, FeatureFlags.GetText(419946));
				if (xmlElement5 != null)
				{
					string text7 = EnumTextMapper.GetAttributeValue(xmlElement5, FeatureFlags.GetText(419956));
					if (text7 != null)
					{
						elmnt.ExtentX = EnumTextMapper.ParseInt(text7);
					}
					string text8 = EnumTextMapper.GetAttributeValue(xmlElement5, FeatureFlags.GetText(419964));
					if (text8 != null)
					{
						elmnt.ExtentY = EnumTextMapper.ParseInt(text8);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Fills either the from or the to set of anchor fields, as chosen by t, from six named
		/// children: two are plain integers, two are EMU converted to pixels at the importer's dpi,
		/// and two are ratios used in chart mode. Field names are paired with children exactly as
		/// written, so changing one pairing moves that value. With flag 18604 set, this is the only
		/// time the work is done.
		/// </summary>
		private void ReadRectangle(XmlElement xe, arl.ImportState elmnt, bool t)
		{
			if (FeatureFlags.IsSet(18604))
			{
				XmlNodeList childNodes = xe.ChildNodes;
				for (int i = 0; i < childNodes.Count; i++)
				{
					if (childNodes[i] is XmlElement)
					{
						XmlElement xmlElement = (XmlElement)childNodes[i];
						string name = xmlElement.LocalName;
						string text = App.Xml.XmlHelper.GetInnerText(xmlElement);
						if (name == FeatureFlags.GetText(419972))
						{
							int num = EnumTextMapper.ParseInt(text);
							if (t)
							{
								elmnt.FromTop = num;
							}
							else
							{
								elmnt.ToTop = num;
							}
						}
						else if (name == FeatureFlags.GetText(419982))
						{
							int num2 = EnumTextMapper.EmuToPixels(EnumTextMapper.ParseInt(text), this.dpi);
							if (t)
							{
								elmnt.FromBottom = num2;
							}
							else
							{
								elmnt.ToBottom = num2;
							}
						}
						else if (name == FeatureFlags.GetText(419998))
						{
							int num3 = EnumTextMapper.ParseInt(text);
							if (t)
							{
								elmnt.FromRight = num3;
							}
							else
							{
								elmnt.ToRight = num3;
							}
						}
						else if (name == FeatureFlags.GetText(420008))
						{
							int num4 = EnumTextMapper.EmuToPixels(EnumTextMapper.ParseInt(text), this.dpi);
							if (t)
							{
								elmnt.FromLeft = num4;
							}
							else
							{
								elmnt.ToLeft = num4;
							}
						}
						else if (name == FeatureFlags.GetText(420024))
						{
							double num5 = EnumTextMapper.ParseDouble(text);
							if (t)
							{
								elmnt.FromBottomRatio = num5;
							}
							else
							{
								elmnt.ToBottomRatio = num5;
							}
						}
						else if (name == FeatureFlags.GetText(420030))
						{
							double num6 = EnumTextMapper.ParseDouble(text);
							if (t)
							{
								elmnt.FromRightRatio = num6;
							}
							else
							{
								elmnt.ToRightRatio = num6;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the live list, not a copy, so callers that change it change this importer's
		/// collected resources too.
		/// </summary>
		internal ArrayList GetReferencedResources()
		{
			return this.referencedResources;
		}

		/// <summary>
		/// The root's children are imported in order. The unwrapping in ImportElement changes the
		/// nodes in place, so later reads see the rewritten tree.
		/// </summary>
		private XmlDocument document;

		/// <summary>
		/// Maps relationship ids to ConnectionSettings. It can be null for a nested chart-mode
		/// importer when the user-shapes part has no relationship file.
		/// </summary>
		private Hashtable relationships;

		private bool isChartImport;

		private string namespaceUri;

		/// <summary>
		/// Relationship values found in imported markup, each added once; ImportChartUserShapes
		/// passes a nested importer's list to the chart's user shapes.
		/// </summary>
		private ArrayList referencedResources;

		/// <summary>
		/// Resolution for converting anchor EMU values to pixels, taken from the workbook settings
		/// at construction.
		/// </summary>
		private int dpi;

		private apc.Book book;

		/// <summary>
		/// Set only by the chart-mode constructor; every use is behind an isChartImport check.
		/// </summary>
		private bpr.ChartModel2 chart;

		private Settings4.PackageArchive archive;

		private agw.Workbook2 workbook;

		/// <summary>
		/// Factory that creates and groups shapes: the sheet's linked shape list in sheet mode, or
		/// the chart's shape list in chart mode.
		/// </summary>
		internal gl.ItemList shapeFactory;

		private bool hasFill;

		private bool hasLine;
	}
}
