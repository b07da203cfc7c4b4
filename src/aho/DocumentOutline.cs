using System.Collections;
using System.Globalization;
using adq;
using aqw;
using awf;
using awn;

namespace aho {
	/// <summary>
	/// The document outline (bookmarks). Entries arrive depth-first with their level; an entry at
	/// level n hangs under the last entry added at level n - 1, or under the root at level 0.
	/// </summary>
	internal class DocumentOutline : NodeBase {
		private readonly ArrayList children = new ArrayList();

		private readonly ArrayList lastAtLevel = new ArrayList();

		internal DocumentOutline(IDocumentContext context)
			: base(context) {
		}

		/// <summary>
		/// Adds a bookmark. A hidden entry is written closed, so its children are collapsed.
		/// </summary>
		internal void AddEntry(string title, int level, ElementAttributes destination, bool hidden) {
			if (level < 0)
				level = 0;
			if (level > lastAtLevel.Count)
				level = lastAtLevel.Count;
			Item parent = level == 0 ? null : (Item)lastAtLevel[level - 1];
			Item item = new Item(aeid, title, destination, hidden);
			if (parent == null)
				children.Add(item);
			else
				parent.Children.Add(item);
			if (level < lastAtLevel.Count)
				lastAtLevel.RemoveRange(level, lastAtLevel.Count - level);
			lastAtLevel.Add(item);
		}

		/// <summary>
		/// True when there are no bookmarks: the catalog then names no outline.
		/// </summary>
		internal bool IsEmpty() {
			return children.Count == 0;
		}

		/// <summary>
		/// The reference the catalog writes for the outline.
		/// </summary>
		internal string GetOutlineReference() {
			return GetIndirectReference();
		}

		/// <summary>
		/// Writes the outline dictionary and every item; nothing when there are no bookmarks.
		/// </summary>
		internal void WriteOutline(ContentWriter writer) {
			if (IsEmpty())
				return;
			writer.BeginObject(this);
			writer.BeginDictionary();
			writer.WriteNameValue("/Type", "/Outlines");
			writer.WriteNameValue("/First", ((Item)children[0]).GetIndirectReference());
			writer.WriteNameValue("/Last", ((Item)children[children.Count - 1]).GetIndirectReference());
			writer.WriteNameInteger("/Count", CountOpen(children));
			writer.EndDictionary();
			writer.EndObject();
			WriteItems(writer, children, this);
		}

		public override void WriteObject(ContentWriter writer) {
			WriteOutline(writer);
		}

		private static int CountOpen(ArrayList items) {
			int count = items.Count;
			foreach (Item item in items)
				if (!item.Closed)
					count += CountOpen(item.Children);
			return count;
		}

		private static void WriteItems(ContentWriter writer, ArrayList items, NodeBase parent) {
			for (int i = 0; i < items.Count; i++) {
				Item item = (Item)items[i];
				writer.BeginObject(item);
				writer.BeginDictionary();
				writer.WriteNameUnicodeValue("/Title", item.Title);
				writer.WriteNameValue("/Parent", parent.GetIndirectReference());
				if (i > 0)
					writer.WriteNameValue("/Prev", ((Item)items[i - 1]).GetIndirectReference());
				if (i < items.Count - 1)
					writer.WriteNameValue("/Next", ((Item)items[i + 1]).GetIndirectReference());
				if (item.Children.Count > 0) {
					writer.WriteNameValue("/First", ((Item)item.Children[0]).GetIndirectReference());
					writer.WriteNameValue("/Last", ((Item)item.Children[item.Children.Count - 1]).GetIndirectReference());
					int open = CountOpen(item.Children);
					writer.WriteNameInteger("/Count", item.Closed ? -item.Children.Count : open);
				}
				if (item.Destination != null) {
					writer.WriteRaw("/Dest ");
					item.Destination.WriteTo(writer);
				}
				writer.EndDictionary();
				writer.EndObject();
				WriteItems(writer, item.Children, item);
			}
		}

		private sealed class Item : NodeBase {
			internal readonly string Title;

			internal readonly ElementAttributes Destination;

			internal readonly bool Closed;

			internal readonly ArrayList Children = new ArrayList();

			internal Item(IDocumentContext context, string title, ElementAttributes destination, bool closed)
				: base(context) {
				Title = title;
				Destination = destination;
				Closed = closed;
			}
		}
	}
}
