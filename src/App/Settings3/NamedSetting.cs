using System.Web;

namespace App.Settings3
{
    /// <summary>
    /// Esta es una clase de creación rápida para el Menú (antes de eliminar los asistentes)
    /// </summary>
    internal class NamedSetting
    {
        internal string key; // La url/ing/Web de ayuda
        internal string location; // situación del .asp
        internal bool enabled;
        /// <summary>
        /// The setting's element as XML text, written back unchanged when the sheet is saved.
        /// </summary>
        internal string php;
        /// <summary>
        /// constructor por defecto
        /// </summary>
        public NamedSetting()
        {
            // New settings start enabled, while key and location stay null until assigned.
            enabled = true;
            return;
        }
    }
}
