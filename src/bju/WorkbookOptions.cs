/*
 * Save options for workbook output that pair the inherited export kind with a boh.ExportOptions
 * object set to that same kind at construction.
 */
using System.Runtime.InteropServices;

namespace bju
{	
	/// <summary>
	/// Describes workbook save options
	/// </summary>
	[ComVisibleAttribute(true)]
	public class WorkbookOptions : SaveOptions.SaveSettings
	{
		boh.ExportOptions exportOptions;
		/// <summary>
		/// Default constructor.
		/// </summary>
		public WorkbookOptions()
		{
			exportSettings = bp.OutputKind.Workbook;
			exportOptions = new boh.ExportOptions();
			exportOptions.SetOutputKind(exportSettings);
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="loadFormat">Format of the file.</param>
		public WorkbookOptions(bp.OutputKind loadFormat) : base()
		{
			exportSettings = loadFormat;
			exportOptions = new boh.ExportOptions();
			exportOptions.SetOutputKind(exportSettings);
		}

		/// <summary>
		/// Returns the argument itself when it is already WorkbookOptions. Anything else, null
		/// included, is replaced by a fresh default instance, and none of its settings are copied.
		/// </summary>
		internal static WorkbookOptions Wrap(SaveOptions.SaveSettings so)
		{
			if (so is WorkbookOptions)
			{
				WorkbookOptions go = (WorkbookOptions)so;
				return go;
			}

			return new WorkbookOptions();
		}

        internal boh.ExportOptions GetRowBuilder()
		{
			return exportOptions;
		}
	}
}
