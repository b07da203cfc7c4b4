using Frames;

namespace RasterRecording {
    // This class represents a data stream.
    internal class RasterRecorder : StreamObject {
        /// <summary>
        /// A stream object whose only difference is its ONLY_ARGS record kind.
        /// </summary>
        internal RasterRecorder(adq.IDocumentContext serializer)
            : base(serializer, false)
        {
        }
        // Returns the kind of the record
        internal override bxa.RecordKind GetRecordKind() => bxa.RecordKind.ONLY_ARGS;
    }
}
