/*
 * Mutable holder for one parse outcome: a cell kind and value, a format text and two string slots.
 * NumberParser stores the currency symbol in the integer part and the percent symbol in the
 * fraction part.
 */
using Cells4;

namespace Results
{
	internal class ParseResult
	{
		private object value;

		private string text;

		private string integerPart;

		private string fractionPart;

		private CellKind kind;

		/// <summary>
		/// Called at the start of each parse so nothing from the previous string survives; kind
		/// returns to Empty.
		/// </summary>
		internal void Reset()
		{
			kind = CellKind.Empty;
			value = null;
			text = null;
			integerPart = null;
			fractionPart = null;
		}

		internal void SetValue(CellKind type, object value)
		{
			kind = type;
			this.value = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public object GetValue()
		{
			return value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public CellKind GetKind()
		{
			return kind;
		}

		internal void SetText(string data)
		{
			text = data;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public string GetText()
		{
			return text;
		}

		internal void SetIntegerPart(string data)
		{
			integerPart = data;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public string GetIntegerPart()
		{
			return integerPart;
		}

		internal void SetFractionPart(string data)
		{
			fractionPart = data;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public string GetFractionPart()
		{
			return fractionPart;
		}
	}
}
