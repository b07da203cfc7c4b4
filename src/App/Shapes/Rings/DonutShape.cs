/*
 * Builds a ring as two ellipses in one path. The outer one fits the shape bounds at the cox/coy
 * origin, and the inner one is shrunk on every side by a fraction of the width and height. Under
 * GraphicsPath's default alternate fill mode, the inner ellipse is left unfilled as a hole.
 */
using System.Drawing.Drawing2D;
using System.Drawing;
using System;
using Diagram;
using Graphics2;
using ayg;
using bjf;

namespace App.Shapes.Rings
{
	internal class DonutShape : ShapeBase
	{
		internal DonutShape(RenderContext ctx_, float cox_, float coy_, Shape shape_) : base(ctx_, cox_, coy_, shape_)
		{
		}

		internal override GraphicsPath CreateDonutPath(RectangleF rc)
		{
			float x, y;
			float width, height, adjVal;
			{
				x = cox;
				y = coy;
				RectangleF rect = this.ShapeData.GetBounds();
				width = rect.Width;
				RectangleF rect1 = this.ShapeData.GetBounds();
				height = rect1.Height;
				adjVal = 0.0f;
				if (this.ShapeData.selection.Items.Count > 0)
				{
					// The selection value is divided by 21600, so 5400 gives the default 0.25. A
					// 200 by 100 shape then has its inner ellipse inset 50 and 25 per side,
					// leaving 100 by 50.
					adjVal = System.Convert.ToSingle(((ShapeOption)this.ShapeData.selection.Items[0]).GetValue()) / 21600f;
				}

				else
				{
					adjVal = 0.25f;
				}
			}

			GraphicsPath gp = new GraphicsPath();
			RectangleF rect2 = new RectangleF(x, y, width, height);
			gp.AddEllipse(rect2);
			rect2.Inflate(-adjVal * width, -adjVal * height);
			gp.AddEllipse(rect2);
			return gp;
		}
	}
}
