/*
 * Measures a glyph path. GetPathBounds finds the bounding box of its points, and ConvertToPixels
 * turns sizes in the graphics' page unit into device pixels using its dpi. The effects call both,
 * first for the text extent and then for their line width.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Web;
using System.Management;
using Graphics2;


namespace App.TextMetrics
{
	internal class TextMetrics2
	{
		public static bool GetPathBounds(RenderContext graphics, GraphicsPath gp, ref float x, ref float y)
		{
			float maxX;
			float maxY;
			float minX;
			float minY;
			int dataLength;
			PointF[] points;
			int idx;
			if (gp.PathData.Points.Length <= 0)
			{
				return false;
			}
			maxX = gp.PathData.Points[0].X;
			maxY = gp.PathData.Points[0].Y;
			minX = gp.PathData.Points[0].X;
			minY = gp.PathData.Points[0].Y;
			dataLength = gp.PathData.Points.Length;
			points = gp.PathData.Points;
			for (idx = 1; idx < dataLength; idx++)
			{
				if (points[idx].X < minX)
				{
					minX = points[idx].X;
				}
				if (points[idx].Y < minY)
				{
					minY = points[idx].Y;
				}
				if (points[idx].X > maxX)
				{
					maxX = points[idx].X;
				}
				if (points[idx].Y > maxY)
				{
					maxY = points[idx].Y;
				}
			}
			// A negative minimum is added to the maximum and a non-negative one is ignored. E.g. X
			// from 10 to 110 with x = 10 gives width 0 + 110 - 10 = 100, and X from -3 to 50 with
			// x = 0 gives 53.
			if (minX < 0f)
			{
				minX = -minX;
			}
			else
			{
				minX = 0f;
			}
			if (minY < 0f)
			{
				minY = -minY;
			}
			else
			{
				minY = 0f;
			}
			return ConvertToPixels(graphics, minX + maxX - x, minY + maxY - y, ref x, ref y);
		}
		
		
		public static bool ConvertToPixels(RenderContext graphics, float width, float height, ref float x, ref float y)
		{
			GraphicsUnit unit;
			float dpiX;
			float dpiY;
			unit = graphics.imethod_53();
			dpiX = graphics.imethod_51();
			dpiY = graphics.imethod_52();
			// World, and any unit not listed below, gives false and leaves x and y untouched.
			if (unit == GraphicsUnit.World)
			{
				return false;
			}
			if (unit == GraphicsUnit.Display || unit == GraphicsUnit.Pixel)
			{
				x = width;
				y = height;
				return true;
			}
			if (unit == GraphicsUnit.Point)
			{
				// 0.013888889 is 1/72 inch per point, so at 96 dpi a width of 72 points becomes 96
				// pixels; Document uses 1/300 inch and Millimeter 1/25.4 inch.
				x = 0.013888889f * dpiX * width;
				y = 0.013888889f * dpiY * height;
				return true;
			}
			if (unit == GraphicsUnit.Inch)
			{
				x = dpiX * width;
				y = dpiY * height;
				return true;
			}
			if (unit == GraphicsUnit.Document)
			{
				x = 0.0033333334f * dpiX * width;
				y = 0.0033333334f * dpiY * height;
				return true;
			}
			if (unit == GraphicsUnit.Millimeter)
			{
				x = 0.03937008f * dpiX * width;
				y = 0.03937008f * dpiY * height;
				return true;
			}
			return false;
		}
	}
}
