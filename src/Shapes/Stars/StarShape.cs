/*
 * Draws the shape through the generic preset renderer. On each draw, static vertex, segment,
 * path-command, text-rectangle, connection-site and connection-direction tables are combined with
 * one adjust value into a Presets.ShapeDefinition. A ShapeRenderer of kind Moon draws that
 * definition onto GraphicsCanvas, and then the base class paints the text. The adjust value comes
 * from the first option in ShapeData.selection.iil and otherwise defaults to 10800. No fill or
 * stroke switches are set on this renderer.
 */
using Shapes8;

namespace Shapes.Stars
{
	internal class StarShape:bjf.ShapeBase
	{
		internal StarShape(Graphics2.RenderContext context, float offsetX, float offsetY, Diagram.Shape shape) : base(context, offsetX, offsetY, shape)
		{
            _adjustValues = new int[] { 10800 };
		}

		internal override void DrawShape()
		{
            // The int casts truncate the bounds to whole units before both the renderer and the
            // drawing rectangle use them.
            int left = (int)ShapeData.GetLeft();
            int top = (int)ShapeData.GetTop();
            int width = (int)ShapeData.GetWidth();
            int height = (int)ShapeData.GetHeight();
            System.Drawing.RectangleF rect = new System.Drawing.RectangleF(left, top, width, height);
			GraphicsCanvas.imethod_54(); 
			GraphicsCanvas.imethod_55(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);

            int adj = 0;
			// Only the first option counts. It must be an ayg.ShapeOption whose value
			// Convert.ToInt32 accepts; otherwise the cast or the conversion throws.
			if (this.ShapeData.selection.iil.Count > 0)
			{
				adj = System.Convert.ToInt32(((ayg.ShapeOption)this.ShapeData.selection.iil[0]).GetValue());
				_adjustValues = new int[] {adj};
			}
			else
			{
				// Replacing the array drops any adjust value kept from a previous draw once the
				// option list is empty.
				_adjustValues = new int[] {10800};
			}
			// This call also passes _connectionDirections as a final argument.
			global::Presets.ShapeDefinition odPath = new global::Presets.ShapeDefinition(_vertices, _segmentInfo, _pathCommands, _adjustValues, _textRectangles, 21600, 21600, int.MinValue, int.MinValue, _connectionSites, _connectionDirections);

            // An empty line colour is replaced by White on the shape's own line style, so the
            // change outlasts this call.
            if (ShapeData.GetLineStyle().IsColorEmpty())
                ShapeData.GetLineStyle().SetColor(System.Drawing.Color.White);

            Rendering2.ShapeRenderer geomShape = new Rendering2.ShapeRenderer(bxq.ShapeKind.Moon, left, top, width, height, this.ShapeData.GetOutlineStyle().GetColor(),this.ShapeData.GetOutlineStyle().GetWidth(), this.ShapeData.GetLineStyle().GetColor(), odPath);
			geomShape.SetOffsetValue(ShapeData.GetAngle());
			geomShape.Draw(GraphicsCanvas, ShapeData, rect);

			base.PaintText();
		}

		private static readonly System.Drawing.Point[] _vertices = new System.Drawing.Point[] {new System.Drawing.Point(21600, 0), new System.Drawing.Point(-2147483645, -2147483644), new System.Drawing.Point(int.MinValue, 5080), new System.Drawing.Point(int.MinValue, 10800), new System.Drawing.Point(int.MinValue, 16520), new System.Drawing.Point(-2147483645, -2147483643), new System.Drawing.Point(21600, 21600), new System.Drawing.Point(9740, 21600), new System.Drawing.Point(0, 16730), new System.Drawing.Point(0, 10800), new System.Drawing.Point(0, 4870), new System.Drawing.Point(9740, 0), new System.Drawing.Point(21600, 0)};
		private static readonly ushort[] _segmentInfo = new ushort[] {(ushort)8196, (ushort)24576, (ushort)32768};
		private static readonly System.Drawing.Point[] _connectionSites = new System.Drawing.Point[] {new System.Drawing.Point(21600, 0), new System.Drawing.Point(0, 10800), new System.Drawing.Point(21600, 21600), new System.Drawing.Point(int.MinValue, 10800)};
		private static readonly mi.PathCommand[] _pathCommands = new mi.PathCommand[] {new mi.PathCommand((ushort)8192, (short)327, (short)0, (short)0), new mi.PathCommand((ushort)32768, (short)21600, (short)0, (short)327), new mi.PathCommand((ushort)8193, (short)1025, (short)1, (short)2), new mi.PathCommand((ushort)24576, (short)1026, (short)327, (short)0), new mi.PathCommand((ushort)8193, (short)327, (short)1794, (short)10000), new mi.PathCommand((ushort)32768, (short)21600, (short)0, (short)1028), new mi.PathCommand((ushort)8193, (short)327, (short)4000, (short)18900), new mi.PathCommand((ushort)32897, (short)0, (short)10800, (short)1030), new mi.PathCommand((ushort)32898, (short)0, (short)10800, (short)1030), new mi.PathCommand((ushort)24576, (short)1031, (short)1031, (short)0), new mi.PathCommand((ushort)32768, (short)21600, (short)0, (short)1032)};
		/// <summary>
		/// Per-instance, unlike the static tables, and rewritten on every DrawShape call.
		/// </summary>
		private int[] _adjustValues;
		private static readonly cpn.TextRectangle[] _textRectangles = new cpn.TextRectangle[] {new cpn.TextRectangle(new System.Drawing.Point(-2147483639, -2147483640), new System.Drawing.Point(int.MinValue, -2147483638))};
		/// <summary>
		/// Four directions, matching the four entries of _connectionSites.
		/// </summary>
		private static readonly bqi.AdjustHandle[] _connectionDirections = new bqi.AdjustHandle[] {bqi.AdjustHandle.Top, bqi.AdjustHandle.Left, bqi.AdjustHandle.Bottom, bqi.AdjustHandle.Right};
	}
}
