using System.Collections;
using bho;
using bpd;
using cbf;
using cld;
using Operations;
using PathEngine;
using PathSegments;

namespace agu
{
    /// <summary>
    /// The preset geometries a PathEngine.ShapeBuilder can take its guide rules and path
    /// segments from (ShapeBuilder.ApplySource). Each preset builder is made on first use and
    /// then shared; a kind with no preset gives null.
    /// </summary>
    internal static class SourceResolver
    {
        private static readonly Hashtable presets = new Hashtable();

        internal static ShapeBuilder GetPreset(RenderQuality quality)
        {
            lock (presets)
            {
                ShapeBuilder builder = (ShapeBuilder)presets[quality];
                if (builder == null)
                {
                    builder = CreatePreset(quality);
                    if (builder != null)
                    {
                        presets[quality] = builder;
                    }
                }
                return builder;
            }
        }

        private static ShapeBuilder CreatePreset(RenderQuality quality)
        {
            switch (quality)
            {
                case RenderQuality.ClockwiseGiveGreater:
                    return CreateHeart();
                default:
                    return null;
            }
        }

        /// <summary>
        /// The heart: two cubic curves from the top notch at a quarter of the height down to the
        /// bottom centre and back, their control points reaching 49/48 and 10/48 of the width
        /// from the centre and a third of the height above the top. Operands below
        /// -27273042329600 are table slots (1 width, 2 height, 5 half width, 8 top, 10 bottom,
        /// 11 on the rules below), the others literals.
        /// </summary>
        private static ShapeBuilder CreateHeart()
        {
            OperationRule[] rules = new OperationRule[]
            {
                new OperationRule(string.Empty, PropertyKind.MultiplyDivide, -27273042329602L, 49L, 48L),
                new OperationRule(string.Empty, PropertyKind.MultiplyDivide, -27273042329602L, 10L, 48L),
                new OperationRule(string.Empty, PropertyKind.AddSubtract, -27273042329606L, 0L, -27273042329612L),
                new OperationRule(string.Empty, PropertyKind.AddSubtract, -27273042329606L, 0L, -27273042329613L),
                new OperationRule(string.Empty, PropertyKind.AddSubtract, -27273042329606L, -27273042329613L, 0L),
                new OperationRule(string.Empty, PropertyKind.AddSubtract, -27273042329606L, -27273042329612L, 0L),
                new OperationRule(string.Empty, PropertyKind.MultiplyDivide, -27273042329603L, 1L, 3L),
                new OperationRule(string.Empty, PropertyKind.AddSubtract, -27273042329609L, 0L, -27273042329618L),
                new OperationRule(string.Empty, PropertyKind.MultiplyDivide, -27273042329603L, 1L, 4L)
            };
            PathSegment[] segments = new PathSegment[]
            {
                new PathSegment(new PointKind[]
                {
                    PointKind.MoveTo,
                    PointKind.CubicBezierTo,
                    PointKind.CubicBezierTo,
                    PointKind.Close
                }, new long[]
                {
                    -27273042329606L, -27273042329620L,
                    -27273042329616L, -27273042329619L, -27273042329617L, -27273042329620L, -27273042329606L, -27273042329611L,
                    -27273042329614L, -27273042329620L, -27273042329615L, -27273042329619L, -27273042329606L, -27273042329620L
                }, 0L, 0L, PathFillMode.Normal, true, true)
            };
            return new ShapeBuilder(new NamedValues.NamedValue[0], rules, new Links3.LinkEntry[0], ShapeBuilder.EmptyStyles, segments, null, null);
        }
    }
}
