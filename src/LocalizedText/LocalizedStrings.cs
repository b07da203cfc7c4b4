/*
 * Returns two fixed label strings that depend on no input or culture.
 */
namespace LocalizedText
{
	internal class LocalizedStrings
	{
		internal static string GetPrimaryLabel()
		{
			return "3.0.0.0";
		}

		internal static string GetSecondaryLabel()
		{
			return "27/09/2025";
		}
	}
}
