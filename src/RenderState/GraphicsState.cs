/*
 * Keeps a transform matrix, an origin point and a clip region together. Clone and CopyFrom take
 * copies of the matrix and region, but GetTransform and GetClip hand out the stored objects, so
 * changes made through them alter this state.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
namespace RenderState
{
	internal class GraphicsState
	{
		private Matrix transform;
		private System.Drawing.Point origin;
		private System.Drawing.Region clip;
		internal GraphicsState()
		{
			this.transform = new Matrix();
			this.origin = new System.Drawing.Point(0, 0);
			this.clip = new System.Drawing.Region();
		}
		internal RenderState.GraphicsState Clone()
	    {
	        GraphicsState state = new GraphicsState();
	        state.transform = this.transform.Clone();
	        state.origin = new System.Drawing.Point(this.origin.X, this.origin.Y);

            // A null clip leaves the clone with the infinite Region its constructor made.
            if (this.clip != null)
                state.clip = this.clip.Clone();

	        return state;
	    }

	    internal void CopyFrom(RenderState.GraphicsState source) {
            this.transform = source.transform.Clone();
            this.origin = new System.Drawing.Point(source.origin.X, source.origin.Y);
	        // A null source clip keeps this instance's current clip instead of clearing it.
	        if (source.clip != null)
	            this.clip = source.clip.Clone();
	    }
        [System.Runtime.CompilerServices.SpecialName]
        internal Matrix GetTransform()
		{
			return this.transform;
		}
		[System.Runtime.CompilerServices.SpecialName]
        internal void SetTransform(Matrix matrix)
		{
			// Stores the given matrix itself, with no copy.
			this.transform = matrix;
		}
		[System.Runtime.CompilerServices.SpecialName]
        public System.Drawing.Region GetClip()
		{
			return this.clip;
		}
	}
}
