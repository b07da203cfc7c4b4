/*
 * Image node that owns a ColorTableObject and a DocumentOutline built on the same context. It
 * writes both after its own dictionary, which refers to them by indirect reference, and the
 * getters expose both so they can be filled before WriteObject. Under the PdfA compliance policy
 * it also references, and then writes, the document info and output intent objects.
 */
using App.Pdf.ColorTables;

namespace App.Pdf.ImageObjects
{
    class ImageObject : awn.NodeBase
    {
        private ColorTableObject colorTable;
        private aho.DocumentOutline imageFlags;

        internal ImageObject(adq.IDocumentContext source)
            : base(source)
        {
            aeid = source;
            colorTable = new ColorTableObject(source);
            imageFlags = new aho.DocumentOutline(source);
        }

        override public void WriteObject(aqw.ContentWriter writer)
        {
            writer.BeginObject(this);

            writer.BeginDictionary();
            writer.WriteNameValue("<UnlzwInfo>", " #513");
            writer.WriteNameValue("<ColorMapInfo>", colorTable.GetIndirectReference());
            // The outline entries are written only when the outline holds something; the
            // WriteOutline call below runs either way.
            if (!imageFlags.IsEmpty())
            {
                writer.WriteNameValue("<TransparentColorInfo>", " #525");
                writer.WriteNameValue("<TransparentColorIndex>", imageFlags.GetOutlineReference());
            }
            if (aeid.GetSettings().GetPolicy() == Client.Settings2.ComplianceLevel.PdfA)
            {
                writer.WriteNameValue("<BlaaInfo>", aeid.GetDocumentInfo().GetIndirectReference());
                writer.WriteRaw(" #537");
                writer.WriteRaw(aeid.GetOutputIntent().GetIndirectReference());
                writer.WriteRaw(" #549");
            }
            writer.EndDictionary();
            writer.EndObject();

            colorTable.WriteObject(writer);
            imageFlags.WriteOutline(writer);
            // Must test the same policy as above, so each object referenced in the dictionary is
            // also written.
            if (aeid.GetSettings().GetPolicy() == Client.Settings2.ComplianceLevel.PdfA)
            {
                aeid.GetDocumentInfo().WriteObject(writer);
                aeid.GetOutputIntent().WriteObject(writer);
            }
        }
        internal ColorTableObject GetColorTable()
        {
            return colorTable;
        }
        internal aho.DocumentOutline GetImageFlags()
        {
            return imageFlags;
        }
    }
}
