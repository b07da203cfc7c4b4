using System;
using System.Drawing;

namespace ChartAreaRecords
{
	/// <summary>
	/// Defines and generates the line format record of a chart element.
	/// </summary>
	internal class AreaFormatRecord : Network.Packets.PacketBase
	{
		private Colors3.ColorPalette _gtable;
		private pi.AreaFormatSource _info;

		/// <summary>
		/// Body layout: RGB in bytes 0-2, GetGradientSourceKind in byte 4, weight in bytes 6-7 (0xFFFF for a
		/// hairline), flags in byte 8 and palette index in byte 10. Defaults are flags 9 and index
		/// 77.
		/// </summary>
		internal AreaFormatRecord(cnu.AlgorithmKind data, Colors3.ColorPalette gtable)
		{
			this._gtable = gtable;
			SetPacketId(4103);				//Set the message code.
			this.Opcode = data;
			SetPayloadLength(12);
			this.Payload = new byte[12];		   //New array to store the body
			this.Payload[6] = 255;
			this.Payload[7] = 255;
			this.Payload[8] = 9;
			this.Payload[10] = 77;
		}

		/// <summary>
		/// Sets body to default values.
		/// </summary>
		internal void ApplyAutomaticFormat()
		{
			this.Payload[4] = 5; // set to default value
			this.Payload[8] = 8; //Delete/set-none flag
			this.Payload[10] = 77;

		}

		/// <summary>
		/// Fills in the color, pattern, weight and flags of the line.
		/// </summary>
		internal void WriteAreaFormat(pi.AreaFormatSource info, int number_existing_columns)
		{
			this._info = info;

			// When IsVisible is false the record falls back to the automatic default and returns before
			// any color is read.
			if (!_info.IsVisible())
			{
				this.Payload[4] = 5;
				this.Payload[6] = 255;
				this.Payload[7] = 255;
				this.Payload[8] = 8; //Delete/set-none flag
				this.Payload[10] = 77;
				return;
			}

			// fill_color - foreground color
			if (!Drawing.ColorHelper.IsEmpty(_info.GetForegroundColor()))
			{
				// An exact palette match uses its own index. Otherwise the nearest entry's index
				// is used, but the exact RGB is still written.
				int pixel = _gtable.IndexOf(_info.GetForegroundColor());
				if (pixel != -1)
				{
					//Exact color found	
					this.Payload[0] = _info.GetForegroundColor().R;
					this.Payload[1] = _info.GetForegroundColor().G;
					this.Payload[2] = _info.GetForegroundColor().B;
					this.Payload[10] = (byte) pixel;
					this.Payload[8] = 0;
				} 
				else 
				{	//Nearest color used.	
					Color c = _info.GetForegroundColor();
					pixel = _gtable.FindNearestIndex(c.R, c.G, c.B);
					this.Payload[0] = _info.GetForegroundColor().R;
					this.Payload[1] = _info.GetForegroundColor().G;
					this.Payload[2] = _info.GetForegroundColor().B;
					this.Payload[10] = (byte) pixel;
					this.Payload[8] = 0;
				}
			} 
			else 
			{
				if (info.IsAutomatic())
				{
					this.Payload[0] = 0;
					this.Payload[1] = 0;
					this.Payload[2] = 0;
					this.Payload[10] = 77;
				
					this.Payload[8] = 9;
				} else {
					// With no color and IsAutomatic false, the index cycles through the palette from 32,
					// e.g. 30 existing columns gives (32 + 30) % 56 = 6.
					int index = (32 + number_existing_columns) % 56;
					this.Payload[10] = (byte)index ;
					this.Payload[8] = 0;
				}
			}
			
			this.Payload[4] = (byte)_info.GetGradientSourceKind();
			if (_info.GetWeight() == ajo.AutomaticColorIndex.Hairline)
			{
				this.Payload[6] = 255;
				this.Payload[7] = 255;
			}
			else 
			{
				this.Payload[6] = (byte)_info.GetWeight();
				this.Payload[7] = 0;
			}

			// Bit 0 of byte 8 always ends up mirroring IsAutomatic, whatever the color branches set.
			if (_info.IsAutomatic())
				this.Payload[8] |= 1;
			else 
				this.Payload[8] &= 255 - 1;
		}

		/// <summary>
		/// Unlike WriteAreaFormat, this does not stop when IsVisible is false. When flag is true, byte 8
		/// is forced to 4 in several branches. Bit 0 is still set from IsAutomatic at the end.
		/// </summary>
		internal void WriteInvertedAreaFormat(pi.AreaFormatSource info, bool flag)
		{
			this._info = info;

			// fill_color - foreground color
			if (!Drawing.ColorHelper.IsEmpty(_info.GetForegroundColor()))
			{	
				Color col = _info.GetForegroundColor();
				int pixel = _gtable.IndexOf(col);
				if (pixel != -1)
				{
					//Exact color found	
					this.Payload[0] = _info.GetForegroundColor().R;
					this.Payload[1] = _info.GetForegroundColor().G;
					this.Payload[2] = _info.GetForegroundColor().B;
					this.Payload[10] = (byte)pixel;
					// Keeps only the low three flag bits before flag may replace the byte.
					this.Payload[8] &= 7;
					if (flag)
						this.Payload[8] = 4;
				} 
				else 
				{	//Nearest color used.	
					pixel = _gtable.FindNearestIndex(col.R, col.G, col.B);
					// If no nearest entry is found, bytes 0-2, 8 and 10 keep their previous
					// values.
					if (pixel != -1)
					{
						this.Payload[0] = _info.GetForegroundColor().R;
						this.Payload[1] = _info.GetForegroundColor().G;
						this.Payload[2] = _info.GetForegroundColor().B;
						this.Payload[10] = (byte)pixel;
						this.Payload[8] &= 7;
						if (flag)
							this.Payload[8] = 4;
					}
				}
			} 
			else 
			{
				this.Payload[0] = 0;
				this.Payload[1] = 0;
				this.Payload[2] = 0;
				this.Payload[10] = 77;				
				this.Payload[8] = 9;
			} 

			this.Payload[4] = (byte)_info.GetGradientSourceKind();
			if (!_info.IsVisible()) 
			{
				this.Payload[4] = 5;
				if (flag)
					this.Payload[8] = 4;
				
			}
			
			// With flag set, any non-zero byte 4 forces byte 8 to 4.
			if (this.Payload[4] != 0)
			{
				if (flag)
					this.Payload[8] = 4;
			}
			
			if(_info.GetWeight() == ajo.AutomaticColorIndex.Hairline)
			{
				this.Payload[6] = 255;
				this.Payload[7] = 255;
			}
			else 
			{
				this.Payload[6] = (byte)_info.GetWeight();
				this.Payload[7] = 0;
			}
			if (_info.IsAutomatic())
				this.Payload[8] |= 1;
			else 
				this.Payload[8] &= 255 - 1;
		}
	}
}
