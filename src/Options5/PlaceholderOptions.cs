/*
 * Carries a format provider and two placeholder characters, which default to '#' and '8'.
 * ApplyPattern uses SecondaryPlaceholder as the symbol of the flags it creates when it removes
 * placeholder marks.
 */
using bym;

namespace Options5
{
    class PlaceholderOptions
    {
        internal FormatProvider Provider()
        {
            return provider;
        }
        internal void SetProvider(FormatProvider value)
        {
            provider = value;
        }
        internal char Placeholder()
        {
            return placeholder;
        }
        internal char SecondaryPlaceholder()
        {
            return secondaryPlaceholder;
        }
        public PlaceholderOptions()
        {
            placeholder = '#';
            secondaryPlaceholder = '8';
        }
        private FormatProvider provider;
        private char placeholder;
        private char secondaryPlaceholder;
    }
}
