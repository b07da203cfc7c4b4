/*
 * Plays back enhanced-metafile records by reading each record's fields from the shared reader and
 * turning them into calls on a drawing target, a drawing context that holds transform, mode and
 * colour state, and base-class helpers for the current point, the canvas and object selection.
 * ProcessRecord picks one handler per record kind, and that handler reads the record's fields in
 * stream order. Fields a handler does not use are still read, so the reads that follow stay
 * aligned. The path handlers share two flags: Compressed selects 16-bit points, and Relative
 * starts the figure at the current point and moves the current point to its end. GDI comments that
 * carry EMF+ data are stepped over rather than drawn, and record kinds with no case are ignored.
 */
using ady;
using afg;
using aqe;
using aqg;
using ava;
using avs;
using bdy;
using Brushes;
using cah;
using ccx;
using cku;
using Config2;
using FillRecords;
using Fonts3;
using ii;
using ImageIO;
using Objects;
using Palettes;
using Processing;
using RecordProcessing;
using Rendering8;
using Rendering9;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using TriangleRecords;
using VertexData;
using ve;
using vj;

namespace Metafile.Playback
{
	/// <summary>
	/// Declares no fields of its own, so all playback state lives in the base class, the drawing
	/// context and the target.
	/// </summary>
	internal class MetafileRecordPlayer : RecordProcessorBase
	{
		internal MetafileRecordPlayer(PlaybackHost host, PathRenderer renderer) : base(host, renderer)
		{
		}

