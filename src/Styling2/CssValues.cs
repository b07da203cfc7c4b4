/*
 * Converts style text values into spreadsheet cell formatting and manages the images behind
 * picture drawing objects. CssValues parses strings into line styles, underline styles, fill
 * patterns, colors and number formats, and applies some of them directly to CellFormat or
 * CellStyle objects. Its keyword tables are built on first use and kept in static LookupCache2
 * fields, so later calls share them. Several methods run or skip their work depending on what
 * FeatureFlags.atbg returns. PictureElement keeps a one-based image index, a flags value and alt
 * text as entries in its layout's property table, and resolves the index against the document's
 * drawing group list.
 */
using Config2;
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Drawing.Imaging;
using App.Formatting2;
using Formatting3;
using Converters2;
using Display2;
using Imaging5;
using rv;
using bty;
using k;
using bwf;
using bwq;
using gl;
using azs;

namespace Styling2
{
	/// <summary>
	/// Every member is static, and the numeric fields are public and not readonly, so a change made
	/// anywhere affects every caller.
	/// </summary>
	internal class CssValues
	{
		/// <summary>
		/// ZeroLength and UnitLength are the only two results ParseLengthKind returns.
		/// </summary>
		public static int ZeroLength = 0;
		public static int UnitLength = 1;
		public static int PointsPerInch = 72;
		public static double CentimetersPerInch = 2.54;
		public static int PixelsPerInch = 96;
		public static int Uint16Range = 65536;
		public static int MaxUint16 = 65535;
		public static int ByteRange = 256;
		public static int DefaultSpacing = 409;

		/// <summary>
		/// Returns UnitLength only for text with no '.' and no '-' whose value is at most
		/// int.MaxValue. For example, "42" gives 1, while "4.2", "-3" and "3000000000" give 0. Text
		/// without either character goes to double.Parse, which throws FormatException if it cannot
		/// read it and follows the current culture.
		/// </summary>
		public static int ParseLengthKind(string @as)
		{
			if (@as.IndexOf('.') == -1)
			{
				if (@as.IndexOf('-') == -1)
				{
					if (double.Parse(@as) > 2147483647.0)
					{
						return CssValues.ZeroLength;
					}
					return CssValues.UnitLength;
				}
			}
			return CssValues.ZeroLength;
		}

		/// <summary>
		/// The two replacements run in a fixed order, so the second sees the output of the first;
		/// the second deletes its match.
		/// </summary>
		public static string NormalizeSeparators(string @as)
		{
			return @as.Replace(FeatureFlags.atbh(193482), FeatureFlags.atbh(193488)).Replace(FeatureFlags.atbh(193494), "");
		}

		public static string NormalizeDelimiters(string @as)
		{
			// Each of the three replacements works on the text left by the one before, and the
			// last deletes its match, so reordering them can change the result.
			string text = @as.Replace(FeatureFlags.atbh(193500), FeatureFlags.atbh(193510));
			return text.Replace(FeatureFlags.atbh(193516), FeatureFlags.atbh(193526)).Replace(FeatureFlags.atbh(193532), "");
		}

		/// <summary>
		/// Rewrites a number format through a fixed chain of replacements, several of which delete
		/// their match, with each step seeing the output of the earlier ones. The first five steps
		/// run only when FeatureFlags.atbg(5384) returns false. ApplyCellFormat uses the result as
		/// a custom format string.
		/// </summary>
		private static string NormalizeNumberFormat(string @as)
		{
			string text = null;
			if (!FeatureFlags.atbg(5384))
			{
				text = @as.Replace(FeatureFlags.atbh(193552), FeatureFlags.atbh(193570));
				text = text.Replace(FeatureFlags.atbh(193576), "");
				text = text.Replace(FeatureFlags.atbh(193602), FeatureFlags.atbh(193616));
				text = text.Replace(FeatureFlags.atbh(193622), FeatureFlags.atbh(193634));
				text = text.Replace(FeatureFlags.atbh(193640), "");
			}
			text = text.Replace(FeatureFlags.atbh(193648), FeatureFlags.atbh(193654));
			text = text.Replace(FeatureFlags.atbh(193662), "").Replace(FeatureFlags.atbh(193668), FeatureFlags.atbh(193680));
			text = text.Replace(FeatureFlags.atbh(193686), FeatureFlags.atbh(193698)).Replace(FeatureFlags.atbh(193706), "");
			text = text.Replace(FeatureFlags.atbh(193718), "");
			return text;
		}

