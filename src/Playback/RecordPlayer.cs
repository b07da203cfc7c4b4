/*
 * Replays recorded drawing records onto a CanvasBase. Play creates one MemoryStream and
 * RecordReader; for each record, ProcessRecord appends the record's data to that stream, leaves
 * the reader at the first of those bytes and dispatches on the record kind. Handlers change the
 * host's CanvasState and viewport, add or remove object table entries, or read shape parameters
 * and call one canvas method. Only Play creates the stream and reader, so every handler must be
 * reached through it.
 */
using System;
using System.Drawing;
using System.IO;
using abq;
using ady;
using bdy;
using bll;
using Brushes;
using Canvas;
using cej;
using Config2;
using Fonts3;
using Graphics;
using ii;
using ImageIO;
using lx;
using Objects;
using Readers;
using Rendering9;
using vj;

namespace Playback
{
	internal class RecordPlayer
	{
		private readonly PlaybackHost host;

		/// <summary>
		/// Holds the data of every record handled so far, each appended at the end, and the reader
		/// takes the current record's bytes from here.
		/// </summary>
		private MemoryStream stream;

		private RecordReader reader;

		private readonly CanvasBase canvas;

		internal RecordPlayer(PlaybackHost host, CanvasBase canvas)
		{
			this.host = host;
			this.canvas = canvas;
		}

		internal void PlayDefault()
		{
			this.Play(PointF.Empty, SizeF.Empty);
		}

		/// <summary>
		/// Does nothing unless FeatureFlags.atbg(22688) returns true. origin and size go straight
		/// to canvas.DrawShape before any record is handled, and PlayDefault passes empty values.
		/// </summary>
		internal void Play(PointF origin, SizeF size)
		{
			bool enabled = FeatureFlags.atbg(22688);
			if (enabled)
			{
				// Only for an open canvas do the viewport extent and window size both start from
				// the value returned by GetSize().
				bool isOpen = this.canvas.IsOpen();
				if (isOpen)
				{
					this.host.SetViewportSize(this.host.GetReader().GetSize());
					this.GetCanvasState().SetSize(this.host.GetReader().GetSize());
				}
				this.stream = new MemoryStream();
				this.reader = new RecordReader(this.stream);
				this.canvas.DrawShape(origin, size);
				for (int i = 0; i < this.GetImageReader().GetRecordCount(); i++)
				{
					this.ProcessRecord(this.GetImageReader().GetRecord(i));
				}
				this.stream.Close();
			}
		}

