/*
 * Holds one diagram shape's position, size, angle, styling and text, and draws it through a render
 * context. Draw picks a painter from Rendering.ItemPainter by the shape's kind and, for Custom
 * shapes, by its draw style; a Group draws each child, turning picture children into images from
 * their picture models. Two rectangles, hitBounds and renderBounds, are padded from the base
 * bounds by outline width and per-kind rules, and ComputeHitBounds and ComputeRenderBounds each
 * fill one of them at most once per shape. Refresh checks the hit bounds through IsRenderable and
 * then draws with the stored render context, and drawing with bg true first moves left and top by
 * their gap to the hit bounds. Some bounds branches also change the width and height fields, and
 * flags from Config2.FeatureFlags can skip drawing or either computation.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.IO;
using System.Drawing.Imaging;

namespace Diagram
{
    internal partial class Shape : vg.ChartRenderJobBase
    {
        ///////////////////// GETTERS AND SETTERS /////////////////////

        private global::Rendering.Items.EntryModel label;
        internal global::Rendering.Items.EntryModel GetLabel()
        {
            return this.label;
        }
        internal void SetLabel(global::Rendering.Items.EntryModel value)
        {
            this.label=value;
        }
        private global::Rendering.Styling.StyleSettings textBlock;
        internal global::Rendering.Styling.StyleSettings GetTextBlock()
        {
            return this.textBlock;
        }
        internal void SetTextBlock(global::Rendering.Styling.StyleSettings value)
        {
            this.textBlock=value;
        }
        private App.Collections2.ItemHolder annotation;
        internal App.Collections2.ItemHolder GetAnnotation()
        {
            return this.annotation;
        }
        internal void SetAnnotation(App.Collections2.ItemHolder value)
        {
            this.annotation=value;
        }
        private ip.Tooltip tooltip;
        internal ip.Tooltip GetTooltip()
        {
            return this.tooltip;
        }
        internal void SetTooltip(ip.Tooltip value)
        {
            this.tooltip=value;
        }

//////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
////				DECLARATIONS AND CONSTUCTOR																	//////										
//////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

        private aro.Document2 document;
        public int index;
        /// <summary>
        /// The kind that Draw, ComputeHitBounds and ComputeRenderBounds switch on first; it is read
        /// through GetKind and decides whether drawStyle is consulted at all.
        /// </summary>
        private cmo.ShapeKind kind;
        public bool isGroup;
        /// <summary>
        /// A parent Group's Draw checks this on each child: when it is true, the child is painted
        /// as an image made from its picture field, and its own Draw is not called, so its kind,
        /// draw style and bounds caches play no part there.
        /// </summary>
        public bool isPicture;
        public bool isHidden;
        /// <summary>
        /// Children of a Group, drawn by Draw in list order, so a later entry paints over an
        /// earlier one. Each element is cast to Shape, so any other object in the list throws
        /// InvalidCastException when the group is drawn. A Group whose list is null throws
        /// NullReferenceException at the loop's Count check.
        /// </summary>
        public System.Collections.ArrayList subShapes;
        public Shape parentShape;
        /// <summary>
        /// Together with height, left and top this makes up GetBounds. The bounds methods can add 2
        /// to width or height for some arrow draw styles, and AdjustAnchors moves left and top.
        /// </summary>
        private float width;
        private float height;
        private float left;
        private float top;
        /// <summary>
        /// SetAngle keeps this between 0 and 360 inclusive. The arrow branches of both bounds
        /// methods treat only 0 and 180 as unrotated.
        /// </summary>
        private int angle;
        private Rendering4.FillStyle lineStyle;
        private bhf.LineStyle outlineStyle;
        public System.Drawing.PointF startPoint;
        /// <summary>
        /// The source a parent Group uses when this shape's isPicture is set; it must then be
        /// non-null, because Draw calls its conversion method directly.
        /// </summary>
        public bpr.ChartModel2 picture;
        private System.Drawing.PointF anchorPoint;
        private System.Drawing.Font font;
        private System.Drawing.Color color;
        private Shapes8.TextAlignment startArrow;
        private Shapes8.TextAlignment endArrow;
        private axe.Geometry6 geometry;
        public bwf.DrawingObject pen;
        private Fills4.BorderStyle2 fillStyle;
        private bool isDirty;
        public System.Drawing.PointF endPoint;
        /// <summary>
        /// Padded rectangle for rendering, filled by ComputeRenderBounds and read through
        /// GetRenderBounds. Once renderBoundsReady is true, it changes only if other code in the
        /// assembly writes the field directly, since it is internal.
        /// </summary>
        internal System.Drawing.RectangleF renderBounds;
        /// <summary>
        /// Padded rectangle behind IsRenderable and AdjustAnchors. After it is cached,
        /// AdjustAnchors still shifts its X and Y, and these are the only changes it gets once
        /// computed.
        /// </summary>
        private System.Drawing.RectangleF hitBounds;
        private System.Drawing.RectangleF lastBounds;
        /// <summary>
        /// Set by ComputeHitBounds, and nothing in this class sets it back to false. After that,
        /// ComputeHitBounds does not run again, so hitBounds keeps the values from that first run
        /// even if size, position, angle or outline change later.
        /// </summary>
        private bool boundsReady = false;
        /// <summary>
        /// The same for ComputeRenderBounds and renderBounds.
        /// </summary>
        private bool renderBoundsReady = false;
        private string text;
        private System.Collections.ArrayList connections;
        private CheckState shadow;
        private System.Collections.IList layers;
        private System.Collections.IList attachedShapes;
        public uv.Selection3 selection;
        private bool isVisible;
        private bool isHighlighted;
        private string hint;
        private int zOrder;
        /// <summary>
        /// Starts at 0 and chooses the painter and padding only for Custom shapes. IsRenderable and
        /// the Straight check in ComputeRenderBounds read it for every kind, so a non-Custom shape
        /// whose style is Straight or SingleArrow also skips the size check.
        /// </summary>
        private xm.ControlSize drawStyle = 0;
        /// <summary>
        /// Used by Refresh as the target of Draw, so it must be set through SetRenderContext before
        /// Refresh can paint.
        /// </summary>
        private Graphics2.RenderContext renderContext;

        /// <summary>
        /// Main constructor for all the shapes
        /// </summary>
        /// <param name="type"></param>
        public Shape(cmo.ShapeKind type) : this((aro.Document2)null, type)
        {
        }

//////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
////				GETTERS AND SETTERS																			//////										
//////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

        public cmo.ShapeKind GetKind(){return this.kind;}

        public float GetWidth(){return this.width;}
        public void SetWidth(float width){this.width = width;}

        public float GetHeight(){return this.height;}
        public void SetHeight(float height){this.height = height;}

        public float GetLeft(){return this.left;}
        public void SetLeft(float x){this.left = x;}

        public float GetTop(){return this.top;}
        public void SetTop(float y){this.top = y;}

        public int GetAngle(){return this.angle;}
        /// <summary>
        /// Folds any int into 0 to 360 inclusive. -90 gives 360 + (-90) = 270, -360 gives 360 + 0 =
        /// 360, 450 gives 90 and 720 gives 0, while 360 itself is kept. The result is not 0 for a
        /// negative multiple of 360, and the arrow bounds treat 360 as rotated.
        /// </summary>
        public void SetAngle(int rotation) { if (rotation < 0) this.angle = 360 + rotation % 360; else if (rotation > 360) this.angle = rotation % 360; else this.angle = rotation; }

        /// <summary>
        /// Builds a fresh RectangleF from left, top, width and height on each call. RectangleF is a
        /// struct, so changing the returned value never moves or resizes the shape.
        /// </summary>
        public RectangleF GetBounds() { return new RectangleF(this.left, this.top, this.width, this.height); }

        public Rendering4.FillStyle GetLineStyle()
        {
            return this.lineStyle;
        }

        /// <summary>
        /// Most padding branches in both bounds methods call GetWidth() on this value, and two also
        /// call IsNone(). For those kinds it must be non-null before the bounds are first computed,
        /// or those branches throw NullReferenceException.
        /// </summary>
        public bhf.LineStyle GetOutlineStyle()
        {
            return this.outlineStyle;
        }

        public Font GetFont()
        {
            return this.font;
        }
        public void SetFont(Font font)
        {
            this.font = font;
        }

        public Color GetColor()
        {
            return this.color;
        }
        public void SetColor(Color color)
        {
            this.color = color;
        }

        public Shapes8.TextAlignment GetStartArrow()
        {
            return this.startArrow;
        }
        public void SetStartArrow(Shapes8.TextAlignment value)
        {
            this.startArrow = value;
        }

        public Shapes8.TextAlignment GetEndArrow()
        {
            return this.endArrow;
        }
        public void SetEndArrow(Shapes8.TextAlignment value)
        {
            this.endArrow = value;
        }

        public axe.Geometry6 GetGeometry()
        {
            return this.geometry;
        }

        public Fills4.BorderStyle2 GetFillStyle()
        {
            return this.fillStyle;
        }
        public void SetFillStyle(Fills4.BorderStyle2 value)
        {
            this.fillStyle = value;
        }

        public string GetText()
        {
            return this.text;
        }
        public void SetText(string value)
        {
            this.text = value;
        }

        /// <summary>
        /// Returns the shape's own list, not a copy, so items a caller adds or removes change this
        /// shape's connections.
        /// </summary>
        public System.Collections.ArrayList GetConnections()
        {
            return this.connections;
        }

        public CheckState GetShadow()
        {
            return this.shadow;
        }
        public void SetShadow(CheckState value)
        {
            this.shadow = value;
        }

        /// <summary>
        /// Returns the stored list reference itself; changes through it are changes to this shape's
        /// layers.
        /// </summary>
        public System.Collections.IList GetLayers()
        {
            return this.layers;
        }

        public int GetZOrder()
        {
            return this.zOrder;
        }

        public System.Collections.IList GetAttachedShapes()
        {
            return this.attachedShapes;
        }
        /// <summary>
        /// Stores the given list reference as it is, so later changes the caller makes to that list
        /// show through GetAttachedShapes.
        /// </summary>
        public void SetAttachedShapes(System.Collections.IList value)
        {
            this.attachedShapes = value;
        }

        public string GetHint()
        {
            return this.hint;
        }
        public void SetHint(string value)
        {
            this.hint = value;
        }

        public bool GetIsVisible()
        {
            return this.isVisible;
        }
        public void SetIsVisible(bool value)
        {
            this.isVisible = value;
        }

        public bool GetIsHighlighted()
        {
            return this.isHighlighted;
        }
        public void SetIsHighlighted(bool value)
        {
            this.isHighlighted = value;
        }

        /// <summary>
        /// Once ComputeHitBounds has set the flag, hitBounds is not computed again here.
        /// </summary>
        internal System.Drawing.RectangleF GetHitBounds()
        {
            //  Computes the bounds on first use
            if (!this.boundsReady) ComputeHitBounds();
            // While atbg(812) is false, ComputeHitBounds changes nothing. This then returns the
            // field as it stands, which is the empty rectangle unless AdjustAnchors has moved it,
            // and the check is repeated on every call.
            return this.hitBounds;
        }

        /// <summary>
        /// Draw is virtual, so a derived shape can replace this whole dispatch. With bg true, the
        /// anchors are moved before painting. Group children are always drawn with bg false, so
        /// only the outermost shape's left and top move.
        /// </summary>
        public virtual void Draw(Graphics2.RenderContext ge, bool bg)
        {
            // When atbg(808) returns true, the method leaves before any bounds work, before
            // AdjustAnchors and before ge.Reset(), so neither ge nor the shape is touched.
            if (Config2.FeatureFlags.atbg(808))
                return;
            // Fills hitBounds, when the flag allows, before AdjustAnchors measures against it and
            // before any painter runs, so both see the padded rectangle rather than whatever the
            // field held before.
            if (!this.boundsReady) ComputeHitBounds();
            if (bg)
                this.AdjustAnchors();
            // Runs once per Draw call, and again inside each non-picture child's own Draw, so each
            // child starts from a reset context. A null ge throws NullReferenceException here.
            ge.Reset();
            switch (GetKind())
            {
                #region Group
                // Group drawing goes only through the children. The group itself gets no painter
                // call, so its own fill, outline and text are not drawn by this case.
                case cmo.ShapeKind.Group:
                    for (int i = 0; i < this.subShapes.Count; i++)
                    {
                        Shape child = (Shape)this.subShapes[i];
                        // Picture children become images. Any other child recurses into Draw with
                        // bg false, and a nested Group child repeats this loop for its own
                        // children.
                        if (child.isPicture)
                        {
                            bpr.ChartModel2 model = child.picture;
                            // A new stream for each picture child. The EMF output is written into
                            // it, and Image.FromStream then builds the image from that same
                            // stream.
                            MemoryStream stream = new MemoryStream();
                            // child.picture.ConvertToInstanceOfExcelBmpApp is asked for
                            // ImageFormat.Emf output into the stream.
                            model.ConvertToInstanceOfExcelBmpApp(stream, ImageFormat.Emf);
                            Image image = Image.FromStream(stream);
                            // The source rectangle covers the whole image at its own size. For a
                            // 200 by 100 image it is (0, 0, 200, 100). targetRect is the child's
                            // plain GetBounds, not its padded hit or render bounds, so the outline
                            // width does not enlarge the drawn image.
                            RectangleF imageRect = new RectangleF(0f, 0f, image.Width, image.Height);
                            RectangleF targetRect = child.GetBounds();
                            // ge.imethod_14 receives the image, the child's bounds, the
                            // whole-image rectangle and GraphicsUnit.Pixel in that order.
                            ge.imethod_14(image, targetRect, imageRect, GraphicsUnit.Pixel);
                            // Both are released inside the same loop pass, so each picture child
                            // builds and frees its own stream and image, and nothing is kept
                            // between Draw calls.
                            stream.Close();
                            image.Dispose();
                        }
                        else
                            child.Draw(ge, false);
                    }
                    break;
                #endregion

                #region Connector
                // The Connector kind and the Custom style Straight use the same painter,
                // DrawConnector, though their bounds differ: Connector always uses
                // GetConnectorBounds, and Straight takes the default padding.
                case cmo.ShapeKind.Connector:
                    Rendering.ItemPainter.DrawConnector(ge, this);
                    break;
                #endregion

                #region Polyline
                case cmo.ShapeKind.Polyline:
                    Rendering.ItemPainter.RenderItemKind060(ge, this);
                    break;
                #endregion

                #region Rounded Rectangle
                case cmo.ShapeKind.RoundedRectangle:
                    Rendering.ItemPainter.DrawFilledTextItem(ge, this);
                    break;
                #endregion

                #region Ellipse
                case cmo.ShapeKind.Ellipse:
                    Rendering.ItemPainter.DrawTextItem(ge, this);
                    break;
                #endregion

                #region Three Dimensional
                case cmo.ShapeKind.ThreeDimensional:
                    Rendering.ItemPainter.DrawBevelFrame(ge, this);
                    break;
                #endregion

                #region Picture
                case cmo.ShapeKind.Picture:
                    Rendering.ItemPainter.DrawImageItem(ge, this);
                    break;
                #endregion

                #region Text Block
                // The TextBlock kind and the Custom style TextBlock share RenderItemKind002. The
                // default Custom branch also uses it when annotation items exist.
                case cmo.ShapeKind.TextBlock:
                    Rendering.ItemPainter.RenderItemKind002(ge, this);
                    break;
                #endregion

                #region 3d Text Rectangle
                case cmo.ShapeKind.TextRectangle3D:
                    Rendering.ItemPainter.DrawCheckBox(ge, this);
                    break;
                #endregion

                #region 3d Text Ellipse
                case cmo.ShapeKind.TextEllipse3D:
                    Rendering.ItemPainter.DrawRadioButton(ge, this);
                    break;
                #endregion

                #region Heptagon
                case cmo.ShapeKind.Heptagon:
                    Rendering.ItemPainter.DrawCenteredText(ge, this);
                    break;
                #endregion

                #region Callout
                case cmo.ShapeKind.Callout:
                    Rendering.ItemPainter.DrawListBox(ge, this);
                    break;
                #endregion

                #region Star
                case cmo.ShapeKind.Star:
                    Rendering.ItemPainter.DrawLabeledBracket(ge, this);
                    break;
                #endregion

                #region Octogon
                case cmo.ShapeKind.Octagon:
                    Rendering.ItemPainter.DrawDropDown(ge, this);
                    break;
                #endregion

                #region Embedded Picture
                case cmo.ShapeKind.EmbeddedPicture:
                    Rendering.ItemPainter.DrawEmbeddedImage(ge, this);
                    break;
                #endregion

                #region Notes
                case cmo.ShapeKind.Note:
                    Rendering.ItemPainter.DrawArrow(ge, this);
                    break;
                #endregion

                // Only for this kind does the painter depend on GetDrawStyle. Every other kind
                // ignores drawStyle here, and a Custom shape whose style is still 0 goes to the
                // inner default unless a listed style matches that value.
                case cmo.ShapeKind.Custom:
                    switch (GetDrawStyle())
                    {
                        #region Text Block
                        // The same painter as the TextBlock kind above, so a Custom shape can look
                        // like a text block by style alone.
                        case xm.ControlSize.TextBlock:
                            Rendering.ItemPainter.RenderItemKind002(ge, this);
                            break;
                        #endregion

                        #region String
                        case xm.ControlSize.String:
                            Rendering.ItemPainter.DrawCaption(ge, this);
                            break;
                        #endregion

                        #region Single Attribute String
                        case xm.ControlSize.SingleAttributeString:
                            Rendering.ItemPainter.RenderItemKind064(ge, this);
                            break;
                        #endregion

                        #region Stacked Attribute String
                        case xm.ControlSize.StackedAttributeString:
                            Rendering.ItemPainter.RenderItemKind068(ge, this);
                            break;
                        #endregion

                        #region Horizontal Attribute String
                        case xm.ControlSize.HorizontalAttributeString:
                            Rendering.ItemPainter.RenderItemKind063(ge, this);
                            break;
                        #endregion

                        #region Boolean Check Attribute String
                        case xm.ControlSize.BooleanCheckAttributeString:
                            Rendering.ItemPainter.RenderItemKind066(ge, this);
                            break;
                        #endregion

                        #region Oval Attribute String
                        case xm.ControlSize.OvalAttributeString:
                            Rendering.ItemPainter.RenderItemKind067(ge, this);
                            break;
                        #endregion

                        #region Rectangle
                        case xm.ControlSize.Rectangle:
                            Rendering.ItemPainter.RenderItemKind061(ge, this);
                            break;
                        #endregion

                        #region Rectangle Attribute String
                        case xm.ControlSize.RectangleAttributeString:
                            Rendering.ItemPainter.RenderItemKind062(ge, this);
                            break;
                        #endregion

                        #region Rounded Rectangle Attribute String
                        case xm.ControlSize.RoundedRectangleAttributeString:
                            Rendering.ItemPainter.RenderItemKind069(ge, this);
                            break;
                        #endregion

                        #region Parallelogram Attribute String
                        case xm.ControlSize.ParallelogramAttributeString:
                            Rendering.ItemPainter.RenderItemKind065(ge, this);
                            break;
                        #endregion

                        #region Image Attribute String
                        case xm.ControlSize.ImageAttributeString:
                            Rendering.ItemPainter.RenderItemKind070(ge, this);
                            break;
                        #endregion

                        #region Xml
                        case xm.ControlSize.Xml:
                            Rendering.ItemPainter.RenderItemKind102(ge, this);
                            break;
                        #endregion

                        #region Horizontal Text Arrow
                        case xm.ControlSize.HorizontalTextArrow:
                            Rendering.ItemPainter.RenderItemKind010(ge, this);
                            break;
                        #endregion


                        #region Horizontal Text Arrow Vertical
                        case xm.ControlSize.HorizontalTextArrowVertical:
                            Rendering.ItemPainter.RenderItemKind021(ge, this);
                            break;
                        #endregion

                        #region 3d Text
                        case xm.ControlSize.Text3D:
                            Rendering.ItemPainter.RenderItemKind073(ge, this);
                            break;
                        #endregion

                        #region Callout
                        case xm.ControlSize.Callout:
                            Rendering.ItemPainter.RenderItemKind084(ge, this);
                            break;
                        #endregion

                        #region Straight
                        // Straight reuses the Connector painter, yet its bounds come from the
                        // default Custom padding plus the thin-line centring in
                        // ComputeRenderBounds.
                        case xm.ControlSize.Straight:
                            Rendering.ItemPainter.DrawConnector(ge, this);
                            break;
                        #endregion

                        #region Arc
                        case xm.ControlSize.Arc:
                            Rendering.ItemPainter.RenderItemKind080(ge, this);
                            break;
                        #endregion

                        #region 3d Text Rectangle
                        case xm.ControlSize.TextRectangle3D:
                            Rendering.ItemPainter.RenderItemKind072(ge, this);
                            break;
                        #endregion

                        #region Custom
                        case xm.ControlSize.Custom:
                            Rendering.ItemPainter.RenderItemKind077(ge, this);
                            break;
                        #endregion

                        #region Single Arrow
                        // SingleArrow is one of the two styles that IsRenderable passes whatever
                        // the hit bounds' size, so a zero-height single arrow still reaches this
                        // painter through Refresh.
                        case xm.ControlSize.SingleArrow:
                            Rendering.ItemPainter.DrawGenericItem(ge, this);
                            break;
                        #endregion

                        #region Three-Way Arrow
                        case xm.ControlSize.ThreeWayArrow:
                            Rendering.ItemPainter.RenderItemKind005(ge, this);
                            break;
                        #endregion

                        #region Central Arrow
                        case xm.ControlSize.CentralArrow:
                            Rendering.ItemPainter.RenderItemKind001(ge, this);
                            break;
                        #endregion

                        #region Cross Arrow
                        case xm.ControlSize.CrossArrow:
                            Rendering.ItemPainter.RenderItemKind003(ge, this);
                            break;
                        #endregion

                        #region Diamond Arrow
                        case xm.ControlSize.DiamondArrow:
                            Rendering.ItemPainter.RenderItemKind004(ge, this);
                            break;
                        #endregion

                        #region Double Arrow
                        case xm.ControlSize.DoubleArrow:
                            Rendering.ItemPainter.RenderItemKind007(ge, this);
                            break;
                        #endregion

                        #region Two-Way Arrow
                        case xm.ControlSize.TwoWayArrow:
                            Rendering.ItemPainter.RenderItemKind006(ge, this);
                            break;
                        #endregion

                        #region Fork Arrow
                        case xm.ControlSize.ForkArrow:
                            Rendering.ItemPainter.RenderItemKind008(ge, this);
                            break;
                        #endregion

                        #region Line Arrow
                        case xm.ControlSize.LineArrow:
                            Rendering.ItemPainter.RenderItemKind009(ge, this);
                            break;
                        #endregion

                        #region Three Dimensional Arrow
                        case xm.ControlSize.ThreeDimensionalArrow:
                            Rendering.ItemPainter.RenderItemKind131(ge, this);
                            break;
                        #endregion

                        #region Dome Arrow
                        case xm.ControlSize.DomeArrow:
                            Rendering.ItemPainter.RenderItemKind132(ge, this);
                            break;
                        #endregion

                        #region Foward Backward Block Arrow
                        case xm.ControlSize.ForwardBackwardBlockArrow:
                            Rendering.ItemPainter.RenderItemKind133(ge, this);
                            break;
                        #endregion

                        #region Backward Arrow
                        case xm.ControlSize.BackwardArrow:
                            Rendering.ItemPainter.RenderItemKind127(ge, this);
                            break;
                        #endregion

                        #region Forward Arrow
                        case xm.ControlSize.ForwardArrow:
                            Rendering.ItemPainter.RenderItemKind128(ge, this);
                            break;
                        #endregion

                        #region Foward Backward Arrow
                        case xm.ControlSize.ForwardBackwardArrow:
                            Rendering.ItemPainter.RenderItemKind129(ge, this);
                            break;
                        #endregion

                        #region Star Explosion
                        case xm.ControlSize.StarExplosion:
                            Rendering.ItemPainter.RenderItemKind119(ge, this);
                            break;
                        #endregion

                        #region Star
                        case xm.ControlSize.Star:
                            Rendering.ItemPainter.RenderItemKind120(ge, this);
                            break;
                        #endregion

                        #region Ribbon
                        case xm.ControlSize.Ribbon:
                            Rendering.ItemPainter.RenderItemKind121(ge, this);
                            break;
                        #endregion

                        #region Seal Shape
                        case xm.ControlSize.Seal:
                            Rendering.ItemPainter.RenderItemKind123(ge, this);
                            break;
                        #endregion

                        #region Earth Shape
                        case xm.ControlSize.Earth:
                            Rendering.ItemPainter.RenderItemKind124(ge, this);
                            break;
                        #endregion

                        #region Octagon Shape
                        case xm.ControlSize.Octagon:
                            Rendering.ItemPainter.RenderItemKind125(ge, this);
                            break;
                        #endregion

                        #region Right Triangle
                        case xm.ControlSize.RightTriangle:
                            Rendering.ItemPainter.RenderItemKind087(ge, this);
                            break;
                        #endregion

                        #region Parallelogram
                        case xm.ControlSize.Parallelogram:
                            Rendering.ItemPainter.RenderItemKind086(ge, this);
                            break;
                        #endregion

                        #region Left Brace
                        case xm.ControlSize.LeftBrace:
                            Rendering.ItemPainter.RenderItemKind022(ge, this);
                            break;
                        #endregion

                        #region Right Brace
                        case xm.ControlSize.RightBrace:
                            Rendering.ItemPainter.RenderItemKind071(ge, this);
                            break;
                        #endregion

                        #region 3D Star
                        case xm.ControlSize.Star3D:
                            Rendering.ItemPainter.RenderItemKind096(ge, this);
                            break;
                        #endregion

                        #region Heptagon
                        case xm.ControlSize.Heptagon:
                            Rendering.ItemPainter.RenderItemKind103(ge, this);
                            break;
                        #endregion

                        #region Six Sided
                        case xm.ControlSize.SixSided:
                            Rendering.ItemPainter.RenderItemKind104(ge, this);
                            break;
                        #endregion

                        #region Vertical Scroll
                        case xm.ControlSize.VerticalScroll:
                            Rendering.ItemPainter.RenderItemKind106(ge, this);
                            break;
                        #endregion

                        #region Scroll Horizontal
                        case xm.ControlSize.HorizontalScroll:
                            Rendering.ItemPainter.RenderItemKind115(ge, this);
                            break;
                        #endregion

                        #region Puzzle Piece
                        case xm.ControlSize.PuzzlePiece:
                            Rendering.ItemPainter.RenderItemKind116(ge, this);
                            break;
                        #endregion

                        #region Flying Bird
                        case xm.ControlSize.FlyingBird:
                            Rendering.ItemPainter.RenderItemKind117(ge, this);
                            break;
                        #endregion

                        #region Heart
                        case xm.ControlSize.Heart:
                            Rendering.ItemPainter.RenderItemKind109(ge, this);
                            break;
                        #endregion

                        #region Trace Opposite
                        case xm.ControlSize.TraceOpposite:
                            Rendering.ItemPainter.RenderItemKind075(ge, this);
                            break;
                        #endregion

                        #region Trace Vertical
                        case xm.ControlSize.TraceVertical:
                            Rendering.ItemPainter.RenderItemKind011(ge, this);
                            break;
                        #endregion

                        #region Current Heading
                        case xm.ControlSize.CurrentHeading:
                            Rendering.ItemPainter.RenderItemKind013(ge, this);
                            break;
                        #endregion

                        #region Trace Heading
                        case xm.ControlSize.TraceHeading:
                            Rendering.ItemPainter.RenderItemKind014(ge, this);
                            break;
                        #endregion

                        #region Trace
                        case xm.ControlSize.Trace:
                            Rendering.ItemPainter.RenderItemKind012(ge, this);
                            break;
                        #endregion

                        #region Trace Heading Vertical
                        case xm.ControlSize.TraceHeadingVertical:
                            Rendering.ItemPainter.RenderItemKind015(ge, this);
                            break;
                        #endregion

                        #region Fast Arrow
                        case xm.ControlSize.FastArrow:
                            Rendering.ItemPainter.RenderItemKind099(ge, this);
                            break;
                        #endregion

                        #region Flow Arrow
                        case xm.ControlSize.FlowArrow:
                            Rendering.ItemPainter.RenderItemKind100(ge, this);
                            break;
                        #endregion

                        #region Drunk Arrow
                        case xm.ControlSize.DrunkArrow:
                            Rendering.ItemPainter.RenderItemKind078(ge, this);
                            break;
                        #endregion

                        #region Paper Arrow
                        case xm.ControlSize.PaperArrow:
                            Rendering.ItemPainter.RenderItemKind090(ge, this);
                            break;
                        #endregion

                        #region Left Arrow
                        case xm.ControlSize.LeftArrow:
                            Rendering.ItemPainter.RenderItemKind016(ge, this);
                            break;
                        #endregion

                        #region Down Arrow
                        case xm.ControlSize.DownArrow:
                            Rendering.ItemPainter.RenderItemKind025(ge, this);
                            break;
                        #endregion

                        #region Up Arrow
                        case xm.ControlSize.UpArrow:
                            Rendering.ItemPainter.RenderItemKind024(ge, this);
                            break;
                        #endregion

                        #region Right Arrow
                        case xm.ControlSize.RightArrow:
                            Rendering.ItemPainter.RenderItemKind026(ge, this);
                            break;
                        #endregion

                        #region Left Arrow White
                        case xm.ControlSize.LeftArrowWhite:
                            Rendering.ItemPainter.RenderItemKind027(ge, this);
                            break;
                        #endregion

                        #region Down Arrow White
                        case xm.ControlSize.DownArrowWhite:
                            Rendering.ItemPainter.RenderItemKind028(ge, this);
                            break;
                        #endregion

                        #region Up Arrow White
                        case xm.ControlSize.UpArrowWhite:
                            Rendering.ItemPainter.RenderItemKind029(ge, this);
                            break;
                        #endregion

                        #region Right Arrow White
                        case xm.ControlSize.RightArrowWhite:
                            Rendering.ItemPainter.RenderItemKind030(ge, this);
                            break;
                        #endregion

                        #region Eight Point Star
                        case xm.ControlSize.EightPointStar:
                            Rendering.ItemPainter.RenderItemKind074(ge, this);
                            break;
                        #endregion

                        #region Four Point Star
                        case xm.ControlSize.FourPointStar:
                            Rendering.ItemPainter.RenderItemKind097(ge, this);
                            break;
                        #endregion

                        #region Five Point Star
                        case xm.ControlSize.FivePointStar:
                            Rendering.ItemPainter.RenderItemKind098(ge, this);
                            break;
                        #endregion

                        #region Wave
                        case xm.ControlSize.Wave:
                            Rendering.ItemPainter.RenderItemKind081(ge, this);
                            break;
                        #endregion

                        #region X Shape
                        case xm.ControlSize.XShape:
                            Rendering.ItemPainter.RenderItemKind082(ge, this);
                            break;
                        #endregion

                        #region Trapezoid
                        case xm.ControlSize.Trapezoid:
                            Rendering.ItemPainter.RenderItemKind018(ge, this);
                            break;
                        #endregion

                        #region Trapezoid Vertical
                        case xm.ControlSize.TrapezoidVertical:
                            Rendering.ItemPainter.RenderItemKind019(ge, this);
                            break;
                        #endregion

                        #region The Diamond
                        case xm.ControlSize.Diamond:
                            Rendering.ItemPainter.RenderItemKind017(ge, this);
                            break;
                        #endregion

                        #region Teardrop
                        case xm.ControlSize.Teardrop:
                            Rendering.ItemPainter.RenderItemKind105(ge, this);
                            break;
                        #endregion

                        #region Up Down Arrow
                        case xm.ControlSize.UpDownArrow:
                            Rendering.ItemPainter.RenderItemKind023(ge, this);
                            break;
                        #endregion

                        #region Left Right Arrow
                        case xm.ControlSize.LeftRightArrow:
                            Rendering.ItemPainter.RenderItemKind020(ge, this);
                            break;
                        #endregion

                        #region Lined Arrow
                        case xm.ControlSize.LinedArrow:
                            Rendering.ItemPainter.RenderItemKind088(ge, this);
                            break;
                        #endregion

                        #region Pixel Arrow
                        case xm.ControlSize.PixelArrow:
                            Rendering.ItemPainter.RenderItemKind076(ge, this);
                            break;
                        #endregion

                        #region Nav Arrow
                        case xm.ControlSize.NavArrow:
                            Rendering.ItemPainter.RenderItemKind107(ge, this);
                            break;
                        #endregion

                        #region Nav Lined Arrow
                        case xm.ControlSize.NavLinedArrow:
                            Rendering.ItemPainter.RenderItemKind108(ge, this);
                            break;
                        #endregion

                        #region Left Up Down Right Arrow
                        case xm.ControlSize.LeftUpDownRightArrow:
                            Rendering.ItemPainter.RenderItemKind095(ge, this);
                            break;
                        #endregion

                        #region Hook
                        case xm.ControlSize.Hook:
                            Rendering.ItemPainter.RenderItemKind111(ge, this);
                            break;
                        #endregion

                        #region Hook Left
                        case xm.ControlSize.HookLeft:
                            Rendering.ItemPainter.RenderItemKind091(ge, this);
                            break;
                        #endregion

                        #region Hook White
                        case xm.ControlSize.HookWhite:
                            Rendering.ItemPainter.RenderItemKind092(ge, this);
                            break;
                        #endregion

                        #region Hook White Inverted
                        case xm.ControlSize.HookWhiteInverted:
                            Rendering.ItemPainter.RenderItemKind094(ge, this);
                            break;
                        #endregion

                        #region Left White Inverted
                        case xm.ControlSize.LeftWhiteInverted:
                            Rendering.ItemPainter.RenderItemKind093(ge, this);
                            break;
                        #endregion

                        #region Sparkle
                        case xm.ControlSize.Sparkle:
                            Rendering.ItemPainter.RenderItemKind118(ge, this);
                            break;
                        #endregion

                        #region Star Line
                        case xm.ControlSize.StarLine:
                            Rendering.ItemPainter.RenderItemKind112(ge, this);
                            break;
                        #endregion

                        #region Straight Line
                        case xm.ControlSize.StraightLine:
                            Rendering.ItemPainter.RenderItemKind113(ge, this);
                            break;
                        #endregion

                        #region Vertical Tokyo Lines
                        case xm.ControlSize.VerticalTokyoLines:
                            Rendering.ItemPainter.RenderItemKind032(ge, this);
                            break;
                        #endregion

                        #region Red Rose
                        case xm.ControlSize.RedRose:
                            Rendering.ItemPainter.RenderItemKind055(ge, this);
                            break;
                        #endregion

                        #region No Symbol
                        case xm.ControlSize.NoSymbol:
                            Rendering.ItemPainter.RenderItemKind035(ge, this);
                            break;
                        #endregion

                        #region Box
                        case xm.ControlSize.Box:
                            Rendering.ItemPainter.RenderItemKind047(ge, this);
                            break;
                        #endregion

                        #region Cash Register
                        case xm.ControlSize.CashRegister:
                            Rendering.ItemPainter.RenderItemKind040(ge, this);
                            break;
                        #endregion

                        #region Ice Cream Cone
                        case xm.ControlSize.IceCreamCone:
                            Rendering.ItemPainter.RenderItemKind039(ge, this);
                            break;
                        #endregion

                        #region Notched Right Arrow
                        case xm.ControlSize.NotchedRightArrow:
                            Rendering.ItemPainter.RenderItemKind045(ge, this);
                            break;
                        #endregion

                        #region Pie Area Chart
                        case xm.ControlSize.PieAreaChart:
                            Rendering.ItemPainter.RenderItemKind052(ge, this);
                            break;
                        #endregion

                        #region Rotated Pie
                        case xm.ControlSize.RotatedPie:
                            Rendering.ItemPainter.RenderItemKind058(ge, this);
                            break;
                        #endregion

                        #region Bubble
                        case xm.ControlSize.Bubble:
                            Rendering.ItemPainter.RenderItemKind042(ge, this);
                            break;
                        #endregion

                        #region Filled Bubble
                        case xm.ControlSize.FilledBubble:
                            Rendering.ItemPainter.RenderItemKind043(ge, this);
                            break;
                        #endregion

                        #region Rolled Paper
                        case xm.ControlSize.RolledPaper:
                            Rendering.ItemPainter.RenderItemKind059(ge, this);
                            break;
                        #endregion

                        #region Mouse Button
                        case xm.ControlSize.MouseButton:
                            Rendering.ItemPainter.RenderItemKind033(ge, this);
                            break;
                        #endregion

                        #region Path Right
                        case xm.ControlSize.PathRight:
                            Rendering.ItemPainter.RenderItemKind048(ge, this);
                            break;
                        #endregion

                        #region Path Overpass
                        case xm.ControlSize.PathOverpass:
                            Rendering.ItemPainter.RenderItemKind054(ge, this);
                            break;
                        #endregion

                        #region Path Crossing
                        case xm.ControlSize.PathCrossing:
                            Rendering.ItemPainter.RenderItemKind053(ge, this);
                            break;
                        #endregion

                        #region Path In And Out
                        case xm.ControlSize.PathInAndOut:
                            Rendering.ItemPainter.RenderItemKind050(ge, this);
                            break;
                        #endregion

                        #region Mouse Wheel
                        case xm.ControlSize.MouseWheel:
                            Rendering.ItemPainter.RenderItemKind034(ge, this);
                            break;
                        #endregion

                        #region Flaming Pear
                        case xm.ControlSize.FlamingPear:
                            Rendering.ItemPainter.RenderItemKind057(ge, this);
                            break;
                        #endregion

                        #region Ping Pong
                        case xm.ControlSize.PingPong:
                            Rendering.ItemPainter.RenderItemKind044(ge, this);
                            break;
                        #endregion

                        #region Path Horizontal
                        case xm.ControlSize.PathHorizontal:
                            Rendering.ItemPainter.RenderItemKind051(ge, this);
                            break;
                        #endregion

                        #region Path Doman
                        case xm.ControlSize.PathDoman:
                            Rendering.ItemPainter.RenderItemKind049(ge, this);
                            break;
                        #endregion

                        #region Donut
                        case xm.ControlSize.Donut:
                            Rendering.ItemPainter.RenderItemKind041(ge, this);
                            break;
                        #endregion

                        #region Counterclockwise
                        case xm.ControlSize.Counterclockwise:
                            Rendering.ItemPainter.RenderItemKind037(ge, this);
                            break;
                        #endregion

                        #region Clockwise
                        case xm.ControlSize.Clockwise:
                            Rendering.ItemPainter.RenderItemKind038(ge, this);
                            break;
                        #endregion

                        #region Circular Arch
                        case xm.ControlSize.CircularArch:
                            Rendering.ItemPainter.RenderItemKind036(ge, this);
                            break;
                        #endregion

                        #region Image Blue
                        // Both image styles share one painter here, although ComputeHitBounds and
                        // ComputeRenderBounds give ImageBlue extra width and leave ImageBlueAlt to
                        // the default padding.
                        case xm.ControlSize.ImageBlue:
                        case xm.ControlSize.ImageBlueAlt:
                            Rendering.ItemPainter.RenderItemKind134(ge, this);
                            break;
                        #endregion

                        #region Mouse Pointer
                        case xm.ControlSize.MousePointer:
                            Rendering.ItemPainter.RenderItemKind056(ge, this);
                            break;
                        #endregion

                        #region Critical Path
                        case xm.ControlSize.CriticalPath:
                            Rendering.ItemPainter.RenderItemKind046(ge, this);
                            break;
                        #endregion

                        #region Clock
                        case xm.ControlSize.Clock:
                            Rendering.ItemPainter.RenderItemKind130(ge, this);
                            break;
                        #endregion

                        #region Calendar
                        case xm.ControlSize.Calendar:
                            Rendering.ItemPainter.RenderItemKind126(ge, this);
                            break;
                        #endregion

                        #region Bullseye
                        case xm.ControlSize.Bullseye:
                            Rendering.ItemPainter.RenderItemKind114(ge, this);
                            break;
                        #endregion

                        #region Communication Tower
                        case xm.ControlSize.CommunicationTower:
                            Rendering.ItemPainter.RenderItemKind122(ge, this);
                            break;
                        #endregion

                        #region Binders
                        case xm.ControlSize.Binders:
                            Rendering.ItemPainter.RenderItemKind031(ge, this);
                            break;
                        #endregion

                        #region Stamp
                        case xm.ControlSize.Stamp:
                            Rendering.ItemPainter.RenderItemKind079(ge, this);
                            break;
                        #endregion

                        #region Star Burst
                        case xm.ControlSize.StarBurst:
                            Rendering.ItemPainter.RenderItemKind089(ge, this);
                            break;
                        #endregion

                        #region Old Scroll
                        case xm.ControlSize.OldScroll:
                            Rendering.ItemPainter.RenderItemKind085(ge, this);
                            break;
                        #endregion

                        #region Open Book
                        case xm.ControlSize.OpenBook:
                            Rendering.ItemPainter.RenderItemKind083(ge, this);
                            break;
                        #endregion

                        #region Layers
                        case xm.ControlSize.Layers:
                            Rendering.ItemPainter.RenderItemKind101(ge, this);
                            break;
                        #endregion

                        #region Switch
                        case xm.ControlSize.Switch:
                            Rendering.ItemPainter.RenderItemKind110(ge, this);
                            break;
                        #endregion

                        #region Text Item
                        // The TextItem style shares DrawTextItem with the Ellipse kind.
                        case xm.ControlSize.TextItem:
                            Rendering.ItemPainter.DrawTextItem(ge, this);
                            break;
                        #endregion

                        #region Default
                        // Any style without its own case draws only when an annotation is set and
                        // its GetItems() has at least one entry, and then as a text block. A null
                        // annotation or an empty item list leaves the shape undrawn, though ge has
                        // already been reset.
                        default:
                            if (GetAnnotation() != null && GetAnnotation().GetItems().Count > 0)
                                Rendering.ItemPainter.RenderItemKind002(ge, this);
                            break;
                        #endregion
                    }
                    break;

                #region Empty case
                // The kinds listed in this region draw nothing. By this point ge has still been
                // reset and, with bg true, left and top have still been moved.
                case cmo.ShapeKind.Point:
                    break;

                case cmo.ShapeKind.Marker:
                    break;

                case cmo.ShapeKind.Label:
                    break;

                case cmo.ShapeKind.Hexagon:
                    break;

                case cmo.ShapeKind.Triangle:
                    break;

                case cmo.ShapeKind.Pentagon:
                    break;

                case cmo.ShapeKind.Cross:
                    break;

                case cmo.ShapeKind.Frame:
                    break;

                case cmo.ShapeKind.Bracket:
                    break;

                case cmo.ShapeKind.Brace:
                    break;

                case cmo.ShapeKind.Table:
                    break;

                case cmo.ShapeKind.Chart:
                    break;

                case cmo.ShapeKind.Container:
                    break;

                case cmo.ShapeKind.Placeholder:
                    break;
                #endregion

                // Kinds not named anywhere in this switch also draw nothing, the same as the empty
                // region above.
                default:
                    break;
            }
        }


        /// <summary>
        ///  Defines the real rectangle for extending shapes
        /// </summary>
        private void ComputeHitBounds()
        {
            // The whole computation runs only while atbg(812) returns true. Otherwise hitBounds is
            // left as it is and boundsReady stays false, so GetHitBounds and Draw enter again on
            // every call.
            if (Config2.FeatureFlags.atbg(812))
            {
                //  Defines a generic rectangle for each type of shape
                this.hitBounds = GetBounds();

                // Note, Table, Chart, Container and Placeholder have no case here, so, like the
                // empty region, they keep the plain GetBounds set just above.
                switch (GetKind())
                {
                    case cmo.ShapeKind.Custom:
                        // Draw style is read only inside the Custom case, so for other kinds its
                        // value has no effect on the padding.
                        xm.ControlSize style = GetDrawStyle();
                        // Every inner branch assigns this local, and its value replaces hitBounds
                        // after the inner switch. Any earlier write to hitBounds inside a branch
                        // is therefore overwritten by this value.
                        RectangleF bounds;
                        switch (style)
                        {
                            #region Rotated
                            // These three styles hand the whole shape to
                            // Rendering2.ShapeRenderer.GetRotatedBounds, and its result becomes
                            // hitBounds with no outline padding added here.
                            case xm.ControlSize.HorizontalScroll:
                            case xm.ControlSize.PuzzlePiece:
                            case xm.ControlSize.FlyingBird:
                                bounds = Rendering2.ShapeRenderer.GetRotatedBounds(this);
                                break;
                            #endregion

                            #region Line Width
                            case xm.ControlSize.TraceVertical:
                            case xm.ControlSize.CurrentHeading:
                            case xm.ControlSize.TraceHeading:
                                // Adds GetWidth() to width and height without moving the origin, so the
                                // padding lies only on the right and bottom. Example: (10, 20,
                                // 100, 50) with GetWidth() 4 becomes (10, 20, 104, 54).
                                bounds = new RectangleF(GetBounds().X, GetBounds().Y, GetBounds().Width + GetOutlineStyle().GetWidth(), GetBounds().Height + GetOutlineStyle().GetWidth());
                                break;
                            #endregion

                            #region Single Arrow
                            case xm.ControlSize.SingleArrow:
                                // An outline with GetWidth() of 1 or less uses GetPaddedBounds; a
                                // thicker one is measured like a connector.
                                if (GetOutlineStyle().GetWidth() <= 1f)
                                    bounds = Rendering2.ShapeRenderer.GetPaddedBounds(this);
                                else
                                    bounds = Rendering2.ShapeRenderer.GetConnectorBounds(this);
                                break;
                            #endregion

                            #region Arrows
                            // The prepared local below is thrown away once a helper is called.
                            // What carries over to the helper is the grown width and height of the
                            // shape itself, which it reads through the shape passed in.
                            case xm.ControlSize.ThreeWayArrow:
                            case xm.ControlSize.CentralArrow:
                            case xm.ControlSize.CrossArrow:
                            case xm.ControlSize.DiamondArrow:

                                #region Line Width
                                // A width or height of 1 or less is grown by 2 in the shape's own
                                // fields as well as in the local rectangle. The helpers below
                                // receive the shape itself, and their result replaces bounds, so
                                // only the change to width and height carries on. Example: width
                                // 0.5 becomes 2.5. Because of the flag, this method applies this
                                // growth at most once.
                                bounds = this.hitBounds;
                                if (GetWidth() <= 1f)
                                {
                                    bounds.Width += 2f;
                                    width += 2f;
                                }
                                if (GetHeight() <= 1f)
                                {
                                    bounds.Height += 2f;
                                    height += 2f;
                                }
                                #endregion

                                // Angles 1 to 179 and 181 to 360 go to GetAngledBounds, while 0
                                // and 180 go to GetOuterBounds. Example: angle 90 uses
                                // GetAngledBounds, and angle 360, which SetAngle keeps for 360 or
                                // -360, also counts as angled.
                                if (GetAngle() > 0 && GetAngle() != 180)
                                    bounds = Rendering2.ShapeRenderer.GetAngledBounds(this);
                                else
                                    bounds = Rendering2.ShapeRenderer.GetOuterBounds(this);
                                break;

                            // This group gets the same growth of width and height as the one
                            // above. It differs only in its unrotated helper, GetLabelBounds
                            // instead of GetOuterBounds.
                            case xm.ControlSize.DoubleArrow:
                            case xm.ControlSize.TwoWayArrow:
                            case xm.ControlSize.ForkArrow:
                            case xm.ControlSize.LineArrow:

                                #region Line Width
                                bounds = this.hitBounds;
                                if (GetWidth() <= 1f)
                                {
                                    bounds.Width += 2f;
                                    width += 2f;
                                }
                                if (GetHeight() <= 1f)
                                {
                                    bounds.Height += 2f;
                                    height += 2f;
                                }
                                #endregion

                                // The same angle test as above: 0 and 180 use GetLabelBounds, and
                                // every other angle from SetAngle's range uses GetAngledBounds.
                                if (GetAngle() > 0 && GetAngle() != 180)
                                    bounds = Rendering2.ShapeRenderer.GetAngledBounds(this);
                                else
                                    bounds = Rendering2.ShapeRenderer.GetLabelBounds(this);
                                break;
                            #endregion

                            #region Bullseye
                            // Bullseye takes its rectangle entirely from GetCurveBounds, with no
                            // outline padding applied in this method.
                            case xm.ControlSize.Bullseye:
                                bounds = Rendering2.ShapeRenderer.GetCurveBounds(this);
                                break;
                            #endregion

                            #region Image Blue
                            case xm.ControlSize.ImageBlue:
                                // Padded only on the right and bottom, with 25 more units of
                                // width. Example: width 100 with GetWidth() 2 gives 127. ImageBlueAlt
                                // is not listed, so it takes the default padding.
                                bounds = new RectangleF(GetBounds().X, GetBounds().Y, GetBounds().Width + GetOutlineStyle().GetWidth() + 25f, GetBounds().Height + GetOutlineStyle().GetWidth());
                                break;
                            #endregion

                            #region Default
                            default:
                                // Pads by GetWidth() on every side: width and height grow by GetWidth(),
                                // then Inflate adds GetWidth()/2 on each side. Example: (10, 20, 100,
                                // 50) with GetWidth() 4 gives (8, 18, 108, 58). Straight and every
                                // unlisted style land here.
                                this.hitBounds = new RectangleF(GetBounds().X, GetBounds().Y, GetBounds().Width + GetOutlineStyle().GetWidth(), GetBounds().Height + GetOutlineStyle().GetWidth());
                                this.hitBounds.Inflate(GetOutlineStyle().GetWidth() / 2f, GetOutlineStyle().GetWidth() / 2f);
                                bounds = this.hitBounds;
                                break;
                            #endregion
                        }
                        // Copies the chosen rectangle into the field. In the default branch this
                        // rewrites the same value, and in every other branch it replaces the plain
                        // GetBounds set before the switch.
                        this.hitBounds = bounds;
                        break;

                    #region Group
                    // A Group pads like the Custom default and ignores its children's sizes.
                    // Example: (10, 20, 100, 50) with GetWidth() 2 becomes (10, 20, 102, 52), then
                    // Inflate(1, 1) gives (9, 19, 104, 54).
                    case cmo.ShapeKind.Group:
                        this.hitBounds = new RectangleF(GetBounds().X, GetBounds().Y, GetBounds().Width + GetOutlineStyle().GetWidth(), GetBounds().Height + GetOutlineStyle().GetWidth());
                        this.hitBounds.Inflate(GetOutlineStyle().GetWidth() / 2f, GetOutlineStyle().GetWidth() / 2f);
                        break;
                    #endregion

                    #region Connector
                    // A Connector's rectangle comes wholly from GetConnectorBounds, so its own
                    // width and height enter only through what that helper reads from the shape.
                    case cmo.ShapeKind.Connector:
                        this.hitBounds = Rendering2.ShapeRenderer.GetConnectorBounds(this);
                        break;
                    #endregion

                    #region Polyline
                    // Same padding as Group. With GetWidth() 0, width, height and Inflate add
                    // nothing, so the rectangle equals GetBounds.
                    case cmo.ShapeKind.Polyline:
                        this.hitBounds = new RectangleF(GetBounds().X, GetBounds().Y, GetBounds().Width + GetOutlineStyle().GetWidth(), GetBounds().Height + GetOutlineStyle().GetWidth());
                        this.hitBounds.Inflate(GetOutlineStyle().GetWidth() / 2f, GetOutlineStyle().GetWidth() / 2f);
                        break;
                    #endregion

                    // hitBounds still equals GetBounds() here. It is padded by GetWidth()/2 on each
                    // side only when method_0() is false. Example: width 100 with GetWidth() 4 gives
                    // 104.
                    case cmo.ShapeKind.RoundedRectangle:
                    case cmo.ShapeKind.Ellipse:
                    case cmo.ShapeKind.TextRectangle3D:
                    case cmo.ShapeKind.TextEllipse3D:
                        // When GetOutlineStyle().IsNone() is true, hitBounds stays the plain
                        // bounds whatever GetWidth() returns, so a thick but hidden outline adds
                        // no padding.
                        if (!GetOutlineStyle().IsNone())
                            this.hitBounds.Inflate(GetOutlineStyle().GetWidth() / 2f, GetOutlineStyle().GetWidth() / 2f);
                        break;

                    case cmo.ShapeKind.Star:
                        float accumulator = 0f;
                        // Null and the empty string both leave 0, so only the half-unit inflate
                        // applies. Any other text, even a single space, gives 12 and lifts the top
                        // by 6.
                        if (GetText() != null && GetText() != "") accumulator = 12f;

                        // Example: (10, 20, 100, 50) with GetWidth() 2 and text gives (10, 20, 102,
                        // 52). Inflate turns that into (9.5, 19.5, 103, 53), then Y becomes 13.5
                        // and height 59, and the bottom stays at 72.5.
                        this.hitBounds = new RectangleF(GetBounds().X, GetBounds().Y, GetBounds().Width + GetOutlineStyle().GetWidth(), GetBounds().Height + GetOutlineStyle().GetWidth());
                        this.hitBounds.Inflate(.5f, .5f);
                        this.hitBounds.Y -= accumulator / 2f;
                        this.hitBounds.Height += accumulator / 2f;
                        break;

                    case cmo.ShapeKind.ThreeDimensional:
                    case cmo.ShapeKind.Callout:
                    case cmo.ShapeKind.Octagon:
                        // Width and height grow by GetWidth(), then by a fixed half unit on each side
                        // whatever GetWidth() is. Example: (10, 20, 100, 50) with GetWidth() 2 gives (9.5,
                        // 19.5, 103, 53).
                        this.hitBounds = new RectangleF(GetBounds().X, GetBounds().Y, GetBounds().Width + GetOutlineStyle().GetWidth(), GetBounds().Height + GetOutlineStyle().GetWidth());
                        this.hitBounds.Inflate(.5f, .5f);
                        break;

                    case cmo.ShapeKind.Picture:
                    case cmo.ShapeKind.EmbeddedPicture:
                        // Pictures pad by the full GetWidth() on each side, twice as much as the
                        // rounded kinds. Example: width 100 with GetWidth() 3 gives 106, starting 3
                        // units further left.
                        if (!GetOutlineStyle().IsNone())
                            this.hitBounds.Inflate(GetOutlineStyle().GetWidth(), GetOutlineStyle().GetWidth());
                        break;

                    #region Empty case
                    // These kinds keep the plain GetBounds. Heptagon and TextBlock are among them,
                    // although Draw has painters for both.
                    case cmo.ShapeKind.Point:
                        break;

                    case cmo.ShapeKind.Marker:
                        break;

                    case cmo.ShapeKind.TextBlock:
                        break;

                    case cmo.ShapeKind.Label:
                        break;

                    case cmo.ShapeKind.Hexagon:
                        break;

                    case cmo.ShapeKind.Heptagon:
                        break;

                    case cmo.ShapeKind.Triangle:
                        break;

                    case cmo.ShapeKind.Pentagon:
                        break;

                    case cmo.ShapeKind.Cross:
                        break;

                    case cmo.ShapeKind.Frame:
                        break;

                    case cmo.ShapeKind.Bracket:
                        break;

                    case cmo.ShapeKind.Brace:
                        break;
                    #endregion
                }
                // Set on every path inside the flag check, the empty kinds included, so each shape
                // reaches the switch at most once and any later change to its size leaves
                // hitBounds as it is.
                this.boundsReady = true;
            }
        }

        /// <summary>
        /// Defines real anchors
        /// </summary>
        private void AdjustAnchors()
        {
            //  Adds a correction for xand Y secoordinates based on the new generic rectangle
            float accumulatorX = GetLeft();
            // Reading GetHitBounds may run ComputeHitBounds first, so calling this can also grow
            // width or height for the arrow styles before the difference is taken.
            RectangleF tempRect = GetHitBounds();
            // The gap between the shape's left and the padded left. Example: left 10 with default
            // Custom padding from GetWidth() 4 gives hitBounds.X 8, so differenceX is 2. Kinds
            // that keep plain bounds give 0 here and nothing moves.
            float differenceX = accumulatorX - tempRect.X;
            float accumulatorY = GetTop();
            // Reads the same cached rectangle again; nothing has changed between the two reads, so
            // temRect equals tempRect.
            RectangleF temRect = GetHitBounds();
            float differenceY = accumulatorY - temRect.Y;
            // Continuing the example, left becomes 12 and, with top 20 against hitBounds.Y 18, top
            // becomes 22. GetBounds then reports the moved origin.
            SetLeft(GetLeft() + differenceX);
            SetTop(GetTop() + differenceY);
            // The cached rectangle is shifted by the same amounts because it is not recomputed. In
            // the example hitBounds.X goes from 8 to 10 and Y from 18 to 20, keeping the padding
            // on the same side as before.
            hitBounds.X += differenceX;
            hitBounds.Y += differenceY;
        }

        /// <summary>
        /// All size getters need to check that correction is being done
        /// </summary>
        public void EnsureHitBounds()
        {
            // Runs ComputeRenderBounds, which sets only renderBoundsReady, so hitBounds is still
            // computed on its first use.
            if (!this.renderBoundsReady) ComputeRenderBounds();
        }

        public xm.ControlSize GetDrawStyle()
        {
            return this.drawStyle;
        }
        /// <summary>
        /// A new style takes effect in Draw right away, but bounds already cached keep the padding
        /// of the style that was set when they were computed.
        /// </summary>
        public void SetDrawStyle(xm.ControlSize value)
        {
            this.drawStyle = value;
        }

        public Graphics2.RenderContext GetRenderContext()
        {
            return this.renderContext;
        }
        public void SetRenderContext(Graphics2.RenderContext value)
        {
            this.renderContext = value;
        }
        /// <summary>
        /// The entry point for repainting from the stored context. It uses bg true, so each call
        /// that passes IsRenderable also runs AdjustAnchors.
        /// </summary>
        public void Refresh()
        {
            // Leaves without drawing and without touching the context when the hit bounds have no
            // area. A shape whose hit bounds were never computed under atbg(812) therefore never
            // paints here, unless its style is Straight or SingleArrow.
            if (!IsRenderable())
                return;
            // A null context passes the IsRenderable check and then throws NullReferenceException
            // at ge.Reset() inside Draw, unless atbg(808) makes Draw return first.
            Draw(GetRenderContext(), true);
        }

        /// <summary>
        /// Has a side effect: GetHitBounds may compute and cache hitBounds here and, for some arrow
        /// styles, grow the width and height fields.
        /// </summary>
        internal bool IsRenderable()
        {
            // The nested if has no else, so Straight and SingleArrow skip the size test entirely.
            // Example: a Straight line with height 0 is renderable, while an Ellipse whose hit
            // bounds are 0 wide is not.
            if (GetDrawStyle() != xm.ControlSize.Straight && GetDrawStyle() != xm.ControlSize.SingleArrow)
                if (GetHitBounds().Width <= 0 || GetHitBounds().Height <= 0)
                    return false;
            // Reached by the two line styles and by any shape whose hit bounds are at least
            // slightly positive in both width and height.
            return true;
        }


        internal RectangleF GetRenderBounds()
        {
            // Computes on first use; later calls return the cached renderBounds.
            if (!this.renderBoundsReady)
                ComputeRenderBounds();
            // While atbg(816) is true, a first call returns the field's default, the empty
            // rectangle at the origin, unless other code in the assembly has written renderBounds.
            return this.renderBounds;
        }

        /// <summary>
        ///  Defines the real rectangle for extending shapes
        /// </summary>
        private void ComputeRenderBounds()
        {
            // While atbg(816) is true this returns before setting renderBoundsReady, so every call comes
            // back here and renderBounds keeps its previous value.
            if (Config2.FeatureFlags.atbg(816))
                return;
            //  Defines a generic rectangle for each type of shape
            this.renderBounds = GetBounds();

            // This switch lists the same kinds as ComputeHitBounds. Note, Table, Chart, Container
            // and Placeholder likewise keep the plain bounds set just above.
            switch (GetKind())
            {
                case cmo.ShapeKind.Custom:
                    // As in the hit bounds, the style matters only inside the Custom case. The
                    // Straight check after this inner switch also reads it, but only for Custom
                    // shapes.
                    xm.ControlSize style = GetDrawStyle();
                    RectangleF bounds;
                    switch (style)
                    {
                        #region Rotated
                        // These three styles take GetRotatedBounds unpadded, just as they do in
                        // the hit bounds.
                        case xm.ControlSize.HorizontalScroll:
                        case xm.ControlSize.PuzzlePiece:
                        case xm.ControlSize.FlyingBird:
                            bounds = Rendering2.ShapeRenderer.GetRotatedBounds(this);
                            break;
                        #endregion

                        #region Line Width
                        // Padding only to the right and below. Example: (0, 0, 40, 40) with
                        // GetWidth() 3 gives (0, 0, 43, 43).
                        case xm.ControlSize.TraceVertical:
                        case xm.ControlSize.CurrentHeading:
                        case xm.ControlSize.TraceHeading:
                            bounds = new RectangleF(GetBounds().X, GetBounds().Y, GetBounds().Width + GetOutlineStyle().GetWidth(), GetBounds().Height + GetOutlineStyle().GetWidth());
                            break;
                        #endregion

                        #region Single Arrow
                        // The result here still passes through the Straight and SingleArrow
                        // centring after the switch, so a thin, flat SingleArrow is also moved up
                        // by half its height.
                        case xm.ControlSize.SingleArrow:
                            if (GetOutlineStyle().GetWidth() <= 1f)
                                bounds = Rendering2.ShapeRenderer.GetPaddedBounds(this);
                            else
                                bounds = Rendering2.ShapeRenderer.GetConnectorBounds(this);
                            break;
                        #endregion

                        #region Arrows
                        // Example: width 1 and height 40 make width 3 in the field, and the helper
                        // then reads that width from the shape. Height 40 is above 1, so it stays.
                        case xm.ControlSize.ThreeWayArrow:
                        case xm.ControlSize.CentralArrow:
                        case xm.ControlSize.CrossArrow:
                        case xm.ControlSize.DiamondArrow:

                            #region Line Width
                            bounds = this.renderBounds;
                            if (GetWidth() <= 1f)
                            {
                                bounds.Width += 2f;
                                // This is the same growth of the width and height fields as in
                                // ComputeHitBounds. Once either method has grown a side above 1,
                                // the other leaves it.
                                width += 2f;
                            }
                            if (GetHeight() <= 1f)
                            {
                                bounds.Height += 2f;
                                height += 2f;
                            }
                            #endregion

                            // The same split as in the hit bounds: only angles 0 and 180 use
                            // GetOuterBounds.
                            if (GetAngle() > 0 && GetAngle() != 180)
                                bounds = Rendering2.ShapeRenderer.GetAngledBounds(this);
                            else
                                bounds = Rendering2.ShapeRenderer.GetOuterBounds(this);
                            break;

                        // Unrotated shapes of this group use GetLabelBounds. All other angles use
                        // GetAngledBounds, after the same growth of small sides.
                        case xm.ControlSize.DoubleArrow:
                        case xm.ControlSize.TwoWayArrow:
                        case xm.ControlSize.ForkArrow:
                        case xm.ControlSize.LineArrow:

                            #region Line Width
                            bounds = this.renderBounds;
                            if (GetWidth() <= 1f)
                            {
                                bounds.Width += 2f;
                                width += 2f;
                            }
                            if (GetHeight() <= 1f)
                            {
                                bounds.Height += 2f;
                                height += 2f;
                            }
                            #endregion

                            if (GetAngle() > 0 && GetAngle() != 180)
                                bounds = Rendering2.ShapeRenderer.GetAngledBounds(this);
                            else
                                bounds = Rendering2.ShapeRenderer.GetLabelBounds(this);
                            break;
                        #endregion

                        #region Bullseye
                        // The same helper as in the hit bounds, so both rectangles agree for this
                        // style as long as the shape's fields are unchanged between the two calls.
                        case xm.ControlSize.Bullseye:
                            bounds = Rendering2.ShapeRenderer.GetCurveBounds(this);
                            break;
                        #endregion

                        #region Image Blue
                        // Example: (10, 20, 100, 50) with GetWidth() 2 gives (10, 20, 127, 52),
                        // with the origin left in place.
                        case xm.ControlSize.ImageBlue:
                            bounds = new RectangleF(GetBounds().X, GetBounds().Y, GetBounds().Width + GetOutlineStyle().GetWidth() + 25f, GetBounds().Height + GetOutlineStyle().GetWidth());
                            break;
                        #endregion

                        #region Default
                        // Straight, style 0 and every other unlisted style get this padding.
                        // Example: (0, 0, 40, 20) with GetWidth() 2 becomes (0, 0, 42, 22), then
                        // (-1, -1, 44, 24).
                        default:
                            this.renderBounds = new RectangleF(GetBounds().X, GetBounds().Y, GetBounds().Width + GetOutlineStyle().GetWidth(), GetBounds().Height + GetOutlineStyle().GetWidth());
                            this.renderBounds.Inflate(GetOutlineStyle().GetWidth() / 2f, GetOutlineStyle().GetWidth() / 2f);
                            bounds = this.renderBounds;
                            break;
                        #endregion
                    }
                    // After this assignment, bounds and renderBounds are equal, and the centring
                    // below starts from bounds.
                    this.renderBounds = bounds;

                    #region Straight
                    // Straight has no case in the switch above, so it arrives here with the
                    // default padding. A line 1 unit high or less, with GetWidth() of 1 or less, is
                    // moved up by half the padded height so the rectangle is centred on the line.
                    // Thicker outlines keep bounds as is. Example: Straight at (10, 20, 100, 0)
                    // with GetWidth() 1 first gets (9.5, 19.5, 102, 2), then Y becomes 18.5.
                    if (GetDrawStyle() == xm.ControlSize.Straight || GetDrawStyle() == xm.ControlSize.SingleArrow)
                    {
                        if (this.height <= 1f)
                        {
                            // In the thick-outline branch, bounds already equals renderBounds, so
                            // that assignment leaves the rectangle as it is.
                            if (GetOutlineStyle().GetWidth() <= 1f)
                                this.renderBounds = new RectangleF(bounds.X, bounds.Y - bounds.Height / 2f, bounds.Width, bounds.Height);
                            else
                                this.renderBounds = bounds;
                        }
                        if (this.width <= 1f)
                        {
                            if (GetOutlineStyle().GetWidth() <= 1f)
                                this.renderBounds = new RectangleF(bounds.X - bounds.Width / 2f, bounds.Y, bounds.Width, bounds.Height);
                            else
                                this.renderBounds = bounds;
                        }
                    }
                    #endregion
                    break;

                #region Group
                // The same padding as the Group case in the hit bounds. Example: (0, 0, 50, 50)
                // with GetWidth() 4 gives (-2, -2, 58, 58).
                case cmo.ShapeKind.Group:
                    this.renderBounds = new RectangleF(GetBounds().X, GetBounds().Y, GetBounds().Width + GetOutlineStyle().GetWidth(), GetBounds().Height + GetOutlineStyle().GetWidth());
                    this.renderBounds.Inflate(GetOutlineStyle().GetWidth() / 2f, GetOutlineStyle().GetWidth() / 2f);
                    break;
                #endregion

                #region Connector
                // As in the hit bounds, GetConnectorBounds alone sets the rectangle for
                // connectors.
                case cmo.ShapeKind.Connector:
                    this.renderBounds = Rendering2.ShapeRenderer.GetConnectorBounds(this);
                    break;
                #endregion

                #region Polyline
                // Padded like Group and the Custom default. Example: (5, 5, 20, 10) with
                // GetWidth() 2 becomes (5, 5, 22, 12), then (4, 4, 24, 14).
                case cmo.ShapeKind.Polyline:
                    this.renderBounds = new RectangleF(GetBounds().X, GetBounds().Y, GetBounds().Width + GetOutlineStyle().GetWidth(), GetBounds().Height + GetOutlineStyle().GetWidth());
                    this.renderBounds.Inflate(GetOutlineStyle().GetWidth() / 2f, GetOutlineStyle().GetWidth() / 2f);
                    break;
                #endregion

                // Starts from the plain bounds set before the switch. Example: (10, 20, 100, 50)
                // with GetWidth() 6 and a visible outline gives (7, 17, 106, 56). When IsNone() is
                // true it stays (10, 20, 100, 50).
                case cmo.ShapeKind.RoundedRectangle:
                case cmo.ShapeKind.Ellipse:
                case cmo.ShapeKind.TextRectangle3D:
                case cmo.ShapeKind.TextEllipse3D:
                    if (!GetOutlineStyle().IsNone())
                        this.renderBounds.Inflate(GetOutlineStyle().GetWidth() / 2f, GetOutlineStyle().GetWidth() / 2f);
                    break;

                // Example without text: (10, 20, 100, 50) with GetWidth() 2 gives (10, 20, 102,
                // 52), then (9.5, 19.5, 103, 53). The accumulator stays 0, so there is no upward
                // shift.
                case cmo.ShapeKind.Star:
                    float accumulator = 0f;
                    if (GetText() != null && GetText() != "") accumulator = 12f;

                    this.renderBounds = new RectangleF(GetBounds().X, GetBounds().Y, GetBounds().Width + GetOutlineStyle().GetWidth(), GetBounds().Height + GetOutlineStyle().GetWidth());
                    this.renderBounds.Inflate(.5f, .5f);
                    this.renderBounds.Y -= accumulator / 2f;
                    this.renderBounds.Height += accumulator / 2f;
                    break;

                // The half-unit inflate applies even with no outline width. Example: (10, 20, 100,
                // 50) with GetWidth() 0 gives (9.5, 19.5, 101, 51).
                case cmo.ShapeKind.ThreeDimensional:
                case cmo.ShapeKind.Callout:
                case cmo.ShapeKind.Octagon:
                    this.renderBounds = new RectangleF(GetBounds().X, GetBounds().Y, GetBounds().Width + GetOutlineStyle().GetWidth(), GetBounds().Height + GetOutlineStyle().GetWidth());
                    this.renderBounds.Inflate(.5f, .5f);
                    break;

                // Example: GetWidth() 1.5 with a visible outline moves X left by 1.5 and adds 3 to
                // the width. A hidden outline keeps the plain bounds.
                case cmo.ShapeKind.Picture:
                case cmo.ShapeKind.EmbeddedPicture:
                    if (!GetOutlineStyle().IsNone())
                        this.renderBounds.Inflate(GetOutlineStyle().GetWidth(), GetOutlineStyle().GetWidth());
                    break;

                #region Empty case
                // These kinds keep the plain bounds, matching their hit bounds.
                case cmo.ShapeKind.Point:
                    break;

                case cmo.ShapeKind.Marker:
                    break;

                case cmo.ShapeKind.TextBlock:
                    break;

                case cmo.ShapeKind.Label:
                    break;

                case cmo.ShapeKind.Hexagon:
                    break;

                case cmo.ShapeKind.Heptagon:
                    break;

                case cmo.ShapeKind.Triangle:
                    break;

                case cmo.ShapeKind.Pentagon:
                    break;

                case cmo.ShapeKind.Cross:
                    break;

                case cmo.ShapeKind.Frame:
                    break;

                case cmo.ShapeKind.Bracket:
                    break;

                case cmo.ShapeKind.Brace:
                    break;
                #endregion
            }
            // Reached on every path past the flag check, so later calls to GetRenderBounds and
            // EnsureHitBounds return the cached value without recomputing it.
            this.renderBoundsReady = true;
        }
    }
}
