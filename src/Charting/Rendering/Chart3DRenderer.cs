/*
 * Sizes and draws the box that frames a 3D chart's plot area. ArrangeSeries3D takes a target
 * rectangle and works out plot width, height, depth, left and bottom on the chart area's plot
 * layout. It uses the depth and gap percentages, the series and point counts, the elevation and
 * the rotation. DrawBar3D reads that layout back and builds eight box corners from it. It fills
 * the floor and walls, has DrawGridlines draw each axis's gridlines across two faces, outlines the
 * walls and borders, and draws a cross-at line. ArrangeSeries3D must therefore run before
 * DrawBar3D for the same area and normaloffset flag, and both return early for Radar3D and
 * Doughnut3D charts.
 */
namespace Charting.Rendering
{
	using App.Charting;
	using Charting.Fills;
	using Charting.Layout;
	using Charting.Lines;
	using GraphicsUtilities;
	using ImageFormats;
	using AxisType = aci.AxisOrientation;
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;

	#pragma warning disable 1591

	/// <summary>
	/// Holds only static methods and no fields, so the struct serves only as a container and no
	/// instance of it carries state.
	/// </summary>
	internal struct Chart3DRenderer
	{
		#region Internal Mehods

		/// <summary>
		/// Calculates the size, depth and position of the 3D plot area
		/// </summary>

