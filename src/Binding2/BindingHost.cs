/*
 * Holds up to three format parts for a ChartModel2 owner and builds each one only when first asked
 * for it. The Get methods build a part from the owner and this host and keep it, so later calls
 * return the same object. The Peek methods return the stored field as it is, which is null if the
 * part was never built.
 */
namespace Binding2
{
    using avz;
    using bpr;
    using chw;
    using Formatting7;
    using pi;
    using System.Runtime.InteropServices;

    [ComVisible(true)]
    public class BindingHost
    {
        // Fields
        private AxisLabelStyle dataBinding;
        private AreaFormatSource viewBinding;
        private ChartModel2 owner;
        private ShapeFormat linkBinding;

        /// <summary>
        /// The owner is stored as given and handed to every part built later; nothing here checks
        /// it for null.
        /// </summary>
        internal BindingHost(ChartModel2 owner)
        {
            this.owner = owner;
        }

        public AreaFormatSource GetViewBinding()
        {
            if (this.viewBinding == null)
            {
                this.viewBinding = new AreaFormatSource(this.owner, this);
            }
            return this.viewBinding;
        }

        /// <summary>
        /// Unlike GetViewBinding, this never builds the part, so a caller can test whether the part
        /// exists without creating it.
        /// </summary>
        internal AreaFormatSource PeekViewBinding()
        {
            return this.viewBinding;
        }

        internal AxisLabelStyle PeekDataBinding()
        {
            return this.dataBinding;
        }

        public AxisLabelStyle GetDataBinding()
        {
            if (this.dataBinding == null)
            {
                this.dataBinding = new AxisLabelStyle(this.owner, this);
            }
            return this.dataBinding;
        }

        /// <summary>
        /// Only parts the source has built are copied, and parts the source lacks are left as they
        /// are here rather than cleared. A null source throws on the first field access.
        /// </summary>
        internal void MergeFrom(BindingHost source)
        {
            if (source.dataBinding != null)
            {
                this.GetDataBinding().CopyFrom(source.dataBinding);
            }
            if (source.viewBinding != null)
            {
                this.GetViewBinding().rxh(source.viewBinding);
            }
            if (source.linkBinding != null)
            {
                // The link part is always replaced by a new ShapeFormat rather than reused, so an
                // object taken earlier from GetLinkBinding is no longer the one this host holds.
                // The data and view parts are reused through their Get methods and copied into.
                this.linkBinding = new ShapeFormat(this.owner, this, AnnotationSlot.Link);
                this.linkBinding.CopyFrom(source.linkBinding);
            }
        }

        internal ShapeFormat GetLinkBinding()
        {
            if (this.linkBinding == null)
            {
                this.linkBinding = new ShapeFormat(this.owner, this, AnnotationSlot.Link);
            }
            return this.linkBinding;
        }
    }
}
