/*
 * Scores border lines on worksheet cells. Each entry point looks up the border edge on a given
 * side of one or more cells, and uses the opposite side of a neighbouring cell when the cell
 * itself is absent. It then turns those edges' line styles into a float. GetEdge reads an edge
 * through the cell's created style, and GetEdgeTypeWeight ranks line styles. The Scoring methods
 * multiply a sign, set by which edges are Double, by the strongest weight among the first two
 * edges. All members are static and share no state; each call reads only the worksheet it is
 * given.
 */
using System;

namespace Tiling
{
    /// <summary>
    /// Stateless helper. The three internal Resolve methods and GetEdgeTypeWeight are its entry
    /// points; everything else serves them.
    /// </summary>
    class AutoTileResolver
    {
        /// <summary>
        /// Finds two edges on side Direction, at (row, column) and (newHPRow, newHPColumn), plus a
        /// third on side Direction2 at (row2, column2), and scores all three. The third edge can
        /// only change the sign of the result, never its size. With a Direction outside the four
        /// cases, the first two edges stay null and the result is 0 whatever the third edge is.
        /// </summary>
        internal static float ResolveCornerWeight(Spreadsheet5.Worksheet2 GameBoardArray, int row, int column, int newHPRow, int newHPColumn, atl.BorderEdge Direction, int row2, int column2, atl.BorderEdge Direction2)
        {

            // Null means no usable edge was found; a null edge scores weight 0 and never counts as
            // Double.
            Borders.BorderEdge SquareOne = null;
            Borders.BorderEdge SquareTwo = null;
            Borders.BorderEdge ThirdPiece = null;

            Evaluation2.Cell tempID;
            Evaluation2.Cell tempID2;
            Evaluation2.Cell tempID3;

            // Each case tries the cell itself first. If FindCell returns null, it reads the
            // opposite side of a shifted cell; if that lookup is also null, GetEdge returns null.
            switch (Direction)
            {
                case atl.BorderEdge.LEFT:
                    tempID = GameBoardArray.FindCell(row, column);
                    if (tempID != null) SquareOne = GetEdge(tempID, atl.BorderEdge.LEFT);
                    else
                    {
                        // A missing cell's LEFT edge falls back to the RIGHT edge of the cell one
                        // row further on (row + 1).
                        tempID = GameBoardArray.FindCell(row + 1, column);
                        SquareOne = GetEdge(tempID, atl.BorderEdge.RIGHT);
                    }
                    // The second position uses the same fallback rule as the first.
                    tempID2 = GameBoardArray.FindCell(newHPRow, newHPColumn);
                    if (tempID2 != null) { SquareTwo = GetEdge(tempID2, atl.BorderEdge.LEFT); }

                    else
                    {
                        tempID2 = GameBoardArray.FindCell(newHPRow + 1, newHPColumn);
                        SquareTwo = GetEdge(tempID2, atl.BorderEdge.RIGHT);
                    }
                    break;

                // For RIGHT the fallback cell is at row - 1, and its LEFT edge is read.
                case atl.BorderEdge.RIGHT:
                    tempID = GameBoardArray.FindCell(row, column);
                    if (tempID != null) SquareOne = GetEdge(tempID, atl.BorderEdge.RIGHT);
                    else
                    {
                        tempID = GameBoardArray.FindCell(row - 1, column);
                        SquareOne = GetEdge(tempID, atl.BorderEdge.LEFT);
                    }
                    tempID2 = GameBoardArray.FindCell(newHPRow, newHPColumn);
                    if (tempID2 != null) SquareTwo = GetEdge(tempID2, atl.BorderEdge.RIGHT); else
                    {
                        tempID2 = GameBoardArray.FindCell(newHPRow - 1, newHPColumn);
                        SquareTwo = GetEdge(tempID2, atl.BorderEdge.LEFT);
                    }
                    break;
                // For DOWN the fallback shifts the column by +1 and reads the UP edge.
                case atl.BorderEdge.DOWN:
                    tempID = GameBoardArray.FindCell(row, column);
                    if (tempID != null) SquareOne = GetEdge(tempID, atl.BorderEdge.DOWN);
                    else
                    {
                        tempID = GameBoardArray.FindCell(row, column + 1);
                        SquareOne = GetEdge(tempID, atl.BorderEdge.UP);
                    }
                    tempID2 = GameBoardArray.FindCell(newHPRow, newHPColumn);
                    if (tempID2 != null) SquareTwo = GetEdge(tempID2, atl.BorderEdge.DOWN); else
                    {
                        tempID2 = GameBoardArray.FindCell(newHPRow, newHPColumn + 1);
                        SquareTwo = GetEdge(tempID2, atl.BorderEdge.UP);
                    }
                    break;
                // For UP the fallback shifts the column by -1 and reads the DOWN edge.
                case atl.BorderEdge.UP:
                    tempID = GameBoardArray.FindCell(row, column);
                    if (tempID != null) SquareOne = GetEdge(tempID, atl.BorderEdge.UP);
                    else
                    {
                        tempID = GameBoardArray.FindCell(row, column - 1);
                        SquareOne = GetEdge(tempID, atl.BorderEdge.DOWN);
                    }
                    tempID2 = GameBoardArray.FindCell(newHPRow, newHPColumn);
                    if (tempID2 != null) SquareTwo = GetEdge(tempID2, atl.BorderEdge.UP); else
                    {
                        tempID2 = GameBoardArray.FindCell(newHPRow, newHPColumn - 1);
                        SquareTwo = GetEdge(tempID2, atl.BorderEdge.DOWN);
                    }
                    break;
                default:
                    break;
            }

            // Same lookup-and-fallback offsets as above, applied only to the third position.
            switch (Direction2)
            {
                case atl.BorderEdge.LEFT:
                    tempID3 = GameBoardArray.FindCell(row2, column2);
                    if (tempID3 != null) ThirdPiece = GetEdge(tempID3, atl.BorderEdge.LEFT);
                    else
                    {
                        tempID3 = GameBoardArray.FindCell(row2 + 1, column2);
                        ThirdPiece = GetEdge(tempID3, atl.BorderEdge.RIGHT);
                    }
                    break;
                case atl.BorderEdge.DOWN:
                    tempID3 = GameBoardArray.FindCell(row2, column2);
                    if (tempID3 != null) ThirdPiece = GetEdge(tempID3, atl.BorderEdge.DOWN);
                    else
                    {
                        tempID3 = GameBoardArray.FindCell(row2, column2 + 1);
                        ThirdPiece = GetEdge(tempID3, atl.BorderEdge.UP);
                    }
                    break;
                case atl.BorderEdge.UP:
                    tempID3 = GameBoardArray.FindCell(row2, column2);
                    if (tempID3 != null) ThirdPiece = GetEdge(tempID3, atl.BorderEdge.UP);
                    else
                    {
                        tempID3 = GameBoardArray.FindCell(row2, column2 - 1);
                        ThirdPiece = GetEdge(tempID3, atl.BorderEdge.DOWN);
                    }
                    break;
                case atl.BorderEdge.RIGHT:
                    tempID3 = GameBoardArray.FindCell(row2, column2);
                    if (tempID3 != null) ThirdPiece = GetEdge(tempID3, atl.BorderEdge.RIGHT);
                    else
                    {
                        tempID3 = GameBoardArray.FindCell(row2 - 1, column2);
                        ThirdPiece = GetEdge(tempID3, atl.BorderEdge.LEFT);
                    }
                    break;
                default:
                    break;
            }

            // The three-edge Scoring overload is chosen here; the two-edge overload would ignore
            // ThirdPiece.
            return Scoring(SquareOne, SquareTwo, ThirdPiece);

        }

