/*
 * Rewrites one XML entry of a package archive. UpdateTemplate reads the named entry from the
 * exporter's resource archive into the document field. It sets a stored attribute value on
 * matching children of the root, then writes the document to the output archive under the same
 * entry name. The document field carries state between these three steps, so ApplyAttributeValue
 * and SaveTemplate only work after the load in UpdateTemplate.
 */
namespace App.Templates
{
    using System;
    using System.IO;
    using System.Xml;
    using App.Xml;
    using Codes3;
    using Config2;
    using Errors2;
    using kq;
    using ld;
    using global::Reporting.Export;
    using Settings4;

    internal class XmlTemplateEditor
    {
        private ReportExporter exporter;
        private XmlDocument document;
        private string attributeValue;

        internal XmlTemplateEditor(ReportExporter source, string value)
			: base()
        {
            this.exporter = source;
            this.attributeValue = value;
        }

        internal void UpdateTemplate(WriteOptions output, string entryName)
        {
            PackageArchive archive = this.exporter.akew.resources;
            ArchiveEntry entry = archive.GetEntry(entryName);
            Stream stream = archive.OpenEntry(entry);
            this.document = XmlHelper.LoadXmlFromStream(stream);
            // The entry stream is closed right after the load, before any editing or saving.
            stream.Close();
            this.ApplyAttributeValue();
            this.SaveTemplate(output, entryName);
        }

        private void ApplyAttributeValue()
        {
            // Only direct children of the root are checked, not deeper descendants.
            XmlNodeList childNodes = this.document.DocumentElement.ChildNodes;
            int count = childNodes.Count;
            for (int i = 0; i < count; i++)
            {
                object node = childNodes[i];
                // An element is changed only if its local name matches and the attribute already
                // exists; no attribute is added where it is missing.
                if (((node is XmlElement) && (((XmlElement) node).LocalName == FeatureFlags.atbh(0xa0590))) && (((XmlElement) node).GetAttributeNode(FeatureFlags.atbh(0xa05a4)) != null))
                {
                    ((XmlElement) node).GetAttributeNode(FeatureFlags.atbh(0xa05a4)).Value = this.attributeValue;
                }
            }
        }

        private void SaveTemplate(WriteOptions output, string entryName)
        {
            // Nothing is written to the output unless FeatureFlags.atbg(0x5dd8) returns true.
            if (FeatureFlags.atbg(0x5dd8))
            {
                MemoryStream stream = new MemoryStream();
                this.document.Save(stream);
                // A document of int.MaxValue bytes or more throws before any output entry is
                // created.
                if (stream.Length >= 0x7fffffff)
                {
                    throw new FormulaException(ErrorCode.InvalidOperation, FeatureFlags.atbh(0xa05ae));
                }
                ArchiveEntry entry = output.PutNextEntry(entryName);
                entry.SetModified(DateTime.Now);
                // Save leaves the position at the end, so the stream is rewound before copying.
                stream.Position = 0L;
                byte[] buffer = new byte[0x400];
                int bytesRead = 0;
                // Copies in 1024-byte chunks; the last Read returns 0 and a zero-length Write is
                // made before the loop ends.
                do
                {
                    bytesRead = stream.Read(buffer, 0, buffer.Length);
                    output.Write(buffer, 0, bytesRead);
                }
                while (bytesRead > 0);
                output.Flush();
            }
        }
    }
}
