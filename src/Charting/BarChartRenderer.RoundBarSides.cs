/*
 * Draws one data point as a 3D radar-like filled area from two angle-keyed point tables, a front
 * face and a back face offset by depth ez. FindExtremePoints first locates the leftmost and
 * rightmost points of each face and their angle keys. When the depth is nonzero, the side band
 * between the faces is filled in angular strips whose shading depends on angle and chart rotation.
 * The elevation sign and the depth sign then choose which face is filled and outlined, with
 * DrawClosedCurve tracing the arc of the other face between the extreme angles. Straight edges
 * finally join the extremes of the two faces.
 */
#region Using directives

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;

using Graphics2;
using GraphicsUtilities;
using Charting.Fills;
using Charting.Lines;
using acj;
using l;
using bqn;

#endregion


namespace Charting
{
	/// <summary>
	/// Painting methods for filled 3D areas.
	/// </summary>
	internal partial struct BarChartRenderer
	{
		/// <summary>
		/// Both tables are keyed by whole degrees and hold PointF values; front and back must have
		/// matching keys. The point's environment is initialised before any style is read.
		/// </summary>
		private static void DrawRadarArea(RenderContext g,
                                          DataPoint point,
                                          Hashtable angleToPoint,
                                          Hashtable angleToPointZ,
                                          float ez)
		{
			point.GetEnvironment().Initialize();
			ChartArea area=point.GetChartArea();
			FillStyle fill=point.GetFillStyle();
			int rot=area.Rotation;

			PointF maxX;
			PointF maxZx;
			PointF minX;
			PointF minZx;
			int maxA;
			int minA;
			int maxZA;
			int minZA;

            // mark the angle with the max and min x for front and back
            FindExtremePoints(angleToPoint,
						out maxX,
						out minX,
						out maxA,
						out minA);
            FindExtremePoints(angleToPointZ,
						out maxZx,
						out minZx,
						out maxZA,
						out minZA);

			// Side strips are drawn only when there is depth. They span angles from 180+rot up to
			// 360+rot.
			if (ez!=0)
			{
				int to=180;
				int step=360;
				float MILITARYMULT=0.5f;
                float pointerSweep = 7.5f;
				float perc = MILITARYMULT;

				float s=(to+rot);
				while (s<=step+rot)
				{
					int f=(int)(s%360);
					PointF fromPointFront;
					PointF fromPointBack;

					fromPointFront=(PointF)angleToPoint[f];
					fromPointBack=(PointF)angleToPointZ[f];

					// The first strip starts exactly at the leftmost extremes instead of the table
					// points for that angle.
					if (s==to+rot)
					{
						fromPointFront=minX;
						fromPointBack=minZx;
					}

					// Strips are normally 7.5 degrees wide, and they double at the listed offsets
					// s-to, some of them only within certain rotation ranges.
					float sw=pointerSweep;

					if (s-to==45)
						if (rot<=30) sw=2*pointerSweep;
					if (s-to==135)
						if (rot>30) sw=2*pointerSweep;
					if (s-to==90) sw=2*pointerSweep;
					if (s-to==180) sw=2*pointerSweep;
					if (s-to==225)
						if (rot>120) sw=2*pointerSweep;
					if (s-to==270) sw=2*pointerSweep;
					if (s-to==315)
						if (rot>210) sw=2*pointerSweep;
					if (s-to==360) sw=2*pointerSweep;
					if (s-to==405)
						if (rot>300) sw=2*pointerSweep;
					if (s-to==450) sw=2*pointerSweep;

					// The first strip is shortened so the next start lands on a multiple of 7.5:
					// with rot 20, sw is 2.5 and the next s is 202.5. Table lookups truncate s to
					// whole degrees.
					if (s==to+rot) sw=pointerSweep-rot%pointerSweep;

					int f2=(s+(sw)>step+rot) ? (step+rot)%360 : (int)((s+sw)%360);

					PointF fromPoint2Front=(PointF)angleToPoint[f2];
					PointF fromPoint2Back=(PointF)angleToPointZ[f2];

					// A strip reaching the end of the range closes on the rightmost extremes.
					if (s+sw>=step+rot)
					{
						fromPoint2Front=maxX;
						fromPoint2Back=maxZx;
					}

					GraphicsPath gPath=new GraphicsPath();

					gPath.AddLine(fromPointFront,fromPoint2Front);
					gPath.AddLine(fromPoint2Front, fromPoint2Back);
					gPath.AddLine(fromPoint2Back,fromPointBack);
					gPath.AddLine(fromPointBack,fromPointFront);

					// The fade factor changes linearly with the offset inside the band chosen by
					// rot. A rotation outside 0 to 360 matches no band, so perc keeps its previous
					// value, which starts at 0.5.
					if (rot>=0 && rot<=30)
						if (s-to<45)
							perc=(0.75f + (MILITARYMULT * ((s-to)/90f)));
						else 
							perc=(1.125f - (MILITARYMULT * ((s-to)/180f)));
					else if (rot>30 && rot<=120)
						if (s-to<135)
							perc=(0.625f + (MILITARYMULT* ((s-to)/180f)));
						else
							perc=(1.375f - (MILITARYMULT * ((s-to)/180f)));
					else if (rot>120 && rot<=210)
						if (s-to<225)
							perc=(0.625f + (MILITARYMULT * ((s-90-to)/180f)));
						else
							perc=(1.375f - (MILITARYMULT * ((s-90-to)/180f)));
					else if (rot>210 && rot<=300)
						if (s-to<315)
							perc=(0.625f + (MILITARYMULT * ((s-180-to)/180f)));
						else
							perc=(1.375f - (MILITARYMULT * ((s-180-to)/180f)));
					else if (rot>300 && rot<=360)
						if (s-to<405)
							perc=(0.625f + (MILITARYMULT * ((s-270-to)/180f)));
						else
							perc=(1.375f - (MILITARYMULT * ((s-270-to)/180f)));

					// With rot 0 and offset 45, perc works out to 1.125-0.125 = 1 and is nudged
					// here to about 0.9889.
					if (perc==1)perc-=0.011111111f;

					using (Brush b=FillHelper.CreateFadedBrush(fill, GraphicsHelper.GetBounds(gPath), perc))
					{
						g.FillPath(b, gPath);
					}

					// The two additions together advance s by sw.
					s+=(sw-pointerSweep);
					s+=pointerSweep;
				}
			}

            using (Pen p=LineHelper.CreateLinePen(point.GetLineStyle()))
            {
			    GraphicsPath pathFront=new GraphicsPath();
			    GraphicsPath pathBack=new GraphicsPath();
			    // The loop reads keys 0 to 360, so angleToPoint must hold at least 361 entries,
			    // and both tables need every key in that range.
			    PointF[] pFrontArray=new PointF[angleToPoint.Count];
			    PointF[] pBackArray=new PointF[angleToPoint.Count];

			    for (int i=0;i<=360;i++)
			    {
				    pFrontArray[i]=(PointF)angleToPoint[i];
				    pBackArray[i]=(PointF)angleToPointZ[i];
			    }

			    pathFront.AddCurve(pFrontArray);
			    pathBack.AddCurve(pBackArray);

			    // The faded brush is sized from the back path's bounds in every branch, whichever
			    // path it fills.
			    if (area.Elevation>0)
			    {
				    if (ez<0)
				    {
						using (Brush b=FillHelper.CreateFadedBrush(fill, GraphicsHelper.GetBounds(pathBack), 0.7f))
						{
							g.FillPath(b, pathBack);
						}

						g.DrawPath(p, pathBack);
						DrawClosedCurve(g, maxA, minA, angleToPoint, p);
				    }
				    else if (ez>0)
				    {
						using (Brush b=FillHelper.CreateFadedBrush(fill, GraphicsHelper.GetBounds(pathBack), 0f))
						{
							g.FillPath(b, pathFront);
						}

						g.DrawPath(p, pathFront);
						DrawClosedCurve(g, maxA, minA, angleToPointZ, p);
				    }
				    else
				    {
						using (Brush b=FillHelper.CreateFadedBrush(fill, GraphicsHelper.GetBounds(pathBack), 0.7f))
						{
							g.FillPath(b, pathFront);
						}

						g.DrawPath(p, pathFront);
				    }
			    }
			    else if (area.Elevation<0)
			    {
				    if (ez<0)
				    {
					    using (Brush b=FillHelper.CreateFadedBrush(fill, GraphicsHelper.GetBounds(pathBack), 0f))
					    {
						    g.FillPath(b, pathFront);
					    }

					    g.DrawPath(p, pathFront);

					    DrawClosedCurve(g, maxA, minA, angleToPointZ, p);
				    }
				    else if (ez>0)
				    {
						using (Brush b=FillHelper.CreateFadedBrush(fill, GraphicsHelper.GetBounds(pathBack), 0.7f))
						{
							g.FillPath(b, pathBack);
						}

						g.DrawPath(p, pathBack);
						DrawClosedCurve(g, maxA, minA, angleToPoint, p);
					}
				    else
				    {
						using (Brush b=FillHelper.CreateFadedBrush(fill, GraphicsHelper.GetBounds(pathBack), 0f))
						{
							g.FillPath(b, pathFront);
						}

						g.DrawPath(p, pathFront);
				    }
			    }
			    else
			    {
				    // At zero elevation, each face is drawn only as a straight line between its
				    // leftmost and rightmost points.
				    g.DrawLine(p, minX.X, minX.Y, maxX.X, maxX.Y);
				    g.DrawLine(p, minZx.X, minZx.Y, maxZx.X, maxZx.Y);
			    }

			    // With depth, the leftmost and rightmost extremes of the two faces are joined.
			    if (ez!=0)
			    {
				    g.DrawLine(p, minX.X, minX.Y, minZx.X, minZx.Y);
				    g.DrawLine(p, maxX.X, maxX.Y, maxZx.X, maxZx.Y);
			    }
            }
		}

