/*
 * Positions and formats a manually anchored chart element on top of FontInfo2. Position and size
 * values outside a fixed range are ignored rather than clamped. The font is built lazily from the
 * workbook font table and the chart's placement data.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using App.Formatting2;
using Packets.Placement;
using bgt;
using bpr;
using bua;
using Config2;
using Runtime3;
#pragma warning disable

namespace bmg {
[ComVisible(true)]	public class CurrentControl : FontInfo2 {

	private int styleIndex;
	
	internal CurrentControl(bpr.ChartModel2 chart) : base(chart)
	{
		Bootstrap.Initialize();
		// Starts at -1 until SetStyleIndex assigns a value.
		this.styleIndex = -1;
		base.SetAnchorMode(AnchorMode.Manual);
	}
	
	public override int X {
		get {
			return base.GetXValue();
		}
		set {
			// Values outside 0 to 4000 inclusive are ignored, not clamped: setting 4001 keeps the
			// previous X. Y, Height and Width follow the same rule.
			if (value >= 0 && value <= 4000)
			{
				base.SetXValue(value);
			}
		}
	}
	
	public override int Y {
		get {
			return base.GetYValue();
		}
		set {
			if (value >= 0 && value <= 4000)
			{
				base.SetYValue(value);
			}
		}
	}
	
	public override int Height {
		get {
			return base.GetHeightValue();
		}
		set {
			if (value >= 0 && value <= 4000)
			{
				base.SetHeightValue(value);
			}
		}
	}
	public override int Width {
		get {
			return base.GetWidthValue();
		}
		set {
			if (value >= 0 && value <= 4000)
			{
				base.SetWidthValue(value);
			}
		}
	}
	public override CellFormat Font {
		get {
			// Builds the format once and returns the cached one afterwards, so a later font index
			// change does not reach it. With feature flag 5044 set, it skips building and returns
			// the stored format as is. The placement tag is a new PlacementInfo filled from the
			// chart's, not the chart's own object. With no font index or no placement, an
			// auto-scaled font gets a fresh 10-point PlacementInfo instead.
			PlacementInfo placement = null;
			if (!FeatureFlags.IsSet(5044))
			{
				if (this.fontFormat != null)
				{
					return this.fontFormat;
				}
				this.fontFormat = new CellFormat(base.GetChart().GetWorkbook(), (object)null, true);
				this.fontFormat.SetFontSizeRaw(10.0);
				if (this.fontIndex == -1)
				{
					if (this.autoScaleFont)
					{
						this.fontFormat.SetTag(new PlacementInfo(base.GetChart(), 10, true));
					}
					return this.fontFormat;
				}
				CellFormat font = base.GetChart().GetWorkbook().GetFont(this.fontIndex);
				this.fontFormat.CopyFrom(font);
				this.fontFormat.Appearance.SetUsesEffects(true);
				placement = base.GetChart().GetPlacement(this.fontIndex);
				if (placement == null)
				{
					if (this.autoScaleFont)
					{
						this.fontFormat.SetTag(new PlacementInfo(base.GetChart(), 10, true));
					}
					return this.fontFormat;
				}
			}
			if (placement == null)
			{
				return this.fontFormat;
			}
			PlacementInfo copy = new PlacementInfo(placement.Source, 0, false);
			copy.CopyFrom(placement);
			this.fontFormat.SetTag(copy);
			return this.fontFormat;
		}
	}
	
	internal int GetStyleIndex() {
		return this.styleIndex;
	}
	
	internal void SetStyleIndex(int value) {
		this.styleIndex = value;
	}

	/// <summary>
	/// Only the shared base state is copied; styleIndex keeps its own value.
	/// </summary>
	internal void CopyFrom(CurrentControl source)
	{
		this.CopyBaseFrom(source);
	}
}
}
