/*
 * Holds a snapshot of a cell format's font settings behind read-only getters, for XmlReportWriter
 * to turn into attributes. ItemEntry builds one for a style that sets properties. The
 * parameterless constructor leaves every value at its default and marks the instance as new.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Appearance {
	internal class MarkerStyle {
		private System.Drawing.Color backgroundColor;
		private bool backgroundColorEnabled;
		private bool fillVisible;
		private bool lineVisible;
		private bool allElementsVisible;
		private bool connectorsVisible;
		private string geometryName;
		private double width;
		private k.UnderlineStyle symbolStyle;
		internal App.Formatting2.CellFormat segment;
		/// <summary>
		/// Set only by the parameterless constructor; an instance built from a format keeps it
		/// false.
		/// </summary>
		internal bool isNew;

		[System.Runtime.CompilerServices.SpecialName]
		internal System.Drawing.Color Color() {
				return this.backgroundColor;
		}
				
		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsFilled() {
			return this.backgroundColorEnabled ;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsHollow() {
			return this.fillVisible;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsDashed() {
			return this.lineVisible;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		internal bool HasShadow() {
			return this.allElementsVisible;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsHidden() {
			return this.connectorsVisible;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		internal string Label() {
			return this.geometryName;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		internal double Size() {
			return this.width;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		internal k.UnderlineStyle Symbol() {
			return this.symbolStyle;
		}

		/// <summary>
		/// The colour stays default(Color), which is Color.Empty, and the size stays 0.0, so the
		/// writer emits neither for this instance.
		/// </summary>
		internal MarkerStyle() {
				this.isNew = true;
		}

		/// <summary>
		/// The text properties of a font: its name (Label), size, colour, bold (IsFilled), italic
		/// (IsHollow), underline (IsDashed, Symbol) and strikeout (IsHidden). The font is kept as
		/// segment, whose change flags decide whether the name is written.
		/// </summary>
		internal MarkerStyle(App.Formatting2.CellFormat format) {
			this.segment = format;
			this.geometryName = format.GetFontName();
			this.width = format.GetFontSize();
			this.backgroundColor = format.GetColor();
			this.backgroundColorEnabled = format.IsBold();
			this.fillVisible = format.IsItalic();
			this.symbolStyle = format.GetNumberFormat();
			// True for every underline style except None, so IsDashed is set even for the
			// accounting styles.
			this.lineVisible = this.symbolStyle != k.UnderlineStyle.None;
			// Taken from the format's default-wrap flag, whatever the summary above says.
			this.connectorsVisible = format.IsDefaultWrap();
		}
	}
}
