/*
 * Stores byte-array records whose first two bytes are a group and a kind, laid out like the bytes
 * FrameWriter writes from byte 8 of an element. The Add*Record methods append three-record runs
 * ending in a kind-255 record, and the status methods find or create the group-0 kind-2 record.
 * GetRecord returns the stored arrays themselves, while CopyFrom duplicates them.
 */
using System;
using System.Collections;
using System.Text;
using System.Reflection;

namespace Records5
{
    [DefaultMember("Item")]
    class RecordList : CollectionBase
    {
        internal void AddBytes(byte[] record)
        {
            InnerList.Add(record);
        }

        public byte[] GetRecord(int index)
        {
            return (byte[])InnerList[index];
        }

        /// <summary>
        /// Appends three group-3 records: kind 0 with table.Row in bytes 2–5, overwriting the
        /// preset 1 at byte 2; kind 2 with 255 in bytes 8–11, 2 at byte 12 and the Timestamp as a
        /// double in bytes 14–21; and an eight-byte kind-255 closer.
        /// </summary>
        internal void AddStateRecord(Spreadsheet.DataTable2 table)
        {
            byte[] record = null;
            record = new byte[]
            {
                3,
                0,
                1,
                0,
                0,
                0,
                0,
                0
            };
            Array.Copy(BitConverter.GetBytes(table.Row), 0, record, 2, 4);
            InnerList.Add(record);
            record = new byte[24];
            record[0] = 3;
            record[1] = 2;
            record[8] = (record[9] = (record[10] = (record[11] = 255)));
            record[12] = 2;
            DateTime dateTime = table.Timestamp;
            Array.Copy(BitConverter.GetBytes(App.Spreadsheet3.SpreadsheetUtils.DateToDouble(dateTime, false)), 0, record, 14, 8);
            InnerList.Add(record);
            record = new byte[8];
            record[0] = 3;
            record[1] = 255;
            InnerList.Add(record);
        }

        /// <summary>
        /// Appends a group-0 kind-0 record holding Description, with its length at bytes 2–3 and
        /// 8–9 and the text from byte 10, then the default status record and a kind-255 closer.
        /// </summary>
        internal void AddStationRecord(Designer.ProjectDocument document)
        {
            byte[] record = null;
            string text = document.Description();
            int size = 10 + App.Spreadsheet.WorkbookUtilities.GetStringRecordSize(text);
            record = new byte[size];
            Array.Copy(BitConverter.GetBytes(checked((short)text.Length)), 0, record, 2, 2);
            Array.Copy(BitConverter.GetBytes(checked((short)text.Length)), 0, record, 8, 2);
            aon.StringEncoder.WriteString(record, 10, text);
            InnerList.Add(record);
            // Bytes 2–5 hold 1, 65, 0, 0, which read as the uint 16641 (1 + 65 × 256), the same
            // default GetStatusCode returns when no status record exists.
            record = new byte[]
            {
                0,
                2,
                1,
                65,
                0,
                0,
                0,
                0
            };
            InnerList.Add(record);
            record = new byte[8];
            record[1] = 255;
            InnerList.Add(record);
        }

        internal uint GetStatusCode()
        {
            foreach (byte[] record in InnerList)
            {
                if (record[0] == 0 && record[1] == 2)
                {
                    return BitConverter.ToUInt32(record, 2);
                }
            }
            return 16641U;
        }

        /// <summary>
        /// Overwrites the first group-0 kind-2 record in place. Without one, the new record goes
        /// before the last group-0 kind-255 record so that record stays the closer; with neither,
        /// the status record and a new closer are appended.
        /// </summary>
        internal void SetStatusCode(uint code)
        {
            int i = -1;
            byte[] record = null;
            for (int j = 0; j < InnerList.Count; j++)
            {
                record = (byte[])InnerList[j];
                if (record[0] == 0)
                {
                    if (record[1] == 2)
                    {
                        Array.Copy(BitConverter.GetBytes(code), 0, record, 2, 4);
                        return;
                    }
                    if (record[1] == 255)
                    {
                        i = j;
                    }
                }
            }
            record = new byte[]
            {
                0,
                2,
                1,
                65,
                0,
                0,
                0,
                0
            };
            Array.Copy(BitConverter.GetBytes(code), 0, record, 2, 4);
            if (i != -1)
            {
                InnerList.Insert(i, record);
            }
            else
            {
                InnerList.Add(record);
                record = new byte[8];
                record[1] = 255;
                InnerList.Add(record);
            }
        }

        /// <summary>
        /// Tests bit 8; the default 16641 has it set (16384 + 256 + 1), so a list with no status
        /// record reports pending.
        /// </summary>
        internal bool IsPending()
        {
            return (GetStatusCode() & 256U) != 0U;
        }

        internal void SetPending(bool pending)
        {
            if (pending)
            {
                SetStatusCode(GetStatusCode() | 256U);
                return;
            }
            // Clears only bit 8, since 4294967039 is ~256; on a list with no status record this
            // stores 16641 & ~256 = 16385 and appends a closer.
            SetStatusCode(GetStatusCode() & 4294967039U);
        }

        /// <summary>
        /// Copies each array, so in-place writes such as SetStatusCode on one list leave the other
        /// unchanged; copies go after any records already held.
        /// </summary>
        internal void CopyFrom(RecordList source)
        {
            for (int i = 0; i < source.Count; i++)
            {
                byte[] array = source.GetRecord(i);
                byte[] array2 = new byte[array.Length];
                Array.Copy(array, array2, array.Length);
                AddBytes(array2);
            }
        }
    }
}
