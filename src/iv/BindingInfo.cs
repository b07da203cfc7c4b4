namespace iv
{
	/// <summary>
	/// What a chart text record is linked to and which label parts it shows: the object link
	/// (link type, series index, point index; 65535 as point means the whole series) and the
	/// label contents extension (content bits 1 series name, 2 category name, 4 value, 8 percent,
	/// 16 bubble size, and the separator text). The record decoder writes the fields under their
	/// short names (apjr ... apjw), the text style reads them under the long ones.
	/// </summary>
	internal class BindingInfo
	{
		internal int linkType;
		internal ushort seriesIndex;
		internal ushort pointIndex;
		internal bool hasContentFlags;
		internal byte contentFlags;
		internal string separator;

		internal BindingInfo()
		{
		}

		internal int apjr
		{
			get { return this.linkType; }
			set { this.linkType = value; }
		}

		internal ushort apjs
		{
			get { return this.seriesIndex; }
			set { this.seriesIndex = value; }
		}

		internal ushort apjt
		{
			get { return this.pointIndex; }
			set { this.pointIndex = value; }
		}

		internal bool apju
		{
			get { return this.hasContentFlags; }
			set { this.hasContentFlags = value; }
		}

		internal byte apjv
		{
			get { return this.contentFlags; }
			set { this.contentFlags = value; }
		}

		internal string apjw
		{
			get { return this.separator; }
			set { this.separator = value; }
		}
	}
}
