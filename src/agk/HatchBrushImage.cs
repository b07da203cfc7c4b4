using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace agk
{
	/// <summary>
	/// The image of a hatch brush as a pattern cell: one 8 by 8 pixel tile of the hatch in its
	/// fore and back colours, taken apart into pixel data like any other bitmap.
	/// </summary>
	internal class HatchBrushImage : App.Pdf.PixelImages.PixelImage
	{
		internal HatchBrushImage(HatchBrush brush)
			: base(Render(brush))
		{
		}

		/// <summary>
		/// Hatch patterns repeat every 8 pixels, so one 8 by 8 tile holds the whole pattern.
		/// </summary>
		private static Bitmap Render(HatchBrush brush)
		{
			Bitmap tile = new Bitmap(8, 8, PixelFormat.Format32bppArgb);
			using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(tile))
			{
				graphics.FillRectangle(brush, 0, 0, 8, 8);
			}
			return tile;
		}
	}
}
