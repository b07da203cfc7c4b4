using System;
using System.Collections;
using System.IO;

namespace bov
{
	/// <summary>
	/// Writes the workbook part of a binary package, the records ok.Records.RecordReader reads
	/// back: begin book (131), the file version (128), the workbook properties (153), the view
	/// options (534), the book views (135, 158, 136), the sheets (143, one 156 per sheet, 144), the
	/// external references (353 to 354), the defined names (39), the embedded size (549), the
	/// cache ids of the data tables (386) and end book (132).
	/// </summary>
	internal class WorkbookPartWriter
	{
		private Export10.PackageExporter exporter;

		private Web.Build.SiteBuilder site;

		private Metadata7.Workbook2 workbook;

		private Runtime2.Workbook2 book;

		private MemoryStream stream;

		internal WorkbookPartWriter(Export10.PackageExporter exporter, Web.Build.SiteBuilder site)
		{
			this.exporter = exporter;
			this.site = site;
			this.workbook = site.project;
			this.book = this.workbook.Worksheets();
		}

		/// <summary>
		/// Single use: the records are collected in memory and stored under path.
		/// </summary>
		internal void Write(string path, kq.WriteOptions output)
		{
			this.stream = new MemoryStream();
			new bpa.PacketBase(131).WriteTo(this.stream);
			new Handshake.ServerInfoPacket().WriteTo(this.stream);
			this.WriteProperties();
			this.WriteViewOptions();
			this.WriteBookViews();
			this.WriteSheets();
			this.WriteExternals();
			this.WriteNames();
			this.WriteEmbeddedSize();
			this.WriteCacheIds();
			new bpa.PacketBase(132).WriteTo(this.stream);
			Export10.PackageExporter.WriteMemoryStream(path, this.stream, output);
			this.stream.Close();
			this.stream = null;
		}

		/// <summary>
		/// Flags in the first two bytes (bit 0 the 1904 date system and the options the loader kept
		/// from the source), the value kept at offset 4, and the last author at 8.
		/// </summary>
		private void WriteProperties()
		{
			string author = this.book.GetLastAuthor();
			bpa.PacketBase record = new bpa.PacketBase(153);
			record.lhs = new byte[8 + 4 + (author == null ? 0 : author.Length * 2)];
			int flags = 0;
			if (this.workbook.GetSettings().Is1904DateSystem())
			{
				flags |= 1;
			}
			int number = 0;
			if (this.workbook.kdy != null)
			{
				Client.Session.DocumentInfo info = this.workbook.kdy.mhl;
				flags |= ParseBits(info.mic) << 3;
				flags |= (ParseBits(info.mie) & 3) << 7;
				flags |= ParseBits(info.mid) << 10;
				flags |= ParseBits(info.mif) << 11;
				number = ParseBits(info.mib);
			}
			Array.Copy(BitConverter.GetBytes((ushort)flags), 0, record.lhs, 0, 2);
			Array.Copy(BitConverter.GetBytes(number), 0, record.lhs, 4, 4);
			int offset = 8;
			// An empty name keeps the reader's name as it is.
			Records9.RecordSerializer.WritePrefixedString(record.lhs, ref offset, author == null ? "" : author);
			record.WriteTo(this.stream);
		}

		private static int ParseBits(string text)
		{
			int value;
			if (text != null && int.TryParse(text, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out value))
			{
				return value;
			}
			return 0;
		}

		/// <summary>
		/// The 16-bit value at 0 and the two switches in byte 4.
		/// </summary>
		private void WriteViewOptions()
		{
			bpa.PacketBase record = new bpa.PacketBase(534);
			record.lhs = new byte[8];
			Array.Copy(BitConverter.GetBytes(this.book.GetPasswordHash()), 0, record.lhs, 0, 2);
			int flags = 0;
			if (this.book.IsStructureProtected())
			{
				flags |= 1;
			}
			if (this.book.IsWindowsProtected())
			{
				flags |= 2;
			}
			record.lhs[4] = (byte)flags;
			record.WriteTo(this.stream);
		}

