/*
 * Returns Environment.UserName, or an empty string if reading it throws any exception.
 */
using System;

namespace UserIdentity
{
	internal class UserInfo
	{
		internal static string GetUserName()
		{
			try
			{
				return Environment.UserName;
			}
			catch
			{
				return "";
			}
		}
	}
}
