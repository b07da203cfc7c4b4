/*
 * Writes the HTML entry page of a workbook export through a ReportWriter. WriteReport chooses one
 * of three shapes: a blank page when no sheet is selected, a head plus a frameset for a collection
 * of sheets, or a head plus the content of one SheetReport for a single sheet. The head parts
 * share the context's writtenPaths table, looked up by tempDirectory plus a fixed suffix, and fall
 * back to a path built from tempDirectory when it has no entry. Per-sheet files are numbered from
 * 1, so activeSheetIndex, which counts from 0 within the selected sheets, is shifted by one where
 * it names a file. Many parts are switched on or off by a FeatureFlags check of their own.
 */
namespace ReportHtml
{
	using System;
	using System.Globalization;
	using System.Text;
	using App.Records2;
	using Config2;
	using Converters2;
	using Documentation;
	using ev;
	using Documentation2;
	using Fields;
	using FontSources;
	using Metadata3;
	using Options3;
	using Reporting2;
	using Spreadsheet3;
	using TextFormatting;
	using bnk;
	using Writers;

	internal class HtmlReportWriter
	{
		/// <summary>
		/// Binds the writer to the export's context. With no selected sheet only a blank page is
		/// written. Otherwise the page starts on the workbook's active sheet when it is among the
		/// selected ones (else on the first), and the sheet report of the first selected sheet
		/// (of the single sheet outside a collection) writes under framePrefix.
		/// </summary>
		internal HtmlReportWriter(FontSourceContext context, string framePrefix)
		{
			this.context = context;
			this.workbook = context.fontCollection;
			this.sheetCount = context.selectedFaces.Count;
			// With no selected sheet the constructor returns early and leaves currentSheet and
			// sheetReport null; WriteReport then takes only the blank-page path, which touches
			// neither.
			this.blankPage = this.sheetCount == 0;
			this.activeSheetIndex = 0;
			if (this.blankPage)
			{
				return;
			}
			// Sheets are matched by workbook position, and activeSheetIndex becomes the matching
			// sheet's place in selectedFaces. Example: selected sheets at positions 0, 3 and 5
			// with sheet 3 active give activeSheetIndex 1; if none matches, it stays 0.
			int active = this.workbook.Worksheets().GetActiveSheetIndex();
			for (int i = 0; i < this.sheetCount; i++)
			{
				if (((Sheet)context.selectedFaces[i]).Position() == active)
				{
					this.activeSheetIndex = i;
					break;
				}
			}
			// Outside a collection the first selected sheet is used whatever activeSheetIndex is,
			// though that index is still written by WriteWindowSettings.
			this.currentSheet = (Sheet)context.selectedFaces[context.IsCollection ? this.activeSheetIndex : 0];
			this.sheetReport = new SheetReport(context, 0, framePrefix);
		}

		/// <summary>
		/// Replaces every occurrence of one fixed substring with another; used on sheet names and
		/// on defined-name names and values before they are written.
		/// </summary>
		private string EscapeName(string name)
		{
			return name.Replace(FeatureFlags.GetString(597568), FeatureFlags.GetString(597574));
		}

		internal void WriteReport(ReportWriter writer, string basePath, string fileName, string contentType, string encoding, HtmlSaveOptions options)
		{
			// When this flag is off nothing is written and no writer is obtained.
			bool flag = FeatureFlags.IsEnabled(23008);
			if (flag)
			{
				ReportWriter output = this.context.GetWriter(writer, basePath, fileName, contentType, encoding);
				try
				{
					// WriteBlankPage flushes the output; closing is left to the finally block.
					if (this.blankPage)
					{
						this.WriteBlankPage(output);
					}
					else
					{
						// The head is written in this order: meta tags, stylesheet links, title,
						// document properties, then the sheet script for a collection or the
						// single-sheet head otherwise, then workbook data. The body is a frameset
						// for a collection or the sheet's own content otherwise.
						output.WriteHtmlStart(true, false);
						output.WriteNewLine();
						output.BeginHead();
						output.WriteMetaTags(this.context.IsCollection);
						this.WriteStylesheetLinks(output);
						this.WriteTitle(output);
						this.WriteDocumentProperties(output);
						if (this.context.IsCollection)
						{
							this.WriteSheetScript(output);
						}
						else
						{
							this.WriteSingleSheetHead(output);
						}
						this.WriteWorkbookData(output);
						output.EndHead();
						if (this.context.IsCollection)
						{
							this.WriteFrameset(output);
						}
						else
						{
							this.sheetReport.WriteContent(output, basePath, fileName, contentType, encoding, options);
						}
						output.WriteHtmlEnd();
						output.WriteNewLine();
						output.Flush();
					}
				}
				finally
				{
					// A writer supplied by the caller is left open for the caller. The output is
					// closed here only when writer was null and the context has no input stream,
					// and this also happens when writing throws.
					if (!this.context.HasInputStream() && output != null && writer == null)
					{
						output.Close();
					}
				}
			}
		}

