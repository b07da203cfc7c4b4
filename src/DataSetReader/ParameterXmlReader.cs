using System;
using System.Collections;
using System.Xml;
using Spreadsheet;
using App.Entries;
using Settings4;
using Converters2;
using App.Spreadsheet;
using Owners;
using App.Protocol;
using Metadata7;
using Errors2;
using Codes3;
using Config2;
using Documents;

namespace DataSetReader
{
	internal class ParameterXmlReader
	{
		// member variables
		private string strEntityName = null;
		private EntryList2 iAppData = null;
		private DataTable2 ds;
		private Workbook2 workbook;
		private string strSchemaNS;
		private PackageArchive archive;
		private HeaderRegistry headerRegistry;
	
		// constructor
		internal ParameterXmlReader(HeaderRegistry registry, DataTable2 table, string _strEntityName, PackageArchive packageArchive)
		{
			headerRegistry=registry;
			strEntityName = _strEntityName;
			iAppData = registry.Host.Worksheets().GetPivotCaches();
			ds = table;
			workbook = registry.Host;
			archive = packageArchive;
		}

		// <summary>
		//	reads every Table entry of the stream into the results
		// </summary>
		// <param name="stream_"></param>
		[Markup2.FlagAttribute(true)]
		internal void ReadRows(XmlTextReader stream_)
		{
			int iTableIndex = 0;
			if (ds.Results != null)
				ds.Results.LoadFromSource();
			//
			// check the start tag and its namespace
			FindPrefix (stream_);

			//
			// check if the stream is empty
			if (stream_.IsEmptyElement) 
				return;

			//
			// check each row
			stream_.Read();
			// The loop stops at the root's end tag and leaves it unread. Elements other than Table
			// are skipped whole.
			while (stream_.NodeType != XmlNodeType.EndElement) 
			{
				// checking for Table entry here
				stream_.MoveToContent ();
				if (stream_.LocalName == "Table" && stream_.NodeType == XmlNodeType.Element) 
				{
					// The row index advances even for an empty Table entry, so an empty entry
					// still takes up one result row.
					DeserializeTable (stream_, iTableIndex);
					iTableIndex++;
				}
				else
					stream_.Skip();
			}
		}

