/*
 * Draws one preset shape into a render context. The constructor records position, size and colors,
 * and takes a private copy of the definition's adjust values. Draw first turns the definition's
 * points into floats, resolving guide-encoded values through ScaleGuide and EvaluateGuide. It
 * remaps those points for Callout3 shapes, then maps the reference size onto the target rectangle
 * with one matrix. Next it calls NextPath repeatedly with a shared PathCursor, which splits the
 * command stream into paths. All fills are painted before any outline, so a later fill never
 * covers an earlier outline.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
namespace Rendering2
{
	/// <summary>
	/// Draws a preset shape from its definition.
	/// </summary>
	internal class ShapeRenderer
	{
		/// <summary>
		/// Passed to EvaluateGuide and read through ValueIndexer; it stays null when the definition
		/// has no adjust values.
		/// </summary>
		internal		int[]					adjustValues;

		private			Presets.ShapeDefinition	definition;			//reference on shape (for adjust formulae)
		private			int						left, top, width, height;
        private         bxq.ShapeKind           shapeType;
		
		
		private			System.Drawing.Color	lineColor;				//color of shape's border
		private			float					lineWidth;				//width of shape's border
		private			System.Drawing.Color	fillColor;				//color of shape's filling
		private			bool					fillEnabled;
		private			bool					strokeEnabled;
		private			float					offsetValue;

		#region Interface to private data
		/// <summary>
		/// With a null definition the constructor returns early and adjustValues stays null.
		/// </summary>
		internal ShapeRenderer(bxq.ShapeKind type, int xref, int yref, int cx, int cy, System.Drawing.Color pcolor, float pwidth, System.Drawing.Color bcolor, Presets.ShapeDefinition sh)
		{
            this.left = xref;
			this.top = yref;
			this.width = cx;
			this.height = cy;
			this.shapeType =	type;
			this.lineColor = pcolor;
			this.lineWidth = pwidth;
			this.fillColor = bcolor;
			this.definition = sh;

			if (sh == null)
				return;
            // Cloning gives each renderer its own adjust array, so edits here do not reach the
            // shared definition.
            if (sh.adjustValues!=null)
			adjustValues = (int[])sh.adjustValues.Clone();
			}
		
		internal    Presets.ShapeDefinition    GetDefinition()
        {
            return definition;
        }
		
		/// <summary>
		/// A value that is negative and below -0x40000000 is a guide reference rather than a size.
		/// For example, 0x80000003 selects formula 3, which is then evaluated against the actual
		/// width and height.
		/// </summary>
		private int GetReferenceWidth()
		{            
			int result = GetDefinition().width;
			if ((result & 0x80000000) != 0 && (result < -0x40000000))
				result = (int)ScaleGuide((short)(result & 0xFFFF), GetWidth(), GetHeight());
			return result;
		}
		
		private int GetReferenceHeight()
		{
			int result = GetDefinition().height;
			if ((result & 0x80000000) != 0 && (result < -0x40000000))
				result = (int)ScaleGuide((short)(result & 0xFFFF), GetWidth(), GetHeight());
			return result;
		}
		
        
        
		/// <summary>
		/// vertices of shape
		/// </summary>
		private System.Drawing.PointF[] GetVertices()
		{
                 
				PointF[] result;

				Point[] points;

				// Each coordinate is decoded on its own with the same guide-reference test as the
				// reference size.
				points = GetDefinition().pathPoints;
				result = new PointF[points.Length];

				// The actual size is passed so that guide values can be adjusted to the shape's
				// aspect ratio.
				float	    w = GetWidth(), h = GetHeight();
				for(int index = 0; index < points.Length; index++)
				{
					Point	point = points[index];
					result[index] = new PointF((point.X & 0x80000000) != 0 && (point.X < -0x40000000) ? ScaleGuide((short)(point.X&0xFFFF),w,h) : point.X,
						(point.Y & 0x80000000) != 0 && (point.Y < -0x40000000) ? ScaleGuide((short)(point.Y&0xFFFF),w,h) : point.Y);
				}
				return result;
		}

		/// <summary>
		/// Builds the next path from the commands, starting at cursor. It advances the cursor past
		/// what it consumed and returns null once nothing is left; the out values tell Draw how to
		/// paint the path.
		/// </summary>
		private System.Drawing.Drawing2D.GraphicsPath  NextPath(ref PathState.PathCursor cursor, ushort[] commands, System.Drawing.PointF[] points, out PathState.PathCursor.PathFillMode   fillMode, out PathState.PathCursor.PathStrokeMode strokeMode, out bool normalFill, out bool fillOk)
		{
			// These defaults apply when the stream ends without an end command, and in the
			// fallback used when there are no commands.
			fillMode = PathState.PathCursor.PathFillMode.Normal;
			strokeMode = PathState.PathCursor.PathStrokeMode.Outline;
			normalFill = false;
			fillOk = true;
			
			if (commands != null && commands.Length != 0)   //path for different commands
			{
				System.Drawing.Drawing2D.GraphicsPath path =
					new System.Drawing.Drawing2D.GraphicsPath();
					
				//Path info: pi - current command, startpt - start point of the figure, pc - point after the command
				//( from - current point)
				int    pi = cursor.commandIndex, startpt = cursor.pointIndex,   pc = cursor.pointIndex, from = cursor.pointIndex;
				// Marks a moveto whose point is not yet consumed; the next drawing command steps
				// from onto that point and starts its first segment there.
				bool    movetook = false;            
				
				// fillextend marks the current figure as closed, and nextfigure records whether
				// any figure was closed, which decides the fill when no end command comes.
				bool    nextfigure = false;
				bool    fillextend = false;
				// Set by arc subtypes 0xA and 0xB. They stay set for the rest of this call and
				// affect fill and stroke at the end command.
				bool    nofill = false;
				bool    cut = false;

				//main cycle
				while (true)              
				{
					if (pi >= commands.Length) break;
					try
					{
						ushort op = commands[pi++];
						switch(op >> 12)   
						{
							//Lines
							case 0x0:      
							{
								int cl = op & 0xFFF;
								if (movetook ||  path.PointCount == 0) from ++;
								movetook = false;
								pc = from + cl;
								for(int k=0; k<cl; k++)
								{
									path.AddLine(points[from-1], points[from]);
									from ++;
								}
								break;
							}
							//BezierTo
							case 0x2:  
							{
								// Each curve uses the current point plus three more, so pc
								// advances by three points per curve.
								int cl = op & 0xFFF;
								if (movetook ||  path.PointCount == 0) from ++;
								movetook = false;
								pc = from + cl*3;
								for(int k=0; k<cl; k++)
								{
									path.AddBezier(points[from-1], points[from], points[from+1], points[from+2]);
									from +=3;
								}
								break;
							}
							//moveto
							case 0x4:
							{
								// When a moveto follows another moveto that is still pending, pc
								// steps past the unused point.
								if (movetook) pc ++;  //for lost   move to
								path.StartFigure();
								// A figure closed before this moveto still counts toward
								// nextfigure.
								nextfigure = nextfigure || fillextend;
								fillextend = false;

								startpt = from;
								movetook = true;
								break;
							}
							//close path
							case 0x6:
							{
								path.CloseFigure();
								fillextend = true;
								if (path.PointCount >0) nextfigure = true;
								break;
							}
							//end path
							case 0x8:
							{
								// An end command on an empty path is ignored and scanning goes on,
								// so leading end commands produce nothing.
								if (path.PointCount != 0)
								{
									if (!fillextend)                       //extra close not generated
										if (path.PointCount > 1 && path.PathPoints[path.PointCount - 1] == points[startpt])
										{
											fillextend = true;
											path.CloseFigure();
										}

									nextfigure = nextfigure || fillextend;

									//compute fill mode
									if (!nofill)
									{
										// The low four bits choose the fill, and 0x4 also sets
										// normalFill. Then bit 0x10, or an earlier cut, removes
										// the outline, bit 0x20 selects the Plain stroke, and bit
										// 0x100 clears fillOk.
										switch(op & 0x0F)
										{
											case 0x1:
												fillMode = PathState.PathCursor.PathFillMode.DarkenLess; break;
											case 0x2:
												fillMode = PathState.PathCursor.PathFillMode.Lighten; break;
											case 0x3:
												fillMode = PathState.PathCursor.PathFillMode.None; break;
											case 0x4:
												fillMode = PathState.PathCursor.PathFillMode.Normal;
												normalFill = true; break;
											case 0x5:
												fillMode = PathState.PathCursor.PathFillMode.Darken; break;
											case 0x6:
												fillMode = PathState.PathCursor.PathFillMode.LightenLess; break;
											default:
												fillMode = PathState.PathCursor.PathFillMode.Normal; break;
										}

									}
									else 
										fillMode = PathState.PathCursor.PathFillMode.None;

									//compute outline
									if ((op & 0x10) == 0 && ! cut)
										strokeMode = ((op & 0x20) == 0) ? PathState.PathCursor.PathStrokeMode.Outline : PathState.PathCursor.PathStrokeMode.Plain;
									else
										strokeMode = PathState.PathCursor.PathStrokeMode.None;

									//compute fillnormal
									fillOk = ((op & 0x100) == 0);

									// The path returned can hold several figures, because only an
									// end command splits the output.
									cursor.pointIndex = pc;
									cursor.commandIndex = pi;
									return path;    //return figure
								}
								break;
							}
							//arcs
							case 0xa:
							case 0xb:
							{
								// The low 8 bits give the point count and bits 8 to 11 the
								// subtype. Top nibbles 0xA and 0xB are handled alike.
								int cl = op & 0xFF;
								int subtype = (op & 0xF00) >> 8;
								switch(subtype)
								{
									//angleellipseto
									// arcto
									case 0x3:
									case 0x4:
									case 0x5:
									{
										if (cl == 0) break;
										pc = from + cl;
										
										// Two points give the corners of a full ellipse, so (0,0)
										// and (100,50) give an ellipse 100 wide and 50 high. A
										// pending moveto point is kept in the path as a
										// zero-length line.
										if (cl == 2)                //inverted ellipse
										{
											if (movetook)
											{
												from ++;
												pc ++;
												path.AddLine(points[from-1], points[from-1]);
											}
											movetook = false;
											path.AddEllipse(
												points[from].X, 
												points[from].Y, 
												points[from+1].X - points[from].X, 
												points[from+1].Y - points[from].Y);
											from +=2;
											fillextend = true;
										}
										else
										{
											// Each arc uses four points: two bounding corners, a
											// start point and an end point. The exception is
											// caught below, and from is reset to pc, so the
											// command is skipped.
											if (cl%4 != 0) throw new Exception("Wrong count in angleellipse command. Offset 0x" + op.ToString());
											if (movetook)
											{
												from ++;
												pc ++;
												path.AddLine(points[from-1], points[from-1]);
											}
											movetook = false;
											for (; cl>0; cl -= 4)
											{
												RectangleF	border =
													new RectangleF(points[from].X, points[from].Y, points[from+1].X - points[from].X, points[from+1].Y - points[from].Y);
												PointF		start = points[from+2], end = points[from+3];
												PointF		center = new PointF(border.Left + border.Width/2, border.Top + border.Height/2);
												float		dx = start.X - center.X;
												float		dy = start.Y - center.Y;
												// Start and end angles are measured from the
												// rectangle's center and fall in [0,360).
												float		startAngle = ComputeAngle(dx,dy);
												dx = end.X - center.X;
												dy = end.Y - center.Y;
												float		endAngle = ComputeAngle(dx,dy);

												float		arcStart = startAngle;
												// Start 90 and end 0 give −90, which becomes 270.
												// Subtype 5 keeps 270, while subtypes 3 and 4
												// subtract 360 and sweep −90, the other way round.
												float		sweep = endAngle - startAngle;
												if (sweep<0) 
													sweep += 360.0f;
												if (subtype != 5 )
													sweep -= 360.0f;
												path.AddArc(border, arcStart, sweep);
												from +=4;
											}

										}
										break; //end of case 3/4/5
									}
									//ellipticalquadrantx
									//ellipticalquadranty
									//quadcurveto
									//cubiccurveto
									default:
									{
										if (cl == 0) break;										
										// Each point is reached by a Bezier that moves half the
										// delta along one axis first. Going from (0,0) to
										// (100,100) gives the controls (0,50) and (50,100), so the
										// path runs vertical first; subtype 7 makes it horizontal
										// first.
										if (movetook ||  path.PointCount == 0) from ++;
										//Points: -1 from, 0, 1 - arc points
										movetook = false;
										pc = from + cl;
										// The sign pattern of the first segment sets the
										// reference, so later segments with a different pattern
										// switch axis order.
										bool    sameSign = 
											System.Math.Sign(points[from].X - points[from-1].X) == System.Math.Sign(points[from].Y - points[from-1].Y);
										for (int k = 0; k<cl; k++)
										{
											PointF   from_p = points[from-1];
											PointF   to_p = points[from];
											float    dX = to_p.X - from_p.X;
											float    dY = to_p.Y - from_p.Y;
											bool     prefered = !( sameSign == (System.Math.Sign(dX) == System.Math.Sign(dY)));
											//subtype = 7 => curve - vertical/horizontal first, else vice-versa
											if (subtype == 7) prefered = !prefered;
											if (prefered)
												path.AddBezier(from_p,
													new PointF(from_p.X + dX/2, from_p.Y),
													new PointF(to_p.X, to_p.Y-dY/2), to_p);
											else
												path.AddBezier(from_p,
													new PointF(from_p.X, from_p.Y + dY/2),
													new PointF(to_p.X-dX/2, to_p.Y), to_p);

											from +=1; 
												
										}
										break;
									}
									//nofill
									case 0xA:
									{
										// Forces the fill mode to None at this call's end command.
										nofill = true;
										break;
									}
									//close (all previous shapes just close without fill/stroke)
									case 0xB:
									{
										cut = true;
										break;
									}
								}
									
								break;
							}
						}
					}
					catch(Exception)                         //path is not Ok
					{
							
					}

					// This also brings from back in step after a moveto, which leaves pc
					// unchanged.
					from = pc;
				}

				//last figure is not ended by an end command
				if (path.PointCount>0)
				{
					// With no end command, the path is filled only if some figure was closed.
					// Moving the cursor to the end makes the next call return null.
					fillMode = nextfigure ? PathState.PathCursor.PathFillMode.Normal : PathState.PathCursor.PathFillMode.None;
					cursor.pointIndex = points.Length;
					cursor.commandIndex = commands.Length;
					return path;
				}

				return null;
			}
			else
				if (points != null && points.Length != 0 && cursor.commandIndex == 0)
			{
				// With no commands, every point forms one closed polygon on the first call;
				// setting commandIndex to 1 makes the second call return null.
				System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
				path.AddLines(points);
				path.CloseFigure();
				cursor.commandIndex = 1;
				cursor.pointIndex = points.Length;
				return path;
			}
			else
				return null;
		}

		internal        void            Draw(Graphics2.RenderContext gfx, Diagram.Shape sel, RectangleF client_bounds)
		{
				gfx.imethod_55(System.Drawing.Drawing2D.SmoothingMode.HighQuality);
				// Used for Plain strokes; flat caps stop the line from running past the endpoints.
				Pen flatPen = new Pen(lineColor, lineWidth);
				flatPen.StartCap = LineCap.Flat;
				flatPen.EndCap = LineCap.Flat;
				
				try 
				{
					ushort[] operations = GetDefinition().segmentCommands;   
            
					// The reference size can itself come from a guide formula.
					float              refWidth = GetReferenceWidth(), refHeight = GetReferenceHeight();
					Matrix             matrix = new Matrix();
					// With Prepend, points are scaled first and then translated. With refWidth
					// 21600, a width of 216 and a left of 10, x=10800 maps to 10+108 = 118.
					matrix.Translate(GetLeft(), GetTop(), MatrixOrder.Prepend);
					matrix.Scale((float)GetWidth() / refWidth, (float)GetHeight() / refHeight, MatrixOrder.Prepend);

					PointF[]           points = GetVertices();
					// The callout remap works in reference units, so it must run before the
					// transform.
					if (GetShapeType() == bxq.ShapeKind.Callout3)
						AdjustCallout(points);
					matrix.TransformPoints(points);

					// Collecting every path first lets all fills be painted before any outline.
					System.Collections.ArrayList fills = new System.Collections.ArrayList();
				
					// One cursor is shared by every NextPath call, so each call continues after
					// the previous path.
					PathState.PathCursor cursor = new PathState.PathCursor(0);
					PathState.PathCursor.PathFillMode    fillMode;
					PathState.PathCursor.PathStrokeMode  strokeMode;
					bool           normalFill;
					bool           fillOk;
					while (true)
					{
						System.Drawing.Drawing2D.GraphicsPath      path;
						path = NextPath(ref cursor, operations, points, out fillMode, out strokeMode, out normalFill, out fillOk);
						if (path == null) break;

						
						Brush   fillBrush = null; 
						// An empty fill color disables filling for every path. Otherwise every
						// mode except None uses the same brush, built from the selection's line
						// style.
						if (!fillColor.IsEmpty)
							switch(fillMode)  
							{
								case PathState.PathCursor.PathFillMode.None:
									break;
								default:
									fillBrush = Diagram.Rendering2.ShapeRenderer.CreatePathBrush(sel.GetLineStyle(), path); break;
							}

						Pen   outlinePen = null;
						// An empty line color disables outlines. Plain uses the flat pen, and
						// Outline uses a pen built from the selection's outline style.
						if (!lineColor.IsEmpty)
							switch(strokeMode)
							{
								case PathState.PathCursor.PathStrokeMode.None: break;
								case PathState.PathCursor.PathStrokeMode.Plain: outlinePen = flatPen; break;
								default:
									outlinePen = Diagram.Rendering2.ShapeRenderer.CreatePen(sel.GetOutlineStyle()); break;
							}


						fills.Add(new   Painting.PathPaint(path, fillBrush, outlinePen, fillOk));

					}
                    
					// Two passes: all fills first, then all outlines.
					foreach (Painting.PathPaint dp in fills)
						if (dp.brush != null)    
							gfx.FillPath(dp.brush, dp.path);   
					foreach (Painting.PathPaint dp in fills)
						if (dp.pen != null)     
							gfx.imethod_18(dp.pen, dp.path); 
				


				}
				catch(Exception)    //if internal error occured - just ignore current path
				{
				}
		}

		/// <summary>
		/// Converts atan2 to degrees and wraps negative results, so (0,−1) gives −90, which becomes
		/// 270.
		/// </summary>
		private static float    ComputeAngle(float dx, float dy)
		{
			float angle = (float)bci.AngleConverter.RadiansToDegrees(System.Math.Atan2((double)dy, (double)dx));
			if (angle<0)
				angle += 360.0f;
			return angle;
		}
		

		private void AdjustCallout(PointF[] coords)
		{
			// Adjust values 0 and 1 are angles times 65536. The integer division truncates before
			// % 360 wraps the result: −90*65536 gives −90, which becomes 270. This needs non-null
			// adjust values and at least four points.
			float att0_ang = GetAdjustments().GetAdjustValue(0) / 65536 % 360;
			float att1_ang = GetAdjustments().GetAdjustValue(1) / 65536 % 360;
			if (att0_ang<0) att0_ang +=360.0f;
			if (att1_ang<0) att1_ang +=360.0f;


			float	fx, tx, fy, ty;
            // When the arc crosses 90, 180 or 270 degrees, the box edge comes from coords[0] or
            // coords[1]; otherwise it comes from the min or max of coords[2] and coords[3].
            if (att0_ang < att1_ang)
            {
                fy = (att0_ang < 270 && att1_ang > 270) ? coords[0].Y : System.Math.Min(coords[2].Y, coords[3].Y);
                fx = (att0_ang < 180 && att1_ang > 180) ? coords[0].X : System.Math.Min(coords[2].X, coords[3].X);
                ty = (att0_ang < 90 && att1_ang > 90) ? coords[1].Y : System.Math.Max(coords[2].Y, coords[3].Y);
                tx = System.Math.Max(coords[2].X, coords[3].X);
            } else {
                fy = (att0_ang < 270 || att1_ang > 270) ? coords[0].Y : System.Math.Min(coords[2].Y, coords[3].Y);
                fx = (att0_ang < 180 || att1_ang > 180) ? coords[0].X : System.Math.Min(coords[2].X, coords[3].X);
                ty = (att0_ang < 90 || att1_ang > 90) ? coords[1].Y : System.Math.Max(coords[2].Y, coords[3].Y);
                tx = coords[1].X;
            }
            // The box is widened so that it always contains the center point (10800,10800).
            fx = System.Math.Min(fx, 10800.0F); fy = System.Math.Min(fy, 10800.0F);
            ty = System.Math.Max(ty, 10800.0F); tx = System.Math.Max(tx, 10800.0F);

			float	w = tx - fx;
			float	h = ty - fy;
			// These are read before the loop because the loop overwrites coords[1].
			float	maxw = coords[1].X;
			float	maxh = coords[1].Y;
			// Maps the box onto [0,maxw]×[0,maxh], and skips the mapping when either side is
			// narrower than 1 to avoid dividing by a tiny value.
			if (h>= 1 && w>=1)
			{
				for (int k=0;k<coords.Length;k++)
				{
					coords[k].X = (coords[k].X - fx) / w * maxw;
					coords[k].Y = (coords[k].Y - fy) / h * maxh;
				}
			}
		}
        #endregion

        #region Standard setters and getters
        public     bxq.ShapeKind         GetShapeType()
        {
            return shapeType;
        }
		
		internal Indexing4.ValueIndexer                      GetAdjustments()
		{
			// Each call wraps the current array, so the indexer sees later changes to
			// adjustValues.
			if (adjustValues == null) return null;
			return new Indexing4.ValueIndexer(this);
		}


		public		int				GetWidth()
        {
            return width;
        }

		public		float			GetHeight()
        {
            return height;
        }

		public		float			GetLeft()
        {
            return left;
        }

		public		float			GetTop()
        {
            return top;
        }

		public		void			SetStrokeEnabled(bool value) { strokeEnabled = value; }

		public		void			SetFillEnabled(bool value) { fillEnabled = value; }

		public		void			SetOffsetValue(float value) { offsetValue = value; }
		#endregion
		/// <summary>
		/// Squeezes a guide value toward the shorter axis. For w=200 and h=100 the factor is 0.5.
		/// Take a value of 5000: with flag 1 alone it becomes 2500, and with flag 2 alone and a
		/// reference width of 21600 it becomes 13300. With both flags it becomes 7900, scaled about
		/// 10800. When w equals h the factor is 1 and the value is unchanged.
		/// </summary>
		private float    ScaleGuide(short inp, float w, float h)
		{
			byte f_max = 0;
			float   ref_ad = GetDefinition().EvaluateGuide(inp, adjustValues, ref f_max);


			//Scale if required
			if (w>h)
			{
				float factor = h/w;
				if (((f_max & 1) != 0) && ((f_max & 2)!=0))
					ref_ad = (ref_ad - 10800)*factor + 10800;
				else
					if (((f_max & 1) != 0))
					ref_ad *= factor;
				else
					if (((f_max & 2) != 0))
					ref_ad = GetReferenceWidth() - (GetReferenceWidth() - ref_ad)*factor;
			}
			else 
			{
				// This branch is the vertical counterpart, using flags 4 and 8 and the reference
				// height.
				float factor = w/h;
				if (((f_max &4) != 0))
					if (((f_max &8) != 0))
					ref_ad = (ref_ad - 10800)*factor + 10800;
				else
					ref_ad *= factor;
				else
					if (((f_max &8) != 0))
					ref_ad = GetReferenceHeight() - (GetReferenceHeight() - ref_ad)*factor;
			}
			return ref_ad;
		}
	}
}
