/*
 * Collects entries, each pairing an action kind with a value, that describe style changes to make
 * later. BuildEntries reads a CellStyle and records an entry for each set attribute that needs
 * one: indent levels above 15, RGB colors missing from the workbook palette, and theme-colored
 * fills stored as a gradient Series2. ApplyEntries later replays the entries in order onto a
 * style, casting each value back to the type its kind expects. Entries sit in InnerList in
 * insertion order, so the indices returned by the add methods match GetEntry positions.
 */
using Charting4;
using Fills;
using Formatting3;
using System;
using System.Collections;
using System.Reflection;

namespace Network.Collections
{
	[DefaultMember("Item")]
	internal class ActionList : CollectionBase
	{
		/// <summary>
		/// Appends the other list's entries after this list's own, keeping their order; both lists
		/// then hold the same entry objects.
		/// </summary>
		public void AppendList(ActionList list)
		{
			this.InnerList.AddRange(list.InnerList);
		}

		/// <summary>
		/// Returns the new entry's index, Count - 1 after the add; on an empty list this is 0.
		/// </summary>
		public int AddEntry(clp.ActionEntry entry)
		{
			this.InnerList.Add(entry);
			return this.Count - 1;
		}

		/// <summary>
		/// ApplyEntries unboxes by kind: colors as ColorChoice, GradientFill as Series2, Indent as
		/// short and Underline as int, so each value must be added with exactly that type.
		/// </summary>
		public int AddAction(uh.ActionKind kind, object value)
		{
			clp.ActionEntry entry = new clp.ActionEntry();
			entry.aojo = kind;
			entry.aojp = value;
			this.InnerList.Add(entry);
			return this.Count - 1;
		}

		public clp.ActionEntry GetEntry(int index)
		{
			return (clp.ActionEntry)this.InnerList[index];
		}

		/// <summary>
		/// Linear scan; when several entries share a kind, the first one wins; null when none
		/// match.
		/// </summary>
		public clp.ActionEntry FindEntry(uh.ActionKind kind)
		{
			for (int num = 0; num < this.Count; num++)
			{
				if (this.GetEntry(num).aojo == kind)
				{
					return this.GetEntry(num);
				}
			}
			return null;
		}

		/// <summary>
		/// Returns true only for an RGB color whose converted color is absent from the workbook
		/// palette; indexed, theme and any other kinds return false, so no entry is recorded for
		/// them.
		/// </summary>
		internal bool IsAllowed(Runtime2.Workbook2 workbook, ColorChoice color)
		{
			switch (color.ColorKind())
			{
			case ahc.ValueKind.Rgb:
				return !workbook.GetPalette().Contains(color.ToColor(workbook.GetWorkbook()));
			case ahc.ValueKind.Indexed:
			case ahc.ValueKind.Theme:
				return false;
			}
			return false;
		}

