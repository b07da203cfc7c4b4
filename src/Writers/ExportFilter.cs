namespace Writers
{
	internal class ExportFilter : App.Sequencing.EventList
	{
		private uj.CellVisitor visitor;

		/// <summary>
		/// The placeholder row of a cell cursor, which remaps styles through the visitor.
		/// </summary>
		internal ExportFilter(CellRuns.RunCollection owner, uj.CellVisitor visitor) : base(owner)
		{
			this.visitor = visitor;
		}

		public override void RemapReferences(Formatting3.CellStyle style, Features.FeatureFlags options)
		{
			// The throw comes before SetHasChannel, so a rejected call leaves the channel state
			// unchanged.
			if(!options.GetOption01())
			{
				throw new Errors2.FormulaException(Codes3.ErrorCode.UnsupportedFeature, Config2.FeatureFlags.atbh(210736));
			}

			this.SetHasChannel(true);

			this.Channel(this.visitor.GetStyleIndex(style));
		}
	}
}