		// <summary>
		//	reads the values of one Table entry one by one
		//		and stores them in the row with the given index
		// </summary>
		// <param name="stream_"></param>
		[Markup2.FlagAttribute(true)]
		private void DeserializeTable (System.Xml.XmlTextReader stream_, int iTableIndex)
		{
			if (FeatureFlags.atbg(14248)) return;

			int iColumnIndex = 0;	//invariant: point to valid storage for new data

			//
			// need an empty element check since we need to read the element contents.
			if (stream_.IsEmptyElement) 
			{
				// An empty Table is skipped whole. ReadEndElement would fail on it, because it has
				// no end tag.
				stream_.Skip ();
				return;//done
			}
			stream_.Read();

			//
			// check different inner elements in this Table
			// these are Value_<type> and Value_DBNULL
			while (stream_.NodeType != XmlNodeType.EndElement) 
			{
				// check every element within the Table entry
				stream_.MoveToContent();
				if (stream_.LocalName == "Value_string" && stream_.NodeType == XmlNodeType.Element) 
				{
					stream_.GetAttribute ("ColumnName");
					// A value is stored only while both the row and the column index fall inside
					// the preallocated results. Extra values, or rows past the end, are skipped
					// without advancing the column.
					if (ds.Results!=null && iTableIndex < ds.Results.moz.Count && iColumnIndex < ((Object[])ds.Results.moz[iTableIndex]).Length)
					{
						((Object[])(ds.Results.moz[iTableIndex]))[iColumnIndex] = (String)(stream_.GetAttribute ("Value"));
						++iColumnIndex;
					}
					stream_.Skip();
				}
				else if (stream_.LocalName == "Value_IDSTRING" && stream_.NodeType == XmlNodeType.Element) 
				{
					if (ds.Results!=null && iTableIndex < ds.Results.moz.Count && iColumnIndex < ((Object[])ds.Results.moz[iTableIndex]).Length)
					{
						((Object[])(ds.Results.moz[iTableIndex]))[iColumnIndex] = (String)Convert.ToString (stream_.GetAttribute ("Value"));
						++iColumnIndex;
					}
					stream_.Skip();
				}
				else if (stream_.LocalName == "Value_ID" && stream_.NodeType == XmlNodeType.Element) 
				{
					if (ds.Results!=null && iTableIndex < ds.Results.moz.Count && iColumnIndex < ((Object[])ds.Results.moz[iTableIndex]).Length)
					{
						String string_ = (String)(stream_.GetAttribute ("Value"));
						// Text that is not a plain number stores 0 instead of throwing. The column
						// still advances, so later values keep their positions.
						if (WorkbookUtilities.IsPlainNumber(string_))
						{
							((Object[])(ds.Results.moz[iTableIndex]))[iColumnIndex] = (EnumTextMapper.ParseDouble(string_));
							++iColumnIndex;
						}
						else
						{
							((Object[])(ds.Results.moz[iTableIndex]))[iColumnIndex] = 0;
							++iColumnIndex;						    
						}
					}
					stream_.Skip();
				}
				else if (stream_.LocalName == "Value_datetime" && stream_.NodeType == XmlNodeType.Element) 
				{
					if (ds.Results!=null && iTableIndex < ds.Results.moz.Count && iColumnIndex < ((Object[])ds.Results.moz[iTableIndex]).Length)
					{
						((Object[])(ds.Results.moz[iTableIndex]))[iColumnIndex] = (DateTime)(Convert.ToDateTime ((string)(stream_.GetAttribute ("Value"))));
						++iColumnIndex;
					}
					stream_.Skip();
				}
				else if (stream_.LocalName == "Value_BOOL" && stream_.NodeType == XmlNodeType.Element) 
				{
					if (ds.Results!=null && iTableIndex < ds.Results.moz.Count && iColumnIndex < ((Object[])ds.Results.moz[iTableIndex]).Length)
					{
						((Object[])(ds.Results.moz[iTableIndex]))[iColumnIndex] = (bool)((((String)(stream_.GetAttribute("Value")))==("True"))?true:false);
						++iColumnIndex;
					}
					stream_.Skip();
				}
				else if (stream_.LocalName == "Value_DBNULL" && stream_.NodeType == XmlNodeType.Element) 
				{
					if (ds.Results!=null && iTableIndex < ds.Results.moz.Count && iColumnIndex < ((Object[])ds.Results.moz[iTableIndex]).Length)
					{								
						((Object[])(ds.Results.moz[iTableIndex]))[iColumnIndex] = null;
						++iColumnIndex;
					}
					stream_.Skip();
				}
				else
					stream_.Skip();
			}
			// This consumes this Table's end tag, so the caller's loop goes on with the next
			// sibling.
			stream_.ReadEndElement();
		}


		//
		// <summary>
		//	checks the namespace and the Table start tag
		//		and keeps the namespace in the name table
		// </summary>
		// <param name="stream_"></param>
		/************************************************************************/
		private void FindPrefix (System.Xml.XmlTextReader stream_)
		{
			// This must be set before the first read, so that whitespace between elements never
			// shows up as a node in the loops.
			stream_.WhitespaceHandling = WhitespaceHandling.Significant;
			stream_.MoveToContent ();

			string strNS = stream_.NamespaceURI;
			
			// The namespace is checked before the tag name, so a foreign document fails with
			// InvalidSchema even when its root is named Table.
			if (!EnumTextMapper.AcceptAnyName(strNS))
			{
				//schema or some other invalid serialized package
				throw new FormulaException (ErrorCode.InvalidSchema, "schema definition is truncated: bad namespace uri: "+strNS);
			}

			if (stream_.NodeType != XmlNodeType.Element || stream_.LocalName != "Table")
			{
				//we should have a Table tag here
				throw new ApplicationException ("desrialization data does not belong to an instance of SerializedStartValues");
			}

			//
			// get NameTable instance
			//	we need this to do string comparison
			//	which is supposedly faster than simple string compare
			XmlNameTable NT_ = stream_.NameTable;
			// The atomized string lets later comparisons against this namespace be done by
			// reference.
			this.strSchemaNS = NT_.Add (strNS);
		}
	}
}





