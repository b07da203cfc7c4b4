namespace App.Markup.Reader
{
    /// <summary>
    /// The names MarkupReader compares against: the slide root element, the three namespaces it
    /// atomizes, the disabling flag value and the unit suffixes.
    /// </summary>
    internal partial class MarkupReader
    {
        // hidden strings, blank in this repository (see Config2.FeatureFlags); none is supplied
        // here, so a document is rejected at its root element
        private static readonly string _SLIDEROOTELEMENT = string.Empty;
        private static readonly string _SLIDENAMESPACE = string.Empty;
        private static readonly string _DRAWINGNAMESPACE = string.Empty;
        private static readonly string _RELATIONSHIPNAMESPACE = string.Empty;
        private static readonly string _SLIDEFLAGSDELIMITOR = string.Empty;
        private static readonly string _PERCENT = string.Empty;
        private static readonly string _POINT = string.Empty;
    }
}
