/*
 * Works out the style a sheet cell shows under conditional rules. CollectMatchingRules gathers the
 * rules of every region whose rectangles contain the cell, sorts them with SortByPriority and runs
 * each through EvaluateRule. EvaluateRule either evaluates a formula, compares the cell value with
 * one or two bounds, or builds a renderer object for icon-set, data-bar and colour-scale rules.
 * Style results are folded into one accumulated CellStyle with ApplyMissingProperties, and
 * renderer results go into a Hashtable. ResolveMerge then layers the accumulated style onto the
 * caller's current style with ApplyAllProperties. The other Apply methods are alternative merge
 * policies that differ in which of the target's flags they respect.
 */
namespace ant
{
	using System;
	using System.Collections;

	internal class PropertyMerger
	{
		/// <summary>
		/// Returns a MergeResult whose third constructor slot, or knq, holds the resulting style;
		/// the first two slots come from CollectMatchingRules. With addStates false, the caller's
		/// currentKeyframeState object is modified in place and also returned; with addStates true,
		/// the caller's style is left untouched and a new style is returned.
		/// </summary>
		public static xi.MergeResult ResolveMerge(Spreadsheet3.Sheet amiAnimatedTemplate, Evaluation2.Cell theMonitorCondition, Formatting3.CellStyle currentKeyframeState, bool addStates)
		{
			// A null cell matches no rule, so the current style is passed back unchanged with
			// empty rule data.
			if (theMonitorCondition == null)
				return new xi.MergeResult(null, null, currentKeyframeState);
			// A null result from CollectMatchingRules means an enabled rule cancelled the whole
			// evaluation (see the check after EvaluateRule there), so the current style is
			// returned as it is.
			xi.MergeResult retVal = CollectMatchingRules(amiAnimatedTemplate, theMonitorCondition);
			if (retVal == null)
				return new xi.MergeResult(null, null, currentKeyframeState);
			// No rule produced a style (knp is null), so only renderer entries, if any, are
			// reported, and the current style stands as the final one without merging.
			if (retVal.knp == null)
			{
				retVal.knq = currentKeyframeState;
				return retVal;
			}

			Formatting3.CellStyle myFinalState = currentKeyframeState;
			Formatting3.CellStyle modifyingState = retVal.knp;
			// Makes a fresh style in the sheet's book and copies the current one into it, so the
			// merge below writes to the copy rather than to the caller's object.
			if (addStates)
			{
				myFinalState = new Formatting3.CellStyle(amiAnimatedTemplate.Book());
				myFinalState.CopyFrom(currentKeyframeState);
			}
			// Every property flagged on the accumulated rule style overwrites the one in the
			// target, including theme colours; unflagged properties of the current style survive.
			ApplyAllProperties(myFinalState, modifyingState);
			retVal.knq = myFinalState;
			return retVal;
		}

