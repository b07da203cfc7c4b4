/*
 * Reads one sheet's note records from a binary record stream and applies them to that sheet's
 * notes. RunScript loops over compact-int record ids until 629, then skips one more byte. Record
 * 632 appends an author name, 635 picks the current note and may set its author, 637 fills that
 * note's text, and every other id is skipped by its length. The authors list is created once in
 * the constructor and kept across calls, so author indexes resolve against every name this runner
 * has read.
 */
using System;
using System.Collections;
using apc;
using App.Protocol;
using App.Serialization;
using Config2;
using Excel.Comments.Model;
using Geometry3;
using Metadata7;
using PackageLoading;
using Records9;
using Spreadsheet3;

namespace ScriptEngine {
  internal class ScriptRunner
        {
            private PackageLoader loader;
            private Workbook2 workbook;
            private HeaderRegistry headers;
            private ByteReader reader;
            private int recordType;
            private byte[] buffer;
            private int length;
            private ArrayList authors;
            private Book book;
            private Sheet sheet;

            internal ScriptRunner(PackageLoader packageLoader)
            {
                loader = packageLoader;
                workbook = packageLoader.Host;
                headers = packageLoader.State;
                authors = new ArrayList();
            }

            internal void RunScript(Book target, ByteReader byteReader)
            {
                // With flag 18140 off, nothing is read and the reader stays where it was.
                if (!FeatureFlags.atbg(18140)) return;
                reader = byteReader;
                book = target;
                sheet = target.mxd;
                Note note = null;

                recordType = reader.ReadCompactInt();
                while (recordType != 629)
                {
                    switch (recordType)
                    {
                        case 635:
                            buffer = loader.ReadLengthPrefixedBytes(reader);
                            // Payload layout: the author index as an int at offset 0, then the
                            // cell extent from offset 4.
                            int authorIndex = BitConverter.ToInt32(buffer, 0);
                            Extent extent = RecordSerializer.ReadRect(buffer,
                                                               4);
                            // The note at the extent's starting row and column becomes the current
                            // note for the 637 records that follow.
                            int noteIndex = sheet.Drawings().FindOrAdd(
                                extent.RowStart, extent.ColumnStart);
                            note = sheet.Drawings().Item(noteIndex);
                            // The author is set only for an index inside the names read so far, so
                            // the matching 632 record must come earlier. Example: with two
                            // authors, index 1 sets the second name and index 2 leaves the author
                            // unchanged.
                            if (authorIndex < authors.Count && authorIndex >= 0)
                                note.SetAuthor((string)authors[authorIndex]);
                            break;
                        default:
                            length = reader.Read7BitEncodedInt();
                            reader.Skip(length);
                            break;

                        case 637:
                            buffer = loader.ReadLengthPrefixedBytes(reader);
                            // Text goes into the note from the latest 635 record; note is null
                            // until one has been read.
                            RecordSerializer.ReadSegmentTable(workbook.Worksheets(), headers.GetIndexes(),
                                        note.TextData(), buffer, 0);
                            break;
                        case 632:
                            buffer = loader.ReadLengthPrefixedBytes(reader);
                            string s = RecordSerializer.ReadStringAt(buffer, 0);
                            authors.Add(s);
                            break;
                    }
                    recordType = reader.ReadCompactInt();
                }

                // Consumes the byte after the 629 end id.
                reader.Skip(1);
            }
        }

    
}
