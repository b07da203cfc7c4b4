using System;

namespace PageStorage
{
	internal class PageWriter : Network.Packets.PacketBase
	{
		private short maxPageSize;

		private System.Collections.ArrayList pages;

		private Runtime2.Workbook2 workbook;

		private bgk.BlockOwner owner;

		private int remaining;

		private byte[] currentPage;

		private int position;

		internal System.Collections.ArrayList pageOffsets;

		internal PageWriter(Runtime2.Workbook2 afe, int num) : base()
		{
			SetPacketId(235);
			workbook = afe;
			// The page limit shrinks by num, so num 0 gives 8224 bytes and num 24 gives 8200
			// bytes.
			maxPageSize = (short)(8224 - num);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal System.Collections.ArrayList Pages()
		{
			return pages;
		}

		internal void WriteRecord(bgk.BlockOwner page)
		{
			if (Config2.FeatureFlags.atbg(5780)) return;
			owner = page;
			int num = (int)page.GetContentSize();
			remaining = num + 8;
			position = 0;
			// The 8 extra bytes are the record header. For example, with num 10000 and limit 8224,
			// the first payload gets 8224 bytes and the remaining 1784 bytes go to continuation
			// pages. The pages list exists only on this path.
			if (num + 8 > maxPageSize)
			{
				SetPayloadLength(maxPageSize);
				pages = new System.Collections.ArrayList();
				remaining -= GetPayloadLength();
			}
			else
			{
				SetPayloadLength((short)(num + 8));
				remaining = 0;
			}

			Payload = new byte[(int)GetPayloadLength()];
			currentPage = Payload;
			currentPage[position] = 15;
			currentPage[position + 2] = 0;
			currentPage[position + 3] = 240;

			// The length field holds num and does not count the 8 header bytes.
			System.Array.Copy(System.BitConverter.GetBytes(num), 0, currentPage, position + 4, 4);
			position += 8;
			// Bytes are appended in order, so the statistics must come first, then the picture
			// entries, then the property data.
			WriteStatsHeader(page.GetClusters());
			WriteIndexEntries();
			System.Collections.ArrayList arraylist = owner.GetRecords();
			if (arraylist != null && arraylist.Count != 0)
			{
				foreach (byte[] bytes in arraylist)
					AppendBytes(bytes);
			}
			else
			{
				byte[] ab = new byte[]
				{
					51,
					0,
					11,
					240,
					18,
					0,
					0,
					0,
					191,
					0,
					8,
					0,
					8,
					0,
					129,
					1,
					9,
					0,
					0,
					8,
					192,
					1,
					64,
					0,
					0,
					8,
					64,
					0,
					30,
					241,
					16,
					0,
					0,
					0,
					13,
					0,
					0,
					8,
					12,
					0,
					0,
					8,
					23,
					0,
					0,
					8,
					247,
					0,
					0,
					16
				};
				AppendBytes(ab);
			}

			currentPage = null;
		}

		internal void WriteIndexEntries()
		{
			if (Config2.FeatureFlags.atbg(5784)) return;
			ada.KeyIndex dqq = owner.GetList();
			if (dqq != null && dqq.Count != 0)
			{
				byte[] bytes = new byte[8];
				ushort us = 15;
				// The low four bits are always 15 and the count sits above them. For example, a
				// count of 3 gives 63. Counts above 4095 lose their high bits.
				us = (ushort)(15 | (ushort)(dqq.Count << 4));
				Array.Copy(BitConverter.GetBytes(us), 0, bytes, 0, 2);
				bytes[2] = 1;
				bytes[3] = 240;
				Array.Copy(BitConverter.GetBytes(dqq.GetContentSize()), 0, bytes, 4, 4);
				AppendBytes(bytes);

				foreach (Imaging5.ImageFile dxb in dqq)
				{
					bytes = new byte[dxb.RecordSize + 8];
					dxb.WriteHeader(bytes);
					AppendBytes(bytes);
					if (dxb.Header.Payload != null) AppendBytes(dxb.Header.Payload);
				}
			}
		}

		internal void AppendBytes(byte[] pecodeb)
		{
			if (Config2.FeatureFlags.atbg(5788)) return;
			int num = 0;
			int num2 = 0;
			while (pecodeb.Length - num > currentPage.Length - position)
			{
				num2 = currentPage.Length - position;
				Array.Copy(pecodeb, num, currentPage, position, num2);
				num += num2;
				position = currentPage.Length;
				StartNewPage();
			}

			num2 = pecodeb.Length - num;
			Array.Copy(pecodeb, num, currentPage, position, num2);
			position += num2;
			// A page that is exactly full is closed at once, so the next write starts on a fresh
			// page.
			if (position == currentPage.Length) StartNewPage();
		}

		internal void WriteStatsHeader(Indexing2.ChunkIndex btab)
		{
			if (Config2.FeatureFlags.atbg(5792))
			{
				currentPage[position + 2] = 6;
				currentPage[position + 3] = 240;
				Array.Copy(BitConverter.GetBytes(btab.GetTableSize()), 0, currentPage, position + 4, 4);
				position += 8;
				Array.Copy(BitConverter.GetBytes(btab.GetUsageMap().nextShapeId), 0, currentPage, position, 4);
				position += 4;
				Array.Copy(BitConverter.GetBytes(btab.GetBlocks().Count + 1), 0, currentPage, position, 4);
				position += 4;
				Array.Copy(BitConverter.GetBytes(btab.GetUsageMap().shapeCount), 0, currentPage, position, 4);
				position += 4;
				Array.Copy(BitConverter.GetBytes(btab.GetUsageMap().drawingCount), 0, currentPage, position, 4);
				position += 4;
				foreach (cga.BlockEntry gou in btab.GetBlocks())
				{
					Array.Copy(BitConverter.GetBytes(gou.DrawingId), 0, currentPage, position, 4);
					Array.Copy(BitConverter.GetBytes(gou.asul), 0, currentPage, position + 4, 4);
					position += 8;
					// A new page starts whenever the next 8-byte entry would not fit, so an entry
					// never spans two pages.
					if (position == currentPage.Length || position + 8 > currentPage.Length) StartNewPage();
				}
			}
		}

		internal void StartNewPage()
		{
			if (Config2.FeatureFlags.atbg(5796)) return;
			// Unused tail bytes are added back to remaining, so later pages grow to carry them.
			if (position < currentPage.Length) remaining += currentPage.Length - position;

			if (pageOffsets == null) pageOffsets = new System.Collections.ArrayList();
			// Records how many bytes this page actually holds. WriteTo takes the first record's
			// length from the first of these.
			pageOffsets.Add(position);

			if (remaining == 0)
				return;
			if (remaining <= maxPageSize)
			{
				currentPage = new byte[remaining];
				remaining = 0;
			}
			else
			{
				currentPage = new byte[(int)maxPageSize];
				remaining -= maxPageSize;
			}

			pages.Add(currentPage);
			position = 0;
		}

		internal override void WriteTo(BinaryIo.ByteStreamWriter big_record_data)
		{
			if (Config2.FeatureFlags.atbg(5800))
			{
				int num = (pageOffsets == null) ? GetPayloadLength() : (int)pageOffsets[0];
				big_record_data.WriteInt16(GetPacketId());
				big_record_data.WriteInt16((short)num);
				big_record_data.WriteBuffer(Payload);
				if (pages != null)
				{
					for (int i = 0; i < pages.Count; i++)
					{
						byte[] buffer = (byte[])pages[i];
						// Each continuation page is written as its own record with id 60 and its
						// own length.
						big_record_data.WriteInt16Cast(60);
						big_record_data.WriteInt16((short)buffer.Length);
						big_record_data.WriteBuffer(buffer);
					}
				}
			}
		}
	}
}
