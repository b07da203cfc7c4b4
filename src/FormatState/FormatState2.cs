/*
 * Keeps the per-shape formatting parts (visibility, line, shadow, fill, glow and color
 * adjustments) plus one scaled amount. Each part is created lazily by an Ensure method and read
 * without creation by a Get method. FormatState2 passes itself to the line, shadow, fill and glow
 * objects, so each can reach the workbook through GetShapeHost when it builds a brush. The effect
 * set groups reflection, 3-D and gradient data in the same lazy way, with integer offset triples
 * underneath. The CopyFrom methods rebuild each non-null sub-object rather than sharing it, but
 * the elements of copied ArrayLists stay shared by reference.
 */
using Config2;
namespace FormatState
{
	using Formatting7;
	using Metadata7;
	using Visibility;
	using Lines;
	using Shadows;
	using Fills2;
	using Glows;
	using Colors4;
	using DateSystem;

	/// <summary>
	/// Owned by one ShapeFormat. A null part means that kind of formatting is absent, and IsEmpty,
	/// ShapeFormat.HasFill and ShapeFormat.HasLine rely on that.
	/// </summary>
	internal class FormatState2
	{
		private ShapeFormat owner;
		private VisibilityFormat visibility;
		private LineFormat line;
		private ShadowFormat shadow;
		private FillFormat fill;
		private GlowFormat glow;
		private ColorFormat colorFormat;
		/// <summary>
		/// Kept as an integer count of the units that DateConstants.EmuPerPoint measures per point.
		/// ShapeFormat exposes it as its opacity through GetScaledAmount and SetScaledAmount.
		/// </summary>
		internal int Amount;

		internal FormatState2(ShapeFormat owner)
		{
			this.owner = owner;
		}

		/// <summary>
		/// Returns true only when no part object exists and Amount is zero. A line is the
		/// exception: it counts as absent while it has no content, meaning zero weight and no
		/// brush. So a line made by EnsureLine and never set leaves the state empty, while an
		/// untouched fill, shadow, glow, visibility or color object does not.
		/// </summary>
		internal bool IsEmpty()
		{
			if (visibility == null && shadow == null && fill == null && glow == null && colorFormat == null && Amount == 0)
				if (line == null || !line.HasContent())
					return true;

			return false;
		}

		/// <summary>
		/// Sub-formats call this to get the workbook their new BoundsData brushes are bound to. It
		/// relies on owner being set, as the constructor does.
		/// </summary>
		internal Workbook2 GetShapeHost()
		{
			return owner.GetShapeHost();
		}

		/// <summary>
		/// The Ensure methods create the part on the first call and return that same instance
		/// afterwards. The Get methods return null when the part was never created, so callers use
		/// Get to test presence without side effects.
		/// </summary>
		internal VisibilityFormat EnsureVisibility()
		{
			if (visibility == null)
				visibility = new VisibilityFormat();

			return visibility;
		}

		internal VisibilityFormat GetVisibility()
		{
			return visibility;
		}

		internal LineFormat EnsureLine()
		{
			if (line == null)
				line = new LineFormat(this);

			return line;
		}

		/// <summary>
		/// Replaces the line outright, and ShapeFormat.ClearLine passes null here to drop it. A
		/// LineFormat passed in keeps the owner it was built with.
		/// </summary>
		internal void SetLine(LineFormat value)
		{
			line = value;
		}

		internal LineFormat GetLine()
		{
			return line;
		}

		/// <summary>
		/// Drops shadow, fill and glow only; visibility, line, color adjustments and Amount
		/// survive. ShapeFormat.SetFillVisible calls this before building a fill, so turning the
		/// fill on or off also removes any shadow and glow.
		/// </summary>
		internal void ClearEffectsAndFill()
		{
			shadow = null;
			fill = null;
			glow = null;
		}

		internal ShadowFormat EnsureShadow()
		{
			if (shadow == null)
				shadow = new ShadowFormat(this);

			return shadow;
		}

