/*
 * Writes one image object. The header gives the size, color space, bits per component and an
 * optional mask reference. The body carries the pixel data, copied as stored or recompressed with
 * the codec chosen by the document's connection level. Writing the header also creates the palette
 * stream for legacy-format images and the mask object for indexed ones, and WriteObject writes
 * both after the image itself. WriteImageMetadata is a separate static path that writes an image
 * inline into another stream.
 */
using System;
using Config2;
using Formats;
using Frames;
using Framing;
using Imaging2;
using RasterRecording;

namespace ImageRecording {
	// Writes an image object with its optional palette and mask.
	internal class ImageRecorder : RasterRecorder {
		private readonly ImageBase image;
		private StreamObject colorSpaceOutput = null;
		private readonly bool asJPEG;
		private PayloadFrame mask = null;
		internal ImageRecorder(adq.IDocumentContext writerMediator, ImageBase image) : this(writerMediator, image, false)
		{
		}
	    internal ImageRecorder(adq.IDocumentContext writerMediator, ImageBase image, bool asJPEG) : base(writerMediator)
		{
            this.image = image;
			this.asJPEG = asJPEG;
		}

		internal override void WriteHeaderExtras(aqw.ContentWriter serializer)
		{
            if (FeatureFlags.IsEnabled(22868)) return;
            serializer.WriteNameValue(FeatureFlags.GetString(571162), FeatureFlags.GetString(571176));
			serializer.WriteNameValue(FeatureFlags.GetString(571196), FeatureFlags.GetString(571216));
			serializer.WriteNameInteger(FeatureFlags.GetString(571232), image.Width);
			serializer.WriteNameInteger(FeatureFlags.GetString(571248), image.Height);
			WriteColorSpace(serializer);
			serializer.WriteNameInteger(FeatureFlags.GetString(571266), GetBitsPerComponent());
			if (image.IsIndexed())
			{
				mask = new PayloadFrame(Context, image.GetMaskData(), image.Width, image.Height);
				serializer.WriteNameValue(FeatureFlags.GetString(571304), mask.GetIndirectReference());
			}
		}

		public override void WriteObject(aqw.ContentWriter serializer)
		{
			// Recompression needs a source Image, compression enabled in the settings and a
			// recorder not set for JPEG; otherwise the stored bytes are copied as they are.
			if (NeedsRecompression())
				WriteRecompressedData();
			else
			{
				byte[] colorData = asJPEG ? image.GetMaskData() : image.GetPixelData();
				WriteBytes(colorData, 0, colorData.Length);
			}
			base.WriteObject(serializer);
			// colorSpaceOutput and mask are set only while the header is written, so they are
			// emitted here only if WriteHeaderExtras has already run.
			if (colorSpaceOutput != null)
				colorSpaceOutput.WriteObject(serializer);
			if (mask != null)
				mask.WriteObject(serializer);
		}

		private void WriteColorSpace(aqw.ContentWriter serializer)
		{
			FileFormat colorSpace = GetColorSpace();
			// Non-legacy formats are written directly by name. Only the legacy format gets an
			// indexed entry holding the palette's highest index and a reference to the palette
			// stream; for example, 256 palette entries give 255.
			if (!ReferenceEquals(colorSpace, FileFormat.GetLegacy()))
			{
				serializer.WriteNameValue(FeatureFlags.GetString(571320), string.Format(FeatureFlags.GetString(571346), 
					colorSpace.GetPrimaryName()));
				return;
			}
			CreateColorTable();
			serializer.WriteNameValue(FeatureFlags.GetString(571358), string.Format(FeatureFlags.GetString(571384), 
				colorSpace.GetPrimaryName(), image.GetPalette().Length - 1, colorSpaceOutput.GetIndirectReference()));
		}

        [Markup2.Flag(true)]
        private void WriteRecompressedData()
        {
            // Only Flate, Dct and Jpx are handled; any other level throws.
            switch (Context.GetSettings().GetConnectionLevel())
            {
                default:
                    throw new Exception(FeatureFlags.GetString(571436));
                case fa.ConnectionLevel.Flate:
                    cfx.ImageRenderer.WriteCompressed(image.Image, GetStream(),
                        Context.GetSettings().GetCompressionLevel());
                    return;
                case fa.ConnectionLevel.Dct:
                    cfx.ImageRenderer.WriteEncoded(image.Image, GetStream(), bcw.ImageCodec.Jpeg, false);
                    return;
                case fa.ConnectionLevel.Jpx:
                    cfx.ImageRenderer.WriteEncoded(image.Image, GetStream(), bcw.ImageCodec.Jpeg2000, false);
                    return;
            }
        }

		private void CreateColorTable()
		{
			colorSpaceOutput = new StreamObject(Context);
			// Three bytes per palette entry (red, green, blue) with no alpha, so 256 entries make
			// a 768-byte table.
			for (int w = 0; w < image.GetPalette().Length; w++)
			{
				colorSpaceOutput.WriteByte(image.GetPalette()[w].R);
				colorSpaceOutput.WriteByte(image.GetPalette()[w].G);
				colorSpaceOutput.WriteByte(image.GetPalette()[w].B);
			}
		}

		internal static void WriteImageMetadata(StreamObject w, ImageBase image)
		{
            if (FeatureFlags.IsEnabled(22872)) return;
            w.WriteOperator(FeatureFlags.GetString(571492));

			w.WriteFormat(FeatureFlags.GetString(571500), image.Width);
			w.WriteFormat(FeatureFlags.GetString(571516), image.Height);
			w.WriteFormat(FeatureFlags.GetString(571532), image.GetFormat().GetSecondaryName());
			w.WriteOperatorFormat(FeatureFlags.GetString(571550), image.GetBitsPerPixel());
			w.WriteRaw(FeatureFlags.GetString(571570));
			w.WriteBytes(image.GetPixelData(), 0, image.GetPixelData().Length);
			w.WriteRaw(FeatureFlags.GetString(571580));
			w.WriteOperator(FeatureFlags.GetString(571588));
		}

		private FileFormat GetColorSpace()
		{
			// Checked in order: JPEG output or monochrome settings force the standard format,
			// recompression forces the binary one, and only otherwise is the image's own format
			// used.
			if (asJPEG)
				return FileFormat.GetStandard();
			if (Context.GetSettings().GetColorMode() == bfu.ColorMode.Monochrome)
				return FileFormat.GetStandard();
			if (NeedsRecompression())
				return FileFormat.GetBinary();
			return image.GetFormat();
		}

		private int GetBitsPerComponent()
		{
			// Follows the same order as GetColorSpace: 8 bits for JPEG, 1 for monochrome,
			// otherwise the image's own bits per pixel.
			if (asJPEG)
				return 8;
			if (Context.GetSettings().GetColorMode() == bfu.ColorMode.Monochrome)
				return 1;
			return image.GetBitsPerPixel();
		}
		protected override bool UseEncryption()
		{
			return true; 
		}
		private bool NeedsRecompression()
		{
			return asJPEG == false && Context.GetSettings().CompressImages()
				&& image.Image != null;
		}

	}
}
