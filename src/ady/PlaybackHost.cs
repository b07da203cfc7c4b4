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

		internal IconImageReader method_4() {
			return reader;
		}

		internal CanvasState method_5() {
			return state;
		}

		/// <summary>
		/// The viewport: where the metafile's window lands on the target.
		/// </summary>
		internal RectangleF method_6() {
			return viewport;
		}

		internal void method_7(RectangleF value) {
			viewport = value;
		}

		internal void apnb(PointF origin) {
			viewport.Location = origin;
		}

		internal void apnc(SizeF size) {
			viewport.Size = size;
		}

		/// <summary>
		/// The current position, where LineTo and the "To" records start.
		/// </summary>
		internal PointF method_8() {
			return currentPoint;
		}

		internal void method_9(PointF value) {
			currentPoint = value;
		}

		internal HandleTable method_10() {
			return objects;
		}

		/// <summary>
		/// Saves a copy of the drawing state (SaveDC).
		/// </summary>
		internal void apmz() {
			savedStates.Push(state.Clone2());
		}

		/// <summary>
		/// Goes back to the state saved last (RestoreDC); without one the state stays.
		/// </summary>
		internal void apna() {
			if (savedStates.Count > 0)
				state = (CanvasState)savedStates.Pop();
		}
	}
}
