using System;
using System.Drawing;

namespace acj
{
	/// <summary>
	/// One data point of a legacy chart series: its X and Y values, bubble size and number
	/// formats, the flags for blank, error and interpolated values, and its fill, border, marker
	/// and data label.
	/// </summary>
	internal class DataPoint : ap.IPoint, IDisposable
	{
		private l.ChartArea area;

		private buw.PointCollection owner;

		private double yValue;

		private double xValue;

		private double bubbleSize;

		private object valueObject;

		private object xValueObject;

		private ard.FrameNative valueKind;

		private ard.FrameNative xValueKind;

		private string numberFormat = "";

		private bool numberFormatLinked = true;

		private string xNumberFormat = "";

		private bool xNumberFormatLinked = true;

		private string bubbleNumberFormat = "";

		private bool bubbleNumberFormatLinked = true;

		private bool blank;

		private bool error;

		private bool xBlank;

		private bool xError;

		private bool interpolated;

		private bool shadowed;

		private float explosion;

		private bqn.FillStyle fill;

		private cma.LineStyle border;

		private tq.SeriesMarker marker;

		private Charting14.DataLabel dataLabel;

		private RectangleF bounds;

		private bool disposed;

		/// <summary>
		/// Size of the point's marker or bubble in pixels, set when the series is drawn.
		/// </summary>
		internal float DrawnSize;

		internal DataPoint(l.ChartArea area, double value)
		{
			this.area = area;
			yValue = value;
			fill = new bqn.FillStyle(area);
			border = new cma.LineStyle(area);
			marker = new tq.SeriesMarker(area, this);
			dataLabel = new Charting14.DataLabel(new bxy.BarFill(area, this));
		}

		internal l.ChartArea GetChartArea()
		{
			return area;
		}

		/// <summary>
		/// The point collection again, under the name the 3-D radar painter calls it by
		/// (BarChartRenderer.DrawRadarArea reads it and its series and drops both, as
		/// DrawCuboidFaces does with method_1().method_0()).
		/// </summary>
		internal buw.PointCollection GetEnvironment()
		{
			return owner;
		}

		internal void SetOwner(buw.PointCollection value)
		{
			owner = value;
		}

		/// <summary>
		/// Takes the series' data label settings when the point joins its series.
		/// </summary>
		internal void CopySeriesDataLabel()
		{
			if (owner == null || owner.Initialize() == null)
				return;
			Charting14.DataLabel seriesLabel = owner.Initialize().GetDataLabel();
			dataLabel.IsSeriesNameShown = seriesLabel.IsSeriesNameShown;
			dataLabel.IsCategoryNameShown = seriesLabel.IsCategoryNameShown;
			dataLabel.IsValueShown = seriesLabel.IsValueShown;
			dataLabel.IsPercentageShown = seriesLabel.IsPercentageShown;
			dataLabel.IsBubbleSizeShown = seriesLabel.IsBubbleSizeShown;
			dataLabel.IsLegendKeyShown = seriesLabel.IsLegendKeyShown;
			dataLabel.Separator = seriesLabel.Separator;
			dataLabel.SetPosition(seriesLabel.GetPosition());
		}

		/// <summary>
		/// Position of the point in its series.
		/// </summary>
		internal int GetIndex()
		{
			if (owner == null)
				return -1;
			return owner.Points.IndexOf(this);
		}

		public double YValue
		{
			get
			{
				return yValue;
			}
			set
			{
				yValue = value;
			}
		}

		public double XValue
		{
			get
			{
				return xValue;
			}
			set
			{
				xValue = value;
			}
		}

		/// <summary>
		/// Y value as a power of ten, for a logarithmic value axis.
		/// </summary>
		internal double GetLogYValue()
		{
			return Math.Log10(yValue);
		}

		/// <summary>
		/// Bubble size of the point.
		/// </summary>
		internal double vmethod_8()
		{
			return bubbleSize;
		}

		public void SetBubbleSize(double value)
		{
			bubbleSize = value;
		}

		public void SetValueObject(object value)
		{
			valueObject = value;
		}

		public void SetValueKind(ard.FrameNative value)
		{
			valueKind = value;
		}

		public void SetXValueObject(object value)
		{
			xValueObject = value;
		}

		public void SetXValueKind(ard.FrameNative value)
		{
			xValueKind = value;
		}

		internal string GetNumberFormat()
		{
			return numberFormat;
		}

		internal string vmethod_6()
		{
			return numberFormat;
		}

		internal string imethod_10()
		{
			return numberFormat;
		}

		public void SetNumberFormat(string value)
		{
			numberFormat = value;
		}

		/// <summary>
		/// True when the number format is the one of the source cell.
		/// </summary>
		internal bool IsNumberFormatLinked()
		{
			return numberFormatLinked;
		}

		internal bool imethod_12()
		{
			return numberFormatLinked;
		}

		internal bool HasCustomFormat()
		{
			return !numberFormatLinked;
		}

		public void SetNumberFormatLinked(bool value)
		{
			numberFormatLinked = value;
		}

		public void SetXNumberFormat(string value)
		{
			xNumberFormat = value;
		}

