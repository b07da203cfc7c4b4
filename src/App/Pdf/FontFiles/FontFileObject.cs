/*
 * Writes a dictionary of a font's metrics. When the font asks to be embedded, it also writes two
 * streams: a header stream created during the dictionary write, and a stream holding the bytes
 * from the font's WriteSubset. fontStream is created at construction only if ShouldEmbed is true
 * at that point, so embedding relies on ShouldEmbed giving the same answer at write time.
 */
using System;
using App.Pdf.FontBases;
using Frames;

namespace App.Pdf.FontFiles
{
    class FontFileObject : awn.NodeBase
    {
        private StreamObject headerStream;
        private FontBase font;
        private StreamObject fontStream;
        internal FontFileObject(adq.IDocumentContext source, FontBase font)
            : base(source)
        {
            this.font = font;
            if (font.ShouldEmbed())
                fontStream = new StreamObject(source, true);
        }
        public override void WriteObject(aqw.ContentWriter writer)
        {
            // WriteFileInfo must run first: it creates headerStream, which the embedding branch
            // writes next.
            WriteFileInfo(writer);
            if (font.ShouldEmbed())
            {
                font.WriteSubset(fontStream.GetStream());
                headerStream.WriteObject(writer);
                // Rewinds after WriteSubset has filled the stream, so it sits at its start when
                // written out.
                fontStream.GetStream().Position = 0L;
                fontStream.WriteObject(writer);
            }
        }
        private void WriteFileInfo(aqw.ContentWriter writer)
        {
            writer.BeginObject(this);

            writer.BeginDictionary();
            writer.WriteNameValue("<FileInfo>", " #680");
            writer.WriteNameValue("<Version>", string.Format(" #654", this.font.GetFullName()));
            ushort size = this.font.fontData.Binding().aqce;
            // Integer division runs before the multiply: size 1300 gives 20 * 20 = 400, and any
            // size below 65 gives 0.
            writer.WriteNameInteger("<ScreenHeight>", size / 65 * (size / 65));
            writer.WriteNameInteger("<BackgroundColor>", this.font.GetDescent());
            writer.WriteNameInteger("<AspectRatio>", this.font.GetAscent());
            writer.WriteNameInteger("<CodeLength>", this.font.GetCapHeight());
            writer.WriteNameInteger("<CodeLengthInfo>", this.font.GetFlags());
            writer.WriteNameNumber("<CodeLengthInfoText>", this.font.GetItalicAngle());
            writer.WriteNameRectangle("<BitsPerCodeMultiplier>", this.font.GetBoundingBox());
            writer.WriteNameInteger("<NumberColorsInfo>", size);
            if (this.font.ShouldEmbed())
            {
                this.headerStream = new StreamObject(this.aeid);
                this.headerStream.WriteByte(128);
                writer.WriteNameValue("<StartImagesInfo>", this.headerStream.GetIndirectReference());
                writer.WriteNameValue("<EndImagesInfo>", this.fontStream.GetIndirectReference());
            }
            writer.EndDictionary();
            writer.EndObject();
        }
    }
}
