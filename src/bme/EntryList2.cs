using System.Collections;

namespace bme {
	/// <summary>
	/// The books a workbook's formulas refer to (its own book, add-ins and external files), in
	/// the order the external references number them.
	/// </summary>
	public class EntryList2 : CollectionBase {
		internal EntryList2() {
		}

		internal Links2.LinkTarget GetLink(int index) => (Links2.LinkTarget)InnerList[index];

		internal Links2.LinkTarget GetAt(int index) => (Links2.LinkTarget)InnerList[index];

		internal Links2.LinkTarget getScriptProject(int index) => (Links2.LinkTarget)InnerList[index];

		/// <summary>
		/// Adds a link; returns its index.
		/// </summary>
		internal int Add(Links2.LinkTarget link) {
			return InnerList.Add(link);
		}

		internal void AddLink(Links2.LinkTarget link) {
			InnerList.Add(link);
		}

		internal int getScriptProjectIndex(Links2.LinkTarget link) => InnerList.IndexOf(link);

		/// <summary>
		/// Position of the link to the file with the given path (case ignored), or -1.
		/// </summary>
		internal int getScriptProjectIndexByName(string path) {
			for (int i = 0; i < InnerList.Count; i++) {
				string fullPath = GetLink(i).FullPath;
				if (fullPath != null && string.Compare(fullPath, path, true) == 0)
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Adds to this list (the target book's) a copy of the source book's link at
		/// sourceIndex and returns its position here.
		/// </summary>
		/// <summary>
		/// The reference to the whole of the workbook itself: {sheet reference index, index of
		/// the workbook's own link, -1, -1} (no sheets).
		/// </summary>
		internal int[] GetSelfReference(Runtime2.Workbook2 workbook) {
			int externIndex = workbook.GetBookIndex();
			int refIndex = workbook.ExternalSheets().FindOrCreateSpan(externIndex, 65534, 65534, true);
			return new int[] { refIndex, externIndex, -1, -1 };
		}

		/// <summary>
		/// Resolves a DDE reference "application|topic!item": finds or adds the DDE link to
		/// application and topic and the item's name in it, and returns {sheet reference index,
		/// name index (1-based)}.
		/// </summary>
		internal static int[] ResolveDdeReference(Runtime2.Workbook2 workbook, string reference) {
			int bar = reference.IndexOf('|');
			string application = reference.Substring(0, bar);
			string rest = reference.Substring(bar + 1);
			int bang = rest.LastIndexOf('!');
			string topic = bang == -1 ? rest : rest.Substring(0, bang);
			string item = bang == -1 ? "" : rest.Substring(bang + 1);
			topic = Unquote(topic);
			item = Unquote(item);
			if (workbook.ExternalLinks() == null) {
				workbook.SetExternalLinks(new EntryList2());
				Links2.LinkTarget self = new Links2.LinkTarget();
				self.Kind = bvo.NameScope.Internal;
				workbook.ExternalLinks().Add(self);
			}
			EntryList2 links = workbook.ExternalLinks();
			int linkIndex = -1;
			for (int i = 0; i < links.Count; i++) {
				Links2.LinkTarget candidate = links.GetLink(i);
				if (candidate.Kind != bvo.NameScope.Dde)
					continue;
				string source;
				string destination;
				candidate.SplitPathParts(out source, out destination);
				if (string.Compare(source, application, true) == 0 && string.Compare(destination, topic, true) == 0) {
					linkIndex = i;
					break;
				}
			}
			if (linkIndex == -1) {
				Links2.LinkTarget link = new Links2.LinkTarget(bvo.NameScope.Dde);
				link.JoinPathParts(application, topic);
				linkIndex = links.Count;
				links.Add(link);
			}
			Links2.LinkTarget target = links.GetLink(linkIndex);
			int nameIndex = target.FindOrAddItem(workbook, item);
			id.NameEntry entry = (id.NameEntry)target.Items[nameIndex - 1];
			if (entry.GetName() == null || entry.GetName() == "")
				entry.SetName(item);
			int refIndex = workbook.ExternalSheets().FindOrCreateSpan(linkIndex, 65534, 65534, true);
			return new int[] { refIndex, nameIndex };
		}

		private static string Unquote(string text) {
			if (text.Length >= 2 && text[0] == '\'' && text[text.Length - 1] == '\'')
				return text.Substring(1, text.Length - 2).Replace("''", "'");
			return text;
		}

		/// <summary>
		/// Moves the values cached for sheet in the links to the workbook's own file when count
		/// rows are inserted (count above 0) or deleted (below 0) at row start.
		/// </summary>
		internal void ShiftRows(int start, int count, Spreadsheet3.Sheet sheet) {
			string path = sheet.Book().GetWorkbook().GetFilePath();
			if (path == null)
				return;
			for (int i = 0; i < InnerList.Count; i++) {
				Links2.LinkTarget link = GetLink(i);
				if (link.Kind != bvo.NameScope.External)
					continue;
				string linkPath = link.FullPath;
				if (linkPath == null || string.Compare(linkPath, path, true) != 0)
					continue;
				Timelines.RowSet rows = link.FindRowByName(sheet.Name());
				if (rows == null)
					continue;
				for (int index = rows.samples.Count - 1; index >= 0; index--) {
					Storage.Records.Record2 record = (Storage.Records.Record2)rows.samples[index];
					int row = record.GetRecordId();
					if (row < start)
						continue;
					if (count < 0 && row < start - count) {
						rows.samples.RemoveAt(index);
						continue;
					}
					System.Array.Copy(System.BitConverter.GetBytes(row + count), 0, record.Buffer, 4, 4);
				}
			}
		}

		internal int insertProject(Runtime2.Workbook2 target, Runtime2.Workbook2 source, int sourceIndex, Hashtable nameMap) {
			Links2.LinkTarget copy = new Links2.LinkTarget();
			copy.CopyFrom(source.getScripts().getScriptProject(sourceIndex));
			InnerList.Add(copy);
			return InnerList.Count - 1;
		}
	}
}
