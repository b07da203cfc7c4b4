using System;
using System.IO;

namespace Writers2
{
	/// <summary>
	/// Writes a chart sheet as a binary part, the records App.Commands.CommandProcessor reads back:
	/// begin sheet (129), the sheet's properties (651: tab colour and code name), its view (139, 141,
	/// 142), margins (476), page setup (652), header and footer (479), the references to its
	/// drawing (550), comment drawing (551) and picture (562), and end sheet (130). It writes what
	/// App.Export3.SheetWriter writes for the same sheet in a package of XML parts.
	/// </summary>
	internal class ContentWriter
	{
		private Export10.PackageExporter exporter;

		private Web.Build.SiteBuilder site;

		private MemoryStream stream;

		internal ContentWriter(Export10.PackageExporter exporter, Web.Build.SiteBuilder site)
		{
			this.exporter = exporter;
			this.site = site;
		}

		/// <summary>
		/// Single use: the records are collected in memory and stored under filename.
		/// </summary>
		internal void WritePackage(Reporting.Export.ReportExporter item, string filename, kq.WriteOptions output)
		{
			this.stream = new MemoryStream();
			Spreadsheet3.Sheet sheet = item.Sheet;
			App.Printing.PageSetup setup = sheet.ActiveRows();
			new bpa.PacketBase(129).WriteTo(this.stream);
			this.WriteProperties(sheet);
			this.WriteView(sheet);
			this.WriteMargins(setup);
			this.WritePageSetup(setup);
			this.WriteHeaderFooter(setup);
			WriteReference(550, item.Background == null ? null : item.Background.Path, this.stream);
			WriteReference(551, item.ChartStore == null ? null : item.ChartStore.Reference, this.stream);
			WriteReference(562, item.ImagePart, this.stream);
			new bpa.PacketBase(130).WriteTo(this.stream);
			Export10.PackageExporter.WriteMemoryStream(filename, this.stream, output);
			this.stream.Close();
			this.stream = null;
		}

		/// <summary>
		/// The sheet's properties: its tab colour and code name (Reporting.Names.ExternalNameRecord).
		/// </summary>
		private void WriteProperties(Spreadsheet3.Sheet sheet)
		{
			Reporting.Names.ExternalNameRecord record = new Reporting.Names.ExternalNameRecord();
			record.WriteExternalName(sheet);
			record.WriteTo(this.stream);
		}

		/// <summary>
		/// The one view between its begin and end records: selected state and zoom
		/// (FlagBytes.FlagsPayloadWriter).
		/// </summary>
		private void WriteView(Spreadsheet3.Sheet sheet)
		{
			new bpa.PacketBase(139).WriteTo(this.stream);
			FlagBytes.FlagsPayloadWriter view = new FlagBytes.FlagsPayloadWriter();
			view.WriteFlagsRecord(sheet);
			view.WriteTo(this.stream);
			new bpa.PacketBase(142).WriteTo(this.stream);
		}

		/// <summary>
		/// Left, right, top, bottom, header and footer margins, in inches.
		/// </summary>
		private void WriteMargins(App.Printing.PageSetup setup)
		{
			bpa.PacketBase record = new bpa.PacketBase(476);
			record.lhs = new byte[48];
			Array.Copy(BitConverter.GetBytes(setup.GetLeftMarginInches()), 0, record.lhs, 0, 8);
			Array.Copy(BitConverter.GetBytes(setup.GetRightMarginInches()), 0, record.lhs, 8, 8);
			Array.Copy(BitConverter.GetBytes(setup.GetTopMarginInches()), 0, record.lhs, 16, 8);
			Array.Copy(BitConverter.GetBytes(setup.GetBottomMarginInches()), 0, record.lhs, 24, 8);
			Array.Copy(BitConverter.GetBytes(setup.GetHeaderMarginInches()), 0, record.lhs, 32, 8);
			Array.Copy(BitConverter.GetBytes(setup.GetFooterMarginInches()), 0, record.lhs, 40, 8);
			record.WriteTo(this.stream);
		}

