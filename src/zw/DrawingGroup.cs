using System.Drawing.Drawing2D;
using col;
using Geometry5;
using kz;
using Labels2;
using xe;

namespace zw {
	/// <summary>
	/// A group of drawing nodes drawn under one transform and clip path, with the area it covers
	/// and an optional link over it.
	/// </summary>
	internal class DrawingGroup : LayoutElement, ITransformClipNode {
		private Matrix transform;

		private BoundedShape clip;

		private RectRegion region;

		private LabeledRect link;

		public Matrix imethod_0() {
			return transform;
		}

		public virtual void SetTransform(Matrix value) {
			transform = value;
		}

		public BoundedShape imethod_1() {
			return clip;
		}

		public virtual void SetClip(BoundedShape value) {
			clip = value;
		}

		/// <summary>
		/// A group needs no state of its own beyond its transform and clip.
		/// </summary>
		public bool imethod_2() {
			return false;
		}

		/// <summary>
		/// The area the group covers, used to skip groups off the page; null when unbounded.
		/// </summary>
		public RectRegion GetRegion() {
			return region;
		}

		public void SetRegion(RectRegion value) {
			region = value;
		}

		public LabeledRect GetLink() {
			return link;
		}

		public void SetLink(LabeledRect value) {
			link = value;
		}

		public override void Accept(App.Pages.Rendering.PageRenderer visitor) {
			visitor.VisitBlockStart(this);
			base.Accept(visitor);
			visitor.VisitBlockEnd(this);
		}
	}
}
