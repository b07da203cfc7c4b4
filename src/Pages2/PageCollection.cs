/*
 * Holds an ordered list of CellStyle pages for one workbook. Pages are found by index or by exact
 * name. CreateStyledPage and CreatePageFrom only build styles and do not add them to the list.
 * AddNewPage, AddPage and AppendPage append to the list, and CopyPagesFrom appends fresh copies of
 * another collection's pages.
 */
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Formatting3;
using Runtime2;
using Styling5;

namespace Pages2
{
	[DefaultMember("Item"), ComVisible(true)]
	public class PageCollection
	{
		private Workbook2 workbook;
		private ArrayList pages;

		internal PageCollection(Workbook2 workbook)
		{
			pages = new ArrayList();
			this.workbook = workbook;
		}

		/// <summary>
		/// Starts from the workbook's default font: name, underline, rounded size and appearance.
		/// It then sets flags 16 and 34, fill pattern 1, and a background of colour kind 4, with
		/// tint applied as transparency.
		/// </summary>
		public CellStyle CreateStyledPage(con.ColorRef color, double tint)
		{
			CellStyle style = new CellStyle(workbook);
			style.Properties().ApplyFontNameWithUnderline(workbook.GetDefaultFont().GetFontName(), workbook.GetDefaultFont().GetUnderlineKind());
			style.Properties().SetWholeFontSize(workbook.GetDefaultFont().GetFontSizeRounded());
			style.Properties().Appearance.CopyFrom(workbook.GetDefaultFont().Appearance);
			style.SetAttribute((aui.FormatFlag) 16);
			style.SetFillPattern((bty.BorderStyle2) 1);
			style.SetAttribute((aui.FormatFlag) 34);
			style.BackgroundValue.SetColor((ahc.ValueKind) 4, (int) color);
			style.BackgroundValue.ApplyTransparency(tint);
			return style;
		}

		public CellStyle CreatePageFrom(bfz.PageSource source)
		{
			return ReportStyles.BuildStyle(source, workbook);
		}

		/// <summary>
		/// Returns the new page's index, which is the count before adding. Example: with 3 pages it
		/// returns 3.
		/// </summary>
		public int AddNewPage()
		{
			int index = pages.Count;
			CellStyle style = new CellStyle(workbook);
			style.AssignFromSheet(workbook, 15);
			pages.Add(style);
			index += 1;
			return index - 1;
		}

		internal int AddPage(CellStyle style)
		{
			pages.Add(style);
			return pages.Count - 1;
		}

		[SpecialName]
		public CellStyle PageAt(int index)
		{
			return (CellStyle) pages[index];
		}

		/// <summary>
		/// Compares names with string ==, which is ordinal and case-sensitive. Returns the first
		/// match, or null when there is none, including for an empty list.
		/// </summary>
		[SpecialName]
		public CellStyle PageByName(string name)
		{
			int index = 0;
			do
			{
				if (index < PageCount())
				{
					CellStyle style = PageAt(index);
					if (style.StyleName() == name)
					{
						return style;
					}
					index++;
					continue;
				}
				return null;
			} while (true);
		}

		[SpecialName]
		public int PageCount()
		{
			return pages.Count;
		}

		internal void AppendPage(CellStyle style)
		{
			pages.Add(style);
		}

		internal void ClearPages()
		{
			pages.Clear();
		}

		/// <summary>
		/// Appends to the existing pages without clearing them. The style name is copied only when
		/// it is not null.
		/// </summary>
		internal void CopyPagesFrom(PageCollection other)
		{
			for (int index = 0; index < other.pages.Count; index++)
			{
				CellStyle source = (CellStyle) other.pages[index];
				CellStyle copy = new CellStyle(workbook);
				copy.CopyFrom(source);
				if (source.StyleName() != null)
					copy.SetStyleNameValue(source.StyleName());
				pages.Add(copy);
			}
		}
	}
}
