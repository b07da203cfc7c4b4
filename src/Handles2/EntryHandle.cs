/*
 * Pairs a PokemonRecord with a position, left at zero by the constructor.
 */
namespace Handles2
{
	internal class EntryHandle
	{
		internal App.Records2.PokemonRecord Source;

		internal int Position;

		internal EntryHandle(App.Records2.PokemonRecord source)
		{
			Source = source;
		}
	}
}