        /// <summary>
        /// Returns the border edge on side of a cell, or null when the cell is null, CreateStyle
        /// returns null, or the style has no borders.
        /// </summary>
        private static Borders.BorderEdge GetEdge(Evaluation2.Cell nxtID, atl.BorderEdge side)
        {
            Formatting3.CellStyle nxtPiece = null;
            Borders.BorderEdge tempDirection = null;

            if (nxtID != null) nxtPiece = nxtID.CreateStyle();
            // HasBorders is checked before GetBordersIfPresent, so GetSlot runs only on a style
            // that reports borders.
            if(nxtPiece != null) tempDirection = (nxtPiece.HasBorders()) ? nxtPiece.GetBordersIfPresent().GetSlot(side) : null; 
            return tempDirection;
        }
        

        /// <summary>
        /// Uses the same edge lookup as ResolveEdgeWeightPrimary's sibling but scores with the
        /// two-edge Scoring overload. As traced through PlayerIsWhite, the result is -1 when the
        /// second edge is Double and the first is not, and 0 in every other case.
        /// </summary>
        internal static float ResolveEdgeWeightPrimary(Spreadsheet5.Worksheet2 GameBoardArray, int row, int column, int newHPRow, int newHPColumn, atl.BorderEdge Direction)
        {

            Borders.BorderEdge SquareOne = null;
            Borders.BorderEdge SquareTwo = null;

            Evaluation2.Cell tempID;
            Evaluation2.Cell tempID2;

            switch (Direction)
            {
                case atl.BorderEdge.LEFT:
                    tempID = GameBoardArray.FindCell(row, column);
                    if (tempID != null) SquareOne = GetEdge(tempID, atl.BorderEdge.LEFT);
                    else
                    {
                        tempID = GameBoardArray.FindCell(row + 1, column);
                        SquareOne = GetEdge(tempID, atl.BorderEdge.RIGHT);
                    }
                    tempID2 = GameBoardArray.FindCell(newHPRow, newHPColumn);
                    if (tempID2 != null) { SquareTwo = GetEdge(tempID2, atl.BorderEdge.LEFT); }

                    else
                    {
                        tempID2 = GameBoardArray.FindCell(newHPRow + 1, newHPColumn);
                        SquareTwo = GetEdge(tempID2, atl.BorderEdge.RIGHT);
                    }
                    break;

                case atl.BorderEdge.RIGHT:
                    tempID = GameBoardArray.FindCell(row, column);
                    if (tempID != null) SquareOne = GetEdge(tempID, atl.BorderEdge.RIGHT);
                    else
                    {
                        tempID = GameBoardArray.FindCell(row - 1, column);
                        SquareOne = GetEdge(tempID, atl.BorderEdge.LEFT);
                    }
                    tempID2 = GameBoardArray.FindCell(newHPRow, newHPColumn);
                    if (tempID2 != null) SquareTwo = GetEdge(tempID2, atl.BorderEdge.RIGHT); else
                    {
                        tempID2 = GameBoardArray.FindCell(newHPRow - 1, newHPColumn);
                        SquareTwo = GetEdge(tempID2, atl.BorderEdge.LEFT);
                    }
                    break;
                case atl.BorderEdge.DOWN:
                    tempID = GameBoardArray.FindCell(row, column);
                    if (tempID != null) SquareOne = GetEdge(tempID, atl.BorderEdge.DOWN);
                    else
                    {
                        tempID = GameBoardArray.FindCell(row, column + 1);
                        SquareOne = GetEdge(tempID, atl.BorderEdge.UP);
                    }
                    tempID2 = GameBoardArray.FindCell(newHPRow, newHPColumn);
                    if (tempID2 != null) SquareTwo = GetEdge(tempID2, atl.BorderEdge.DOWN); else
                    {
                        tempID2 = GameBoardArray.FindCell(newHPRow, newHPColumn + 1);
                        SquareTwo = GetEdge(tempID2, atl.BorderEdge.UP);
                    }
                    break;
                case atl.BorderEdge.UP:
                    tempID = GameBoardArray.FindCell(row, column);
                    if (tempID != null) SquareOne = GetEdge(tempID, atl.BorderEdge.UP);
                    else
                    {
                        tempID = GameBoardArray.FindCell(row, column - 1);
                        SquareOne = GetEdge(tempID, atl.BorderEdge.DOWN);
                    }
                    tempID2 = GameBoardArray.FindCell(newHPRow, newHPColumn);
                    if (tempID2 != null) SquareTwo = GetEdge(tempID2, atl.BorderEdge.UP); else
                    {
                        tempID2 = GameBoardArray.FindCell(newHPRow, newHPColumn - 1);
                        SquareTwo = GetEdge(tempID2, atl.BorderEdge.DOWN);
                    }
                    break;
                default:
                    break;
            }

           

            // The two-edge overload is chosen by argument count. Its multiplier is nonzero only
            // when SquareTwo is Double, and a Double edge always hits the weight-3 branch, so only
            // -1 or 0 can come back.
            return Scoring(SquareOne, SquareTwo);

        }