		/// <summary>
		/// Maps a keyword to a LineStyle through a ten-key table built on the first call and reused
		/// from LookupCache2.LookupCache2.ilc afterwards. Null input and any key not in the table
		/// give Bottom.
		/// </summary>
		public static rv.LineStyle ParseVerticalAlignment(string @as)
		{
			string text = null;
			if (!FeatureFlags.atbg(5388))
			{
				if ((text = @as) == null)
				{
					return LineStyle.Bottom;
				}
				if (LookupCache2.LookupCache2.ilc == null)
				{
					// Dictionary.Add throws on a repeated key, so the keys must stay distinct.
					// Several keys may still share a result: entries 2 and 8 both give Subscript,
					// and 1 and 9 both give Middle.
					Dictionary<string, int> dictionary = new Dictionary<string, int>(10);
					dictionary.Add(FeatureFlags.atbh(193724), 0);
					dictionary.Add(FeatureFlags.atbh(193740), 1);
					dictionary.Add(FeatureFlags.atbh(193766), 2);
					dictionary.Add(FeatureFlags.atbh(193784), 3);
					dictionary.Add(FeatureFlags.atbh(193796), 4);
					dictionary.Add(FeatureFlags.atbh(193810), 5);
					dictionary.Add(FeatureFlags.atbh(193840), 6);
					dictionary.Add(FeatureFlags.atbh(193852), 7);
					dictionary.Add(FeatureFlags.atbh(193870), 8);
					dictionary.Add(FeatureFlags.atbh(193880), 9);
					LookupCache2.LookupCache2.ilc = dictionary;
				}
			}
			int num;
			// The lookup is exact and case-sensitive, because the dictionary uses the default
			// string comparer.
			if (LookupCache2.LookupCache2.ilc.TryGetValue(text, out num))
			{
				switch (num)
				{
				case 0:
					return LineStyle.Top;
				case 1:
					return LineStyle.Middle;
				case 2:
					return LineStyle.Subscript;
				case 3:
					return LineStyle.Superscript;
				case 4:
					return LineStyle.Justify;
				case 5:
					return LineStyle.Center;
				case 6:
					return LineStyle.Baseline;
				case 7:
					return LineStyle.Bottom;
				case 8:
					return LineStyle.Subscript;
				case 9:
					return LineStyle.Middle;
				}
			}
			return LineStyle.Bottom;
		}

		/// <summary>
		/// Follows the same pattern as ParseVerticalAlignment, with six keys cached in ild. Entries
		/// 1 and 5 both give Middle, and null or unknown text gives Bottom.
		/// </summary>
		public static rv.LineStyle ParseFontVariant(string @as)
		{
			string text = null;
			if (!FeatureFlags.atbg(5392))
			{
				if ((text = @as) == null)
				{
					return LineStyle.Bottom;
				}
				if (LookupCache2.LookupCache2.ild == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
					dictionary.Add(FeatureFlags.atbh(193890), 0);
					dictionary.Add(FeatureFlags.atbh(193906), 1);
					dictionary.Add(FeatureFlags.atbh(193932), 2);
					dictionary.Add(FeatureFlags.atbh(193950), 3);
					dictionary.Add(FeatureFlags.atbh(193960), 4);
					dictionary.Add(FeatureFlags.atbh(193976), 5);
					LookupCache2.LookupCache2.ild = dictionary;
				}
			}
			int num;
			if (LookupCache2.LookupCache2.ild.TryGetValue(text, out num))
			{
				switch (num)
				{
				case 0:
					return LineStyle.Top;
				case 1:
					return LineStyle.Middle;
				case 2:
					return LineStyle.Subscript;
				case 3:
					return LineStyle.Distributed;
				case 4:
					return LineStyle.None;
				case 5:
					return LineStyle.Middle;
				}
			}
			return LineStyle.Bottom;
		}

