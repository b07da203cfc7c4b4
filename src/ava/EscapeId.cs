namespace ava {
	/// <summary>
	/// Identifier of a metafile GDI comment; EmfPlus ("EMF+") marks one that carries EMF+ records.
	/// </summary>
	public enum EscapeId : uint {
		EmfPlus = 0x2B464D45
	}
}
