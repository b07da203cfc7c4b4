/*
 * Converts between text and the values of several enumerations, and adds two checks: whether a
 * string is a flag token and whether a drawing object's kind qualifies. Every string a method
 * compares against or returns comes from Config2.FeatureFlags.atbh called with a fixed integer
 * key, so the text itself lives in that lookup and not here. Parsers compare the input with one
 * key after another using the string == operator, which is ordinal and case-sensitive, and return
 * on the first match; formatters switch on the numeric enum value. The methods differ in how they
 * handle input they do not recognise: some return a default value, some an empty string or null,
 * and some throw a FormulaException. The methods are static, share no state and can be called in
 * any order.
 */
namespace Converters2
{
	/// <summary>
	/// Конвертация строка-значение перечислимого типа и обратно.
	/// </summary>
	internal partial class EnumTextMapper
	{
		/// <summary>
		/// Получить значение перечисления RecordKind по строке.
		/// </summary>
		internal static p.RecordKind ParseRecordKind(string text)
		{
			// Five keys map to the values 1, 2, 5, 8 and 9, and each test returns at once, so the
			// first key equal to the input decides the result.
			if (text == Config2.FeatureFlags.atbh(51726))
				return (p.RecordKind)(1);
			if (text == Config2.FeatureFlags.atbh(51746))
				return (p.RecordKind)(2);
			if (text == Config2.FeatureFlags.atbh(51768))
				return (p.RecordKind)(5);
			if (text == Config2.FeatureFlags.atbh(51788))
				return (p.RecordKind)(8);
			if (text == Config2.FeatureFlags.atbh(51808))
				return (p.RecordKind)(9);
			// Value 0 has no key of its own here, so it is reached only when nothing matched and
			// reliably marks unrecognised text.
			return (p.RecordKind)(0);
		}
		
		/// <summary>
		/// Получить строку, соответствующую значению RecordKind.
		/// </summary>
		internal static string FormatRecordKind(p.RecordKind value)
		{
			// Only the five values ParseRecordKind can match have text, and the keys read here are
			// different numbers from the ones the parser reads.
			switch (value)
			{
				case (p.RecordKind)(1):
					{
						return Config2.FeatureFlags.atbh(51830);
					}
				case (p.RecordKind)(2):
					{
						return Config2.FeatureFlags.atbh(51850);
					}
				case (p.RecordKind)(5):
					{
						return Config2.FeatureFlags.atbh(51872);
					}
				case (p.RecordKind)(8):
					{
						return Config2.FeatureFlags.atbh(51892);
					}
				case (p.RecordKind)(9):
					{
						return Config2.FeatureFlags.atbh(51912);
					}
			}
			// Any other value, including the 0 that ParseRecordKind returns on a miss, yields an
			// empty string. FormatStatusText and FormatChannelText return null in the same
			// situation.
			return "";
		}
		
		/// <summary>
		/// Получить строку, соответствующую значению GradientDirection.
		/// </summary>
		internal static string FormatModeLabel(clf.GradientDirection value)
		{
			// Values 0 and 2 have their own keys, and value 1 shares its block with the default
			// label.
			switch (value)
			{
				case (clf.GradientDirection)(0):
					{
						return Config2.FeatureFlags.atbh(51934);
					}
				// Because default falls into the same block as value 1, any value other than 0 and
				// 2 gets the text for 1. An out-of-range cast such as 7 is one example. As a
				// result this method never returns null.
				case (clf.GradientDirection)(1):
				default:
					{
						return Config2.FeatureFlags.atbh(51950);
					}
				case (clf.GradientDirection)(2):
					{
						return Config2.FeatureFlags.atbh(51962);
					}
			}
		}
		
		/// <summary>
		/// Получить строку, соответствующую значению CriterionOperator.
		/// </summary>
		internal static string FormatStatusText(blv.CriterionOperator value)
		{
			// Values 0, 1, 3, 4 and 5 have text. Values 2 and 6, which ParseStatusKind2 can
			// return, have no case.
			switch (value)
			{
				case (blv.CriterionOperator)(0):
					{
						return Config2.FeatureFlags.atbh(51976);
					}
				case (blv.CriterionOperator)(1):
					{
						return Config2.FeatureFlags.atbh(52010);
					}
				case (blv.CriterionOperator)(3):
					{
						return Config2.FeatureFlags.atbh(52030);
					}
				case (blv.CriterionOperator)(4):
					{
						return Config2.FeatureFlags.atbh(52056);
					}
				case (blv.CriterionOperator)(5):
					{
						return Config2.FeatureFlags.atbh(52076);
					}
			}
			// Values without a case return null, among them 2, which is also the parser's
			// fallback. Callers must be ready for a null result.
			return null;
		}
		
		
		/// <summary>
		/// Получить значение перечисления CriterionOperator по строке.
		/// </summary>
		internal static blv.CriterionOperator ParseStatusKind2(string text)
		{
			// Seven keys cover the values 0 through 6, tested in the order 3, 5, 1, 0, 4, 2, 6,
			// and the first equal key decides the result.
			if (text == Config2.FeatureFlags.atbh(52116))
				return (blv.CriterionOperator)(3);
			if (text == Config2.FeatureFlags.atbh(52142))
				return (blv.CriterionOperator)(5);
			if (text == Config2.FeatureFlags.atbh(52182))
				return (blv.CriterionOperator)(1);
			if (text == Config2.FeatureFlags.atbh(52202))
				return (blv.CriterionOperator)(0);
			if (text == Config2.FeatureFlags.atbh(52236))
				return (blv.CriterionOperator)(4);
			// Value 2 can come from its own key here or from the fallback below, so a result of 2
			// does not show whether the text was recognised.
			if (text == Config2.FeatureFlags.atbh(52256))
				return (blv.CriterionOperator)(2);
			if (text == Config2.FeatureFlags.atbh(52270))
				return (blv.CriterionOperator)(6);
			return (blv.CriterionOperator)(2);
		}
		