		/// <summary>
		/// Compares bg against four values in turn and passes the matching UnderlineStyle to
		/// SetNumberFormat. Null or any other text returns without touching the format.
		/// </summary>
		public static void ApplyHorizontalAlign(CellFormat @as, string bg)
		{
			string text;
			if ((text = bg) != null)
			{
				if (!(text == FeatureFlags.atbh(193986)))
				{
					if (!(text == FeatureFlags.atbh(194002)))
					{
						if (!(text == FeatureFlags.atbh(194018)))
						{
							if (!(text == FeatureFlags.atbh(194056)))
							{
								return;
							}
							@as.SetNumberFormat(UnderlineStyle.DoubleAccounting);
							return;
						}
						@as.SetNumberFormat(UnderlineStyle.SingleAccounting);
						return;
					}
					@as.SetNumberFormat(UnderlineStyle.Double);
					return;
				}
				@as.SetNumberFormat(UnderlineStyle.Single);
			}
		}

		/// <summary>
		/// The four tests return None, Double, DoubleAccounting and SingleAccounting in that order.
		/// Both null and unmatched text fall back to Single.
		/// </summary>
		public static UnderlineStyle ParseHorizontalAlign(string @as)
		{
			string text;
			if ((text = @as) != null)
			{
				if (!(text == FeatureFlags.atbh(194094)))
				{
					if (!(text == FeatureFlags.atbh(194106)))
					{
						if (!(text == FeatureFlags.atbh(194122)))
						{
							if (!(text == FeatureFlags.atbh(194160)))
							{
								return UnderlineStyle.Single;
							}
							return UnderlineStyle.SingleAccounting;
						}
						return UnderlineStyle.DoubleAccounting;
					}
					return UnderlineStyle.Double;
				}
				return UnderlineStyle.None;
			}
			return UnderlineStyle.Single;
		}

		/// <summary>
		/// Splits on single spaces and acts only on exactly two parts. So "a b" sets the fill
		/// pattern from ParseBorderStyle("b"), while "a  b" (three parts, one empty) or a single
		/// word changes nothing.
		/// </summary>
		public static void ApplyBorderLine(string @as, CellStyle bg)
		{
			string[] array = @as.Split(new char[]
			{
				' '
			});
			if (array.Length == 2)
			{
				bg.SetFillPattern(CssValues.ParseBorderStyle(array[1]));
			}
		}

		public static void ApplyBorderWithColor(string @as, CellStyle bg, Color by)
		{
			// When FeatureFlags.atbg(5396) returns true, the style is left unchanged.
			if (FeatureFlags.atbg(5396))
			{
				return;
			}
			string[] array = @as.Split(new char[]
			{
				' '
			});
			// With two parts, the second always sets the fill pattern. A match on the whole text
			// is tested before the second part, and only when the second part differs from the
			// tested value does the first part become the background and by the foreground.
			if (array.Length == 2)
			{
				bg.SetFillPattern(CssValues.ParseBorderStyle(array[1]));
				if (@as == FeatureFlags.atbh(194198))
				{
					bg.SetBackgroundColor(by);
					return;
				}
				if (array[1] != FeatureFlags.atbh(194220))
				{
					bg.SetBackgroundColor(CssValues.ParseColor(array[0]));
					bg.SetForegroundColor(by);
					return;
				}
				bg.SetBackgroundColor(by);
			}
		}

