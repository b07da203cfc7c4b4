/*
 * Keeps a part's XML as text. On SetDocument, every element child of the root is stored as outer
 * XML in a Fragment labelled with the root's namespace, and that Fragment replaces the workbook's
 * kek. A document without a root element leaves kek unchanged.
 */
using System.Xml;

namespace App.Pages.Loading
{
	internal class PageDocumentLoader
	{
		private App.Protocol.HeaderRegistry registry;

		private Metadata7.Workbook2 workbook;

		private string path;

		private XmlDocument document;

		internal PageDocumentLoader(App.Protocol.HeaderRegistry headerRegistry, string partPath)
		{
			registry = headerRegistry;
			workbook = headerRegistry.Host;
			path = partPath;
		}

		internal void SetDocument(XmlDocument xmlDocument)
		{
			document = xmlDocument;
			Load();
		}

		private void Load()
		{
			XmlElement documentElement = document.DocumentElement;
			if (documentElement == null)
			{
				return;
			}
			App.Fragments.Fragment fragment = new App.Fragments.Fragment();
			fragment.label = documentElement.NamespaceURI;
			// Text, comment and whitespace children are dropped.
			foreach (object childNode in documentElement.ChildNodes)
			{
				if (childNode is XmlElement)
				{
					XmlElement xmlElement = (XmlElement)childNode;
					string outerXml = xmlElement.OuterXml;
					fragment.entries.Add(outerXml);
				}
			}
			workbook.kek = fragment;
		}
	}
}