		internal ShadowFormat GetShadow()
		{
			return shadow;
		}

		internal FillFormat EnsureFill()
		{
			if (fill == null)
				fill = new FillFormat(this);

			return fill;
		}

		internal FillFormat GetFill()
		{
			return fill;
		}

		internal GlowFormat EnsureGlow()
		{
			if (glow == null)
				glow = new GlowFormat(this);

			return glow;
		}

		internal GlowFormat GetGlow()
		{
			return glow;
		}

		internal ColorFormat EnsureColorFormat()
		{
			if (colorFormat == null)
				colorFormat = new ColorFormat();

			return colorFormat;
		}

		internal ColorFormat GetColorFormat()
		{
			return colorFormat;
		}

		public double GetScaledAmount()
		{
			return Amount / DateConstants.EmuPerPoint;
		}

		/// <summary>
		/// Multiplies by EmuPerPoint and casts to int, which truncates toward zero, so any
		/// fractional part of the product is lost before it is stored.
		/// </summary>
		public void SetScaledAmount(double value)
		{
			Amount = (int)(value * DateConstants.EmuPerPoint);
		}

		/// <summary>
		/// When FeatureFlags reports the check disabled, nothing is copied and this state keeps its
		/// current contents. Otherwise each non-null part of source is rebuilt as a new object
		/// owned by this state and filled by its own CopyFrom, so later edits to one state do not
		/// reach the other. Parts that are null in source leave the matching part here as it was.
		/// Amount is always taken from source.
		/// </summary>
		internal void CopyFrom(FormatState2 source)
		{
			if (FeatureFlags.IsDisabled(19172))
				return;

			if (source.visibility != null)
			{
				visibility = new VisibilityFormat();
				visibility.CopyFrom(source.visibility);
			}

			if (source.line != null)
			{
				// The new line is built with this state as its owner, so its brush copy binds to
				// this state's workbook rather than the source's.
				line = new LineFormat(this);
				line.CopyFrom(source.line);
			}

			if (source.shadow != null)
			{
				shadow = new ShadowFormat(this);
				shadow.CopyFrom(source.shadow);
			}

			if (source.fill != null)
			{
				fill = new FillFormat(this);
				fill.CopyFrom(source.fill);
			}

			if (source.glow != null)
			{
				glow = new GlowFormat(this);
				glow.CopyFrom(source.glow);
			}

			if (source.colorFormat != null)
			{
				colorFormat = new ColorFormat();
				colorFormat.CopyFrom(source.colorFormat);
			}

			Amount = source.Amount;
		}
	}
}

namespace EffectSets
{
	using System.Collections;
	using Reflection;
	using ThreeD;
	using Gradients2;

	/// <summary>
	/// Created by ShapeFormat.EnsureEffects with that ShapeFormat as owner. Reflection, 3-D and
	/// gradient parts are each built on their first Ensure call.
	/// </summary>
	internal class EffectSet
	{
		private object owner;
		private ReflectionFormat reflection;
		private ThreeDFormat threeD;
		internal ArrayList Entries;
		private GradientSet gradients;

		internal EffectSet(object owner)
		{
			this.owner = owner;
		}

		internal ReflectionFormat EnsureReflection()
		{
			if (reflection == null)
				reflection = new ReflectionFormat();

			return reflection;
		}

		internal ThreeDFormat EnsureThreeD()
		{
			if (threeD == null)
				threeD = new ThreeDFormat();

			return threeD;
		}

		/// <summary>
		/// Returns null until EnsureGradients or CopyFrom has created a set.
		/// </summary>
		internal GradientSet GetGradients()
		{
			return gradients;
		}

		internal GradientSet EnsureGradients()
		{
			if (gradients == null)
				gradients = new GradientSet();

			return gradients;
		}