		/// <summary>
		/// Only the record kind comes from the chunk; every handler reads its fields from
		/// GetReader(). The reader must therefore sit just past the record's type and size, which
		/// the text handlers count back from. Kinds with no case return without reading anything.
		/// </summary>
		protected override void ProcessRecord(EmbeddedChunk record)
		{
			switch (record.GetChunkKind())
			{
			// Each "To" variant passes Relative, each "16" variant passes Compressed, and
			// PolyBezierTo16 and PolylineTo16 pass both.
			case RecordType.PolyBezier:
				this.ProcessPolyBezier(PathFlags.None);
				return;
			case RecordType.Polygon:
				this.ProcessPolygon(PathFlags.None);
				return;
			case RecordType.Polyline:
				this.ProcessPolyline(PathFlags.None);
				return;
			case RecordType.PolyBezierTo:
				this.ProcessPolyBezier(PathFlags.Relative);
				return;
			case RecordType.PolylineTo:
				this.ProcessPolyline(PathFlags.Relative);
				return;
			case RecordType.PolyPolyline:
				this.ProcessPolyPolyline(PathFlags.None);
				return;
			case RecordType.PolyPolygon:
				this.ProcessPolyPolygon(PathFlags.None);
				return;
			case RecordType.SetWindowExtEx:
				this.SetWindowExtent();
				return;
			case RecordType.SetWindowOrgEx:
				this.SetWindowOrigin();
				return;
			case RecordType.SetViewportExtEx:
				this.SetViewportExtent();
				return;
			case RecordType.SetViewportOrgEx:
				this.SetViewportOrigin();
				return;
			case RecordType.SetBrushOrgEx:
				this.ReadBrushOrigin();
				return;
			case RecordType.SetPixelV:
				this.SetPixel();
				return;
			case RecordType.SetMapMode:
				this.SetMapMode();
				return;
			case RecordType.SetBkMode:
				this.SetBackgroundMode();
				return;
			case RecordType.SetPolyFillMode:
				this.SetPolyFillMode();
				return;
			case RecordType.SetRop2:
				this.SetRop2();
				return;
			case RecordType.SetStretchBltMode:
				this.SetStretchMode();
				return;
			case RecordType.SetTextAlign:
				this.SetTextAlign();
				return;
			case RecordType.SetTextColor:
				this.SetTextColor();
				return;
			case RecordType.SetBkColor:
				this.SetBackgroundColor();
				return;
			case RecordType.MoveToEx:
				this.MoveTo();
				return;
			case RecordType.IntersectClipRect:
				this.IntersectClipRect();
				return;
			case RecordType.ScaleViewportExtEx:
				this.ScaleViewportExtent();
				return;
			case RecordType.ScaleWindowExtEx:
				this.ScaleWindowExtent();
				return;
			case RecordType.SaveDC:
				this.SaveState();
				return;
			case RecordType.RestoreDC:
				this.RestoreState();
				return;
			case RecordType.SetWorldTransform:
				this.SetWorldTransform();
				return;
			case RecordType.ModifyWorldTransform:
				this.ModifyWorldTransform();
				return;
			case RecordType.SelectObject:
				this.SelectObjectByIndex();
				return;
			case RecordType.CreatePen:
				this.CreatePen();
				return;
			case RecordType.CreateBrushIndirect:
				this.CreateBrush();
				return;
			case RecordType.DeleteObject:
				this.DeleteObjectByIndex();
				return;
			case RecordType.Ellipse:
				this.ProcessEllipse();
				return;
			case RecordType.Rectangle:
				this.DrawRectangle();
				return;
			case RecordType.RoundRect:
				this.DrawRoundRect();
				return;
			case RecordType.Arc:
				this.ProcessArc(PathFlags.None);
				return;
			case RecordType.Chord:
				this.ProcessChord();
				return;
			case RecordType.Pie:
				this.ProcessPie();
				return;
			case RecordType.CreatePalette:
				this.CreatePalette();
				return;
			case RecordType.LineTo:
				this.LineTo();
				return;
			case RecordType.ArcTo:
				this.ProcessArc(PathFlags.Relative);
				return;
			case RecordType.PolyDraw:
				this.ProcessPolyDraw(PathFlags.None);
				return;
			case RecordType.SetArcDirection:
				this.ReadArcDirection();
				return;
			case RecordType.SetMiterLimit:
				this.ReadMiterLimit();
				return;
			case RecordType.BeginPath:
				this.BeginPath();
				return;
			case RecordType.EndPath:
				this.EndPath();
				return;
			case RecordType.CloseFigure:
				this.CloseFigure();
				return;
			case RecordType.FillPath:
				this.FillPath();
				return;
			case RecordType.StrokeAndFillPath:
				this.StrokeAndFillPath();
				return;
			case RecordType.StrokePath:
				this.StrokePath();
				return;
			case RecordType.SelectClipPath:
				this.SelectClipPath();
				return;
			case RecordType.GdiComment:
				this.ProcessComment();
				return;
			case RecordType.ExtSelectClipRgn:
				this.SelectClipRegion();
				return;
			case RecordType.BitBlt:
				this.ProcessBitBlt();
				return;
			case RecordType.StretchBlt:
				this.ProcessStretchBlt(true);
				return;
			case RecordType.StretchDIBits:
				this.ProcessStretchDib();
				return;
			case RecordType.ExtCreateFontIndirectW:
				this.CreateFont();
				return;
			case RecordType.ExtTextOutA:
				this.ProcessExtTextOutA();
				return;
			case RecordType.ExtTextOutW:
				this.ProcessExtTextOut(false);
				return;
			case RecordType.PolyBezier16:
				this.ProcessPolyBezier(PathFlags.Compressed);
				return;
			case RecordType.Polygon16:
				this.ProcessPolygon(PathFlags.Compressed);
				return;
			case RecordType.Polyline16:
				this.ProcessPolyline(PathFlags.Compressed);
				return;
			case RecordType.PolyBezierTo16:
				this.ProcessPolyBezier(PathFlags.Compressed | PathFlags.Relative);
				return;
			case RecordType.PolylineTo16:
				this.ProcessPolyline(PathFlags.Compressed | PathFlags.Relative);
				return;
			case RecordType.PolyPolyline16:
				this.ProcessPolyPolyline(PathFlags.Compressed);
				return;
			case RecordType.PolyPolygon16:
				this.ProcessPolyPolygon(PathFlags.Compressed);
				return;
			case RecordType.PolyDraw16:
				this.ProcessPolyDraw(PathFlags.Compressed);
				return;
			case RecordType.CreateMonoBrush:
				this.CreateMonoBrush();
				return;
			case RecordType.CreateDibPatternBrushPt:
				this.CreateDibBrush();
				return;
			case RecordType.ExtCreatePen:
				this.CreateExtendedPen();
				return;
			case RecordType.PolyTextOutA:
				this.ProcessPolyTextOut(true);
				return;
			case RecordType.PolyTextOutW:
				this.ProcessPolyTextOutW();
				return;
			case RecordType.SetIcmMode:
				this.SetIcmMode();
				return;
			case RecordType.GradientFill:
				this.ProcessGradientFill();
				return;
			default:
				return;
			}
		}

		/// <summary>
		/// The miter limit is read only to move past it; nothing stores it.
		/// </summary>
		private void ReadMiterLimit()
		{
			this.GetReader().ReadSingle();
		}

