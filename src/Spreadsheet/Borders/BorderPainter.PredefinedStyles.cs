/*
 * Builds the border styling of a rectangular worksheet block and writes it to the cells.
 * TryApplyBorders runs the full sequence: it prepares the rows and axes, lets ApplyBorderStyle
 * fill per-cell style buffers (aitf.ohy for the block, aitf.ohz for the two-column footer area
 * above it), then has RestoreBorders write those buffers to the sheet. ApplyBorderStyle fills the
 * buffers either from the placements of aitf.ValueItem() or from one predefined style method
 * chosen by state. ApplyBorders runs only the preparation steps. ResetBorders drops both buffers
 * and gives each resolved cell in both areas a fresh style. Most methods here act only when a
 * Config2.FeatureFlags.atbg check passes, and the buffers must be allocated before any style step
 * writes to them.
 */
using System;
using System.Collections;

namespace Spreadsheet.Borders
{
	/// <summary>
	/// Applies table border styles to the cells of a worksheet block.
	/// </summary>
	internal partial class BorderPainter
	{
        /// <summary>
        /// Builds the row and column data and the layout of the block.
        /// </summary>
		internal void ApplyBorders()
		{
			// Without aitf.Model.mcu nothing is built and aitk keeps its previous value.
			if (aitf.Model.mcu == null) 
				return;

			// Unlike TryApplyBorders, this path takes its rows from BuildSelectionRows instead of
			// BuildCountedRows, and it never calls ApplyBorderStyle or RestoreBorders, so the
			// style buffers are neither filled nor written to cells here.
			aitk = BuildSelectionRows();
			CollectMatchingRows();
			BuildAxes();
			BuildLayoutKeys();
			// ComputeLayoutBounds is called only on this path; TryApplyBorders ends with
			// ApplyToAllRegions instead.
			ComputeLayoutBounds();
		}

        /// <summary>
        /// Clears the cached styles and resets the styles of the block cells.
        /// </summary>
		private void ResetBorders()
		{
			// The whole reset runs only when atbg(16692) returns true; otherwise neither the
			// caches nor any cell changes.
			if (Config2.FeatureFlags.atbg(16692))
			{
				//Clear cached data
				aitf.ohy = null;
				// With both caches null, a later RestoreBorders writes nothing until
				// ApplyBorderStyle allocates them again.
				aitf.ohz = null;
				//Reset the cells of the block.
				for (int i = aitf.OriginX; i <= aitf.EndX; i++)
				{
					// Bounds are inclusive on both axes: OriginX 2 to EndX 4 with OriginY 0 to
					// EndY 1 resets 3 × 2 = 6 cells, skipping any cell ResolveCell returns as
					// null.
					for (int j = aitf.OriginY; j <= aitf.EndY; j++)
					{
						//Get the cell.
						Evaluation2.Cell cncell = aitf.Host.opd.GetActiveSheet().ResolveCell(i, j, false);

						//Give it a fresh style.
						if (cncell != null) 
							cncell.SetStyleIndex(new Formatting3.CellStyle(aitf.Host.opd.Book()));
					}
				}
				// The footer area exists only when GetCount is positive. With zero footers, no cells
				// above the block are touched.
				if (aitf.Footers().GetCount() > 0) 
				{
					// The footer area is the rows just above the block, from OriginX - GetCount - 1
					// through OriginX - 2, and only the first two columns from OriginY. For
					// OriginX 10 and GetCount 3 this resets rows 6 to 8, and row 9 is left alone.
					int i = aitf.OriginX - aitf.Footers().GetCount() - 1;
					// j is the last footer row, one row above the row just before OriginX.
					int j = aitf.OriginX - 2;
					int k = aitf.OriginY;
					// k and l are the two leftmost block columns, matching the second dimension of
					// 2 used for aitf.ohz.
					int l = aitf.OriginY + 1;
					for (int i1 = i; i1 <= j; i1++)
					{
						for (int j1 = k; j1 <= l; j1++)
						{
							//Get the cell.
							Evaluation2.Cell cncell = aitf.Host.opd.GetActiveSheet().ResolveCell(i1, j1, false);

							//Give it a fresh style.
							if (cncell != null) 
								cncell.SetStyleIndex(new Formatting3.CellStyle(aitf.Host.opd.Book()));
						}
					}
				}
			}
		}

        /// <summary>
        /// Builds the block and applies its border style; on failure the cached styles are dropped.
        /// </summary>
		internal void TryApplyBorders()
		{
			// Without aitf.Model.mcu nothing runs and aitf.oic is not set.
			if (aitf.Model.mcu == null) return;
			// Any exception from the steps below is swallowed. Only the two caches are cleared, so
			// cells written before the failure keep their new styles and aitf.oic keeps its
			// previous value.
			try
			{
				aitk = BuildCountedRows();
				CollectMatchingRows();
				BuildAxes();
				ResetHeaderLabels();
				// ApplyBorderStyle must run before RestoreBorders, because it allocates and fills
				// aitf.ohy and aitf.ohz, which RestoreBorders reads and skips while they are null.
				ApplyBorderStyle();
				RestoreBorders();
				// BuildLayoutKeys runs here after the cells have been written, whereas
				// ApplyBorders calls it before any other step that follows the axes.
				BuildLayoutKeys();
				ApplyToAllRegions();

				// Reached only when every step returned without throwing.
				aitf.oic = true;
			}
			catch (System.Exception)
			{
				// Clearing both caches on failure means a later RestoreBorders finds nothing to
				// write from a half-filled buffer.
				aitf.ohz = null;
				aitf.ohy = null;
			}
		}

        /// <summary>
        /// Writes the cached styles back to the cells of the block.
        /// </summary>
		private void RestoreBorders()
		{
			// Runs only when atbg(16696) returns true.
			if (Config2.FeatureFlags.atbg(16696))
			{
				if (aitf.ohy != null)
				{
					// Cache indexes are offsets from the block origin. With OriginX 5 and OriginY
					// 2, cell (7, 3) reads aitf.ohy[2, 1].
					for (int i = aitf.OriginX; i <= aitf.EndX; i++)
					{
						for (int j = aitf.OriginY; j <= aitf.EndY; j++)
						{
							//Get the cell.
							Evaluation2.Cell cell = aitf.Host.opd.GetActiveSheet().ResolveCell(i, j, false);

							//Set the cached values.
							Formatting3.CellStyle style = new Formatting3.CellStyle(aitf.Host.opd.Book());
							// The order is fixed: a new CellStyle per cell takes the cached entry
							// through CopyFrom, then ApplyOverrideProperties merges in the cell's
							// own style from CreateStyle, and only then is SetStyleIndex called.
							// The resolved cell is used directly, so a null from ResolveCell ends
							// the method with an exception, which TryApplyBorders answers by
							// clearing both caches.
							style.CopyFrom(aitf.ohy[i - aitf.OriginX, j - aitf.OriginY]);

							//Merge in the old stuff
							ant.PropertyMerger.ApplyOverrideProperties(style, cell.CreateStyle());

							cell.SetStyleIndex(style);
						}
					}
				}
				// The footer buffer is written only when it exists and footers are still counted.
				// Its start row OriginX - 1 - GetCount matches ResetBorders, so OriginX 10 with
				// GetCount 3 writes rows 6, 7 and 8 in columns OriginY and OriginY + 1.
				if (aitf.ohz != null && aitf.Footers().GetCount() > 0)
				{
					for(int i = 0; i < aitf.Footers().GetCount(); i++)
					{
						for(int j = 0; j < 2; j++)
						{
							//Get the cell.
							Evaluation2.Cell cncell = aitf.Host.opd.GetActiveSheet().ResolveCell(aitf.OriginX - 1 - aitf.Footers().GetCount() + i, aitf.OriginY + j, false);
							// The buffered footer entry goes straight to SetStyleIndex, without
							// the new-style copy and merge used for block cells.
							cncell.SetStyleIndex(aitf.ohz[i,j]);
						}
					}
				}
			}
		}

