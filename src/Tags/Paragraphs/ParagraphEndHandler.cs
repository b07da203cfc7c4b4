/*
 * Consumes one line-break character, flushes the buffer (first set to a FeatureFlags.atbh string
 * when empty), opens a new line, and if no input remains flushes another such string into it.
 */
namespace Tags.Paragraphs
{
	using Config2;
	using cka;
	using Rendering6;

	internal class ParagraphEndHandler : TagHandler
	{
		public ParagraphEndHandler(RenderContext owner)
		{
			base.owner = owner;
		}

		public override PlacementResult Handle(ref string inputString)
		{
			inputString = inputString.Substring(1);
			if (owner.buffer.Length == 0)
			{
				owner.buffer = FeatureFlags.atbh(298336);
			}
			owner.FlushBuffer();
			owner.StartParagraph();
			if (inputString.Length < 1)
			{
				owner.buffer = FeatureFlags.atbh(298342);
				owner.FlushBuffer();
			}
			owner.currentState = owner.startState;
			return PlacementResult.Continue;
		}
	}
}
