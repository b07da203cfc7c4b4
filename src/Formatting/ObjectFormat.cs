/*
 * Reads and writes a drawing object's format settings (visibility, line style, fill, line colour,
 * cap style, transparency, width, alignment, anchoring) as numbered entries in the property table
 * of the object's layout. Getters fall back to defaults when an entry is absent, and several
 * setters first flag a DirtyFlags category on the object before writing. Enum values are
 * translated to and from stored integers, and storing 0 removes the entry. ObjectTable pairs a
 * drawing object with a given property table, reads integer entries from it and counts entries in
 * a fixed key range.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Drawing;
using bwf;
using bwq;
using cax;
using aqb;
using PropertyBags;
using sr;
using ls;
using Drawing;
using azv;
using azs;
using ni;
using akf;
using bty;
namespace Formatting
{

	[ComVisible(true)]
	public class ObjectFormat
	{

		// Members
		private DrawingObject _innerobject;

		/// <summary>
		/// Every member later reaches the property table through this object.
		/// </summary>
		internal ObjectFormat(DrawingObject o)
		{
			_innerobject = o;
		}

		/// <summary>
		/// Looks the table up through the layout on every call instead of caching it, so reads and
		/// writes always hit the layout's current table.
		/// </summary>
		internal PropertyTable Props()
		{
			return _innerobject.GetLayout().GetProperties();
		}

		// Member functions
		#region Member functions
		public bool GetVisible()
		{
			// This default only applies when key 0x1ff has no stored bit 3: objects of kind
			// rngScrollAsList or rngReading read as hidden, all others as visible.
			bool flag = true;
			if (_innerobject != null)
			{
				ItemKind layoutType = _innerobject.GetKind();
				if (layoutType == ItemKind.rngScrollAsList || layoutType == ItemKind.rngReading)
				{
					flag = false;
				}
			}
			return Props().GetFlag(0x1ff, 3, flag);
		}

		public void SetVisible(bool Value)
		{
			Props().SetFlag(0x1ff, 3, Value);
		}

		public ColorRef GetLineStyle()
		{
			// A missing entry reads as 0, and 0 or any unlisted number gives ColorRef.None.
			switch (Props().GetInt(0x1cd, 0))
			{
				case 0:
					return ColorRef.None;

				case 1:
					return ColorRef.Classic1;

				case 2:
					return ColorRef.Simple3;

				case 3:
					return ColorRef.Simple2;

				case 4:
					return ColorRef.Simple1;
			}
			return ColorRef.None;
		}

		public void SetLineStyle(ColorRef Value)
		{
			// The object is flagged dirty before the mapping, even when the new value ends up
			// removing the entry.
			_innerobject.MarkDirty(DirtyFlags.LineStyle);
			int num = 0;
			switch (Value)
			{
				case ColorRef.None:
					num = 0;
					break;

				case ColorRef.Simple1:
					num = 4;
					break;

				case ColorRef.Simple2:
					num = 3;
					break;

				case ColorRef.Simple3:
					num = 2;
					break;

				case ColorRef.Classic1:
					num = 1;
					break;
			}
			// None and any ColorRef not listed above leave num at 0, so the entry is dropped and
			// later reads fall back to None.
			if (num == 0)
			{
				Props().Remove(0x1cd);
			}
			else
			{
				Props().SetEntry(0x1cd, PropertyType.Int, num);
			}

		}

		internal bool IsFillOn()
		{
			return Props().IsVisibleColor(0x1c0);
		}

		public Color GetFillColor()
		{
			Color white = Props().GetColor(0x1c0, Color.Black);
			// An empty stored colour is reported as black rather than passed through.
			if (ColorHelper.IsEmpty(white))
			{
				white = Color.Black;
			}
			return white;
		}

		public void SetFillColor(Color Value)
		{
			_innerobject.MarkDirty(DirtyFlags.Fill);
			Props().SetEntry(0x1c0, PropertyType.Color, Value);
			// Setting a fill colour also switches the visibility flag on.
			SetVisible(true);
		}

		public Color GetLineColor()
		{
			return Props().GetColor(0x1c2, Color.White);
		}

		public void SetLineColor(Color Value)
		{
			Props().SetEntry(0x1c2, PropertyType.Color, Value);
		}

		public CapStyle GetCapStyle()
		{
			long num = 0;
			num = Props().GetInt(0x1ce, 0);
			// Stored 2 serves both FixedCenter and FixedRight; key 0x1d7 equal to 1 picks
			// FixedCenter. A missing entry reads 0 and gives FixedLeft, while an unknown number
			// gives Fixed.
			switch (num)
			{
				case 0:
					return CapStyle.FixedLeft;

				case 2:
					long num1 = Props().GetInt(0x1d7, 0);
					if (num1 == 1)
					{
						return CapStyle.FixedCenter;
					}
					return CapStyle.FixedRight;

				case 6:
					return CapStyle.Fixed;

				case 7:
					return CapStyle.AutofitFirst;

				case 8:
					return CapStyle.AutofitWindow;

				case 9:
					return CapStyle.TableOriginal;

				case 10:
					return CapStyle.AutofitContent;
			}
			return CapStyle.Fixed;
		}

		public void SetCapStyle(CapStyle Value)
		{
			// When Config2.FeatureFlags.atbg(0x2f4c) is true the call returns with nothing changed
			// or flagged dirty.
			if (Config2.FeatureFlags.atbg(0x2f4c))
			{
				return;
			}
			_innerobject.MarkDirty(DirtyFlags.CapStyle);
			int num = 0;
			// Clearing 0x1d7 first means only FixedCenter leaves it set; without this, switching
			// from FixedCenter to FixedRight would still read back as FixedCenter.
			Props().Remove(0x1d7);
			switch (Value)
			{
				case CapStyle.Fixed:
					num = 6;
					break;

				case CapStyle.AutofitWindow:
					num = 8;
					break;

				case CapStyle.AutofitContent:
					num = 10;
					break;

				case CapStyle.AutofitFirst:
					num = 7;
					break;

				case CapStyle.TableOriginal:
					num = 9;
					break;

				case CapStyle.FixedCenter:
					Props().SetEntry(0x1d7, PropertyType.Int, 1);
					num = 2;
					break;

				case CapStyle.FixedLeft:
					num = 0;
					break;

				case CapStyle.FixedRight:
					num = 2;
					break;
			}
			// FixedLeft removes the entry, which reads back as 0 and so as FixedLeft.
			if (num == 0)
			{
				Props().Remove(0x1ce);
			}
			else
			{
				Props().SetEntry(0x1ce, PropertyType.Int, num);
			}

		}

		public double GetTransparency()
		{
			// Transparency is the complement of the opacity at 0x1c1, whose default of 1 makes an
			// unset object 0 transparent; setting 0.25 stores 0.75.
			return (1d - ReadOpacity());
		}

		public void SetTransparency(double Value)
		{
			_innerobject.MarkDirty(DirtyFlags.Fill);
			WriteOpacity(1d - Value);
		}

		internal double ReadOpacity()
		{
			return Props().GetFloat(0x1c1, 1f);
		}

		internal void WriteOpacity(double Value)
		{
			// The value is narrowed to float before storing.
			Props().SetFloat(0x1c1, (float)Value);
		}

		// The picture element and the report renderer use these names as well.

		internal bool HasProperty(PropertyKey A_1)
		{
			return Props().Contains((ushort)A_1);
		}

		internal void NotifyChanged(BorderStyle2 RHS)
		{
		}

		public double GetWidth()
		{
			int num = 0x254d;
			// The raw default 0x254d (9549) is replaced only when the workbook reports a modern
			// layout and outline settings exist.
			if (_innerobject.GetWorkbook().GetWorkbook().IsModernLayout())
			{
				if (_innerobject.GetOutlineSettings() != null)
				{
					num = _innerobject.GetOutlineSettings().ComputeLineWidth(_innerobject);
				}
			}
			// The stored integer is divided by 12700, so the default 9549 reads as about 0.752.
			return (((float)(Props().GetInt(0x1cb, num)) / 12700f));
		}

		public void SetWidth(double Value)
		{
			_innerobject.MarkDirty(DirtyFlags.Width);
			// Adding 0.5 before truncation rounds to nearest for positive values: 1.5 gives
			// 19050.5, stored as 19050.
			Props().SetEntry(0x1cb, PropertyType.Int, ((int)(Value * 12700d + 0.5)));
		}

		internal AlignMode GetAlignH()
		{
			// These alignment, anchor and justify accessors cast the stored integer straight to
			// the enum, with 0 when absent and no range check.
			return (AlignMode)Props().GetInt(0x1d0, 0);
		}

		internal void SetAlignH(AlignMode Value)
		{
			Props().SetEntry(0x1d0, PropertyType.Int, ((int)Value));
		}

		internal AnchorKind GetAnchorFirst()
		{
			return (AnchorKind)Props().GetInt(0x1d2, 0);
		}

		internal void SetAnchorFirst(AnchorKind Value)
		{
			Props().SetEntry(0x1d2, PropertyType.Int, ((int)Value));
		}

		internal FillMode2 GetJustifyFirst()
		{
			return (FillMode2)Props().GetInt(0x1d3, 0);
		}

		internal void SetJustifyFirst(FillMode2 Value)
		{
			Props().SetEntry(0x1d3, PropertyType.Int, ((int)Value));
		}

		internal AlignMode GetAlignV()
		{
			return (AlignMode)Props().GetInt(0x1d1, 0);
		}

		internal void SetAlignV(AlignMode Value)
		{
			Props().SetEntry(0x1d1, PropertyType.Int, ((int)Value));
		}

		internal AnchorKind GetAnchorSecond()
		{
			return (AnchorKind)Props().GetInt(0x1d4, 0);
		}

		internal void SetAnchorSecond(AnchorKind Value)
		{
			Props().SetEntry(0x1d4, PropertyType.Int, ((int)Value));
		}

		internal FillMode2 GetJustifySecond()
		{
			return (FillMode2)Props().GetInt(0x1d5, 0);
		}

		internal void SetJustifySecond(FillMode2 Value)
		{
			Props().SetEntry(0x1d5, PropertyType.Int, ((int)Value));
		}
		#endregion
	}


}
namespace Handles4
{
	using System.Collections;
	using bwf;
	using aqb;
	using PropertyBags;

	internal class ObjectTable
	{

		// Members
		private DrawingObject _owner;

		private PropertyTable _innerobject;

		/// <summary>
		/// Created on first use by GetEntries; GetItems returns the same list.
		/// </summary>
		internal ArrayList Entries;

		internal ArrayList GetEntries()
		{
			if (Entries == null)
			{
				Entries = new ArrayList();
			}
			return Entries;
		}

		internal ArrayList GetItems()
		{
			return GetEntries();
		}

		internal ObjectTable(DrawingObject o, PropertyTable prm)
		{
			_innerobject = prm;
			_owner = o;
		}

		// Member functions
		#region Member functions
		internal PropertyTable GetPropertyBag()
		{
			return _innerobject;
		}

		internal int ReadValue(int Value)
		{
			// Keys are narrowed to ushort before lookup, and a missing entry reads as 0.
			return (int)GetPropertyBag().GetInt(((ushort)Value), 0);
		}

		internal int ReadProperty(PropertyKey Value)
		{
			return GetPropertyBag().GetInt(((ushort)Value), 0);
		}

		internal bool HasProperty(PropertyKey Value)
		{
			// Presence is judged by GetEntry returning a non-null entry.
			return GetPropertyBag().GetEntry(((ushort)Value)) != null;
		}

		internal bool HasValue(int Value)
		{
			return GetPropertyBag().GetEntry(((ushort)Value)) != null;
		}

		internal int CountSlots()
		{
			int num = 0;
			// Checks keys 327 through 335, nine in all, so the result is between 0 and 9.
			for (int i = 327; i < 336; i++)
			{
				if (GetPropertyBag().GetEntry(((ushort)i)) != null)
				{
					num++;
				}
			}
			return num;
		}
		#endregion
	}


}
