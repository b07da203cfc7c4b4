/*
 * Holds the settings of one group owned by an ItemList, which cells in the owner's series
 * collection point to through GetGroup. The kind drives the rest. The kind-taking constructor and
 * the Kind setter run Refresh, which applies kind defaults and rebuilds or drops the EntityState
 * effect, and several flag properties read or write their field only for certain kinds. Format
 * objects are built on first access through their properties, while the Peek methods and the
 * OrNull accessors return what exists without creating anything. CopyFrom duplicates another
 * model's state into this one, building new sub-objects attached to this model's owner.
 */
using System;
using ae;
using App.Views;
using App.Windows;
using avz;
using bbp;
using Binding2;
using chw;
using ckw;
using Codes3;
using Collections7;
using Config2;
using Entities.State;
using Errors2;
using Formatting7;
using pi;
using ui;
using v;

namespace App.Shapes3
{
	internal class ShapeModel
	{
		private ItemList owner;
		internal byte[] Data;
		private EntityState effect;
		private ActionCode kind;
		private bool visible;
		private bool hasShadow;
		private AreaFormatSource shadow;
		private bool hasOutline;
		private AreaFormatSource outline;
		private bool hasBorder;
		private AreaFormatSource border;
		private bool hasGradient;
		private BindingHost gradientStart;
		private BindingHost gradientEnd;
		private bool isLocked;
		private int thickness;
		private int angle;
		private int offset;
		private int size;
		private DashStyleKind pattern;
		private bool autoScale;
		private double scale;
		private int spacing;
		private BoolKind color;
		private bool selected;
		private int radius;
		private bool isDirty;
		private bool enabled;
		private bool smooth;
		private AreaFormatSource glow;
		private ShapeFormat comment1;
		private ShapeFormat comment2;
		private ShapeFormat comment3;
		private ShapeFormat comment4;

		internal ItemList Owner
		{
			get { return owner; }
		}

		/// <summary>
		/// The shared defaults come first so that Refresh can override them per kind, e.g. radius
		/// 50 becomes 0 for Code44.
		/// </summary>
		internal ShapeModel(ItemList owner, ActionCode kind, bool visible)
		{
			thickness = 150;
			size = 75;
			autoScale = true;
			scale = 1d;
			spacing = 100;
			radius = 50;
			enabled = true;
			smooth = true;
			this.owner = owner;
			this.kind = kind;
			this.visible = visible;
			Refresh();
		}

		internal void Refresh()
		{
			UpdateKindDefaults();
			ResetEffect();
		}

		/// <summary>
		/// Only sets fields and never clears them, so changing kind from Code44 to Code7 keeps
		/// isLocked true and radius 0 and adds offset 100; Code46 and Code49 also switch the
		/// outline on.
		/// </summary>
		internal void UpdateKindDefaults()
		{
			switch (kind)
			{
				case ActionCode.Code35:
				case ActionCode.Code36:
					isLocked = true;
					return;
				case ActionCode.Code44:
				case ActionCode.Code45:
				case ActionCode.Code47:
				case ActionCode.Code48:
					isLocked = true;
					radius = 0;
					return;
				case ActionCode.Code46:
				case ActionCode.Code49:
					hasOutline = true;
					isLocked = true;
					radius = 0;
					return;
				case ActionCode.Code7:
				case ActionCode.Code8:
				case ActionCode.Code10:
				case ActionCode.Code11:
				case ActionCode.Code15:
				case ActionCode.Code16:
				case ActionCode.Code19:
				case ActionCode.Code20:
				case ActionCode.Code22:
				case ActionCode.Code23:
				case ActionCode.Code25:
				case ActionCode.Code26:
				case ActionCode.Code29:
				case ActionCode.Code30:
				case ActionCode.Code32:
				case ActionCode.Code33:
				case ActionCode.Code51:
				case ActionCode.Code52:
				case ActionCode.Code54:
				case ActionCode.Code55:
					offset = 100;
					return;
				default:
					return;
			}
		}

		internal EntityState Effect
		{
			get { return effect; }
			set { effect = value; }
		}

		internal EntityState GetEffect()
		{
			return effect;
		}

