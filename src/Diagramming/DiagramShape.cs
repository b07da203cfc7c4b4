/*
 * Holds one diagram shape (position, size, rotation, stroke, text and children) and paints it
 * through a two-level dispatch, keeping two cached rectangles derived from its geometry. Render
 * first checks flag 1208. It then fills the layout rectangle if it is not cached, optionally
 * shifts the shape with AlignToLayoutBounds, resets the render context, and picks a static
 * ElementPainter method by ShapeKind and, for kind 30, by SubKind. Kind 0 is a group whose
 * Children are rendered in turn, either recursively or by drawing a child's metafile as an image.
 * ComputeLayoutBounds and ComputeDrawBounds walk the same kind and sub-kind table, either padding
 * Bounds() by the stroke width or taking a DiagramRenderer measure. Both can raise the width or
 * height of very small shapes as a side effect.
 */
namespace Diagramming
{
	using System;
	using System.Collections;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using App.Diagrams.Rendering;
	using App.Drawing;

	internal partial class DiagramShape : vg.ChartRenderJobBase
	{
		private bv.Page2 page;
		/// <summary>
		/// Top-level selector that Render, ComputeLayoutBounds and ComputeDrawBounds switch on; the
		/// shown constructor forwards its argument to another constructor together with a null
		/// page.
		/// </summary>
		private caw.ShapeType kind;
		/// <summary>
		/// Second-level selector, read by the switches only when the kind is 30, except in HasArea,
		/// which tests it for every kind.
		/// </summary>
		private xm.ControlSize subKind;
		private bool visible;
		private agw.Workbook2 pen;
		private Spreadsheet3.Sheet fill;
		private Lists2.EntryList2 format;
		/// <summary>
		/// The shape rectangle that Bounds() returns as (left, top, width, height). The bounds
		/// computations add to width and height directly for tiny shapes, so these fields can
		/// change during a bounds query.
		/// </summary>
		private float width, height, left, top;
		/// <summary>
		/// Kept between 0 and 360 inclusive by SetRotation. Both bounds computations treat any
		/// value above 0, including 360, as rotated, and some sub-kinds also count 180 as
		/// unrotated.
		/// </summary>
		private int rotation;
		private Fill.FillStyle style;
		/// <summary>
		/// Its Width() sets the padding in the bounds computations and, for sub-kinds 20 and 32,
		/// picks the measuring helper. It is read without a null check, so it must be set before
		/// bounds are computed for any branch that uses it.
		/// </summary>
		private ape.ConnectorStyle stroke;
		private System.Drawing.Font font;
		private System.Drawing.Color color;
		private Shapes8.TextAlignment startArrow, endArrow;
		private axe.Geometry6 layout;
		private Fills4.BorderStyle2 shadow;
		private int layer;
		private bool marked;
		private Layout4.Margins2 matrix;
		/// <summary>
		/// Written by ComputeLayoutBounds for sub-kinds 33 to 40 only; for every other sub-kind and
		/// kind it keeps whatever value it had before.
		/// </summary>
		private RectangleF labelBounds;
		private GraphicsPath path;
		private string text;
		private ArrayList labels;
		private System.Drawing.PointF anchor;
		private adh.CheckState data;
		private System.Collections.IList handles;
		private System.Collections.IList points;
		private string tag;
		private int index;
		private bool isGrouped;
		private bool isFlipped;
		public int ZOrder;
		/// <summary>
		/// Members of a group. Render for kind 0 reads Count without a null check and casts every
		/// element to DiagramShape, so a rendered group needs a non-null list holding only shapes.
		/// </summary>
		public ArrayList Children;
		public DiagramShape Owner;
		/// <summary>
		/// IsPortrait lets sub-kinds 20 and 32 swap width and height at rotation 90 or 270.
		/// IsMetafile makes a parent group draw this shape's Metafile as an image instead of
		/// calling its Render.
		/// </summary>
		public bool IsPortrait, IsMetafile, IsSelected;
		/// <summary>
		/// Read when this shape is a child of a rendered group and IsMetafile is true; it must then
		/// be non-null, because it is converted without a check.
		/// </summary>
		public bpr.ChartModel2 Metafile;
		public bwf.DrawingObject Theme;
		public System.Drawing.PointF Location;
		public System.Drawing.PointF Offset;
		/// <summary>
		/// Cached rectangles, layoutBounds guarded by boundsValid and drawBounds by drawBoundsValid.
		/// Writing to them from outside neither marks them valid nor invalid.
		/// </summary>
		internal System.Drawing.RectangleF drawBounds, layoutBounds;
		/// <summary>
		/// ComputeLayoutBounds sets this to true at its end, and nothing here sets it back. The
		/// layout rectangle is therefore computed at most once, unless flag 1212 makes the
		/// computation return before reaching that point.
		/// </summary>
		private bool boundsValid;
		/// <summary>
		/// Set to true by ComputeDrawBounds, and there only when flag 1220 is on.
		/// </summary>
		private bool drawBoundsValid;
		public Collections8.ArgumentList extra;
		/// <summary>
		/// Render target used by Paint. SetContext must supply one before Paint, since Render calls
		/// Reset on it once flag 1208 passes.
		/// </summary>
		private Graphics2.RenderContext context;

		internal void SetVisible(bool value) {
			this.visible = value;
		}
		internal void SetPen(agw.Workbook2 value) {
			this.pen = value;
		}
		internal void SetFill(Spreadsheet3.Sheet value) {
			this.fill = value;
		}
		internal Lists2.EntryList2 GetFormat() {
			return this.format;
		}
		internal void SetFormat(Lists2.EntryList2 value) {
			this.format = value;
		}
		internal Layout4.Margins2 GetMatrix() {
			return this.matrix;
		}
		internal void SetMatrix(Layout4.Margins2 value) {
			this.matrix = value;
		}
		/// <summary>
		/// This is filled only as a side effect of ComputeLayoutBounds for sub-kinds 33 to 40, so
		/// reading it before any layout query returns the value it had before.
		/// </summary>
		internal RectangleF GetLabelBounds() {
			return this.labelBounds;
		}
		internal void SetPath(System.Drawing.Drawing2D.GraphicsPath value) {
			this.path = value;
		}

		/// <summary>
		/// Chains to a constructor taking a page and a kind, passing null as the page.
		/// </summary>
		public DiagramShape(caw.ShapeType shapeKind) : this((bv.Page2)null, shapeKind) {
		}

