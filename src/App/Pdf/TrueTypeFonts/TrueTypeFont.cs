/*
 * Font written as three parts: its header dictionary, a FontDescriptorObject (which writes the
 * font file) and a stream mapping codes back to characters. EncodeText gives each distinct glyph a
 * sequential two-byte code and records it in charMap and glyphMap. The width array, the embedded
 * subset and the reverse map are all built from those maps at write time, so all text must be
 * encoded before WriteObject.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using App.Pdf.FontBases;
using App.Pdf.FontDescriptors;
using Collections5;
using Fonts2;
using Frames;
using Glyphs;

namespace App.Pdf.TrueTypeFonts
{
    class TrueTypeFont : FontBase
    {
        private FontDescriptorObject descriptor;
        private StreamObject cmapStream;
        private SortedIntMap charMap;
        private SortedIntMap glyphMap;
        public TrueTypeFont(adq.IDocumentContext source, string fontname, FontStyle fs)
            : base(source, fontname, fs, true)
        {
            this.charMap = new SortedIntMap();
            this.glyphMap = new SortedIntMap();
            this.descriptor = new FontDescriptorObject(source, this);

            this.cmapStream = new StreamObject(source, false);

            // Code 0 is reserved for glyph 0 and character 0, so the first glyph EncodeText adds
            // gets code 1.
            glyphMap.Add(0, (Object)0);
            charMap.Add(0, (Object)0);

        }

        /// <summary>
        /// Returns the byte arrays that represent each character in the string passed in to this function
        /// </summary>
        public byte[] EncodeText(String text)
        {
            //all of characters in the string
            //get mapped to short values, so we need double the array.
            byte[] result = new byte[text.Length * 2];

            //for building the array
            int pos = 0;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];

                // A character already seen reuses its code; a new character whose glyph is already
                // known takes that glyph's code, so characters sharing a glyph share one code.
                object mapped = this.charMap.GetValue(c);
                int code;
                if (mapped != null)
                    code = (int)mapped;
                else
                {
                    int glyph = this.fontData.MeasureChar(c); //map the character to a value
                    mapped = this.glyphMap.GetValue(glyph);
                    if (mapped != null)
                        code = (int)mapped;
                    else
                    {
                        // The next code equals the glyph count, since codes run 0, 1, 2 with no
                        // gaps.
                        code = this.glyphMap.Count();
                        this.glyphMap.Add(glyph, (Object)code);
                    }
                    this.charMap.Add(c, (Object)code);
                }
                // Written big-endian, low 16 bits only: "AB" on a fresh font with distinct glyphs
                // gives codes 1 and 2, as bytes 00 01 00 02.
                result[pos++] = (byte)((code >> 8) & 255);
                result[pos++] = (byte)(code & 255);
            }

            return result;
        }

        public override void WriteSubset(Stream stream)
        {
            // Embeds from glyphMap as it stands at this call, so glyphs encoded later are missing
            // from the stream.
            FontManager manager = new FontManager(false);
            manager.EmbedFull(this.fontData, this.glyphMap, stream, false, false);
        }
        internal override string GetWidthArray()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(" #605");

            // One entry per charMap item, including the reserved 0 entry; each pairs the code with
            // the advance of that character's glyph, scaled by ScaleToEm.
            for (int i = 0; i < this.charMap.Count(); i++)
            {
                char c = (char)charMap.GetKeyAt(i);

                int code = (int)this.charMap.GetValueAt(i);

                CharacterGlyph glyph = this.fontData.GlyphMap().GetEntryOrDefault(c);

                string entry = code.ToString(NumberFormatInfo.InvariantInfo) + " #611" + ScaleToEm(glyph.Advance()).ToString(NumberFormatInfo.InvariantInfo) + " #623";
                sb.Append(entry);
            }

            sb.Append(" #631");


            return sb.ToString();
        }
        public override void WriteObject(aqw.ContentWriter writer)
        {
            // The header refers to the descriptor and the cmap stream by indirect reference, and
            // both are written right after it.
            WriteHeader(writer);
            this.descriptor.WriteObject(writer);
            WriteUnicodeMap(writer);
        }
        internal override string GetSubsetName()
        {
            StringBuilder text = new StringBuilder();
            text.Append(" #660");
            String sj = string.Format(" #666", GetObjectNumber());
            for (int s = 0; s < sj.Length; s++)
                text.Append((char)(sj[s] + 17));
            return text.ToString();
        }
        private void WriteHeader(aqw.ContentWriter writer)
        {
            writer.BeginObject(this);

            writer.BeginDictionary();
            writer.WriteNameValue("<FontFileStructureInfo>", " #684");
            writer.WriteNameValue("<FileHeadInfo>", " #698");
            writer.WriteNameValue("<FileHeadValueInfo>", " #728");
            writer.WriteNameValue("<MagicWord>", string.Format(" #750", this.fullName));

            writer.WriteNameValue("<SignatureInfo>", string.Format(" #772", this.descriptor.GetIndirectReference()));
            writer.WriteNameValue("<TTFFileStructureInfo>", cmapStream.GetIndirectReference());

            writer.EndDictionary();
            writer.EndObject();
        }
        private void WriteUnicodeMap(aqw.ContentWriter writer)
        {
            cmapStream.WriteLine(" #826");
            cmapStream.WriteLine(" #838");
            cmapStream.WriteLine(" #854");
            cmapStream.WriteLine(" #872");
            cmapStream.WriteLine(" #914");
            cmapStream.WriteLine(" #938");
            cmapStream.WriteLine(" #956");
            cmapStream.WriteLine(" #980");
            cmapStream.WriteLine(" #998");
            cmapStream.WriteLine(" #1052");
            cmapStream.WriteLine(" #1084");
            cmapStream.WriteLine(" #1126");
            cmapStream.WriteLine(" #1148");
            WriteCharacterRanges();
            cmapStream.WriteLine(" #1178");
            cmapStream.WriteLine(" #1196");
            cmapStream.WriteLine(" #1282");
            cmapStream.WriteLine(" #1292");
            cmapStream.WriteObject(writer);
        }

        private void WriteCharacterRanges()
        {
            // Entries are written by code, each line giving a code and its character.
            SortedIntMap map = BuildReverseMap();
            cmapStream.WriteLineFormat(" #1312", (object)map.Count());
            for (int i = 0; i < map.Count(); i++)
            {
                int key = map.GetKeyAt(i);
                int value = (int)map.GetValueAt(i);
                cmapStream.WriteLineFormat(" #1346", (object)key, (object)value);
            }
            cmapStream.WriteLine(" #1382");
        }
        private SortedIntMap BuildReverseMap()
        {
            SortedIntMap map = new SortedIntMap();
            for (int i = 0; i < this.charMap.Count(); i++)
            {
                int key = this.charMap.GetKeyAt(i);
                int value = (int)this.charMap.GetValueAt(i);
                // Inverts charMap so the result is keyed by code, with the character as value.
                map.SetValue(value, (object)key);
            }
            return map;
        }
        /// <summary>
        /// Runs from the FontBase constructor before this class's fields are set, so it uses only
        /// aeie, fontData and the style checks from the base.
        /// </summary>
        protected override void BuildFontName()
        {
            StringBuilder text = new StringBuilder();


            text.Append(this.aeie);
            text.Append(" #1406");
            text.Append(this.fontData.Caption());

            // Bold and italic together take one suffix and are checked first; otherwise at most
            // one of the other two suffixes is added.
            if (NeedsBold() && NeedsItalic())
                text.Append(" #1410");
            else if (NeedsBold())
                text.Append(" #1434");
            else if (NeedsItalic())
                text.Append(" #1446");
            this.fullName = text.ToString();
        }
        override internal bool ShouldEmbed()
        {
            // Because this always returns true, FontFileObject always creates and writes the font
            // stream for this font.
            return true;
        }
    }
}
