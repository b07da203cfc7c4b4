/*
 * Holds a position, an optional text and an alignment kind, with the kind starting at General in
 * every constructor. One constructor takes the position directly. Another takes it from a
 * worksheet's column width and names the point with a prefix plus its index. MatchesPosition tests
 * the position for exact equality.
 */
using System;
using Config2;
using App.Conversion;

namespace Profile {
	internal class ProfilePoint  {
		private double nsStart;
		private string nsName;
		private bhk.Alignment ownerModelType;

		[System.Runtime.CompilerServices.SpecialName]
		internal double Position() {
			return this.nsStart;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetPosition(double start) {
			this.nsStart = start;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		internal string Text() {
			return this.nsName;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetText(string name) {
			this.nsName = name;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bhk.Alignment Kind() {
			return this.ownerModelType;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetKind(bhk.Alignment ot) {
			this.ownerModelType = ot;
		}

		internal ProfilePoint() {
				this.ownerModelType = bhk.Alignment.General;
		}
		
		internal ProfilePoint(buu.CellFormatBuilder parent , double NSposition) : this() {
			this.nsStart = NSposition;			
		}

		internal ProfilePoint(Spreadsheet5.Worksheet2 parent , int index) : this() {	
			this.nsStart = parent.ColumnWidth();
			// For example, index 3 gives the prefix followed by the invariant text of 3.
			this.nsName = FeatureFlags.GetString(615600) + ValueConverter.FormatInt(index);
		}
		
		internal bool MatchesPosition(buu.CellFormatBuilder parent , double NSPosition) {
			// double.Equals is exact, so 0.1 + 0.2 does not match 0.3, while NaN does match NaN.
			if (this.nsStart.Equals(NSPosition)) return true;
			return false;
		}

	}
}
