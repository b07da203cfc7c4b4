/*
 * Builds int key arrays from a tree of pivot nodes and narrows the model's records into the lists
 * that go with those keys. WalkNodes recurses through the node tree one axis level per depth. It
 * writes each child's key into one shared array and emits it through AddKeyWithChildren.
 * AddRootBits, EmitFlagVariants, EmitChildVariants and EmitColumnBits add further variants by
 * setting a code in key[1] and bits in key[3]. CollectMatchingRows turns checked members and
 * tagged ranges into per-field exclusion sets and stores the surviving records in PendingWires,
 * which the root tail of WalkNodes passes on. The remaining methods select records or value
 * positions by member, by value, or by date or numeric bucket.
 */
namespace Spreadsheet.Borders
{
	using Cells = global::Cells;
	internal partial class BorderPainter
	{
		/// <summary>
		/// Depth-first walk in which key[4 + depth] holds the current child's Key at each level, so
		/// key needs at least 4 + rows.Count() slots. The same array is passed down and reused, so
		/// branches put back what they changed (key[0] to savedStart, key[3] bits through masks)
		/// before the next sibling is handled.
		/// </summary>
		private void WalkNodes(PivotNodes.PivotNode node, Rows.RowCollection rows, int[] key, int depth, bool compact)
		{
			// Returns without emitting when flag 17052 is enabled. AddRootBits, EmitFlagVariants
			// and EmitChildVariants work the other way round and run only when their flag is
			// enabled.
			if (Config2.FeatureFlags.IsEnabled(17052))
				return;
			Sessions.TreeItem item = rows.ItemAt(depth);
			// Holds key[0] as it was on entry and is written back at the end of every call. A
			// value the caller sets just before recursing therefore survives the call, and changes
			// made inside the call do not leak out.
			int savedStart = key[0];
			bool placeholder;
			// ReorderNodes runs only for a non-placeholder, collapsible item whose indent level
			// lies strictly between 0 and the header count, and it runs before node.Children is
			// read. The placeholder result is kept for the whole loop.
			if (!(placeholder = item.IsPlaceholder()) && item.Collapsible() && item.IndentLevel() > 0 && item.IndentLevel() < aitf.Headers().Count())
				ReorderNodes(node, rows, depth);
			for (int i = 0; i < node.Children.Count; i++)
			{
				PivotNodes.PivotNode child = (PivotNodes.PivotNode)node.Children[i];
				key[4 + depth] = child.Key;
				if (placeholder)
					key[3] |= child.Cell.Index() << 1;
				// Last level, where every child is a leaf. Because key[0] is set to depth after
				// each emit, only the first leaf is emitted with the inherited key[0]; later
				// siblings use key[0] = depth until savedStart is restored after the loop.
				if (depth + 1 == rows.Count())
				{
					key[2] = depth + 1;
					AddKeyWithChildren(key, child.Rows);
					key[0] = depth;
				}
				else if (child.Cell.Enabled())
				{
					key[2] = depth + 1;
					// Deeper slots are filled with 32767 so no key left over from an earlier
					// sibling's subtree stays in them for this emit.
					for (int level = depth + 1; level < rows.Count(); level++)
						key[4 + level] = 32767;
					// When this axis matches aitm and the level is above aitn, one key is emitted
					// per header, with the header number in slot aitn and header << 1 in key[3].
					if (aitm == rows.Placement() && depth < aitn)
					{
						// In the bold case there is one plain emit first, then headers from 0. In
						// the non-bold case the first emit carries slot aitn = 0 with the outer
						// key[0] and key[2], so the loop starts at header 1; the loop itself uses
						// key[0] = aitn and key[2] = aitn + 1.
						if (item.Bold())
						{
							AddKeyWithChildren(key, child.Rows);
							key[2] = aitn + 1;
							key[0] = aitn;
							for (int header = 0; header < aitf.Headers().Count(); header++)
							{
								key[3] |= header << 1;
								key[4 + aitn] = header;
								AddKeyWithChildren(key, child.Rows);
								// Clears bits 1 to 8 so the next header's OR starts from a clean
								// field.
								key[3] &= 65025;
							}
						}
						else
						{
							key[4 + aitn] = 0;
							AddKeyWithChildren(key, child.Rows);
							key[2] = aitn + 1;
							key[0] = aitn;
							for (int header = 1; header < aitf.Headers().Count(); header++)
							{
								key[3] |= header << 1;
								key[4 + aitn] = header;
								AddKeyWithChildren(key, child.Rows);
								key[3] &= 65025;
							}
						}
						// Puts back key[0] after the header loop set it to aitn.
						key[0] = depth;
					}
					else
						AddKeyWithChildren(key, child.Rows);
					key[2] = depth + 1;
				}
				else if (placeholder)
				{
					// A disabled child on a placeholder level produces no key of its own; only its
					// subtree is walked.
					WalkNodes(child, rows, key, depth + 1, compact);
				}
				else
				{
					bool countedOnce = false;
					// Column axis only: decides what this non-leaf child emits before its subtree
					// is walked.
					if (rows.Placement() == Axes2.AxisKind.Column)
					{
						// The first bold level below a non-bold one is emitted with key[0] and
						// key[2] both equal to depth.
						if (depth > 0 && !rows.ItemAt(depth - 1).Bold() && rows.ItemAt(depth).Bold())
						{
							key[0] = depth;
							key[2] = depth;
							AddKeyWithChildren(key, child.Rows);
						}
						else if (item.Bold())
						{
							key[0] = depth;
							key[2] = depth + 1;
							for (int level = depth + 1; level < rows.Count(); level++)
								key[4 + level] = 32767;
							// Strikethrough decides whether the bold emit carries the child's rows
							// or null.
							if (!item.Strikethrough())
								AddKeyWithChildren(key, null);
							else
								AddKeyWithChildren(key, child.Rows);
							// Marks the increment as done so the first-child increment after the
							// recursion is not applied a second time.
							key[0]++;
							countedOnce = true;
						}
						else if (child.Children.Count > 0 && i > 0)
						{
							key[0] = depth;
						}
					}
					// The recursive call restores key[0] to its entry value, so whatever key[0]
					// was set to above is still in place afterwards.
					WalkNodes(child, rows, key, depth + 1, compact);
					// For a bold item, the first child moves key[0] up by one unless the bold emit
					// above already did. For example, with key[0] at 2 and no bold emit, it is
					// left at 3 for later siblings.
					if (i == 0 && !countedOnce && item.Bold())
					{
						key[0]++;
					}
					if (child.Children.Count > 0)
					{
						if (rows.Placement() == Axes2.AxisKind.Row)
						{
							// Row axis: variants are emitted unless compact is set. In compact
							// mode they are emitted only when there are more than two levels and
							// the first item's flags are not clear.
							if (!compact || (compact && rows.Count() > 2 && !rows.ItemAt(0).IsFlagsClear()))
							{
								key[0] = savedStart;
								key[1] = 1;
								key[2] = 1;
								// Slot 0 takes the child's position i, not child.Key, whatever the
								// depth. key[1] and key[2] are set to 1 first, and
								// EmitChildVariants sets key[2] again when its flag is enabled.
								key[4] = i;
								EmitChildVariants(key, depth, rows, item, child.Rows);
							}
							// In compact mode key[0] is restored even when nothing was emitted, so
							// the first-child increment does not carry over to later siblings.
							if (compact)
								key[0] = savedStart;
						}
						else
						{
							// Column axis: variants are emitted in two cases. The first is a
							// non-bold item whose flags are not clear and whose level at
							// ImageIndex() + 1 exists and is not a placeholder. The second is a
							// bold item without strikethrough.
							if ((!item.Bold() && !item.IsFlagsClear() && item.ImageIndex() + 1 < rows.Count() && !rows.ItemAt(item.ImageIndex() + 1).IsPlaceholder()) || (item.Bold() && !item.Strikethrough()))
							{
								key[0] = depth;
								EmitChildVariants(key, depth, rows, item, child.Rows);
							}
						}
					}
				}
				// Clears the cell-index bits this iteration ORed in for a placeholder level.
				if (placeholder)
					key[3] &= 65025;
			}
			// Gives the caller back its key[0] before the root-only tail or the return.
			key[0] = savedStart;
			if (depth == 0)
			{
				if (IsExpandable(rows))
					AddRootBits(key, rows);
				// Ends the root tail when the only row entry (on the row axis) or the only column
				// entry (on the column axis) has index -2 or 65534. AddRootBits has already run by
				// this point.
				if (aitf.Rows().Count() == 1 && ((aitf.Rows().ItemAt(0).Index == -2 || aitf.Rows().ItemAt(0).Index == 65534) && rows.Placement() == Axes2.AxisKind.Row) || aitf.Columns().Count() == 1 && (aitf.Columns().ItemAt(0).Index == -2 || aitf.Columns().ItemAt(0).Index == 65534) && rows.Placement() == Axes2.AxisKind.Column)
					return;
				// A locked row axis or read-only column axis gets one more key: key[1] = 13,
				// key[2] = 1, bits 9 and 11 set in key[3] (2560), slot 0 set to 0 and every deeper
				// slot set to 32767.
				if (aitf.GetLocked() && rows.Placement() == Axes2.AxisKind.Row || (aitf.IsReadOnly() && rows.Placement() == Axes2.AxisKind.Column))
				{
					// Bit 0 of key[3] is set when aitf.Item() exists and its Kind matches this
					// axis's placement.
					if ((aitf.Item() != null && aitf.Item().Kind == Axes2.AxisKind.Column && rows.placement == Axes2.AxisKind.Column) || (aitf.Item() != null && aitf.Item().Kind == Axes2.AxisKind.Row && rows.placement == Axes2.AxisKind.Row))
						key[3] |= 1;
					key[0] = 0;
					key[1] = 13;
					key[2] = 1;
					key[3] |= 2560;
					key[4] = 0;
					for (int level = 1; level < rows.Count(); level++)
						key[4 + level] = 32767;
					// depth is 0 here, so this holds whenever aitn is positive and the axis
					// matches aitm. In that case one key per header goes out through
					// EmitColumnBits instead of the record list.
					if (aitm == rows.Placement() && depth < aitn)
					{
						EmitColumnBits(key, depth);
						return;
					}
					// PendingWires is whatever record list the last CollectMatchingRows call
					// built.
					AddKeyWithChildren(key, PendingWires);
				}
			}
		}

