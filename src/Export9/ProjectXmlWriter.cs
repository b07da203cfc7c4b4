using System.Collections;
using System.Globalization;
using System.Xml;

namespace Export9
{
	/// <summary>
	/// Writes the workbook part of a package of XML parts, the part XmlDeserialization.ModelXmlReader
	/// reads back: file sharing, the workbook properties, protection, the book view, the sheets
	/// (name, id, relationship id and visibility of every exported sheet), the external references,
	/// the defined names, the calculation settings, the embedded size, the data table caches and the
	/// two parts the loader kept as markup.
	/// </summary>
	internal class ProjectXmlWriter
	{
		// hidden strings, blank in this repository (see Config2.FeatureFlags); none is supplied
		// here, and XmlWriter refuses an element with a blank name, so writing stops there
		private static readonly string _ROOTELEMENT = string.Empty;
		private static readonly string _NAMESPACE = string.Empty;
		private static readonly string _RELATIONSHIPPREFIX = string.Empty;
		private static readonly string _RELATIONSHIPNAMESPACE = string.Empty;
		private static readonly string _TRUEVALUE = string.Empty;
		private static readonly string _FALSEVALUE = string.Empty;
		private static readonly string _FILESHARINGELEMENT = string.Empty;
		private static readonly string _READONLYATTRIBUTE = string.Empty;
		private static readonly string _RESERVATIONATTRIBUTE = string.Empty;
		private static readonly string _PROPERTIESELEMENT = string.Empty;
		private static readonly string _CODENAMEATTRIBUTE = string.Empty;
		private static readonly string _PROPERTY1ATTRIBUTE = string.Empty;
		private static readonly string _PROPERTY2ATTRIBUTE = string.Empty;
		private static readonly string _BACKUPATTRIBUTE = string.Empty;
		private static readonly string _HIDEPIVOTLISTATTRIBUTE = string.Empty;
		private static readonly string _PROPERTY3ATTRIBUTE = string.Empty;
		private static readonly string _PROPERTY4ATTRIBUTE = string.Empty;
		private static readonly string _DATE1904ATTRIBUTE = string.Empty;
		private static readonly string _PROTECTIONELEMENT = string.Empty;
		private static readonly string _PASSWORDATTRIBUTE = string.Empty;
		private static readonly string _LOCKSTRUCTUREATTRIBUTE = string.Empty;
		private static readonly string _LOCKWINDOWSATTRIBUTE = string.Empty;
		private static readonly string _VIEWSELEMENT = string.Empty;
		private static readonly string _VIEWELEMENT = string.Empty;
		private static readonly string _ACTIVETABATTRIBUTE = string.Empty;
		private static readonly string _FIRSTSHEETATTRIBUTE = string.Empty;
		private static readonly string _HORIZONTALSCROLLATTRIBUTE = string.Empty;
		private static readonly string _VERTICALSCROLLATTRIBUTE = string.Empty;
		private static readonly string _SHEETTABSATTRIBUTE = string.Empty;
		private static readonly string _MINIMIZEDATTRIBUTE = string.Empty;
		private static readonly string _VISIBILITYATTRIBUTE = string.Empty;
		private static readonly string _HIDDENVALUE = string.Empty;
		private static readonly string _VERYHIDDENVALUE = string.Empty;
		private static readonly string _TABRATIOATTRIBUTE = string.Empty;
		private static readonly string _HEIGHTATTRIBUTE = string.Empty;
		private static readonly string _WIDTHATTRIBUTE = string.Empty;
		private static readonly string _XATTRIBUTE = string.Empty;
		private static readonly string _YATTRIBUTE = string.Empty;
		private static readonly string _SHEETSELEMENT = string.Empty;
		private static readonly string _SHEETELEMENT = string.Empty;
		private static readonly string _NAMEATTRIBUTE = string.Empty;
		private static readonly string _SHEETIDATTRIBUTE = string.Empty;
		private static readonly string _IDATTRIBUTE = string.Empty;
		private static readonly string _STATEATTRIBUTE = string.Empty;
		private static readonly string _REFERENCESELEMENT = string.Empty;
		private static readonly string _REFERENCEELEMENT = string.Empty;
		private static readonly string _NAMESELEMENT = string.Empty;
		private static readonly string _DEFINEDNAMEELEMENT = string.Empty;
		private static readonly string _LOCALSHEETATTRIBUTE = string.Empty;
		private static readonly string _COMMENTATTRIBUTE = string.Empty;
		private static readonly string _FORMULAPREFIX = string.Empty;
		private static readonly string _CALCULATIONELEMENT = string.Empty;
		private static readonly string _CALCIDATTRIBUTE = string.Empty;
		private static readonly string _CALCMODEATTRIBUTE = string.Empty;
		private static readonly string _FULLCALCATTRIBUTE = string.Empty;
		private static readonly string _REFMODEATTRIBUTE = string.Empty;
		private static readonly string _R1C1VALUE = string.Empty;
		private static readonly string _ITERATEATTRIBUTE = string.Empty;
		private static readonly string _ITERATECOUNTATTRIBUTE = string.Empty;
		private static readonly string _ITERATEDELTAATTRIBUTE = string.Empty;
		private static readonly string _CALCONSAVEATTRIBUTE = string.Empty;
		private static readonly string _BEFORESAVEATTRIBUTE = string.Empty;
		private static readonly string _OLESIZEELEMENT = string.Empty;
		private static readonly string _REFATTRIBUTE = string.Empty;
		private static readonly string _CACHESELEMENT = string.Empty;
		private static readonly string _CACHEELEMENT = string.Empty;
		private static readonly string _CACHEIDATTRIBUTE = string.Empty;

