using Config2;
using FontMetrics;
using Packaging3;
using xa;
using System;

/// <summary>
/// Records a relationship on the current entry for each font or image it resolves. BeginEntry must
/// come first, or currentEntry is null.
/// </summary>
internal class EmbeddedFontWriter : SvgExport2.ReportSource
{
	private readonly Documents4.ZipDocument document;

	private PackageEntry currentEntry;

	/// <summary>
	/// Fonts and images are named under the package folder the report builder writes its parts
	/// to ("./images", as ReportBuilder's entries and font relations use).
	/// </summary>
	internal EmbeddedFontWriter(Documents4.ZipDocument document) : base("./images")
	{
		this.document = document;
	}

	// The report builder reads the export's font and image tables by these names.
	internal System.Collections.Hashtable GetFontCache() => base.FontCache();

	internal System.Collections.Hashtable GetImageCache() => base.ImageCache();

	internal override string GetNameOf(TextMetrics2 font)
	{
		string text = base.GetNameOf(font);
		this.currentEntry.Relations().GetOrAddId(FeatureFlags.atbh(286152), text, false);
		return text;
	}

	internal override global::EmbeddedResource GetOrCreateImage(byte[] data)
	{
		global::EmbeddedResource resource = base.GetOrCreateImage(data);
		this.currentEntry.Relations().GetOrAddId(FeatureFlags.atbh(286272), resource.ResourceName(), false);
		return resource;
	}

	internal override void OnExporting()
	{
		if (FeatureFlags.atbg(13900))
		{
			foreach (object obj in this.GetFontCache().Keys)
			{
				string text = (string)obj;
				GlyphMap glyphMap = (GlyphMap)this.GetFontCache()[text];
				this.document.Entries().AddEntry(Obfuscation.FontObfuscator.CreateObfuscatedEntry(glyphMap, text));
			}
			// The image table is keyed by the hash of the bytes (an int), so the key is not cast.
			foreach (object obj2 in this.GetImageCache().Keys)
			{
				global::EmbeddedResource resource = (global::EmbeddedResource)this.GetImageCache()[obj2];
				PackageEntry entry = EmbeddedFontWriter.CreateImageEntry(resource);
				this.document.Entries().AddEntry(entry);
			}
		}
	}

	internal void BeginEntry(int index)
	{
		// The entry name comes from index, so reusing an index makes CommitEntry throw on the
		// duplicate name.
		PackageEntry entry = new PackageEntry(string.Format(FeatureFlags.atbh(286392), index), FeatureFlags.atbh(286452));
		this.currentEntry = entry;
	}

	/// <summary>
	/// Writes and releases the entry's buffer. The same entry cannot be committed twice.
	/// </summary>
	internal void CommitEntry()
	{
		this.document.Entries().AddEntry(this.currentEntry);
	}

	private static PackageEntry CreateImageEntry(global::EmbeddedResource resource)
	{
		ImageKind kind = ImageIO.ImageFormats2.DetectFormat(resource.Payload());
		PackageEntry entry = new PackageEntry(resource.ResourceName(), EmbeddedFontWriter.GetImageContentType(kind));
		entry.Buffer().Write(resource.Payload(), 0, resource.Payload().Length);
		return entry;
	}

	/// <summary>
	/// Only GIF, JPEG and TIFF are accepted; any other kind throws.
	/// </summary>
	private static string GetImageContentType(ImageKind kind)
	{
		switch (kind)
		{
		case ImageKind.Gif:
			return FeatureFlags.atbh(286544);
		case ImageKind.Jpeg:
			return FeatureFlags.atbh(286568);
		case ImageKind.Tiff:
			return FeatureFlags.atbh(286638);
		}
		throw new InvalidOperationException(FeatureFlags.atbh(286590));
	}

	internal PackageEntry CurrentEntry() =>
		this.currentEntry;
}
