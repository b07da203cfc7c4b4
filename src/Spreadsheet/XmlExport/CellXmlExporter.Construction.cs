namespace Spreadsheet.XmlExport
{
	internal partial class CellXmlExporter
	{
		// The namespace prefix of the drawing elements is a hidden string, blank in this
		// repository (see Config2.FeatureFlags); none is supplied here.
		private static readonly string DrawingPrefix = string.Empty;

		/// <summary>
		/// A writer for one wrapped drawing object. The overrides are the raw parts kept when the
		/// object was imported (its style's selection), and horizontal sizes use the screen DPI of
		/// the workbook.
		/// </summary>
		internal CellXmlExporter(bgb.ItemWrapper item)
		{
			this.item = item;
			this.shape = item.Shape;
			this.exportWriter = item.Context;
			this.prefix = DrawingPrefix;
			this.horizontalDpi = item.Context.Workbook.GetScreen().GetHorizontalDpi();
			if (this.shape.Style != null)
			{
				this.overrides = this.shape.Style.Selection;
			}
			this.shapeId = Converters2.EnumTextMapper.FormatInt(item.ShapeId);
		}
	}
}
