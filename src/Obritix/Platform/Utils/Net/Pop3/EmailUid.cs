using System;

namespace Obritix.Platform.Utils.Net.Pop3
{
	/// <summary>
	/// A structure to contain the Email id and Unique Id
	/// </summary>
	public struct EmailUid
	{
		/// <summary>
		/// The email id
		/// </summary>
		public int EmailId;

		/// <summary>
		/// The unique id of the email message
		/// </summary>
		public String Uid;

		/// <summary>
		/// Sets all values via the constructor
		/// </summary>
		/// <param name="EmailId">The Email id</param>
		/// <param name="Uid">The Unique Id</param>
		public EmailUid(int EmailId, String Uid)
		{
			// The parameters shadow the fields, so this. is required; without it the assignments
			// would only rewrite the parameters.
			this.EmailId = EmailId;
			this.Uid = Uid;
		}

	}

}
