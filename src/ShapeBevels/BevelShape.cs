/*
 * Draws a beveled box directly instead of returning a path: a front face plus two slanted bands
 * along two of its edges, filled separately and then outlined, followed by the label. Draw runs
 * only when atbg(12172) is false. It saves the value from imethod_54, requests anti-aliasing
 * through imethod_55, builds one brush and one pen, and derives a bevel depth from the height. The
 * fill pass runs when the style is not none, and the stroke pass runs when the stroke is not
 * empty. Each pass picks seven points by Format.ZOrder on its own. Then base.DrawText() writes the
 * text and the saved smoothing mode is passed back to imethod_55.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ShapeBevels
{
	/// <summary>  
	///  通過GraphicsPath繪圖對象來描繪斜角圖形
	/// </summary>
	internal class BevelShape : ShapeRendering5.ShapeRenderer
	{

		/// <summary>
		///  構造方法
		///  </summary>
		internal BevelShape(Graphics2.RenderContext gdiGraphics, float lx, float ly, Diagramming.DiagramShape rectBound) : base(gdiGraphics, lx, ly, rectBound)
		{
		}

		/// <summary> 
		///  此方法為父類方法
		/// </summary>
		internal override void Draw()
		{
			// When the flag is true, nothing is drawn and the smoothing mode is left as it was.
			// Throughout, TextInsetTop serves as the X offset and TextInsetRight as the Y offset.
			if (!Config2.FeatureFlags.atbg(12172))
			{
				// 畫布專用X軸偏移量
				float lx = this.TextInsetTop;
				// 畫布專用Y軸偏移量
				float ly = this.TextInsetRight;
				// 圖形區域
				RectangleF _rectRegion = this.Format.Bounds();
				// 寬度
				float _width = _rectRegion.Width;
				// 高度
				float _height = this.Format.Bounds().Height;
				// 矩形
				RectangleF _rect = new RectangleF(lx, ly, _width, _height);
				// 畫布裡面的原來的 Graphics.SmoothingMode 登記模式
				System.Drawing.Drawing2D.SmoothingMode _pad_graphics_SmoothingMode = this.Graphics.imethod_54(); 
				// 固定需求
				this.Graphics.imethod_55(System.Drawing.Drawing2D.SmoothingMode.AntiAlias); 
				// 填充畫刷
				System.Drawing.Brush brushFill = App.Diagrams.Rendering.DiagramRenderer.CreateBaseBrush(this.Format.Style(), _rect); 
				// 指示Pen  
				System.Drawing.Pen penIndicator = App.Diagrams.Rendering.DiagramRenderer.CreateLinePen(this.Format.Stroke());
				// 七個頂點的定位
				System.Drawing.PointF[] rectLine = new System.Drawing.PointF[7];
				// 截角
				float _efficiency_angle_cutting = 0.0f; 
				// Bevel depth. Example: height 50 with kcd[0] = 30000 gives 50 * 30000 / 100000 =
				// 15. Without extra, or with an empty kcd, it is 50 * 0.24 = 12. The examples
				// below use width 100, height 50, depth 12 and zero offsets.
				if (this.Format.extra != null)
					if (this.Format.extra.kcd.Count > 0)
						_efficiency_angle_cutting = _rect.Height * System.Convert.ToSingle(this.Format.extra.kcd[0]) / 100000;
					else
						_efficiency_angle_cutting = _rect.Height * 0.24f;
				else
					_efficiency_angle_cutting = _rect.Height * 0.24f; 

				// 填充畫刷  
				if (this.Format.Style().GetIsNone() == false)
				{
					// A zero depth means no bevel, so brushFill and the whole rectangle go to iba
					// and the ZOrder switch is skipped.
					if (_efficiency_angle_cutting == 0.0f)
						this.Graphics.iba(brushFill, _rect);
					else
					{
						// Each case fills three quadrilaterals: one with brushFill and two with
						// brushes from CreateFillBrush, each built over a helper rectangle with
						// the factors (1f, 20f) or (0.8f, 0f). ZOrder values other than 1 to 4
						// match no case, so nothing is filled.
						switch (this.Format.ZOrder)
						{
							// Case 1 has bands along the top and right edges. Points: (0,12),
							// (12,0), (100,0), (88,12), (100,38), (88,50), (0,50).
							case 1:
							{
								// All seven slots are overwritten before any path is built, so
								// values left from a previous call or pass never leak into this
								// case.
								rectLine[0].X = this.TextInsetTop;
								rectLine[0].Y = _efficiency_angle_cutting + this.TextInsetRight;
								rectLine[1].X = _efficiency_angle_cutting + this.TextInsetTop;
								rectLine[1].Y = this.TextInsetRight;
								rectLine[2].X = _rect.Width + this.TextInsetTop;
								rectLine[2].Y = this.TextInsetRight;
								rectLine[3].X = _rect.Width - _efficiency_angle_cutting + this.TextInsetTop;
								rectLine[3].Y = _efficiency_angle_cutting + this.TextInsetRight;
								rectLine[4].X = _rect.Width + this.TextInsetTop;
								rectLine[4].Y = _rect.Height - _efficiency_angle_cutting + this.TextInsetRight;
								rectLine[5].X = _rect.Width - _efficiency_angle_cutting + this.TextInsetTop;
								rectLine[5].Y = _rect.Height + this.TextInsetRight;
								rectLine[6].X = this.TextInsetTop;
								rectLine[6].Y = _rect.Height + this.TextInsetRight;

								// Top band (0,12), (12,0), (100,0), (88,12), filled with a (1f,
								// 20f) brush built over the top strip of height 12.
								System.Drawing.Drawing2D.GraphicsPath pathTempFilla = new System.Drawing.Drawing2D.GraphicsPath();

								RectangleF fillRectanglee = new RectangleF(lx, ly, _width, _efficiency_angle_cutting);
								pathTempFilla.AddLine(rectLine[0], rectLine[1]);
								pathTempFilla.AddLine(rectLine[1], rectLine[2]);
								pathTempFilla.AddLine(rectLine[2], rectLine[3]);
								pathTempFilla.AddLine(rectLine[3], rectLine[0]);
								pathTempFilla.CloseFigure();
								//  填充畫刷 
								this.Graphics.FillPath(App.Diagrams.Rendering.DiagramRenderer.CreateFillBrush(this.Format.Style(), fillRectanglee, 1f, 20f), pathTempFilla);
								// Front face (0,12), (88,12), (88,50), (0,50), filled with
								// brushFill.
								System.Drawing.Drawing2D.GraphicsPath pathTempFillb = new System.Drawing.Drawing2D.GraphicsPath();
								pathTempFillb.AddLine(rectLine[0], rectLine[3]);
								pathTempFillb.AddLine(rectLine[3], rectLine[5]);
								pathTempFillb.AddLine(rectLine[5], rectLine[6]);
								pathTempFillb.AddLine(rectLine[6], rectLine[0]);
								pathTempFillb.CloseFigure(); 
								//  填充畫刷 
								this.Graphics.FillPath(brushFill, pathTempFillb);
								// Right band (88,12), (100,0), (100,38), (88,50), filled with a
								// (0.8f, 0f) brush built over the right strip of width 12.
								System.Drawing.Drawing2D.GraphicsPath pathTempFillc = new System.Drawing.Drawing2D.GraphicsPath();
								RectangleF fillRectanglec = new RectangleF(lx + _width - _efficiency_angle_cutting, ly, _efficiency_angle_cutting, _height); 
								pathTempFillc.AddLine(rectLine[3], rectLine[2]); 
								pathTempFillc.AddLine(rectLine[2], rectLine[4]);
								pathTempFillc.AddLine(rectLine[4], rectLine[5]);
								pathTempFillc.AddLine(rectLine[5], rectLine[3]);
								pathTempFillc.CloseFigure(); 

								//  填充畫刷  
								this.Graphics.FillPath(App.Diagrams.Rendering.DiagramRenderer.CreateFillBrush(this.Format.Style(), fillRectanglec, 0.8f, 0f), pathTempFillc);

								break;
							}

							// Case 2 has bands along the right and bottom edges. Points: (0,38),
							// (0,0), (88,0), (88,38), (100,12), (100,50), (12,50).
							case 2:
							{
								rectLine[0].X = this.TextInsetTop;
								rectLine[0].Y = _rect.Height - _efficiency_angle_cutting + this.TextInsetRight;
								rectLine[1].X = this.TextInsetTop;
								rectLine[1].Y = this.TextInsetRight;
								rectLine[2].X = _rect.Width - _efficiency_angle_cutting + this.TextInsetTop;
								rectLine[2].Y = this.TextInsetRight;
								rectLine[3].X = _rect.Width - _efficiency_angle_cutting + this.TextInsetTop;
								rectLine[3].Y = _rect.Height - _efficiency_angle_cutting + this.TextInsetRight;
								rectLine[4].X = _rect.Width + this.TextInsetTop;
								rectLine[4].Y = _efficiency_angle_cutting + this.TextInsetRight;
								rectLine[5].X = _rect.Width + this.TextInsetTop;
								rectLine[5].Y = _rect.Height + this.TextInsetRight;
								rectLine[6].X = _efficiency_angle_cutting + this.TextInsetTop;
								rectLine[6].Y = _rect.Height + this.TextInsetRight;

								// Front face (0,38), (0,0), (88,0), (88,38), filled with
								// brushFill.
								System.Drawing.Drawing2D.GraphicsPath pathCutca = new System.Drawing.Drawing2D.GraphicsPath();
								pathCutca.AddLine(rectLine[0], rectLine[1]);
								pathCutca.AddLine(rectLine[1], rectLine[2]);
								pathCutca.AddLine(rectLine[2], rectLine[3]);
								pathCutca.AddLine(rectLine[3], rectLine[0]);
								pathCutca.CloseFigure();   //  填充畫刷 
								this.Graphics.FillPath(brushFill, pathCutca);
								// Right band (88,38), (88,0), (100,12), (100,50). Its (0.8f, 0f)
								// brush is built over the area below the top 12 units,
								// (0,12,100,38).
								System.Drawing.Drawing2D.GraphicsPath pathCutcb = new System.Drawing.Drawing2D.GraphicsPath();

								RectangleF fillRectangleb = new RectangleF(lx, ly + _efficiency_angle_cutting, _width, (_height - _efficiency_angle_cutting));
								pathCutcb.AddLine(rectLine[3], rectLine[2]);
								pathCutcb.AddLine(rectLine[2], rectLine[4]);
								pathCutcb.AddLine(rectLine[4], rectLine[5]);
								pathCutcb.AddLine(rectLine[5], rectLine[3]);
								pathCutcb.CloseFigure();
								//  填充畫刷  
								this.Graphics.FillPath(App.Diagrams.Rendering.DiagramRenderer.CreateFillBrush(this.Format.Style(), fillRectangleb, 0.8f, 0f), pathCutcb);
								// Bottom band (0,38), (88,38), (100,50), (12,50), filled with a
								// (1f, 20f) brush built over the right strip of width 12.
								System.Drawing.Drawing2D.GraphicsPath pathCutcc = new System.Drawing.Drawing2D.GraphicsPath();
								RectangleF fillRectanglec = new RectangleF(lx + _width - _efficiency_angle_cutting, ly, _efficiency_angle_cutting, _height);
								pathCutcc.AddLine(rectLine[0], rectLine[3]);
								pathCutcc.AddLine(rectLine[3], rectLine[5]);
								pathCutcc.AddLine(rectLine[5], rectLine[6]);
								pathCutcc.AddLine(rectLine[6], rectLine[0]);
								pathCutcc.CloseFigure();
								//  填充畫刷  
								this.Graphics.FillPath(App.Diagrams.Rendering.DiagramRenderer.CreateFillBrush(this.Format.Style(), fillRectanglec, 1f, 20f), pathCutcc);
								break;
							}

							// Case 3 has bands along the left and bottom edges. Points: (0,12),
							// (12,0), (100,0), (100,38), (12,38), (0,50), (88,50).
							case 3:
							{
								rectLine[0].X = this.TextInsetTop;
								rectLine[0].Y = _efficiency_angle_cutting + this.TextInsetRight;
								rectLine[1].X = _efficiency_angle_cutting + this.TextInsetTop;
								rectLine[1].Y = this.TextInsetRight;
								rectLine[2].X = _rect.Width + this.TextInsetTop;
								rectLine[2].Y = this.TextInsetRight;
								rectLine[3].X = _rect.Width + this.TextInsetTop;
								rectLine[3].Y = _rect.Height - _efficiency_angle_cutting + this.TextInsetRight;
								rectLine[4].X = _efficiency_angle_cutting + this.TextInsetTop;
								rectLine[4].Y = _rect.Height - _efficiency_angle_cutting + this.TextInsetRight;
								rectLine[5].X = this.TextInsetTop;
								rectLine[5].Y = _rect.Height + this.TextInsetRight;
								rectLine[6].X = _rect.Width - _efficiency_angle_cutting + this.TextInsetTop;
								rectLine[6].Y = _rect.Height + this.TextInsetRight;

								// Front face (12,0), (100,0), (100,38), (12,38), filled with
								// brushFill.
								System.Drawing.Drawing2D.GraphicsPath pathCutda = new System.Drawing.Drawing2D.GraphicsPath();

								RectangleF fillRectanglea = new RectangleF(lx, ly, _width, _efficiency_angle_cutting);
								pathCutda.AddLine(rectLine[1], rectLine[2]);
								pathCutda.AddLine(rectLine[2], rectLine[3]);
								pathCutda.AddLine(rectLine[3], rectLine[4]);
								pathCutda.AddLine(rectLine[4], rectLine[1]);
								pathCutda.CloseFigure();
								//  填充畫刷  
								this.Graphics.FillPath(brushFill, pathCutda);
								// Left band (12,0), (12,38), (0,50), (0,12), filled with a (0.8f,
								// 0f) brush built over the top strip of height 12.
								System.Drawing.Drawing2D.GraphicsPath pathCutdb = new System.Drawing.Drawing2D.GraphicsPath();

								System.Drawing.RectangleF _rectCutdb = new System.Drawing.RectangleF(lx, ly, _width, _efficiency_angle_cutting);
								pathCutdb.AddLine(rectLine[1], rectLine[4]);
								pathCutdb.AddLine(rectLine[4], rectLine[5]);
								pathCutdb.AddLine(rectLine[5], rectLine[0]);
								pathCutdb.AddLine(rectLine[0], rectLine[1]);
								pathCutdb.CloseFigure();
								//  填充畫刷 
								this.Graphics.FillPath(App.Diagrams.Rendering.DiagramRenderer.CreateFillBrush(this.Format.Style(), _rectCutdb, 0.8f, 0f), pathCutdb);

								// Bottom band (12,38), (0,50), (88,50), (100,38), filled with a
								// (1f, 20f) brush built over the top strip.
								System.Drawing.Drawing2D.GraphicsPath pathCutdc = new System.Drawing.Drawing2D.GraphicsPath();
								RectangleF fillRectanglec = new RectangleF(lx, ly, _width, _efficiency_angle_cutting);
								pathCutdc.AddLine(rectLine[4], rectLine[5]);
								pathCutdc.AddLine(rectLine[5], rectLine[6]);
								pathCutdc.AddLine(rectLine[6], rectLine[3]);
								pathCutdc.AddLine(rectLine[3], rectLine[4]);
								pathCutdc.CloseFigure();
								//  填充畫刷  
								this.Graphics.FillPath(App.Diagrams.Rendering.DiagramRenderer.CreateFillBrush(this.Format.Style(), fillRectanglec, 1f, 20f), pathCutdc);
								break;
							}

							// Case 4 has bands along the top and left edges. Points: (0,0),
							// (88,0), (100,12), (12,12), (100,50), (12,50), (0,38).
							case 4:
							{
								rectLine[0].X = this.TextInsetTop;
								rectLine[0].Y = this.TextInsetRight;
								rectLine[1].X = _rect.Width - _efficiency_angle_cutting + this.TextInsetTop;
								rectLine[1].Y = this.TextInsetRight;
								rectLine[2].X = _rect.Width + this.TextInsetTop;
								rectLine[2].Y = _efficiency_angle_cutting + this.TextInsetRight;
								rectLine[3].X = _efficiency_angle_cutting + this.TextInsetTop;
								rectLine[3].Y = _efficiency_angle_cutting + this.TextInsetRight;
								rectLine[4].X = _rect.Width + this.TextInsetTop;
								rectLine[4].Y = _rect.Height + this.TextInsetRight;
								rectLine[5].X = _efficiency_angle_cutting + this.TextInsetTop;
								rectLine[5].Y = _rect.Height + this.TextInsetRight;
								rectLine[6].X = this.TextInsetTop;
								rectLine[6].Y = _rect.Height - _efficiency_angle_cutting + this.TextInsetRight;

								// Top band (0,0), (88,0), (100,12), (12,12), filled with a (1f,
								// 20f) brush built over the top strip.
								System.Drawing.Drawing2D.GraphicsPath pathCutea = new System.Drawing.Drawing2D.GraphicsPath();
								System.Drawing.RectangleF pathCutea_Rect = new System.Drawing.RectangleF(lx, ly, _width, _efficiency_angle_cutting);
								pathCutea.AddLine(rectLine[0], rectLine[1]);
								pathCutea.AddLine(rectLine[1], rectLine[2]);
								pathCutea.AddLine(rectLine[2], rectLine[3]);
								pathCutea.AddLine(rectLine[3], rectLine[0]);
								pathCutea.CloseFigure();
								//  填充畫刷  
								this.Graphics.FillPath(App.Diagrams.Rendering.DiagramRenderer.CreateFillBrush(this.Format.Style(), pathCutea_Rect, 1f, 20f), pathCutea);
								// Left band (12,12), (0,0), (0,38), (12,50), filled with a (0.8f,
								// 0f) brush built over the top strip.
								System.Drawing.Drawing2D.GraphicsPath pathCuteb = new System.Drawing.Drawing2D.GraphicsPath();
								System.Drawing.RectangleF pathCuteb_Rect = new System.Drawing.RectangleF(lx, ly, _width, _efficiency_angle_cutting);
								pathCuteb.AddLine(rectLine[3], rectLine[0]);
								pathCuteb.AddLine(rectLine[0], rectLine[6]);
								pathCuteb.AddLine(rectLine[6], rectLine[5]);
								pathCuteb.AddLine(rectLine[5], rectLine[3]);
								pathCuteb.CloseFigure();
								//  填充畫刷 
								this.Graphics.FillPath(App.Diagrams.Rendering.DiagramRenderer.CreateFillBrush(this.Format.Style(), pathCuteb_Rect, 0.8f, 0f), pathCuteb);
								// Front face (12,12), (100,12), (100,50), (12,50), filled with
								// brushFill.
								System.Drawing.Drawing2D.GraphicsPath pathCutec = new System.Drawing.Drawing2D.GraphicsPath();
								System.Drawing.RectangleF pathCutb_Rect = new System.Drawing.RectangleF(lx, ly, _width, _efficiency_angle_cutting);
								pathCutec.AddLine(rectLine[3], rectLine[2]);
								pathCutec.AddLine(rectLine[2], rectLine[4]);
								pathCutec.AddLine(rectLine[4], rectLine[5]);
								pathCutec.AddLine(rectLine[5], rectLine[3]);
								pathCutec.CloseFigure(); 
								//  填充畫刷 
								this.Graphics.FillPath(brushFill, pathCutec);
								break;
							}
						}
					}
				}

				// 邊線畫刷 
				if (this.Format.Stroke().IsEmpty() == false)
				{
					// The full width and height are used here, not a bevelled outline.
					if (_efficiency_angle_cutting == 0.0f)  // 基本畫法，未有形狀
                    {
						// Each coordinate is cast to int before reaching ial, which truncates: an
						// offset of 2.7 becomes 2 and a width of 99.9 becomes 99.
						this.Graphics.ial(penIndicator, (int)lx, (int)ly, (int)_width, (int)_height); //  繪出路綫 
                    }
					else
					{
						// The points are set again because the fill pass is skipped for a none
						// style. Each case puts all twelve segments into one figure that is closed
						// once, and passes the path with the pen to imethod_18. Where a segment
						// starts away from the previous end, GraphicsPath adds a joining line
						// between them. Other ZOrder values draw no outline.
						switch (this.Format.ZOrder)
						{
							// Outline of the top band, the front face and the right band, using
							// the same points as case 1 of the fill pass.
							case 1:
							{
								System.Drawing.Drawing2D.GraphicsPath pathShaded = new System.Drawing.Drawing2D.GraphicsPath();
								rectLine[0].X = this.TextInsetTop;
								rectLine[0].Y = _efficiency_angle_cutting + this.TextInsetRight;
								rectLine[1].X = _efficiency_angle_cutting + this.TextInsetTop;
								rectLine[1].Y = this.TextInsetRight;
								rectLine[2].X = _rect.Width + this.TextInsetTop;
								rectLine[2].Y = this.TextInsetRight;
								rectLine[3].X = _rect.Width - _efficiency_angle_cutting + this.TextInsetTop;
								rectLine[3].Y = _efficiency_angle_cutting + this.TextInsetRight;
								rectLine[4].X = _rect.Width + this.TextInsetTop;
								rectLine[4].Y = _rect.Height - _efficiency_angle_cutting + this.TextInsetRight;
								rectLine[5].X = _rect.Width - _efficiency_angle_cutting + this.TextInsetTop;
								rectLine[5].Y = _rect.Height + this.TextInsetRight;
								rectLine[6].X = this.TextInsetTop;
								rectLine[6].Y = _rect.Height + this.TextInsetRight;
								pathShaded.AddLine(rectLine[0], rectLine[1]);
								pathShaded.AddLine(rectLine[1], rectLine[2]);
								pathShaded.AddLine(rectLine[2], rectLine[3]);
								pathShaded.AddLine(rectLine[3], rectLine[0]);
								// These segments start the front face by going back over the
								// shared edge from (0,12) to (88,12) in the opposite direction.
								pathShaded.AddLine(rectLine[0], rectLine[3]);
								pathShaded.AddLine(rectLine[3], rectLine[5]);
								pathShaded.AddLine(rectLine[5], rectLine[6]);
								pathShaded.AddLine(rectLine[6], rectLine[0]);
								// The right band starts at (88,12) while the previous segment
								// ended at (0,12), so a joining line is added along the front
								// face's top edge.
								pathShaded.AddLine(rectLine[3], rectLine[2]);
								pathShaded.AddLine(rectLine[2], rectLine[4]);
								pathShaded.AddLine(rectLine[4], rectLine[5]);
								pathShaded.AddLine(rectLine[5], rectLine[3]);
								pathShaded.CloseFigure();
								// 繪出路綫
								this.Graphics.imethod_18(penIndicator, pathShaded);
								break;
							}

							// Outline of the front face, the right band and the bottom band, using
							// the case 2 points.
							case 2:
							{
								System.Drawing.Drawing2D.GraphicsPath pathShadeb = new System.Drawing.Drawing2D.GraphicsPath();
								rectLine[0].X = this.TextInsetTop;
								rectLine[0].Y = _rect.Height - _efficiency_angle_cutting + this.TextInsetRight;
								rectLine[1].X = this.TextInsetTop;
								rectLine[1].Y = this.TextInsetRight;
								rectLine[2].X = _rect.Width - _efficiency_angle_cutting + this.TextInsetTop;
								rectLine[2].Y = this.TextInsetRight;
								rectLine[3].X = _rect.Width - _efficiency_angle_cutting + this.TextInsetTop;
								rectLine[3].Y = _rect.Height - _efficiency_angle_cutting + this.TextInsetRight;
								rectLine[4].X = _rect.Width + this.TextInsetTop;
								rectLine[4].Y = _efficiency_angle_cutting + this.TextInsetRight;
								rectLine[5].X = _rect.Width + this.TextInsetTop;
								rectLine[5].Y = _rect.Height + this.TextInsetRight;
								rectLine[6].X = _efficiency_angle_cutting + this.TextInsetTop;
								rectLine[6].Y = _rect.Height + this.TextInsetRight;
								pathShadeb.AddLine(rectLine[0], rectLine[1]);
								pathShadeb.AddLine(rectLine[1], rectLine[2]);
								pathShadeb.AddLine(rectLine[2], rectLine[3]);
								pathShadeb.AddLine(rectLine[3], rectLine[0]);
								pathShadeb.AddLine(rectLine[3], rectLine[2]);
								pathShadeb.AddLine(rectLine[2], rectLine[4]);
								pathShadeb.AddLine(rectLine[4], rectLine[5]);
								pathShadeb.AddLine(rectLine[5], rectLine[3]);
								pathShadeb.AddLine(rectLine[0], rectLine[3]);
								pathShadeb.AddLine(rectLine[3], rectLine[5]);
								pathShadeb.AddLine(rectLine[5], rectLine[6]);
								pathShadeb.AddLine(rectLine[6], rectLine[0]);
								pathShadeb.CloseFigure(); 
								// 繪出路綫
								this.Graphics.imethod_18(penIndicator, pathShadeb);
								break;
							}

							// Outline of the front face, the left band and the bottom band, using
							// the case 3 points.
							case 3:
							{
								System.Drawing.Drawing2D.GraphicsPath pathShadec = new System.Drawing.Drawing2D.GraphicsPath();
								rectLine[0].X = this.TextInsetTop;
								rectLine[0].Y = _efficiency_angle_cutting + this.TextInsetRight;
								rectLine[1].X = _efficiency_angle_cutting + this.TextInsetTop;
								rectLine[1].Y = this.TextInsetRight;
								rectLine[2].X = _rect.Width + this.TextInsetTop;
								rectLine[2].Y = this.TextInsetRight;
								rectLine[3].X = _rect.Width + this.TextInsetTop;
								rectLine[3].Y = _rect.Height - _efficiency_angle_cutting + this.TextInsetRight;
								rectLine[4].X = _efficiency_angle_cutting + this.TextInsetTop;
								rectLine[4].Y = _rect.Height - _efficiency_angle_cutting + this.TextInsetRight;
								rectLine[5].X = this.TextInsetTop;
								rectLine[5].Y = _rect.Height + this.TextInsetRight;
								rectLine[6].X = _rect.Width - _efficiency_angle_cutting + this.TextInsetTop;
								rectLine[6].Y = _rect.Height + this.TextInsetRight;
								pathShadec.AddLine(rectLine[1], rectLine[2]);
								pathShadec.AddLine(rectLine[2], rectLine[3]);
								pathShadec.AddLine(rectLine[3], rectLine[4]);
								pathShadec.AddLine(rectLine[4], rectLine[1]);
								pathShadec.AddLine(rectLine[1], rectLine[4]);
								pathShadec.AddLine(rectLine[4], rectLine[5]);
								pathShadec.AddLine(rectLine[5], rectLine[0]);
								pathShadec.AddLine(rectLine[0], rectLine[1]);
								pathShadec.AddLine(rectLine[4], rectLine[5]);
								pathShadec.AddLine(rectLine[5], rectLine[6]);
								pathShadec.AddLine(rectLine[6], rectLine[3]);
								pathShadec.AddLine(rectLine[3], rectLine[4]);
								pathShadec.CloseFigure(); 
								// 繪出路綫
								this.Graphics.imethod_18(penIndicator, pathShadec);
								break;
							}

							// Outline of the top band, the left band and the front face, using the
							// case 4 points.
							case 4:
							{
								System.Drawing.Drawing2D.GraphicsPath pathShaded = new System.Drawing.Drawing2D.GraphicsPath();
								rectLine[0].X = this.TextInsetTop;
								rectLine[0].Y = this.TextInsetRight;
								rectLine[1].X = _rect.Width - _efficiency_angle_cutting + this.TextInsetTop;
								rectLine[1].Y = this.TextInsetRight;
								rectLine[2].X = _rect.Width + this.TextInsetTop;
								rectLine[2].Y = _efficiency_angle_cutting + this.TextInsetRight;
								rectLine[3].X = _efficiency_angle_cutting + this.TextInsetTop;
								rectLine[3].Y = _efficiency_angle_cutting + this.TextInsetRight;
								rectLine[4].X = _rect.Width + this.TextInsetTop;
								rectLine[4].Y = _rect.Height + this.TextInsetRight;
								rectLine[5].X = _efficiency_angle_cutting + this.TextInsetTop;
								rectLine[5].Y = _rect.Height + this.TextInsetRight;
								rectLine[6].X = this.TextInsetTop;
								rectLine[6].Y = _rect.Height - _efficiency_angle_cutting + this.TextInsetRight;
								pathShaded.AddLine(rectLine[0], rectLine[1]);
								pathShaded.AddLine(rectLine[1], rectLine[2]);
								pathShaded.AddLine(rectLine[2], rectLine[3]);
								pathShaded.AddLine(rectLine[3], rectLine[0]);
								pathShaded.AddLine(rectLine[3], rectLine[0]);
								pathShaded.AddLine(rectLine[0], rectLine[6]);
								pathShaded.AddLine(rectLine[6], rectLine[5]);
								pathShaded.AddLine(rectLine[5], rectLine[3]);
								pathShaded.AddLine(rectLine[3], rectLine[2]);
								pathShaded.AddLine(rectLine[2], rectLine[4]);
								pathShaded.AddLine(rectLine[4], rectLine[5]);
								pathShaded.AddLine(rectLine[5], rectLine[3]);
								pathShaded.CloseFigure(); 
								// 繪出路綫
								this.Graphics.imethod_18(penIndicator, pathShaded);
								break;
							}
						}
					}
				}

				// 繪出文字
				base.DrawText();
				// 把原來的 Graphics.SmoothingMode 歸還
				this.Graphics.imethod_55(_pad_graphics_SmoothingMode);
			}
		}
	}
}
