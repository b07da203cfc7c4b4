/*
 * Recognises and applies colour recipes spread over eight worksheet style slots: shadow, font,
 * tab, link, number, align, border and fill. Each recipe family has an Apply method that gives
 * every slot a fresh colour object through CreateStyle, and an Is method that tests the same slots
 * through MatchesStyle with the same theme indexes, tints or colour strings. DetectPattern tries
 * the recipes in a fixed order and returns the first kind that fits, or Custom; ApplyPattern maps
 * a kind back to its recipe. A recipe change must be made in its Apply and Is methods and in both
 * dispatchers, or sheets written by ApplyPattern stop being recognised.
 */
namespace Patterns
{
	internal class PatternCodec
	{
		internal static bol.PatternKind DetectPattern(Worksheets.Worksheet2 sheet)
		{
			// When atbg(21204) returns true the sheet is not examined and Style19 is returned.
			if (Config2.FeatureFlags.atbg(21204))
			{
				return bol.PatternKind.Style19;
			}

			// The first passing test decides the kind, so order matters if a sheet fits more than
			// one recipe. Each shade family walks indexes 4 to 9, pairing each with the next and
			// wrapping 9 back to 4.
			if (IsDarkShade(sheet, 4, 5))
			{
				return bol.PatternKind.Style1;
			}

			if (IsDarkShade(sheet, 5, 6))
			{
				return bol.PatternKind.Style2;
			}

			if (IsDarkShade(sheet, 6, 7))
			{
				return bol.PatternKind.Style3;
			}

			if (IsDarkShade(sheet, 7, 8))
			{
				return bol.PatternKind.Style4;
			}

			if (IsDarkShade(sheet, 8, 9))
			{
				return bol.PatternKind.Style5;
			}

			if (IsDarkShade(sheet, 9, 4))
			{
				return bol.PatternKind.Style6;
			}

			if (IsMediumShade(sheet, 4, 5))
			{
				return bol.PatternKind.Style7;
			}

			if (IsMediumShade(sheet, 5, 6))
			{
				return bol.PatternKind.Style8;
			}

			if (IsMediumShade(sheet, 6, 7))
			{
				return bol.PatternKind.Style9;
			}

			if (IsMediumShade(sheet, 7, 8))
			{
				return bol.PatternKind.Style10;
			}

			if (IsMediumShade(sheet, 8, 9))
			{
				return bol.PatternKind.Style11;
			}

			if (IsMediumShade(sheet, 9, 4))
			{
				return bol.PatternKind.Style12;
			}

			if (IsPlainShade(sheet, 4, 5))
			{
				return bol.PatternKind.Style13;
			}

			if (IsPlainShade(sheet, 5, 6))
			{
				return bol.PatternKind.Style14;
			}

			if (IsPlainShade(sheet, 6, 7))
			{
				return bol.PatternKind.Style15;
			}

			if (IsPlainShade(sheet, 7, 8))
			{
				return bol.PatternKind.Style16;
			}

			if (IsPlainShade(sheet, 8, 9))
			{
				return bol.PatternKind.Style17;
			}

			if (IsPlainShade(sheet, 9, 4))
			{
				return bol.PatternKind.Style18;
			}

			// The light family always passes 0 as its second index.
			if (IsLightShade(sheet, 4, 0))
			{
				return bol.PatternKind.Style19;
			}

			if (IsLightShade(sheet, 5, 0))
			{
				return bol.PatternKind.Style20;
			}

			if (IsLightShade(sheet, 6, 0))
			{
				return bol.PatternKind.Style21;
			}

			if (IsLightShade(sheet, 7, 0))
			{
				return bol.PatternKind.Style22;
			}

			if (IsLightShade(sheet, 8, 0))
			{
				return bol.PatternKind.Style23;
			}

			if (IsLightShade(sheet, 9, 0))
			{
				return bol.PatternKind.Style24;
			}

			// The neutral recipes take no index; they use theme indexes 1 and 0 directly.
			if (IsNeutralLight(sheet))
			{
				return bol.PatternKind.Style25;
			}

			if (IsNeutralDark(sheet))
			{
				return bol.PatternKind.Style26;
			}

			// The same kinds are applied in ApplyPattern with strings fetched through other atbh
			// keys, so both sets have to yield equal values for a sheet to be recognised after it
			// is written.
			if (IsTwoColor(sheet, Config2.FeatureFlags.atbh(540074), Config2.FeatureFlags.atbh(540094)))
			{
				return bol.PatternKind.Style27;
			}

			if (IsTwoColor(sheet, Config2.FeatureFlags.atbh(540114), Config2.FeatureFlags.atbh(540134)))
			{
				return bol.PatternKind.Style28;
			}

			if (IsTwoColor(sheet, Config2.FeatureFlags.atbh(540154), Config2.FeatureFlags.atbh(540174)))
			{
				return bol.PatternKind.Style29;
			}

			if (IsTwoColor(sheet, Config2.FeatureFlags.atbh(540194), Config2.FeatureFlags.atbh(540214)))
			{
				return bol.PatternKind.Style30;
			}

			// Seven strings, one per slot except tab, in the order shadow, font, link, number,
			// align, border, fill.
			if (IsMultiColor(sheet, Config2.FeatureFlags.atbh(540234), Config2.FeatureFlags.atbh(540254), Config2.FeatureFlags.atbh(540274), Config2.FeatureFlags.atbh(540294), Config2.FeatureFlags.atbh(540314), Config2.FeatureFlags.atbh(540334), Config2.FeatureFlags.atbh(540354)))
			{
				return bol.PatternKind.Style31;
			}

			if (IsMultiColor(sheet, Config2.FeatureFlags.atbh(540374), Config2.FeatureFlags.atbh(540394), Config2.FeatureFlags.atbh(540414), Config2.FeatureFlags.atbh(540434), Config2.FeatureFlags.atbh(540454), Config2.FeatureFlags.atbh(540474), Config2.FeatureFlags.atbh(540494)))
			{
				return bol.PatternKind.Style32;
			}

			if (IsMultiColor(sheet, Config2.FeatureFlags.atbh(540514), Config2.FeatureFlags.atbh(540534), Config2.FeatureFlags.atbh(540554), Config2.FeatureFlags.atbh(540574), Config2.FeatureFlags.atbh(540594), Config2.FeatureFlags.atbh(540614), Config2.FeatureFlags.atbh(540634)))
			{
				return bol.PatternKind.Style33;
			}

			if (IsMultiColor(sheet, Config2.FeatureFlags.atbh(540654), Config2.FeatureFlags.atbh(540674), Config2.FeatureFlags.atbh(540694), Config2.FeatureFlags.atbh(540714), Config2.FeatureFlags.atbh(540734), Config2.FeatureFlags.atbh(540754), Config2.FeatureFlags.atbh(540774)))
			{
				return bol.PatternKind.Style34;
			}

			// Accent index 3 is tried before 1.
			if (IsAccentSet(sheet, 3))
			{
				return bol.PatternKind.Style35;
			}

			if (IsAccentSet(sheet, 1))
			{
				return bol.PatternKind.Style36;
			}

			// Returned when no recipe matched every slot it checks.
			return bol.PatternKind.Custom;
		}

