namespace xi
{
	/// <summary>
	/// The outcome of merging the conditional formats that apply to a cell: the combined style
	/// of the matching conditions (knp, null when none matched), the other matching formats by
	/// name (knr, for the renderers such as data bars and icons) and the style the cell ends up
	/// with (knq).
	/// </summary>
	public class MergeResult
	{
		internal Formatting3.CellStyle knp;

		internal System.Collections.Hashtable knr;

		internal Formatting3.CellStyle knq;

		internal MergeResult(Formatting3.CellStyle applied, System.Collections.Hashtable states, Formatting3.CellStyle result)
		{
			this.knp = applied;
			this.knr = states;
			this.knq = result;
		}

		// The tooltip builder reads the resulting and the applied style under these names.
		internal Formatting3.CellStyle Style { get { return this.knq; } }

		internal Formatting3.CellStyle Applied { get { return this.knp; } }
	}
}
