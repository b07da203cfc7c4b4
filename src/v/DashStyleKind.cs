namespace v {
	/// <summary>
	/// Time-of-day filter.
	/// </summary>
	public enum DashStyleKind {
		None = 0,
		Any = 1,
		Morning = 2,
		Afternoon = 3
	}
}
