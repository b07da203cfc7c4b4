/*
 * Computes the corner points of a four-sided solid face and draws its edges, two shaded side faces
 * and a cap, and separately samples an arc of points that is handed to DrawPieSurface.
 * ComputeFacePoints fills an eight-point array and passes it to DrawFaceOutlines. In that array,
 * indices 0 to 3 form the front quad and 4 to 7 the matching back quad, whose points have depth
 * added to Y. BuildArcPoints stores its front and back points in two Hashtables keyed by whole
 * degrees. Both builders place each point through GetBarCornerPoint, using a span of twice the
 * distance from the axis layout's right edge. Each method first consults FeatureFlags.atbg:
 * ComputeFacePoints and BuildArcPoints run only when it returns true, while DrawFaceOutlines
 * returns at once when it does.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
namespace Charting16
{
	internal partial struct SeriesLayout
	{
		/// <summary>
		/// Builds the eight corners in two passes of the loop. The first pass, with offset 3, sets
		/// front corners 0 and 3 and back corners 4 and 7 at the face's start edge. The second
		/// pass, with offset 1, sets 1 and 2 and 5 and 6 at its end edge.
		/// </summary>
		private static void ComputeFacePoints(Graphics2.RenderContext context, DataPoints2.DataPoint point, ChartModel2.ChartArea area, float position, float slotWidth, float height, float baseValue, float depth, float backRatio, float frontRatio)
		{
			if (Config2.FeatureFlags.atbg(10572))
			{
				PointF[] corners = new PointF[8];
				float axisCenter = area.GetAxisLayout().GetRight();
				point.GetOwner().GetSeries();
				int offset = 3;
				PointF corner = PointF.Empty;
				// Centres a face that is narrower than the slot. With position 10, slotWidth 20
				// and backRatio 0.5, the back face starts at 10 + 20 × 0.25 = 15, and after the
				// increment at the loop end its end edge is at 25. A ratio of 1 starts exactly at
				// position.
				float backStart = position + slotWidth * ((1f - backRatio) / 2f);
				float frontStart = position + slotWidth * ((1f - frontRatio) / 2f);
				for (int i = 0; i < 2; i++)
				{
					float span;
					// The side of axisCenter that the edge lies on picks the corner index passed
					// to GetBarCornerPoint: 0 and 3 at or before it, 1 and 2 past it. Span stays
					// non-negative either way, so axisCenter 30 and frontStart 15 give span 30.
					if (frontStart <= axisCenter)
					{
						span = 2f * (axisCenter - frontStart);
						// The front face uses height scaled by frontRatio. Across the two passes,
						// i takes 0 then 1 and i + offset takes 3 then 2, so the front quad runs
						// 0, 1, 2, 3 around its outline.
						corners[i] = GetBarCornerPoint(area, baseValue, span, height * frontRatio, 0);
						corners[i + offset] = GetBarCornerPoint(area, baseValue, span, height * frontRatio, 3);
					}
					else
					{
						span = 2f * (frontStart - axisCenter);
						corners[i] = GetBarCornerPoint(area, baseValue, span, height * frontRatio, 1);
						corners[i + offset] = GetBarCornerPoint(area, baseValue, span, height * frontRatio, 2);
					}
					if (backStart <= axisCenter)
					{
						span = 2f * (axisCenter - backStart);
						corner = GetBarCornerPoint(area, baseValue, span, height * backRatio, 0);
						// Back corners keep the X from GetBarCornerPoint and have depth added to
						// Y. They land at i + 4, so 4 pairs with 0, 5 with 1, 6 with 2 and 7 with
						// 3.
						corners[i + 4].X = corner.X;
						corners[i + 4].Y = corner.Y + depth;
						corner = GetBarCornerPoint(area, baseValue, span, height * backRatio, 3);
						corners[i + offset + 4].X = corner.X;
						corners[i + offset + 4].Y = corner.Y + depth;
					}
					else
					{
						span = 2f * (backStart - axisCenter);
						corner = GetBarCornerPoint(area, baseValue, span, height * backRatio, 1);
						corners[i + 4].X = corner.X;
						corners[i + 4].Y = corner.Y + depth;
						corner = GetBarCornerPoint(area, baseValue, span, height * backRatio, 2);
						corners[i + offset + 4].X = corner.X;
						corners[i + offset + 4].Y = corner.Y + depth;
					}
					// From the second pass on, index pairs are i and i + 1, and both starts
					// advance by their scaled face width to reach the end edge.
					offset = 1;
					frontStart += slotWidth * frontRatio;
					backStart += slotWidth * backRatio;
				}
				// DrawFaceOutlines builds every face from fixed index quadruples, so it relies on
				// exactly this index order.
				DrawFaceOutlines(context, area, point, corners, depth);
			}
		}
		/// <summary>
		/// Draws the edges first, then two side faces chosen by area.Rotation, then a front or back
		/// cap chosen by the signs of area.Elevation and depth. With depth 0 only the front quad is
		/// filled.
		/// </summary>
		private static void DrawFaceOutlines(Graphics2.RenderContext context, ChartModel2.ChartArea area, DataPoints2.DataPoint point, PointF[] corners, float depth)
		{
			if (Config2.FeatureFlags.atbg(10576))
			{
				return;
			}
			Shading2.AreaFill fill = point.GetFill();
			// The pen comes from the border's CreatePen, given a path over all eight corners. It
			// is built once and shared by every edge and outline below.
			GraphicsPath graphicsPath = new GraphicsPath();
			graphicsPath.AddPolygon(corners);
			Pen pen = point.GetBorder().CreatePen(graphicsPath);
			// The front quad edges 0-1, 1-2, 2-3 and 3-0 are each passed to imethod_15 with the
			// shared pen.
			context.imethod_15(pen, corners[0], corners[1]);
			context.imethod_15(pen, corners[1], corners[2]);
			context.imethod_15(pen, corners[2], corners[3]);
			context.imethod_15(pen, corners[0], corners[3]);
			if (depth != 0f)
			{
				// With depth, the back quad edges follow, then the four edges that join each front
				// corner i to back corner i + 4.
				context.imethod_15(pen, corners[4], corners[5]);
				context.imethod_15(pen, corners[5], corners[6]);
				context.imethod_15(pen, corners[6], corners[7]);
				context.imethod_15(pen, corners[4], corners[7]);
				context.imethod_15(pen, corners[0], corners[4]);
				context.imethod_15(pen, corners[1], corners[5]);
				context.imethod_15(pen, corners[2], corners[6]);
				context.imethod_15(pen, corners[3], corners[7]);
			}
			if (depth != 0f)
			{
				// Each 45-degree band of rotation shows a different pair of side faces. The first
				// face of the pair gets the plain fill from CreateBrush and the second the 0.5 fill from
				// CreateBrush.
				if (area.Rotation > 45 && area.Rotation != 360)
				{
					// Bands are half-open, so 90 belongs to this band and 135 to the next.
					// Rotation at or below 45, or exactly 360, takes the else branch further down.
					// A value above 360 passes the outer test but matches none of these bands, so
					// no side face is filled for it.
					if (area.Rotation > 45 && area.Rotation <= 90)
					{
						// In this band the plain fill goes on face 1-2-6-5 and the 0.5 fill on
						// face 0-1-5-4.
						GraphicsPath graphicsPath2 = new GraphicsPath();
						graphicsPath2.AddPolygon(new PointF[]
						{
							corners[1],
							corners[2],
							corners[6],
							corners[5]
						});
						Brush brush = fill.CreateBrush(graphicsPath2);
						// When the border colour is fully transparent, the edge shared by the two
						// faces (here 1 to 5) is stroked through imethod_16 with a pen made from
						// the plain brush. The using block disposes that pen before the brush
						// itself is disposed after the fill.
						if (pen.Color.A == 0)
						{
							using (Pen pen2 = new Pen(brush))
							{
								context.imethod_16(pen2, corners[1].X, corners[1].Y, corners[5].X, corners[5].Y);
							}
						}
						context.FillPath(brush, graphicsPath2);
						brush.Dispose();
						GraphicsPath graphicsPath3 = new GraphicsPath();
						graphicsPath3.AddPolygon(new PointF[]
						{
							corners[0],
							corners[1],
							corners[5],
							corners[4]
						});
						Brush brush2 = fill.CreateBrush(graphicsPath3, 0.5f);
						context.FillPath(brush2, graphicsPath3);
						brush2.Dispose();
						// Outlines of both faces are drawn over the fills through imethod_18 only
						// when the border colour has some alpha. That is the opposite condition to
						// the shared-edge stroke above, so exactly one of the two happens.
						if (pen.Color.A != 0)
						{
							context.imethod_18(pen, graphicsPath2);
							context.imethod_18(pen, graphicsPath3);
						}
					}
					else if (area.Rotation > 90 && area.Rotation <= 135)
					{
						// In the 90-135 band the plain fill goes on 1-2-6-5 and the half fill on
						// 2-3-7-6, with shared edge 2-6.
						GraphicsPath graphicsPath4 = new GraphicsPath();
						graphicsPath4.AddPolygon(new PointF[]
						{
							corners[1],
							corners[2],
							corners[6],
							corners[5]
						});
						Brush brush3 = fill.CreateBrush(graphicsPath4);
						if (pen.Color.A == 0)
						{
							using (Pen pen3 = new Pen(brush3))
							{
								context.imethod_16(pen3, corners[2].X, corners[2].Y, corners[6].X, corners[6].Y);
							}
						}
						context.FillPath(brush3, graphicsPath4);
						brush3.Dispose();
						GraphicsPath graphicsPath5 = new GraphicsPath();
						graphicsPath5.AddPolygon(new PointF[]
						{
							corners[2],
							corners[3],
							corners[7],
							corners[6]
						});
						Brush brush4 = fill.CreateBrush(graphicsPath5, 0.5f);
						context.FillPath(brush4, graphicsPath5);
						brush4.Dispose();
						if (pen.Color.A != 0)
						{
							context.imethod_18(pen, graphicsPath4);
							context.imethod_18(pen, graphicsPath5);
						}
					}
					else if (area.Rotation > 135 && area.Rotation <= 180)
					{
						// The 135-180 band swaps the pair: the plain fill goes on 2-3-7-6 and the
						// half fill on 1-2-6-5, with the same shared edge 2-6.
						GraphicsPath graphicsPath6 = new GraphicsPath();
						graphicsPath6.AddPolygon(new PointF[]
						{
							corners[2],
							corners[3],
							corners[7],
							corners[6]
						});
						Brush brush5 = fill.CreateBrush(graphicsPath6);
						if (pen.Color.A == 0)
						{
							using (Pen pen4 = new Pen(brush5))
							{
								context.imethod_16(pen4, corners[2].X, corners[2].Y, corners[6].X, corners[6].Y);
							}
						}
						context.FillPath(brush5, graphicsPath6);
						brush5.Dispose();
						GraphicsPath graphicsPath7 = new GraphicsPath();
						PointF[] array = new PointF[4];
						array[0] = corners[1];
						array[1] = corners[2];
						array[2] = corners[6];
						array[3] = corners[5];
						graphicsPath7.AddPolygon(array);
						Brush brush6 = fill.CreateBrush(graphicsPath7, 0.5f);
						context.FillPath(brush6, graphicsPath7);
						brush6.Dispose();
						if (pen.Color.A != 0)
						{
							context.imethod_18(pen, graphicsPath6);
							context.imethod_18(pen, graphicsPath7);
						}
					}
					else if (area.Rotation > 180 && area.Rotation <= 225)
					{
						// In the 180-225 band the plain fill goes on 2-3-7-6 and the half fill on
						// 3-0-4-7, with shared edge 3-7.
						GraphicsPath graphicsPath8 = new GraphicsPath();
						PointF[] array2 = new PointF[4];
						array2[0] = corners[2];
						array2[1] = corners[3];
						array2[2] = corners[7];
						array2[3] = corners[6];
						graphicsPath8.AddPolygon(array2);
						Brush brush7 = fill.CreateBrush(graphicsPath8);
						if (pen.Color.A == 0)
						{
							using (Pen pen5 = new Pen(brush7))
							{
								context.imethod_16(pen5, corners[3].X, corners[3].Y, corners[7].X, corners[7].Y);
							}
						}
						context.FillPath(brush7, graphicsPath8);
						brush7.Dispose();
						GraphicsPath graphicsPath9 = new GraphicsPath();
						PointF[] array3 = new PointF[4];
						array3[0] = corners[3];
						array3[1] = corners[0];
						array3[2] = corners[4];
						array3[3] = corners[7];
						graphicsPath9.AddPolygon(array3);
						Brush brush8 = fill.CreateBrush(graphicsPath9, 0.5f);
						context.FillPath(brush8, graphicsPath9);
						brush8.Dispose();
						if (pen.Color.A != 0)
						{
							context.imethod_18(pen, graphicsPath8);
							context.imethod_18(pen, graphicsPath9);
						}
					}
					else if (area.Rotation > 225 && area.Rotation <= 270)
					{
						// In the 225-270 band the plain fill goes on 3-0-4-7 and the half fill on
						// 2-3-7-6, with shared edge 3-7.
						GraphicsPath graphicsPath10 = new GraphicsPath();
						PointF[] array4 = new PointF[4];
						array4[0] = corners[3];
						array4[1] = corners[0];
						array4[2] = corners[4];
						array4[3] = corners[7];
						graphicsPath10.AddPolygon(array4);
						Brush brush9 = fill.CreateBrush(graphicsPath10);
						if (pen.Color.A == 0)
						{
							using (Pen pen6 = new Pen(brush9))
							{
								context.imethod_16(pen6, corners[3].X, corners[3].Y, corners[7].X, corners[7].Y);
							}
						}
						context.FillPath(brush9, graphicsPath10);
						brush9.Dispose();
						GraphicsPath graphicsPath11 = new GraphicsPath();
						PointF[] array5 = new PointF[4];
						array5[0] = corners[2];
						array5[1] = corners[3];
						array5[2] = corners[7];
						array5[3] = corners[6];
						graphicsPath11.AddPolygon(array5);
						Brush brush10 = fill.CreateBrush(graphicsPath11, 0.5f);
						context.FillPath(brush10, graphicsPath11);
						brush10.Dispose();
						if (pen.Color.A != 0)
						{
							context.imethod_18(pen, graphicsPath10);
							context.imethod_18(pen, graphicsPath11);
						}
					}
					else if (area.Rotation > 270 && area.Rotation <= 315)
					{
						// In the 270-315 band the plain fill goes on 3-0-4-7 and the half fill on
						// 0-1-5-4, with shared edge 0-4.
						GraphicsPath graphicsPath12 = new GraphicsPath();
						PointF[] array6 = new PointF[4];
						array6[0] = corners[3];
						array6[1] = corners[0];
						array6[2] = corners[4];
						array6[3] = corners[7];
						graphicsPath12.AddPolygon(array6);
						Brush brush11 = fill.CreateBrush(graphicsPath12);
						if (pen.Color.A == 0)
						{
							using (Pen pen7 = new Pen(brush11))
							{
								context.imethod_16(pen7, corners[0].X, corners[0].Y, corners[4].X, corners[4].Y);
							}
						}
						context.FillPath(brush11, graphicsPath12);
						brush11.Dispose();
						GraphicsPath graphicsPath13 = new GraphicsPath();
						PointF[] array7 = new PointF[4];
						array7[0] = corners[0];
						array7[1] = corners[1];
						array7[2] = corners[5];
						array7[3] = corners[4];
						graphicsPath13.AddPolygon(array7);
						Brush brush12 = fill.CreateBrush(graphicsPath13, 0.5f);
						context.FillPath(brush12, graphicsPath13);
						brush12.Dispose();
						if (pen.Color.A != 0)
						{
							context.imethod_18(pen, graphicsPath12);
							context.imethod_18(pen, graphicsPath13);
						}
					}
					else if (area.Rotation > 315 && area.Rotation < 360)
					{
						// The upper bound excludes 360 because the outer test sends 360 to the
						// else branch. Here the plain fill goes on 0-1-5-4 and the half fill on
						// 3-0-4-7, with shared edge 0-4.
						GraphicsPath graphicsPath14 = new GraphicsPath();
						PointF[] array8 = new PointF[4];
						array8[0] = corners[0];
						array8[1] = corners[1];
						array8[2] = corners[5];
						array8[3] = corners[4];
						graphicsPath14.AddPolygon(array8);
						Brush brush13 = fill.CreateBrush(graphicsPath14);
						if (pen.Color.A == 0)
						{
							using (Pen pen8 = new Pen(brush13))
							{
								context.imethod_16(pen8, corners[0].X, corners[0].Y, corners[4].X, corners[4].Y);
							}
						}
						context.FillPath(brush13, graphicsPath14);
						brush13.Dispose();
						GraphicsPath graphicsPath15 = new GraphicsPath();
						PointF[] array9 = new PointF[4];
						array9[0] = corners[3];
						array9[1] = corners[0];
						array9[2] = corners[4];
						array9[3] = corners[7];
						graphicsPath15.AddPolygon(array9);
						Brush brush14 = fill.CreateBrush(graphicsPath15, 0.5f);
						context.FillPath(brush14, graphicsPath15);
						brush14.Dispose();
						if (pen.Color.A != 0)
						{
							context.imethod_18(pen, graphicsPath14);
							context.imethod_18(pen, graphicsPath15);
						}
					}
				}
				else
				{
					// Rotation up to 45, including zero and negative values, or exactly 360 lands
					// here. The plain fill goes on 0-1-5-4 and the half fill on 1-2-6-5, with
					// shared edge 1-5.
					GraphicsPath graphicsPath16 = new GraphicsPath();
					PointF[] array10 = new PointF[4];
					array10[0] = corners[0];
					array10[1] = corners[1];
					array10[2] = corners[5];
					array10[3] = corners[4];
					graphicsPath16.AddPolygon(array10);
					Brush brush15 = fill.CreateBrush(graphicsPath16);
					if (pen.Color.A == 0)
					{
						using (Pen pen9 = new Pen(brush15))
						{
							context.imethod_16(pen9, corners[1].X, corners[1].Y, corners[5].X, corners[5].Y);
						}
					}
					context.FillPath(brush15, graphicsPath16);
					brush15.Dispose();
					GraphicsPath graphicsPath17 = new GraphicsPath();
					PointF[] array11 = new PointF[4];
					array11[0] = corners[1];
					array11[1] = corners[2];
					array11[2] = corners[6];
					array11[3] = corners[5];
					graphicsPath17.AddPolygon(array11);
					Brush brush16 = fill.CreateBrush(graphicsPath17, 0.5f);
					context.FillPath(brush16, graphicsPath17);
					brush16.Dispose();
					if (pen.Color.A != 0)
					{
						context.imethod_18(pen, graphicsPath16);
						context.imethod_18(pen, graphicsPath17);
					}
				}
				// Depth is non-zero inside this block, so the else arms below mean a negative
				// depth. With positive elevation, a positive depth shades the front quad 0-3 and a
				// negative depth shades the back quad 4-7, at factor 0.6666667. Negative elevation
				// mirrors this at 0.33333334, and elevation exactly 0 draws no cap.
				if (area.Elevation > 0)
				{
					if (depth > 0f)
					{
						GraphicsPath graphicsPath18 = new GraphicsPath();
						graphicsPath18.AddPolygon(new PointF[]
						{
							corners[0],
							corners[1],
							corners[2],
							corners[3]
						});
						// Caps are filled through FillPathShaded and outlined through the border's
						// own DrawPath, not the shared pen, with no alpha test.
						fill.FillPathShaded(graphicsPath18, 0.6666667f);
						point.GetBorder().DrawPath(graphicsPath18);
					}
					else
					{
						GraphicsPath graphicsPath19 = new GraphicsPath();
						graphicsPath19.AddPolygon(new PointF[]
						{
							corners[4],
							corners[5],
							corners[6],
							corners[7]
						});
						fill.FillPathShaded(graphicsPath19, 0.6666667f);
						point.GetBorder().DrawPath(graphicsPath19);
					}
				}
				else if (area.Elevation < 0)
				{
					if (depth > 0f)
					{
						GraphicsPath graphicsPath20 = new GraphicsPath();
						graphicsPath20.AddPolygon(new PointF[]
						{
							corners[4],
							corners[5],
							corners[6],
							corners[7]
						});
						fill.FillPathShaded(graphicsPath20, 0.33333334f);
						point.GetBorder().DrawPath(graphicsPath20);
					}
					else
					{
						GraphicsPath graphicsPath21 = new GraphicsPath();
						graphicsPath21.AddPolygon(new PointF[]
						{
							corners[0],
							corners[1],
							corners[2],
							corners[3]
						});
						fill.FillPathShaded(graphicsPath21, 0.33333334f);
						point.GetBorder().DrawPath(graphicsPath21);
					}
				}
			}
			else
			{
				// With depth 0, only the front quad is drawn. It is shaded at 0.6666667 for
				// positive elevation and at 0.33333334 otherwise, which includes elevation 0.
				GraphicsPath graphicsPath22 = new GraphicsPath();
				graphicsPath22.AddPolygon(new PointF[]
				{
					corners[0],
					corners[1],
					corners[2],
					corners[3]
				});
				if (area.Elevation > 0)
				{
					fill.FillPathShaded(graphicsPath22, 0.6666667f);
				}
				else
				{
					fill.FillPathShaded(graphicsPath22, 0.33333334f);
				}
				point.GetBorder().DrawPath(graphicsPath22);
			}
			// pen was made by CreatePen above and is released here. The brushes made inside the
			// branches are disposed right after their fills.
			if (pen != null)
			{
				pen.Dispose();
			}
		}
		/// <summary>
		/// Samples an arc at each whole degree from 0 to 180. For each angle it stores one point
		/// under key i and another under key 360 - i, so each table ends with keys 0 to 360, each
		/// present once. The back table repeats the same work with backRatio and adds depth to Y.
		/// </summary>
		private static void BuildArcPoints(Graphics2.RenderContext context, DataPoints2.DataPoint point, ChartModel2.ChartArea area, float position, float slotWidth, float height, float baseValue, float depth, float backRatio, float frontRatio)
		{
			if (Config2.FeatureFlags.atbg(10580))
			{
				float axisCenter = area.GetAxisLayout().GetRight();
				Hashtable frontPoints = new Hashtable();
				Hashtable backPoints = new Hashtable();
				// center is the middle of the slot, and the face half-width used below is
				// slotWidth × ratio / 2.
				float center = position + slotWidth / 2f;
				for (int i = 0; i <= 180; i++)
				{
					double angle = (double)i * 3.1415926535897931 / 180.0;
					// Height follows sin and the edge follows cos. With center 20, slotWidth 20,
					// frontRatio 1 and i = 60, edge = 20 + 10 × 0.5 = 25 and arcHeight ≈ 0.866 ×
					// height. At i = 0 the edge is at the slot's end at zero height; at i = 90 it
					// is at the centre at full height.
					float arcHeight = (float)((double)height * Math.Sin(angle));
					float edge = (float)((double)center + (double)(slotWidth * frontRatio / 2f) * Math.Cos(angle));
					// The corner index is chosen by the side of axisCenter, as in
					// ComputeFacePoints. For example, axisCenter 18 and edge 25 give span 14, with
					// corner 1 stored under key 300 and corner 2 under key 60.
					if (edge <= axisCenter)
					{
						float span = 2f * (axisCenter - edge);
						// The ContainsKey guards matter at i = 180, where 360 - i equals i.
						// Hashtable.Add would throw on a second key 180, so only the first corner,
						// 0 or 1, is kept there.
						if (!frontPoints.ContainsKey(360 - i))
						{
							frontPoints.Add(360 - i, SeriesLayout.GetBarCornerPoint(area, baseValue, span, arcHeight * frontRatio, 0));
						}
						if (!frontPoints.ContainsKey(i))
						{
							frontPoints.Add(i, SeriesLayout.GetBarCornerPoint(area, baseValue, span, arcHeight * frontRatio, 3));
						}
					}
					else
					{
						float span = 2f * (edge - axisCenter);
						if (!frontPoints.ContainsKey(360 - i))
						{
							frontPoints.Add(360 - i, SeriesLayout.GetBarCornerPoint(area, baseValue, span, arcHeight * frontRatio, 1));
						}
						if (!frontPoints.ContainsKey(i))
						{
							frontPoints.Add(i, SeriesLayout.GetBarCornerPoint(area, baseValue, span, arcHeight * frontRatio, 2));
						}
					}
					// The back arc uses backRatio for both its width and its height, with the same
					// key scheme as the front arc.
					edge = (float)((double)center + (double)(slotWidth * backRatio / 2f) * Math.Cos(angle));
					if (edge <= axisCenter)
					{
						float span = 2f * (axisCenter - edge);
						if (!backPoints.ContainsKey(360 - i))
						{
							PointF pointF = SeriesLayout.GetBarCornerPoint(area, baseValue, span, arcHeight * backRatio, 0);
							// PointF is a struct, so the local copy is shifted by depth before it
							// is boxed into the Hashtable.
							pointF.Y += depth;
							backPoints.Add(360 - i, pointF);
						}
						if (!backPoints.ContainsKey(i))
						{
							PointF pointF2 = SeriesLayout.GetBarCornerPoint(area, baseValue, span, arcHeight * backRatio, 3);
							pointF2.Y += depth;
							backPoints.Add(i, pointF2);
						}
					}
					else
					{
						float span = 2f * (edge - axisCenter);
						if (!backPoints.ContainsKey(360 - i))
						{
							PointF pointF3 = SeriesLayout.GetBarCornerPoint(area, baseValue, span, arcHeight * backRatio, 1);
							pointF3.Y += depth;
							backPoints.Add(360 - i, pointF3);
						}
						if (!backPoints.ContainsKey(i))
						{
							PointF pointF4 = SeriesLayout.GetBarCornerPoint(area, baseValue, span, arcHeight * backRatio, 2);
							pointF4.Y += depth;
							backPoints.Add(i, pointF4);
						}
					}
				}
				// DrawPieSurface receives both tables, keyed 0 to 360, together with the depth.
				SeriesLayout.DrawPieSurface(context, point, frontPoints, backPoints, depth);
			}
		}
	}
}
