/*
 * Reads the "widgets.xml" entry, when the archive has one, and applies the settings it holds to
 * the workbook options and its sheets. ReadSettings moves down to a single element and goes on
 * only if it is a "widget" whose type is "edit". ReadEdit sends "display" values to ReadValue and
 * "filter" elements to ReadFilter. A custom filter's "seed" holds "items", where ReadItem applies
 * settings to one sheet, and "message" values that go to ReadValue. Every method shares the reader
 * field: it is entered on its own element and leaves the reader past it.
 */
using System;
using System.Drawing;
using System.Xml;
using App.Grid;
using App.Loading;
using App.Spreadsheet3;
using de;
using Markup2;
using Metadata7;
using Settings4;
using Spreadsheet.Model;
using Spreadsheet3;
using sq;
using XmlTools;

namespace App.Settings2
{
	internal class SettingsReader
	{
		WorkbookData data;
		Workbook2 workbook;

		XmlTextReader reader;
		
		internal SettingsReader(WorkbookData workbookData)
		{
			data = workbookData;
			workbook = data.Context;
		}
		
		internal void ReadSettings(PackageArchive archive)
		{
			// The progress step is counted even when widgets.xml is absent.
			ProgressTracker.Step();

			int index = archive.IndexOf("widgets.xml", true);

			// A missing widgets.xml is not an error; the workbook keeps its current settings.
			if (index == -1)
			{
				return;
			}

			reader = ProjectLoader.OpenReader(archive, "widgets.xml");

			if (reader.IsEmptyElement == true)
			{
				reader.Skip();
				return;
			}

			// There are three Read calls, each checked by WrapReader. Only the single element
			// reached after the third is handled, and its following siblings are never read.
			for (int i = 0; i < 3; ++i)
			{
				reader.Read();
				if (XmlHelper.WrapReader(reader) == false)
				{
					return;
				}
			}

			switch (reader.LocalName.ToLower())
			{
				case "widget":
					string strType = null;

					if (reader.HasAttributes == true)
					{
						while (reader.MoveToNextAttribute() == true)
						{
							switch (reader.LocalName)
							{
								case "type":
									strType = reader.Value;
									break;
							}
						}
						// Returns from the attributes to the element, so that the IsEmptyElement
						// and Skip calls that follow act on the element itself.
						reader.MoveToElement();
					}

					if (strType == null)
					{
						reader.Skip();
						return;
					}

					// Both "amw:edit" and "edit" reach ReadEdit, because Substring(4) turns
					// "amw:edit" into "edit".
					if (strType.StartsWith("amw:"))
					{
						strType = strType.Substring(4);
					}

					switch (strType)
					{
						case "edit":
							ReadEdit();
							break;
						default:
							reader.Skip();
							break;
					}

					break;
				default:
					reader.Skip();
					break;
			}
		}

		void ReadEdit()
		{
			if (reader.IsEmptyElement == true)
			{
				reader.Skip();
				return;
			}

			reader.Read();

			while (XmlHelper.WrapReader(reader) == true)
			{
				switch (reader.LocalName)
				{
					case "display":
						ReadValue();
						break;
					case "filter":
						ReadFilter();
						break;
					default:
						reader.Skip();
						break;
				}
			}
		}

		void ReadFilter()
		{
			// Determine if this filter is customizable.
			bool isCustom = false;
			if (reader.HasAttributes == true)
			{
				while (reader.MoveToNextAttribute() == true)
				{
					switch (reader.LocalName)
					{
						case "custom":
							isCustom = (reader.Value == "yes");
							break;
					}
				}
				reader.MoveToElement();
			}
			// Filters that are not custom, and custom filters with no content, are skipped whole.
			if (isCustom == false || reader.IsEmptyElement == true)
			{
				reader.Skip();
				return;
			}

			// Find and parse the filter seed.
			reader.Read();
			if (XmlHelper.WrapReader(reader) == false)
			{
				return;
			}
			// On this path the non-seed child is expected to be the filter's only child, so that
			// ReadEndElement consumes the filter's end tag.
			if (reader.LocalName != "seed")
			{
				reader.Skip();
				reader.ReadEndElement();
				return;
			}
			reader.Read();
			while (XmlHelper.WrapReader(reader) == true)
			{
				switch (reader.LocalName)
				{
					case "items":
						ReadItems();
						break;
					case "message":
						ReadValue();
						break;
					default:
						reader.Skip();
						break;
				}
			}
		}