		/// <summary>
		/// Runs only when FeatureFlags.atbg(22692) returns true. Kinds not named in the switch are
		/// ignored, although their data has already been appended to the stream.
		/// </summary>
		private void ProcessRecord(EmbeddedChunk record)
		{
			bool enabled = FeatureFlags.atbg(22692);
			if (enabled)
			{
				bool hasData = record.GetDataLength() > 0;
				if (hasData)
				{
					// Appending and then stepping back by the data length puts the reader at this
					// record's first byte and keeps this record's bytes last in the stream.
					// DrawTextOut and DrawBitmap rely on that when they read relative to the end.
					// A record with no data writes nothing, so the position stays where the
					// previous handler stopped.
					this.stream.Seek(0L, SeekOrigin.End);
					this.stream.Write(record.GetData(), 0, record.GetDataLength());
					this.stream.Position -= (long)record.GetDataLength();
				}
				RecordType recordType = (RecordType)record.GetChunkKind();
				switch (recordType)
				{
				case RecordType.SaveDC:
					this.SaveState();
					break;
				case RecordType.CreatePalette:
					this.CreatePalette();
					break;
				case RecordType.SetBkMode:
					this.SetBackgroundMode();
					break;
				case RecordType.SetMapMode:
					this.SetMapMode();
					break;
				case RecordType.SetPolyFillMode:
					this.SetPolyFillMode();
					break;
				case RecordType.SetTextCharExtra:
					this.SetTextCharacterExtra();
					break;
				case RecordType.RestoreDC:
					this.RestoreState();
					break;
				case RecordType.SelectObject:
					this.SelectObject();
					break;
				case RecordType.SetTextAlign:
					this.SetTextAlign();
					break;
				case RecordType.DibCreatePatternBrush:
					this.CreateDibPatternBrush();
					break;
				case RecordType.DeleteObject:
					this.DeleteObject();
					break;
				case RecordType.CreatePatternBrush:
					this.CreatePatternBrush();
					break;
				case RecordType.SetBkColor:
					this.SetBackgroundColor();
					break;
				case RecordType.SetTextColor:
					this.SetTextColor();
					break;
				case RecordType.SetWindowOrg:
					this.SetWindowOrigin();
					break;
				case RecordType.SetWindowExt:
					this.SetWindowExtent();
					break;
				case RecordType.SetViewportOrg:
					this.SetViewportOrigin();
					break;
				case RecordType.SetViewportExt:
					this.SetViewportExtent();
					break;
				case RecordType.OffsetWindowOrg:
					this.OffsetWindowOrigin();
					break;
				case RecordType.OffsetViewportOrg:
					this.OffsetViewportOrigin();
					break;
				case RecordType.LineTo:
					this.LineTo();
					break;
				case RecordType.MoveTo:
					this.MoveTo();
					break;
				case RecordType.CreatePenIndirect:
					this.CreatePen();
					break;
				case RecordType.CreateFontIndirect:
					this.CreateFont();
					break;
				case RecordType.CreateBrushIndirect:
					this.CreateBrush();
					break;
				case RecordType.Polygon:
					this.DrawPolygon();
					break;
				case RecordType.Polyline:
					this.DrawPolyline();
					break;
				case RecordType.ScaleWindowExt:
					this.ScaleWindowExtent();
					break;
				case RecordType.ScaleViewportExt:
					this.ScaleViewportExtent();
					break;
				case RecordType.Ellipse:
					this.DrawEllipse();
					break;
				case RecordType.Rectangle:
					this.DrawRectangle();
					break;
				case RecordType.SetPixel:
					this.SetPixel();
					break;
				case RecordType.TextOut:
					this.DrawTextOut();
					break;
				case RecordType.PolyPolygon:
					this.DrawPolyPolygon();
					break;
				case RecordType.RoundRect:
					this.DrawRoundRect();
					break;
				case RecordType.CreateRegion:
					this.CreateRegion();
					break;
				case RecordType.Arc:
					this.DrawArc();
					break;
				case RecordType.Pie:
					this.DrawPie();
					break;
				case RecordType.Chord:
					this.DrawChord();
					break;
				case RecordType.DibBitBlt:
					this.DibBitBlt();
					break;
				case RecordType.ExtTextOut:
					this.DrawExtTextOut();
					break;
				case RecordType.DibStretchBlt:
					this.DibStretchBlt();
					break;
				case RecordType.StretchDib:
					this.StretchDib();
					break;
				}
			}
		}

		private void SaveState()
		{
			this.host.SaveState();
		}

		private void RestoreState()
		{
			this.host.RestoreState();
		}

		/// <summary>
		/// Each map-mode, window and viewport handler changes one value and then calls
		/// ComputePageTransform, so the transform is rebuilt before the next record is handled.
		/// </summary>
		private void SetMapMode()
		{
			this.GetCanvasState().PageUnit = (PageUnit)this.reader.ReadInt16();
			this.GetCanvasState().ComputePageTransform();
		}

		private void SetWindowOrigin()
		{
			this.GetCanvasState().SetLocation(this.reader.ReadPointF());
			this.GetCanvasState().ComputePageTransform();
		}

		private void SetWindowExtent()
		{
			this.GetCanvasState().SetSize(this.reader.ReadSizeF());
			this.GetCanvasState().ComputePageTransform();
		}

