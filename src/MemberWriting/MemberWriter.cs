/*
 * Serializes workbook-wide tables into an in-memory packet stream and saves it through
 * PackageExporter.WriteMemoryStream. WriteContent writes, between a 278 and a 279 packet: text
 * entries, formats, transfers, snapshots, frames, section frames, item references, differential
 * cell styles, attribute groups and the palette. The lists come from the workbook core and from
 * the builder's host. Most sections write nothing when their list is empty and put the element
 * count in their opening packet. Several are gated by FeatureFlags, some written when a flag is
 * set and others when it is clear.
 */
namespace MemberWriting
{
	using System;
	using System.Collections;
	using System.Drawing;
	using System.IO;
	using System.Runtime.CompilerServices;
	using App.PacketEncoding;
	using App.Formatting2;
	using App.Frames;
	using Attributes;
	using CellFormats;
	using bpa;
	using Config2;
	using Counting;
	using EntityUpdates;
	using EntryHeaders;
	using Export10;
	using Formatting3;
	using GameNetworking;
	using Groups2;
	using KeyPackets;
	using Keys;
	using Messaging;
	using Metadata7;
	using Network.Text;
	using ObjectUpdates;
	using Options;
	using Palettes;
	using Placements;
	using Records;
	using Snapshots;
	using Spreadsheet.Export;
	using TimePackets;
	using TransferModels;
	using Transfers;
	using Web.Build;
	using AttributeList = zp.AttributeList;
	using CellFormatList = ata.CellFormatList;
	using WriteOptions = kq.WriteOptions;

	internal class MemberWriter
	{
		private SiteBuilder builder;

		private Workbook2 workbook;

		private MemoryStream stream;

		private PackageExporter exporter;

		internal MemberWriter(PackageExporter exporter, SiteBuilder builder)
		{
			this.builder = builder;
			this.exporter = exporter;
			this.workbook = builder.project;
			this.stream = new MemoryStream();
		}

		/// <summary>
		/// The stream is closed and cleared after saving, so each instance saves once.
		/// </summary>
		internal void Save(string path, WriteOptions options)
		{
			this.WriteContent();
			PackageExporter.WriteMemoryStream(path, this.stream, options);
			this.stream.Close();
			this.stream = null;
		}

		private void WriteContent()
		{
			new PacketBase(278).WriteTo(this.stream);
			this.WriteTextEntries();
			this.WriteFormats();
			this.WriteTransfers(this.builder.host);
			this.WriteSnapshots(this.builder.host);
			this.WriteFrames(this.builder.host);
			this.WriteSectionFrames(this.builder.host);
			this.WriteItemRefs(this.builder.host);
			this.WriteCellStyles();
			this.WriteGroups();
			this.WritePalette();
			new PacketBase(279).WriteTo(this.stream);
		}

		private void WritePalette()
		{
			// Written only when flag 18612 is set. Exactly 64 palette colors, indices 0 to 63, are
			// written as alpha, red, green and blue components inside two nested pairs of packets.
			if (FeatureFlags.IsSet(18612))
			{
				new PacketBase(473).WriteTo(this.stream);
				new PacketBase(565).WriteTo(this.stream);
				for (int i = 0; i < 64; i++)
				{
					Color color = this.workbook.GetCore().GetPalette().GetColor(i);
					ColorRecord colorRecord = new ColorRecord(color.A, color.R, color.G, color.B);
					colorRecord.WriteTo(this.stream);
				}
				new PacketBase(566).WriteTo(this.stream);
				new PacketBase(474).WriteTo(this.stream);
			}
		}

		private void WriteGroups()
		{
			AttributeList arrayList = this.workbook.GetCore().GetAttributes();
			// A null attribute list skips the section entirely, but an empty list still writes the
			// count header and the 509 closing packet.
			if (arrayList != null)
			{
				int count = arrayList.Count;
				new CountHeader(arrayList).WriteTo(this.stream);
				for (int i = 0; i < count; i++)
				{
					Group structure = arrayList.GetGroup(i);
					this.WriteGroup(structure);
				}
				new PacketBase(509).WriteTo(this.stream);
			}
		}

		/// <summary>
		/// Writes the group's entry header, one timestamp packet per placement, and then the 511
		/// packet.
		/// </summary>
		private void WriteGroup(Group group)
		{
			new EntryHeader(group).WriteTo(this.stream);
			int count = group.GetPlacements().Count;
			for (int i = 0; i < count; i++)
			{
				Placement2 placement = group.GetPlacements().GetAt(i);
				new TimeStampPacket(placement).WriteTo(this.stream);
			}
			new PacketBase(511).WriteTo(this.stream);
		}

		private void WriteTextEntries()
		{
			// Written only when flag 18616 is clear; each stored entry is re-encoded as a
			// ChatPacket built from its id and text.
			if (!FeatureFlags.IsSet(18616))
			{
				ArrayList arrayList = this.workbook.GetCore().GetTextEntries();
				if (arrayList.Count != 0)
				{
					new PacketBase(615, arrayList.Count).WriteTo(this.stream);
					for (int i = 0; i < arrayList.Count; i++)
					{
						TextPacket entry = (TextPacket)arrayList[i];
						ChatPacket message = new ChatPacket();
						message.BuildStringMessage(entry.Id(), entry.Text());
						message.WriteTo(this.stream);
					}
					new PacketBase(616).WriteTo(this.stream);
				}
			}
		}

