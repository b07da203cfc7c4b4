/*
 * Holds the record-reading loop for subclasses that decide what each record does. Process sets the
 * viewport and window sizes from the host's reader, creates the stream and reader, and calls
 * DrawShape on the target. For each chunk it then writes the chunk's data into the stream, steps
 * back by the length of GetData() and calls the subclass's ProcessRecord, stopping right after a
 * record of kind EndOfFile is handled. The other members forward to the host, so subclasses reach
 * its viewport, current point, saved states and object table through them.
 */
using System.Drawing;
using System.IO;
using abq;
using ady;
using BinaryData;
using Canvas;
using cej;
using Config2;
using ii;
using Markup2;
using Objects;
using Rendering8;

namespace RecordProcessing
{
	internal abstract class RecordProcessorBase
	{
		private readonly PlaybackHost host;

		private MemoryStream stream;

		private RecordReader reader;

		private readonly PathRenderer target;

		internal RecordProcessorBase(PlaybackHost host, PathRenderer target)
		{
			this.host = host;
			this.target = target;
		}

		/// <summary>
		/// Does nothing unless FeatureFlags.atbg(22696) returns true.
		/// </summary>
		internal void Process(PointF origin, SizeF size)
		{
			bool enabled = FeatureFlags.atbg(22696);
			if (enabled)
			{
				// Unlike RecordPlayer.Play, the sizes are set from GetSize() whether or not the
				// target is open.
				this.host.SetViewportSize(this.host.GetReader().GetSize());
				this.GetDrawingContext().SetSize(this.host.GetReader().GetSize());
				this.stream = new MemoryStream();
				this.reader = new RecordReader(this.stream);
				this.GetTarget().DrawShape(origin, size);
				for (int i = 0; i < this.GetRecordList().GetRecordCount(); i++)
				{
					EmbeddedChunk chunk = this.GetRecordList().GetRecord(i);
					// Data is written at the stream's current position rather than appended at its
					// end; a chunk without data leaves the position unchanged.
					bool hasData = chunk.GetDataLength() > 0;
					if (hasData)
					{
						this.stream.Write(chunk.GetData(), 0, chunk.GetDataLength());
						this.stream.Position -= (long)chunk.GetData().Length;
					}
					this.ProcessRecord(chunk);
					bool isEnd = chunk.GetChunkKind() == RecordType.EndOfFile;
					if (isEnd)
					{
						break;
					}
				}
				this.stream.Close();
			}
		}

		protected CanvasState GetDrawingContext()
		{
			return this.host.GetState();
		}

		protected IconImageReader GetRecordList()
		{
			return this.host.GetReader();
		}

		internal RectangleF GetCanvasRectangle()
		{
			return this.host.GetViewport();
		}

		internal PointF GetCurrentPoint()
		{
			return this.host.GetCurrentPoint();
		}

		internal void SetCurrentPoint(PointF point)
		{
			this.host.SetCurrentPoint(point);
		}

		/// <summary>
		/// Null until Process has run its setup.
		/// </summary>
		internal RecordReader GetReader()
		{
			return this.reader;
		}

		internal PathRenderer GetTarget()
		{
			return this.target;
		}

		internal void EndPage()
		{
			this.host.SaveState();
		}

		internal void EndClip()
		{
			this.host.RestoreState();
		}

		/// <summary>
		/// Appends a new entry to the host's object table rather than choosing an existing one,
		/// while DeleteObject removes by index.
		/// </summary>
		internal void SelectObject(IGraphicObject graphicObject)
		{
			this.host.GetObjects().Add(graphicObject);
		}

		internal void DeleteObject(uint index)
		{
			this.host.GetObjects().Remove(index);
		}

		internal void SetCanvasSize(SizeF size)
		{
			this.host.SetViewportSize(size);
		}

		internal void SetCanvasOrigin(PointF origin)
		{
			this.host.SetViewportOrigin(origin);
		}

		[Flag(true)]
		protected abstract void ProcessRecord(EmbeddedChunk record);
	}
}
