/*
 * COM-visible set of three public toggles, all false at first, plus an internal printing field
 * that the constructor sets to true. In the grid auto-fit pass, WrapText is the only member
 * consulted.
 */
namespace RenderOptions
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public class RenderFlags
	{
		private bool showGridLines;
		private bool showHeaders;
		private bool wrapText;
		internal bool printing;

		public RenderFlags()
		{
			this.printing=true;
		}

		public bool ShowGridLines
		{
			get
			{
				return this.showGridLines;
			}
			set
			{
				this.showGridLines=value;
			}
		}

		public bool ShowHeaders
		{
			get
			{
				return this.showHeaders;
			}
			set
			{
				this.showHeaders=value;
			}
		}

		/// <summary>
		/// When set, auto-fit skips columns whose format reports IsHidden().
		/// </summary>
		public bool WrapText
		{
			get
			{
				return this.wrapText;
			}
			set
			{
				this.wrapText=value;
			}
		}
	}
}