		/// <summary>
		/// Rebuilds gradients, 3-D and reflection from source when present and leaves the local
		/// ones unchanged otherwise. EnsureGradients here just returns the set assigned on the line
		/// above it.
		/// </summary>
		internal void CopyFrom(EffectSet source)
		{
			if (source.gradients != null)
			{
				gradients = new GradientSet();
				EnsureGradients().CopyFrom(source.gradients);
			}

			if (source.threeD != null)
			{
				threeD = new ThreeDFormat();
				threeD.CopyFrom(source.threeD);
			}

			if (source.reflection != null)
			{
				reflection = new ReflectionFormat();
				reflection.CopyFrom(source.reflection);
			}

			// Only the list is new: AddRange copies element references, so the entries themselves
			// stay shared with the source.
			if (source.Entries != null)
			{
				Entries = new ArrayList();
				Entries.AddRange(source.Entries);
			}
		}
	}
}

namespace Reflection
{
	using Offsets;
	using buq;

	/// <summary>
	/// Size starts at 100000 and blurType at BlurType.Default, while Start starts at zero and
	/// Offset at null.
	/// </summary>
	internal class ReflectionFormat
	{
		private BlurType blurType;
		internal int Size;
		internal int Start;
		internal OffsetFormat Offset;

		// The effect writer and the shape presets use these names for the fields above.
		internal int alsf { get { return Size; } set { Size = value; } }
		internal int alsg { get { return Start; } set { Start = value; } }
		internal OffsetFormat alsh { get { return Offset; } set { Offset = value; } }

		internal ReflectionFormat()
		{
			blurType = BlurType.Default;
			Size = 100000;
		}

		/// <summary>
		/// Offset is rebuilt only when the source has one; otherwise any existing local Offset
		/// stays.
		/// </summary>
		internal void CopyFrom(ReflectionFormat source)
		{
			blurType = source.blurType;
			Start = source.Start;
			Size = source.Size;

			if (source.Offset != null)
			{
				Offset = new OffsetFormat();
				Offset.CopyFrom(source.Offset);
			}
		}

		internal BlurType GetBlurType()
		{
			return blurType;
		}

		internal void SetBlurType(BlurType value)
		{
			blurType = value;
		}

		internal OffsetFormat EnsureOffset()
		{
			if (Offset == null)
				Offset = new OffsetFormat();

			return Offset;
		}
	}
}

namespace ThreeD
{
	using Offsets;
	using aif;
	using atr;

	/// <summary>
	/// Lighting and edge type are one stored value. GetEdgeType and SetEdgeType forward to the
	/// lighting accessors, so setting either one changes both.
	/// </summary>
	internal class ThreeDFormat
	{
		internal OffsetFormat Extrusion;
		private EdgeType lighting;
		private BevelStyle bevelStyle;

		internal ThreeDFormat()
		{
			bevelStyle = BevelStyle.Default;
			lighting = EdgeType.Default;
		}

		internal OffsetFormat EnsureExtrusion()
		{
			if (Extrusion == null)
				Extrusion = new OffsetFormat();

			return Extrusion;
		}

		internal EdgeType GetLighting()
		{
			return lighting;
		}

		internal void SetLighting(EdgeType value)
		{
			lighting = value;
		}

		internal EdgeType GetEdgeType()
		{
			return GetLighting();
		}

		internal void SetEdgeType(EdgeType value)
		{
			SetLighting(value);
		}

		/// <summary>
		/// The rotation triple, kept in Extrusion; created on first use.
		/// </summary>
		internal OffsetFormat GetRotation()
		{
			// Returns the very object EnsureExtrusion returns, so writing X, Y or Z through the
			// rotation also changes the extrusion, and CopyFrom carries both together.
			return EnsureExtrusion();
		}

		internal BevelStyle GetBevelStyle()
		{
			return bevelStyle;
		}

		internal void SetBevelStyle(BevelStyle value)
		{
			bevelStyle = value;
		}

