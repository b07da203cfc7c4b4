/*
 * Exposes a drawing object's layout property table to COM through ShapeAdjustmentHost, and draws
 * shapes through five renderers that derive from bjf.ShapeBase and override Render. The host reads
 * and writes numbered slots of the table it fetches once in its constructor. It turns some raw
 * integers into percentages and keeps a separately built BoundaryPair behind Connection. Each
 * renderer reads geometry and styles from ShapeData, builds pens, brushes and GraphicsPath objects
 * through Diagram.Rendering2.ShapeRenderer or its own path builders, and draws on GraphicsCanvas.
 * The two corner path builders refill topWidth and topHeight from the shape's options on every
 * call, so those fields hold only the values of the last build.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ShapeInterop
{
	using System.Runtime.InteropServices;

	/// <summary>
	/// COM-visible wrapper whose public properties map straight onto slots of one property table;
	/// Connection is the one member that keeps its own state instead of reading the table.
	/// </summary>
	[ComVisible(true)]
	public class ShapeAdjustmentHost
	{
		/// <summary>
		/// Property table of the wrapped object's layout, fetched once in the constructor; every
		/// Adjustment, ratio and flip accessor reads or writes through this reference.
		/// </summary>
		private PropertyBags.PropertyTable m_jseln;
		/// <summary>
		/// Pair built by the Connection setter and read back by its getter; null means no
		/// connection.
		/// </summary>
		internal App.Models.BoundaryPair connectionLink;
		/// <summary>
		/// Single list behind both ListStyles and ExtraXml; it stays null until ListStyles is set.
		/// </summary>
		internal System.Collections.ArrayList m_JSaipLst;

		/// <summary>
		/// A null disp throws NullReferenceException here, because the call chain is dereferenced
		/// at once.
		/// </summary>
		internal ShapeAdjustmentHost(bwf.DrawingObject disp)
		{
		    m_jseln = disp.GetLayout().GetProperties();
		}

		/// <summary>
		/// Reads float slot 256, passing 0f as the default. The setter narrows the double to float,
		/// so writing 0.1 reads back as about 0.100000001.
		/// </summary>
		public double Adjustment1
		{get{ return m_jseln.GetFloat(256, 0f);}
			set{ m_jseln.SetFloat(256, (float)value);}}

		/// <summary>
		/// Adjustment2 to Adjustment4 repeat the Adjustment1 pattern on slots 257, 258 and 259,
		/// each with the same narrowing to float on set.
		/// </summary>
		public double Adjustment2
		{get{ return m_jseln.GetFloat(257, 0f);}
			set{ m_jseln.SetFloat(257, (float)value);}}

		public double Adjustment3
		{get{ return m_jseln.GetFloat(258, 0f);}
			set{ m_jseln.SetFloat(258, (float)value);}}

		public double Adjustment4
		{get{ return m_jseln.GetFloat(259, 0f);}
			set{ m_jseln.SetFloat(259, (float)value);}}

		/// <summary>
		/// Color shared by both ends of connectionLink. Reading returns a new color object rather
		/// than the stored one, and writing replaces the whole pair.
		/// </summary>
		public cgx.BoundsData Connection
		{
			get{
				if (connectionLink == null)
					return null;
				// A link is reported only when both ends exist and agree on both ColorKind() and
				// method_4(); anything else reads as null.
				if (connectionLink.FirstBound == null || connectionLink.agub == null
					|| connectionLink.FirstBound.kkh.ColorKind() != connectionLink.agub.kkh.ColorKind()
					|| connectionLink.FirstBound.kkh.RgbValue() != connectionLink.agub.kkh.RgbValue())
					return null;
				// Even when the ends match, a color is produced only when agua is -1 and aguc is
				// 0; any other combination reads as null.
				if (connectionLink.agua == -1 && connectionLink.aguc == 0)
				{
					// The new color comes from the palette's workbook and carries the first end's
					// kkh, so reassigning the result's kkh leaves the stored pair alone.
					cgx.BoundsData result = m_jseln.Palette.GetWorkbook().CreateColor();
					result.kkh = connectionLink.FirstBound.kkh;
					return result;
				}
				return null;
			}
			set{
				// A null value, or one whose kkh reports IsAutomatic, clears the link instead of
				// storing it.
				if (value != null && !value.kkh.IsAutomatic())
				{
					// Both ends get their own new color but the same kkh, so the getter's
					// ColorKind and RgbValue comparisons match right after a set.
					connectionLink = new App.Models.BoundaryPair();
					connectionLink.FirstBound = m_jseln.Palette.GetWorkbook().CreateColor();
					connectionLink.FirstBound.kkh = value.kkh;
					connectionLink.agub = m_jseln.Palette.GetWorkbook().CreateColor();
					connectionLink.agub.kkh = value.kkh;
					connectionLink.aguc = 0;
					return;
				}
				connectionLink = null;
			}
		}

		/// <summary>
		/// Maps the integer in slot 264 (default 65536) to a percentage with two formulas that meet
		/// at 65536. At or above it the result is 100 - 100*32768/v, so 65536 gives 50 and 131072
		/// gives 75; below it the result is v/1310.72, so 32768 gives 25.
		/// </summary>
		public double SizeRatio
		{get{
				double dValue = m_jseln.GetInt(264, 65536);
				// Zero returns 0 directly. Negative values take the lower formula and give
				// negative results, for example -32768 gives -25.
				if (dValue == 0) return 0;
				if (dValue >= 65536)
					return 100-100/((double)dValue/32768);
				else
					return 100*((double)dValue/131072);
			}}

		/// <summary>
		/// Slot 265 (default 0) becomes 50 plus 50 per 32768 units, with no clamping: 16384 gives
		/// 75, -32768 gives 0 and 65536 gives 150.
		/// </summary>
		public double HueOffset
		{get{
				double dValue = m_jseln.GetInt(265, 0);
				if (dValue == 0) return 50;
				return 50 + 50*((double)dValue/32768);
			}}

		/// <summary>
		/// FlipHorizontal and FlipVertical both read slot 319, passing 1 and 2 respectively with
		/// false as the default; neither has a setter.
		/// </summary>
		public bool FlipHorizontal
		{get{ return m_jseln.GetFlag(319, 1, false); }}

		public bool FlipVertical
		{get{ return m_jseln.GetFlag(319, 2, false); }}

		/// <summary>
		/// Child elements kept as raw XML on import and written back raw on export.
		/// </summary>
		internal System.Collections.ArrayList ListStyles
		{get{ return m_JSaipLst;}
			set{ m_JSaipLst = value;}}

		/// <summary>
		/// Returns the same list object as ListStyles without a setter, so items added through
		/// either name are seen by both.
		/// </summary>
		internal System.Collections.ArrayList ExtraXml
		{get{ return m_JSaipLst;}}

		// The crop fractions by side, as the picture readers and writers call them: the same
		// four slots as Adjustment1 (top), Adjustment2 (bottom), Adjustment3 (left) and
		// Adjustment4 (right).
		internal double GetCropTop() { return Adjustment1; }

		/// <summary>
		/// Each crop setter writes through its Adjustment property, so the value is narrowed to
		/// float in the same way.
		/// </summary>
		internal void SetCropTop(double value) { Adjustment1 = value; }

		internal double GetCropBottom() { return Adjustment2; }

		internal void SetCropBottom(double value) { Adjustment2 = value; }

		internal double GetCropLeft() { return Adjustment3; }

		internal void SetCropLeft(double value) { Adjustment3 = value; }

		internal double GetCropRight() { return Adjustment4; }

		internal void SetCropRight(double value) { Adjustment4 = value; }
	}
}


namespace ArrowRendering
{
	using ShapeRenderer = Diagram.Rendering2.ShapeRenderer;

	/// <summary>
	/// Draws a straight line, either along one axis or between opposite corners of the shape's box.
	/// ShapeData.index chooses the direction, and each end is pulled back when its arrowhead is
	/// Open.
	/// </summary>
	internal class ArrowLineRenderer : bjf.ShapeBase
	{
		internal ArrowLineRenderer(Graphics2.RenderContext context, float elementWidth, float elementHeight, Diagram.Shape type) : base(context, elementWidth, elementHeight, type)
		{
		}

		// Open arrowheads pull the line end back so the tip stays sharp
		private static double GetArrowInset(cnc.ArrowKind kind, double lineWidth)
		{
			if (kind == cnc.ArrowKind.Open)
				return lineWidth * 0.6f;
			return 0d;
		}

		/// <summary>
		/// The vertical and horizontal branches of Render pass their points to imethod_15 directly;
		/// this helper also stores the endpoints in ShapeData.startPoint and endPoint.
		/// </summary>
		private void DrawDiagonal(Pen pen, PointF from, PointF to)
		{
			GraphicsCanvas.imethod_15(pen, from, to);
			ShapeData.startPoint = from;
			ShapeData.endPoint = to;
		}

		internal override void Render()
		{
			// Nothing is drawn when the outline style is none, and no pen is created in that case.
			if (ShapeData.GetOutlineStyle().IsNone())
				return;

			Pen pen = ShapeRenderer.CreatePen(ShapeData.GetOutlineStyle());
			// The insets are computed once and used by whichever branch runs below, so a line with
			// Open arrowheads at both ends loses 0.6 of its width at each end.
			double lineWidth = ShapeData.GetOutlineStyle().GetWidth();
			double startInset = GetArrowInset(ShapeData.GetOutlineStyle().GetStartArrowKind(), lineWidth);
			double endInset = GetArrowInset(ShapeData.GetOutlineStyle().GetEndArrowKind(), lineWidth);
			// hitBounds gives the origin, and for vertical lines the centre x. The horizontal
			// branch uses GetLeft and GetTop instead, and all lengths come from ShapeData's width
			// and height.
			RectangleF hitBounds = ShapeData.GetHitBounds();
			PointF start;
			PointF end;

			// vertical line
			if (ShapeData.GetWidth() == 0f)
			{
				// A zero width means a vertical line through the middle of hitBounds, running from
				// its top to the bottom of GetBounds(). A shape with both sizes zero also takes
				// this branch.
				start = new PointF(hitBounds.X + hitBounds.Width / 2f, hitBounds.Y);
				end = new PointF(hitBounds.X + hitBounds.Width / 2f, ShapeData.GetBounds().Bottom);
				// Indexes 1 and 4 run top to bottom with the start inset at the top. Any other
				// index draws from the bottom up, so the start inset moves the bottom end and the
				// end inset moves the top.
				if (ShapeData.index == 1 || ShapeData.index == 4)
				{
					start.Y += (float)startInset;
					end.Y -= (float)endInset;
					GraphicsCanvas.imethod_15(pen, start, end);
				}
				else
				{
					end.Y -= (float)startInset;
					start.Y += (float)endInset;
					GraphicsCanvas.imethod_15(pen, end, start);
				}
				return;
			}

			// horizontal line
			if (ShapeData.GetHeight() == 0f)
			{
				// A zero height means a horizontal line from GetLeft() to GetLeft() + GetWidth(),
				// drawn at GetTop() minus half the hit height.
				start = new PointF(ShapeData.GetLeft(), ShapeData.GetTop() - hitBounds.Height / 2f);
				end = new PointF(ShapeData.GetLeft() + ShapeData.GetWidth(), ShapeData.GetTop() - hitBounds.Height / 2f);
				// Indexes 1 and 2 run left to right. Any other index draws right to left, with the
				// start inset applied at the right end.
				if (ShapeData.index == 1 || ShapeData.index == 2)
				{
					start.X += (float)startInset;
					end.X -= (float)endInset;
					GraphicsCanvas.imethod_15(pen, start, end);
				}
				else
				{
					end.X -= (float)startInset;
					start.X += (float)endInset;
					GraphicsCanvas.imethod_15(pen, end, start);
				}
				return;
			}

			// diagonal line
			double length = Math.Sqrt(Math.Pow(ShapeData.GetWidth(), 2d) + Math.Pow(ShapeData.GetHeight(), 2d));
			// Each inset is split along the line's direction. For width 30, height 40 (length 50)
			// and an inset of 1.2, dx is 0.72 and dy is 0.96. Both sizes are non-zero here, so
			// length is positive.
			double startDx = ShapeData.GetWidth() * startInset / length;
			double startDy = ShapeData.GetHeight() * startInset / length;
			double endDx = ShapeData.GetWidth() * endInset / length;
			double endDy = ShapeData.GetHeight() * endInset / length;
			// The four corners come from the hitBounds origin plus the shape's width and height;
			// each index below moves two of them inward along the diagonal.
			PointF topLeft = new PointF(hitBounds.X, hitBounds.Y);
			PointF bottomLeft = new PointF(hitBounds.X, hitBounds.Y + ShapeData.GetHeight());
			PointF bottomRight = new PointF(hitBounds.X + ShapeData.GetWidth(), hitBounds.Y + ShapeData.GetHeight());
			PointF topRight = new PointF(hitBounds.X + ShapeData.GetWidth(), hitBounds.Y);

			// Index 1 runs top-left to bottom-right, 2 bottom-left to top-right, 3 bottom-right to
			// top-left, and any other value top-right to bottom-left. The start inset always moves
			// the first point passed to DrawDiagonal.
			if (ShapeData.index == 1)
			{
				topLeft.X += (float)startDx;
				topLeft.Y += (float)startDy;
				bottomRight.X -= (float)endDx;
				bottomRight.Y -= (float)endDy;
				DrawDiagonal(pen, topLeft, bottomRight);
			}
			else if (ShapeData.index == 2)
			{
				bottomLeft.X += (float)startDx;
				bottomLeft.Y -= (float)startDy;
				topRight.X -= (float)endDx;
				topRight.Y += (float)endDy;
				DrawDiagonal(pen, bottomLeft, topRight);
			}
			else if (ShapeData.index == 3)
			{
				bottomRight.X -= (float)startDx;
				bottomRight.Y -= (float)startDy;
				topLeft.X += (float)endDx;
				topLeft.Y += (float)endDy;
				DrawDiagonal(pen, bottomRight, topLeft);
			}
			else
			{
				topRight.X -= (float)startDx;
				topRight.Y += (float)startDy;
				bottomLeft.X += (float)endDx;
				bottomLeft.Y -= (float)endDy;
				DrawDiagonal(pen, topRight, bottomLeft);
			}
		}
	}
}


namespace PresetRendering
{
	/// <summary>
	/// Draws the shape from a fixed ShapeDefinition (four vertices and one path command) with a
	/// single adjustment read from the shape's options, and leaves all drawing to
	/// Rendering2.ShapeRenderer.
	/// </summary>
	internal class PresetShapeRenderer : bjf.ShapeBase
	{
		/// <summary>
		/// Shared by every instance and passed unchanged into each new ShapeDefinition, with the
		/// int.MinValue entries kept as they stand.
		/// </summary>
		private static readonly Point[] Vertices = new Point[]
		{
			new Point(0, 0),
			new Point(int.MinValue, 0),
			new Point(int.MinValue, 21600),
			new Point(21600, 21600)
		};
		private static readonly ushort[] SegmentInfo = new ushort[] { 3, 32768 };
		/// <summary>
		/// The command carries the same 327 that Render looks for as an option id.
		/// </summary>
		private static readonly mi.PathCommand[] PathCommands = new mi.PathCommand[] { new mi.PathCommand(8192, 327, 0, 0) };
		private static readonly Point[] Handles = new Point[0];

		/// <summary>
		/// Holds the single adjustment. It is set to {10800} at construction and rebuilt on each
		/// Render call.
		/// </summary>
		private int[] adjustmentValues;

		internal PresetShapeRenderer(Graphics2.RenderContext context, float elementWidth, float elementHeight, Diagram.Shape type) : base(context, elementWidth, elementHeight, type)
		{
			adjustmentValues = new int[] { 10800 };
		}

		internal override void Render()
		{
			// Position and size are truncated to int, so 10.9 becomes 10, and the bounds passed to
			// Draw use those integers.
			int left = (int)ShapeData.GetLeft();
			int top = (int)ShapeData.GetTop();
			int width = (int)ShapeData.GetWidth();
			int height = (int)ShapeData.GetHeight();
			RectangleF bounds = new RectangleF(left, top, width, height);

			int adjustment;
			ArrayList options = ShapeData.selection.iil;
			// Only the first option is examined. If it has id 327 its value is used; otherwise the
			// value is 10800, even when a later option has id 327.
			if (options.Count > 0 && ((ayg.ShapeOption)options[0]).GetId() == 327)
				adjustment = Convert.ToInt32(((ayg.ShapeOption)options[0]).GetValue());
			else
				adjustment = 10800;
			adjustmentValues = new int[] { adjustment };

			// The definition is rebuilt on each call so that it carries the current adjustment.
			Presets.ShapeDefinition definition = new Presets.ShapeDefinition(Vertices, SegmentInfo, PathCommands, adjustmentValues, (cpn.TextRectangle[])null, 21600, 21600, int.MinValue, int.MinValue, Handles);
			// The outline color and width and the line style's color are passed in, with the shape
			// kind fixed to BentConnector3.
			Rendering2.ShapeRenderer renderer = new Rendering2.ShapeRenderer(bxq.ShapeKind.BentConnector3, left, top, width, height, ShapeData.GetOutlineStyle().GetColor(), ShapeData.GetOutlineStyle().GetWidth(), ShapeData.GetLineStyle().GetColor(), definition);
			// The angle, the highlight flag and the visibility are passed to SetOffsetValue,
			// SetFillEnabled and SetStrokeEnabled before Draw runs.
			renderer.SetOffsetValue(ShapeData.GetAngle());
			renderer.SetFillEnabled(ShapeData.GetIsHighlighted());
			renderer.SetStrokeEnabled(ShapeData.GetIsVisible());
			renderer.Draw(GraphicsCanvas, ShapeData, bounds);
		}
	}
}


namespace GeometryRendering
{
	using ShapeRenderer = Diagram.Rendering2.ShapeRenderer;

	/// <summary>
	/// Draws a shape from its annotation's stored path data, scaled into the shape's bounds, then
	/// fills and strokes each resulting path and paints the text.
	/// </summary>
	class CustomGeometryRenderer : bjf.ShapeBase
	{
		internal CustomGeometryRenderer(Graphics2.RenderContext context, float elementWidth, float elementHeight, Diagram.Shape type) : base(context, elementWidth, elementHeight, type)
		{
		}

		/// <summary>
		/// Turns each annotation item into figures on a GraphicsPath. Returns null when there is no
		/// annotation and an empty array when it has no items. The current point carries over
		/// between entries and items, so a LineTo or CurveTo before any MoveTo starts from (0, 0).
		/// </summary>
		private GraphicsPath[] GetLinePath(RectangleF DesignLayoutArea)
		{
			// One path serves all items: every slot of the result refers to this object, which by
			// the end holds the figures of all items.
			GraphicsPath gp = new GraphicsPath();
			if (ShapeData.GetAnnotation() == null)
				return null;
			// line points
			App.Collections2.ItemHolder accSegObj = ShapeData.GetAnnotation();
			// The item count sets the array length; GetItems() is read again for each item.
			int nPathNum = accSegObj.GetItems().Count;
			GraphicsPath[] resultGphs = new GraphicsPath[nPathNum];
			int xPoint = 0;
			int yPoint = 0;
			int xPoint1 = 0;
			int yPoint1 = 0;
			int xPoint2 = 0;
			int yPoint2 = 0;
			int xPoint3 = 0;
			int yPoint3 = 0;
			int xPoint4 = 0;
			int yPoint4 = 0;
			// The layout area is truncated to int, and all the scaling below uses integer
			// arithmetic.
			int leftPoint = (int)DesignLayoutArea.X;
			int topPoint = (int)DesignLayoutArea.Y;
			int widthOfArea = (int)DesignLayoutArea.Width;
			int heightOfArea = (int)DesignLayoutArea.Height;
			for (int i = 0; i < nPathNum; i++)
			{
				// The item's end offset is the horizontal divisor and its start offset the
				// vertical divisor for every point in it. A zero in either throws
				// DivideByZeroException as soon as a point is scaled.
				xPoint2 = (int)((App.Timeline.TimelineSpan)accSegObj.GetItems()[i]).GetEndOffset();
				yPoint2 = (int)((App.Timeline.TimelineSpan)accSegObj.GetItems()[i]).GetStartOffset();
				foreach (App.Nodes.NodeState pathObj in ((App.Timeline.TimelineSpan)accSegObj.GetItems()[i]).GetEntries())
				{
					// Children fill the points only for counts 1, 2 and 4; any other count leaves
					// all four at (0, 0), and unfilled slots also stay at (0, 0).
					Point[] points = new Point[4];
					if (pathObj.GetChildren().Count == 1)
						points[0] = (Point)pathObj.GetChildren()[0];
					else if (pathObj.GetChildren().Count == 2)
					{
						points[0] = (Point)pathObj.GetChildren()[0];
						points[1] = (Point)pathObj.GetChildren()[1];
					}
					else if (pathObj.GetChildren().Count == 4)
					{
						points[0] = (Point)pathObj.GetChildren()[0];
						points[1] = (Point)pathObj.GetChildren()[1];
						points[2] = (Point)pathObj.GetChildren()[2];
						points[3] = (Point)pathObj.GetChildren()[3];
					}
					// MoveTo reads points[0], LineTo reads points[1], and CurveTo reads points[1]
					// to points[3]; End closes the figure, and other modes are ignored.
					switch (pathObj.GetMode())
					{
						case bif.NodeMode.LineTo: // 线段
							// Scaling is px * areaWidth / divisor + left in integers. With x 333,
							// an area width of 200 and a divisor of 1000, the result is 66 plus
							// left, and the fraction is dropped.
							xPoint = (int)points[1].X * widthOfArea/xPoint2 + leftPoint;
							yPoint = (int)points[1].Y * heightOfArea/yPoint2 + topPoint;
							gp.AddLine(xPoint1, yPoint1, xPoint, yPoint);
							xPoint1 = xPoint;
							yPoint1 = yPoint;
							break;
						case bif.NodeMode.CurveTo:  //曲线
							xPoint = (int)points[1].X * widthOfArea/xPoint2 + leftPoint;
							yPoint = (int)points[1].Y * heightOfArea/yPoint2 + topPoint;
							xPoint3 = (int)points[2].X * widthOfArea/xPoint2 + leftPoint;
							yPoint3 = (int)points[2].Y * heightOfArea/yPoint2 + topPoint;
							xPoint4 = (int)points[3].X * widthOfArea/xPoint2 + leftPoint;
							yPoint4 = (int)points[3].Y * heightOfArea/yPoint2 + topPoint;
							// The curve starts at the current point, uses points[1] and points[2]
							// as control points and ends at points[3], which becomes the new
							// current point.
							gp.AddBezier(xPoint1, yPoint1, xPoint, yPoint, xPoint3, yPoint3, xPoint4, yPoint4);
							xPoint1 = xPoint4;
							yPoint1 = yPoint4;
							break;
						case bif.NodeMode.MoveTo: // 移动到点
							// A new figure starts, and only the current point moves; nothing is
							// drawn until the next LineTo or CurveTo.
							gp.StartFigure();
							xPoint1 =  points[0].X * widthOfArea/xPoint2 + leftPoint;
							yPoint1 =  points[0].Y * heightOfArea/yPoint2 + topPoint;
							break;
						case bif.NodeMode.End: // 最后一个线段结束
							gp.CloseFigure();
							break;
					}
				}
				resultGphs[i] = gp;
			}
			return resultGphs;
		}

		/// <summary>
		/// Anti-aliasing is switched on for drawing, and the previous smoothing mode is restored
		/// after the text.
		/// </summary>
		internal override void Render()
		{
			RectangleF DesignLayoutArea = ShapeData.GetBounds();
			// rc is a copy of the shape's bounds and is passed to GetLinePath as the area to scale
			// into.
			RectangleF rc = new RectangleF(DesignLayoutArea.X, DesignLayoutArea.Y, DesignLayoutArea.Width, DesignLayoutArea.Height);

			SmoothingMode iSave = GraphicsCanvas.imethod_54();
			GraphicsCanvas.imethod_55(SmoothingMode.AntiAlias);

			Pen p = ShapeRenderer.CreatePen(ShapeData.GetOutlineStyle());
			GraphicsPath[] aryGpath = GetLinePath(rc);
			Brush fbrush = null;
			if (aryGpath == null) return;
			int nArrayGPathCnt = aryGpath.Length;
			if (nArrayGPathCnt == 0) return;

			// Each path is filled with a brush built for it from the line style and then stroked
			// with the outline pen, so the outline sits on top. Either step is skipped when its
			// style is none.
			for (int i = 0; i < nArrayGPathCnt; i++)
			{
				if (!ShapeData.GetLineStyle().IsNone())
				{
					fbrush = ShapeRenderer.CreatePathBrush(ShapeData.GetLineStyle(), aryGpath[i]);
					GraphicsCanvas.FillPath(fbrush, aryGpath[i]);
				}
				if (!ShapeData.GetOutlineStyle().IsNone())
					GraphicsCanvas.imethod_18(p, aryGpath[i]);
			} // for()

			// Text is painted after all the paths, so it appears above them.
			base.PaintText();

			// 恢复默认设定
			GraphicsCanvas.imethod_55(iSave);
		}
	}
}


namespace CornerRendering
{
	using ShapeRenderer = Diagram.Rendering2.ShapeRenderer;

	/// <summary>
	/// Draws a five-piece shape: three pieces with plain brushes and two with gradient brushes, all
	/// built by BuildCornerPath. It fills them first, then strokes them, then paints the text.
	/// </summary>
	class CornerShapeRenderer : bjf.ShapeBase
	{
		/// <summary>
		/// Set by every BuildCornerPath call from the shape's options and read straight afterwards,
		/// so the five calls in Render each compute the same values again.
		/// </summary>
		private float topWidth;
		private float topHeight;

		internal CornerShapeRenderer(Graphics2.RenderContext context, float elementWidth, float elementHeight, Diagram.Shape type) : base(context, elementWidth, elementHeight, type)
		{
		}

		internal override void Render()
		{
			float x = ShapeData.GetLeft();
			float y = ShapeData.GetTop();
			float width = ShapeData.GetWidth();
			float height = ShapeData.GetHeight();
			Pen p = ShapeRenderer.CreatePen(ShapeData.GetOutlineStyle());

			// Paths 0 to 2 get plain path brushes, and paths 3 and 4 get gradient brushes built
			// with 0.8f and 0.
			GraphicsPath path = BuildCornerPath(x,y,width,height,0);
			Brush b = ShapeRenderer.CreatePathBrush(ShapeData.GetLineStyle(), path);
			GraphicsPath path1 = BuildCornerPath(x,y,width,height,1);
			Brush b1 =  ShapeRenderer.CreatePathBrush(ShapeData.GetLineStyle(), path1);
			GraphicsPath path2 = BuildCornerPath(x,y,width,height,2);
			Brush b2 =  ShapeRenderer.CreatePathBrush(ShapeData.GetLineStyle(), path2);
			GraphicsPath path3 = BuildCornerPath(x,y,width,height,3);
			Brush b3 =  ShapeRenderer.CreatePathGradientBrush(ShapeData.GetLineStyle(), path3, 0.8f,0);
			GraphicsPath path4 = BuildCornerPath(x,y,width,height,4);
			Brush b4 =  ShapeRenderer.CreatePathGradientBrush(ShapeData.GetLineStyle(), path4, 0.8f,0);

			// All fills come before any outline, so each stroke stays visible over the
			// neighbouring pieces.
			if (!ShapeData.GetLineStyle().IsNone())
			{
				GraphicsCanvas.FillPath(b, path);
				GraphicsCanvas.FillPath(b1, path1);
				GraphicsCanvas.FillPath(b2, path2);
				GraphicsCanvas.FillPath(b3, path3);
				GraphicsCanvas.FillPath(b4, path4);
			}
			if (!ShapeData.GetOutlineStyle().IsNone())
			{
				GraphicsCanvas.imethod_18(p, path);
				GraphicsCanvas.imethod_18(p, path1);
				GraphicsCanvas.imethod_18(p, path2);
				GraphicsCanvas.imethod_18(p, path3);
				GraphicsCanvas.imethod_18(p, path4);
			}

			base.PaintText();

		}

		/// <summary>
		/// Builds the piece chosen by type: 0 to 3 select their own piece, and any other value
		/// gives piece 4. topHeight and topWidth come from the options and from ShapeData's own
		/// size, not from the parameters. With two options the first gives the height and the
		/// second the width; with one option its id (327 or 328) decides which it sets; a missing
		/// value falls back to 5452 or 18753, each divided by 21600.
		/// </summary>
		internal GraphicsPath BuildCornerPath(float x, float y, float width, float height, int type)
		{
			GraphicsPath path = new GraphicsPath();

			if (ShapeData.selection.iil.Count == 2)
			{
				// With two options their ids are not checked; position alone decides which sets
				// the height and which sets the width.
				topHeight = ShapeData.GetHeight() * Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.iil[0]).GetValue()) / 21600;
				topWidth = ShapeData.GetWidth() / 3 * Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.iil[1]).GetValue()) / 21600;
			}
			else if (ShapeData.selection.iil.Count == 1)
			{
				if (((ayg.ShapeOption)ShapeData.selection.iil[0]).GetId() == 327)
					topHeight = ShapeData.GetHeight() * Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.iil[0]).GetValue()) / 21600;
				else
					topHeight = ShapeData.GetHeight() * 5452 / 21600;

				if (((ayg.ShapeOption)ShapeData.selection.iil[0]).GetId() == 328)
					topWidth = ShapeData.GetWidth() / 3 * Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.iil[0]).GetValue()) / 21600;
				else
					topWidth = ShapeData.GetWidth() / 3 * 18753 / 21600;
			}
			else
			{
				// Defaults traced for a shape 90 wide and 100 high: topHeight is 100*5452/21600 ≈
				// 25.24 and topWidth is 30*18753/21600 ≈ 26.05.
				topHeight = ShapeData.GetHeight() * 5452 / 21600;
				topWidth =  ShapeData.GetWidth() / 3 * 18753 / 21600;
			}

			// width1 is the margin from each side: 45 - 26.05 ≈ 18.95 in the example. height2
			// always equals topHeight, and height1 is the rest of the height (about 74.76).
			float width1 = width/2 - topWidth;
			float height1 = height - topHeight;
			float height2 = height - height1;

			if (type == 0)
			{
				// Two open figures. The first is a line along y + height1 between the side margins
				// with a quarter arc at each end. The second runs up the right margin, across y
				// and down the left margin, with arcs at the upper corners. Each arc box is 0.0555
				// of the width wide, so 0.0277 of the width sits between each arc and its margin.
				path.AddArc(x + width1, y + height1, 0.0555f * width, height2/2, 180, 90);
				path.AddLine(x + width1 + 0.0277f * width, y + height1, x + width - 0.0277f * width - width1, y + height1);
				path.AddArc(x + width - 0.0555f * width - width1, y + height1, 0.0555f * width, height2 / 2, -90, 90);
				path.StartFigure();
				path.AddLine(x + width - width1, y + height - 3 * height2 / 4, x + width - width1, y + height2 / 4);
				path.AddArc(x + width - 0.0555f * width - width1, y, 0.0555f * width, height2 / 2, 0, -90);
				path.AddLine(x + width - width1 - 0.0277f * width, y, x + width1 + 0.0277f * width, y);
				path.AddArc(x + width1, y, 0.0555f * width, height2 / 2, 270, -90);
				path.AddLine(x + width1, y + height2 / 4, x + width1, y + height - 3 * height2 / 4);
			}
			else if (type == 1)
			{
				// A closed piece left of the margin. It goes from the left edge at y + height2
				// across to x + width1, down and around two arcs, then back to the left edge
				// through a point 0.125 of the width in, at height2 plus half of height1.
				path.AddLine(x , y + height2, x + width1, y + height2);
				path.AddLine(x + width1, y + height2, x + width1, y + height - 3 * height2 / 4);
				path.AddArc(x + width1, y + height1, 0.0555f * width, height2 / 2, 180, -90);
				path.AddLine(x + width1 + 0.0277f * width, y + height - height2 / 2, x + width1 + 0.1f * width, y + height - height2 / 2);
				path.AddArc(x + width1 + 0.0722f * width, y + height1 + height2/2, 0.0555f * width, height2 / 2, 270, 180);
				path.AddLine(x , y + height, x + 0.125f * width, y + height2 + height1/2);
				path.AddLine(x + 0.125f * width, y + height2 + height1/2 , x , y + height2);
				path.CloseFigure();
			}
			else if (type == 2)
			{
				// Mirror of type 1 on the right side, with the inner point at 0.875 of the width.
				path.AddLine(x + width , y + height2, x + width - width1, y + height2);
				path.AddLine(x + width - width1 , y + height2, x + width - width1 , y + height - 3 * height2 / 4);
				path.AddArc(x + width - 0.0555f * width - width1, y + height1, 0.0555f * width, height2 / 2, 0, 90);
				path.AddArc(x + width - width1 - 0.1277f * width, y + height1 + height2/2, 0.0555f * width, height2 / 2, 270, -180);
				path.AddLine(x + width, y + height, x + 0.875f * width, y + height2 + height1/2);
				path.AddLine(x + 0.875f * width, y + height2 + height1/2 , x + width, y + height2);
				path.CloseFigure();
			}
			else if (type == 3)
			{
				// An open piece made of two arcs, plus a separate two-segment figure at x + width1
				// + 0.1277 of the width; piece 4 mirrors it on the right.
				path.AddArc(x + width1, y + height1, 0.0555f * width, height2 / 2, 270, -180);
				path.AddArc(x + width1 + 0.0722f * width, y + height1 + height2/2, 0.0555f * width, height2 / 2, 270, 90);
				path.StartFigure();
				path.AddLine(x + width1 + 0.1277f * width, y + height - height2 / 4, x + width1 + 0.1277f * width, y + height1);
				path.AddLine(x + width1 + 0.1277f * width, y + height1, x + width1 + 0.0277f * width, y + height1);
				
			}
			else
			{
				path.AddArc(x + width - 0.0555f * width - width1, y + height1, 0.0555f * width, height2 / 2, 270, 180);
				path.AddArc(x + width - width1 - 0.1277f * width, y + height1 + height2/2, 0.0555f * width, height2 / 2, 270, -90);
				path.StartFigure();
				path.AddLine(x + width - width1 - 0.1277f * width, y + height - height2 / 4, x + width - width1 - 0.1277f * width, y + height1);
				path.AddLine(x + width - width1 - 0.1277f * width, y + height1, x + width - width1 - 0.0277f * width, y + height1);
			}
			return path;
		}
	}
}


namespace FrameRendering
{
	using ShapeRenderer = Diagram.Rendering2.ShapeRenderer;

	/// <summary>
	/// Uses the same five-piece layout as CornerShapeRenderer, except that BuildFramePath takes the
	/// width option as 21600 minus its value.
	/// </summary>
	class CornerFrameRenderer : bjf.ShapeBase
	{
		internal CornerFrameRenderer(Graphics2.RenderContext context, float x, float y, Diagram.Shape shape) : base(context, x, y, shape)
		{
		}

		/// <summary>
		/// Computed again on every BuildFramePath call, as in CornerShapeRenderer.
		/// </summary>
		private float topHeight;
		private float topWidth;

		internal override void Render()
		{
			float x = ShapeData.GetLeft();
			float y = ShapeData.GetTop();
			float width = ShapeData.GetWidth();
			float height = ShapeData.GetHeight();
			RectangleF rc = new RectangleF(x, y, width, height);

			GraphicsPath tempPath = new GraphicsPath();
			tempPath.AddRectangle(rc);
			Brush b = ShapeRenderer.CreatePathBrush(ShapeData.GetLineStyle(), tempPath);
			Pen p = ShapeRenderer.CreatePen(ShapeData.GetOutlineStyle());

			// Paths 0 to 2 are filled with plain path brushes and paths 3 and 4 with gradient
			// brushes; all fills come before any outline.
			GraphicsPath path = BuildFramePath(x,y,width,height,0);
			Brush b1 =  ShapeRenderer.CreatePathBrush(ShapeData.GetLineStyle(), path);
			GraphicsPath path1 = BuildFramePath(x,y,width,height,1);
			Brush b2 =  ShapeRenderer.CreatePathBrush(ShapeData.GetLineStyle(), path1);
			GraphicsPath path2 = BuildFramePath(x,y,width,height,2);
			Brush b3 =  ShapeRenderer.CreatePathBrush(ShapeData.GetLineStyle(), path2);
			GraphicsPath path3 = BuildFramePath(x,y,width,height,3);
			Brush b4 =  ShapeRenderer.CreatePathGradientBrush(ShapeData.GetLineStyle(), path3, 0.8f,0);
			GraphicsPath path4 = BuildFramePath(x,y,width,height,4);
			Brush b5 =  ShapeRenderer.CreatePathGradientBrush(ShapeData.GetLineStyle(), path4, 0.8f,0);

			if (!ShapeData.GetLineStyle().IsNone())
			{
				GraphicsCanvas.FillPath(b1, path);
				GraphicsCanvas.FillPath(b2, path1);
				GraphicsCanvas.FillPath(b3, path2);
				GraphicsCanvas.FillPath(b4, path3);
				GraphicsCanvas.FillPath(b5, path4);
			}
			if (!ShapeData.GetOutlineStyle().IsNone())
			{
				GraphicsCanvas.imethod_18(p, path);
				GraphicsCanvas.imethod_18(p, path1);
				GraphicsCanvas.imethod_18(p, path2);
				GraphicsCanvas.imethod_18(p, path3);
				GraphicsCanvas.imethod_18(p, path4);
			}
			base.PaintText();

		}

		internal GraphicsPath BuildFramePath(float x, float y, float width, float height, int type)
		{
			GraphicsPath path = new GraphicsPath();
			if (ShapeData.selection.iil.Count == 2)
			{
				topHeight = ShapeData.GetHeight() * Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.iil[0]).GetValue()) / 21600;
				// The width option counts as 21600 minus its value: 18753 gives 2847, so a shape
				// 90 wide gets topWidth 30*2847/21600 ≈ 3.95 and width1 ≈ 41.05. The defaults
				// below use 18753 directly.
				topWidth = ShapeData.GetWidth() / 3 * Convert.ToSingle(21600 - ((ayg.ShapeOption)ShapeData.selection.iil[1]).GetValue()) / 21600;
			}
			else if (ShapeData.selection.iil.Count == 1)
			{
				if (((ayg.ShapeOption)ShapeData.selection.iil[0]).GetId() == 327)
					topHeight = ShapeData.GetHeight() * Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.iil[0]).GetValue()) / 21600;
				else
					topHeight = ShapeData.GetHeight() * 5452 / 21600;

				// The single-option case applies the same 21600-minus-value rule when the option's
				// id is 328.
				if (((ayg.ShapeOption)ShapeData.selection.iil[0]).GetId() == 328)
					topWidth = ShapeData.GetWidth() / 3 * Convert.ToSingle(21600 - ((ayg.ShapeOption)ShapeData.selection.iil[0]).GetValue()) / 21600;
				else
					topWidth = ShapeData.GetWidth() / 3 * 18753 / 21600;
				
			}
			else
			{
				topHeight = ShapeData.GetHeight() * 5452 / 21600;
				topWidth = ShapeData.GetWidth() / 3 * 18753 / 21600;
			}

			float width1 = width / 2 - topWidth;
			float height1 = height - topHeight;
			float height2 = height - height1;

			// From here on, each piece's geometry matches the same type in BuildCornerPath.
			if (type == 0)
			{
				path.AddArc(x + width1, y + height1, 0.0555f * width, height2 / 2, 180, 90);
				path.AddLine(x + width1 + 0.0277f * width, y + height1, x + width - 0.0277f * width - width1, y + height1);
				path.AddArc(x + width - 0.0555f * width - width1, y + height1, 0.0555f * width, height2 / 2, -90, 90);
				path.StartFigure();
				path.AddLine(x + width - width1, y + height - 3 * height2 / 4, x + width - width1, y + height2 / 4);
				path.AddArc(x + width - 0.0555f * width - width1, y, 0.0555f * width, height2 / 2, 0, -90);
				path.AddLine(x + width - width1 - 0.0277f * width, y, x + width1 + 0.0277f * width, y);
				path.AddArc(x + width1, y, 0.0555f * width, height2 / 2, 270, -90);
				path.AddLine(x + width1, y + height2 / 4, x + width1, y + height - 3 * height2 / 4);
			}
			else if (type == 1)
			{
				path.AddLine(x, y + height2, x + width1, y + height2);
				path.AddLine(x + width1, y + height2, x + width1, y + height - 3 * height2 / 4);
				path.AddArc(x + width1, y + height1, 0.0555f * width, height2 / 2, 180, -90);
				path.AddLine(x + width1 + 0.0277f * width, y + height - height2 / 2, x + width1 + 0.1f * width, y + height - height2 / 2);
				path.AddArc(x + width1 + 0.0722f * width, y + height1 + height2 / 2, 0.0555f * width, height2 / 2, 270, 180);
				path.AddLine(x, y + height, x + 0.125f * width, y + height2 + height1 / 2);
				path.AddLine(x + 0.125f * width, y + height2 + height1 / 2, x, y + height2);
				path.CloseFigure();
			}
			else if (type == 2)
			{
				path.AddLine(x + width, y + height2, x + width - width1, y + height2);
				path.AddLine(x + width - width1, y + height2, x + width - width1, y + height - 3 * height2 / 4);
				path.AddArc(x + width - 0.0555f * width - width1, y + height1, 0.0555f * width, height2 / 2, 0, 90);
				path.AddArc(x + width - width1 - 0.1277f * width, y + height1 + height2 / 2, 0.0555f * width, height2 / 2, 270, -180);
				path.AddLine(x + width, y + height, x + 0.875f * width, y + height2 + height1 / 2);
				path.AddLine(x + 0.875f * width, y + height2 + height1 / 2, x + width, y + height2);
				path.CloseFigure();
			}
			else if (type == 3)
			{
				path.AddArc(x + width1, y + height1, 0.0555f * width, height2 / 2, 270, -180);
				path.AddArc(x + width1 + 0.0722f * width, y + height1 + height2 / 2, 0.0555f * width, height2 / 2, 270, 90);
				path.StartFigure();
				path.AddLine(x + width1 + 0.1277f * width, y + height - height2 / 4, x + width1 + 0.1277f * width, y + height1);
				path.AddLine(x + width1 + 0.1277f * width, y + height1, x + width1 + 0.0277f * width, y + height1);

			}
			else
			{
				path.AddArc(x + width - 0.0555f * width - width1, y + height1, 0.0555f * width, height2 / 2, 270, 180);
				path.AddArc(x + width - width1 - 0.1277f * width, y + height1 + height2 / 2, 0.0555f * width, height2 / 2, 270, -90);
				path.StartFigure();
				path.AddLine(x + width - width1 - 0.1277f * width, y + height - height2 / 4, x + width - width1 - 0.1277f * width, y + height1);
				path.AddLine(x + width - width1 - 0.1277f * width, y + height1, x + width - width1 - 0.0277f * width, y + height1);
			}
			return path;
		}
	}
}
