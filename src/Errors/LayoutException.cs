/*
 * An exception type that adds no state and has only a parameterless constructor.
 */
using System;

namespace Errors
{
	internal class LayoutException : Exception
	{
		public LayoutException()
		{
		}
	}
}