		/// <summary>
		/// Null gives Color.Empty. Text with the first prefix goes to ColorTranslator.FromHtml, and
		/// text without the second prefix is read as a name by Color.FromName. Only text with the
		/// second prefix reaches the component parsing below.
		/// </summary>
		public static Color ParseColor(string @as)
		{
			string text = null;
			if (!FeatureFlags.atbg(5400))
			{
				if (@as == null)
				{
					return Color.Empty;
				}
				if (@as.StartsWith(FeatureFlags.atbh(194232)))
				{
					return ColorTranslator.FromHtml(@as);
				}
				if (!@as.StartsWith(FeatureFlags.atbh(194238)))
				{
					return Color.FromName(@as);
				}
				// Drops the first four characters and the last one. For a 15-character input,
				// Substring(4) keeps 11 characters and the second Substring keeps the first 10 of
				// those.
				string inner = @as.Substring(4);
				text = inner.Substring(0, inner.Length - 1);
			}
			// Needs at least three comma-separated parts, or reading array[2] throws; any extra
			// parts are ignored. Color.FromArgb throws ArgumentException for a component outside 0
			// to 255.
			string[] array = text.Trim().Split(new char[]
			{
				','
			});
			int red = EnumTextMapper.ParseInt(array[0].Trim());
			int green = EnumTextMapper.ParseInt(array[1].Trim());
			int blue = EnumTextMapper.ParseInt(array[2].Trim());
			return Color.FromArgb(red, green, blue);
		}

		/// <summary>
		/// Uses an 18-key table cached in ile, built lazily like the other parsers. Null or unknown
		/// text gives None. Both border helpers use it for the fill pattern.
		/// </summary>
		public static bty.BorderStyle2 ParseBorderStyle(string @as)
		{
			string text = null;
			if (!FeatureFlags.atbg(5404))
			{
				if ((text = @as) == null)
				{
					return BorderStyle2.None;
				}
				if (LookupCache2.LookupCache2.ile == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(18);
					dictionary.Add(FeatureFlags.atbh(194248), 0);
					dictionary.Add(FeatureFlags.atbh(194260), 1);
					dictionary.Add(FeatureFlags.atbh(194278), 2);
					dictionary.Add(FeatureFlags.atbh(194296), 3);
					dictionary.Add(FeatureFlags.atbh(194314), 4);
					dictionary.Add(FeatureFlags.atbh(194334), 5);
					dictionary.Add(FeatureFlags.atbh(194356), 6);
					dictionary.Add(FeatureFlags.atbh(194382), 7);
					dictionary.Add(FeatureFlags.atbh(194408), 8);
					dictionary.Add(FeatureFlags.atbh(194450), 9);
					dictionary.Add(FeatureFlags.atbh(194476), 10);
					dictionary.Add(FeatureFlags.atbh(194500), 11);
					dictionary.Add(FeatureFlags.atbh(194536), 12);
					dictionary.Add(FeatureFlags.atbh(194572), 13);
					dictionary.Add(FeatureFlags.atbh(194608), 14);
					dictionary.Add(FeatureFlags.atbh(194660), 15);
					dictionary.Add(FeatureFlags.atbh(194696), 16);
					dictionary.Add(FeatureFlags.atbh(194730), 17);
					LookupCache2.LookupCache2.ile = dictionary;
				}
			}
			int num;
			if (LookupCache2.LookupCache2.ile.TryGetValue(text, out num))
			{
				switch (num)
				{
				case 0:
					return BorderStyle2.Solid;
				case 1:
					return BorderStyle2.DarkGray;
				case 2:
					return BorderStyle2.MediumGray;
				case 3:
					return BorderStyle2.LightGray;
				case 4:
					return BorderStyle2.Gray125;
				case 5:
					return BorderStyle2.Gray0625;
				case 6:
					return BorderStyle2.DarkHorizontal;
				case 7:
					return BorderStyle2.DarkVertical;
				case 8:
					return BorderStyle2.DarkDown;
				case 9:
					return BorderStyle2.DarkUp;
				case 10:
					return BorderStyle2.DarkGrid;
				case 11:
					return BorderStyle2.DarkTrellis;
				case 12:
					return BorderStyle2.LightHorizontal;
				case 13:
					return BorderStyle2.LightVertical;
				case 14:
					return BorderStyle2.LightDown;
				case 15:
					return BorderStyle2.LightUp;
				case 16:
					return BorderStyle2.LightGrid;
				case 17:
					return BorderStyle2.LightTrellis;
				}
			}
			return BorderStyle2.None;
		}