		/// <summary>
		/// Each call replaces the effect, so state held by an earlier EntityState is lost when Kind
		/// changes; kinds outside the list leave no effect, and the OrNull accessors then return
		/// null.
		/// </summary>
		private void ResetEffect()
		{
			switch (kind)
			{
				case ActionCode.Code13:
				case ActionCode.Code21:
				case ActionCode.Code22:
				case ActionCode.Code23:
				case ActionCode.Code24:
				case ActionCode.Code25:
				case ActionCode.Code26:
				case ActionCode.Code27:
				case ActionCode.Code28:
				case ActionCode.Code29:
				case ActionCode.Code30:
				case ActionCode.Code31:
				case ActionCode.Code32:
				case ActionCode.Code33:
				case ActionCode.Code34:
				case ActionCode.Code36:
				case ActionCode.Code37:
				case ActionCode.Code38:
				case ActionCode.Code39:
				case ActionCode.Code44:
				case ActionCode.Code46:
				case ActionCode.Code47:
				case ActionCode.Code48:
				case ActionCode.Code49:
				case ActionCode.Code50:
				case ActionCode.Code51:
				case ActionCode.Code52:
				case ActionCode.Code53:
				case ActionCode.Code54:
				case ActionCode.Code55:
				case ActionCode.Code56:
				case ActionCode.Code57:
				case ActionCode.Code60:
				case ActionCode.Code61:
				case ActionCode.Code62:
				case ActionCode.Code64:
					effect = new EntityState(this);
					effect.ApplyActionState();
					return;
				default:
					effect = null;
					return;
			}
		}

		/// <summary>
		/// Leaves kind at its default and effect null and skips Refresh; such a model gets its kind
		/// and effect later, for example from CopyFrom.
		/// </summary>
		internal ShapeModel(ItemList owner)
		{
			thickness = 150;
			size = 75;
			autoScale = true;
			scale = 1d;
			spacing = 100;
			radius = 50;
			enabled = true;
			smooth = true;
			this.owner = owner;
		}

		/// <summary>
		/// Sub-objects are rebuilt against this model's owner, each only when its flag is set and
		/// the source has one; otherwise whatever this model already holds is kept, not cleared.
		/// Comment slots are copied regardless of flags, and an existing effect is reused rather
		/// than replaced.
		/// </summary>
		internal void CopyFrom(ShapeModel source)
		{
			kind = source.kind;
			visible = source.visible;
			angle = source.angle;
			thickness = source.thickness;
			isLocked = source.isLocked;
			offset = source.offset;
			radius = source.radius;
			isDirty = source.isDirty;
			hasBorder = source.hasBorder;
			enabled = source.enabled;
			selected = source.selected;
			spacing = source.spacing;
			autoScale = source.autoScale;
			size = source.size;
			color = source.color;
			pattern = source.pattern;
			scale = source.scale;
			// hasBorder was taken from the source just above, so the source's flag decides whether
			// the border is copied.
			if (hasBorder && source.border != null)
			{
				border = new AreaFormatSource(owner.GetOwner(), this);
				border.rxh(source.border);
			}
			hasShadow = source.hasShadow;
			if (hasShadow && source.shadow != null)
			{
				shadow = new AreaFormatSource(owner.GetOwner(), this);
				shadow.rxh(source.shadow);
			}
			hasOutline = source.hasOutline;
			if (hasOutline && source.outline != null)
			{
				outline = new AreaFormatSource(owner.GetOwner(), this);
				outline.rxh(source.outline);
			}
			smooth = source.smooth;
			// The glow follows the smooth flag rather than a flag of its own.
			if (smooth && source.glow != null)
			{
				glow = new AreaFormatSource(owner.GetOwner(), this);
				glow.rxh(source.glow);
			}
			hasGradient = source.hasGradient;
			if (hasGradient)
			{
				if (source.gradientStart != null)
				{
					gradientStart = new BindingHost(owner.GetOwner());
					gradientStart.MergeFrom(source.gradientStart);
				}
				if (source.gradientEnd != null)
				{
					gradientEnd = new BindingHost(owner.GetOwner());
					gradientEnd.MergeFrom(source.gradientEnd);
				}
			}
			if (source.effect != null)
			{
				if (effect == null)
				{
					effect = new EntityState(this);
				}
				effect.CopyFrom(source.effect);
			}
			if (source.comment1 != null)
			{
				comment1 = new ShapeFormat(owner.GetOwner(), this, AnnotationSlot.Comment1);
				comment1.CopyFrom(source.comment1);
			}
			if (source.comment2 != null)
			{
				comment2 = new ShapeFormat(owner.GetOwner(), this, AnnotationSlot.Comment2);
				comment2.CopyFrom(source.comment2);
			}
			if (source.comment3 != null)
			{
				comment3 = new ShapeFormat(owner.GetOwner(), this, AnnotationSlot.Comment3);
				comment3.CopyFrom(source.comment3);
			}
			if (source.comment4 != null)
			{
				comment4 = new ShapeFormat(owner.GetOwner(), this, AnnotationSlot.Comment4);
				comment4.CopyFrom(source.comment4);
			}
		}

