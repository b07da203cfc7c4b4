using System.Collections;

namespace cae {
	/// <summary>
	/// The fill of a shape or chart part: its kind (none, solid, pattern, gradient, texture,
	/// picture...) and, for a pattern, the hatch. The solid, pattern, gradient and picture
	/// settings are created on first use.
	/// </summary>
	public class CellValue {
		private object parent;
		private cox.FillKind kind = cox.FillKind.Automatic;
		private tc.ChartTypeCode hatch = tc.ChartTypeCode.Solid;
		private Styling.ColorSetting solidFill;
		private Palette.Model.CellColorModel patternFill;
		private Charting4.Series2 gradient;
		private Pictures2.PictureItem picture;

		internal CellValue(object parent) {
			this.parent = parent;
		}

		/// <summary>
		/// The shape or chart part this fill belongs to.
		/// </summary>
		internal object GetParent() => parent;

		internal chw.AxisLabelStyle GetBaseFill() => parent as chw.AxisLabelStyle;

		/// <summary>
		/// The workbook the colours and pictures of the fill resolve against.
		/// </summary>
		private Metadata7.Workbook2 GetWorkbook() {
			if (parent is chw.AxisLabelStyle)
				return ((chw.AxisLabelStyle)parent).GetChart().WorkbookContainer.GetWorkbook();
			if (parent is bwf.DrawingObject)
				return ((bwf.DrawingObject)parent).GetWorkbook().GetWorkbook();
			return null;
		}

		internal cox.FillKind GetFillKind() => kind;

		internal void SetFillKind(cox.FillKind value) {
			kind = value;
		}

		/// <summary>
		/// The kind as the chart writers sort fills: solid, gradient, texture, pattern, or picture
		/// (which carries the picture format).
		/// </summary>
		internal cjf.ChartObjectKind Kind {
			get {
				switch (kind) {
				case cox.FillKind.Gradient:
					return cjf.ChartObjectKind.Gradient;
				case cox.FillKind.Texture:
					return cjf.ChartObjectKind.Texture;
				case cox.FillKind.Pattern:
					return cjf.ChartObjectKind.Pattern;
				case cox.FillKind.Picture:
					return cjf.ChartObjectKind.RichText;
				default:
					return cjf.ChartObjectKind.Solid;
				}
			}
		}

		internal cjf.ChartObjectKind atga => Kind;

		internal cjf.ChartObjectKind fillKind => Kind;

		/// <summary>
		/// True unless the fill is turned off.
		/// </summary>
		internal bool IsFilled {
			get { return kind != cox.FillKind.None && kind != cox.FillKind.NoFill; }
			set {
				// Off gives no fill; on gives a solid fill when the fill is off or not set.
				if (!value)
					kind = cox.FillKind.None;
				else if (!IsFilled || kind == cox.FillKind.Automatic)
					kind = cox.FillKind.Solid;
			}
		}

		/// <summary>
		/// The hatch of a pattern fill.
		/// </summary>
		internal tc.ChartTypeCode GetHatchStyle() => hatch;

		internal tc.ChartTypeCode GetPattern() => hatch;

		internal tc.ChartTypeCode GetPatternCode() => hatch;

		internal void SetHatchStyle(tc.ChartTypeCode value) {
			hatch = value;
		}

		// ---- the settings of each kind ----

		/// <summary>
		/// The solid fill: its two colours and its opacity.
		/// </summary>
		internal Styling.ColorSetting GetSolidFill() {
			if (solidFill == null)
				solidFill = new Styling.ColorSetting(parent, GetWorkbook());
			return solidFill;
		}

		internal Styling.ColorSetting GetColor() => GetSolidFill();

		/// <summary>
		/// The pattern fill: its foreground and background colours.
		/// </summary>
		internal Palette.Model.CellColorModel GetPatternFill() {
			if (patternFill == null)
				patternFill = new Palette.Model.CellColorModel(parent, GetWorkbook());
			return patternFill;
		}

		/// <summary>
		/// The gradient fill, or null when none was set.
		/// </summary>
		internal Charting4.Series2 GetGradient() => gradient;

		internal Charting4.Series2 GetGradientFill() {
			if (gradient == null)
				gradient = new Charting4.Series2(parent, GetWorkbook());
			return gradient;
		}

		/// <summary>
		/// The picture or texture of the fill, or null when none was loaded.
		/// </summary>
		internal Pictures2.PictureItem GetPictureIfPresent() => picture;

		internal Pictures2.PictureItem GetPicture() {
			if (picture == null)
				picture = new Pictures2.PictureItem(parent, GetWorkbook());
			return picture;
		}

		internal Pictures2.PictureItem GetTextureFill() => GetPicture();

		internal Pictures2.PictureItem GetRichText() => GetPicture();

		/// <summary>
		/// Joins the picture data read in several records into one array.
		/// </summary>
		internal byte[] JoinChunks(ArrayList chunks) {
			int length = 0;
			foreach (byte[] chunk in chunks)
				length += chunk.Length;
			byte[] data = new byte[length];
			int offset = 0;
			foreach (byte[] chunk in chunks) {
				System.Array.Copy(chunk, 0, data, offset, chunk.Length);
				offset += chunk.Length;
			}
			return data;
		}

		/// <summary>
		/// Makes the fill a picture (a tiled texture when tiled is set) showing data.
		/// </summary>
		internal void LoadPicture(byte[] data, bool tiled) {
			GetPicture().Load(data);
			kind = tiled ? cox.FillKind.Texture : cox.FillKind.Picture;
		}

		/// <summary>
		/// Copies the kind, the hatch and the settings of source.
		/// </summary>
		internal void CopyFrom(CellValue source) {
			kind = source.kind;
			hatch = source.hatch;
			if (source.solidFill != null)
				GetSolidFill().CopyFrom(source.solidFill);
			if (source.patternFill != null)
				GetPatternFill().CopyFrom(source.patternFill);
			if (source.gradient != null)
				GetGradientFill().CopyFrom(source.gradient);
			if (source.picture != null)
				GetPicture().CopyFrom(source.picture);
		}
	}
}
