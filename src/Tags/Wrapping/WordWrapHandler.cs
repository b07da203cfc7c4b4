/*
 * Text state: moves characters into buffer until '&' or a line break, which it flushes and leaves
 * in the input for the dispatching state. After each space or hyphen the buffer is measured; once
 * wider than maxWidth it is flushed and the rest resumes behind a FeatureFlags.atbh string. Input
 * ending in text is flushed whole.
 */
namespace Tags.Wrapping
{
	using Config2;
	using cka;
	using Rendering3;
	using Rendering6;

	internal class WordWrapHandler : TagHandler
	{
		public WordWrapHandler(RenderContext owner)
		{
			base.owner = owner;
		}

		public override PlacementResult Handle(ref string inputString)
		{
			if (!FeatureFlags.atbg(14044))
			{
				for (int i = 0; i < inputString.Length; i++)
				{
					switch (inputString[i])
					{
					case '\n':
					case '\r':
					case '&':
						owner.FlushBuffer();
						owner.currentState = owner.startState;
						inputString = inputString.Substring(i);
						return PlacementResult.Continue;
					}
					owner.buffer += inputString[i];
					if (inputString[i] == '-' || inputString[i] == ' ')
					{
						if (!(DrawingHelpers.MeasureTextSize(owner.buffer, owner.parameters, owner.pointToMmConversionRates).Width <= owner.maxWidth))
						{
							owner.FlushBuffer();
							owner.currentState = owner.startState;
							inputString = FeatureFlags.atbh(298330) + inputString.Substring(i + 1);
							return PlacementResult.Continue;
						}
					}
				}
			}
			owner.FlushBuffer();
			inputString = "";
			return PlacementResult.Continue;
		}
	}
}
