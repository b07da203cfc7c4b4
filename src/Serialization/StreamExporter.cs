/*
 * Turns any settings into an ExportConverter, then has a PackageExporter write the workbook with
 * the given kind to the stream.
 */
using XmlExport;
using System.IO;

namespace Serialization
{
	/// <summary>
	/// Exports the content of an input stream.
	/// </summary>
	internal class StreamExporter
	{
		public StreamExporter()
		{
			Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
		}

		internal static void Serialize(Metadata7.Workbook2 pBrand, Stream pInput, cnu.AlgorithmKind pBackupRootElement, SaveOptions.SaveSettings pEventHandler)
		{
			// A null setting gets a default converter, and any other non-converter setting is
			// wrapped in one, so the cast below always succeeds.
			if (pEventHandler == null)
			{
				pEventHandler = new Converters.ExportConverter();
			}
			else if ((!(pEventHandler is Converters.ExportConverter)))
			{
				pEventHandler = new Converters.ExportConverter(pEventHandler);
			}

			PackageExport.PackageExporter xestr = new PackageExport.PackageExporter(pBrand, pInput, pBackupRootElement, (Converters.ExportConverter)pEventHandler);
			xestr.Export();
		}
	}
}
