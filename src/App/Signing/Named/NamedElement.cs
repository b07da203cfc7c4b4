/*
 * Output node for a complete element: an opening part with Name and attributes, then each child's
 * output in order, then a closing part built from Prefix, a string, Name and another string.
 * Render appends into a caller's string and recurses through children's Render. Write appends into
 * the shared OutputContext.Output, so children write into the same buffer before this element
 * closes. Render runs only when atbg(13724) is true, while Write runs only when atbg(13728) is
 * false.
 */
using System.Collections;
using App.Signing.Nodes;
using App.Signing.Output;
using App.Signing.Pairs;

namespace App.Signing.Named
{
    internal class NamedElement : OutputNode
    {
        /// <summary>
        /// Prefix is written just before the closing part and is never null after construction.
        /// </summary>
        public string Prefix;

        internal ArrayList Attributes;

        internal NamedElement(string name, string prefix)
        {
            Attributes = new ArrayList();
            Name = name;
            // Both callers that are shown pass either null (XmlElement.Value from BuildTree) or ""
            // (ApplyTransform), and both give an empty Prefix.
            if (prefix == null || prefix.Length == 0)
            {
                Prefix = "";
                return;
            }
            Prefix = prefix;
        }

        internal override void Render(ref string output)
        {
            if (Config2.FeatureFlags.atbg(13724))
            {
                output = output + Config2.FeatureFlags.atbh(275430) + Name;
                foreach (object obj in Attributes)
                {
                    NameValuePair pair = (NameValuePair)obj;
                    output = string.Concat(new string[]
                    {
                        output,
                        Config2.FeatureFlags.atbh(275436),
                        pair.Name,
                        Config2.FeatureFlags.atbh(275442),
                        pair.Value,
                        Config2.FeatureFlags.atbh(275450)
                    });
                }
                output += Config2.FeatureFlags.atbh(275456);
                // Children render between the opening and closing parts, so nesting in the output
                // follows the tree.
                foreach (OutputNode child in Children)
                {
                    child.Render(ref output);
                }
                output = string.Concat(new string[]
                {
                    output,
                    Prefix,
                    Config2.FeatureFlags.atbh(275462),
                    Name,
                    Config2.FeatureFlags.atbh(275470)
                });
            }
        }

        internal override void Write(OutputContext context)
        {
            // This flag check is the reverse of the one in Render.
            if (Config2.FeatureFlags.atbg(13728))
                return;
            context.Output = context.Output + Config2.FeatureFlags.atbh(275476) + Name;
            foreach (object obj in Attributes)
            {
                NameValuePair pair = (NameValuePair)obj;
                // OutputContext is a class, so current points to the same object, and assigning
                // current.Output updates context.Output.
                OutputContext current = context;
                current.Output = string.Concat(new string[]
                {
                    current.Output,
                    Config2.FeatureFlags.atbh(275482),
                    pair.Name,
                    Config2.FeatureFlags.atbh(275488),
                    pair.Value,
                    Config2.FeatureFlags.atbh(275496)
                });
            }
            context.Output += Config2.FeatureFlags.atbh(275502);
            foreach (OutputNode child in Children)
            {
                // Each child appends to the same buffer, so its text lands before this element's
                // closing part.
                child.Write(context);
            }
            context.Output = string.Concat(new string[]
            {
                context.Output,
                Prefix,
                Config2.FeatureFlags.atbh(275508),
                Name,
                Config2.FeatureFlags.atbh(275516)
            });
        }
    }
}
