using App.Project;
using Metadata7;

namespace Execution
{
	internal class ExecutionGuard
	{
		internal static void RunWithFlag(Workbook2 workbook)
		{
			workbook.GetSettings().IsLoadingProject = true;
			// The finally block clears IsLoadingProject and calls aiky even when loading throws.
			try
			{
				ProjectBuilder builder = new ProjectBuilder(workbook);
				builder.LoadProject();
			}
			finally
			{
				workbook.GetSettings().IsLoadingProject = false;
				workbook.kdy.mhc.Close();
			}
		}
	}
}
