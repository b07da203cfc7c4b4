/*
 * Carries one resolved target location that the model XML reader fills in and queues as pending.
 */
namespace ModelReferences
{
	internal class TableReference
	{
		internal string Target;
	}
}