		/// <summary>
		/// Runs only when flag 17056 is enabled and works on the last axis level. With three
		/// levels, last is 2, key[0] = 3, key[2] = 2, slots 4 and 5 hold 32767, and slot 6 takes
		/// the position of each unchecked member of the last item before EmitFlagVariants. Bit 10
		/// (1024) is set for these emits and cleared afterwards with 64511, and key[1] is reset to
		/// 0.
		/// </summary>
		private void AddRootBits(int[] key, Rows.RowCollection rows)
		{
			if (Config2.FeatureFlags.IsEnabled(17056))
			{
				int last = rows.Count() - 1;
				Sessions.TreeItem item = rows.ItemAt(last);
				key[0] = last + 1;
				key[2] = last;
				key[3] |= 1024;
				for (int level = 0; level < rows.Count() - 1; level++)
					key[4 + level] = 32767;
				for (int i = 0; i < item.Children().Count(); i++)
				{
					Cells.Cell member = item.Children().ItemAt(i);
					if (!member.Checked())
					{
						key[4 + last] = i;
						EmitFlagVariants(key, last, rows, item);
					}
				}
				key[3] &= 64511;
				key[1] = 0;
			}
		}

		/// <summary>
		/// Emits one AddRowKey per header with header &lt;&lt; 1 ORed into key[3], so header 3 adds
		/// 6. After each emit, 65025 clears bits 1 to 8, so bit 0 and bits 9 to 15 survive across
		/// the loop and the call.
		/// </summary>
		private void EmitColumnBits(int[] key, int level)
		{
			for (int header = 0; header < aitf.Headers().Count(); header++)
			{
				aitf.Headers().ItemAt(header);
				key[3] |= header << 1;
				AddRowKey(key);
				key[3] &= 65025;
			}
		}

