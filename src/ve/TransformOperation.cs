namespace ve {
	/// <summary>
	/// How a metafile ModifyWorldTransform record combines its matrix with the current one (MWT_*).
	/// </summary>
	public enum TransformOperation {
		Identity = 1,
		LeftMultiply = 2,
		RightMultiply = 3,
		Set = 4
	}
}
