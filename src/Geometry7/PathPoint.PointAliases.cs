namespace Geometry7
{
	internal partial struct PathPoint
	{
		// The arc and curve builders read and set the four points under these names.

		internal System.Drawing.PointF method_0()
		{
			return this.GetStartPoint();
		}

		internal void method_1(System.Drawing.PointF value)
		{
			this.SetStartPoint(value);
		}

		internal System.Drawing.PointF method_2()
		{
			return this.GetControl1();
		}

		internal void method_3(System.Drawing.PointF value)
		{
			this.SetControl1(value);
		}

		internal System.Drawing.PointF method_4()
		{
			return this.GetControl2();
		}

		internal void method_5(System.Drawing.PointF value)
		{
			this.SetControl2(value);
		}

		internal System.Drawing.PointF method_6()
		{
			return this.GetEndPoint();
		}

		internal void method_7(System.Drawing.PointF value)
		{
			this.SetEndPoint(value);
		}
	}
}
