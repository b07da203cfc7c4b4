using System.Collections;

namespace cll
{
	/// <summary>
	/// The options of the page parts read for a sheet from a package (atx.BuildOptions), in the
	/// order they were read; the package writer writes a part for each.
	/// </summary>
	public class ComponentList : CollectionBase
	{
		internal ComponentList()
		{
		}

		internal atx.BuildOptions GetAt(int index)
		{
			return (atx.BuildOptions)this.InnerList[index];
		}

		internal void Add(atx.BuildOptions options)
		{
			this.InnerList.Add(options);
		}
	}
}
