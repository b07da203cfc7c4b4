/*
 * Output node that emits only an element's opening part: a leading string, Name, then each
 * attribute as name and value wrapped in fixed strings, then a closing string. Children are never
 * visited. Render appends to a caller's string and Write appends to the shared context.Output.
 * Each emits nothing when its own atbg flag is false.
 */
using System.Collections;
using App.Signing.Nodes;
using App.Signing.Output;
using App.Signing.Pairs;

namespace App.Signing.Elements
{
    internal class AttributeElement : OutputNode
    {
        /// <summary>
        /// The list holds NameValuePair items, and both emitters cast to that type. Attributes come
        /// out in insertion order, without sorting.
        /// </summary>
        internal ArrayList Attributes;

        /// <summary>
        /// The attribute list under the name the package signer uses.
        /// </summary>
        internal ArrayList afma
        {
            get { return Attributes; }
        }

        internal AttributeElement(string name)
        {
            Attributes = new ArrayList();
            Name = name;
        }

        internal override void Render(ref string output)
        {
            if (Config2.FeatureFlags.atbg(13716))
            {
                output = output + Config2.FeatureFlags.atbh(275362) + Name;
                // Values are inserted exactly as stored, including any position number that
                // AddWithIndex appended.
                foreach (object obj in Attributes)
                {
                    NameValuePair pair = (NameValuePair)obj;
                    output = string.Concat(new string[]
                    {
                        output,
                        Config2.FeatureFlags.atbh(275368),
                        pair.Name,
                        Config2.FeatureFlags.atbh(275374),
                        pair.Value,
                        Config2.FeatureFlags.atbh(275382)
                    });
                }
                output += Config2.FeatureFlags.atbh(275388);
            }
        }

        /// <summary>
        /// Write follows the same layout as Render but uses its own set of strings, so the two
        /// outputs need not match.
        /// </summary>
        internal override void Write(OutputContext context)
        {
            if (Config2.FeatureFlags.atbg(13720))
            {
                context.Output = context.Output + Config2.FeatureFlags.atbh(275396) + Name;
                foreach (object obj in Attributes)
                {
                    NameValuePair pair = (NameValuePair)obj;
                    context.Output = string.Concat(new string[]
                    {
                        context.Output,
                        Config2.FeatureFlags.atbh(275402),
                        pair.Name,
                        Config2.FeatureFlags.atbh(275408),
                        pair.Value,
                        Config2.FeatureFlags.atbh(275416)
                    });
                }
                context.Output += Config2.FeatureFlags.atbh(275422);
            }
        }
    }
}