        /// <summary>
        /// Uses the same lookup as ResolveEdgeWeightPrimary but scores with Scoring2. The result is
        /// -1 when the first edge is Double and the second is not, and 0 otherwise.
        /// </summary>
        internal static float ResolveEdgeWeightSecondary(Spreadsheet5.Worksheet2 GameBoardArray, int row, int column, int newHPRow, int newHPColumn, atl.BorderEdge Direction)
        {

            Borders.BorderEdge SquareOne = null;
            Borders.BorderEdge SquareTwo = null;

            Evaluation2.Cell tempID;
            Evaluation2.Cell tempID2;

            switch (Direction)
            {
                case atl.BorderEdge.LEFT:
                    tempID = GameBoardArray.FindCell(row, column);
                    if (tempID != null) SquareOne = GetEdge(tempID, atl.BorderEdge.LEFT);
                    else
                    {
                        tempID = GameBoardArray.FindCell(row + 1, column);
                        SquareOne = GetEdge(tempID, atl.BorderEdge.RIGHT);
                    }
                    tempID2 = GameBoardArray.FindCell(newHPRow, newHPColumn);
                    if (tempID2 != null) { SquareTwo = GetEdge(tempID2, atl.BorderEdge.LEFT); }

                    else
                    {
                        tempID2 = GameBoardArray.FindCell(newHPRow + 1, newHPColumn);
                        SquareTwo = GetEdge(tempID2, atl.BorderEdge.RIGHT);
                    }
                    break;

                case atl.BorderEdge.RIGHT:
                    tempID = GameBoardArray.FindCell(row, column);
                    if (tempID != null) SquareOne = GetEdge(tempID, atl.BorderEdge.RIGHT);
                    else
                    {
                        tempID = GameBoardArray.FindCell(row - 1, column);
                        SquareOne = GetEdge(tempID, atl.BorderEdge.LEFT);
                    }
                    tempID2 = GameBoardArray.FindCell(newHPRow, newHPColumn);
                    if (tempID2 != null) SquareTwo = GetEdge(tempID2, atl.BorderEdge.RIGHT); else
                    {
                        tempID2 = GameBoardArray.FindCell(newHPRow - 1, newHPColumn);
                        SquareTwo = GetEdge(tempID2, atl.BorderEdge.LEFT);
                    }
                    break;
                case atl.BorderEdge.DOWN:
                    tempID = GameBoardArray.FindCell(row, column);
                    if (tempID != null) SquareOne = GetEdge(tempID, atl.BorderEdge.DOWN);
                    else
                    {
                        tempID = GameBoardArray.FindCell(row, column + 1);
                        SquareOne = GetEdge(tempID, atl.BorderEdge.UP);
                    }
                    tempID2 = GameBoardArray.FindCell(newHPRow, newHPColumn);
                    if (tempID2 != null) SquareTwo = GetEdge(tempID2, atl.BorderEdge.DOWN); else
                    {
                        tempID2 = GameBoardArray.FindCell(newHPRow, newHPColumn + 1);
                        SquareTwo = GetEdge(tempID2, atl.BorderEdge.UP);
                    }
                    break;
                case atl.BorderEdge.UP:
                    tempID = GameBoardArray.FindCell(row, column);
                    if (tempID != null) SquareOne = GetEdge(tempID, atl.BorderEdge.UP);
                    else
                    {
                        tempID = GameBoardArray.FindCell(row, column - 1);
                        SquareOne = GetEdge(tempID, atl.BorderEdge.DOWN);
                    }
                    tempID2 = GameBoardArray.FindCell(newHPRow, newHPColumn);
                    if (tempID2 != null) SquareTwo = GetEdge(tempID2, atl.BorderEdge.UP); else
                    {
                        tempID2 = GameBoardArray.FindCell(newHPRow, newHPColumn - 1);
                        SquareTwo = GetEdge(tempID2, atl.BorderEdge.DOWN);
                    }
                    break;
                default:
                    break;
            }

            // Scoring2 mirrors the two-edge Scoring with the roles of the two edges swapped.
            return Scoring2(SquareOne, SquareTwo);  
        }

