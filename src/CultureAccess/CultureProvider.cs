using System.Globalization;
using System.Threading;

namespace CultureAccess
{
	internal class CultureProvider
	{
		internal static CultureInfo GetCurrentCulture()
		{
			// Culture of the calling thread, so results can differ per thread.
			return Thread.CurrentThread.CurrentCulture;
		}

		/// <summary>
		/// The culture of a language id through its LCID; an id without one gives the current
		/// culture.
		/// </summary>
		internal static CultureInfo GetCulture(anj.LanguageId language)
		{
			short lcid = BitTests.LocaleMapper.ToLcid(language);
			if (lcid == 0)
				return GetCurrentCulture();
			return BitTests.LocaleMapper.CreateCultureInfo(lcid);
		}
	}
}
