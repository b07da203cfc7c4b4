/*
 * Wraps a Note as a comment-kind drawing object in an ItemList and can copy both drawing state and
 * note content from another handler.
 */
namespace Zones
{
    using bwf;
    using bwq;
    using Excel.Comments.Model;
    using Display2;
    using gl;
    using Shapes2;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComVisible(true)]
    public class ZoneHandler : DrawingObject
    {
        private Note note;

        internal ZoneHandler(ItemList list, Note note) : base(list, ItemKind.Comment, list)
        {
            this.note = note;
            base.ktj = new TextContent(this);
        }

        internal Note GetZoneHostInternal() => this.note;

        public Note ZoneHost() => 
            this.note;

        internal void MergeFrom(ZoneHandler other, DisplayState state)
        {
            // The base drawing state is copied before the note content, and this handler keeps its
            // own Note instance.
            this.CopyBaseFrom(other, state);
            this.note.CopyFrom(other.note);
        }
    }
}
