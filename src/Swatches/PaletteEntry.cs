/*
 * Holds one palette color as separate red, green and blue bytes plus a flags byte.
 * PaletteObject.LoadFromStream fills it one field at a time through its setters.
 */
namespace Swatches
{
	internal class PaletteEntry
	{
		private byte red;
		private byte green;
		private byte blue;
		/// <summary>
		/// Keeps the fourth byte of each entry as read, with no check on its value.
		/// </summary>
		private PaletteFlags flags;
		internal PaletteEntry()
		{
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetRed(byte value)
		{
			this.red = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetGreen(byte value)
		{
			this.green = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetBlue(byte value)
		{
			this.blue = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetFlags(PaletteFlags value)
		{
			this.flags = value;
		}
	}
}
