/*
 * Converts between several enums and texts read through FeatureFlags.atbh. The Get methods switch
 * on an enum value and return one text for each listed value, with a fallback text for any other
 * value. The Parse methods compare a string against a series of texts and fall back to a default
 * member when none matches. ParseLookupKind, ParseAlignMode and ParseDirection lower-case their
 * input first, while ParseToggle and ParseSizeMode compare it exactly as given.
 */
namespace Parsing
{
    using Config2;
    using bfo;
    using bhk;
    using bty;
    using cox;
    using System;
    using xm;

    internal class EnumParsers
    {
        // Methods
        internal static string GetModeText(Alignment mode)
        {
            // Only Left, Center and Right have texts of their own. Every other Alignment value,
            // including Minor and Major, gets the fallback text.
            switch (mode)
            {
                case Alignment.Left:
                    return FeatureFlags.atbh(186328);

                case Alignment.Center:
                    return FeatureFlags.atbh(186340);

                case Alignment.Right:
                    return FeatureFlags.atbh(186356);
            }
            return FeatureFlags.atbh(186316);
        }

        internal static LookupKind ParseLookupKind(string target)
        {
            // string.ToLower uses the current culture and throws on a null target, so this method
            // and the next two need a non-null string. After lowering, the input's case does not
            // matter to the comparisons.
            string text = target.ToLower();
            if (text == FeatureFlags.atbh(186368))
            {
                return LookupKind.Ascending;
            }
            if (text == FeatureFlags.atbh(186382))
            {
                return LookupKind.Descending;
            }
            if (text == FeatureFlags.atbh(186396))
            {
                return LookupKind.StartsWith;
            }
            if (text == FeatureFlags.atbh(186404))
            {
                return LookupKind.Exact;
            }
            if (text == FeatureFlags.atbh(186418))
            {
                return LookupKind.Contains;
            }
            if (text == FeatureFlags.atbh(186426))
            {
                return LookupKind.EndsWith;
            }
            // One text maps explicitly to None, which is also what any unmatched text returns, so
            // a caller cannot tell the two apart.
            if (text == FeatureFlags.atbh(186438))
            {
                return LookupKind.None;
            }
            if (text == FeatureFlags.atbh(186452))
            {
                return LookupKind.Range;
            }
            return LookupKind.None;
        }

        internal static AlignMode ParseAlignMode(string target)
        {
            string text = target.ToLower();
            if (text == FeatureFlags.atbh(186460))
            {
                return AlignMode.Left;
            }
            if (text == FeatureFlags.atbh(186478))
            {
                return AlignMode.Center;
            }
            if (text == FeatureFlags.atbh(186492))
            {
                return AlignMode.Right;
            }
            if (text == FeatureFlags.atbh(186502))
            {
                return AlignMode.Justify;
            }
            // Any unmatched text, including an empty one, gives General instead of an error.
            return AlignMode.General;
        }

        internal static Direction ParseDirection(string target)
        {
            string text = target.ToLower();
            if (text == FeatureFlags.atbh(186516))
            {
                return Direction.Horizontal;
            }
            if (text == FeatureFlags.atbh(186532))
            {
                return Direction.Vertical;
            }
            if (text == FeatureFlags.atbh(186554))
            {
                return Direction.Diagonal;
            }
            // Unmatched text gives Auto.
            return Direction.Auto;
        }

        internal static BorderStyle2 ParseToggle(string target)
        {
            // String == already treats null as unequal, so null gives None here just as it would
            // without the test. Only an exact, case-sensitive match gives Solid.
            if (target != null && target == FeatureFlags.atbh(186568))
            {
                return BorderStyle2.Solid;
            }
            return BorderStyle2.None;
        }

        internal static ControlSize ParseSizeMode(string target)
        {
            // There is no lower-casing here, so a text that differs only in case falls through to
            // Auto, and null also gives Auto.
            if (target == FeatureFlags.atbh(186582))
            {
                return ControlSize.Small;
            }
            if (target == FeatureFlags.atbh(186594))
            {
                return ControlSize.Large;
            }
            return ControlSize.Auto;
        }

        internal static string GetSizeModeName(ControlSize size)
        {
            switch (size)
            {
                case ControlSize.Auto:
                    return FeatureFlags.atbh(186640);

                case ControlSize.Small:
                    return FeatureFlags.atbh(186668);

                case ControlSize.Large:
                    return FeatureFlags.atbh(186708);
            }
            // Auto has its own text, so this fallback is reached only for values other than Auto,
            // Small and Large. Each name here comes from an atbh key that ParseSizeMode does not
            // compare against.
            return FeatureFlags.atbh(186680);
        }

        internal static string GetKindName(FillKind kind)
        {
            switch (kind)
            {
                case FillKind.Solid:
                    return FeatureFlags.atbh(186748);

                case FillKind.Gradient:
                    return FeatureFlags.atbh(186760);

                case FillKind.Pattern:
                    return FeatureFlags.atbh(186774);

                case FillKind.Picture:
                    return FeatureFlags.atbh(186794);

                case FillKind.Texture:
                    return FeatureFlags.atbh(186812);
            }
            // Any FillKind other than the five listed gets this text.
            return FeatureFlags.atbh(186726);
        }
    }
}