		/// <summary>
		/// Получить значение перечисления GradientDirection по строке.
		/// </summary>
		internal static clf.GradientDirection ParseModeLabel(string text)
		{
			// Three keys map to 0, 2 and 1. Unmatched text also gives 1, the same value
			// FormatModeLabel treats as its default, so both directions use 1 as the fallback.
			if (text == Config2.FeatureFlags.atbh(52282))
				return (clf.GradientDirection)(0);
			if (text == Config2.FeatureFlags.atbh(52298))
				return (clf.GradientDirection)(2);
			if (text == Config2.FeatureFlags.atbh(52312))
				return (clf.GradientDirection)(1);
			// The key tested just above for 1 and the fallback give the same result, so only
			// matches for 0 and 2 can be told apart from a miss.
			return (clf.GradientDirection)(1);
		}
		
		/// <summary>
		/// Получить строку, соответствующую значению AccentKind.
		/// </summary>
		internal static string FormatLevelText(cre.AccentKind value)
		{
			// Values 0, 1 and 2 each have a key. Any other value reads a fourth key, 52324, that
			// none of the cases use.
			switch (value)
			{
				case (cre.AccentKind)(0):
					{
						return Config2.FeatureFlags.atbh(52342);
					}
				case (cre.AccentKind)(1):
					{
						return Config2.FeatureFlags.atbh(52360);
					}
				case (cre.AccentKind)(2):
					{
						return Config2.FeatureFlags.atbh(52374);
					}
			}
			return Config2.FeatureFlags.atbh(52324);
		}
		
		/// <summary>
		/// Получить значение перечисления AccentKind по строке.
		/// </summary>
		internal static cre.AccentKind ParseLevelKind(string text)
		{
			// Keys are tried for 1, then 0, then 2.
			if (text == Config2.FeatureFlags.atbh(52398))
				return (cre.AccentKind)(1);
			if (text == Config2.FeatureFlags.atbh(52412))
				return (cre.AccentKind)(0);
			if (text == Config2.FeatureFlags.atbh(52430))
				return (cre.AccentKind)(2);
			// Unmatched text gives 0, so 0 is both a recognised value and the fallback.
			return (cre.AccentKind)(0);
		}
		
		/// <summary>
		/// Получить строку, соответствующую значению BrushStyle.
		/// </summary>
		internal static string FormatScopeText(clq.BrushStyle value)
		{
			// Values 0 to 3 each have their own key.
			switch (value)
			{
				case (clq.BrushStyle)(0):
					{
						return Config2.FeatureFlags.atbh(52454);
					}
				case (clq.BrushStyle)(1):
					{
						return Config2.FeatureFlags.atbh(52466);
					}
				case (clq.BrushStyle)(2):
					{
						return Config2.FeatureFlags.atbh(52472);
					}
				case (clq.BrushStyle)(3):
					{
						return Config2.FeatureFlags.atbh(52478);
					}
			}
			// Reads key 52454, the same key as case 0, so an out-of-range value such as 9 formats
			// exactly like 0.
			return Config2.FeatureFlags.atbh(52454);
		}
		
		/// <summary>
		/// Получить значение перечисления BrushStyle по строке.
		/// </summary>
		internal static clq.BrushStyle ParseScopeKind(string text)
		{
			// Four keys map to 1, 2, 3 and 0.
			if (text == Config2.FeatureFlags.atbh(52486))
				return (clq.BrushStyle)(1);
			if (text == Config2.FeatureFlags.atbh(52492))
				return (clq.BrushStyle)(2);
			if (text == Config2.FeatureFlags.atbh(52498))
				return (clq.BrushStyle)(3);
			if (text == Config2.FeatureFlags.atbh(52506))
				return (clq.BrushStyle)(0);
			// Unmatched text gives 0, matching the formatter, which also treats unknown values
			// like 0.
			return (clq.BrushStyle)(0);
		}
		
