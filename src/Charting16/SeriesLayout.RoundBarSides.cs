/*
 * Draws the shaded curved side and the end outlines of a rounded 3D slice from two point rings,
 * keyed by whole degrees, for the top and bottom edges. DrawPieSurface locates each ring's
 * leftmost and rightmost points with FindExtremeXPoints. When depth is non-zero it fills the front
 * half, from 180 to 360 degrees offset by the area rotation, as shaded strips. It then fills and
 * outlines one ring according to the signs of elevation and depth, tracing the back half with
 * DrawAngleCurve. The closing curve loop reads keys 0 through 360, so both rings are expected to
 * hold those 361 entries.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

using RenderContext = Graphics2.RenderContext;
using DataPoints2;
using Shading2;
using ChartModel2;

namespace Charting16
{
	internal partial struct SeriesLayout
	{
		private static void DrawPieSurface(RenderContext context, DataPoint point, Hashtable topPoints, Hashtable bottomPoints, float depth)
		{
			point.GetOwner().GetSeries();
			ChartArea area = point.GetChartArea();
			AreaFill fill = point.GetFill();
			int rotation = area.Rotation;
			PointF topRight;
			PointF topLeft;
			int topRightAngle;
			int topLeftAngle;
			// The extreme-X points mark where the visible side meets its outline, and their degree
			// keys bound the back-half curve.
			FindExtremeXPoints(topPoints, out topRight, out topLeft, out topRightAngle, out topLeftAngle);
			PointF bottomRight;
			PointF bottomLeft;
			int bottomRightAngle;
			int bottomLeftAngle;
			FindExtremeXPoints(bottomPoints, out bottomRight, out bottomLeft, out bottomRightAngle, out bottomLeftAngle);
			int startAngle = 180;
			int fullAngle = 360;
			float shade = 0.5f;
			// Strips normally span 7.5 degrees; shade is reused when no rotation band below
			// matches.
			float step = 7.5f;
			if(depth != 0)
			{
				// The sweep covers 180 degrees starting at 180 plus the rotation; ring keys wrap
				// modulo 360.
				for(float angle = 180 + rotation; angle <= fullAngle + rotation; /* NOTE: The increment is done in the loop body */)
				{
					int index = (int) (angle % 360);
					PointF startTop = (PointF) topPoints[index];
					PointF startBottom = (PointF) bottomPoints[index];
					// The first strip starts exactly at the leftmost silhouette points rather than
					// at the ring entry.
					if(angle == startAngle + rotation)
					{
						startTop = topLeft;
						startBottom = bottomLeft;
					}
					float span = step;
					// At certain offsets, which depend on rotation, a strip is doubled to 15
					// degrees.
					if(angle - startAngle == 45 && rotation <= 30 || (angle - startAngle == 135 && rotation > 30 || (angle - startAngle == 90 || angle - startAngle == 180 || (angle - startAngle == 225 && rotation > 120 || (angle - startAngle == 270 || (angle - startAngle == 315 && rotation > 210 || (angle - startAngle == 360 || (angle - startAngle == 405 && rotation > 300 || angle - startAngle == 450))))))))
					{
						span = 2*step;
					}
					if(angle == startAngle + rotation)
					{
						// The first strip is shortened so that later strips fall on multiples of
						// the step. For example, rotation 20 gives span 7.5 - 5 = 2.5, so the next
						// strip starts at 202.5.
						span = step - (rotation%step);
					}
					// The end key is clamped so no strip runs past the end of the sweep.
					int endIndex = angle + span > fullAngle + rotation? (fullAngle + rotation)%360: (int) ((angle + span)%360);
					PointF endTop = (PointF) topPoints[endIndex];
					PointF endBottom = (PointF) bottomPoints[endIndex];
					// The final strip ends exactly at the rightmost silhouette points.
					if(angle + span >= fullAngle + rotation)
					{
						endTop = topRight;
						endBottom = bottomRight;
					}
					GraphicsPath path = new GraphicsPath();
					PointF[] topArc = new PointF[(int) span + 1];
					int count = 0;
					{
						for(int i = (int) angle; i <= (int) angle + (int) span; i++)
						{
							topArc[count] = (PointF) topPoints[i%360];
							count++;
						}
					}
					// Each strip is drawn as a straight-edged quadrilateral: top start, top end,
					// bottom end, bottom start.
					path.AddLine(startTop, endTop);
					path.AddLine(endTop, endBottom);
					PointF[] bottomArc = new PointF[(int) span + 1];
					count = 0;
					{
						for(int j = (int) angle + (int) span; j >= (int) angle; j--)
						{
							bottomArc[count] = (PointF) bottomPoints[j%360];
							count++;
						}
					}
					path.AddLine(endBottom, startBottom);
					path.AddLine(startBottom, startTop);
					// Shade rises and then falls with the strip's offset, using a different curve
					// for each rotation band. For rotation 0, offset 0 gives 0.75 and offset 90
					// gives 1.125 - 0.25 = 0.875. The divisions are floating point because angle
					// is a float.
					if(rotation >= 0 && rotation <= 30)
						if(angle - startAngle < 45)
							shade = 0.75f + 0.5f*((angle - startAngle)/90);
						else
							shade = 1.125f - 0.5f*((angle - startAngle)/180);
					else if(rotation > 30 && rotation <= 120)
						if(angle - startAngle < 135)
							shade = 0.625f + 0.5f*((angle - startAngle)/180);
						else
							shade = 1.375f - 0.5f*((angle - startAngle)/180);
					else if(rotation > 120 && rotation <= 210)
						if(angle - startAngle < 225)
							shade = 0.625f + 0.5f*((angle - startAngle - 90)/180);
						else
							shade = 1.375f - 0.5f*((angle - startAngle - 90)/180);
					else if(rotation > 210 && rotation <= 300)
						if(angle - startAngle < 315)
							shade = 0.625f + 0.5f*((angle - startAngle - 180)/180);
						else
							shade = 1.375f - 0.5f*((angle - startAngle - 180)/180);
					else if(rotation > 300 && rotation <= 360)
						if(angle - startAngle < 405)
							shade = 0.625f + 0.5f*((angle - startAngle - 270)/180);
						else
							shade = 1.375f - 0.5f*((angle - startAngle - 270)/180);
					// An exact 1 is nudged to about 0.989, so this loop never passes exactly 1 to
					// fill.FillPathShaded.
					if(shade == 1)
                        shade -= 0.011111111f;
					fill.FillPathShaded(path, shade);
					// Together the two increments advance angle by exactly span.
					angle += (span - step);
					angle += step;
				}
			}
			// Closed curves for both rings are built from keys 0 to 360, for the top and bottom
			// faces.
			GraphicsPath topCurve = new GraphicsPath();
			GraphicsPath bottomCurve = new GraphicsPath();
			PointF[] topCurvePoints = new PointF[topPoints.Count];
			PointF[] bottomCurvePoints = new PointF[topPoints.Count];
			int k = 0;
			for(; k <= 360; )
			{
                topCurvePoints[k] = (PointF)topPoints[k];
                bottomCurvePoints[k] = (PointF)bottomPoints[k];
                k++;
            }
			topCurve.AddCurve(topCurvePoints);
			bottomCurve.AddCurve(bottomCurvePoints);
			// The signs of elevation and depth choose which ring is filled and which ring the back
			// outline follows. The fill is 0.7 for positive elevation and about one third for
			// negative. The back outline always uses the top ring's extreme angles.
			if(area.Elevation > 0)
				if(depth < 0)
				{
					fill.FillPathShaded(bottomCurve, 0.7f);
					point.GetBorder().DrawPath(bottomCurve);
					DrawAngleCurve(context, point, topRightAngle, topLeftAngle, topPoints);
				}
				else if(depth > 0)
				{
					fill.FillPathShaded(topCurve, 0.7f);
					point.GetBorder().DrawPath(topCurve);
					DrawAngleCurve(context, point, topRightAngle, topLeftAngle, bottomPoints);
				}
				else
				{
					fill.FillPathShaded(topCurve, 0.7f);
					point.GetBorder().DrawPath(topCurve);
				}
			else if(area.Elevation < 0)
				if(depth < 0)
				{
					fill.FillPathShaded(topCurve, 0.333333343f);
					point.GetBorder().DrawPath(topCurve);
					DrawAngleCurve(context, point, topRightAngle, topLeftAngle, bottomPoints);
				}
				else if(depth > 0)
				{
					fill.FillPathShaded(bottomCurve, 0.333333343f);
					point.GetBorder().DrawPath(bottomCurve);
					DrawAngleCurve(context, point, topRightAngle, topLeftAngle, topPoints);
				}
				else
				{
					fill.FillPathShaded(topCurve, 0.333333343f);
					point.GetBorder().DrawPath(topCurve);
				}
			else
			{
				// At zero elevation the faces are drawn edge-on as two straight lines between the
				// extreme points.
				GraphicsPath edgePath = new GraphicsPath();
				edgePath.AddLine((float) topLeft.X, (float) topLeft.Y, (float) topRight.X, (float) topRight.Y);
				edgePath.AddLine((float) bottomLeft.X, (float) bottomLeft.Y, (float) bottomRight.X, (float) bottomRight.Y);
				point.GetBorder().DrawPath(edgePath);
			}
			if(depth != 0)
			{
				// With depth, the left and right silhouette edges are drawn as separate figures so
				// they are not joined.
				GraphicsPath sidePath = new GraphicsPath();
				sidePath.StartFigure();
				sidePath.AddLine((float) topLeft.X, (float) topLeft.Y, (float) bottomLeft.X, (float) bottomLeft.Y);
				sidePath.StartFigure();
				sidePath.AddLine((float) topRight.X, (float) topRight.Y, (float) bottomRight.X, (float) bottomRight.Y);
				point.GetBorder().DrawPath(sidePath);
			}
		}
		
		/// <summary>
		/// PointF.Empty marks "not yet found", so a point at (0,0) is treated as unset and
		/// replaced. On equal X the first point enumerated wins, and Hashtable order is not
		/// defined.
		/// </summary>
		private static void FindExtremeXPoints(Hashtable points, out PointF rightMost, out PointF leftMost, out int rightKey, out int leftKey)
		{
			rightMost = PointF.Empty;
			leftMost = PointF.Empty;
			rightKey = 0;
			leftKey = 0;
			IDictionaryEnumerator enumerator = points.GetEnumerator();
			while(enumerator.MoveNext())
			{
				PointF current = (PointF) enumerator.Value;
				if(rightMost == PointF.Empty || current.X > rightMost.X)
				{
					rightMost = current;
					rightKey = (int) enumerator.Key;
				}
				if(leftMost == PointF.Empty || current.X < leftMost.X)
				{
					leftMost = current;
					leftKey = (int) enumerator.Key;
				}
			}
		}
		
		/// <summary>
		/// Walks whole degrees from startAngle up to endAngle, adding 360 to the end when the range
		/// wraps. For example, start 300 and end 60 become 300 to 420, giving 121 points with keys
		/// 300 to 359 and then 0 to 60, drawn as one curve.
		/// </summary>
		internal static void DrawAngleCurve(RenderContext context, DataPoint point, int endAngle, int startAngle, Hashtable points)
		{
			if(startAngle > endAngle)
				endAngle += 360;
			PointF[] curve = new PointF[System.Math.Abs(endAngle - startAngle + 1)];
			int index = 0;
			for(int angle = startAngle; angle <= endAngle; angle++)
			{
				curve[index] = (PointF) points[angle%360];
				index++;
			}
			GraphicsPath path = new GraphicsPath();
			path.AddCurve(curve);
			point.GetBorder().DrawPath(path);
		}
	}
}
