using System;
using System.Globalization;

namespace xp
{
	/// <summary>
	/// The document information a PDF/A file repeats in its own object: the creation date, the
	/// producer and the subject the document was written with.
	/// </summary>
	internal class PdfADocumentInfo : awn.NodeBase
	{
		private DateTime creationDate;
		private string producer;
		private string subject;

		internal PdfADocumentInfo(adq.IDocumentContext context, DateTime creationDate, string producer, string subject)
			: base(context)
		{
			this.creationDate = creationDate;
			this.producer = producer;
			this.subject = subject;
		}

		public override void WriteContent(aqw.ContentWriter writer)
		{
			writer.BeginObject(this);
			writer.BeginDictionary();
			writer.WriteNameValue("/CreationDate", "(D:" + this.creationDate.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + "Z)");
			if (this.producer != null)
				writer.WriteNameValue("/Producer", "(" + this.producer + ")");
			if (this.subject != null)
				writer.WriteNameValue("/Subject", "(" + this.subject + ")");
			writer.EndDictionary();
			writer.EndObject();
		}
	}
}
