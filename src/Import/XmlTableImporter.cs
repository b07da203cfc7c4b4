/*
 * Reads an XML file and lays its attribute values and element text out as columns of a sheet,
 * registering each column with the given ActionKey. CollectNodeValues walks the element tree
 * recursively and groups ImportEntry objects by element path in the static tables GroupsByKey and
 * GroupOrder. CountRows and DistributeRepeatCounts then size the output, and ImportXmlTable writes
 * each group's entries as columns in the order their paths were first stored. Because that state
 * is static, ImportXmlTable clears it before each walk, and two imports running at once would
 * share the same tables.
 */
using System;
using App.Pages.Items;
using Owners;
using System.Xml;
using Spreadsheet3;
using Documents;
using System.Collections;
using Converters2;
using ImportModel;
using Config2;
using App.Xml;
using Geometry3;

namespace Import{
	
	/// <summary>
	/// The static fields below are set by the static constructor and reset at the start of each
	/// import.
	/// </summary>
	internal class XmlTableImporter
	{
		/// <summary>
		/// Deepest level passed to InitializeEntry since the last reset; CountRows compares entry
		/// levels against it.
		/// </summary>
		static internal int MaxLevel;

		static internal int SequenceNumber;

		/// <summary>
		/// Next order number given to a path when its group is first stored, so GroupOrder values
		/// run 0, 1, 2… in storage order.
		/// </summary>
		static internal int GroupCounter;

		/// <summary>
		/// Parent path that CountRows last added to; each import resets it to "" first.
		/// </summary>
		static internal string LastParentPath;

		/// <summary>
		/// Maps a path string, built by CollectNodeValues from element local names, to an ArrayList
		/// of ImportEntry.
		/// </summary>
		static internal Hashtable GroupsByKey;

		/// <summary>
		/// Maps the same path keys to their GroupCounter value, which fixes the column order when
		/// writing.
		/// </summary>
		static internal Hashtable GroupOrder;

		static internal ArrayList AuxList1;

		static internal ArrayList AuxList2;

		/// <summary>
		/// When flag 25816 is set, appends a SheetItem for one column to the action's items and
		/// records the page index and a source path in its layout info. If name is empty, the item
		/// is named after the part of path that follows the last separator string, and path is
		/// stored unchanged; otherwise name is joined to path. Because the item is added to the
		/// list, later FindByName calls in ImportXmlTable find it.
		/// </summary>
		static internal void AddColumn(PageItem page, ActionKey action, string path, int columnIndex, string name)
		{
				if (FeatureFlags.atbg(25816))
				{
					SheetItem item;
					item = new Documents.SheetItem(action.GetItems(), name, columnIndex);
					item.Comment(name);
					item.akbl = new zv.LayoutInfo() ;
					item.akbl.aogn = page.Index ;
					item.akbl.aogp = FeatureFlags.atbh(742194);
					if (name.Length > 0)
						item.akbl.aogo = path+FeatureFlags.atbh(742210)+name ;
					else
					{
						item.SetName(path.Substring(path.LastIndexOf(FeatureFlags.atbh(742218)) + 1));
						item.akbl.aogo = path ;
					}
					action.GetItems().AddEntry(item) ;
				}
		}

		/// <summary>
		/// Gives a fresh entry its first value, so Values.Count is 1 afterwards. path must contain
		/// '/', or Substring gets -1 and throws; for example "/a/b" gives ParentPath "/a". MaxLevel
		/// is raised to level when level exceeds it.
		/// </summary>
		static internal void InitializeEntry(string name, object value, int level, string path, ImportEntry entry)
		{
			entry.Name = name;
			entry.Values.Add(value);
			entry.Level = level;
			entry.Path = path;
			int separator;
			separator = path.LastIndexOf('/');
			entry.ParentPath = path.Substring(0, separator);
			if (level > MaxLevel)
				MaxLevel = level;
		}

