namespace ava {
	/// <summary>
	/// Type of an EMF+ record, the 16-bit field that starts each record inside a GDI comment.
	/// </summary>
	public enum ExtendedRecordType {
		Header = 0x4001,
		EndOfFile = 0x4002,
		GetDC = 0x4004,
		MultiFormatStart = 0x4005,
		MultiFormatSection = 0x4006,
		MultiFormatEnd = 0x4007,
		Object = 0x4008,
		FillRects = 0x400A,
		DrawRects = 0x400B,
		FillPolygon = 0x400C,
		DrawLines = 0x400D,
		FillEllipse = 0x400E,
		DrawEllipse = 0x400F,
		FillPie = 0x4010,
		DrawPie = 0x4011,
		FillRegion = 0x4013,
		FillPath = 0x4014,
		DrawPath = 0x4015,
		FillClosedCurve = 0x4016,
		DrawImage = 0x401A,
		DrawImagePoints = 0x401B,
		DrawString = 0x401C,
		EndContainer = 0x4029,
		MultiplyWorldTransform = 0x402C,
		DrawDriverString = 0x4036
	}
}