		private void WriteBlankPage(ReportWriter output)
		{
			output.WriteHtmlStart(true, false);
			output.WriteNewLine();
			output.BeginHead();
			// Meta tags are written as for a non-collection page, and no stylesheet links, scripts
			// or workbook data go into this head.
			output.WriteMetaTags(false);
			this.WriteTitle(output);
			this.WriteDocumentProperties(output);
			output.EndHead();
			// Three fixed lines form the blank page's body.
			output.WriteLine(FeatureFlags.GetString(591976));
			output.WriteLine(FeatureFlags.GetString(592038));
			output.WriteLine(FeatureFlags.GetString(592084));
			output.WriteHtmlEnd();
			output.WriteNewLine();
			output.Flush();
		}

		private void WriteTitle(ReportWriter output)
		{
			// Nothing is written for a null or empty label; otherwise the label is HTML-escaped
			// and placed between two fixed strings.
			bool flag = this.context.label != null && this.context.label.Length > 0;
			if (flag)
			{
				string line = FeatureFlags.GetString(592102) + MarkupHelpers.EscapeHtml(this.context.label) + FeatureFlags.GetString(592120);
				output.WriteLine(line);
			}
		}

		private void WriteSingleSheetHead(ReportWriter output)
		{
			// Fixed lines open a block, the sheet report's signature and the TypeDocumenter output
			// follow, and two fixed lines close it. sheetReport must exist, so this runs only for
			// a page that is neither blank nor a collection.
			output.WriteLine(FeatureFlags.GetString(592140));
			output.WriteLine(FeatureFlags.GetString(592158));
			output.WriteLine(FeatureFlags.GetString(592180));
			output.WriteLine(FeatureFlags.GetString(592262));
			this.sheetReport.WriteSignature(output);
			output.WriteNewLine();
			TypeDocumenter documenter = new TypeDocumenter(this.context);
			documenter.WriteDocument(output);
			output.WriteLine(FeatureFlags.GetString(592346));
			output.WriteLine(FeatureFlags.GetString(592356));
		}

		private void WriteStylesheetLinks(ReportWriter output)
		{
			// The first link uses a path already recorded in writtenPaths for this key and falls
			// back to tempDirectory plus a fixed suffix. The other two links are always built from
			// tempDirectory.
			bool flag = FeatureFlags.IsEnabled(23012);
			if (flag)
			{
				string text = (string)this.context.writtenPaths[this.context.tempDirectory + FeatureFlags.GetString(592376)];
				bool flag2 = text != null;
				if (flag2)
				{
					output.WriteLine(FeatureFlags.GetString(592406) + text + FeatureFlags.GetString(592462));
				}
				else
				{
					output.WriteLine(FeatureFlags.GetString(592470) + this.context.tempDirectory + FeatureFlags.GetString(592526));
				}
				output.WriteLine(FeatureFlags.GetString(592560) + this.context.tempDirectory + FeatureFlags.GetString(592626));
				output.WriteLine(FeatureFlags.GetString(592660) + this.context.tempDirectory + FeatureFlags.GetString(592728));
			}
		}