		public static void ApplyCellFormat(CellStyle @as, string bg)
		{
			// When FeatureFlags.atbg(5408) returns true, the style is left unchanged.
			if (FeatureFlags.atbg(5408))
			{
				return;
			}
			// The normalized text is computed before the table lookup but used only in the last
			// step. The lookup and the substring test both use bg as given.
			string format = CssValues.NormalizeNumberFormat(bg);
			string text;
			if ((text = bg) != null)
			{
				if (LookupCache2.LookupCache2.ilf == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(12);
					dictionary.Add(FeatureFlags.atbh(194764), 0);
					dictionary.Add(FeatureFlags.atbh(194782), 1);
					dictionary.Add(FeatureFlags.atbh(194796), 2);
					dictionary.Add(FeatureFlags.atbh(194824), 3);
					dictionary.Add(FeatureFlags.atbh(194854), 4);
					dictionary.Add(FeatureFlags.atbh(194880), 5);
					dictionary.Add(FeatureFlags.atbh(194908), 6);
					dictionary.Add(FeatureFlags.atbh(194938), 7);
					dictionary.Add(FeatureFlags.atbh(194964), 8);
					dictionary.Add(FeatureFlags.atbh(194988), 9);
					dictionary.Add(FeatureFlags.atbh(195020), 10);
					dictionary.Add(FeatureFlags.atbh(195048), 11);
					LookupCache2.LookupCache2.ilf = dictionary;
				}
				int num;
				// An exact match in the twelve-entry table sets a built-in format index and
				// returns, so it takes priority over the substring test below.
				if (LookupCache2.LookupCache2.ilf.TryGetValue(text, out num))
				{
					switch (num)
					{
					case 0:
						@as.SetNumberFormatIndex(10);
						return;
					case 1:
						@as.SetNumberFormatIndex(2);
						return;
					case 2:
						@as.SetNumberFormatIndex(14);
						return;
					case 3:
						@as.SetNumberFormatIndex(15);
						return;
					case 4:
						@as.SetNumberFormatIndex(31);
						return;
					case 5:
						@as.SetNumberFormatIndex(20);
						return;
					case 6:
						@as.SetNumberFormatIndex(18);
						return;
					case 7:
						@as.SetNumberFormatIndex(19);
						return;
					case 8:
						@as.SetNumberFormatIndex(43);
						return;
					case 9:
						@as.SetNumberFormatIndex(22);
						return;
					case 10:
						@as.SetNumberFormatIndex(48);
						return;
					case 11:
						@as.SetNumberFormatIndex(11);
						return;
					}
				}
			}
			// Any text containing the tested value, even with other characters around it, gets
			// index 4. Everything else falls through to the normalized custom format.
			if (bg.IndexOf(FeatureFlags.atbh(195072)) != -1)
			{
				@as.SetNumberFormatIndex(4);
				return;
			}
			@as.SetNumberFormat(format);
		}
	}
}

namespace Export6
{
	/// <summary>
	/// Holds a picture together with three strings and has no behaviour of its own.
	/// </summary>
	internal class ImageExportInfo
	{
		internal Imaging.PictureElement Picture;
		internal string Title;
		internal string Source;
		internal string Caption;
	}
}

namespace Imaging
{
	[ComVisible(true)]
	public class PictureElement : DrawingObject
	{
		/// <summary>
		/// stateFlags starts at 1 in the constructor and is read and written only through
		/// GetStateFlags and SetStateFlags. settings stays null until GetSettings first runs.
		/// </summary>
		private byte stateFlags;
		private PictureSettings settings;
		internal PictureElement(ItemList @as) : base(@as, ItemKind.Picture, @as)
		{
			this.stateFlags = 1;
		}

