/*
 * On SetDocument, registers a BuildOptions for the part's path with the sheet's hyperlink list,
 * then reads the advance settings from the part's transition element.
 */
using System.Xml;

namespace App.Pages.Storage
{
	internal class PageStorageLoader
	{
		private apc.Book book;

		private global::Spreadsheet3.Sheet sheet;

		private string path;

		private XmlDocument document;

		internal PageStorageLoader(apc.Book sourceBook, string partPath)
		{
			book = sourceBook;
			sheet = sourceBook.mxd;
			path = partPath;
		}

		internal void SetDocument(XmlDocument xmlDocument)
		{
			document = xmlDocument;
			Load();
		}

		private void Load()
		{
			atx.BuildOptions options = new atx.BuildOptions();
			options.Path = path;
			// Registered before the document is examined, so a part without exactly one transition
			// still gets an entry.
			sheet.EnsureHyperlinks().Add(options);
			XmlNodeList elementsByTagName = document.GetElementsByTagName("p:transition");
			// GetElementsByTagName matches the qualified name, so only the prefix p is found.
			if (elementsByTagName == null || elementsByTagName.Count != 1)
			{
				return;
			}
			XmlElement xmlElement = (XmlElement)elementsByTagName[0];
			string text = Converters2.EnumTextMapper.GetAttributeValue(xmlElement, "advClick");
			// Only the exact value "0" turns an option off.
			if (text == "0")
			{
				options.AdvanceOnClick = false;
			}
			string text2 = Converters2.EnumTextMapper.GetAttributeValue(xmlElement, "advTm");
			if (text2 == "0")
			{
				options.AdvanceAfterTime = false;
			}
		}
	}
}