		/// <summary>
		/// Получить строку, соответствующую значению AnchorPosition.
		/// </summary>
		internal static string FormatPhaseText(brf.AnchorPosition value)
		{
			// Each of the nine values 0 to 8 has its own key.
			switch (value)
			{
				case (brf.AnchorPosition)(0):
					{
						return Config2.FeatureFlags.atbh(52524);
					}
				case (brf.AnchorPosition)(1):
					{
						return Config2.FeatureFlags.atbh(52530);
					}
				case (brf.AnchorPosition)(2):
					{
						return Config2.FeatureFlags.atbh(52538);
					}
				case (brf.AnchorPosition)(3):
					{
						return Config2.FeatureFlags.atbh(52546);
					}
				case (brf.AnchorPosition)(4):
					{
						return Config2.FeatureFlags.atbh(52556);
					}
				case (brf.AnchorPosition)(5):
					{
						return Config2.FeatureFlags.atbh(52562);
					}
				case (brf.AnchorPosition)(6):
					{
						return Config2.FeatureFlags.atbh(52568);
					}
				case (brf.AnchorPosition)(7):
					{
						return Config2.FeatureFlags.atbh(52574);
					}
				case (brf.AnchorPosition)(8):
					{
						return Config2.FeatureFlags.atbh(52582);
					}
			}
			// Any value outside 0 to 8 reads the separate key 52518.
			return Config2.FeatureFlags.atbh(52518);
		}
		
		/// <summary>
		/// Получить значение перечисления AnchorPosition по строке.
		/// </summary>
		internal static brf.AnchorPosition ParsePhaseKind(string text)
		{
			// Nine keys map to the values 0 to 8 in ascending order.
			if (text == Config2.FeatureFlags.atbh(52590))
				return (brf.AnchorPosition)(0);
			if (text == Config2.FeatureFlags.atbh(52596))
				return (brf.AnchorPosition)(1);
			if (text == Config2.FeatureFlags.atbh(52604))
				return (brf.AnchorPosition)(2);
			if (text == Config2.FeatureFlags.atbh(52612))
				return (brf.AnchorPosition)(3);
			if (text == Config2.FeatureFlags.atbh(52622))
				return (brf.AnchorPosition)(4);
			if (text == Config2.FeatureFlags.atbh(52628))
				return (brf.AnchorPosition)(5);
			if (text == Config2.FeatureFlags.atbh(52634))
				return (brf.AnchorPosition)(6);
			if (text == Config2.FeatureFlags.atbh(52640))
				return (brf.AnchorPosition)(7);
			if (text == Config2.FeatureFlags.atbh(52648))
				return (brf.AnchorPosition)(8);
			// Unrecognised text gives 6, one of the mapped values, so a miss cannot be told apart
			// from a match on the key for 6.
			return (brf.AnchorPosition)(6);
		}
		
		/// <summary>
		/// Получить строку, соответствующую значению AuthMode.
		/// </summary>
		internal static string FormatOrderText(de.AuthMode value)
		{
			// Values 0 to 2 each have their own key.
			switch (value)
			{
				case (de.AuthMode)(0):
					{
						return Config2.FeatureFlags.atbh(52668);
					}
				case (de.AuthMode)(1):
					{
						return Config2.FeatureFlags.atbh(52680);
					}
				case (de.AuthMode)(2):
					{
						return Config2.FeatureFlags.atbh(52706);
					}
			}
			// Any other value reads key 52656, which none of the cases use.
			return Config2.FeatureFlags.atbh(52656);
		}
		
		/// <summary>
		/// Получить значение перечисления AuthMode по строке.
		/// </summary>
		internal static de.AuthMode ParseOrderKind(string text)
		{
			// Three keys map to 0, 1 and 2 in that order.
			if (text == Config2.FeatureFlags.atbh(52722))
				return (de.AuthMode)(0);
			if (text == Config2.FeatureFlags.atbh(52734))
				return (de.AuthMode)(1);
			if (text == Config2.FeatureFlags.atbh(52760))
				return (de.AuthMode)(2);
			// The fallback 0 is also what the first key maps to, so a result of 0 may mean either
			// a match or a miss.
			return (de.AuthMode)(0);
		}
		
		/// <summary>
		/// Получить строку, соответствующую значению ChannelKind.
		/// </summary>
		internal static string FormatChannelText(lr.ChannelKind value)
		{
			// Values 0, 1 and 3 have text, and 2 has no case.
			switch (value)
			{
				case (lr.ChannelKind)(0):
					{
						return Config2.FeatureFlags.atbh(52776);
					}
				case (lr.ChannelKind)(1):
					{
						return Config2.FeatureFlags.atbh(52788);
					}
				case (lr.ChannelKind)(3):
					{
						return Config2.FeatureFlags.atbh(52806);
					}
			}
			// Value 2, which ParseChannelKind returns for unrecognised text, ends up here and
			// yields null, as does any out-of-range value.
			return null;
		}
		
		/// <summary>
		/// Получить значение перечисления ChannelKind по строке.
		/// </summary>
		internal static lr.ChannelKind ParseChannelKind(string text)
		{
			// Three keys map to 0, 1 and 3, leaving 2 without a key.
			if (text == Config2.FeatureFlags.atbh(52838))
				return (lr.ChannelKind)(0);
			if (text == Config2.FeatureFlags.atbh(52850))
				return (lr.ChannelKind)(1);
			if (text == Config2.FeatureFlags.atbh(52868))
				return (lr.ChannelKind)(3);
			// No key maps to 2, so this result appears only after a miss and marks unrecognised
			// text.
			return (lr.ChannelKind)(2);
		}
		
