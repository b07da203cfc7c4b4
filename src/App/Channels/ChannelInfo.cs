/*
 * Holds a cell's alignment settings so they can be copied out of a style with Read, compared with
 * MatchesDetails and applied to another style with WriteTo. Code and Label carry the horizontal
 * and text alignment as text, while Start and End keep the raw style values that Read captures.
 * Rotation is mapped so that WriteTo and Read undo each other.
 */
namespace App.Channels
{
    internal class ChannelInfo
    {
        internal string Code = null;
        internal string Label = null;
        internal int Elevation = 0;
        internal bool Flipped = false;
        internal int Offset = 0;
        internal bool Reversed = false;
        internal jf.AlignmentKind Mode;

        internal rv.LineStyle Start;
        internal rv.LineStyle End;

        /// <summary>
        /// The horizontal alignment text under the name the style writers use.
        /// </summary>
        internal string akke
        {
            get { return Code; }
            set { Code = value; }
        }

        /// <summary>
        /// Offset, Start and End take no part in the comparison, so instances that differ only in
        /// indent count as matching; other must not be null.
        /// </summary>
        internal bool MatchesDetails(ChannelInfo other)
        {
            return (Code == other.Code &&
                    Label == other.Label &&
                    Flipped == other.Flipped &&
                    Reversed == other.Reversed && 
                    Elevation == other.Elevation &&
                    Mode == other.Mode);
        }

        internal void WriteTo(Formatting3.CellStyle style, bool raw)
        {
            // When the feature check fails nothing is written. A null Code or Label, or an Offset
            // of zero or less, leaves that style setting as it was, while wrap, shrink, rotation
            // and reading order are always set.
            if (Config2.FeatureFlags.atbg(18044))
            {
                if (Code != null)
                    style.SetHorizontalAlignment(Converters2.EnumTextMapper.ParseCellErrorKind(Code));

                if (Label != null)
                    style.SetTextAlignment(Converters2.EnumTextMapper.ParseCellErrorKindDisplay(Label));

                if (Offset > 0)
                {
                    if (raw)
                        style.SetIndentLevelRaw(Offset);
                    else
                        style.SetIndentLevel(Offset);
                }

                style.SetWrapText(Flipped);
                style.SetShrinkToFit(Reversed);

                // Values above 90 other than 0xff are written as 90 minus the value, so a stored
                // 135 becomes -45; 0xff and values from 0 to 90 pass through unchanged.
                if (Elevation != 0xff && Elevation > 90)
                    style.SetRotationAngle(90 - Elevation);
                else
                    style.SetRotationAngle(Elevation);

                style.SetReadingOrder(Mode);
            }
        }
        internal static ChannelInfo Read(Formatting3.CellStyle style)
        {
            ChannelInfo info = new ChannelInfo();
            bool isSet;
            Formatting3.CellStyle parent;

            // When the feature check succeeds, the null return and the Code and Label text are
            // skipped, and the instance created above is returned.
            if (!Config2.FeatureFlags.atbg(18048))
            {
                // The alignment counts as set if the style has it or, failing that, its parent
                // does; the parent index must lie strictly between 0 and the style count. With
                // neither set, Read returns null.
                if ((isSet = style.IsAlignmentSet()) == false &&
                    style.ParentIndex() > 0 &&
                    style.ParentIndex() < style.OwnerSheet().Styles().Count)
                {
                    parent = style.OwnerSheet().Styles().GetStyle(style.ParentIndex());
                    isSet = parent.IsAlignmentSet();
                }
                if (!isSet)
                    return null;

                info = new ChannelInfo();

                if (style.IsAttributeSet(aui.FormatFlag.HorizontalAlignment))
                    info.Code = Converters2.EnumTextMapper.FormatCellErrorKind(style.HorizontalAlignment());

                if (style.IsAttributeSet(aui.FormatFlag.TextAlignment))
                    info.Label = Converters2.EnumTextMapper.FormatCellErrorKindDisplay(style.TextAlignment());
            }

            int fc = style.RotationAngle();

            // Negative angles are stored as 90 minus the angle, so -45 is kept as 135, which
            // WriteTo turns back into -45.
            if (fc >= 0)
                info.Elevation = fc;
            else
                info.Elevation = 90 - fc;

            info.Flipped = style.WrapText();
            info.Offset = style.IndentLevel();
            info.Reversed = style.ShrinkToFit();
            info.Mode = style.ReadingOrder();
            info.Start = style.HorizontalAlignment();
            info.End = style.TextAlignment();

            return info;
        }
    }

}
