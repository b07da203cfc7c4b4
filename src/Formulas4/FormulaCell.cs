/*
 * A drawing object of item kind 12 (0xc) that shares one link and one selection with its sibling
 * objects of the same kind. Siblings are the kind-12 objects returned by its group's
 * FindIntersecting. Without a group, they are the kind-12 objects in kst that sit in no group box.
 * LinkedCell reads the first link found among the siblings and writes one encoded reference to all
 * of them. SetSelected clears the selection of every sibling and writes this object's 1-based
 * position to the linked cell.
 */
using System.Collections;
using System.Web;
using System.Windows.Forms;

namespace Formulas4
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public class FormulaCell : bwf.DrawingObject
	{
		private bool shdUseHrefValueSetChecked;
		private bool shdUseHrefValueSetDefaultState;

		internal FormulaCell(gl.ItemList drawingDoc)
			: base(drawingDoc, (bwq.ItemKind)0xc, drawingDoc)
		{
			((bwf.DrawingObject)this).ktj = new Shapes2.TextContent(this);
		}

		public override string LinkedCell
		{
			get
			{
				byte[] tmp = kti;
				Filtering.FilterQuery erfObj;
				ArrayList list;
				// With no link of its own, the object uses the first non-null link found among its
				// siblings, scanned in list order.
				if (tmp == null)
				{
					erfObj = GetGroup();
					if (erfObj != null)
					{
						list = erfObj.FindIntersecting();

						foreach (bwf.DrawingObject shape in list)
						{
							if (shape.GetKind() == (bwq.ItemKind)0xc)
							{
								tmp = ((FormulaCell)shape).kti;
								if (tmp != null)
								{
									break;
								}
							}
						}
					}
					else
					{
						foreach (bwf.DrawingObject shape in kst)
						{
							if (shape.GetKind() == (bwq.ItemKind)0xc && shape.FindGroupBox() == null)
							{
								tmp = ((FormulaCell)shape).kti;
								if (tmp != null)
								{
									break;
								}
							}
						}
					}
					// No sibling has a link, so there is nothing to decode.
					if (tmp == null)
						return null;
				}

				string value2 = GetWorkbook().GetFormulaDecoder().DecodeBlock(0, tmp.Length, tmp, 0, 0, false);

				// A leading '=' is dropped, so "=A1" comes back as "A1".
				if (value2 != null && value2 != "" && value2[0] == '=')
					return value2.Substring(1);

				return value2;
			}
			set
			{
                // When feature flag 12068 is off, assignments are ignored entirely.
                if (Config2.FeatureFlags.atbg(12068))
				{
					if (value != null && value != "")
					{
						bool isFormula;
						// isFormula decides the outcome for every sibling. When true, they all get
						// the same encoded bytes. When false, all their links are cleared.
						byte[] bArr = agl.BinaryChecker.EncodeReference(GetWorkbook(), GetSheet().Position(), value, false, true, false, out isFormula);

						// If the document has no group box, every kind-12 object in kst counts as
						// a sibling, with no group-box filter.
						if (GetDocument().HasGroupBox())
						{
							Filtering.FilterQuery erfObj;
							erfObj = GetGroup();

							if (erfObj != null)
							{
								ArrayList list = erfObj.FindIntersecting();

								foreach (bwf.DrawingObject shape in list)
									if (shape.GetKind() == (bwq.ItemKind)0xc)
										if (isFormula)
											((FormulaCell)shape).kti = bArr;
										else
											((FormulaCell)shape).kti = null;
							}
							else
							{ 
								foreach (bwf.DrawingObject shape in kst)
									if (shape.GetKind() == (bwq.ItemKind)0xc && shape.FindGroupBox() == null)
										if (isFormula)
											((FormulaCell)shape).kti = bArr;
										else
											((FormulaCell)shape).kti = null;
							}
						}
						else
						{
							foreach (bwf.DrawingObject shape in kst)
								if (shape.GetKind() == (bwq.ItemKind)0xc)
									if (isFormula)
										((FormulaCell)shape).kti = bArr;
									else
										((FormulaCell)shape).kti = null;
						}
					}
					else
					{
						// A null or empty value clears only this object's link and leaves its
						// siblings' links alone.
						kti = null;
					}
				}
			}
		}


		/// <summary>
		/// Sets LinkedCell (the option button's linked cell, shared with its group).
		/// </summary>
		internal void SetLinkedCell(string value)
		{
			LinkedCell = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void SetSelectedFlag(bool value)
		{
			shdUseHrefValueSetChecked = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public bool IsSelected()
		{
			return shdUseHrefValueSetChecked;
		}


		[System.Runtime.CompilerServices.SpecialName]
		public void SetSelected(bool value)
		{
			if (Config2.FeatureFlags.atbg(12072))
			{
				// Setting the current value again does nothing, so no cell write happens.
				if (shdUseHrefValueSetChecked == value) return;
				// index counts kind-12 siblings in enumeration order until this object is reached.
				// For example, the third sibling gets index 2 and writes 3 to the cell.
				int index = -1;
				if (value)
				{
					int tmpZOrder = 0;

					if (GetDocument().HasGroupBox())
					{
						Filtering.FilterQuery erfObj;
						erfObj = GetGroup();

						if (erfObj != null)
						{
							ArrayList list = erfObj.FindIntersecting();

							foreach (bwf.DrawingObject shape in list)
							{
								if (shape.GetKind() == (bwq.ItemKind)0xc)
								{
									((FormulaCell)shape).shdUseHrefValueSetChecked = false;
									if (shape == this)
										index = tmpZOrder;
									tmpZOrder++;

								}
							}
						}
						else
						{ 
							foreach (bwf.DrawingObject shape in kst)
							{
								if (shape.GetKind() == (bwq.ItemKind)0xc && shape.FindGroupBox() == null)
								{
									((FormulaCell)shape).shdUseHrefValueSetChecked = false;
									if (shape == this)
										index = tmpZOrder;
									tmpZOrder++;
								}
							}
						}
					}
					else
					{
						foreach (bwf.DrawingObject shape in kst)
						{
							if (shape.GetKind() == (bwq.ItemKind)0xc)
							{
								((FormulaCell)shape).shdUseHrefValueSetChecked = false;
								if (shape == this)
									index = tmpZOrder;
								tmpZOrder++;
							}
						}
					}
				}

				shdUseHrefValueSetChecked = value;

				// Selecting writes to the cell only if this object was found among its siblings.
				// Clearing writes 0 whenever a link exists.
				if ((value && index != -1) || !value)
					if (kti != null)
					{
						byte[] arrTmp = GetInputRangeBytes();

						bool isFormula = false;

						// The cell is written only when the bytes read as a reference (isFormula
						// true), and the value goes to its top-left cell on the active sheet.
						Geometry3.Extent obj = App.Crypto.ProviderDispatcher.ReadEntry(GetWorkbook(), arrTmp, 0, 0, 0, out isFormula);

						if (isFormula)
						{
							Evaluation2.Cell strObj = GetSheet().GetActiveSheet().ResolveCell(obj.RowStart, obj.ColumnStart, false);
							if (value)
								strObj.SetIntValue(index + 1);
							else
								strObj.SetIntValue(0);
						}
					}
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public bool IsLocked()
		{
			return shdUseHrefValueSetDefaultState;
		}


		[System.Runtime.CompilerServices.SpecialName]
		public void SetLocked(bool value)
		{
			shdUseHrefValueSetDefaultState = value;
		}

		internal void CopyFrom(FormulaCell cb, Display2.DisplayState rt)
		{
			// The link and both flags are copied before CopyBaseFrom runs.
			shdUseHrefValueSetDefaultState = cb.shdUseHrefValueSetDefaultState;
			this.kti = cb.kti;
			this.shdUseHrefValueSetChecked = cb.shdUseHrefValueSetChecked;

			CopyBaseFrom(cb, rt);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public Filtering.FilterQuery GetGroup()
		{
			return FindGroupBox();
		}

	}
}
