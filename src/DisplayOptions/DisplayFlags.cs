/*
 * Holds three display settings, with Enabled starting true. Locked and Level are tied through
 * their setters: setting Locked to true forces Level to 0, and setting Level to 1, 2 or 3 first
 * clears Locked, so the setters never leave a locked state with a nonzero level.
 */
namespace DisplayOptions
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public class DisplayFlags
	{
		private bool enabled;
		private bool locked;
		private int level;

		public DisplayFlags()
		{
			this.enabled=true;
		}

		/// <summary>
		/// Copies the raw fields, bypassing the setters' range check and their coupling.
		/// </summary>
		internal void CopyFrom(DisplayFlags other)
		{
			this.enabled=other.enabled;
			this.locked=other.locked;
			this.level=other.level;
			return;
		}

		// The XML reader sets the three values under these names.
		internal void SetEnabled(bool value) { this.Enabled = value; }

		internal void SetLocked(bool value) { this.Locked = value; }

		internal void SetLevel(int value) { this.Level = value; }

		public bool Enabled
		{
			get
			{
				return this.enabled;
			}
			set
			{
				this.enabled=value;
			}
		}

		public bool Locked
		{
			get
			{
				return this.locked;
			}
			set
			{
				this.locked=value;
				if (value)
				{
					this.level=0;
				}
			}
		}

		public int Level
		{
			get
			{
				return this.level;
			}
			set
			{
				// Values outside 0 to 3, such as 4 or -1, throw before any field changes; 0 leaves
				// Locked as it is.
				if (value<0 || value>3)
				{
					throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArgument,"Invalid specification for function keys CAPS/NUM locked behaviour");
				}
				if ((value == 1 || value == 2) || value == 3)
				{
					this.Locked=false;
				}
				this.level=value;
			}
		}
	}
}
