/*
 * Stream filter that performs no encoding: Encode hands back the same MemoryStream,
 * CreateEncodeStream returns null, and the filter reports the name "None/None".
 */
using System;
using System.IO;
using Pdf.Filters;
using Streams.Wrappers;

namespace App.Gif.PassthroughFormat
{
    class PassthroughImageFormat : StreamFilter
    {
        internal override MemoryStream Encode(MemoryStream memoryStream)
        {
            return memoryStream;
        }

        override protected ForwardingStream CreateEncodeStream(Stream stream)
        {
            return null;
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