		/// <summary>
		/// Dest width and height are stored after the header and bits sizes, so the destination
		/// rectangle can only be built once every fixed field has been read. The values read
		/// between them and discarded are not used.
		/// </summary>
		private void ProcessStretchDib()
		{
			this.GetReader().ReadRectangleF();
			int destX = this.GetReader().ReadInt32();
			int destY = this.GetReader().ReadInt32();
			int srcX = this.GetReader().ReadInt32();
			int srcY = this.GetReader().ReadInt32();
			int srcWidth = this.GetReader().ReadInt32();
			int srcHeight = this.GetReader().ReadInt32();
			this.GetReader().ReadInt32();
			int headerSize = this.GetReader().ReadInt32();
			this.GetReader().ReadInt32();
			int bitsSize = this.GetReader().ReadInt32();
			this.GetReader().ReadInt32();
			this.GetReader().ReadInt32();
			int destWidth = this.GetReader().ReadInt32();
			int destHeight = this.GetReader().ReadInt32();
			RectangleF destRect = new RectangleF((float)destX, (float)destY, (float)destWidth, (float)destHeight);
			// With no bitmap bits, the handler strokes the destination outline and reads no
			// further. For example, bitsSize 0 with dest (10,20) and size 100x50 strokes that
			// rectangle.
			if (bitsSize == 0)
			{
				this.GetTarget().StrokeRectangle(destRect);
				return;
			}
			// Reads the header and the bits together, using the two sizes. The source rectangle
			// stays in the bitmap's own coordinates, while destRect is in record coordinates.
			byte[] bitmap = ImageFormats2.ReadDibWithPadding(this.GetReader(), headerSize, bitsSize);
			RectangleF bitmapRect = new RectangleF((float)srcX, (float)srcY, (float)srcWidth, (float)srcHeight);
			this.GetTarget().DrawImage(bitmapRect, destRect, bitmap);
		}

		/// <summary>
		/// Shared by BitBlt (stretch false) and StretchBlt (stretch true). It reads the
		/// destination, raster operation, source origin, source matrix and background colour before
		/// the bitmap sizes.
		/// </summary>
		private void ProcessStretchBlt(bool stretch)
		{
			this.GetReader().ReadRectangleF();
			int destX = this.GetReader().ReadInt32();
			int destY = this.GetReader().ReadInt32();
			int destWidth = this.GetReader().ReadInt32();
			int destHeight = this.GetReader().ReadInt32();
			RasterOperation operation = (RasterOperation)this.GetReader().ReadUInt32();
			int srcX = this.GetReader().ReadInt32();
			int srcY = this.GetReader().ReadInt32();
			Matrix matrix = this.GetReader().ReadMatrix();
			Color color = this.GetReader().ReadColor();
			this.GetReader().ReadUInt32();
			this.GetReader().ReadUInt32();
			int headerSize = this.GetReader().ReadInt32();
			this.GetReader().ReadUInt32();
			int bitsSize = this.GetReader().ReadInt32();
			RectangleF destRect = new RectangleF((float)destX, (float)destY, (float)destWidth, (float)destHeight);
			// With no bits, only SourceCopy and PatternCopy leave a mark: the destination outline
			// is stroked. Every other operation draws nothing.
			if (bitsSize == 0)
			{
				if (operation == RasterOperation.SourceCopy || operation == RasterOperation.PatternCopy)
				{
					this.GetTarget().StrokeRectangle(destRect);
				}
				return;
			}
			// Only a stretch record stores the source size; a plain copy uses the destination's.
			int srcWidth = stretch ? this.GetReader().ReadInt32() : destWidth;
			int srcHeight = stretch ? this.GetReader().ReadInt32() : destHeight;
			byte[] mask = ImageFormats2.ReadDibWithPadding(this.GetReader(), headerSize, bitsSize);
			RectangleF bitmapRect = new RectangleF((float)srcX, (float)srcY, (float)srcWidth, (float)srcHeight);
			// The bitmap goes to the target together with the source matrix, background colour and
			// raster operation, so the target decides how they combine.
			this.GetTarget().DrawTransformedImage(bitmapRect, destRect, matrix, color, operation, mask);
		}

		private void ProcessBitBlt()
		{
			this.ProcessStretchBlt(false);
		}

		private void SetStretchMode()
		{
			// The raw integer is cast without a range check, so values outside the enum pass
			// through unchanged.
			this.GetDrawingContext().SetStretchMode((cha.CompositingMode)this.GetReader().ReadInt32());
		}

		private void ModifyWorldTransform()
		{
			// The operation code read after the matrix tells the context how to combine the matrix
			// with its current transform. SetWorldTransform below replaces the transform instead.
			Matrix matrix = this.GetReader().ReadMatrix();
			TransformOperation order = (TransformOperation)this.GetReader().ReadInt32();
			this.GetDrawingContext().ApplyTransform(matrix, order);
		}

		private void SetWorldTransform()
		{
			Matrix matrix = this.GetReader().ReadMatrix();
			this.GetDrawingContext().SetUserTransform(matrix);
		}

		private void BeginPath()
		{
			this.GetTarget().BeginPath();
		}

		private void EndPath()
		{
			this.GetTarget().EndPath();
		}

		private void CloseFigure()
		{
			this.GetTarget().ClosePathAndStroke();
		}

		private void FillPath()
		{
			this.GetTarget().ApplyBrushToShape();
		}

		private void StrokePath()
		{
			this.GetTarget().ApplyPenToShape();
		}

		private void StrokeAndFillPath()
		{
			this.GetTarget().ApplyPenAndBrush();
		}

		private void SetIcmMode()
		{
			this.GetDrawingContext().SetIcmMode((vd.InterpolationKind)this.GetReader().ReadInt32());
		}

