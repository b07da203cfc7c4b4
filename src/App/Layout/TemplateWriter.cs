using System;

namespace App.Layout
{
	/// <summary>
	/// Writes the chart substream of a chart (an embedded chart after its object record, or a chart
	/// sheet): BOF (chart), UNITS, CHART with the frame size, then inside BEGIN/END the plot growth,
	/// the chart-area frame, the series blocks and sheet properties (global::App.Sheets.SheetPartWriter),
	/// the axes used, and for each axis group the AXISPARENT block: position, axes (category,
	/// value, series) with their ranges, ticks, axis lines and gridlines, the plot-area frame (primary
	/// group only), and its chart groups (CHARTFORMAT with the chart type record and, for the
	/// first primary group, the legend); then END and EOF. This is the layout
	/// SheetProtocol.RecordDecoder reads back. After the axis groups come the
	/// chart title and the primary axis titles. Default text blocks, drop bars, 3-D, surface and
	/// bar-of-pie settings are not written (such groups are written as column charts).
	/// </summary>
	internal class TemplateWriter
	{
		private readonly Runtime2.Workbook2 workbook;

		private readonly int sheetIndex;

		private readonly App.Windows.WindowCollection windows;

		private readonly BinaryIo.ByteStreamWriter writer;

		internal TemplateWriter(Runtime2.Workbook2 workbook, int sheetIndex, App.Windows.WindowCollection windows, BinaryIo.ByteStreamWriter writer)
		{
			this.workbook = workbook;
			this.sheetIndex = sheetIndex;
			this.windows = windows;
			this.writer = writer;
		}

		/// <summary>
		/// Writes the whole substream of one chart.
		/// </summary>
		internal void WriteDialogItem(bpr.ChartModel2 chart)
		{
			if (chart == null)
			{
				return;
			}
			Crypto2.CryptoHeaderRecord bof = new Crypto2.CryptoHeaderRecord(agc.ChunkKind.biff4, workbook.GetAlgorithmKind());
			bof.WriteTo(writer);
			WriteRecord(0x1001, new byte[2]);
			WriteChartFrame(chart);
			Begin();
			// Plot growth 1.0 horizontally and vertically (16.16 fixed point).
			WriteRecord(0x1064, new byte[] { 0, 0, 1, 0, 0, 0, 1, 0 });
			global::App.Sheets.SheetPartWriter parts = new global::App.Sheets.SheetPartWriter(writer, workbook, sheetIndex, chart);
			if (chart.GetChartArea() != null)
			{
				parts.WriteShapeBlock(chart.GetChartArea());
			}
			parts.BuildRecordList();
			bool secondary = HasSecondaryGroup(chart);
			WriteRecord(0x1046, BitConverter.GetBytes((ushort)(secondary ? 2 : 1)));
			WriteAxisGroup(chart, parts, false);
			if (secondary)
			{
				WriteAxisGroup(chart, parts, true);
			}
			WriteTitle(chart.PeekTitle(), 1);
			WriteAxisTitle(chart.GetValueAxis(), 2);
			WriteAxisTitle(chart.GetCategoryAxis(), 3);
			WriteAxisTitle(chart.GetSeriesAxis(), 7);
			End();
			WriteRecord(0x000A, new byte[0]);
		}

		private void WriteRecord(int id, byte[] payload)
		{
			writer.WriteInt16Cast(id);
			writer.WriteInt16Cast(payload.Length);
			if (payload.Length > 0)
			{
				writer.WriteBuffer(payload);
			}
		}

		private void Begin()
		{
			writer.WriteInt32(4147);
		}

		private void End()
		{
			writer.WriteInt32(4148);
		}

		/// <summary>
		/// CHART: position and size in points as 16.16 fixed point. A chart sheet's first chart
		/// takes them from its drawing object's anchor (as the reader stores them there); an
		/// embedded chart writes its object's size at the workbook's resolution.
		/// </summary>
		private void WriteChartFrame(bpr.ChartModel2 chart)
		{
			double x = 0, y = 0, width = 0, height = 0;
			double dpi = workbook.GetDpi();
			if (dpi <= 0)
			{
				dpi = 96;
			}
			br.ChartSeries frame = chart.GetChartObject();
			if (frame != null)
			{
				global::Spreadsheet3.Sheet sheet = workbook.GetSheet(sheetIndex);
				bool chartSheet = sheet != null && sheet.Kind() == agc.ChunkKind.Chart && windows != null && windows.Count > 0 && (object)windows.GetWindowAt(0) == (object)chart;
				if (chartSheet)
				{
					Layout6.PanelState anchor = frame.GetLayout().GetAnchor();
					x = anchor.GetScaleX() * 72.0 / dpi;
					y = anchor.GetSpacing() * 72.0 / dpi;
					width = anchor.GetBottom() * 72.0 / dpi;
					height = anchor.GetOffset() * 72.0 / dpi;
				}
				else
				{
					width = frame.GetWidth() * 72.0 / dpi;
					height = frame.GetHeight() * 72.0 / dpi;
				}
			}
			byte[] payload = new byte[16];
			WriteFixed(payload, 0, x);
			WriteFixed(payload, 4, y);
			WriteFixed(payload, 8, width);
			WriteFixed(payload, 12, height);
			WriteRecord(0x1002, payload);
		}