		/// <summary>
		/// These read parts of the effect without ever creating an effect.
		/// </summary>
		internal CellFormat GetFillOrNull()
		{
			if (effect == null)
			{
				return null;
			}
			return effect.PeekInventory();
		}

		internal AreaFormatSource GetShadowOrNull()
		{
			if (effect == null)
			{
				return null;
			}
			return effect.PeekAppearance();
		}

		internal AxisLabelStyle GetOutlineOrNull()
		{
			if (effect == null)
			{
				return null;
			}
			return effect.PeekModel();
		}

		internal ColumnCursor GetGlowOrNull()
		{
			if (effect == null)
			{
				return null;
			}
			return effect.PeekMovement();
		}

		// The same group defaults under the names the series record writer uses.
		internal EntityState GetState() => GetEffect();

		internal AreaFormatSource GetAreaFormat() => GetShadowOrNull();

		internal AxisLabelStyle GetLabelStyle() => GetOutlineOrNull();

		internal CellFormat GetCellFormat() => GetFillOrNull();

		internal ColumnCursor GetCursor() => GetGlowOrNull();

		// The list, the kind and the area default under the names the chart writers use.
		internal ItemList GetOwner() => owner;

		internal ActionCode GetKind() => kind;

		internal ActionCode Kind
		{
			get { return kind; }
			set
			{
				if (kind == value)
				{
					return;
				}
				kind = value;
				Refresh();
			}
		}

		/// <summary>
		/// Bypasses Refresh, so the defaults and effect of the previous kind stay as they were.
		/// </summary>
		internal void SetKindRaw(ActionCode value)
		{
			kind = value;
		}

		/// <summary>
		/// Compares by reference, so a distinct model with equal settings does not match; a model
		/// absent from its owner throws FormulaException.
		/// </summary>
		internal int IndexInOwner
		{
			get
			{
				for (int index = 0; index < owner.Count; index++)
				{
					if (ReferenceEquals(this, owner.GetAt(index)))
					{
						return index;
					}
				}
				throw new FormulaException(default(ErrorCode), FeatureFlags.atbh(182390));
			}
		}

		/// <summary>
		/// Counts cells in the owner's series collection whose group is this very instance,
		/// compared by reference.
		/// </summary>
		internal int CountReferences
		{
			get
			{
				int count = 0;
				foreach (Cell cell in owner.GetOwner().GetSeriesCollection())
				{
					if (ReferenceEquals(cell.GetGroup(), this))
					{
						count++;
					}
				}
				return count;
			}
		}

		public bool Visible
		{
			get { return visible; }
			set { visible = value; }
		}

		/// <summary>
		/// For kinds rejected by IsInRange37To43, the getter reports false and the setter is
		/// ignored, but the stored field survives, so switching back to an accepted kind brings the
		/// old value back.
		/// </summary>
		public bool HasShadow
		{
			get
			{
				if (WindowCollection.IsInRange37To43(kind))
				{
					return hasShadow;
				}
				return false;
			}
			set
			{
				if (WindowCollection.IsInRange37To43(kind))
				{
					hasShadow = value;
				}
			}
		}

		/// <summary>
		/// Writes the field without the kind check the HasShadow setter applies.
		/// </summary>
		internal void SetHasShadowRaw(bool value)
		{
			hasShadow = value;
		}