		void ReadItems()
		{
			if (reader.IsEmptyElement == true)
			{
				reader.Skip();
				return;
			}

			reader.Read();

			while (XmlHelper.WrapReader(reader) == true)
			{
				switch (reader.LocalName)
				{
					case "item":
						ReadItem();
						break;
					default:
						reader.Skip();
						break;
				}
			}
		}

		[Flag(true)]
		void ReadItem()
		{
			int speed;
			int goal;
			int useMind;
			int useType;
			int threshold;
			int progress;
			int match;
			int limitMs;
			int useMax;
			int maxMs;
			int gap;
			int duration;
			int skip;
			int limitNum;
			int useWarm;
			string name;
			string text;
			Sheet sheet;

			sheet = null;

			// The "guid" attribute is matched without regard to case. If no sheet has that id,
			// sheet stays null: the children are still read so the reader moves on, but nothing is
			// applied.
			if (reader.HasAttributes == true)
			{
				while (reader.MoveToNextAttribute() == true)
				{
					switch (reader.LocalName.ToLower())
					{
						case "guid":
							sheet = workbook.GetSheets().FindById(reader.Value);
							break;
						default:
							break;
					}
				}
				reader.MoveToElement();
			}

			if (reader.IsEmptyElement == true)
			{
				reader.Skip();
				return;
			}

			// Each setting that no value names keeps these defaults. Match is 2, UseMax is 100,
			// MaxMs is 60, and UseWarm is -1, which means it was not given.
			name = null;
			speed = 0;
			goal = 0;
			useMind = 0;
			useType = 0;
			threshold = 0;
			progress = 0;
			match = 2;
			limitMs = 0;
			useMax = 100;
			maxMs = 60;
			gap = 0;
			duration = 0;
			skip = 0;
			limitNum = 0;
			useWarm = -1;

			reader.Read();

			while (XmlHelper.WrapReader(reader) == true)
			{
				// An empty child element is skipped, and the remaining children are still read.
				if (reader.IsEmptyElement == true)
				{
					reader.Skip();
					continue;
				}

				switch (reader.LocalName)
				{
					case "value":
						// name is not reset between value elements, so a value without a name
						// attribute is stored under the name of the previous value.
						if (reader.HasAttributes == true)
						{
							while (reader.MoveToNextAttribute() == true)
							{
								switch (reader.LocalName.ToLower())
								{
									case "name":
										name = reader.Value;
										break;
									default:
										break;
								}
							}
							reader.MoveToElement();
						}
						// ReadElementString moves past the element, so no Skip is needed.
						// int.Parse throws on text that is not an integer, and that aborts the
						// load.
						text = reader.ReadElementString();

						if (name == null)
						{
							continue;
						}

						switch (name)
						{
							case "UseType":
								useType = int.Parse(text);
								break;
							case "UseMind":
								useMind = int.Parse(text);
								break;
							case "Speed":
								speed = int.Parse(text);
								break;
							case "Goal":
								goal = int.Parse(text);
								break;
							case "Match":
								match = int.Parse(text);
								break;
							case "Progress":
								progress = int.Parse(text);
								break;
							case "Threshold":
								threshold = int.Parse(text);
								break;
							case "Gap":
								gap = int.Parse(text);
								break;
							case "Duration":
								duration = int.Parse(text);
								break;
							case "Skip":
								skip = int.Parse(text);
								break;
							case "LimitNum":
								limitNum = int.Parse(text);
								break;
							case "LimitMs":
								limitMs = int.Parse(text);
								break;
							case "UseMax":
								useMax = int.Parse(text);
								break;
							case "MaxMs":
								maxMs = int.Parse(text);
								break;
							case "UseWarm":
								// Only "yes" gives 1; any other text gives 0.
								useWarm = text == "yes" ? 1 : 0;
								break;
							default:
								break;
						}
						break;
					
					default:
						reader.Skip();
						break;
				}
			}
			if (sheet == null)
			{
				return;
			}
			// A UseWarm of -1 leaves the sheet's bit1 unchanged. This can override bit1 values
			// that ReadValue's "UseT1" set on every sheet.
			if (useWarm != -1)
			{
				sheet.SetBit1(useWarm == 1);
			}
			// A nonzero LimitMs sets landscape and uses MaxMs as the reference size. Otherwise
			// UseMax is used, which is 100 by default.
			if (limitMs != 0)
			{
				sheet.SetLandscape(true);
				sheet.SetReferenceSize(maxMs);
			}
			else
			{
				sheet.SetReferenceSize(useMax);
			}
			// When both flags are 0, no selection is made. The scenario name is the cell address
			// made from Goal and Speed, and LimitNum and Gap become the X and Y offsets.
			if (useMind == 0 && useType == 0)
			{
				sheet.SetScenarioName(SpreadsheetUtils.FormatCellAddress(goal, speed));
				sheet.SetOffsetX(limitNum);
				sheet.SetOffsetY(gap);
				return;
			}

			// split is true when either flag is 1. For example, useType 2 with useMind 0 gives
			// split false and takes the second branch, with swapped dimensions.
			bool split = (useType == 1) || (useMind == 1);
			sheet.SetBit3(!split);
			RangeSelection selection = sheet.EnsureSelection();
			if (useType == 0)
			{
				if (split)
				{
					// Positions are scaled by 15 on this path; for example, a Threshold of 4 gives
					// 60.
					selection.SetDimensions(threshold * 0xf, 0, limitNum, 0);
				}
				else
				{
					// The +1 counts both ends. For example, Threshold 5 and Gap 2 give a width of
					// 4.
					int width = threshold - gap + 1;
					selection.SetDimensionsSwapped(threshold, 0, width, 0);
				}
				selection.EmitRecords();

				// A Match value that is not listed leaves EdgeMode as it was. The same holds for
				// the two switches below.
				switch (match)
				{
					case 2:
						selection.EdgeMode = 3;
						break;
					case 3:
						selection.EdgeMode = 1;
						break;
					default:
						break;
				}
			}
			else if (useMind == 0)
			{
				if (split)
				{
					selection.SetDimensions(0, progress * 0xf, 0, duration);
				}
				else
				{
					int height = progress - skip + 1;
					selection.SetDimensionsSwapped(0, progress, 0, height);
				}
				selection.EmitRecords();

				switch (match)
				{
					case 0:
						selection.EdgeMode = 3;
						break;
					case 2:
						selection.EdgeMode = 2;
						break;
					default:
						break;
				}

			}
			else
			{
				if (split)
				{
					selection.SetDimensions(threshold * 0xf, progress * 0xf, limitNum, duration);
				}
				else
				{
					// Unlike the single-axis branches, there is no +1 here. For example, Threshold
					// 5 and Gap 2 give a width of 3.
					int width = threshold - gap;
					int height = progress - skip;
					selection.SetDimensionsSwapped(threshold, progress, width, height);
				}
				selection.EmitRecords();

				switch (match)
				{
					case 0:
						selection.EdgeMode = 3;
						break;
					case 1:
						selection.EdgeMode = 1;
						break;
					case 2:
						selection.EdgeMode = 2;
						break;
					case 3:
						selection.EdgeMode = 0;
						break;
				}

			}
			// Every path that makes a selection also records the Goal/Speed cell address on the
			// sheet's scenarios.
			sheet.ScenariosOrNull().SetAddress(SpreadsheetUtils.FormatCellAddress(goal, speed));
		}

