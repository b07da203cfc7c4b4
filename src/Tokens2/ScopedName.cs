/*
 * Holds a name with an order, a tag and a uri number, and uses its runtime type to report whether
 * the instance is a Segments.SegmentMap, which counts as composite.
 */
namespace Tokens2
{
	internal class ScopedName
	{
		internal string Name;

		internal int Order;

		internal int Tag;

		internal int uri;

		internal ScopedName()
		{
			Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();

			return;
		}

		internal ScopedName(string name, int order)
		{
			Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();

			this.Name = name;

			this.Order = order;
		}

		internal bool IsNotComposite()
		{
			return !(this is Segments.SegmentMap);
		}

		internal bool IsComposite()
		{
			return this is Segments.SegmentMap;
		}
	}
}
