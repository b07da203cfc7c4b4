/*
 * Draws the shape through the generic preset renderer rather than building a GraphicsPath itself.
 * On each draw, static vertex, segment, path-command, text-rectangle and connection-site tables
 * are combined with one adjust value into a Presets.ShapeDefinition. A ShapeRenderer of kind
 * NoSmoking then draws that definition onto GraphicsCanvas, and the base class paints the text.
 * The adjust value is read from the first option in ShapeData.selection.iil, or defaults to 2700
 * when there is none.
 */
using Shapes8;

namespace Shapes.Callouts
{
	internal class CalloutShape:bjf.ShapeBase
	{
		/// <summary>
		/// The tables are built once for the type and shared by every instance; only _adjustValues
		/// varies per instance.
		/// </summary>
		static CalloutShape()
		{
            _vertices = new System.Drawing.Point[] {new System.Drawing.Point(0,0), new System.Drawing.Point(21600,21600), new System.Drawing.Point(int.MinValue,int.MinValue), new System.Drawing.Point(-2147483647,-2147483647), new System.Drawing.Point(-2147483639,-2147483638), new System.Drawing.Point(-2147483637,-2147483636), new System.Drawing.Point(int.MinValue,int.MinValue), new System.Drawing.Point(-2147483647,-2147483647), new System.Drawing.Point(-2147483635,-2147483634), new System.Drawing.Point(-2147483633,-2147483632)};
            _segmentInfo = new ushort[] {(ushort)41730, (ushort)41988, (ushort)24576, (ushort)41988, (ushort)24576, (ushort)32768};
            // The eight connection sites lie 45 degrees apart on the circle of radius 10800 around
            // (10800, 10800); for example, 10800 − 10800/√2 ≈ 3160.
            _connectionSites = new System.Drawing.Point[] {new System.Drawing.Point(10800,0), new System.Drawing.Point(3160,3160), new System.Drawing.Point(0,10800), new System.Drawing.Point(3160,18440), new System.Drawing.Point(10800,21600), new System.Drawing.Point(18440,18440), new System.Drawing.Point(21600,10800), new System.Drawing.Point(18440,3160)};
            _pathCommands = new mi.PathCommand[] {new mi.PathCommand((ushort)8192, (short)327, (short)0, (short)0), new mi.PathCommand((ushort)32768, (short)21600, (short)0, (short)327), new mi.PathCommand((ushort)32768, (short)10800, (short)0, (short)327), new mi.PathCommand((ushort)8193, (short)327, (short)1, (short)2), new mi.PathCommand((ushort)41088, (short)1027, (short)0, (short)1026), new mi.PathCommand((ushort)32768, (short)10800, (short)0, (short)1027), new mi.PathCommand((ushort)16384, (short)10800, (short)1027, (short)0), new mi.PathCommand((ushort)32768, (short)10800, (short)0, (short)1028), new mi.PathCommand((ushort)16384, (short)10800, (short)1028, (short)0), new mi.PathCommand((ushort)24705, (short)1029, (short)1031, (short)450), new mi.PathCommand((ushort)24706, (short)1029, (short)1031, (short)450), new mi.PathCommand((ushort)24705, (short)1029, (short)1032, (short)450), new mi.PathCommand((ushort)24706, (short)1029, (short)1032, (short)450), new mi.PathCommand((ushort)24705, (short)1030, (short)1032, (short)450), new mi.PathCommand((ushort)24706, (short)1030, (short)1032, (short)450), new mi.PathCommand((ushort)24705, (short)1030, (short)1031, (short)450), new mi.PathCommand((ushort)24706, (short)1030, (short)1031, (short)450)};
            _textRectangles = new cpn.TextRectangle[] {new cpn.TextRectangle(3200, 3200, 18400, 18400)};
        }

		internal CalloutShape(Graphics2.RenderContext context, float offsetX, float offsetY, Diagram.Shape shape) : base(context, offsetX, offsetY, shape)
		{
            _adjustValues = new int[] {2700};
		}

		internal override void DrawShape()
		{
            // The int casts truncate the bounds to whole units, so a left of 10.7 becomes 10.
            int left = (int)ShapeData.GetLeft();
            int top = (int)ShapeData.GetTop();
            int width = (int)ShapeData.GetWidth();
            int height = (int)ShapeData.GetHeight();
            System.Drawing.RectangleF r = new System.Drawing.RectangleF(left, top, width, height);
			GraphicsCanvas.imethod_54(); 
			GraphicsCanvas.imethod_55(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);

            int adj = 0;
			// Only the first option is read. It must be an ayg.ShapeOption whose value
			// Convert.ToInt32 can convert, or the cast or the conversion throws.
			if (this.ShapeData.selection.iil.Count > 0)
			{
				adj = System.Convert.ToInt32(((ayg.ShapeOption)this.ShapeData.selection.iil[0]).GetValue());
                _adjustValues = new int[] {adj};
			}
			else
			{
				// A fresh default is stored here so an adjust value from an earlier draw does not
				// carry over once the option list is empty.
				_adjustValues = new int[] {2700};
			}
			// The definition is rebuilt on every draw so it picks up the adjust value chosen just
			// above.
			global::Presets.ShapeDefinition odPath = new global::Presets.ShapeDefinition(_vertices, _segmentInfo, _pathCommands, _adjustValues, _textRectangles, 21600, 21600, int.MinValue, int.MinValue, _connectionSites);

            // Setting White writes to the shape's own line style, so the change persists for later
            // draws and for any other code reading it.
            if (ShapeData.GetLineStyle().IsColorEmpty())
                ShapeData.GetLineStyle().SetColor(System.Drawing.Color.White);

            Rendering2.ShapeRenderer geomShape = new Rendering2.ShapeRenderer(bxq.ShapeKind.NoSmoking, left, top, width, height, this.ShapeData.GetOutlineStyle().GetColor(),this.ShapeData.GetOutlineStyle().GetWidth(), this.ShapeData.GetLineStyle().GetColor(), odPath);
			geomShape.SetOffsetValue(ShapeData.GetAngle());
			// Fill is switched by GetIsHighlighted and stroke by GetIsVisible.
			geomShape.SetFillEnabled(this.ShapeData.GetIsHighlighted());
			geomShape.SetStrokeEnabled(this.ShapeData.GetIsVisible());
			geomShape.Draw(GraphicsCanvas, ShapeData, r);
			
			// Text is painted after the geometry so it is drawn on top of it.
			base.PaintText();
		}

		private static readonly System.Drawing.Point[] _vertices;
		private static readonly ushort[] _segmentInfo;
		private static readonly System.Drawing.Point[] _connectionSites;
		private static readonly mi.PathCommand[] _pathCommands;
		/// <summary>
		/// Per-instance, unlike the static tables, and replaced on every DrawShape call.
		/// </summary>
		private int[] _adjustValues;
		private static readonly cpn.TextRectangle[] _textRectangles;
	}
}
