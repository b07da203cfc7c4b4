namespace ResourceWriting
{
	/// <summary>
	/// The sheet protection record (535): the password hash and sixteen 4-byte flags.
	/// </summary>
	internal class ResourceWriter : bpa.PacketBase
	{
		/// <summary>
		/// 66 bytes: the hash at 0, then one 4-byte flag from offset 2 for each setting; the first
		/// is 0 when set, the others 1.
		/// </summary>
		internal ResourceWriter(qd.ClassSettings settings)
		{
			this.RecordType = 535;
			this.Data = new byte[66];
			System.Array.Copy(System.BitConverter.GetBytes(settings.GetPasswordHash()), 0, this.Data, 0, 2);
			this.Data[2] = (byte)(settings.AllowEditingContent() ? 0 : 1);
			bool[] flags = new bool[]
			{
				settings.AllowEditingObjects(), settings.AllowEditingScenarios(), settings.AllowFormattingCells(), settings.AllowFormattingColumns(), settings.AllowFormattingRows(),
				settings.AllowInsertingColumns(), settings.AllowInsertingRows(), settings.AllowInsertingHyperlinks(), settings.AllowDeletingColumns(), settings.AllowDeletingRows(),
				settings.AllowSelectingLockedCells(), settings.AllowSorting(), settings.AllowFiltering(), settings.AllowUsingPivotTables(), settings.AllowSelectingUnlockedCells()
			};
			for (int i = 0; i < flags.Length; i++)
			{
				if (flags[i])
				{
					this.Data[6 + i * 4] = 1;
				}
			}
		}
	}
}
