/*
 * Dispatching state: reads the first character without consuming it and passes control to the
 * placeholder state for '&', the paragraph state for a line break and the text state otherwise;
 * empty input stops the parse.
 */
namespace Tags.Newlines
{
	using cka;
	using Rendering6;

	internal class NewlineTagHandler : TagHandler
	{
		public NewlineTagHandler(RenderContext owner)
		{
			base.owner = owner;
		}

		public override PlacementResult Handle(ref string inputString)
		{
			if (inputString.Length == 0)
			{
				return PlacementResult.Stop;
			}
			switch (inputString[0])
			{
			case '&':
				owner.currentState = owner.ampersandState;
				break;
			case '\n':
			case '\r':
				owner.currentState = owner.paragraphState;
				break;
			default:
				owner.currentState = owner.textState;
				break;
			}
			return PlacementResult.Continue;
		}
	}
}