		public void SetXNumberFormatLinked(bool value)
		{
			xNumberFormatLinked = value;
		}

		public void SetBubbleNumberFormat(string value)
		{
			bubbleNumberFormat = value;
		}

		public void SetBubbleNumberFormatLinked(bool value)
		{
			bubbleNumberFormatLinked = value;
		}

		/// <summary>
		/// True for a blank value: the point is not plotted.
		/// </summary>
		public bool imethod_0()
		{
			return blank;
		}

		internal bool IsEmpty()
		{
			return blank;
		}

		public void SetBlank(bool value)
		{
			blank = value;
		}

		/// <summary>
		/// True for an error value.
		/// </summary>
		internal bool IsError()
		{
			return error;
		}

		public void SetError(bool value)
		{
			error = value;
		}

		public bool imethod_6()
		{
			return error;
		}

		/// <summary>
		/// True when the point has no usable value, so a fit leaves it out.
		/// </summary>
		public bool IsSkipped()
		{
			return error || xError;
		}

		/// <summary>
		/// True when either value is blank: a bubble needs both.
		/// </summary>
		public bool imethod_2()
		{
			return blank || xBlank;
		}

		/// <summary>
		/// True for an X value that is an error.
		/// </summary>
		internal bool IsXError()
		{
			return xError;
		}

		public void SetXError(bool value)
		{
			xError = value;
		}

		/// <summary>
		/// True for a blank X value.
		/// </summary>
		internal bool IsXBlank()
		{
			return xBlank;
		}

		internal bool IsDeleted()
		{
			return xBlank;
		}

		public void SetXBlank(bool value)
		{
			xBlank = value;
		}

		/// <summary>
		/// True for a hidden value that is drawn interpolated.
		/// </summary>
		internal bool IsHidden()
		{
			return interpolated;
		}

		public void SetInterpolated(bool value)
		{
			interpolated = value;
		}

		/// <summary>
		/// True when the bar of the point has a shadow.
		/// </summary>
		internal bool IsShadowed()
		{
			return shadowed;
		}

		public void SetShadowed(bool value)
		{
			shadowed = value;
		}

		/// <summary>
		/// Distance of an exploded pie slice from the centre, in percent of the radius.
		/// </summary>
		public float Explosion
		{
			get
			{
				return explosion;
			}
			set
			{
				explosion = value;
			}
		}

		double ap.IPoint.Explosion
		{
			get
			{
				return explosion;
			}
			set
			{
				explosion = (float)value;
			}
		}

		internal bqn.FillStyle GetFill()
		{
			return fill;
		}

		public alc.IArea Area
		{
			get
			{
				return fill;
			}
		}

		internal cma.LineStyle GetBorder()
		{
			return border;
		}

		internal cma.LineStyle GetLineFormat()
		{
			return border;
		}

		public btu.ILineFormat Border
		{
			get
			{
				return border;
			}
		}

		internal tq.SeriesMarker GetMarker()
		{
			return marker;
		}

		public byi.IDataPointMarker Marker
		{
			get
			{
				return marker;
			}
		}

		internal Charting14.DataLabel GetDataLabel()
		{
			return dataLabel;
		}

		public ael.IDataLabel DataLabels
		{
			get
			{
				return dataLabel;
			}
		}

		/// <summary>
		/// Keeps the rectangle the point was drawn in.
		/// </summary>
		internal void SetBounds(RectangleF value)
		{
			bounds = value;
		}

		// Readable names used by some renderers for the same values.

		internal bool IsBlank()
		{
			return blank;
		}

		/// <summary>
		/// True for a point without a value (blank).
		/// </summary>
		internal bool IsNull()
		{
			return blank;
		}

		/// <summary>
		/// What a point without a value shows: its source value, or nothing.
		/// </summary>
		internal object GetNullValue()
		{
			return valueObject == null ? "" : valueObject;
		}

		internal double GetBubbleSize()
		{
			return bubbleSize;
		}

		internal string GetBubbleSizeFormat()
		{
			return bubbleNumberFormat;
		}

		internal bool IsBubbleSizeFormatLinked()
		{
			return bubbleNumberFormatLinked;
		}

		/// <summary>
		/// The category (X) value of the point: its source value, else its X value.
		/// </summary>
		internal object GetCategoryValue()
		{
			return xValueObject != null ? xValueObject : (object)xValue;
		}

		internal string GetCategoryFormat()
		{
			return xNumberFormat;
		}

		internal bool IsCategoryFormatLinked()
		{
			return xNumberFormatLinked;
		}

		internal string GetValueFormat()
		{
			return numberFormat;
		}

		internal bool IsValueFormatLinked()
		{
			return numberFormatLinked;
		}

		internal bool IsSourceLinked()
		{
			return numberFormatLinked;
		}

		internal bqn.FillStyle GetFillStyle()
		{
			return fill;
		}

		internal cma.LineStyle GetLineStyle()
		{
			return border;
		}

		~DataPoint()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					fill.Dispose();
					marker.Dispose();
					dataLabel.Dispose();
				}
				disposed = true;
			}
		}
	}
}
