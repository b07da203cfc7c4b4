/*
 * Stream filter named "Flate" whose encode stream is a DeflateEncoder over the given stream, so
 * data written through it is compressed by that encoder.
 */
using System;
using System.IO;
using App.Gif.DeflateEncoding;
using Pdf.Filters;
using Streams.Wrappers;

namespace App.Gif.DeflateFormat
{
    class DeflateImageFormat : StreamFilter
    {
        override protected ForwardingStream CreateEncodeStream(Stream stream)
        {
            return new DeflateEncoder(stream);
        }

        override protected String Name
        {
            get
            {
                return "Flate";
            }
        }

    }

}
