/*
 * Collects one page's drawing into its own content stream and writes the page as an object.
 * Callers work in nesting order: BeginShape, then BeginFigure and the point, curve and arc writers
 * for each figure, then EndShape. EndShape picks the paint operator from the shape's brush, pen
 * and whether the last figure was closed. Groups and text share the same begin and end wrapping,
 * which goes through the document's shared state writer like the link bounds. Accept writes the
 * page dictionary first, then the stream.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

using aqw;
using awn;
using bls;
using box;
using cc;
using cgy;
using Geometry7;
using col;
using xa;
using xe;
using zw;
using Arcs;
using Config2;
using Curves;
using Frames;
using GradientBrushes;
using GraphicsExport;
using ImageIO;
using Images;
using Labels2;
using Lines2;
using Paths;
using Pdf.Writers;
using Polylines;
using ShapeChecks;
using TextLayout2;

namespace Rendering12
{
	internal class ShapeRenderer : NodeBase
	{
		private float width;

		private float height;

		private StreamObject contentStream;

		/// <summary>
		/// Set by BeginShape and read by BuildPaintOperator during EndShape.
		/// </summary>
		private BoundedShape currentShape;

		/// <summary>
		/// The figure most recently begun in the current shape; EndShape clears it, so closure
		/// checks never see a figure from an earlier shape.
		/// </summary>
		private BezierFigure currentFigure;

		private TextLineWriter textWriter;

		private PenRenderer penRenderer;

		/// <summary>
		/// Created on the first AddLink; while null the page dictionary has no link entry.
		/// </summary>
		private StringListWriter linkReferences;

		/// <summary>
		/// A page of width by height points: its own content stream, with a pen renderer and a
		/// text writer that write into it and share the document's resources.
		/// </summary>
		internal ShapeRenderer(adq.IDocumentContext context, float width, float height)
			: base(context)
		{
			this.width = width;
			this.height = height;
			contentStream = new StreamObject(context);
			penRenderer = new PenRenderer(context, context.GetResources(), contentStream);
			textWriter = new TextLineWriter(context, contentStream);
		}

		public void Reset()
		{
		}

		public void BeginGroup(DrawingGroup group)
		{
			BeginItem(group);
		}

		public void EndGroup(DrawingGroup group)
		{
			EndItem(group);
			// The group's link is added after EndItem restores state, so its bounds use the
			// transform outside the group, unlike WriteText, which adds its link before EndItem.
			if (group.GetLink() != null)
			{
				AddLink(group.GetLink());
			}
		}

		public void WriteText(TextBlock text)
		{
			BeginItem(text);
			textWriter.WriteTextRun(text);
			if (text.GetLink() != null)
			{
				AddLink(text.GetLink());
			}
			EndItem(text);
		}

		public void BeginShape(BoundedShape shape)
		{
			BeginItem(shape);
			// Brush and pen are written inside the wrapper BeginItem opened, before the figures.
			if (shape.GetBrush() != null)
			{
				penRenderer.WriteBrush(shape.GetBrush(), false);
			}
			if (shape.outlinePen != null)
			{
				penRenderer.WritePen(shape.outlinePen);
			}
			currentShape = shape;
		}

		public void EndShape(BoundedShape shape)
		{
			// The paint operator ends the shape's path; with neither brush nor pen the built
			// string is empty.
			contentStream.WriteOperator(BuildPaintOperator());
			currentFigure = null;
			EndItem(shape);
		}

		public void BeginFigure(BezierFigure figure)
		{
			// currentFigure still holds this shape's previous figure, so a closed previous figure
			// gets its operator here before the next anchor; the last figure's closure is left to
			// BuildPaintOperator.
			if (IsFigureClosed())
			{
				contentStream.WriteOperator(FeatureFlags.atbh(570218));
			}
			contentStream.WriteOperatorFormat(FeatureFlags.atbh(570224), PdfWriter.FormatPoint(figure.GetAnchor()));
			currentFigure = figure;
		}

		public void EndFigure(BezierFigure figure)
		{
		}

		public void WritePoints(PointList2 points)
		{
			for (int i = 0; i < points.Points().Count; i++)
			{
				PointF pointF = (PointF)points.Points()[i];
				contentStream.WriteOperatorFormat(FeatureFlags.atbh(570238), PdfWriter.FormatPoint(pointF));
			}
		}

		public void WriteGlyphs(CurveGroup curves)
		{
			// Curves are written only when FeatureFlags.atbg(22816) returns true, each as one
			// operator with control 1, control 2 and end point.
			if (FeatureFlags.atbg(22816))
			{
				PointF[] controlPoints = new PointF[3];
				if (curves.Curves().Count > 0)
				{
					foreach (PathPoint item in curves.Curves())
					{
						controlPoints[0] = item.GetControl1();
						controlPoints[1] = item.GetControl2();
						controlPoints[2] = item.GetEndPoint();
						contentStream.WriteOperatorFormat(FeatureFlags.atbh(570252), PdfWriter.FormatPoints(controlPoints));
					}
				}
			}
		}

		public void WriteArc(ArcShape arc)
		{
			PathPoint[] segments = arc.ToBeziers();
			for (int i = 0; i < segments.Length; i++)
			{
				PointF[] controlPoints = new PointF[3];
				controlPoints[0] = segments[i].GetControl1();
				controlPoints[1] = segments[i].GetControl2();
				controlPoints[2] = segments[i].GetEndPoint();
				contentStream.WriteOperatorFormat(FeatureFlags.atbh(570266), PdfWriter.FormatPoints(controlPoints));
			}
		}

		public void WriteImage(ImageElement image)
		{
			if (FeatureFlags.atbg(22820))
			{
				// JPEG data is passed on as encoded bytes; any kind other than None is decoded
				// through GDI+ first, and None writes nothing.
				if (image.GetDecoded() == ImageKind.Jpeg)
				{
					penRenderer.WriteEncodedImage(image.Data(), image.Location(), image.Size(), image.ContentId());
				}
				else if (image.GetDecoded() != ImageKind.None)
				{
					// GDI+ needs the source stream to stay open for the life of an Image made by
					// Image.FromStream.
					MemoryStream memoryStream = new MemoryStream(image.Data());
					Bitmap bitmap = (Bitmap)Image.FromStream(memoryStream);
					// Pixel formats other than 32-bit ARGB or RGB are converted by
					// ImageFormats2.CloneAsBitmap before writing.
					if (bitmap.PixelFormat != PixelFormat.Format32bppArgb && bitmap.PixelFormat != PixelFormat.Format32bppRgb)
					{
						bitmap = ImageFormats2.CloneAsBitmap(bitmap);
						memoryStream.Position = 0L;
						penRenderer.WriteBitmap(bitmap, image.Location(), image.Size(), image.ContentId());
					}
					else
					{
						penRenderer.WriteBitmap(bitmap, image.Location(), image.Size(), image.ContentId());
					}
					if (image.Mapping() != null)
					{
						AddLink(image.Mapping());
					}
				}
			}
		}

		public override void Accept(ContentWriter writer)
		{
			WriteDictionary(writer);
			contentStream.WriteObject(writer);
		}

		private void WriteDictionary(ContentWriter writer)
		{
			if (FeatureFlags.atbg(22824))
			{
				writer.BeginObject(this);
				writer.BeginDictionary();
				writer.WriteNameValue(FeatureFlags.atbh(570280), FeatureFlags.atbh(570294));
				writer.WriteNameValue(FeatureFlags.atbh(570308), aeid.GetPageTree().GetIndirectReference());
				writer.WriteNameValue(FeatureFlags.atbh(570326), contentStream.GetIndirectReference());
				// The page rectangle runs from the origin to width by height, in the units passed
				// to the constructor.
				writer.WriteNameRectangle(FeatureFlags.atbh(570348), new RectangleF(0f, 0f, width, height));
				if (linkReferences != null)
				{
					// The link entry is written only when at least one link was added.
					writer.WriteRaw(FeatureFlags.atbh(570370));
					linkReferences.WriteStrings(writer);
				}
				writer.EndDictionary();
				writer.EndObject();
			}
		}

		private void BeginItem(ITransformClipNode item)
		{
			if (FeatureFlags.atbg(22828))
			{
				return;
			}
			// Save, transform and clip happen only for items ShapeQueries marks as needing a
			// wrapper; EndItem tests the same predicate before restoring.
			if (ShapeQueries.NeedsWrapper(item))
			{
				aeid.GetStateWriter().SaveState(contentStream);
				if (ShapeQueries.HasNonIdentityTransform(item))
				{
					aeid.GetStateWriter().ApplyTransform(item.imethod_0(), contentStream);
				}
				// For a filled item, the node from imethod_1 is written as a path under its own
				// transform, then the inverse undoes that transform, leaving the item's transform
				// in effect for its content.
				if (ShapeQueries.HasFill(item))
				{
					if (ShapeQueries.HasNonIdentityTransform(item.imethod_1()))
					{
						aeid.GetStateWriter().ApplyTransform(item.imethod_1().imethod_0(), contentStream);
					}
					aeid.GetStateWriter().WritePath(item.imethod_1(), contentStream);
					if (ShapeQueries.HasNonIdentityTransform(item.imethod_1()))
					{
						// Cloned first because Matrix.Invert changes the matrix in place, which
						// would otherwise alter the node's own transform.
						Matrix matrix = item.imethod_1().imethod_0().Clone();
						matrix.Invert();
						aeid.GetStateWriter().ApplyTransform(matrix, contentStream);
					}
				}
			}
		}

		private void EndItem(ITransformClipNode item)
		{
			if (ShapeQueries.NeedsWrapper(item))
			{
				aeid.GetStateWriter().RestoreState(contentStream);
			}
		}

		private string BuildPaintOperator()
		{
			StringBuilder stringBuilder = null;
			if (!FeatureFlags.atbg(22832))
			{
				stringBuilder = new StringBuilder();
				if (currentShape.GetBrush() != null && currentShape.outlinePen != null)
				{
					// With both brush and pen, the current figure picks the closed or open
					// variant, and fill mode 0 adds a suffix.
					stringBuilder.Append(IsFigureClosed() ? FeatureFlags.atbh(570394) : FeatureFlags.atbh(570388));
					if ((int)currentShape.GetFillMode() == 0)
					{
						stringBuilder.Append(FeatureFlags.atbh(570400));
					}
					return stringBuilder.ToString();
				}
				// No brush: a pen alone gets a closed or open stroke string, and neither gives an
				// empty string.
				if (currentShape.GetBrush() == null)
				{
					if (currentShape.outlinePen != null)
					{
						stringBuilder.Append(IsFigureClosed() ? FeatureFlags.atbh(570458) : FeatureFlags.atbh(570452));
					}
					return stringBuilder.ToString();
				}
				// A brush that is not a LinearGradientBrush2 gets a fill string, suffixed for fill
				// mode 0. A gradient falls through to a fixed string, then its brush resource
				// number between two more fixed strings, so resource 3 puts 3 between them.
				if (!(currentShape.GetBrush() is LinearGradientBrush2))
				{
					stringBuilder.Append(FeatureFlags.atbh(570440));
					if ((int)currentShape.GetFillMode() == 0)
					{
						stringBuilder.Append(FeatureFlags.atbh(570446));
					}
					return stringBuilder.ToString();
				}
				stringBuilder.Append(FeatureFlags.atbh(570406));
			}
			BrushResource resource = aeid.GetResources().GetOrCreateBrush(currentShape.GetBrush());
			stringBuilder.Append(FeatureFlags.atbh(570422) + resource.GetResourceNumber() + FeatureFlags.atbh(570428));
			return stringBuilder.ToString();
		}

		public void AddLink(LabeledRect link)
		{
			if (linkReferences == null)
			{
				linkReferences = new StringListWriter();
			}
			// The rectangle is mapped through the state writer's current transform, so where
			// AddLink is called relative to the wrappers decides which transform applies.
			LinkElement element = new LinkElement(aeid, aeid.GetStateWriter().GetBounds(link.Bounds()), link.Label(), link.HasPrefix());
			linkReferences.Add(element.GetIndirectReference());
			aeid.GetLinkTable().AddLink(element);
			// The link table also records the element's destination under the link's label.
			aeid.GetLinkTable().SetDestination(link.Label(), element.GetDestination());
		}

		private bool IsFigureClosed()
		{
			if (currentFigure != null)
			{
				return currentFigure.IsClosed();
			}
			return false;
		}

		internal void WriteLink(LineSegment line)
		{
			// The line is drawn in its own save and restore, so its pen settings are undone in the
			// tracked state afterwards; it writes a start point, an end point and one finishing
			// operator.
			aeid.GetStateWriter().SaveState(contentStream);
			penRenderer.WritePen(line.Stroke);
			contentStream.WriteOperatorFormat(FeatureFlags.atbh(570464), PdfWriter.FormatPoint(line.Start));
			contentStream.WriteOperatorFormat(FeatureFlags.atbh(570478), PdfWriter.FormatPoint(line.End));
			contentStream.WriteOperator(FeatureFlags.atbh(570492));
			aeid.GetStateWriter().RestoreState(contentStream);
		}
	}
}