		/// <summary>
		/// Paper size and the two resolutions, one copy, the first page number, then the flags at
		/// byte 18: 0x01 colour mode 0, 0x04 gridlines, 0x10 a first page number given, 0x20
		/// draft.
		/// </summary>
		private void WritePageSetup(App.Printing.PageSetup setup)
		{
			bpa.PacketBase record = new bpa.PacketBase(652);
			record.lhs = new byte[20];
			Array.Copy(BitConverter.GetBytes((int)setup.GetPaperSize()), 0, record.lhs, 0, 4);
			Array.Copy(BitConverter.GetBytes(setup.GetHorizontalDpiRaw()), 0, record.lhs, 4, 4);
			Array.Copy(BitConverter.GetBytes(setup.GetVerticalDpiRaw()), 0, record.lhs, 8, 4);
			Array.Copy(BitConverter.GetBytes(1), 0, record.lhs, 12, 4);
			int flags = 0;
			if ((int)setup.GetColorMode() == 0)
			{
				flags |= 0x01;
			}
			if (setup.GetPrintGridlines())
			{
				flags |= 0x04;
			}
			if (!setup.GetUseFirstPageNumber())
			{
				flags |= 0x10;
				Array.Copy(BitConverter.GetBytes((short)setup.GetFirstPageNumber()), 0, record.lhs, 16, 2);
			}
			if (setup.GetPrintDraft())
			{
				flags |= 0x20;
			}
			record.lhs[18] = (byte)flags;
			record.WriteTo(this.stream);
		}

		/// <summary>
		/// The flag byte, then the header, footer, first page header and footer, and even page
		/// footer and header, each with its three sections marked left, centre and right.
		/// </summary>
		private void WriteHeaderFooter(App.Printing.PageSetup setup)
		{
			string[] texts = new string[]
			{
				JoinSections(setup.GetHeaderSection(0), setup.GetHeaderSection(1), setup.GetHeaderSection(2)),
				JoinSections(setup.GetFooterSection(0), setup.GetFooterSection(1), setup.GetFooterSection(2)),
				JoinSections(setup.GetFirstPageHeaderSection(0), setup.GetFirstPageHeaderSection(1), setup.GetFirstPageHeaderSection(2)),
				JoinSections(setup.GetFirstPageFooterSection(0), setup.GetFirstPageFooterSection(1), setup.GetFirstPageFooterSection(2)),
				JoinSections(setup.GetEvenPageFooterSection(0), setup.GetEvenPageFooterSection(1), setup.GetEvenPageFooterSection(2)),
				JoinSections(setup.GetEvenPageHeaderSection(0), setup.GetEvenPageHeaderSection(1), setup.GetEvenPageHeaderSection(2))
			};
			int size = 2;
			for (int i = 0; i < texts.Length; i++)
			{
				size += StringSize(texts[i]);
			}
			bpa.PacketBase record = new bpa.PacketBase(479);
			record.lhs = new byte[size];
			record.lhs[0] = setup.GetFlagBits();
			int offset = 2;
			for (int i = 0; i < texts.Length; i++)
			{
				Records9.RecordSerializer.WritePrefixedString(record.lhs, ref offset, texts[i]);
			}
			record.WriteTo(this.stream);
		}

		/// <summary>
		/// The sections as one text, each given section after its marker (&amp;L, &amp;C, &amp;R),
		/// the form App.Formulas4.FormulaTools.SplitTemplateSegments splits again. No section gives
		/// an empty text.
		/// </summary>
		private static string JoinSections(string left, string center, string right)
		{
			System.Text.StringBuilder text = new System.Text.StringBuilder();
			string[] sections = new string[] { left, center, right };
			string markers = "LCR";
			for (int i = 0; i < 3; i++)
			{
				if (sections[i] != null && sections[i].Length > 0)
				{
					text.Append('&').Append(markers[i]).Append(sections[i]);
				}
			}
			return text.ToString();
		}

		/// <summary>
		/// A relationship id record; nothing is written for a missing id.
		/// </summary>
		private static void WriteReference(int type, string id, Stream stream)
		{
			if (id == null)
			{
				return;
			}
			bpa.PacketBase record = new bpa.PacketBase(type);
			record.lhs = new byte[StringSize(id)];
			int offset = 0;
			Records9.RecordSerializer.WritePrefixedString(record.lhs, ref offset, id);
			record.WriteTo(stream);
		}

		private static int StringSize(string text)
		{
			return 4 + (text == null ? 0 : text.Length * 2);
		}
	}
}
