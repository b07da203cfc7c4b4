/*
 * Serializes XML as text for signing. AppendCanonical writes an element's start, declares each
 * namespace URI only the first time it appears, writes attributes in sorted order, then text and
 * child elements recursively, then an end tag. Namespaces seen so far live in the static
 * SeenNamespaces table until ClearSeen runs. SignedInfoToString builds text from fixed strings
 * plus each Reference's type, URI and base64 digest. AppendFromXml and AppendTransformed wrap a
 * fragment in fixed strings and parse it. ApplyTransform builds a NamedElement listing sorted ids
 * with data read from an archive entry, then renders it.
 */
using System;
using System.Collections;
using System.Xml;
using System.Security.Cryptography.Xml;
using App.Signing.Named;
using App.Signing.Pairs;

namespace App.Signing
{
	internal class XmlCanonicalizer
	{
		/// <summary>
		/// The table is static and shared by every call. Call ClearSeen before each independent
		/// serialization, or namespaces declared in earlier output are left out. Only the keys,
		/// which are URIs, are used.
		/// </summary>
		public static Hashtable SeenNamespaces = new Hashtable();

		/// <summary>
		/// The match is on the exact qualified name and returns the first hit. The result is ""
		/// both when the attribute is absent and when its value is empty, so callers cannot tell
		/// the two apart.
		/// </summary>
		internal static string GetAttributeValue(XmlNode node, string name)
		{
			if (node.Attributes != null && node.Attributes.Count > 0)
			{
				foreach (XmlAttribute xmlAttribute in node.Attributes)
				{
					if (xmlAttribute.Name == name)
					{
						return xmlAttribute.Value;
					}
				}
			}
			return "";
		}

		public static void ClearSeen()
		{
			SeenNamespaces.Clear();
		}

		public static void AppendCanonical(XmlElement element, ref string output)
		{
			if (Config2.FeatureFlags.atbg(13708))
			{
				output = output + Config2.FeatureFlags.atbh(273410) + element.Name;
				// Only the first element with a given URI gets a declaration. For two sibling
				// elements in one namespace, only the first declares it.
				if (!SeenNamespaces.ContainsKey(element.NamespaceURI))
				{
					output = output + Config2.FeatureFlags.atbh(273416) + element.NamespaceURI + Config2.FeatureFlags.atbh(273436);
					SeenNamespaces[element.NamespaceURI] = 0;
				}
				if (element.HasAttributes)
				{
					ArrayList arrayList = new ArrayList();
					Hashtable hashtable = new Hashtable();
					foreach (XmlAttribute xmlAttribute in element.Attributes)
					{
						// Names whose first character sorts below 'a' in ordinal order, such as
						// uppercase letters, digits or '_', get the atbh(273442) string prepended
						// as their sort key. The hashtable maps each key back to the real name.
						char c = xmlAttribute.Name[0];
						string text = xmlAttribute.Name;
						if (c < 'a')
						{
							text = Config2.FeatureFlags.atbh(273442) + text;
						}
						hashtable[text] = xmlAttribute.Name;
						arrayList.Add(text);
					}
					// ArrayList.Sort uses string.CompareTo, which is culture-sensitive, so the
					// order can depend on the current culture.
					arrayList.Sort();
					foreach (object obj in arrayList)
					{
						string text2 = (string)obj;
						string text3 = (string)hashtable[text2];
						XmlAttribute xmlAttribute2 = element.Attributes[text3];
						// Attributes whose names start with the atbh(273448) string are treated as
						// namespace declarations and written only if their value has not been seen
						// yet. All other attributes are always written.
						if (xmlAttribute2.Name.StartsWith(Config2.FeatureFlags.atbh(273448)))
						{
							if (!SeenNamespaces.ContainsKey(xmlAttribute2.Value))
							{
								output = string.Concat(new string[]
								{
									output,
									Config2.FeatureFlags.atbh(273462),
									xmlAttribute2.Name,
									Config2.FeatureFlags.atbh(273468),
									xmlAttribute2.Value,
									Config2.FeatureFlags.atbh(273476)
								});
								SeenNamespaces[xmlAttribute2.Value] = 0;
							}
						}
						else
						{
							output = string.Concat(new string[]
							{
								output,
								Config2.FeatureFlags.atbh(273482),
								xmlAttribute2.Name,
								Config2.FeatureFlags.atbh(273488),
								xmlAttribute2.Value,
								Config2.FeatureFlags.atbh(273496)
							});
						}
					}
				}
				output += Config2.FeatureFlags.atbh(273502);
				XmlNodeList childNodes = element.ChildNodes;
				foreach (object obj2 in childNodes)
				{
					XmlNode xmlNode = (XmlNode)obj2;
					// Text is appended as its unescaped Value. Every other child is cast to
					// XmlElement, so children must be text or elements.
					if (xmlNode.NodeType == XmlNodeType.Text)
					{
						output += ((XmlText)xmlNode).Value;
					}
					else
					{
						AppendCanonical((XmlElement)xmlNode, ref output);
					}
				}
				output = output + Config2.FeatureFlags.atbh(273508) + element.Name + Config2.FeatureFlags.atbh(273516);
			}
		}