		/// <summary>
		/// Runs only when flag 17060 is enabled, and emits nothing for an item with the None flag.
		/// When aito is false and the item is unchecked, each aggregate flag present gives one
		/// EmitColumnBits pass with its own key[1] code, from 2 for Sum to 12 for VarP in this
		/// fixed order. Otherwise a single pass uses code 1. key[1] is reset to 0 even when no flag
		/// matched.
		/// </summary>
		private void EmitFlagVariants(int[] key, int level, Rows.RowCollection rows, Sessions.TreeItem item)
		{
			if (Config2.FeatureFlags.IsEnabled(17060))
			{
				if (item.HasFlag(Flags3.AccessFlag.None))
					return;
				if (!aito && !item.IsChecked())
				{
					if (item.HasFlag(Flags3.AccessFlag.Sum))
					{
						key[1] = 2;
						EmitColumnBits(key, level);
					}
					if (item.HasFlag(Flags3.AccessFlag.Count))
					{
						key[1] = 3;
						EmitColumnBits(key, level);
					}
					if (item.HasFlag(Flags3.AccessFlag.Average))
					{
						key[1] = 4;
						EmitColumnBits(key, level);
					}
					if (item.HasFlag(Flags3.AccessFlag.Max))
					{
						key[1] = 5;
						EmitColumnBits(key, level);
					}
					if (item.HasFlag(Flags3.AccessFlag.Min))
					{
						key[1] = 6;
						EmitColumnBits(key, level);
					}
					if (item.HasFlag(Flags3.AccessFlag.Product))
					{
						key[1] = 7;
						EmitColumnBits(key, level);
					}
					if (item.HasFlag(Flags3.AccessFlag.CountNumbers))
					{
						key[1] = 8;
						EmitColumnBits(key, level);
					}
					if (item.HasFlag(Flags3.AccessFlag.StdDev))
					{
						key[1] = 9;
						EmitColumnBits(key, level);
					}
					if (item.HasFlag(Flags3.AccessFlag.StdDevP))
					{
						key[1] = 10;
						EmitColumnBits(key, level);
					}
					if (item.HasFlag(Flags3.AccessFlag.Var))
					{
						key[1] = 11;
						EmitColumnBits(key, level);
					}
					if (item.HasFlag(Flags3.AccessFlag.VarP))
					{
						key[1] = 12;
						EmitColumnBits(key, level);
					}
				}
				else
				{
					key[1] = 1;
					EmitColumnBits(key, level);
				}
				key[1] = 0;
			}
		}

