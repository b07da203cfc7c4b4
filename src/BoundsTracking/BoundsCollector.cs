/*
 * Accumulates an axis-aligned bounding box over points, each widened by a margin on every side.
 * AddPoint, AddPoints and AddPolyPoints first map points through the host's current state
 * transform, while AddPointsRaw takes points that are already mapped. GetBounds can read the box
 * at any time.
 */
using System;
using System.Drawing;
using ady;

namespace BoundsTracking
{
	internal class BoundsCollector
	{
		private readonly PlaybackHost host;

		private float minX;

		private float minY;

		private float maxX;

		private float maxY;

		/// <summary>
		/// Min starts at float.MaxValue and max at its negative, so the first included point sets
		/// all four edges. If no point is added, GetBounds returns a rectangle with left at
		/// float.MaxValue and negative width and height.
		/// </summary>
		internal BoundsCollector(PlaybackHost host)
		{
			this.minX = 3.40282347E+38f;
			this.minY = 3.40282347E+38f;
			this.maxX = -3.40282347E+38f;
			this.maxY = -3.40282347E+38f;
			this.host = host;
		}

		internal void AddPoint(PointF point, float margin)
		{
			PointF[] array = new PointF[]
			{
				point
			};
			this.host.GetState().Transform.TransformPoints(array);
			point = array[0];
			this.Include(point, margin);
		}

		/// <summary>
		/// The transform writes its results back into the array, as AddPoint's read of array[0]
		/// shows, so the caller's points are changed in place.
		/// </summary>
		internal void AddPoints(PointF[] points, float margin)
		{
			this.host.GetState().Transform.TransformPoints(points);
			for (int i = 0; i < points.Length; i++)
			{
				this.Include(points[i], margin);
			}
		}

		internal void AddPolyPoints(PointF[][] paths, float margin)
		{
			for (int i = 0; i < paths.Length; i++)
			{
				this.AddPoints(paths[i], margin);
			}
		}

		internal void AddPointsRaw(PointF[] points, float margin)
		{
			for (int i = 0; i < points.Length; i++)
			{
				this.Include(points[i], margin);
			}
		}

		/// <summary>
		/// Example: point (10, 20) with margin 2 extends the box to cover 8 to 12 in X and 18 to 22
		/// in Y.
		/// </summary>
		private void Include(PointF point, float margin)
		{
			this.minX = Math.Min(this.minX, point.X - margin);
			this.minY = Math.Min(this.minY, point.Y - margin);
			this.maxX = Math.Max(this.maxX, point.X + margin);
			this.maxY = Math.Max(this.maxY, point.Y + margin);
		}

		internal RectangleF GetBounds()
		{
			return RectangleF.FromLTRB(this.minX, this.minY, this.maxX, this.maxY);
		}
	}
}