		/// <summary>
		/// Overwrites each property of first that is flagged on second. Each group is taken only
		/// when second has both the group flag and the matching presence test (IsPropertiesSet,
		/// IsBordersSet, IsFillSet, IsAlignmentSet or IsNumberFormatSet). No theme-colour state is
		/// read or changed here, unlike ApplyAllProperties.
		/// </summary>
		internal static void ApplyOverrideProperties(Formatting3.CellStyle first, Formatting3.CellStyle second)
		{ 
			//font properties
			if ((second.IsAttributeSet(aui.FormatFlag.Font))&&(second.IsPropertiesSet()))
			{
				// The font name is applied together with second's underline kind in one call, so a
				// name copy also carries that value along.
				if(second.IsAttributeSet(aui.FormatFlag.FontName))
					first.Properties().ApplyFontNameWithUnderline(second.Properties().GetFontName(),second.Properties().GetUnderlineKind());
				if(second.IsAttributeSet(aui.FormatFlag.FontSize))
					first.Properties().SetFontSize(second.Properties().GetFontSizeRounded());
				if(second.IsAttributeSet(aui.FormatFlag.FontColor))
				{
					// The nek value is copied with CopyFrom into first's own object, then the
					// FontColor flag is set on first; the other font setters in this block are
					// called without a SetAttribute call.
					first.Properties().nek.CopyFrom(second.Properties().nek);
					first.SetAttribute(aui.FormatFlag.FontColor);
				}
				if(second.IsAttributeSet(aui.FormatFlag.FontBold))
					first.Properties().SetBold(second.Properties().IsBold());
				if(second.IsAttributeSet(aui.FormatFlag.FontItalic))
					first.Properties().SetItalic(second.Properties().IsItalic());
				if(second.IsAttributeSet(aui.FormatFlag.FontUnderline))
					first.Properties().SetNumberFormat(second.Properties().GetNumberFormat());
				if(second.IsAttributeSet(aui.FormatFlag.FontScript))
					first.Properties().SetUnderlineKind(second.Properties().GetUnderlineKind());
				if(second.IsAttributeSet(aui.FormatFlag.FontStrikeout))
					first.Properties().SetDefaultWrap(second.Properties().IsDefaultWrap());
			}
			//border properties
			if((second.IsAttributeSet(aui.FormatFlag.Borders))&&(second.IsBordersSet()))
			{
				// Each border edge is copied slot by slot from the same edge of second, and
				// first's edge flag is set so later flag checks see it as present.
				if(second.IsAttributeSet(aui.FormatFlag.LeftBorder))
				{
					first.Borders().GetSlot(atl.BorderEdge.Left).CopyFrom(second.Borders().GetSlot(atl.BorderEdge.Left));
					first.SetAttribute(aui.FormatFlag.LeftBorder);
				}
				if(second.IsAttributeSet(aui.FormatFlag.RightBorder))
				{
					first.Borders().GetSlot(atl.BorderEdge.Right).CopyFrom(second.Borders().GetSlot(atl.BorderEdge.Right));
					first.SetAttribute(aui.FormatFlag.RightBorder);
				}
				if(second.IsAttributeSet(aui.FormatFlag.TopBorder))
				{
					first.Borders().GetSlot(atl.BorderEdge.Top).CopyFrom(second.Borders().GetSlot(atl.BorderEdge.Top));
					first.SetAttribute(aui.FormatFlag.TopBorder);
				}
				if(second.IsAttributeSet(aui.FormatFlag.BottomBorder))
				{
					first.Borders().GetSlot(atl.BorderEdge.Bottom).CopyFrom(second.Borders().GetSlot(atl.BorderEdge.Bottom));
					first.SetAttribute(aui.FormatFlag.BottomBorder);
				}
				if(second.IsAttributeSet(aui.FormatFlag.DiagonalUpBorder))
				{
					first.Borders().GetSlot(atl.BorderEdge.DiagonalUp).CopyFrom(second.Borders().GetSlot(atl.BorderEdge.DiagonalUp));
					first.SetAttribute(aui.FormatFlag.DiagonalUpBorder);
				}
				if(second.IsAttributeSet(aui.FormatFlag.DiagonalDownBorder))
				{
					first.Borders().GetSlot(atl.BorderEdge.DiagonalDown).CopyFrom(second.Borders().GetSlot(atl.BorderEdge.DiagonalDown));
					first.SetAttribute(aui.FormatFlag.DiagonalDownBorder);
				}
			}
			//fill properties
			if((second.IsAttributeSet(aui.FormatFlag.Fill))&&(second.IsFillSet()))
			{
				// Runs before the foreground step, so when second sets a pattern, the pattern test
				// below sees second's pattern rather than first's old one.
				if(second.IsAttributeSet(aui.FormatFlag.FillPattern))
					first.SetFillPattern(second.FillPattern());
				if(second.IsAttributeSet(aui.FormatFlag.BackgroundColor))
				{
					first.BackgroundValue.CopyFrom(second.BackgroundValue);
					first.SetAttribute(aui.FormatFlag.BackgroundColor);
				}
				// The foreground colour's destination depends on first's fill pattern. With None
				// or Solid, it becomes the background of a Solid fill; with any other pattern, it
				// goes to the foreground. Example: first has pattern None and second has only a
				// foreground colour, so first ends as a Solid fill whose background is that
				// colour, with the BackgroundColor flag set.
				if(second.IsAttributeSet(aui.FormatFlag.ForegroundColor))
				{
					if((first.FillPattern() == bty.BorderStyle2.None) || (first.FillPattern() == bty.BorderStyle2.Solid))
					{
						first.SetFillPattern(bty.BorderStyle2.Solid);
						first.BackgroundValue.CopyFrom(second.ForegroundValue);
						first.SetAttribute(aui.FormatFlag.BackgroundColor);
					}
					else
					{
						first.ForegroundValue.CopyFrom(second.ForegroundValue);
						first.SetAttribute(aui.FormatFlag.ForegroundColor);
					}
				}
			}
			// The three alignment-related values are checked one by one, each also requiring
			// IsAlignmentSet on second, so a flag without alignment data copies nothing.
			if ((second.IsAttributeSet(aui.FormatFlag.HorizontalAlignment)) && (second.IsAlignmentSet()))
				first.SetHorizontalAlignment(second.HorizontalAlignment());
			if ((second.IsAttributeSet(aui.FormatFlag.Rotation)) && (second.IsAlignmentSet()))
				first.SetRotationAngle(second.RotationAngle());
			if ((second.IsAttributeSet(aui.FormatFlag.Indent)) && (second.IsAlignmentSet()))
				first.SetIndentLevel(second.IndentLevel());
			// The format and its index are always copied together so first never ends up with one
			// from second and the other from its old state.
			if((second.IsAttributeSet(aui.FormatFlag.NumberFormat))&&(second.IsNumberFormatSet()))
			{
				first.SetNumberFormat(second.NumberFormat());
				first.SetNumberFormatId(second.NumberFormatIndex());
			}
		}
		/// <summary>
		/// Overwrites each property of first that is flagged on second, using only second's flags
		/// (no presence tests), and also carries over theme-colour settings. ResolveMerge uses this
		/// to put the accumulated rule style on top of the current cell style.
		/// </summary>
		internal static void ApplyAllProperties(Formatting3.CellStyle first, Formatting3.CellStyle second)
		{ 
			//font properties
			if (second.IsAttributeSet(aui.FormatFlag.Font))
			{
				if (second.IsAttributeSet(aui.FormatFlag.FontName))
					first.Properties().ApplyFontNameWithUnderline(second.Properties().GetFontName(), second.Properties().GetUnderlineKind());
				if (second.IsAttributeSet(aui.FormatFlag.FontSize))
					first.Properties().SetFontSize(second.Properties().GetFontSizeRounded());
				if (second.IsAttributeSet(aui.FormatFlag.FontColor))
				{
					// Copies nek into first's existing object and flags FontColor on first.
					first.Properties().nek.CopyFrom(second.Properties().nek);
					first.SetAttribute(aui.FormatFlag.FontColor);
				}
				if (second.IsAttributeSet(aui.FormatFlag.FontBold))
					first.Properties().SetBold(second.Properties().IsBold());
				if (second.IsAttributeSet(aui.FormatFlag.FontItalic))
					first.Properties().SetItalic(second.Properties().IsItalic());
				if (second.IsAttributeSet(aui.FormatFlag.FontUnderline))
					first.Properties().SetNumberFormat(second.Properties().GetNumberFormat());
				if (second.IsAttributeSet(aui.FormatFlag.FontScript))
					first.Properties().SetUnderlineKind(second.Properties().GetUnderlineKind());
				if (second.IsAttributeSet(aui.FormatFlag.FontStrikeout))
					first.Properties().SetDefaultWrap(second.Properties().IsDefaultWrap());
			}
			//border properties
			if(second.IsAttributeSet(aui.FormatFlag.Borders))
			{
				// Border edges are copied and flagged one by one; edges not flagged on second keep
				// first's current value.
				if(second.IsAttributeSet(aui.FormatFlag.LeftBorder))
				{
					first.Borders().GetSlot(atl.BorderEdge.Left).CopyFrom(second.Borders().GetSlot(atl.BorderEdge.Left));
					first.SetAttribute(aui.FormatFlag.LeftBorder);
				}
				if(second.IsAttributeSet(aui.FormatFlag.RightBorder))
				{
					first.Borders().GetSlot(atl.BorderEdge.Right).CopyFrom(second.Borders().GetSlot(atl.BorderEdge.Right));
					first.SetAttribute(aui.FormatFlag.RightBorder);
				}
				if(second.IsAttributeSet(aui.FormatFlag.TopBorder))
				{
					first.Borders().GetSlot(atl.BorderEdge.Top).CopyFrom(second.Borders().GetSlot(atl.BorderEdge.Top));
					first.SetAttribute(aui.FormatFlag.TopBorder);
				}
				if(second.IsAttributeSet(aui.FormatFlag.BottomBorder))
				{
					first.Borders().GetSlot(atl.BorderEdge.Bottom).CopyFrom(second.Borders().GetSlot(atl.BorderEdge.Bottom));
					first.SetAttribute(aui.FormatFlag.BottomBorder);
				}
				if(second.IsAttributeSet(aui.FormatFlag.DiagonalUpBorder))
				{
					first.Borders().GetSlot(atl.BorderEdge.DiagonalUp).CopyFrom(second.Borders().GetSlot(atl.BorderEdge.DiagonalUp));
					first.SetAttribute(aui.FormatFlag.DiagonalUpBorder);
				}
				if(second.IsAttributeSet(aui.FormatFlag.DiagonalDownBorder))
				{
					first.Borders().GetSlot(atl.BorderEdge.DiagonalDown).CopyFrom(second.Borders().GetSlot(atl.BorderEdge.DiagonalDown));
					first.SetAttribute(aui.FormatFlag.DiagonalDownBorder);
				}
			}
			//fill properties
			if(second.IsAttributeSet(aui.FormatFlag.Fill))
			{
				// When second brings fill data, first's theme-colour mode is switched off first so
				// the explicit colours below are the ones in effect; the theme block further down
				// turns it back on if second itself uses theme colours.
				if (first.UsesThemeColors())
					first.SetUsesThemeColors(false);
				// Applied before the foreground test, so second's pattern decides where the
				// foreground colour lands.
				if(second.IsAttributeSet(aui.FormatFlag.FillPattern))
					first.SetFillPattern(second.FillPattern());
				if(second.IsAttributeSet(aui.FormatFlag.BackgroundColor))
				{
					first.BackgroundValue.CopyFrom(second.BackgroundValue);
					first.SetAttribute(aui.FormatFlag.BackgroundColor);
				}
				// With first's pattern None or Solid, second's foreground becomes first's Solid
				// background; otherwise it is copied to first's foreground. The theme flag is
				// cleared again on the Solid path.
				if(second.IsAttributeSet(aui.FormatFlag.ForegroundColor))
				{
					if((first.FillPattern() == bty.BorderStyle2.None) || (first.FillPattern() == bty.BorderStyle2.Solid))
					{
						first.SetUsesThemeColors(false);
						first.SetFillPattern(bty.BorderStyle2.Solid);
						first.BackgroundValue.CopyFrom(second.ForegroundValue);
						first.SetAttribute(aui.FormatFlag.BackgroundColor);
					}
					else
					{
						first.ForegroundValue.CopyFrom(second.ForegroundValue);
						first.SetAttribute(aui.FormatFlag.ForegroundColor);
					}
				}
			}
			//theme color properties
			if (second.UsesThemeColors())
			{
				// This block runs after the fill block, so when second uses theme colours its
				// tint, colour kind, background and foreground replace whatever the fill step
				// wrote, and both colour flags are set even if second had no Fill flag.
				first.SetUsesThemeColors(true);
				first.SetThemeTint(second.GetThemeTint());
				first.SetThemeColorKind(second.GetThemeColorKind());
				first.SetBackgroundColor(second.BackgroundColor());
				first.SetAttribute(aui.FormatFlag.BackgroundColor);
				first.SetForegroundColor(second.ForegroundColor());
				first.SetAttribute(aui.FormatFlag.ForegroundColor);
			}
			// Alignment, rotation and indent each overwrite first only when second flags them.
			if (second.IsAttributeSet(aui.FormatFlag.HorizontalAlignment))
				first.SetHorizontalAlignment(second.HorizontalAlignment());
			if (second.IsAttributeSet(aui.FormatFlag.Rotation))
				first.SetRotationAngle(second.RotationAngle());
			if (second.IsAttributeSet(aui.FormatFlag.Indent))
				first.SetIndentLevel(second.IndentLevel());
			// Format text and its index are copied as a pair.
			if((second.IsAttributeSet(aui.FormatFlag.NumberFormat)))
			{
				first.SetNumberFormat(second.NumberFormat());
				first.SetNumberFormatId(second.NumberFormatIndex());
			}
		}
		/// <summary>
		/// Used by CollectMatchingRules to build the accumulated rule style. Rules arrive sorted by
		/// ascending style index, so for most properties the first rule to set a value keeps it and
		/// later rules only fill gaps. The theme-colour block below does not follow this rule and
		/// always writes.
		/// </summary>
		internal static void ApplyMissingProperties(Formatting3.CellStyle first, Formatting3.CellStyle second)
		{ 
			//only properties that are not set yet are taken over
			//font properties
			if(second.IsAttributeSet(aui.FormatFlag.Font))
			{
				// Each font property is taken only when second flags it and first does not yet
				// flag it; this depends on the setters leaving first's flags in a state that later
				// calls can test.
				if ((second.IsAttributeSet(aui.FormatFlag.FontName))&&(!first.IsAttributeSet(aui.FormatFlag.FontName)))
					first.Properties().ApplyFontNameWithUnderline(second.Properties().GetFontName(), second.Properties().GetUnderlineKind());
				if ((second.IsAttributeSet(aui.FormatFlag.FontSize)) && (!first.IsAttributeSet(aui.FormatFlag.FontSize)))
					first.Properties().SetFontSize(second.Properties().GetFontSizeRounded());
				if ((second.IsAttributeSet(aui.FormatFlag.FontColor)) && (!first.IsAttributeSet(aui.FormatFlag.FontColor)))
				{
					// Font colour is the only font value here whose flag is set explicitly after
					// the copy, so a later rule cannot replace it.
					first.Properties().nek.CopyFrom(second.Properties().nek);
					first.SetAttribute(aui.FormatFlag.FontColor);
				}
				if ((second.IsAttributeSet(aui.FormatFlag.FontBold)) && (!first.IsAttributeSet(aui.FormatFlag.FontBold)))
					first.Properties().SetBold(second.Properties().IsBold());
				if ((second.IsAttributeSet(aui.FormatFlag.FontItalic)) && (!first.IsAttributeSet(aui.FormatFlag.FontItalic)))
					first.Properties().SetItalic(second.Properties().IsItalic());
				if ((second.IsAttributeSet(aui.FormatFlag.FontUnderline)) && (!first.IsAttributeSet(aui.FormatFlag.FontUnderline)))
					first.Properties().SetNumberFormat(second.Properties().GetNumberFormat());
				if ((second.IsAttributeSet(aui.FormatFlag.FontScript)) && (!first.IsAttributeSet(aui.FormatFlag.FontScript)))
					first.Properties().SetUnderlineKind(second.Properties().GetUnderlineKind());
				if ((second.IsAttributeSet(aui.FormatFlag.FontStrikeout)) && (!first.IsAttributeSet(aui.FormatFlag.FontStrikeout)))
					first.Properties().SetDefaultWrap(second.Properties().IsDefaultWrap());
			}
			//border properties
			if(second.IsAttributeSet(aui.FormatFlag.Borders))
			{
				// Border edges follow the same gap-filling rule: an edge already flagged on first
				// is never replaced by a later rule.
				if ((second.IsAttributeSet(aui.FormatFlag.LeftBorder)) && (!first.IsAttributeSet(aui.FormatFlag.LeftBorder)))
				{
					first.Borders().GetSlot(atl.BorderEdge.Left).CopyFrom(second.Borders().GetSlot(atl.BorderEdge.Left));
					first.SetAttribute(aui.FormatFlag.LeftBorder);
				}
				if ((second.IsAttributeSet(aui.FormatFlag.RightBorder)) && (!first.IsAttributeSet(aui.FormatFlag.RightBorder)))
				{
					first.Borders().GetSlot(atl.BorderEdge.Right).CopyFrom(second.Borders().GetSlot(atl.BorderEdge.Right));
					first.SetAttribute(aui.FormatFlag.RightBorder);
				}
				if ((second.IsAttributeSet(aui.FormatFlag.TopBorder)) && (!first.IsAttributeSet(aui.FormatFlag.TopBorder)))
				{
					first.Borders().GetSlot(atl.BorderEdge.Top).CopyFrom(second.Borders().GetSlot(atl.BorderEdge.Top));
					first.SetAttribute(aui.FormatFlag.TopBorder);
				}
				if ((second.IsAttributeSet(aui.FormatFlag.BottomBorder)) && (!first.IsAttributeSet(aui.FormatFlag.BottomBorder)))
				{
					first.Borders().GetSlot(atl.BorderEdge.Bottom).CopyFrom(second.Borders().GetSlot(atl.BorderEdge.Bottom));
					first.SetAttribute(aui.FormatFlag.BottomBorder);
				}
				if ((second.IsAttributeSet(aui.FormatFlag.DiagonalUpBorder)) && (!first.IsAttributeSet(aui.FormatFlag.DiagonalUpBorder)))
				{
					first.Borders().GetSlot(atl.BorderEdge.DiagonalUp).CopyFrom(second.Borders().GetSlot(atl.BorderEdge.DiagonalUp));
					first.SetAttribute(aui.FormatFlag.DiagonalUpBorder);
				}
				if ((second.IsAttributeSet(aui.FormatFlag.DiagonalDownBorder)) && (!first.IsAttributeSet(aui.FormatFlag.DiagonalDownBorder)))
				{
					first.Borders().GetSlot(atl.BorderEdge.DiagonalDown).CopyFrom(second.Borders().GetSlot(atl.BorderEdge.DiagonalDown));
					first.SetAttribute(aui.FormatFlag.DiagonalDownBorder);
				}
			}
			//fill properties
			if(second.IsAttributeSet(aui.FormatFlag.Fill))
			{
				// The pattern is only taken if first has no FillPattern flag; it is read by the
				// foreground test below either way.
				if ((second.IsAttributeSet(aui.FormatFlag.FillPattern)) && (!first.IsAttributeSet(aui.FormatFlag.FillPattern)))
					first.SetFillPattern(second.FillPattern());
				if ((second.IsAttributeSet(aui.FormatFlag.BackgroundColor)) && (!first.IsAttributeSet(aui.FormatFlag.BackgroundColor)))
				{
					first.BackgroundValue.CopyFrom(second.BackgroundValue);
					first.SetAttribute(aui.FormatFlag.BackgroundColor);
				}
				// Which flag guards the foreground depends on the path. With first's pattern None
				// or Solid, the value goes to the background and is skipped if first already has a
				// BackgroundColor. Otherwise it goes to the foreground and is skipped if first
				// already has a ForegroundColor.
				if (second.IsAttributeSet(aui.FormatFlag.ForegroundColor))
				{
					if ((first.FillPattern() == bty.BorderStyle2.None) || (first.FillPattern() == bty.BorderStyle2.Solid))
					{
						if (!first.IsAttributeSet(aui.FormatFlag.BackgroundColor))
						{
							// Theme mode is cleared only on this Solid path, so an explicit
							// background written here is not overridden by theme colours already
							// on first.
							first.SetUsesThemeColors(false);
							first.SetFillPattern(bty.BorderStyle2.Solid);
							first.BackgroundValue.CopyFrom(second.ForegroundValue);
							first.SetAttribute(aui.FormatFlag.BackgroundColor);
						}
					}
					else
					{
						if (!first.IsAttributeSet(aui.FormatFlag.ForegroundColor))
						{
							first.ForegroundValue.CopyFrom(second.ForegroundValue);
							first.SetAttribute(aui.FormatFlag.ForegroundColor);
						}
					}
				}
			}
			//theme color properties
			if (second.UsesThemeColors())
			{
				// Unlike the rest of this method, theme data always overwrites: a later rule that
				// uses theme colours replaces tint, colour kind and both colours even if an
				// earlier rule already set them.
				first.SetUsesThemeColors(true);
				first.SetThemeTint(second.GetThemeTint());
				first.SetThemeColorKind(second.GetThemeColorKind());
				first.SetBackgroundColor(second.BackgroundColor());
				first.SetAttribute(aui.FormatFlag.BackgroundColor);
				first.SetForegroundColor(second.ForegroundColor());
				first.SetAttribute(aui.FormatFlag.ForegroundColor);
			}
			// Alignment, rotation, indent and number format go back to the gap-filling rule.
			if ((second.IsAttributeSet(aui.FormatFlag.HorizontalAlignment)) && (!first.IsAttributeSet(aui.FormatFlag.HorizontalAlignment)))
				first.SetHorizontalAlignment(second.HorizontalAlignment());
			if ((second.IsAttributeSet(aui.FormatFlag.Rotation)) && (!first.IsAttributeSet(aui.FormatFlag.Rotation)))
				first.SetRotationAngle(second.RotationAngle());
			if ((second.IsAttributeSet(aui.FormatFlag.Indent)) && (!first.IsAttributeSet(aui.FormatFlag.Indent)))
				first.SetIndentLevel(second.IndentLevel());
			if ((second.IsAttributeSet(aui.FormatFlag.NumberFormat)) && (!first.IsAttributeSet(aui.FormatFlag.NumberFormat)))
			{
				first.SetNumberFormat(second.NumberFormat());
				first.SetNumberFormatId(second.NumberFormatIndex());
			}
		}
		/// <summary>
		/// Mixed merge: font values other than colour, and the background colour, only fill gaps in
		/// first. Borders, fill pattern, foreground, theme data, alignment, rotation, indent and
		/// number format overwrite. highestPriorityConditionKeyframe is read only in the
		/// font-colour test.
		/// </summary>
		internal static void ApplyGuardedProperties(Formatting3.CellStyle first, Formatting3.CellStyle second, Formatting3.CellStyle highestPriorityConditionKeyframe)
		{
			//font properties
			if (second.IsAttributeSet(aui.FormatFlag.Font))
			{
				// Font name and size are taken only when first lacks them.
				if ((second.IsAttributeSet(aui.FormatFlag.FontName)) && (!first.IsAttributeSet(aui.FormatFlag.FontName)))
					first.Properties().ApplyFontNameWithUnderline(second.Properties().GetFontName(), second.Properties().GetUnderlineKind());
				if ((second.IsAttributeSet(aui.FormatFlag.FontSize)) && (!first.IsAttributeSet(aui.FormatFlag.FontSize)))
					first.Properties().SetFontSize(second.Properties().GetFontSizeRounded());
				// Font color is not guarded by first's FontColor flag. It is written when first
				// has no raw properties, or when IsEquivalentTo holds between first's color and the color of
				// highestPriorityConditionKeyframe. In that second case
				// highestPriorityConditionKeyframe must not be null.
				if ((second.IsAttributeSet(aui.FormatFlag.FontColor)))
					if ((first.GetPropertiesRaw() == null) || (first.GetPropertiesRaw().nek.IsEquivalentTo(highestPriorityConditionKeyframe.Properties().nek)))
						{
						// Writes second's nek over first's and flags FontColor; Properties() is
						// used here while the test above used GetPropertiesRaw(), which may be
						// null.
						first.Properties().nek.CopyFrom(second.Properties().nek);
						first.SetAttribute(aui.FormatFlag.FontColor);
						}
				// Remaining font values return to the gap-filling rule.
				if ((second.IsAttributeSet(aui.FormatFlag.FontBold)) && (!first.IsAttributeSet(aui.FormatFlag.FontBold)))
					first.Properties().SetBold(second.Properties().IsBold());
				if ((second.IsAttributeSet(aui.FormatFlag.FontItalic)) && (!first.IsAttributeSet(aui.FormatFlag.FontItalic)))
					first.Properties().SetItalic(second.Properties().IsItalic());
				if ((second.IsAttributeSet(aui.FormatFlag.FontUnderline)) && (!first.IsAttributeSet(aui.FormatFlag.FontUnderline)))
					first.Properties().SetNumberFormat(second.Properties().GetNumberFormat());
				if ((second.IsAttributeSet(aui.FormatFlag.FontScript)) && (!first.IsAttributeSet(aui.FormatFlag.FontScript)))
					first.Properties().SetUnderlineKind(second.Properties().GetUnderlineKind());
				if ((second.IsAttributeSet(aui.FormatFlag.FontStrikeout)) && (!first.IsAttributeSet(aui.FormatFlag.FontStrikeout)))
					first.Properties().SetDefaultWrap(second.Properties().IsDefaultWrap());
			}
			//border properties
			if(second.IsAttributeSet(aui.FormatFlag.Borders))
			{
				// Border edges overwrite first's edges whenever second flags them, whatever first
				// already has.
				if (second.IsAttributeSet(aui.FormatFlag.LeftBorder))
				{
					first.Borders().GetSlot(atl.BorderEdge.Left).CopyFrom(second.Borders().GetSlot(atl.BorderEdge.Left));
					first.SetAttribute(aui.FormatFlag.LeftBorder);
				}
				if (second.IsAttributeSet(aui.FormatFlag.RightBorder))
				{
					first.Borders().GetSlot(atl.BorderEdge.Right).CopyFrom(second.Borders().GetSlot(atl.BorderEdge.Right));
					first.SetAttribute(aui.FormatFlag.RightBorder);
				}
				if (second.IsAttributeSet(aui.FormatFlag.TopBorder))
				{
					first.Borders().GetSlot(atl.BorderEdge.Top).CopyFrom(second.Borders().GetSlot(atl.BorderEdge.Top));
					first.SetAttribute(aui.FormatFlag.TopBorder);
				}
				if (second.IsAttributeSet(aui.FormatFlag.BottomBorder))
				{
					first.Borders().GetSlot(atl.BorderEdge.Bottom).CopyFrom(second.Borders().GetSlot(atl.BorderEdge.Bottom));
					first.SetAttribute(aui.FormatFlag.BottomBorder);
				}
				if (second.IsAttributeSet(aui.FormatFlag.DiagonalUpBorder))
				{
					first.Borders().GetSlot(atl.BorderEdge.DiagonalUp).CopyFrom(second.Borders().GetSlot(atl.BorderEdge.DiagonalUp));
					first.SetAttribute(aui.FormatFlag.DiagonalUpBorder);
				}
				if (second.IsAttributeSet(aui.FormatFlag.DiagonalDownBorder))
				{
					first.Borders().GetSlot(atl.BorderEdge.DiagonalDown).CopyFrom(second.Borders().GetSlot(atl.BorderEdge.DiagonalDown));
					first.SetAttribute(aui.FormatFlag.DiagonalDownBorder);
				}
			}
			//fill properties
			if(second.IsAttributeSet(aui.FormatFlag.Fill))
			{
				// The pattern overwrites unconditionally, so the foreground test below always sees
				// second's pattern when second has one.
				if (second.IsAttributeSet(aui.FormatFlag.FillPattern))
					first.SetFillPattern(second.FillPattern());
				// Background only fills a gap. Example: first has pattern None and no background,
				// and second flags a background and a foreground. This step copies second's
				// background, then the foreground step replaces it with second's foreground on a
				// Solid fill.
				if ((second.IsAttributeSet(aui.FormatFlag.BackgroundColor)) && (!first.IsAttributeSet(aui.FormatFlag.BackgroundColor)))
				{
					first.BackgroundValue.CopyFrom(second.BackgroundValue);
					first.SetAttribute(aui.FormatFlag.BackgroundColor);
				}
				// No gap check here: the foreground is always written, either as a Solid
				// background (with theme mode cleared) or as the foreground.
				if (second.IsAttributeSet(aui.FormatFlag.ForegroundColor))
				{
					if ((first.FillPattern() == bty.BorderStyle2.None) || (first.FillPattern() == bty.BorderStyle2.Solid))
					{
						first.SetUsesThemeColors(false);
						first.SetFillPattern(bty.BorderStyle2.Solid);
						first.BackgroundValue.CopyFrom(second.ForegroundValue);
						first.SetAttribute(aui.FormatFlag.BackgroundColor);
					}
					else
					{
						first.ForegroundValue.CopyFrom(second.ForegroundValue);
						first.SetAttribute(aui.FormatFlag.ForegroundColor);
					}
				}
			}
			//theme color properties
			if (second.UsesThemeColors())
			{
				// Theme data from second always overwrites, as in the other merge methods that
				// handle it.
				first.SetUsesThemeColors(true);
				first.SetThemeTint(second.GetThemeTint());
				first.SetThemeColorKind(second.GetThemeColorKind());
				first.SetBackgroundColor(second.BackgroundColor());
				first.SetAttribute(aui.FormatFlag.BackgroundColor);
				first.SetForegroundColor(second.ForegroundColor());
				first.SetAttribute(aui.FormatFlag.ForegroundColor);
			}
			// Alignment, rotation, indent and number format overwrite first whenever second flags
			// them.
			if (second.IsAttributeSet(aui.FormatFlag.HorizontalAlignment))
				first.SetHorizontalAlignment(second.HorizontalAlignment());
			if (second.IsAttributeSet(aui.FormatFlag.Rotation))
				first.SetRotationAngle(second.RotationAngle());
			if (second.IsAttributeSet(aui.FormatFlag.Indent))
				first.SetIndentLevel(second.IndentLevel());
			if (second.IsAttributeSet(aui.FormatFlag.NumberFormat))
			{
				first.SetNumberFormat(second.NumberFormat());
				first.SetNumberFormatId(second.NumberFormatIndex());
			}
		}
		/// <summary>
		/// Copies font and fill properties like ApplyAllProperties, without theme handling. Each
		/// border edge is taken only when a matching display option allows it. Every edge it writes
		/// is also recorded in keyframesToBeTeleported, keyed by BorderEdge with forceTeleport as
		/// the value. The Hashtable must not be null whenever an edge is written. Alignment,
		/// rotation, indent and number format are not copied here.
		/// </summary>
		internal static void ApplyPropertiesByFlags(Formatting3.CellStyle first, Formatting3.CellStyle second, Options.DisplayOptions2 masterSimulationFlags, jg.BoneId forceTeleport, System.Collections.Hashtable keyframesToBeTeleported)
		{ 
			//font properties
			if (second.IsAttributeSet(aui.FormatFlag.Font))
			{
				// Font values overwrite first whenever second flags them.
				if (second.IsAttributeSet(aui.FormatFlag.FontName))
					first.Properties().ApplyFontNameWithUnderline(second.Properties().GetFontName(), second.Properties().GetUnderlineKind());
				if (second.IsAttributeSet(aui.FormatFlag.FontSize))
					first.Properties().SetFontSize(second.Properties().GetFontSizeRounded());
				if (second.IsAttributeSet(aui.FormatFlag.FontColor))
				{
					first.Properties().nek.CopyFrom(second.Properties().nek);
					first.SetAttribute(aui.FormatFlag.FontColor);
				}
				if (second.IsAttributeSet(aui.FormatFlag.FontBold))
					first.Properties().SetBold(second.Properties().IsBold());
				if (second.IsAttributeSet(aui.FormatFlag.FontItalic))
					first.Properties().SetItalic(second.Properties().IsItalic());
				if (second.IsAttributeSet(aui.FormatFlag.FontUnderline))
					first.Properties().SetNumberFormat(second.Properties().GetNumberFormat());
				if (second.IsAttributeSet(aui.FormatFlag.FontScript))
					first.Properties().SetUnderlineKind(second.Properties().GetUnderlineKind());
				if (second.IsAttributeSet(aui.FormatFlag.FontStrikeout))
					first.Properties().SetDefaultWrap(second.Properties().IsDefaultWrap());
			}
			//border properties
			if(second.IsAttributeSet(aui.FormatFlag.Borders))
			{
				// Edge gating: Left goes with ShowRowHeaders, Right with ShowColumnHeaders, Top
				// with ShowRowTotals and Bottom with ShowColumnTotals; an edge whose option is off
				// is left for the outer and inner fallbacks below.
				if ((second.IsAttributeSet(aui.FormatFlag.LeftBorder)) && (masterSimulationFlags.ShowRowHeaders))
				{
					first.Borders().GetSlot(atl.BorderEdge.Left).CopyFrom(second.Borders().GetSlot(atl.BorderEdge.Left));
					// The value is stored as a boxed int, the same type ApplyPropertiesByIndex
					// stores; a later write for the same edge replaces the earlier entry.
					keyframesToBeTeleported[atl.BorderEdge.Left] = (int)forceTeleport;
					first.SetAttribute(aui.FormatFlag.LeftBorder);
				}
				if ((second.IsAttributeSet(aui.FormatFlag.RightBorder)) && (masterSimulationFlags.ShowColumnHeaders))
				{
					first.Borders().GetSlot(atl.BorderEdge.Right).CopyFrom(second.Borders().GetSlot(atl.BorderEdge.Right));
					keyframesToBeTeleported[atl.BorderEdge.Right] = (int)forceTeleport;
					first.SetAttribute(aui.FormatFlag.RightBorder);
				}
				if ((second.IsAttributeSet(aui.FormatFlag.TopBorder)) && (masterSimulationFlags.ShowRowTotals))
				{
					first.Borders().GetSlot(atl.BorderEdge.Top).CopyFrom(second.Borders().GetSlot(atl.BorderEdge.Top));
					keyframesToBeTeleported[atl.BorderEdge.Top] = (int)forceTeleport;
					first.SetAttribute(aui.FormatFlag.TopBorder);
				}
				if ((second.IsAttributeSet(aui.FormatFlag.BottomBorder)) && (masterSimulationFlags.ShowColumnTotals))
				{
					first.Borders().GetSlot(atl.BorderEdge.Bottom).CopyFrom(second.Borders().GetSlot(atl.BorderEdge.Bottom));
					keyframesToBeTeleported[atl.BorderEdge.Bottom] = (int)forceTeleport;
					first.SetAttribute(aui.FormatFlag.BottomBorder);
				}
				// Fallback for Top and Bottom. The outer edge is used only when the matching
				// totals option is off, so an edge is written by its own slot or by this fallback,
				// not both. Example: ShowRowTotals false and AutoFit true with an outer edge
				// present, so Top gets the outer edge and is recorded.
				if (second.Borders().GetOuterEdge() != null)
				{
					if ((masterSimulationFlags.AutoFit) && (!masterSimulationFlags.ShowRowTotals))
					{
						first.Borders().GetSlot(atl.BorderEdge.Top).CopyFrom(second.Borders().GetOuterEdge());
						keyframesToBeTeleported[atl.BorderEdge.Top] = (int)forceTeleport;
						first.SetAttribute(aui.FormatFlag.TopBorder);
					}
					if ((masterSimulationFlags.Compact) && (!masterSimulationFlags.ShowColumnTotals))
					{
						first.Borders().GetSlot(atl.BorderEdge.Bottom).CopyFrom(second.Borders().GetOuterEdge());
						keyframesToBeTeleported[atl.BorderEdge.Bottom] = (int)forceTeleport;
						first.SetAttribute(aui.FormatFlag.BottomBorder);
					}
				}
				// Fallback for Left and Right: the inner edge is used when Outline or ShowEmpty is
				// on and the matching header option is off, the complement of the gates above.
				if (second.Borders().GetInnerEdge() != null)
				{
					if ((masterSimulationFlags.Outline) && (!masterSimulationFlags.ShowRowHeaders))
					{
						first.Borders().GetSlot(atl.BorderEdge.Left).CopyFrom(second.Borders().GetInnerEdge());
						keyframesToBeTeleported[atl.BorderEdge.Left] = (int)forceTeleport;
						first.SetAttribute(aui.FormatFlag.LeftBorder);
					}
					if ((masterSimulationFlags.ShowEmpty) && (!masterSimulationFlags.ShowColumnHeaders))
					{
						first.Borders().GetSlot(atl.BorderEdge.Right).CopyFrom(second.Borders().GetInnerEdge());
						keyframesToBeTeleported[atl.BorderEdge.Right] = (int)forceTeleport;
						first.SetAttribute(aui.FormatFlag.RightBorder);
					}
				}
			}
			//fill properties
			if(second.IsAttributeSet(aui.FormatFlag.Fill))
			{
				// Fill is merged as in ApplyOverrideProperties, without presence tests and without
				// touching theme mode.
				if (second.IsAttributeSet(aui.FormatFlag.FillPattern))
					first.SetFillPattern(second.FillPattern());
				if (second.IsAttributeSet(aui.FormatFlag.BackgroundColor))
				{
					first.BackgroundValue.CopyFrom(second.BackgroundValue);
					first.SetAttribute(aui.FormatFlag.BackgroundColor);
				}
				// A None or Solid pattern on first sends second's foreground into a Solid
				// background; any other pattern keeps it as foreground.
				if (second.IsAttributeSet(aui.FormatFlag.ForegroundColor))
				{
					if ((first.FillPattern() == bty.BorderStyle2.None) || (first.FillPattern() == bty.BorderStyle2.Solid))
					{
						first.SetFillPattern(bty.BorderStyle2.Solid);
						first.BackgroundValue.CopyFrom(second.ForegroundValue);
						first.SetAttribute(aui.FormatFlag.BackgroundColor);
					}
					else
					{
						first.ForegroundValue.CopyFrom(second.ForegroundValue);
						first.SetAttribute(aui.FormatFlag.ForegroundColor);
					}
				}
			}
		}
		/// <summary>
		/// Same edge gating, fallbacks and recording as ApplyPropertiesByFlags, but the value
		/// stored per edge is a plain int supplied by the caller. This variant also copies
		/// alignment, rotation and indent, though not the number format.
		/// </summary>
		internal static void ApplyPropertiesByIndex(Formatting3.CellStyle first, Formatting3.CellStyle second, Options.DisplayOptions2 masterSimulationFlags, int forceTeleport, System.Collections.Hashtable keyframesToBeTeleported)
		{ 
			//font properties
			if (second.IsAttributeSet(aui.FormatFlag.Font))
			{
				if (second.IsAttributeSet(aui.FormatFlag.FontName))
					first.Properties().ApplyFontNameWithUnderline(second.Properties().GetFontName(), second.Properties().GetUnderlineKind());
				if (second.IsAttributeSet(aui.FormatFlag.FontSize))
					first.Properties().SetFontSize(second.Properties().GetFontSizeRounded());
				if (second.IsAttributeSet(aui.FormatFlag.FontColor))
				{
					first.Properties().nek.CopyFrom(second.Properties().nek);
					first.SetAttribute(aui.FormatFlag.FontColor);
				}
				if (second.IsAttributeSet(aui.FormatFlag.FontBold))
					first.Properties().SetBold(second.Properties().IsBold());
				if (second.IsAttributeSet(aui.FormatFlag.FontItalic))
					first.Properties().SetItalic(second.Properties().IsItalic());
				if (second.IsAttributeSet(aui.FormatFlag.FontUnderline))
					first.Properties().SetNumberFormat(second.Properties().GetNumberFormat());
				if (second.IsAttributeSet(aui.FormatFlag.FontScript))
					first.Properties().SetUnderlineKind(second.Properties().GetUnderlineKind());
				if (second.IsAttributeSet(aui.FormatFlag.FontStrikeout))
					first.Properties().SetDefaultWrap(second.Properties().IsDefaultWrap());
			}
			//border properties
			if(second.IsAttributeSet(aui.FormatFlag.Borders))
			{
				// Same option-to-edge pairing as ApplyPropertiesByFlags: row headers to Left,
				// column headers to Right, row totals to Top, column totals to Bottom.
				if ((second.IsAttributeSet(aui.FormatFlag.LeftBorder)) && (masterSimulationFlags.ShowRowHeaders))
				{
					first.Borders().GetSlot(atl.BorderEdge.Left).CopyFrom(second.Borders().GetSlot(atl.BorderEdge.Left));
					keyframesToBeTeleported[atl.BorderEdge.Left] = forceTeleport;
					first.SetAttribute(aui.FormatFlag.LeftBorder);
				}
				if ((second.IsAttributeSet(aui.FormatFlag.RightBorder)) && (masterSimulationFlags.ShowColumnHeaders))
				{
					first.Borders().GetSlot(atl.BorderEdge.Right).CopyFrom(second.Borders().GetSlot(atl.BorderEdge.Right));
					keyframesToBeTeleported[atl.BorderEdge.Right] = forceTeleport;
					first.SetAttribute(aui.FormatFlag.RightBorder);
				}
				if ((second.IsAttributeSet(aui.FormatFlag.TopBorder)) && (masterSimulationFlags.ShowRowTotals))
				{
					first.Borders().GetSlot(atl.BorderEdge.Top).CopyFrom(second.Borders().GetSlot(atl.BorderEdge.Top));
					keyframesToBeTeleported[atl.BorderEdge.Top] = forceTeleport;
					first.SetAttribute(aui.FormatFlag.TopBorder);
				}
				if ((second.IsAttributeSet(aui.FormatFlag.BottomBorder)) && (masterSimulationFlags.ShowColumnTotals))
				{
					first.Borders().GetSlot(atl.BorderEdge.Bottom).CopyFrom(second.Borders().GetSlot(atl.BorderEdge.Bottom));
					keyframesToBeTeleported[atl.BorderEdge.Bottom] = forceTeleport;
					first.SetAttribute(aui.FormatFlag.BottomBorder);
				}
				// The outer edge fills Top or Bottom only where the matching totals option is off
				// and AutoFit or Compact is on.
				if (second.Borders().GetOuterEdge() != null)
				{
					if ((masterSimulationFlags.AutoFit) && (!masterSimulationFlags.ShowRowTotals))
					{
						first.Borders().GetSlot(atl.BorderEdge.Top).CopyFrom(second.Borders().GetOuterEdge());
						keyframesToBeTeleported[atl.BorderEdge.Top] = forceTeleport;
						first.SetAttribute(aui.FormatFlag.TopBorder);
					}
					if ((masterSimulationFlags.Compact) && (!masterSimulationFlags.ShowColumnTotals))
					{
						first.Borders().GetSlot(atl.BorderEdge.Bottom).CopyFrom(second.Borders().GetOuterEdge());
						keyframesToBeTeleported[atl.BorderEdge.Bottom] = forceTeleport;
						first.SetAttribute(aui.FormatFlag.BottomBorder);
					}
				}
				// The inner edge fills Left or Right only where the matching header option is off
				// and Outline or ShowEmpty is on.
				if (second.Borders().GetInnerEdge() != null)
				{
					if ((masterSimulationFlags.Outline) && (!masterSimulationFlags.ShowRowHeaders))
					{
						first.Borders().GetSlot(atl.BorderEdge.Left).CopyFrom(second.Borders().GetInnerEdge());
						keyframesToBeTeleported[atl.BorderEdge.Left] = forceTeleport;
						first.SetAttribute(aui.FormatFlag.LeftBorder);
					}
					if ((masterSimulationFlags.ShowEmpty) && (!masterSimulationFlags.ShowColumnHeaders))
					{   
						first.Borders().GetSlot(atl.BorderEdge.Right).CopyFrom(second.Borders().GetInnerEdge());
						keyframesToBeTeleported[atl.BorderEdge.Right] = forceTeleport;
						first.SetAttribute(aui.FormatFlag.RightBorder);
					}
				}
			}
			//fill properties
			if(second.IsAttributeSet(aui.FormatFlag.Fill))
			{
				// Fill handling overwrites first, with the foreground routed to a Solid background
				// when first's pattern is None or Solid.
				if (second.IsAttributeSet(aui.FormatFlag.FillPattern))
					first.SetFillPattern(second.FillPattern());
				if (second.IsAttributeSet(aui.FormatFlag.BackgroundColor))
				{
					first.BackgroundValue.CopyFrom(second.BackgroundValue);
					first.SetAttribute(aui.FormatFlag.BackgroundColor);
				}
				if (second.IsAttributeSet(aui.FormatFlag.ForegroundColor))
				{
					if ((first.FillPattern() == bty.BorderStyle2.None) || (first.FillPattern() == bty.BorderStyle2.Solid))
					{
						first.SetFillPattern(bty.BorderStyle2.Solid);
						first.BackgroundValue.CopyFrom(second.ForegroundValue);
						first.SetAttribute(aui.FormatFlag.BackgroundColor);
					}
					else
					{
						first.ForegroundValue.CopyFrom(second.ForegroundValue);
						first.SetAttribute(aui.FormatFlag.ForegroundColor);
					}
				}
			}
			// These three overwrite first when second flags them; no number format copy follows.
			if (second.IsAttributeSet(aui.FormatFlag.HorizontalAlignment))
				first.SetHorizontalAlignment(second.HorizontalAlignment());
			if (second.IsAttributeSet(aui.FormatFlag.Rotation))
				first.SetRotationAngle(second.RotationAngle());
			if (second.IsAttributeSet(aui.FormatFlag.Indent))
				first.SetIndentLevel(second.IndentLevel());
		}
              
