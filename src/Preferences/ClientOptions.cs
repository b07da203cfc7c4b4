namespace Preferences {
	/// <summary>
	/// The passwords and permissions of an encrypted PDF: DisplayName is the user password,
	/// EmailAddress the owner password, and each flag allows one thing to readers.
	/// </summary>
	public class ClientOptions {
		public string DisplayName { get; set; }

		public string EmailAddress { get; set; }

		public bool IsPinned { get; set; }

		public bool IsLocked { get; set; }

		public bool IsMarked { get; set; }

		public bool IsArchived { get; set; }

		public bool IsShared { get; set; }

		public bool IsFavorite { get; set; }

		public bool IsEditable { get; set; }

		public bool IsVisible { get; set; }
	}
}