		/// <summary>
		/// Runs only when flag 17064 is enabled. Every emit has key[2] = level + 1 and bit 9 (512)
		/// set in key[3]. When the axis matches aitm above level aitn, EmitFlagVariants produces
		/// per-header keys without child rows. Otherwise the same code ladder (1, or 2 to 12) runs
		/// through AddKeyWithChildren with children. Afterwards 65023 clears bit 9 and key[1] is
		/// reset, while key[2] is left as set.
		/// </summary>
		private void EmitChildVariants(int[] key, int level, Rows.RowCollection rows, Sessions.TreeItem item, System.Collections.ArrayList children)
		{
			if (Config2.FeatureFlags.IsEnabled(17064))
			{
				key[2] = level + 1;
				key[3] |= 512;
				if (rows.Placement() == aitm && level < aitn)
					EmitFlagVariants(key, level, rows, item);
				else
				{
					// An item with the None flag emits nothing, but bit 9 and key[1] are still
					// reset below.
					if (!item.HasFlag(Flags3.AccessFlag.None))
					{
						if (!aito && !item.IsChecked())
						{
							if (item.HasFlag(Flags3.AccessFlag.Sum))
							{
								key[1] = 2;
								AddKeyWithChildren(key, children);
							}
							if (item.HasFlag(Flags3.AccessFlag.Count))
							{
								key[1] = 3;
								AddKeyWithChildren(key, children);
							}
							if (item.HasFlag(Flags3.AccessFlag.Average))
							{
								key[1] = 4;
								AddKeyWithChildren(key, children);
							}
							if (item.HasFlag(Flags3.AccessFlag.Max))
							{
								key[1] = 5;
								AddKeyWithChildren(key, children);
							}
							if (item.HasFlag(Flags3.AccessFlag.Min))
							{
								key[1] = 6;
								AddKeyWithChildren(key, children);
							}
							if (item.HasFlag(Flags3.AccessFlag.Product))
							{
								key[1] = 7;
								AddKeyWithChildren(key, children);
							}
							if (item.HasFlag(Flags3.AccessFlag.CountNumbers))
							{
								key[1] = 8;
								AddKeyWithChildren(key, children);
							}
							if (item.HasFlag(Flags3.AccessFlag.StdDev))
							{
								key[1] = 9;
								AddKeyWithChildren(key, children);
							}
							if (item.HasFlag(Flags3.AccessFlag.StdDevP))
							{
								key[1] = 10;
								AddKeyWithChildren(key, children);
							}
							if (item.HasFlag(Flags3.AccessFlag.Var))
							{
								key[1] = 11;
								AddKeyWithChildren(key, children);
							}
							if (item.HasFlag(Flags3.AccessFlag.VarP))
							{
								key[1] = 12;
								AddKeyWithChildren(key, children);
							}
						}
						else
						{
							key[1] = 1;
							AddKeyWithChildren(key, children);
						}
					}
				}
				key[3] &= 65023;
				key[1] = 0;
			}
		}

		/// <summary>
		/// Writes one label/value pair per footer item into the active sheet: the item's text goes
		/// in column OriginY and the selected member's value in the next column. The rows end just
		/// above OriginX, so OriginX 10 with three footers uses rows 7, 8 and 9. Returns null when
		/// no footer has a selected member, otherwise ComputeDataIndexes for that count.
		/// </summary>
		private int[][] BuildSelectionRows()
		{
			int column = aitf.OriginY;
			Spreadsheet5.Worksheet2 sheet = aitf.Host.Workbook.GetActiveSheet();
			Evaluation2.Cell cell = null;
			Formatting3.CellStyle style = null;
			int firstRow = aitf.OriginX - aitf.Footers().Count();
			int selectedCount = 0;
			int labelStyle = -1;
			int valueStyle = -1;
			for (int i = 0; i < aitf.Footers().Count(); i++)
			{
				Sessions.TreeItem item = aitf.Footers().ItemAt(i);
				cell = sheet.GetCell(firstRow + i, column, false);
				cell.SetText(item.Text());
				// The style indexes are built once, from the first footer's label cell, and reused
				// for every row. valueStyle is read after the first SetStyleIndex and labelStyle
				// after the second.
				if (labelStyle == -1)
				{
					style = cell.CreateStyle();
					style.SetMarked(true);
					style.Borders().GetEdge(atl.BorderEdge.Left).SetLineStyle(ajs.BorderLineStyle.Thin);
					style.Borders().GetEdge(atl.BorderEdge.Top).SetLineStyle(ajs.BorderLineStyle.Thin);
					style.Borders().GetEdge(atl.BorderEdge.Right).SetLineStyle(ajs.BorderLineStyle.Thin);
					style.Borders().GetEdge(atl.BorderEdge.Top).SetLineStyle(ajs.BorderLineStyle.Thin);
					cell.SetStyleIndex(style);
					valueStyle = cell.GetStoredStyleIndex();
					style.SetMarked(true);
					cell.SetStyleIndex(style);
					labelStyle = cell.GetStoredStyleIndex();
				}
				cell.SetStoredStyleIndex(labelStyle);
				cell = sheet.GetCell(firstRow + i, column + 1, false);
				cell.SetStoredStyleIndex(valueStyle);
				// Weight() is read as the selected member's position. A value outside 0 to
				// Children().Count() - 1 counts as no selection and writes a fallback text
				// instead, and a null member value is replaced by a text from
				// FeatureFlags.GetText.
				if (item.Weight() >= 0 && item.Weight() < item.Children().Count())
				{
					object value = item.Children().ItemAt(item.Weight()).Value();
					if (value == null)
						value = Config2.FeatureFlags.GetText(372828);
					cell.SetValue(value);
					selectedCount++;
				}
				else
					cell.SetText(Config2.FeatureFlags.GetText(372846));
			}
			if (selectedCount == 0)
				return null;
			return ComputeDataIndexes(selectedCount);
		}

		/// <summary>
		/// Counts footers with an in-range selection by the same rule as BuildSelectionRows but
		/// writes no cells. It also returns null when the count is zero.
		/// </summary>
		private int[][] BuildCountedRows()
		{
			int selectedCount = 0;
			for (int i = 0; i < aitf.Footers().Count(); i++)
			{
				Sessions.TreeItem item = aitf.Footers().ItemAt(i);
				if (item.Weight() >= 0 && item.Weight() < item.Children().Count())
					selectedCount++;
			}
			if (selectedCount == 0)
				return null;
			return ComputeDataIndexes(selectedCount);
		}

