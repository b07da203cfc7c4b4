/*
 * ExportToStream keeps the target stream and runs Export, which calls Prepare and then a fixed
 * sequence of writers, each opening new entries in output and streaming XML or raw bytes into
 * them. The fields are shared state: Prepare fills siteBuilder, archive and output, and every
 * later writer reads them, so no writer can run before Prepare. Entry names come from
 * Config2.FeatureFlags.atbh lookups, some joined with item numbers or names. Per-item work loops
 * over siteBuilder.items, and each item writes its own group of parts. The project container in
 * kdy.mhc is opened in Prepare and closed in ExportToStream's finally block.
 */
using hn = Codes3;
using bap = Errors2;
namespace Export10
{
    using System;
    using System.Collections;
    using System.IO;
    using System.Text;

    /// <summary>
    /// Writes a workbook as a compressed package of XML parts, images and entries copied from the
    /// project archive. Almost every step is switched on or off through Config2.FeatureFlags.atbg.
    /// </summary>
    internal class PackageExporter
    {
      /// <summary>
      /// Source workbook; when it has a kdy project, that project supplies the archive and the
      /// files copied into the package.
      /// </summary>
      private agw.Workbook2 workbook;
      /// <summary>
      /// Target stream, set by ExportToStream and wrapped by output in Prepare.
      /// </summary>
      private Stream outputStream;
      /// <summary>
      /// Compressing entry writer over outputStream; every part goes through PutNextEntry followed
      /// by writes to this same object.
      /// </summary>
      private kq.WriteOptions output;
      /// <summary>
      /// Built in Prepare from the workbook and archive; holds the items and placeholders, and
      /// collects the entries and file extensions that writers register with it.
      /// </summary>
      private Web.Build.SiteBuilder siteBuilder;
      /// <summary>
      /// Passed to the SiteBuilder constructor; the initializer value is always replaced by the
      /// constructor argument.
      /// </summary>
      private bool includeAll = true;
      /// <summary>
      /// Project archive that the copy methods scan; null when the workbook has no kdy project.
      /// </summary>
      private Settings4.PackageArchive archive;

      /// <summary>
      /// Only stores the arguments; the stream arrives later through ExportToStream.
      /// </summary>
      internal PackageExporter(agw.Workbook2 workbook, bool includeAll)
      {
        fs.Bootstrap.SLV0fFIsptsZtjvFft17();
        this.workbook = workbook;
        this.includeAll = includeAll;
      }

      /// <summary>
      /// The finally block closes the project container even when Export throws part-way through.
      /// </summary>
      internal void ExportToStream(Stream stream)
      {
        this.outputStream = stream;
        try
        {
          this.Export();
        }
        finally
        {
          // Both kdy and mhc are checked, so a workbook without a project, or with a project but
          // no container, has nothing to close.
          if ((this.workbook.kdy != null) && (this.workbook.kdy.mhc != null))
          {
            this.workbook.kdy.mhc.Close();
          }
        }
      }

      /// <summary>
      /// Prepare must run first because it creates siteBuilder, archive and output, which every
      /// later step uses. output.Finish is called only after every entry has been written.
      /// </summary>
      private void Export()
      {
        // When atbg(0x4534) is false nothing is written at all, not even Finish, so the stream
        // receives no bytes.
        if (!Config2.FeatureFlags.atbg(0x4534))
        {
          return;
        }
        this.Prepare();
        this.CopyTemplateEntries();
        // The index is written this early, so its manifest sees the site builder as Prepare and
        // the template copy left it, not the entries that item writers register later.
        this.WriteIndex();
        this.WriteDetails();
        this.WriteSummary();
        this.WriteFieldList();
        this.WriteStringTable();
        // WriteLinks takes output as a parameter while the other writers read the field; here both
        // are the same object.
        this.WriteLinks(this.output);
        string path = Config2.FeatureFlags.atbh(0x5FEB2);
        // The workbook-part and member writers receive this exporter and the site builder and
        // write into output under the names looked up just before.
        bov.WorkbookPartWriter moduleWriter = new bov.WorkbookPartWriter(this, this.siteBuilder);
        moduleWriter.Write(path, this.output);
        string fileName = Config2.FeatureFlags.atbh(0x5FED4);
        MemberWriting.MemberWriter memberWriter = new MemberWriting.MemberWriter(this, this.siteBuilder);
        memberWriter.Save(fileName, this.output);
        // The module body part is written only when SharedStringTable.method_2 returns non-zero.
        if (this.workbook.Worksheets().SharedStringTable.GetHeader() != 0)
        {
          string str3 = Config2.FeatureFlags.atbh(0x5FEF2);
          ModuleBodies.ModuleBodyWriter bodyWriter = new ModuleBodies.ModuleBodyWriter(this, this.workbook);
          bodyWriter.Save(str3, this.output);
        }
        this.WriteReport();
        this.WritePlaceholders();
        this.WriteItems();
        this.WriteSource();
        this.WriteProperties();
        this.output.Finish();
      }