		public static string SignedInfoToString(SignedInfo signedInfo)
		{
			string text = "";
			text += Config2.FeatureFlags.atbh(273522);
			text += Config2.FeatureFlags.atbh(273636);
			text += Config2.FeatureFlags.atbh(273858);
			// Only the References collection varies the result, and its order is kept. Each
			// DigestValue must already be set before it is base64-encoded.
			foreach (Reference reference in signedInfo.References)
			{
				text = string.Concat(new string[]
				{
					text,
					Config2.FeatureFlags.atbh(274042),
					reference.Type,
					Config2.FeatureFlags.atbh(274080),
					reference.Uri,
					Config2.FeatureFlags.atbh(274098)
				});
				text = text + Config2.FeatureFlags.atbh(274106) + Convert.ToBase64String(reference.DigestValue) + Config2.FeatureFlags.atbh(274296);
				text += Config2.FeatureFlags.atbh(274328);
			}
			text += Config2.FeatureFlags.atbh(274356);
			return text;
		}

		internal static void AppendFromXml(string xml, ref string output)
		{
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.XmlResolver = null;
			xmlDocument.LoadXml(Config2.FeatureFlags.atbh(274386) + xml + Config2.FeatureFlags.atbh(274558));
			// The wrapper must put exactly one top-level node ahead of the enclosing element. The
			// first child of that element is the element that gets serialized.
			XmlElement element = (XmlElement)xmlDocument.ChildNodes[1].FirstChild;
			AppendCanonical(element, ref output);
		}

		internal static void AppendTransformed(string xml, ref string output, Settings4.PackageArchive archive)
		{
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.XmlResolver = null;
			xmlDocument.LoadXml(Config2.FeatureFlags.atbh(274570) + xml + Config2.FeatureFlags.atbh(274818));
			// Here the enclosing element itself is passed on, not its first child.
			XmlElement xmlElement = (XmlElement)xmlDocument.ChildNodes[1];
			ApplyTransform(xmlElement, ref output, archive);
		}

		internal static void ApplyTransform(XmlElement element, ref string output, Settings4.PackageArchive archive)
		{
			if (Config2.FeatureFlags.atbg(13712))
			{
				ArrayList arrayList = new ArrayList();
				// The ids come from a fixed chain of first children, and each node at that level
				// must be an element. A missing attribute yields "", which is still sorted in.
				foreach (object obj in element.FirstChild.FirstChild.FirstChild.ChildNodes)
				{
					XmlElement child = (XmlElement)obj;
					arrayList.Add(GetAttributeValue(child, Config2.FeatureFlags.atbh(274834)));
				}
				arrayList.Sort();
				NamedElement transformElement = new NamedElement(Config2.FeatureFlags.atbh(274854), "");
				transformElement.Attributes.Add(new NameValuePair(Config2.FeatureFlags.atbh(274884), Config2.FeatureFlags.atbh(274898)));
				string uri = ((XmlElement)element.FirstChild).GetAttribute(Config2.FeatureFlags.atbh(275048));
				// The URI must contain '?', because IndexOf returns -1 otherwise and Substring
				// then throws. For example, "/a/b.xml?x" becomes "a/b.xml" after the trim.
				uri = uri.Substring(0, uri.IndexOf('?'));
				ld.ArchiveEntry entry = archive.GetEntry(uri.TrimStart(new char[]
				{
					'/'
				}));
				if (entry == null)
				{
					// A missing entry returns with output unchanged.
					return;
				}
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.XmlResolver = null;
				xmlDocument.Load(archive.OpenEntry(entry));
				// Output follows the sorted id order, not the entry's order. Each match among the
				// last top-level node's children, which must all be elements, adds one reference
				// with four attributes. Duplicate ids or repeated matches add repeated references.
				foreach (object obj2 in arrayList)
				{
					string text = (string)obj2;
					foreach (object obj3 in xmlDocument.LastChild.ChildNodes)
					{
						XmlElement xmlElement = (XmlElement)obj3;
						if (xmlElement.GetAttribute(Config2.FeatureFlags.atbh(275058)) == text)
						{
							NamedElement referenceElement = new NamedElement(Config2.FeatureFlags.atbh(275066), "");
							referenceElement.Attributes.Add(new NameValuePair(Config2.FeatureFlags.atbh(275094), text));
							referenceElement.Attributes.Add(new NameValuePair(Config2.FeatureFlags.atbh(275102), xmlElement.GetAttribute(Config2.FeatureFlags.atbh(275118))));
							referenceElement.Attributes.Add(new NameValuePair(Config2.FeatureFlags.atbh(275134), Config2.FeatureFlags.atbh(275158)));
							referenceElement.Attributes.Add(new NameValuePair(Config2.FeatureFlags.atbh(275178), xmlElement.GetAttribute(Config2.FeatureFlags.atbh(275190))));
							transformElement.AddChild(referenceElement);
						}
					}
				}
				// NamedElement.Render writes nothing unless atbg(13724) is true.
				transformElement.Render(ref output);
			}
		}
	}
}