		/// <summary>
		/// Rebuilds PendingWires as a new list in two phases. First it builds an exclusion set per
		/// field, then it makes one pass over the records and keeps those that pass every check.
		/// Returns before touching PendingWires when flag 17072 is enabled.
		/// </summary>
		internal void CollectMatchingRows()
		{
			if (Config2.FeatureFlags.IsEnabled(17072))
				return;
			// aitl only sizes the exclusion array, one slot per field flag. Slots are indexed by
			// item.Parent.ItemId(), and the record pass reads the same index as the value position
			// in each record.
			aitl = aitf.Model.Data.FieldFlags;
			PendingWires = new System.Collections.ArrayList();
			System.Collections.ArrayList records = aitf.Model.Data.Records;
			// Counts the fields that got a set. A count of zero lets the record pass skip the
			// exclusion check.
			int filterCount = 0;
			System.Collections.Hashtable[] excluded = new System.Collections.Hashtable[aitl.Length];
			// Checked members of non-placeholder column items are excluded by member index.
			for (int i = 0; i < aitf.Columns().Count(); i++)
			{
				Sessions.TreeItem item = aitf.Columns().ItemAt(i);
				if (!item.IsPlaceholder())
				{
					for (int m = 0; m < item.Children().Count(); m++)
					{
						Cells.Cell member = item.Children().ItemAt(m);
						if (item.Children().ItemAt(m).Checked())
						{
							System.Collections.Hashtable hidden = excluded[item.Parent.ItemId()];
							if (hidden == null)
							{
								hidden = new System.Collections.Hashtable();
								excluded[item.Parent.ItemId()] = hidden;
								filterCount++;
							}
							// Hashtable.Add throws on a duplicate key. A member index may
							// therefore be excluded only once per field across the three checked-member passes.
							hidden.Add(member.Index(), true);
						}
					}
				}
			}
			for (int i = 0; i < aitf.Rows().Count(); i++)
			{
				Sessions.TreeItem item = aitf.Rows().ItemAt(i);
				if (!item.IsPlaceholder())
				{
					for (int m = 0; m < item.Children().Count(); m++)
					{
						Cells.Cell member = item.Children().ItemAt(m);
						if (item.Children().ItemAt(m).Checked())
						{
							System.Collections.Hashtable hidden = excluded[item.Parent.ItemId()];
							if (hidden == null)
							{
								hidden = new System.Collections.Hashtable();
								excluded[item.Parent.ItemId()] = hidden;
								filterCount++;
							}
							hidden.Add(member.Index(), true);
						}
					}
				}
			}
			// Footer items are not filtered by IsPlaceholder, unlike the column and row passes.
			for (int i = 0; i < aitf.Footers().Count(); i++)
			{
				Sessions.TreeItem item = aitf.Footers().ItemAt(i);
				for (int m = 0; m < item.Children().Count(); m++)
				{
					Cells.Cell member = item.Children().ItemAt(m);
					if (item.Children().ItemAt(m).Checked())
					{
						System.Collections.Hashtable hidden = excluded[item.Parent.ItemId()];
						if (hidden == null)
						{
							hidden = new System.Collections.Hashtable();
							excluded[item.Parent.ItemId()] = hidden;
							filterCount++;
						}
						hidden.Add(member.Index(), true);
					}
				}
			}
			// Tag models with a non-empty style add each member whose value the model's range
			// accepts. Their indexer assignment accepts members that were already excluded above.
			if (aitf.GetTag() != null && aitf.GetTag().Count > 0)
			{
				for (int i = 0; i < aitf.GetTag().Count; i++)
				{
					Spreadsheet4.CellModel model = aitf.GetTag().ItemAt(i);
					if (!Checks.AlignmentStyles.IsEmpty(model.style))
					{
						int itemIndex = model.ordinal;
						Spreadsheet2.Range2 range = model.Formula();
						Sessions.TreeItem item = aitf.Items().ItemAt(itemIndex);
						if (!item.IsPlaceholder())
						{
							for (int m = 0; m < item.Children().Count(); m++)
							{
								Cells.Cell member = item.Children().ItemAt(m);
								if (range.CanAcceptAll(member.Value()))
								{
									System.Collections.Hashtable hidden = excluded[item.Parent.ItemId()];
									if (hidden == null)
									{
										hidden = new System.Collections.Hashtable();
										excluded[item.Parent.ItemId()] = hidden;
										filterCount++;
									}
									hidden[member.Index()] = true;
								}
							}
						}
					}
				}
			}
			for (int i = 0; i < records.Count; i++)
			{
				object[] values = (object[])records[i];
				bool matches = true;
				// aitk holds pairs of field position and expected int. A record whose value there
				// is non-null and different is dropped, while a null value passes.
				if (aitk != null)
				{
					for (int c = 0; c < aitk.Length; c++)
					{
						int field = aitk[c][0];
						int expected = aitk[c][1];
						if (values[field] != null && (int)values[field] != expected)
						{
							matches = false;
							break;
						}
					}
					if (!matches)
						continue;
				}
				if (filterCount != 0)
				{
					for (int f = 0; f < excluded.Length; f++)
						if (excluded[f] != null)
						{
							System.Collections.Hashtable hidden = excluded[f];
							// Only boxed int values are looked up, so null or non-int values never
							// exclude a record.
							if (values[f] != null && (values[f] is int) && hidden[(int)values[f]] != null)
							{
								matches = false;
								break;
							}
						}
					if (!matches)
						continue;
				}
				PendingWires.Add(new Records.RecordRow(values));
			}
		}

