/*
 * Holds the document's title, subject, keywords, creator, producer and two dates, set through its
 * accessors, and writes them as one dictionary object in Accept.
 */
using System;

using adq;
using aqw;
using awn;
using Config2;

namespace Metadata8
{
	internal class DocumentInfo : NodeBase
	{
		private string title;

		private string subject;

		private string keywords;

		private string creator;

		private string producer;

		private DateTime creationDate;

		private DateTime modificationDate;

		public DocumentInfo(IDocumentContext documentContext)
			: base(documentContext)
		{
		}

		public void SetTitle(string value)
		{
			title = value;
		}

		public string GetSubject()
		{
			return subject;
		}

		public void SetSubject(string value)
		{
			subject = value;
		}

		public void SetKeywords(string value)
		{
			keywords = value;
		}

		public void SetCreator(string value)
		{
			creator = value;
		}

		public DateTime CreationDate()
		{
			return creationDate;
		}

		public void SetCreationDate(DateTime value)
		{
			creationDate = value;
		}

		internal string Producer()
		{
			return producer;
		}

		internal void SetProducer(string value)
		{
			producer = value;
		}

		public override void Accept(ContentWriter writer)
		{
			// Nothing is written unless FeatureFlags.atbg(22808) returns true.
			if (FeatureFlags.atbg(22808))
			{
				writer.BeginObject(this);
				writer.BeginDictionary();
				// When the document has an encryption object, this object's key is prepared and
				// the encryptor attached to the writer before any value is written. The values
				// below are therefore written with that encryptor set.
				if (aeid.GetEncryption() != null)
				{
					aeid.GetEncryption().PrepareObjectKey(this);
					writer.SetEncryptor(aeid.GetEncryption());
				}
				// Strings go out as Unicode values in fixed order, followed by the two dates.
				writer.WriteNameUnicodeValue(FeatureFlags.atbh(570070), title);
				writer.WriteNameUnicodeValue(FeatureFlags.atbh(570086), subject);
				writer.WriteNameUnicodeValue(FeatureFlags.atbh(570104), keywords);
				writer.WriteNameUnicodeValue(FeatureFlags.atbh(570124), creator);
				writer.WriteNameUnicodeValue(FeatureFlags.atbh(570146), producer);
				writer.WriteNameDate(FeatureFlags.atbh(570168), creationDate);
				writer.WriteNameDate(FeatureFlags.atbh(570198), modificationDate);
				writer.EndDictionary();
				writer.EndObject();
			}
		}
	}
}