		/// <summary>
		/// The first integer is read only to reach the mode. Only the Copy mode reaches the target;
		/// every other mode returns without a target call.
		/// </summary>
		private void SelectClipRegion()
		{
			this.GetReader().ReadInt32();
			int mode = this.GetReader().ReadInt32();
			ClipKind clipKind = (ClipKind)mode;
			if (clipKind != ClipKind.Copy)
			{
				return;
			}
			this.GetTarget().AddPathOperation(FillMode2.Copy);
		}

		/// <summary>
		/// The rectangle's two opposite corners are mapped through the context's current transform
		/// before the region is built. For example, clip (10,10,20,30) under a uniform scale of 2
		/// gives corners (20,20) and (60,80), so the region is (20,20,40,60).
		/// </summary>
		private void IntersectClipRect()
		{
			RectangleF clip = this.GetReader().ReadRectangleF();
			PointF[] corners = new PointF[2];
			corners[0] = clip.Location;
			corners[1] = clip.Location;
			corners[1].X += clip.Width;
			corners[1].Y += clip.Height;
			this.GetDrawingContext().GetTransform().TransformPoints(corners);
			RectangleF region = new RectangleF(corners[0], new SizeF(corners[1].X - corners[0].X, corners[1].Y - corners[0].Y));
			this.GetTarget().EndRegion(region);
		}

		private void SelectClipPath()
		{
			int mode = this.GetReader().ReadInt32();
			// The mode integer is cast straight to FillMode2, with no check.
			this.GetTarget().AddPathOperation((FillMode2)mode);
		}

		/// <summary>
		/// Saving pushes a target group and then calls the base EndPage. Restoring runs in the
		/// mirror order: EndClip first, then PopGroup.
		/// </summary>
		private void SaveState()
		{
			this.GetTarget().PushGroup();
			this.EndPage();
		}

		private void RestoreState()
		{
			this.EndClip();
			this.GetTarget().PopGroup();
		}

		private void SetMapMode()
		{
			// Each mapping setter (map mode, window and viewport origin and extent) recomputes the
			// page transform straight after storing its value. Without that, later drawing would
			// use the previous mapping.
			this.GetDrawingContext().SetMapMode((lx.PageUnit)this.GetReader().ReadInt32());
			this.GetDrawingContext().ComputePageTransform();
		}

		private void ReadArcDirection()
		{
			this.GetReader().ReadInt32();
		}

		private void SetPolyFillMode()
		{
			this.GetDrawingContext().SetPolyFillMode((bll.FillRule)this.GetReader().ReadUInt32());
		}

		private void SetWindowOrigin()
		{
			this.GetDrawingContext().SetLocation(this.GetReader().ReadPointF());
			this.GetDrawingContext().ComputePageTransform();
		}

		private void SetWindowExtent()
		{
			SizeF extent = this.GetReader().ReadSizeF();
			this.GetDrawingContext().SetSize(extent);
			this.GetDrawingContext().ComputePageTransform();
		}

		/// <summary>
		/// Reads x numerator, x denominator, y numerator and y denominator, in that order. A zero
		/// denominator throws before any division. Example: size 200x100 with 3/2 and 1/4 gives
		/// 300x25.
		/// </summary>
		private SizeF ReadScaledSize(SizeF size)
		{
			int xNumerator = this.GetReader().ReadInt32();
			int xDenominator = this.GetReader().ReadInt32();
			int yNumerator = this.GetReader().ReadInt32();
			int yDenominator = this.GetReader().ReadInt32();
			if (xDenominator == 0 || yDenominator == 0)
			{
				throw new Exception(FeatureFlags.atbh(567098));
			}
			return new SizeF(size.Width * (float)xNumerator / (float)xDenominator, size.Height * (float)yNumerator / (float)yDenominator);
		}

		private void ScaleWindowExtent()
		{
			// Instead of storing a new extent, the existing page transform is scaled by new size
			// over current size. Because the bounds are unchanged, the ratio is just numerator
			// over denominator: window width 200 with 1/2 scales x by 0.5.
			RectangleF window = this.GetDrawingContext().GetBounds();
			SizeF scaled = this.ReadScaledSize(window.Size);
			this.GetDrawingContext().GetPageTransform().Scale(scaled.Width / this.GetDrawingContext().GetBounds().Size.Width, scaled.Height / this.GetDrawingContext().GetBounds().Size.Height);
		}

		private void ReadBrushOrigin()
		{
			// The brush origin is read only to move past it.
			this.GetReader().ReadPointF();
		}

		private void SetViewportOrigin()
		{
			this.SetCanvasOrigin(this.GetReader().ReadPointF());
			this.GetDrawingContext().ComputePageTransform();
		}

		/// <summary>
		/// The viewport extent is applied in two places, the canvas size and the context's
		/// normalized page size, and only then is the page transform recomputed.
		/// </summary>
		private void SetViewportExtent()
		{
			SizeF extent = this.GetReader().ReadSizeF();
			this.SetCanvasSize(extent);
			this.GetDrawingContext().SetNormalizedPageSize(extent);
			this.GetDrawingContext().ComputePageTransform();
		}

