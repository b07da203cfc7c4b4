/*
 * Exposes a workbook's custom document properties to scripts through COM as a named collection.
 * Each Set method adds a Document-kind property whose instance number comes from DocInstance,
 * which is one past the highest number already held. SetMappedValue also adds a hidden companion
 * entry that holds the reference id. ResolveValues and SaveValues move values between properties
 * and the cells named by their linked text, in opposite directions, and skip entries whose link
 * bit is set.
 */
namespace Binding
{
  //
  // предоставляет доступ к полям документа из скриптов. 
  //
  [System.Runtime.InteropServices.ComVisible(true)] 
  public class ParameterSet: App.Collections.Named.NamedItemCollection
	{
    // Сцепленный документ
    private afe.Workbook2 document;

    /// <summary>
    /// The workbook is kept so that SetMappedValue, ResolveValues and SaveValues can reach its
    /// records and ranges.
    /// </summary>
    internal ParameterSet(afe.Workbook2 doc) 
		{                                
      document = doc;
    }

    internal int GetCount() { return this.Count(); }

    // создаем свойство документа
    internal Documents.Properties.CustomProperty SetParameter(string name, object val) 
    {
      // Before anything is added, the name goes to RequireText together with a string fetched by
      // key from FeatureFlags.
      Spreadsheet.Common.BinaryHelper.RequireText(name, Config2.FeatureFlags.GetString(216072));

      // DocInstance runs before AddItem, so the new property gets a number above every existing
      // one.
      return AddItem(
        ceo.FieldKind.Document, DocInstance(),name,val,false); 
    }

    // создание свойства из библиотеки во время выполнения
    public Documents.Properties.CustomProperty SetText(string name, string val) 
    {
      Spreadsheet.Common.BinaryHelper.RequireText(name, Config2.FeatureFlags.GetString(216084));
      
      return AddItem(
        ceo.FieldKind.Document, DocInstance(), name,val,false);  
    }
    // создание свойства из библиотеки во время выполнения
    public Documents.Properties.CustomProperty SetInteger(string name, int val) 
    {
      Spreadsheet.Common.BinaryHelper.RequireText(name, Config2.FeatureFlags.GetString(216096));
      
      return AddItem(
        ceo.FieldKind.Document, DocInstance(),name,val, false);
    }
    // создание свойства из библиотеки во время выполнения
    public Documents.Properties.CustomProperty SetDate(string name, System.DateTime val) 
    {
      Spreadsheet.Common.BinaryHelper.RequireText(name, Config2.FeatureFlags.GetString(216108));
     
      return AddItem(
        ceo.FieldKind.Document, DocInstance(),name,val,false); 
    }
    // создание свойства из библиотеки во время выполнения
    public Documents.Properties.CustomProperty SetFlag(string name, bool val) 
    {
      Spreadsheet.Common.BinaryHelper.RequireText(name, Config2.FeatureFlags.GetString(216120));
      
      return AddItem(
        ceo.FieldKind.Document, DocInstance(),name,val,false); 
    }
    // создание свойства из библиотеки во время выполнения
    public Documents.Properties.CustomProperty SetDecimal(string name, double val) 
    {
      Spreadsheet.Common.BinaryHelper.RequireText(name, Config2.FeatureFlags.GetString(216132));
      
      return AddItem(
        ceo.FieldKind.Document, DocInstance(),name,val, false); 
    }
    // создание ссылочного поля
    public Documents.Properties.CustomProperty SetMappedValue(string aspect_id, string reference_id)
    {
      Spreadsheet.Common.BinaryHelper.RequireText(aspect_id, Config2.FeatureFlags.GetString(216144));

      // The visible value stays an empty string if the record is missing, fails IsValidForExport,
      // has no location, or its cell is absent.
      App.Records2.PokemonRecord doc = document.GetRecords().FindRecord(reference_id);
      string refFormID = "";
      Ranges2.Range2 FormCard;
      if ((doc != null) && (doc.IsValidForExport()))
      {
        FormCard = doc.GetLocationRecord();
        if (FormCard != null)
        {
          // The cell is looked up column first, then row, and its formatted text, not its raw
          // value, becomes the property's value.
          Evaluation2.Cell valControl = FormCard.Worksheet.GetCells().GetCell(FormCard.Column, FormCard.Row);
          if (valControl != null)
            refFormID = valControl.GetFormattedText();
        }
      }

      Documents.Properties.CustomProperty forma = AddItem(
        ceo.FieldKind.Document, DocInstance(), aspect_id, refFormID, false);
      
      // Sets bit 0x1000000 on the visible property's flags; for flags 5 this gives 0x1000005, or
      // 16777221.
      int addedValue = forma.GetFlags() | 0x1000000;
      // The hidden entry's name joins two fixed strings with both numbers and replaces aspect_id,
      // which is not read again.
      aspect_id = string.Concat(Config2.FeatureFlags.GetString(216156), forma.GetFlags(),
        Config2.FeatureFlags.GetString(216184), addedValue);
      
      //Создаем временно поле формы продубированное скрытым полем
      AddItem(
        ceo.FieldKind.Document, addedValue, aspect_id, reference_id, true);
      
      // Only the visible property is returned; the hidden one stays in the collection.
      return forma;
    }

    /// <summary>
    /// Copies each linked cell's value into its property, the reverse direction of SaveValues.
    /// </summary>
    public void ResolveValues() //обновляет значения полей из ячеек документа
    {
      if(this != null && Count() > 0) 
      {
        foreach(Documents.Properties.CustomProperty property in this)
        {
          //не обрабатываем скрытые поля
          if(!property.HasLinkBit() && property.HasLinkedText()) 
            property.SetValue(document.GetRange(property.FindLinkedText()).Value);
        }
      }
    }

    public void SaveValues()
    /* записывает значения полей в ячейки документа */
    {
      if(this != null && Count() > 0) 
      {
		foreach(Documents.Properties.CustomProperty property in this)
        {
          //не обрабатываем скрытые поля
          if(!property.HasLinkBit() && property.HasLinkedText()) 
          {
            //получение ячейки документа
            Ranges2.Range2 carth = document.GetRange(property.FindLinkedText());
		    // If the linked text resolves to no range, the property is skipped and nothing is
		    // written.
		    if(carth != null) 
              //обновление ячейки значением поля
              carth.Value = property.GetValue();
          }
        }
      }
    }

    //получение незанятого индекса
    private int DocInstance() 
    {
      // Because the start is 1, an empty collection yields 2; with properties numbered 3 and 7 the
      // result is 8.
      int max_instance = 1;
      foreach(Documents.Properties.CustomProperty field in this) 
        max_instance = System.Math.Max(max_instance,field.GetFlagsWithoutLinkBit());
      
      return max_instance+1;
    }
  }
}
