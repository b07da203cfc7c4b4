using System;

using Imaging5;

namespace Headers2
{

internal class ImageHeader : System.Object
{
	private byte[] extraData;

	private byte[] payload;

	internal int signature;

	internal byte flagsLow;

	internal byte flagsHigh;

	private ImageFile owner;

	private ushort tagValue;

	private short code;
	
	/// <summary>
	/// 0xFF has no entry in PictureItem.FormatFromCode, so an untouched trailer maps to
	/// DataFormat.None.
	/// </summary>
	internal byte trailerByte = 0xFF;

	internal byte[] ExtraData
	{
		get { return extraData; }
		set { extraData = value; }
	}

	internal ImageHeader(ImageFile owner)
	{
		this.owner = owner;
	}

	internal void CopyFrom(ImageHeader source)
	{
		if(source.payload != null)
		{
			payload = new byte[source.payload.Length];
			Array.Copy(source.payload, 0, payload, 0, payload.Length);
		}
		else
			payload = null;
		
		flagsLow = source.flagsLow;
		flagsHigh = source.flagsHigh;
		trailerByte = source.trailerByte;
		
		signature = source.signature;

		tagValue = source.tagValue;
		code = source.code;

		if(source.extraData != null)
		{
			extraData = new byte[source.extraData.Length];
			Array.Copy(source.extraData, extraData, source.extraData.Length);
		}
		else
			extraData = null;
	}

	/// <summary>
	/// Find the size the metafile header will use
	/// </summary>
	internal uint TotalLength
	{
		// Example: a 1000-byte payload in the non-extended layout gives 1017. A null payload gives
		// 0.
		get
		{
			if(this.Payload == null)
				return 0;
			
			return (uint)(HeaderSize + this.Payload.Length);
		}
	}

	internal ushort TagValue
	{
		get { return tagValue; }
		set { tagValue = value; }
	}
	
	internal short Code
	{
		get { return code; }
		set { code = value; }
	}
	
	internal byte[] Payload
	{
		get { return payload; }
		set { payload = value; }
	}
	
	/// <summary>
	/// The image bytes the format is read from; null when the header holds none.
	/// </summary>
	internal byte[] GetPayload()
	{
		return payload;
	}

	/// <summary>
	/// Byte count between the 8-byte record header and the payload. ReadHeader, WriteHeader and
	/// BuildRecord walk the same fields, so all four must change together. The extended layout is
	/// 50 bytes: 16 Info.Identifier bytes, 4 signature, 16 bounds, 8 size, 4 payload length and 2 flags.
	/// The other layout is 17 bytes: the 16 bytes plus the trailer byte. ExtraData adds 16 to
	/// either.
	/// </summary>
	internal int HeaderSize
	{
		get
		{
			if(this.Payload == null)
				return 0;
			
			int size = 0;
			if(extraData != null)
				size += 16;

			if(this.IsExtended)
				size += 16 + 4 + 16 + 8 + 4 + 2;
			else
				size	+= 16 + 1;

			return size;
		}
	}

	/// <summary>
	/// Follows the owner's current FormatCode, so changing FormatCode after loading changes the
	/// layout that is written.
	/// </summary>
	internal bool IsExtended
	{
		get
		{
			switch(this.owner.FormatCode)
			{
				case 2:
				case 3:
				case 4:
					return true;
				default:
					return false;
			}
		}
	}
}
}