		private static void WriteFixed(byte[] payload, int offset, double value)
		{
			if (value < 0)
			{
				value = 0;
			}
			int whole = (int)Math.Floor(value);
			int fraction = (int)((value - whole) * 65536.0);
			Array.Copy(BitConverter.GetBytes((ushort)fraction), 0, payload, offset, 2);
			Array.Copy(BitConverter.GetBytes((ushort)whole), 0, payload, offset + 2, 2);
		}

		private static bool HasSecondaryGroup(bpr.ChartModel2 chart)
		{
			global::Collections7.ItemList groups = chart.GetPlotGroups();
			if (groups == null)
			{
				return false;
			}
			for (int i = 0; i < groups.Count; i++)
			{
				if (groups[i].Visible)
				{
					return true;
				}
			}
			return false;
		}

		private static bool HasAxes(ckw.ActionCode kind)
		{
			return !App.Windows.WindowCollection.IsInRange35Or36(kind) && !App.Windows.WindowCollection.IsInRange44To49(kind);
		}

		private void WriteAxisGroup(bpr.ChartModel2 chart, global::App.Sheets.SheetPartWriter parts, bool isSecondary)
		{
			Ui.BoundsControls.BoundsControl plot = chart.GetPlotArea();
			byte[] payload = new byte[18];
			payload[0] = (byte)(isSecondary ? 1 : 0);
			if (plot != null)
			{
				Array.Copy(BitConverter.GetBytes(plot.X), 0, payload, 2, 4);
				Array.Copy(BitConverter.GetBytes(plot.Y), 0, payload, 6, 4);
				Array.Copy(BitConverter.GetBytes(plot.Width), 0, payload, 10, 4);
				Array.Copy(BitConverter.GetBytes(plot.Height), 0, payload, 14, 4);
			}
			WriteRecord(0x1041, payload);
			Begin();
			if (!isSecondary && plot != null)
			{
				ShapeRecords.ShapeRecord position = new ShapeRecords.ShapeRecord(false);
				position.WriteBounds(plot);
				position.WriteTo(writer);
			}
			bool axes = false;
			global::Collections7.ItemList groups = chart.GetPlotGroups();
			if (groups != null)
			{
				for (int i = 0; i < groups.Count; i++)
				{
					if (groups[i].Visible == isSecondary && HasAxes(groups[i].Kind))
					{
						axes = true;
					}
				}
			}
			if (axes)
			{
				WriteAxis(isSecondary ? chart.GetSecondaryCategoryAxis() : chart.GetCategoryAxis(), 0);
				WriteAxis(isSecondary ? chart.GetSecondaryValueAxis() : chart.GetValueAxis(), 1);
				if (!isSecondary)
				{
					WriteAxis(chart.GetSeriesAxis(), 2);
				}
			}
			if (!isSecondary && plot != null)
			{
				WriteRecord(0x1035, new byte[0]);
				parts.WriteShapeBlock(plot);
			}
			bool legendWritten = false;
			if (groups != null)
			{
				for (int i = 0; i < groups.Count; i++)
				{
					App.Shapes3.ShapeModel group = groups[i];
					if (group.Visible != isSecondary)
					{
						continue;
					}
					WriteChartGroup(chart, group, i, !isSecondary && !legendWritten);
					if (!isSecondary)
					{
						legendWritten = true;
					}
				}
			}
			End();
		}