      /// <summary>
      /// Copies the project's main file, then an entry whose name is built around that file's name,
      /// then, if FindFile finds it, a build file saved under its stored path.
      /// </summary>
      private void CopyProjectFiles()
      {
        string fileName = this.workbook.kdy.mhf;
        this.CopyEntry(fileName, Config2.FeatureFlags.atbh(0x5FF1E));
        this.CopyEntry(Config2.FeatureFlags.atbh(0x5FF44) + Path.GetFileName(fileName) + Config2.FeatureFlags.atbh(0x5FF5A), Config2.FeatureFlags.atbh(0x5FF68));
        lk.BuildFile buildFile = this.workbook.kdy.FindFile(Config2.FeatureFlags.atbh(0x5FFA4));
        if (buildFile != null)
        {
          string saveAs = buildFile.alcy;
          // A stored path such as "/a/b" is saved as "a/b"; other paths are used unchanged.
          if (saveAs[0] == '/')
          {
            saveAs = saveAs.Substring(1);
          }
          this.CopyEntry(saveAs, saveAs);
        }
      }

      /// <summary>
      /// When the project has a main file, the project files are copied instead. Otherwise the
      /// whole stream from GetStream is stored as a single entry.
      /// </summary>
      private void WriteSource()
      {
        // Skipped when atbg(0x4538) is true or the workbook has no storage.
        if (Config2.FeatureFlags.atbg(0x4538))
        {
          return;
        }
        if (!this.workbook.HasStorage())
        {
          return;
        }
        if ((this.workbook.kdy != null) && (this.workbook.kdy.mhf != null))
        {
          this.CopyProjectFiles();
          return;
        }
        Stream sourceStream = this.workbook.Worksheets().GetStream();
        // The buffer is sized from the stream's Length, cast to int, and filled by a single Read
        // call.
        int length = (int) sourceStream.Length;
        byte[] buffer = new byte[length];
        sourceStream.Read(buffer, 0, length);
        // The source stream is closed before the entry is opened, so only the buffered copy
        // reaches output.
        sourceStream.Close();
        string path = Config2.FeatureFlags.atbh(0x60002);
        ld.ArchiveEntry entry = this.output.PutNextEntry(path);
        // Each entry is stamped with the local time at which it is written.
        entry.SetModified(DateTime.Now);
        this.output.Write(buffer, 0, buffer.Length);
        this.output.Flush();
      }

      /// <summary>
      /// Copies fixed groups of entries from the project archive. The groups behind GetSettings().method_7
      /// and HasPackageParts are optional. Nothing is copied without a project, because Prepare sets archive
      /// only from kdy.
      /// </summary>
      private void CopyTemplateEntries()
      {
        if (Config2.FeatureFlags.atbg(0x453C))
        {
          return;
        }
        if (this.workbook.kdy == null)
        {
          return;
        }
        // The groups are copied in this fixed order, and each call scans the whole archive, so the
        // output holds entries in group order and in archive order within each group.
        this.CopyEntriesWithPrefix(Config2.FeatureFlags.atbh(0x60028));
        this.CopyEntriesWithPrefix(Config2.FeatureFlags.atbh(0x60044));
        this.CopyEntriesWithPrefix(Config2.FeatureFlags.atbh(0x6006E));
        this.CopyEntriesWithPrefix(Config2.FeatureFlags.atbh(0x60086));
        if (this.workbook.GetSettings().KeepsSourceParts())
        {
          this.CopyEntriesWithPrefix(Config2.FeatureFlags.atbh(0x600A6));
        }
        this.CopyEntriesWithPrefix(Config2.FeatureFlags.atbh(0x600C4));
        if (this.workbook.HasPackageParts())
        {
          this.CopyEntriesWithPrefix(Config2.FeatureFlags.atbh(0x600EC));
        }
        this.CopyEntriesWithPrefix(Config2.FeatureFlags.atbh(0x6010E));
        this.CopyEntriesWithPrefix(Config2.FeatureFlags.atbh(0x60126));
        this.CopyEntriesWithPrefix(Config2.FeatureFlags.atbh(0x6014A));
        this.CopyEntry(Config2.FeatureFlags.atbh(0x60164), Config2.FeatureFlags.atbh(0x6018C));
        this.CopyEntry(Config2.FeatureFlags.atbh(0x601B4), Config2.FeatureFlags.atbh(0x601E6));
        this.CopyEntriesWithPrefix(Config2.FeatureFlags.atbh(0x60218));
        // Extra entries and linked files come last, after all the fixed groups.
        this.CopyExtraEntries();
        this.CopyLinkedFiles();
      }