		/// <summary>
		/// True only for exactly one attribute whose name starts with the flag string;
		/// CollectNodeValues then skips the attribute branch and tries the single-text-child
		/// branch.
		/// </summary>
		static internal bool HasOnlyPrefixedAttribute(XmlAttributeCollection attributes)
		{
			XmlAttribute attribute=default(XmlAttribute);
			if (attributes.Count==1)
			{
				attribute=attributes[0];
				if (attribute.Name.StartsWith(FeatureFlags.atbh(742224)))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Does nothing when flag 25820 is set. On the first visit to a path, new entries are
		/// stored as a group under it. On later visits (a repeated element), each value is appended
		/// to the group entry of the same name, so Values.Count grows by one per occurrence. Child
		/// elements recurse with level + 1; depth, sheet, row and column pass through unchanged.
		/// </summary>
		static internal void CollectNodeValues(PageItem page, ActionKey action, XmlElement element, int depth, string path, Sheet sheet, int row, int column, int level)
		{
				if (FeatureFlags.atbg(25820))
				{
					return;
				}
					ArrayList entries;
					entries = new System.Collections.ArrayList();
					bool found;
					// found is set once any value of this element joins an existing entry; each
					// unmatched attribute or text of this element is still added as a new entry.
					found = false;
					path = path+FeatureFlags.atbh(742238)+element.LocalName;
					XmlAttributeCollection attributes ;
					attributes = element.Attributes;
					XmlNodeList children;
					children = element.ChildNodes;
					// An attribute branch and a single-text branch are exclusive, but the child
					// loop below runs in both cases.
					if (attributes.Count > 0 && !HasOnlyPrefixedAttribute(attributes))
					{
						row = 0;
						for (int i = 0;((i < attributes.Count));i ++)
						{
							XmlAttribute attribute;
							attribute = attributes[i];
							// First visit to this path: entries are collected locally and stored
							// once the loop ends.
							if (!GroupsByKey.Contains((object)path))
							{
								ImportEntry entry;
								entry = new ImportModel.ImportEntry();
								InitializeEntry(attribute.Name, attribute.Value, level, path, entry);
								entries.Add(entry);
							}
							else
							{
								ArrayList group;
								ImportEntry match;
								group = ((ArrayList)GroupsByKey[(object)path]);
								match = null;
								for (int k = 0;((k < group.Count));k ++)
								{
									ImportEntry candidate;
									candidate = ((ImportEntry)group[k]);
									if (candidate.Name == attribute.Name)
									{
										match = candidate;
										break;
									}
								}
								if (match != null)
								{
									match.Values.Add(attribute.Value);
									found = true;
								}
								if (match == null)
								{
									string value;
									value = attribute.Value;
									// An unmatched attribute on a repeat visit joins the group
									// only if its value is non-empty and does not contain the flag
									// string.
									if (value.Length > 0 && value.IndexOf(FeatureFlags.atbh(742244)) == -1)
									{
										ImportEntry entry;
										entry = new ImportModel.ImportEntry();
										InitializeEntry(attribute.Name, value, level, path, entry);
										group.Add(entry);
									}
								}
							}
						}
						if (entries.Count > 0)
						{
							// Stored only when some entry was made, so no path maps to an empty
							// list and group[0] is always readable later.
							GroupsByKey.Add((object)path, (object)entries);
							GroupOrder.Add((object)path, (object)GroupCounter);
							GroupCounter++;
						}
					}
					else
						if (children!=null && children.Count==1)
					{
						object child;
						child = children[0];
						if (child is XmlText)
						{
							ImportEntry entry;
							entry = new ImportModel.ImportEntry();
							InitializeEntry(element.Name, element.InnerText, level, path, entry);
							entries.Add(entry);
						}
					}
					// For a text-only element seen for the first time, the local entry is stored
					// here, when its text child is reached. On a repeat visit that local entry is
					// dropped and the text is appended to the group instead.
					if (children.Count > 0)
					{
						for (int i = 0;((i < children.Count));i ++)
						{
							object child;
							child = children[i];
							if ( !(child is XmlElement) && !(child is XmlComment))
							{
								// The Contains check keeps Hashtable.Add from getting a duplicate
								// key when there are several non-element children. For <x
								// a="1">t</x> seen first, the attribute branch has already stored
								// the group, so "t" goes to the else branch and is added as an
								// entry named x.
								if (!GroupsByKey.Contains((object)path))
								{
									if (entries.Count > 0)
									{
										GroupsByKey.Add((object)path, (object)entries);
										GroupOrder.Add((object)path, (object)GroupCounter);
										GroupCounter++;
									}
								}
								else
									if (child is XmlText)
								{
									string parentName;
									parentName = ((XmlText)child).ParentNode.Name;
									ArrayList group;
									ImportEntry match;
									group = ((ArrayList)GroupsByKey[(object)path]);
									match = null;
									for (int k = 0;((k < group.Count));k ++)
									{
										ImportEntry candidate;
										candidate = ((ImportEntry)group[k]);
										if (candidate.Name == parentName)
										{
											match = candidate;
											break;
										}
									}
									if (match != null)
									{
										match.Values.Add(((XmlText)child).Value);
										found = true;
									}
									if (match == null)
									{
										string value;
										value = ((XmlText)child).Value;
										if (value.Length > 0 && value.IndexOf(FeatureFlags.atbh(742250)) == -1)
										{
											ImportEntry entry;
											entry = new ImportModel.ImportEntry();
											InitializeEntry(parentName, value, level, path, entry);
											group.Add(entry);
										}
									}
								}
							}
							else
								if (child is XmlElement)
							{
								XmlElement childElement;
								childElement = (XmlElement)child;
								CollectNodeValues(page, action, childElement, depth, path, sheet, row, column, level + 1);
							}
						}
					}

		}

		/// <summary>
		/// Works on the static GroupsByKey, not on the argument, and does nothing when flag 25824
		/// is set. For each group whose first entry holds count &gt; 1 values, every single-valued
		/// entry is given count more rows of RepeatCount. This applies to groups whose key appears
		/// anywhere inside that entry's ParentPath and to groups sharing its parent, including its
		/// own group. Example: a group repeated 3 times gives its single-valued siblings
		/// RepeatCount 3.
		/// </summary>
		static void DistributeRepeatCounts(Hashtable groups)
		{
			if (FeatureFlags.atbg(25824))
			{
				return;
			}
			ArrayList keys;
			keys = new System.Collections.ArrayList(GroupsByKey.Keys);
			keys.Sort();
			for (int i = 0;((i < keys.Count));i ++)
			{
				string key;
				key = (string)keys[i];
				ArrayList group;
				ImportEntry first;
				group = ((ArrayList)GroupsByKey[(object)key]);
				first = (ImportEntry)group[0];
				int count;
				count = first.Values.Count;
				if (count > 1)
				{
					string parentPath;
					int k;
					parentPath = first.ParentPath;
					for (k = 0;((k < keys.Count));k ++)
					{
						string otherKey;
						string otherParent;
						ArrayList otherGroup;
						int m;
						ImportEntry entry;
						int valueCount;
						otherKey = (string)keys[k];
						otherParent = otherKey.Substring(0, otherKey.LastIndexOf('/'));
						// IndexOf is a substring test, not a prefix test.
						if (parentPath.IndexOf(otherKey) != -1 || otherParent==parentPath)
						{
							otherGroup = ((ArrayList)GroupsByKey[(object)otherKey]);
							for (m = 0;((m < otherGroup.Count));m ++)
							{
								entry = (ImportEntry)otherGroup[m];
								valueCount = entry.Values.Count;
								if (valueCount == 1)
									entry.RepeatCount += count;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Throws when flag 25828 is set and reads the static GroupsByKey. With MaxLevel 2, it sums
		/// the value counts of every level-2 entry, so entries with 2 and 3 values give 5.
		/// Otherwise deepest-level entries add their largest count. Shallower entries add their
		/// count when their parent path differs from and does not contain LastParentPath, and
		/// otherwise may raise parentTotal to a larger count above 1.
		/// </summary>
		static int CountRows(Hashtable groups)
		{
			int parentTotal;
			parentTotal = 0;
			int levelTotal;
			levelTotal = 0;
			if (FeatureFlags.atbg(25828))
			{
				throw new InvalidOperationException();
			}
			ArrayList keys;
			keys = new System.Collections.ArrayList(GroupsByKey.Keys);
			keys.Sort();
			for (int i = 0;((i < keys.Count));i ++)
			{
				string key;
				key = (string)keys[i];
				ArrayList group;
				group = ((ArrayList)GroupsByKey[(object)key]);
				for (int k = 0;((k < group.Count));k ++)
				{
					ImportEntry entry;
					entry = (ImportEntry)group[k];
					int count;
					count = entry.Values.Count;
					if (MaxLevel == 2)
					{
						if (entry.Level == MaxLevel)
						{
							levelTotal += count;
						}
					}
					else if (entry.Level >= MaxLevel)
					{
						if (levelTotal < count)
							levelTotal = count;
					}
					else if (entry.ParentPath != LastParentPath && (LastParentPath.Length == 0 || entry.ParentPath.IndexOf(LastParentPath) == -1))
					{
						parentTotal += count;
						LastParentPath = entry.ParentPath;
					}
					else if (parentTotal < count && count > 1)
					{
						parentTotal = count;
						LastParentPath = entry.ParentPath;
					}
				}
			}
			return levelTotal + parentTotal;
		}

		/// <summary>
		/// A range with the same first and last row gets its end row moved one further, so it spans
		/// two rows; the result is formatted as A1 text.
		/// </summary>
		static string FormatExtent(ActionKey action)
		{
			Extent extent = default(Extent);
			extent.RowStart = action.FirstRow();
			extent.ColumnStart = action.FirstColumn();
			extent.RowEnd = action.LastRow();
			if (action.LastRow()-action.FirstRow()==0)
			extent.RowEnd ++;
			extent.ColumnEnd = action.LastColumn();
			return EnumTextMapper.FormatRangeA1(extent);
		}

		/// <summary>
		/// Runs only when flag 25832 is set. The order is: reset the static state, collect, count
		/// rows, distribute repeats, write each group's columns from startRow + 1 down, write the
		/// header names at startRow, then set the action's range and kinds. A document with no root
		/// element returns before anything is reset.
		/// </summary>
		static internal void ImportXmlTable(PageItem page, string fileName, Sheet sheet, ActionKey action, int startRow, int startColumn)
		{
			if (FeatureFlags.atbg(25832))
			{
					try
					{
						int level = 0;
						int row = 0;
						int column = 0;
						string previousKey;
						previousKey = "";
						string previousParent;
						previousParent = "";
						int lastCount;
						lastCount=0;
						int rowBase;
						// Data starts one row below the header row at startRow.
						rowBase = startRow + 1;
						XmlDocument document ;
						document = XmlHelper.LoadXmlFromFile(fileName);
						XmlElement root;
						root = document.DocumentElement;
						if (root == null)
						{
							return;
						}
						page.Color = root.LocalName ;
						page.Caption = root.LocalName + FeatureFlags.atbh(742256) ;
						int columnIndex;
						columnIndex = 0;
						row = startRow + 1;
						column = startColumn;
						MaxLevel = 0;
						GroupCounter = 0;
						LastParentPath = "";
						GroupsByKey.Clear();
						GroupOrder.Clear();
						CollectNodeValues(page, action, root, 0, "", sheet, row, column, level);
						int rowCount;
						rowCount = CountRows(GroupsByKey);
						DistributeRepeatCounts(GroupsByKey);
						ArrayList orders;
						orders = new System.Collections.ArrayList(GroupOrder.Values);
						ArrayList orderedKeys;
						orderedKeys = new System.Collections.ArrayList();
						// GroupOrder values are distinct, so matching each sorted value back to
						// its key lists the paths in the order they were first stored.
						orders.Sort();
						foreach (int order in orders)
						{
							IDictionaryEnumerator enumerator;
							enumerator = GroupOrder.GetEnumerator();
							while (enumerator.MoveNext())
							{
								int value;
								value = (int)enumerator.Value;
								if (order == value)
									orderedKeys.Add(enumerator.Key);
							}
						}
						for (int i = 0;((i < orderedKeys.Count));i ++)
						{
							string key;
							ArrayList group;
							ImportEntry first;
							key = (string)orderedKeys[i];
							if (i > 0)
							{
								previousKey = (string)orderedKeys[i - 1];
								previousParent = previousKey.Substring(0, previousKey.LastIndexOf('/'));
							}
							group = ((ArrayList)GroupsByKey[key]);
							first = (ImportEntry)group[0];
							// A multi-valued group whose parent is unrelated to the previous key's
							// parent starts below the previous block (rowBase + lastCount); every
							// other group restarts at startRow + 1.
							if (previousParent != first.ParentPath && first.ParentPath.IndexOf(previousParent) == -1 && first.Values.Count > 1)
								rowBase = rowBase + lastCount;
							else
								rowBase = startRow + 1;
							row = rowBase;
							for (int k = 0;((k < group.Count));k ++)
							{
								ImportEntry entry;
								entry = (ImportEntry)group[k];
								SheetItem existing;
								existing = action.GetItems().FindByName(entry.Name);
								if (existing == null)
								{
									AddColumn(page, action, key, columnIndex, entry.Name);
								}
								else
								{
									// Repeated column names get a numeric suffix: the first repeat
									// raises columnOffset from 0 to 1 and is named name + "2".
									existing.columnOffset++;
									AddColumn(page, action, key, columnIndex, entry.Name + (existing.columnOffset + 1));
								}
								ArrayList values;
								values = entry.Values;
								// Multi-valued entries write one value per row; a single value
								// fills RepeatCount rows, or rowCount rows when RepeatCount is 0.
								if (values.Count > 1)
								{
									for (int m = 0;((m < values.Count));m ++)
									{
										sheet.SheetData().GetItem(row, column).SetValue(values[m]);
										row++;
									}
								}
								else
									if (entry.RepeatCount>0)
								{
									for (int m = 0;((m < entry.RepeatCount));m ++)
									{
										sheet.SheetData().GetItem(row, column).SetValue(values[0]);
										row++;
									}
								}
								else
								{
									for (int m = 0;((m < rowCount));m ++)
									{
										sheet.SheetData().GetItem(row, column).SetValue(values[0]);
										row++;
									}
								}
								columnIndex++;
								column++;
								row = rowBase;
								if (entry.RepeatCount != 0)
									lastCount = entry.RepeatCount;
								else
									if (entry.Values.Count>0)
									lastCount = entry.Values.Count;
							}
						}
						for (int i = 0;((i < action.GetItems().Count));i ++)
							sheet.SheetData().GetItem(startRow, startColumn + i).SetStringValue(action.GetItems().GetItem(i).Name());
						sheet.ApplyWholeSheet();
						action.SetFirstRow(startRow);
						action.SetFirstColumn(startColumn);
						// The last row is set to rowCount itself, not offset by startRow.
						action.SetLastRow(rowCount);
						action.SetLastColumn(action.GetItems().Count - 1);
						sheet.Book().importedTableCount++;
						action.SetKind(1);
						action.GetFilterRange().SetAddressText(FormatExtent(action));
						action.SetSourceKind(alr.ValueKind.Xml);
						action.SetId(sheet.EnsureOutline().Count);
						action.SetListKind(jp.MarkerKind.Imported);
					}
					catch (System.Exception )
					{
						throw;
					}
			}

		}

		/// <summary>
		/// Sets the starting values of the static state; ImportXmlTable resets the same fields,
		/// apart from SequenceNumber and the two lists, before each walk.
		/// </summary>
		static XmlTableImporter()
		{
			MaxLevel = 0;
			SequenceNumber = 0;
			GroupCounter = 0;
			LastParentPath = "";
			GroupsByKey = new System.Collections.Hashtable();
			GroupOrder = new System.Collections.Hashtable();
			AuxList1 = new System.Collections.ArrayList() ;
			AuxList2 = new System.Collections.ArrayList() ;
		}
	}

	
	
}

namespace ImportModel
{
	using System;
	using System.Collections;
	
	/// <summary>
	/// One output column: a Name, one Values element per occurrence collected, and the Path,
	/// ParentPath and Level it came from. RepeatCount is the number of rows a single value fills.
	/// The constructor starts Values empty so that InitializeEntry can Add to it, and sets Mode to
	/// 2 and Index to -1.
	/// </summary>
	internal class ImportEntry
	{
		 internal string Path;

		 internal string ParentPath;

		 internal string Name;

		 internal ArrayList Values;

		 internal int Level;

		 internal int Index;

		 internal int RepeatCount;

		 internal int Mode;

		internal ImportEntry()
		{
			Mode = 2;
			Index = -1;
			Values = new System.Collections.ArrayList() ;
		}
	}

	
}
