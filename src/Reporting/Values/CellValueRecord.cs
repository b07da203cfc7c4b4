/*
 * Encodes a criterion into record 174: byte 0 tags the operand type, byte 1 holds the encoded
 * comparison, and bytes 2 to 9 hold the value. The method is skipped when its check passes.
 */
using System;
using Codec = atu.Codec;
using Criterion = Criteria.Criterion;
using FeatureFlags = Config2.FeatureFlags;
using PacketBase = bpa.PacketBase;
using RecordSerializer = Records9.RecordSerializer;

namespace Reporting.Values
{
	internal class CellValueRecord : PacketBase
	{
		internal CellValueRecord()
		{
			this.lht = 174;
		}

		internal void WriteCellValue(Criterion criterion)
		{
			if (FeatureFlags.atbg(17904))
			{
				return;
			}
			int num = 10;
			int num2 = 0;
			byte operation = Codec.EncodeComparison(criterion.Operation);
			object obj = criterion.Operand;
			if (obj != null)
			{
				TypeCode typeCode = Type.GetTypeCode(obj.GetType());
				// Booleans get tag 8, with byte 2 set for true. Int32 and Double values get tag 4,
				// stored as a double. Strings get tag 6, with the text appended from offset 10, so
				// "abc" gives 20 bytes. Other types keep tag 0 but still get the comparison.
				if (typeCode != TypeCode.Boolean)
				{
					if (typeCode != TypeCode.Int32)
					{
						if (typeCode != TypeCode.Double)
						{
							if (typeCode == TypeCode.String)
							{
								string text = (string)obj;
								num += text.Length * 2 + 4;
								this.lhs = new byte[num];
								this.lhs[0] = 6;
								num2 = 10;
								RecordSerializer.WritePrefixedString(this.lhs, ref num2, text);
							}
							else
							{
								this.lhs = new byte[num];
							}
						}
						else
						{
							this.lhs = new byte[num];
							this.lhs[0] = 4;
							Array.Copy(BitConverter.GetBytes((double)obj), 0, this.lhs, 2, 8);
						}
					}
					else
					{
						this.lhs = new byte[num];
						this.lhs[0] = 4;
						Array.Copy(BitConverter.GetBytes((double)(int)obj), 0, this.lhs, 2, 8);
					}
				}
				else
				{
					this.lhs = new byte[num];
					this.lhs[0] = 8;
					if ((bool)obj)
					{
						this.lhs[2] = 1;
					}
				}
				this.lhs[1] = operation;
				return;
			}
			// A null operand leaves all 10 bytes zero, comparison byte included.
			this.lhs = new byte[num];
		}
	}
}
