/*
 * Builds the 32-byte text record behind data labels, titles and axis labels. Every writer resets
 * byte 24 to 145 (WriteDataPoint by way of WriteSeriesText), maps horizontal and vertical
 * alignment to bytes 0 and 1, and calls BuildFormatArray. BuildFormatArray writes the font colour
 * through WriteFillColor and the background through ApplyPlacement. Bytes 24 and 25 carry show and
 * auto flags, byte 28 placement, byte 29 reading order in its high nibble, byte 30 rotation, bytes
 * 4-7 packed RGB and bytes 26-27 the colour index.
 */
using System;
using System.Drawing;

namespace ChartDataPointRecords
{
	/// <summary>
	/// Defines and generates the text record of a data label, title or axis label.
	/// </summary>
	internal class DataPointRecord : Network.Packets.PacketBase
	{
		/// <summary>
		/// The text record (0x1025), 32 bytes: centred both ways over a transparent background in
		/// the default text colour (palette entry 0x4D) until the writers below set it.
		/// </summary>
		internal DataPointRecord(cnu.AlgorithmKind kind)
		{
			SetPacketId(0x1025);
			Opcode = kind;
			SetPayloadLength(32);
			this.Payload = new byte[32];
			// Bytes 0 and 1 use the writers' alignment codes (1 left or top, 2 centre, 3 right or
			// bottom, 4 justify, 7 distributed); byte 2 stays 1 until ApplyPlacement sees an
			// opaque background and sets it to 2.
			this.Payload[0] = 2;
			this.Payload[1] = 2;
			this.Payload[2] = 1;
			this.Payload[26] = 0x4d;
		}

		internal void WriteDataPoint(bmj.ConditionalRule info)
		{
			this.Payload[28] |= 128;
			this.Payload[29] |= 58;

			// WriteSeriesText assigns byte 24 = 145, byte 28 = 48 and byte 29 = 16, so every flag
			// added below builds on those values.
			WriteSeriesText(info);

			object queryobj = info.GetParent();

			// A label whose parent is a series gets byte 25 = 64 and returns here, skipping the
			// show flags and placement.
			if (queryobj is ChartModel.ChartSeries)
			{
				this.Payload[25] = 64;
				return;
			}

			if (queryobj is ae.Cell)
				this.Payload[24] |= 16;

			// Mask 7 keeps bits 1, 2 and 4 of byte 25 and clears every show bit before they are
			// set again from info.
			this.Payload[25] &= 7;

			if (info.ShowPercentage())
				this.Payload[25] |= 16;

			if (info.ShowValue())
				this.Payload[24] |= 4;

			// Bit 64 follows ShowSeriesName when GetChartType passes IsInRange0To5, and ShowCategoryName otherwise.
			if (App.Windows.WindowCollection.IsInRange0To5(info.GetChart().GetChartType()))
			{
				if (info.ShowSeriesName())
					this.Payload[25] |= 64;
			}
			else if (info.ShowCategoryName())
				this.Payload[25] |= 64;

			if (info.ShowBubbleSize())
				this.Payload[25] |= 32;

			if (info.ShowPercentage() && info.ShowCategoryName())
				this.Payload[25] |= 8;

			// For a single point some bits are masked off: with percentage, 19 keeps bits 1, 2 and
			// 16 of byte 25 and 251 clears the value bit 4 of byte 24; with bubble size, 15, 79 or
			// 47 keep the low four bits alone, with the name bit 64, or with the bubble bit 32.
			if (info.IsForPoint())
			{
				if (info.ShowPercentage())
				{
					this.Payload[25] &= 19;
					this.Payload[24] &= 251;
				}
				else if (info.ShowBubbleSize())
				{
					if (info.ShowValue())
						this.Payload[25] &= 15;
					else if (info.ShowCategoryName())
						this.Payload[25] &= 79;
					else
						this.Payload[25] &= 47;
				}
				else if (info.ShowValue())
					this.Payload[25] &= 15;
			}

			if (info.ShowLegendKey())
				this.Payload[24] |= 2;

			// Placement codes 1 to 10 are ORed into the low nibble of byte 28, which
			// WriteSeriesText left at 48, so Center gives 51 and Moved gives 58.
			if (!info.sny)
			{
				// Label placement
				switch (info.GetPosition())
				{
					case bdb.DataKind.Center:
						this.Payload[28] |= 3;
						break;
					case bdb.DataKind.InsideBase:
						this.Payload[28] |= 4;
						break;
					case bdb.DataKind.InsideEnd:
						this.Payload[28] |= 2;
						break;
					case bdb.DataKind.OutsideEnd:
						this.Payload[28] |= 1;
						break;
					case bdb.DataKind.Above:
						this.Payload[28] |= 5;
						break;
					case bdb.DataKind.Below:
						this.Payload[28] |= 6;
						break;
					case bdb.DataKind.Left:
						this.Payload[28] |= 7;
						break;
					case bdb.DataKind.Right:
						this.Payload[28] |= 8;
						break;
					case bdb.DataKind.BestFit:
						this.Payload[28] |= 9;
						break;
					case bdb.DataKind.Moved:
						this.Payload[28] |= 10;
						break;
				}
			}
		}