		/// <summary>
		/// AXIS (type 0 category, 1 value, 2 series) and its block: the category or value range,
		/// the tick format, then the axis line and the major and minor gridlines, each an
		/// AXISLINEFORMAT with its LINEFORMAT.
		/// </summary>
		private void WriteAxis(global::Charting.Axes.Axis axis, byte type)
		{
			if (axis == null || !axis.IsTextAxis)
			{
				return;
			}
			RecordBuilding.RecordHeader header = new RecordBuilding.RecordHeader(type);
			header.WriteTo(writer);
			Begin();
			if (type == 1)
			{
				ChartAxisRecords.ScaleRangeRecord range = new ChartAxisRecords.ScaleRangeRecord();
				range.WriteScaleValues(axis);
				range.WriteTo(writer);
			}
			else
			{
				ChartSeriesRecords.SeriesFlagsRecord range = new ChartSeriesRecords.SeriesFlagsRecord();
				range.WriteSeriesFlags(axis);
				range.WriteTo(writer);
			}
			ChartTickRecords.AxisTickRecord tick = new ChartTickRecords.AxisTickRecord(workbook.GetAlgorithmKind());
			tick.WriteTickFormat(axis);
			tick.WriteTo(writer);
			WriteAxisLine(0, axis.GridlinesInternal());
			WriteAxisLine(1, axis.MajorGridlinesInternal());
			WriteAxisLine(2, axis.MinorGridlinesInternal());
			End();
		}

		private void WriteAxisLine(byte kind, pi.AreaFormatSource line)
		{
			if (line == null)
			{
				return;
			}
			ChartFlagRecords.FlagRecord flag = new ChartFlagRecords.FlagRecord(kind);
			flag.WriteTo(writer);
			ChartAreaRecords.AreaFormatRecord format = new ChartAreaRecords.AreaFormatRecord(workbook.GetAlgorithmKind(), workbook.GetPalette());
			format.WriteInvertedAreaFormat(line, false);
			format.WriteTo(writer);
		}

		/// <summary>
		/// CHARTFORMAT (vary colours in bit 0 of byte 16, the drawing order at 18), then inside its
		/// block the chart type record and, when asked, the legend.
		/// </summary>
		private void WriteChartGroup(bpr.ChartModel2 chart, App.Shapes3.ShapeModel group, int index, bool withLegend)
		{
			byte[] payload = new byte[20];
			payload[16] = (byte)(group.IsLocked ? 1 : 0);
			Array.Copy(BitConverter.GetBytes((ushort)index), 0, payload, 18, 2);
			WriteRecord(0x1014, payload);
			Begin();
			WriteChartType(group);
			if (withLegend && chart.PeekLegend() != null)
			{
				WriteLegend(chart.PeekLegend());
			}
			End();
		}

		private void WriteChartType(App.Shapes3.ShapeModel group)
		{
			int kind = (int)group.Kind;
			byte shadow = (byte)(group.IsDirty ? 1 : 0);
			switch (kind)
			{
				case 0:
				case 1:
				case 2:
					// AREA: stacked (1), 100% (2), shadow (4).
					WriteRecord(0x101A, BitConverter.GetBytes((ushort)((kind >= 1 ? 1 : 0) | (kind == 2 ? 2 : 0) | (shadow << 2))));
					return;
				case 40:
				case 41:
				case 42:
					// LINE: stacked (1), 100% (2), shadow (4).
					WriteRecord(0x1018, BitConverter.GetBytes((ushort)((kind >= 41 ? 1 : 0) | (kind == 42 ? 2 : 0) | (shadow << 2))));
					return;
				case 35:
				case 36:
				case 44:
				case 45:
				case 46:
				case 47:
				case 48:
				case 49:
					{
						// PIE: first slice angle, doughnut hole size, shadow (1) and leader lines (2).
						byte[] pie = new byte[6];
						Array.Copy(BitConverter.GetBytes((ushort)group.Angle), 0, pie, 0, 2);
						Array.Copy(BitConverter.GetBytes((ushort)group.Radius), 0, pie, 2, 2);
						pie[4] = (byte)(shadow | (group.Smooth ? 2 : 0));
						WriteRecord(0x1019, pie);
						return;
					}
				case 12:
				case 63:
					{
						// SCATTER: bubble size ratio, what the size means (1 area, 2 width), bubbles
						// (1), negative bubbles (2), shadow (4).
						byte[] scatter = new byte[6];
						bool bubbles = kind == 12;
						Array.Copy(BitConverter.GetBytes((ushort)(bubbles ? group.Spacing : 100)), 0, scatter, 0, 2);
						scatter[2] = (byte)(bubbles && (int)group.Color == 1 ? 2 : 1);
						scatter[4] = (byte)((bubbles ? 1 : 0) | (bubbles && group.Selected ? 2 : 0) | (bubbles ? shadow << 2 : 0));
						WriteRecord(0x101B, scatter);
						return;
					}
				case 58:
					WriteRecord(0x103E, BitConverter.GetBytes((ushort)((group.Enabled ? 1 : 0) | (shadow << 1))));
					return;
				case 59:
					WriteRecord(0x1040, BitConverter.GetBytes((ushort)(group.Enabled ? 1 : 0)));
					return;
			}
			// BAR: overlap (the negated offset), gap, then horizontal bars (1), stacked (2), 100% (4)
			// and shadow (8). Kinds 6 to 8 are the horizontal ones, everything else is written as
			// columns.
			byte[] bar = new byte[6];
			Array.Copy(BitConverter.GetBytes((short)(-group.Offset)), 0, bar, 0, 2);
			Array.Copy(BitConverter.GetBytes((short)group.Thickness), 0, bar, 2, 2);
			bool horizontal = kind >= 6 && kind <= 8;
			bool stacked = kind == 7 || kind == 8 || kind == 15 || kind == 16;
			bool percent = kind == 8 || kind == 16;
			bar[4] = (byte)((horizontal ? 1 : 0) | (stacked ? 2 : 0) | (percent ? 4 : 0) | (shadow << 3));
			WriteRecord(0x1017, bar);
		}

