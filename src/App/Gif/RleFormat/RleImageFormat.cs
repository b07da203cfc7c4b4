/*
 * Stream filter reporting the name "LZW_RLE" whose encode stream is an RleEncoder, so data written
 * through it comes out as RleEncoder's run-length packets.
 */
using System;
using System.IO;
using App.Gif.RleEncoding;
using Pdf.Filters;
using Streams.Wrappers;

namespace App.Gif.RleFormat
{
    class RleImageFormat : StreamFilter
    {

        override protected ForwardingStream CreateEncodeStream(Stream stream)
        {
            return new RleEncoder(stream);
        }

        override protected String Name
        {
            get
            {
                return "LZW_RLE";
            }
        }
    }
}
