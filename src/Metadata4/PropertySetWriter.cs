/*
 * Moves document properties between two property-set streams in a Folder and the in-memory
 * property collections. Reading parses the summary stream into the property bag, and the document
 * summary stream into the bag and the custom parameters, converting some summary values along the
 * way. Writing builds three property sets, routes each property by its kind, writes each storage
 * to a new MemoryStream in the folder, and converts the same summary values back. The collection
 * and set fields are set at the start of each operation and used by the helpers it calls.
 */
using System;
using System.Collections;
using System.Text;
using System.IO;
using Config2;
using Markup2;
using Folders;
using Metadata3;
using Binding;
using App.Serialization4;
using App.Collections.Named;
using Documents.Properties;
using StorageWriting;
using EntryCollections;
using NamedEntries;
using ceo;
using apm;

namespace Metadata4
{
	internal class PropertySetWriter
	{
		static PropertySetWriter()
		{
			// The file-time epoch. Edit time is stored as a DateTime offset from it and held in
			// memory as minutes.
			PropertySetWriter.fileTimeBase = new DateTime(1601, 1, 1);
		}

		internal void ReadSummaryStreams(Folder folder, PropertyBag bag, ParameterSet parameters)
		{
			// Any exception while reading is caught and dropped, so entries added before the
			// failure stay in the collections.
			try
			{
				this.summaryProperties = bag;
				this.customProperties = parameters;
				Stream stream = folder.GetStream(FeatureFlags.atbh(212212));
				if (stream != null)
				{
					this.ReadSummary(stream);
				}
				Stream stream2 = folder.GetStream(FeatureFlags.atbh(212254));
				if (stream2 != null)
				{
					this.ReadDocumentSummary(stream2);
				}
			}
			catch
			{
			}
		}

		private void ReadSummary(Stream input)
		{
			StorageWriter storage = new StorageWriter(input);
			if (storage.Directory().Count > 0)
			{
				// Only the first property set of the summary stream is read.
				NamedEntryList entries = storage.Directory().GetPropertySet(0).GetProperties();
				PropertySetWriter.AddEntries(entries, this.summaryProperties, FieldKind.Summary);
			}
		}

		private void ReadDocumentSummary(Stream input)
		{
			StorageWriter storage = new StorageWriter(input);
			if (storage.Directory().Count > 0)
			{
				NamedEntryList entries = storage.Directory().GetPropertySet(0).GetProperties();
				// The first set of the document summary stream goes to the bag. The second, when
				// present, goes to the custom parameters as user-defined entries.
				PropertySetWriter.AddEntries(entries, this.summaryProperties, FieldKind.DocumentSummary);
			}
			if (storage.Directory().Count > 1)
			{
				NamedEntryList entries2 = storage.Directory().GetPropertySet(1).GetProperties();
				PropertySetWriter.AddEntries(entries2, this.customProperties, FieldKind.UserDefined);
			}
		}

		/// <summary>
		/// Turns each raw entry into a named item of the given kind. Names come from
		/// PropertyBag.FindName for the summary kinds and from the entry itself for user-defined
		/// entries.
		/// </summary>
		[Flag(true)]
		private static void AddEntries(NamedEntryList entries, NamedItemCollection target, FieldKind kind)
		{
			for (int i = 0; i < entries.Count; i++)
			{
				NamedEntry entry = entries.GetEntry(i);
				string text;
				switch (kind)
				{
				case FieldKind.Summary:
					text = PropertyBag.FindName(entry.Id, kind);

					switch ((PropertyType)entry.Id)
					{
					case PropertyType.RevisionNumber:

						try
						{
							// A revision number that is not a valid integer becomes 0.
							entry.Value = int.Parse((string)entry.Value);
						}
						catch (Exception)
						{
							entry.Value = 0;
						}

						break;
					case PropertyType.EditTime:
					{
						// For example, a value 90 minutes past the epoch becomes 90.0.
						TimeSpan timeSpan = (DateTime)entry.Value - PropertySetWriter.fileTimeBase;
						entry.Value = timeSpan.TotalMinutes;

						break;
					}
					}

					break;

				case FieldKind.DocumentSummary:
					text = PropertyBag.FindName(entry.Id, kind);
					break;
				case FieldKind.UserDefined:
					text = entry.Name;
					break;
				default:
					throw new Exception(FeatureFlags.atbh(212346));
				}
				bool generated = false;
				// When no name is known, one is built from fixed text, the kind number and the id,
				// and the item is marked as generated.
				if (text == null)
				{
					object[] array = new object[4];
					array[0] = FeatureFlags.atbh(212312);
					array[1] = (int)kind;
					array[2] = FeatureFlags.atbh(212340);
					array[3] = entry.Id;
					text = string.Concat(array);
					generated = true;
				}

				target.AddItem(kind, entry.Id, text, entry.Value, generated);
			}
		}