        /// <summary>
        /// Creates the style buffers and the border dictionaries of the block.
        /// </summary>
		private void AllocateBorderBuffers()
		{
			// Runs only when atbg(16700) returns true. If the check fails, aiug, the buffers and
			// the size fields keep whatever they held before.
			if (Config2.FeatureFlags.atbg(16700))
			{
				// kads is the workbook every new buffer style is created against, taken from
				// BookName().Worksheets() rather than the Book() used by ResetBorders and
				// RestoreBorders.
				Runtime2.Workbook2 kads = aitf.Host.opd.BookName().Worksheets();

				// aiug records whether footers exist at allocation time; ApplyBorderStyle reads it
				// at the end to decide whether the footer buffer goes through
				// ResolveBorderConflicts.
				aiug = aitf.Footers().GetCount() > 0;

				if (aiug)
				{
					// This is the first footer row, the same row ResetBorders and RestoreBorders
					// start from (OriginX - GetCount - 1).
					leftBoundary = aitf.OriginX - aitf.Footers().GetCount() - 1;
					// The footer buffers have GetCount rows and exactly two columns, the same
					// cells that ResetBorders and RestoreBorders visit.
					aitf.ohz = new Formatting3.CellStyle[aitf.Footers().GetCount(), 2];
					// extraCellProps mirrors aitf.ohz cell for cell and is passed together with it
					// to ResolveBorderConflicts.
					extraCellProps = new Hashtable[aitf.Footers().GetCount(), 2];
					for (int i = 0; i < aitf.Footers().GetCount(); i++)
					{
						// Every footer cell gets a fresh CellStyle and its own Hashtable with
						// RIGHT, DOWN, LEFT and UP each set to -1. Each key is added once to a new
						// table, so Hashtable.Add never meets a duplicate.
						for (int j = 0; j < 2; j++)
						{
							//Create new block data.
							aitf.ohz[i, j] = new Formatting3.CellStyle(kads);
							//Create new dictionary.
							extraCellProps[i, j] = new Hashtable();
							//for each border edge
							extraCellProps[i, j].Add(atl.BorderEdge.RIGHT, -1);
							extraCellProps[i, j].Add(atl.BorderEdge.DOWN, -1);
							extraCellProps[i, j].Add(atl.BorderEdge.LEFT, -1);
							extraCellProps[i, j].Add(atl.BorderEdge.UP, -1);
						}
					}
				}

				//Calc the block width.
				rowCount = aitf.EndX - aitf.OriginX + 1;
				//Calc the block height.
				columnCount = aitf.EndY - aitf.OriginY + 1;

				//Create the block data
				aitf.ohy = new Formatting3.CellStyle[rowCount, columnCount];

				//Create the dictionary.
				cellBorderTables = new Hashtable[rowCount, columnCount];

				// rowCount follows the X span and columnCount the Y span. OriginX 3 to EndX 7 with
				// OriginY 1 to EndY 2 gives 5 × 2 buffers of 10 cells. Both fields also size the
				// later ResolveBorderConflicts call and bound the direct row loops in ApplyStyle12
				// and ApplyStyle13.
				for (int i = 0; i < rowCount; i++)
				{
					// As in the footer area, each block cell starts with a new CellStyle and a
					// Hashtable holding all four edges at -1 before any style step runs.
					for (int j = 0; j < columnCount; j++)
					{
						//Create new block data.
						aitf.ohy[i, j] = new Formatting3.CellStyle(kads);

						//Create new dictionary.
						cellBorderTables[i, j] = new Hashtable();

						//for each border edge
						cellBorderTables[i, j].Add(atl.BorderEdge.RIGHT, -1);
						cellBorderTables[i, j].Add(atl.BorderEdge.DOWN, -1);
						cellBorderTables[i, j].Add(atl.BorderEdge.LEFT, -1);
						cellBorderTables[i, j].Add(atl.BorderEdge.UP, -1);
					}
				}
			}
		}

