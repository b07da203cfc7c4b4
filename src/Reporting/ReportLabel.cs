/*
 * Represents a label tied to an axis. It holds alignment, anchor and rotation settings, an
 * optional display text whose default comes from the axis, a byte array built from a string
 * through a renderer, and a font created on first use. The alignment and anchor setters silently
 * ignore values they do not accept, whereas SetRotation throws. SetDataString sets both the bytes
 * and the display text; SetData sets only the bytes.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using App.Formatting2;
using Charting.Axes;
using Factories;
using Packets.Placement;

namespace Reporting
{
	[ComVisible(true)]
	public class ReportLabel : bgt.FontInfo2
	{
		private Axis axis;

		private rv.LineStyle alignment;

		private rv.LineStyle anchor;

		private int rotation;

		private string displayText;

		internal byte[] data;

		private jf.AlignmentKind format;

		/// <summary>
		/// The line of an axis, kept with the axis it belongs to.
		/// </summary>
		internal ReportLabel(Axis axis) : base(axis == null ? null : axis.ChartModel)
		{
			this.axis = axis;
		}

		public rv.LineStyle GetAlignment()
		{
			return this.alignment;
		}

		/// <summary>
		/// Stores only 1, 3, 6, 7 and 8. Any other value is ignored without an error, and the
		/// previous alignment stays.
		/// </summary>
		public void SetAlignment(rv.LineStyle value)
		{
			switch (value)
			{
			case (rv.LineStyle)1:
			case (rv.LineStyle)3:
			case (rv.LineStyle)6:
			case (rv.LineStyle)7:
			case (rv.LineStyle)8:
				this.alignment = value;
				break;
			}
		}

		public rv.LineStyle GetAnchor()
		{
			return this.anchor;
		}

		/// <summary>
		/// Stores only 0, 1, 3, 6 and 9; this set differs from the one SetAlignment accepts. Other
		/// values are ignored without an error.
		/// </summary>
		public void SetAnchor(rv.LineStyle value)
		{
			switch (value)
			{
			case (rv.LineStyle)0:
			case (rv.LineStyle)1:
			case (rv.LineStyle)3:
			case (rv.LineStyle)6:
			case (rv.LineStyle)9:
				this.anchor = value;
				break;
			}
		}

		public int GetRotation()
		{
			return this.rotation;
		}

		public void SetRotation(int value)
		{
			// Allows -90 to 90 inclusive, plus the single value 255. For example, 91 throws and
			// 255 is stored.
			if ((value < -90 || value > 90) && value != 255)
			{
				throw new ArgumentException(Config2.FeatureFlags.atbh(246184));
			}
			this.rotation = value;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[Obsolete("Use DisplayUnitLabel.RotationAngle property instead.")]
		public int RotationAngle
		{
			get
			{
				return this.rotation;
			}
			set
			{
				this.SetRotation(value);
			}
		}

		internal string GetTextValue()
		{
			return this.displayText;
		}

		/// <summary>
		/// Needs a non-null axis. A hidden axis line gives an empty string even when text is
		/// stored.
		/// </summary>
		public string GetDisplayText()
		{
			if (!this.axis.IsAxisLineVisible)
			{
				return "";
			}
			// With no stored text, the axis TickLabelPosition picks the result: 0 gives an empty
			// string, and 1, 2, 5, 8 and 9 each give their own text.
			if (this.displayText == null)
			{
				p.RecordKind kind = this.axis.TickLabelPosition;
				switch (kind)
				{
				case (p.RecordKind)0:
					return "";
				case (p.RecordKind)1:
					return Config2.FeatureFlags.atbh(246310);
				case (p.RecordKind)2:
					return Config2.FeatureFlags.atbh(246330);
				case (p.RecordKind)5:
					return Config2.FeatureFlags.atbh(246352);
				case (p.RecordKind)8:
					return Config2.FeatureFlags.atbh(246372);
				case (p.RecordKind)9:
					return Config2.FeatureFlags.atbh(246392);
				}
			}
			// For any other position with no stored text, this returns null.
			return this.displayText;
		}

		public void SetDisplayText(string value)
		{
			this.displayText = value;
		}

		public string GetDataString()
		{
			// Returns null, not an empty string, when no data has been set.
			if (this.data == null)
			{
				string result = null;
				return result;
			}
			bpr.ChartModel2 model = this.GetChart();
			wt.ControlEntry entry = RendererFactory.CreateRenderer(model.GetWorkbook(), model.GetSheet());
			entry.imethod_5(this.data);
			entry.imethod_14((rx.FormulaTokenKind)2);
			return entry.Values;
		}

		public void SetDataString(string value)
		{
			bpr.ChartModel2 model = this.GetChart();
			// Parses the string with a named renderer for the chart's workbook and sheet.
			wt.ControlEntry entry = RendererFactory.CreateNamedRenderer(model.GetWorkbook(), model.GetSheet(), value);
			this.data = entry.imethod_4();
			this.displayText = entry.imethod_9();
		}

		internal void SetData(string value)
		{
			bpr.ChartModel2 model = this.GetChart();
			wt.ControlEntry entry = RendererFactory.CreateNamedRenderer(model.GetWorkbook(), model.GetSheet(), value);
			this.data = entry.imethod_4();
		}

		public override CellFormat Font
		{
			get
			{
				// Created on first read. It copies the chart area's font when there is one and
				// then resets its change mask. If AutoScaleFont is on, it gets a size 10 tag.
				if (this.ryh == null)
				{
					this.ryh = new CellFormat(this.GetChart().GetWorkbook(), (object)null, true);
					if (this.axis.ChartModel.GetChartArea() != null)
					{
						this.ryh.CopyFrom(this.axis.ChartModel.GetChartArea().Font);
						this.ryh.ResetChangeMask();
					}
					if (this.AutoScaleFont)
					{
						this.ryh.SetTag(new PlacementInfo(this.GetChart(), 10, true));
					}
				}
				return this.ryh;
			}
		}

		public override bool AutoScaleFont
		{
			get
			{
				return this.ryj;
			}
			set
			{
				if (this.ryj == value)
				{
					return;
				}
				// Turning scaling on tags an existing font with its current rounded size. If no
				// font exists yet, the Font getter later tags it with size 10. Turning scaling off
				// reads Font, which creates the font if needed, and clears the tag.
				if (value)
				{
					if (this.ryh != null)
					{
						PlacementInfo font = new PlacementInfo(this.GetChart(), this.ryh.GetFontSizeRounded(), true);
						this.ryh.SetTag(font);
					}
				}
				else
				{
					this.Font.SetTag(null);
				}
				this.ryj = value;
			}
		}

		public jf.AlignmentKind GetFormat()
		{
			return this.format;
		}

		public void SetFormat(jf.AlignmentKind value)
		{
			this.format = value;
		}

		/// <summary>
		/// Copies the settings and the display text, but not the axis or the data bytes.
		/// </summary>
		internal void CopyFrom(ReportLabel value)
		{
			this.CopyBaseFrom(value);
			this.rotation = value.rotation;
			this.alignment = value.alignment;
			this.anchor = value.anchor;
			this.format = value.format;
			this.displayText = value.displayText;
		}

		internal bool HasContent()
		{
			// True when the line is visible or the area's fill mode is anything other than 1.
			return this.GetLine().IsVisible() || this.GetArea().GetFillMode() != (bzr.FillMode2)1;
		}
	}
}
