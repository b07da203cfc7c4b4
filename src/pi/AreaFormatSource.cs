/*
 * Describes the fill or line format of a chart element: a ColorChoice, a weight, a packed flags
 * integer and an optional PropertyBag of extension values keyed by ExtensionKey. The low bits of
 * flags hold the color mode and the next four bits the gradient source kind, while higher bits
 * record which parts were set explicitly. Most setters end in MarkChanged, which notifies the
 * owning FontInfo2 or EntityState and promotes an automatic color mode to solid. The members at
 * the end forward to these under the names the chart records use.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using Charting4;
using DateSystem;
using Entities.State;
using ahc;
using aia;
using ajo;
using akf;
using awv;
using azv;
using bgt;
using bly;
using bou;
using bpr;
using ckt;
using clr;
using Codes3;
using Config2;
using Errors2;
using ls;
using ni;
using Runtime3;
using sr;
using Fills;
#pragma warning disable

namespace pi {

[ComVisible(true)]	public class AreaFormatSource {

	/// <summary>
	/// A FontInfo2 or EntityState owner is notified by MarkChanged; any other object, or null, gets
	/// no notice.
	/// </summary>
	protected object owner;
	
	private bpr.ChartModel2 chart;
	
	/// <summary>
	/// Created on first use by GetOrCreateProperties. While null, GetGradientSourceKind reads only
	/// the flags.
	/// </summary>
	private PropertyBag properties;

	internal ColorChoice color;
	
	/// <summary>
	/// Line width in the units that GetWeightInPoints divides by DateConstants.EmuPerPoint; it
	/// starts at 0, which GetWeight reports as Hairline.
	/// </summary>
	private int weight;
	
	/// <summary>
	/// Bits 0-3 hold the color mode (0 automatic, 1 none, 2 solid, 3 gradient) and bits 4-7 the
	/// gradient source kind. 256 is set by SetColorMode, 512 means the weight was set, 1024 means
	/// the color was set, and 2048 is set by the gradient kind setters. For example, 1058 (0x422)
	/// is solid, radial, with the color set.
	/// </summary>
	private int flags;
	
	private Series2 gradient;
	
	internal AreaFormatSource(bpr.ChartModel2 chart, object owner) {
		Bootstrap.Initialize();
		this.owner = owner;
		this.chart = chart;
		this.color = new ColorChoice(true);
	}
	
	internal PropertyBag GetProperties() {
		return this.properties;
	}

	internal PropertyBag GetOrCreateProperties()
	{
		if (this.properties == null)
		{
			this.properties = new PropertyBag();
		}
		return this.properties;
	}
	
	/// <summary>
	/// Unlike the other getters, this one does not create the bag, so reading it leaves properties
	/// null.
	/// </summary>
	internal ColorRef GetColorRef() {
		if (this.properties != null)
		{
			object obj = this.properties.GetValue(ExtensionKey.ColorRef);
			if (obj != null)
			{
				return (ColorRef) obj;
			}
		}
		return ColorRef.None;
	}
	
	internal void SetColorRef(ColorRef value) {
		this.GetOrCreateProperties().SetValue(ExtensionKey.ColorRef, value);
		this.MarkChanged();
	}
	
	internal CapStyle GetCapStyle() {
		// Reading through GetOrCreateProperties creates an empty bag, after which
		// GetGradientSourceKind checks the cap style as well.
		object obj = this.GetOrCreateProperties().GetValue(ExtensionKey.CapStyle);
		if (obj != null)
		{
			return (CapStyle) obj;
		}
		return CapStyle.None;
	}
	
	internal void SetCapStyle(CapStyle value) {
		this.GetOrCreateProperties().SetValue(ExtensionKey.CapStyle, value);
		this.MarkChanged();
	}
	
	internal FontRef GetFontRef() {
		object obj = this.GetOrCreateProperties().GetValue(ExtensionKey.FontRef);
		if (obj != null)
		{
			return (FontRef) obj;
		}
		return FontRef.None;
	}

	internal void SetFontRef(FontRef value)
	{
		this.GetOrCreateProperties().SetValue(ExtensionKey.FontRef, value);
		this.MarkChanged();
	}
	
	internal BlankKind GetBlankKind() {
		object obj = this.GetOrCreateProperties().GetValue(ExtensionKey.BlankKind);
		if (obj != null)
		{
			return (BlankKind) obj;
		}
		return BlankKind.None;
	}

	internal void SetBlankKind(BlankKind value)
	{
		this.GetOrCreateProperties().SetValue(ExtensionKey.BlankKind, value);
		this.MarkChanged();
	}
	
	internal AlignMode GetAlignMode() {
		object obj = this.GetOrCreateProperties().GetValue(ExtensionKey.AlignMode);
		if (obj != null)
		{
			return (AlignMode) obj;
		}
		return AlignMode.None;
	}
	
	/// <summary>
	/// The align, fill and anchor setters store the value without MarkChanged, so the owner is not
	/// notified.
	/// </summary>
	internal void SetAlignMode(AlignMode value) {
		this.GetOrCreateProperties().SetValue(ExtensionKey.AlignMode, value);
	}

	internal AlignMode GetSecondaryAlignMode()
	{
		object obj = this.GetOrCreateProperties().GetValue(ExtensionKey.SecondaryAlignMode);
		if (obj != null)
		{
			return (AlignMode) obj;
		}
		return AlignMode.None;
	}

	internal void SetSecondaryAlignMode(AlignMode value)
	{
		this.GetOrCreateProperties().SetValue(ExtensionKey.SecondaryAlignMode, value);
	}

	internal FillMode2 GetFillMode()
	{
		object obj = this.GetOrCreateProperties().GetValue(ExtensionKey.FillMode);
		if (obj != null)
		{
			return (FillMode2) obj;
		}
		// A missing entry means Automatic here, where the other getters fall back to None.
		return FillMode2.Automatic;
	}

	internal void SetFillMode(FillMode2 value)
	{
		this.GetOrCreateProperties().SetValue(ExtensionKey.FillMode, value);
	}
	
	internal FillMode2 GetSecondaryFillMode() {
		object obj = this.GetOrCreateProperties().GetValue(ExtensionKey.SecondaryFillMode);
		if (obj != null)
		{
			return (FillMode2) obj;
		}
		return FillMode2.Automatic;
	}
	
	internal void SetSecondaryFillMode(FillMode2 value) {
		this.GetOrCreateProperties().SetValue(ExtensionKey.SecondaryFillMode, value);
	}

	internal AnchorKind GetAnchorKind()
	{
		object obj = this.GetOrCreateProperties().GetValue(ExtensionKey.AnchorKind);
		if (obj != null)
		{
			return (AnchorKind) obj;
		}
		return AnchorKind.None;
	}

	internal void SetAnchorKind(AnchorKind value)
	{
		this.GetOrCreateProperties().SetValue(ExtensionKey.AnchorKind, value);
	}
	
	internal AnchorKind GetSecondaryAnchorKind() {
		object obj = this.GetOrCreateProperties().GetValue(ExtensionKey.SecondaryAnchorKind);
		if (obj != null)
		{
			return (AnchorKind) obj;
		}
		return AnchorKind.None;
	}

	internal void SetSecondaryAnchorKind(AnchorKind value)
	{
		this.GetOrCreateProperties().SetValue(ExtensionKey.SecondaryAnchorKind, value);
	}
	
	public Color GetForegroundColor() {
		return this.color.ToColor(this.chart.WorkbookContainer.GetWorkbook());
	}
	
	/// <summary>
	/// An empty Color clears the choice to ValueKind.None; any other color is stored as ARGB and
	/// turns a None or Automatic mode into Solid. MarkChanged also promotes Automatic to Solid, so
	/// even clearing the color leaves an automatic format solid. Either way, bit 1024 marks the
	/// color as set.
	/// </summary>
	public void SetForegroundColor(Color value) {
		if (value.IsEmpty)
		{
			this.color.SetColor(ValueKind.None, 0);
		}
		else
		{
			this.color.SetColor(ValueKind.Rgb, value.ToArgb());
			if (this.GetColorMode() == ColorMode.None || this.GetColorMode() == ColorMode.Automatic)
			{
				this.SetColorMode(ColorMode.Solid);
			}
		}
		this.MarkChanged();
		this.flags |= 1024;
	}

	/// <summary>
	/// Skips the None-to-Solid switch, so a format with no line stays hidden; MarkChanged still
	/// turns Automatic into Solid.
	/// </summary>
	internal void SetForegroundColorInternal(Color value)
	{
		if (value.IsEmpty)
		{
			this.color.SetColor(ValueKind.None, 0);
		}
		else
		{
			this.color.SetColor(ValueKind.Rgb, value.ToArgb());
		}
		this.MarkChanged();
		this.flags |= 1024;
	}

	internal int GetOpacityPercent()
	{
		// Stored as percent times 1000 and read back with integer division, so a stored 74500
		// reads as 74. A missing entry means fully opaque, 100.
		object obj = this.GetOrCreateProperties().GetValue(ExtensionKey.Transparency);
		if (obj != null)
		{
			return (int) obj / 1000;
		}
		return 100;
	}

	internal void SetOpacityPercent(int value)
	{
		// Updates an existing entry in place or adds a new one; there is no MarkChanged call, so
		// the owner is not told.
		PropertyEntry entry = this.GetOrCreateProperties().GetEntry(ExtensionKey.Transparency);
		if (entry == null)
		{
			this.GetOrCreateProperties().SetValue(ExtensionKey.Transparency, value * 1000);
			return;
		}
		entry.Value = value * 1000;
	}
	
	public double GetTransparency() {
		// Transparency is 1 minus opacity, so opacity 74 gives 0.26.
		return Math.Round((100 - this.GetOpacityPercent()) / 100.0, 2);
	}

	public void SetTransparency(double value)
	{
		// Values outside 0 to 1 throw FormulaException before anything changes.
		if (value < 0.0 || value > 1.0)
		{
			throw new FormulaException(ErrorCode.InvalidValue, FeatureFlags.GetString(178268));
		}
		// Rounds to the nearest hundredth: 0.255 gives 25.5, rounded to 26, so the stored opacity
		// is 74000.
		this.SetOpacityPercent(100 - (int)Math.Round(value * 100.0, MidpointRounding.AwayFromZero));
	}
	
	/// <summary>
	/// Because of the promotion to Solid below, any setter that calls MarkChanged turns an
	/// automatic format solid; SetVisible(true), for example, ends Solid rather than Automatic.
	/// </summary>
	internal void MarkChanged() {
		if (this.owner != null)
		{
			if (this.owner is FontInfo2)
			{
				((FontInfo2) this.owner).NotifyChanged(null);
			}
			else if (this.owner is EntityState)
			{
				((EntityState) this.owner).Deactivate(null);
			}
		}
		if (this.GetColorMode() == ColorMode.Automatic)
		{
			this.SetColorMode(ColorMode.Solid);
		}
	}
	
	public GradientSourceKind GetGradientSourceKind() {
		if (this.GetProperties() != null)
		{
			// When the bag has a cap style other than None, that style decides the kind; a cap
			// style not covered by the switch falls through to the flag bits.
			if (this.GetCapStyle() != CapStyle.None)
			{
				switch (this.GetCapStyle())
				{
				case CapStyle.Rectangle:
					return GradientSourceKind.Rectangular;
				case CapStyle.Shape:
					return GradientSourceKind.Path;
				case CapStyle.Linear:
				case CapStyle.LinearAngle:
				case CapStyle.LinearScaled:
					return GradientSourceKind.Linear;
				case CapStyle.Circle:
				case CapStyle.Oval:
					return GradientSourceKind.Radial;
				}
			}
		}

		// Reads bits 4-7: flags 50 (0x32) gives 3, which is Rectangular. The unused value 5, and
		// anything above 8, give None.
		switch ((this.flags & 240) >> 4)
		{
		case 0:
			return GradientSourceKind.None;
		case 1:
			return GradientSourceKind.Linear;
		case 2:
			return GradientSourceKind.Radial;
		case 3:
			return GradientSourceKind.Rectangular;
		case 4:
			return GradientSourceKind.Path;
		case 6:
			return GradientSourceKind.Texture;
		case 7:
			return GradientSourceKind.Pattern;
		case 8:
			return GradientSourceKind.Picture;
		default:
			return GradientSourceKind.None;
		}
	}

	public void SetGradientSourceKind(GradientSourceKind value)
	{
		// Does nothing unless feature flag 5032 is set. It clears bits 4-7 (-241 is ~240) and the
		// cap style, makes the format visible, then writes both the flag bits and a matching cap
		// style; Texture, Pattern and Picture get flag bits only. Through SetVisible and
		// MarkChanged, the color mode ends Solid even if it was Gradient.
		if (FeatureFlags.IsSet(5032))
		{
			this.flags &= -241;
			if (this.GetProperties() != null && this.GetCapStyle() != CapStyle.None)
			{
				this.SetCapStyle(CapStyle.None);
			}
			this.SetVisible(true);
			switch (value)
			{
			case GradientSourceKind.Linear:
				this.flags |= 16;
				this.SetCapStyle(CapStyle.Linear);
				break;
			case GradientSourceKind.Radial:
				this.flags |= 32;
				this.SetCapStyle(CapStyle.Circle);
				break;
			case GradientSourceKind.Rectangular:
				this.flags |= 48;
				this.SetCapStyle(CapStyle.Rectangle);
				break;
			case GradientSourceKind.Path:
				this.flags |= 64;
				this.SetCapStyle(CapStyle.Shape);
				break;
			case GradientSourceKind.Texture:
				this.flags |= 96;
				break;
			case GradientSourceKind.Pattern:
				this.flags |= 112;
				break;
			case GradientSourceKind.Picture:
				this.flags |= 128;
				break;
			}
			this.MarkChanged();
			this.flags |= 2048;
			return;
		}
	}
	
	internal void SetGradientSourceKindInternal(GradientSourceKind value) {
		// Skipped when feature flag 5036 is set. It makes the same bit updates without SetVisible
		// or a final MarkChanged, although SetCapStyle still calls MarkChanged for the first four
		// kinds and when clearing an existing cap style.
		if (FeatureFlags.IsSet(5036))
		{
			return;
		}
		this.flags &= -241;
		if (this.GetProperties() != null && this.GetCapStyle() != CapStyle.None)
		{
			this.SetCapStyle(CapStyle.None);
		}
		switch (value)
		{
		case GradientSourceKind.Linear:
			this.flags |= 16;
			this.SetCapStyle(CapStyle.Linear);
			break;
		case GradientSourceKind.Radial:
			this.flags |= 32;
			this.SetCapStyle(CapStyle.Circle);
			break;
		case GradientSourceKind.Rectangular:
			this.flags |= 48;
			this.SetCapStyle(CapStyle.Rectangle);
			break;
		case GradientSourceKind.Path:
			this.flags |= 64;
			this.SetCapStyle(CapStyle.Shape);
			break;
		case GradientSourceKind.Texture:
			this.flags |= 96;
			break;
		case GradientSourceKind.Pattern:
			this.flags |= 112;
			break;
		case GradientSourceKind.Picture:
			this.flags |= 128;
			break;
		}
		this.flags |= 2048;
	}
	
	public AutomaticColorIndex GetWeight() {
		// Maps the width into bands by upper bound: 0 to 3175 Hairline, up to 12700 Thin, up to
		// 25400 Medium, and Wide above that; for example, 20000 is Medium.
		if (this.weight <= 3175)
		{
			return AutomaticColorIndex.Hairline;
		}

		if (this.weight <= 12700)
		{
			return AutomaticColorIndex.Thin;
		}
		
		if (this.weight <= 25400)
		{
			return AutomaticColorIndex.Medium;
		}
		return AutomaticColorIndex.Wide;
	}

	public void SetWeight(AutomaticColorIndex value)
	{
		// Writes the upper bound of each band (Wide is 38100), so reading back gives the same
		// enum. An unlisted value keeps the width but still marks it as set.
		switch (value)
		{
		case AutomaticColorIndex.Hairline:
			this.weight = 3175;
			break;
		case AutomaticColorIndex.Thin:
			this.weight = 12700;
			break;
		case AutomaticColorIndex.Medium:
			this.weight = 25400;
			break;
		case AutomaticColorIndex.Wide:
			this.weight = 38100;
			break;
		}
		this.MarkChanged();
		this.flags |= 512;
	}
	
	public double GetWeightInPoints() {
		return this.weight / DateConstants.EmuPerPoint;
	}
	
	public void SetWeightInPoints(double value) {
		// Adding 0.5 before the int cast rounds to the nearest unit for non-negative values.
		this.weight = (int)(value * DateConstants.EmuPerPoint + 0.5);
		this.MarkChanged();
		this.flags |= 512;
	}
	
	internal ColorMode GetColorMode() {
		switch (this.flags & 15)
		{
		case 1:
			return ColorMode.None;
		case 2:
			return ColorMode.Solid;
		case 3:
			return ColorMode.Gradient;
		default:
			return ColorMode.Automatic;
		}
	}

	internal void SetColorMode(ColorMode value)
	{
		// -16 is ~15, so this clears the low four bits; Automatic leaves them at 0.
		this.flags &= -16;
		switch (value)
		{
		case ColorMode.Solid:
			this.flags |= 2;
			break;
		case ColorMode.None:
			this.flags |= 1;
			break;
		case ColorMode.Gradient:
			this.flags |= 3;
			break;
		}
		this.flags |= 256;
	}

	internal bool IsWeightSet()
	{
		bool flag;
		if ((this.flags & 512) == 0)
		{
			flag = false;
		}
		else
		{
			flag = true;
		}
		return flag;
	}

	internal bool IsColorSet()
	{
		bool result;
		if ((this.flags & 1024) == 0)
		{
			result = false;
		}
		else
		{
			result = true;
		}
		return result;
	}
	
	internal void SetColorSet(bool value) {
		if (!value)
		{
			this.flags &= -1025;
			return;
		}
		this.flags |= 1024;
	}
	
	public bool IsDefaultColor() {
		// True until a color has been set through bit 1024, whatever the color mode.
		return (this.flags & 1024) == 0;
	}
	
	public bool IsVisible() {
		return this.GetColorMode() != ColorMode.None;
	}
	
	public void SetVisible(bool value)
	{
		// Because of MarkChanged, true ends as Solid rather than Automatic; false stays None.
		this.SetColorMode(value ? ColorMode.Automatic : ColorMode.None);
		this.MarkChanged();
	}
	
	public bool IsAutomatic() {
		return this.GetColorMode() == ColorMode.Automatic;
	}

	public void SetAutomatic(bool value)
	{
		// There is no MarkChanged here, so Automatic sticks and the owner is not notified.
		this.SetColorMode(value ? ColorMode.Automatic : ColorMode.Solid);
	}
	
	public Series2 GetGradient() {
		// A gradient object is returned only in Gradient mode and is created on first request; in
		// any other mode the result is null, even if one was built earlier.
		if (this.GetColorMode() == ColorMode.Gradient)
		{
			if (this.gradient == null)
			{
				this.gradient = new Series2(this, this.chart.WorkbookContainer.GetWorkbook());
			}
			return this.gradient;
		}
		return null;
	}
	
	internal void CopyFrom(AreaFormatSource source) {
		// Copies nothing unless feature flag 5040 is set. An RGB color from a different workbook
		// container is resolved to plain RGB through the source workbook; otherwise the choice is
		// copied as is. The bag and gradient are deep-copied only when the source has them, so
		// this object's own ones survive otherwise, and flags are taken whole, including the
		// explicit-set bits.
		if (FeatureFlags.IsSet(5040))
		{
			if (source.color.ColorKind() == ValueKind.Rgb && (object)source.chart.WorkbookContainer != (object)this.chart.WorkbookContainer)
			{
				this.color.SetColor(ValueKind.Rgb, source.color.ToRgb(source.chart.WorkbookContainer.GetWorkbook()));
			}
			else
			{
				this.color.CopyFrom(source.color);
			}
			if (source.properties != null)
			{
				this.properties = new PropertyBag();
				this.properties.CopyFrom(source.properties);
			}
			if (source.gradient != null)
			{
				this.gradient = new Series2(this, this.chart.WorkbookContainer.GetWorkbook());
				this.gradient.CopyFrom(source.gradient);
			}
			this.weight = source.weight;
			this.flags = source.flags;
		}
	}

	// The chart records, writers and readers call the members above by other names as well;
	// each one below only forwards.

	public Color GetColor() {
		return this.GetForegroundColor();
	}

	/// <summary>
	/// Exposes the live ColorChoice; changes made through it skip MarkChanged and the color-set
	/// bit.
	/// </summary>
	internal Fills.ColorChoice rwi {
		get { return this.color; }
	}

	// The chart text records switch the automatic line on and off by this name.
	internal void SetAuto(bool value) {
		this.SetAutomatic(value);
	}

	internal ColorMode GetLineKind() {
		return this.GetColorMode();
	}

	internal GradientSourceKind GetLegacyDashStyle() {
		return this.GetGradientSourceKind();
	}

	internal AutomaticColorIndex GetLegacyWeight() {
		return this.GetWeight();
	}

	// SetWeightInPoints follows GetWeightInPoints: the map importer sets an arrow line's width in points with it.

	internal bool HasWeight() {
		return this.IsWeightSet();
	}

	internal int GetAlphaPercent() {
		return this.GetOpacityPercent();
	}

	/// <summary>
	/// Goes through CopyFrom, so it is also gated by feature flag 5040.
	/// </summary>
	internal void rxh(AreaFormatSource source) {
		this.CopyFrom(source);
	}

	internal CapStyle GetDashType() {
		return this.GetCapStyle();
	}

	internal ColorRef GetCapType() {
		return this.GetColorRef();
	}

	internal FontRef GetJoinType() {
		return this.GetFontRef();
	}

	internal BlankKind GetCompoundType() {
		return this.GetBlankKind();
	}

	internal AlignMode GetBeginArrowType() {
		return this.GetAlignMode();
	}

	internal AnchorKind GetBeginArrowWidth() {
		return this.GetAnchorKind();
	}

	internal FillMode2 GetBeginArrowLength() {
		return this.GetFillMode();
	}

	internal AlignMode GetEndArrowType() {
		return this.GetSecondaryAlignMode();
	}

	internal AnchorKind GetEndArrowWidth() {
		return this.GetSecondaryAnchorKind();
	}

	internal FillMode2 GetEndArrowLength() {
		return this.GetSecondaryFillMode();
	}
}
}