        /// <summary>
        /// Applies the border style of the block, either from the placed elements or from a predefined style.
        /// </summary>
		private void ApplyBorderStyle()
		{
			// Runs only when atbg(16704) returns true.
			if (Config2.FeatureFlags.atbg(16704))
			{
				//Do the common set up.
				AllocateBorderBuffers();
				// Allocation comes first because every later step writes into aitf.ohy, aitf.ohz
				// and their border tables. CopyFormatsFromModel then runs for both the placement
				// path and the predefined path.
				CopyFormatsFromModel();
				// HasValue chooses between styles taken from the placements of aitf.ValueItem()
				// and the predefined styles chosen by state.
				if (aitf.HasValue)
				{
					ApplyTokenFormats();
					// A null ValueItem returns at once after ApplyTokenFormats, so on this path
					// neither buffer reaches ResolveBorderConflicts.
					if (aitf.ValueItem() == null) return;

					//whole grid
					Placements.Placement2 placement = aitf.ValueItem().GetPlacements().FindPlacement(jg.BoneId.GRID);
					// Each part is applied only when its placement exists and resolves to a style.
					// A missing part leaves the buffers as the earlier steps left them.
					if (placement != null && placement.ResolveTarget() != null) ApplyGridCellStyles(placement.ResolveTarget());
					//header
					placement = aitf.ValueItem().GetPlacements().FindPlacement(jg.BoneId.HEADER);
					if (placement != null && placement.ResolveTarget() != null) ApplyHeaderBand(placement.ResolveTarget());
					//footer
					placement = aitf.ValueItem().GetPlacements().FindPlacement(jg.BoneId.FOOTER);
					// Header and footer bands are separate placements here, while most predefined
					// styles pass one band style to both.
					if (placement != null && placement.ResolveTarget() != null) ApplyFooterBand(placement.ResolveTarget());

					//row stripes
					Placements.Placement2 first = aitf.ValueItem().GetPlacements().FindPlacement(jg.BoneId.ROW_STRIPE_1);
					Placements.Placement2 second = aitf.ValueItem().GetPlacements().FindPlacement(jg.BoneId.ROW_STRIPE_2);
					// Row stripes run if either stripe resolves, and the absent one is passed as
					// null.
					if (first != null && first.ResolveTarget() != null || second != null && second.ResolveTarget() != null)
					{
						Formatting3.CellStyle firstStyle = null, secondStyle = null;
						if (first != null && first.ResolveTarget() != null) firstStyle = first.ResolveTarget();
						if (second != null && second.ResolveTarget() != null) secondStyle = second.ResolveTarget();

						// A row stripe's size comes from GetQuantity only when its style resolved,
						// and otherwise stays 1. For example, stripe 1 with quantity 2 and no
						// stripe 2 gives ApplyPeriodicBorders(style, null, 2, 1).
						int firstSize = 1;
						if (firstStyle != null) firstSize = first.GetQuantity();
						int secondSize = 1;
						if (secondStyle != null) secondSize = second.GetQuantity();

						ApplyPeriodicBorders(firstStyle, secondStyle, firstSize, secondSize);
					}

					//column stripes
					first = aitf.ValueItem().GetPlacements().FindPlacement(jg.BoneId.COLUMN_STRIPE_1);
					second = aitf.ValueItem().GetPlacements().FindPlacement(jg.BoneId.COLUMN_STRIPE_2);
					if (first != null && first.ResolveTarget() != null || second != null && second.ResolveTarget() != null)
					{
						Formatting3.CellStyle firstStyle = null, secondStyle = null;
						if (first != null && first.ResolveTarget() != null) firstStyle = first.ResolveTarget();
						if (second != null && second.ResolveTarget() != null) secondStyle = second.ResolveTarget();

						// Column stripe sizes take GetQuantity whenever the placement exists, even
						// when its target is null. A stripe 2 placement with no target and
						// quantity 3 gives secondStyle null and secondSize 3.
						int firstSize = 1;
						if (first != null) firstSize = first.GetQuantity();
						int secondSize = 1;
						if (second != null) secondSize = second.GetQuantity();

						ApplyPeriodicColumnBorders(firstStyle, secondStyle, firstSize, secondSize);
					}

					//outer borders
					placement = aitf.ValueItem().GetPlacements().FindPlacement(jg.BoneId.OUTER);
					if (placement != null && placement.ResolveTarget() != null) ApplyOuterBorders(placement.ResolveTarget());
					//bottom edge
					placement = aitf.ValueItem().GetPlacements().FindPlacement(jg.BoneId.BOTTOM_EDGE);
					if (placement != null && placement.ResolveTarget() != null) ApplyBottomEdgeBorders(placement.ResolveTarget());
					//inner grid
					placement = aitf.ValueItem().GetPlacements().FindPlacement(jg.BoneId.INNER_GRID);
					if (placement != null && placement.ResolveTarget() != null) ApplyInnerGridBorders(placement.ResolveTarget());

					//indexed borders
					first = aitf.ValueItem().GetPlacements().FindPlacement(jg.BoneId.INDEXED_1);
					second = aitf.ValueItem().GetPlacements().FindPlacement(jg.BoneId.INDEXED_2);
					Placements.Placement2 third = aitf.ValueItem().GetPlacements().FindPlacement(jg.BoneId.INDEXED_3);
					// The indexed, range, span and grouped sets each run when any one of their
					// three placements resolves, with the unresolved ones passed as null.
					if (first != null && first.ResolveTarget() != null || (second != null && second.ResolveTarget() != null || third != null && third.ResolveTarget() != null))
					{
						Formatting3.CellStyle firstStyle = null, secondStyle = null, thirdStyle = null;
						if (first != null && first.ResolveTarget() != null) firstStyle = first.ResolveTarget();
						if (second != null && second.ResolveTarget() != null) secondStyle = second.ResolveTarget();
						if (third != null && third.ResolveTarget() != null) thirdStyle = third.ResolveTarget();

						ApplyIndexedBorders(firstStyle, secondStyle, thirdStyle);
					}

					//leading borders
					placement = aitf.ValueItem().GetPlacements().FindPlacement(jg.BoneId.LEADING);
					if (placement != null && placement.ResolveTarget() != null) ApplyLeadingBorders(placement.ResolveTarget());

					//range borders
					first = aitf.ValueItem().GetPlacements().FindPlacement(jg.BoneId.RANGE_1);
					second = aitf.ValueItem().GetPlacements().FindPlacement(jg.BoneId.RANGE_2);
					third = aitf.ValueItem().GetPlacements().FindPlacement(jg.BoneId.RANGE_3);
					if (first != null && first.ResolveTarget() != null || (second != null && second.ResolveTarget() != null || third != null && third.ResolveTarget() != null))
					{
						Formatting3.CellStyle firstStyle = null, secondStyle = null, thirdStyle = null;
						if (first != null && first.ResolveTarget() != null) firstStyle = first.ResolveTarget();
						if (second != null && second.ResolveTarget() != null) secondStyle = second.ResolveTarget();
						if (third != null && third.ResolveTarget() != null) thirdStyle = third.ResolveTarget();

						ApplyRangeBorders(firstStyle, secondStyle, thirdStyle);
					}

					//column spans
					first = aitf.ValueItem().GetPlacements().FindPlacement(jg.BoneId.SPAN_1);
					second = aitf.ValueItem().GetPlacements().FindPlacement(jg.BoneId.SPAN_2);
					third = aitf.ValueItem().GetPlacements().FindPlacement(jg.BoneId.SPAN_3);
					if (first != null && first.ResolveTarget() != null || (second != null && second.ResolveTarget() != null || third != null && third.ResolveTarget() != null))
					{
						Formatting3.CellStyle firstStyle = null, secondStyle = null, thirdStyle = null;
						if (first != null && first.ResolveTarget() != null) firstStyle = first.ResolveTarget();
						if (second != null && second.ResolveTarget() != null) secondStyle = second.ResolveTarget();
						if (third != null && third.ResolveTarget() != null) thirdStyle = third.ResolveTarget();

						ApplyColumnSpans(firstStyle, secondStyle, thirdStyle);
					}

					//grouped borders
					first = aitf.ValueItem().GetPlacements().FindPlacement(jg.BoneId.GROUP_1);
					second = aitf.ValueItem().GetPlacements().FindPlacement(jg.BoneId.GROUP_2);
					third = aitf.ValueItem().GetPlacements().FindPlacement(jg.BoneId.GROUP_3);
					if (first != null && first.ResolveTarget() != null || (second != null && second.ResolveTarget() != null || third != null && third.ResolveTarget() != null))
					{
						Formatting3.CellStyle firstStyle = null, secondStyle = null, thirdStyle = null;
						if (first != null && first.ResolveTarget() != null) firstStyle = first.ResolveTarget();
						if (second != null && second.ResolveTarget() != null) secondStyle = second.ResolveTarget();
						if (third != null && third.ResolveTarget() != null) thirdStyle = third.ResolveTarget();

						ApplyGroupedBorders(firstStyle, secondStyle, thirdStyle);
					}

					//bottom
					placement = aitf.ValueItem().GetPlacements().FindPlacement(jg.BoneId.BOTTOM);
					if (placement != null && placement.ResolveTarget() != null) ApplyBottomEdge(placement.ResolveTarget());
					//left
					placement = aitf.ValueItem().GetPlacements().FindPlacement(jg.BoneId.LEFT);
					// ApplyLeftEdge comes last on this path, as it does in every predefined style
					// in this file except ApplyStyle2, which ends with ApplyRightEdge.
					if (placement != null && placement.ResolveTarget() != null) ApplyLeftEdge(placement.ResolveTarget());
				}
				else
				{
					//predefined styles
					switch (aitf.Properties.GetState())
					{
						case States.AssemblyKind.HEADER_STYLE:
							ApplyHeaderStyles();
							break;
						case States.AssemblyKind.FOOTER_STYLE:
							ApplyFooterStyles();
							break;
						case States.AssemblyKind.STYLE_2:
							ApplyStyle2();
							break;
						case States.AssemblyKind.STYLE_3:
							ApplyStyle3();
							break;
						case States.AssemblyKind.STYLE_4:
							ApplyStyle4();
							break;
						case States.AssemblyKind.STYLE_5:
							ApplyStyle5();
							break;
						case States.AssemblyKind.STYLE_6:
							ApplyStyle6();
							break;
						case States.AssemblyKind.STYLE_7:
							ApplyStyle7();
							break;
						case States.AssemblyKind.STYLE_8:
							ApplyStyle8();
							break;
						case States.AssemblyKind.STYLE_9:
							ApplyStyle9();
							break;
						case States.AssemblyKind.STYLE_10:
							ApplyStyle10();
							break;
						case States.AssemblyKind.STYLE_11:
							ApplyStyle11();
							break;
						case States.AssemblyKind.STYLE_12:
							ApplyStyle12();
							break;
						case States.AssemblyKind.STYLE_13:
							ApplyStyle13();
							break;
						case States.AssemblyKind.PRIMARY_RULES:
							ApplyPrimaryRules();
							break;
						case States.AssemblyKind.SECONDARY_RULES:
							ApplySecondaryRules();
							break;
						case States.AssemblyKind.TERTIARY_RULES:
							ApplyTertiaryRules();
							break;
						case States.AssemblyKind.EXTENDED_RULES:
							ApplyExtendedRules();
							break;
						case States.AssemblyKind.FINAL_RULES:
							ApplyFinalRules();
							break;
						case States.AssemblyKind.TRAILING_RULES:
							ApplyTrailingRules();
							break;
						case States.AssemblyKind.PRIMARY_STYLES:
							ApplyPrimaryStyles();
							break;
						case States.AssemblyKind.SECONDARY_STYLES:
							ApplySecondaryStyles();
							break;
					}
				}
				// aiug comes from AllocateBorderBuffers, while the footer size is read again from
				// Footers().GetCount(), so that count must still match the one the buffer was
				// allocated with.
				if (aiug)
					ResolveBorderConflicts(aitf.ohz, extraCellProps, aitf.Footers().GetCount(), 2);
				// The block buffer is resolved after the footer buffer on both paths that reach
				// this point.
				ResolveBorderConflicts(aitf.ohy, cellBorderTables, rowCount, columnCount);
			}
		}