		private void WriteFormats()
		{
			// Written only when flag 18620 is clear; each format is encoded together with the
			// workbook.
			if (!FeatureFlags.IsSet(18620))
			{
				ArrayList arrayList = this.workbook.GetCore().GetFormats();
				if (arrayList.Count != 0)
				{
					new PacketBase(611, arrayList.Count).WriteTo(this.stream);
					foreach (CellFormat format in arrayList)
					{
						EntityDataPacket entityPacket = new EntityDataPacket();
						entityPacket.WriteEntity(format, this.workbook);
						entityPacket.WriteTo(this.stream);
					}
					new PacketBase(612).WriteTo(this.stream);
				}
			}
		}

		private void WriteTransfers(ExportBuilder host)
		{
			// Written only when flag 18624 is clear; each ObjectUpdatePacket is built from the
			// workbook and a single transfer.
			if (!FeatureFlags.IsSet(18624))
			{
				ArrayList transfers = host.Transfers;
				if (transfers.Count != 0)
				{
					new PacketBase(603, transfers.Count).WriteTo(this.stream);
					foreach (TransferState transfer in transfers)
					{
						ObjectUpdatePacket updatePacket = new ObjectUpdatePacket(this.workbook);
						updatePacket.WriteTransfer(transfer);
						updatePacket.WriteTo(this.stream);
					}
					new PacketBase(604).WriteTo(this.stream);
				}
			}
		}

		private void WriteSnapshots(ExportBuilder host)
		{
			// Unlike the flag-gated sections around it, snapshots are written only when flag 18628
			// is set.
			if (FeatureFlags.IsSet(18628))
			{
				ArrayList snapshots = host.Snapshots;
				if (snapshots.Count != 0)
				{
					new PacketBase(613, snapshots.Count).WriteTo(this.stream);
					foreach (Snapshot snapshot in snapshots)
					{
						TransferPacket transferPacket = new TransferPacket();
						transferPacket.SerializeTransfer(snapshot);
						transferPacket.WriteTo(this.stream);
					}
					new PacketBase(614).WriteTo(this.stream);
				}
			}
		}

		/// <summary>
		/// Frames and the section frames below are encoded the same way through PacketEncoder; they
		/// differ only in their source list and their packet pair.
		/// </summary>
		private void WriteFrames(ExportBuilder host)
		{
			ArrayList frames = host.Frames;
			if (frames.Count != 0)
			{
				new PacketBase(626, frames.Count).WriteTo(this.stream);
				for (int i = 0; i < frames.Count; i++)
				{
					FrameDescriptor frame = (FrameDescriptor)frames[i];
					PacketEncoder encoder = new PacketEncoder();
					encoder.WriteHeader(frame);
					encoder.WriteTo(this.stream);
				}
				new PacketBase(627).WriteTo(this.stream);
			}
		}

		private void WriteSectionFrames(ExportBuilder host)
		{
			ArrayList sectionFrames = host.SectionFrames;
			if (sectionFrames.Count != 0)
			{
				new PacketBase(617, sectionFrames.Count).WriteTo(this.stream);
				for (int i = 0; i < sectionFrames.Count; i++)
				{
					FrameDescriptor frame = (FrameDescriptor)sectionFrames[i];
					PacketEncoder encoder = new PacketEncoder();
					encoder.WriteHeader(frame);
					encoder.WriteTo(this.stream);
				}
				new PacketBase(618).WriteTo(this.stream);
			}
		}

		/// <summary>
		/// Writes one KeyPacket per item reference; no feature flag gates this section.
		/// </summary>
		private void WriteItemRefs(ExportBuilder host)
		{
			ArrayList itemRefs = host.ItemRefs;
			if (itemRefs.Count != 0)
			{
				new PacketBase(619, itemRefs.Count).WriteTo(this.stream);
				for (int i = 0; i < itemRefs.Count; i++)
				{
					ItemRef itemRef = (ItemRef)itemRefs[i];
					KeyPacket keyPacket = new KeyPacket();
					keyPacket.WriteKey(itemRef);
					keyPacket.WriteTo(this.stream);
				}
				new PacketBase(620).WriteTo(this.stream);
			}
		}

		private void WriteCellStyles()
		{
			// Written only when flag 18632 is clear. Styles come from the differential formats
			// list and are encoded with the second argument false.
			if (!FeatureFlags.IsSet(18632))
			{
				CellFormatList arrayList = this.workbook.GetCore().GetDifferentialFormats();
				int count = arrayList.Count;
				if (count != 0)
				{
					new PacketBase(505, count).WriteTo(this.stream);
					for (int i = 0; i < arrayList.Count; i++)
					{
						CellStyle structure = arrayList.GetStyle(i);
						ItemListPacket itemList = new ItemListPacket();
						itemList.BuildItemList(structure, false, this.workbook);
						itemList.WriteTo(this.stream);
					}
					new PacketBase(506).WriteTo(this.stream);
				}
			}
		}
	}
}
