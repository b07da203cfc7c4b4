/*
 * Holds bounds, two row/column address pairs and a flags byte. In the flags, SetEnabled uses bit
 * 1, bit 4 chooses between the two names, bit 8 marks both names present, and IsReadOnly and
 * IsHidden read bits 16 and 32. Names are formatted from and parsed into the address pairs, and
 * 65535 in either part means no address.
 */
namespace Identity
{
	internal class ArchiveEntry
	{
		internal Geometry3.Extent Bounds;

		internal int NameHigh;

		internal int NameLow;

		internal int AltNameHigh;

		internal int AltNameLow;

		private byte flags;

		internal byte GetFlags()
		{
			return this.flags;
		}

		internal void SetFlags(byte value)
		{
			this.flags = value;
		}

		internal void SetEnabled(bool value)
		{
			if(value)
			{
				this.flags = (byte)(this.flags | (byte)1);
			}
			else
			{
				this.flags = (byte)(this.flags & (byte)254);
			}
		}

		internal bool IsReadOnly()
		{
			return (this.flags & 16) != 0;
		}

		internal void SetReadOnly(bool value)
		{
			if(value)
			{
				this.flags = (byte)(this.flags | (byte)16);
			}
			else
			{
				this.flags = (byte)(this.flags & (byte)239);
			}
		}

		internal bool IsHidden()
		{
			return (this.flags & 32) != 0;
		}

		internal void SetHidden(bool value)
		{
			if(value)
			{
				this.flags = (byte)(this.flags | (byte)32);
			}
			else
			{
				this.flags = (byte)(this.flags & (byte)223);
			}
		}

		internal bool HasPrimaryFlag()
		{
			return (this.flags & 8) != 0;
		}

		internal void SetPrimaryFlag(bool value)
		{
			if(value)
			{
				this.flags = (byte)(this.flags | (byte)8);
			}
			else
			{
				this.flags = (byte)(this.flags & (byte)247);
			}
		}

		/// <summary>
		/// With bit 8 set, both names count as present. Otherwise bit 4 selects exactly one: the
		/// primary name when set, the alternative name when clear.
		/// </summary>
		internal bool HasPrimaryName()
		{
			if(!this.HasPrimaryFlag())
			{
				return (this.flags & 4) != 0;
			}

			return true;
		}

		internal void SetPrimaryNameFlag(bool value)
		{
			if(value)
			{
				this.flags = (byte)(this.flags | (byte)4);
			}
			else
			{
				this.flags = (byte)(this.flags & (byte)251);
			}
		}

		internal bool HasAltName()
		{
			if(!this.HasPrimaryFlag())
			{
				return (this.flags & 4) == 0;
			}

			return true;
		}

		internal string GetPrimaryName()
		{
			if(!this.HasPrimaryName())
			{
				return null;
			}

			if(this.NameHigh != 65535)
			{
				if(this.NameLow != 65535)
				{
					return App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(this.NameHigh, this.NameLow);
				}
			}

			// This is returned when either part is 65535, so an unset address still yields text
			// whenever the flags say the name exists.
			return Config2.FeatureFlags.atbh(210708);
		}

		internal void SetPrimaryName(string value)
		{
			// Only the address pair changes here. GetPrimaryName returns the address only if bit 4
			// or bit 8 is already set.
			App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress(value, out this.NameHigh, out this.NameLow);
		}

		internal string GetAltName()
		{
			if(!this.HasAltName())
			{
				return null;
			}

			if(this.AltNameLow != 65535)
			{
				if(this.AltNameHigh != 65535)
				{
					return App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(this.AltNameHigh, this.AltNameLow);
				}
			}

			return Config2.FeatureFlags.atbh(210722);
		}

		internal void SetAltName(string value)
		{
			App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress(value, out this.AltNameHigh, out this.AltNameLow);
		}

		public ArchiveEntry()
		{
			Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();

			return;
		}
	}
}