        /// <summary>
        /// Predefined style 2.
        /// </summary>
		private void ApplyStyle2()
		{
			// Unlike ApplyStyle4, 5, 8, 9 and 10, which run only when their check is true, this
			// method returns early when atbg(16708) is true.
			if (Config2.FeatureFlags.atbg(16708))
				return;
			Runtime2.Workbook2 workbook = aitf.Host.opd.BookName().Worksheets();
			Formatting3.CellStyle band = App.Charts.ChartStyles.CreateChartStyle208(workbook);
			// One band style object serves both the header and the footer band.
			ApplyHeaderBand(band);
			ApplyFooterBand(band);
			Formatting3.CellStyle bottom = App.Charts.ChartStyles.CreateChartStyle209(workbook);
			ApplyBottomBorders(bottom);
			Formatting3.CellStyle corner = App.Charts.ChartStyles.CreateChartStyle210(workbook);
			ApplyCornerBorders(corner);
			Formatting3.CellStyle part1 = App.Charts.ChartStyles.CreateChartStyle211(workbook);
			Formatting3.CellStyle part2 = App.Charts.ChartStyles.CreateChartStyle212(workbook);
			Formatting3.CellStyle part3 = App.Charts.ChartStyles.CreateChartStyle213(workbook);
			Formatting3.CellStyle part4 = App.Charts.ChartStyles.CreateChartStyle214(workbook);
			Formatting3.CellStyle part5 = App.Charts.ChartStyles.CreateChartStyle215(workbook);
			Formatting3.CellStyle part6 = App.Charts.ChartStyles.CreateChartStyle216(workbook);
			Formatting3.CellStyle part7 = App.Charts.ChartStyles.CreateChartStyle217(workbook);
			Formatting3.CellStyle part8 = App.Charts.ChartStyles.CreateChartStyle218(workbook);
			// ApplyCompositeBorders takes eleven styles by position; this style leaves positions
			// 5, 10 and 11 null.
			ApplyCompositeBorders(part1, part2, part3, part4, null, part5, part6, part7, part8, null, null);
			Formatting3.CellStyle left = App.Charts.ChartStyles.CreateChartStyle219(workbook);
			ApplyLeftEdge(left);
			// ApplyStyle2 is the only predefined style here that also calls ApplyRightEdge.
			Formatting3.CellStyle right = App.Charts.ChartStyles.CreateChartStyle220(workbook);
			ApplyRightEdge(right);
		}

        /// <summary>
        /// Predefined style 3.
        /// </summary>
		private void ApplyStyle3()
		{
			// Runs only when atbg(16712) returns false.
			if (Config2.FeatureFlags.atbg(16712))
				return;
			Runtime2.Workbook2 workbook = aitf.Host.opd.BookName().Worksheets();
			Formatting3.CellStyle grid = App.Charts.ChartStyles.CreateChartStyle232(workbook);
			// The grid style is applied before any band or border step.
			ApplyGridCellStyles(grid);
			Formatting3.CellStyle band = App.Charts.ChartStyles.CreateChartStyle221(workbook);
			ApplyHeaderBand(band);
			ApplyFooterBand(band);
			Formatting3.CellStyle bottom = App.Charts.ChartStyles.CreateChartStyle222(workbook);
			ApplyBottomBorders(bottom);
			Formatting3.CellStyle corner = App.Charts.ChartStyles.CreateChartStyle223(workbook);
			ApplyCornerBorders(corner);
			Formatting3.CellStyle range1 = App.Charts.ChartStyles.CreateChartStyle233(workbook);
			Formatting3.CellStyle range2 = App.Charts.ChartStyles.CreateChartStyle234(workbook);
			Formatting3.CellStyle range3 = App.Charts.ChartStyles.CreateChartStyle235(workbook);
			ApplyRangeBorders(range1, range2, range3);
			Formatting3.CellStyle part1 = App.Charts.ChartStyles.CreateChartStyle224(workbook);
			Formatting3.CellStyle part2 = App.Charts.ChartStyles.CreateChartStyle225(workbook);
			Formatting3.CellStyle part3 = App.Charts.ChartStyles.CreateChartStyle226(workbook);
			Formatting3.CellStyle part4 = App.Charts.ChartStyles.CreateChartStyle227(workbook);
			Formatting3.CellStyle part5 = App.Charts.ChartStyles.CreateChartStyle228(workbook);
			Formatting3.CellStyle part6 = App.Charts.ChartStyles.CreateChartStyle229(workbook);
			Formatting3.CellStyle part7 = App.Charts.ChartStyles.CreateChartStyle230(workbook);
			// Positions 2, 3, 5 and 8 are null; ApplyStyle6 and ApplyStyle9 use the same layout.
			ApplyCompositeBorders(part1, null, null, part2, null, part3, part4, null, part5, part6, part7);
			Formatting3.CellStyle left = App.Charts.ChartStyles.CreateChartStyle231(workbook);
			ApplyLeftEdge(left);
		}

