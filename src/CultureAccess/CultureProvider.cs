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
	}
}