		private Web.Build.SiteBuilder site;

		private Metadata7.Workbook2 workbook;

		private Runtime2.Workbook2 book;

		internal ProjectXmlWriter(Web.Build.SiteBuilder site)
		{
			this.site = site;
			this.workbook = site.project;
			this.book = this.workbook.Worksheets();
		}

		internal void WriteDocument(XmlTextWriter writer)
		{
			writer.WriteStartDocument(true);
			writer.WriteStartElement(_ROOTELEMENT, _NAMESPACE);
			writer.WriteAttributeString(_RELATIONSHIPPREFIX, _RELATIONSHIPNAMESPACE, null, _RELATIONSHIPNAMESPACE);
			this.WriteFileSharing(writer);
			this.WriteProperties(writer);
			this.WriteProtection(writer);
			this.WriteViews(writer);
			this.WriteSheets(writer);
			this.WriteReferences(writer);
			this.WriteNames(writer);
			this.WriteCalculation(writer);
			this.WriteEmbeddedSize(writer);
			this.WriteCaches(writer);
			// The two parts the loader kept as they were go back unchanged.
			if (this.workbook.kdy != null)
			{
				if (this.workbook.kdy.mhl.mik != null)
				{
					writer.WriteRaw(this.workbook.kdy.mhl.mik);
				}
				if (this.workbook.kdy.mhl.mil != null)
				{
					writer.WriteRaw(this.workbook.kdy.mhl.mil);
				}
			}
			writer.WriteEndElement();
			writer.WriteEndDocument();
		}

		private string Flag(bool value)
		{
			return value ? _TRUEVALUE : _FALSEVALUE;
		}

		/// <summary>
		/// Written only when the book asks to be opened read-only or keeps a reservation password.
		/// </summary>
		private void WriteFileSharing(XmlTextWriter writer)
		{
			apt.CalcContext settings = this.workbook.GetSettings();
			if (!settings.IsWriteProtected() && settings.GetReservationHash() == 0)
			{
				return;
			}
			writer.WriteStartElement(_FILESHARINGELEMENT, _NAMESPACE);
			if (settings.IsWriteProtected())
			{
				writer.WriteAttributeString(_READONLYATTRIBUTE, _TRUEVALUE);
			}
			if (settings.GetReservationHash() != 0)
			{
				writer.WriteAttributeString(_RESERVATIONATTRIBUTE, settings.GetReservationHash().ToString("X4", CultureInfo.InvariantCulture));
			}
			writer.WriteEndElement();
		}

