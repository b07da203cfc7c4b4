namespace aqb
{
	/// <summary>
	/// Id of a property in a drawing object's property table, numbered as in the binary drawing
	/// format: the ten geometry adjust values (327 to 336) and the line color and line opacity.
	/// </summary>
	internal enum PropertyKey
	{
		AdjustValue = 327,
		Adjust2Value = 328,
		Adjust3Value = 329,
		Adjust4Value = 330,
		Adjust5Value = 331,
		Adjust6Value = 332,
		Adjust7Value = 333,
		Adjust8Value = 334,
		Adjust9Value = 335,
		Adjust10Value = 336,
		LineColor = 448,
		LineOpacity = 449,
	}
}
