/*
 * Creates an empty archive entry named Name, stamps it with the current time and closes it at
 * once, then lets the children write. Render adds nothing.
 */
using System;
using App.Signing.Nodes;
using App.Signing.Output;

namespace App.Signing.Timestamps
{
    internal class TimestampNode : OutputNode
    {
        internal TimestampNode(string name)
        {
            Name = name;
        }

        internal override void Render(ref string output)
        {
        }

        internal override void Write(OutputContext context)
        {
            ld.ArchiveEntry entry = context.Writer.PutNextEntry(Name);
            entry.SetModified(DateTime.Now);
            // The entry is closed before the children run, so it always stays empty.
            context.Writer.CloseEntry();
            foreach (OutputNode child in Children)
            {
                child.Write(context);
            }
        }
    }
}
