using System.Drawing;

namespace r
{
	/// <summary>
	/// One entry of the legend (or one row of the data table) of a modern chart canvas: the
	/// series or trendline it stands for, its text, kind and font, and whether it was deleted.
	/// </summary>
	internal class Series2 : ajn.ISeries
	{
		private ChartModel2.ChartArea area;

		private object owner;

		private int id;

		private string text;

		private brp.SeriesKind kind = brp.SeriesKind.Series;

		private SeriesModel.Series2 series;

		private byx.StackItem trendline;

		private Font font;

		private Color fontColor = Color.Black;

		private bool isDeleted;

		internal Series2(ChartModel2.ChartArea area, object owner, int id)
		{
			this.area = area;
			this.owner = owner;
			this.id = id;
			font = area.Font;
			fontColor = area.FontColor;
		}

		/// <summary>
		/// The legend or data table the entry belongs to.
		/// </summary>
		internal object GetOwner()
		{
			return owner;
		}

		/// <summary>
		/// Id of the entry: the series' legend id, or the series count plus the trendline's index.
		/// </summary>
		internal int GetId()
		{
			return id;
		}

		internal SeriesModel.Series2 GetSeries()
		{
			return series;
		}

		internal void SetSeries(SeriesModel.Series2 value)
		{
			series = value;
		}

		/// <summary>
		/// The trendline of a trendline entry.
		/// </summary>
		internal byx.StackItem GetTrendline()
		{
			return trendline;
		}

		internal void SetTrendline(byx.StackItem value)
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
			get { return font; }
			set { font = value; }
		}

		public Color FontColor
		{
			get { return fontColor; }
			set { fontColor = value; }
		}

		public bool IsDeleted
		{
			get { return isDeleted; }
			set { isDeleted = value; }
		}
	}
}