		/// <summary>
		/// Adds the offset to the current window location; for example, location (10, 20) with
		/// offset (5, -5) becomes (15, 15).
		/// </summary>
		private void OffsetWindowOrigin()
		{
			RectangleF bounds = this.GetCanvasState().Bounds;
			PointF location = bounds.Location;
			PointF offset = this.reader.ReadPointF();
			this.GetCanvasState().SetLocation(new PointF(location.X + offset.X, location.Y + offset.Y));
			this.GetCanvasState().ComputePageTransform();
		}

		private void ScaleWindowExtent()
		{
			this.GetCanvasState().SetSize(this.ReadScaledSize(this.GetCanvasState().Bounds.Size));
			this.GetCanvasState().ComputePageTransform();
		}

		private void SetViewportOrigin()
		{
			this.host.SetViewportOrigin(this.reader.ReadPointF());
			this.GetCanvasState().ComputePageTransform();
		}

		private void SetViewportExtent()
		{
			this.host.SetViewportSize(this.reader.ReadSizeF());
			this.GetCanvasState().ComputePageTransform();
		}

		/// <summary>
		/// Works like OffsetWindowOrigin, but starts from the host's viewport location and writes
		/// back through SetViewportOrigin.
		/// </summary>
		private void OffsetViewportOrigin()
		{
			RectangleF canvasRectangle = this.GetCanvasRectangle();
			PointF location = canvasRectangle.Location;
			PointF offset = this.reader.ReadPointF();
			this.host.SetViewportOrigin(new PointF(location.X + offset.X, location.Y + offset.Y));
			this.GetCanvasState().ComputePageTransform();
		}

		/// <summary>
		/// Reads four 16-bit values in the order y denominator, y numerator, x denominator, x
		/// numerator, and scales each dimension of size by its ratio; a zero denominator throws.
		/// Example: size 100 × 50 with x 3/2 and y 1/2 gives 150 × 25.
		/// </summary>
		private SizeF ReadScaledSize(SizeF size)
		{
			int yDenominator = (int)this.reader.ReadInt16();
			int yNumerator = (int)this.reader.ReadInt16();
			int xDenominator = (int)this.reader.ReadInt16();
			int xNumerator = (int)this.reader.ReadInt16();
			bool invalid = yDenominator == 0 || xDenominator == 0;
			if (invalid)
			{
				throw new Exception(FeatureFlags.atbh(567052));
			}
			return new SizeF(size.Width * (float)xNumerator / (float)xDenominator, size.Height * (float)yNumerator / (float)yDenominator);
		}

		private void ScaleViewportExtent()
		{
			this.host.SetViewportSize(this.ReadScaledSize(this.GetCanvasRectangle().Size));
			this.GetCanvasState().ComputePageTransform();
		}

		/// <summary>
		/// An empty PenObject is added so that this record still takes an entry in the object
		/// table, as every create handler does; SelectObject and DeleteObject address entries by
		/// index.
		/// </summary>
		private void CreatePalette()
		{
			PenObject placeholder = new PenObject();
			this.AddObject(placeholder);
		}

		private void CreateRegion()
		{
			PenObject placeholder = new PenObject();
			this.AddObject(placeholder);
		}

		/// <summary>
		/// The pen, brush and font handlers each let the new object load its own fields from the
		/// reader and then append it to the host's object table.
		/// </summary>
		private void CreatePen()
		{
			PenObject pen = new PenObject();
			pen.LoadLegacy(this.reader);
			this.AddObject(pen);
		}

		private void CreateBrush()
		{
			BrushObject brush = new BrushObject();
			brush.LoadLegacy(this.reader);
			this.AddObject(brush);
		}

		private void CreateFont()
		{
			FontObject font = new FontObject();
			font.LoadLegacy(this.reader);
			this.AddObject(font);
		}

		private void CreatePatternBrush()
		{
			BrushObject brush = new BrushObject();
			brush.LoadBitmapFromStream(this.reader);
			this.AddObject(brush);
		}

		/// <summary>
		/// The leading 32-bit value is read and discarded before the bitmap data.
		/// </summary>
		private void CreateDibPatternBrush()
		{
			this.reader.ReadUInt32();
			BrushObject brush = new BrushObject();
			brush.LoadBitmapFromLength(this.reader);
			this.AddObject(brush);
		}