		/// <summary>
		/// Places the text color and font index in the record.
		/// </summary>
		internal void WriteFillColor(App.Formatting2.CellFormat info)
		{
			// The colour is written only for a non-null format with a non-empty colour and a
			// GetMaxValue of zero or more that is neither 32767 nor 32759; otherwise bit 1 of byte
			// 24 and the default index 0x4D stay.
			if (info != null && !Drawing.ColorHelper.IsEmpty(info.GetColor()) && info.GetMaxValue() >= 0 && info.GetMaxValue() != 32767 && info.GetMaxValue() != 32759)
			{
				this.Payload[24] &= 254;
				Color color = info.GetColor();
				// Red goes in the low byte: R 0x11, G 0x22 and B 0x33 give 0x332211, stored at
				// bytes 4-7 as 11 22 33 00 on a little-endian machine.
				int rgb = color.B * 65536 + color.G * 256 + color.R;
				Array.Copy(BitConverter.GetBytes(rgb), 0, this.Payload, 4, 4);
				Array.Copy(BitConverter.GetBytes((ushort)info.GetMaxValue()), 0, this.Payload, 26, 2);
			}
		}

		/// <summary>
		/// Places the alignment, anchoring and rotation of a series text.
		/// </summary>
		internal void WriteSeriesText(bmj.ConditionalRule info)
		{
			// 145 sets bits 1, 16 and 128 of byte 24; WriteFillColor clears bit 1 and
			// ApplyPlacement clears bit 128.
			this.Payload[24] = 145;

			// Horizontal alignment
			switch (info.GetAlignment())
			{
				case rv.LineStyle.Center:
					this.Payload[0] = 2;
					break;
				case rv.LineStyle.Distributed:
					this.Payload[0] = 7;
					break;
				case rv.LineStyle.Justify:
					this.Payload[0] = 4;
					break;
				case rv.LineStyle.Left:
					this.Payload[0] = 1;
					break;
				case rv.LineStyle.Right:
					this.Payload[0] = 3;
					break;
			}

			// Vertical alignment
			switch (info.GetAnchor())
			{
				case rv.LineStyle.Bottom:  
					this.Payload[1] = 3;
					break;
				case rv.LineStyle.Center:  
					this.Payload[1] = 2;
					break;
				case rv.LineStyle.Distributed:    
					this.Payload[1] = 7;
					break;
				case rv.LineStyle.Justify:
					this.Payload[1] = 4;
					break;
				case rv.LineStyle.Top:    
					this.Payload[1] = 1;
					break;
			}	

			// Only the first matching case applies: non-empty stored text clears bit 16, otherwise
			// a deleted text sets bit 64, otherwise auto text sets bit 16.
			if (info.GetStoredText() != null && info.GetStoredText() != "")
			{
				this.Payload[24] &= 239;
			}
			else if (info.IsDeleted()) 
			{
				this.Payload[24] |= 64;
			}
			else if (info.IsAutoText()) 
			{
				this.Payload[24] |= 16;
			}

			BuildFormatArray(info);
			
			// Negative angles are stored offset from 90, so -45 becomes 135 while 45 stays 45.
			if (info.GetRotation() >= 0)
				this.Payload[30] = (byte)info.GetRotation();
			else 
				this.Payload[30] = (byte)((90) - info.GetRotation());

			// Bytes 28 and 29 are assigned outright here, which is why WriteDataPoint adds its
			// placement bits only after this call.
			this.Payload[28]= (48);
			this.Payload[29]= (16);

			// Reading order
			switch (info.GetReadingOrder())
			{
				case jf.AlignmentKind.LeftToRight:
					this.Payload[29] |= 64;
					return;
				case jf.AlignmentKind.RightToLeft:
					this.Payload[29] |= 128;
					return;
			}
		}

