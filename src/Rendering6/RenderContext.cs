/*
 * Drives a state machine that turns one header or footer section's markup into text runs and
 * pictures on a LineLayout. The TagHandler states share buffer, parameters and currentState: each
 * Handle consumes part of the input and sets the next state, text gathers in buffer under the
 * current parameters, and FlushBuffer turns it into a run with its own font settings. InsertImage
 * finds the section's picture by header or footer and alignment, and getImageStream encodes it
 * once per index into the shared cache.
 */
namespace Rendering6
{
	using App.Formatting2;
	using App.Printing;
	using Config2;
	using aya;
	using bwf;
	using cka;
	using Fonts2;
	using ImageIO;
	using Imaging;
	using Layout5;
	using Metadata6;
	using rv;
	using Spreadsheet3;
	using System;
	using System.Collections;
	using System.Drawing;
	using System.IO;
	using Tags;

	internal class RenderContext
	{
		public TagHandler startState;

		public TagHandler textState;

		public TagHandler paragraphState;

		public TagHandler endState;

		public TagHandler errorState;

		public TagHandler ampersandState;

		public TagHandler currentState;

		public string buffer;

		public CellFormat parameters;

		public Sheet document;

		public int pageNumber;

		public int pageCount;

		public float marginBottom;

		public float marginTop;

		public float maxWidth;

		public LineLayout layout;

		private Hashtable imageCache;

		private PageSetup pageSetup;

		public double[] pointToMmConversionRates;

		/// <summary>
		/// Parses one header or footer section of the sheet into layout. The parser starts at
		/// the dispatching state with an empty buffer and the default font of the workbook; the
		/// width a line may take before the text wraps is the section's, and text and pictures
		/// scale like the layout. Pictures already encoded are kept in imageCache, shared by the
		/// sections of every page.
		/// </summary>
		public RenderContext(LineLayout layout, Sheet document, Hashtable imageCache, int pageNumber, int pageCount)
		{
			this.layout = layout;
			this.document = document;
			this.imageCache = imageCache;
			this.pageNumber = pageNumber;
			this.pageCount = pageCount;
			startState = new Tags.Newlines.NewlineTagHandler(this);
			textState = new Tags.Wrapping.WordWrapHandler(this);
			paragraphState = new Tags.Paragraphs.ParagraphEndHandler(this);
			ampersandState = new Tags.Placeholders.PlaceholderHandler(this);
			errorState = new Tags.Styles.StyleTagHandler(this);
			endState = new bus.ImageTagHandler(this);
			currentState = startState;
			buffer = "";
			parameters = new CellFormat(document.Book(), null);
			parameters.CopyFrom(document.BookName().GetDefaultStyle().GetEffectiveFont());
			pointToMmConversionRates = layout.pointToMmConversionRates;
			maxWidth = layout.Bounds.Width;
			pageSetup = document.ActiveRows();
			marginTop = (float)(pageSetup.GetHeaderMarginInches() * 72.0);
			marginBottom = (float)(pageSetup.GetFooterMarginInches() * 72.0);
		}

		public void ParseAttributes(string param)
		{
			if (FeatureFlags.atbg(14012))
			{
				return;
			}
			// param is the text between the quotes of a font code: without a comma it is only a
			// font name; otherwise the part after the comma is split on spaces and each token is
			// compared exactly, so unknown tokens are ignored and a token that clears bold and
			// italic undoes only earlier tokens.
			int num = param.IndexOf(',');
			if (num == -1)
			{
				parameters.SetFontName(param);
				return;
			}
			parameters.SetFontName(param.Substring(0, num));
			if (parameters.GetFontName().StartsWith(FeatureFlags.atbh(298122)))
			{
				parameters.SetFontName(document.BookName().GetDefaultStyle().GetEffectiveFont().GetFontName());
			}
			param = param.Substring(num + 1);
			foreach (string text in param.Split(' '))
			{
				if (text == FeatureFlags.atbh(298128) || text == FeatureFlags.atbh(298140))
				{
					parameters.SetBold(true);
				}
				else if (text == FeatureFlags.atbh(298148) || text == FeatureFlags.atbh(298164))
				{
					parameters.SetItalic(true);
				}
				else if (text == FeatureFlags.atbh(298172) || text == FeatureFlags.atbh(298190))
				{
					parameters.SetItalic(false);
					parameters.SetBold(false);
				}
			}
		}

		public PlacementResult Process(ref string line)
		{
			PlacementResult result = PlacementResult.Continue;
			try
			{
				while (line.Length > 0 && result == PlacementResult.Continue)
				{
					// Example: "&P of &N" goes dispatch, placeholder (page number into buffer),
					// dispatch, then text, which stops at the next '&' and flushes, and so on
					// until line is empty or a state returns something other than Continue.
					result = currentState.Handle(ref line);
				}
			}
			catch
			{
				// Any exception ends the parse with the last result and leaves buffer unflushed.
				return result;
			}
			if (buffer.Length > 0)
			{
				FlushBuffer();
			}
			return result;
		}

		public void Reset()
		{
		}

		public void StartParagraph()
		{
			layout.AddLine();
		}

