/*
 * Builds and returns the outline path of a six-sided shape whose left and right sides come to
 * points at mid-height. The inset of those points comes from the first option as value/21600 of
 * the smaller side, or 0.24 of that side by default.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using ayg;
using bjf;
using Diagram;

namespace Shapes.Hexagon4
{
	internal class HexagonShape:
		ShapeBase
	{
		internal HexagonShape(
			Graphics2.RenderContext context,
			float x,
			float y,Shape shape
			):base(context,x,y,shape)
		{
		}
		internal override GraphicsPath BuildPath(RectangleF bounds)
		{
			GraphicsPath gp=new GraphicsPath();

			float Adjustment;

			if(ShapeData.selection.Options.Count>0)
				Adjustment=Math.Min(bounds.Width ,bounds.Height)*
					Convert.ToSingle(((ShapeOption)(ShapeData.selection.Options[0]))
					.GetValue())/21600;
			else
				Adjustment=Math.Min(bounds.Width ,bounds.Height)*0.24f;
			// A zero or negative inset gives a plain rectangle of the bounds instead.
			if(Adjustment<=0.0f)
			{
				gp.AddRectangle(bounds);
				gp.CloseFigure();
				return gp;
			}

            // The bounds supply only the size; positions come from xOffSet and yOffSet. For a 100
            // by 60 shape with the default, the inset is 14.4, so the top and bottom edges run
            // from 14.4 to 85.6.
            PointF [] vertices=new PointF[6];

			vertices[0]=new PointF(Adjustment + xOffSet ,
				yOffSet);
			vertices[1]=new PointF(bounds.Width - Adjustment+ xOffSet ,
				yOffSet);
			vertices[2]=new PointF(bounds.Width + xOffSet ,
				bounds.Height / 2 + yOffSet);
			vertices[3]=new PointF(bounds.Width - Adjustment + xOffSet ,
				bounds.Height + yOffSet);
			vertices[4]=new PointF(Adjustment + xOffSet,
				bounds.Height + yOffSet);
			vertices[5]=new PointF(xOffSet ,
				bounds.Height / 2 + yOffSet);

			gp.AddLine (vertices[0],vertices[1]);
			gp.AddLine (vertices[1],vertices[2]);
			gp.AddLine (vertices[2],vertices[3]);
			gp.AddLine (vertices[3],vertices[4]);
			gp.AddLine (vertices[4],vertices[5]);
			gp.AddLine (vertices[5],vertices[0]);
			gp.CloseFigure ();
			return gp;
		}

	}
}
