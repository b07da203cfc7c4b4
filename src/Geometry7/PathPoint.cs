/*
 * Holds the four points of one cubic Bezier segment (start, two control points, end), each with a
 * getter and a setter. As a struct it is copied by value, so a setter called on a copy leaves the
 * original unchanged.
 */
using System.Drawing;
namespace Geometry7
{
	internal partial struct PathPoint
	{
		/// <summary>
		/// PathConverter fills this point and the next three from four consecutive path points, in
		/// this order.
		/// </summary>
		private System.Drawing.PointF startPoint;
		private System.Drawing.PointF control1;
		private System.Drawing.PointF control2;
		private System.Drawing.PointF endPoint;
		[System.Runtime.CompilerServices.SpecialName]
		public System.Drawing.PointF GetStartPoint()
		{
			return this.startPoint;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public void SetStartPoint(System.Drawing.PointF value)
		{
			this.startPoint = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public System.Drawing.PointF GetControl1()
		{
			return this.control1;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public void SetControl1(System.Drawing.PointF value)
		{
			this.control1 = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public System.Drawing.PointF GetControl2()
		{
			return this.control2;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public void SetControl2(System.Drawing.PointF value)
		{
			this.control2 = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public System.Drawing.PointF GetEndPoint()
		{
			return this.endPoint;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public void SetEndPoint(System.Drawing.PointF value)
		{
			this.endPoint = value;
		}
	}
}
