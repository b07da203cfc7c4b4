/*
 * Stream filter that leaves data unencoded: it returns the given MemoryStream as is and creates no
 * encode stream. It adds a CompressionInfo block to the base filter entry, with NumberOfColors
 * taken from the connection level given at construction and BitDepth fixed at 173.
 */
using System;
using System.IO;
using Pdf.Filters;
using Streams.Wrappers;

namespace App.Gif.ExtensionFormat
{
    class ExtensionImageFormat : StreamFilter
    {
        private fa.ConnectionLevel level;

        internal ExtensionImageFormat(fa.ConnectionLevel connectionLevel)
        {
            level = connectionLevel;
        }

        override internal MemoryStream Encode(MemoryStream memoryStream)
        {
            return memoryStream;
        }
        override internal void WriteFilterEntry(aqw.ContentWriter writer)
        {
            base.WriteFilterEntry(writer);
            writer.WriteLine("<CompressionInfo>");
            writer.WriteNameInteger("<NumberOfColors>", GetColorParameter());
            writer.WriteNameInteger("<BitDepth>", 173);
            writer.WriteLine("</CompressionInfo>");
        }
        override protected ForwardingStream CreateEncodeStream(Stream stream)
        {
            return null;
        }
        /// <summary>
        /// Binary gives 0 and Gray gives -1; any other level throws, so WriteFilterEntry fails for
        /// a filter built with such a level.
        /// </summary>
        private int GetColorParameter()
        {
            switch (level)
            {
                case fa.ConnectionLevel.Binary:
                    return 0;
                case fa.ConnectionLevel.Gray:
                    return -1;
                default:
                    throw new Exception("colorTypeOfImage not handled");
            }
        }

        override protected String Name
        {
            get
            {
                return "None/None";
            }
        }

    }
}
