/*
 * Gathers what a workbook export needs and undoes the temporary renames afterwards. Prepare saves
 * each sheet's name and builds and keeps one ChartExport2.ExportContext per sheet. It then
 * suffixes named items that have a position and builds link nodes from the serialized source list.
 * Next it keeps one ItemKey per distinct cell format and maps every cell style to a chart kind by
 * its number-format id. RestoreNames writes back the sheet and item names that Prepare saved, so
 * it belongs after Prepare. ResolveName turns a cell's formula bytes into text through a
 * ResultDispatcher that shares the same workbook.
 */
using System;
using System.Collections;

using Config2;
using App.Conversion;

namespace Analysis {
	internal class ReportBuilder {
		internal Metadata7.Workbook2 document;
		internal System.Collections.ArrayList groups;
		internal System.Collections.ArrayList extraList;
		internal System.Collections.ArrayList auxList;
		/// <summary>
		/// Filled by AddSourceNodes in order, so every part node of one id sits next to the others;
		/// ResolveLinkTypes walks this list backwards and depends on that adjacency.
		/// </summary>
		internal System.Collections.ArrayList linkNodes;
		/// <summary>
		/// One ItemEntry per cell style, added by ResolveLinkTypes, at the same index as the style
		/// and as linkTypes.
		/// </summary>
		internal System.Collections.ArrayList rowItems;
		internal System.Collections.ArrayList handlers;
		internal xd.ChartKind[] linkTypes;
		internal Hashtable labelMap;
		/// <summary>
		/// One saved name per sheet, filled by Prepare and read back by RestoreNames; its length is
		/// fixed here from the sheet count at construction.
		/// </summary>
		private String[] diagramNames;
		/// <summary>
		/// Maps a named item's index to the name it had before RenameNamedItems appended its
		/// position.
		/// </summary>
		internal Hashtable renamedKeys;
		/// <summary>
		/// XmlReportWriter reads each entry as a CellFormat and writes it as connector number index
		/// + 1.
		/// </summary>
		internal ArrayList segments;
		private Dispatch.ResultDispatcher dispatcher;

		/// <summary>
		/// The value kind of each cell style (linkTypes, by style index) and the formula text of a
		/// cell (ResolveName), under the names the sheet writer uses.
		/// </summary>
		internal xd.ChartKind[] aqye { get { return linkTypes; } }

		internal ReportBuilder(Metadata7.Workbook2 document) {
				this.document = document;
				this.groups = new System.Collections.ArrayList();
				this.rowItems = new System.Collections.ArrayList();
				this.auxList = new System.Collections.ArrayList();
				this.linkNodes = new System.Collections.ArrayList();
				this.rowItems = new System.Collections.ArrayList();
				this.handlers = new System.Collections.ArrayList();
				this.extraList = new System.Collections.ArrayList();
				this.labelMap = new Hashtable();
				// Sized from the sheet count now, so Prepare and RestoreNames assume the workbook
				// gains no sheets in between.
				this.diagramNames = new string[document.GetWorkbook().Count];
				this.renamedKeys = new Hashtable();
				this.segments = new ArrayList();
				this.dispatcher = new Dispatch.ResultDispatcher(document.GetWorkbook());
		}

		/// <summary>
		/// With no formula bytes, returns the stored formula text. If the definition map knows the
		/// bytes, it formats the formula of the cell they point to on the same sheet, relative to
		/// this cell's row and column, with addRoot set only for a non-absolute formula. That
		/// branch returns null when the target has no formula info. Unknown bytes are formatted
		/// directly with addRoot false.
		/// </summary>
		public String ResolveName(Evaluation2.Cell cell) {
			int blockIndex = 0 , itemIndex = 0;
			byte[] secID;
			
			secID = cell.GetFormulaBytes();

			if (secID == null) return cell.GetFormulaData().Text;

			if (document.GetWorkbook().GetDefinitionMap().Contains(1, secID) == true) {
				document.GetWorkbook().GetDefinitionMap().GetIndices(secID, out blockIndex , out itemIndex);
				Evaluation2.Cell target = cell.GetSheet().GetCell(blockIndex , itemIndex);
				// Both parent indices are -1 here, the same values the five-argument overload on
				// the else path passes.
				if (target.GetFormulaInfo() != null) return dispatcher.FormatResult(-1, -1, target.GetFormulaInfo().GetKey(), cell.GetRow(), cell.GetColumn(), !target.GetFormulaInfo().IsAbsolute());
				return null;
			} else {
				return dispatcher.FormatResult(-1, secID, cell.GetRow(), cell.GetColumn(), false);
			}
		}

