/*
 * Builds a 16-byte header record with id 0x0809. Each constructor must call TrackCVer first
 * because it allocates the payload. The remaining bytes then depend on the algorithm kind and, in
 * the two-argument form, on the chunk kind.
 */
using Network.Packets;

namespace Crypto2
{
	internal class CryptoHeaderRecord:PacketBase
	{
		/// <summary>
		/// Bytes 2–3 come from TrackXLVer, and byte 13 is changed from the 4 that TrackCVer set to
		/// 3.
		/// </summary>
		internal CryptoHeaderRecord(agc.ChunkKind verToXLS, cnu.AlgorithmKind verToCreate)
		{
			TrackCVer(verToCreate);
			TrackXLVer(verToXLS);
			Payload[13]=3;
		}

		private void TrackCVer(cnu.AlgorithmKind ver)
		{
			SetPacketId(0x0809);
			SetPayloadLength(16);
			Payload=new byte[16];
			Payload[1]=0x0006;
			cnu.AlgorithmKind vers=ver;
			// Only bytes 4–5 depend on the algorithm kind.
			if(vers==cnu.AlgorithmKind.xls2007)
			{
				Payload[4]=124;
				Payload[5]=0x20;
			}
			else
			{
				Payload[4]=0x17;
				Payload[5]=25;
			}
			Payload[6]=205;
			Payload[7]=7;
			Payload[8]=0xc9;
			Payload[9]=0xc0;
			Payload[12]=0x06;
			Payload[13]=0x04;
		}

		/// <summary>
		/// Sets bytes 2–3 to 5 and 0 and leaves byte 13 at 4.
		/// </summary>
		internal CryptoHeaderRecord(cnu.AlgorithmKind verToCreate)
		{
			TrackCVer(verToCreate);
			Payload[2]=0x0005;
			Payload[3]=0x0000;
		}

		private void TrackXLVer(agc.ChunkKind xlVerToCreate)
		{
			// Default and xls97 both give 0x10; biff4 gives 0x20 and biff2 gives 0x40.
			switch(xlVerToCreate)
			{
				default:
					Payload[2]=0x10;
					Payload[3]=0;
					break;
				case agc.ChunkKind.xls97:
					Payload[2]=0x10;
					Payload[3]=0;
					break;
				case agc.ChunkKind.biff4:
					Payload[2]=0x20;
					Payload[3]=0;
					break;
				case agc.ChunkKind.biff2:
					Payload[2]=0x40;
					Payload[3]=0;
					break;
			}
		}
	}
}
