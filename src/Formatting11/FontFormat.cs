/*
 * Exposes settings of an owner drawing object through its layout's property table. These are two
 * flag bits of property 191 and four integer properties, 129 to 132, stored in EmuPerPoint-scaled
 * units. Each double getter divides the stored integer by EmuPerPoint. Each setter multiplies back
 * and adds 0.5 before truncating, so non-negative values round to the nearest unit. Nothing is
 * cached: every call reads or writes the owner's table directly.
 */
using System.Windows.Forms;

namespace Formatting11
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public class FontFormat
	{
		private bwf.DrawingObject owner;

		internal FontFormat(bwf.DrawingObject owner)
		{
			this.owner = owner;
		}

		internal PropertyBags.PropertyTable GetFontStore()
		{
			return owner.GetLayout().ComplexData;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public bool IsBold()
		{
			// A flag that has never been set reads as false.
			return GetFontStore().GetFlag(191, 1, false);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetBold(bool value)
		{
			// Of the setters here, only this one marks the owner dirty, with flag 0x80, and it
			// does so before writing the bit.
			owner.MarkDirty((cax.DirtyFlags)0x80);

			GetFontStore().SetFlag(191, 1, value);
		}

		// The pair after GetFontStore in declaration order: the note's IsLocked/SetLocked reads and
		// writes this flag (bit 1 of property 191, the fit-shape-to-text bit).

		[System.Runtime.CompilerServices.SpecialName]
		public bool IsItalic()
		{
			return GetFontStore().GetFlag(191, 3, false);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetItalic(bool value)
		{
			GetFontStore().SetFlag(191, 3, value);
		}

		internal int GetLeftUnits()
		{
			// When unset, this reads as 7.2 points after GetLeft's division, the same default as
			// property 131. Properties 130 and 132 default to 3.6 points instead.
			return GetFontStore().GetInt(129, (int)(7.2 * DateSystem.DateConstants.EmuPerPoint + 0.5));
		}

		internal void SetLeftUnits(int value)
		{
			// Writes the raw integer with property type 0 and skips the point conversion.
			GetFontStore().SetEntry(129, (azs.PropertyType)0, value);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public double GetLeft()
		{
			return ((double)GetLeftUnits()) / DateSystem.DateConstants.EmuPerPoint;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetLeft(double value)
		{
			// For example, SetLeft(7.2) stores (int)(7.2 * EmuPerPoint + 0.5). That is the same
			// integer as the unset default, so GetLeft afterwards returns the default value.
			SetLeftUnits((int)(value * DateSystem.DateConstants.EmuPerPoint + 0.5));
		}

		internal int GetTopUnits()
		{
			return GetFontStore().GetInt(131, (int)(7.2 * DateSystem.DateConstants.EmuPerPoint + 0.5));
		}

		internal void SetTopUnits(int value)
		{
			GetFontStore().SetEntry(131, (azs.PropertyType)0, value);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public double GetTop()
		{
			return ((double)GetTopUnits()) / DateSystem.DateConstants.EmuPerPoint;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetTop(double value)
		{
			SetTopUnits((int)(value * DateSystem.DateConstants.EmuPerPoint + 0.5));
		}

		internal int GetWidthUnits()
		{
			return GetFontStore().GetInt(130, (int)(3.6 * DateSystem.DateConstants.EmuPerPoint + 0.5));
		}

		internal void SetWidthUnits(int value)
		{
			GetFontStore().SetEntry(130, (azs.PropertyType)0, value);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public double GetWidth()
		{
			return ((double)GetWidthUnits()) / DateSystem.DateConstants.EmuPerPoint;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetWidth(double value)
		{
			SetWidthUnits((int)(value * DateSystem.DateConstants.EmuPerPoint + 0.5));
		}

		internal int GetHeightUnits()
		{
			return GetFontStore().GetInt(132, (int)(3.6 * DateSystem.DateConstants.EmuPerPoint + 0.5));
		}

		internal void SetHeightUnits(int value)
		{
			GetFontStore().SetEntry(132, (azs.PropertyType)0, value);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public double GetHeight()
		{
			return ((double)GetHeightUnits()) / DateSystem.DateConstants.EmuPerPoint;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetHeight(double value)
		{
			SetHeightUnits((int)(value * DateSystem.DateConstants.EmuPerPoint + 0.5));
		}
	}
}