        /// <summary>
        /// Predefined style 4.
        /// </summary>
		private void ApplyStyle4()
		{
			// Runs only when atbg(16716) returns true, the opposite sense to ApplyStyle2 and
			// ApplyStyle3.
			if (Config2.FeatureFlags.atbg(16716))
			{
				Runtime2.Workbook2 workbook = aitf.Host.opd.BookName().Worksheets();
				Formatting3.CellStyle band = App.Charts.ChartStyles.CreateChartStyle236(workbook);
				ApplyHeaderBand(band);
				ApplyFooterBand(band);
				Formatting3.CellStyle bottom = App.Charts.ChartStyles.CreateChartStyle237(workbook);
				ApplyBottomBorders(bottom);
				Formatting3.CellStyle corner = App.Charts.ChartStyles.CreateChartStyle238(workbook);
				ApplyCornerBorders(corner);
				Formatting3.CellStyle part1 = App.Charts.ChartStyles.CreateChartStyle239(workbook);
				Formatting3.CellStyle part2 = App.Charts.ChartStyles.CreateChartStyle240(workbook);
				Formatting3.CellStyle part3 = App.Charts.ChartStyles.CreateChartStyle241(workbook);
				Formatting3.CellStyle part4 = App.Charts.ChartStyles.CreateChartStyle242(workbook);
				Formatting3.CellStyle part5 = App.Charts.ChartStyles.CreateChartStyle243(workbook);
				Formatting3.CellStyle part6 = App.Charts.ChartStyles.CreateChartStyle244(workbook);
				// The same objects fill two positions each: part1 goes to 1 and 3, and part3 goes
				// to 4 and 6. Positions 5, 10 and 11 are null.
				ApplyCompositeBorders(part1, part2, part1, part3, null, part3, part4, part5, part6, null, null);
				Formatting3.CellStyle left = App.Charts.ChartStyles.CreateChartStyle245(workbook);
				ApplyLeftEdge(left);
			}
		}

        /// <summary>
        /// Predefined style 5.
        /// </summary>
		private void ApplyStyle5()
		{
			// Runs only when atbg(16720) returns true.
			if (Config2.FeatureFlags.atbg(16720))
			{
				Runtime2.Workbook2 workbook = aitf.Host.opd.BookName().Worksheets();
				Formatting3.CellStyle band = App.Charts.ChartStyles.CreateChartStyle246(workbook);
				ApplyHeaderBand(band);
				ApplyFooterBand(band);
				Formatting3.CellStyle bottom = App.Charts.ChartStyles.CreateChartStyle247(workbook);
				ApplyBottomBorders(bottom);
				Formatting3.CellStyle corner = App.Charts.ChartStyles.CreateChartStyle248(workbook);
				ApplyCornerBorders(corner);
				Formatting3.CellStyle range1 = App.Charts.ChartStyles.CreateChartStyle249(workbook);
				Formatting3.CellStyle range2 = App.Charts.ChartStyles.CreateChartStyle250(workbook);
				Formatting3.CellStyle range3 = App.Charts.ChartStyles.CreateChartStyle251(workbook);
				ApplyRangeBorders(range1, range2, range3);
				Formatting3.CellStyle part1 = App.Charts.ChartStyles.CreateChartStyle252(workbook);
				Formatting3.CellStyle part2 = App.Charts.ChartStyles.CreateChartStyle253(workbook);
				Formatting3.CellStyle part3 = App.Charts.ChartStyles.CreateChartStyle254(workbook);
				Formatting3.CellStyle part4 = App.Charts.ChartStyles.CreateChartStyle255(workbook);
				Formatting3.CellStyle part5 = App.Charts.ChartStyles.CreateChartStyle256(workbook);
				Formatting3.CellStyle part6 = App.Charts.ChartStyles.CreateChartStyle257(workbook);
				// Only positions 1, 4, 7, 9, 10 and 11 get styles; ApplyStyle8 uses the same
				// layout.
				ApplyCompositeBorders(part1, null, null, part2, null, null, part3, null, part4, part5, part6);
				Formatting3.CellStyle left = App.Charts.ChartStyles.CreateChartStyle258(workbook);
				ApplyLeftEdge(left);
			}
		}

        /// <summary>
        /// Predefined style 6.
        /// </summary>
		private void ApplyStyle6()
		{
			// Runs only when atbg(16724) returns false.
			if (Config2.FeatureFlags.atbg(16724))
				return;
			Runtime2.Workbook2 workbook = aitf.Host.opd.BookName().Worksheets();
			Formatting3.CellStyle band = App.Charts.ChartStyles.CreateChartStyle259(workbook);
			ApplyHeaderBand(band);
			ApplyFooterBand(band);
			Formatting3.CellStyle bottom = App.Charts.ChartStyles.CreateChartStyle260(workbook);
			ApplyBottomBorders(bottom);
			Formatting3.CellStyle corner = App.Charts.ChartStyles.CreateChartStyle261(workbook);
			ApplyCornerBorders(corner);
			Formatting3.CellStyle range1 = App.Charts.ChartStyles.CreateChartStyle262(workbook);
			Formatting3.CellStyle range2 = App.Charts.ChartStyles.CreateChartStyle263(workbook);
			Formatting3.CellStyle range3 = App.Charts.ChartStyles.CreateChartStyle264(workbook);
			ApplyRangeBorders(range1, range2, range3);
			Formatting3.CellStyle part1 = App.Charts.ChartStyles.CreateChartStyle265(workbook);
			Formatting3.CellStyle part2 = App.Charts.ChartStyles.CreateChartStyle266(workbook);
			Formatting3.CellStyle part3 = App.Charts.ChartStyles.CreateChartStyle267(workbook);
			Formatting3.CellStyle part4 = App.Charts.ChartStyles.CreateChartStyle268(workbook);
			Formatting3.CellStyle part5 = App.Charts.ChartStyles.CreateChartStyle269(workbook);
			Formatting3.CellStyle part6 = App.Charts.ChartStyles.CreateChartStyle270(workbook);
			Formatting3.CellStyle part7 = App.Charts.ChartStyles.CreateChartStyle271(workbook);
			// Same composite layout as ApplyStyle3, but this style has no grid step.
			ApplyCompositeBorders(part1, null, null, part2, null, part3, part4, null, part5, part6, part7);
			Formatting3.CellStyle left = App.Charts.ChartStyles.CreateChartStyle272(workbook);
			ApplyLeftEdge(left);
		}

