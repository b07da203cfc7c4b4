/*
 * Expands a two-character '&' code into buffer, such as sheet name, date, file name, directory,
 * time, page count, page number or a literal, then consumes the code. &G and unknown codes consume
 * nothing and pass to the image or style state, and input shorter than two characters stops the
 * parse.
 */
namespace Tags.Placeholders
{
	using Config2;
	using cka;
	using Rendering6;
	using System;
	using System.Globalization;
	using System.IO;

	internal class PlaceholderHandler : TagHandler
	{
		public PlaceholderHandler(RenderContext owner)
		{
			base.owner = owner;
		}

		public override PlacementResult Handle(ref string inputString)
		{
			if (inputString.Length < 2)
			{
				return PlacementResult.Stop;
			}
			switch (inputString[1])
			{
			case 'A':
				owner.buffer += owner.document.Name();
				owner.currentState = owner.startState;
				break;
			case 'D':
			{
				DateTime now = DateTime.Now;
				// The date is formatted through the workbook's number format 14.
				owner.buffer += owner.document.BookName().GetSettings().GetNumberFormats().FormatValue(14, now).TextAsObject();
				owner.currentState = owner.startState;
				break;
			}
			case 'F':
				// A path that cannot be resolved adds nothing, and the code is still consumed.
				try
				{
					owner.buffer += Path.GetFileName(owner.document.BookName().GetFilePath());
				}
				catch
				{
				}
				owner.currentState = owner.startState;
				break;
			case 'G':
				owner.currentState = owner.endState;
				return PlacementResult.Continue;
			case '&':
				owner.buffer += FeatureFlags.atbh(298198);
				owner.currentState = owner.startState;
				break;
			case ' ':
				owner.currentState = owner.startState;
				break;
			case 'Z':
				try
				{
					owner.buffer += Path.GetDirectoryName(owner.document.BookName().GetFilePath());
				}
				catch
				{
				}
				owner.currentState = owner.startState;
				break;
			case 'T':
			{
				DateTime now = DateTime.Now;
				owner.buffer += now.ToShortTimeString();
				owner.currentState = owner.startState;
				break;
			}
			case 'N':
				owner.buffer += owner.pageCount.ToString();
				owner.currentState = owner.startState;
				break;
			case 'P':
			{
				int num = 0;
				int num2 = owner.pageNumber;
				int num3 = 2;
				// &P++ or &P-- appends the page number and then '+' or '-', consuming four
				// characters.
				if (inputString.Length > 3 && ((inputString[num3] == '+' && inputString[num3 + 1] == '+') || (inputString[num3] == '-' && inputString[num3 + 1] == '-')))
				{
					owner.buffer += (num2 + num);
					owner.buffer += inputString[num3];
					owner.currentState = owner.startState;
					inputString = inputString.Substring(num3 + 2);
					return PlacementResult.Continue;
				}
				// Digits after &P are added to the page number: on page 4, "&P2x" appends 6 and
				// leaves "x", while "&P+1" appends 4 and leaves "+1" as text.
				while (num3 < inputString.Length && char.IsDigit(inputString[num3]))
				{
					num3++;
				}
				if (num3 > 2)
				{
					num = int.Parse(inputString.Substring(2, num3 - 2), NumberStyles.Integer);
				}
				owner.buffer += (num2 + num);
				owner.currentState = owner.startState;
				inputString = inputString.Substring(num3);
				return PlacementResult.Continue;
			}
			default:
				owner.currentState = owner.errorState;
				return PlacementResult.Continue;
			}
			inputString = inputString.Substring(2);
			return PlacementResult.Continue;
		}
	}
}
