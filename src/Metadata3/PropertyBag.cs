/*
 * Gives scripts named access to a document's properties and creates well-known ones the first time
 * they are read. The indexer first maps the requested name through the case-insensitive alias
 * table nameMap, then looks it up in the collection. If the name is absent, it searches the static
 * cache of value definitions by name, ignoring case, and adds a property built from the match's
 * kind, id, name and default value. The typed Get/Set pairs all go through that indexer. Both
 * tables are static, filled once by the static constructor and shared by every instance.
 */
namespace Metadata3
{
  //
  // Класс для работы со скриптами 
  // 
  [System.Runtime.InteropServices.ComVisible(true)] 
  public class PropertyBag: App.Collections.Named.NamedItemCollection
	{
    // Hashtable для разрешения имен без учета регистра
    private static System.Collections.Hashtable nameMap;

    // таблица кэширования для более быстрой работы
    private static System.Collections.ArrayList cache; 
    
    /// <summary>
    /// The constructor does nothing because the tables are static and the static constructor has
    /// already built them before any instance exists.
    /// </summary>
    internal PropertyBag() 
		{
    }
    // доступ по имени
    public override Documents.Properties.CustomProperty this[string name]
    {
      // Only a getter is overridden; properties are changed through the object it returns.
      get
      {
        // Before any lookup, the name goes to RequireText with a string fetched by key from
        // FeatureFlags.
        Spreadsheet.Common.BinaryHelper.RequireText(name, Config2.FeatureFlags.GetString(213184));

        // настраиваем имя в соответствии с регистром
        string s = (string)nameMap[name];
        // A name with no alias entry is used unchanged; an alias is replaced by the name it maps
        // to, so both spellings reach the same property.
        if (s == null) s = name;

        // получаем свойство по имени
        Documents.Properties.CustomProperty val = base[s];
        
        // если его нет, то заводим на основании имен из таблицы кэширования
        if (val == null)
        {
          // The cache is searched with the name after alias resolution. The
          // match ignores case.
          Defaults.ValueDefinition em = GetBufferedData(s);
          // With no cache match, val stays null and nothing is created. With a match, the new
          // property joins this collection, so later reads find it through base[s] and no second
          // copy is added.
          if (em != null)
            val = AddItem(em.Descriptor, em.Id, em.Name, em.GetDefaultValue(), false);
        }
        return val;
      }
    }

    // быстрый доступ к закэшированным именам 
    #region fast access
		
    public string GetTitle() {return this[Config2.FeatureFlags.GetString(213196)].ToString();}
    /// <summary>
    /// Every accessor in this region goes through the indexer, so the first Get or Set of one of
    /// these names creates the property from its cached default. None of them checks the indexer's
    /// result for null. The getter and setter of each pair take their names from different
    /// FeatureFlags keys.
    /// </summary>
    public void SetTitle(string value) {this[Config2.FeatureFlags.GetString(213212)].SetValue(value);}

    /// <summary>
    /// Numeric getters convert the property through ToInt32; the setters pass the int to SetValue
    /// unchanged.
    /// </summary>
    public int GetWidth() {return this[Config2.FeatureFlags.GetString(213228)].ToInt32();}
    public void SetWidth(int value) {this[Config2.FeatureFlags.GetString(213242)].SetValue(value);}

    public int GetHeight() {return this[Config2.FeatureFlags.GetString(213256)].ToInt32();}
    public void SetHeight(int value) {this[Config2.FeatureFlags.GetString(213280)].SetValue(value);}

    public int GetDepth() {return this[Config2.FeatureFlags.GetString(213304)].ToInt32();}
    public void SetDepth(int value) {this[Config2.FeatureFlags.GetString(213348)].SetValue(value);}

    public string GetOwner() {return this[Config2.FeatureFlags.GetString(213392)].ToString();}
    public void SetOwner(string value) {this[Config2.FeatureFlags.GetString(213412)].SetValue(value);}

    public string GetCategory() {return this[Config2.FeatureFlags.GetString(213432)].ToString();}
    public void SetCategory(string value) {this[Config2.FeatureFlags.GetString(213452)].SetValue(value);}

    public string GetDescription() {return this[Config2.FeatureFlags.GetString(213472)].ToString();}
    public void SetDescription(string value) {this[Config2.FeatureFlags.GetString(213498)].SetValue(value);}

    public string GetAuthor() {return this[Config2.FeatureFlags.GetString(213524)].ToString();}
    public void SetAuthor(string value) {this[Config2.FeatureFlags.GetString(213554)].SetValue(value);}

    public string GetComment() {return this[Config2.FeatureFlags.GetString(213584)].ToString();}
    public void SetComment(string value) {this[Config2.FeatureFlags.GetString(213602)].SetValue(value);}

