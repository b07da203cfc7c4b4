using System.Collections;

namespace Client.Session
{
	/// <summary>
	/// The parts of a sheet read from an xlsx package that the model keeps as they were, so that
	/// a save writes them back: the raw controls markup, its relationships, the embedded objects'
	/// metadata and settings, extra attributes, shape names and the patched template parts.
	/// </summary>
	internal class ClientSession
	{
		private Spreadsheet3.Sheet sheet;

		/// <summary>
		/// The part the sheet's content was read from.
		/// </summary>
		internal string ajeh;

		internal string ajei;

		internal string ajej;

		/// <summary>
		/// The sheet's grid-lines setting as the document stated it.
		/// </summary>
		internal string ajek;

		/// <summary>
		/// The raw markup of the sheet's controls, written back unchanged (relationship ids are
		/// rewritten on save).
		/// </summary>
		internal string ajel;

		private aos.AttributeBag attributes = new aos.AttributeBag();

		private ArrayList attributeEntries = new ArrayList();

		private ArrayList metadata = new ArrayList();

		private ArrayList settings = new ArrayList();

		private ArrayList connections = new ArrayList();

		private ArrayList rawStrings = new ArrayList();

		private ArrayList names = new ArrayList();

		private ArrayList shapeNames = new ArrayList();

		private ArrayList objectNames = new ArrayList();

		private ArrayList pictureNames = new ArrayList();

		/// <summary>
		/// Resources collected while the sheet was imported.
		/// </summary>
		internal ArrayList ajex;

		private Hashtable patches = new Hashtable();

		private Hashtable embeddedParts = new Hashtable();

		/// <summary>
		/// The id under which the sheet's part is related to the workbook.
		/// </summary>
		internal string ModuleName;

		internal ClientSession(Spreadsheet3.Sheet sheet)
		{
			this.sheet = sheet;
		}

		/// <summary>
		/// Extra workbook attributes by kind.
		/// </summary>
		internal aos.AttributeBag ajem { get { return this.attributes; } }

		internal aos.AttributeBag Attributes { get { return this.attributes; } }

		/// <summary>
		/// Extra attributes of the sheet's root element (rm.XmlAttributeEntry).
		/// </summary>
		internal ArrayList ajen { get { return this.attributeEntries; } }

		/// <summary>
		/// Metadata of the embedded objects (Metadata2.DocumentMetadata).
		/// </summary>
		internal ArrayList ajep { get { return this.metadata; } }

		internal ArrayList Entries { get { return this.metadata; } }

		internal ArrayList Calls { get { return this.metadata; } }

		/// <summary>
		/// Settings of the controls (App.Settings3.NamedSetting).
		/// </summary>
		internal ArrayList ajeq { get { return this.settings; } }

		internal ArrayList Exports { get { return this.settings; } }

		/// <summary>
		/// Relationships of the controls markup (App.Data.ConnectionSettings).
		/// </summary>
		internal ArrayList ajer { get { return this.connections; } }

		internal ArrayList Connections { get { return this.connections; } }

		internal ArrayList Constants { get { return this.connections; } }

		/// <summary>
		/// Raw markup strings written back after the controls.
		/// </summary>
		internal ArrayList ajes { get { return this.rawStrings; } }

		/// <summary>
		/// Names already used for parts of the sheet.
		/// </summary>
		internal ArrayList ajet { get { return this.names; } }

		/// <summary>
		/// Names of the imported shapes other than comments and pictures.
		/// </summary>
		internal ArrayList ajeu { get { return this.shapeNames; } }

		/// <summary>
		/// Names of the imported objects, one per object.
		/// </summary>
		internal ArrayList ajev { get { return this.objectNames; } }

		/// <summary>
		/// Names of the imported pictures.
		/// </summary>
		internal ArrayList ajew { get { return this.pictureNames; } }

		/// <summary>
		/// Template parts to patch on save (abg.PatchEntry), by location.
		/// </summary>
		internal Hashtable ajey { get { return this.patches; } }

		/// <summary>
		/// Bytes of embedded parts, by relationship id.
		/// </summary>
		internal Hashtable ajfa { get { return this.embeddedParts; } }

		internal string RawXml { get { return this.ajel; } }

		internal string Tag { get { return this.ajel; } set { this.ajel = value; } }

		internal string Name { get { return this.ModuleName; } }

		/// <summary>
		/// Moves the ranges of the patch entries at or below the row index by count rows.
		/// </summary>
		internal void ShiftRows(int index, int count)
		{
			foreach (abg.PatchEntry entry in this.patches.Values)
			{
				if (entry == null || entry.aord == null)
				{
					continue;
				}
				Geometry3.Extent range = Converters2.EnumTextMapper.ParseRange(entry.aord);
				if (range.RowStart >= index)
				{
					range.RowStart += count;
				}
				if (range.RowEnd >= index)
				{
					range.RowEnd += count;
				}
				entry.aord = Converters2.EnumTextMapper.FormatRangeA1(range);
			}
		}

		/// <summary>
		/// Moves the ranges of the patch entries at or right of the column index by count columns.
		/// </summary>
		internal void ShiftColumns(int index, int count)
		{
			foreach (abg.PatchEntry entry in this.patches.Values)
			{
				if (entry == null || entry.aord == null)
				{
					continue;
				}
				Geometry3.Extent range = Converters2.EnumTextMapper.ParseRange(entry.aord);
				if (range.ColumnStart >= index)
				{
					range.ColumnStart += count;
				}
				if (range.ColumnEnd >= index)
				{
					range.ColumnEnd += count;
				}
				entry.aord = Converters2.EnumTextMapper.FormatRangeA1(range);
			}
		}
	}
}