		public caw.ShapeType ShapeKind() {
			return this.kind;
		}
		public xm.ControlSize SubKind() {
			return this.subKind;
		}
		public void SetSubKind(xm.ControlSize value) {
			this.subKind = value;
		}
		public float Width() {
			return this.width;
		}
		public void SetWidth(float value) {
			this.width = value;
		}
		public float Height() {
			return this.height;
		}
		public void SetHeight(float value) {
			this.height = value;
		}
		public float Left() {
			return this.left;
		}
		public void SetLeft(float value) {
			this.left = value;
		}
		public float Top() {
			return this.top;
		}
		public void SetTop(float value) {
			this.top = value;
		}
		public int Rotation() {
			return this.rotation;
		}
		/// <summary>
		/// Folds the value into 0 to 360. For example, -90 gives 360 + (-90) = 270, 450 gives 90
		/// and 720 gives 0. The value -360 gives 360 + 0 = 360, and 360 itself is kept, so both
		/// ends of the range can occur. Taking the remainder first keeps int.MinValue from
		/// overflowing: it gives 360 - 128 = 232.
		/// </summary>
		public void SetRotation(int value) {
			if (value < 0)
				rotation = 360 + value%360;
			else if (value > 360)
				rotation = value%360;
			else
				rotation = value;
		}
		/// <summary>
		/// Built fresh from the four fields on every call. The bounds computations start from it
		/// and then pad it or replace it.
		/// </summary>
		public RectangleF Bounds() {
			return new RectangleF(this.left, this.top, this.width, this.height);
		}
		public Fill.FillStyle Style() {
			return this.style;
		}
		public ape.ConnectorStyle Stroke() {
			return this.stroke;
		}
		public System.Drawing.Font Font() {
			return this.font;
		}
		public void SetFont(System.Drawing.Font value) {
			this.font = value;
		}
		public System.Drawing.Color Color() {
			return this.color;
		}
		public void SetColor(System.Drawing.Color value) {
			this.color = value;
		}
		public Shapes8.TextAlignment StartArrow() {
			return this.startArrow;
		}

		public void SetStartArrow(Shapes8.TextAlignment value)
		{
			this.startArrow = value;
		}
		public Shapes8.TextAlignment EndArrow() {
			return this.endArrow;
		}
		public void SetEndArrow(Shapes8.TextAlignment value) {
			this.endArrow = value;
		}
		public axe.Geometry6 Layout() {
			return this.layout;
		}

		public Fills4.BorderStyle2 Shadow()
		{
			return this.shadow;
		}

		public void SetShadow(Fills4.BorderStyle2 value) {
			this.shadow = value;
		}

		public int Layer()
		{
			return this.layer;
		}
		public void SetLayer(int value) {
			this.layer = value;
		}
		public string Text() {
			return this.text;
		}
		public void SetText(string value) {
			this.text = value;
		}

		/// <summary>
		/// Returns the stored list itself rather than a copy, so changes made by callers affect
		/// this shape.
		/// </summary>
		public ArrayList Labels()
		{
			return this.labels;
		}
		public adh.CheckState Data()
		{
			return this.data;
		}
		public void SetData(adh.CheckState value) {
			this.data = value;
		}
		public System.Collections.IList Handles() {
			return handles;
		}
		public int Index() {
			return index;
		}
		public System.Collections.IList Points()
		{
			return this.points;
		}

