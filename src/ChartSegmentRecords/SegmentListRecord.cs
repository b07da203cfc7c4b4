using System;
using System.Collections;

namespace ChartSegmentRecords
{
	/// <summary>
	/// Defines and generates the record listing the segments of a text and
	/// the format index used by each segment.
	/// </summary>
	internal class SegmentListRecord : Network.Packets.PacketBase
	{
		/// <summary>
		/// The body is created only in BuildSegmentRecord.
		/// </summary>
		internal SegmentListRecord()
		{
			SetPacketId(4176);
		}

		/// <summary>
		/// Fills the record from the given segment settings.
		/// </summary>
		/// <param name="numRowsInGrid">
		/// The total length covered by the segments.
		/// </param>
		/// <param name="defaultHeaderHeight">
		/// The index used where no segment setting applies.
		/// </param>
		/// <param name="userSettings">
		/// The segment settings.
		/// </param>
		/// <returns>
		/// -1 if the record was filled, otherwise the single index 
		/// that applies to the whole length.
		/// </returns>
		internal int BuildSegmentRecord(int numRowsInGrid, int defaultHeaderHeight, ArrayList userSettings)
		{
			// Settings are walked in sorted order. prevRow is the first position not yet covered
			// by an emitted segment.
			userSettings.Sort(new PriorityOrdering.PriorityComparer());
		
			ArrayList rows = new ArrayList();
 
			userSettings.Sort(new PriorityOrdering.PriorityComparer());
			int prevRow = 0;

			rw.IndexPair row;
			foreach (Spreadsheet.Columns.ColumnInfo setting in userSettings)
			{
				// A setting that starts inside covered space is skipped when it ends there too.
				// Otherwise a default segment is added at prevRow.
				if (setting.GetStartIndex() < prevRow)
				{ // Overlaps the previous segment
					if (setting.GetStartIndex() + setting.GetEndIndex() <= prevRow)
					{
						continue;
					}
					
					row = new rw.IndexPair();
					row.anou = prevRow;
					row.anov = defaultHeaderHeight;
					rows.Add(row);
				}
				else
				{
					if (setting.GetStartIndex() > prevRow)
					{	// fill the blank space with a default segment
						row = new rw.IndexPair();
						row.anou = prevRow;
						row.anov = defaultHeaderHeight;
						rows.Add(row);
					}

					// finally add the next user setting
					row = new rw.IndexPair();
					row.anou = setting.GetStartIndex();
					if (setting.PeekStyle() == null)
						row.anov = defaultHeaderHeight;
					else
						row.anov = setting.GetStyle().GetSourceIndex();
					rows.Add(row);
				}

				// The end is start plus GetEndIndex, e.g. start 3 with 4 gives 7 as the next free
				// position.
				prevRow = setting.GetStartIndex() + setting.GetEndIndex();
			}
			
			//fill up to the end
			if(prevRow < numRowsInGrid)
			{
				row = new rw.IndexPair();
				row.anou = prevRow;
				row.anov = defaultHeaderHeight;
				rows.Add(row);
			}

			//Always add an end cap.
			row = new rw.IndexPair();
			row.anou = numRowsInGrid;
			row.anov = defaultHeaderHeight;
			rows.Add(row);

			int numRows = rows.Count;
			// Two entries means one segment plus the cap. Its index is returned and no body is
			// built.
			if (numRows == 2)
				return(((rw.IndexPair)rows[0]).anov);
			else 
			{
				// The body is a 16-bit count followed by 4 bytes per entry (start, index), e.g. 3
				// entries give 14 bytes.
				SetPayloadLength((short) (2 + 4 * numRows));
				this.Payload = new byte[GetPayloadLength()];
				Array.Copy(BitConverter.GetBytes((short) numRows), 0, this.Payload, 0, 2);
				int index = 2;
				foreach (rw.IndexPair header in rows) 
				{
					Array.Copy(BitConverter.GetBytes((short) header.anou), 0, this.Payload, index,2);
					Array.Copy(BitConverter.GetBytes((short) header.anov), 0, this.Payload,index+2,2);
					index += 4;
				}
				return(-1);
			}
		}
	}
}
