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
