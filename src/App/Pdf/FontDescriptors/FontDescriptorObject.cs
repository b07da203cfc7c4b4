/*
 * Writes a descriptor dictionary for a TrueTypeFont, followed by the FontFileObject that the
 * constructor creates for that font. The dictionary carries the font's full name, an indirect
 * reference to the file object, a fixed 1000 units per em and the font's width array.
 */
using App.Pdf.FontFiles;
using App.Pdf.TrueTypeFonts;

namespace App.Pdf.FontDescriptors
{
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
            // The descriptor goes first and refers to the file object by indirect reference; that
            // object is written right after it.
            WriteDescriptor(writer);
            fontFile.WriteObject(writer);

        }
        private void WriteDescriptor(aqw.ContentWriter writer)
        {
            writer.BeginObject(this);

            writer.BeginDictionary();
            writer.WriteNameValue("<HeaderInfo>", " #596");
            writer.WriteNameValue("<SignatureInfo>", " #610");
            writer.WriteNameValue("<Signature>", string.Format(" #632", this.font.GetFullName()));
            writer.WriteNameValue("<ScreenDescriptorInfo>", " #666");
            writer.WriteNameValue("<ScreenWidth>", this.fontFile.GetIndirectReference());
            writer.WriteNameInteger("<UnitsPerEm>", 1000);
            writer.WriteNameValue("<Widths>", this.font.GetWidthArray());
            writer.WriteRaw(" #700");
            writer.BeginDictionary();
            writer.WriteRaw(" #712");
            writer.EndDictionary();
            writer.EndDictionary();
            writer.EndObject();
        }
    }
}
