using System;
using System.IO;
using System.Text;

namespace avj
{
	/// <summary>
	/// Decodes the quoted-printable body of a web archive part.
	/// </summary>
	internal static class ImageReader
	{
		/// <summary>
		/// Reads the part as text in the given encoding and decodes it: "=XX" gives the byte XX,
		/// and "=" at the end of a line joins it to the next. The result is positioned at its
		/// start.
		/// </summary>
		internal static Stream DecodeQuotedPrintable(Stream source, Encoding encoding)
		{
			StreamReader reader = new StreamReader(source, encoding);
			MemoryStream result = new MemoryStream();
			string line;
			bool first = true;
			while ((line = reader.ReadLine()) != null)
			{
				if (!first)
				{
					result.WriteByte((byte)'\r');
					result.WriteByte((byte)'\n');
				}
				first = false;
				bool softBreak = line.EndsWith("=");
				if (softBreak)
				{
					line = line.Substring(0, line.Length - 1);
				}
				for (int i = 0; i < line.Length; i++)
				{
					char c = line[i];
					if (c == '=' && i + 2 < line.Length && IsHex(line[i + 1]) && IsHex(line[i + 2]))
					{
						result.WriteByte(Convert.ToByte(line.Substring(i + 1, 2), 16));
						i += 2;
					}
					else
					{
						byte[] bytes = encoding.GetBytes(c.ToString());
						result.Write(bytes, 0, bytes.Length);
					}
				}
				if (softBreak)
				{
					first = true;
				}
			}
			result.Position = 0;
			return result;
		}

		private static bool IsHex(char c)
		{
			return (c >= '0' && c <= '9') || (c >= 'A' && c <= 'F') || (c >= 'a' && c <= 'f');
		}
	}
}