      /// <summary>
      /// Copies archive entries under one prefix under their own names, except those whose file
      /// name (the part after the last directory separator) ContainsFile reports as already listed
      /// in the project.
      /// </summary>
      private void CopyExtraEntries()
      {
        string str = Config2.FeatureFlags.atbh(0x60238);
        IEnumerator enumerator = this.archive.GetEnumerator();
        while (enumerator.MoveNext())
        {
          ld.ArchiveEntry current = (ld.ArchiveEntry) enumerator.Current;
          if (current.GetName().StartsWith(str) && !this.workbook.kdy.ContainsFile(Path.GetFileName(current.GetName())))
          {
            this.CopyArchiveEntry(current, current.GetName());
          }
        }
      }

      /// <summary>
      /// For each project file record whose target akrx does not start with a fixed prefix, copies
      /// akrw to akrx, then copies the companion entries whose names InsertSuffixBeforeExtension
      /// derives from both names.
      /// </summary>
      private void CopyLinkedFiles()
      {
        if (Config2.FeatureFlags.atbg(0x4540))
        {
          return;
        }
        if ((this.workbook.kdy != null) && (this.workbook.kdy.mhn.Count != 0))
        {
          System.Collections.ArrayList mhn = this.workbook.kdy.mhn;
          for (int i = 0; i < mhn.Count; i++)
          {
            qr.FileRecord link = (qr.FileRecord) mhn[i];
            if (!link.akrx.StartsWith(Config2.FeatureFlags.atbh(0x60256)))
            {
              this.CopyEntry(link.akrw, link.akrx);
              string str2 = Converters2.EnumTextMapper.InsertSuffixBeforeExtension(link.akrw);
              string str3 = Converters2.EnumTextMapper.InsertSuffixBeforeExtension(link.akrx);
              this.CopyLinkedItems(str2, str3);
            }
          }
        }
      }

      /// <summary>
      /// Acts only when FindEntry finds the source entry; -1 means it is absent. The list goes to kdy.AddLinks
      /// before being written under targetName, and the reader is closed before the writer opens.
      /// </summary>
      private void CopyLinkedItems(string sourceName, string targetName)
      {
        if (this.archive.FindEntry(sourceName, true) != -1)
        {
          System.Xml.XmlTextReader reader = App.Project.ProjectBuilder.OpenXml(this.archive, sourceName);
          System.Collections.ArrayList itemXml = btw.HeaderWriter.ReadEntries(reader);
          reader.Close();
          this.workbook.kdy.AddLinks(itemXml);
          System.Xml.XmlTextWriter writer = CreateXmlWriter(targetName, this.output);
          dq.ListXmlWriter.WriteEntries(writer, itemXml);
          writer.Flush();
        }
      }

      /// <summary>
      /// Only links with a non-blank ScriptPath and kind const_3, undefined or const_4 count, and
      /// num numbers just those; for example, if links 0 and 2 qualify, their parts are numbered 1
      /// and 2 with no gap.
      /// </summary>
      private void WriteLinks(kq.WriteOptions options)
      {
        if (Config2.FeatureFlags.atbg(0x4544))
        {
          return;
        }
        bme.EntryList2 niData = this.workbook.Worksheets().ExternalLinks();
        int num = 0;
        for (int i = 0; i < niData.Count; i++)
        {
          Links2.LinkTarget item = niData.GetLink(i);
          string num3 = item.ScriptPath;
          if (((num3 != null) && (num3.Trim().Length != 0)) && (((item.Kind == bvo.NameScope.const_3) || (item.Kind == bvo.NameScope.undefined)) || (item.Kind == bvo.NameScope.const_4)))
          {
            num++;
            string str2 = Config2.FeatureFlags.atbh(0x6026C) + num + Config2.FeatureFlags.atbh(0x602AA);
            string str3 = Config2.FeatureFlags.atbh(0x602B6) + num + Config2.FeatureFlags.atbh(0x60300);
            // Only undefined and const_4 links also get a typed record part; const_3 links get
            // only the external link part below.
            if ((item.Kind == bvo.NameScope.undefined) || (item.Kind == bvo.NameScope.const_4))
            {
              // Undefined links use the full path with one substring replaced; const_4 links
              // instead use the second part from SplitPathParts and a different url string.
              string pk = item.FullPath;
              pk = pk.Replace(Config2.FeatureFlags.atbh(0x60316), Config2.FeatureFlags.atbh(0x6031C));
              string url = Config2.FeatureFlags.atbh(0x60326);
              if (item.Kind == bvo.NameScope.const_4)
              {
                string str5;
                string str6;
                item.SplitPathParts(out str5, out str6);
                pk = str6;
                url = Config2.FeatureFlags.atbh(0x603D2);
              }
              // A null or empty path skips only the typed record, not the link part written below.
              if ((pk != null) && (pk != ""))
              {
                this.WriteTypedRecord(str3, url, pk, Config2.FeatureFlags.atbh(0x60470));
              }
            }
            akt.ExternalLinkWriter linkWriter = new akt.ExternalLinkWriter(this, item);
            linkWriter.WritePart(str2, options);
          }
        }
      }