		[Flag(true)]
		void ReadValue()
		{
			string text;
			int argb;
			string name;

			// An empty value element is skipped before its name is read, so it changes nothing.
			if (reader.IsEmptyElement == true)
			{
				reader.Skip();
				return;
			}

			name = null;

			if (reader.HasAttributes == true)
			{
				while (reader.MoveToNextAttribute() == true)
				{
					switch (reader.LocalName.ToLower())
					{
						case "name":
							name = reader.Value;
							break;
						default:
							break;
					}
				}
				reader.MoveToElement();
			}

			text = reader.ReadElementString();

			if (name == null)
			{
				return;
			}

			switch (name)
			{
				case "UseBest":
					// Any text other than "no", even empty text, clears bit4 on every sheet; "no"
					// leaves the sheets as they are.
					if (text != "no")
					{
						int i2;
						i2 = 0;
						while (true)
						{
							if (i2 >= workbook.GetSheets().Count)
							{
								break;
							}
							workbook.GetSheets().GetAt(i2).SetBit4(false);
							i2 = i2 + 1;
						}
					}
					break;
				case "DisplayMode":
					// Only the exact text "Expert" selects Expert; anything else selects Standard.
					AuthMode mode = text == "Expert" ? AuthMode.Expert : AuthMode.Standard;

					workbook.GetOptions().SetMode(mode);
					break;
				case "ActiveSheet":
					// An id that matches no sheet leaves the active sheet unchanged.
					Sheet selected = workbook.GetSheets().FindById(text);
					if (selected != null)
					{
						workbook.GetSheets().SetActiveIndex(selected.SheetIndex());
					}
					break;
				case "EnableNotification":
					if (text == "no")
					{
						workbook.GetOptions().SetNotificationsEnabled(false);
					}
					break;
				case "HasPopupThreshold":
					// "no" turns the popup threshold off. Any other text is parsed as the
					// threshold, and int.Parse throws on text such as "yes".
					if (text == "no")
					{
						workbook.GetOptions().SetPopupThresholdEnabled(false);
					}
					else
					{
						workbook.GetOptions().SetPopupThreshold(int.Parse(text));
					}
					break;

				case "PopupBackgroundColor":
					// The text is parsed as a signed ARGB integer, with alpha in the top byte.
					argb = int.Parse(text);
					
					if (argb != 0)
					{
						// To handle an old bug where colors could actually be 0 in the xml, thus making the text the same color and making it hard to read.
						Color color = Color.FromArgb(argb);

						int i3;
						i3 = 0;

						while (true)
						{
							if (i3 >= workbook.GetSheets().Count)
							{
								break;
							}
							workbook.GetSheets().GetAt(i3).SetTabColorFromColor(color);
							i3 = i3 + 1;
						}
					}
					break;
				case "PriorityWeight":
					// Unlike EnableNotification, here any text other than "no" turns the setting
					// off.
					if (text != "no")
					{
						workbook.GetOptions().SetPriorityWeightEnabled(false);
					}
					break;
				case "IncludeInLooper":
					if (text != "no")
					{
						int i4;
						i4 = 0;
						while (true)
						{
							if (i4 >= workbook.GetSheets().Count)
							{
								break;
							}
							workbook.GetSheets().GetAt(i4).SetBit2(false);
							i4 = i4 + 1;
						}
					}
					break;
				case "CustomFilterList":
					if (text != "no")
					{
						int i5;
						i5 = 0;
						while (true)
						{
							if (i5 >= workbook.GetSheets().Count)
							{
								break;
							}
							workbook.GetSheets().GetAt(i5).SetBit7(false);
							i5 = i5 + 1;
						}
					}
					break;
				case "UseT1":
					// Any text other than "no" clears bit1 on every sheet. ReadItem can then set
					// bit1 again for one sheet through "UseWarm", so the order of the elements
					// decides which value stays.
					if (text != "no")
					{
						int i6;
						i6 = 0;
						while (true)
						{
							if (i6 >= workbook.GetSheets().Count)
							{
								break;
							}
							workbook.GetSheets().GetAt(i6).SetBit1(false);
							i6 = i6 + 1;
						}
					}
					break;
				default:
					break;
			}
		}
	}
}