		/// <summary>
		/// The window: position and size, tab ratio, first visible and active sheet, and the
		/// display switches in byte 28.
		/// </summary>
		private void WriteBookViews()
		{
			apt.CalcContext settings = this.workbook.GetSettings();
			new bpa.PacketBase(135).WriteTo(this.stream);
			bpa.PacketBase view = new bpa.PacketBase(158);
			view.lhs = new byte[29];
			Array.Copy(BitConverter.GetBytes(settings.GetWindowLeft()), 0, view.lhs, 0, 4);
			Array.Copy(BitConverter.GetBytes(settings.GetWindowTop()), 0, view.lhs, 4, 4);
			Array.Copy(BitConverter.GetBytes(settings.GetWindowWidth()), 0, view.lhs, 8, 4);
			Array.Copy(BitConverter.GetBytes(settings.GetWindowHeight()), 0, view.lhs, 12, 4);
			Array.Copy(BitConverter.GetBytes(settings.GetTabRatio()), 0, view.lhs, 16, 4);
			Array.Copy(BitConverter.GetBytes(this.book.FirstVisibleIndex()), 0, view.lhs, 20, 4);
			Array.Copy(BitConverter.GetBytes(this.book.GetActiveSheetIndex()), 0, view.lhs, 24, 4);
			int flags = 0;
			if (settings.IsWindowHidden())
			{
				flags |= 1;
			}
			if (settings.IsWindowIconic())
			{
				flags |= 4;
			}
			if (settings.ShowHorizontalScrollBar())
			{
				flags |= 8;
			}
			if (settings.ShowVerticalScrollBar())
			{
				flags |= 16;
			}
			if (settings.ShowSheetTabs())
			{
				flags |= 32;
			}
			view.lhs[28] = (byte)flags;
			view.WriteTo(this.stream);
			new bpa.PacketBase(136).WriteTo(this.stream);
		}

		/// <summary>
		/// One record per exported sheet, in export order.
		/// </summary>
		private void WriteSheets()
		{
			new bpa.PacketBase(143).WriteTo(this.stream);
			for (int i = 0; i < this.site.items.Count; i++)
			{
				TextMessages.MessagePacket sheet = new TextMessages.MessagePacket();
				sheet.SerializeMessage((Reporting.Export.ReportExporter)this.site.items[i]);
				sheet.WriteTo(this.stream);
			}
			new bpa.PacketBase(144).WriteTo(this.stream);
		}

		/// <summary>
		/// The link targets (this book 357, the same sheet 358, an add-in 667, an external book
		/// 355 with the relationship id of its part) and the sheet ranges formulas refer to
		/// through them (362).
		/// </summary>
		private void WriteExternals()
		{
			bme.EntryList2 targets = this.book.ExternalLinks();
			if (targets == null || targets.Count == 0)
			{
				return;
			}
			new bpa.PacketBase(353).WriteTo(this.stream);
			for (int i = 0; i < targets.Count; i++)
			{
				Links2.LinkTarget target = targets.GetLink(i);
				if (target.Kind == bvo.NameScope.Workbook || target.Kind == bvo.NameScope.Internal)
				{
					new bpa.PacketBase(357).WriteTo(this.stream);
				}
				else if (target.Kind == bvo.NameScope.Hidden)
				{
					new bpa.PacketBase(358).WriteTo(this.stream);
				}
				else if (target.Kind == bvo.NameScope.Local || target.Kind == bvo.NameScope.AddIn)
				{
					new bpa.PacketBase(667).WriteTo(this.stream);
				}
				else
				{
					string id = this.site.labels == null ? null : (string)this.site.labels[target];
					if (id != null)
					{
						bpa.PacketBase record = new bpa.PacketBase(355);
						record.lhs = new byte[4 + id.Length * 2];
						int offset = 0;
						Records9.RecordSerializer.WritePrefixedString(record.lhs, ref offset, id);
						record.WriteTo(this.stream);
					}
				}
			}
			ArrayList spans = new ArrayList();
			this.book.ExternalSheets().ExportValues(spans);
			bpa.PacketBase sheets = new bpa.PacketBase(362);
			sheets.lhs = new byte[4 + spans.Count * 4];
			Array.Copy(BitConverter.GetBytes(spans.Count / 3), 0, sheets.lhs, 0, 4);
			for (int i = 0; i < spans.Count; i++)
			{
				Array.Copy(BitConverter.GetBytes(Convert.ToInt32(spans[i])), 0, sheets.lhs, 4 + i * 4, 4);
			}
			sheets.WriteTo(this.stream);
			new bpa.PacketBase(354).WriteTo(this.stream);
		}