      private void WriteStringTable()
      {
        // No entry name is passed here; StringTableWriter receives only the site builder and
        // output.
        zd.StringTableWriter tableWriter = new zd.StringTableWriter(this.siteBuilder);
        tableWriter.WriteTo(this.output);
      }

      /// <summary>
      /// Runs only when atbg(0x4548) is true and the chart store has akob. It writes the chart XML,
      /// then its list entries when there are any, then each image, registering each image's
      /// MimeType with the site builder.
      /// </summary>
      private void WriteCharts(Reporting.Export.ReportExporter exporter)
      {
        if (!Config2.FeatureFlags.atbg(0x4548))
        {
          return;
        }
        if (exporter.ChartStore.akob != null)
        {
          string fileName = Config2.FeatureFlags.atbh(0x60484) + exporter.ChartStore.akoc;
          Export13.XmlExporter xmlExporter = new Export13.XmlExporter(exporter);
          xmlExporter.Export(this.output, fileName);
          string str2 = Config2.FeatureFlags.atbh(0x604A0);
          // fileName is reused for the list part's name, built from the same akoc.
          fileName = str2 + exporter.ChartStore.akoc + Config2.FeatureFlags.atbh(0x604C8);
          if (exporter.ChartStore.akod.Count > 0)
          {
            System.Xml.XmlTextWriter writer = CreateXmlWriter(fileName, this.output);
            dq.ListXmlWriter.WriteEntries(writer, exporter.ChartStore.akod);
            writer.Flush();
          }
          int count = exporter.ChartStore.Images.Count;
          if (count != 0)
          {
            for (int i = 0; i < count; i++)
            {
              ImageCache.CachedImage image = (ImageCache.CachedImage) exporter.ChartStore.Images[i];
              this.WriteImage(image);
              this.siteBuilder.AddFileForExtension(image.MimeType);
            }
          }
        }
      }

      /// <summary>
      /// Names the entry from a fixed prefix plus MimeType and writes the whole Data array in one
      /// call.
      /// </summary>
      private void WriteImage(ImageCache.CachedImage image)
      {
        string str = Config2.FeatureFlags.atbh(0x604D6) + image.MimeType;
        ld.ArchiveEntry entry = this.output.PutNextEntry(str);
        entry.SetModified(DateTime.Now);
        this.output.Write(image.Data, 0, image.Data.Length);
        this.output.Flush();
      }

      private void WriteItems()
      {
        // Items are written in siteBuilder order; Prepare has already rejected an empty list.
        for (int i = 0; i < this.siteBuilder.items.Count; i++)
        {
          Reporting.Export.ReportExporter exporter = (Reporting.Export.ReportExporter) this.siteBuilder.items[i];
          this.WriteItem(exporter);
        }
      }

      /// <summary>
      /// Writes the kind-specific part first (assembly for const_1, content for const_2, none for
      /// other kinds), then the same sequence of shared parts for every item.
      /// </summary>
      private void WriteItem(Reporting.Export.ReportExporter exporter)
      {
        if (exporter.akes.Kind() == agc.ChunkKind.const_1)
        {
          this.WriteAssembly(exporter);
        }
        else if (exporter.akes.Kind() == agc.ChunkKind.const_2)
        {
          this.WriteContent(exporter);
        }
        this.WriteEntries(exporter);
        this.WriteRecords(exporter);
        this.WriteItemDocument(exporter);
        this.WriteCharts(exporter);
        this.WriteLayouts(exporter);
        this.WriteImageCollection(exporter);
        this.WriteAccessors(exporter);
      }

      /// <summary>
      /// Runs only when atbg(0x454C) is true. For each key and name pair in akfo, it finds the
      /// matching connection settings in akez and names the part from their Location minus its
      /// first two characters, so "./a.xml" yields a name ending in "a.xml".
      /// </summary>
      private void WriteAccessors(Reporting.Export.ReportExporter exporter)
      {
        if (!Config2.FeatureFlags.atbg(0x454C))
        {
          return;
        }
        if (exporter.akfo.Count != 0)
        {
          IDictionaryEnumerator enumerator = exporter.akfo.GetEnumerator();
          while (enumerator.MoveNext())
          {
            Owners.ActionKey doy = (Owners.ActionKey) enumerator.Key;
            string str = (string) enumerator.Value;
            App.Data.ConnectionSettings header = btw.HeaderWriter.FindEntry(exporter.akez, str);
            string fileName = Config2.FeatureFlags.atbh(0x604EC) + header.Location.Substring(2);
            AccessorWriting.AccessorWriter accessorWriter = new AccessorWriting.AccessorWriter(this, doy);
            accessorWriter.Save(fileName, this.output);
            // Each accessor part is also registered with the site builder under a prefixed name.
            this.siteBuilder.AddEntry(Config2.FeatureFlags.atbh(0x604F4) + fileName, Config2.FeatureFlags.atbh(0x604FA));
          }
        }
      }

