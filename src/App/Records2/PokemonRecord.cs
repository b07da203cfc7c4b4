/*
 * Holds one named entry of a workbook: its name, scope position, flag bits, encoded formula bytes
 * and a text form of them that is decoded only when first read. An entry is filled either from a
 * stored byte block through ParseBytes or from text through InitializeFromSource and the
 * decoded-text setters, which turn text into bytes with the container's formula service. Reading
 * the text decodes rawData on demand and caches it in DecodedText, so several methods that replace
 * or rewrite rawData also clear that cache. Other methods scan the container's sheets for
 * references to the entry, resolve its bytes to a sheet range, and copy state between entries that
 * may belong to different containers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using Config2;

namespace App.Records2
{
	[ComVisible(true)]
	public class PokemonRecord
	{
		internal byf.FieldDefault Metadata;

		/// <summary>
		/// Bit field: value 1 marks the entry, 4 selects the procedure kind, 8 has its own getter
		/// and setter, and 32 marks a built-in name; other bits are kept as read from the block.
		/// </summary>
		private ushort flags;

		/// <summary>
		/// Encoded formula bytes; the first two bytes hold the formula length copied from the
		/// source block (see ParseBytes), so a block of 2 bytes or fewer carries no formula body.
		/// </summary>
		private byte[] rawData;

		/// <summary>
		/// These four texts are filled only by ParseBytes and the copy methods, each from an
		/// optional string that follows the formula in the block.
		/// </summary>
		private string firstText;

		private string secondText;

		private string thirdText;

		private string fourthText;

		private string ownerName;

		private byte version;

		private string speciesName;

		/// <summary>
		/// Built-in index 0 to 13, set from a lookup table or read from the block; it is left
		/// unchanged when no table entry matches.
		/// </summary>
		private byte speciesIndex;

		/// <summary>
		/// 1-based sheet index of the entry's scope; 0 means workbook-wide, and sheet lookups use
		/// position - 1.
		/// </summary>
		private int position;

		private Runtime2.Workbook2 container;

		/// <summary>
		/// Cache of the text form; null means it has not been decoded yet or was cleared after the
		/// bytes changed.
		/// </summary>
		internal string DecodedText;
		
		internal ushort GetFlags()
		{
			return flags;
		}
		
		internal void SetFlags(ushort value_Renamed)
		{
			flags = value_Renamed;
		}
		
		internal byte[] GetRawData()
		{
			return rawData;
		}
		
		internal void SetRawData(byte[] value_Renamed)
		{
			rawData = value_Renamed;
		}
		
		internal string GetFirstText()
		{
			return firstText;
		}
		
		internal void SetFirstText(string value_Renamed)
		{
			firstText = value_Renamed;
		}
		
		internal string GetSecondText()
		{
			return secondText;
		}
		
		internal void SetSecondText(string value_Renamed)
		{
			secondText = value_Renamed;
		}
		
		internal string GetThirdText()
		{
			return thirdText;
		}
		
		internal void SetThirdText(string value_Renamed)
		{
			thirdText = value_Renamed;
		}
		
		internal string GetFourthText()
		{
			return fourthText;
		}
		
		internal void SetFourthText(string value_Renamed)
		{
			fourthText = value_Renamed;
		}
		
		public string GetOwnerName()
		{
			return ownerName;
		}
		
		public void SetOwnerName(string value_Renamed)
		{
			ownerName = value_Renamed;
		}
		
		internal byte GetVersion()
		{
			return version;
		}
		
		internal void SetVersion(byte value_Renamed)
		{
			version = value_Renamed;
		}

		internal Runtime2.Workbook2 GetContainer()
		{
			return container;
		}
		
		internal PokemonRecord(Runtime2.Workbook2 formFile)
		{
			container = formFile;
		}
		
		internal PokemonRecord(Runtime2.Workbook2 formFile, string typeName)
		{
			container = formFile;
			speciesName = typeName;
		}
		
		/// <summary>
		/// Sets the built-in kind even for null or an unknown name; the index changes only on an
		/// exact, case-sensitive match in the table.
		/// </summary>
		internal void SetSpeciesByName(string value_Renamed)
		{
			speciesName = value_Renamed;
			SetKind(ev.FieldKind.BuiltIn);
			if (value_Renamed == null)
			{
				return;
			}
			// The table is built once, on first use, in a static field that every entry shares.
			if (LookupCache2.LookupCache2.jhg == null)
			{
				LookupCache2.LookupCache2.jhg = new Dictionary<string, int>(14)
				{
					{ FeatureFlags.atbh(95248), 0 },
					{ FeatureFlags.atbh(95284), 1 },
					{ FeatureFlags.atbh(95306), 2 },
					{ FeatureFlags.atbh(95330), 3 },
					{ FeatureFlags.atbh(95348), 4 },
					{ FeatureFlags.atbh(95368), 5 },
					{ FeatureFlags.atbh(95388), 6 },
					{ FeatureFlags.atbh(95412), 7 },
					{ FeatureFlags.atbh(95440), 8 },
					{ FeatureFlags.atbh(95460), 9 },
					{ FeatureFlags.atbh(95482), 10 },
					{ FeatureFlags.atbh(95512), 11 },
					{ FeatureFlags.atbh(95546), 12 },
					{ FeatureFlags.atbh(95572), 13 }
				};
			}
			int value;
			if (LookupCache2.LookupCache2.jhg.TryGetValue(value_Renamed, out value))
			{
				speciesIndex = (byte) value;
			}
		}

		public string GetSpeciesName()
		{
			return speciesName;
		}
		
		public void SetSpeciesNameAndNotify(string value_Renamed)
		{
			// Rekeying runs while this entry still carries the old name, and the field is updated
			// only afterwards.
			container.GetNamedItems().RenameIndexKey(this, value_Renamed);
			speciesName = value_Renamed;
		}

		/// <summary>
		/// Sheet-scoped entries are prefixed with their sheet name and a fixed separator; e.g.
		/// position 2 reads the sheet at index 1. A sheet name with special reference characters is
		/// wrapped in fixed delimiters first.
		/// </summary>
		public string DisplayName()
		{
			if (GetPosition() != 0)
			{
				string text = container.GetSheet(position - 1).Name();
				if (App.Spreadsheet.WorkbookUtilities.HasSpecialReferenceChars(text))
				{
					text = FeatureFlags.atbh(95606) + text + FeatureFlags.atbh(95612);
				}
				return text + FeatureFlags.atbh(95618) + speciesName;
			}
			else
			{
				return speciesName;
			}

		}

		internal string GetSpeciesNameRaw()
		{
			return speciesName;
		}

		internal void SetSpeciesNameRaw(string value_Renamed)
		{
			speciesName = value_Renamed;
		}

		/// <summary>
		/// Decodes only when no text is cached and bytes exist; with null rawData it returns null
		/// or whatever text was set directly.
		/// </summary>
		public string GetDecodedText()
		{
			if ((System.Object) DecodedText == null && rawData != null)
				DecodedText = container.GetFormulaDecoder().DecodeBlock(- 1, - 1, rawData, 0, 0, true);
			return DecodedText;
		}
		
		/// <summary>
		/// Null or empty text replaces only the cache, so rawData keeps its old bytes.
		/// </summary>
		public void SetDecodedText(string value_Renamed)
		{
			DecodedText = value_Renamed;
			if (value_Renamed != null && value_Renamed != "")
			{
				rawData = container.GetFormulaService().EvaluateToBytes(DecodedText, 0, 0, ayp.ArgumentClass.Value, cet.BorderStyle2.None, false, true);
			}
		}

		internal void SetDecodedTextRaw(string set)
		{
			DecodedText = set;
		}

		/// <summary>
		/// Encodes the text and then keeps only one form: if the formula service reports ready
		/// afterwards, the bytes are dropped and the text kept; otherwise the text is dropped and
		/// the new bytes kept.
		/// </summary>
		internal void SetDecodedTextChecked(string set)
		{
			DecodedText = set;
			if ((set != null) && (set != ""))
			{
				rawData = container.GetFormulaService().EvaluateToBytes(DecodedText, 0, 0, ayp.ArgumentClass.Value, cet.BorderStyle2.None, false, true);
				if (container.GetFormulaService().IsReady())
				{
					rawData = null;
					return;
				}
				DecodedText = null;
			}
		}

		/// <summary>
		/// Renders rawData on every call and neither reads nor fills the DecodedText cache.
		/// </summary>
		public string GetTextFromData()
		{
			return container.GetTextRenderer().RenderBytesAt(- 1, - 1, rawData, 0, 0, true);
		}
		
		/// <summary>
		/// Input is converted from R1C1 to A1 notation with origin 0,0 before it is encoded.
		/// </summary>
		public void SetTextFromInput(string value_Renamed)
		{
			string text = App.Formulas4.FormulaTools.ConvertR1C1ToA1(value_Renamed, 0, 0);
			SetDecodedText(text);
		}

		/// <summary>
		/// Finds this entry's index by name and scope (position - 1, so -1 for a workbook-wide
		/// entry), then scans each sheet for bytes that refer to it. Only a cell formula or a
		/// window match makes it return true; chart items and groups are passed to the same reader,
		/// but their result does not decide the answer.
		/// </summary>
		public bool MatchesSearchCriteria()
		{
			int num = container.GetNamedItems().FindIndexByName(speciesName, GetPosition() - 1);
			if (num == -1)
			{
				return false;
			}
			for (int num2 = 0; num2 < container.Count; num2++)
			{
				Spreadsheet5.Worksheet2 worksheet = container.GetSheet(num2).SheetData();
				for (int i = 0; i < worksheet.CellStore().Count; i++)
				{
					App.Sequencing.EventList row = worksheet.CellStore().RunAt(i);
					for (int j = 0; j < row.EventCount(); j++)
					{
						Evaluation2.Cell cell = row.GetEventAt(j);
						if (cell.IsFormula())
						{
							// Cells without parsed formula info are checked through their raw
							// formula bytes; otherwise the info's data is used.
							if (cell.GetFormulaInfo() == null)
							{
								if (global::Serialization2.PayloadCodec.ReadBytesInto(cell.GetFormulaBytes(), - 1, - 1, num, container))
								{
									return true;
								}
							}
							else
							{
								if (global::Serialization2.PayloadCodec.ReadBytesInto(cell.GetFormulaInfo().GetData(), - 1, - 1, num, container))
								{
									return true;
								}
							}
						}
					}
				}
				global::Spreadsheet3.Sheet sheet = container.GetSheet(num2);
				// Windows are checked only when the sheet has links and at least one window.
				if (sheet.LinksOrNull() != null && sheet.Windows().Count > 0 && sheet.Windows().ContainsMatch(num))
				{
					return true;
				}
				App.Grid2.RowCollection charts = sheet.EnsureCharts();
				for (int k = 0; k < charts.Count; k++)
				{
					Clipping.ClipRegion region = charts.GetEntry(k);
					for (int l = 0; l < region.ItemCount(); l++)
					{
						App.Spreadsheet2.CellValue item = region.GetItem(l);
						item.EnsureEncoded();
						if (item.GetFormulaBytes() != null)
						{
							byte[] array = item.GetFormulaBytes();
							// Chart item bytes are read from -1 up to Length - 1, whereas group
							// bytes below start at 0.
							global::Serialization2.PayloadCodec.ReadBytesInto(array, - 1, array.Length - 1, num, container);
						}
						if (item.GetValueBytes() != null)
						{
							byte[] array2 = item.GetValueBytes();
							global::Serialization2.PayloadCodec.ReadBytesInto(array2, - 1, array2.Length - 1, num, container);
						}
					}
				}
				global::Ranges3.RangeGroupList groups = sheet.PageBreaksList();
				for (int m = 0; m < groups.Count; m++)
				{
					Spreadsheet8.CellValue group = groups.GetAt(m);
					if (group.DisplayBytes() != null)
					{
						byte[] array3 = group.DisplayBytes();
						global::Serialization2.PayloadCodec.ReadBytesInto(array3, 0, array3.Length - 1, num, container);
					}
					if (group.ResultBytes() != null)
					{
						byte[] array4 = group.ResultBytes();
						global::Serialization2.PayloadCodec.ReadBytesInto(array4, 0, array4.Length - 1, num, container);
					}
				}
			}
			return false;
		}
		
		/// <summary>
		/// Inverse view of the bit-1 mark.
		/// </summary>
		public bool IsUnmarked()
		{
			return !IsMarked();
		}
		
		public void SetUnmarked(bool value_Renamed)
		{
			SetMarked(!value_Renamed);
		}

		internal bool IsMarked()
		{
			return (flags & 1) != 0;
		}

		internal void SetMarked(bool value_Renamed)
		{
			if (value_Renamed)
			{
				flags = (ushort) (flags | 1);
			}
			else
			{
				flags = (ushort) (flags & ~1);
			}
		}

		internal bool IsFlagBit4Set()
		{
			return (flags & 4) != 0;
		}
		
		internal bool IsFlagBit8Set()
		{
			return (flags & 8) != 0;
		}
		
		internal void SetFlagBit8(bool value_Renamed)
		{
			if (value_Renamed)
			{
				flags = (ushort) (flags | 8);
			}
			else
			{
				flags = (ushort) (flags & ~8);
			}
		}
		
		internal void ClearDecodedText()
		{
			DecodedText = null;
		}

		/// <summary>
		/// Bit 32 takes precedence over bit 4, so a flags value of 36 reads as BuiltIn.
		/// </summary>
		internal ev.FieldKind GetKind()
		{
			if ((flags & 32) != 0)
			{
				return ev.FieldKind.BuiltIn;
			}
			else if ((flags & 4) != 0)
			{
				return ev.FieldKind.Procedure;
			}
			else
			{
				return ev.FieldKind.Normal;
			}
		}
		
		/// <summary>
		/// BuiltIn and Procedure each only add their bit and leave the other in place; Normal
		/// clears both. E.g. flags 4 followed by SetKind(BuiltIn) gives 36, which GetKind reports
		/// as BuiltIn.
		/// </summary>
		internal void SetKind(ev.FieldKind orientation)
		{
			switch (orientation)
			{
				case ev.FieldKind.BuiltIn: 
					flags = (ushort) (flags | 32);
					break;
				
				case ev.FieldKind.Procedure: 
					flags = (ushort) (flags | 4);
					break;
				
				case ev.FieldKind.Normal: 
					flags = (ushort) (flags & ~(32 | 4));
					break;
			}
		}
		
		public int GetPosition()
		{
			return position;
		}
		
		public void SetPosition(int value_Renamed)
		{
			position = value_Renamed;
		}
		
		/// <summary>
		/// Returns the first sheet index of a single reference when that reference lies in this
		/// book, otherwise -1. In the modern layout the token code sits at byte 4 and its 16-bit
		/// reference index at byte 5; in the older layout they sit at 2 and 3.
		/// </summary>
		internal int ResolveIndex()
		{
			int num = -1;
			if (GetContainer().GetWorkbook().IsModernLayout())
			{
				if (rawData != null && rawData.Length > 2)
				{
					switch (rawData[4])
					{
						case 58:
						case 59:
						case 90:
						case 91:
						case 122:
						case 123:
							int num2 = BitConverter.ToUInt16(rawData, 5);
							int num3 = container.ExternalSheets().GetSheetAt(num2);
							if (num3 == container.GetBookIndex())
							{
								num = container.ExternalSheets().GetFirstAt(num2);
							}
							break;
					}
				}
			}
			else
			{
				if (rawData != null && rawData.Length > 2)
				{
					switch (rawData[2])
					{
						case 58:
						case 59:
						case 90:
						case 91:
						case 122:
						case 123:
							int num4 = BitConverter.ToUInt16(rawData, 3);
							int num5 = container.ExternalSheets().GetSheetAt(num4);
							if (num5 == container.GetBookIndex())
							{
								num = container.ExternalSheets().GetFirstAt(num4);
							}
							break;
					}
				}
			}
			
			return num;
		}
		
		internal byte GetSpeciesIndex()
		{
			return speciesIndex;
		}
		
		/// <summary>
		/// Text starting with '=' is encoded through SetDecodedText; anything else is read as a
		/// named blob. Position stores scriptIndex + 1, so a scriptIndex of -1 gives a
		/// workbook-wide 0. An empty macroName throws at the first-character check.
		/// </summary>
		internal void InitializeFromSource(Runtime2.Workbook2 fmdef, int scriptIndex, string macroName, string macroType)
		{
			if (macroName[0] == '=')
			{
				SetDecodedText(macroName);
			}
			else
			{
				rawData = App.Crypto.ProviderDispatcher.ReadNamedBlob(fmdef, scriptIndex, macroName);
			}
			position = scriptIndex + 1;
			SetSpeciesByName(macroType);
		}
		
		/// <summary>
		/// Replacing the bytes drops the cached text, so the next read decodes again.
		/// </summary>
		internal void SetDataFromSource(int scriptIndex, Geometry3.Extent pageSetting)
		{
			rawData = App.Crypto.ProviderDispatcher.ReadBlob(container, scriptIndex, pageSetting);
			DecodedText = null;
		}
		
		/// <summary>
		/// Header: bytes 0-1 hold the flags, 2 the version, 3 the name length in characters, 4-5
		/// the formula length, 8-9 the position, and 10-13 the lengths of four optional texts. The
		/// name starts at 14 with a charset byte; a built-in entry instead keeps its index at byte
		/// 15, and its body starts at 16. num is the read offset through the formula and then the
		/// texts.
		/// </summary>
		internal void ParseBytes(byte[] contents)
		{
			flags = BitConverter.ToUInt16(contents, 0);
			version = (contents)[2];
			position = BitConverter.ToUInt16(contents, 8);
			
			int num = 14;
			byte length = (contents)[3];
			
			if (GetKind() == ev.FieldKind.BuiltIn)
			{
				// Built-in entries store an index instead of a name; an index above 13 leaves
				// speciesName as it was.
				speciesIndex = contents[15]; num = 16;
				switch (speciesIndex)
				{
					case 0: 
						speciesName = FeatureFlags.atbh(95624);
						break;
					
					case 1: 
						speciesName = FeatureFlags.atbh(95660);
						break;
					
					case 2: 
						speciesName = FeatureFlags.atbh(95682);
						break;
					
					case 3: 
						speciesName = FeatureFlags.atbh(95706);
						break;
					
					case 4: 
						speciesName = FeatureFlags.atbh(95724);
						break;
					
					case 5: 
						speciesName = FeatureFlags.atbh(95744);
						break;
					
					case 6: 
						speciesName = FeatureFlags.atbh(95764);
						break;
					
					case 7: 
						speciesName = FeatureFlags.atbh(95788);
						break;
					
					case 8: 
						speciesName = FeatureFlags.atbh(95816);
						break;
					
					case 9: 
						speciesName = FeatureFlags.atbh(95836);
						break;
					
					case 10: 
						speciesName = FeatureFlags.atbh(95858);
						break;
					
					case 11: 
						speciesName = FeatureFlags.atbh(95888);
						break;
					
					case 12: 
						speciesName = FeatureFlags.atbh(95922);
						break;
					
					case 13: 
						speciesName = FeatureFlags.atbh(95948);
						break;
					
					default: 
						break;
				}
			}
			else
			{
				byte charset = (contents)[14];
				byte[] temporaryByteArray;
				int count;
				
				// Charset 0 means one byte per character: each byte becomes the low byte of a
				// UTF-16LE unit whose high byte stays zero. E.g. length 3 reads bytes 15 to 17
				// into a 6-byte buffer, and num moves from 14 to 18.
				if (charset == 0)
				{
					temporaryByteArray = new byte[2 * length];
					for (count = 0; count < 2 * length; count++)
					{
						if (count % 2 == 0)
						{
							temporaryByteArray[count] = contents[15 + count / 2];
						}
					}
					speciesName = (new System.Text.UnicodeEncoding()).GetString(temporaryByteArray);
					num += length + 1;
				}
				else
				{
					// Otherwise each character takes two bytes, so length 3 moves num from 14 to
					// 21.
					speciesName = (new System.Text.UnicodeEncoding()).GetString(contents, 15, length * 2);
					num += 2 * length + 1;
				}
				
				// When the name contains a space, every occurrence of a fixed string is stripped
				// from it.
				if (speciesName != null && speciesName.IndexOf(' ') != - 1)
				{
					speciesName = speciesName.Replace(FeatureFlags.atbh(95982), "");
				}
				
				// A name found in this second table after upper-casing in the current culture is
				// stored upper-cased and switched to built-in, unlike in SetSpeciesByName, which
				// matches the name exactly.
				if (speciesName != null)
				{
					string s1 = speciesName.ToUpper(CultureInfo.CurrentCulture);
					if (LookupCache2.LookupCache2.jhh == null)
					{
						LookupCache2.LookupCache2.jhh = new Dictionary<string, int>(14)
						{
							{ FeatureFlags.atbh(95988), 0 },
							{ FeatureFlags.atbh(96024), 1 },
							{ FeatureFlags.atbh(96046), 2 },
							{ FeatureFlags.atbh(96070), 3 },
							{ FeatureFlags.atbh(96088), 4 },
							{ FeatureFlags.atbh(96108), 5 },
							{ FeatureFlags.atbh(96128), 6 },
							{ FeatureFlags.atbh(96152), 7 },
							{ FeatureFlags.atbh(96180), 8 },
							{ FeatureFlags.atbh(96200), 9 },
							{ FeatureFlags.atbh(96222), 10 },
							{ FeatureFlags.atbh(96252), 11 },
							{ FeatureFlags.atbh(96286), 12 },
							{ FeatureFlags.atbh(96312), 13 }
						};
					}
					int value;
					if (LookupCache2.LookupCache2.jhh.TryGetValue(s1, out value))
					{
						speciesIndex = (byte) value;
						speciesName = s1;
						SetKind(ev.FieldKind.BuiltIn);
					}
				}
			}

			// num7 is the formula length; num6 sums the four text lengths, so 0 means no texts
			// follow.
			int num7 = BitConverter.ToUInt16(contents, 4);
			int num6 = contents[10] + contents[11] + contents[12] + contents[13];
			
			if (num6 == 0)
			{
				// With no texts, a zero formula length leaves rawData untouched; otherwise every
				// byte from num onward becomes the body behind the two length bytes. E.g. a
				// 30-byte block with num 18 gives a 14-byte rawData.
				if (num7 == 0)
				{
					return ;
				}
				else
				{
					rawData = new byte[contents.Length - num + 2];
					System.Array.Copy(contents, 4, rawData, 0, 2);
					System.Array.Copy(contents, num, rawData, 2, rawData.Length - 2);
					return ;
				}
			}
			
			// With texts present the body is cut to exactly num7 bytes, so the texts start right
			// after it; e.g. num7 5 gives a 7-byte rawData and advances num by 5.
			if (num7 != 0)
			{
				rawData = new byte[num7 + 2];
				System.Array.Copy(contents, 4, rawData, 0, 2);
				System.Array.Copy(contents, num, rawData, 2, rawData.Length - 2);
				num += rawData.Length - 2;
			}
			
			// Each text has a leading flag byte: 0 means one byte per character read as ASCII, and
			// any other value means two-byte UTF-16LE. num then moves past the flag and the
			// characters.
			if (contents[10] != 0)
			{
				if (contents[num] == 0)
				{
					firstText = (new System.Text.ASCIIEncoding()).GetString(contents, num + 1, (int) contents[10]);
					num += 1 + contents[10];
				}
				else
				{
					firstText = (new System.Text.UnicodeEncoding()).GetString(contents, num + 1, contents[10] * 2);
					num += 1 + contents[10] * 2;
				}
			}
			
			if (contents[11] != 0)
			{
				if (contents[num] == 0)
				{
					secondText = (new System.Text.ASCIIEncoding()).GetString(contents, num + 1, (int) contents[11]);
					num += 1 + contents[11];
				}
				else
				{
					secondText = (new System.Text.UnicodeEncoding()).GetString(contents, num + 1, contents[11] * 2);
					num += 1 + contents[11] * 2;
				}
			}
			
			if (contents[12] != 0)
			{
				if (contents[num] == 0)
				{
					thirdText = (new System.Text.ASCIIEncoding()).GetString(contents, num + 1, (int) contents[12]);
					num += 1 + contents[12];
				}
				else
				{
					thirdText = (new System.Text.UnicodeEncoding()).GetString(contents, num + 1, contents[12] * 2);
					num += 1 + contents[12] * 2;
				}
			}
			
			if (contents[13] != 0)
			{
				if (contents[num] == 0)
				{
					fourthText = (new System.Text.ASCIIEncoding()).GetString(contents, num + 1, (int) contents[13]);
					num += 1 + contents[13];
				}
				else
				{
					fourthText = (new System.Text.UnicodeEncoding()).GetString(contents, num + 1, contents[13] * 2);
					num += 1 + contents[13] * 2;
				}
			}
		}
		
		/// <summary>
		/// Strips the header bytes: 2 at the front in the older layout; in the modern layout 4 at
		/// the front and 4 at the end. E.g. a 20-byte block gives 18 bytes in the older layout or
		/// 12 in the modern one.
		/// </summary>
		internal byte[] ExtractRawBytes()
		{
			if (rawData == null)
				return null;

			byte[] array;
			
			if (GetContainer().GetWorkbook().IsModernLayout())
			{
				array = new byte[rawData.Length - 8];
				System.Array.Copy(rawData, 4, array, 0, array.Length);
				return array;
			}

			byte[] array2 = new byte[rawData.Length - 2];
			System.Array.Copy(rawData, 2, array2, 0, array2.Length);
			return array2;
		}
		
		/// <summary>
		/// Copies every field except container and Metadata; the bytes are converted from the
		/// source container's context into this one, and the cached text is copied unchanged.
		/// </summary>
		internal void CopyFullState(PokemonRecord source)
		{
			speciesIndex = source.speciesIndex;
			position = source.position;
			speciesName = source.speciesName;
			flags = source.flags;
			rawData = FormulaEvaluation.CellFormulaService.ConvertValue(source.container, container, source.rawData, - 1, 0, 0);
			ownerName = source.ownerName;
			firstText = source.firstText;
			secondText = source.secondText;
			thirdText = source.thirdText;
			version = source.version;
			DecodedText = source.DecodedText;
			fourthText = source.fourthText;
		}
		
		/// <summary>
		/// Leaves the name and position alone and takes either converted bytes or text: if the
		/// source has a formula body (more than 2 bytes), rawData is replaced and DecodedText kept;
		/// otherwise only the text is copied and rawData is kept.
		/// </summary>
		internal void CopyStateFrom(PokemonRecord source)
		{
			flags = source.flags;
			speciesIndex = source.speciesIndex;
			ownerName = source.ownerName;
			firstText = source.firstText;
			secondText = source.secondText;
			thirdText = source.thirdText;
			version = source.version;
			fourthText = source.fourthText;
			if (source.rawData != null && source.rawData.Length > 2)
			{
				rawData = FormulaEvaluation.CellFormulaService.ConvertValue(source.container, container, source.rawData, - 1, 0, 0);
				return ;
			}
			DecodedText = source.DecodedText;
		}
		
		/// <summary>
		/// Like CopyStateFrom, but it always copies the cached text, and after converting a formula
		/// body it passes the new bytes with iRefTab and iFileIndex to WriteTable.
		/// </summary>
		internal void CopyStateWithHistory(PokemonRecord source, Hashtable iRefTab, int iFileIndex)
		{
			flags = source.flags;
			speciesIndex = source.speciesIndex;
			ownerName = source.ownerName;
			firstText = source.firstText;
			secondText = source.secondText;
			thirdText = source.thirdText;
			version = source.version;
			DecodedText = source.DecodedText;
			fourthText = source.fourthText;
			if (source.rawData != null && source.rawData.Length > 2)
			{
				rawData = FormulaEvaluation.CellFormulaService.ConvertValue(source.container, container, source.rawData, - 1, 0, 0);
				global::Serialization2.PayloadCodec.WriteTable(GetContainer(), iRefTab, false, iFileIndex, - 1, - 1, rawData);
			}
		}
		
		internal void DecrementPosition()
		{
			position--;
		}
		
		internal bool IsValidForExport()
		{
			return App.Crypto.ProviderDispatcher.VerifyBlock(container, rawData, - 1);
		}
		
		/// <summary>
		/// Formats the name and the decoded text, so a call can trigger decoding.
		/// </summary>
		public override string ToString()
		{
			return System.String.Format(FeatureFlags.atbh(96346), GetSpeciesName(), GetDecodedText());
		}
		
		/// <summary>
		/// First tries to read a region straight from the bytes. If that fails and
		/// includeTermination is set, the formula is resolved and evaluated when its top node has
		/// one of three fixed names. A range result becomes five ints: the reference index (looked
		/// up or added), then start row, start column, end row and end column.
		/// </summary>
		internal int[] GetLocationIndices(int index, int segment, bool includeTermination)
		{
			int[] array = App.Crypto.ProviderDispatcher.ComputeRegions(container, rawData, - 1, true, index, segment);
			
			if (array == null && rawData != null)
			{
				if (includeTermination)
				{
					EngineRouter.EngineWrapper engine = new EngineRouter.EngineWrapper(container.GetWorkbook());
					
					App.Charting.Expressions.FormulaNode node = container.GetFormulaService().ResolveSharedFormula(this, null);
					
					if (node != null && node.GetName() != null)
					{
						string text = node.GetName();
						string text2 = text;

						if (text2 != null && ((text2 == FeatureFlags.atbh(96424)) || (text2 == FeatureFlags.atbh(96440)) || (text2 == FeatureFlags.atbh(96460))))
						{
							object obj = engine.EvaluateFormula(node, null);
							if (obj != null && (obj is ask.RangeReference))
							{
								ask.RangeReference reference = (ask.RangeReference) obj;
								array = new int[5];
								array[0] = container.ExternalSheets().FindOrAddSingle(reference.ahkh, reference.ahki);
								array[1] = reference.ahkk.RowStart;
								array[2] = reference.ahkk.ColumnStart;
								array[3] = reference.ahkk.RowEnd;
								array[4] = reference.ahkk.ColumnEnd;
							}
						}
					}
				}
			}
			
			return array;
		}

		/// <summary>
		/// Turns the five indices into a sheet range, swapping the columns so start is not after
		/// end; e.g. columns 7 and 3 become 3 to 7, a width of 5. Rows are used as given. Returns
		/// null when there is no region or the reference points to another book.
		/// </summary>
		internal global::Ranges2.Range2 GetLocationRecord()
		{
			int[] array = GetLocationIndices(0, 0, true);
			
			if (array == null)
			{
				return null;
			}
			
			int num = array[0];
			int num3 = array[1];
			int num4 = array[2];
			int num2 = array[3];
			int num5 = array[4];
			
			if (num5 < num4)
			{
				int num6 = num4;
				num4 = num5;
				num5 = num6;
			}
			
			int book = container.ExternalSheets().GetSheetAt(num);
			
			if (book != container.GetBookIndex())
			{
				return null;
			}
			
			int index = container.ExternalSheets().GetFirstAt(num);
			
			if (index >= 0 && index <= container.Count)
			{
				Spreadsheet5.Worksheet2 worksheet = container.GetSheet(index).SheetData();
				global::Ranges2.Range2 range = worksheet.CreateRange(num3, num4, num2 - num3 + 1, num5 - num4 + 1);
				
				// Sheet-scoped entries get the sheet name, a fixed separator and the entry name;
				// the sheet name is not wrapped here as it is in DisplayName.
				if (position != 0)
				{
					range.SetNameInternal(container.GetSheet(position - 1).Name() + FeatureFlags.atbh(96466) + speciesName);
				}
				else
				{
					range.SetNameInternal(speciesName);
				}
				
				return range;
			}
			
			return null;
		}
		
		/// <summary>
		/// rawData is handed to the codec writer together with the sheet; the cached text is
		/// cleared so the next read decodes the bytes again.
		/// </summary>
		internal void InsertAt(int scriptIndex, int sheetIndex, int segmentIndex)
		{
			global::Serialization2.PayloadCodec.WriteRangeA(container.GetSheet(scriptIndex), false, sheetIndex, segmentIndex, sheetIndex, sheetIndex, - 1, - 1, rawData);
			DecodedText = null;
		}
		
		/// <summary>
		/// Same pattern as InsertAt, through the other writer.
		/// </summary>
		internal void RemoveAt(int scriptIndex, int sheetIndex, int segmentIndex)
		{
			global::Serialization2.PayloadCodec.WriteRangeB(container.GetSheet(scriptIndex), false, sheetIndex, segmentIndex, sheetIndex, sheetIndex, - 1, - 1, rawData);
			DecodedText = null;
		}
		
		/// <summary>
		/// Returns null when there is no formula body, when the reader returns null, or when the
		/// list is empty; otherwise each item is cast to a range.
		/// </summary>
		public global::Ranges2.Range2[] GetLinkedRecords()
		{
			if (rawData == null || rawData.Length <= 2)
			{
				return null;
			}
			System.Collections.ArrayList arrayList = global::Serialization2.PayloadCodec.ReadArrayList(rawData, - 1, - 1, container, null);
			if (arrayList == null)
			{
				return null;
			}
			if (arrayList.Count != 0)
			{
				global::Ranges2.Range2[] array = new global::Ranges2.Range2[arrayList.Count];
				
				for (int i = 0; i < arrayList.Count; i++)
				{
					array[i] = (global::Ranges2.Range2) arrayList[i];
				}
				
				return array;
			}
			return null;
		}
		
		/// <summary>
		/// Fallback when no direct region exists: text starting with a fixed prefix is resolved and
		/// evaluated. A range result whose sheet index is within bounds becomes a new range; an
		/// out-of-bounds one returns null, and any other result returns the null from
		/// GetLocationRecord.
		/// </summary>
		public global::Ranges2.Range2 GetRecordFromLink()
		{
			global::Ranges2.Range2 result = GetLocationRecord();
			if (result != null)
			{
				return result;
			}
			string text = GetDecodedText();
			if (text != null && text.StartsWith(FeatureFlags.atbh(96472)))
			{
				EngineRouter.EngineWrapper engine = new EngineRouter.EngineWrapper(container.GetWorkbook());
				
				App.Charting.Expressions.FormulaNode node = container.GetFormulaService().ResolveSharedFormula(this, null);
				
				object obj = engine.EvaluateFormula(node, null);
				
				if (obj is ask.RangeReference)
				{
					ask.RangeReference reference = (ask.RangeReference) obj;
					
					if (reference.ahki >= 0 && reference.ahki <= container.Count)
					{
						result = new global::Ranges2.Range2(reference.ahkk.RowStart, reference.ahkk.ColumnStart, reference.ahkk.RowEnd - reference.ahkk.RowStart + 1, reference.ahkk.ColumnEnd - reference.ahkk.ColumnStart + 1, container.GetSheet(reference.ahki).SheetData());
					}
					else
					{
						return null;
					}
				}
			}
			return result;
		}
		
		/// <summary>
		/// Clears both forms, so neither a stale text nor stale bytes remain.
		/// </summary>
		internal void ClearData()
		{
			rawData = null;
			DecodedText = null;
		}
	}
}
