/*
 * A record node whose body is the stored code string, written raw between the object's begin and
 * end markers.
 */
using awn;

namespace TextRecords {
    internal class TextCommand : NodeBase {
        private string code;
        internal TextCommand(adq.IDocumentContext writerMediator, string code) : base(writerMediator) {
            this.code = code;
        }
        public override void WriteContent(aqw.ContentWriter serializer)
        {
            serializer.BeginObject(this);
            serializer.WriteRaw(code);
            serializer.EndObject();
        }
    }
}
