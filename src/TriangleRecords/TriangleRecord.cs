/*
 * Reads three UInt32 indices into a vertex list. Process draws the triangle they name as a solid
 * filled shape in the renderer's current group, using the context transform.
 */
using System;
using BinaryData;
using Processing;
using Rendering8;
using VertexData;
using System.Drawing;
using xe;
using Config2;

namespace TriangleRecords
{
    class TriangleRecord : ProcessorBase
    {
        private Int64 firstIndex;
        private Int64 secondIndex;
        private Int64 thirdIndex;
        private PathRenderer renderer;

        internal TriangleRecord(RecordReader reader, PathRenderer renderer)
        {
            this.firstIndex = reader.ReadUInt32();
            this.secondIndex = reader.ReadUInt32();
            this.thirdIndex = reader.ReadUInt32();
            this.renderer = renderer;
        }

        internal override void Process(VertexColor[] vertices)
        {
            // When FeatureFlags.atbg(13836) is false, nothing is drawn.
            if (FeatureFlags.atbg(13836))
            {
                // A triangle with any index past the end of vertices is skipped. UInt32 values
                // widened to Int64 cannot be negative, so no lower check is needed.
                if (firstIndex >= vertices.Length || secondIndex >= vertices.Length || thirdIndex >= vertices.Length)
                    return;

                var p1 = new PointF(vertices[firstIndex].PositionX, vertices[firstIndex].PositionY);
                var p2 = new PointF(vertices[secondIndex].PositionX, vertices[secondIndex].PositionY);
                var p3 = new PointF(vertices[thirdIndex].PositionX, vertices[thirdIndex].PositionY);
                BoundedShape shape = BoundedShape.CreateTriangle(p1, p2, p3);

                // The fill uses only the first vertex's color, forced to full alpha, and no pen is
                // set.
                Color color = Color.FromArgb(255, vertices[firstIndex].ColorValue);
                shape.SetBrush(new SolidBrush(color));
                shape.SetTransform(renderer.Context.Transform);
                renderer.CurrentGroup.AddChild(shape);
            }
        }
    }
}
