/*
 * Exports the workbook's images for an HTML report, either as files in the context's baseDirectory
 * or as base64 blocks written to a supplied ReportWriter. ExportImages collects the image items
 * and drops those without data. When exactly one sheet is selected, it also drops those that no
 * picture of that sheet points to. Each kept image gets a sequentially numbered name and an entry
 * in context.Mappings from its item index to the path the page should use. PNG data may be swapped
 * for a chunk found inside it, and formats with no known extension get a fixed extension and are
 * treated as JPEG.
 */
namespace ReportImages
{
	using System;
	using System.Collections;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.IO;
	using Config2;
	using Converters2;
	using FontSources;
	using ImageIO;
	using aji;
	using bgx;
	using Imaging;
	using OfficeDrawing;
	using Spreadsheet3;
	using TextFormatting;
	using bnk;
	using Writers;

	internal class ImageExporter
	{
		/// <summary>
		/// Writes the header block through FontSourceContext, then the raw bytes as one base64
		/// string.
		/// </summary>
		private void WriteEmbeddedImage(ReportWriter writer, string basePath, string fileName, string contentType, byte[] data, string encoding)
		{
			FontSourceContext.WriteHeaderBlock(writer, basePath, fileName, contentType, encoding);
			writer.Write(Convert.ToBase64String(data));
		}

		internal ImageExporter(FontSourceContext context)
		{
			this.context = context;
		}

		internal void ExportImages(ReportWriter writer, string basePath, string fileName, string contentType, string encoding, bool embedImages)
		{
			// When this flag is off, or the workbook yields no items, nothing is exported and
			// Mappings is left as it was.
			if (!FeatureFlags.IsEnabled(23000))
			{
				return;
			}
			ItemList items = new ItemList();
			items.Collect(this.context.fontCollection.GetWorkbook());
			int count = items.Count;
			if (count == 0)
			{
				return;
			}
			if (!this.context.TextSettings.GetExportScripts() && writer == null)
			{
				// The directory is created only when images are to be written as files, that is,
				// when scripts are not exported and there is no writer.
				Directory.CreateDirectory(this.context.baseDirectory);
			}
			// Mappings is replaced on every run that finds items. Keys are 0-based item indexes,
			// and values are the base path plus the image's file name.
			this.context.Mappings = new Hashtable(count);
			// imageNumber advances only for exported images, so names stay consecutive while
			// skipped items leave gaps in the keys. Example: if item 1 has no data, items 0 and 2
			// get image numbers 0 and 1.
			int imageNumber = 0;
			for (int index = 0; index < count; index++)
			{
				ImageItem item = items.GetItem(index);
				if (item.GetData() == null)
				{
					continue;
				}
				// With one selected sheet, an item is kept only if a picture in that sheet's print
				// settings carries image index index + 1, this item's 1-based number. A sheet
				// without print settings keeps no image.
				if (this.context.selectedFaces.Count == 1)
				{
					bool used = false;
					Sheet sheet = (Sheet)this.context.selectedFaces[0];
					if (sheet.PrintSettingsOrNull() != null)
					{
						int pictureCount = sheet.PrintSettingsOrNull().Count;
						for (int i = 0; i < pictureCount; i++)
						{
							PictureElement picture = sheet.EnsurePrintSettings().GetPicture(i);
							if (picture.GetImageIndex() == index + 1)
							{
								used = true;
								break;
							}
						}
					}
					if (!used)
					{
						continue;
					}
				}
				if (item.IsMetafile)
				{
					// Metafile names use their own fixed prefix and suffix but share the counter
					// with the other images.
					string name = FeatureFlags.GetString(591922) + MarkupHelpers.PadNumber(imageNumber, 3) + FeatureFlags.GetString(591936);
					imageNumber++;
					this.context.Mappings.Add(index, this.context.GetBasePath(basePath) + name);
					if (this.context.TextSettings.GetExportScripts() && writer == null)
					{
						return;
					}
					if (writer == null)
					{
						FileStream fileStream = new FileStream(this.context.baseDirectory + name, FileMode.Create);
						fileStream.Write(item.GetData(), 0, item.GetData().Length);
						fileStream.Close();
					}
					else if (embedImages)
					{
						this.WriteEmbeddedImage(writer, basePath, fileName + name, contentType, item.GetData(), encoding);
					}
				}
				else
				{
					ImageFormat format = item.GetFormat();
					byte[] data = item.GetData();
					// If the PNG holds a chunk that the reader returns, those bytes are exported
					// as GIF instead; a read failure leaves the PNG unchanged.
					if (format == ImageFormat.Png)
					{
						try
						{
							MsogChunkReader reader = new MsogChunkReader();
							reader.ReadChunks(new MemoryStream(data));
							byte[] chunkData = reader.GetChunkData();
							if (chunkData != null)
							{
								data = chunkData;
								format = ImageFormat.Gif;
							}
						}
						catch
						{
						}
					}
					string extension = EnumTextMapper.GetImageExtension(format);
					if (extension == null)
					{
						extension = FeatureFlags.GetString(591950);
						format = ImageFormat.Jpeg;
					}
					string name = FeatureFlags.GetString(591962) + MarkupHelpers.PadNumber(imageNumber, 3) + extension;
					imageNumber++;
					this.context.Mappings.Add(index, this.context.GetBasePath(basePath) + name);
					// Bytes are written only when scripts are not exported or a writer is present;
					// otherwise only the mapping is recorded.
					if (!this.context.TextSettings.GetExportScripts() || writer != null)
					{
						string path = this.context.baseDirectory + name;
						try
						{
							MemoryStream stream = new MemoryStream(data);
							Bitmap bitmap = new Bitmap(stream);
							if (format == ImageFormat.Jpeg)
							{
								bitmap = ImageFormats2.ResizeBitmap(bitmap, 1.0);
							}
							if (writer == null)
							{
								FileStream fileStream = new FileStream(path, FileMode.Create);
								fileStream.Write(data, 0, data.Length);
								fileStream.Close();
							}
							else if (embedImages)
							{
								this.WriteEmbeddedImage(writer, basePath, fileName + name, contentType, data, encoding);
							}
						}
						catch
						{
							// The catch writes the same bytes in the same way, so an image that
							// Bitmap cannot decode is still exported.
							if (writer == null)
							{
								FileStream fileStream = new FileStream(path, FileMode.Create);
								fileStream.Write(data, 0, data.Length);
								fileStream.Close();
							}
							else if (embedImages)
							{
								this.WriteEmbeddedImage(writer, basePath, fileName + name, contentType, data, encoding);
							}
						}
					}
				}
			}
		}

		private readonly FontSourceContext context;
	}
}
