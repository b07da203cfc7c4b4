/*
 * Builds the outline of a nine-point bent arrow made of a triangular head, a vertical stem, and a
 * horizontal foot that runs to the opposite edge. Three adjust values set the head's inner base
 * corner, the stem's outer edge, and the head height. Each is a selected option's value divided by
 * 21600, or a preset fraction, scaled by the width or height. ShapeData.index then picks one of
 * four mirrored orientations, and the nine points go into a single polygon.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using ayg;
using bjf;

namespace App.Shapes.Cube
{
    internal class CubeShape : ShapeBase
    {
        internal CubeShape(Graphics2.RenderContext context, float x, float y, Diagram.Shape shape)
            : base(context, x, y, shape) { }

        internal override GraphicsPath BuildOutline(RectangleF rect)
        {
            float left = rect.X;
            float top = rect.Y;
            float width = rect.Width;
            float height = rect.Height;
            float stemWidth = 0f;
            float headCenter = 0f;
            float headHeight = 0f;
            float firstAdjust = 0f;
            float secondAdjust = 0f;
            float thirdAdjust = 0f;
            // Options are taken by position with no id check: three fill every slot, two fill the
            // second and third, and one fills the first; none, or more than three, use the
            // presets.
            if (ShapeData.selection.Options.Count == 3)
            {
                firstAdjust = width * (Convert.ToSingle(((ShapeOption)ShapeData.selection.Options[0]).GetValue()) / 21600f);
                secondAdjust = width * Convert.ToSingle(((ShapeOption)ShapeData.selection.Options[1]).GetValue()) / 21600f;
                thirdAdjust = height * Convert.ToSingle(((ShapeOption)ShapeData.selection.Options[2]).GetValue()) / 21600f;
            }
            else if (ShapeData.selection.Options.Count == 2)
            {
                firstAdjust = width * 0.41351852f;
                secondAdjust = width * Convert.ToSingle(((ShapeOption)ShapeData.selection.Options[0]).GetValue()) / 21600f;
                thirdAdjust = height * Convert.ToSingle(((ShapeOption)ShapeData.selection.Options[1]).GetValue()) / 21600f;
            }
            else if (ShapeData.selection.Options.Count == 1)
            {
                firstAdjust = width * (Convert.ToSingle(((ShapeOption)ShapeData.selection.Options[0]).GetValue()) / 21600f);
                secondAdjust = width * 0.8565278f;
                thirdAdjust = height * 0.33185184f;
            }
            else
            {
                firstAdjust = width * 0.41351852f;
                secondAdjust = width * 0.8565278f;
                thirdAdjust = height * 0.33185184f;
            }
            // Traced with the presets on a 100 by 100 rectangle: firstAdjust is 41.35 and
            // secondAdjust is 85.65, so stemWidth = 100 - 41.35 - 2 * 14.35 = 29.95 and headCenter
            // = 14.35 + 14.98 = 29.32.
            stemWidth = width - firstAdjust - 2f * (width - secondAdjust);
            headCenter = width - secondAdjust + stemWidth / 2f;
            headHeight = thirdAdjust;
            GraphicsPath graphicsPath = new GraphicsPath();
            // stemOffset reduces to width - secondAdjust (14.35 in the example), and width - 2 *
            // headCenter reduces to firstAdjust, so the head's inner base corner lands exactly at
            // firstAdjust.
            float stemOffset = headCenter - stemWidth / 2f;
            PointF[] array = new PointF[9];
            switch (ShapeData.index)
            {
                // Head on top, pointing up, at the right. Its base runs from x = 41.35 to 100 at y
                // = 33.19 with the tip at x = 70.68; the stem runs down along x = 85.65, and the
                // foot reaches the left edge with thickness stemWidth.
                case 1:
                    array[0] = new PointF(left + (width - 2f * headCenter), top + headHeight);
                    array[1] = new PointF(left + (width - headCenter), top);
                    array[2] = new PointF(left + width, top + headHeight);
                    array[3] = new PointF(left + (width - stemOffset), top + headHeight);
                    array[4] = new PointF(left + (width - stemOffset), top + height);
                    array[5] = new PointF(left, top + height);
                    array[6] = new PointF(left, top + (height - stemWidth));
                    array[7] = new PointF(left + (width - stemWidth - stemOffset), top + (height - stemWidth));
                    array[8] = new PointF(left + (width - stemWidth - stemOffset), top + headHeight);
                    break;
                // Vertical flip of case 1: the head is at the bottom pointing down, and the foot
                // runs along the top.
                case 2:
                    array[0] = new PointF(left + (width - 2f * headCenter), top + height - headHeight);
                    array[1] = new PointF(left + (width - headCenter), top + height);
                    array[2] = new PointF(left + width, top + height - headHeight);
                    array[3] = new PointF(left + (width - stemOffset), top + height - headHeight);
                    array[4] = new PointF(left + (width - stemOffset), top);
                    array[5] = new PointF(left, top);
                    array[6] = new PointF(left, top + stemWidth);
                    array[7] = new PointF(left + (width - stemWidth - stemOffset), top + stemWidth);
                    array[8] = new PointF(left + (width - stemWidth - stemOffset), top + height - headHeight);
                    break;
                // Horizontal mirror of case 2, with the head measured from the left edge and the
                // foot running to the right edge.
                case 3:
                    array[0] = new PointF(left + 2f * headCenter, top + height - headHeight);
                    array[1] = new PointF(left + headCenter, top + height);
                    array[2] = new PointF(left, top + height - headHeight);
                    array[3] = new PointF(left + stemOffset, top + height - headHeight);
                    array[4] = new PointF(left + stemOffset, top);
                    array[5] = new PointF(left + width, top);
                    array[6] = new PointF(left + width, top + stemWidth);
                    array[7] = new PointF(left + stemWidth + stemOffset, top + stemWidth);
                    array[8] = new PointF(left + stemWidth + stemOffset, top + height - headHeight);
                    break;
                // Horizontal mirror of case 1: the head is on top at the left, and the foot runs
                // along the bottom to the right edge.
                case 4:
                    array[0] = new PointF(left + 2f * headCenter, top + headHeight);
                    array[1] = new PointF(left + headCenter, top);
                    array[2] = new PointF(left, top + headHeight);
                    array[3] = new PointF(left + stemOffset, top + headHeight);
                    array[4] = new PointF(left + stemOffset, top + height);
                    array[5] = new PointF(left + width, top + height);
                    array[6] = new PointF(left + width, top + height - stemWidth);
                    array[7] = new PointF(left + stemWidth + stemOffset, top + height - stemWidth);
                    array[8] = new PointF(left + stemWidth + stemOffset, top + headHeight);
                    break;
            }
            // AddPolygon closes the figure, joining array[8] back to array[0].
            graphicsPath.AddPolygon(array);
            return graphicsPath;
        }
    }
}