namespace Collections9
{
	/// <summary>
	/// Collection of named items
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Reflection.DefaultMember("Item")]
	public class NamedItemCollection : System.Collections.CollectionBase
	{
		private Owners.ActionKey owner;
      
		//constructor
		// <summary>
		//	constructor to setup the collection with its owner
		//	</summary>
		internal NamedItemCollection(Owners.ActionKey actionKey)
		{
			owner=actionKey;
		}
      

		// <summary>
		//	internal methods to Interact with this collection
		// </summary>
		internal void InsertEntry(int index ,SheetItem item)
		{
			// An index equal to Count appends. An index below 0 or above Count throws
			// ArgumentOutOfRangeException.
			InnerList.Insert(index,item);
		}
        
		// <summary>
		//	internal methods to Interact with this collection
		// </summary>
		internal void CopyFrom(NamedItemCollection source)
		{
			for (int index=0;index<source.Count;index++)
			{
				SheetItem sourceItem=source.GetItem(index);
				// Each copy is created with this collection as its parent and added after any
				// existing items. The source is left unchanged.
				SheetItem copy=new SheetItem(this);
				copy.CopyFrom(sourceItem);
				InnerList.Add(copy);
			}
		}

        
        

		// <summary>
		// set/get methods of this class.
		//	Two indexors of this class, first with 
		//		int because it is a collection
		//	Second with string value 
		//		to return the object with this name in this collection.
		//	</summary>
		[System.Runtime.CompilerServices.SpecialName]
		public SheetItem GetItem(int index)
		{
			return ((SheetItem)(InnerList[index]));
		}

		[System.Runtime.CompilerServices.SpecialName]
		public SheetItem FindByName(string index)
		{
			// Names are compared exactly, and the first match wins when names are duplicated.
			// Returns null if there is no match.
			foreach(SheetItem item in InnerList)
				if (item.Name()==index)
				{
					return item;
				}
			return null;
		}
	

		// <summary>
		//	Get the index of the item with the given name, -1 if there is none
		//	</summary>
		internal int IndexOfName(string refSectionKey)
		{
			int i=0;
			for(; i<InnerList.Count; i++)
			{
				SheetItem item=(SheetItem)InnerList[i];
				if(item.Name()==refSectionKey)
					return i;
			}

			return -1;
		}
		
		// <summary>
		//	Return true if there is at least one item with a style set in this collection
		//	</summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal bool HasActiveItems()
		{
			for (int i=0; i < Count; ++i)
				if ((int)GetItem(i).Style() != 0)
					return true;

			return false;
		}

		// <summary>
		//	Add new item to this collection
		//	</summary>
		internal void AddEntry(SheetItem item)
		{
			InnerList.Add(item);
		}

		// <summary>
		//	Get the owner of this collection
		//	</summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal Owners.ActionKey Owner()
		{
			return owner;
		}
	}    
}




namespace Ordering2
{
	internal class SortKeyComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			Sorting7.SortKey left=(Sorting7.SortKey)x;
			Sorting7.SortKey right=(Sorting7.SortKey)y;

			// Orders by agqk first and by agql only on a tie. It returns 0 only when both fields
			// are equal.
			if(left.agqk>right.agqk)
				return 1;
			else if(left.agqk==right.agqk)
			{
				if(left.agql>right.agql)
				{
					return 1;
				}
				else if (left.agql==right.agql)
				{
					return 0;
				}
				else
				{
					return -1;
				}
			}
			else
			{
				return -1;
			}
		} 
	}
}




namespace Ranges5
{
	internal class SpanRange
	{
		public SpanRange()
		{
		}

		public int Start=0;

		public int Length=0;

		public bool IsEnabled=false;

		public int CompareToRange(int i)
		{
			if (i<Start)
			{
				return -1;
			}
			else if (i>Start+Length)
			{
				return 1;
			}
			else
			{
				return 0;
			}
		}
	}
}
