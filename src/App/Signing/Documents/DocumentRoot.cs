/*
 * Builds one archive entry from a tree of output nodes. LoadDocument parses an XML entry from a
 * package archive into a RawNode child, and BuildTree mirrors the parsed elements and their
 * attributes as AttributeElement or NamedElement nodes. AddAtPath and AddWithIndex find a node by
 * a slash-separated path through FindNode, searching below that RawNode, and attach new nodes
 * there. Write opens a new entry named after this root, lets each child fill the shared
 * context.Output, and then writes the collected text. LoadDocument must run first, because both
 * path methods cast Children[0] to RawNode.
 */
using System;
using System.Collections;
using System.Xml;
using App.Signing.Elements;
using App.Signing.Named;
using App.Signing.Nodes;
using App.Signing.Output;
using App.Signing.Pairs;
using App.Signing.Raw;

namespace App.Signing.Documents
{
    internal class DocumentRoot : OutputNode
    {
        internal DocumentRoot(string name)
        {
            Name = name;
        }

        /// <summary>
        /// The root adds no text of its own and produces output only through Write.
        /// </summary>
        internal override void Render(ref string output)
        {
        }

        internal override void Write(OutputContext context)
        {
            // The new entry is stamped with the current local time before any content goes into
            // it.
            ld.ArchiveEntry entry = context.Writer.PutNextEntry(Name);
            entry.SetModified(DateTime.Now);
            // Clearing the shared buffer keeps text from an earlier entry out of this one.
            context.Output = "";
            foreach (OutputNode child in Children)
            {
                child.Write(context);
            }
            // The whole buffered text goes out in a single call after every child has run, so
            // nothing reaches the entry before this point.
            context.WriteText(context.Output);
        }

        internal void LoadDocument(Settings4.PackageArchive archive, string path)
        {
            XmlDocument xmlDocument = new XmlDocument();
            // With a null resolver, the loader does not fetch external resources such as DTDs that
            // the document references.
            xmlDocument.XmlResolver = null;
            ld.ArchiveEntry entry = archive.GetEntry(path);
            // A missing entry leaves the root with no children, so the path methods, which index
            // Children[0], must not be called afterwards.
            if (entry == null)
                return;
            RawNode rawNode = new RawNode();
            // The document is loaded before the RawNode is attached, so a failed load leaves the
            // root unchanged.
            xmlDocument.Load(archive.OpenEntry(entry));
            AddChild(rawNode);
            BuildTree(xmlDocument, rawNode);
        }

        /// <summary>
        /// The path list is reversed, so its last item names the top level. For "a/b/c" the list is
        /// ["c","b","a"]: the first child named "a" matches, "a" is removed, and the search goes on
        /// below it with ["c","b"]. The list is consumed along the way, must hold at least one
        /// name, and the first match at each level wins. The result is null as soon as one segment
        /// finds no match.
        /// </summary>
        internal OutputNode FindNode(OutputNode parent, ArrayList path)
        {
            foreach (OutputNode child in parent.Children)
            {
                if (child.Name == (string)path[path.Count - 1])
                {
                    if (path.Count >= 2)
                    {
                        path.RemoveAt(path.Count - 1);
                        return FindNode(child, path);
                    }
                    return child;
                }
            }
            return null;
        }

        internal void AddAtPath(string path, OutputNode node)
        {
            // When atbg(13732) is false, the node is silently not added.
            if (Config2.FeatureFlags.atbg(13732))
            {
                // RemoveEmptyEntries drops leading, trailing and doubled slashes, so "/a//b/"
                // gives "a" and "b".
                string[] array = path.Split(new char[]
                {
                    '/'
                }, StringSplitOptions.RemoveEmptyEntries);
                ArrayList arrayList = new ArrayList();
                Array.Reverse(array);
                foreach (string value in array)
                {
                    arrayList.Add(value);
                }
                // The search starts below the RawNode, so the first segment must name the loaded
                // document's root element. If the path matches nothing, the node is discarded.
                OutputNode target = this.FindNode((RawNode)Children[0], arrayList);
                if (target != null)
                {
                    target.AddChild(node);
                }
            }
        }