		private void WriteDocumentProperties(ReportWriter output)
		{
			// Each property is written between its own fixed opening and closing strings and is
			// skipped when it holds no value: strings when empty, numbers when zero or negative,
			// dates when equal to DateTime.MinValue. Example: a revision of 0 and an empty tag
			// produce no line for either.
			bool flag = FeatureFlags.IsEnabled(23016);
			if (flag)
			{
				output.WriteLine(FeatureFlags.GetString(592760));
				output.WriteLine(FeatureFlags.GetString(592812));
				PropertyBag properties = this.context.fontCollection.GetWorkbook().GetProperties();
				string text = properties.GetAlias();
				bool flag2 = text.Length > 0;
				if (flag2)
				{
					// Text values are HTML-escaped; numeric values are formatted by
					// EnumTextMapper.
					output.WriteLine(FeatureFlags.GetString(592862) + MarkupHelpers.EscapeHtml(text) + FeatureFlags.GetString(592888));
				}
				text = properties.GetTag();
				bool flag3 = text.Length > 0;
				if (flag3)
				{
					output.WriteLine(FeatureFlags.GetString(592912) + MarkupHelpers.EscapeHtml(text) + FeatureFlags.GetString(592942));
				}
				text = properties.GetTitle();
				bool flag4 = text.Length > 0;
				if (flag4)
				{
					output.WriteLine(FeatureFlags.GetString(592970) + MarkupHelpers.EscapeHtml(text) + FeatureFlags.GetString(592998));
				}
				text = properties.GetVersion();
				bool flag5 = text.Length > 0;
				if (flag5)
				{
					output.WriteLine(FeatureFlags.GetString(593024) + MarkupHelpers.EscapeHtml(text) + FeatureFlags.GetString(593056));
				}
				int num = properties.GetRevision();
				bool flag6 = num > 0;
				if (flag6)
				{
					output.WriteLine(FeatureFlags.GetString(593086) + EnumTextMapper.FormatInt(num) + FeatureFlags.GetString(593118));
				}
				double num2 = properties.GetWeight();
				bool flag7 = num2 > 0.0;
				if (flag7)
				{
					output.WriteLine(FeatureFlags.GetString(593148) + EnumTextMapper.FormatDouble(num2) + FeatureFlags.GetString(593182));
				}
				DateTime dateTime = properties.GetModifiedDate();
				bool flag8 = dateTime > DateTime.MinValue;
				if (flag8)
				{
					// Dates use a fixed pattern and the invariant culture, so the output does not
					// change with the current thread's culture.
					text = dateTime.ToString(FeatureFlags.GetString(593214), CultureInfo.InvariantCulture);
					output.WriteLine(FeatureFlags.GetString(593262) + text + FeatureFlags.GetString(593300));
				}
				dateTime = properties.GetCreatedDate();
				bool flag9 = dateTime > DateTime.MinValue;
				if (flag9)
				{
					text = dateTime.ToString(FeatureFlags.GetString(593336), CultureInfo.InvariantCulture);
					output.WriteLine(FeatureFlags.GetString(593384) + text + FeatureFlags.GetString(593414));
				}
				dateTime = properties.GetExpiryDate();
				bool flag10 = dateTime > DateTime.MinValue;
				if (flag10)
				{
					text = dateTime.ToString(FeatureFlags.GetString(593442), CultureInfo.InvariantCulture);
					output.WriteLine(FeatureFlags.GetString(593490) + text + FeatureFlags.GetString(593524));
				}
				num = properties.GetSequence();
				bool flag11 = num > 0;
				if (flag11)
				{
					output.WriteLine(FeatureFlags.GetString(593556) + EnumTextMapper.FormatInt(num) + FeatureFlags.GetString(593582));
				}
				num = properties.GetRank();
				bool flag12 = num > 0;
				if (flag12)
				{
					output.WriteLine(FeatureFlags.GetString(593606) + EnumTextMapper.FormatInt(num) + FeatureFlags.GetString(593632));
				}
				num = properties.GetHeight();
				bool flag13 = num > 0;
				if (flag13)
				{
					output.WriteLine(FeatureFlags.GetString(593656) + EnumTextMapper.FormatInt(num) + FeatureFlags.GetString(593692));
				}
				text = properties.GetCategory();
				bool flag14 = text.Length > 0;
				if (flag14)
				{
					output.WriteLine(FeatureFlags.GetString(593726) + MarkupHelpers.EscapeHtml(text) + FeatureFlags.GetString(593758));
				}
				text = properties.GetStatus();
				bool flag15 = text.Length > 0;
				if (flag15)
				{
					output.WriteLine(FeatureFlags.GetString(593788) + MarkupHelpers.EscapeHtml(text) + FeatureFlags.GetString(593818));
				}
				text = properties.GetComment();
				bool flag16 = text.Length > 0;
				if (flag16)
				{
					output.WriteLine(FeatureFlags.GetString(593846) + MarkupHelpers.EscapeHtml(text) + FeatureFlags.GetString(593876));
				}
				num = properties.GetWidth();
				bool flag17 = num > 0;
				if (flag17)
				{
					output.WriteLine(FeatureFlags.GetString(593904) + EnumTextMapper.FormatInt(num) + FeatureFlags.GetString(593930));
				}
				num = properties.GetPriority();
				bool flag18 = num > 0;
				if (flag18)
				{
					output.WriteLine(FeatureFlags.GetString(593954) + EnumTextMapper.FormatInt(num) + FeatureFlags.GetString(593980));
				}
				num = properties.GetOrdinal();
				bool flag19 = num > 0;
				if (flag19)
				{
					output.WriteLine(FeatureFlags.GetString(594004) + EnumTextMapper.FormatInt(num) + FeatureFlags.GetString(594040));
				}
				num = properties.GetDepth();
				bool flag20 = num > 0;
				if (flag20)
				{
					output.WriteLine(FeatureFlags.GetString(594074) + EnumTextMapper.FormatInt(num) + FeatureFlags.GetString(594130));
				}
				output.WriteLine(FeatureFlags.GetString(594184));
				output.WriteLine(FeatureFlags.GetString(594234));
			}
		}

