using System.Collections;

namespace bme {
	/// <summary>
	/// The books a workbook's formulas refer to (its own book, add-ins and external files), in
	/// the order the external references number them.
	/// </summary>
	public class EntryList2 : CollectionBase {
		internal EntryList2() {
		}

		internal Links2.LinkTarget tzc(int index) => (Links2.LinkTarget)InnerList[index];

		internal Links2.LinkTarget GetLink(int index) => (Links2.LinkTarget)InnerList[index];

		internal Links2.LinkTarget GetAt(int index) => (Links2.LinkTarget)InnerList[index];

		internal Links2.LinkTarget getScriptProject(int index) => (Links2.LinkTarget)InnerList[index];

		internal void tze(Links2.LinkTarget link) {
			InnerList.Add(link);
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
		internal int insertProject(Runtime2.Workbook2 target, Runtime2.Workbook2 source, int sourceIndex, Hashtable nameMap) {
			Links2.LinkTarget copy = new Links2.LinkTarget();
			copy.CopyFrom(source.getScripts().getScriptProject(sourceIndex));
			InnerList.Add(copy);
			return InnerList.Count - 1;
		}
	}
}
