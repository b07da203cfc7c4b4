namespace Rendering9 {
	/// <summary>
	/// Style of a metafile pen (PS_*): dash style, end cap and join, each under its mask.
	/// </summary>
	[System.Flags]
	public enum PenStyleFlags {
		Solid = 0x0000,
		Dash = 0x0001,
		Dot = 0x0002,
		DashDot = 0x0003,
		DashDotDot = 0x0004,
		Null = 0x0005,
		StyleMask = 0x000F,
		EndCapRound = 0x0000,
		EndCapSquare = 0x0100,
		EndCapFlat = 0x0200,
		EndCapMask = 0x0F00,
		JoinRound = 0x0000,
		JoinBevel = 0x1000,
		JoinMiter = 0x2000,
		JoinMask = 0xF000
	}
}