		internal System.Collections.ArrayList FilterRowsNoOp(System.Collections.ArrayList rows, Fields2.FieldDescriptor field, bool skipSelected, Rows.RowCollection axis)
		{
			return null;
		}

		/// <summary>
		/// Keeps the rows that agree with field's member selection at each level from a start level
		/// up to field.Level - 1. A Blank field gives an empty list. A hidden field returns the
		/// input list object itself, so changes to that result change the input.
		/// </summary>
		internal System.Collections.ArrayList FilterMatchingRows(System.Collections.ArrayList rows, Fields2.FieldDescriptor field, bool skipSelected, Rows.RowCollection axis)
		{
			System.Collections.ArrayList result = new System.Collections.ArrayList();
			if (field.Kind == FieldKinds.ItemKind.Blank)
				return result;
			if (field.IsHidden())
				return rows;
			for (int i = 0; i < rows.Count; i++)
			{
				Records.RecordRow row = (Records.RecordRow)rows[i];
				bool matches = true;
				int start;
				// Starts at level 0 on the row axis when skipSelected is set, and at
				// field.StartLevel otherwise.
				if (axis.Placement() == Axes2.AxisKind.Row && skipSelected != false)
					start = 0;
				else
					start = field.StartLevel;
				for (int level = start; level < field.Level; level++)
				{
					// With skipSelected, level aitn imposes no condition.
					if (skipSelected && level == aitn)
						continue;
					Sessions.TreeItem item = axis.ItemAt(level);
					// A level imposes no condition when its recorded member index is out of range
					// for the item, when its item id is negative, or when the member is Visible.
					if (field.MemberIndexes[level] >= item.Children().Count() || item.ItemId() < 0)
						continue;
					Cells.Cell member = item.Children().ItemAt(field.MemberIndexes[level]);
					if (member.Visible())
						continue;
					// Ungrouped items, and items not of row kind, compare the record's value at
					// item.Index directly with the member index; a null value fails.
					if (item.Source.Grouping == null || item.Kind != Axes2.AxisKind.Row)
					{
						if (row.Values[item.Index] == null || (int)row.Values[item.Index] != member.Index())
						{
							matches = false;
							break;
						}
						continue;
					}
					// For grouped row items, the row passes this level if some record in
					// field.Members has the same int at the grouping field. The search stops at
					// the first null on either side, which counts as not found. A failure here
					// does not end the level loop, but matches stays false.
					int groupField = item.Source.Grouping.FieldIndex;
					bool found = false;
					for (int m = 0; m < field.Members.Count; m++)
					{
						Records.RecordRow other = (Records.RecordRow)field.Members[m];
						if (row.Values[groupField] == null || other.Values[groupField] == null)
							break;
						if ((int)row.Values[groupField] == (int)other.Values[groupField])
						{
							found = true;
							break;
						}
					}
					if (!found)
						matches = false;
				}
				if (matches)
					result.Add(row);
			}
			return result;
		}

		/// <summary>
		/// Returns the rows whose value at field equals value. Rows too short for field, or holding
		/// null there, are skipped, and a non-null value there is cast to int.
		/// </summary>
		internal System.Collections.ArrayList SelectRowsByValue(System.Collections.ArrayList rows, int field, int value)
		{
			System.Collections.ArrayList result = new System.Collections.ArrayList();
			for (int i = 0; i < rows.Count; i++)
			{
				Records.RecordRow row = (Records.RecordRow)rows[i];
				if (field < row.Values.Length && row.Values[field] != null && (int)row.Values[field] == value)
					result.Add(row);
			}
			return result;
		}

