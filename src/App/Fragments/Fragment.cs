using System.Collections;

namespace App.Fragments
{
    /// <summary>
    /// Esta clase maneja el parámetro de login nombre del empleado
    /// </summary>
    internal class Fragment
    {
        internal ArrayList entries;
        internal string label;
        /// <summary>
        /// El constructor por defecto
        /// </summary>
        internal Fragment()
        {
            // entries starts empty. ConfigWriter writes each entry as raw XML, so every entry must
            // be a well-formed fragment.
            entries = new ArrayList();
            label = Config2.FeatureFlags.atbh(132570);
            return;
        }
    }
}
