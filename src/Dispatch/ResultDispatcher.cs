/*
 * Sends each formatting request to one of two calculators built once over the same workbook. The
 * choice follows the workbook setting IsAlternateMode at the moment of the call, so changing that
 * setting changes the output of later calls.
 */
namespace Dispatch {
	internal class ResultDispatcher {
		private jr.AreaCalculator elementXMLExport;
		private ih.SpectrumCalculator xmlExportMVM;
		private Runtime2.Workbook2 dataModel;
		internal ResultDispatcher(Runtime2.Workbook2 dataModel) {
				this.dataModel = dataModel;
				this.elementXMLExport = new jr.AreaCalculator(dataModel);
				this.xmlExportMVM = new ih.SpectrumCalculator(dataModel);
		}

		/// <summary>
		/// Forwards with a parent block index of -1.
		/// </summary>
		internal string FormatResult(int parentModelIndex , byte[] elementVersionId , int elementIndex ,  int elementKind , bool addRoot) {
			return FormatResult(parentModelIndex, -1 , elementVersionId , elementIndex , elementKind , addRoot);
		}

		internal string FormatResult(int parentModelIndex , int parentBlockIndex , byte[] elementVersionId , int elementIndex ,  int elementKind , bool addRoot) {
			if (dataModel.GetSettings().IsAlternateMode()) {
				return xmlExportMVM.FormatResult(parentModelIndex , parentBlockIndex , elementVersionId ,  elementIndex , elementKind , addRoot);
			} else {
				return elementXMLExport.FormatResult(parentModelIndex , parentBlockIndex , elementVersionId ,  elementIndex , elementKind , addRoot);
			}
		}
	}
}
