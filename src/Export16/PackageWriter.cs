using Collections3;
using Config2;
using Documents4;
using Packaging3;
using System.Collections;
using System.Collections.Generic;
using XmlOutput;

namespace Export16
{
	/// <summary>
	/// Builds the package's content-types part from the entries present when WritePackage runs and
	/// adds it as a new entry. An entry whose content type appears in a fixed lookup table yields
	/// one Default for its file extension, except kind 0, which is left out. Every other entry,
	/// including one with no content type, becomes an Override keyed by entry name.
	/// </summary>
	internal class PackageWriter
	{
		/// <summary>
		/// Maps each content type to a kind; it is built on first use and then reused by every
		/// later call.
		/// </summary>
		private static Dictionary<string, int> contentTypeKinds;

		private PackageWriter()
		{
		}

		public static void WritePackage(ZipDocument document, bool indent)
		{
			// When FeatureFlags.atbg(13860) is true, no part is written.
			if (FeatureFlags.atbg(13860))
			{
				return;
			}
			OrderedSortedList defaults = new OrderedSortedList();
			OrderedSortedList overrides = new OrderedSortedList();
			foreach (PackageEntry entry in document.Entries())
			{
				string text;
				if ((text = entry.ContentType()) != null)
				{
					Dictionary<string, int> dictionary;
					if ((dictionary = PackageWriter.contentTypeKinds) == null)
					{
						Dictionary<string, int> dictionary2 = new Dictionary<string, int>(8);
						dictionary2.Add(FeatureFlags.atbh(283516), 0);
						dictionary2.Add(FeatureFlags.atbh(283632), 1);
						dictionary2.Add(FeatureFlags.atbh(283654), 2);
						dictionary2.Add(FeatureFlags.atbh(283680), 3);
						dictionary2.Add(FeatureFlags.atbh(283702), 4);
						dictionary2.Add(FeatureFlags.atbh(283726), 5);
						dictionary2.Add(FeatureFlags.atbh(283752), 6);
						dictionary2.Add(FeatureFlags.atbh(283774), 7);
						dictionary = (PackageWriter.contentTypeKinds = dictionary2);
					}
					int num;
					if (dictionary.TryGetValue(text, out num))
					{
						if (num == 0)
						{
							continue;
						}
						// The first entry seen for an extension decides its Default. Later entries
						// with that extension, even with another content type, are dropped here
						// and get no Override either.
						if (defaults.Contains(entry.FileExtension()))
						{
							continue;
						}
						defaults.Add(entry.FileExtension(), entry.ContentType());
						continue;
					}
				}
				overrides.Add(entry.EntryName(), entry.ContentType());
			}
			// This entry is created after the loop, so it never lists itself, and its content type
			// is empty.
			PackageEntry contentTypesEntry = new PackageEntry(FeatureFlags.atbh(283800), "");
			ContentStreamWriter writer = new ContentStreamWriter(contentTypesEntry.Buffer(), indent);
			writer.StartDocument(FeatureFlags.atbh(283844));
			writer.WriteAttribute(FeatureFlags.atbh(283858), FeatureFlags.atbh(283872));
			foreach (object obj in defaults)
			{
				DictionaryEntry dictionaryEntry = (DictionaryEntry)obj;
				PackageWriter.WriteDefault((string)dictionaryEntry.Key, (string)dictionaryEntry.Value, writer);
			}
			// Two fixed Default pairs follow the collected ones on every call.
			PackageWriter.WriteDefault(FeatureFlags.atbh(283996), FeatureFlags.atbh(284008), writer);
			PackageWriter.WriteDefault(FeatureFlags.atbh(284124), FeatureFlags.atbh(284134), writer);
			foreach (object obj2 in overrides)
			{
				DictionaryEntry dictionaryEntry2 = (DictionaryEntry)obj2;
				PackageWriter.WriteOverride((string)dictionaryEntry2.Key, (string)dictionaryEntry2.Value, writer);
			}
			writer.EndDocument();
			// AddEntry writes this part to the archive straight away and registers its fixed name,
			// so a second call would throw on the duplicate name.
			document.Entries().AddEntry(contentTypesEntry);
		}

		private static void WriteDefault(string extension, string contentType, ContentStreamWriter writer)
		{
			writer.StartElement(FeatureFlags.atbh(284168));
			writer.WriteAttribute(FeatureFlags.atbh(284186), extension);
			writer.WriteAttribute(FeatureFlags.atbh(284208), contentType);
			writer.EndElement();
		}

		private static void WriteOverride(string partName, string contentType, ContentStreamWriter writer)
		{
			writer.StartElement(FeatureFlags.atbh(284234));
			writer.WriteAttribute(FeatureFlags.atbh(284254), partName);
			writer.WriteAttribute(FeatureFlags.atbh(284274), contentType);
			writer.EndElement();
		}
	}
}
