using System.Collections;
using System.Text;

namespace te
{
	/// <summary>
	/// The text of a drawing's text body as Layout.Xml.SheetXmlReader.ReadShapeBody reads it: the
	/// paragraphs (joined by line breaks), the runs with the font settings they give, and the
	/// alignment of the first paragraph. ApplyTo puts it into a shape's text; the first body of a
	/// shape replaces the text, a later one is added after it on a new line.
	/// </summary>
	internal class GeometryPath
	{
		private StringBuilder text = new StringBuilder();
		private ArrayList runs = new ArrayList();
		private bool hasAlignment;
		private rv.LineStyle alignment;
		private bool first = true;

		/// <summary>
		/// One run: where it starts and how long it is, and the font settings it gives (a size of
		/// -1, a missing name or colour, and bold or italic of -1 mean not given).
		/// </summary>
		internal class Run
		{
			internal int Start;
			internal int Length;
			internal int SizeTwips = -1;
			internal int Bold = -1;
			internal int Italic = -1;
			internal string FontName;
			internal Fills.ColorChoice Color;
		}

		/// <summary>
		/// The text read so far.
		/// </summary>
		internal string Text
		{
			get { return this.text.ToString(); }
		}

		internal ArrayList Runs
		{
			get { return this.runs; }
		}

		/// <summary>
		/// True when this body is the first of its shape.
		/// </summary>
		internal bool IsFirst
		{
			get { return this.first; }
			set { this.first = value; }
		}

		/// <summary>
		/// Starts a paragraph: every paragraph after the first begins on a new line.
		/// </summary>
		internal void BeginParagraph()
		{
			if (this.text.Length != 0)
			{
				this.text.Append('\n');
			}
		}

		/// <summary>
		/// The alignment of a paragraph; only the first one given is kept.
		/// </summary>
		internal void SetAlignment(rv.LineStyle value)
		{
			if (!this.hasAlignment)
			{
				this.hasAlignment = true;
				this.alignment = value;
			}
		}

		/// <summary>
		/// Adds a run's text; properties, when given, become a run of their own.
		/// </summary>
		internal void AddText(string value, Run properties)
		{
			if (value == null || value.Length == 0)
			{
				return;
			}
			if (properties != null)
			{
				properties.Start = this.text.Length;
				properties.Length = value.Length;
				this.runs.Add(properties);
			}
			this.text.Append(value);
		}

		internal void ApplyTo(Shapes2.TextContent content, apt.CalcContext settings)
		{
			int offset = 0;
			if (this.first || content.GetText() == null || content.GetText().Length == 0)
			{
				content.SetText(this.text.ToString());
			}
			else
			{
				string before = content.GetText() + "\n";
				offset = before.Length;
				content.SetText(before + this.text.ToString());
			}
			if (this.hasAlignment && this.first)
			{
				content.SetHorizontalAlign(this.alignment);
			}
			foreach (Run run in this.runs)
			{
				App.Formatting2.CellFormat format = content.GetOrAddTextRun(offset + run.Start, run.Length).GetStyle();
				if (run.SizeTwips > 0)
				{
					format.SetFontSizeTwips(run.SizeTwips);
				}
				if (run.Bold != -1)
				{
					format.SetBold(run.Bold == 1);
				}
				if (run.Italic != -1)
				{
					format.SetItalic(run.Italic == 1);
				}
				if (run.FontName != null && run.FontName.Length > 0)
				{
					format.SetFontName(run.FontName);
				}
				if (run.Color != null && !run.Color.IsEmpty())
				{
					format.Appearance.CopyFrom(run.Color);
				}
			}
		}
	}
}