      /// <summary>
      /// Unlike most steps here, this one runs when atbg(0x4550) is false, and only if the
      /// collector exists and akod has entries.
      /// </summary>
      private void WriteImageCollection(Reporting.Export.ReportExporter exporter)
      {
        if (!Config2.FeatureFlags.atbg(0x4550))
        {
          if ((exporter.akfe != null) && ((exporter.akfe.akod != null) && (exporter.akfe.akod.Count != 0)))
          {
            Imaging7.ImageCollector collector = exporter.akfe;
            string path = Config2.FeatureFlags.atbh(0x6053A) + collector.akoc;
            System.Xml.XmlTextWriter xmlWriter = CreateXmlWriter(path, this.output);
            Export3.XmlExporter xmlExporter = new Export3.XmlExporter(exporter);
            xmlExporter.WriteDocument(xmlWriter);
            xmlWriter.Flush();
            if ((collector.akod != null) && (collector.akod.Count > 0))
            {
              string str3 = Config2.FeatureFlags.atbh(0x60556) + collector.akoc + Config2.FeatureFlags.atbh(0x6057E);
              xmlWriter = CreateXmlWriter(str3, this.output);
              dq.ListXmlWriter.WriteEntries(xmlWriter, collector.akod);
              xmlWriter.Flush();
            }
          }
        }
      }

      /// <summary>
      /// Runs only when atbg(0x4554) is true. For each registry in akff.aknk it writes a layout
      /// part numbered by algl, then its images, then its entry list and source part when present.
      /// </summary>
      private void WriteLayouts(Reporting.Export.ReportExporter exporter)
      {
        if (Config2.FeatureFlags.atbg(0x4554))
        {
          for (int i = 0; i < exporter.akff.aknk.Count; i++)
          {
            Imaging3.ImageRegistry registry = (Imaging3.ImageRegistry) exporter.akff.aknk[i];
            string path = Config2.FeatureFlags.atbh(0x6058C) + Converters2.EnumTextMapper.FormatInt(registry.algl) + Config2.FeatureFlags.atbh(0x605AE);
            System.Xml.XmlTextWriter xmlWriter = CreateXmlWriter(path, this.output);
            DesignerXml.LayoutXmlWriter layoutWriter = new DesignerXml.LayoutXmlWriter(registry);
            layoutWriter.WriteDocument(xmlWriter);
            xmlWriter.Flush();
            this.WriteLayoutImages(registry);
            if (registry.algn.Count != 0)
            {
              this.WriteLayoutEntries(registry);
            }
            if (registry.Source != null)
            {
              this.WriteLayoutSource(registry);
            }
          }
        }
      }

      private void WriteLayoutImages(Imaging3.ImageRegistry registry)
      {
        int count = registry.Images.Count;
        if (count != 0)
        {
          for (int i = 0; i < count; i++)
          {
            ImageCache.CachedImage image = (ImageCache.CachedImage) registry.Images[i];
            this.WriteImage(image);
            this.siteBuilder.AddFileForExtension(image.MimeType);
          }
        }
      }

      /// <summary>
      /// Names the list part with the same algl number as its layout part.
      /// </summary>
      private void WriteLayoutEntries(Imaging3.ImageRegistry registry)
      {
        int algl = registry.algl;
        string path = Config2.FeatureFlags.atbh(0x605BA) + Converters2.EnumTextMapper.FormatInt(algl) + Config2.FeatureFlags.atbh(0x605E8);
        System.Xml.XmlTextWriter xmlWriter = CreateXmlWriter(path, this.output);
        dq.ListXmlWriter.WriteEntries(xmlWriter, registry.algn);
        xmlWriter.Flush();
      }

