using System.Collections;
using ll;

namespace kz {
	/// <summary>
	/// A drawing-tree node that holds child nodes in order; visiting it visits the children in the
	/// order they were added.
	/// </summary>
	internal class LayoutElement : DrawItem {
		private readonly ArrayList children = new ArrayList();

		/// <summary>
		/// Appends a child.
		/// </summary>
		public void AddChild(DrawItem child) {
			children.Add(child);
		}

		/// <summary>
		/// The children, in order. The list is live: removing from it removes the child.
		/// </summary>
		public ArrayList GetChildren() {
			return children;
		}

		public DrawItem GetChild(int index) {
			return (DrawItem)children[index];
		}

		public override void Accept(App.Pages.Rendering.PageRenderer visitor) {
			foreach (DrawItem child in children) {
				child.Accept(visitor);
			}
		}
	}
}
