/*
 * Image state for &G: drops the two-character code, inserts the section's picture and returns to
 * the dispatching state.
 */
namespace bus
{
	using cka;
	using Rendering6;
	using Tags;

	internal class ImageTagHandler : TagHandler
	{
		public ImageTagHandler(RenderContext owner)
		{
			base.owner = owner;
		}

		public override PlacementResult Handle(ref string inputString)
		{
			inputString = inputString.Substring(2);
			owner.InsertImage();
			owner.currentState = owner.startState;
			return PlacementResult.Continue;
		}
	}
}
