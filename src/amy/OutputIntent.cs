namespace amy
{
	/// <summary>
	/// The output intent a PDF/A file declares in its catalog, in the PDF/A-1 form.
	/// </summary>
	internal class OutputIntent : awn.NodeBase
	{
		internal OutputIntent(adq.IDocumentContext context)
			: base(context)
		{
		}

		public override void WriteContent(aqw.ContentWriter writer)
		{
			writer.BeginObject(this);
			writer.BeginDictionary();
			writer.WriteNameValue("/Type", "/OutputIntent");
			writer.WriteNameValue("/S", "/GTS_PDFA1");
			writer.EndDictionary();
			writer.EndObject();
		}
	}
}
