/*
 * Changes a single character's case by invariant-culture rules, so results never vary with the
 * current culture; instances can't be created.
 */
using System.Globalization;

namespace Casing
{
    internal class CaseConverter
    {
        private CaseConverter()
        {
        }

        public static char ToUpperInvariantChar(char value) => char.ToUpper(value, CultureInfo.InvariantCulture);

        public static char ToLowerInvariantChar(char value) => char.ToLower(value, CultureInfo.InvariantCulture);
    }
}
