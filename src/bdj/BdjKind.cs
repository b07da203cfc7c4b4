namespace bdj
{
	/// <summary>
	/// Icon set of a conditional format. ThreeArrows to FiveQuarters are 0 to 16, the codes the record
	/// converter maps onto them; the three later sets follow from 17. Kinds up to 20 are written and read
	/// by number.
	/// </summary>
	public enum BdjKind
	{
		ThreeArrows = 0,
		ThreeArrowsGray = 1,
		ThreeFlags = 2,
		ThreeTrafficLights1 = 3,
		ThreeTrafficLights2 = 4,
		ThreeSigns = 5,
		ThreeSymbols = 6,
		ThreeSymbols2 = 7,
		FourArrows = 8,
		FourArrowsGray = 9,
		FourRedToBlack = 10,
		FourRating = 11,
		FourTrafficLights = 12,
		FiveArrows = 13,
		FiveArrowsGray = 14,
		FiveRating = 15,
		FiveQuarters = 16,
		ThreeStars = 17,
		ThreeTriangles = 18,
		FiveBoxes = 19,
	}
}
