namespace amy
{
	/// <summary>
	/// The output intent a PDF/A file declares in its catalog, in the PDF/A-1 form.
	/// </summary>
	internal class fqg : awn.NodeBase
	{
		internal fqg(adq.IDocumentContext context)
			: base(context)
		{
		}

		public override void WriteContent(aqw.ContentWriter writer)
		{
			writer.BeginObject(this);
			writer.aekz();
			writer.aelb("/Type", "/OutputIntent");
			writer.aelb("/S", "/GTS_PDFA1");
			writer.aela();
			writer.EndObject();
		}
	}
}
