namespace che {
	/// <summary>
	/// Bits per pixel of an image, and further kinds.
	/// </summary>
	public enum BitDepth {
		OneBit = 1,
		Depth1 = OneBit,
		Soundtrack = OneBit,
		TwoBit = 2,
		FourBit = 4,
		Depth4 = FourBit,
		CDROM = FourBit,
		EightBit = 8,
		Worksheet = 9,
		Consolidation = 10,
		Named = 11,
		cpu = 12,
		unused = 13
	}
}