		//returns the first region whose rectangles contain the cell
		internal static Clipping.ClipRegion FindContainingRegion(Spreadsheet3.Sheet amiAnimatedTemplate, Evaluation2.Cell theMonitorCondition)
		{
			// Only the first match is returned, so when regions overlap, the order of the
			// collection from EnsureCharts decides which one wins.
			App.Grid2.RowCollection mKeyframeScene = null;
			int key;
			Clipping.ClipRegion mKeyframe = null;
			int i;
			Geometry3.Extent mConditionPiece;

			// A null cell has no position to test, so no region is reported.
			if(theMonitorCondition == null)
				return null;
			
			mKeyframeScene = amiAnimatedTemplate.EnsureCharts();
			for(key = 0; key < mKeyframeScene.Count; key++)
			{
				mKeyframe = mKeyframeScene.GetEntry(key);
				for(i = 0; i < mKeyframe.Rects.Count; i++)
				{
					mConditionPiece = (Geometry3.Extent)mKeyframe.Rects[i];
					// Both row and column bounds are inclusive. Example: a rectangle with rows 2
					// to 5 and columns 1 to 3 matches the cell at row 5, column 3 but not row 6,
					// column 3.
					if( (mConditionPiece.RowStart <= theMonitorCondition.GetRow())&&
						(mConditionPiece.RowEnd >= theMonitorCondition.GetRow()))
					{
						if( (mConditionPiece.ColumnStart <= theMonitorCondition.GetColumn())&&
							(mConditionPiece.ColumnEnd >= theMonitorCondition.GetColumn()))
						{
							return mKeyframe;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns a new list sorted by ascending GetStyleIndex; the input list is not changed.
		/// Every element must be a CellValue or the cast throws.
		/// </summary>
		internal static System.Collections.ArrayList SortByPriority(System.Collections.ArrayList aUnsortedMonitors)
		{
			System.Collections.ArrayList aSortedMonitors = new System.Collections.ArrayList();
			int i;
			App.Spreadsheet2.CellValue tempCondition;
			//insertion sort by priority
			bool setFlag;
			int j;
			
			// Each element is inserted before the first sorted element with a strictly greater
			// index, so equal indices keep their input order. Example: indices 3, 1, 3, 2 become
			// 1, 2, 3, 3, with the two 3s in their original order. The cost grows with the square
			// of the count.
			for(i = 0; i < aUnsortedMonitors.Count; i++)
			{
				tempCondition = (App.Spreadsheet2.CellValue)aUnsortedMonitors[i];
				setFlag = false;
				for(j = 0; j < aSortedMonitors.Count; j++)
				{
					if( ((App.Spreadsheet2.CellValue)aSortedMonitors[j]).GetStyleIndex() > tempCondition.GetStyleIndex() )
					{
						aSortedMonitors.Insert(j,tempCondition);
						setFlag = true;
						break;
					}
				}
				if(!setFlag)
					aSortedMonitors.Add(tempCondition);
			}
			return aSortedMonitors;
		}
	
		/// <summary>
		/// Returns null when a rule cancels evaluation. Otherwise it returns a MergeResult with the
		/// accumulated rule style, or null if no style rule matched, plus a Hashtable of renderer
		/// or token results. Evaluation stops at the first rule with GetIsEnabled true that yields
		/// a result.
		/// </summary>
		private static xi.MergeResult CollectMatchingRules(Spreadsheet3.Sheet amiAnimatedTemplate, Evaluation2.Cell theMonitorCondition)
		{
			EngineRouter.EngineWrapper myFrameLink;

			Formatting3.CellStyle highestPriorityConditionKeyframe = null;
			System.Collections.Hashtable allConditionKeyframeStates = null;
			System.Collections.ArrayList allSubMonitorList = null;
			int i;
			App.Spreadsheet2.CellValue currentCondition;
			Clipping.ClipRegion currentConditionScene;
			int j;
			Geometry3.Extent currentConditionPiece;
			object alternateCondition;
			App.Charting6.RendererBase alternateConditionPiece;

			if (theMonitorCondition == null)
				return null;

			App.Grid2.RowCollection mKeyframeScene = amiAnimatedTemplate.EnsureCharts();
			// Automatic recalculation is switched on for the book's calculation engine before any
			// rule formula is evaluated; the setting is not restored afterwards.
			myFrameLink = amiAnimatedTemplate.Book().GetCalculationEngine();
			myFrameLink.SetAutoRecalc(true);

			allConditionKeyframeStates = new System.Collections.Hashtable(); 

			//collect the rules of every region that contains the cell
			allSubMonitorList = new System.Collections.ArrayList();
			// Every region holding the cell contributes all its rules. The break after the first
			// matching rectangle keeps a region with several matching rectangles from adding its
			// rules more than once.
			for(i=0;i<mKeyframeScene.Count;i++)
			{
				currentConditionScene = mKeyframeScene.GetEntry(i);
				for(j = 0; j<currentConditionScene.Rects.Count; j++)
				{
					currentConditionPiece = (Geometry3.Extent)currentConditionScene.Rects[j];
					if( (currentConditionPiece.RowStart <= theMonitorCondition.GetRow())&&
						(currentConditionPiece.RowEnd >= theMonitorCondition.GetRow()))
						if( (currentConditionPiece.ColumnStart <= theMonitorCondition.GetColumn())&&
							(currentConditionPiece.ColumnEnd >= theMonitorCondition.GetColumn()))
							{
								allSubMonitorList.AddRange(currentConditionScene.Items());
								break;
							}
				}
			}
			if(allSubMonitorList.Count > 0)
			{
				// Sorting by style index decides precedence. ApplyMissingProperties lets the first
				// style rule in this order keep each property, and the early returns below stop at
				// the first enabled rule.
				allSubMonitorList = SortByPriority(allSubMonitorList);

				for(i = 0; i < allSubMonitorList.Count;i++)
				{
					currentCondition = ((App.Spreadsheet2.CellValue)(allSubMonitorList[i]));
					currentConditionScene = currentCondition.Location;
					// If the rule's own Location has no rectangle holding the cell, the loop
					// leaves the last rectangle it read, or this default when there are no
					// rectangles, and that value is passed on to EvaluateRule.
					currentConditionPiece = default(Geometry3.Extent); 
					for(j = 0; j<currentConditionScene.Rects.Count; j++)
					{
						currentConditionPiece = (Geometry3.Extent)currentConditionScene.Rects[j];
						if( (currentConditionPiece.RowStart <= theMonitorCondition.GetRow())&&
							(currentConditionPiece.RowEnd >= theMonitorCondition.GetRow()))
							if( (currentConditionPiece.ColumnStart <= theMonitorCondition.GetColumn())&&
								(currentConditionPiece.ColumnEnd >= theMonitorCondition.GetColumn()))
								break;
					}
					bool haveToCancel = false;
					alternateCondition = EvaluateRule(amiAnimatedTemplate, theMonitorCondition, currentCondition, myFrameLink, currentConditionPiece, out haveToCancel);
					// Cancels everything when an enabled rule returns no result while
					// hitCurrentKey is true. In EvaluateRule that happens only when a formula came
					// out true but the rule's Tokens is null.
					if((alternateCondition == null) && (currentCondition.GetIsEnabled() == true) && (haveToCancel == true))
						return null;
					if(alternateCondition != null)
					{
						bool isFLink;
						// Style results are merged into one accumulated style created on first
						// use, so earlier rules keep the properties they set.
						if((isFLink = alternateCondition is Formatting3.CellStyle) == true)
						{
							if(highestPriorityConditionKeyframe == null)
								highestPriorityConditionKeyframe = new Formatting3.CellStyle(amiAnimatedTemplate.Book());
							ApplyMissingProperties(highestPriorityConditionKeyframe, (Formatting3.CellStyle)alternateCondition);
						}
						// When GetIsEnabled is true, processing stops at this rule. A style result
						// returns the accumulated style alone; any other result returns the
						// Hashtable with this result added under its ToString key, plus earlier
						// renderer entries.
						if(currentCondition.GetIsEnabled() == true)
						{
							if (isFLink)
								return new xi.MergeResult(highestPriorityConditionKeyframe, null, null);
							if (!allConditionKeyframeStates.ContainsKey(alternateCondition.ToString()))
								allConditionKeyframeStates[alternateCondition.ToString()] = alternateCondition;
							return new xi.MergeResult(null, allConditionKeyframeStates, null);
						}
						// Renderer results are stored by kind under atbh keys, and each store is
						// guarded by a Contains check on an atbh key. A colour-ramp renderer is
						// skipped when the accumulated style already carries a Fill flag.
						if (!isFLink)
						{
							alternateConditionPiece = (App.Charting6.RendererBase)alternateCondition;
							if (!((highestPriorityConditionKeyframe != null) && (highestPriorityConditionKeyframe.IsAttributeSet(aui.FormatFlag.Fill)) && (alternateConditionPiece is App.Charting.Renderers.ColorRampRenderer)))
								if (alternateConditionPiece != null)
									if ((alternateConditionPiece is App.Charting.Renderers.ColorRampRenderer) &&
										(!allConditionKeyframeStates.Contains(Config2.FeatureFlags.atbh(266346))))
										allConditionKeyframeStates[Config2.FeatureFlags.atbh(266382)] = alternateConditionPiece;
									else if ((alternateConditionPiece is App.Charting.Bars.BarRenderer) &&
										(!allConditionKeyframeStates.Contains(Config2.FeatureFlags.atbh(266418))))
										allConditionKeyframeStates[Config2.FeatureFlags.atbh(266446)] = alternateConditionPiece;
									else if ((alternateConditionPiece is aye.TableElement) &&
										(!allConditionKeyframeStates.Contains(Config2.FeatureFlags.atbh(266474))))
										allConditionKeyframeStates[Config2.FeatureFlags.atbh(266502)] = alternateConditionPiece;
						}
					}
				}
			}
			// Normal end: the accumulated style, which may be null, and the Hashtable, which may
			// be empty, with no final style; ResolveMerge fills that in.
			return new xi.MergeResult(highestPriorityConditionKeyframe, allConditionKeyframeStates, null);
		}

		/// <summary>
		/// Normalises the cell's value for comparison. A string that IsPlainNumber accepts is
		/// parsed to a double, and an Int32 becomes a double; anything else, including null, is
		/// returned as it is. Example: "42" becomes 42.0 and 7 becomes 7.0, while "abc" stays a
		/// string.
		/// </summary>
		private static object GetNormalizedCellValue(Evaluation2.Cell mCondition)
		{
			object value = mCondition.GetValueForFormat();
			if (value != null)
				switch(Type.GetTypeCode(value.GetType()))
				{
					case TypeCode.String:
						if (App.Spreadsheet.WorkbookUtilities.IsPlainNumber((string)(value)))
						{
							// Returns straight from inside the switch; a non-numeric string takes
							// the break and is returned unchanged.
							return Converters2.EnumTextMapper.ParseDouble((string)value);
						}
						else
							break;
					case TypeCode.Int32:  
						value = (double)(int)(value);
						break;
					default:
						break;
				}
			return value;
		}

		/// <summary>
		/// Tests the cell value against two bounds. If comparing the bounds with the first atbh
		/// operator does not give true, they are swapped, so the later tests always see them in the
		/// order that comparison expects. testCondition picks between the plain result and its
		/// negation, and any other value, or any null or non-bool comparison result, gives false.
		/// </summary>
		private static bool EvaluateBetween(string testCondition, object variableDependentQuantity, object limitConstant, Evaluation2.Cell condition, bool v3Compatible)
		{
			object operand1 = GetNormalizedCellValue(condition);
			object minTest = Criteria2.CriteriaEvaluator.EvaluateComparisonSimple(variableDependentQuantity, limitConstant, Config2.FeatureFlags.atbh(266530), v3Compatible);
			// A null or non-bool result from the bound comparison means the bounds could not be
			// compared, and the rule is treated as not met.
			if (minTest == null)
				return false;
			if (!(minTest is bool))
				return false;
			if (!(bool)minTest)
			{
				object temp = variableDependentQuantity;
				variableDependentQuantity = limitConstant;
				limitConstant = temp;
			}
			// The first test compares the lower bound with the cell value, and the second compares
			// the cell value with the upper bound; both must be bools for either branch below to
			// decide.
			object minTrue = Criteria2.CriteriaEvaluator.EvaluateComparisonSimple(variableDependentQuantity, operand1, Config2.FeatureFlags.atbh(266538), v3Compatible);
			object maxTest = Criteria2.CriteriaEvaluator.EvaluateComparisonSimple(operand1, limitConstant, Config2.FeatureFlags.atbh(266546), v3Compatible);
			if ((minTrue == null) || (maxTest == null))
				return false;
			if ((minTrue is bool) && (maxTest is bool))
			{
				// For the first condition string the rule holds only when both tests are true; for
				// the second it holds when at least one is false.
				if (testCondition == Config2.FeatureFlags.atbh(266554))
				{
					if ((bool)minTrue && (bool)maxTest) return true;
					else return false;
				}
				if (testCondition == Config2.FeatureFlags.atbh(266572))
				{
					if ((bool)minTrue && (bool)maxTest) return false;
					else return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Compares the normalised cell value, as the left operand, with the rule's computed value,
		/// using the operator string given. A null or non-bool result counts as not met.
		/// </summary>
		private static bool EvaluateComparison(string testCondition, object variableDependentQuantity, Evaluation2.Cell condition, bool v3Compatible)
		{
			object retVal = null;
			object operand = GetNormalizedCellValue(condition);

			retVal = Criteria2.CriteriaEvaluator.EvaluateComparisonSimple(operand, variableDependentQuantity, testCondition, v3Compatible);
			if (retVal == null)
				return false;
			if (retVal is bool)
				return (bool)retVal;

			return false;
		}
		/// <summary>
		/// Evaluates one rule for the cell. Formula-kind rules return the rule's Tokens when their
		/// formula is true. Icon-set, data-bar and colour-scale rules return a new renderer object
		/// built from their data. Cell-value rules compare the cell value and return Tokens when
		/// the comparison holds. Otherwise the result is null. hitCurrentKey is set only on the
		/// formula path.
		/// </summary>
		private static object EvaluateRule(Spreadsheet3.Sheet amiAnimatedTemplate, Evaluation2.Cell monitorCondition, App.Spreadsheet2.CellValue condBranch, EngineRouter.EngineWrapper frameLink, Geometry3.Extent conditionPiece, out bool hitCurrentKey)
		{
			// EnsureEncoded is called before any rule data is read, and hitCurrentKey is cleared
			// so that every path other than the formula path reports false.
			condBranch.EnsureEncoded();
			hitCurrentKey = false; 
			if ((condBranch.RuleKind != aem.ItemKind.CellValue) && (condBranch.RuleKind != aem.ItemKind.ColorScale) &&
				(condBranch.RuleKind != aem.ItemKind.DataBar) && (condBranch.RuleKind != aem.ItemKind.IconSet))
			{
				object isCondMet = null;

				// Without formula bytes there is nothing to evaluate, and the rule yields nothing.
				if (condBranch.GetFormulaBytes() == null)
					return null;
				App.Charting.Expressions.FormulaNode firstStretchedDQ;
				firstStretchedDQ = amiAnimatedTemplate.Book().GetFormulaService().
					BuildFormula(monitorCondition, condBranch.GetFormulaBytes(), -1);

				if (firstStretchedDQ != null)
				{
					isCondMet = frameLink.EvaluateFormula(firstStretchedDQ, monitorCondition);
					if (isCondMet != null)
					{
						// The raw formula result is converted to a boolean using the workbook's
						// 1904 date-system setting, and hitCurrentKey records that boolean even
						// when the rule then returns null.
						isCondMet = App.Formulas3.FormulaHelpers.ToBooleanValue(isCondMet, amiAnimatedTemplate.Book().GetWorkbook().
							GetSettings().Is1904DateSystem());
						if ((isCondMet != null) && (isCondMet is bool))
							hitCurrentKey = (bool)isCondMet;
					}
				}

				if ( (isCondMet != null) && (isCondMet is bool) && ((bool)isCondMet == true))
					return condBranch.Tokens;
				else
					return null;
			}

			// Each of these three kinds returns its renderer only when its data is present; if the
			// data is missing, control falls through to the value check below.
			if ((condBranch.GetRuleKind() == aem.ItemKind.IconSet) && (condBranch.GetValidations() != null))
				return new aye.TableElement(condBranch.GetValidations(), frameLink, monitorCondition, conditionPiece);
			if ((condBranch.GetRuleKind() == aem.ItemKind.DataBar) && (condBranch.GetChartData() != null))
				return new App.Charting.Bars.BarRenderer(condBranch.GetChartData(), frameLink, monitorCondition, conditionPiece);
			if ((condBranch.GetRuleKind() == aem.ItemKind.ColorScale) && (condBranch.GetDataBinding() != null))
				return new App.Charting.Renderers.ColorRampRenderer(condBranch.GetDataBinding(), frameLink, monitorCondition, conditionPiece);

			//both operands are needed to operate on
			if ((condBranch.GetValueKind() == mt.DataType.None) || (condBranch.GetFormulaBytes() == null))
				return null;

			// This default operator is the one used for Equal, since that case does not change op.
			string op = Config2.FeatureFlags.atbh(266596);
			// x3 true means a single comparison against one computed value; false means a
			// two-bound test through EvaluateBetween.
			bool x3 = true;

			object testVarDepQua;
			object testLimConst;

			switch (condBranch.GetValueKind())
			{
				case mt.DataType.Between: op = Config2.FeatureFlags.atbh(266602); x3 = false; break;
				case mt.DataType.Equal: x3 = true; break;
				case mt.DataType.GreaterThan: op = Config2.FeatureFlags.atbh(266620); x3 = true; break;
				case mt.DataType.GreaterOrEqual: op = Config2.FeatureFlags.atbh(266626); x3 = true; break;
				case mt.DataType.LessThan: op = Config2.FeatureFlags.atbh(266634); x3 = true; break;
				case mt.DataType.LessOrEqual: op = Config2.FeatureFlags.atbh(266640); x3 = true; break;
				// Any other value kind yields no result; the position of default inside the switch
				// does not change which case runs.
				default: return null;
				case mt.DataType.NotBetween: op = Config2.FeatureFlags.atbh(266648); x3 = false; break;
				case mt.DataType.NotEqual: op = Config2.FeatureFlags.atbh(266672); x3 = true; break;
			}
			
			if(x3 == true)
			{ 
				// The rule's formula bytes give the value to compare with, evaluated for this
				// cell; EvaluateComparison treats a null or non-bool outcome as not met.
				App.Charting.Expressions.FormulaNode firstVarDependentQty = amiAnimatedTemplate.Book().GetFormulaService().
					BuildFormula(monitorCondition, condBranch.GetFormulaBytes(), -1);
				
				testVarDepQua = frameLink.EvaluateFormula(firstVarDependentQty, monitorCondition);
				
				if (EvaluateComparison(op, testVarDepQua, monitorCondition, amiAnimatedTemplate.Book().GetWorkbook().GetSettings().Is1904DateSystem()))
					return condBranch.Tokens;
			}
			else
			{
				// The two bounds come from two separate formulas, the formula bytes and the value
				// bytes, both evaluated for this cell before the range test.
				App.Charting.Expressions.FormulaNode firstVarDependentQty = amiAnimatedTemplate.Book().GetFormulaService().
					BuildFormula(monitorCondition, condBranch.GetFormulaBytes(), -1);
				testVarDepQua = frameLink.EvaluateFormula(firstVarDependentQty, monitorCondition);
				App.Charting.Expressions.FormulaNode firstLimConstant = amiAnimatedTemplate.Book().GetFormulaService().
					BuildFormula(monitorCondition, condBranch.GetValueBytes(), -1);
				testLimConst = frameLink.EvaluateFormula(firstLimConstant, monitorCondition);
				
				if (EvaluateBetween(op, testVarDepQua, testLimConst, monitorCondition, amiAnimatedTemplate.Book().GetWorkbook().GetSettings().Is1904DateSystem()))
					return condBranch.Tokens;
			}
			// Reached when the comparison or range test fails.
			return null;
		}
	}
}
