/*
 * Loads a workbook from a package archive. The constructor resets the workbook and clears its
 * sheets, and LoadFile and LoadStream both end in LoadPackage. LoadPackage runs the readers in a
 * fixed order, and all of them share one WorkbookData: it copies prefixed entries, applies the
 * layout from "agents.xml", reads the document with false, applies the settings from
 * "widgets.xml", and then reads the document again with true. The archive is closed at the end,
 * even when a step throws.
 */
using System.IO;
using System.Xml;
using App.Layout3;
using App.Settings2;
using Archives;
using Metadata7;
using Settings4;
using Spreadsheet.Model;
using XmlTools;

namespace App.Loading
{
	internal class ProjectLoader
	{
		private Workbook2 workbook;
		private PackageArchive archive;
		private WorkbookData data;

		internal ProjectLoader(Workbook2 book)
		{
			workbook = book;
			data = new WorkbookData(book);
			// The workbook is emptied when the loader is created, so each instance is meant for
			// one load into that workbook.
			book.Reset();
			book.GetSheets().Clear();
		}

        internal void LoadFile(string path)
        {
            FileStream fileStream = null;
            try
            {
                // FileShare.ReadWrite lets the file be opened for reading while another handle has
                // it open for writing.
                fileStream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                this.LoadStream(fileStream);
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
                
            }
        }
		internal void LoadStream(Stream stream)
		{
		    LoadPackage(PackageArchive.Open(stream));
		}
		internal void LoadPackage(PackageArchive package)
		{
			archive = package;
			// Set before any reader runs, so every reader that uses data can reach the package.
			data.Layout = package;

			try
			{
				ArchiveEntryCopier copier;
				copier = new ArchiveEntryCopier(package, workbook);
				copier.CopyPrefixedEntries();

				ApplyLayout();

				ReadDocument(false);
				// The settings look up sheets by id in the workbook's sheet list, which the
				// constructor emptied. They can only find sheets that an earlier step has added.
				ApplySettings();
				ReadDocument(true);
			}
			finally
			{
				// LoadPackage closes the package it is given, so a caller must not use it
				// afterwards.
				archive.Close();
			}
		}
		void ReadDocument(bool b1)
		{
			Documents2.DocumentReader2 documentReader;
			documentReader = new Documents2.DocumentReader2(workbook, data, b1);
			documentReader.LoadDocument(archive);
		}
		void ApplySettings()
		{
			SettingsReader settingsReader;
			settingsReader = new SettingsReader(data);
			settingsReader.ReadSettings(archive);
		}
		void ApplyLayout()
		{
			LayoutReader layoutReader;
			layoutReader = new LayoutReader(data);
			layoutReader.ReadLayout(archive);
		}

		/// <summary>
		/// Static so that each reader can open archive entries through the loader.
		/// </summary>
		internal static XmlTextReader OpenReader(PackageArchive archive, string file)
		{
		    return XmlHelper.OpenReader(archive, file);
		}
	}
}
