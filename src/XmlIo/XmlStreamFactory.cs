/*
 * Creates XmlTextWriter and XmlTextReader instances over streams, strings, fragments and package
 * entries. Every reader created here has XmlResolver set to null, so external resources referenced
 * by the XML are not fetched.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Security.Cryptography;

namespace XmlIo
{
	internal class XmlStreamFactory
	{
		/// <summary>
		/// Static members only; the private constructor prevents instances.
		/// </summary>
		private XmlStreamFactory(){}

		public static XmlTextWriter CreateStreamWriter(Stream stream, Encoding encoding)
		{
			StreamWriter writer=new StreamWriter(stream, encoding);

			// Lines written through this StreamWriter end with CRLF.
			writer.NewLine="\r\n";
			return new XmlTextWriter(writer);
		}
		internal static XmlTextReader CreateStreamReader(Stream stream)
			=> new XmlTextReader(stream) { XmlResolver = null };
		internal static XmlTextReader CreateStringReader(StringReader se)
			=> new XmlTextReader(se) { XmlResolver = null };
		internal static XmlTextReader CreateReaderWithContext(string xmlFragment, XmlNodeType fragType, XmlParserContext context)
			=> new XmlTextReader(xmlFragment, fragType, context) { XmlResolver = null };

		internal static XmlTextReader OpenPackageReader(Settings4.PackageArchive srcXlsx, string targetName)
		{
			ld.ArchiveEntry part= srcXlsx.GetEntry(targetName);
			// A missing entry returns null rather than throwing, so callers must check the result.
			if(part==null)return null;
			Stream istream=srcXlsx.OpenEntry(part);
			return new XmlTextReader(istream) { XmlResolver = null };
		}
		internal static XmlTextWriter CreateEntryWriter(string targetName, kq.WriteOptions xlsx)
		{
			// The writer targets xlsx itself, cast to Stream, right after the new entry is put and
			// stamped with the current local time. Output is UTF-8 without a byte-order mark.
			ld.ArchiveEntry part= xlsx.PutNextEntry(targetName);
			part.SetModified(System.DateTime.Now);
			return new XmlTextWriter((Stream)xlsx, new System.Text.UTF8Encoding(false));
		}
	}
}