    public string GetNotes() {return this[Config2.FeatureFlags.GetString(213620)].ToString();}
    public void SetNotes(string value) {this[Config2.FeatureFlags.GetString(213650)].SetValue(value);}

    /// <summary>
    /// Date getters convert the property through ToDateTime.
    /// </summary>
    public System.DateTime GetCreatedDate() {return this[Config2.FeatureFlags.GetString(213680)].ToDateTime();}
    public void SetCreatedDate(System.DateTime value) {this[Config2.FeatureFlags.GetString(213704)].SetValue(value);}

    public string GetVersion() {return this[Config2.FeatureFlags.GetString(213728)].ToString();}
    public void SetVersion(string value) {this[Config2.FeatureFlags.GetString(213748)].SetValue(value);}

    public System.DateTime GetModifiedDate() {return this[Config2.FeatureFlags.GetString(213768)].ToDateTime();}
    public void SetModifiedDate(System.DateTime value) {this[Config2.FeatureFlags.GetString(213794)].SetValue(value);}

    public string GetLabel() {return this[Config2.FeatureFlags.GetString(213820)].ToString();}
    public void SetLabel(string value) {this[Config2.FeatureFlags.GetString(213846)].SetValue(value);}

    public System.DateTime GetExpiryDate() {return this[Config2.FeatureFlags.GetString(213872)].ToDateTime();}
    public void SetExpiryDate(System.DateTime value) {this[Config2.FeatureFlags.GetString(213902)].SetValue(value);}

    public int GetPriority() {return this[Config2.FeatureFlags.GetString(213932)].ToInt32();}
    public void SetPriority(int value) {this[Config2.FeatureFlags.GetString(213946)].SetValue(value);}

    public string GetStatus() {return this[Config2.FeatureFlags.GetString(213960)].ToString();}
    public void SetStatus(string value) {this[Config2.FeatureFlags.GetString(213978)].SetValue(value);}

    public string GetReference() {return this[Config2.FeatureFlags.GetString(213996)].ToString();}
    public void SetReference(string value) {this[Config2.FeatureFlags.GetString(214034)].SetValue(value);}

    public int GetSequence() {return this[Config2.FeatureFlags.GetString(214072)].ToInt32();}
    public void SetSequence(int value) {this[Config2.FeatureFlags.GetString(214086)].SetValue(value);}

    public int GetOrdinal() {return this[Config2.FeatureFlags.GetString(214100)].ToInt32();}
    public void SetOrdinal(int value) {this[Config2.FeatureFlags.GetString(214124)].SetValue(value);}

    public int GetRevision() {return this[Config2.FeatureFlags.GetString(214148)].ToInt32();}
    public void SetRevision(int value) {this[Config2.FeatureFlags.GetString(214180)].SetValue(value);}

    /// <summary>
    /// Level is internal, so unlike its neighbours it cannot be reached from scripts through COM.
    /// </summary>
    internal int GetLevel() {return this[Config2.FeatureFlags.GetString(214212)].ToInt32();}
    internal void SetLevel(int value) {this[Config2.FeatureFlags.GetString(214232)].SetValue(value);}

    public string GetTag() {return this[Config2.FeatureFlags.GetString(214252)].ToString();}
    public void SetTag(string value) {this[Config2.FeatureFlags.GetString(214270)].SetValue(value);}

    public string GetGroup() {return this[Config2.FeatureFlags.GetString(214288)].ToString();}
    public void SetGroup(string value) {this[Config2.FeatureFlags.GetString(214308)].SetValue(value);}

    public string GetAlias() {return this[Config2.FeatureFlags.GetString(214328)].ToString();}
    public void SetAlias(string value) {this[Config2.FeatureFlags.GetString(214342)].SetValue(value);}

    public double GetWeight() {return this[Config2.FeatureFlags.GetString(214356)].ToDouble();}
    public void SetWeight(double value) {this[Config2.FeatureFlags.GetString(214392)].SetValue(value);}

    public int GetSlot() {return this[Config2.FeatureFlags.GetString(214428)].ToInt32();}
    public void SetSlot(int value) {this[Config2.FeatureFlags.GetString(214446)].SetValue(value);}

    public int GetRank() {return this[Config2.FeatureFlags.GetString(214464)].ToInt32();}
    public void SetRank(int value) {this[Config2.FeatureFlags.GetString(214478)].SetValue(value);}

    #endregion

    // получение имени из внутреннего буфера
    internal static string FindName(int id_subject, ceo.FieldKind st)
    {
      // Scans the cache in insertion order and returns the name of the first entry whose id and
      // kind both match, or null if none does. For Contract with id 2, three entries match, so the
      // one added first wins.
      for (int i=0; i< cache.Count; i++)
      {
        Defaults.ValueDefinition item =(Defaults.ValueDefinition) cache[i];
        if (item.Id == id_subject && item.Descriptor==st)
          return item.Name;
      }
      return null;
    }