		private void WriteSheetScript(ReportWriter output)
		{
			// Unlike the stylesheet and property writers, this one runs only when its flag is off.
			bool flag = FeatureFlags.IsEnabled(23020);
			if (!flag)
			{
				output.WriteLine(FeatureFlags.GetString(594274));
				// Sheet files are numbered from 1 to sheetCount. For sheet 2 the lookup key is
				// tempDirectory, a fixed prefix, PadNumber(2, 3) and a fixed suffix, and the same
				// pieces build the fallback path when writtenPaths has no entry.
				for (int i = 1; i <= this.sheetCount; i++)
				{
					string text = (string)this.context.writtenPaths[this.context.tempDirectory + FeatureFlags.GetString(594326) + MarkupHelpers.PadNumber(i, 3) + FeatureFlags.GetString(594342)];
					bool flag2 = text != null;
					if (flag2)
					{
						output.WriteLine(FeatureFlags.GetString(594354) + text + FeatureFlags.GetString(594406));
					}
					else
					{
						output.WriteLine(string.Concat(FeatureFlags.GetString(594414), this.context.tempDirectory, FeatureFlags.GetString(594466), MarkupHelpers.PadNumber(i, 3), FeatureFlags.GetString(594482)));
					}
				}
				output.WriteNewLine();
				output.WriteLine(FeatureFlags.GetString(594498));
				output.WriteNewLine();
				output.WriteLine(FeatureFlags.GetString(594538));
				output.WriteLine(FeatureFlags.GetString(594602));
				output.WriteLine(FeatureFlags.GetString(594614) + EnumTextMapper.FormatInt(this.sheetCount) + FeatureFlags.GetString(594644));
				output.WriteNewLine();
				output.WriteLine(FeatureFlags.GetString(594650));
				// This list is indexed from 0 and holds URL-encoded sheet names. It stops at the
				// first sheet that is not visible, so no later sheet gets an entry, even a visible
				// one.
				for (int j = 0; j < this.context.selectedFaces.Count; j++)
				{
					Sheet sheet = (Sheet)this.context.selectedFaces[j];
					bool flag3 = !sheet.IsVisible();
					if (flag3)
					{
						break;
					}
					output.WriteLine(FeatureFlags.GetString(594720) + EnumTextMapper.FormatInt(j) + FeatureFlags.GetString(594744) + MarkupHelpers.UrlEncode(sheet.Name()) + FeatureFlags.GetString(594754));
				}
				output.WriteNewLine();
				output.WriteNewLine();
				output.WriteNewLine();
				// HelpWriter receives the 0-based active index within the selected sheets.
				HelpWriter.WriteHelpPage(output, this.activeSheetIndex);
				output.WriteLine(FeatureFlags.GetString(594762));
				output.WriteLine(FeatureFlags.GetString(594784));
			}
		}