		internal void CopyFrom(ThreeDFormat source)
		{
			lighting = source.lighting;
			bevelStyle = source.bevelStyle;

			if (source.Extrusion != null)
			{
				Extrusion = new OffsetFormat();
				Extrusion.CopyFrom(source.Extrusion);
			}
		}
	}
}

namespace Gradients2
{
	using System.Collections;

	/// <summary>
	/// Holds an optional list of stops and three optional offsets, all starting null. CopyFrom
	/// rebuilds each offset from the source but copies stop references into a new list.
	/// </summary>
	internal class GradientSet
	{
		internal ArrayList Stops;
		internal Offsets2.Offset Start;
		internal Offsets2.Offset Middle;
		internal Offsets2.Offset End;

		// The effect writer and the shape presets use these names for the fields above.
		internal Offsets2.Offset also { get { return Start; } set { Start = value; } }
		internal Offsets2.Offset alsp { get { return Middle; } set { Middle = value; } }
		internal Offsets2.Offset alsq { get { return End; } set { End = value; } }

		internal void CopyFrom(GradientSet source)
		{
			if (source.Stops != null)
			{
				Stops = new ArrayList();
				Stops.AddRange(source.Stops);
			}

			if (source.Start != null)
			{
				Start = new Offsets2.Offset();
				Start.CopyFrom(source.Start);
			}

			if (source.Middle != null)
			{
				Middle = new Offsets2.Offset();
				Middle.CopyFrom(source.Middle);
			}

			if (source.End != null)
			{
				End = new Offsets2.Offset();
				End.CopyFrom(source.End);
			}
		}
	}
}

namespace Offsets
{
	/// <summary>
	/// A plain integer triple that CopyFrom copies by value.
	/// </summary>
	internal class OffsetFormat
	{
		internal int X;
		internal int Y;
		internal int Z;

		// The effect writer and the shape presets use these names for the fields above.
		internal int alss { get { return X; } set { X = value; } }
		internal int alst { get { return Y; } set { Y = value; } }
		internal int alsu { get { return Z; } set { Z = value; } }
		/// <summary>
		/// Angle is another name for Z, the same storage as alsu, so writing through any of the
		/// three changes the others.
		/// </summary>
		internal int Angle { get { return Z; } set { Z = value; } }

		internal void CopyFrom(OffsetFormat source)
		{
			X = source.X;
			Y = source.Y;
			Z = source.Z;
		}
	}
}

namespace Visibility
{
	/// <summary>
	/// New instances are visible with Order 0, and CopyFrom takes both values.
	/// </summary>
	internal class VisibilityFormat
	{
		private bool visible;
		internal int Order;

		public VisibilityFormat()
		{
			visible = true;
		}

		internal bool IsVisible()
		{
			return visible;
		}

		internal void SetVisible(bool value)
		{
			visible = value;
		}

		internal void CopyFrom(VisibilityFormat source)
		{
			visible = source.visible;
			Order = source.Order;
		}
	}
}

namespace Lines
{
	using System;
	using FormatState;
	using DateSystem;
	using cgx;
	using ckt;
	using clr;
	using Codes3;
	using Errors2;