      /// <summary>
      /// Skipped when atbg(0x4558) is true. Otherwise it writes the source item document, then the
      /// aknh list when it is not empty, then registers the document with the site builder.
      /// </summary>
      private void WriteLayoutSource(Imaging3.ImageRegistry registry)
      {
        if (Config2.FeatureFlags.atbg(0x4558))
        {
          return;
        }
        string path = Config2.FeatureFlags.atbh(0x605FE) + registry.Source.akng;
        System.Xml.XmlTextWriter xmlWriter = CreateXmlWriter(path, this.output);
        Exports.ItemXmlWriter itemWriter = new Exports.ItemXmlWriter(registry.Source);
        itemWriter.WriteDocument(xmlWriter);
        xmlWriter.Flush();
        System.Collections.ArrayList aknh = registry.Source.aknh;
        if ((aknh != null) && (aknh.Count > 0))
        {
          string str2 = Config2.FeatureFlags.atbh(0x6061A) + registry.Source.akng + Config2.FeatureFlags.atbh(0x60642);
          xmlWriter = CreateXmlWriter(str2, this.output);
          dq.ListXmlWriter.WriteEntries(xmlWriter, aknh);
          xmlWriter.Flush();
        }
        // Registration comes after both parts are written and uses the document path, not the list
        // path.
        this.siteBuilder.AddEntry(Config2.FeatureFlags.atbh(0x60650) + path, Config2.FeatureFlags.atbh(0x60656));
      }

      /// <summary>
      /// Runs when atbg(0x455C) is false and akff.aknf is set; the list name str2 is built up front
      /// but used only when aknh has entries.
      /// </summary>
      private void WriteItemDocument(Reporting.Export.ReportExporter exporter)
      {
        if (!Config2.FeatureFlags.atbg(0x455C) && (exporter.akff.aknf != null))
        {
          string path = Config2.FeatureFlags.atbh(0x606E8) + exporter.akff.akng;
          string str2 = Config2.FeatureFlags.atbh(0x60704) + exporter.akff.akng + Config2.FeatureFlags.atbh(0x6072C);
          System.Xml.XmlTextWriter xmlWriter = CreateXmlWriter(path, this.output);
          Exports.ItemXmlWriter itemWriter = new Exports.ItemXmlWriter(exporter.akff);
          itemWriter.WriteDocument(xmlWriter);
          xmlWriter.Flush();
          if ((exporter.akff.aknh != null) && (exporter.akff.aknh.Count > 0))
          {
            xmlWriter = CreateXmlWriter(str2, this.output);
            dq.ListXmlWriter.WriteEntries(xmlWriter, exporter.akff.aknh);
            xmlWriter.Flush();
          }
        }
      }

      /// <summary>
      /// Only items whose HasPages is true get a record part, named from akey.
      /// </summary>
      private void WriteRecords(Reporting.Export.ReportExporter exporter)
      {
        if (exporter.HasPages())
        {
          string path = Config2.FeatureFlags.atbh(0x6073A) + exporter.akey;
          RecordWriting2.RecordWriter recordWriter = new RecordWriting2.RecordWriter(this, exporter);
          recordWriter.WriteDocument(path, this.output);
        }
      }

      /// <summary>
      /// A null or empty akez writes nothing; items of kind const_2 use a different name pattern
      /// for the same list.
      /// </summary>
      private void WriteEntries(Reporting.Export.ReportExporter exporter)
      {
        if ((exporter.akez != null) && (exporter.akez.Count != 0))
        {
          string path = Config2.FeatureFlags.atbh(0x60744) + exporter.akev + Config2.FeatureFlags.atbh(0x6077A);
          if (exporter.akes.Kind() == agc.ChunkKind.const_2)
          {
            path = Config2.FeatureFlags.atbh(0x60790) + exporter.akev + Config2.FeatureFlags.atbh(0x607C8);
          }
          System.Xml.XmlTextWriter xmlWriter = CreateXmlWriter(path, this.output);
          dq.ListXmlWriter.WriteEntries(xmlWriter, exporter.akez);
          xmlWriter.Flush();
        }
      }

      /// <summary>
      /// Builds the part name by placing akev between two fixed strings and hands the item to
      /// ContentWriter.
      /// </summary>
      private void WriteContent(Reporting.Export.ReportExporter exporter)
      {
        string filename = Config2.FeatureFlags.atbh(0x607DE) + exporter.akev + Config2.FeatureFlags.atbh(0x6080A);
        Writers2.ContentWriter contentWriter = new Writers2.ContentWriter(this, this.siteBuilder);
        contentWriter.WritePackage(exporter, filename, this.output);
      }

      /// <summary>
      /// Builds the part name around akev in the same way and hands the item to AssemblyWriter with
      /// this exporter as owner.
      /// </summary>
      private void WriteAssembly(Reporting.Export.ReportExporter exporter)
      {
        string filename = Config2.FeatureFlags.atbh(0x60816) + exporter.akev + Config2.FeatureFlags.atbh(0x60840);
        AssemblyWriting.AssemblyWriter assemblyWriter = new AssemblyWriting.AssemblyWriter(this, this.siteBuilder);
        assemblyWriter.SaveWithOwner(exporter, filename, this.output);
      }

