using System.Net;
using System.Text;

namespace aoh
{
	/// <summary>
	/// Turns HTML character references (named, decimal and hexadecimal, such as &amp;amp; or
	/// &amp;#x41;) back into the characters they stand for. A reference it does not know stays as
	/// written.
	/// </summary>
	internal static class EntityDecoder
	{
		/// <summary>
		/// Decodes every reference in value.
		/// </summary>
		internal static string Decode(string value)
		{
			return value == null ? null : WebUtility.HtmlDecode(value);
		}

		/// <summary>
		/// Appends the character(s) of one reference, given with its leading '&amp;' and closing
		/// ';', to target.
		/// </summary>
		internal static void AppendDecoded(StringBuilder target, StringBuilder entity)
		{
			target.Append(WebUtility.HtmlDecode(entity.ToString()));
		}
	}
}
