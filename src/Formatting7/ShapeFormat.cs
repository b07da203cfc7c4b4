/*
 * Connects one host object to the formatting parts that describe it: a FormatState2 for line,
 * fill, shadow and related values, an effect set, a text frame, adjustments and a layout, each
 * created lazily. The slot chosen at construction says what type the host is. The source and
 * target switches cast the host to that type to reach its style and line parts. PushVisible and
 * PullVisible keep a fill flag on Font, Cell and Connector hosts in step with whether a fill
 * exists here. CopyFrom deep-copies another instance's parts and then copies its host-side style
 * and line parts through those switches.
 */
using System;
using Config2;
using FormatState;
using EffectSets;
using Lines;
using Fills2;
using Shadows;
using Shapes4;
using App.Display;
using App.Shapes3;
using App.Windows;
using ShapeStyling;
using Charting.Axes;
using Binding2;
using ChartData2;
using ae;
using ahc;
using avz;
using bge;
using bgt;
using bpr;
using brf;
using bvx;
using cgx;
using chw;
using ckw;
using Metadata7;
using mx;
using pi;
using ui;

namespace Formatting7
{
	/// <summary>
	/// Holds shape information.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class ShapeFormat
	{
		#region Declarations

		/// <summary>
		/// Fetched once in the constructor. New brushes bind to it, and FormatState2.GetShapeHost
		/// returns it.
		/// </summary>
		Workbook2 workbook;
		internal object host;
		internal AnnotationSlot slot;

		// The effect writer reads the host and the slot by these names.
		internal object alpm { get { return host; } }
		internal AnnotationSlot alpn { get { return slot; } }
		Shape textFrame;
		EffectSet effects;
		FormatState2 state;
		PageSettings adjustments;
		ShapeStyle layout;

		#endregion

		#region Constructors

		/// <summary>
		/// The host must be of the type the slot implies, because the slot switches cast it
		/// directly and a mismatch throws InvalidCastException when they run.
		/// </summary>
		internal ShapeFormat(bpr.ChartModel2 backRefConnector, Object _backRef2Shape,
			AnnotationSlot _backRef2ShapeIconType)
		{
			workbook = backRefConnector.
				WorkbookContainer.GetWorkbook();
			host = _backRef2Shape;
			slot = _backRef2ShapeIconType;
		}

		#endregion

		/// <summary>
		/// Returns the owning workbook
		/// </summary>
		internal Workbook2 GetShapeHost()
		{
			return workbook;
		}

		internal Shape GetTextFrame()
		{
			return textFrame;
		}

		/// <summary>
		/// Returns the text frame, creating it when missing
		/// </summary>
		internal Shape EnsureTextFrame()
		{
			if (textFrame == null)
				textFrame = new Shape(this);

			return textFrame;
		}

		internal EffectSet GetEffects()
		{
			return effects;
		}

		/// <summary>
		/// Returns the effects, creating them when missing
		/// </summary>
		internal EffectSet EnsureEffects()
		{
			if (effects == null)
				effects = new EffectSet(this);

			return effects;
		}

		internal FormatState2 GetState()
		{
			return state;
		}

		/// <summary>
		/// Returns the format state, creating it when missing
		/// </summary>
		internal FormatState2 EnsureState()
		{
			if (state == null)
				state = new FormatState2(this);

			return state;
		}

		/// <summary>
		/// Does nothing when FeatureFlags reports the check disabled. State, text frame and effects
		/// are rebuilt with this instance as owner. Host-side parts are copied only when the source
		/// host, read through the source's own slot, exposes one and this host yields a target. A
		/// Cell host of an excluded kind yields neither, so it is skipped.
		/// </summary>
		internal void CopyFrom(ShapeFormat _anim)
		{
			if (FeatureFlags.IsDisabled(19164))
				return;

			if (_anim.state != null)
			{
				state = new FormatState2(this);

				state.CopyFrom(_anim.state);
			}

			if (_anim.textFrame != null)
			{
				textFrame = new Shape(this);

				textFrame.CopyFrom(_anim.textFrame);
			}

			if (_anim.effects != null)
			{
				effects = new EffectSet(this);

				effects.CopyFrom(_anim.effects);
			}

			if (_anim.GetStyleSource() != null)
			{
				AxisLabelStyle backFill = GetStyleTarget();

				if (backFill != null)
					backFill.CopyFrom(_anim.GetStyleSource());
			}

			if (_anim.GetTextRangeSource() != null)
			{
				AreaFormatSource borderLine = GetTextRangeTarget();

				if (borderLine != null)
					borderLine.CopyFrom(_anim.GetTextRangeSource());
			}
		}

		/// <summary>
		/// Writes HasFill to the host for the Font, Cell and Connector slots; any other slot is
		/// left untouched.
		/// </summary>
		internal void PushVisible()
		{
			if (slot == AnnotationSlot.Font)
			{
				((FontInfo2)host).SetFilled(HasFill());
				return;
			}

			if (slot == AnnotationSlot.Cell)
			{
				((Cell)host).SetFilled(HasFill());
				return;
			}

			if (slot == AnnotationSlot.Connector)
				((ConnectorHost)host).SetFilled(HasFill());
		}

		/// <summary>
		/// Reads the host's flag for the same three slots and changes the fill only when it
		/// disagrees with HasFill, so an existing fill is kept when the host already reports
		/// filled. A host reporting not filled while a fill exists removes that fill, along with
		/// any shadow and glow.
		/// </summary>
		internal void PullVisible()
		{
			bool found = false;
			bool filled = false;

			if (slot == AnnotationSlot.Font)
			{
				found = true;
				filled = ((FontInfo2)host).IsFilled();
			}
			else if (slot == AnnotationSlot.Cell)
			{
				found = true;
				filled = ((Cell)host).IsFilled();
			}
			else if (slot == AnnotationSlot.Connector)
			{
				found = true;
				filled = ((ConnectorHost)host).IsFilled();
			}

			if (found && HasFill() != filled)
				SetFillVisible(filled);
		}

		internal bool HasFill()
		{
			if (state != null && state.GetFill() != null)
				return true;

			return false;
		}

		/// <summary>
		/// Always clears shadow, fill and glow first, creating the state if needed, even when
		/// visible is true. With visible true it installs a fresh default fill: a black RGB brush
		/// bound to this workbook, Scale 2700000, Offset 35921 and BlendMode Center. Any previous
		/// fill settings are lost.
		/// </summary>
		internal void SetFillVisible(bool visible)
		{
			EnsureState().ClearEffectsAndFill();

			if (!visible)
				return;

			FillFormat fill = EnsureState().EnsureFill();
			BoundsData brush = new BoundsData(workbook);
			brush.Color.Set(ValueKind.Rgb, System.Drawing.Color.Black.ToArgb());
			fill.SetBrush(brush);
			fill.Scale = 2700000;
			fill.Offset = 35921;
			fill.BlendMode = AnchorPosition.Center;
		}

		internal void ApplyTextFrameAlignment()
		{
			EnsureTextFrame().SetMode(Category.Centered);
		}

		/// <summary>
		/// Uses the Peek and Internal accessors of each host type, while GetStyleTarget uses the
		/// plain ones. A Line-slot host is itself the style and is returned as is, and unlisted
		/// slots give null.
		/// </summary>
		internal AxisLabelStyle GetStyleSource()
		{
			switch (slot)
			{
				case AnnotationSlot.Axis:
					return ((Axis)host).LabelStyleInternal();
				case AnnotationSlot.CellFormat:
					return ((CellFormat)host).PeekFillFormat();
				case AnnotationSlot.Connector:
					return ((ConnectorHost)host).PeekArea();
				case AnnotationSlot.Cell:
					if (IsExcludedKind((Cell)host))
						return null;
					return ((Cell)host).PeekArea();
				case AnnotationSlot.Binding:
					return ((BindingHost)host).PeekDataBinding();
				case AnnotationSlot.Line:
					return (AxisLabelStyle)host;
				case AnnotationSlot.Font:
					return ((FontInfo2)host).PeekArea();
				default:
					return null;
			}
		}

		/// <summary>
		/// A kind is excluded when it passes IsInRange37To43 or IsInRange65To68 and is not Code43,
		/// when it passes IsInRange60To64, or when it is Code57 or Code58. Code43 is thus the one
		/// kind the first check lets through.
		/// </summary>
		private bool IsExcludedKind(Cell cell)
		{
			ActionCode kind = cell.GetShapeModel().Kind;
			bool inFirstRange = WindowCollection.IsInRange37To43(kind) || WindowCollection.IsInRange65To68(kind);
			bool inSecondRange = WindowCollection.IsInRange60To64(kind);

			return (inFirstRange && kind != ActionCode.Code43) || inSecondRange ||
				kind == ActionCode.Code57 || kind == ActionCode.Code58;
		}

		internal AxisLabelStyle GetStyleTarget()
		{
			switch (slot)
			{
				case AnnotationSlot.Axis:
					return ((Axis)host).LabelStyle;
				case AnnotationSlot.CellFormat:
					return ((CellFormat)host).GetFillFormat();
				case AnnotationSlot.Connector:
					return ((ConnectorHost)host).GetArea();
				case AnnotationSlot.Cell:
					if (IsExcludedKind((Cell)host))
						return null;
					return ((Cell)host).GetArea();
				case AnnotationSlot.Binding:
					return ((BindingHost)host).GetDataBinding();
				case AnnotationSlot.Line:
					return (AxisLabelStyle)host;
				case AnnotationSlot.Font:
					return ((FontInfo2)host).GetArea();
				default:
					return null;
			}
		}

		/// <summary>
		/// Area and AreaAlt hosts are themselves the result, and the Line slot calls the same
		/// GetLine as the target side. The Axis slot maps to the plain gridlines, while
		/// MajorGridlines and MinorGridlines reach the specific ones, all on an Axis host.
		/// </summary>
		internal AreaFormatSource GetTextRangeSource()
		{
			switch (slot)
			{
				case AnnotationSlot.Axis:
					return ((Axis)host).GridlinesInternal();
				case AnnotationSlot.MajorGridlines:
					return ((Axis)host).MajorGridlinesInternal();
				case AnnotationSlot.MinorGridlines:
					return ((Axis)host).MinorGridlinesInternal();
				case AnnotationSlot.DataTable:
					return ((ChartDataTable)host).PeekTableSettings();
				case AnnotationSlot.CellFormat:
					return ((CellFormat)host).PeekTextFormat();
				case AnnotationSlot.Connector:
					return ((ConnectorHost)host).PeekLine();
				case AnnotationSlot.Area:
					return (AreaFormatSource)host;
				case AnnotationSlot.AreaAlt:
					return (AreaFormatSource)host;
				case AnnotationSlot.Cell:
					return ((Cell)host).PeekLine();
				case AnnotationSlot.Binding:
					return ((BindingHost)host).PeekViewBinding();
				case AnnotationSlot.Line:
					return ((LineInfo)host).GetLine();
				case AnnotationSlot.Font:
					return ((FontInfo2)host).PeekLine();
				case AnnotationSlot.ShapeOutline:
					return ((ShapeModel)host).PeekOutline();
				case AnnotationSlot.ShapeBorder:
					return ((ShapeModel)host).PeekBorder();
				case AnnotationSlot.ShapeShadow:
					return ((ShapeModel)host).PeekShadow();
				case AnnotationSlot.ShapeGlow:
					return ((ShapeModel)host).PeekGlow();
				case AnnotationSlot.CellAlt:
					return ((Cell)host).PeekAltLine();
				default:
					return null;
			}
		}

		internal AreaFormatSource GetTextRangeTarget()
		{
			switch (slot)
			{
				case AnnotationSlot.Axis:
					return ((Axis)host).Gridlines;
				case AnnotationSlot.MajorGridlines:
					return ((Axis)host).MajorGridlines;
				case AnnotationSlot.MinorGridlines:
					return ((Axis)host).MinorGridlines;
				case AnnotationSlot.DataTable:
					return ((ChartDataTable)host).GetTableSettings();
				case AnnotationSlot.CellFormat:
					return ((CellFormat)host).GetTextFormat();
				case AnnotationSlot.Connector:
					return ((ConnectorHost)host).GetLine();
				case AnnotationSlot.Area:
					return (AreaFormatSource)host;
				case AnnotationSlot.AreaAlt:
					return (AreaFormatSource)host;
				case AnnotationSlot.Cell:
					return ((Cell)host).GetLine();
				case AnnotationSlot.Binding:
					return ((BindingHost)host).GetViewBinding();
				case AnnotationSlot.Line:
					return ((LineInfo)host).GetLine();
				case AnnotationSlot.Font:
					return ((FontInfo2)host).GetLine();
				case AnnotationSlot.ShapeOutline:
					return ((ShapeModel)host).Outline;
				case AnnotationSlot.ShapeBorder:
					return ((ShapeModel)host).Border;
				case AnnotationSlot.ShapeShadow:
					return ((ShapeModel)host).Shadow;
				case AnnotationSlot.ShapeGlow:
					return ((ShapeModel)host).Glow;
				case AnnotationSlot.CellAlt:
					return ((Cell)host).GetAltLine();
				default:
					return null;
			}
		}

		/// <summary>
		/// Creates the state and the line when missing. The new line has no content, so HasLine
		/// stays false until a weight or brush is set.
		/// </summary>
		public LineFormat LineSettings()
		{
			return EnsureState().EnsureLine();
		}

		/// <summary>
		/// Does nothing when no state exists, so it never creates one.
		/// </summary>
		public void ClearLine()
		{
			if (state != null)
				state.SetLine(null);
		}

		public bool HasLine()
		{
			if (state != null && state.GetLine() != null && state.GetLine().HasContent())
				return true;

			return false;
		}

		public PageSettings EnsureAdjustments()
		{
			if (adjustments == null)
				adjustments = new PageSettings(this);

			return adjustments;
		}

		public bool HasEffectsAndTextFrame()
		{
			if (effects != null && textFrame != null)
				return true;

			return false;
		}

		/// <summary>
		/// Clears both the effects and the text frame, the pair HasEffectsAndTextFrame tests.
		/// </summary>
		public void ResetEffects()
		{
			effects = null;
			textFrame = null;
		}

		/// <summary>
		/// Returns 0 without creating a state when none exists; otherwise it returns Amount
		/// converted through GetScaledAmount.
		/// </summary>
		public double GetOpacity()
		{
			if (state == null)
				return 0d;

			return EnsureState().GetScaledAmount();
		}

		public void SetOpacity(double value)
		{
			EnsureState().SetScaledAmount(value);
		}

		public ShapeStyle EnsureLayout()
		{
			if (layout == null)
				layout = new ShapeStyle(this);

			return layout;
		}

		/// <summary>
		/// Drops shadow, fill and glow but leaves line, visibility, color and Amount, and it does
		/// not create a state.
		/// </summary>
		public void ResetStateFormats()
		{
			if (state != null)
				state.ClearEffectsAndFill();
		}

		/// <summary>
		/// True when either part exists, whatever its content; glow is not considered.
		/// </summary>
		public bool HasFillOrShadow()
		{
			if (state == null)
				return false;

			FillFormat fill = state.GetFill();
			ShadowFormat shadow = state.GetShadow();

			if (fill == null && shadow == null)
				return false;

			return true;
		}
	}
}