		internal static void ApplyPattern(Worksheets.Worksheet2 sheet, bol.PatternKind pattern)
		{
			// The sheet changes only when atbg(21208) returns true; Custom and kinds without their
			// own case return untouched.
			if (Config2.FeatureFlags.atbg(21208))
			{
				switch (pattern)
				{
					case bol.PatternKind.Custom:
					{
						return;
					}

					default:
					{
						return;
					}

					// Each case passes the same arguments as the matching test in DetectPattern.
					case bol.PatternKind.Style1:
					{
						ApplyDarkShade(sheet, 4, 5);
						return;
					}

					case bol.PatternKind.Style2:
					{
						ApplyDarkShade(sheet, 5, 6);
						return;
					}

					case bol.PatternKind.Style3:
					{
						ApplyDarkShade(sheet, 6, 7);
						return;
					}

					case bol.PatternKind.Style4:
					{
						ApplyDarkShade(sheet, 7, 8);
						return;
					}

					case bol.PatternKind.Style5:
					{
						ApplyDarkShade(sheet, 8, 9);
						return;
					}

					case bol.PatternKind.Style6:
					{
						ApplyDarkShade(sheet, 9, 4);
						return;
					}

					case bol.PatternKind.Style7:
					{
						ApplyMediumShade(sheet, 4, 5);
						return;
					}

					case bol.PatternKind.Style8:
					{
						ApplyMediumShade(sheet, 5, 6);
						return;
					}

					case bol.PatternKind.Style9:
					{
						ApplyMediumShade(sheet, 6, 7);
						return;
					}

					case bol.PatternKind.Style10:
					{
						ApplyMediumShade(sheet, 7, 8);
						return;
					}

					case bol.PatternKind.Style11:
					{
						ApplyMediumShade(sheet, 8, 9);
						return;
					}

					case bol.PatternKind.Style12:
					{
						ApplyMediumShade(sheet, 9, 4);
						return;
					}

					case bol.PatternKind.Style13:
					{
						ApplyPlainShade(sheet, 4, 5);
						return;
					}

					case bol.PatternKind.Style14:
					{
						ApplyPlainShade(sheet, 5, 6);
						return;
					}

					case bol.PatternKind.Style15:
					{
						ApplyPlainShade(sheet, 6, 7);
						return;
					}

					case bol.PatternKind.Style16:
					{
						ApplyPlainShade(sheet, 7, 8);
						return;
					}

					case bol.PatternKind.Style17:
					{
						ApplyPlainShade(sheet, 8, 9);
						return;
					}

					case bol.PatternKind.Style18:
					{
						ApplyPlainShade(sheet, 9, 4);
						return;
					}

					case bol.PatternKind.Style19:
					{
						ApplyLightShade(sheet, 4, 0);
						return;
					}

					case bol.PatternKind.Style20:
					{
						ApplyLightShade(sheet, 5, 0);
						return;
					}

					case bol.PatternKind.Style21:
					{
						ApplyLightShade(sheet, 6, 0);
						return;
					}

					case bol.PatternKind.Style22:
					{
						ApplyLightShade(sheet, 7, 0);
						return;
					}

					case bol.PatternKind.Style23:
					{
						ApplyLightShade(sheet, 8, 0);
						return;
					}

					case bol.PatternKind.Style24:
					{
						ApplyLightShade(sheet, 9, 0);
						return;
					}

					case bol.PatternKind.Style25:
					{
						ApplyNeutralLight(sheet);
						return;
					}

					case bol.PatternKind.Style26:
					{
						ApplyNeutralDark(sheet);
						return;
					}

					case bol.PatternKind.Style27:
					{
						ApplyTwoColor(sheet, Config2.FeatureFlags.atbh(540794), Config2.FeatureFlags.atbh(540814));
						return;
					}

					case bol.PatternKind.Style28:
					{
						ApplyTwoColor(sheet, Config2.FeatureFlags.atbh(540834), Config2.FeatureFlags.atbh(540854));
						return;
					}

					case bol.PatternKind.Style29:
					{
						ApplyTwoColor(sheet, Config2.FeatureFlags.atbh(540874), Config2.FeatureFlags.atbh(540894));
						return;
					}

					case bol.PatternKind.Style30:
					{
						ApplyTwoColor(sheet, Config2.FeatureFlags.atbh(540914), Config2.FeatureFlags.atbh(540934));
						return;
					}

					case bol.PatternKind.Style31:
					{
						ApplyMultiColor(sheet, Config2.FeatureFlags.atbh(540954), Config2.FeatureFlags.atbh(540974), Config2.FeatureFlags.atbh(540994), Config2.FeatureFlags.atbh(541014), Config2.FeatureFlags.atbh(541034), Config2.FeatureFlags.atbh(541054), Config2.FeatureFlags.atbh(541074));
						return;
					}

					case bol.PatternKind.Style32:
					{
						ApplyMultiColor(sheet, Config2.FeatureFlags.atbh(541094), Config2.FeatureFlags.atbh(541114), Config2.FeatureFlags.atbh(541134), Config2.FeatureFlags.atbh(541154), Config2.FeatureFlags.atbh(541174), Config2.FeatureFlags.atbh(541194), Config2.FeatureFlags.atbh(541214));
						return;
					}

					case bol.PatternKind.Style33:
					{
						ApplyMultiColor(sheet, Config2.FeatureFlags.atbh(541234), Config2.FeatureFlags.atbh(541254), Config2.FeatureFlags.atbh(541274), Config2.FeatureFlags.atbh(541294), Config2.FeatureFlags.atbh(541314), Config2.FeatureFlags.atbh(541334), Config2.FeatureFlags.atbh(541354));
						return;
					}

					case bol.PatternKind.Style34:
					{
						ApplyMultiColor(sheet, Config2.FeatureFlags.atbh(541374), Config2.FeatureFlags.atbh(541394), Config2.FeatureFlags.atbh(541414), Config2.FeatureFlags.atbh(541434), Config2.FeatureFlags.atbh(541454), Config2.FeatureFlags.atbh(541474), Config2.FeatureFlags.atbh(541494));
						return;
					}

					case bol.PatternKind.Style35:
					{
						ApplyAccentSet(sheet, 3);
						return;
					}

					// Style36 leaves the switch and is applied by the call after it, with accent
					// index 1, the value IsAccentSet is given for this kind.
					case bol.PatternKind.Style36:
					{
						break;
					}
				}
				ApplyAccentSet(sheet, 1);
			}
		}