      /// <summary>
      /// The part is created even when placeholders holds no entries.
      /// </summary>
      private void WritePlaceholders()
      {
        string path = Config2.FeatureFlags.atbh(0x6084C);
        System.Xml.XmlTextWriter writer = CreateXmlWriter(path, this.output);
        dq.ListXmlWriter.WriteEntries(writer, this.siteBuilder.placeholders);
        writer.Flush();
      }

      /// <summary>
      /// After the report part, a project copies one archive entry, whose name is built from its
      /// main file name, under a fixed name; without a project only the report is written.
      /// </summary>
      private void WriteReport()
      {
        string fileName = Config2.FeatureFlags.atbh(0x60884);
        System.Xml.XmlTextWriter xmlWriter = CreateXmlWriter(fileName, this.output);
        Reporting3.ReportDocumentWriter reportWriter = new Reporting3.ReportDocumentWriter(this.siteBuilder);
        reportWriter.WriteReport(xmlWriter);
        xmlWriter.Flush();
        if (this.workbook.kdy != null)
        {
          string str2 = Config2.FeatureFlags.atbh(0x608AE) + Path.GetFileName(this.workbook.kdy.MainFileName) + Config2.FeatureFlags.atbh(0x608D0);
          string saveAs = Config2.FeatureFlags.atbh(0x608DE);
          this.CopyEntry(str2, saveAs);
        }
      }

      /// <summary>
      /// Written only when the site builder reports resources.
      /// </summary>
      private void WriteFieldList()
      {
        if (this.siteBuilder.HasResources())
        {
          string path = Config2.FeatureFlags.atbh(0x6091E);
          System.Xml.XmlTextWriter xmlWriter = CreateXmlWriter(path, this.output);
          Fields.FieldListWriter fieldWriter = new Fields.FieldListWriter(this.siteBuilder);
          fieldWriter.WriteFieldList(xmlWriter);
          xmlWriter.Flush();
        }
      }

      private void WriteSummary()
      {
        string path = Config2.FeatureFlags.atbh(0x60948);
        System.Xml.XmlTextWriter xmlWriter = CreateXmlWriter(path, this.output);
        Summary.SummaryXmlWriter summaryWriter = new Summary.SummaryXmlWriter(this.siteBuilder);
        summaryWriter.WriteSummary(xmlWriter);
        xmlWriter.Flush();
      }

      private void WriteDetails()
      {
        string path = Config2.FeatureFlags.atbh(0x6096C);
        System.Xml.XmlTextWriter xmlWriter = CreateXmlWriter(path, this.output);
        Details.DetailXmlWriter detailWriter = new Details.DetailXmlWriter(this.siteBuilder);
        detailWriter.WriteDetails(xmlWriter);
        xmlWriter.Flush();
      }

      private void WriteIndex()
      {
        string path = Config2.FeatureFlags.atbh(0x60992);
        System.Xml.XmlTextWriter xmlWriter = CreateXmlWriter(path, this.output);
        dq.ListXmlWriter.WriteManifest(this.siteBuilder, xmlWriter);
        xmlWriter.Flush();
      }

      private void WriteProperties()
      {
        System.Xml.XmlTextWriter writer = CreateXmlWriter(Config2.FeatureFlags.atbh(0x609AC), this.output);
        Properties.PropertyListWriter propertyWriter = new Properties.PropertyListWriter(this.siteBuilder);
        propertyWriter.WriteProperties(writer);
        writer.Flush();
      }

      /// <summary>
      /// Each matching entry keeps its own archive name in the output.
      /// </summary>
      private void CopyEntriesWithPrefix(string prefix)
      {
        this.CopyEntries(prefix, prefix, true);
      }

      /// <summary>
      /// Copies every archive entry named exactly name, saving it as saveAs.
      /// </summary>
      private void CopyEntry(string name, string saveAs)
      {
        this.CopyEntries(name, saveAs, false);
      }

      /// <summary>
      /// Scans every archive entry. In prefix mode each match is copied under its own name;
      /// otherwise exact matches are copied under saveAs. When atbg(0x4560) is true nothing is
      /// copied, which also turns off CopyEntry and CopyEntriesWithPrefix.
      /// </summary>
      private void CopyEntries(string name, string saveAs, bool byPrefix)
      {
        if (Config2.FeatureFlags.atbg(0x4560))
        {
          return;
        }
        IEnumerator enumerator = this.archive.GetEnumerator();
        while (enumerator.MoveNext())
        {
          ld.ArchiveEntry current = (ld.ArchiveEntry) enumerator.Current;
          if ((!byPrefix && (current.GetName() != name)) || (byPrefix && !current.GetName().StartsWith(name)))
          {
            continue;
          }
          if (byPrefix)
          {
            saveAs = current.GetName();
          }
          ld.ArchiveEntry entry = this.output.PutNextEntry(saveAs);
          entry.SetModified(DateTime.Now);
          byte[] buffer = new byte[0x400];
          int count = 0;
          Stream sourceStream = this.archive.OpenEntry(current);
          // Reads 1024-byte chunks until Read returns 0, so the last Write call has a count of 0.
          do
          {
            count = sourceStream.Read(buffer, 0, buffer.Length);
            this.output.Write(buffer, 0, count);
          }
          while (count > 0);
          this.output.Flush();
        }
      }

