/*
 * Writes a workbook's global settings as a binary record stream in one fixed order: a header
 * record, then encryption, protection, fonts, number formats, styles, sheet entries, external
 * links, drawing data and shared strings, and finally an empty record. WriteAssembly drives the
 * whole sequence and calls the private helpers at fixed points. Records without a helper class are
 * written inline as a 16-bit id, a 16-bit length and a payload. The constructor captures the sheet
 * collection and its count; the count bounds the per-sheet loops and the offsets stored into the
 * caller's cellPos array. Fonts and styles share two hashtables: DoCellFormat merges the font
 * field lists, keyed by font slot, into each style's field list, and the styles' checksum and
 * lists feed a summary record written after the styles.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;

namespace AssemblyWriting
{
	internal class AssemblyImageWriter
	{
		private Metadata7.Workbook2 xlsx;
		/// <summary>
		/// Captured once from xlsx.Worksheets(). Most records read their data from it, while book
		/// settings come through xlsx.
		/// </summary>
		private Runtime2.Workbook2 sh;
		/// <summary>
		/// May be null. When both it and its tpy are set, styles and shared strings take the
		/// extended path.
		/// </summary>
		private Tables5.PackageOptions doc;
		/// <summary>
		/// Snapshot of sh.Count taken at construction. It bounds the tab list, the per-sheet loop
		/// and how many cellPos slots are filled.
		/// </summary>
		private readonly int cellCount;

		public AssemblyImageWriter(Metadata7.Workbook2 xlsx, Tables5.PackageOptions doc)
		{
			this.xlsx=xlsx;
			sh=xlsx.Worksheets();
			cellCount=sh.Count;
			this.doc=doc;
		}

		/// <summary>
		/// cellPos must have at least cellCount entries, and the stream must report its position,
		/// because each slot receives the offset of one sheet's record.
		/// </summary>
		internal void WriteAssembly(BinaryIo.ByteStreamWriter stream, int[] cellPos)
		{
			// This is the first record written. Its payload varies only with sh's algorithm kind.
			Crypto2.CryptoHeaderRecord outerStack=new Crypto2.CryptoHeaderRecord(sh.GetAlgorithmKind());
			outerStack.WriteTo(stream);
			// When the book is write-protected, four raw bytes are written here, ahead of any
			// encryption record.
			if(xlsx.GetSettings().IsWriteProtected())stream.WriteInt32(134);
			// Key data already held by sh takes precedence. Only without it is a record derived
			// from the password, and only if that password is non-null and non-empty.
			if(sh.GetEncryption()!=null)
			{
				Records4.DataRecord wset=new Records4.DataRecord();
				wset.SetKeyData(sh.GetEncryption());
				wset.WriteTo(stream);
			}
			else if((xlsx.GetSettings().Password()!=null) && (xlsx.GetSettings().Password()!="")){
				// Encryption type 0 stores two 16-bit checksums of the password. Any other type
				// builds a cipher from the password, the type and the key bits.
				if((int)xlsx.GetEncryptionType()==0)
				{
					Records4.DataRecord wset2=new Records4.DataRecord();
					wset2.SetNameHash(xlsx.GetSettings().Password());
					wset2.WriteTo(stream);
				}
				else
				{
					Network.Encryption.PacketCipher pst=Network.Encryption.PacketCipher.Create(xlsx.GetSettings().Password(), xlsx.GetEncryptionType(), xlsx.GetKeyBits());
					Records4.DataRecord wset2=new Records4.DataRecord();
					wset2.SetTableEntry(pst);
					wset2.WriteTo(stream);
					// The cipher object described by the record is also handed to sh.
					sh.SetRecordCipher(pst);
				}
			}
			if(xlsx.GetSettings().IsWriteProtected())
			{
				azu.ConfigRecord rulor=new azu.ConfigRecord(xlsx);
				rulor.WriteTo(stream);
			}

			// Records kept from a source file are copied back byte for byte, in their stored
			// order.
			if(sh.GetKeptRecords()!=null && sh.GetKeptRecords().GetLeadingRecords() != null && sh.GetKeptRecords().GetLeadingRecords().Count!=0)
			{
				for(int i=0; i<sh.GetKeptRecords().GetLeadingRecords().Count;i++)
				{
					byte[] templates=(byte[])sh.GetKeptRecords().GetLeadingRecords()[i];
					stream.WriteBuffer(templates);
				}
			}
			// Six bytes are written as one block. The last two are overwritten with the low two
			// bytes of CodePage, in the machine's byte order.
			byte[] version=new byte[]{66, 0, 2, 0, 176, 4};
			Array.Copy(System.BitConverter.GetBytes(xlsx.GetSettings().CodePage), 0, version, 4, 2);
			stream.WriteBuffer(version);
			if(sh.HasSourceStorage())
			{
				stream.WriteInt32(211);
				if(sh.IsSourceAttached() == true)
				{
					stream.WriteInt32(445);
				}
			}

			if(sh.GetCodeName()!=null)
			{
				Network.Packets2.StringPacket pts=new Network.Packets2.StringPacket();
				pts.WriteString(sh.GetCodeName());
				pts.WriteTo(stream);
			}
			// Lists sheet numbers 1..cellCount as 16-bit values, so the length is 2 × cellCount;
			// for example, 3 sheets give length 6 and values 1, 2, 3. The largest count written,
			// 4112, gives length 8224, and from 4113 on the record is left out.
			if (cellCount < 4113)
			{
				stream.WriteInt16Cast(0x013d);
				stream.WriteInt16Cast(2 * cellCount);
				for (int i = 1; i <= cellCount; i++)
				{
					stream.WriteInt16Cast(i);
				}
			}
			if(sh.GetOleSize()!=null)
			{
				qf.TypeSpecRecord theader=new qf.TypeSpecRecord((Geometry3.Extent)sh.GetOleSize());
				theader.WriteTo(stream);
			}

			// Three records with 2-byte payloads: the window and structure protection flags as 1
			// or 0, then the password hash, written as 0 when there is none.
			if(sh.HasProtection())
			{
				stream.WriteInt16Cast(0x0019);
				stream.WriteInt16Cast(2);
				if(sh.IsWindowsProtected())stream.WriteInt16Cast(1);
				else stream.WriteInt16Cast(0);
				stream.WriteInt16Cast(0x0012);
				stream.WriteInt16Cast(2);
				if(sh.IsStructureProtected())stream.WriteInt16Cast(1);
				else stream.WriteInt16Cast(0);

				stream.WriteInt16Cast(0x0013);
				if(sh.GetPasswordHash()==0)
				{
					stream.WriteInt16Cast(2);
					stream.WriteInt16Cast(0);
				}
				else
				{
					stream.WriteInt16Cast(2);
					stream.WriteUInt16(sh.GetPasswordHash());
				}
			}
			// Kept protection records follow the generated ones.
			if(sh.GetKeptRecords()!=null)sh.GetKeptRecords().WriteProtectionRecords(stream);
			// Besides writing records, this call raises sh's first visible index when it trails
			// the active index by more than 10.
			writeExtendedFormats(stream);
			Network.Messages.CharacterInfoPacket dph=new Network.Messages.CharacterInfoPacket();
			// Maps a font slot to the field list its font produced. Only non-empty lists are
			// stored.
			System.Collections.Hashtable allFonts=new Hashtable();
			for(int i=0 ; i < sh.Fonts().Count ; i++)
			{
				App.Formatting2.CellFormat fnt = (App.Formatting2.CellFormat)sh.Fonts()[i];
				Network.Collections.ActionList keys = dph.WriteCharacterInfo(fnt, cnu.AlgorithmKind.xls2007);
				
				if(keys != null && keys.Count!=0)
				{
					// Slot 4 is never used: fonts 0–3 keep their index and later fonts shift up by
					// one, so font 4 is stored under key 5. DoCellFormat looks these keys up by a
					// style's source index.
					allFonts[i >= 4 ? i + 1 : i] = keys;
				}
				// dph is reused; each WriteCharacterInfo call refills it before it is written.
				dph.WriteTo(stream);
			}
			for(int i=0 ; i < sh.NumberFormats().Count ; i++)
			{
				Network.Text.TextPacket fntNum=(Network.Text.TextPacket)sh.NumberFormats()[i];
				fntNum.WriteTo(stream);
			}
			App.Packets.Status.StatusPacket dpla=new App.Packets.Status.StatusPacket();
			Hashtable StyleXFHt=new Hashtable();
			// Running checksum over every style payload, in write order, used in the summary
			// record below.
			App.Checksums.Crc16 xfs=new App.Checksums.Crc16();
			// With doc.tpy, the first baseStyleCount styles come from sh and the addedStyles styles are numbered
			// after them, e.g. baseStyleCount 21 makes addedStyles[0] position 21.
			if(doc !=null && doc.tpy !=null)
			{
				for(int i=0 ; i < doc.tpy.baseStyleCount; i++)
				{
					Formatting3.CellStyle xf=sh.Styles().GetStyle(i);
					DoCellFormat(xf, i, dpla, xfs, allFonts, StyleXFHt);
					dpla.WriteTo(stream);
				}
				for(int i = 0; i < doc.tpy.addedStyles.Count; i++)
				{
					Formatting3.CellStyle xf=(Formatting3.CellStyle)doc.tpy.addedStyles[i];
					DoCellFormat(xf, i+doc.tpy.baseStyleCount, dpla, xfs, allFonts, StyleXFHt);
					dpla.WriteTo(stream);
				}
			}
			else
			{
				for(int i=0 ; i < sh.Styles().Count; i++)
				{
					Formatting3.CellStyle xf=sh.Styles().GetStyle(i);
					DoCellFormat(xf, i, dpla, xfs, allFonts, StyleXFHt);
					dpla.WriteTo(stream);
				}
			}
			// Written only when at least one style produced a field list: a summary record with
			// the style count and checksum, then one record for each style that has a list.
			// Positions at or beyond sh.Styles().Count are not visited here.
			if(StyleXFHt.Count!=0)
			{
				App.Packets.Identity.IdentityPacket bXFs=new App.Packets.Identity.IdentityPacket();
				bXFs.WriteIdentity(sh.Styles().Count, xfs.Checksum());
				bXFs.WriteTo(stream);
				for(int i=0;i< sh.Styles().Count;i++)
				{
					Network.Collections.ActionList stfont=(Network.Collections.ActionList)StyleXFHt[i];
					if(stfont!=null)
					{
						App.Packets.Fields.FieldPacket sfont=new App.Packets.Fields.FieldPacket();
						sfont.BuildRecordPacket(i, stfont);
						sfont.WriteTo(stream);
					}
				}
			}
			xfs=null;

			// Differential formats go between the style records and the style-name records.
			writeCStyles(stream);
			// Only styles with a non-empty name get a name record, tied to the style by its
			// position i.
			for (int i = 0; i < sh.Styles().Count; i++)
			{
				Formatting3.CellStyle xf = sh.Styles().GetStyle(i);
				if(xf.StyleName()!=null && xf.StyleName()!="")
				{
					App.Packets.Commands.CommandPacket cstyle_st=new App.Packets.Commands.CommandPacket();
					// Six names map to fixed codes: the two Japanese names to 0 and 3, Currency to
					// 4, Percent to 5, Comma [0] to 6 and Currency [0] to 7. Any other name is
					// written as text.
					switch(xf.StyleName())
					{
						case "標準":
							cstyle_st.WriteCode((ushort)i, 0);
							break;
						case "桁区切り":
							cstyle_st.WriteCode((ushort)i, 3);
							break;
						case "Currency":
							cstyle_st.WriteCode((ushort)i, 4);
							break;
						case "Percent":
							cstyle_st.WriteCode((ushort)i, 5);
							break;
						case "Currency [0]":
							cstyle_st.WriteCode((ushort)i, 7);
							break;
						case "Comma [0]":
							cstyle_st.WriteCode((ushort)i, 6);
							break;
						default:
							cstyle_st.WriteUnitCode((ushort)i, xf.StyleName());
							break;
					}
					cstyle_st.WriteTo(stream);
				}
			}
			writeFOs(stream);
			App.Packets.Tables.TablePacket o40b=new App.Packets.Tables.TablePacket();
			o40b.WriteTable(sh.GetPalette());
			o40b.WriteTo(stream);

			// Each stored view is written with its own byte length as the 16-bit length field. The
			// flag record follows only when at least one view exists.
			if(sh.GetCustomViews()!=null)
			{
				ArrayList rowheader = sh.GetCustomViews();

				if(rowheader.Count > 0)
				{
					for(int i=0;i<rowheader.Count;i++)
					{
						byte[] bheader=(byte[])rowheader[i];
						stream.WriteInt16Cast(0x01a9);
						stream.WriteInt16((short)bheader.Length);
						stream.WriteBuffer(bheader);
					}
					stream.WriteInt16Cast(0x0160);
					stream.WriteInt16Cast(2);
					if(sh.UsesNaturalLanguageFormulas())stream.WriteInt16Cast(1);
					else stream.WriteInt16Cast(0);
				}
			}

			if((sh.PivotCachesOrNull() !=null) && (sh.PivotCachesOrNull().Count > 0))
			{
				foreach(Spreadsheet.DataTable2 sp in sh.PivotCachesOrNull())
				{
					sp.WriteRecord(stream);
				}
			}

			// With custom views the flag record is already written after them, so it goes here only
			// without them.
			if(sh.UsesNaturalLanguageFormulas() && (sh.GetCustomViews()==null || sh.GetCustomViews().Count==0))
			{
				stream.WriteInt16Cast(0x0160);
				stream.WriteInt16Cast(2);
				stream.WriteInt16Cast(1);
			}

			// cellPos[i] gets the stream offset where this sheet's record starts, plus 4.
			for (int i = 0 ; i < cellCount ; i++)
			{
				//座標記録
				cellPos[i] = (int)(stream.GetPosition() + 4);

				Spreadsheet3.Sheet cel=sh.GetSheet(i);
				string valString = cel.Name();
				short index=cel.Visibility();
				// Visibility gets a kind-dependent high part: kind 0 adds 0x600, biff4 adds 0x200,
				// biff2 adds 0x100 and other kinds add nothing. For example, visibility 1 with
				// biff4 gives 0x201.
				if(cel.Kind()==0)
				{
					index += 0x600;
				}
				else if(cel.Kind()==agc.ChunkKind.biff4)
				{
					index += 0x200;
				}
				else if(cel.Kind()==agc.ChunkKind.biff2)
				{
					index += 0x100;
				}
				App.Packets.Heartbeat.Heartbeat2 pglb=new App.Packets.Heartbeat.Heartbeat2(index, valString, cnu.AlgorithmKind.xls2007);
				pglb.WriteTo(stream);
			}
			App.Locale.LocaleMapper po=new App.Locale.LocaleMapper(xlsx.GetSettings().GetCulture(), xlsx.GetSettings().GetLanguageId());
			po.WriteTo(stream);

			int rowCount=-1;
			// For each link: one entry record (given the sheet count), one record per item, then a
			// block for each row set that has samples, numbered by its position j in the row list.
			if(sh.ExternalLinks()!=null && sh.ExternalLinks().Count!=0)
			{
				for(int i=0; i<sh.ExternalLinks().Count; i++)
				{
					Links2.LinkTarget ro=sh.ExternalLinks().GetLink(i);
					Packets4.EntryPacket gz=new Packets4.EntryPacket();
					gz.WriteEntry(ro, cellCount);
					gz.SendTo(stream);
					for(int j=0; j<ro.Items.Count; j++)
					{
						Records8.RecordPacket cell=new Records8.RecordPacket();
						cell.WriteRecord((id.NameEntry)ro.Items[j]);
						cell.WriteTo(stream);
					}
					if(ro.GetRows()!=null)
					{
						ArrayList case1= ro.GetRows();
						for(int j=0; j<case1.Count; j++)
						{
							Timelines.RowSet gc=(Timelines.RowSet)case1[j];
							if(gc != null && gc.HasSamples==true)
							{
								writeTextBox(stream, gc, j);
							}
						}
					}
				}
			}
			writeDimensions(stream, rowCount);
			writeCharts(stream, rowCount);
			Handshakes.HelloPacket con=new Handshakes.HelloPacket(cnu.AlgorithmKind.xls2007);
			con.WriteTo(stream);
			// The session packet needs a non-empty drawing list, while the page record is written
			// whenever a drawing group exists.
			if(sh.DrawingGroup()!=null && sh.DrawingGroup().GetList().Count!=0)
			{
				Sessions2.SessionPacket outlineStream=new Sessions2.SessionPacket();
				outlineStream.Prepare(sh, sh.DrawingGroup());
				outlineStream.WritePayload(stream);
			}
			if(sh.DrawingGroup()!=null)
			{
				PageStorage.PageWriter sp=new PageStorage.PageWriter(sh,0);
				sp.WriteRecord(sh.DrawingGroup());
				sp.WriteTo(stream);
			}

			App.Serialization2.IndexedWriter pso=new App.Serialization2.IndexedWriter();
			// With doc.tpy, the shared strings are prepared together with the added-style group;
			// otherwise they come from the string table alone.
			if(doc !=null &&doc.tpy !=null)
				pso.InitializeFromSourceAndGroup(sh.SharedStringTable, doc.tpy);
			else
				pso.InitializeFromSource(sh.SharedStringTable);
			pso.Flush(stream, sh);
			// Kept trailing records, then kept closing records, follow all generated content.
			if(sh.GetKeptRecords()!=null)
			{
				sh.GetKeptRecords().WriteTrailingRecords(stream);
				sh.GetKeptRecords().WriteClosingRecords(stream);
			}

			if(xlsx.kec.HasColors())
			{
				Manifests.XmlManifestWriter hipag=new Manifests.XmlManifestWriter();
				hipag.WriteDocument(xlsx);
				hipag.WriteTo2(stream);
			}

			ckh.FileHeaderRecord colInfo=new ckh.FileHeaderRecord(0,sh.GetWorkbook().GetSettings().GetThreadCount());
			colInfo.WriteTo(stream);
			// The empty record is the last thing written.
			EmptyRecords.EmptyRecord select=new EmptyRecords.EmptyRecord();
			select.WriteTo(stream);
		}

		/// <summary>
		/// Writes nothing unless GetAttributes has entries and method_56 is non-empty.
		/// </summary>
		private void writeCStyles(BinaryIo.ByteStreamWriter stream)
		{
			zp.AttributeList namedlist=xlsx.Worksheets().GetAttributes();
			if(namedlist==null || namedlist.Count==0)return;

			ata.CellFormatList headerlist=xlsx.Worksheets().GetDifferentialFormats();
			int columnCount=headerlist.Count;
			if(columnCount==0)return;

			// Each differential format becomes one record via PacketBuilder, in list order.
			for(int i=0 ; i < headerlist.Count; i++)
			{
				Formatting3.CellStyle xfpl = headerlist.GetStyle(i);
				Packets.PacketBuilder nums = new Packets.PacketBuilder();
				nums.WritePacket(xfpl, false, xlsx);
				nums.WriteTo(stream);
			}
		}

		/// <summary>
		/// Writes nothing when GetAttributes is null or empty. Otherwise it writes one record for
		/// the whole list, then each group's records in list order.
		/// </summary>
		private void writeFOs(BinaryIo.ByteStreamWriter stream)
		{
			zp.AttributeList nlist = xlsx.Worksheets().GetAttributes();
			if(nlist == null)return;
			int nCount = nlist.Count;
			if(nCount==0)return;
			bak.TypeDefRecord naho = new bak.TypeDefRecord(nlist);
			naho.WriteTo(stream);
			for( int i=0 ; i < nCount ; i++)
			{
				Groups2.Group cell = nlist.GetGroup(i);
				writeFOplos(cell, stream);
			}
		}

		/// <summary>
		/// Part of WriteFOs
		/// </summary>
		private void writeFOplos(Groups2.Group cell, BinaryIo.ByteStreamWriter stream)
		{
			// A group record comes first, then one property record per placement, in placement
			// order.
			kw.FieldRecord fo=new kw.FieldRecord(cell);
			fo.WriteTo(stream);
			int recCount = cell.GetPlacements().Count;
			for(int i=0 ; i < recCount; i++)
			{
				Placements.Placement2 rec = cell.GetPlacements().GetAt(i);
				afn.PropertyRecord fe=new afn.PropertyRecord(rec);
				fe.WriteTo(stream);
			}
		}

		/// <summary>
		/// Raises FirstVisibleIndex to ActiveIndex − 10 when it trails by more than 10, e.g. ActiveIndex 25 and FirstVisibleIndex 12 give 15.
		/// Every record after that has a 2-byte payload.
		/// </summary>
		private void writeExtendedFormats(BinaryIo.ByteStreamWriter stream)
		{
			// The first-visible adjustment runs before CustomAttrHeader is built from sh.
			apt.CalcContext xlsxV=xlsx.GetSettings();
			if(sh.ActiveIndex() - sh.FirstVisibleIndex()> 10)
			{
				sh.SetFirstVisibleIndex(sh.ActiveIndex() - 10);
			}
			zq.CustomAttrHeader xfsReq=new zq.CustomAttrHeader(sh);
			xfsReq.WriteTo(stream);

			stream.WriteInt16Cast(0x0040);
			stream.WriteInt16Cast(2);
			stream.WriteInt16Cast(0);
			stream.WriteInt16Cast(0x008d);
			stream.WriteInt16Cast(2);
			// Object display values 0, 1 and 2 are written as is; any other value falls back to 0.
			switch(xlsxV.GetObjectDisplay())
			{
				case (byu.ModuleKind)0:
					stream.WriteInt16Cast(0x0);
					break;
				case (byu.ModuleKind)1:
					stream.WriteInt16Cast(0x1);
					break;
				case (byu.ModuleKind)2:
					stream.WriteInt16Cast(0x2);
					break;
				default:
					stream.WriteInt16Cast(0x0);
					break;
			}
			stream.WriteInt16Cast(0x0022);
			stream.WriteInt16Cast(2);
			if(xlsxV.Is1904DateSystem())stream.WriteInt16Cast(1);
			else stream.WriteInt16Cast(0);

			stream.WriteInt16Cast(0x000e);
			stream.WriteInt16Cast(2);
			// The flag is inverted: precision-as-displayed writes 0, otherwise 1.
			if(xlsxV.IsPrecisionAsDisplayed())stream.WriteInt16Cast(0);
			else stream.WriteInt16Cast(1);
			stream.WriteInt16Cast(0x01b7);
			stream.WriteInt16Cast(2);
			stream.WriteInt16Cast(0);

			stream.WriteInt16Cast(0x00da);
			stream.WriteInt16Cast(2);
			// Book options are written as a raw 16-bit value.
			stream.WriteUInt16(sh.GetBookOptions());
		}

		private void writeTextBox(BinaryIo.ByteStreamWriter stream, Timelines.RowSet tBoxes, int index)
		{
			if(tBoxes !=null)
			{
				// The 8-byte header has bytes 0–1 set to 0x59 and 0, bytes 2–3 to 4 and 0, bytes
				// 4–5 to the sample count and bytes 6–7 to the index. Both values are truncated to
				// 16 bits, so 70000 samples become 4464.
				byte[] data=new byte[8];
				data[0]=(byte)0x59;
				data[2]=(byte)0x0004;
				Array.Copy(System.BitConverter.GetBytes((ushort)tBoxes.samples.Count), 0, data, 4, 2);
				Array.Copy(System.BitConverter.GetBytes((ushort)index), 0, data, 6, 2);
				stream.WriteBuffer(data);

				// The header counts every sample, but only samples with entries produce a record.
				for(int i=0; i<tBoxes.samples.Count; i++)
				{
					Storage.Records.Record2 tp = (Storage.Records.Record2)tBoxes.samples[i];
					if(tp.HasEntries()==true)
					{
						Storage.Pages.RecordWriter tDatas = new Storage.Pages.RecordWriter();
						tDatas.WriteRecord(tp);
						tDatas.WriteTo(stream);
					}
				}
			}
		}

		private void writeCharts(BinaryIo.ByteStreamWriter stream, int charOffset)
		{
			Sheets.Names.NamedItemCollection cs = sh.GetNamedItems();
			// One header record per named item, plus a name-pair record when the item's owner name
			// is non-empty.
			for(int i=0 ; i < cs.Count ; i++)
			{
				App.Records2.PokemonRecord boc = cs.GetItemAt(i);
				avm.DebugHeaderRecord objLayerRec=new avm.DebugHeaderRecord(boc);
				objLayerRec.WriteTo(stream);
				if(boc.GetOwnerName() != null && boc.GetOwnerName()!= "")
				{
					Storage.Headers.NameRecordWriter objLink = new Storage.Headers.NameRecordWriter();
					objLink.WriteNamePair(boc);
					objLink.WriteTo(stream);
				}
			}
		}

		private void writeDimensions(BinaryIo.ByteStreamWriter stream, int rowCount)
		{
			bme.EntryList2 rows=sh.ExternalLinks();
			if(rows !=null && rows.Count != 0)
			{
				for(int i=0 ; i < rows.Count ; i++)
				{
					Links2.LinkTarget row=rows.GetLink(i);
					if(row.IsKindOne==true)
					{
						break;
					}
				}
			}
			// The index record is built for sh's algorithm kind from the external-sheet values.
			Storage.Indexes.IndexWriter tmp= new Storage.Indexes.IndexWriter(sh.GetAlgorithmKind());
			sh.ExternalSheets().ExportValues(tmp.Indices);
			tmp.WriteTo(stream);
		}

		/// <summary>
		/// Refills the shared status packet for the style at position pos; the caller writes it
		/// afterwards. The checksum is updated with the payload before any font list is appended to
		/// the field list. A style whose source index has an entry in userFonts gets that list
		/// added, and a non-empty result is stored under pos.
		/// </summary>
		private void DoCellFormat(Formatting3.CellStyle xf, int pos, App.Packets.Status.StatusPacket lacLP, App.Checksums.Crc16 sxidc, Hashtable userFonts, Hashtable StyleXFHt)
		{
			lacLP.ResetHeader();

			lacLP.SetSequenceNumber((ushort)xf.Properties().GetSourceIndex());
			Network.Collections.ActionList dfg=lacLP.BuildFieldList(xf, pos);
			sxidc.Update(lacLP.GetPayload());
			Network.Collections.ActionList stylefont=(Network.Collections.ActionList)userFonts[xf.Properties().GetSourceIndex()];
			if(stylefont!=null)
			{
				dfg.AppendList(stylefont);
			}
			if(dfg.Count!=0)StyleXFHt[pos]=dfg;
		}
	}
}
