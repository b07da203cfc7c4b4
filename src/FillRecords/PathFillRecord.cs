/*
 * Reads two UInt32 values from the record, in order, into Int64 fields, and keeps the PathRenderer
 * it is given.
 */
using System;
using BinaryData;
using Processing;
using Rendering8;
using VertexData;

namespace FillRecords
{
    class PathFillRecord : ProcessorBase
    {
        private Int64 firstIndex;
        private Int64 secondIndex;
        private PathRenderer renderer;

        internal PathFillRecord(RecordReader reader, PathRenderer renderer)
        {
            this.firstIndex = reader.ReadUInt32();
            this.secondIndex = reader.ReadUInt32();
            this.renderer = renderer;
        }

        internal override void Process(VertexColor[] vertices)
        {
        }
    }
}