        internal void BuildTree(XmlNode node, OutputNode parent)
        {
            // When atbg(13736) is true, the tree is not built at all.
            if (Config2.FeatureFlags.atbg(13736))
                return;
            foreach (XmlNode child in node.ChildNodes)
            {
                switch (child.NodeType)
                {
                    case XmlNodeType.Element:
                        {
                            OutputNode element = null;
                            // Elements whose OuterXml ends with the atbh(275522) string become
                            // AttributeElement, whose output skips children and closing text. All
                            // other elements become NamedElement. XmlElement.Value is null, so the
                            // NamedElement Prefix always ends up empty here.
                            if (child.OuterXml.EndsWith(Config2.FeatureFlags.atbh(275522)))
                            {
                                element = new AttributeElement(child.Name);
                                foreach (XmlAttribute xmlAttribute in child.Attributes)
                                {
                                    ((AttributeElement)element).Attributes.Add(new NameValuePair(xmlAttribute.Name, xmlAttribute.Value));
                                }
                            }
                            else
                            {
                                element = new NamedElement(child.Name, child.Value);
                                foreach (XmlAttribute xmlAttribute2 in child.Attributes)
                                {
                                    ((NamedElement)element).Attributes.Add(new NameValuePair(xmlAttribute2.Name, xmlAttribute2.Value));
                                }
                            }
                            parent.AddChild(element);
                            // Each child is added before recursing, so sibling order follows
                            // document order. Text, comment and other node types are not matched
                            // by the switch and are left out of the tree.
                            BuildTree(child, element);
                            break;
                        }
                    case XmlNodeType.Document:
                    case XmlNodeType.XmlDeclaration:
                        {
                            // A declaration occurs only at the top of the document, where the
                            // parent is the RawNode from LoadDocument. The declaration's text then
                            // replaces that node's default Content.
                            RawNode rawNode = (RawNode)parent;
                            rawNode.Content = child.OuterXml;
                            BuildTree(child, rawNode);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// The lookup is the same as in AddAtPath, but the flag is inverted: nothing is added when
        /// atbg(13740) is true. Before the node is added, every attribute with the matching name
        /// gets the 1-based position the node will take appended to its value. For example, a
        /// target with 2 children turns "x" into "x3".
        /// </summary>
        internal void AddWithIndex(string path, OutputNode node)
        {
            if (Config2.FeatureFlags.atbg(13740))
                return;
            string[] array = path.Split(new char[]
            {
                '/'
            }, StringSplitOptions.RemoveEmptyEntries);
            ArrayList arrayList = new ArrayList();
            Array.Reverse(array);
            foreach (string value in array)
            {
                arrayList.Add(value);
            }
            OutputNode target = this.FindNode((RawNode)Children[0], arrayList);
            if (target != null)
            {
                if (node is AttributeElement)
                {
                    AttributeElement attributeElement = (AttributeElement)node;
                    foreach (object obj in attributeElement.Attributes)
                    {
                        NameValuePair pair = (NameValuePair)obj;
                        if (pair.Name == Config2.FeatureFlags.atbh(275530))
                        {
                            // The position is computed before AddChild, so it equals the node's
                            // new index plus one.
                            pair.Value += target.Children.Count + 1;
                        }
                    }
                }
                else if (node is NamedElement)
                {
                    NamedElement namedElement = (NamedElement)node;
                    foreach (object obj2 in namedElement.Attributes)
                    {
                        NameValuePair pair2 = (NameValuePair)obj2;
                        if (pair2.Name == Config2.FeatureFlags.atbh(275538))
                        {
                            pair2.Value += target.Children.Count + 1;
                        }
                    }
                }
                target.AddChild(node);
            }
        }
    }
}
