/*
 * A canvas that draws nothing and only grows a BoundsCollector with the area each drawing call
 * would cover. Most calls pass their points, or two corners of their rectangle, widened by half
 * the pen width, through the collector's transforming methods. Text bounds come from measured text
 * mapped by a matrix from the context. Arcs add their endpoints plus the side midpoints of the
 * bounding rectangle chosen by the quadrant rule, and GetTracker exposes the result.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using ady;
using BoundsTracking;
using Config2;
using Graphics;
using wc;

namespace Rendering
{
	internal class PathRecorder : CanvasBase
	{
		private readonly BoundsCollector tracker;

		internal PathRecorder(PlaybackHost host) : base(host)
		{
			this.tracker = new BoundsCollector(host);
		}

		internal override void WriteText(PointF position, string text)
		{
			this.AddTextBounds(position, text);
		}

		internal override void WriteLink(PointF position, string text)
		{
			this.AddTextBounds(position, text);
		}

		internal override void SetColorAt(PointF position, Color color)
		{
			this.tracker.AddPoint(position, this.GetPenHalfWidth());
		}

		/// <summary>
		/// Covers the segment from this.Origin to the new point by its two ends.
		/// </summary>
		internal override void MoveTo(PointF point)
		{
			float penHalfWidth = this.GetPenHalfWidth();
			this.tracker.AddPoints(new PointF[]
			{
				this.Origin,
				point
			}, penHalfWidth);
		}

		/// <summary>
		/// Rectangle fills and strokes, regions, image boxes and images all reduce to
		/// AddRectangleBounds; DrawImage uses only the destination.
		/// </summary>
		internal override void FillRectangle(RectangleF rect)
		{
			this.AddRectangleBounds(rect);
		}

		internal override void StrokeRectangle(RectangleF rect)
		{
			this.AddRectangleBounds(rect);
		}

		internal override void FillPolygon(PointF[] points)
		{
			this.tracker.AddPoints(points, this.GetPenHalfWidth());
		}

		internal override void StrokePolyline(PointF[] points)
		{
			this.tracker.AddPoints(points, this.GetPenHalfWidth());
		}

		/// <summary>
		/// Every sub-path is added with the same pen margin.
		/// </summary>
		internal override void FillPaths(PointF[][] paths)
		{
			this.tracker.AddPolyPoints(paths, this.GetPenHalfWidth());
		}

		internal override void ClipPolygon(PointF[] points)
		{
			this.tracker.AddPoints(points, this.GetPenHalfWidth());
		}

		internal override void ClipPaths(PointF[][] paths)
		{
			this.tracker.AddPolyPoints(paths, this.GetPenHalfWidth());
		}

		internal override void DrawArc(RectangleF rect, PointF first, PointF second)
		{
			this.AddArcBounds(rect, first, second);
		}

		internal override void BeginRegion(RectangleF rect)
		{
			this.AddRectangleBounds(rect);
		}

		internal override void DrawCurve(RectangleF rect, PointF first, PointF second)
		{
			this.AddArcBounds(rect, first, second);
		}

		internal override void DrawBezier(RectangleF rect, PointF first, PointF second)
		{
			this.AddArcBounds(rect, first, second);
		}

		internal override void DrawImageBox(RectangleF rect, SizeF cornerSize)
		{
			this.AddRectangleBounds(rect);
		}

		internal override void DrawImage(RectangleF source, RectangleF destination, byte[] data)
		{
			this.AddRectangleBounds(destination);
		}

		/// <summary>
		/// Adds nothing to the bounds.
		/// </summary>
		internal override void EndRegion(RectangleF rect)
		{
		}

		/// <summary>
		/// Runs only when FeatureFlags.atbg(22680) returns false. The box starts at position with
		/// the size of the text measured in the context font, then is widened by Rotation per
		/// character: Rotation 2 with five characters adds 10. ComputeFlipTransform may move
		/// position and returns the matrix used for the corners. All four corners go through
		/// AddPointsRaw with zero margin, so the state transform is not applied again and the pen
		/// plays no part.
		/// </summary>
		private void AddTextBounds(PointF position, string text)
		{
			bool skipped = FeatureFlags.atbg(22680);
			if (!skipped)
			{
				RectangleF textBounds = new RectangleF(position, FontDescriptor.MeasureText(text, this.Context.Font));
				textBounds.Width += this.Context.Rotation * (float)text.Length;
				Matrix matrix = this.Context.ComputeFlipTransform(ref position, textBounds.Size, this.Context.Font);
				textBounds.Location = position;
				PointF[] corners = new PointF[]
				{
					new PointF(textBounds.X, textBounds.Y),
					new PointF(textBounds.X + textBounds.Width, textBounds.Y),
					new PointF(textBounds.X, textBounds.Y + textBounds.Height),
					new PointF(textBounds.X + textBounds.Width, textBounds.Y + textBounds.Height)
				};
				matrix.TransformPoints(corners);
				this.tracker.AddPointsRaw(corners, 0f);
			}
		}

		/// <summary>
		/// Only the top-left and bottom-right corners are added, each through the state transform
		/// and widened by the pen half-width.
		/// </summary>
		private void AddRectangleBounds(RectangleF rect)
		{
			float penHalfWidth = this.GetPenHalfWidth();
			this.tracker.AddPoints(new PointF[]
			{
				new PointF(rect.X, rect.Y),
				new PointF(rect.X + rect.Width, rect.Y + rect.Height)
			}, penHalfWidth);
		}

		/// <summary>
		/// Runs only when FeatureFlags.atbg(22684) returns false. Both endpoints are added first,
		/// and the rest decides which of the four side midpoints of rect also count.
		/// </summary>
		private void AddArcBounds(RectangleF rect, PointF first, PointF second)
		{
			bool skipped = FeatureFlags.atbg(22684);
			if (!skipped)
			{
				float penHalfWidth = this.GetPenHalfWidth();
				this.tracker.AddPoints(new PointF[]
				{
					first,
					second
				}, penHalfWidth);
				PointF topLeft = new PointF(rect.X, rect.Y);
				PointF bottomRight = new PointF(rect.X + rect.Width, rect.Y + rect.Height);
				PointF center = new PointF((topLeft.X + bottomRight.X) / 2f, (topLeft.Y + bottomRight.Y) / 2f);
				// Shifting the endpoints puts the rectangle's centre at the origin, which
				// GetQuadrant needs. Example: rect at (0, 0) sized 10 × 10 has centre (5, 5);
				// first (9, 6) becomes (4, 1), in quadrant 1, and second (2, 8) becomes (-3, 3),
				// in quadrant 2, so only (5, 0) is added.
				first.X -= center.X;
				first.Y -= center.Y;
				second.X -= center.X;
				second.Y -= center.Y;
				int firstQuadrant = PathRecorder.GetQuadrant(first);
				int secondQuadrant = PathRecorder.GetQuadrant(second);
				// The outer switch uses the first endpoint's quadrant and the inner one the
				// second's. Each pair adds a fixed set from (bottomRight.X, center.Y), (center.X,
				// bottomRight.Y), (topLeft.X, center.Y) and (center.X, topLeft.Y).
				switch (firstQuadrant)
				{
				case 1:
					switch (secondQuadrant)
					{
					case 1:
						// With both endpoints in quadrant 1, the method stops after the endpoints
						// when the second has smaller X and smaller Y than the first, and
						// otherwise adds all four midpoints. For example, first (4, 3) with second
						// (2, 1) stops, while the reverse adds all four. The other same-quadrant
						// cases use their own comparisons.
						if (second.X < first.X && second.Y < first.Y)
						{
							return;
						}
						this.tracker.AddPoint(new PointF(bottomRight.X, center.Y), penHalfWidth);
						this.tracker.AddPoint(new PointF(center.X, bottomRight.Y), penHalfWidth);
						this.tracker.AddPoint(new PointF(topLeft.X, center.Y), penHalfWidth);
						this.tracker.AddPoint(new PointF(center.X, topLeft.Y), penHalfWidth);
						break;
					case 2:
						this.tracker.AddPoint(new PointF(center.X, topLeft.Y), penHalfWidth);
						break;
					case 3:
						this.tracker.AddPoint(new PointF(topLeft.X, center.Y), penHalfWidth);
						this.tracker.AddPoint(new PointF(center.X, topLeft.Y), penHalfWidth);
						break;
					case 4:
						this.tracker.AddPoint(new PointF(center.X, bottomRight.Y), penHalfWidth);
						this.tracker.AddPoint(new PointF(topLeft.X, center.Y), penHalfWidth);
						this.tracker.AddPoint(new PointF(center.X, topLeft.Y), penHalfWidth);
						break;
					default:
						throw new InvalidOperationException(FeatureFlags.atbh(566908));
					}
					break;
				case 2:
					switch (secondQuadrant)
					{
					case 1:
						this.tracker.AddPoint(new PointF(bottomRight.X, center.Y), penHalfWidth);
						this.tracker.AddPoint(new PointF(center.X, bottomRight.Y), penHalfWidth);
						this.tracker.AddPoint(new PointF(topLeft.X, center.Y), penHalfWidth);
						break;
					case 2:
						if (second.X < first.X && second.Y > first.Y)
						{
							return;
						}
						this.tracker.AddPoint(new PointF(center.X, topLeft.Y), penHalfWidth);
						this.tracker.AddPoint(new PointF(bottomRight.X, center.Y), penHalfWidth);
						this.tracker.AddPoint(new PointF(center.X, bottomRight.Y), penHalfWidth);
						this.tracker.AddPoint(new PointF(topLeft.X, center.Y), penHalfWidth);
						break;
					case 3:
						this.tracker.AddPoint(new PointF(topLeft.X, center.Y), penHalfWidth);
						break;
					case 4:
						this.tracker.AddPoint(new PointF(center.X, bottomRight.Y), penHalfWidth);
						this.tracker.AddPoint(new PointF(topLeft.X, center.Y), penHalfWidth);
						break;
					default:
						throw new InvalidOperationException(FeatureFlags.atbh(566944));
					}
					break;
				case 3:
					switch (secondQuadrant)
					{
					case 1:
						this.tracker.AddPoint(new PointF(bottomRight.X, center.Y), penHalfWidth);
						this.tracker.AddPoint(new PointF(center.X, bottomRight.Y), penHalfWidth);
						break;
					case 2:
						this.tracker.AddPoint(new PointF(center.X, topLeft.Y), penHalfWidth);
						this.tracker.AddPoint(new PointF(bottomRight.X, center.Y), penHalfWidth);
						this.tracker.AddPoint(new PointF(center.X, bottomRight.Y), penHalfWidth);
						break;
					case 3:
						if (second.X > first.X && second.Y > first.Y)
						{
							return;
						}
						this.tracker.AddPoint(new PointF(topLeft.X, center.Y), penHalfWidth);
						this.tracker.AddPoint(new PointF(center.X, topLeft.Y), penHalfWidth);
						this.tracker.AddPoint(new PointF(bottomRight.X, center.Y), penHalfWidth);
						this.tracker.AddPoint(new PointF(center.X, bottomRight.Y), penHalfWidth);
						break;
					case 4:
						this.tracker.AddPoint(new PointF(center.X, bottomRight.Y), penHalfWidth);
						break;
					default:
						throw new InvalidOperationException(FeatureFlags.atbh(566980));
					}
					break;
				case 4:
					switch (secondQuadrant)
					{
					case 1:
						this.tracker.AddPoint(new PointF(bottomRight.X, center.Y), penHalfWidth);
						break;
					case 2:
						this.tracker.AddPoint(new PointF(center.X, topLeft.Y), penHalfWidth);
						this.tracker.AddPoint(new PointF(bottomRight.X, center.Y), penHalfWidth);
						break;
					case 3:
						this.tracker.AddPoint(new PointF(topLeft.X, center.Y), penHalfWidth);
						this.tracker.AddPoint(new PointF(center.X, topLeft.Y), penHalfWidth);
						this.tracker.AddPoint(new PointF(bottomRight.X, center.Y), penHalfWidth);
						break;
					case 4:
						if (second.X > first.X && second.Y < first.Y)
						{
							return;
						}
						this.tracker.AddPoint(new PointF(center.X, bottomRight.Y), penHalfWidth);
						this.tracker.AddPoint(new PointF(topLeft.X, center.Y), penHalfWidth);
						this.tracker.AddPoint(new PointF(center.X, topLeft.Y), penHalfWidth);
						this.tracker.AddPoint(new PointF(bottomRight.X, center.Y), penHalfWidth);
						break;
					default:
						throw new InvalidOperationException(FeatureFlags.atbh(567016));
					}
					break;
				default:
					throw new InvalidOperationException(FeatureFlags.atbh(566872));
				}
			}
		}

		/// <summary>
		/// Quadrant follows the signs of X and Y relative to the centre, and boundary points go to
		/// the first test that includes them. (3, 0) gives 1, (0, 3) gives 2 and (-3, 0) gives 3,
		/// while both (0, -3) and the centre (0, 0) fall through to 4.
		/// </summary>
		private static int GetQuadrant(PointF point)
		{
			bool inFirst = point.X > 0f && point.Y >= 0f;
			int result;
			if (inFirst)
			{
				result = 1;
			}
			else
			{
				bool inSecond = point.X <= 0f && point.Y > 0f;
				if (inSecond)
				{
					result = 2;
				}
				else
				{
					bool inThird = point.X < 0f && point.Y <= 0f;
					if (inThird)
					{
						result = 3;
					}
					else
					{
						result = 4;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// This is the margin added on each side of a point: a pen of width 4 gives 2, and with no
		/// pen selected the margin is 0.
		/// </summary>
		private float GetPenHalfWidth()
		{
			bool noPen = this.Context.Pen == null;
			float result;
			if (noPen)
			{
				result = 0f;
			}
			else
			{
				result = this.Context.Pen.Width / 2f;
			}
			return result;
		}

		/// <summary>
		/// Lets callers read GetBounds after playback has fed every record through this canvas.
		/// </summary>
		internal BoundsCollector GetTracker()
		{
			return this.tracker;
		}
	}
}
