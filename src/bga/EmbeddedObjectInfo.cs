namespace bga
{
	/// <summary>
	/// An embedded object named in the content: its source (qxq) and its kind (qxr).
	/// </summary>
	internal class EmbeddedObjectInfo
	{
		internal string qxq;
		internal string qxr;
	}
}
