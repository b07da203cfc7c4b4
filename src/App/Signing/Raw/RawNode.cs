/*
 * Holds a literal text chunk that is emitted ahead of its children. DocumentRoot uses one as the
 * container of a loaded document and stores the XML declaration in it.
 */
using App.Signing.Nodes;
using App.Signing.Output;

namespace App.Signing.Raw
{
    internal class RawNode : OutputNode
    {
        internal string Content;

        internal RawNode(string content)
        {
            Content = content;
        }

        internal RawNode()
        {
            Content = Config2.FeatureFlags.atbh(275282);
        }

        internal override void Write(OutputContext context)
        {
            // Write replaces the buffer instead of appending to it, so any earlier text is
            // dropped. Render, by contrast, appends.
            context.Output = Content;
            foreach (OutputNode child in Children)
            {
                child.Write(context);
            }
        }

        internal override void Render(ref string output)
        {
            output += Content;
            foreach (OutputNode child in Children)
            {
                child.Render(ref output);
            }
        }
    }
}
