/*
 * Stores property entries by 16-bit id for an owner object. Typed getters and setters decode
 * packed forms: 16.16 fixed point, paired flag bits and coded colors. Some reads rewrite entries
 * in place. GetColor caches a decoded Color, and get_ComplexData replaces stored bytes with a
 * parsed hyperlink. ComputeSize turns hyperlinks back into Binary entries, and WriteTo depends on
 * this because it calls ComputeSize before writing the record. A hyperlink's screen tip travels
 * between the two directions through id 50061 of the owner shape's secondary block.
 */
using System;

using System.Collections;

using System.Drawing;

using System.Reflection;

using System.Text;

using Runtime2;

using axz;

using azs;

using bwf;

using cae;

using Spreadsheet9;

using Drawing;

using Graphics.Records;

using Hyperlinks;

using Links;

using MaskedOrdering;

namespace PropertyBags
{
	[DefaultMember("Item")]
	internal class PropertyTable
	{
		/// <summary>
		/// Maps each id, boxed as a ushort, to its PackedEntry. A boxed int never equals a boxed
		/// ushort, so the int overloads below cast to ushort before looking anything up.
		/// </summary>
		private Hashtable entries;

		/// <summary>
		/// Only a GraphicsObject or CellValue owner gives access to a workbook palette, and only a
		/// GraphicsObject gives access to a secondary block.
		/// </summary>
		private object owner;

		internal PropertyTable(object owner)
		{
			this.owner = owner;

			entries = new Hashtable();
		}

		/// <summary>
		/// The workbook of the shape that owns this table; null for a table without a shape.
		/// </summary>
		internal Runtime2.Workbook2 Palette
		{
			get
			{
				if (owner is GraphicsObject)
					return ((GraphicsObject)owner).GetContext().GetWorkbook();
				return null;
			}
		}

		internal void ClearAll()
		{
			entries.Clear();
		}

		internal bool Contains(ushort id)
		{
			return entries.ContainsKey(id);
		}

		internal void RemoveRange(ushort first, ushort last)
		{
			// Both ends are inclusive, so first 10 and last 12 remove three ids. A first above
			// last removes nothing.
			for (ushort id = first; id <= last; id++)
			{
				entries.Remove(id);
			}
		}

		internal void Remove(ushort id)
		{
			entries.Remove(id);
		}