	/// <summary>
	/// Weight is held as integer units scaled by EmuPerPoint. Opacity is kept as a Transparency
	/// entry in a lazily created property bag.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class LineFormat
	{
		private FormatState2 owner;
		internal BoundsData Brush;
		private PropertyBag properties;
		internal int Weight;

		// The effect writer and the shape presets use these names for the fields above.
		internal int altc { get { return Weight; } set { Weight = value; } }

		internal LineFormat(FormatState2 owner)
		{
			this.owner = owner;
		}

		/// <summary>
		/// False only while Weight is zero and no brush is attached. Calling GetBrush, even just to
		/// read it, creates a brush and makes the line count as having content for HasLine and
		/// FormatState2.IsEmpty; PeekBrush avoids that.
		/// </summary>
		internal bool HasContent()
		{
			if (Weight == 0 && Brush == null)
				return false;

			return true;
		}

		public BoundsData GetBrush()
		{
			if (Brush == null)
				Brush = new BoundsData(owner.GetShapeHost());

			return Brush;
		}

		/// <summary>
		/// A null value is ignored, so the current brush stays. AssignBrush is the path that can
		/// set it to null.
		/// </summary>
		public void SetBrush(BoundsData value)
		{
			if (value == null)
				return;

			Brush = value;
		}

		internal BoundsData PeekBrush()
		{
			return Brush;
		}

		internal void AssignBrush(BoundsData value)
		{
			Brush = value;
		}

		internal PropertyBag EnsureProperties()
		{
			if (properties == null)
				properties = new PropertyBag();

			return properties;
		}

		/// <summary>
		/// Reading calls EnsureProperties, so even a read leaves an empty bag behind, and a later
		/// CopyFrom then rebuilds that bag. With no Transparency entry the result is 100.
		/// </summary>
		internal int GetTransparency()
		{
			object value = EnsureProperties().Get(ExtensionKey.Transparency);

			if (value != null)
				return (int)value;

			return 100;
		}

		/// <summary>
		/// Updates the entry when Find returns one and adds one otherwise, so repeated calls
		/// through this method do not add a second Transparency entry.
		/// </summary>
		internal void SetTransparency(int value)
		{
			PropertyEntry entry = EnsureProperties().Find(ExtensionKey.Transparency);

			if (entry == null)
			{
				EnsureProperties().Add(ExtensionKey.Transparency, value);
				return;
			}

			entry.Value = value;
		}

		/// <summary>
		/// Treats transparency as a fraction of 100000 and rounds to two places. For example, a
		/// stored 25000 gives 1 - 0.25 = 0.75, and the default 100 gives 0.999, which rounds to 1.
		/// </summary>
		public double GetOpacity()
		{
			return Math.Round(1d - GetTransparency() / 100000d, 2);
		}

		/// <summary>
		/// Values outside 0 to 1 throw a FormulaException with ErrorCode.InvalidArgument before
		/// anything is stored. Inside the range, 0.75 stores (int)(0.25 * 100000) = 25000, which
		/// GetOpacity turns back into 0.75.
		/// </summary>
		public void SetOpacity(double value)
		{
			if (value < 0d || value > 1d)
				throw new FormulaException(ErrorCode.InvalidArgument, FeatureFlags.GetText(465344));

			SetTransparency((int)((1d - value) * 100000d));
		}

		public double GetWeight()
		{
			return Weight / DateConstants.EmuPerPoint;
		}

		public void SetWeight(double value)
		{
			Weight = (int)(value * DateConstants.EmuPerPoint);
		}

		/// <summary>
		/// Only the brush's Color is copied, into a new brush bound to this line's owner workbook.
		/// When the source has no brush, the local brush is left in place. The property bag is
		/// rebuilt from the source or set to null, so a source without a bag clears the local
		/// transparency.
		/// </summary>
		internal void CopyFrom(LineFormat source)
		{
			if (source.Brush != null)
			{
				Brush = new BoundsData(owner.GetShapeHost());
				Brush.Color.CopyFrom(source.Brush.Color);
			}

			Weight = source.Weight;

			if (source.properties != null)
			{
				properties = new PropertyBag();
				properties.CopyFrom(source.properties);
				return;
			}

			properties = null;
		}
	}
}

namespace Shadows
{
	using FormatState;
	using DateSystem;
	using cgx;
	using ckt;
	using clr;

	/// <summary>
	/// Unlike LineFormat, the brush is not created on demand: GetBrush returns null until SetBrush
	/// or CopyFrom supplies one.
	/// </summary>
	internal class ShadowFormat
	{
		private FormatState2 owner;
		private BoundsData brush;
		private PropertyBag properties;
		internal int Distance;
		internal int Scale;
		internal int Blur;

