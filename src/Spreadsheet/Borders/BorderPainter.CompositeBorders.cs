/*
 * Merges border styles into the per-cell style slots `aitf.CellStyles`, each paired with the
 * matching `cellBorderTables` entry, and also writes caption text and selection styles into sheet
 * cells. The edge and composite painters walk runs of rows or columns. For each cell they build a
 * `DisplayOptions2` whose flags come from `SetHorizontalFlags` or `SetVerticalFlags` and mark
 * whether the cell is first, middle or last in its run, then call
 * `PropertyMerger.ApplyPropertiesByIndex` with a numeric slot index. `SelectBorderAndStyle` maps a
 * nesting level to one of three styles and to slot 25, 26 or 27; the fixed edges use 28 and 29.
 * All methods share the partial class state: `aitf`, the `aitm` axis, `rowCount`, `columnCount`
 * and `cellValues`. `ApplyToAllRegions` resolves each selection item to cell coordinates through
 * `CollectCellCoordinates` and restyles those cells on the active sheet.
 */
using System.Collections;

using FieldDescriptor = Fields2.FieldDescriptor;
using Options;
using ant;
using Formatting3;
using Sessions;
using Evaluation2;
using App.Selection;
using App.Options3;
using cbv;

namespace Spreadsheet.Borders
{
	partial class BorderPainter
	{
		/// <summary>
		/// Runs two passes, and only when `aitf` is pinned and has more than one column item. The
		/// first pass styles rows level by level, splitting them into spans at marker rows in
		/// `cellValues`. The second pass reads level lists from other marker rows and applies
		/// total, inner, span and edge styles to them. Each of the nine level styles may be null,
		/// and a null style skips its pass.
		/// </summary>
		private void ApplyCompositeBorders(CellStyle innerFirst, CellStyle spanFirst, CellStyle edgeFirst, CellStyle innerSecond, CellStyle spanSecond, CellStyle edgeSecond, CellStyle innerThird, CellStyle spanThird, CellStyle edgeThird, CellStyle totalStyle, CellStyle totalEdgeStyle)
		{
			if (aitf.IsPinned() && aitf.Columns().GetCount() > 1)
			{
				// `cellValues` is indexed from zero while sheet rows start at `offset`, so every
				// lookup subtracts `offset` from the row.
				int offset = aitf.BaseIndex - aitf.OriginX;
				int lastRow = rowCount - 1;
				// The `else` binds to the inner axis test. For read-only top axes the header count
				// is removed from `lastRow`, for read-only other axes one row is dropped, and when
				// not read-only `lastRow` stays at `rowCount - 1`.
				if (aitf.IsReadOnly()) if (aitm == Axes2.AxisKind.top)
				{
					if (aitf.Columns().GetCount() > 1) lastRow -= aitf.Headers().GetCount();
				}
				else lastRow--;
				// `styleColumn` advances once per styled level, and also once per bold level that
				// is not refreshing. It therefore tracks which column of `aitf.CellStyles` the
				// current level occupies.
				int styleColumn = 0;
				int firstRow = offset;
				// The last column item is excluded; its rows are handled in the second pass, where
				// a level equal to the column count means totals.
				for (int level = 0; level < aitf.Columns().GetCount() - 1; level++)
				{
					TreeItem item = aitf.Columns().GetAt(level);
					if (!item.Bold())
					{
						CellStyle style = null;
						int styleIndex = 0;
						// `SelectBorderAndStyle` always returns a two-element array; the style
						// element is null only when the chosen input style is null.
						object[] selection = SelectBorderAndStyle(level, new [] {innerFirst, innerSecond, innerThird});
						if (selection != null)
						{
							style = (CellStyle)selection[0];
							styleIndex = (int)selection[1];
						}

						if (style != null)
						{
							// `nextStart` holds the first row of the next span once a marker has
							// closed the current one; -1 means no span is pending. `skipNext`
							// makes the loop pass over a marker row that the lookahead has already
							// handled.
							int nextStart = - 1;
							bool skipNext = false;
							int spanStart = firstRow;
							int spanEnd = lastRow;
							for (int row = firstRow; row <= lastRow; row++) if (skipNext) skipNext = false;
							else
							{
								if (nextStart != - 1)
								{
									spanStart = nextStart;
									spanEnd = lastRow;
									nextStart = - 1;
								}

								string value = (string)cellValues[row - offset];
								if (value != null)
								{
									// A marker row whose parsed depth is at most `level + 1` ends
									// the span for this level and is itself not styled; deeper
									// markers are styled like ordinary rows. `int.Parse` throws if
									// the text after the prefix is not an integer.
									if (value.StartsWith(Config2.FeatureFlags.GetString(371786)))
									{
										int depth = int.Parse(value.Substring(Config2.FeatureFlags.GetString(371812).Length));
										if (depth <= level + 1)
										{
											nextStart = row + 1;
											continue;
										}
									}
									else if (value.StartsWith(Config2.FeatureFlags.GetString(371838)))
									{
										nextStart = row + 1;
										continue;
									}
								}

								// Looking one row ahead lets the current row be flagged as the
								// last of its span. For example, in rows 3..6 with a qualifying
								// marker at row 5, row 4 gets `spanEnd` 4, row 5 is skipped, and
								// row 6 starts a new span.
								if (row < lastRow)
								{
									value = (string)cellValues[row + 1 - offset];
									if (value != null) if (value.StartsWith(Config2.FeatureFlags.GetString(371852)))
										{
											int nextDepth = int.Parse(value.Substring(Config2.FeatureFlags.GetString(371878).Length));
											if (nextDepth <= level + 1)
											{
												skipNext = true;
												nextStart = row + 2;
												spanEnd = row;
											}
										}
										else if (value.StartsWith(Config2.FeatureFlags.GetString(371904)))
										{
											skipNext = true;
											nextStart = row + 2;
											spanEnd = row;
										}
								}

								// The horizontal flags mark the row's position within
								// `spanStart..spanEnd`. Both header flags are then set true,
								// because only the row direction varies in this pass.
								DisplayOptions2 options = new DisplayOptions2();
								SetHorizontalFlags(options, row, spanStart, spanEnd);
								options.ShowRowHeaders = true;
								options.ShowColumnHeaders = true;
								PropertyMerger.ApplyPropertiesByIndex(aitf.CellStyles[row, styleColumn], style, options, styleIndex, cellBorderTables[row, styleColumn]);
							}

							styleColumn++;
						}
					}
					else
					{
						// A bold level takes no style here but shifts the starting row for every
						// later level down by one.
						firstRow++;
						if (!item.Refreshing()) styleColumn++;
					}
				}

				// Second pass: a marker row carries `+`-separated level numbers, for example
				// "2+3", parsed into [2,3]. Each level is mapped to a column through
				// `CountVisibleBefore(level - 1)`.
				for (int row = offset; row <= lastRow; row++)
				{
					string value = (string)cellValues[row - offset];
					if (value != null && value.StartsWith(Config2.FeatureFlags.GetString(371918)))
					{
						string levelText = value.Substring(Config2.FeatureFlags.GetString(371944).Length);
						int[] levels = ParseIntArray(levelText.Split(new [] {'+'}));
						for (int index = 0; index < levels.Length; index++)
						{
							int startColumn = CountVisibleBefore(levels[index] - 1);
							// A level equal to the column item count means a grand total. It gets
							// `totalStyle` at its own column and `totalEdgeStyle` at the last
							// layout column, both in slot 27.
							if (levels[index] == aitf.Columns().GetCount())
							{
								if (totalStyle != null)
								{
									DisplayOptions2 totalOptions = new DisplayOptions2();
									totalOptions.ShowRowTotals = true;
									totalOptions.ShowColumnTotals = true;
									totalOptions.ShowRowHeaders = true;
									totalOptions.ShowColumnHeaders = true;
									PropertyMerger.ApplyPropertiesByIndex(aitf.CellStyles[row, startColumn], totalStyle, totalOptions, 27, cellBorderTables[row, startColumn]);
								}

								if (totalEdgeStyle != null)
								{
									DisplayOptions2 edgeOptions = new DisplayOptions2();
									edgeOptions.ShowRowTotals = true;
									edgeOptions.ShowColumnTotals = true;
									edgeOptions.ShowRowHeaders = true;
									edgeOptions.ShowColumnHeaders = true;
									PropertyMerger.ApplyPropertiesByIndex(aitf.CellStyles[row, columnCount - 1], totalEdgeStyle, edgeOptions, 27, cellBorderTables[row, columnCount - 1]);
								}
							}
							else
							{
								TreeItem levelItem = aitf.Columns().GetAt(levels[index] - 1);
								if (levelItem.Bold())
								{
									CellStyle levelStyle = null;
									int levelStyleIndex = 0;
									// Only the last level in the list draws a full span; earlier
									// levels get just the inner style at their start column.
									if (index != levels.Length - 1)
									{
										object[] selection = SelectBorderAndStyle(levels[index] - 1, new [] {innerFirst, innerSecond, innerThird});
										if (selection != null)
										{
											levelStyle = (CellStyle)selection[0];
											levelStyleIndex = (int)selection[1];
										}

										if (levelStyle != null)
										{
											DisplayOptions2 options = new DisplayOptions2();
											options.ShowRowTotals = true;
											options.ShowColumnTotals = true;
											options.ShowRowHeaders = true;
											options.ShowColumnHeaders = true;
											PropertyMerger.ApplyPropertiesByIndex(aitf.CellStyles[row, startColumn], levelStyle, options, levelStyleIndex, cellBorderTables[row, startColumn]);
										}

										levelStyle = null;
									}
									else
									{
										object[] spanSelection = SelectBorderAndStyle(levels[index] - 1, new [] {spanFirst, spanSecond, spanThird});
										if (spanSelection != null)
										{
											levelStyle = (CellStyle)spanSelection[0];
											levelStyleIndex = (int)spanSelection[1];
										}

										if (levelStyle != null)
										{
											int endColumn = columnCount - 1;
											// The span runs to the last layout column unless no
											// bold column item follows. In that case it stops one
											// column before `DataOriginY`, measured relative to
											// `OriginY`.
											if (IsSpanClear(levels[index] - 1)) endColumn = aitf.DataOriginY - 1 - aitf.OriginY;
											for (int column = startColumn; column <= endColumn; column++)
											{
												DisplayOptions2 spanOptions = new DisplayOptions2();
												SetVerticalFlags(spanOptions, column, startColumn, endColumn);
												spanOptions.ShowRowTotals = true;
												spanOptions.ShowColumnTotals = true;
												PropertyMerger.ApplyPropertiesByIndex(aitf.CellStyles[row, column], levelStyle, spanOptions, levelStyleIndex, cellBorderTables[row, column]);
											}

											levelStyle = null;
										}

										// The inner and edge styles are merged after the span
										// loop, onto the same start column and last column that
										// the span already touched.
										object[] innerSelection = SelectBorderAndStyle(levels[index] - 1, new [] {innerFirst, innerSecond, innerThird});
										if (innerSelection != null)
										{
											levelStyle = (CellStyle)innerSelection[0];
											levelStyleIndex = (int)innerSelection[1];
										}

										if (levelStyle != null)
										{
											DisplayOptions2 innerOptions = new DisplayOptions2();
											innerOptions.ShowRowTotals = true;
											innerOptions.ShowColumnTotals = true;
											innerOptions.ShowRowHeaders = true;
											innerOptions.ShowColumnHeaders = true;
											PropertyMerger.ApplyPropertiesByIndex(aitf.CellStyles[row, startColumn], levelStyle, innerOptions, levelStyleIndex, cellBorderTables[row, startColumn]);
										}

										levelStyle = null;
										object[] edgeSelection = SelectBorderAndStyle(levels[index] - 1, new [] {edgeFirst, edgeSecond, edgeThird});
										if (edgeSelection != null)
										{
											levelStyle = (CellStyle)edgeSelection[0];
											levelStyleIndex = (int)edgeSelection[1];
										}

										if (levelStyle != null)
										{
											DisplayOptions2 edgeOptions = new DisplayOptions2();
											edgeOptions.ShowRowTotals = true;
											edgeOptions.ShowColumnTotals = true;
											edgeOptions.ShowRowHeaders = true;
											edgeOptions.ShowColumnHeaders = true;
											PropertyMerger.ApplyPropertiesByIndex(aitf.CellStyles[row, columnCount - 1], levelStyle, edgeOptions, levelStyleIndex, cellBorderTables[row, columnCount - 1]);
											levelStyle = null;
										}
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Applies slot 28 over a block that covers every row from `firstRow` down and, on a left
		/// axis with several rows, the last `Headers().GetCount()` columns. Otherwise it covers
		/// only the last column. With `columnCount` 10 and 3 headers, the block is columns 7..9. A
		/// single placeholder row suppresses it, and `firstRow` drops to 0 only when there are no
		/// rows at all.
		/// </summary>
		private void ApplyBottomEdge(CellStyle style)
		{
			if (aitf.IsEditable())
			{
				if (aitf.Rows().GetCount() == 1 && aitf.Rows().GetAt(0).IsPlaceholder()) return;
				int firstRow = 1;
				if (aitf.Rows().GetCount() == 0) firstRow = 0;
				int lastRow = rowCount - 1;
				int lastColumn = columnCount - 1;
				int firstColumn = lastColumn;
				if (aitm == Axes2.AxisKind.left && aitf.Rows().GetCount() > 1) firstColumn = firstColumn - aitf.Headers().GetCount() + 1;
				for (int row = firstRow; row <= lastRow; row++)
				{
					for (int column = firstColumn; column <= lastColumn; column++)
					{
						DisplayOptions2 options = new DisplayOptions2();
						SetHorizontalFlags(options, row, firstRow, lastRow);
						SetVerticalFlags(options, column, firstColumn, lastColumn);
						PropertyMerger.ApplyPropertiesByIndex(aitf.CellStyles[row, column], style, options, 28, cellBorderTables[row, column]);
					}
				}
			}
		}

		/// <summary>
		/// Uses the same column range and early exit as `ApplyBottomEdge`, but touches only
		/// `firstRow`. Both total flags are set true so only the vertical position flags vary.
		/// </summary>
		private void ApplyTopEdge(CellStyle style)
		{
			if (aitf.IsEditable())
			{
				if (aitf.Rows().GetCount() == 1 && aitf.Rows().GetAt(0).IsPlaceholder()) return;
				int firstRow = 1;
				if (aitf.Rows().GetCount() == 0) firstRow = 0;
				int lastColumn = columnCount - 1;
				int firstColumn = lastColumn;
				if (aitm == Axes2.AxisKind.left && aitf.Rows().GetCount() > 1) firstColumn = firstColumn - aitf.Headers().GetCount() + 1;
				for (int column = firstColumn; column <= lastColumn; column++)
				{
					DisplayOptions2 options = new DisplayOptions2();
					SetVerticalFlags(options, column, firstColumn, lastColumn);
					options.ShowRowTotals = true;
					options.ShowColumnTotals = true;
					PropertyMerger.ApplyPropertiesByIndex(aitf.CellStyles[firstRow, column], style, options, 28, cellBorderTables[firstRow, column]);
				}
			}
		}

		/// <summary>
		/// Paints slot 29 into column 0 only, over the last row or, on a top axis with several
		/// rows, the last `Headers().GetCount()` rows. It returns early for a single placeholder
		/// column item, or for no column items with more than one header.
		/// </summary>
		private void ApplyRightEdge(CellStyle style)
		{
			if (aitf.IsReadOnly())
			{
				if (aitf.Columns().GetCount() == 1 && aitf.Columns().GetAt(0).IsPlaceholder()) return;
				if (aitf.Columns().GetCount() == 0 && aitf.Headers().GetCount() > 1) return;
				int lastRow = rowCount - 1;
				int firstRow = lastRow;
				if (aitm == Axes2.AxisKind.top && aitf.Rows().GetCount() > 1) firstRow = firstRow - aitf.Headers().GetCount() + 1;
				for (int row = firstRow; row <= lastRow; row++)
				{
					DisplayOptions2 options = new DisplayOptions2();
					SetHorizontalFlags(options, row, firstRow, lastRow);
					options.ShowRowHeaders = true;
					options.ShowColumnHeaders = true;
					PropertyMerger.ApplyPropertiesByIndex(aitf.CellStyles[row, 0], style, options, 29, cellBorderTables[row, 0]);
				}
			}
		}

		/// <summary>
		/// Uses the same guards and row range as `ApplyRightEdge`, but covers every column. It sets
		/// both flag sets so each cell knows its corner or side position in the block.
		/// </summary>
		private void ApplyLeftEdge(CellStyle style)
		{
			if (aitf.IsReadOnly())
			{
				if (aitf.Columns().GetCount() == 1 && aitf.Columns().GetAt(0).IsPlaceholder()) return;
				if (aitf.Columns().GetCount() == 0 && aitf.Headers().GetCount() > 1) return;
				int firstColumn = 0;
				int lastColumn = columnCount - 1;
				int lastRow = rowCount - 1;
				int firstRow = lastRow;
				if (aitm == Axes2.AxisKind.top && aitf.Rows().GetCount() > 1) firstRow = firstRow - aitf.Headers().GetCount() + 1;
				for (int column = firstColumn; column <= lastColumn; column++)
				{
					for (int row = firstRow; row <= lastRow; row++)
					{
						DisplayOptions2 options = new DisplayOptions2();
						SetVerticalFlags(options, column, firstColumn, lastColumn);
						SetHorizontalFlags(options, row, firstRow, lastRow);
						PropertyMerger.ApplyPropertiesByIndex(aitf.CellStyles[row, column], style, options, 29, cellBorderTables[row, column]);
					}
				}
			}
		}

		/// <summary>
		/// True when no column item from `start` through the second-to-last is bold, or when that
		/// range is empty.
		/// </summary>
		private bool IsSpanClear(int start)
		{
			for (int index = start; index < aitf.Columns().GetCount() - 1; index++)
			{
				TreeItem item = aitf.Columns().GetAt(index);
				if (item.Bold())
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Counts the column items before `level` that are not both bold and refreshing. `level` is
		/// clamped to the last item, and a negative `level` yields 0. For items [plain,
		/// bold+refreshing, bold] and level 3, the count is 2.
		/// </summary>
		private int CountVisibleBefore(int level)
		{
			int count = 0;
			if (level >= aitf.Columns().GetCount()) level = aitf.Columns().GetCount() - 1;
			for (int index = 0; index < level; index++)
			{
				TreeItem item = aitf.Columns().GetAt(index);
				if (!item.Bold() || !item.Refreshing()) count++;
			}

			return count;
		}

		/// <summary>
		/// Walks back from `level - 1` and counts consecutive items that are both bold and
		/// refreshing, stopping at the first that is not. `level` is clamped to the last item
		/// first.
		/// </summary>
		private int CountVisibleTrailing(int level)
		{
			int count = 0;
			if (level >= aitf.Columns().GetCount()) level = aitf.Columns().GetCount() - 1;
			for (int index = level - 1; index >= 0; index--)
			{
				TreeItem item = aitf.Columns().GetAt(index);
				if (!item.Bold() || !item.Refreshing())
				{
					break;
				}

				count++;
			}

			return count;
		}

		/// <summary>
		/// Levels 0, 1 and 2 map to styles[0..2] with slots 25..27. Deeper levels alternate between
		/// styles[1] and styles[2] by parity, so level 5 gives slot 26 and level 4 gives slot 27.
		/// Every path expects `styles` to hold at least three entries.
		/// </summary>
		private object[] SelectBorderAndStyle(int level, CellStyle[] styles)
		{
			CellStyle style = null;
			int styleIndex = 0;
			if (level == 0)
			{
				style = styles[0];
				styleIndex = 25;
			}
			else if (level == 1)
			{
				style = styles[1];
				styleIndex = 26;
			}
			else if (level == 2)
			{
				style = styles[2];
				styleIndex = 27;
			}
			else
			{
				int parity = level % 2;
				if (parity == 1)
				{
					style = styles[1];
					styleIndex = 26;
				}
				else
				{
					style = styles[2];
					styleIndex = 27;
				}
			}

			return new object[] {style, styleIndex};
		}

		/// <summary>
		/// Returns null for a null or empty array. `int.Parse` throws on any non-numeric entry,
		/// including the single empty string that splitting "" produces.
		/// </summary>
		private int[] ParseIntArray(string[] values)
		{
			if (values != null && values.Length != 0)
			{
				int[] result = new int[values.Length];
				for (int index = 0; index < values.Length; index++) result[index] = int.Parse(values[index]);
				return result;
			}

			return null;
		}

		/// <summary>
		/// Marks a row's place in `first..last`. The first row gets `ShowRowTotals` plus `Compact`,
		/// the last gets `ShowColumnTotals` plus `AutoFit`, and middle rows get `Compact` and
		/// `AutoFit`. A one-row run gets both total flags and neither of the others. All four flags
		/// are reset first, so earlier values never leak through.
		/// </summary>
		private void SetHorizontalFlags(DisplayOptions2 options, int position, int first, int last)
		{
			options.ShowRowTotals = false;
			options.ShowColumnTotals = false;
			options.AutoFit = false;
			options.Compact = false;
			if (position == first)
			{
				options.ShowRowTotals = true;
				if (position == last)
				{
					options.ShowColumnTotals = true;
					return;
				}

				options.Compact = true;
				return;
			}

			if (position == last)
			{
				options.ShowColumnTotals = true;
				if (position == first)
				{
					options.ShowRowTotals = true;
					return;
				}

				options.AutoFit = true;
				return;
			}

			options.Compact = true;
			options.AutoFit = true;
		}

		/// <summary>
		/// The column counterpart of `SetHorizontalFlags`, following the same pattern. The first
		/// column gets `ShowRowHeaders` plus `ShowEmpty`, the last gets `ShowColumnHeaders` plus
		/// `Outline`, middle columns get `Outline` and `ShowEmpty`, and a one-column run gets both
		/// header flags only.
		/// </summary>
		private void SetVerticalFlags(DisplayOptions2 options, int position, int first, int last)
		{
			options.ShowRowHeaders = false;
			options.ShowColumnHeaders = false;
			options.Outline = false;
			options.ShowEmpty = false;
			if (position == first)
			{
				options.ShowRowHeaders = true;
				if (position == last)
				{
					options.ShowColumnHeaders = true;
					return;
				}

				options.ShowEmpty = true;
				return;
			}

			if (position == last)
			{
				options.ShowColumnHeaders = true;
				if (position == first)
				{
					options.ShowRowHeaders = true;
					return;
				}

				options.Outline = true;
				return;
			}

			options.Outline = true;
			options.ShowEmpty = true;
		}

		/// <summary>
		/// Writes caption text into `aitg` cells, then fills item and data cells. Positions are
		/// counted from `OriginX`, `OriginY`, `DataOriginY` and `BaseIndex`. Nothing happens when
		/// `aitu` is set.
		/// </summary>
		private void ApplyBorders2()
		{
			if (aitu) return;
			int startRow = aitf.OriginX;
			int startColumn = aitf.OriginY;
			int dataColumn = aitf.DataOriginY;
			int baseRow = aitf.BaseIndex;
			if (aitt)
			{
				if (aitf.Headers().GetCount() == 1) aitg.GetCell(startRow, startColumn, false).SetText(aitf.Headers().GetAt(0).Text());
				if (aitf.Rows().GetCount() != 0)
				{
					if (aitf.HasRowCaptions)
					{
						for (int index = 0; index < aitf.Rows().GetCount(); index++) aitg.GetCell(startRow, dataColumn + index, false).SetText(aitf.Rows().GetAt(index).DefaultCaption());
						if (aitv) WriteColumnItems(startRow + 1, dataColumn);
					}
					else if (aitv) WriteColumnItems(startRow, dataColumn);
				}
				else if (aitv && aitf.Headers().GetCount() != 0) if (aitf.Item() == null) aitg.GetCell(startRow + 1, dataColumn, false).SetText(Config2.FeatureFlags.GetString(371970)); else aitg.GetCell(startRow, dataColumn, false).SetText(Config2.FeatureFlags.GetString(371984));
			}
			else if (aitv) WriteColumnItems(startRow, dataColumn);
			if (aitf.Columns().GetCount() != 0)
			{
				bool skipNext = false;
				int captionRow = 0;
				// With no rows, column captions go on the caption row, which is one below
				// `OriginX` when `aitf` has no item and is dirty.
				if (aitf.Item() == null && aitf.IsDirty()) captionRow = startRow + 1; else captionRow = startRow;
				for (int index = 0; index < aitf.Columns().GetCount(); index++)
				{
					if (aitf.Rows().GetCount() != 0)
					{
						if (skipNext && index > 0)
						{
							continue;
						}

						if (aitf.ShowsCaptions()) if (aitf.Rows().GetCount() == 1 && aitf.Rows().GetAt(0).Index == - 2 && aitf.HasDataCaption) aitg.GetCell(startRow, startColumn + index, false).SetText(aitf.Columns().GetAt(index).DefaultCaption()); else aitg.GetCell(startRow + 1 + aitf.Rows().GetCount() - 1, startColumn + index, false).SetText(aitf.Columns().GetAt(index).DefaultCaption());
					}
					else aitg.GetCell(captionRow, startColumn + index, false).SetText(aitf.Columns().GetAt(index).DefaultCaption());
					// `skipNext` takes the refreshing state of the current column item. When it
					// was already set, the extra `index++` also passes over the following item.
					if (skipNext)
					{
						skipNext = aitf.Columns().GetAt(index).Refreshing();
						index++;
					}
					else skipNext = aitf.Columns().GetAt(index).Refreshing();
				}

				if (aitv) WriteRowItems(baseRow, startColumn);
				// `&` evaluates both flags with no short-circuit; for bools the result is the same
				// as `&&`. This branch returns before the data-cell loop below.
				if (aito & aitr)
				{
					for (int index = 0; index < bottomGroups.Count; index++)
					{
						FieldDescriptor field = (FieldDescriptor)bottomGroups[index];
						if (field.Kind != FieldKinds.ItemKind.number && !field.IsSubtotal() && !field.IsHidden())
						{
							IsSpanHidden(field, aitf.Columns());
							field.IsVisibleMeasure();
						}
					}

					for (int index = 0; index < bottomGroups.Count; index++)
					{
						FieldDescriptor field = (FieldDescriptor)bottomGroups[index];
						if (!field.IsHidden()) field.IsVisibleMeasure();
					}

					return;
				}

				for (int index = 0; index < bottomGroups.Count; index++)
				{
					FieldDescriptor field = (FieldDescriptor)bottomGroups[index];
					// Each non-number bottom group writes its members on its own row, counted down
					// from `baseRow`.
					if (field.Kind != FieldKinds.ItemKind.number) WriteDataCells(baseRow + index, dataColumn, field, field.Members);
				}

				return;
			}

			if (aitv && aitf.Headers().GetCount() != 0)
			{
				aitg.GetCell(baseRow, startColumn, false).SetText(Config2.FeatureFlags.GetString(371998));
				if (aits)
				{
					WriteValueCells(baseRow, dataColumn, null, PendingWires);
					return;
				}

				WriteDataCells(baseRow, dataColumn, null, PendingWires);
			}
		}

		/// <summary>
		/// Does nothing when `aitu` is set; otherwise each selection item in `aitf.Cells` is
		/// restyled in order.
		/// </summary>
		private void ApplyToAllRegions()
		{
			if (aitu) return;
			for (int index = 0; index < aitf.Cells.Count; index++)
			{
				SelectionItem item = aitf.Cells.GetAt(index);
				ApplyRegionStyle(item);
			}
		}

		/// <summary>
		/// Mode 1 copies each cell's current style into a new `CellStyle` and merges the selected
		/// style on top, when there is one. Mode 0 replaces the style with a fresh `CellStyle`. Any
		/// other mode leaves the cells unchanged.
		/// </summary>
		private void ApplyRegionStyle(SelectionItem item)
		{
			CellStyle selected = item.GetSelected();
			int mode = item.mode;
			ArrayList coordinates = CollectCellCoordinates(item.items);
			for (int index = 0; index < coordinates.Count; index++)
			{
				Cell cell = aitf.Host.Book.GetActiveSheet().GetCell(((int[])coordinates[index])[0], ((int[])coordinates[index])[1], false);
				if (mode == 1)
				{
					CellStyle style = new CellStyle(aitf.Host.Book.GetStyleOwner());
					style.CopyFrom(cell.CreateStyle());
					if (selected != null) PropertyMerger.ApplyAllProperties(style, selected);
					cell.SetStyleIndex(style);
				}
				else if (mode == 0) cell.SetStyleIndex(new CellStyle(aitf.Host.Book.GetStyleOwner()));
			}
		}

		/// <summary>
		/// Turns selection options into a list of two-int arrays, each used as the two coordinates
		/// of `GetCell`. It branches on the high nibble (6, 5, 4 or 3) and otherwise on bits 9 to
		/// 12. Inside a branch, a `Weight` or `Mode` of 255 selects one fixed cell instead of the
		/// range from that field to `Pattern` or `Style`.
		/// </summary>
		private ArrayList CollectCellCoordinates(CellOptions options)
		{
			ArrayList cells = new ArrayList();
			if (options.GetHighNibble() == 6)
			{
				if (options.GetBit8())
				{
					if (options.Weight == 255) cells.Add(new int[] {aitf.OriginX, aitf.EndY});
					else
					{
						for (int offset = options.Weight; offset <= options.Pattern; offset++) cells.Add(new int[] {aitf.OriginX, aitf.DataOriginY + aitf.Rows().GetCount() + offset});
					}
				}
				else
				{
					for (int column = aitf.DataOriginY + aitf.Rows().GetCount(); column <= aitf.EndY; column++) cells.Add(new int[] {aitf.OriginX, column});
				}
			}
			else if (options.GetHighNibble() == 5)
			{
				if (options.GetLowNibble() == 1)
				{
					// Low nibble 1 adds a cell only when `OriginY + Level` still lies before
					// `DataOriginY`.
					if (aitf.OriginY + options.Level < aitf.DataOriginY) cells.Add(new int[] {aitf.BaseIndex - 1, aitf.OriginY + options.Level});
				}
				else if (options.GetLowNibble() == 2) cells.Add(new int[] {aitf.OriginX, aitf.DataOriginY + options.Level});
				else if (options.GetLowNibble() == 4) cells.Add(new int[] {aitf.OriginX - 1 - aitf.Footers().GetCount() + options.Level, aitf.OriginY});
			}
			else if (options.GetHighNibble() == 4)
			{
				if (options.GetBit8())
				{
					ArrayList columns = new ArrayList();
					ArrayList rows = new ArrayList();
					if (options.Weight == 255) columns.Add(aitf.DataOriginY - 1); else
					{
						for (int offset = options.Weight; offset <= options.Pattern; offset++) columns.Add(aitf.OriginY + offset);
					}

					if (options.Mode == 255) rows.Add(aitf.BaseIndex - 2); else
					{
						for (int offset = options.Mode; offset <= options.Style; offset++) rows.Add(aitf.OriginX + offset);
					}

					for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
					{
						for (int columnIndex = 0; columnIndex < columns.Count; columnIndex++) cells.Add(new int[] {(int)rows[rowIndex], (int)columns[columnIndex]});
					}
				}
				else
				{
					for (int row = aitf.OriginX; row <= aitf.BaseIndex - 2; row++)
					{
						for (int column = aitf.OriginY; column <= aitf.DataOriginY - 1; column++) cells.Add(new int[] {row, column});
					}
				}
			}
			else if (options.GetHighNibble() == 3)
			{
				if (aitf.Footers().GetCount() > 0)
				{
					// When footers exist, the footer rows above `OriginX - 1` contribute only
					// their first two columns, and are added before the main block.
					for (int row = aitf.OriginX - 1 - aitf.Footers().GetCount(); row < aitf.OriginX - 1; row++)
					{
						for (int column = aitf.OriginY; column <= aitf.OriginY + 1; column++) cells.Add(new int[] {row, column});
					}
				}

				for (int row = aitf.OriginX; row <= aitf.EndX; row++)
				{
					for (int column = aitf.OriginY; column <= aitf.EndY; column++) cells.Add(new int[] {row, column});
				}
			}
			else if (!options.GetBit12() && !options.GetBit11()) if (options.GetBit9()) AppendAllCells(options.Items, cells, options.IsHidden); else if (options.GetBit10()) AppendNeighborCells(options.Items, cells, options); else
				{
					AppendNeighborCells(options.Items, cells, options);
					AppendAllCells(options.Items, cells, options.IsHidden);
				}
				else if (options.GetBit11() && options.GetBit12()) AppendRangeCells(options.Items, cells, options, true, true);
				else if (options.GetBit11()) if (options.GetBit9()) AppendRangeCells(options.Items, cells, options, true, false); else if (options.GetBit10())
						AppendExtendedCells(options.Items, cells, options, true);
					else
					{
						for (int column = aitf.OriginY; column <= aitf.EndY; column++) cells.Add(new int[] {aitf.EndX, column});
					}
					else if (options.GetBit12()) if (options.GetBit9()) AppendRangeCells(options.Items, cells, options, false, true); else if (options.GetBit10())
							AppendExtendedCells(options.Items, cells, options, false);
						else
						{
							for (int row = aitf.OriginX; row <= aitf.EndX; row++) cells.Add(new int[] {row, aitf.EndY});
						}

			return cells;
		}
	}
}
