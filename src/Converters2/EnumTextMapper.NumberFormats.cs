/*
 * Converts between enum values and their text forms. It also builds image file names, converts
 * EMU, point and pixel measurements, and parses and formats hex colors and invariant-culture
 * numbers. Every enum text, file-name replacement pair and image extension is fetched at call time
 * from Config2.FeatureFlags.GetString by a numeric key. A Parse and a Format method for one enum
 * use separate key sets, and nothing here checks that one's output is accepted by the other.
 * Strict methods throw Errors2.FormulaException with error code 6 on unknown input, while the
 * others return a fixed default instead. None of the methods keep state of their own.
 */
using beq;
using System;
using System.Globalization;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;

namespace Converters2
{
	internal partial class EnumTextMapper
	{
		/// <summary>
		/// Compares text ordinally and case-sensitively against eleven keys, and the first match
		/// wins. The eleven results cover 0 through 10 once each, but the checks do not run in
		/// numeric order, so read each branch's cast rather than its position.
		/// </summary>
		internal static CellStyle ParseElementKind(string text)
		{
			if (text == Config2.FeatureFlags.GetString(31782)) return (CellStyle)2;
			if (text == Config2.FeatureFlags.GetString(31792)) return (CellStyle)1;
			if (text == Config2.FeatureFlags.GetString(31800)) return (CellStyle)0;
			if (text == Config2.FeatureFlags.GetString(31822)) return (CellStyle)3;
			if (text == Config2.FeatureFlags.GetString(31842)) return (CellStyle)5;
			if (text == Config2.FeatureFlags.GetString(31870)) return (CellStyle)6;
			if (text == Config2.FeatureFlags.GetString(31898)) return (CellStyle)7;
			if (text == Config2.FeatureFlags.GetString(31920)) return (CellStyle)8;
			if (text == Config2.FeatureFlags.GetString(31942)) return (CellStyle)4;
			if (text == Config2.FeatureFlags.GetString(31962)) return (CellStyle)10;
			if (text == Config2.FeatureFlags.GetString(31986)) return (CellStyle)9;
			// Reached only when no key matched, which includes text differing only in case or
			// surrounding spaces, since == does no trimming or case folding.
			throw (new Errors2.FormulaException((Codes3.ErrorCode)6, Config2.FeatureFlags.GetString(32010)));
		}
		/// <summary>
		/// Accepts 0 through 10, the same range ParseElementKind produces, and throws for any other
		/// cast value. Its texts come from keys different from the ones the parser compares
		/// against.
		/// </summary>
		internal static string FormatElementKind(CellStyle style)
		{
			switch ((int)style)
			{
				default:
					// Although default is written first, the switch still tests every case label
					// before falling here, so its position does not change which values throw.
					throw (new Errors2.FormulaException((Codes3.ErrorCode)6, Config2.FeatureFlags.GetString(32074)));
				case 0:
					{
						return Config2.FeatureFlags.GetString(32116);
					}
				case 1:
					{
						return Config2.FeatureFlags.GetString(32138);
					}
				case 2:
					{
						return Config2.FeatureFlags.GetString(32146);
					}
				case 3:
					{
						return Config2.FeatureFlags.GetString(32156);
					}
				case 4:
					{
						return Config2.FeatureFlags.GetString(32176);
					}
				case 5:
					{
						return Config2.FeatureFlags.GetString(32196);
					}
				case 6:
					{
						return Config2.FeatureFlags.GetString(32224);
					}
				case 7:
					{
						return Config2.FeatureFlags.GetString(32252);
					}
				case 8:
					{
						return Config2.FeatureFlags.GetString(32274);
					}
				case 9:
					{
						return Config2.FeatureFlags.GetString(32296);
					}
				case 10:
					{
						return Config2.FeatureFlags.GetString(32320);
					}
			}
		}
		/// <summary>
		/// Concatenates the cleaned base name, the index in its default ToString form and the
		/// extension. For index 3 and Png, that is the cleaned name, then "3", then
		/// GetImageExtension's text for Png. A format that GetImageExtension does not list yields
		/// null, which concatenation treats as empty, so the name then has no extension. A null
		/// baseName fails inside SanitizeFileName.
		/// </summary>
		internal static string BuildImageFileName(string baseName, int index, ImageFormat format)
		{
			return SanitizeFileName(baseName) + index + GetImageExtension(format);
		}
		/// <summary>
		/// Applies eight Replace calls in sequence, each on the previous result. If a replacement
		/// text contains a search text from a later call, it is replaced again, so the order of the
		/// pairs matters when adding or moving one. Replace is ordinal and replaces every
		/// occurrence, and a null name throws NullReferenceException at the first call.
		/// </summary>
		internal static string SanitizeFileName(string name)
		{
			return name.Replace(Config2.FeatureFlags.GetString(32344), Config2.FeatureFlags.GetString(32350)).Replace(Config2.FeatureFlags.GetString(32356), Config2.FeatureFlags.GetString(32362)).Replace(Config2.FeatureFlags.GetString(32368), Config2.FeatureFlags.GetString(32374)).Replace(Config2.FeatureFlags.GetString(32380), Config2.FeatureFlags.GetString(32386)).Replace(Config2.FeatureFlags.GetString(32392), Config2.FeatureFlags.GetString(32398)).Replace(Config2.FeatureFlags.GetString(32404), Config2.FeatureFlags.GetString(32410)).Replace(Config2.FeatureFlags.GetString(32416), Config2.FeatureFlags.GetString(32422)).Replace(Config2.FeatureFlags.GetString(32428), Config2.FeatureFlags.GetString(32434));
		}
		/// <summary>
		/// ImageFormat.Equals compares format GUIDs, so a separately constructed ImageFormat with
		/// the same GUID also matches. The six listed formats are checked in turn, and any other
		/// format, such as Tiff or Icon, returns null rather than throwing.
		/// </summary>
		internal static string GetImageExtension(ImageFormat format)
		{
			if (format.Equals(ImageFormat.Jpeg)) return Config2.FeatureFlags.GetString(32440);
			if (format.Equals(ImageFormat.Png)) return Config2.FeatureFlags.GetString(32454);
			if (format.Equals(ImageFormat.Emf)) return Config2.FeatureFlags.GetString(32466);
			if (format.Equals(ImageFormat.Wmf)) return Config2.FeatureFlags.GetString(32478);
			if (format.Equals(ImageFormat.Bmp)) return Config2.FeatureFlags.GetString(32490);
			if (format.Equals(ImageFormat.Gif)) return Config2.FeatureFlags.GetString(32502);
			else return null;
		}
		/// <summary>
		/// Divides by 12700 EMU per point, then by 72 points per inch, then multiplies by dpi. For
		/// 914400 EMU at 96 dpi, that gives 72 pt, 1 inch and 96.0, and adding 0.5 before the int
		/// cast yields 96. The cast truncates toward zero, so +0.5 rounds halves up only for
		/// non-negative values: -19050 EMU at 72 dpi gives -1.5 + 0.5 = -1.
		/// </summary>
		internal static int EmuToPixels(int emu, int dpi)
		{
			return (int)(((double)(emu) / 12700 / 72 * dpi) + 0.5);
		}
		/// <summary>
		/// Plain floating-point division with no rounding: 12700 EMU is 1.0 point and 6350 EMU is
		/// 0.5.
		/// </summary>
		internal static double EmuToPoints(int emu)
		{
			return emu / 12700d;
		}
		/// <summary>
		/// Reverses EmuToPixels: 96 px at 96 dpi is 72 points, and 72 times 12700 is 914400, with
		/// +0.5 rounding before truncation. A dpi of 0 makes the double division infinite, and in
		/// an unchecked context C# leaves the int conversion of an infinite value unspecified.
		/// </summary>
		internal static int PixelsToEmu(int pixels, int dpi)
		{
			return (int)((pixels * 72d / dpi) * 12700 + 0.5);
		}
		/// <summary>
		/// 1.5 points gives 19050.0, which plus 0.5 truncates to 19050. As in EmuToPixels,
		/// fractional results round half up only for non-negative inputs.
		/// </summary>
		internal static int PointsToEmu(double points)
		{
			return (int)(points * 12700 + 0.5);
		}
		/// <summary>
		/// Handles 0 through 2, and any other cast value throws.
		/// </summary>
		internal static string FormatDirection(yg.Direction direction)
		{
			switch ((int)direction)
			{
				default:
					throw (new Errors2.FormulaException((Codes3.ErrorCode)6, Config2.FeatureFlags.GetString(32514)));
				case 0:
					{
						return Config2.FeatureFlags.GetString(32568);
					}
				case 1:
					{
						return Config2.FeatureFlags.GetString(32588);
					}
				case 2:
					{
						return Config2.FeatureFlags.GetString(32606);
					}
			}
		}
		/// <summary>
		/// Returns only 0 through 2, all of which FormatDirection accepts. Unmatched text throws.
		/// </summary>
		internal static yg.Direction ParseDirection(string text)
		{
			if (text == Config2.FeatureFlags.GetString(32624)) return (yg.Direction)0;
			if (text == Config2.FeatureFlags.GetString(32644)) return (yg.Direction)1;
			if (text == Config2.FeatureFlags.GetString(32662)) return (yg.Direction)2;
			throw (new Errors2.FormulaException((Codes3.ErrorCode)6, Config2.FeatureFlags.GetString(32680)));
		}
		/// <summary>
		/// Strict formatter for 0 through 4: other values throw, whereas FormatStyleLenient returns
		/// a default text.
		/// </summary>
		internal static string FormatStyle(sr.ColorRef color)
		{
			switch ((int)color)
			{
				default:
					throw (new Errors2.FormulaException((Codes3.ErrorCode)6, Config2.FeatureFlags.GetString(32748)));
				case 0:
					{
						return Config2.FeatureFlags.GetString(32800);
					}
				case 1:
					{
						return Config2.FeatureFlags.GetString(32810);
					}
				case 2:
					{
						return Config2.FeatureFlags.GetString(32820);
					}
				case 3:
					{
						return Config2.FeatureFlags.GetString(32842);
					}
				case 4:
					{
						return Config2.FeatureFlags.GetString(32864);
					}
			}
		}
		/// <summary>
		/// Never throws. Unmatched text falls back to 0, the same value the last explicit check
		/// returns, so a caller cannot tell that key apart from unknown input.
		/// </summary>
		internal static sr.ColorRef ParseStyle(string text)
		{
			if (text == Config2.FeatureFlags.GetString(32874)) return (sr.ColorRef)4;
			if (text == Config2.FeatureFlags.GetString(32884)) return (sr.ColorRef)3;
			if (text == Config2.FeatureFlags.GetString(32906)) return (sr.ColorRef)2;
			if (text == Config2.FeatureFlags.GetString(32928)) return (sr.ColorRef)1;
			if (text == Config2.FeatureFlags.GetString(32938)) return (sr.ColorRef)0;
			return (sr.ColorRef)0;
		}
		/// <summary>
		/// Same 0 through 4 range as FormatStyle, but with its own key set, and any other value
		/// returns a fixed default text instead of throwing.
		/// </summary>
		internal static string FormatStyleLenient(sr.ColorRef color)
		{
			switch ((int)color)
			{
				default:
					return Config2.FeatureFlags.GetString(32948);
				case 0:
					{
						return Config2.FeatureFlags.GetString(32964);
					}
				case 1:
					{
						return Config2.FeatureFlags.GetString(32980);
					}
				case 2:
					{
						return Config2.FeatureFlags.GetString(33016);
					}
				case 3:
					{
						return Config2.FeatureFlags.GetString(33038);
					}
				case 4:
					{
						return Config2.FeatureFlags.GetString(33060);
					}
			}
		}
		/// <summary>
		/// Works like ParseStyle with separate keys, and unmatched text also returns 0.
		/// </summary>
		internal static sr.ColorRef ParseStyleLenient(string text)
		{
			if (text == Config2.FeatureFlags.GetString(33080)) return (sr.ColorRef)4;
			if (text == Config2.FeatureFlags.GetString(33100)) return (sr.ColorRef)3;
			if (text == Config2.FeatureFlags.GetString(33122)) return (sr.ColorRef)2;
			if (text == Config2.FeatureFlags.GetString(33144)) return (sr.ColorRef)1;
			if (text == Config2.FeatureFlags.GetString(33180)) return (sr.ColorRef)0;
			return (sr.ColorRef)0;
		}
		/// <summary>
		/// Covers 0 through 7 and throws otherwise.
		/// </summary>
		internal static string FormatMode(ls.CapStyle mode)
		{
			switch ((int)mode)
			{
				default:
					throw (new Errors2.FormulaException((Codes3.ErrorCode)6, Config2.FeatureFlags.GetString(33196)));
				case 0:
					{
						return Config2.FeatureFlags.GetString(33256);
					}
				case 1:
					{
						return Config2.FeatureFlags.GetString(33268);
					}
				case 2:
					{
						return Config2.FeatureFlags.GetString(33286);
					}
				case 3:
					{
						return Config2.FeatureFlags.GetString(33314);
					}
				case 4:
					{
						return Config2.FeatureFlags.GetString(33330);
					}
				case 5:
					{
						return Config2.FeatureFlags.GetString(33352);
					}
				case 6:
					{
						return Config2.FeatureFlags.GetString(33368);
					}
				case 7:
					{
						return Config2.FeatureFlags.GetString(33382);
					}
			}
		}
		/// <summary>
		/// Eight keys map to 0 through 7 once each, in non-numeric order, and unmatched text
		/// throws.
		/// </summary>
		internal static ls.CapStyle ParseMode(string text)
		{
			if (text == Config2.FeatureFlags.GetString(33400)) return (ls.CapStyle)5;
			if (text == Config2.FeatureFlags.GetString(33416)) return (ls.CapStyle)7;
			if (text == Config2.FeatureFlags.GetString(33434)) return (ls.CapStyle)0;
			if (text == Config2.FeatureFlags.GetString(33446)) return (ls.CapStyle)1;
			if (text == Config2.FeatureFlags.GetString(33464)) return (ls.CapStyle)3;
			if (text == Config2.FeatureFlags.GetString(33480)) return (ls.CapStyle)4;
			if (text == Config2.FeatureFlags.GetString(33502)) return (ls.CapStyle)2;
			if (text == Config2.FeatureFlags.GetString(33530)) return (ls.CapStyle)6;
			throw (new Errors2.FormulaException((Codes3.ErrorCode)6, Config2.FeatureFlags.GetString(33544)));
		}
		/// <summary>
		/// Same 0 through 7 range as FormatMode, but its texts come from a different key set, so
		/// the two methods can return different text for one value.
		/// </summary>
		internal static string FormatModeLabel(ls.CapStyle mode)
		{
			switch ((int)mode)
			{
				default:
					throw (new Errors2.FormulaException((Codes3.ErrorCode)6, Config2.FeatureFlags.GetString(33618)));
				case 0:
					{
						return Config2.FeatureFlags.GetString(33678);
					}
				case 1:
					{
						return Config2.FeatureFlags.GetString(33690);
					}
				case 2:
					{
						return Config2.FeatureFlags.GetString(33708);
					}
				case 3:
					{
						return Config2.FeatureFlags.GetString(33740);
					}
				case 4:
					{
						return Config2.FeatureFlags.GetString(33760);
					}
				case 5:
					{
						return Config2.FeatureFlags.GetString(33786);
					}
				case 6:
					{
						return Config2.FeatureFlags.GetString(33796);
					}
				case 7:
					{
						return Config2.FeatureFlags.GetString(33810);
					}
			}
		}
		/// <summary>
		/// Null and unmatched text both give 6, so the explicit branch for 6 does not change the
		/// result. ToLower uses the current culture, so some letters fold differently under some
		/// cultures (the Turkish dotted and dotless i, for example), and a match can depend on the
		/// machine's culture settings.
		/// </summary>
		internal static ls.CapStyle ParseModeIgnoreCase(string text)
		{
			if (text == null) return (ls.CapStyle)6;
			string lower = text.ToLower();
			if (lower == Config2.FeatureFlags.GetString(33832)) return (ls.CapStyle)5;
			if (lower == Config2.FeatureFlags.GetString(33842)) return (ls.CapStyle)7;
			if (lower == Config2.FeatureFlags.GetString(33864)) return (ls.CapStyle)0;
			if (lower == Config2.FeatureFlags.GetString(33876)) return (ls.CapStyle)1;
			if (lower == Config2.FeatureFlags.GetString(33894)) return (ls.CapStyle)3;
			if (lower == Config2.FeatureFlags.GetString(33914)) return (ls.CapStyle)4;
			if (lower == Config2.FeatureFlags.GetString(33940)) return (ls.CapStyle)2;
			if (lower == Config2.FeatureFlags.GetString(33972)) return (ls.CapStyle)6;
			return (ls.CapStyle)6;
		}
		/// <summary>
		/// NumberStyles.HexNumber allows leading and trailing white space and hex digits only, with
		/// no 0x prefix and no sign. Eight digits fill all 32 bits, so "FFFFFFFF" parses as -1, and
		/// a value that needs more digits throws OverflowException.
		/// </summary>
		internal static int ParseHexInt(string hex)
		{
			return int.Parse(hex, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
		}
		/// <summary>
		/// Color.FromArgb takes alpha from the top byte. "FF0000FF" gives alpha 255, red 0, green 0
		/// and blue 255, while six-digit "0000FF" leaves alpha 0 and yields a fully transparent
		/// blue.
		/// </summary>
		internal static Color ParseHexColor(string hex)
		{
			int argb = int.Parse(hex, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
			return Color.FromArgb(argb);
		}
		/// <summary>
		/// ToArgb packs alpha, red, green and blue into one int. The result is FormatIntAlt's
		/// output with its first two characters removed, so its layout depends on that method, and
		/// Substring throws if the output is shorter than two characters.
		/// </summary>
		internal static string FormatHexColor(Color color)
		{
			int argb = color.ToArgb();
			return Formatting2.InvariantFormat.FormatIntAlt(argb).Substring(2);
		}
		/// <summary>
		/// Accepts 0 through 4 and 7. The values 5 and 6, and every other value, reach default and
		/// throw.
		/// </summary>
		internal static string FormatCategory(cft.Category category)
		{
			switch ((int)category)
			{
				case 0:
					{
						return Config2.FeatureFlags.GetString(33986);
					}
				case 1:
					{
						return Config2.FeatureFlags.GetString(33992);
					}
				case 2:
					{
						return Config2.FeatureFlags.GetString(34000);
					}
				case 3:
					{
						return Config2.FeatureFlags.GetString(34006);
					}
				case 4:
					{
						return Config2.FeatureFlags.GetString(34012);
					}
				default:
					throw (new Errors2.FormulaException((Codes3.ErrorCode)6, Config2.FeatureFlags.GetString(34018)));
				case 7:
					{
						return Config2.FeatureFlags.GetString(34082);
					}
			}
		}
		/// <summary>
		/// Yields only 0 through 4, so no text parses to 7 even though FormatCategory accepts 7.
		/// Unmatched text throws.
		/// </summary>
		internal static cft.Category ParseCategory(string text)
		{
			if (text == Config2.FeatureFlags.GetString(34088)) return (cft.Category)3;
			if (text == Config2.FeatureFlags.GetString(34094)) return (cft.Category)0;
			if (text == Config2.FeatureFlags.GetString(34100)) return (cft.Category)4;
			if (text == Config2.FeatureFlags.GetString(34106)) return (cft.Category)2;
			if (text == Config2.FeatureFlags.GetString(34112)) return (cft.Category)1;
			throw (new Errors2.FormulaException((Codes3.ErrorCode)6, Config2.FeatureFlags.GetString(34120)));
		}
		/// <summary>
		/// Handles 0 through 3, and anything else throws.
		/// </summary>
		internal static string FormatPosition(azd.AxisBound bound)
		{
			switch ((int)bound)
			{
				default:
					throw (new Errors2.FormulaException((Codes3.ErrorCode)6, Config2.FeatureFlags.GetString(34198)));
				case 0:
					{
						return Config2.FeatureFlags.GetString(34250);
					}
				case 1:
					{
						return Config2.FeatureFlags.GetString(34264);
					}
				case 2:
					{
						return Config2.FeatureFlags.GetString(34272);
					}
				case 3:
					{
						return Config2.FeatureFlags.GetString(34284);
					}
			}
		}
		/// <summary>
		/// Checks run in numeric order from 0 to 3, and unmatched text throws.
		/// </summary>
		internal static azd.AxisBound ParsePosition(string text)
		{
			if (text == Config2.FeatureFlags.GetString(34294)) return (azd.AxisBound)0;
			if (text == Config2.FeatureFlags.GetString(34308)) return (azd.AxisBound)1;
			if (text == Config2.FeatureFlags.GetString(34316)) return (azd.AxisBound)2;
			if (text == Config2.FeatureFlags.GetString(34328)) return (azd.AxisBound)3;
			throw (new Errors2.FormulaException((Codes3.ErrorCode)6, Config2.FeatureFlags.GetString(34338)));
		}
		/// <summary>
		/// Handles 0 through 3, and anything else throws.
		/// </summary>
		internal static string FormatUnitKind(amn.AxisReference reference)
		{
			switch ((int)reference)
			{
				default:
					throw (new Errors2.FormulaException((Codes3.ErrorCode)6, Config2.FeatureFlags.GetString(34404)));
				case 0:
					{
						return Config2.FeatureFlags.GetString(34474);
					}
				case 1:
					{
						return Config2.FeatureFlags.GetString(34486);
					}
				case 2:
					{
						return Config2.FeatureFlags.GetString(34496);
					}
				case 3:
					{
						return Config2.FeatureFlags.GetString(34512);
					}
			}
		}
		/// <summary>
		/// Maps four keys to 0 through 3, and unmatched text throws.
		/// </summary>
		internal static amn.AxisReference ParseUnitKind(string text)
		{
			if (text == Config2.FeatureFlags.GetString(34524)) return (amn.AxisReference)0;
			if (text == Config2.FeatureFlags.GetString(34536)) return (amn.AxisReference)1;
			if (text == Config2.FeatureFlags.GetString(34546)) return (amn.AxisReference)2;
			if (text == Config2.FeatureFlags.GetString(34562)) return (amn.AxisReference)3;
			throw (new Errors2.FormulaException((Codes3.ErrorCode)6, Config2.FeatureFlags.GetString(34574)));
		}
		/// <summary>
		/// Only 0 and 1 have texts. Value 2 is grouped with default, so it throws like any
		/// out-of-range value even though ParseToggle can return 2.
		/// </summary>
		internal static string FormatToggle(boe.AxisValueMode mode)
		{
			switch ((int)mode)
			{
				case 0:
					{
						return Config2.FeatureFlags.GetString(34658);
					}
				case 2:
				default:
					throw (new Errors2.FormulaException((Codes3.ErrorCode)6, Config2.FeatureFlags.GetString(34678)));
				case 1:
					{
						return Config2.FeatureFlags.GetString(34724);
					}
			}
		}
		/// <summary>
		/// Accepts three keys, for 0, 1 and 2, and unmatched text throws.
		/// </summary>
		internal static boe.AxisValueMode ParseToggle(string text)
		{
			if (text == Config2.FeatureFlags.GetString(34734)) return (boe.AxisValueMode)0;
			if (text == Config2.FeatureFlags.GetString(34754)) return (boe.AxisValueMode)1;
			if (text == Config2.FeatureFlags.GetString(34764)) return (boe.AxisValueMode)2;
			throw (new Errors2.FormulaException((Codes3.ErrorCode)6, Config2.FeatureFlags.GetString(34774)));
		}
		/// <summary>
		/// Strict parser for 0 through 2: unknown text throws, whereas ParseLineRuleLenient returns
		/// 0.
		/// </summary>
		internal static jf.AlignmentKind ParseLineRule(string text)
		{
			if (text == Config2.FeatureFlags.GetString(34834)) return (jf.AlignmentKind)0;
			if (text == Config2.FeatureFlags.GetString(34844)) return (jf.AlignmentKind)1;
			if (text == Config2.FeatureFlags.GetString(34850)) return (jf.AlignmentKind)2;
			throw (new Errors2.FormulaException((Codes3.ErrorCode)6, Config2.FeatureFlags.GetString(34856)));
		}
		/// <summary>
		/// Any value outside 0 through 2 returns a fixed default text instead of throwing.
		/// </summary>
		internal static string FormatLineRule(jf.AlignmentKind alignment)
		{
			switch ((int)alignment)
			{
				default:
					return Config2.FeatureFlags.GetString(34932);
				case 0:
					{
						return Config2.FeatureFlags.GetString(34938);
					}
				case 1:
					{
						return Config2.FeatureFlags.GetString(34944);
					}
				case 2:
					{
						return Config2.FeatureFlags.GetString(34950);
					}
			}
		}
		/// <summary>
		/// Works like ParseLineRule with its own keys, but unmatched text gives 0, which cannot be
		/// told apart from a matched 0 key.
		/// </summary>
		internal static jf.AlignmentKind ParseLineRuleLenient(string text)
		{
			if (text == Config2.FeatureFlags.GetString(34956)) return (jf.AlignmentKind)0;
			if (text == Config2.FeatureFlags.GetString(34962)) return (jf.AlignmentKind)1;
			if (text == Config2.FeatureFlags.GetString(34968)) return (jf.AlignmentKind)2;
			return (jf.AlignmentKind)0;
		}
		/// <summary>
		/// Collapses five values into three texts: 1 and 3 share one, 2 and 4 share another, and 0
		/// has its own. Values below 0 or above 4 throw.
		/// </summary>
		internal static string FormatTextKind(k.UnderlineStyle underline)
		{
			switch ((int)underline)
			{
				default:
					throw (new Errors2.FormulaException((Codes3.ErrorCode)6, Config2.FeatureFlags.GetString(34974)));
				case 0:
					{
						return Config2.FeatureFlags.GetString(35040);
					}
				case 1:
				case 3:
					{
						return Config2.FeatureFlags.GetString(35052);
					}
				case 2:
				case 4:
					{
						return Config2.FeatureFlags.GetString(35062);
					}
			}
		}
		/// <summary>
		/// Seventeen keys map to every value from 0 through 18 except 3 and 4, in non-numeric
		/// order, and unmatched text gives 1. Most results, such as 13, are above 4 and would throw
		/// in FormatTextKind, so the two methods do not round-trip.
		/// </summary>
		internal static k.UnderlineStyle ParseTextKind(string text)
		{
			if (text == Config2.FeatureFlags.GetString(35072)) return (k.UnderlineStyle)0;
			if (text == Config2.FeatureFlags.GetString(35084)) return (k.UnderlineStyle)2;
			if (text == Config2.FeatureFlags.GetString(35094)) return (k.UnderlineStyle)1;
			if (text == Config2.FeatureFlags.GetString(35104)) return (k.UnderlineStyle)15;
			if (text == Config2.FeatureFlags.GetString(35118)) return (k.UnderlineStyle)13;
			if (text == Config2.FeatureFlags.GetString(35134)) return (k.UnderlineStyle)14;
			if (text == Config2.FeatureFlags.GetString(35160)) return (k.UnderlineStyle)5;
			if (text == Config2.FeatureFlags.GetString(35172)) return (k.UnderlineStyle)8;
			if (text == Config2.FeatureFlags.GetString(35194)) return (k.UnderlineStyle)9;
			if (text == Config2.FeatureFlags.GetString(35214)) return (k.UnderlineStyle)10;
			if (text == Config2.FeatureFlags.GetString(35244)) return (k.UnderlineStyle)11;
			if (text == Config2.FeatureFlags.GetString(35262)) return (k.UnderlineStyle)7;
			if (text == Config2.FeatureFlags.GetString(35290)) return (k.UnderlineStyle)12;
			if (text == Config2.FeatureFlags.GetString(35314)) return (k.UnderlineStyle)6;
			if (text == Config2.FeatureFlags.GetString(35348)) return (k.UnderlineStyle)16;
			if (text == Config2.FeatureFlags.GetString(35360)) return (k.UnderlineStyle)18;
			if (text == Config2.FeatureFlags.GetString(35382)) return (k.UnderlineStyle)17;
			return (k.UnderlineStyle)1;
		}
		/// <summary>
		/// Takes a raw int rather than an enum. The codes 0 through 22, 30 through 33 and 37
		/// through 49 each have their own text. The grouped codes share one text per group.
		/// Everything else, including negatives, 23 through 26 and anything above 58, returns the
		/// default text.
		/// </summary>
		internal static string FormatStatusCode(int code)
		{
			switch (code)
			{
				case 0:
					{
						return Config2.FeatureFlags.GetString(35400);
					}
				case 1:
					{
						return Config2.FeatureFlags.GetString(35418);
					}
				case 2:
					{
						return Config2.FeatureFlags.GetString(35424);
					}
				case 3:
					{
						return Config2.FeatureFlags.GetString(35436);
					}
				case 4:
					{
						return Config2.FeatureFlags.GetString(35450);
					}
				case 5:
					{
						return Config2.FeatureFlags.GetString(35470);
					}
				case 6:
					{
						return Config2.FeatureFlags.GetString(35504);
					}
				case 7:
					{
						return Config2.FeatureFlags.GetString(35548);
					}
				case 8:
					{
						return Config2.FeatureFlags.GetString(35594);
					}
				case 9:
					{
						return Config2.FeatureFlags.GetString(35650);
					}
				case 10:
					{
						return Config2.FeatureFlags.GetString(35658);
					}
				case 11:
					{
						return Config2.FeatureFlags.GetString(35672);
					}
				case 12:
					{
						return Config2.FeatureFlags.GetString(35692);
					}
				case 13:
					{
						return Config2.FeatureFlags.GetString(35706);
					}
				case 14:
					{
						return Config2.FeatureFlags.GetString(35724);
					}
				case 15:
					{
						return Config2.FeatureFlags.GetString(35740);
					}
				case 16:
					{
						return Config2.FeatureFlags.GetString(35760);
					}
				case 17:
					{
						return Config2.FeatureFlags.GetString(35774);
					}
				case 18:
					{
						return Config2.FeatureFlags.GetString(35790);
					}
				case 19:
					{
						return Config2.FeatureFlags.GetString(35814);
					}
				case 20:
					{
						return Config2.FeatureFlags.GetString(35844);
					}
				case 21:
					{
						return Config2.FeatureFlags.GetString(35856);
					}
				case 22:
					{
						return Config2.FeatureFlags.GetString(35874);
					}
				// Even though default sits in the middle, it still applies only to values that
				// match no case label, so moving it does not change any result.
				default:
					{
						return Config2.FeatureFlags.GetString(35900);
					}
				// These five codes share one text. Codes 28, 29, 51, 53, 54 and 58 share the next
				// group's text, and below that 34 pairs with 55 and 35 pairs with 56.
				case 27:
				case 36:
				case 50:
				case 52:
				case 57:
					{
						return Config2.FeatureFlags.GetString(36732);
					}
				case 28:
				case 29:
				case 51:
				case 53:
				case 54:
				case 58:
					{
						return Config2.FeatureFlags.GetString(36758);
					}
				case 34:
				case 55:
					{
						return Config2.FeatureFlags.GetString(36670);
					}
				case 35:
				case 56:
					{
						return Config2.FeatureFlags.GetString(36696);
					}
				case 30:
					{
						return Config2.FeatureFlags.GetString(35918);
					}
				case 31:
					{
						return Config2.FeatureFlags.GetString(35934);
					}
				case 32:
					{
						return Config2.FeatureFlags.GetString(35968);
					}
				case 33:
					{
						return Config2.FeatureFlags.GetString(35990);
					}
				case 37:
					{
						return Config2.FeatureFlags.GetString(36022);
					}
				case 38:
					{
						return Config2.FeatureFlags.GetString(36050);
					}
				case 39:
					{
						return Config2.FeatureFlags.GetString(36090);
					}
				case 40:
					{
						return Config2.FeatureFlags.GetString(36132);
					}
				case 41:
					{
						return Config2.FeatureFlags.GetString(36184);
					}
				case 42:
					{
						return Config2.FeatureFlags.GetString(36274);
					}
				case 43:
					{
						return Config2.FeatureFlags.GetString(36370);
					}
				case 44:
					{
						return Config2.FeatureFlags.GetString(36476);
					}
				case 45:
					{
						return Config2.FeatureFlags.GetString(36588);
					}
				case 46:
					{
						return Config2.FeatureFlags.GetString(36602);
					}
				case 47:
					{
						return Config2.FeatureFlags.GetString(36624);
					}
				case 48:
					{
						return Config2.FeatureFlags.GetString(36642);
					}
				case 49:
					{
						return Config2.FeatureFlags.GetString(36664);
					}
			}
		}
		/// <summary>
		/// Invariant culture always writes '.' as the decimal separator whatever the machine's
		/// culture, so 1.5 becomes "1.5" even where a comma is the local separator. NaN and
		/// infinities come out as the invariant symbols.
		/// </summary>
		internal static string FormatDouble(double value)
		{
			return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}
		/// <summary>
		/// FormatInt, FormatUInt, FormatShort and FormatByte all use the default general format
		/// under invariant culture, so -1234 becomes "-1234" with no group separators.
		/// </summary>
		internal static string FormatInt(int value)
		{
			return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}
		internal static string FormatUInt(uint value)
		{
			return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}
		/// <summary>
		/// Formats at float precision, so 0.1f prints as "0.1" rather than the longer digits of its
		/// double widening.
		/// </summary>
		internal static string FormatFloat(float value)
		{
			return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}
		internal static string FormatShort(short value)
		{
			return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}
		internal static string FormatByte(byte value)
		{
			return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}
		/// <summary>
		/// Without a NumberStyles argument, double.Parse allows surrounding white space, a sign, a
		/// decimal point, an exponent and thousands separators, so "1,234.5" parses as 1234.5. Null
		/// throws ArgumentNullException, and malformed text throws FormatException.
		/// </summary>
		internal static double ParseDouble(string text)
		{
			return double.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
		}
		/// <summary>
		/// decimal.Parse defaults to NumberStyles.Number, which allows thousands separators but no
		/// exponent, so "1e3" throws FormatException.
		/// </summary>
		internal static decimal ParseDecimal(string text)
		{
			return decimal.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
		}
		/// <summary>
		/// The integer parsers default to NumberStyles.Integer, which allows only white space and a
		/// sign. So "1,000" and "1.0" throw FormatException, and out-of-range text such as "40000"
		/// for ParseShort throws OverflowException.
		/// </summary>
		internal static int ParseInt(string text)
		{
			return int.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
		}
		/// <summary>
		/// A negative value such as "-1" cannot fit a uint, so it throws OverflowException.
		/// </summary>
		internal static uint ParseUInt(string text)
		{
			return uint.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
		}
		internal static short ParseShort(string text)
		{
			return short.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
		}
		/// <summary>
		/// Tests ordinal, case-sensitive membership among eighteen keys and returns false for
		/// anything else. The order of the keys has no effect on the result.
		/// </summary>
		internal static bool IsRecognizedFlag(string text)
		{
			if (text == Config2.FeatureFlags.GetString(36778)
				|| text == Config2.FeatureFlags.GetString(36794)
				|| text == Config2.FeatureFlags.GetString(36818)
				|| text == Config2.FeatureFlags.GetString(36842)
				|| text == Config2.FeatureFlags.GetString(36860)
				|| text == Config2.FeatureFlags.GetString(36878)
				|| text == Config2.FeatureFlags.GetString(36906)
				|| text == Config2.FeatureFlags.GetString(36930)
				|| text == Config2.FeatureFlags.GetString(36962)
				|| text == Config2.FeatureFlags.GetString(36994)
				|| text == Config2.FeatureFlags.GetString(37022)
				|| text == Config2.FeatureFlags.GetString(37056)
				|| text == Config2.FeatureFlags.GetString(37076)
				|| text == Config2.FeatureFlags.GetString(37114)
				|| text == Config2.FeatureFlags.GetString(37152)
				|| text == Config2.FeatureFlags.GetString(37186)
				|| text == Config2.FeatureFlags.GetString(37210)
				|| text == Config2.FeatureFlags.GetString(37224))
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Eighteen keys map to 0 through 17 once each, in non-numeric order. Unmatched text
		/// throws, so callers passing unknown input must catch FormulaException.
		/// </summary>
		internal static aem.ItemKind ParseBlockKind(string text)
		{
			if (text == Config2.FeatureFlags.GetString(37252)) return (aem.ItemKind)0;
			if (text == Config2.FeatureFlags.GetString(37268)) return (aem.ItemKind)1;
			if (text == Config2.FeatureFlags.GetString(37292)) return (aem.ItemKind)2;
			if (text == Config2.FeatureFlags.GetString(37316)) return (aem.ItemKind)3;
			if (text == Config2.FeatureFlags.GetString(37334)) return (aem.ItemKind)4;
			if (text == Config2.FeatureFlags.GetString(37352)) return (aem.ItemKind)17;
			if (text == Config2.FeatureFlags.GetString(37380)) return (aem.ItemKind)10;
			if (text == Config2.FeatureFlags.GetString(37404)) return (aem.ItemKind)12;
			if (text == Config2.FeatureFlags.GetString(37436)) return (aem.ItemKind)14;
			if (text == Config2.FeatureFlags.GetString(37468)) return (aem.ItemKind)8;
			if (text == Config2.FeatureFlags.GetString(37496)) return (aem.ItemKind)7;
			if (text == Config2.FeatureFlags.GetString(37530)) return (aem.ItemKind)11;
			if (text == Config2.FeatureFlags.GetString(37550)) return (aem.ItemKind)13;
			if (text == Config2.FeatureFlags.GetString(37588)) return (aem.ItemKind)15;
			if (text == Config2.FeatureFlags.GetString(37626)) return (aem.ItemKind)9;
			if (text == Config2.FeatureFlags.GetString(37660)) return (aem.ItemKind)16;
			if (text == Config2.FeatureFlags.GetString(37684)) return (aem.ItemKind)5;
			if (text == Config2.FeatureFlags.GetString(37698)) return (aem.ItemKind)6;
			throw (new Errors2.FormulaException((Codes3.ErrorCode)6, Config2.FeatureFlags.GetString(37726)));
		}
	}
}