        /// <summary>
        /// Three-edge score: the sign comes from WhiteWinsListed over the Double flags, and the
        /// size from the highest weight of SquareOne or SquareTwo. Example: SquareOne Thin,
        /// SquareTwo null, SquareThree null gives mult 1 and weight 1, so the result is 0.5; if
        /// SquareThree is Double, it becomes -0.5.
        /// </summary>
        private static float Scoring(Borders.BorderEdge SquareOne, Borders.BorderEdge SquareTwo, Borders.BorderEdge SquareThree)
        {
            // The flags default to false, so a null edge reads as "not Double".
            bool sqI = default;
            bool sqII = default;
            bool wtk = false;

            if (SquareOne != null)
            {
                if (SquareOne.LineStyle == ajs.BorderLineStyle.Double) sqI = true; else sqI = false;
            }

            if (SquareTwo != null)
            {
                if (SquareTwo.LineStyle == ajs.BorderLineStyle.Double) sqII = true; else sqII = false;
            }

            if (SquareThree != null)
            {
                if (SquareThree.LineStyle == ajs.BorderLineStyle.Double) wtk = true; else wtk = false;
            }

            // Must run before the weight ladder, because the ladder returns mult multiplied by a
            // constant.
            int mult = WhiteWinsListed(sqI, sqII, wtk);

            // The branches are checked from the strongest weight down, so the stronger of the two
            // edges decides. If either edge is Double, mult is -1 or 0, so this branch yields
            // about -0.333 or 0.
            if (GetEdgeTypeWeight(SquareOne) == 3f || GetEdgeTypeWeight(SquareTwo) == 3f) return mult * 0.333f;
            if (GetEdgeTypeWeight(SquareOne) == 2f || GetEdgeTypeWeight(SquareTwo) == 2f) return mult * 1;
            if (GetEdgeTypeWeight(SquareOne) == 1f || GetEdgeTypeWeight(SquareTwo) == 1f) return mult * (1f / 2f);
            if (GetEdgeTypeWeight(SquareOne) == .5f || GetEdgeTypeWeight(SquareTwo) == .5f) return mult * (1f / 4f);

            // Reached when both of the first two edges are null or have a style that weighs 0; the
            // third edge alone never produces a nonzero score.
            return 0;
        }

