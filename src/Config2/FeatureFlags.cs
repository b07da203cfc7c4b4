// STAND-IN. The program reads its strings and switches from a table that is not in this
// repository. This class stands in for that table: every string member returns an empty string
// and every switch member returns false, whatever the id. It decodes nothing.

namespace Config2 {
	/// <summary>
	/// Hidden strings and switches, looked up by id.
	/// </summary>
	public static class FeatureFlags {
		public static string atbh(int id) => string.Empty;

		public static string GetString(int id) => atbh(id);

		public static string GetText(int id) => atbh(id);

		public static string GetText(long id) => atbh((int)id);

		public static string Text(int id) => atbh(id);

		public static string DecodeString(int id) => atbh(id);

		public static bool atbg(int id) => false;

		public static bool IsSet(int id) => atbg(id);

		public static bool IsSet(long id) => atbg((int)id);

		public static bool IsEnabled(int id) => atbg(id);

		public static bool IsDisabled(int id) => atbg(id);

		public static bool Check(int id) => atbg(id);
	}
}