		internal void CopyFrom(PictureElement @as, DisplayState bg)
		{
			// Copies only when FeatureFlags.atbg(5412) returns true; otherwise this picture is
			// left as it was.
			if (FeatureFlags.atbg(5412))
			{
				// True when both pictures return the same method_25 result. In that case KeptSubRecords is
				// kept, and the same flag is passed to CopyPicture when the image is registered.
				bool flag = @as.GetWorkbook() == this.GetWorkbook();
				if (@as.ksr != null)
				{
					// A new ShapeStyle receives the three values, so later changes to the source's
					// ksr do not reach this picture. When the source has no ksr, this picture's
					// ksr is left as it was.
					this.ksr = new to.ShapeStyle();
					this.ksr.aokb = @as.ksr.aokb;
					this.ksr.aokc = @as.ksr.aokc;
					this.ksr.aokd = @as.ksr.aokd;
				}
				this.SetMacro(@as.GetMacro());
				this.GetLayout().CopyFrom(@as.GetLayout());
				if (@as.GetObjectRecord() != null)
				{
					this.GetObjectRecord().CopyFrom(@as.GetObjectRecord());
				}
				// A true bg.shared also keeps KeptSubRecords when the two workbooks differ.
				if (!flag && !bg.shared)
				{
					this.GetObjectRecord().KeptSubRecords = null;
				}
				if (@as.GetCurrentImage() != null)
				{
					// CopyPicture returns the index this picture stores, so the copy refers to the
					// entry CopyPicture gives back rather than reusing the source's index.
					this.SetImageIndex(this.GetDocument().GetDrawingGroup().GetList().CopyPicture(@as.GetCurrentImage(), @as.GetImageIndex(), flag));
				}
			}
		}

		public void SetLocation(int @as, int bg)
		{
			// Moves only when bg is 0 to 255 and @as is 0 to 65535. Out-of-range values are
			// ignored without an error, so SetLocation(10, 300) leaves the picture where it was.
			if (bg >= 0 && bg <= 255 && @as >= 0 && @as <= 65535)
			{
				this.MoveTo(@as, 0, bg, 0);
			}
		}

		public void AdjustSpacing(int @as, int bg)
		{
			// The current direction is saved and forced to horizontal while AdvanceColumns runs, then put
			// back at the end.
			yg.Direction value = this.GetEditMode();
			this.SetPlacement(yg.Direction.Horizontal);
			// Spacing and scale are set before GetBottom is read, so the value passed on is read
			// after those changes.
			this.GetLayout().GetAnchor().SetSpacing(0);
			this.GetLayout().GetAnchor().SetScale(@as);
			int num = this.GetLayout().GetAnchor().GetBottom();
			// AdvanceColumns receives bg + 1, so AdjustSpacing(x, 2) passes 3. The first two
			// results become the top and left margins.
			int[] array = this.AdvanceColumns(bg + 1, 0, num);
			this.GetLayout().GetAnchor().SetTopMargin(array[0]);
			this.GetLayout().GetAnchor().SetLeftMargin(array[1]);
			this.SetPlacement(value);
		}

		internal ImageFile GetCurrentImage()
		{
			// Image indexes are one-based, with 0 meaning no image. An index of 3 reads list entry
			// 2, and 0 or a negative index returns null.
			if (this.GetImageIndex() < 1)
			{
				return null;
			}
			return this.GetDocument().GetDrawingGroup().GetList().GetAt(this.GetImageIndex() - 1);
		}

		public int GetImageWidth()
		{
			// Needs an image index of 1 or more, because GetCurrentImage returns null otherwise;
			// the same holds for GetImageHeight and the size methods below.
			return this.GetCurrentImage().Width;
		}

		public int GetImageHeight()
		{
			return this.GetCurrentImage().Height;
		}

		internal int GetImageIndex()
		{
			// Stored as an integer property under key 16644; a missing entry reads as 0, which
			// means no image.
			return this.GetLayout().GetProperties().GetInt(16644, 0);
		}

		internal void SetImageIndex(int @as)
		{
			this.GetLayout().GetProperties().SetEntry(16644, PropertyType.Integer, @as);
		}

		public Color GetFillColor()
		{
			return this.GetLineFormat().GetFillColor();
		}

