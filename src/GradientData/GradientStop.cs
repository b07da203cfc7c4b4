/*
 * A single gradient color stop: a color plus an offset, which GradientFiller divides by 100 to get
 * a blend position.
 */
using System.Drawing;


namespace GradientData
{
	class GradientStop
	{
		public Color GetStopColor() => this.color;
		public void SetStopColor(Color color)
		{
			this.color = color;
		}

		public float GetOffset() => this.offset;
		public void SetOffset(float offset)
		{
			this.offset = offset;
		}

		public GradientStop() { }
		private Color color;
		private float offset;
	}
}
