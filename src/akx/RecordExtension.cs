using System.Collections;

namespace akx
{
	/// <summary>
	/// Extra drawing records kept with a drawing block and written after its own records.
	/// </summary>
	internal class RecordExtension
	{
		private ArrayList records = new ArrayList();

		/// <summary>
		/// Bytes the records take.
		/// </summary>
		internal int asui()
		{
			int size = 0;
			foreach (byte[] record in this.records)
			{
				size += record.Length;
			}
			return size;
		}
	}
}
