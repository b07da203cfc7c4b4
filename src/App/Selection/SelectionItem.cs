using System;

namespace App.Selection
{
    /// <summary>
    /// Esta clase controla las asignaciones de Programación Horaria para el cuadro
    /// </summary>
    internal class SelectionItem
    {
        private App.Collections5.ItemList parent; // El control Collection de secuencias
        internal byte mode;
        internal int selectedIndex; // El índice del horario que se muestra en cuadro
        internal App.Options3.CellOptions items; // El objeto de las opciones de marcaje que proceden de la secuencia
        /// <summary>
        /// El constructor por defecto
        /// </summary>
        internal SelectionItem(App.Collections5.ItemList list)
        {
            mode = 1;
            selectedIndex = -1; // Que no apunte a nada inicialmente
            items = new App.Options3.CellOptions();

            parent = list;
            return;
        }
        /// <summary>
        /// La property de set del horario
        /// </summary>
        /// <param name="style">el horario a asignar</param>
        internal void SetSelected(Formatting3.CellStyle style)
        {
            // Stores whatever position IndexOf reports. The range is checked only when reading, not
            // here.
            selectedIndex = parent.owner.Host.opd.Book().GetDifferentialFormats().GetOrAddIndex(style);
        }
        /// <summary>
        /// La property de obtención del horario
        /// </summary>
        /// <returns>un horario definido o null si no hay ninguno</returns>
        internal Formatting3.CellStyle GetSelected()
        {
            // The index is checked against the current count on every read. An index left beyond
            // the end after the list shrinks returns null instead of throwing.
            if (selectedIndex != -1 && selectedIndex < parent.owner.Host.opd.Book().GetDifferentialFormats().Count)
                return parent.owner.Host.opd.Book().GetDifferentialFormats().GetStyle(selectedIndex);
            return null;
        }
    }
}
