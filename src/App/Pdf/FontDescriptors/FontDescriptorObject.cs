using App.Pdf.FontFiles;
using App.Pdf.TrueTypeFonts;

namespace App.Pdf.FontDescriptors
{
    /// <summary>
    /// Writes the descriptor for a TrueType font, followed by its font file object.
    /// </summary>
    class FontDescriptorObject : awn.NodeBase
    {
        private TrueTypeFont font;
        private FontFileObject fontFile;
        internal FontDescriptorObject(adq.IDocumentContext source, TrueTypeFont m)
            : base(source)
        {
            this.font = m;
            fontFile = new FontFileObject(source, m);
        }
        public override void WriteObject(aqw.ContentWriter writer)
        {
            WriteDescriptor(writer);
            fontFile.WriteObject(writer);

        }
        private void WriteDescriptor(aqw.ContentWriter writer)
        {
            writer.BeginObject(this);

            writer.aekz();
            writer.aelb("<HeaderInfo>", " #596");
            writer.aelb("<SignatureInfo>", " #610");
            writer.aelb("<Signature>", string.Format(" #632", this.font.GetFullName()));
            writer.aelb("<ScreenDescriptorInfo>", " #666");
            writer.aelb("<ScreenWidth>", this.fontFile.GetIndirectReference());
            // Widths from GetWidthArray are scaled by ScaleToEm to 1000 units per em, which
            // matches this value.
            writer.aelg("<UnitsPerEm>", 1000);
            writer.aelb("<Widths>", this.font.GetWidthArray());
            writer.aekn(" #700");
            writer.aekz();
            writer.aekn(" #712");
            writer.aela();
            writer.aela();
            writer.EndObject();
        }
    }
}
