/*
 * Holds an active flag and a display-mode target. CopyStateFrom copies both fields from another
 * holder and throws on a null source.
 */
using System.Runtime.InteropServices;
namespace StateModel
{
	[ComVisible(true)]
	public class StateHolder
	{
		private bool active;

		private cqh.DisplayMode target;

		public StateHolder()
		{
			Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
		}

		public bool IsActive()
		{
			return this.active;
		}

		public void SetActive(bool value)
		{
			this.active = value;
		}

		public cqh.DisplayMode Target()
		{
			return this.target;
		}

		public void SetTarget(cqh.DisplayMode value)
		{
			this.target = value;
		}

		internal void CopyStateFrom(StateHolder source)
		{
			this.target = source.target;
			this.active = source.active;
		}
	}
}
