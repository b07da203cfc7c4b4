namespace TypeRefs
{
	/// <summary>
	/// A conditional format value object record (471): its type, its number, whether the bound
	/// includes equal values, and its formula.
	/// </summary>
	internal class TypeRefWriter : bpa.PacketBase
	{
		/// <summary>
		/// The type at 0 (atu.Codec.EncodeValueObjectKind), the number at 4, 1 at 12 and the
		/// enabled flag at 16, the formula length at 20 and the formula from 24.
		/// </summary>
		internal TypeRefWriter(App.Charting.Data.CellData data)
		{
			this.RecordType = 471;
			byte[] formula = data.GetBytes();
			this.Data = new byte[24 + (formula == null ? 0 : formula.Length)];
			System.Array.Copy(System.BitConverter.GetBytes(atu.Codec.EncodeValueObjectKind(data.GetKind())), 0, this.Data, 0, 4);
			System.Array.Copy(System.BitConverter.GetBytes(data.GetNumber()), 0, this.Data, 4, 8);
			this.Data[12] = 1;
			if (data.IsEnabled())
			{
				this.Data[16] = 1;
			}
			if (formula != null)
			{
				System.Array.Copy(System.BitConverter.GetBytes(formula.Length), 0, this.Data, 20, 4);
				System.Array.Copy(formula, 0, this.Data, 24, formula.Length);
			}
		}
	}
}
