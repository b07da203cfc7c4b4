/*
 * Emits the text operators for runs of styled text into one target stream and tracks where the
 * text line starts. WriteTextRun draws an optional strikeout line and brackets the run with
 * BeginLine and EndLine. In between it takes the font from the shared resources, positions the
 * text, sets fill, stroke and rendering mode, then writes the encoded glyphs. A text segment is
 * opened only before glyphs are written and is closed before any state change. Closing also writes
 * the pending restoreTM string, which PositionText may replace.
 */
using System.Drawing;
using Config2;
using Frames;
using Pdf.Writers;
using App.Pdf.FontBases;
using App.Pdf.TrueTypeFonts;
using Fonts4;
using bls;
using wc;

namespace TextLayout2 {
	// Writes text runs into a content stream.
	internal class TextLineWriter {
		private adq.IDocumentContext writerMediator;
		private StreamObject target;

		/// <summary>
		/// Set by BeginLine and cleared once a run is written. While it is set, PositionText writes
		/// a full text matrix instead of a relative move.
		/// </summary>
		private bool isFirstMove;
		private bool isTextObjectOpen;
		/// <summary>
		/// lineStart is the origin of the current text line and currentPoint is the position last
		/// moved to; relative moves are measured from lineStart.
		/// </summary>
		private PointF lineStart;
		private PointF currentPoint;
		private string restoreTM;
        private float horizontalScale;

		internal TextLineWriter(adq.IDocumentContext writerMediator, StreamObject target)
		{
            this.writerMediator = writerMediator;
			this.target = target;
		}

		// Writes a single text run
		internal void WriteTextRun(TextBlock run)
		{
            if (FeatureFlags.IsEnabled(22884)) return;
            // Strike line through the run
            if (run.GetFontDescriptor().IsStrikeout())
            {
                writerMediator.GetStateWriter().SaveState(target);
                // The strike width scales with the font size, about 0.47 for size 12, and the line
                // is drawn at the run's Y minus a third of its height. It sits inside a saved
                // state so the width and color are undone afterwards.
                writerMediator.GetStateWriter().SetLineWidth(run.GetFontDescriptor().GetSystemFont().Size / 25.4f, target);
                target.WriteOperatorFormat(FeatureFlags.GetString(571718), PdfWriter.FormatColor(run.GetForeColor()), FeatureFlags.GetString(571736));
                target.WriteOperatorFormat(FeatureFlags.GetString(571744), PdfWriter.FormatNumber(run.GetX()),
                    PdfWriter.FormatNumber(run.GetY() - run.Size.Height / 3f));
                target.WriteOperatorFormat(FeatureFlags.GetString(571766), PdfWriter.FormatNumber(run.GetX() + run.Size.Width),
                    PdfWriter.FormatNumber(run.GetY() - run.Size.Height / 3f));
                target.WriteOperator(FeatureFlags.GetString(571788));
                writerMediator.GetStateWriter().RestoreState(target);
            }
            BeginLine();

			// Always true here, so WriteText takes the encoded path and the font must be a
			// TrueTypeFont.
			bool useTrueType = true;
			FontDescriptor descriptor = run.GetFontDescriptor();
			FontBase font = writerMediator.GetResources().GetOrCreateFont(descriptor.GetFamilyName(), descriptor.GetStyle(), useTrueType);
			horizontalScale = run.GetHorizontalScale();

			if (!run.IsSubscript && !run.IsSuperscript)
				target.WriteOperatorFormat(FeatureFlags.GetString(571794), 0, FeatureFlags.GetString(571814));
			SetFont(font, descriptor.GetSize());
			PositionText(font, run);
			// Plain runs only fill. isFirstMove is always true at this point because BeginLine set
			// it, so any open text segment is closed before mode 0 is set.
			if (run.GetOutlineColor().IsEmpty && !font.NeedsBold())
			{
				if (isFirstMove
					|| writerMediator.GetStateWriter().GetCurrentState().GetFillColor() != run.GetForeColor()
					|| writerMediator.GetStateWriter().GetCurrentState().GetRenderingMode() != 0)
					CloseTextObject();
				SetRenderingMode(0);
				writerMediator.GetStateWriter().SetColor(run.GetForeColor(), false, target);
			}
			else
			{
				// Outlined or synthetic-bold runs use mode 2 when a fore color exists and mode 1
				// otherwise; the fill color is set only for mode 2.
				CloseTextObject();
				if (!run.GetForeColor().IsEmpty)
				{
					SetRenderingMode(2);
					writerMediator.GetStateWriter().SetColor(run.GetForeColor(), false, target);
				}
				else
					SetRenderingMode(1);
				if (font.NeedsBold())
				{
					// Synthetic bold strokes with a width of size/30, for example 0.4 at size 12.
					// It strokes in the fore color when one is set, otherwise in the outline
					// color.
					float strokeWidth = descriptor.GetSize() / 30f;
					target.WriteOperatorFormat(FeatureFlags.GetString(571822), PdfWriter.FormatNumber(strokeWidth));
					Color strokeColor = !run.GetForeColor().IsEmpty ? run.GetForeColor() : run.GetOutlineColor();
					writerMediator.GetStateWriter().SetColor(strokeColor, true, target);
				}
				else
				{
					target.WriteOperatorFormat(FeatureFlags.GetString(571836), PdfWriter.FormatNumber(0.5f));
					writerMediator.GetStateWriter().SetColor(run.GetOutlineColor(), true, target);
				}
			}
			if (run.IsSubscript)
			{
				// The rise is 10% of the font size for subscripts and 60% for superscripts, for
				// example 1 and 6 at size 10.
				float rise = descriptor.GetSystemFont().Size * 0.1f;
				target.WriteOperatorFormat(FeatureFlags.GetString(571850), PdfWriter.FormatNumber(rise), FeatureFlags.GetString(571870));
			}
			if (run.IsSuperscript)
			{
				float rise = descriptor.GetSystemFont().Size * 0.6f;
				target.WriteOperatorFormat(FeatureFlags.GetString(571878), PdfWriter.FormatNumber(rise), FeatureFlags.GetString(571896));
			}
			WriteText(run, font, useTrueType);

			currentPoint.X += run.Size.Width;
			isFirstMove = false;
			EndLine();
		}
		// Resets the state when text drawing starts
		internal void BeginLine()
		{
			target.WriteOperator(FeatureFlags.GetString(571904));
			isFirstMove = true;
			restoreTM = FeatureFlags.GetString(571912);
		}
		// Resets the state when text drawing ends
		internal void EndLine()
		{
			CloseTextObject();
			target.WriteOperator(FeatureFlags.GetString(571920));
		}
		// Moves the text position to the origin of the run
		private void PositionText(FontBase font, TextBlock run)
		{
			if (FeatureFlags.IsEnabled(22888))
			{
				// The relative branch needs an earlier run in this text line and no synthetic
				// italic in either font; otherwise a full text matrix is written. A run that
				// starts exactly at currentPoint needs no move at all.
				if (!isFirstMove && !font.NeedsItalic()
					&& !writerMediator.GetStateWriter().GetCurrentState().GetFont().NeedsItalic())
				{
					if (run.GetOrigin() == currentPoint)
						return;
					CloseTextObject();
					// Offsets are taken from lineStart, and Y is negated for the flipped text
					// matrix. For example, lineStart (10,20), origin (10,34) and leading 14 give
					// dify 14. That equals the leading with the same X, so no operator is written
					// and only restoreTM changes.
					float difx = run.GetOrigin().X - lineStart.X;
					float dify = run.GetOrigin().Y - lineStart.Y;
					if (dify == writerMediator.GetStateWriter().GetCurrentState().GetLeading())
					{
						if (run.GetOrigin().X == lineStart.X)
							restoreTM = FeatureFlags.GetString(571928);
						else
							target.WriteOperatorFormat(FeatureFlags.GetString(571934), PdfWriter.FormatNumber(difx),
								PdfWriter.FormatNumber(-dify));
					}
					else if (run.GetOrigin().X == lineStart.X)
					{
						writerMediator.GetStateWriter().WriteLeading(dify, target);
						restoreTM = FeatureFlags.GetString(571958);
					}
					else
					{
						target.WriteOperatorFormat(FeatureFlags.GetString(571964), PdfWriter.FormatNumber(difx),
							PdfWriter.FormatNumber(-dify));
						// The leading in the state is set to dify here without writing a leading
						// operator.
						writerMediator.GetStateWriter().GetCurrentState().SetLeading(dify);
					}
					lineStart = run.GetOrigin();
					currentPoint = run.GetOrigin();
					return;
				}
				CloseTextObject();
				WriteTextMatrix(font, run);
			}
		}
		// Sets the text rendering mode together with the horizontal scale
		private void SetRenderingMode(int renderMode)
		{
			CloseTextObject();
			writerMediator.GetStateWriter().SetTextRenderingMode(renderMode, target);
			writerMediator.GetStateWriter().SetHorizontalScale(horizontalScale, target);
		}

