/*
 * Builds an xe.BoundedShape from a GraphicsPath by walking its subpaths with GraphicsPathIterator
 * and, within each subpath, its runs of points of one type. Line runs become a
 * Polylines.PointList2 of x,y pairs, and Bezier runs become one Paths.CurveGroup per four-point
 * segment. Subpaths share a Curves.BezierFigure until one closes; the next subpath then starts a
 * new figure.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Drawing.Text;

namespace PathConversion
{
	internal class PathConverter
	{
		/// <summary>
		/// Turns a GraphicsPath into a shape of figures, passing every coordinate through
		/// renderer.ToDeviceX.
		/// </summary>
		internal static xe.BoundedShape ConvertPath(System.Drawing.Drawing2D.GraphicsPath path, eg.ImageRendererBase renderer)
		{
			xe.BoundedShape shape = new xe.BoundedShape();
			Curves.BezierFigure figure = new Curves.BezierFigure();
			figure.SetClosed(false);
			shape.AddChild(figure);
			System.Drawing.Drawing2D.GraphicsPathIterator graphicsPathIterator = new System.Drawing.Drawing2D.GraphicsPathIterator(path);
			int startIndex;
			int endIndex;
			bool isClosed;
			while (graphicsPathIterator.NextSubpath(out startIndex, out endIndex, out isClosed) > 0)
			{
				// A new figure starts only after a closed subpath, so an open subpath's successor
				// is added to the same figure.
				if (figure.IsClosed())
				{
					figure = new Curves.BezierFigure();
					figure.SetClosed(false);
					shape.AddChild(figure);
				}
				byte pointType;
				int typeStart;
				int typeEnd;
				while (graphicsPathIterator.NextPathType(out pointType, out typeStart, out typeEnd) > 0)
				{
					// The anchor is the subpath's first point, and it is set only while the figure
					// is still empty.
					if (figure.GetChildren() == null || figure.GetChildren().Count == 0)
					{
						figure.SetAnchor(new System.Drawing.PointF(renderer.ToDeviceX(path.PathPoints[startIndex].X), renderer.ToDeviceX(path.PathPoints[startIndex].Y)));
					}
					// Type 1 marks a line run and 3 a Bezier run; any other type throws.
					if (pointType != 1)
					{
						if (pointType != 3)
						{
							throw new System.NotImplementedException("Unimplemented point flag: " + pointType.ToString());
						}
						// A Bezier run needs 3n+1 points: with typeStart 0 and typeEnd 6, the
						// segments use points 0–3 and 3–6 and share point 3.
						if ((typeEnd - typeStart) % 3 != 0)
						{
							throw new System.ApplicationException();
						}
						for (int i = typeStart; i < typeEnd; i += 3)
						{
							Geometry7.PathPoint segment = default(Geometry7.PathPoint);
							segment.SetStartPoint(new System.Drawing.PointF(renderer.ToDeviceX(path.PathPoints[i].X), renderer.ToDeviceX(path.PathPoints[i].Y)));
							segment.SetControl1(new System.Drawing.PointF(renderer.ToDeviceX(path.PathPoints[i + 1].X), renderer.ToDeviceX(path.PathPoints[i + 1].Y)));
							segment.SetControl2(new System.Drawing.PointF(renderer.ToDeviceX(path.PathPoints[i + 2].X), renderer.ToDeviceX(path.PathPoints[i + 2].Y)));
							segment.SetEndPoint(new System.Drawing.PointF(renderer.ToDeviceX(path.PathPoints[i + 3].X), renderer.ToDeviceX(path.PathPoints[i + 3].Y)));
							Paths.CurveGroup curveGroup = new Paths.CurveGroup();
							curveGroup.AddCurve(segment);
							figure.AddChild(curveGroup);
						}
					}
					else
					{
						// Two floats per point with typeEnd included, so points 2 to 5 give 8
						// floats.
						float[] array = new float[(typeEnd - typeStart + 1) * 2];
						int index = 0;
						for (int j = typeStart; j <= typeEnd; j++)
						{
							array[index++] = renderer.ToDeviceX(path.PathPoints[j].X);
							array[index++] = renderer.ToDeviceX(path.PathPoints[j].Y);
						}
						Polylines.PointList2 pointList = new Polylines.PointList2(array);
						figure.AddChild(pointList);
					}
				}
				if (isClosed)
				{
					figure.SetClosed(true);
				}
			}
			return shape;
		}
	}
}