		internal static void ArrangeSeries3D(l.ChartArea that, Rectangle r,bool normaloffset)
		{
			// Radar3D and Doughnut3D charts and an empty target rectangle leave the plot layout
			// untouched, so whatever values it held before stay in force.
			if(IsNonCartesianType(that) || ato.ChartMath.IsEmptyRectangle(r)){
				return;
			}
			// Percent settings become fractions: DepthPercent 100 gives 1.0 and GapDepth 150 gives
			// 1.5.
			double depthfactor = that.DepthPercent / 100.0d;
			double gapdepthfactor = that.GapDepth / 100.0d;
			double gapwidthfactor = that.GapWidth / 100.0d;
			int widthcategories = 0;
			// count is the largest number of points found in any single series, not the total
			// across series.
			int count=that.GetSeriesCollection().MaxPointCount();

			// The assignment inside the if condition both tests the type and stores the result in
			// istype1, which the bodywidth step below reads again; single-row types put every
			// series in one row of depth, so the row count becomes 1.
			int Numberofcategories=that.GetSeriesCollection().Count;
			bool istype1;
			if(istype1 = IsSingleRowType(that.Type))
				Numberofcategories =1;

			// On a date category axis the front width in categories is the number of base units
			// between the axis minimum and maximum, as measured by GetUnitDifference.
			if(that.GetPrimaryCategoryAxis().CategoryType == Categories.AxisCategoryType.DateCategoryAxis)
			{	if(IsLineType(that.Type))
				{
					// Line charts whose axis does not sit between categories and that show no data
					// table put points on the tick marks, so the span has no +1; a zero span is
					// raised to 1 so bodywidth below stays nonzero on this path.
					if(!that.GetPrimaryCategoryAxis().AxisBetweenCategories && !that.IsDataTableShown)
					{
						widthcategories = AxisLabelLayout.GetUnitDifference(that.GetPrimaryCategoryAxis().BaseUnitScale,(int)that.GetPrimaryCategoryAxis().MaxValue,(int)that.GetPrimaryCategoryAxis().MinValue,that.vmethod_0());
						if(widthcategories == 0)
							widthcategories = 1;
					}
					else
					{
						widthcategories = AxisLabelLayout.GetUnitDifference(that.GetPrimaryCategoryAxis().BaseUnitScale,(int)that.GetPrimaryCategoryAxis().MaxValue, (int)that.GetPrimaryCategoryAxis().MinValue,that.vmethod_0()) +1;
						
					}
				}
				else
					widthcategories = AxisLabelLayout.GetUnitDifference(that.GetPrimaryCategoryAxis().BaseUnitScale,(int)that.GetPrimaryCategoryAxis().MaxValue, (int)that.GetPrimaryCategoryAxis().MinValue,that.vmethod_0()) +1;
				
			}
			else
			{
				if(IsLineType(that.Type))
				{
					if(!that.GetPrimaryCategoryAxis().AxisBetweenCategories && !that.IsDataTableShown)
					{
						// Points on tick marks span one interval fewer than the point count: 5
						// points give 4, and a single point gives 0, which is then raised to 1.
						widthcategories = count-1;

						if(widthcategories == 0) widthcategories = 1;
					}
					else widthcategories = count;
					
				}
				else
					widthcategories = count ;
			}

			// bodywidth is the front-width-to-depth ratio in category units. Example: 5
			// categories, 3 series, gap width 1.5, depth 1.0 and gap depth 1.5 give
			// 5*(3+1.5)/(1+1.5)=9. A single-row type with 5 categories and depth 1.0 gives 5, and
			// a type in IsStackedSeriesType with 3 series gives 5/3≈1.67.
			double bodywidth=0;
			if(istype1)
				bodywidth=widthcategories/depthfactor;
			else
				if(!IsStackedSeriesType(that))
				bodywidth=widthcategories *(Numberofcategories+gapwidthfactor)/(depthfactor+gapdepthfactor*depthfactor);
				else
				bodywidth=widthcategories /(Numberofcategories*depthfactor);
			   

			
			// Degrees become radians through *2π/360, and the absolute value makes negative
			// elevations tilt like positive ones; elevation 15 gives about 0.259.
			double sin = System.Math.Abs(Math.Sin(that.Elevation*2 * Math.PI/360));
			// Rotation is folded into 0–45 degrees, so cos actually holds the sine of the folded
			// angle. Rotation 60 gives 60%90=60, folded to 30, and sin 30° = 0.5; rotation 120
			// also folds to 30.
			int rotation = that.Rotation %90;
			if(rotation >= 45)
				rotation = 90 - rotation;
			double cos = System.Math.Sin(rotation*2 * Math.PI/360);
			// rem is the 45-degree sector of the rotation: 0–44 gives 0, 45–89 gives 1, and 360
			// gives 8, which the switches treat like 0. Any value outside 0–8 matches no case, so
			// width and expectedHeight stay 0.
			int rem = that.Rotation / 45;
			

			// With AutoScaling the box is sized from the rectangle's aspect ratio alone; otherwise
			// HeightPercent sets the height-to-width ratio.
			if(that.AutoScaling)
			{
				// The 0.67 shrink applies only when there is exactly one series and the type is
				// one of the four Excel 3D types; here it is applied to the plot height after the
				// size is chosen.
				float reduce = 1.0f;
				if(that.GetSeriesCollection().Count ==1)
				if(that.Type == Stacking.ChartType.Bar3DExcel || that.Type == Stacking.ChartType.Pie3DExcel ||
					that.Type == Stacking.ChartType.Line3DExcel || that.Type == Stacking.ChartType.Area3DExcel)
					reduce = 0.67f;
				

				double width =0;
				double height = 0;
				double expectedWidth = 0;
				double expectedHeight = 0;

				// Sectors 0, 3, 4, 7 and 8 use the same formulas, split by normaloffset. Sectors
				// 1, 2, 5 and 6 ignore normaloffset and divide by 1/bodywidth + cos instead.
				switch(rem)
				{

					case 0:
					case 8:
						if(!normaloffset)
						{
							// Example: r is 400×300, bodywidth 9, cos 0.5 and sin 0.259. Then
							// width = 400/(1+0.0556) ≈ 378.9 and expectedHeight =
							// 120000/(400*0.259/9+300) ≈ 385.2.
							width = r.Width /(1 + cos/bodywidth);
							
							expectedHeight = (r.Height*r.Width)/(r.Width*sin/bodywidth+r.Height);
						}
						else
						{
							width = r.Width*r.Width/(r.Height*cos/bodywidth+r.Width);
							
							expectedHeight = r.Width/(1 + sin/bodywidth);
							
						}
						break;
					case 1:
					case 2:
					case 5:
					case 6:
						width = r.Width /((double)1/bodywidth + cos);
						expectedHeight = (r.Height*r.Width)/(r.Width*sin + r.Height);
						break;
					case 7:
						if(!normaloffset)
						{
							width = r.Width /(1 + cos/bodywidth);
							
							expectedHeight = (r.Height*r.Width)/(r.Width*sin/bodywidth + r.Height);
						}
						else
						{
							width = r.Width*r.Width/(r.Height*cos/bodywidth + r.Width);
							
							expectedHeight = r.Width/(1 + sin/bodywidth);
							
						}
						break;
					case 3:
					case 4:
						if(!normaloffset)
						{
							width = r.Width /(1 + cos/bodywidth);
							
							expectedHeight = (r.Height*r.Width)/(r.Width*sin/bodywidth + r.Height);
						
						}
						else
						{
							width = r.Width*r.Width/(r.Height*cos/bodywidth + r.Width);
							
							expectedHeight = r.Width/(1 + sin/bodywidth);
							
						}
						break;
				}
				// Both candidates are rescaled by the rectangle's height-to-width ratio. With the
				// example numbers and ratio 0.75, expectedWidth ≈ 284.2 and height ≈ 288.9.
				expectedWidth = width*r.Height / r.Width;
				height = expectedHeight*r.Height / r.Width;

				// The smaller rescaled value decides which pair is used. In the example 284.2 <
				// 288.9, so the plot becomes 378.9 wide and 284.2 high; otherwise expectedHeight
				// becomes the width and height becomes the height.
				if(expectedWidth < height)
				{
					that.GetPlotLayout().SetPlotWidth((float)(width));
					that.GetPlotLayout().SetPlotHeight((float)(expectedWidth));
				}
				else 
				{
					that.GetPlotLayout().SetPlotWidth((float)(expectedHeight));

					that.GetPlotLayout().SetPlotHeight((float)(height));

				}

				// The single-series shrink is applied after the choice, so only the height shrinks
				// and the width and left offset are computed from the unshrunk width.
				that.GetPlotLayout().SetPlotHeight(that.GetPlotLayout().GetPlotHeight()*reduce);

				// Depth is the plot width over bodywidth without normaloffset, or the plot height
				// over bodywidth with it. In the example, 378.9/9 ≈ 42.1.
				that.GetPlotLayout().SetDepth(!normaloffset? ((float) (that.GetPlotLayout().GetPlotWidth()/bodywidth)):((float)(that.GetPlotLayout().GetPlotHeight()/bodywidth)));
			

				// The plot is centred in r: left = r.X + (r.Width − plotWidth)/2, and bottom sits
				// half the spare height above r's bottom edge. With r.Y 0 and plot height 284.2,
				// bottom = 300 − 7.9 = 292.1.
				that.GetPlotLayout().SetLeft(r.X + (r.Width - that.GetPlotLayout().GetPlotWidth())/2);
				that.GetPlotLayout().SetBottom(r.Y + r.Height - (r.Height - that.GetPlotLayout().GetPlotHeight())/2);
				
			}
			else
			{
				
				// HeightPercent 100 gives a factor of 1.0; larger values make the box taller
				// relative to its width.
				double heightfactor = that.HeightPercent / 100.0d;

				// reduce is assigned only inside the single-series Excel case. Unlike the
				// AutoScaling path, the 0.67 shrink here goes into heightfactor before the
				// formulas, so width and depth feel it too.
				float reduce;
				if(that.GetSeriesCollection().Count==1)
				if(that.Type == Stacking.ChartType.Bar3DExcel || that.Type == Stacking.ChartType.Pie3DExcel ||
					that.Type == Stacking.ChartType.Line3DExcel || that.Type == Stacking.ChartType.Area3DExcel)
				{
					reduce = 0.67f;
					heightfactor *= reduce;
				}


				double width =0;
				double height = 0;
				double expectedWidth = 0;
				double expectedHeight = 0;
				// The normaloffset formulas also divide the cos term by heightfactor and scale the
				// height target by it; sectors 1, 2, 5 and 6 again ignore normaloffset.
				switch(rem)
				{
					case 0:
					case 8:
						if(!normaloffset)
						{
							width = r.Width /(1 +cos/bodywidth);
							expectedHeight = r.Height/(heightfactor + sin/bodywidth);
						}
						else
						{
							width = r.Width /(1 +cos/bodywidth/heightfactor);
							expectedHeight = r.Height*heightfactor/(1 + sin/bodywidth);
						}
						break;
					case 1:
					case 2:
					case 5:
					case 6:
						width = r.Width /((double)1/bodywidth + cos);
						expectedHeight = r.Height/(sin + heightfactor);
						break;
					case 7:
						if(!normaloffset)
						{
							width = r.Width/(1 + cos/bodywidth);
							expectedHeight = r.Height /(heightfactor + sin/bodywidth);
						}
						else
						{
							width = r.Width/(1 + cos/bodywidth/heightfactor);
							expectedHeight = r.Height*heightfactor/(1+ sin/bodywidth);
						}
						break;
					case 3:
					case 4:
						if(!normaloffset)
						{
							width = r.Width /(1 +cos/bodywidth);
							expectedHeight = r.Height/(heightfactor + sin/bodywidth);
						}
						else
						{
							width = r.Width /(1+cos/bodywidth/heightfactor);
							expectedHeight = r.Height*heightfactor/(1 + sin/bodywidth);
						}
						break;
				}
				
				// Without normaloffset the candidates are multiplied by heightfactor; with it they
				// are divided. With heightfactor 1.0 both paths leave them as computed.
				if(!normaloffset)
				{

					expectedWidth = width*heightfactor;
					height = expectedHeight*heightfactor;
				}
				else
				{
					expectedWidth = width/heightfactor;
					height	= expectedHeight/heightfactor;
				}

				// Same selection rule as the AutoScaling branch: the smaller rescaled candidate
				// decides which width and height pair is stored.
				if(expectedWidth < height)
				{
					that.GetPlotLayout().SetPlotWidth((float)(width));
					that.GetPlotLayout().SetPlotHeight((float)(expectedWidth));
				}
				else 
				{
					that.GetPlotLayout().SetPlotWidth((float)(expectedHeight));
					that.GetPlotLayout().SetPlotHeight((float)(height));
				}
	
				// Depth, left and bottom follow the same rules as the AutoScaling branch. No extra
				// height reduction follows, because heightfactor already carries it.
				that.GetPlotLayout().SetDepth(!normaloffset? ((float) (that.GetPlotLayout().GetPlotWidth()/bodywidth)):((float)(that.GetPlotLayout().GetPlotHeight()/bodywidth)));
				that.GetPlotLayout().SetLeft(r.X + (r.Width - that.GetPlotLayout().GetPlotWidth())/2);
				that.GetPlotLayout().SetBottom(r.Y + r.Height - (r.Height - that.GetPlotLayout().GetPlotHeight())/2);

			
			}
		}
		/// <summary>
		/// Returns true only for the listed area, Excel bar, Excel pie and column 3D types, and
		/// ArrangeSeries3D then treats all series as one row of depth.
		/// </summary>
		private static bool IsSingleRowType(Stacking.ChartType type)
		{
			switch (type)
			{
				case Stacking.ChartType.Area3D:
				case Stacking.ChartType.Area3DStacked:
				case Stacking.ChartType.Area3DStacked100pc:
				case Stacking.ChartType.Bar3DExcelClustered:
				case Stacking.ChartType.Bar3DExcelStacked:
				case Stacking.ChartType.Bar3DExcelStacked100pc:
				case Stacking.ChartType.Pie3DExcel:
				case Stacking.ChartType.Column3D:
				case Stacking.ChartType.Colum3DCylinderClustered:
				case Stacking.ChartType.Colum3DPyramidClustered:
				case Stacking.ChartType.Colum3DConeClustered:
				case Stacking.ChartType.Column3DStacked:
				case Stacking.ChartType.Column3DStacked100pc:
				case Stacking.ChartType.Column3DCylinderStacked:
				case Stacking.ChartType.Column3DCylinderStacked100pc:
				case Stacking.ChartType.Column3DPyramidStacked:
				case Stacking.ChartType.Column3DPyramidStacked100pc:
				case Stacking.ChartType.Column3DConeStacked:
				case Stacking.ChartType.Column3DConeStacked100pc:
				case Stacking.ChartType.Column3DCylinder:
				case Stacking.ChartType.Column3DPyramid:
				case Stacking.ChartType.Column3DCone:
					return true;
			}
			return false;
		}
		/// <summary>
		/// Returns true only for the four Line3D variants listed; Line3DExcel is not among them, so
		/// it takes the plain count-based width in ArrangeSeries3D.
		/// </summary>
		private static bool IsLineType(Stacking.ChartType type)
		{
			switch (type)
			{
				case Stacking.ChartType.Line3D:
				case Stacking.ChartType.Line3DStacked:
				case Stacking.ChartType.Line3DStacked100pc:
				case Stacking.ChartType.Line3DMarkers:
					return true;
			}
			return false;
		}
		/// <summary>
		/// Draws the floor, walls, gridlines and borders of the 3D plot area
		/// </summary>