		private void SetFont(FontBase font, float size)
		{
			CloseTextObject();
			writerMediator.GetStateWriter().SetFont(font, size, target);
		}
		// Writes the text matrix, slanted when the font needs a synthetic italic
		private void WriteTextMatrix(FontBase font, TextBlock run)
		{
			// The matrix (1,0,skew,-1,x,y) flips Y and, for synthetic italics, slants the glyphs
			// by a fixed skew.
			float italicSkew = font.NeedsItalic() ? 0.34906587f : 0f;
			PointF origin = run.GetOrigin();
			target.WriteTransformOperator(1f, 0f, italicSkew, -1f, origin.X, origin.Y, FeatureFlags.GetString(571988));
			lineStart = run.GetOrigin();
			currentPoint = run.GetOrigin();
		}

		private void WriteText(TextBlock run, FontBase font, bool useTrueType)
		{
			OpenTextObject();
			if (useTrueType)
			{
				WriteEncodedText(run, (TrueTypeFont)font);
				return;
			}
			WriteSubsetText(run, (FontSubset)font);
		}

		private void OpenTextObject()
		{
			// Open and close check isTextObjectOpen, so repeated calls write nothing extra.
			if (isTextObjectOpen)
				return;
			target.WriteRaw(FeatureFlags.GetString(571996));
			isTextObjectOpen = true;
		}

		private void CloseTextObject()
		{
			if (!isTextObjectOpen)
				return;
			// restoreTM is written once on close and then reset.
			target.WriteOperatorFormat(FeatureFlags.GetString(572002), restoreTM);
			restoreTM = FeatureFlags.GetString(572016);
			isTextObjectOpen = false;
		}

		private void WriteSubsetText(TextBlock run, FontSubset font)
		{
			font.MarkGlyphs(run.Text);
			target.WriteEscapedText(run.Text);
		}

		private void WriteEncodedText(TextBlock run, TrueTypeFont font)
		{
			byte[] encoded = font.EncodeText(run.Text);
			target.WriteEscapedBytes(encoded);
		}
    }
}
