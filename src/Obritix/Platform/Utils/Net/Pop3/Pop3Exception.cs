using System;

namespace Obritix.Platform.Utils.Net.Pop3
{
	/// <summary>
	/// An exception to be thrown when a server fault occurs
	/// </summary>
	public class Pop3Exception : ApplicationException
	{
		/// <summary>
		/// Constructor allowing specification of the error message
		/// </summary>
		/// <param name="ErrorMessage">The error message</param>
		public Pop3Exception(string ErrorMessage): base(ErrorMessage)
		{
		}
		/// <summary>
		/// Parameterless constructor
		/// </summary>
		public Pop3Exception(): base()
		{
		}
	}
}