		private void WriteAxisTitle(global::Charting.Axes.Axis axis, byte link)
		{
			if (axis != null && axis.IsTextAxis)
			{
				WriteTitle(axis.TitleInternal(), link);
			}
		}

		/// <summary>
		/// A title: TEXT with its layout, then inside its block the position, the text link (the
		/// formula of a linked title, else an empty literal link and the text itself) and the
		/// OBJECTLINK naming what the text belongs to (1 chart, 2 value axis, 3 category axis, 7
		/// series axis).
		/// </summary>
		private void WriteTitle(aq.AxisTitle title, byte link)
		{
			if (title == null || title.IsHidden())
			{
				return;
			}
			ChartDataPointRecords.DataPointRecord text = new ChartDataPointRecords.DataPointRecord(workbook.GetAlgorithmKind());
			text.WriteRectangleLayout(title);
			text.WriteTo(writer);
			Begin();
			ShapeRecords.ShapeRecord position = new ShapeRecords.ShapeRecord(true);
			position.WriteObjectAnchor(title);
			position.WriteTo(writer);
			ChartFormulaRecords.FormulaRecord formula = new ChartFormulaRecords.FormulaRecord();
			formula.WriteRawBytes(title.CompiledLinkedSource);
			formula.WriteTo(writer);
			string value = title.GetText();
			if (title.CompiledLinkedSource == null && !string.IsNullOrEmpty(value))
			{
				abt.SeriesNameRecord name = new abt.SeriesNameRecord(workbook.GetAlgorithmKind(), value);
				name.WriteTo(writer);
			}
			ChartMarkerRecords.ChartMarkerRecord objectLink = new ChartMarkerRecords.ChartMarkerRecord();
			objectLink.SetMarkerBounds(link, 0, 0);
			objectLink.WriteTo(writer);
			End();
		}

		/// <summary>
		/// LEGEND: position and size, the docking place, spacing 1, and the flags (automatic
		/// position and series, automatic x (4) and y (8), bit 16 as the reader keeps it); then its
		/// position record and frame.
		/// </summary>
		private void WriteLegend(Ui.ScalableViews.ScalableForm legend)
		{
			byte[] payload = new byte[20];
			Array.Copy(BitConverter.GetBytes(legend.X), 0, payload, 0, 4);
			Array.Copy(BitConverter.GetBytes(legend.Y), 0, payload, 4, 4);
			Array.Copy(BitConverter.GetBytes(legend.Width), 0, payload, 8, 4);
			Array.Copy(BitConverter.GetBytes(legend.Height), 0, payload, 12, 4);
			payload[16] = (byte)legend.GetScaleMode();
			payload[17] = 1;
			int flags = 1 | 2;
			if (legend.IsAutoLeft()) flags |= 4;
			if (legend.IsAutoTop()) flags |= 8;
			if (legend.GetScaleChanged()) flags |= 16;
			payload[18] = (byte)flags;
			WriteRecord(0x1015, payload);
			Begin();
			ShapeRecords.ShapeRecord position = new ShapeRecords.ShapeRecord(true);
			position.WriteAnchorOffset(legend);
			position.WriteTo(writer);
			End();
		}
	}
}