        /// <summary>
        /// Scans the table for the points with the largest and smallest X and returns their angle
        /// keys. PointF.Empty marks "not found yet", and an empty table returns Empty points and
        /// key 0.
        /// </summary>
        private static void FindExtremePoints(Hashtable hash1,
					                   out PointF pos,
					                   out PointF neg,
					                   out int maxA,
					                   out int minA)
        {
            pos=PointF.Empty;
            neg=PointF.Empty;
            maxA=0;
            minA=0;

            IDictionaryEnumerator e=hash1.GetEnumerator();

            while (e.MoveNext())
            {
                PointF pt=(PointF)e.Value;

                if (pos==PointF.Empty || pt.X>pos.X)
                {
                    pos=pt;
                    maxA=(int)e.Key;
                }

                if (neg==PointF.Empty || pt.X<neg.X)
                {
                    neg=pt;
                    minA=(int)e.Key;
                }
            }
        }

        /// <summary>
        /// Draws a curve through the table points from angle negA to posA inclusive, wrapping past
        /// 360 through t%360.
        /// </summary>
        internal static void DrawClosedCurve(RenderContext g,
			                                  int posA,
			                                  int negA,
			                                  Hashtable hash1,
			                                  Pen p)
        {
            // When the start angle exceeds the end, the end moves up by 360: negA 300 and posA 20
            // become 300..380, which gives 81 points, keys 300..359 and then 0..20.
            if (negA>posA)
                posA+=360;

            PointF[] pRegion=new PointF[Math.Abs(posA-negA+1)];

            for (int t=negA,c=0;t<=posA;t++,c++)
            {
                pRegion[c]=(PointF)hash1[t%360];
            }

            GraphicsPath gPath=new GraphicsPath();
            gPath.AddCurve(pRegion);
            g.DrawPath(p, gPath);
        }
	}
}