		private void WriteWorkbookData(ReportWriter output)
		{
			// Runs only when its flag is off.
			bool flag = FeatureFlags.IsEnabled(23024);
			if (!flag)
			{
				output.WriteLine(FeatureFlags.GetString(594808));
				output.WriteLine(FeatureFlags.GetString(594860));
				output.WriteLine(FeatureFlags.GetString(594900));
				bool flag2 = this.context.IsCollection;
				if (flag2)
				{
					// Each selected sheet gets an entry numbered i + 1, which matches the 1-based
					// file numbers used by WriteSheetScript and WriteFrameset.
					for (int i = 0; i < this.context.selectedFaces.Count; i++)
					{
						Sheet sheet = (Sheet)this.context.selectedFaces[i];
						this.WriteSheetEntry(output, sheet, i + 1);
					}
				}
				else
				{
					// A single sheet is described inline from currentSheet and the sheet report,
					// not by a reference to a file.
					output.WriteLine(FeatureFlags.GetString(594946));
					output.WriteLine(FeatureFlags.GetString(594992) + this.EscapeName(this.currentSheet.Name()) + FeatureFlags.GetString(595020));
					this.sheetReport.WriteFlags(output);
					this.sheetReport.WriteParameters(output);
					output.WriteLine(FeatureFlags.GetString(595042));
				}
				output.WriteLine(FeatureFlags.GetString(595090));
				// Only a collection gets this extra reference. It again prefers a recorded path
				// over one built from tempDirectory.
				bool flag3 = this.context.IsCollection;
				if (flag3)
				{
					string text = (string)this.context.writtenPaths[this.context.tempDirectory + FeatureFlags.GetString(595138)];
					bool flag4 = text != null;
					if (flag4)
					{
						output.WriteLine(FeatureFlags.GetString(595172) + text + FeatureFlags.GetString(595220));
					}
					else
					{
						output.WriteLine(FeatureFlags.GetString(595230) + this.context.tempDirectory + FeatureFlags.GetString(595278));
					}
				}
				// Window settings, a fixed line and the defined names follow in this order for
				// both kinds of page.
				this.WriteWindowSettings(output);
				output.WriteLine(FeatureFlags.GetString(595318));
				this.WriteNames(output);
				output.WriteLine(FeatureFlags.GetString(595360));
			}
		}

		private void WriteSheetEntry(ReportWriter output, Sheet sheet, int number)
		{
			// Writes the sheet's escaped name and a reference to its numbered file, looked up in
			// writtenPaths before falling back to a path built from tempDirectory. Example: number
			// 1 uses PadNumber(1, 3) in both the key and the fallback.
			bool flag = FeatureFlags.IsEnabled(23028);
			if (flag)
			{
				output.WriteLine(FeatureFlags.GetString(595400));
				output.WriteLine(FeatureFlags.GetString(595446) + this.EscapeName(sheet.Name()) + FeatureFlags.GetString(595474));
				string text = (string)this.context.writtenPaths[this.context.tempDirectory + FeatureFlags.GetString(595496) + MarkupHelpers.PadNumber(number, 3) + FeatureFlags.GetString(595512)];
				bool flag2 = text != null;
				if (flag2)
				{
					output.WriteLine(FeatureFlags.GetString(595524) + text + FeatureFlags.GetString(595586));
				}
				else
				{
					output.WriteLine(string.Concat(FeatureFlags.GetString(595596), this.context.tempDirectory, FeatureFlags.GetString(595658), MarkupHelpers.PadNumber(number, 3), FeatureFlags.GetString(595674)));
				}
				output.WriteLine(FeatureFlags.GetString(595692));
			}
		}

