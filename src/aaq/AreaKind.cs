namespace aaq {
	/// <summary>
	/// Date-time grouping level of a date filter; the long names are the same levels.
	/// </summary>
	public enum AreaKind {
		Year = 0,
		AnualAno = Year,
		Month = 1,
		MensualMes = Month,
		Day = 2,
		DiariaDia = Day,
		Hour = 3,
		DiariaHoras = Hour,
		Minute = 4,
		DiariaMinutos = Minute,
		Second = 5,
		TotalSegundos = Second
	}
}
