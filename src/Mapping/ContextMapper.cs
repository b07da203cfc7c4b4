namespace Mapping
{
    internal class ContextMapper : bpa.PacketBase
    {
        /// <summary>
        /// The record (343) that opens a table of the binary workbook format, the reverse of
        /// App.Packets2.PacketReader.ReadTableHeader: the area at 0, then ints at 16 (the table
        /// type), 20 (the id), 24 (header rows) and 28 (totals rows), the flag byte at 32 (1
        /// totals row shown, 2 filter buttons shown, 8 published, 16 pending), the six kept values
        /// at 36 to 56 and the kind at 60, then the style name, the name and the comment.
        /// </summary>
        internal ContextMapper(Owners.ActionKey key)
        {
            this.lht = 343;
            string style = key.GetStyleName();
            string name = key.GetName();
            string comment = key.GetComment();
            this.lhs = new byte[64 + StringSize(style) + StringSize(name) + StringSize(comment)];
            Records9.RecordSerializer.WriteRect(this.BuildExtent(key), this.lhs, 0);
            object listKind = key.GetListKind();
            System.Array.Copy(System.BitConverter.GetBytes(listKind != null ? (int)listKind : 0), 0, this.lhs, 16, 4);
            System.Array.Copy(System.BitConverter.GetBytes(key.GetId()), 0, this.lhs, 20, 4);
            System.Array.Copy(System.BitConverter.GetBytes(key.GetHeaderRowCount()), 0, this.lhs, 24, 4);
            System.Array.Copy(System.BitConverter.GetBytes(key.GetTotalsRowCount()), 0, this.lhs, 28, 4);
            byte flags = 0;
            if (key.IsTotalsRowShown())
            {
                flags |= 1;
            }
            if (key.IsAutoFilterShown())
            {
                flags |= 2;
            }
            if (key.IsPublished())
            {
                flags |= 8;
            }
            if (key.IsPending())
            {
                flags |= 0x10;
            }
            this.lhs[32] = flags;
            for (int i = 0; i < 6; i++)
            {
                System.Array.Copy(System.BitConverter.GetBytes(key.wah[i]), 0, this.lhs, 36 + i * 4, 4);
            }
            System.Array.Copy(System.BitConverter.GetBytes(key.GetKind()), 0, this.lhs, 60, 4);
            int offset = 64;
            Records9.RecordSerializer.WritePrefixedString(this.lhs, ref offset, style);
            Records9.RecordSerializer.WritePrefixedString(this.lhs, ref offset, name);
            Records9.RecordSerializer.WritePrefixedString(this.lhs, ref offset, comment);
        }

        private static int StringSize(string text)
        {
            return 4 + (text == null ? 0 : text.Length * 2);
        }

        private Geometry3.Extent BuildExtent(Owners.ActionKey key)
        {
            // Rows come from FirstRow()/LastRow() and columns from FirstColumn()/LastColumn() of the key.
            Geometry3.Extent result = new Geometry3.Extent();
            result.RowStart = key.FirstRow();
            result.ColumnStart = key.FirstColumn();
            result.RowEnd = key.LastRow();
            result.ColumnEnd = key.LastColumn();
            return result;
        }
    }
}