        /// <summary>
        /// Predefined style 7.
        /// </summary>
		private void ApplyStyle7()
		{
			// Runs only when atbg(16728) returns false.
			if (Config2.FeatureFlags.atbg(16728))
				return;
			Runtime2.Workbook2 workbook = aitf.Host.opd.BookName().Worksheets();
			Formatting3.CellStyle grid = App.Charts.ChartStyles.CreateChartStyle273(workbook);
			ApplyGridCellStyles(grid);
			Formatting3.CellStyle band = App.Charts.ChartStyles.CreateChartStyle274(workbook);
			ApplyHeaderBand(band);
			ApplyFooterBand(band);
			Formatting3.CellStyle bottom = App.Charts.ChartStyles.CreateChartStyle275(workbook);
			ApplyBottomBorders(bottom);
			Formatting3.CellStyle corner = App.Charts.ChartStyles.CreateChartStyle276(workbook);
			ApplyCornerBorders(corner);
			Formatting3.CellStyle part1 = App.Charts.ChartStyles.CreateChartStyle277(workbook);
			Formatting3.CellStyle part2 = App.Charts.ChartStyles.CreateChartStyle278(workbook);
			Formatting3.CellStyle part3 = App.Charts.ChartStyles.CreateChartStyle279(workbook);
			Formatting3.CellStyle part4 = App.Charts.ChartStyles.CreateChartStyle280(workbook);
			Formatting3.CellStyle part5 = App.Charts.ChartStyles.CreateChartStyle281(workbook);
			Formatting3.CellStyle part6 = App.Charts.ChartStyles.CreateChartStyle282(workbook);
			Formatting3.CellStyle part7 = App.Charts.ChartStyles.CreateChartStyle283(workbook);
			Formatting3.CellStyle part8 = App.Charts.ChartStyles.CreateChartStyle284(workbook);
			Formatting3.CellStyle part9 = App.Charts.ChartStyles.CreateChartStyle285(workbook);
			Formatting3.CellStyle part10 = App.Charts.ChartStyles.CreateChartStyle286(workbook);
			// Ten of the eleven positions are filled, and only position 8 is null. This style has
			// no range border step.
			ApplyCompositeBorders(part1, part2, part3, part4, part5, part6, part7, null, part8, part9, part10);
			Formatting3.CellStyle left = App.Charts.ChartStyles.CreateChartStyle287(workbook);
			ApplyLeftEdge(left);
		}

        /// <summary>
        /// Predefined style 8.
        /// </summary>
		private void ApplyStyle8()
		{
			// Runs only when atbg(16732) returns true.
			if (Config2.FeatureFlags.atbg(16732))
			{
				Runtime2.Workbook2 workbook = aitf.Host.opd.BookName().Worksheets();
				Formatting3.CellStyle grid = App.Charts.ChartStyles.CreateChartStyle288(workbook);
				ApplyGridCellStyles(grid);
				Formatting3.CellStyle band = App.Charts.ChartStyles.CreateChartStyle289(workbook);
				ApplyHeaderBand(band);
				ApplyFooterBand(band);
				Formatting3.CellStyle bottom = App.Charts.ChartStyles.CreateChartStyle290(workbook);
				ApplyBottomBorders(bottom);
				Formatting3.CellStyle corner = App.Charts.ChartStyles.CreateChartStyle291(workbook);
				ApplyCornerBorders(corner);
				Formatting3.CellStyle range1 = App.Charts.ChartStyles.CreateChartStyle292(workbook);
				Formatting3.CellStyle range2 = App.Charts.ChartStyles.CreateChartStyle293(workbook);
				Formatting3.CellStyle range3 = App.Charts.ChartStyles.CreateChartStyle294(workbook);
				ApplyRangeBorders(range1, range2, range3);
				Formatting3.CellStyle part1 = App.Charts.ChartStyles.CreateChartStyle295(workbook);
				Formatting3.CellStyle part2 = App.Charts.ChartStyles.CreateChartStyle296(workbook);
				Formatting3.CellStyle part3 = App.Charts.ChartStyles.CreateChartStyle297(workbook);
				Formatting3.CellStyle part4 = App.Charts.ChartStyles.CreateChartStyle298(workbook);
				Formatting3.CellStyle part5 = App.Charts.ChartStyles.CreateChartStyle299(workbook);
				Formatting3.CellStyle part6 = App.Charts.ChartStyles.CreateChartStyle300(workbook);
				ApplyCompositeBorders(part1, null, null, part2, null, null, part3, null, part4, part5, part6);
				Formatting3.CellStyle left = App.Charts.ChartStyles.CreateChartStyle301(workbook);
				ApplyLeftEdge(left);
			}
		}

        /// <summary>
        /// Predefined style 9.
        /// </summary>
		private void ApplyStyle9()
		{
			// Runs only when atbg(16736) returns true.
			if (Config2.FeatureFlags.atbg(16736))
			{
				Runtime2.Workbook2 workbook = aitf.Host.opd.BookName().Worksheets();
				Formatting3.CellStyle band = App.Charts.ChartStyles.CreateChartStyle302(workbook);
				ApplyHeaderBand(band);
				ApplyFooterBand(band);
				Formatting3.CellStyle bottom = App.Charts.ChartStyles.CreateChartStyle303(workbook);
				ApplyBottomBorders(bottom);
				Formatting3.CellStyle corner = App.Charts.ChartStyles.CreateChartStyle304(workbook);
				ApplyCornerBorders(corner);
				Formatting3.CellStyle combined1 = App.Charts.ChartStyles.CreateChartStyle305(workbook);
				Formatting3.CellStyle combined2 = App.Charts.ChartStyles.CreateChartStyle306(workbook);
				Formatting3.CellStyle combined3 = App.Charts.ChartStyles.CreateChartStyle307(workbook);
				// Each combined style is paired with a BoneId. The second pair uses RANGE_3 and
				// the third uses RANGE_2, so the styles are not matched to the ids in numeric
				// order.
				ApplyCombinedBorders(combined1, jg.BoneId.RANGE_1, combined2, jg.BoneId.RANGE_3, combined3, jg.BoneId.RANGE_2);
				Formatting3.CellStyle part1 = App.Charts.ChartStyles.CreateChartStyle308(workbook);
				Formatting3.CellStyle part2 = App.Charts.ChartStyles.CreateChartStyle309(workbook);
				// part2 and part3 come from two separate calls to the same factory,
				// CreateChartStyle309.
				Formatting3.CellStyle part3 = App.Charts.ChartStyles.CreateChartStyle309(workbook);
				Formatting3.CellStyle part4 = App.Charts.ChartStyles.CreateChartStyle310(workbook);
				Formatting3.CellStyle part5 = App.Charts.ChartStyles.CreateChartStyle311(workbook);
				Formatting3.CellStyle part6 = App.Charts.ChartStyles.CreateChartStyle312(workbook);
				Formatting3.CellStyle part7 = App.Charts.ChartStyles.CreateChartStyle313(workbook);
				ApplyCompositeBorders(part1, null, null, part2, null, part3, part4, null, part5, part6, part7);
				Formatting3.CellStyle left = App.Charts.ChartStyles.CreateChartStyle314(workbook);
				ApplyLeftEdge(left);
			}
		}

