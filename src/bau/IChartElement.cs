using System.Drawing;

namespace bau
{
	/// <summary>
	/// A chart element with a box (title, legend, label, plot area) as the chart builder sets it up:
	/// position and size, font, fill and border, and how it is laid out.
	/// </summary>
	internal interface IChartElement
	{
		float X { get; set; }

		float Y { get; set; }

		float Width { get; set; }

		float Height { get; set; }

		Font Font { get; set; }

		Color FontColor { get; set; }

		alc.IArea Area { get; }

		btu.ILineFormat Border { get; }

		void SetAutoLayout(bool value);

		void SetOuterLayout(bool value);

		void SetAutoPosition(bool value);

		void SetOverlay(bool value);

		bool IsOverlay();

		void SetShadow(bool value);
	}
}
