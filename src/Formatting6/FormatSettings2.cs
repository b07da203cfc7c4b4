/*
 * Plain settings record whose repeatCount starts at 1.
 */
namespace Formatting6
{
	internal class FormatSettings2
	{
		internal char type;

		internal char stroke;

		internal char visibility;

		internal int width;

		internal int repeatCount;

		public FormatSettings2()
		{
			repeatCount = 1;
		}
	}
}