    // получение данных из буфера
    private static Defaults.ValueDefinition GetBufferedData(string name)
		{
			// A linear search by name that ignores case. It returns the first match in insertion
			// order, or null if none; the cache holds thirty-five entries.
			for (int i=0; i<cache.Count; i++) 
			{
        Defaults.ValueDefinition item =(Defaults.ValueDefinition) cache[i];
        // With ignoreCase set to true, Compare returns 0 for names that differ only in letter
        // case.
        if(string.Compare(item.Name, name, true)==0)
					return item;
			}
			return null;
		}

    // инициализирует массивы кэширования
    static PropertyBag() 
    {
      // The cache holds thirty-five definitions, seventeen of kind Subject and eighteen of kind
      // Contract, each with an id, a name fetched from FeatureFlags and a data type. The Subject
      // ids skip 17 and list 19 before 18, and the scans follow list order, not id order.
      cache = new System.Collections.ArrayList();
      cache.Add(new Defaults.ValueDefinition(ceo.FieldKind.Subject, 2, Config2.FeatureFlags.GetString(214492), ah.DataType.String));
      cache.Add(new Defaults.ValueDefinition(ceo.FieldKind.Subject, 3, Config2.FeatureFlags.GetString(214506), ah.DataType.String));
      cache.Add(new Defaults.ValueDefinition(ceo.FieldKind.Subject, 4, Config2.FeatureFlags.GetString(214524), ah.DataType.String));
      cache.Add(new Defaults.ValueDefinition(ceo.FieldKind.Subject, 5, Config2.FeatureFlags.GetString(214540), ah.DataType.String));
      cache.Add(new Defaults.ValueDefinition(ceo.FieldKind.Subject, 6, Config2.FeatureFlags.GetString(214560), ah.DataType.String));
      cache.Add(new Defaults.ValueDefinition(ceo.FieldKind.Subject, 7, Config2.FeatureFlags.GetString(214580), ah.DataType.String));
      cache.Add(new Defaults.ValueDefinition(ceo.FieldKind.Subject, 8, Config2.FeatureFlags.GetString(214600), ah.DataType.String));
      cache.Add(new Defaults.ValueDefinition(ceo.FieldKind.Subject, 9, Config2.FeatureFlags.GetString(214626), ah.DataType.Integer));
      cache.Add(new Defaults.ValueDefinition(ceo.FieldKind.Subject, 10, Config2.FeatureFlags.GetString(214658), ah.DataType.Decimal));
      cache.Add(new Defaults.ValueDefinition(ceo.FieldKind.Subject, 11, Config2.FeatureFlags.GetString(214694), ah.DataType.Date));
      cache.Add(new Defaults.ValueDefinition(ceo.FieldKind.Subject, 12, Config2.FeatureFlags.GetString(214720), ah.DataType.Date));
      cache.Add(new Defaults.ValueDefinition(ceo.FieldKind.Subject, 13, Config2.FeatureFlags.GetString(214744), ah.DataType.Date));
      cache.Add(new Defaults.ValueDefinition(ceo.FieldKind.Subject, 14, Config2.FeatureFlags.GetString(214774), ah.DataType.Integer));
      cache.Add(new Defaults.ValueDefinition(ceo.FieldKind.Subject, 15, Config2.FeatureFlags.GetString(214788), ah.DataType.Integer));
      cache.Add(new Defaults.ValueDefinition(ceo.FieldKind.Subject, 16, Config2.FeatureFlags.GetString(214802), ah.DataType.Integer));
      cache.Add(new Defaults.ValueDefinition(ceo.FieldKind.Subject, 19, Config2.FeatureFlags.GetString(214826), ah.DataType.Integer));
      cache.Add(new Defaults.ValueDefinition(ceo.FieldKind.Subject, 18, Config2.FeatureFlags.GetString(214846), ah.DataType.String));
      // Three Contract definitions share id 2 under different names; lookup by name tells them
      // apart, but lookup by id returns only the first.
      cache.Add(new Defaults.ValueDefinition(ceo.FieldKind.Contract, 2, Config2.FeatureFlags.GetString(214884), ah.DataType.String));
      cache.Add(new Defaults.ValueDefinition(ceo.FieldKind.Contract, 2, Config2.FeatureFlags.GetString(214904), ah.DataType.String));
      cache.Add(new Defaults.ValueDefinition(ceo.FieldKind.Contract, 2, Config2.FeatureFlags.GetString(214930), ah.DataType.String));
      cache.Add(new Defaults.ValueDefinition(ceo.FieldKind.Contract, 3, Config2.FeatureFlags.GetString(214960), ah.DataType.String));
      cache.Add(new Defaults.ValueDefinition(ceo.FieldKind.Contract, 4, Config2.FeatureFlags.GetString(214976), ah.DataType.Integer));
      cache.Add(new Defaults.ValueDefinition(ceo.FieldKind.Contract, 5, Config2.FeatureFlags.GetString(214990), ah.DataType.Integer));
      cache.Add(new Defaults.ValueDefinition(ceo.FieldKind.Contract, 6, Config2.FeatureFlags.GetString(215004), ah.DataType.Integer));
      cache.Add(new Defaults.ValueDefinition(ceo.FieldKind.Contract, 7, Config2.FeatureFlags.GetString(215028), ah.DataType.Integer));
      cache.Add(new Defaults.ValueDefinition(ceo.FieldKind.Contract, 8, Config2.FeatureFlags.GetString(215044), ah.DataType.Integer));
      cache.Add(new Defaults.ValueDefinition(ceo.FieldKind.Contract, 9, Config2.FeatureFlags.GetString(215058), ah.DataType.Integer));
      cache.Add(new Defaults.ValueDefinition(ceo.FieldKind.Contract, 10, Config2.FeatureFlags.GetString(215086), ah.DataType.Integer));
      // Boolean appears only in the Contract group, at ids 11 and 16.
      cache.Add(new Defaults.ValueDefinition(ceo.FieldKind.Contract, 11, Config2.FeatureFlags.GetString(215120), ah.DataType.Boolean));
      cache.Add(new Defaults.ValueDefinition(ceo.FieldKind.Contract, 14, Config2.FeatureFlags.GetString(215142), ah.DataType.String));
      cache.Add(new Defaults.ValueDefinition(ceo.FieldKind.Contract, 15, Config2.FeatureFlags.GetString(215160), ah.DataType.String));
      // Id 20 comes before 16, 17 and 23, so list order, not id order, decides ties in the scans.
      cache.Add(new Defaults.ValueDefinition(ceo.FieldKind.Contract, 20, Config2.FeatureFlags.GetString(215178), ah.DataType.String));
      cache.Add(new Defaults.ValueDefinition(ceo.FieldKind.Contract, 16, Config2.FeatureFlags.GetString(215208), ah.DataType.Boolean));
      cache.Add(new Defaults.ValueDefinition(ceo.FieldKind.Contract, 17, Config2.FeatureFlags.GetString(215238), ah.DataType.Integer));
      cache.Add(new Defaults.ValueDefinition(ceo.FieldKind.Contract, 23, Config2.FeatureFlags.GetString(215282), ah.DataType.Integer));

      // CollectionsUtil builds the alias table with case-insensitive keys. Thirteen aliases are
      // added. If two keys coincide apart from case, Add throws ArgumentException, the static
      // constructor fails and the type cannot be used.
      nameMap = System.Collections.Specialized.CollectionsUtil.CreateCaseInsensitiveHashtable();
      // Each entry maps an alias to the name the indexer then looks up; that name is not resolved
      // again, so aliases do not chain.
      nameMap.Add(Config2.FeatureFlags.GetString(215300), Config2.FeatureFlags.GetString(215326));
      nameMap.Add(Config2.FeatureFlags.GetString(215352), Config2.FeatureFlags.GetString(215386));
      nameMap.Add(Config2.FeatureFlags.GetString(215418), Config2.FeatureFlags.GetString(215458));
      nameMap.Add(Config2.FeatureFlags.GetString(215494), Config2.FeatureFlags.GetString(215528));
      nameMap.Add(Config2.FeatureFlags.GetString(215554), Config2.FeatureFlags.GetString(215584));
      nameMap.Add(Config2.FeatureFlags.GetString(215608), Config2.FeatureFlags.GetString(215640));
      nameMap.Add(Config2.FeatureFlags.GetString(215670), Config2.FeatureFlags.GetString(215704));
      nameMap.Add(Config2.FeatureFlags.GetString(215718), Config2.FeatureFlags.GetString(215752));
      nameMap.Add(Config2.FeatureFlags.GetString(215766), Config2.FeatureFlags.GetString(215810));
      nameMap.Add(Config2.FeatureFlags.GetString(215834), Config2.FeatureFlags.GetString(215870));
      nameMap.Add(Config2.FeatureFlags.GetString(215908), Config2.FeatureFlags.GetString(215942));
      nameMap.Add(Config2.FeatureFlags.GetString(215956), Config2.FeatureFlags.GetString(215990));
      nameMap.Add(Config2.FeatureFlags.GetString(216004), Config2.FeatureFlags.GetString(216048));
    }
	}
}
