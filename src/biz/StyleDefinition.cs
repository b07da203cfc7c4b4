using System.Drawing;

namespace biz
{
	/// <summary>
	/// A style read from a map layer: its action, colours, line, fill and border options, the
	/// font made for its fill (GetFont, after method_22 gives it a workbook), text and arrow settings
	/// and the other options of its style element. Getters and setters come in pairs over one
	/// field each; a value that was never read keeps its default.
	/// </summary>
	internal class StyleDefinition
	{
		private string action;
		private ckw.ActionCode kind;
		private Color imageColor;
		private Color linkColor;
		private bool lineStyle;
		private bool fillStyle;
		private string imageKey;
		private fr.BorderStyle2 border;
		private string imageY;
		private string imageX;
		private ls.CapStyle capStyle = (ls.CapStyle)6;
		private string uploadTime;
		private App.Formatting2.CellFormat font;
		private bool textShape;
		private bool notEditable;
		private cfu.CfuKind layout;
		private int size;
		private bool noFill;
		private double createTime;
		private double pathLength;
		private bdb.DataKind distance = (bdb.DataKind)8;
		private string nameRef;
		private bool rotatable;
		private bool linePath;
		private bas.DisplayKind legend;
		private amn.AxisReference textGap;
		private bool isLine;
		private string licenseType;

		internal string GetAction() { return this.action; }

		internal void SetAction(string value) { this.action = value; }

		/// <summary>
		/// The chart kind the layer's object is made with (WindowCollection.AddWindow/AddCustomWindow); nothing in
		/// the layer sets it, so it stays (ActionCode)0.
		/// </summary>
		internal ckw.ActionCode GetKind() { return this.kind; }

		internal Color GetImageColor() { return this.imageColor; }

		internal void SetImageColor(Color value) { this.imageColor = value; }

		internal Color GetLinkColor() { return this.linkColor; }

		internal void SetLinkColor(Color value) { this.linkColor = value; }

		internal bool IsLineStyle() { return this.lineStyle; }

		internal void SetIsLineStyle(bool value) { this.lineStyle = value; }

		internal bool IsFillStyle() { return this.fillStyle; }

		internal void SetIsFillStyle(bool value) { this.fillStyle = value; }

		internal string GetImageKey() { return this.imageKey; }

		internal void SetImageKey(string value) { this.imageKey = value; }

		internal fr.BorderStyle2 GetBorderStyle() { return this.border; }

		internal void SetBorderStyle(fr.BorderStyle2 value) { this.border = value; }

		internal string GetImageY() { return this.imageY; }

		internal void SetImageY(string value) { this.imageY = value; }

		internal void SetImageX(string value) { this.imageX = value; }

		/// <summary>
		/// The cap style; (CapStyle)6 when none was read.
		/// </summary>
		internal ls.CapStyle GetCapStyle() { return this.capStyle; }

		internal void SetCapStyle(ls.CapStyle value) { this.capStyle = value; }

		internal string GetUploadTime() { return this.uploadTime; }

		internal void SetUploadTime(string value) { this.uploadTime = value; }

		/// <summary>
		/// Gives the style a font of its own in the workbook; GetFont returns it.
		/// </summary>
		internal void CreateFont(Runtime2.Workbook2 workbook)
		{
			this.font = new App.Formatting2.CellFormat(workbook, null);
		}

		internal void SetIsTextShape(bool value) { this.textShape = value; }

		internal bool IsNotEditable() { return this.notEditable; }

		internal void SetNotEditable(bool value) { this.notEditable = value; }

		internal cfu.CfuKind GetLayoutAlignment() { return this.layout; }

		internal void SetLayoutAlignment(cfu.CfuKind value) { this.layout = value; }

		internal int GetSize() { return this.size; }

		internal void SetSize(int value) { this.size = value; }

		internal bool IsNoFill() { return this.noFill; }

		internal void SetNoFill(bool value) { this.noFill = value; }

		internal double GetCreateTime() { return this.createTime; }

		internal void SetCreateTime(double value) { this.createTime = value; }

		internal double GetPathLength() { return this.pathLength; }

		internal void SetPathLength(double value) { this.pathLength = value; }

		/// <summary>
		/// The distance from the path; (DataKind)8 when none was read.
		/// </summary>
		internal bdb.DataKind GetDistanceFromPath() { return this.distance; }

		internal void SetDistanceFromPath(bdb.DataKind value) { this.distance = value; }

		internal string GetNameRef() { return this.nameRef; }

		internal void SetNameRef(string value) { this.nameRef = value; }

		internal bool IsRotatable() { return this.rotatable; }

		internal void SetRotatable(bool value) { this.rotatable = value; }

		internal bool IsLinePath() { return this.linePath; }

		internal void SetLinePath(bool value) { this.linePath = value; }

		internal bas.DisplayKind GetLegend() { return this.legend; }

		internal void SetLegend(bas.DisplayKind value) { this.legend = value; }

		internal amn.AxisReference GetTextGap() { return this.textGap; }

		internal void SetTextGap(amn.AxisReference value) { this.textGap = value; }

		internal bool IsTextShape() { return this.textShape; }

		internal void SetIsLine(bool value) { this.isLine = value; }

		internal string qxh() { return this.licenseType; }

		internal void qxi(string value) { this.licenseType = value; }

		internal string GetImageX() { return this.imageX; }

		internal App.Formatting2.CellFormat GetFont() { return this.font; }

		internal bool IsLine() { return this.isLine; }
	}
}
