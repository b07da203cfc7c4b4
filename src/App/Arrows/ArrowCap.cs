/*
 * Computes the one straight segment a diagram shape is drawn as, and draws that shape's outline
 * with anti-aliasing. CreatePath reads the start and end head settings once. It then picks a
 * vertical, a horizontal or a corner-to-corner layout by comparing the format's width and height
 * with the stroke width. Inside each layout, a switch on the head kind and a thin-or-thick test at
 * a stroke width of 1 decide how far each end moves in from, or past, the box edges. ZOrder
 * decides the order in which the two points are given to the path. Draw skips the outline when the
 * stroke is empty, which is the same case in which CreatePath returns a path with no line.
 */
namespace App.Arrows {
    using System.Drawing;
    using System.Drawing.Drawing2D;
    /// <summary>
    /// Renders a shape as one straight segment. ZOrder picks its direction, and the head kind and
    /// Width() decide how far each end is pulled in from the box.
    /// </summary>
    class ArrowCap : ShapeRendering5.ShapeRenderer {
        /// <summary>
        /// Passes the context, the position and the shape straight to the base renderer. The class
        /// declares no fields of its own, so each result of CreatePath depends only on Format and
        /// on the bounds argument passed in.
        /// </summary>
        internal ArrowCap(Graphics2.RenderContext context, float left, float top, Diagramming.DiagramShape shape)
            : base(context, left, top, shape) {
        }

