/*
 * A drawing object of item kind 19 that holds one boolean flag and can list the top-level shapes
 * of its document that lie inside its own bounds. FindIntersecting tests anchored shapes (Margin
 * or Text mode) by their row and column anchors with offsets. It reads their far corner after
 * switching placement to Text, then restores the previous mode. Cell-mode shapes are tested
 * against a box built from GetTop, GetLeft, GetWidth and GetHeight. A group that matches also
 * brings its children into the result. CopyFrom sets the flag after the base copy.
 */
using System.Collections;

namespace Filtering
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public class FilterQuery : bwf.DrawingObject
	{
		private bool createdFromGrouping;

		internal FilterQuery(gl.ItemList drawingDoc)
			: base(drawingDoc, (bwq.ItemKind)19, drawingDoc)
		{
			((bwf.DrawingObject)this).ktj = new Shapes2.TextContent(this);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public bool IsFiltered()
		{
			return createdFromGrouping;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetFiltered(bool value)
		{
			createdFromGrouping = value;
		}

		internal ArrayList FindIntersecting()
		{
			ArrayList result = new ArrayList();

			// The far-corner anchors are read in Text placement, and the saved mode is restored
			// right after, so callers see no change in this object's mode.
			yg.Direction anchorBefore = GetEditMode();
			SetPlacement(yg.Direction.Text);
			int left1 = GetFromRow();
			int leftOffset1 = GetRowOffset();
			int top1 = GetFromColumn();
			int topOffset1 = GetColumnOffset();

			int right1 = GetToRow();
			int rightOffset1 = GetBottomOffset();
			int bottom1 = GetToColumn();
			int bottomOffset1 = GetRightOffset();

			SetPlacement(anchorBefore);

			int left2 = -1;
			int top2 = -1;
			int right2 = -1;
			int bottom2 = -1;

			foreach (bwf.DrawingObject shape in GetDocument())
			{
				// Children are skipped here. They enter the result only through their group's
				// AddRange below.
				if (shape == this || shape.HasParent()) continue;

				bool add = false;

				switch (shape.GetEditMode())
				{
					case yg.Direction.Cell:

						//lazily initialize group bounds
						if (left2 == -1)
						{
							left2 = GetTop();
							top2 = GetLeft();
							bottom2 = top2 + GetWidth();
							right2 = left2 + GetHeight();
						}

						int left3 = shape.GetTop();
						int top3 = shape.GetLeft();
						int bottom3 = top3 + shape.GetWidth();
						int right3 = left3 + shape.GetHeight();

						// Containment is inclusive on all four sides. A shape that is not inside
						// moves straight on to the next one.
						if (left3 >= left2 && right3 <= right2 && top3 >= top2 && bottom3 <= bottom2)
							add = true;
						else
							continue; 

						break;

					case yg.Direction.Margin:
					case yg.Direction.Text:

						int left4 = shape.GetFromRow();
						int leftOffset4 = shape.GetRowOffset();
						int top4 = shape.GetFromColumn();
						int topOffset4 = shape.GetColumnOffset();

						// Anchors compare as (row, offset) pairs. With left1 = 2 and leftOffset1 =
						// 100, a shape at row 2 offset 150 passes, and so does one at row 3, but
						// one at row 2 offset 50 fails.
						if (left4 > left1 || (left4 == left1 && leftOffset4 >= leftOffset1))
							if (top4 > top1 || (top4 == top1 && topOffset4 >= topOffset1))
							{
								anchorBefore = shape.GetEditMode();
								shape.SetPlacement(yg.Direction.Text);
								int right4 = shape.GetToRow();
								int rightOffset4 = shape.GetBottomOffset();
								int bottom4 = shape.GetToColumn();
								int bottomOffset4 = shape.GetRightOffset();

								// The far corner must fall at or before this object's far corner,
								// compared in the same (row, offset) order.
								if (right4 < right1 || (right4 == right1 && rightOffset4 <= rightOffset1))
									if (bottom4 < bottom1 || (bottom4 == bottom1 && bottomOffset4 <= bottomOffset1))
										add = true;

								shape.SetPlacement(anchorBefore);
							}

						break;
				}

				if (add)
				{
					result.Add(shape);
					if (shape.IsGroup())
						result.AddRange(((Grouping.ShapeGroup)shape).GetChildArray());
				}
			}

			return result;
		}

			

		internal void CopyFrom(FilterQuery gr, Display2.DisplayState rt)
		{
			CopyBaseFrom(gr, rt);
			createdFromGrouping = gr.createdFromGrouping;
		}
	}
}