		internal void RestoreNames() {
			int i;
			// Uses the raw setter to put back exactly the names Prepare saved.
			for (i = 0; i < diagramNames.Length; i++) document.GetWorkbook().GetSheetAt(i).SetNameRaw(diagramNames[i]);
			ICollection keys = renamedKeys.Keys;
			foreach (int key in keys) document.GetWorkbook().GetNamedItems().GetItemAt(key).SetSpeciesNameRaw((string)renamedKeys[key]);
		}

		/// <summary>
		/// BuildSerializedState yields the cell formats at index 0, the cell styles at index 1 and
		/// the source items at index 2. Link nodes must exist before ResolveLinkTypes reads them.
		/// Each sheet's context is built before RenameNamedItems runs, so it sees the original item
		/// names. Hashtable.Add in RenameNamedItems throws on a key it already holds, so a second
		/// Prepare on one builder fails.
		/// </summary>
		internal void Prepare() {
			object[] state = ValueConverter.BuildSerializedState(document);
			for (int i = 0; i < document.GetWorkbook().Count; i++) {
				Spreadsheet3.Sheet sheet = document.GetWorkbook().GetSheetAt(i);
				diagramNames[i] = sheet.Name();
				ChartExport2.ExportContext context = new ChartExport2.ExportContext(this, sheet);
				context.BuildModel(this);
				handlers.Add(context);
			}
			RenameNamedItems();
			AddSourceNodes((ArrayList)state[2]);
			CollectGroups((ArrayList)state[0]);
			ResolveLinkTypes((Workbook.CellList)state[1]);
		}

		/// <summary>
		/// Only items with a non-zero position are renamed: name, then a separator string, then the
		/// position. For example, an item at index 3 with position 2 keeps its old name under key 3
		/// and gets the suffix ending in 2.
		/// </summary>
		private void RenameNamedItems() {
			Sheets.Names.NamedItemCollection items = document.GetWorkbook().GetNamedItems();
			for (int i = 0; i < items.Count; i++) {
				App.Records2.PokemonRecord item = items.GetItemAt(i);
				if (item.GetPosition() != 0) {
					renamedKeys.Add(i, item.GetSpeciesName());
					item.SetSpeciesNameRaw(item.GetSpeciesName() + FeatureFlags.GetString(615368) + item.GetPosition());
				}
			}
		}

		/// <summary>
		/// Builds a node of kind Standard named by a fixed prefix plus the id. It holds a single
		/// Container element that carries one fixed pair of strings.
		/// </summary>
		private void AddDefaultLinkNode(int id) {
			ake.LinkNode node = new ake.LinkNode();
			linkNodes.Add(node);
			node.Name = FeatureFlags.GetString(615374) + id;
			node.Kind = xd.ChartKind.Standard;
			so.ElementRecord record = new so.ElementRecord(aqd.ElementKind.Container, null);
			node.Elements.Add(record);
			record.sys.Add(new string[] { FeatureFlags.GetString(615380), FeatureFlags.GetString(615420) });
		}

