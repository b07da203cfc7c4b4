/*
 * Formats the value with a locale formatter and an optional pattern, then returns the text that
 * FormatText(0, true) reads from the resulting buffer.
 */
namespace Evaluation
{
    internal struct ExpressionEvaluator
    {
        private readonly static string defaultPattern;

        internal static string EvaluateFormula(Formatting4.LocaleFormatter @as, object bg, string by)
        {
            // Empty and null patterns both reach FormatWithPattern as null.
            if (by != null && by.Length == 0)
                by = null;

            Masking.MaskBuffer ie = @as.FormatWithPattern(by, bg, false);

            return ie.FormatText(0, true);
        }

        static ExpressionEvaluator()
        {
            Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();

            defaultPattern = Config2.FeatureFlags.atbh(241218);
        }
    }
}