		/// <summary>
		/// Each defined name: its flags, version and sheet (counted from 1 in the model, from 0
		/// here), its name, its formula data, its comment and, for a name that carries them, its
		/// four texts.
		/// </summary>
		private void WriteNames()
		{
			Sheets.Names.NamedItemCollection names = this.book.GetNamedItems();
			for (int i = 0; i < names.Count; i++)
			{
				App.Records2.PokemonRecord name = names.GetItemAt(i);
				string text = (int)name.GetKind() == 0 ? name.GetSpeciesName() : name.GetSpeciesNameRaw();
				byte[] data = name.GetRawData();
				if (data == null)
				{
					// No formula: both parts of the formula data are empty.
					data = new byte[8];
				}
				bool hasTexts = name.IsFlagBit8Set() && !name.IsFlagBit4Set();
				int size = 9 + StringSize(text) + data.Length + StringSize(name.GetOwnerName());
				if (hasTexts)
				{
					size += StringSize(name.GetFirstText()) + StringSize(name.GetSecondText()) + StringSize(name.GetThirdText()) + StringSize(name.GetFourthText());
				}
				bpa.PacketBase record = new bpa.PacketBase(39);
				record.lhs = new byte[size];
				Array.Copy(BitConverter.GetBytes((int)name.GetFlags()), 0, record.lhs, 0, 4);
				record.lhs[4] = name.GetVersion();
				Array.Copy(BitConverter.GetBytes(name.GetPosition() - 1), 0, record.lhs, 5, 4);
				int offset = 9;
				Records9.RecordSerializer.WritePrefixedString(record.lhs, ref offset, text);
				Array.Copy(data, 0, record.lhs, offset, data.Length);
				offset += data.Length;
				Records9.RecordSerializer.WritePrefixedString(record.lhs, ref offset, name.GetOwnerName());
				if (hasTexts)
				{
					Records9.RecordSerializer.WritePrefixedString(record.lhs, ref offset, name.GetFirstText());
					Records9.RecordSerializer.WritePrefixedString(record.lhs, ref offset, name.GetSecondText());
					Records9.RecordSerializer.WritePrefixedString(record.lhs, ref offset, name.GetThirdText());
					Records9.RecordSerializer.WritePrefixedString(record.lhs, ref offset, name.GetFourthText());
				}
				record.WriteTo(this.stream);
			}
		}

		/// <summary>
		/// The cells shown when the book is embedded, when the source gave them.
		/// </summary>
		private void WriteEmbeddedSize()
		{
			object value = this.book.GetOleSize();
			if (!(value is Geometry3.Extent))
			{
				return;
			}
			Geometry3.Extent bounds = (Geometry3.Extent)value;
			bpa.PacketBase record = new bpa.PacketBase(549);
			record.lhs = new byte[16];
			Records9.RecordSerializer.WriteRect(bounds, record.lhs, 0);
			record.WriteTo(this.stream);
		}

		/// <summary>
		/// The cache id of every data table the export numbers, with the relationship id of its
		/// part.
		/// </summary>
		private void WriteCacheIds()
		{
			if (this.site.fileRecords == null)
			{
				return;
			}
			IDictionaryEnumerator entries = this.site.fileRecords.GetEnumerator();
			while (entries.MoveNext())
			{
				Spreadsheet.DataTable2 table = (Spreadsheet.DataTable2)entries.Key;
				App.Parsing.SourceToken token = (App.Parsing.SourceToken)entries.Value;
				if (table.IsExternal || token.Suffix == null)
				{
					continue;
				}
				bpa.PacketBase record = new bpa.PacketBase(386);
				record.lhs = new byte[4 + StringSize(token.Suffix)];
				Array.Copy(BitConverter.GetBytes(Converters2.EnumTextMapper.ParseInt(token.Text)), 0, record.lhs, 0, 4);
				int offset = 4;
				Records9.RecordSerializer.WritePrefixedString(record.lhs, ref offset, token.Suffix);
				record.WriteTo(this.stream);
			}
		}

		private static int StringSize(string text)
		{
			return 4 + (text == null ? 0 : text.Length * 2);
		}
	}
}
