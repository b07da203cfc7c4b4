/*
 * Exposes a link target, owned by a binding collection, as a scriptable object. Formula reads the
 * target's text with macros expanded against the owner's workbook, and replaces its path while
 * keeping its names. SetFormulaAt adds or replaces a defined name on the target. IsReferenced
 * searches the workbook's named items and formula cells for any reference to this target. SetSheet
 * must be called before these members, since target starts null.
 */
namespace bit {
	
	[System.Runtime.InteropServices.ComVisible(true)]
	public class FormulaCell {
		private Bindings.BindingCollection owner;
		private Links2.LinkTarget target;
		
		internal FormulaCell(Bindings.BindingCollection collection) {
            owner = collection;
		}
		
		internal void  SetSheet(Links2.LinkTarget _shape)
		{
			target = _shape;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		internal Links2.LinkTarget GetSheet()
		{
			return target;
		}
		
		public string Formula
		{
			get
			{
				return this.target.ExpandMacros(this.owner.Session().GetWorkbook());
			}
			set
			{
				target.SetPathAndNames(value, target.Names, wx.Alignment.Left);
			}
		}

        public void SetFormulaAt(string str, string val)
        {
            string sheetName = null;
            int retVal = -1;
            
            int sheetFlag = str.LastIndexOf('!');

		    if (sheetFlag != -1)
		    {
			    // For "'My Sheet'!Total" the quotes are stripped to give "My Sheet", its index
			    // comes from IndexOfName, and str becomes "Total"; the split is at the last '!',
			    // so earlier ones stay in the sheet name.
			    sheetName = str.Substring(0, (sheetFlag) - (0));
			    if (sheetName[0] == '\'')
				    sheetName = sheetName.Substring(1, (sheetName.Length - 1) - (1));
			    
			    retVal = this.target.IndexOfName(sheetName);
			    str = str.Substring((sheetFlag + 1));
		    }
            
            // A null or empty val changes nothing; a leading '=' is dropped before the formula is
            // set.
            if (!(val == null || val.Length == 0))
		    {
			    if (val[0] == '=')
				    val = val.Substring(1);
                
                id.NameEntry entry = new id.NameEntry(this.target);
			    entry.SetName(str);
                // The sheet index is stored as retVal + 1, so a name without a sheet prefix gets
                // 0.
                entry.SetSheetIndex(retVal + 1);
			    entry.SetFormula(this.owner.Session(), val);
			    
			    if (this.target.Items == null)
				    this.target.Items = new System.Collections.ArrayList();
			    
			    int b;
			    // Names are matched on sheet index and case-insensitive name; a hit is replaced in
			    // place, otherwise the entry is appended.
			    for (b = 0; b < this.target.Items.Count; b++)
			    {
				    id.NameEntry existing = (id.NameEntry)this.target.Items[b];
				    if (existing.GetSheetIndex() == retVal + 1 && string.Compare(existing.GetName(), str, true) == 0)
					    break;
			    }
			    
			    if (b >= this.target.Items.Count)
			    {
				    this.target.Items.Add(entry);
				    return ;
			    }
			    else
			    {
				    this.target.Items[b] = entry;
				    return ;
			    }
            }
        }
        
        [System.Runtime.CompilerServices.SpecialName]
		public bool IsReferenced()
		{
            System.Collections.Hashtable sheetIndexMap = new System.Collections.Hashtable();

            Runtime2.Workbook2 shts = this.owner.Session();

            // get the index of this shape in the collection of all shapes in this book
            bme.EntryList2 shapes = shts.ExternalLinks();
            // A target not found among the external links cannot be referenced, so the method
            // returns false.
            int index = -1;
            for (int i = 0; i < shapes.Count; i++)
            {
                if (shapes.GetLink(i) == this.target)
                {
                    index = i;
                    break;
                }
            }
            if (index == -1)
                return false;

            Ranges.RangeCollection names = shts.ExternalSheets();

            // get all name records referring to our shape
            for (int i = 0; i < names.Count; i++)
            {
                // sheetIndexMap collects the positions of external sheet entries whose aehh equals
                // the target's link index, and it is passed to every ReadHashtable call.
                px.SheetRange nr = names.GetAt(i);
                if (nr.aehh == index)
                    sheetIndexMap[i] = i;
            }

            Evaluation2.Cell fa = null;
            System.Collections.Hashtable adds = new System.Collections.Hashtable();
            int j;
            for (j = 0; j < shts.GetNamedItems().Count; j++)
            {
                App.Records2.PokemonRecord addrTbl = shts.GetNamedItems().GetAt(j);

                // Named items are checked before any cells, and the first ReadHashtable call
                // returning true ends the search; the same adds table is shared across all calls.
                if (addrTbl.GetRawData() != null)
                {
                    if (Serialization2.PayloadCodec.ReadHashtable(addrTbl.GetRawData(), -1, -1, shts, sheetIndexMap, adds))
                    {
                        return true;
                    }
                }
            }


            // search all formula cells
            for (int s = 0; s < shts.Count; s++)
            {
                Spreadsheet5.Worksheet2 sheet = shts.GetSheet(s).GetActiveSheet();
                
                for (int k = 0; k < sheet.CellStore().Count; k++)
                {
                    App.Sequencing.EventList cr = sheet.CellStore().RunAt(k);
                    for (int l = 0; l < cr.EventCount(); l++)
                    {
                        fa = cr.GetEventAt(l);
                        if (fa.IsFormula())
                        {
                            // Cells with formula info are decoded from its data, and the others
                            // from their own formula bytes.
                            if (fa.GetFormulaInfo() != null)
                            {
                                if (Serialization2.PayloadCodec.ReadHashtable(fa.GetFormulaInfo().GetData(), -1, -1, shts, sheetIndexMap, adds))
                                {
                                    return true;
                                }
                            }
                            else
                            {
                                if (Serialization2.PayloadCodec.ReadHashtable(fa.GetFormulaBytes(), -1, -1, shts, sheetIndexMap, adds))
                                {
                                    return true;
                                }
                            }
                        }

                    }
                }
            }
		
            return false;
		}
	}
}