		/// <summary>
		/// Returns UTF-16 little-endian bytes plus two zero bytes as a terminator; for example,
		/// "ab" gives 6 bytes.
		/// </summary>
		internal static byte[] EncodeUnicode(string text)
		{
			byte[] bytes = Encoding.Unicode.GetBytes(text);
			byte[] array = new byte[bytes.Length + 2];
			Array.Copy(bytes, array, bytes.Length);
			return array;
		}

		[Flag(true)]
		internal void WriteSummaryStreams(PropertyBag bag, ParameterSet parameters, Folder folder)
		{
			string text = null;
			this.summaryProperties = bag;
			// When the bag holds notes, they are taken out of it and stored as a custom parameter
			// while the streams are written. At the end they are put back into the bag and the
			// parameter is removed.
			if (bag.Contains(FeatureFlags.atbh(212406)))
			{
				text = bag.GetNotes();
				bag.RemoveByName(FeatureFlags.atbh(212436));
				if (text != null && text != "")
				{
					parameters.RemoveByName(FeatureFlags.atbh(212466));
					parameters.SetParameter(FeatureFlags.atbh(212496), PropertySetWriter.EncodeUnicode(text));
				}
			}
			this.customProperties = parameters;
			StorageWriter summaryStorage = new StorageWriter();
			this.summarySet = new PropertySet(PropertySet.SummaryId);
			summaryStorage.Directory().Add(this.summarySet);
			StorageWriter documentStorage = new StorageWriter();
			this.documentSet = new PropertySet(PropertySet.DocumentSummaryId);
			documentStorage.Directory().Add(this.documentSet);
			this.userDefinedSet = new PropertySet(PropertySet.UserDefinedId);
			documentStorage.Directory().Add(this.userDefinedSet);
			this.AddProperties(this.summaryProperties);
			this.AddProperties(this.customProperties);
			// An empty user-defined set is left out of the document summary stream.
			if (this.userDefinedSet.GetProperties().Count == 0)
			{
				documentStorage.Directory().Remove(this.userDefinedSet);
			}
			// The written streams are left positioned at their end; Folder.GetStream rewinds them
			// before use.
			MemoryStream memoryStream = new MemoryStream();
			summaryStorage.WriteStorage(memoryStream);
			folder[FeatureFlags.atbh(212526)] = memoryStream;
			MemoryStream memoryStream2 = new MemoryStream();
			documentStorage.WriteStorage(memoryStream2);
			folder[FeatureFlags.atbh(212568)] = memoryStream2;
			if (text != null && text != "")
			{
				bag.SetNotes(text);
				parameters.RemoveByName(FeatureFlags.atbh(212626));
			}
		}

		/// <summary>
		/// Sends each property to the set that matches its kind, turning summary revision numbers
		/// back into strings and edit-time minutes back into a DateTime. Read-only user-defined
		/// properties are written without a name, and unknown kinds throw. Depends on the set
		/// fields that WriteSummaryStreams creates first.
		/// </summary>
		[Flag(true)]
		private void AddProperties(NamedItemCollection items)
		{
			IEnumerator enumerator = items.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					CustomProperty property = (CustomProperty)enumerator.Current;
					switch (property.GetDefinition())
					{
					case FieldKind.Summary:
					{
						object obj = property.GetValue();
						switch ((PropertyType)property.GetFlags())
						{
						case PropertyType.RevisionNumber:
							obj = obj.ToString();
							break;
						case PropertyType.EditTime:
						{
							TimeSpan timeSpan = TimeSpan.FromMinutes((double)obj);
							obj = PropertySetWriter.fileTimeBase + timeSpan;
							break;
						}
						}
						this.summarySet.GetProperties().Add(
							new NamedEntry(property.GetFlags(),
							null, obj));
						break;
					}
					case FieldKind.DocumentSummary:
						this.documentSet.GetProperties().Add(
							new NamedEntry(property.GetFlags(),
							null, property.GetValue()));
						break;
					case FieldKind.UserDefined:
					{
						string text = property.IsReadOnly() ? null :
							property.GetName();
						this.userDefinedSet.GetProperties().Add(
							new NamedEntry(property.GetFlags(),
							text, property.GetValue()));
						break;
					}
					default:
						throw new Exception(FeatureFlags.atbh(212656));
					}
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}

		/// <summary>
		/// Receives both summary and document summary entries.
		/// </summary>
		private PropertyBag summaryProperties;

		/// <summary>
		/// Receives user-defined entries.
		/// </summary>
		private ParameterSet customProperties;

		private PropertySet summarySet;

		private PropertySet documentSet;

		private PropertySet userDefinedSet;

		private static readonly DateTime fileTimeBase;
	}
}