		private void ScaleViewportExtent()
		{
			// Scales the current canvas size rather than the window bounds, then recomputes the
			// page transform.
			this.SetCanvasSize(this.ReadScaledSize(this.GetCanvasRectangle().Size));
			this.GetDrawingContext().ComputePageTransform();
		}

		private void SetTextAlign()
		{
			this.GetDrawingContext().SetTextAlign((AlignmentFlags)this.GetReader().ReadUInt32());
		}

		private void SetTextColor()
		{
			this.GetDrawingContext().SetTextColor(this.GetReader().ReadColor());
		}

		private void SetBackgroundMode()
		{
			this.GetDrawingContext().SetBackgroundMode((SmoothingKind)this.GetReader().ReadInt32());
		}

		private void SetBackgroundColor()
		{
			this.GetDrawingContext().SetBackgroundColor(this.GetReader().ReadColor());
		}

		private void SetRop2()
		{
			this.GetDrawingContext().SetRop2((PaintMode)this.GetReader().ReadInt32());
		}

		private void ProcessExtTextOutA()
		{
			this.ProcessExtTextOut(true);
		}

		/// <summary>
		/// Reads one text entry: reference point, character count, string offset, options and clip
		/// rectangle, then one more integer that is discarded. The record parameter is the absolute
		/// stream position of the record's start, and the string offset is measured from it.
		/// </summary>
		private void ProcessTextEntry(long record, bool ansi)
		{
			PointF drawPoint = this.GetReader().ReadPointF();
			int length = this.GetReader().ReadInt32();
			int offset = this.GetReader().ReadInt32();
			int options = this.GetReader().ReadInt32();
			RectangleF clip = this.GetReader().ReadRectangleF();
			// With options equal to 2, the clip rectangle is first filled with the context's
			// background colour, with alpha forced to 255 whatever the stored colour's alpha is.
			if (options == 2)
			{
				int alpha = 255;
				byte r = this.GetDrawingContext().GetBackgroundColor().R;
				byte g = this.GetDrawingContext().GetBackgroundColor().G;
				Color color = this.GetDrawingContext().GetBackgroundColor();
				using (SolidBrush solidBrush = new SolidBrush(Color.FromArgb(alpha, (int)r, (int)g, (int)color.B)))
				{
					this.GetTarget().FillRectangleWithBrush(clip, solidBrush);
				}
			}
			this.GetReader().ReadInt32();
			// The string lies at its own offset from the record's start, and the next entry
			// follows this one.
			long next = this.GetReader().BaseStream.Position;
			this.GetReader().BaseStream.Position = record + offset;
			// The A records hold one byte for each character, the W records two.
			string str = ansi ? System.Text.Encoding.GetEncoding(28591).GetString(this.GetReader().ReadBytes(length)) : this.GetReader().ReadUnicodeString(length);
			this.GetReader().BaseStream.Position = next;
			// A zero-length entry still moves the reader past itself before returning, so a
			// following entry is read from the right place.
			if (length == 0)
			{
				return;
			}
			// The decoded string and its reference point go to the target's WriteLink.
			this.GetTarget().WriteLink(drawPoint, str);
		}

		private void ProcessExtTextOut(bool ansi)
		{
			// The record's type and size come before its data.
			long record = this.GetReader().BaseStream.Position - 8;
			// Reads the bounds, an integer and two scale values, which come before the single text
			// entry, and discards them.
			this.GetReader().ReadRectangleF();
			this.GetReader().ReadInt32();
			this.GetReader().ReadSingle();
			this.GetReader().ReadSingle();
			this.ProcessTextEntry(record, ansi);
		}

		private void ProcessPolyTextOutW()
		{
			this.ProcessPolyTextOut(false);
		}

		/// <summary>
		/// Uses the same fixed header as ExtTextOut, followed by a count of entries. Every entry's
		/// string offset is measured from the same record start. A count of zero or less draws
		/// nothing.
		/// </summary>
		private void ProcessPolyTextOut(bool ansi)
		{
			long record = this.GetReader().BaseStream.Position - 8;
			this.GetReader().ReadRectangleF();
			this.GetReader().ReadInt32();
			this.GetReader().ReadSingle();
			this.GetReader().ReadSingle();
			int count = this.GetReader().ReadInt32();
			for (int i = 0; i < count; i++)
			{
				this.ProcessTextEntry(record, ansi);
			}
		}

		private void DrawRectangle()
		{
			RectangleF rect = this.GetReader().ReadRectangleF();
			// The rectangle goes to the target exactly as read, with no transform or normalizing.
			this.GetTarget().FillRectangle(rect);
		}

		private void DrawRoundRect()
		{
			RectangleF rect = this.GetReader().ReadRectangleF();
			SizeF ellipseSize = this.GetReader().ReadSizeF();
			// The corner ellipse size is passed along with the rectangle.
			this.GetTarget().DrawImageBox(rect, ellipseSize);
		}