		public void InsertImage()
		{
			PictureElement picture = findPicture();
			// GetImageIndex is treated as one-based; width scales by the first conversion rate and
			// height by the second.
			layout.AddImage(getImageStream(picture.GetImageIndex() - 1), new SizeF((float)(picture.GetWidthInPoints() * pointToMmConversionRates[0]), (float)(picture.GetHeightInPoints() * pointToMmConversionRates[1])));
		}

		public void FlushBuffer()
		{
			// When FeatureFlags.atbg(14016) is false, nothing is added and buffer keeps its text.
			if (!FeatureFlags.atbg(14016))
			{
				return;
			}
			EntryItem item = new EntryItem();
			item.pqh = new CellFormat(document.Book(), null);
			item.pqh.CopyFrom(parameters);
			// The size is scaled by the vertical rate, truncated and kept at least 1: 11 × 0.5
			// gives 5, and 1 × 0.5 gives 0, raised to 1.
			item.pqh.SetWholeFontSize(Math.Max(1, (int)(item.pqh.GetFontSizeRounded() * pointToMmConversionRates[1])));
			item.pqg = buffer;
			// Fallback order: the requested font, then the document font, then a non-empty
			// GetTheme().vil, then DocumentDefaults.DefaultLabel. The style is kept throughout.
			if (!FontManager.CanRender(item.pqh.GetFontName(), item.pqh.GetFontStyle(), item.pqg))
			{
				CellFormat fallback = document.BookName().GetDefaultStyle().GetEffectiveFont();
				if (FontManager.CanRender(fallback.GetFontName(), item.pqh.GetFontStyle(), item.pqg))
				{
					item.pqh.SetFontName(fallback.GetFontName());
				}
				else if (document.BookName().GetTheme().vil != null && document.BookName().GetTheme().vil.Length > 0)
				{
					item.pqh.SetFontName(document.BookName().GetTheme().vil);
				}
				else
				{
					item.pqh.SetFontName(DocumentDefaults.DefaultLabel);
				}
			}
			layout.AddText(item);
			buffer = "";
		}

		private MemoryStream getImageStream(int metaFileIndex)
		{
			MemoryStream stream = null;
			Image image = null;
			if (!FeatureFlags.atbg(14024))
			{
				// Cached streams are rewound before they are returned.
				if (imageCache[metaFileIndex] != null)
				{
					stream = (MemoryStream)imageCache[metaFileIndex];
					stream.Seek(0L, SeekOrigin.Begin);
					return stream;
				}
				// An index past the drawing group's list, or a picture without data, yields an
				// empty stream that is not cached.
				if (metaFileIndex >= document.BookName().Worksheets().DrawingGroup().GetList().Count)
				{
					return new MemoryStream();
				}
				aji.ImageItem imageItem = bgx.ItemList.WrapPicture(document.BookName().Worksheets().DrawingGroup().GetList().GetAt(metaFileIndex));
				stream = new MemoryStream();
				if (imageItem.GetData() == null)
				{
					return new MemoryStream();
				}
				stream.Write(imageItem.GetData(), 0, imageItem.GetData().Length);
				stream.Seek(0L, SeekOrigin.Begin);
				image = Image.FromStream(stream);
			}
			// Metafiles are returned in their stored bytes and not cached; other images are
			// re-encoded, as JPEG at quality 90 when both sides are at least 8 pixels and as BMP
			// otherwise, and the result is cached by index.
			if (image is System.Drawing.Imaging.Metafile)
			{
				return stream;
			}
			stream = new MemoryStream();
			if (image.Width >= 8 && image.Height >= 8)
			{
				image = ImageFormats2.CloneAsImage(image);
				ImageFormats2.SaveAsJpeg(image, stream, 90L);
				stream.Seek(0L, SeekOrigin.Begin);
			}
			else
			{
				ImageFormats2.SaveAsBmp(image, stream);
			}
			imageCache[metaFileIndex] = stream;
			stream.Seek(0L, SeekOrigin.Begin);
			return stream;
		}

		private PictureElement findPicture()
		{
			PictureElement picture = null;
			gl.ItemList drawingObjects = null;
			int position = 0;
			if (!FeatureFlags.atbg(14028))
			{
				pageSetup = document.ActiveRows();
				drawingObjects = pageSetup.GetDrawingObjectsIfCreated();
				// position is 0 for left, 1 for centre and 2 for right; flag below is false only
				// for a footer section.
				switch (layout.horizontalAlignment)
				{
				case LineStyle.Left:
					position = 0;
					break;
				case LineStyle.Right:
					position = 2;
					break;
				case LineStyle.Center:
					position = 1;
					break;
				}
			}
			bool flag = true;
			if (layout.verticalAlignment == LineStyle.Bottom)
			{
				flag = false;
			}
			// Null comes back when the sheet has no drawing objects, FindPictureIndex finds none,
			// or the slot holds nothing.
			if (drawingObjects != null)
			{
				int index = pageSetup.FindPictureIndex(flag, position);
				if (index < 0)
				{
					return null;
				}
				DrawingObject drawingObject = drawingObjects.GetAt(index);
				if (drawingObject != null)
				{
					picture = (PictureElement)(object)drawingObject;
					return picture;
				}
			}
			return picture;
		}
	}
}
