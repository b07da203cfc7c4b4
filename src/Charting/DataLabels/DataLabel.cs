/*
 * Holds the settings of one chart data label (shown parts, position, separator, rotation,
 * alignment, text, number format), its rich text fragments and the geometry a painter stores after
 * placing it. The element given to the constructor is the host. Members that need the owning
 * series take it from the host's element, either directly or through a data point's owner, so
 * percentage and bubble size count only for pie and bubble series. HasContent, ShouldShowLabel and
 * IsSeriesNameOnly read the same flags to answer different questions, and the measuring methods
 * use the host's font and line height. Disposing the label also disposes the host and its non-null
 * fragments.
 */
using System;
using System.Runtime.CompilerServices;

namespace Charting.DataLabels
{
	using Drawing = System.Drawing;
	internal class DataLabel : IDisposable, ael.IDataLabel
	{
		/// <summary>
		/// The host element; Dispose disposes it together with the label, so the label owns it.
		/// </summary>
		private nf.BarFillStyle _point;
		private bool _isSeriesShown;
		private bool _isCategoryNameShown;
		private bool _isLegendKeyShown;
		private bool _isPercentageShown;
		private bool _isValueShown;
		private bool _isBubbleSizeShown;
		private cie.LabelPosition _position;
		private bxc.LabelSeparator _separator;
		private int _rotation;
		private alf.TextAlignment _horizontalAlignment;
		private alf.TextAlignment _verticalAlignment;
		private bool _linkedSource;
		private string _label;
		private bool _isTextLinked;
		private string _text;
		private string _numberFormat;
		private global::Labels.DataLabelCollection _fragments;
		/// <summary>
		/// Placement results written by the painter; _lineStart and _lineEnd have no property in
		/// this class.
		/// </summary>
		internal Drawing.RectangleF _outerBounds;
		internal Drawing.RectangleF _innerBounds;
		internal Drawing.PointF _anchorPoint;
		internal Drawing.PointF _lineStart;
		internal Drawing.PointF _lineEnd;
		internal double _angle;
		private bool _disposed;