		/// <summary>
		/// Относится ли объект "item" к видам, для которых выполняется проверка.
		/// </summary>
		internal static bool IsExecutableMember(bwf.DrawingObject item)
		{
			// Only the item kinds listed below qualify. Kinds 7, 11, 12, 14 and 16 to 19 pass with
			// no further test, and any other kind returns false. item must not be null, since GetKind
			// is called on it straight away.
			switch (item.GetKind())
			{
				case (bwq.ItemKind)(7):
				case (bwq.ItemKind)(11):
				case (bwq.ItemKind)(12):
				case (bwq.ItemKind)(14):
				case (bwq.ItemKind)(16):
				case (bwq.ItemKind)(17):
				case (bwq.ItemKind)(18):
				case (bwq.ItemKind)(19):
					{
						return true;
					}
				// Kind 20 is the only conditional case. It passes unless the item is a formula
				// cell whose shared-formula owner is a Spreadsheet2.Range2, a
				// Spreadsheet8.CellValue or a Designer.ProjectDocument.
				case (bwq.ItemKind)(20):
					{
						if (item.IsFormulaCell())
						{
							// The cast runs only after IsFormulaCell has returned true for the
							// same item.
							Cells2.FormulaCell cell = (Cells2.FormulaCell)(object)(item);
							// GetSharedFormulaOwner is called separately for each type test, up to
							// three times. A null owner fails every is test, so such a cell
							// passes.
							if ((cell.GetSharedFormulaOwner() is Spreadsheet2.Range2) || (cell.GetSharedFormulaOwner() is Spreadsheet8.CellValue) || (cell.GetSharedFormulaOwner() is Designer.ProjectDocument))
								return false;
						}
						// Reached for kind-20 items that are not formula cells, and for formula
						// cells whose owner is none of the three types.
						return true;
					}
			}
			return false;
		}
		
		/// <summary>
		/// Получить строку, соответствующую значению AccessKind.
		/// </summary>
		internal static string FormatAccessText(cdt.AccessKind value)
		{
			// Values 0 to 2 each have their own key.
			switch (value)
			{
				case (cdt.AccessKind)(0):
					{
						return Config2.FeatureFlags.atbh(52916);
					}
				case (cdt.AccessKind)(1):
					{
						return Config2.FeatureFlags.atbh(52932);
					}
				case (cdt.AccessKind)(2):
					{
						return Config2.FeatureFlags.atbh(52946);
					}
			}
			// Any other value reads key 52900, which none of the cases use.
			return Config2.FeatureFlags.atbh(52900);
		}
		
		/// <summary>
		/// Получить значение перечисления AccessKind по строке.
		/// </summary>
		internal static cdt.AccessKind ParseAccessKind(string text)
		{
			// Three keys map to 0, 1 and 2 in order.
			if (text == Config2.FeatureFlags.atbh(52962))
				return (cdt.AccessKind)(0);
			if (text == Config2.FeatureFlags.atbh(52978))
				return (cdt.AccessKind)(1);
			if (text == Config2.FeatureFlags.atbh(52992))
				return (cdt.AccessKind)(2);
			// Unmatched text gives 0, the same as the first key, so a result of 0 does not show
			// whether the input was recognised.
			return (cdt.AccessKind)(0);
		}
		
		/// <summary>
		/// Является ли строка одним из допустимых признаков.
		/// </summary>
		internal static bool IsFlagToken(string text)
		{
			// Length is read first, so text must not be null. One-character input is compared
			// exactly against three keys, so letter case matters for it.
			if (text.Length == 1)
			{
				return text == Config2.FeatureFlags.atbh(53008) || text == Config2.FeatureFlags.atbh(53014) || text == Config2.FeatureFlags.atbh(53020);
			}
			else
			{
				// Input of any length other than one goes to this single comparison. Passing true
				// to string.Compare ignores case under the current culture, so the result for some
				// letters can vary with culture settings.
				return string.Compare(text, Config2.FeatureFlags.atbh(53026), true) == 0;
			}
		}
		
		/// <summary>
		/// Получить строку, соответствующую значению CalcMode.
		/// </summary>
		internal static string FormatSizeUnitText(awu.CalcMode value)
		{
			// Only values 1 and 2 have text.
			switch (value)
			{
				case (awu.CalcMode)(1):
					{
						return Config2.FeatureFlags.atbh(53098);
					}
				case (awu.CalcMode)(2):
					{
						return Config2.FeatureFlags.atbh(53134);
					}
			}
			// Any other value returns null, including 0, which ParseSizeUnitKind returns for
			// unrecognised text.
			return null;
		}
		
		/// <summary>
		/// Получить значение перечисления CalcMode по строке.
		/// </summary>
		internal static awu.CalcMode ParseSizeUnitKind(string text)
		{
			// Two keys map to 1 and 2.
			if (text == Config2.FeatureFlags.atbh(53038))
				return (awu.CalcMode)(1);
			if (text == Config2.FeatureFlags.atbh(53074))
				return (awu.CalcMode)(2);
			// No key maps to 0, so this result appears only after a miss.
			return (awu.CalcMode)(0);
		}
		