		public void SetFillColor(Color @as)
		{
			this.GetLineFormat().SetFillColor(@as);
		}

		public double GetOpacity()
		{
			return this.GetLineFormat().ReadOpacity();
		}

		public void SetOpacity(double @as)
		{
			this.GetLineFormat().WriteOpacity(@as);
		}

		public byte[] GetImageBytes()
		{
			// Returns null when the picture has no image index.
			if (this.GetImageIndex() <= 0)
			{
				return null;
			}
			ImageFile imageFile = this.GetCurrentImage();
			return imageFile.ExportBytes;
		}

		public void SetImageBytes(byte[] @as)
		{
			// The old image is detached by setting the index to 0 before ReleasePicture receives
			// the old index. Passing null therefore just removes the image.
			if (this.GetImageIndex() > 0)
			{
				int num = this.GetImageIndex();
				this.SetImageIndex(0);
				this.GetDocument().ReleasePicture(num);
			}
			if (@as != null)
			{
				MemoryStream stream = new MemoryStream(@as);
				// The position returned by AddFromStream is zero-based, so one is added to keep the
				// one-based rule that GetCurrentImage relies on.
				this.SetImageIndex(this.GetDocument().GetDrawingGroup().GetList().AddFromStream(stream) + 1);
			}
		}

		public string GetAltText()
		{
			// Returns alt text only when the flags have bit 2 or bit 8 set (the mask 10).
			// Otherwise it returns null, even if the property holds a value.
			if ((this.GetFlags() & 10) != 0)
			{
				return this.GetLayout().GetProperties().GetString(49413);
			}
			return null;
		}

		public void SetAltText(string @as)
		{
			this.GetLayout().GetProperties().SetEntry(49413, PropertyType.String, @as);
			// The value 14 sets bits 2, 4 and 8, so GetAltText then returns the text and IsLocked
			// returns true.
			this.SetFlags(14);
			// When the picture has an image (an index of 1 or more), the image's sequence is bumped
			// before Remove is called for that property.
			if (this.GetImageIndex() > 0)
			{
				this.GetCurrentImage().BumpSequence();
				// With key 16644 gone, GetImageIndex reads 0, so GetCurrentImage returns null
				// afterwards.
				this.GetLayout().GetProperties().Remove(16644);
			}
		}

		internal int GetFlags()
		{
			return this.GetLayout().GetProperties().GetInt(262, 0);
		}

		internal void SetFlags(int @as)
		{
			this.GetLayout().GetProperties().SetEntry(262, PropertyType.Integer, @as);
		}

		internal bool IsLocked()
		{
			// Tests bit 8 of the same flags property that GetAltText and SetAltText use.
			return (this.GetFlags() & 8) != 0;
		}

		/// <summary>
		/// The picture's markup settings, created on first use.
		/// </summary>
		internal PictureSettings GetSettings()
		{
			if (this.settings == null)
			{
				this.settings = new PictureSettings();
			}
			return this.settings;
		}

		internal byte GetStateFlags()
		{
			return this.stateFlags;
		}

		internal void SetStateFlags(byte @as)
		{
			this.stateFlags = @as;
		}

		public ImageFormat GetImageFormat()
		{
			ImageFile imageFile = this.GetCurrentImage();
			// Falls back to Bmp when there is no image, no header or no payload.
			if (imageFile != null && imageFile.Header != null && imageFile.Header.GetPayload() != null)
			{
				return imageFile.FileFormat;
			}
			return ImageFormat.Bmp;
		}

		public double GetDisplayWidth()
		{
			// Display sizes go through PixelsToPoints and print sizes through PixelsToInches, both starting from the
			// same pixel value.
			return this.PixelsToPoints(this.GetImageWidth());
		}

		public double GetDisplayHeight()
		{
			return this.PixelsToPoints(this.GetImageHeight());
		}

		public double GetPrintWidth()
		{
			return this.PixelsToInches(this.GetImageWidth());
		}

		public double GetPrintHeight()
		{
			return this.PixelsToInches(this.GetImageHeight());
		}
	}
}
