/*
 * Holds one gradient stop: a position, a colour and a percentage, with position and percentage
 * both stored as integer thousandths. Series2 creates these stops, places them with SetValue and
 * reads their colours back to choose start and end colours. GetTransparency and SetTransparency
 * convert the percentage to and from a 0.0 to 1.0 fraction. CreateStyle reaches back through the
 * owning list to the series' workbook.
 */
using System;

namespace ChartData
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public class DataPoint
	{
		#region Constructors

		#region DataPoint(Graphing.ChartSeriesList)
		/// <summary>
		/// The owning list is kept so CreateStyle can reach the workbook. percentMilli starts at
		/// 100000, which GetTransparency reports as 0.0.
		/// </summary>
		internal DataPoint(Graphing.ChartSeriesList parent)
		{
			Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
			this.percentMilli = 100000;
			this.owner = parent;
			this.color = new Fills.ColorChoice(true);
		}
		#endregion //DataPoint(Graphing.ChartSeriesList)

		#endregion //Constructors

		#region Fields

		private Graphing.ChartSeriesList owner = null;
		private int       position = 0;
		internal Fills.ColorChoice color = null;
		private int       percentMilli    = 100000;
		#endregion //Fields

		/// <summary>The stop's colour (the color field).</summary>
		internal Fills.ColorChoice colorRef
		{
			get { return this.color; }
			set { this.color = value; }
		}

		/// <summary>The stop's colour (the color field).</summary>
		internal Fills.ColorChoice acli
		{
			get { return this.color; }
			set { this.color = value; }
		}

		#region Properties

		#region GetValue()

		#region Comments
		/// <summary>
		/// Ruft den Wert dieser Positionsdefinition ab. (von 0. bis 100.)
		/// </summary>
		#endregion //Comments
		public double GetValue()
		{
            // Position is stored in thousandths, so a stored 50000 reads back as exactly 50.0.
            return this.position / 1000.0;
		}

		/// <summary>
		/// Legt den Wert dieser Positionsdefinition fest. (von 0. bis 100.)
		/// </summary>
		public void SetValue(double value)
		{
            // Adding 0.5 before the int cast rounds non-negative values to the nearest thousandth:
            // 33.3337 becomes 33333.7 + 0.5 = 33334.2, which is stored as 33334.
            this.position = (int)(value * 1000.0 + 0.5);
		}
		#endregion //GetValue()

		#region CreateStyle()
		public cgx.BoundsData CreateStyle()
		{
			// Needs an owner list whose GetSeriesModel returns a series. The new style gets this
			// stop's colour object through its kkh member.
			Metadata7.Workbook2 workbook = this.owner.GetSeriesModel().workbook;
			cgx.BoundsData tmp = new cgx.BoundsData(workbook);
			tmp.kkh = this.color;
			return tmp;
		}
		#endregion //CreateStyle()

		#region int GetPercentMilli()
		internal int GetPercentMilli()
		{
			return this.percentMilli;
		}

		internal void SetPercentMilli(int value)
		{
			this.percentMilli = value;
		}
		#endregion //int GetPercentMilli()

		#region  int GetPercent()
		internal int GetPercent()
		{
			// Integer division drops the fraction, so 74500 thousandths reads as 74.
			return this.percentMilli / 1000;
		}

		internal void SetPercent(int value)
		{
			this.percentMilli = value * 1000;
		}
		#endregion //int GetPercent()

		#region  double GetTransparency
		/// <summary>
		/// Gibt den MiddlePoint für die Linear Midlepoint Distance an.
		/// </summary>
		public double GetTransparency()
		{
			// A stored percent of 74 gives 100 - 74 = 26, then 0.26 after the division and
			// rounding. SetTransparency(0.26) stores the same 74000 back.
			double value = this.GetPercent();
			value = 100 - value;
			value /= 100;
			value = Math.Round(value, 2);
			return value;
		}

		public void SetTransparency(double value)
		{
			if(value < 0.0 || value > 1.0)
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArgument,
                    Config2.FeatureFlags.atbh(248726));

			// The value is rounded to the nearest hundredth: 0.257 gives 26, so the percentage
			// becomes 74 and percentMilli 74000.
			int result = 100 - (int)Math.Round(value * 100, MidpointRounding.AwayFromZero);

			this.SetPercent(result);
		}
		#endregion  //double GetTransparency

		#endregion //Properties

		#region Methods

		#region CopyFrom(DataPoint)
		internal void CopyFrom(DataPoint value)
		{
			this.percentMilli = value.percentMilli;
			// Copies into this stop's existing ColorChoice, so color must be non-null here.
			// Position and percentage are copied as plain integers.
			this.color.CopyFrom(value.color);
			this.position = value.position;
		}
		#endregion //CopyFrom(DataPoint)

		#endregion //Methods
	}
}