		public void SetPoints(System.Collections.IList value)
		{
			this.points = value;
		}
		public string Tag() {
			return this.tag;
		}
		public void SetTag(string value) {
			this.tag = value;
		}
		public bool IsGrouped() {
			return this.isGrouped;
		}
		public void SetIsGrouped(bool value) {
			this.isGrouped = value;
		}
		public bool IsFlipped()
		{
			return this.isFlipped;
		}
		public void SetIsFlipped(bool value)
		{
			this.isFlipped = value;
		}
		/// <summary>
		/// Layout bounds are computed once, then boundsValid is set; draw bounds have their own
		/// drawBoundsValid flag. Setters such as SetWidth or SetLeft do not clear either flag.
		/// </summary>
		internal System.Drawing.RectangleF GetLayoutBounds() {
			// When flag 1212 is on, ComputeLayoutBounds returns at once and leaves boundsValid
			// false. This method then returns the stored layoutBounds as it stands, whether empty
			// or written from outside.
			if (!this.boundsValid)
				ComputeLayoutBounds();
			return this.layoutBounds;
		}
		/// <summary>
		/// Recomputes only while drawBoundsValid is false, and ComputeDrawBounds itself works only
		/// under flag 1220. Otherwise the stored drawBounds comes back unchanged, which is an empty
		/// rectangle if nothing has set it.
		/// </summary>
		internal System.Drawing.RectangleF GetDrawBounds () {
			if (!this.drawBoundsValid)
				this.ComputeDrawBounds();
			return this.drawBounds;
		}
		/// <summary>
		/// Does nothing unless flag 1208 is on. Paint passes align as true and a group passes false
		/// to its children, so only a shape painted directly is shifted by AlignToLayoutBounds.
		/// </summary>
		public virtual void Render(Graphics2.RenderContext renderContext, bool align) {
			if (!Config2.FeatureFlags.atbg (1208)) {
				return;
			}
			// The cache is filled before alignment because AlignToLayoutBounds reads layoutBounds
			// and shifts it in place.
			if (!this.boundsValid)
				ComputeLayoutBounds();
			if (align) {
				AlignToLayoutBounds();
			}
			// Reset runs before every dispatch, including kinds and sub-kinds that match no case
			// and so draw nothing.
			renderContext.Reset();
			// Kinds without a case here, for example 4, 5, 9 or 10, are still measured by
			// ComputeLayoutBounds but are not painted.
			switch (ShapeKind()) {
				case (caw.ShapeType)30: 
					// Sub-kinds with an empty case, and values not listed, draw nothing. Some
					// painters serve several sub-kinds: DrawArrowCap for 20 and 32, DrawRectangleShape for 1 and 109,
					// DrawDiamondShape for 4 and 110, DrawNotchedBannerShape for 9 and 117, DrawTriangleShape for 5 and 127, DrawRoundedRectangleShape for 2 and
					// 176. Sub-kind 120 uses the same frame painter as kind 3.
					switch (SubKind()) {
						// Sub-kinds 2049 to 2076 form a contiguous block with one painter each.
						// ComputeLayoutBounds has no case for them, so they get the default
						// half-stroke padding.
						case (xm.ControlSize)2049: 
							ElementPainter.DrawHexagonPathBuilder(renderContext, this);
							break;
						case (xm.ControlSize)2050: 
							ElementPainter.DrawDecagonShape(renderContext, this);
							break;
						case (xm.ControlSize)2051: 
							ElementPainter.DrawDodecagonShape(renderContext, this);
							break;
						case (xm.ControlSize)2052: 
							ElementPainter.DrawHexagonShape2(renderContext, this);
							break;
						case (xm.ControlSize)2053: 
							ElementPainter.DrawHeptagonShape(renderContext, this);
							break;
						case (xm.ControlSize)2054: 
							ElementPainter.DrawStar10Shape(renderContext, this);
							break;
						case (xm.ControlSize)2055: 
							ElementPainter.DrawStar12Shape(renderContext, this);
							break;
						case (xm.ControlSize)2056: 
							ElementPainter.DrawSimpleCornerShapeBuilder(renderContext, this);
							break;
						case (xm.ControlSize)2057: 
							ElementPainter.DrawCutCornerShapeBuilder(renderContext, this);
							break;
						case (xm.ControlSize)2058: 
							ElementPainter.DrawRoundedRectangleShape3(renderContext, this);
							break;
						case (xm.ControlSize)2059: 
							ElementPainter.DrawCornerShapeBuilder(renderContext, this);
							break;
						case (xm.ControlSize)2060: 
							ElementPainter.DrawCutCornerShape(renderContext, this);
							break;
						case (xm.ControlSize)2061: 
							ElementPainter.DrawMultiCornerShape(renderContext, this);
							break;
						case (xm.ControlSize)2062: 
							ElementPainter.DrawBevelShape(renderContext, this);
							break;
						case (xm.ControlSize)2063: 
							ElementPainter.DrawLabelOutline(renderContext, this);
							break;
						case (xm.ControlSize)2064: 
							ElementPainter.DrawPieSliceShape(renderContext, this);
							break;
						case (xm.ControlSize)2065: 
							ElementPainter.DrawFramePathBuilder(renderContext, this);
							break;
						case (xm.ControlSize)2066: 
							ElementPainter.DrawPolygonPathBuilder(renderContext, this);
							break;
						case (xm.ControlSize)2067: 
							ElementPainter.DrawBevelRectShape(renderContext, this);
							break;
						case (xm.ControlSize)2068: 
							ElementPainter.DrawCutCornerShape2(renderContext, this);
							break;
						case (xm.ControlSize)2069: 
							ElementPainter.DrawPieShape2(renderContext, this);
							break;
						case (xm.ControlSize)2070: 
							ElementPainter.DrawCloudShape(renderContext, this);
							break;
						case (xm.ControlSize)2071: 
							ElementPainter.DrawCrossOutline(renderContext, this);
							break;
						case (xm.ControlSize)2072: 
							ElementPainter.DrawMathMinusShape(renderContext, this);
							break;
						case (xm.ControlSize)2073: 
							ElementPainter.DrawCrossShape(renderContext, this);
							break;
						case (xm.ControlSize)2074: 
							ElementPainter.DrawStackedBarShape(renderContext, this);
							break;
						case (xm.ControlSize)2075: 
							ElementPainter.DrawEqualShape(renderContext, this);
							break;
						case (xm.ControlSize)2076: 
							ElementPainter.DrawNotchedOutline(renderContext, this);
							break;
						// ComputeLayoutBounds raises a zero width or height of this sub-kind to 1.
						// HasArea, with flag 1216 off, adds 1 to both on every call.
						case (xm.ControlSize)0: 
							ElementPainter.DrawPathShape(renderContext, this);
							break;
						case (xm.ControlSize)1: 
							ElementPainter.DrawRectangleShape(renderContext, this);
							break;
						case (xm.ControlSize)2: 
							ElementPainter.DrawRoundedRectangleShape(renderContext, this);
							break;
						// Sub-kind 3 draws nothing here, although the bounds computations still
						// give it the default half-stroke padding.
						case (xm.ControlSize)3: 
							break;
						case (xm.ControlSize)4: 
							ElementPainter.DrawDiamondShape(renderContext, this);
							break;
						case (xm.ControlSize)5: 
							ElementPainter.DrawTriangleShape(renderContext, this);
							break;
						case (xm.ControlSize)6: 
							ElementPainter.DrawTriangleShape2(renderContext, this);
							break;
						case (xm.ControlSize)7: 
							ElementPainter.DrawTabShape(renderContext, this);
							break;
						case (xm.ControlSize)8: 
							ElementPainter.DrawRoundedRectangleShape2(renderContext, this);
							break;
						case (xm.ControlSize)9: 
							ElementPainter.DrawNotchedBannerShape(renderContext, this);
							break;
						case (xm.ControlSize)10: 
							ElementPainter.DrawChamferedRectangleShape(renderContext, this);
							break;
						case (xm.ControlSize)11: 
							ElementPainter.DrawCornerCutFrameShape(renderContext, this);
							break;
						case (xm.ControlSize)12: 
							ElementPainter.DrawPolygonStarShape(renderContext, this);
							break;
						case (xm.ControlSize)13: 
							ElementPainter.DrawTabShape2(renderContext, this);
							break;
						case (xm.ControlSize)14: 
							break;
						case (xm.ControlSize)15: 
							ElementPainter.DrawPentagonShape2(renderContext, this);
							break;
						case (xm.ControlSize)16: 
							ElementPainter.DrawBevelShape2(renderContext, this);
							break;
						case (xm.ControlSize)17: 
							break;
						case (xm.ControlSize)18: 
							break;
						case (xm.ControlSize)19: 
							ElementPainter.DrawPieShape(renderContext, this);
							break;
						// The bounds computations treat 20 and 32 identically as well, choosing
						// ComputeLabelBounds or ComputeConnectorPoints by stroke width.
						case (xm.ControlSize)20: 
							ElementPainter.DrawArrowCap(renderContext, this);
							break;
						case (xm.ControlSize)21: 
							ElementPainter.DrawRoundedRectangleShape4(renderContext, this);
							break;
						case (xm.ControlSize)22: 
							ElementPainter.DrawCylinderShape(renderContext, this);
							break;
						case (xm.ControlSize)23: 
							ElementPainter.DrawEllipseRingShape(renderContext, this);
							break;
						case (xm.ControlSize)27: 
							break;
						case (xm.ControlSize)28: 
							break;
						case (xm.ControlSize)32: 
							ElementPainter.DrawArrowCap(renderContext, this);
							break;
						// Sub-kinds 33 to 36 use separate painters here but are grouped in the
						// bounds code, where rotation decides between a rotated measure and a
						// glyph measure.
						case (xm.ControlSize)33: 
							ElementPainter.DrawRectangleRenderer(renderContext, this);
							break;
						case (xm.ControlSize)34: 
							ElementPainter.DrawOverlayRenderer(renderContext, this);
							break;
						case (xm.ControlSize)35: 
							ElementPainter.DrawTwoValueShapeOverlay(renderContext, this);
							break;
						case (xm.ControlSize)36: 
							ElementPainter.DrawThreeValueShapeOverlay(renderContext, this);
							break;
						// Sub-kinds 37 and 40 paint nothing, yet ComputeLayoutBounds still
						// measures them with the 37 to 40 rules and writes labelBounds.
						case (xm.ControlSize)37: 
							break;
						case (xm.ControlSize)38: 
							ElementPainter.DrawDashedOutline(renderContext, this);
							break;
						case (xm.ControlSize)39: 
							ElementPainter.DrawOutlineRectangleLayer(renderContext, this);
							break;
						case (xm.ControlSize)40: 
							break;
						case (xm.ControlSize)41: 
							break;
						// Sub-kinds 42 to 46 pair with 48 to 52 in the bounds code (42 with 48, 43
						// with 49, and so on). Each pair shares one DiagramRenderer measure while
						// painting differently here.
						case (xm.ControlSize)42: 
							ElementPainter.DrawWedgeRenderer(renderContext, this);
							break;
						case (xm.ControlSize)43: 
							ElementPainter.DrawLinearBevelShape(renderContext, this);
							break;
						case (xm.ControlSize)44: 
							ElementPainter.DrawFilledBoxRenderer(renderContext, this);
							break;
						case (xm.ControlSize)45: 
							ElementPainter.DrawChevronRenderer(renderContext, this);
							break;
						case (xm.ControlSize)46: 
							ElementPainter.DrawFilledFrameRenderer(renderContext, this);
							break;
						case (xm.ControlSize)47: 
							break;
						case (xm.ControlSize)48: 
							ElementPainter.DrawZigzagShape(renderContext, this);
							break;
						case (xm.ControlSize)49: 
							ElementPainter.DrawMultiZigzagShape(renderContext, this);
							break;
						case (xm.ControlSize)50: 
							ElementPainter.DrawMarkerShape(renderContext, this);
							break;
						case (xm.ControlSize)51: 
							ElementPainter.DrawBracketShape2(renderContext, this);
							break;
						case (xm.ControlSize)52: 
							ElementPainter.DrawOutlineRenderer(renderContext, this);
							break;
						case (xm.ControlSize)53: 
							ElementPainter.DrawOutlineTabShape(renderContext, this);
							break;
						case (xm.ControlSize)54: 
							ElementPainter.DrawFlatTabShape(renderContext, this);
							break;
						case (xm.ControlSize)55: 
							ElementPainter.DrawHexagonShape(renderContext, this);
							break;
						case (xm.ControlSize)56: 
							ElementPainter.DrawPentagonShape(renderContext, this);
							break;
						case (xm.ControlSize)57: 
							ElementPainter.DrawOverlayRenderer2(renderContext, this);
							break;
						case (xm.ControlSize)58: 
							ElementPainter.DrawOctagonShape(renderContext, this);
							break;
						case (xm.ControlSize)59: 
							ElementPainter.DrawStar16Shape(renderContext, this);
							break;
						case (xm.ControlSize)60: 
							ElementPainter.DrawStar32Shape(renderContext, this);
							break;
						// Sub-kinds 61 to 63 share ComputeEllipseBounds in both bounds
						// computations, though each has its own painter.
						case (xm.ControlSize)61: 
							ElementPainter.DrawCalloutShape(renderContext, this);
							break;
						case (xm.ControlSize)62: 
							ElementPainter.DrawCalloutShape4(renderContext, this);
							break;
						case (xm.ControlSize)63: 
							ElementPainter.DrawShapePainter2(renderContext, this);
							break;
						case (xm.ControlSize)64: 
							ElementPainter.DrawBezierTabShape(renderContext, this);
							break;
						case (xm.ControlSize)65: 
							ElementPainter.DrawArrowShapePainter(renderContext, this);
							break;
						case (xm.ControlSize)66: 
							ElementPainter.DrawCalloutArrowPath(renderContext, this);
							break;
						case (xm.ControlSize)67: 
							ElementPainter.DrawCalloutShape2(renderContext, this);
							break;
						case (xm.ControlSize)68: 
							ElementPainter.DrawSevenPointShapePath(renderContext, this);
							break;
						case (xm.ControlSize)69: 
							ElementPainter.DrawThickArrowPath(renderContext, this);
							break;
						case (xm.ControlSize)70: 
							ElementPainter.DrawTenPointShapePath(renderContext, this);
							break;
						case (xm.ControlSize)71: 
							ElementPainter.DrawCalloutShape3(renderContext, this);
							break;
						case (xm.ControlSize)72: 
							ElementPainter.DrawBadgeShape(renderContext, this);
							break;
						case (xm.ControlSize)73: 
							ElementPainter.DrawLightningShape(renderContext, this);
							break;
						case (xm.ControlSize)74: 
							ElementPainter.DrawSegmentPathPainter(renderContext, this);
							break;
						case (xm.ControlSize)75: 
							break;
						case (xm.ControlSize)76: 
							ElementPainter.DrawCrossArrowShape(renderContext, this);
							break;
						case (xm.ControlSize)77: 
							ElementPainter.DrawNotchedArrowPath(renderContext, this);
							break;
						case (xm.ControlSize)78: 
							ElementPainter.DrawPentagonArrowShape(renderContext, this);
							break;
						case (xm.ControlSize)79: 
							ElementPainter.DrawNotchedArrowShape(renderContext, this);
							break;
						case (xm.ControlSize)80: 
							ElementPainter.DrawArrowShape2(renderContext, this);
							break;
						case (xm.ControlSize)81: 
							ElementPainter.DrawCrossArrowPath(renderContext, this);
							break;
						case (xm.ControlSize)82: 
							break;
						case (xm.ControlSize)83: 
							ElementPainter.DrawCrossShape3(renderContext, this);
							break;
						case (xm.ControlSize)84: 
							ElementPainter.DrawBevelFrame(renderContext, this);
							break;
						case (xm.ControlSize)85: 
							ElementPainter.DrawGradientShape(renderContext, this);
							break;
						case (xm.ControlSize)86: 
							ElementPainter.DrawGaugeShape(renderContext, this);
							break;
						case (xm.ControlSize)87: 
							ElementPainter.DrawBracketShape(renderContext, this);
							break;
						case (xm.ControlSize)88: 
							ElementPainter.DrawCylinderShape2(renderContext, this);
							break;
						case (xm.ControlSize)89: 
							ElementPainter.DrawTabbedRectangleShape(renderContext, this);
							break;
						case (xm.ControlSize)90: 
							ElementPainter.DrawNotchedPolygonShape(renderContext, this);
							break;
						case (xm.ControlSize)91: 
							ElementPainter.DrawArcCornerShape(renderContext, this);
							break;
						case (xm.ControlSize)92: 
							ElementPainter.DrawStar24Shape(renderContext, this);
							break;
						case (xm.ControlSize)93: 
							ElementPainter.DrawBatteryIcon(renderContext, this);
							break;
						case (xm.ControlSize)94: 
							ElementPainter.DrawArrowShape(renderContext, this);
							break;
						case (xm.ControlSize)95: 
							ElementPainter.DrawBlockArcShape(renderContext, this);
							break;
						case (xm.ControlSize)96: 
							ElementPainter.DrawDialGauge(renderContext, this);
							break;
						case (xm.ControlSize)97: 
							ElementPainter.DrawRoundedCornerShape(renderContext, this);
							break;
						case (xm.ControlSize)98: 
							ElementPainter.DrawRoundedTabShape(renderContext, this);
							break;
						case (xm.ControlSize)99: 
							ElementPainter.DrawPathOverlayPainter(renderContext, this);
							break;
						case (xm.ControlSize)100: 
							break;
						case (xm.ControlSize)101: 
							ElementPainter.DrawFrameOutline(renderContext, this);
							break;
						case (xm.ControlSize)102: 
							ElementPainter.DrawRouteGraphLayer(renderContext, this);
							break;
						case (xm.ControlSize)103: 
							ElementPainter.DrawGraphPathLayer(renderContext, this);
							break;
						case (xm.ControlSize)104: 
							ElementPainter.DrawShapeDrawer(renderContext, this);
							break;
						case (xm.ControlSize)105: 
							ElementPainter.DrawChartSeriesPainter(renderContext, this);
							break;
						// Sub-kind 106 is measured by ComputeCornerBounds rather than by the
						// default padding.
						case (xm.ControlSize)106: 
							ElementPainter.DrawZoneOverlayRenderer(renderContext, this);
							break;
						case (xm.ControlSize)107: 
							break;
						case (xm.ControlSize)108: 
							break;
						case (xm.ControlSize)109: 
							ElementPainter.DrawRectangleShape(renderContext, this);
							break;
						case (xm.ControlSize)110: 
							ElementPainter.DrawDiamondShape(renderContext, this);
							break;
						case (xm.ControlSize)111: 
							ElementPainter.DrawSlantShape(renderContext, this);
							break;
						case (xm.ControlSize)112: 
							ElementPainter.DrawDividedRectangleShape(renderContext, this);
							break;
						case (xm.ControlSize)113: 
							ElementPainter.DrawGridBoxPainter(renderContext, this);
							break;
						case (xm.ControlSize)114: 
							ElementPainter.DrawCurvedFlagPathBuilder(renderContext, this);
							break;
						case (xm.ControlSize)115: 
							ElementPainter.DrawButtonPainter(renderContext, this);
							break;
						case (xm.ControlSize)116: 
							ElementPainter.DrawWaveShape(renderContext, this);
							break;
						case (xm.ControlSize)117: 
							ElementPainter.DrawNotchedBannerShape(renderContext, this);
							break;
						case (xm.ControlSize)118: 
							ElementPainter.DrawQuadPathBuilder(renderContext, this);
							break;
						case (xm.ControlSize)119: 
							ElementPainter.DrawTrapezoidPathBuilder(renderContext, this);
							break;
						case (xm.ControlSize)120: 
							ElementPainter.DrawFieldFrame(renderContext, this);
							break;
						case (xm.ControlSize)121: 
							ElementPainter.DrawTagShape(renderContext, this);
							break;
						case (xm.ControlSize)122: 
							ElementPainter.DrawCanShape(renderContext, this);
							break;
						case (xm.ControlSize)123: 
							ElementPainter.DrawAsteriskShape(renderContext, this);
							break;
						case (xm.ControlSize)124: 
							ElementPainter.DrawDiamondWithCrossShape(renderContext, this);
							break;
						case (xm.ControlSize)125: 
							ElementPainter.DrawQuadShape(renderContext, this);
							break;
						case (xm.ControlSize)126: 
							ElementPainter.DrawDiamondShape2(renderContext, this);
							break;
						case (xm.ControlSize)127: 
							ElementPainter.DrawTriangleShape(renderContext, this);
							break;
						case (xm.ControlSize)128: 
							ElementPainter.DrawTrianglePathBuilder(renderContext, this);
							break;
						case (xm.ControlSize)129: 
							break;
						case (xm.ControlSize)130: 
							ElementPainter.DrawScrollShape(renderContext, this);
							break;
						case (xm.ControlSize)131: 
							ElementPainter.DrawCurvedArrowShape(renderContext, this);
							break;
						case (xm.ControlSize)132: 
							ElementPainter.DrawScrollPainter(renderContext, this);
							break;
						case (xm.ControlSize)133: 
							ElementPainter.DrawRoundedTabPainter(renderContext, this);
							break;
						case (xm.ControlSize)134: 
							ElementPainter.DrawNotchedTabPathBuilder(renderContext, this);
							break;
						case (xm.ControlSize)135: 
							ElementPainter.DrawTabShape3(renderContext, this);
							break;
						case (xm.ControlSize)176: 
							ElementPainter.DrawRoundedRectangleShape(renderContext, this);
							break;
						case (xm.ControlSize)177: 
							ElementPainter.DrawPentagonPathBuilder(renderContext, this);
							break;
						// Sub-kinds 178 and 180 share ComputeTopBounds in both bounds
						// computations. Sub-kind 179, between them, paints nothing and falls to
						// the default padding.
						case (xm.ControlSize)178: 
							ElementPainter.DrawBarRenderer(renderContext, this);
							break;
						case (xm.ControlSize)179: 
							break;
						case (xm.ControlSize)180: 
							ElementPainter.DrawTwoEdgeShape(renderContext, this);
							break;
						case (xm.ControlSize)181: 
							break;
						case (xm.ControlSize)182: 
							ElementPainter.DrawRoundedTabRectangleShape(renderContext, this);
							break;
						case (xm.ControlSize)183: 
							ElementPainter.DrawTextOutline(renderContext, this);
							break;
						case (xm.ControlSize)184: 
							ElementPainter.DrawWarpedTextShape(renderContext, this);
							break;
						case (xm.ControlSize)185: 
							ElementPainter.DrawCornerRoundPainter(renderContext, this);
							break;
						case (xm.ControlSize)186: 
							ElementPainter.DrawScallopFramePainter(renderContext, this);
							break;
						case (xm.ControlSize)187: 
							ElementPainter.DrawCrossShape2(renderContext, this);
							break;
						case (xm.ControlSize)188: 
							ElementPainter.DrawBracketShape3(renderContext, this);
							break;
						// Unlisted sub-kinds also paint nothing, for example 24 to 26, 29 to 31 or
						// 136 to 175.
						default:
							break;
					}
					break;
				// Children are visited in list order and rendered with align false, so no child is
				// moved. The group itself draws no outline.
				case (caw.ShapeType)0: 
					for (int i = 0; i < Children.Count; i++) {
						DiagramShape child = (DiagramShape)Children[i];
						if (child.IsMetafile) {
							// The metafile is written into a memory stream as EMF and loaded back
							// as an Image. The stream and the image are both released after each
							// child is drawn.
							System.IO.MemoryStream stream = new System.IO.MemoryStream();
							bpr.ChartModel2 model = child.Metafile;
							model.ConvertToInstanceOfExcelBmpApp(stream, System.Drawing.Imaging.ImageFormat.Emf);
							System.Drawing.Image image = System.Drawing.Image.FromStream(stream);
							// The source rectangle starts at -1,-1 and is one pixel larger than
							// the image in each direction; for a 200 by 100 image it is
							// (-1,-1,201,101).
							System.Drawing.RectangleF source = new System.Drawing.RectangleF(- 1f, - 1f, image.Width + 1, image.Height + 1);
							System.Drawing.RectangleF target = child.Bounds();
							// Positions of 2 or less are raised to 2 on each axis independently. A
							// child at (0,40) is drawn at (2,40), and one at (2.5,1) is drawn at
							// (2.5,2). Width and height are left unchanged.
							if (target.X <= 2f)
								target.X = 2f;
							if (target.Y <= 2f)
								target.Y = 2f;
							renderContext.imethod_14(image, target, source, System.Drawing.GraphicsUnit.Pixel);
							stream.Close();
							image.Dispose();
						} else child.Render(renderContext, false);
					}
					break;
				case (caw.ShapeType)1: 
					ElementPainter.DrawConnectorEnds(renderContext, this);
					break;
				case (caw.ShapeType)2: 
					ElementPainter.DrawShapePainter(renderContext, this);
					break;
				case (caw.ShapeType)3: 
					ElementPainter.DrawFieldFrame(renderContext, this);
					break;
				case (caw.ShapeType)6: 
					ElementPainter.DrawGuardedShapePainter(renderContext, this);
					break;
				case (caw.ShapeType)7: 
					ElementPainter.DrawRaisedBorder(renderContext, this);
					break;
				case (caw.ShapeType)8: 
					ElementPainter.DrawImageWithBorder(renderContext, this);
					break;
				case (caw.ShapeType)11: 
					ElementPainter.DrawCheckBox(renderContext, this);
					break;
				case (caw.ShapeType)12: 
					ElementPainter.DrawRadioButton(renderContext, this);
					break;
				case (caw.ShapeType)14: 
					ElementPainter.DrawCaptionBox(renderContext, this);
					break;
				case (caw.ShapeType)18: 
					ElementPainter.DrawListWithScrollBar(renderContext, this);
					break;
				case (caw.ShapeType)19: 
					ElementPainter.DrawTabHeader(renderContext, this);
					break;
				case (caw.ShapeType)20: 
					ElementPainter.DrawScrollBar(renderContext, this);
					break;
				case (caw.ShapeType)24: 
					ElementPainter.DrawEmbeddedImage(renderContext, this);
					break;
				case (caw.ShapeType)25: 
					ElementPainter.DrawArrowLine(renderContext, this);
					break;
			}
		}
		/// <summary>
		/// Fills layoutBounds from Bounds() and the kind and sub-kind rules, then marks the cache
		/// valid.
		/// </summary>
		private void ComputeLayoutBounds() {
			// Unlike the check in Render, this flag disables the computation when it is on,
			// leaving both layoutBounds and boundsValid untouched.
			if (Config2.FeatureFlags.atbg (1212)) {
				return;
			}
			// This is the starting point for every branch. DiagramRenderer branches replace it
			// rather than pad it, and kinds with an empty case or no case keep it unchanged.
			layoutBounds = Bounds();
			switch (ShapeKind()) {
				// Every sub-kind rule assigns the local bounds, which then replaces layoutBounds
				// after the switch. Branches that pad layoutBounds first copy the padded result
				// back into it.
				case (caw.ShapeType)30: 
					RectangleF bounds;
					switch (SubKind()) {
						// A stroke width of at most 1 uses ComputeLabelBounds and a thicker one
						// uses ComputeConnectorPoints, so moving the stroke width across 1
						// switches the measure.
						case (xm.ControlSize)20: 
						case (xm.ControlSize)32: 
							if (this.Stroke ().Width () <= 1f)
								bounds = DiagramRenderer.ComputeLabelBounds (this);
							else
								bounds = DiagramRenderer.ComputeConnectorPoints (this);
							// Only the size is swapped, not the position: in portrait at rotation
							// 270, (5,5,80,20) becomes (5,5,20,80). Rotation 90 and 270 are the
							// only values that swap.
							if (this.IsPortrait && (this.Rotation () == 90 || this.Rotation () == 270)) {
								float newWidth = bounds.Height;
								float newHeight = bounds.Width;
								bounds.Width = newWidth;
								bounds.Height = newHeight;
							}
							break;
						// These bumps write the shape's own width and height fields, so the larger
						// size persists. A width of 0.5 becomes 2.5 and later Width() calls return
						// 2.5; a width of exactly 1 becomes 3.
						case (xm.ControlSize)34: 
							if (this.Width () <= 1f)
								width += 2f;
							if (this.Height () <= 1f)
								height += 2f;
							// Rotation 0 and 180 take the unrotated glyph branch. There
							// labelBounds keeps the measured position while the layout rectangle
							// moves to the origin and grows 5 taller: glyph bounds (12,30,40,10)
							// give labelBounds (12,30,40,10) and a layout of (0,0,40,15).
							if (this.Rotation () > 0 && this.Rotation () != 180) {
								bounds = DiagramRenderer.ComputeRotatedBoundsWithStroke (this);
								labelBounds = bounds;
							} else {
								bounds = DiagramRenderer.ComputeGlyphBounds (this);
								labelBounds = bounds;
								bounds = new RectangleF(0f, 0f, bounds.Width, bounds.Height + 5f);
							}
							break;
						case (xm.ControlSize)35: 
							if (this.Width () <= 1f)
								width += 2f;
							if (this.Height () <= 1f)
								height += 2f;
							// Unlike sub-kind 34, any rotation above 0, including 180, uses
							// ComputeRotatedExtent here.
							if (this.Rotation () > 0)
								bounds = DiagramRenderer.ComputeRotatedExtent (this);
							else
								bounds = DiagramRenderer.ComputeGlyphBoundsWithPadding (this);
							labelBounds = bounds;
							break;
						case (xm.ControlSize)33: 
						case (xm.ControlSize)36: 
							if (this.Width () <= 1f)
								width += 2f;
							if (this.Height () <= 1f)
								height += 2f;
							// Sub-kinds 33 and 36 also count 180 as rotated, measuring with
							// ComputeRotatedBoundsWithStroke, the same helper sub-kind 34 uses.
							if (this.Rotation () > 0)
								bounds = DiagramRenderer.ComputeRotatedBoundsWithStroke (this);
							else
								bounds = DiagramRenderer.ComputeGlyphBounds (this);
							labelBounds = bounds;
							break;
						case (xm.ControlSize)37: 
						case (xm.ControlSize)38: 
						case (xm.ControlSize)39: 
						case (xm.ControlSize)40: 
							if (this.Width () <= 1f)
								width += 2f;
							if (this.Height () <= 1f)
								height += 2f;
							// The rotation rule matches sub-kind 34, with 180 counted as
							// unrotated. The unrotated result of ComputeBoundsWithCaps is kept as
							// is, with no move to the origin and no extra height.
							if (this.Rotation () > 0 && this.Rotation () != 180)
								bounds = DiagramRenderer.ComputeRotatedBoundsWithStroke (this);
							else
								bounds = DiagramRenderer.ComputeBoundsWithCaps (this);
							labelBounds = bounds;
							break;
						// These pairs take their rectangle wholly from DiagramRenderer; no stroke
						// padding is applied here and labelBounds is left alone.
						case (xm.ControlSize)42: 
						case (xm.ControlSize)48: 
							bounds = DiagramRenderer.ComputeRightBounds (this);
							break;
						case (xm.ControlSize)43: 
						case (xm.ControlSize)49: 
							bounds = DiagramRenderer.ComputeLeftBounds (this);
							break;
						case (xm.ControlSize)44: 
						case (xm.ControlSize)50: 
							bounds = DiagramRenderer.ComputeBottomBounds (this);
							break;
						case (xm.ControlSize)45: 
						case (xm.ControlSize)51: 
							bounds = DiagramRenderer.ComputeOffsetRightBounds (this);
							break;
						case (xm.ControlSize)46: 
						case (xm.ControlSize)52: 
							bounds = DiagramRenderer.ComputeOffsetLeftBounds (this);
							break;
						case (xm.ControlSize)61: 
						case (xm.ControlSize)62: 
						case (xm.ControlSize)63: 
							bounds = DiagramRenderer.ComputeEllipseBounds (this);
							break;
						// These bumps come after layoutBounds was copied from Bounds() at the top,
						// so they do not enter this pass. With a width of 0, the layout width is
						// just the stroke width, and the stored width becomes 1 for later Bounds()
						// calls.
						case (xm.ControlSize)0: 
							if (this.Width () == 0f)
								width++;
							if (this.Height () == 0f)
								height++;
							// Inflating by half of Width() on each side grows the rectangle by Width()
							// in total: (10,10,100,40) with Width() 2 becomes (9,9,102,42).
							layoutBounds.Inflate(stroke.Width () / 2f, stroke.Width () / 2f);
							bounds = layoutBounds;
							break;
						case (xm.ControlSize)106: 
							bounds = DiagramRenderer.ComputeCornerBounds (this);
							break;
						case (xm.ControlSize)178: 
						case (xm.ControlSize)180: 
							bounds = DiagramRenderer.ComputeTopBounds (this);
							break;
						default:
							// Same half-Width() growth as sub-kind 0, without the zero-size bump.
							layoutBounds.Inflate(stroke.Width () / 2f, stroke.Width () / 2f);
							bounds = layoutBounds;
							break;
					}
					// Every sub-kind branch assigns bounds, so the kind 30 rectangle is always the
					// branch result and the starting Bounds() survives only where a branch padded
					// it.
					layoutBounds = bounds;
					break;
				case (caw.ShapeType)0: 
					// Groups grow twice by Width(): first by adding it to width and height, then by
					// inflating half of it on each side. With Width() 2, (0,0,100,50) becomes
					// (-1,-1,104,54).
					layoutBounds = new RectangleF(this.Bounds ().X, this.Bounds ().Y, this.Bounds ().Width + this.stroke.Width (), this.Bounds ().Height + this.stroke.Width ());
					layoutBounds.Inflate(stroke.Width () / 2f, stroke.Width () / 2f);
					break;
				case (caw.ShapeType)1: 
					// Connectors replace the rectangle entirely with the ComputeConnectorPoints
					// result, with no stroke padding added here.
					layoutBounds = DiagramRenderer.ComputeConnectorPoints (this);
					break;
				case (caw.ShapeType)2: 
				case (caw.ShapeType)3: 
				case (caw.ShapeType)6: 
				case (caw.ShapeType)11: 
				case (caw.ShapeType)12: 
					// Stroke padding is skipped when Stroke().method_0() is true; otherwise half
					// of Width() is added on each side.
					if (!this.Stroke ().IsEmpty ())
						layoutBounds.Inflate(stroke.Width () / 2f, stroke.Width () / 2f);
					break;
				// With non-empty text, the rectangle is extended upward by half the font height
				// and its bottom stays put. For (10,10,100,40) and a font height of 14, the
				// inflate gives (9.5,9.5,101,41), then Y becomes 2.5 and the height 48, with the
				// bottom still at 50.5. Null or empty text skips the font read.
				case (caw.ShapeType)19: 
					float captionHeight = 0f;
					if (this.Text () != null && this.Text () != "" && this.Text () != string.Empty)
						captionHeight = this.Font ().Height;
					layoutBounds.Inflate(0.5f, 0.5f);
					layoutBounds.Y -= captionHeight / 2;
					layoutBounds.Height += captionHeight / 2;
					break;
				// A fixed half unit on each side regardless of stroke, so width and height each
				// grow by exactly 1.
				case (caw.ShapeType)7: 
				case (caw.ShapeType)18: 
				case (caw.ShapeType)20: 
					layoutBounds.Inflate(0.5f, 0.5f);
					break;
				case (caw.ShapeType)8: 
				case (caw.ShapeType)24: 
					// A full Width() per side, twice the padding of kinds 2, 3, 6, 11 and 12: Width()
					// 2 adds 4 to width and height.
					if (!this.Stroke ().IsEmpty ())
						layoutBounds.Inflate(stroke.Width (), stroke.Width ());
					break;
				// These kinds, like any kind without a case, keep the unpadded Bounds().
				case (caw.ShapeType)4: 
					break;
				case (caw.ShapeType)5: 
					break;
				case (caw.ShapeType)9: 
					break;
				case (caw.ShapeType)10: 
					break;
				case (caw.ShapeType)13: 
					break;
				case (caw.ShapeType)14: 
					break;
				case (caw.ShapeType)15: 
					break;
				case (caw.ShapeType)16: 
					break;
				case (caw.ShapeType)17: 
					break;
				case (caw.ShapeType)21: 
					break;
				case (caw.ShapeType)22: 
					break;
				case (caw.ShapeType)23: 
					break;
			}
			// Reached after every branch, so even kinds with no rule are cached and not recomputed
			// on later queries.
			boundsValid = true;
		}
		/// <summary>
		/// Moves the shape by the gap between its left and top and the layout rectangle's origin,
		/// and moves the cached rectangle by the same amount without recomputing it. With Left 10
		/// and a layout X of 9 (a stroke of 2 padding 1), the delta is 1: Left becomes 11 and the
		/// layout X becomes 10. The gap remains 1 afterwards, so each further call, such as each
		/// Paint, moves the shape by 1 again.
		/// </summary>
		private void AlignToLayoutBounds()
		{
			float currentLeft = Left ();
			// GetLayoutBounds is used instead of the field so the cache is filled if needed; the
			// second call returns the same value as the first.
			RectangleF bounds = GetLayoutBounds ();
			float deltaX = currentLeft - bounds.X;
			float currentTop = Top ();
			bounds = GetLayoutBounds ();
			float deltaY = currentTop - bounds.Y;
			this.SetLeft (Left () + deltaX);
			this.SetTop (Top () + deltaY);
			// The cached rectangle is shifted directly because boundsValid stays true, so no
			// recomputation would pick up the new Left and Top.
			layoutBounds.X += deltaX;
			layoutBounds.Y += deltaY;
		}
		/// <summary>
		/// Shares the GetDrawBounds guard, so it does nothing once draw bounds have set
		/// drawBoundsValid.
		/// </summary>
		public void EnsureDrawBounds()
		{
			if (!this.drawBoundsValid)
				this.ComputeDrawBounds ();
		}
		public Graphics2.RenderContext Context() {
			return this.context;
		}
		public void SetContext(Graphics2.RenderContext value) {
			this.context = value;
		}
		/// <summary>
		/// Renders into the context stored by SetContext, with alignment on.
		/// </summary>
		public void Paint() {
			Render (Context (), true);
		}
		/// <summary>
		/// Reports whether the layout rectangle has a positive width and height, but adjusts the
		/// size first. With flag 1216 on, it adds 1 to Height on every call for any sub-kind.
		/// Otherwise sub-kinds 20, 32 and 34 return true without any check, and sub-kind 0 grows by
		/// 1 in both directions on each call. The sub-kind test runs for every kind, not only kind
		/// 30.
		/// </summary>
		internal bool HasArea()
		{
			if (Config2.FeatureFlags.atbg (1216)) {
				// SetHeight does not clear boundsValid, so if the layout bounds are already
				// cached, the added height does not reach the check below.
				SetHeight (Height () + 1f);
			} else {
				if (SubKind () == (xm.ControlSize)20 || SubKind () == (xm.ControlSize)32 || SubKind () == (xm.ControlSize)34)
					return true;
				if ((int)SubKind () == 0) {
					// Both the cache and the shape are grown so they agree when the cache is
					// already valid. If it is not, GetLayoutBounds below recomputes from the
					// enlarged size and overwrites this edit. A sub-kind 0 shape with width and
					// height 0 and stroke width 0 thus measures 1 by 1 and passes.
					layoutBounds.Width += 1f;
					layoutBounds.Height += 1f;
					SetWidth (Width () + 1f);
					SetHeight (Height () + 1f);
				}
			}
			// Both calls read the same cache once it is valid; a width or height of zero or less
			// gives false.
			if (GetLayoutBounds ().Width <= 0f || GetLayoutBounds ().Height <= 0f)
				return false;
			return true;
		}
		/// <summary>
		/// Mirrors ComputeLayoutBounds for drawBounds, but it runs only when flag 1220 is set.
		/// Without that flag neither drawBounds nor drawBoundsValid changes. Sub-kinds 33 to 40 always
		/// take the rotated measure here and leave labelBounds alone.
		/// </summary>
		private void ComputeDrawBounds()
		{
			if (Config2.FeatureFlags.atbg (1220)) {
				drawBounds = Bounds ();
				switch (ShapeKind ()) {
					case (caw.ShapeType)30: 
						RectangleF bounds;
						switch (SubKind ()) {
							case (xm.ControlSize)20: 
							case (xm.ControlSize)32: 
								// Same measure choice and portrait swap as the layout rules; the
								// centring shift after the switch then works on this result.
								if (this.Stroke ().Width () <= 1f)
									bounds = DiagramRenderer.ComputeLabelBounds (this);
								else
									bounds = DiagramRenderer.ComputeConnectorPoints (this);
								if (this.IsPortrait && (this.Rotation () == 90 || this.Rotation () == 270)) {
									float newWidth = bounds.Height;
									float newHeight = bounds.Width;
									bounds.Width = newWidth;
									bounds.Height = newHeight;
								}
								break;
							case (xm.ControlSize)33: 
							case (xm.ControlSize)34: 
							case (xm.ControlSize)35: 
							case (xm.ControlSize)36: 
							case (xm.ControlSize)37: 
							case (xm.ControlSize)38: 
							case (xm.ControlSize)39: 
							case (xm.ControlSize)40: 
								// These are the same persistent size bumps as in the layout rules.
								// A width of 0.5 becomes 2.5 in whichever computation runs first,
								// and the other sees 2.5 and leaves it.
								if (this.Width () <= 1f)
									width += 2f;
								if (this.Height () <= 1f)
									height += 2f;
								bounds = DiagramRenderer.ComputeRotatedBounds (this);
								break;
							case (xm.ControlSize)42: 
							case (xm.ControlSize)48: 
								bounds = DiagramRenderer.ComputeRightBounds (this);
								break;
							case (xm.ControlSize)43: 
							case (xm.ControlSize)49: 
								bounds = DiagramRenderer.ComputeLeftBounds (this);
								break;
							case (xm.ControlSize)44: 
							case (xm.ControlSize)50: 
								bounds = DiagramRenderer.ComputeBottomBounds (this);
								break;
							case (xm.ControlSize)45: 
							case (xm.ControlSize)51: 
								bounds = DiagramRenderer.ComputeOffsetRightBounds (this);
								break;
							case (xm.ControlSize)46: 
							case (xm.ControlSize)52: 
								bounds = DiagramRenderer.ComputeOffsetLeftBounds (this);
								break;
							case (xm.ControlSize)61: 
							case (xm.ControlSize)62: 
							case (xm.ControlSize)63: 
								bounds = DiagramRenderer.ComputeEllipseBounds (this);
								break;
							// As in the layout rules, the zero-size bump comes after drawBounds
							// was copied from Bounds(), so it affects only later calls.
							case (xm.ControlSize)0: 
								if (this.Width () == 0f)
									width++;
								if (this.Height () == 0f)
									height++;
								drawBounds.Inflate(stroke.Width () / 2f, stroke.Width () / 2f);
								bounds = drawBounds;
								break;
							case (xm.ControlSize)106: 
								bounds = DiagramRenderer.ComputeCornerBounds (this);
								break;
							case (xm.ControlSize)178: 
							case (xm.ControlSize)180: 
								bounds = DiagramRenderer.ComputeTopBounds (this);
								break;
							default:
								drawBounds.Inflate(stroke.Width () / 2f, stroke.Width () / 2f);
								bounds = drawBounds;
								break;
						}
						drawBounds = bounds;
						// For thin sub-kind 20/32 lines with Width() at most 1, the rectangle is
						// centred on the line. Height at most 1 moves it up by half its height, so
						// (10,20,50,4) becomes (10,18,50,4); width at most 1 moves it left by half
						// its width. Both branches start from the unshifted bounds, so when both
						// apply only the horizontal shift is kept.
						if (SubKind () == (xm.ControlSize)20 || SubKind () == (xm.ControlSize)32) {
							if (height <= 1f) {
								if (stroke.Width () <= 1f) {
									RectangleF shifted = new RectangleF(bounds.X, bounds.Y - bounds.Height/2, bounds.Width, bounds.Height);
									drawBounds = shifted;
								} else {
									// With a thicker stroke, the ComputeConnectorPoints result is
									// used without any shift.
									drawBounds = bounds;
								}
							}
							if (width <= 1f) {
								if (stroke.Width () <= 1f) {
									RectangleF shifted = new RectangleF(bounds.X - bounds.Width/2, bounds.Y, bounds.Width, bounds.Height);
									drawBounds = shifted;
								} else {
									drawBounds = bounds;
								}
							}
						}
						break;
					case (caw.ShapeType)0: 
						// Same doubled Width() growth as the group layout rectangle.
						drawBounds = new RectangleF(this.Bounds ().X, this.Bounds ().Y, this.Bounds ().Width + this.stroke.Width (), this.Bounds ().Height + this.stroke.Width ());
						drawBounds.Inflate(stroke.Width () / 2f, stroke.Width () / 2f);
						break;
					// Connectors take ComputeConnectorPoints here too, so for kind 1 the layout
					// and draw rectangles come from the same helper.
					case (caw.ShapeType)1: 
						drawBounds = DiagramRenderer.ComputeConnectorPoints (this);
						break;
					case (caw.ShapeType)2: 
					case (caw.ShapeType)3: 
					case (caw.ShapeType)6: 
					case (caw.ShapeType)11: 
					case (caw.ShapeType)12: 
						if (!this.Stroke ().IsEmpty ())
							drawBounds.Inflate(stroke.Width () / 2f, stroke.Width () / 2f);
						break;
					// Same caption rule as the layout rectangle: with text present, the rectangle
					// grows upward by half the font height.
					case (caw.ShapeType)19: 
						float captionHeight = 0f;
						if (this.Text () != null && this.Text () != "" && this.Text () != string.Empty)
							captionHeight = this.Font ().Height;
						drawBounds.Inflate(0.5f, 0.5f);
						drawBounds.Y -= captionHeight / 2;
						drawBounds.Height += captionHeight / 2;
						break;
					case (caw.ShapeType)7: 
					case (caw.ShapeType)18: 
					case (caw.ShapeType)20: 
						drawBounds.Inflate(0.5f, 0.5f);
						break;
					case (caw.ShapeType)8: 
					case (caw.ShapeType)24: 
						if (!this.Stroke ().IsEmpty ())
							drawBounds.Inflate(stroke.Width (), stroke.Width ());
						break;
					case (caw.ShapeType)4: 
						break;
					case (caw.ShapeType)5: 
						break;
					case (caw.ShapeType)9: 
						break;
					case (caw.ShapeType)10: 
						break;
					case (caw.ShapeType)13: 
						break;
					case (caw.ShapeType)14: 
						break;
					case (caw.ShapeType)15: 
						break;
					case (caw.ShapeType)16: 
						break;
					case (caw.ShapeType)17: 
						break;
					case (caw.ShapeType)21: 
						break;
					case (caw.ShapeType)22: 
						break;
					case (caw.ShapeType)23: 
						break;
				}
				// Set only inside the flag branch, so with flag 1220 off, every GetDrawBounds or
				// EnsureDrawBounds call tries again and returns at once.
				drawBoundsValid = true;
			}
		}
	}
}
