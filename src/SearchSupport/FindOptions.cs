/*
 * Carries the settings for a sheet search: case sensitivity, match mode, where to look, direction,
 * row or column order, regex use and an optional cell range. A new instance searches forward and
 * in order, and its other booleans start false with no range set.
 */
using System.Runtime.InteropServices;
using System;
using xz;
using pa;
using System.Security.Permissions;
using System.ComponentModel;
namespace SearchSupport {
	[ComVisible(true)]
	public class FindOptions { // 查找类
		bool caseSensitive;
		xz.MatchMode matchMode;
		Geometry3.Extent searchRange;
		bool hasRange;
		bool searchForward;
		bool searchInOrder;
		pa.LookInMode lookIn;
		bool useRegex;
		
		/// <summary>
		/// Reads and writes the same field as CaseSensitive, and the attributes hide it from
		/// designers and code completion.
		/// </summary>
		[Obsolete("Use FindOptions.CaseSensitive property instead.")]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool CaseSensitiveLegacy {
			get { return this.caseSensitive; }
			set { this.caseSensitive = value; }
		}
		
		public bool CaseSensitive {
			get { return caseSensitive; }
			set { caseSensitive = value; }
		}

		public xz.MatchMode MatchMode {
			get { return matchMode; }
			set { matchMode = value; }
		}

		public Geometry3.Extent GetSearchRange() {
			return searchRange;
		}

		/// <summary>
		/// Setting a range also turns on HasRange, and nothing in this class turns it back off.
		/// </summary>
		public void SetSearchRange(Geometry3.Extent range) {
			searchRange = range;
			hasRange = true;
		}

		public bool HasRange {
			get { return hasRange; }
		}

		internal bool HasRangeInternal {
			get { return hasRange; }
		}

		public bool SearchForward {
			get { return searchForward; }
			set { searchForward = value; }
		}

		public bool SearchInOrder {
			get { return searchInOrder; }
			set { searchInOrder = value; }
		}

		public pa.LookInMode LookIn {
			get { return lookIn; }
			set { lookIn = value; }
		}

		public bool UseRegex {
			get { return useRegex; }
			set { useRegex = value; }
		}
		// 构造函数
		public FindOptions() {
			searchForward = true;
			searchInOrder = true;
		}
	}
}