        /// <summary>
        /// Returns a new path holding at most one line, and the caller owns it. The layout is
        /// vertical when Format.Width() &lt;= Width(), horizontal when Format.Height() &lt;= Width(),
        /// and diagonal otherwise. bounds gives the extent, while Format.Left() and Format.Top()
        /// give the position.
        /// </summary>
        internal override GraphicsPath CreatePath(RectangleF bounds) {
            // The path is created before the empty-stroke test, so that early return still hands
            // the caller a real path object with no figures rather than null.
            GraphicsPath path = new GraphicsPath();
            // offsetX and offsetY are set to 0 here and never reassigned. In every point below
            // they add nothing, and the positions come from Format.Left(), Format.Top() and the
            // sizes alone.
            float offsetX = 0f;
            float offsetY = 0f;
            // Each flag is raised in the same step that gives headKind a non-None value. So
            // headKind stays None exactly when neither end has a head, and in that case both flags
            // are false. The default cases below therefore handle the no-head shape, plus any kind
            // without a case of its own.
            bmz.ArrowHeadKind headKind = bmz.ArrowHeadKind.None;
            bool hasStartHead = false;
            bool hasEndHead = false;
            // The start head is read first and the end head second, so when both ends have heads
            // the end head's kind is the one that wins. A Triangle start with an Oval end, for
            // example, is placed by the Oval case, with both flags true.
            if (Format.Stroke().GetStartHead() != bmz.ArrowHeadKind.None) {
                headKind = Format.Stroke().GetStartHead();
                hasStartHead = true;
            }
            // hasEndHead is kept apart from headKind so the cases can tell "end head only" from
            // "both heads", even though headKind records just one kind.
            if (Format.Stroke().GetEndHead() != bmz.ArrowHeadKind.None) {
                headKind = Format.Stroke().GetEndHead();
                hasEndHead = true;
            }
            // This test comes after the head reads, so those reads run even for a stroke that is
            // then dropped. Draw makes the same IsEmpty test before it draws, so an empty stroke
            // yields neither points nor an outline.
            if (Format.Stroke().IsEmpty()) {
                return path;
            }
            // Width is tested before height, so a box that is narrow both ways is drawn as a
            // vertical line. The test is inclusive, so a width equal to Width() still counts as
            // vertical.
            if (Format.Width() <= Format.Stroke().Width()) {
                // These zero points are placeholders. Every case of the switch below overwrites
                // both start and end before the path is built.
                PointF start = new PointF(0f, 0f);
                PointF end = new PointF(0f, 0f);
                switch (headKind) {
                    // The default case serves None, Open (which has no case in this layout) and
                    // any other kind. It draws the full Format.Height() down the centre of bounds.
                    // With bounds.Width 4, Format.Height() 60, Left 10 and Top 20, the line runs
                    // from (12, 20) to (12, 80).
                    default:
                        start = new PointF(Format.Left() + offsetX + bounds.Width / 2f, Format.Top() + offsetY);
                        end = new PointF(Format.Left() + offsetX + bounds.Width / 2f, Format.Top() + offsetY + Format.Height());
                        break;
                    // The vertical Triangle case uses the head flags to choose one of three
                    // outcomes: trim both ends, slide the whole line, or leave it whole.
                    case bmz.ArrowHeadKind.Triangle:
                        // Up to a Width() of 1, the offset scales as 5 × Width(). Above 1 it becomes
                        // 1.5 × Width() + 1. At Width() 1 the thin rule gives 5 where the thick rule
                        // would give 2.5, so the offset drops as Width() crosses 1.
                        if (Format.Stroke().Width() <= 1f) {
                            // Because headKind is Triangle here, at least one flag is true. So the
                            // final else in this chain means the end head alone is set.
                            if (hasStartHead && hasEndHead) {
                                // With both heads, each end is trimmed by 5 × Width(), so the line
                                // is Format.Height() less twice that. With Width() 0.8 each end is
                                // trimmed by 4.
                                start = new PointF(Format.Left() + offsetX + bounds.Width / 2f, Format.Top() + offsetY + Format.Stroke().Width() * 5f);
                                end = new PointF(Format.Left() + offsetX + bounds.Width / 2f, Format.Top() + offsetY + Format.Height() - Format.Stroke().Width() * 5f);
                            } else if (hasStartHead && !hasEndHead) {
                                // With only a start head, both y values gain 5 × Width(), so the
                                // line keeps its length and slides down.
                                start = new PointF(Format.Left() + offsetX + bounds.Width / 2f, Format.Top() + offsetY + Format.Stroke().Width() * 5f);
                                end = new PointF(Format.Left() + offsetX + bounds.Width / 2f, Format.Top() + offsetY + Format.Height() + Format.Stroke().Width() * 5f);
                            }
                            else {
                                // End head only on a thin stroke: in this vertical layout the end
                                // is not trimmed, so the line spans the full Format.Height(),
                                // exactly as in the default case.
                                start = new PointF(Format.Left() + offsetX + bounds.Width / 2f, Format.Top() + offsetY);
                                end = new PointF(Format.Left() + offsetX + bounds.Width / 2f, Format.Top() + offsetY + Format.Height());
                            }
                        }
                        else {
                            if (hasStartHead && hasEndHead) {
                                // With Width() 3, each end is trimmed by 1.5 × 3 + 1 = 5.5.
                                start = new PointF(Format.Left() + offsetX + bounds.Width / 2f, Format.Top() + offsetY + 1.5f * Format.Stroke().Width() + 1f);
                                end = new PointF(Format.Left() + offsetX + bounds.Width / 2f, Format.Top() + offsetY + Format.Height() - (1.5f * Format.Stroke().Width() + 1f));
                            } else if (hasStartHead == true && hasEndHead == false) {
                                // Start head only on a thick stroke: both y values gain 1.5 ×
                                // Width() + 1. With Width() 2 and Format.Height() 40, the line
                                // runs from Top + 4 to Top + 44, so its length is unchanged and
                                // its end lies below the box.
                                start = new PointF(Format.Left() + offsetX + bounds.Width / 2f, Format.Top() + offsetY + 1.5f * Format.Stroke().Width() + 1f);
                                end = new PointF(Format.Left() + offsetX + bounds.Width / 2f, Format.Top() + offsetY + Format.Height() + 1.5f * Format.Stroke().Width() + 1f);
                            }
                            else {
                                // End head only on a thick stroke also keeps the full
                                // Format.Height() in this vertical layout.
                                start = new PointF(Format.Left() + offsetX + bounds.Width / 2f, Format.Top() + offsetY);
                                end = new PointF(Format.Left() + offsetX + bounds.Width / 2f, Format.Top() + offsetY + Format.Height());
                            }
                        }
                        break;
                    // Stealth in the vertical layout repeats the Triangle arithmetic branch for
                    // branch, so the two head kinds give identical points here. A change meant for
                    // both must be made in both cases.
                    case bmz.ArrowHeadKind.Stealth:
                        if (Format.Stroke().Width() <= 1f) {
                            if (hasStartHead && hasEndHead) {
                                // Thin Stealth with both heads: with Width() 1 and Format.Height()
                                // 30, the line runs from Top + 5 to Top + 25.
                                start = new PointF(Format.Left() + offsetX + bounds.Width / 2f, Format.Top() + offsetY + Format.Stroke().Width() * 5f);
                                end = new PointF(Format.Left() + offsetX + bounds.Width / 2f, Format.Top() + offsetY + Format.Height() - Format.Stroke().Width() * 5f);
                            } else if (hasStartHead && !hasEndHead) {
                                start = new PointF(Format.Left() + offsetX + bounds.Width / 2f, Format.Top() + offsetY + Format.Stroke().Width() * 5f);
                                end = new PointF(Format.Left() + offsetX + bounds.Width / 2f, Format.Top() + offsetY + Format.Height() + Format.Stroke().Width() * 5f);
                            }
                            else {
                                // End head only: full length with no trim, the same as Triangle.
                                start = new PointF(Format.Left() + offsetX + bounds.Width / 2f, Format.Top() + offsetY);
                                end = new PointF(Format.Left() + offsetX + bounds.Width / 2f, Format.Top() + offsetY + Format.Height());
                            }
                        }
                        else {
                            if (hasStartHead && hasEndHead) {
                                start = new PointF(Format.Left() + offsetX + bounds.Width / 2f, Format.Top() + offsetY + 1.5f * Format.Stroke().Width() + 1f);
                                end = new PointF(Format.Left() + offsetX + bounds.Width / 2f, Format.Top() + offsetY + Format.Height() - (1.5f * Format.Stroke().Width() + 1f));
                            } else if (hasStartHead && !hasEndHead) {
                                // Start head only on a thick stroke: the line keeps its length and
                                // slides down by 1.5 × Width() + 1, as in the Triangle case.
                                start = new PointF(Format.Left() + offsetX + bounds.Width / 2f, Format.Top() + offsetY + 1.5f * Format.Stroke().Width() + 1f);
                                end = new PointF(Format.Left() + offsetX + bounds.Width / 2f, Format.Top() + offsetY + Format.Height() + 1.5f * Format.Stroke().Width() + 1f);
                            }
                            else {
                                start = new PointF(Format.Left() + offsetX + bounds.Width / 2f, Format.Top() + offsetY);
                                end = new PointF(Format.Left() + offsetX + bounds.Width / 2f, Format.Top() + offsetY + Format.Height());
                            }
                        }
                        break;
                    // Oval does not consult the head flags in this layout. Only the thin-or-thick
                    // test matters, with a width of exactly 1 counting as thin.
                    case bmz.ArrowHeadKind.Oval:
                        if (Format.Stroke().Width() <= 1f) {
                            // Thin Oval: full height, whether one end or both carry the oval.
                            start = new PointF(Format.Left() + offsetX + bounds.Width / 2f, Format.Top() + offsetY);
                            end = new PointF(Format.Left() + offsetX + bounds.Width / 2f, Format.Top() + offsetY + Format.Height());
                        }
                        else {
                            // For Oval, thin lines stay full length. Above 1, both ends shift down
                            // by half of Width(); Width() 3 gives 1.5.
                            start = new PointF(Format.Left() + offsetX + bounds.Width / 2f, Format.Top() + offsetY + Format.Stroke().Width() / 2f);
                            end = new PointF(Format.Left() + offsetX + bounds.Width / 2f, Format.Top() + offsetY + Format.Height() + Format.Stroke().Width() / 2f);
                        }
                        break;
                }
                // ZOrder 1 and 4 add the line from top to bottom. Every other value, including
                // values outside 1 to 4, adds it from bottom to top. The two points are the same
                // either way; only the order given to AddLine changes.
                if (Format.ZOrder == 1 || Format.ZOrder == 4) {
                    path.AddLine(start, end);
                }
                else {
                    path.AddLine(end, start);
                }
            }
            else if (Format.Height() <= Format.Stroke().Width()) {
                // This branch is reached only when the box is wider than the stroke but no taller
                // than it. The line runs at the middle of bounds.Height, from Format.Left() across
                // bounds.Width, so its length comes from bounds rather than from Format, unlike
                // the vertical layout.
                PointF start = new PointF(0f, 0f);
                PointF end = new PointF(0f, 0f);
                switch (headKind) {
                    // Default: the full width at mid-height. A bounds of 80 × 2 at Left 0 and Top
                    // 10 gives (0, 11) to (80, 11).
                    default:
                        start = new PointF(Format.Left() + offsetX, Format.Top() + offsetY + bounds.Height / 2f);
                        end = new PointF(Format.Left() + offsetX + bounds.Width, Format.Top() + offsetY + bounds.Height / 2f);
                        break;
                    // In this layout the Triangle and Stealth cases match point for point, except
                    // in the thick end-head-only branch, where Triangle keeps the full width and
                    // Stealth pulls the end in.
                    case bmz.ArrowHeadKind.Triangle:
                        if (Format.Stroke().Width() <= 1f) {
                            if (hasStartHead && hasEndHead) {
                                // With both heads, each end is trimmed by 5 × Width(). Width() 0.5
                                // trims 2.5 from each side, so a bounds.Width under 5 makes the
                                // start pass the end.
                                start = new PointF(Format.Left() + offsetX + Format.Stroke().Width() * 5f, Format.Top() + offsetY + bounds.Height / 2f);
                                end = new PointF(Format.Left() + offsetX + bounds.Width - Format.Stroke().Width() * 5f, Format.Top() + offsetY + bounds.Height / 2f);
                            } else if (hasStartHead && !hasEndHead) {
                                // With only a start head, both x values gain 5 × Width(), so the
                                // line keeps the full width and slides right.
                                start = new PointF(Format.Left() + offsetX + Format.Stroke().Width() * 5f, Format.Top() + offsetY + bounds.Height / 2f);
                                end = new PointF(Format.Left() + offsetX + bounds.Width + Format.Stroke().Width() * 5f, Format.Top() + offsetY + bounds.Height / 2f);
                            }
                            else {
                                // Only the method_8 head is set here. The start stays at the left
                                // edge and the end is pulled in by 5 × Width().
                                start = new PointF(Format.Left() + offsetX, Format.Top() + offsetY + bounds.Height / 2f);
                                // With Width() 0.6 the end is pulled in by 3, so a line over a
                                // bounds.Width of 50 runs from Left to Left + 47.
                                end = new PointF(Format.Left() + offsetX + bounds.Width - 5f * Format.Stroke().Width(), Format.Top() + offsetY + bounds.Height / 2f);
                            }
                        }
                        else {
                            if (hasStartHead && hasEndHead) {
                                // Thick Triangle with both heads trims 1.5 × Width() + 1 from each
                                // end. Width() 2 trims 4 per end, shortening the line by 8.
                                start = new PointF(Format.Left() + offsetX + 1.5f * Format.Stroke().Width() + 1f, Format.Top() + offsetY + bounds.Height / 2f);
                                end = new PointF(Format.Left() + offsetX + bounds.Width - (1.5f * Format.Stroke().Width() + 1f), Format.Top() + offsetY + bounds.Height / 2f);
                            } else if (hasStartHead && !hasEndHead) {
                                // Thick start head only: the whole line moves right by 1.5 ×
                                // Width() + 1. With Width() 2, its end lies 4 past Left +
                                // bounds.Width.
                                start = new PointF(Format.Left() + offsetX + 1.5f * Format.Stroke().Width() + 1f, Format.Top() + offsetY + bounds.Height / 2f);
                                end = new PointF(Format.Left() + offsetX + bounds.Width + 1.5f * Format.Stroke().Width() + 1f, Format.Top() + offsetY + bounds.Height / 2f);
                            }
                            else {
                                // Thick Triangle with only the end head keeps the full
                                // bounds.Width, while thin Triangle trims the end in the same
                                // situation.
                                start = new PointF(Format.Left() + offsetX, Format.Top() + offsetY + bounds.Height / 2f);
                                end = new PointF(Format.Left() + offsetX + bounds.Width, Format.Top() + offsetY + bounds.Height / 2f);
                            }
                        }
                        break;
                    case bmz.ArrowHeadKind.Stealth:
                        if (Format.Stroke().Width() <= 1f) {
                            if (hasStartHead && hasEndHead) {
                                // Thin Stealth with both heads: Width() 1 on a bounds.Width of 40
                                // gives x from Left + 5 to Left + 35.
                                start = new PointF(Format.Left() + offsetX + Format.Stroke().Width() * 5f, Format.Top() + offsetY + bounds.Height / 2f);
                                end = new PointF(Format.Left() + offsetX + bounds.Width - Format.Stroke().Width() * 5f, Format.Top() + offsetY + bounds.Height / 2f);
                            } else if (hasStartHead && !hasEndHead) {
                                start = new PointF(Format.Left() + offsetX + Format.Stroke().Width() * 5f, Format.Top() + offsetY + bounds.Height / 2f);
                                end = new PointF(Format.Left() + offsetX + bounds.Width + Format.Stroke().Width() * 5f, Format.Top() + offsetY + bounds.Height / 2f);
                            }
                            else {
                                start = new PointF(Format.Left() + offsetX, Format.Top() + offsetY + bounds.Height / 2f);
                                // Width() 0.4 pulls the end in by 2, and the start stays on the
                                // left edge.
                                end = new PointF(Format.Left() + offsetX + bounds.Width - 5f * Format.Stroke().Width(), Format.Top() + offsetY + bounds.Height / 2f);
                            }
                        }
                        else {
                            if (hasStartHead && hasEndHead) {
                                // Thick Stealth with both heads: Width() 3 takes 5.5 off each end,
                                // the same as thick Triangle.
                                start = new PointF(Format.Left() + offsetX + Format.Stroke().Width() * 1.5f + 1f, Format.Top() + offsetY + bounds.Height / 2f);
                                end = new PointF(Format.Left() + offsetX + bounds.Width - (Format.Stroke().Width() * 1.5f + 1f), Format.Top() + offsetY + bounds.Height / 2f);
                            } else if (hasStartHead && !hasEndHead) {
                                start = new PointF(Format.Left() + offsetX + Format.Stroke().Width() * 1.5f + 1f, Format.Top() + offsetY + bounds.Height / 2f);
                                // Start head only: the end lands 1.5 × Width() + 1 beyond the
                                // right edge of bounds, and the length stays bounds.Width.
                                end = new PointF(Format.Left() + offsetX + bounds.Width + Format.Stroke().Width() * 1.5f + 1f, Format.Top() + offsetY + bounds.Height / 2f);
                            }
                            else {
                                start = new PointF(Format.Left() + offsetX, Format.Top() + offsetY + bounds.Height / 2f);
                                // Thick Stealth with only the method_8 head pulls the end in by
                                // 1.5 × Width() + 1, which thick Triangle does not.
                                end = new PointF(Format.Left() + offsetX + bounds.Width - (Format.Stroke().Width() * 1.5f + 1f), Format.Top() + offsetY + bounds.Height / 2f);
                            }
                        }
                        break;
                    // Oval ignores the head flags in the horizontal layout as well, and a width of
                    // exactly 1 counts as thin.
                    case bmz.ArrowHeadKind.Oval:
                        if (Format.Stroke().Width() <= 1f) {
                            // Thin Oval spans the whole of bounds.Width, whichever end carries the
                            // oval.
                            start = new PointF(Format.Left() + offsetX, Format.Top() + offsetY + bounds.Height / 2f);
                            end = new PointF(Format.Left() + offsetX + bounds.Width, Format.Top() + offsetY + bounds.Height / 2f);
                        }
                        else {
                            start = new PointF(Format.Left() + offsetX, Format.Top() + offsetY + bounds.Height / 2f);
                            // For a thick Oval, only the end is pulled in, by half of Width(). The
                            // start stays at the left edge.
                            end = new PointF(Format.Left() + offsetX + bounds.Width - Format.Stroke().Width() / 2f, Format.Top() + offsetY + bounds.Height / 2f);
                        }
                        break;
                }
                // The horizontal direction uses ZOrder 1 and 2 for left to right, whereas the
                // vertical layout used 1 and 4. Any other value, including values outside 1 to 4,
                // adds the line from right to left.
                if (Format.ZOrder == 1 || Format.ZOrder == 2) {
                    path.AddLine(start, end);
                }
                else {
                    path.AddLine(end, start);
                }
            } else {
                // This diagonal layout runs only when the box is both wider and taller than the
                // stroke. Each head kind fills its own four-slot array. Slots 0 and 3 hold the
                // top-left and bottom-right ends, and slots 1 and 2 hold the bottom-left and
                // top-right ends. Which pair is filled depends on ZOrder.
                PointF[] plainPoints = new PointF[4];
                PointF[] trianglePoints = new PointF[4];
                PointF[] ovalPoints = new PointF[4];
                PointF[] stealthPoints = new PointF[4];
                PointF[] openPoints = new PointF[4];
                // Within each head kind, ZOrder picks the diagonal: 1 runs from slot 0 to 3, 2
                // from 1 to 2, 3 from 3 to 0, and 4 from 2 to 1. A ZOrder outside 1 to 4 matches
                // no branch, so no line is added and the path comes back empty.
                switch (headKind) {
                    // This case takes None, which always has both flags false, and any kind not
                    // listed below. For None, only the last branch of each head-flag chain can
                    // run.
                    default:
                        if (Format.ZOrder == 1) {
                            // Above a Width() of 1 the head flags are not consulted. When height is
                            // at least width, the start moves right by Width()/2 and the end rises
                            // by Width(); Width() 2 gives 1 and 2.
                            if (Format.Stroke().Width() > 1f) {
                                // Thick ZOrder 1: a box that is strictly wider than it is high
                                // keeps the exact corners. A square box falls to the tall branch.
                                if (Format.Width() > Format.Height()) {
                                    plainPoints[0] = new PointF(Format.Left() + offsetX, Format.Top() + offsetY);
                                    plainPoints[3] = new PointF(Format.Left() + offsetX + bounds.Width, Format.Top() + offsetY + bounds.Height);
                                }
                                else {
                                    plainPoints[0] = new PointF(Format.Left() + offsetX + Format.Stroke().Width() / 2f, Format.Top() + offsetY);
                                    plainPoints[3] = new PointF(Format.Left() + offsetX + bounds.Width, Format.Top() + offsetY + bounds.Height - Format.Stroke().Width());
                                }
                            }
                            else if (Format.Width() > Format.Height()) {
                                // Thin ZOrder 1 on a wide box moves the ends only along y, by
                                // multiples of Width(). With Width() 1 and a 100 × 40 box, both
                                // heads give (0, 4) to (100, 36).
                                if (hasStartHead && hasEndHead) {
                                    plainPoints[0] = new PointF(Format.Left() + offsetX, Format.Top() + offsetY + Format.Stroke().Width() * 4f);
                                    plainPoints[3] = new PointF(Format.Left() + offsetX + bounds.Width, Format.Top() + offsetY + bounds.Height - 4f * Format.Stroke().Width());
                                } else if (hasStartHead && !hasEndHead) {
                                    plainPoints[0] = new PointF(Format.Left() + offsetX, Format.Top() + offsetY + Format.Stroke().Width() * 4f);
                                    // With only a start head, the far end is still pulled in by 1
                                    // × Width(), a quarter of the start inset.
                                    plainPoints[3] = new PointF(Format.Left() + offsetX + bounds.Width, Format.Top() + offsetY + bounds.Height - 1f * Format.Stroke().Width());
                                }
                                else {
                                    // In this branch the start stays on the corner and the end is
                                    // pulled in by 4 × Width().
                                    plainPoints[0] = new PointF(Format.Left() + offsetX, Format.Top() + offsetY);
                                    plainPoints[3] = new PointF(Format.Left() + offsetX + bounds.Width, Format.Top() + offsetY + bounds.Height - 4f * Format.Stroke().Width());
                                }
                            }
                            else if (hasStartHead && hasEndHead) {
                                // On a tall or square box the same rules move the ends along x
                                // instead. With Width() 0.5 and a 30 × 80 box, both heads give (2,
                                // 0) to (28, 80).
                                plainPoints[0] = new PointF(Format.Left() + offsetX + 4f * Format.Stroke().Width(), Format.Top() + offsetY);
                                plainPoints[3] = new PointF(Format.Left() + offsetX + bounds.Width - 4f * Format.Stroke().Width(), Format.Top() + offsetY + bounds.Height);
                            }
                            else if (hasStartHead && !hasEndHead) {
                                plainPoints[0] = new PointF(Format.Left() + offsetX + 4f * Format.Stroke().Width(), Format.Top() + offsetY);
                                // Start head only on a tall box: the start moves right by 4 ×
                                // Width() and the end moves left by 1 × Width().
                                plainPoints[3] = new PointF(Format.Left() + offsetX + bounds.Width - 1f * Format.Stroke().Width(), Format.Top() + offsetY + bounds.Height);
                            }
                            else {
                                plainPoints[0] = new PointF(Format.Left() + offsetX, Format.Top() + offsetY);
                                plainPoints[3] = new PointF(Format.Left() + offsetX + bounds.Width - 4f * Format.Stroke().Width(), Format.Top() + offsetY + bounds.Height);
                            }
                            path.AddLine(plainPoints[0], plainPoints[3]);
                        }
                        else if (Format.ZOrder == 2) {
                            // Thick ZOrder 2 uses the exact bottom-left and top-right corners
                            // whether the box is wide or tall, so its two branches compute the
                            // same points.
                            if (Format.Stroke().Width() > 1f) {
                                if (Format.Width() > Format.Height()) {
                                    plainPoints[1] = new PointF(Format.Left() + offsetX, bounds.Height + offsetY + Format.Top());
                                    plainPoints[2] = new PointF(bounds.Width + Format.Left() + offsetX, Format.Top() + offsetY);
                                }
                                else {
                                    plainPoints[1] = new PointF(Format.Left() + offsetX, bounds.Height + offsetY + Format.Top());
                                    plainPoints[2] = new PointF(bounds.Width + offsetX + Format.Left(), Format.Top() + offsetY);
                                }
                            }
                            else if (Format.Width() > Format.Height()) {
                                // Thin ZOrder 2 on a wide box with both heads: the start rises by
                                // 4 × Width() and the end drops by the same amount. Width() 1 on a
                                // 60 × 20 box gives (0, 16) to (60, 4).
                                if (hasStartHead && hasEndHead) {
                                    plainPoints[1] = new PointF(Format.Left() + offsetX, bounds.Height + offsetY + Format.Top() - 4f * Format.Stroke().Width());
                                    plainPoints[2] = new PointF(bounds.Width + offsetX + Format.Left(), Format.Top() + offsetY + 4f * Format.Stroke().Width());
                                } else if (hasStartHead && !hasEndHead) {
                                    // Start head only: just the bottom-left start moves, up by 4 ×
                                    // Width(), and the top-right end stays on its corner.
                                    plainPoints[1] = new PointF(Format.Left() + offsetX, bounds.Height + offsetY + Format.Top() - 4f * Format.Stroke().Width());
                                    plainPoints[2] = new PointF(bounds.Width + offsetX + Format.Left(), Format.Top() + offsetY);
                                }
                                else {
                                    // A fixed 1 is added to the start x here, independent of
                                    // Width().
                                    plainPoints[1] = new PointF(Format.Left() + offsetX + 1f, bounds.Height + offsetY + Format.Top());
                                    plainPoints[2] = new PointF(bounds.Width + offsetX + Format.Left(), Format.Top() + offsetY + 4f * Format.Stroke().Width());
                                }
                            }
                            else if (hasStartHead && hasEndHead) {
                                // On a tall box, ZOrder 2 moves x instead of y. With both heads,
                                // the two ends come 4 × Width() toward each other horizontally.
                                plainPoints[1] = new PointF(Format.Left() + offsetX + 4f * Format.Stroke().Width(), bounds.Height + offsetY + Format.Top());
                                plainPoints[2] = new PointF(bounds.Width + Format.Left() + offsetX - 4f * Format.Stroke().Width(), Format.Top() + offsetY);
                            }
                            else if (hasStartHead && !hasEndHead) {
                                plainPoints[1] = new PointF(Format.Left() + offsetX + 4f * Format.Stroke().Width(), bounds.Height + offsetY + Format.Top());
                                plainPoints[2] = new PointF(bounds.Width + offsetX + Format.Left(), Format.Top() + offsetY);
                            }
                            else {
                                // With no start head on a tall box, the start still takes the
                                // fixed 1 in x, while the end moves left by 4 × Width().
                                plainPoints[1] = new PointF(Format.Left() + 1f + offsetX, bounds.Height + offsetY + Format.Top());
                                plainPoints[2] = new PointF(bounds.Width + offsetX + Format.Left() - 4f * Format.Stroke().Width(), Format.Top() + offsetY);
                            }
                            path.AddLine(plainPoints[1], plainPoints[2]);
                        }
                        else if (Format.ZOrder == 3) {
                            // Thick ZOrder 3 computes the same pair of points for wide and tall
                            // boxes: slot 0 moves right by Width()/2 and slot 3 moves up by
                            // Width(). These match thick ZOrder 1 on a tall box, but here they
                            // apply to wide boxes too.
                            if (Format.Stroke().Width() > 1f) {
                                if (Format.Width() > Format.Height()) {
                                    plainPoints[0] = new PointF(Format.Left() + offsetX + Format.Stroke().Width() / 2f, Format.Top() + offsetY);
                                    plainPoints[3] = new PointF(Format.Left() + offsetX + bounds.Width, Format.Top() + offsetY + bounds.Height - Format.Stroke().Width());
                                }
                                else {
                                    plainPoints[0] = new PointF(Format.Left() + offsetX + Format.Stroke().Width() / 2f, Format.Top() + offsetY);
                                    plainPoints[3] = new PointF(Format.Left() + offsetX + bounds.Width, Format.Top() + offsetY + bounds.Height - Format.Stroke().Width());
                                }
                            }
                            else if (Format.Width() > Format.Height()) {
                                // Thin ZOrder 3 on a wide box with both heads: y insets of 4 ×
                                // Width() at both ends, the same points as thin ZOrder 1.
                                if (hasStartHead && hasEndHead) {
                                    plainPoints[0] = new PointF(Format.Left() + offsetX, Format.Top() + offsetY + 4f * Format.Stroke().Width());
                                    plainPoints[3] = new PointF(Format.Left() + offsetX + bounds.Width, Format.Top() + offsetY + bounds.Height - 4f * Format.Stroke().Width());
                                } else if (hasStartHead && !hasEndHead) {
                                    // This ZOrder adds the line from slot 3 to slot 0, so here the
                                    // first point of the line is the one moved, up by 4 × Width(),
                                    // while slot 0 stays on the corner.
                                    plainPoints[0] = new PointF(Format.Left() + offsetX, Format.Top() + offsetY);
                                    plainPoints[3] = new PointF(Format.Left() + offsetX + bounds.Width, Format.Top() + offsetY + bounds.Height - 4f * Format.Stroke().Width());
                                }
                                else {
                                    plainPoints[0] = new PointF(Format.Left() + offsetX, Format.Top() + offsetY + 4f * Format.Stroke().Width());
                                    // The fixed 1 is subtracted from the end y here and is not
                                    // scaled by Width().
                                    plainPoints[3] = new PointF(Format.Left() + offsetX + bounds.Width, Format.Top() + offsetY + bounds.Height - 1f);
                                }
                            }
                            else if (hasStartHead && hasEndHead) {
                                // Tall box with both heads: x insets of 4 × Width() at each end.
                                plainPoints[0] = new PointF(Format.Left() + offsetX + Format.Stroke().Width() * 4f, Format.Top() + offsetY);
                                plainPoints[3] = new PointF(Format.Left() + offsetX + bounds.Width - Format.Stroke().Width() * 4f, Format.Top() + offsetY + bounds.Height);
                            }
                            else if (hasStartHead && !hasEndHead) {
                                // Start head only on a tall box: slot 0 moves right by 1 × Width()
                                // and slot 3 moves left by 4 × Width(). Width() 1 on a 20 × 50 box
                                // puts slot 3 at x 16 and slot 0 at x 1, and the line is drawn
                                // from slot 3.
                                plainPoints[0] = new PointF(Format.Left() + offsetX + Format.Stroke().Width() * 1f, Format.Top() + offsetY);
                                plainPoints[3] = new PointF(Format.Left() + offsetX + bounds.Width - Format.Stroke().Width() * 4f, Format.Top() + offsetY + bounds.Height);
                            }
                            else {
                                // No start head on a tall box: slot 0 takes the 4 × Width() inset
                                // and slot 3 takes the 1 × Width() one, the reverse of the
                                // start-head-only branch.
                                plainPoints[0] = new PointF(Format.Left() + offsetX + Format.Stroke().Width() * 4f, Format.Top() + offsetY);
                                plainPoints[3] = new PointF(Format.Left() + offsetX + bounds.Width - Format.Stroke().Width() * 1f, Format.Top() + offsetY + bounds.Height);
                            }
                            // The line is added from slot 3 to slot 0, so it starts at the bottom
                            // right and ends at the top left.
                            path.AddLine(plainPoints[3], plainPoints[0]);
                        }
                        else if (Format.ZOrder == 4) {
                            // Thick ZOrder 4 uses the exact bottom-left and top-right corners for
                            // wide and tall boxes alike, as ZOrder 2 does.
                            if (Format.Stroke().Width() > 1f) {
                                if (Format.Width() > Format.Height()) {
                                    plainPoints[1] = new PointF(Format.Left() + offsetX, bounds.Height + offsetY + Format.Top());
                                    plainPoints[2] = new PointF(bounds.Width + offsetX + Format.Left(), Format.Top() + offsetY);
                                }
                                else {
                                    plainPoints[1] = new PointF(Format.Left() + offsetX, bounds.Height + offsetY + Format.Top());
                                    plainPoints[2] = new PointF(bounds.Width + offsetX + Format.Left(), Format.Top() + offsetY);
                                }
                            }
                            else if (Format.Width() > Format.Height()) {
                                // Thin ZOrder 4 on a wide box with both heads gives the same
                                // points as ZOrder 2; only the order in which they are added
                                // differs.
                                if (hasStartHead && hasEndHead) {
                                    plainPoints[1] = new PointF(Format.Left() + offsetX, bounds.Height + offsetY + Format.Top() - 4f * Format.Stroke().Width());
                                    plainPoints[2] = new PointF(bounds.Width + offsetX + Format.Left(), Format.Top() + offsetY + 4f * Format.Stroke().Width());
                                } else if (hasStartHead && !hasEndHead) {
                                    // Start head only: slot 1 stays on the bottom-left corner, and
                                    // slot 2, the first point added here, drops by 4 × Width().
                                    plainPoints[1] = new PointF(Format.Left() + offsetX, bounds.Height + offsetY + Format.Top());
                                    plainPoints[2] = new PointF(bounds.Width + Format.Left() + offsetX, Format.Top() + offsetY + 4f * Format.Stroke().Width());
                                }
                                else {
                                    // No start head: slot 1 rises by 4 × Width() and slot 2 stays
                                    // on the top-right corner.
                                    plainPoints[1] = new PointF(Format.Left() + offsetX, bounds.Height + offsetY + Format.Top() - 4f * Format.Stroke().Width());
                                    plainPoints[2] = new PointF(bounds.Width + offsetX + Format.Left(), Format.Top() + offsetY);
                                }
                            }
                            else if (hasStartHead && hasEndHead) {
                                plainPoints[1] = new PointF(Format.Left() + offsetX + 4f * Format.Stroke().Width(), bounds.Height + offsetY + Format.Top());
                                plainPoints[2] = new PointF(bounds.Width - 4f * Format.Stroke().Width() + Format.Left() + offsetX, Format.Top() + offsetY);
                            }
                            else if (hasStartHead && !hasEndHead) {
                                // Tall box, start head only: slot 2 moves left by 4 × Width() and
                                // slot 1 stays exact.
                                plainPoints[1] = new PointF(Format.Left() + offsetX, bounds.Height + Format.Top() + offsetY);
                                plainPoints[2] = new PointF(bounds.Width - 4f * Format.Stroke().Width() + Format.Left() + offsetX, Format.Top() + offsetY);
                            }
                            else {
                                // Tall box, no start head: slot 1 moves right by 4 × Width() and
                                // slot 2 stays exact.
                                plainPoints[1] = new PointF(Format.Left() + 4f * Format.Stroke().Width() + offsetX, bounds.Height + Format.Top() + offsetY);
                                plainPoints[2] = new PointF(bounds.Width + Format.Left() + offsetX, Format.Top() + offsetY);
                            }
                            // The line is added from slot 2 to slot 1, so it runs from the top
                            // right to the bottom left.
                            path.AddLine(plainPoints[2], plainPoints[1]);
                        }
                        break;
                    // Open ignores the head flags in this layout, so each ZOrder only chooses
                    // between thick and thin insets. Its ZOrder 3 and 4 points match ZOrder 1 and
                    // 2 exactly and are added the other way.
                    case bmz.ArrowHeadKind.Open:
                        if (Format.ZOrder == 1) {
                            // For Open above a Width() of 1, ZOrder 1 and 3 pull the top-left corner
                            // in by Width()/2 on both axes and leave the other corner exact. ZOrder
                            // 2 and 4 use the exact corners.
                            if (Format.Stroke().Width() > 1f) {
                                if (Format.Width() > Format.Height()) {
                                    openPoints[0] = new PointF(Format.Left() + offsetX + Format.Stroke().Width() / 2f, Format.Top() + offsetY + Format.Stroke().Width() / 2f);
                                    openPoints[3] = new PointF(Format.Left() + offsetX + bounds.Width, Format.Top() + offsetY + bounds.Height);
                                }
                                else {
                                    openPoints[0] = new PointF(Format.Left() + offsetX + Format.Stroke().Width() / 2f, Format.Top() + offsetY + Format.Stroke().Width() / 2f);
                                    openPoints[3] = new PointF(Format.Left() + offsetX + bounds.Width, Format.Top() + offsetY + bounds.Height);
                                }
                            }
                            else if (Format.Width() > Format.Height()) {
                                // Thin Open on a wide box: Width() 0.5 on a 100 × 30 box gives (0,
                                // 2) to (100, 28).
                                openPoints[0] = new PointF(Format.Left() + offsetX, Format.Top() + offsetY + Format.Stroke().Width() * 4f);
                                openPoints[3] = new PointF(Format.Left() + offsetX + bounds.Width, Format.Top() + offsetY + bounds.Height - 4f * Format.Stroke().Width());
                            }
                            else {
                                // Thin Open on a tall or square box insets x instead, by 4 ×
                                // Width() at each end.
                                openPoints[0] = new PointF(Format.Left() + offsetX + Format.Stroke().Width() * 4f, Format.Top() + offsetY);
                                openPoints[3] = new PointF(Format.Left() + offsetX + bounds.Width - Format.Stroke().Width() * 4f, Format.Top() + offsetY + bounds.Height);
                            }
                            path.AddLine(openPoints[0], openPoints[3]);
                        }
                        else if (Format.ZOrder == 2) {
                            if (Format.Stroke().Width() > 1f) {
                                if (Format.Width() > Format.Height()) {
                                    openPoints[1] = new PointF(Format.Left() + offsetX, bounds.Height + offsetY + Format.Top());
                                    openPoints[2] = new PointF(bounds.Width + offsetX + Format.Left(), Format.Top() + offsetY);
                                }
                                else {
                                    openPoints[1] = new PointF(Format.Left() + offsetX, bounds.Height + offsetY + Format.Top());
                                    openPoints[2] = new PointF(bounds.Width + offsetX + Format.Left(), Format.Top() + offsetY);
                                }
                            }
                            else if (Format.Width() > Format.Height()) {
                                // Thin ZOrder 2 on a wide box lifts slot 1 and lowers slot 2, each
                                // by 4 × Width().
                                openPoints[1] = new PointF(Format.Left() + offsetX, bounds.Height + Format.Top() + offsetY - Format.Stroke().Width() * 4f);
                                openPoints[2] = new PointF(bounds.Width + Format.Left() + offsetX, Format.Top() + offsetY + 4f * Format.Stroke().Width());
                            }
                            else {
                                // On a tall box, slot 1 moves right and slot 2 moves left, each by
                                // 4 × Width().
                                openPoints[1] = new PointF(Format.Left() + offsetX + Format.Stroke().Width() * 4f, bounds.Height + offsetY + Format.Top());
                                openPoints[2] = new PointF(bounds.Width + Format.Left() + offsetX - Format.Stroke().Width() * 4f, Format.Top() + offsetY);
                            }
                            path.AddLine(openPoints[1], openPoints[2]);
                        }
                        else if (Format.ZOrder == 3) {
                            if (Format.Stroke().Width() > 1f) {
                                if (Format.Width() > Format.Height()) {
                                    openPoints[0] = new PointF(Format.Left() + offsetX + Format.Stroke().Width() / 2f, Format.Top() + offsetY + Format.Stroke().Width() / 2f);
                                    openPoints[3] = new PointF(Format.Left() + offsetX + bounds.Width, Format.Top() + offsetY + bounds.Height);
                                }
                                else {
                                    openPoints[0] = new PointF(Format.Left() + offsetX + Format.Stroke().Width() / 2f, Format.Top() + offsetY + Format.Stroke().Width() / 2f);
                                    openPoints[3] = new PointF(Format.Left() + offsetX + bounds.Width, Format.Top() + offsetY + bounds.Height);
                                }
                            }
                            else if (Format.Width() > Format.Height()) {
                                openPoints[0] = new PointF(Format.Left() + offsetX, Format.Top() + offsetY + Format.Stroke().Width() * 4f);
                                openPoints[3] = new PointF(Format.Left() + offsetX + bounds.Width, Format.Top() + offsetY + bounds.Height - Format.Stroke().Width() * 4f);
                            }
                            else {
                                openPoints[0] = new PointF(Format.Left() + offsetX + Format.Stroke().Width() * 4f, Format.Top() + offsetY);
                                openPoints[3] = new PointF(Format.Left() + offsetX + bounds.Width - Format.Stroke().Width() * 4f, Format.Top() + offsetY + bounds.Height);
                            }
                            // These are the same points as ZOrder 1, added starting from the
                            // bottom-right end.
                            path.AddLine(openPoints[3], openPoints[0]);
                        }
                        else if (Format.ZOrder == 4) {
                            if (Format.Stroke().Width() > 1f) {
                                if (Format.Width() > Format.Height()) {
                                    openPoints[1] = new PointF(Format.Left() + offsetX, bounds.Height + offsetY + Format.Top());
                                    openPoints[2] = new PointF(bounds.Width + Format.Left() + offsetX, Format.Top() + offsetY);
                                }
                                else {
                                    openPoints[1] = new PointF(Format.Left() + offsetX, bounds.Height + Format.Top() + offsetY);
                                    openPoints[2] = new PointF(bounds.Width + Format.Left() + offsetX, Format.Top() + offsetY);
                                }
                            }
                            else if (Format.Width() > Format.Height()) {
                                openPoints[1] = new PointF(Format.Left() + offsetX, bounds.Height + Format.Top() + offsetY - 4f * Format.Stroke().Width());
                                openPoints[2] = new PointF(bounds.Width + Format.Left() + offsetX, Format.Top() + offsetY + 4f * Format.Stroke().Width());
                            }
                            else {
                                openPoints[1] = new PointF(Format.Left() + offsetX + 4f * Format.Stroke().Width(), bounds.Height + Format.Top() + offsetY);
                                openPoints[2] = new PointF(bounds.Width + Format.Left() + offsetX - 4f * Format.Stroke().Width(), Format.Top() + offsetY);
                            }
                            // These are the same points as ZOrder 2, added starting from the
                            // top-right end.
                            path.AddLine(openPoints[2], openPoints[1]);
                        }
                        break;
                    // Triangle ignores the head flags here too. Its wide and tall branches compute
                    // identical points in every ZOrder, so the wide-or-tall test has no effect on
                    // Triangle.
                    case bmz.ArrowHeadKind.Triangle:
                        if (Format.ZOrder == 1) {
                            if (Format.Stroke().Width() > 1f) {
                                if (Format.Width() > Format.Height()) {
                                    // Thick Triangle ZOrder 1 moves the top-left end in by
                                    // Width()/2 on both axes. It places the other end at
                                    // Format.Height() below Top, not at bounds.Height.
                                    trianglePoints[0] = new PointF(Format.Left() + offsetX + Format.Stroke().Width() / 2f, Format.Top() + offsetY + Format.Stroke().Width() / 2f);
                                    trianglePoints[3] = new PointF(Format.Left() + offsetX + bounds.Width, Format.Top() + Format.Height() + offsetY);
                                }
                                else {
                                    trianglePoints[0] = new PointF(Format.Left() + offsetX + Format.Stroke().Width() / 2f, Format.Top() + offsetY + Format.Stroke().Width() / 2f);
                                    trianglePoints[3] = new PointF(Format.Left() + offsetX + bounds.Width, Format.Top() + offsetY + Format.Height());
                                }
                            }
                            else if (Format.Width() > Format.Height()) {
                                // Thin Triangle insets both axes. The start moves in by 4 × Width()
                                // in x and y, and the end moves left and up by 4 × Width(), inside
                                // Format.Height(). With Width() 1 and a 100 × 50 box,
                                // the line runs from (4, 4) to (96, 46) relative to Format.Left()
                                // and Format.Top().
                                trianglePoints[0] = new PointF(Format.Left() + offsetX + Format.Stroke().Width() * 4f, Format.Top() + offsetY + 4f * Format.Stroke().Width());
                                trianglePoints[3] = new PointF(Format.Left() + offsetX + bounds.Width - 4f * Format.Stroke().Width(), Format.Top() + offsetY + Format.Height() - 4f * Format.Stroke().Width());
                            }
                            else {
                                trianglePoints[0] = new PointF(Format.Left() + offsetX + Format.Stroke().Width() * 4f, Format.Top() + offsetY + Format.Stroke().Width() * 4f);
                                trianglePoints[3] = new PointF(Format.Left() + offsetX + bounds.Width - 4f * Format.Stroke().Width(), Format.Top() + offsetY + Format.Height() - 4f * Format.Stroke().Width());
                            }
                            path.AddLine(trianglePoints[0], trianglePoints[3]);
                        }
                        else if (Format.ZOrder == 2) {
                            // Thick ZOrder 2 and 4 use the exact opposite corners, with no inset
                            // at either end.
                            if (Format.Stroke().Width() > 1f) {
                                if (Format.Width() > Format.Height()) {
                                    trianglePoints[1] = new PointF(Format.Left() + offsetX, bounds.Height + Format.Top() + offsetY);
                                    trianglePoints[2] = new PointF(bounds.Width + offsetX + Format.Left(), Format.Top() + offsetY);
                                }
                                else {
                                    trianglePoints[1] = new PointF(Format.Left() + offsetX, bounds.Height + offsetY + Format.Top());
                                    trianglePoints[2] = new PointF(bounds.Width + Format.Left() + offsetX, Format.Top() + offsetY);
                                }
                            }
                            else if (Format.Width() > Format.Height()) {
                                // In ZOrder 2 and 4, both ends move inward by 4 × Width() on both
                                // axes, and the wide and tall branches compute the same points.
                                trianglePoints[1] = new PointF(Format.Left() + offsetX + 4f * Format.Stroke().Width(), bounds.Height + Format.Top() - 4f * Format.Stroke().Width() + offsetY);
                                trianglePoints[2] = new PointF(bounds.Width + Format.Left() - 4f * Format.Stroke().Width() + offsetX, Format.Top() + 4f * Format.Stroke().Width() + offsetY);
                            }
                            else {
                                trianglePoints[1] = new PointF(Format.Left() + offsetX + 4f * Format.Stroke().Width(), bounds.Height + Format.Top() - 4f * Format.Stroke().Width() + offsetY);
                                trianglePoints[2] = new PointF(bounds.Width + Format.Left() - 4f * Format.Stroke().Width() + offsetX, Format.Top() + 4f * Format.Stroke().Width() + offsetY);
                            }
                            path.AddLine(trianglePoints[1], trianglePoints[2]);
                        }
                        else if (Format.ZOrder == 3) {
                            // ZOrder 3 repeats the ZOrder 1 points and adds them the other way.
                            if (Format.Stroke().Width() > 1f) {
                                if (Format.Width() > Format.Height()) {
                                    trianglePoints[0] = new PointF(Format.Left() + offsetX + Format.Stroke().Width() / 2f, Format.Top() + offsetY + Format.Stroke().Width() / 2f);
                                    trianglePoints[3] = new PointF(Format.Left() + offsetX + bounds.Width, Format.Top() + offsetY + Format.Height());
                                }
                                else {
                                    trianglePoints[0] = new PointF(Format.Left() + offsetX + Format.Stroke().Width() / 2f, Format.Top() + offsetY + Format.Stroke().Width() / 2f);
                                    trianglePoints[3] = new PointF(Format.Left() + offsetX + bounds.Width, Format.Top() + offsetY + Format.Height());
                                }
                            }
                            else if (Format.Width() > Format.Height()) {
                                // Thin Triangle moves both ends 4 × Width() in on both axes.
                                // Width() 0.5 on a 40 × 40 box puts slot 0 at (2, 2) and slot 3 at
                                // (38, 38).
                                trianglePoints[0] = new PointF(Format.Left() + offsetX + Format.Stroke().Width() * 4f, Format.Top() + offsetY + Format.Stroke().Width() * 4f);
                                trianglePoints[3] = new PointF(Format.Left() + offsetX + bounds.Width - Format.Stroke().Width() * 4f, Format.Top() + offsetY + Format.Height() - 4f * Format.Stroke().Width());
                            }
                            else {
                                trianglePoints[0] = new PointF(Format.Left() + offsetX + Format.Stroke().Width() * 4f, Format.Top() + offsetY + Format.Stroke().Width() * 4f);
                                trianglePoints[3] = new PointF(Format.Left() + offsetX + bounds.Width - Format.Stroke().Width() * 4f, Format.Top() + offsetY + Format.Height() - 4f * Format.Stroke().Width());
                            }
                            path.AddLine(trianglePoints[3], trianglePoints[0]);
                        }
                        else if (Format.ZOrder == 4) {
                            // Thick ZOrder 4 keeps the exact corners, as ZOrder 2 does.
                            if (Format.Stroke().Width() > 1f) {
                                if (Format.Width() > Format.Height()) {
                                    trianglePoints[1] = new PointF(Format.Left() + offsetX, bounds.Height + Format.Top() + offsetY);
                                    trianglePoints[2] = new PointF(bounds.Width + Format.Left() + offsetX, Format.Top() + offsetY);
                                }
                                else {
                                    trianglePoints[1] = new PointF(Format.Left() + offsetX, bounds.Height + Format.Top() + offsetY);
                                    trianglePoints[2] = new PointF(bounds.Width + Format.Left() + offsetX, Format.Top() + offsetY);
                                }
                            }
                            else if (Format.Width() > Format.Height()) {
                                // Thin ZOrder 4 insets both axes. Width() 1 on a 50 × 30 box puts
                                // slot 2 at (46, 4) and slot 1 at (4, 26), and the line is added
                                // from slot 2.
                                trianglePoints[1] = new PointF(Format.Left() + offsetX + 4f * Format.Stroke().Width(), bounds.Height + Format.Top() + offsetY - 4f * Format.Stroke().Width());
                                trianglePoints[2] = new PointF(bounds.Width + Format.Left() + offsetX - 4f * Format.Stroke().Width(), Format.Top() + offsetY + 4f * Format.Stroke().Width());
                            }
                            else {
                                trianglePoints[1] = new PointF(Format.Left() + offsetX + 4f * Format.Stroke().Width(), bounds.Height + Format.Top() + offsetY - 4f * Format.Stroke().Width());
                                trianglePoints[2] = new PointF(bounds.Width + Format.Left() + offsetX - 4f * Format.Stroke().Width(), Format.Top() + offsetY + 4f * Format.Stroke().Width());
                            }
                            path.AddLine(trianglePoints[2], trianglePoints[1]);
                        }
                        break;
                    // Stealth ignores the head flags as well. As with Triangle, its wide and tall
                    // branches give the same points, but its thin inset is 5 × Width() instead of
                    // 4 × Width().
                    case bmz.ArrowHeadKind.Stealth:
                        if (Format.ZOrder == 1) {
                            if (Format.Stroke().Width() > 1f) {
                                if (Format.Width() > Format.Height()) {
                                    stealthPoints[0] = new PointF(Format.Left() + offsetX + Format.Stroke().Width() / 2f, Format.Top() + offsetY + Format.Stroke().Width() / 2f);
                                    // Thick Stealth pulls the start in by Width()/2 and the end in
                                    // by 1.5 × Width() + 1, on both axes. Width() 2 gives 1 at the top
                                    // left and 4 at the bottom right.
                                    stealthPoints[3] = new PointF(Format.Left() + offsetX + bounds.Width - 1.5f * Format.Stroke().Width() - 1f, Format.Top() + offsetY + bounds.Height - 1.5f * Format.Stroke().Width() - 1f);
                                }
                                else {
                                    stealthPoints[0] = new PointF(Format.Left() + offsetX + Format.Stroke().Width() / 2f, Format.Top() + offsetY + Format.Stroke().Width() / 2f);
                                    stealthPoints[3] = new PointF(Format.Left() + offsetX + bounds.Width - 1.5f * Format.Stroke().Width() - 1f, Format.Top() + offsetY + bounds.Height - 1.5f * Format.Stroke().Width() - 1f);
                                }
                            }
                            else if (Format.Width() > Format.Height()) {
                                // Thin Stealth insets both corners by 5 × Width() on both axes, so a
                                // box smaller than 10 × Width() in either direction makes the ends
                                // cross.
                                stealthPoints[0] = new PointF(Format.Left() + offsetX + 5f * Format.Stroke().Width(), Format.Top() + offsetY + 5f * Format.Stroke().Width());
                                stealthPoints[3] = new PointF(Format.Left() + offsetX + bounds.Width - 5f * Format.Stroke().Width(), Format.Top() + offsetY + bounds.Height - 5f * Format.Stroke().Width());
                            }
                            else {
                                stealthPoints[0] = new PointF(Format.Left() + offsetX + 5f * Format.Stroke().Width(), Format.Top() + offsetY + 5f * Format.Stroke().Width());
                                stealthPoints[3] = new PointF(Format.Left() + offsetX + bounds.Width - 5f * Format.Stroke().Width(), Format.Top() + offsetY + bounds.Height - 5f * Format.Stroke().Width());
                            }
                            path.AddLine(stealthPoints[0], stealthPoints[3]);
                        }
                        else if (Format.ZOrder == 2) {
                            // Thick ZOrder 2 keeps the exact bottom-left and top-right corners.
                            if (Format.Stroke().Width() > 1f) {
                                if (Format.Width() > Format.Height()) {
                                    stealthPoints[1] = new PointF(Format.Left() + offsetX, bounds.Height + Format.Top() + offsetY);
                                    stealthPoints[2] = new PointF(bounds.Width + offsetX + Format.Left(), Format.Top() + offsetY);
                                }
                                else {
                                    stealthPoints[1] = new PointF(Format.Left() + offsetX, bounds.Height + offsetY + Format.Top());
                                    stealthPoints[2] = new PointF(bounds.Width + offsetX + Format.Left(), Format.Top() + offsetY);
                                }
                            }
                            else if (Format.Width() > Format.Height()) {
                                // Thin ZOrder 2: Width() 0.8 pulls each end 4 inward along both
                                // axes, so a 60 × 30 box puts slot 1 at (4, 26) and slot 2 at (56,
                                // 4).
                                stealthPoints[1] = new PointF(Format.Left() + offsetX + 5f * Format.Stroke().Width(), bounds.Height + Format.Top() + offsetY - 5f * Format.Stroke().Width());
                                stealthPoints[2] = new PointF(bounds.Width + offsetX + Format.Left() - 5f * Format.Stroke().Width(), Format.Top() + offsetY + 5f * Format.Stroke().Width());
                            }
                            else {
                                stealthPoints[1] = new PointF(Format.Left() + offsetX + 5f * Format.Stroke().Width(), bounds.Height + offsetY + Format.Top() - 5f * Format.Stroke().Width());
                                stealthPoints[2] = new PointF(bounds.Width + offsetX + Format.Left() - 5f * Format.Stroke().Width(), Format.Top() + offsetY + 5f * Format.Stroke().Width());
                            }
                            path.AddLine(stealthPoints[1], stealthPoints[2]);
                        }
                        else if (Format.ZOrder == 3) {
                            // ZOrder 3 repeats the ZOrder 1 points, added starting from slot 3.
                            if (Format.Stroke().Width() > 1f) {
                                if (Format.Width() > Format.Height()) {
                                    stealthPoints[0] = new PointF(Format.Left() + offsetX + Format.Stroke().Width() / 2f, Format.Top() + offsetY + Format.Stroke().Width() / 2f);
                                    stealthPoints[3] = new PointF(Format.Left() + offsetX + bounds.Width - 1.5f * Format.Stroke().Width() - 1f, Format.Top() + offsetY + bounds.Height - 1.5f * Format.Stroke().Width() - 1f);
                                }
                                else {
                                    stealthPoints[0] = new PointF(Format.Left() + offsetX + Format.Stroke().Width() / 2f, Format.Top() + offsetY + Format.Stroke().Width() / 2f);
                                    stealthPoints[3] = new PointF(Format.Left() + offsetX + bounds.Width - 1.5f * Format.Stroke().Width() - 1f, Format.Top() + offsetY + bounds.Height - 1.5f * Format.Stroke().Width() - 1f);
                                }
                            }
                            else if (Format.Width() > Format.Height()) {
                                stealthPoints[0] = new PointF(Format.Left() + offsetX + Format.Stroke().Width() * 5f, Format.Top() + offsetY + Format.Stroke().Width() * 5f);
                                stealthPoints[3] = new PointF(Format.Left() + offsetX + bounds.Width - Format.Stroke().Width() * 5f, Format.Top() + offsetY + bounds.Height - Format.Stroke().Width() * 5f);
                            }
                            else {
                                stealthPoints[0] = new PointF(Format.Left() + offsetX + Format.Stroke().Width() * 5f, Format.Top() + offsetY + Format.Stroke().Width() * 5f);
                                stealthPoints[3] = new PointF(Format.Left() + offsetX + bounds.Width - Format.Stroke().Width() * 5f, Format.Top() + offsetY + bounds.Height - Format.Stroke().Width() * 5f);
                            }
                            path.AddLine(stealthPoints[3], stealthPoints[0]);
                        }
                        else if (Format.ZOrder == 4) {
                            // ZOrder 4 repeats the ZOrder 2 points, added starting from slot 2.
                            if (Format.Stroke().Width() > 1f) {
                                if (Format.Width() > Format.Height()) {
                                    stealthPoints[1] = new PointF(Format.Left() + offsetX, bounds.Height + offsetY + Format.Top());
                                    stealthPoints[2] = new PointF(bounds.Width + offsetX + Format.Left(), Format.Top() + offsetY);
                                }
                                else {
                                    stealthPoints[1] = new PointF(Format.Left() + offsetX, bounds.Height + offsetY + Format.Top());
                                    stealthPoints[2] = new PointF(bounds.Width + offsetX + Format.Left(), Format.Top() + offsetY);
                                }
                            }
                            else if (Format.Width() > Format.Height()) {
                                stealthPoints[1] = new PointF(Format.Left() + offsetX + 5f * Format.Stroke().Width(), bounds.Height + offsetY + Format.Top() - 5f * Format.Stroke().Width());
                                stealthPoints[2] = new PointF(bounds.Width + offsetX + Format.Left() - 5f * Format.Stroke().Width(), Format.Top() + offsetY + 5f * Format.Stroke().Width());
                            }
                            else {
                                stealthPoints[1] = new PointF(Format.Left() + offsetX + 5f * Format.Stroke().Width(), bounds.Height + offsetY + Format.Top() - 5f * Format.Stroke().Width());
                                stealthPoints[2] = new PointF(bounds.Width + offsetX + Format.Left() - 5f * Format.Stroke().Width(), Format.Top() + offsetY + 5f * Format.Stroke().Width());
                            }
                            path.AddLine(stealthPoints[2], stealthPoints[1]);
                        }
                        break;
                    // Oval ignores the head flags here. Its thick ZOrder 1 and 3 move both ends in
                    // by Width()/2, while its thick ZOrder 2 and 4 move at most one end.
                    case bmz.ArrowHeadKind.Oval:
                        if (Format.ZOrder == 1) {
                            if (Format.Stroke().Width() > 1f) {
                                if (Format.Width() > Format.Height()) {
                                    // Thick Oval insets both ends by Width()/2 on both axes; Width() 4
                                    // moves each corner in by 2.
                                    ovalPoints[0] = new PointF(Format.Left() + offsetX + Format.Stroke().Width() / 2f, Format.Top() + offsetY + Format.Stroke().Width() / 2f);
                                    ovalPoints[3] = new PointF(Format.Left() + offsetX + bounds.Width - Format.Stroke().Width() / 2f, Format.Top() + offsetY + bounds.Height - Format.Stroke().Width() / 2f);
                                }
                                else {
                                    ovalPoints[0] = new PointF(Format.Left() + offsetX + Format.Stroke().Width() / 2f, Format.Top() + offsetY + Format.Stroke().Width() / 2f);
                                    ovalPoints[3] = new PointF(Format.Left() + offsetX + bounds.Width - Format.Stroke().Width() / 2f, Format.Top() + offsetY + bounds.Height - Format.Stroke().Width() / 2f);
                                }
                            }
                            else if (Format.Width() > Format.Height()) {
                                // Thin Oval, like Open, does not consult the head flags and insets
                                // both ends by 4 × Width() on one axis.
                                ovalPoints[0] = new PointF(Format.Left() + offsetX, Format.Top() + offsetY + Format.Stroke().Width() * 4f);
                                ovalPoints[3] = new PointF(Format.Left() + offsetX + bounds.Width, Format.Top() + offsetY + bounds.Height - Format.Stroke().Width() * 4f);
                            }
                            else {
                                // Thin Oval on a tall or square box: x insets of 4 × Width().
                                // Width() 1 on a 20 × 60 box gives (4, 0) to (16, 60).
                                ovalPoints[0] = new PointF(Format.Left() + offsetX + Format.Stroke().Width() * 4f, Format.Top() + offsetY);
                                ovalPoints[3] = new PointF(Format.Left() + offsetX + bounds.Width - Format.Stroke().Width() * 4f, Format.Top() + offsetY + bounds.Height);
                            }
                            path.AddLine(ovalPoints[0], ovalPoints[3]);
                        }
                        else if (Format.ZOrder == 2) {
                            // Thick ZOrder 2 keeps the exact corners for both wide and tall boxes.
                            if (Format.Stroke().Width() > 1f) {
                                if (Format.Width() > Format.Height()) {
                                    ovalPoints[1] = new PointF(Format.Left() + offsetX, bounds.Height + Format.Top() + offsetY);
                                    ovalPoints[2] = new PointF(bounds.Width + Format.Left() + offsetX, Format.Top() + offsetY);
                                }
                                else {
                                    ovalPoints[1] = new PointF(Format.Left() + offsetX, bounds.Height + Format.Top() + offsetY);
                                    ovalPoints[2] = new PointF(bounds.Width + Format.Left() + offsetX, Format.Top() + offsetY);
                                }
                            }
                            else if (Format.Width() > Format.Height()) {
                                // Thin ZOrder 2 on a wide box: slot 1 rises and slot 2 drops, each
                                // by 4 × Width().
                                ovalPoints[1] = new PointF(Format.Left() + offsetX, bounds.Height + Format.Top() + offsetY - Format.Stroke().Width() * 4f);
                                ovalPoints[2] = new PointF(bounds.Width + Format.Left() + offsetX, Format.Top() + offsetY + 4f * Format.Stroke().Width());
                            }
                            else {
                                ovalPoints[1] = new PointF(Format.Left() + offsetX + 4f * Format.Stroke().Width(), bounds.Height + Format.Top() + offsetY);
                                ovalPoints[2] = new PointF(bounds.Width + Format.Left() + offsetX - 4f * Format.Stroke().Width(), Format.Top() + offsetY);
                            }
                            path.AddLine(ovalPoints[1], ovalPoints[2]);
                        }
                        else if (Format.ZOrder == 3) {
                            // ZOrder 3 matches ZOrder 1 point for point and adds the line starting
                            // from slot 3.
                            if (Format.Stroke().Width() > 1f) {
                                if (Format.Width() > Format.Height()) {
                                    ovalPoints[0] = new PointF(Format.Left() + offsetX + Format.Stroke().Width() / 2f, Format.Top() + offsetY + Format.Stroke().Width() / 2f);
                                    ovalPoints[3] = new PointF(Format.Left() + offsetX + bounds.Width - Format.Stroke().Width() / 2f, Format.Top() + offsetY + bounds.Height - Format.Stroke().Width() / 2f);
                                }
                                else {
                                    ovalPoints[0] = new PointF(Format.Left() + offsetX + Format.Stroke().Width() / 2f, Format.Top() + offsetY + Format.Stroke().Width() / 2f);
                                    ovalPoints[3] = new PointF(Format.Left() + offsetX + bounds.Width - Format.Stroke().Width() / 2f, Format.Top() + offsetY + bounds.Height - Format.Stroke().Width() / 2f);
                                }
                            }
                            else if (Format.Width() > Format.Height()) {
                                ovalPoints[0] = new PointF(Format.Left() + offsetX, Format.Top() + offsetY + Format.Stroke().Width() * 4f);
                                ovalPoints[3] = new PointF(Format.Left() + offsetX + bounds.Width, Format.Top() + offsetY + bounds.Height - Format.Stroke().Width() * 4f);
                            }
                            else {
                                ovalPoints[0] = new PointF(Format.Left() + offsetX + Format.Stroke().Width() * 4f, Format.Top() + offsetY);
                                ovalPoints[3] = new PointF(Format.Left() + offsetX + bounds.Width - Format.Stroke().Width() * 4f, Format.Top() + offsetY + bounds.Height);
                            }
                            path.AddLine(ovalPoints[3], ovalPoints[0]);
                        }
                        else if (Format.ZOrder == 4) {
                            if (Format.Stroke().Width() > 1f) {
                                if (Format.Width() > Format.Height()) {
                                    // For thick ZOrder 4 on a wide box, the bottom-left start
                                    // rises by 4 × Width() while the top-right end stays exact. Tall
                                    // boxes use the exact corners.
                                    ovalPoints[1] = new PointF(Format.Left() + offsetX, bounds.Height + Format.Top() + offsetY - Format.Stroke().Width() * 4f);
                                    ovalPoints[2] = new PointF(bounds.Width + Format.Left() + offsetX, Format.Top() + offsetY);
                                }
                                else {
                                    ovalPoints[1] = new PointF(Format.Left() + offsetX, bounds.Height + Format.Top() + offsetY);
                                    ovalPoints[2] = new PointF(bounds.Width + Format.Left() + offsetX, Format.Top() + offsetY);
                                }
                            }
                            else if (Format.Width() > Format.Height()) {
                                // Thin ZOrder 4 on a wide box moves both ends 4 × Width() along y,
                                // the same as thin ZOrder 2.
                                ovalPoints[1] = new PointF(Format.Left() + offsetX, bounds.Height + Format.Top() + offsetY - Format.Stroke().Width() * 4f);
                                ovalPoints[2] = new PointF(bounds.Width + Format.Left() + offsetX, Format.Top() + offsetY + Format.Stroke().Width() * 4f);
                            }
                            else {
                                ovalPoints[1] = new PointF(Format.Left() + offsetX + Format.Stroke().Width() * 4f, bounds.Height + offsetY + Format.Top());
                                ovalPoints[2] = new PointF(bounds.Width + Format.Left() + offsetX - Format.Stroke().Width() * 4f, Format.Top() + offsetY);
                            }
                            // The line is added from slot 2 at the top right to slot 1 at the
                            // bottom left.
                            path.AddLine(ovalPoints[2], ovalPoints[1]);
                        }
                        break;
                }
            }
            // This is the single exit for all three layouts. The path holds one line except after
            // the empty-stroke return or a diagonal ZOrder outside 1 to 4.
            return path;
        }

        /// <summary>
        /// Passes this.Left, this.Top and the width and height of Format.GetLayoutBounds() to
        /// DrawOutline. When the stroke is empty, DrawOutline is not called at all.
        /// </summary>
        internal override void Draw() {
            // The value read through imethod_54 is kept in smoothingMode and passed back to
            // imethod_55 once drawing ends. Between those two calls, AntiAlias is the value passed
            // to it.
            SmoothingMode smoothingMode = this.Graphics.imethod_54();
            this.Graphics.imethod_55(SmoothingMode.AntiAlias);
            if (!Format.Stroke().IsEmpty()) {
                // The size comes from Format.GetLayoutBounds(), which is read once for the width
                // and once for the height. The position comes from this.Left and this.Top.
                this.DrawOutline(this.Graphics, this.Left, this.Top, Format.GetLayoutBounds().Width, Format.GetLayoutBounds().Height);
            }
            // This runs whether or not the outline was drawn, so the earlier smoothing value is
            // passed back in both cases.
            this.Graphics.imethod_55(smoothingMode);
        }
    }
}
