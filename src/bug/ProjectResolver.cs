namespace bug
{
	/// <summary>
	/// The workbook whose names an export run resolves; the site builder makes one per run.
	/// </summary>
	internal class ProjectResolver
	{
		private readonly agw.Workbook2 project;

		internal ProjectResolver(agw.Workbook2 project)
		{
			this.project = project;
		}
	}
}
