/*
 * Thin static wrappers over System.IO.Path that return the root, the final name segment and the
 * parent directory of a path string.
 */
using System.IO;
namespace PathUtilities
{
	internal class PathHelper
	{
		internal static string GetPathRoot(string path)
		{
			return Path.GetPathRoot(path);
		}

		internal static string GetFileNameOf(string path)
		{
			return Path.GetFileName(path);
		}

		internal static string GetParentDirectory(string path)
		{
			return Path.GetDirectoryName(path);
		}
	}
}
