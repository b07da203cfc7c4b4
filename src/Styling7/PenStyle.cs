/*
 * Groups a Pen with start and end CustomLineCap objects, the same three values that
 * kb.IPenCapRenderer methods take. All three start null until a setter assigns them.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
namespace Styling7
{
	internal class PenStyle
	{
		/// <summary>
		/// Stored by reference: the setters neither copy the new value nor dispose the old one.
		/// </summary>
		private System.Drawing.Pen pen;
		private System.Drawing.Drawing2D.CustomLineCap startCap;
		private System.Drawing.Drawing2D.CustomLineCap endCap;
		internal PenStyle()
		{
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal System.Drawing.Pen GetPen()
		{
			return this.pen;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetPen(System.Drawing.Pen value)
		{
			this.pen = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal System.Drawing.Drawing2D.CustomLineCap GetStartCap()
		{
			return this.startCap;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetStartCap(System.Drawing.Drawing2D.CustomLineCap value)
		{
			this.startCap = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal System.Drawing.Drawing2D.CustomLineCap GetEndCap()
		{
			return this.endCap;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetEndCap(System.Drawing.Drawing2D.CustomLineCap value)
		{
			this.endCap = value;
		}
	}
}
