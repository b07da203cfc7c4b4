using System.Collections;

namespace ajp
{
	/// <summary>
	/// A protected range of a sheet: its title (GetTitle), its ranges (method_0, Geometry3.Extent
	/// items), its password hash (method_1/method_2, 0 for none), its security descriptor text
	/// (GetSecurityDescriptor/SetSecurityDescriptor) and its binary security descriptor (wdr, null for none).
	/// </summary>
	internal class EntityListData
	{
		private string title;
		private ArrayList ranges;
		private int password;
		private string securityDescriptor;
		internal byte[] wdr;

		internal EntityListData(string title, ArrayList ranges)
		{
			this.title = title;
			this.ranges = ranges;
		}

		internal ArrayList GetRanges()
		{
			return this.ranges;
		}

		internal int GetPasswordHash()
		{
			return this.password;
		}

		internal void SetPasswordHash(ushort value)
		{
			this.password = value;
		}

		internal string GetTitle()
		{
			return this.title;
		}

		internal string GetSecurityDescriptor()
		{
			return this.securityDescriptor;
		}

		internal void SetSecurityDescriptor(string value)
		{
			this.securityDescriptor = value;
		}
	}
}