		private void WriteProperties(XmlTextWriter writer)
		{
			writer.WriteStartElement(_PROPERTIESELEMENT, _NAMESPACE);
			if (this.book.GetLastAuthor() != null)
			{
				writer.WriteAttributeString(_CODENAMEATTRIBUTE, this.book.GetLastAuthor());
			}
			if (this.workbook.kdy != null)
			{
				Client.Session.DocumentInfo info = this.workbook.kdy.mhl;
				WriteOptional(writer, _PROPERTY1ATTRIBUTE, info.mib);
				WriteOptional(writer, _PROPERTY2ATTRIBUTE, info.mic);
				WriteOptional(writer, _PROPERTY3ATTRIBUTE, info.mie);
				WriteOptional(writer, _PROPERTY4ATTRIBUTE, info.mif);
			}
			if (this.book.IsBackupOnSave())
			{
				writer.WriteAttributeString(_BACKUPATTRIBUTE, _TRUEVALUE);
			}
			if (this.book.IsPivotFieldListHidden())
			{
				writer.WriteAttributeString(_HIDEPIVOTLISTATTRIBUTE, _TRUEVALUE);
			}
			if (this.workbook.GetSettings().Is1904DateSystem())
			{
				writer.WriteAttributeString(_DATE1904ATTRIBUTE, _TRUEVALUE);
			}
			writer.WriteEndElement();
		}

		private static void WriteOptional(XmlTextWriter writer, string name, string value)
		{
			if (value != null)
			{
				writer.WriteAttributeString(name, value);
			}
		}

