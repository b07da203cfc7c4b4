/*
 * Builds a 36-byte payload for a note: the given id in bytes 0-3, then from offset 4 a rectangle
 * whose start and end column and row are all the note's own cell, so it covers exactly one cell.
 */
namespace RectPayloads
{
    using Excel.Comments.Model;
    using System;

    internal class RectanglePayloadWriter : bpa.PacketBase
    {
      internal RectanglePayloadWriter(int id, Note note)
      {
        Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
        this.lht = 0x27b;
        this.lhs = new byte[0x24];
        Geometry3.Extent quad = default(Geometry3.Extent);
        quad.ColumnStart = note.Column();
        quad.ColumnEnd = note.Column();
        quad.RowStart = note.Row();
        quad.RowEnd = note.Row();

        Array.Copy(BitConverter.GetBytes(id), 0, this.lhs, 0, 4);
        Records9.RecordSerializer.WriteRect(quad, this.lhs, 4);
      }
    }
}