		/// <summary>
		/// Получить строку, соответствующую значению DataSourceType.
		/// </summary>
		internal static string FormatDirectionText(ble.DataSourceType value)
		{
			// Values 0 to 2 each have their own key.
			switch (value)
			{
				case (ble.DataSourceType)(0):
					{
						return Config2.FeatureFlags.atbh(53204);
					}
				case (ble.DataSourceType)(1):
					{
						return Config2.FeatureFlags.atbh(53214);
					}
				case (ble.DataSourceType)(2):
					{
						return Config2.FeatureFlags.atbh(53226);
					}
			}
			// Any other value reads key 53192, which none of the cases use.
			return Config2.FeatureFlags.atbh(53192);
		}
		
		/// <summary>
		/// Получить значение перечисления DataSourceType по строке.
		/// </summary>
		internal static ble.DataSourceType ParseDirectionKind(string text)
		{
			// Three keys map to 0, 1 and 2 in order.
			if (text == Config2.FeatureFlags.atbh(53158))
				return (ble.DataSourceType)(0);
			if (text == Config2.FeatureFlags.atbh(53168))
				return (ble.DataSourceType)(1);
			if (text == Config2.FeatureFlags.atbh(53180))
				return (ble.DataSourceType)(2);
			// Unmatched text gives 1, the same as the key at 53168, so a miss and that match look
			// alike.
			return (ble.DataSourceType)(1);
		}
		
		/// <summary>
		/// Получить значение перечисления StyleKind по строке.
		/// </summary>
		internal static abf.StyleKind ParseTokenKind2(string text)
		{
			// Ten keys cover each value from 0 to 9 exactly once, tested in the order 1, 2, 3, 9,
			// 4, 5, 0, 7, 6, 8.
			if (text == Config2.FeatureFlags.atbh(53238))
				return (abf.StyleKind)(1);
			if (text == Config2.FeatureFlags.atbh(53256))
				return (abf.StyleKind)(2);
			if (text == Config2.FeatureFlags.atbh(53270))
				return (abf.StyleKind)(3);
			if (text == Config2.FeatureFlags.atbh(53292))
				return (abf.StyleKind)(9);
			if (text == Config2.FeatureFlags.atbh(53308))
				return (abf.StyleKind)(4);
			if (text == Config2.FeatureFlags.atbh(53318))
				return (abf.StyleKind)(5);
			if (text == Config2.FeatureFlags.atbh(53328))
				return (abf.StyleKind)(0);
			if (text == Config2.FeatureFlags.atbh(53340))
				return (abf.StyleKind)(7);
			if (text == Config2.FeatureFlags.atbh(53356))
				return (abf.StyleKind)(6);
			if (text == Config2.FeatureFlags.atbh(53366))
				return (abf.StyleKind)(8);
			// Unmatched text gives 0, the same value as the seventh key, so a result of 0 does not
			// show whether the input matched.
			return (abf.StyleKind)(0);
		}
		
		/// <summary>
		/// Получить строку, соответствующую значению StyleKind.
		/// </summary>
		internal static string FormatTokenText(abf.StyleKind value)
		{
			// Each value from 0 to 9 has its own case.
			switch (value)
			{
				case (abf.StyleKind)(0):
					{
						return Config2.FeatureFlags.atbh(53388);
					}
				case (abf.StyleKind)(1):
					{
						return Config2.FeatureFlags.atbh(53400);
					}
				case (abf.StyleKind)(2):
					{
						return Config2.FeatureFlags.atbh(53418);
					}
				case (abf.StyleKind)(3):
					{
						return Config2.FeatureFlags.atbh(53432);
					}
				case (abf.StyleKind)(4):
					{
						return Config2.FeatureFlags.atbh(53454);
					}
				case (abf.StyleKind)(5):
					{
						return Config2.FeatureFlags.atbh(53464);
					}
				case (abf.StyleKind)(6):
					{
						return Config2.FeatureFlags.atbh(53474);
					}
				case (abf.StyleKind)(7):
					{
						return Config2.FeatureFlags.atbh(53484);
					}
				case (abf.StyleKind)(8):
					{
						return Config2.FeatureFlags.atbh(53500);
					}
				case (abf.StyleKind)(9):
					{
						return Config2.FeatureFlags.atbh(53510);
					}
			}
			// Any value outside 0 to 9 reads key 53376, which none of the cases use.
			return Config2.FeatureFlags.atbh(53376);
		}
		
		/// <summary>
		/// Получить строку, соответствующую значению MarkerKind.
		/// </summary>
		internal static string FormatMarkerText(jp.MarkerKind value)
		{
			// Values 0 and 1 share one key, and that key is also read at the end of the method.
			switch (value)
			{
				case (jp.MarkerKind)(0):
				case (jp.MarkerKind)(1):
					{
						return Config2.FeatureFlags.atbh(53582);
					}
				case (jp.MarkerKind)(2):
					{
						return Config2.FeatureFlags.atbh(53604);
					}
				case (jp.MarkerKind)(3):
					{
						return Config2.FeatureFlags.atbh(53614);
					}
			}
			// Because this is the same key as values 0 and 1, an unknown value produces the same
			// text as those two.
			return Config2.FeatureFlags.atbh(53582);
		}
		
