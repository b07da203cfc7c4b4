/*
 * Base for stream encoders: a subclass supplies a wrapping stream and a name. The base turns a
 * buffered stream into an encoded copy and writes the matching /Filter entry. Create maps the
 * configured mode to a concrete format, and None means no filter.
 */
using System.IO;
using App.Gif.DeflateFormat;
using App.Gif.ExtensionFormat;
using App.Gif.LzwFormat;
using App.Gif.PassthroughFormat;
using App.Gif.RleFormat;
using aqw;
using bfu;
using Config2;
using fa;
using Markup2;
using Streams.Wrappers;

#pragma warning disable 1591

namespace Pdf.Filters
{
	internal abstract class StreamFilter
	{
		[Flag(true)]
		protected abstract ForwardingStream CreateEncodeStream(Stream stream);

		internal virtual MemoryStream Encode(MemoryStream source)
		{
			MemoryStream memoryStream = new MemoryStream();
			ForwardingStream encodeStream = CreateEncodeStream(memoryStream);
			// WriteTo copies all of the source whatever its Position is. The returned stream holds
			// whatever the wrapper wrote into it.
			source.WriteTo(encodeStream);
			return memoryStream;
		}

		internal virtual void WriteFilterEntry(ContentWriter writer)
		{
			// A subclass whose Name is Flate, for example, yields /Filter /FlateDecode.
			writer.WriteNameValue("/Filter", string.Format("/{0}Decode", Name));
		}

		[Flag(true)]
		internal static StreamFilter Create(ColorMode mode, ConnectionLevel level)
		{
			switch (mode)
			{
			case ColorMode.None:
				// Null tells StreamObject to write the content unfiltered and to leave out
				// /Filter.
				return null;
			case ColorMode.Lzw:
				return new LzwImageFormat();
			case ColorMode.Deflate:
				return new DeflateImageFormat();
			case ColorMode.RunLength:
				return new RleImageFormat();
			case ColorMode.Extension:
				return new ExtensionImageFormat(level);
			default:
				throw new System.Exception(FeatureFlags.atbh(262478));
			case ColorMode.Passthrough:
				return new PassthroughImageFormat();
			}
		}

		protected abstract string Name { get; }

		protected StreamFilter()
                {
                }
	}
}
