/*
 * A drawing object of item kind 0 that owns an ordered child list, a Margins2 attribute object and
 * an integer depth. AddChild sets the child's parent before appending it. FindIntersecting relies
 * on that parent to skip children and reach them through their group instead. ClearChildren sets
 * the list to null. After that, GetChildArray returns null and GetTotalSize counts no children
 * until ResetChildren creates a new empty list.
 */
using System.Collections;
using System.Reflection;
using System.Windows.Forms;
using System.Web;

namespace Grouping
{
	[DefaultMember("Item")]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class ShapeGroup : bwf.DrawingObject
	{
		private ArrayList items;
		private Margins.Margins2 wordArtShapeProperties;
		private int overalWrapMethod;

		internal ShapeGroup(gl.ItemList drawingDoc)
			: base(drawingDoc, (bwq.ItemKind)0, drawingDoc)
		{
			items = new ArrayList();
			GetLayout().get_Palette().SetStyleFlags(0x201);
			wordArtShapeProperties = new Margins.Margins2();
		}

		internal Margins.Margins2 GetAttributes()
		{
			return wordArtShapeProperties;
		}

		internal int GetDepth()
		{
			return overalWrapMethod;
		}

		internal void SetDepth(int value)
		{
			overalWrapMethod = value;
		}

		/// <summary>
		/// Own GetContainerSize() minus 8; nested groups add their total plus 8, other children add their GetContainerSize().
		/// Example: GetContainerSize 100 with a 20-unit child and a subgroup totalling 30 gives 92 + 20 + 38 =
		/// 150.
		/// </summary>
		internal int GetTotalSize()
		{
			int length = GetContainerSize() - 8;
			// When IsGroup() is false, the children are not counted.
			if (!IsGroup())
				return length;

			if (items != null && items.Count != 0)
			{
				foreach (bwf.DrawingObject sh in items)
				{
					if (sh.IsGroup())
						length += ((ShapeGroup)sh).GetTotalSize() + 8;
					else
						length += sh.GetContainerSize();
				}
			}
			return length;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public bwf.DrawingObject GetChild(int index)
		{
			// An index outside 0 to Count-1 makes the ArrayList throw ArgumentOutOfRangeException.
			return (bwf.DrawingObject)items[index];
		}

		internal ArrayList GetChildren()
		{
			return items;
		}

		public bwf.DrawingObject[] GetChildArray()
		{
			if (items == null)
				return null;

			// The array is a new snapshot, so later AddChild calls do not change it.
			bwf.DrawingObject[] shapes = new bwf.DrawingObject[items.Count];
			for (int i = 0; i < items.Count; i++)
				shapes[i] = (bwf.DrawingObject)items[i];
			return shapes;
		}

		internal void ClearChildren()
		{
			items = null;
		}

		internal void ResetChildren()
		{
			items = new ArrayList();
		}

		/// <summary>
		/// After ClearChildren the list is null, so ResetChildren must run before this is called
		/// again.
		/// </summary>
		internal void AddChild(bwf.DrawingObject shape)
		{
			shape.SetParent(this);
			items.Add(shape);
		}

		internal void CopyFrom(ShapeGroup gr, Display2.DisplayState rt)
		{
			// Only the attributes are deep-copied. The child list and the depth are not copied.
			CopyBaseFrom(gr, rt);
			if (gr.wordArtShapeProperties != null)
			{
				wordArtShapeProperties = new Margins.Margins2();
				wordArtShapeProperties.CopyFrom(gr.wordArtShapeProperties);
			}
		}
	}


}
