/*
 * Builds the outline of a callout: a rectangular box with a block arrow joined to one side,
 * pointing up or down, returned as a single eleven-point polygon. Size comes from
 * ShapeData.GetBounds() and the origin from Left and Top. Four lengths are taken either from
 * defaults or from ShapeData.selection.Adjustments, matched by property ids 327 to 330 and scaled
 * from a 21600-unit range to the shape's width or height. ShapeData.index then picks the
 * direction: 2 and 3 put the box on top with the arrow pointing down, while 1 and 4 put the box at
 * the bottom with the arrow pointing up.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using Microsoft.Win32;

using System.Runtime.CompilerServices;
using System.Resources;
namespace Shapes.Arrows2
{
    /// <summary>
    /// Adds no fields of its own; everything the outline needs is read from inherited members such
    /// as ShapeData, Left and Top.
    /// </summary>
    internal class ArrowCalloutShape : bjf.ShapeBase
    {
        /// <summary>
        /// Passes all four arguments to the base constructor unchanged and does nothing further.
        /// </summary>
        internal ArrowCalloutShape(Graphics2.RenderContext parentShp, float left, float top, Diagram.Shape MainShape) :
            base(parentShp, left, top, MainShape)
        {
        }
        /// <summary>
        /// Each call reads the current ShapeData and builds a new path, so a change to the
        /// adjustments or the index takes effect on the next call.
        /// </summary>
        internal override System.Drawing.Drawing2D.GraphicsPath GetOutlinePath(System.Drawing.RectangleF Bounds)
        {
            // The polygon is anchored at Left and Top; from the shape bounds only the width and
            // height are used.
            float x = Left;
            float y = Top;
            float width = ShapeData.GetBounds().Width;
            float height = ShapeData.GetBounds().Height;
            float bodyWidth = 0;
            float headHalfWidth = 0;
            float headLength = 0;
            float boxHeight = 0;
            float headInset = 0;
            float stemInset = 0;
            float neckOffset = 0;
            // Defaults as fractions of a 21600-unit range, so they keep their proportion at any
            // size: with height 216, adjust1 is 216 * 14294 / 21600 = 142.94. adjust1 becomes the
            // box height, adjust2 and adjust4 are the insets of the head and the stem from each
            // side, and adjust3 is the distance from the box-side edge to the arrow's neck.
            float adjust1 = height * 14294f / 21600f;
            float adjust2 = width * 5233f / 21600f;
            float adjust3 = height * 18106f / 21600f;
            float adjust4 = width * 7905f / 21600f;
            // Adjustments holds only the values that were set, so the count and the property ids
            // 327 to 330 decide which of the four come from the shape and which use defaults. For
            // one to three entries, combinations are matched only with ids in ascending order. Any
            // other order or set of ids keeps all four defaults.
            switch (ShapeData.selection.Adjustments.Count)
            {
                // Three entries: each branch reads the three present ids from their positions and
                // fills the fourth adjust from its default.
                case 3:
                    {
                            if (((ayg.ShapeOption)ShapeData.selection.Adjustments[0]).GetPropertyId() == 327 && ((ayg.ShapeOption)ShapeData.selection.Adjustments[1]).GetPropertyId() == 328 && ((ayg.ShapeOption)ShapeData.selection.Adjustments[2]).GetPropertyId() == 329)
                            {
                                // Ids 327 and 329 are subtracted from the full height: a value of
                                // 5400 on height 100 gives 100 - 100 * 0.25 = 75.
                                adjust1 = height - height * (System.Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f);
                                adjust2 = width * System.Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.Adjustments[1]).GetValue()) / 21600f;
                                adjust3 = height - height * System.Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.Adjustments[2]).GetValue()) / 21600f;
                                adjust4 = width * 7905f / 21600f;
                            }
                            else if (((ayg.ShapeOption)ShapeData.selection.Adjustments[0]).GetPropertyId() == 327 && ((ayg.ShapeOption)ShapeData.selection.Adjustments[1]).GetPropertyId() == 328 && ((ayg.ShapeOption)ShapeData.selection.Adjustments[2]).GetPropertyId() == 330)
                            {
                                // Here the third entry has id 330, so it feeds adjust4 and adjust3
                                // keeps its default.
                                adjust1 = height - height * (System.Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f);
                                adjust2 = width * System.Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.Adjustments[1]).GetValue()) / 21600f;
                                adjust3 = height * 18106f / 21600f;
                                adjust4 = width * System.Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.Adjustments[2]).GetValue()) / 21600f;
                            }
                            else if (((ayg.ShapeOption)ShapeData.selection.Adjustments[0]).GetPropertyId() == 327 && ((ayg.ShapeOption)ShapeData.selection.Adjustments[1]).GetPropertyId() == 329 && ((ayg.ShapeOption)ShapeData.selection.Adjustments[2]).GetPropertyId() == 330)
                            {
                                // With 328 absent, entry [1] holds id 329 and feeds adjust3, while
                                // adjust2 keeps its default.
                                adjust1 = height - height * (System.Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f);
                                adjust2 = width * 5233f / 21600f;
                                adjust3 = height - height * System.Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.Adjustments[1]).GetValue()) / 21600f;
                                adjust4 = width * System.Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.Adjustments[2]).GetValue()) / 21600f;
                            }
                            else if (((ayg.ShapeOption)ShapeData.selection.Adjustments[0]).GetPropertyId() == 328 && ((ayg.ShapeOption)ShapeData.selection.Adjustments[1]).GetPropertyId() == 329 && ((ayg.ShapeOption)ShapeData.selection.Adjustments[2]).GetPropertyId() == 330)
                            {
                                // With 327 absent, entries [0] to [2] map to adjust2, adjust3 and
                                // adjust4, and the box height keeps its default.
                                adjust1 = height * 14294f / 21600f;
                                adjust2 = width * System.Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f;
                                adjust3 = height - height * System.Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.Adjustments[1]).GetValue()) / 21600f;
                                adjust4 = width * System.Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.Adjustments[2]).GetValue()) / 21600f;
                            }
                        break;
                    }

                // Four entries are read by position with no property id check, so entry [0] feeds
                // adjust1 and entry [3] feeds adjust4 whatever ids they carry.
                case 4:
                    {
                        adjust1 = height - height * (System.Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f);
                        adjust2 = width * System.Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.Adjustments[1]).GetValue()) / 21600f;
                        adjust3 = height - height * System.Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.Adjustments[2]).GetValue()) / 21600f;
                        adjust4 = width * System.Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.Adjustments[3]).GetValue()) / 21600f;
                        break;
                    }

                // One entry replaces only the adjust named by its id; an id outside 327 to 330
                // matches no branch, and all four defaults stay.
                case 1:
                    {
                            if (((ayg.ShapeOption)ShapeData.selection.Adjustments[0]).GetPropertyId() == 327)
                            {
                                adjust1 = height - height * (System.Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f);
                                adjust2 = width * 5233f / 21600f;
                                adjust3 = height * 18106f / 21600f;
                                adjust4 = width * 7905f / 21600f;
                            }
                            else if (((ayg.ShapeOption)ShapeData.selection.Adjustments[0]).GetPropertyId() == 328)
                            {
                                adjust1 = height * 14294f / 21600f;
                                adjust2 = width * System.Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f;
                                adjust3 = height * 18106f / 21600f;
                                adjust4 = width * 7905f / 21600f;
                            }
                            else if (((ayg.ShapeOption)ShapeData.selection.Adjustments[0]).GetPropertyId() == 329)
                            {
                                adjust1 = height * 14294f / 21600f;
                                adjust2 = width * 5233f / 21600f;
                                // Id 329 is subtracted from the height in the same way as 327.
                                adjust3 = height - height * System.Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f;
                                adjust4 = width * 7905f / 21600f;
                            }
                            else if (((ayg.ShapeOption)ShapeData.selection.Adjustments[0]).GetPropertyId() == 330)
                            {
                                adjust1 = height * 14294f / 21600f;
                                adjust2 = width * 5233f / 21600f;
                                adjust3 = height * 18106f / 21600f;
                                adjust4 = width * System.Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f;
                            }
                        break;
                    }

                // Two entries: six ascending pairs are tried, with the lower id in entry [0] and
                // the higher in entry [1]; the two adjusts not named keep their defaults.
                case 2:
                    {
                            if (((ayg.ShapeOption)ShapeData.selection.Adjustments[0]).GetPropertyId() == 327 && ((ayg.ShapeOption)ShapeData.selection.Adjustments[1]).GetPropertyId() == 328)
                            {
                                adjust1 = height - height * (System.Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f);
                                adjust2 = width * System.Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.Adjustments[1]).GetValue()) / 21600f;
                                adjust3 = height * 18106f / 21600f;
                                adjust4 = width * 7905f / 21600f;
                            }
                            else if (((ayg.ShapeOption)ShapeData.selection.Adjustments[0]).GetPropertyId() == 327 && ((ayg.ShapeOption)ShapeData.selection.Adjustments[1]).GetPropertyId() == 329)
                            {
                                adjust1 = height - height * (System.Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f);
                                adjust2 = width * 5233f / 21600f;
                                adjust3 = height - height * System.Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.Adjustments[1]).GetValue()) / 21600f;
                                adjust4 = width * 7905f / 21600f;
                            }
                            else if (((ayg.ShapeOption)ShapeData.selection.Adjustments[0]).GetPropertyId() == 327 && ((ayg.ShapeOption)ShapeData.selection.Adjustments[1]).GetPropertyId() == 330)
                            {
                                adjust1 = height - height * (System.Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f);
                                adjust2 = width * 5233f / 21600f;
                                adjust3 = height * 18106f / 21600f;
                                adjust4 = width * System.Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.Adjustments[1]).GetValue()) / 21600f;
                            }
                            else if (((ayg.ShapeOption)ShapeData.selection.Adjustments[0]).GetPropertyId() == 328 && ((ayg.ShapeOption)ShapeData.selection.Adjustments[1]).GetPropertyId() == 329)
                            {
                                adjust1 = height * 14294f / 21600f;
                                adjust2 = width * System.Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f;
                                adjust3 = height - height * System.Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.Adjustments[1]).GetValue()) / 21600f;
                                adjust4 = width * 7905f / 21600f;
                            }
                            else if (((ayg.ShapeOption)ShapeData.selection.Adjustments[0]).GetPropertyId() == 328 && ((ayg.ShapeOption)ShapeData.selection.Adjustments[1]).GetPropertyId() == 330)
                            {
                                adjust1 = height * 14294f / 21600f;
                                adjust2 = width * System.Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f;
                                adjust3 = height * 18106f / 21600f;
                                adjust4 = width * System.Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.Adjustments[1]).GetValue()) / 21600f;
                            }
                            else if (((ayg.ShapeOption)ShapeData.selection.Adjustments[0]).GetPropertyId() == 329 && ((ayg.ShapeOption)ShapeData.selection.Adjustments[1]).GetPropertyId() == 330)
                            {
                                adjust1 = height * 14294f / 21600f;
                                adjust2 = width * 5233f / 21600f;
                                // For the pair 329 and 330, entry [0] feeds adjust3 and entry [1]
                                // feeds adjust4.
                                adjust3 = height - height * System.Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.Adjustments[0]).GetValue()) / 21600f;
                                adjust4 = width * System.Convert.ToSingle(((ayg.ShapeOption)ShapeData.selection.Adjustments[1]).GetValue()) / 21600f;
                            }
                        break;
                    }

                // Reached for zero entries and for more than four; sets the same values as the
                // initializers.
                default:
                    {
                        adjust1 = height * 14294f / 21600f;
                        adjust2 = width * 5233f / 21600f;
                        adjust3 = height * 18106f / 21600f;
                        adjust4 = width * 7905f / 21600f;
                        break;
                    }
            }
            // Derived lengths, traced for a 21600 by 21600 shape with all defaults: bodyWidth =
            // 21600 - 2 * 7905 = 5790, the width of the arrow stem.
            bodyWidth = width - 2f * adjust4;
            // headHalfWidth = 10800 - 5233 = 5567, half the width of the arrowhead's base.
            headHalfWidth = width / 2f - adjust2;
            // headLength = 21600 - 18106 = 3494, the distance from the neck to the tip.
            headLength = height - adjust3;
            boxHeight = adjust1;
            // These three reverse the steps above: neckOffset equals adjust3 (18106), headInset
            // equals adjust2 (5233) and stemInset equals adjust4 (7905).
            neckOffset = height - headLength;
            headInset = width / 2f - headHalfWidth;
            stemInset = width / 2f - bodyWidth / 2f;
            // Eleven vertices: four box corners, four stem corners, two head shoulders and one
            // tip.
            System.Drawing.PointF[] points = new System.Drawing.PointF[11];
            System.Drawing.Drawing2D.GraphicsPath functionReturnValue = new System.Drawing.Drawing2D.GraphicsPath();
            // Only indices 1 to 4 fill the array; any other value leaves all eleven points at
            // (0,0).
            switch (ShapeData.index)
            {
                // Box across the top from y to y + boxHeight, with the arrow hanging below it and
                // its tip at the bottom centre.
                case 2:
                case 3:
                    {
                            // The walk runs down the left side of the box, in to the stem, down to
                            // the neck, out to the head and on to the tip, then back up the right
                            // side in mirror order; the closing edge from point 10 to point 0
                            // forms the box's top.
                            points[0] = new System.Drawing.PointF(x, y);
                            points[1] = new System.Drawing.PointF(x, y + boxHeight);
                            points[2] = new System.Drawing.PointF(x + stemInset, y + boxHeight);
                            points[3] = new System.Drawing.PointF(x + stemInset, y + neckOffset);
                            points[4] = new System.Drawing.PointF(x + headInset, y + neckOffset);
                            // With the defaults on a 21600 square at the origin, the tip is at
                            // (10800, 21600) and the head shoulders are at (5233, 18106) and
                            // (16367, 18106).
                            points[5] = new System.Drawing.PointF(x + width / 2f, y + height);
                            points[6] = new System.Drawing.PointF(x + width - headInset, y + neckOffset);
                            points[7] = new System.Drawing.PointF(x + width - stemInset, y + neckOffset);
                            points[8] = new System.Drawing.PointF(x + width - stemInset, y + boxHeight);
                            points[9] = new System.Drawing.PointF(x + width, y + boxHeight);
                            points[10] = new System.Drawing.PointF(x + width, y);
                            break;
                        }

                // The same outline flipped vertically: box along the bottom, arrow pointing up
                // with its tip at the top centre.
                case 1:
                case 4:
                    {
                            // Top of the box, measured up from the bottom edge: with the defaults
                            // on a 21600 square this is y = 21600 - 14294 = 7306.
                            points[0] = new System.Drawing.PointF(x, y + height - boxHeight);
                            points[1] = new System.Drawing.PointF(x + stemInset, y + height - boxHeight);
                            // The stem rises to the neck at y + headLength, 3494 in the default
                            // example, and the head spans from there up to the tip at y.
                            points[2] = new System.Drawing.PointF(x + stemInset, y + headLength);
                            points[3] = new System.Drawing.PointF(x + headInset, y + headLength);
                            points[4] = new System.Drawing.PointF(x + width / 2f, y);
                            points[5] = new System.Drawing.PointF(x + width - headInset, y + headLength);
                            points[6] = new System.Drawing.PointF(x + width - stemInset, y + headLength);
                            points[7] = new System.Drawing.PointF(x + width - stemInset, y + height - boxHeight);
                            points[8] = new System.Drawing.PointF(x + width, y + height - boxHeight);
                            // Points 9 and 10 are the bottom corners; the closing edge back to
                            // point 0 runs up the left side of the box.
                            points[9] = new System.Drawing.PointF(x + width, y + height);
                            points[10] = new System.Drawing.PointF(x, y + height);
                            break;
                        }
            }
            // AddPolygon closes the figure by joining point 10 back to point 0, so no separate
            // CloseFigure call is needed.
            functionReturnValue.AddPolygon(points);
            // A newly allocated path is returned on each call; nothing here keeps a reference to
            // it.
            return functionReturnValue;
        }
    }
}