		private void SelectObject()
		{
			uint index = (uint)this.reader.ReadUInt16();
			this.GetCanvasState().ApplyResource(index);
		}

		private void DeleteObject()
		{
			uint index = (uint)this.reader.ReadUInt16();
			this.RemoveObject(index);
		}

		private void SetBackgroundColor()
		{
			Color color = this.reader.ReadColor();
			this.GetCanvasState().BaseColor = color;
		}

		private void SetBackgroundMode()
		{
			SmoothingKind mode = (SmoothingKind)this.reader.ReadUInt16();
			this.GetCanvasState().Visibility = mode;
		}

		private void SetPolyFillMode()
		{
			FillRule fillRule = (FillRule)this.reader.ReadUInt16();
			this.GetCanvasState().FillRule = fillRule;
		}

		private void SetTextColor()
		{
			Color color = this.reader.ReadColor();
			this.GetCanvasState().LineColor = color;
		}

		private void SetTextAlign()
		{
			AlignmentFlags alignment = (AlignmentFlags)this.reader.ReadUInt16();
			this.GetCanvasState().Alignment = alignment;
		}

		/// <summary>
		/// The signed 16-bit value is stored in Rotation, which PathRecorder multiplies by the
		/// character count to widen measured text.
		/// </summary>
		private void SetTextCharacterExtra()
		{
			int extra = (int)this.reader.ReadInt16();
			this.GetCanvasState().Rotation = extra;
		}

		/// <summary>
		/// A zero length ends the handler before any text or position is read. Otherwise the string
		/// is read first; the reader then jumps to four bytes before the stream's end, which lies
		/// within this record's data because it was appended last, and reads the position there.
		/// </summary>
		private void DrawTextOut()
		{
			int length = (int)this.reader.ReadUInt16();
			bool isEmpty = length == 0;
			if (!isEmpty)
			{
				string text = this.reader.ReadFixedString(length);
				this.reader.BaseStream.Seek(-4L, SeekOrigin.End);
				PointF position = this.reader.ReadPointF();
				this.canvas.WriteText(position, text);
			}
		}

		/// <summary>
		/// Field order is position, then length, then, only for a non-empty string, an options
		/// value. When options is non-zero, a rectangle follows and is read only to move past it to
		/// the text.
		/// </summary>
		private void DrawExtTextOut()
		{
			PointF position = this.reader.ReadPointF();
			int length = (int)this.reader.ReadUInt16();
			bool isEmpty = length == 0;
			if (!isEmpty)
			{
				int options = (int)this.reader.ReadInt16();
				bool hasRectangle = options != 0;
				if (hasRectangle)
				{
					this.reader.ReadRectangleFromLtrb();
				}
				string text = this.reader.ReadFixedString(length);
				this.canvas.WriteText(position, text);
			}
		}

		private void SetPixel()
		{
			Color color = this.reader.ReadColor();
			PointF position = this.reader.ReadPointF();
			this.canvas.SetColorAt(position, color);
		}

		/// <summary>
		/// Only the host's current point changes; nothing is drawn.
		/// </summary>
		private void MoveTo()
		{
			this.host.SetCurrentPoint(this.reader.ReadPointF());
		}

		/// <summary>
		/// The canvas is called before SetCurrentPoint, so anything the canvas reads from the
		/// host's current point still holds the previous position.
		/// </summary>
		private void LineTo()
		{
			PointF point = this.reader.ReadPointF();
			this.canvas.MoveTo(point);
			this.host.SetCurrentPoint(point);
		}

		private void DrawRectangle()
		{
			RectangleF rect = this.reader.ReadRectangleFromLtrb();
			this.canvas.FillRectangle(rect);
		}

		private void DrawPolyline()
		{
			PointF[] points = this.reader.ReadPointArray();
			this.canvas.FillPolygon(points);
		}

		private void DrawPolygon()
		{
			PointF[] vertices = this.reader.ReadPointArray();
			this.canvas.ClipPolygon(vertices);
		}