		/// <summary>
		/// Returns positions in the Values list of the item at itemIndex whose DateTime falls in
		/// bucket. The grouping kind is taken from item, not from that source item, and
		/// non-DateTime values and unknown kinds add nothing.
		/// </summary>
		private System.Collections.ArrayList SelectDateBuckets(int bucket, Sessions.TreeItem item, Cells.Cell member, int itemIndex)
		{
			System.Collections.ArrayList result = new System.Collections.ArrayList();
			Sessions.TreeItem source = aitf.Items().ItemAt(itemIndex);
			// Quarters: buckets 1 to 4 map to months 1–3, 4–6, 7–9 and 10–12, so bucket 3 keeps
			// July to September. Any other bucket number matches nothing.
			if (item.Source.Grouping.Kind == bko.CellKind.Quarters)
			{
				for (int i = 0; i < source.Source.Values.Count; i++)
				{
					App.Data3.NamedValue entry = (App.Data3.NamedValue)source.Source.Values[i];
					if (entry.Value is System.DateTime)
					{
						System.DateTime date = (System.DateTime)entry.Value;
						if (bucket == 1)
						{
							if (date.Month >= 1 && date.Month <= 3)
								result.Add(i);
						}
						else if (bucket == 2)
						{
							if (date.Month >= 4 && date.Month <= 6)
								result.Add(i);
						}
						else if (bucket == 3)
						{
							if (date.Month >= 7 && date.Month <= 9)
								result.Add(i);
						}
						else if (bucket == 4 && date.Month >= 10 && date.Month <= 12)
							result.Add(i);
					}
				}
			}
			else if (item.Source.Grouping.Kind == bko.CellKind.Months)
			{
				// Months: bucket n keeps month n, for n from 1 to 12.
				for (int i = 0; i < source.Source.Values.Count; i++)
				{
					App.Data3.NamedValue entry = (App.Data3.NamedValue)source.Source.Values[i];
					if (entry.Value is System.DateTime)
					{
						System.DateTime date = (System.DateTime)entry.Value;
						if (bucket == 1)
						{
							if (date.Month == 1)
								result.Add(i);
						}
						else if (bucket == 2)
						{
							if (date.Month == 2)
								result.Add(i);
						}
						else if (bucket == 3)
						{
							if (date.Month == 3)
								result.Add(i);
						}
						else if (bucket == 4)
						{
							if (date.Month == 4)
								result.Add(i);
						}
						else if (bucket == 5)
						{
							if (date.Month == 5)
								result.Add(i);
						}
						else if (bucket == 6)
						{
							if (date.Month == 6)
								result.Add(i);
						}
						else if (bucket == 7)
						{
							if (date.Month == 7)
								result.Add(i);
						}
						else if (bucket == 8)
						{
							if (date.Month == 8)
								result.Add(i);
						}
						else if (bucket == 9)
						{
							if (date.Month == 9)
								result.Add(i);
						}
						else if (bucket == 10)
						{
							if (date.Month == 10)
								result.Add(i);
						}
						else if (bucket == 11)
						{
							if (date.Month == 11)
								result.Add(i);
						}
						else if (bucket == 12 && date.Month == 12)
							result.Add(i);
					}
				}
			}
			else if (item.Source.Grouping.Kind == bko.CellKind.Years)
			{
				for (int i = 0; i < source.Source.Values.Count; i++)
				{
					App.Data3.NamedValue entry = (App.Data3.NamedValue)source.Source.Values[i];
					if (entry.Value is System.DateTime)
					{
						System.DateTime date = (System.DateTime)entry.Value;
						// Years, Days, Hours, Minutes and Seconds ignore bucket 0 and the last
						// bucket (Grouping.Items.Count - 1). Years compares the date's year with
						// the number parsed from the first four characters of member's text, which
						// therefore has to be a string at least four characters long.
						if (bucket != 0 && bucket != item.Source.Grouping.Items.Count - 1)
						{
							string text = (string)member.Value();
							int year = Converters2.EnumTextMapper.ParseInt(text.Substring(0, 4));
							if (date.Year == year)
								result.Add(i);
						}
					}
				}
			}
			else if (item.Source.Grouping.Kind == bko.CellKind.Days)
			{
				for (int i = 0; i < source.Source.Values.Count; i++)
				{
					App.Data3.NamedValue entry = (App.Data3.NamedValue)source.Source.Values[i];
					if (entry.Value is System.DateTime)
					{
						System.DateTime date = (System.DateTime)entry.Value;
						// Days: bucket equals DayOfYear + 1, so the first day of the year is
						// bucket 2.
						if (bucket != 0 && bucket != item.Source.Grouping.Items.Count - 1 && bucket == date.DayOfYear + 1)
							result.Add(i);
					}
				}
			}
			else if (item.Source.Grouping.Kind == bko.CellKind.Hours)
			{
				for (int i = 0; i < source.Source.Values.Count; i++)
				{
					App.Data3.NamedValue entry = (App.Data3.NamedValue)source.Source.Values[i];
					if (entry.Value is System.DateTime)
					{
						System.DateTime date = (System.DateTime)entry.Value;
						// Hours, and likewise minutes and seconds below, use bucket - 1, so bucket
						// 1 keeps hour 0.
						if (bucket != 0 && bucket != item.Source.Grouping.Items.Count - 1 && date.Hour == bucket - 1)
							result.Add(i);
					}
				}
			}
			else if (item.Source.Grouping.Kind == bko.CellKind.Minutes)
			{
				for (int i = 0; i < source.Source.Values.Count; i++)
				{
					App.Data3.NamedValue entry = (App.Data3.NamedValue)source.Source.Values[i];
					if (entry.Value is System.DateTime)
					{
						System.DateTime date = (System.DateTime)entry.Value;
						if (bucket != 0 && bucket != item.Source.Grouping.Items.Count - 1 && date.Minute == bucket - 1)
							result.Add(i);
					}
				}
			}
			else if (item.Source.Grouping.Kind == bko.CellKind.Seconds)
			{
				for (int i = 0; i < source.Source.Values.Count; i++)
				{
					App.Data3.NamedValue entry = (App.Data3.NamedValue)source.Source.Values[i];
					if (entry.Value is System.DateTime)
					{
						System.DateTime date = (System.DateTime)entry.Value;
						if (bucket != 0 && bucket != item.Source.Grouping.Items.Count - 1 && date.Second == bucket - 1)
							result.Add(i);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Applies the same date bucket rules as SelectDateBuckets, but to item's own Values.
		/// Numeric entries are also matched against member's range text.
		/// </summary>
		private System.Collections.ArrayList SelectDateMatches(int bucket, Sessions.TreeItem item, Cells.Cell member)
		{
			System.Collections.ArrayList result = new System.Collections.ArrayList();
			for (int i = 0; i < item.Source.Values.Count; i++)
			{
				App.Data3.NamedValue entry = (App.Data3.NamedValue)item.Source.Values[i];
				if (entry.Value is System.DateTime)
				{
					System.DateTime date = (System.DateTime)entry.Value;
					if (item.Source.Grouping.Kind == bko.CellKind.Quarters)
					{
						if (bucket == 1)
						{
							if (date.Month >= 1 && date.Month <= 3)
								result.Add(i);
						}
						else if (bucket == 2)
						{
							if (date.Month >= 4 && date.Month <= 6)
								result.Add(i);
						}
						else if (bucket == 3)
						{
							if (date.Month >= 7 && date.Month <= 9)
								result.Add(i);
						}
						else if (bucket == 4 && date.Month >= 10 && date.Month <= 12)
							result.Add(i);
					}
					else if (item.Source.Grouping.Kind == bko.CellKind.Months)
					{
						if (bucket == 1)
						{
							if (date.Month == 1)
								result.Add(i);
						}
						else if (bucket == 2)
						{
							if (date.Month == 2)
								result.Add(i);
						}
						else if (bucket == 3)
						{
							if (date.Month == 3)
								result.Add(i);
						}
						else if (bucket == 4)
						{
							if (date.Month == 4)
								result.Add(i);
						}
						else if (bucket == 5)
						{
							if (date.Month == 5)
								result.Add(i);
						}
						else if (bucket == 6)
						{
							if (date.Month == 6)
								result.Add(i);
						}
						else if (bucket == 7)
						{
							if (date.Month == 7)
								result.Add(i);
						}
						else if (bucket == 8)
						{
							if (date.Month == 8)
								result.Add(i);
						}
						else if (bucket == 9)
						{
							if (date.Month == 9)
								result.Add(i);
						}
						else if (bucket == 10)
						{
							if (date.Month == 10)
								result.Add(i);
						}
						else if (bucket == 11)
						{
							if (date.Month == 11)
								result.Add(i);
						}
						else if (bucket == 12 && date.Month == 12)
							result.Add(i);
					}
					else if (item.Source.Grouping.Kind == bko.CellKind.Years)
					{
						if (bucket != 0 && bucket != item.Source.Grouping.Items.Count - 1)
						{
							string text = (string)member.Value();
							int year = Converters2.EnumTextMapper.ParseInt(text.Substring(0, 4));
							if (date.Year == year)
								result.Add(i);
						}
					}
					else if (item.Source.Grouping.Kind == bko.CellKind.Days)
					{
						if (bucket != 0 && bucket != item.Source.Grouping.Items.Count - 1 && bucket == date.DayOfYear + 1)
							result.Add(i);
					}
					else if (item.Source.Grouping.Kind == bko.CellKind.Hours)
					{
						if (bucket != 0 && bucket != item.Source.Grouping.Items.Count - 1 && date.Hour == bucket - 1)
							result.Add(i);
					}
					else if (item.Source.Grouping.Kind == bko.CellKind.Minutes)
					{
						if (bucket != 0 && bucket != item.Source.Grouping.Items.Count - 1 && date.Minute == bucket - 1)
							result.Add(i);
					}
					else if (item.Source.Grouping.Kind == bko.CellKind.Seconds && bucket != 0 && bucket != item.Source.Grouping.Items.Count - 1 && date.Second == bucket - 1)
						result.Add(i);
				}
				else if (entry.Value is int || (entry.Value is double))
				{
					// int and double entries are compared as doubles against limits parsed from
					// member's text.
					double number = 0;
					if (entry.Value is int)
						number = (int)entry.Value;
					else
						number = (double)entry.Value;
					// Text containing '<' takes everything after its first character as the limit
					// and keeps numbers strictly below it, so '<10' keeps 9.5 but not 10.
					if (member.Value().ToString().IndexOf('<') != -1)
					{
						double limit = Converters2.EnumTextMapper.ParseDouble(member.Value().ToString().Substring(1));
						if (!(number >= limit))
							result.Add(i);
					}
					else if (member.Value().ToString().IndexOf(Config2.FeatureFlags.GetText(372860)) != -1)
					{
						int dash = member.Value().ToString().IndexOf('-');
						double low = Converters2.EnumTextMapper.ParseDouble(member.Value().ToString().Substring(0, dash));
						double high = Converters2.EnumTextMapper.ParseDouble(member.Value().ToString().Substring(dash + 1));
						if (!(number < low) && !(number > high))
							result.Add(i);
					}
					else
					{
						// Any other text has its first character dropped, and numbers strictly
						// above the rest are kept.
						double limit = Converters2.EnumTextMapper.ParseDouble(member.Value().ToString().Substring(1));
						if (!(number <= limit))
							result.Add(i);
					}
				}
			}
			return result;
		}
	}
}
