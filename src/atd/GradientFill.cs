namespace atd
{
	/// <summary>
	/// The path part of a gradient (Charting4.Series2.fill, or its tile rectangle): the path kind
	/// and the four insets of the fill rectangle, in 1/1000 percent (100000 is the full side).
	/// </summary>
	internal class GradientFill
	{
		/// <summary>The path the gradient follows.</summary>
		internal clf.GradientDirection Path;
		/// <summary>Left inset.</summary>
		internal int LeftInset;
		/// <summary>Top inset.</summary>
		internal int TopInset;
		/// <summary>Bottom inset.</summary>
		internal int BottomInset;
		/// <summary>Right inset.</summary>
		internal int RightInset;

		internal GradientFill()
		{
		}

		/// <summary>
		/// Copies the path kind and the insets of source.
		/// </summary>
		internal void CopyFrom(GradientFill source)
		{
			this.Path = source.Path;
			this.LeftInset = source.LeftInset;
			this.TopInset = source.TopInset;
			this.BottomInset = source.BottomInset;
			this.RightInset = source.RightInset;
		}
	}
}
