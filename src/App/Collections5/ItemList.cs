using System.Collections;

namespace App.Collections5
{
    /// <summary>
    /// Esta clase controla las asignaciones de programación horaria a un empleado/s
    /// </summary>
    [System.Reflection.DefaultMember("Item")]
    internal class ItemList : System.Collections.CollectionBase
    {
        internal Designer.ProjectDocument owner;
        internal ItemList(Designer.ProjectDocument document)
        {
            owner = document;
            return;
        }
        /// <summary>
        /// La property para obtener un elemento por su índice
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public App.Selection.SelectionItem Item(int index)
        {
            // Throws ArgumentOutOfRangeException for an index outside 0 to Count-1.
            return (App.Selection.SelectionItem)InnerList[index];
        }
        /// <summary>
        /// El método de añadir
        /// </summary>
        /// <param name="item">la secuencia a añadir</param>
        internal void Add(App.Selection.SelectionItem item)
        {
            // Goes straight to InnerList, so the CollectionBase OnInsert and OnValidate hooks do
            // not run, and duplicates are accepted.
            InnerList.Add(item);
            return;
        }
        /// <summary>
        /// El método de borrar (en este no necesitamos el indexof)
        /// </summary>
        /// <param name="item">la secuencia a borrar</param>
        internal void Remove(App.Selection.SelectionItem item)
        {
            // Removes only the first occurrence. An item that is not in the list is ignored
            // without error.
            InnerList.Remove(item);
            return;
        }

        // The readers, writers and painters reach the list under these names as well.
        internal App.Selection.SelectionItem GetAt(int index) { return Item(index); }
        internal App.Selection.SelectionItem GetItem(int index) { return Item(index); }
    }
}
