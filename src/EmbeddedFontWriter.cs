using Config2;
using FontMetrics;
using Packaging3;
using xa;
using System;

/// <summary>
/// Records a relationship on the current entry for each font or image it resolves. BeginEntry must
/// come first, or currentEntry is null.
/// </summary>
internal class EmbeddedFontWriter : ReportSource
{
	private readonly Documents4.ZipDocument document;

	private PackageEntry currentEntry;

	internal override string ResolveFontName(TextMetrics2 font)
	{
		string text = base.ResolveFontName(font);
		this.currentEntry.Relations().GetOrAddId(FeatureFlags.atbh(286152), text, false);
		return text;
	}

	internal override EmbeddedResource EncodeFontData(byte[] data)
	{
		EmbeddedResource resource = base.EncodeFontData(data);
		this.currentEntry.Relations().GetOrAddId(FeatureFlags.atbh(286272), resource.ResourceName(), false);
		return resource;
	}

	internal override void WriteFontFiles()
	{
		if (FeatureFlags.atbg(13900))
		{
			foreach (object obj in base.method_9().Keys)
			{
				string text = (string)obj;
				GlyphMap glyphMap = (GlyphMap)base.method_9()[text];
				this.document.Entries().AddEntry(Obfuscation.FontObfuscator.CreateObfuscatedEntry(glyphMap, text));
			}
			foreach (object obj2 in base.method_10().Keys)
			{
				string text2 = (string)obj2;
				EmbeddedResource resource = (EmbeddedResource)base.method_10()[text2];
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

	private static PackageEntry CreateImageEntry(EmbeddedResource resource)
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
