using System;
using System.Drawing;

namespace DataPoints2
{
	/// <summary>
	/// One data point of a series of the modern chart canvas: its X and Y values, bubble size and
	/// number formats, the flags for blank, error and interpolated values, and its fill, border,
	/// marker and data label. The renderers store the rectangle the point was drawn in.
	/// </summary>
	internal class DataPoint : ap.IPoint, IDisposable
	{
		private ChartModel2.ChartArea area;

		private PointStore.DataPointCollection owner;

		private double yValue;

		private double xValue;

		private double bubbleSize;

		private object valueObject;

		private object xValueObject;

		private ard.FrameNative valueKind = ard.FrameNative.Number;

		private ard.FrameNative xValueKind = ard.FrameNative.Number;

		private string numberFormat = "General";

		private bool numberFormatLinked = true;

		private string xNumberFormat = "General";

		private bool xNumberFormatLinked = true;

		private string bubbleNumberFormat = "General";

		private bool bubbleNumberFormatLinked = true;

		private bool blank;

		private bool error;

		private bool xBlank;

		private bool xError;

		private bool interpolated;

		private bool shadowed;

		private double explosion;

		private Shading2.AreaFill fill;

		private Canvas2.LineFormat border;

		private Charting.Markers.MarkerFormat marker;

		private Charting.DataLabels.DataLabel dataLabel;

		private RectangleF bounds;

		private bool disposed;

		/// <summary>
		/// Width of the bar, marker or bubble drawn for the point, in pixels.
		/// </summary>
		internal float DrawnSize;

		internal DataPoint(ChartModel2.ChartArea area, double value)
		{
			this.area = area;
			yValue = value;
			valueObject = value;
			fill = new Shading2.AreaFill(area, this, crb.FillKind.Automatic);
			border = new Canvas2.LineFormat(area, bjn.LineKind.Automatic);
			marker = new Charting.Markers.MarkerFormat(area, this);
			dataLabel = new Charting.DataLabels.DataLabel(new nf.BarFillStyle(area, this));
		}

		internal ChartModel2.ChartArea GetChartArea()
		{
			return area;
		}

		/// <summary>
		/// The point collection of the series the point belongs to.
		/// </summary>
		internal PointStore.DataPointCollection GetOwner()
		{
			return owner;
		}

		internal void SetOwner(PointStore.DataPointCollection value)
		{
			owner = value;
		}

		/// <summary>
		/// Position of the point in its series, -1 before it joins one.
		/// </summary>
		internal int GetIndex()
		{
			if (owner == null)
				return -1;
			return owner.IndexOf(this);
		}

		public double YValue
		{
			get { return yValue; }
			set { yValue = value; }
		}

		public double XValue
		{
			get { return xValue; }
			set { xValue = value; }
		}

		/// <summary>
		/// How far the slice of the point is pulled out of the pie, in percent of the radius.
		/// </summary>
		internal float Explosion
		{
			get { return (float)explosion; }
			set { explosion = value; }
		}

		double ap.IPoint.Explosion
		{
			get { return explosion; }
			set { explosion = value; }
		}

		/// <summary>
		/// The X value as read from its source: a number, a date, text, or null.
		/// </summary>
		internal object GetXValueObject()
		{
			return xValueObject == null ? (object)xValue : xValueObject;
		}

		/// <summary>
		/// The value as read from its source.
		/// </summary>
		internal object GetValueObject()
		{
			return valueObject;
		}

		/// <summary>
		/// Number format of the value.
		/// </summary>
		internal string GetValueNumberFormat()
		{
			return numberFormat;
		}

		internal string GetNumberFormat()
		{
			return numberFormat;
		}

		/// <summary>
		/// True when the value's number format comes from its source cells.
		/// </summary>
		internal bool IsValueNumberFormatLinked()
		{
			return numberFormatLinked;
		}

		internal bool IsNumberFormatLinked()
		{
			return numberFormatLinked;
		}

		internal bool IsFormatLinked()
		{
			return numberFormatLinked;
		}

		internal bool IsLinkedToSource()
		{
			return numberFormatLinked;
		}

		/// <summary>
		/// True unless the value's number format shows an AM/PM hour.
		/// </summary>
		internal bool Is24Hour()
		{
			if (numberFormat == null)
				return true;
			string format = numberFormat.ToUpperInvariant();
			return format.IndexOf("AM/PM", StringComparison.Ordinal) < 0 && format.IndexOf("A/P", StringComparison.Ordinal) < 0;
		}

		/// <summary>
		/// Bubble size of the point.
		/// </summary>
		internal object GetBubbleSizeObject()
		{
			return bubbleSize;
		}

		internal double GetBubbleSize()
		{
			return bubbleSize;
		}

		internal string GetBubbleNumberFormat()
		{
			return bubbleNumberFormat;
		}

		internal bool IsBubbleNumberFormatLinked()
		{
			return bubbleNumberFormatLinked;
		}

		/// <summary>
		/// Number format of the X value.
		/// </summary>
		internal string imethod_10()
		{
			return xNumberFormat;
		}

		internal bool imethod_12()
		{
			return xNumberFormatLinked;
		}

		public void SetValueObject(object value)
		{
			valueObject = value;
		}

		public void SetValueKind(ard.FrameNative value)
		{
			valueKind = value;
		}

		internal ard.FrameNative GetValueKind()
		{
			return valueKind;
		}

		public void SetXValueObject(object value)
		{
			xValueObject = value;
		}

		public void SetXValueKind(ard.FrameNative value)
		{
			xValueKind = value;
		}

		public void SetNumberFormat(string value)
		{
			numberFormat = value;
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

		public void SetBubbleSize(double value)
		{
			bubbleSize = value;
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
		/// True when the value or the X value is blank: an XY point needs both.
		/// </summary>
		public bool imethod_2()
		{
			return blank || xBlank;
		}

		/// <summary>
		/// True for an error value.
		/// </summary>
		public bool imethod_6()
		{
			return error;
		}

		public void SetError(bool value)
		{
			error = value;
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

		public void SetXBlank(bool value)
		{
			xBlank = value;
		}

		/// <summary>
		/// True when the point has no usable value, so a fit leaves it out.
		/// </summary>
		public bool IsSkipped()
		{
			return error || xError;
		}

		public void SetInterpolated(bool value)
		{
			interpolated = value;
		}

		internal bool IsShadowed()
		{
			return shadowed;
		}

		public void SetShadowed(bool value)
		{
			shadowed = value;
		}

		internal Shading2.AreaFill GetFill()
		{
			return fill;
		}

		public alc.IArea Area
		{
			get { return fill; }
		}

		internal Canvas2.LineFormat GetBorder()
		{
			return border;
		}

		public btu.ILineFormat Border
		{
			get { return border; }
		}

		internal Charting.Markers.MarkerFormat GetMarker()
		{
			return marker;
		}

		public byi.IDataPointMarker Marker
		{
			get { return marker; }
		}

		internal Charting.DataLabels.DataLabel GetDataLabel()
		{
			return dataLabel;
		}

		public ael.IDataLabel DataLabels
		{
			get { return dataLabel; }
		}

		/// <summary>
		/// Rectangle the point was drawn in, kept for its data label and for hit tests.
		/// </summary>
		internal void SetBounds(RectangleF value)
		{
			bounds = value;
		}

		internal RectangleF GetBounds()
		{
			return bounds;
		}

		public void Dispose()
		{
			if (disposed)
				return;
			disposed = true;
			if (fill != null)
				fill.Dispose();
			if (marker != null)
				marker.Dispose();
			if (dataLabel != null)
				dataLabel.Dispose();
		}
	}
}