        /// <summary>
        /// Two-edge score used by ResolveEdgeWeightPrimary. The Thick and Double branches return
        /// the same magnitude here, unlike the three-edge overload.
        /// </summary>
        private static float Scoring(Borders.BorderEdge SquareOne, Borders.BorderEdge SquareTwo)
        {
            bool sqI = default;
            bool sqII = default;

            if (SquareOne != null)
            {
                if (SquareOne.LineStyle == ajs.BorderLineStyle.Double) sqI = true; else sqI = false;
            }

            if (SquareTwo != null)
            {
                if (SquareTwo.LineStyle == ajs.BorderLineStyle.Double) sqII = true; else sqII = false;
            }

            // PlayerIsWhite returns 0 except when only SquareTwo is Double, so most inputs score 0
            // whatever the weights are.
            int mult = PlayerIsWhite(sqI, sqII);

            // With mult nonzero, SquareTwo is Double, so this branch always returns -1 and the
            // lower branches only ever multiply by 0.
            if (GetEdgeTypeWeight(SquareOne) == 3f || GetEdgeTypeWeight(SquareTwo) == 3f) return mult * 1;
            if (GetEdgeTypeWeight(SquareOne) == 2f || GetEdgeTypeWeight(SquareTwo) == 2f) return mult * 1;
            if (GetEdgeTypeWeight(SquareOne) == 1f || GetEdgeTypeWeight(SquareTwo) == 1f) return mult * (1f / 2f);
            if (GetEdgeTypeWeight(SquareOne) == .5f || GetEdgeTypeWeight(SquareTwo) == .5f) return mult * (1f / 4f);

            return 0;
        }

