/*
 * Turns XML elements into text and opens readers on package entries. ToUtf8Xml walks an element
 * with writeElement and writeChildNodes, which call each other for nested elements and drop a
 * fixed set of attributes at every depth. The reader helpers only delegate.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Collections;
using XmlIo;
using BinaryIo;

namespace XmlTools
{
	internal abstract class XmlHelper
	{
		internal static string StripFragments(string str)
		{
			// Longest runs go first: CRLF followed by 10, 8, 6 or 4 spaces is removed, so "a\r\n
			// b" becomes "ab". If the 4-space pattern ran first, a 10-space run would leave 6
			// spaces behind.
			str=str.Replace("\r\n          ", "");
			str=str.Replace("\r\n        ", "");
			str=str.Replace("\r\n      ", "");
			str=str.Replace("\r\n    ", "");
			return str;
		}

		internal static string ToUtf8Xml(XmlElement elm)
		{
			MemoryStream stream = new MemoryStream();
			XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8);
			writeElement(writer, elm);
			writer.Flush();
			stream.Flush();
			int Length=(int) stream.Length;
			// GetBuffer returns the internal array, which can be longer than the data, so Length
			// bounds the decode. The first three bytes, the byte-order mark that Encoding.UTF8
			// writes, are skipped.
			byte[] buffer=stream.GetBuffer();
			stream.Close();
			writer=null;
			stream=null;
			return System.Text.Encoding.UTF8.GetString(buffer, 3, Length-3);
		}

		private static void writeElement(XmlTextWriter writer, XmlElement element)
		{
			writer.WriteStartElement(element.Name);
			if(element.HasAttributes)
			{
				XmlAttributeCollection atts=element.Attributes;
				for(int ai=0; ai<atts.Count; ai++)
				{
					string key=atts[ai].Name;
					// px, rx, py, ry and depx are left out; every other attribute is copied as is.
					switch(key)
					{
						case "px":
						case "rx":
						case "py":
						case "ry":
						case "depx":
						break;
						default:
							atts[ai].WriteTo(writer);	
							break;
					}
				}
			}
			// Elements marked IsEmpty close in short form. Others get a full end tag, even when
			// they have no children.
			if(element.IsEmpty)
			{
				writer.WriteEndElement();
				return;
			}
			writeChildNodes(writer, element);
			writer.WriteFullEndElement();
		}

		private static void writeChildNodes(XmlTextWriter writer, XmlElement parent)
		{
			IEnumerator e=parent.GetEnumerator();
			while(e.MoveNext())
			{
				XmlNode node=(XmlNode) e.Current;
				// Nested elements go back through writeElement so the attribute filter applies to
				// them; other nodes are copied verbatim.
				if(node is XmlElement)writeElement(writer, (XmlElement)node);
				else node.WriteTo(writer);
			}
		}

		internal static bool WrapReader(XmlTextReader xml)
			=> App.Xml.XmlHelper.AdvanceToElement(xml);

		/// <summary>
		/// Returns null when the entry is missing.
		/// </summary>
		internal static XmlTextReader OpenReader(Settings4.PackageArchive xlsx, string targetName)
			=> XmlIo.XmlStreamFactory.OpenPackageReader(xlsx, targetName);
	}
}
