/*
 * Predicates on a transform-and-clip node. NeedsWrapper is true when any one holds: a non-identity
 * matrix, a non-null imethod_1 result, a true imethod_2, or a bounded shape that has a brush.
 */
using System.Drawing.Drawing2D;
using col;
using xe;

namespace ShapeChecks
{
    internal class ShapeQueries
    {
        internal static bool NeedsWrapper(ITransformClipNode shape)
        {
            return ((HasNonIdentityTransform(shape) || HasFill(shape)) || shape.imethod_2()) || IsImageOrGroup(shape);
        }

        internal static bool IsImageOrGroup(ITransformClipNode shape)
        {
            return ((shape is BoundedShape) && (((BoundedShape) shape).GetBrush() != null));
        }

        internal static bool HasNonIdentityTransform(ITransformClipNode shape)
        {
            // A null matrix counts as identity, so the result is false.
            if (shape.imethod_0() != null)
            {
                return !shape.imethod_0().IsIdentity;
            }
            return false;
        }

        internal static bool HasFill(ITransformClipNode shape)
        {
            return (shape.imethod_1() != null);
        }
    }
}
