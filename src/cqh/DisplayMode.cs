namespace cqh
{
	/// <summary>
	/// The mode a StateModel.StateHolder targets; a holder that was never set keeps the default
	/// (0). No code names a member.
	/// </summary>
	public enum DisplayMode
	{
	}
}
