/*
 * Presents typed values from the primary property table of a drawing object's layout. Each getter
 * reads one fixed property id and falls back to its own default when the id is absent. The table
 * is fetched anew on every call, so values follow the shape's current state. Some values are
 * divided by DateConstants.EmuPerPoint, flags use GetFlag's marker-and-value pairs, and margins
 * use 16.16 fixed point.
 */
using System.Drawing;

using bwf;

using DateSystem;

using PropertyBags;

namespace ShapeAccess
{
	internal class ShapeOptionsView
	{
		private DrawingObject drawingObject;

		public ShapeOptionsView(DrawingObject drawingObject)
		{
			this.drawingObject = drawingObject;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal PropertyTable get_Properties()
		{
			return drawingObject.GetLayout().GetPrimaryBlock();
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal double get_LineWidth()
		{
			return get_Properties().GetInt(645, 457200) / DateConstants.EmuPerPoint;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal Color get_LineColor()
		{
			// Reading the color can replace the stored int with a cached Color in the table.
			return get_Properties().GetColor(647, Color.Empty);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool get_FlagFillVisible()
		{
			// Bits 3 and 2 of id 703 hold these two flags. Each reads false until its marker bit
			// is set.
			return get_Properties().GetFlag(703, 3, false);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool get_FlagLineVisible()
		{
			return get_Properties().GetFlag(703, 2, false);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal double get_MarginLeft()
		{
			// Decoded from 16.16 fixed point, so a stored 0x00018000 gives 1.5.
			return (double)get_Properties().GetFloat(704, 0f);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal double get_MarginTop()
		{
			return (double)get_Properties().GetFloat(705, 0f);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal double get_MinimumWidth()
		{
			return get_Properties().GetInt(715, 1250000) / DateConstants.EmuPerPoint;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal double get_MinimumHeight()
		{
			return get_Properties().GetInt(716, -1250000) / DateConstants.EmuPerPoint;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal double get_MaximumWidth()
		{
			return get_Properties().GetInt(717, 9000000) / DateConstants.EmuPerPoint;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int get_FillOpacity()
		{
			return get_Properties().GetInt(723, 50000);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int get_LineOpacity()
		{
			return get_Properties().GetInt(724, 0);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool get_IsHidden()
		{
			return get_Properties().GetFlag(767, 0, false);
		}
	}
}
