/*
 * Builds a chart point list from a binary color-stop table, either an embedded gradient table
 * chosen by color model or a raw byte array. The table starts with a 16-bit count at offset 0 and
 * a 16-bit stride at offset 4; records begin at offset 6 and are read 8 bytes at a time.
 * ParseBytes can reverse the stops and can mirror them into a symmetric sequence. GetResourceBytes
 * separately maps preset formats to embedded texture bytes.
 */
namespace BinaryParsing
{
	using System;
	using ahc;
	using ey;
	using Graphing;
	using bel;
	using ChartData;
	using Charting4;
	using cdv;

	internal class TableReader
	{
		internal static ChartSeriesList ParseFromSource(Series2 series, ColorModel2 source, bool reverse, bool mirror)
		{
			byte[] data = EmbeddedData.GetGradientColorTable(source);
			return TableReader.ParseBytes(series, data, reverse, mirror);
		}

		internal static ChartSeriesList ParseBytes(Series2 series, byte[] data, bool reverse, bool mirror)
		{
			int count = (int)BitConverter.ToUInt16(data, 0);
			int stride = (int)BitConverter.ToUInt16(data, 4);
			// A table that fails this header check yields null instead of a list.
			if (stride != 8 && count * stride != data.Length - 6)
				return null;
			int offset = 6;
			ChartSeriesList points = new ChartSeriesList(series);
			for (int index = 0; index < count; index++)
			{
				DataPoint point = new DataPoint(points);
				// The first three record bytes become the color, with the first byte highest, and
				// the fourth byte is skipped.
				point.color.SetColor(ValueKind.Rgb, (int)(data[offset]) << 16 | (int)(data[offset + 1]) << 8 | (int)(data[offset + 2]));
				offset += 4;
				// The position is fixed point: a 16-bit fraction in machine byte order plus a
				// whole-number byte, scaled by 100. Fraction 32768 with whole byte 0 gives 50. The
				// record's last byte is skipped.
				point.SetValue((BitConverter.ToUInt16(data, offset) / 65536f + data[offset + 2]) * 100f);
				offset += 4;
				if (reverse)
				{
					// Reversing turns each position into 100 minus itself and prepends the point,
					// so the list comes out in reverse order.
					point.SetValue(100.0 - point.GetValue());
					points.InsertItem(0, point);
				}
				else
				{
					points.AddItem(point);
				}
			}
			// Mirroring halves every original position and inserts each mirror at index count,
			// which places the mirrors after the originals in reverse order. A point at 50 after
			// halving gets no mirror, so stops 0, 50, 100 become 0, 25, 50, 75, 100.
			if (mirror)
			{
				for (int j = 0; j < count; j++)
				{
					DataPoint current = points.GetItem(j);
					current.SetValue(current.GetValue() / 2.0);
					if (100.0 - current.GetValue() != current.GetValue())
					{
						DataPoint mirrored = new DataPoint(points);
						mirrored.SetValue(100.0 - current.GetValue());
						mirrored.color.CopyFrom(current.color);
						points.InsertItem(count, mirrored);
					}
				}
			}
			return points;
		}

		/// <summary>
		/// Returns the embedded texture for each preset from Preset0 to Preset23, and null for any
		/// other value.
		/// </summary>
		internal static byte[] GetResourceBytes(DataFormat format)
		{
			switch (format)
			{
			case DataFormat.Preset0:
				return EmbeddedData.GetPresetTexture0();
			case DataFormat.Preset1:
				return EmbeddedData.GetPresetTexture1();
			case DataFormat.Preset2:
				return EmbeddedData.GetPresetTexture2();
			case DataFormat.Preset3:
				return EmbeddedData.GetPresetTexture3();
			case DataFormat.Preset4:
				return EmbeddedData.GetPresetTexture4();
			case DataFormat.Preset5:
				return EmbeddedData.GetPresetTexture5();
			case DataFormat.Preset6:
				return EmbeddedData.GetPresetTexture6();
			case DataFormat.Preset7:
				return EmbeddedData.GetPresetTexture7();
			case DataFormat.Preset8:
				return EmbeddedData.GetPresetTexture8();
			case DataFormat.Preset9:
				return EmbeddedData.GetPresetTexture9();
			case DataFormat.Preset10:
				return EmbeddedData.GetPresetTexture10();
			case DataFormat.Preset11:
				return EmbeddedData.GetPresetTexture11();
			case DataFormat.Preset12:
				return EmbeddedData.GetPresetTexture12();
			case DataFormat.Preset13:
				return EmbeddedData.GetPresetTexture13();
			case DataFormat.Preset14:
				return EmbeddedData.GetPresetTexture14();
			case DataFormat.Preset15:
				return EmbeddedData.GetPresetTexture15();
			case DataFormat.Preset16:
				return EmbeddedData.GetPresetTexture16();
			case DataFormat.Preset17:
				return EmbeddedData.GetPresetTexture17();
			case DataFormat.Preset18:
				return EmbeddedData.GetPresetTexture18();
			case DataFormat.Preset19:
				return EmbeddedData.GetPresetTexture19();
			case DataFormat.Preset20:
				return EmbeddedData.GetPresetTexture20();
			case DataFormat.Preset21:
				return EmbeddedData.GetPresetTexture21();
			case DataFormat.Preset22:
				return EmbeddedData.GetPresetTexture22();
			case DataFormat.Preset23:
				return EmbeddedData.GetPresetTexture23();
			default:
				return null;
			}
		}
	}
}
