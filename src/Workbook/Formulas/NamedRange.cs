/*
 * Holds a fixed set of values passed in at construction and exposed through getters. An instance
 * takes either a base form or an extended form with two more values, and IsSameAs compares two
 * instances field by field.
 */
using System.Runtime.InteropServices;
using System.Web;

namespace Workbook.Formulas
{
	[ComVisible(true)]
	public class NamedRange
	{
		bool recalc_always;
		string error_return;
		string row_references;
		bool return_results;
		int style_status;
		int hyperlink_tip;
		int hyperlink_target;
		int hyperlink_anchor;
		/// <summary>
		/// Base form: return_results is false, and style_status and hyperlink_anchor keep their
		/// default of 0.
		/// </summary>
		internal NamedRange(bool recalcAlways, string errorReturnTo, string rowReferences, int hyperlinkTip, int hyperlinkTarget)
		{
			recalc_always = recalcAlways;
			error_return = errorReturnTo;
			row_references = rowReferences;
			return_results = false;
			hyperlink_tip = hyperlinkTip;
			hyperlink_target = hyperlinkTarget;
		}
		/// <summary>
		/// Extended form: the extra cacheResult is stored in style_status and read back by
		/// GetOffset.
		/// </summary>
		internal NamedRange(bool recalcAlways, string errorReturnTo, string rowReferences, int hyperlinkTip, int hyperlinkTarget, int hyperlinkAnchor, int cacheResult)
		{
			recalc_always = recalcAlways;
			error_return = errorReturnTo;
			row_references = rowReferences;
			return_results = true;
			hyperlink_tip = hyperlinkTip;
			hyperlink_target = hyperlinkTarget;
			style_status = cacheResult;
			hyperlink_anchor = hyperlinkAnchor;
		}
		/// <summary>
		/// The getter names differ from the field names; for example, GetLength returns
		/// hyperlink_target, GetIndex returns hyperlink_tip and GetStart returns hyperlink_anchor.
		/// </summary>
		public bool GetEnabled() => recalc_always;
		public string GetLabel() => error_return;
		public string GetSource() => row_references;
		public bool GetIsExtended() => return_results;
		public int GetOffset() => style_status;
		public int GetLength() => hyperlink_target;
		public int GetStart() => hyperlink_anchor;
		public int GetIndex() => hyperlink_tip;
		/// <summary>
		/// Instances of different forms never match. Base forms compare the five shared fields,
		/// while extended forms also compare style_status and hyperlink_anchor; strings are
		/// compared by value.
		/// </summary>
		internal bool IsSameAs(NamedRange obj) {
			if (return_results != obj.return_results)
			{
				return false;
			}
			if (!GetIsExtended())
			{
				return recalc_always == obj.recalc_always && error_return == obj.error_return && row_references == obj.row_references && hyperlink_tip == obj.hyperlink_tip && hyperlink_target == obj.hyperlink_target;
			}
			if (recalc_always != obj.recalc_always || error_return != obj.error_return || row_references != obj.row_references || hyperlink_tip != obj.hyperlink_tip || hyperlink_target != obj.hyperlink_target)
			{
				return false;
			}
			if (style_status == obj.style_status)
			{
				return hyperlink_anchor == obj.hyperlink_anchor;
			}
			return false;
		}
	}
}
