/*
 * Renders a date or serial value through a DateFormat and appends the resulting characters to the
 * output. For cultures picked out in the constructor, it appends only the last character.
 */
using System;
using System.Text;
using BitTests;
using ColorMarkup;
using Formatters;
using Formatting5;
using Masking;
using Options5;
using PrefixSuffix;

namespace Formatting8
{
	internal class PatternFormatter : PrefixedFormatter
	{
		private readonly DateFormat dateFormat;

		private readonly bool lastCharOnly;

		internal PatternFormatter(ColorTagParser result, string _data, string _labelCode, bool labelCodePrefix) : base(result, _data, _labelCode)
		{
			dateFormat = new DateFormat(result, labelCodePrefix ? FormatUtil.GetTrueLiteral() : FormatUtil.GetNullLiteral(), false);
			// lastCharOnly is set only when no label prefix is used and
			// LocaleMapper.IsSamePrimaryLanguage matches 2052 against the culture id, which is
			// ColorCode or, when ColorCode is 0, the palette's culture.
			if (!labelCodePrefix)
			{
				if (LocaleMapper.IsSamePrimaryLanguage(2052, (result.ColorCode == 0) ? result.Palette.CultureId() : result.ColorCode))
				{
					lastCharOnly = true;
					return;
				}
			}
			lastCharOnly = false;
		}

		protected override void AppendFormat(PlaceholderOptions context, DateTime dataValue, double doubleValue, StringBuilder stringBuilder)
		{
			MaskBuffer formatState = dateFormat.ConvertDateTime(context, dataValue, doubleValue, false);
			char[] array = formatState.Chars();
			if (array != null && array.Length >= 1)
			{
				if (lastCharOnly)
				{
					stringBuilder.Append(array[array.Length - 1]);
					return;
				}
				stringBuilder.Append(array);
				return;
			}
		}
	}
}