		internal void AddSourceNodes(ArrayList sources) {
			// Id 0 always gets a default node first, ahead of any source.
			AddDefaultLinkNode(0);
			for (int i = 0; i < sources.Count; i++) {
				bhs.SourceItem source = (bhs.SourceItem)sources[i];
				int id = source.agge;
				string text = source.aggf;
				// An empty text with a positive id falls back to the built-in label text for that
				// id.
				if (ValueConverter.IsNullOrEmpty(text) && id > 0) text = Styling5.ReportStyles.GetLabelText(id);
				if (!ValueConverter.IsNullOrEmpty(text)) {
					// A text that contains the marker string is not split; the id just gets a
					// default node.
					if (text.IndexOf(FeatureFlags.GetString(615426)) != -1) {
						AddDefaultLinkNode(id);
					} else {
						string[] parts = ValueConverter.SplitQuotedList(text);
						// For a text that splits into 3 parts under id 5, nodes 0 and 1 get names
						// built from 5 and their part index plus an extra attribute. The last node
						// gets the plain prefix-plus-5 name. SetPartCount(3) is then called on
						// that last node only.
						if (parts.Length > 1) {
							ake.LinkNode node = null;
							for (int part = 0; part < parts.Length; part++) {
								string name;
								if (part != parts.Length - 1) name = FeatureFlags.GetString(615444) + id + FeatureFlags.GetString(615450) + part;
								else name = FeatureFlags.GetString(615456) + id;
								node = new ake.LinkNode();
								node.InitFromCode(name, id, parts[part]);
								if (part != parts.Length - 1) node.Attributes.Add(new string[] { FeatureFlags.GetString(615462), FeatureFlags.GetString(615494) });
								linkNodes.Add(node);
							}
							node.SetPartCount(parts.Length);
						} else {
							ake.LinkNode node = new ake.LinkNode();
							node.InitFromCode(FeatureFlags.GetString(615506) + id, id, text);
							linkNodes.Add(node);
						}
					}
				} else if (id > 0) {
					ake.LinkNode node = new ake.LinkNode();
					node.InitFromId(id);
					linkNodes.Add(node);
				}
			}
		}

		/// <summary>
		/// A linear search over the groups found so far keeps only the first format of each class
		/// that ItemKey.Matches accepts, in order of first appearance.
		/// </summary>
		internal void CollectGroups(ArrayList formats) {
			for (int i = 0; i < formats.Count; i++) {
				App.Formatting2.CellFormat format = (App.Formatting2.CellFormat)formats[i];
				bool found = false;
				for (int g = 0; g < groups.Count; g++) {
					ItemKeys.ItemKey key = (ItemKeys.ItemKey)groups[g];
					if (key.Matches(format)) {
						found = true;
						break;
					}
				}
				if (!found) groups.Add(new ItemKeys.ItemKey(format));
			}
		}

		internal void ResolveLinkTypes(Workbook.CellList cells) {
			Hashtable kinds = new Hashtable();
			// Walks backwards and writes one kind per id. A later write replaces an earlier one,
			// so the node nearest the list's start wins for a repeated id.
			for (int i = linkNodes.Count - 1; i >= 0; i--) {
				ake.LinkNode node = (ake.LinkNode)linkNodes[i];
				if (node.IsGrouped) {
					int id = node.Id;
					// Consumes the run of earlier nodes that share the grouped node's id. On
					// reaching a different id, i++ steps back so the outer i-- lands on that node.
					for (i--; i >= 0; i--) {
						ake.LinkNode previous = (ake.LinkNode)linkNodes[i];
						if (previous.Id != id) {
							i++;
							break;
						}
						// A preceding node of any kind other than Grouped or Stacked lends its
						// kind. Otherwise an Overlay or Unknown grouped node becomes Standard, and
						// any other takes the preceding node's kind.
						if (previous.Kind != xd.ChartKind.Grouped && previous.Kind != xd.ChartKind.Stacked) {
							kinds[node.Id] = previous.Kind;
						} else if (node.Kind == xd.ChartKind.Overlay || node.Kind == xd.ChartKind.Unknown) {
							kinds[node.Id] = xd.ChartKind.Standard;
						} else {
							kinds[node.Id] = previous.Kind;
						}
					}
				} else kinds[node.Id] = node.Kind;
			}
			linkTypes = new xd.ChartKind[cells.Count];
			for (int i = 0; i < cells.Count; i++) {
				Formatting3.CellStyle style = cells.GetAt(i);
				rowItems.Add(new Selection2.ItemEntry(style, i));
				// For example, a style whose number-format id is 5 takes kinds[5], while an id
				// with no node gets Unknown.
				object kind = kinds[style.NumberFormatId()];
				if (kind == null) linkTypes[i] = xd.ChartKind.Unknown; else linkTypes[i] = (xd.ChartKind)kind;
			}
		}
	}
}
