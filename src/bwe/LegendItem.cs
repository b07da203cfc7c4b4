using System.Drawing;

namespace bwe
{
	/// <summary>
	/// One entry of a legacy chart legend (or row of the data table): the series or trendline it
	/// stands for, its text, kind and font, and whether it was deleted.
	/// </summary>
	internal class LegendItem : ajn.ISeries
	{
		private l.ChartArea area;

		private object owner;

		private int id;

		private string text;

		private brp.SeriesKind kind = brp.SeriesKind.Series;

		private age.ChartSeries series;

		private ccs.ErrorBar trendline;

		private Font font;

		private Color fontColor = Color.Black;

		private bool isDeleted;

		internal LegendItem(l.ChartArea area, object owner, int id)
		{
			this.area = area;
			this.owner = owner;
			this.id = id;
			font = area.Font;
			fontColor = area.FontColor;
		}

		/// <summary>
		/// Id of the entry: the series' legend id, or the series count plus the trendline's index.
		/// </summary>
		internal int GetId()
		{
			return id;
		}

		internal age.ChartSeries GetSeries()
		{
			return series;
		}

		internal void SetSeries(age.ChartSeries value)
		{
			series = value;
		}

		/// <summary>
		/// The trendline of a trendline entry.
		/// </summary>
		internal ccs.ErrorBar GetTrendline()
		{
			return trendline;
		}

		internal void SetTrendline(ccs.ErrorBar value)
		{
			trendline = value;
		}

		internal string GetText()
		{
			return text;
		}

		internal void SetText(string value)
		{
			text = value;
		}

		internal brp.SeriesKind GetKind()
		{
			return kind;
		}

		internal void SetKind(brp.SeriesKind value)
		{
			kind = value;
		}

		public Font Font
		{
			get
			{
				return font;
			}
			set
			{
				font = value;
			}
		}

		public Color FontColor
		{
			get
			{
				return fontColor;
			}
			set
			{
				fontColor = value;
			}
		}

		public bool IsDeleted
		{
			get
			{
				return isDeleted;
			}
			set
			{
				isDeleted = value;
			}
		}
	}
}