		internal void CopyFrom(PropertyTable source)
		{
			// The clone is emptied at once, so the effect is a fresh empty table that the loop
			// then fills.
			entries = (Hashtable)source.entries.Clone();

			entries.Clear();

			IEnumerator enumerator = source.entries.Values.GetEnumerator();

			while (enumerator.MoveNext())
			{
				PackedEntry entry = (PackedEntry)enumerator.Current;

				object key = entry.GetRawValue();

				HyperlinkModel hyperlink;

				// Hyperlink models and byte arrays are copied so that later edits to them through
				// one table do not reach the other.
				switch (entry.GetPropertyType())
				{
				case PropertyType.Hyperlink:

					hyperlink = new HyperlinkModel();

					hyperlink.CopyFrom((HyperlinkModel)key);

					key = hyperlink;

					break;

				case PropertyType.Binary:

					key = ((byte[])key).Clone();

					break;
				}

				PackedEntry copy = new PackedEntry(entry.GetId(), entry.GetPropertyType(), key);

				entries.Add(copy.GetId(), copy);
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int get_Count()
		{
			return entries.Count;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal ArrayList get_SortedEntries()
		{
			ArrayList arrayList = new ArrayList();

			foreach (PackedEntry value in entries.Values)
			{
				arrayList.Add(value);
			}

			// The comparer fixes the order in which WriteTo lays out both the fixed entries and
			// their appended payloads.
			arrayList.Sort(new PackedIndexComparer());

			return arrayList;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int ComputeSize()
		{
			HyperlinkModel hyperlink = null;

			// Each entry takes six bytes in the fixed part: a two-byte id and a four-byte value,
			// matching the per-entry step in WriteTo. Payloads of complex entries are added on
			// top.
			int num = entries.Count * 6;

			foreach (PackedEntry value in entries.Values)
			{
				if (value.IsComplex())
				{
					switch (value.GetPropertyType())
					{
					case PropertyType.Text:
					{
						string text = (string)value.GetRawValue();

						// UTF-16 takes two bytes per character plus a two-byte terminator, so "ab"
						// adds 6 and the entry counts 12 in all.
						num += text.Length * 2 + 2;

						break;
					}
					case PropertyType.Hyperlink:
					{
						hyperlink = (HyperlinkModel)value.GetRawValue();

						// The hyperlink is serialized and stored back as Binary with the writer's
						// first eight bytes dropped, so this sizing call also changes the entry.
						// get_ComplexData puts eight bytes back before parsing.
						HyperlinkWriter writer = new HyperlinkWriter(hyperlink.Target, "", hyperlink.Address, hyperlink);

						int num3 = writer.GetPayloadLength() - 8;

						byte[] array = new byte[num3];

						Array.Copy(writer.GetPayload(), 8, array, 0, num3);

						value.SetRawValue(array);

						value.SetPropertyType(PropertyType.Binary);

						num += num3;

						break;
					}
					case PropertyType.Binary:

						num += ((byte[])value.GetRawValue()).Length;

						break;

					case PropertyType.Complex:

						num += ((byte[])value.GetRawValue()).Length;

						break;
					}
				}
			}

			// Only the last hyperlink converted during this call is seen here, and only on the
			// call that converts it, since later calls find a Binary entry. Its screen tip goes to
			// id 50061 of the secondary block, where get_ComplexData takes it back.
			if (owner is GraphicsObject && hyperlink != null && hyperlink.ScreenTip != null && hyperlink.ScreenTip != "")
			{
				((GraphicsObject)owner).EnsureSecondaryBlock().SetEntry(50061, PropertyType.Text, hyperlink.ScreenTip);
			}

			return num;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal PackedEntry GetEntry(ushort id)
		{
			return (PackedEntry)entries[id];
		}

		internal static bool IsBooleanProperty(ushort id, int value)
		{
			if (value == 0)
			{
				return false;
			}

			// The mask keeps the low 14 bits, so an id carrying either of the top two bits matches
			// by its base number. A zero value is never boolean.
			switch (id & 16383)
			{
			case 325:
			case 326:
			case 337:
			case 341:
			case 342:
			case 343:
				return true;
			}

			return false;
		}

		internal void SetEntry(ushort id, PropertyType type, object value)
		{
			if (value == null)
			{
				Remove(id);

				return;
			}

			// A boxed uint would make the (int) unboxing in the getters throw, so it is stored as
			// an int with the same bit pattern, turning 0xFFFFFFFF into -1.
			if (type == PropertyType.Integer && value is uint)
			{
				value = (int)(uint)value;
			}

			PackedEntry entry = GetEntry(id);

			// An existing entry is changed in place, so a PackedEntry already handed out sees the
			// new type and value.
			if (entry != null)
			{
				entry.SetPropertyType(type);

				entry.SetRawValue(value);
			}
			else
			{
				entries.Add(id, new PackedEntry(id, type, value));
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal HyperlinkModel get_ComplexData()
		{
			PackedEntry entry = GetEntry(50050);

			if (entry == null)
			{
				return null;
			}

			if (entry.GetPropertyType() != PropertyType.Binary)
			{
				if (entry.GetPropertyType() == PropertyType.Hyperlink)
				{
					return (HyperlinkModel)entry.GetRawValue();
				}

				return null;
			}

			byte[] array = (byte[])entry.GetRawValue();

			RangeCollection ranges = new RangeCollection(null);

			// Eight leading zero bytes take the place of the header that ComputeSize stripped,
			// restoring the layout ParseBinaryRecord reads.
			byte[] array2 = new byte[array.Length + 8];

			Array.Copy(array, 0, array2, 8, array.Length);

			ranges.ParseBinaryRecord(array2);

			// The parsed hyperlink replaces the bytes, so later calls return it straight from the
			// Hyperlink branch.
			entry.SetPropertyType(PropertyType.Hyperlink);

			entry.SetRawValue(ranges.GetRangeAt(0));

			if (owner is GraphicsObject)
			{
				GraphicsObject graphicsObject = (GraphicsObject)owner;

				// The secondary block is read only when it already exists. A nonempty screen tip
				// at 50061 moves onto the hyperlink and is removed there, undoing the move in
				// ComputeSize.
				if (graphicsObject.GetSecondaryBlock() != null)
				{
					string text = graphicsObject.EnsureSecondaryBlock().GetString(50061);

					if (text != null && text != "")
					{
						ranges.GetRangeAt(0).SetScreenTip(text);

						graphicsObject.EnsureSecondaryBlock().Remove(50061);
					}
				}
			}

			return ranges.GetRangeAt(0);
		}

		internal byte[] GetBytes(ushort id)
		{
			PackedEntry entry = GetEntry(id);

			if (entry == null)
			{
				return null;
			}

			if (entry.GetPropertyType() == PropertyType.Binary)
			{
				return (byte[])entry.GetRawValue();
			}

			return null;
		}

		internal string GetString(ushort id)
		{
			PackedEntry entry = GetEntry(id);

			if (entry == null)
			{
				// A missing id gives an empty string, while a hyperlink or an unhandled type gives
				// null.
				return "";
			}

			switch (entry.GetPropertyType())
			{
			case PropertyType.Text:
				return (string)entry.GetRawValue();

			case PropertyType.Hyperlink:
				return null;

			case PropertyType.Binary:
			{
				byte[] array = (byte[])entry.GetRawValue();

				// The last two bytes are the terminator that WriteTo and ComputeSize count, so
				// they are left out of the text.
				return Encoding.Unicode.GetString(array, 0, array.Length - 2);
			}
			}

			return null;
		}

		internal string GetString(int id) { return GetString((ushort)id); }

		internal PackedEntry GetEntry(int id) { return GetEntry((ushort)id); }

		internal void Remove(int id) { Remove((ushort)id); }

		/// <summary>
		/// The value stored under the property id, null when the table has none.
		/// </summary>
		internal object GetValue(int id)
		{
			PackedEntry entry = GetEntry((ushort)id);
			return entry == null ? null : entry.GetRawValue();
		}

		internal int GetInt(int id, int defaultValue) { return GetInt((ushort)id, defaultValue); }

		internal void SetEntry(int id, PropertyType type, object value) { SetEntry((ushort)id, type, value); }

		internal int GetInt(ushort id, int defaultValue)
		{
			PackedEntry entry = GetEntry(id);

			if (entry == null)
			{
				return defaultValue;
			}

			object value = entry.GetRawValue();

			// A cached Color becomes an int with alpha dropped: ToArgb of (255, 0, 0) is
			// 0xFFFF0000, which masks to 0xFF0000.
			if (value is Color)
			{
				return ((Color)value).ToArgb() & 16777215;
			}
			// Any other raw value must be a boxed int, or the unboxing throws.
			return (int)entry.GetRawValue();
		}

		internal bool GetFlag(ushort id, int bit, bool defaultValue)
		{
			PackedEntry entry = GetEntry(id);

			if (entry == null)
			{
				return defaultValue;
			}

			// The high 16 bits mark which flags are set at all, and the low 16 bits hold their
			// values. For bit 3 the mask is 8, so 0x00080008 gives true, 0x00080000 gives false,
			// and 0x00000008 gives the default because its marker is clear.
			uint num = (uint)(int)entry.GetRawValue();

			int num2 = 1 << bit;

			if (((long)(num >> 16) & (long)num2) == 0)
			{
				return defaultValue;
			}

			return ((long)num & (long)num2) != 0;
		}

		internal void SetFlag(ushort id, int bit, bool value)
		{
			uint num = (uint)(1 << bit);

			PackedEntry entry = GetEntry(id);

			// A missing entry is created as integer zero so the flag can be merged into it.
			if (entry == null)
			{
				entry = new PackedEntry(id, PropertyType.Integer, 0);

				entries.Add(id, entry);
			}

			uint num2 = (uint)(int)entry.GetRawValue();

			uint num3 = num << 16;

			// Both the marker and the value bit are cleared, then the marker is always set and the
			// value bit only for true. For bit 2 on zero, true gives 0x00040004 and false gives
			// 0x00040000, which GetFlag reads as false rather than the default.
			num2 &= ~(num3 + num);

			num2 |= (value ? (num3 + num) : (num << 16));

			entry.SetRawValue((int)num2);
		}

		internal float GetFloat(ushort id, float defaultValue)
		{
			PackedEntry entry = GetEntry(id);

			if (entry == null)
			{
				return defaultValue;
			}

			int num = (int)entry.GetRawValue();

			// The value is 16.16 fixed point, so 0x00018000 decodes to 1 + 32768/65536 = 1.5. The
			// arithmetic shift keeps negatives right: -98304 decodes to -2 + 0.5 = -1.5.
			return (float)(num >> 16) + (float)(num & 65535) / 65536f;
		}

		internal void SetFloat(ushort id, float value)
		{
			int num = (int)value;

			// The whole part goes to the high 16 bits and the truncated fraction to the low ones.
			// For example, -1.5 gives (-1 << 16) + (-32768) = -98304, which decodes back to -1.5.
			int encoded = (num << 16) + (int)((value - (float)num) * 65536f);

			SetEntry(id, PropertyType.Integer, encoded);
		}

		internal static int EncodeFixed(float value)
		{
			// Uses the same encoding as SetFloat; WriteTo applies it to the angle at id 4.
			int num = (int)value;

			return (num << 16) + (int)((value - (float)num) * 65536f);
		}

		internal static float DecodeFixed(int value)
		{
			return (float)(value >> 16) + (float)(value & 65535) / 65536f;
		}

		private Workbook2 PaletteWorkbook()
		{
			if (owner is GraphicsObject)
			{
				return Palette;
			}

			if (owner is CellValue)
			{
				// A CellValue owner reaches its workbook through its base fill's chart.
				return ((CellValue)owner).GetBaseFill().GetChart().GetWorkbook();
			}

			return null;
		}

		internal Color GetColor(ushort id, Color defaultColor)
		{
			PackedEntry entry = GetEntry(id);

			if (entry == null)
			{
				return defaultColor;
			}

			if (entry.GetPropertyType() == PropertyType.Color)
			{
				return (Color)entry.GetRawValue();
			}

			int num = (int)entry.GetRawValue();

			Color color;

			// The top byte of the stored int picks how the low three bytes are read.
			switch (num >> 24 & 255)
			{
			case 0:
			case 2:
			case 4:
			{
				// Red sits in the lowest byte, so 0x00332211 gives R 0x11, G 0x22, B 0x33. The
				// Color is cached with type Color, so later reads and WriteTo take the Color path.
				color = Color.FromArgb(num & 255, num >> 8 & 255, num >> 16 & 255);

				entry.SetRawValue(color);

				entry.SetPropertyType(PropertyType.Color);

				return color;
			}

			case 1:
			case 8:
			{
				// The low 24 bits are a code looked up in the owner workbook's palette. An empty
				// result returns the default and leaves the entry untouched.
				color = PaletteWorkbook().GetPalette().GetColorByCode(num & 16777215);

				if (color.IsEmpty)
				{
					return defaultColor;
				}

				entry.SetRawValue(color);

				entry.SetPropertyType(PropertyType.Color);

				return color;
			}

			// Any other kind also returns the default without changing the entry.
			default:
				return defaultColor;
			}
		}

		internal bool IsVisibleColor(ushort id)
		{
			PackedEntry entry = GetEntry(id);

			if (entry == null)
			{
				return true;
			}

			if (entry.GetPropertyType() == PropertyType.Color)
			{
				return ColorHelper.IsEmpty((Color)entry.GetRawValue());
			}

			int value = (int)entry.GetRawValue();

			// Kind 16 gives true, kinds 1 and 8 give true for codes of 64 and up, and every other
			// kind gives false.
			switch (value >> 24 & 255)
			{
			case 16:
				return true;

			case 1:
			case 8:
				return (value & 16777215) >= 64;
			}

			return false;
		}

		internal int WriteTo(DrawingObject drawingObject, byte[] buffer, int position, bool secondary)
		{
			// The first header word holds 3 in its low four bits and the entry count above them,
			// which fits counts up to 4095.
			ushort value = (ushort)(3 | (ushort)(get_Count() << 4));

			Array.Copy(BitConverter.GetBytes(value), 0, buffer, position, 2);

			// The secondary flag only selects the two record-type bytes.
			if (secondary)
			{
				buffer[position + 2] = 34;

				buffer[position + 3] = 241;
			}
			else
			{
				buffer[position + 2] = 11;

				buffer[position + 3] = 240;
			}

			// ComputeSize must run before the entries are listed, because it turns hyperlinks into
			// Binary entries the loop can write. Its total also fills the length field.
			int num = ComputeSize();

			Array.Copy(BitConverter.GetBytes(num), 0, buffer, position + 4, 4);

			position += 8;

			ArrayList arrayList = get_SortedEntries();

			// Payloads start right after the fixed part of six bytes per entry: with two entries,
			// twelve bytes past the header. num2 advances through them in sorted order.
			int num2 = position + arrayList.Count * 6;

			IEnumerator enumerator = arrayList.GetEnumerator();

			try
			{
				while (enumerator.MoveNext())
				{
					PackedEntry entry = (PackedEntry)enumerator.Current;

					Array.Copy(BitConverter.GetBytes(entry.GetId()), 0, buffer, position, 2);

					switch (entry.GetPropertyType())
					{
					case PropertyType.Integer:
					{
						// Id 4 is a fixed-point angle. When exactly one of IsFlippedHorizontally and IsFlippedVertically holds, it
						// is negated and then wrapped into 0..360, so 30 becomes 330.
						if (entry.GetId() == 4)
						{
							double num3 = DecodeFixed((int)entry.GetRawValue());

							if (drawingObject != null && drawingObject.IsFlippedHorizontally() ^ drawingObject.IsFlippedVertically())
							{
								num3 = -num3;
							}

							if (num3 < 0.0)
							{
								num3 += 360.0;
							}

							int value2 = EncodeFixed((float)num3);

							Array.Copy(BitConverter.GetBytes(value2), 0, buffer, position + 2, 4);
						}
						else
						{
							Array.Copy(BitConverter.GetBytes((int)entry.GetRawValue()), 0, buffer, position + 2, 4);
						}
						break;
					}
					case PropertyType.Color:
					{
						Color color = (Color)entry.GetRawValue();

						// An empty color is written with 8 in the top value byte, the palette kind
						// GetColor reads, and id 448 also gets code 64. Read back, code 64 passes
						// IsVisibleColor's check and code 0 does not. Other value bytes keep
						// whatever the buffer holds.
						if (ColorHelper.IsEmpty(color))
						{
							ushort num4 = entry.GetId();

							if (num4 == 448)
							{
								buffer[position + 2] = 64;
							}

							buffer[position + 5] = 8;
						}
						else
						{
							// R, G and B fill the three low value bytes, the layout GetColor's
							// kind 0 reads.
							buffer[position + 2] = color.R;

							buffer[position + 3] = color.G;

							buffer[position + 4] = color.B;
						}
						break;
					}
					case PropertyType.Text:
					{
						byte[] array = Encoding.Unicode.GetBytes((string)entry.GetRawValue());

						// The length counts two terminator bytes that are not copied. num2 still
						// skips them, matching length * 2 + 2 in ComputeSize.
						Array.Copy(BitConverter.GetBytes(array.Length + 2), 0, buffer, position + 2, 4);

						Array.Copy(array, 0, buffer, num2, array.Length);

						num2 += array.Length + 2;

						break;
					}
					case PropertyType.Binary:
					{
						byte[] array2 = (byte[])entry.GetRawValue();

						Array.Copy(BitConverter.GetBytes(array2.Length), 0, buffer, position + 2, 4);

						Array.Copy(array2, 0, buffer, num2, array2.Length);

						num2 += array2.Length;

						break;
					}
					case PropertyType.Complex:
					{
						byte[] array3 = (byte[])entry.GetRawValue();

						// The value field holds six less than the array length while the whole
						// array is appended, and ComputeSize counts the full length.
						Array.Copy(BitConverter.GetBytes(array3.Length - 6), 0, buffer, position + 2, 4);

						Array.Copy(array3, 0, buffer, num2, array3.Length);

						num2 += array3.Length;

						break;
					}
					}

					position += 6;
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;

				if (disposable != null)
				{
					disposable.Dispose();
				}
			}

			// The result is the number of bytes the record takes: the eight-byte header plus the
			// size from ComputeSize.
			return num + 8;
		}
	}
}
