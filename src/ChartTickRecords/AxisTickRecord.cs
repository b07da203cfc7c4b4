/*
 * Builds the 30-byte tick record of an axis. Major and minor tick marks sit in bytes 0 and 1,
 * label position in byte 2, background in byte 3, label RGB in bytes 4-6, flags in bytes 24-25,
 * the colour index in 26-27 and rotation in 28. The constructor sets defaults, and WriteTickFormat
 * overwrites them from the axis. Colour, rotation, reading order and background change only when
 * TickLabelsInternal returns a label format.
 */
using System;

namespace ChartTickRecords
{
	/// <summary>
	/// Defines and generates the tick mark record of an axis.
	/// </summary>
	internal class AxisTickRecord : Network.Packets.PacketBase
	{
		internal AxisTickRecord(cnu.AlgorithmKind data)
		{
			SetPacketId(4126);
			this.Opcode = data;
			SetPayloadLength(30);
			this.Payload = new byte[30];
			// Byte 24 starts at 35, which is bits 1, 2 and 32: a set colour clears bit 1, an
			// explicit background clears bit 2, and most rotations clear bit 32.
			this.Payload[26] = 77;
			this.Payload[24] = 35;
			this.Payload[0] = 1;
			this.Payload[2] = 1;
			this.Payload[3] = 1;
		}

		/// <summary>
		/// Minimum maps to the major tick byte and Maximum to the minor one, each coded 0 none, 1
		/// inside, 2 outside and 3 cross.
		/// </summary>
		internal void WriteTickFormat(Charting.Axes.Axis page_break)
		{
			// Major tick marks
			switch (page_break.Minimum)
			{
				case azd.AxisBound.Cross:
					this.Payload[0] = 3;
					break;
				case azd.AxisBound.Inside:
					this.Payload[0] = 1;
					break;
				case azd.AxisBound.None:
					this.Payload[0] = 0;
					break;
				case azd.AxisBound.Outside:
					this.Payload[0] = 2;
					break;
			}
						
			// Minor tick marks
			switch (page_break.Maximum)
			{
				case azd.AxisBound.Cross:
					this.Payload[1] = 3;
					break;
				case azd.AxisBound.Inside:
					this.Payload[1] = 1;
					break;
				case azd.AxisBound.None:
					this.Payload[1] = 0;
					break;
				case azd.AxisBound.Outside:
					this.Payload[1] = 2;
					break;
			}
			
			// Tick label position
			switch (page_break.Reference)
			{
				case amn.AxisReference.High:
					this.Payload[2] = 2;
					break;
				case amn.AxisReference.Low:
					this.Payload[2] = 1;
					break;
				case amn.AxisReference.NextToAxis:
					this.Payload[2] = 3;
					break;
				case amn.AxisReference.None:
					this.Payload[2] = 0;
					break;
			}
		
			Charting.Labels2.TickLabels anchorinfo = page_break.TickLabelsInternal();

			if (anchorinfo != null)
			{
				App.Formatting2.CellFormat grincell = anchorinfo.TextFormatterInternal();
				// This is the same colour test as the text record: a non-null format, an index of
				// 0 or more that is not 32767 or 32759, and a non-empty colour.
				if (grincell != null && grincell.GetMaxValue() >= 0 && grincell.GetMaxValue() != 32767 && grincell.GetMaxValue() != 32759 && !Drawing.ColorHelper.IsEmpty(grincell.GetColor()))
				{
					System.Array.Copy(BitConverter.GetBytes((ushort)grincell.GetMaxValue()), 0, this.Payload, 26, 2);
					this.Payload[3] = 1;
					this.Payload[4] = grincell.GetColor().R;
					this.Payload[5] = grincell.GetColor().G;
					this.Payload[6] = grincell.GetColor().B;
					
					this.Payload[24] &= 255-1; // Color is not automatic.

				}
				
				// Rotation
				if ((anchorinfo.RotationAngle >= -90 && anchorinfo.RotationAngle <= 90) || (anchorinfo.RotationAngle == 255))
				{
					// Negative angles are stored offset from 90, so -30 becomes 120; 255 is stored
					// as is, and angles outside -90..90 leave byte 28 unchanged.
					if (anchorinfo.RotationAngle < 0)
						this.Payload[28] = (byte) (90 - anchorinfo.RotationAngle);
					else
						this.Payload[28] = (byte) anchorinfo.RotationAngle;
				} 
				

				// Example: with the default 35 and an angle of 45, the default case clears bits 4,
				// 8 and 32 and leaves 3; an automatic 0 keeps bit 32.
				switch (anchorinfo.RotationAngle)
				{
					case -90:
						this.Payload[24] |= 12;
						this.Payload[24] &= 255-32;
						break;
					case 0:
						this.Payload[24] &= 243;
						if (!anchorinfo.IsRotationAuto)
							this.Payload[24] &= 255-32;
						break;
					case 255:
						this.Payload[24] |= 4;
						this.Payload[24] &= 255-32;
						break;
					case 90:
						this.Payload[24] |= 8;
						this.Payload[24] &= 255-32;
						break;
					default:
						this.Payload[24] &= 243;
						this.Payload[24] &= 255-32;
						break;
				}

				// Reading order
				switch (anchorinfo.TextFormat)
				{
					case jf.AlignmentKind.LeftToRight:
						this.Payload[25] |= 64;
						break;
					case jf.AlignmentKind.RightToLeft:
						this.Payload[25] |= 128;
						break;
				}

				// Background mode
				switch (anchorinfo.BackgroundMode)
				{
					// Both modes clear bit 2 of byte 24; byte 3 becomes 2 for opaque and 1 for
					// transparent.
					case bom.AxisPositionKind.Opaque:
						this.Payload[24] &= 253;
						this.Payload[3] = 2;
						break;
					case bom.AxisPositionKind.Transparent:
						this.Payload[24] &= 253;
						this.Payload[3] = 1;
						break;
				}				
			}
		}
	}
}
