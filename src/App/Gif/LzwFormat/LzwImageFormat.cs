/*
 * Stream filter named "LZW" whose encode stream is an LzwEncoder over the given stream, so each
 * Write through it compresses one strip.
 */
using System;
using System.IO;
using App.Gif.LzwEncoding;
using Pdf.Filters;
using Streams.Wrappers;

namespace App.Gif.LzwFormat
{
    class LzwImageFormat : StreamFilter
    {
        override protected ForwardingStream CreateEncodeStream(Stream stream)
        {
            return new LzwEncoder(stream);
        }

        override protected String Name
        {
            get
            {
                return "LZW";
            }
        }

    }
}
