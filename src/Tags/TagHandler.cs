/*
 * Base of the parser states, each bound to one RenderContext owner.
 */
namespace Tags
{
	using cka;
	using Rendering6;

	internal abstract class TagHandler
	{
		public RenderContext owner;

		[Markup2.Flag(true)]
		public abstract PlacementResult Handle(ref string inputString);
	}
}