		/// <summary>
		/// Получить значение перечисления MarkerKind по строке.
		/// </summary>
		internal static jp.MarkerKind ParseMarkerKind(string text)
		{
			// Keys map to 3, 2 and 0. No key maps to 1 and the fallback is 0, so this parser never
			// returns 1 even though FormatMarkerText accepts it.
			if (text == Config2.FeatureFlags.atbh(53526))
				return (jp.MarkerKind)(3);
			if (text == Config2.FeatureFlags.atbh(53550))
				return (jp.MarkerKind)(2);
			if (text == Config2.FeatureFlags.atbh(53560))
				return (jp.MarkerKind)(0);
			return (jp.MarkerKind)(0);
		}
		
		/// <summary>
		/// Получить строку, соответствующую значению BoneId.
		/// </summary>
		internal static string FormatOpcodeName(jg.BoneId value)
		{
			// Each of the 28 values from 0 to 27 has its own key. Unlike most formatters in this
			// class, this one has no text fallback.
			switch (value)
			{
				case (jg.BoneId)(0):
					{
						return Config2.FeatureFlags.atbh(54754);
					}
				case (jg.BoneId)(1):
					{
						return Config2.FeatureFlags.atbh(54778);
					}
				case (jg.BoneId)(2):
					{
						return Config2.FeatureFlags.atbh(54812);
					}
				case (jg.BoneId)(3):
					{
						return Config2.FeatureFlags.atbh(54846);
					}
				case (jg.BoneId)(4):
					{
						return Config2.FeatureFlags.atbh(54884);
					}
				case (jg.BoneId)(5):
					{
						return Config2.FeatureFlags.atbh(54924);
					}
				case (jg.BoneId)(6):
					{
						return Config2.FeatureFlags.atbh(54956);
					}
				case (jg.BoneId)(7):
					{
						return Config2.FeatureFlags.atbh(54990);
					}
				case (jg.BoneId)(8):
					{
						return Config2.FeatureFlags.atbh(55014);
					}
				case (jg.BoneId)(9):
					{
						return Config2.FeatureFlags.atbh(55040);
					}
				case (jg.BoneId)(10):
					{
						return Config2.FeatureFlags.atbh(55062);
					}
				case (jg.BoneId)(11):
					{
						return Config2.FeatureFlags.atbh(55082);
					}
				case (jg.BoneId)(12):
					{
						return Config2.FeatureFlags.atbh(55116);
					}
				case (jg.BoneId)(13):
					{
						return Config2.FeatureFlags.atbh(55148);
					}
				case (jg.BoneId)(14):
					{
						return Config2.FeatureFlags.atbh(55180);
					}
				case (jg.BoneId)(15):
					{
						return Config2.FeatureFlags.atbh(55210);
					}
				case (jg.BoneId)(16):
					{
						return Config2.FeatureFlags.atbh(55252);
					}
				case (jg.BoneId)(17):
					{
						return Config2.FeatureFlags.atbh(55296);
					}
				case (jg.BoneId)(18):
					{
						return Config2.FeatureFlags.atbh(55338);
					}
				case (jg.BoneId)(19):
					{
						return Config2.FeatureFlags.atbh(55358);
					}
				case (jg.BoneId)(20):
					{
						return Config2.FeatureFlags.atbh(55394);
					}
				case (jg.BoneId)(21):
					{
						return Config2.FeatureFlags.atbh(55432);
					}
				case (jg.BoneId)(22):
					{
						return Config2.FeatureFlags.atbh(55468);
					}
				case (jg.BoneId)(23):
					{
						return Config2.FeatureFlags.atbh(55514);
					}
				case (jg.BoneId)(24):
					{
						return Config2.FeatureFlags.atbh(55562);
					}
				case (jg.BoneId)(25):
					{
						return Config2.FeatureFlags.atbh(55608);
					}
				case (jg.BoneId)(26):
					{
						return Config2.FeatureFlags.atbh(55648);
					}
				case (jg.BoneId)(27):
					{
						return Config2.FeatureFlags.atbh(55690);
					}
			}
			// Any value outside 0 to 27 throws a FormulaException carrying ErrorCode.editing and a
			// message read from key 54684. Callers must pass a defined value or catch the
			// exception.
			throw new Errors2.FormulaException(Codes3.ErrorCode.editing, Config2.FeatureFlags.atbh(54684));
		}
		
