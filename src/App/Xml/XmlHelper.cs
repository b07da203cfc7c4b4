/*
 * Wraps System.Xml for the rest of the code. Four loaders build an XmlDocument from a path, a
 * string or a stream, each with XmlResolver set to null. Thin accessors read or change elements,
 * attributes, children, inner markup and text. AdvanceToElement moves an XmlTextReader forward to
 * the next element at its current level.
 */
namespace App.Xml
{
	using System.IO;
	using System.Xml;

	/// <summary>
	/// xml解析的封装类
	/// </summary>
	internal class XmlHelper
	{
		#region LoadXmlFromFile  返回xmldom型变量(文件地址)
		/// <summary>
		/// 返回xmldom型变量(文件地址)
		/// </summary>
		internal static XmlDocument LoadXmlFromFile(string path)
		{
			XmlDocument document = new XmlDocument();
			// With no resolver, external resources such as DTDs or external entities are not
			// fetched during Load. The other loaders do the same.
			document.XmlResolver = null;
			document.Load(path);
			return document;
		}
		#endregion

		#region LoadXmlFromString  返回xmldom型变量(xml字符流)
		/// <summary>
		/// 返回xmldom型变量(xml字符流)
		/// </summary>
		internal static XmlDocument LoadXmlFromString(string xml)
		{
			XmlDocument document = new XmlDocument();
			document.XmlResolver = null;
			document.LoadXml(xml);
			return document;
		}
		#endregion

		#region LoadXmlFromStream  返回xmldom型变量(加载Stream流)
		internal static XmlDocument LoadXmlFromStream(Stream stream)
		{
			XmlDocument document = new XmlDocument();
			document.XmlResolver = null;
			document.Load(stream);
			return document;
		}
		#endregion

		#region LoadXmlPreserveWhitespace  指定解析器要保留文件中的空白格式(加载Stream流)
		internal static XmlDocument LoadXmlPreserveWhitespace(Stream stream)
		{
			XmlDocument document = new XmlDocument();
			document.XmlResolver = null;
			// Keeps whitespace-only text nodes. The other loaders use the default, which drops
			// insignificant whitespace.
			document.PreserveWhitespace = true;
			document.Load(stream);
			return document;
		}
		#endregion

		#region IsEmptyElement  判断元素是否为空

		/// <summary>
		///判断元素是否为空
		/// </summary>
		public static bool IsEmptyElement(XmlElement element)
		{
			// True only for the short form such as <a/>. An element written as <a></a> gives
			// false.
			return element.IsEmpty;
		}
		#endregion

		#region GetElementsByTag  根据元素名和名字空间查找元素

		/// <summary>
		///获取元素名和名字空间都与指定名和uri相匹配的所有后代元素列表
		/// </summary>
		internal static XmlNodeList GetElementsByTag(XmlElement element, string localName, string namespaceUri)
		{
			// Returns matching descendants in document order. "*" matches any local name or
			// namespace.
			return element.GetElementsByTagName(localName,namespaceUri);
		}
		#endregion

		#region GetAttributeByLocalName  按本地名查找属性
		/// <summary>
		///按本地名查找属性
		/// </summary>
		internal static XmlAttribute GetAttributeByLocalName(XmlElement element, string localName)
		{
			XmlAttributeCollection attributes = element.Attributes;
			int i;
			XmlAttribute attribute;
			// Compares only LocalName, ignoring prefix and namespace, so for x:id and id the
			// attribute that comes first wins. Returns null when nothing matches.
			for (i = 0; i < attributes.Count; i++)
			{
				attribute = attributes[i];
				if (attribute.LocalName == localName)
				{
					return attribute;
				}
			}
			return null;
		}
		#endregion

		#region GetAttributeByNamespace  返回指定名和NameSpaceURI的属性

		/// <summary>
		///返回指定名和NameSpaceURI的属性
		/// </summary>
		internal static XmlAttribute GetAttributeByNamespace(XmlElement element, string localName, string namespaceUri)
		{
			// The indexer returns null when no attribute has this name and namespace.
			return element.Attributes[localName, namespaceUri];
		}
		#endregion

		#region GetFirstChild  返回第一个子节点

		/// <summary>
		///返回第一个子节点
		/// </summary>
		internal static XmlNode GetFirstChild(XmlNode node)
		{
			return node.FirstChild;
		}
		#endregion

		#region InsertNodeBefore  插入节点

		/// <summary>
		///插入节点
		/// </summary>
		internal static XmlNode InsertNodeBefore(XmlNode parent, XmlNode newChild, XmlNode refChild)
		{
			// A null refChild adds newChild as the last child.
			return parent.InsertBefore (newChild , refChild);
		}
		#endregion

		#region SetInnerXml  设置节点的标记

		/// <summary>
		///设置节点的标记
		/// </summary>
		internal static void SetInnerXml(XmlNode node, string xml)
		{
			// Parses the string and replaces all existing children. Malformed markup throws
			// XmlException.
			node.InnerXml = xml;
		}
		#endregion

		#region GetInnerXml  获取标记

		/// <summary>
		///获取标记
		/// </summary>
		internal static string GetInnerXml(XmlNode node)
		{
			return node.InnerXml;
		}
		#endregion

		#region SetInnerText  设置节点文本

		/// <summary>
		///设置节点文本
		/// </summary>
		internal static void SetInnerText(XmlNode node, string text)
		{
			// Replaces all children with a single text node.
			node.InnerText = text;
		}
		#endregion

		#region GetInnerText  找节点文本

		/// <summary>
		///找节点文本
		/// </summary>
		internal static string GetInnerText(XmlNode node)
		{
			return node.InnerText;
		}
		#endregion

		#region RemoveAttributeByName  移除指定名称属性

		/// <summary>
		///移除指定名称属性
		/// </summary>
		internal static void RemoveAttributeByName(XmlElement element, string name)
		{
			// Does nothing if the attribute is absent.
			element.RemoveAttribute(name);
		}
		#endregion

		#region AdvanceToElement  前进到元素节点
		/// <summary>
		///前进到元素节点
		/// </summary>
		internal static bool AdvanceToElement(XmlTextReader reader)
		{	
			// None returns false, so a reader that has not read yet, or has ended, gives false.
			// Element returns true and leaves the reader on it. EndElement is consumed before
			// returning false. Any other node is skipped along with its children.
			for (;;)
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.None:
						return false;
					case XmlNodeType.Element:
						return true;
					case XmlNodeType.EndElement:
						reader.ReadEndElement();
						return false;
				}
				reader.Skip();
			}
		}
		#endregion
	}
}