		/// <summary>
		/// Builds a colour slot value. A non-null rgb wins and themeIndex is ignored; otherwise the
		/// colour is a theme reference. The colour is attached to a fresh object from
		/// workbook.CreateColor().
		/// </summary>
		private static cgx.BoundsData CreateStyle(Metadata7.Workbook2 workbook, string rgb, int themeIndex, double tint)
		{
			Fills.ColorChoice color = new Fills.ColorChoice(false);
			if (rgb != null)
			{
				System.Drawing.Color value = Converters2.EnumTextMapper.ParseHexColor(rgb);
				color.SetColor(ahc.ValueKind.Rgb, value.ToArgb());
			}
			else
			{
				color.SetColor(ahc.ValueKind.Theme, themeIndex);
			}

			// A tint of exactly 0 is not passed to Transparency, so untinted colours carry no
			// setting.
			if (tint != 0d)
			{
				color.Transparency(tint);
			}

			cgx.BoundsData style = workbook.CreateColor();
			// The colour object goes into kkh of the new style; a new ColorChoice per call means
			// no two slots share one.
			style.kkh = color;
			return style;
		}

		/// <summary>
		/// Tests one slot against one recipe entry, by theme index or by colour string, and in both
		/// cases requires the tint to agree within 0.0001.
		/// </summary>
		private static bool MatchesStyle(cgx.BoundsData style, string rgb, int themeIndex, double tint)
		{
			Fills.ColorChoice color = style.kkh;
			// For a theme colour rgb is ignored and RgbValue() is compared with themeIndex, which
			// is -1 when the entry is a colour string.
			if (color.ColorKind() == ahc.ValueKind.Theme)
			{
				// Example: a stored tint of 0.39997 against 0.3999755851924192 differs by about
				// 0.0000056 and matches.
				return color.RgbValue() == themeIndex && System.Math.Abs(tint - color.Transparency()) < 0.0001;
			}

			// Other colours become text by prefixing atbh(541514) to the formatted colour and must
			// equal rgb exactly, case included; when rgb is null the result is false.
			string text = Config2.FeatureFlags.atbh(541514) + Converters2.EnumTextMapper.FormatHexColor(style.ToColor());
			return text.Equals(rgb) && System.Math.Abs(tint - color.Transparency()) < 0.0001;
		}

