namespace atd
{
	/// <summary>
	/// The path part of a gradient (Charting4.Series2.fill, or its tile rectangle): the path kind
	/// and the four insets of the fill rectangle, in 1/1000 percent (100000 is the full side).
	/// </summary>
	internal class GradientFill
	{
		/// <summary>The path the gradient follows.</summary>
		internal clf.GradientDirection aecz;
		/// <summary>Left inset.</summary>
		internal int aeda;
		/// <summary>Top inset.</summary>
		internal int aedb;
		/// <summary>Bottom inset.</summary>
		internal int aedc;
		/// <summary>Right inset.</summary>
		internal int aedd;

		internal GradientFill()
		{
		}

		/// <summary>
		/// Copies the path kind and the insets of source.
		/// </summary>
		internal void aede(GradientFill source)
		{
			this.aecz = source.aecz;
			this.aeda = source.aeda;
			this.aedb = source.aedb;
			this.aedc = source.aedc;
			this.aedd = source.aedd;
		}
	}
}
