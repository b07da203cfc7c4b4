/*
 * Gives an exception's message text unchanged, with nothing added.
 */
using System;


namespace ErrorMessages
{
	internal class ErrorText
	{
		internal static string GetErrorMessage(Exception ex)
		{
			return ex.Message;
		}


		public ErrorText()
		{
			fs.Bootstrap.SLV0fFIsptsZtjvFft17();
		}
	}
}
