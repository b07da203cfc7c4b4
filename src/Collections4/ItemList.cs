namespace Collections4
{
  //
  // Класс для работы с контролами 
  // 
  [System.Runtime.InteropServices.ComVisible(true)]
  [System.Reflection.DefaultMember("Item")]
  public class ItemList: System.Collections.CollectionBase
  {
    // Сцепленные контролы
    private gl.ItemList rows;

    internal ItemList(gl.ItemList collection) 
    {
      // rows is the wrapped list that receives inserted rows. This collection itself holds
      // MediaItem objects.
      rows = collection;  
    }

    // для проверки прав на сохранение
    internal bool AllItemsValid()
    {
      foreach(Media.MediaItem control in this) 
      {
        // Returns false at the first item whose IsModified is false. An empty list yields true.
        if(!control.IsModified()) 
          return false;
      }
      return true;
    }

    // вставляет строку и возвращает индекс последнего элемента
    public int WriteRow(int doc_section_template, int doc_subject_type, int control_type, int content_size, byte[] content)
    {
      // The row goes to the wrapped list. The return value comes from this list's own Count, which
      // is -1 when this list is empty.
      rows.InsertRow(doc_section_template, 0, doc_subject_type, 0, control_type, content_size, content);
      return Count-1;
    }

    // доступ к контролам по числовому индексу
    public Media.MediaItem GetItem(int index) 
    {
      // An index outside 0..Count-1 throws ArgumentOutOfRangeException.
      return (Media.MediaItem) InnerList[index];
    }

    // The savers and readers reach the list under these names as well.

    internal void AddItem(Media.MediaItem control) 
    {
      // Writing through InnerList bypasses the CollectionBase OnInsert and OnRemove hooks.
      InnerList.Add(control);
    }

    internal void RemoveItem(Media.MediaItem control) 
    {
      // ArrayList.Remove does nothing when the item is absent.
      InnerList.Remove(control);
    }
  }
}
