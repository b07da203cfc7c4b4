/*
 * Document node that gathers string entries and a resource cache, then writes itself as one
 * object: a dictionary with the entry count, the entries in the order added, and a nested
 * dictionary from the cache, followed by the cache's own objects.
 */
using System;
using Pdf.Resources;

namespace App.Pdf.ColorTables
{
    class ColorTableObject : awn.NodeBase
    {
        private ResourceCache resources;
        private box.StringListWriter entries;
        internal ColorTableObject(adq.IDocumentContext source)
            : base(source)
        {
            entries = new box.StringListWriter();
            resources = new ResourceCache(source);
        }
        internal void AddEntry(string entry)
        {
            entries.Add(entry);

        }
        public override void WriteObject(aqw.ContentWriter writer)
        {
            writer.BeginObject(this);

            writer.BeginDictionary();
            writer.WriteNameValue("<NumberColorsInfo>", " #564");
            writer.WriteNameInteger("<NumberColors>", entries.Count);
            writer.WriteRaw(" #576");
            entries.WriteStrings(writer);
            writer.WriteRaw(" #586");
            writer.BeginDictionary();
            resources.WriteResourceDictionaries(writer);
            writer.EndDictionary();
            writer.EndDictionary();
            writer.EndObject();
            // Written after EndObject so the resource objects follow as separate objects rather
            // than inside this one.
            resources.WriteResourceObjects(writer);
        }
        /// <summary>
        /// Returns the same cache that WriteObject writes, so resources added through it before
        /// writing are included.
        /// </summary>
        public ResourceCache GetDataObject()
        {
            return resources;
        }
    }
}