		/// <summary>
		/// Places the position, size, alignment and rotation of a title.
		/// </summary>
		internal void WriteRectangleLayout(aq.AxisTitle info)
		{
			this.Payload[24] = 145;

			bro.FontInfo2 placement;
			// When GetTextBounds is non-null its four fields fill bytes 8-23; otherwise the
			// title's own X, Y, Width and Height fill them, four bytes each.
			if (info.GetTextBounds() != null) 
			{
				placement = info.GetTextBounds();
				Array.Copy(BitConverter.GetBytes(placement.aofz), 0, this.Payload, 8, 4);
				Array.Copy(BitConverter.GetBytes(placement.aoga), 0, this.Payload, 12, 4);
				Array.Copy(BitConverter.GetBytes(placement.aogb), 0, this.Payload, 16, 4);
				Array.Copy(BitConverter.GetBytes(placement.aogc), 0, this.Payload, 20, 4);
			} 
			else 
			{
				Array.Copy(BitConverter.GetBytes(info.X), 0, this.Payload, 8, 4);
				Array.Copy(BitConverter.GetBytes(info.Y), 0, this.Payload, 12, 4);
				Array.Copy(BitConverter.GetBytes(info.Width), 0, this.Payload, 16, 4);
				Array.Copy(BitConverter.GetBytes(info.Height), 0, this.Payload, 20, 4);
			}
			
			// Horizontal alignment
			switch (info.GetHorizontalAlignment())
			{
				case rv.LineStyle.Center:
					this.Payload[0] = 2;
					break;
				case rv.LineStyle.Distributed:
					this.Payload[0] = 7;
					break;
				case rv.LineStyle.Justify:
					this.Payload[0] = 4;
					break;
				case rv.LineStyle.Left:
					this.Payload[0] = 1;
					break;
				case rv.LineStyle.Right:
					this.Payload[0] = 3;
					break;
			}

			// Vertical alignment
			switch (info.GetVerticalAlignment())
			{
				case rv.LineStyle.Bottom:  
					this.Payload[1] = 3;
					break;
				case rv.LineStyle.Center:  
					this.Payload[1] = 2;
					break;
				case rv.LineStyle.Distributed:    
					this.Payload[1] = 7;
					break;
				case rv.LineStyle.Justify:
					this.Payload[1] = 4;
					break;
				case rv.LineStyle.Top:    
					this.Payload[1] = 1;
					break;
			}	

			BuildFormatArray(info);

			if (info.GetText() != null && info.GetText() != "")
			{
				this.Payload[24] &= 239;
			}
			else if (info.IsHidden()) 
			{
				this.Payload[24] |= 64;
			}
			else if (info.IsAutoText()) 
			{
				this.Payload[24] |= 16;
			}
			
			if (info.GetRotationAngle() >= 0)
				this.Payload[30] = (byte)info.GetRotationAngle();
			else 
				this.Payload[30] = (byte)((90) - info.GetRotationAngle());

			this.Payload[28]= (48);

			// A title placed or sized by hand gets 10 added to byte 28, giving 58.
			if (!info.IsAutoPosition() || !info.IsAutoSize()) {
				this.Payload[28] |= 10;
			}

			this.Payload[29]= (16);

			// Reading order
			switch (info.GetFormat())
			{
				case jf.AlignmentKind.LeftToRight:
					this.Payload[29] |= 64;
					return;
				case jf.AlignmentKind.RightToLeft:
					this.Payload[29] |= 128;
					return;
			}
		}