		private void MoveTo()
		{
			// Moving only updates the base class's current point; the target is not called.
			this.SetCurrentPoint(this.GetReader().ReadPointF());
		}

		private void LineTo()
		{
			// The end point is handed to the target's MoveTo and then becomes the current point,
			// so a following LineTo continues from it.
			PointF point = this.GetReader().ReadPointF();
			this.GetTarget().MoveTo(point);
			this.SetCurrentPoint(point);
		}

		private void SetPixel()
		{
			PointF point = this.GetReader().ReadPointF();
			Color color = this.GetReader().ReadColor();
			this.GetTarget().SetColorAt(point, color);
		}

		/// <summary>
		/// Returns a new array one longer than the input, with the input left unchanged. Example:
		/// current point (5,5) and points [(10,10),(20,0)] give [(5,5),(10,10),(20,0)].
		/// </summary>
		private PointF[] PrependCurrentPoint(PointF[] points)
		{
			PointF[] array = new PointF[points.Length + 1];
			array[0] = this.GetCurrentPoint();
			points.CopyTo(array, 1);
			return array;
		}

		private void ProcessPolyline(PathFlags flags)
		{
			this.GetReader().ReadRectangleF();
			PointF[] points;
			if (MetafileRecordPlayer.HasShortPoints(flags))
			{
				points = this.GetReader().ReadPrefixedInt16PointArray();
			}
			else
			{
				points = this.GetReader().ReadPrefixedPointFArray();
			}
			// An empty point list returns before the target is called or the current point
			// changes.
			if (points.Length < 1)
			{
				return;
			}
			if (MetafileRecordPlayer.IsRelative(flags))
			{
				// For the "To" variants, the figure starts at the current point, and its last
				// point read becomes the new current point.
				points = this.PrependCurrentPoint(points);
				this.GetTarget().FillPolygon(points);
				this.SetCurrentPoint(points[points.Length - 1]);
				return;
			}
			this.GetTarget().FillPolygon(points);
		}

		private void ProcessPolyBezier(PathFlags flags)
		{
			// The record's bounds are stored on the target's afti member before the points are
			// read.
			this.GetTarget().afti = this.GetReader().ReadRectangleF();
			PointF[] points;
			if (MetafileRecordPlayer.HasShortPoints(flags))
			{
				points = this.GetReader().ReadPrefixedInt16PointArray();
			}
			else
			{
				points = this.GetReader().ReadPrefixedPointFArray();
			}
			if (points.Length < 1)
			{
				return;
			}
			if (MetafileRecordPlayer.IsRelative(flags))
			{
				points = this.PrependCurrentPoint(points);
				this.GetTarget().StrokePolyline(points);
				this.SetCurrentPoint(points[points.Length - 1]);
				return;
			}
			this.GetTarget().StrokePolyline(points);
		}

		/// <summary>
		/// Reads one point array per figure and hands all of them to the target in one call. The
		/// 16-bit form and the full-size form differ only in how the points are read.
		/// </summary>
		private void ProcessPolyPolyline(PathFlags flags)
		{
			this.GetReader().ReadRectangleF();
			if (MetafileRecordPlayer.HasShortPoints(flags))
			{
				this.GetTarget().FillPaths(this.GetReader().ReadInt16PointFJaggedArray());
				return;
			}
			this.GetTarget().FillPaths(this.GetReader().ReadPointFJaggedArray());
		}

		/// <summary>
		/// Unlike Polyline and PolyBezier, the Polygon handlers have no empty-array check and never
		/// touch the current point.
		/// </summary>
		private void ProcessPolygon(PathFlags flags)
		{
			this.GetReader().ReadRectangleF();
			if (MetafileRecordPlayer.HasShortPoints(flags))
			{
				this.GetTarget().ClipPolygon(this.GetReader().ReadPrefixedInt16PointArray());
				return;
			}
			this.GetTarget().ClipPolygon(this.GetReader().ReadPrefixedPointFArray());
		}

		private void ProcessPolyPolygon(PathFlags flags)
		{
			this.GetReader().ReadRectangleF();
			if (MetafileRecordPlayer.HasShortPoints(flags))
			{
				this.GetTarget().ClipPaths(this.GetReader().ReadInt16PointFJaggedArray());
				return;
			}
			this.GetTarget().ClipPaths(this.GetReader().ReadPointFJaggedArray());
		}