        /// <summary>
        /// Predefined style 10.
        /// </summary>
		private void ApplyStyle10()
		{
			// Runs only when atbg(16740) returns true.
			if (Config2.FeatureFlags.atbg(16740))
			{
				Runtime2.Workbook2 workbook = aitf.Host.opd.BookName().Worksheets();
				Formatting3.CellStyle band = App.Charts.ChartStyles.CreateChartStyle315(workbook);
				ApplyHeaderBand(band);
				ApplyFooterBand(band);
				Formatting3.CellStyle bottom = App.Charts.ChartStyles.CreateChartStyle316(workbook);
				ApplyBottomBorders(bottom);
				Formatting3.CellStyle corner = App.Charts.ChartStyles.CreateChartStyle317(workbook);
				ApplyCornerBorders(corner);
				Formatting3.CellStyle part1 = App.Charts.ChartStyles.CreateChartStyle318(workbook);
				Formatting3.CellStyle part2 = App.Charts.ChartStyles.CreateChartStyle319(workbook);
				Formatting3.CellStyle part3 = App.Charts.ChartStyles.CreateChartStyle320(workbook);
				Formatting3.CellStyle part4 = App.Charts.ChartStyles.CreateChartStyle321(workbook);
				Formatting3.CellStyle part5 = App.Charts.ChartStyles.CreateChartStyle322(workbook);
				Formatting3.CellStyle part6 = App.Charts.ChartStyles.CreateChartStyle323(workbook);
				// part1 fills positions 1 and 2, and positions 3, 6, 9 and 11 are null.
				ApplyCompositeBorders(part1, part1, null, part2, part3, null, part4, part5, null, part6, null);
				Formatting3.CellStyle left = App.Charts.ChartStyles.CreateChartStyle324(workbook);
				ApplyLeftEdge(left);
			}
		}

        /// <summary>
        /// Predefined style 11.
        /// </summary>
		private void ApplyStyle11()
		{
			// Runs only when atbg(16744) returns false.
			if (Config2.FeatureFlags.atbg(16744))
				return;
			Runtime2.Workbook2 workbook = aitf.Host.opd.BookName().Worksheets();
			// Although built from CreateChartStyle338, the grid style is applied first, before the
			// band and border steps.
			Formatting3.CellStyle grid = App.Charts.ChartStyles.CreateChartStyle338(workbook);
			ApplyGridCellStyles(grid);
			Formatting3.CellStyle band = App.Charts.ChartStyles.CreateChartStyle325(workbook);
			ApplyHeaderBand(band);
			ApplyFooterBand(band);
			Formatting3.CellStyle bottom = App.Charts.ChartStyles.CreateChartStyle326(workbook);
			ApplyBottomBorders(bottom);
			Formatting3.CellStyle corner = App.Charts.ChartStyles.CreateChartStyle327(workbook);
			ApplyCornerBorders(corner);
			Formatting3.CellStyle part1 = App.Charts.ChartStyles.CreateChartStyle328(workbook);
			Formatting3.CellStyle part2 = App.Charts.ChartStyles.CreateChartStyle329(workbook);
			Formatting3.CellStyle part3 = App.Charts.ChartStyles.CreateChartStyle330(workbook);
			Formatting3.CellStyle part4 = App.Charts.ChartStyles.CreateChartStyle331(workbook);
			Formatting3.CellStyle part5 = App.Charts.ChartStyles.CreateChartStyle332(workbook);
			Formatting3.CellStyle part6 = App.Charts.ChartStyles.CreateChartStyle333(workbook);
			Formatting3.CellStyle part7 = App.Charts.ChartStyles.CreateChartStyle334(workbook);
			Formatting3.CellStyle part8 = App.Charts.ChartStyles.CreateChartStyle335(workbook);
			Formatting3.CellStyle part9 = App.Charts.ChartStyles.CreateChartStyle336(workbook);
			// part6 fills both positions 7 and 8, and only position 2 is null.
			ApplyCompositeBorders(part1, null, part2, part3, part4, part5, part6, part6, part7, part8, part9);
			Formatting3.CellStyle left = App.Charts.ChartStyles.CreateChartStyle337(workbook);
			ApplyLeftEdge(left);
		}

