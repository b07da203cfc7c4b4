/*
 * Chooses the renderer for a sheet: ModernRenderer when the workbook reports modern layout,
 * otherwise LegacyRenderer, with the named variant passing the legend text to either one.
 */
namespace Factories
{
	internal class RendererFactory
	{
		internal static wt.ControlEntry CreateRenderer( Runtime2.Workbook2 ser, Spreadsheet3.Sheet graph )
		{
			if ( ser.GetWorkbook().IsModernLayout() ) return new afq.ModernRenderer( ser, graph );

			return new aal.LegacyRenderer( ser, graph );
		}

		internal static wt.ControlEntry CreateNamedRenderer( Runtime2.Workbook2 ser, Spreadsheet3.Sheet graph, string legendText )
		{
			if ( ser.GetWorkbook().IsModernLayout() ) return new afq.ModernRenderer( ser, graph, legendText );

			return new aal.LegacyRenderer( ser, graph, legendText );
		}
	}
}
