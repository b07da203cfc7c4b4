/*
 * Holds the per-export state used to name and share the images and fonts a document refers to.
 * Image bytes are first transcoded, with results cached per array instance, and then stored once
 * per content hash as an EmbeddedResource named im<n>.<format> under the base path. Each font gets
 * a file name built from a GUID of its name hash and style, cached by its Comment() value, and the
 * same name keys the glyph maps FilterCharacters uses. Counters and tables are plain fields with
 * no locking, and subclasses hook into the export through the virtual members.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using FontMetrics;
using Metadata;

namespace SvgExport2
{
	internal abstract class ReportSource
	{
		private int nameCounter;

		private int imageCounter;

		private readonly StringBuilder filterBuilder;

		private readonly string basePath;

		private readonly Hashtable images;

		private readonly Hashtable transcoded;

		private readonly Hashtable glyphMaps;

		private readonly Hashtable fontNames;

		private readonly Hashtable namedIds;

		private FileMetadata metadata;

		protected ReportSource(string basePath)
		{
			filterBuilder = new StringBuilder();
			images = new Hashtable();
			transcoded = new Hashtable();
			glyphMaps = new Hashtable();
			fontNames = new Hashtable();
			namedIds = new Hashtable();
			metadata = new FileMetadata();
			this.basePath = basePath;
		}

		internal virtual string GetNameOf(TextMetrics2 font)
		{
			return GetFontFileName(font);
		}

		internal virtual global::EmbeddedResource GetOrCreateImage(byte[] data)
		{
			data = TranscodeCached(data);
			// The lookup goes by a hash of the transcoded content, so equal images passed in
			// different arrays share one resource and one name.
			int key = Hashing3.DoubleQuadKey.ComputeBytesHash(data);
			global::EmbeddedResource resource = (global::EmbeddedResource)images[key];
			if (resource == null)
			{
				resource = new global::EmbeddedResource(CreateImageName(data), ImageIO.ImageFormats2.LoadImageInfo(data), data);
				images[key] = resource;
			}
			return resource;
		}

		[Markup2.Flag(true)]
		internal virtual void OnExporting()
		{
		}

		internal string GetNamedId(string key)
		{
			string text = (string)namedIds[key];
			if (text != null)
			{
				return text;
			}
			string format = "im{0}";
			// Ids count up from the first call, giving im0, then im1 and so on; a key asked for
			// again gets its first id back.
			int number = nameCounter;
			nameCounter = number + 1;
			text = String.Format(format, number);
			namedIds[key] = text;
			return text;
		}

		private byte[] TranscodeCached(byte[] data)
		{
			// A byte array key compares by reference, so only the very same array instance skips
			// transcoding again.
			object key = data;
			byte[] result = (byte[])transcoded[key];
			if (result == null)
			{
				result = ImageCodec2.ImageTranscoder.Transcode(data);
				transcoded[key] = result;
			}
			return result;
		}

		internal string FilterCharacters(TextMetrics2 font, string text)
		{
			global::GlyphMap glyphMap = GetGlyphMap(font);
			// The shared builder is cleared on each call and the result is copied out by ToString
			// before returning; characters with no glyph in the font are dropped.
			filterBuilder.Length = 0;
			for (int index = 0; index < text.Length; index++)
			{
				if (glyphMap.GetGlyphIndex(text[index]) >= 0)
				{
					filterBuilder.Append(text[index]);
				}
			}
			return filterBuilder.ToString();
		}

		private global::GlyphMap GetGlyphMap(TextMetrics2 font)
		{
			string key = GetFontFileName(font);
			global::GlyphMap glyphMap = (global::GlyphMap)glyphMaps[key];
			if (glyphMap == null)
			{
				glyphMap = new global::GlyphMap(font, false);
				glyphMaps[key] = glyphMap;
			}
			return glyphMap;
		}

		private string CreateImageName(byte[] data)
		{
			xa.ImageKind kind = ImageIO.ImageFormats2.DetectFormat(data);
			// The counter is incremented before use, so the first image is named im1, followed by
			// the extension FormatName gives.
			string fileName = String.Format("im{0}.{1}", NextImageNumber(), ImageIO.ImageFormats2.FormatName(kind));
			return ResolvePath(fileName);
		}

		private string GetFontFileName(TextMetrics2 font)
		{
			string text = (string)fontNames[font.Comment()];
			if (text == null)
			{
				// Only the first 8 of the 16 bytes are set, the name hash and then the style, each
				// low byte first; the rest stay zero.
				byte[] guidBytes = new byte[16];
				ByteUtils.ConversionHelper.WriteInt32Le(HashString(font.FontName()), guidBytes, 0);
				ByteUtils.ConversionHelper.WriteInt32Le((int)font.Style(), guidBytes, 4);
				Guid guid = new Guid(guidBytes);
				string prefix = "res";
				// A Comment() of Arial.ttf gives the extension ttf, so the name is 32 hex digits,
				// a dot and resttf.
				string extension = Path.GetExtension(font.Comment()).TrimStart('.').ToLower();
				string guidText = guid.ToString("N");
				string fileExtension = prefix + extension;
				text = ResolvePath(String.Format("{0}.{1}", guidText, fileExtension));
				fontNames.Add(font.Comment(), text);
			}
			return text;
		}

		private string ResolvePath(string fileName)
		{
			return UriPaths.UriEscaper.CombinePath(basePath, fileName);
		}

		private static int HashString(string value)
		{
			// Folds four characters per pass, the first pair into hash1 and the second into hash2,
			// with missing characters taken as zero. The loop ends after hash1 once two or fewer
			// characters were left, so "ab" changes only hash1, and an empty string returns the
			// two seeds combined.
			int hash1 = 352654597;
			int hash2 = 352654597;
			int index = 0;
			int remaining = value.Length;
			while (remaining > 0)
			{
				char c0 = value[index];
				char c1 = ((remaining <= 1) ? '\0' : value[index + 1]);
				char c2 = '\0';
				if (remaining > 2)
				{
					c2 = value[index + 2];
				}
				char c3 = '\0';
				if (remaining > 3)
				{
					c3 = value[index + 3];
				}
				int low = (int)c1 << 16;
				low += c0;
				int high = (int)c3 << 16;
				high += c2;
				hash1 = ((hash1 << 5) + hash1 + (hash1 >> 27)) ^ low;
				if (remaining <= 2)
				{
					break;
				}
				hash2 = ((hash2 << 5) + hash2 + (hash2 >> 27)) ^ high;
				index += 4;
				remaining -= 4;
			}
			return hash1 + hash2 * 1566083941;
		}

		private int NextImageNumber()
		{
			return imageCounter = imageCounter + 1;
		}

		internal string ResolveFontName(TextMetrics2 font)
		{
			return GetNameOf(font);
		}

		/// <summary>
		/// Writes the font and image files the export collected.
		/// </summary>
		internal void WriteFontFiles()
		{
			OnExporting();
		}

		internal FileMetadata ResourceTable()
		{
			return metadata;
		}

		internal Hashtable FontCache()
		{
			return glyphMaps;
		}

		protected Hashtable ImageCache()
		{
			return images;
		}
	}
}
