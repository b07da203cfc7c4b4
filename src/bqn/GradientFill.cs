using System.Drawing;
using System.Drawing.Drawing2D;

namespace bqn
{
	/// <summary>
	/// Gradient of a legacy chart fill or line: its kind (linear, rectangular, radial, path), the
	/// corner a path gradient starts from, its angle and its colour stops.
	/// </summary>
	internal class GradientFill : cdn.IGradientFill
	{
		private cjo.CursorNative gradientType = cjo.CursorNative.Linear;

		private pb.ImageFormatNative pathType = pb.ImageFormatNative.Center;

		private int angle = 90;

		private global::GradientStops.GradientStopCollection stops = new global::GradientStops.GradientStopCollection();

		public void SetGradientType(cjo.CursorNative value)
		{
			gradientType = value;
		}

		public void SetPathType(pb.ImageFormatNative value)
		{
			pathType = value;
		}

		public int Angle
		{
			get
			{
				return angle;
			}
			set
			{
				angle = value;
			}
		}

		public global::GradientStops.GradientStopCollection GradientStops
		{
			get
			{
				return stops;
			}
		}

		/// <summary>
		/// The brush of the gradient over the bounds, from the first to the last stop (or from
		/// first to second when no stops are set). Linear gradients run at Angle; the other kinds
		/// grow from the centre or from the start corner outward. Colours are scaled by factor.
		/// </summary>
		internal Brush CreateBrush(GraphicsPath path, Color first, Color second, float factor)
		{
			RectangleF bounds = path.GetBounds();
			if (bounds.Width <= 0 || bounds.Height <= 0)
				return new SolidBrush(first);
			Color[] colors;
			float[] positions;
			if (stops.Count >= 2)
			{
				colors = new Color[stops.Count];
				positions = new float[stops.Count];
				for (int i = 0; i < stops.Count; i++)
				{
					colors[i] = FillFormat.Scale(stops.GetStop(i).GetColor(), factor);
					positions[i] = Clamp01(stops.GetStop(i).GetPosition());
				}
				positions[0] = 0f;
				positions[positions.Length - 1] = 1f;
			}
			else
			{
				colors = new Color[] { first, second };
				positions = new float[] { 0f, 1f };
			}
			ColorBlend blend = new ColorBlend(colors.Length);
			blend.Colors = colors;
			blend.Positions = positions;
			if (gradientType == cjo.CursorNative.Linear)
			{
				LinearGradientBrush linear = new LinearGradientBrush(bounds, colors[0], colors[colors.Length - 1], angle, true);
				linear.InterpolationColors = blend;
				return linear;
			}
			PathGradientBrush radial = new PathGradientBrush(path);
			radial.CenterPoint = StartPoint(bounds);
			// A path gradient runs from its surround to its centre, so the blend is reversed.
			Color[] reversed = new Color[colors.Length];
			float[] reversedPositions = new float[positions.Length];
			for (int i = 0; i < colors.Length; i++)
			{
				reversed[i] = colors[colors.Length - 1 - i];
				reversedPositions[i] = 1f - positions[positions.Length - 1 - i];
			}
			ColorBlend radialBlend = new ColorBlend(reversed.Length);
			radialBlend.Colors = reversed;
			radialBlend.Positions = reversedPositions;
			radial.InterpolationColors = radialBlend;
			return radial;
		}

		private PointF StartPoint(RectangleF bounds)
		{
			switch (pathType)
			{
				case pb.ImageFormatNative.TopLeft:
					return new PointF(bounds.Left, bounds.Top);
				case pb.ImageFormatNative.TopRight:
					return new PointF(bounds.Right, bounds.Top);
				case pb.ImageFormatNative.BottomLeft:
					return new PointF(bounds.Left, bounds.Bottom);
				case pb.ImageFormatNative.BottomRight:
					return new PointF(bounds.Right, bounds.Bottom);
			}
			return new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height / 2f);
		}

		private static float Clamp01(float value)
		{
			if (value > 1f)
				value /= 100f;
			if (value < 0f)
				return 0f;
			if (value > 1f)
				return 1f;
			return value;
		}
	}
}