		/// <summary>
		/// The points are followed by one type value per point. A MoveTo point only sets the
		/// current point. A LineTo point goes to the target's MoveTo and becomes current. A
		/// BezierTo point at index i draws a curve from the current point through points i+1 to i+3
		/// and leaves i on the last of them.
		/// </summary>
		private void ProcessPolyDraw(PathFlags flags)
		{
			this.GetReader().ReadRectangleF();
			int count = this.GetReader().ReadInt32();
			PointF[] points;
			if (MetafileRecordPlayer.HasShortPoints(flags))
			{
				points = this.GetReader().ReadInt16PointArray(count);
			}
			else
			{
				points = this.GetReader().ReadPointFArray(count);
			}
			PointFlags[] types = this.GetReader().ReadPointTypes(count);
			int i = 0;
			while (i < count)
			{
				// The types are tested as bit masks, one after another, so one pass can run more
				// than one branch on successive points.
				if ((types[i] & PointFlags.MoveTo) == PointFlags.MoveTo)
				{
					this.SetCurrentPoint(points[i]);
					i++;
					if (i >= count)
					{
						return;
					}
				}
				if ((types[i] & PointFlags.LineTo) == PointFlags.LineTo)
				{
					this.GetTarget().MoveTo(points[i]);
					this.SetCurrentPoint(points[i]);
					if ((types[i] & PointFlags.CloseFigure) == PointFlags.CloseFigure)
					{
						// A CloseFigure flag on a LineTo point, or on the last Bezier point, ends
						// the whole record, and any points after it are not drawn.
						return;
					}
					i++;
					if (i >= count)
					{
						return;
					}
				}
				if ((types[i] & PointFlags.BezierTo) == PointFlags.BezierTo)
				{
					// A curve needs three points after index i. Example: with count 6 and a
					// BezierTo at i=2, it uses points 3, 4 and 5, and i ends at 5.
					if (i + 3 >= count)
					{
						return;
					}
					PointF[] bezier = new PointF[4];
					bezier[0] = this.GetCurrentPoint();
					bezier[1] = points[++i];
					bezier[2] = points[++i];
					bezier[3] = points[++i];
					this.GetTarget().StrokePolyline(bezier);
					this.SetCurrentPoint(points[i]);
					if ((types[i] & PointFlags.CloseFigure) == PointFlags.CloseFigure)
					{
						return;
					}
				}
			}
		}

		private void ProcessArc(PathFlags flags)
		{
			RectangleF clip = this.GetReader().ReadRectangleF();
			PointF start = this.GetReader().ReadPointF();
			PointF end = this.GetReader().ReadPointF();
			this.GetTarget().DrawArc(clip, start, end);
			// Only ArcTo moves the current point, and it moves it to the end point exactly as it
			// was read from the record.
			if ((flags & PathFlags.Relative) == PathFlags.Relative)
			{
				this.SetCurrentPoint(end);
			}
		}

		private void ProcessEllipse()
		{
			RectangleF clipRect = this.GetReader().ReadRectangleF();
			// Negative sizes are made positive while X and Y are kept. For example, (10,10,-4,6)
			// becomes (10,10,4,6).
			clipRect = new RectangleF(clipRect.X, clipRect.Y, Math.Abs(clipRect.Width), Math.Abs(clipRect.Height));
			this.GetTarget().BeginRegion(clipRect);
		}

		private void ProcessChord()
		{
			RectangleF rect = this.GetReader().ReadRectangleF();
			PointF start = this.GetReader().ReadPointF();
			PointF end = this.GetReader().ReadPointF();
			this.GetTarget().DrawBezier(rect, start, end);
		}

		private void ProcessPie()
		{
			RectangleF rect = this.GetReader().ReadRectangleF();
			PointF start = this.GetReader().ReadPointF();
			PointF end = this.GetReader().ReadPointF();
			this.GetTarget().DrawCurve(rect, start, end);
		}

		private void CreateBrush()
		{
			// Each create handler builds an object, lets it read its own fields from the reader,
			// and passes it to the base class's SelectObject.
			BrushObject brush = new BrushObject();
			brush.LoadBrushRecord(this.GetReader());
			this.SelectObject(brush);
		}

		private void CreateDibBrush()
		{
			BrushObject brush = new BrushObject();
			brush.LoadDibBrush(this.GetReader());
			this.SelectObject(brush);
		}

		private void CreateMonoBrush()
		{
			// A mono brush record is loaded by the same code as a DIB pattern brush.
			this.CreateDibBrush();
		}

		private void CreateFont()
		{
			FontObject font = new FontObject();
			font.LoadFromStream(this.GetReader());
			this.SelectObject(font);
		}

		private void CreatePen()
		{
			PenObject pen = new PenObject();
			pen.LoadFromStream(this.GetReader());
			this.SelectObject(pen);
		}

		private void CreateExtendedPen()
		{
			PenObject pen = new PenObject();
			pen.LoadExtended(this.GetReader());
			this.SelectObject(pen);
		}

		private void CreatePalette()
		{
			PaletteObject palette = new PaletteObject();
			palette.LoadFromStream(this.GetReader());
			this.SelectObject(palette);
		}

		private void SelectObjectByIndex()
		{
			// The object index goes to the drawing context's ApplyResource, and deleting by index
			// goes to the base class's DeleteObject.
			this.GetDrawingContext().ApplyResource(this.GetReader().ReadUInt32());
		}