		// The effect writer and the shape presets use these names for the fields above (blur radius, distance, direction).
		internal int altr { get { return Blur; } set { Blur = value; } }
		internal int altt { get { return Distance; } set { Distance = value; } }
		internal int alts { get { return Scale; } set { Scale = value; } }

		internal ShadowFormat(FormatState2 owner)
		{
			this.owner = owner;
		}

		internal BoundsData GetBrush()
		{
			return brush;
		}

		internal void SetBrush(BoundsData value)
		{
			brush = value;
		}

		internal PropertyBag EnsureProperties()
		{
			if (properties == null)
				properties = new PropertyBag();

			return properties;
		}

		/// <summary>
		/// Divides the stored entry by 1000 with integer division, so 45500 gives 45. When no entry
		/// exists it returns 100 unscaled, the same value GetTransparency gives.
		/// </summary>
		internal int GetTransparencyScaled()
		{
			object value = EnsureProperties().Get(ExtensionKey.Transparency);

			if (value != null)
				return (int)value / 1000;

			return 100;
		}

		internal int GetTransparency()
		{
			object value = EnsureProperties().Get(ExtensionKey.Transparency);

			if (value != null)
				return (int)value;

			return 100;
		}

		internal void SetTransparency(int value)
		{
			PropertyEntry entry = EnsureProperties().Find(ExtensionKey.Transparency);

			if (entry == null)
			{
				EnsureProperties().Add(ExtensionKey.Transparency, value);
				return;
			}

			entry.Value = value;
		}

		internal double GetDistance()
		{
			return Distance / DateConstants.EmuPerPoint;
		}

		internal void SetDistance(double value)
		{
			Distance = (int)(value * DateConstants.EmuPerPoint);
		}

		/// <summary>
		/// Both operands are cast to double, so the result keeps its fraction. The setter truncates
		/// toward zero when converting back with AngleUnitsPerDegree.
		/// </summary>
		internal double GetScale()
		{
			return (double)Scale / (double)DateConstants.AngleUnitsPerDegree;
		}

		internal void SetScale(double value)
		{
			Scale = (int)(value * DateConstants.AngleUnitsPerDegree);
		}

		internal double GetBlur()
		{
			return Blur / DateConstants.EmuPerPoint;
		}

		internal void SetBlur(double value)
		{
			Blur = (int)(value * DateConstants.EmuPerPoint);
		}

		/// <summary>
		/// Here a missing source brush clears the local one, and the property bag is likewise
		/// rebuilt or cleared. After the call, the shadow matches the source in brush presence,
		/// distance, scale, blur and properties.
		/// </summary>
		internal void CopyFrom(ShadowFormat source)
		{
			if (source.brush != null)
			{
				brush = new BoundsData(owner.GetShapeHost());
				brush.Color.CopyFrom(source.brush.Color);
			}
			else
				brush = null;

			Distance = source.Distance;
			Scale = source.Scale;
			Blur = source.Blur;

			if (source.properties != null)
			{
				properties = new PropertyBag();
				properties.CopyFrom(source.properties);
				return;
			}

			properties = null;
		}
	}
}

namespace Fills2
{
	using FormatState;
	using DateSystem;
	using brf;
	using cgx;
	using ckt;
	using clr;

	/// <summary>
	/// New fills start enabled with Alpha and Saturation at 100000, and every other value starts at
	/// zero or its default. Several fields have two access paths, the Get/Set methods and the
	/// aliased properties, and both read the same storage.
	/// </summary>
	internal class FillFormat
	{
		private FormatState2 owner;
		internal BoundsData Brush;
		internal PropertyBag Properties;
		internal int Opacity;
		internal AnchorPosition BlendMode;
		internal int Scale;
		internal int Offset;
		internal int Rotation;
		internal int Angle;
		internal bool Enabled;
		internal int Alpha;
		internal int Saturation;