		/// <summary>
		/// Получить значение перечисления BoneId по строке.
		/// </summary>
		internal static jg.BoneId ParseOpcodeKind(string text)
		{
			// Twenty-eight keys map to each value from 0 through 27 exactly once, in no numeric
			// order. A call may make up to 28 comparisons, and the first equal key decides the
			// result.
			if (text == Config2.FeatureFlags.atbh(53638))
				return (jg.BoneId)(18);
			if (text == Config2.FeatureFlags.atbh(53658))
				return (jg.BoneId)(8);
			if (text == Config2.FeatureFlags.atbh(53684))
				return (jg.BoneId)(3);
			if (text == Config2.FeatureFlags.atbh(53722))
				return (jg.BoneId)(22);
			if (text == Config2.FeatureFlags.atbh(53768))
				return (jg.BoneId)(11);
			if (text == Config2.FeatureFlags.atbh(53802))
				return (jg.BoneId)(5);
			if (text == Config2.FeatureFlags.atbh(53834))
				return (jg.BoneId)(25);
			if (text == Config2.FeatureFlags.atbh(53874))
				return (jg.BoneId)(15);
			if (text == Config2.FeatureFlags.atbh(53916))
				return (jg.BoneId)(19);
			if (text == Config2.FeatureFlags.atbh(53952))
				return (jg.BoneId)(13);
			if (text == Config2.FeatureFlags.atbh(53984))
				return (jg.BoneId)(9);
			if (text == Config2.FeatureFlags.atbh(54006))
				return (jg.BoneId)(7);
			if (text == Config2.FeatureFlags.atbh(54030))
				return (jg.BoneId)(12);
			if (text == Config2.FeatureFlags.atbh(54062))
				return (jg.BoneId)(14);
			if (text == Config2.FeatureFlags.atbh(54092))
				return (jg.BoneId)(1);
			if (text == Config2.FeatureFlags.atbh(54126))
				return (jg.BoneId)(2);
			if (text == Config2.FeatureFlags.atbh(54160))
				return (jg.BoneId)(4);
			if (text == Config2.FeatureFlags.atbh(54200))
				return (jg.BoneId)(23);
			if (text == Config2.FeatureFlags.atbh(54248))
				return (jg.BoneId)(6);
			if (text == Config2.FeatureFlags.atbh(54282))
				return (jg.BoneId)(26);
			if (text == Config2.FeatureFlags.atbh(54324))
				return (jg.BoneId)(16);
			if (text == Config2.FeatureFlags.atbh(54368))
				return (jg.BoneId)(20);
			if (text == Config2.FeatureFlags.atbh(54406))
				return (jg.BoneId)(24);
			if (text == Config2.FeatureFlags.atbh(54452))
				return (jg.BoneId)(27);
			if (text == Config2.FeatureFlags.atbh(54492))
				return (jg.BoneId)(17);
			if (text == Config2.FeatureFlags.atbh(54534))
				return (jg.BoneId)(21);
			if (text == Config2.FeatureFlags.atbh(54570))
				return (jg.BoneId)(10);
			if (text == Config2.FeatureFlags.atbh(54590))
				return (jg.BoneId)(0);
			// Text matching none of the keys throws FormulaException with ErrorCode.editing and a
			// message read from key 54614. It is not mapped to a default value.
			throw new Errors2.FormulaException(Codes3.ErrorCode.editing, Config2.FeatureFlags.atbh(54614));
		}
		
		/// <summary>
		/// Нормализовать путь: убрать ведущий '/' либо заменить первые три символа префиксом.
		/// </summary>
		internal static string NormalizeRoutePath(string text) { return (text[0] == '/') ? text.Substring(1) : (Config2.FeatureFlags.atbh(55730) + text.Substring(3)); }
		
