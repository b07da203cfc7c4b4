namespace Selection2 {
	/// <summary>
	/// Only Caption has a setter here. Title returns its field unchanged.
	/// </summary>
	internal class ItemEntry  {
		internal string name;
		internal Appearance.MarkerStyle style;
		private string xmlPublicPathOfElement;
		private string ConcurrentSecondaryCode;
		internal Formatting3.CellStyle reference;
		internal bool isLocked;
		internal bool isSelected;
		internal bool isMarked;
		internal bool isVisible;

		// hidden string, blank in this repository (see Config2.FeatureFlags); none is supplied here
		private static readonly string StyleNamePrefix = string.Empty;

		/// <summary>
		/// The entry for the cell style at index: its generated name (Title), its own name as the
		/// display name (Caption), its parent's name (name), its font (style, when the style sets
		/// one), and which groups it sets: borders (isMarked), alignment (isVisible), fill
		/// (isLocked) and protection (isSelected, always for a style without a name).
		/// </summary>
		internal ItemEntry(Formatting3.CellStyle reference, int index) {
			this.reference = reference;
			this.xmlPublicPathOfElement = StyleNamePrefix + index;
			this.ConcurrentSecondaryCode = reference.StyleName();
			Formatting3.CellStyle parent = reference.ParentStyle();
			if (parent != null) {
				this.name = parent.StyleName();
			}
			if (reference.IsPropertiesSet()) {
				this.style = new Appearance.MarkerStyle(reference.Properties());
			}
			this.isMarked = reference.IsBordersSet();
			this.isVisible = reference.IsAlignmentSet();
			this.isLocked = reference.IsFillSet();
			this.isSelected = reference.StyleName() == null || reference.IsProtectionSet();
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal string Title() {
			return this.xmlPublicPathOfElement;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		internal string Caption() {
			return this.ConcurrentSecondaryCode;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetCaption(string nscode) {
			this.ConcurrentSecondaryCode = nscode;
		}
	}
}