		// The effect writer and the shape presets use these names for the fields above.
		internal int aluf { get { return Opacity; } set { Opacity = value; } }
		internal int alui { get { return Offset; } set { Offset = value; } }
		internal int alum { get { return Alpha; } set { Alpha = value; } }
		internal int alun { get { return Saturation; } set { Saturation = value; } }
		internal int aluk { get { return Angle; } set { Angle = value; } }
		internal AnchorPosition alug { get { return BlendMode; } set { BlendMode = value; } }
		internal bool alul { get { return Enabled; } set { Enabled = value; } }

		internal FillFormat(FormatState2 owner)
		{
			Enabled = true;
			Alpha = 100000;
			Saturation = 100000;
			this.owner = owner;
		}

		/// <summary>
		/// Skipped entirely when FeatureFlags reports the check disabled. Otherwise the brush is
		/// rebuilt from the source's Color or cleared, every numeric and flag field is copied, and
		/// the bag is rebuilt or cleared.
		/// </summary>
		internal void CopyFrom(FillFormat source)
		{
			if (FeatureFlags.IsDisabled(19176))
				return;

			if (source.Brush != null)
			{
				Brush = new BoundsData(owner.GetShapeHost());
				Brush.Color.CopyFrom(source.Brush.Color);
			}
			else
				Brush = null;

			Opacity = source.Opacity;
			Alpha = source.Alpha;
			Rotation = source.Rotation;
			BlendMode = source.BlendMode;
			Scale = source.Scale;
			Offset = source.Offset;
			Saturation = source.Saturation;
			Angle = source.Angle;
			Enabled = source.Enabled;

			if (source.Properties != null)
			{
				Properties = new PropertyBag();
				Properties.CopyFrom(source.Properties);
				return;
			}

			Properties = null;
		}

		internal BoundsData GetBrush()
		{
			return Brush;
		}

		internal void SetBrush(BoundsData value)
		{
			Brush = value;
		}

		internal PropertyBag EnsureProperties()
		{
			if (Properties == null)
				Properties = new PropertyBag();

			return Properties;
		}

		internal int GetTransparency()
		{
			object value = EnsureProperties().Get(ExtensionKey.Transparency);

			if (value != null)
				return (int)value;

			return 100;
		}

		internal void SetTransparency(int value)
		{
			PropertyEntry entry = EnsureProperties().Find(ExtensionKey.Transparency);

			if (entry == null)
			{
				EnsureProperties().Add(ExtensionKey.Transparency, value);
				return;
			}

			entry.Value = value;
		}

		/// <summary>
		/// This Opacity is scaled by EmuPerPoint like a length. LineFormat.GetOpacity instead
		/// derives a 0 to 1 fraction from transparency.
		/// </summary>
		internal double GetOpacity()
		{
			return Opacity / DateConstants.EmuPerPoint;
		}

		internal void SetOpacity(double value)
		{
			Opacity = (int)(value * DateConstants.EmuPerPoint);
		}

		internal AnchorPosition GetBlendMode()
		{
			return BlendMode;
		}

		internal void SetBlendMode(AnchorPosition value)
		{
			BlendMode = value;
		}

		internal double GetScale()
		{
			return (double)Scale / (double)DateConstants.AngleUnitsPerDegree;
		}

		internal void SetScale(double value)
		{
			Scale = (int)(value * DateConstants.AngleUnitsPerDegree);
		}

		internal double GetOffset()
		{
			return Offset / DateConstants.EmuPerPoint;
		}

		internal void SetOffset(double value)
		{
			Offset = (int)(value * DateConstants.EmuPerPoint);
		}

		internal int GetRotation()
		{
			return Rotation;
		}

		internal void SetRotation(int value)
		{
			Rotation = value;
		}

		internal int GetAngle()
		{
			return Angle;
		}

		internal void SetAngle(int value)
		{
			Angle = value;
		}

		/// <summary>
		/// There is no setter method; Enabled is changed through the field or the alul property.
		/// </summary>
		internal bool IsEnabled()
		{
			return Enabled;
		}