		internal static void DrawBar3D(Graphics2.RenderContext g , l.ChartArea that,bool normaloffset)
		{
			// Non-Cartesian types get no box, and nothing is drawn either when the plot area's
			// yrd() returns true.
			if(IsNonCartesianType(that) || that.GetPlotArea().yrd())
				return;
			// p is the plot layout's right and bottom point; the floor corners below are placed
			// around it, offset by half the projected floor extent.
			float w = that.GetPlotLayout().GetRight();
			float h = that.GetPlotLayout().GetBottom();
			PointF p = new PointF(w,h);

			// rem is the rotation folded into 0–45 degrees and rem1 is its 45-degree sector, the
			// same folding ArrangeSeries3D uses, so both methods agree on the box shape.
			int rem = that.Rotation %90;
			if(rem >= 45)
				rem = 90 - rem;
			int rem1 = that.Rotation / 45;
			
			// In sectors 0, 3, 4, 7 and 8 the roles swap: areaheight takes the plot width and
			// areawidth takes the depth; in the other sectors areaheight is the depth and
			// areawidth the plot width.
			float areaheight = that.GetPlotLayout().GetDepth();
			float areawidth = that.GetPlotLayout().GetPlotWidth();
			switch(rem1)
			{
				case 0:
				case 3:
				case 4:
				case 7:
				case 8:
					areaheight = that.GetPlotLayout().GetPlotWidth();
					areawidth = that.GetPlotLayout().GetDepth();
					break;
			}
				// width is areawidth's horizontal projection by the folded rotation, and height
				// its vertical projection by elevation. areawidth 42 with rotation 30 gives width
				// 21, and with elevation 15 gives height ≈ 10.9.
				float width = areawidth * (float)System.Math.Sin(rem*2*Math.PI/360);
				float height = areawidth * (float)System.Math.Sin(that.Elevation*2* Math.PI/360);

				// Indexes 0–3 are the floor quad and 4–7 the same corners lifted by the plot
				// height, so i and i+4 always form a vertical edge.
				PointF[] vertexes = new PointF[8];

				// Each sector orders the floor corners differently so that later index-based faces
				// land on the walls seen from that angle. For sector 0, with p = (500,400),
				// areaheight 379, width 21 and height 11: v0 = (300,405.5), v1 = (679,405.5), v2 =
				// (700,394.5), v3 = (321,394.5).
				switch(rem1)
				{
					case 1:
						vertexes[0].X = p.X - (areaheight + width)/2;
						vertexes[1].X = vertexes[0].X + width;
						vertexes[2].X = vertexes[1].X + areaheight;
						vertexes[3].X = vertexes[0].X + areaheight;

						vertexes[0].Y = p.Y - height/2;
						vertexes[1].Y = vertexes[0].Y + height;
						vertexes[2].Y = vertexes[1].Y;
						vertexes[3].Y = vertexes[0].Y;
						break;
					case 2:
						vertexes[1].X = p.X - (areaheight + width)/2;
						vertexes[0].X = vertexes[1].X+width;
						vertexes[2].X = vertexes[1].X+areaheight;
						vertexes[3].X = vertexes[0].X+areaheight;

						vertexes[0].Y = p.Y - height/2;
						vertexes[1].Y = vertexes[0].Y + height;
						vertexes[2].Y = vertexes[1].Y;
						vertexes[3].Y = vertexes[0].Y;
						break;
					case 3:
						vertexes[1].X = p.X - (areaheight + width)/2;
						vertexes[0].X = vertexes[1].X + areaheight;
						vertexes[2].X = vertexes[1].X + width;
						vertexes[3].X = vertexes[2].X + areaheight;

						vertexes[0].Y = p.Y - height/2;
						vertexes[1].Y = vertexes[0].Y;
						vertexes[2].Y = vertexes[1].Y + height;
						vertexes[3].Y = vertexes[2].Y;
						break;
					case 4:
						vertexes[0].X = p.X + (areaheight + width)/2;
						vertexes[1].X = vertexes[0].X - areaheight;
						vertexes[2].X = vertexes[1].X - width;
						vertexes[3].X = vertexes[2].X + areaheight;

						vertexes[0].Y = p.Y - height/2;
						vertexes[1].Y = vertexes[0].Y;
						vertexes[2].Y = vertexes[1].Y + height;
						vertexes[3].Y = vertexes[2].Y;
						break;
					case 5:
						vertexes[0].X = p.X + (areaheight + width)/2;
						vertexes[1].X = vertexes[0].X - width;
						vertexes[2].X = vertexes[1].X - areaheight;
						vertexes[3].X = vertexes[0].X - areaheight;

						vertexes[0].Y = p.Y + height/2;
						vertexes[1].Y = vertexes[0].Y - height;
						vertexes[2].Y = vertexes[1].Y;
						vertexes[3].Y = vertexes[0].Y;
						break;
					case 6:
						vertexes[1].X = p.X + (areaheight + width)/2;
						vertexes[0].X = vertexes[1].X - width;
						vertexes[2].X = vertexes[1].X - areaheight;
						vertexes[3].X = vertexes[0].X - areaheight;

						vertexes[0].Y = p.Y + height/2;
						vertexes[1].Y = vertexes[0].Y - height;
						vertexes[2].Y = vertexes[1].Y;
						vertexes[3].Y = vertexes[0].Y;
						break;
					case 7:
						vertexes[1].X = p.X + (areaheight + width)/2;
						vertexes[0].X = vertexes[1].X - areaheight;
						vertexes[2].X = vertexes[1].X - width;
						vertexes[3].X = vertexes[2].X - areaheight;

						vertexes[0].Y = p.Y + height/2;
						vertexes[1].Y = vertexes[0].Y; 
						vertexes[2].Y = vertexes[1].Y - height;
						vertexes[3].Y = vertexes[2].Y;
						break;
					case 0:
					case 8:
						vertexes[0].X = p.X - (areaheight + width)/2;
						vertexes[1].X = vertexes[0].X + areaheight;
						vertexes[2].X = vertexes[1].X + width;
						vertexes[3].X = vertexes[0].X + width;

						vertexes[0].Y = p.Y + height/2;
						vertexes[1].Y = vertexes[0].Y;
						vertexes[2].Y = vertexes[1].Y - height;
						vertexes[3].Y = vertexes[2].Y;
						break;

				}

				// Screen Y grows downward, so subtracting the plot height raises the top corners
				// straight above the floor corners.
				vertexes[4].X = vertexes[0].X;
				vertexes[5].X = vertexes[1].X;
				vertexes[6].X = vertexes[2].X;
				vertexes[7].X = vertexes[3].X;
						
				vertexes[4].Y = vertexes[0].Y - that.GetPlotLayout().GetPlotHeight();
				vertexes[5].Y = vertexes[1].Y - that.GetPlotLayout().GetPlotHeight();
				vertexes[6].Y = vertexes[2].Y - that.GetPlotLayout().GetPlotHeight();
				vertexes[7].Y = vertexes[3].Y - that.GetPlotLayout().GetPlotHeight();

				// Each six-point set passed to DrawGridlines gives the axis direction as [0]→[1];
				// gridlines follow the two-edge path [0]→[2]→[4], shifted along that direction.
				PointF[] plotarea = new PointF[6];
			// With normaloffset the back wall 0-3-7-4 is filled with the wall fill only when
			// elevation is at least 0; the floor and side face then take the plot fill. Fills come
			// first so the gridlines and outlines drawn later stay on top.
			if(normaloffset)
			{
				if(that.Elevation >= 0)
				{
					using(Brush   minbrush = FillHelper.CreateBrush(that.GetWalls().GetFill(),
						GetBoundingRectangle(new PointF[]{vertexes[0],vertexes[3],vertexes[7],vertexes[4]})))
						g.FillPolygon(minbrush,new PointF[]{vertexes[0],vertexes[3],vertexes[7],vertexes[4]});
				}
				
				using (Brush areabrush = FillHelper.CreateBrush(that.GetPlotLayout().GetFill(),GetBoundingRectangle(
					new PointF[]{vertexes[0],vertexes[1],vertexes[2],vertexes[3]})))
					g.FillPolygon(areabrush,new PointF[]{vertexes[0],vertexes[1],vertexes[2],vertexes[3]});
				using (Brush other = FillHelper.CreateBrush(that.GetPlotLayout().GetFill(),GetBoundingRectangle(
					new PointF[]{vertexes[2],vertexes[3],vertexes[7],vertexes[6]})))
					g.FillPolygon(other,new PointF[]{vertexes[2],vertexes[3],vertexes[7],vertexes[6]});

					// A reversed plot order swaps each start and end corner, so gridline offsets
					// are measured from the opposite end of the edge.
					if(!that.GetPrimaryValueAxis().IsPlotOrderReversed)
					{
						plotarea[0] = vertexes[0];
						plotarea[1] = vertexes[1];
						plotarea[2] = vertexes[3];
						plotarea[3] = vertexes[2];
						plotarea[4] = vertexes[7];
						plotarea[5] = vertexes[6];
					}
					else
					{
						plotarea[0] = vertexes[1];
						plotarea[1] = vertexes[0];
						plotarea[2] = vertexes[2];
						plotarea[3] = vertexes[3];
						plotarea[4] = vertexes[6];
						plotarea[5] = vertexes[7];
					}

					DrawGridlines(g , that.GetPrimaryValueAxis(),plotarea);

					// Category gridlines use the vertical edge 0→4 as their direction, so they are
					// spaced upward and run across the floor edge 3-2 and up 2-6.
					if(!that.GetPrimaryCategoryAxis().IsPlotOrderReversed)
					{
						plotarea[0] = vertexes[0];
						plotarea[1] = vertexes[4];
						plotarea[2] = vertexes[3];
						plotarea[3] = vertexes[7];
						plotarea[4] = vertexes[2];
						plotarea[5] = vertexes[6];
					}
					else
					{
						plotarea[0] = vertexes[4];
						plotarea[1] = vertexes[0];
						plotarea[2] = vertexes[7];
						plotarea[3] = vertexes[3];
						plotarea[4] = vertexes[6];
						plotarea[5] = vertexes[2];
					}
					DrawGridlines(g , that.GetPrimaryCategoryAxis(),plotarea);
					// The wall outline is drawn after the gridlines so its edges are not overdrawn
					// by them.
					DrawWallOutline(g , that,vertexes,normaloffset);

				

					// The border pen traces the four floor edges plus the vertical edge 2-6 and
					// the top edges 6-7 and 7-3.
					using (Pen ibrush = LineHelper.CreateLinePen(that.GetPlotLayout().GetBorder()))
					{
						g.imethod_15(ibrush,vertexes[0],vertexes[1]);
						g.imethod_15(ibrush,vertexes[1],vertexes[2]);
						g.imethod_15(ibrush,vertexes[2],vertexes[3]);
						g.imethod_15(ibrush,vertexes[0],vertexes[3]);
						g.imethod_15(ibrush,vertexes[2],vertexes[6]);
						g.imethod_15(ibrush,vertexes[6],vertexes[7]);
						g.imethod_15(ibrush,vertexes[7],vertexes[3]);
					}

				}
				else
				{

					// Without normaloffset the floor quad 0-1-2-3 takes the wall fill only when
					// elevation is strictly above 0, a stricter test than the ≥ 0 in the
					// normaloffset branch.
					if(that.Elevation > 0)
					using (Brush   minbrush = FillHelper.CreateBrush(that.GetWalls().GetFill(),
						GetBoundingRectangle(new PointF[]{vertexes[0],vertexes[1],vertexes[2],vertexes[3]})))
						g.FillPolygon(minbrush,new PointF[]{vertexes[0],vertexes[1],vertexes[2],vertexes[3]});
				// One border pen serves every sector case and is disposed after the switch. Each
				// case fills two walls, draws value, category and series-axis gridlines, then the
				// wall outline and seven border edges; sectors outside 0–8 draw none of these.
				using (Pen ibrush = LineHelper.CreateLinePen(that.GetPlotLayout().GetBorder()))
					switch(rem1)
					{
						case 2:
						case 3:

							using (Brush brush1 = FillHelper.CreateBrush(that.GetPlotLayout().GetFill(),GetBoundingRectangle(new PointF[]{vertexes[0],vertexes[3],vertexes[7],vertexes[4]})))
								g.FillPolygon(brush1,new PointF[]{vertexes[0],vertexes[3],vertexes[7],vertexes[4]});

							using (Brush brush2 = FillHelper.CreateBrush(that.GetPlotLayout().GetFill(),GetBoundingRectangle(new PointF[]{vertexes[0],vertexes[1],vertexes[5],vertexes[4]})))
								g.FillPolygon(brush2,new PointF[]{vertexes[0],vertexes[1],vertexes[5],vertexes[4]});

							if(!that.GetPrimaryValueAxis().IsPlotOrderReversed)
							{
								plotarea[0] = vertexes[1];
								plotarea[1] = vertexes[5];
								plotarea[2] = vertexes[0];
								plotarea[3] = vertexes[4];
								plotarea[4] = vertexes[3];
								plotarea[5] = vertexes[7];
							}
							else
							{
								plotarea[0] = vertexes[5];
								plotarea[1] = vertexes[1];
								plotarea[2] = vertexes[4];
								plotarea[3] = vertexes[0];
								plotarea[4] = vertexes[7];
								plotarea[5] = vertexes[3];
							}
							DrawGridlines(g , that.GetPrimaryValueAxis(),plotarea);

							if(!that.GetPrimaryCategoryAxis().IsPlotOrderReversed)
							{
								plotarea[0] = vertexes[3];
								plotarea[1] = vertexes[2];
								plotarea[2] = vertexes[0];
								plotarea[3] = vertexes[1];
								plotarea[4] = vertexes[4];
								plotarea[5] = vertexes[5];
							}
							else
							{
								plotarea[0] = vertexes[2];
								plotarea[1] = vertexes[3];
								plotarea[2] = vertexes[1];
								plotarea[3] = vertexes[0];
								plotarea[4] = vertexes[5];
								plotarea[5] = vertexes[4];
							}
							DrawGridlines(g , that.GetPrimaryCategoryAxis(),plotarea);

							if(!that.GetSeriesAxis().IsPlotOrderReversed)
							{
								plotarea[0] = vertexes[1];
								plotarea[1] = vertexes[2];
								plotarea[2] = vertexes[0];
								plotarea[3] = vertexes[3];
								plotarea[4] = vertexes[4];
								plotarea[5] = vertexes[7];
							}
							else
							{
								plotarea[0] = vertexes[2];
								plotarea[1] = vertexes[1];
								plotarea[2] = vertexes[3];
								plotarea[3] = vertexes[0];
								plotarea[4] = vertexes[7];
								plotarea[5] = vertexes[4];
							}
							DrawGridlines(g , that.GetSeriesAxis() , plotarea);
							DrawWallOutline(g , that,vertexes,normaloffset);

							g.imethod_15(ibrush,vertexes[0],vertexes[4]);
							g.imethod_15(ibrush,vertexes[3],vertexes[7]);
							g.imethod_15(ibrush,vertexes[1],vertexes[5]);
							g.imethod_15(ibrush,vertexes[0],vertexes[3]);
							g.imethod_15(ibrush,vertexes[0],vertexes[1]);
							g.imethod_15(ibrush,vertexes[7],vertexes[4]);
							g.imethod_15(ibrush,vertexes[4],vertexes[5]);

							break;
						case 4:
						case 5:
					
							using (Brush brush1 = FillHelper.CreateBrush(that.GetPlotLayout().GetFill(),GetBoundingRectangle(new PointF[]{vertexes[0],vertexes[1],vertexes[5],vertexes[4]})))
								g.FillPolygon(brush1,new PointF[]{vertexes[0],vertexes[1],vertexes[5],vertexes[4]});
						
							using (Brush brush2 = FillHelper.CreateBrush(that.GetPlotLayout().GetFill(),GetBoundingRectangle(new PointF[]{vertexes[1],vertexes[2],vertexes[6],vertexes[5]})))
								g.FillPolygon(brush2,new PointF[]{vertexes[1],vertexes[2],vertexes[6],vertexes[5]});

							if(!that.GetPrimaryValueAxis().IsPlotOrderReversed)
							{
								plotarea[0] = vertexes[0];
								plotarea[1] = vertexes[4];
								plotarea[2] = vertexes[1];
								plotarea[3] = vertexes[5];
								plotarea[4] = vertexes[2];
								plotarea[5] = vertexes[6];
							}
							else
							{
								plotarea[0] = vertexes[4];
								plotarea[1] = vertexes[0];
								plotarea[2] = vertexes[5];
								plotarea[3] = vertexes[1];
								plotarea[4] = vertexes[6];
								plotarea[5] = vertexes[2];
							}
							DrawGridlines(g , that.GetPrimaryValueAxis(),plotarea);

							if(!that.GetPrimaryCategoryAxis().IsPlotOrderReversed)
							{
								plotarea[0] = vertexes[3];
								plotarea[1] = vertexes[2];
								plotarea[2] = vertexes[0];
								plotarea[3] = vertexes[1];
								plotarea[4] = vertexes[4];
								plotarea[5] = vertexes[5];
							}
							else
							{
								plotarea[0] = vertexes[2];
								plotarea[1] = vertexes[3];
								plotarea[2] = vertexes[1];
								plotarea[3] = vertexes[0];
								plotarea[4] = vertexes[5];
								plotarea[5] = vertexes[4];
							}
							DrawGridlines(g , that.GetPrimaryCategoryAxis(),plotarea);

							if(!that.GetSeriesAxis().IsPlotOrderReversed)
							{
								plotarea[0] = vertexes[3];
								plotarea[1] = vertexes[0];
								plotarea[2] = vertexes[2];
								plotarea[3] = vertexes[1];
								plotarea[4] = vertexes[6];
								plotarea[5] = vertexes[5];
							}
							else
							{
								plotarea[0] = vertexes[0];
								plotarea[1] = vertexes[3];
								plotarea[2] = vertexes[1];
								plotarea[3] = vertexes[2];
								plotarea[4] = vertexes[5];
								plotarea[5] = vertexes[6];
							}
							DrawGridlines(g , that.GetSeriesAxis() , plotarea);
							DrawWallOutline(g , that,vertexes,normaloffset);

							g.imethod_15(ibrush,vertexes[0],vertexes[4]);
							g.imethod_15(ibrush,vertexes[1],vertexes[5]);
							g.imethod_15(ibrush,vertexes[2],vertexes[6]);
							g.imethod_15(ibrush,vertexes[0],vertexes[1]);
							g.imethod_15(ibrush,vertexes[1],vertexes[2]);
							g.imethod_15(ibrush,vertexes[4],vertexes[5]);
							g.imethod_15(ibrush,vertexes[5],vertexes[6]);

							break;
						case 6:
						case 7:

							using (Brush brush1 = FillHelper.CreateBrush(that.GetPlotLayout().GetFill(),GetBoundingRectangle(new PointF[]{vertexes[1],vertexes[2],vertexes[6],vertexes[5]})))
								g.FillPolygon(brush1,new PointF[]{vertexes[1],vertexes[2],vertexes[6],vertexes[5]});

							using (Brush brush2 = FillHelper.CreateBrush(that.GetPlotLayout().GetFill(),GetBoundingRectangle(new PointF[]{vertexes[2],vertexes[3],vertexes[7],vertexes[6]})))
								g.FillPolygon(brush2,new PointF[]{vertexes[2],vertexes[3],vertexes[7],vertexes[6]});

							if(!that.GetPrimaryValueAxis().IsPlotOrderReversed)
							{
								plotarea[0] = vertexes[3];
								plotarea[1] = vertexes[7];
								plotarea[2] = vertexes[2];
								plotarea[3] = vertexes[6];
								plotarea[4] = vertexes[1];
								plotarea[5] = vertexes[5];
							}
							else
							{
								plotarea[0] = vertexes[7];
								plotarea[1] = vertexes[3];
								plotarea[2] = vertexes[6];
								plotarea[3] = vertexes[2];
								plotarea[4] = vertexes[5];
								plotarea[5] = vertexes[1];
							}
							DrawGridlines(g , that.GetPrimaryValueAxis(),plotarea);

							if(!that.GetPrimaryCategoryAxis().IsPlotOrderReversed)
							{
								plotarea[0] = vertexes[0];
								plotarea[1] = vertexes[1];
								plotarea[2] = vertexes[3];
								plotarea[3] = vertexes[2];
								plotarea[4] = vertexes[7];
								plotarea[5] = vertexes[6];
							}
							else
							{
								plotarea[0] = vertexes[1];
								plotarea[1] = vertexes[0];
								plotarea[2] = vertexes[2];
								plotarea[3] = vertexes[3];
								plotarea[4] = vertexes[6];
								plotarea[5] = vertexes[7];
							}
							DrawGridlines(g , that.GetPrimaryCategoryAxis(),plotarea);

							if(!that.GetSeriesAxis().IsPlotOrderReversed)
							{
								plotarea[0] = vertexes[3];
								plotarea[1] = vertexes[0];
								plotarea[2] = vertexes[2];
								plotarea[3] = vertexes[1];
								plotarea[4] = vertexes[6];
								plotarea[5] = vertexes[5];
							}
							else
							{
								plotarea[0] = vertexes[0];
								plotarea[1] = vertexes[3];
								plotarea[2] = vertexes[1];
								plotarea[3] = vertexes[2];
								plotarea[4] = vertexes[5];
								plotarea[5] = vertexes[6];
							}
							DrawGridlines(g , that.GetSeriesAxis() , plotarea);
							DrawWallOutline(g , that,vertexes,normaloffset);

							g.imethod_15(ibrush,vertexes[3],vertexes[7]);
							g.imethod_15(ibrush,vertexes[1],vertexes[5]);
							g.imethod_15(ibrush,vertexes[2],vertexes[6]);
							g.imethod_15(ibrush,vertexes[2],vertexes[3]);
							g.imethod_15(ibrush,vertexes[1],vertexes[2]);
							g.imethod_15(ibrush,vertexes[6],vertexes[7]);
							g.imethod_15(ibrush,vertexes[5],vertexes[6]);

							break;
						case 0:
						case 1:
						case 8:
							// In this case the brush bounds come from GraphicsHelper.GetBounds on
							// a path of the same four points, rather than from
							// GetBoundingRectangle.
							GraphicsPath path1 = new GraphicsPath();
							path1.AddPolygon(new PointF[]{vertexes[0],vertexes[3],vertexes[7],vertexes[4]});
							using (Brush brush1 = FillHelper.CreateBrush(that.GetPlotLayout().GetFill(),GraphicsHelper.GetBounds(path1)))
								g.FillPolygon(brush1,new PointF[]{vertexes[0],vertexes[3],vertexes[7],vertexes[4]});

							GraphicsPath path2 = new GraphicsPath();
							path2.AddPolygon(new PointF[]{vertexes[2],vertexes[3],vertexes[7],vertexes[6]});
							using (Brush brush2 = FillHelper.CreateBrush(that.GetPlotLayout().GetFill(),GraphicsHelper.GetBounds(path2)))
								g.FillPolygon(brush2,new PointF[]{vertexes[2],vertexes[3],vertexes[7],vertexes[6]});

							if(!that.GetPrimaryValueAxis().IsPlotOrderReversed)
							{
								plotarea[0] = vertexes[0];
								plotarea[1] = vertexes[4];
								plotarea[2] = vertexes[3];
								plotarea[3] = vertexes[7];
								plotarea[4] = vertexes[2];
								plotarea[5] = vertexes[6];
							}
							else
							{
								plotarea[0] = vertexes[4];
								plotarea[1] = vertexes[0];
								plotarea[2] = vertexes[7];
								plotarea[3] = vertexes[3];
								plotarea[4] = vertexes[6];
								plotarea[5] = vertexes[2];

							}
							DrawGridlines(g , that.GetPrimaryValueAxis(),plotarea);

							if(!that.GetPrimaryCategoryAxis().IsPlotOrderReversed)
							{
								plotarea[0] = vertexes[0];
								plotarea[1] = vertexes[1];
								plotarea[2] = vertexes[3];
								plotarea[3] = vertexes[2];
								plotarea[4] = vertexes[7];
								plotarea[5] = vertexes[6];
							}
							else
							{
								plotarea[0] = vertexes[1];
								plotarea[1] = vertexes[0];
								plotarea[2] = vertexes[2];
								plotarea[3] = vertexes[3];
								plotarea[4] = vertexes[6];
								plotarea[5] = vertexes[7];
							}
							DrawGridlines(g , that.GetPrimaryCategoryAxis(),plotarea);

							if(!that.GetSeriesAxis().IsPlotOrderReversed)
							{
								plotarea[0] = vertexes[1];
								plotarea[1] = vertexes[2];
								plotarea[2] = vertexes[0];
								plotarea[3] = vertexes[3];
								plotarea[4] = vertexes[4];
								plotarea[5] = vertexes[7];
							}
							else
							{
								plotarea[0] = vertexes[2];
								plotarea[1] = vertexes[1];
								plotarea[2] = vertexes[3];
								plotarea[3] = vertexes[0];
								plotarea[4] = vertexes[7];
								plotarea[5] = vertexes[4];
							}
							DrawGridlines(g , that.GetSeriesAxis() , plotarea);
							DrawWallOutline(g , that,vertexes,normaloffset);

							g.imethod_15(ibrush,vertexes[0],vertexes[4]);
							g.imethod_15(ibrush,vertexes[3],vertexes[7]);
							g.imethod_15(ibrush,vertexes[2],vertexes[6]);
							g.imethod_15(ibrush,vertexes[0],vertexes[3]);
							g.imethod_15(ibrush,vertexes[3],vertexes[2]);
							g.imethod_15(ibrush,vertexes[7],vertexes[4]);
							g.imethod_15(ibrush,vertexes[7],vertexes[6]);


							break;
					}
				}

				// A nonzero offset means the value axis crosses somewhere other than its minimum
				// edge. A line in the category axis style is then drawn either vertically, shifted
				// right from wall corner 2 (normaloffset), or horizontally between wall corners 2
				// and 3, raised by the offset.
				int lDrawValue  = GetCrossOffset(that.GetPrimaryValueAxis(),normaloffset);
				if(lDrawValue != 0)
				{
					PointF[] points = ChartLayoutHelper.GetWallCorners(that);
					if(normaloffset)
						LineHelper.DrawLine(g,points[2].X + lDrawValue , points[2].Y, points[2].X + lDrawValue, points[2].Y - that.GetPlotLayout().GetPlotHeight(),that.GetPrimaryCategoryAxis().GetAxisLine());
					else
						LineHelper.DrawLine(g,points[2].X ,points[2].Y - lDrawValue, points[3].X, points[3].Y - lDrawValue,that.GetPrimaryCategoryAxis().GetAxisLine());
				}
		}