		/// <summary>
		/// Dark recipe: shadow and link take accent at -0.499984740745262, number and align take it
		/// at 0.3999755851924192, border and fill take it untinted, font takes otherAccent untinted
		/// and tab a fixed string. Returns without change when atbg(21212) is true.
		/// </summary>
		private static void ApplyDarkShade(Worksheets.Worksheet2 sheet, int accent, int otherAccent)
		{
			if (Config2.FeatureFlags.atbg(21212))
			{
				return;
			}

			// Every slot gets its own object from the workbook reached through the sheet's owner.
			Metadata7.Workbook2 workbook = sheet.GetOwner().GetWorkbook().BookName();
			sheet.SetShadowStyle(CreateStyle(workbook, null, accent, -0.499984740745262));
			sheet.SetFontStyle(CreateStyle(workbook, null, otherAccent, 0d));
			// The tab is the only slot given a string colour here; its -1 index is ignored because
			// rgb is set.
			sheet.SetTabStyle(CreateStyle(workbook, Config2.FeatureFlags.atbh(541522), -1, 0d));
			sheet.SetLinkStyle(CreateStyle(workbook, null, accent, -0.499984740745262));
			sheet.SetNumberStyle(CreateStyle(workbook, null, accent, 0.3999755851924192));
			sheet.SetAlignStyle(CreateStyle(workbook, null, accent, 0.3999755851924192));
			sheet.SetBorderStyle(CreateStyle(workbook, null, accent, 0d));
			sheet.SetFillStyle(CreateStyle(workbook, null, accent, 0d));
		}