		internal int GetAlpha()
		{
			return Alpha;
		}

		internal void SetAlpha(int value)
		{
			Alpha = value;
		}

		internal int GetSaturation()
		{
			return Saturation;
		}

		internal void SetSaturation(int value)
		{
			Saturation = value;
		}
	}
}

namespace Glows
{
	using FormatState;
	using cgx;
	using clr;

	/// <summary>
	/// Transparency here is a plain field, separate from any Transparency entry the property bag
	/// may hold, and CopyFrom copies both.
	/// </summary>
	internal class GlowFormat
	{
		private FormatState2 owner;
		private BoundsData brush;
		private PropertyBag properties;
		internal string Name;
		internal int Radius;
		internal int Transparency;

		// The effect writer and the shape presets use these names for the fields above.
		internal string aluz { get { return Name; } set { Name = value; } }
		internal int alva { get { return Radius; } set { Radius = value; } }

		internal GlowFormat(FormatState2 owner)
		{
			this.owner = owner;
		}

		internal BoundsData GetBrush()
		{
			return brush;
		}

		internal void SetBrush(BoundsData value)
		{
			brush = value;
		}

		internal PropertyBag EnsureProperties()
		{
			if (properties == null)
				properties = new PropertyBag();

			return properties;
		}

		/// <summary>
		/// The brush is rebuilt only when the source has one and is otherwise left as is, while the
		/// property bag is always rebuilt or cleared. Name is copied as a string reference.
		/// </summary>
		internal void CopyFrom(GlowFormat source)
		{
			if (source.brush != null)
			{
				brush = new BoundsData(owner.GetShapeHost());
				brush.Color.CopyFrom(source.brush.Color);
			}

			Radius = source.Radius;
			Transparency = source.Transparency;
			Name = source.Name;

			if (source.properties != null)
			{
				properties = new PropertyBag();
				properties.CopyFrom(source.properties);
				return;
			}

			properties = null;
		}
	}
}

namespace Colors4
{
	using brf;

	/// <summary>
	/// New instances start enabled with Width and Height at 100000; all other values start at zero
	/// or their default.
	/// </summary>
	internal class ColorFormat
	{
		internal int Index;
		internal AnchorPosition BlendMode;
		internal double Brightness;
		internal double Contrast;
		internal int Tint;
		internal int Softness;
		internal double Saturation;
		internal double Gamma;
		internal double Shade;
		internal bool Enabled;
		internal int Level;
		internal int Offset;
		internal double Width;
		internal double Height;

		// The effect writer and the shape presets use these names for the fields above.
		internal int alvr { get { return Tint; } set { Tint = value; } }
		internal int alvk { get { return Offset; } set { Offset = value; } }
		internal double alvi { get { return Brightness; } set { Brightness = value; } }
		internal double alvm { get { return Saturation; } set { Saturation = value; } }
		internal double alvs { get { return Width; } set { Width = value; } }
		internal double alvo { get { return Shade; } set { Shade = value; } }
		internal bool alvp { get { return Enabled; } set { Enabled = value; } }

		public ColorFormat()
		{
			Enabled = true;
			Width = 100000d;
			Height = 100000d;
		}

		/// <summary>
		/// Skipped when FeatureFlags reports the check disabled; otherwise every field is copied by
		/// value.
		/// </summary>
		internal void CopyFrom(ColorFormat source)
		{
			if (FeatureFlags.IsDisabled(19180))
				return;

			Index = source.Index;
			Brightness = source.Brightness;
			Contrast = source.Contrast;
			Tint = source.Tint;
			Softness = source.Softness;
			Saturation = source.Saturation;
			Gamma = source.Gamma;
			Enabled = source.Enabled;
			BlendMode = source.BlendMode;
			Level = source.Level;
			Offset = source.Offset;
			Shade = source.Shade;
			Width = source.Width;
			Height = source.Height;
		}
	}
}