		private void DeleteObjectByIndex()
		{
			this.DeleteObject(this.GetReader().ReadUInt32());
		}

		private void ProcessGradientFill()
		{
			this.GetReader().ReadRectangleF();
			// Every vertex is read first, then every mesh record, and only then is anything drawn.
			// So each record is processed against the full vertex array, and the reader has
			// already moved past the whole record. Example: 3 vertices, 1 record and mode 2 give
			// one TriangleRecord processed against all 3 vertices.
			int vertexCount = this.GetReader().ReadInt32();
			int recordCount = this.GetReader().ReadInt32();
			int mode = this.GetReader().ReadInt32();
			List<VertexColor> vertexList = new List<VertexColor>();
			for (int i = 0; i < vertexCount; i++)
			{
				vertexList.Add(new VertexColor(this.GetReader()));
			}
			VertexColor[] vertices = vertexList.ToArray();
			List<ProcessorBase> records = new List<ProcessorBase>();
			for (int j = 0; j < recordCount; j++)
			{
				// Mode 2 builds triangle records; every other mode value builds PathFillRecord
				// entries.
				if (mode == 2)
				{
					records.Add(new TriangleRecord(this.GetReader(), this.GetTarget()));
				}
				else
				{
					records.Add(new PathFillRecord(this.GetReader(), this.GetTarget()));
				}
			}
			ProcessorBase[] array3 = records.ToArray();
			for (int k = 0; k < array3.Length; k++)
			{
				array3[k].Process(vertices);
			}
		}

		private static bool HasShortPoints(PathFlags flags)
		{
			return (flags & PathFlags.Compressed) == PathFlags.Compressed;
		}

		private static bool IsRelative(PathFlags flags)
		{
			return (flags & PathFlags.Relative) == PathFlags.Relative;
		}

		/// <summary>
		/// Reads a data size and a 32-bit identifier. Only the EmfPlus identifier goes on to
		/// ProcessExtendedRecord; every other comment returns after those two values.
		/// </summary>
		private void ProcessComment()
		{
			int size = this.GetReader().ReadInt32();
			EscapeId escapeId = (EscapeId)this.GetReader().ReadUInt32();
			if (escapeId != EscapeId.EmfPlus)
			{
				return;
			}
			this.ProcessExtendedRecord(size);
		}

		private void ProcessExtendedRecord(int size)
		{
			// Reads a 16-bit EMF+ record type. EndOfFile moves past 12 bytes, the object and
			// multi-format types step over a length-prefixed body, the listed drawing types step
			// over fixed fields, and any other type reads nothing more.
			switch ((ExtendedRecordType)this.GetReader().ReadUInt16())
			{
			case ExtendedRecordType.EndOfFile:
				this.GetReader().ReadBytes(12);
				return;
			case ExtendedRecordType.MultiFormatStart:
			case ExtendedRecordType.MultiFormatSection:
			case ExtendedRecordType.MultiFormatEnd:
			case ExtendedRecordType.Object:
			case ExtendedRecordType.MultiplyWorldTransform:
				this.SkipObjectRecord();
				return;
			case ExtendedRecordType.Header:
			case ExtendedRecordType.GetDC:
			case ExtendedRecordType.FillRects:
			case ExtendedRecordType.DrawRects:
			case ExtendedRecordType.FillPolygon:
			case ExtendedRecordType.DrawLines:
			case ExtendedRecordType.FillEllipse:
			case ExtendedRecordType.DrawEllipse:
			case ExtendedRecordType.FillPie:
			case ExtendedRecordType.DrawPie:
			case ExtendedRecordType.FillRegion:
			case ExtendedRecordType.FillPath:
			case ExtendedRecordType.DrawPath:
			case ExtendedRecordType.FillClosedCurve:
			case ExtendedRecordType.DrawImage:
			case ExtendedRecordType.DrawImagePoints:
			case ExtendedRecordType.DrawString:
			case ExtendedRecordType.EndContainer:
			case ExtendedRecordType.DrawDriverString:
				this.SkipDrawingRecord();
				return;
			default:
				return;
			}
		}

		private void SkipDrawingRecord()
		{
			// Reads 26 bytes in total (a 16-bit value, four 32-bit values and two more 32-bit
			// values) without using any of them.
			this.GetReader().ReadUInt16();
			this.GetReader().ReadUInt32();
			this.GetReader().ReadUInt32();
			this.GetReader().ReadUInt32();
			this.GetReader().ReadUInt32();
			this.GetReader().ReadInt32();
			this.GetReader().ReadInt32();
		}

		private void SkipObjectRecord()
		{
			this.GetReader().ReadUInt16();
			this.GetReader().ReadUInt32();
			// The last 32-bit value read gives the number of bytes to move past. For example, a
			// value of 40 moves past 40 bytes.
			this.GetReader().ReadBytes((int)this.GetReader().ReadUInt32());
		}
	}
}
