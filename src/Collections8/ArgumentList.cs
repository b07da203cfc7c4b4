/*
 * Holds an untyped list, created empty, in its public Items field.
 */
using System.Collections;

namespace Collections8
{
	internal partial class ArgumentList
	{
		public ArrayList Items;

		internal ArgumentList()
		{
			this.Items = new ArrayList();
		}
	}
}