		/// <summary>
		/// The password hash in hexadecimal and the two locks; nothing when none is set.
		/// </summary>
		private void WriteProtection(XmlTextWriter writer)
		{
			if (this.book.GetPasswordHash() == 0 && !this.book.IsStructureProtected() && !this.book.IsWindowsProtected())
			{
				return;
			}
			writer.WriteStartElement(_PROTECTIONELEMENT, _NAMESPACE);
			if (this.book.GetPasswordHash() != 0)
			{
				writer.WriteAttributeString(_PASSWORDATTRIBUTE, this.book.GetPasswordHash().ToString("X4", CultureInfo.InvariantCulture));
			}
			if (this.book.IsStructureProtected())
			{
				writer.WriteAttributeString(_LOCKSTRUCTUREATTRIBUTE, _TRUEVALUE);
			}
			if (this.book.IsWindowsProtected())
			{
				writer.WriteAttributeString(_LOCKWINDOWSATTRIBUTE, _TRUEVALUE);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// The one book view: active and first sheet, the hidden bars, visibility, tab ratio, and
		/// the window's size and place.
		/// </summary>
		private void WriteViews(XmlTextWriter writer)
		{
			apt.CalcContext settings = this.workbook.GetSettings();
			writer.WriteStartElement(_VIEWSELEMENT, _NAMESPACE);
			writer.WriteStartElement(_VIEWELEMENT, _NAMESPACE);
			writer.WriteAttributeString(_ACTIVETABATTRIBUTE, Converters2.EnumTextMapper.FormatInt(this.book.GetActiveSheetIndex()));
			if (this.book.FirstVisibleIndex() != 0)
			{
				writer.WriteAttributeString(_FIRSTSHEETATTRIBUTE, Converters2.EnumTextMapper.FormatInt(this.book.FirstVisibleIndex()));
			}
			if (!settings.ShowHorizontalScrollBar())
			{
				writer.WriteAttributeString(_HORIZONTALSCROLLATTRIBUTE, _FALSEVALUE);
			}
			if (!settings.ShowVerticalScrollBar())
			{
				writer.WriteAttributeString(_VERTICALSCROLLATTRIBUTE, _FALSEVALUE);
			}
			if (!settings.ShowSheetTabs())
			{
				writer.WriteAttributeString(_SHEETTABSATTRIBUTE, _FALSEVALUE);
			}
			if (settings.IsWindowIconic())
			{
				writer.WriteAttributeString(_MINIMIZEDATTRIBUTE, _TRUEVALUE);
			}
			if (settings.IsWindowHidden())
			{
				writer.WriteAttributeString(_VISIBILITYATTRIBUTE, _HIDDENVALUE);
			}
			writer.WriteAttributeString(_TABRATIOATTRIBUTE, Converters2.EnumTextMapper.FormatInt(settings.GetTabRatio()));
			writer.WriteAttributeString(_HEIGHTATTRIBUTE, Converters2.EnumTextMapper.FormatInt(settings.GetWindowHeight()));
			writer.WriteAttributeString(_WIDTHATTRIBUTE, Converters2.EnumTextMapper.FormatInt(settings.GetWindowWidth()));
			writer.WriteAttributeString(_XATTRIBUTE, Converters2.EnumTextMapper.FormatInt(settings.GetWindowLeft()));
			writer.WriteAttributeString(_YATTRIBUTE, Converters2.EnumTextMapper.FormatInt(settings.GetWindowTop()));
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		/// <summary>
		/// Every exported sheet with its relationship id; a hidden sheet says how hidden it is.
		/// </summary>
		private void WriteSheets(XmlTextWriter writer)
		{
			writer.WriteStartElement(_SHEETSELEMENT, _NAMESPACE);
			for (int i = 0; i < this.site.items.Count; i++)
			{
				Reporting.Export.ReportExporter exporter = (Reporting.Export.ReportExporter)this.site.items[i];
				Spreadsheet3.Sheet sheet = exporter.akes;
				writer.WriteStartElement(_SHEETELEMENT, _NAMESPACE);
				writer.WriteAttributeString(_NAMEATTRIBUTE, sheet.Name());
				writer.WriteAttributeString(_SHEETIDATTRIBUTE, Converters2.EnumTextMapper.FormatInt(exporter.PageNumber));
				if (!sheet.IsVisible())
				{
					writer.WriteAttributeString(_STATEATTRIBUTE, sheet.IsHiddenState() ? _VERYHIDDENVALUE : _HIDDENVALUE);
				}
				writer.WriteAttributeString(_IDATTRIBUTE, _RELATIONSHIPNAMESPACE, exporter.Caption);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// The external books the export gave a relationship, in link order.
		/// </summary>
		private void WriteReferences(XmlTextWriter writer)
		{
			bme.EntryList2 targets = this.book.ExternalLinks();
			if (targets == null || this.site.labels == null)
			{
				return;
			}
			ArrayList ids = new ArrayList();
			for (int i = 0; i < targets.Count; i++)
			{
				string id = (string)this.site.labels[targets.GetLink(i)];
				if (id != null)
				{
					ids.Add(id);
				}
			}
			if (ids.Count == 0)
			{
				return;
			}
			writer.WriteStartElement(_REFERENCESELEMENT, _NAMESPACE);
			foreach (string id in ids)
			{
				writer.WriteStartElement(_REFERENCEELEMENT, _NAMESPACE);
				writer.WriteAttributeString(_IDATTRIBUTE, _RELATIONSHIPNAMESPACE, id);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Each defined name with its sheet (from 0 here, from 1 in the model), hidden state,
		/// comment and formula text (without the prefix the reader adds).
		/// </summary>
		private void WriteNames(XmlTextWriter writer)
		{
			Sheets.Names.NamedItemCollection names = this.book.GetNamedItems();
			if (names.Count == 0)
			{
				return;
			}
			writer.WriteStartElement(_NAMESELEMENT, _NAMESPACE);
			for (int i = 0; i < names.Count; i++)
			{
				App.Records2.PokemonRecord name = names.GetItemAt(i);
				string text = name.GetDecodedText();
				if (text == null)
				{
					continue;
				}
				if (_FORMULAPREFIX.Length > 0 && text.StartsWith(_FORMULAPREFIX))
				{
					text = text.Substring(_FORMULAPREFIX.Length);
				}
				writer.WriteStartElement(_DEFINEDNAMEELEMENT, _NAMESPACE);
				writer.WriteAttributeString(_NAMEATTRIBUTE, name.GetSpeciesName());
				if (name.GetPosition() > 0)
				{
					writer.WriteAttributeString(_LOCALSHEETATTRIBUTE, Converters2.EnumTextMapper.FormatInt(name.GetPosition() - 1));
				}
				if (name.IsMarked())
				{
					writer.WriteAttributeString(_STATEATTRIBUTE, _TRUEVALUE);
				}
				if (name.GetOwnerName() != null)
				{
					writer.WriteAttributeString(_COMMENTATTRIBUTE, name.GetOwnerName());
				}
				writer.WriteString(text);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		private void WriteCalculation(XmlTextWriter writer)
		{
			apt.CalcContext settings = this.workbook.GetSettings();
			writer.WriteStartElement(_CALCULATIONELEMENT, _NAMESPACE);
			if (settings.GetCalcId() != null)
			{
				writer.WriteAttributeString(_CALCIDATTRIBUTE, settings.GetCalcId());
			}
			writer.WriteAttributeString(_CALCMODEATTRIBUTE, Converters2.EnumTextMapper.FormatOrderText(settings.GetCalcMode()));
			if (settings.IsCalculatedOnLoad())
			{
				writer.WriteAttributeString(_FULLCALCATTRIBUTE, _TRUEVALUE);
			}
			if (settings.UsesR1C1())
			{
				writer.WriteAttributeString(_REFMODEATTRIBUTE, _R1C1VALUE);
			}
			if (settings.IsIterationEnabled())
			{
				writer.WriteAttributeString(_ITERATEATTRIBUTE, _TRUEVALUE);
			}
			writer.WriteAttributeString(_ITERATECOUNTATTRIBUTE, Converters2.EnumTextMapper.FormatInt(settings.GetMaxIterations()));
			writer.WriteAttributeString(_ITERATEDELTAATTRIBUTE, Converters2.EnumTextMapper.FormatDouble(settings.GetMaxChange()));
			// The reader keeps the negation of this attribute.
			writer.WriteAttributeString(_CALCONSAVEATTRIBUTE, this.Flag(!settings.IsPrecisionAsDisplayed()));
			if (settings.CalculateBeforeSave())
			{
				writer.WriteAttributeString(_BEFORESAVEATTRIBUTE, _TRUEVALUE);
			}
			writer.WriteEndElement();
		}

		private void WriteEmbeddedSize(XmlTextWriter writer)
		{
			object value = this.book.GetOleSize();
			if (!(value is Geometry3.Extent))
			{
				return;
			}
			writer.WriteStartElement(_OLESIZEELEMENT, _NAMESPACE);
			writer.WriteAttributeString(_REFATTRIBUTE, Converters2.EnumTextMapper.FormatRangeA1((Geometry3.Extent)value));
			writer.WriteEndElement();
		}

		/// <summary>
		/// The cache id of every data table the export numbers, with its relationship id.
		/// </summary>
		private void WriteCaches(XmlTextWriter writer)
		{
			if (this.site.fileRecords == null || this.site.fileRecords.Count == 0)
			{
				return;
			}
			writer.WriteStartElement(_CACHESELEMENT, _NAMESPACE);
			IDictionaryEnumerator entries = this.site.fileRecords.GetEnumerator();
			while (entries.MoveNext())
			{
				Spreadsheet.DataTable2 table = (Spreadsheet.DataTable2)entries.Key;
				App.Parsing.SourceToken token = (App.Parsing.SourceToken)entries.Value;
				if (table.IsExternal || token.Suffix == null)
				{
					continue;
				}
				writer.WriteStartElement(_CACHEELEMENT, _NAMESPACE);
				writer.WriteAttributeString(_CACHEIDATTRIBUTE, token.Text);
				writer.WriteAttributeString(_IDATTRIBUTE, _RELATIONSHIPNAMESPACE, token.Suffix);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
	}
}