		/// <summary>
		/// Outlines, with the walls' border pen and only when elevation is above 0, the quad
		/// 0-3-7-4 when flag is true or the floor quad 0-1-2-3 when it is false.
		/// </summary>
		private static void DrawWallOutline(Graphics2.RenderContext g,l.ChartArea that, PointF[] vertexes, bool flag)
		{
			using(Pen pen = LineHelper.CreateLinePen(that.GetWalls().GetBorder()))
			{

				if(that.Elevation > 0)
				{
				if(flag)
				{
					g.imethod_15(pen,vertexes[0],vertexes[3]);
					g.imethod_15(pen,vertexes[3],vertexes[7]);
					g.imethod_15(pen,vertexes[7],vertexes[4]);
					g.imethod_15(pen,vertexes[4],vertexes[0]);

				}
				else
				{
					g.imethod_15(pen,vertexes[0],vertexes[1]);
					g.imethod_15(pen,vertexes[1],vertexes[2]);
					g.imethod_15(pen,vertexes[2],vertexes[3]);
					g.imethod_15(pen,vertexes[3],vertexes[0]);
				}
				}
			}
		}

		/// <summary>
		/// Spaces major and minor gridlines evenly along the edge vertexes[0]→vertexes[1]; each
		/// gridline is the two-segment path through vertexes [0], [2] and [4] shifted by the same
		/// offset. Only indexes 0, 1, 2 and 4 are read.
		/// </summary>
		private static void DrawGridlines(Graphics2.RenderContext g , bgq.Axis that,PointF[] vertexes)
		{
			l.ChartArea area = that.GetChartArea();
			Units.DateUnit nax = that.BaseUnitScale;
			// Logarithmic axes pass every bound and unit through ChartMath.ToLogValue, so steps and
			// length share one scale.
			double max = that.IsLogarithmic?ato.ChartMath.ToLogValue(that.MaxValue):that.MaxValue;
			double min = that.IsLogarithmic?ato.ChartMath.ToLogValue(that.MinValue):that.MinValue;
			double step = that.IsLogarithmic?ato.ChartMath.ToLogValue(that.MajorUnit):that.MajorUnit;
			double minorstep = that.IsLogarithmic?ato.ChartMath.ToLogValue(that.MinorUnit):that.MinorUnit;
			double length;
			// length is the axis span in axis units; date category axes use the unit difference
			// between max and min plus one.
			if(that.GetAxisType() != AxisType.Category || that.CategoryType != Categories.AxisCategoryType.DateCategoryAxis)
				length = max - min;
			else
				length = AxisLabelLayout.GetUnitDifference(nax,(int)max,(int)min,area.vmethod_0()) + 1;
			
		
			// xcrease and ycrease are pixels per axis unit. An edge from (300,405) to (679,405)
			// over 0–100 gives 3.79 and 0. When length is 0, the double division gives infinity or
			// NaN instead of throwing.
			double xcrease = (vertexes[1].X - vertexes[0].X)/ length,
				ycrease = (vertexes[1].Y - vertexes[0].Y)/ length;

			// Major lines start one step above min, so none is drawn at min itself, and they
			// include max: min 0, max 100 and step 20 give lines at 20, 40, 60, 80 and 100. The
			// step > 0 test keeps the loop from never advancing.
			if(that.GetMajorGridLines().IsVisible() && step > 0)
			{
				double fromstep ;
				if(that.GetAxisType() != AxisType.Category || that.CategoryType != Categories.AxisCategoryType.DateCategoryAxis)
					fromstep = min + step;
				else
					fromstep = AxisLabelLayout.AddDateUnits(that.BaseUnitScale,that.MajorUnitScale,(int)step,(int)min,area.vmethod_0());

				// These copies only seed three working points, whose coordinates are rewritten on
				// every pass from the unchanged vertexes.
				PointF point0 = ImageFormatHelper.ClonePoint(vertexes[0]);
				PointF point1 = ImageFormatHelper.ClonePoint(vertexes[2]);
				PointF point2 = ImageFormatHelper.ClonePoint(vertexes[4]);
				while(fromstep <= max)
				{
					double currentPoint;
					if(that.GetAxisType() != AxisType.Category || that.CategoryType != Categories.AxisCategoryType.DateCategoryAxis)
						currentPoint = fromstep - min;
					else
						currentPoint =AxisLabelLayout.GetUnitDifference(nax , (int)fromstep , (int)min,area.vmethod_0());

					point0.X = vertexes[0].X + (float)(xcrease * currentPoint);
					point0.Y = vertexes[0].Y + (float)(ycrease * currentPoint);
					point1.X = vertexes[2].X + (float)(xcrease * currentPoint);
					point1.Y = vertexes[2].Y + (float)(ycrease * currentPoint);
					point2.X = vertexes[4].X + (float)(xcrease * currentPoint);
					point2.Y = vertexes[4].Y + (float)(ycrease * currentPoint);

					
					LineHelper.DrawLinePoints(g,point0,point1,that.GetMajorGridLines());
					LineHelper.DrawLinePoints(g,point1,point2,that.GetMajorGridLines());
					// Date category axes advance by AddDateUnits in MajorUnitScale units; every
					// other axis adds the numeric step.
					if(that.GetAxisType() == AxisType.Category && that.CategoryType == Categories.AxisCategoryType.DateCategoryAxis)
						fromstep = AxisLabelLayout.AddDateUnits(that.BaseUnitScale,that.MajorUnitScale,(int)step,(int)fromstep,area.vmethod_0());

					else
						fromstep += step;

				}
			}

			// The guard tests the transformed minorstep, and the loop below advances by the same
			// minorstep.
			if(that.GetMinorGridLines().IsVisible() && minorstep > 0)
			{
				// Date category axes here start from the raw MinorUnit, cast to int, in
				// MinorUnitScale units, rather than from the log-converted minorstep.
				double fromstep ;
				if(that.GetAxisType() != AxisType.Category || that.CategoryType != Categories.AxisCategoryType.DateCategoryAxis)
					fromstep = min + minorstep;
				else
					fromstep = AxisLabelLayout.AddDateUnits(that.BaseUnitScale,that.MinorUnitScale,(int)that.MinorUnit,(int)min,area.vmethod_0());

				PointF point0 = ImageFormatHelper.ClonePoint(vertexes[0]);
				PointF point1 = ImageFormatHelper.ClonePoint(vertexes[2]);
				PointF point2 = ImageFormatHelper.ClonePoint(vertexes[4]);
				while(fromstep <= max)
				{
					double currentPoint;
					// The nested test computes the same offset as the major loop: a plain
					// difference from min, except on date category axes, which count base units.
					if(that.GetAxisType() != AxisType.Category)
					{
						currentPoint = fromstep - min;
					}
					else
					{
						if(that.CategoryType != Categories.AxisCategoryType.DateCategoryAxis)
							currentPoint = fromstep - min;
						else
							currentPoint = AxisLabelLayout.GetUnitDifference(nax , (int)fromstep, (int)min,area.vmethod_0());
					}

					point0.X = vertexes[0].X + (float)(xcrease * currentPoint);
					point0.Y = vertexes[0].Y + (float)(ycrease * currentPoint);
					point1.X = vertexes[2].X + (float)(xcrease * currentPoint);
					point1.Y = vertexes[2].Y + (float)(ycrease * currentPoint);
					point2.X = vertexes[4].X + (float)(xcrease * currentPoint);
					point2.Y = vertexes[4].Y + (float)(ycrease * currentPoint);
					LineHelper.DrawLinePoints(g,point0,point1,that.GetMinorGridLines());
					LineHelper.DrawLinePoints(g,point1,point2,that.GetMinorGridLines());	
					if(that.GetAxisType() == AxisType.Category && that.CategoryType == Categories.AxisCategoryType.DateCategoryAxis)
						fromstep = AxisLabelLayout.AddDateUnits(that.BaseUnitScale,that.MinorUnitScale,(int)that.MinorUnit,(int)fromstep,that.GetChartArea().vmethod_0());
					else
						fromstep += minorstep;
				}
			}
		}