		private void WriteWindowSettings(ReportWriter output)
		{
			// Each window value comes from the workbook settings and is formatted by
			// EnumTextMapper. The active tab written is activeSheetIndex, a place among the
			// selected sheets and not the workbook position.
			bool flag = FeatureFlags.IsEnabled(23032);
			if (flag)
			{
				Runtime2.Workbook2 book = this.context.fontCollection.GetWorkbook();
				output.WriteLine(FeatureFlags.GetString(595740) + EnumTextMapper.FormatInt(book.GetSettings().GetWindow().GetWindowHeight()) + FeatureFlags.GetString(595780));
				output.WriteLine(FeatureFlags.GetString(595818) + EnumTextMapper.FormatInt(book.GetSettings().GetWindow().GetWindowWidth()) + FeatureFlags.GetString(595856));
				output.WriteLine(FeatureFlags.GetString(595892) + EnumTextMapper.FormatInt(book.GetSettings().GetWindow().GetWindowTop()) + FeatureFlags.GetString(595928));
				output.WriteLine(FeatureFlags.GetString(595962) + EnumTextMapper.FormatInt(book.GetSettings().GetWindow().GetWindowLeft()) + FeatureFlags.GetString(595998));
				output.WriteLine(FeatureFlags.GetString(596032));
				output.WriteLine(FeatureFlags.GetString(596072) + EnumTextMapper.FormatInt(book.GetSettings().GetWindow().GetTabRatio()) + FeatureFlags.GetString(596104));
				output.WriteLine(FeatureFlags.GetString(596134) + EnumTextMapper.FormatInt(this.activeSheetIndex) + FeatureFlags.GetString(596172));
				// Scrollbar and tab lines are written only when the setting is off, so a window
				// that shows all of them adds none of these lines.
				bool flag2 = !book.GetSettings().GetWindow().ShowHorizontalScroll();
				if (flag2)
				{
					output.WriteLine(FeatureFlags.GetString(596208));
				}
				bool flag3 = !book.GetSettings().GetWindow().ShowVerticalScroll();
				if (flag3)
				{
					output.WriteLine(FeatureFlags.GetString(596272));
				}
				bool flag4 = !book.GetSettings().GetWindow().ShowTabs();
				if (flag4)
				{
					output.WriteLine(FeatureFlags.GetString(596332));
				}
			}
		}

		private void WriteFrameset(ReportWriter output)
		{
			// Runs only when its flag is off.
			bool flag = FeatureFlags.IsEnabled(23036);
			if (!flag)
			{
				output.WriteLine(FeatureFlags.GetString(596382));
				// The first frame points at the active sheet's file. activeSheetIndex counts from
				// 0 and files count from 1, so activeSheetIndex 2 looks up file number 3.
				string text = (string)this.context.writtenPaths[this.context.tempDirectory + FeatureFlags.GetString(596532) + MarkupHelpers.PadNumber(this.activeSheetIndex + 1, 3) + FeatureFlags.GetString(596548)];
				bool flag2 = text != null;
				if (flag2)
				{
					output.WriteLine(FeatureFlags.GetString(596560) + text + FeatureFlags.GetString(596598));
				}
				else
				{
					output.WriteLine(string.Concat(FeatureFlags.GetString(596636), this.context.tempDirectory, FeatureFlags.GetString(596674), MarkupHelpers.PadNumber(this.activeSheetIndex + 1, 3), FeatureFlags.GetString(596690)));
				}
				output.WriteLine(FeatureFlags.GetString(596736) + this.context.tempDirectory + FeatureFlags.GetString(596774));
				output.WriteLine(FeatureFlags.GetString(596894));
				output.WriteLine(FeatureFlags.GetString(596928));
				output.WriteLine(FeatureFlags.GetString(596956));
				output.WriteLine(FeatureFlags.GetString(597110));
				output.WriteLine(FeatureFlags.GetString(597140));
				output.WriteLine(FeatureFlags.GetString(597176));
			}
		}

