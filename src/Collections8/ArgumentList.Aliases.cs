using System.Collections;

namespace Collections8
{
	internal partial class ArgumentList
	{
		// The shape renderers read Items under these names.

		public ArrayList kcd
		{
			get { return this.Items; }
		}

		public ArrayList Values
		{
			get { return this.Items; }
		}

		public ArrayList Adjustments
		{
			get { return this.Items; }
		}

		public ArrayList AdjustValues
		{
			get { return this.Items; }
		}

		public ArrayList CompList
		{
			get { return this.Items; }
		}

		public ArrayList _pts
		{
			get { return this.Items; }
		}

		public ArrayList directionHint
		{
			get { return this.Items; }
		}
	}
}