		private void DrawPolyPolygon()
		{
			PointF[][] polygons = this.reader.ReadPolygons();
			this.canvas.ClipPaths(polygons);
		}

		/// <summary>
		/// Arc, Pie and Chord records share one layout: two points, then a rectangle given as left,
		/// top, right, bottom. They differ only in the canvas method called.
		/// </summary>
		private void DrawArc()
		{
			PointF first = this.reader.ReadPointF();
			PointF second = this.reader.ReadPointF();
			RectangleF rect = this.reader.ReadRectangleFromLtrb();
			this.canvas.DrawArc(rect, first, second);
		}

		private void DrawEllipse()
		{
			this.canvas.BeginRegion(this.reader.ReadRectangleFromLtrb());
		}

		private void DrawPie()
		{
			PointF first = this.reader.ReadPointF();
			PointF second = this.reader.ReadPointF();
			RectangleF rect = this.reader.ReadRectangleFromLtrb();
			this.canvas.DrawCurve(rect, first, second);
		}

		private void DrawChord()
		{
			PointF first = this.reader.ReadPointF();
			PointF second = this.reader.ReadPointF();
			RectangleF rect = this.reader.ReadRectangleFromLtrb();
			this.canvas.DrawBezier(rect, first, second);
		}

		private void DrawRoundRect()
		{
			SizeF cornerSize = this.reader.ReadSizeF();
			RectangleF rect = this.reader.ReadRectangleFromLtrb();
			this.canvas.DrawImageBox(rect, cornerSize);
		}

		/// <summary>
		/// Three 16-bit values are skipped before the shared bitmap layout, where DibStretchBlt
		/// skips two.
		/// </summary>
		private void StretchDib()
		{
			this.reader.ReadUInt16();
			this.reader.ReadUInt16();
			this.reader.ReadUInt16();
			this.DrawBitmap();
		}

		private void DibStretchBlt()
		{
			this.reader.ReadUInt16();
			this.reader.ReadUInt16();
			this.DrawBitmap();
		}

		/// <summary>
		/// Source and destination rectangles come first. Everything from there to the end of the
		/// stream is taken as the bitmap, and this is only this record's data because it was
		/// appended last. If nothing is left, nothing is drawn; otherwise the bytes are first
		/// wrapped by ImageFormats2.WrapAsBmpFile.
		/// </summary>
		private void DrawBitmap()
		{
			RectangleF source = this.reader.ReadRectangle();
			RectangleF destination = this.reader.ReadRectangle();
			int length = (int)(this.reader.BaseStream.Length - this.reader.BaseStream.Position);
			bool isEmpty = length < 1;
			if (!isEmpty)
			{
				byte[] data = this.reader.ReadBytes(length);
				byte[] bitmap = ImageFormats2.WrapAsBmpFile(data);
				this.canvas.DrawImage(source, destination, bitmap);
			}
		}

		/// <summary>
		/// Five 16-bit values are skipped; only the rectangle that follows is used, and no bitmap
		/// data is read.
		/// </summary>
		private void DibBitBlt()
		{
			this.reader.ReadUInt16();
			this.reader.ReadUInt16();
			this.reader.ReadUInt16();
			this.reader.ReadUInt16();
			this.reader.ReadUInt16();
			RectangleF rect = this.reader.ReadRectangle();
			this.canvas.StrokeRectangle(rect);
		}

		private void AddObject(IGraphicObject graphicObject)
		{
			this.host.GetObjects().Add(graphicObject);
		}

		private void RemoveObject(uint index)
		{
			this.host.GetObjects().Remove(index);
		}

		/// <summary>
		/// These getters ask the host on every call, so the state, reader and viewport are never
		/// cached in this class.
		/// </summary>
		private CanvasState GetCanvasState()
		{
			return this.host.GetState();
		}

		private IconImageReader GetImageReader()
		{
			return this.host.GetReader();
		}

		private RectangleF GetCanvasRectangle()
		{
			return this.host.GetViewport();
		}
	}
}
