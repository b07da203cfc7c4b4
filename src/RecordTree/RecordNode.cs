/*
 * One node in a tree of records linked by parent, sibling and child references. AppendChild links
 * a new child after the current last one. WriteContent writes this node's dictionary with its name
 * string, references to its neighbors and a signed child count. It then writes each child in
 * sibling order, so one call on a top node writes the whole subtree.
 */
using awn;
using awf;
using Config2;

namespace RecordTree {
    internal class RecordNode : NodeBase {
        internal string level1Name;
        internal int imageHandling;
        internal ElementAttributes text;
        internal RecordNode parent;
        internal RecordNode previous;
        internal RecordNode next;
        internal RecordNode firstChild;
        internal RecordNode lastChild;
        internal bool OutlineAfterShowText;

        internal RecordNode(adq.IDocumentContext writerMediator, string level1Name, int imageHandling, ElementAttributes text, bool outlineAfterShowText) : base(writerMediator) {
            this.level1Name = level1Name;
            this.imageHandling = imageHandling;
            this.text = text;
            OutlineAfterShowText = outlineAfterShowText;
        }
        public override void WriteContent(aqw.ContentWriter serializer)
        {
            if (FeatureFlags.IsEnabled(22880))
            {
                serializer.BeginObject(this);
                serializer.BeginDictionary();
                serializer.WriteNameUnicodeValue(FeatureFlags.GetString(571596), level1Name);
                // The parent reference is written without a check, so a node must have been added
                // through AppendChild before it is written.
                serializer.WriteNameValue(FeatureFlags.GetString(571612), parent.GetIndirectReference());
                if (previous != null)
                    serializer.WriteNameValue(FeatureFlags.GetString(571630), previous.GetIndirectReference());
                if (next != null)
                    serializer.WriteNameValue(FeatureFlags.GetString(571644), next.GetIndirectReference());
                if (firstChild != null)
                    serializer.WriteNameValue(FeatureFlags.GetString(571658), firstChild.GetIndirectReference());
                if (lastChild != null)
                    serializer.WriteNameValue(FeatureFlags.GetString(571674), lastChild.GetIndirectReference());
                // The count entry is written only when there are children.
                if (firstChild != null)
                {
                    int size = GetSignedChildCount();
                    serializer.WriteNameInteger(FeatureFlags.GetString(571688), size);
                }
                serializer.WriteRaw(FeatureFlags.GetString(571704));
                text.WriteTo(serializer);
                serializer.EndDictionary();
                serializer.EndObject();

                for (RecordNode child = firstChild; child != null; child = child.next)
                    child.WriteContent(serializer);
            }
            
        }

        internal void AppendChild(RecordNode child)
        {
            // The first child sets both ends of the list. Later children are chained after
            // lastChild by filling in its next link and the child's previous link.
            if (firstChild == null)
                firstChild = child;
            else
            {
                lastChild.next = child;
                child.previous = lastChild;
            }
            lastChild = child;
            child.parent = this;
        }

        /// <summary>
        /// Counts direct children only; three children give 3 when OutlineAfterShowText is set and
        /// -3 otherwise.
        /// </summary>
        private int GetSignedChildCount()
        {
            int numOfChars = 0;
            for (RecordNode temp = firstChild; temp != null; temp = temp.next)
                numOfChars++;
            if (OutlineAfterShowText)
                return numOfChars;
            return -numOfChars;
        }
    }
}