		/// <summary>
		/// Returns the pixel distance from the axis minimum to CrossAt, truncated to int: (CrossAt
		/// − min)/(max − min) times the plot height, or the plot width when flag is set. On a
		/// reversed axis it measures (max − CrossAt) instead. min 0, max 100, CrossAt 25 and height
		/// 280 give 70, or 210 when reversed.
		/// </summary>
		private static int GetCrossOffset(bgq.Axis axis , bool flag)
		{
			l.ChartArea area;
			double first,second,last;
			area = axis.GetChartArea();
			first = axis.IsLogarithmic?ato.ChartMath.ToLogValue(axis.CrossAt):axis.CrossAt;
			second = axis.IsLogarithmic?ato.ChartMath.ToLogValue(axis.MaxValue):axis.MaxValue;
			last = axis.IsLogarithmic?ato.ChartMath.ToLogValue(axis.MinValue):axis.MinValue;
			if(axis.IsPlotOrderReversed)
				first =  second - first;
			else
				first -= last;

			float height = area.GetPlotLayout().GetPlotHeight();
			if(flag)
				height = area.GetPlotLayout().GetPlotWidth();
			return (int)((first/(second-last))*height);
		}
		
		/// <summary>
		/// Returns true only for Radar3D and Doughnut3D, the types both public methods skip.
		/// </summary>
		private static bool IsNonCartesianType(l.ChartArea zz)
		{
			
			switch(zz.Type)
			{
				case Stacking.ChartType.Radar3D:
				case Stacking.ChartType.Doughnut3D:
					return true;
			}
			return false;
		}