      /// <summary>
      /// The same chunked copy as CopyEntries, but for one known entry and with no atbg check.
      /// </summary>
      private void CopyArchiveEntry(ld.ArchiveEntry source, string saveAs)
      {
        ld.ArchiveEntry entry = this.output.PutNextEntry(saveAs);
        entry.SetModified(DateTime.Now);
        byte[] buffer = new byte[0x400];
        int count = 0;
        Stream sourceStream = this.archive.OpenEntry(source);
        do
        {
          count = sourceStream.Read(buffer, 0, buffer.Length);
          this.output.Write(buffer, 0, count);
        }
        while (count > 0);
        this.output.Flush();
      }

      /// <summary>
      /// PrepareSheets and PrepareForExport run before the site builder is built. archive stays null when there
      /// is no project. A workbook with no items is rejected before output is created.
      /// </summary>
      private void Prepare()
      {
        // When atbg(0x4564) is false nothing is prepared, and siteBuilder, archive and output keep
        // their current values.
        if (!Config2.FeatureFlags.atbg(0x4564))
        {
          PrepareSheets(this.workbook.Worksheets());
          this.workbook.Worksheets().PrepareForExport();
          if (this.workbook.kdy != null)
          {
            this.workbook.kdy.mhc.Open();
            this.archive = this.workbook.kdy.mhc.Document;
          }
          this.siteBuilder = new Web.Build.SiteBuilder(this.workbook, this.archive, this.includeAll, false);
          if (this.siteBuilder.items.Count == 0)
          {
            throw new bap.FormulaException(hn.ErrorCode.const_6, Config2.FeatureFlags.atbh(0x609D6));
          }
          this.output = new kq.WriteOptions(this.outputStream);
          this.output.SetLevel(cbx.CompressionLevel.const_9);
        }
      }

      /// <summary>
      /// Opens a new entry and returns an indented UTF-8 writer over output. Callers Flush before
      /// the next entry opens, so buffered XML lands in the right entry.
      /// </summary>
      private static System.Xml.XmlTextWriter CreateXmlWriter(string name, kq.WriteOptions options)
      {
        ld.ArchiveEntry entry = options.PutNextEntry(name);
        entry.SetModified(DateTime.Now);
        System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(options, Encoding.UTF8);
        writer.Formatting = System.Xml.Formatting.Indented;
        return writer;
      }

      /// <summary>
      /// Writes a single ConnectionSettings, built from a fixed first argument plus url, path and
      /// kind, as a one-entry list part under name.
      /// </summary>
      internal void WriteTypedRecord(string name, string url, string path, string kind)
      {
        System.Collections.ArrayList itemXml = new System.Collections.ArrayList();
        App.Data.ConnectionSettings settings = new App.Data.ConnectionSettings(Config2.FeatureFlags.atbh(0x60A72), url, path, kind);
        itemXml.Add(settings);
        System.Xml.XmlTextWriter writer = CreateXmlWriter(name, this.output);
        dq.ListXmlWriter.WriteEntries(writer, itemXml);
        writer.Flush();
      }

      /// <summary>
      /// Rewinds stream to position 0 before copying so a freshly filled stream is read from its
      /// start; unlike the other copy helpers it does not call Flush on options.
      /// </summary>
      internal static void WriteMemoryStream(string name, MemoryStream stream, kq.WriteOptions options)
      {
        ld.ArchiveEntry entry = options.PutNextEntry(name);
        entry.SetModified(DateTime.Now);
        stream.Position = 0L;
        byte[] buffer = new byte[0x400];
        int count = 0;
        do
        {
          count = stream.Read(buffer, 0, buffer.Length);
          options.Write(buffer, 0, count);
        }
        while (count > 0);
      }

      /// <summary>
      /// Runs only when the licence status is 0. It clears bits 9 and 10 on every sheet, then
      /// builds a summary on the sheet at index GetActiveSheetIndex().
      /// </summary>
      private static void PrepareSheets(afe.Workbook2 book)
      {
        if (Licensing.LicenseLoader.GetStatus() != 0)
        {
          return;
        }
        for (int i = 0; i < book.Count; i++)
        {
          book.GetSheet(i).SetBits9And10(false);
        }
        Spreadsheet3.Sheet pages = book.GetSheet(book.GetActiveSheetIndex());
        App.Spreadsheet.WorkbookUtilities.BuildSummarySheet(pages);
      }
    }
}
