/*
 * Applies one style code after '&' to the owner's parameters, such as bold, italic, underline, a
 * quoted font, a hex colour or a size, then drops the code and returns to the dispatching state.
 */
namespace Tags.Styles
{
	using Config2;
	using Errors2;
	using cka;
	using Codes3;
	using k;
	using Rendering6;
	using System;
	using System.Drawing;
	using System.Globalization;

	internal class StyleTagHandler : TagHandler
	{
		public StyleTagHandler(RenderContext owner)
		{
			base.owner = owner;
		}

		public override PlacementResult Handle(ref string inputString)
		{
			int num = 1;
			char c = inputString[1];
			int index;
			switch (c)
			{
			case 'B':
				owner.parameters.SetBold(true);
				break;
			case '"':
				num++;
				index = num;
				// Scans to the closing quote, which is consumed with the text; with no closing
				// quote the rest of the input is taken.
				while (num < inputString.Length && inputString[num] != '"')
				{
					num++;
				}
				if (num - index >= 0)
				{
					string param = inputString.Substring(index, num - index);
					owner.ParseAttributes(param);
				}
				break;
			case 'S':
				owner.parameters.SetDefaultWrap(true);
				break;
			case 'U':
				owner.parameters.SetNumberFormat(UnderlineStyle.Single);
				break;
			case 'X':
				owner.parameters.SetPositiveTint(true);
				break;
			case 'Y':
				owner.parameters.SetNegativeTint(true);
				break;
			case 'I':
				owner.parameters.SetItalic(true);
				break;
			case 'K':
				// Six hex digits must follow K, as in "&KFF8000"; shorter input throws, and digits
				// that fail to parse give black.
				if (num + 6 >= inputString.Length)
				{
					throw new FormulaException(ErrorCode.InvalidFormat, FeatureFlags.atbh(298204));
				}
				try
				{
					int red = int.Parse(inputString.Substring(num + 1, 2), NumberStyles.HexNumber);
					int green = int.Parse(inputString.Substring(num + 3, 2), NumberStyles.HexNumber);
					int blue = int.Parse(inputString.Substring(num + 5, 2), NumberStyles.HexNumber);
					owner.parameters.SetColor(Color.FromArgb(red, green, blue));
				}
				catch
				{
					owner.parameters.SetColor(Color.FromArgb(0, 0, 0));
				}
				num += 6;
				break;
			case 'E':
				owner.parameters.SetNumberFormat(UnderlineStyle.Double);
				break;
			default:
				index = num;
				num++;
				// For "&14" the digits are read from index 1 and num ends on the last digit, so
				// three characters are consumed; a non-digit code makes int.Parse throw, which
				// ends the parse in Process.
				while (num < inputString.Length && char.IsDigit(inputString[num]))
				{
					num++;
				}
				owner.parameters.SetWholeFontSize(int.Parse(inputString.Substring(index, num - index)));
				num--;
				break;
			}
			inputString = inputString.Substring(Math.Min(num + 1, inputString.Length));
			owner.currentState = owner.startState;
			return PlacementResult.Continue;
		}
	}
}
