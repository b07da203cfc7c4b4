/*
 * Serializes a series definition into packet 176: the owning document's ranges, field counts,
 * flags and two strings. The constructor calls Write at once, and Write uses WriteRange for the
 * first 8 bytes. The payload is sized as 44 fixed bytes plus the encoded size of both strings.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace App.Charts2
{
	internal class ChartRecord : Network.Packets.PacketBase
	{
		private cav.SeriesDefinition series;

		internal ChartRecord(cav.SeriesDefinition definition)
		{
			SetPacketId(176);
			series = definition;
			Write();
		}

		/// <summary>
		/// Writes row start, row end, column start and column end as four 16-bit values and reports
		/// 8 bytes used. A column end above 255 is stored as 255. When the flag check returns true,
		/// only that 255 is written.
		/// </summary>
		internal int WriteRange(byte[] buffer, int offset, Geometry3.Extent range)
		{
			bool skipped = Config2.FeatureFlags.atbg(17164);
			if (!skipped)
			{
				Array.Copy(BitConverter.GetBytes((ushort)range.RowStart), 0, buffer, offset, 2);
				Array.Copy(BitConverter.GetBytes((ushort)range.RowEnd), 0, buffer, offset + 2, 2);
				Array.Copy(BitConverter.GetBytes((ushort)range.ColumnStart), 0, buffer, offset + 4, 2);
			}
			if (!skipped && range.ColumnEnd <= 255)
			{
				Array.Copy(BitConverter.GetBytes((ushort)range.ColumnEnd), 0, buffer, offset + 6, 2);
			}
			else
			{
				Array.Copy(BitConverter.GetBytes((ushort)255), 0, buffer, offset + 6, 2);
			}
			return 8;
		}

		internal void Write()
		{
			if (Config2.FeatureFlags.atbg(17168))
			{
				// Bytes 0 to 43 hold the fixed fields in order: range, start cell, cache index,
				// axis, five field counts, two counts, Flags, AutoFormatIndex and the two string
				// lengths. The strings follow from byte 44.
				int stringSize = App.Spreadsheet.WorkbookUtilities.GetStringRecordSize(series.oqp);
				stringSize += App.Spreadsheet.WorkbookUtilities.GetStringRecordSize(series.oqq);
				SetPayloadLength((short)(44 + stringSize));
				Payload = new byte[(int)GetPayloadLength()];
				int offset = 0;
				Designer.ProjectDocument document = series.Owner;
				WriteRange(Payload, 0, document.Bounds());
				offset = 0 + 8;
				Geometry3.Extent range = document.PrimaryRange();
				int firstDataRow = range.RowEnd + 1;
				if (series.DataFields.Count() != 0 && series.ColumnFields.Count() != 0 && series.RowFields.Count() == 0)
				{
					firstDataRow = range.RowEnd + 1;
				}
				Array.Copy(BitConverter.GetBytes((ushort)document.ogq), 0, Payload, offset, 2);
				Array.Copy(BitConverter.GetBytes((ushort)firstDataRow), 0, Payload, offset + 2, 2);
				Array.Copy(BitConverter.GetBytes((ushort)range.ColumnStart), 0, Payload, offset + 4, 2);
				offset += 6;
				if (document.Model != null)
				{
					// Without a model, these two bytes stay zero.
					Array.Copy(BitConverter.GetBytes((short)document.Model.GetCacheIndex()), 0, Payload, offset, 2);
				}
				Array.Copy(BitConverter.GetBytes((short)0), 0, Payload, offset + 2, 2);
				offset += 4;
				// With fewer than two DataFields entries, the axis code is 1 and the position is 0xFFFF.
				if (series.DataFields.Count() < 2)
				{
					Array.Copy(BitConverter.GetBytes((short)1), 0, Payload, offset, 2);
					Array.Copy(BitConverter.GetBytes((ushort)65535), 0, Payload, offset + 2, 2);
				}
				else
				{
					global::Sessions.TreeItem item = document.Item();
					int position = item.ImageIndex();
					// The axis code is 1 for rows and 2 for columns; for any other kind it stays 0
					// from the zeroed buffer.
					switch (item.Kind)
					{
					case Axes2.AxisKind.Row:
						Array.Copy(BitConverter.GetBytes((short)1), 0, Payload, offset, 2);
						// The last item's index is sent as 0xFFFF, so with 4 rows a position of 3
						// becomes -1 while a position of 2 is kept.
						position = ((position != document.Rows().Count() - 1) ? position : (-1));
						break;
					case Axes2.AxisKind.Column:
						Array.Copy(BitConverter.GetBytes((short)2), 0, Payload, offset, 2);
						position = ((position != document.Columns().Count() - 1) ? position : (-1));
						break;
					}
					if (position == -1)
					{
						Array.Copy(BitConverter.GetBytes((ushort)65535), 0, Payload, offset + 2, 2);
					}
					else
					{
						Array.Copy(BitConverter.GetBytes((ushort)position), 0, Payload, offset + 2, 2);
					}
				}
				offset += 4;
				int count = series.Fields.Count();
				Array.Copy(BitConverter.GetBytes((short)count), 0, Payload, offset, 2);
				offset += 2;
				count = series.ColumnFields.Count();
				Array.Copy(BitConverter.GetBytes((short)count), 0, Payload, offset, 2);
				count = series.RowFields.Count();
				Array.Copy(BitConverter.GetBytes((short)count), 0, Payload, offset + 2, 2);
				count = series.PageFields.Count();
				Array.Copy(BitConverter.GetBytes((short)count), 0, Payload, offset + 4, 2);
				count = series.DataFields.Count();
				Array.Copy(BitConverter.GetBytes((short)count), 0, Payload, offset + 6, 2);
				offset += 8;
				int[] counts = new int[2]
				{
					document.SegmentCount(),
					document.LinkCount()
				};
				// A zero count is stored as 1, so both counts are at least 1.
				counts[0] = ((counts[0] != 0) ? counts[0] : 1);
				counts[1] = ((counts[1] != 0) ? counts[1] : 1);
				Array.Copy(BitConverter.GetBytes((short)counts[0]), 0, Payload, offset, 2);
				Array.Copy(BitConverter.GetBytes((short)counts[1]), 0, Payload, offset + 2, 2);
				offset += 4;
				Array.Copy(BitConverter.GetBytes(series.Flags), 0, Payload, offset, 2);
				offset += 2;
				Array.Copy(BitConverter.GetBytes(series.AutoFormatIndex), 0, Payload, offset, 2);
				offset += 2;
				count = series.oqp.Length;
				Array.Copy(BitConverter.GetBytes((short)count), 0, Payload, offset, 2);
				offset += 2;
				count = series.oqq.Length;
				Array.Copy(BitConverter.GetBytes((short)count), 0, Payload, offset, 2);
				offset += 2;
				// Each call returns the bytes it wrote, which moves offset past the first string
				// so the second follows directly.
				offset += aon.StringEncoder.WriteFlaggedString(Payload, offset, series.oqp);
				offset += aon.StringEncoder.WriteFlaggedString(Payload, offset, series.oqq);
			}
		}
	}
}