		/// <summary>
		/// Compares the slots with the values ApplyDarkShade writes. When atbg(21216) returns true
		/// the first five slots are skipped and only align, border and fill decide the result.
		/// </summary>
		private static bool IsDarkShade(Worksheets.Worksheet2 sheet, int accent, int otherAccent)
		{
			if (!Config2.FeatureFlags.atbg(21216))
			{
				if (!(MatchesStyle(sheet.GetShadowStyle(), null, accent, -0.499984740745262) && MatchesStyle(sheet.GetFontStyle(), null, otherAccent, 0d) && MatchesStyle(sheet.GetTabStyle(), Config2.FeatureFlags.atbh(541542), -1, 0d) && MatchesStyle(sheet.GetLinkStyle(), null, accent, -0.499984740745262) && MatchesStyle(sheet.GetNumberStyle(), null, accent, 0.3999755851924192)))
				{
					return false;
				}
			}

			// All three must match; a single mismatch returns false.
			if (MatchesStyle(sheet.GetAlignStyle(), null, accent, 0.3999755851924192) && MatchesStyle(sheet.GetBorderStyle(), null, accent, 0d) && MatchesStyle(sheet.GetFillStyle(), null, accent, 0d))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Shadow takes accent at -0.249977111117893, font takes otherAccent untinted, and link,
		/// number, align, border and fill all take otherAccent at -0.249977111117893. Returns early
		/// when atbg(21220) is true.
		/// </summary>
		private static void ApplyMediumShade(Worksheets.Worksheet2 sheet, int accent, int otherAccent)
		{
			if (Config2.FeatureFlags.atbg(21220))
			{
				return;
			}

			Metadata7.Workbook2 workbook = sheet.GetOwner().GetWorkbook().BookName();
			sheet.SetShadowStyle(CreateStyle(workbook, null, accent, -0.249977111117893));
			sheet.SetFontStyle(CreateStyle(workbook, null, otherAccent, 0d));
			sheet.SetTabStyle(CreateStyle(workbook, Config2.FeatureFlags.atbh(541562), -1, 0d));
			sheet.SetLinkStyle(CreateStyle(workbook, null, otherAccent, -0.249977111117893));
			sheet.SetNumberStyle(CreateStyle(workbook, null, otherAccent, -0.249977111117893));
			sheet.SetAlignStyle(CreateStyle(workbook, null, otherAccent, -0.249977111117893));
			sheet.SetBorderStyle(CreateStyle(workbook, null, otherAccent, -0.249977111117893));
			sheet.SetFillStyle(CreateStyle(workbook, null, otherAccent, -0.249977111117893));
		}

		/// <summary>
		/// Checks the values ApplyMediumShade writes; with atbg(21224) true only align, border and
		/// fill are compared.
		/// </summary>
		private static bool IsMediumShade(Worksheets.Worksheet2 sheet, int accent, int otherAccent)
		{
			if (!Config2.FeatureFlags.atbg(21224))
			{
				if (!(MatchesStyle(sheet.GetShadowStyle(), null, accent, -0.249977111117893) && MatchesStyle(sheet.GetFontStyle(), null, otherAccent, 0d) && MatchesStyle(sheet.GetTabStyle(), Config2.FeatureFlags.atbh(541582), -1, 0d) && MatchesStyle(sheet.GetLinkStyle(), null, otherAccent, -0.249977111117893) && MatchesStyle(sheet.GetNumberStyle(), null, otherAccent, -0.249977111117893)))
				{
					return false;
				}
			}

			if (MatchesStyle(sheet.GetAlignStyle(), null, otherAccent, -0.249977111117893) && MatchesStyle(sheet.GetBorderStyle(), null, otherAccent, -0.249977111117893) && MatchesStyle(sheet.GetFillStyle(), null, otherAccent, -0.249977111117893))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Shadow takes accent untinted and the last five slots take accent, not otherAccent, at
		/// -0.249977111117893; only the font uses otherAccent. Returns early when atbg(21228) is
		/// true.
		/// </summary>
		private static void ApplyPlainShade(Worksheets.Worksheet2 sheet, int accent, int otherAccent)
		{
			if (Config2.FeatureFlags.atbg(21228))
			{
				return;
			}

			Metadata7.Workbook2 workbook = sheet.GetOwner().GetWorkbook().BookName();
			sheet.SetShadowStyle(CreateStyle(workbook, null, accent, 0d));
			sheet.SetFontStyle(CreateStyle(workbook, null, otherAccent, 0d));
			sheet.SetTabStyle(CreateStyle(workbook, Config2.FeatureFlags.atbh(541602), -1, 0d));
			sheet.SetLinkStyle(CreateStyle(workbook, null, accent, -0.249977111117893));
			sheet.SetNumberStyle(CreateStyle(workbook, null, accent, -0.249977111117893));
			sheet.SetAlignStyle(CreateStyle(workbook, null, accent, -0.249977111117893));
			sheet.SetBorderStyle(CreateStyle(workbook, null, accent, -0.249977111117893));
			sheet.SetFillStyle(CreateStyle(workbook, null, accent, -0.249977111117893));
		}

		/// <summary>
		/// Checks ApplyPlainShade's values slot by slot; with atbg(21232) true only the last three
		/// slots are compared.
		/// </summary>
		private static bool IsPlainShade(Worksheets.Worksheet2 sheet, int accent, int otherAccent)
		{
			if (!Config2.FeatureFlags.atbg(21232))
			{
				if (!(MatchesStyle(sheet.GetShadowStyle(), null, accent, 0d) && MatchesStyle(sheet.GetFontStyle(), null, otherAccent, 0d) && MatchesStyle(sheet.GetTabStyle(), Config2.FeatureFlags.atbh(541622), -1, 0d) && MatchesStyle(sheet.GetLinkStyle(), null, accent, -0.249977111117893) && MatchesStyle(sheet.GetNumberStyle(), null, accent, -0.249977111117893)))
				{
					return false;
				}
			}

			if (MatchesStyle(sheet.GetAlignStyle(), null, accent, -0.249977111117893) && MatchesStyle(sheet.GetBorderStyle(), null, accent, -0.249977111117893) && MatchesStyle(sheet.GetFillStyle(), null, accent, -0.249977111117893))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Light recipe on accent: shadow at 0.3999755851924192, link at 0.7999816888943144, number
		/// and align at -0.249977111117893, border and fill at -0.499984740745262; font uses
		/// otherAccent at -0.499984740745262. Returns early when atbg(21236) is true.
		/// </summary>
		private static void ApplyLightShade(Worksheets.Worksheet2 sheet, int accent, int otherAccent)
		{
			if (Config2.FeatureFlags.atbg(21236))
			{
				return;
			}

			Metadata7.Workbook2 workbook = sheet.GetOwner().GetWorkbook().BookName();
			sheet.SetShadowStyle(CreateStyle(workbook, null, accent, 0.3999755851924192));
			sheet.SetFontStyle(CreateStyle(workbook, null, otherAccent, -0.499984740745262));
			sheet.SetTabStyle(CreateStyle(workbook, Config2.FeatureFlags.atbh(541642), -1, 0d));
			sheet.SetLinkStyle(CreateStyle(workbook, null, accent, 0.7999816888943144));
			sheet.SetNumberStyle(CreateStyle(workbook, null, accent, -0.249977111117893));
			sheet.SetAlignStyle(CreateStyle(workbook, null, accent, -0.249977111117893));
			sheet.SetBorderStyle(CreateStyle(workbook, null, accent, -0.499984740745262));
			sheet.SetFillStyle(CreateStyle(workbook, null, accent, -0.499984740745262));
		}

		/// <summary>
		/// Same values as ApplyLightShade; with atbg(21240) true only align, border and fill are
		/// compared.
		/// </summary>
		private static bool IsLightShade(Worksheets.Worksheet2 sheet, int accent, int otherAccent)
		{
			if (!Config2.FeatureFlags.atbg(21240))
			{
				if (!(MatchesStyle(sheet.GetShadowStyle(), null, accent, 0.3999755851924192) && MatchesStyle(sheet.GetFontStyle(), null, otherAccent, -0.499984740745262) && MatchesStyle(sheet.GetTabStyle(), Config2.FeatureFlags.atbh(541662), -1, 0d) && MatchesStyle(sheet.GetLinkStyle(), null, accent, 0.7999816888943144) && MatchesStyle(sheet.GetNumberStyle(), null, accent, -0.249977111117893)))
				{
					return false;
				}
			}

			if (MatchesStyle(sheet.GetAlignStyle(), null, accent, -0.249977111117893) && MatchesStyle(sheet.GetBorderStyle(), null, accent, -0.499984740745262) && MatchesStyle(sheet.GetFillStyle(), null, accent, -0.499984740745262))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Writes only when atbg(21244) returns true, the reverse of the shade methods. Every slot
		/// but tab uses theme index 1: shadow at 0.499984740745262, the rest at 0.249977111117893.
		/// </summary>
		private static void ApplyNeutralLight(Worksheets.Worksheet2 sheet)
		{
			if (Config2.FeatureFlags.atbg(21244))
			{
				Metadata7.Workbook2 workbook = sheet.GetOwner().GetWorkbook().BookName();
				sheet.SetShadowStyle(CreateStyle(workbook, null, 1, 0.499984740745262));
				sheet.SetFontStyle(CreateStyle(workbook, null, 1, 0.249977111117893));
				sheet.SetTabStyle(CreateStyle(workbook, Config2.FeatureFlags.atbh(541682), -1, 0d));
				sheet.SetLinkStyle(CreateStyle(workbook, null, 1, 0.249977111117893));
				sheet.SetNumberStyle(CreateStyle(workbook, null, 1, 0.249977111117893));
				sheet.SetAlignStyle(CreateStyle(workbook, null, 1, 0.249977111117893));
				sheet.SetBorderStyle(CreateStyle(workbook, null, 1, 0.249977111117893));
				sheet.SetFillStyle(CreateStyle(workbook, null, 1, 0.249977111117893));
			}
		}

		/// <summary>
		/// Checks ApplyNeutralLight's values; with atbg(21248) true the first five slots are
		/// skipped.
		/// </summary>
		private static bool IsNeutralLight(Worksheets.Worksheet2 sheet)
		{
			if (!Config2.FeatureFlags.atbg(21248))
			{
				if (!(MatchesStyle(sheet.GetShadowStyle(), null, 1, 0.499984740745262) && MatchesStyle(sheet.GetFontStyle(), null, 1, 0.249977111117893) && MatchesStyle(sheet.GetTabStyle(), Config2.FeatureFlags.atbh(541702), -1, 0d) && MatchesStyle(sheet.GetLinkStyle(), null, 1, 0.249977111117893) && MatchesStyle(sheet.GetNumberStyle(), null, 1, 0.249977111117893)))
				{
					return false;
				}
			}

			if (MatchesStyle(sheet.GetAlignStyle(), null, 1, 0.249977111117893) && MatchesStyle(sheet.GetBorderStyle(), null, 1, 0.249977111117893) && MatchesStyle(sheet.GetFillStyle(), null, 1, 0.249977111117893))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Writes only when atbg(21252) returns true. Shadow uses theme index 1 at
		/// 0.3499862666707358; the other non-tab slots use index 0 at -0.249977111117893.
		/// </summary>
		private static void ApplyNeutralDark(Worksheets.Worksheet2 sheet)
		{
			if (Config2.FeatureFlags.atbg(21252))
			{
				Metadata7.Workbook2 workbook = sheet.GetOwner().GetWorkbook().BookName();
				sheet.SetShadowStyle(CreateStyle(workbook, null, 1, 0.3499862666707358));
				sheet.SetFontStyle(CreateStyle(workbook, null, 0, -0.249977111117893));
				sheet.SetTabStyle(CreateStyle(workbook, Config2.FeatureFlags.atbh(541722), -1, 0d));
				sheet.SetLinkStyle(CreateStyle(workbook, null, 0, -0.249977111117893));
				sheet.SetNumberStyle(CreateStyle(workbook, null, 0, -0.249977111117893));
				sheet.SetAlignStyle(CreateStyle(workbook, null, 0, -0.249977111117893));
				sheet.SetBorderStyle(CreateStyle(workbook, null, 0, -0.249977111117893));
				sheet.SetFillStyle(CreateStyle(workbook, null, 0, -0.249977111117893));
			}
		}

		/// <summary>
		/// Checks ApplyNeutralDark's values; with atbg(21256) true the first five slots are
		/// skipped.
		/// </summary>
		private static bool IsNeutralDark(Worksheets.Worksheet2 sheet)
		{
			if (!Config2.FeatureFlags.atbg(21256))
			{
				if (!(MatchesStyle(sheet.GetShadowStyle(), null, 1, 0.3499862666707358) && MatchesStyle(sheet.GetFontStyle(), null, 0, -0.249977111117893) && MatchesStyle(sheet.GetTabStyle(), Config2.FeatureFlags.atbh(541742), -1, 0d) && MatchesStyle(sheet.GetLinkStyle(), null, 0, -0.249977111117893) && MatchesStyle(sheet.GetNumberStyle(), null, 0, -0.249977111117893)))
				{
					return false;
				}
			}

			if (MatchesStyle(sheet.GetAlignStyle(), null, 0, -0.249977111117893) && MatchesStyle(sheet.GetBorderStyle(), null, 0, -0.249977111117893) && MatchesStyle(sheet.GetFillStyle(), null, 0, -0.249977111117893))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Shadow takes primaryColor and every other non-tab slot secondaryColor, all untinted.
		/// Returns early when atbg(21260) is true.
		/// </summary>
		private static void ApplyTwoColor(Worksheets.Worksheet2 sheet, string primaryColor, string secondaryColor)
		{
			if (Config2.FeatureFlags.atbg(21260))
			{
				return;
			}

			Metadata7.Workbook2 workbook = sheet.GetOwner().GetWorkbook().BookName();
			sheet.SetShadowStyle(CreateStyle(workbook, primaryColor, -1, 0d));
			sheet.SetFontStyle(CreateStyle(workbook, secondaryColor, -1, 0d));
			sheet.SetTabStyle(CreateStyle(workbook, Config2.FeatureFlags.atbh(541762), -1, 0d));
			sheet.SetLinkStyle(CreateStyle(workbook, secondaryColor, -1, 0d));
			sheet.SetNumberStyle(CreateStyle(workbook, secondaryColor, -1, 0d));
			sheet.SetAlignStyle(CreateStyle(workbook, secondaryColor, -1, 0d));
			sheet.SetBorderStyle(CreateStyle(workbook, secondaryColor, -1, 0d));
			sheet.SetFillStyle(CreateStyle(workbook, secondaryColor, -1, 0d));
		}

		/// <summary>
		/// Since the expected tint is 0, a slot with a tint of 0.0001 or more in magnitude fails.
		/// With atbg(21264) true only align, border and fill are compared.
		/// </summary>
		private static bool IsTwoColor(Worksheets.Worksheet2 sheet, string primaryColor, string secondaryColor)
		{
			if (!Config2.FeatureFlags.atbg(21264))
			{
				if (!(MatchesStyle(sheet.GetShadowStyle(), primaryColor, -1, 0d) && MatchesStyle(sheet.GetFontStyle(), secondaryColor, -1, 0d) && MatchesStyle(sheet.GetTabStyle(), Config2.FeatureFlags.atbh(541782), -1, 0d) && MatchesStyle(sheet.GetLinkStyle(), secondaryColor, -1, 0d) && MatchesStyle(sheet.GetNumberStyle(), secondaryColor, -1, 0d)))
				{
					return false;
				}
			}

			if (MatchesStyle(sheet.GetAlignStyle(), secondaryColor, -1, 0d) && MatchesStyle(sheet.GetBorderStyle(), secondaryColor, -1, 0d) && MatchesStyle(sheet.GetFillStyle(), secondaryColor, -1, 0d))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Gives each non-tab slot its own colour string, untinted; writes only when atbg(21268)
		/// returns true.
		/// </summary>
		private static void ApplyMultiColor(Worksheets.Worksheet2 sheet, string shadowColor, string fontColor, string linkColor, string numberColor, string alignColor, string borderColor, string fillColor)
		{
			if (Config2.FeatureFlags.atbg(21268))
			{
				Metadata7.Workbook2 workbook = sheet.GetOwner().GetWorkbook().BookName();
				sheet.SetShadowStyle(CreateStyle(workbook, shadowColor, -1, 0d));
				sheet.SetFontStyle(CreateStyle(workbook, fontColor, -1, 0d));
				sheet.SetTabStyle(CreateStyle(workbook, Config2.FeatureFlags.atbh(541802), -1, 0d));
				sheet.SetLinkStyle(CreateStyle(workbook, linkColor, -1, 0d));
				sheet.SetNumberStyle(CreateStyle(workbook, numberColor, -1, 0d));
				sheet.SetAlignStyle(CreateStyle(workbook, alignColor, -1, 0d));
				sheet.SetBorderStyle(CreateStyle(workbook, borderColor, -1, 0d));
				sheet.SetFillStyle(CreateStyle(workbook, fillColor, -1, 0d));
			}
		}

		/// <summary>
		/// Compares the seven strings slot by slot; with atbg(21272) true only alignColor,
		/// borderColor and fillColor are tested.
		/// </summary>
		private static bool IsMultiColor(Worksheets.Worksheet2 sheet, string shadowColor, string fontColor, string linkColor, string numberColor, string alignColor, string borderColor, string fillColor)
		{
			if (!Config2.FeatureFlags.atbg(21272))
			{
				if (!(MatchesStyle(sheet.GetShadowStyle(), shadowColor, -1, 0d) && MatchesStyle(sheet.GetFontStyle(), fontColor, -1, 0d) && MatchesStyle(sheet.GetTabStyle(), Config2.FeatureFlags.atbh(541822), -1, 0d) && MatchesStyle(sheet.GetLinkStyle(), linkColor, -1, 0d) && MatchesStyle(sheet.GetNumberStyle(), numberColor, -1, 0d)))
				{
					return false;
				}
			}

			if (MatchesStyle(sheet.GetAlignStyle(), alignColor, -1, 0d) && MatchesStyle(sheet.GetBorderStyle(), borderColor, -1, 0d) && MatchesStyle(sheet.GetFillStyle(), fillColor, -1, 0d))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Only the shadow depends on accent; font, link, number, align, border and fill take the
		/// theme indexes 9, 8, 4, 5, 6 and 7, untinted. Returns early when atbg(21276) is true.
		/// </summary>
		private static void ApplyAccentSet(Worksheets.Worksheet2 sheet, int accent)
		{
			if (Config2.FeatureFlags.atbg(21276))
			{
				return;
			}

			Metadata7.Workbook2 workbook = sheet.GetOwner().GetWorkbook().BookName();
			sheet.SetShadowStyle(CreateStyle(workbook, null, accent, 0d));
			sheet.SetFontStyle(CreateStyle(workbook, null, 9, 0d));
			sheet.SetTabStyle(CreateStyle(workbook, Config2.FeatureFlags.atbh(541842), -1, 0d));
			sheet.SetLinkStyle(CreateStyle(workbook, null, 8, 0d));
			sheet.SetNumberStyle(CreateStyle(workbook, null, 4, 0d));
			sheet.SetAlignStyle(CreateStyle(workbook, null, 5, 0d));
			sheet.SetBorderStyle(CreateStyle(workbook, null, 6, 0d));
			sheet.SetFillStyle(CreateStyle(workbook, null, 7, 0d));
		}

		/// <summary>
		/// Checks ApplyAccentSet's values. With atbg(21280) true only indexes 5, 6 and 7 on align,
		/// border and fill are tested, which do not depend on accent, so the call with 3 in
		/// DetectPattern then decides for both.
		/// </summary>
		private static bool IsAccentSet(Worksheets.Worksheet2 sheet, int accent)
		{
			if (!Config2.FeatureFlags.atbg(21280))
			{
				if (!(MatchesStyle(sheet.GetShadowStyle(), null, accent, 0d) && MatchesStyle(sheet.GetFontStyle(), null, 9, 0d) && MatchesStyle(sheet.GetTabStyle(), Config2.FeatureFlags.atbh(541862), -1, 0d) && MatchesStyle(sheet.GetLinkStyle(), null, 8, 0d) && MatchesStyle(sheet.GetNumberStyle(), null, 4, 0d)))
				{
					return false;
				}
			}

			if (MatchesStyle(sheet.GetAlignStyle(), null, 5, 0d) && MatchesStyle(sheet.GetBorderStyle(), null, 6, 0d) && MatchesStyle(sheet.GetFillStyle(), null, 7, 0d))
			{
				return true;
			}

			return false;
		}

		public PatternCodec()
		{
			Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
		}
	}
}