        /// <summary>
        /// Predefined style 12.
        /// </summary>
		private void ApplyStyle12()
		{
			// Runs only when atbg(16748) returns false. This style and ApplyStyle13 use many more
			// steps than the others, and both write one row of aitf.ohy directly.
			if (Config2.FeatureFlags.atbg(16748))
				return;
			Runtime2.Workbook2 workbook = aitf.Host.opd.BookName().Worksheets();
			Formatting3.CellStyle grid = App.Charts.ChartStyles.CreateChartStyle013(workbook);
			ApplyGridCellStyles(grid);
			Formatting3.CellStyle header = App.Charts.ChartStyles.CreateChartStyle008(workbook);
			ApplyHeaderBand(header);
			Formatting3.CellStyle columnHeader = App.Charts.ChartStyles.CreateChartStyle018(workbook);
			ApplyColumnHeaderBorders(columnHeader);
			Formatting3.CellStyle bottom = App.Charts.ChartStyles.CreateChartStyle019(workbook);
			ApplyBottomBorders(bottom);
			Formatting3.CellStyle bottomEdge = App.Charts.ChartStyles.CreateChartStyle005(workbook);
			ApplyBottomEdgeBorders(bottomEdge);
			Formatting3.CellStyle outer = App.Charts.ChartStyles.CreateChartStyle004(workbook);
			ApplyOuterBorders(outer);
			Formatting3.CellStyle inner = App.Charts.ChartStyles.CreateChartStyle014(workbook);
			ApplyInnerGridBorders(inner);
			Formatting3.CellStyle indexed = App.Charts.ChartStyles.CreateChartStyle020(workbook);
			// The same indexed style object is passed for all three indexed slots.
			ApplyIndexedBorders(indexed, indexed, indexed);
			Formatting3.CellStyle rowStyle = App.Charts.ChartStyles.CreateChartStyle009(workbook);
			// The direct row step starts at the column of aitf.ogs within the block and runs to
			// the end of the row. For example, ogs 12 with OriginY 10 and columnCount 6 styles
			// columns 2 to 5. If ogs is below OriginY, the index is negative and the array access
			// throws.
			int firstColumn = aitf.ogs - aitf.OriginY;
			int row = 0;
			// The row is 1 when Rows() has any items and 0 otherwise. That row must exist in
			// aitf.ohy, so when items are present the block needs at least two rows.
			if (aitf.Rows().GetCount() > 0) row = 1;
			for (int column = firstColumn; column < columnCount; column++)
			{
				// Each cell gets its own new DisplayOptions2 and its own cellBorderTables entry,
				// so no options object is shared across columns.
				Options.DisplayOptions2 options = new Options.DisplayOptions2();
				ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[row, column], rowStyle, options, 22, cellBorderTables[row, column]);
			}
			Formatting3.CellStyle span1 = App.Charts.ChartStyles.CreateChartStyle010(workbook);
			Formatting3.CellStyle span2 = App.Charts.ChartStyles.CreateChartStyle011(workbook);
			// span3 reuses the span2 object.
			Formatting3.CellStyle span3 = span2;
			ApplyColumnSpans(span1, span2, span3);
			Formatting3.CellStyle totals = App.Charts.ChartStyles.CreateChartStyle012(workbook);
			ApplyTotalsRowStyles(totals);
			Formatting3.CellStyle mergedRow = App.Charts.ChartStyles.CreateChartStyle015(workbook);
			ApplyMergedRowBorders(mergedRow);
			// allEnabled is computed once and steers both the grouped styles and whether the
			// outline step runs.
			bool allEnabled = AllItemsEnabled(aitf.Columns());
			Formatting3.CellStyle group1 = App.Charts.ChartStyles.CreateChartStyle016(workbook, allEnabled);
			Formatting3.CellStyle group2 = App.Charts.ChartStyles.CreateChartStyle017(workbook, allEnabled);
			// group3 reuses the group1 object.
			Formatting3.CellStyle group3 = group1;
			ApplyGroupedBorders(group1, group2, group3);
			Formatting3.CellStyle range1 = App.Charts.ChartStyles.CreateChartStyle022(workbook);
			Formatting3.CellStyle range2 = App.Charts.ChartStyles.CreateChartStyle023(workbook);
			Formatting3.CellStyle range3 = App.Charts.ChartStyles.CreateChartStyle024(workbook);
			ApplyRangeBorders(range1, range2, range3);
			if (allEnabled)
			{
				Formatting3.CellStyle outline = App.Charts.ChartStyles.CreateChartStyle206(workbook);
				// CreateChartStyle206 here and CreateChartStyle006 below are shared with
				// ApplyStyle13.
				ApplyOutlineBorders(outline);
			}
			Formatting3.CellStyle markers = App.Charts.ChartStyles.CreateChartStyle006(workbook);
			ApplyDefaultMarkers(markers);
			Formatting3.CellStyle bottomLine = App.Charts.ChartStyles.CreateChartStyle026(workbook);
			ApplyBottomEdge(bottomLine);
			Formatting3.CellStyle leading = App.Charts.ChartStyles.CreateChartStyle025(workbook);
			ApplyLeadingBorders(leading);
			Formatting3.CellStyle left = App.Charts.ChartStyles.CreateChartStyle027(workbook);
			ApplyLeftEdge(left);
		}

        /// <summary>
        /// Predefined style 13.
        /// </summary>
		private void ApplyStyle13()
		{
			// Runs only when atbg(16752) returns false.
			if (Config2.FeatureFlags.atbg(16752))
				return;
			Runtime2.Workbook2 workbook = aitf.Host.opd.BookName().Worksheets();
			Formatting3.CellStyle grid = App.Charts.ChartStyles.CreateChartStyle030(workbook);
			ApplyGridCellStyles(grid);
			// Unlike ApplyStyle12, this style has no header band or totals row step, and it
			// applies the bottom edge and outer borders before the column header borders.
			Formatting3.CellStyle bottomEdge = App.Charts.ChartStyles.CreateChartStyle029(workbook);
			ApplyBottomEdgeBorders(bottomEdge);
			Formatting3.CellStyle outer = App.Charts.ChartStyles.CreateChartStyle028(workbook);
			ApplyOuterBorders(outer);
			Formatting3.CellStyle columnHeader = App.Charts.ChartStyles.CreateChartStyle031(workbook);
			ApplyColumnHeaderBorders(columnHeader);
			Formatting3.CellStyle bottom = App.Charts.ChartStyles.CreateChartStyle032(workbook);
			ApplyBottomBorders(bottom);
			Formatting3.CellStyle inner = App.Charts.ChartStyles.CreateChartStyle033(workbook);
			ApplyInnerGridBorders(inner);
			Formatting3.CellStyle indexed = App.Charts.ChartStyles.CreateChartStyle037(workbook);
			ApplyIndexedBorders(indexed, indexed, indexed);
			Formatting3.CellStyle rowStyle = App.Charts.ChartStyles.CreateChartStyle034(workbook);
			// Same direct row step as ApplyStyle12, with the same bounds and preconditions, using
			// the row style from CreateChartStyle034.
			int firstColumn = aitf.ogs - aitf.OriginY;
			int row = 0;
			if (aitf.Rows().GetCount() > 0) row = 1;
			for (int column = firstColumn; column < columnCount; column++)
			{
				Options.DisplayOptions2 options = new Options.DisplayOptions2();
				ant.PropertyMerger.ApplyPropertiesByIndex(aitf.ohy[row, column], rowStyle, options, 22, cellBorderTables[row, column]);
			}
			Formatting3.CellStyle span1 = App.Charts.ChartStyles.CreateChartStyle035(workbook);
			Formatting3.CellStyle span2 = App.Charts.ChartStyles.CreateChartStyle036(workbook);
			Formatting3.CellStyle span3 = span2;
			ApplyColumnSpans(span1, span2, span3);
			bool allEnabled = AllItemsEnabled(aitf.Columns());
			Formatting3.CellStyle group1 = App.Charts.ChartStyles.CreateChartStyle039(workbook, allEnabled);
			Formatting3.CellStyle group2 = App.Charts.ChartStyles.CreateChartStyle040(workbook, allEnabled);
			Formatting3.CellStyle group3 = group1;
			ApplyGroupedBorders(group1, group2, group3);
			// Merged row borders follow the grouped borders here, whereas ApplyStyle12 applies
			// them before the groups.
			Formatting3.CellStyle mergedRow = App.Charts.ChartStyles.CreateChartStyle038(workbook);
			ApplyMergedRowBorders(mergedRow);
			Formatting3.CellStyle bottomLine = App.Charts.ChartStyles.CreateChartStyle045(workbook);
			ApplyBottomEdge(bottomLine);
			if (allEnabled)
			{
				Formatting3.CellStyle outline = App.Charts.ChartStyles.CreateChartStyle206(workbook);
				ApplyOutlineBorders(outline);
			}
			Formatting3.CellStyle markers = App.Charts.ChartStyles.CreateChartStyle006(workbook);
			ApplyDefaultMarkers(markers);
			// Range borders come after the markers here, while ApplyStyle12 applies them before
			// the outline step.
			Formatting3.CellStyle range1 = App.Charts.ChartStyles.CreateChartStyle041(workbook);
			Formatting3.CellStyle range2 = App.Charts.ChartStyles.CreateChartStyle042(workbook);
			Formatting3.CellStyle range3 = App.Charts.ChartStyles.CreateChartStyle043(workbook);
			ApplyRangeBorders(range1, range2, range3);
			Formatting3.CellStyle left = App.Charts.ChartStyles.CreateChartStyle044(workbook);
			ApplyLeftEdge(left);
		}
	}
}
