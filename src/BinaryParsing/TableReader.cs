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

	/// <summary>
	/// Turns a built-in gradient preset's byte table into a list of colour stops, one stop per
	/// table entry.
	/// </summary>
	internal class TableReader
	{
		internal static ChartSeriesList ParseFromSource(Series2 series, ColorModel2 source, bool reverse, bool mirror)
		{
			byte[] data = EmbeddedData.wxq(source);
			return TableReader.ParseBytes(series, data, reverse, mirror);
		}

		/// <summary>
		/// Header is six bytes: stop count as a UInt16 at offset 0 and entry stride as a UInt16 at
		/// offset 4. Each entry is eight bytes: three colour bytes, one ignored byte, a UInt16
		/// fraction and a whole-number byte.
		/// </summary>
		internal static ChartSeriesList ParseBytes(Series2 series, byte[] data, bool reverse, bool mirror)
		{
			int count = (int)BitConverter.ToUInt16(data, 0);
			int stride = (int)BitConverter.ToUInt16(data, 4);
			if (stride != 8 && count * stride != data.Length - 6)
				return null;
			int offset = 6;
			ChartSeriesList points = new ChartSeriesList(series);
			for (int index = 0; index < count; index++)
			{
				DataPoint point = new DataPoint(points);
				// Packs the three colour bytes as R<<16 | G<<8 | B.
				point.color.SetColor(ValueKind.Rgb, (int)(data[offset]) << 16 | (int)(data[offset + 1]) << 8 | (int)(data[offset + 2]));
				offset += 4;
				// Position in percent is (fraction / 65536 + whole byte) * 100. For example,
				// fraction 32768 with whole byte 0 gives 0.5 * 100 = 50.
				point.SetValue((BitConverter.ToUInt16(data, offset) / 65536f + data[offset + 2]) * 100f);
				offset += 4;
				if (reverse)
				{
					// Reversed stops are flipped to 100 - p and prepended, so the list ends up in
					// reversed order.
					point.SetValue(100.0 - point.GetValue());
					points.InsertItem(0, point);
				}
				else
				{
					points.AddItem(point);
				}
			}
			if (mirror)
			{
				// Mirrors are inserted at index count, so indexes 0..count-1 still hold the
				// originals while this loop runs. Each later mirror lands before the earlier ones,
				// so the mirrored half comes out in reverse order.
				for (int j = 0; j < count; j++)
				{
					DataPoint current = points.GetItem(j);
					current.SetValue(current.GetValue() / 2.0);
					// Halves each stop and adds its mirror at 100 - p. For example, a stop at 30
					// becomes 15 plus a copy at 85. A stop that halves to exactly 50 gets no
					// duplicate.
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
		/// Returns null for any format outside Preset0 to Preset23.
		/// </summary>
		internal static byte[] GetResourceBytes(DataFormat format)
		{
			switch (format)
			{
			case DataFormat.Preset0:
				return EmbeddedData.wye();
			case DataFormat.Preset1:
				return EmbeddedData.wyh();
			case DataFormat.Preset2:
				return EmbeddedData.wyc();
			case DataFormat.Preset3:
				return EmbeddedData.wyj();
			case DataFormat.Preset4:
				return EmbeddedData.wyq();
			case DataFormat.Preset5:
				return EmbeddedData.wyk();
			case DataFormat.Preset6:
				return EmbeddedData.wyo();
			case DataFormat.Preset7:
				return EmbeddedData.wyd();
			case DataFormat.Preset8:
				return EmbeddedData.wya();
			case DataFormat.Preset9:
				return EmbeddedData.wyt();
			case DataFormat.Preset10:
				return EmbeddedData.wxw();
			case DataFormat.Preset11:
				return EmbeddedData.wys();
			case DataFormat.Preset12:
				return EmbeddedData.wyn();
			case DataFormat.Preset13:
				return EmbeddedData.wyi();
			case DataFormat.Preset14:
				return EmbeddedData.wxy();
			case DataFormat.Preset15:
				return EmbeddedData.wyf();
			case DataFormat.Preset16:
				return EmbeddedData.wyg();
			case DataFormat.Preset17:
				return EmbeddedData.wxx();
			case DataFormat.Preset18:
				return EmbeddedData.wyp();
			case DataFormat.Preset19:
				return EmbeddedData.wxz();
			case DataFormat.Preset20:
				return EmbeddedData.wyr();
			case DataFormat.Preset21:
				return EmbeddedData.wym();
			case DataFormat.Preset22:
				return EmbeddedData.wyb();
			case DataFormat.Preset23:
				return EmbeddedData.wyl();
			default:
				return null;
			}
		}
	}
}