		/// <summary>
		/// Получить значение перечисления BlurType по строке.
		/// </summary>
		internal static buq.BlurType ParseHeaderKind(string text)
		{
			// Sixty-two keys map to each value from 0 to 61 exactly once. A call that matches
			// nothing makes all 62 comparisons before reaching the fallback.
			if (text == Config2.FeatureFlags.atbh(55740))
				return (buq.BlurType)(27);
			if (text == Config2.FeatureFlags.atbh(55784))
				return (buq.BlurType)(26);
			if (text == Config2.FeatureFlags.atbh(55820))
				return (buq.BlurType)(28);
			if (text == Config2.FeatureFlags.atbh(55866))
				return (buq.BlurType)(24);
			if (text == Config2.FeatureFlags.atbh(55904))
				return (buq.BlurType)(23);
			if (text == Config2.FeatureFlags.atbh(55944))
				return (buq.BlurType)(25);
			if (text == Config2.FeatureFlags.atbh(55984))
				return (buq.BlurType)(21);
			if (text == Config2.FeatureFlags.atbh(56034))
				return (buq.BlurType)(20);
			if (text == Config2.FeatureFlags.atbh(56076))
				return (buq.BlurType)(22);
			if (text == Config2.FeatureFlags.atbh(56128))
				return (buq.BlurType)(36);
			if (text == Config2.FeatureFlags.atbh(56180))
				return (buq.BlurType)(35);
			if (text == Config2.FeatureFlags.atbh(56224))
				return (buq.BlurType)(37);
			if (text == Config2.FeatureFlags.atbh(56278))
				return (buq.BlurType)(33);
			if (text == Config2.FeatureFlags.atbh(56324))
				return (buq.BlurType)(32);
			if (text == Config2.FeatureFlags.atbh(56372))
				return (buq.BlurType)(34);
			if (text == Config2.FeatureFlags.atbh(56420))
				return (buq.BlurType)(30);
			if (text == Config2.FeatureFlags.atbh(56478))
				return (buq.BlurType)(29);
			if (text == Config2.FeatureFlags.atbh(56528))
				return (buq.BlurType)(31);
			// The key tested here maps to 46, the same value returned at the end for unmatched
			// text.
			if (text == Config2.FeatureFlags.atbh(56588))
				return (buq.BlurType)(46);
			if (text == Config2.FeatureFlags.atbh(56626))
				return (buq.BlurType)(19);
			if (text == Config2.FeatureFlags.atbh(56658))
				return (buq.BlurType)(18);
			if (text == Config2.FeatureFlags.atbh(56694))
				return (buq.BlurType)(1);
			if (text == Config2.FeatureFlags.atbh(56732))
				return (buq.BlurType)(0);
			if (text == Config2.FeatureFlags.atbh(56774))
				return (buq.BlurType)(3);
			if (text == Config2.FeatureFlags.atbh(56808))
				return (buq.BlurType)(2);
			if (text == Config2.FeatureFlags.atbh(56846))
				return (buq.BlurType)(17);
			if (text == Config2.FeatureFlags.atbh(56882))
				return (buq.BlurType)(16);
			if (text == Config2.FeatureFlags.atbh(56922))
				return (buq.BlurType)(4);
			if (text == Config2.FeatureFlags.atbh(56968))
				return (buq.BlurType)(5);
			if (text == Config2.FeatureFlags.atbh(57016))
				return (buq.BlurType)(6);
			if (text == Config2.FeatureFlags.atbh(57060))
				return (buq.BlurType)(7);
			if (text == Config2.FeatureFlags.atbh(57106))
				return (buq.BlurType)(8);
			if (text == Config2.FeatureFlags.atbh(57154))
				return (buq.BlurType)(9);
			if (text == Config2.FeatureFlags.atbh(57198))
				return (buq.BlurType)(11);
			if (text == Config2.FeatureFlags.atbh(57244))
				return (buq.BlurType)(12);
			if (text == Config2.FeatureFlags.atbh(57292))
				return (buq.BlurType)(10);
			if (text == Config2.FeatureFlags.atbh(57342))
				return (buq.BlurType)(14);
			if (text == Config2.FeatureFlags.atbh(57388))
				return (buq.BlurType)(15);
			if (text == Config2.FeatureFlags.atbh(57436))
				return (buq.BlurType)(13);
			if (text == Config2.FeatureFlags.atbh(57486))
				return (buq.BlurType)(44);
			if (text == Config2.FeatureFlags.atbh(57518))
				return (buq.BlurType)(43);
			if (text == Config2.FeatureFlags.atbh(57542))
				return (buq.BlurType)(45);
			if (text == Config2.FeatureFlags.atbh(57576))
				return (buq.BlurType)(41);
			if (text == Config2.FeatureFlags.atbh(57602))
				return (buq.BlurType)(42);
			if (text == Config2.FeatureFlags.atbh(57630))
				return (buq.BlurType)(39);
			if (text == Config2.FeatureFlags.atbh(57668))
				return (buq.BlurType)(38);
			if (text == Config2.FeatureFlags.atbh(57698))
				return (buq.BlurType)(40);
			if (text == Config2.FeatureFlags.atbh(57738))
				return (buq.BlurType)(53);
			if (text == Config2.FeatureFlags.atbh(57774))
				return (buq.BlurType)(58);
			if (text == Config2.FeatureFlags.atbh(57808))
				return (buq.BlurType)(61);
			if (text == Config2.FeatureFlags.atbh(57844))
				return (buq.BlurType)(47);
			if (text == Config2.FeatureFlags.atbh(57880))
				return (buq.BlurType)(50);
			if (text == Config2.FeatureFlags.atbh(57916))
				return (buq.BlurType)(48);
			if (text == Config2.FeatureFlags.atbh(57972))
				return (buq.BlurType)(49);
			if (text == Config2.FeatureFlags.atbh(58030))
				return (buq.BlurType)(51);
			if (text == Config2.FeatureFlags.atbh(58098))
				return (buq.BlurType)(52);
			if (text == Config2.FeatureFlags.atbh(58168))
				return (buq.BlurType)(56);
			if (text == Config2.FeatureFlags.atbh(58226))
				return (buq.BlurType)(57);
			if (text == Config2.FeatureFlags.atbh(58286))
				return (buq.BlurType)(54);
			if (text == Config2.FeatureFlags.atbh(58358))
				return (buq.BlurType)(55);
			if (text == Config2.FeatureFlags.atbh(58432))
				return (buq.BlurType)(59);
			if (text == Config2.FeatureFlags.atbh(58472))
				return (buq.BlurType)(60);
			// Unrecognised text gives 46, so a result of 46 does not show whether the input
			// matched the key for it.
			return (buq.BlurType)(46);
		}
	}
}