		/// <summary>
		/// Created on first read; PeekShadow tests for a shadow without creating one.
		/// </summary>
		public AreaFormatSource Shadow
		{
			get
			{
				if (shadow == null)
				{
					shadow = new AreaFormatSource(owner.GetOwner(), this);
				}
				return shadow;
			}
		}

		/// <summary>
		/// Only Code7, Code8, Code15, Code16, Code46 and Code49 expose the stored flag; for other
		/// kinds reads give false and writes are dropped.
		/// </summary>
		public bool HasOutline
		{
			get
			{
				switch (kind)
				{
					case ActionCode.Code7:
					case ActionCode.Code8:
					case ActionCode.Code15:
					case ActionCode.Code16:
					case ActionCode.Code46:
					case ActionCode.Code49:
						return hasOutline;
					default:
						return false;
				}
			}
			set
			{
				switch (kind)
				{
					case ActionCode.Code7:
					case ActionCode.Code8:
					case ActionCode.Code15:
					case ActionCode.Code16:
					case ActionCode.Code46:
					case ActionCode.Code49:
						hasOutline = value;
						return;
					default:
						return;
				}
			}
		}

		internal void SetOutlineRaw(bool value)
		{
			hasOutline = value;
		}

		public AreaFormatSource Outline
		{
			get
			{
				if (outline == null)
				{
					outline = new AreaFormatSource(owner.GetOwner(), this);
				}
				return outline;
			}
		}

		/// <summary>
		/// The flag counts when either range check accepts the kind; for any other kind it reads
		/// false and writes are dropped.
		/// </summary>
		public bool HasBorder
		{
			get
			{
				if (!WindowCollection.IsInRange37To43(kind) && !WindowCollection.IsInRange0To5(kind))
				{
					return false;
				}
				return hasBorder;
			}
			set
			{
				if (WindowCollection.IsInRange37To43(kind) || WindowCollection.IsInRange0To5(kind))
				{
					hasBorder = value;
				}
			}
		}

		internal void SetBorderRaw(bool value)
		{
			hasBorder = value;
		}

		public AreaFormatSource Border
		{
			get
			{
				if (border == null)
				{
					border = new AreaFormatSource(owner.GetOwner(), this);
				}
				return border;
			}
		}

		/// <summary>
		/// Same gate as HasShadow: outside IsInRange37To43 it reads false and writes are ignored.
		/// </summary>
		public bool HasGradient
		{
			get
			{
				if (!WindowCollection.IsInRange37To43(kind))
				{
					return false;
				}
				return hasGradient;
			}
			set
			{
				if (!WindowCollection.IsInRange37To43(kind))
				{
					return;
				}
				hasGradient = value;
			}
		}

		internal void SetGradientRaw(bool value)
		{
			hasGradient = value;
		}

		internal BindingHost GradientStart
		{
			get
			{
				if (gradientStart == null)
				{
					gradientStart = new BindingHost(owner.GetOwner());
				}
				return gradientStart;
			}
		}

		public BindingHost GradientEnd
		{
			get
			{
				if (gradientEnd == null)
				{
					gradientEnd = new BindingHost(owner.GetOwner());
				}
				return gradientEnd;
			}
		}

		internal BindingHost PeekGradientStart()
		{
			return gradientStart;
		}

		internal BindingHost PeekGradientEnd()
		{
			return gradientEnd;
		}

		public bool IsLocked
		{
			get { return isLocked; }
			set { isLocked = value; }
		}

		/// <summary>
		/// Accepts 0 to 500 inclusive; the default from the constructors is 150.
		/// </summary>
		public int Thickness
		{
			get { return thickness; }
			set
			{
				if (value < 0 || value > 500)
				{
					throw new ArgumentException(FeatureFlags.atbh(182464));
				}
				thickness = value;
			}
		}

		/// <summary>
		/// Accepts 0 to 360 inclusive, so both 0 and 360 are allowed.
		/// </summary>
		public int Angle
		{
			get { return angle; }
			set
			{
				if (value < 0 || value > 360)
				{
					throw new ArgumentException(FeatureFlags.atbh(182556));
				}
				angle = value;
			}
		}