		/// <summary>
		/// Places the alignment and rotation of an axis label.
		/// </summary>
		internal void WriteLabelFormat(Charting.Axes.Axis axis, Reporting.ReportLabel info)
		{
			this.Payload[24] = 145;

			// Horizontal alignment
			switch (info.GetAlignment())
			{
				case rv.LineStyle.Center:
					this.Payload[0] = 2;
					break;
				case rv.LineStyle.Distributed:
					this.Payload[0] = 7;
					break;
				case rv.LineStyle.Justify:
					this.Payload[0] = 4;
					break;
				case rv.LineStyle.Left:
					this.Payload[0] = 1;
					break;
				case rv.LineStyle.Right:
					this.Payload[0] = 3;
					break;
			}

			// Vertical alignment
			switch (info.GetAnchor())
			{
				case rv.LineStyle.Bottom:  
					this.Payload[1] = 3;
					break;
				case rv.LineStyle.Center:  
					this.Payload[1] = 2;
					break;
				case rv.LineStyle.Distributed:    
					this.Payload[1] = 7;
					break;
				case rv.LineStyle.Justify:
					this.Payload[1] = 4;
					break;
				case rv.LineStyle.Top:    
					this.Payload[1] = 1;
					break;
			}	

			// With the axis line hidden the label gets bit 64 whatever its text; with the line
			// shown, non-empty display text clears bit 16.
			if (axis.IsAxisLineVisible)
			{
				if (info.GetDisplayText() != null && info.GetDisplayText() != "")
					this.Payload[24] &= 239;
			}
			else
				this.Payload[24] |= 64;

			BuildFormatArray(info);

			if (info.GetRotation() >= 0)
				this.Payload[30] = (byte)info.GetRotation();
			else 
				this.Payload[30] = (byte)((90) - info.GetRotation());

			this.Payload[28]= (48);

			if (!info.IsAutoPosition() || !info.IsAutoSize()) {
				this.Payload[28] |= 10;
			}

			this.Payload[29]= (16);

			// Reading order
			switch (info.GetFormat())
			{
				case jf.AlignmentKind.LeftToRight:
					this.Payload[29] |= 64;
					return;
				case jf.AlignmentKind.RightToLeft:
					this.Payload[29] |= 128;
					return;
			}
		}

		/// <summary>
		/// Applies the font and background settings and returns the values
		/// that describe the text format.
		/// </summary>
		internal int[] BuildFormatArray(bgt.FontInfo2 info)
		{
			// Both calls write into the record before the result is read, so result[0] sees any
			// change ApplyPlacement made to byte 2.
			WriteFillColor(info.GetFont());
			ApplyPlacement(info.GetBackgroundMode());

			int[] result = new int[5];
			if (this.Payload[2] == 1)
				result[0] = 525;
			else
				result[0] = 269;

			result[1] = this.Payload[30];
			result[2] = this.Payload[0];
			result[3] = this.Payload[1];
			// result[4] is the high nibble of byte 29; for example 16 | 64 = 80 gives 5.
			result[4] = (byte)((this.Payload[29] & 240) >> 4);
			return result;
		}

		internal void ApplyPlacement(bom.AxisPositionKind mode)
		{
			// Opaque and transparent both clear bit 128 of byte 24, turning 145 into 17, and only
			// opaque changes byte 2, to 2; any other mode leaves the record as it is.
			switch (mode)
			{
				case bom.AxisPositionKind.Opaque:
					this.Payload[24] &= 127;
					this.Payload[2] = 2;
					return;
				case bom.AxisPositionKind.Transparent:
					this.Payload[24] &= 127;
					return;
			}
		}
	}
}
