using System.Collections;
using System.Drawing;
using Canvas;
using cej;
using Handles3;

namespace ady {
	/// <summary>
	/// What a metafile playback shares between the record player and the canvas it draws on: the
	/// parsed metafile, the drawing state with the stack SaveDC and RestoreDC work on, the
	/// viewport, the current position and the table of selectable objects.
	/// </summary>
	internal class PlaybackHost {
		private readonly IconImageReader reader;

		private readonly Stack savedStates = new Stack();

		private readonly HandleTable objects;

		private CanvasState state;

		private RectangleF viewport;

		private PointF currentPoint;

		internal PlaybackHost(IconImageReader reader) {
			this.reader = reader;
			viewport = new RectangleF(PointF.Empty, reader.GetSize());
			// Enhanced metafiles number their objects themselves; Windows metafiles take the lowest
			// free slot.
			objects = new HandleTable(reader.IsEmfOnly() || reader.IsEmfPlusOnly() || reader.IsEmfPlusDual());
			state = new CanvasState(this);
		}

		internal IconImageReader GetReader() {
			return reader;
		}

		internal CanvasState GetState() {
			return state;
		}

		/// <summary>
		/// The viewport: where the metafile's window lands on the target.
		/// </summary>
		internal RectangleF GetViewport() {
			return viewport;
		}

		internal void SetViewport(RectangleF value) {
			viewport = value;
		}

		internal void SetViewportOrigin(PointF origin) {
			viewport.Location = origin;
		}

		internal void SetViewportSize(SizeF size) {
			viewport.Size = size;
		}

		/// <summary>
		/// The current position, where LineTo and the "To" records start.
		/// </summary>
		internal PointF GetCurrentPoint() {
			return currentPoint;
		}

		internal void SetCurrentPoint(PointF value) {
			currentPoint = value;
		}

		internal HandleTable GetObjects() {
			return objects;
		}

		/// <summary>
		/// Saves a copy of the drawing state (SaveDC).
		/// </summary>
		internal void SaveState() {
			savedStates.Push(state.Clone2());
		}

		/// <summary>
		/// Goes back to the state saved last (RestoreDC); without one the state stays.
		/// </summary>
		internal void RestoreState() {
			if (savedStates.Count > 0)
				state = (CanvasState)savedStates.Pop();
		}
	}
}
