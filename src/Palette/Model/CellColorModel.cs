/*
 * Keeps the two colours of a pattern fill, a foreground and a background, each as a ColorChoice
 * resolved against the owning workbook, with a per-colour scale stored as percent times 1000.
 * Transparency is worked out from the foreground scale rather than stored, so the transparency and
 * percent methods read and write the same field. The colour and binding setters notify the owner
 * when it is an AxisLabelStyle. CopyFrom turns theme colours into RGB when the source belongs to
 * another workbook.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Drawing;
using Codes3;
using Errors2;
using Fills;
using Metadata7;
using ahc;
using cgx;
using chw;
using tc;
namespace Palette.Model
{
	[ComVisible(true)]
	public class CellColorModel
	{
		private object owner;

		private Workbook2 workbook;

		/// <summary>
		/// Stored as percent times 1000; the constructor starts it at 100000, which reads back as
		/// 100 percent and a transparency of 0.
		/// </summary>
		private int foregroundScale;

		private int backgroundScale;

		private ChartTypeCode formatInfo;

		internal ColorChoice foregroundValue;

		internal ColorChoice backgroundValue;

		// The drawing writers use these names as well.
		internal ColorChoice alwa { get { return this.foregroundValue; } }

		/// <summary>
		/// Integer division drops any part below a whole percent, so a stored 75500 reads as 75.
		/// </summary>
		internal int ForegroundScalePercent()
		{
			return foregroundScale / 1000;
		}
		internal void SetForegroundScalePercent(int p_nMax)
		{
			foregroundScale = p_nMax * 1000;
		}
		internal double ForegroundTransparency()
		{
			// Transparency is the complement of the percent: a scale of 75 gives (100 - 75) / 100
			// = 0.25.
			return Math.Round((100 - ForegroundScalePercent()) / 100.0, 2);
		}
		internal void SetForegroundTransparency(double dMax)
		{
			if (dMax < 0.0 || dMax > 1.0)
			{
				throw new FormulaException(ErrorCode.ArgumentOutOfRange, "GetMessageString: Error Key was not set:  IDS_COU_ENTRY_FAILED");
			}
			// Inverse of ForegroundTransparency: 0.25 becomes 100 - 25 = 75 percent, stored as
			// 75000.
			int value = 100 - (int)Math.Round(dMax * 100.0);
			SetForegroundScalePercent(value);
		}

		internal int BackgroundScalePercent()
		{
			return backgroundScale / 1000;
		}

		internal void SetBackgroundScalePercent(int p_nMax)
		{
			backgroundScale = p_nMax * 1000;
		}

		internal double BackgroundTransparency()
		{
			return Math.Round((100 - BackgroundScalePercent()) / 100.0, 2);
		}
		internal void CopyFrom(CellColorModel psrc)
		{
			foregroundScale = psrc.foregroundScale;
			backgroundScale = psrc.backgroundScale;
			formatInfo = psrc.formatInfo;
			// A theme colour only has meaning within its own workbook, so when the source comes
			// from a different workbook the colour is resolved there and stored as a fixed RGB
			// value.
			if (psrc.foregroundValue.ColorKind() == ValueKind.Theme && !object.ReferenceEquals(psrc.workbook, workbook))
			{
				foregroundValue.SetColor(ValueKind.Rgb, psrc.foregroundValue.ToRgb(psrc.workbook));
			}
			else
			{
				foregroundValue.CopyFrom(psrc.foregroundValue);
			}
			if (psrc.backgroundValue.ColorKind() == ValueKind.Theme && !object.ReferenceEquals(psrc.workbook, workbook))
			{
				backgroundValue.SetColor(ValueKind.Rgb, psrc.backgroundValue.ToRgb(psrc.workbook));
			}
			else
			{
				backgroundValue.CopyFrom(psrc.backgroundValue);
			}
		}
		// The fill wrapper reads the pattern fill's colours and transparency by these names.
		internal Color GetForegroundColor() { return this.ForegroundColor(); }

		internal Color GetBackgroundColor() { return this.BackgroundColor(); }

		internal double GetTransparency() { return this.ForegroundTransparency(); }

		internal void SetTransparency(double value) { this.SetForegroundTransparency(value); }

		public ChartTypeCode FormatInfo()
		{
			return formatInfo;
		}
		public void SetFormatInfo(ChartTypeCode value)
		{
			formatInfo = value;
		}
		public Color ForegroundColor()
		{
			return foregroundValue.ToColor(workbook);
		}
		public void SetForegroundColor(Color value)
		{
			foregroundValue.SetColor(ValueKind.Rgb, value.ToArgb());
			// Only an AxisLabelStyle owner is told to refresh; any other owner, or null, is left
			// alone.
			if (owner is AxisLabelStyle invalidator)
			{
				invalidator.Invalidate();
			}
		}
		public BoundsData ForegroundBinding()
		{
			return new BoundsData(workbook, foregroundValue);
		}
		public void SetForegroundBinding(BoundsData value)
		{
			foregroundValue = value.Choice;
			if (owner is AxisLabelStyle invalidator)
			{
				invalidator.Invalidate();
			}
		}
		public Color BackgroundColor()
		{
			return backgroundValue.ToColor(workbook);
		}
		public void SetBackgroundColor(Color value)
		{
			backgroundValue.SetColor(ValueKind.Rgb, value.ToArgb());
			if (owner is AxisLabelStyle invalidator)
			{
				invalidator.Invalidate();
			}
		}
		public BoundsData BackgroundBinding()
		{
			return new BoundsData(workbook, backgroundValue);
		}
		public void SetBackgroundBinding(BoundsData value)
		{
			backgroundValue = value.Choice;
			if (owner is AxisLabelStyle invalidator)
			{
				invalidator.Invalidate();
			}
		}
		internal CellColorModel(object p_goControl, Workbook2 p_grrdParent)
		{
			foregroundScale = 100000;
			backgroundScale = 100000;
			owner = p_goControl;
			workbook = p_grrdParent;
			foregroundValue = new ColorChoice(true);
			backgroundValue = new ColorChoice(true);
		}
	}
}