		/// <summary>
		/// Returns true for the six listed types, for which ArrangeSeries3D divides the width by
		/// series count times depth and ignores both gap factors.
		/// </summary>
		internal static bool IsStackedSeriesType(l.ChartArea zz)
		{
			switch (zz.Type)
			{   
				case Stacking.ChartType.Line3D:
				case Stacking.ChartType.Bar3DExcel:
				case Stacking.ChartType.Pie3DExcel:
				case Stacking.ChartType.Line3DExcel:
				case Stacking.ChartType.Line3DMarkers:
				case Stacking.ChartType.Area3DExcel:
					return true;
			}
			return false;
		}
		
		/// <summary>
		/// Scans the points for their minimum and maximum X and Y to give the brush bounds for a
		/// polygon fill.
		/// </summary>
		private static RectangleF GetBoundingRectangle(PointF[] regionpoint)
		{
			// top and left start at int.MaxValue and bottom and right at 0, so right and bottom
			// never go below 0; an empty array leaves left and top at int.MaxValue.
			float top = int.MaxValue,
				bottom = 0,
				left = int.MaxValue,
				right = 0;
			int counter = 0;
			PointF point;
			while(counter < regionpoint.Length)
			{
				point = regionpoint[counter];
				if(point.X < left )
					left = point.X;
				if(point.X > right)
					right = point.X;
				if(point.Y < top)
					top = point.Y;
				if(point.Y > bottom)
					bottom = point.Y;

				counter ++;
			}
			// Each edge value is truncated to int on its own: left 10.7 and right 50.2 give X 10
			// and width (int)39.5 = 39.
			return new RectangleF((int)left,(int)top, (int)(right -left),(int)(bottom - top));
			
		}
		#endregion

	}

	#pragma warning restore 1591

}