		private void WriteNames(ReportWriter output)
		{
			// Runs only when its flag is off and goes through every name in the workbook.
			bool flag = FeatureFlags.IsEnabled(23040);
			if (!flag)
			{
				foreach (PokemonRecord record in this.workbook.GetWorkbook().GetNames())
				{
					// Names of kind External are skipped, as are two fixed names compared without
					// regard to case.
					bool flag2 = record.GetKind() != FieldKind.External && string.Compare(record.GetSpeciesName(), FeatureFlags.GetString(597210), true) != 0 && string.Compare(record.GetSpeciesName(), FeatureFlags.GetString(597234), true) != 0;
					if (flag2)
					{
						string text = record.GetDecodedText();
						// Text of length 0 or 1 is skipped; otherwise its first character is
						// dropped. If the rest contains one fixed substring or equals another
						// fixed string, a fixed replacement text is written instead.
						bool flag3 = text != null && text.Length > 1;
						if (flag3)
						{
							text = text.Substring(1);
							bool flag4 = text.IndexOf(FeatureFlags.GetString(597262)) != -1 || text.Equals(FeatureFlags.GetString(597276));
							if (flag4)
							{
								text = FeatureFlags.GetString(597284);
							}
							int num = -1;
							// A position of 0 leaves num at -1. Otherwise position minus 1 is
							// matched against each selected sheet's workbook position, and num
							// becomes that sheet's index among the selected sheets. Example:
							// position 4 matches the sheet at workbook position 3; if that sheet
							// is selectedFaces[1], num is 1. A name whose sheet is not selected
							// also keeps -1.
							bool flag5 = record.GetPosition() != 0;
							if (flag5)
							{
								for (int i = 0; i < this.context.selectedFaces.Count; i++)
								{
									Sheet sheet = (Sheet)this.context.selectedFaces[i];
									bool flag6 = record.GetPosition() - 1 == sheet.Position();
									if (flag6)
									{
										num = i;
										break;
									}
								}
							}
							output.WriteLine(FeatureFlags.GetString(597298));
							output.WriteLine(FeatureFlags.GetString(597330) + this.EscapeName(record.GetSpeciesName()) + FeatureFlags.GetString(597354));
							// Marked names get one extra fixed line.
							bool flag7 = record.IsMarked();
							if (flag7)
							{
								output.WriteLine(FeatureFlags.GetString(597376));
							}
							// The sheet index line appears only when a selected sheet matched.
							bool flag8 = num != -1;
							if (flag8)
							{
								output.WriteLine(FeatureFlags.GetString(597406) + num + FeatureFlags.GetString(597442));
							}
							output.WriteLine(FeatureFlags.GetString(597476) + this.EscapeName(text) + FeatureFlags.GetString(597506));
							output.WriteLine(FeatureFlags.GetString(597534));
						}
					}
				}
			}
		}

		/// <summary>
		/// Taken from context.fontCollection; WriteNames reads the defined names from its workbook.
		/// </summary>
		private Metadata7.Workbook2 workbook;

		/// <summary>
		/// Index into context.selectedFaces, not a workbook position; 0 when no selected sheet is
		/// active or the page is blank.
		/// </summary>
		private int activeSheetIndex;

		/// <summary>
		/// Number of selected sheets when the writer was built, used for the blank-page test and
		/// the script's sheet count.
		/// </summary>
		private int sheetCount;

		/// <summary>
		/// Sheet described by the single-sheet page; null on a blank page.
		/// </summary>
		private Sheet currentSheet;

		private SheetReport sheetReport;

		/// <summary>
		/// True when no sheet was selected; sends WriteReport down the blank-page path.
		/// </summary>
		private bool blankPage;

		private FontSourceContext context;
	}
}
