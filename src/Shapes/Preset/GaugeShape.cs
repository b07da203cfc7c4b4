/*
 * Draws a preset shape by passing fixed tables to a Rendering2.ShapeRenderer: vertexes, segment
 * codes, formulas, a text rectangle and connection sites, all in a 21600 by 21600 coordinate
 * space. The static constructor builds these tables once, and every instance shares them. The only
 * value that changes from one draw to the next is the single adjust value held in m_topCut. Draw
 * reads the first adjust value, or the 5400 default, and builds a ShapeDefinition from the tables.
 * It then renders that definition with the outline and fill styles and the shape angle, and draws
 * the text.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace Shapes.Preset
{
    internal class GaugeShape : bjf.ShapeBase
    {
        /// <summary>
        /// 26 path points, filled in by the static constructor and passed unchanged to every
        /// ShapeDefinition.
        /// </summary>
        private static readonly Point[] m_vertexes;

        /// <summary>
        /// 27 segment codes that the definition reads together with m_vertexes.
        /// </summary>
        private static readonly ushort[] m_segments;

        /// <summary>
        /// Four connection sites at the midpoints of the edges of the 21600 box: top, left, bottom
        /// and right.
        /// </summary>
        private static readonly Point[] m_connectionSites;

        /// <summary>
        /// 54 formula entries: ten leading ones, then seven groups of six whose last operand steps
        /// from 450 up to 3150 in steps of 450, then two closing entries.
        /// </summary>
        private static readonly mi.PathCommand[] m_formulas;

        /// <summary>
        /// One-element adjust array passed to ShapeDefinition. Every Draw replaces it, so it holds
        /// only the value from the latest call.
        /// </summary>
        private int[] m_topCut = null;
        /// <summary>
        /// The single text rectangle handed to the definition.
        /// </summary>
        private static readonly cpn.TextRectangle[] m_textRect;
        internal GaugeShape(Graphics2.RenderContext context, float left, float top, Diagram.Shape shape) : base(context, left, top, shape)
        {
            // 5400 is the same default that Draw falls back on when the shape has no adjust value.
            m_topCut = new int[1] { 5400 };
        }
        internal override void Draw()
        {
            // The bounds are cut to whole numbers by the int casts before they reach the rectangle
            // and the renderer.
            int num = (int)ShapeData.GetLeft();
            int num2 = (int)ShapeData.GetTop();
            int num3 = (int)ShapeData.GetWidth();
            int num4 = (int)ShapeData.GetHeight();
            RectangleF rectangleF = new RectangleF(num, num2, num3, num4);
            // The previous smoothing mode is read here, and anti-aliasing is switched on for the
            // renderer.
            SmoothingMode smoothingMode = GraphicsCanvas.GetSmoothingMode();
            GraphicsCanvas.SetSmoothingMode(SmoothingMode.AntiAlias);
            int num5 = 0;
            // The first adjust value, converted with Convert.ToInt32, replaces the default in a
            // fresh one-element array.
            if (ShapeData.selection.AdjustValues.Count > 0)
            {
                num5 = Convert.ToInt32(((ayg.ShapeOption)ShapeData.selection.AdjustValues[0]).GetValue());
                m_topCut = new int[1]
                {
                    num5
                };
            }
            else
            {
                m_topCut = new int[1]
                {
                    5400
                };
            }
            // The two 21600 values set the coordinate space the tables use. The definition is
            // rebuilt on every call so it picks up the current m_topCut.
            global::Presets.ShapeDefinition definition = new global::Presets.ShapeDefinition(m_vertexes, m_segments, m_formulas, m_topCut, m_textRect, 21600, 21600, int.MinValue, int.MinValue, m_connectionSites);
            // For a gradient fill, the style's colour is set to white before the renderer below
            // reads it.
            if (ShapeData.GetLineStyle().IsGradient())
            {
                ShapeData.GetLineStyle().SetColor(Color.White);
            }
            // The renderer gets the outline colour and weight, the fill colour read after any
            // change above, and the definition.
            Rendering2.ShapeRenderer renderer = new Rendering2.ShapeRenderer(bxq.ShapeKind.Sun, num, num2, num3, num4, ShapeData.GetOutlineStyle().GetColor(), ShapeData.GetOutlineStyle().GetWeight(), ShapeData.GetLineStyle().GetColor(), definition);
            // The shape angle is passed in as the renderer's offset value.
            renderer.SetOffsetValue(ShapeData.GetAngle());
            renderer.Draw(GraphicsCanvas, ShapeData, rectangleF);
            // Text is drawn after the shape so it appears on top.
            base.DrawText();
        }
        /// <summary>
        /// Builds the shared tables once, before the first GaugeShape is used; every instance and
        /// every Draw reads the same arrays.
        /// </summary>
        static GaugeShape()
        {
            m_vertexes = new Point[26]
            {
                new Point(0, 10800),
                new Point(int.MinValue + 4, int.MinValue + 8),
                new Point(int.MinValue + 4, int.MinValue + 9),
                new Point(int.MinValue + 10, int.MinValue + 11),
                new Point(int.MinValue + 12, int.MinValue + 13),
                new Point(int.MinValue + 14, int.MinValue + 15),
                new Point(int.MinValue + 16, int.MinValue + 17),
                new Point(int.MinValue + 18, int.MinValue + 19),
                new Point(int.MinValue + 20, int.MinValue + 21),
                new Point(int.MinValue + 22, int.MinValue + 23),
                new Point(int.MinValue + 24, int.MinValue + 25),
                new Point(int.MinValue + 26, int.MinValue + 27),
                new Point(int.MinValue + 28, int.MinValue + 29),
                new Point(int.MinValue + 30, int.MinValue + 31),
                new Point(int.MinValue + 32, int.MinValue + 33),
                new Point(int.MinValue + 34, int.MinValue + 35),
                new Point(int.MinValue + 36, int.MinValue + 37),
                new Point(int.MinValue + 38, int.MinValue + 39),
                new Point(int.MinValue + 40, int.MinValue + 41),
                new Point(int.MinValue + 42, int.MinValue + 43),
                new Point(int.MinValue + 44, int.MinValue + 45),
                new Point(int.MinValue + 46, int.MinValue + 47),
                new Point(int.MinValue + 48, int.MinValue + 49),
                new Point(int.MinValue + 50, int.MinValue + 51),
                new Point(int.MinValue, int.MinValue),
                new Point(int.MinValue + 1, int.MinValue + 1)
            };
            m_segments = new ushort[27]
            {
                2,
                24576,
                32768,
                2,
                24576,
                32768,
                2,
                24576,
                32768,
                2,
                24576,
                32768,
                2,
                24576,
                32768,
                2,
                24576,
                32768,
                2,
                24576,
                32768,
                2,
                24576,
                32768,
                41730,
                24576,
                32768
            };
            m_connectionSites = new Point[4]
            {
                new Point(10800, 0),
                new Point(0, 10800),
                new Point(10800, 21600),
                new Point(21600, 10800)
            };
            // Each array's stated length must match the number of its initialisers, or the code
            // does not compile, so a count must change along with any entry that is added or
            // removed.
            m_formulas = new mi.PathCommand[54]
            {
                new mi.PathCommand(8192, 327, 0, 0),
                new mi.PathCommand(32768, 21600, 0, 327),
                new mi.PathCommand(8192, 327, 0, 2700),
                new mi.PathCommand(8193, 1026, 5080, 7425),
                new mi.PathCommand(8192, 1027, 2540, 0),
                new mi.PathCommand(32768, 10125, 0, 327),
                new mi.PathCommand(8193, 1029, 2120, 7425),
                new mi.PathCommand(8192, 1030, 210, 0),
                new mi.PathCommand(16384, 10800, 1031, 0),
                new mi.PathCommand(32768, 10800, 0, 1031),
                new mi.PathCommand(129, 0, 10800, 450),
                new mi.PathCommand(130, 0, 10800, 450),
                new mi.PathCommand(24705, 1028, 1032, 450),
                new mi.PathCommand(24706, 1028, 1032, 450),
                new mi.PathCommand(24705, 1028, 1033, 450),
                new mi.PathCommand(24706, 1028, 1033, 450),
                new mi.PathCommand(129, 0, 10800, 900),
                new mi.PathCommand(130, 0, 10800, 900),
                new mi.PathCommand(24705, 1028, 1032, 900),
                new mi.PathCommand(24706, 1028, 1032, 900),
                new mi.PathCommand(24705, 1028, 1033, 900),
                new mi.PathCommand(24706, 1028, 1033, 900),
                new mi.PathCommand(129, 0, 10800, 1350),
                new mi.PathCommand(130, 0, 10800, 1350),
                new mi.PathCommand(24705, 1028, 1032, 1350),
                new mi.PathCommand(24706, 1028, 1032, 1350),
                new mi.PathCommand(24705, 1028, 1033, 1350),
                new mi.PathCommand(24706, 1028, 1033, 1350),
                new mi.PathCommand(129, 0, 10800, 1800),
                new mi.PathCommand(130, 0, 10800, 1800),
                new mi.PathCommand(24705, 1028, 1032, 1800),
                new mi.PathCommand(24706, 1028, 1032, 1800),
                new mi.PathCommand(24705, 1028, 1033, 1800),
                new mi.PathCommand(24706, 1028, 1033, 1800),
                new mi.PathCommand(129, 0, 10800, 2250),
                new mi.PathCommand(130, 0, 10800, 2250),
                new mi.PathCommand(24705, 1028, 1032, 2250),
                new mi.PathCommand(24706, 1028, 1032, 2250),
                new mi.PathCommand(24705, 1028, 1033, 2250),
                new mi.PathCommand(24706, 1028, 1033, 2250),
                new mi.PathCommand(129, 0, 10800, 2700),
                new mi.PathCommand(130, 0, 10800, 2700),
                new mi.PathCommand(24705, 1028, 1032, 2700),
                new mi.PathCommand(24706, 1028, 1032, 2700),
                new mi.PathCommand(24705, 1028, 1033, 2700),
                new mi.PathCommand(24706, 1028, 1033, 2700),
                new mi.PathCommand(129, 0, 10800, 3150),
                new mi.PathCommand(130, 0, 10800, 3150),
                new mi.PathCommand(24705, 1028, 1032, 3150),
                new mi.PathCommand(24706, 1028, 1032, 3150),
                new mi.PathCommand(24705, 1028, 1033, 3150),
                new mi.PathCommand(24706, 1028, 1033, 3150),
                new mi.PathCommand(8321, 327, 10800, 450),
                new mi.PathCommand(8321, 327, 10800, 2250)
            };
            // The single text rectangle, given by two corner points.
            m_textRect = new cpn.TextRectangle[1]
            {
                new cpn.TextRectangle(new Point(int.MinValue + 52, int.MinValue + 52), new Point(int.MinValue + 53, int.MinValue + 53))
            };
        }
    }
}