		/// <summary>
		/// Accepts -100 to 100 inclusive; unlike Thickness and Angle, an out-of-range value throws
		/// FormulaException.
		/// </summary>
		public int Offset
		{
			get { return offset; }
			set
			{
				if (value < -100 || value > 100)
				{
					throw new FormulaException(default(ErrorCode), FeatureFlags.atbh(182648));
				}
				offset = value;
			}
		}

		/// <summary>
		/// Accepts 5 to 200 inclusive; the default is 75.
		/// </summary>
		public int Size
		{
			get { return size; }
			set
			{
				if (value < 5 || value > 200)
				{
					throw new FormulaException(default(ErrorCode), FeatureFlags.atbh(182752));
				}
				size = value;
			}
		}

		public DashStyleKind Pattern
		{
			get { return pattern; }
			set { pattern = value; }
		}

		/// <summary>
		/// Setting any value, even the default 1, turns autoScale off; only SetAutoScale turns it
		/// back on.
		/// </summary>
		public double Scale
		{
			get { return scale; }
			set
			{
				scale = value;
				autoScale = false;
			}
		}

		internal bool AutoScale
		{
			get { return autoScale; }
		}

		internal void SetAutoScale(bool value)
		{
			autoScale = value;
		}

		/// <summary>
		/// Accepts 0 to 300 inclusive; the default is 100.
		/// </summary>
		public int Spacing
		{
			get { return spacing; }
			set
			{
				if (value < 0 || value > 300)
				{
					throw new ArgumentException(FeatureFlags.atbh(182892));
				}
				spacing = value;
			}
		}

		public BoolKind Color
		{
			get { return color; }
			set { color = value; }
		}

		public bool Selected
		{
			get { return selected; }
			set { selected = value; }
		}

		/// <summary>
		/// 0 is accepted on its own; any other value must lie in 10 to 90, so 5 or 95 throw.
		/// </summary>
		public int Radius
		{
			get { return radius; }
			set
			{
				if (value != 0 && (value < 10 || value > 90))
				{
					throw new FormulaException(default(ErrorCode), FeatureFlags.atbh(183000));
				}
				radius = value;
			}
		}

		internal bool IsDirty
		{
			get { return isDirty; }
		}

		internal void SetDirty(bool value)
		{
			isDirty = value;
		}

		public bool Enabled
		{
			get { return enabled; }
			set { enabled = value; }
		}

		internal bool Smooth
		{
			get { return smooth; }
			set { smooth = value; }
		}

		internal AreaFormatSource Glow
		{
			get
			{
				if (glow == null)
				{
					glow = new AreaFormatSource(owner.GetOwner(), this);
				}
				return glow;
			}
		}

		internal AreaFormatSource PeekGlow()
		{
			return glow;
		}

		internal AreaFormatSource PeekBorder()
		{
			return border;
		}

		internal AreaFormatSource PeekShadow()
		{
			return shadow;
		}

		internal AreaFormatSource PeekOutline()
		{
			return outline;
		}

		/// <summary>
		/// Each comment slot is built on first read with its own AnnotationSlot, tied to this model
		/// and to the owner's owner.
		/// </summary>
		internal ShapeFormat Comment1
		{
			get
			{
				if (comment1 == null)
				{
					comment1 = new ShapeFormat(owner.GetOwner(), this, AnnotationSlot.Comment1);
				}
				return comment1;
			}
		}

		internal ShapeFormat Comment2
		{
			get
			{
				if (comment2 == null)
				{
					comment2 = new ShapeFormat(owner.GetOwner(), this, AnnotationSlot.Comment2);
				}
				return comment2;
			}
		}

		internal ShapeFormat Comment3
		{
			get
			{
				if (comment3 == null)
				{
					comment3 = new ShapeFormat(owner.GetOwner(), this, AnnotationSlot.Comment3);
				}
				return comment3;
			}
		}

		internal ShapeFormat Comment4
		{
			get
			{
				if (comment4 == null)
				{
					comment4 = new ShapeFormat(owner.GetOwner(), this, AnnotationSlot.Comment4);
				}
				return comment4;
			}
		}
	}
}