        /// <summary>
        /// Two-edge score used by ResolveEdgeWeightSecondary; the weight ladder is the same as in
        /// the two-edge Scoring.
        /// </summary>
        private static float Scoring2(Borders.BorderEdge SquareOne, Borders.BorderEdge SquareTwo)
        {
            bool sqI = default;
            bool sqII = default;

            if (SquareOne != null)
            {
                if (SquareOne.LineStyle == ajs.BorderLineStyle.Double) sqI = true; else sqI = false;
            }

            if (SquareTwo != null)
            {
                if (SquareTwo.LineStyle == ajs.BorderLineStyle.Double) sqII = true; else sqII = false;
            }

            // BlackIsSelected is -1 only when SquareOne is Double and SquareTwo is not; that
            // Double edge then hits the weight-3 branch, giving -1.
            int mult = BlackIsSelected(sqI, sqII);

            if (GetEdgeTypeWeight(SquareOne) == 3f || GetEdgeTypeWeight(SquareTwo) == 3f) return mult * 1;
            if (GetEdgeTypeWeight(SquareOne) == 2f || GetEdgeTypeWeight(SquareTwo) == 2f) return mult * 1;
            if (GetEdgeTypeWeight(SquareOne) == 1f || GetEdgeTypeWeight(SquareTwo) == 1f) return mult * (1f / 2f);
            if (GetEdgeTypeWeight(SquareOne) == .5f || GetEdgeTypeWeight(SquareTwo) == .5f) return mult * (1f / 4f);

            return 0;
        }

        /// <summary>
        /// Maps a line style to a rank: Double 3, Thick 2, the thin and medium solid or medium
        /// patterned styles 1, the dashed, dotted, hair and dash-dot styles 0.5. A null edge or any
        /// other style gives 0.
        /// </summary>
        internal static float GetEdgeTypeWeight(Borders.BorderEdge mynode)
        {
            // A null edge weighs 0, which lets the Scoring ladders pass null edges without a
            // separate check.
            if (mynode == null) return 0f;
            switch (mynode.LineStyle)
            {
                case ajs.BorderLineStyle.Thick:
                    return 2f;
                case ajs.BorderLineStyle.Double:
                    return 3f;
                case ajs.BorderLineStyle.Thin:
                case ajs.BorderLineStyle.Medium:
                case ajs.BorderLineStyle.MediumDashed:
                case ajs.BorderLineStyle.MediumDashDot:
                    return 1f;
                case ajs.BorderLineStyle.Dashed:
                case ajs.BorderLineStyle.Dotted:
                case ajs.BorderLineStyle.Hair:
                case ajs.BorderLineStyle.DashDot:
                case ajs.BorderLineStyle.DashDotDot:
                case ajs.BorderLineStyle.SlantedDashDot:
                    return .5f;
                // Any style not listed, including any values added later, falls here and scores 0.
                default:
                    return 0f;
            }
        }

        /// <summary>
        /// Sign for the three-edge score from the Double flags of the first, second and third
        /// edges. No Double gives 1; only the third Double gives -1; exactly one of the first two
        /// Double gives -1 whatever the third is; both of the first two Double gives 0.
        /// </summary>
        private static int WhiteWinsListed(bool sqI, bool sqII, bool wtk)
        {
            // Checked first so the all-false case, which covers null edges, stays positive.
            if (!sqI && !sqII && !wtk) return 1;
            if (!sqI && !sqII && wtk) return -1;
            // Does not test wtk, so the third edge's flag is irrelevant once exactly one of the
            // first two is Double.
            if (sqI && !sqII) return -1;
            if (!sqI && sqII) return -1;

            // Reached only when both sqI and sqII are true.
            return 0;
        }

        /// <summary>
        /// Returns -1 only for the (true, false) pair. The other three combinations, and the final
        /// fallback, all give 0.
        /// </summary>
        private static int BlackIsSelected(bool sqI, bool sqII)
        {
            if (!sqI && !sqII) return 0;
            if (sqI && !sqII) return -1;
            if (sqI && sqII) return 0;
            if (!sqI && sqII) return 0;
            return 0;
        }

        /// <summary>
        /// Returns -1 only for the (false, true) pair, the mirror of BlackIsSelected; every other
        /// combination gives 0.
        /// </summary>
        private static int PlayerIsWhite(bool sqI, bool sqII)
        {
            if (!sqI && !sqII) return 0;
            if (sqI && !sqII) return 0;
            if (sqI && sqII) return 0;
            if (!sqI && sqII) return -1;
            return 0;
        }
    }
}