		internal void BuildEntries(CellStyle style)
		{
            Runtime2.Workbook2 workbook = style.OwnerSheet();
            // Only levels above 15 are recorded; for example 16 adds an entry and 15 does not.
            if (style.IsAttributeSet(aui.FormatFlag.Indent) && style.IndentLevel() > 15)
			{
				this.AddAction(uh.ActionKind.Indent, style.IndentLevel());
			}
			if (style.IsAttributeSet(aui.FormatFlag.FontColor) && this.IsAllowed(workbook, style.Properties().Appearance))
			{
				this.AddAction(uh.ActionKind.FontColor, style.Properties().Appearance);
			}
			// Theme colors take precedence: this branch skips the Fill-flag colors and captures
			// background, foreground, theme kind and tint in one gradient Series2 instead.
			if (style.UsesThemeColors())
			{
				Series2 series = new Series2(null, null);
				series.SetFillDetails(aao.FillMode2.Gradient, style.BackgroundValue, 0.0, style.ForegroundValue, style.GetThemeColorKind(), style.GetThemeTint());
				this.AddAction(uh.ActionKind.GradientFill, series);
			}
			else if (style.IsAttributeSet(aui.FormatFlag.Fill))
			{
				if (style.IsAttributeSet(aui.FormatFlag.BackgroundColor) && this.IsAllowed(workbook, style.BackgroundValue))
				{
					this.AddAction(uh.ActionKind.BackgroundColor, style.BackgroundValue);
				}
				if (style.IsAttributeSet(aui.FormatFlag.ForegroundColor) && this.IsAllowed(workbook, style.ForegroundValue))
				{
					this.AddAction(uh.ActionKind.ForegroundColor, style.ForegroundValue);
				}
			}
			// Each edge is checked on its own flag; the diagonal uses the single color from
			// GetColorValue, which ApplyEntries writes to both diagonal slots.
			if (style.IsAttributeSet(aui.FormatFlag.Borders))
			{
				if (style.IsAttributeSet(aui.FormatFlag.LeftBorder) && this.IsAllowed(workbook, style.Borders().GetSlot(atl.BorderEdge.Left).uko))
				{
					this.AddAction(uh.ActionKind.LeftBorderColor, style.Borders().GetSlot(atl.BorderEdge.Left).uko);
				}
				if (style.IsAttributeSet(aui.FormatFlag.RightBorder) && this.IsAllowed(workbook, style.Borders().GetSlot(atl.BorderEdge.Right).uko))
				{
					this.AddAction(uh.ActionKind.RightBorderColor, style.Borders().GetSlot(atl.BorderEdge.Right).uko);
				}
				if (style.IsAttributeSet(aui.FormatFlag.TopBorder) && this.IsAllowed(workbook, style.Borders().GetSlot(atl.BorderEdge.Top).uko))
				{
					this.AddAction(uh.ActionKind.TopBorderColor, style.Borders().GetSlot(atl.BorderEdge.Top).uko);
				}
				if (style.IsAttributeSet(aui.FormatFlag.BottomBorder) && this.IsAllowed(workbook, style.Borders().GetSlot(atl.BorderEdge.Bottom).uko))
				{
					this.AddAction(uh.ActionKind.BottomBorderColor, style.Borders().GetSlot(atl.BorderEdge.Bottom).uko);
				}
				if (style.IsAttributeSet(aui.FormatFlag.DiagonalBorder) && this.IsAllowed(workbook, style.Borders().GetColorValue()))
				{
					this.AddAction(uh.ActionKind.DiagonalBorderColor, style.Borders().GetColorValue());
				}
			}
		}

		/// <summary>
		/// Returns true when any FontColor or Underline entry was applied; later entries of the
		/// same kind overwrite earlier ones.
		/// </summary>
		internal bool ApplyEntries(CellStyle style)
		{
            bool result = false;
			for (int num = 0; num < this.Count; num++)
			{
				clp.ActionEntry entry = this.GetEntry(num);
				switch (entry.aojo)
				{
				case uh.ActionKind.BackgroundColor:
					style.BackgroundValue = (ColorChoice)entry.aojp;
					break;
				case uh.ActionKind.ForegroundColor:
					style.ForegroundValue = (ColorChoice)entry.aojp;
					break;
				case uh.ActionKind.GradientFill:
				{
					Series2 series = (Series2)entry.aojp;
					// The series writes its own fill onto the style, using the owning sheet's
					// workbook.
					series.Render(style, style.OwnerSheet().GetWorkbook());
					break;
				}
				case uh.ActionKind.TopBorderColor:
					style.Borders().GetSlot(atl.BorderEdge.Top).borderModel = (ColorChoice)entry.aojp;
					break;
				case uh.ActionKind.BottomBorderColor:
					style.Borders().GetSlot(atl.BorderEdge.Bottom).borderModel = (ColorChoice)entry.aojp;
					break;
				case uh.ActionKind.LeftBorderColor:
					style.Borders().GetSlot(atl.BorderEdge.Left).borderModel = (ColorChoice)entry.aojp;
					break;
				case uh.ActionKind.RightBorderColor:
					style.Borders().GetSlot(atl.BorderEdge.Right).borderModel = (ColorChoice)entry.aojp;
					break;
				case uh.ActionKind.DiagonalBorderColor:
					style.Borders().GetSlot(atl.BorderEdge.DiagonalDown).borderModel = (ColorChoice)entry.aojp;
					style.Borders().GetSlot(atl.BorderEdge.DiagonalUp).borderModel = (ColorChoice)entry.aojp;
					break;
				case uh.ActionKind.FontColor:
					result = true;
					style.Properties().Appearance = (ColorChoice)entry.aojp;
					break;
				case uh.ActionKind.Underline:
					result = true;
					// Value 1 sets single and 2 double underline; any other value leaves the
					// underline as it is but still sets the result to true.
					switch ((int)entry.aojp)
					{
					case 1:
						style.Properties().SetUnderlineKind(fv.Alignment.Single);
						break;
					case 2:
						style.Properties().SetUnderlineKind(fv.Alignment.Double);
						break;
					}
					break;
				case uh.ActionKind.Indent:
					style.SetIndentLevel((short)entry.aojp);
					break;
				}
			}
			return result;
		}
	}
}
