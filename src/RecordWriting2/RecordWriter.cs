/*
 * Serializes a sheet's notes into an in-memory binary record stream and hands it to
 * PackageExporter for writing. WriteRecords frames everything between records 628 and 629. Inside
 * come a header block holding the first note's author, then a notes block. The notes block holds,
 * per note, a rectangle payload, an optional formula record for its text, and close record 636.
 * ScriptRunner.RunScript also reads records until it meets 629.
 */
using System.Collections;
using System.IO;
using bpa;
using Excel.Comments.Model;
using Export10;
using kq;
using RectPayloads;
using Reporting.Export;
using Reporting.Formulas;
using Reporting.Text;

namespace RecordWriting2 {
  
  internal class RecordWriter
        {
            private ReportExporter exporter;

            private MemoryStream stream;
            private PackageExporter packageExporter;
            /// <summary>
            /// Maps each author to the index of that author's first note. It is built once in the
            /// constructor.
            /// </summary>
            private Hashtable authorIndexes;
 
            internal RecordWriter(PackageExporter owner, ReportExporter reportExporter)
            {
                packageExporter = owner;
                exporter = reportExporter;
                stream = new MemoryStream();
                authorIndexes = new Hashtable();
                for (int i = 0; i < reportExporter.akes.Drawings().Count; i++)
                {
                    Note note = reportExporter.akes.Drawings().Item(i);
                    // Only the first note of each author is recorded. Example: authors A, B, A
                    // give A → 0 and B → 1.
                    if (authorIndexes[note.Author()] == null)
                        authorIndexes.Add(note.Author(), i);
                }
            }

            internal void WriteDocument(string path, WriteOptions options)
            {
                // The stream is closed and set to null afterwards, so each writer produces one
                // document.
                WriteRecords();
                PackageExporter.WriteMemoryStream(path, stream, options);
                stream.Close();
                stream = null;
            }

            internal void WriteRecords()
            {
                PacketBase start = new PacketBase(628);
                start.WriteTo(stream);

                WriteHeader();
                WriteNotes();

                PacketBase end = new PacketBase(629);
                end.WriteTo(stream);
            }

            private void WriteHeader()
            {
                PacketBase open = new PacketBase(630);
                open.WriteTo(stream);

                // Item(0) needs the sheet to have at least one note. Only that note's author is
                // written to the header.
                Note firstNote = exporter.akes.Drawings().Item(0);
                string author = firstNote.Author();
                TextRecord textRecord = new TextRecord(author);
                textRecord.WriteTo(stream);

                PacketBase close = new PacketBase(631);
                close.WriteTo(stream);
            }

            private void WriteNotes()
            {
                PacketBase open = new PacketBase(633);
                open.WriteTo(stream);

                for (int i = 0; i < exporter.akes.Drawings().Count; i++)
                {
                    Note note = exporter.akes.Drawings().Item(i);
                    WriteNote(note);
                }

                PacketBase close = new PacketBase(634);
                close.WriteTo(stream);
            }

            private void WriteNote(Note note)
            {
                RectanglePayloadWriter payload = new RectanglePayloadWriter(0, note);
                payload.WriteTo(stream);

                // The note's text is written as a formula record only when it is not null. Close
                // record 636 follows either way.
                if (note.TextData().GetText() != null)
                {
                    FormulaRecord dotResourceDetail = new FormulaRecord();
                    dotResourceDetail.WriteFormula(note.TextData(),
                                          exporter.aket);
                    dotResourceDetail.WriteTo(stream);
                }

                PacketBase close = new PacketBase(636);
                close.WriteTo(stream);
            }
        }

    
}