		[System.Runtime.CompilerServices.SpecialName]
		internal nf.BarFillStyle GetPoint() { return _point; }
		[System.Runtime.CompilerServices.SpecialName]
		public bau.IChartElement GetSeriesHost() { return _point; }
		/// <summary>
		/// Defaults are a best-fit position, an automatic separator, text centred both ways and a
		/// linked source. Every show flag starts false, so a new label has no content until a flag
		/// or Text is set.
		/// </summary>
		internal DataLabel(nf.BarFillStyle point)
		{
			_point = point;
			_fragments = new global::Labels.DataLabelCollection();
			_position = cie.LabelPosition.BestFit;
			_separator = bxc.LabelSeparator.Auto;
			_horizontalAlignment = alf.TextAlignment.Center;
			_verticalAlignment = alf.TextAlignment.Center;
			_linkedSource = true;
		}
		bau.IChartElement ael.IDataLabel.GetFrame() { return _point; }
		public void SetNumberFormat(string value) { _numberFormat = value; }
		public string GetNumberFormat() { return _numberFormat; }
		axm.ILabelCollection ael.IDataLabel.GetRichText() { return _fragments; }
		[System.Runtime.CompilerServices.SpecialName]
		internal bool HasContent()
		{
			// A non-empty Text is enough on its own. Otherwise any one of the five show flags
			// counts, whatever the series type; the legend key flag is ignored.
			if (Text != null && Text.Length > 0) return true;
			if (!IsBubbleSizeShown && !IsCategoryNameShown
				&& !IsPercentageShown && !IsSeriesNameShown
				&& !IsValueShown) return false;
			return true;
		}
		public bool IsCategoryNameShown { get { return _isCategoryNameShown; } set { _isCategoryNameShown = value; } }
		public bool IsLegendKeyShown { get { return _isLegendKeyShown; } set { _isLegendKeyShown = value; } }
		public bool IsPercentageShown { get { return _isPercentageShown; } set { _isPercentageShown = value; } }
		public bool IsValueShown { get { return _isValueShown; } set { _isValueShown = value; } }
		public bool IsSeriesNameShown { get { return _isSeriesShown; } set { _isSeriesShown = value; } }
		public bool IsBubbleSizeShown { get { return _isBubbleSizeShown; } set { _isBubbleSizeShown = value; } }
		[System.Runtime.CompilerServices.SpecialName]
		public cie.LabelPosition GetPosition()
		{
			// The stored position is reported only while the host's imethod_0 and IsAutoSized both
			// return true, and None otherwise, so this may not return what SetPosition stored.
			if (GetPoint().imethod_0() && GetPoint().IsAutoSized()) return _position;
			return cie.LabelPosition.None;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public void SetPosition(cie.LabelPosition value) { _position = value; }
		public bxc.LabelSeparator Separator { get { return _separator; } set { _separator = value; } }
		public int Rotation { get { return _rotation; } set { _rotation = value; } }
		public alf.TextAlignment TextHorizontalAlignment { get { return _horizontalAlignment; } set { _horizontalAlignment = value; } }
		public alf.TextAlignment TextVerticalAlignment { get { return _verticalAlignment; } set { _verticalAlignment = value; } }
		[System.Runtime.CompilerServices.SpecialName]
		public string GetLabel() { return _label; }
		[System.Runtime.CompilerServices.SpecialName]
		public void SetLabel(string value) { _label = value; }
		public bool LinkedSource { get { return _linkedSource; } set { _linkedSource = value; } }
		[System.Runtime.CompilerServices.SpecialName]
		public bool IsTextLinked() { return _isTextLinked; }
		public string Text { get { return _text; } set { _text = value; } }

		// Where the pie painter put the label: the bounds it drew it in, the bounds it first
		// computed, the point its leader line ends at and the middle angle of its slice.
		internal Drawing.RectangleF LabelBounds { get { return _outerBounds; } set { _outerBounds = value; } }
		internal Drawing.RectangleF DefaultBounds { get { return _innerBounds; } set { _innerBounds = value; } }
		internal Drawing.PointF AnchorPoint { get { return _anchorPoint; } set { _anchorPoint = value; } }
		internal double MidAngle { get { return _angle; } set { _angle = value; } }
		[System.Runtime.CompilerServices.SpecialName]
		internal bool ShouldShowLabel()
		{
			// Unlike HasContent, percentage and bubble size count only when the owning series is
			// pie or bubble type respectively.
			if (Text != null && Text != String.Empty) return true;
			if (IsSeriesNameShown) return true;
			if (IsCategoryNameShown) return true;
			if (IsValueShown) return true;
			// A Series2 element is used as is, and a DataPoint gives its owner's series. Any other
			// element leaves dt null, so only text, series name, category and value can show the
			// label.
			SeriesModel.Series2 dt = null;
			if (_point.GetElement() is SeriesModel.Series2)
				dt = (SeriesModel.Series2)_point.GetElement();
			else if (_point.GetElement() is DataPoints2.DataPoint)
				dt = ((DataPoints2.DataPoint)_point.GetElement()).GetOwner().GetSeries();
			if (dt != null && dt.IsPieType() && IsPercentageShown) return true;
			if (dt != null && dt.IsBubbleType() && IsBubbleSizeShown) return true;
			return false;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public axm.ILabelCollection GetFragments() { return _fragments; }
		[System.Runtime.CompilerServices.SpecialName]
		internal bool HasFragments() { return _fragments.Count > 0; }
		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsSeriesNameOnly()
		{
			// True only when the series name is the sole shown part. Percentage and bubble size
			// break that only on pie and bubble series; the legend key and Text are not
			// considered.
			if (IsSeriesNameShown == false) return false;
			if (IsCategoryNameShown == true) return false;
			if (IsValueShown == true) return false;
			SeriesModel.Series2 dt = null;
			if (_point.GetElement() is SeriesModel.Series2)
				dt = (SeriesModel.Series2)_point.GetElement();
			else if (_point.GetElement() is DataPoints2.DataPoint)
				dt = ((DataPoints2.DataPoint)_point.GetElement()).GetOwner().GetSeries();
			if (dt != null && dt.IsPieType() && IsPercentageShown) return false;
			if (dt != null && dt.IsBubbleType() && IsBubbleSizeShown) return false;
			return true;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal int GetLabelWidth()
		{
			int rc = 0;
			SeriesModel.Series2 dd = null;
			if (_point.GetElement() is SeriesModel.Series2)
				dd = (SeriesModel.Series2)_point.GetElement();
			else if (_point.GetElement() is DataPoints2.DataPoint)
				dd = ((DataPoints2.DataPoint)_point.GetElement()).GetOwner().GetSeries();
			// Example: a line series or an unresolved series gives the fixed width 27, and any
			// other series gives MeasureLabelWidth from the host's font.
			if (dd == null) rc = 27;
			else if (dd.IsLineType()) rc = 27;
			else rc = MeasureLabelWidth();
			return rc;
		}
		internal int MeasureLabelWidth()
		{
			int rc;
			float factor = 0;
			// Fonts of size 6 or less use the larger factor. Example: method_15 of 20 with factor
			// 0.465 gives Round(9.3). The result is at least 3 when a font exists, and 0 without a
			// font.
			if (GetPoint().Font != null && GetPoint().Font.Size <= 6) factor = 0.6F; else factor = 0.465F;
			if (GetPoint().Font != null)
			{
				rc = cok.MathHelper.Round(GetPoint().GetLineHeight() * factor);
				if (rc < 3) return 3;
				return rc;
			}
			return 0;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal int MeasureFontHeight()
		{
			int rc;
			if (GetPoint().Font != null)
			{
				// Line height rounded to a whole number; 0 when the host has no font.
				rc = cok.MathHelper.Round(GetPoint().GetLineHeight());
				return rc;
			}
			return 0;
		}
		~DataLabel()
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
			// A second call does nothing. The finalizer path (disposing false) only sets the flag
			// and touches no managed objects.
			if (_disposed == false)
			{
				if (disposing)
				{
					// Disposes the host passed to the constructor, then each non-null fragment
					// reached by index through GetLabel.
					if (_point != null) _point.Dispose();
					if (_fragments != null)
					{
						for (int i = 0; i < _fragments.Count; i++)
						{
							Legends2.LegendEntry s = _fragments.GetLabel(i);
							if (s != null) s.Dispose();
						}
					}
				}
				_disposed = true;
			}
		}
	}
}
